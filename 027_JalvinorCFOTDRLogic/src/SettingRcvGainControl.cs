/*
 * Defines the receiver gain setting as a whole number from 1 to 9 in steps of 1, shown without
 * units.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    public class SettingRcvGainControl : Jalvinor.CF.Settings.SettingValuesBase
    {
        #region Public Methods

        /// <summary>
        /// The ushort gain is handed to the base as a float, next to a fixed first argument of 0.
        /// </summary>
        public SettingRcvGainControl(
            ushort gainSetting)
            : base(0, (float)gainSetting)
        {}
        protected override void SetLabels()
        {
            Label = "Rcv Gain";
        }
        protected override void SetValues()
        {
            // Base defaults are applied first so that the limits below override them; the step of
            // 1 and zero decimal places keep the value integral.
            base.SetValues();
            mMinVal = 1F;
            mMaxVal = 9F;
            mAdjAmt = 1F;
            mDecPlaces = 0;
            mStrFormat = "###";
            mStrUnits = "";
        }
        #endregion

        #region Private constants
        // Range based on manual 8048Y and the 10th generation M200, but tweaked based on SMS specs:
        // Rcv Gain: 1, 0, -2, -4, -7 (manual range; applicable to 140 km range), -10, -13, -16, -19

        private const float MinValue = 1F;
        private const float MaxValue = 9F;
        #endregion
    }
}
