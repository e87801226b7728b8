using System;

namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Thrown when attempting to add a reading to a report that already exists.
    /// </summary>
    public partial class ReadingExistsException : Exception
    {
        /// <summary>
        /// Overrides the ToString method.
        /// </summary>
        /// <returns>Appended string of error information.</returns>
        public override string ToString()
        {
            return base.ToString() + " :: Cannot add reading to report that already exists.";
        }
    }
}
