/*
 * Draws several OTDR traces side by side as equal-width columns around one shared graph. The rows
 * are a title, a wavelength legend, the graph from a wrapped OTDRGraphElement, fiber type and
 * scale, and pulse width, averages and range. Height is the graph's height plus four text rows in
 * the normal font, and Resize, MinimumHeight and MaximumHeight all add that fixed band to the
 * graph's own limits. A null collection, or one without an active trace, ends every column loop,
 * so trailing empty slots stay blank.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;
using System.Drawing;
using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;
using Properties = Jalvinor.Reporting.FiberOpticSummary.Properties;

namespace Trace_Net
{
    public class OTDRExpandedGraphElement : DynamicVerticalFlowElement
    {
        /// <summary>
        /// Each entry is one column. The array must not be empty, since Render divides by its
        /// length.
        /// </summary>
        private CTraces[] mTraceCollections;
        private OTDRGraphElement mGraphElement;

        private static readonly Font BigFont = new Font("Arial", 18);
        private static readonly Font NormalFont = new Font("Arial", 9);
        /// <summary>
        /// Reserves four lines of the normal font for the four text rows around the graph.
        /// </summary>
        private readonly int MINIMUM_HEIGHT = NormalFont.Height * 4;

        public OTDRExpandedGraphElement(CTraces[] traceCollections, CDrawnTrace activeTrace)
        {
            mTraceCollections = traceCollections;

            mGraphElement = new OTDRGraphElement(traceCollections, activeTrace);
            // The graph's wavelength layer and range are switched off, because this element draws
            // the wavelength legend and the range text itself.
            mGraphElement.DrawWavelengthLayer = false;
            mGraphElement.DrawRange = false;

            // Starting height, used before any Resize or Render.
            mnRenderedHeight = MINIMUM_HEIGHT + mGraphElement.RenderedHeight;
        }

        public override int MinimumHeight
        {
            get
            {
                return mGraphElement.MinimumHeight + MINIMUM_HEIGHT;
            }
        }

        public override int MaximumHeight
        {
            get
            {
                return mGraphElement.MaximumHeight + MINIMUM_HEIGHT;
            }
        }

        /// <summary>
        /// Heights at or below MinimumHeight are ignored and the current height stays. Larger
        /// values are capped at MaximumHeight. With a minimum of 300 and a maximum of 600, 450 is
        /// kept, 700 becomes 600 and 250 changes nothing.
        /// </summary>
        public override void Resize(int NewHeight)
        {
            if(NewHeight > MinimumHeight)
            {
                if (NewHeight < MaximumHeight)
                    mnRenderedHeight = NewHeight;
                else
                    mnRenderedHeight = MaximumHeight;
            }
        }

        public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
        {
            // Column width with 12-pixel gaps, in integer arithmetic. A MaxWidth of 700 with three
            // columns gives 233 - 8 = 225, and 3 × 225 + 2 × 12 = 699 fits.
            int nTraceSize = (MaxWidth / mTraceCollections.Length) - ((12 * (mTraceCollections.Length - 1)) / mTraceCollections.Length);

            Point mLocation = location;
            for (int i = 0; i < mTraceCollections.Length; i++)
            {
                CTraces Traces = mTraceCollections[i];
                if (Traces == null || Traces.ActiveTrace == null)
                    break;

                CTrace Trace = Traces.ActiveTrace;

                // The fiber number is zero-padded to three digits, so fiber 7 gives "#007 ...".
                // The title is then shortened to the column width.
                string strTitle = string.Format("#{0} {1} -> {2} - {3}", Trace.FiberNumber.ToString("000"), Trace.EndOneSite, Trace.EndTwoSite, Trace.CableID);
                strTitle = Utilities.LimitStringLength(strTitle, nTraceSize, gfx, NormalFont);
                gfx.MeasureString(strTitle, NormalFont);

                gfx.DrawString(strTitle, NormalFont, Brushes.Black, mLocation.X, mLocation.Y);
                gfx.DrawRectangle(Pens.Black, mLocation.X, mLocation.Y, nTraceSize, NormalFont.Height);
                // Advances by the column width plus the same 12-pixel gap used in the width
                // formula.
                mLocation.X += nTraceSize + 12;
            }

            mLocation.X = location.X;
            mLocation.Y += NormalFont.Height;

            for (int i = 0; i < mTraceCollections.Length; i++)
            {
                CTraces Traces = mTraceCollections[i];
                if (Traces == null || Traces.ActiveTrace == null)
                    break;

                short[] nSortedWavelengths = SortWavelengths(Traces);
                int nLegendRightEdge = mLocation.X + nTraceSize;
                // Wavelengths are walked from longest to shortest while the right edge moves left.
                // The legend therefore reads in ascending order from left to right, flush with the
                // column's right side.
                for (int nWavelength = nSortedWavelengths.Length - 1; nWavelength >= 0; nWavelength--)
                {
                    Bitmap bitmap = new Bitmap(9, 9);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        Color clrWavelength = Color.Black;
                        // Wavelengths with no entry in the primary color table get a black swatch.
                        if (!ColorHelper.primaryWavelengthColors.TryGetValue(nSortedWavelengths[nWavelength], out clrWavelength))
                            clrWavelength = Color.Black;
                        using (Brush brush = new SolidBrush(clrWavelength))
                        {
                            g.FillRectangle(brush, 0, 0, 9, 9);
                            // The border uses 8 because DrawRectangle covers width + 1 pixels,
                            // which keeps it inside the 9-pixel bitmap.
                            g.DrawRectangle(Pens.Black, 0, 0, 8, 8);
                        }
                    }
                    string strWavelength = string.Format("{0} {1}", nSortedWavelengths[nWavelength], Properties.Resources.Unit_Nanometer);
                    SizeF size = gfx.MeasureString(strWavelength, NormalFont);

                    nLegendRightEdge -= (int)Math.Ceiling(size.Width);

                    gfx.DrawString(strWavelength, NormalFont, Brushes.Black, nLegendRightEdge, mLocation.Y);
                    nLegendRightEdge -= bitmap.Width;

                    // Centers the swatch vertically on the measured text height.
                    gfx.DrawImage(bitmap, nLegendRightEdge, mLocation.Y + (size.Height / 2) - (bitmap.Height /2));
                    bitmap.Dispose();
                }
                gfx.DrawRectangle(Pens.Black, mLocation.X, mLocation.Y, nTraceSize, NormalFont.Height);
                mLocation.X += nTraceSize + 12;
            }

            mLocation.X = location.X;
            mLocation.Y += NormalFont.Height;

            // The graph spans the full width and gets the element height less the four text rows,
            // so any height set by Resize goes to the graph. Y then advances by the height the
            // graph reports.
            mGraphElement.Render(mLocation, MaxWidth, (mnRenderedHeight - MINIMUM_HEIGHT), gfx, preRender);

            mLocation.X = location.X;
            mLocation.Y += mGraphElement.RenderedHeight;

            for(int nNoChange = 0; nNoChange < mTraceCollections.Length; nNoChange++)
            {
                CTraces Traces = mTraceCollections[nNoChange];
                if (Traces == null || Traces.ActiveTrace == null)
                    break;

                CTrace trace = Traces.ActiveTrace;

                string strFiberType = string.Empty;
                switch (Traces.ActiveTrace.FiberType)
                {
                    case Jalvinor.CF.TestData.FiberTypes.Multimode:
                        strFiberType = Properties.Resources.Print_MM;
                        break;
                    case Jalvinor.CF.TestData.FiberTypes.Singlemode:
                        strFiberType = Properties.Resources.Print_SM;
                        break;
                }

                SizeF fiberSize = gfx.MeasureString(strFiberType, NormalFont);
                gfx.DrawString(strFiberType, NormalFont, Brushes.Black, mLocation.X, mLocation.Y);

                // The scale comes from the shared graph, so every column shows the same horizontal
                // and vertical steps, right-aligned across from the fiber type label.
                Jalvinor.CF.SmartDistanceFormat formatScale = new Jalvinor.CF.SmartDistanceFormat(mGraphElement.HorizontalStepSize, 3);
                string strScale = string.Format("{1} {2}, {0} dB/div", mGraphElement.VerticalStepSize.ToString("0.##"), formatScale.Value, formatScale.Abbreviation);
                SizeF scalesize = gfx.MeasureString(strScale, NormalFont);
                gfx.DrawString(strScale, NormalFont, Brushes.Black, mLocation.X + nTraceSize - scalesize.Width, mLocation.Y);

                mLocation.X += nTraceSize + 12;
            }

            mLocation.X = location.X;
            mLocation.Y += NormalFont.Height;

            for (int nNoChange = 0; nNoChange < mTraceCollections.Length; nNoChange++)
            {
                CTraces Traces = mTraceCollections[nNoChange];
                if (Traces == null || Traces.ActiveTrace == null)
                    break;

                CTrace trace = Traces.ActiveTrace;

                string strPulseWidth = string.Format(Properties.Resources.Format_DistAndUnit, Traces.ActiveTrace.PulseWidth, Properties.Resources.Unit_Nanosecond);
                SizeF pwidthSize = gfx.MeasureString(strPulseWidth, NormalFont);
                Image imgPulseWidth = Properties.Resources.PulseWidth;
                gfx.DrawImage(imgPulseWidth, mLocation.X, mLocation.Y);
                gfx.DrawString(strPulseWidth, NormalFont, Brushes.Black, imgPulseWidth.Width + mLocation.X, mLocation.Y);
                imgPulseWidth.Dispose();
                
                // Grouped with separators, so 16384 becomes "16,384" under a culture that uses
                // commas.
                string strAverages = Traces.ActiveTrace.NumberOfAverages.ToString("#,##0");
                SizeF averagesSize = gfx.MeasureString(strAverages, NormalFont);
                Image imgAverages = Properties.Resources.Averages;
                // Icon and count are offset by half their widths on either side of the column
                // center, so the pair sits centered.
                gfx.DrawImage(imgAverages, mLocation.X + (nTraceSize / 2) - (averagesSize.Width / 2) - (imgAverages.Width / 2), mLocation.Y);
                gfx.DrawString(strAverages, NormalFont, Brushes.Black, mLocation.X + (nTraceSize / 2) - (averagesSize.Width / 2) + (imgAverages.Width / 2), mLocation.Y);
                imgAverages.Dispose();

                Jalvinor.CF.SmartDistanceFormat format = new Jalvinor.CF.SmartDistanceFormat(trace.Range, 3);
                string strRange = string.Format(Properties.Resources.Format_DistAndUnit, format.Value, format.Abbreviation);
                SizeF rangeSize = gfx.MeasureString(strRange, NormalFont);
                Image imgRange = Properties.Resources.Range;
                // The range text is right-aligned, with its icon placed just to its left.
                gfx.DrawImage(imgRange, mLocation.X + nTraceSize - rangeSize.Width - (imgRange.Width), mLocation.Y);
                imgRange.Dispose();
                gfx.DrawString(strRange, NormalFont, Brushes.Black, mLocation.X + nTraceSize - rangeSize.Width, mLocation.Y);

                mLocation.X += nTraceSize + 12;
            }

            mLocation.X = location.X;
            mLocation.Y += NormalFont.Height;

            // Resets the stored height to the graph's actual height plus the text band, replacing
            // any value set by Resize.
            mnRenderedHeight = mGraphElement.RenderedHeight + MINIMUM_HEIGHT;

            return true;
        }

        /// <summary>
        /// Returns the distinct wavelengths of all traces in ascending order, so 1550, 1310, 1550
        /// gives [1310, 1550].
        /// </summary>
        private static short[] SortWavelengths(CTraces oTraces)
        {
            List<short> nWavelengths = new List<short>();
            foreach (CTrace oTrace in oTraces)
            {
                if (!nWavelengths.Contains(oTrace.Wavelength))
                    nWavelengths.Add(oTrace.Wavelength);
            }
            nWavelengths.Sort();
            return nWavelengths.ToArray();
        }
    }
}
