using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// The instrument at this serial number needs to be calibrated
	/// </summary>
    public class UnCalibratedException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public UnCalibratedException(): base()
        {}
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="message">Custoim message</param>
        public UnCalibratedException(String message) : base(message) { }
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="message">Custoim message</param>
		/// <param name="innerException">The exception that was thrown before this one</param>
        public UnCalibratedException(String message, Exception innerException)
            : base(message, innerException) { }
    }
}
