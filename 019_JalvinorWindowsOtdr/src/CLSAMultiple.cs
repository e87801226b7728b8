/*
 * Draws two least-squares fitted lines on the active trace, one left of the first cursor and one
 * right of the second, and turns them into a loss value. Each line runs between two draggable
 * handles whose positions are kept as offsets from their cursor, so the lines follow the cursors.
 * Draw fits the lines and records each handle's hit rectangle. MouseClicked tests those rectangles
 * to start a drag, MouseMoved updates the offsets, and MouseReleased ends the drag and stores the
 * offsets per pulse width. Traces must be set first: it supplies the trace and loads the starting
 * offsets, which are loaded again whenever the active trace changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;


namespace Jalvinor.Windows.Otdr
{
	/// <summary>
	/// Summary description for CLSAMultiple.
	/// </summary>
	public class CLSAMultiple:CLSALine
    {
        /// <summary>
        /// Cursor shapes loaded by the constructor; the far-left and near-right handles show
        /// LSALeft, and the near-left and far-right handles show LSARight.
        /// </summary>
        private Cursor LSARight;
        private Cursor LSALeft;
        /// <summary>
        /// Handle offsets from a cursor: the left ones are subtracted from the first cursor's
        /// location and the right ones are added to the second cursor's. MouseMoved keeps each far
        /// offset at least as large as its near one.
        /// </summary>
        private TraceSpan nFarLeftHandleX;
        private TraceSpan nNearLeftHandleX;
        private TraceSpan nFarRightHandleX;
        private TraceSpan nNearRightHandleX;
        /// <summary>
        /// Set by the Traces setter; every other member reads the active trace through it.
        /// </summary>
        private CTraces mTraces;        
        /// <summary>
        /// Hit areas of 8 by 80 pixels centred on each handle, rewritten on every successful fit in
        /// Draw and tested by the mouse handlers.
        /// </summary>
        private Rectangle recFarLeft = new Rectangle();
		private Rectangle recNearLeft = new Rectangle();
		private Rectangle recFarRight = new Rectangle();
		private Rectangle recNearRight = new Rectangle();
		/// <summary>
		/// Drag flags: MouseClicked sets them on a hit, MouseMoved reads them, and MouseReleased
		/// clears them all.
		/// </summary>
		private bool bFarLeftMoving=false;
		private bool bNearLeftMoving=false;
		private bool bFarRightMoving=false;
		private bool bNearRightMoving=false;


        /// <summary>
		/// Default Ctor.
		/// </summary>
		public CLSAMultiple() : base() 
        {
            // Cursor(Type, string) loads the cursor shape from a resource embedded with this type.
            LSARight = new Cursor(this.GetType(), "Resources.LSARight.CUR");
            LSALeft = new Cursor(this.GetType(), "Resources.LSALeft.CUR");
        }


        #region Private Methods

        /// <summary>
        /// Writes the four offsets, as raw millimetres, into the settings under a key built from
        /// the active trace's pulse width, the Multiple mode and the handle, so each pulse width
        /// keeps its own handle layout. Nothing is saved when there is no active trace.
        /// </summary>
        private void SaveUserLSASettings()
        {
            if (mTraces.ActiveTrace != null)
            {
				mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth , LSAModes.Multiple , LSAHandles.FarRight)] = nFarRightHandleX.RawMillimeters;
				mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth , LSAModes.Multiple , LSAHandles.FarLeft)] = nFarLeftHandleX.RawMillimeters;
				mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth , LSAModes.Multiple , LSAHandles.NearLeft)] = nNearLeftHandleX.RawMillimeters;
				mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth , LSAModes.Multiple , LSAHandles.NearRight)] = nNearRightHandleX.RawMillimeters;
            }
        }

        #endregion

        /// <summary>
        /// Draws the left line and then the right line in the LSA colour, 5 pixels wide, with a
        /// black 80-pixel tick at each handle still inside the plot. Nothing is drawn when there is
        /// no active trace. A side whose fit does not return 0 is skipped, and its hit rectangles
        /// stay where the last successful Draw put them.
        /// </summary>
        public override void Draw(Graphics oGraphics, 
            Rectangle oBounds, 
            float fMetersToPixel, 
            float fdBPerPixel, 
            TraceSpan oHorizOffset, 
            int nVertOffset, 
            TraceDistance oLeft, 
            TraceDistance oRight)
        {
			if (mTraces.ActiveTrace != null)
			{
                float fPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersToPixel, oBounds);
                Pen oLSAPen = new Pen(base.clrLSA,5);

                //if we got here we should not be null...
                int[] nPointData = new int[mTraces.ActiveTrace.DataPointCount];
                mTraces.ActiveTrace.GetDataPointArray().CopyTo(nPointData,0);

                TraceDistance oLeftHandlePosX = new TraceDistance(mTraces.ActiveTrace);
                // Left handles sit before the first cursor: a cursor at 5000 points with a far
                // offset of 800 and a near offset of 200 puts them at 4200 and 4800.
                oLeftHandlePosX = mTraces.ActiveTrace.Cursors[0].Location - nFarLeftHandleX;

                TraceDistance oNearLeftHandlePosX = new TraceDistance(mTraces.ActiveTrace);
                oNearLeftHandlePosX = mTraces.ActiveTrace.Cursors[0].Location - nNearLeftHandleX;

                // this is done to prevent the mathex.leastsquares from barfing
                if (oLeftHandlePosX.Points == oNearLeftHandlePosX.Points)
                    oNearLeftHandlePosX.Points += 1;

                float fLeftSlope = 0f;
                float fLeftYIntercept = 0f;
                bool bLeftNegX = true;
                bool bLeftNegY = true;
                if (MathEx.LeastSquaresFit(nPointData,
                    oLeftHandlePosX.Points,
                    oNearLeftHandlePosX.Points,
                    ref fLeftSlope,
                    ref fLeftYIntercept) == 0)
                {
                    bLeftNegY = true;
                    bLeftNegX = true;
                    // Point to pixel: subtract the horizontal scroll, divide by points per pixel,
                    // then add the plot's left edge. For example, 4200 points with a scroll of
                    // 4000 and 4 points per pixel is 50 pixels in. Y is mapped the same way from
                    // the fitted value, the vertical offset and dB per pixel.
                    int nLeftHandlePixelX = (int)((oLeftHandlePosX.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
                    int nNearLeftHandlePixelX = (int)((oNearLeftHandlePosX.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;

                    int nLeftHandlePixelY = (int)((fLeftSlope * oLeftHandlePosX.Points + fLeftYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                    int nNearLeftHandlePixelY = (int)((fLeftSlope * oNearLeftHandlePosX.Points + fLeftYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;

                    // The hit rectangles use the unclamped positions, so a handle scrolled past
                    // the edge gets an off-screen rectangle, not one at the edge.
                    recFarLeft.X = nLeftHandlePixelX - HitWidth;
                    recFarLeft.Y = nLeftHandlePixelY - nHandleHeight;
                    recFarLeft.Width = 8;
                    recFarLeft.Height = 80;

                    recNearLeft.X = nNearLeftHandlePixelX - HitWidth;
                    recNearLeft.Y = nNearLeftHandlePixelY - nHandleHeight;
                    recNearLeft.Width = 8;
                    recNearLeft.Height = 80;

                    // A handle left of the plot is pinned to the plot's left edge, and its Y is
                    // taken again from the fit at the first visible point (the horizontal offset),
                    // so the line is cut at the edge. The cleared flag then stops that handle's
                    // tick from being drawn.
                    if (nLeftHandlePixelX < oBounds.X)
                    {
                        bLeftNegX = false;
                        nLeftHandlePixelX = oBounds.X;
                        nLeftHandlePixelY = (int)((fLeftSlope * oHorizOffset.Points + fLeftYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                    }
                    if (nNearLeftHandlePixelX < oBounds.X)
                    {
                        bLeftNegY = false;
                        nNearLeftHandlePixelX = oBounds.X;
                        nNearLeftHandlePixelY = (int)((fLeftSlope * oHorizOffset.Points + fLeftYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                    }

                    oGraphics.DrawLine(oLSAPen, new Point(nLeftHandlePixelX, nLeftHandlePixelY), new Point(nNearLeftHandlePixelX, nNearLeftHandlePixelY));

                    if (bLeftNegX)
                        oGraphics.DrawLine(Pens.Black, new Point(nLeftHandlePixelX, nLeftHandlePixelY - nHandleHeight), new Point(nLeftHandlePixelX, nLeftHandlePixelY + nHandleHeight));

                    if (bLeftNegY)                      										
                        oGraphics.DrawLine(Pens.Black, new Point(nNearLeftHandlePixelX, nNearLeftHandlePixelY - nHandleHeight), new Point(nNearLeftHandlePixelX, nNearLeftHandlePixelY + nHandleHeight));
                }

                TraceSpan oRightHandlePosX = new TraceDistance(mTraces.ActiveTrace);
                // Right handles sit after the second cursor by their offsets, mirroring the left
                // side.
                oRightHandlePosX = mTraces.ActiveTrace.Cursors[1].Location + nFarRightHandleX;

                TraceSpan oNearRightHandlePosX = new TraceDistance(mTraces.ActiveTrace);
                oNearRightHandlePosX = mTraces.ActiveTrace.Cursors[1].Location + nNearRightHandleX;

                // this is done to prevent the mathex.leastsquares from barfing
                if (oRightHandlePosX.Points == oNearRightHandlePosX.Points)
                    oNearRightHandlePosX.Points += 1;

                float fRightSlope = 0f;
                float fRightYIntercept = 0f;
                if (MathEx.LeastSquaresFit(nPointData,
                    oRightHandlePosX.Points,
                    oNearRightHandlePosX.Points,
                    ref fRightSlope,
                    ref fRightYIntercept) == 0)
                {
                    bool bRightNegY = true;
                    bool bRightNegX = true;

                    int nRightHandlePixelX = (int)((oRightHandlePosX.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
                    int nNearRightHandlePixelX = (int)((oNearRightHandlePosX.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;

                    int nRightHandlePixelY = (int)((fRightSlope * oRightHandlePosX.Points + fRightYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                    int nNearRightHandlePixelY = (int)((fRightSlope * oNearRightHandlePosX.Points + fRightYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;

                    recFarRight.X = nRightHandlePixelX - HitWidth;
                    recFarRight.Y = nRightHandlePixelY - nHandleHeight;
                    recFarRight.Width = 8;
                    recFarRight.Height = 80;

                    recNearRight.X = nNearRightHandlePixelX - HitWidth;
                    recNearRight.Y = nNearRightHandlePixelY - nHandleHeight;
                    recNearRight.Width = 8;
                    recNearRight.Height = 80;

                    if (nRightHandlePixelX > oBounds.X + oBounds.Width)
                    {
                        bRightNegX = false;
                        nRightHandlePixelX = oBounds.X + oBounds.Width;

                        // Number of points across the plot width, so the horizontal offset plus
                        // this value is the last visible point, where the fit is evaluated for a
                        // pinned right handle. A width of 400 at 4 points per pixel gives 1600.
                        int nRightEndX = (int)((oBounds.Width) * fPointsPerPixel);
                        nRightHandlePixelY = (int)((fRightSlope * (oHorizOffset.Points + nRightEndX) + fRightYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                    }
                    if (nNearRightHandlePixelX > oBounds.X + oBounds.Width)
                    {
                        bRightNegY = false;
                        nNearRightHandlePixelX = oBounds.X + oBounds.Width;

                        int nRightEndX = (int)((oBounds.Width) * fPointsPerPixel);
                        nNearRightHandlePixelY = (int)((fRightSlope * (oHorizOffset.Points + nRightEndX) + fRightYIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
                    }

                    oGraphics.DrawLine(oLSAPen,
                        new Point(nRightHandlePixelX, nRightHandlePixelY),
                        new Point(nNearRightHandlePixelX, nNearRightHandlePixelY));

                    if (bRightNegX)
                        oGraphics.DrawLine(Pens.Black, new Point(nRightHandlePixelX, nRightHandlePixelY - nHandleHeight), new Point(nRightHandlePixelX, nRightHandlePixelY + nHandleHeight));
                    if (bRightNegY)
                        oGraphics.DrawLine(Pens.Black, new Point(nNearRightHandlePixelX, nNearRightHandlePixelY - nHandleHeight), new Point(nNearRightHandlePixelX, nNearRightHandlePixelY + nHandleHeight));
                }
				
				oLSAPen.Dispose();
			}
        }

        /// <summary>
        /// Sets the mouse cursor shape over a handle and, while a handle is dragged, turns the
        /// mouse X into that handle's offset. Returns true only when an offset was changed, which
        /// tells the caller to repaint.
        /// </summary>
        public override bool MouseMoved(MouseEventArgs e, float fMetersPerPixel, Rectangle oBounds, TraceSpan oHorizOffset)
        {
			bool repaint = false;

            float fPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersPerPixel, oBounds);
            int nLeftPoints = mTraces.ActiveTrace.Cursors[0].Location.Points;
            int nRightPoints = mTraces.ActiveTrace.Cursors[1].Location.Points;
            // Inverse of Draw's mapping: 50 pixels past the left edge at 4 points per pixel with a
            // scroll of 4000 is point 4200.
            int nMouseX = (int)((e.X - oBounds.X) * fPointsPerPixel) + oHorizOffset.Points;

			// Since && binds before ||, each test reads: over this rectangle with no other handle
			// dragged, or this handle is the one being dragged. The shape therefore stays the same
			// during a drag, even when the mouse leaves the rectangle.
			if (recFarLeft.Contains(e.Location) && bFarRightMoving == false && bNearRightMoving == false && bNearLeftMoving == false || bFarLeftMoving == true)
				Cursor.Current = LSALeft;
			else if (recNearLeft.Contains(e.Location) && bFarRightMoving == false && bNearRightMoving == false && bFarLeftMoving == false  || bNearLeftMoving == true)
				Cursor.Current = LSARight;
			else if (recFarRight.Contains(e.Location) && bNearRightMoving == false && bNearLeftMoving == false && bFarLeftMoving == false  || bFarRightMoving == true)
				Cursor.Current = LSARight;
			else if (recNearRight.Contains(e.Location) && bFarRightMoving == false && bNearLeftMoving == false && bFarLeftMoving == false || bNearRightMoving == true)
				Cursor.Current = LSALeft;

			if(bFarLeftMoving == true)
			{
				// Dragging past the first cursor pins the offset at 0; otherwise a cursor at 5000
				// and the mouse at 4200 give an offset of 800.
				if (nMouseX > nLeftPoints)
                    nFarLeftHandleX.Points = 0;
				else
                    nFarLeftHandleX.Points = nLeftPoints - nMouseX;

				repaint = true;
			}
			else if(bNearLeftMoving == true)
			{
				if (nMouseX > nLeftPoints)
                    nNearLeftHandleX.Points = 0;
				else
                    nNearLeftHandleX.Points = nLeftPoints - nMouseX;
				
				repaint = true;
			}
			// This chain is separate from the left side, so a left drag and a right drag both
			// update when both flags are set.
			if(bFarRightMoving == true)
			{
				if (nMouseX < nRightPoints)
                    nFarRightHandleX.Points = 0;
				else
                    nFarRightHandleX.Points = nMouseX - nRightPoints;
				
				repaint = true;
			}
			else if(bNearRightMoving == true)
			{
				if (nMouseX < nRightPoints)
                    nNearRightHandleX.Points = 0;
				else
                    nNearRightHandleX.Points = nMouseX - nRightPoints;
				
				repaint = true;
			}

            // Keeps each near handle between its cursor and its far handle: a near offset of 900
            // against a far offset of 800 drops to 800. This runs on every move, even when nothing
            // is dragged.
            if (nNearLeftHandleX.Points > nFarLeftHandleX.Points)
                nNearLeftHandleX.Points = nFarLeftHandleX.Points;
			if(nNearRightHandleX.Points > nFarRightHandleX.Points)
                nNearRightHandleX.Points = nFarRightHandleX.Points;

			return repaint;
        }

        /// <summary>
        /// Starts a drag on every handle whose rectangle holds the click, so overlapping rectangles
        /// start more than one drag. Returns whether any drag is now active.
        /// </summary>
        public override bool MouseClicked(MouseEventArgs e)
        {
			if(recFarLeft.Contains(e.Location))
				bFarLeftMoving = true;
			
			if(recNearLeft.Contains(e.Location))
				bNearLeftMoving = true;
			
			if(recFarRight.Contains(e.Location))
				bFarRightMoving = true;
			
			if(recNearRight.Contains(e.Location))
				bNearRightMoving = true;
	
			return bFarLeftMoving || bNearLeftMoving || bFarRightMoving || bNearRightMoving;
        }

        /// <summary>
        /// Ends all drags and saves the offsets, so the layout set by dragging is stored on
        /// release.
        /// </summary>
        public override void MouseReleased(MouseEventArgs e)
        {
			bFarLeftMoving = false;
			bNearLeftMoving = false;
			bFarRightMoving = false;
			bNearRightMoving = false;
			
            SaveUserLSASettings();
        }

        /// <summary>
        /// Always 0 for this line type.
        /// </summary>
        public override double CalculateReflectance()
        {            
            return 0;
        }

        /// <summary>
        /// Stores the trace collection, subscribes to active-trace changes and loads the handle
        /// offsets at once. The previous collection is unsubscribed first.
        /// </summary>
        public override CTraces Traces
        {
            set 
            {
                if (null != mTraces)
                    mTraces.ActiveTraceChanged -= new ObjectChangedEventHandler(mTraces_ActiveTraceChanged);
                // store
                mTraces = value;

                // set event(s)
                mTraces.ActiveTraceChanged += new ObjectChangedEventHandler(mTraces_ActiveTraceChanged);

                CreateLSAHandles();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (null != mTraces)
                mTraces.ActiveTraceChanged -= new ObjectChangedEventHandler(mTraces_ActiveTraceChanged);
            LSARight.Dispose();
            LSALeft.Dispose();
        }

        private void mTraces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
        {
            CreateLSAHandles();
        }

        /// <summary>
        /// Makes new offsets bound to the active trace and loads them from GetLSADefault for its
        /// pulse width, so switching traces replaces any dragged positions held in memory. With no
        /// active trace, the old offsets stay.
        /// </summary>
        private void CreateLSAHandles()
        {
            if (mTraces.ActiveTrace != null)
            {
                nFarLeftHandleX = new TraceSpan(mTraces.ActiveTrace);
                nNearLeftHandleX = new TraceSpan(mTraces.ActiveTrace);
                nFarRightHandleX = new TraceSpan(mTraces.ActiveTrace);
                nNearRightHandleX = new TraceSpan(mTraces.ActiveTrace);

                nFarLeftHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Multiple, LSAHandles.FarLeft);
                nNearLeftHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Multiple, LSAHandles.NearLeft);
                nFarRightHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Multiple, LSAHandles.FarRight);
                nNearRightHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Multiple, LSAHandles.NearRight);
            }
        }

        /// <summary>
        /// Fits the left and right lines over the handle ranges found by GetOffset, evaluates both
        /// at the first cursor's location, and returns right minus left divided by 1000. Returns
        /// NaN if either fit does not return 0.
        /// </summary>
        public override float CalculateLSALoss()
        {
            // convert points to int array
            int[] nPointData = new int[mTraces.ActiveTrace.DataPointCount];
            mTraces.ActiveTrace.GetDataPointArray().CopyTo(nPointData,0);

            float fLeftSlope = 0f;
            float fLeftYIntercept = 0f;
            float fLeftLarge = 0f;

            // The left pair is taken with cursor 0 and -1 and the right pair with cursor 1 and 1,
            // the same sides Draw puts the handles on.
            int nLineLeftPoints = GetOffset(mTraces.ActiveTrace, 0, -1, nFarLeftHandleX);
            int nLineLeftNearPoints = GetOffset(mTraces.ActiveTrace, 0, -1, nNearLeftHandleX);
            int nLineRightPoints = GetOffset(mTraces.ActiveTrace, 1, 1, nFarRightHandleX);
            int nLineRightNearPoints = GetOffset(mTraces.ActiveTrace, 1, 1, nNearRightHandleX);

            if (MathEx.LeastSquaresFit(nPointData, nLineLeftPoints, nLineLeftNearPoints, ref fLeftSlope, ref fLeftYIntercept) == 0)
                fLeftLarge = fLeftSlope * mTraces.ActiveTrace.Cursors[0].Location.Points + fLeftYIntercept;
            else
                return float.NaN;

            float fRightSlope = 0f;
            float fRightYIntercept = 0f;
            float fRightLarge = 0f;
            if (MathEx.LeastSquaresFit(nPointData, nLineRightPoints, nLineRightNearPoints, ref fRightSlope, ref fRightYIntercept) == 0)
                fRightLarge = fRightSlope * mTraces.ActiveTrace.Cursors[0].Location.Points + fRightYIntercept;
            else
                return float.NaN;

            return (fRightLarge - fLeftLarge) / 1000;
        }

        public override EventTypes LSAType
        {
            get { return EventTypes.Multiple; }
        }
	}
}
