/*
 * Keeps features ordered by Location as they are added, caps their number, and finds the nearest
 * feature before or after a point index. Add keeps the order, while Insert places a feature at
 * whatever index it is given. The static helpers order two features by start or test whether their
 * starts lie within a given number of points.
 */
using System.Collections;
using System.Text;

namespace Jalvinor.CF.OTDR.Logic
{
	public class FeatureCollection : CollectionBase
	{
		/// <summary>
		/// Checked before every add or insert; when the count has already reached it,
		/// MaxCountExceededException is thrown.
		/// </summary>
		static readonly int MAX_COUNT = 300;
		static readonly string EXCEPTION_MSG = "Feature count should not exceed " + MAX_COUNT + ".";

		public FeatureCollection()
		{
		}

		public Feature this[int index]
		{
			get
			{
				return (Feature)base.List[index];
			}
		}

		public int Add(Feature oFeature)
		{
			if (  base.List.Count >= MAX_COUNT )
			{
				throw new MaxCountExceededException( EXCEPTION_MSG );
			}

			int nIdx;
			// A linear scan places the feature before the first one with a larger Location, so
			// equal locations keep their arrival order. With locations 10, 30, 30, a new 30 goes
			// to index 3 and a new 20 to index 1.
			for (nIdx=0; nIdx < base.List.Count; nIdx++)
			{
				// insert feature into sorted list.
				// if left is less then right
				if (oFeature.Location < this[nIdx].Location)
				{
					this.Insert(nIdx, oFeature);
					return nIdx;
				}
			}

			return base.List.Add(oFeature);
		}

		public void Insert(int index, Feature feature)
		{
			if (  base.List.Count >= MAX_COUNT )
			{
				throw new MaxCountExceededException( EXCEPTION_MSG );
			}

			base.List.Insert(index, feature);
		}
		
		public void Remove(Feature feature)
		{
			base.List.Remove(feature);
		}

		// return: index of the last feature ending before the specified location.
		//         otherwise -1.
		public int FindPrevious(int pointIdx)
		{
			// Scans from the end, so the result is the highest index whose EndLocation is below
			// the point.
			for (int idx = base.List.Count - 1; idx >= 0; idx--)
			{
				if (this[idx].EndLocation < pointIdx)
					return idx;
			}

			return -1;
		}

		// return: index of first feature after the specified location.
		//         otherwise -1.
		public int FindNext(int pointIdx)
		{
			// Strictly greater, so a feature located exactly at the point is not returned.
			for (int idx = 0; idx < base.List.Count; idx++)
			{
				if (this[idx].Location > pointIdx)
					return idx;
			}

			return -1;
		}

		public override string ToString()
		{
			return base.ToString();
		}

		public string ToString(CTrace trace)
		{
			StringBuilder strBuf = new StringBuilder();

			foreach (Feature feature in base.List)
			{
				strBuf.Append("\n    " + feature.ToString(trace));
			}

			return strBuf.ToString();
		}	

		/// <summary>
		/// Has the Comparison&lt;Feature&gt; shape, so it can be passed to List.Sort.
		/// </summary>
		public static int CompareToByStart(Feature f1, Feature f2)
		{
			if(f1.Start == f2.Start)
			{
				return 0;
			}
			if(f1.Start < f2.Start)
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// Compares the start of two features.  If the second feature's start falls within a range defined by the adjAmt 
		/// from the first feature's start, than the features are considered overlapped.
		/// </summary>
		/// <param name="f1">First Feature (Event) in range.</param>
		/// <param name="f2">Second Feature (Event) found within start range.</param>
		/// <param name="adjAmt">The points to use for the range.</param>
		/// <returns>True if the second falls within a range from the first by a specified number of points.</returns>
		public static bool IsOverlapped(Feature f1, Feature f2, int adjAmt)
		{
			if (f1 == null || f2 == null)
				return false;

			// The window around f1.Start is inclusive: Start 100 and adjAmt 5 accept an f2.Start
			// from 95 to 105. f2's end is not examined.
			int endAdj = f1.Start - adjAmt;
			int startAdj = f1.Start + adjAmt;

			return (f2.Start >= endAdj && f2.Start <= startAdj) ? true : false ;
		}
	}
}
