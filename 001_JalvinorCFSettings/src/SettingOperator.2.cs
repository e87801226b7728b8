/*
 * String setting for an operator name chosen from a list. The list is either private to the
 * instance or one static list shared by every instance created with useStaticList. The constructor
 * makes sure the list exists and seeds a blank marker and two localized operator names when it is
 * empty. It then selects index 1, or the last entry of a shorter list.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jalvinor.CF.Settings
{
    public class SettingOperator : StringSettingBase
    {
        static System.Collections.ArrayList mStaticList;
        public SettingOperator()
            : this(true)
        { }
        public SettingOperator(bool useStaticList)
            : this(null, useStaticList)
        { }
        public SettingOperator(string[] initVals)
            : this(initVals, false)
        { }
        public SettingOperator(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {

            MaxLength = 24;
            ShowOnBlank = "--";
            AllowBlank = false;
            // Set before List is first read, since the List property picks the static or instance
            // list by this flag.
            mbUseStaticList = useStaticList;
            msDefaultValue = Localizer.GetString("strOperator1");

            int initialSelectedIndex = 1;
            //if inheriting list is null
            if (List == null)
            {
                List = initVals == null ? new System.Collections.ArrayList() : new System.Collections.ArrayList(initVals);
            }
            //if the list count is less than 1
            if (List.Count <= 0)
            {
                List.Add(ShowOnBlank);
                List.Add(Localizer.GetString("strOperator1"));
                List.Add(Localizer.GetString("strOperator2"));
            }

            //if initial selected index is larger than the list count...
            if (List.Count <= initialSelectedIndex)
            {
                //...set it to the length of the list minus 1
                initialSelectedIndex = List.Count - 1;
            }
            //else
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

        /// <summary>
        /// For the second operator, makes the second localized name the default and selects index 2
        /// when the list has more than two entries; in a seeded list that entry is the second name.
        /// </summary>
        public void Init(bool isSecond)
        {
            if (isSecond)
            {
                msDefaultValue = Localizer.GetString("strOperator2");
                if (List.Count > 2)
                {
                    SelectedIndex = 2;
                }
            }
        }
    }
}
