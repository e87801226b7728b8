/*
 * Distance-valued setting that keeps a current Distance between a minimum and a maximum, compared
 * in raw millimetres, and steps it up or down in one of two ways. By default Inc and Dec move the
 * value by one whole unit in its current units, clamped to two integer limits. With
 * UseAdjValMethod set, they add a unit-dependent step from AdjVal and clamp against MinVal and
 * MaxVal through CheckRangeMM. The last constructor in the chain does the real setup. Handlers on
 * the Validate events of the value and both bounds keep the current value inside the bounds.
 */
using System;
using System.Text;

namespace Jalvinor.CF.Settings
{
    public class DistanceSettingBaseGen : SettingValuesBase<Distance, DistanceUnitTypes, GenericDistance>
    {
        /// <summary>
        /// These integer limits are used only by the plain Inc and Dec path, which compares them
        /// with the value in its current units. They stay at the full Int32 range unless the
        /// constructor that takes upperLimit and lowerLimit replaces them.
        /// </summary>
        private readonly int UPPER_LIMIT = Int32.MaxValue;
        private readonly int LOWER_LIMIT = Int32.MinValue;
        /// <summary>
        /// When true, Inc and Dec hand off to Inc2 and Dec2. Those step by AdjVal and clamp against
        /// MinVal and MaxVal in millimetres, instead of stepping by one unit against the integer
        /// limits.
        /// </summary>
        private bool mUseAdjValMethod;
		
        
        #region constructors
		public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, string labelNoDots, string label)
			: this(eDistanceUnits, fDistance, labelNoDots, label, "", "")
        {
        }

		/// <summary>
		/// Uses the widest bounds, Distance objects built from Int32.MinValue and Int32.MaxValue,
		/// as the minimum and maximum.
		/// </summary>
		public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, string labelNoDots, string label, string help, string helpTitle)
			: this(eDistanceUnits, fDistance, new Distance(Int32.MinValue), new Distance(Int32.MaxValue), labelNoDots, label, help, helpTitle)
		{ 
		}

        /// <summary>
        /// Keeps the same widest MinVal and MaxVal but stores the given integers as the Inc and Dec
        /// limits; the upper limit is the earlier of the two parameters.
        /// </summary>
        public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, int upperLimit, int lowerLimit, string labelNoDots, string label, string help, string helpTitle)
            : this(eDistanceUnits, fDistance, new Distance(Int32.MinValue), new Distance(Int32.MaxValue), labelNoDots, label, help, helpTitle)
        {
            UPPER_LIMIT = upperLimit;
            LOWER_LIMIT = lowerLimit;
        }

        /// <summary>
        /// Passes the units as the base value and two separate Distance objects of the given
        /// distance as default and current value. It also passes a step of one unit, zero decimal
        /// places, and empty format and units strings.
        /// </summary>
        public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, Distance minVal, Distance maxVal, string labelNoDots, string label, string help, string helpTitle)
            : base(eDistanceUnits, new Distance(eDistanceUnits, fDistance), new Distance(eDistanceUnits, fDistance), minVal, maxVal, new Distance(eDistanceUnits, 1f),0, "","",labelNoDots, label, help, helpTitle)
        {
            // no Inits		
            CheckRangeMM(RawValue);
            // The initial value has just been clamped into the bounds by millimetres; the bounds
            // are then switched to the setting's units so they match the value.
            MinVal.DistanceUnits = eDistanceUnits;
            MaxVal.DistanceUnits = eDistanceUnits;
            // end no Inits

            RawValue.Validate += new Distance.ValidateEvent(mValue_Validate);
            // Handlers are attached only after the initial clamp and unit changes. The value's
            // handler rejects out-of-range millimetre values, and the bound handlers pull the
            // current value inside a new minimum or maximum.
            MinVal.Validate += new Distance.ValidateEvent(mMin_Validate);
            MaxVal.Validate += new Distance.ValidateEvent(mMax_Validate);
        } 
        #endregion
                
        #region Props

        /// <summary>
        /// Selects the stepping mode of Inc and Dec; false unless set.
        /// </summary>
        public bool UseAdjValMethod
        {
            get { return mUseAdjValMethod; }
            set { mUseAdjValMethod = value; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Step size for Inc2 and Dec2 in the value's current units: 1 for Meter and kMeter, 0.001
        /// for Inch and Yard, 0.0002 for Foot, and 0.1 for any other unit.
        /// </summary>
        protected float AdjVal()
        {
            float fRet;
            switch (RawValue.DistanceUnits)
            {
                default:
                    fRet = 0.1f;
                    break;
                case DistanceUnitTypes.Meter:
                case DistanceUnitTypes.kMeter:
                    fRet = 1f;
                    break;
                case DistanceUnitTypes.Inch:
                case DistanceUnitTypes.Yard:
                    fRet = 0.001f;
                    break;
                case DistanceUnitTypes.Foot:
                    fRet = 0.0002f;
                    break;
            }//end switch
            return fRet;
        }


        /// <summary>
        /// Writes dist into RawValue by raw millimetres, clamped to MinVal or MaxVal, and returns
        /// false when clamping was needed. It mutates the existing RawValue object rather than
        /// assigning a new one, so the RawValue setter and its exception are not involved.
        /// </summary>
        protected bool CheckRangeMM(Distance dist)
        {
            bool bRet = true;
            if (dist.RawMillimeters < MinVal.RawMillimeters)
            {
                RawValue.RawMillimeters = MinVal.RawMillimeters;
                bRet = false;
            }
            else if (dist.RawMillimeters > MaxVal.RawMillimeters)
            {
                RawValue.RawMillimeters = MaxVal.RawMillimeters;
                bRet = false;
            }
            else
            {
                RawValue.RawMillimeters = dist.RawMillimeters;
            }
            return bRet;
        }
        /// <summary>
        /// Works on a copy so the current value changes only through CheckRangeMM. The copy gets
        /// the value's units so the step is added in those units. For example, 5 m plus the 1 m
        /// step gives 6 m, which is stored if within range; otherwise the maximum is stored and
        /// false returned. When Validate() fails, nothing changes and true is returned.
        /// </summary>
        protected virtual bool Inc2()
        {
            if (!Validate()) { return true; }
            Distance tempDist = new Distance(RawValue.RawMillimeters);
            tempDist.DistanceUnits = RawValue.DistanceUnits;
            tempDist.InCurrentUnits += AdjVal();
            return CheckRangeMM(tempDist);
        }


        /// <summary>
        /// Mirror of Inc2: subtracts the AdjVal step and clamps at MinVal.
        /// </summary>
        protected virtual bool Dec2()
        {
            if (!Validate()) { return true; }

            Distance tempDist = new Distance(RawValue.RawMillimeters);
            tempDist.DistanceUnits = RawValue.DistanceUnits;
            tempDist.InCurrentUnits -= AdjVal();
            return CheckRangeMM(tempDist);
        }
        #endregion

        /// <summary>
        /// Shows the value's own text followed by a space and its unit abbreviation.
        /// </summary>
        public override string Value
        {
            get 
            {
                return RawValue.ToString() + " " + RawValue.DistanceUnitsAbbrev; 
            }
        }

        /// <summary>
        /// <para>The current value. If the caller tries to set a value less than</para>
        /// <para>the minimum or greater than the maximum, an ArgumentException</para>
        /// <para>is thrown</para>
        /// </summary>
        /// <exception cref="ArgumentException"/>
        public override Distance RawValue
        {
            get { return base.RawValue; }
            set
            {
                // Checks through the MinVal and MaxVal properties, so an out-of-range assignment
                // throws before the stored value changes.
                if (value < MinVal || value > MaxVal)
                {
                    string msg = string.Format(Localizer.GetString("ThresholdBetween"), Label, MinVal, MaxVal);
                    throw new System.ArgumentException(msg, Localizer.GetString("GroupIndex"));
                }
                //else
                base.RawValue = value;
            }
        }

        /// <summary>
        /// Shortcut to RawValue.DistanceUnits
        /// </summary>
        public DistanceUnitTypes DistanceUnits
        {
            get { return RawValue.DistanceUnits; }
            set
            {
                // Units change on the value and both bounds together so later comparisons and
                // displays agree; when Validate() fails, the change is silently skipped.
                if (!Validate()) { return; }
                // else
                RawValue.DistanceUnits = value;
                MinVal.DistanceUnits = value;
                MaxVal.DistanceUnits = value;
            }
        }
        /// <summary>
        /// Edit precision per unit: 4 decimal places for Foot, Inch and Yard, 1 for every other
        /// unit.
        /// </summary>
        public virtual int EditDecimalPlaces
        {
            get
            {
                int iRet = 0;
                switch (DistanceUnits)
                {
                    default:
                        iRet = 1;
                        break;
                    case DistanceUnitTypes.Foot:
                    case DistanceUnitTypes.Inch:
                    case DistanceUnitTypes.Yard:
                        iRet = 4;
                        break;
                }
                return iRet;
            }
        }
        /// <summary>
        /// Plain mode steps by exactly 1 in current units, so 7 becomes 8 and true is returned. A
        /// value already at or above UPPER_LIMIT, or below LOWER_LIMIT, is set to that limit and
        /// false is returned without a step.
        /// </summary>
        public override bool Inc()
        {
            if (mUseAdjValMethod)
            {
                return Inc2();
            }

            if (RawValue.InCurrentUnits < LOWER_LIMIT)
            {
                RawValue.InCurrentUnits = LOWER_LIMIT;
                return false;
            }
            else if (RawValue.InCurrentUnits >= UPPER_LIMIT)
            {
                RawValue.InCurrentUnits = UPPER_LIMIT;
                return false;
            }
            else
                RawValue.InCurrentUnits += 1f;

            return true;
        }

        /// <summary>
        /// Same as Inc in reverse. Here being at or below LOWER_LIMIT is the blocking case, and
        /// only a value strictly above UPPER_LIMIT is pulled down.
        /// </summary>
        public override bool Dec()
        {
            if (mUseAdjValMethod)
            {
                return Dec2();
            }

            if (RawValue.InCurrentUnits <= LOWER_LIMIT)
            {
                RawValue.InCurrentUnits = LOWER_LIMIT;
                return false;
            }
            else if (RawValue.InCurrentUnits > UPPER_LIMIT)
            {
                RawValue.InCurrentUnits = UPPER_LIMIT;
                return false;
            }
            else
                RawValue.InCurrentUnits -= 1f;

            return true;
        }



        /// <summary>
        /// Validate handler for the current value: e.Value, in raw millimetres, is accepted only
        /// when it lies within MinVal and MaxVal inclusive. A null bound places no limit on that
        /// side.
        /// </summary>
        bool mValue_Validate(object sender, Distance.ValidateEventArgs e)
        {
            if (MinVal != null && e.Value < MinVal.RawMillimeters)
            {
                return false;
            }
            if (MaxVal != null)
                return e.Value <= MaxVal.RawMillimeters;

            return true;
        }

        /// <summary>
        /// When the minimum is validated with a millimetre value above the current value, the
        /// current value is raised to it; the new minimum itself is always accepted.
        /// </summary>
        bool mMin_Validate(object sender, Distance.ValidateEventArgs e)
        {
            // ok to use e.Value since the event isn't cancelable
            if (RawValue.RawMillimeters < e.Value)
                RawValue.RawMillimeters = e.Value;
            return true;
        }

        /// <summary>
        /// Counterpart for the maximum: lowers the current value to a new maximum below it.
        /// </summary>
        bool mMax_Validate(object sender, Distance.ValidateEventArgs e)
        {
            // ok to use e.Value since the event isn't cancelable
            if (RawValue.RawMillimeters > e.Value)
                RawValue.RawMillimeters = e.Value;
            return true;
        }
    }
}
