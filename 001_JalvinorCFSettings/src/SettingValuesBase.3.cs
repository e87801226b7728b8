/*
 * Generic base for settings whose current value is kept between a minimum and a maximum and
 * stepped by an adjustment amount. Values are held as GenericValue wrappers and compared and added
 * through them. Every constructor chains to the thirteen-argument one, which stores the default,
 * current value, bounds, step and display format. Inc and Dec move the current value by the step,
 * stop at the bounds, and raise the setting-changed event only when they move. Special values
 * registered through SetSpecialValues replace the formatted text for chosen values.
 */
using System;
using System.Collections;
using System.Text;
using Jalvinor.CF;

namespace Jalvinor.CF.Settings
{
    ///<summary>
    ///Base-class for generic settings having a minval, curval and a maxval.
    ///</summary>
    public class SettingValuesBase<TThis, TBase, TGen> : SettingBase<TBase>
        where TGen : IGenericValues<TThis>, new()
    {
        /// <summary>
        /// Fixed at construction and exposed as DefVal; nothing here resets the current value to
        /// it.
        /// </summary>
        private readonly GenericValue<TThis, TGen> DefaultValue;
        private GenericValue<TThis, TGen> mCurVal;
        private GenericValue<TThis, TGen> mMinVal;
        private GenericValue<TThis, TGen> mMaxVal;
        private GenericValue<TThis, TGen> mAdjAmt;
        /// <summary>
        /// When true, Inc and Dec do nothing and return false.
        /// </summary>
        private bool mbFixedSettings;
        /// <summary>
        /// Maps particular values to display text; created on the first SetSpecialValues call, so
        /// it is null until then.
        /// </summary>
        private Hashtable mhtSpecialValues;


        //constructor #1
        public SettingValuesBase(TThis defVal, TThis curVal, TThis minVal, TThis maxVal, string labelNoDots, string label)
            : this(defVal, curVal, minVal, maxVal, (TThis)(GenericValue<TThis, TGen>)0.1f, labelNoDots, label)
        { }

        //constructor #2s
        public SettingValuesBase(TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, string labelNoDots, string label)
            : this(default(TBase), defVal, curVal, minVal, maxVal, adjAmt, 1,"##.0","dB", labelNoDots, label,"","")
        { }
        public SettingValuesBase(TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, int decPlaces, string strFormat, string unitsDisplay, string labelNoDots, string label)
            : this(default(TBase), defVal, curVal, minVal, maxVal, adjAmt, decPlaces, strFormat, unitsDisplay, labelNoDots, label, "", "")
        { }

        //constructor #3s
        public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, string labelNoDots, string label)
            : this(initBaseVal, defVal, curVal, minVal, maxVal, (TThis)(GenericValue<TThis, TGen>)0.1f, labelNoDots, label)
        { }
        /// <summary>
        /// Overloads without a step use 0.1, and those without format arguments use one decimal
        /// place, the format ##.0 and the units dB.
        /// </summary>
        public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, string labelNoDots, string label)
            : this(initBaseVal, defVal, curVal, minVal, maxVal, adjAmt, 1, "##.0", "dB", labelNoDots, label, "", "")
        { }
        public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, int decPlaces, string strFormat, string unitsDisplay, string labelNoDots, string label)
            : this(initBaseVal, defVal, curVal, minVal, maxVal, adjAmt, decPlaces, strFormat, unitsDisplay, labelNoDots, label, "", "")
        { }


        /// <summary>
        /// These initial values are always overwritten, because every constructor ends in the one
        /// that assigns all three.
        /// </summary>
        private int mDecPlaces = 1;
        private string mStrFormat = "##.0";
        private string mStrUnits = "dB";

        //constructor #4
        public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, int decPlaces, string strFormat, string unitsDisplay, string labelNoDots, string label, string help, string helpTitle)
            :base(initBaseVal, labelNoDots, label, help, helpTitle)
        {
            // Stores the given values as they are, without checking that the current value lies
            // between the bounds.
            DefaultValue = defVal;
            mCurVal = curVal;
            mMinVal = minVal;
            mMaxVal = maxVal;
            mAdjAmt = adjAmt;
            mDecPlaces = decPlaces;
            mStrFormat = strFormat;
            mStrUnits = unitsDisplay;
        }
        #region Props

        public bool FixedSettings
        {
            get { return mbFixedSettings; }
            set { mbFixedSettings = value; }
        }

        public override string Value
        {
            get { 
				// The wrapper is cast back to TThis so the lookup uses the same key type that
				// SetSpecialValues stored; a value without an entry is formatted with StrFormat.
				if (mhtSpecialValues == null ||!mhtSpecialValues.Contains((TThis)mCurVal)) 
                { 
                    return mCurVal.ToString(StrFormat); 
                }
				//else
				return (string)mhtSpecialValues[(TThis)mCurVal];
			}
        }


        /// <summary>
        /// Default Value
        /// </summary>
        public TThis DefVal { get { return DefaultValue; } }

        /// <summary>
        /// value
        /// </summary>
        public virtual TThis RawValue
        {
            get { return mCurVal; }
            set
            {
                // The range check is inclusive at both ends. An out-of-range value throws with a
                // localized message naming the label and both bounds, and the stored value is left
                // unchanged.
                if (value < mMinVal || value > mMaxVal)
                {
                    string msg = string.Format(Localizer.GetString("ThresholdBetween"), 
                        Label, MinVal, MaxVal);
                    throw new System.ArgumentException(msg, Localizer.GetString("GroupIndex"));
                }
                //else
                mCurVal = value;
            }
        }
        

        /// <summary>
        /// MinVal
        /// </summary>
        public virtual TThis MinVal
        {
            get { return mMinVal; }
            set
            {
                mMinVal = value;
                // Raising the minimum above the current value pulls the current value up to it,
                // without a changed event.
                if (mCurVal < mMinVal) { mCurVal = mMinVal; }
            }
        }

        /// <summary>
        /// MaxVal
        /// </summary>
        public virtual TThis MaxVal
        {
            get { return mMaxVal; }
            set
            {
                mMaxVal = value;
                // Likewise, lowering the maximum below the current value pulls it down, without a
                // changed event.
                if (mCurVal > mMaxVal) { mCurVal = mMaxVal; }
            }
        }

        /// <summary>
        /// Adjustment amount
        /// </summary>
        public virtual TThis AdjAmt
        {
            get { return mAdjAmt; }
        }

        ///<summary>
        ///Decimal places separately modified (to allow only one digit before the decimal
        ///point in level settings, etc.)
        ///</summary>
        public virtual int DecimalPlaces
        {
            get { return mDecPlaces; }
        }
        
        public virtual string StrFormat { get { return mStrFormat; } }
        public virtual string StrUnits { get { return mStrUnits; } }

        #endregion

        #region Public methods
        ///<summary>
        /// <para>increments the raw value by adding the adjustment amount,</para>
        /// <para>limited to the max; returns false if the settings are fixed</para>
        /// <para>or the value was already at the max</para>
        /// </summary>
        public override bool Inc()
        {
            if (mbFixedSettings) { return false; }
            // else

            // increment 
            if (mCurVal >= MaxVal)
            {
                // Already at or above the maximum: the value is pinned there, with no event and a
                // false result.
                mCurVal = MaxVal;
                return false;
            }
            // else
            if ((mCurVal + AdjAmt) > MaxVal)
            {
                // A step that would overshoot lands exactly on the maximum and still counts as a
                // move. For example, 9.95 with step 0.1 and maximum 10 becomes 10 and returns
                // true, and the next call then returns false.
                mCurVal = MaxVal;
            }
            else
            {
                mCurVal += mAdjAmt;
            }
            OnSettingChanged(this, new System.EventArgs());
            return true;
        }


        /// <summary>
        /// <para>decrements the raw value by subtracting the adjustment amount,</para>
        /// <para>limited to the min; returns false if the settings are fixed</para>
        /// <para>or the value was already at the min</para>
        /// </summary>
        public override bool Dec()
        {
            if (mbFixedSettings) { return false; }
            //else

            // decrement
            if (mCurVal <= MinVal)
            {
                // Mirror of Inc: at or below the minimum the value is pinned and false is
                // returned, and a step that would undershoot lands exactly on the minimum.
                mCurVal = MinVal;
                return false;
            }
            // else
            if ((mCurVal - AdjAmt) < MinVal)
            {
                mCurVal = MinVal;
            }
            else
            {
                mCurVal -= mAdjAmt;
            }
            OnSettingChanged(this, new System.EventArgs());
            return true;
        }
        #endregion

        
        public void SetSpecialValues(TThis key, string specialValue)
        {
            if(mhtSpecialValues == null) {mhtSpecialValues = new Hashtable(10);}
            // Hashtable.Add throws when the same value is registered twice, so each value can
            // carry only one text.
            mhtSpecialValues.Add(key, specialValue);
        }

    }
}
