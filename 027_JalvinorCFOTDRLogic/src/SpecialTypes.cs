/*
 * Converts distances on a trace between raw millimetres, display units and data-point indices,
 * with the trace's IORRatio applied to every unit value. TraceSpan stores raw millimetres in its
 * Distance base, multiplies unit values by the trace's IORRatio on the way out and divides it back
 * out on the way in. TraceDistance builds on that and also subtracts the trace's front-panel and
 * user offsets, so it reads as a position along the fibre rather than a length. Both keep their
 * units tied to the trace, and their operators work in the first operand's units. The one-argument
 * constructors need a trace whose range is valid and non-zero.
 */
using Jalvinor.CF;
using Jalvinor.CF.Settings;
using System;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Distance object that integrally controls the trace DistanceUnits with respect to underlying Trace Object data
	/// </summary>
	public class TraceSpan : Distance
	{
		/// <summary>
		/// The trace every conversion reads from; its Range, DataPointCount, IORRatio and offsets
		/// are read on each call rather than cached, so changes to the trace show up at once.
		/// </summary>
		protected CTrace moTrace;

		/// <summary>
		/// Constructs a distance object that controls the displayed trace units
		/// </summary>
		/// <param name="oTrace"></param>
		public TraceSpan(CTrace oTrace)
		{
			// Point conversions divide by Range.RawMillimeters, so a zero or invalid range is
			// rejected here before any event is subscribed.
			if (!oTrace.Range.IsValid || oTrace.Range.RawMillimeters == 0)
				throw new ArgumentException("Set Trace Range first");
			moTrace = oTrace;
			if (moTrace != null)
			{
				// Keeps the base class's unit field in step when the trace's units are changed
				// from elsewhere.
				moTrace.DistanceUnitsChanged += new EventHandler(moTrace_DistanceUnitsChanged);
				base.DistanceUnits = moTrace.DistanceUnits;
				RawMillimeters = 0;
			}
		}

		/// <summary>
		/// Constructs a distance object that controls the displayed trace units with the specified initial value
		/// </summary>
		/// <param name="oTrace"></param>
		/// <param name="nRawMillimeters"></param>
		public TraceSpan(CTrace oTrace, int nRawMillimeters) : base(nRawMillimeters)
		{
			// Unlike the one-argument constructor, this overload neither checks the trace's range
			// nor subscribes to its unit changes.
			moTrace = oTrace;
		}

		/// <summary>
		/// Does not normally have to be public
		/// </summary>
		public CTrace Trace
		{
			get { return moTrace; }
			set { moTrace = value; }
		}

		/// <summary>
		/// Would normally not be used on a Distance object by itself, this DistanceUnits property replicates the
		/// DistanceUnits of the Trace object.
		/// </summary>
		public override DistanceUnitTypes DistanceUnits
		{
			// Reads the trace's units rather than the base field, so the answer reflects the trace
			// even if the base copy has not been updated.
			get { return moTrace.DistanceUnits; }
			set
			{
				// The base is set first so it matches at once; setting the trace's units then
				// raises DistanceUnitsChanged, whose handler writes the same value into the base
				// again.
				base.DistanceUnits = value;
				moTrace.DistanceUnits = value;
			}
		}

		public override float InCurrentUnits
		{
			get
			{
				// Display values carry the trace's IOR ratio: with a stored 10.0 and an IORRatio
				// of 1.02 this returns 10.2, and the setter divides 10.2 by 1.02 to store 10.0
				// again, so a read and write round trip keeps the stored value.
				return base.InCurrentUnits * moTrace.IORRatio;
			}
			set
			{
				base.InCurrentUnits = value / moTrace.IORRatio;
			}
		}

		/// <summary>
		/// Gets/sets the corresponding trace point from/to raw millimeters
		/// </summary>
		public int Points
		{
			get
			{
				// Rounds raw millimetres to a point index: with a 10000 mm range, 1001 points and
				// 2504 mm, the product is 2,504,000; with RawMillimetersDiv2 at 5000 the sum is
				// 2,509,000, and the integer division gives 250. The long arithmetic keeps the
				// product from overflowing an int on long ranges with many points.
				int nPoints = Convert.ToInt32(
					(((long)RawMillimeters * Convert.ToInt64(moTrace.DataPointCount - 1)) +
						moTrace.Range.RawMillimetersDiv2) / moTrace.Range.RawMillimeters);
				// The result is clamped to 0..DataPointCount-1, so it can index the trace data
				// even when the distance lies outside the range.
				if (nPoints >= moTrace.DataPointCount)
					nPoints = moTrace.DataPointCount - 1;
				if (nPoints < 0)
					nPoints = 0;
				return nPoints;
			}
			set
			{
				// The divisor is DataPointCount-1, so with fewer than two points the value is left
				// unchanged. The division truncates: point 250 on the trace above becomes 2500 mm,
				// which the getter maps back to 250.
				if (moTrace.DataPointCount > 1)
					RawMillimeters = Convert.ToInt32((Convert.ToInt64(value) * moTrace.Range.RawMillimeters) /
						Convert.ToInt64(moTrace.DataPointCount - 1));
			}
		}

		/// <summary>
		/// Returns the distance expressed in fractional trace points
		/// </summary>
		public float FractionalPoints
		{
			get
			{
				// Same conversion as Points but in floating point without rounding, so the fraction is kept; only the
				// upper end is clamped, so a negative distance gives a negative result.
				float fPoints = (float)(Convert.ToInt64(RawMillimeters) * Convert.ToInt64(moTrace.DataPointCount - 1)) / moTrace.Range.RawMillimeters;
				if (fPoints >= moTrace.DataPointCount)
					fPoints = moTrace.DataPointCount - 1;
				return fPoints;
			}
		}

		/// <summary>
		/// Allows read only access to the trace range
		/// </summary>
		public Distance Range
		{
			get { return moTrace.Range; }
		}

		/// <summary>
		/// To be used when IndexOfRefraction display is necessary (cursors)
		/// </summary>
		public float IndexOfRefraction
		{
			get { return moTrace.IOR; }
		}

		/// <summary>
		/// Include so auto synchronization of units does not occur when copying
		/// </summary>
		/// <param name="oNewDistance"></param>
		public void CopyTo(TraceSpan oNewDistance)
		{
			// Goes through SetInUnits in this object's units, so the target keeps its own unit
			// setting; the IOR ratio multiplied in by GetInUnits is divided out again by the
			// target's SetInUnits, using the target's trace.
			oNewDistance.SetInUnits(DistanceUnits, GetInUnits(DistanceUnits));
		}

		/// <summary>
		/// Values displayed should be displayed with current trace IOR mulitplication
		/// This function returns the value though without the current index of refraction
		/// multiplication.  For display purposed, use the InCurrentUnits property
		/// or the SetInUnits function
		/// </summary>
		/// <returns></returns>
		public override float GetInUnits(DistanceUnitTypes eDistanceUnits)
		{
			return base.GetInUnits(eDistanceUnits) * moTrace.IORRatio;
		}
		/// <summary>
		/// Values displayed should be displayed with current trace IOR mulitplication
		/// This function accounts for the IOR automatically and does NOT expect the calling unit
		/// to account for it. For display purpose, use the InCurrentUnits property
		/// or the SetInUnits fucntion
		/// </summary>
		/// <param name="eDistanceUnits"></param>
		/// <param name="fValue"></param>
		public override void SetInUnits(DistanceUnitTypes eDistanceUnits, float fValue)
		{
			base.SetInUnits(eDistanceUnits, (fValue / moTrace.IORRatio));
		}

		private void moTrace_DistanceUnitsChanged(object sender, EventArgs e)
		{
			base.DistanceUnits = moTrace.DistanceUnits;
		}

		/// <summary>
		/// The base class's function is overwritten, so we have to explicitly override this
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality goes through operator ==, which compares IOR-scaled values in this object's
			// units with exact float comparison.
			return (obj is TraceSpan) ? this == (TraceSpan)obj : false;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Permit + operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static TraceSpan operator +(TraceSpan dist1, TraceSpan dist2)
		{
			// The result is built on the first operand's trace, so that trace must have a valid,
			// non-zero range or the constructor throws. Both values are read in dist1's units with
			// their own trace's IOR ratio applied, summed, and stored after dividing by dist1's
			// ratio; when both share one trace the raw millimetres simply add.
			TraceSpan oDistance = new TraceSpan(dist1.Trace);
			oDistance.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) + dist2.GetInUnits(dist1.DistanceUnits));
			oDistance.DistanceUnits = dist1.DistanceUnits;
			return oDistance;
		}
		/// <summary>
		/// Permit - operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static TraceSpan operator -(TraceSpan dist1, TraceSpan dist2)
		{
			// Built the same way as +, so the result is negative when dist2 is the longer span.
			TraceSpan oDistance = new TraceSpan(dist1.Trace);
			oDistance.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) - dist2.GetInUnits(dist1.DistanceUnits));
			oDistance.DistanceUnits = dist1.DistanceUnits;
			return oDistance;
		}

		/// <summary>
		/// Permit == operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator ==(TraceSpan dist1, TraceSpan dist2)
		{
			// Two nulls are equal and one null is unequal; the casts to object keep the null tests
			// from calling this operator again.
			if ((object)dist1 == null || (object)dist2 == null)
			{
				if ((object)dist1 == null && (object)dist2 == null)
					return true;
				return false;
			}
			// dist2 is converted into dist1's units, so spans held in different units compare by
			// length.
			return (dist1.GetInUnits(dist1.DistanceUnits) == dist2.GetInUnits(dist1.DistanceUnits));
		}
		/// <summary>
		/// Permit != operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator !=(TraceSpan dist1, TraceSpan dist2)
		{
			return (!(dist1 == dist2));
		}
		/// <summary>
		/// Permit > operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator >(TraceSpan dist1, TraceSpan dist2)
		{
			// Unlike ==, the ordering operators need both operands to be non-null.
			return (dist1.GetInUnits(dist1.DistanceUnits) > dist2.GetInUnits(dist1.DistanceUnits));
		}
		/// <summary>
		/// Permit < operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator <(TraceSpan dist1, TraceSpan dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) < dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Permit >= operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator >=(TraceSpan dist1, TraceSpan dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) >= dist2.GetInUnits(dist1.DistanceUnits));
		}
		/// <summary>
		/// Permit <= operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator <=(TraceSpan dist1, TraceSpan dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) <= dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Static accessor for the PointsToUnits function
		/// </summary>
		/// <param name="oTrace"></param>
		/// <param name="point"></param>
		/// <param name="distUnits"></param>
		/// <returns></returns>
		static public float PointsToUnits(CTrace oTrace, int point, DistanceUnitTypes distUnits)
		{
			// Maps a point index to distance from the range alone, with no IOR scaling and no
			// clamping: point 250 on a 10 km range of 1001 points gives 10 * 250 / 1000 = 2.5 km.
			// With a single data point the float divisor is zero.
			return oTrace.Range.GetInUnits(distUnits) * Convert.ToSingle(point) / Convert.ToSingle(oTrace.DataPointCount - 1);
		}
	}

	/// <summary>
	/// Distance object that integrally controls the trace DistanceUnits with respect to underlying Trace Object data
	/// Differs from TraceSpan object by returning the actual distance to the index property
	/// </summary>
	public class TraceDistance : TraceSpan
	{
		/// <summary>
		/// Constructs a distance object that controls the displayed trace units
		/// </summary>
		/// <param name="oTrace"></param>
		public TraceDistance(CTrace oTrace) : base(oTrace) { }

		/// <summary>
		/// Constructs a distance object that controls the displayed trace units with the specified initial value
		/// </summary>
		/// <param name="oTrace"></param>
		/// <param name="nRawMillimeters"></param>
		public TraceDistance(CTrace oTrace, int nRawMillimeters) : base(oTrace, nRawMillimeters) { }

		/// <summary>
		/// Would normally not be used on a Distance object by itself, this DistanceUnits property replicates the
		/// DistanceUnits of the Trace object.
		/// </summary>
		public override DistanceUnitTypes DistanceUnits
		{
			get { return moTrace.DistanceUnits; }
			set
			{
				base.DistanceUnits = value;
				moTrace.DistanceUnits = value;
			}
		}

		public override float InCurrentUnits
		{
			get
			{
				// Turns the span from the trace start into a position: base.InCurrentUnits is
				// already IOR-scaled, and both offsets are subtracted in the same current units.
				// With 12.0, a front-panel offset of 0.5 and a user offset of 1.0 this reads 10.5,
				// and writing 10.5 stores 12.0 again.
				return base.InCurrentUnits - moTrace.FrontPanelOffset.InCurrentUnits - moTrace.UserOffset.InCurrentUnits;
			}
			set
			{
				base.InCurrentUnits = value + moTrace.FrontPanelOffset.InCurrentUnits + moTrace.UserOffset.InCurrentUnits;
			}
		}

		public override int Time
		{
			get
			{
				// Shifts the Time value by the same two offsets, each read through its own Time
				// property.
				return base.Time - moTrace.FrontPanelOffset.Time - moTrace.UserOffset.Time;
			}
			set
			{
				base.Time = value + moTrace.FrontPanelOffset.Time + moTrace.UserOffset.Time;
			}
		}

		/// <summary>
		/// Obsolete.
		/// Replace with InCurrentUnits - UserOffset.InCurrentUnits
		/// </summary>
		[Obsolete]
		public float InOffsetUnits
		{
			get { return InCurrentUnits - moTrace.UserOffset.InCurrentUnits; }
			set { InCurrentUnits = value + moTrace.UserOffset.InCurrentUnits; }
		}

		/// <summary>
		/// Include so auto synchronization of units does not occur when copying
		/// </summary>
		/// <param name="oNewDistance"></param>
		public void CopyTo(TraceDistance oNewDistance)
		{
			oNewDistance.SetInUnits(DistanceUnits, GetInUnits(DistanceUnits));
		}
		
		/// <summary>
		/// Returns the value less the front panel and user offsets
		/// </summary>
		/// <returns></returns>
		public override float GetInUnits(DistanceUnitTypes eDistanceUnits)
		{
			// Offsets are read in the requested unit, so this matches InCurrentUnits when the
			// requested unit is the current one.
			return base.GetInUnits(eDistanceUnits) - 
				moTrace.FrontPanelOffset.GetInUnits(eDistanceUnits) -
				moTrace.UserOffset.GetInUnits(eDistanceUnits);
		}

		/// <summary>
		/// Returns the fraction of the trace covered by this distance
		/// Returns 1.0 when the trace range is 0
		/// </summary>
		public float Fraction
		{
			get
			{
				if (moTrace.Range.RawMillimeters == 0)  // Prevent Divide By Zero
					return 1.0F;
				// Uses raw millimetres, so neither the offsets nor the IOR ratio affect the
				// fraction: 2500 mm of a 10000 mm range gives 0.25.
				return (float)(RawMillimeters) / (float)moTrace.Range.RawMillimeters;
			}
			// The cast truncates toward zero; with a zero range the setter stores zero and the
			// getter then returns 1.0.
			set { RawMillimeters = (int)(value * moTrace.Range.RawMillimeters); }
		}
		
		/// <summary>
		/// Sets the value, adding the front panel and user offsets
		/// </summary>
		/// <param name="eDistanceUnits"></param>
		/// <param name="fValue"></param>
		public override void SetInUnits(DistanceUnitTypes eDistanceUnits, float fValue)
		{
			// Adds the offsets back before TraceSpan divides out the IOR ratio, so SetInUnits(u,
			// GetInUnits(u)) leaves the stored value unchanged.
			base.SetInUnits(eDistanceUnits, (fValue +
				moTrace.FrontPanelOffset.GetInUnits(eDistanceUnits) +
				moTrace.UserOffset.GetInUnits(eDistanceUnits)));
		}

		private void moTrace_DistanceUnitsChanged(object sender, EventArgs e)
		{
			base.DistanceUnits = moTrace.DistanceUnits;
		}

		/// <summary>
		/// The base class's function is overwritten, so we have to explicitly override this
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return (obj is TraceDistance) ? this == (TraceDistance)obj : false;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Permit + operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static TraceSpan operator +(TraceDistance dist1, TraceDistance dist2)
		{
			// Both positions are offset-adjusted before they are added, and the sum is stored as a
			// TraceSpan, which applies no offsets.
			TraceSpan oDistance = new TraceSpan(dist1.Trace);
			oDistance.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) + dist2.GetInUnits(dist1.DistanceUnits));
			oDistance.DistanceUnits = dist1.DistanceUnits;
			return oDistance;
		}
		/// <summary>
		/// Permit - operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static TraceSpan operator -(TraceDistance dist1, TraceDistance dist2)
		{
			// Subtracting two positions on the same trace cancels the offsets and gives a length:
			// positions of 5 km and 3 km give a 2 km span.
			TraceSpan oDistance = new TraceSpan(dist1.Trace);
			oDistance.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) - dist2.GetInUnits(dist1.DistanceUnits));
			oDistance.DistanceUnits = dist1.DistanceUnits;
			return oDistance;
		}

		/// <summary>
		/// Permit + operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static TraceDistance operator +(TraceDistance dist1, TraceSpan dist2)
		{
			// Moving a position by a span keeps it a position: 3 km plus a 2 km span goes through
			// TraceDistance.SetInUnits, which adds the offsets back, so the result reads 5 km.
			TraceDistance oDistance = new TraceDistance(dist1.Trace);
			oDistance.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) + dist2.GetInUnits(dist1.DistanceUnits));
			oDistance.DistanceUnits = dist1.DistanceUnits;
			return oDistance;
		}
		/// <summary>
		/// Permit - operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static TraceDistance operator -(TraceDistance dist1, TraceSpan dist2)
		{
			TraceDistance oDistance = new TraceDistance(dist1.Trace);
			oDistance.SetInUnits(dist1.DistanceUnits, dist1.GetInUnits(dist1.DistanceUnits) - dist2.GetInUnits(dist1.DistanceUnits));
			oDistance.DistanceUnits = dist1.DistanceUnits;
			return oDistance;
		}

		/// <summary>
		/// Permit == operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator ==(TraceDistance dist1, TraceDistance dist2)
		{
			if ((object)dist1 == null || (object)dist2 == null)
			{
				if ((object)dist1 == null && (object)dist2 == null)
					return true;
				return false;
			}
			return (dist1.GetInUnits(dist1.DistanceUnits) == dist2.GetInUnits(dist1.DistanceUnits));
		}
		/// <summary>
		/// Permit != operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator !=(TraceDistance dist1, TraceDistance dist2)
		{
			return (!(dist1 == dist2));
		}
		/// <summary>
		/// Permit > operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator >(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) > dist2.GetInUnits(dist1.DistanceUnits));
		}
		/// <summary>
		/// Permit < operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator <(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) < dist2.GetInUnits(dist1.DistanceUnits));
		}

		/// <summary>
		/// Permit >= operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator >=(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) >= dist2.GetInUnits(dist1.DistanceUnits));
		}
		/// <summary>
		/// Permit <= operator
		/// </summary>
		/// <param name="dist1"></param>
		/// <param name="dist2"></param>
		/// <returns></returns>
		public static bool operator <=(TraceDistance dist1, TraceDistance dist2)
		{
			return (dist1.GetInUnits(dist1.DistanceUnits) <= dist2.GetInUnits(dist1.DistanceUnits));
		}

	}
}
