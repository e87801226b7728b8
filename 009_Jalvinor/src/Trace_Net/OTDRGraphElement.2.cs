/*
 * Draws one or more groups of OTDR traces as side-by-side graph panels within a vertical flow
 * layout. The constructor picks an active trace for each group and gives every trace in the group
 * that trace's range as its display range. Resize keeps the rendered height within fixed limits.
 * For each panel, Render gets the visible distance window from CalcHorizRange and works out the
 * scale factors. It can also draw distance labels with DrawHRange, which reserves height at the
 * bottom, and then passes each trace to DrawTrace, baseline traces first, drawing the grid only
 * with the first trace. The step sizes from the last panel rendered are kept for VerticalStepSize
 * and HorizontalStepSize.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;
using Jalvinor.Reporting.FiberOpticSummary.Properties;
using Jalvinor.Windows.Otdr;

namespace Trace_Net
{
	/// <summary>
	/// A report element that lays out one panel per entry of the trace-group array, each as wide as
	/// the available width allows.
	/// </summary>
	public class OTDRGraphElement : DynamicVerticalFlowElement
	{
		#region Constructors
        #region Static Variables and Constructor
		/// <summary>
		/// Black at alpha 25, a faint translucent shade laid over the receive-cable region of the
		/// plot.
		/// </summary>
		private		readonly		Color					clrRecieve							=	Color.FromArgb(25, Color.Black);
		/// <summary>
		/// The same translucent shade, used over the launch-offset region at the left of the plot.
		/// </summary>
		private		readonly		Color					clrLaunch							=	Color.FromArgb(25, Color.Black);
		/// <summary>
		/// Shared by every instance. The first constructor call creates it from the instance
		/// colour, and later instances reuse it.
		/// </summary>
		private static				Brush					brushRecieve						=	null;
		private static				Brush					brushLaunch							=	null;
        #endregion

        #region Non-static Variables
		/// <summary>
		/// One entry per panel. Render skips null entries, and the constructor skips null or empty
		/// ones.
		/// </summary>
		protected					CTraces[]				mTraceCollections					= null;
		#endregion
		#endregion
        
        #region Properties
        /// <summary>
        /// When true, DrawTrace puts a boxed wavelength tag in the top-right corner of the active
        /// trace's panel.
        /// </summary>
        public			bool			DrawWavelengthLayer
		{
			get	{	return mbUseWavelengthLayer;	}
			set	{	mbUseWavelengthLayer = value;	}
		}

		/// <summary>
		/// When true, Render draws distance labels under each panel and shrinks the plot height by
		/// the label height.
		/// </summary>
		public			bool			DrawRange
		{
			get	{	return mbDrawRange;	}
			set	{	mbDrawRange = value;	}
		}

		/// <summary>
		/// The dB step per grid division from the last Render. It stays 0 until Render has
		/// processed a non-null group, and later panels overwrite earlier ones.
		/// </summary>
		public			double			VerticalStepSize
		{
			get	{	return mdbPerDiv;	}
		}

		/// <summary>
		/// The distance step per grid division from the last Render. It is null before Render has
		/// processed a non-null group.
		/// </summary>
		public			Distance		HorizontalStepSize
		{
			get	{	return mDistPerDiv;	}
		}
        #endregion

        #region Variables
        private				double					mdbPerDiv							=	0;
		private				Distance				mDistPerDiv							=	null;
		protected			bool					mbUseWavelengthLayer				=	true;
		protected			bool					mbDrawRange							=	true;
        #endregion

        #region Constants
        private		static	readonly	Font	BigFont								= new Font("Arial", 18);
		/// <summary>
		/// Used for the wavelength tag and for the distance labels drawn by DrawHRange.
		/// </summary>
		private		static	readonly	Font	NormalFont							= new Font("Arial", 9);
		/// <summary>
		/// The minimum height of the graph
		/// </summary>
		private     const		int				MINIMUM_HEIGHT						=	120;
		/// <summary>
		/// The maximum height of the graph
		/// </summary>
		private     const		int				MAXIMUM_HEIGHT						=	240;
        #endregion
        
        #region Methods
		#region Constructor Method
		/// <summary>
		/// Construct a new OTDRGraphElement.
		/// </summary>
		public OTDRGraphElement(CTraces[] traceCollections, CDrawnTrace activeTrace)
		{
			if(brushRecieve == null)
			{
				brushRecieve				= new SolidBrush(clrRecieve);
			}
			if(brushLaunch == null)
			{
				brushLaunch					= new SolidBrush(clrLaunch);
			}
			mTraceCollections				= traceCollections;
			// Each non-empty group needs an active trace, because Render and DrawTrace read
			// ActiveTrace without checking it for null.
			foreach(CTraces t in mTraceCollections)
			{
				if(t!= null && t.Count > 0)
				{
												CDrawnTrace		tmpTrace	=	null;
					// With no active trace, the first trace becomes active by setting
					// ActiveTraceIndex to 0. tmpTrace stays null if that trace is not a
					// CDrawnTrace.
					if(t.ActiveTrace != null)	tmpTrace					=	t.ActiveTrace as CDrawnTrace;
					else						{	tmpTrace					=	t[0] as CDrawnTrace;	t.ActiveTraceIndex = 0;}

					if(tmpTrace != null)
					{
						// Copies the active trace's range, in meters, into the display range of
						// every trace in the group, so they share one horizontal scale. For
						// example, an active range of 5000 m gives each trace a display range of
						// 5000 m.
						foreach(CDrawnTrace subTrace in t)
						{
							subTrace.DisplayRange.SetInUnits(DistanceUnitTypes.Meters, tmpTrace.Range.GetInUnits(DistanceUnitTypes.Meters));
						}
					}
				}
			}
            // The element starts at the minimum height until the layout calls Resize.
            mnRenderedHeight                = MINIMUM_HEIGHT;
		}
		#endregion

		#region DynamicGridRow Support Methods
		public override int MinimumHeight
		{
			get	{	return MINIMUM_HEIGHT;	}
		}

		public override int MaximumHeight
		{
			get	{	return MAXIMUM_HEIGHT;	}
		}

		/// <summary>
		/// Clamps the requested height to the range 120 to 240. For example, 300 becomes 240, 100
		/// becomes 120, and 180 stays 180.
		/// </summary>
		public override void Resize(int NewHeight)
		{
            if(NewHeight > MinimumHeight)
            {
                if(NewHeight < MaximumHeight)
                    mnRenderedHeight  = NewHeight;
                else
                    mnRenderedHeight  = MaximumHeight;
            }
            else
                mnRenderedHeight  = MinimumHeight;
		}

		/// <summary>
		/// Always returns true. preRender reaches DrawTrace, where it only suppresses the launch
		/// and receive shading; the grid, traces, labels and markers are still drawn.
		/// </summary>
		public override bool Render(
			Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			// Gives each panel an equal share of the width minus its share of the 12-pixel gaps,
			// using integer division. For example, MaxWidth 600 with 3 groups gives 600/3 − 24/3 =
			// 192, and 3×192 + 2×12 = 600.
			int	nGraphWidth				=	(MaxWidth / (mTraceCollections.Length)) - ((mTraceCollections.Length - 1) * 12 / mTraceCollections.Length);
			foreach(CTraces nTraces in mTraceCollections)
			{
				// The panel starts at the current location. A null group skips the X advance at
				// the end of the loop body, so it takes no horizontal space.
				Rectangle		oGraphBounds	=	new Rectangle(location.X, location.Y, nGraphWidth, mnRenderedHeight);
			
				if(nTraces == null) continue;
	#region Calculate measurement and unit of measurements
				TraceDistance						oLeft;
				TraceDistance						oRight;
				// oLeft and oRight bound the visible distance window, which is narrowed around the
				// cursors when the trace is horizontally zoomed.
				CalcHorizRange(nTraces.ActiveTrace as CDrawnTrace, out oLeft, out oRight);

				// Vertical scale: the trace's maximum power level spread over the panel height,
				// divided by the vertical zoom.
				float								fdBPerPixel					=	(((nTraces.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel(((CDrawnTrace)(nTraces.ActiveTrace as CDrawnTrace)).GetDataPointArray()) / oGraphBounds.Height) / ((nTraces.ActiveTrace as CDrawnTrace).VZoomFactor));
				int									nVertOffset					=	(nTraces.ActiveTrace as CDrawnTrace).CalcVertOffset(oGraphBounds, fdBPerPixel);
				float								fMetersPerPixel				=	(nTraces.ActiveTrace as CDrawnTrace).MetersPerPixel(oGraphBounds);
				float								fPixelPerPoint				=	(nTraces.ActiveTrace as CDrawnTrace).PointsPerPixel(fMetersPerPixel, oGraphBounds);

				fdBPerPixel = (((nTraces.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel(((CDrawnTrace)(nTraces.ActiveTrace as CDrawnTrace)).GetDataPointArray()) / oGraphBounds.Height) / ((nTraces.ActiveTrace as CDrawnTrace).VZoomFactor));
		#endregion

				int							nLeftMargin				=	0;
				oGraphBounds.X				=	oGraphBounds.X + nLeftMargin;
				oGraphBounds.Width			=	oGraphBounds.Width - nLeftMargin;

				int							nLayerMargin			=	0;
				// The dB extent of the plot, from the maximum power level divided by 1000. It sets
				// how many pixels one dB takes.
				double						dBRangeMax				=	(((CDrawnTrace)nTraces.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel(((CDrawnTrace)(nTraces.ActiveTrace as CDrawnTrace)).GetDataPointArray()) / 1000f);
				// Pixels per current distance unit across the visible span. For example, a width
				// of 192 with a range of 10 and a zoom of 2 gives 192/5 = 38.4.
				float						fdBLabelWidth			=	oGraphBounds.Width / ((((nTraces.ActiveTrace as CDrawnTrace).Range.InCurrentUnits) / (nTraces.ActiveTrace as CDrawnTrace).HZoomFactor));
				double						fdBPixelsPerDb			=	oGraphBounds.Height / dBRangeMax;
				int							nLayerTileSize			=	20;
                // The distance step between grid lines, taken from MathEx.CalcStepSize for the
                // visible display span with a tile parameter of 20.
                double						nHorizStepSize			=	MathEx.CalcStepSize(((nTraces.ActiveTrace as CDrawnTrace).DisplayRange.InCurrentUnits / (nTraces.ActiveTrace as CDrawnTrace).HZoomFactor), nLayerTileSize);
				double						ndBStepSize				=	MathEx.CalcStepSize(dBRangeMax, nLayerTileSize);
				// Stored for the step-size properties. Each panel overwrites these, so the last
				// group rendered wins.
				mdbPerDiv											=	ndBStepSize;
				mDistPerDiv											=	new Distance(nTraces.ActiveTrace.DistanceUnits, (float)nHorizStepSize);

				// Width and height of one grid tile in pixels. For example, a step of 1 at 38.4
				// pixels per unit gives a tile 38.4 pixels wide.
				double						nTileWidth				=	nHorizStepSize * fdBLabelWidth;
				double						nTileHeight				=	fdBPixelsPerDb * ndBStepSize;

				TraceDistance			oStart					=	new TraceDistance(nTraces.ActiveTrace as CDrawnTrace);
				oStart.SetInUnits(DistanceUnitTypes.Meters, 0);
				// The span from distance 0 to the left edge of the window. The label code
				// subtracts it so that distances map to pixels relative to the window.
				TraceSpan				oInvisibleSpace			=	oLeft - oStart;

				// Labelling starts at distance 0 when 0 lies inside the window, and otherwise at
				// the window's left edge.
				TraceDistance			oCentered				=	new TraceDistance(nTraces.ActiveTrace as CDrawnTrace);
				oCentered.SetInUnits(DistanceUnitTypes.Meters, 0);
				if (oCentered < oLeft || oCentered > oRight)
				{
					oCentered.InCurrentUnits = oLeft.InCurrentUnits;
				}
				oGraphBounds.Height			-= nLayerMargin;

                List<CDrawnTrace>       lPrimaryTraces      = new List<CDrawnTrace>();
				bool					bDrawVertGrid			= true;

				// Empty groups get no drawing, but they still take their slot of width below.
				if(nTraces != null && nTraces.Count > 0)
				{
					if(mbDrawRange)
					{
						// DrawHRange returns the height of its label row, and the plot shrinks by
						// that much. The dB scale and vertical offset are then recomputed for the
						// shorter plot so that traces do not overlap the labels. For example, a
						// height of 120 with 15-pixel labels leaves 105.
						oGraphBounds.Height				-= DrawHRange(oGraphBounds, gfx, fMetersPerPixel, oLeft, oRight, nTraces.ActiveTrace as CDrawnTrace, nHorizStepSize, nTileWidth, nTileHeight, oCentered, oInvisibleSpace, fdBLabelWidth, nTraces.ActiveTrace.DistanceUnits);
						fdBPerPixel						=	(((nTraces.ActiveTrace as CDrawnTrace).FindMaximumPowerLevel(((CDrawnTrace)(nTraces.ActiveTrace as CDrawnTrace)).GetDataPointArray()) / oGraphBounds.Height) / ((nTraces.ActiveTrace as CDrawnTrace).VZoomFactor));
						nVertOffset						=	(nTraces.ActiveTrace as CDrawnTrace).CalcVertOffset(oGraphBounds, fdBPerPixel);
					}

		#region Loop through traces and draw them
					// Baseline traces are drawn first and the others are collected, so
					// non-baseline traces are painted over the baselines.
					foreach(CDrawnTrace oTrace in nTraces)
					{
                        if(oTrace.TraceMode == TraceModes.Baseline)
                        {
                            // Only the first trace drawn in a panel draws the grid. Only the
                            // group's active trace gets shading, events, markers, the border and
                            // the wavelength tag.
                            DrawTrace(gfx, preRender, nGraphWidth, oGraphBounds, oLeft, oRight, fdBPerPixel, nVertOffset, fMetersPerPixel, fPixelPerPoint, oTrace, bDrawVertGrid, (oTrace == nTraces.ActiveTrace));
                            bDrawVertGrid           = false;
                        }
                        else lPrimaryTraces.Add(oTrace);
					}
                    foreach (CDrawnTrace primaryTrace in lPrimaryTraces)
                    {
                        DrawTrace(gfx, preRender, nGraphWidth, oGraphBounds, oLeft, oRight, fdBPerPixel, nVertOffset, fMetersPerPixel, fPixelPerPoint, primaryTrace, bDrawVertGrid, (primaryTrace == nTraces.ActiveTrace));
                        bDrawVertGrid           = false;
                    }
		#endregion
				}
				// Moves to the next panel: this panel's width plus a 12-pixel gap, matching the
				// gap used in the width calculation.
				location.X							+= oGraphBounds.Width + 12;
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Paints one trace into its panel. The grid comes first when requested, so everything else
		/// lies over it. Launch and receive shading follow, then the trace and its events, then the
		/// cursor lines, the border and the wavelength tag. All of these steps except the grid and
		/// the trace itself depend on includeTopLevelElements.
		/// </summary>
		private void DrawTrace(
			Graphics						gfx,
            bool                            preRender,
			int								nGraphWidth,
			Rectangle						oGraphBounds,
			TraceDistance					oLeft,
			TraceDistance					oRight,
			float							fdBPerPixel,
			int								nVertOffset,
			float							fMetersPerPixel,
			float							fPixelPerPoint,
			CDrawnTrace						oTrace,
			bool							bDrawGrid,
			bool							includeTopLevelElements)
		{
			if(bDrawGrid)
			{
				DrawVertGrid(oGraphBounds, gfx, fMetersPerPixel, oLeft, oRight, oTrace);
				DrawHorizGrid(oGraphBounds, gfx, fMetersPerPixel, oLeft, oRight, oTrace);
			}
			// The launch shade runs from the panel's left edge to the user offset, converted from
			// points to pixels by dividing by fPixelPerPoint. For example, an offset of 500
			// points, a left edge of 100 and a factor of 2 give 200 pixels.
			if(oTrace.UserOffset.Points > 0)
			{
				if(includeTopLevelElements)
				{
					int			xLaunchRight			=	0;
					xLaunchRight				=	(int)((oTrace.UserOffset.Points - oLeft.Points) / fPixelPerPoint);
					int			xLaunchWidth			=	xLaunchRight;
					// Clipped to the panel width. An offset left of the window gives a width of
					// zero or less, so no shade is drawn.
					if(xLaunchWidth > oGraphBounds.Width)
					{
						xLaunchWidth		= oGraphBounds.Width;
					}
					if(!preRender && xLaunchWidth > 0)
					{
						gfx.FillRectangle(brushLaunch, new Rectangle(oGraphBounds.X, oGraphBounds.Y, xLaunchWidth, oGraphBounds.Height));			
					}
				}
			}
			// The receive shade starts at the last event's location and spans ReceiveCableLength.
			// A trace with no events gets no receive shade.
			if(oTrace.ReceiveCableLength.InCurrentUnits > 0)
			{
				if(includeTopLevelElements)
				{
					CEvent		oLastEvent			=	null;
					if(oTrace.Events.Count > 0) oLastEvent = oTrace.Events[ oTrace.Events.Count - 1];
					if(oLastEvent != null)
					{
						float			tmpWidth					=	(float)(oTrace.ReceiveCableLength.Points / fPixelPerPoint);
						float			tmpLeft						=	(int)((((TraceSpan)oLastEvent.Location).Points - oLeft.Points) / fPixelPerPoint) + oGraphBounds.X;
						// Trims a shade that starts left of the panel but reaches into it. For
						// example, with X=10, a left of 0 and a width of 50, the result is a left
						// of 10 and a width of 40.
						if(tmpLeft < oGraphBounds.X && tmpLeft + tmpWidth > oGraphBounds.X)
						{
							tmpWidth	-= oGraphBounds.X - tmpLeft;
							tmpLeft		= oGraphBounds.X;
						}
						if(tmpWidth > oGraphBounds.Width)
						{
							tmpWidth		= oGraphBounds.Width;
						}
						// Cuts the width so the shade ends at the panel's right edge.
						if(tmpLeft + tmpWidth > oGraphBounds.Right)
						{
							tmpWidth	=	oGraphBounds.Right - tmpLeft;
						}
						if(!preRender && tmpWidth > 0)
						{
							gfx.FillRectangle(brushRecieve, new RectangleF(tmpLeft, oGraphBounds.Y, tmpWidth, oGraphBounds.Height));
						}
					}
				}
			}

			// Insets the bounds by one pixel so the trace and events stay inside the border drawn
			// later. Rectangle is a value type, so this change and its reversal affect only this
			// call.
			oGraphBounds.X					+= 1;
			oGraphBounds.Y					+= 1;
			oGraphBounds.Height				-= 1;
			oGraphBounds.Width				-= 1;
			oTrace.Draw(gfx, oGraphBounds, fdBPerPixel, fMetersPerPixel, oLeft, nVertOffset);
			if(includeTopLevelElements)
			{
				oTrace.DrawEvents(gfx, oLeft, oGraphBounds, fMetersPerPixel, true);
			}
			oGraphBounds.X					-= 1;
			oGraphBounds.Y					-= 1;
			oGraphBounds.Height				+= 1;
			oGraphBounds.Width				+= 1;

			//Markers
			TraceSpan							oMarkerSpace		= (oTrace.Cursors[0].Location - oLeft);
			int							nMarkerLoc			= (int)((oMarkerSpace.GetInUnits(DistanceUnitTypes.Meters) / (fMetersPerPixel / oTrace.HZoomFactor)) + oGraphBounds.X);
			//Draw Left Marker
			Point		ptTop					= new Point(nMarkerLoc, oGraphBounds.Top);
			Point		ptBot					= new Point(nMarkerLoc, oGraphBounds.Bottom);
			// The line is drawn only when it lies strictly inside the panel, and only for the
			// active trace.
			if(nMarkerLoc > oGraphBounds.Left && nMarkerLoc < oGraphBounds.Right)
			{
				if(includeTopLevelElements)
				{
					gfx.DrawLine(Pens.Blue, ptTop, ptBot);
				}
			}

			// Cursor 1 is placed the same way as cursor 0.
			int							nRightMarkerLoc			= (int)((oTrace.Cursors[1].Location - oLeft).GetInUnits(DistanceUnitTypes.Meters) / (fMetersPerPixel / oTrace.HZoomFactor) + oGraphBounds.X);
			Point		ptRightTop					= new Point(nRightMarkerLoc, oGraphBounds.Top);
			Point		ptRightBottom					= new Point(nRightMarkerLoc, oGraphBounds.Bottom);
			if(nRightMarkerLoc > oGraphBounds.Left && nRightMarkerLoc < oGraphBounds.Right)
			{
				if(includeTopLevelElements)
				{
					gfx.DrawLine(Pens.Blue, ptRightTop, ptRightBottom);
				}
			}

			if(includeTopLevelElements)
			{
				CDrawing.DrawBorder(gfx, oGraphBounds);

		#region Draw Wavelength for trace
				if(mbUseWavelengthLayer)
				{
					// The label is the trace's wavelength followed by the nanometer unit string.
					// It sits in a white box with a black frame, flush with the top-right corner.
					string	strWave						= String.Format("{0}{1}",oTrace.Wavelength,Resources.Unit_Nanometer);
					SizeF	szWaveWidth					= gfx.MeasureString(strWave, NormalFont);
					RectangleF	rcBounds					= new RectangleF((oGraphBounds.Right - szWaveWidth.Width), oGraphBounds.Y, szWaveWidth.Width, szWaveWidth.Height);
					gfx.FillRectangle(Brushes.White , rcBounds);						
					gfx.DrawRectangle(Pens.Black, rcBounds.X, rcBounds.Y, rcBounds.Width, rcBounds.Height);
					gfx.DrawString(strWave, NormalFont, Brushes.Black, rcBounds.X, rcBounds.Y);		
				}
		#endregion
			}
		}

		/// <summary>
		/// Finds the visible distance window in raw millimeters. With HZoomFactor ≤ 1 it is the
		/// whole trace, from a new TraceDistance up to Range. When zoomed, the window is Range/zoom
		/// wide and is centred on the midpoint of the two cursors if they fit within it, and
		/// otherwise on the active cursor. The window is then pushed back inside the trace. For
		/// example, with a range of 10000 and zoom 4 the span is 2500. Cursors at 3000 and 4000
		/// give 2250 to 4750. An active cursor at 9000 gives 7750 to 10250, which is clamped to
		/// 7500 to 10000.
		/// </summary>
		private static void CalcHorizRange(CDrawnTrace moTraceToPrint, out TraceDistance oLeft, out TraceDistance oRight)
		{
			CDrawnTrace			tmpTrace			=	moTraceToPrint;

			oLeft					=	new TraceDistance(tmpTrace);
			TraceDistance			tmpRight		=	new TraceDistance(tmpTrace);
			TraceDistance			tmpLeft			=	new TraceDistance(tmpTrace);
			tmpRight.RawMillimeters		=	tmpTrace.Range.RawMillimeters;

			if(moTraceToPrint.HZoomFactor > 1)
			{
				TraceSpan			oZoomAmount		=	new TraceSpan(tmpTrace);
				oZoomAmount.RawMillimeters	=	moTraceToPrint.Range.RawMillimeters / moTraceToPrint.HZoomFactor;

				TraceSpan			oCursorDistance	=	moTraceToPrint.Cursors[1].Location - moTraceToPrint.Cursors[0].Location;

				if(Math.Abs(oCursorDistance.RawMillimeters) <= oZoomAmount.RawMillimeters)
				{
					oLeft.RawMillimeters		=	moTraceToPrint.Cursors[0].Location.RawMillimeters + (oCursorDistance.RawMillimeters / 2) - (oZoomAmount.RawMillimeters / 2);
				}
				else
				{
					oLeft.RawMillimeters		=	moTraceToPrint.Cursors.ActiveCursor.Location.RawMillimeters - (oZoomAmount.RawMillimeters / 2);
				}

				// If the window starts before the lower bound it restarts there, and the right
				// edge follows from the span.
				if(oLeft < tmpLeft)
					oLeft					=	new TraceDistance(tmpTrace);
				oRight					=	oLeft + oZoomAmount;

				// Past the end of the trace, the window is anchored at Range and its left edge is
				// moved back by one span.
				if(oRight > tmpRight)
				{
					oRight						=	new TraceDistance(tmpTrace);
					oRight.RawMillimeters		=	tmpTrace.Range.RawMillimeters;
					oLeft						=	oRight - oZoomAmount;
				}
			}
			else
			{
				oLeft					=	tmpLeft;
				oRight					=	tmpRight;
			}
		}

		/// <summary>
		/// Draws dB labels down the left side and returns the widest label width, floored to whole
		/// pixels. Without vertical zoom, labels step downward from 0 dB at the top, one per tile.
		/// With zoom, a label at the vertical centre is followed by labels at step/VZoom intervals
		/// above it and matching negative labels below it. For example, a step of 5 with VZoom 2
		/// gives "2.50 dB" above the centre and "-2.50 dB" below it.
		/// </summary>
		private int DrawVRange(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CTraces oTraces)
		{
			int				nMaxVertLabelWidth				=	0;

			double			fdBRangeMax						=	(((CDrawnTrace)(oTraces.ActiveTrace as CDrawnTrace)).FindMaximumPowerLevel(((CDrawnTrace)(oTraces.ActiveTrace as CDrawnTrace)).GetDataPointArray()) / 1000f);
			float			fPointsPerPixel					=	(oTraces.ActiveTrace as CDrawnTrace).PointsPerPixel(fMetersPerPixel, oBounds);

			Pen					oVertDivsPen					=	new Pen(new SolidBrush(Color.LightGray));
			float				fdBLabelWidth					=	oBounds.Width / (((((oTraces.ActiveTrace as CDrawnTrace).Range.InCurrentUnits)) / (oTraces.ActiveTrace as CDrawnTrace).HZoomFactor));

			double				fdBPixelsPerDb					=	oBounds.Height / fdBRangeMax;

			int					layerTileSize					=	20;
            double              nHorizStepSize                  =   MathEx.CalcStepSize(((oTraces.ActiveTrace as CDrawnTrace).Range.InCurrentUnits / (oTraces.ActiveTrace as CDrawnTrace).HZoomFactor), layerTileSize);
			double				ndBStepSize						=	MathEx.CalcStepSize(fdBRangeMax, layerTileSize);
			double				fdTileHeight					=	fdBPixelsPerDb * ndBStepSize;

			Font				oFont							=	new Font("Arial", 8);

			if((oTraces.ActiveTrace as CDrawnTrace).VZoomFactor > 1)
			{
				// The loop stops once a tile offset reaches half the height, so labels cover the
				// centre outward to about the top and bottom edges.
				for(int i = 0; i * fdTileHeight < oBounds.Height / 2; i++)
				{
					float tmpLittleY					= (float)(oBounds.Height / 2 - (i * fdTileHeight));
					float tmpBigY						= (float)(oBounds.Height / 2 + (i * fdTileHeight));
					String		leftLabel					= (ndBStepSize * i / (oTraces.ActiveTrace as CDrawnTrace).VZoomFactor).ToString("0.00") + " dB";
					SizeF		measurements				= oGraphics.MeasureString(leftLabel, oFont);
					oGraphics.DrawString(leftLabel, oFont, Brushes.Black, new PointF(oBounds.X, oBounds.Y + tmpLittleY - measurements.Height / 2));
					if(measurements.Width > nMaxVertLabelWidth)
						nMaxVertLabelWidth = (int)(Math.Floor(measurements.Width));
					// The centre label (i = 0) is drawn once, with no negative twin.
					if(i != 0)
					{
						leftLabel					= "-" + leftLabel;
						measurements				= oGraphics.MeasureString(leftLabel, oFont);
						oGraphics.DrawString(leftLabel, oFont, Brushes.Black, new PointF(oBounds.X, oBounds.Y + tmpBigY - measurements.Height / 2));
					}
				}
			}
			else
			{
				// The <= lets a label fall on the bottom edge when the height is an exact multiple
				// of the tile height.
				for(int i = 0; i <= oBounds.Height / fdTileHeight; i++)
				{
					String		leftLabel					= (ndBStepSize * i) + " dB";
					SizeF		measurements				= oGraphics.MeasureString(leftLabel, oFont);
					if(measurements.Width > nMaxVertLabelWidth)
						nMaxVertLabelWidth = (int)(Math.Floor(measurements.Width));
					oGraphics.DrawString(leftLabel, oFont, Brushes.Black, new PointF(oBounds.X, oBounds.Y + (float)(i * fdTileHeight) - (measurements.Height / 2)));
				}
			}
			oVertDivsPen.Dispose();
			return nMaxVertLabelWidth;
		}

		/// <summary>
		/// Draws distance labels along the bottom of the panel and returns the label row height,
		/// rounded up, for Render to reserve. Labels start at oStart and step rightward across the
		/// window. A second pass steps leftward down to minus the user offset. Both passes thin the
		/// labels so that neighbours do not overlap.
		/// </summary>
		private static int DrawHRange(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CDrawnTrace oTrace, double dHorizStepSize, double dTileWidth, double dTileHeight, TraceDistance oStart, TraceSpan oInvisibleSpace, float fPixelsPerCurrentUnit, DistanceUnitTypes eDistanceUnits)
		{
			const string		DEFAULT_FORMAT_INIT		= "0.0";
            const string        DEFAULT_FORMAT_NORM     = ",0";
			Font				oHorizLabelFont			= new Font("Arial", 8);
			Pen					oHorizDivsPen			= new Pen(Color.LightGray);
			string				format;

			// The number format follows the step size. A step below 0.001 gives four decimals,
			// below 0.01 three, and below 0.1 two. A step below 1 gives one decimal with group
			// separators, and anything larger gives whole numbers with group separators. For
			// example, a step of 0.5 gives "1,234.5".
			if (dHorizStepSize < .001)
			{
				format = DEFAULT_FORMAT_INIT + "000";
			}
			else if (dHorizStepSize < .01)
			{
				format = DEFAULT_FORMAT_INIT + "00";
			}
			else if (dHorizStepSize < .1)
			{
				format = DEFAULT_FORMAT_INIT + "0";
			}
			else if (dHorizStepSize < 1)
			{
				format = DEFAULT_FORMAT_NORM + ".0";
			}
			else
			{
				format = DEFAULT_FORMAT_NORM;
			}
			// Get the vertical offset and width for the first label
			SizeF				oFirstLabelSize			= oGraphics.MeasureString( ( oTrace.Range.GetInUnits(eDistanceUnits).ToString(format) ), NormalFont);
			int					iVariableForSizes		= 0;
			int					iSize;
			for (iSize = 1; oFirstLabelSize.Width > dTileWidth * iSize; iSize++);

		#region Draw all labels to the right of 0

			// Positions are compared after rounding to three decimals. Each label is centred on
			// its distance and shifted left by the invisible span, using pixels per current unit.
			for (double i = Math.Round(oStart.InCurrentUnits, 3); i >= Math.Round(oLeft.InCurrentUnits, 3) && i <= Math.Round(oRight.InCurrentUnits, 3); i += dHorizStepSize)
			{
				TraceDistance	currentDistanceObj	=	new TraceDistance(oTrace);
				currentDistanceObj.SetInUnits(oTrace.DistanceUnits, (float)i);
				string	currentDistance				= currentDistanceObj.InCurrentUnits.ToString(format);
					
				SizeF	measurements				= oGraphics.MeasureString(currentDistance, NormalFont);

				PointF	loc							= new PointF(
					oBounds.X - (measurements.Width / 2) +
					(currentDistanceObj.GetInUnits(oTrace.DistanceUnits)) * fPixelsPerCurrentUnit -
					(oInvisibleSpace.GetInUnits(oTrace.DistanceUnits)) * fPixelsPerCurrentUnit,
					oBounds.Bottom - oFirstLabelSize.Height);

				if (loc.X <= (oBounds.Right + (measurements.Width / 2)))
					if (iVariableForSizes % iSize == 0)
						oGraphics.DrawString(currentDistance, NormalFont, Brushes.Black, loc);
			
				// The counter advances even when a label is skipped, so the labels drawn stay
				// every iSize steps apart.
				iVariableForSizes++;
			}

		#endregion

			// Restarting at 1 means the leftward pass draws at iSize, 2×iSize, and so on steps
			// from the start, which matches the spacing of the rightward pass.
			iVariableForSizes				= 1;

		#region Draw all labels to the left of 0

			// Walks left as far as minus the user offset, where the distances before zero fall,
			// and skips the start value that the first pass already labelled.
			for (double i = Math.Round(oStart.InCurrentUnits, 3); i >= Math.Round(0 - oTrace.UserOffset.InCurrentUnits, 3); i -= dHorizStepSize)
			{
				TraceDistance	currentDistanceObj	=	new TraceDistance(oTrace);
				currentDistanceObj.SetInUnits(oTrace.DistanceUnits, (float)i);

				if (currentDistanceObj != oStart)
				{
					string	currentDistance			=	currentDistanceObj.InCurrentUnits.ToString(format);
					
					SizeF	measurements			=	oGraphics.MeasureString(currentDistance, NormalFont);

					PointF	loc						=	new PointF(
						(oBounds.X - (measurements.Width / 2)) +
						(currentDistanceObj.GetInUnits(oTrace.DistanceUnits)) * fPixelsPerCurrentUnit -
						(oInvisibleSpace.GetInUnits(oTrace.DistanceUnits)) * fPixelsPerCurrentUnit,
						oBounds.Bottom - oFirstLabelSize.Height);
                    
					// Unlike the rightward pass, this pass also drops labels that would start left
					// of the panel.
					if (loc.X - (measurements.Width / 2) >= oBounds.Left && loc.X <= (oBounds.Right + (measurements.Width / 2)))
						if (iVariableForSizes % iSize == 0)
							oGraphics.DrawString(currentDistance, NormalFont, Brushes.Black, loc);
				
					iVariableForSizes++;
				}
			}

		#endregion

			oHorizDivsPen.Dispose();
			oHorizLabelFont.Dispose();
			return (int)Math.Ceiling(oFirstLabelSize.Height);
		}

		/// <summary>
		/// Draws horizontal grid lines at each dB step. With vertical zoom, the lines mirror
		/// outward from the vertical centre. Without zoom, lines run down from the top one tile
		/// apart, leaving out the top edge and stopping before the bottom. For example, a height of
		/// 100 with 20-pixel tiles gives lines at 20, 40, 60 and 80.
		/// </summary>
		private static void DrawVertGrid(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CDrawnTrace oTrace)
		{
			double								dBRangeMax				=	(oTrace.FindMaximumPowerLevel(((CDrawnTrace)(oTrace)).GetDataPointArray()) / 1000f);
			float								fPointsPerPixel			=	oTrace.PointsPerPixel(fMetersPerPixel, oBounds);

			Pen										oVertDivsPen			=	new Pen(Color.LightGray);
			float									fdBLabelWidth			=	oBounds.Width / (((oTrace.Range.InCurrentUnits) / oTrace.HZoomFactor));

			double									fdBPixelsPerDb			=	oBounds.Height / dBRangeMax;

			int										layerTileSize			=	20;
			double                                  nHorizStepSize			=	MathEx.CalcStepSize((oTrace.Range.InCurrentUnits / oTrace.HZoomFactor), layerTileSize);
			double									ndBStepSize				=	MathEx.CalcStepSize(dBRangeMax, layerTileSize);
			double									fdTileHeight			=	fdBPixelsPerDb * ndBStepSize;

			if (oTrace.VZoomFactor > 1)
			{
				// At i = 0 both lines fall on the centre line.
				for (int i = 0; i * fdTileHeight < oBounds.Height / 2; i++)
				{
					float                               tmpLittleY			=	(float)(oBounds.Height / 2 - (i * fdTileHeight));
					float                               tmpBigY				=	(float)(oBounds.Height / 2 + (i * fdTileHeight));
					oGraphics.DrawLine(oVertDivsPen, (float)oBounds.X, (float)(oBounds.Y + tmpLittleY), (float)(oBounds.X + oBounds.Width), (float)(oBounds.Y + tmpLittleY));
					oGraphics.DrawLine(oVertDivsPen, (float)oBounds.X, (float)(oBounds.Y + tmpBigY), (float)(oBounds.X + oBounds.Width), (float)(oBounds.Y + tmpBigY));
				}
			}
			else
			{
				for (int i = 1; i < oBounds.Height / fdTileHeight; i++)
				{
					oGraphics.DrawLine(oVertDivsPen, (float)oBounds.X, (float)(i * fdTileHeight) + (float)oBounds.Y, (float)(oBounds.X + oBounds.Width), (float)(i * fdTileHeight) + (float)oBounds.Y);
				}
			}
			oVertDivsPen.Dispose();
		}

		/// <summary>
		/// Draws vertical grid lines at each distance step. They start at 0, or at the window's
		/// left edge when 0 is off-screen, and run rightward across the window, then leftward down
		/// to minus the user offset. This follows the same stepping and positioning as the labels
		/// in DrawHRange, so the lines line up with the labels.
		/// </summary>
		private static void DrawHorizGrid(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CDrawnTrace oTrace)
		{
			double				dBRangeMax				=	(oTrace.FindMaximumPowerLevel(((CDrawnTrace)(oTrace)).GetDataPointArray()) / 1000f);
			float				fPointsPerPixel			=	oTrace.PointsPerPixel(fMetersPerPixel, oBounds);

			Pen					oVertDivsPen			=	new Pen(Color.LightGray);
			float				fdBLabelWidth			=	oBounds.Width / (((oTrace.Range.InCurrentUnits) / oTrace.HZoomFactor));

			double				fdBPixelsPerDb			=	oBounds.Height / dBRangeMax;

			int					layerTileSize			=	20;
            double              nHorizStepSize			=	MathEx.CalcStepSize((oTrace.Range.InCurrentUnits / oTrace.HZoomFactor), layerTileSize);
			double				ndBStepSize				=	MathEx.CalcStepSize(dBRangeMax, layerTileSize);

			TraceDistance		oStart					=	new TraceDistance(oTrace);
			oStart.SetInUnits(DistanceUnitTypes.Meters, 0);
			TraceSpan			oInvisibleSpace			=	oLeft - oStart;

			TraceDistance		oCentered				=	new TraceDistance(oTrace);
			oCentered.SetInUnits(DistanceUnitTypes.Meters, 0);
			if (oCentered < oLeft || oCentered > oRight)
			{
				oCentered.InCurrentUnits	= oLeft.InCurrentUnits;
			}

			for (double i = Math.Round(oCentered.InCurrentUnits, 3); i >= Math.Round(oLeft.InCurrentUnits, 3) && i <= Math.Round(oRight.InCurrentUnits, 3); i += nHorizStepSize)
			{
				TraceDistance	distance			=	new TraceDistance(oTrace);
				distance.SetInUnits(oTrace.DistanceUnits, (float)i);
				PointF			pt1					=	new PointF(oBounds.X + distance.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth - oInvisibleSpace.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth, oBounds.Top);
				PointF			pt2					=	new PointF(oBounds.X + distance.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth - oInvisibleSpace.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth, oBounds.Bottom);
				// Lines on or outside the panel edges are left out, so they do not draw over the
				// border.
				if (pt1.X > oBounds.Left && pt1.X < oBounds.Right)
				{
					oGraphics.DrawLine(oVertDivsPen, pt1, pt2);
				}
			}
			for (double i = Math.Round(oCentered.InCurrentUnits, 3); i >= Math.Round(0 - oTrace.UserOffset.InCurrentUnits, 3); i -= nHorizStepSize)
			{
				TraceDistance	distance			=	new TraceDistance(oTrace);
				distance.SetInUnits(oTrace.DistanceUnits, (float)i);
				// The start position was drawn by the rightward loop, so it is skipped here.
				if (distance != oCentered)
				{
					PointF			pt1				=	new PointF(oBounds.X + distance.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth - oInvisibleSpace.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth, oBounds.Top);
					PointF			pt2				=	new PointF(oBounds.X + distance.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth - oInvisibleSpace.GetInUnits(oTrace.DistanceUnits) * fdBLabelWidth, oBounds.Bottom);
					if (pt1.X > oBounds.Left && pt1.X < oBounds.Right)
					{
						oGraphics.DrawLine(oVertDivsPen, pt1, pt2);
					}
				}
			}
			oVertDivsPen.Dispose();
		}
		#endregion
	}
}
