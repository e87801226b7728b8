using System;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Represents an event identified on a trace and its properties and analysis values
    /// </summary>
    public class CEvent : IsDirtyObject
    {
        #region Declarations

        private CTrace	moTrace;
        private TraceDistance	moLocation;
        private TraceDistance	moEndLocation;
        private EventTypes	meType;
        private Int16	mnLoss;
        private Int16	msnAttenuationCoef;
        private UInt16	musnLevel;
        private Int32	mnReflectance;
        private string	msComment;
        private bool	mbSoftwareCreated;
        private bool	mbUserEdited;
        private LossMethodTechnique	meLossMeasurementTech;
        private CCursors	moMarkers;

        private EventThresholdState mLossThreshState;
        private EventThresholdState mReflThreshState;

        /// <summary>
        /// Event constructor
        /// </summary>
        /// <param name="oTrace">Trace object that event is part of</param>
        public CEvent(CTrace oTrace)
        {
            if(oTrace == null)
            {
                throw new ArgumentException("CTrace object cannot be null");
            }

            // create new trace and initialize local variables
            moTrace = oTrace;
            moLocation = new TraceDistance(oTrace);
            moLocation.Dirty += new EventHandler(moLocation_Dirty);
            moEndLocation = new TraceDistance(oTrace);
            moEndLocation.Dirty += new EventHandler(moEndLocation_Dirty);
            mnLoss = 0;
            meType = EventTypes.Single;
            mnReflectance = 0;
            meLossMeasurementTech = LossMethodTechnique.TwoPoint;

            // create and intialize marker collection
            moMarkers = new CCursors();
            for(int i = 0; i < 5; i++)
            {
                moMarkers.Add(new CCursor(oTrace));
            }
            moMarkers.Dirty += new EventHandler(moMarkers_Dirty);

            msComment = String.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the type of TR event
        /// </summary>
        public TREventType TRType
        {
            get
            {
                if (IsTRMarker == true)
                {
                    return TREventType.TRmarker;
                }
                else if (IsTREnd == true)
                {
                    return TREventType.TRend;
                }
                else
                {
                    return TREventType.None;
                }
            } 
        }

        /// <summary>
        /// Returns true if event is the TR marker event
        /// </summary>
        public bool IsTRMarker
        {
            get
            {
                // TR Marker event is always second to last 
                if (Trace.IsTRType == true && Trace.Events.Count > 1 && Trace.Events.IndexOf(this) == (Trace.Events.Count - 2))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true if event is the TR end event
        /// </summary>
        public bool IsTREnd
        {
            get
            {
                // TR End event is always last
                if (Trace.IsTRType == true && Trace.Events.Count > 0 && Trace.Events.IndexOf(this) == (Trace.Events.Count - 1))
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Returns true if event is a link start event
        /// </summary>
        public bool IsLinkStart
        {
            get
            {
                if (Comment == "Link Start")
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true if event is a link end event
        /// </summary>
        public bool IsLinkEnd
        {
            get
            {
                if (Comment == "Link End")
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true if this is a Span event
        /// </summary>
        public bool IsSpan
        {
            get
            {
                return (Comment == "Link Start; Link End");
            }
        }

        /// <summary>
        /// Returns true if this is a reflective event
        /// </summary>
        public bool IsReflective
        {
            get
            {
                if(Math.Round(Reflectance, 1) == 0)
                {
                    return false;
                }

                return (Reflectance > Trace.ReflThreshold);
            }
        }

        /// <summary>
        /// Returns true if this is a gainer (non-reflective event with trace level increasing past the event)
        /// </summary>
        public bool IsGainer
        {
            get
            {
                return (!IsReflective && (Loss < 0));
            }
        }

        /// <summary>
        /// Gets/Sets whether the event was software created
        /// </summary>
        public bool SoftwareCreated
        {
            get { return mbSoftwareCreated; }
            set
            {
                if(mbSoftwareCreated != value)
                {
                    IsDirty = true;
                    mbSoftwareCreated = value;
                }
            }
        }
        /// <summary>
        /// Gets/Sets whether the event was user edited
        /// </summary>
        public bool UserEdited
        {
            get { return mbUserEdited; }
            set
            {
                if(mbUserEdited != value)
                {
                    IsDirty = true;
                    mbUserEdited = value;
                }
            }
        }

        /// <summary>
        /// Returns leadin loss for this event
        /// </summary>
        public double LeadinLoss
        {
            get
            {
                if (Trace.Events.IndexOf(this) > 0)
                {
                    CEvent oPrevEvent = Trace.Events[Trace.Events.IndexOf(this)-1];

                    return -(oPrevEvent.Level + oPrevEvent.Loss - Level);	
                }
                return 0;
            }
        }

        /// <summary>
        /// Event is dirty if its markers are dirty
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                return (base.IsDirty || moMarkers.IsDirty);
            }
            set
            {
                if(value == false)
                {
                    moMarkers.IsDirty = false;
                }

                base.IsDirty = value;
            }
        }

        /// <summary>
        /// Retrieves the trace that owns the event
        /// </summary>
        public CTrace Trace
        {
            get { return moTrace; }
        }

        /// <summary>
        /// Retrieves the location (ie. distance) for the event
        /// </summary>
        public TraceDistance  Location
        {
            get { return moLocation; }
        }

        /// <summary>
        /// Retrieves the end location for the event
        /// </summary>
        public TraceDistance EndLocation
        {
            get { return moEndLocation; }
        }

        /// <summary>
        /// Returns the crosshair markers for the event
        /// </summary>
        public CCursors Markers
        {
            get { return moMarkers; }
        }

        /// <summary>
        /// Retrieves/Sets the loss for the event
        /// </summary>
        public double Loss
        {
            get { return mnLoss / 1000.0; }
            set
            {
                Int16 oldLoss = mnLoss;

                if (value >= short.MaxValue / 1000.0)
                {
                    value = short.MaxValue / 1000.0;
                }
                
                mnLoss = (Int16)Math.Round(value * 1000);

                if(mnLoss != oldLoss)
                {
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Retrieves/Sets the Level for the event
        /// </summary>
        public double Level
        {
            get { return musnLevel / 1000.0; }
            set
            {
                UInt16 oldLevel = musnLevel;
                musnLevel = (UInt16)Convert.ToInt32(value * 1000);
                
                if(musnLevel != oldLevel)
                {
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Retrieves/Sets the Event type for the event
        /// </summary>
        public EventTypes Type
        {
            get { return meType; }
            set 
            {
                if(value != meType)
                {
                    meType = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Retrieves/Sets the reflectance for the event
        /// </summary>
        public double Reflectance
        {
            get { return mnReflectance / 1000.0; }
            set
            {
                Int32 oldReflectance = mnReflectance;
                mnReflectance = Convert.ToInt32(value * 1000);
                
                if(mnReflectance != oldReflectance)
                {
                    IsDirty = true;
                }
            }
        }
        /// <summary>
        /// Retrieves/Sets the comment for the event
        /// </summary>
        public string Comment
        {
            get { return msComment; }
            set
            {
                if(value != msComment)
                {
                    msComment = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Retrieves/Sets the Attenuation Coef for the event
        /// </summary>
        public Int16 AttenuationCoef
        {
            get { return  msnAttenuationCoef; }
            set 
            {
                if (value != msnAttenuationCoef)
                {
                    msnAttenuationCoef = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Retrieves/Sets the loss measurement tech used for the loss of the event
        /// </summary>
        public LossMethodTechnique LossMeasurementTech
        {
            get { return meLossMeasurementTech; }
            set 
            {
                if (value != meLossMeasurementTech)
                {
                    meLossMeasurementTech = value;
                    IsDirty = true;
                }
            }
        }
        /// <summary>
        /// Retrieves/Sets the loss threshold for the event
        /// </summary>
        public EventThresholdState LossThresholdState
        {
            get { return mLossThreshState; }
            set { mLossThreshState = value; }
        }
        /// <summary>
        /// Retrieves/Sets the reflectance threshold for the event
        /// </summary>
        public EventThresholdState ReflThresholdState
        {
            get { return mReflThreshState; }
            set { mReflThreshState = value; }
        }


        #region Marginal/Fail flags, boolean props

        public bool IsLossFail
        {
            get { return (LossThresholdState == EventThresholdState.Fail); }
        }
        public bool IsLossMarginal
        {
            get { return (LossThresholdState == EventThresholdState.Marginal); }
        }
        public bool IsLossPass
        {
            get { return (LossThresholdState == EventThresholdState.Pass); }
        }
        public bool IsLossApplicable
        {
            get { return (LossThresholdState != EventThresholdState.NotApplicable); }
        }

        public bool IsReflFail
        {
            get { return (ReflThresholdState == EventThresholdState.Fail); }
        }
        public bool IsReflMarginal
        {
            get { return (ReflThresholdState == EventThresholdState.Marginal); }
        }
        public bool IsReflPass
        {
            get { return (ReflThresholdState == EventThresholdState.Pass); }
        }
        public bool IsReflApplicable
        {
            get { return (ReflThresholdState != EventThresholdState.NotApplicable); }
        }
        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies the properties of this event using the properties of another
        /// </summary>
        /// <param name="oNewEvent">Event to be copied to</param>
        public void CopyTo(CEvent oNewEvent)
        {
            if(oNewEvent == null)
            {
                throw new ArgumentNullException("oNewEvent", "oNewEvent is null");
            }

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

        /// <summary>
        /// Creates a string of all the event properties
        /// </summary>
        /// <returns>A string representation of the event</returns>
        public override string ToString()
        {
            return "Event - Type: " + this.Type + " Location: " + this.Location.Points + " (pts) " + this.Location.InCurrentUnits + " (" + this.Location.DistanceUnitsAbbrev + ")";
        }

        /// <summary>
        /// Determines whether an event is equivalent to another event. Not true equals since it does not compare base events.
        /// </summary>
        /// <param name="inEvent">Event to compare to</param>
        /// <returns>True if events are equivalent or false</returns>
        public bool IsEquivalentTo(CEvent inEvent)
        {
            if (this.AttenuationCoef == inEvent.AttenuationCoef &&
                this.Comment == inEvent.Comment &&
                this.EndLocation.InCurrentUnits == inEvent.EndLocation.InCurrentUnits &&
                this.SoftwareCreated == inEvent.SoftwareCreated &&
                this.UserEdited == inEvent.UserEdited &&
                this.Level == inEvent.Level &&
                this.Location.InCurrentUnits == inEvent.Location.InCurrentUnits &&
                this.Loss == inEvent.Loss &&
                this.ReflThresholdState == inEvent.ReflThresholdState &&
                this.LossThresholdState == inEvent.LossThresholdState &&
                this.LossMeasurementTech == inEvent.LossMeasurementTech &&
                this.Reflectance == inEvent.Reflectance &&
                this.Type == inEvent.Type)
            {
                return true;
            }
        
            return false;
        }

        /// <summary>
        /// Returns the details of the event (start, end, reflective, etc)
        /// </summary>
        /// <returns></returns>
        public EventDetails GetEventDetails()
        {
            EventTypes eEventType = Type;

            if (IsSpan == true)
            {
                return EventDetails.Span;
            }
            else if (eEventType == EventTypes.End || IsLinkEnd == true)
            {
                return EventDetails.End;

            }
            else if (eEventType == EventTypes.Start || IsLinkStart == true)
            {
                return EventDetails.Start;

            }
            else if (eEventType == EventTypes.Multiple)
            {
                return EventDetails.Multiple;

            }
            else if (eEventType == EventTypes.Single && IsReflective == true)
            {
                return EventDetails.Single;

            }
            else if (IsGainer == true)
            {
                return EventDetails.Gainer;
            }
            else
            {
                return EventDetails.NonRef;
            }
        }
        #endregion
        #region Event Handlers

        private void moLocation_Dirty(object sender, EventArgs e)
        {
            if (moLocation.IsDirty == true)
            {
                this.IsDirty = true;
            }
        }

        private void moEndLocation_Dirty(object sender, EventArgs e)
        {
            if (moEndLocation.IsDirty == true)
            {
                this.IsDirty = true;
            }
        }

        private void moMarkers_Dirty(object sender, EventArgs e)
        {
            if (moMarkers.IsDirty == true)
            {
                this.IsDirty = true;
            }
        }
        #endregion

        public static string DisplayDebug(CTrace trace, string caption)
        {
            string sMsg;
            CTrace oTrace = trace;

            //------------------------------
            // Trace info
            sMsg = "trace.Name: " + oTrace.Filename;

            sMsg += "\n\tSoftware Rev:        " + oTrace.SoftwareRev;
            sMsg += "\n\tUserSpecifiedOffset: " + oTrace.UserSpecifiedOffset ;
            sMsg += "\n\tUserOffset:\t\t     " + oTrace.UserOffset;

            sMsg += "\n";

            //------------------------------
            // event info
            CEvents oEvents = oTrace.Events;
            int nNumEvents = oEvents.Count;

            for (int i = 0; i < nNumEvents; i++)
            {
                CEvent oEvent = oEvents[i];

                sMsg += "\nEvent: " + i;
                sMsg += "\n\nLocation (in cur Units): " + oEvent.Location.InCurrentUnits;
                sMsg += "\n\tLocation (raw value):    " + oEvent.Location.RawMillimeters;
            }
            

            return sMsg;
        }   /*debug*/
    }
}
