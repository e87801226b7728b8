/*
 * Builds the base name for a summary export file from a trace's two end sites and its cable ID,
 * and only does so for Telcordia traces.
 */
using System;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO;
using IG = Infragistics.Win.UltraWinDataSource;

namespace Jalvinor.Reporting.FiberOpticSummary
{
    public static class FBXHelper
    {
        public static string CreateBaseFBXFileName(CTrace trace)
        {
            switch (OTDRUtil.GetOTDRFileFormat(trace.Filename))
            {
                case OTDRFileFormat.M600:
                    throw new UnrecognizedFormatException();
                case OTDRFileFormat.SOR:
                    // End sites "A" and "B" with cable "C1" give "A-B-C1.atd".
                    return String.Format("{0}-{1}-{2}.atd", trace.EndOneSite, trace.EndTwoSite, trace.CableID);
            }
            throw new UnrecognizedFormatException();
        }
    }
}
