/*
 * Exposes named, typed settings on top of the SettingsBase key/value store: each property reads or
 * writes one key through GetItem and SetItem, converting to bool, int, enum or CultureInfo on the
 * way. Template paths are resolved in two steps: GetCultureTemplate rewrites a stored path to
 * point under a Languages folder for the report culture, and it falls back to the stored path when
 * no translated file exists. Distance units, cultures and the list of installed translations are
 * cached in static fields after first use. LastRow, FileWatchersEnabled and CachedItems live only
 * in memory and are never saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using Jalvinor.CF;

namespace Jalvinor.TRM.AppSettings
{
    public class TRMRegistry : SettingsBase
    {
        /// <summary>
        /// Set once the units have been read from the store, so later reads of DistanceUnits skip
        /// GetItem and parsing.
        /// </summary>
        private static bool mbDistUnitsSet = false;
        private static DistanceUnitTypes mDistUnits;

        public static bool FileWatchersEnabled
        {
            get { return bFileWatchersEnabled; }
            set { bFileWatchersEnabled = value; }
        }
        public static string TemplatePath
        {
            get
            {
                string mAppPath = Path.GetDirectoryName(Application.ExecutablePath);
                string sTemplatePath = GetItem("TemplatePath");
                // A stored TemplatePath wins; otherwise it is the Templates folder beside the
                // executable, e.g. C:\App\Templates for C:\App\Program.exe.
                if (sTemplatePath.Length == 0)
                {
                    sTemplatePath = Path.Combine(mAppPath, Main_Templates_Directory);
                }
                return sTemplatePath;
            }
        }
        public static string ReportCultureTemplatePath
        {
            get
            {
                string sTemplatePath = TemplatePath;
                string sCultureName = GetItem("ReportCulture");
                // en-US and an unset culture both keep the base folder; fr-FR, for example, gives
                // <TemplatePath>\Languages\fr-FR.
                if (sCultureName.Length > 0 && sCultureName != "en-US")
                {
                    sTemplatePath = Path.Combine(sTemplatePath, "Languages\\" + sCultureName);
                }
                return sTemplatePath;
            }
        }
        public static string ProgramCultureTemplatePath
        {
            get
            {
                string sTemplatePath = TemplatePath;
                string sCultureName = GetItem("ProgramCulture");
                // Same rule as ReportCultureTemplatePath, but keyed on the program culture.
                if (sCultureName.Length > 0 && sCultureName != "en-US")
                {
                    sTemplatePath = Path.Combine(sTemplatePath, "Languages\\" + sCultureName);
                }
                return sTemplatePath;
            }
        }
        public static string CoverPageTemplate
        {
            get
            {
                // An unset key reaches GetCultureTemplate as an empty string, which it returns
                // unchanged.
                string sResult = GetCultureTemplate(GetItem("CoverPageTemplate"));
                return sResult;
            }
            set
            {
                SetItem("CoverPageTemplate", value);
            }
        }
        public static string GetCultureTemplate(string sPath)
        {
            string sResult = sPath;
            // Example: for C:\App\Templates\Cover\a.dot and report culture de-DE, the text after
            // the last templates, found case-insensitively by lowering, is \Cover\a.dot, giving
            // <TemplatePath>\Languages\de-DE\Cover\a.dot.
            int nIndex = sPath.ToLower().LastIndexOf("templates");
            // No match, or a match at index 0, leaves the path untouched.
            if (nIndex > 0)
            {
                sResult = ReportCultureTemplatePath + sPath.Substring(nIndex + "templates".Length);
                // Falls back to the stored path when no translated copy exists.
                if (!File.Exists(sResult))
                {
                    sResult = sPath;
                }
            }
            return sResult;
        }
        public static bool CoverTemplateOpt
        {
            get
            {
                bool bResult = false;
                // Unset means false; a stored value must be text Convert.ToBoolean accepts, such
                // as True or false, or the getter throws FormatException.
                string sValue = GetItem("CoverTemplateOpt");
                if (sValue.Length > 0)
                {
                    bResult = Convert.ToBoolean(sValue);
                }
                return bResult;
            }
            set
            {
                // Convert.ToString(bool) stores True or False, which the getter reads back.
                SetItem("CoverTemplateOpt", Convert.ToString(value));
            }
        }
        public static int NumberCoverPages
        {
            get
            {
                Int16 nCoverPages = 0;
                string sValue = GetItem("NumberCoverPages");
                if (sValue.Length > 0)
                {
                    // Convert.ToInt16 throws for non-numeric text or values outside -32768 to
                    // 32767; the short is widened to int on return.
                    nCoverPages = Convert.ToInt16(sValue);
                }
                return nCoverPages;
            }
            set
            {
                SetItem("NumberCoverPages", Convert.ToString(value));
            }
        }
        public static string ReportSummaryTemplate
        {
            get
            {
                string sResult = GetCultureTemplate(GetItem("ReportSummaryTemplate"));
                return sResult;
            }
            set
            {
                SetItem("ReportSummaryTemplate", value);
            }
        }
        public static bool SummaryTemplateOpt
        {
            get
            {
                bool bResult = false;
                // Same empty-means-false rule as CoverTemplateOpt.
                string sValue = GetItem("SummaryTemplateOpt");
                if (sValue.Length > 0)
                {
                    bResult = Convert.ToBoolean(sValue);
                }
                return bResult;
            }
            set
            {
                SetItem("SummaryTemplateOpt", Convert.ToString(value));
            }
        }

        public static string RouteSummaryTemplate
        {
            get
            {
                string sResult = GetCultureTemplate(GetItem("RouteSummaryTemplate"));
                return sResult;
            }
            set
            {
                SetItem("RouteSummaryTemplate", value);
            }
        }
        public static bool RouteTemplateOpt
        {
            get
            {
                bool bResult = false;
                string sValue = GetItem("RouteTemplateOpt");
                if (sValue.Length > 0)
                {
                    bResult = Convert.ToBoolean(sValue);
                }
                return bResult;
            }
            set
            {
                SetItem("RouteTemplateOpt", Convert.ToString(value));
            }
        }
        public static string CableSummaryTemplate
        {
            get
            {
                string sResult = GetCultureTemplate(GetItem("CableSummaryTemplate"));
                return sResult;
            }
            set
            {
                SetItem("CableSummaryTemplate", value);
            }
        }

        public static bool CableTemplateOpt
        {
            get
            {
                bool bResult = false;
                string sValue = GetItem("CableTemplateOpt");
                if (sValue.Length > 0)
                {
                    bResult = Convert.ToBoolean(sValue);
                }
                return bResult;
            }
            set
            {
                SetItem("CableTemplateOpt", Convert.ToString(value));
            }
        }
        public static string DetailResultsTemplate
        {
            get
            {
                string sResult = GetCultureTemplate(GetItem("DetailResultsTemplate"));
                return sResult;
            }
            set
            {
                SetItem("DetailResultsTemplate", value);
            }
        }
        public static bool DetailTemplateOpt
        {
            get
            {
                bool bResult = false;
                string sValue = GetItem("DetailTemplateOpt");
                if (sValue.Length > 0)
                {
                    bResult = Convert.ToBoolean(sValue);
                }
                return bResult;
            }
            set
            {
                SetItem("DetailTemplateOpt", Convert.ToString(value));
            }
        }
        public static bool IncludeAcceptanceSignature
        {
            get
            {
                bool bResult = false;
                // Shares the boolean text format of the template options, though it is not tied to
                // any template path.
                string sValue = GetItem("IncludeAcceptanceSignature");
                if (sValue.Length > 0)
                {
                    bResult = Convert.ToBoolean(sValue);
                }
                return bResult;
            }
            set
            {
                SetItem("IncludeAcceptanceSignature", Convert.ToString(value));
            }
        }
        public static DistanceUnitTypes DistanceUnits
        {
            get
            {
                // The first read loads from the store; after that the cached value is returned
                // even if the stored key is later changed through SetItem directly.
                if (!mbDistUnitsSet)
                {
                    mDistUnits = GetDistanceUnits();
                    mbDistUnitsSet = true;
                }
                return mDistUnits;
            }
            set
            {
                // Updates the cache, persists the enum name such as Feet, and copies it to
                // Distance.GlobalDistanceUnits, so all three agree.
                mDistUnits = value;
                SetItem("DistanceUnits", mDistUnits.ToString());
                Distance.GlobalDistanceUnits = mDistUnits;
            }
        }
        private static DistanceUnitTypes GetDistanceUnits()
        {
            var nDefault = DistanceUnitTypes.Feet;
            try
            {
                string sValue = GetItem("DistanceUnits");
                if (sValue.Length == 0)
                {
                    // An unset key goes through the DistanceUnits setter, which saves Feet to the
                    // file and pushes it to Distance.GlobalDistanceUnits; the getter then caches
                    // the returned Feet.
                    DistanceUnits = nDefault;
                }
                else
                {
                    // Enum.Parse is case-sensitive here and throws for an unknown name; the empty
                    // catch then returns Feet without saving it.
                    nDefault = (DistanceUnitTypes)Enum.Parse(typeof(DistanceUnitTypes), sValue);
                }
            }
            catch
            {
            }
            return nDefault;
        }
        public static int LastRow
        {
            // Kept only in memory; nothing here writes it to the settings file.
            get { return mnLastRow; }
            set { mnLastRow = value; }
        }
        public static string FLAG_TRUE = "true";
        public static string FLAG_FALSE = "false";
        public static Color DEFAULT_BACKGROUND = SystemColors.Control;
        public static Color DEFAULT_BANNER_BACKGROUND = SystemColors.GradientActiveCaption;
        public static Color DEFAULT_BANNER_FOREGROUND = SystemColors.ControlText;
        public static Color DEFAULT_HIGHLIGHT = SystemColors.Highlight;
        public static string BetaVersionTag = string.Empty;
        public static string Default_Directory = @"C:\Program Files\Jalvinor Test and Inspection";
        public static string Main_Templates_Directory = "Templates";
        public static string Cover_SubDirectory = "Cover";
        public static string Summary_SubDirectory = "Summary";
        public static string Route_SubDirectory = "Route";
        public static string Cable_SubDirectory = "Cable";
        public static string Detail_SubDirectory = "Detail";
        private static int mnLastRow = 0;
        #region Locale Specific Settings for Templates and Program
        /// <summary>
        /// Cached cultures; each getter rebuilds its entry when the stored name no longer matches,
        /// so a change made through SetItem shows up on the next read.
        /// </summary>
        private static CultureInfo mcProgramCulture = null;
        private static CultureInfo mcReportCulture = null;
        private static CultureInfo mcStartupCulture = null;
        private static List<string> mlTranslatedCultures = null;
        public static CultureInfo ProgramCulture
        {
            get
            {
                string sName = GetItem("ProgramCulture");
                if (mcProgramCulture == null || mcProgramCulture.Name != sName)
                {
                    // CreateSpecificCulture maps a neutral name such as de to a specific culture
                    // such as de-DE and throws CultureNotFoundException for an unknown name; an
                    // unset key gives the invariant culture.
                    mcProgramCulture = CultureInfo.CreateSpecificCulture(sName);
                }
                return mcProgramCulture;
            }
        }
        public static CultureInfo ReportCulture
        {
            get
            {
                string sName = GetItem("ReportCulture");
                if (mcReportCulture == null || mcReportCulture.Name != sName)
                {
                    mcReportCulture = CultureInfo.CreateSpecificCulture(sName);
                }
                return mcReportCulture;
            }
        }
        public static CultureInfo StartupCulture
        {
            get
            {
                string sName = GetItem("StartupCulture");
                if (mcStartupCulture == null || mcStartupCulture.Name != sName)
                {
                    mcStartupCulture = CultureInfo.CreateSpecificCulture(sName);
                }
                return mcStartupCulture;
            }
        }
        public static bool IsAvaialableTranslation(string sCulture)
        {
            // The list is built once per process from the folders present at the first call; later
            // calls only look it up.
            if (mlTranslatedCultures == null)
            {
                mlTranslatedCultures = new List<string>();
                // en-US always counts as available, without any satellite assembly.
                mlTranslatedCultures.Add("en-US"); //is a default language
                DirectoryInfo di = new DirectoryInfo(Application.StartupPath);
                string sFilter = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
                DirectoryInfo[] dirList = di.GetDirectories();
                FileInfo[] fList;
                CultureInfo ci;
                foreach (DirectoryInfo d in dirList)
                {
                    // Looks for <exe name>.resources.dll inside each subfolder of the startup
                    // folder, e.g. de-DE\Program.resources.dll.
                    fList = d.GetFiles(sFilter + ".resources.dll");
                    foreach (FileInfo f in fList)
                    {
                        try
                        {
                            // The culture comes from the assembly's own name, not from the folder
                            // name; neutral cultures are skipped, and any exception is swallowed
                            // so one bad file does not stop the scan.
                            ci = new CultureInfo(FindCultureFromAssembly(f.FullName));
                            if (!ci.IsNeutralCulture)
                            {
                                if (!(mlTranslatedCultures.Contains(ci.Name)))
                                {
                                    mlTranslatedCultures.Add(ci.Name);
                                }
                            }
                        }
                        catch
                        {
                            //who cares
                        }
                    }
                }
            }
            return mlTranslatedCultures.Contains(sCulture);
        }
        public static string FindCultureFromAssembly(string sAssemblyPath)
        {
            //load up the assembly
            Assembly a = Assembly.LoadFile(sAssemblyPath);
            //get the name and find the culture tokens
            string[] sName = a.FullName.Split(new Char[] { ',' });
            string sResult = string.Empty;
            // For a full name like Program.resources, Culture=de-DE, PublicKeyToken=null, the
            // tokens are split on commas and the Culture token yields de-DE; with no such token
            // the result is empty.
            foreach (string sToken in sName)
            {
                if (sToken.Trim().StartsWith("Culture"))
                {
                    sResult = sToken.Trim().Replace("Culture=", string.Empty);
                }
            }
            return sResult;
        }
        #endregion
        #region "Cached Items" Code
        /// <summary>
        /// One process-wide dictionary; CachedItems hands out this same reference, so callers add
        /// and read entries on it directly.
        /// </summary>
        private static Dictionary<string, object> lCachedItems = new Dictionary<string, object>();
        public static Dictionary<string, object> CachedItems
        {
            get { return lCachedItems; }
        }
        public static void RemoveCachedItem(string sKey)
        {
            // Removing an absent key does nothing.
            if (lCachedItems.ContainsKey(sKey))
            {
                lCachedItems.Remove(sKey);
            }
        }
        #endregion
        /// <summary>
        /// Defaults to true and, like LastRow, is kept only in memory.
        /// </summary>
        private static bool bFileWatchersEnabled = true;
    }
}
