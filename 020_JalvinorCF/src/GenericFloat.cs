/*
 * Supplies the IGenericValues operations for float using IEEE single-precision arithmetic. Other
 * numeric types are cast, and strings are parsed through Convert.ToSingle.
 */
using System;

namespace Jalvinor.CF {
    public struct GenericFloat : IGenericValues<float> {
        #region IGenericValues<float> Members
        public float Zero {
            get { return 0; }
        }
        public float One {
            get { return 1; }
        }
        public float Add(float a, float b) {
            return a + b;
        }
        public float Subtract(float a, float b) {
            return a - b;
        }
        public float Multiply(float a, float b) {
            return a * b;
        }
        /// <summary>
        /// Float division never throws: 1 / 0 gives PositiveInfinity and 0 / 0 gives NaN.
        /// </summary>
        public float Divide(float a, float b) {
            return a / b;
        }
        /// <summary>
        /// CompareTo treats NaN as equal to itself and lower than every number, while Equals below
        /// uses ==, under which NaN never equals anything.
        /// </summary>
        public int Compare(float a, float b) {
            return a.CompareTo(b);
        }
        public bool Equals(float a, float b) {
            return (a == b);
        }
        public int GetHashCode(float a) {
            return a.GetHashCode();
        }
        public string ToString(float a, string strFormat) {
            return a.ToString(strFormat);
        }
        #endregion

        #region IGenericValues<float> ConvertFrom Members
        public float ConvertFrom(uint a) {
            return (float)a;
        }
        public float ConvertFrom(int a) {
            return (float)a;
        }
        /// <summary>
        /// A float holds 24 significant bits, so large integers round; 16777217 becomes 16777216.
        /// </summary>
        public float ConvertFrom(ulong a) {
            return (float)a;
        }
        public float ConvertFrom(long a) {
            return (float)a;
        }
        public float ConvertFrom(float a) {
            return (float)a;
        }
        public float ConvertFrom(double a) {
            return (float)a;
        }
        /// <summary>
        /// Convert.ToSingle parses with the current culture's number format, and returns 0 for
        /// null.
        /// </summary>
        public float ConvertFrom(string a) {
            return Convert.ToSingle(a);
        }
        #endregion
    }
}
