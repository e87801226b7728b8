/*
 * Gives this assembly's code localized strings by registering its resource file with the shared
 * Settings localizer and looking keys up in it.
 */
using System;

namespace Jalvinor.CF.TestData
{
    public abstract class Localizer : Settings.Localizer
    {
        #region Constructor
        static private String msResFilename = "Jalvinor.CF.TestData.LocalizationFiles.localString";
        /// <summary>
        /// Static initializers run in text order, so msResFilename is already set when Init
        /// registers it on first use of the class.
        /// </summary>
        private static bool mbInitialized = Localizer.Init(msResFilename);

        public static String ResourceFilename { get { return msResFilename; } }
        /// <summary>
        /// Calling this again with another name re-registers it and switches GetString to that
        /// resource.
        /// </summary>
        public static bool Init(String resFilename)
        {
            msResFilename = resFilename;
            Jalvinor.CF.Settings.Localizer.SetResManager(msResFilename, System.Reflection.Assembly.GetExecutingAssembly());
            return true;
        }

        /// <summary>
        /// Method to return the localized string given the string name in the resource manager, defined in localStrings.resx file
        /// </summary>
        static public String GetString(String str)
        {
            return Jalvinor.CF.Settings.Localizer.GetString(msResFilename, str);
        }

        protected Localizer()
        {
        }
        #endregion
    }

}
