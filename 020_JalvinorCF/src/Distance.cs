using System;

namespace Jalvinor.CF {

	/// <summary>
	/// Implementation of distance meauserement
	/// </summary>
	public class Distance : IsDirtyObject  {
        public class ValidateEventArgs : System.EventArgs
        {
            public readonly int Value;
            public ValidateEventArgs(int nValue) : base() {  Value = nValue; }
        }

        public delegate bool ValidateEvent(object sender, ValidateEventArgs e);

        #region Variables

        // IMPLEMENTERS NOTE:  When new member variables added, remember
        // to update CopyTo();

        /// <summary>Distance in integer mm</summary>
        private int mnDistance;

        /// <summary>1/2 distance in mm</summary>
        private int mnDistanceDiv2;

        /// <summary>Distance in time in ms</summary>
        private int mnDistanceTime;

        /// <summary>1/2 distance in float format, for high precision division</summary>
        private float mfDistanceDiv2;


		/// <summary>Units to display distance in (US Customary, SI, Metric</summary>
		private DistanceUnitTypes meDistanceUnits;
        #endregion

        #region public Events
        public event ValidateEvent Validate;

        protected virtual bool OnValidate(object sender, ValidateEventArgs e)
        {
            return (Validate == null) ? true : Validate(sender, e);
        }
        #endregion

        #region standard constructor stuff
        /// <summary>
        /// Constructor.
        /// </summary>
        public Distance() {
        }
        public Distance(int nRawMillimeters) {
            RawMillimeters = nRawMillimeters;
        }

        public Distance(DistanceUnitTypes distanceUnits) {
			meDistanceUnits = distanceUnits;
		}
		public Distance(DistanceUnitTypes distanceUnits, float fDistance) {
			meDistanceUnits = distanceUnits;
			InCurrentUnits = fDistance;
		}
		/// <summary>Copy of another distance (raw value and display units)</summary>
		public Distance(Distance distance) {
			distance.CopyTo(this);
		}
		#endregion


		#region Properties
		/// <summary>Distance Display Units</summary>
		public virtual DistanceUnitTypes DistanceUnits {
			get { return meDistanceUnits; }
			set {
				if (value != meDistanceUnits) {
					meDistanceUnits = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>Display Units Description</summary>
		public string DistanceUnitsAbbrev {
			get { return UnitsAbbrev(DistanceUnits); }
		}

		/// <summary>Get/Set Raw Millimeters</summary>
		public int RawMillimeters {
			get { return mnDistance; }
			set {
				// rely on event handlers to validate values
				if (value != mnDistance && OnValidate(this, new ValidateEventArgs(value))) {
					mnDistance = value;
					mnDistanceDiv2 = mnDistance >> 1;
                    mfDistanceDiv2 = mnDistanceDiv2;
					mnDistanceTime = mnDistance / TimeFactor;
					IsDirty = true;
				}
			}
		}

		/// <summary>True when the distance holds a measured (positive) value</summary>
		public bool IsValid {
			get { return mnDistance > 0; }
		}

		/// <summary>Get/Set 1/2 Distance</summary>
		public int RawMillimetersDiv2 {
			get { return mnDistanceDiv2; }
		}
		public float RawMillimetersDiv2F {
			get { return mfDistanceDiv2; }
		}

		public virtual int Time {
			get { return RawMillimeters / TimeFactor; }
			set { RawMillimeters = value * TimeFactor; } 
		}

		/// <summary>Convert Raw Millimeters to Current Units</summary>
		public virtual float InCurrentUnits {
			get {
				return Convert.ToSingle(RawMillimeters) * GetConversionFactor(DistanceUnits) / 1000f;
			}
			set {
				RawMillimeters = (int)Math.Ceiling(value * 1000f / GetConversionFactor(DistanceUnits));
			}
		}

        private const int TimeFactor = 20;
        #endregion

        #region Conversion Factors

        /// <summary>
        /// Conversion factor for Raw Millimeters to Millimeters
        /// </summary>
        public static readonly float MillimeterConversion = 1000.0f;

        /// <summary>
        /// Conversion factor for Raw Millimeters to Meters
        /// </summary>
        public static readonly float MeterConversion = 1.0f;

        /// <summary>
        /// Conversion factor for Raw Millimeters to Kilometers
        /// </summary>
        public static readonly float KilometerConversion = 0.001f;

        /// <summary>
        /// Conversion factor for Raw Millimeters to Feet
        /// </summary>
        public static readonly float FeetConversion = 3.280839f;

        /// <summary>
        /// Conversion factor for Raw Millimeters to Miles
        /// </summary>
        public static readonly float MilesConversion = 0.00062136f;

        /// <summary>
        /// Conversion factor for Raw Millimeters to Kilo Feet
        /// </summary>
        public static readonly float KiloFeetConversion = Distance.FeetConversion / 1000f;


        /// <summary>
        /// This function will return the correct conversion factor given a target distance
        /// unit type.  
        /// NOTE: The distance units are relative to 1 meter.
        /// </summary>
        protected float GetConversionFactor(DistanceUnitTypes DistanceUnits) {

			switch(DistanceUnits) {

				case DistanceUnitTypes.Feet : return Distance.FeetConversion;
				case DistanceUnitTypes.Kilofeet : return Distance.KiloFeetConversion;
				case DistanceUnitTypes.Kilometers : return Distance.KilometerConversion;
				case DistanceUnitTypes.Meters : return Distance.MeterConversion;
				case DistanceUnitTypes.Millimeters : return Distance.MillimeterConversion;
				case DistanceUnitTypes.Miles : return Distance.MilesConversion;

				default :
					throw new ArgumentException("Unknown Distance Unit: " + DistanceUnits);
			
			} // end of switch( DistanceUnit )
		
		}
        #endregion

        #region Methods
        /// <summary>
        /// Display default format
        /// </summary>
        public override string ToString() {
			return ToString(true);
		}

		/// <summary>
		/// Format the value in current units
		/// </summary>
		public string ToString(bool bThousandsSep) {
            return ToString(bThousandsSep, false);
		}

        public string ToString(bool bThousandsSep, bool bIncludeUnit)
        {
            return ToString(bThousandsSep, bIncludeUnit, null);
        }

        /// <summary>
        /// Value in current units, with the number formatted by the provider (null: current culture)
        /// </summary>
        public string ToString(bool bThousandsSep, bool bIncludeUnit, IFormatProvider provider)
        {
            string format = (bThousandsSep) ? "#,##0" : "0";

            switch (DistanceUnits)
            {
                case DistanceUnitTypes.Kilofeet:
                    format += ".000";
                    break;
                case DistanceUnitTypes.Kilometers:
                case DistanceUnitTypes.Miles:
                    format += ".0000";
                    break;
                case DistanceUnitTypes.Meters:
                    format += ".0";
                    break;
                default:
                    break;
            }
            string value = InCurrentUnits.ToString(format, provider);
            return bIncludeUnit ? String.Format("{0} {1}", value, DistanceUnitsAbbrev) : value;
        }

        /// <summary>
        /// Display units the application uses by default
        /// </summary>
        public static DistanceUnitTypes GlobalDistanceUnits
        {
            get { return meGlobalDistanceUnits; }
            set { meGlobalDistanceUnits = value; }
        }
        private static DistanceUnitTypes meGlobalDistanceUnits = DistanceUnitTypes.Feet;

		/// <summary>
		/// User format of current units in current display units ("{0:format}", {1}) value, units
		/// </summary>
		public string ToString(string strFormat, bool bIncludeUnit) {
            if (bIncludeUnit)
            {

                return String.Format("{0} {1}", InCurrentUnits.ToString(strFormat),
                    DistanceUnitsAbbrev);
            }
            return InCurrentUnits.ToString(strFormat);    
		}
		/// <summary>
		/// Return value expressed in specified units without changing member variables
		/// </summary>
		public virtual float GetInUnits(DistanceUnitTypes eDistanceUnits) {
			return RawMillimeters * GetConversionFactor(eDistanceUnits) / 1000f;
		}
		/// <summary>
		/// Sets distance using specified units
		/// </summary>
		public virtual void SetInUnits(DistanceUnitTypes eDistanceUnits, float fValue) {
			RawMillimeters = (int) (fValue * 1000f / GetConversionFactor(eDistanceUnits));
		}

		public void CopyTo(Distance newDist) {
			newDist.mnDistance = mnDistance;
			newDist.mnDistanceDiv2 = mnDistanceDiv2;
			newDist.mfDistanceDiv2 = mfDistanceDiv2;
			newDist.mnDistanceTime = mnDistanceTime;
			newDist.meDistanceUnits = meDistanceUnits;
		}

		/// <summary>
		/// Class Method - Get Abbreviated Units from enum
		/// </summary>
		public static string UnitsAbbrev(DistanceUnitTypes eDistanceUnits) {
			// Return something meaningful for the default case, because every time the UI throws
			// an exception, we see a Compact Framework dialog box!
			string strRet = "??";

			switch(eDistanceUnits) {
				case DistanceUnitTypes.Feet :		strRet = "ft";		break;
				case DistanceUnitTypes.Kilofeet : strRet = "kft";		break;
				case DistanceUnitTypes.Kilometers : strRet = "km";		break;
				case DistanceUnitTypes.Meters : strRet = "m";			break;
				case DistanceUnitTypes.Millimeters : strRet = "mm";		break;
				case DistanceUnitTypes.Miles : strRet = "mi";			break;
			}

			return strRet;

		}

        #endregion

        #region overridden operators
        /// <summary>
        /// Equality test.
        /// </summary>
        public override bool Equals(object obj)
		{
			return ( obj is Distance && this == (Distance)obj );
		}

		public override int GetHashCode()
		{
			return RawMillimeters.GetHashCode();
		}

        /// <summary>
        /// Addition operator.
        /// </summary>
        public static Distance operator +(Distance dist1, Distance dist2) {

			Distance distReturn = new Distance(dist1.DistanceUnits, dist1.InCurrentUnits + dist2.InCurrentUnits);
			distReturn.DistanceUnits = dist1.DistanceUnits;
			return distReturn;
		}

		/// <summary>
		/// Subtraction operator.
		/// </summary>
		public static Distance operator -(Distance dist1, Distance dist2) {

			Distance distReturn = new Distance(dist1.DistanceUnits, dist1.InCurrentUnits - dist2.InCurrentUnits);
			distReturn.DistanceUnits = dist1.DistanceUnits;
			return distReturn;
		}

		/// <summary>
		/// Equality operator.
		/// </summary>
        public static bool operator ==(Distance dist1, Distance dist2)        {
            // If both are null, or both are same instance, return true.
            if ((object)dist1 == null || (object)dist2 == null)
            {
                if ((object)dist1 == null && (object)dist2 == null) return true;
                return false;
            }

            return dist1.GetInUnits(dist1.DistanceUnits) == dist2.GetInUnits(dist1.DistanceUnits);
        }

		/// <summary>
		/// Inequality operator.
		/// </summary>
		public static bool operator !=(Distance dist1, Distance dist2) {
			return !(dist1 == dist2);
		}

		/// <summary>
		/// Greater than operator.
		/// </summary>
		public static bool operator >(Distance dist1, Distance dist2) {
			return dist1.GetInUnits(dist1.DistanceUnits) > dist2.GetInUnits(dist1.DistanceUnits);
		}

		/// <summary>
		/// Less than operator.
		/// </summary>
		public static bool operator <(Distance dist1, Distance dist2) {
			return dist1.GetInUnits(dist1.DistanceUnits) < dist2.GetInUnits(dist1.DistanceUnits);
		}

		/// <summary>
		/// Greater than or equal to operator.
		/// </summary>
		public static bool operator >=(Distance dist1, Distance dist2) {
			return dist1.GetInUnits(dist1.DistanceUnits) >= dist2.GetInUnits(dist1.DistanceUnits);
		}

		/// <summary>
		/// Less than or equal to operator.
		/// </summary>
		public static bool operator <=(Distance dist1, Distance dist2) {
			return dist1.GetInUnits(dist1.DistanceUnits) <= dist2.GetInUnits(dist1.DistanceUnits);
		}
        #endregion
    }	// end class Distance
}				// end namespace
