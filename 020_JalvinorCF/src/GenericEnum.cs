using System;

namespace Jalvinor.CF {
    /// <summary>
    /// Fills the IGenericValues contract for Enum. Only comparison, equality, hashing and
    /// formatting do real work; Zero, One, every arithmetic operation and every conversion return
    /// null.
    /// </summary>
    public struct GenericEnum : IGenericValues<Enum> {
        #region IGenericValues<Enum> Members
        /// <summary>
        /// Because of this, GenericValue&lt;Enum, GenericEnum&gt;.Zero and One are null, and its
        /// explicit numeric and string conversions wrap null.
        /// </summary>
        public Enum Zero {
            get { return null; }
        }
        public Enum One {
            get { return null; }
        }
        public Enum Add(Enum a, Enum b) {
            return null;
        }
        public Enum Subtract(Enum a, Enum b) {
            return null;
        }
        public Enum Multiply(Enum a, Enum b) {
            return null;
        }
        public Enum Divide(Enum a, Enum b) {
            return null;
        }
        /// <summary>
        /// Enum.CompareTo throws ArgumentException when b is a different enum type from a, and
        /// NullReferenceException when a is null.
        /// </summary>
        public int Compare(Enum a, Enum b) {
            return a.CompareTo(b);
        }
        public bool Equals(Enum a, Enum b) {
            return (a == b);
        }
        public int GetHashCode(Enum a) {
            return a.GetHashCode();
        }
        /// <summary>
        /// Enum.ToString accepts the formats "G", "D", "X" and "F"; any other format throws
        /// FormatException.
        /// </summary>
        public string ToString(Enum a, string strFormat) {
            return a.ToString(strFormat);
        }
        #endregion

        #region IGenericValues<Enum> ConvertFrom Members
        public Enum ConvertFrom(uint a) {
            return null;
        }
        public Enum ConvertFrom(int a) {
            return null;
        }
        public Enum ConvertFrom(ulong a) {
            return null;
        }
        public Enum ConvertFrom(long a) {
            return null;
        }
        public Enum ConvertFrom(float a) {
            return null;
        }
        public Enum ConvertFrom(double a) {
            return null;
        }
        public Enum ConvertFrom(string a) {
            return null;
        }
        #endregion
    }
}
