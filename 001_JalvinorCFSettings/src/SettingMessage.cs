/*
 * Keeps the list of short operator messages, by default in a static list shared by every
 * static-mode instance. The first construction with an empty list seeds nine localized defaults: a
 * blank entry, OK and seven canned messages. These defaults are also recorded in a static set that
 * CanEditSelected consults, so it reports false for them and true for user-added messages.
 */
using System;
using System.Collections.Generic;
using System.Collections;


namespace Jalvinor.CF.Settings
{
    #region SettingMessage Declaration
    public class SettingMessage : StringSettingBase
	{
        #region Static Data 
        #region Static Methods
		#endregion // Static Methods
		#region Static Event Handlers

        /// <summary>
        /// Separate from SettingLocationEndOne's static list, so messages and locations never mix.
        /// </summary>
        static ArrayList mStaticList;

		#endregion // Static Event Handlers

        #region Construction

        /// <summary>
        /// Construct a list of trace messages that can contain static items
        /// </summary>
        public SettingMessage() : this(true) { }

        /// <summary>
        /// Construct a list of trace messages that can contain static items
        /// </summary>
        /// <param name="useStaticList">Boolean value to indicate if list is static or instanced</param>
        public SettingMessage(bool useStaticList)
            : this((string[])null, useStaticList)
        { }

        /// <summary>
        /// Construct a list of trace messages without static items
        /// </summary>
        /// <param name="initVals">Array of values to initialize list</param>
        public SettingMessage(string[] initVals)
            : this(initVals, false)
        { }
        
        /// <summary>
        /// Construct a list of trace messages that can be either static or non-static
        /// </summary>
        /// <param name="initVals">Array of values to initialize list</param>
        /// <param name="useStaticList">Boolean value to indicate if list is static or instanced</param>
        public SettingMessage(string[] initVals, bool useStaticList)
            : base(StringTypes.String, initVals, !useStaticList)
        {
            MaxLength = MaxLengthDefault;
            ShowOnBlank = DefaultBlankDisplay;
            AllowBlank = false;
            mbUseStaticList = useStaticList;
            msDefaultValue = Localizer.GetString("msgOK");
            int t_iDefault = 1;

            // Supplied values become the list only when none exists yet; in that case no defaults
            // are added, and the shared non-editable set keeps the defaults of other instances.
            if (List == null)
            {
                List = initVals == null ? new ArrayList() : new ArrayList(initVals);
            }

            if (List.Count <= 0) // add default messages
            {
                // Index 0 is the blank display text, which is why the default selection is index
                // 1, the OK message.
                mNonEditableMsgs.Add(ShowOnBlank);
                mNonEditableMsgs.Add(msDefaultValue);
                mNonEditableMsgs.Add(Localizer.GetString("msgNextFiber"));
                mNonEditableMsgs.Add(Localizer.GetString("msgRepeatTest"));
                mNonEditableMsgs.Add(Localizer.GetString("msgLastFiber"));
                mNonEditableMsgs.Add(Localizer.GetString("msgSeeMe"));
                mNonEditableMsgs.Add(Localizer.GetString("msgCallMe"));
                mNonEditableMsgs.Add(Localizer.GetString("msgLunch"));
                mNonEditableMsgs.Add(Localizer.GetString("msgBreak"));

                for (int i = 0; i < mNonEditableMsgs.Count; i++)
                    List.Add(mNonEditableMsgs[i]);
            }

            // Lists shorter than two select their last entry; e.g. a single supplied message
            // selects index 0.
            if (List.Count <= t_iDefault)
                t_iDefault = List.Count - 1;

            SelectedIndex = t_iDefault;
        }

        #endregion // Construction
        #endregion // Static Data

        #region Properties

        protected override ArrayList List
        {
            get { return mbUseStaticList ? mStaticList : base.List; }
            set
            {
                if (mbUseStaticList)
                    mStaticList = value;
                else
                    base.List = value;
            }
        }


        /// <summary>
        /// Static and shared by all instances, whichever list each uses.
        /// </summary>
        private static List<string> mNonEditableMsgs = new List<string>();

        public override bool CanEditSelected
        {
            get
            {
                // Compares by text, so a user message identical to a default is non-editable too.
                return mbEditable && !mNonEditableMsgs.Contains(Value) ;
            }
        }
        #endregion // Properties

    }
	#endregion // SettingMessage Declaration
}
