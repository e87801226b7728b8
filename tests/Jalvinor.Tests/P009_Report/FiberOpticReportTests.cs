/*
 * Prints the fibre optic reports through PdfPrinterOutput and checks the text of each page. The
 * checks cover the test report over two OTDR traces plus a power meter report, the event tables
 * when the active trace has none, and the thumbnail report in summary and per-fibre modes, with
 * and without a cover page. They also cover the link-loss highlight that OTDRSummaryTable draws.
 * ReportData writes traces and OLTS reports into a per-test folder under a random cable name, so
 * page text can be matched against that name without one test's output matching another's.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;
using Jalvinor.Tests.P002;
using Jalvinor.Windows.Otdr;
using Trace_Net;
using Xunit;

namespace Jalvinor.Tests.P009
{
    public class FiberOpticReportTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "P009_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Six hex characters of a GUID give each test its own cable name, which appears in file
        /// names and page text.
        /// </summary>
        private readonly string mCable = "CAB" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public FiberOpticReportTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            // Removes the folder and every trace and report written into it; unlike the rules
            // tests, a failure here is not swallowed.
            Directory.Delete(mDir, true);
        }

        [Fact]
        public void TestReportPrintsAndExportsHeaderSettingsGraphsEventTablesAndLossTable()
        {
            CTraces traces = new CTraces();
            // Trace files are named cable, wavelength and two-digit fibre number, so fibre 3 at
            // 1310 nm gives _131003.sor, as checked on page 0.
            traces.Add(ReportData.Trace(mDir, mCable, 3, 1310));
            traces.Add(ReportData.Trace(mDir, mCable, 3, 1550));
            traces.ActiveTraceIndex = 0;
            FiberOpticTestReport report = new FiberOpticTestReport(traces, ReportData.Olts(mDir, mCable, 4));

            string[] pages = PdfPrinterOutput.Print(() => report.Print(new PrinterSettings()), mCable);

            string all = string.Join("\n", pages);
            // The last page's footer carries the total page count.
            Assert.Contains("Page " + pages.Length, pages[pages.Length - 1]);
            Assert.Contains(mCable, pages[0]);                     // job information
            Assert.Contains("Span under test", pages[0]);          // comment
            Assert.Contains("Loss Thresh", pages[0]);              // fibre settings
            Assert.Contains(mCable + "_131003.sor", pages[0]);     // OTDR summary of each trace
            Assert.Contains(mCable + "_155003.sor", pages[0]);
            Assert.Contains("1310nm", all);                        // graph of each trace
            Assert.Contains("1550nm", all);
            Assert.Contains("Reflectance", all);                   // event tables
            Assert.Contains("-55.00", all);
            Assert.Contains("Tested Wavelengths / Loss Table", all); // fibre 3 of the power meter report
            Assert.Contains("3.13", all);
            Assert.Contains("3.16", all);
            Assert.Contains("Pulse Width: 100 ns", pages[0]);         // captions formatted with their values, none left raw
            Assert.DoesNotMatch("[{}]", all);

            string pdf = Path.Combine(mDir, "report.pdf");
            report.ExportPDF(pdf, new PrinterSettings());
            // The PDF export must have as many pages as the print run.
            Assert.Equal(pages.Length, PdfPrinterOutput.Pages(pdf).Length);
        }

        [Fact]
        public void EventTableOfEachTraceIsPrintedThoughTheActiveTraceHasNoEvents()
        {
            CTraces traces = new CTraces();
            traces.Add(ReportData.Trace(mDir, mCable, 3, 1310));
            traces.Add(ReportData.Trace(mDir, mCable, 3, 1550));
            // Only the active trace loses its events, and no OLTS report is passed.
            traces[0].Events.Clear();
            traces.ActiveTraceIndex = 0;

            FiberOpticTestReport report = new FiberOpticTestReport(traces, null);

            string[] pages = PdfPrinterOutput.Print(() => report.Print(new PrinterSettings()), mCable);

            Assert.Contains("-55.00", string.Join("\n", pages)); // the 1550 nm trace's event table
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void ThumbnailReportPrintsCableSummaryOrEachFibresReport(bool useSummary, bool withCover)
        {
            // Four fibres at 1310 nm, numbered 1 to 4, and one OLTS report keyed by the cable
            // name.
            CDrawnTrace[] traces = new CDrawnTrace[4];
            for (int f = 0; f < traces.Length; f++)
                traces[f] = ReportData.Trace(mDir, mCable, (uint)(f + 1), 1310);
            Dictionary<string, COPMDataReport> olts = new Dictionary<string, COPMDataReport>();
            olts.Add(mCable, ReportData.Olts(mDir, mCable, 4));
            FiberOpticThumbnailReport report = new FiberOpticThumbnailReport(traces, olts);
            if (withCover)
                report.CoverPage = new CoverPageInfo { PreparerSectionTitle = "Cover " + mCable, IncludeContractNum = true, ContractNumber = "K-17" };

            string[] pages = PdfPrinterOutput.Print(() => report.Print(new PrinterSettings(), useSummary), mCable);

            Assert.DoesNotMatch("[{}]", string.Join("\n", pages)); // every caption formatted or plain, no brace left
            // first is the index of the first page after the cover, 0 when there is none.
            int first = 0;
            if (withCover)
            {
                Assert.Contains("Cover " + mCable, pages[0]);
                Assert.Contains("K-17", pages[0]);
                first = 1;
            }
            if (useSummary)
            {
                // the cable's information and its fibres' graphs, three to a row; then the loss test set table
                Assert.Equal(first + 2, pages.Length);
                for (int f = 1; f <= 4; f++)
                {
                    // Each fibre's heading shows its number in three digits, e.g. #001, followed
                    // by the route ends and the cable name.
                    Assert.Contains(string.Format("#{0:000} Hub -> Pole9 - {1}", f, mCable), pages[first]);
                    Assert.Contains(f + ".13", pages[first + 1]);
                }
                Assert.Contains("Loss Test Set Results - " + mCable, pages[first + 1]);
            }
            else
            {
                // one fibre test report a fibre
                Assert.Equal(first + 4, pages.Length);
                for (int f = 1; f <= 4; f++)
                    Assert.Contains(string.Format("{0}_1310{1:00}.sor", mCable, f), pages[first + f - 1]);
            }
        }

        [Fact]
        public void FailedLinkLossIsHighlightedOnTheRightHalfWhereItIsPrinted()
        {
            CTrace trace = Jalvinor.Tests.P027.TraceMaker.WithEvents();
            trace.UsePassLinkThreshold = true;
            trace.PassLinkLossThreshold = 2f;  // link loss is 3.6 dB
            trace.EvaluateThresholds();
            Assert.True(trace.IsLinkLossFail);

            // The table is drawn into a white 400-pixel-wide bitmap, and the LightPink pixels on
            // each side of x = 200 are counted.
            int width = 400, leftPink = 0, rightPink = 0;
            using (Bitmap bmp = new Bitmap(width, 200))
            {
                using (Graphics gfx = Graphics.FromImage(bmp))
                {
                    gfx.Clear(Color.White);
                    new OTDRSummaryTable(trace).Print(gfx, 0, 0, width);
                }
                // Comparing ARGB values needs an exact colour match, so shaded or blended pink
                // pixels are not counted.
                int pink = Color.LightPink.ToArgb();
                for (int y = 0; y < bmp.Height; y++)
                    for (int x = 0; x < width; x++)
                        if (bmp.GetPixel(x, y).ToArgb() == pink)
                        {
                            if (x < width / 2) leftPink++; else rightPink++;
                        }
            }

            Assert.Equal(0, leftPink);   // pulse width side stays plain
            Assert.True(rightPink > 0);  // link loss side is marked
        }
    }
}
