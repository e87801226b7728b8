using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// The meter being requested is not available on this instrument
	/// </summary>
    public class InvalidMeterException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public InvalidMeterException()
            : base()
        {}
    }
}
