/*
 * Settings whose value is one entry of an array, chosen by an index. The two-parameter class
 * stores the array, the index and a wrap mode. Every constructor chains to the one taking a wrap
 * mode, which starts the index at 0, or at -1 for a null or empty array. SelectedIndex, Inc, Dec
 * and the RawValue setter all move that index and raise the setting-changed event only when it
 * actually changes. Value, Values and DisplayValue turn entries into text through GetValue and the
 * static ToString. The three-parameter class adds a helper object initialised from the runtime
 * type of the first entry.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Jalvinor.CF.Settings
{
    ///<summary>
	/// A setting that has an index (integer number), as well as a list.
	///</summary>
	public class IndexedSettingBase<LIST_TYPE, BASE_TYPE> : SettingBase<BASE_TYPE>
    {
		/// <summary>
		/// Index into mValues; -1 means there is no entry to select.
		/// </summary>
		private int mnIndex;
		private LIST_TYPE [] mValues;
        /// <summary>
        /// Decides what Inc past the last entry and Dec before the first entry do.
        /// </summary>
        private WrapModes mWrapMode;
        /// <summary>
        /// When true, GetValue formats entries as pulse widths instead of using ToString.
        /// </summary>
        private bool mIsPulseWidth;
        private bool mIsAvgTime;


        #region constructors
        public IndexedSettingBase(LIST_TYPE[] newValues)
            : this(newValues, "", "")
        {}
        public IndexedSettingBase(LIST_TYPE [] newValues, string labelNoDots, string label)
            : this(default(BASE_TYPE), newValues, labelNoDots, label, "", "")
        { }
        public IndexedSettingBase(LIST_TYPE [] newValues, string labelNoDots, string label, WrapModes wrapMode)
            : this(default(BASE_TYPE), newValues, labelNoDots, label, "", "", wrapMode)
        { }
        public IndexedSettingBase(LIST_TYPE [] newValues, string labelNoDots, string label, string help, string helpTitle)
            : this(default(BASE_TYPE), newValues, labelNoDots, label, help, helpTitle)
        { }
        public IndexedSettingBase(LIST_TYPE [] newValues, string labelNoDots, string label, string help, string helpTitle, WrapModes wrapMode)
            : this(default(BASE_TYPE), newValues, labelNoDots, label, help, helpTitle, wrapMode)
        { }

        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string labelNoDots, string label, WrapModes wrapMode)
            : this(initBaseVal, newValues, labelNoDots, label, "", "", wrapMode)
        { }
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues)
            : this(initBaseVal, newValues, "", "")
        { }
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE [] newValues, LIST_TYPE initVal, string labelNoDots, string label, WrapModes wrapMode)
			: this(initBaseVal, newValues, labelNoDots, label, "", "", wrapMode)
		{
			RawValue = initVal;
		}
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE [] newValues, string labelNoDots, string label)
			: this(initBaseVal, newValues, labelNoDots, label, "", "")
		{}
		/// <summary>
		/// The wrap mode defaults to WrapNoBeep when none is given.
		/// </summary>
		public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE [] newValues, string labelNoDots, string label, string help, string helpTitle)
            : this(initBaseVal, newValues, labelNoDots, label, help, helpTitle, WrapModes.WrapNoBeep)
        { }
		public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE [] newValues, string labelNoDots, string label, string help, string helpTitle, WrapModes wrapMode)
            :base(initBaseVal, labelNoDots, label, help, helpTitle)
        {
            // do inits
            mValues = newValues;
			// Starts at the first entry, or at -1 when there is nothing to select, in which case
			// Value returns an empty string.
			mnIndex = mValues != null && mValues.Length > 0 ? 0 : -1; 
            mWrapMode = wrapMode;
        } 
        #endregion
               
        #region properties

		public bool IsPulseWidth
		{
			get{return mIsPulseWidth;}
			set{mIsPulseWidth = value;}
		}


        /// <summary>
        /// action to perform when the index goes beyond the bounds of 
        /// the array
        /// </summary>
        /// <remarks>Default is WrapNoBeep</remarks>
        public WrapModes WrapMode
        {
            get { return mWrapMode; }
            set { mWrapMode = value; }
        }
		#endregion

		#region part of List<LIST_TYPE>

		///<summary>
		///the number of values in the list
		///</summary>
		public virtual int Count
		{
			// Reads the array length with GetLength(0), so RawValues must not be null when Count
			// or anything built on it is used.
			get {return mValues.GetLength(0);}
		}
		#endregion


		#region part of Setting

		///<summary>
		///the displayed value at the current index, note: not the raw value of RawValue
		///</summary>
		public override string Value 
		{
			get 
			{
                if (mnIndex < 0 || Count == 0) { return string.Empty; }
                //else
				if (mnIndex >= Count) { mnIndex = Count - 1;}
                return GetValue(mnIndex);
            }
		}

        /// <summary>
        /// get the list of full displayed values
        /// </summary>
        public virtual string[] Values
        {
            get
            {
                // Builds one display string per entry in array order, using the same formatting as
                // Value.
                string[] strArr = new string[Count];
                for (int i = 0; i < Count; i++)
                {
                    strArr[i] = GetValue(i);
                }
                return strArr;
            }
        }


        ///<summary>
		///the currently selected index; 
		///setting a different index raises the setting-changed event
		///</summary>
		public virtual int SelectedIndex
		{
			get {return mnIndex;}
			set 
			{
                // When Validate() fails, the assignment is ignored rather than rejected.
                if (!Validate()) { return; }

				// An out-of-range index throws with a localized message naming Count - 1 as the
				// highest allowed index.
				if(value < 0 || value >= Count)
				{
					string msg = string.Format(Localizer.GetString("IndexBetweenZero_and"), Count - 1);
					throw new System.ArgumentException(msg);
				}

                // Setting the same index again raises no event.
                if (this.mnIndex != value)
                {
                    mnIndex = value;
                    OnSettingChanged(this, new System.EventArgs());
                }

			}
		}

        ///<summary>
        /// The displayed value at the current index
        ///</summary>
        public virtual string DisplayValue
        {
            // Unlike Value, this does not guard against an index of -1 or one past the end, so it
            // needs a valid selection.
            get { return GetValue(SelectedIndex); }
        }

        /// <summary>
        /// Pulse widths go through Helper.ToStringPulseWidth after the entry is converted to an
        /// int. Average times are shown with thousands separators and a localized suffix. Any other
        /// entry uses the static ToString below.
        /// </summary>
        protected virtual string GetValue(int index)
        {
            // pulse widths are meant to be accurate
            if (mIsPulseWidth)
            {
                return Helper.ToStringPulseWidth(Convert.ToInt32(RawValues[index])); 
            }
            else if (mIsAvgTime)
            {
                return Convert.ToInt32(RawValues[index]).ToString("#,##0") + Localizer.GetString("sec");
            }
            return ToString(mValues[index]);
        }
		#endregion


		#region inc/dec

        /// <summary>
        /// Moves one entry down and returns true. At index 0 the wrap mode decides: both wrap modes
        /// jump to the last entry, while NoWrap stays at 0. The result is true only for WrapNoBeep,
        /// so WrapWithBeep wraps yet returns false. The event fires only if the index changed, so a
        /// one-entry list raises none. When Validate() fails, true is returned with no change.
        /// </summary>
        public override bool Dec()
        {
            if (!Validate()) { return true; }

            // decrement switch
            if (mnIndex > 0)
            {
                --mnIndex;
                OnSettingChanged(this, new System.EventArgs());
                return true;
            }

            // else
            // existing index is zero, return what's specified in mWrapMode
            bool bRet = mWrapMode == WrapModes.WrapNoBeep;
            int oldIndex = mnIndex;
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


            if (oldIndex != mnIndex)
            {
                OnSettingChanged(this, new System.EventArgs());
            }

            return bRet;
        }

        /// <summary>
        /// Moves one entry up and returns true. Past the last entry, both wrap modes go back to 0
        /// and any other mode stays on the last entry, with the same return rule as Dec. For
        /// example, 3 entries at index 2 under WrapWithBeep go to index 0 and return false.
        /// </summary>
        public override bool Inc()
        {
            if (!Validate()) { return true; }

            if (mnIndex < (Count - 1))
            {
                ++mnIndex;
                OnSettingChanged(this, new System.EventArgs());

                return true;
            }
            // else
            bool wrap = mWrapMode == WrapModes.WrapNoBeep;
            int oldIndex = mnIndex;
            switch (mWrapMode)
            {
                case WrapModes.WrapNoBeep:
                case WrapModes.WrapWithBeep:
                    mnIndex = 0;
                    break;
                default:
                    mnIndex = Count - 1;
                    break;
            }
            if (oldIndex != mnIndex)
            {
                OnSettingChanged(this, new System.EventArgs());
            }
            return wrap;
        }
        #endregion


        /// <summary>
        /// <para>The current value. Sets the SelectedIndex to the index of the</para>
        /// <para>specified value. If specified value is not found in the array 'Values'</para>
        /// <para>no change is made</para>
        /// </summary>
        /// <exception cref="ArgumentException"/>
        public virtual LIST_TYPE RawValue
        {
			// Entry at SelectedIndex; reading this fails while the index is -1.
			get {return mValues[SelectedIndex];}
			set
			{
				// Selects the first entry whose ToString text equals that of value, through
				// SelectedIndex, so Validate and the changed event apply. With no match the
				// selection stays as it was.
				for(int i = 0; i < Count; i++)
				{
					if(mValues[i].ToString() == value.ToString())
					{
						SelectedIndex = i;
						return;
					}
				}
			}
		}
		/// <summary>
		/// Replacing the array does not reset the index; Value pulls an index that is past the end
		/// back into range when it is read.
		/// </summary>
		public LIST_TYPE[] RawValues
		{
			get {return mValues;}
            set { mValues = value; }
		}

        /// <summary>
        /// Entries that are not Distance use their own ToString; Distances are formatted in their
        /// current units. Inch, Foot and Yard values below 100 get one decimal, so 12.34 becomes
        /// 12.3 plus the abbreviation. Meter and kMeter values of 1000 or more are divided by 1000
        /// and written with a k prefix. A kMeter value also gets one decimal when the divided value
        /// is below 10000, so 1500 is written as 1.5 with the k prefix. Other units use #,##0.0.
        /// </summary>
        public static string ToString(LIST_TYPE curVal)
        {
            Distance curDist = curVal as Distance;
            if (curDist == null) { return curVal.ToString(); }
            //else

            string strFormat = "#,###";
            string bigSmall = " ";
            float val = curDist.InCurrentUnits;

            switch (curDist.DistanceUnits)
            {
                case DistanceUnitTypes.Inch:
                case DistanceUnitTypes.Foot:
                case DistanceUnitTypes.Yard:
                    if (val < 100)
                        strFormat = "0.0";
                    break;
                case DistanceUnitTypes.kMeter:
					if (val >= 1000)
					{
						bigSmall = " k";
						val /= 1000;
						if(val < 10000)
							strFormat = "#.0";
					}
                    break;
                case DistanceUnitTypes.Meter:
                    if (val >= 1000)
                    {
                        bigSmall = " k";
                        val /= 1000;
                    }
                    break;
                default:
                    strFormat = "#,##0.0";
                    break;
            }

            return val.ToString(strFormat) + bigSmall + curDist.DistanceUnitsAbbrev;
        }
    }



	/// <summary>
	/// <para>Indexed setting with a generic helper of type STRING_ENUM,</para>
	/// <para>which is initialized with the type of the list values</para>
	/// </summary>
	public class IndexedSettingBase<STRING_ENUM, LIST_TYPE, BASE_TYPE> : IndexedSettingBase<LIST_TYPE, BASE_TYPE>
		where STRING_ENUM : IGenericSettings, new()
	{
		#region constructors


        public IndexedSettingBase(LIST_TYPE [] newValues)
            :this(newValues, "", "")
		{}
        public IndexedSettingBase(LIST_TYPE [] newValues, string labelNoDots, string label)
            : this(newValues, labelNoDots, label, "", "")
		{}
        public IndexedSettingBase(LIST_TYPE[] newValues, LIST_TYPE initVal, string labelNoDots, string label)
            : this(newValues, labelNoDots, label, "", "")
		{
			// After the full constructor chain has run, selects the entry whose text matches
			// initVal; an unmatched value keeps the index chosen by the constructor.
			RawValue = initVal;
		}
        public IndexedSettingBase(LIST_TYPE [] newValues, string labelNoDots, string label, string help, string helpTitle)
            : this(default(BASE_TYPE), newValues, labelNoDots, label, help, helpTitle)
        { }

        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues, string labelNoDots, string label, WrapModes wrapMode)
            : this(initBaseVal, newValues, labelNoDots, label, "", "", wrapMode)
        { }
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE[] newValues) : this(initBaseVal, newValues, "", "")
		{}
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE [] newValues, string labelNoDots, string label)
            : this(initBaseVal, newValues, labelNoDots, label, "", "")
		{}
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE [] newValues, string labelNoDots, string label, string help, string helpTitle)
            : this(initBaseVal, newValues, labelNoDots, label, help, helpTitle, WrapModes.WrapNoBeep)
        {}
        public IndexedSettingBase(BASE_TYPE initBaseVal, LIST_TYPE [] newValues, string labelNoDots, string label, string help, string helpTitle, WrapModes wrapMode)
            : base(initBaseVal, newValues, labelNoDots, label, help, helpTitle, wrapMode)
        {
            // The helper is created before the empty check, so it exists even for an array that is
            // filled in later.
            mGenericHelper = new STRING_ENUM();

			// An empty array returns early, leaving the helper uninitialised; the array itself
			// must not be null here.
			if(newValues.Length <= 0)
			{
				// the base constructor has already set the index to -1
				// else no exception - so that this object can be 'filled in' later
				return;
			}

			// The base constructor already chose index 0 for a non-empty array, so this assignment
			// raises no changed event.
			SelectedIndex = 0;
			
			// a little bit of abuse of exceptions - just for laziness
			try
			{
                // The helper is initialised from the runtime type of the first entry rather than
                // from LIST_TYPE; any exception from GetType or Init is caught and ignored.
                Type type = newValues[0].GetType();
                mGenericHelper.Init(type);
			}
			catch(System.Exception ex)
			{
				string s = ex.Message;
				// ignore
			}
        }//end constructor
		#endregion






        #region variables
        private STRING_ENUM mGenericHelper;
		#endregion
	}
}
