using System;

namespace Jalvinor.CF.DigitalProtocol
{
    // A CommandFailed exception is thrown whenever we get an Error response from the target for whatever we requested.
    public class ExceptionCommandFailed : Exception
    {
        //---------------------------------------------------
        // Constructor - builds the message from the id and explanation.
        //---------------------------------------------------
        public ExceptionCommandFailed(ushort command_id, string explanation)
            : base("The Command failed.  CmdId: " + command_id.ToString()  + ".  " + explanation)
        {
        }
    }
}
