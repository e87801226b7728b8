/*
 * Lets the user place two least-squares line fits, one on each side of the active cursor of the
 * active trace, and derives a loss and a reflectance from them. Four handle offsets, kept relative
 * to the cursor, mark out a left fit range and a right fit range. Draw fits and paints each line
 * and records hit rectangles at its ends. MouseClicked uses those rectangles to arm handles,
 * MouseMoved drags and clamps them, and MouseReleased ends the drag and stores the offsets per
 * pulse width. The Traces setter has to run before the other members, since it sets mTraces,
 * builds the handles and rebuilds them whenever the active trace changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Windows.Otdr
{
  public class CLSASingle : CLSALine
  {
		#region Private Variables
		/// <summary>
		/// Mouse pointers that MouseMoved shows while a handle is hovered or dragged.
		/// </summary>
		Cursor LSARight;
		Cursor LSALeft;
		
		/// <summary>
		/// Handle offsets from the active cursor location. MouseMoved keeps the left pair at or
		/// below zero and the right pair at or above zero, with each near handle between its far
		/// handle and the cursor.
		/// </summary>
		TraceSpan nFarLeftHandleX;
		TraceSpan nNearLeftHandleX;
		TraceSpan nFarRightHandleX;
		TraceSpan nNearRightHandleX;
			
		CTraces mTraces;
		
    /// <summary>
    /// Hit areas of 8 by 80 pixels centred on each fitted line end. Draw refreshes them and the
    /// mouse handlers test them; they keep their last values when a fit fails.
    /// </summary>
    Rectangle recFarLeft = new Rectangle();
    Rectangle recNearLeft = new Rectangle();
    Rectangle recFarRight = new Rectangle();
    Rectangle recNearRight = new Rectangle();
    
		/// <summary>
		/// Set by MouseClicked for each handle under the pointer and cleared together by
		/// MouseReleased; while a flag is set, MouseMoved drags that handle.
		/// </summary>
		bool bFarLeftMoving;
		bool bNearLeftMoving;
		bool bFarRightMoving;
		bool bNearRightMoving;
		#endregion

		#region Construction
		public CLSASingle():base()
		{
			// The resource names are resolved against this type's assembly and namespace.
			LSARight = new System.Windows.Forms.Cursor(this.GetType(),"Resources.LSARight.CUR");
			LSALeft = new System.Windows.Forms.Cursor(this.GetType(),"Resources.LSALeft.CUR");
		}
    #endregion

    #region LSA Save Methods
    /// <summary>
    /// Stores each handle offset in mSettings.LSAStates under a key built from the active trace's
    /// pulse width, the Single mode and the handle; nothing is stored when there is no active
    /// trace.
    /// </summary>
    void SaveUserLSASettings()
    {
      if(this.mTraces.ActiveTrace != null)
      {
        mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarRight)] = nFarRightHandleX.RawMillimeters;
        mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarLeft)] = nFarLeftHandleX.RawMillimeters;
        mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearLeft)] = nNearLeftHandleX.RawMillimeters;
        mSettings.LSAStates[CreateDictKey(mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearRight)] = nNearRightHandleX.RawMillimeters;
      }
    }
    #endregion

		#region CLSALine Members
		/// <summary>
		/// Paints nothing when there is no active trace. Otherwise it draws the left and right
		/// fitted lines in clrLSA with a 5-pixel pen, plus a black 80-pixel vertical marker at each
		/// line end that lies inside oBounds.
		/// </summary>
		public override void Draw(Graphics oGraphics, Rectangle oBounds, float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, TraceDistance oLeft, TraceDistance oRight)
		{
      if (this.mTraces.ActiveTrace != null)
      {
        // Data points per pixel, used to turn point indices into x pixels.
        float fPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersToPixel, oBounds);
        
				Pen oPen = new Pen(clrLSA, 5.0f);
				try
				{
				
				int[] PointArray = new int[mTraces.ActiveTrace.DataPointCount];
				mTraces.ActiveTrace.GetDataPointArray().CopyTo(PointArray, 0);
				
				float fSlope = 0.0f;
				float fYIntercept = 0.0f;
				TraceDistance oDist = new TraceDistance(mTraces.ActiveTrace);

				oDist.RawMillimeters = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.RawMillimeters + nFarLeftHandleX.RawMillimeters;
				TraceDistance oDist2 = new TraceDistance(mTraces.ActiveTrace);

				oDist2.RawMillimeters = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.RawMillimeters + nNearLeftHandleX.RawMillimeters;

				// A fit needs two distinct indices, so equal far and near positions are widened by
				// one point.
				if(oDist.Points == oDist2.Points)
					oDist2.Points +=1;
				
				// Only a fit that returns zero is drawn; any other result skips this side and
				// leaves its hit rectangles unchanged.
				if(MathEx.LeastSquaresFit(PointArray, oDist.Points, oDist2.Points, ref fSlope, ref fYIntercept) == 0)
				{
					bool bDrawVertical1=true;
					bool bDrawVertical2=true;
					
          // Converts a point index to a pixel: index 650, horizontal offset 400 and 2.5 points per
          // pixel give x = 100 + oBounds.X. For y, the fitted line is evaluated at the index,
          // nVertOffset is subtracted and the result is scaled by fdBPerPixel.
          int x1 = ((int)((oDist.Points - oHorizOffset.Points) / fPointsPerPixel)) + oBounds.X;
          int x2 = ((int)((oDist2.Points - oHorizOffset.Points) / fPointsPerPixel)) + oBounds.X;
          int y1 = ((int)((fSlope * oDist.Points + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;
          int y2 = ((int)((fSlope * oDist2.Points + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;

          // The hit rectangles use the unclamped ends, so a handle scrolled past the left edge
          // sits outside the drawing area.
          recFarLeft.X = x1 - 4;
          recFarLeft.Y = y1 - 40;
          recFarLeft.Width = 8;
          recFarLeft.Height = 80;

          recNearLeft.X = x2 - 4;
          recNearLeft.Y = y2 - 40;
          recNearLeft.Width = 8;
          recNearLeft.Height = 80;
          
          // An end left of the plot is pulled to the left edge, and its y is re-evaluated at
          // oHorizOffset.Points, the index shown at that edge. bDrawVertical2 governs the x1
          // marker and bDrawVertical1 the x2 marker, so a clipped end gets no marker.
          if (x1 < oBounds.X)
					{
						bDrawVertical2=false;
            x1 = oBounds.X;
            y1 = ((int)((fSlope * oHorizOffset.Points + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;
					}
          if (x2 < oBounds.X)
					{
						bDrawVertical1=false;
            x2 = oBounds.X;
            y2 = ((int)((fSlope * oHorizOffset.Points + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;
          }
          oGraphics.DrawLine(oPen, new Point(x1, y1), new Point(x2, y2));
          if (bDrawVertical2)
						oGraphics.DrawLine(Pens.Black, new Point(x1, y1 - 40), new Point(x1, y1 + 40));
					if(bDrawVertical1)
            oGraphics.DrawLine(Pens.Black, new Point(x2, y2 - 40), new Point(x2, y2 + 40));
				}
				
				// The right side repeats the same steps with the far-right and near-right offsets,
				// clipping against the right edge instead.
				oDist = new TraceDistance(mTraces.ActiveTrace);
				oDist.RawMillimeters = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.RawMillimeters + nFarRightHandleX.RawMillimeters;

				oDist2 = new TraceDistance(mTraces.ActiveTrace);
				oDist2.RawMillimeters = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.RawMillimeters + nNearRightHandleX.RawMillimeters;
				if(oDist.Points == oDist2.Points)
					oDist2.Points +=1;
				if(MathEx.LeastSquaresFit(PointArray, oDist.Points, oDist2.Points, ref fSlope, ref fYIntercept) == 0)
				{
					bool bDrawVertical1=true;
					bool bDrawVertical2=true;
          int x1 = ((int)((oDist.Points - oHorizOffset.Points) / fPointsPerPixel)) + oBounds.X;
          int x2 = ((int)((oDist2.Points - oHorizOffset.Points) / fPointsPerPixel)) + oBounds.X;
          int y1 = ((int)((fSlope * oDist.Points + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;
          int y2 = ((int)((fSlope * oDist2.Points + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;

          recFarRight.X = x1 - 4;
          recFarRight.Y = y1 - 40;
          recFarRight.Width = 8;
          recFarRight.Height = 80;

          recNearRight.X = x2 - 4;
          recNearRight.Y = y2 - 40;
          recNearRight.Width = 8;
          recNearRight.Height = 80;
          
					if(x1 > oBounds.X + oBounds.Width )
					{
						bDrawVertical2=false;
            x1 = (int)(oBounds.X + oBounds.Width);
            // The index at the right edge lies oBounds.Width pixels times points per pixel past
            // the horizontal offset; for example, 400 px at 2.5 points per pixel is 1000 points.
            int nTempPoints = (int)(oBounds.Width * fPointsPerPixel); 
            y1 = ((int)((fSlope * (oHorizOffset.Points + nTempPoints) + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;
					}
          if(x2 > oBounds.X + oBounds.Width )
					{
						bDrawVertical1=false;
            x2 = (int)(oBounds.X + oBounds.Width);
            int nTempPoints = (int)(oBounds.Width * fPointsPerPixel);            
            y2 = ((int)((fSlope * (oHorizOffset.Points + nTempPoints) + fYIntercept - nVertOffset) / fdBPerPixel)) + oBounds.Y;
					}
          oGraphics.DrawLine(oPen, new Point(x1, y1), new Point(x2, y2));
          if (bDrawVertical2)
						oGraphics.DrawLine(Pens.Black, new Point(x1, y1 - 40), new Point(x1, y1 + 40));
          if (bDrawVertical1)
						oGraphics.DrawLine(Pens.Black, new Point(x2, y2 - 40), new Point(x2, y2 + 40));
				}
				}
				finally
				{
					oPen.Dispose();
				}
      }
		}


		/// <summary>
		/// Sets the pointer for the hovered or dragged handle, moves each dragged handle to the
		/// pointer, clamps all four offsets, and returns true when a handle moved so the caller can
		/// repaint.
		/// </summary>
		public override bool MouseMoved(MouseEventArgs e, float fMetersPerPixel, Rectangle oBounds, TraceSpan oHorizOffset)
		{
			bool bRedraw = false;
			
			float fPointsPerPixel = ((CDrawnTrace)this.mTraces.ActiveTrace).PointsPerPixel(fMetersPerPixel, oBounds);

			int nCursorPoints = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points;			
			
			// Converts the pointer x to a data index, the inverse of Draw: e.X 110, oBounds.X 10,
			// 2.5 points per pixel and offset 400 give 650.
			int nNewPosition = ((int)((e.X - oBounds.X) * fPointsPerPixel)) + oHorizOffset.Points;
			// Hovering over a rectangle changes the pointer only when no other handle is being
			// dragged, so dragging one handle across another keeps the dragged handle's pointer.
			if((recFarLeft.Contains(e.Location) && !bFarRightMoving && !bNearRightMoving && !bNearLeftMoving) || bFarLeftMoving)
			{
        System.Windows.Forms.Cursor.Current = this.LSALeft;
			}
      else if ((recNearLeft.Contains(e.Location) && !bFarRightMoving && !bNearRightMoving  && !bFarLeftMoving) || bNearLeftMoving)
      {
        System.Windows.Forms.Cursor.Current = this.LSARight;
      }
      else if( (recFarRight.Contains(e.Location)  && !bNearRightMoving && !bNearLeftMoving && !bFarLeftMoving) || bFarRightMoving)
      {
        System.Windows.Forms.Cursor.Current = this.LSARight;
      }
      else if( (recNearRight.Contains(e.Location) && !bFarRightMoving && !bNearLeftMoving && !bFarLeftMoving) || bNearRightMoving)
      {
        System.Windows.Forms.Cursor.Current = this.LSALeft;
      }


			// Offsets are stored relative to the cursor: with the cursor at 700 and the pointer at
			// 650, a dragged far-left handle becomes -50. If both handles on one side are armed,
			// only the far one follows the pointer.
			if(bFarLeftMoving)
			{
				nFarLeftHandleX.Points = nNewPosition - nCursorPoints;
				bRedraw= true;
			}
			else if(bNearLeftMoving)
			{
				nNearLeftHandleX.Points = nNewPosition - nCursorPoints;
				bRedraw= true;
			}
			if(bFarRightMoving)
			{
				nFarRightHandleX.Points = nNewPosition - nCursorPoints;
				bRedraw= true;
			}
			else if(bNearRightMoving)
			{
				nNearRightHandleX.Points = nNewPosition - nCursorPoints;
				bRedraw= true;
			}
			
				
			// The sign clamps run before the ordering clamps, so a near handle is limited by its
			// already clamped far handle. For example, with far-left at -50, a near-left dragged
			// to -80 ends at -50.
			if(nFarLeftHandleX.Points > 0)
				nFarLeftHandleX.Points = 0;
			if(nFarRightHandleX.Points < 0)
				nFarRightHandleX.Points = 0;
			if(nNearRightHandleX.Points < 0)
				nNearRightHandleX.Points = 0;
			if(nNearLeftHandleX.Points > 0)
				nNearLeftHandleX.Points = 0;
			if(nNearLeftHandleX.Points < nFarLeftHandleX.Points)
				nNearLeftHandleX.Points = nFarLeftHandleX.Points;
			if(nNearRightHandleX.Points > nFarRightHandleX.Points)
				nNearRightHandleX.Points = nFarRightHandleX.Points;
				

			return bRedraw;
		}

		/// <summary>
		/// Arms every handle whose rectangle contains the click, so overlapping rectangles can arm
		/// several; returns true if any handle is armed.
		/// </summary>
		public override bool MouseClicked(MouseEventArgs e)
		{
      if (recFarLeft.Contains(e.Location))
      {
        bFarLeftMoving = true;
      }
      if (recNearLeft.Contains(e.Location))
      {
        bNearLeftMoving = true;
      }
      if (recFarRight.Contains(e.Location))
      {
        bFarRightMoving = true;
      }
      if (recNearRight.Contains(e.Location))
      {
        bNearRightMoving = true;
      }
      return bFarLeftMoving || bNearLeftMoving || bFarRightMoving || bNearRightMoving;
    }

		/// <summary>
		/// Ends any drag and saves the offsets, even when nothing was dragged.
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
		/// Fits the left and right ranges, evaluates both lines at the cursor index, and returns
		/// the right value minus the left value divided by 1000. For example, left 12000 and right
		/// 11500 give -0.5. Returns NaN if either fit fails.
		/// </summary>
		public override float CalculateLSALoss()
		{
			int[] PointArray = new Int32[mTraces.ActiveTrace.DataPointCount];
			mTraces.ActiveTrace.GetDataPointArray().CopyTo(PointArray, 0);
			
			float d = 0.0f;
			float e = 0.0f;
			
			// Absolute data indices: the cursor index plus each stored offset.
			int nFarLeft = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + this.nFarLeftHandleX.Points;
			int nNearLeft = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + this.nNearLeftHandleX.Points;
			int nFarRight = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + this.nFarRightHandleX.Points;
			int nNearRight = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + this.nNearRightHandleX.Points;

			float fLeftY = 0.0f;
			float fRightY = 0.0f;
			if(MathEx.LeastSquaresFit(PointArray, nFarLeft, nNearLeft, ref d, ref e) == 0)
			{
				fLeftY = (d*this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points)+e;
                
			}
			else
				return float.NaN;

			if(MathEx.LeastSquaresFit(PointArray, nFarRight, nNearRight, ref d, ref e) == 0)
			{
				fRightY = (d*this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points)+e;
                
			}
			else
				return float.NaN;

			return (float)-1.0 * (fLeftY - fRightY) / 1000.0f;
		}

		/// <summary>
		/// Returns 0.0 when the left fit fails. Otherwise it passes several values to
		/// AutoEvents.GetReflectance: the data, the cursor location as the stop, and the near-right
		/// index as the inflection. It also passes the left line's value at the cursor divided by
		/// 1000 as the start level, plus the trace's backscatter coefficient, pulse width and
		/// range.
		/// </summary>
		public override double CalculateReflectance()
		{
			int[] PointArray = new Int32[mTraces.ActiveTrace.DataPointCount];
			mTraces.ActiveTrace.GetDataPointArray().CopyTo(PointArray, 0);
			
			float d = 0.0f;
			float e = 0.0f;
			
			int nLeft = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + this.nFarLeftHandleX.Points;
			int nLeft2 = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + this.nNearLeftHandleX.Points;
			int nRight = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + this.nNearRightHandleX.Points;

			if(MathEx.LeastSquaresFit(PointArray, nLeft, nLeft2, ref d, ref e) != 0)
			{
				return 0.0;
			}
			
      double lfStart = (double)(d * this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points + e) / 1000.0f;
      TraceDistance lfStop = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location;
      
			TraceDistance lfInflect = new TraceDistance(this.mTraces.ActiveTrace);
			lfInflect.Points = nRight;
			
      TraceSpan lfMaxRange = this.mTraces.ActiveTrace.Range;
      
      return AutoEvents.GetReflectance(PointArray, lfStop, lfInflect,
				lfStart, this.mTraces.ActiveTrace.BackscatterCoef,
				this.mTraces.ActiveTrace.PulseWidth, 
				lfMaxRange);
		}

		/// <summary>
		/// Setting the traces builds the handles for the current active trace and subscribes to
		/// ActiveTraceChanged, so the handles are rebuilt on each change.
		/// </summary>
		public override CTraces Traces
		{
			set
			{
				this.mTraces = value;
				
				this.CreateLSAHandles();

				mTraces.ActiveTraceChanged += new ObjectChangedEventHandler(mTraces_ActiveTraceChanged);

			}
		}

		private void mTraces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
		{
			this.CreateLSAHandles();
		}

		/// <summary>
		/// Replaces the four offsets with new TraceDistance objects for the active trace and sets
		/// each from GetLSADefault for its pulse width, the Single mode and that handle. With no
		/// active trace, the previous offsets stay.
		/// </summary>
		private void CreateLSAHandles()
		{
			if(this.mTraces.ActiveTrace != null)
			{
				this.nFarLeftHandleX = new TraceDistance(mTraces.ActiveTrace);
				this.nNearLeftHandleX = new TraceDistance(mTraces.ActiveTrace);
				this.nFarRightHandleX = new TraceDistance(mTraces.ActiveTrace);
				this.nNearRightHandleX = new TraceDistance(mTraces.ActiveTrace);
				
				this.nFarLeftHandleX.RawMillimeters = this.GetLSADefault(this.mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarLeft);
				this.nNearLeftHandleX.RawMillimeters = this.GetLSADefault(this.mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearLeft);
				this.nFarRightHandleX.RawMillimeters = this.GetLSADefault(this.mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.FarRight);
				this.nNearRightHandleX.RawMillimeters = this.GetLSADefault(this.mTraces.ActiveTrace.PulseWidth, LSAModes.Single, LSAHandles.NearRight);
			}
		}

		/// <summary>
		/// Reports this approximation as a fiber event type.
		/// </summary>
		public override  EventTypes LSAType
		{
			get
			{
				return EventTypes.Fiber;
			}
		}
		#endregion
	}
}
