/*
 * Computes a loss between the active trace's two cursors by linearly interpolating the trace's
 * integer data at each cursor's fractional position and subtracting the two values. Reflectance
 * and the event type are fixed defaults. Traces must be set before CalculateLSALoss is called,
 * since it reads mTraces directly.
 */
using System;
using System.Collections.Generic;

using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Windows.Otdr
{
	public class CLSATwoPoint : CLSALine
	{
		private CTraces mTraces;

		public override float CalculateLSALoss()
		{
			int[] data;
			float start;
			float end;
			float eventLoss;

			try
			{

				data = new int[mTraces.ActiveTrace.DataPointCount];
				mTraces.ActiveTrace.GetDataPointArray().CopyTo(data, 0);

				start = 0;

				end = 0;
				if (mTraces.ActiveTrace.Cursors[0].Location.Points >= 0)
				{
					end = mTraces.ActiveTrace.Cursors[0].Location.FractionalPoints;
				}

				// Cursor 1 is clamped to the trace range, and cursor 0 falls back to 0 when its
				// point position is negative.
				if (mTraces.ActiveTrace.Cursors[1].Location.Points < mTraces.ActiveTrace.Range.Points)
				{
					start = mTraces.ActiveTrace.Cursors[1].Location.FractionalPoints;
				}
				else
				{
					start = mTraces.ActiveTrace.Range.FractionalPoints;
				}
				// calculate Y value of cursors
				eventLoss = CalcYValue(start, data) - CalcYValue(end, data);

				// The difference is scaled down by 1000, and any exception inside the block
				// returns 0 instead.
				return eventLoss / 1000;
			}
			catch
			{
				return 0;
			}
		}

		public override double CalculateReflectance()
		{
			return 0;
		}
		private float CalcYValue(float targetX, int[] points)
		{
			// For example, targetX 3.25 gives X1=3 and X2=4, and Y values 100 and 200 interpolate
			// to 125.
			int X1 = (int)System.Math.Floor(targetX);
			int X2 = (int)System.Math.Ceiling(targetX);
			int Y1 = points[X1];
			int Y2 = points[X2];

			return CalculateInterpolatedValue(targetX, X1, X2, Y1, Y2);
		}

		/// <summary>
		/// A whole-number dX makes nX1 equal nX2, so the equality checks return before the division
		/// by zero.
		/// </summary>
		private float CalculateInterpolatedValue(double dX, int nX1, int nX2, int nY1, int nY2)
		{
			//interpolate value of point
			if (dX == nX1)
				return nY1;
			else if (dX == nX2)
				return nY2;
			else
				//y = y1 + (x - x1) * ((y2 - y1) / (x2 - x1))
				return (float)(nY1 + ((dX - nX1) * (nY2 - nY1)) / (nX2 - nX1));
		}

		public override CTraces Traces
		{ set { mTraces = value; } }

		public override EventTypes LSAType
		{
			get { return default(EventTypes); }
		}
	}
}
