using System;


namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Summary description for TraceSpan.
	/// </summary>
	public class TraceSpan : Distance
	{

		#region Attributes
		protected CTrace moTrace;
		#endregion Attributes //

		#region Constructors

		///<summary>
		///Constructor for a given trace
		///</summary>
		public TraceSpan(CTrace oTrace)
		{
			if (oTrace.Range.RawMillimeters == 0)
			{
				throw new ArgumentException("Set Trace Range first");
			}

			moTrace = oTrace;
			if (moTrace != null)
			{
				moTrace.DistanceUnitsChanged += new EventHandler(moTrace_DistanceUnitsChanged);
				base.DistanceUnits = moTrace.DistanceUnits;
			}
		}

		/// <summary>
		/// Constructor with a given distance
		/// </summary>
		public TraceSpan(CTrace oTrace, int nRawMillimeters) : base(nRawMillimeters)
		{
			moTrace = oTrace;
		}

		#endregion Constructors //

		#region Functions

		/// <summary>
		/// Associate this distance with a trace. Get and set functions for trace data points
		/// and distances depend on this association.
		/// </summary>
		public CTrace Trace
		{
			get
			{
				return moTrace;
			}
			set
			{
				moTrace = value;
			}
		}

		#region Distance Overrides
		/// <summary>
		/// Set and get the distance units in which the distance is maintained. All other
		/// distance properties and functions depend on these units for the meaning of
		/// their values. The general distance units are passed on to the trace.
		/// </summary>
		public override DistanceUnitTypes DistanceUnits
		{
			get
			{
				return moTrace.DistanceUnits;
			}
			set
			{
				base.DistanceUnits = value;
				moTrace.DistanceUnits = value;
			}
		}
			
		/// <summary>
		/// Get the distance in the current units
		/// </summary>
		public override float InCurrentUnits
		{
			get
			{
				return base.InCurrentUnits * moTrace.IORRatio;
			}
			set
			{
				base.InCurrentUnits = value / moTrace.IORRatio;
			}
		}
			
		/// <summary>
		/// Set and get the points distance
		/// </summary>
		public int Points
		{
			get
			{
				return (int)(((long)base.RawMillimeters * (long)(moTrace.DataPointCount - 1) + moTrace.Range.RawMillimetersDiv2) / moTrace.Range.RawMillimeters);
			}
			set
			{
				if (moTrace.DataPointCount > 1)
				{
					base.RawMillimeters = (int)(((long)value * (long)moTrace.Range.RawMillimeters / (moTrace.DataPointCount - 1)));
				}
			}
		}

		/// <summary>
		/// Get fractional points
		/// </summary>
		public float FractionalPoints
		{
			get
			{
				return ((float)((long)base.RawMillimeters * (long)(moTrace.DataPointCount - 1)) / moTrace.Range.RawMillimeters);
			}
		}

		/// <summary>
		/// Get the distance value of the trace range
		/// </summary>
		public Distance Range
		{
			get
			{
				return moTrace.Range;
			}
		}

		/// <summary>
		/// Get the IOR
		/// </summary>
		public float IndexOfRefraction
		{
			get{return moTrace.IOR;}
		}

		/// <summary>
		/// Copy the distance parameter to the pass in distance
		/// </summary>
		public void CopyTo(TraceSpan oNewDistance)
		{
			oNewDistance.SetInUnits(this.DistanceUnits, GetInUnits(this.DistanceUnits));
		}

		/// <summary>
		/// Get the distance in the specified units
		/// </summary>
		public override float GetInUnits(DistanceUnitTypes eDistanceUnits)
		{
			return base.GetInUnits(eDistanceUnits) * moTrace.IORRatio;
		}
		/// <summary>
		/// Set the distance in the specified units
		/// </summary>
		public override void SetInUnits(DistanceUnitTypes eDistanceUnits, float fValue)
		{
			base.SetInUnits(eDistanceUnits, fValue / moTrace.IORRatio);
		}
				
		#endregion
		

		#region Event handler

		private void moTrace_DistanceUnitsChanged(object sender, EventArgs e)
		{
			base.DistanceUnits = moTrace.DistanceUnits;
		}
	
		#endregion

		#region Overloaded functions
		public override bool Equals(object obj)
		{
			return (obj is TraceSpan) && this == (TraceSpan)obj;
		}

		/// <summary>
		/// Override this function to uniquely identify this instance.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		/// <summary>
		/// Overloaded operator for addition
		/// </summary>
		public static TraceSpan operator +(TraceSpan dist1, TraceSpan dist2)
		{
			TraceSpan distSum = new TraceSpan(dist1.Trace);
			distSum.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) + dist2.GetInUnits(dist1.DistanceUnits));
			distSum.DistanceUnits = dist1.DistanceUnits;
			return distSum;
		}

		/// <summary>
		/// Overloaded operator for subtraction
		/// </summary>
		public static TraceSpan operator -(TraceSpan dist1, TraceSpan dist2)
		{
			TraceSpan distDifference = new TraceSpan(dist1.Trace);
			distDifference.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) - dist2.GetInUnits(dist1.DistanceUnits));
			distDifference.DistanceUnits = dist1.DistanceUnits;
			return distDifference;
		}

		/// <summary>
		/// Overloaded operator for equals
		/// </summary>
		public static bool operator ==(TraceSpan dist1, TraceSpan dist2)
		{
			// if either of the objects are null, return whether they are both null
			if (((object)dist1 == null) || ((object)dist2 == null))
			{
				if (((object)dist1 == null) && ((object)dist2 == null))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			// else return the comparison
			return (dist1.GetInUnits(dist1.DistanceUnits) == dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Overloaded operator for not equals
		/// </summary>
		public static bool operator !=(TraceSpan dist1, TraceSpan dist2)
		{
			return (!(dist1 == dist2));
		}

		/// <summary>
		/// Overloaded operator for greater than
		/// </summary>
		public static bool operator >(TraceSpan dist1, TraceSpan dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) > dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Overloaded operator for less than
		/// </summary>
		public static bool operator <(TraceSpan dist1, TraceSpan dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) < dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Overloaded operator for greater than or equal to
		/// </summary>
		public static bool operator >=(TraceSpan dist1, TraceSpan dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) >= dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Overloaded operator for less than or equal to
		/// </summary>
		public static bool operator <=(TraceSpan dist1, TraceSpan dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) <= dist2.GetInUnits(dist1.DistanceUnits));
		}
		#endregion //

		public static float PointsToUnits(CTrace oTrace, int point, DistanceUnitTypes distUnits)
		{
			return 	(float)oTrace.Range.GetInUnits(distUnits) 
				* Convert.ToSingle(point) 
				/ Convert.ToSingle(oTrace.DataPointCount -1);
		}
		#endregion //

	}
}
