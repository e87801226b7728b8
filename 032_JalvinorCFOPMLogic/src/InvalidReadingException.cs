using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// An invalid power reading was given to OPM logic
	/// </summary>
    public partial class InvalidReadingException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public InvalidReadingException()
            : base()
        {}
    }
}
