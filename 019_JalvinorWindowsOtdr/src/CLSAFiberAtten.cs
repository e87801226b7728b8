using System;
using System.Windows.Forms;
using System.Drawing;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF;

namespace Jalvinor.Windows.Otdr
{
	/// <summary>
	/// Provides the draw and calculation functions for a Fiber Atten Line.
	/// </summary>
	public class CLSAFiberAtten : CLSALine
	{
		/// <summary>
		/// The Collections of Traces.  We can use this to get a hold of the current trace in this class.
		/// </summary>
		private CTraces mTraces;

		/// <summary>
		/// Creates and Instance of this class
		/// </summary>
		public CLSAFiberAtten()
		{
		}

		/// <summary>
		/// The Draw function, which draws the Fiber Atten Line.
		/// </summary>
		/// <param name="oGraphics">The Graphics object from the Main Form.</param>
		/// <param name="oBounds">The Screen dimensions of the Graph.</param>
		/// <param name="fMetersToPixel">The number of meters to pixel</param>
		/// <param name="fdBPerPixel">The number of decibels per pixels</param>
		/// <param name="oHorizOffset">The Horizontal Offset of the Graph.</param>
		/// <param name="nVertOffset">The Vertical Offset of the Graph.</param>
		/// <param name="oLeft">The Previous Offset.</param>
		/// <param name="oRight">The Next Offset + the Zoom.</param>
		public override void Draw(Graphics oGraphics, Rectangle oBounds, float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, TraceDistance oLeft, TraceDistance oRight)
		{
			float fPointsPerPixel = ((CDrawnTrace)mTraces.ActiveTrace).PointsPerPixel(fMetersToPixel, oBounds);

			Pen oPen = new Pen(clrLSA, 5);
			try
			{
			TraceIntegerCollection oData = new TraceIntegerCollection(mTraces.ActiveTrace.DataPointCount);
			mTraces.ActiveTrace.GetDataPointArray().CopyTo(oData.Array, 0);

			float fSlope = 0;
			float floYInt = 0;

			if (MathEx.LeastSquaresFit(oData.Array, mTraces.ActiveTrace.Cursors[0].Location.Points,
				mTraces.ActiveTrace.Cursors[1].Location.Points, ref fSlope, ref floYInt) == 0)
			{
				int nXPos1 = (int)((mTraces.ActiveTrace.Cursors[0].Location.Points - oHorizOffset.Points) / fPointsPerPixel);
				int nXPos2 = (int)((mTraces.ActiveTrace.Cursors[1].Location.Points - oHorizOffset.Points) / fPointsPerPixel);
				nXPos1 += oBounds.X;
				nXPos2 += oBounds.X;

				int nYPos1 = (int)((fSlope * (mTraces.ActiveTrace.Cursors[0].Location.Points) + floYInt - nVertOffset) / fdBPerPixel);
				int nYPos2 = (int)((fSlope * (mTraces.ActiveTrace.Cursors[1].Location.Points) + floYInt - nVertOffset) / fdBPerPixel);
				nYPos1 += oBounds.Y;
				nYPos2 += oBounds.Y;

				//Have to cross check, ensure we always stay within out initial bounds if our line has gone across the screen.
				if (nXPos1 < oBounds.X)
				{
					nXPos1 = oBounds.X;
					nYPos1 = (int)((fSlope * (oHorizOffset.Points) + floYInt - nVertOffset) / fdBPerPixel);
					nYPos1 += oBounds.Y;
				}

				if (nXPos2 > oBounds.Right)
				{
					nXPos2 = oBounds.Right;
					nYPos2 = (int)((fSlope * (oRight.Points) + floYInt - nVertOffset) / fdBPerPixel);
					nYPos2 += oBounds.Y;
				}

				oGraphics.DrawLine(oPen, new Point(nXPos1, nYPos1), new Point(nXPos2, nYPos2));

				oGraphics.DrawLine(oPen, new Point(nXPos1, nYPos1), new Point(nXPos2, nYPos2));
			}

			}
			finally
			{
				oPen.Dispose();
			}
		}
		
		#region CLSALine Members

		/// <summary>
		/// Gets the Loss of the Fiber Attenuation Line
		/// </summary>
		/// <returns>The loss of the fiber atten.</returns>
		public override float CalculateLSALoss()
		{
			float fRetLoss = 0;
			float nLoss = 0;
			 
			TraceIntegerCollection oData = new TraceIntegerCollection(mTraces.ActiveTrace.DataPointCount);
			mTraces.ActiveTrace.GetDataPointArray().CopyTo(oData.Array, 0);
			
			float fSlope = 0;
			float nyInt = 0;
			if (Jalvinor.CF.MathEx.LeastSquaresFit(oData.Array, mTraces.ActiveTrace.Cursors[0].Location.Points,
				mTraces.ActiveTrace.Cursors[1].Location.Points, ref fSlope, ref nyInt) == 0)
			{
				int nPos1 = (int)(fSlope * (mTraces.ActiveTrace.Cursors[0].Location.Points) + nyInt);
				int nPos2 = (int)(fSlope * (mTraces.ActiveTrace.Cursors[1].Location.Points) + nyInt);
				
				nLoss = nPos1 - nPos2;
			}

			float fDist = mTraces.ActiveTrace.Cursors[0].Location.GetInUnits(DistanceUnitTypes.Kilometers) -
				mTraces.ActiveTrace.Cursors[1].Location.GetInUnits(DistanceUnitTypes.Kilometers);

			fRetLoss = nLoss / fDist / 1000;
	
			return fRetLoss;
		}

		/// <summary>
		/// Calculates the Reflectance of the LSA Line
		/// </summary>
		/// <returns>A double that contains the Reflectance from the Line</returns>
		public override double CalculateReflectance()
		{
			return 0;
		}

		/// <summary>
		/// Gets the lsa type of the fiber atten line.
		/// </summary>
		public override EventTypes LSAType
		{
			get
			{
				return EventTypes.UnknownSplice;
			}
		}

		/// <summary>
		/// Gets or Sets the trace member
		/// </summary>
		public override CTraces Traces
		{
			set
			{
				mTraces = value;
			}
		}

		#endregion
	}
}
