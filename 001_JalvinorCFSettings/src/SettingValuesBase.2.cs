/*
 * Holds a numeric setting that keeps a current value between a minimum and a maximum and moves it
 * by a step amount, and a distance version that works in millimetres and in the chosen display
 * units. The generic class stores every value as GenericValue<TThis, TGen>, converting to and from
 * TThis at each property. Inc, Dec and the RawValue setter clamp or refuse values outside the
 * range and raise OnSettingChanged after a change. Value builds display text from a format string,
 * a units suffix and an optional table of special texts keyed by formatted values. The distance
 * class chooses between stepping one whole unit between two integer limits and stepping by AdjVal
 * in the current units.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;



namespace Jalvinor.CF.Settings
{
  /// <summary>
  /// Generic numeric setting whose TThis values are converted through GenericValue&lt;TThis,
  /// TGen&gt; for comparison, arithmetic and formatting, while TBase is passed on to SettingBase.
  /// </summary>
  public class SettingValuesBase<TThis, TBase, TGen> : SettingBase<TBase> where TGen : IGenericValues<TThis>, new()
  {
      /// <summary>
      /// Fixed at construction; Value compares the current value against it when choosing a special
      /// text.
      /// </summary>
      private readonly GenericValue<TThis, TGen> DefaultValue; 
      private GenericValue<TThis, TGen> mCurVal;
      private GenericValue<TThis, TGen> mMinVal;
      private GenericValue<TThis, TGen> mMaxVal;
      private GenericValue<TThis, TGen> mAdjAmt;
      /// <summary>
      /// The field initialisers are always replaced, because every constructor chain ends in the
      /// full constructor, which assigns these fields.
      /// </summary>
      private int mDecPlaces = 1;
      private string mStrFormat = "##.0";
      private string mStrUnits = "dB";
      /// <summary>
      /// When true, Inc and Dec do nothing and return false; the RawValue setter ignores this flag.
      /// </summary>
      private bool mbFixedSettings = false;
      private bool mbSpecialFormat = false;
      /// <summary>
      /// Stays null until SetSpecialValues is first called. Keys are values formatted with
      /// mStrFormat, so two values that format to the same text share one entry.
      /// </summary>
      private Hashtable mhtSpecialValues;
 

      /// <summary>
      /// Uses a default step of 0.1, converted from float through GenericValue, and the defaults of
      /// the next overload.
      /// </summary>
      public SettingValuesBase(TThis defVal, TThis curVal, TThis minVal, TThis maxVal, string label)
          : this(defVal, curVal, minVal, maxVal, (TThis)((GenericValue<TThis, TGen>)0.1f), label) { }

      /// <summary>
      /// Fills in one decimal place, format "##.0", units "dB" and empty help text.
      /// </summary>
      public SettingValuesBase(TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, string label)
          : this(default(TBase), defVal, curVal, minVal, maxVal, adjAmt, 1, "##.0", "dB", label, "", "") { }

      public SettingValuesBase(TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, int decPlaces,
         string strFormat, string unitsDisplay, string label)
          : this(default(TBase), defVal, curVal, minVal, maxVal, adjAmt, decPlaces, strFormat, unitsDisplay, label, "", "") { }

      public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, string label)
          : this(initBaseVal, defVal, curVal, minVal, maxVal, (TThis)((GenericValue<TThis, TGen>)0.1f), label) { }

      public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, string label)
          : this(initBaseVal, defVal, curVal, minVal, maxVal, adjAmt, 1, "##.0", "dB", label, "", "") { }

      public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, int decPlaces,
          string strFormat, string unitsDisplay, string label)
          : this(initBaseVal, defVal, curVal, minVal, maxVal, adjAmt, decPlaces, strFormat, unitsDisplay, label, "", "") { }
    
      
      /// <summary>
      /// All other constructors end here. The values are stored as given without any range check,
      /// so callers must pass a curVal between minVal and maxVal.
      /// </summary>
      public SettingValuesBase(TBase initBaseVal, TThis defVal, TThis curVal, TThis minVal, TThis maxVal, TThis adjAmt, int decPlaces,
          string strFormat, string unitsDisplay, string label, string help, string helpTitle)
          : base(initBaseVal, label, help, helpTitle)
      {
          DefaultValue = defVal;
          mCurVal = curVal;
          mMinVal = minVal;
          mMaxVal = maxVal;
          mAdjAmt = adjAmt;
          mDecPlaces = decPlaces;
          mStrFormat = strFormat;
          mStrUnits = unitsDisplay;
      }

      public bool FixedSettings
      {
          get { return mbFixedSettings; }
          set { mbFixedSettings = value; }
      }

      public override string Value
      {
          // Special texts are looked up by the current value formatted with mStrFormat, which is
          // the same text SetSpecialValues uses for its keys.
          get 
          {   //first check if this is a special case
              string strCurVal = mCurVal.ToString(mStrFormat, Localizer.FormatProvider);

              if (mbSpecialFormat && mhtSpecialValues != null)
              {
                   /* -- this is for the case where we want to display two special values, if one special value is 0 then the other cannot be 0
                    * and vice versa.
                    */
                  string strFormat = "{0} " + mStrUnits;
                  string strVal;

                  // The special text for the current value is used only when the current value
                  // also equals the default; in that case the table entry acts as the format
                  // string.
                  if (mhtSpecialValues.ContainsKey(strCurVal) && mCurVal == DefaultValue)
                  {
                      strFormat = (string)mhtSpecialValues[strCurVal];
                  }
                  else  //use the other special value or return default
                  {
                      GenericValue<TThis, TGen> defVal = DefaultValue;
                        
                      // The key of the default value is skipped, so the first other key the
                      // enumeration yields gives the format; if none differs, "{0} units" remains.
                      strCurVal = defVal.ToString(mStrFormat, Localizer.FormatProvider);  

                      IDictionaryEnumerator keysenum = mhtSpecialValues.GetEnumerator();
                      while (keysenum.MoveNext())
                      {
                        string key = (string)keysenum.Key;
                        if (key != strCurVal)
                        {
                          strFormat = (string)mhtSpecialValues[key];
                          break;
                        }
                      }

                  }
                  // The table entries in this mode are format strings with a {0} placeholder that
                  // receives the formatted current value.
                  strVal = String.Format(strFormat, mCurVal.ToString(mStrFormat, Localizer.FormatProvider));
                  return strVal;
              }
              else  //normal case
              {
                  if (mhtSpecialValues != null && mhtSpecialValues.ContainsKey(strCurVal))
                  {
                      // A matching special text replaces the number completely, so no units are
                      // added.
                      return (string)mhtSpecialValues[strCurVal];
                  }
                  else
                  {
                      string strUnits = "";
                      // The units suffix is added only when mStrUnits is non-empty; for example
                      // 12.4 with units "dB" shows as "12.4 dB".
                      if (mStrUnits != null && mStrUnits.Length > 0)
                      {
                          strUnits = " " + StrUnits;
                      }

                      return mCurVal.ToString(StrFormat, Localizer.FormatProvider) + strUnits;
                  }
              }
          }
      }


      /// <summary>
      /// returns the current unconverted value of the default value for setting group
      /// </summary>
      public TThis DefVal
      {
          get { return DefaultValue; }
      }
      
      /// <summary>
      /// returns the current unconverted value of the current value for setting group
      /// </summary>
      public virtual TThis RawValue
      {
          get { return mCurVal; }
          set 
          {
              // An unchanged value returns early, so OnSettingChanged is not raised.
              if (value == mCurVal) // no changes
              {
                  return;
              }

              // A value outside [min, max] is accepted only when its formatted text is a key in
              // the special values table; this lets markers such as an "off" value lie outside the
              // range.
              if (value < mMinVal || value > mMaxVal)
              {
                  //check if a special value
                  GenericValue<TThis, TGen> genVal = value;  //convert
                  string strNewVal = genVal.ToString(mStrFormat);

                  if (mhtSpecialValues == null || !mhtSpecialValues.ContainsKey(strNewVal))
                  {
                      //if not throw exception
                      string errMsg = String.Format(Localizer.GetString("ThresholdBetween"), Label, MinVal, MaxVal);
                      throw new ArgumentException(errMsg, Localizer.GetString("GroupIndex"));  //Localizer.GetString uses resx file to support localization of text
                  }                  
              }  

              // The new value is stored before the change event is raised, so handlers read the
              // new value.
              mCurVal = (GenericValue<TThis, TGen>)value;
              OnSettingChanged(this, new EventArgs());
          }
      }

      public virtual TThis MinVal
      {
          get { return mMinVal; }
          set
          {
              // Raising the minimum pulls the current value up to it; no change event is raised
              // for this.
              mMinVal = (GenericValue<TThis, TGen>)value;
              //move current value within range if needed
              if (mCurVal < mMinVal)
                  mCurVal = mMinVal;
          }
      }
      
      public virtual TThis MaxVal
      {
          get { return mMaxVal; }
          set
          {
              // Lowering the maximum pulls the current value down to it, again without a change
              // event.
              mMaxVal = (GenericValue<TThis, TGen>)value;
              //move current value within range if needed
              if (mCurVal > mMaxVal)
                  mCurVal = mMaxVal;
          }
      }

      public virtual TThis AdjAmt
      {
          get { return mAdjAmt; }
          set { mAdjAmt = (GenericValue<TThis, TGen>)value; }
      }

      public virtual int DecimalPlaces
      {
          get { return mDecPlaces; }
      }

      public virtual string StrFormat
      {
          get { return mStrFormat; }
      }

      public virtual string StrUnits
      {
          get { return mStrUnits; }
          set { mStrUnits = value; }
      }

      public bool SpecialValueFormat
      {
        get { return mbSpecialFormat; }
        set {mbSpecialFormat = value;}
      }

      /// <summary>
      /// Returns true only when the value moved. For example, with current 9.95, max 10 and step
      /// 0.1, the sum 10.05 is over max, so the value becomes 10 and true is returned; the next
      /// call finds current &gt;= max and returns false.
      /// </summary>
      public override bool  Inc()
      {
          if (mbFixedSettings)
              return false;
          //are we out of range?
          if (mCurVal >= (GenericValue<TThis, TGen>)MaxVal)
          {
              mCurVal = (GenericValue<TThis, TGen>)MaxVal;
              return false;
          }
          //will the adjustment take us out of range?
          if (mCurVal + (GenericValue<TThis, TGen>)AdjAmt > (GenericValue<TThis, TGen>)MaxVal)
          {
              mCurVal = (GenericValue<TThis, TGen>)MaxVal;
          }
          else
          {
              mCurVal = mCurVal + mAdjAmt;
          }
          OnSettingChanged(this, new EventArgs());
          return true;
      }

      /// <summary>
      /// Mirrors Inc toward the minimum: false when fixed or already at or below min; otherwise
      /// moves by the step, clamps at min, raises the event and returns true.
      /// </summary>
      public override bool Dec()
      {
          if (mbFixedSettings)
              return false;
          //are we out of range?
          if (mCurVal <= (GenericValue<TThis, TGen>)MinVal)
          {
              mCurVal = (GenericValue<TThis, TGen>)MinVal;
              return false;
          }
          //will the adjustment take us out of range?
          if (mCurVal - (GenericValue<TThis, TGen>)AdjAmt < (GenericValue<TThis, TGen>)MinVal)
          {
              mCurVal = (GenericValue<TThis, TGen>)MinVal;
          }
          else
          {
              mCurVal = mCurVal - mAdjAmt;
          }
          OnSettingChanged(this, new EventArgs());
          return true;
      }

      /// <summary>
      /// Setting a key a second time replaces its text. Because the key is the formatted value,
      /// callers must set the format before adding special values.
      /// </summary>
      public void SetSpecialValues(TThis key, string specialValue)
      {
          if (mhtSpecialValues == null )
          {
              mhtSpecialValues = new Hashtable(10);
          }
          GenericValue<TThis, TGen> genKey = key;  //convert
          string strNewKey = genKey.ToString(mStrFormat);
          if (mhtSpecialValues.ContainsKey(strNewKey))
          {
              mhtSpecialValues.Remove(strNewKey);
          }
          mhtSpecialValues.Add(strNewKey, specialValue);
       
      }

  }



  /// <summary>
  /// Distance setting stored in millimetres and shown in selectable units. Its base gets a step of
  /// one unit, no decimal places and empty format and units strings.
  /// </summary>
  public class DistanceSettingBaseGen : SettingValuesBase<Distance, DistanceUnitTypes, GenericDistance>
  {
        /// <summary>
        /// Bounds for the whole-unit stepping in Inc and Dec. They are set only by the constructor
        /// that takes them and stay at the Int32 extremes for the other constructors.
        /// </summary>
        private readonly int UPPER_LIMIT = Int32.MaxValue;
        private readonly int LOWER_LIMIT = Int32.MinValue;
        /// <summary>
        /// When true, Inc and Dec use Inc2 and Dec2, which step by AdjVal and clamp by millimetres
        /// instead of using the integer limits.
        /// </summary>
        private bool mUseAdjValMethod = false;
        private float mfSpecialAdjVal = 0;
        private bool mbUseSpecialAdjVal = false;

        public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, string label)
            : this(eDistanceUnits, fDistance, label, "", "") { }
        
        public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, string label, string help, string helpTitle)
            : this(eDistanceUnits, fDistance, (new Distance(Int32.MinValue)), (new Distance(Int32.MaxValue)), label, help, helpTitle) { }
        
        /// <summary>
        /// The parameter order is upperLimit, then lowerLimit; the min and max range stay at the
        /// Int32 extremes of millimetres.
        /// </summary>
        public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, int upperLimit, int lowerLimit, string label, string help, string helpTitle)
            : this (eDistanceUnits, fDistance, (new Distance(Int32.MinValue)), (new Distance(Int32.MaxValue)), label, help, helpTitle)
        {
            UPPER_LIMIT = upperLimit;
            LOWER_LIMIT = lowerLimit;

        }
        
        /// <summary>
        /// Default and current values are both built from fDistance in the given units.
        /// </summary>
        public DistanceSettingBaseGen(DistanceUnitTypes eDistanceUnits, float fDistance, Distance minVal, Distance maxVal, string label,
              string help, string helpTitle)
            : base(eDistanceUnits, (new Distance(eDistanceUnits, fDistance)), (new Distance(eDistanceUnits, fDistance)), minVal, maxVal, (new Distance(eDistanceUnits, 1)), 0, "", "", label, help, helpTitle)
        {
            // Clamps the starting value into [min, max] by millimetres before the validate
            // handlers are attached.
            CheckRangeMM(RawValue);
            MinVal.DistanceUnits = eDistanceUnits;
            MaxVal.DistanceUnits = eDistanceUnits;
            //prevent user from setting system to a value outside of limits.
            RawValue.Validate += new Distance.ValidateEvent(mValue_Validate);
            MinVal.Validate += new Distance.ValidateEvent(mMin_Validate);
            MaxVal.Validate += new Distance.ValidateEvent(mMax_Validate);
        }

          
      /// <summary>
      /// So Batch can use individual precisions with the API
      /// </summary>
      public DistanceUnitTypes DistanceUnits
      {
        get {return RawValue.DistanceUnits;}
        set
        {
          // The units change only when SettingBase.Validate() succeeds. It also sets
          // Distance.GlobalDistanceUnits, so the choice affects more than this setting.
          if (Validate())
          {
              Distance.GlobalDistanceUnits = value;
              RawValue.DistanceUnits = value;
              MinVal.DistanceUnits = value;
              MaxVal.DistanceUnits = value;
          }
        }
      }


      public bool UseAdjValMethod
      {
          get { return mUseAdjValMethod; }
          set { mUseAdjValMethod = value; }
      }

  
      /// <summary>
      /// Gives the step in current display units that Inc2 and Dec2 use. A value set through
      /// SetSpecialAdjValue overrides the per-unit table: 0.001 for meters, and 0.1 for millimetres
      /// and any other unit.
      /// </summary>
      protected float AdjVal()
      {  
          if (mbUseSpecialAdjVal)
          {
              return mfSpecialAdjVal; 
          }
          else
          {
          //adjustment value determines sensitivity of arrow keys
          //need to adjust by more for metric settings because preset is cm but cm increment is 1.
          //the other options are /0.0002, /0.001 and /1
          //if increment is too large dragging control becomes too sensitive
          switch (RawValue.DistanceUnits)
          {
              case DistanceUnitTypes.Meters:
                  return ((float).001);
              case DistanceUnitTypes.Millimeters:
              default:
                  return ((float).1);
          }
          }
        }

        //method to chech if mm value is within range of mm max and mm min values
        protected bool CheckRangeMM(Distance dist)
        {
            if (dist.RawMillimeters < MinVal.RawMillimeters)
            {
                RawValue.RawMillimeters = MinVal.RawMillimeters;
                return false;
            }
            else if (dist.RawMillimeters > MaxVal.RawMillimeters)
            {
                RawValue.RawMillimeters = MaxVal.RawMillimeters;
                return false;
            }
            else
            {
                RawValue.RawMillimeters = dist.RawMillimeters;
                return true;
            }
        }

        protected virtual bool Inc2()
        {
            // When Validate() fails the value is left alone and false is returned.
            if (!Validate())
                return false;
            // Works on a separate Distance built from the millimetres, so the step is added and
            // range checked before RawValue changes.
            Distance temp = new Distance(RawValue.RawMillimeters);
            //make sure the new Distance is set to be displayed in the correct units before incrementing
            temp.DistanceUnits = RawValue.DistanceUnits;
            // The step is applied in display units; in meters AdjVal is 0.001, so the temporary value
            // grows by one millimetre, converted to millimetres by Distance.
            temp.InCurrentUnits += AdjVal();
            return CheckRangeMM(temp);
        }

        protected virtual bool Dec2()
        {
            if (!Validate())
                return false;
            Distance temp = new Distance(RawValue.RawMillimeters);
            //make sure the new Distance is set to be displayed in the correct units before decrementing
            temp.DistanceUnits = RawValue.DistanceUnits; 
            temp.InCurrentUnits -= AdjVal();
            return CheckRangeMM(temp);
        }

        /// <summary>
        /// Also turns on UseAdjValMethod, so from now on Inc and Dec step by adjValue.
        /// </summary>
        public void SetSpecialAdjValue(float adjValue)
      {
        mUseAdjValMethod = true;
        mbUseSpecialAdjVal = true;
        mfSpecialAdjVal = adjValue;
      }

        //override base Value to return distance in current distance units plus units from RawValue instead of normal format
        public override string Value
        {
            // Uses Distance's own text and unit abbreviation, so the base format, units and
            // special values are not used here.
            get { return (RawValue.ToString() + " " + RawValue.DistanceUnitsAbbrev); }
        }

        public override Distance RawValue
        {
            get { return base.RawValue; }
            set
            {
                // Checks the range before the base setter runs, so an out-of-range value is
                // refused here even when the base table has a special text for it.
                if ((value < MinVal) || (value > MaxVal))
                {
                    string errMsg = String.Format(Localizer.GetString("ThresholdBetween"), Label, MinVal, MaxVal);
                    throw new ArgumentException(errMsg, Localizer.GetString("GroupIndex")); //Localizer.GetString uses resx file to support localization of text
                }
                base.RawValue = value;
            }
        }

         /// <summary>
         /// Gives the decimal places for editing: four for meters, and one for millimetres and any
         /// other unit.
         /// </summary>
         public virtual int EditDecimalPlaces
        {
            get
            {
                int placesNeeded = 0;
                switch (DistanceUnits)
                {
                    case DistanceUnitTypes.Meters:
                        placesNeeded = 4;
                        break;
                    case DistanceUnitTypes.Millimeters:
                    default:
                        placesNeeded = 1;
                        break;
                }
                return placesNeeded;
            }
        }

        /// <summary>
        /// Whole-unit stepping between LOWER_LIMIT and UPPER_LIMIT, measured in current units. For
        /// example, with limits 0 and 10, a value of 4 becomes 5 and returns true, and a value of
        /// 10 stays 10 and returns false.
        /// </summary>
        public override bool Inc()
        {
            if (mUseAdjValMethod)
                return Inc2(); 
            //method to increment one unit value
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
            {
                RawValue.InCurrentUnits = RawValue.InCurrentUnits + 1;
                return true;
            }
        }

        /// <summary>
        /// Mirrors Inc: at or below the lower limit it settles there, above the upper limit it is
        /// pulled down to it, and otherwise one unit is subtracted.
        /// </summary>
        public override bool Dec()
        {
            if (mUseAdjValMethod)
                return Dec2(); 
            //method to decrement one unit value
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
            {
                RawValue.InCurrentUnits = RawValue.InCurrentUnits - 1;
                return true;
            }


        }

        /// <summary>
        /// Refuses e.Value when it is below MinVal's or above MaxVal's millimetres; a null limit
        /// is not checked, and with neither the value is accepted.
        /// </summary>
        private bool mValue_Validate(object sender, Distance.ValidateEventArgs e)
        {
            if (MinVal != null && e.Value < MinVal.RawMillimeters)
                return false;
            if (MaxVal != null)
                return e.Value <= MaxVal.RawMillimeters;
            return true;
        }

        /// <summary>
        /// Moves RawValue up to the new minimum e.Value when it is below it. It always returns
        /// true, so the change is never refused.
        /// </summary>
        private bool mMin_Validate(object sender, Distance.ValidateEventArgs e)
        {
            if (RawValue.RawMillimeters < e.Value)
                RawValue.RawMillimeters = e.Value;
            return true;
        }

        /// <summary>
        /// Moves RawValue down to the new maximum e.Value when it is above it, and always returns
        /// true.
        /// </summary>
        private bool mMax_Validate(object sender, Distance.ValidateEventArgs e)
        {
            if (RawValue.RawMillimeters > e.Value)
                RawValue.RawMillimeters = e.Value;
            return true;
        }  //end private bool mMax_Validate
  }  //end public class DistanceSettingBaseGen
}  //end namespace Jalvinor.CF.Settings
