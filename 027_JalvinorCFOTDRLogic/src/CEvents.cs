/*
 * Keeps the events found on a trace sorted by location in millimetres and tracks one active event
 * by index, raising ActiveEventChanged when that index changes. Add places each event by position
 * and allows only one Start and one End. Removing or clearing keeps the active index inside the
 * list. Once HasLevelInfo is off, Add, Insert and Remove throw on a non-empty list, so it must be
 * cleared (which turns level data back on) before it is rebuilt.
 */
using System;

using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;


namespace Jalvinor.CF.OTDR.Logic
{
    public class CEvents : IsDirtyObjectCollectionBase
    {
        #region ActiveEventChanged event

        public event EventHandler ActiveEventChanged;

        protected void OnActiveEventChanged(object sender, EventArgs e)
        {
            if (ActiveEventChanged != null)
                ActiveEventChanged(sender, e);
        }

        #endregion

        #region Constructors

        public CEvents()
        {

            // -1 means no active event, and it is accepted because the list starts empty.
            ActiveEventIndex = -1;
            mbHasLevelInfo = true;
        }

        #endregion

        #region Private Fields

        private int mnActiveEventIndex;
        private bool mbHasLevelInfo;

        #endregion

        #region Public Properties

        public int ActiveEventIndex
        {
            get
            {
                return mnActiveEventIndex;
            }
            set
            {
                // On an empty list only -1 is accepted, and any index at or past Count throws.
                // With 3 events, 3 is rejected and 2 is accepted; setting the same value again
                // raises no event.
                if (this.List.Count == 0 && value != -1)  // value should be -1
                    throw new ArgumentException("Cannot set ActiveEventIndex. There are no events.");

                if (value >= this.List.Count)
                    throw new ArgumentException("ActiveEventIndex must be less than the Event Count (" + this.List.Count.ToString() + ").");

                if (value != mnActiveEventIndex)
                {
                    mnActiveEventIndex = value;
                    OnActiveEventChanged(this, new System.EventArgs());
                }
            }
        }

        public CEvent ActiveEvent
        {
            get
            {
                // Returns null instead of throwing when the index is -1 or outside the list.
                if (this.ActiveEventIndex >= 0 && this.ActiveEventIndex < this.Count)
                    return this[this.ActiveEventIndex];
                else
                    return null;
            }
        }

        // For Mini-OTDR, there is a need to delete or add events
        // but maintain the level data.
        public bool HasLevelInfo
        {
            get { return mbHasLevelInfo; }
            set
            {
                mbHasLevelInfo = value;
                // Turning the flag off zeroes every event's Level, while turning it back on
                // restores nothing.
                if (!mbHasLevelInfo)
                {
                    foreach (CEvent evt in List)
                        evt.Level = 0;
                }
            }
        }

        #endregion

        #region TypesafeCollectionBase Overrides

        public new CEvent this[int index]
        {
            get
            {
                return (CEvent)this.List[index];
            }
        }

        protected override void OnClearComplete()
        {
            // Clearing turns level data back on and drops the selection; -1 is valid here because
            // the list is now empty.
            mbHasLevelInfo = true;
            this.ActiveEventIndex = -1;
            base.OnClearComplete();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            // Removing the last event runs the clear logic. Otherwise an index past the end moves
            // to the new last event: 5 events with index 4 become 4 events with index 3.
            if (Count <= 0)
                OnClearComplete();

            else if (index < ActiveEventIndex)
                ActiveEventIndex = ActiveEventIndex - 1;

            else if (ActiveEventIndex >= Count)
                ActiveEventIndex = Count - 1;

            base.OnRemoveComplete(index, value);
        }

        #endregion

        /// <summary>
        /// Add an event in the correct (sorted) order.
        /// If there are no events previously in the collection,
        /// the list gets cleared first.
        /// Then add oEvent.
        /// </summary>
        /// <returns>index at which the event was added</returns>
        public int Add(CEvent oEvent)
        {
            if (this.List.Count == 0)
            {
                // Clearing an empty list resets the level flag and the active index before the
                // first event goes in.
                this.Clear();	// clear before adding Start event
            }
            if (!mbHasLevelInfo && this.List.Count > 0)
                throw new ApplicationException("No Level Information. Events must be deleted before new ones can be added.");

            if (oEvent.Type == EventTypes.Start || oEvent.Type == EventTypes.End)
            {
                foreach (CEvent evt in List)
                {
                    if (evt.Type == oEvent.Type)
                        throw new ApplicationException("There may not be more than one event of type " + oEvent.Type);
                }
            }
            for (int i = 0; i < this.List.Count; i++)
            {
                CEvent evt = (CEvent)this.List[i];
                // The new event goes before the first event lying strictly further along, so it
                // lands after any at an equal location. With events at 0, 500 and 1200 mm, a new
                // one at 800 is inserted at index 2, and 2 is returned.
                if (oEvent.Location.RawMillimeters < evt.Location.RawMillimeters)
                {
                    // Need this to be Insert, not Add because otherwise
                    // it would call OnInsertComplete after OnClearComplete!
                    this.Insert(i, oEvent);
                    return i;
                }
            }
            // No later event was found, so the event is appended; the cast selects the base Add
            // rather than this overload.
            return this.Add((IsDirtyObject)oEvent);
        }

        public void Insert(int index, CEvent oEvent)
        {
            if (!mbHasLevelInfo && this.List.Count > 0)
                throw new ApplicationException("No Level Information. Events must be deleted before new ones can be added.");

            base.Insert(index, oEvent);
        }

        public void Remove(CEvent oEvent)
        {
            if (!mbHasLevelInfo && this.List.Count > 0)
                throw new ApplicationException("No Level Information. Events must be cleared completely.");

            base.Remove(oEvent);
        }

        public int IndexOf(CEvent oEvent)
        {
            return this.List.IndexOf(oEvent);
        }

        protected void OnValidate(CEvent oEvent)
        {
            // When events exist, an unset selection moves to the first event and an existing
            // selection is kept.
            if (this.List.Count == 0)
            {
                this.ActiveEventIndex = -1;
                return;
            }

            if (this.ActiveEventIndex == -1)
                this.ActiveEventIndex = 0;
        }

        public void CopyTo(CEvents oNewEvents)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                CEvent oldEvent = (CEvent)List[i];
                // Each copy shares the old event's Trace and goes through the target's sorted Add,
                // so the target's checks apply and its existing events stay.
                CEvent newEvent = new CEvent(oldEvent.Trace);
                oldEvent.CopyTo(newEvent);
                oNewEvents.Add(newEvent);
            }
        }

        public override Type GetElementType()
        {
            return typeof(CEvent);
        }

        /// <summary>
        /// Find the index of the event at the given point (or the event pretty near the point)
        /// </summary>
        public int FindIndexByPoint(int nPoint)
        {
            int i;
            // Scans from the end and returns the last event whose Points is within 2 of nPoint, or
            // -1 when none matches. For points 100 and 250, nPoint 252 gives 1 and nPoint 200
            // gives -1.
            for (i = Count - 1; i >= 0; i--)
            {
                if (Math.Abs(this[i].Location.Points - nPoint) <= 2)
                    break;
            }
            return i;
        }
    }
}
