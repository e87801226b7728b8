using System;


namespace Jalvinor.CF.OTDR.Logic
{

	/// <summary>
	/// Summary description for IORDistance.
	/// </summary>
	public class IORDistance : Distance
	{
	
		#region Attributes
		private float mfIOR;
	
		#endregion Attributes //
	
		#region Constructors

		///<summary>
		///Empty constructor
		///</summary>
		public IORDistance()
		{
			mfIOR = OTDRConstants.DEFAULT_IOR;
		}
		
		///<summary>
		///Constructor with a given IOR
		///</summary>
		public IORDistance(float fIndexOfRefraction)
		{
			IndexOfRefraction = fIndexOfRefraction;
		}

		///<summary>
		///Constructor with has a default IOR and takes in a raw distance
		///</summary>
		public IORDistance(int nRawMillimeters) : base(nRawMillimeters)
		{
			IndexOfRefraction = OTDRConstants.DEFAULT_IOR;
		}
		
		///<summary>
		///Constructor with a given IOR and takes in a raw distance
		///</summary>
		public IORDistance(int nRawMillimeters, float fIndexOfRefraction) : base(nRawMillimeters)
		{
			IndexOfRefraction = fIndexOfRefraction;
		}

		///<summary>
		///Constructor with a default IOR and distance units that initialize the distance All distance operations
		///are done in these units.
		///</summary>
		public IORDistance(DistanceUnitTypes distanceUnits) : base(distanceUnits)
		{
			IndexOfRefraction = OTDRConstants.DEFAULT_IOR;
		}

		///<summary>
		///Constructor with a given distance and distance units that initialize the distance All distance operations
		///are done in these units. The distance is in the given units to start with, then is converted to millimeters.
		///</summary>
		public IORDistance(DistanceUnitTypes distanceUnits, float fDistance) : base(distanceUnits)
		{
			IndexOfRefraction = OTDRConstants.DEFAULT_IOR;

			InCurrentUnits = fDistance;
		}
		#endregion Constructors //

		#region Functions

		/// <summary>
		/// Set the IOR
		/// </summary>
		public float IndexOfRefraction
		{
			get { return mfIOR;}
			set
			{
				if(value < 1 || value > 2)
				{
					throw new ArgumentException("IndexOfRefraction must be between 1 and 2.", "TraceDistance.IndexOfRefraction");
				}
				mfIOR = value;
			}
		}

		/// <summary>
		/// Get the distance in the current units
		/// </summary>
		public override float InCurrentUnits
		{
			get
			{
				return base.InCurrentUnits * (OTDRConstants.DEFAULT_IOR/mfIOR);
			}
			set
			{
				base.InCurrentUnits = value / (OTDRConstants.DEFAULT_IOR / mfIOR);
			}
		}

		/// <summary>
		/// Get the distance in the specified units
		/// </summary>
		public override float GetInUnits(DistanceUnitTypes eDistanceUnits)
		{
			return base.GetInUnits(eDistanceUnits) * (OTDRConstants.DEFAULT_IOR / mfIOR);
		}
		/// <summary>
		/// Set the distance in the specified units
		/// </summary>
		public override void SetInUnits(DistanceUnitTypes eDistanceUnits, float fValue)
		{
			base.SetInUnits(eDistanceUnits, fValue / (OTDRConstants.DEFAULT_IOR / mfIOR));
		}
		
		#endregion Functions //
	
	}
}
