using System;

namespace Jalvinor.CF.DigitalProtocol
{
    // A MessageSendFailed exception is thrown whenever we can not encode the message for some reason
    public class ExceptionMessageSendFailed : Exception
    {
        //---------------------------------------------------
        // Constructor - builds the message from the ids and explanation.
        //---------------------------------------------------
        public ExceptionMessageSendFailed(ushort message_id, ushort field_or_cmd_id, string explanation)
            : base("Message Send Failed.  MsgId: " + message_id.ToString() + " FldId: " + field_or_cmd_id.ToString()  + ".  " + explanation)
        {
        }
    }
}
