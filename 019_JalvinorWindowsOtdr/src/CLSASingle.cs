/*
 * Fits two least-squares lines to the active trace's data, one on each side of the active cursor,
 * and draws them with marker ticks that the user can drag. Four TraceSpan fields hold each
 * handle's distance from the cursor. Draw turns these spans into screen positions and records hit
 * rectangles, MouseClicked tests those rectangles to start a drag, MouseMoved rewrites the spans
 * from the mouse position, and MouseReleased stores them per pulse width in the shared settings.
 * CalculateLSALoss and CalculateReflectance reuse the same spans to evaluate the fitted lines at
 * the cursor. The Traces property must be set before any other member is used, since every method
 * reads mTraces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using System.Windows.Forms;

namespace Jalvinor.Windows.Otdr
{
	public class CLSASingle : CLSALine
	{
		/// <summary>
		/// Drag cursors loaded from embedded .CUR resources in the constructor; LSALeft is shown
		/// for the far-left and near-right handles, LSARight for the other two.
		/// </summary>
		Cursor LSARight;
		Cursor LSALeft;

		/// <summary>
		/// Hit rectangle for the far-left handle, rewritten on every Draw whose left fit succeeds;
		/// until then it is empty, so no click can start a drag on it.
		/// </summary>
		Rectangle recFarLeft = new Rectangle();
		/// <summary>
		/// Distance from the active cursor back to the far-left handle; MouseMoved keeps it
		/// non-negative and at least as large as the near-left distance.
		/// </summary>
		private TraceSpan nFarLeftHandleX;
		Rectangle recNearLeft = new Rectangle();
		private TraceSpan nNearLeftHandleX;

		/// <summary>
		/// Right-side counterparts: these spans measure forward from the cursor, so the far-right
		/// handle lies at the cursor plus nFarRightHandleX.
		/// </summary>
		Rectangle recFarRight = new Rectangle();
		private TraceSpan nFarRightHandleX;
		Rectangle recNearRight = new Rectangle();
		private TraceSpan nNearRightHandleX;

		private CTraces mTraces;

		/// <summary>
		/// Drag flags set by MouseClicked and cleared together by MouseReleased; while one is set,
		/// MouseMoved moves that handle with the mouse even outside its rectangle.
		/// </summary>
		bool bFarLeftMoving = false;
		bool bNearLeftMoving = false;
		bool bFarRightMoving = false;
		bool bNearRightMoving = false;

		public CLSASingle()
		{
			LSARight = new Cursor(GetType(), "Resources.LSARight.CUR");
			LSALeft = new Cursor(GetType(), "Resources.LSALeft.CUR");
		}

		/// <summary>
		/// Writes the four spans, as raw millimetres, into the static settings dictionary under
		/// keys built from the active trace's pulse width, the Single mode and the handle, so
		/// traces with the same pulse width share one set of positions. Nothing is saved when there
		/// is no active trace.
		/// </summary>
		private void SaveUserLSASettings()
		{
			if (mTraces.ActiveTrace != null)
			{
				CLSALine.mSettings.LSAStates[CLSALine.CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarRight)] = nFarRightHandleX.RawMillimeters;
				CLSALine.mSettings.LSAStates[CLSALine.CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarLeft)] = nFarLeftHandleX.RawMillimeters;
				CLSALine.mSettings.LSAStates[CLSALine.CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearLeft)] = nNearLeftHandleX.RawMillimeters;
				CLSALine.mSettings.LSAStates[CLSALine.CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearRight)] = nNearRightHandleX.RawMillimeters;
			}
		}

		public override void Draw(Graphics oGraphics, Rectangle oBounds, float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, TraceDistance oLeft, TraceDistance oRight)
		{
			if (mTraces.ActiveTrace == null)
				return;

			// Trace points per screen pixel at the current zoom; every X below is (points minus
			// horizontal offset) divided by this value, plus the left edge. For example, point
			// 1100 with offset 1000 at 2 points per pixel lands 50 pixels right of oBounds.X.
			float fMilesPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersToPixel, oBounds);

			Pen aPen = new Pen(this.clrLSA, 5);

			int[] nDataArray = new int[mTraces.ActiveTrace.DataPointCount];
			mTraces.ActiveTrace.GetDataPointArray().CopyTo(nDataArray, 0);
			float fSlope = 0;
			float fincpt = 0;
			TraceDistance oFarLeft = new TraceDistance(mTraces.ActiveTrace);
			// The left fit range runs from the far-left point to the near-left point, both found
			// by subtracting the spans from the cursor location.
			oFarLeft = mTraces.ActiveTrace.Cursors.ActiveCursor.Location - nFarLeftHandleX;

			TraceDistance oNearLeft = new TraceDistance(mTraces.ActiveTrace);
			oNearLeft = mTraces.ActiveTrace.Cursors.ActiveCursor.Location - nNearLeftHandleX;
			// When the two left handles coincide, the near end is moved one point right so the fit
			// is given two distinct ends.
			if (oFarLeft.Points == oNearLeft.Points)
			{
				oNearLeft.Points += 1;
			}
			// When the fit does not return 0, nothing is drawn on the left and the left hit
			// rectangles keep their previous values.
			if (MathEx.LeastSquaresFit(nDataArray, oFarLeft.Points, oNearLeft.Points, ref fSlope, ref fincpt) == 0)
			{
				bool drawFarMarker = true;
				bool drawNearMarker = true;
				int X1 = (int)((oFarLeft.Points - oHorizOffset.Points) / fMilesPerPixel) + oBounds.X;
				int X2 = (int)((oNearLeft.Points - oHorizOffset.Points) / fMilesPerPixel) + oBounds.X;
				// Y values come from the fitted line rather than the raw data, shifted by the
				// vertical offset and scaled by dB per pixel.
				int Y1 = (int)(((fSlope * oFarLeft.Points + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;
				int Y2 = (int)(((fSlope * oNearLeft.Points + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;
				
				// Used for mouse touch over
				recFarLeft.X = X1 - HitWidth;
				// Each rectangle is 8 by 80 pixels centred on the line end, matching the 80-pixel
				// marker tick, and is set before clipping so it follows the true handle position.
				recFarLeft.Y = Y1 - nHandleHeight;
				recFarLeft.Width = 8;
				recFarLeft.Height = 80;
				// Used for mouse touch over
				recNearLeft.X = X2 - HitWidth;
				recNearLeft.Y = Y2 - nHandleHeight;
				recNearLeft.Width = 8;
				recNearLeft.Height = 80;

				// An end left of the plot is pinned to the left edge, and its Y is re-evaluated at
				// oHorizOffset.Points, the first visible point, so the line stops at the edge;
				// that end's marker is hidden.
				if (X1 < oBounds.X)
				{
					drawFarMarker = false;
					X1 = oBounds.X;
					Y1 = (int)(((fSlope * oHorizOffset.Points + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;
				}
				if (X2 < oBounds.X)
				{
					drawNearMarker = false;
					X2 = oBounds.X;
					Y2 = (int)(((fSlope * oHorizOffset.Points + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;
				}
				oGraphics.DrawLine(aPen, new Point(X1, Y1), new Point(X2, Y2));

				if (drawFarMarker)
				{
					oGraphics.DrawLine(Pens.Black, new Point(X1, Y1 - nHandleHeight), new Point(X1, Y1 + nHandleHeight));
				}
				if (drawNearMarker)
				{
					oGraphics.DrawLine(Pens.Black, new Point(X2, Y2 - nHandleHeight), new Point(X2, Y2 + nHandleHeight));
				}
			}

			// The right fit repeats the left steps with the spans added to the cursor location;
			// fSlope and fincpt are overwritten here.
			TraceDistance oFarRight = new TraceDistance(mTraces.ActiveTrace);
			oFarRight = mTraces.ActiveTrace.Cursors.ActiveCursor.Location + nFarRightHandleX;

			TraceDistance oNearRight = new TraceDistance(mTraces.ActiveTrace);
			oNearRight = mTraces.ActiveTrace.Cursors.ActiveCursor.Location + nNearRightHandleX;
			if (oFarRight.Points == oNearRight.Points)
			{
				oNearRight.Points += 1;
			}
			if (MathEx.LeastSquaresFit(nDataArray, oFarRight.Points, oNearRight.Points, ref fSlope, ref fincpt) == 0)
			{
				bool drawFarMarker = true;
				bool drawNearMarker = true;
				int X1 = (int)((oFarRight.Points - oHorizOffset.Points) / fMilesPerPixel) + oBounds.X;
				int X2 = (int)((oNearRight.Points - oHorizOffset.Points) / fMilesPerPixel) + oBounds.X;
				int Y1 = (int)(((fSlope * oFarRight.Points + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;
				int Y2 = (int)(((fSlope * oNearRight.Points + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;

				// Used for mouse touch over
				recFarRight.X = X1 - HitWidth;
				recFarRight.Y = Y1 - nHandleHeight;
				recFarRight.Width = 8;
				recFarRight.Height = 80;
				// Used for mouse touch over
				recNearRight.X = X2 - HitWidth;
				recNearRight.Y = Y2 - nHandleHeight;
				recNearRight.Width = 8;
				recNearRight.Height = 80;

				// An end past the right edge is clipped to it, with Y evaluated at the last
				// visible point: oHorizOffset.Points plus the plot width times points per pixel.
				// For example, a width of 400 at 2 points per pixel gives 800 points past the
				// offset.
				if (X1 > oBounds.X + oBounds.Width)
				{
					drawNearMarker = false;
					X1 = oBounds.X + oBounds.Width;
					int nPoints = (int)(oBounds.Width * fMilesPerPixel);
					Y1 = (int)(((fSlope * (oHorizOffset.Points + nPoints) + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;
				}
				if (X2 > oBounds.X + oBounds.Width)
				{
					drawFarMarker = false;
					X2 = oBounds.X + oBounds.Width;
					int nPoints = (int)(oBounds.Width * fMilesPerPixel);
					Y2 = (int)(((fSlope * (oHorizOffset.Points + nPoints) + fincpt) - nVertOffset) / fdBPerPixel) + oBounds.Y;
				}
				oGraphics.DrawLine(aPen, new Point(X1, Y1), new Point(X2, Y2));

				if (drawNearMarker)
				{
					oGraphics.DrawLine(Pens.Black, new Point(X1, Y1 - nHandleHeight), new Point(X1, Y1 + nHandleHeight));
				}
				if (drawFarMarker)
				{
					oGraphics.DrawLine(Pens.Black, new Point(X2, Y2 - nHandleHeight), new Point(X2, Y2 + nHandleHeight));
				}
			}
			aPen.Dispose();

		}

		public override bool MouseMoved(MouseEventArgs e, float fMetersPerPixel, Rectangle oBounds, TraceSpan oHorizOffset)
		{
			bool bReturn = false;
			float fMilesPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersPerPixel, oBounds);

			// Each hover test ignores its rectangle while a different handle is being dragged, so
			// the cursor shape stays with the dragged handle.
			if ((recFarLeft.Contains(e.Location) && !bFarRightMoving && !bNearRightMoving && !bNearLeftMoving) || bFarLeftMoving)
			{
				Cursor.Current = LSALeft;
			}
			else if ((recNearLeft.Contains(e.Location) && !bFarRightMoving && !bNearRightMoving && !bFarLeftMoving) || bNearLeftMoving)
			{
				Cursor.Current = LSARight;
			}
			else if ((recFarRight.Contains(e.Location) && !bNearRightMoving && !bNearLeftMoving && !bFarLeftMoving) || bFarRightMoving)
			{
				Cursor.Current = LSARight;
			}
			else if ((recNearRight.Contains(e.Location) && !bFarRightMoving && !bNearLeftMoving && !bFarLeftMoving) || bNearRightMoving)
			{
				Cursor.Current = LSALeft;
			}
			// Converts mouse X to a trace point: with oBounds.X at 50, e.X at 150, 2 points per
			// pixel and an offset of 1000, this gives 1000 + 100 * 2 = 1200.
			int nMouseHorizPos = (int)((e.X - oBounds.X) * fMilesPerPixel) + oHorizOffset.Points;
			int nCursorPos = mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points;
			// A left span is the cursor point minus the mouse point, clamped to 0 when the mouse
			// is right of the cursor; with the cursor at 1300 and the mouse at 1200 the span
			// becomes 100. The else-if means the far handle wins when one click set both left
			// flags on overlapping rectangles.
			if (bFarLeftMoving)
			{
				if (nMouseHorizPos > nCursorPos)
				{
					nFarLeftHandleX.Points = 0;
				}
				else
				{
					nFarLeftHandleX.Points = nCursorPos - nMouseHorizPos;
				}
				bReturn = true;
			}
			else if (bNearLeftMoving)
			{
				if (nMouseHorizPos > nCursorPos)
				{
					nNearLeftHandleX.Points = 0;
				}
				else
				{
					nNearLeftHandleX.Points = nCursorPos - nMouseHorizPos;
				}
				bReturn = true;
			}
			// Right spans mirror this, using the mouse point minus the cursor point and clamping
			// to 0 when the mouse is left of the cursor.
			if (bFarRightMoving)
			{
				if (nCursorPos > nMouseHorizPos)
				{
					nFarRightHandleX.Points = 0;
				}
				else
				{
					nFarRightHandleX.Points = nMouseHorizPos - nCursorPos;
				}
				bReturn = true;
			}
			else if (bNearRightMoving)
			{
				if (nCursorPos > nMouseHorizPos)
				{
					nNearRightHandleX.Points = 0;
				}
				else
				{
					nNearRightHandleX.Points = nMouseHorizPos - nCursorPos;
				}
				bReturn = true;
			}
			// Keep inner Left Moving Handle from running into Far Left Moving Handle
			if (nNearLeftHandleX.Points > nFarLeftHandleX.Points)
			{
				nNearLeftHandleX.Points = nFarLeftHandleX.Points;
			}
			// Keep inner Right Moving Handle from running into Far Right Moving Handle
			if (nNearRightHandleX.Points > nFarRightHandleX.Points)
			{
				nNearRightHandleX.Points = nFarRightHandleX.Points;
			}
			return bReturn;
		}

		/// <summary>
		/// Starts a drag on every handle whose hit rectangle contains the click; flags that are
		/// already set stay set. Returns true if any drag is active.
		/// </summary>
		public override bool MouseClicked(MouseEventArgs e)
		{
			if (recFarLeft.Contains(e.Location))
				bFarLeftMoving = true;
			if (recNearLeft.Contains(e.Location))
				bNearLeftMoving = true;
			if (recFarRight.Contains(e.Location))
				bFarRightMoving = true;
			if (recNearRight.Contains(e.Location))
				bNearRightMoving = true;

			return bFarLeftMoving | bNearLeftMoving | bFarRightMoving | bNearRightMoving;
		}

		/// <summary>
		/// Ends all drags and saves the current spans, even when no drag was in progress.
		/// </summary>
		public override void MouseReleased(MouseEventArgs e)
		{
			bFarLeftMoving = false;
			bNearLeftMoving = false;
			bFarRightMoving = false;
			bNearRightMoving = false;
			this.SaveUserLSASettings();
		}

		/// <summary>
		/// Evaluates both fitted lines at the cursor point and returns their difference divided by
		/// 1000. For example, a left line giving 20000 and a right line giving 20500 yield (20500 -
		/// 20000) / 1000 = 0.5. Returns NaN as soon as either fit does not return 0.
		/// </summary>
		public override float CalculateLSALoss()
		{
			int[] dataArray = new int[mTraces.ActiveTrace.DataPointCount];
			mTraces.ActiveTrace.GetDataPointArray().CopyTo(dataArray, 0);
			float slope = 0;
			float incpt = 0;

			// Fit ranges come from GetOffset with each span; the third argument is -1 for the left
			// handles and 1 for the right ones.
			int FarLeftOffset = GetOffset(mTraces.ActiveTrace, -1, -1, nFarLeftHandleX);
			int NearLeftOffset = GetOffset(mTraces.ActiveTrace, -1, -1, nNearLeftHandleX);
			int FarRightOffset = GetOffset(mTraces.ActiveTrace, -1, 1, nFarRightHandleX);
			int NearRightOffset = GetOffset(mTraces.ActiveTrace, -1, 1, nNearRightHandleX);

			float Y1 = 0;
			float Y2 = 0;

			// slope and incpt are reused, so the right fit overwrites the left values after Y1 has
			// been taken.
			if (MathEx.LeastSquaresFit(dataArray, FarLeftOffset, NearLeftOffset, ref slope, ref incpt) == 0)
			{
				Y1 = slope * mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + incpt;
			}
			else
			{
				return float.NaN;
			}

			if (MathEx.LeastSquaresFit(dataArray, FarRightOffset, NearRightOffset, ref slope, ref incpt) == 0)
			{
				Y2 = slope * mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + incpt;
			}
			else
			{
				return float.NaN;
			}
			return (-1.0f * (Y1 - Y2)) / 1000; // Convert to dB
		}

		/// <summary>
		/// Uses the left line's value at the cursor, divided by 1000, as the reference level. It
		/// passes this level, the cursor location, the far-right offset as the end point, and the
		/// trace's backscatter coefficient, pulse width and range to AutoEvents.GetReflectance.
		/// Returns 0, not NaN, when the left fit does not return 0; no right fit is computed here.
		/// </summary>
		public override double CalculateReflectance()
		{
			int[] dataArray = new int[mTraces.ActiveTrace.DataPointCount];
			mTraces.ActiveTrace.GetDataPointArray().CopyTo(dataArray, 0);
			float slope = 0;
			float incpt = 0;

			int FarLeftOffset = GetOffset(mTraces.ActiveTrace, -1, -1, nFarLeftHandleX);
			int NearLeftOffset = GetOffset(mTraces.ActiveTrace, -1, -1, nNearLeftHandleX);
			int FarRightOffset = GetOffset(mTraces.ActiveTrace, -1, 1, nFarRightHandleX);
			int NearRightOffset = GetOffset(mTraces.ActiveTrace, -1, 1, nNearRightHandleX);

			if (MathEx.LeastSquaresFit(dataArray, FarLeftOffset, NearLeftOffset, ref slope, ref incpt) != 0)
			{
				return 0;
			}
			double dBTop = (slope * mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + incpt) / 1000.0f;
			TraceDistance oStart = mTraces.ActiveTrace.Cursors.ActiveCursor.Location;
			TraceDistance oEnd = new TraceDistance(mTraces.ActiveTrace);
			oEnd.Points = FarRightOffset;
			TraceSpan oUnAvgedRange = mTraces.ActiveTrace.Range;
			return AutoEvents.GetReflectance(dataArray, oStart, oEnd, dBTop, mTraces.ActiveTrace.BackscatterCoef, mTraces.ActiveTrace.PulseWidth, oUnAvgedRange);

		}

		/// <summary>
		/// Setting the collection rebuilds the handles from saved defaults and subscribes to
		/// ActiveTraceChanged, so the handles are rebuilt whenever the active trace changes; the
		/// previous collection is unsubscribed first.
		/// </summary>
		public override CTraces Traces { set { if (null != mTraces) mTraces.ActiveTraceChanged -= new ObjectChangedEventHandler(mTraces_ActiveTraceChanged); mTraces = value; CreateLSAHandles(); mTraces.ActiveTraceChanged += new ObjectChangedEventHandler(mTraces_ActiveTraceChanged); } }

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
		/// Replaces all four spans with new ones bound to the active trace and loads their raw
		/// millimetre values from GetLSADefault for that trace's pulse width. With no active trace
		/// the old spans are kept, and they are null before the first trace.
		/// </summary>
		private void CreateLSAHandles()
		{
			if (mTraces.ActiveTrace != null)
			{
				nFarLeftHandleX = new TraceSpan(mTraces.ActiveTrace);
				nNearLeftHandleX = new TraceSpan(mTraces.ActiveTrace);
				nFarRightHandleX = new TraceSpan(mTraces.ActiveTrace);
				nNearRightHandleX = new TraceSpan(mTraces.ActiveTrace);

				nFarLeftHandleX.RawMillimeters = (GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarLeft));
				nNearLeftHandleX.RawMillimeters = (GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearLeft));
				nFarRightHandleX.RawMillimeters = (GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarRight));
				nNearRightHandleX.RawMillimeters = (GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearRight));
			}
		}

		/// <summary>
		/// What kind of LSA is this type?
		/// </summary>
		public override EventTypes LSAType { get { return EventTypes.Single; } }

		/// <summary>
		/// Set's the initial LSA Area offsets based on where the cursor is located when created,
		/// the pulse width of the trace. and any saved defaults.
		/// </summary>
		/// <param name="cTrace">The trace the LSA is being placed on</param>
		/// <param name="nEventIndex">the index of the Event associated with this LSA</param>
		internal override void SetOffsets(CTrace cTrace, int nEventIndex)
		{
			// Turns the event's first four markers into spans around the active cursor: markers 0
			// and 1 before the cursor give the far-left and near-left spans, and markers 2 and 3
			// after it give the near-right and far-right spans. The event needs at least four
			// markers, and the spans must already exist.
			CEvent evt = cTrace.Events[nEventIndex];
			nFarLeftHandleX.Time = cTrace.Cursors.ActiveCursor.Location.Time - evt.Markers[0].Location.Time;
			nNearLeftHandleX.Time = cTrace.Cursors.ActiveCursor.Location.Time - evt.Markers[1].Location.Time;
			nNearRightHandleX.Time = evt.Markers[2].Location.Time - cTrace.Cursors.ActiveCursor.Location.Time;
			nFarRightHandleX.Time = evt.Markers[3].Location.Time - cTrace.Cursors.ActiveCursor.Location.Time;
		}

	}
}
