/*
 * Selects one entry from an indexed list that a subclass supplies through Count and GetValue. The
 * current position lives in mnIndex. SelectedIndex, Inc and Dec move it only after Validate passes
 * and raise SettingChanged when it moves. WrapMode decides what happens when stepping past either
 * end.
 */
using System;
using System.Text;

namespace Jalvinor.CF.Settings
{
    public abstract class IndexedSettingBase : SettingBase
    {
        protected int mnIndex;
        protected WrapModes mWrapMode;

        #region Abstracts
        public abstract int Count { get;}
        protected abstract string GetValue(int index);
        #endregion Abstracts

        public IndexedSettingBase()
            : this(WrapModes.WrapNoBeep) { }

        public IndexedSettingBase(WrapModes wrapMode)
        {
            mWrapMode = wrapMode;
        }
        #region Properties/Methods
        public WrapModes WrapMode 
        {
            get
            {
                return mWrapMode;
            }
            set
            {
                mWrapMode = value;
            }
        }
        public override string Value
        {
            get
            {
                // Out-of-range positions are handled here rather than in the setter. A negative
                // index or an empty list gives an empty string, and a stale index past the end is
                // clamped without raising SettingChanged: for example, Count 3 and mnIndex 5
                // become 2.
                if (mnIndex < 0 || Count == 0) { return string.Empty; }
                if (mnIndex >= Count) { mnIndex = Count - 1; }
                return GetValue(mnIndex);
            }
        }

        public virtual string[] Values
        {
            get
            {
                string[] vals = new string[Count];
                for (int n = 0; n < Count; n++) { vals[n] = GetValue(n); }
                return vals;
            }
        }

        public virtual string[] SaveValues
        {
            get
            {
                return Values;
            }
        }

        public virtual int SelectedIndex
        {
            get
            {
                return mnIndex;
            }
            set
            {
                // Throws for any value outside 0 to Count-1; an unchanged value or a veto from
                // Validating leaves the index as it is and raises no event.
                if (value < 0 || value >= Count)
                {
                    string expnMsg = string.Format(Localizer.GetString("IndexBetweenZero_and"), Count - 1);
                    throw new ArgumentException(expnMsg);
                }
                if (mnIndex != value && Validate())
                {
                    mnIndex = value;
                    OnSettingChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Unlike Value, this reads SelectedIndex without clamping it or checking for an empty
        /// list.
        /// </summary>
        public virtual string DisplayValue
        {
            get
            {
                return GetValue(SelectedIndex);
            }
        }

        #endregion Properties/Methods
        #region SettingsBase Implementation

        public override bool Dec()
        {
            // A vetoed validation returns false without moving.
            if (!Validate()) { return false; }
            if (mnIndex > 0)
            {
                mnIndex--;
                OnSettingChanged(this, new EventArgs());
                return true;
            }
            // From here on the index is at the start: both wrap modes jump to the last entry,
            // NoWrap stays at 0, and the result is true only in WrapNoBeep mode.
            bool beep = mWrapMode == WrapModes.WrapNoBeep;
            int prevIndex = mnIndex;
            switch (mWrapMode)
            {
                case WrapModes.WrapNoBeep:
                case WrapModes.WrapWithBeep:
                    mnIndex = Count - 1;
                    break;
                case WrapModes.NoWrap:
                default:
                    mnIndex = 0;
                    break;
            }
            // With a single entry the wrap lands on the same index, so no change event is raised.
            if (prevIndex != mnIndex) { OnSettingChanged(this, new EventArgs()); }
            return beep;
        }

        public override bool Inc()
        {
 	        if (!Validate()) { return false; }
             if (mnIndex < Count - 1)
            {
                mnIndex++;
                OnSettingChanged(this, new EventArgs());
                return true;
            }
            // At the end, both wrap modes jump back to 0 and NoWrap holds at Count-1; for example,
            // Count 3, index 2 and WrapWithBeep give index 0, one change event and a false result.
            bool beep = mWrapMode == WrapModes.WrapNoBeep;
            int prevIndex = mnIndex;
            switch (mWrapMode)
            {
                case WrapModes.WrapNoBeep:
                case WrapModes.WrapWithBeep:
                    mnIndex = 0;
                    break;
                case WrapModes.NoWrap:
                default:
                    mnIndex = Count - 1;
                    break;
            }
            if (prevIndex != mnIndex) { OnSettingChanged(this, new EventArgs()); }
            return beep;
        }

        #endregion
    }
}
