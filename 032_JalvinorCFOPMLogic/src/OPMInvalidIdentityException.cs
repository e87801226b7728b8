using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// The instrument with this serial number could not be found
	/// </summary>
    public class OPMInvalidIdentityException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public OPMInvalidIdentityException()
            : base()
        {}
    }
}
