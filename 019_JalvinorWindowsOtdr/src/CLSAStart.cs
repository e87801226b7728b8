/*
 * Start-event fit line: the mirror of CLSAEnd. Both handles lie right of cursor 0 (A) and mark
 * the fitted stretch, which is extrapolated back to the cursor. Spans are raw-millimetre
 * distances measured rightward from the cursor, kept under LSAModes.Start in the shared table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF;

namespace Jalvinor.Windows.Otdr
{
	/// <summary>
	/// Start-event tool: both handles lie right of cursor 0; the fitted stretch is extrapolated
	/// back to the cursor.
	/// </summary>
	public class CLSAStart : CLSALine
	{
		#region Private Members
		/// <summary>
		/// Draws and edits the start-event fit line on the active trace. Two handles, held as spans
		/// to the right of cursor 0, bound a least-squares fit of the samples, and that line's
		/// level at the cursor gives the loss or feeds the reflectance. Draw fills the hit
		/// rectangles that MouseClicked tests to start a drag; MouseMoved turns the pointer
		/// position into new spans, and MouseReleased saves them. Setting Traces, or a change of
		/// active trace, rebuilds the spans, so Traces must be set before any drawing or mouse
		/// call.
		/// </summary>
		private System.Windows.Forms.Cursor LSARight;
		private System.Windows.Forms.Cursor LSALeft;
		/// <summary>
		/// Spans from cursor 0 rather than absolute distances, so both handles move with the
		/// cursor; MouseMoved keeps the near span no larger than the far one.
		/// </summary>
		private TraceSpan nFarRightHandleX;
		private TraceSpan nNearRightHandleX;
		/// <summary>
		/// Set by MouseClicked and cleared by MouseReleased; while one is set, MouseMoved steers
		/// that handle even after the pointer leaves its rectangle.
		/// </summary>
		private bool bFarRightMoving = false;
		private bool bNearRightMoving = false;
		private CTraces mTraces;
		/// <summary>
		/// Recomputed on each successful Draw; until then they are empty and no click can hit them.
		/// </summary>
		private Rectangle recFarRight = new Rectangle();
		private Rectangle recNearRight = new Rectangle();
		#endregion

		#region Constructors
		public CLSAStart()
		{
			LSARight = new System.Windows.Forms.Cursor(this.GetType(), "Resources.LSARight.CUR");
			LSALeft = new System.Windows.Forms.Cursor(this.GetType(), "Resources.LSALeft.CUR");
		}
		#endregion

		#region Private Methods
		private void SaveUserLSASettings()
		{
			if (null != this.mTraces.ActiveTrace)
			{
				// The key is built from pulse width, the Start mode and the handle, the same three
				// parts CreateLSAHandles passes to GetLSADefault.
				string strKey = CreateDictKey(this.mTraces.ActiveTrace.PulseWidth, LSAModes.Start, LSAHandles.NearRight);
				mSettings.LSAStates[strKey] = nNearRightHandleX.RawMillimeters;
				strKey = CreateDictKey(this.mTraces.ActiveTrace.PulseWidth, LSAModes.Start, LSAHandles.FarRight);
				mSettings.LSAStates[strKey] = nFarRightHandleX.RawMillimeters;
			}
		}

		/// <summary>Fits the stretch between the two handles; false when the fit fails</summary>
		private bool Fit(int[] nSample, ref float nSlope, ref float nIntercept)
		{
			// The caller's buffer is filled here, so CalculateReflectance can reuse the same
			// samples after the fit.
			this.mTraces.ActiveTrace.GetDataPointArray().CopyTo(nSample, 0);
			int i = this.GetOffset(this.mTraces.ActiveTrace, 0, 1, nNearRightHandleX);
			int j = this.GetOffset(this.mTraces.ActiveTrace, 0, 1, nFarRightHandleX);
			// LeastSquaresFit reports success with 0.
			return MathEx.LeastSquaresFit(nSample, i, j, ref nSlope, ref nIntercept) == 0;
		}
		#endregion

		#region Public Methods
		public override void Draw(Graphics oGraphics, Rectangle oBounds, float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, TraceDistance oLeft, TraceDistance oRight)
		{
			float fPointsPerPixel = ((CDrawnTrace)this.mTraces.ActiveTrace).PointsPerPixel(fMetersToPixel, oBounds);

			Pen oLSAPen = new Pen(clrLSA, 5);

			int[] nSample = new int[this.mTraces.ActiveTrace.DataPointCount];
			this.mTraces.ActiveTrace.GetDataPointArray().CopyTo(nSample, 0);
			float nSlope = 0; float nIntercept = 0;

			// Absolute handle positions are cursor 0 plus each span; with cursor 0 at 1200 points
			// and spans of 50 and 400, the fit covers points 1250 to 1600.
			TraceDistance oHandleXLeft = mTraces.ActiveTrace.Cursors[0].Location + nNearRightHandleX;
			TraceDistance oHandleXRight = mTraces.ActiveTrace.Cursors[0].Location + nFarRightHandleX;
			//prevents div/0 at drawing
			if (oHandleXLeft.Points == oHandleXRight.Points)
				oHandleXRight.Points += 1;

			if (MathEx.LeastSquaresFit(nSample, oHandleXLeft.Points, oHandleXRight.Points, ref nSlope, ref nIntercept) == 0)
			{
				bool bDrawRight = true;
				bool bDrawLeft = true;

				// Points to pixels: with a horizontal offset of 1000, 4 points per pixel and
				// bounds.X 10, a handle at 1200 points lands at (200 / 4) + 10 = 60.
				int leftX = (int)((oHandleXLeft.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
				int rightX = (int)((oHandleXRight.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
				// Y is the fitted line's value at the handle, less the vertical offset, divided by
				// dB per pixel.
				int leftY = (int)((nSlope * oHandleXLeft.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
				int rightY = (int)((nSlope * oHandleXRight.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
				// The rectangles are centred on the true handle ends and set before clipping, so
				// they still follow a handle that lies past the edge.
				recNearRight.X = leftX - HitWidth; recNearRight.Y = leftY - nHandleHeight;
				recNearRight.Width = 2 * HitWidth; recNearRight.Height = 2 * nHandleHeight;
				recFarRight.X = rightX - HitWidth; recFarRight.Y = rightY - nHandleHeight;
				recFarRight.Width = 2 * HitWidth; recFarRight.Height = 2 * nHandleHeight;
				if (rightX > oBounds.Right)			//clip line if either X is outside the bounds
				{
					bDrawRight = false;
					rightX = oBounds.Right;
					// The clipped end takes the line's value at oRight, the distance at the right
					// edge, and its handle tick is not drawn.
					rightY = (int)((nSlope * oRight.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
				}
				// When both ends lie past the edge, both collapse onto the right edge and the
				// drawn line shrinks to a point with no ticks.
				if (leftX > oBounds.Right)
				{
					bDrawLeft = false;
					leftX = oBounds.Right;
					leftY = (int)((nSlope * oRight.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
				}
				oGraphics.DrawLine(oLSAPen, new Point(leftX, leftY), new Point(rightX, rightY));

				if (bDrawLeft)
					oGraphics.DrawLine(System.Drawing.Pens.Black, new Point(leftX, leftY - nHandleHeight),
						new Point(leftX, leftY + nHandleHeight));
				if (bDrawRight)
					oGraphics.DrawLine(System.Drawing.Pens.Black, new Point(rightX, rightY - nHandleHeight),
						new Point(rightX, rightY + nHandleHeight));
			}
			oLSAPen.Dispose();
		}

		/// <summary>
		/// The fitted line's level at cursor 0, in dB
		/// </summary>
		public override float CalculateLSALoss()
		{
			float nSlope = 0; float nIntercept = 0;
			int[] nSample = new int[this.mTraces.ActiveTrace.DataPointCount];
			// A failed fit gives NaN here, while CalculateReflectance gives 0.
			if (!Fit(nSample, ref nSlope, ref nIntercept))
				return float.NaN;
			float fLoss = (nSlope * this.mTraces.ActiveTrace.Cursors[0].Location.Points) + nIntercept;
			// The line's value is divided by 1000 to give dB; a value of 3500 at the cursor gives
			// 3.5.
			return (1.0f * fLoss) / (1000.0f);
		}

		public override bool MouseMoved(MouseEventArgs e, float fMetersPerPixel, Rectangle oBounds, TraceSpan oHorizOffset)
		{
			bool bRet = false;
			float nPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersPerPixel, oBounds);
			int nCursorPoints = this.mTraces.ActiveTrace.Cursors[0].Location.Points;
			// Mouse X in trace points: e.X 110, bounds.X 10, 4 points per pixel and offset 1000
			// give 1400; with cursor 0 at 1200 the dragged span becomes 200, and any position left
			// of the cursor gives 0.
			int nMouseXPoints = (int)((e.X - oBounds.X) * nPointsPerPixel) + oHorizOffset.Points;
			// A dragged handle keeps its cursor shape; testing the other flag stops the shape from
			// switching when the pointer crosses the second handle.
			if ((recFarRight.Contains(e.Location) && !bNearRightMoving) || bFarRightMoving)
				System.Windows.Forms.Cursor.Current = LSARight;
			else if ((recNearRight.Contains(e.Location) && !bFarRightMoving) || bNearRightMoving)
				System.Windows.Forms.Cursor.Current = LSALeft;

			// If both flags are set by a click on overlapping rectangles, only the far handle
			// moves, and the clamp below, which runs on every move, pulls the near one along.
			if (bFarRightMoving)
			{
				nFarRightHandleX.Points = nMouseXPoints < nCursorPoints ? 0 : nMouseXPoints - nCursorPoints;
				bRet = true;
			}
			else if (bNearRightMoving)
			{
				nNearRightHandleX.Points = nMouseXPoints < nCursorPoints ? 0 : nMouseXPoints - nCursorPoints;
				bRet = true;
			}
			//Prevents the Near Right Handle from growing larger than the Far Right handle
			if (nNearRightHandleX.Points > nFarRightHandleX.Points)
				nNearRightHandleX.Points = nFarRightHandleX.Points;
			// True only while a handle is being dragged, so the caller knows to redraw.
			return bRet;
		}

		public override bool MouseClicked(MouseEventArgs e)
		{
			// Both tests run, so a click where the rectangles overlap starts both drags.
			if (recFarRight.Contains(e.Location))
				bFarRightMoving = true;
			if (recNearRight.Contains(e.Location))
				bNearRightMoving = true;
			return bFarRightMoving || bNearRightMoving;
		}

		public override void MouseReleased(MouseEventArgs e)
		{
			bFarRightMoving = false; bNearRightMoving = false;
			// The spans are saved on every release, even when nothing was dragged.
			SaveUserLSASettings();
		}

		public override double CalculateReflectance()
		{
			float nSlope = 0, nIntercept = 0;
			int[] nSample = new int[this.mTraces.ActiveTrace.DataPointCount];
			// Same fit as CalculateLSALoss; afterwards nSample holds the trace samples that
			// GetReflectance reads.
			if (!Fit(nSample, ref nSlope, ref nIntercept)) return 0;
			double LSA = (nSlope * mTraces.ActiveTrace.Cursors[0].Location.Points) + nIntercept;
			LSA /= 1000;

			TraceDistance oStart = this.mTraces.ActiveTrace.Cursors[0].Location;
			TraceSpan oPW = new TraceSpan(this.mTraces.ActiveTrace);
			// The reflectance window runs from cursor 0 to five pulse widths later, set through
			// the span's Time.
			oPW.Time = this.mTraces.ActiveTrace.PulseWidth * 5;
			TraceDistance oEnd = this.mTraces.ActiveTrace.Cursors[0].Location + oPW;

			TraceSpan oRange = this.mTraces.ActiveTrace.Range;
			return AutoEvents.GetReflectance(nSample, oStart, oEnd, LSA, this.mTraces.ActiveTrace.BackscatterCoef, this.mTraces.ActiveTrace.PulseWidth, oRange);
		}
		#endregion

		#region Properties
		public override CTraces Traces
		{
			set
			{
				// Unsubscribing from the previous collection first keeps the handler attached to
				// only one collection.
				if (null != mTraces)
					mTraces.ActiveTraceChanged -= new ObjectChangedEventHandler(mTraces_ActiveTraceChanged);
				mTraces = value;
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
			// The spans are rebuilt in the new trace's scale from the values GetLSADefault gives
			// for its pulse width.
			CreateLSAHandles();
		}

		private void CreateLSAHandles()
		{
			// Without an active trace the previous spans are kept.
			if (null != mTraces.ActiveTrace)
			{
				nFarRightHandleX = new TraceSpan(this.mTraces.ActiveTrace);
				nNearRightHandleX = new TraceSpan(this.mTraces.ActiveTrace);
				nFarRightHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Start, LSAHandles.FarRight);
				nNearRightHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Start, LSAHandles.NearRight);
			}
		}

		public override EventTypes LSAType
		{
			get { return EventTypes.Start; }
		}
		#endregion
	}
}
