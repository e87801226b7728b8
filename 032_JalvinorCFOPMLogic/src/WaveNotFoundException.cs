using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// The wavelength you are trying to access has no Loss reading
	/// </summary>
    public class WaveNotFoundException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public WaveNotFoundException()
            : base()
        {}
        #region non-default constructors

        /// <summary>
        /// Initializes new instance of WaveNotFoundException
        /// </summary>
        /// <param name="message">The message to send to the calling method</param>
        public WaveNotFoundException(String message)
            : base(message) { }

        /// <summary>
        /// Initializes new instance of WaveNotFoundException
        /// </summary>
        /// <param name="message">The message to send to the calling method</param>
        /// <param name="innerException">The Exception that is being caught</param>
        public WaveNotFoundException(String message, Exception innerException)
            : base(message, innerException) { }

        #endregion
    }
}
