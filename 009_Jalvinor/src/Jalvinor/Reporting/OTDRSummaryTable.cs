/*
 * Draws a trace's summary figures as text rows on a PDF page and returns how far down the page
 * they reached. Each row can have a left-hand item drawn at X and a right-hand item right-aligned
 * to X + nMaxWidth. Only the last item in a row moves the vertical offset down, rounded up with
 * Ceiling. The link-loss and ORL rows get a light pink background first when threshold checking is
 * on and the trace reports a failure.
 */
using System;
using Jalvinor.CF.OTDR.Logic;
using System.Drawing;
using PdfSharp.Drawing;

namespace Jalvinor.Reporting
{
    public class OTDRSummaryTable
    {
        /// <summary>
        /// Trace that supplies every printed value; it is set once by the constructor.
        /// </summary>
        private readonly CTrace mTrace;

        public OTDRSummaryTable(CTrace oTrace)
        {
            mTrace = oTrace;
        }

        /// <summary>
        /// X is the left edge, nOffsetY the top and nMaxWidth the row width. If every measured
        /// height were 10.4, each of the six rows would add 11 and the method would return 66.
        /// </summary>
        public int Print(XGraphics gfx, int X, int nOffsetY, int nMaxWidth)
        {
            Font font = new Font("Arial", 9);

            int nTop = nOffsetY;

            //Print date-time
            SizeF size = gfx.MeasureString(mTrace.ToString(), font);
            gfx.DrawString(mTrace.ToString(), font, Brushes.Black, X, nOffsetY);
            // Rounding up to a whole unit makes sure int truncation never lets the next row
            // overlap this one.
            nOffsetY += (int)System.Math.Ceiling(size.Height);

            //Print distance range
            string sRange = string.Format(FiberOpticSummary.Properties.Resources.Print_Range1, mTrace.Range.InCurrentUnits.ToString("#0.0#"), mTrace.Range.DistanceUnitsAbbrev);
            size = gfx.MeasureString(sRange, font);
            // The offset does not advance here, because the range shares its row with the link
            // length.
            gfx.DrawString(sRange, font, Brushes.Black, X, nOffsetY);
            //Print link distance
            string sLinkLength = string.Format(FiberOpticSummary.Properties.Resources.Print_LinkLength, mTrace.LinkLength.InCurrentUnits.ToString("#0.0#"), mTrace.LinkLength.DistanceUnitsAbbrev);
            SizeF size3 = gfx.MeasureString(sLinkLength, font);
            // Right-aligned: the x position is X + nMaxWidth minus the text width.
            gfx.DrawString(sLinkLength, font, Brushes.Black, X + nMaxWidth - size3.Width, nOffsetY);
            nOffsetY += (int)System.Math.Ceiling(size3.Height);

            //Print pulse width
            string sPulseWidth = string.Format(FiberOpticSummary.Properties.Resources.Print_PulseWidth1, mTrace.PulseWidth, FiberOpticSummary.Properties.Resources.Unit_Nanosecond);
            size = gfx.MeasureString(sPulseWidth, font);
            gfx.DrawString(sPulseWidth, font, Brushes.Black, X, nOffsetY);

            //Print link loss
            string sLinkLoss = string.Format(FiberOpticSummary.Properties.Resources.Print_LinkLoss, mTrace.LinkLoss / 1000F, FiberOpticSummary.Properties.Resources.Unit_dB);
            // LinkLoss is divided by 1000 before formatting, so a stored 2345 is passed as 2.345.
            SizeF sizeLinkLoss = gfx.MeasureString(sLinkLoss, font);
            //--Print highlight the link loss if failed
            if (mTrace.UsePassLinkThreshold && mTrace.IsLinkLossFail)
            {
                // The highlight is drawn before the text, so the text stays visible on top of it.
                RectangleF rect = new RectangleF(X + nMaxWidth / 2F, nOffsetY, nMaxWidth / 2F, sizeLinkLoss.Height);
                gfx.DrawRectangle(Brushes.LightPink, rect);
            }
            gfx.DrawString(sLinkLoss, font, Brushes.Black, X + nMaxWidth - sizeLinkLoss.Width, nOffsetY);
            nOffsetY += (int)System.Math.Ceiling(sizeLinkLoss.Height);

            //Print averages
            string sAverage = string.Format("Averages: {0}", mTrace.NumberOfAverages);
            SizeF sizeAverage = gfx.MeasureString(sAverage, font);
            gfx.DrawString(sAverage, font, Brushes.Black, X, nOffsetY);

            //Print link ORL if range covers link
            string sORL = "--";
            bool bIsORLAvailable = false;
            // ORL is shown only when the two marks differ; equal marks leave "--" and also stop
            // the highlight below.
            if (mTrace.LinkORLMark1 != mTrace.LinkORLMark2)
            {
                bIsORLAvailable = true;
                // The value is divided by 1000 and fixed to two decimals, so 31456 becomes
                // "31.46".
                sORL = string.Format(FiberOpticSummary.Properties.Resources.Print_LinkORL, (mTrace.LinkORL / 1000F).ToString("0.00"), FiberOpticSummary.Properties.Resources.Unit_dB);
            }
            SizeF size4 = gfx.MeasureString(sORL, font);
            if (bIsORLAvailable && mTrace.UsePassLinkThreshold && mTrace.IsLinkORLFail)
            {
                //--Print highlight the link ORL if failed
                RectangleF rect = new RectangleF(X + nMaxWidth / 2F, nOffsetY, nMaxWidth / 2F, sizeLinkLoss.Height);
                // Fills the right half of the row, reusing the link-loss row height.
                gfx.DrawRectangle(Brushes.LightPink, rect);
            }
            gfx.DrawString(sORL, font, Brushes.Black, X + nMaxWidth - size4.Width, nOffsetY);
            nOffsetY += (int)System.Math.Ceiling(size4.Height);

            //Print group index
            string sIOR = string.Format(FiberOpticSummary.Properties.Resources.Print_GroupIndex, mTrace.IOR.ToString());
            SizeF sizeIOR = gfx.MeasureString(sIOR, font);
            gfx.DrawString(sIOR, font, Brushes.Black, X, nOffsetY);
            nOffsetY += (int)System.Math.Ceiling(sizeIOR.Height);

            //Print back scatter coefficient
            string sBackscatter = string.Format(FiberOpticSummary.Properties.Resources.Print_Backscatter, mTrace.BackscatterCoef, FiberOpticSummary.Properties.Resources.Unit_dB);
            SizeF sizeBackscatter = gfx.MeasureString(sBackscatter, font);
            gfx.DrawString(sBackscatter, font, Brushes.Black, X, nOffsetY);
            nOffsetY += (int)System.Math.Ceiling(sizeBackscatter.Height);

            // The font is disposed only after every measure and draw call that uses it.
            font.Dispose();

            // Gives the caller the height used, so it can place the next block directly below.
            return nOffsetY - nTop;
        }
    }
}
