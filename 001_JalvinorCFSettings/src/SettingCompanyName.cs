/*
 * Offers a company name chosen from a list that is shared by default among instances. A new list
 * starts with the blank-display text followed by two localized names. The constructor picks the
 * starting entry according to where the list came from. The label is always the localized company
 * name text, looked up on each access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Jalvinor.CF.Settings
{
    public class SettingCompanyName : StringSettingBase
    {
        /// <summary>
        /// Shared by all static-list instances, and stays null until the first one fills it.
        /// </summary>
        private static ArrayList mStaticList;

        public SettingCompanyName()
            : this(true)
        {
        }

        public SettingCompanyName(bool useStaticList)
            : this(null, useStaticList)
        {
        }

        public SettingCompanyName(string[] initVals)
            : this(initVals, false)
        {
        }

        public SettingCompanyName(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {
            MaxLength = MaxLengthDefault;
            ShowOnBlank = DefaultBlankDisplay;
            AllowBlank = false;
            msDefaultValue = Localizer.GetString("strName1");
            // Starts at index 2 when an existing list is reused and at index 1 when this
            // constructor creates the list, then is clamped to the last entry. Example: a new
            // three-entry list selects index 1, the first localized name, and a reused list with
            // one entry selects 0.
            int nInitIndex = 2;
            mbUseStaticList = useStaticList;
            if (List == null)
            {
                List = (initVals == null) ? new ArrayList() : new ArrayList(initVals);
                nInitIndex = 1;
            }
            if (List.Count <= 0)
            {
                List.Add(ShowOnBlank);
                List.Add(msDefaultValue);
                List.Add(Localizer.GetString("strName2"));
            }
            if (List.Count <= nInitIndex)
                nInitIndex = List.Count - 1;
            SelectedIndex = nInitIndex;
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
        /// Getter only, so the label ignores any stored value and is looked up on every read.
        /// </summary>
        public override string Label
        {
            get { return Localizer.GetString("strCompany_Name"); }
        }
    }
}
