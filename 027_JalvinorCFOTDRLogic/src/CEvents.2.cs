using System;
using Jalvinor.CF;

namespace Jalvinor.CF.OTDR.Logic
{
	public class CEvents : IsDirtyObjectCollectionBase

	{
	    /// <summary>
	    /// Event raised when the value for CEvents.ActiveEvent is changed
	    /// </summary>
        public event EventHandler ActiveEventChanged;

		/// <summary>
		/// Notify any subscribers that the ActiveEventChanged event has taken place
		/// </summary>
		/// <param name="sender">The object making the notification.</param>
		/// <param name="e">Some information about what the sender is notifying.</param>
		protected void OnActiveEventChanged(object sender, EventArgs e)
        {
            if (ActiveEventChanged != null)
            {
                ActiveEventChanged(sender, e);
            }
        }

        int mnActiveEventIndex;
        bool mbHasLevelInfo;

		public CEvents()
		{
			ActiveEventIndex = -1;
			mbHasLevelInfo = true;
		}

		/// <summary>
		/// Gets or sets the activeevent
		/// </summary>
		public int ActiveEventIndex
		{
			get
			{
				return mnActiveEventIndex;
			}

			set
			{
				if (List.Count == 0 && value != -1)
				{
					throw new ArgumentException("Cannot set ActiveEventIndex. There are no events.");
				}
			
				if (value >= List.Count)
				{
					throw new ArgumentException("ActiveEventIndex must be less than the Event Count (" + List.Count.ToString() + ").");
				}

				if (value != mnActiveEventIndex)
				{
                    mnActiveEventIndex = value;
                    OnActiveEventChanged(this, new EventArgs());
				}
			}
		}

        /// <summary>
        /// Gets the ActiveEvent from the list based on the ActiveEventIndex
        /// </summary>
        public CEvent ActiveEvent
        {
            get
            {
                if (ActiveEventIndex >= 0 && ActiveEventIndex < Count)
                {
                    return this[ActiveEventIndex];
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets/Sets whether or not the CEvents Trace has Level Info. It 
        /// is extremely rare for traces to have Level Info, but for those
        /// traces that don't the Level Info needs to be cleared out.
        /// </summary>
        public bool HasLevelInfo
        {
            get { return mbHasLevelInfo; }
            set 
            {
                mbHasLevelInfo = value;
                //if HasLevelInfo is set to false, clear out
                //all level info from the Events
                if (!mbHasLevelInfo)
                {
                    foreach (CEvent oEvent in List)
                    {
                        oEvent.Level = 0.0;
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets the item in the list according to the specified <paramref name="index"/>
		/// </summary>
		/// <param name="index">Index of the CEvent object to reference.</param>
		public CEvent this[int index]
		{
			get
			{
				return (CEvent) List[index];
			}
		}

		protected override void OnClearComplete()
		{
            mbHasLevelInfo = true;
			ActiveEventIndex = -1;
			base.OnClearComplete();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (Count <= 0)
			{
				OnClearComplete();
			}
			else if (ActiveEventIndex >= Count)
			{
				ActiveEventIndex = Count - 1;
			}

			base.OnRemoveComplete(index, value);
		}

		public int Add(CEvent oEvent)
		{
			if (List.Count == 0)
			{
				Clear();
			}
            //If there is no Level Info, don't allow new 
            //events to be added because they can't be Sorted in
            //the correct order.
            if (!mbHasLevelInfo && List.Count > 0)
            {
                throw new ApplicationException("No Level Information. Events must be deleted before new ones can be added.");
            }
			//Check to see if the start and end events are the first 
			//of their type and throw an exception otherwise.
			if (oEvent.Type == EventTypes.Start || 
				oEvent.Type == EventTypes.End)
			{
				foreach (CEvent oExistingEvent in List)
				{
					if (oExistingEvent.Type == oEvent.Type)
					{
						throw new ApplicationException("There may not be more than one event of type " + oEvent.Type);
					}
				}
			}

			//Add the CEvent sorted by the location fields.
			for (int i = 0; i < List.Count; i++)
			{
				CEvent oExistingEvent = (CEvent) List[i];

				if (oEvent.Location.RawMillimeters < oExistingEvent.Location.RawMillimeters)
				{
					base.Insert(i, oEvent);	
					return i;
				}
			}
			
			//If the location of the CEvent wasn't less than the location of any 
			//other event, then add it to the end of the list and return the list 
			//index of the the newly added CEvent.
			return base.Add(oEvent);
		}

		public void Insert(int index, CEvent oEvent)
		{
            //If there is no Level Info, don't allow new 
            //events to be added because they can't be Sorted in
            //the correct order.
            if (!mbHasLevelInfo && List.Count > 0)
            {
                throw new ApplicationException("No Level Information. Events must be deleted before new ones can be added.");
            }
            base.Insert(index, oEvent);
		}

		public void Remove(CEvent oEvent)
		{
            //If there is no Level Info, don't allow any 
            //individual events to be removed because they would need to 
            //be fixed up with Level Info
            //Not sure if this is really necessary because the list should
            //be clear if there is any Level Info
            if (!mbHasLevelInfo && List.Count > 0)
            {
                throw new ApplicationException("No Level Information. Events must be cleared completely.");
            }
			base.Remove(oEvent);
		}

		public int IndexOf (CEvent oEvent)
		{
			return List.IndexOf (oEvent);
		}
 
		protected void OnValidate(CEvent oEvent)
		{
			if (List.Count == 0)
			{
				ActiveEventIndex = -1;
			}
			else if (ActiveEventIndex == -1)
			{
				ActiveEventIndex = 0;
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			OnValidate((CEvent) value);
		}

        public void CopyTo(CEvents oNewEvents)
		{
			for (int i=0; i<List.Count; i++)
			{
				CEvent oEvent = (CEvent) List[i];
				CEvent oNewEvent = new CEvent(oEvent.Trace);
				oEvent.CopyTo(oNewEvent);
				oNewEvents.Add(oNewEvent);
			}
		}

		public override Type GetElementType()
		{
			return typeof(CEvent);
		}

		/// <summary>
		/// Find the event at the specified point.  Use an offset backwards when searching to deal
		/// with null events that seems to be showing up.
		/// </summary>
		/// <param name="nPoint"></param>
		/// <returns></returns>
		public int FindIndexByPoint(int nPoint)
		{
            int nEventIndex = Count - 1;
			for (; nEventIndex >= 0; nEventIndex--)
			{
				if (Math.Abs(this[nEventIndex].Location.Points - nPoint) <= 2)
				{
					break;
				}
			}

			return nEventIndex;
		}

	}
}
