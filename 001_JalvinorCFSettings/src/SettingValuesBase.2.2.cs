/*
 * Provides the base for numeric settings tied to a wavelength. Each holds a float value kept
 * within MinVal and MaxVal, formatted with StrFormat, and stepped by AdjAmt.
 */
using System;

namespace Jalvinor.CF.Settings
{
	public abstract class SettingValuesBase : SettingBase
	{
		private readonly float DefaultValue;
		
		private Wavelengths mWave;
		private float mCurVal;
		
		protected float mMinVal;
		protected float mMaxVal;
		protected float mAdjAmt = (float)0.1;
		protected int mDecPlaces = 1;
		protected string mStrFormat = "##.0";
		protected string mStrUnits = "dB";
		
		/// <summary>
		/// SetValues is virtual and runs here, so a subclass override executes before that
		/// subclass's own constructor body.
		/// </summary>
		public SettingValuesBase(Wavelengths wavelength, float initVal)
		{
			this.DefaultValue = initVal;
			this.mWave = wavelength;
			this.mCurVal = initVal;
			this.SetValues();
		}
		
		public Wavelengths Wavelength
		{
			get
			{
				return this.mWave;
			}
		}
		
		public override string Value
		{
			get
			{
				// With the default "##.0", 12.34 displays as "12.3".
				return this.mCurVal.ToString(this.StrFormat);
			}
		}
		
		public virtual float RawValue
		{
			get
			{
				return this.mCurVal;
			}
			set
			{
				// Out-of-range values throw rather than clamp, unlike Inc, Dec and the limit
				// setters.
				if(value < this.MinVal || value > this.MaxVal)
				{
					string s = string.Format(Localizer.GetString("ThresholdBetween"), this.Label, this.MinVal, this.MaxVal);
					throw new ArgumentException(s, Localizer.GetString("GroupIndex"));
				}
				this.mCurVal = value;
			}
		}
		
		public virtual float MinVal
		{
			get
			{
				return this.mMinVal;
			}
			set	
			{
				this.mMinVal = value;
				// Lowering the current value here keeps it within the new bound.
				if(this.mCurVal < this.mMinVal)
				{
					this.mCurVal = this.mMinVal;
				}
			}
		}
		
		public virtual float MaxVal
		{
			get
			{
				return this.mMaxVal;
			}
			set
			{
				this.mMaxVal = value;
				if(this.mCurVal > this.mMaxVal)
				{
					this.mCurVal = this.mMaxVal;
				}
			}
		}
		
		public virtual float AdjAmt
		{
			get
			{
				return this.mAdjAmt;
			}
		}
		
		public virtual int DecimalPlaces
		{
			get
			{
				return this.mDecPlaces;
			}
		}
		
		public virtual string StrFormat
		{
			get
			{
				return this.mStrFormat;
			}
		}
		
		public virtual string StrUnits
		{
			get
			{
				return this.mStrUnits;
			}
		}
		
		protected virtual void SetValues()
		{
			this.SetLabels();
		}
		
		/// <summary>
		/// Steps up, clamping at MaxVal. With MaxVal 10, AdjAmt 0.1 and value 9.95, the value
		/// becomes 10, the change event fires and true is returned. A further call returns false
		/// with no event.
		/// </summary>
		public override bool Inc()
		{
			if(this.mCurVal >= this.MaxVal)
			{
				this.mCurVal = this.MaxVal;
				return false;
			}
			
			if(this.mCurVal + this.AdjAmt > this.MaxVal)
			{
				this.mCurVal = this.MaxVal;
			}
			else
			{
				this.mCurVal += this.AdjAmt;
			}
			
			this.OnSettingChanged(this, new System.EventArgs());
			return true;
		}
		
		/// <summary>
		/// Mirrors Inc downward, clamping at MinVal and firing the change event only when the value
		/// actually moved.
		/// </summary>
		public override bool Dec()
		{
			if(this.mCurVal <= this.MinVal)
			{
				this.mCurVal = this.MinVal;
				return false;
			}
			
			if(this.mCurVal - this.AdjAmt < this.MinVal)
			{
				this.mCurVal = this.MinVal;
			}
			else
			{
				this.mCurVal -= this.AdjAmt;
			}
			
			this.OnSettingChanged(this, new System.EventArgs());
			return true;
		}
	}
}
