/*
 * Computes a two-point loss: the trace value at the second cursor minus the value at the first,
 * each read by linear interpolation between the neighbouring samples at the cursor's fractional
 * point position. The result is scaled down by 1000, and any exception gives 0. It holds only the
 * trace collection set through Traces, which must be set before the loss is asked for.
 */
using System;
using System.Windows.Forms;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Windows.Otdr
{
	public class CLSATwoPoint : CLSALine
	{		
        private CTraces mTraces;
    
        /// <summary>
        /// Cursor positions are clamped to the trace: a first cursor before the start reads sample
        /// 0, and a second cursor at or past Range reads at Range. An index outside the data throws
        /// and is reported as 0.
        /// </summary>
        public override float CalculateLSALoss()
        {
            try
            {
                // convert points to int array
                int[] nPointData = new int[mTraces.ActiveTrace.DataPointCount];
                mTraces.ActiveTrace.GetDataPointArray().CopyTo(nPointData,0);

                float nLargeVal = 0;
                float nSmallVal = 0;

                // check to see if less then zero, could only happen if loss was starting
                // before from
                if (mTraces.ActiveTrace.Cursors[0].Location.Points >= 0)
                    nSmallVal = mTraces.ActiveTrace.Cursors[0].Location.FractionalPoints;

                // At or beyond the trace's range, the end of the range is used in place of the
                // cursor.
                if (mTraces.ActiveTrace.Cursors[1].Location.Points < mTraces.ActiveTrace.Range.Points)
                    nLargeVal = mTraces.ActiveTrace.Cursors[1].Location.FractionalPoints;
                else
                    nLargeVal = mTraces.ActiveTrace.Range.FractionalPoints;
			
                float fResult = CalcYValue(nLargeVal, nPointData) - CalcYValue(nSmallVal, nPointData) ;
                return fResult / 1000; 
            }
            catch (Exception)
            {
                return 0.0f;
            }
        }
    
        public override double CalculateReflectance()
        {            
            return 0;
        }
	
        // gets the yvalue of a given point
        private float CalcYValue(float targetX, int[] points)
        {
            // Floor and ceiling give the two neighbouring samples; at a whole number both are the
            // same index, and the interpolation returns that sample before any division by zero.
            // For example, 10.25 with samples 400 and 480 gives 400 + 0.25 × 80 = 420.
            int start = (int) Math.Floor(targetX);
            int end = (int) Math.Ceiling(targetX);
			
            int startY = points[start];
            int endY = points[end];
			
            return CalculateInterpolatedValue(targetX, start, end, startY, endY);
        }
	
        // calculates the y value for a given x by drawing a line between two points
        // and figuring out what that value is on that line
        private float CalculateInterpolatedValue(double dX, int nX1, int nX2, int nY1, int nY2)
        {
            if (dX == nX1)
            {
                return nY1;
            }
            else if (dX == nX2)
            {
                return nY2;
            }
            else
            {
                // Straight-line value between (nX1, nY1) and (nX2, nY2) at dX.
                return (float) (nY1 + ((dX - nX1) * (nY2 - nY1) / (nX2 - nX1)));
            }
        }

        /// <summary>
        /// Only stores the collection; nothing is cached, so no change events are needed.
        /// </summary>
        public override CTraces Traces
        {
            set 
            {
                // store
                mTraces = value;
            }
        }

        public override EventTypes LSAType
        {
            get { return EventTypes.TwoPoint; }
        }
    }
}
