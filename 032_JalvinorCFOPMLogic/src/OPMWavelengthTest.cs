using Jalvinor.CF.Instrument.Logic;
using System.Xml.Serialization;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// Class stores dBm and its reference for a given wavelength.
	/// </summary>
    public class OPMWavelengthTest
    {
		#region Member variables
        private int mnWavelength;
        private double mdPowerReading;
        private double mdRef;
        private bool mbIsNewData;
		#endregion
		#region Instance Methods
		/// <summary>
		/// Constructor:
		/// </summary>
        public OPMWavelengthTest() : this(Jalvinor.CF.OPM.Logic.Wavelength.InvalidWavelength) { }
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="wavelength">The wavelength of the test</param>
        public OPMWavelengthTest(int wavelength) : this(wavelength, OPMBase.InvalidReading) { }
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="wavelength">The wavelength of the test</param>
		/// <param name="reference">The reference reading</param>
        public OPMWavelengthTest(int wavelength, double reference)
        {
            mnWavelength = wavelength;
            mdPowerReading = OPMBase.InvalidReading;
            mdRef = reference;
            mbIsNewData = false;
        }
		#endregion
		#region Properties
		/// <summary>
		/// This is the reading to compare to this.PowerInDBM
		/// </summary>
        public double Reference
        {
            get { return mdRef; }
            set
            {
                mdRef = value;
            }
        }
		/// <summary>
		/// Contains a valid power reading in dBm.
		/// </summary>
        public bool IsValid
        {
            get { return mdPowerReading != OPMBase.InvalidReading; }
        }

		/// <summary>
		/// Input power is below usable range.
		/// </summary>
        public bool IsLow
        {
            get { return mdPowerReading == OPMBase.Low; }
        }
		/// <summary>
		/// Input power is above usable range.
		/// </summary>
        public bool IsHigh
        {
            get { return mdPowerReading == OPMBase.High; }
        }

		/// <summary>
		/// Reference has been set and is a valid reading.
		/// </summary>
        public bool IsRefSet
        {
            get { return mdRef != OPMBase.InvalidReading; }
        }

		/// <summary>
		/// The wavelength associated with mdPowerReading
		/// </summary>
        public int Wavelength
        {
            get { return mnWavelength; }
            set
            {
                mnWavelength = value;
            }
        }

		/// <summary>
		/// Power reading in Watts
		/// </summary>
        public double PowerInWatts
        {
            get { return MathEx.DbmToWatts(this.PowerInDbm); }
        }

		/// <summary>
		/// Power reading in dBm associated with mnWavelength
		/// </summary>
        public double PowerInDbm
        {
            get 
            {
                mbIsNewData = false;
                return mdPowerReading; 
            }
            set
            {
                mbIsNewData = true;
                mdPowerReading = value;
            }
        }

		/// <summary>
		/// Difference between Reference and PowerInDBm
		/// </summary>
        public double Loss
        {
            get 
            {
                mbIsNewData = false;
                if (this.mdRef != OPMBase.InvalidReading && this.mdPowerReading != OPMBase.InvalidReading)
                    return this.mdRef - this.mdPowerReading;
                else return OPMBase.InvalidReading;
            }
        }

        /// <summary>
        /// New Data is in from the instrument since the last read 
        /// </summary>
        /// <remarks>
        /// Reading PowerInDbm or Loss will 
        /// cause it to reset to false.
        /// </remarks>
        public bool IsNewData
        {
            get { return mbIsNewData; }
        }

        /// <summary>
        /// Overrides the greater than operator to compare only the wavelengths.
        /// </summary>
        /// <remarks>
        /// This operator will return the result of comparing only the wavelengths
        /// of these two objects.
        /// </remarks>
        /// <param name="wave1">First wavelength</param>
        /// <param name="wave2">Second wavelength</param>
        public static bool operator >(OPMWavelengthTest wave1, OPMWavelengthTest wave2)
        {
            return (wave1.Wavelength > wave2.Wavelength) ? true : false;
        }

        /// <summary>
        /// Overrides the less than operator to compare only the wavelengths.
        /// </summary>
        /// <remarks>
        /// This operator will return the results of comparing only the wavelength values
        /// of the two objects.
        /// </remarks>
        /// <param name="wave1">First wavelenth</param>
        /// <param name="wave2">Second wavelength</param>
        public static bool operator <(OPMWavelengthTest wave1, OPMWavelengthTest wave2) 
        {
            return (wave1.Wavelength < wave2.Wavelength) ? true : false;
        }
        #endregion
    }
}
