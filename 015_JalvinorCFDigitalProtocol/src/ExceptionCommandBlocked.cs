/*
 * Exception for a command that the device blocked; its message names the message id and the field
 * or command id.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// The device blocked the command.
	/// </summary>
	public class ExceptionCommandBlocked : Exception
	{
		/// <summary>
		/// Constructs a custom exception.
		/// </summary>
		/// <param name="message_id">Message ID</param>
		/// <param name="field_or_cmd_id">Field or command Id.</param>
		public ExceptionCommandBlocked(byte message_id, ushort field_or_cmd_id) : base(CreateMessage(message_id, field_or_cmd_id))
		{
		}

		/// <summary>
		/// Creates the Exception Message.
		/// </summary>
		/// <param name="message_id">Message ID</param>
		/// <param name="field_or_cmd_id">Field or command Id.</param>
		/// <returns>string (Exception Message.)</returns>
		static public string CreateMessage(byte message_id, ushort field_or_cmd_id)
		{
			// For message id 3 and command id 1001 this yields "The command was blocked.  MsgId: 3
			// CmdId: 1001".
			return "The command was blocked." + "  MsgId: " + message_id.ToString() + " CmdId: " + field_or_cmd_id.ToString();
		}
	}
}
