using System;

namespace Jalvinor.CF.DigitalProtocol
{
    // A WriteFailed exception is thrown whenever the server responds with an error response, with a negative error code
    public class ExceptionWriteFailed : Exception
    {
        //---------------------------------------------------
        // Constructor - builds the message from the id and explanation.
        //---------------------------------------------------
        public ExceptionWriteFailed(ushort field_id, string explanation)
            : base("The Write command failed.  FldId: " + field_id.ToString() + ".  " + explanation)
        {
        }
    }
}
