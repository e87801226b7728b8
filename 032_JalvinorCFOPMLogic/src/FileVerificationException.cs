using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// File not in correct XML format.
	/// </summary>
    public class FileVerificationException: Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public FileVerificationException() 
        { 
            //do nothing
        }
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="message">The message to display</param>
        public FileVerificationException(string message) : base(message) { }
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="message">The message to display</param>
		/// <param name="innerException">The exception that was thrown before this one</param>
        public FileVerificationException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
