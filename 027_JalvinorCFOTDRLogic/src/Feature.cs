/*
 * Describes one feature found on a trace: its type, start and end point indices, optional separate
 * locations, extremes and a tag. The location getters fall back to start and end while no location
 * has been set. The link-start and link-end checks read the tag's text. ToString(trace) shows
 * every index together with its distance in the trace's units.
 */
using System;
using System.Text;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Summary description for Feature.
	/// </summary>
	public class Feature
	{
		public Feature()
		{
		}

		/// <summary>
		/// -1 marks an unset index; the Location and EndLocation getters depend on it.
		/// </summary>
		FeatureTypes mFeatureType;
		int mnStart = -1;
		int mnEnd = -1;
		int mnStartLocation = -1;
		int mnEndLocation = -1;
		int mnMax;
		/// <summary>
		/// Starts at int.MaxValue, so any first value compared against it is not larger.
		/// </summary>
		int mnMin = 2147483647;
		int mnMaxLocation;
		int mnMinLocation;
		Object mTag;

		public FeatureTypes FeatureType
		{
			get { return mFeatureType; }
			set { mFeatureType = value; }
		}

		public int Start
		{
			get { return mnStart; }
			set { mnStart = value; }
		}

		public int End
		{
			get { return mnEnd; }
			set { mnEnd = value; }
		}

		/// <summary>
		/// Example: with Start 120 and no location set, this returns 120; after setting 130 it
		/// returns 130. Setting -1 brings back Start.
		/// </summary>
		public int Location
		{
			get 
			{
				// when no location is specified use the start
				return mnStartLocation == -1 ? mnStart : mnStartLocation; 
			}
			set { mnStartLocation = value; }
		}

		public int EndLocation
		{
			get 
			{ 
				// when no end location is specified use the end
				return mnEndLocation == -1 ? mnEnd : mnEndLocation; 
			}
			set { mnEndLocation = value; }
		}

		public int Max
		{
			get { return mnMax; }
			set { mnMax = value; }
		}

		public int MaxLocation
		{
			get { return mnMaxLocation; }
			set { mnMaxLocation = value; }
		}
		
		public int Min
		{
			get { return mnMin; }
			set { mnMin = value; }
		}

		public int MinLocation
		{
			get { return mnMinLocation; }
			set { mnMinLocation = value; }
		}

		public Object Tag
		{
			get { return mTag; }
			set { mTag = value; }
		}

		public bool IsEnd
		{
			get { return mFeatureType == FeatureTypes.End; }
		}

		public bool IsFalling
		{
			get { return FeatureType == FeatureTypes.Falling; }
		}

		public bool IsRising
		{
			get { return FeatureType == FeatureTypes.Rising; }
		}

		/// <summary>
		/// True only when the tag's ToString text is exactly "Link Start"; any tag object with that
		/// text counts.
		/// </summary>
		public bool IsLinkStart
		{
			get { return Tag != null && Tag.ToString() == "Link Start"; }
		}

		public bool IsLinkEnd
		{
			get { return Tag != null && Tag.ToString() == "Link End"; }
		}

		public bool IsReflective
		{
			get { return IsSingleReflective || IsMultipleReflective; }
		}

		public bool IsSingleReflective
		{
			get { return mFeatureType == FeatureTypes.Reflective; }
		}

		public bool IsMultipleReflective
		{
			get { return mFeatureType == FeatureTypes.MultipleReflective; }
		}

		/// <summary>
		/// Max, Min and their locations are left unchanged.
		/// </summary>
		internal void Clear()
		{
			this.FeatureType = FeatureTypes.None;
			this.Start = -1;
			this.End = -1;
			this.Location = -1;
			this.EndLocation = -1;
			this.mTag = null;
		}

		/// <summary>
		/// Each index is converted through TraceSpan.PointsToUnits in the trace's distance units.
		/// The tag is appended only when one is set.
		/// </summary>
		public string ToString(CTrace trace)
		{
			StringBuilder strBuf = new StringBuilder(
				"Feature - Type: " + this.FeatureType.ToString() +
				", Start: " + this.Start.ToString() + " (" + TraceSpan.PointsToUnits(trace, this.Start, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")" +
				", End: " + this.End.ToString() + " (" + TraceSpan.PointsToUnits(trace, this.End, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")" +
				", Location: " + this.Location.ToString() + " (" + TraceSpan.PointsToUnits(trace, this.Location, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")" +
				", End Location: " + this.EndLocation.ToString() + " (" + TraceSpan.PointsToUnits(trace, this.EndLocation, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")");
			
			if (this.Tag != null)
			{
				strBuf.Append(", Tag: " + this.Tag.ToString());
			}

			return strBuf.ToString();
		}

		/// <summary>
		/// The object base returns only the type name; the trace overload gives the details.
		/// </summary>
		public override string ToString()
		{
			return base.ToString();
		}
	}
}
