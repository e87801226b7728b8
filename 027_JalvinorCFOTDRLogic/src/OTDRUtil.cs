/*
 * Picks the trace file format from a file name's extension. It is a static lookup that keeps no
 * state.
 * Anything outside the listed cases throws instead of falling back to a default, so callers must
 * be ready to catch.
 */
using System;
using System.IO;

using Jalvinor.CF.TestData;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// This class defines methods that are useful when working with OTDRs in general and does not apply only to one particular OTDR model.
    /// </summary>
    public abstract class OTDRUtil
    {
        public OTDRUtil()
        {
        }

        /// <summary>
        /// Return the expected OTDRFileFormat based on the specified file extentions.
        /// </summary>
        /// <param name="sFilename">The file name to give a format for.</param>
        /// <returns>The OTDRFileFormat that applies to the specified file's extention.</returns>
        public static OTDRFileFormat GetOTDRFileFormat(String sFilename)
        {
            // GetExtension keeps the leading dot and returns an empty string when there is none,
            // and the case is folded to match the lower-case labels below. For example,
            // 'TRACE.SOR' gives '.sor' and so SOR. A null name makes GetExtension return null, so
            // ToLower throws.
            string sExt = Path.GetExtension(sFilename).ToLower();
            switch (sExt)
            {
                case ".sor":        // SOR file format
                case ".sorbak":     // used in MTS-UPG-001
                    return OTDRFileFormat.SOR;
                case ".m13":        // M-600 file format
                case ".s13":        // Results from M13 analysis
                case ".s15":        // Replaced M13 to avoid issues with MTS P&K and M-200 using M13 files
                case ".m85":        // Trace raw data
                    return OTDRFileFormat.M600;
                // Unlisted extensions and names with no extension throw
                // UnrecognizedFormatException, with the lowered extension in the message, so
                // callers cannot test for a default format.
                default:
                    throw new UnrecognizedFormatException(string.Format("Unrecognized file extension: '{0}'", sExt));
            }
        }
    }
}
