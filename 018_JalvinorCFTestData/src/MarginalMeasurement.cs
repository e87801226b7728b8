/*
 * Holds one power reading at one wavelength on top of MeasurementBase, which keeps the wavelength,
 * builds the key through MakeKey and judges readings through IsValidReading. Copies go through the
 * copy constructor, which GetCopy uses, while the obsolete CopyTo reaches the same state on an
 * existing object.
 */
using System;

namespace Jalvinor.CF.TestData
{
    public class MarginalMeasurement : MeasurementBase
    {
        #region Fields

        /// <summary>
        /// The power reading. IsValid is judged on this value alone.
        /// </summary>
        private double mdPower;

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the two-argument constructor with the base class's invalid wavelength and
        /// reading markers.
        /// </summary>
        public MarginalMeasurement()
            : this(MeasurementBase.INVALID_WAVELENGTH, MeasurementBase.INVALID_READING)
        {
        }

        public MarginalMeasurement(int wavelength, double power)
        {
            this.Wavelength = wavelength;
            this.Power = power;
        }

        public MarginalMeasurement(MarginalMeasurement meas)
            : base(meas)
        {
            // The base copy constructor has already copied the base state, so only the power is
            // added here.
            this.mdPower = meas.mdPower;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the power.
        /// </summary>
        /// <value>The power.</value>
        public double Power
        {
            get { return mdPower; }
            set { mdPower = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get a copy
        /// </summary>
        /// <returns></returns>
        public override TestDataBase GetCopy()
        {
            return new MarginalMeasurement(this);
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public override string Key
        {
            get 
            {
                return this.MakeKey();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public override bool IsValid
        {
            get
            {
                // Only the power is checked; the wavelength plays no part in IsValid.
                return IsValidReading(mdPower);
            }
        } 
        #endregion


        #region TestDataBase Members

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="dest">The dest.</param>
        [Obsolete("Use the copy constructor instead")]
        override public void CopyTo(TestDataBase dest)
        {
            // Whatever base.CopyTo copies comes first. The power is copied only when dest is a
            // MarginalMeasurement, so any other MeasurementBase type receives the base fields
            // alone.
            base.CopyTo(dest);
            MarginalMeasurement mmCopy = dest as MarginalMeasurement;
            if (mmCopy != null)
            {
                mmCopy.mdPower = this.mdPower;
            }
        }

        #endregion
    }
}
