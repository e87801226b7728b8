/*
 * Common base of the measurements a fiber holds: wavelength, direction, time stamp and the
 * instruments that took the reading. Readings use fixed marker values for "no reading" and for
 * over- and under-range; all three are exact in float as well. The measurement type is the enum
 * member named like the runtime class.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public abstract class MeasurementBase : TestDataBase
    {
        public const double INVALID_READING = -9999.0;
        public const int INVALID_WAVELENGTH = 0;
        public const double HIGH_READING = 999.0;
        public const double LOW_READING = -999.0;

        private int mnWavelength = INVALID_WAVELENGTH;
        private TestDirections mDirection = TestDirections.AToZ;
        private DateTime mTimeStamp = DateTime.MinValue;
        private List<CInstrumentInfo> mInstruments = new List<CInstrumentInfo>();

        protected MeasurementBase()
        {
        }

        protected MeasurementBase(MeasurementBase src)
            : base(src)
        {
            CopyMeasurement(src, this);
        }

        /// <summary>
        /// Over- and under-range markers count as readings; only the "no reading" marker does not.
        /// </summary>
        public static bool IsValidReading(double value)
        {
            return !double.IsNaN(value) && value != INVALID_READING;
        }

        public static bool IsHigh(double value)
        {
            return value == HIGH_READING;
        }

        public static bool IsLow(double value)
        {
            return value == LOW_READING;
        }

        public int Wavelength
        {
            get { return mnWavelength; }
            set { mnWavelength = value; }
        }

        public TestDirections Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }

        public bool IsTimeStampValid
        {
            get { return mTimeStamp != DateTime.MinValue; }
        }

        public MeasurementType MeasurementType
        {
            get
            {
                string name = GetType().Name;
                if (Enum.IsDefined(typeof(MeasurementType), name))
                    return (MeasurementType)Enum.Parse(typeof(MeasurementType), name);
                return MeasurementType.None;
            }
        }

        public List<CInstrumentInfo> Instruments
        {
            get { return mInstruments; }
        }

        public virtual bool IsValid
        {
            get { return mnWavelength != INVALID_WAVELENGTH; }
        }

        /// <summary>
        /// One measurement of a kind per wavelength and direction, e.g. "LengthMeasurement_1310_AToZ".
        /// </summary>
        protected override string MakeKey()
        {
            return string.Format("{0}_{1}_{2}", MeasurementType, mnWavelength, mDirection);
        }

        public abstract TestDataBase GetCopy();

        public virtual void CopyTo(TestDataBase dest)
        {
            MeasurementBase meas = dest as MeasurementBase;
            if (meas != null)
                CopyMeasurement(this, meas);
        }

        private static void CopyMeasurement(MeasurementBase src, MeasurementBase dest)
        {
            dest.mnWavelength = src.mnWavelength;
            dest.mDirection = src.mDirection;
            dest.mTimeStamp = src.mTimeStamp;
            dest.mInstruments = new List<CInstrumentInfo>();
            foreach (CInstrumentInfo inst in src.mInstruments)
                dest.mInstruments.Add(new CInstrumentInfo(inst));
        }
    }
}
