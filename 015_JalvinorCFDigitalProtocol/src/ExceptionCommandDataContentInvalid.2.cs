using System;

namespace Jalvinor.CF.DigitalProtocol
{
    // A CommandDataContentInvalid exception is thrown whenever we get a DataContentInvalid response from the target for whatever we requested.
    public class ExceptionCommandDataContentInvalid : Exception
    {
        //---------------------------------------------------
        // Constructor - builds the message from the ids and explanation.
        //---------------------------------------------------
        public ExceptionCommandDataContentInvalid(byte message_id, ushort field_or_cmd_id, string explanation)
            : base("The command contained bad data.  MsgId: " + message_id.ToString() + " CmdId: " + field_or_cmd_id.ToString() + ".  " + explanation)
        {
        }
    }
}
