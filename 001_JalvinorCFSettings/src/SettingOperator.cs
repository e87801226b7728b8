/*
 * Keeps a list of operators that is either one static ArrayList shared by every instance built
 * with useStaticList true, or a private list in StringSettingBase. A change made through one
 * instance can shift the positions the other instances see. For that reason Add and RemoveByValue
 * raise a static about-to-change event before the base call and an after-change event after it.
 * Every instance subscribes to both in its constructor: it remembers its current Value before the
 * change and afterwards reselects that text by position, with change notifications muted. The
 * instance making the change clears its own mKeepIndex, so it keeps whatever index the base method
 * chose.
 */
using System;
using System.Collections;
using Localizer = Jalvinor.CF.Settings.Localizer;

namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// Setting for the Operators
    /// </summary>
    public class SettingOperator : StringSettingBase
    {
        /// <summary>
        /// Event for when the static list is going to change
        /// </summary>
        private static event EventHandler mAboutToChangeStaticList;
        /// <summary>
        /// Event for after the static list changes
        /// </summary>
        private static event EventHandler mAfterChangeStaticList;

        /// <summary>
        /// The list of operators
        /// </summary>
        private static ArrayList mStaticList = null;

        /// <summary>
        /// The value stored before the static list changes
        /// </summary>
        private string mStoredValue;
        /// <summary>
        /// To keep the index the same if the operator that is being used
        /// changes position
        /// </summary>
        private bool mKeepIndex = true;

        public SettingOperator()
            : this(true)
        {
        }

        public SettingOperator(bool useStaticList)
            : this(null, useStaticList)
        {
        }
        public SettingOperator(string[] initVals) : this(initVals, false)
        {}

        public SettingOperator(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {
            // Blank entries are refused, and ShowOnBlank becomes the first default entry;
            // mbUseStaticList must be set before List is read below, because the List property
            // picks the static or per-instance list from it.
            this.MaxLength= MaxLengthDefault;  this.ShowOnBlank = DefaultBlankDisplay; this.AllowBlank = false;  mbUseStaticList = useStaticList;
            msDefaultValue = Localizer.GetString("strOperator1");
            int ndxDef = 1;

            // For a shared list only the first instance finds List null, so this step does not add
            // initVals to a shared list that already exists.
            if (this.List == null)
                List = initVals == null  ? new System.Collections.ArrayList()
                                         : new System.Collections.ArrayList(initVals);
            // An empty list is filled with the blank entry and the two localized operator names,
            // so index 1 normally selects the first operator.
            if (List.Count <= 0)
                SetListToDefault();
            // Default index 1 is clamped for a one-item list, so Count 1 gives index 0.
            if (this.List.Count <= ndxDef)
                ndxDef = this.List.Count - 1;
            this.SelectedIndex = ndxDef;
            // Subscribing last keeps list changes made earlier in this constructor from reaching
            // this instance's own handlers; from here on the static events hold a reference to the
            // instance, and it is notified of every change made through any SettingOperator.
            mAboutToChangeStaticList += new EventHandler(SettingOperator_mAboutToChangeStaticList);
            mAfterChangeStaticList += new EventHandler(SettingOperator_mAfterChangeStaticList);
        }

        /// <summary>
        /// If the static list is changed fix the index if it has been moved
        /// </summary>
        /// <param name="sender">The object that called the event</param>
        /// <param name="e">The arguments of the event</param>
        private void SettingOperator_mAfterChangeStaticList(object sender, EventArgs e)
        {
            if (mKeepIndex)
            {
                // Example: the instance showed C at index 2 of blank, A, C; after B is added ahead
                // of it, index 2 reads B, so the stored C is looked up again, found at 3 and
                // reselected.
                if (mStoredValue != Value) //If value has changed
                {
                    //Fix the index
                    bool bOld = mSettingChangedEventEnabled;
                    // Notifications are muted so that reselecting the same text does not report a
                    // change; the previous enable state is restored afterwards.
                    mSettingChangedEventEnabled = false;
                    int nNewIndex = 0;
                    int nDef = 0;
                    int nFound = InList(mStoredValue);
                    // If the stored text is no longer in the list, the selection falls back to
                    // index 0.
                    nNewIndex = (nFound < 0) ? nDef : nFound;
                    SelectedIndex = nNewIndex;
                    mSettingChangedEventEnabled = bOld;
                }
                // Cleared even when no move was needed, so a later change never compares against
                // an old value.
                mStoredValue = string.Empty;
            }
        }

        /// <summary>
        /// Before the static list is changed store the current value
        /// </summary>
        /// <param name="sender">The object that called the event</param>
        /// <param name="e">The conents of the event</param>
        private void SettingOperator_mAboutToChangeStaticList(object sender, EventArgs e)
        {
            if (mKeepIndex)
            {
                mStoredValue = Value;
            }
        }

        /// <summary>
        /// The list that has all the Operators in it
        /// </summary>
        protected override ArrayList List
        {
            get { return (mbUseStaticList) ? SettingOperator.mStaticList : base.List; }
            set { if (mbUseStaticList) SettingOperator.mStaticList = value; else base.List = value; }
        }
        /// <summary>
        /// Allows you to add an operator to the list
        /// </summary>
        /// <param name="sSetting">The value to add to the list</param>
        /// <param name="state">the setting state that this value will have</param>
        /// <returns>The index of the value that was added, -1 if not able to add</returns>
        public override int Add(string sSetting, SettingState state)
        {
            // The events fire only when mSort is true; otherwise other instances keep their raw
            // index across this change.
            mKeepIndex = false; //Don't remember the index keep where we moved the index to
            //Fire the event before changing the list
            if (mAboutToChangeStaticList != null && mSort)
                mAboutToChangeStaticList(this, EventArgs.Empty);
            int i = base.Add(sSetting, state);
            if (mAfterChangeStaticList != null && mSort)
                mAfterChangeStaticList(this, EventArgs.Empty);
            mKeepIndex = true;
            return i;
        }
        /// <summary>
        /// Sets the list of operators to the default values
        /// </summary>
        public override void SetListToDefault()
        {
            // Clears whichever list List resolves to, which for the shared list affects every
            // instance using it; each Add then notifies the other instances.
            if (this.List.Count != 0) this.List.Clear();
            Add(ShowOnBlank, SettingState.StaticListItem);
            Add(Localizer.GetString("strOperator1"), SettingState.StaticListItem);
            Add(Localizer.GetString("strOperator2"), SettingState.StaticListItem);
        }
        /// <summary>
        /// Removes the value from the list
        /// </summary>
        /// <param name="value">The string to be removed</param>
        public override void RemoveByValue(string value)
        {
            mKeepIndex = false; //Don't remember the index keep where we moved the index to
            //Fire the event before changing the list
            if (mAboutToChangeStaticList != null && mSort)
                mAboutToChangeStaticList(this, EventArgs.Empty);
            base.RemoveByValue(value);
            if (mAfterChangeStaticList != null && mSort)
                mAfterChangeStaticList(this, EventArgs.Empty);
            mKeepIndex = true;
        }
        /// <summary>
        /// Sets the selected value to the second operator if requested
        /// </summary>
        /// <param name="isSecond">Whether or not it is a second operator</param>
        public void Init(bool isSecond)
        {
            // Passing true switches the default to strOperator2 and selects it; passing false
            // leaves the selection the constructor made.
            if (isSecond)
            {
                msDefaultValue = Localizer.GetString("strOperator2");
                SetSelected(msDefaultValue);
            }            
        }
    } // class SettingOperator

} // end namespace Jalvinor.CF.Settings
