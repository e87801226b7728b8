/*
 * Exception for a command that the device did not answer in time; its message reports the message
 * id and the field or command id.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// When a command is issued, the response will be returned but if the Device does not response within the allowed timeout time, this message is returned.
	/// </summary>
	public class ExceptionCommandTimeout : Exception
	{
		/// <summary>
		/// Constructs a custom exception.
		/// </summary>
		/// <param name="message_id">Message ID</param>
		/// <param name="field_or_cmd_id">Field or command Id.</param>
		public ExceptionCommandTimeout(byte message_id, ushort field_or_cmd_id) : base(CreateMessage(message_id,field_or_cmd_id))
		{
		}

		/// <summary>
		/// Creates the Exception Message.
		/// </summary>
		/// <returns>string (Exception Message.)</returns>
		static public string CreateMessage(byte msgID, ushort fldOrCmdID)
		{
			// Public and static, so the same text can be built for logging without creating or
			// throwing the exception.
			return "The command timed out." + "  MsgId: " + msgID.ToString() + " CmdId: " + fldOrCmdID.ToString();
		}
	}
}
