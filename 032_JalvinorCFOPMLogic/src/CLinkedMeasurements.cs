/*
 * Pairs the two directional power readings of one fiber at one wavelength and formats them for
 * display in whatever units the caller asks for. Add takes each CPowerReading, checks it against
 * the wavelength already held and puts it on the Z-to-A or A-to-Z side according to its Direction
 * text. For that side it keeps the value as two-decimal text (or as HIGH or LOW), the reference
 * and the units. AToZValue and ZToAValue read RequestedUnits on every call and pass the stored
 * text through GetValueInDB, GetValueInDBM or GetValueInWatts to produce a DisplayMeasurement.
 * DisplayMeasurement only carries a value string, a unit string and the HIGH, LOW and no-reference
 * flags.
 */
using System;
using Jalvinor.CF.Instrument.Logic;
using System.Xml.Serialization;

namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Holder for one displayed reading. IsHigh and IsLow mark readings that arrived as HIGH or
    /// LOW, and NoReference marks a dB request answered with the unconverted dBm number because the
    /// side had no reference.
    /// </summary>
    public class DisplayMeasurement
    {
        private bool mbIsHigh;
        private bool mbIsLow;
        private string msValue;
        private string msUnits;
        private bool mbNoRef;

        /// <summary>
        /// Value and Units start empty rather than null, so a returned measurement always has text
        /// until a conversion fills it.
        /// </summary>
        public DisplayMeasurement()
        {
            this.IsHigh = false;
            this.IsLow = false;
            msValue = string.Empty;
            msUnits = string.Empty;
        }

        public bool IsHigh
        {
            get { return mbIsHigh; }
            set {mbIsHigh = value;}
        }

        public bool IsLow
        {
            get { return mbIsLow; }
            set { mbIsLow = value; }
        }

        public string Value
        {
            get { return msValue; }
            set { msValue = value; }
        }

        public string Units
        {
            get { return msUnits; }
            set { msUnits = value; }
        }

        public bool NoReference
        {
            get { return mbNoRef; }
            set { mbNoRef = value; }
        }
    }

	/// <summary>
	/// Takes two power readings of one record and puts them together to form 2 linked readings
	/// </summary>
    public class CLinkedMeasurements
    {
        private string msFiberNumber;
        private int mnWavelength;
        private string msAtoZValue;
        private string msZtoAValue;
        /// <summary>
        /// Units text of the most recently added reading, whichever direction it came from. The
        /// conversions use the per-direction mCurrentUnits fields instead.
        /// </summary>
        private string msUnits;
        /// <summary>
        /// References copied from each side's reading. GetValueInDB treats OPMBase.InvalidReading
        /// here as meaning there is no reference.
        /// </summary>
        private double mnReferenceAZ;
        private double mnReferenceZA;
        /// <summary>
        /// The units the display properties convert to; starts as dB.
        /// </summary>
        private OPMUnits mReqUnits;
        /// <summary>
        /// Units each side was stored in, set by Add from the reading's Units text. Only dB or dBm
        /// are ever assigned.
        /// </summary>
        private OPMUnits mCurrentUnitsAZ;
        private OPMUnits mCurrentUnitsZA;
        /// <summary>
        /// Two fixed slots, one per reading. mnIndex is the next free slot, and once it passes the
        /// second slot Add throws.
        /// </summary>
        private CPowerReading[] mPowerReadings;
        private int mnIndex;
        /// <summary>
        /// Set when that side's reading arrived as LOW or HIGH, so the display properties return it
        /// without conversion.
        /// </summary>
        private bool mbAtoZInvalid;
        private bool mbZtoAInvalid;
        /// <summary>
        /// Instances reused by the display properties for results that need no conversion. The
        /// conversion methods return new instances instead.
        /// </summary>
        private DisplayMeasurement mMeasurementAtoZ;
        private DisplayMeasurement mMeasurementZtoA;
        /// <summary>
        /// Creates an empty instance of CLinkedMeasurements
        /// </summary>
        /// <remarks>Must call Add(CPowerReading reading) to add a Power Reading.</remarks>
        public CLinkedMeasurements()
        {
            msFiberNumber = string.Empty;
            mnWavelength = Jalvinor.CF.OPM.Logic.Wavelength.InvalidWavelength;
            msAtoZValue = string.Empty;
            msZtoAValue = string.Empty;
            mPowerReadings = new CPowerReading[2];
            mReqUnits = OPMUnits.dB;
            mnIndex = 0;
            mbAtoZInvalid = false;
            mbZtoAInvalid = false;
            mMeasurementAtoZ = new DisplayMeasurement();
            mMeasurementZtoA = new DisplayMeasurement();
        }

        public bool InvalidAtoZ
        {
            get {return mbAtoZInvalid;}
        }

        public bool InvalidZtoA
        {
            get { return mbZtoAInvalid; }
        }

        public OPMUnits RequestedUnits
        {
            get
            {
                return mReqUnits;
            }
            set
            {
                mReqUnits = value;
            }
        }
        #region properties

		/// <summary>
		/// The fiber number
		/// </summary>
        public string FiberNumber
        {
            get
            {
                return msFiberNumber;
            }
        }

		/// <summary>
		/// The wavelength of the two power readings.
		/// </summary>
        public int Wavelength
        {
            get
            {
                return mnWavelength;
            }
        }

		/// <summary>
		/// The CReading taken on at the <see cref="RequestedUnits"/>
		/// </summary>
        public DisplayMeasurement AToZValue
        {
            get
            {
                // The order of checks matters: a HIGH or LOW side is returned before any parsing,
                // because the conversions call double.Parse and would throw on that text.
                if (mbAtoZInvalid)
                {
                    if (msAtoZValue == "HIGH")
                        mMeasurementAtoZ.IsHigh = true;
                    else if (msAtoZValue == "LOW")
                        mMeasurementAtoZ.IsLow = true;
                    // Units is not set here, so it keeps whatever an earlier call stored on this
                    // shared instance.
                    mMeasurementAtoZ.Value = msAtoZValue;
                    return mMeasurementAtoZ;
                }
                // No conversion is needed when the side was stored in the requested units. The
                // stored two-decimal text is returned with the requested unit name, for example
                // "dBm".
                if (mCurrentUnitsAZ == mReqUnits)
                {
                    mMeasurementAtoZ.Value = msAtoZValue;
                    mMeasurementAtoZ.Units = this.mReqUnits.ToString();
                    return mMeasurementAtoZ;
                }
                // Reached with empty text when no A-to-Z reading was added. The shared instance is
                // returned without parsing, because parsing empty text would throw.
                if (msAtoZValue == string.Empty) return mMeasurementAtoZ;

                // Each conversion builds a new DisplayMeasurement from the stored text, the side's
                // reference and the units it was stored in.
                switch (mReqUnits)
                {
                    case OPMUnits.dB:
                        return GetValueInDB(msAtoZValue, mnReferenceAZ, mCurrentUnitsAZ);

                    case OPMUnits.dBm:
                        return GetValueInDBM(msAtoZValue, mnReferenceAZ, mCurrentUnitsAZ);

                    case OPMUnits.W:
                        return GetValueInWatts(msAtoZValue, mnReferenceAZ, mCurrentUnitsAZ);

                    default:
                        return mMeasurementAtoZ;
                }
            }
        }

		/// <summary>
		/// The CReading taken on at the <see cref="RequestedUnits"/> in the Z to A direction.
		/// </summary>
        public DisplayMeasurement ZToAValue
        {
            get
            {
                // Follows the same steps as AToZValue, using the Z-to-A fields and
                // mMeasurementZtoA.
                if (mbZtoAInvalid)
                {
                    if (msZtoAValue == "HIGH")
                        mMeasurementZtoA.IsHigh = true;
                    else if (msZtoAValue == "LOW")
                        mMeasurementZtoA.IsLow = true;
                    mMeasurementZtoA.Value = msZtoAValue;
                    return mMeasurementZtoA;
                }
                if (mCurrentUnitsZA == mReqUnits)
                {
                    mMeasurementZtoA.Value = msZtoAValue;
                    mMeasurementZtoA.Units = this.mReqUnits.ToString();
                    return mMeasurementZtoA;
                }
                if (msZtoAValue == string.Empty) return mMeasurementZtoA;

                switch (mReqUnits)
                {
                    case OPMUnits.dB:
                        return GetValueInDB(msZtoAValue, mnReferenceZA, mCurrentUnitsZA);

                    case OPMUnits.dBm:
                        return GetValueInDBM(msZtoAValue, mnReferenceZA, mCurrentUnitsZA);

                    case OPMUnits.W:
                        return GetValueInWatts(msZtoAValue, mnReferenceZA, mCurrentUnitsZA);

                    default:
                        return mMeasurementZtoA;
                }
            }
        }

        #endregion


        #region operation methods
		
		/// <summary>
		/// Adds a CPowerReading to this CLinkedMeasurements
		/// </summary>
		/// <param name="powerReading">The reading to add</param>
		/// <exception cref="IndexOutOfRangeException">
		/// Exception thrown when more than two power readings are added.
		/// </exception>
        public void Add(CPowerReading powerReading)
        {
            try
            {
                // mnIndex is incremented even when the store fails, so the third call and every
                // later call throws. The array's own exception is replaced by one with a clearer
                // message.
                mPowerReadings[mnIndex++] = powerReading;
            }
            catch (IndexOutOfRangeException)
            {
                throw new IndexOutOfRangeException("Error: Cant add more than two Power Readings to one CLinkedMeasurements");
            }

            // The reading has already taken a slot before this check, so a reading rejected here
            // for its wavelength still counts toward the two allowed. The first reading fixes the
            // wavelength, and later readings must match it exactly.
            if (mnWavelength == Jalvinor.CF.OPM.Logic.Wavelength.InvalidWavelength)
            {
                mnWavelength = powerReading.Wavelength;
            }
            else if (mnWavelength != powerReading.Wavelength)
            {
                throw new ArgumentException("Error: Wavelengths must match.");
            }


            // The fiber number is kept as text, taken from the first reading added.
            if (msFiberNumber.Length == 0)
                this.msFiberNumber = powerReading.FiberNumber.ToString();
            else if (mnWavelength.CompareTo(powerReading.Wavelength) != 0)
                throw new ArgumentException("Error: Fiber numbers must match.");

            // Only the exact text "Z to A" selects the Z-to-A side. Any other Direction, including
            // an empty one, is treated as A to Z.
            if (powerReading.Direction.CompareTo("Z to A") == 0)
            {
                // After a reading is accepted, its side's stored text is never empty, so a second
                // reading for the same side is rejected here.
                if (msZtoAValue.Length > 0)
                {
                    throw new ArgumentException("Error: Z to A was set previously");
                }
                else
                {
                    // HIGH and LOW are kept as text and mark the side invalid. Any other value
                    // must parse as a double, or double.Parse throws, and it is stored rounded to
                    // two decimals, so "-12.3" becomes "-12.30".
                    if (powerReading.Value == "LOW")
                    {
                        mbZtoAInvalid = true;
                        msZtoAValue = "LOW";
                    }
                    else if (powerReading.Value == "HIGH")
                    {
                        mbZtoAInvalid = true;
                        msZtoAValue = "HIGH";
                    }
                    else
                        msZtoAValue = double.Parse(powerReading.Value).ToString("0.00");
                    mnReferenceZA = powerReading.Reference;
                    msUnits = powerReading.Units;
                    // Only the exact text "dB" is recorded as dB. "dBm" and any other units text
                    // are recorded as dBm.
                    switch (msUnits)
                    {
                        case "dB":
                            mCurrentUnitsZA = OPMUnits.dB;
                            break;

                        case "dBm":
                            mCurrentUnitsZA = OPMUnits.dBm;
                            break;

                        default:
                            mCurrentUnitsZA = OPMUnits.dBm;
                            break;
                    }
                }
            }
            else
            {
                // Mirrors the Z-to-A branch for the A-to-Z side, with the same duplicate check,
                // HIGH/LOW handling and units mapping.
                if (msAtoZValue.Length > 0)
                {
                    throw new ArgumentException("Error: A to Z was set previously");
                }
                else
                {
                    if (powerReading.Value == "LOW")
                    {
                        mbAtoZInvalid = true;
                        msAtoZValue = "LOW";
                    }
                    else if (powerReading.Value == "HIGH")
                    {
                        mbAtoZInvalid = true;
                        msAtoZValue = "HIGH";
                    }
                    else
                        msAtoZValue = double.Parse(powerReading.Value).ToString("0.00");
                    mnReferenceAZ = powerReading.Reference;
                    msUnits = powerReading.Units;
                    switch (msUnits)
                    {
                        case "dB":
                            mCurrentUnitsAZ = OPMUnits.dB;
                            break;

                        case "dBm":
                            mCurrentUnitsAZ = OPMUnits.dBm;
                            break;

                        default:
                            mCurrentUnitsAZ = OPMUnits.dBm;
                            break;
                    }
                }
            }
        }

        #region alot of private methods
        /// <summary>
        /// Converts stored text to dBm. A dB value is treated as a loss below the reference: with
        /// reference -5.00 and reading 3.25, the result is -5.00 - 3.25 = -8.25 dBm. Text already
        /// in dBm is returned unchanged.
        /// </summary>
        private DisplayMeasurement GetValueInDBM(string Reading, double Ref, OPMUnits CurrentUnits)
        {
            DisplayMeasurement retVal = new DisplayMeasurement();
            retVal.Units = OPMUnits.dBm.ToString();
            if (CurrentUnits == OPMUnits.dB)
            {
                double value = double.Parse(Reading);
                double reference = Ref;

                value = reference - value;
                retVal.Value = value.ToString("0.00");
            }
            else
            {
                retVal.Value = Reading;
            }

            return retVal;
        }

        /// <summary>
        /// Converts by going through GetValueInDBM first. If that step throws, for example on text
        /// that does not parse, the original text is returned with empty Units.
        /// </summary>
        private DisplayMeasurement GetValueInWatts(string reading, double reference, OPMUnits currentUnits)
        {
            DisplayMeasurement retVal = new DisplayMeasurement();

            double newValue = OPMBase.InvalidReading;
            try
            {
                newValue = double.Parse(GetValueInDBM(reading, reference, currentUnits).Value);
            }
            catch (Exception)
            {
                retVal.Value = reading;
                return retVal;
            }
            // The dBm number goes to MathEx.DbmToWatts. MathEx.AutoRangeValue then receives the
            // result by reference and gives back a prefix string, which is joined in front of "W"
            // in Units. The value is shown with one decimal.
            newValue = MathEx.DbmToWatts(newValue);
            string units;
            MathEx.AutoRangeValue(ref newValue, out units);
            retVal.Value = newValue.ToString("0.0");
            retVal.Units = units + OPMUnits.W.ToString();
            return retVal;
        }

        /// <summary>
        /// Converts stored text to dB. From dBm, the loss is reference minus reading: reference
        /// -5.00 and reading -8.25 give 3.25 dB. If the reference is OPMBase.InvalidReading, the
        /// dBm number is kept and NoReference is set. Text already in dB is returned unchanged.
        /// </summary>
        private DisplayMeasurement GetValueInDB(string reading, double reference, OPMUnits units)
        {
            DisplayMeasurement retVal = new DisplayMeasurement();
            retVal.Units = OPMUnits.dB.ToString();
            if (units == OPMUnits.dBm)
            {
                double value = double.Parse(reading);
                if (reference != OPMBase.InvalidReading)
                {
                    value = reference - value;
                }
                else
                    retVal.NoReference = true;
                retVal.Value = value.ToString("0.00");
            }
            else
            {
                retVal.Value = reading;
            }
            return retVal;
        }
        #endregion
        #endregion
    }
}
