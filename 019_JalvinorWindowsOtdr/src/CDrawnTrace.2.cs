namespace Jalvinor.Windows.Otdr
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Jalvinor.CF;
    using Jalvinor.CF.OTDR.Logic;

    /// <summary>
    /// Inherits CTrace
    /// Adds properties to CTrace that are used only for drawing on the CtrlTrace
    /// </summary>
    public class CDrawnTrace : CTrace
    {
        /// <summary>Backing field for the TraceMode property.</summary>
        private TraceModes meTraceMode;  

        /// <summary>Backing field for the DisplayRange property.</summary>
        private TraceSpan mDisplayRange;

        /// <summary>
        /// The mode the trace is in
        /// </summary>
        public TraceModes TraceMode
        {
            get { return meTraceMode; }
            set { meTraceMode = value; }
        }

        /// <summary>
        /// Gets/sets the range of time for which the trace is displayed.
        /// </summary>
        /// <remarks>
        /// The DisplayRange allows maximized trace views to show more (or less)
        /// detail than can fit in the same horizontal space as their non-maximized
        /// counterparts. Also, the DisplayRange is used to give the appearance of
        /// animation in an OTDR that moves the trace to the left as the final data
        /// points are being acquired.
        /// <para/>
        /// The points per meter of the trace may change depending upon what the
        /// horizontal zoom factor and the DisplayRange are set to. However, this
        /// does not change the actual points per meter calibration data points.
        /// See Drawing 33790-081127-2.
        /// </remarks>
        public TraceSpan DisplayRange
        {
            get
            {
                // If this trace is first being instantiated and copied from
                // another trace then employ an optimization that doesn't allocate
                // a new TraceSpan object if it won't be needed.
                if (mDisplayRange == null)
                {
                    return Range;
                }
                return mDisplayRange;
            }
            set
            {
                // If this is the first time a display range has been set then
                // allocate a new TraceSpan object to hold the range's
                // state. Subsequently just change the state of the existing
                // TraceSpan object.
                if (mDisplayRange == null)
                {
                    mDisplayRange = new TraceSpan(this);
                }
                mDisplayRange.SetInUnits(DistanceUnitTypes.Meters, value.GetInUnits(DistanceUnitTypes.Meters));
            }
        }

        private Color mTraceColor = Color.Black;
        /// <summary>
        /// The color the trace is drawn in
        /// </summary>
        public Color TraceColor
        {
            get { return mTraceColor; }
            set { mTraceColor = value; }
        }
        #region Methods

        // Constructor
        public CDrawnTrace()
        {
        }

        // Overridden Methods

        // Member Methods
        public override string ToString()
        {
            if (TraceMode == TraceModes.Baseline)
                return "[B] " + base.ToString();
            return base.ToString();
        }

        /// <summary>
        /// Draw this trace using the minimum and maximum range finding (with interpolation).
        /// </summary>
        /// <param name="oGraphics">The graphics context to draw on.</param>
        /// <param name="oBoundries">The rectangle in which the trace is to be drawn.</param>
        /// <param name="fdBPerPixel">The decibels represented by a single pixel.</param>
        /// <param name="fMetersPerPixel">The distance represented by a single pixel.</param>
        /// <param name="oHorizOffset">The distance from the start of the fiber to begin drawing the trace.</param>
        /// <param name="nVertOffset">The number of points above 0db at which the trace should begin drawing.</param>
        public void Draw(Graphics oGraphics, Rectangle oBoundries, float fdBPerPixel, float fMetersPerPixel, TraceDistance oHorizOffset, int nVertOffset)
        {
            // Create a pen to draw with.
            Pen pen = new Pen(TraceColor);
            // Make sure this doesn't change what was passed in by cloning first.
            TraceDistance displayOffset = new TraceDistance(this);
            displayOffset.SetInUnits(DistanceUnitTypes.Meters, oHorizOffset.GetInUnits(DistanceUnitTypes.Meters));
            if (displayOffset.Points < 0)
                displayOffset.Points = 0;

            // Find the points to draw the max outline.
            Point[] maxPoints = this.FindMax(
                oBoundries,
                fMetersPerPixel,
                fdBPerPixel,
                displayOffset,
                nVertOffset,
                false,
                true);

            // Find the points to draw the min outline.
            Point[] minPoints = this.FindMin(
                oBoundries,
                fMetersPerPixel,
                fdBPerPixel,
                displayOffset,
                nVertOffset,
                false,
                true);

            // Draw from the minimums to their maximums and then along the minimums.
            for (int i = 0; i < minPoints.Length - 1; ++i)
            {
                oGraphics.DrawLine(pen, minPoints[i], maxPoints[i]);
                oGraphics.DrawLine(pen, minPoints[i], minPoints[i + 1]);
            }

            // Clean up.
            pen.Dispose();
        }

        /// <summary>
        /// Draw this trace using the minimum and maximum range finding (with interpolation).
        /// </summary>
        /// <param name="oGraphics">The graphics context to draw on.</param>
        /// <param name="oBoundries">The rectangle in which the trace is to be drawn.</param>
        /// <param name="fdBPerPixel">The decibels represented by a single pixel.</param>
        /// <param name="fMetersPerPixel">The distance represented by a single pixel.</param>
        public void Draw(Graphics oGraphics, Rectangle oBoundries, float fdBPerPixel, float fMetersPerPixel)
        {
            // Create a pen to draw with.
            Pen pen = new Pen(TraceColor);

            // Make sure this doesn't change what was passed in by cloning first.
            TraceDistance displayOffset = new TraceDistance(this);

            // Find the points to draw the max outline.
            Point[] maxPoints = this.FindMax(
                oBoundries,
                fMetersPerPixel,
                fdBPerPixel,
                displayOffset,
                0,                  // vertOffset set to 0
                true,               // ignoreZoom is true
                false);             // useDisplayRange is false

            // Find the points to draw the min outline.
            Point[] minPoints = this.FindMin(
                oBoundries,
                fMetersPerPixel,
                fdBPerPixel,
                displayOffset,
                0,                  // vertOffset set to 0
                true,               // ignoreZoom is true
                false);             // useDisplayRange is false

            // Draw from the minimums to their maximums and then along the minimums.
            for (int i = 0; i < minPoints.Length - 1; ++i)
            {
                oGraphics.DrawLine(pen, minPoints[i], maxPoints[i]);
                oGraphics.DrawLine(pen, minPoints[i], minPoints[i + 1]);
            }
            pen.Dispose();
        }


        public void DrawEvents(Graphics graphics, TraceDistance oLeft, Rectangle oBounds, float fMetersPerPixel)
        {
            DrawEvents(graphics, oLeft, oBounds, fMetersPerPixel, false);
        }


        public void DrawEvents(Graphics graphics, TraceDistance oLeft, Rectangle oBounds, float fMetersPerPixel, bool bMiniFlags)
        {
            // Size the flags.
            int height = bMiniFlags ? 6 : 20;
            int width = bMiniFlags ? 4 : 20;
            // Adjust MPP according to zoom factor.
            fMetersPerPixel /= this.HZoomFactor;
            // Decide whether the event numbers are drawn.
            bool bDrawText = !bMiniFlags;
            // Draw each event flag.
            for (int i = 0; i < this.Events.Count; i++)
            {
                this.DrawEventFlag(i + 1, oLeft, graphics, this.Events[i], height, width, oBounds, fMetersPerPixel, bDrawText);
            }
        }



        // Protected Methods
        private void DrawEventFlag(
            int nEventNumber,
            TraceDistance distHOffset,
            Graphics oGraphics,
            CEvent oEvent,
            int nEventFlagHeight,
            int nEventFlagWidth,
            Rectangle oBounds,
            float fMetersPerPixel,
            bool bDrawText)
        {
            int nXPos = (int)(((oEvent.Location - distHOffset).GetInUnits(DistanceUnitTypes.Meters) / fMetersPerPixel)) + oBounds.X;
            if (nXPos >= oBounds.X && nXPos <= oBounds.Right)
            {
                Point oPosition = new Point(nXPos, oBounds.Height + oBounds.Y - nEventFlagHeight);
                DrawTriangle(oPosition, nEventFlagHeight, nEventFlagWidth, oGraphics);
                if (bDrawText)
                {
                    using (Font oFont = new Font("Arial", 8))
                    {
                        SizeF oSize = oGraphics.MeasureString(nEventNumber.ToString(), oFont);
                        oGraphics.DrawString(nEventNumber.ToString(), oFont, Brushes.Black, new PointF(oPosition.X - oSize.Width / 2, oPosition.Y + oSize.Height / 2));
                    }
                }
            }
        }


        private static void DrawTriangle(Point oPosition, int nHeight, int nBaseWidth, Graphics oGraphics)
        {
            Point[] aPoints = new Point[4];
            aPoints[0] = oPosition;
            aPoints[1] = new Point(oPosition.X + nBaseWidth / 2, oPosition.Y + nHeight);
            aPoints[2] = new Point(oPosition.X - nBaseWidth / 2, oPosition.Y + nHeight);
            aPoints[3] = oPosition;
            System.Drawing.Drawing2D.GraphicsPath oPath = new System.Drawing.Drawing2D.GraphicsPath();
            for (int i = 0; i < aPoints.Length - 1; i++)
            {
                oPath.AddLine(aPoints[i].X, aPoints[i].Y, aPoints[i + 1].X, aPoints[i + 1].Y);
            }

            oGraphics.FillPath(Brushes.LightGray, oPath);
            oGraphics.DrawPath(Pens.Black, oPath);
            oPath.Dispose();
        }

        public float MetersPerPixel(Rectangle oBoundries)
        {
            return this.DisplayRange.GetInUnits(DistanceUnitTypes.Meters) / oBoundries.Width;
        }

        /// <summary>
        /// Calculate the number of points per meter according to the horizontal calibration
        /// data.
        /// </summary>
        /// <param name="useDisplayRange">True to calculate using the display range, false to
        /// calculate using the normal range.</param>
        /// <returns>Points per meter.</returns>
        public float PointsPerMeter(bool useDisplayRange)
        {
            TraceSpan dist = null;
            if (useDisplayRange)
            {
                dist = DisplayRange;
            }
            else
            {
                dist = this.Range;
            }
            return dist.Points / dist.GetInUnits(DistanceUnitTypes.Meters);
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, short nZoomFactor, bool useDisplayRange)
        {
            float pointsPerMeter = PointsPerMeter(useDisplayRange);

            return (pointsPerMeter * fMetersPerPixel) / nZoomFactor;	// pixels/meter * meters/pixel / zoom factor = points/pixel
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, short nZoomFactor)
        {
            return this.PointsPerPixel(fMetersPerPixel, oBoundries, nZoomFactor, true);
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries)
        {
            return this.PointsPerPixel(fMetersPerPixel, oBoundries, false);
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, bool bIgnoreZoom)
        {
            return PointsPerPixel(fMetersPerPixel, oBoundries, bIgnoreZoom ? (short)1 : this.HZoomFactor);
        }

        public float PointsPerPixel(float fMetersPerPixel, Rectangle oBoundries, bool bIgnoreZoom, bool useDisplayRange)
        {
            return PointsPerPixel(fMetersPerPixel, oBoundries, bIgnoreZoom ? (short)1 : this.HZoomFactor, useDisplayRange);
        }

        public float FindMaximumPowerLevel(ushort[] usnPoints)
        {
            float fMax = 0;
            for (int i = 0; i < usnPoints.Length; ++i)
            {
                if (usnPoints[i] > fMax)
                    fMax = usnPoints[i];
            }
            return fMax;
        }

        public int CalcVertOffset(Rectangle oBounds, float fdBPerPixel)
        {
            try
            {
                int nOffset = 0;
                if (this.VZoomFactor > 1)
                {
                    // Find the top of the data points
                    ushort[] points = this.GetDataPointArray();
                    float fMax = FindMaximumPowerLevel(points);
                    // Find the value at the cursor location
                    int nValueAtCursor = points[this.Cursors[this.Cursors.ActiveCursorIndex].Location.Points];
                    // The range of power values visible at this zoom level is half the normal (matching the horiz zoom)
                    int nRangeVisible = (int)(fMax / this.VZoomFactor);
                    // The maximum offset is a value half the range of visible values BELOW the value at the cursor
                    int nMaxOffset = nValueAtCursor - nRangeVisible / 2;
                    nOffset = nMaxOffset;
                    // This will put the cursor in the middle if we were at maximum offset already. For this reason
                    // it has been decided to only provide the basic zoom without scrolling. This also makes matching
                    // with the BASE screens easier.
                }
                return nOffset;
            }
            catch
            {
                return 0;
            }
        }

        private Point[] FindMax(Rectangle bounds, float metersPerPixel, float decibelsPerPixel, TraceSpan horizOffset, int vertOffset, Boolean ignoreZoom, Boolean useDisplayRange)
        {	// This function relies on the assumption that a FiberPoint can never be more than a pixel wide.
            // Get the maximums of the data set.
            List<PointF> points = new List<PointF>();
            ushort[] dataPoints = this.GetDataPointArray();
            float numberOfPts = this.PointsPerPixel(metersPerPixel, bounds, ignoreZoom, useDisplayRange);

            // If this is a zoomed out situation
            if (numberOfPts > 1)
            {
                // We find the maximum over each pixel, i.e. each points in the vector "points[]"
                // Iterate over the whole screen
                for (int i = 0; i < bounds.Width; ++i)
                {
                    // Initialize the maximum to the lowest possible value
                    ushort maximum = 0;
                    // Get the index over the set of points
                    int nLowerIndex = (int)(i * numberOfPts);

                    // For each pixel locate the maximum, iterate over the corresponding numberOfPts
                    for (int j = 0; j < numberOfPts; ++j)
                    {
                        // Find the index into the array of datapoints from the left
                        // bounds + screen index + part of display range + sub point index
                        int nDataPointIndex = nLowerIndex + horizOffset.Points + j;
                        if (nDataPointIndex < dataPoints.Length)
                        {
                            if (dataPoints[nDataPointIndex] > maximum)
                            {
                                maximum = dataPoints[nDataPointIndex];
                            }
                        }
                        else
                        {
                            points.Add(new Point(i, maximum));
                            return NormalizePoints(points.ToArray(), bounds, decibelsPerPixel, vertOffset);
                        }
                    }
                    // Add the maximum to the points list
                    points.Add(new Point(i, maximum));
                }
            }
            else
            {
                // This is a zoomed in situation, so there are more than one screen pixel per data point
                // therefore we will interpolate.
                // Iterate over the whole screen
                for (int i = 0; i < bounds.Width; ++i)
                {
                    // Get the floating point value over the set of points
                    double dLocationPts = i * numberOfPts + horizOffset.FractionalPoints;

                    if (Math.Ceiling(dLocationPts) < dataPoints.Length)
                    {
                        int nLowerIndex = (int)Math.Floor(dLocationPts);
                        int nUpperIndex = (int)Math.Ceiling(dLocationPts);
                        int nLowerValue = dataPoints[nLowerIndex];
                        int nUpperValue = dataPoints[nUpperIndex];
                        float fInterpValue = CalculateInterpolatedValue(dLocationPts, nLowerIndex, nUpperIndex, nLowerValue, nUpperValue);
                        // Add the maximum to the points list
                        points.Add(new PointF(i, fInterpValue));
                    }
                }
            }
            return NormalizePoints(points.ToArray(), bounds, decibelsPerPixel, vertOffset);
        }

        private Point[] FindMin(Rectangle bounds, float metersPerPixel, float decibelsPerPixel, TraceSpan horizOffset, int vertOffset, Boolean ignoreZoom, Boolean useDisplayRange)
        {
            // This function relies on the assumption that a FiberPoint can never be more than a pixel wide.
            // Get the minimums of the data set.
            List<PointF> points = new List<PointF>();
            ushort[] dataPoints = this.GetDataPointArray();
            float numberOfPts = this.PointsPerPixel(metersPerPixel, bounds, ignoreZoom, useDisplayRange);
            if (numberOfPts > 1)
            {
                for (int i = 0; i < bounds.Width; ++i)
                {
                    ushort minimum = ushort.MaxValue;
                    for (int j = 0; j < numberOfPts; ++j)
                    {
                        // Include the display offset so the trace lines up exactly with the minimum markers
                        int nDataPointIndex = (int)(i * numberOfPts) + horizOffset.Points + j;    // screen index + part of display range
                        if (nDataPointIndex < dataPoints.Length)
                        {
                            if (dataPoints[nDataPointIndex] < minimum)
                            {
                                minimum = dataPoints[nDataPointIndex];
                            }
                        }
                        else
                        {
                            points.Add(new Point(i, minimum));
                            return NormalizePoints(points.ToArray(), bounds, decibelsPerPixel, vertOffset);
                        }
                    }
                    points.Add(new Point(i, minimum));
                }
            }
            else
            {
                // This is a zoomed in situation, so there are more than one screen pixel per data point
                // therefore we will interpolate.
                // Iterate over the whole screen
                for (int i = 0; i < bounds.Width; ++i)
                {
                    // Get the floating point value over the set of points
                    double dLocationPts = i * numberOfPts + horizOffset.FractionalPoints;

                    if (Math.Ceiling(dLocationPts) < dataPoints.Length)
                    {
                        int nLowerIndex = (int)Math.Floor(dLocationPts);
                        int nUpperIndex = (int)Math.Ceiling(dLocationPts);
                        int nLowerValue = dataPoints[nLowerIndex];
                        int nUpperValue = dataPoints[nUpperIndex];
                        float fInterpValue = CalculateInterpolatedValue(dLocationPts, nLowerIndex, nUpperIndex, nLowerValue, nUpperValue);
                        // Add the minimum to the points list
                        points.Add(new PointF(i, fInterpValue));
                    }
                }
            }
            return NormalizePoints(points.ToArray(), bounds, decibelsPerPixel, vertOffset);
        }

        private float CalculateInterpolatedValue(double dX, int nX1, int nX2, int nY1, int nY2)
        {
            if (dX == nX1)
                return nY1;
            if (dX == nX2)
                return nY2;
            // Use the formula for line with an unknown y
            return (float)(nY1 + (dX - nX1) * (nY2 - nY1) / (nX2 - nX1));
        }

        private Point[] NormalizePoints(PointF[] input, Rectangle oBounds, float fdBPerPixel, int nVertOffset)
        {
            List<Point> points = new List<Point>();

            foreach (PointF point in input)
            {
                int screenX = (int)point.X + oBounds.X;
                int screenY = (int)((point.Y - nVertOffset) / fdBPerPixel) + oBounds.Y;
                if (screenY < oBounds.Y)
                    screenY = oBounds.Y;
                if (screenY > oBounds.Height + oBounds.Y)
                    screenY = oBounds.Height + oBounds.Y;
                points.Add(new Point(screenX, screenY));
            }
            return points.ToArray();
        }

        public void CopyFrom(CTrace oTrace)
        {
            oTrace.CopyTo(this);
            this.SetDataPointArray(oTrace.GetDataPointArray());
        }
        #endregion
    }
}
