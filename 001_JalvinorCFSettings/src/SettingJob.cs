/*
 * Offers a job name chosen from a list. With the static-list option, all such instances share both
 * the list and a dictionary of SettingState per name. The constructor makes sure both exist, adds
 * any initial values flagged as static list items and fills an empty list with three localized job
 * names. It then selects the first entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// This is a simple class to demonstrate how to derive from
    /// the StringSettingBase class.  Also to take advantage of the
    /// static list of values if applicable for vby your application.
    /// </summary>
    public class SettingJob : StringSettingBase
    {
        private static ArrayList mStaticList;
        /// <summary>
        /// Shares the SettingState entries alongside mStaticList, so the states and the names stay
        /// paired across static-list instances.
        /// </summary>
        private static Dictionary<string, SettingState> mStaticSettingState;

        public SettingJob()
            : this(true)
        {
        }

        public SettingJob(bool useStaticList)
            : this(null, useStaticList)
        {
        }

        public SettingJob(string[] initVals)
            : this(initVals, false)
        {
        }

        public SettingJob(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {
            MaxLength = MaxLengthDefault;
            ShowOnBlank = string.Empty;
            AllowBlank = false;
            msDefaultValue = Localizer.GetString("strJob1");
            mbUseStaticList = useStaticList;
            // The list is only created when absent, so a shared list keeps its entries. The state
            // dictionary below follows the same rule.
            if (List == null)
                List = new ArrayList();
            if (SettingStateCollection == null)
                SettingStateCollection = new Dictionary<string, SettingState>();
            // With a shared list, these values go into the list that every static-list instance
            // reads.
            if (initVals != null)
            {
                SetValues(initVals, SettingState.StaticListItem);
            }
            if (List.Count <= 0)
            {
                //Avoid SetToDefault because the resource strings may have changed after Culture change.
                SetListToDefault();
            }
            if (List.Count > 0)
                SelectedIndex = 0;
        }


        /// <summary>
        /// Overridden to recalc the strings based on the culture (as opposed to ones that are provided by an XML doc).
        /// </summary>
        public override void SetListToDefault()
        {
            // Only List is cleared here. msDefaultValue keeps the text read in the constructor,
            // while the other two names are looked up on each call. All three are added as
            // StaticListItem entries.
            if (List.Count != 0)
                List.Clear();
            Add(msDefaultValue, SettingState.StaticListItem);
            Add(Localizer.GetString("strJob2"), SettingState.StaticListItem);
            Add(Localizer.GetString("strJob3"), SettingState.StaticListItem);
        }

        protected override ArrayList List
        {
            get
            {
                if (!mbUseStaticList)
                    return base.List;
                return mStaticList;
            }

            set
            {
                if (mbUseStaticList)
                    mStaticList = value;
                else
                    base.List = value;
            }
        }

        /// <summary>
        /// Routed by the same flag as List, so the state entries and the names always come from the
        /// same place.
        /// </summary>
        protected override Dictionary<string, SettingState> SettingStateCollection
        {
            get
            {
                if (!mbUseStaticList)
                    return base.SettingStateCollection;
                return mStaticSettingState;
            }

            set
            {
                if (mbUseStaticList)
                    mStaticSettingState = value;
                else
                    base.SettingStateCollection = value;
            }
        }
        protected override void SetLabels()
        {
            Label = Localizer.GetString("strJob");
        }
    }
}
