/*
 * One optical return loss reading, in dB, at one wavelength and direction.
 */
using System;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public class ORLMeasurement : MeasurementBase
    {
        /// <summary>
        /// The reading starts at the no-reading marker, so a measurement built without a reading is
        /// not valid.
        /// </summary>
        private double mdORL = INVALID_READING;

        public ORLMeasurement()
        {
        }

        public ORLMeasurement(int wavelength, double orl)
        {
            this.Wavelength = wavelength;
            mdORL = orl;
        }

        public ORLMeasurement(ORLMeasurement meas)
            : base(meas)
        {
            mdORL = meas.mdORL;
        }

        public double ORL { get { return mdORL; } set { mdORL = value; } }

        /// <summary>
        /// Validity follows the reading, not the wavelength as in the base class. Over- and
        /// under-range markers still count as valid.
        /// </summary>
        public override bool IsValid { get { return IsValidReading(mdORL); } }

        public override TestDataBase GetCopy()
        {
            return new ORLMeasurement(this);
        }
    }
}
