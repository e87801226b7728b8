/*
 * Orders strings for ArrayList.Sort with one exception: the entry -- always sorts before any other
 * string. The constructor is private, so the only instance is created lazily and shared through
 * GetComparer.
 */
using System;
using System.Collections;

namespace Jalvinor.CF.Settings
{
	/// <summary>
	/// Case sensitive IComparer for sorting a ArrayList.
	/// </summary>
	public class AlphabeticalComparer : IComparer
	{
		#region Constructors
		private AlphabeticalComparer()
		{}

		#endregion
        /// <summary>
        /// Implementation of IComparer.Compare
        /// </summary>
        /// <param name="x">First object to compare</param>
        /// <param name="y">Second object to compare</param>
        /// <returns>
        /// 0: Objects were the same
        /// -1: Object x is less than object y
        /// 1: Object x is greater that object y
        /// </returns>
		public int Compare(object x, object y)
		{
			string aString = x as string;
			string bString = y as string;
			
			// Equal strings, and two nulls, return 0 before the null check, so only a single null
			// argument throws.
			if (aString == bString)
				return 0;
                
			if (aString == null || bString == null)
				throw new ArgumentException("Object x and y must be strings to use this comparer.");
                
			// Example: -- against A gives -1 and A against -- gives 1; every other pair uses
			// String.CompareTo under the current culture.
			if ((aString == StringSettingBase.DefaultBlankDisplay))
				return -1;
                
			if ((bString == StringSettingBase.DefaultBlankDisplay))
				return 1;
			
			return aString.CompareTo(bString);
		}
		
		/// <summary>
		/// Used to get the AlphabeticalComparer
		/// </summary>
		/// <returns>
		/// Returns the AlphabeticalComparer
		/// </returns>
		public static IComparer GetComparer()
		{
			if (mComparer != null)
				return mComparer;
			else
				return ( mComparer = new AlphabeticalComparer() );
		}		
		
		private static AlphabeticalComparer mComparer;
	}
}
