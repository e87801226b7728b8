/*
 * Represents one event on a test trace, storing loss, level and reflectance as scaled integers and
 * setting the dirty flag only when a setter changes the stored value. The location, end location
 * and marker collection each raise Dirty, and handlers pass that on to the event; clearing the
 * event's IsDirty also clears the markers. Position-based queries such as the TR checks and the
 * lead-in loss look up this event's index in the owning trace's event list, so they depend on the
 * event being in that list. GetEventDetails combines type, comment text and reflectance into a
 * display category, and DisplayDebug writes a text summary of a trace's events.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace Jalvinor.CF.OTDR.Logic
{
	public class CEvent : IsDirtyObject
	{
		private CTrace moTrace;
		private TraceDistance moLocation;
		private TraceDistance moEndLocation;
		private EventTypes meType;
		/// <summary>
		/// Loss in thousandths, like level and reflectance, so the short caps it at 32.767; the
		/// Loss setter enforces that cap.
		/// </summary>
		private short msnLoss;
		private short msnAttenuationCoef;
		private UInt16 musnLevel;	// The value is stored in the object in thousandths
		private Int32 mnReflectance;	// The value is stored in the object in thousandths
		private string msComment;
		private bool mbSoftwareCreated = false;
		private bool mbUserEdited = false;
		private LossMethodTechnique meLossMeasurementTech;
		private CCursors moMarkers = null;

		/// <summary>
		/// The threshold states are outside dirty tracking because their setters never set IsDirty.
		/// </summary>
		private ThresholdStates mLossThreshState;
		private ThresholdStates mReflThreshState;

		#region Constructor
		public CEvent(CTrace oTrace)
		{
			// A trace is required because the locations and markers are bound to it and the
			// position queries read its event list.
			if( oTrace == null )
				throw new ArgumentException("CTrace object cannot be null");

			moTrace = oTrace;
			
			moLocation = new TraceDistance(oTrace );
			// Edits made through the location raise Dirty, which the handler passes on to this
			// event.
			moLocation.Dirty += new EventHandler(moLocation_Dirty );

			moEndLocation = new TraceDistance(oTrace);
			moEndLocation.Dirty += new EventHandler(moEndLocation_Dirty);
			
			msnLoss = 0;
			meType = EventTypes.Single;
			mnReflectance = 0;
			meLossMeasurementTech = LossMethodTechnique.TwoPoint;
			moMarkers = new CCursors();

			// Add 5 Markers to New Events
			for(int i = 0; i < 5; i++)
				moMarkers.Add(new CCursor(oTrace));
			// The handler is attached only after the initial five markers are in place.
			moMarkers.Dirty += new EventHandler(moMarkers_Dirty);

			msComment = string.Empty;
		}
		#endregion

		#region Accessors
		public TREventType TRType
		{
			// The marker check comes first, so in a TR-type trace of four events, index 2 gives
			// TRmarker and index 3 gives TRend.
			get
			{
				// Is it a TR Type Marker ?
				if (IsTRMarker)
					return TREventType.TRmarker;

				// Is it a TR Type End ?
				else if (IsTREnd)
					return TREventType.TRend;

				// Not a TR Type event
				else
					return TREventType.None;
			}
		}
		
		public bool IsTRMarker
		{
			// Is this a TR Type Marker ?
			get 
			{
				return (moTrace.IsTRType && 
						moTrace.Events.Count > 1 &&
						moTrace.Events.IndexOf(this) == moTrace.Events.Count - 2);
			}
		}

		public bool IsTREnd
		{
			get
			{
				// Is this a TR Type End ?
				return (moTrace.IsTRType && 
						moTrace.Events.Count > 0 &&
						moTrace.Events.IndexOf(this) == moTrace.Events.Count -  1);
			}
		}

		public bool IsEnd
		{
			get { return meType == EventTypes.End; }
		}

		public bool IsStart
		{
			get { return meType == EventTypes.Start; }
		}

		/// <summary>
		/// True for an End-type event or for any event whose comment marks it as a link end.
		/// </summary>
		public bool IsEnd2
		{
			get { return IsEnd || IsLinkEnd; }
		}

		public bool IsStart2
		{
			get { return IsStart || IsLinkStart; }
		}

		public bool IsLinkStart
		{
			// The match is on the exact comment text, so "Link Start; Link End" matches neither
			// this nor IsLinkEnd, only IsSpan.
			get { return Comment == "Link Start"; }
		}

		public bool IsLinkEnd
		{
			get { return Comment == "Link End"; }
		}

		public bool IsSpan
		{
			get { return Comment == "Link Start; Link End"; }
		}

		public bool IsReflective
		{
			get
			{
				// A reflectance that rounds to 0.0 at one decimal is never reflective, whatever
				// the threshold; for example, -0.04 gives false. Otherwise the reflectance must
				// exceed the trace's ReflThreshold.
				if (Math.Round(Reflectance, 1) == 0)
					return false;
				else
					return Reflectance > this.Trace.ReflThreshold;
			}
		}

		public bool IsGainer
		{
			get { return !IsReflective && Loss < 0; }
		}

		public bool SoftwareCreated
		{
			get { return this.mbSoftwareCreated; }
			set 
			{
				if( this.mbSoftwareCreated != value )
				{
					IsDirty = true;
					this.mbSoftwareCreated = value;
				}
			}
		}

		public bool UserEdited
		{
			get { return mbUserEdited; }
			set
			{
				if( mbUserEdited != value)
				{
					IsDirty = true;
					mbUserEdited = value;
				}
			}
		}

		public double LeadinLoss
		{
			get
			{
				// Returns 0 for the first event and also when IndexOf gives -1. Example: the
				// previous event has Level 10.0 and Loss 0.5, and this event has Level 9.7, so the
				// result is -(10.0 + 0.5 - 9.7) = -0.8.
				if (Trace.Events.IndexOf(this) > 0)
				{
					CEvent prevEvent = Trace.Events[Trace.Events.IndexOf(this) - 1];
					return -(prevEvent.Level + prevEvent.Loss - this.Level);
				}
				else
					// This is the first event in the trace
					return 0;
			}
		}
		#endregion

		#region IsDirty
		/// <summary>
		/// Reports dirty if either this object or its markers are dirty. Setting true leaves the
		/// markers alone, while setting false also clears them; the locations keep their own flags.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				return base.IsDirty || moMarkers.IsDirty;
			}
			set
			{
				if (!value)
					moMarkers.IsDirty = value;
				base.IsDirty = value;
			}
		}
		#endregion

		#region Attribute
		public CTrace Trace
		{
			get { return moTrace; }
		}

		public TraceDistance Location
		{
			get { return moLocation; }
		}

		public TraceDistance EndLocation
		{
			get { return moEndLocation; }
		}


		public CCursors Markers
		{
			get { return moMarkers; }
		}

		public double Loss
		{
			get { return msnLoss / 1000.0; }
			set 
			{ 
				short nOldLoss = msnLoss;
				// Only the upper end is clamped, so value * 1000 fits the short maximum of 32767.
				// The value is then rounded to the nearest thousandth, so 0.1234 is stored as 123.
				if (value >= 32.767)
					value = 32.767;
				msnLoss = (short)Convert.ToInt32(value * 1000.0);  
				if (msnLoss != nOldLoss)
					IsDirty = true;
			}
		}

		public double Level
		{
			get { return musnLevel / 1000.0; }
			set 
			{
				UInt16 nPreviousLevel = musnLevel;
				// Convert.ToInt32 rounds to the nearest thousandth before the UInt16 cast, so
				// 12.3456 is stored as 12346, which reads back as 12.346.
				musnLevel = (UInt16)Convert.ToInt32(value * 1000);
				if(musnLevel != nPreviousLevel)
					IsDirty = true;
			}
		}

		public EventTypes Type
		{
			get { return meType; }
			set { if( value != meType ) { meType = value; IsDirty = true; } }
		}

		public double Reflectance
		{
			get { return mnReflectance / 1000.0; }
			set 
			{
				Int32 nPreviousValue = mnReflectance;
				// Values are rounded to thousandths, so -45.6789 is stored as -45679. A change
				// smaller than one thousandth leaves the stored value the same and does not mark
				// the event dirty.
				mnReflectance = Convert.ToInt32(value * 1000);
				if( mnReflectance != nPreviousValue )
					IsDirty = true;
			}
		}

		public string Comment
		{
			get { return msComment; }
			set 
			{ 
				if( value != msComment )
				{
					msComment = value;
					IsDirty = true;
				}
			}
		}

		public Int16 AttenuationCoef
		{
			get { return msnAttenuationCoef; }
			set 
			{ 
				if( value != msnAttenuationCoef )
				{
					msnAttenuationCoef = value;	
					IsDirty = true;
				}
			}
		}

		public LossMethodTechnique LossMeasurementTech
		{
			get { return meLossMeasurementTech; }
			set
			{
				if( value != meLossMeasurementTech )
				{
					meLossMeasurementTech = value;
					IsDirty = true;
				}
			}
		}

		public ThresholdStates LossThresholdState
		{
			get{ return mLossThreshState; }
			set { mLossThreshState = value; }
		}

		public ThresholdStates ReflThresholdState
		{
			get{ return mReflThreshState; }
			set{ mReflThreshState = value; }
		}


		public bool IsLossFail
		{
			get { return LossThresholdState == ThresholdStates.Fail; }
		}
	
		public bool IsLossMarginal
		{
			get { return LossThresholdState == ThresholdStates.Marginal; }
		}

		public bool IsLossPass
		{
			get { return LossThresholdState == ThresholdStates.Pass; }
		}

		public bool IsLossApplicable
		{
			get{ return LossThresholdState != ThresholdStates.NotApplicable; }
				
		}


		public bool IsReflFail
		{
			get{ return ReflThresholdState == ThresholdStates.Fail; }
				
		}
	

		public bool IsReflMarginal
		{
			get{ return ReflThresholdState == ThresholdStates.Marginal; }
				
		}
		
		public bool IsReflPass
		{
			get{ return ReflThresholdState == ThresholdStates.Pass; }
		}

		public bool IsReflApplicable
		{
			get{ return ReflThresholdState != ThresholdStates.NotApplicable; }
				
		}
#endregion

		#region Public Methods
		/// <summary>
		/// Copies the measured values, type, comment and threshold states, but not SoftwareCreated,
		/// UserEdited, the markers or the owning trace. Each target setter marks the target dirty
		/// only if its value actually changes.
		/// </summary>
		public void CopyTo(CEvent oNewEvent)
		{
			if (oNewEvent == null)
    			throw new ArgumentNullException("oNewEvent", "oNewEvent is null");

			oNewEvent.AttenuationCoef = this.AttenuationCoef;
			oNewEvent.Comment = this.Comment;
			this.EndLocation.CopyTo(oNewEvent.EndLocation);
			oNewEvent.Level = this.Level;
			this.Location.CopyTo(oNewEvent.Location);
			oNewEvent.Loss = this.Loss;
			oNewEvent.LossMeasurementTech = this.LossMeasurementTech;
			oNewEvent.ReflThresholdState = this.ReflThresholdState;
			oNewEvent.LossThresholdState = this.LossThresholdState;
			oNewEvent.Reflectance = this.Reflectance;
			oNewEvent.Type = this.Type;
			oNewEvent.SoftwareCreated = this.SoftwareCreated;
			oNewEvent.UserEdited = this.UserEdited;
		}

		public override string ToString()
		{
			return	"Event - Type: " + this.Type +
					" Location: " + this.Location.Points +
					" (pts) " + this.Location.InCurrentUnits +
					" (" + this.Location.DistanceUnitsAbbrev + ")";
		}

		public bool IsEquivalentTo(CEvent inEvent)
		{
			// Locations are compared in current units rather than raw values, and markers are not
			// compared. SoftwareCreated and UserEdited are included; CopyTo copies them too.
			if( 
				this.AttenuationCoef		== inEvent.AttenuationCoef && 
				this.Comment				== inEvent.Comment && 
				this.EndLocation.InCurrentUnits	== inEvent.EndLocation.InCurrentUnits &&
				this.SoftwareCreated		== inEvent.SoftwareCreated &&
				this.UserEdited				== inEvent.UserEdited &&
				this.Level					== inEvent.Level &&
				this.Location.InCurrentUnits	== inEvent.Location.InCurrentUnits &&
				this.Loss					== inEvent.Loss &&
				this.ReflThresholdState		== inEvent.ReflThresholdState &&
				this.LossThresholdState		== inEvent.LossThresholdState &&
				this.LossMeasurementTech	== inEvent.LossMeasurementTech &&
				this.Reflectance			== inEvent.Reflectance &&
				this.Type					== inEvent.Type
			)
				return true;

			return false;
		}

		public EventDetails GetEventDetails()
		{
			EventTypes type = this.Type;

			// The order of checks matters: the span comment is tested before the separate link end
			// and start checks, and End comes before Start.
			if (IsSpan)
				return EventDetails.Span;

			if(type == EventTypes.End || IsLinkEnd )
				return EventDetails.End;

			if(type == EventTypes.Start || IsLinkStart )
				return EventDetails.Start;

			// Multiple is returned whatever the reflectance. A Single event counts as Single only
			// when it is reflective; otherwise, like Unknown and UnknownSplice events, it falls
			// through to Gainer or NonRef.
			if(type == EventTypes.Multiple)
				return EventDetails.Multiple;

			if(type == EventTypes.Single && IsReflective )
				return EventDetails.Single;

			if ( IsGainer)
				return EventDetails.Gainer;

			return EventDetails.NonRef;
		}

		#endregion
		#region				Private Methods
		private void moLocation_Dirty(object sender, EventArgs e)
		{
			// The handler checks the sender's own flag, so a Dirty notice from a clean location
			// does not mark the event.
			if( moLocation.IsDirty )
				IsDirty = true;
		}

		private void moEndLocation_Dirty(object sender, EventArgs e)
		{
			if (moEndLocation.IsDirty)
				IsDirty = true;
		}

		private void moMarkers_Dirty(object sender, EventArgs e)
		{
			if (moMarkers.IsDirty)
				IsDirty = true;
		}
		#endregion

		public static string DisplayDebug(CTrace trace, string caption)
		{
			CTrace oTrace = trace;
			// The trace header shows the file name, software revision and offsets, then each
			// event's index with its location in current units and in raw millimeters.
			string s = "trace.Name: " + oTrace.Filename;
			s += "\n\tSoftware Rev:        " + oTrace.SoftwareRev;
			s += "\n\tUserSpecifiedOffset: " + oTrace.UserSpecifiedOffset;
			s += "\n\tUserOffset:\t\t     " + oTrace.UserOffset;
			s += "\n";

			CEvents events = oTrace.Events;
			int count = events.Count;
			for (int i = 0; i < count; i++)
			{
				CEvent oEvent = events[i];
				s += "\nEvent: " + i;
				s += "\n\nLocation (in cur Units): " + oEvent.Location.InCurrentUnits;
				s += "\n\tLocation (raw value):    " + oEvent.Location.RawMillimeters;
			}
			return s;
		}
	}
}
