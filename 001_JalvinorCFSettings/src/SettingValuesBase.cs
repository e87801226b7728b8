/*
 * Implements a numeric float setting that is clamped to MinVal and MaxVal and stepped by AdjAmt,
 * tied to a wavelength fixed at construction. Defaults are a 0.1 step, one decimal place, the ##.0
 * format and dB units. Inc and Dec clamp to the bounds and raise SettingChanged only when the
 * value moves. The RawValue, MinVal and MaxVal setters change the value without any event.
 */
using System;
using System.Text;

namespace Jalvinor.CF.Settings
{
    public abstract class SettingValuesBase : SettingBase
    {
        #region Constructors/Destructors
        readonly float DefaultValue;
        public SettingValuesBase(int wavelength, float initVal)
        {
            DefaultValue = initVal;
            mWave = wavelength;
            mCurVal = initVal;
            // SetValues is a virtual hook called from the constructor; by default it only sets the
            // label.
            SetValues();
        }
        #endregion

        #region Properties
        public int Wavelength
        {
            get
            {
                return mWave;
            }
        }

        public override string Value
        {
            get
            {
                // The ##.0 format drops a leading zero, so 0.5 shows as .5 and 12 as 12.0.
                return mCurVal.ToString(StrFormat);
            }
        }

        public virtual float RawValue
        {
            get
            {
                return mCurVal;
            }
            set
            {
                // Out-of-range values throw instead of being clamped; until MinVal and MaxVal are
                // set both are 0, so any value other than 0 throws.
                if (value < MinVal || value > MaxVal)
                {
                    string message =
                        string.Format(Localizer.GetString("ThresholdBetween"), Label, MinVal, MaxVal);
                    throw new ArgumentException(message, Localizer.GetString("GroupIndex"));
                }
                mCurVal = value;
            }
        }

        public virtual float MinVal
        {
            get
            {
                return mMinVal;
            }
            set
            {
                mMinVal = value;
                // Moving a bound drags the current value with it: for example, raising MinVal to 5
                // moves a current 3 up to 5.
                if (mCurVal < mMinVal) { mCurVal = mMinVal; }
            }
        }

        public virtual float MaxVal
        {
            get
            {
                return mMaxVal;
            }
            set
            {
                mMaxVal = value;
                if (mCurVal > mMaxVal) { mCurVal = mMaxVal; }
            }
        }

        public virtual float AdjAmt
        {
            get
            {
                return mAdjAmt;
            }
        }

        public virtual int DecimalPlaces
        {
            get
            {
                return mDecPlaces;
            }
        }

        public virtual string StrFormat
        {
            get
            {
                return mStrFormat;
            }
        }

        public virtual string StrUnits
        {
            get
            {
                return mStrUnits;
            }
        }
        #endregion Properties

        protected virtual void SetValues()
        { 
            SetLabels();
        }

        public override bool Inc()
        {
            // Unlike the indexed settings, no Validating event is raised; at the limit the value
            // is pinned and false is returned with no event.
            if (mCurVal >= MaxVal)
            {
                mCurVal = MaxVal;
                return false;
            }
            // The last step is clamped: for example, 9.95 with a 0.1 step and MaxVal 10 becomes 10
            // and returns true.
            if (mCurVal + AdjAmt > MaxVal) { mCurVal = MaxVal; }
            else { mCurVal += AdjAmt; }
            OnSettingChanged(this, new EventArgs());
            return true;
        }

        public override bool Dec()
        {
            if (mCurVal <= MinVal)
            {
                mCurVal = MinVal;
                return false;
            }
            if (mCurVal - AdjAmt < MinVal) { mCurVal = MinVal; }
            else { mCurVal -= AdjAmt;  }
            OnSettingChanged(this, new EventArgs());
            return true;
        }

        #region Fields
        protected float mMinVal;
        protected float mMaxVal;
        protected float mAdjAmt = 0.1f;
        protected int mDecPlaces = 1;
        protected string mStrFormat = "##.0";
        protected string mStrUnits = "dB";
        private int mWave;
        private float mCurVal;
        #endregion
    }
}
