/*
 * Builds the base report file name for an OTDR trace. The trace file's format is detected from its
 * file name, and only the SOR format produces a name, made from both end sites and the cable ID.
 */
using System;
using System.Linq;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR;

namespace Jalvinor.Reporting.FiberOpticSummary
{
    public static class FBXHelper
    {
        /// <summary>
        /// Creates the base FBX file name given the passed OTDR trace.
        /// </summary>
        /// <param name="trace">Trace from which to create the base FBX file name</param>
        /// <returns>Base FBX file name</returns>
        /// <exception cref="UnrecognizedFormatException"></exception>
        /// <exception cref="Jalvinor.CF.IO.IOException"></exception>
        /// <exception cref="UnsupportedFormatException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public static string CreateBaseFBXFileName(CTrace trace)
        {
            OTDRFileFormat format = OTDRUtil.GetOTDRFileFormat(trace.Filename);
            switch (format)
            {
                // A file with no detected format and any recognized format other than SOR raise
                // the same exception, so callers cannot tell the two cases apart by type.
                case OTDRFileFormat.None:
                    throw new UnrecognizedFormatException();
                case OTDRFileFormat.SOR:
                    // Example: end sites "A" and "B" with cable "C12" give "A-B-C12.atd". The
                    // fields are inserted as they are.
                    return String.Format("{0}-{1}-{2}.atd", trace.EndOneSite, trace.EndTwoSite, trace.CableID);
                default:
                    throw new UnrecognizedFormatException();
            }
        }
    }
}
