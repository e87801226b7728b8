/*
 * Binds this assembly's localized string resources to the shared localizer and looks strings up in
 * them.
 */
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.AutoTest.Logic
{
    public abstract class Localizer : Jalvinor.CF.Settings.Localizer
    {
        static string msResFilename = "Jalvinor.CF.AutoTest.Logic.LocalizationFiles.localString";
        /// <summary>
        /// The static initializer runs Init with the default resource name on first use of the
        /// class, so GetString works without an explicit Init call. A later Init call switches all
        /// lookups to the new name.
        /// </summary>
        static bool mbInitialized = Localizer.Init(msResFilename);

        public static string ResourceFilename
        {
            get { return msResFilename; }
        }

        public static bool Init(string resFilename)
        {
            System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            msResFilename = resFilename;
            Jalvinor.CF.Settings.Localizer.SetResManager(msResFilename, a);

            return true;
        }
        public static string GetString(string str)
        {
            return Jalvinor.CF.Settings.Localizer.GetString(msResFilename, str);
        }


    }
}
