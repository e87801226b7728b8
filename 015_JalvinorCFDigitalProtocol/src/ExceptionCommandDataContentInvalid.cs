/*
 * Exception for a command whose data the device rejected; its message carries both ids and a
 * caller-supplied explanation.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// The command failed to complete because the data content was not acceptable to the device.
	/// </summary>
	public class ExceptionCommandDataContentInvalid : Exception
	{
		/// <summary>
		/// Constructs a custom exception.
		/// </summary>
		/// <param name="message_id">Message ID</param>
		/// <param name="field_or_cmd_id">Field or command Id.</param>
		/// <param name="explanation">Further explanation.</param>
		public ExceptionCommandDataContentInvalid(byte message_id, ushort field_or_cmd_id, string explanation) : base(CreateMessage(message_id,field_or_cmd_id, explanation))
		{
		}

		/// <summary>
		/// Creates the Exception Message.
		/// </summary>
		/// <param name="message_id">Message ID</param>
		/// <param name="field_or_cmd_id">Field or command Id.</param>
		/// <param name="explanation">Further explanation.</param>
		/// <returns>string (Exception Message.)</returns>
		static public string CreateMessage(byte message_id, ushort field_or_cmd_id, string explanation)
		{
			// With ids 3 and 1001 and the explanation "Out of range", the text ends "MsgId: 3
			// CmdId: 1001.  Out of range". A null explanation concatenates as empty and leaves a
			// trailing period and two spaces.
			return "The command contained bad data." + "  MsgId: " + message_id.ToString() + " CmdId: " + field_or_cmd_id.ToString()+ ".  " + explanation;
		}
	}
}
