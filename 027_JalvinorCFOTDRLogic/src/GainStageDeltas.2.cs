/*
 * Holds an 8 by 8 table of integer deltas between pairs of gain stages. The constructor seeds the
 * table with two built-in values, and the table can then be overwritten from a settings file.
 * Loading resolves a filename, wraps it in CFAppSettings and parses every key of the "MTI" section
 * into a cell. GetDelta reads the table using 1-based stage levels.
 */
using System;

using System.IO;
using System.Reflection;

using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
    public class GainStageDeltas
    {
        private static readonly string ConfigSection = "MTI";
        private static readonly string ConfigKeyPrefix = "GainDelta";
        private const int mLowerGainCnt = 8;
        private const int mHigherGainCnt = 8;
        private string mConfigFilename;
        private CFAppSettings.FileTypes mConfigFileType;
        private int[,] mDeltas = new int[mLowerGainCnt, mHigherGainCnt];
        //-------------------------------------------------------------------
        public GainStageDeltas()
        {
            for (int lowerGainStage = 0; lowerGainStage < mLowerGainCnt; lowerGainStage++)
                for (int higherGainStage = 0; higherGainStage < mHigherGainCnt; higherGainStage++)
                    mDeltas[lowerGainStage, higherGainStage] = 0;
            // In 1-based levels these are the defaults for stages 1 to 2 and 2 to 4; every other
            // pair stays zero unless a setting overrides it.
            mDeltas[0, 1] = 7079;
            mDeltas[1, 3] = 9077;
        }
        //-------------------------------------------------------------------
        public GainStageDeltas(string configFilename, 
            CFAppSettings.FileTypes configFileType) : this()
        {
            mConfigFilename = configFilename;
            mConfigFileType = configFileType;
        }
        //-------------------------------------------------------------------
        public int GetDelta(int lowerGainLevel, int higherGainLevel)
        {
            // Levels are 1-based, so GetDelta(2, 4) reads mDeltas[1, 3]; any level outside 1..8
            // returns 0 instead of throwing.
            int i = lowerGainLevel - 1;
            int j = higherGainLevel - 1;
            if (i < 0 || i >= mLowerGainCnt || j < 0 || j >= mHigherGainCnt)
                return 0;
            return mDeltas[i,j];
        }
        //-------------------------------------------------------------------
        public void SetDeltas()
        {
            // Uses the filename given to the two-argument constructor, resolved against the
            // assembly's folder.
            SetDeltas(mConfigFilename, true);
        }
        //-------------------------------------------------------------------
        public void SetDeltas(string fName, bool prependFullPath)
        {
            if (fName == string.Empty)
                return;
            if (prependFullPath)
            {
                AssemblyName asmName = Assembly.GetExecutingAssembly().GetName();
                // CodeBase is a URI, so it is turned into a local path before its directory is
                // taken.
                fName = Path.Combine(Path.GetDirectoryName(new Uri(asmName.CodeBase).LocalPath), fName);
            }
            CFAppSettings appSettings = new CFAppSettings(mConfigFileType, fName);
            SetDeltas(appSettings);
        }
        //-------------------------------------------------------------------
        public void SetDeltas(CFAppSettings appSettings)
        {
            string[,] allSettings = appSettings.GetAllSettingsWithKeys(ConfigSection);
            if (allSettings == null)
                return;
            // GetUpperBound(1) is the last column index, so the loop below is inclusive; row 0
            // holds keys and row 1 holds values.
            int settingsCnt = allSettings.GetUpperBound(1);
            int keyPrefixCnt = ConfigKeyPrefix.Length;
            for (int i = 0; i <= settingsCnt; i++)
            {
                string key = allSettings[0, i];
                string[] keysPara = key.Split(new char[] { '_' });
                // For a key "GainDelta3_5", stripping the prefix leaves "3" and the part after '_'
                // is "5", giving cell [2, 4].
                int lowerGainLevel = int.Parse(keysPara[0].Substring(keyPrefixCnt)) - 1;
                int higherGainLevel = int.Parse(keysPara[1]) - 1;
                // Pairs outside the 8 by 8 table are skipped without changing anything.
                if (lowerGainLevel < 0 || lowerGainLevel >= mLowerGainCnt ||
                    higherGainLevel < 0 || higherGainLevel >= mHigherGainCnt)
                    continue;
                try
                {
                    // A value that is not an integer is ignored, leaving the earlier delta in
                    // place.
                    mDeltas[lowerGainLevel, higherGainLevel] = int.Parse(allSettings[1, i]);
                }
                catch { }
            }
        }
    }
}
