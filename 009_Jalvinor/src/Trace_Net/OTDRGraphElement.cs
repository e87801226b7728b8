/*
 * Lays out one or more OTDR trace graphs side by side inside a vertically flowing report element
 * and paints them onto a PDFsharp XGraphics surface. The constructor aligns the display ranges of
 * each collection. Resize and Render then settle the height between 120 and 240 pixels, or lower
 * if the page has less room. For each collection, Render takes the visible distance window from
 * CalcHorizRange, derives the pixel scales and grid steps, draws the distance labels with
 * DrawHRange and hands each trace to DrawTrace. DrawTrace draws the grid through DrawVertGrid and
 * DrawHorizGrid for the first trace only, then the shading, curve, events, cursors, border and
 * wavelength tag. Brushes and fonts are static and shared by every instance, so setting Scale
 * replaces the fonts for all of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;
using Jalvinor.Reporting;
using PdfSharp.Drawing;

namespace Trace_Net
{
    /// <summary>
    /// An element whose rendered height the layout may vary: MinimumHeight and MaximumHeight report
    /// the limits, and Resize picks a height between them.
    /// </summary>
    public class OTDRGraphElement : DynamicVerticalFlowElement
    {
        /// <summary>
        /// Both zones use black at alpha 25 of 255, a faint translucent shade that leaves the curve
        /// and grid visible beneath it.
        /// </summary>
        readonly Color clrReceive = Color.FromArgb(25, Color.Black);
        readonly Color clrLaunch = Color.FromArgb(25, Color.Black);

        /// <summary>
        /// Limits for the rendered height in pixels; the constructor starts at the minimum and
        /// Resize clamps into this range.
        /// </summary>
        const int MINIMUM_HEIGHT = 120;
        const int MAXIMUM_HEIGHT = 240;

        /// <summary>
        /// Switches the wavelength tag in the graph's top-right corner; DrawTrace reads it only for
        /// a trace drawn with its top-level elements.
        /// </summary>
        protected bool mbUseWavelengthLayer = true;
        /// <summary>
        /// When true, Render draws a strip of distance labels at the bottom of each graph and takes
        /// the strip's height off the plot.
        /// </summary>
        protected bool mbDrawRange = true;
        /// <summary>
        /// Multiplier for the static fonts; changed only through Scale.
        /// </summary>
        private float fScale = 1;

        /// <summary>
        /// One entry per graph, drawn from left to right.
        /// </summary>
        protected CTraces[] mTraceCollections;

        /// <summary>
        /// Vertical grid step from the latest Render, in the units of the maximum power level
        /// divided by 1000; exposed as VerticalStepSize.
        /// </summary>
        double mdbPerDiv;

        /// <summary>
        /// Horizontal grid step from the latest Render, in the active trace's distance units; with
        /// several collections it holds the value for the last one drawn.
        /// </summary>
        Distance mDistPerDiv;

        /// <summary>
        /// Horizontal space in pixels between adjacent graphs.
        /// </summary>
        const int GAP = 12;

        /// <summary>
        /// Static, so all instances share them; Scale rebuilds them at 18 and 9 points times the
        /// factor.
        /// </summary>
        private static Font BigFont = new Font("Arial", 18), NormalFont = new Font("Arial", 9f);

        /// <summary>
        /// Created once, by the first constructor to run, from the launch and receive colours, and
        /// reused by every instance after that.
        /// </summary>
        private static Brush brushReceive;
        private static Brush brushLaunch;

        public bool DrawWavelengthLayer
        {
            get
            {
                return mbUseWavelengthLayer;
            }
            set
            {
                mbUseWavelengthLayer = value;
            }
        }

        public bool DrawRange
        {
            get
            {
                return mbDrawRange;
            }
            set
            {
                mbDrawRange = value;
            }
        }

        /// <summary>
        /// Set only by Render, so before the first Render it returns the field's default.
        /// </summary>
        public double VerticalStepSize
        {
            get
            {
                return mdbPerDiv;
            }
        }
        public Distance HorizontalStepSize
        {
            get
            {
                return mDistPerDiv;
            }
        }


        /// <summary>
        /// Setting this affects every instance because it swaps the static fonts; a factor of 2
        /// gives fonts of 36 and 18 points. The label fonts in DrawHRange and DrawVRange are also
        /// built at 8 points times this factor.
        /// </summary>
        public float Scale
        {
            get
            {
                return fScale;
            }
            set
            {
                fScale = value;
                BigFont = new Font("Arial", 18 * fScale);
                NormalFont = new Font("Arial", 9 * fScale);
            }
        }



        /// <summary>
        /// Keeps the array as given and picks a reference trace for every non-empty collection: the
        /// active trace, or else the first trace, which is then made active. Every trace in that
        /// collection then has its DisplayRange set to the reference trace's Range, converted
        /// through thousandths of miles, so all traces in one graph share one span. Null and empty
        /// collections are left untouched.
        /// </summary>
        public OTDRGraphElement(CTraces[] traceCollections, CDrawnTrace activeTrace)
        {
            // The brushes are static, so these null checks let only the first instance create
            // them.
            if (brushReceive == null)
                brushReceive = new SolidBrush(clrReceive);

            if (brushLaunch == null)
                brushLaunch = new SolidBrush(clrLaunch);


            mTraceCollections = traceCollections;

            CDrawnTrace trace;
            foreach (CTraces collection in mTraceCollections)
            {
                if (collection == null)
                    continue;
                if (collection.Count > 0)
                {
                    trace = null;
                    if (collection.ActiveTrace != null)
                    {
                        trace = collection.ActiveTrace as CDrawnTrace;
                    }
                    else
                    {
                        trace = collection[0] as CDrawnTrace;
                        // Makes the first trace the active one, because Render reads every graph's
                        // scales from ActiveTrace.
                        collection.ActiveTraceIndex = 0;
                    }
                    // If the reference trace is not a CDrawnTrace, the display ranges of the
                    // collection stay as they were.
                    if (trace != null)
                    {
                        foreach (CDrawnTrace currentTrace in collection)
                        {
                            currentTrace.DisplayRange.SetInUnits(DistanceUnitTypes.ThousandthMiles, trace.Range.GetInUnits(DistanceUnitTypes.ThousandthMiles));
                        }
                    }
                }
            }
            // Starts at the smallest height until Resize or Render changes it.
            mnRenderedHeight = MINIMUM_HEIGHT;
        }

        public override int MinimumHeight
        {
            get
            {
                return MINIMUM_HEIGHT;
            }
        }

        public override int MaximumHeight
        {
            get
            {
                return MAXIMUM_HEIGHT;
            }
        }

        /// <summary>
        /// A height strictly between the limits is used as given. A height at or above
        /// MaximumHeight becomes 240, and a height at or below MinimumHeight leaves the current
        /// height unchanged. For example, 150 gives 150, 300 gives 240, and 100 keeps whatever
        /// height was set before.
        /// </summary>
        public override void Resize(int NewHeight)
        {
            if (NewHeight > this.MinimumHeight)
            {
                if (NewHeight < this.MaximumHeight)
                {
                    mnRenderedHeight = NewHeight;
                    return;
                }
                else
                {
                    this.mnRenderedHeight = this.MaximumHeight;
                }
            }
        }

        /// <summary>
        /// Draws each collection as its own graph, from left to right, and always returns true. A
        /// null collection ends the loop at once, so no graph after it is drawn. preRender only
        /// suppresses the launch and receive shading in DrawTrace; the grid, curves and labels are
        /// still drawn.
        /// </summary>
        public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
        {
            // Fits the height into the space left on the page when both values are positive. For
            // example, a height of 240 with MaxHeight 200 becomes 200, even though that is below
            // MinimumHeight.
            if (mnRenderedHeight > 0 && MaxHeight > 0)
                mnRenderedHeight = Math.Min(mnRenderedHeight, MaxHeight);
            // Splits the width so that n graphs plus n-1 gaps fill MaxWidth. With MaxWidth 500 and
            // two collections, each graph is 250 - 12*1/2 = 244 pixels, and 244 + 12 + 244 = 500.
            // The array must hold at least one entry, because its length is a divisor here.
            int GraphWidth = MaxWidth / mTraceCollections.Length - (GAP * (mTraceCollections.Length - 1) / mTraceCollections.Length);
            Rectangle oGraphBounds;
            foreach (CTraces collection in mTraceCollections)
            {
                oGraphBounds = new Rectangle(location.X, location.Y, GraphWidth, mnRenderedHeight);
                {
                    if (collection == null)
                        return true;
                }
                TraceDistance oLeft, oRight;
                // Gets the visible distance window, which is narrowed when the active trace is
                // zoomed horizontally.
                CalcHorizRange(collection.ActiveTrace as CDrawnTrace, out oLeft, out oRight);

                // dB per pixel: the active trace's maximum power level spread over the graph
                // height and divided by the vertical zoom, so a zoom of 2 halves it.
                // CalcVertOffset derives the vertical offset from this value.
                float fdBPerPixelMax = (collection.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel((collection.ActiveTrace as CDrawnTrace).GetDataPointArray()) / oGraphBounds.Height / (collection.ActiveTrace as CDrawnTrace).VZoomFactorEffective;
                int nVertOffset = (collection.ActiveTrace as CDrawnTrace).CalcVertOffset(oGraphBounds, fdBPerPixelMax);

                // Horizontal scales of the active trace; every trace in the collection is drawn
                // with these same scales, so the traces line up.
                float fMetersPerPixel = (collection.ActiveTrace as CDrawnTrace).MetersPerPixel(oGraphBounds);
                float pixelsPerPoint = (collection.ActiveTrace as CDrawnTrace).PointsPerPixel(fMetersPerPixel, oGraphBounds);

                // Computed the same way as fdBPerPixelMax; this copy is the one passed to
                // DrawTrace.
                float fdBPerPixel = (collection.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel((collection.ActiveTrace as CDrawnTrace).GetDataPointArray()) / oGraphBounds.Height / (collection.ActiveTrace as CDrawnTrace).VZoomFactorEffective;


                // Both axis sizes are zero, so these adjustments leave the bounds unchanged.
                int yAxis_Width = 0;
                oGraphBounds.X += yAxis_Width;
                oGraphBounds.Width -= yAxis_Width;

                int xAxis_Height = 0;

                // Maximum power level divided by 1000; the grid and label routines apply the same
                // division, so lines, labels and VerticalStepSize agree.
                double fMaximumReading = (collection.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel((collection.ActiveTrace as CDrawnTrace).GetDataPointArray()) / 1000;

                // Pixels per distance unit across the visible part of the range. For a range of 10
                // units at zoom 2 on a 244 pixel wide graph, this is 244 / 5 = 48.8.
                float pixelsPerUnit = (float)oGraphBounds.Width / (float)((collection.ActiveTrace as CDrawnTrace).Range.InCurrentUnits / (collection.ActiveTrace as CDrawnTrace).HZoomFactorEffective);
                double pixelsPerDBm = oGraphBounds.Height / fMaximumReading;
                int divisions = 20;
                // Step for about 20 divisions over the visible span. It is taken from
                // DisplayRange, which the constructor set from the reference trace's Range, while
                // DrawHorizGrid takes its step from Range.
                double horizStepSize = MathEx.CalcStepSize((double)((collection.ActiveTrace as CDrawnTrace).DisplayRange.InCurrentUnits / (collection.ActiveTrace as CDrawnTrace).HZoomFactorEffective), divisions);
                double vertdBPerDiv = MathEx.CalcStepSize(fMaximumReading, divisions);
                mdbPerDiv = vertdBPerDiv;
                mDistPerDiv = new Distance(collection.ActiveTrace.DistanceUnits, (float)horizStepSize);
                // Pixel width and height of one grid division; DrawHRange uses the width to decide
                // how many labels to skip.
                double horizPerDiv = horizStepSize * pixelsPerUnit;
                double vertPerDiv = pixelsPerDBm * vertdBPerDiv;

                // oSpan is set to 0, so oStart is the left edge of the window measured from the
                // origin; label positions are shifted left by this amount.
                TraceDistance oSpan = new TraceDistance(collection.ActiveTrace as CDrawnTrace);
                oSpan.SetInUnits(DistanceUnitTypes.ThousandthMiles, 0);
                TraceSpan oStart = oLeft - oSpan;

                // First distance to label: the origin when it lies inside the window, otherwise
                // the left edge. For a zoomed window from 2 to 5 units, labelling starts at 2.
                TraceDistance oMinimumUserStart = new TraceDistance(collection.ActiveTrace as CDrawnTrace);
                oMinimumUserStart.SetInUnits(DistanceUnitTypes.ThousandthMiles, 0);
                if (oMinimumUserStart < oLeft || oMinimumUserStart > oRight)
                    oMinimumUserStart.InCurrentUnits = oLeft.InCurrentUnits;

                oGraphBounds.Height -= xAxis_Height;

                List<CDrawnTrace> monitoredTraces = new List<CDrawnTrace>();
                bool firstDraw = true;
                if (collection != null)
                {
                    if (collection.Count > 0)
                    {
                        // The height of the label strip comes off the bottom, so the grid and
                        // traces are drawn only above the labels.
                        if (mbDrawRange == true)
                        {
                            oGraphBounds.Height -= DrawHRange(oGraphBounds, gfx, fMetersPerPixel, oLeft, oRight,
                                                             (collection.ActiveTrace as CDrawnTrace), horizStepSize, horizPerDiv,
                                                             vertPerDiv, oMinimumUserStart, oStart, pixelsPerUnit, collection.ActiveTrace.DistanceUnits, Scale);
                            fdBPerPixel = (collection.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel((collection.ActiveTrace as CDrawnTrace).GetDataPointArray()) / oGraphBounds.Height / (collection.ActiveTrace as CDrawnTrace).VZoomFactorEffective;
                            nVertOffset = (collection.ActiveTrace as CDrawnTrace).CalcVertOffset(oGraphBounds, fdBPerPixel);
                        }
                        // Normal-mode traces are drawn first. Whichever trace is drawn first also
                        // draws the grid, so later curves lie over it.
                        foreach (CDrawnTrace currentTrace in collection)
                        {
                            if (currentTrace.TraceMode == TraceModes.Normal)
                            {
                                DrawTrace(gfx, preRender, GraphWidth, oGraphBounds, oLeft, oRight, fdBPerPixel, nVertOffset, fMetersPerPixel, pixelsPerPoint, currentTrace, firstDraw, currentTrace == collection.ActiveTrace);
                                firstDraw = false;
                            }
                            else
                                monitoredTraces.Add(currentTrace);
                        }

                        // Traces in other modes are drawn afterwards, on top. Of these, only the
                        // collection's active trace also gets shading, events, cursors, border and
                        // the wavelength tag.
                        foreach (CDrawnTrace currentTrace in monitoredTraces)
                        {
                            DrawTrace(gfx, preRender, GraphWidth, oGraphBounds, oLeft, oRight, fdBPerPixel, nVertOffset, fMetersPerPixel, pixelsPerPoint, currentTrace, firstDraw, currentTrace == collection.ActiveTrace);
                            firstDraw = false;
                        }
                    }
                }
                // Moves to the next graph's slot; this width equals GraphWidth because the axis
                // width is zero.
                location.X += oGraphBounds.Width + GAP;
            }
            return true;
        }

        /// <summary>
        /// Paints one trace into the bounds in a fixed order: grid (when bDrawGrid is set), launch
        /// and receive shading, curve, events, cursor lines, border and wavelength tag, so each
        /// layer covers the ones before it. Everything except the grid and curve is drawn only when
        /// includeTopLevelElements is set, and the shading is also skipped while preRender is true.
        /// </summary>
        private void DrawTrace(XGraphics gfx, bool preRender, int nGraphWidth, Rectangle oGraphBounds, TraceDistance oLeft, TraceDistance oRight, float fdBPerPixel, int nVertOffset, float fMetersPerPixel, float fPixelPerPoint,
                               CDrawnTrace oTrace, bool bDrawGrid, bool includeTopLevelElements)
        {
            if (bDrawGrid)
            {
                DrawVertGrid(oGraphBounds, gfx, fMetersPerPixel, oLeft, oRight, oTrace);
                DrawHorizGrid(oGraphBounds, gfx, fMetersPerPixel, oLeft, oRight, oTrace);
            }


            int nWidth;
            // The launch cable zone runs from the window's left edge to the user offset. For
            // UserOffset at 500 points, oLeft at 100 and fPixelPerPoint of 2, it is (500 - 100) /
            // 2 = 200 pixels wide, capped at the graph width. A result of zero or less, when the
            // offset lies left of the window, draws nothing.
            if (oTrace.UserOffset.Points > 0)
            {
                if (includeTopLevelElements)
                {
                    nWidth = (int)(((float)oTrace.UserOffset.Points - (float)oLeft.Points) / fPixelPerPoint);
                    if (nWidth > oGraphBounds.Width)
                        nWidth = oGraphBounds.Width;
                    if (preRender == false && nWidth > 0)
                        gfx.DrawRectangle(brushLaunch, new Rectangle(oGraphBounds.X, oGraphBounds.Y, nWidth, oGraphBounds.Height));
                }
            }

            // The receive cable zone starts at the last event's location and spans
            // ReceiveCableLength; without any events it is not drawn.
            if (oTrace.ReceiveCableLength.InCurrentUnits > 0)
            {
                if (includeTopLevelElements)
                {
                    CEvent oLastPulseEvent = null;
                    if (oTrace.Events.Count > 0)
                        oLastPulseEvent = oTrace.Events[oTrace.Events.Count - 1];
                    if (oLastPulseEvent != null)
                    {
                        float nReceiveWidth = (float)((float)oTrace.ReceiveCableLength.Points / (float)fPixelPerPoint);
                        // Converts the last event's position from points to a pixel X, measured
                        // from the window's left edge and offset by the graph's left.
                        float X = (int)(((float)oLastPulseEvent.Location.Points - (float)oLeft.Points) / fPixelPerPoint) + oGraphBounds.X;
                        // When the zone starts left of the graph but reaches into it, its start
                        // moves to the left edge and its width is reduced.
                        if (X < oGraphBounds.X && X + nReceiveWidth > oGraphBounds.X)
                        {
                            nReceiveWidth += X;
                            nReceiveWidth -= oGraphBounds.X;
                            X = oGraphBounds.X;
                        }
                        // Caps the zone at the graph width and then at the right edge. For a right
                        // edge of 300, an X of 250 and a width of 100, the width becomes 50.
                        if (nReceiveWidth > oGraphBounds.Width)
                            nReceiveWidth = (oGraphBounds.Width);
                        if (X + nReceiveWidth > oGraphBounds.Right)
                            nReceiveWidth = oGraphBounds.Right - X;
                        if (preRender == false && nReceiveWidth > 0)
                            gfx.DrawRectangle(brushReceive, new RectangleF(X, oGraphBounds.Y, nReceiveWidth, oGraphBounds.Height));
                    }
                }
            }


            // Moves the bounds in by one pixel at the top and left and shrinks the width and
            // height by one, so the curve and events stay inside the border. The lines after the
            // events undo this, so the cursors and border use the full bounds.
            oGraphBounds.X++;
            oGraphBounds.Y++;
            oGraphBounds.Height--;
            oGraphBounds.Width--;
            oTrace.Draw(gfx, oGraphBounds, fdBPerPixel, fMetersPerPixel, oLeft, nVertOffset);
            if (includeTopLevelElements)
            {
                oTrace.DrawEvents(gfx, oLeft, oGraphBounds, fMetersPerPixel, true);
            }
            oGraphBounds.X--;
            oGraphBounds.Y--;
            oGraphBounds.Height++;
            oGraphBounds.Width++;

            // Cursor X is the distance from the window's left edge in thousandths of miles,
            // divided by fMetersPerPixel over HZoomFactorEffective, plus the graph's left. The
            // trace must have at least two cursors.
            int nCursor1X = (int)((oTrace.Cursors[0].Location - oLeft).GetInUnits(DistanceUnitTypes.ThousandthMiles) / ((float)fMetersPerPixel / oTrace.HZoomFactorEffective) + oGraphBounds.X);
            int nCursor2X = (int)((oTrace.Cursors[1].Location - oLeft).GetInUnits(DistanceUnitTypes.ThousandthMiles) / ((float)fMetersPerPixel / oTrace.HZoomFactorEffective) + oGraphBounds.X);
            Point p1 = new Point(nCursor1X, oGraphBounds.Top);
            Point p2 = new Point(nCursor1X, oGraphBounds.Bottom);
            // Cursor lines are drawn only strictly inside the graph, so a cursor outside the
            // zoomed window or exactly on an edge is left out.
            if (nCursor1X > oGraphBounds.Left && nCursor1X < oGraphBounds.Right)
                if (includeTopLevelElements)
                    gfx.DrawLine(Pens.Blue, p1, p2);

            Point p3 = new Point(nCursor2X, oGraphBounds.Top);
            Point p4 = new Point(nCursor2X, oGraphBounds.Bottom);
            if (nCursor2X > oGraphBounds.Left && nCursor2X < oGraphBounds.Right)
                if (includeTopLevelElements)
                    gfx.DrawLine(Pens.Blue, p3, p4);
            if (includeTopLevelElements)
            {
                CDrawing.DrawBorder(gfx, oGraphBounds);

                // The tag is the wavelength followed by the nanometre unit text. It sits in a
                // white box with a black outline, flush with the top-right corner, and is drawn
                // last so nothing covers it.
                if (this.mbUseWavelengthLayer)
                {
                    string valueString = ((CDrawnTrace)oTrace).Wavelength + Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Unit_Nanometer;
                    SizeF valueSize = gfx.MeasureString(valueString, NormalFont);
                    RectangleF wavelengthBox = new RectangleF(oGraphBounds.Right - valueSize.Width, oGraphBounds.Y, valueSize.Width, valueSize.Height);

                    gfx.DrawRectangle(Brushes.White, wavelengthBox);
                    gfx.DrawRectangle(Pens.Black, wavelengthBox.X, wavelengthBox.Y, wavelengthBox.Width, wavelengthBox.Height);

                    gfx.DrawString(valueString, NormalFont, Brushes.Black, wavelengthBox.X, wavelengthBox.Y);

                }
            }
        }

        /// <summary>
        /// Works out the visible window [oLeft, oRight] in raw millimetres. When the trace is not
        /// zoomed, the window is the whole span from a new TraceDistance to Range. With
        /// HZoomFactorEffective above 1, the window is Range divided by the zoom. It is centred on
        /// the midpoint of the two cursors when they fit inside it, otherwise on the active cursor,
        /// and is then slid back inside the span at the same width. For Range 10000 and zoom 4 the
        /// width is 2500: cursors at 3000 and 4000 give 2250 to 4750.
        /// </summary>
        private static void CalcHorizRange(CDrawnTrace moTraceToPrint, out TraceDistance oLeft, out TraceDistance oRight)
        {
            CDrawnTrace oTrace = moTraceToPrint;
            oLeft = new TraceDistance(oTrace);
            TraceDistance start = new TraceDistance(oTrace);
            TraceDistance stop = new TraceDistance(oTrace);
            stop.RawMillimeters = oTrace.Range.RawMillimeters;
            if (moTraceToPrint.HZoomFactorEffective > 1)
            {
                TraceSpan portion = new TraceSpan(oTrace);
                portion.RawMillimeters = moTraceToPrint.Range.RawMillimeters / moTraceToPrint.HZoomFactorEffective;
                // The difference is negative when cursor 1 lies before cursor 0; cursor 0 plus
                // half the difference is still the midpoint.
                TraceSpan cursorDifference = moTraceToPrint.Cursors[1].Location - moTraceToPrint.Cursors[0].Location;

                if (Math.Abs(cursorDifference.RawMillimeters) <= portion.RawMillimeters)
                {
                    oLeft.RawMillimeters = (moTraceToPrint.Cursors[0].Location).RawMillimeters + cursorDifference.RawMillimeters / 2 - portion.RawMillimeters / 2;
                }
                else
                {
                    oLeft.RawMillimeters = moTraceToPrint.Cursors.ActiveCursor.Location.RawMillimeters - portion.RawMillimeters / 2;
                }
                // Clamps the start first. If the right side then passes the end, the window moves
                // left at the same width: an active cursor at 9000 gives 7750 to 10250, which
                // becomes 7500 to 10000.
                if (oLeft < start)
                    oLeft = start;
                oRight = oLeft + portion;
                if (oRight > stop)
                {
                    oRight = stop;
                    oLeft = oRight - portion;
                }
            }
            else
            {
                oLeft = start;
                oRight = stop;
            }
        }

        /// <summary>
        /// Writes dB labels down the left edge of the bounds on a System.Drawing Graphics surface
        /// and returns the width of the widest label in whole pixels. It derives the same maximum
        /// reading and 20-division step as DrawVertGrid, so the labels line up with those grid
        /// lines.
        /// </summary>
        private int DrawVRange(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CTraces oTraces)
        {
            int nMaxStringWidth = 0;
            double fMaximumReading = (oTraces.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel((oTraces.ActiveTrace as CDrawnTrace).GetDataPointArray()) / 1000;
            (oTraces.ActiveTrace as CDrawnTrace).PointsPerPixel(fMetersPerPixel, oBounds);
            Pen p = new Pen(Color.LightGray);

            float pixelsPerUnit = (float)oBounds.Width / (float)((oTraces.ActiveTrace as CDrawnTrace).Range.InCurrentUnits / (oTraces.ActiveTrace as CDrawnTrace).HZoomFactorEffective);
            double pixelsPerDBm = oBounds.Height / fMaximumReading;
            int divisions = 20;
            double horizStepSize = MathEx.CalcStepSize((double)((oTraces.ActiveTrace as CDrawnTrace).Range.InCurrentUnits / (oTraces.ActiveTrace as CDrawnTrace).HZoomFactorEffective), divisions);
            double vertStepSize = MathEx.CalcStepSize(fMaximumReading, divisions);
            double vertPerDiv = pixelsPerDBm * vertStepSize;

            Font f = new Font("Arial", 8 * Scale);

            CDrawnTrace currentTrace = (oTraces.ActiveTrace as CDrawnTrace);
            // When zoomed vertically, labels run outward from the vertical centre: positive values
            // above, and the same values with a minus sign below. Each value is divided by the
            // zoom and shown with two decimals. For a step of 1 at zoom 2, the first labels are
            // 0.00, 0.50, -0.50, 1.00 and -1.00 dB.
            if ((oTraces.ActiveTrace as CDrawnTrace).VZoomFactorEffective > 1)
            {
                for (int i = 0; (i * vertPerDiv) < oBounds.Height / 2; i++)
                {
                    float y = (float)((oBounds.Height / 2) - (i * vertPerDiv));
                    float y2 = (float)((oBounds.Height / 2) + (i * vertPerDiv));
                    string dBmString = ((vertStepSize * i) / currentTrace.VZoomFactorEffective).ToString("0.00") + " dB";

                    SizeF dBmSize = oGraphics.MeasureString(dBmString, f);
                    oGraphics.DrawString(dBmString, f, Brushes.Black, new PointF(oBounds.X, (oBounds.Y + y) - dBmSize.Height / 2));
                    if (dBmSize.Width > nMaxStringWidth)
                        nMaxStringWidth = (int)Math.Floor(dBmSize.Width);

                    if (i != 0)
                    {
                        dBmString = "-" + dBmString;
                        dBmSize = oGraphics.MeasureString(dBmString, f);
                        oGraphics.DrawString(dBmString, f, Brushes.Black, new PointF(oBounds.X, (oBounds.Y + (y2)) - dBmSize.Height / 2));
                    }
                }
            }
            else
            {
                // When not zoomed, labels run down from 0 dB at the top edge, one per division,
                // including the last division that still fits within the height.
                for (int i = 0; i <= (oBounds.Height / vertPerDiv); i++)
                {
                    string dBmString = ((vertStepSize * i)).ToString() + " dB";
                    SizeF dBmSize = oGraphics.MeasureString(dBmString, f);
                    if (dBmSize.Width > nMaxStringWidth)
                        nMaxStringWidth = (int)Math.Floor(dBmSize.Width);
                    oGraphics.DrawString(dBmString, f, Brushes.Black, new PointF(oBounds.X, oBounds.Y + (float)(i * vertPerDiv) - dBmSize.Height / 2));
                }
            }
            p.Dispose();
            f.Dispose();
            return nMaxStringWidth;
        }

        /// <summary>
        /// Writes distance labels along the bottom of the bounds and returns the label height
        /// rounded up, which Render takes off the plot height. oStart is the first value to label.
        /// oInvisibleSpace is the window's left edge and is subtracted, so each label centres on
        /// the pixel position of its distance. The walk goes right from oStart to oRight, then left
        /// from oStart down to minus the user offset, stepping by dHorizStepSize.
        /// </summary>
        private static int DrawHRange(Rectangle oBounds, XGraphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CDrawnTrace oTrace, double dHorizStepSize, double dTileWidth, double dTileHeight, TraceDistance oStart, TraceSpan oInvisibleSpace, float fPixelsPerCurrentUnit, DistanceUnitTypes eDistanceUnits, float fScale)
        {
            Font f = new Font("Arial", 8 * fScale);
            Pen p = new Pen(Color.LightGray);

            string distanceFormat;
            // The number of decimals follows the step size, so neighbouring labels differ. A step
            // of 0.05 gives two decimals; a step of 0.5 gives one decimal with a thousands
            // separator.
            if (dHorizStepSize < .001)
                distanceFormat = "0.0000";
            else if (dHorizStepSize < 0.01)
                distanceFormat = "0.000";
            else if (dHorizStepSize < 0.1)
                distanceFormat = "0.00";
            else if (dHorizStepSize < 1)
                distanceFormat = ",0.0";
            else
                distanceFormat = ",0";
            // The full range, formatted this way, is taken as the widest label, and its height
            // sets the height of the strip.
            SizeF oKiloFeetUnitSize = oGraphics.MeasureString(oTrace.Range.GetInUnits(eDistanceUnits).ToString(distanceFormat), NormalFont);

            int numberPrinted = 0;
            int stepFactor = 1;
            // Finds the smallest stepFactor at which one label plus 10 percent fits in that many
            // divisions. A 30 pixel label over 12 pixel divisions needs 33 pixels: that fails at
            // 12 and 24 and fits at 36, so every third label is printed.
            for (; (oKiloFeetUnitSize.Width * 1.1f) > (dTileWidth * stepFactor); stepFactor++)
            {
            }
            // The start and both edges are rounded to three decimals before the comparison, so
            // smaller differences do not stop the walk. A start outside the window prints nothing
            // in this loop.
            for (double val = Math.Round(oStart.InCurrentUnits, 3); val >= Math.Round(oLeft.InCurrentUnits, 3) && val <= Math.Round(oRight.InCurrentUnits, 3); val += dHorizStepSize)
            {
                TraceDistance currentTrace = new TraceDistance(oTrace);
                currentTrace.SetInUnits(oTrace.DistanceUnits, (float)val);

                float currentValue = currentTrace.InCurrentUnits;
                string miString = currentValue.ToString(distanceFormat);

                SizeF miSize = oGraphics.MeasureString(miString, NormalFont);
                PointF startingPoint = new PointF(oBounds.X - miSize.Width / 2 + currentTrace.GetInUnits(oTrace.DistanceUnits) * fPixelsPerCurrentUnit - oInvisibleSpace.GetInUnits(oTrace.DistanceUnits) * fPixelsPerCurrentUnit, oBounds.Bottom - oKiloFeetUnitSize.Height);

                // The loop condition already keeps values at or right of the left edge. This check
                // drops a label once its text would start more than half its width past the right
                // edge.
                if (startingPoint.X <= oBounds.Right + miSize.Width / 2)
                {
                    if (numberPrinted % stepFactor == 0)
                        oGraphics.DrawString(miString, NormalFont, Brushes.Black, startingPoint);
                }
                numberPrinted++;
            }

            // Counting restarts at 1 for the first step left of the start, so with stepFactor 3
            // labels fall 3, 6 and so on steps before it, matching the spacing on the right.
            numberPrinted = 1;
            for (double val = Math.Round(oStart.InCurrentUnits, 3); val >= Math.Round(-oTrace.UserOffset.InCurrentUnits, 3); val -= dHorizStepSize)
            {
                TraceDistance currentTrace = new TraceDistance(oTrace);
                currentTrace.SetInUnits(oTrace.DistanceUnits, (float)val);

                // The first loop already labelled the start value, so it is skipped here and not
                // counted.
                if (currentTrace != oStart)
                {
                    string miString = currentTrace.InCurrentUnits.ToString(distanceFormat);
                    SizeF miSize = oGraphics.MeasureString(miString, NormalFont);
                    PointF startingPoint = new PointF(oBounds.X - miSize.Width / 2 + currentTrace.GetInUnits(oTrace.DistanceUnits) * fPixelsPerCurrentUnit - oInvisibleSpace.GetInUnits(oTrace.DistanceUnits) * fPixelsPerCurrentUnit, oBounds.Bottom - oKiloFeetUnitSize.Height);
                    // Values left of the window give positions left of the graph; this check drops
                    // any label whose text would begin less than half its width inside the left
                    // edge.
                    if (startingPoint.X - (miSize.Width / 2) >= oBounds.Left && startingPoint.X <= oBounds.Right + miSize.Width / 2)
                    {
                        if (numberPrinted % stepFactor == 0)
                            oGraphics.DrawString(miString, NormalFont, Brushes.Black, startingPoint);
                    }
                    numberPrinted++;
                }
            }
            p.Dispose();
            f.Dispose();
            return (int)Math.Ceiling(oKiloFeetUnitSize.Height);
        }

        /// <summary>
        /// Draws light grey horizontal lines across the full width, one per dB division, using the
        /// same maximum reading and 20-division step as Render.
        /// </summary>
        private static void DrawVertGrid(Rectangle oBounds, XGraphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CDrawnTrace oTrace)
        {
            double fMaximumReading = oTrace.FindMaximumPowerLevel(oTrace.GetDataPointArray()) / 1000;
            float fMaximumReading1 = oTrace.PointsPerPixel(fMetersPerPixel, oBounds);
            Pen p = new Pen(Color.LightGray);

            float pixelsPerUnit = (float)oBounds.Width / (float)(oTrace.Range.InCurrentUnits / oTrace.HZoomFactorEffective);
            double pixelsPerDBm = oBounds.Height / fMaximumReading;
            int divisions = 20;
            double horizStepSize = MathEx.CalcStepSize((double)(oTrace.Range.InCurrentUnits / oTrace.HZoomFactorEffective), divisions);
            double vertStepSize = MathEx.CalcStepSize(fMaximumReading, divisions);
            double vertPerDiv = pixelsPerDBm * vertStepSize;

            bool zoomedIn = oTrace.VZoomFactorEffective > 1 ? true : false;

            // When zoomed vertically, lines go outward from the vertical centre in both
            // directions, and the centre line is drawn twice at i = 0. When not zoomed, lines
            // start one division below the top and stop before the bottom edge. For a height of
            // 200 at 10 pixels per division, that is 19 lines, from 10 to 190.
            if (zoomedIn == true)
            {
                for (int i = 0; (i * vertPerDiv) < oBounds.Height / 2; i++)
                {
                    float y = (float)((oBounds.Height / 2) - (i * vertPerDiv));
                    float y2 = (float)((oBounds.Height / 2) + (i * vertPerDiv));
                    oGraphics.DrawLine(p, oBounds.X, (oBounds.Y + y), oBounds.X + oBounds.Width, (oBounds.Y + y));
                    oGraphics.DrawLine(p, oBounds.X, (oBounds.Y + (y2)), oBounds.X + oBounds.Width, (oBounds.Y + (y2)));
                }
            }
            else
            {
                for (int i = 1; i < oBounds.Height / vertPerDiv; i++)
                {
                    oGraphics.DrawLine(p, oBounds.X, (float)(i * vertPerDiv) + oBounds.Y, oBounds.X + oBounds.Width, (float)(i * vertPerDiv) + oBounds.Y);
                }
            }
            p.Dispose();
        }

        /// <summary>
        /// Draws vertical grid lines at each distance step, using the same walk as DrawHRange. The
        /// walk goes right from the origin (or from the left edge when the origin is outside the
        /// window) to the right edge, then left down to minus the user offset. A value's X is the
        /// graph's left plus (value minus window start) times pixels per unit. With 50 pixels per
        /// unit, a start of 2 and a value of 3, the line is 50 pixels in.
        /// </summary>
        private static void DrawHorizGrid(Rectangle oBounds, XGraphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CDrawnTrace oTrace)
        {
            double fMaximumReading = oTrace.FindMaximumPowerLevel(oTrace.GetDataPointArray()) / 1000;
            float fMaximumReading1 = oTrace.PointsPerPixel(fMetersPerPixel, oBounds);
            Pen p = new Pen(Color.LightGray);

            float pixelsPerUnit = (float)oBounds.Width / (float)(oTrace.Range.InCurrentUnits / oTrace.HZoomFactorEffective);
            double pixelsPerDBm = oBounds.Height / fMaximumReading;
            int divisions = 20;
            double horizStepSize = MathEx.CalcStepSize((double)(oTrace.Range.InCurrentUnits / oTrace.HZoomFactorEffective), divisions);
            double vertStepSize = MathEx.CalcStepSize(fMaximumReading, divisions);

            TraceDistance oSpan = new TraceDistance(oTrace);
            oSpan.SetInUnits(DistanceUnitTypes.ThousandthMiles, 0);
            TraceSpan oStart = oLeft - oSpan;

            TraceDistance oMinimumUserStart = new TraceDistance(oTrace);
            oMinimumUserStart.SetInUnits(DistanceUnitTypes.ThousandthMiles, 0);
            if (oMinimumUserStart < oLeft || oMinimumUserStart > oRight)
                oMinimumUserStart.InCurrentUnits = oLeft.InCurrentUnits;

            for (double val = Math.Round(oMinimumUserStart.InCurrentUnits, 3); val >= Math.Round(oLeft.InCurrentUnits, 3) && val <= Math.Round(oRight.InCurrentUnits, 3); val += horizStepSize)
            {
                TraceDistance currentTrace = new TraceDistance(oTrace);
                currentTrace.SetInUnits(oTrace.DistanceUnits, (float)val);

                PointF startingPoint = new PointF(oBounds.X + currentTrace.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit - oStart.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit, oBounds.Top);
                PointF endingPoint = new PointF(oBounds.X + currentTrace.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit - oStart.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit, oBounds.Bottom);

                // Only lines strictly inside the bounds are drawn, so no line lands on either edge
                // of the border.
                if (startingPoint.X > oBounds.Left && startingPoint.X < oBounds.Right)
                {
                    oGraphics.DrawLine(p, startingPoint, endingPoint);
                }
            }

            for (double val = Math.Round(oMinimumUserStart.InCurrentUnits, 3); val >= Math.Round(-oTrace.UserOffset.InCurrentUnits, 3); val -= horizStepSize)
            {
                TraceDistance currentTrace = new TraceDistance(oTrace);
                currentTrace.SetInUnits(oTrace.DistanceUnits, (float)val);

                // The first loop already drew the line at the start value, so it is skipped here.
                if (currentTrace != oMinimumUserStart)
                {
                    PointF startingPoint = new PointF(oBounds.X + currentTrace.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit - oStart.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit, oBounds.Top);
                    PointF endingPoint = new PointF(oBounds.X + currentTrace.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit - oStart.GetInUnits(oTrace.DistanceUnits) * pixelsPerUnit, oBounds.Bottom);

                    if (startingPoint.X > oBounds.Left && startingPoint.X < oBounds.Right)
                    {
                        oGraphics.DrawLine(p, startingPoint, endingPoint);
                    }
                }
            }
            p.Dispose();
        }

    }
}
