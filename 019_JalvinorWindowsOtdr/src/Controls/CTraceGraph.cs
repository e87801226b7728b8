/*
 * Draws reflectometer traces into a cached bitmap, then on each paint overlays the cursors,
 * events, loss-analysis line and highlighted event on top of that bitmap. Changes to zoom, size,
 * margins or traces go through ResetVertical, which sets dB per pixel and the vertical offset, and
 * ResetHorizontal, which sets the shared display range, the visible window moLeft–moRight and
 * meters per pixel. Reset then drops the cached bitmap, so the next OnPaint rebuilds it through
 * SetBufferedTraces and DrawRange. Mouse handlers and the nudge, swap and move-to-event methods
 * move each cursor on every trace in the collection together. They then call AuditCursors to keep
 * A at or left of B and inside the range, and re-window the view when the active cursor falls
 * outside it. Without an active trace, a drawable area or a window, OnPaint shows the control's
 * text instead.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using PdfSharp.Drawing;

namespace Jalvinor.Windows.Otdr.Controls
{
	public class CTraceGraph : Control
	{
		//Const (max values are because you can only tell if a pixel is on or not;  the horiz one is set because you can only click once per on or off section)
		private const int VZoomMax = 256;
		private const int HZoomMax = 512; //Worst case, 0.0536 meter (1mm rounded up) wide pixel means 512 zoom sets it to 1.342 feet, or just over an inch

		//GDI helper functions
		[DllImport("gdi32.dll")]
		private	static	extern	bool	BitBlt(IntPtr	hObject,	int	nXDest,	int	nYDest,	int	nWidth,	int	nHeight,	IntPtr	hObjSource,	int	nXSrc,	int	nYSrc,	TernaryRasterOperations	dwRop);
		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)] 
		private static extern IntPtr CreateCompatibleDC(IntPtr hdc); 

		[DllImport("gdi32.dll",ExactSpelling=true,SetLastError=true)] 
		private static extern bool DeleteDC(IntPtr hdc); 

		[DllImport("gdi32.dll",ExactSpelling=true,SetLastError=true)] 
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj); 

		[DllImport("gdi32.dll",ExactSpelling=true,SetLastError=true)] 
		private static extern bool DeleteObject(IntPtr hObject); 

		/// <summary>
		/// Raster operation codes for BitBlt; OnPaint only uses SRCCOPY, which copies the source
		/// pixels straight over the destination.
		/// </summary>
		private enum TernaryRasterOperations : uint
		{
			SRCCOPY = 0x00CC0020,
			SRCPAINT = 0x00EE0086,
			SRCAND = 0x008800C6,
			SRCINVERT = 0x00660046,
			SRCERASE = 0x00440328,
			NOTSRCCOPY = 0x00330008,
			NOTSRCERASE = 0x001100A6,
			MERGECOPY = 0x00C000CA,
			MERGEPAINT = 0x00BB0226,
			PATCOPY = 0x00F00021,
			PATPAINT = 0x00FB0A09,
			PATINVERT = 0x005A0049,
			DSTINVERT = 0x00550009,
			BLACKNESS = 0x00000042,
			WHITENESS = 0x00FF0062
		}

		//Brushes
		private Brush brushReceive;
		/// <summary>
		/// Translucent fills for the receive cable, launch cable and front-panel-offset regions
		/// drawn by DrawRange; the Color… setters below create them and dispose the brush they
		/// replace.
		/// </summary>
		private Brush brushLaunch;
		private Brush brushFPO;

		//Graph
		private Jalvinor.CF.OTDR.Logic.CTraces mTraces;
		private CDrawnCursor mCursorA;
		private CDrawnCursor mCursorB;
		private GraphSizeModes moCurrentSizeMode;
		private GraphDisplayModes moCurrentDisplayMode;
		private int mnTopMargin;
		private int mnBottomMargin;
		private int mnLeftRightMargin;
		/// <summary>
		/// Cached picture of grid, labels, region shading and traces; null means stale, and OnPaint
		/// rebuilds it before the next blit.
		/// </summary>
		private Bitmap mimgStored;
		private Cursor curStoredA;
		private Cursor curStoredB;
		/// <summary>
		/// Plotting rectangle inside the margins; only SetMargins and ResetGraphBounds refresh it,
		/// and every pixel/distance conversion uses its X, Y, Width and Height.
		/// </summary>
		private Rectangle moGraphBounds;
		private CLSALine mLSALine;
		private LSAModes meLSAMode;
		/// <summary>
		/// Vertical scale set by ResetVertical; paint code divides it again by the active trace's
		/// effective vertical zoom where it needs the zoomed value.
		/// </summary>
		private float mfdBPerPixel;
		/// <summary>
		/// Horizontal scale set by ResetHorizontal from the trace with the greatest range; mouse
		/// mapping and hit-testing divide it by the active trace's effective horizontal zoom.
		/// </summary>
		private float mfMetersPerPixel;
		/// <summary>
		/// Vertical offset returned by CalcVertOffset and passed to every trace's Draw call.
		/// </summary>
		private int mnVertOffset;
		/// <summary>
		/// Distance from zero to the left edge of the view; Mini mode forces it to zero points.
		/// </summary>
		private Jalvinor.CF.OTDR.Logic.TraceSpan moHorizOffset;
		/// <summary>
		/// Right and left edges of the visible window from CalcHorizRange; they stay null until
		/// ResetHorizontal succeeds, and OnPaint draws no traces while either is null.
		/// </summary>
		private Jalvinor.CF.OTDR.Logic.TraceDistance moRight;
		private Jalvinor.CF.OTDR.Logic.TraceDistance moLeft;
		private static Font goNormalFont = new Font("Arial", 12);
		private static Font goSmallFont = new Font("Arial", 10);
		private static Color clrUnviewedRegion = Color.LightGray;
		//Graph-specific events
		public event CursorsChangedEvent GraphCursorsMoved;
		public event CursorsChangedEvent ActiveCursorChanged;
		private Color mGridColor = Color.LightGray;

		/// <summary>
		/// Raises GraphCursorsMoved, then checks the active cursor against the visible window; if
		/// it lies outside moLeft–moRight, the window is recalculated and the bitmap discarded so
		/// the view follows the cursor. Each step of the chain is null-checked.
		/// </summary>
		private void OnGraphCursorsMoved()
		{
			if (GraphCursorsMoved != null)
			{
				GraphCursorsMoved(new EventArgs());
			}
			if (this.mTraces != null && this.mTraces.ActiveTrace != null && this.mTraces.ActiveTrace.Cursors != null
				&& this.mTraces.ActiveTrace.Cursors.ActiveCursor != null && this.moLeft != null && this.moRight != null)
			{
				if ((this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters) > this.moRight.GetInUnits(DistanceUnitTypes.Meters))
					|| (this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters) < this.moLeft.GetInUnits(DistanceUnitTypes.Meters)))
				{
					this.ResetHorizontal();
					this.Reset();
				}
			}
		}
		/// <summary>
		/// Same re-windowing as OnGraphCursorsMoved, after raising ActiveCursorChanged; unlike that
		/// method it reads the traces, active trace and window edges without first checking them
		/// for null.
		/// </summary>
		private void OnActiveCursorChanged()
		{
			if (ActiveCursorChanged != null)
			{
				ActiveCursorChanged(new EventArgs());
			}
			if ((this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters) > this.moRight.GetInUnits(DistanceUnitTypes.Meters))
				|| (this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.GetInUnits(DistanceUnitTypes.Meters) < this.moLeft.GetInUnits(DistanceUnitTypes.Meters)))
			{
				this.ResetHorizontal();
				this.Reset();
			}
		}

		/// <summary>
		/// Sets the traces that this graph will manage onto this control for display
		/// </summary>
		/// <value>The traces that this object will control and display.</value>
		[Browsable(false)]
		public Jalvinor.CF.OTDR.Logic.CTraces Traces
		{
			get
			{
				return this.mTraces;
			}
			set
			{
				// A null assignment is ignored and the current collection is kept.
				if (value != null)
				{
					if (this.mTraces != null)
					{
						this.mTraces.ActiveTraceChanged -= new ObjectChangedEventHandler(this.traces_ActiveTraceChanged);
					}
					this.mTraces = value;
					// Subscribing lets a change of active trace rerun Init and re-audit the
					// cursors through traces_ActiveTraceChanged.
					this.mTraces.ActiveTraceChanged += new ObjectChangedEventHandler(this.traces_ActiveTraceChanged);
				}
			}
		}

		private CTraceMiniGraph mChild;
		public CTraceMiniGraph Child
		{
			get { return this.mChild; }
			set { this.mChild = value; }
		}

		/// <summary>
		/// Write-only; disposes the previous launch brush before creating the new one, and the next
		/// bitmap rebuild picks it up.
		/// </summary>
		public Color ColorLaunchCable
		{
			set
			{
				if (this.brushLaunch != null)
				{
					this.brushLaunch.Dispose();
				}
				this.brushLaunch = new SolidBrush(value);
			}
		}

		public Color ColorFrontPanelOffset
		{
			set
			{
				if (this.brushFPO != null)
				{
					this.brushFPO.Dispose();
				}
				this.brushFPO = new SolidBrush(value);
			}
		}

		public Color ColorReceiveCable
		{
			set
			{
				if (this.brushReceive != null)
				{
					this.brushReceive.Dispose();
				}
				this.brushReceive = new SolidBrush(value);
			}
		}

		/// <summary>
		/// Gets the CDrawnCursor object that represents the A cursor
		/// </summary>
		/// <value>A CDrawnCursor object that represents the A cursor</value>
		[Browsable(false)]
		public CDrawnCursor CursorA
		{
			get
			{
				return this.mCursorA;
			}
		}

		/// <summary>
		/// Gets the CDrawnCursor object that represents the B cursor
		/// </summary>
		/// <value>A CDrawnCursor object that represents the B cursor</value>
		[Browsable(false)]
		public CDrawnCursor CursorB
		{
			get
			{
				return this.mCursorB;
			}
		}

		public GraphSizeModes SizeMode
		{
			get { return this.moCurrentSizeMode; }
			set
			{
				// Mini and Disabled remove all margins, while FullSize leaves room for the scale
				// labels. moCurrentSizeMode is stored first, so the full size recompute in
				// SetMargins sees the new mode.
				this.moCurrentSizeMode = value;
				switch (value)
				{
					case GraphSizeModes.Disabled:
						this.SetMargins(0, 0, 0);
						break;
					case GraphSizeModes.Mini:
						this.SetMargins(0, 0, 0);
						break;
					case GraphSizeModes.FullSize:
						this.SetMargins(30, 16, 24);
						break;
				}
			}
		}

		[Browsable(false)]
		public GraphDisplayModes DisplayMode
		{
			get { return this.moCurrentDisplayMode; }
			set { this.moCurrentDisplayMode = value; }
		}

		/// <summary>
		/// Gets the boundaries of the drawing area
		/// </summary>
		/// <value>Returns a rectangle whose corners represent the areas that we can draw the trace, inside the margins set on the control.</value>
		[Browsable(false)]
		public Rectangle DrawBounds
		{
			get
			{
				// Rectangle inside the margins; for a 600×400 control with FullSize margins (top
				// 30, bottom 16, sides 24) it is X 24, Y 30, width 552, height 354.
				return new Rectangle(this.mnLeftRightMargin, this.mnTopMargin, (this.Width - (2 * this.mnLeftRightMargin)), (this.Height - this.mnTopMargin - this.mnBottomMargin));
			}
		}

		[Browsable(false)]
		public CLSALine LSALine
		{
			get { return this.mLSALine; }
		}

		[Browsable(false)]
		public LSAModes LSAMode
		{
			get { return this.meLSAMode; }
		}

		public Color GridColor
		{
			get
			{
				return this.mGridColor;
			}
			set
			{
				this.mGridColor = value;
			}
		}

		GridLineStyles mGridStyle;
		public GridLineStyles GridStyle
		{
			get
			{
				return this.mGridStyle;
			}
			set
			{
				this.mGridStyle = value;
			}
		}

		#region CotrolCode
		/// <summary>
		/// In design mode nothing is created, so brushes, cursors and the LSA line stay null there.
		/// </summary>
		public CTraceGraph()
		{
			if (!this.DesignMode)
			{
				// Control styles that make the control paint itself, ignore background erase and
				// double-buffer, which avoids flicker when the bitmap is blitted and overlays
				// drawn.
				SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
				UpdateStyles();
				// Low alpha values keep the region shading translucent, so grid and traces stay
				// visible through it.
				Color clrRec = Color.FromArgb(25, Color.Black);
				Color clrLaunch = Color.FromArgb(25, Color.DarkBlue);
				Color clrFPO = Color.FromArgb(55, Color.DarkSalmon);

				this.ColorLaunchCable = clrLaunch;
				this.ColorFrontPanelOffset = clrFPO;
				this.ColorReceiveCable = clrRec;

				// A short-lived Graphics is needed to build the drawn cursors; A is index 0
				// pointing left, B is index 1 pointing right, and these indices address each
				// trace's Cursors collection throughout the class.
				Graphics oTempGraphics = this.CreateGraphics();
				this.mCursorA = new CDrawnCursor(0, oTempGraphics);
				this.mCursorA.Text = "A";
				this.mCursorA.CursorOrientation = Orientation.Left;
				this.mCursorB = new CDrawnCursor(1, oTempGraphics);
				this.mCursorB.Text = "B";
				this.mCursorB.CursorOrientation = Orientation.Right;
				oTempGraphics.Dispose();

				// Load images
				System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				// Mouse pointer shapes shown by CorrectCursor while hovering over or dragging
				// cursor A or B, loaded from embedded resources. Init then runs with no traces, so
				// it only recomputes the graph bounds.
				this.curStoredA = new Cursor(myAssembly.GetManifestResourceStream("Jalvinor.Windows.Otdr.Resources.ACursor.CUR"));
				this.curStoredB = new Cursor(myAssembly.GetManifestResourceStream("Jalvinor.Windows.Otdr.Resources.BCursor.CUR"));

				//reset the trace
				this.Init();
			}
		}

		/// <summary>
		/// The default constructor runs first, so Init has already run without traces; assigning
		/// Traces afterwards only subscribes, and scales are computed on the next resize or
		/// active-trace change.
		/// </summary>
		public CTraceGraph(Jalvinor.CF.OTDR.Logic.CTraces oTraces)
			: this()
		{
			this.Traces = oTraces;
		}
		~CTraceGraph()
		{
			this.brushLaunch.Dispose();
			this.brushReceive.Dispose();
			this.brushFPO.Dispose();
			if (this.mLSALine != null)
			{
				this.mLSALine.Dispose();
			}
		}
		/// <summary>
		/// A new active trace may have a different range and scale, so everything is recomputed;
		/// cursors are audited and announced only when the collection is non-empty.
		/// </summary>
		private void traces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
		{
			this.Init();
			if (this.Traces.Count > 0)
			{
				this.AuditCursors();
				this.OnGraphCursorsMoved();
			}
		}
		/// <summary>
		/// Skips recomputing for a zero-size control, where the scale divisions by graph height
		/// would be meaningless, and otherwise rebuilds both scales and repaints at once.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (this.Size.Height > 0)
			{
				if (this.Size.Width > 0)
				{
					this.ResetVertical();
					this.ResetHorizontal();
					this.Reset();
					this.Refresh();
				}
			}
		}
		/// <summary>
		/// Ends any cursor drag and lets the LSA line finish its own drag before repainting.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.CursorA.Moving = false;
			this.CursorB.Moving = false;
			if ((DisplayMode & GraphDisplayModes.ShowLSALine) > 0 && mLSALine != null)
			{
				mLSALine.MouseReleased(e);
			}
			this.Refresh();
		}
		/// <summary>
		/// The LSA line gets the click first and consumes it when its MouseClicked returns true.
		/// Otherwise a hit on cursor A or B starts a drag and makes that cursor active on every
		/// trace. Exceptions are swallowed, so a failed hit-test leaves the state unchanged.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				if ((DisplayMode & GraphDisplayModes.ShowLSALine) > 0 && this.mLSALine != null)
				{
					if (this.LSALine.MouseClicked(e))
					{
						return;
					}
				}
				if ((DisplayMode & GraphDisplayModes.ShowCursors) > 0 && this.Traces.ActiveTrace != null)
				{
					//find the meters per pixel
					float fMetersPerPixel = this.mfMetersPerPixel / this.mTraces.ActiveTrace.HZoomFactorEffective;

					int nOldIdx = this.Traces.ActiveTrace.Cursors.ActiveCursorIndex;
					if (this.Traces.Count > 0)
					{
						if (this.Traces.ActiveTraceIndex > -1)
						{
							// A is tested before B, so when both cursors overlap at the click
							// point A wins and B is not grabbed.
							if (this.mCursorA.Contains(this.Traces.ActiveTrace as CDrawnTrace, this.moLeft, fMetersPerPixel, this.moGraphBounds, e.Location))
							{
								this.mCursorA.Moving = true;
								foreach (CTrace oTempTrace in this.Traces)
								{
									oTempTrace.Cursors.ActiveCursorIndex = 0;
								}
							}
							if (this.mCursorB.Contains(this.Traces.ActiveTrace as CDrawnTrace, this.moLeft, fMetersPerPixel, this.moGraphBounds, e.Location))
							{
								if (!this.CursorA.Moving)
								{
									this.mCursorB.Moving = true;
									foreach (CTrace oTempTrace in this.Traces)
									{
										oTempTrace.Cursors.ActiveCursorIndex = 1;
									}
								}
							}
						}
					}
					// ActiveCursorChanged is raised only if the click really changed the active
					// index, which may also re-window the view.
					if (nOldIdx != this.Traces.ActiveTrace.Cursors.ActiveCursorIndex)
					{
						this.OnActiveCursorChanged();
					}
					this.Refresh();
				}
			}
			catch { }
		}
		/// <summary>
		/// An LSA drag takes priority: when the LSA line reports movement, cursor dragging is
		/// skipped for this event. Otherwise the pointer shape is updated and a dragged cursor
		/// follows the mouse on every trace.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			try
			{
				if (this.Traces.ActiveTrace != null)
				{
					float fMetersPerPixel = this.mfMetersPerPixel / this.mTraces.ActiveTrace.HZoomFactorEffective;

					bool lsaMouseMoved = false;
					if ((DisplayMode & GraphDisplayModes.ShowLSALine) > 0 && this.mLSALine != null)
					{
						if (this.mLSALine.MouseMoved(e, this.mfMetersPerPixel, this.moGraphBounds, this.moHorizOffset))
						{
							OnGraphCursorsMoved();
							Refresh();
							lsaMouseMoved = true;
						}
					}

					if ((DisplayMode & GraphDisplayModes.ShowCursors) > 0 && lsaMouseMoved == false && this.mTraces != null && this.mTraces.ActiveTrace != null)
					{
						this.CorrectCursor(e);
						// Pixel to distance: for bounds X 30, mouse X 130, 2 m per zoomed pixel
						// and left edge 100 m, the location is (130 − 30) × 2 + 100 = 300 m.
						float dTraceLoc = ((e.X - this.moGraphBounds.X) * fMetersPerPixel) + this.moLeft.GetInUnits(DistanceUnitTypes.Meters);
						if (this.mCursorA.Moving)
						{
							// Dragging past either edge pins the cursor to the window's left edge
							// or to left edge plus full width, so it never leaves the visible
							// window.
							if (e.X < this.moGraphBounds.X)
							{
								dTraceLoc = this.moLeft.GetInUnits(DistanceUnitTypes.Meters);
							}
							if (e.X - this.moGraphBounds.X > this.moGraphBounds.Width)
							{
								dTraceLoc = this.moLeft.GetInUnits(DistanceUnitTypes.Meters) + (this.moGraphBounds.Width * fMetersPerPixel);
							}
							foreach (CTrace oTempTrace in this.Traces)
							{
								oTempTrace.Cursors[this.mCursorA.Index].Location.SetInUnits(DistanceUnitTypes.Meters, dTraceLoc);
							}
						}
						if (mCursorB.Moving)
						{
							if (e.X < this.moGraphBounds.X)
							{
								dTraceLoc = this.moLeft.GetInUnits(DistanceUnitTypes.Meters);
							}
							if (e.X - this.moGraphBounds.X > this.moGraphBounds.Width)
							{
								dTraceLoc = this.moLeft.GetInUnits(DistanceUnitTypes.Meters) + (this.moGraphBounds.Width * fMetersPerPixel);
							}
							foreach (CTrace oTempTrace in this.Traces)
							{
								oTempTrace.Cursors[this.mCursorB.Index].Location.SetInUnits(DistanceUnitTypes.Meters, dTraceLoc);
							}
						}
						// Audits while the Moving flags are still set, so a dragged cursor pushes
						// the other one instead of crossing it.
						this.AuditCursors();
						if (mCursorA.Moving || mCursorB.Moving)
						{
							this.OnGraphCursorsMoved();
							this.Refresh();
						}
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Shows the A or B pointer while hovering over that cursor or dragging it, A taking
		/// precedence; any failure falls back to the default pointer.
		/// </summary>
		private void CorrectCursor(MouseEventArgs e)
		{
			try
			{
				float fMetersPerPixel = this.mfMetersPerPixel / this.mTraces.ActiveTrace.HZoomFactorEffective;
				if (this.CursorA.Contains(this.Traces.ActiveTrace as CDrawnTrace, moLeft, fMetersPerPixel, this.moGraphBounds, e.Location) || this.CursorA.Moving)
				{
					this.Cursor = curStoredA;
				}
				else if (this.CursorB.Contains(this.Traces.ActiveTrace as CDrawnTrace, moLeft, fMetersPerPixel, this.moGraphBounds, e.Location) || this.CursorB.Moving)
				{
					this.Cursor = curStoredB;
				}
				else if (this.Cursor != Cursors.Default)
				{
					this.Cursor = Cursors.Default;
				}
			}
			catch
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Keeps cursor positions consistent on all traces. A moving cursor that crosses the other
		/// drags it along, so A ≤ B holds, and both cursors are clamped to zero and to the active
		/// trace's range. Example: A dragged to 600 mm with B at 500 mm moves B to 600 mm on every
		/// trace. Then every trace gets the active trace's active cursor index. The control is
		/// invalidated only when a position changed.
		/// </summary>
		public void AuditCursors()
		{
			bool bRefresh = false;
			// The push rule needs the Moving flags; with neither flag set, crossed cursors are
			// left as they are and only the range clamps apply.
			if (this.Traces.ActiveTrace.Cursors[this.CursorA.Index].Location.RawMillimeters > this.Traces.ActiveTrace.Cursors[this.CursorB.Index].Location.RawMillimeters && this.CursorA.Moving)
			{
				bRefresh = true;
				foreach (CTrace oTempTrace in this.Traces)
				{
					oTempTrace.Cursors[this.CursorB.Index].Location.RawMillimeters = this.Traces.ActiveTrace.Cursors[this.CursorA.Index].Location.RawMillimeters;
				}
			}
			if (this.Traces.ActiveTrace.Cursors[this.CursorB.Index].Location.RawMillimeters < this.Traces.ActiveTrace.Cursors[this.CursorA.Index].Location.RawMillimeters && this.CursorB.Moving)
			{
				bRefresh = true;
				foreach (CTrace oTempTrace in this.Traces)
				{
					oTempTrace.Cursors[this.CursorA.Index].Location.RawMillimeters = this.Traces.ActiveTrace.Cursors[this.CursorB.Index].Location.RawMillimeters;
				}
			}
			if (this.Traces.ActiveTrace.Cursors[this.CursorB.Index].Location.RawMillimeters < 0)
			{
				foreach (CTrace oTempTrace in this.Traces)
				{
					oTempTrace.Cursors[this.CursorB.Index].Location.RawMillimeters = 0;
				}
				bRefresh = true;
			}
			if (this.Traces.ActiveTrace.Cursors[this.CursorA.Index].Location.RawMillimeters < 0)
			{
				foreach (CTrace oTempTrace in this.Traces)
				{
					oTempTrace.Cursors[this.CursorA.Index].Location.RawMillimeters = 0;
				}
				bRefresh = true;
			}
			// The upper clamp uses the active trace's range for every trace, including traces with
			// a different range of their own.
			if (this.Traces.ActiveTrace.Cursors[this.CursorB.Index].Location.RawMillimeters > this.Traces.ActiveTrace.Range.RawMillimeters)
			{
				foreach (CTrace oTempTrace in this.Traces)
				{
					oTempTrace.Cursors[this.CursorB.Index].Location.RawMillimeters = this.Traces.ActiveTrace.Range.RawMillimeters;
				}
				bRefresh = true;
			}
			if (this.Traces.ActiveTrace.Cursors[this.CursorA.Index].Location.RawMillimeters > this.Traces.ActiveTrace.Range.RawMillimeters)
			{
				foreach (CTrace oTempTrace in this.Traces)
				{
					oTempTrace.Cursors[this.CursorA.Index].Location.RawMillimeters = this.Traces.ActiveTrace.Range.RawMillimeters;
				}
				bRefresh = true;
			}
			// Keeps the active cursor index identical on all traces so A/B selection is shared.
			foreach (CTrace oTempTrace in this.Traces)
			{
				if (oTempTrace.Cursors.ActiveCursorIndex != this.Traces.ActiveTrace.Cursors.ActiveCursorIndex)
				{
					oTempTrace.Cursors.ActiveCursorIndex = this.Traces.ActiveTrace.Cursors.ActiveCursorIndex;
				}
			}
			if (bRefresh)
			{
				this.Invalidate();
			}
		}
		/// <summary>
		/// Recreates the LSA line for the current mode (needed after traces change), then rebuilds
		/// both scales and discards the bitmap; SetLSAMode does nothing while Traces is null.
		/// </summary>
		private void Init()
		{
			//reset the LSA table cursor fix
			this.SetLSAMode(this.meLSAMode);

			this.ResetVertical();
			this.ResetHorizontal();
			this.Reset();
		}

		/// <summary>
		/// Paints the white background, then either the trace view or a message. The trace view
		/// blits the cached bitmap for the clip rectangle and draws overlays directly on the screen
		/// Graphics, so moving a cursor needs only a repaint, not a bitmap rebuild.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
			if (!this.DesignMode)
			{
				if (this.mTraces != null && this.mTraces.ActiveTraceIndex > -1 && this.mTraces.Count > 0 && this.moGraphBounds.Width > 0 && this.moGraphBounds.Height > 0 && this.moLeft != null && this.moRight != null)
				{
					// Lazy rebuild after Reset; SetBufferedTraces can still leave the bitmap null,
					// so the blit is guarded separately.
					if (this.mimgStored == null)
					{
						this.SetBufferedTraces();
					}
					if (this.mimgStored != null)
					{
						//Here we use the GDI+ to draw the buffered image to the screen.
						IntPtr dc1 = e.Graphics.GetHdc();
						IntPtr dc2 = CreateCompatibleDC(dc1);
						// Selects a GDI bitmap created from the cached image into a memory DC so
						// BitBlt can copy the clip rectangle's pixels onto the screen DC at the
						// same coordinates.
						IntPtr oldBitmap = SelectObject(dc2, mimgStored.GetHbitmap());

						BitBlt(dc1, e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height, dc2, e.ClipRectangle.X, e.ClipRectangle.Y, TernaryRasterOperations.SRCCOPY);
						IntPtr oldPtr = SelectObject(dc2, oldBitmap);
						// Selecting the old bitmap back returns the HBITMAP made by GetHbitmap,
						// which is then deleted along with the memory DC before the screen DC is
						// released.
						DeleteObject(oldPtr);
						DeleteDC(dc2);
						e.Graphics.ReleaseHdc(dc1);
					}
					// Cursors receive the unzoomed meters per pixel and the active index, so the
					// active cursor can be drawn differently from the other.
					if ((this.DisplayMode & GraphDisplayModes.ShowCursors) > 0)
					{
						this.CursorA.Draw(this.Traces.ActiveTrace as CDrawnTrace, this.mfMetersPerPixel, e.Graphics, this.moGraphBounds, this.moLeft, this.Traces.ActiveTrace.Cursors.ActiveCursorIndex);
						this.CursorB.Draw(this.Traces.ActiveTrace as CDrawnTrace, this.mfMetersPerPixel, e.Graphics, this.moGraphBounds, this.moLeft, this.Traces.ActiveTrace.Cursors.ActiveCursorIndex);
					}
					// Events are drawn through a PdfSharp XGraphics wrapper because DrawEvents
					// takes XGraphics; the active trace must be a CDrawnTrace or the cast throws.
					if ((this.DisplayMode & GraphDisplayModes.ShowEvents) > 0)
					{
						XSize pageSize = new XSize(moGraphBounds.Width, moGraphBounds.Height);
						XGraphics gfx = XGraphics.FromGraphics(e.Graphics, pageSize);
						((CDrawnTrace)this.Traces.ActiveTrace).DrawEvents(gfx, this.moLeft, this.moGraphBounds, this.mfMetersPerPixel);
					}
					if ((DisplayMode & GraphDisplayModes.ShowLSALine) > 0 && mLSALine != null)
					{
						mLSALine.Draw(e.Graphics, this.moGraphBounds, this.mfMetersPerPixel, this.mfdBPerPixel, this.moHorizOffset, this.mnVertOffset, this.moLeft, this.moRight);
					}
					// Highlights the event chosen with EnhanceEvent, when its index is valid for
					// the active trace; -1 means none.
					if (this.mnEnhanceEvent >= 0 && this.mnEnhanceEvent < this.mTraces.ActiveTrace.Events.Count)
					{
						XSize pageSize = new XSize(moGraphBounds.Width, moGraphBounds.Height);
						XGraphics gfx = XGraphics.FromGraphics(e.Graphics, pageSize);
						//we draw two lines bracketing the event, and a label showing the loss
						CEvent oEnhancedEvent = this.mTraces.ActiveTrace.Events[this.mnEnhanceEvent];

						float fMetersPerPixel = this.mfMetersPerPixel / this.mTraces.ActiveTrace.HZoomFactorEffective;
						float fdBPerPixel = this.mfdBPerPixel / this.mTraces.ActiveTrace.VZoomFactorEffective;

                        // Event location relative to the left edge, converted to pixels with the
                        // zoomed scale and shifted by the plot's X origin; lines are drawn even
                        // when that X falls outside the plot.
                        int nButton3LineX = (int)(((oEnhancedEvent.Location - this.moLeft).GetInUnits(DistanceUnitTypes.Meters)) / fMetersPerPixel) + this.moGraphBounds.X;
                        gfx.DrawLine(Pens.Aqua, nButton3LineX, this.moGraphBounds.Top, nButton3LineX, this.moGraphBounds.Bottom);
						//draw the end location line as well.
                        int nButton3EndLineX = (int)(((oEnhancedEvent.EndLocation - this.moLeft).GetInUnits(DistanceUnitTypes.Meters)) / fMetersPerPixel) + this.moGraphBounds.X;
                        gfx.DrawLine(Pens.Aqua, nButton3EndLineX, this.moGraphBounds.Top, nButton3EndLineX, this.moGraphBounds.Bottom);
						//Draw the loss label
                        int nButton3LossLineY = (int)((double)oEnhancedEvent.Loss * fdBPerPixel) + this.moGraphBounds.Y;
                        gfx.DrawString(oEnhancedEvent.Loss.ToString(), this.Font, Brushes.Black, new Point(nButton3LineX, nButton3LossLineY));
					}

				}
				else
				{
					// With no data the full-size view shows the control text plus the logo in the
					// bottom-right corner; Mini mode shows only the centred text.
					if (this.SizeMode != GraphSizeModes.Mini)
					{
						DrawMessageWLogo(this.Bounds, this.Text, this.Font, e, Jalvinor.Windows.Otdr.Properties.Resources.MedJalvinorLogo);
					}
					else
					{
						DrawCenteredMessage(this.Bounds, this.Text, this.Font, e);
					}
				}
			}
		}

		/// <summary>
		/// Creates the graphs on a buffered image instead of directly on the graphics object it works so quickly.
		/// </summary>
		private void SetBufferedTraces()
		{
			// Renders everything that changes only with scale or data into mimgStored: white
			// background, range shading, grid and labels, then traces. A PdfSharp XGraphics wraps
			// a Graphics on the bitmap because the trace Draw methods take XGraphics.
			if (this.moGraphBounds.Height > 0 && this.moGraphBounds.Width > 0 && this.moLeft != null && this.moRight != null)
			{
				// The bitmap covers the whole control, not just the plot, so labels drawn in the
				// margins are cached too.
				this.mimgStored = new Bitmap(this.Width, this.Height);
				//the XGraphics class is required to give us access to the Draw methods required by the batch graphing method;  thus we need to draw it on a bitmap and then convert
				//to an xbitmap and then use the bitblt api to copy it to the graphics object.  I said more graphical speedups are required.
				Graphics tempGraphics = Graphics.FromImage(this.mimgStored);
				PdfSharp.Drawing.XGraphics oStoreG = PdfSharp.Drawing.XGraphics.FromGraphics(tempGraphics, new PdfSharp.Drawing.XSize(this.Width, this.Height));
				using (Graphics g = Graphics.FromImage(this.mimgStored))
				{
					oStoreG.DrawRectangle(Brushes.White, DisplayRectangle);
					// DrawRange also shades the cable regions and draws labels; it runs when
					// either the grid or the range flag is set.
					if ((this.DisplayMode & GraphDisplayModes.ShowGrid) > 0 || (this.DisplayMode & GraphDisplayModes.ShowRange) > 0)
					{
						//Graph range
						this.DrawRange(this.moGraphBounds, oStoreG, this.mfMetersPerPixel, this.mfdBPerPixel);
					}
					// Inactive traces are drawn first and the active trace last, so it lies on
					// top; Mini mode draws only the active trace.
					if (this.SizeMode != GraphSizeModes.Mini)
					{
						foreach (CDrawnTrace oTempTrace in this.Traces)
						{
							if (oTempTrace != this.mTraces.ActiveTrace)
								oTempTrace.Draw(oStoreG, this.moGraphBounds, this.mfdBPerPixel, this.mfMetersPerPixel, this.moLeft, this.mnVertOffset);
						}
					}
					((CDrawnTrace)this.Traces.ActiveTrace).Draw(oStoreG, this.moGraphBounds, this.mfdBPerPixel, this.mfMetersPerPixel, this.moLeft, this.mnVertOffset);
					if ((this.DisplayMode & GraphDisplayModes.ShowBorders) > 0)
					{
						CDrawing.DrawBorder(oStoreG, this.moGraphBounds);
					}
				}
				tempGraphics.Dispose();
			}
		}

		/// <summary>
		/// Rounds dRange / iMaxSteps up to 1, 2, 5 or 10 times a power of ten. Example: 1000 over
		/// 24 gives 41.67; Log10 truncates to 1, and 41.67 / 10 = 4.17 ceils to 5, so the step is
		/// 50. For values under 1, truncation goes toward zero, so the exponent is lowered by one:
		/// 0.042 gives exponent −2, and 4.2 ceils to 5, so the step is 0.05.
		/// </summary>
		private static double CalcStepSize(double dRange, int iMaxSteps)
		{
			double dScale = (dRange / iMaxSteps);
			int nLastLog10 = (int)Math.Log10(dScale);
			if (dScale < 1)
			{
				nLastLog10--;
			}
			int nRetVal = (int)Math.Ceiling((dScale / Math.Pow(10, nLastLog10)));
			if (nRetVal > 5)
			{
				nRetVal = 10;
			}
			else if (nRetVal > 2)
			{
				nRetVal = 5;
			}
			else if (nRetVal > 1)
			{
				nRetVal = 2;
			}
			else
			{
				nRetVal = 1;
			}
			return nRetVal * Math.Pow(10, nLastLog10);
		}

		/// <summary>
		/// Draws the background layer of the plot: shaded launch, front-panel-offset and receive
		/// regions, dB labels, distance labels and grid lines. Grid positions collected while
		/// labelling (axi for rows, alstRedMkrPts for columns) drive the grid drawn at the end.
		/// </summary>
		private void DrawRange(Rectangle oBounds, XGraphics oGraphics, float fMetersPerPixel, float fdBPerPixel)
		{
			// Highest peak power divided by 1000 (active trace only in Mini mode, as in
			// ResetVertical) sets the full vertical span; every vertical scale below derives from it.
			double dMaxPowerLev = ((CDrawnTrace)this.Traces.ActiveTrace).FindMaximumPowerLevel(this.mTraces.ActiveTrace.GetDataPointArray()) / 1000d;
			if (this.SizeMode != GraphSizeModes.Mini)
			{
				foreach (CDrawnTrace oTempTrace in this.Traces)
				{
					dMaxPowerLev = Math.Max(dMaxPowerLev, oTempTrace.FindMaximumPowerLevel(oTempTrace.GetDataPointArray()) / 1000d);
				}
			}

			// Despite its name, this holds data points per pixel; the shaded regions are
			// positioned in points, not meters.
			float fMetersPerPixel2 = ((CDrawnTrace)this.Traces.ActiveTrace).PointsPerPixel(fMetersPerPixel, this.moGraphBounds);

			// Pixels per distance unit across the zoomed display range; 552 px over 1000 units at
			// zoom 4 gives 552 / 250 = 2.208.
			float nPixelsPerMeter = (oBounds.Width / (((CDrawnTrace)this.Traces.ActiveTrace).DisplayRange.InCurrentUnits / this.Traces.ActiveTrace.HZoomFactorEffective));
			double dPixelsPerdB = (oBounds.Height / (dMaxPowerLev / this.mTraces.ActiveTrace.VZoomFactorEffective));

			//graph the markers
			int nHMarkers = 24;
			// Target counts of major divisions; CalcStepSize picks a 1-2-5 step producing at most
			// roughly this many.
			int nVMarkers = 16;
			//get the smallest step of 1, 2, 5 or 10 over the resultant
			float fHorizDisplaySteps = (float)CalcStepSize(((CDrawnTrace)this.Traces.ActiveTrace).DisplayRange.InCurrentUnits / this.mTraces.ActiveTrace.HZoomFactorEffective, nHMarkers);
			double dVertDisplaySteps = CalcStepSize(dMaxPowerLev / this.mTraces.ActiveTrace.VZoomFactorEffective, nVMarkers);

			double dHStep = fHorizDisplaySteps * nPixelsPerMeter;
			double dVStep = dVertDisplaySteps * dPixelsPerdB;
			Font oFont = new Font("Arial", 10);

			Jalvinor.CF.OTDR.Logic.TraceDistance oLeftMarkerBoundary = new Jalvinor.CF.OTDR.Logic.TraceDistance(mTraces.ActiveTrace);
			Jalvinor.CF.OTDR.Logic.TraceDistance oRightMarkerBoundary = new Jalvinor.CF.OTDR.Logic.TraceDistance(mTraces.ActiveTrace);
			// Front-panel offset region: from the constructed start distance to that plus the
			// offset, clipped to the visible window and to the plot width.
			if (mTraces.ActiveTrace.FrontPanelOffset.Points > 0)
			{
                oRightMarkerBoundary += mTraces.ActiveTrace.FrontPanelOffset;

                if (oLeftMarkerBoundary.GetInUnits(DistanceUnitTypes.Meters) < moLeft.GetInUnits(DistanceUnitTypes.Meters))
                    oLeftMarkerBoundary.SetInUnits(DistanceUnitTypes.Meters, moLeft.GetInUnits(DistanceUnitTypes.Meters));

				if (oRightMarkerBoundary.GetInUnits(DistanceUnitTypes.Meters) > moRight.GetInUnits(DistanceUnitTypes.Meters))
                    oRightMarkerBoundary.SetInUnits(DistanceUnitTypes.Meters, moRight.GetInUnits(DistanceUnitTypes.Meters));

                int nFPOLeft = moGraphBounds.X + (int)((oLeftMarkerBoundary - moLeft).Points / fMetersPerPixel2);

                int nFPORight = moGraphBounds.X + (int)((oRightMarkerBoundary - moLeft).Points / fMetersPerPixel2);
				int nFPOWidth = nFPORight - nFPOLeft;
				if (nFPOWidth > moGraphBounds.Width)
				{
					nFPOWidth = moGraphBounds.Width;
				}
				if (nFPOWidth > 0)
				{
					oGraphics.DrawRectangle(this.brushFPO, new Rectangle(nFPOLeft, moGraphBounds.Y, nFPOWidth, moGraphBounds.Height));
				}
			}
			// Launch region shading starts where the front-panel region ends and is clipped to the
			// plot's left and right edges.
			if (this.Traces.ActiveTrace.UserOffset.Points > 0)
			{
				int nParkedWidth = (int)((this.Traces.ActiveTrace.UserOffset.Points - moLeft.Points) / fMetersPerPixel2);
                int nParkedLeft = moGraphBounds.X + (int)((oRightMarkerBoundary - moLeft).Points / fMetersPerPixel2); 
				//check for off left of bounds
				if (nParkedLeft < moGraphBounds.X)
				{
					nParkedLeft = moGraphBounds.X;
				}
				if (nParkedLeft + nParkedWidth > moGraphBounds.Right)
				{
					nParkedWidth = ((moGraphBounds.Left + moGraphBounds.Width) - nParkedLeft);
				}
				if (nParkedWidth > 0)
				{
					oGraphics.DrawRectangle(this.brushLaunch, new Rectangle(nParkedLeft, moGraphBounds.Y, nParkedWidth, moGraphBounds.Height));
				}
			}

			// Receive region begins at the last event and extends by the receive cable length; it
			// is drawn only when the trace has at least one event.
			if (this.Traces.ActiveTrace.ReceiveCableLength.InCurrentUnits > 0)
			{
				//get the last event
				CEvent oLastEvent = null;
				if (this.Traces.ActiveTrace.Events.Count > 0)
				{
					oLastEvent = this.Traces.ActiveTrace.Events[this.Traces.ActiveTrace.Events.Count - 1];
				}
				if (oLastEvent != null)
				{
					float fWidth = (float)(this.Traces.ActiveTrace.ReceiveCableLength.Points / fMetersPerPixel2);
					// When the region starts left of the plot but reaches into it, the start is
					// moved to the plot's left edge and the width reduced, then clipped on the
					// right.
					float fLocation = (int)((oLastEvent.Location.Points - moLeft.Points) / fMetersPerPixel2) + moGraphBounds.X;
					//keep the receive cable shading proportional if its left side is not in the visible area
					if (fLocation < moGraphBounds.X && fLocation + fWidth > moGraphBounds.X)
					{
						fWidth += fLocation;
						fWidth -= moGraphBounds.X;
						fLocation = moGraphBounds.X;
					}
					if (fWidth > moGraphBounds.Width)
					{
						fWidth = moGraphBounds.Width;
					}
					if (fLocation + fWidth > moGraphBounds.Right)
					{
						fWidth = moGraphBounds.Right - fLocation;
					}
					if (fWidth > 0)
					{
						oGraphics.DrawRectangle(this.brushReceive, new RectangleF(fLocation, moGraphBounds.Y, fWidth, moGraphBounds.Height));
					}
				}
			}
			// Y positions of the major horizontal grid lines, filled while drawing the dB labels
			// and used later for the grid.
			ArrayList axi = new ArrayList();
			// When vertically zoomed, labels run symmetrically from the middle: 0 dB at centre,
			// then ±step, ±2·step, and so on, stopping once a pair would fall outside the plot.
			if (mTraces.ActiveTrace.VZoomFactorEffective > 1)
			{
				for (int i = 0; i < nVMarkers / 2; i++)
				{
					double db = i * dVertDisplaySteps;
					float fHalfH = (float)(db * dPixelsPerdB);
					float fStart = (float)(oBounds.Height / 2 - fHalfH) + oBounds.Y;
					float fTop = (float)(oBounds.Height / 2 + fHalfH) + oBounds.Y;
					if (!(fStart < oBounds.Y || fTop > oBounds.Bottom))
					{
						axi.Add(fStart);
						axi.Add(fTop);
						double dLabel = i * dVertDisplaySteps;
						string sGraphDist = dLabel.ToString("0.00") + " dB";
						SizeF oMeasString = oGraphics.MeasureString(sGraphDist, oFont);
						if ((this.DisplayMode & GraphDisplayModes.ShowGrid) > 0)
						{
							oGraphics.DrawString(sGraphDist, oFont, Brushes.Black, new PointF(oBounds.X - oMeasString.Width - 4, fStart - oMeasString.Height / 2));
						}
						if (i != 0)
						{
							sGraphDist = "-" + sGraphDist;
							oMeasString = oGraphics.MeasureString(sGraphDist, oFont);
							if ((DisplayMode & GraphDisplayModes.ShowGrid) > 0)
							{
								oGraphics.DrawString(sGraphDist, oFont, Brushes.Black, new PointF(oBounds.X - oMeasString.Width - 4, fTop - oMeasString.Height / 2));
							}
						}
					}
				}
			}
			else
			{
				// Unzoomed, labels run from the plot top downward in dVStep pixel steps (0 dB, 1
				// step, 2 steps…) until the bottom is passed.
				for (int i = 0; i <= (oBounds.Height / dVStep); i++)
				{
					float db = (float)(i * dVertDisplaySteps);
					string sGraphDist = db + " dB";
					double fTop = oBounds.Y + (dPixelsPerdB * db);
					SizeF oMeasString = oGraphics.MeasureString(sGraphDist, oFont);
					if ((this.DisplayMode & GraphDisplayModes.ShowGrid) > 0)
					{
						oGraphics.DrawString(sGraphDist, oFont, Brushes.Black, new PointF(oBounds.X - oMeasString.Width, (float)(fTop - oMeasString.Height / 2)));
					}
					axi.Add((float)fTop);
				}
            }
			//vertical stuff
			string sVFormat = string.Empty;
			int nVScalePrecision = 0;
			// Label precision follows the horizontal step: a step of 0.05 gives "0.00" and 2
			// decimals, a step of 50 gives ",0" with a thousands separator.
			if (fHorizDisplaySteps < 0.001)
			{
				sVFormat = "0.0000";
				nVScalePrecision = 4;
			}
			else if (fHorizDisplaySteps < 0.01)
			{
				sVFormat = "0.000";
				nVScalePrecision = 3;
			}
			else if (fHorizDisplaySteps < 0.1)
			{
				sVFormat = "0.00";
				nVScalePrecision = 2;
			}
			else if (fHorizDisplaySteps < 1)
			{
				sVFormat = ",0.0";
				nVScalePrecision = 1;
			}
			else
			{
				sVFormat = ",0";
				nVScalePrecision = 0;
			}
			// The first label is at zero if zero is inside the window; otherwise at the left edge
			// rounded to the label precision.
			TraceDistance oLeftOffset = new TraceDistance(mTraces.ActiveTrace);
			oLeftOffset.SetInUnits(DistanceUnitTypes.Meters, 0);
			TraceSpan oFirstMarkerOffset = moLeft - oLeftOffset;
			TraceDistance oFrstMrkPt = new TraceDistance(mTraces.ActiveTrace);
			oFrstMrkPt.SetInUnits(DistanceUnitTypes.Meters, 0);
			if (oFrstMrkPt < moLeft || oFrstMrkPt > moRight)
			{
				oFrstMrkPt.SetInUnits(DistanceUnitTypes.Meters, (float)Math.Round(moLeft.GetInUnits(DistanceUnitTypes.Meters), nVScalePrecision));
			}
			// Snaps the first label down to a whole multiple of the step, e.g. 327 with step 50
			// gives 300, so labels land on round values.
			oFrstMrkPt.InCurrentUnits = (int)(oFrstMrkPt.InCurrentUnits / fHorizDisplaySteps) * fHorizDisplaySteps;

			bool bFormat = false;
			double dRange = Math.Round(this.mTraces.ActiveTrace.Range.InCurrentUnits, nVScalePrecision);
			string sFrmtText = dRange.ToString(sVFormat);
			SizeF oFrmtMeas = oGraphics.MeasureString(sFrmtText, oFont);
			// If the widest expected label (the full range) needs more than its step width plus 10
			// %, labels alternate: only every other one is drawn, though every position still gets
			// a grid line.
			if (oFrmtMeas.Width * 1.1 > dHStep)
			{
				bFormat = true;
			}
			bool bRedBkg = false;
			ArrayList alstRedMkrPts = new ArrayList();
			// Steps through the window adding the step each pass; the X position is the mark's
			// distance minus the left edge, times pixels per unit, from the plot's X origin.
			for (float f = (float)Math.Round(oFrstMrkPt.InCurrentUnits, nVScalePrecision); f <= moRight.InCurrentUnits; f = f + fHorizDisplaySteps)
			{
				TraceDistance oMark = new TraceDistance(mTraces.ActiveTrace);
				oMark.SetInUnits(this.mTraces.ActiveTrace.DistanceUnits, (float)Math.Round(f, nVScalePrecision));
				float fGraphDist = oMark.InCurrentUnits;
				string sGraphDist = fGraphDist.ToString(sVFormat);
				SizeF oMeasString = oGraphics.MeasureString(sGraphDist, oFont);
				PointF oBorderPoint = new PointF(oBounds.X - oMeasString.Width / 2 + oMark.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits) * nPixelsPerMeter - oFirstMarkerOffset.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits) * nPixelsPerMeter, oBounds.Bottom + 5);
				PointF oTopXPoint = new PointF(oBounds.X + oMark.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits) * nPixelsPerMeter - oFirstMarkerOffset.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits) * nPixelsPerMeter, oBounds.Top);
				// Only positions strictly inside the plot become vertical grid lines; labels also
				// allow the edges themselves.
				if (oTopXPoint.X > oBounds.Left && oTopXPoint.X < oBounds.Right)
				{
                    alstRedMkrPts.Add(oTopXPoint.X);
				}
                if (!bRedBkg && (this.DisplayMode & GraphDisplayModes.ShowGrid) > 0 && oTopXPoint.X >= oBounds.Left && oTopXPoint.X <= oBounds.Right)
				{
					oGraphics.DrawString(sGraphDist, goSmallFont, Brushes.Black, oBorderPoint);
				}
				if (bFormat == true)
				{
					bRedBkg = !bRedBkg;
				}
			}
			// With a user offset, extra labels are added walking left from the first mark down to
			// minus the offset, skipping the first mark itself so it is not labelled twice.
			if (((CDrawnTrace)this.Traces.ActiveTrace).UserOffset.InCurrentUnits > 0)
			{
				bRedBkg = false;
				double dLocation = Math.Round(oFrstMrkPt.InCurrentUnits, 3);
				while (dLocation >= Math.Round(-((CDrawnTrace)this.Traces.ActiveTrace).UserOffset.InCurrentUnits, 3))
				{
					TraceDistance oMark = new TraceDistance(mTraces.ActiveTrace);
					oMark.SetInUnits(this.mTraces.ActiveTrace.DistanceUnits, (float)dLocation);
					if (oMark != oFrstMrkPt)
					{
						float fGraphDist = oMark.InCurrentUnits;
						string sGraphDist = fGraphDist.ToString(sVFormat);
						SizeF oMeasString = oGraphics.MeasureString(sGraphDist, oFont);
                        float xPoint = oBounds.X - oMeasString.Width / 2 + oMark.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits)
                            * nPixelsPerMeter - oFirstMarkerOffset.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits) * nPixelsPerMeter;
                        float yPoint = (float)(oBounds.Bottom + 5);
                        PointF oBorderPoint = new PointF(xPoint, yPoint);
                        PointF oTopXPoint = new PointF(oBounds.X + oMark.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits) * nPixelsPerMeter - oFirstMarkerOffset.GetInUnits(this.mTraces.ActiveTrace.DistanceUnits) * nPixelsPerMeter, oBounds.Top);
						if (oTopXPoint.X > oBounds.Left && oTopXPoint.X < oBounds.Right)
						{
                            alstRedMkrPts.Add(oTopXPoint.X);
						}
                        if (!bRedBkg && oTopXPoint.X >= oBounds.Left && oTopXPoint.X <= oBounds.Right && (this.DisplayMode & GraphDisplayModes.ShowGrid) > 0)
						{
							oGraphics.DrawString(sGraphDist, oFont, Brushes.Black, oBorderPoint);
						}
						if (bFormat == true)
						{
							bRedBkg = !bRedBkg;
						}
					}
					dLocation -= fHorizDisplaySteps;						
				}
			}	
			//grid
			Pen oDarkGridPen = new Pen(this.GridColor);
            // Major lines use GridColor; minor lines use a fixed very light grey.
            Pen oLightGridPen = new Pen(Color.FromArgb(242, 242, 242));
			SolidBrush oDarkGridBrush = new SolidBrush(this.GridColor);
			System.Drawing.Drawing2D.HatchBrush oGridHatchBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, GridColor, Color.White);
			Pen oGridPen = new Pen(oGridHatchBrush);
			// Row grid: Solid draws only the major lines, Grid adds four light lines at fifths of
			// the major step, and Dotted draws 1-pixel dots where these fifths cross the column
			// positions.
			if (axi.Count > 0)
			{
				// Minor row spacing is a fifth of the major dB step in pixels, e.g. a 40-pixel
				// major step gives minor lines every 8 pixels.
				float fStep = (float)dVStep / 5;
				bool bFirstPass = true;
				foreach (float fGridTop in axi)
				{
					switch (GridStyle)
					{
						case GridLineStyles.Solid:
							oGraphics.DrawLine(oDarkGridPen, oBounds.X, fGridTop, oBounds.X + oBounds.Width, fGridTop);
							break;
						case GridLineStyles.Dotted:
                            //Start if
                            if (alstRedMkrPts.Count > 1)
                            {
                                // The first major line also fills minor lines above it, so the
                                // band between the plot top and the first major line is not left
                                // empty.
                                if (bFirstPass)
                                {
                                    bFirstPass = false;
                                    for (int j = 1; j < 5; j++)
                                    {
                                        if (fGridTop - j * fStep > oBounds.Y)
                                        {
                                            foreach (float PltMrkrPt in alstRedMkrPts)
                                            {
                                                oGraphics.DrawRectangle(oDarkGridBrush, PltMrkrPt, fGridTop - j * fStep, 1, 1);
                                            }
                                        }
                                    }
                                }
                                for (int j = 0; j < 5; j++)
                                {
                                    if (fGridTop + j * fStep < oBounds.Bottom)
                                    {
                                        foreach (float PltMrkrPt in alstRedMkrPts)
                                        {
                                            oGraphics.DrawRectangle(oDarkGridBrush, PltMrkrPt, fGridTop + j * fStep, 1, 1);
                                        }
                                    }
                                }
                            }//End If
							break;
						case GridLineStyles.Grid:
							oGraphics.DrawLine(oDarkGridPen, oBounds.X, fGridTop, oBounds.X + oBounds.Width, fGridTop);
							if (bFirstPass)
							{
								bFirstPass = false;
								for (int j = 1; j < 5; j++)
								{
									if (fGridTop - j * fStep > oBounds.Y)
									{
										oGraphics.DrawLine(oLightGridPen, oBounds.X, fGridTop - j * fStep, oBounds.X + oBounds.Width, fGridTop - j * fStep);
									}
								}
							}
							for (int j = 1; j < 5; j++)
							{
								if (fGridTop + j * fStep < oBounds.Bottom)
								{
									oGraphics.DrawLine(oLightGridPen, oBounds.X, fGridTop + j * fStep, oBounds.X + oBounds.Width, fGridTop + j * fStep);
								}
							}
							break;
					}
				}
			}

            // Column grid needs at least two positions, because the minor spacing is a fifth of
            // the gap between the first two.
            if(alstRedMkrPts.Count > 1)
			{
				float fStepH = ((float)alstRedMkrPts[1] - (float)alstRedMkrPts[0]) / 5;
				bool bFirstStep = true;
				foreach (float fGridLoc in alstRedMkrPts)
				{
					switch (GridStyle)
					{
						case GridLineStyles.Solid:
							oGraphics.DrawLine(oDarkGridPen, fGridLoc, oBounds.Top, fGridLoc, oBounds.Bottom);
							break;
						case GridLineStyles.Dotted:
							if (axi.Count > 0)
							{
								// As with the rows, the first column also gets minor lines to its
								// left, down to the plot's left edge.
								if (bFirstStep)
								{
									bFirstStep = false;
									for (int j = 1; j < 5; j++)
									{
										if (fGridLoc - j * fStepH > oBounds.X)
										{
											foreach (float fSlctdVrtMrkr in axi)
											{
												oGraphics.DrawRectangle(oDarkGridBrush, fGridLoc - j * fStepH, fSlctdVrtMrkr, 1, 1);
											}
										}
									}
								}
								for (int j = 1; j < 5; j++)
								{
                                    if (fGridLoc + j * fStepH < oBounds.Right)
									{
										foreach (float fSlctdVrtMrkr in axi)
										{
											oGraphics.DrawRectangle(oDarkGridBrush, fGridLoc + j * fStepH, fSlctdVrtMrkr, 1, 1);
										}
									}
								}
							}
							break;
						case GridLineStyles.Grid:
							oGraphics.DrawLine(oDarkGridPen, fGridLoc, oBounds.Top, fGridLoc, oBounds.Bottom);
							if (bFirstStep)
							{
								bFirstStep = false;
								for (int j = 1; j < 5; j++)
								{
									if (fGridLoc - j * fStepH > oBounds.X)
									{
										oGraphics.DrawLine(oLightGridPen, fGridLoc - j * fStepH, oBounds.Top, fGridLoc - j * fStepH, oBounds.Bottom);
									}
								}
							}
							for (int j = 1; j < 5; j++)
							{
                                if (fGridLoc + j * fStepH < oBounds.Right)
								{
									oGraphics.DrawLine(oLightGridPen, fGridLoc + j * fStepH, oBounds.Top, fGridLoc + j * fStepH, oBounds.Bottom);
								}
							}
							break;
					}
				}
			}
			// The distance unit abbreviation goes just past the bottom-right corner of the plot.
			if ((DisplayMode & GraphDisplayModes.ShowGrid) > 0)
			{
				oGraphics.DrawString(mTraces.ActiveTrace.Range.DistanceUnitsAbbrev, oFont, Brushes.Black, new PointF(oBounds.Right + 10, oBounds.Bottom + 5));
			}
			oDarkGridPen.Dispose();
			oGridPen.Dispose();
			oGridHatchBrush.Dispose();
			oLightGridPen.Dispose();
			oDarkGridBrush.Dispose();
			oFont.Dispose();
		}

		/// <summary>
		/// Centres the text using only the bounds' width and height, so the result is relative to
		/// the control's own origin.
		/// </summary>
		private static void DrawCenteredMessage(Rectangle oBounds, string sMessage, Font oOutputFont, PaintEventArgs e)
		{
			SizeF oMesgSize = e.Graphics.MeasureString(sMessage, oOutputFont);
			//so, the middle of the rect is Width/2, Height/2.  Subtract the half of the message to center it
			float fX = (oBounds.Width / 2) - (oMesgSize.Width / 2);
			float fY = (oBounds.Height / 2) - (oMesgSize.Height / 2);
			e.Graphics.DrawString(sMessage, oOutputFont, Brushes.Black, new PointF(fX, fY));
		}

		/// <summary>
		/// Computes the visible window for the active trace and throws ArgumentException when there
		/// is none. Unzoomed, it spans oLHSMax to the full display range. Zoomed, the window is one
		/// zoom-th of the display range: centred on the midpoint of the two cursors when they fit,
		/// otherwise on the active cursor. It is then shifted back inside the limits.
		/// </summary>
		public void CalcHorizRange(out TraceDistance oLeft, out TraceDistance oRight)
		{
			if (this.mTraces == null || this.mTraces.ActiveTrace == null)
			{
				throw new ArgumentException("An active trace must be selected before calculations can be completed.");
			}

			oRight = new TraceDistance(mTraces.ActiveTrace);
			oLeft = new TraceDistance(mTraces.ActiveTrace);
			Jalvinor.CF.OTDR.Logic.TraceDistance oLHSMax = new TraceDistance(mTraces.ActiveTrace);
			Jalvinor.CF.OTDR.Logic.TraceDistance oRHSMax = new TraceDistance(mTraces.ActiveTrace);
			oRHSMax.RawMillimeters = ((CDrawnTrace)this.Traces.ActiveTrace).DisplayRange.RawMillimeters;
            
			if (this.mTraces.ActiveTrace.HZoomFactorEffective > 1)
			{
				TraceSpan oVisibleRange = new TraceSpan(mTraces.ActiveTrace);
				oVisibleRange.RawMillimeters = ((CDrawnTrace)this.Traces.ActiveTrace).DisplayRange.RawMillimeters / this.mTraces.ActiveTrace.HZoomFactorEffective;
				TraceSpan oCurrentRange = new TraceSpan(mTraces.ActiveTrace);
				oCurrentRange = this.mTraces.ActiveTrace.Cursors[1].Location - this.mTraces.ActiveTrace.Cursors[0].Location;
				// Example: display range 1000 m at zoom 4 gives a 250 m window; cursors at 400 m
				// and 500 m span 100 m, so left = 400 + 50 − 125 = 325 m and right = 575 m.
				if (oCurrentRange <= oVisibleRange)
				{
					oLeft.RawMillimeters = (this.mTraces.ActiveTrace.Cursors[0].Location.RawMillimeters + (oCurrentRange.RawMillimeters / 2) - (oVisibleRange.RawMillimeters / 2));
				}
				else
				{
					oLeft.RawMillimeters = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.RawMillimeters - (oVisibleRange.RawMillimeters / 2);
				}
				// Clamping keeps the window width constant: passing the right limit moves the left
				// edge back by one window width instead of shrinking it.
				if (oLeft < oLHSMax)
				{
					oLeft = oLHSMax;
				}
				oRight = oLeft + oVisibleRange;
				if (oRight > oRHSMax)
				{
					oRight = oRHSMax;
					oLeft = oRight - oVisibleRange;
				}
			}
			else
			{
				oLeft = oLHSMax;
				oRight = oRHSMax;
			}
		}

		/// <summary>
		/// Draws the centred text, then the logo with its bottom-right corner at the bounds'
		/// bottom-right; the corner is computed from the oLogoImage argument.
		/// </summary>
		private static void DrawMessageWLogo(Rectangle oBounds, string message, Font oOutputFont, PaintEventArgs e, Image oLogoImage)
		{
			try
			{
				DrawCenteredMessage(oBounds, message, oOutputFont, e);
				float fX = oBounds.Width - oLogoImage.Width;
				float fY = oBounds.Height - oLogoImage.Height;
				e.Graphics.DrawImage(Jalvinor.Windows.Otdr.Properties.Resources.MedJalvinorLogo, new PointF(fX, fY));
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Red border and diagonals mark the failure, then the exception message is shown with the
		/// logo.
		/// </summary>
		private void DrawError(Exception exc, PaintEventArgs e)
		{
			//draw the x first
			this.DrawX(e);
			DrawMessageWLogo(this.Bounds, exc.Message, CTraceGraph.goNormalFont, e, Jalvinor.Windows.Otdr.Properties.Resources.MedJalvinorLogo);
		}

		/// <summary>
		/// Draws the four control edges and both diagonals with a 2-pixel red pen.
		/// </summary>
		private void DrawX(PaintEventArgs e)
		{
			Pen oPen = new Pen(Brushes.Red, 2);
			e.Graphics.DrawLine(oPen, 0, 0, this.Width, 0);
			e.Graphics.DrawLine(oPen, 0, this.Height, this.Width, this.Height);
			e.Graphics.DrawLine(oPen, 0, 0, 0, this.Height);
			e.Graphics.DrawLine(oPen, this.Width, 0, this.Width, this.Height);
			e.Graphics.DrawLine(oPen, 0, 0, this.Width, this.Height);
			e.Graphics.DrawLine(oPen, 0, this.Height, this.Width, 0);
			oPen.Dispose();
		}
		#endregion
		#region Zoom and cursor code
		/// <summary>
		/// Doubles every trace's horizontal zoom up to HZoomMax, e.g. 256 becomes 512 but 512
		/// stays. The second test rejects a factor that would not grow, such as zero. The vertical
		/// factor is pinned to its effective value so the two stay in step, and the view is rebuilt
		/// only if some trace changed.
		/// </summary>
		public void HZoomIn()
		{
			bool bDoRedraw = false;
			foreach (CTrace oTempTrace in this.Traces)
			{
				if (oTempTrace.HZoomFactorEffective * 2 <= HZoomMax && oTempTrace.HZoomFactorEffective * 2 > oTempTrace.HZoomFactorEffective)
				{
					oTempTrace.VZoomFactor = oTempTrace.VZoomFactorEffective;//so the ratio between vert and horiz zoom is preserved
					bDoRedraw = true;
					oTempTrace.HZoomFactor = (short)(oTempTrace.HZoomFactorEffective * 2);
					oTempTrace.Zoomed = true;
				}
			}
			if (bDoRedraw)
			{
				this.ResetHorizontal();
				this.Reset();
			}
		}

		/// <summary>
		/// Halves every trace's horizontal zoom while the half stays above zero; a trace that
		/// cannot be halved has Zoomed recomputed from whether either effective factor still
		/// exceeds 1.
		/// </summary>
		public void HZoomOut()
		{
			bool bDoRedraw = false;
			foreach (CTrace oTempTrace in this.Traces)
			{
				if (oTempTrace.HZoomFactorEffective / 2 > 0)
				{
					bDoRedraw = true;
					oTempTrace.HZoomFactor = (short)(oTempTrace.HZoomFactorEffective / 2);
				}
				else
				{
					oTempTrace.Zoomed = oTempTrace.VZoomFactorEffective > 1 || oTempTrace.HZoomFactorEffective > 1;
				}
			}
			if (bDoRedraw)
			{
				this.ResetHorizontal();
				this.Reset();
			}
		}

		/// <summary>
		/// Vertical counterpart of HZoomIn, capped at VZoomMax, pinning the horizontal factor to
		/// its effective value.
		/// </summary>
		public void VZoomIn()
		{
			bool bDoRedraw = false;
			foreach (CTrace oTempTrace in this.Traces)
			{
				if (oTempTrace.VZoomFactorEffective * 2 <= VZoomMax && oTempTrace.VZoomFactorEffective * 2 > oTempTrace.VZoomFactorEffective)
				{
					oTempTrace.HZoomFactor = oTempTrace.HZoomFactorEffective;//so the ratio between vert and horiz zoom is preserved
					bDoRedraw = true;
					oTempTrace.VZoomFactor = (short)(oTempTrace.VZoomFactorEffective * 2);
					oTempTrace.Zoomed = true;
				}
			}
			if (bDoRedraw)
			{
				this.ResetVertical();
				this.Reset();
			}
		}

		/// <summary>
		/// Vertical counterpart of HZoomOut; only the vertical scale is recomputed afterwards.
		/// </summary>
		public void VZoomOut()
		{
			bool bDoRedraw = false;
			foreach (CTrace oTempTrace in this.Traces)
			{
				if (oTempTrace.VZoomFactorEffective / 2 > 0)
				{
					bDoRedraw = true;
					oTempTrace.VZoomFactor = (short)(oTempTrace.VZoomFactorEffective / 2);
				}
				else
				{
					oTempTrace.Zoomed = oTempTrace.VZoomFactorEffective > 1 || oTempTrace.HZoomFactorEffective > 1;
				}
			}
			if (bDoRedraw)
			{
				this.ResetVertical();
				this.Reset();
			}
		}

		/// <summary>
		/// Resets the attached mini graph too, discards the cached bitmap and repaints at once,
		/// which rebuilds the bitmap with the current scales.
		/// </summary>
		public void Reset()
		{
			if (this.Child != null)
				this.Child.Reset();
			if (this.mimgStored != null)
			{
				this.mimgStored.Dispose();
			}
			this.mimgStored = null;
			this.Refresh();
		}

		/// <summary>
		/// Gives every trace the greatest range among them as its display range, so all traces
		/// share one horizontal scale. It then recomputes the window and meters per pixel. With no
		/// traces or no active trace it returns early, leaving the previous window and scale; any
		/// other failure is swallowed.
		/// </summary>
		public void ResetHorizontal()
		{
			//recreate the graphics area
			this.ResetGraphBounds();
			try
			{
				try
				{
					if (this.mTraces != null)
					{
						if (this.mTraces.Count > 0)
						{
							// Starts from the active trace and keeps whichever trace's range is
							// larger; a non-CDrawnTrace entry makes the cast fail and the outer
							// catch ends the method.
							CDrawnTrace oGreatestRange = this.Traces.ActiveTrace as CDrawnTrace;
							foreach (CDrawnTrace oTempTrace in this.Traces)
							{
								if (oTempTrace.Range > oGreatestRange.Range)
								{
									oGreatestRange = oTempTrace;
								}
							}
							foreach (CDrawnTrace oTempTrace in this.Traces)
							{
								oTempTrace.DisplayRange = oGreatestRange.Range;
							}
							this.CalcHorizRange(out this.moLeft, out this.moRight);
							this.mfMetersPerPixel = oGreatestRange.MetersPerPixel(this.moGraphBounds);
						}
						else
						{
							return;
						}
					}
					else
					{
						return;
					}
				}
				catch (ArgumentException) { return; } //no active trace available; for the time being, just return
				// Mini mode sets the offset's point count to zero, creating the offset if there is
				// none yet, while other modes set the offset to the left edge measured from zero meters.
				if (this.SizeMode == GraphSizeModes.Mini)
				{
					if (this.moHorizOffset == null)
					{
						this.moHorizOffset = new TraceSpan(this.mTraces.ActiveTrace);
					}
					this.moHorizOffset.Points = 0;
				}
				else
				{
					TraceDistance oZeroMeters = new TraceDistance(this.mTraces.ActiveTrace, 0);
					this.moHorizOffset = this.moLeft - oZeroMeters;
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Recalculates the graph bounds
		/// </summary>
		private void ResetGraphBounds()
		{
			// Only with the grid shown, the margins grow to fit sample dB and distance labels plus
			// 4 pixels of padding; the plot rectangle is always recomputed. Margins are never shrunk
			// here, so wider margins from SetMargins stay.
			using (Graphics g = this.CreateGraphics())
			{
				if ((DisplayMode & GraphDisplayModes.ShowGrid) > 0)
				{
					SizeF oLeftTop = g.MeasureString("-0.999 dB", CTraceGraph.goSmallFont);
					SizeF oBottom = g.MeasureString("16,000 m", CTraceGraph.goSmallFont);
					if (this.mnLeftRightMargin < oLeftTop.Width)
					{
						this.mnLeftRightMargin = (int)oLeftTop.Width + 4;
					}
					if (this.mnBottomMargin < oLeftTop.Height)
					{
						this.mnBottomMargin = (int)oBottom.Height + 4;
					}
				}
				this.moGraphBounds = this.DrawBounds;
			}
		}

		/// <summary>
		/// Sets dB per pixel so the highest peak fills the plot height. In Mini mode only the
		/// active trace counts and zoom is ignored. Otherwise every trace is checked and the
		/// largest value wins, so the tallest trace fits, each divided by the active trace's
		/// vertical zoom.
		/// </summary>
		public void ResetVertical()
		{
			if (this.mTraces == null || this.mTraces.ActiveTrace == null || this.Size.Height <= 0)
			{
				return;
			}
			this.ResetGraphBounds();
			try
			{
				if (this.SizeMode == GraphSizeModes.Mini)
				{
					this.mfdBPerPixel = ((CDrawnTrace)this.Traces.ActiveTrace).FindMaximumPowerLevel(this.Traces.ActiveTrace.GetDataPointArray()) / this.moGraphBounds.Height;
				}
				else
				{
					this.mfdBPerPixel = ((CDrawnTrace)this.Traces.ActiveTrace).FindMaximumPowerLevel(this.Traces.ActiveTrace.GetDataPointArray()) / this.moGraphBounds.Height / this.Traces.ActiveTrace.VZoomFactorEffective;
					foreach (CDrawnTrace oTempTrace in this.mTraces)
					{
						// Example: peak 30000 over a 300-pixel plot at zoom 2 gives 50 per pixel;
						// a trace peaking at 36000 raises it to 60.
						float dTemp = oTempTrace.FindMaximumPowerLevel(oTempTrace.GetDataPointArray()) / this.moGraphBounds.Height / this.Traces.ActiveTrace.VZoomFactorEffective;
						if (dTemp > this.mfdBPerPixel)
						{
							this.mfdBPerPixel = dTemp;
						}
					}
					// CalcVertOffset runs after dB per pixel is recomputed, so it receives the
					// current value.
					this.mnVertOffset = ((CDrawnTrace)this.Traces.ActiveTrace).CalcVertOffset(this.moGraphBounds, this.mfdBPerPixel);
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Toggles the active cursor between 0 and 1 (any other value becomes 0). The window is
		/// recalculated only if the newly active cursor lies outside the view. Exceptions are
		/// swallowed.
		/// </summary>
		public void DoSwapCursor()
		{
			try
			{
				switch (this.Traces.ActiveTrace.Cursors.ActiveCursorIndex)
				{
					case 0:
						this.Traces.ActiveTrace.Cursors.ActiveCursorIndex = 1;
						break;
					case 1:
						this.Traces.ActiveTrace.Cursors.ActiveCursorIndex = 0;
						break;
					default:
						this.Traces.ActiveTrace.Cursors.ActiveCursorIndex = 0;
						break;
				}
				TraceDistance oDesLocation = this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location;
				if (oDesLocation < this.moLeft || oDesLocation > this.moRight)
				{
					this.ResetHorizontal();
				}
				this.ResetVertical();
				this.Reset();
				this.AuditCursors();
				this.OnActiveCursorChanged();
			}
			catch
			{ }
		}

		/// <summary>
		/// Disposes the previous LSA line and creates the one for the requested mode, two-point by
		/// default, sharing the graph's traces. With no traces nothing happens, not even storing
		/// the mode.
		/// </summary>
		public void SetLSAMode(LSAModes eMode)
		{
			if (this.Traces != null)
			{
				if (this.mLSALine != null)
				{
					//dispose of the old one           
					this.mLSALine.Dispose();
				}
				this.meLSAMode = eMode;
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
				this.mLSALine.Traces = this.Traces;
			}
		}

		/// <summary>
		/// Drops the current LSA line and rebuilds the default LSA table; Init then recreates the
		/// line for the stored mode.
		/// </summary>
		public void ResetLSA()
		{
			if (mLSALine != null)
			{
				mLSALine.Dispose();
			}
			mLSALine = null;
			CLSALine.CreateLSADefaultTable();
			this.Init();
		}

		/// <summary>
		/// Clears Zoomed on every trace and rebuilds both scales; the zoom factors themselves are
		/// kept, so ReZoom can restore them.
		/// </summary>
		public void UnZoom()
		{
			foreach (CTrace oTempTrace in this.Traces)
			{
				oTempTrace.Zoomed = false;
			}
			this.ResetVertical();
			this.ResetHorizontal();
			this.Reset();
		}

		/// <summary>
		/// Sets Zoomed on every trace and rebuilds both scales, undoing UnZoom.
		/// </summary>
		public void ReZoom()
		{
			foreach (CTrace oTempTrace in this.Traces)
			{
				oTempTrace.Zoomed = true;
			}
			this.ResetVertical();
			this.ResetHorizontal();
			this.Reset();
		}
		/// <summary>
		/// Moves the active cursor right by one screen pixel's worth of data points, at least one
		/// point, on every trace. The fractional part is dropped, e.g. 2.7 points per pixel moves 2
		/// points. The move is skipped on a trace where it would reach that trace's point count.
		/// </summary>
		public void NudgeRight()
		{
			if (this.Traces.Count > 0)
			{
				float fPointsPerPixel = ((CDrawnTrace)this.Traces.ActiveTrace).PointsPerPixel(this.mfMetersPerPixel, this.moGraphBounds);
				if (fPointsPerPixel < 1)
				{
					fPointsPerPixel = 1;
				}
				foreach (CTrace oTempTrace in this.Traces)
				{
					//move the current selected cursor
					if (this.mTraces.ActiveTrace.Cursors.ActiveCursorIndex == this.CursorA.Index)
					{
						// Moving is set only so AuditCursors pushes the other cursor instead of
						// letting them cross; it is cleared straight after the audit.
						this.CursorA.Moving = true;
						if (oTempTrace.Cursors[this.CursorA.Index].Location.Points + fPointsPerPixel < oTempTrace.DataPointCount)
						{
							oTempTrace.Cursors[this.CursorA.Index].Location.Points += (int)fPointsPerPixel;
						}
					}
					else
					{
						this.CursorB.Moving = true;
						if (oTempTrace.Cursors[this.CursorB.Index].Location.Points + fPointsPerPixel < oTempTrace.DataPointCount)
						{
							oTempTrace.Cursors[this.CursorB.Index].Location.Points += (int)fPointsPerPixel;
						}
					}
				}
				this.AuditCursors();
				this.CursorA.Moving = false;
				this.CursorB.Moving = false;
				// The window is recalculated so the view follows the cursor when it moves out of
				// sight.
				this.ResetHorizontal();
				this.ResetVertical();
				this.Reset();
				this.OnGraphCursorsMoved();
			}
		}

		/// <summary>
		/// Mirror of NudgeRight; the move is skipped on a trace when the result would not stay
		/// above zero points.
		/// </summary>
		public void NudgeLeft()
		{
			if (this.Traces.Count > 0)
			{
				float fPointsPerPixel = ((CDrawnTrace)this.Traces.ActiveTrace).PointsPerPixel(this.mfMetersPerPixel, this.moGraphBounds);
				if (fPointsPerPixel < 1)
				{
					fPointsPerPixel = 1;
				}
				foreach (CTrace oTempTrace in this.Traces)
				{
					//move the current selected cursor
					if (this.mTraces.ActiveTrace.Cursors.ActiveCursorIndex == this.CursorA.Index)
					{
						this.CursorA.Moving = true;
						if (oTempTrace.Cursors[this.CursorA.Index].Location.Points - fPointsPerPixel > 0)
						{
							oTempTrace.Cursors[this.CursorA.Index].Location.Points -= (int)fPointsPerPixel;
						}
					}
					else
					{
						this.CursorB.Moving = true;
						if (oTempTrace.Cursors[this.CursorB.Index].Location.Points - fPointsPerPixel > 0)
						{
							oTempTrace.Cursors[this.CursorB.Index].Location.Points -= (int)fPointsPerPixel;
						}
					}
				}
				this.AuditCursors();
				this.CursorA.Moving = false;
				this.CursorB.Moving = false;
				this.ResetHorizontal();
				this.ResetVertical();
				this.Reset();
				this.OnGraphCursorsMoved();
			}
		}

		/// <summary>
		/// Puts the active cursor at the given distance on the active trace, then copies both
		/// cursor positions to every trace. The previously active cursor is marked as moving during
		/// the audit, so if it passes the other cursor, that one is pushed along rather than the
		/// two crossing.
		/// </summary>
		public void MoveToEvent(TraceDistance oLoc)
		{
			int nOldActiveCursor = this.mTraces.ActiveTrace.Cursors.ActiveCursorIndex;
			this.mTraces.ActiveTrace.Cursors.ActiveCursor.Location.SetInUnits(DistanceUnitTypes.Meters, oLoc.GetInUnits(DistanceUnitTypes.Meters));
			foreach (CTrace oTempTrace in this.mTraces)
			{
				oTempTrace.Cursors[this.mCursorA.Index].Location.SetInUnits(DistanceUnitTypes.Meters, this.mTraces.ActiveTrace.Cursors[this.mCursorA.Index].Location.GetInUnits(DistanceUnitTypes.Meters));
				oTempTrace.Cursors[this.mCursorB.Index].Location.SetInUnits(DistanceUnitTypes.Meters, this.mTraces.ActiveTrace.Cursors[this.mCursorB.Index].Location.GetInUnits(DistanceUnitTypes.Meters));
			}
			this.mCursorA.Moving = nOldActiveCursor == this.CursorA.Index;
			this.mCursorB.Moving = nOldActiveCursor == this.mCursorB.Index;
			this.AuditCursors();
			this.mCursorA.Moving = false;
			this.mCursorB.Moving = false;
			this.ResetVertical();
			this.ResetHorizontal();
			this.Reset();
			this.OnGraphCursorsMoved();
		}
		#endregion
		/// <summary>
		/// Stores the margins and recomputes the plot rectangle. Raising OnSizeChanged then
		/// rebuilds both scales and repaints, when the control has a non-zero size.
		/// </summary>
		public void SetMargins(int nTopMargin, int nBottomMargin, int nLeftRightMargin)
		{
			this.mnTopMargin = nTopMargin;
			this.mnBottomMargin = nBottomMargin;
			this.mnLeftRightMargin = nLeftRightMargin;
			this.moGraphBounds = this.DrawBounds;
			this.OnSizeChanged(new EventArgs());
		}
		/// <summary>
		/// A non-negative index switches to the single LSA mode, positions the line on that event
		/// and highlights it in OnPaint. A negative index turns the highlight off and restores the
		/// LSA mode saved on entry.
		/// </summary>
		public void EnhanceEvent(int nEventIndex)
		{
			if (nEventIndex >= 0)
			{
				// The mode is saved only when no event is highlighted yet, so highlighting one
				// event after another keeps the mode from before the first.
				if (this.mnEnhanceEvent == -1)
				{
					this.prevMode = this.LSAMode;
				}
				this.SetLSAMode(LSAModes.Single);
				this.mLSALine.SetOffsets(this.mTraces.ActiveTrace, nEventIndex);
				this.mnEnhanceEvent = nEventIndex;
			}
			else
			{
				this.mnEnhanceEvent = -1;
				this.SetLSAMode(this.prevMode);
			}
			this.Refresh();
		}
		/// <summary>
		/// Index of the highlighted event in the active trace's event list; -1 means none, and
		/// OnPaint also skips indices past the end of the list.
		/// </summary>
		private int mnEnhanceEvent = -1;
		private LSAModes prevMode;
	}
}
