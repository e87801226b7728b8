/*
 * Pairs the events of two event tables by nearest location and records each pairing, or each
 * unmatched event, as an EventDiff. The shorter table drives the search, and the new table drives
 * on a tie. Each of its events finds the closest event in the other table. A pairing is kept only
 * when that distance is under the coarse location threshold and no closer pairing already claims
 * the same target. Lookups by event number into the growing collection make the result depend on
 * iteration order. A final pass adds one-sided diffs for events that no diff references.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// EventTests compares the event tables of two traces and reports
	/// the differences between their events.
	/// </summary>
	public abstract class EventTests
	{
		
		/// <summary>
		/// Side A always holds oOrigEvents and side B always holds oNewEvents, whichever list
		/// drives the loop. Level, loss and reflectance are stored as int thousandths, truncated
		/// toward zero: a loss of 0.2345 becomes 234, and -0.2345 becomes -234.
		/// </summary>
		public static EventDiffCollection CompareEventTables (EventCompareThresholds oThresholds, CEvents oOrigEvents, CEvents oNewEvents)
		{
			EventDiffCollection oDiffs = new EventDiffCollection();
			oDiffs.DistanceUnits = oThresholds.DistanceUnits;
			// IORA keeps its default when the original table is empty. IORB falls back to IORA
			// when the new table is empty.
			if (oOrigEvents.Count > 0)
				oDiffs.IORA = oOrigEvents[0].Location.IndexOfRefraction;
			if (oNewEvents.Count > 0)
				oDiffs.IORB = oNewEvents[0].Location.IndexOfRefraction;
			else
				oDiffs.IORB = oDiffs.IORA;
			//Any events that are in the new list and not the orig list.

			if (oNewEvents.Count <= oOrigEvents.Count)
			{
				// Here the new table is no longer than the original, so each new event searches
				// the original table. With both tables empty, nothing runs and an empty collection
				// is returned.
				foreach(CEvent provisionalNewEvent in oNewEvents)
				{
					// Int32.MaxValue lets the first candidate win. The strict < keeps the lowest
					// index when distances are equal.
					int nClosest = Int32.MaxValue;
					int nClosestIndex = -1;
					for (int pastEventIndex=0; pastEventIndex < oOrigEvents.Count; pastEventIndex++)
					{
						CEvent provisionalOrigEvent = (CEvent) oOrigEvents[pastEventIndex];
						if (Math.Abs(provisionalNewEvent.Location.RawMillimeters - provisionalOrigEvent.Location.RawMillimeters) < nClosest)
						{
							nClosest = Math.Abs(provisionalNewEvent.Location.RawMillimeters - provisionalOrigEvent.Location.RawMillimeters);
							nClosestIndex = pastEventIndex;
						}
					}
					// This stays -1 only when the search found no candidate.
					if (nClosestIndex >= 0)
					{ 
						// The event's position in the new table becomes its side-B event number.
						int nIndexInNewEvents = oNewEvents.IndexOf(provisionalNewEvent);
						//if within the threshold distance
						if (nClosest < oThresholds.CoarseLocationThreshold.RawMillimeters)
						{ //consider the old one deleted and the new one added and
							//we may need to catch up the old one if it already shows up in the list....
							CEvent origEvent = (CEvent) oOrigEvents[nClosestIndex];
							// The distance is under the coarse threshold, and a distance equal to
							// it counts as outside. This looks for a diff that has already claimed
							// this original event.
							EventDiff oDiff1 = oDiffs.GetByEventNumberA(nClosestIndex);
							if (oDiff1 != null)
							{
								// Compares the earlier pairing's LocationDiff magnitude with this
								// distance. For example, if the earlier diff recorded 100 mm and
								// this event is 20 mm away, the new pairing wins.
								if (Math.Abs(oDiff1.LocationDiff.RawMillimeters) > nClosest)
								{
									// Strips the A side from the earlier diff so it remains only
									// as a record of its new event. The original event is then
									// paired with this one in a fresh diff.
									oDiff1.EventNumberA = -1;
									oDiff1.LocA.RawMillimeters = 0;
									oDiff1.LossA = 0;
									oDiff1.LevelA = 0;
									oDiff1.ReflectanceA = 0;
									oDiff1 = new EventDiff(oThresholds);
									oDiff1.EventNumberA = nClosestIndex;
									oDiff1.EventTypeA = origEvent.Type;
									oDiff1.LocA.RawMillimeters = origEvent.Location.RawMillimeters;
									oDiff1.LevelA = (int) (origEvent.Level * 1000.0);
									oDiff1.LossA = (int) (origEvent.Loss * 1000.0);
									oDiff1.ReflectanceA = (int) (origEvent.Reflectance * 1000.0);
									oDiff1.EventNumberB = nIndexInNewEvents;
									oDiff1.EventTypeB = provisionalNewEvent.Type;
									oDiff1.LocB.RawMillimeters = provisionalNewEvent.Location.RawMillimeters;
									oDiff1.LevelB = (int) (provisionalNewEvent.Level * 1000.0);
									oDiff1.LossB = (int) (provisionalNewEvent.Loss * 1000.0);
									oDiff1.ReflectanceB = (int) (provisionalNewEvent.Reflectance * 1000.0);
									oDiffs.Add(oDiff1);
								}
								else
								{
									// The earlier pairing is as close or closer, so this new event
									// is recorded alone on side B.
									oDiff1 = new EventDiff(oThresholds);
									oDiff1.EventNumberB = nIndexInNewEvents;
									oDiff1.EventTypeB = provisionalNewEvent.Type;
									oDiff1.LocB.RawMillimeters = provisionalNewEvent.Location.RawMillimeters;
									oDiff1.LevelB = (int) (provisionalNewEvent.Level * 1000.0);
									oDiff1.LossB = (int) (provisionalNewEvent.Loss * 1000.0);
									oDiff1.ReflectanceB = (int) (provisionalNewEvent.Reflectance * 1000.0);
									oDiffs.Add(oDiff1);
								}
							}
							else
							{
								// No diff has claimed this original event yet, so a full A/B
								// pairing is recorded.
								oDiff1 = new EventDiff(oThresholds);
								oDiff1.EventNumberA = nClosestIndex;
								oDiff1.EventTypeA = origEvent.Type;
								oDiff1.LocA.RawMillimeters = origEvent.Location.RawMillimeters;
								oDiff1.LevelA = (int) (origEvent.Level * 1000.0);
								oDiff1.LossA = (int) (origEvent.Loss * 1000.0);
								oDiff1.ReflectanceA = (int) (origEvent.Reflectance * 1000.0);
								oDiff1.EventNumberB = nIndexInNewEvents;
								oDiff1.EventTypeB = provisionalNewEvent.Type;
								oDiff1.LocB.RawMillimeters = provisionalNewEvent.Location.RawMillimeters;
								oDiff1.LevelB = (int) (provisionalNewEvent.Level * 1000.0);
								oDiff1.LossB = (int) (provisionalNewEvent.Loss * 1000.0);
								oDiff1.ReflectanceB = (int) (provisionalNewEvent.Reflectance * 1000.0);
								oDiffs.Add(oDiff1);
							}
						}
						else
						{
							// The event is too far from every original event, so a B-only diff is
							// recorded.
							EventDiff oDiff = new EventDiff(oThresholds);
							oDiff.EventNumberB = nIndexInNewEvents;
							oDiff.EventTypeB = provisionalNewEvent.Type;
							oDiff.LocB.RawMillimeters = provisionalNewEvent.Location.RawMillimeters;
							oDiff.LevelB = (int) (provisionalNewEvent.Level * 1000.0);
							oDiff.LossB = (int) (provisionalNewEvent.Loss * 1000.0);
							oDiff.ReflectanceB = (int) (provisionalNewEvent.Reflectance * 1000.0);
							oDiffs.Add(oDiff);
						}

					}
				}
				// Any original index that no diff references by now is added as an A-only diff.
				// For example, with originals at 1000 and 5000 mm, one new event at 1050 mm and a
				// 200 mm threshold, index 0 is paired above and index 1 lands here.
				for (int i = 0; i < oOrigEvents.Count; i++)
				{
					if (!(oDiffs.GetByEventNumberA(i) is EventDiff))
					{ //an event was not covered above, so we must have deleted it both times.
						CEvent origEvent = (CEvent) oOrigEvents[i];
						EventDiff oDiff = new EventDiff(oThresholds);
						oDiff.EventNumberA = i;
						oDiff.EventTypeA = origEvent.Type;
						oDiff.LocA.RawMillimeters = origEvent.Location.RawMillimeters;
						oDiff.LevelA = (int) (origEvent.Level * 1000.0);
						oDiff.ReflectanceA = (int) (origEvent.Reflectance * 1000.0);
						oDiff.LossA = (int) (origEvent.Loss * 1000.0);
						oDiffs.Add(oDiff);
					}
				}
			}
			else
			{//we are reversing position of the events, but otherwise everything is the same as the above text.
				// The new table is longer here, so each original event searches the new table and
				// claims are looked up by EventNumberB.
				foreach(CEvent origEvent in oOrigEvents)
				{
					int nClosest = Int32.MaxValue;
					int nClosestIndex = -1;
					// A strict < over increasing i keeps the lowest new index among equally close
					// events.
					for (int i=0; i < oNewEvents.Count; i++)
					{
						CEvent provEvent = (CEvent) oNewEvents[i];
						if (Math.Abs(origEvent.Location.RawMillimeters - provEvent.Location.RawMillimeters) < nClosest)
						{
							nClosest = Math.Abs(origEvent.Location.RawMillimeters - provEvent.Location.RawMillimeters);
							nClosestIndex = i;
						}
					}
					if (nClosestIndex >= 0)
					{ 
						int nIndexInOrigEvents = oOrigEvents.IndexOf(origEvent);
						//if within the threshold distance
						if (nClosest < oThresholds.CoarseLocationThreshold.RawMillimeters)
						{ //consider the old one deleted and the new one added and
							//we may need to catch up the old one if it already shows up in the list....
							CEvent provEvent = (CEvent) oNewEvents[nClosestIndex];
							// Checks whether a diff has already claimed this new event.
							EventDiff oDiff2 = oDiffs.GetByEventNumberB(nClosestIndex);
							if (oDiff2 != null)
							{
								if (Math.Abs(oDiff2.LocationDiff.RawMillimeters) > nClosest)
								{
									// The earlier diff loses its B side and remains as an A-only
									// record. The closer pair goes into a new diff.
									oDiff2.EventNumberB = -1;
									oDiff2.LocB.RawMillimeters = 0;
									oDiff2.LossB = 0;
									oDiff2.LevelB = 0;
									oDiff2.ReflectanceB = 0;
									oDiff2 = new EventDiff(oThresholds);
									oDiff2.EventNumberA = nIndexInOrigEvents;
									oDiff2.EventTypeA = origEvent.Type;
									oDiff2.LocA.RawMillimeters = origEvent.Location.RawMillimeters;
									oDiff2.LevelA = (int) (origEvent.Level * 1000.0);
									oDiff2.LossA = (int) (origEvent.Loss * 1000.0);
									oDiff2.ReflectanceA = (int) (origEvent.Reflectance * 1000.0);
									oDiff2.EventNumberB = nClosestIndex;
									oDiff2.EventTypeB = provEvent.Type;
									oDiff2.LocB.RawMillimeters = provEvent.Location.RawMillimeters;
									oDiff2.LevelB = (int) (provEvent.Level * 1000.0);
									oDiff2.LossB = (int) (provEvent.Loss * 1000.0);
									oDiff2.ReflectanceB = (int) (provEvent.Reflectance * 1000.0);
									oDiffs.Add(oDiff2);
								}
								else
								{
									oDiff2 = new EventDiff(oThresholds);
									oDiff2.EventNumberB = nClosestIndex;
									oDiff2.EventTypeB = provEvent.Type;
									oDiff2.LocB.RawMillimeters = provEvent.Location.RawMillimeters;
									oDiff2.LevelB = (int) (provEvent.Level * 1000.0);
									oDiff2.LossB = (int) (provEvent.Loss * 1000.0);
									oDiff2.ReflectanceB = (int) (provEvent.Reflectance * 1000.0);
									oDiffs.Add(oDiff2);
								}

							}
							else
							{
								oDiff2 = new EventDiff(oThresholds);
								oDiff2.EventNumberA = nIndexInOrigEvents;
								oDiff2.EventTypeA = origEvent.Type;
								oDiff2.LocA.RawMillimeters = origEvent.Location.RawMillimeters;
								oDiff2.LevelA = (int) (origEvent.Level * 1000.0);
								oDiff2.LossA = (int) (origEvent.Loss * 1000.0);
								oDiff2.ReflectanceA = (int) (origEvent.Reflectance * 1000.0);
								oDiff2.EventNumberB = nClosestIndex;
								oDiff2.EventTypeB = provEvent.Type;
								oDiff2.LocB.RawMillimeters = provEvent.Location.RawMillimeters;
								oDiff2.LevelB = (int) (provEvent.Level * 1000.0);
								oDiff2.LossB = (int) (provEvent.Loss * 1000.0);
								oDiff2.ReflectanceB = (int) (provEvent.Reflectance * 1000.0);
								oDiffs.Add(oDiff2);
							}
						}
						else
						{
							// The event is beyond the threshold, so the original event is recorded
							// as an A-only diff.
							EventDiff oDiff = new EventDiff(oThresholds);
							oDiff.EventNumberA = nIndexInOrigEvents;
							oDiff.EventTypeA = origEvent.Type;
							oDiff.LocA.RawMillimeters = origEvent.Location.RawMillimeters;
							oDiff.LevelA = (int) (origEvent.Level * 1000.0);
							oDiff.LossA = (int) (origEvent.Loss * 1000.0);
							oDiff.ReflectanceA = (int) (origEvent.Reflectance * 1000.0);
							oDiffs.Add(oDiff);
						}

					}
				}
				// New events that are still unreferenced on side B are added as B-only diffs.
				for (int i=0; i < oNewEvents.Count; i++)
				{
					if (!(oDiffs.GetByEventNumberB(i) is EventDiff))
					{ //an event was not covered above, so we must have deleted it both times.
						CEvent provEvent = (CEvent) oNewEvents[i];
						EventDiff oDiff = new EventDiff(oThresholds);
						oDiff.EventNumberB = i;
						oDiff.EventTypeB = provEvent.Type;
						oDiff.LocB.RawMillimeters = provEvent.Location.RawMillimeters;
						oDiff.LevelB = (int) (provEvent.Level * 1000.0);
						oDiff.ReflectanceB = (int) (provEvent.Reflectance * 1000.0);
						oDiff.LossB = (int) (provEvent.Loss * 1000.0);
						oDiffs.Add(oDiff);
					}
				}
			}
			return oDiffs;
		}


	} ///** end of EventTests
} ///** end of namespace
