/*
 * Keeps an editable list of strings in an ArrayList and selects one of them. A dictionary tags
 * each entry as StaticListItem or NonStaticItem. Static entries form the saved list: SaveValues
 * returns only them, and SetValues rebuilds the list with every entry static. SetSelected and
 * AddNonStaticItems add non-static entries on the fly, and the next AddNonStaticItems call drops
 * them again unless one is the current selection. Blank handling, length and count limits,
 * duplicate checks and optional alphabetical sorting are applied as entries are added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Jalvinor.CF.Settings
{
    public abstract class StringSettingBase : IndexedSettingBase
    {
        public const string DefaultBlankDisplay = "--";
        public const int MaxLengthDefault = 24;
        private ArrayList mList;
        protected bool mbEditable = true;
        protected bool mbAllowBlank;
        protected bool mbAllowDuplicates;
        protected bool mbUseStaticList;
        private string msShowOnBlank = string.Empty;
        private StringTypes meStringType;
        protected int mMaxValues = 99;
        protected int mnMaxLength;
        protected string msDefaultValue = string.Empty;
        protected int mnMinSelectedValue = 1;		
        protected bool mSort;
        /// <summary>
        /// Keyed by entry text, so two equal strings in List share one state.
        /// </summary>
        protected Dictionary<string, SettingState> mSettingState;

        public StringSettingBase(StringTypes eStringType)
            : this(eStringType, null)
        {
        }

		public StringSettingBase(StringTypes eStringType, string[] initVals)
            : this(eStringType, initVals, true) { }
        public StringSettingBase(StringTypes eStringType, string[] initVals, bool createList)
        {

            SetLabels();
            mnMaxLength = 0;
            meStringType = eStringType;
            // When createList is false List stays unset for the subclass to supply; mSettingState
            // below is assigned to the field directly, bypassing any overridden
            // SettingStateCollection.
            if (createList)
            {
                List = initVals == null ? new ArrayList() : new ArrayList(initVals);
                // mnIndex already starts at 0, so the setter short-circuits: it neither validates
                // nor raises an event.
                if (List.Count > 0) { SelectedIndex = 0; }
            }
            mSort = false;
            mSettingState = new Dictionary<string, SettingState>();
        }


 		#region Properties
		public string DefaultValue
        {
            get
            {
                return msDefaultValue;
            }
        }

        public int MaxValues
        {
            get
            {
                return mMaxValues;
            }
        }

        public int MaxLength 
        {
            get
            {
                return mnMaxLength;
            }
            set
            {
                if (value < 0) { throw new ArgumentException(Localizer.GetString("MaxLengthZero.")); }
                mnMaxLength = value;
            }
        }

        public bool Editable
        {
            get
            {
                return mbEditable;
            }
            set
            {
                mbEditable = value;
            }
        }

        public virtual int MinSelectedValue
        {
            get
            {
                return mnMinSelectedValue;
            }
            set
            {
                mnMinSelectedValue = value;
            }
        }

        public bool AllowBlank 
        {
            get
            {
                return mbAllowBlank;
            }
            set
            {
                mbAllowBlank = value;
            }
        }

        public bool AllowDuplicates
        {
            get
            {
                return mbAllowDuplicates;
            }
        }		

        protected virtual ArrayList List
        {
            get
            {
                return mList;
            }
            set
            {
                mList = value;
            }
        }

        protected virtual Dictionary<string, SettingState> SettingStateCollection
        {
            get
            {
                return mSettingState;
            }
            set
            {
                mSettingState = value;
            }
        }

        public StringTypes StringType
        {
            get
            {
                return meStringType;
            }
            set
            {
                meStringType = value;
            }
        }

        public string ShowOnBlank 
        {
            get
            {
                return msShowOnBlank;
            }
            set
            {
                msShowOnBlank = value;
            }
        }		
        
        public bool SortList
        {
            get
            {
                return mSort;
            }
            set
            {
                mSort = value;
                // Turning sorting on sorts the list at once, while SelectedIndex keeps its number
                // and may now point at a different entry.
                if (mSort && List != null)
                    List.Sort(AlphabeticalComparer.GetComparer());
            }
        }

        public virtual bool CanEditSelected
        {
            get
            {
                return mbEditable && (AllowBlank || Value != ShowOnBlank);
            }
        }
		#endregion Properties

        #region StringSettingBase Members

        public override int Count
        {
            get
            {
                return List.Count;
            }
        }

        /// <summary>
        /// This is the value of whatever setting is currently set.
        /// </summary>
        public virtual string RawValue
        {
            get
            {
                // Returns the raw entry without GetValue's blank substitution, falling back to
                // ShowOnBlank only when the index is out of range.
                return SelectedIndex >= 0 && SelectedIndex < Count ? List[SelectedIndex] as string : ShowOnBlank;
            }
            set
            {
                // A vetoed validation returns silently. In shared-list mode the text is selected,
                // and added if new, instead of overwriting an entry that other instances also see.
                if (!Validate()) { return; }
                if (!AllowBlank && value.Length == 0) { throw new ArgumentException("Blank " + Label + " not allowed."); }
                if (mbUseStaticList)
                    SetSelected(value);
                else
                {
                    List[SelectedIndex] = value;
                    SettingStateCollection[value] = SettingState.StaticListItem;
                }
            }
        }

        public override string[] SaveValues
        {
            get
            {
                List<string> ToSave = new List<string>();
                for (int n = 0; n < List.Count; n++)
                {
                    string item = List[n] as string;
                    // Only entries tagged StaticListItem are saved; for example, A tagged static
                    // and B tagged non-static give just A.
                    if (item != null && SettingStateCollection.ContainsKey(item) &&
                        SettingStateCollection[item] == SettingState.StaticListItem)
                    {
                        ToSave.Add(item);
                    }
                }
                return ToSave.ToArray();
            }
        }

        protected override string GetValue(int index)
        {
            // Precedence is (entry non-empty) or AllowBlank: with blanks disallowed, an empty or
            // null entry shows ShowOnBlank instead.
            return Count > 0 && (List[index] != null && (List[index] as string).Length > 0 || AllowBlank)
                ? List[index] as string
                : ShowOnBlank;
        }

		/// <summary>
		/// Rebuilds the non-static part of the list from nonStaticItems, keeping the current
		/// selection where possible.
		/// </summary>
		public virtual void AddNonStaticItems(string currentPath, string[] nonStaticItems, bool bConvert) 
		{
			List<string> removeList = new List<string>();

            string origValue = string.Empty;
            if (List.Count > 0 && SelectedIndex >= 0 && SelectedIndex < List.Count)
                origValue = List[SelectedIndex] as string;

			// Keys are only collected here and removed after the loop, because removing from a
			// Dictionary while enumerating its Keys throws; List entries can be removed directly.
			foreach (string item in SettingStateCollection.Keys)
			{
				if (!List.Contains(item))
					removeList.Add(item);
				else if (SettingStateCollection[item] == SettingState.NonStaticItem &&
                    item != DefaultBlankDisplay)
				{
                    // With bConvert true the selected non-static entry survives, so a selected B
                    // stays while the other non-static entries go. With bConvert false it is
                    // removed too, and the selection is not restored below.
                    if (item != origValue || !bConvert)
                    {
                        removeList.Add(item);
                        List.Remove(item);
                    }
				}
			}

            foreach (string item in removeList) { SettingStateCollection.Remove(item); }

			if (nonStaticItems != null)
				for (int n = 0; n < nonStaticItems.Length; n++)
				{
					if(!SettingStateCollection.ContainsKey(nonStaticItems[n]))
					{
						SettingStateCollection.Add(nonStaticItems[n], SettingState.NonStaticItem);
						List.Add(nonStaticItems[n]);
					}
				}
            if (SortList)
                List.Sort(AlphabeticalComparer.GetComparer());

            if (origValue != string.Empty)
            {
                int index = List.IndexOf(origValue);
                if (index >= 0)
                {
                    // Reselects the original text at its new position with the change event muted,
                    // because the selected value itself has not changed.
                    SettingChangedEventEnabled = false;
                    SelectedIndex = index;
                    SettingChangedEventEnabled = true;
                }
            }		
		}

        /// <summary>
        /// Checks the state dictionary, not the list, so entries placed in List without being
        /// tagged are not found.
        /// </summary>
        public virtual bool IsExisting(string setting)
        {
            return SettingStateCollection.ContainsKey(setting);
        }

        /// <summary>
        /// Clears and sets value to Values 
        /// </summary>
        /// <param name="Values">Values to set list to</param>
        public virtual void SetValues(string[] Values)
        {
            SetValues(Values, SettingState.StaticListItem);
        }
        public virtual void SetValues(string[] Values, SettingState state)
        {
            List.Clear();
            // The placeholder goes first, so after SetValues index 0 is the blank marker and real
            // values start at 1.
            if (!AllowBlank && ShowOnBlank.Length > 0)
                List.Add(ShowOnBlank);
            // Values are copied unfiltered, blanks included, only when there is no length limit
            // and duplicates are allowed.
            if (MaxLength <= 0 && AllowDuplicates == true)
                List.AddRange(Values);
            else
            {
                for (int n = 0, nLen = Values.Length; n < nLen; n++)
                {
                    string val = Values[n];
                    if(!AllowBlank && val == string.Empty) { continue; }
                    // The duplicate check runs against what has been added so far, the placeholder
                    // included.
                    if (!AllowDuplicates && InList(val) >= 0) { continue; }
                    if (MaxLength > 0 && val.Length > MaxLength) { continue; }
                    List.Add(val);
                }
            }
            if (SortList)
                List.Sort(AlphabeticalComparer.GetComparer());
            // The dictionary is rebuilt from the final list, with every entry, the placeholder
            // included, tagged StaticListItem.
            SettingStateCollection.Clear();
            for (int n = 0; n < List.Count; n++)
            {
                if (List[n] as string != null)
                    SettingStateCollection[List[n] as string] = SettingState.StaticListItem;
            }
            OnSettingChanged(this, EventArgs.Empty);
        }

        public virtual int Add(string sSetting, SettingState state)
        {
            string expnMsg = string.Empty;
            // Throws for a blank when blanks are disallowed, for text longer than a positive
            // MaxLength, or when one more entry would exceed MaxValues, where 0 means no cap; for
            // example, Count 99 with MaxValues 99 throws.
            if (!AllowBlank && sSetting.Length == 0)
                expnMsg = string.Format(
                    Localizer.GetString("BlankItemNotAllowed"), Label);
            else if (MaxLength > 0 && sSetting.Length > MaxLength)
                expnMsg = string.Format(
                    Localizer.GetString("MustBeLessThanChars"), Label, MaxLength);
            else if (Count + 1 > MaxValues && MaxValues != 0)
                expnMsg = string.Format(
                    Localizer.GetString("AddingBeyondMaxPleaseDelete"),
                    Label, sSetting, MaxValues);
            if (expnMsg != string.Empty)
                throw new ArgumentException(expnMsg);
            int nIndex = List.Add(sSetting);
            // New text gets the given state; a non-static entry added again as static is promoted,
            // but a static one is never demoted.
            if (!SettingStateCollection.ContainsKey(sSetting))
                SettingStateCollection.Add(sSetting, state);
            else if (SettingStateCollection[sSetting] == SettingState.NonStaticItem &&
                state == SettingState.StaticListItem)
                SettingStateCollection[sSetting] = state;
            if (SortList)
                List.Sort(AlphabeticalComparer.GetComparer());
            // This is the append position; with SortList on the entry may have moved, which is why
            // SetSelected looks it up again with InList.
            return nIndex;
        }

        public virtual int Add(string sSetting)
        {
            return Add(sSetting, SettingState.StaticListItem);
        }

        /// <summary>
        /// Clears and sets value to default
        /// </summary>
		public virtual void Clear()
        {
            // Leaves only DefaultBlankDisplay; the state dictionary and SelectedIndex are left as
            // they were, and no change event is raised.
            if (!Validate()) { return; }
            List.Clear();
            List.Add(DefaultBlankDisplay);
        }

		public virtual void SetListToDefault()
		{
			List.Clear();
		}

		public virtual bool RemoveAt(int nIndex)
		{
            if (!Validate() || nIndex < 0 || nIndex >= List.Count) { return false; }
			List.RemoveAt(nIndex);
            // Keeps the selection inside the list: for example, removing index 2 of three entries
            // while it is selected moves the selection to 1.
            if (nIndex < SelectedIndex)
                SelectedIndex = SelectedIndex - 1;
            else if (SelectedIndex >= List.Count)
                SelectedIndex = nIndex == 0 ? 0 : nIndex - 1;
            OnSettingChanged(this, new EventArgs());
            return true;
		}

		public virtual void RemoveByValue(string value)
		{
			string oldValue = this.Value;
			bool bResetValue = (this.Value == value);
			if(RemoveAt(InList(value)))
				if (bResetValue)
					SetDefault();
            // Ends on the old value's new position, or on index 0 when the old value was the one
            // removed, overriding the selection SetDefault made.
            int i = InList(oldValue);
            SelectedIndex = i < 0 ? 0 : i;
		}

		public virtual int SetSelected(string newItem) 
		{
            if (!Validate()) { return -1; }
			// When blanks are disallowed, a blank request maps to the placeholder, so an empty
			// string selects the placeholder instead of adding an entry.
			if((newItem == null || newItem.Length <= 0) && !AllowBlank)
				if(ShowOnBlank.Length > 0)
					newItem = ShowOnBlank;
			for(int n = 0; n < Count; n++)
			{
				if ((string)List[n] == newItem)
				{
					SelectedIndex = n; 
					return n;
				}
			}
			// Unknown text is added as a NonStaticItem and then found again by text, because
			// sorting may have moved it.
			if(newItem != null && (newItem != string.Empty || AllowBlank))
			{
				Add(newItem, SettingState.NonStaticItem);
				SelectedIndex = InList(newItem);
				return SelectedIndex;
			}
			// Nothing could be selected: the selection is left unchanged, and 0 or -1 reports
			// whether the list has entries.
			return Count > 0 ? 0 : -1;
			
		}

        public int InList(string val)
        {
            int listValue = -1;
            for (int n = List.Count, i = 0; i < n; i++)
            {
                if (List[i] != null && List[i].ToString() == val)
                {
                    listValue = i;
                    break;
                }
            }
            return listValue;
        }

        public virtual string SetDefault()
        {
            // Adds the default text as a non-static entry if it is not yet in the list.
            SetSelected(msDefaultValue);
			return this.Value;
        }

		/// <summary>
		/// This will set the default value then select it.
		/// </summary>
		/// <returns>The resulting Value</returns>
		public virtual string SetDefault(string defaultValue)
		{
			msDefaultValue = defaultValue;
			return SetDefault();
		}


        #endregion
    }
}
