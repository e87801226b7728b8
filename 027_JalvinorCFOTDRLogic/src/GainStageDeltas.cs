// This is a GainStageDeltas value setting class.  It allows a user of this
// class to get and set gain stage delta values.
//
// A GainStageDeltas object will read the appropriate gain stage delta values
// when constructed.  This is dependent on the fiber type.

using System;
using System.Reflection;
using System.IO;

using Jalvinor.CF.IO;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    ///  This class contains code to get and store gain stage delta values.
    /// </summary>
    public class GainStageDeltas
    {
        #region Constructors

        /// <summary>
        /// Starts every lower/higher pair at zero and then presets two pairs: lower level 1 to
        /// higher level 2, and lower level 2 to higher level 4. A configuration loaded later by
        /// SetDeltas overwrites any of these.
        /// </summary>
        public GainStageDeltas()
        {
            // Initialize all the deltas to 0.
            for (int i = 0; i < mLowerGainCnt; i++)
            {
                for (int j = 0; j < mHigherGainCnt; j++)
                {
                    mDeltas[i, j] = 0;
                }
            }
            // Setting a few specific values.
            mDeltas[0, 1] =  7079;
            mDeltas[1, 3] =  9077;
        }

        /// <summary>
        /// Chains to the default constructor so the built-in table is in place, and only records
        /// the file name and type; no file is read until SetDeltas is called.
        /// </summary>
        public GainStageDeltas( string configFilename, CFAppSettings.FileTypes configFileType)
            : this()
        {
            // Save the config filename and type in case they need
            // to be referenced in another method later.
            mConfigFilename = configFilename;
            mConfigFileType = configFileType;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Levels are 1-based and shifted to array indices, so with the built-in table GetDelta(1,
        /// 2) reads [0,1] and returns 7079. A level outside 1 to 8 on either side returns 0 rather
        /// than throwing.
        /// </summary>
        public int GetDelta(
            int lowerGainLevel,
            int higherGainLevel)
        {
            int iLowerGainIdx = lowerGainLevel -1;
            int iHigherGainIdx = higherGainLevel - 1;

            if ((iLowerGainIdx < 0) || (iLowerGainIdx >= mLowerGainCnt) ||
                (iHigherGainIdx < 0) || (iHigherGainIdx >= mHigherGainCnt))
            {
                return 0;
            }
            return mDeltas[iLowerGainIdx, iHigherGainIdx];
        }

        /// <summary>
        /// This method sets gain delta values based on the settings
        /// in the settings file that was used in the constructor.
        /// </summary>
        public void SetDeltas()
        {
            // Resolves the stored name against the assembly's directory, so it relies on the name
            // given to the second constructor.
            SetDeltas(mConfigFilename, true);
        }

        /// <summary>
        /// This method sets gain delta values based on the settings
        /// in the specified settings file.
        /// </summary>
        /// <param name="fName">The settings filename to parse.</param>
        /// <param name="prependFullPath">
        /// This boolean determines whether the settings filename
        /// needs to have the full path prepended or not.  
        /// </param>
        public void SetDeltas(string fName, bool prependFullPath)
        {
            // An empty name means there is nothing to load, and the current deltas are left as
            // they are.
            if (fName == string.Empty)
            {
                return;
            }

            if (prependFullPath)
            {
                // A relative name is joined to the directory taken from the executing assembly's
                // CodeBase.
                AssemblyName execAssy = Assembly.GetExecutingAssembly().GetName();
                fName = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(new Uri(execAssy.CodeBase).LocalPath),
                    fName);
            }

            // Create a new AppSettings reader based on the filename and
            // file type that the object knows about.
            CFAppSettings appSettings = new CFAppSettings(mConfigFileType, fName);

            // Parsing is delegated to the overload that takes a settings object, so both routes
            // read keys the same way.
            SetDeltas(appSettings);
        }

        /// <summary>
        /// This method sets gain delta values based on the settings
        /// in the specified settings file.
        /// </summary>
        /// <param name="appSettings">
        /// The Application Settings that is the settings file being used.
        /// </param>
        public void SetDeltas(CFAppSettings appSettings)
        {
            const string sConfigSection = "MTI";
            const string sConfigKeyPrefix = "GainDelta";

            // Row 0 of the result holds the key names and row 1 the matching values, one column
            // per key; a missing section gives null and leaves the deltas untouched.
            string[,] settingsAndKeys = appSettings.GetAllSettingsWithKeys(sConfigSection);
            if (settingsAndKeys == null)
            {
                // There is no configuraiton section for this.
                return;
            }

            // The upper bound of dimension 1 is the last column index, which is why the loop below
            // is inclusive.
            int iKeyMax = settingsAndKeys.GetUpperBound(1);
            int iKeyPrefixLen = sConfigKeyPrefix.Length;
            for (int i = 0; i <= iKeyMax; i++)
            {
                string sKey = settingsAndKeys[0, i];
                // Keys are read as GainDelta<lower>_<higher>. For 'GainDelta3_5' the split gives
                // 'GainDelta3' and '5', the first nine characters are cut off, and the pair lands
                // at [2,4]. Only the prefix length is used, not its text. A key of another shape
                // makes Substring, Parse or the array index throw out of this method, because only
                // the value parse is guarded.
                string[] sKeyValue = sKey.Split(new Char[] { '_' });

                int iLowerIdx = int.Parse(sKeyValue[0].Substring(iKeyPrefixLen)) - 1;
                int iHigherIdx = int.Parse(sKeyValue[1]) - 1;

                if ((iLowerIdx < 0) || (iLowerIdx >= mLowerGainCnt) ||
                    (iHigherIdx < 0) || (iHigherIdx >= mHigherGainCnt))
                {
                    // Pairs outside the 8x8 table are skipped without any report.
                    continue;
                }
                // A value that does not parse as an integer is ignored, and the earlier delta for
                // that pair stays.
                try
                {
                    mDeltas[iLowerIdx, iHigherIdx] = int.Parse(settingsAndKeys[1, i]);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Private Misc

        private readonly static string ConfigSection = "MTI";
        private readonly static string ConfigKeyPrefix = "GainDelta";

        private string mConfigFilename;
        /// <summary>
        /// Also selects the reader format in SetDeltas(string, bool), whatever file name is passed
        /// there; it keeps its default value when the parameterless constructor was used.
        /// </summary>
        private CFAppSettings.FileTypes mConfigFileType;

        #endregion

        #region Private constants

        /// <summary>
        /// There are eight gain levels on each side, which callers address as 1 to 8.
        /// </summary>
        const int mLowerGainCnt = 8;
        const int mHigherGainCnt = 8;
        #endregion
        #region Private members
        /// <summary>
        /// Indexed as [lower level - 1, higher level - 1].
        /// </summary>
        int[,] mDeltas = new int[mLowerGainCnt, mHigherGainCnt];
        #endregion
    }
}
