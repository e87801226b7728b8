/*
 * Renders an OTDR trace and its numbered event flags onto PDF (XGraphics) or screen (Graphics)
 * surfaces. Both Draw overloads compute per-pixel-column maximum and minimum sample values with
 * FindMax and FindMin. Those values are scaled to pixels by NormalizePoints and joined as vertical
 * min-max strokes plus a line along the minima. The PDF path honours the display range, horizontal
 * zoom and a vertical offset from CalcVertOffset; the screen path draws the whole range unzoomed.
 * Pixel, meter and point conversions all flow through the PointsPerPixel overloads. DrawEvents
 * uses the same meters-per-pixel scale, divided by the horizontal zoom, so flags line up with the
 * zoomed trace.
 */
using System.Drawing;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Windows.Otdr
{
    using System;
    using System.Collections.Generic;
    using PdfSharp.Drawing;

    public class CDrawnTrace : CTrace
    {
        #region Fields (2) 

        private TraceModes meTraceMode;
        /// <summary>
        /// Stays null until DisplayRange is first set; until then DisplayRange falls back to the
        /// base Range.
        /// </summary>
        private TraceSpan mDisplayRange;

        #endregion Fields 

        #region Properties (4) 

        /// <summary>
        /// This trace's type.  Indicates whether it is a primary or baseline trace.
        /// </summary>
        public TraceModes TraceMode
        {
            get
            {
                return meTraceMode;
            }
            set 
            {
                meTraceMode = value;
            }
        }

        public TraceSpan DisplayRange
        {
            get
            {
                if (mDisplayRange == null)
                {
                    return base.Range;
                }

                return mDisplayRange;
            }
            // The assigned span is not kept: only its length in meters is copied into a span owned
            // by this trace, created on first assignment.
            set
            {
                if (mDisplayRange == null)
                {
                    mDisplayRange = new TraceSpan(this);
                }

                mDisplayRange.SetInUnits(DistanceUnitTypes.Meters, value.GetInUnits(DistanceUnitTypes.Meters));
            }
        }

        private Color mTraceColor = Color.Black;

        /// <summary>
        /// The trace's Color.
        /// </summary>
        public Color TraceColor
        {
            get
            {
                return mTraceColor;
            }
            set
            {
                mTraceColor = value;
            }
        }

        #endregion Properties 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the CDrawnTrace class.
        /// </summary>
        public CDrawnTrace()
        {
        }

        #endregion Constructors 

        #region Methods (7) 

        // Public Methods (4) 

        /// <summary>
        /// The string representation of the trace's mode type (primary or baseline)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Baseline traces get a "[B] " prefix so they can be told apart from primary traces of
            // the same wavelength.
            if (this.TraceMode == TraceModes.Baseline)
                return "[B] " + base.ToString();
            else
                return base.ToString();
        }

        // Draw the trace data.  The event array draws the markers, but this draws the line itself.
        // fdBPerPixel              - (for data points) convert from pixels to dB 
        // fMetersPerPixel          - (for event positions) convert from pixels to meters
        // oHorizOffset             - the horizontal position in meters to start drawing the trace
        // nVertOffset              - extra offset to help zoom.  Calculate with CalcVertOffset()
        public void Draw(XGraphics oGraphics, Rectangle oBoundries,
            float fdBPerPixel, float fMetersPerPixel, TraceDistance oHorizOffset, int nVertOffset)
        {
            // For each column i, draws a vertical stroke from min[i] to max[i], then a segment
            // from min[i] to min[i+1], so dense data shows its full spread per pixel.
            Pen oPen = new Pen(TraceColor);
            try
            {
                TraceDistance oDisplayRange = new TraceDistance(this);
                // Rebuilds the offset as a distance on this trace via meters, so its point index
                // follows this trace's own sampling.
                oDisplayRange.SetInUnits(DistanceUnitTypes.Meters, oHorizOffset.GetInUnits(DistanceUnitTypes.Meters));
                
                // A negative offset is clamped to point 0, so the first column never indexes before
                // the start of the data.
                if (oDisplayRange.Points < 0) 
                    oDisplayRange.Points = 0;

                Point[] oMaxPoints =
                    FindMax(oBoundries, fMetersPerPixel, fdBPerPixel, oDisplayRange, nVertOffset, false, true) ;
                Point[] oMinPoints =
                    FindMin(oBoundries, fMetersPerPixel, fdBPerPixel, oDisplayRange, nVertOffset, false, true) ;

                for (int nPoint = 0; nPoint < oMinPoints.Length - 1; nPoint++)
                {
                    oGraphics.DrawLine(oPen, oMinPoints[nPoint], oMaxPoints[nPoint]);
                    oGraphics.DrawLine(oPen, oMinPoints[nPoint], oMinPoints[nPoint + 1]);
                }
            }
            finally
            {
                oPen.Dispose() ;
            }
        }

        public void Draw(Graphics oGraphics, Rectangle oBoundries,
            float fdBPerPixel, float fMetersPerPixel)
        {
            Pen oPen = new Pen(TraceColor);
            try
            {
                // A default distance acts as a zero offset; with zoom ignored and the full Range used,
                // this overload draws the whole trace across the bounds.
                TraceDistance distHOffset = new TraceDistance(this);
                Point[] oMaxPoints =
                    FindMax(oBoundries, fMetersPerPixel, fdBPerPixel, distHOffset, 0, true, false) ;
                Point[] oMinPoints =
                    FindMin(oBoundries, fMetersPerPixel, fdBPerPixel, distHOffset, 0, true, false) ;

                for (int nPoint = 0; nPoint < oMinPoints.Length - 1; nPoint++)
                {
                    oGraphics.DrawLine(oPen, oMinPoints[nPoint], oMaxPoints[nPoint]);
                    oGraphics.DrawLine(oPen, oMinPoints[nPoint], oMinPoints[nPoint + 1]);
                }
            }
            finally
            {
                oPen.Dispose() ;
            }
        }
        
        // Draws the event indicators along the lower edge of this control's rectangle.
        public void DrawEvents(XGraphics graphics, TraceDistance oLeft, Rectangle oBounds, float fMetersPerPixel)
        {
            DrawEvents(graphics, oLeft, oBounds, fMetersPerPixel, false);
        }

        // Draws the event indicators along the lower edge of this control's rectangle.
        public void DrawEvents(XGraphics graphics, TraceDistance oLeft, Rectangle oBounds, float fMetersPerPixel, bool bMiniFlags)
        {
            // Mini flags are 6 px high and 4 px wide, with no number; full flags are 20 by 20 with
            // the event number beneath the apex.
            int nEventFlagHeight = (bMiniFlags) ? 6 : 20;
            int nEventFlagWidth = (bMiniFlags) ? 4 : 20;
            int nEventNumber = 0;
            
            // Matches the zoomed trace scale: 20 m per pixel at zoom 4 becomes 5 m per pixel.
            fMetersPerPixel /= HZoomFactorEffective;

            bool bDrawText = !bMiniFlags;
            // Draw a flag for each event.
            foreach (CEvent oEvent in this.Events)
            {
                // Numbering is 1-based in event-list order and counts events skipped as
                // off-screen, so a flag's number always matches the event's place in the list.
                DrawEventFlag(++nEventNumber, oLeft, graphics, oEvent, 
                    nEventFlagHeight, nEventFlagWidth, oBounds, fMetersPerPixel, bDrawText);
            }
        }

        // Draws a flag at oEvent's position to the graphics object oGraphics.  
        private void DrawEventFlag(int nEventNumber, TraceDistance distHOffset, XGraphics oGraphics, CEvent oEvent,
            int nEventFlagHeight, int nEventFlagWidth, Rectangle oBounds, float fMetersPerPixel, bool bDrawText)
        {
            // Example: event at 1500 m, left edge at 1000 m, 2 m per pixel gives 250 pixels right
            // of oBounds.X.
            int nPixelPosition = (int)(
                (oEvent.Location - distHOffset).GetInUnits(DistanceUnitTypes.Meters) / fMetersPerPixel) + oBounds.X;
            
            // Don't draw off to the left or right of the control
            if (nPixelPosition < oBounds.X || nPixelPosition > oBounds.Right) 
                return;

            // The apex sits one flag height above the bottom edge, so the triangle's base rests on
            // that edge.
            Point oFlagPos = new Point(nPixelPosition,
                oBounds.Height + oBounds.Y - nEventFlagHeight);

            DrawTriangle(oFlagPos, nEventFlagHeight, nEventFlagWidth, oGraphics);

            if (bDrawText)
            {
                using (Font font = new Font("Arial", 9))
                {
                    SizeF szTextSize = oGraphics.MeasureString(nEventNumber.ToString(), font);
                    // The number is centred horizontally on the apex and drawn half a text height
                    // below it, inside the flag.
                    oGraphics.DrawString(nEventNumber.ToString (), font, 
                        Brushes.Black, new PointF((float)(oFlagPos.X - szTextSize.Width / 2), (float)(oFlagPos.Y + szTextSize.Height / 2)));
                }
            }
        }

        // Draws a triangle at oPosition with nHeight and nBaseWidth
        private static void DrawTriangle(Point oPosition, int nHeight, int nBaseWidth, XGraphics oGraphics)
        {
            // Apex first, then the two base corners, then the apex again, so the three segments
            // form a closed outline that is filled light gray and stroked black.
            Point[] oPoints = new Point[4] ;
            oPoints[0] = oPosition ;
            // Integer division: an odd base width loses one pixel, e.g. 5 gives half-widths of 2.
            oPoints[1] = new Point(oPosition.X + nBaseWidth / 2, oPosition.Y + nHeight) ;
            oPoints[2] = new Point(oPosition.X - nBaseWidth / 2, oPosition.Y + nHeight) ;
            oPoints[3] = oPosition ;

            XGraphicsPath path = new XGraphicsPath();

            for (int i = 0; i < oPoints.Length - 1; i++)
            {
                path.AddLine(oPoints[i].X, oPoints[i].Y, oPoints[i + 1].X, oPoints[i + 1].Y);
            }

            oGraphics.DrawPath(System.Drawing.Pens.Black, System.Drawing.Brushes.LightGray, path);
        }

        // Utility methods (coordinate transformations)

        // How many meters each pixel represents
        public float MetersPerPixel(Rectangle oBoundries)
        {
            // Example: a 10000 m display range over 500 px gives 20 m per pixel.
            return (float)DisplayRange.GetInUnits(DistanceUnitTypes.Meters) / oBoundries.Width;
        }

        // How many data points each meter represents
        public float PointsPerMeter(bool useDisplayRange)
        {
            TraceSpan oSpan = null;

            if (useDisplayRange)
                oSpan = DisplayRange;
            else
                oSpan = Range;

            // Example: 16000 points over 8000 m gives 2 points per meter.
            return oSpan.Points / (float)oSpan.GetInUnits(DistanceUnitTypes.Meters);
        }

        // How many data points each pixel represents.  Include the zoom factor.
        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, short nZoomFactor, bool useDisplayRange)
        {  
            float fPointsPerMeter = this.PointsPerMeter(useDisplayRange);

            // Example: 2 points per meter at 20 m per pixel with zoom 4 gives 10 points per pixel.
            return (fPointsPerMeter * fMetersPerPixel) / nZoomFactor ;
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, short nZoomFactor)
        {
            // Without a range flag, the display range is used.
            return PointsPerPixel(fMetersPerPixel, oBoundries, nZoomFactor, true);
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries)
        {
            return PointsPerPixel(fMetersPerPixel, oBoundries, false);
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, bool bIgnoreZoom)
        {
            // This overload always uses the display range; zoom is 1 when ignored, otherwise the
            // effective horizontal zoom.
            return PointsPerPixel(fMetersPerPixel, oBoundries, (bIgnoreZoom) ? (short)1 : HZoomFactorEffective);
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, bool bIgnoreZoom, bool useDisplayRange)
        {
            return PointsPerPixel(fMetersPerPixel, oBoundries, (bIgnoreZoom) ? (short)1 : HZoomFactorEffective, useDisplayRange);
        }

        // Find the maximum power level represented in the data.
        public float FindMaximumPowerLevel(ushort[] usnPoints)
        {
            float fMax = 0;

            for (int i = 0; i < usnPoints.Length; i++)
            {
                if (usnPoints[i] > fMax)
                    fMax = usnPoints[i];
            }

            return fMax;
        }

        // Calculate an extra vertical offset to fit the trace on the screen.
        public int CalcVertOffset(Rectangle oBounds, float fdBPerPixel)
        {
            try
            {
                // Zero unless vertically zoomed, so unzoomed traces start at data value 0 at the
                // top of the bounds.
                int nVertOffset = 0;

                if (VZoomFactorEffective > 1)
                {
                    ushort[] usnDataPoints = GetDataPointArray();
                    float fMaxPowerLevel = FindMaximumPowerLevel(usnDataPoints);

                    // The active cursor's point index picks the sample the zoomed view should
                    // centre on.
                    int nCurrentDataVal = usnDataPoints[this.Cursors[this.Cursors.ActiveCursorIndex].Location.Points];
                    int nVertAdjust = (int)(fMaxPowerLevel / this.VZoomFactorEffective);

                    // Example: max 40000 at zoom 4 gives a visible span of 10000; a cursor value
                    // of 25000 gives offset 20000, placing the cursor value mid-window.
                    int nNewCenter = nCurrentDataVal - (nVertAdjust / 2);

                    nVertOffset = nNewCenter;
                }

                return nVertOffset;
            }
            catch
            {
                // Any exception, such as a cursor index outside the data, yields no offset instead
                // of failing the draw.
                return 0;
            }
        }

        // Maximum points of trace
        private Point[] FindMax(Rectangle oBounds,
            float fMetersPerPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, 
            bool bIgnoreZoom, bool useDisplayRange)
        {
            List<PointF> oPositions = new List<PointF>();
            ushort[] usnDataPoints = GetDataPointArray();

            // How many data points each pixel represents.
            float fPointsPerPixel =
                PointsPerPixel(fMetersPerPixel, oBounds, bIgnoreZoom, useDisplayRange) ;

            // Above one point per pixel, each column takes the extreme of its samples; otherwise
            // values are interpolated between neighbouring samples.
            if (fPointsPerPixel > 1)
            {
                // Loop through horizontal pixels
                for (int nHorizPixels = 0; nHorizPixels < oBounds.Width; nHorizPixels++)
                {
                    // Column n covers ceil(pointsPerPixel) samples starting at (int)(n *
                    // pointsPerPixel) plus the offset's point index; at 2.5, column 3 reads
                    // samples 7, 8 and 9 past the offset.
                    ushort usnMaxPointVal = 0;

                    // Convert for current horizontal position
                    int nPixelToPoint = (int)(nHorizPixels * fPointsPerPixel);

                    // Loop through the data values that correspond to the current horiz position
                    for (int i = 0; i < fPointsPerPixel; i++)
                    {
                        int nCurrentPoint = nPixelToPoint
                            + oHorizOffset.Points + i;

                        if (nCurrentPoint < usnDataPoints.Length) 
                        {
                            if (usnDataPoints[nCurrentPoint] > usnMaxPointVal) // Found a new max
                                usnMaxPointVal = usnDataPoints[nCurrentPoint];
                        }
                        else
                        {
                            // On running out of data, the partial column is stored and the result
                            // returned early, so the array can be shorter than the bounds width.
                            oPositions.Add(new Point(nHorizPixels, usnMaxPointVal));
                            return NormalizePoints(oPositions.ToArray(), oBounds, fdBPerPixel, nVertOffset); 
                        }
                    }

                    // Store this pixel's max value
                    oPositions.Add(new Point(nHorizPixels, usnMaxPointVal));
                }
            }
            else // Interpolate when there are fewer data points than pixels
            {
                for (int width = 0; width < oBounds.Width; width++)
                {
                    // The sub-point offset is added here, so panning by less than one sample still
                    // shifts the interpolated line.
                    double xIndex = (width * fPointsPerPixel) + oHorizOffset.FractionalPoints;
                    // Columns whose upper neighbour lies past the data are skipped, so again fewer
                    // points than pixels may be returned.
                    if (Math.Ceiling(xIndex) < usnDataPoints.Length)
                    {
                        int xMin = Math.Max(0, (int)Math.Floor(xIndex));
                        // Forcing xMax to at least 1 gives index 0 a real neighbour; at exact
                        // integers above 0 both bounds are equal and the exact-match return avoids
                        // dividing by zero.
                        int xMax = Math.Max(1, (int)Math.Ceiling(xIndex));
                        int yMin = usnDataPoints[xMin];
                        int yMax = usnDataPoints[xMax];

                        float yInterpolated = CalculateInterpolatedValue(xIndex, xMin, xMax, yMin, yMax);

                        oPositions.Add(new PointF(width, yInterpolated));
                    }
                }
            }

            // Convert data points into pixels
            return NormalizePoints(oPositions.ToArray(), oBounds, fdBPerPixel, nVertOffset);
        }

        // Find the trace's minimum points
        private Point[] FindMin(Rectangle oBounds,
            float fMetersPerPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, 
            bool bIgnoreZoom, bool useDisplayRange)
        {
            List<PointF> oPositions = new List<PointF>();
            ushort[] usnDataPoints = GetDataPointArray();

            // How many data points each pixel represents.
            float fPointsPerPixel =
                PointsPerPixel(fMetersPerPixel, oBounds, bIgnoreZoom, useDisplayRange);

            // Horizontal loop
            if (fPointsPerPixel > 1)
            {
                // Loop through horizontal pixels
                for (int nHorizPixels = 0; nHorizPixels < oBounds.Width; nHorizPixels++)
                {
                    // Starts at the ushort maximum so any sample lowers it; a column with no
                    // samples keeps it and is clamped to the bottom edge.
                    ushort usnMinPointVal = 65535;

                    // Loop through the data values that correspond to the current horiz position
                    for (int i = 0; i < fPointsPerPixel; i++)
                    {
                        int nCurrentPoint = (int)(nHorizPixels * fPointsPerPixel) + oHorizOffset.Points + i;

                        if (nCurrentPoint < usnDataPoints.Length)
                        {
                            if (usnDataPoints[nCurrentPoint] < usnMinPointVal) // Found a new min
                                usnMinPointVal = usnDataPoints[nCurrentPoint];
                        }
                        else
                        {
                            oPositions.Add(new Point(nHorizPixels, usnMinPointVal));
                            return NormalizePoints(oPositions.ToArray(), oBounds, fdBPerPixel, nVertOffset); 
                        }
                    }

                    // Store this pixel's min value
                    oPositions.Add(new Point(nHorizPixels, usnMinPointVal));
                }
            }
            else // Interpolate when there are fewer data points than pixels
            {
                for (int width = 0; width < oBounds.Width; width++)
                {
                    double xIndex = (width * fPointsPerPixel) + oHorizOffset.FractionalPoints;
                    if (Math.Ceiling(xIndex) < usnDataPoints.Length)
                    {
                        int xMin = Math.Max(0, (int)Math.Floor(xIndex));
                        int xMax = Math.Max(1, (int)Math.Ceiling(xIndex));
                        int yMin = usnDataPoints[xMin];
                        int yMax = usnDataPoints[xMax];

                        float yInterpolated = CalculateInterpolatedValue(xIndex, xMin, xMax, yMin, yMax);

                        oPositions.Add(new PointF(width, yInterpolated));
                    }
                }
            }

            // Convert data points into pixels
            return NormalizePoints(oPositions.ToArray(), oBounds, fdBPerPixel, nVertOffset);
        }

        private float CalculateInterpolatedValue(double dX, int nX1, int nX2, int nY1, int nY2)
        {
            // An exact sample position returns that sample directly, which also covers xMin equal
            // to xMax.
            if (dX == nX1)
                return nY1;
            else if (dX == nX2)
                return nY2;

            // Linear interpolation: at 2.25 between samples 100 and 140 the result is 100 + 0.25 *
            // 40 = 110.
            return (float)((nY1 + (dX - nX1) * (nY2 - nY1) / (nX2 - nX1)));
        }

        // Convert data points into pixels
        private Point[] NormalizePoints(PointF[] input, Rectangle oBounds,
            float fdBPerPixel, int nVertOffset)
        {
            List<Point> oOutput = new List<Point>();

            foreach (PointF loc in input)
            {
                int x = (int)loc.X + oBounds.X;
                // Larger data values map further down. Example: value 5000, offset 1000, 20 units
                // per pixel gives 200 px below oBounds.Y.
                int y = (int)((loc.Y - nVertOffset) / fdBPerPixel) + oBounds.Y;

                // Y is clamped to the top and bottom edges so out-of-window values draw along the
                // border instead of outside it.
                if (y < oBounds.Y)
                    y = oBounds.Y;

                if (y > oBounds.Height + oBounds.Y)
                    y = oBounds.Height + oBounds.Y ;
               
                oOutput.Add(new Point(x, y));
            }

            return oOutput.ToArray(); 
        }

        public void CopyFrom(CTrace oTrace)
        {
            // CopyTo fills the base trace fields first; the data point array is then set
            // separately from the source.
            oTrace.CopyTo(this);
            this.SetDataPointArray(oTrace.GetDataPointArray());
        }

        #endregion Methods 
    }
}
