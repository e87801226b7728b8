/*
 * Holds the list of cable-end location names offered for end one. By default an instance shares
 * one static list and one static setting-state dictionary with every other static-mode instance,
 * SettingLocationEndTwo included, since it inherits the same fields; otherwise it keeps its own
 * list. Because the shared list can be edited through any instance, Add and RemoveAt raise two
 * static events around the change. Every other instance records its selected text before the
 * change and reselects that text afterwards if its position moved. An empty list is seeded with
 * four localized defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;

namespace Jalvinor.CF.Settings
{
    #region SettingLocationEndOne Declaration
    public class SettingLocationEndOne : StringSettingBase
	{
        #region Private Data Items
        #region Static
        /// <summary>
        /// Shared by this class and SettingLocationEndTwo; null until the first static-mode
        /// instance is built.
        /// </summary>
        protected static ArrayList mStaticList;
        #endregion // Static

        #region Local Variables
        #region Non-Static Events
        /// <summary>
        /// Selected text captured before a list change and looked up again after it; emptied after
        /// each restore.
        /// </summary>
        private string mStoredValue;
        #endregion // Non-Static Events
        /// <summary>
        /// False only while this instance's own Add or RemoveAt runs, so the instance making the
        /// change skips both handlers.
        /// </summary>
        private bool mKeepIndex = true;
        #endregion // Local Variables
        #endregion // Private Data Items

        #region Non-Static Event Handlers

        #region mAboutToChangeStaticList

        /// <summary>
        /// Static, so raising it reaches the handlers of every instance constructed, whether or not
        /// it uses the static list.
        /// </summary>
        static event EventHandler mAboutToChangeStaticList;

        #endregion // mAboutToChangeStaticList

        #region mAfterChangeStaticList

        static event EventHandler mAfterChangeStaticList;

        #endregion // mAfterChangeStaticList

        #endregion // Non-Static Event Handlers

        #region Static Data Items
        /// <summary>
        /// Per-item state for the static list; created together with it.
        /// </summary>
        static Dictionary<string, SettingState> mStaticSettingState;
		#endregion // Static Data Items

        #region Construction
        /// <summary>
        /// Copies values, list mode, selected text and label; in static mode the source's values
        /// are written into the shared list again.
        /// </summary>
        public SettingLocationEndOne(SettingLocationEndOne locEnd)
            : this(locEnd.Values, locEnd.mbUseStaticList)
        {
            SetSelected(locEnd.Value);
            Label = locEnd.Label;
        }
        public SettingLocationEndOne()
            : this(true)
        { }
        public SettingLocationEndOne(bool useStaticList)
            : this((string[])null, useStaticList)
        { }
        public SettingLocationEndOne(string[] initVals)
            : this(initVals, false)
        { }
		public SettingLocationEndOne(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
		{
            MaxLength = MaxLengthDefault;
            MinSelectedValue = 0;
            ShowOnBlank = string.Empty;
            AllowBlank = false;
            mbUseStaticList = useStaticList;
            msDefaultValue = Localizer.GetString("Loc1");
            int t_iDefault = 0;
            // Only the first static-mode instance, or one whose own list is null, creates the
            // list; later static-mode instances keep the shared contents, edits included.
            if (List == null)
            {
                List = new ArrayList();
                mStaticSettingState = new Dictionary<string,SettingState>();
            }

            if (initVals != null)
            {
                SetValues(initVals, SettingState.StaticListItem);
            }

            // Seeds Loc1 to Loc4 when nothing was supplied or already shared.
            if (List.Count <= 0)
            {
                SetListToDefault();
            }

			// Selects the first entry; an empty list would give -1.
			if (List.Count <= t_iDefault)
				t_iDefault = List.Count - 1;
			SelectedIndex = t_iDefault;

            mAboutToChangeStaticList += new EventHandler(SettingLocationEndOne_mAboutToChangeStaticList);
            mAfterChangeStaticList += new EventHandler(SettingLocationEndOne_mAfterChangeStaticList);
		}
        #endregion // Construction

        #region Properties

        protected override Dictionary<string, SettingState> SettingStateCollection
        {
            get
            {
                // In static mode, states come from the same static storage as the shared list.
                return mbUseStaticList ? mStaticSettingState : base.SettingStateCollection;
            }
            set
            {
                if (mbUseStaticList)
                    mStaticSettingState = value;
                else
                    base.SettingStateCollection = value;
            }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Replaces every entry, user-added ones too, with Loc1 to Loc4; in static mode this resets
        /// the list for all instances.
        /// </summary>
        public override void SetListToDefault()
        {
            if (List.Count != 0)
            {
                List.Clear();
            }

            Add(Localizer.GetString("Loc1"), SettingState.StaticListItem);
            Add(Localizer.GetString("Loc2"), SettingState.StaticListItem);
            Add(Localizer.GetString("Loc3"), SettingState.StaticListItem);
            Add(Localizer.GetString("Loc4"), SettingState.StaticListItem);
        }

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
		/// Events fire only when mSort is set. Example: instance B shows "Dock" at index 2, and A
		/// adds a name that sorts before it; B's handler finds "Dock" now at index 3 and selects
		/// it.
		/// </summary>
		public override int Add(string sSetting, SettingState state)
		{
            mKeepIndex = false;
            if (mAboutToChangeStaticList != null && mSort)
                mAboutToChangeStaticList(this, EventArgs.Empty);
			int retVal = base.Add(sSetting, state);
            if (mAfterChangeStaticList != null && mSort)
                mAfterChangeStaticList(this, EventArgs.Empty);
            mKeepIndex = true;
            return retVal;
		}

		public override bool RemoveAt(int nIndex)
        {
            mKeepIndex = false;
            if (mAboutToChangeStaticList != null && mSort)
                mAboutToChangeStaticList(this, EventArgs.Empty);
            bool retVal = base.RemoveAt(nIndex);
            if (mAfterChangeStaticList != null && mSort)
                mAfterChangeStaticList(this, EventArgs.Empty);
            mKeepIndex = true;
            return retVal;
		}

        private void SettingLocationEndOne_mAfterChangeStaticList(object sender, EventArgs e)
        {
            if (!mKeepIndex)
                return;
            if (mStoredValue != Value)
            {
                bool tmpEnabled = mSettingChangedEventEnabled;
                mSettingChangedEventEnabled = false;
                int iIndex = 0;
                // Reselects the stored text, or index 0 if it is gone, with setting-changed
                // notifications switched off during the restore and their earlier state put back
                // afterwards.
                SelectedIndex = (iIndex = InList(mStoredValue)) < 0 ? 0 : iIndex;
                mSettingChangedEventEnabled = tmpEnabled;
            }
            mStoredValue = string.Empty;
        }

        private void SettingLocationEndOne_mAboutToChangeStaticList(object sender, EventArgs e)
        {
            if (!mKeepIndex)
                return;
            mStoredValue = Value;
        }

		/// <summary>
		/// Overridden in SettingLocationEndTwo with its own key.
		/// </summary>
		protected override void SetLabels()
		{
			Label = Localizer.GetString("strEnd_1");
		}

        #endregion // Methods
	}
    #endregion // SettingLocationEndOne Declaration
}
