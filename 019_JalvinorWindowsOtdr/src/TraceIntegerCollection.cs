/*
 * Fixed-size buffer of trace samples as ints, for the least-squares fits (MathEx.LeastSquaresFit
 * takes int[]); the trace's ushort samples are copied into Array.
 */
namespace Jalvinor.Windows.Otdr
{
	/// <summary>
	/// Integer copy of a trace's data points
	/// </summary>
	public class TraceIntegerCollection
	{
		private int[] mArray;

		public TraceIntegerCollection(int nCount)
		{
			mArray = new int[nCount];
		}

		public int[] Array
		{
			get { return mArray; }
		}
	}
}
