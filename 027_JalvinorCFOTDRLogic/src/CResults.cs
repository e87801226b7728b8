/*
 * Compares matching events from two traces. An EventDiff holds the event number, type, location,
 * loss, reflectance and level of events A and B, reports each difference as B minus A, and passes
 * when every difference stays within an EventCompareThresholds object whose units it shares.
 * EventDiffCollection keeps its diffs ordered by the farther of each pair's two locations. It
 * pushes one distance unit, plus separate refraction indexes for the A and B sides, into every
 * diff it holds, both when a setting changes and when a diff is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Jalvinor.CF.OTDR.Logic
{
    public class EventDiff
    {   // This is the class used to show the relative differences between events for concatenting
        // This summarizes and makes useful information to the user

        int mnEventNumberA;
        int mnEventNumberB;

        EventTypes meEventTypeA;
        EventTypes meEventTypeB;

		OTDRDistance mLocA;
		OTDRDistance mLocB;

        int mnLossA;
        int mnLossB;

        int mnReflA;
        int mnReflB;

        int mnLevelA;
        int mnLevelB;

		EventCompareThresholds moThresholds;

        public EventDiff(EventCompareThresholds oThresholds)
        {
            mLocA = new OTDRDistance(oThresholds.DistanceUnits);
            mLocB = new OTDRDistance(oThresholds.DistanceUnits);
            // -1 marks an event number not yet assigned; GetByEventNumberA and GetByEventNumberB
            // will match it if asked for -1.
            mnEventNumberA = -1;
            mnEventNumberB = -1;
            moThresholds = oThresholds;
			// Units are synchronised both ways: a unit change on the thresholds is copied into
			// both locations, and a unit change reported by either location is copied into the
			// thresholds.
			moThresholds.DistanceUnitsChanged += new EventHandler(moThresholds_DistanceUnitsChanged);
			mLocA.PropertyChanged += new PropertyChangedEventHandler(mLoc_PropertyChanged);
			mLocB.PropertyChanged += new PropertyChangedEventHandler(mLoc_PropertyChanged);
        }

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

        public bool Pass
        {
            get
            {
				// Checks run in a fixed order and stop at the first difference whose magnitude
				// exceeds its threshold; a difference exactly equal to its threshold passes. With
				// the default loss threshold of 50, losses of 120 and 190 differ by 70 and fail.
				if (Math.Abs(LocationDiff.InCurrentUnits) > moThresholds.FineLocationThreshold.InCurrentUnits)
					return false;
				else if (Math.Abs(LossDiff) > moThresholds.LossThreshold)
					return false;
				else if (Math.Abs(ReflectanceDiff) > moThresholds.ReflectanceThreshold)
					return false;
				else if (Math.Abs(LevelDiff) > moThresholds.LevelThreshold)
					return false;
                else
                    return true;
            }
        }

        public int EventNumberA
        {
            get { return mnEventNumberA; }
            set { mnEventNumberA = value; }
        }
        public int EventNumberB
        {
            get { return mnEventNumberB; }
            set { mnEventNumberB = value; }
        }

        public EventTypes EventTypeA
        {
            get { return meEventTypeA; }
            set { meEventTypeA = value; }
        }

        public EventTypes EventTypeB
        {
            get { return meEventTypeB; }
            set { meEventTypeB = value; }
        }

        public OTDRDistance LocA
		{
			get { return mLocA; }
		}

		public OTDRDistance LocB
		{
			get { return mLocB; }
		}

        public OTDRDistance LocationDiff
        {
            get
            {
                // Signed, positive when event B lies farther than event A. A new object is built
                // on each read, so changing it moves neither location.
                OTDRDistance oDist = new OTDRDistance(mLocB.RawMillimeters - mLocA.RawMillimeters);
                oDist.DistanceUnits = mLocA.DistanceUnits;
                return oDist;
            }
        }

        public int LossA
        {
            get { return mnLossA; }
            set { mnLossA = value; }
        }
        public int LossB
        {
            get { return mnLossB; }
            set { mnLossB = value; }
        }
        public int LossDiff
        {
            // Signed B minus A in the stored integer units; Pass takes the magnitude, as it does
            // for reflectance and level.
            get { return mnLossB - mnLossA; }
        }

        public int ReflectanceA
        {
            get { return mnReflA; }
            set { mnReflA = value; }
        }
        public int ReflectanceB
        {
            get { return mnReflB; }
            set { mnReflB = value; }
        }
        public int ReflectanceDiff
        {
            get { return mnReflB - mnReflA; }
        }

        public int LevelA
        {
            get { return mnLevelA; }
            set { mnLevelA = value; }
        }
        public int LevelB
        {
            get { return mnLevelB; }
            set { mnLevelB = value; }
        }
        public int LevelDiff
        {
            get { return mnLevelB - mnLevelA; }
        }

        private void moThresholds_DistanceUnitsChanged(object sender, EventArgs e)
        {
            mLocA.DistanceUnits = moThresholds.DistanceUnits;
            mLocB.DistanceUnits = moThresholds.DistanceUnits;
        }

        private void mLoc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only unit changes are forwarded; other property changes on a location are ignored.
            if (e.propertyName == "DistanceUnits")
            {
                OTDRDistance oDist = (OTDRDistance)sender;
                moThresholds.DistanceUnits = oDist.DistanceUnits;
            }
        }
    }

    public class EventDiffCollection : CollectionBase
    {
        private DistanceUnitTypes meDistUnits;
        private float mfIORA;
        private float mfIORB;

        public EventDiffCollection()
        {
            // Both IORs take OTDRConstants.DEFAULT_IOR as it stands when the collection is built;
            // a later SCCORFactor change does not reach an existing collection.
            mfIORA = OTDRConstants.DEFAULT_IOR;
            mfIORB = OTDRConstants.DEFAULT_IOR;
            meDistUnits = DistanceUnitTypes.Kilometers;
        }

        public DistanceUnitTypes DistanceUnits
        {
            get { return meDistUnits; }
            set 
            { 
                meDistUnits = value;
                foreach (EventDiff oEventDiff in List)
                    oEventDiff.DistanceUnits = meDistUnits;
            }
        }

        public float IORA
        {
            get { return mfIORA; }
            set
            {
                mfIORA = value;
                foreach (EventDiff oEventDiff in List)
				    oEventDiff.LocA.IndexOfRefraction = value;
            }
        }

        public float IORB
        {
            get { return mfIORB; }
            set
            {
                mfIORB = value;
                foreach (EventDiff oEventDiff in List)
				    oEventDiff.LocB.IndexOfRefraction = value;
            }
        }

        public int Add(EventDiff oEventDiff)
        {
            // Overwrites the diff's units and IORs with the collection's, so every diff added here
            // matches the rest.
            oEventDiff.DistanceUnits = meDistUnits;
			oEventDiff.LocA.IndexOfRefraction = mfIORA;
			oEventDiff.LocB.IndexOfRefraction = mfIORB;

            // Insert in order if possible
            for (int nIdx = 0; nIdx < List.Count; nIdx++)
            {
                EventDiff oTestDiff = (EventDiff)List[nIdx];
                // Inserts before the first diff whose farther location is strictly greater, so
                // equal distances keep insertion order: with existing maxima of 1000 and 3000 mm,
                // a diff reaching 2000 mm goes to index 1, and that index is returned.
                if (Math.Max(oTestDiff.LocA.RawMillimeters, oTestDiff.LocB.RawMillimeters) > 
                    Math.Max(oEventDiff.LocA.RawMillimeters, oEventDiff.LocB.RawMillimeters))
                {
                    List.Insert(nIdx, oEventDiff);
                    return nIdx;
                }
            }
            
            // End of the line
            return List.Add(oEventDiff);
        }

        public void Remove(EventDiff oEventDiff)
        {
            List.Remove(oEventDiff);
        }

        public bool Contains(EventDiff oEventDiff)
        {
            return List.Contains(oEventDiff);
        }

        public int IndexOf(EventDiff oEventDiff)
        {
            return List.IndexOf(oEventDiff);
        }

        public EventDiff GetByEventNumberA(int nEventNumber)
        {
            // Returns the first match in collection order, or null when no diff has that number.
            foreach (EventDiff oEventDiff in List)
                if (oEventDiff.EventNumberA == nEventNumber)
                    return oEventDiff;
            return null;
        }

        public EventDiff GetByEventNumberB(int nEventNumber)
        {
            foreach (EventDiff oEventDiff in List)
                if (oEventDiff.EventNumberB == nEventNumber)
                    return oEventDiff;
            return null;
        }
    }
}
