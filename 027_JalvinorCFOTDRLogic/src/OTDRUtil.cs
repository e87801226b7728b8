/*
 * Picks the trace file format from a file name's extension, and maps an instrument model to the
 * integer code written to LastChangedBy fields. Both are static lookups that keep no state.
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

        /// <summary>
        /// Uses the model type to figure out the correct integer value that should be used in the
        /// LastChangedBy field.  Same for both PDT and ET values, but the Role field will need to be set seperately.
        /// </summary>
        /// <param name="modelType">The model type that information should be based upon.</param>
        /// <returns>The integer value that should be used in the LastChangedBy field.</returns>
        public static int GetLastChangedBy(JalvinorModelTypes modelType)
        {
            // The M200 and M600 models map to their _Calc codes, while every other listed model
            // maps to the code named after it; the Role field is left for the caller to set.
            switch (modelType)
            {
                case JalvinorModelTypes.mOTDR200:
                    return (int)CPDTEventTable.LastChangedByEnum.M200_Calc;

                case JalvinorModelTypes.mOTDR600:
                    return (int)CPDTEventTable.LastChangedByEnum.M600_Calc;

                case JalvinorModelTypes.mOTDR550:
                    return (int)CPDTEventTable.LastChangedByEnum.M550;
                case JalvinorModelTypes.mOTDR1650:
                    return (int)CPDTEventTable.LastChangedByEnum.M1650;
                case JalvinorModelTypes.mOTDR700:
                    return (int)CPDTEventTable.LastChangedByEnum.M700;
                case JalvinorModelTypes.mPT1:
                    return (int)CPDTEventTable.LastChangedByEnum.JalvinorPT1;
                case JalvinorModelTypes.mOTDR1300:
                    return (int)CPDTEventTable.LastChangedByEnum.M1300;
                case JalvinorModelTypes.mOTDR310:
                    return (int)CPDTEventTable.LastChangedByEnum.M310;
                case JalvinorModelTypes.mOTDR310_GE:
                    return (int)CPDTEventTable.LastChangedByEnum.M310_GE;
                case JalvinorModelTypes.mOTDR2100:
                    return (int)CPDTEventTable.LastChangedByEnum.M2100;
                case JalvinorModelTypes.mExfo7100:
                    return (int)CPDTEventTable.LastChangedByEnum.Exfo7100;
                // Any model without a case here throws ArgumentOutOfRangeException, so each model
                // needs its own entry before it can be recorded.
                default:
                    throw new ArgumentOutOfRangeException(string.Format("LastChangedBy not defined for model type '{0}'", modelType));
            }
        } 
    }
}
