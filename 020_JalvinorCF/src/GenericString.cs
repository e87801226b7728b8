/*
 * Gives strings the IGenericValues operations. Zero and One are the texts "0" and "1", Add
 * concatenates, Subtract deletes text, and Multiply and Divide return their first argument
 * unchanged. Numbers are converted to their default ToString text.
 */
using System;

namespace Jalvinor.CF {
    public struct GenericString : IGenericValues<string> {
        #region IGenericValues<string> Members
        public string Zero {
            get { return "0"; }
        }
        public string One {
            get { return "1"; }
        }
        public string Add(string a, string b) {
            return a + b;
        }
        /// <summary>
        /// Deletes every occurrence of b, so "banana" minus "an" gives "ba"; an empty b makes
        /// String.Replace throw ArgumentException.
        /// </summary>
        public string Subtract(string a, string b) {
            return a.Replace(b, "");
        }
        public string Multiply(string a, string b) {
            return a;
        }
        public string Divide(string a, string b) {
            return a;
        }
        /// <summary>
        /// String.CompareTo orders by the current culture's rules rather than by ordinal code, and
        /// a null a throws NullReferenceException.
        /// </summary>
        public int Compare(string a, string b) {
            return a.CompareTo(b);
        }
        public bool Equals(string a, string b) {
            return (a == b);
        }
        public int GetHashCode(string a) {
            return a.GetHashCode();
        }
        /// <summary>
        /// The format string is ignored and the text is returned as it is.
        /// </summary>
        public string ToString(string a, string strFormat) {
            return a.ToString();
        }
        #endregion

        #region IGenericValues<string> ConvertFrom Members
        /// <summary>
        /// The number conversions use current-culture formatting, so a float's decimal separator
        /// follows that culture.
        /// </summary>
        public string ConvertFrom(uint a) {
            return a.ToString();
        }
        public string ConvertFrom(int a) {
            return a.ToString();
        }
        public string ConvertFrom(ulong a) {
            return a.ToString();
        }
        public string ConvertFrom(long a) {
            return a.ToString();
        }
        public string ConvertFrom(float a) {
            return a.ToString();
        }
        public string ConvertFrom(double a) {
            return a.ToString();
        }
        public string ConvertFrom(string a) {
            return a;
        }
        #endregion
    }
}
