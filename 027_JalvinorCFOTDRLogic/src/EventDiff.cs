using System;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Represents difference between 2 events and whether or not they passed comparison criteria
    /// </summary>
    public class EventDiff
    {
        private int mnEventNumberA;
        private int mnEventNumberB;
        private EventTypes meEventTypeA;
        private EventTypes meEventTypeB;


        private IORDistance	mLocA;
        private IORDistance mLocB;
        private int mnLossA;
        private int mnLossB;
        private int mnReflA;
        private int mnReflB;
        private int mnLevelA;
        private int mnLevelB;

        private EventCompareThresholds moThresholds;

        #region Constructors
        /// <summary>
        /// Constructor for EventDiff
        /// </summary>
        public EventDiff(EventCompareThresholds oThresholds)
        {
            mLocA = new IORDistance(oThresholds.DistanceUnits);
            mLocB = new IORDistance(oThresholds.DistanceUnits);
            mnEventNumberA = -1;
            mnEventNumberB = -1;
            moThresholds = oThresholds;
            moThresholds.DistanceUnitsChanged += new EventHandler(moThresholds_DistanceUnitsChanged);
            mLocA.PropertyChanged += new PropertyChangedEventHandler(mLoc_PropertyChanged);
            mLocB.PropertyChanged += new PropertyChangedEventHandler(mLoc_PropertyChanged);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets the DistanceUnits for EventDiff
        /// </summary>
        public DistanceUnitTypes DistanceUnits
        {
            get { return mLocA.DistanceUnits; }
            set
            {
                moThresholds.DistanceUnits = value;
                mLocA.DistanceUnits = value;
                mLocB.DistanceUnits = value;
            }
        }

        /// <summary>
        /// Returns pass/fail status according to current comparison thresholds
        /// </summary>
        public bool Pass
        {
            get
            {
                if(Math.Abs(LocationDiff.InCurrentUnits) > moThresholds.FineLocationThreshold.InCurrentUnits)
                {
                    return false;
                }
                if(Math.Abs(LossDiff) > moThresholds.LossThreshold)
                {
                    return false;
                }
                if(Math.Abs(ReflectanceDiff) > moThresholds.ReflectanceThreshold)
                {
                    return false;
                }
                if(Math.Abs(LevelDiff) > moThresholds.LevelThreshold)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets/Sets the first trace event number
        /// </summary>
        public int EventNumberA
        {
            get { return mnEventNumberA; }
            set { mnEventNumberA = value; }
        }

        /// <summary>
        /// Gets/Sets the second trace event number
        /// </summary>
        public int EventNumberB
        {
            get { return mnEventNumberB; }
            set { mnEventNumberB = value; }
        }

        /// <summary>
        /// Gets/Sets the first trace event type
        /// </summary>
        public EventTypes EventTypeA
        {
            get { return meEventTypeA; }
            set { meEventTypeA = value; }
        }

        /// <summary>
        /// Gets/Sets the second trace event type
        /// </summary>
        public EventTypes EventTypeB
        {
            get { return meEventTypeB; }
            set { meEventTypeB = value; }
        }

        /// <summary>
        /// Returns the first event's location
        /// </summary>
        public IORDistance LocA
        {
            get
            {
                return mLocA;
            }

        }

        /// <summary>
        /// Returns the second event's location
        /// </summary>
        public IORDistance LocB
        {
            get
            {
                return mLocB;
            }

        }
        /// <summary>
        /// Returns difference between first and second traces locations 
        /// </summary>
        public IORDistance LocationDiff
        {
            get
            {
                IORDistance oLocationDiff = new IORDistance(mLocB.RawMillimeters - mLocA.RawMillimeters);
                oLocationDiff.DistanceUnits = mLocA.DistanceUnits;
                return oLocationDiff;
            }
        }


        /// <summary>
        /// Gets/Sets the first trace events loss
        /// </summary>
        public int LossA
        {
            get { return mnLossA; }
            set { mnLossA = value; }
        }
        /// <summary>
        /// Gets/Sets the second trace events loss
        /// </summary>
        public int LossB
        {
            get { return mnLossB; }
            set { mnLossB = value; }
        }

        /// <summary>
        /// Returns difference between first and second trace events loss
        /// </summary>
        public int LossDiff
        {
            get { return mnLossB - mnLossA; }
        }


        /// <summary>
        /// Gets/Sets the first trace events reflectance
        /// </summary>
        public int ReflectanceA
        {
            get { return mnReflA; }
            set { mnReflA = value; }
        }
        /// <summary>
        /// Gets/Sets the second trace events reflectance
        /// </summary>
        public int ReflectanceB
        {
            get { return mnReflB; }
            set { mnReflB = value; }
        }

        /// <summary>
        /// Returns difference between first and second trace events reflectance
        /// </summary>
        public int ReflectanceDiff
        {
            get { return mnReflB - mnReflA; }
        }


        /// <summary>
        /// Gets/Sets the first trace events level
        /// </summary>
        public int LevelA
        {
            get { return mnLevelA; }
            set { mnLevelA = value; }
        }
        /// <summary>
        /// Gets/Sets the second trace events level
        /// </summary>
        public int LevelB
        {
            get { return mnLevelB; }
            set { mnLevelB = value; }
        }

        /// <summary>
        /// Returns difference between first and second trace events level
        /// </summary>
        public int LevelDiff
        {
            get { return mnLevelB - mnLevelA; }
        }

        #endregion

        #region Event Handlers
        private void moThresholds_DistanceUnitsChanged(object sender, EventArgs e)
        {
            mLocA.DistanceUnits = moThresholds.DistanceUnits;
            mLocB.DistanceUnits = moThresholds.DistanceUnits;
        }

        /// <summary>
        /// Update distance units when distance units change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mLoc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.propertyName == "DistanceUnits")
            {
                IORDistance oLoc = (IORDistance)sender;
                moThresholds.DistanceUnits = oLoc.DistanceUnits;
            }
        }

        #endregion

    }
}
