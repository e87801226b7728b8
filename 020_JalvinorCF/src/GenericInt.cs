/*
 * Supplies the IGenericValues operations for int using plain C# arithmetic. Other numbers are
 * converted by casts, and strings are parsed with Convert.ToInt32.
 */
using System;

namespace Jalvinor.CF {
    public struct GenericInt : IGenericValues<int> {
        #region IGenericValues<int> Members
        public int Zero {
            get { return 0; }
        }
        public int One {
            get { return 1; }
        }
        /// <summary>
        /// Overflow wraps in the default unchecked context, so int.MaxValue + 1 gives int.MinValue.
        /// </summary>
        public int Add(int a, int b) {
            return a + b;
        }
        public int Subtract(int a, int b) {
            return a - b;
        }
        public int Multiply(int a, int b) {
            return a * b;
        }
        /// <summary>
        /// Division truncates toward zero, so 7 / 2 is 3 and -7 / 2 is -3; a zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public int Divide(int a, int b) {
            return a / b;
        }
        public int Compare(int a, int b) {
            return a.CompareTo(b);
        }
        public bool Equals(int a, int b) {
            return (a == b);
        }
        public int GetHashCode(int a) {
            return a.GetHashCode();
        }
        public string ToString(int a, string strFormat) {
            return a.ToString(strFormat);
        }
        #endregion

        #region IGenericValues<int> ConvertFrom Members
        /// <summary>
        /// Unchecked narrowing keeps the low 32 bits, so uint 4294967295 becomes -1.
        /// </summary>
        public int ConvertFrom(uint a) {
            return (int)a;
        }
        public int ConvertFrom(int a) {
            return a;
        }
        public int ConvertFrom(ulong a) {
            return (int)a;
        }
        public int ConvertFrom(long a) {
            return (int)a;
        }
        /// <summary>
        /// The fraction is dropped toward zero: 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public int ConvertFrom(float a) {
            return (int)a;
        }
        public int ConvertFrom(double a) {
            return (int)a;
        }
        /// <summary>
        /// Returns 0 for null; non-numeric text throws FormatException, and text outside the int
        /// range throws OverflowException.
        /// </summary>
        public int ConvertFrom(string a) {
            return Convert.ToInt32(a);
        }
        #endregion
    }
}
