/*
 * Checks how a vertical flow report breaks its elements into pages, both when it is printed and
 * when it is exported to PDF. Printed output goes through the PDF printer helper, which hands back
 * each page's text, so those assertions run on real page text. The other tests count PrintPage
 * events under a preview controller instead of printing. The shared Flow builder makes a heading,
 * a hundred numbered lines, a page break and one closing line, which is enough for at least three
 * pages. Two tests use one report twice, to show that a second run does not lose pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using Jalvinor.Reporting;
using Xunit;

namespace Jalvinor.Tests.P002
{
    public class VerticalFlowReportTests
    {
        [Fact]
        public void MoreElementsThanAPageHoldsFlowOntoMorePagesWithFooterAndPageNumbers()
        {
            // A random marker of eight hex digits ties the printed PDF to this run, so the helper
            // skips PDFs from other jobs in the shared output folder.
            string marker = "VFR" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string[] pages = PdfPrinterOutput.Print(Flow(marker).Print, marker);

            // Every page, the last one after the break included, must carry the footer and its
            // one-based number; for p = 0 the text looked for is "Page 1".
            Assert.True(pages.Length >= 3, pages.Length + " pages");
            for (int p = 0; p < pages.Length; p++)
            {
                Assert.Contains("Footer " + marker, pages[p]);
                Assert.Contains("Page " + (p + 1), pages[p]);
            }
            // every line printed once, in order, and the page break puts the last element on a page of its own
            string all = string.Join("\n", pages);
            // at holds where the previous line was found; each line's first occurrence must come
            // strictly after it, so a line printed in the wrong order fails.
            int at = 0;
            for (int i = 1; i <= 100; i++)
            {
                // The trailing " of" keeps Line1 from matching Line10 or Line100. Assert.Single
                // fails if a line was printed twice, for example at the foot of one page and again
                // at the top of the next.
                Assert.Single(Regex.Matches(all, @"\bLine" + i + " of"));
                int next = all.IndexOf("Line" + i + " of", StringComparison.Ordinal);
                Assert.True(next > at, "Line" + i + " out of order");
                at = next;
            }
            // The page break must push the closing element onto a new page, so the last page holds
            // that element and none of the hundred flow lines.
            Assert.Contains("After the break", pages[pages.Length - 1]);
            Assert.DoesNotContain("of the flow", pages[pages.Length - 1]);

            // the PDF export pages the same way
            string pdf = Path.Combine(Path.GetTempPath(), marker + ".pdf");
            try
            {
                // Flow builds a fresh report here, so the export is paged from scratch and not by
                // the report used for printing.
                Flow(marker).ExportPDF(pdf);
                Assert.True(PdfPrinterOutput.Pages(pdf).Length >= 3);
            }
            finally
            {
                File.Delete(pdf);
            }
        }

        [Fact]
        public void AnElementThatFitsThePageButNotBesideTheFooterEndsPrintingOnOnePage()
        {
            VerticalFlowReport report = new VerticalFlowReport(new PrinterSettings());
            report.FooterElement = new TextBlockFlowElement("Footer", false);
            // PrintPreview hands back the report's PrintDocument, and the PreviewPrintController
            // lets Print raise its page events without a real printer.
            PrintDocument doc = report.PrintPreview();
            doc.PrintController = new PreviewPrintController();
            PaperSize page = doc.DefaultPageSettings.PaperSize;
            // The printable height is the paper height minus the top and bottom margins; the
            // footer is not taken off.
            int height = page.Height - doc.DefaultPageSettings.Margins.Top - doc.DefaultPageSettings.Margins.Bottom;
            // One sample line is measured with PreRender so that its RenderedHeight is known
            // before the lines are counted.
            TextBlockFlowElement line = new TextBlockFlowElement("Line", false);
            using (Graphics g = Graphics.FromImage(new Bitmap(1, 1))) // what the report measures with under Mono
                line.PreRender(g, page.Width, height);
            // as many lines as the page holds: the block fits the page, but not with its padding and the footer
            List<FixedVerticalFlowElement> lines = new List<FixedVerticalFlowElement>();
            // Integer division gives the most whole lines that fit the printable height; for
            // example, a height of 1000 and a line height of 17 give 58 lines, which no longer fit
            // one page once padding and footer are added.
            for (int i = 0; i < height / line.RenderedHeight; i++)
                lines.Add(new TextBlockFlowElement("Line" + i, false));
            // All lines go into one group, so the report sees a single element as tall as the page
            // rather than many small ones.
            report.Elements.Add(new VerticalGroupElement(lines.ToArray()));

            int pages = 0;
            // This handler runs on each page event and clears HasMorePages at the fifth, so a
            // report that keeps asking for pages ends instead of looping; the assertion wants
            // exactly one.
            doc.PrintPage += (s, e) => { if (++pages == 5) e.HasMorePages = false; };
            doc.Print();
            Assert.Equal(1, pages);
        }

        [Fact]
        public void ASecondExportOfTheSameReportHoldsAllItsPages()
        {
            string pdf = Path.Combine(Path.GetTempPath(), "hB" + Guid.NewGuid().ToString("N") + ".pdf");
            VerticalFlowReport report = Flow("Again");
            try
            {
                // The same report writes the same file twice; the second export must again have at
                // least three pages, so state left over from the first export must not cut it
                // short.
                report.ExportPDF(pdf);
                report.ExportPDF(pdf);
                Assert.True(PdfPrinterOutput.Pages(pdf).Length >= 3);
            }
            finally
            {
                File.Delete(pdf);
            }
        }

        [Fact]
        public void ASecondPrintWithACoverPagePrintsTheCoverAgain()
        {
            VerticalFlowReport report = new VerticalFlowReport(new PrinterSettings());
            report.Elements.Add(new TextBlockFlowElement("Line", false));
            PrintDocument doc = report.PrintPreview();
            doc.PrintController = new PreviewPrintController();
            // pages counts PrintPage events on the document that PrintPreview returned; the total
            // of four means cover plus one report page for each Print call.
            int pages = 0;
            doc.PrintPage += (s, e) => pages++;
            report.Print(new CoverPageInfo());
            report.Print(new CoverPageInfo());
            Assert.Equal(4, pages); // cover and report page, twice
        }

        private static VerticalFlowReport Flow(string marker)
        {
            VerticalFlowReport report = new VerticalFlowReport(new PrinterSettings());
            report.FooterElement = new TextBlockFlowElement("Footer " + marker, false);
            report.Elements.Add(new SectionHeaderFlowElement("Heading " + marker, Constants.BigFont));
            for (int i = 1; i <= 100; i++)
                report.Elements.Add(new TextBlockFlowElement("Line" + i + " of the flow", false));
            report.Elements.Add(new PageBreakVerticalFlowElement());
            report.Elements.Add(new TextBlockFlowElement("After the break", false));
            return report;
        }
    }
}
