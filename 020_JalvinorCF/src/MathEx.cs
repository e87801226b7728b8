/*
 * Static numeric helpers in an abstract class, called without an instance. The statistics helpers
 * clamp start and end indexes to the array first and truncate results to int; StandardDeviation
 * builds on Average, and CalcYValue feeds clamped neighbours to
 * CalculateInterpolatedValue. AutoRangeValueString scales through AutoRangeValue before printing,
 * and the two least-squares fits differ mainly in the width of their running sums.
 */
using System;
namespace Jalvinor.CF
{
	/// <summary>
	/// General math functions
	/// </summary>
	public abstract class MathEx
	{
		/// <summary>
		/// Calculates the 'Round' step size for a given range
		/// </summary>
		public static double CalcStepSize(double dRange, int iMaxSteps)
		{
			double dRawStepSpacing = dRange / iMaxSteps;
			// The int cast truncates toward zero, so Log10(0.037) = -1.43 becomes -1 and needs the
			// decrement to reach -2.
			int iFirstDigit = (int)System.Math.Log10(dRawStepSpacing);
			if (dRawStepSpacing < 1)
				iFirstDigit--; // Log10 rounds negatives the wrong way.

			int iRoundStepSpacing = (int)System.Math.Ceiling(dRawStepSpacing / System.Math.Pow(10.0, (double)iFirstDigit));
			// Rounds the mantissa up to 1, 2, 5 or 10: range 37 in 10 steps gives raw 3.7, ceiling
			// 4, so 5; range 0.37 gives 0.05.
			if(iRoundStepSpacing > 5)
				iRoundStepSpacing = 10;
			else if (iRoundStepSpacing > 2)
				iRoundStepSpacing = 5;
			else if (iRoundStepSpacing > 1)
				iRoundStepSpacing = 2;
			else
				iRoundStepSpacing = 1;

			return iRoundStepSpacing * System.Math.Pow(10.0, (double)iFirstDigit);
		}

		/// <summary>
		/// Calculates the a ushort value based on the input floating point value
		/// </summary>
		public static int CalcYValue(double targetX, ushort[] points)
		{
			// point(x, y)
			int x1 = (int)Math.Floor(targetX);
			// Both neighbours are clamped into the array, so targets past either end return the
			// end sample; e.g. {10,20,30,40} at 2.4 returns 34.
			int x2 = (int)Math.Ceiling(targetX);
			x1 = Math.Min(x1, points.Length - 1);
			x1 = Math.Max(x1, 0);
			x2 = Math.Min(x2, points.Length - 1);
			x2 = Math.Max(x2, 0);
			int y1 = points[x1];
			int y2 = points[x2];
			return CalculateInterpolatedValue(targetX, x1, x2, y1, y2);
		}
		/// <summary>
		/// Interpolate a number between given number points
		/// </summary>
		public static int CalculateInterpolatedValue(double dX, int nX1, int nX2, int nY1, int nY2)
		{
			// Shortcut
			if(dX == (double)nX1 || nX1 == nX2 || nY1 == nY2)
				return nY1;

			// Another shortcut
			if(dX == (double)nX2)
				return nY2;

			// Equal x's return above, so this never divides by zero; the int cast truncates toward
			// zero, so 30 + 0.45 × 10 = 34.5 returns 34.
			return (int)(nY1 + ((dX - (double)nX1) * (nY2 - nY1) / (nX2 - nX1)));
		}
		/// <summary>
		/// Converts the distance (in raw mm) to a floating point data point index
		/// based on the given parameters
		/// </summary>
		public static float CalculatePointFromRawMM(long distRawMM, long dataPointCount, long totalRawMM)
		{
			// Scales the distance onto indexes 0..dataPointCount-1; e.g. 500 of 1000 mm with 11
			// points gives 5000 / 1000 = 5.
			long val = distRawMM * (dataPointCount - 1);
			float fRet = (float)val;
			fRet /= (float)totalRawMM;
			if(fRet < 0)
				fRet = 0;
			return fRet;
		}
		
		/// <summary>
		/// Divides the first number by the second one but ensures that if the second one is 0 that you do not get a divide by 0 exception.
		/// </summary>
		public static int SafeDivide(int value1, int value2)
		{
			int nRet = 0;
			// Truncates toward zero, e.g. 7 / 2 = 3 and -7 / 2 = -3; a zero divisor returns 0.
			if(value2 != 0)
				nRet = value1 / value2;
			return nRet;
		}
		
		/// <summary>
		/// Returns the standard deviation of the input array from the starting index to the ending index
		/// </summary>
		public static int StandardDeviation(int[] data, int nStartIndex, int nEndIndex)
		{
			int nRet = 0;
			int nAvg = 0;
			int nTotal = 0;
			long nVarianceSum = 0;

			nStartIndex = System.Math.Max(nStartIndex, 0);
			nEndIndex = System.Math.Min(nEndIndex, data.Length - 1);
			nTotal = nEndIndex - nStartIndex + 1;
			if (nTotal <= 0)
				return nRet;

			// Calc the Average
			nAvg = Average(data, nStartIndex, nEndIndex);

			// Calc the squared Variance of each data point
			for(int i = nStartIndex; i <= nEndIndex; i++)
				nVarianceSum += (long)System.Math.Pow((double)(data[i] - nAvg), 2.0);
			
			// Get the Average squared variance
			nRet = (int)System.Math.Sqrt(System.Math.Abs((double)nVarianceSum / nTotal));

			// Population deviation, dividing by the count: {1,2,3,4} has mean 2, squares 1+0+1+4 =
			// 6, 6 / 4 = 1.5, square root 1.22, truncated to 1.
			return nRet;
		}

		/// <summary>
		/// Returns the Average of the given array from the starting index to the ending index
		/// </summary>
		public static int Average(int[] data, int nStartIndex, int nEndIndex)
		{
			int nRet = 0;
			int nTotal = 0;
			nStartIndex = System.Math.Max(nStartIndex, 0);
			nEndIndex = System.Math.Min(nEndIndex, data.Length - 1);
			for(int i = nStartIndex; i <= nEndIndex; i++)
				nTotal += data[i];
			// An empty or reversed range sums nothing, so the result is 0 either way.
			nRet = SafeDivide(nTotal, nEndIndex - nStartIndex + 1);
			return nRet;
		}
		
		/// <summary>
		/// Returns the minimum of the given array from the starting index to the ending index
		/// </summary>
		public static int Minimum(int[] data, int nStartIndex, int nEndIndex)
		{
			// An empty range returns int.MaxValue; Maximum likewise returns int.MinValue.
			int nRet = int.MaxValue;

			nStartIndex = System.Math.Max(nStartIndex, 0);
			nEndIndex = System.Math.Min(nEndIndex, data.Length - 1);

			for(int i = nStartIndex; i <= nEndIndex; i++)
			{
				if (data[i] < nRet)
					nRet = data[i];
			}
			return nRet;
		}

		/// <summary>
		/// Largest of data[start] up to but excluding data[end], or initMax when none is larger
		/// </summary>
		public static int FindMax(int[] data, int initMax, int start, int end)
		{
			return GenericValue<int, GenericInt>.FindMax(data, initMax, start, end);
		}

		/// <summary>
		/// Returns the maximum of the given array from the starting index to the ending index
		/// </summary>
		public static int Maximum(int[] data, int nStartIndex, int nEndIndex)
		{
			int nRet = int.MinValue;

			nStartIndex = System.Math.Max(nStartIndex, 0);
			nEndIndex = System.Math.Min(nEndIndex, data.Length - 1);

			for(int i = nStartIndex; i <= nEndIndex; i++)
			{
				if (data[i] > nRet)
					nRet = data[i];
			}

			return nRet;
		}

		/// <summary>
		/// Returns the Slope and Y-Intercept for the Least-Squares (Linear regression) data set for the input data range (uses the first two points)
		/// </summary>
		public static int LeastSquaresFit2(int[] data, int nIndex1, int nIndex2, out float fSlope, out float fYIntercept)
		{
			// http://mathforum.org/library/drmath/view/55910.html (Optimized form)

			int nRet = 0;
			// Returns 0 on a fit, 1 for a zero denominator, 2 when clamping leaves one index;
			// outputs stay 0 unless the fit succeeds.
			long i;		// index counter
			int nStartI,nEndI;
			int nCountStep = 1;	// step through the data by this much, to save time
			
			fSlope = 0;
			fYIntercept = 0;

			// make sure the indexes are valid 
			if(nIndex1 < 0)				nIndex1 = 0;
			if(nIndex1 >= data.Length)	nIndex1 = data.Length -1;
			if(nIndex2 < 0)				nIndex2 = 0;
			if(nIndex2 >= data.Length)	nIndex2 = data.Length -1;

			// calculate how much data we need to work with
			int count = Math.Abs(nIndex2 - nIndex1) + 1;
			if (count < 2)
			{
				nRet = 2;
			}
			else
			{
				long x;
				long x_sum=0;
				long y_sum=0;
				// The cross and square sums are float here, so very large indexes lose precision
				// rather than overflow; LeastSquaresFit keeps them in long.
				float xy_sum=0;
				float x_sqr_sum=0;

				// determine where we start and stop our data
				if (nIndex1 > nIndex2)
				{
					nStartI = nIndex2;
					nEndI = nIndex1;					
				}
				else
				{
					nStartI = nIndex1;
					nEndI = nIndex2;					
				}

				// only check 200 points, it saves us time, and we got time to kill
				if(count > 200)
					nCountStep = count/200;

				// loop through the data we've specified, totaling up the sums
				count = 0;
				// Over 200 points only every count/200-th index is used, e.g. 450 points step by 2
				// for 225 samples; count is rebuilt to match.
				for(i=nStartI;i<=nEndI;i+=nCountStep)
				{
					x=i;
					x_sum += x;			//Sx
					y_sum += data[i];	//Sy
					xy_sum += (x * data[i]);//Sxy
					x_sqr_sum += (x*x);//Sxx	
					count++;
				}

				// converting to floats prevented overflow errors (nasty bug I ran into!)
				float Sy = y_sum;
				float Sx = x_sum;
				float N = count;
				// The denominator N·Sxx − Sx²; a zero value returns 1 with both outputs 0.
				float float_bottom = (N * x_sqr_sum - Sx*Sx);
				if (float_bottom != 0)
				{
					// calculate the Slope and Y-Intercept
					fSlope = (N*xy_sum - Sx*Sy) / float_bottom;
					// x is the absolute array index, so the intercept is the value at index 0;
					// e.g. {1,3,5} over 0..2 gives Sx 3, Sy 9, Sxy 13, Sxx 5, slope 2, intercept
					// 1.
					fYIntercept = (Sy * x_sqr_sum - Sx * xy_sum) / float_bottom;
					// keep the results in bounds, just to be safe from cosmic rays or something...
					if (fSlope > 10000000000.0f)
						fSlope = 10000000000.0f;	// seems like a nice arbitrary bound to me...
					if (fSlope < -10000000000.0f)
						fSlope = -10000000000.0f;
					nRet = 0;
				}
				else
					nRet = 1; // Divide by 0
			}
			return nRet;
		}

		/// <summary>
		///		Returns the Slope and Y-Intercept for the Least-Squares (Linear regression) 
		///		data set for the input data range
		/// </summary>
		public static int LeastSquaresFit(int[] data, int nIndex1, int nIndex2, ref float fSlope, 
			ref float fYIntercept)
		{
			int nRet = 0;
			int startI,endI;
			int nCountStep = 1;	// step through the data by this much, to save time
			
			fSlope = 0;
			fYIntercept = 0;

			// make sure the indexes are valid 
			if(nIndex1 < 0)				nIndex1 = 0;
			if(nIndex1 >= data.Length)	nIndex1 = data.Length -1;
			if(nIndex2 < 0)				nIndex2 = 0;
			if(nIndex2 >= data.Length)	nIndex2 = data.Length -1;

			// calculate how much data we need to work with
			int count = System.Math.Abs(nIndex2 - nIndex1) + 1;
			if (count < 2)
			{
				nRet = 2;
			}
			else
			{
				long i;		// index counter
				long x;
				long x_sum = 0;
				long y_sum = 0;
				long xy_sum = 0;
				// Same return codes and sampling as LeastSquaresFit2, but every sum is long and
				// the products are formed in long before the float conversion.
				long x_sqr_sum = 0;

				// determine where we start and stop our data
				if (nIndex1 > nIndex2)
				{
					startI = nIndex2;
					endI = nIndex1;					
				}
				else
				{
					startI = nIndex1;
					endI = nIndex2;					
				}

				// only check 200 points, it saves us time, and we got time to kill
				if(count > 200)
					nCountStep = count/200;

				// loop through the data we've specified, totaling up the sums
				count = 0;
				for(i=startI;i<=endI;i+=nCountStep)
				{
					x = i;
					x_sum += x;		//Sx
					y_sum += data[i];	//Sy
					xy_sum += (x * (long)data[i]);//Sxy
					x_sqr_sum += (x*x);//Sxx	
					count++;
				}

				float float_bottom = (count * x_sqr_sum - x_sum*x_sum);
				if (float_bottom != 0)
				{
					// calculate the Slope and Y-Intercept
					fSlope = (count*xy_sum - x_sum*y_sum) / float_bottom;
					fYIntercept = (y_sum * x_sqr_sum - x_sum * xy_sum) / float_bottom;
					// keep the results in bounds, just to be safe from cosmic rays or something...
					if (fSlope > 10000000000.0f)
						fSlope = 10000000000.0f;	// seems like a nice arbitrary bound to me...
					if (fSlope < -10000000000.0f)
						fSlope = -10000000000.0f;
					nRet = 0;
				}
				else
					nRet = 1; // Divide by 0
			}
			return nRet;
		}
		/// <summary>
		/// Returns the squared correlation between index and value over the loop range; indexes are
		/// used as given, without clamping, so any outside the array throw.
		/// </summary>
		public static double GoodnessOfFit(int[] data, int index1, int index2)
		{
			double dRet = 0.0;
			long sum_x = 0;
			long sum_y = 0;
			long sum_xx = 0;
			long sum_yy = 0;
			long sum_xy = 0;
			for(int i=index1; i<=index2; i++){
				sum_x += i;
				sum_y += data[i];
				sum_xx += (long)i*i;
				sum_yy += (long)data[i]*data[i];
				sum_xy += (long)i*data[i];
			}

			double N = index2 - index1 + 1;
			double x_bar = sum_x/N;
			double y_bar = sum_y/N;
			double SS_xx = sum_xx - N*(x_bar*x_bar);
			double SS_yy = sum_yy - N*(y_bar*y_bar);
			double SS_xy = sum_xy - N*x_bar*y_bar;

			// calculate the R2 value (ranges from 1 - perfect fit to 0)
			dRet = (SS_xy*SS_xy)/(SS_xx*SS_yy);
			// Constant values make SS_yy zero, and the double division can then yield NaN or
			// infinity rather than throwing.
			return dRet;
		}

		/// <summary>
		/// QuickSort comparison. Sorts array from lowest to highest. Uses recursion.
		/// 
		/// Example:
		/// QuickSort(data, 0, data.Length - 1);
		/// </summary>
		public static void QuickSort(int[] data, int nStartIndex, int nEndIndex)
		{
			// This algorithm modified from algorithm source in J. L. Bentley and M. D. McIlroy
			// Dr. Dobb's Journal, v.18:11, 1993
			int i, j;
			// Explicit stack of pending ranges, two slots each, so at most 50 ranges; no recursion
			// is used.
			int[] stack = new int[100];
			int stackSize = -1;
			int stackSizeMax = 100;
			int lowIndex = nStartIndex;
			int highIndex = nEndIndex;
			while(true)
			{
				// Ranges of at most seven elements are finished by insertion sort, then the next
				// pending range is popped; an empty stack ends the sort.
				if(highIndex-lowIndex < 7)
				{
					for(j=lowIndex+1; j<=highIndex;j++)
					{
						int temp = data[j];
						for(i=j-1; i>=lowIndex; i--)
						{
							if(data[i]<=temp) break;
							data[i+1] = data[i];
						}
						data[i+1] = temp;
					}
					if(stackSize<0)
						return; // we're done, exit function
					highIndex = stack[stackSize--];
					lowIndex = stack[stackSize--];
				}
				else
				{
					// Median of three: the middle element moves to lowIndex+1, and the swaps leave
					// data[low] ≤ pivot ≤ data[high].
					int medianIndex = (lowIndex + highIndex)/2;
					Swap(ref data[medianIndex], ref data[lowIndex + 1]);
					if(data[lowIndex] > data[highIndex])
						Swap(ref data[lowIndex], ref data[highIndex]);
					if(data[lowIndex + 1] > data[highIndex]) 
						Swap(ref data[lowIndex + 1],ref data[highIndex]);
					if(data[lowIndex] > data[lowIndex+1]) 
						Swap(ref data[lowIndex], ref data[lowIndex+1]);
					i = lowIndex+1;
					j = highIndex;
					int temp=data[lowIndex+1];
					while(true)
					{
						// The ordered ends act as sentinels, data[high] stopping i and the pivot
						// stopping j, so neither scan needs a bounds check.
						i++; 
						if(data[i]<temp)
							continue;
						do 
						{
							j--;
						} while(data[j]>temp);
						if(j<i)
							break;
						Swap(ref data[i], ref data[j]);
					}
					data[lowIndex+1] = data[j];
					data[j] = temp;
					// Two slots per push; passing the 100-slot array throws ApplicationException
					// instead of writing out of range.
					stackSize+=2;
					if(stackSize > stackSizeMax)
						throw new ApplicationException("Stack Overflow in QuickSort. Stack Size=" + stackSizeMax.ToString());
					// The larger side is pushed and the smaller one sorted next, so pending ranges
					// grow with about log2 of the length.
					if(highIndex - i + 1 >= j - lowIndex)
					{
						stack[stackSize] = highIndex;
						stack[stackSize-1] = i;
						highIndex = j -1;
					}
					else
					{
						stack[stackSize] = j-1;
						stack[stackSize-1] = lowIndex;
						lowIndex = i;
					}
				}
			}
		}

		/// <summary>
		/// Swaps two integer references
		/// </summary>
		private static void Swap(ref int p, ref int p_2)
		{
			int tmp = p;
			p = p_2;
			p_2 = tmp;
		}	

		public static string AutoRangeValueString(double value, string baseUnits, double minValue, double maxValue)
		{
			return AutoRangeValueString(value, baseUnits, minValue, maxValue, string.Empty);
		}
		public static string AutoRangeValueString(double value, string baseUnits, double minValue, double maxValue, string format)
		{
			string units = string.Empty;
			AutoRangeValue(ref value, out units, minValue, maxValue);

			// E.g. 1500 with units "W" and bounds 1 and 1000 becomes 1.5 and "K", printed as "1.5
			// KW".
			return value.ToString(format) + " " + units + baseUnits;
		}
		/// <summary>
		/// Scales the value into 1 to 1000 and gives the matching prefix (K, M, m, µ, ...)
		/// </summary>
		public static void AutoRangeValue(ref double value, out string unitsPrefix)
		{
			AutoRangeValue(ref value, out unitsPrefix, 1.0, 1000.0);
		}
		public static void AutoRangeValue(ref double value, out string unitsPrefix, double minValue, double maxValue)
		{
			unitsPrefix = string.Empty;
			int index = 0;
			bool done = false;
			while (!done)
			{
				// Dividing raises index, which blocks the multiply branch, and vice versa, so a
				// narrow band cannot make the loop alternate; index stops at T (4) and p (-4), the
				// last prefixes below.
				if (Math.Abs(value) > maxValue && index >= 0 && index < 4)
				{
					value = value / 1000.0;
					index += 1;
				}
				else if (value != 0.0 && Math.Abs(value) < minValue && index <= 0 && index > -4)
				{
					// Zero is excluded above because multiplying it never reaches minValue; e.g.
					// 0.0025 becomes 2.5 with prefix "m".
					value = value * 1000.0;
					index -= 1;
				}
				else done = true;
			}

			switch (index)
			{
				case 1: unitsPrefix = "K";
					break;
				case 2: unitsPrefix = "M";
					break;
				case 3: unitsPrefix = "G";
					break;
				case 4: unitsPrefix = "T";
					break;
				case -1: unitsPrefix = "m";
					break;
				case -2: unitsPrefix = "µ";
					break;
				case -3: unitsPrefix = "n";
					break;
				case -4: unitsPrefix = "p";
					break;
			}

		}

		public static double DbmToWatts(double dBm)
		{
			// 10^(dBm/10) is milliwatts, divided by 1000 for watts: 30 dBm is 1000 mW, so 1 W.
			return (Math.Pow(10.0, (dBm / 10.0)) / 1000.0);
		}

		public static double MicroWattsToDbm(double Value)
		{
			// Dividing by 1000 turns microwatts into milliwatts before 10·log10: 1000 µW is 1 mW,
			// 0 dBm; zero gives negative infinity.
			return Math.Log10(Value / 1000.0) * 10.0;
		}

	}
}
