/*
 * Adapts the Distance type to IGenericValues by working on its InCurrentUnits value. Arithmetic
 * results keep the left operand's DistanceUnits. Numeric and string input becomes a Distance
 * through the constructor that takes a single int.
 */
using System;

namespace Jalvinor.CF {
    public struct GenericDistance : IGenericValues<Distance> {
        #region IGenericValues<Distance> Members
        public Distance Zero {
            get { return new Distance(0); }
        }
        public Distance One {
            get { return new Distance(1); }
        }
        /// <summary>
        /// Only a's DistanceUnits is kept; b contributes its InCurrentUnits number unchanged,
        /// whatever b's DistanceUnits may be. The same holds for Subtract, Multiply and Divide.
        /// </summary>
        public Distance Add(Distance a, Distance b) {
            return new Distance(a.DistanceUnits, a.InCurrentUnits + b.InCurrentUnits);
        }
        public Distance Subtract(Distance a, Distance b) {
            return new Distance(a.DistanceUnits, a.InCurrentUnits - b.InCurrentUnits);
        }
        public Distance Multiply(Distance a, Distance b) {
            return new Distance(a.DistanceUnits, a.InCurrentUnits * b.InCurrentUnits);
        }
        public Distance Divide(Distance a, Distance b) {
            return new Distance(a.DistanceUnits, a.InCurrentUnits / b.InCurrentUnits);
        }
        /// <summary>
        /// Order is decided only by InCurrentUnits and always comes out as -1, 0 or 1.
        /// </summary>
        public int Compare(Distance a, Distance b) {
            if (a.InCurrentUnits < b.InCurrentUnits)
                return -1;
            if (a.InCurrentUnits == b.InCurrentUnits)
                return 0;
            return 1;
        }
        /// <summary>
        /// Equality comes from Distance.Equals, not from the InCurrentUnits test that Compare uses.
        /// </summary>
        public bool Equals(Distance a, Distance b) {
            return a.Equals(b);
        }
        public int GetHashCode(Distance a) {
            return a.GetHashCode();
        }
        /// <summary>
        /// The format string is ignored.
        /// </summary>
        public string ToString(Distance a, string strFormat) {
            return a.ToString();
        }
        #endregion

        #region IGenericValues<Distance> ConvertFrom Members
        /// <summary>
        /// Every conversion truncates to int first, so 2.9 gives 2, and an unchecked long or ulong
        /// cast keeps only the low 32 bits.
        /// </summary>
        public Distance ConvertFrom(uint a) {
            return new Distance((int)a);
        }
        public Distance ConvertFrom(int a) {
            return new Distance(a);
        }
        public Distance ConvertFrom(ulong a) {
            return new Distance((int)a);
        }
        public Distance ConvertFrom(long a) {
            return new Distance((int)a);
        }
        public Distance ConvertFrom(float a) {
            return new Distance((int)a);
        }
        public Distance ConvertFrom(double a) {
            return new Distance((int)a);
        }
        /// <summary>
        /// Convert.ToInt32 returns 0 for null and throws FormatException for text that is not a
        /// number.
        /// </summary>
        public Distance ConvertFrom(string a) {
            return new Distance(Convert.ToInt32(a));
        }
        #endregion
    }
}
