/*
 * Defines one numbered receiver control setting as a whole number from 0 to 65535, stepped by 1,
 * with no units, labelled from its number, such as "Rcv Control 3" for number 3.
 */
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Class describing one of the Rcv Control settings.
    /// </summary>
    public class SettingRcvControl : SettingValuesBase
    {
        private const float MinValue = 0;
        private const float MaxValue = 65535f;

        /// <summary>
        /// Number of this Rcv Control setting.
        /// </summary>
        private int mNumber;

        public SettingRcvControl(ushort setting, int num)
            : base(0, setting)
        {
            // A zero setting is written straight to RawValue as 0.
            if (setting == 0)
                RawValue = 0;
            this.Number = num;
        }


        public override string Value
        {
            get
            {
                string val = base.Value;
                // An empty string from the base reads as "0", so the shown value is not blank.
                if (val == string.Empty)
                    val = "0";
                return val;
            }
        }

        /// <summary>
        /// Get/set the number of the Rcv Control setting.
        /// </summary>
        public int Number
        {
            get
            {
                return mNumber;
            }
            set
            {
                // The label is rebuilt only when the number changes, so a num of 0, which equals
                // the field's default, does not call SetLabels from here.
                if (mNumber != value)
                {
                    mNumber = value;
                    SetLabels();
                }
            }
        }


        protected override void SetLabels()
        {
            Label = "Rcv Control " + Number.ToString();
        }

        protected override void SetValues()
        {
            base.SetValues();

            mMinVal = MinValue;
            mMaxVal = MaxValue;
            mAdjAmt = 1f;
            mDecPlaces = 0;
            mStrFormat = "###";
            mStrUnits = string.Empty;
        }

    }
}
