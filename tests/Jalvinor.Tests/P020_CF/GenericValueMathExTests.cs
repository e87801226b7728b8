/*
 * Checks the numeric helpers: min and max scans over a start and end index, GenericValue operators
 * on a wrapped float, mapping raw millimetres onto point indexes, and a least-squares line fit.
 */
using Jalvinor.CF;
using Xunit;

namespace Jalvinor.Tests.P020
{
    public class GenericValueMathExTests
    {
        [Fact]
        public void FindMinMaxScanHalfOpenRange()
        {
            // The range 0 to 4 leaves out index 4 (the 9), so the max is 7. The min, 2, occurs at
            // indexes 1 and 3, and minIdx reports 3. Over the full array the max is 9, but a seed
            // of 100 is above every element and is returned as is.
            int[] data = { 5, 2, 7, 2, 9 };
            int minIdx = -1;
            Assert.Equal(2, GenericValue<int, GenericInt>.FindMin(data, int.MaxValue, 0, 4, ref minIdx));
            Assert.Equal(3, minIdx);
            Assert.Equal(7, GenericValue<int, GenericInt>.FindMax(data, int.MinValue, 0, 4));
            Assert.Equal(9, MathEx.FindMax(data, 0, 0, data.Length));
            Assert.Equal(100, MathEx.FindMax(data, 100, 0, data.Length));
        }

        [Fact]
        public void GenericValueOperatorsFollowBaseType()
        {
            // Floats convert implicitly into GenericValue, and the results of + and - cast back to
            // float.
            GenericValue<float, GenericFloat> a = 1.5f;
            GenericValue<float, GenericFloat> b = 2f;
            Assert.True(a < b);
            Assert.True(b >= a);
            Assert.False(a == b);
            Assert.Equal(3.5f, (float)(a + b));
            Assert.Equal(-0.5f, (float)(a - b));
        }

        [Fact]
        public void CalculatePointFromRawMMMapsRangeOntoFirstAndLastIndex()
        {
            // 1000 mm spread over 11 points gives point = mm × (11 − 1) / 1000, so 500 mm maps to
            // 5 and 1000 mm maps to the last index, 10.
            Assert.Equal(0f, MathEx.CalculatePointFromRawMM(0, 11, 1000));
            Assert.Equal(5f, MathEx.CalculatePointFromRawMM(500, 11, 1000));
            Assert.Equal(10f, MathEx.CalculatePointFromRawMM(1000, 11, 1000));
        }

        [Fact]
        public void LeastSquaresFitFindsLineOfMadeData()
        {
            // The data lies exactly on 1000 − 3i, so a fit over indexes 20 to 120 recovers slope
            // −3 and the intercept at index 0 rather than at 20, and returns 0.
            int[] data = new int[200];
            for (int i = 0; i < data.Length; i++)
                data[i] = 1000 - 3 * i;
            float slope = 0, intercept = 0;
            Assert.Equal(0, MathEx.LeastSquaresFit(data, 20, 120, ref slope, ref intercept));
            Assert.Equal(-3f, slope, 2);
            Assert.Equal(1000f, intercept, 0);
        }
    }
}
