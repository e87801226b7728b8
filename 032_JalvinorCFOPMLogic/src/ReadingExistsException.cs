using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// Reading already exists in the xml file
	/// </summary>
    public partial class ReadingExistsException : Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
        public ReadingExistsException()
            : base()
        {}
    }
}
