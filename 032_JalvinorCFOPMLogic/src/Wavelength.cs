using System;

namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// This class contains wavelength and its calibration data.
    /// </summary>
    public class Wavelength
    {
		#region member vars
        private int mnWavelength;
        private double mnCalData;
        /// <summary>
        /// Static read-only MinWavelength
        /// </summary>
        public static readonly int MinWavelength = 500;
        /// <summary>
        /// Static read-only MaxWavelength
        /// </summary>
        public static readonly int MaxWavelength = 2000;
        /// <summary>
        /// Static read-only InvalidWavelength
        /// </summary>
        public static readonly int InvalidWavelength = 0;
        #endregion
		#region Constructors
		/// <summary>
		/// Constructor:
		/// </summary>
        public Wavelength() : this(InvalidWavelength) { }
        /// <summary>
        /// Constructor: wavelength without calibration data
        /// </summary>
        /// <param name="wavelength">The wavelength</param>
        public Wavelength(int wavelength) : this(wavelength, 0){}
        /// <summary>
        /// Constructor: explicit values
        /// </summary>
        /// <param name="wavelength">The wavelength</param>
        /// <param name="calData">The calibration data</param>
        /// <remarks>The calibration data is not a property of the class.
        ///  Only a value that can be obtained from the instrument at a specific wavelength.
        /// </remarks>
        public Wavelength(int wavelength, double calData)
        {
            this.CurrentWavelength = wavelength;
            this.mnCalData = calData;
        }
        #endregion

        /// <summary>
        /// Get and Sets the current wavelength this object refers to.
        /// </summary>
        /// <remarks>Valid values are inclusively between MinWavelength and MaxWavelength,
        /// or the special value Wavelength.InvalidWavelength.</remarks>
        /// <exception cref="ArgumentOutOfRangeException">Wavelength is outside the range prescribed for it.</exception>
        public int CurrentWavelength
        {
            get { return mnWavelength; }
            set
            {
                if (value == InvalidWavelength)
                    mnWavelength = value;
                else if(value >= MinWavelength && value <= MaxWavelength)
                    mnWavelength = value;
                else throw new ArgumentOutOfRangeException("Wavelength must be between " 
                    + MinWavelength.ToString() + " and " 
                    + MaxWavelength.ToString() + ", inclusive." 
                    + " Or the special value: Wavelength.InvalidWavelength");
            }
        }

        /// <summary>
        /// A string representation of this class.
        /// </summary>
        /// <returns>The CurrentWavelength as a string value.</returns>
        public override string ToString()
        {
            return this.CurrentWavelength.ToString();
        }

        /// <summary>
        /// Get and set the calibrationd ata.
        /// </summary>
        public double CalibrationData
        {
            get { return mnCalData; }
            set { mnCalData = value; }
        }
    }
}
