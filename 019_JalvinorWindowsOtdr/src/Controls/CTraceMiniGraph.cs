using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Jalvinor.CF.OTDR.Logic;
using System.Runtime.InteropServices;

namespace Jalvinor.Windows.Otdr.Controls
{
	/// <summary>
	/// Provide the ability to display a Mini Graph of all traces in a CTraces collection
	/// It is a buffered Control with events that support changing cursors, horizontal and vertical lines
	/// </summary>
	public class CTraceMiniGraph : Control
	{

		static Font goSmallFont = new Font("Arial", 8);
		static Color clrUnviewedRegion = Color.LightGray;

		CTraces mTraces;
		Bitmap mimgStored = null;
		Rectangle moGraphBounds;
		float mfdBPerPixel;
		float mfMetersPerPixel;
		CTraceGraph mParentGraph;

		#region BitBlt

		/* ---------------------------------------------------------------
		 *  The traces are drawn once into a stored bitmap and copied
		 *  onto the control with Graphics.DrawImage, which is faster than
		 *  redrawing the entire trace on every paint.
		 * --------------------------------------------------------------*/
	
		//BitBlt used to transfer bitmap from m_ImgStored to the buffered trace.
		enum TernaryRasterOperations : uint
		{
			SRCCOPY = 0x00CC0020, /* dest = source*/
		}
		[DllImport("gdi32.dll", EntryPoint="BitBlt")]
		static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hObjSource, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);
		[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", ExactSpelling = true, SetLastError = true)]
		static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		[DllImport("gdi32.dll", EntryPoint = "DeleteDC", ExactSpelling = true, SetLastError = true)]
		static extern bool DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll", EntryPoint = "SelectObject", ExactSpelling = true, SetLastError = true)]
		static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
		[DllImport("gdi32.dll", EntryPoint = "DeleteObject", ExactSpelling = true, SetLastError = true)]
		static extern bool DeleteObject(IntPtr hObject);
		#endregion

		#region Properties

		/// <summary>
		/// The Collection of Traces that you want to see in the MiniGraph
		/// </summary>
		[Browsable(false)]
		public CTraces Traces
		{
			get
			{
				return mTraces;
			}
			set
			{
				if (mTraces != null)
				{
					mTraces.ActiveTraceChanged -= new ObjectChangedEventHandler(traces_ActiveTraceChanged);
				}

				if (value != null)
				{
					mTraces = value;

					mTraces.ActiveTraceChanged += new ObjectChangedEventHandler(traces_ActiveTraceChanged);
					Reset();
				}

			}
		}
	
		/// <summary>
		/// Get the draw bounds for the Trace Graph
		/// </summary>
		[Browsable(false)]
		public Rectangle DrawBounds
		{
			get
			{
				return new Rectangle(0, 0, Width, Height);
			}
		}

		/// <summary>
		/// Sets the ParentGraph for the CTraceMiniGraph to get update information from
		/// </summary>
		public CTraceGraph ParentGraph
		{
			set
			{
				mParentGraph = value;
				mParentGraph.GraphCursorsMoved += new CursorsChangedEvent(mParentGraph_GraphCursorsMoved);
			}
		}

		void mParentGraph_GraphCursorsMoved(EventArgs e)
		{
			Refresh();
		}

		#endregion

		#region Constructors
		/// <summary>
		/// The default Constructor that Creates and Initializes a CTraceMiniGraph
		/// </summary>
		public CTraceMiniGraph() 
		{
			if (!this.DesignMode)
			{
				SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
				UpdateStyles();
				Init();
			}
		}
	
		/// <summary>
		/// The Constructor that takes in a collection of traces and Initializes a CTraceMiniGraph.
		/// </summary>
		public CTraceMiniGraph(CTraces oTraces)
			: this()
		{
			Traces = oTraces;
		}
		#endregion

		#region Custom Events

		void traces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
		{
			Init();
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Calls Reset which resets all values
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnResize(EventArgs e)
		{
			Reset();
		}

		/// <summary>
		/// Initialize the Graph, Resets all values.
		/// </summary>
		private void Init()
		{
			Reset();
		}


		/// <summary>
		/// Handles drawing the axis and graph
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);

			if (!DesignMode)
			{
				if (mfMetersPerPixel > 0 && mTraces != null && mTraces.ActiveTraceIndex > -1 && mTraces.Count > 0 && moGraphBounds.Width > 0 && moGraphBounds.Height > 0)
				{
					//This is done here so that the drawn traces will be buffered into a Bitmap.
					if (mimgStored == null)
						SetBufferedTraces();

					//Draws all previously buffered traces.
					DrawBufferedTraces(e);

					//Determines the number of points taken up by one pixel within the rectangle area.
					float fPoints = ((CDrawnTrace)Traces.ActiveTrace).PointsPerPixel(mfMetersPerPixel, moGraphBounds, 1, false);

					//Draws the cursors.
					int oC0 = (int)(Traces.ActiveTrace.Cursors[0].Location.Points / fPoints);
					int oC1 = (int)(Traces.ActiveTrace.Cursors[1].Location.Points / fPoints);

					Point pT = new Point(oC0, 0);
					Point pB = new Point(oC0, moGraphBounds.Y + moGraphBounds.Height);
					e.Graphics.DrawLine(Pens.Blue, pT, pB);

					Point pT2 = new Point(oC1, 0);
					Point pB2 = new Point(oC1, moGraphBounds.Height);
					e.Graphics.DrawLine(Pens.Blue, pT2, pB2);
				}
				else
				{
					DrawCenteredMessage(Bounds, Text, goSmallFont, e);
				}
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Call this function when the DrawBounds or any values that effect it is change.
		/// </summary>
		public void Reset()
		{
			try
			{
				Rectangle region = DrawBounds;
				if ((region.Height != 0) || (DrawBounds.Width != 0))
					moGraphBounds = DrawBounds;
				else
					return;

				if (moGraphBounds.Height > 0 && moGraphBounds.Width > 0 && Traces != null && Traces.ActiveTrace != null)
				{
					//Get the maximum distance of all traces relative to the active trace.
					mfMetersPerPixel = ((CDrawnTrace)Traces.ActiveTrace).MetersPerPixel(moGraphBounds);

					foreach (CDrawnTrace trace in Traces)
					{
						if (trace.MetersPerPixel(moGraphBounds) > mfMetersPerPixel)
							mfMetersPerPixel = trace.MetersPerPixel(moGraphBounds);
					}
					//Figure out the bPerPixel and mPerPixel so that we know how much of a change each pixel corresponds to.
					mfdBPerPixel = (((CDrawnTrace)Traces.ActiveTrace).FindMaximumPowerLevel(Traces.ActiveTrace.GetDataPointArray()) / moGraphBounds.Height);
				}
			}
			catch (Exception)
			{
				//This happens on the first load because some of the properties have not been updated yet.
			}

			if (mimgStored != null)
				mimgStored.Dispose();
			mimgStored = null;
			Refresh();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Use this to Draw a message in the center of a Rectangle.  Exp. "Waiting For ... "
		/// *Note: This does not draw a rectangle it jusy find the center of it, and outputs to the Graphics object.
		/// </summary>
		static void DrawCenteredMessage(Rectangle oBounds, string sMessage, Font oOutputFont, PaintEventArgs e)
		{
			SizeF stringsize = e.Graphics.MeasureString(sMessage, oOutputFont);
			float x = (oBounds.Width / 2) - (stringsize.Width / 2);
			float y = (oBounds.Height / 2) - (stringsize.Height / 2);
			e.Graphics.DrawString(sMessage, oOutputFont, Brushes.Black, new PointF(x, y));
		}

		/// <summary>
		/// Draws Traces from the Buffered image onto the graph.
		/// This operation is quite Fast.
		/// </summary>
		/// <param name="e">The PaintEventArgs that exist within the OnPaint event.</param>
		void DrawBufferedTraces(PaintEventArgs e)
		{
			if (mimgStored != null)
			{
				e.Graphics.DrawImage(mimgStored, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// Instead of drawing all the traces each time a refresh happens, I put all of the renderings into a buffered bitmap and have them drawn
		/// each time the graph needs to be refreshed.
		/// </summary>
		void SetBufferedTraces()
		{
			if (moGraphBounds.Height > 0 && moGraphBounds.Width > 0 && mTraces.Count > 0 && mTraces != null)
			{
				mimgStored = new Bitmap(Width, Height);
				using (Graphics g = Graphics.FromImage(mimgStored))
				{
					g.FillRectangle(Brushes.White, DisplayRectangle);

					Brush brUnviewedRegion;
					brUnviewedRegion = new SolidBrush(clrUnviewedRegion);

					//Create the boxes that are to be colored a specific color for un-viewed regions.
					//We have to find the maximum key of data points, this is so we know what the maximum range in meters is
					float fKey;
					fKey = ((CDrawnTrace)Traces.ActiveTrace).FindMaximumPowerLevel(Traces.ActiveTrace.GetDataPointArray());
					int nMetersRange = Traces.ActiveTrace.DataPointCount / Traces.ActiveTrace.HZoomFactor;
					int nMaxdBRange = (int)(fKey / Traces.ActiveTrace.VZoomFactor);
					float fRange;
					TraceDistance tdPrevDist;

					fRange = ((CDrawnTrace)Traces.ActiveTrace).PointsPerPixel(mfMetersPerPixel, moGraphBounds, true);
					int OffSet = ((CDrawnTrace)Traces.ActiveTrace).CalcVertOffset(moGraphBounds, mfdBPerPixel);

					if (mParentGraph != null)
					{
						TraceDistance tdTemp;
						mParentGraph.CalcHorizRange(out tdPrevDist, out tdTemp);
					}
					else
					{
						tdPrevDist = new TraceDistance(Traces.ActiveTrace);
					}

					if (fRange > 0)
					{
						//Create the boxes that we are going to color.
						Rectangle rPrev = new Rectangle(0, 0, (int)(tdPrevDist.Points / fRange), moGraphBounds.Height);
						Rectangle rNext = new Rectangle((int)((tdPrevDist.Points + nMetersRange) / fRange), 0, moGraphBounds.Width, moGraphBounds.Height);
						Rectangle rTop = new Rectangle(0, 0, moGraphBounds.Width, (int)(OffSet / mfdBPerPixel));
						Rectangle rBottom = new Rectangle(0, (int)((OffSet + nMaxdBRange) / mfdBPerPixel), moGraphBounds.Width, moGraphBounds.Height);

						//Color the unviewed regions.
						g.FillRectangle(brUnviewedRegion, rPrev);
						g.FillRectangle(brUnviewedRegion, rNext);
						g.FillRectangle(brUnviewedRegion, rTop);
						g.FillRectangle(brUnviewedRegion, rBottom);
						brUnviewedRegion.Dispose();

						((CDrawnTrace)Traces.ActiveTrace).Draw(g, moGraphBounds, mfdBPerPixel, mfMetersPerPixel);
					}
				}
			}
		}
		#endregion
	}
}
