using System;

namespace Jalvinor.CF.DigitalProtocol
{
    // A ReadFailed exception is thrown whenever the server responds with an error response, with a negative error code
    public class ExceptionReadFailed : Exception
    {
        //---------------------------------------------------
        // Constructor - builds the message from the id and explanation.
        //---------------------------------------------------
        public ExceptionReadFailed(ushort field_id, string explanation) : base("The Read command failed.  FldId: " + field_id.ToString() + ".  " + explanation)
        {
        }
    }
}
