/*
 * Builds fixture data for report tests. A trace with its header fields set is written to a SOR
 * file in dir and read back into a CDrawnTrace. A power-meter loss report for a cable is written
 * as .atd XML and opened into a COPMDataReport. Both methods leave their files in dir, so the
 * caller owns that folder and removes it.
 */
using System;
using System.IO;
using System.Text;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;

namespace Jalvinor.Tests.P009
{
    /// <summary>Traces saved as SOR files and reopened the way the viewer opens them, and the power meter (.atd) report of their cable.</summary>
    internal static class ReportData
    {
        public static CDrawnTrace Trace(string dir, string cable, uint fiber, short wavelength)
        {
            CTrace t = Jalvinor.Tests.P027.TraceMaker.WithEvents();
            t.Wavelength = wavelength;
            t.CableID = cable;
            t.FiberNumber = fiber;
            t.EndOneSite = "Hub";
            t.EndTwoSite = "Pole9";
            t.Operator = "Pat";
            t.Comment = "Span under test";
            // The name is the cable, then the wavelength, then the fibre padded to two digits:
            // cable C1, 1310 nm, fibre 3 gives C1_131003.sor.
            string file = Path.Combine(dir, string.Format("{0}_{1}{2:00}.sor", cable, wavelength, fiber));
            using (Stream s = File.Create(file))
                new SORFormatProvider().Save(t, s, true);

            // The caller gets the trace reloaded from disk, not t. Filename is set after Load and
            // points at the saved file.
            CDrawnTrace trace = new CDrawnTrace();
            using (Stream s = File.OpenRead(file))
                new SORFormatProvider().Load(s, trace, true);
            trace.Filename = file;
            return trace;
        }

        /// <summary>Loss readings (dB) at 1310 and 1550 nm both ways for fibres 1..fibers.</summary>
        public static COPMDataReport Olts(string dir, string cable, int fibers)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><Report TimeStamp=\"05/13/2009 15:16:00\">");
            xml.Append("<Customer><Name>Acme</Name><Location>Hub/Pole9</Location></Customer><Contractor><Operator>Pat</Operator></Contractor><Instrument Manufacturer=\"Jalvinor\" Model=\"OPM5\" SerialNumber=\"SN1\" />");
            // Count always equals fibers; with fibers 0 the Records element has no Record
            // children.
            xml.AppendFormat("<Records Count=\"{0}\" CableID=\"{1}\">", fibers, cable);
            for (int f = 1; f <= fibers; f++)
            {
                xml.AppendFormat("<Record FiberNumber=\"{0}\">", f);
                // Each fibre gets four readings, one per wavelength and direction. The value f +
                // wl/10000 ties a reading to its fibre: fibre 2 at 1310 nm is 2.131, written as
                // 2.13.
                foreach (int wl in new[] { 1310, 1550 })
                    foreach (string dirn in new[] { "A to Z", "Z to A" })
                        xml.AppendFormat("<PowerData MeasurementType=\"Loss\" WL=\"{0}\" WLUnits=\"nm\" Value=\"{1:0.00}\" Units=\"dB\" Direction=\"{2}\" TimeStamp=\"05/13/2009 15:20:00\" />",
                            wl, f + wl / 10000.0, dirn);
                xml.Append("</Record>");
            }
            xml.Append("</Records></Report>");
            string file = Path.Combine(dir, cable + ".atd");
            File.WriteAllText(file, xml.ToString());
            COPMDataReport report = new COPMDataReport();
            new FBXFileCreator().Open(report, file);
            return report;
        }
    }
}
