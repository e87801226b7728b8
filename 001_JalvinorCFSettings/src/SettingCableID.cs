/*
 * Keeps a list of cable IDs, either in a static ArrayList and state dictionary shared by every
 * instance built with useStaticList true, or in StringSettingBase's per-instance storage. The List
 * and SettingStateCollection overrides choose between the two from mbUseStaticList on every
 * access. The constructor makes sure both containers exist, adds any initial values, falls back to
 * two localized defaults and selects the first entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Jalvinor.CF.Settings;


namespace Jalvinor.CF.Settings
{
    public class SettingCableID : StringSettingBase
    {
        private static ArrayList mStaticList = null;
        private static Dictionary<string, SettingState> mStaticSettingState = null;

        public SettingCableID() : this(true) { }

        public SettingCableID(bool useStaticList) : this(null, useStaticList) { }
        public SettingCableID(string[] initVals) : this(initVals, false) { }

        public SettingCableID(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {
            // Set base properties
            this.MaxLength = MaxLengthDefault; 
            this.ShowOnBlank = string.Empty; 
            this.AllowBlank = false;  
            // The default must be set before SetListToDefault runs below, because it becomes the
            // first list entry.
            this.msDefaultValue = Localizer.GetString("CableIDDef1");

            // Set before List is read, so the right storage is chosen; with a shared list only the
            // first instance creates it.
            mbUseStaticList = useStaticList;
            if (this.List == null)
                this.List = new System.Collections.ArrayList();
            if (this.SettingStateCollection == null)
                this.SettingStateCollection = new Dictionary<string, SettingState>();


            // initVals are added as static list items on top of whatever the list already holds,
            // including entries other instances placed in a shared list.
            if (initVals != null)
                this.SetValues(initVals, SettingState.StaticListItem);
            //set default list if count is zero
            if (List.Count <= 0)
                SetListToDefault();
            //always set the selected value to the first value on the list
            if (List.Count > 0)
                this.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the list to its default cable IDs.
        /// </summary>
        public override void SetListToDefault()
        {
            // Clears whichever list List resolves to, shared or own, then adds the constructor's
            // default at index 0 and CableIDDef2 after it.
            if (this.List.Count != 0) this.List.Clear();

            Add(msDefaultValue, SettingState.StaticListItem);
            Add(Localizer.GetString("CableIDDef2"), SettingState.StaticListItem);
        }

        /// <summary>
        /// Get/Set the list that has the cable ID values in it
        /// </summary>
        protected override ArrayList List
        {
            get { return (mbUseStaticList) ? SettingCableID.mStaticList : base.List; }
            set { if (mbUseStaticList) SettingCableID.mStaticList = value; else base.List = value; }
        }

        /// <summary>
        /// Get/Set the list that has the SettingState associated with each value
        /// </summary>
        protected override Dictionary<string, SettingState> SettingStateCollection
        {
            get { return (mbUseStaticList) ? SettingCableID.mStaticSettingState : base.SettingStateCollection; }
            set { if (mbUseStaticList) SettingCableID.mStaticSettingState = value; else base.SettingStateCollection = value; }
        }

        protected override void SetLabels()
        {
            this.Label = Localizer.GetString("strCable");
        }
    }
}
