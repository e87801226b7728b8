/*
 * String setting holding a company name picked from a list. The list is either private to the
 * instance or one static list shared by every instance created with useStaticList. The constructor
 * sets length and blank rules and makes sure a list exists, seeding a blank marker and two
 * localized names when it is empty. It then selects an initial entry. Label and LabelNoDots always
 * return the localized company-name text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Jalvinor.CF.Settings
{
    public class SettingCompanyName : StringSettingBase
    {
        static System.Collections.ArrayList mStaticList;
        public SettingCompanyName()
            : this(true)
        { }
        public SettingCompanyName(bool useStaticList)
            : this(null, useStaticList)
        { }
        public SettingCompanyName(string[] initVals)
            : this(initVals, false)
        { }
        public SettingCompanyName(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {
            MaxLength = 24;
            ShowOnBlank = "--";
            AllowBlank = false;
            msDefaultValue = Localizer.GetString("strName1");
            // Must be set before the first read of List below, because the List property picks the
            // static or the instance list by this flag.
            mbUseStaticList = useStaticList;
            // A list that did not exist yet starts at index 1, which is the first name after the
            // blank marker once seeded; a list that already existed starts at 2.
            int initialSelectedIndex = (List == null ? 1 : 2);

            if (List == null)
            {
                List = initVals == null ? new System.Collections.ArrayList() : new System.Collections.ArrayList(initVals);
            }

            if (List.Count <= 0)
            {
                List.Add(ShowOnBlank);
                List.Add(msDefaultValue);
                List.Add(Localizer.GetString("strName2"));
            }

            // Clamps to the last entry for short lists; for example, a new list built from one
            // initial value selects index 0.
            if (List.Count <= initialSelectedIndex)
            {
                initialSelectedIndex = List.Count - 1;
            }

            SelectedIndex = initialSelectedIndex;
        }


        protected override System.Collections.ArrayList List
        {
            get
            {
                if (mbUseStaticList)
                {
                    return mStaticList;
                }
                //else
                return base.List;
            }
            set
            {
                if (mbUseStaticList)
                {
                    mStaticList = value;
                }
                else
                {
                    base.List = value;
                }
            }
        }
        public override string Label
        {
            get
            {
                return Localizer.GetString("strCompany_Name") + "...";
            }
        }
        public override string LabelNoDots
        {
            get
            {
                return Localizer.GetString("strCompany_Name");
            }
        }
    }
}
