using System.Globalization;
using System.Reflection;

using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
    public abstract class Localizer : Jalvinor.CF.Settings.Localizer
    {
        #region Properties
        /// <summary>
        /// The CultureInfo to be used for editing datetimes, numbers, 
        /// and currency symbols. 
        /// These things will be localized on the base of this class
        /// </summary>
        public static CultureInfo EditCulture
        {
            get { return GetCurrentCulture(msResFilename); }
            set { SetCurrentCulture(msResFilename, value); }
        }

        public static string ResourceFilename
        {
            get { return msResFilename; }
        }

        #endregion

        /// <summary>
        /// This stores the resource filename and 
        /// sets the resource manager for the executing assembly
        /// <param name="resFilename">The full name of the resource file.
        /// Usually the string is something like:
        /// "AssemblyName.foldername_that_contains_resource_files.localString"
        /// </param>
        /// </summary>
        public static bool Init(string resFilename)
        {
            msResFilename = resFilename;
            SetResManager(msResFilename,
                Assembly.GetExecutingAssembly());
            return true;
        }

        /// <summary>
        /// Gets a string by key from the ResourceManager cur
        /// </summary>
        public static string GetString(string str)
        {
            return GetString(msResFilename, str);
        }

        private static string msResFilename = "Jalvinor.CF.OTDR.Logic.LocalizationFiles.localString";
        
        private static bool mbInitialized = Init(msResFilename);
    }
}
