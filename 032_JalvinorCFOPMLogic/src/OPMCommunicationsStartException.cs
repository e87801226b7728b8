using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// An exception occured while starting up communications
	/// </summary>
    public class OPMCommunicationsStartException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="innerException">The exception that was thrown before this exception</param>
        public OPMCommunicationsStartException(Exception innerException)
            : base("Communications start error", innerException)
        {
            //do nothing
        }
        /// <summary>
        /// Constructor:
        /// </summary>
        /// <param name="Message">The message to display</param>
        public OPMCommunicationsStartException(string Message)
            :base (Message)
        {
            //do nothing
        }
    }
}
