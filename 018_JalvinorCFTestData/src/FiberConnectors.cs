/*
 * Supplies the selectable fiber connector names as a string setting. The list holds the blank
 * marker first, then the localized default connectors, then any user-added entries. When the base
 * class supplies no list, the constructor builds one from DefaultConnectorKeys through
 * GetDefaultConnectors, records in the static mnUsrStartIdx where user entries begin, and selects
 * a starting entry. GetDefaultConnectors also refreshes the static default dictionary that
 * DefConnectors reads, while UsrConnectors rebuilds the user dictionary from the current list on
 * every read. Instances built with useStaticList true all share one static list.
 */
using System.Collections;
using System.Collections.Generic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;
using System;

namespace Jalvinor.CF.TestData
{
    /// <summary>
    /// Class to handle the standard, default fiber connectors and a source for user defined ones.
    /// </summary>
    public class FiberConnectors : StringSettingBase
    {
        public FiberConnectors() : this(true) { }
        public FiberConnectors(bool useStaticList) : this(null, useStaticList) { }
        /// <summary>
        /// Passing initial values always gives the instance its own list, never the shared static
        /// one.
        /// </summary>
        public FiberConnectors(string[] initVals) : this(initVals, false) { }
        public FiberConnectors(string[] initVals, bool useStaticList)
            : base(StringTypes.String, initVals, !useStaticList)
        {
            MaxLength = 24;
            ShowOnBlank = "--";
            AllowBlank = false;
            msDefaultValue = Localizer.GetString("ConType_SC");
            Label = Localizer.GetString("hdrFUTConnectors");
            mbUseStaticList = useStaticList;
            int nIdx = 3; // 3 index is SC, a good default.
            // initVals is saved and placed into List in Constructor, so if it didn't exist it does now.
            if (List == null)
            {
                // Resulting layout: index 0 is the blank marker "--", then the localized defaults
                // in key order, so with every key localized None is 1, FC 2 and SC 3, matching
                // nIdx; keys that localize to empty are skipped and shift later entries down.
                List<string> defConnectors = GetDefaultConnectors();
                List = new ArrayList(defConnectors.Count + 1);
                List.Add(ShowOnBlank);
                List.AddRange(defConnectors);
                // User entries start right after the defaults, e.g. 1 blank plus 11 defaults gives
                // 12. This static index is set only here, so when the list came from elsewhere it
                // keeps the value an earlier instance set, or 0.
                mnUsrStartIdx = List.Count;
            }
            if (List.Count <= 0)
            {	// SHOULD only happen if the default init list is missing!!! Should never happen in release.
                // Failsafe for pathological condition of being missing list all together, i.e. a new platform not recognized!
                List.Add(ShowOnBlank);
                List.Add(msDefaultValue);
            }
            // Clamps the starting selection into range: the two-entry failsafe list gives nIdx 1,
            // the default value.
            if (List.Count <= nIdx)
                nIdx = List.Count - 1;
            SelectedIndex = nIdx;
            SettingChanged += FiberConnectors_SettingChanged;
            Validating += FiberConnectors_Validating;
        }

        #region Fields and Properties

        /// <summary>
        /// Keys into mAvailableFiberConnectors: DEF_KEY maps resource key to localized default
        /// name, USER_KEY maps generated key to user entry.
        /// </summary>
        private const int DEF_KEY = 0;
        private const int USER_KEY = 1;
        /// <summary>
        /// Backing store for every instance created with useStaticList true; the List property
        /// routes to it.
        /// </summary>
        private static ArrayList mStaticList;
        private static Dictionary<int, Dictionary<string, string>> mAvailableFiberConnectors = new Dictionary<int, Dictionary<string, string>>();

        public static List<string> DefaultConnectorKeys = CreateDefConnectorKeys();

        private static int mnUsrStartIdx = 0;

        /// <summary>
        /// Returns the localized names of DefaultConnectorKeys in order and replaces the DEF_KEY
        /// dictionary with the same pairs keyed by resource key. Keys whose text is null or empty
        /// are left out of both. A null or empty key list is returned as is and the dictionary is
        /// left untouched.
        /// </summary>
        public static List<string> GetDefaultConnectors()
        {
            List<string> standardConnectors = DefaultConnectorKeys;
            if (standardConnectors == null || standardConnectors.Count <= 0)
                return standardConnectors;

            if (mAvailableFiberConnectors.ContainsKey(DEF_KEY))
            {
                mAvailableFiberConnectors.Remove(DEF_KEY);
            }

            List<string> strConnectors = new List<string>(standardConnectors.Count);
            Dictionary<string, string> dicConnectors = new Dictionary<string, string>(standardConnectors.Count);
            for (int i = 0; i < standardConnectors.Count; i++)
            {
                string key = standardConnectors[i];
                string tempConnector = Localizer.GetString(key);
                if (tempConnector != null && tempConnector.Length > 0)
                {
                    strConnectors.Add(tempConnector);
                    // A key listed twice keeps only its later pair in the dictionary, though both
                    // names stay in the returned list.
                    if (dicConnectors.ContainsKey(key))
                        dicConnectors.Remove(key);
                    dicConnectors.Add(key, tempConnector);
                }
            }
            mAvailableFiberConnectors.Add(DEF_KEY, dicConnectors);
            return strConnectors;
        }

        private static List<string> CreateDefConnectorKeys()
        {
            List<string> strKeys = new List<string>(12);
            strKeys.Add("ConType_None");
            strKeys.Add("ConType_FC");
            strKeys.Add("ConType_SC");
            strKeys.Add("ConType_ST");
            strKeys.Add("ConType_LC");
            strKeys.Add("ConType_MT_RJ");
            strKeys.Add("ConType_E2000");
            strKeys.Add("ConType_LX5");
            strKeys.Add("ConType_MU");
            strKeys.Add("ConType_MTP");
            strKeys.Add("ConType_MPO");

            return strKeys;
        }



        /// <summary>
        /// A missing DEF_KEY makes the indexer throw; the handler rebuilds the dictionary once
        /// through GetDefaultConnectors before logging and returning null.
        /// </summary>
        public Dictionary<string, string> DefConnectors
        {
            get
            {
                try
                {
                    return mAvailableFiberConnectors[DEF_KEY];
                }
                catch (Exception e)
                {
                    if (!mAvailableFiberConnectors.ContainsKey(DEF_KEY))
                    {
                        List<string> strcons = GetDefaultConnectors();
                        if (strcons.Count > 0 && mAvailableFiberConnectors.ContainsKey(DEF_KEY))
                        {
                            return mAvailableFiberConnectors[DEF_KEY];
                        }
                    }
                    const string message = "Invalid default fiber connectors";
                    ExceptionLogger.AddToDefLog(e, message, true);
                    return null;
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read so it reflects entries added since: each entry from mnUsrStartIdx
        /// to the end is stored under "Usr" plus its index, e.g. "Usr12" for the first user entry
        /// after 11 defaults. Any failure is logged and gives null.
        /// </summary>
        public Dictionary<string, string> UsrConnectors
        {
            get
            {
                try
                {                    
                    if (mAvailableFiberConnectors.ContainsKey(USER_KEY))
                    {
                        mAvailableFiberConnectors.Remove(USER_KEY);
                    }

                    // we will re add in case the list was updated since we last added it
                    Dictionary<string, string> usrConnectors = new Dictionary<string, string>();
                    for (int i = mnUsrStartIdx; i < Count; i++)
                    {
                        string key = String.Format("Usr{0}", i);
                        usrConnectors.Add(key, GetValue(i));
                    }
                    mAvailableFiberConnectors.Add(USER_KEY,usrConnectors);

                    //return usr connectors, start from index after user default
                    return mAvailableFiberConnectors[USER_KEY];
                }
                catch (Exception e)
                {
                    const string message = "Invalid user defined fiber connectors";
                    ExceptionLogger.AddToDefLog(e, message, true);
                    return null;
                }
            }
        }
        #endregion //Fields and Properties

        #region Event Handlers
        void FiberConnectors_SettingChanged(object sender, EventArgs e)
        {
            int nIdx = SelectedIndex;
        }

        #endregion //Event Handlers

        #region Event Handlers
        void FiberConnectors_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int nIdx = SelectedIndex;
        }

        #endregion //Event Handlers

        #region Methods and Properties

        /// <summary>
        /// Only entries at or past mnUsrStartIdx are editable, so the blank marker and defaults
        /// stay fixed.
        /// </summary>
        public override bool CanEditSelected
        {
            get
            {
                return (SelectedIndex >= mnUsrStartIdx);
            }
        }

        /// <summary>
        /// Both the base class and the constructor go through this property, so static-list
        /// instances read and write the shared list.
        /// </summary>
        protected override ArrayList List
        {
            get
            { 
                return mbUseStaticList ? mStaticList : base.List;
            }
            set
            {
                if (mbUseStaticList)
                    mStaticList = value;
                else
                    base.List = value;
            }
        }

        #endregion //Methods and Properties
    }//end of public class FiberConnectors : StringSettingBase
}//end of namespace Jalvinor.CF.TestData
