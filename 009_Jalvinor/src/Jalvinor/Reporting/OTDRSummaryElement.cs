/*
 * Lays out one summary table per fiber trace side by side, handing each trace to an
 * OTDRSummaryTable that draws at the current column and returns its height.
 */
using System.Drawing;

using PdfSharp.Drawing;
using Jalvinor.Windows.Otdr;

namespace Jalvinor.Reporting
{
    public class OTDRSummaryElement : FixedVerticalFlowElement
    {

        static Font BigFont = new Font("Arial", 16.0f, FontStyle.Bold);

        private CDrawnTrace[] mTraces;

        public OTDRSummaryElement(CDrawnTrace[] Traces)
        {
            mTraces = Traces;
        }

        public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
        {
            // Same split as the event tables: equal columns with 12-unit gaps between them.
            int tableWidth = (MaxWidth / mTraces.Length) - ((12 * (mTraces.Length - 1)) / mTraces.Length);

            Rectangle traceRect = new Rectangle(location.X, location.Y, tableWidth, mnRenderedHeight);

            foreach (CDrawnTrace trace in mTraces)
            {
                OTDRSummaryTable summaryTable = new OTDRSummaryTable(trace);
                // Each table starts at location.Y; the height stored is that of the last table
                // drawn.
                mnRenderedHeight = summaryTable.Print(gfx, traceRect.X, location.Y, traceRect.Width);
                traceRect.X += traceRect.Width + 12;
            }

            return true;

        }


    }
}
