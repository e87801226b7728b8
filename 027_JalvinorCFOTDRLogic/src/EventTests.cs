/*
 * Pairs the events of an original and a new event table by nearest location, and returns an
 * EventDiffCollection holding one entry per pairing or per unpaired event. The smaller table
 * drives the search, and the new table drives it when the counts are equal. Each driving event
 * takes the nearest event of the other table, and it counts as a match only when the gap is below
 * the coarse location threshold. When two events compete for the same partner, the closer one
 * keeps it and the other is recorded alone. A final sweep adds every event of the larger table
 * that no entry refers to.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    public abstract class EventTests
    {
        public static EventDiffCollection CompareEventTables(EventCompareThresholds oThresholds, CEvents oOrigEvents,
            CEvents oNewEvents)
        {
            EventDiffCollection oEventDiffCollection = new EventDiffCollection();

            // The result carries the distance units of the thresholds.
            oEventDiffCollection.DistanceUnits = oThresholds.DistanceUnits;

            // Index of refraction is taken from the first event of each table. With an empty new
            // table IORB falls back to IORA, and with both tables empty both keep the collection's
            // defaults.
            if (oOrigEvents.Count > 0)
                oEventDiffCollection.IORA = oOrigEvents[0].Location.IndexOfRefraction;
            
            if (oNewEvents.Count > 0)
                oEventDiffCollection.IORB = oNewEvents[0].Location.IndexOfRefraction;
            else
                oEventDiffCollection.IORB = oEventDiffCollection.IORA;
          
            // Letting the smaller table drive means each of its events has a candidate partner;
            // equal counts take this branch, driven by the new table.
            if (oNewEvents.Count <= oOrigEvents.Count)
            {
                #region Compare the fewer New Events to the greater Original Events.

                foreach (CEvent oNewEvent in oNewEvents)
                {
                    // Nearest-location search in which strict < keeps the first of equally near
                    // events. The index stays -1 only if no event lies nearer than int.MaxValue
                    // millimeters, which in effect means the other table is empty.
                    int nMinLocDiff = int.MaxValue;
                    int nMinLocInd = -1;

                    for (int i = 0; i < oOrigEvents.Count; i++)
                    {
                        CEvent oAEvent = oOrigEvents[i];
                        if (Math.Abs(oNewEvent.Location.RawMillimeters - oAEvent.Location.RawMillimeters) < nMinLocDiff)
                        {
                            nMinLocDiff = Math.Abs(oNewEvent.Location.RawMillimeters - oAEvent.Location.RawMillimeters);
                            nMinLocInd = i;
                        }
                    }
                    if (nMinLocInd >= 0)
                    {
                        // Position of the current new event, used as EventNumberB.
                        int nNewEventIndex = oNewEvents.IndexOf(oNewEvent);

                        // The comparison is strict, so a gap exactly equal to the coarse threshold
                        // is not a match.
                        if (nMinLocDiff < oThresholds.CoarseLocationThreshold.RawMillimeters)
                        {
                            //Event match.

                            CEvent oOrigEvent = oOrigEvents[nMinLocInd];
                            // Finds an entry already paired with the same original event, so the
                            // collection itself records which originals are taken.
                            EventDiff oDiff = oEventDiffCollection.GetByEventNumberA(nMinLocInd);
                            if (oDiff != null)
                            {
                                //This orig event has already been matched.  The matching new event should be the older location.
                                if (Math.Abs(oDiff.LocationDiff.RawMillimeters) > nMinLocDiff)
                                {
                                    // The earlier entry keeps its B side and becomes a new-only
                                    // entry, and its EventNumberA of -1 hides it from later
                                    // GetByEventNumberA lookups.
                                    oDiff.EventNumberA = -1;
                                    oDiff.LocA.RawMillimeters = 0;
                                    oDiff.LossA = 0;
                                    oDiff.LevelA = 0;
                                    oDiff.ReflectanceA = 0;

                                    oDiff = new EventDiff(oThresholds);
                                    oDiff.EventNumberA = nMinLocInd;
                                    oDiff.EventTypeA = oOrigEvent.Type;
                                    oDiff.LocA.RawMillimeters = oOrigEvent.Location.RawMillimeters;
                                    // Level, loss and reflectance are scaled to thousandths and
                                    // cast to int, which truncates toward zero: a loss of -0.2345
                                    // becomes -234.
                                    oDiff.LevelA = (int) (oOrigEvent.Level*1000);
                                    oDiff.LossA = (int) (oOrigEvent.Loss*1000);
                                    oDiff.ReflectanceA = (int) (oOrigEvent.Reflectance*1000);

                                    oDiff.EventNumberB = nNewEventIndex;
                                    oDiff.EventTypeB = oNewEvent.Type;
                                    oDiff.LocB.RawMillimeters = oNewEvent.Location.RawMillimeters;
                                    oDiff.LevelB = (int) (oNewEvent.Level*1000);
                                    oDiff.LossB = (int) (oNewEvent.Loss*1000);
                                    oDiff.ReflectanceB = (int) (oNewEvent.Reflectance*1000);
                                    oEventDiffCollection.Add(oDiff);
                                }
                                else
                                {
                                    //The new event is even further out.
                                    oDiff = new EventDiff(oThresholds);
                                    // Ties and worse gaps leave the earlier pairing intact, so
                                    // this new event is entered with only its B side.
                                    oDiff.EventNumberB = nNewEventIndex;
                                    oDiff.EventTypeB = oNewEvent.Type;
                                    oDiff.LocB.RawMillimeters = oNewEvent.Location.RawMillimeters;
                                    oDiff.LevelB = (int) (oNewEvent.Level*1000);
                                    oDiff.LossB = (int) (oNewEvent.Loss*1000);
                                    oDiff.ReflectanceB = (int) (oNewEvent.Reflectance*1000);
                                    oEventDiffCollection.Add(oDiff);
                                }
                            }
                            else
                            {
                                //No match for this orig event yet.
                                oDiff = new EventDiff(oThresholds);
                                // This is the first claim on this original, so a full A/B pair is
                                // recorded.
                                oDiff.EventNumberA = nMinLocInd;
                                oDiff.EventTypeA = oOrigEvent.Type;
                                oDiff.LocA.RawMillimeters = oOrigEvent.Location.RawMillimeters;
                                oDiff.LevelA = (int) (oOrigEvent.Level*1000);
                                oDiff.LossA = (int) (oOrigEvent.Loss*1000);
                                oDiff.ReflectanceA = (int) (oOrigEvent.Reflectance*1000);

                                oDiff.EventNumberB = nNewEventIndex;
                                oDiff.EventTypeB = oNewEvent.Type;
                                oDiff.LocB.RawMillimeters = oNewEvent.Location.RawMillimeters;
                                oDiff.LevelB = (int) (oNewEvent.Level*1000);
                                oDiff.LossB = (int) (oNewEvent.Loss*1000);
                                oDiff.ReflectanceB = (int) (oNewEvent.Reflectance*1000);
                                oEventDiffCollection.Add(oDiff);
                            }
                        }
                        else
                        {
                            //New Event.
                            EventDiff oDiff = new EventDiff(oThresholds);
                            // The nearest original is too far away, so the new event is entered
                            // alone.
                            oDiff.EventNumberB = nNewEventIndex;
                            oDiff.EventTypeB = oNewEvent.Type;
                            oDiff.LocB.RawMillimeters = oNewEvent.Location.RawMillimeters;
                            oDiff.LevelB = (int) (oNewEvent.Level*1000);
                            oDiff.LossB = (int) (oNewEvent.Loss*1000);
                            oDiff.ReflectanceB = (int) (oNewEvent.Reflectance*1000);
                            oEventDiffCollection.Add(oDiff);
                        }
                    }
                }
                //Account for events in the orig table that weren't matched.
                for(int i = 0; i < oOrigEvents.Count; i++)
                {
                    // Every original that no entry references gets an A-only entry, including one
                    // whose partner was taken over above, so no original event is dropped.
                    if (oEventDiffCollection.GetByEventNumberA(i) == null)
                    {
                        //Orig Event has no match.
                        CEvent oOrigEvent = oOrigEvents[i];
                        EventDiff oDiff = new EventDiff(oThresholds);
                        oDiff.EventNumberA = i;
                        oDiff.EventTypeA = oOrigEvent.Type;
                        oDiff.LocA.RawMillimeters = oOrigEvent.Location.RawMillimeters;
                        oDiff.LevelA = (int) (oOrigEvent.Level*1000);
                        oDiff.ReflectanceA = (int) (oOrigEvent.Reflectance*1000);
                        oDiff.LossA = (int) (oOrigEvent.Loss*1000);
                        oEventDiffCollection.Add(oDiff);
                    }
                }
                #endregion
            }
            else
            {
                #region Compare the fewer Original Events to the greater New Events
                // Mirrors the branch above with the roles swapped: originals search the larger new
                // table, and entries are looked up by EventNumberB.
                foreach (CEvent oOrigEvent in oOrigEvents)
                {
                    int nMinLocDiff = int.MaxValue;
                    int nMinLocInd = -1;

                    for (int i = 0; i < oNewEvents.Count; i++)
                    {
                        CEvent oNewEvent = oNewEvents[i];
                        if (Math.Abs(oOrigEvent.Location.RawMillimeters - oNewEvent.Location.RawMillimeters) < nMinLocDiff)
                        {
                            nMinLocDiff = Math.Abs(oOrigEvent.Location.RawMillimeters - oNewEvent.Location.RawMillimeters);
                            nMinLocInd = i;
                        }
                    }
                    if (nMinLocInd >= 0)
                    {
                        // Position of the current original, used as EventNumberA.
                        int nOrigEventIndex = oOrigEvents.IndexOf(oOrigEvent);

                        if (nMinLocDiff < oThresholds.CoarseLocationThreshold.RawMillimeters)
                        {
                            //Event match.
                            
                            CEvent oNewEvent = oNewEvents[nMinLocInd];
                            // Finds an entry already holding this new event, which means another
                            // original claimed it first.
                            EventDiff oDiff = oEventDiffCollection.GetByEventNumberB(nMinLocInd);
                            if (oDiff != null)
                            {
                                //This new event has already been matched.  The matching orig event should be the older location.
                                if (Math.Abs(oDiff.LocationDiff.RawMillimeters) > nMinLocDiff)
                                {
                                    oDiff.EventNumberB = -1;
                                    oDiff.LocB.RawMillimeters = 0;
                                    oDiff.LossB = 0;
                                    oDiff.LevelB = 0;
                                    oDiff.ReflectanceB = 0;
                                    
                                    oDiff = new EventDiff(oThresholds);
                                    oDiff.EventNumberA = nOrigEventIndex;
                                    oDiff.EventTypeA = oOrigEvent.Type;
                                    oDiff.LocA.RawMillimeters = oOrigEvent.Location.RawMillimeters;
                                    oDiff.LevelA = (int)(oOrigEvent.Level * 1000);
                                    oDiff.LossA = (int)(oOrigEvent.Loss * 1000);
                                    oDiff.ReflectanceA = (int)(oOrigEvent.Reflectance * 1000);

                                    oDiff.EventNumberB = nMinLocInd;
                                    oDiff.EventTypeB = oNewEvent.Type;
                                    oDiff.LocB.RawMillimeters = oNewEvent.Location.RawMillimeters;
                                    oDiff.LevelB = (int) (oNewEvent.Level * 1000);
                                    oDiff.LossB = (int) (oNewEvent.Loss * 1000);
                                    oDiff.ReflectanceB = (int) (oNewEvent.Reflectance * 1000);
                                    oEventDiffCollection.Add(oDiff);
                                }
                                else
                                {
                                    //The orig event is even further out.
                                    oDiff = new EventDiff(oThresholds);
                                    // The current original is entered with only its A side.
                                    oDiff.EventNumberA = nOrigEventIndex;
                                    oDiff.EventTypeA = oOrigEvent.Type;
                                    oDiff.LocA.RawMillimeters = oOrigEvent.Location.RawMillimeters;
                                    oDiff.LevelA = (int) (oOrigEvent.Level*1000);
                                    oDiff.LossA = (int) (oOrigEvent.Loss*1000);
                                    oDiff.ReflectanceA = (int) (oOrigEvent.Reflectance*1000);
                                    oEventDiffCollection.Add(oDiff);
                                }
                            }
                            else
                            {
                                //No match for this new event yet.
                                oDiff = new EventDiff(oThresholds);
                                oDiff.EventNumberA = nOrigEventIndex;
                                oDiff.EventTypeA = oOrigEvent.Type;
                                oDiff.LocA.RawMillimeters = oOrigEvent.Location.RawMillimeters;
                                oDiff.LevelA = (int) (oOrigEvent.Level*1000);
                                oDiff.LossA = (int) (oOrigEvent.Loss*1000);
                                oDiff.ReflectanceA = (int) (oOrigEvent.Reflectance*1000);

                                oDiff.EventNumberB = nMinLocInd;
                                oDiff.EventTypeB = oNewEvent.Type;
                                oDiff.LocB.RawMillimeters = oNewEvent.Location.RawMillimeters;
                                oDiff.LevelB = (int) (oNewEvent.Level*1000);
                                oDiff.LossB = (int) (oNewEvent.Loss*1000);
                                oDiff.ReflectanceB = (int) (oNewEvent.Reflectance*1000);
                                oEventDiffCollection.Add(oDiff);
                            }
                        }
                        else
                        {
                            //Orig event has no match.
                            EventDiff oDiff = new EventDiff(oThresholds);
                            // No new event lies within the threshold, so the original is entered
                            // alone.
                            oDiff.EventNumberA = nOrigEventIndex;
                            oDiff.EventTypeA = oOrigEvent.Type;
                            oDiff.LocA.RawMillimeters = oOrigEvent.Location.RawMillimeters;
                            oDiff.LevelA = (int) (oOrigEvent.Level*1000);
                            oDiff.LossA = (int) (oOrigEvent.Loss*1000);
                            oDiff.ReflectanceA = (int) (oOrigEvent.Reflectance*1000);
                            oEventDiffCollection.Add(oDiff);
                        }
                    }
                }
                //Account for events in the new table that weren't matched.
                for (int i = 0; i < oNewEvents.Count; i++)
                {
                    // Every new event without an entry gets a B-only entry, which is how
                    // additional events in the new table show up.
                    if (oEventDiffCollection.GetByEventNumberB(i) == null)
                    {
                        //New Event has no match.
                        CEvent oNewEvent = oNewEvents[i];
                        EventDiff oDiff = new EventDiff(oThresholds);
                        oDiff.EventNumberB = i;
                        oDiff.EventTypeB = oNewEvent.Type;
                        oDiff.LocB.RawMillimeters = oNewEvent.Location.RawMillimeters;
                        oDiff.LevelB = (int) (oNewEvent.Level*1000);
                        oDiff.ReflectanceB = (int) (oNewEvent.Reflectance*1000);
                        oDiff.LossB = (int) (oNewEvent.Loss*1000);
                        oEventDiffCollection.Add(oDiff);
                    }
                }
                #endregion
            }
            return oEventDiffCollection;
        }
    }
}
