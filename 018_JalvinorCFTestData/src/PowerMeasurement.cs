/*
 * One optical power reading at one wavelength and direction, with the reference it was taken
 * against: the loss is reference minus power. A rule writes its verdict back into ThresholdState
 * and ThresholdDiff. The key joins wavelength and direction, so a fiber holds one power reading
 * per wavelength and direction.
 */
using System;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public class PowerMeasurement : MeasurementBase
    {
        private double mdPower = INVALID_READING;
        private double mdReference = INVALID_READING;
        private bool mbUnknownReference;
        private DateTime mRefTimeStamp = DateTime.MinValue;
        private ThresholdStates mThresholdState = ThresholdStates.NotApplicable;
        private double mdThresholdDiff;
        private ModulationType mMode = ModulationType.None;

        public PowerMeasurement()
        {
        }

        public PowerMeasurement(int wavelength, double power)
            : this(wavelength, power, INVALID_READING)
        {
        }

        public PowerMeasurement(int wavelength, double power, double reference)
        {
            this.Wavelength = wavelength;
            mdPower = power;
            mdReference = reference;
        }

        public PowerMeasurement(PowerMeasurement meas)
            : base(meas)
        {
            mdPower = meas.mdPower;
            mdReference = meas.mdReference;
            mbUnknownReference = meas.mbUnknownReference;
            mRefTimeStamp = meas.mRefTimeStamp;
            mThresholdState = meas.mThresholdState;
            mdThresholdDiff = meas.mdThresholdDiff;
            mMode = meas.mMode;
        }

        public double Power { get { return mdPower; } set { mdPower = value; } }
        public double Reference { get { return mdReference; } set { mdReference = value; } }

        /// <summary>
        /// Reference minus power: a reference of -10 and a power of -13 give a loss of 3.
        /// </summary>
        public double Loss { get { return mdReference - mdPower; } }

        public bool IsRefSet { get { return IsValidReading(mdReference); } }
        public bool UnknownReference { get { return mbUnknownReference; } set { mbUnknownReference = value; } }
        public DateTime RefTimeStamp { get { return mRefTimeStamp; } set { mRefTimeStamp = value; } }
        public ThresholdStates ThresholdState { get { return mThresholdState; } set { mThresholdState = value; } }
        public double ThresholdDiff { get { return mdThresholdDiff; } set { mdThresholdDiff = value; } }
        public ModulationType Mode { get { return mMode; } set { mMode = value; } }
        public bool IsPowerHigh { get { return IsHigh(mdPower); } }
        public bool IsPowerLow { get { return IsLow(mdPower); } }

        public override bool IsValid { get { return IsValidReading(mdPower); } }

        public static string MakeKey(int wavelength, TestDirections direction)
        {
            return string.Format("{0}_{1}", wavelength, direction);
        }

        protected override string MakeKey()
        {
            return MakeKey(Wavelength, Direction);
        }

        public override TestDataBase GetCopy()
        {
            return new PowerMeasurement(this);
        }
    }
}
