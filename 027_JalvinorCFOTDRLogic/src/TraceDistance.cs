using System;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Summary description for TraceDistance.
	/// </summary>
	public class TraceDistance : TraceSpan
	{
		#region Constructors

		/// <summary>
		/// Constructor for a given trace
		/// </summary>
		public TraceDistance(CTrace oTrace)
			: base(oTrace)
		{
		}


		/// <summary>
		/// Constructor with a given trace and raw distance
		/// </summary>
		public TraceDistance(CTrace oTrace, int nRawMillimeters)
			: base(oTrace, nRawMillimeters)
		{
		}


		#endregion //

		#region Functions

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
		/// Get the distance in the current units.
		/// </summary>
		public override float InCurrentUnits
		{
			get
			{
				return base.InCurrentUnits - moTrace.FrontPanelOffset.InCurrentUnits - moTrace.UserOffset.InCurrentUnits;

			}
			set
			{
				base.InCurrentUnits = value + moTrace.FrontPanelOffset.InCurrentUnits + moTrace.UserOffset.InCurrentUnits;
			}
		}


		/// <summary>
		/// Gets and sets the event travel measured from the beginning of the trace.
		/// setting the time will reset the position or distance of the occurance by creating an offset to the 
		/// front panel time and the "event distance measurement mode".
		/// </summary>
		public override int Time
		{
			get
			{
				return base.Time - moTrace.FrontPanelOffset.Time - moTrace.UserOffset.Time;
			}
			set
			{
				base.Time = value + moTrace.FrontPanelOffset.Time + moTrace.UserOffset.Time;
			}
		}


		/// <summary>
		/// Get the distance in the current units
		/// </summary>
		[Obsolete]
		public float InOffsetUnits
		{
			get
			{
				return InCurrentUnits;
			}
			set
			{
				InCurrentUnits =  value;
			}
		}


		/// <summary>
		/// Copy the distance parameter to the pass in distance
		/// </summary>
		public void CopyTo(TraceDistance oNewDistance)
		{
			oNewDistance.SetInUnits(this.DistanceUnits, GetInUnits(this.DistanceUnits));
		}

		/// <summary>
		/// Get the distance in the specified units
		/// </summary>
		public override float GetInUnits(DistanceUnitTypes eDistanceUnits)
		{
			return base.GetInUnits(eDistanceUnits) - moTrace.FrontPanelOffset.GetInUnits(eDistanceUnits) - moTrace.UserOffset.GetInUnits(eDistanceUnits);
		}


		/// <summary>
		/// Get and set the factor t = x/R where x is the distance and R is the total range.
		/// </summary>
		public float Fraction
		{
			get
			{
				if (moTrace.Range.RawMillimeters == 0)
				{
					return 1;
				}
				return ((float)base.RawMillimeters / moTrace.Range.RawMillimeters);
			}
			set
			{
				// Set the raw meters
				base.RawMillimeters = (int)(value * moTrace.Range.RawMillimeters);
			}
		}


		/// <summary>
		/// Set the distance in the specified units
		/// </summary>
		public override void SetInUnits(DistanceUnitTypes eDistanceUnits, float fValue)
		{
			base.SetInUnits(eDistanceUnits, fValue + moTrace.FrontPanelOffset.GetInUnits(eDistanceUnits) + moTrace.UserOffset.GetInUnits(eDistanceUnits));
		}


		#endregion Distance overrides //


		#region Event handler

		private void moTrace_DistanceUnitsChanged(object sender, EventArgs e)
		{
			base.DistanceUnits = moTrace.DistanceUnits;
		}

		#endregion //
		

		#region Overloaded functions

		public override bool Equals(object obj)
		{
			return (obj is TraceDistance) && this == (TraceDistance)obj;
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
		public static TraceSpan operator +(TraceDistance dist1, TraceDistance dist2)
		{
			TraceSpan distTraceSpan = new TraceSpan(dist1.Trace);
			distTraceSpan.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) + dist2.GetInUnits(dist1.DistanceUnits));
			distTraceSpan.DistanceUnits = dist1.DistanceUnits;
			return distTraceSpan;
		}

		/// <summary>
		/// Overloaded operator for subtraction
		/// </summary>
		public static TraceSpan operator -(TraceDistance dist1, TraceDistance dist2)
		{
			TraceSpan distTraceSpan = new TraceSpan(dist1.Trace);
			distTraceSpan.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) - dist2.GetInUnits(dist1.DistanceUnits));
			distTraceSpan.DistanceUnits = dist1.DistanceUnits;
			return distTraceSpan;
		}

		/// <summary>
		/// Overloaded operator for addition
		/// </summary>
		public static TraceDistance operator +(TraceDistance dist1, TraceSpan dist2)
		{
			TraceDistance distSum = new TraceDistance(dist1.Trace);
			distSum.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) + dist2.GetInUnits(dist1.DistanceUnits));
			distSum.DistanceUnits = dist1.DistanceUnits;
			return distSum;
		}

		/// <summary>
		/// Overloaded operator for subtraction
		/// </summary>
		public static TraceDistance operator -(TraceDistance dist1, TraceSpan dist2)
		{
			TraceDistance distDifference = new TraceDistance(dist1.Trace);
			distDifference.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) - dist2.GetInUnits(dist1.DistanceUnits));
			distDifference.DistanceUnits = dist1.DistanceUnits;
			return distDifference;
		}

		/// <summary>
		/// Overloaded operator for equals
		/// </summary>
		public static bool operator ==(TraceDistance dist1, TraceDistance dist2)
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
		public static bool operator !=(TraceDistance dist1, TraceDistance dist2)
		{
			return (!(dist1 == dist2));
		}

		/// <summary>
		/// Overloaded operator for greater than
		/// </summary>
		public static bool operator >(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) > dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Overloaded operator for less than
		/// </summary>
		public static bool operator <(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) < dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Overloaded operator for greater than or equal to
		/// </summary>
		public static bool operator >=(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) >= dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Overloaded operator for less than or equal to
		/// </summary>
		public static bool operator <=(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) <= dist2.GetInUnits(dist1.DistanceUnits));
		}

		#endregion //

		#endregion //

	}
}
