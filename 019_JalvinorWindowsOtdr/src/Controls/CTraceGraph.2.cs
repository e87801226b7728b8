/*
 * Draws every loaded trace in a Windows Forms control, with two draggable cursors, events, an LSA
 * line, grid labels and shaded front-panel, launch and receive cable regions. ResetVertical and
 * ResetHorizontal fill the shared scale fields: graph bounds, dB and meters per pixel, and the
 * visible left and right distances. Reset then drops the cached background bitmap, so the next
 * paint rebuilds it through SetBufferedTraces and DrawRange. Each paint copies that bitmap and
 * draws cursors, events, LSA lines and any enhanced event on top. Mouse handlers, nudges, zooms
 * and event moves change cursor positions or zoom factors on every trace, keep the cursors ordered
 * through AuditCursors, and then run that reset sequence again.
 */
namespace Jalvinor.Windows.Otdr.Controls
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using CF;
	using CF.OTDR.Logic;
	using Jalvinor.Windows.Otdr.Properties;

	/// <summary>
	///		Draws the loaded traces with their cursors, events, grid and cable regions.
	/// </summary>
	public class CTraceGraph : System.Windows.Forms.Control
	{
		private static System.Drawing.Font goNormalFont = new System.Drawing.Font("Arial", 12);
		private static System.Drawing.Font goSmallFont = new System.Drawing.Font("Arial", 8);
		/// <summary>
		/// Upper limit for VZoomIn; each zoom step doubles the factor, so the factor goes 1, 2, 4 …
		/// up to 256.
		/// </summary>
		private const int VZoomMax = 256;
		/// <summary>
		/// Upper limit for HZoomIn, reached by doubling from 1 in nine steps.
		/// </summary>
		private const int HZoomMax = 512;
		private static System.Drawing.Color clrUnviewedRegion = System.Drawing.Color.LightGray;
		/// <summary>
		/// The three brushes shade the receive-cable, launch-cable and front-panel regions in
		/// DrawRange; they are replaced only through the Color… property setters.
		/// </summary>
		private System.Drawing.Brush brushRecieve;
		private System.Drawing.Brush brushLaunch;
		private System.Drawing.Brush brushFPO;
		private event CursorsChangedEvent GraphCursorsMovedEvent;
		private event CursorsChangedEvent ActiveCursorChangedEvent;
		/// <summary>
		/// Trace collection being drawn; its active trace sets the scales and decides which trace
		/// is drawn last, on top.
		/// </summary>
		private Jalvinor.CF.OTDR.Logic.CTraces mTraces;
		private CDrawnCursor mCursorA;
		private CDrawnCursor mCursorB;
		private GraphSizeModes moCurrentSizeMode;
		private GraphDisplayModes moCurrentDisplayMode;
		private int mnTopMargin;
		private int mnBottomMargin;
		private int mnLeftRightMargin;
		/// <summary>
		/// Cached picture of the range shading, grid and traces; null means the next OnPaint
		/// rebuilds it through SetBufferedTraces.
		/// </summary>
		private Bitmap mimgStored;
		/// <summary>
		/// Mouse pointers loaded from embedded resources, shown by CorrectCursor while hovering
		/// over or dragging cursor A or B.
		/// </summary>
		private Cursor curStoredA;
		private Cursor curStoredB;
		/// <summary>
		/// Plot area inside the margins, copied from DrawBounds by ResetGraphBounds and SetMargins;
		/// every pixel conversion is relative to it.
		/// </summary>
		private Rectangle moGraphBounds;
		private CLSALine mLSALine;
		private LSAModes meLSAMode;
		/// <summary>
		/// dB per pixel; in full-size mode it already includes the active trace's vertical zoom and
		/// fits the trace with the highest maximum.
		/// </summary>
		private float mfdBPerPixel;
		/// <summary>
		/// Meters per pixel of the longest trace before horizontal zoom; the mouse handlers divide
		/// it by HZoomFactor to get the zoomed scale.
		/// </summary>
		private float mfMetersPerPixel;
		/// <summary>
		/// Vertical pixel offset returned by CalcVertOffset; it is passed to trace and LSA drawing.
		/// </summary>
		private int mnVertOffset;
		/// <summary>
		/// Distance from zero to the left edge of the view; it is forced to zero points in Mini
		/// mode.
		/// </summary>
		private Jalvinor.CF.OTDR.Logic.TraceSpan moHorizOffset;
		/// <summary>
		/// moLeft and moRight bound the visible distance window and are set together by
		/// CalcHorizRange.
		/// </summary>
		private Jalvinor.CF.OTDR.Logic.TraceDistance moRight;
		private Jalvinor.CF.OTDR.Logic.TraceDistance moLeft;
		private GridLineStyles mGridStyle;
		/// <summary>
		/// Zoom factors saved by UnZoom and restored by ReZoom; they start at 1, so ReZoom does
		/// nothing before the first UnZoom.
		/// </summary>
		private short mnStoredHZoom = 1;
		private short mnStoredVZoom = 1;
		/// <summary>
		/// Mini graph that is reset whenever this graph resets, so both redraw from the same state.
		/// </summary>
		private CTraceMiniGraph mChild;

		public event CursorsChangedEvent GraphCursorsMoved
		{
			add
			{
				GraphCursorsMovedEvent += value;
			}
			remove
			{
				GraphCursorsMovedEvent -= value;
			}
		}

		public event CursorsChangedEvent ActiveCursorChanged
		{
			add
			{
				ActiveCursorChangedEvent += value;
			}
			remove
			{
				ActiveCursorChangedEvent -= value;
			}
		}

		/// <summary>
		/// Raises GraphCursorsMoved, then re-centres the view if the active cursor has moved
		/// outside moLeft…moRight. The check compares in meters; ResetHorizontal recomputes the
		/// window around the cursors, and Reset drops the cached bitmap.
		/// </summary>
		private void OnGraphCursorsMoved()
		{
			if (GraphCursorsMovedEvent != null)
				GraphCursorsMovedEvent(new EventArgs());
			// Every link is checked, because this runs from mouse and nudge paths where no trace
			// or window may exist yet.
			if (mTraces != null
				&& mTraces.ActiveTrace != null
				&& mTraces.ActiveTrace.Cursors != null
				&& mTraces.ActiveTrace.Cursors.ActiveCursor != null
				&& moLeft != null
				&& moRight != null)
			{
				if (mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters) > moRight.GetInUnits(DistanceUnitTypes.Meters)
					|| mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters) < moLeft.GetInUnits(DistanceUnitTypes.Meters))
				{
					ResetHorizontal();
					Reset();
				}
			}
		}

		/// <summary>
		/// Raises ActiveCursorChanged and, like OnGraphCursorsMoved, recomputes the horizontal
		/// window when the newly active cursor lies outside it.
		/// </summary>
		private void OnActiveCursorChanged()
		{
			if (ActiveCursorChangedEvent != null)
				ActiveCursorChangedEvent(new EventArgs());
			if (mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters)
				> moRight.GetInUnits(DistanceUnitTypes.Meters)
				|| mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters)
				< moLeft.GetInUnits(DistanceUnitTypes.Meters))
			{
				ResetHorizontal();
				Reset();
			}
		}

		public CTraceMiniGraph Child
		{
			get { return mChild; }
			set { mChild = value; }
		}

		/// <summary>
		/// Write-only; the previous brush is disposed before a new solid brush of the given colour
		/// replaces it, so repeated sets do not pile up GDI handles.
		/// </summary>
		public System.Drawing.Color ColorLaunchCable
		{
			set
			{
				if (brushLaunch != null)
					brushLaunch.Dispose();
				brushLaunch = new SolidBrush(value);
			}
		}

		public System.Drawing.Color ColorFrontPanelOffset
		{
			set
			{
				if (brushFPO != null)
					brushFPO.Dispose();
				brushFPO = new SolidBrush(value);
			}
		}

		public System.Drawing.Color ColorReceiveCable
		{
			set
			{
				if (brushRecieve != null)
					brushRecieve.Dispose();
				brushRecieve = new SolidBrush(value);
			}
		}

		/// <summary>
		/// Disabled and Mini remove all margins; FullSize sets top 30, bottom 16 and left/right 24
		/// pixels. SetMargins recomputes the layout and repaints.
		/// </summary>
		public GraphSizeModes SizeMode
		{
			get { return moCurrentSizeMode; }
			set
			{
				switch (value)
				{
					case GraphSizeModes.Disabled:
					case GraphSizeModes.Mini:
						SetMargins(0, 0, 0);
						break;
					case GraphSizeModes.FullSize:
						SetMargins(30, 16, 24);
						break;
				}
				moCurrentSizeMode = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public GraphDisplayModes DisplayMode
		{
			get { return moCurrentDisplayMode; }
			set { moCurrentDisplayMode = value; }
		}

		/// <summary>
		/// A null assignment is ignored. The handler is removed from the old collection before the
		/// new one is hooked, so an active-trace change reinitialises this graph exactly once.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public Jalvinor.CF.OTDR.Logic.CTraces Traces
		{
			get { return mTraces; }
			set
			{
				if (value != null)
				{
					if (mTraces != null)
						mTraces.ActiveTraceChanged -= new ObjectChangedEventHandler(traces_ActiveTraceChanged);
					mTraces = value;
					mTraces.ActiveTraceChanged += new ObjectChangedEventHandler(traces_ActiveTraceChanged);
				}
			}
		}

		[System.ComponentModel.Browsable(false)]
		public CDrawnCursor CursorA
		{
			get { return mCursorA; }
		}

		[System.ComponentModel.Browsable(false)]
		public CDrawnCursor CursorB
		{
			get { return mCursorB; }
		}

		[System.ComponentModel.Browsable(false)]
		public Rectangle DrawBounds
		{
			// Plot area inside the margins, for example a 400×300 control with margins 30/16/24
			// gives the rectangle (24, 30, 352, 254).
			get { return new Rectangle(mnLeftRightMargin, mnTopMargin, Width - (2 * mnLeftRightMargin), Height - mnTopMargin - mnBottomMargin); }
		}

		[System.ComponentModel.Browsable(false)]
		public CLSALine LSALine
		{
			get { return mLSALine; }
		}

		[System.ComponentModel.Browsable(false)]
		public LSAModes LSAMode
		{
			get { return meLSAMode; }
		}

		private System.Drawing.Color mGridColor = System.Drawing.Color.LightGray;
		public System.Drawing.Color GridColor
		{
			get { return mGridColor; }
			set { mGridColor = value; }
		}

		public GridLineStyles GridStyle
		{
			get { return mGridStyle; }
			set { mGridStyle = value; }
		}

		/// <summary>
		/// Outside design mode, turns on double-buffered user painting, creates cursors A (index 0,
		/// left-facing) and B (index 1, right-facing) with a throw-away Graphics, loads their mouse
		/// pointers from embedded resources, and runs Init.
		/// </summary>
		public CTraceGraph()
		{
			if (!this.DesignMode)
			{
				this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
				this.UpdateStyles();
				System.Drawing.Color clrLaunchCable = System.Drawing.Color.FromArgb(25, System.Drawing.Color.Black);
				System.Drawing.Color clrFPO = System.Drawing.Color.FromArgb(25, System.Drawing.Color.DarkBlue);
				System.Drawing.Color clrRecieveCable = System.Drawing.Color.FromArgb(55, System.Drawing.Color.DarkSalmon);

				ColorLaunchCable = clrFPO;
				ColorFrontPanelOffset = clrRecieveCable;
				ColorReceiveCable = clrLaunchCable;

				Graphics g = this.CreateGraphics();
				mCursorA = new CDrawnCursor(0, g);
				mCursorA.Text = "A";
				mCursorA.CursorOrientation = Otdr.Orientation.Left;
				mCursorB = new CDrawnCursor(1, g);
				mCursorB.Text = "B";
				mCursorB.CursorOrientation = Otdr.Orientation.Right;
				g.Dispose();

				// Get embedded resources for cursor
				System.Reflection.Assembly oExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				curStoredA = new Cursor(oExecAssembly.GetManifestResourceStream("Jalvinor.Windows.Otdr.Resources.ACursor.CUR"));
				curStoredB = new Cursor(oExecAssembly.GetManifestResourceStream("Jalvinor.Windows.Otdr.Resources.BCursor.CUR"));

				Init();
			}
		}

		/// <summary>
		/// The parameterless constructor runs first; assigning Traces then subscribes to
		/// active-trace changes.
		/// </summary>
		public CTraceGraph(CTraces oTraces): this()
		{
			Traces = oTraces;
		}

		~CTraceGraph()
		{
			this.brushLaunch.Dispose();
			this.brushRecieve.Dispose();
			this.brushFPO.Dispose();
			if (mLSALine != null)
				mLSALine.Dispose();
		}

		/// <summary>
		/// A new active trace changes scales and LSA state, so everything is rebuilt first; only
		/// when traces exist are the cursors clamped and listeners told they may have moved.
		/// </summary>
		private void traces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
		{
			Init();
			if (Traces.Count > 0)
			{
				AuditCursors();
				OnGraphCursorsMoved();
			}
		}

		/// <summary>
		/// Layout is recomputed only when both dimensions are positive, because minimised or
		/// collapsed sizes would give zero-size bounds and divide by zero in the scale
		/// calculations.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			if (this.Size.Height > 0)
			{
				if (this.Size.Width > 0)
				{
					ResetVertical();
					ResetHorizontal();
					Reset();
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// Ends any cursor drag and passes the release to the LSA line when it is shown, then
		/// repaints.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			CursorA.Moving = false;
			CursorB.Moving = false;
			if ((DisplayMode & GraphDisplayModes.LSALines) > 0 && mLSALine != null)
			{
				mLSALine.MouseReleased(e);
			}
			Refresh();
		}

		/// <summary>
		/// The LSA line gets the click first; if it takes it, no cursor is grabbed. Cursor A wins
		/// when both cursors are under the pointer, because B only starts moving while A is not
		/// moving. Exceptions are swallowed, so a click on a half-initialised graph does nothing.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				if ((DisplayMode & GraphDisplayModes.LSALines) > 0 && mLSALine != null)
				{
					if (mLSALine.MouseClicked(e))
						return;
				}
				if ((DisplayMode & GraphDisplayModes.Cursors) > 0 && Traces.ActiveTrace != null)
				{
					// Zoomed meters per pixel, which the cursor hit tests need.
					float fMetersPerPixel = mfMetersPerPixel / mTraces.ActiveTrace.HZoomFactor;
					int nLastActiveCursorIndex = Traces.ActiveTrace.Cursors.ActiveCursorIndex;
					if (Traces.Count > 0 && Traces.ActiveTraceIndex > -1)
					{
						if (mCursorA.Contains(Traces.ActiveTrace as CDrawnTrace, moLeft, fMetersPerPixel, moGraphBounds, e.Location))
						{
							mCursorA.Moving = true;
							// The active cursor index is set on every trace, so all traces show
							// the same cursor as active.
							foreach (CTrace oTrace in Traces)
								oTrace.Cursors.ActiveCursorIndex = 0;
						}

						if (mCursorB.Contains(Traces.ActiveTrace as CDrawnTrace, moLeft, fMetersPerPixel, moGraphBounds, e.Location) && !CursorA.Moving)
						{
							mCursorB.Moving = true;
							foreach (CTrace oTrace in Traces)
								oTrace.Cursors.ActiveCursorIndex = 1;
						}
					}

					// ActiveCursorChanged fires only when the click changed the active cursor, not
					// on every click.
					if (nLastActiveCursorIndex != Traces.ActiveTrace.Cursors.ActiveCursorIndex)
					{
						OnActiveCursorChanged();
					}
					Refresh();
				}
			}
			catch {}
		}

		/// <summary>
		/// An LSA drag takes priority: when it moves, bMoved stops the same mouse move from also
		/// dragging a cursor. Otherwise the pointer shape is updated and any dragged cursor is
		/// moved on every trace.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			try
			{
				if (Traces.ActiveTrace != null)
				{
					float fMetersPerPixel = mfMetersPerPixel / mTraces.ActiveTrace.HZoomFactor;
					bool bMoved = false;
					if ((DisplayMode & GraphDisplayModes.LSALines) > 0 && mLSALine != null && mLSALine.MouseMoved(e, mfMetersPerPixel, moGraphBounds, moHorizOffset))
					{
						OnGraphCursorsMoved();
						Refresh();
						bMoved = true;
					}
					if ((DisplayMode & GraphDisplayModes.Cursors) > 0 && !bMoved && mTraces != null && mTraces.ActiveTrace != null)
					{
						CorrectCursor(e);
						// Pixel to distance, for example bounds.X 24, e.X 124, 2 m/pixel after
						// zoom and moLeft 1000 m give 1000 + 100·2 = 1200 m.
						float xLoc = ((e.X - moGraphBounds.X) * fMetersPerPixel) + (float)moLeft.GetInUnits(DistanceUnitTypes.Meters);
						if (mCursorA.Moving)
						{
							// Dragging past the plot edges pins the cursor to the left edge, or to
							// moLeft plus the plot width in meters.
							if (e.X < moGraphBounds.X)
								xLoc = (float)moLeft.GetInUnits(DistanceUnitTypes.Meters);
							if (e.X - moGraphBounds.X > moGraphBounds.Width)
								xLoc = (float)moLeft.GetInUnits(DistanceUnitTypes.Meters) + (moGraphBounds.Width * fMetersPerPixel);
							foreach (CTrace oTrace in Traces)
								oTrace.Cursors[mCursorA.Index].Location.SetInUnits(DistanceUnitTypes.Meters, xLoc);
						}
						if (mCursorB.Moving)
						{
							if (e.X < moGraphBounds.X)
								xLoc = (float)moLeft.GetInUnits(DistanceUnitTypes.Meters);
							if (e.X - moGraphBounds.X > moGraphBounds.Width)
								xLoc = (float)moLeft.GetInUnits(DistanceUnitTypes.Meters) + (moGraphBounds.Width * fMetersPerPixel);
							foreach (CTrace oTrace in Traces)
								oTrace.Cursors[mCursorB.Index].Location.SetInUnits(DistanceUnitTypes.Meters, xLoc);
						}

						// Keeps A at or before B and both inside the trace range; listeners and a
						// repaint follow only while a drag is in progress.
						AuditCursors();
						if (mCursorA.Moving || mCursorB.Moving)
						{
							OnGraphCursorsMoved();
							Refresh();
						}
					}
				}
			}
			catch {}
		}

		/// <summary>
		/// Shows the A or B pointer while hovering over or dragging that cursor, and the default
		/// pointer otherwise. Any failure, such as no active trace, falls back to the default
		/// pointer.
		/// </summary>
		private void CorrectCursor(MouseEventArgs e)
		{
			try
			{
				float fMetersPerPixel = mfMetersPerPixel / mTraces.ActiveTrace.HZoomFactor;
				if ((CursorA.Contains(Traces.ActiveTrace as CDrawnTrace, moLeft, fMetersPerPixel, moGraphBounds, e.Location)) || CursorA.Moving)
				{
					this.Cursor = curStoredA;
				}
				else if ((CursorB.Contains(Traces.ActiveTrace as CDrawnTrace, moLeft, fMetersPerPixel, moGraphBounds, e.Location)) || CursorB.Moving)
				{
					this.Cursor = curStoredB;
				}
				else
				{
					if (Cursor != Cursors.Default)
						Cursor = Cursors.Default;
				}
			}
			catch
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Enforces the cursor rules on every trace, using the active trace's positions in raw
		/// millimetres. A dragged cursor pushes the other along so A never passes B, then both are
		/// clamped to 0…Range, and the active cursor index is copied to all traces. It only
		/// invalidates when a position changed.
		/// </summary>
		public void AuditCursors()
		{
			bool changed = false;
			// Only the moving cursor pushes; if A moves past B, B jumps to A's position on every
			// trace.
			if (Traces.ActiveTrace.Cursors[CursorA.Index].Location.RawMillimeters > Traces.ActiveTrace.Cursors[CursorB.Index].Location.RawMillimeters && CursorA.Moving)
			{
				changed = true;
				foreach (CTrace oTrace in this.Traces)
					oTrace.Cursors[CursorB.Index].Location.RawMillimeters = Traces.ActiveTrace.Cursors[CursorA.Index].Location.RawMillimeters;
			}
			if (Traces.ActiveTrace.Cursors[CursorB.Index].Location.RawMillimeters < Traces.ActiveTrace.Cursors[CursorA.Index].Location.RawMillimeters && CursorB.Moving)
			{
				changed = true;
				foreach (CTrace oTrace in this.Traces)
					oTrace.Cursors[CursorA.Index].Location.RawMillimeters = Traces.ActiveTrace.Cursors[CursorB.Index].Location.RawMillimeters;
			}
			// Negative positions are clamped to zero before the upper clamp to the active trace's
			// Range.
			if (Traces.ActiveTrace.Cursors[CursorB.Index].Location.RawMillimeters < 0)
			{
				foreach (CTrace oTrace in this.Traces)
					oTrace.Cursors[CursorB.Index].Location.RawMillimeters = 0;
				changed = true;
			}
			if (Traces.ActiveTrace.Cursors[CursorA.Index].Location.RawMillimeters < 0)
			{
				foreach (CTrace oTrace in this.Traces)
					oTrace.Cursors[CursorA.Index].Location.RawMillimeters = 0;
				changed = true;
			}
			if (Traces.ActiveTrace.Cursors[CursorB.Index].Location.RawMillimeters > Traces.ActiveTrace.Range.RawMillimeters)
			{
				foreach (CTrace oTrace in this.Traces)
					oTrace.Cursors[CursorB.Index].Location.RawMillimeters = Traces.ActiveTrace.Range.RawMillimeters;
				changed = true;
			}
			if (Traces.ActiveTrace.Cursors[CursorA.Index].Location.RawMillimeters > Traces.ActiveTrace.Range.RawMillimeters)
			{
				foreach (CTrace oTrace in this.Traces)
					oTrace.Cursors[CursorA.Index].Location.RawMillimeters = Traces.ActiveTrace.Range.RawMillimeters;
				changed = true;
			}
			// Keeps the active cursor index on every trace in step with the active trace.
			foreach (CTrace oTrace in this.Traces)
			{
				if (oTrace.Cursors.ActiveCursorIndex != Traces.ActiveTrace.Cursors.ActiveCursorIndex)
					oTrace.Cursors.ActiveCursorIndex = Traces.ActiveTrace.Cursors.ActiveCursorIndex;
			}
			if (changed)
				Invalidate();
		}

		/// <summary>
		/// Full re-layout: the current LSA mode's line is rebuilt, then the vertical and horizontal
		/// scales, then the cached bitmap is dropped and the control repaints.
		/// </summary>
		private void Init()
		{
			SetLSAMode(meLSAMode);
			ResetVertical();
			ResetHorizontal();
			Reset();
		}

		/// <summary>
		/// Copies the cached background for the clip area, rebuilding it if Reset discarded it.
		/// Cursors, events, LSA lines and the enhanced event are drawn fresh each time, so moving a
		/// cursor does not rebuild the bitmap. Without traces or bounds it shows the control's Text
		/// instead.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
			if (!DesignMode)
			{
				if (mTraces != null
					&& mTraces.ActiveTraceIndex > -1
					&& mTraces.Count > 0
					&& moGraphBounds.Width > 0
					&& moGraphBounds.Height > 0
					&& moLeft != null
					&& moRight != null)
				{
					if (mimgStored == null)
						SetBufferedTraces();
					if (mimgStored != null)
					{
						// Copy stored portion of control
						e.Graphics.DrawImage(mimgStored, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
					}

					if ((DisplayMode & GraphDisplayModes.Cursors) > 0)
					{
						CursorA.Draw(Traces.ActiveTrace as CDrawnTrace, mfMetersPerPixel, e.Graphics, moGraphBounds, moLeft, Traces.ActiveTrace.Cursors.ActiveCursorIndex);
						CursorB.Draw(Traces.ActiveTrace as CDrawnTrace, mfMetersPerPixel, e.Graphics, moGraphBounds, moLeft, Traces.ActiveTrace.Cursors.ActiveCursorIndex);
					}
					if ((DisplayMode & GraphDisplayModes.Events) > 0)
					{
						((CDrawnTrace)Traces.ActiveTrace).DrawEvents(e.Graphics, moLeft, moGraphBounds, mfMetersPerPixel);
					}
					if ((DisplayMode & GraphDisplayModes.LSALines) > 0 && mLSALine != null)
					{
						mLSALine.Draw(e.Graphics, moGraphBounds, mfMetersPerPixel, mfdBPerPixel, moHorizOffset, mnVertOffset, moLeft, moRight);
					}
					// Highlights the event chosen with EnhanceEvent: two lines bracketing it and its loss
					if (mnEnhanceEvent >= 0 && mnEnhanceEvent < mTraces.ActiveTrace.Events.Count)
					{
						CEvent oEnhancedEvent = mTraces.ActiveTrace.Events[mnEnhanceEvent];
						// Uses the effective zoom factors to convert the event's start and end
						// distances, measured from moLeft, into x pixels and its loss into a y
						// offset below the top of the plot.
						float fMetersPerPixel = mfMetersPerPixel / mTraces.ActiveTrace.HZoomFactorEffective;
						float fdBPerPixel = mfdBPerPixel / mTraces.ActiveTrace.VZoomFactorEffective;
						int nLineX = (int)(((oEnhancedEvent.Location - moLeft).GetInUnits(DistanceUnitTypes.Meters)) / fMetersPerPixel) + moGraphBounds.X;
						e.Graphics.DrawLine(Pens.Aqua, nLineX, moGraphBounds.Top, nLineX, moGraphBounds.Bottom);
						int nEndLineX = (int)(((oEnhancedEvent.EndLocation - moLeft).GetInUnits(DistanceUnitTypes.Meters)) / fMetersPerPixel) + moGraphBounds.X;
						e.Graphics.DrawLine(Pens.Aqua, nEndLineX, moGraphBounds.Top, nEndLineX, moGraphBounds.Bottom);
						int nLossLineY = (int)((double)oEnhancedEvent.Loss * fdBPerPixel) + moGraphBounds.Y;
						e.Graphics.DrawString(oEnhancedEvent.Loss.ToString(), this.Font, Brushes.Black, new Point(nLineX, nLossLineY));
					}
				}
				else
				{
					// Full-size graphs show the message with the logo at the bottom right; Mini
					// graphs show the message alone.
					if (SizeMode != GraphSizeModes.Mini)
						using (System.Drawing.Image oLogo = Jalvinor.Windows.Otdr.Properties.Resources.MedJalvinorLogo)
							DrawMessageWLogo(this.Bounds, this.Text, this.Font, e, oLogo);
					else
						DrawCenteredMessage(this.Bounds, this.Text, this.Font, e);
				}
			}
		}

		/// <summary>
		/// Renders the static layers into a control-sized bitmap in order: white background, range
		/// shading and grid, other traces (full size only), then the active trace so it sits on
		/// top, and finally the border. Nothing is created when bounds or the visible window are
		/// unset.
		/// </summary>
		private void SetBufferedTraces()
		{
			if (moGraphBounds.Height > 0
				&& moGraphBounds.Width > 0
				&& moLeft != null
				&& moRight != null)
			{
				mimgStored = new Bitmap(this.Width, this.Height);
				using (Graphics g = Graphics.FromImage(mimgStored))
				{
					g.FillRectangle(Brushes.White, this.DisplayRectangle);

					// Range totals in background
					if ((DisplayMode & GraphDisplayModes.Range) > 0
						|| (DisplayMode & GraphDisplayModes.Grid) > 0)
						DrawRange(moGraphBounds, g, mfMetersPerPixel, mfdBPerPixel);

					// Draw skipped traces
					if (SizeMode != GraphSizeModes.Mini)
					{
						foreach (CDrawnTrace oBTrace in Traces)
						{
							if (oBTrace != this.mTraces.ActiveTrace)
							{
								oBTrace.Draw(g, moGraphBounds, mfdBPerPixel, mfMetersPerPixel, moLeft, mnVertOffset);
							}
						}
					}
					// Draw selected trace
					((CDrawnTrace)Traces.ActiveTrace).Draw(g, moGraphBounds, mfdBPerPixel, mfMetersPerPixel, moLeft, mnVertOffset);

					// Draw border within margins
					if ((DisplayMode & GraphDisplayModes.Border) > 0)
					{
						CDrawing.DrawBorder(g, moGraphBounds);
					}
				} // using graphics
			}
		}

		/// <summary>
		/// Picks a round step (1, 2, 5 or 10 times a power of ten) that divides dRange into at most
		/// about iMaxSteps parts. For example 1000/24 = 41.67, magnitude 1, 4.167 rounded up to 5,
		/// giving 50; 0.3/16 = 0.01875, magnitude −2, 1.875 rounded up to 2, giving 0.02.
		/// </summary>
		private static double CalcStepSize(double dRange, int iMaxSteps)
		{
			double dStepSize = dRange / iMaxSteps;
			// The cast truncates toward zero, so for steps below 1 the magnitude is one too high,
			// and the decrement corrects it.
			int nOrderOfMag = (int)Math.Log10(dStepSize);
			if (dStepSize < 1)
				nOrderOfMag--;
			int nArrange = (int)Math.Ceiling(dStepSize / Math.Pow(10, nOrderOfMag));
			if (nArrange > 5)
				nArrange = 10;
			else if (nArrange > 2)
				nArrange = 5;
			else if (nArrange > 1)
				nArrange = 2;
			else
				nArrange = 1;
			return nArrange * Math.Pow(10, nOrderOfMag);
		}

		/// <summary>
		/// Draws the background layers into the cached bitmap: front-panel, launch and receive
		/// cable shading, dB labels, distance labels and grid lines in the current GridStyle.
		/// Vertical scale comes from the highest maximum power over the traces (active trace only
		/// in Mini), horizontal from the shared DisplayRange, both divided by the zoom factors.
		/// </summary>
		private void DrawRange(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel, float fdBPerPixel)
		{
			// Determine bounds
			double dMaxPower = ((CDrawnTrace)Traces.ActiveTrace).FindMaximumPowerLevel(mTraces.ActiveTrace.GetDataPointArray()) / 1000;
			if (SizeMode != GraphSizeModes.Mini)
				foreach (CDrawnTrace oCTrace in this.mTraces)
					dMaxPower = Math.Max(dMaxPower, oCTrace.FindMaximumPowerLevel(oCTrace.GetDataPointArray()) / 1000);
			// Data points per pixel; the region widths below divide point counts by it to get
			// pixels.
			float fAccuracy = ((CDrawnTrace)Traces.ActiveTrace).PointsPerPixel(mfMetersPerPixel, moGraphBounds);
			float fHorizScaling = oBounds.Width / (((CDrawnTrace)Traces.ActiveTrace).DisplayRange.InCurrentUnits / Traces.ActiveTrace.HZoomFactor);
			double dVertScaling = oBounds.Height / (dMaxPower / Traces.ActiveTrace.VZoomFactor);

			// Calculate Step Size
			const int HStepCount = 24;
			const int VStepCount = 16;
			float fHStepSize = (float)CalcStepSize(((CDrawnTrace)Traces.ActiveTrace).DisplayRange.InCurrentUnits / Traces.ActiveTrace.HZoomFactor, HStepCount);
			double dVStepSize = CalcStepSize(dMaxPower / Traces.ActiveTrace.VZoomFactor, VStepCount);
			double dHStepSizePx = fHStepSize * fHorizScaling;
			double dVStepSizePx = dVStepSize * dVertScaling;

			// Draw Sizes
			Font oTextFont = new Font("Arial", 8);

			// The front-panel region runs from distance zero, clipped to moLeft, to the
			// front-panel offset, clipped to moRight; its pixel width is capped at the plot width.
			TraceDistance oStartLeft = new TraceDistance(Traces.ActiveTrace);
			TraceDistance oDispRight = new TraceDistance(Traces.ActiveTrace);
			if (Traces.ActiveTrace.FrontPanelOffset.Points > 0)
			{
				oDispRight += Traces.ActiveTrace.FrontPanelOffset;
				if (oStartLeft.GetInUnits(DistanceUnitTypes.Meters) < moLeft.GetInUnits(DistanceUnitTypes.Meters))
					oStartLeft.SetInUnits(DistanceUnitTypes.Meters, moLeft.GetInUnits(DistanceUnitTypes.Meters));
				if (oDispRight.GetInUnits(DistanceUnitTypes.Meters) > moRight.GetInUnits(DistanceUnitTypes.Meters))
					oDispRight.SetInUnits(DistanceUnitTypes.Meters, moRight.GetInUnits(DistanceUnitTypes.Meters));

				int nFPLeft = moGraphBounds.X + (int)((oStartLeft - moLeft).Points / fAccuracy);
				int nFPRight = moGraphBounds.X + (int)((oDispRight - moLeft).Points / fAccuracy);
				int nFPWidth = nFPRight - nFPLeft;
				if (nFPWidth > moGraphBounds.Width)
					nFPWidth = moGraphBounds.Width;
				if (nFPWidth > 0)
					oGraphics.FillRectangle(brushFPO, new Rectangle(nFPLeft, moGraphBounds.Y, nFPWidth, moGraphBounds.Height));
			}
			// The launch-cable region starts where the front-panel region ends (oDispRight) and
			// spans the user offset minus the left edge in points, trimmed to the plot's right
			// edge.
			if (mTraces.ActiveTrace.UserOffset.Points > 0)
			{
				int nWidth = (int)((mTraces.ActiveTrace.UserOffset.Points - moLeft.Points) / (fAccuracy));
				int nLeft = moGraphBounds.X + (int)((oDispRight - moLeft).Points / (fAccuracy));
				if (nLeft < moGraphBounds.X)
					nLeft = moGraphBounds.X;
				if (nLeft + nWidth > moGraphBounds.Right)
					nWidth = moGraphBounds.Left + moGraphBounds.Width - nLeft;
				if (nWidth > 0)
					oGraphics.FillRectangle(brushLaunch, new Rectangle(nLeft, moGraphBounds.Y, nWidth, moGraphBounds.Height));
			}
			// Get Receive Cable
			if (mTraces.ActiveTrace.ReceiveCableLength.InCurrentUnits > 0)
			{
				CEvent oEot = null;
				if (mTraces.ActiveTrace.Events.Count > 0)
					oEot = mTraces.ActiveTrace.Events[mTraces.ActiveTrace.Events.Count - 1];

				if (oEot != null)
				{
					float fWidth = mTraces.ActiveTrace.ReceiveCableLength.Points / fAccuracy;
					float fLeft = (int)((oEot.Location.Points - moLeft.Points) / fAccuracy) + moGraphBounds.X;
					if (fLeft < moGraphBounds.X && fLeft + fWidth > moGraphBounds.X)
					{
						fWidth += fLeft;
						fWidth -= moGraphBounds.X;
						fLeft = moGraphBounds.X;
					}
					if (fWidth > moGraphBounds.Width)
						fWidth = moGraphBounds.Width;
					if (fLeft + fWidth > moGraphBounds.Right)
						fWidth = moGraphBounds.Right - fLeft;
					if (fWidth > 0)
						oGraphics.FillRectangle(brushRecieve, new RectangleF(fLeft, moGraphBounds.Y, fWidth, moGraphBounds.Height));
				}
			}
			System.Collections.ArrayList arrHcoord = new System.Collections.ArrayList();
			// Zoomed in vertically, the dB lines are symmetric about the plot's middle: for each
			// step n up to 7, one line n·step above and one below, labelled "x dB" and "-x dB".
			// Step 0 is labelled once and its line is added twice.
			if (Traces.ActiveTrace.VZoomFactor > 1)
			{
				for (int nCount = 0; nCount < (VStepCount / 2); nCount++)
				{
					double y = nCount * dVStepSize;
					float ay = (float)(y * dVertScaling);
					float yStepVPos = (float)(oBounds.Height / 2 - ay) + oBounds.Y;
					float yStepVNeg = (float)(oBounds.Height / 2 + ay) + oBounds.Y;
					if (yStepVPos >= oBounds.Y && yStepVNeg <= oBounds.Bottom)
					{
						arrHcoord.Add(yStepVPos);
						arrHcoord.Add(yStepVNeg);
						string sDisp = (dVStepSize * nCount).ToString("0.00") + " dB";
						SizeF dbSzF = oGraphics.MeasureString(sDisp, oTextFont);
						if ((DisplayMode & GraphDisplayModes.Grid) > 0)
							oGraphics.DrawString(sDisp, oTextFont, Brushes.Black, new PointF(oBounds.X - dbSzF.Width - 4, yStepVPos - dbSzF.Height / 2));
						if (nCount != 0)
						{
							sDisp = "-" + sDisp;
							dbSzF = oGraphics.MeasureString(sDisp, oTextFont);
							if ((DisplayMode & GraphDisplayModes.Grid) > 0)
							oGraphics.DrawString(sDisp, oTextFont, Brushes.Black, new PointF(oBounds.X - dbSzF.Width - 4, yStepVNeg - dbSzF.Height / 2));
						}
					}
				}
			}
			else
			{
				// Unzoomed, lines run down from the top every dVStepSizePx pixels, labelled 0,
				// step, 2·step … dB.
				for (int nCount = 0; nCount <= oBounds.Height / dVStepSizePx; nCount++)
				{
					float fVal = (float)(nCount * dVStepSize);
					string sDisp = fVal.ToString() + " dB";
					double dPos = oBounds.Y + ((dVertScaling) * fVal);
					SizeF dbSzF = oGraphics.MeasureString(sDisp, oTextFont);
					if ((DisplayMode & GraphDisplayModes.Grid) > 0)
						oGraphics.DrawString(sDisp, oTextFont, Brushes.Black, new PointF(oBounds.X - dbSzF.Width, (float)dPos - (dbSzF.Height / 2)));
					arrHcoord.Add((float)dPos);
				}
			}

			// Decimal places for distance labels follow the step size, for example step 0.05 gives
			// "0.00" and step 50 gives ",0" with thousands separators.
			string sFormat = string.Empty;
			int nDecPlaces = 0;
			if (fHStepSize < 0.001)
			{
				sFormat = "0.0000";
				nDecPlaces = 4;
			}
			else if (fHStepSize < 0.01)
			{
				sFormat = "0.000";
				nDecPlaces = 3;
			}
			else if (fHStepSize < 0.1)
			{
				sFormat = "0.00";
				nDecPlaces = 2;
			}
			else if (fHStepSize < 1)
			{
				sFormat = ",0.0";
				nDecPlaces = 1;
			}
			else
			{
				sFormat = ",0";
				nDecPlaces = 0;
			}
			TraceDistance oZeroMark = new TraceDistance(Traces.ActiveTrace);
			oZeroMark.SetInUnits(DistanceUnitTypes.Meters, 0);
			TraceSpan oDispOffset = this.moLeft - oZeroMark;

			TraceDistance oStart = new TraceDistance(Traces.ActiveTrace);
			oStart.SetInUnits(DistanceUnitTypes.Meters, 0);
			// Force start at zero
			if (oStart < moLeft || oStart > moRight)
				// Truncate num dec place units
				oStart.SetInUnits(DistanceUnitTypes.Meters, (float)Math.Round(moLeft.GetInUnits(DistanceUnitTypes.Meters), nDecPlaces));
			// Truncate from zero
			oStart.InCurrentUnits = (int)(oStart.InCurrentUnits / fHStepSize) * fHStepSize;
			bool bSkipMarks = false;

			// If the widest label, the full range, needs more than the pixel step, bSkipMarks
			// makes bSkip alternate so every other label is drawn; grid positions are still
			// recorded.
			double dVal = Math.Round(Traces.ActiveTrace.Range.InCurrentUnits, nDecPlaces);
			string sDisplay = dVal.ToString(sFormat);
			SizeF oTextSize = oGraphics.MeasureString(sDisplay, oTextFont);
			if (oTextSize.Width * 1.1f > dHStepSizePx)
				bSkipMarks = true;
			bool bSkip = false;
			System.Collections.ArrayList arrHDashes = new System.Collections.ArrayList();
			float fCur = (float)Math.Round(oStart.InCurrentUnits, nDecPlaces);
			// Walks from the start to moRight in steps, recording x positions strictly inside the
			// plot for vertical lines and drawing labels below the plot.
			while (fCur <= moRight.InCurrentUnits)
			{
				TraceDistance oDisp = new TraceDistance(Traces.ActiveTrace);
				oDisp.SetInUnits(Traces.ActiveTrace.DistanceUnits, (float)Math.Round(fCur, nDecPlaces));

				float fDip = oDisp.InCurrentUnits;
				sDisplay = fDip.ToString(sFormat);
				oTextSize = oGraphics.MeasureString(sDisplay, oTextFont);
				PointF oLowText = new PointF(oBounds.X - (oTextSize.Width / 2) + (oDisp.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling) - (oDispOffset.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling), oBounds.Bottom + 5);
				PointF oUpDash = new PointF(oBounds.X + (oDisp.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling) - (oDispOffset.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling), oBounds.Top);

				if (oUpDash.X > oBounds.Left && oUpDash.X < oBounds.Right)
					arrHDashes.Add(oUpDash.X);
				if (!bSkip && (DisplayMode & GraphDisplayModes.Grid) > 0)
					if (oUpDash.X >= oBounds.Left && oUpDash.X <= oBounds.Right)
						oGraphics.DrawString(sDisplay, goSmallFont, Brushes.Black, oLowText);
				if (bSkipMarks)
					bSkip = !bSkip;
				fCur += fHStepSize;
			}
			// With a user offset, a second walk goes from the start down to minus the offset, so
			// distances before zero get marks too; the start mark is skipped because the first
			// walk already drew it.
			if (Traces.ActiveTrace.UserOffset.InCurrentUnits > 0)
			{
				bSkip = false;
				double d = Math.Round(oStart.InCurrentUnits, 3);
				while (d >= Math.Round(0 - Traces.ActiveTrace.UserOffset.InCurrentUnits, 3))
				{
					TraceDistance oDisp = new TraceDistance(Traces.ActiveTrace);
					oDisp.SetInUnits(Traces.ActiveTrace.DistanceUnits, (float)d);
					if (oDisp != oStart)
					{
						float fDip = oDisp.InCurrentUnits;
						sDisplay = fDip.ToString(sFormat);
						oTextSize = oGraphics.MeasureString(sDisplay, oTextFont);
						PointF oLowText = new PointF(oBounds.X - (oTextSize.Width / 2) + (oDisp.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling) - (oDispOffset.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling), oBounds.Bottom + 5);
						PointF oUpDash = new PointF(oBounds.X + (oDisp.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling) - (oDispOffset.GetInUnits(Traces.ActiveTrace.DistanceUnits) * fHorizScaling), oBounds.Top);

						if (oUpDash.X > oBounds.Left && oUpDash.X < oBounds.Right)
							arrHDashes.Add(oUpDash.X);
						if (!bSkip && oUpDash.X >= oBounds.Left && oUpDash.X <= oBounds.Right
							&& (DisplayMode & GraphDisplayModes.Grid) > 0)
							oGraphics.DrawString(sDisplay, oTextFont, Brushes.Black, oLowText);
						if (bSkipMarks)
							bSkip = !bSkip;
					}
					d -= fHStepSize;
				}
			}

			Pen penHoriz = new Pen(GridColor);
			Pen penVert = new Pen(Color.FromArgb(242, 242, 242));
			SolidBrush penDots = new SolidBrush(GridColor);
			System.Drawing.Drawing2D.HatchBrush brushHatch = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, GridColor, Color.White);
			Pen penLines = new Pen(brushHatch);

			// Draw Horizontal dashes
			if (arrHcoord.Count > 0)
			{
				float fHStep = (float)dVStepSizePx / 5f;
				bool bVisit = true;
				foreach (float position in arrHcoord)
				{
					switch (GridStyle)
					{
						case GridLineStyles.Solid:
							oGraphics.DrawLine(penHoriz, oBounds.X, position, oBounds.X + oBounds.Width, position);
							break;
						case GridLineStyles.Dashed:
							oGraphics.DrawLine(penLines, oBounds.X, position, oBounds.X + oBounds.Width, position);
							break;
						case GridLineStyles.Dotted:
							if (arrHDashes.Count > 1)
							{
								if (bVisit)
								{
									bVisit = false;
									for (int nFDot = 1; nFDot < 5; nFDot++)
									{
										if (position - (nFDot * fHStep) > oBounds.Y)
										{
											foreach (float fVDot in arrHDashes)
												oGraphics.FillRectangle(penDots, fVDot, position - (nFDot * fHStep), 1, 1);
										}
									}
								}
								for (int nFDot = 0; nFDot < 5; nFDot++)
								{
									if (position + (nFDot * fHStep) < oBounds.Bottom)
									{
										foreach (float fVDot in arrHDashes)
											oGraphics.FillRectangle(penDots, fVDot, position + (nFDot * fHStep), 1, 1);
									}
								}
							}
							break;
						case GridLineStyles.Grid:
							oGraphics.DrawLine(penHoriz, oBounds.X, position, oBounds.X + oBounds.Width, position);
							if (bVisit)
							{
								bVisit = false;
								for (int nFDot = 1; nFDot < 5; nFDot++)
								{
									if (position - (nFDot * fHStep) > oBounds.Y)
									{
										oGraphics.DrawLine(penVert, oBounds.X, position - (nFDot * fHStep), oBounds.X + oBounds.Width, position - (nFDot * fHStep));
									}
								}
							}
							for (int nFDot = 1; nFDot < 5; nFDot++)
							{
								if (position + (nFDot * fHStep) < oBounds.Bottom)
								{
									oGraphics.DrawLine(penVert, oBounds.X, position + (nFDot * fHStep), oBounds.X + oBounds.Width, position + (nFDot * fHStep));
								}
							}
							break;
					}
				}
			}
			// Draw VStep marks
			if (arrHDashes.Count > 1)
			{
				// The sub-step for vertical lines is one fifth of the gap between the first two
				// recorded x positions, so this part needs at least two of them.
				float fVStep = ((float)arrHDashes[1] - (float)arrHDashes[0]) / 5f;
				bool bVisit = true;
				foreach (float position in arrHDashes)
				{
					switch (GridStyle)
					{
						case GridLineStyles.Solid:
							oGraphics.DrawLine(penHoriz, position, oBounds.Top, position, oBounds.Bottom);
							break;
						case GridLineStyles.Dashed:
							oGraphics.DrawLine(penLines, position, oBounds.Top, position, oBounds.Bottom);
							break;
						case GridLineStyles.Dotted:
							if (arrHcoord.Count > 0)
							{
								if (bVisit)
								{
									bVisit = false;
									for (int nFDot = 1; nFDot < 5; nFDot++)
									{
										if (position - (nFDot * fVStep) > oBounds.X)
										{
											foreach (float fVDot in arrHcoord)
												oGraphics.FillRectangle(penDots, position - (nFDot * fVStep), fVDot, 1, 1);
										}
									}
								}
								for (int nFDot = 1; nFDot < 5; nFDot++)
								{
									if (position + (nFDot * fVStep) < oBounds.Right)
									{
										foreach (float fVDot in arrHcoord)
											oGraphics.FillRectangle(penDots, position + (nFDot * fVStep), fVDot, 1, 1);
									}
								}
							}
							break;
						case GridLineStyles.Grid:
							oGraphics.DrawLine(penHoriz, position, oBounds.Top, position, oBounds.Bottom);
							if (bVisit)
							{
								bVisit = false;
								for (int nFDot = 1; nFDot < 5; nFDot++)
								{
									if (position - (nFDot * fVStep) > oBounds.X)
									{
										oGraphics.DrawLine(penVert, position - (nFDot * fVStep), oBounds.Top, position - (nFDot * fVStep), oBounds.Bottom);
									}
								}
							}
							for (int nFDot = 1; nFDot < 5; nFDot++)
							{
								if (position + (nFDot * fVStep) < oBounds.Right)
								{
									oGraphics.DrawLine(penVert, position + (nFDot * fVStep), oBounds.Top, position + (nFDot * fVStep), oBounds.Bottom);
								}
							}
							break;
					}
				}
			}
			// The unit abbreviation goes past the bottom-right corner of the plot.
			if ((DisplayMode & GraphDisplayModes.Grid) > 0)
				oGraphics.DrawString(Traces.ActiveTrace.Range.DistanceUnitsAbbrev, oTextFont, Brushes.Black, new PointF(oBounds.Right + 10, oBounds.Bottom + 5));

			penHoriz.Dispose();
			penLines.Dispose();
			penVert.Dispose();
			penDots.Dispose();
			brushHatch.Dispose();
			oTextFont.Dispose();
		}

		/// <summary>
		/// Centres the text in a rectangle of oBounds' size placed at the graphics origin; oBounds'
		/// X and Y are not used.
		/// </summary>
		private static void DrawCenteredMessage(Rectangle oBounds, string sMessage, Font oOutputFont, PaintEventArgs e)
		{
			SizeF oSzFMessage
				= e.Graphics.MeasureString(sMessage, oOutputFont);
			float x = oBounds.Width / 2 - oSzFMessage.Width / 2;
			float y = oBounds.Height / 2 - oSzFMessage.Height / 2;
			e.Graphics.DrawString(sMessage, oOutputFont, Brushes.Black, new PointF(x, y));
		}

		/// <summary>
		/// Computes the visible distance window. Unzoomed, it is 0…DisplayRange. Zoomed, its width
		/// is DisplayRange/HZoomFactor, centred between the two cursors when they fit, or else on
		/// the active cursor, then shifted back inside 0…DisplayRange. Without an active trace it
		/// throws ArgumentException, which ResetHorizontal catches.
		/// </summary>
		public void CalcHorizRange(out TraceDistance oLeft, out TraceDistance oRight)
		{
			if (mTraces == null || mTraces.ActiveTrace == null)
				throw new ArgumentException("An active trace must be selected before calculations can be completed.");

			oRight = new TraceDistance(this.Traces.ActiveTrace);
			oLeft = new TraceDistance(this.Traces.ActiveTrace);

			TraceDistance oMin = new TraceDistance(this.Traces.ActiveTrace);
			TraceDistance oMax = new TraceDistance(this.Traces.ActiveTrace);
			oMax.RawMillimeters = ((CDrawnTrace)Traces.ActiveTrace).DisplayRange.RawMillimeters;
			if (Traces.ActiveTrace.HZoomFactor > 1)
			{
				TraceSpan oDispRange = new TraceSpan(this.Traces.ActiveTrace);
				oDispRange.RawMillimeters = ((CDrawnTrace)Traces.ActiveTrace).DisplayRange.RawMillimeters / Traces.ActiveTrace.HZoomFactor;

				TraceSpan oDistToCursorSpan = new TraceSpan(Traces.ActiveTrace);
				oDistToCursorSpan = Traces.ActiveTrace.Cursors[1].Location - Traces.ActiveTrace.Cursors[0].Location;
				// Example: range 10,000 m, zoom 4 gives a 2,500 m window; cursors at 3,000 and
				// 4,000 m fit, so left = 3,000 + 500 − 1,250 = 2,250 m and right = 4,750 m.
				if (Math.Abs(oDistToCursorSpan.RawMillimeters) <= oDispRange.RawMillimeters)
					oLeft.RawMillimeters = Traces.ActiveTrace.Cursors[0].Location.RawMillimeters
						+ oDistToCursorSpan.RawMillimeters / 2
						- oDispRange.RawMillimeters / 2;
				else
					oLeft.RawMillimeters = Traces.ActiveTrace.Cursors.ActiveCursor.Location.RawMillimeters
						- oDispRange.RawMillimeters / 2;
				if (oLeft < oMin)
					oLeft = oMin;
				oRight = oLeft + oDispRange;
				if (oRight > oMax)
				{
					oRight = oMax;
					oLeft = oRight - oDispRange;
				}
			}
			else
			{
				oLeft = oMin;
				oRight = oMax;
			}
		}

		/// <summary>
		/// Draws the centred message, then the logo flush with the bottom-right corner of a
		/// rectangle of oBounds' size.
		/// </summary>
		private static void DrawMessageWLogo(Rectangle oBounds, string message, Font oOutputFont, PaintEventArgs e, System.Drawing.Image oLogoImage)
		{
			try
			{
				DrawCenteredMessage(oBounds, message, oOutputFont, e);

				float x = oBounds.Width - oLogoImage.Width; //Width
				float y = oBounds.Height - oLogoImage.Height; //Height

				e.Graphics.DrawImage(oLogoImage,
					new PointF(x, y));
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Outlines the control with a red cross, then shows the exception message with the logo.
		/// </summary>
		private void DrawError(Exception exc, PaintEventArgs e)
		{
			DrawX(e);
			DrawMessageWLogo(this.Bounds, exc.Message, goNormalFont, e, Jalvinor.Windows.Otdr.Properties.Resources.MedJalvinorLogo);
		}

		/// <summary>
		/// Draws the four edges of the control, then both diagonals, with a 2-pixel red pen.
		/// </summary>
		private void DrawX(PaintEventArgs e)
		{
			Pen pXStyle = new Pen(Brushes.Red, 2);

			e.Graphics.DrawLine(pXStyle, 0, 0, this.Width, 0);
			e.Graphics.DrawLine(pXStyle, 0, this.Height, this.Width, this.Height);
			e.Graphics.DrawLine(pXStyle, 0, 0, 0, this.Height);
			e.Graphics.DrawLine(pXStyle, this.Width, 0, this.Width, this.Height);

			e.Graphics.DrawLine(pXStyle, 0, 0, this.Width, this.Height);
			e.Graphics.DrawLine(pXStyle, 0, this.Height, this.Width, 0);

			pXStyle.Dispose();
		}

		/// <summary>
		/// Doubles the horizontal zoom of every trace that stays within HZoomMax; the second test
		/// skips a factor that doubling would not increase, such as zero. The view is recomputed
		/// only when some trace changed.
		/// </summary>
		public void HZoomIn()
		{
			bool bZoomed = false;
			foreach (CTrace oTrace in this.Traces)
			{
				if (oTrace.HZoomFactor * 2 <= HZoomMax && (oTrace.HZoomFactor * 2) > oTrace.HZoomFactor)
				{
					bZoomed = true;
					oTrace.HZoomFactor = (short)(oTrace.HZoomFactor * 2);
					oTrace.Zoomed = true;
				}
			}
			if (bZoomed)
			{
				ResetHorizontal();
				Reset();
			}
		}

		/// <summary>
		/// Halves each factor of 2 or more (integer division, so 3 becomes 1); a trace already at 1
		/// is left unchanged and marked not zoomed.
		/// </summary>
		public void HZoomOut()
		{
			bool bZoomed = false;
			foreach (CTrace oTrace in this.Traces)
			{
				if ((oTrace.HZoomFactor / 2) > 0)
				{
					bZoomed = true;
					oTrace.HZoomFactor = (short)(oTrace.HZoomFactor / 2);
				}
				else
				{
					oTrace.Zoomed = false;
				}
			}
			if (bZoomed)
			{
				ResetHorizontal();
				Reset();
			}
		}

		/// <summary>
		/// Same doubling rule as HZoomIn, capped at VZoomMax, followed by a vertical re-layout.
		/// </summary>
		public void VZoomIn()
		{
			bool bZoomed = false;
			foreach (CTrace oTrace in this.Traces)
			{
				if (oTrace.VZoomFactor * 2 <= VZoomMax && (oTrace.VZoomFactor * 2) > oTrace.VZoomFactor)
				{
					bZoomed = true;
					oTrace.Zoomed = true;
					oTrace.VZoomFactor = (short)(oTrace.VZoomFactor * 2);
				}
			}
			if (bZoomed)
			{
				ResetVertical();
				Reset();
			}
		}

		/// <summary>
		/// Halves each vertical factor of 2 or more; factors of 1 stay unchanged.
		/// </summary>
		public void VZoomOut()
		{
			bool bZoomed = false;
			foreach (CTrace oTrace in this.Traces)
			{
				if ((oTrace.VZoomFactor / 2) > 0)
				{
					bZoomed = true;
					oTrace.VZoomFactor = (short)(oTrace.VZoomFactor / 2);
				}
			}
			if (bZoomed)
			{
				ResetVertical();
				Reset();
			}
		}

		/// <summary>
		/// Discards the cached background so the next paint rebuilds it, resets the child mini
		/// graph too, and repaints immediately.
		/// </summary>
		public void Reset()
		{
			if (this.Child != null)
				this.Child.Reset();
			if (mimgStored != null)
				mimgStored.Dispose();
			mimgStored = null;
			Refresh();
		}

		/// <summary>
		/// Gives every trace the range of the longest trace as its DisplayRange, so all traces
		/// share one horizontal scale. The visible window and meters per pixel come from that
		/// trace. With no traces the ArgumentException is caught and the previous window is kept.
		/// </summary>
		public void ResetHorizontal()
		{
			ResetGraphBounds();
			try
			{
				try
				{
					if (mTraces != null)
					{
						if (mTraces.Count > 0)
						{
							CDrawnTrace oMaxTrace = Traces.ActiveTrace as CDrawnTrace;
							foreach (CDrawnTrace oDrawnTrace in Traces)
								if (oDrawnTrace.Range > oMaxTrace.Range)
									oMaxTrace = oDrawnTrace;
							foreach (CDrawnTrace oDrawnTrace in Traces)
								oDrawnTrace.DisplayRange = oMaxTrace.Range;
							CalcHorizRange(out moLeft, out moRight);
							mfMetersPerPixel = oMaxTrace.MetersPerPixel(moGraphBounds);
						}
						else
							throw new ArgumentException();
					}
					else
						throw new ArgumentException();
				}
				catch (ArgumentException)
				{
					return;
				}
				// The Mini graph always starts its labels at zero; otherwise the offset is the
				// distance from zero to the left edge.
				if (this.SizeMode == GraphSizeModes.Mini)
				{
					moHorizOffset.Points = 0;
				}
				else
				{
					TraceDistance oZeroMark = new TraceDistance(mTraces.ActiveTrace, 0);
					moHorizOffset = moLeft - oZeroMark;
				}
			}
			catch
			{
				return;
			}
		}

		/// <summary>
		/// When the grid is shown, widens the margins to fit sample labels in the small font;
		/// margins only ever grow here. The plot bounds are then refreshed from DrawBounds.
		/// </summary>
		private void ResetGraphBounds()
		{
			using (Graphics g = CreateGraphics())
			{
				if ((DisplayMode & GraphDisplayModes.Grid) > 0)
				{
					SizeF dbSzF = g.MeasureString("-0.999 dB", goSmallFont);
					SizeF mSzF = g.MeasureString("16,000 m", goSmallFont);
					if (mnLeftRightMargin < dbSzF.Width)
						mnLeftRightMargin = (int)dbSzF.Width + 4;
					if (mnBottomMargin < dbSzF.Height)
						this.mnBottomMargin = (int)mSzF.Height + 4;
				}
				moGraphBounds = DrawBounds;
			}
		}

		/// <summary>
		/// Sets dB per pixel so the highest maximum power fills the plot height. In full size it is
		/// divided by the active trace's vertical zoom and taken as the largest over all traces, so
		/// every trace fits, and the vertical offset is recomputed. Exceptions leave the previous
		/// values.
		/// </summary>
		public void ResetVertical()
		{
			if (Traces == null
				|| Traces.ActiveTrace == null
				|| this.Size.Height <= 0)
				return;
			ResetGraphBounds();

			// Get the highest point of all traces
			try
			{
				if (this.SizeMode == GraphSizeModes.Mini)
				{
					mfdBPerPixel = ((CDrawnTrace)Traces.ActiveTrace).FindMaximumPowerLevel(Traces.ActiveTrace.GetDataPointArray()) / moGraphBounds.Height;
				}
				else
				{
					mfdBPerPixel = ((CDrawnTrace)Traces.ActiveTrace).FindMaximumPowerLevel(Traces.ActiveTrace.GetDataPointArray()) / moGraphBounds.Height / Traces.ActiveTrace.VZoomFactor;
					foreach (CDrawnTrace oCTrace in this.mTraces)
					{
						float fBPerPixel = oCTrace.FindMaximumPowerLevel(oCTrace.GetDataPointArray()) / moGraphBounds.Height / Traces.ActiveTrace.VZoomFactor;
						if (fBPerPixel > mfdBPerPixel)
							mfdBPerPixel = fBPerPixel;
					}
					mnVertOffset = ((CDrawnTrace)Traces.ActiveTrace).CalcVertOffset(moGraphBounds, mfdBPerPixel);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Toggles the active cursor between 0 and 1 (any other index becomes 0) on the active
		/// trace. AuditCursors then copies it to every trace before listeners are told; failures
		/// are swallowed.
		/// </summary>
		public void DoSwapCursor()
		{
			try
			{
				switch (mTraces.ActiveTrace.Cursors.ActiveCursorIndex)
				{
					case 0:
						mTraces.ActiveTrace.Cursors.ActiveCursorIndex = 1;
						break;
					case 1:
						mTraces.ActiveTrace.Cursors.ActiveCursorIndex = 0;
						break;
					default:
						mTraces.ActiveTrace.Cursors.ActiveCursorIndex = 0;
						break;
				}
				AuditCursors();
				OnActiveCursorChanged();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Replaces the LSA line with the one for eMode (TwoPoint for unknown modes) and gives it
		/// the traces; the old line is disposed. Nothing happens while Traces is null, so the mode
		/// is not recorded then.
		/// </summary>
		public void SetLSAMode(LSAModes eMode)
		{
			if (Traces != null)
			{
				if (mLSALine != null)
					mLSALine.Dispose();
				meLSAMode = eMode;
				switch (eMode)
				{
					case LSAModes.TwoPoint:
						mLSALine = new CLSATwoPoint();
						break;
					case LSAModes.Single:
						mLSALine = new CLSASingle();
						break;
					case LSAModes.Multiple:
						mLSALine = new CLSAMultiple();
						break;
					case LSAModes.Attenuation:
						mLSALine = new CLSAFiberAtten();
						break;
					case LSAModes.Start:
						mLSALine = new CLSAStart();
						break;
					case LSAModes.End:
						mLSALine = new CLSAEnd();
						break;
					default:
						mLSALine = new CLSATwoPoint();
						break;
				}
				mLSALine.Traces = Traces;
			}
		}

		/// <summary>
		/// Drops the current LSA line, rebuilds the default LSA table, then Init recreates the line
		/// for the stored mode and re-lays out the graph.
		/// </summary>
		public void ResetLSA()
		{
			if (mLSALine != null)
				mLSALine.Dispose();
			mLSALine = null;
			CLSALine.CreateLSADefaultTable();
			Init();
		}

		/// <summary>
		/// Remembers the active trace's zoom factors and sets every trace to 1 in both directions;
		/// it does nothing if the active trace is already unzoomed.
		/// </summary>
		public void UnZoom()
		{
			if (Traces.ActiveTrace.HZoomFactor > 1 || Traces.ActiveTrace.VZoomFactor > 1)
			{
				mnStoredHZoom = Traces.ActiveTrace.HZoomFactor;
				mnStoredVZoom = Traces.ActiveTrace.VZoomFactor;
				foreach (CTrace oTrace in Traces)
				{
					oTrace.HZoomFactor = 1;
					oTrace.VZoomFactor = 1;
				}
				ResetVertical();
				ResetHorizontal();
				Reset();
			}
		}

		/// <summary>
		/// Applies the factors saved by UnZoom to every trace; the saved values stay, so calling it
		/// again reapplies them.
		/// </summary>
		public void ReZoom()
		{
			if (mnStoredHZoom > 1 || mnStoredVZoom > 1)
			{
				foreach (CTrace oTrace in Traces)
				{
					oTrace.HZoomFactor = mnStoredHZoom;
					oTrace.VZoomFactor = mnStoredVZoom;
				}
				ResetVertical();
				ResetHorizontal();
				Reset();
			}
		}

		/// <summary>
		/// Moves the active cursor right by one pixel's worth of data points, at least 1 (3.7
		/// points per pixel gives 3), on each trace where it stays below DataPointCount. Moving is
		/// set during AuditCursors so the other cursor is pushed if needed, then the view is
		/// re-laid out and listeners are told.
		/// </summary>
		public void NudgeRight()
		{
			if (mTraces.Count > 0)
			{
				float fAcc = ((CDrawnTrace)Traces.ActiveTrace).PointsPerPixel(this.mfMetersPerPixel, moGraphBounds);
				if (fAcc < 1)
					fAcc = 1;
				foreach (CTrace oTrace in Traces)
				{
					if (mTraces.ActiveTrace.Cursors.ActiveCursorIndex == CursorA.Index)
					{
						this.CursorA.Moving = true;
						if (oTrace.Cursors[CursorA.Index].Location.Points + (int)fAcc < oTrace.DataPointCount)
							oTrace.Cursors[CursorA.Index].Location.Points += (int)fAcc;
					}
					else
					{
						this.CursorB.Moving = true;
						if (oTrace.Cursors[CursorB.Index].Location.Points + (int)fAcc < (oTrace.DataPointCount))
							oTrace.Cursors[CursorB.Index].Location.Points += (int)fAcc;
					}
				}
				AuditCursors();
				CursorA.Moving = false;
				CursorB.Moving = false;
				ResetHorizontal();
				ResetVertical();
				Reset();
				OnGraphCursorsMoved();
			}
		}

		/// <summary>
		/// Mirror of NudgeRight: the step is taken only when the new point index stays above zero.
		/// </summary>
		public void NudgeLeft()
		{
			if (mTraces.Count > 0)
			{
				float fAcc = ((CDrawnTrace)Traces.ActiveTrace).PointsPerPixel(this.mfMetersPerPixel, moGraphBounds);
				if (fAcc < 1)
					fAcc = 1;
				foreach (CTrace oTrace in Traces)
				{
					if (mTraces.ActiveTrace.Cursors.ActiveCursorIndex == CursorA.Index)
					{
						this.CursorA.Moving = true;
						if (oTrace.Cursors[CursorA.Index].Location.Points - (int)fAcc > 0)
							oTrace.Cursors[CursorA.Index].Location.Points -= (int)fAcc;
					}
					else
					{
						this.CursorB.Moving = true;
						if (oTrace.Cursors[CursorB.Index].Location.Points - (int)fAcc > 0)
							oTrace.Cursors[CursorB.Index].Location.Points -= (int)fAcc;
					}
				}
				AuditCursors();
				CursorA.Moving = false;
				CursorB.Moving = false;
				ResetHorizontal();
				ResetVertical();
				Reset();
				OnGraphCursorsMoved();
			}
		}

		/// <summary>
		/// Puts the active cursor of the active trace at oLoc, copies both cursor positions to
		/// every trace, and briefly marks the active cursor as moving so AuditCursors pushes the
		/// other cursor out of its way. The view is then recomputed and listeners are told.
		/// </summary>
		public void MoveToEvent(TraceDistance oLoc)
		{
			int nActiveCursorIndex = mTraces.ActiveTrace.Cursors.ActiveCursorIndex;
			mTraces.ActiveTrace.Cursors.ActiveCursor.Location.SetInUnits(DistanceUnitTypes.Meters, oLoc.GetInUnits(DistanceUnitTypes.Meters));
			foreach (CTrace oTrace in mTraces)
			{
				oTrace.Cursors[mCursorA.Index].Location.SetInUnits(DistanceUnitTypes.Meters, mTraces.ActiveTrace.Cursors[mCursorA.Index].Location.GetInUnits(DistanceUnitTypes.Meters));
				oTrace.Cursors[mCursorB.Index].Location.SetInUnits(DistanceUnitTypes.Meters, mTraces.ActiveTrace.Cursors[mCursorB.Index].Location.GetInUnits(DistanceUnitTypes.Meters));
			}
			mCursorA.Moving = nActiveCursorIndex == CursorA.Index;
			mCursorB.Moving = nActiveCursorIndex == CursorB.Index;
			AuditCursors();
			mCursorA.Moving = false;
			mCursorB.Moving = false;
			ResetVertical();
			ResetHorizontal();
			Reset();
			OnGraphCursorsMoved();
		}

		/// <summary>
		/// Sets the margins, refreshes the plot bounds, then runs the size-change path to recompute
		/// scales and repaint.
		/// </summary>
		public void SetMargins(int nTopMargin, int nBottomMargin, int nLeftRightMargin)
		{
			mnTopMargin = nTopMargin;
			mnBottomMargin = nBottomMargin;
			mnLeftRightMargin = nLeftRightMargin;
			this.moGraphBounds = DrawBounds;
			OnSizeChanged(new EventArgs());
		}

		/// <summary>
		/// Platform-invoke declarations for GDI device-context and block-transfer functions in
		/// gdi32.dll.
		/// </summary>
		[DllImport("gdi32.dll")]
		private static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest,
			int nWidth, int nHeight, IntPtr hObjSource,
			int nXSrc, int nYSrc, TernaryRasterOperations dwRop);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Raster-operation codes for BitBlt's dwRop argument.
		/// </summary>
		private enum TernaryRasterOperations : uint
		{
			SRCCOPY = 0x00CC0020, /* dest = source*/
			SRCPAINT = 0x00EE0086, /* dest = source OR dest*/
			SRCAND = 0x008800C6, /* dest = source AND dest*/
			SRCINVERT = 0x00660046, /* dest = source XOR dest*/
			SRCERASE = 0x00440328, /* dest = source AND (NOT dest )*/
			NOTSRCCOPY = 0x00330008, /* dest = (NOT source)*/
			NOTSRCERASE = 0x001100A6, /* dest = (NOT src) AND (NOT dest)*/
			MERGECOPY = 0x00C000CA, /* dest = (source AND pattern)*/
			MERGEPAINT = 0x00BB0226, /* dest = (NOT source) OR dest*/
			PATCOPY = 0x00F00021, /* dest = pattern*/
			PATPAINT = 0x00FB0A09, /* dest = DPSnoo*/
			PATINVERT = 0x005A0049, /* dest = pattern XOR dest*/
			DSTINVERT = 0x00550009, /* dest = (NOT dest)*/
			BLACKNESS = 0x00000042, /* dest = BLACK*/
			WHITENESS = 0x00FF0062, /* dest = WHITE*/
		}

		/// <summary>
		/// Highlights an event of the active trace with the single-event fit line (index -1
		/// clears it and restores the LSA mode saved on entry).
		/// </summary>
		public void EnhanceEvent(int nEventIndex)
		{
			if (nEventIndex >= 0)
			{
				// The mode is saved only on the first highlight, so moving from one event to
				// another still restores the mode in use before any highlighting.
				if (mnEnhanceEvent == -1)
					prevMode = LSAMode;
				SetLSAMode(LSAModes.Single);
				mLSALine.SetOffsets(mTraces.ActiveTrace, nEventIndex);
				mnEnhanceEvent = nEventIndex;
			}
			else
			{
				mnEnhanceEvent = -1;
				SetLSAMode(prevMode);
			}
			Refresh();
		}

		/// <summary>
		/// Index into the active trace's events that OnPaint highlights; -1 means none.
		/// </summary>
		private int mnEnhanceEvent = -1;
		/// <summary>
		/// LSA mode to restore when EnhanceEvent is called with a negative index.
		/// </summary>
		private LSAModes prevMode;
	}
}
