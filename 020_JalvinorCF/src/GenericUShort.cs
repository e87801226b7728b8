/*
 * Supplies the IGenericValues operations for 16-bit unsigned values. Arithmetic results are cast
 * back to 16 bits, other numbers are converted by plain casts, and strings are converted through
 * Convert.ToUInt16.
 */
using System;

namespace Jalvinor.CF {
    public struct GenericUShort : IGenericValues<UInt16> {
        #region IGenericValues<ushort> Members
        public UInt16 Zero {
            get { return 0; }
        }
        public UInt16 One {
            get { return 1; }
        }
        /// <summary>
        /// The ushort operands are promoted to int, so in the default unchecked context the cast
        /// back wraps: 65535 + 1 gives 65536, which becomes 0, and 0 - 1 becomes 65535.
        /// </summary>
        public UInt16 Add(UInt16 a, UInt16 b) {
            return (UInt16)(a + b);
        }
        public UInt16 Subtract(UInt16 a, UInt16 b) {
            return (UInt16)(a - b);
        }
        public UInt16 Multiply(UInt16 a, UInt16 b) {
            return (UInt16)(a * b);
        }
        /// <summary>
        /// Integer division truncates, and a zero divisor throws DivideByZeroException.
        /// </summary>
        public UInt16 Divide(UInt16 a, UInt16 b) {
            return (UInt16)(a / b);
        }
        public int Compare(UInt16 a, UInt16 b) {
            return a.CompareTo(b);
        }
        public bool Equals(UInt16 a, UInt16 b) {
            return (a == b);
        }
        public int GetHashCode(UInt16 a) {
            return a.GetHashCode();
        }
        public string ToString(UInt16 a, string strFormat) {
            return a.ToString(strFormat);
        }
        #endregion

        #region IGenericValues<ushort> ConvertFrom Members
        /// <summary>
        /// In an unchecked context these casts keep only the low 16 bits, so 70000 becomes 4464.
        /// </summary>
        public UInt16 ConvertFrom(uint a) {
            return (UInt16)a;
        }
        public UInt16 ConvertFrom(int a) {
            return (UInt16)a;
        }
        public UInt16 ConvertFrom(ulong a) {
            return (UInt16)a;
        }
        public UInt16 ConvertFrom(long a) {
            return (UInt16)a;
        }
        /// <summary>
        /// The fractional part is dropped toward zero, so 3.9 becomes 3.
        /// </summary>
        public UInt16 ConvertFrom(float a) {
            return (UInt16)a;
        }
        public UInt16 ConvertFrom(double a) {
            return (UInt16)a;
        }
        /// <summary>
        /// Convert.ToUInt16 returns 0 for null, throws FormatException for text that is not a
        /// number, and throws OverflowException outside 0 to 65535.
        /// </summary>
        public UInt16 ConvertFrom(string a) {
            return Convert.ToUInt16(a);
        }
        #endregion
    }
}
