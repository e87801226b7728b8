using System;
using System.IO;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Provides static helper methods for OTDR components
    /// </summary>
    public abstract class OTDRUtil
    {
        public OTDRUtil()
        {
        }
        #region Static Methods

        /// <summary>
        /// Retrieves the file format based on file extension.
        /// </summary>
        /// <param name="sFilename">The trace filename.</param>
        /// <returns></returns>
        public static OTDRFileFormat GetOTDRFileFormat(string sFilename)
        {
            string sFileExt = Path.GetExtension(sFilename).ToLower();

            switch (sFileExt)
            {
                case ".m85":
                case ".m13":
                case ".s13":
                case ".s15":
                    return OTDRFileFormat.M600;
                case ".sor":
                    return OTDRFileFormat.SOR;
                default:
                    // Unknown format
                    throw new UnrecognizedFormatException("Unrecognized file extension: '" + sFileExt + "'");
            }
        }

        #endregion
    }
}
