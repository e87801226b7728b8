/*
 * Holds a list of strings with one current index and a separate set of selected indexes, so one
 * setting can act as a single or a multiple choice. Instances built with the static-list flag all
 * read and write one list held in the static field. The others keep their own list in the base
 * class, and the List override routes every access to the right one. Select, Deselect and
 * SetSelected keep mSelectedIndexes in step with the base SelectedIndex. SelectedNames turns that
 * index set back into names and falls back to the default value. RemoveByValue and CopyTo keep the
 * set consistent when the list changes or a setting is duplicated.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Jalvinor.CF.Settings
{
    public class SettingString : StringSettingBase
    {

        #region From Settings 

        /// <summary>
        /// Shared by every instance built with useStaticList true. It stays null until the first
        /// such instance creates it, and later instances reuse whatever it holds.
        /// </summary>
        private static ArrayList mStaticList;

        public SettingString()
            : this(false)
        {
        }

        public SettingString(bool useStaticList)
            : this(null, useStaticList)
        {
        }

        public SettingString(string[] initVals)
            : this(initVals, false)
        {
        }

        /// <summary>
        /// Indexes into List chosen for multiple selection, kept in the order they were added and
        /// without duplicates. It is separate from the base SelectedIndex, which tracks the last
        /// index chosen.
        /// </summary>
        private List<int> mSelectedIndexes = new List<int>();
        /// <summary>
        /// The base receives the inverse of useStaticList. The list is only built here while List
        /// is still null, so a later static-list instance keeps the shared contents rather than
        /// rebuilding them from its initVals. An empty list always gets the default name, so index
        /// 0 is valid when it is selected.
        /// </summary>
        public SettingString(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {
            MaxLength = MaxLengthDefault;
            ShowOnBlank = string.Empty;
            AllowBlank = false;
            msDefaultValue = Localizer.GetString("strNone");
            // Must be set before List is first read, because the List property reads this flag to
            // decide which list to use.
            mbUseStaticList = useStaticList;
            if (List == null)
            {
                List = (initVals == null) ? new ArrayList() : new ArrayList(initVals);
            }
            if (List.Count <= 0)
            {
                List.Add(msDefaultValue);
            }
            if (List.Count > 0)
                SelectedIndex = 0;
        }

        /// <summary>
        /// Every read and write of the list goes through here. The flag set in the constructor
        /// decides whether changes are seen by all static-list instances or only by this one.
        /// </summary>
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

        public List<int> SelectedIndexes { get { return mSelectedIndexes; } }
        /// <summary>
        /// Also true when nothing valid is selected, because SelectedNames then falls back to the
        /// default name.
        /// </summary>
        public bool IsDefaultSelected { get { return SelectedNames().Contains(DefaultValue); } }

        protected override void SetLabels()
        {
            Label = string.Empty;
        }
        public void Select(string selName)
        {
            Select(selName, false);
        }
        public void Select(string selName, bool clearPrevious)
        {
            Select(List.IndexOf(selName), clearPrevious);
        }
        public void Select(int selIdx)
        {
            Select(selIdx, false);
        }
        /// <summary>
        /// clearPrevious empties the set before the range check, so an invalid index with
        /// clearPrevious true leaves nothing selected. A name not in the list arrives here as -1
        /// from IndexOf and is rejected. A repeated index is not added twice, but it still becomes
        /// the current SelectedIndex.
        /// </summary>
        public void Select(int selIdx, bool clearPrevious)
        {
            if (clearPrevious)
                mSelectedIndexes.Clear();
            if (selIdx >= List.Count || selIdx < 0)
                return;
            if (!mSelectedIndexes.Contains(selIdx))
                mSelectedIndexes.Add(selIdx);
            SelectedIndex = selIdx;
        }
        /// <summary>
        /// Selects every index except the one InList gives for the default value, so the default is
        /// never part of a select-all. SelectedIndex is left unchanged.
        /// </summary>
        public void SelectAll()
        {
            mSelectedIndexes.Clear();
            int nDefault = InList(DefaultValue);
            for (int i = 0; i < this.Count; i++)
            {
                if (i != nDefault)
                    mSelectedIndexes.Add(i);
            }
        }
        public void Deselect(string selName)
        {
            Deselect(List.IndexOf(selName));
        }
        /// <summary>
        /// Removing an index that is not selected does nothing, and that includes -1 for an unknown
        /// name.
        /// </summary>
        public void Deselect(int selIdx)
        {
            if (mSelectedIndexes.Contains(selIdx))
                mSelectedIndexes.Remove(selIdx);
        }
        /// <summary>
        /// SetDefault clears the set again and then resets the current value through the base.
        /// </summary>
        public void DeselectAll()
        {
            mSelectedIndexes.Clear();
            SetDefault();
        }
        /// <summary>
        /// Skips indexes now outside the list, empty names and repeated names. The default name is
        /// kept only when at most one index is selected, so it never mixes with real choices, and
        /// an empty result becomes just the default. Example: list [None, A, B] with default None
        /// and indexes {0, 2} gives [B], while no indexes give [None].
        /// </summary>
        public List<string> SelectedNames()
        {
            int numSelected = mSelectedIndexes.Count;
            List<string> selNames = new List<string>(numSelected);
            for (int i = 0; i < numSelected; i++)
            {
                int nIdx = mSelectedIndexes[i];
                if (nIdx >= 0 && nIdx < List.Count)
                {
                    string strName = List[nIdx] as string;
                    if (strName.Length > 0 && !selNames.Contains(strName))
                    {
                        if ((strName != DefaultValue) || (numSelected <= 1))
                            selNames.Add(strName);
                    }
                }
            }
            if (selNames.Count <= 0)
                selNames.Add(DefaultValue);
            return selNames;
        }

        /// <summary>
        /// With a static list the destination simply shares that same list; otherwise it gets its
        /// own copy of the entries. The selected indexes go into a new list, so later selections on
        /// either object do not affect the other.
        /// </summary>
        public void CopyTo(SettingString dest)
        {
            dest.mbUseStaticList = mbUseStaticList;
            if (!mbUseStaticList)
                dest.List = new ArrayList(List);
            dest.mnIndex = mnIndex;
            dest.msDefaultValue = msDefaultValue;
            dest.mWrapMode = mWrapMode;
            dest.AllowBlank = AllowBlank;
            dest.mbAllowDuplicates = mbAllowDuplicates;
            dest.Editable = Editable;
            dest.Label = Label;
            dest.MaxLength = MaxLength;
            dest.mMaxValues = mMaxValues;
            dest.mSelectedIndexes = new List<int>(mSelectedIndexes);
        }
        /// <summary>
        /// Picks the value to select after removal: the alphabetical neighbour of value among the
        /// non-default names, which is the next one, or the previous one when value is last.
        /// Example: names None, A, B, C with C removed sort to [A, B, C], index 2 has no successor,
        /// so B is chosen. When value is the only non-default name, nextNode stays the default.
        /// </summary>
        public override void RemoveByValue(string value)
        {
            string nextNode = DefaultValue;
            if (Count > 1)
            {
                List<string> lsTemp = new List<string>(this.Values);
                lsTemp.Remove(DefaultValue);
                lsTemp.Sort();
                int nIDtoDelete = lsTemp.IndexOf(value);
                if (nIDtoDelete + 1 < lsTemp.Count)
                    nIDtoDelete++;
                else
                    nIDtoDelete--;
                if (nIDtoDelete >= 0 && nIDtoDelete < lsTemp.Count)
                    nextNode = lsTemp[nIDtoDelete];
            }
            // The remaining selected names are read before RemoveAt, because removal shifts the
            // later indexes. They are mapped back to their new indexes by name afterwards.
            int idx = InList(value);
            bool bSetToDefault = (idx == -1);
            Deselect(value);
            List<string> theList = SelectedNames();
            // Falls back to the default when value was not in the list, when the default is the
            // effective selection, or when no neighbour was found.
            if ((theList.Count == 0) || IsDefaultSelected || (nextNode == DefaultValue))
                bSetToDefault = true;
            RemoveAt(idx);
            if (bSetToDefault)
            {
                SetDefault();
            }
            else
            {
                SelectedIndex = InList(nextNode);
                mSelectedIndexes.Clear();
                for (int i = 0; i < theList.Count; i++)
                {
                    int nIdx = InList(theList[i]);
                    if (nIdx > -1)
                        mSelectedIndexes.Add(nIdx);
                }
            }
        }

        /// <summary>
        /// Clearing first stops the multiple selection from naming entries that the reset value no
        /// longer reflects.
        /// </summary>
        public override string SetDefault()
        {
            mSelectedIndexes.Clear();
            return base.SetDefault();
        }
        /// <summary>
        /// Adds the newly set index to the multiple selection. A -1 result from the base is
        /// returned without touching the set.
        /// </summary>
        public override int SetSelected(string newItem)
        {
            int newIndex = base.SetSelected(newItem);
            if (newIndex == -1)
                return newIndex;
            // If the default is being set
            // or is currently selected because nothing, or an option outside the
            // multiple list is selected, then
            // clear the list of selected indexes.
            if ((newItem == DefaultValue) || IsDefaultSelected)
                mSelectedIndexes.Clear();
            if (!mSelectedIndexes.Contains(newIndex))
                mSelectedIndexes.Add(newIndex);
            return newIndex;
        }
        #endregion
    }
}
