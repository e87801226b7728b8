/*
 * A Distance whose raw millimeters were measured at an assumed index of refraction (IOR). The
 * values shown and set in units are rescaled to the fiber's own IndexOfRefraction, so the same
 * raw distance reads shorter on a fiber with a higher index. Derived classes give AssumedIOR.
 */
using System;

namespace Jalvinor.CF
{
	/// <summary>
	/// Distance scaled by the fiber's index of refraction
	/// </summary>
	public class IORDistance : Distance
	{
		/// <summary>IOR used when none is given</summary>
		public const float DEFAULT_IOR = 1.4989623f;

		private float mfIOR;

		#region Constructors

		public IORDistance()
		{
			mfIOR = AssumedIOR;
		}

		public IORDistance(float fIndexOfRefraction)
		{
			IndexOfRefraction = fIndexOfRefraction;
		}

		public IORDistance(int nRawMillimeters)
			: base(nRawMillimeters)
		{
			mfIOR = AssumedIOR;
		}

		public IORDistance(int nRawMillimeters, float fIndexOfRefraction)
			: base(nRawMillimeters)
		{
			IndexOfRefraction = fIndexOfRefraction;
		}

		public IORDistance(DistanceUnitTypes distanceUnits)
			: base(distanceUnits)
		{
			mfIOR = AssumedIOR;
		}

		/// <summary>The distance is given in distanceUnits at the assumed IOR</summary>
		public IORDistance(DistanceUnitTypes distanceUnits, float fDistance)
			: base(distanceUnits)
		{
			mfIOR = AssumedIOR;
			InCurrentUnits = fDistance;
		}

		/// <summary>Copy of another IORDistance (raw value, units and IOR)</summary>
		public IORDistance(IORDistance distance)
		{
			distance.CopyTo(this);
			mfIOR = distance.mfIOR;
		}

		#endregion Constructors

		#region Properties

		/// <summary>IOR the raw millimeters are based on</summary>
		protected virtual float AssumedIOR
		{
			get { return DEFAULT_IOR; }
		}

		/// <summary>Index of refraction of the fiber (1 to 2)</summary>
		public float IndexOfRefraction
		{
			get { return mfIOR; }
			set
			{
				if (value < 1 || value > 2)
				{
					throw new ArgumentException("IndexOfRefraction must be between 1 and 2.", "IndexOfRefraction");
				}
				if (value != mfIOR)
				{
					mfIOR = value;
					IsDirty = true;
				}
			}
		}

		public override DistanceUnitTypes DistanceUnits
		{
			get { return base.DistanceUnits; }
			set
			{
				if (value != base.DistanceUnits)
				{
					base.DistanceUnits = value;
					OnPropertyChanged(this, new PropertyChangedEventArgs("DistanceUnits"));
				}
			}
		}

		/// <summary>Distance in the current units at the fiber's IOR</summary>
		public override float InCurrentUnits
		{
			get { return base.InCurrentUnits * (AssumedIOR / mfIOR); }
			set { base.InCurrentUnits = value / (AssumedIOR / mfIOR); }
		}

		#endregion Properties

		#region Methods

		public override float GetInUnits(DistanceUnitTypes eDistanceUnits)
		{
			return base.GetInUnits(eDistanceUnits) * (AssumedIOR / mfIOR);
		}

		public override void SetInUnits(DistanceUnitTypes eDistanceUnits, float fValue)
		{
			base.SetInUnits(eDistanceUnits, fValue / (AssumedIOR / mfIOR));
		}

		#endregion Methods
	}
}
