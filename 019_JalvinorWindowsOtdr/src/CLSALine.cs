/*
 * Draws a least-squares line fitted to trace samples just before an end event, with two draggable
 * handles, and turns that fit into a level at the event cursor and a reflectance. Handle distances
 * are kept as raw-millimetre spans in one static dictionary shared by every instance. The
 * dictionary is filled with built-in defaults once, read (with linear interpolation between table
 * pulse widths) when handles are created, overwritten on every mouse release, and written to
 * storage only by Dispose. Mouse input flows MouseClicked, then MouseMoved, then MouseReleased,
 * while Draw refreshes the hit rectangles that the mouse methods test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF;

namespace Jalvinor.Windows.Otdr
{
	/// <summary>
	/// Base for the fit-line tools: owns the shared handle table and the span-to-point conversion,
	/// and leaves drawing, mouse handling, loss and reflectance to subclasses.
	/// </summary>
	public abstract class CLSALine
	{
		#region Member Variables
		//Greenish
		protected Color clrLSA = Color.FromArgb(150, 173, 255, 47);
		/// <summary>
		/// Half-width in pixels of a handle's hit rectangle, so each rectangle is 8 pixels wide.
		/// </summary>
		protected const int HitWidth = 4;
		/// <summary>
		/// Half-height in pixels of a handle: handles are drawn, and hit-tested, 80 pixels tall
		/// around the line's end point.
		/// </summary>
		protected const int nHandleHeight = 40;
		/// <summary>
		/// Static, so all instances read and write the same table: a drag saved by one instance
		/// becomes the starting value for the next instance created at that pulse width.
		/// </summary>
		protected static LSASettings mSettings = new LSASettings();
		#endregion

		#region Constructors
		//Constructor
		public CLSALine()
		{
			// The default table is built only when no table exists yet, so values already present
			// in the dictionary are kept.
			if (mSettings.LSAStates != null) return;
			mSettings.LSAStates = new SerializableDictionary<string, int>();
			CreateLSADefaultTable();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Writes the shared table for all instances, not just this one's handles.
		/// </summary>
		public virtual void Dispose()
		{
			mSettings.Save();
		}

		/// <summary>
		/// Creates the expected PWs & hard-coded Default table. (keys are strings built from PW & enums)
		/// </summary>
		public static void CreateLSADefaultTable()
		{
			// Clearing first is required because Add throws on a key that already exists; it also
			// discards any user-saved positions.
			mSettings.LSAStates.Clear();
			//***20ns
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Single, LSAHandles.FarLeft), 34000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Single, LSAHandles.NearLeft), 4000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Single, LSAHandles.NearRight), 20000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Single, LSAHandles.FarRight), 50000);
			//***100ns
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Single, LSAHandles.FarLeft), 34000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Single, LSAHandles.NearLeft), 4000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Single, LSAHandles.NearRight), 30000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Single, LSAHandles.FarRight), 60000);
			//***400ns
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Single, LSAHandles.FarLeft), 88000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Single, LSAHandles.NearLeft), 8000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Single, LSAHandles.NearRight), 60000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Single, LSAHandles.FarRight), 140000);
			//***1000ns
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single, LSAHandles.FarLeft), 220000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single, LSAHandles.NearLeft), 20000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single, LSAHandles.NearRight), 120000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single, LSAHandles.FarRight), 320000);
			//***2000ns
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single, LSAHandles.FarLeft), 440000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single, LSAHandles.NearLeft), 40000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single, LSAHandles.NearRight), 240000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single, LSAHandles.FarRight), 640000);
			//***4000ns
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single, LSAHandles.FarLeft), 880000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single, LSAHandles.NearLeft), 80000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single, LSAHandles.NearRight), 480000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single, LSAHandles.FarRight), 1280000);

			//***20ns
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Multiple, LSAHandles.FarLeft), 34000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Multiple, LSAHandles.NearLeft), 4000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Multiple, LSAHandles.NearRight), 20000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Multiple, LSAHandles.FarRight), 50000);
			//***100ns
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Multiple, LSAHandles.FarLeft), 34000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Multiple, LSAHandles.NearLeft), 4000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Multiple, LSAHandles.NearRight), 30000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Multiple, LSAHandles.FarRight), 60000);
			//***400ns
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Multiple, LSAHandles.FarLeft), 88000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Multiple, LSAHandles.NearLeft), 8000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Multiple, LSAHandles.NearRight), 60000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Multiple, LSAHandles.FarRight), 140000);
			//***1000ns
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.FarLeft), 220000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.NearLeft), 20000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.NearRight), 120000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.FarRight), 320000);
			//***2000ns
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.FarLeft), 440000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.NearLeft), 40000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.NearRight), 240000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.FarRight), 640000);
			//***4000ns
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.FarLeft), 880000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.NearLeft), 80000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.NearRight), 480000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.FarRight), 1280000);

			//***20ns
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Start, LSAHandles.NearRight), 20000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.Start, LSAHandles.FarRight), 50000);
			//***100ns
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Start, LSAHandles.NearRight), 30000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.Start, LSAHandles.FarRight), 60000);
			//***400ns
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Start, LSAHandles.NearRight), 60000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.Start, LSAHandles.FarRight), 140000);
			//***1000ns
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Start, LSAHandles.NearRight), 120000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Start, LSAHandles.FarRight), 320000);
			//***2000ns
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Start, LSAHandles.NearRight), 240000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Start, LSAHandles.FarRight), 640000);
			//***4000ns
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Start, LSAHandles.NearRight), 480000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Start, LSAHandles.FarRight), 1280000);

			//***20ns
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.End, LSAHandles.FarLeft), 34000);
			mSettings.LSAStates.Add(CreateDictKey(20, LSAModes.End, LSAHandles.NearLeft), 4000);
			//***100ns
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.End, LSAHandles.FarLeft), 34000);
			mSettings.LSAStates.Add(CreateDictKey(100, LSAModes.End, LSAHandles.NearLeft), 4000);
			//***400ns
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.End, LSAHandles.FarLeft), 88000);
			mSettings.LSAStates.Add(CreateDictKey(400, LSAModes.End, LSAHandles.NearLeft), 8000);
			//***1000ns
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.End, LSAHandles.FarLeft), 220000);
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.End, LSAHandles.NearLeft), 20000);
			//***2000ns
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.End, LSAHandles.FarLeft), 440000);
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.End, LSAHandles.NearLeft), 40000);
			//***4000ns
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.End, LSAHandles.FarLeft), 880000);
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.End, LSAHandles.NearLeft), 80000);
		}

		/// <summary>
		/// Gets the LSA Default for the PW that should be used from the keys, interpolating when at another PW.
		/// </summary>
		/// <param name="nPulseWidth"></param>
		/// <param name="eLSAMode"></param>
		/// <param name="eLSAHandle"></param>
		/// <returns></returns>
		public int GetLSADefault(int nPulseWidth, LSAModes eLSAMode, LSAHandles eLSAHandle)
		{
			// A width saved by SaveUserLSASettings gets its own key, so later calls return that
			// stored value instead of interpolating.
			string strKey = CreateDictKey(nPulseWidth, eLSAMode, eLSAHandle);
			if (!mSettings.LSAStates.ContainsKey(strKey))
			{
				Int32 nX1 = 0;
				Int32 nX2 = 0;
				// Only widths absent from the table reach these brackets. Widths between 0 and 20
				// use the 20–100 pair and extrapolate below 20. Zero, negative widths and
				// everything above 2000 fall to the 2000–4000 pair, which extrapolates past 4000.
				if (nPulseWidth > 0 && nPulseWidth < 100)
				{
					nX1 = 20;
					nX2 = 100;
				}
				else if (nPulseWidth > 100 && nPulseWidth < 400)
				{
					nX1 = 100;
					nX2 = 400;
				}
				else if (nPulseWidth > 400 && nPulseWidth < 1000)
				{
					nX1 = 400;
					nX2 = 1000;
				}
				else if (nPulseWidth > 1000 && nPulseWidth < 2000)
				{
					nX1 = 1000;
					nX2 = 2000;
				}
				else
				{
					nX1 = 2000;
					nX2 = 4000;
				}
				// Interpolates between the two bracket widths using their current table values,
				// which may be user-saved rather than built-in.
				return Interpolate(nPulseWidth, nX1, nX2, eLSAMode, eLSAHandle);
			}
			return mSettings.LSAStates[strKey];
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Translates the offset to a Points value on the active trace.
		/// </summary>
		/// <returns></returns>
		internal int GetOffset(CTrace moTrace, int nCursor , int nSide, TraceSpan nHandleX)
		{
			// A negative cursor index selects the trace's active cursor; otherwise the index
			// selects a cursor directly.
			int nPoints;
			if (nCursor < 0)
			{
				nPoints = moTrace.Cursors.ActiveCursor.Location.Points;
			}
			else
			{
				nPoints = moTrace.Cursors[nCursor].Location.Points;
			}
			if (null != moTrace)
			{
				// Converts the span to a point count in long arithmetic so the product cannot
				// overflow. The Range.RawMillimetersDiv2 term is added before the division.
				// Example: span 34000, 1001 points, range 1000000, added term 500000 gives
				// (34000000 + 500000) / 1000000 = 34 points.
				int nX = (int)(((long)nHandleX.RawMillimeters * (moTrace.DataPointCount - 1) + moTrace.Range.RawMillimetersDiv2) / moTrace.Range.RawMillimeters);
				// The point count is capped at the last sample index.
				if (nX >= moTrace.DataPointCount)
					nX = moTrace.DataPointCount - 1;
				// A side of -1 moves that many points before the cursor, +1 after it; for cursor
				// point 5000, 34 points and side -1 the result is 4966.
				nPoints += nX * nSide;
			}
			return nPoints;
		}

		/// <summary>
		/// The base version does nothing.
		/// </summary>
		internal virtual void SetOffsets(CTrace cTrace, int nEventIndex) { }
		#endregion

		#region Private Methods
		/// <summary>
		/// Builds key from the specified parameters.
		/// </summary>
		/// <param name="nPw"></param>
		/// <param name="eLSAMode"></param>
		/// <param name="eLSAHandle"></param>
		/// <returns></returns>
		public static string CreateDictKey(int nPw, LSAModes eLSAMode, LSAHandles eLSAHandle)
		{
			// Builds keys such as "PW=400, LSAMode=End, LSAHandle=FarLeft", using the enum member
			// names, so renaming an enum member changes the keys that saved settings are found
			// under.
			return "PW=" + nPw.ToString() + ", LSAMode=" + eLSAMode + ", LSAHandle=" + eLSAHandle;
		}

		/// <summary>
		/// Lineraly Interpoltes a value on the ordered pair where y = <see cref="GetLSADefault"/>(x)
		/// </summary>
		/// <param name="nPulseWidth"></param>
		/// <param name="nX1"></param>
		/// <param name="nX2"></param>
		/// <param name="eLSAMode"></param>
		/// <param name="eLSAHandle"></param>
		/// <returns></returns>
		private int Interpolate(int nPulseWidth, int nX1, int nX2, LSAModes eLSAMode, LSAHandles eLSAHandle)
		{
			// Each bracket width is in the built-in table, so these calls normally return
			// directly.
			Int32 nY1 = GetLSADefault(nX1, eLSAMode, eLSAHandle);
			Int32 nY2 = GetLSADefault(nX2, eLSAMode, eLSAHandle);

			// Integer arithmetic truncates. Example: End/FarLeft at width 200 has bracket
			// 100→34000 and 400→88000, giving 34000 + 100 * 54000 / 300 = 52000.
			return (int)(nY1 + (long)(nPulseWidth - nX1) * (nY2 - nY1) / (nX2 - nX1));
		}
		#endregion

		#region Public Properties
		public abstract float CalculateLSALoss();
		public abstract CTraces Traces { set; }
		public abstract EventTypes LSAType { get; }
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Calculate reflectance
		/// </summary>
		/// <returns></returns>
		public abstract double CalculateReflectance();

		/// <summary>
		/// MouseMoved event used to track the, how the mouse has changed
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public virtual bool MouseMoved( MouseEventArgs e, float fMetersPerPixel, Rectangle oBounds, TraceSpan oHorizOffset )
		{
			return false;
		}

		/// <summary>
		/// MouseClicked event used to track the, how the mouse has clicked. This enables the user
		/// to drag an handle. 
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public virtual bool MouseClicked( MouseEventArgs e )
		{
			return false;
		}

		/// <summary>
		/// MouseReleased event used enable setting of handle when the mouse is released
		/// </summary>
		/// <param name="e"></param>
		public virtual void MouseReleased( MouseEventArgs e )
		{

		}

		/// <summary>
		/// Draws the CLSALine based on current Handle settings (currently saited in the User Settings Folder)
		/// </summary>
		/// <param name="oGraphics"></param>
		/// <param name="oBounds"></param>
		/// <param name="fMetersToPixel"></param>
		/// <param name="fdBPerPixel"></param>
		/// <param name="oHorizOffset"></param>
		/// <param name="nVertOffset"></param>
		/// <param name="oLeft"></param>
		/// <param name="oRight"></param>
		public virtual void Draw( Graphics oGraphics, Rectangle oBounds, float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, TraceDistance oLeft, TraceDistance oRight )
		{

		}
		#endregion
	}

	/// <summary>
	/// End-event tool: both handles lie left of cursor 1 and mark the start and end of the fitted
	/// stretch, which is then extrapolated to the cursor.
	/// </summary>
	public class CLSAEnd : CLSALine
	{
		#region Private Members
		/// <summary>
		/// Mouse cursors shown while hovering over or dragging the near-left and far-left handles
		/// respectively.
		/// </summary>
		private System.Windows.Forms.Cursor LSARight;
		private System.Windows.Forms.Cursor LSALeft;
		/// <summary>
		/// Distances measured leftward from cursor 1. The far-left span should stay at least as
		/// large as the near-left span, so the far handle is the line's left end and the near
		/// handle its right end.
		/// </summary>
		private TraceSpan nFarLeftHandleX;
		private TraceSpan nNearLeftHandleX;
		/// <summary>
		/// Set by MouseClicked and cleared by MouseReleased; while set, MouseMoved moves that
		/// handle.
		/// </summary>
		private bool bFarLeftMoving = false;
		private bool bNearLeftMoving = false;
		private CTraces mTraces;
		/// <summary>
		/// Screen hit areas rebuilt by every successful Draw; until the first draw they are empty
		/// and no handle can be grabbed.
		/// </summary>
		private Rectangle recFarLeft = new Rectangle();
		private Rectangle recNearLeft = new Rectangle();
		#endregion

		#region Constructors
		public CLSAEnd()
		{
			// Cursor(Type, string) loads a manifest resource looked up relative to the runtime
			// type, so the .CUR files must be embedded under that type's namespace.
			LSARight = new System.Windows.Forms.Cursor(this.GetType(), "Resources.LSARight.CUR");
			LSALeft = new System.Windows.Forms.Cursor(this.GetType(), "Resources.LSALeft.CUR");
		}
		#endregion

		#region Private Methods
		private void SaveUserLSASettings()
		{
			if (null != this.mTraces.ActiveTrace)
			{
				// The indexer adds the key or overwrites it, so each pulse width keeps only its
				// latest handle pair.
				string strKey = CreateDictKey(this.mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.NearLeft);
				mSettings.LSAStates[strKey] = nNearLeftHandleX.RawMillimeters;
				strKey = CreateDictKey(this.mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.FarLeft);
				mSettings.LSAStates[strKey] = nFarLeftHandleX.RawMillimeters;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Draws the CLSALine based on current Handle settings (currently saited in the User Settings Folder)
		/// </summary>
		/// <param name="oGraphics"></param>
		/// <param name="oBounds"></param>
		/// <param name="fMetersToPixel"></param>
		/// <param name="fdBPerPixel"></param>
		/// <param name="oHorizOffset"></param>
		/// <param name="nVertOffset"></param>
		/// <param name="oLeft"></param>
		/// <param name="oRight"></param>
		public override void Draw(Graphics oGraphics, Rectangle oBounds, float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, TraceDistance oLeft, TraceDistance oRight)
		{
			// Requires the active trace to be a CDrawnTrace; any other trace type throws here.
			float fPointsPerPixel = ((CDrawnTrace)this.mTraces.ActiveTrace).PointsPerPixel(fMetersToPixel, oBounds);

			Pen oLSAPen = new Pen(clrLSA, 5);

			// The samples are copied into a local array before fitting.
			int[] nSample = new int[this.mTraces.ActiveTrace.DataPointCount];
			this.mTraces.ActiveTrace.GetDataPointArray().CopyTo(nSample, 0);
			float nSlope = 0; float nIntercept = 0;

			// Determine the handle locations
			TraceDistance oHandleXLeft = new TraceDistance(this.mTraces.ActiveTrace);
			// Handle positions are cursor 1 minus each span; the far span lands further left, so
			// it is the left end.
			oHandleXLeft = mTraces.ActiveTrace.Cursors[1].Location - nFarLeftHandleX;
			TraceDistance oHandleXRight = new TraceDistance(this.mTraces.ActiveTrace);
			oHandleXRight = mTraces.ActiveTrace.Cursors[1].Location - nNearLeftHandleX;
			//prevents div/0 at drawing
			if (oHandleXLeft.Points == oHandleXRight.Points)
				oHandleXRight.Points += 1;

			// A non-zero result from the fit means nothing is drawn, and the hit rectangles keep
			// their previous positions.
			if (MathEx.LeastSquaresFit(nSample, oHandleXLeft.Points, oHandleXRight.Points, ref nSlope, ref nIntercept) == 0)
			{

				bool bDrawRight = true;
				bool bDrawLeft = true;

				//compute screen coordinates from slope, intercept: show the location of the handle, not the left side
				int leftX = (int)((oHandleXLeft.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
				// Points map to pixels as (points − horizontal offset) / points per pixel; for
				// example 4966 with offset 4900 at 2 points per pixel sits 33 pixels right of the
				// bounds' left edge.
				int rightX = (int)((oHandleXRight.Points - oHorizOffset.Points) / fPointsPerPixel) + oBounds.X;
				// Each end's y is the fitted level at that point, shifted by the vertical offset
				// and scaled by dB per pixel.
				int leftY = (int)((nSlope * oHandleXLeft.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
				int rightY = (int)((nSlope * oHandleXRight.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
				// Hit rectangles use the unclipped positions, so a handle scrolled off the left
				// edge still has its true rectangle.
				recFarLeft.X = leftX - HitWidth; recFarLeft.Y = leftY - nHandleHeight;
				recFarLeft.Width = 2 * HitWidth; recFarLeft.Height = 2 * nHandleHeight;
				recNearLeft.X = rightX - HitWidth; recNearLeft.Y = rightY - nHandleHeight;
				recNearLeft.Width = 2 * HitWidth; recNearLeft.Height = 2 * nHandleHeight;
				// An end left of the plot is moved to the left edge with its y re-evaluated at the
				// first visible point, keeping the visible segment on the same line; that handle's
				// marker is then hidden.
				if (leftX < oBounds.X)				//clip line if either X is outside the bounds
				{
					bDrawLeft = false;
					leftX = oBounds.X;
					leftY = (int)((nSlope * oHorizOffset.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y;
				}
				if (rightX < oBounds.X)
				{
					bDrawRight = false;
					rightX = oBounds.X;
					rightY = (int)((nSlope * oHorizOffset.Points + nIntercept - nVertOffset) / fdBPerPixel) + oBounds.Y; ;
				}
				//Draw the line
				oGraphics.DrawLine(oLSAPen,
					new Point(leftX, leftY),
					new Point(rightX, rightY));

				//Draw the handles if they are displayed
				if (bDrawLeft)
					oGraphics.DrawLine(System.Drawing.Pens.Black, new Point(leftX, leftY - nHandleHeight),
						new Point(leftX, leftY + nHandleHeight));
				if (bDrawRight)
					oGraphics.DrawLine(System.Drawing.Pens.Black, new Point(rightX, rightY - nHandleHeight),
						new Point(rightX, rightY + nHandleHeight));
			}
			// The pen is created and released on each draw.
			oLSAPen.Dispose();
		}

		/// <summary>
		/// Calcuate the LSALine loss
		/// </summary>
		/// <returns></returns>
		public override float CalculateLSALoss()
		{
			float nSlope = 0; float nIntercept = 0;

			int[] nSample = new int[this.mTraces.ActiveTrace.DataPointCount];
			this.mTraces.ActiveTrace.GetDataPointArray().CopyTo(nSample, 0);
			// Both fit bounds come from GetOffset on cursor 1 with side -1, so they are the same
			// two handles Draw uses, converted from raw millimetres.
			int i = this.GetOffset(this.mTraces.ActiveTrace, 1, -1, nFarLeftHandleX);
			int j = this.GetOffset(this.mTraces.ActiveTrace, 1, -1, nNearLeftHandleX);

			float fLoss = 0;

			// The fitted line is extrapolated to cursor 1's point; on fit failure NaN is returned
			// instead.
			if (MathEx.LeastSquaresFit(nSample, i, j, ref nSlope, ref nIntercept) == 0)
			{
				fLoss = ((nSlope * this.mTraces.ActiveTrace.Cursors[1].Location.Points) + nIntercept);
			}
			else
			{
				//return NaN
				return float.NaN;
			}
			// The result is the line's value at the cursor divided by 1000.
			return (1.0f*fLoss)/(1000.0f);
		}

		/// <summary>
		/// MouseMoved event used to track the, how the mouse has changed
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public override bool MouseMoved(MouseEventArgs e, float fMetersPerPixel, Rectangle oBounds, TraceSpan oHorizOffset)
		{
			bool bRet = false;
			// Mouse pixels are converted to a trace point index by the same points-per-pixel ratio
			// Draw uses, plus the horizontal offset.
			float nPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersPerPixel, oBounds);
			int nLSA80MarkPoints = this.mTraces.ActiveTrace.Cursors[1].Location.Points;
			int nMouseXPoints = (int)((e.X - oBounds.X) * nPointsPerPixel) + oHorizOffset.Points;
			//Determines which Cursor
			if ((recFarLeft.Contains(e.Location) && !bNearLeftMoving) || bFarLeftMoving)
				System.Windows.Forms.Cursor.Current = LSALeft;
			else if ((recNearLeft.Contains(e.Location) && !bFarLeftMoving) || bNearLeftMoving)
				System.Windows.Forms.Cursor.Current = LSARight;
			
			// A span is the cursor point minus the mouse point, so with the cursor at 5000 and the
			// mouse at 4800 the span becomes 200 points; a mouse right of the cursor gives 0.
			if (bFarLeftMoving)
			{
				//prevents setting to 0 or negative PW handle location
				if(nLSA80MarkPoints < nMouseXPoints)
					nFarLeftHandleX.Points = 0;
				else
					nFarLeftHandleX.Points = nLSA80MarkPoints - nMouseXPoints;
				// True tells the caller that a handle moved.
				bRet = true;
			}
			else if (bNearLeftMoving)
			{
				//prevents the Near Left Handle from growing smaller than 0
				if(nLSA80MarkPoints < nMouseXPoints)
					nNearLeftHandleX.Points = 0;
				else
					nNearLeftHandleX.Points = nLSA80MarkPoints - nMouseXPoints;
				bRet = true;
			}
			//Prevents the Near Left Handle from growing larger than the Far Left handle
			if (nNearLeftHandleX.Points > nFarLeftHandleX.Points)
				nNearLeftHandleX.Points = nFarLeftHandleX.Points;

			// The near-left clamp runs on every move, dragging or not, so pulling the far handle
			// inside the near one drags the near handle with it.
			return bRet;
		}

		/// <summary>
		/// MouseClicked event used to track the, how the mouse has clicked. This enables the user
		/// to drag an handle. 
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public override bool MouseClicked(MouseEventArgs e)
		{
			// Overlapping rectangles can set both flags; MouseMoved then favours the far-left
			// handle, and the clamp keeps the near one no further out.
			if (recFarLeft.Contains(e.Location))
			{
				bFarLeftMoving = true;
			}
			if (recNearLeft.Contains(e.Location))
			{
				bNearLeftMoving = true;		
			}
			// The flags are never cleared here, so a flag still set from an earlier press also
			// makes this return true.
			return bFarLeftMoving || bNearLeftMoving;
		}

		/// <summary>
		/// MouseReleased event used enable setting of handle when the mouse is released
		/// </summary>
		/// <param name="e"></param>
		public override void MouseReleased(MouseEventArgs e)
		{
			// Saving runs on every release, even with no drag, rewriting the current pair into the
			// shared table.
			bFarLeftMoving = false; bNearLeftMoving = false;
			SaveUserLSASettings();
		}

		public override double CalculateReflectance()
		{
			float nSlope = 0, nIntercept = 0;

			int[] nSample = new int[this.mTraces.ActiveTrace.DataPointCount];
			this.mTraces.ActiveTrace.GetDataPointArray().CopyTo(nSample, 0);
			int i = this.GetOffset(this.mTraces.ActiveTrace, 1, -1, nFarLeftHandleX);
			int j = this.GetOffset(this.mTraces.ActiveTrace, 1, -1, nNearLeftHandleX);

			// Fit failure yields 0 here, unlike the NaN returned by CalculateLSALoss.
			if (MathEx.LeastSquaresFit(nSample,i,j,ref nSlope, ref nIntercept) != 0) return 0;
			// The same line value at the cursor as CalculateLSALoss, scaled by 1/1000.
			double LSA = (nSlope * mTraces.ActiveTrace.Cursors[1].Location.Points) + nIntercept;
			LSA /= 1000;

			TraceDistance oStart;
			TraceDistance oEnd;
			oStart = this.mTraces.ActiveTrace.Cursors[1].Location;
			TraceSpan oPW = new TraceSpan(this.mTraces.ActiveTrace);
			// The reflectance window runs from cursor 1 for five times the pulse width in
			// TraceSpan.Time units; a width of 100 gives a Time of 500.
			oPW.Time = this.mTraces.ActiveTrace.PulseWidth * 5;
			oEnd = this.mTraces.ActiveTrace.Cursors[1].Location + oPW;

			TraceSpan oRange = this.mTraces.ActiveTrace.Range;
			// The samples, window, line level, backscatter coefficient, pulse width and range all
			// go to AutoEvents.GetReflectance, which produces the result.
			return AutoEvents.GetReflectance(nSample, oStart, oEnd, LSA, this.mTraces.ActiveTrace.BackscatterCoef, this.mTraces.ActiveTrace.PulseWidth, oRange);
		}
		#endregion

		#region Prorperties
		public override CTraces Traces
		{
			set
			{
				// Assigning traces subscribes to active-trace changes and builds handles at once,
				// so the handles always match the current active trace's pulse width.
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
			// A new active trace has its own pulse width and point scale, so the handles are
			// rebuilt for it.
			CreateLSAHandles();
		}

		private void CreateLSAHandles()
		{
			// With no active trace the previous spans are left as they were.
			if (null != mTraces.ActiveTrace)
			{
				nFarLeftHandleX = new TraceSpan(this.mTraces.ActiveTrace);
				nNearLeftHandleX = new TraceSpan(this.mTraces.ActiveTrace);

				// New spans are bound to the active trace, then loaded with the End-mode table or
				// interpolated value for its pulse width.
				nFarLeftHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.FarLeft);
				nNearLeftHandleX.RawMillimeters = GetLSADefault(mTraces.ActiveTrace.PulseWidth, LSAModes.End, LSAHandles.NearLeft);
			}
		}

		public override EventTypes LSAType
		{
			get
			{
				// Identifies this tool as the end-event variant.
				return EventTypes.End;
			}
		}
		#endregion
	}
}
