using System;
using System.Collections;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Collection od EventsDiffs
    /// </summary>
    public class EventDiffCollection : CollectionBase
    {
        private DistanceUnitTypes meDistUnits;
        private float mfIORA;
        private float mfIORB;
        /// <summary>
        /// Constructor for EventDiffCollection
        /// </summary>
        public EventDiffCollection()
        {
            mfIORA = OTDRConstants.DEFAULT_IOR;
            mfIORB = OTDRConstants.DEFAULT_IOR;
            meDistUnits = DistanceUnitTypes.Feet;

        }


        /// <summary>
        /// Gets/sets the distance units of all events in the collection
        /// </summary>
        public DistanceUnitTypes DistanceUnits
        {
            get { return meDistUnits; }
            set
            {
                meDistUnits = value;
                foreach (EventDiff oEventDiff in List)
                {
                    oEventDiff.DistanceUnits = meDistUnits;
                }

            }
        }

        /// <summary>
        /// Gets/sets the IOR of all events in the collection
        /// </summary>
        public float IORA
        {
            get { return mfIORA; }
            set
            {
                mfIORA = value;
                foreach (EventDiff oEventDiff in List)
                {
                    oEventDiff.LocA.IndexOfRefraction = value;
                }

            }
        }
        /// <summary>
        /// Gets/sets the IOR of all events in the collection
        /// </summary>
        public float IORB
        {
            get { return mfIORB; }
            set
            {
                mfIORB = value;
                foreach (EventDiff oEventDiff in List)
                {
                    oEventDiff.LocB.IndexOfRefraction = value;
                }
            }
        }

        /// <summary>
        /// Adds the EventDiff to the collection.  Makes sure the events are sorted or added in the 
        /// correct order by the greater of A or B location.
        /// </summary>
        /// <param name="oEventDiff">EventDiff to add</param>
        /// <returns>The index at which the EventDiff was added</returns>
        public int Add(EventDiff oEventDiff)
        {
            oEventDiff.DistanceUnits = meDistUnits;
            oEventDiff.LocA.IndexOfRefraction = mfIORA;
            oEventDiff.LocB.IndexOfRefraction = mfIORB;
            for (int i = 0; i < List.Count; i++)
            {
                EventDiff oEvent = (EventDiff)List[i];
                if (Math.Max(oEvent.LocA.RawMillimeters, oEvent.LocB.RawMillimeters) > Math.Max(oEventDiff.LocA.RawMillimeters, oEventDiff.LocB.RawMillimeters))
                {
                    List.Insert(i, oEventDiff);
                    return i;
                }
            }
            return List.Add(oEventDiff);
        }

        /// <summary>
        /// Removes the EventDiff from the collection
        /// </summary>
        /// <param name="oEventDiff">EventDiff to remove</param>
        public void Remove(EventDiff oEventDiff)
        {
            List.Remove(oEventDiff);
        }

        /// <summary>
        /// Determines whether the collection contains a particular EventDiff
        /// </summary>
        /// <param name="oEventDiff">EventDiff to check existing for</param>
        /// <returns>True if contains otherwise false</returns>
        public bool Contains(EventDiff oEventDiff)
        {
            return List.Contains(oEventDiff);
        }

        /// <summary>
        /// Retrieves the index of a particular EventDiff in the collection
        /// </summary>
        /// <param name="oEventDiff">EventDiff to retrieve index of</param>
        /// <returns>The index of the EventDiff</returns>
        public int IndexOf(EventDiff oEventDiff)
        {
            return List.IndexOf(oEventDiff);
        }

        #region GetBy...

        /// <summary>
        /// Searches for an EventDiff that contains the EventNumberA passed in and returns the EventDiff if found
        /// otherwise returns null
        /// </summary>
        /// <param name="nEventNumber">EventNumberA to search on</param>
        /// <returns>EventDiff if found otherwise null</returns>
        public EventDiff GetByEventNumberA(int nEventNumber)
        {
            foreach (EventDiff oEventDiff in List)
            {
                if (oEventDiff.EventNumberA == nEventNumber)
                {
                    return oEventDiff;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches for an EventDiff that contains the EventNumberB passed in and returns the EventDiff if found
        /// otherwise returns null
        /// </summary>
        /// <param name="nEventNumber">EventNumberB to search on</param>
        /// <returns>EventDiff if found otherwise null</returns>
        public EventDiff GetByEventNumberB(int nEventNumber)
        {
            foreach (EventDiff oEventDiff in List)
            {
                if (oEventDiff.EventNumberB == nEventNumber)
                {
                    return oEventDiff;
                }
            }
            return null;
        }
        #endregion
    }
}
