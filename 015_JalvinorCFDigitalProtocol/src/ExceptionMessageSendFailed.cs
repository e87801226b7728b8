using System;

namespace Jalvinor.CF.DigitalProtocol
{  
	/// <summary>
	/// Sending a message has failed.
	/// </summary>
	public class ExceptionMessageSendFailed : Exception
	{
		/// <summary>
		/// Constructs a custom exception.
		/// </summary>
		/// <param name="message_id">Message ID</param>
		/// <param name="field_or_cmd_id">Field or command Id.</param>
		/// <param name="explanation">Further explanation.</param>
		public ExceptionMessageSendFailed(ushort message_id, ushort field_or_cmd_id, string explanation) : base("Message Send Failed." + "  MsgId: " + message_id.ToString() + " FldId: " + field_or_cmd_id.ToString()+ ".  " + explanation)
		{
		}
	}
}
