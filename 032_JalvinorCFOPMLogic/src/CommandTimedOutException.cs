using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// The Command Sent to the instrument timed out.
	/// </summary>
    public class CommandTimedOutException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public CommandTimedOutException(): base()
        {}
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="message">The message to display</param>
        public CommandTimedOutException(String message) : base(message) { }
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="message">The message to display</param>
		/// <param name="innerException">The exception thrown before this one</param>
        public CommandTimedOutException(String message, Exception innerException)
            : base(message, innerException) { }
    }
}
