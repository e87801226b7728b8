using System;

namespace Jalvinor.CF.DigitalProtocol
{
    // A CommandTimeout exception is thrown whenever we did not get a response from the target for a request (read returned 0)
    public class ExceptionCommandTimeout : Exception
    {
        //---------------------------------------------------
        // Constructor - builds the message from the ids.
        //---------------------------------------------------
        public ExceptionCommandTimeout(byte message_id, ushort field_or_cmd_id) : base("The command timed out.  MsgId: " + message_id.ToString() + " CmdId: " + field_or_cmd_id.ToString())
        {
        }
    }
}
