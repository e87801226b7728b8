/*
 * Holds a fixed array of candidate values and an index into it, so a setting is chosen by position
 * and stepped with Inc and Dec. Every constructor leads to the six-argument one, which stores the
 * array, sets the index to 0 and records the wrap mode on top of the SettingBase fields. Reads go
 * through the index: Value, DisplayValue and Values turn entries into text with GetValue, which
 * for Distance entries uses the static ToString formatter. Index changes go through SelectedIndex,
 * Inc or Dec, which consult Validate first and raise OnSettingChanged only when the index actually
 * moves. The three-parameter subclass adds a helper object initialized from the runtime type of
 * the first value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// <para> This class is a structure for class that have an index into a list of settings which 
    ///        creates a list of settings. This class is based on List of a specific type
    ///        that is based on a base-type which is present all the time.</para>
    /// </summary>
    /// <typeparam name="LIST_TYPE">    type of list in the setting         </typeparam>
    /// <typeparam name="BASE_TYPE">    type of base value in the setting   </typeparam>
    public class IndexedSettingBase<LIST_TYPE, BASE_TYPE> : SettingBase<BASE_TYPE>
    {
        /// <summary> index of the selected item in the list.</summary>
        protected int mnIndex;
        /// <summary> all possible values of the setting.</summary>
        protected LIST_TYPE[] mValues;
        private bool mIsAvgTime;

        #region Constructors
        /// <summary>
        /// <para> initialize the child setting with newValues.</para>
        /// <para> set the Help, Label, and HelpTitle to ""</para>
        /// </summary>
        /// <param name="newValues"> at least one item(at index 0) </param>
        public IndexedSettingBase(LIST_TYPE[] newValues)
            : this(newValues, "")
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para>
        /// <para> set the Help, and HelpTitle to "" </para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        public IndexedSettingBase(LIST_TYPE[] newValues, string label)
            : this(newValues, label, string.Empty, string.Empty)
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para>
        /// <para> set the Help, and HelpTitle to "" </para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        /// <param name="wrapMode">Start over once at end, don't wrap</param>
        public IndexedSettingBase(LIST_TYPE[] newValues, string label, WrapModes wrapMode)
            : this(default(BASE_TYPE), newValues, label, string.Empty, string.Empty, wrapMode)
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para> 
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        /// <param name="help"></param>
        /// <param name="helpTitle"></param>
        public IndexedSettingBase(LIST_TYPE[] newValues, string label, string help, string helpTitle)
            : this(default(BASE_TYPE), newValues, label, help, helpTitle)
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para> 
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        /// <param name="help"></param>
        /// <param name="helpTitle"></param>
        /// <param name="wrapMode"></param>
        public IndexedSettingBase(LIST_TYPE[] newValues, string label, string help, string helpTitle, WrapModes wrapMode)
            : this(default(BASE_TYPE), newValues, label, help, helpTitle, wrapMode)
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para> 
        /// <para> set the Help and HelpTitle to ""</para> 
        /// </summary>
        /// <param name="initBaseVal"></param>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        /// <param name="wrapMode"></param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label, WrapModes wrapMode)
            : this(initBaseVal, newValues, label, string.Empty, string.Empty, wrapMode)
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues. </para>
        /// <para> set the Label, wrapmode to Wrap_No_Beep, the Help and HelpTitle to "" </para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues)
            : this(initBaseVal, newValues, string.Empty)
        { }
        /// <summary>
        /// <para> initialize the child setting by matching initVal with a value in the list of newValues. </para>
        /// <para> set the Help and HelpTitle to "" </para>
        /// </summary>
        /// <param name="initVal">non-null to match with a val in the list</param>
        /// <param name="newValues">Must be at least one item.</param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, LIST_TYPE initVal, string label, WrapModes wrapMode)
            : this(initBaseVal, newValues, label, string.Empty, string.Empty, wrapMode)
        {
            // The chained constructor has already set the index to 0; assigning through RawValue
            // moves it to the entry whose ToString text matches initVal, and leaves it at 0 when
            // nothing matches.
            this.RawValue = initVal;
        }
        /// <summary>
        /// <para> initialize the child setting with newValues. </para>
        /// <para> set the wrapmode to Wrap_No_Beep, the Help and HelpTitle to "" </para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label)
            : this(initBaseVal, newValues, label, string.Empty, string.Empty)
        { }
        /// <summary>
        /// <para> initialize wrapmode to WrapNoBeep</para> 
        /// </summary>
        /// <param name="initBaseVal"></param>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        /// <param name="help"></param>
        /// <param name="helpTitle"></param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label
            , string help, string helpTitle)
            : this(initBaseVal, newValues, label, help, helpTitle, WrapModes.WrapNoBeep)
        { }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="initBaseVal">the base value of the setting</param>
        /// <param name="newValues">a list of "list-type" item for the setting to select</param>
        /// <param name="label">a string for setting label</param>
        /// <param name="help">a string for help on this setting</param>
        /// <param name="helpTitle">the title of the help</param>
        /// <param name="wrapMode">behavior when the setting passes either end of the list</param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label
            , string help, string helpTitle, WrapModes wrapMode)
            : base(initBaseVal, label, help, helpTitle)
        {
            // The array is kept by reference, not copied, so later changes the caller makes to it
            // show through Count, Value and the indexers.
            mValues = newValues;
            // A null array gives index -1, while an empty array still gives 0; Value covers both
            // cases by returning an empty string when the index is negative or Count is zero.
            mnIndex = (mValues != null) ? 0 : -1;
            // Assigned after the base constructor, so it replaces the WrapNoBeep field
            // initializer.
            mWrapMode = wrapMode;
        }

        #endregion // constructors

        #region Public and protected interfaces

        /// <summary> If the individual setting item is pulse width</summary>
        public bool IsPulseWidth
        {
            // When set, GetValue converts each entry with Convert.ToInt32 and formats it with
            // Helper.ToStringPulseWidth instead of the generic static ToString.
            get { return mIsPulseWidth; }
            set { mIsPulseWidth = value; }
        } bool mIsPulseWidth = false;

        /// <summary> Behavior when the setting "wraps": via Inc(), setting passed the last item</summary>
        public WrapModes WrapMode
        {
            get { return mWrapMode; }
            set { mWrapMode = value; }
        } WrapModes mWrapMode = WrapModes.WrapNoBeep;

        /// <summary> all possibles non-display value; can be null for no such values.</summary>
        public LIST_TYPE[] RawValues { get { return mValues; } set { mValues = value; } }

        /// <summary>
        /// The setting at the specified index; no validation.
        /// </summary>
        /// <param name="idx">index of the non-display value to get</param>
        /// <returns>value at specified index, default if invalid.</returns>
        public virtual LIST_TYPE GetRawValue(int idx)
        { return GetRawValue(idx, true); }
        /// <summary>
        /// The setting at the specified index; no validation.
        /// </summary>
        /// <param name="idx">index of the non-display value to get</param>
        /// <param name="ignoreSpecial">currently ignored</param>
        /// <returns>value at specified index, default if invalid.</returns>
        public virtual LIST_TYPE GetRawValue(int idx, bool ignoreSpecial)
        {
            // Out-of-range indexes, including -1, return default(LIST_TYPE) rather than throwing;
            // the ignoreSpecial flag has no effect in this implementation.
            if (idx < 0 || idx >= Count)
                return default(LIST_TYPE);
            return mValues[idx];
        }

        /// <summary> locate the position[0..n] on the list against the input. If not found, return -1</summary>
        /// <param name="value"> item to be searched for on this list. </param>
        /// <returns> -1: not found, 0..n: index into the list </returns>
        public int IndexOf(LIST_TYPE value)
        {
            // Linear search using the entries' own Equals, unlike the RawValue setter, which
            // compares ToString text; when the list holds duplicates the first match wins.
            for (int i = 0; i < mValues.Length; i++)
                if (mValues[i].Equals(value))
                    return i;
            return -1;
        }

        /// <summary>get a value by index without changing the SelectedIndex</summary>
        public virtual LIST_TYPE this[int idx] { get { return mValues[idx]; } }

        /// <summary>number of possible values</summary>
        public virtual int Count { get { return mValues.GetLength(0); } }

        /// <summary>The settings after validation typically.</summary>
        public override string Value
        {
            get
            {
                // An index past the end, which can occur after RawValues is replaced by a shorter
                // array, is clamped to the last entry and stored back, so reading Value can change
                // SelectedIndex without raising OnSettingChanged.
                if (mnIndex < 0 || Count == 0)
                    return string.Empty;
                if (mnIndex >= Count)
                    mnIndex = Count - 1;
                return GetValue(mnIndex);
            }
        }

        /// <summary>all the settings values as strings.</summary>
        public virtual string[] Values
        {
            get
            {
                // Builds a fresh array on each read and formats every entry through GetValue, so
                // an override of GetValue changes both Value and Values.
                string[] values = new string[this.Count];
                for (int i = 0; i < this.Count; i++)
                    values[i] = GetValue(i);
                return values;
            }
        }

        /// <summary>
        /// The index of the current setting on the current list.
        /// </summary>
        /// <exception cref="ArgumentException">index not valid in list</exception>       
        public virtual int SelectedIndex
        {
            get { return mnIndex; }
            set
            {
                // Out-of-range values throw an ArgumentException whose message is the localized
                // IndexBetweenZero_and text filled with the last valid index; with an empty list
                // every value throws.
                if (value < 0 || value >= this.Count)
                {
                    string strErr = string.Format(Localizer.GetString("IndexBetweenZero_and"), Count - 1);
                    throw new ArgumentException(strErr);
                }
                // Assigning the current index, or any index while Validate() returns false, is
                // silently ignored and raises no event; only a real change stores the index and
                // calls OnSettingChanged.
                if (value != mnIndex && Validate())
                {
                    mnIndex = value;
                    this.OnSettingChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The display string (at the selected index) for the setting.
        /// </summary>
        public virtual string DisplayValue { get { return GetValue(SelectedIndex); } }

        /// <summary>
        /// The actual (value) of the selected setting
        /// </summary>
        public virtual LIST_TYPE RawValue
        {
            get { return mValues[SelectedIndex]; }
            set
            {
                // Selects the first entry whose ToString text equals that of the given value and
                // goes through SelectedIndex, so the usual validation and change event apply; if
                // no entry matches, the selection stays as it was.
                for (int i = 0; i < this.Count; i++)
                    if (mValues[i].ToString() == value.ToString())
                    {
                        this.SelectedIndex = i;
                        return;
                    }
            }
        }
        /// <summary>Index of the last setting.</summary>
        public virtual int MaxIdx { get { return this.Count - 1; } }

        #endregion // protected interfaces

        #region Protected interfaces
        /// <summary>
        /// Format the setting value to display in the setting value box.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual string GetValue(int index)
        {
            // Pulse-width entries must be convertible by Convert.ToInt32; plain entries go to the
            // static ToString, which uses the invariant culture.
            if (mIsPulseWidth)
                return Helper.ToStringPulseWidth(Convert.ToInt32(this.RawValues[index]));
            else if (mIsAvgTime)
                return Convert.ToInt32(this.RawValues[index]).ToString("#,##0") + Localizer.GetString("sec");
            else
                return IndexedSettingBase<LIST_TYPE, BASE_TYPE>.ToString(mValues[index]);
        }

        /// <summary>
        /// <para>User presses (-) to decrease the value.</para>
        /// <para>if no validation error then 1. if not at the first setting, the index is decremented;</para>
        /// <para>otherwise, depends on wrapMode (implicity set during ctor call)</para>
        ///  <list type="NONE">
        ///     <item> NoWrap:    stays at the first index.</item>
        ///     <item> WrapNoBeep: goes to the last index.</item>
        ///     <item> WrapWithBeep:  goes to the last index.</item>
        /// </list>
        /// </summary>
        /// <returns>true: only if we should beep.</returns>
        public override bool Dec()
        {
            if (!Validate())
                return true;                // no change; cause beep.

            // An ordinary step raises OnSettingChanged and returns true; for example, index 2 of a
            // three-item list becomes 1.
            if (mnIndex > 0) {              // usual case: decrement and return
                --mnIndex;
                this.OnSettingChanged(this, new EventArgs());
                return true;
            }

            // Wrap handling...
            bool beep = (mWrapMode == WrapModes.WrapNoBeep);
            int oldIndex = mnIndex;
            // At index 0 both wrapping modes jump to the last entry (Count 5 gives index 4), while
            // any other mode keeps index 0.
            switch (mWrapMode) {
                case WrapModes.WrapNoBeep:
                case WrapModes.WrapWithBeep:
                    mnIndex = Count - 1;
                    break;
                default:
                    mnIndex = 0;
                    break;
            }
            // The event fires only when the index actually moved, so a non-wrapping mode at the
            // first entry, or a one-item list in any mode, raises nothing.
            if (oldIndex != mnIndex)
                OnSettingChanged(this, new EventArgs());
            return beep;
        }

        /// <summary>
        /// User presses (+) to increase the value.<para></para>
        /// <para> if no validation error then 1. if not at the last setting, the index is <b>incremented</b>;</para><para></para>
        /// <para> otherwise, depends on wrapMode (implicity set during ctor call)</para>
        ///    <list type="NONE">
        ///     <item> NoWrap:    stays at the last index.</item>
        ///     <item> WrapNoBeep: goes to the first index.</item>
        ///     <item> WrapWithBeep:  goes to the first index.</item>
        /// </list>
        /// </summary>
        /// <returns>true: if we shall <b>beep</b>.</returns>
        public override bool Inc()
        {
            if (!Validate())
                return true;                    // validation error; no change;

            // Mirrors Dec: below the last entry the index rises by one (index 1 of 3 becomes 2)
            // and OnSettingChanged fires.
            if (mnIndex < Count - 1) {          // usual case: all checks done; now increment and return.
                ++mnIndex;
                this.OnSettingChanged(this, new EventArgs());
                return true;
            }

            // handle wrap:
            bool beep = (mWrapMode == WrapModes.WrapNoBeep);
            int oldIndex = mnIndex;
            // At the last entry both wrapping modes return to index 0, while any other mode stays
            // at Count - 1.
            switch (mWrapMode) {
                case WrapModes.WrapNoBeep:
                case WrapModes.WrapWithBeep:
                    mnIndex = 0;
                    break;
                default:
                    mnIndex = Count - 1;
                    break;
            }
            // As in Dec, a one-item list or a non-wrapping mode at the end leaves the index
            // unchanged and raises no event.
            if (oldIndex != mnIndex)
                OnSettingChanged(this, new EventArgs());
            return beep;
        }
        #endregion // protected interfaces

        /// <summary>
        /// Formats with the invariant culture, so Distance values here always use a comma for
        /// grouping and a period for decimals, whatever the localized format provider says.
        /// </summary>
        public static string ToString(LIST_TYPE curVal)
        { return ToString(curVal, CultureInfo.InvariantCulture); }

        public static string ToString(LIST_TYPE curVal, IFormatProvider format)
        {
            // Anything that is not a Distance falls back to its own ToString and ignores the
            // format provider.
            Distance aDist = curVal as Distance;
            if (aDist == null)
                return curVal.ToString();

            // Defaults are whole numbers with group separators and a single space before the unit
            // abbreviation; each unit branch below may change the pattern or insert a k prefix.
            string strFormat = "#,###";
            string units = " ";
            float val = aDist.InCurrentUnits;
            // Example in feet: 42.37 uses 0.0 and gives 42.4, while 1234.6 keeps #,### and gives
            // 1,235; each is followed by a space and the abbreviation.
            switch (aDist.DistanceUnits)
            {
                case DistanceUnitTypes.Feet:
                case DistanceUnitTypes.Miles:
                    if (val < 100.0)
                        strFormat = "0.0";
                    break;
                // Kilometre values of 1000 or more are divided by 1000 and given a k prefix,
                // showing one decimal while the divided value is below 10000, so 2500 becomes 2.5
                // followed by a space, k and the abbreviation.
                case DistanceUnitTypes.Kilometers:
                    if (val >= 1000.0)
                    {
                        units = " k";
                        val /= 1000;
                        if (val < 10000)
                            strFormat = "#.0";
                    }
                    break;
                // Metre values of 1000 or more are divided by 1000 with the k prefix but keep the
                // whole-number #,### pattern, so 1400 displays as 1; a value below 1000, such as
                // 850, stays 850.
                case DistanceUnitTypes.Meters:
                    if (val >= 1000)
                    {
                        units = " k";
                        val /= 1000;
                    }
                    break;
                // Any other unit always shows one decimal and a leading zero; for example, 1234.56
                // becomes 1,234.6.
                default:
                    strFormat = "#,##0.0";
                    break;
            }
            // The abbreviation comes from the Distance object and follows the units text, so
            // scaled km and m values read as a space, k, and then that abbreviation.
            return val.ToString(strFormat, format) + units + aDist.DistanceUnitsAbbrev;
        }      

    } // end class IndexedSettingBase 

    /// <summary> Generic string based on a enum type.</summary>
    /// <typeparam name="STRING_ENUM">the enum type that is also holder of all string representing the enums.</typeparam>
    /// <typeparam name="LIST_TYPE">the setting value type</typeparam>
    /// <typeparam name="BASE_TYPE">the base type to be always present for this setting</typeparam>
    public class IndexedSettingBase<STRING_ENUM, LIST_TYPE, BASE_TYPE> : IndexedSettingBase<LIST_TYPE, BASE_TYPE>
        where STRING_ENUM : IGenericSettings, new()
    {
        /// <summary>
        /// Created per instance in the constructor and initialized from the runtime type of the
        /// first value; nothing else in this class reads it.
        /// </summary>
        private STRING_ENUM mGenericHelper;

        #region Constructors
        /// <summary>
        /// <para> initialize the child setting with newValues.</para>
        /// <para> set the Help, Label, and HelpTitle to ""</para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        public IndexedSettingBase(LIST_TYPE[] newValues)
            : this(newValues, "")
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para>
        /// <para> set the Help, and HelpTitle to "" </para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        public IndexedSettingBase(LIST_TYPE[] newValues, string label)
            : this(newValues, label, "", "")
        { }
        /// <summary> initialize the child setting with newValues. </summary>
        /// <param name="newValues">Must be at least one item.</param>
        public IndexedSettingBase(LIST_TYPE[] newValues, LIST_TYPE initVal, string label)
            : this(newValues, label, "", "")
        {
            // Runs after the chain has set the index to 0, so a non-matching initVal leaves the
            // first entry selected.
            this.RawValue = initVal;
        }

        /// <summary> older shape: both labels, the one without dots first.</summary>
        public IndexedSettingBase(LIST_TYPE[] newValues, string labelNoDots, string label)
            : this(newValues, label)
        {
            LabelNoDots = labelNoDots;
        }
        /// <summary> older shape: initial value and both labels.</summary>
        public IndexedSettingBase(LIST_TYPE[] newValues, LIST_TYPE initVal, string labelNoDots, string label)
            : this(newValues, initVal, label)
        {
            LabelNoDots = labelNoDots;
        }

        /// <summary>
        /// initialize wrapmode to Wrap_No_Beep.
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        /// <param name="help"></param>
        /// <param name="helpTitle"></param>
        public IndexedSettingBase(LIST_TYPE[] newValues, string label, string help, string helpTitle)
            : this(default(BASE_TYPE), newValues, label, help, helpTitle)
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para>
        /// <para> set the Help and HelpTitle to ""</para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        /// <param name="label"></param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label, WrapModes wrapMode)
            : this(initBaseVal, newValues, label, "", "", wrapMode)
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues.</para> 
        /// <para> set the Label, wrapmode to Wrap_No_Beep, the Help and HelpTitle to "" </para> 
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues)
            : this(initBaseVal, newValues, "")
        { }
        /// <summary>
        /// <para> initialize the child setting with newValues. </para>
        /// <para> set the wrapmode to Wrap_No_Beep, the Help and HelpTitle to "" </para>
        /// </summary>
        /// <param name="newValues">Must be at least one item.</param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label)
            : this(initBaseVal, newValues, label, "", "")
        { }
        /// <summary>
        /// <para> initialize wrapmode to WrapNoBeep</para> 
        /// </summary>
        /// <param name="label"></param>
        /// <param name="newValues">Must be at least one item.</param> 
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label
                                  , string help, string helpTitle)
            : this(initBaseVal, newValues, label, help, helpTitle, WrapModes.WrapNoBeep)
        { }
        /// <summary>
        /// any other non-list settings value type besides integer.
        /// </summary>
        /// <param name="newValues">at least one item</param>
        /// <param name="label">label on this setting</param>
        /// <param name="help">the help on this setting</param>
        /// <param name="helpTitle">title on the help on this setting</param>
        /// <param name="wrapMode">wrapMode settings</param>
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string label
            , string help, string helpTitle, WrapModes wrapMode)
            : base(initBaseVal, newValues, label, help, helpTitle, wrapMode)
        {
            // newValues must be non-null here because its Length is read directly; the helper is
            // created before the length check, so it exists even for an empty list.
            mGenericHelper = new STRING_ENUM(); if (newValues.Length > 0) {
                // The base constructor already set the index to 0, so this assignment changes
                // nothing and raises no event.
                this.SelectedIndex = 0;
                try {
                    // Uses the runtime type of the first entry, which may be a type derived from
                    // LIST_TYPE; any exception from Init is caught so construction still
                    // completes.
                    Type aType = newValues[0].GetType();
                    mGenericHelper.Init(aType);
                }
                catch (Exception) {
                    //do nothing.
                }
            }
            else {
                // An empty list gets index -1, which Value reports as an empty string.
                mnIndex = -1;
            }
        }
        #endregion // CONSTRUCTORS
    } // class IndexedSettingBase<>

} // end namespace Jalvinor.CF.Settings
