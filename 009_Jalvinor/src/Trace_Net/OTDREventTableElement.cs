/*
 * Lays out one event table per fiber trace side by side on a PDF page and draws each table row by
 * row. OTDREventTableElement.Render splits the available width into equal columns with 12-unit
 * gaps, prepares zoom and offset values on the active trace, then hands each trace to a new
 * EventTableEx. EventTableEx.Print sizes its five columns from the table width, draws a
 * double-height header, then one row per event, choosing the taller comment layout when an event
 * has a comment. Each row picks a pass/fail bitmap and an event-type icon, and shades failed
 * reflectance or loss cells pink.
 */
using System;
using System.Drawing;

using PdfSharp.Drawing;

using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Reporting;
using Jalvinor.Windows.Otdr;

namespace Trace_Net
{
    using Properties = Jalvinor.Reporting.FiberOpticSummary.Properties;

    /// <summary>
    /// Summary description for OTDREventTableElement.
    /// </summary>
    public class OTDREventTableElement : FixedVerticalFlowElement
    {
        private Font BigFont = new Font("Arial", 18.0f); // These will be reinitialized with the Scale property.
        private Font NormalFont = new Font("Arial", 9.0f); // These will be reinitialized with the Scale property.

        /// <summary>
        /// Traces laid out side by side; each one gets its own event table in Render.
        /// </summary>
        private CDrawnTrace[] mTraces;
        /// <summary>
        /// Active trace whose range, cursors and zoom drive the horizontal range and vertical
        /// scaling worked out before the tables are drawn.
        /// </summary>
        private CDrawnTrace moTraceToPrint;

        private float fScale = 1.0f;
        /// <summary>
        /// Setting the scale rebuilds both fonts so their sizes follow it; a scale of 0.5 gives 9
        /// and 4.5 points.
        /// </summary>
        public float Scale
        {
            get { return fScale; }
            set
            {
                fScale = value;
                BigFont = new Font("Arial", 18.0f * Scale);
                NormalFont = new Font("Arial", 9.0f * Scale);
            }
        }

        /// <summary>
        /// Passed on to each EventTableEx; when false, the tables draw no pass/fail bitmap and no
        /// pink cell shading.
        /// </summary>
        private bool mbShowPassFail = true;
        public bool ShowPassFail
        {
            get { return mbShowPassFail; }
            set { mbShowPassFail = value; }
        }

        public OTDREventTableElement(CDrawnTrace[] Traces, CDrawnTrace activeTrace)
        {

            mTraces = Traces;
            moTraceToPrint = activeTrace;

        }


        /// <summary>
        /// Draws the tables left to right from location and always returns true. mnRenderedHeight
        /// is only ever raised here, so after the loop it holds at least the tallest table height
        /// drawn, which lets the element reserve room for the longest column.
        /// </summary>
        public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
        {
            // borders? not currently programmed here...

            int tableWidth = (MaxWidth / mTraces.Length) - ((12 * (mTraces.Length - 1)) / mTraces.Length);

            // tableWidth divides MaxWidth among the traces, less each one's share of the 12-unit
            // gaps; for MaxWidth 600 and three traces it is 200 - 8 = 192, and 3 × 192 + 2 × 12
            // fills the 600 exactly.
            Rectangle traceRect = new Rectangle(location.X, location.Y, tableWidth, mnRenderedHeight);

            // Test to get Range
            TraceDistance startDist, endDist;
            // Works out the visible distance window of the active trace from its zoom and cursors.
            this.CalcHorizRange(out startDist, out endDist);

            // Vertical zoom comes from the trace's peak power per pixel of rectangle height,
            // divided by the effective vertical zoom. The offset and meters-per-pixel calls run
            // between the two identical computations, so the second one sees whatever state those
            // calls set on the active trace.
            float vertZoomMax = moTraceToPrint.FindMaximumPowerLevel(moTraceToPrint.GetDataPointArray()) / traceRect.Height / moTraceToPrint.VZoomFactorEffective;
            moTraceToPrint.CalcVertOffset(traceRect, vertZoomMax);
            moTraceToPrint.MetersPerPixel(traceRect);
            vertZoomMax = moTraceToPrint.FindMaximumPowerLevel(moTraceToPrint.GetDataPointArray()) / traceRect.Height / moTraceToPrint.VZoomFactorEffective;

            int currX = traceRect.X;

            // Each pass builds a fresh EventTableEx, so its CurrentEvent starts at zero and every
            // table prints from the first event.
            foreach( CDrawnTrace trace in mTraces )
            {
                // A table is built only for a trace that has events; a trace with none gets no
                // table.
                if( trace.Events.Count > 0 )
                {
                    EventTableEx eTable = new EventTableEx((CDrawnTrace)trace, this.Scale, this.ShowPassFail);
                    // Every table starts at the same top, location.Y, and at traceRect.X, which
                    // moves one column right per trace.
                    int height = eTable.Print(gfx, traceRect.X, location.Y, tableWidth);
                    if(height > mnRenderedHeight) mnRenderedHeight = height;
                }
                // Advance by the table width plus the same 12-unit gap used in the width formula.
                traceRect.X += traceRect.Width + 12;
            }

            return true;
        }


        /// <summary>
        /// Gives the left and right distances of the window shown for the active trace. Unzoomed,
        /// it spans from a default distance built for the trace up to the trace range. Zoomed, the
        /// window is the range divided by the zoom factor, centered on the midpoint of the two
        /// cursors when they fit inside it, otherwise on the active cursor, and then shifted to
        /// stay within the bounds.
        /// </summary>
        private void CalcHorizRange(out TraceDistance oLeft, out TraceDistance oRight)
        {
            CDrawnTrace oDrawnTrace = moTraceToPrint;


            oLeft = new TraceDistance(oDrawnTrace);
            TraceDistance oMinDist = new TraceDistance(oDrawnTrace), oMaxDist = new TraceDistance(oDrawnTrace);
            oMaxDist.RawMillimeters = oDrawnTrace.Range.RawMillimeters;
            // zoomed in:
            if (moTraceToPrint.HZoomFactorEffective > 1)
            {
                // Example: range 10000 and zoom 4 give a 2500 window; cursors at 3000 and 4000
                // span 1000, so left = 3000 + 500 - 1250 = 2250 and right = 4750.
                TraceSpan oMaxSpan = new TraceSpan(oDrawnTrace);
                oMaxSpan.RawMillimeters = moTraceToPrint.Range.RawMillimeters / moTraceToPrint.HZoomFactorEffective;

                TraceSpan oActSpan = moTraceToPrint.Cursors[1].Location - moTraceToPrint.Cursors[0].Location;
                if (oActSpan <= oMaxSpan)
                    oLeft.RawMillimeters = moTraceToPrint.Cursors[0].Location.RawMillimeters + oActSpan.RawMillimeters / 2 - oMaxSpan.RawMillimeters / 2;
                else
                    oLeft.RawMillimeters = moTraceToPrint.Cursors.ActiveCursor.Location.RawMillimeters - oMaxSpan.RawMillimeters / 2;

                // Clamping the left edge first and then the right edge keeps the window at full
                // width; if it runs past the end (left 8000 with a 2500 window over a 10000
                // range), right becomes 10000 and left 7500.
                if (oLeft < oMinDist)
                    oLeft = oMinDist;
                oRight = oLeft + oMaxSpan;
                if (oRight > oMaxDist)
                {
                    oRight = oMaxDist;
                    oLeft = oRight - oMaxSpan;
                }
            }
            else
            {
                oLeft = oMinDist;
                oRight = oMaxDist;
            }
        }

    }


    /// <summary>
    /// Draws one trace's event table at a given position and width and reports the height it used.
    /// The warning flags come from the trace's threshold settings; CurrentEvent holds the index of
    /// the first row to print.
    /// </summary>
    public class EventTableEx
    {
        private Font SuperScriptFont = new Font("Arial", 5.0f);
        private const char WARN_MARGINAL = '³';
        private const char WARN_FAIL = 'l';
        /// <summary>
        /// Column widths as fractions of the table width; they sum to 1.0, so the five columns fill
        /// the table from left to right.
        /// </summary>
        private const float EventIndexColWidth = 0.125f;
        private const float EventLocationWidth = 0.25f;
        private const float EventIconLocationWidth = 0.125f;
        private const float EventReflWidth = 0.25f;
        private const float EventLossWidth = 0.25f;
        private const int SPACER = 6;
        private const int SuperScript_Offset = 2;

        private bool mbDrawEventLeadin = true;
        public bool DrawEventLeadin
        {
            get { return mbDrawEventLeadin; }
            set { mbDrawEventLeadin = value; }
        }


        /// <summary>
        /// Pixel widths of the five columns, set by CreateWidths at the start of Print and read by
        /// the header and row drawing; until then they are zero.
        /// </summary>
        private int mnEventIndexColWidth;
        private int mnEventLocationWidth;
        private int mnEventIconColWidth;
        private int mnEventEventReflWidth;
        private int mnEventLossWidth;

        private readonly CTrace mTrace;
        private bool mbMarginalWarning = true;
        private bool mbFailWarning = true;


        /// <summary>
        /// Index of the event Print starts from; Print leaves it at the index of the last event it
        /// drew.
        /// </summary>
        private int mnCurrentEvent;
        public int CurrentEvent{ get { return mnCurrentEvent;} set{mnCurrentEvent = value;}}


        public bool PrintWarningMarginal{ get{return mbMarginalWarning; }set {mbMarginalWarning = value;}}
        public bool PrintWarningFail{ get{return mbFailWarning; }set {mbFailWarning = value;}}


        private float fScale = 1.0f;
        public float Scale { get { return fScale; } set {  fScale = value; } }


        bool mbShowPassFail = true;
        public bool ShowPassFail{get{return mbShowPassFail; } set{mbShowPassFail = value;}}

        /// <summary>
        /// The fail warning is on when either pass threshold (event or link) is enabled on the
        /// trace, the marginal warning when either marginal threshold is; the superscript font is
        /// rebuilt so it follows the scale.
        /// </summary>
        public EventTableEx(CTrace oTrace, float fScale, bool bShowPassFail)
        {
            this.ShowPassFail = bShowPassFail;
            this.Scale = fScale;
            mTrace = oTrace;
            mbFailWarning = oTrace.UsePassEventThreshold || oTrace.UsePassLinkThreshold;
            mbMarginalWarning = oTrace.UseMarginalEventThreshold || oTrace.UseMarginalLinkThreshold;

            SuperScriptFont = new Font("Arial", 5.0f * this.Scale);

        }

        /// <summary>
        /// Draws the header and one row per event from CurrentEvent on, and returns the height
        /// used, measured from nOffsetY. The header takes 40 × Scale, a commented row 40 × Scale, a
        /// plain row 20 × Scale, and 5 is added at the end; at Scale 1 with three events, one
        /// commented, that is 40 + 40 + 20 + 20 + 5 = 125. A trace with no events draws nothing and
        /// returns 0.
        /// </summary>
        public int Print(XGraphics gfx, int X, int nOffsetY, int nMaxWidth)
        {
            int nHeight = nOffsetY;

            if (mTrace.Events.Count > 0)
            {
                Rectangle rect = new Rectangle(X, nOffsetY, nMaxWidth, 0);

                // Widths must be set before the header and rows, which place every column from
                // them.
                CreateWidths(rect);

                CreateHeader(gfx, X, nOffsetY, nMaxWidth);
                // The header box is two 20 × Scale bands tall, so rows start 40 × Scale below the
                // top.
                nOffsetY += (int)(40.0f * this.Scale);
                mbDrawEventLeadin = false;
                for (int n = mnCurrentEvent; n < mTrace.Events.Count; n++)
                {
                    CEvent evt = mTrace.Events[n];
                    this.mnCurrentEvent = n;

                    // A non-empty comment selects the taller two-band row: values on top, comment
                    // below.
                    if (evt.Comment != string.Empty)
                    {
                        Rectangle commentRect = new Rectangle(X,nOffsetY,nMaxWidth, (int)(40.0f * this.Scale));
                        // Row numbers are one-based for display while n stays zero-based.
                        PrintEventRow(gfx, commentRect, n + 1, evt, true);
                        nOffsetY += (int)(40.0f * this.Scale);
                    }
                    else
                    {
                        Rectangle eventRect = new Rectangle(X,nOffsetY, nMaxWidth, (int)(20.0f * this.Scale));
                        
                        PrintEventRow(gfx, eventRect, n + 1, evt);
                        nOffsetY += (int)(20.0f * this.Scale);
                    }
                }
                // Gap below the last row, counted in the returned height.
                nOffsetY += 5;

                Font font = new Font("Arial", 9.0f * this.Scale, FontStyle.Regular);
                int nWarnCount = 0;
                nWarnCount += mbFailWarning ? 1 : 0;
                nWarnCount += mbMarginalWarning ? 1 : 0;

                font.Dispose();
            }

            return nOffsetY - nHeight;
        }

        /// <summary>
        /// Draws the header as one outlined box two bands tall with a divider after the index
        /// column, and centers each label horizontally in its column and vertically in the whole
        /// box. Each label's x is the column start plus half the column width minus half the text
        /// width; the location label includes the trace's distance units.
        /// </summary>
        private void CreateHeader(XGraphics gfx, int X, int nOffsetY, int nMaxWidth)
        {
            Font font = new Font("Arial", 9.0f * this.Scale, FontStyle.Regular);
            int height = (int)(20.0 * this.Scale);
            Rectangle clientRectangle = new Rectangle(new Point(X,nOffsetY), new Size(nMaxWidth, height));
            gfx.DrawLine(Pens.Black, new PointF((X + mnEventIndexColWidth), nOffsetY), new Point(X + mnEventIndexColWidth, nOffsetY + (height * 2)));

            Rectangle outerRect = new Rectangle(new Point(X, nOffsetY), new Size(nMaxWidth, height * 2));
            gfx.DrawRectangle(Pens.Black, outerRect);

            int nNextX = clientRectangle.X;

            SizeF szMeas = gfx.MeasureString(Properties.Resources.Print_Num, font);
            gfx.DrawString(Properties.Resources.Print_Num, font, Brushes.Black, new PointF((outerRect.X + mnEventIndexColWidth / 2) - szMeas.Width / 2, nOffsetY + (outerRect.Height / 2 - szMeas.Height / 2)));
            nNextX += mnEventIndexColWidth;

            szMeas = gfx.MeasureString(String.Format(Properties.Resources.Print_Location, mTrace.DistanceUnits), font);
            gfx.DrawString(String.Format(Properties.Resources.Print_Location, mTrace.DistanceUnits), font, Brushes.Black, new PointF((nNextX + mnEventLocationWidth / 2) - szMeas.Width / 2, nOffsetY + (outerRect.Height / 2 - szMeas.Height / 2)));
            nNextX += mnEventLocationWidth;

            szMeas = gfx.MeasureString(Properties.Resources.Print_Type, font);
            gfx.DrawString(Properties.Resources.Print_Type, font, Brushes.Black, new PointF((nNextX + mnEventIconColWidth / 2) - szMeas.Width / 2, nOffsetY + (outerRect.Height / 2 - szMeas.Height / 2)));            
            nNextX += mnEventIconColWidth;

            szMeas = gfx.MeasureString(Properties.Resources.Print_Reflectance, font);
            gfx.DrawString(Properties.Resources.Print_Reflectance, font, Brushes.Black, new PointF((nNextX + mnEventEventReflWidth / 2) - szMeas.Width / 2, nOffsetY + (outerRect.Height / 2 - szMeas.Height / 2)));
            nNextX += mnEventEventReflWidth;

            szMeas = gfx.MeasureString(Properties.Resources.Print_Loss, font);
            gfx.DrawString(Properties.Resources.Print_Loss, font, Brushes.Black, new PointF((nNextX + mnEventLossWidth / 2) - szMeas.Width / 2, nOffsetY + (outerRect.Height / 2 - szMeas.Height / 2)));
            font.Dispose();

        }

        /// <summary>
        /// Converts the fractions to pixels by truncation; a 192-wide table gets 24, 48, 24, 48 and
        /// 48, adding up to 192. When a product is not whole its fraction is lost, so the columns
        /// can total a few pixels less than the table.
        /// </summary>
        private void CreateWidths(Rectangle rectangle)
        {
            mnEventIndexColWidth = (int)(EventIndexColWidth * rectangle.Width);           
            mnEventLocationWidth = (int)(EventLocationWidth * rectangle.Width);   
            mnEventIconColWidth = (int)(EventIconLocationWidth * rectangle.Width);
            mnEventEventReflWidth = (int)(EventReflWidth * rectangle.Width);
            mnEventLossWidth = (int)(EventLossWidth * rectangle.Width);
        }

        /// <summary>
        /// Picks the pass/fail bitmap only when the trace uses an event threshold, so link
        /// thresholds alone give null. A failed loss or reflectance wins over a passed one, and
        /// null means no bitmap is drawn.
        /// </summary>
        private static Bitmap FindThresholdBitmap(CEvent oEvent)
        {
            if (oEvent.Trace.UsePassEventThreshold || oEvent.Trace.UseMarginalEventThreshold)
            {
                if (oEvent.LossThresholdState == Jalvinor.CF.TestData.ThresholdStates.Failed
                    || oEvent.ReflThresholdState == Jalvinor.CF.TestData.ThresholdStates.Failed)
                    return Properties.Resources.Trace_Print_Fail;

                if (oEvent.LossThresholdState == Jalvinor.CF.TestData.ThresholdStates.Passed
                    || oEvent.ReflThresholdState == Jalvinor.CF.TestData.ThresholdStates.Passed)
                    return Properties.Resources.Trace_Print_Pass;

                if (oEvent.LossThresholdState == Jalvinor.CF.TestData.ThresholdStates.Marginal
                    || oEvent.ReflThresholdState == Jalvinor.CF.TestData.ThresholdStates.Marginal)
                    return Properties.Resources.Trace_Print_Pass;
            }
            return null;
        }

        /// <summary>
        /// Checks run in order and the first match wins, so a span event shows the span icon
        /// whatever its type, and an event whose comment reads "Link End" or "Link Start" gets the
        /// end or start icon even when its type differs. Reflective single events get their own
        /// icon; anything left that is not a gainer falls to the non-reflective icon.
        /// </summary>
        private static Bitmap FindEventIcon(CEvent oEvent)
        {
            if (oEvent.IsSpan)
                return Properties.Resources.EISpan;
            else if (oEvent.TRType == TREventType.Start)
                return Properties.Resources.EITRend;
            else if (oEvent.TRType == TREventType.Marker)
                return Properties.Resources.EITRmarker;
            else if (oEvent.Type == EventTypes.End || oEvent.Comment == "Link End")
                return Properties.Resources.EIEnd;
            else if (oEvent.Type == EventTypes.Start || oEvent.Comment == "Link Start")
                return Properties.Resources.EIStart;
            else if (oEvent.Type == EventTypes.Multiple)
                return Properties.Resources.EIMultiple;
            else if (oEvent.Type == EventTypes.Single && oEvent.IsReflective)
                return Properties.Resources.EISingleRef;
            else if (oEvent.IsGainer)
                return Properties.Resources.EIGainer;
            else
                return Properties.Resources.EINonRef;
        }

        /// <summary>
        /// Draws a two-band row for an event with a comment: the index is centered over the full
        /// height, while location, icons, reflectance and loss are centered in the top band at a
        /// quarter of the height. The comment goes in the bottom band, starting 5 units past the
        /// index column. Unlike the plain row, reflectance and loss are always printed as numbers
        /// here; bComment only selects this overload.
        /// </summary>
        public void PrintEventRow(XGraphics gfx, Rectangle oBoundries, int nIndex, CEvent oEvent, bool bComment)
        {
            Font font = new Font("Arial", 9.0f * this.Scale, FontStyle.Regular);
            string sIndex = nIndex.ToString();
            int X = oBoundries.X;

            System.Drawing.Image thresholdImage = FindThresholdBitmap(oEvent);
            System.Drawing.Image iconImage = FindEventIcon(oEvent);

            string sDistance = oEvent.Location.InCurrentUnits.ToString("0.00");
            string sReflectance = oEvent.Reflectance.ToString("0.00");
            string sLoss = oEvent.Loss.ToString("0.00");


            Point topLine = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
            Point bottomLine = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);
            gfx.DrawLine(Pens.Black, topLine, bottomLine);

            Rectangle bottomRect = new Rectangle(new Point(X + mnEventIndexColWidth + 5, oBoundries.Y + (oBoundries.Height / 2)),
                new Size(oBoundries.Width - mnEventIndexColWidth, oBoundries.Height / 2));

            System.Text.StringBuilder strComment = new System.Text.StringBuilder();
            strComment.Append(oEvent.Comment);
            bool bTruncated = false;
            SizeF szMeas = gfx.MeasureString(strComment.ToString(), font);
            // Drops one trailing character at a time until the text fits 10 units inside the
            // comment area, then appends "..." when anything was cut; an empty comment ends the
            // loop at once.
            while (strComment.Length > 0 && szMeas.Width > bottomRect.Width - 10)
            {
                strComment.Remove(strComment.Length - 1, 1);
                szMeas = gfx.MeasureString(strComment.ToString(), font);
                bTruncated = true;
            }
            if (bTruncated)
                strComment.Append("...");

            //Sting shortened comment if row can not hold it.
            string shortenedComment = strComment.ToString();
            szMeas = gfx.MeasureString(shortenedComment, font);
            gfx.DrawString(shortenedComment, font, Brushes.Black, new PointF(bottomRect.X, (bottomRect.Y + bottomRect.Height / 2) - szMeas.Height/2));

            //Comment Row Events.
            szMeas = gfx.MeasureString(sIndex, font);
            gfx.DrawString(sIndex, font, Brushes.Black, new PointF((X + mnEventIndexColWidth / 2) - szMeas.Width / 2, (oBoundries.Y + oBoundries.Height / 2) - szMeas.Height/2));
            X += mnEventIndexColWidth;

            // Location...
            szMeas = gfx.MeasureString(sDistance, font);
            gfx.DrawString(sDistance, font, Brushes.Black, new PointF((X + mnEventLocationWidth / 2) - szMeas.Width / 2, (oBoundries.Y + oBoundries.Height * 0.25f) - szMeas.Height / 2));
            X += mnEventLocationWidth;

            // Icon column
            if(thresholdImage != null && this.ShowPassFail)
                gfx.DrawImage(thresholdImage,new PointF(((X - 3) + mnEventIconColWidth / 2) - thresholdImage.Width / 2, (oBoundries.Y + oBoundries.Height * 0.25f) - thresholdImage.Height / 2));

            // The threshold bitmap sits left of the icon column center and the event icon starts
            // half its own width right of that center, so the two images sit side by side.
            gfx.DrawImage(iconImage,new PointF(((X + 3) + mnEventIconColWidth / 2) + iconImage.Width / 2, (oBoundries.Y + oBoundries.Height * 0.25f) - iconImage.Height / 2));
            X += mnEventIconColWidth;

            // Reflectance..
            szMeas = gfx.MeasureString(sReflectance, font);
            Brush bgColor = Brushes.White;
            // Only a Failed state, and only when ShowPassFail is set, shades the cell pink; None,
            // Marginal and any other state keep it white.
            if (this.ShowPassFail)
            {
                switch (oEvent.ReflThresholdState)
                {
                    case Jalvinor.CF.TestData.ThresholdStates.None: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Marginal: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Failed:
                        bgColor = Brushes.Pink;
                        break;
                    default: /*uses white*/ break;
                }
            }

            // The background is filled before the text so the number stays visible on top of it.
            gfx.DrawRectangle(bgColor, X + 10, oBoundries.Y + 1, oBoundries.Right - mnEventEventReflWidth - X - 11, 20 * this.Scale);
            gfx.DrawString(sReflectance, font, Brushes.Black, new PointF((X + mnEventEventReflWidth / 2) - szMeas.Width / 2, (oBoundries.Y + oBoundries.Height * 0.25f) - szMeas.Height / 2));
            X += mnEventEventReflWidth;

            // Loss...
            SizeF szTotal = gfx.MeasureString(sLoss, font);
            bgColor = Brushes.White;
            if (this.ShowPassFail)
            {
                switch (oEvent.LossThresholdState)
                {
                    case Jalvinor.CF.TestData.ThresholdStates.None: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Marginal: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Failed:
                        bgColor = Brushes.Pink;
                        break;
                    default: /*uses white*/ break;
                }
            }

            gfx.DrawRectangle(bgColor, X + 16, oBoundries.Y + 1, oBoundries.Right - X - 16, 20 * this.Scale);
            // Loss is right-aligned, ending 20 units before the right edge of the loss column,
            // while the other values are centered.
            gfx.DrawString(sLoss, font, Brushes.Black, new PointF((X + mnEventLossWidth - szTotal.Width) - 20.0f, (oBoundries.Y + oBoundries.Height * 0.25f) - szTotal.Height / 2));

            // A divider at mid-height, from the index column to the right edge, separates the
            // value band from the comment band.
            Point leftPoint = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height / 2);
            Point rightPoint = new Point(oBoundries.Right, oBoundries.Y + oBoundries.Height / 2);
            gfx.DrawLine(Pens.Black, leftPoint, rightPoint);

            // The outline is drawn last so it stays over the cell backgrounds.
            gfx.DrawRectangle(Pens.Black, oBoundries);
            font.Dispose();

        }


        /// <summary>
        /// Draws a single-band row with every value centered at mid-height. Non-reflective events
        /// show "--" for reflectance and End events show "--" for loss instead of a number; shading
        /// and icons follow the same rules as the comment row.
        /// </summary>
        public void PrintEventRow(XGraphics gfx, Rectangle oBoundries, int nIndex, CEvent oEvent)
        {
            Font font = new Font("Arial", 9.0f * this.Scale, FontStyle.Regular);
            Font symbolFont = new Font("Wingdings", 9.0f * this.Scale);
            int X = oBoundries.X;
            string sIndex = nIndex.ToString();

            System.Drawing.Image thresholdImage = FindThresholdBitmap(oEvent);
            System.Drawing.Image iconImage = FindEventIcon(oEvent);


            string sDistance = oEvent.Location.InCurrentUnits.ToString("0.00");
            string sReflectance = string.Empty;
            if (oEvent.IsReflective)
                sReflectance = oEvent.Reflectance.ToString("0.00");
            else
                sReflectance = "--";

            string sLoss = string.Empty;
            if (oEvent.Type != EventTypes.End)
                sLoss = oEvent.Loss.ToString("0.00");
            else
            {
                sLoss = "--";
            }

            Point topLine = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
            Point bottomLine = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);
            gfx.DrawLine(Pens.Black, topLine, bottomLine);

            SizeF szMeas = gfx.MeasureString(sIndex, font);
            gfx.DrawString(sIndex, font, Brushes.Black, new PointF((X + mnEventIndexColWidth / 2) - szMeas.Width / 2, (oBoundries.Y+oBoundries.Height/2)-szMeas.Height/2));
            X += mnEventIndexColWidth;

            // Location...
            szMeas = gfx.MeasureString(sDistance, font);
            gfx.DrawString(sDistance, font, Brushes.Black, new PointF((X + mnEventLocationWidth / 2) - szMeas.Width / 2, (oBoundries.Y + oBoundries.Height / 2 ) - szMeas.Height/2));
            X += mnEventLocationWidth;

            // Icon column
            if (thresholdImage != null && this.ShowPassFail)
                gfx.DrawImage(thresholdImage, new PointF(((X - 3) + mnEventIconColWidth / 2) - thresholdImage.Width / 2, (oBoundries.Y + oBoundries.Height / 2)  - thresholdImage.Height / 2));

            gfx.DrawImage(iconImage, new PointF(((X + 3) + mnEventIconColWidth / 2)  + iconImage.Width / 2, (oBoundries.Y + oBoundries.Height / 2) - iconImage.Height / 2));
            X += mnEventIconColWidth;

            // Reflectance..
            szMeas = gfx.MeasureString(sReflectance, font);
            Brush bgColor = Brushes.White;
            if (this.ShowPassFail)
            {
                switch (oEvent.ReflThresholdState)
                {
                    case Jalvinor.CF.TestData.ThresholdStates.None: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Marginal: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Failed:
                        bgColor = Brushes.Pink;
                        break;
                    default: /*uses white*/ break;
                }
            }

            gfx.DrawRectangle(bgColor, X + 10, oBoundries.Y + 1, oBoundries.Right - mnEventEventReflWidth - X - 11, 20 * this.Scale);
            gfx.DrawString(sReflectance, font, Brushes.Black, new PointF((X + mnEventEventReflWidth/2)- szMeas.Width/2, (oBoundries.Y + oBoundries.Height / 2)- szMeas.Height/2));
            X += mnEventEventReflWidth;

            // Loss...
            SizeF szTotal = gfx.MeasureString(sLoss, font);
            bgColor = Brushes.White;
            if (this.ShowPassFail)
            {
                switch (oEvent.LossThresholdState)
                {
                    case Jalvinor.CF.TestData.ThresholdStates.None: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Marginal: break;
                    case Jalvinor.CF.TestData.ThresholdStates.Failed:
                        bgColor = Brushes.Pink;
                        break;
                    default: /*uses white*/ break;
                }
            }

            gfx.DrawRectangle(bgColor, X + 16, oBoundries.Y + 1, oBoundries.Right - X - 16, 20 * this.Scale);
            gfx.DrawString(sLoss, font, Brushes.Black, new PointF((X + mnEventLossWidth - szTotal.Width) - 20.0f, (oBoundries.Y + oBoundries.Height / 2) - szTotal.Height / 2));
            font.Dispose();
            symbolFont.Dispose();

            gfx.DrawRectangle(Pens.Black, oBoundries);

        }


    }
}
