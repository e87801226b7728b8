/*
 * Keeps an ordered list of format providers and returns the first one whose declared type keys
 * match a requested key, ignoring case. Callers fill FormatProviders directly, and when two
 * providers declare the same key, the one added earlier wins.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.IO
{
    /// <summary>
    /// Factory class used for the determining responsible formatting objects to objects.
    /// </summary>
    /// <typeparam name="TProvider"></typeparam>
    /// <typeparam name="TObj"></typeparam>
    public class ProviderController<TProvider, TObj> where TProvider : FormatProvider<TObj>
    {
        #region Private Members
        List<TProvider> mProviders;
        #endregion
        #region Constructors
        public ProviderController()
        {
            mProviders = new List<TProvider>();
        }
        #endregion
        /// <summary>
        /// The members of the factory.
        /// </summary>
        public List<TProvider> FormatProviders
        {
            get { return mProviders; }
        }
        /// <summary>
        /// Extracts the responsible provider for the associated key.
        /// </summary>
        /// <param name="_TypeKey"></param>
        /// <returns></returns>
        public TProvider GetProvider(string _TypeKey)
        {
            // Providers and their keys are scanned in list order, comparing lower-cased strings; a
            // request for "CSV" matches a key "csv". If nothing matches,
            // NoValidProviderFoundException is thrown instead of returning null.
            foreach (TProvider pro in FormatProviders)
            {
                foreach (string key in pro.ValidTypeKeys())
                {
                    if (key.ToLower().CompareTo(_TypeKey.ToLower()) == 0)
                        return pro;
                }
            }
            throw new NoValidProviderFoundException();
        }
    }
}
