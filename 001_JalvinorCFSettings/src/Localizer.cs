/*
 * Gives static access to localized strings and to the active format provider. Resource managers
 * are registered by base name. Each lookup tries the current culture, then the same manager's
 * default lookup, and finally returns ???. Format providers are kept per two-letter language code:
 * an override registered for the current culture's language wins, otherwise a default provider
 * rebuilt whenever CurrentCulture is assigned is used. Overrides are saved to and read from a
 * CFAppSettings file in sections named FormatSettings_ plus the language code. CurrentCulture must
 * be assigned before any formatting call.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Collections;
using System.Collections.Generic;


namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// This class provides basic user interface localization support.
    /// </summary>
    public class Localizer
    {

        /// <summary> Visual to the user when string resource is not found.</summary>
        public const string NOT_FOUND_VALUE = "???";

        /// <summary>
        /// for the first ten language files to look for strings.
        /// </summary>
        private const int InitialResManCount = 10;

        /// <summary> List of known resource manager. </summary>        
        private static Dictionary<string, ResourceManager> mManagers = new Dictionary<string, System.Resources.ResourceManager>(InitialResManCount);

        /// <summary> cached strings per resource manager. </summary>                                                                                     
        private static Dictionary<string, Hashtable> mAllLocalizedStrs = new Dictionary<string, Hashtable>(InitialResManCount);

        /// <summary>
        /// Static initializers run in textual order, so this name must stay above mbInitialized,
        /// whose initializer passes it to Init to register the library's own resource manager; the
        /// two dictionaries Init fills are declared above it for the same reason.
        /// </summary>
        private static string msResFilename = "Jalvinor.CF.Settings.LocalizationFiles.localString";

        // static objects
        private static CultureInfo moCurrentCulture;
        private static bool mbInitialized = Init(msResFilename);

        // format providers
        private static Dictionary<string, LocalizedFormatProvider> mFormatProviders = new Dictionary<string, LocalizedFormatProvider>();
        /// <summary>
        /// Null until CurrentCulture is first assigned.
        /// </summary>
        private static LocalizedFormatProvider mDefaultFormatProvider;
        /// <summary>
        /// Only the initial capacity of each per-key Hashtable, not a limit on how many entries it
        /// holds.
        /// </summary>
        private const int MaxHashtableElements = 250;

        /// <summary>
        /// Gets String from the resource manager, with support for cached strings
        /// </summary>
        /// <param name="str">The string to find in the resource manager</param>
        /// <returns>The found value from the resource manager</returns>
        public virtual string GetStringCached(string str)
        {
            // The key must have been registered through Init or SetResManager, or no manager is
            // found and ??? comes back; a subclass can override GetKeyname to read from a
            // different resource file.
            string sKeyname = GetKeyname();
            return GetString(sKeyname, str);
        }

        /// <summary>
        /// Gets the keyname for the string(To be used for saving and retreiving from a cache)
        /// </summary>
        /// <returns></returns>
        public virtual string GetKeyname()
        {
            return msResFilename;
        }

        /// <summary>
        /// Explicitly overrides displayed formats (date, number, time) for a given language
        /// </summary>
        /// <param name="formatParams"></param>
        public static void OverrideFormats(LocalizedFormatProviderParameters formatParams)
        {
            // Keyed by the two-letter language of the current culture, so de-DE and de-AT share
            // one override; an existing provider is updated in place, so references already handed
            // out see the new formats.
            if (!mFormatProviders.ContainsKey(CurrentCulture.TwoLetterISOLanguageName))
                mFormatProviders.Add(CurrentCulture.TwoLetterISOLanguageName, new LocalizedFormatProvider(formatParams));
            else
            {
                mFormatProviders[CurrentCulture.TwoLetterISOLanguageName].SetFormats(formatParams);
            }
        }

        /// <summary>
        /// Loads override format params from user settings file
        /// </summary>
        /// <param name="userSettings"></param>
        public static void LoadOverrideFormats(CFAppSettings userSettings)
        {
            foreach (CFSettingSection section in userSettings.Sections)
            {
                // Only FormatSettings_ section names with exactly one underscore are used, and the part after it
                // becomes the language key, so FormatSettings_de gives de, matching what
                // StoreOverrideFormats writes; Dictionary.Add throws if that language already has
                // a provider.
                string[] langSplit = section.SectionName.Split('_');
                if (langSplit.Length == 2)
                    if (section.SectionName.StartsWith(string.Format(FormatSection, string.Empty)))
                        mFormatProviders.Add(langSplit[1], new LocalizedFormatProvider(LoadFormat(userSettings, section.SectionName)));
            }
        }

        /// <summary>
        /// Writes out the current override format params to user settings file
        /// </summary>
        /// <param name="userSettings"></param>
        public static void StoreOverrideFormats(CFAppSettings userSettings)
        {
            foreach (KeyValuePair<string, LocalizedFormatProvider> provider in mFormatProviders)
            {
                // Example: the provider stored under fr is written to section FormatSettings_fr.
                string sectionKey = string.Format(FormatSection, provider.Key);
                StoreFormat(userSettings, sectionKey, provider.Value.FormatParams);
            }
        }

        private const string FormatSection = "FormatSettings_{0}";

        /// <summary>
        /// Reads the format of a section
        /// </summary>
        /// <param name="userSettings"></param>
        /// <param name="sectionKey"></param>
        /// <returns></returns>
        private static LocalizedFormatProviderParameters LoadFormat (CFAppSettings userSettings, string sectionKey)
        {
            // Each current default is passed as GetSetting's third argument; enums are stored as
            // integers and cast back, so renumbering an enum changes how existing files are read.
            LocalizedFormatProviderParameters formatSettings = new LocalizedFormatProviderParameters();  // read default params ...

            // ... and overwrite them with any user settings.
            formatSettings.DateFormat = (DateFormats)userSettings.GetSetting(sectionKey, "DateFormat", (int)formatSettings.DateFormat);
            formatSettings.DateSeparator = (DateSeparator)userSettings.GetSetting(sectionKey, "DateSeparator", (int)formatSettings.DateSeparator);
            formatSettings.DecimalSeparator = (DecimalSeparator)userSettings.GetSetting(sectionKey, "DecimalSeparator", (int)formatSettings.DecimalSeparator);
            formatSettings.NumberGroupSeparator = (NumberGroupSeparator)userSettings.GetSetting(sectionKey, "NumberGroupSeparator", (int)formatSettings.NumberGroupSeparator);
            formatSettings.TimeFormat = (TimeFormats)userSettings.GetSetting(sectionKey, "TimeFormat", (int)formatSettings.TimeFormat);

            return formatSettings;
        }
        /// <summary>
        /// Stores the current format parameters to the user settings file
        /// </summary>
        /// <param name="userSettings"></param>
        /// <param name="sectionKey"></param>
        /// <param name="formatSettings"></param>
        private static void StoreFormat(CFAppSettings userSettings, string sectionKey, LocalizedFormatProviderParameters formatSettings)
        {
            // Writes, as integers, the same five keys that LoadFormat reads.
            userSettings.SetSetting(sectionKey, "DateFormat", (int)formatSettings.DateFormat);
            userSettings.SetSetting(sectionKey, "DateSeparator", (int)formatSettings.DateSeparator);
            userSettings.SetSetting(sectionKey, "DecimalSeparator", (int)formatSettings.DecimalSeparator);
            userSettings.SetSetting(sectionKey, "NumberGroupSeparator", (int)formatSettings.NumberGroupSeparator);
            userSettings.SetSetting(sectionKey, "TimeFormat", (int)formatSettings.TimeFormat);
        }

        /// <summary> currently used culture (locale). </summary>
        /// <remarks>
        /// The default 'FormatProvider' will also be modified.
        /// </remarks>
        public static CultureInfo CurrentCulture
        {
            get { return moCurrentCulture; }
            // Assigning a culture discards the old default provider and builds a new one from
            // default parameters; the culture is stored first because that constructor copies AM
            // and PM designators from CurrentCulture, and overrides in mFormatProviders are kept.
            set
            {
                // set culture
                moCurrentCulture = value;

                // update default format provider
                mDefaultFormatProvider = new LocalizedFormatProvider(new LocalizedFormatProviderParameters());
            }
        }

        public static LocalizedFormatProvider FormatProvider
        {
            get
            {
                // Reads the language of CurrentCulture, so a culture must have been assigned
                // before the first call.
                if (mFormatProviders.ContainsKey(CurrentCulture.TwoLetterISOLanguageName))
                    return mFormatProviders[CurrentCulture.TwoLetterISOLanguageName];
                else
                    return mDefaultFormatProvider;
            }
        }

        /// <summary> Name of the super string resource. </summary>
        public static string ResourceFilename { get { return Localizer.msResFilename; } }
        /// <summary> Helper method to try testing all cached resource manager. </summary>
        /// <param name="rmKey">  the key to the resource manager list.</param>
        /// <param name="str">    resource string to load</param>
        /// <returns>the found string or NOT_FOUND_VALUE if not found.   </returns>
        protected static string GetStringCheckAll(string rmKey, string str)
        {
            string s = null;
            //check to make sure string for this key have been cached, otherwise add hashtable for 
            //strings with this key
            if (!mAllLocalizedStrs.ContainsKey(rmKey))
                mAllLocalizedStrs.Add(rmKey, new Hashtable(MaxHashtableElements));
            Hashtable sLocalized = mAllLocalizedStrs[rmKey];
            if (sLocalized != null && sLocalized.ContainsKey(str))
                s = sLocalized[str].ToString();
            // force lookup
            s = null;
            if (s == null)
            { // not cached, find using resource manager...
                // Lookup order: the manager registered for rmKey with CurrentCulture, then the
                // same manager without a culture argument, which uses the thread's UI culture and
                // its fallbacks; an unregistered key skips both steps.
                ResourceManager rm;
                mManagers.TryGetValue(rmKey, out rm);
                if (rm != null)
                {
                    CultureInfo culture = CurrentCulture;
                    if (culture != null)
                        s = rm.GetString(str, culture);
                    if (s == null)
                        s = rm.GetString(str);
                }
            }
            if (s == null)     // Could not locate string anywhere, I guess.
                s = NOT_FOUND_VALUE;
            return s;
        }

        /// <summary>
        /// Adds the resource manager and a hash for caching to the internal lists
        /// </summary>
        /// <param name="rmKey">the indexing key name associated with all resource managers of 
        ///                     -- possibly multiple --  multilingual support for current executing assembly.</param>
        /// <param name="assembly">"Jalvinor.CF.Settings" assembly</param>
        protected static void SetResManager(string rmKey, Assembly assembly)
        {
            // Repeated calls for one key reuse the first ResourceManager and cache table; rmKey
            // serves as the resource base name inside the given assembly.
            if (!mManagers.ContainsKey(rmKey))
            { 
                ResourceManager rm = new ResourceManager(rmKey, assembly);
                mManagers.Add(rmKey, rm);
            }

            if (!mAllLocalizedStrs.ContainsKey(rmKey))
            {
                Hashtable table = new Hashtable(MaxHashtableElements);
                mAllLocalizedStrs.Add(rmKey, table);
            }
        }


        /// <summary>
        /// Called at the beginning of the program, gets the resource manager for localized 
        /// strings.
        /// </summary>
        /// <param name="resFilename">name of the string resource</param>
        public static bool Init(string resFilename)
        {
            // Replaces the key used by GetString(str) and GetKeyname; managers registered earlier
            // remain reachable through GetString(rmKey, str), and the method always returns true.
            msResFilename = resFilename;
            SetResManager( msResFilename,  System.Reflection.Assembly.GetExecutingAssembly());
            return true;
        }

        /// <summary>
        /// Global reference to get string resource from the resource file
        /// </summary>
        /// <param name="str">The string to find</param>
        /// <returns>The string from the resource file if found. NOT_FOUND_VALUE if invalid</returns>
        /// <example> GetString("PumpingSpeed") will return pumping speed </example>
        public static string GetString(string rmKey, string str)
        { return GetStringCheckAll(rmKey, str); }

        /// <summary>
        /// Global reference to get string resource from the resource file
        /// </summary>
        /// <param name="str">The string to find</param>
        /// <returns>The string from the resource file if found. NOT_FOUND_VALUE if invalid</returns>
        /// <example> GetString("PumpingSpeed") will return pumping speed </example>
        public static string GetString(string str)
        { return GetString(msResFilename, str); }

        /// <summary>
        /// Formats a given date object using the current CultureInfo short date format
        /// </summary>
        public static string ToShortDateString(DateTime date)
        {
            // The pattern comes from the active provider and the provider is passed as well, so a
            // / in a pattern such as dd/MM/yyyy is printed as the provider's date separator.
            return date.ToString(FormatProvider.DateTimeFormat.ShortDatePattern, FormatProvider);
        }

        /// <summary>
        /// Formats a given date object using the current CultureInfo short time format
        /// </summary>
        public static string ToShortTimeString(DateTime time)
        {
            // Likewise uses the provider's short time pattern and its designators, which are empty
            // for 24-hour formats.
            return time.ToString(FormatProvider.DateTimeFormat.ShortTimePattern, FormatProvider);
        }

        /// <summary>
        /// Converts a number or other value into a string representation using $arg.ToString()
        /// and the current localized format provider.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="format">A format string, e.g. "D", "F1", "E2", etc.</param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static string ConvertToDisplayString<T>(string format, T arg) where T : IFormattable
        {
            // Example: with a comma as decimal separator and a period as group separator, 1234.5
            // with format N1 gives 1.234,5.
            return arg.ToString(format, FormatProvider);
        }

        /// <summary>
        /// Wrapper around String.Format with localized format provider (i.e. comma decimal
        /// separator is replaced with point if en-US culture).
        /// </summary>
        public static string FormatString(string format, params Object[] args)
        {
            // Every format item is rendered with the active provider rather than the thread
            // culture.
            return String.Format(FormatProvider, format, args);
        }

    }

}
