using System;

namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Thrown when reading is out of the set limits.
    /// </summary>
    public partial class InvalidReadingException : Exception
    {
        /// <summary>
        /// Overrides the base ToString method.
        /// </summary>
        /// <returns>Appended string error information.</returns>
        public override string ToString()
        {
            return base.ToString() + " :: Cannot modify report with this reading.";
        }
    }
}
