using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// The detector being requested is not available on this instrument
	/// </summary>
    public class InvalidDetectorException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public InvalidDetectorException()
            : base()
        {}
    }
}
