/*
 * Static numeric helpers for measurement and chart data: axis step sizes, linear interpolation
 * into sample arrays, integer statistics over inclusive index ranges, least-squares line fits and
 * their r², an in-place sort, SI-prefix scaling and dBm-to-watt conversion. Every member is static
 * and no state is shared between calls. Both CalcYValue overloads and the five-argument
 * CalculateInterpolatedValue end in the six-argument interpolation, StandardDeviation builds on
 * Average and SafeDivide, and AutoRangeValueString wraps AutoRangeValue. Most range methods clamp
 * their indices to the array, but GoodnessOfFit, QuickSort and the numPixels overload of
 * CalcYValue index the array exactly as given.
 */
using System;

namespace Jalvinor.CF {



	//----------------------------------------------------------------------------
	/// <summary>
	/// Extended Math functions, take most of the extra checking out of code.
	/// </summary>
	public abstract class MathEx {
        /// <summary>
        /// Picks a round step of 1, 2, 5 or 10 times a power of ten that is at least dRange /
        /// iMaxSteps. For example, 1000 over 7 steps gives 142.857, power 2, mantissa 1.43, ceiling
        /// 2, so the step is 200.
        /// </summary>
        public static double CalcStepSize(double dRange, int iMaxSteps)
        {
            double dTemp = dRange / iMaxSteps;
            int iPower = (int)Math.Log10(dTemp);
            // The cast truncates toward zero, which for values below 1 leaves the power one too
            // high, so it is lowered. For example, 0.03 has log10 -1.52, truncated to -1, lowered
            // to -2, giving a mantissa of 3 and a step of 0.05.
            if (dTemp < 1) iPower--;
            int iSteps = (int)Math.Ceiling(dTemp / Math.Pow(10.0, iPower));
            // Rounds the mantissa up to the next of 1, 2, 5 or 10, so the step never shrinks below
            // the raw quotient.
            if (iSteps > 5) iSteps = 10;
            else if (iSteps > 2) iSteps = 5;
            else if (iSteps > 1) iSteps = 2;
            else iSteps = 1;

            return iSteps * Math.Pow(10.0, iPower);
        }

        /// <summary>
        /// Linearly interpolates between the two samples on either side of a fractional index. For
        /// example, targetX 2.25 with points[2] = 100 and points[3] = 140 gives 100 + 0.25 * 40 =
        /// 110.
        /// </summary>
        public static float CalcYValue(float targetX, ushort[] points)
        {
            int lowX = (int)Math.Floor(targetX);
            int highX = (int)Math.Ceiling(targetX);

            // Out-of-range targets clamp both indices to the same end sample. The width is then 0,
            // but the equal-Y shortcut returns that sample before any division.
            lowX = Math.Min(lowX, points.Length - 1);
            lowX = Math.Max(lowX, 0);
            highX = Math.Min(highX, points.Length - 1);
            highX = Math.Max(highX, 0);

            int lowY = points[lowX];
            int highY = points[highX];

            return CalculateInterpolatedValue(targetX, lowX, highX, lowY, highY,
                highX - lowX);
        }

        /// <summary>
        /// Unlike the overload above, the indices are not clamped, so targetX must lie within the
        /// array, and the slope is divided by numPixels rather than by the index gap.
        /// </summary>
        public static float CalcYValue(float targetX, ushort[] points, int numPixels)
        {
            int lowX = (int)Math.Floor(targetX);
            int highX = (int)Math.Ceiling(targetX);
            int lowY = points[lowX];
            int highY = points[highX];

            return CalculateInterpolatedValue(targetX, lowX, highX, lowY, highY,
                numPixels);
        }

        public static float CalculateInterpolatedValue(double dX, int nX1, int nX2, int nY1,
		    int nY2) 
		{
            return CalculateInterpolatedValue(dX, nX1, nX2, nY1, nY2, nX2 - nX1);
        }

        public static float CalculateInterpolatedValue(double dX, int nX1, int nX2, int nY1, 
            int nY2, int numPixels)
        {
            // Endpoint matches return the sample exactly. The equal-Y test also returns before the
            // division when nX1 equals nX2 and numPixels is 0.
            if (dX == nX1) return nY1;
            if (dX == nX2) return nY2;
            if (nY2 == nY1) return nY1;
            return (float)(nY1 + (((dX - nX1) * (nY2 - nY1)) / numPixels));
        }

        /// <summary>
        /// Maps a distance onto a fractional point index, with 0 at the first point and
        /// dataPointCount - 1 at totalRawMM. For example, 500 of 1000 over 101 points gives index
        /// 50.
        /// </summary>
        public static float CalculatePointFromRawMM(long distRawMM, long dataPointCount, long totalRawMM)
        {
            long tmp = distRawMM * (dataPointCount - 1);
            float val = (float)tmp / (float)totalRawMM;
            // Only negative results are clamped, so distances beyond totalRawMM give indices past
            // the last point.
            if (val < 0)
                val = 0;

            return val;
        }

		/// <summary>
		/// Divides value1 / value2 avoiding divide by zero errors by 
        /// returning 0 for value2 = 0
		/// </summary>
		public static int SafeDivide(int value1, int value2) {

			int sdRet = 0;
			// Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3.
			if (value2 != 0) {
				sdRet = value1 / value2;
			}

			return sdRet;

		}


		/// <summary>
		/// Population standard deviation (divides by n) in integer arithmetic. For example,
		/// {2,4,4,4,5,5,7,9} has mean 5, squared deviations summing to 32, 32 / 8 = 4 and a square
		/// root of 2.
		/// </summary>
		public static int StandardDeviation(int[] data, int nStartIndex, int nEndIndex) {
			int sdRet = 0;
			int iAvg = 0;
			int iSum = 0;
			int n = 0;

            nStartIndex = Math.Max(nStartIndex, 0);
            nEndIndex = Math.Min(nEndIndex, data.Length - 1);
            n = nEndIndex - nStartIndex + 1;
			// An empty or inverted range after clamping returns 0 instead of reaching Average.
			if (n <= 0) return sdRet;

			// calc average
			iAvg = Average(data, nStartIndex, nEndIndex);

			// sum the squares of the deviation from the mean
			for (int i = nStartIndex; i <= nEndIndex; i++) {
                // Deviations are taken from the truncated integer mean, so for non-integral
                // averages the result is approximate.
                iSum += (int)Math.Pow((data[i] - iAvg), 2);
			}

			// standard deviation is
            sdRet = (int)Math.Sqrt(Math.Abs(SafeDivide(iSum, n)));

			return sdRet;
		}



		/// <summary>
		/// Truncated integer mean over the clamped inclusive range. An empty range sums to 0, and 0
		/// divided by any count is 0, so it returns 0.
		/// </summary>
		public static int Average(int[] data, int nStartIndex, int nEndIndex) {

			int avgRet = 0;
			int iSum = 0;

            nStartIndex = Math.Max(nStartIndex, 0);
            nEndIndex = Math.Min(nEndIndex, data.Length - 1);

            for (int i = nStartIndex; i <= nEndIndex; i++) {
				iSum += data[i];
			}

            avgRet = SafeDivide(iSum, nEndIndex - nStartIndex + 1);
			return avgRet;

		}


		/// <summary>
		/// An empty range leaves the loop unentered and returns int.MaxValue, which callers can
		/// treat as "no data".
		/// </summary>
		public static int Minimum(int[] data, int nStartIndex, int nEndIndex) {
			int miRet = int.MaxValue;

            nStartIndex = Math.Max(nStartIndex, 0);
            nEndIndex = Math.Min(nEndIndex, data.Length - 1);

            for (int i = nStartIndex; i <= nEndIndex; i++) {
                if (data[i] < miRet) {
                    miRet = data[i];
                }
            }
            return miRet;
		}


		/// <summary>
		/// An empty range returns int.MinValue, mirroring Minimum.
		/// </summary>
		public static int Maximum(int[] data, int nStartIndex, int nEndIndex) {
			int maRet = int.MinValue;

            nStartIndex = Math.Max(nStartIndex, 0);
            nEndIndex = Math.Min(nEndIndex, data.Length - 1);

            for (int i = nStartIndex; i <= nEndIndex; i++) {
                if (data[i] > maRet) {
                    maRet = data[i];
                }
            }

			return maRet;
		}

		/// <summary>
		/// Calculate the best fit line through a set of points
		/// Faster approach that avgerages points if there are too many
		/// to check them all.
		/// </summary>
		public static int LeastSquaresFit2(int[] data, int nIndex1, int nIndex2, out float fSlope, out float fYIntercept) {

			// Returns 0 on success, 2 when the clamped range holds fewer than two points, and 1
			// when the denominator is zero. On failure, slope and intercept stay at 0.
			int lsfRet = 0;
			long i;
			int iFirst;
			int iLast;
			int iStep = 1;
			int N;

			fSlope = 0;
			fYIntercept = 0;

			if (nIndex1 < 0) nIndex1 = 0;
			if (nIndex1 >= data.Length) nIndex1 = data.Length - 1;
			if (nIndex2 < 0) nIndex2 = 0;
			if (nIndex2 >= data.Length) nIndex2 = data.Length - 1;
			N = Math.Abs(nIndex2 - nIndex1) + 1;
			if (N < 2) lsfRet = 2;
			else {
				// initailize accumulator variables
				long w; 
				long lSumX = 0;
				long lSumY = 0;
				float fN;
				float fTmp;
				float sumXY = 0;
				float sumXSqr = 0;

				// reverse order of points to counteract drift
				if (nIndex1 > nIndex2) {
					iFirst = nIndex2;
					iLast = nIndex1;
				} else {
					iFirst = nIndex1;
					iLast = nIndex2;
				}

				// limit data set to 200 pts for least squares fit
				if (N > 200) iStep = N / 200;

				// calc stats
				N = 0;
				// Samples every iStep-th point and recounts N from the samples actually used. For
				// example, 1000 points give a step of 5 and 200 samples, while 399 points give a
				// step of 1, so all are kept.
				for(i=iFirst; i<=iLast; i+=iStep) {
					w = data[i];
					lSumX += i;
					lSumY += w;
					// i is a long, so each product is formed as a long before being added to the
					// float sum.
					sumXY += i * w;			// this just gets too big, must accumulate as float instead of int
					sumXSqr += i * i;		// this was another candidate for an overrun
					N++;
				}

				// calculate terms for the least squares fit
                float term2 = lSumY;
				float term1 = lSumX;
				fN = N;

				fTmp = fN * sumXSqr - term1 * term1;
				if (fTmp != 0.0f) {
					fSlope = (fN * sumXY - term1 * term2) / fTmp;
					// x values are absolute array indices, so the intercept is the fitted value at
					// index 0, not at nIndex1.
					fYIntercept = (term2 * sumXSqr - term1 * sumXY) / fTmp;
					// debug
					if (fSlope > 1.0E+10f) fSlope = 1.0E+10f;
					// Slopes are clamped to ±1e10 so callers never receive an unbounded value.
					if (fSlope < -1.0E+10f) fSlope = -1.0E+10f;
					lsfRet = 0;
				} else {
					lsfRet = 1;
				}
			}
			return lsfRet;
		}
        /// <summary>
        /// Standard Least Squares fit
        /// </summary>
        public static int LeastSquaresFit(int[] data, int nIndex1, int nIndex2, out float fSlope, out float fYIntercept) {

            // Same contract, return codes and sampling as LeastSquaresFit2, but the sums are kept
            // as exact longs and converted to float only when dividing by fTmp.
            int lsfRet = 0;
            long i;
            int iFirst;
            int iLast;
            int iStep = 1;
            int N;

            fSlope = 0;
            fYIntercept = 0;

            if (nIndex1 < 0) nIndex1 = 0;
            if (nIndex1 >= data.Length) nIndex1 = data.Length - 1;
            if (nIndex2 < 0) nIndex2 = 0;
            if (nIndex2 >= data.Length) nIndex2 = data.Length - 1;
            N = Math.Abs(nIndex2 - nIndex1) + 1;
            if (N < 2) lsfRet = 2;
            else {
                // initailize accumulator variables
                long w;
                long lSumX = 0;
                long lSumY = 0;
                long lSumXSqr = 0;
                long lSumXY = 0;
                float fTmp;

                // reverse order of points to counteract drift
                if (nIndex1 > nIndex2) {
                    iFirst = nIndex2;
                    iLast = nIndex1;
                } else {
                    iFirst = nIndex1;
                    iLast = nIndex2;
                }

                // limit data set to 200 pts for least squares fit
                if (N > 200) iStep = N / 200;

                // calc stats
                N = 0;
                for (i = iFirst; i <= iLast; i += iStep) {
                    w = data[i];
                    lSumX += i;
                    lSumY += w;
                    lSumXY += i * w;
                    lSumXSqr += ((long)i) * ((long)i);
                    N++;
                }

                // calculate terms for the least squares fit
                fTmp = N * lSumXSqr - lSumX * lSumX;
                // fTmp holds N·Σx² − (Σx)², which is zero only when the sampled x values do not
                // vary.
                if (fTmp != 0.0f) {
                    fSlope = (N * lSumXY - lSumX * lSumY) / fTmp;
                    fYIntercept = (lSumY * lSumXSqr - lSumX * lSumXY) / fTmp;
                    // debug
                    if (fSlope > 1.0E+10f) fSlope = 1.0E+10f;
                    if (fSlope < -1.0E+10f) fSlope = -1.0E+10f;
                    lsfRet = 0;
                } else {
                    lsfRet = 1;
                }
            }
            return lsfRet;
        }

        /// <summary>
        /// Calculation of the coefficient of determination
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
		public static double GoodnessOfFit(int[] data, int index1, int index2) {
			// Computes r² for the inclusive range without clamping, so index1 and index2 must both
			// be valid indices.
			double gfRet = 0;

			long sumX = 0;
			long sumY = 0;
			long sumXSq = 0;
			long sumYSq = 0;
			long sumXY = 0;

			//  sum terms
			for (int i = index1; i <= index2; i++) {
				sumX		+= i;
				sumY		+= data[i];
				sumXSq		+= (long)i * i;
				sumYSq		+= (long)data[i] * data[i];
				sumXY		+= (long)i * data[i];
			}

			// calculate terms
			double N		= (index2 - index1) + 1;
			double meanX	= sumX / N;
			double meanY	= sumY / N;
			double SSxx		= sumXSq - N * (meanX * meanX);
			double SSyy		= sumYSq - N * (meanY * meanY);
			double SSxy		= sumXY - N * meanX * meanY;
			// r² = SSxy² / (SSxx·SSyy), which lies between 0 and 1. With constant data or a single
			// point, the denominator is zero and double division gives a non-finite value instead
			// of throwing.
			gfRet			= (SSxy * SSxy) / (SSxx * SSyy);

			return gfRet;

		}


		/// <summary>
		/// Quick Sort using a non-recursive algorithm
		/// </summary>
        /// <seealso cref="http://www.developerfusion.co.uk/show/849/"/>
        public static void QuickSort(int[] data, int nStartIndex, int nEndIndex)
        {
            // Sorts data[nStartIndex..nEndIndex] ascending in place, with nEndIndex inclusive. An
            // explicit stack of pending (left, right) pairs replaces recursion.
            int iLeft, iRight;
            const int StackSize = 100;
            int[] stack = new int[StackSize];
            int sp = -1;
            int i_left = nStartIndex;
            int i_right = nEndIndex;
            for (;;)
            {
                // Segments of up to seven elements are insertion-sorted. The <= test stops the
                // shift at an equal value, so equal elements keep their order.
                if (i_right - i_left < 7)
                { // use insertion sort on small arrays
                    for (iRight = i_left + 1; iRight <= i_right; iRight++)
                    {
                        int b = data[iRight];
                        for (iLeft = iRight - 1; iLeft >= i_left;
                            iLeft--)
                        {
                            if (data[iLeft] <= b)
                                break;
                            data[iLeft + 1] = data[iLeft];
                        }
                        data[iLeft + 1] = b;
                    }
                    // After a small segment is finished, the next pending pair is popped, right
                    // first because it was pushed on top.
                    if (sp < 0) break;		// stack empty => done
                    i_right = stack[sp--];
                    i_left = stack[sp--];	// pop i_left and i_right
                    continue;
                }
                // choose pivot by sorting 1st, middle & last
                int mid = (i_left + i_right) / 2;
                // swap middle & 1st
                Swap(ref data[mid], ref data[i_left + 1]);	
                // Median-of-three ordering leaves the smallest at i_left, the median at i_left + 1
                // and the largest at i_right. The two ends act as sentinels that stop the inner
                // scans inside the segment.
                if (data[i_left] > data[i_right])
                    Swap(ref data[i_left], ref data[i_right]);
                if (data[i_left + 1] > data[i_right])
                    Swap(ref data[i_left + 1], ref data[i_right]);
                if (data[i_left] > data[i_left + 1])
                    Swap(ref data[i_left], ref data[i_left + 1]);
                // sort 3 elts
                iLeft = i_left + 1;
                iRight = i_right;
                // The median is used as the pivot and partitioning starts just after it.
                int pivot = data[i_left + 1];
                for (;;)
                {
                    iLeft++;
                    // iLeft stops at an element >= pivot and iRight at one <= pivot. Once they
                    // cross, the partition is done; otherwise the pair is swapped.
                    if (data[iLeft] >= pivot)
                    {
                        do iRight--; 
                        while (data[iRight] > pivot);
                        if (iRight < iLeft) break;
                        Swap(ref data[iLeft], ref data[iRight]);
                    }
                }
                // Moves the pivot into its final slot at iRight, between the two partitions.
                data[i_left + 1] = data[iRight];
                data[iRight] = pivot;

                // push largest partition on stack and iterate on smaller
                sp += 2;
                if (sp > StackSize)
                    throw new ApplicationException("Stack Overflow in QuickSort. Stack Size=" + StackSize.ToString());
                // The larger partition is pushed and the smaller one is processed next, which
                // keeps the number of pending pairs near log2 of the segment length.
                if (i_right - iLeft + 1 >= iRight - i_left)
                {
                    stack[sp] = i_right;
                    stack[sp - 1] = iLeft;
                    i_right = iRight - 1;
                }
                else
                {
                    stack[sp] = iRight - 1;
                    stack[sp - 1] = i_left;
                    i_left = iLeft;
                }
            }
        }

        /// <summary>
        /// different swap routine for sorting ints
        /// </summary>
        private static void Swap(ref int p, ref int p_2)
        {
            int temp = p;
            p = p_2;
            p_2 = temp;
        }

        /// <summary>
        /// Same as the overload below with an empty format, which gives the general numeric format.
        /// </summary>
        public static string AutoRangeValueString(double value, string baseUnits,
            double minValue, double maxValue)
        {
            return AutoRangeValueString(value, baseUnits, minValue, maxValue,
                string.Empty);
        }

        /// <summary>
        /// For example, 2,500,000 with baseUnits "W", min 1 and max 1000 becomes "2.5 MW".
        /// </summary>
        public static string AutoRangeValueString(double value, string baseUnits, 
            double minValue, double maxValue, string format)
        {
            string unitsPrefix = string.Empty;
            AutoRangeValue(ref value, out unitsPrefix, minValue, maxValue);

            return value.ToString(format) + " " + unitsPrefix + baseUnits;
        }

        public static void AutoRangeValue(ref double value, out string unitsPrefix,
            double minValue, double maxValue)
        {
            unitsPrefix = string.Empty;
            int power = 0;
            bool adjusted = false;
            while (!adjusted)
            {
                // The power guards let scaling move in one direction only, so a value can't bounce
                // between dividing and multiplying. Scaling is limited to four factors of 1000
                // each way.
                if ((Math.Abs(value) > maxValue) && (power >= 0) && (power < 4))
                {
                    value = value / 1000.0;
                    power++;
                }
                else if ((Math.Abs(value) < minValue) && (power <= 0) && (power > -4) && (value != 0))
                {
                    value = value * 1000.0;
                    power--;
                }
                else adjusted = true;						// power was found
            }
            // Maps the number of factors of 1000 to an SI prefix. Power 0 keeps the empty prefix.
            switch (power)
            {
                case 0:
                    break;
                case 1:
                    unitsPrefix = "K";
                    break;
                case 2:
                    unitsPrefix = "M";
                    break;
                case 3:
                    unitsPrefix = "G";
                    break;
                case 4:
                    unitsPrefix = "T";
                    break;
                case -1:
                    unitsPrefix = "m";
                    break;
                case -2:
                    unitsPrefix = "µ";
                    break;
                case -3:
                    unitsPrefix = "n";
                    break;
                case -4:
                    unitsPrefix = "p";
                    break;
            }
        }

        /// <summary>
        /// dBm is decibels relative to one milliwatt, so 10^(dBm/10) is in milliwatts and dividing
        /// by 1000 gives watts. For example, 30 dBm gives 1 W and 0 dBm gives 0.001 W.
        /// </summary>
        public static double DbmToWatts(double dBm)
        {
            return (Math.Pow(10.0, (dBm / 10.0)) / 1000.0);
        }
	}	// end of class MathEx
}
