/*
 * Draws and edits a least-squares line fitted to the active trace's data points just before cursor
 * 1, and derives a loss and a reflectance from that fit. Two handles, far-left and near-left, are
 * kept as offsets from cursor 1 and mark the ends of the fitted segment. The Traces setter must
 * run first: it stores the trace collection, subscribes to active-trace changes and loads the
 * handle offsets from the per-pulse-width defaults. Draw records a hit rectangle for each handle.
 * MouseClicked uses those rectangles to pick a handle, MouseMoved drags it, and MouseReleased
 * saves both offsets to the shared settings.
 */
namespace Jalvinor.Windows.Otdr
{
    using System.Drawing;
    using System.Windows.Forms;
    using Jalvinor.CF;
    using Jalvinor.CF.OTDR.Logic;

    /// <summary>
    /// Provides necessary drawing and behavior for the end of fiber LSA lines.
    /// </summary>
    public class CLSAEnd : CLSALine
    {
        System.Windows.Forms.Cursor LSARight;
        System.Windows.Forms.Cursor LSALeft;

        //LSAEnd fields
        private TraceSpan nFarLeftHandleX;
        /// <summary>
        /// Both handle offsets are relative to cursor 1; MouseMoved keeps them at or below zero,
        /// with the near handle never left of the far one.
        /// </summary>
        private TraceSpan nNearLeftHandleX;
        /// <summary>
        /// Set only by Draw, so until the first draw the hit rectangles are empty and clicks hit no
        /// handle.
        /// </summary>
        private Rectangle recFarLeft = new Rectangle();
        private Rectangle recNearLeft = new Rectangle();

        /// <summary>
        /// At most one of these flags drives the drag in MouseMoved: the far handle wins if both
        /// were set by one click.
        /// </summary>
        bool bFarLeftMoving;
        bool bNearLeftMoving;
        CTraces mTraces;

        public CLSAEnd()
            : base()
        {
            LSARight = new Cursor(this.GetType(), "Resources.LSARight.CUR");
            LSALeft = new Cursor(this.GetType(), "Resources.LSALeft.CUR");
        }

        private void SaveUserLSASettings()
        {
            if (mTraces.ActiveTrace != null)
            {
                // Offsets are stored under a key built from pulse width, End mode and handle, so
                // each pulse width keeps its own pair.
                CLSALine.mSettings.LSAStates[CLSALine.CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.NearLeft)] = nNearLeftHandleX.RawMillimeters;
                CLSALine.mSettings.LSAStates[CLSALine.CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.FarLeft)] = nFarLeftHandleX.RawMillimeters;
            }
        }

        public override void Draw(Graphics oGraphics, Rectangle oBounds,
                                  float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset,
                                  int nVertOffset, TraceDistance oLeft, TraceDistance oRight)
        {
            float fPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersToPixel, oBounds);
            Pen pen = new Pen(clrLSA, 5);




            // The ushort samples are copied into an int array for the fit.
            int[] aPoints = new int[mTraces.ActiveTrace.DataPointCount];
            mTraces.ActiveTrace.GetDataPointArray().CopyTo(aPoints, 0);

            float fSlope = 0f;
            float fIntercept = 0f;

            TraceDistance oLSALeft = new TraceDistance(mTraces.ActiveTrace);
            oLSALeft.RawMillimeters = ((Distance)mTraces.ActiveTrace.Cursors[1].Location).RawMillimeters + nFarLeftHandleX.RawMillimeters;
            TraceDistance oLSARight = new TraceDistance(mTraces.ActiveTrace);
            oLSARight.RawMillimeters = ((Distance)mTraces.ActiveTrace.Cursors[1].Location).RawMillimeters + nNearLeftHandleX.RawMillimeters;
            // A return value of zero means the fit succeeded; otherwise nothing but the pen
            // disposal happens.
            if (MathEx.LeastSquaresFit(aPoints, oLSALeft.Points, oLSARight.Points, ref fSlope, ref fIntercept) == 0)
            {

                bool bIsTraceLeft = true;
                bool bIsTraceRight = true;

                // Example: a handle at point 900, horizontal offset 800 and 2 points per pixel
                // give x = 50 + oBounds.X.
                int xLeft = (int)((oLSALeft.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
                int xRight = (int)((oLSARight.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
                int yLeft = (int)((fSlope * oLSALeft.Points + fIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                int yRight = (int)((fSlope * oLSARight.Points + fIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;

                // The 8x80 hit rectangles are set from the unclamped positions, before the
                // left-edge clamping below.
                recFarLeft.X = xLeft - 4;
                recFarLeft.Y = yLeft - 40;
                recFarLeft.Width = 8;
                recFarLeft.Height = 80;
                recNearLeft.X = xRight - 4;
                recNearLeft.Y = yRight - 40;
                recNearLeft.Width = 8;
                recNearLeft.Height = 80;

                // A handle scrolled off the left edge is pinned to oBounds.X, y is re-evaluated on
                // the fitted line at the offset's point, and its black marker is skipped.
                if (xLeft < oBounds.X)
                {
                    bIsTraceLeft = false;
                    xLeft = oBounds.X;
                    yLeft = (int)((fSlope * oHorizOffset.Points + fIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                }
                if (xRight < oBounds.X)
                {
                    bIsTraceRight = false;
                    xRight = oBounds.X;
                    yRight = (int)((fSlope * oHorizOffset.Points + fIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                }

                oGraphics.DrawLine(pen, new Point(xLeft, yLeft), new Point(xRight, yRight)); // the oblique line is drawn even when a handle is off the chart
                if (bIsTraceLeft)
                    oGraphics.DrawLine(System.Drawing.Pens.Black, new Point(xLeft, yLeft - 40), new Point(xLeft, yLeft + 40));
                if (bIsTraceRight)
                    oGraphics.DrawLine(System.Drawing.Pens.Black, new Point(xRight, yRight - 40), new Point(xRight, yRight + 40));
            }
            pen.Dispose();
        }

        /// <summary>
        /// Calculate the LSA loss as a floating point value.
        /// </summary>
        /// <returns>The loss in kdB.</returns>
        public override float CalculateLSALoss()
        {	/* Given points x1, x1, x2, x2, we calculate a third point x(lowest), which is the
             * intersection of y by the line connecting x1 and x2.
             */
            int[] dataPoints = new int[mTraces.ActiveTrace.DataPointCount];
            mTraces.ActiveTrace.GetDataPointArray().CopyTo(dataPoints, 0);

            // Do a LSA from point to point (x1, y1), (x2, y2)
            // I.e. y = mx + b
            float fSlope = 0f;
            float fIntercept = 0f;

            // The segment between the two handles is fitted, and the line is then evaluated at
            // cursor 1 itself.
            int firstPoint = mTraces.ActiveTrace.Cursors[1].Location.Points + nFarLeftHandleX.Points;
            int secondPoint = mTraces.ActiveTrace.Cursors[1].Location.Points + nNearLeftHandleX.Points;
            float fSlopeIntercept = 0f;
            if (MathEx.LeastSquaresFit(dataPoints, firstPoint, secondPoint, ref fSlope, ref fIntercept) == 0)
            {
                fSlopeIntercept = fSlope * mTraces.ActiveTrace.Cursors[1].Location.Points + fIntercept;
            }
            else
            {
                // NaN marks a failed fit and passes through the division unchanged.
                fSlopeIntercept = float.NaN;
            }

            // Divides the line's value at cursor 1 by 1000.
            return fSlopeIntercept / 1000;
        }

        public override bool MouseMoved(MouseEventArgs e, float fMetersPerPixel, System.Drawing.Rectangle oBounds, TraceSpan oHorizOffset)
        {
            bool bMoved = false;
            float fPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersPerPixel, oBounds);
            int nCursor = mTraces.ActiveTrace.Cursors[1].Location.Points;
            // Converts the mouse x back to a data-point index using the same points-per-pixel
            // scale and offset that Draw uses.
            int nMouseX = (int)((e.X - oBounds.X) * fPointsPerPixel) + oHorizOffset.Points;

            // The far handle cursor wins when both rectangles contain the mouse, unless the near
            // handle is already being dragged.
            if ((recFarLeft.Contains(e.Location) && !bNearLeftMoving) || bFarLeftMoving)
            {
                System.Windows.Forms.Cursor.Current = LSALeft;
            }
            else if ((recNearLeft.Contains(e.Location) && !bFarLeftMoving) || bNearLeftMoving)
            {
                System.Windows.Forms.Cursor.Current = LSARight;
            }
            if (bFarLeftMoving)
            {
                // Example: cursor 1 at point 1000 and the mouse at point 940 give an offset of
                // -60.
                nFarLeftHandleX.Points = nMouseX - nCursor;
                bMoved = true;
            }
            else if (bNearLeftMoving)
            {
                nNearLeftHandleX.Points = nMouseX - nCursor;
                bMoved = true;
            }
            // Clamping runs on every move, dragging or not: offsets above zero become 0, so
            // neither handle passes cursor 1.
            if (nFarLeftHandleX.Points > 0)
                nFarLeftHandleX.Points = 0;
            if (nNearLeftHandleX.Points > 0)
                nNearLeftHandleX.Points = 0;
            // Example: with far at -60 and near dragged to -80, near is reset to -60, so the
            // fitted segment never has its ends reversed.
            if (nNearLeftHandleX.Points < nFarLeftHandleX.Points)
                nNearLeftHandleX.Points = nFarLeftHandleX.Points;
            return bMoved;
        }

        public override bool MouseClicked(MouseEventArgs e)
        {
            // Both flags can become true when the rectangles overlap.
            if (this.recFarLeft.Contains(e.Location))
                bFarLeftMoving = true;
            if (recNearLeft.Contains(e.Location))
                bNearLeftMoving = true;
            return (bFarLeftMoving || bNearLeftMoving);
        }

        public override void MouseReleased(MouseEventArgs e)
        {
            bFarLeftMoving = false;
            bNearLeftMoving = false;
            // Saving happens on every release, even if no handle was dragged.
            this.SaveUserLSASettings();
        }

        public override double CalculateReflectance()
        {
            int[] dataPoints = new int[mTraces.ActiveTrace.DataPointCount];
            mTraces.ActiveTrace.GetDataPointArray().CopyTo(dataPoints, 0);

            // Do a LSA from point to point (x1, y1), (x2, y2)
            // I.e. y = mx + b
            float fSlope = 0f;
            float fIntercept = 0f;

            int firstPoint = mTraces.ActiveTrace.Cursors[1].Location.Points + nFarLeftHandleX.Points;
            int secondPoint = mTraces.ActiveTrace.Cursors[1].Location.Points + nNearLeftHandleX.Points;
            // A failed fit yields 0 rather than NaN.
            if (MathEx.LeastSquaresFit(dataPoints, firstPoint, secondPoint, ref fSlope, ref fIntercept) != 0)
            {
                return 0d;
            }

            // Get LSA Loss.
            double dLSALoss = (fSlope * mTraces.ActiveTrace.Cursors[1].Location.Points + fIntercept) / 1000f;

            // The start of the pulse.
            TraceDistance oStart = mTraces.ActiveTrace.Cursors[1].Location;

            // The end of the pulse.
            TraceSpan oPulse = new TraceSpan(mTraces.ActiveTrace);
            // The pulse window spans five pulse widths of time past cursor 1.
            oPulse.Time = mTraces.ActiveTrace.PulseWidth * 5;
            TraceDistance oEnd = mTraces.ActiveTrace.Cursors[1].Location + oPulse;

            // Range
            TraceSpan oRange = mTraces.ActiveTrace.Range;

            // Call the auto events function.
            return AutoEvents.GetReflectance(dataPoints, oStart, oEnd, dLSALoss, mTraces.ActiveTrace.BackscatterCoef, mTraces.ActiveTrace.PulseWidth, oRange);
        }

        public override CTraces Traces
        {
            set
            {
                mTraces = value;
                // Each assignment adds another handler to the new collection.
                mTraces.ActiveTraceChanged += new ObjectChangedEventHandler(mTraces_ActiveTraceChanged);
                CreateLSAHandles();
            }
        }

        void mTraces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
        {
            this.CreateLSAHandles();
        }

        /// <summary>
        /// Offsets are reset from the defaults for the active trace's pulse width, replacing any
        /// dragged positions; nothing happens when there is no active trace.
        /// </summary>
        private void CreateLSAHandles()
        {
            if (mTraces.ActiveTrace != null)
            {
                nFarLeftHandleX = new TraceDistance(mTraces.ActiveTrace);
                nNearLeftHandleX = new TraceDistance(mTraces.ActiveTrace);

                nFarLeftHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.FarLeft);
                nNearLeftHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.NearLeft);
            }
        }

        public override EventTypes LSAType
        {
            get { return EventTypes.End; }
        }
    }
}
