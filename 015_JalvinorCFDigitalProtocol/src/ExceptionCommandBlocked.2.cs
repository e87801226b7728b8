using System;

namespace Jalvinor.CF.DigitalProtocol
{
    // A CommandBlocked exception is thrown whenever we get a CommBlocked response from the target for whatever we requested.
    public class ExceptionCommandBlocked : Exception
    {
        //---------------------------------------------------
        // Constructor - builds the message from the ids.
        //---------------------------------------------------
        public ExceptionCommandBlocked(byte message_id, ushort field_or_cmd_id)
            : base("The command was blocked.  MsgId: " + message_id.ToString() + " CmdId: " + field_or_cmd_id.ToString())

        {
        }
    }
}
