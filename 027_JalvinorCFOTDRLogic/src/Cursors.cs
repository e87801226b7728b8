using System;
using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Summary description for CCursors.
	/// </summary>
	public class CCursors : IsDirtyObjectCollectionBase
	{
        /// <summary>
        /// Event raised when the value for CCursors.ActiveCursor is changed
        /// </summary>
        public event ObjectChangedEventHandler ActiveCursorChanged;
        
		/// <summary>
		/// Notify any subscribers that the ActiveCursorChanged event has taken place
		/// </summary>
		/// <param name="sender">The object making the notification.</param>
		/// <param name="e">Some information about what the sender is notifying.</param>
		protected void OnActiveCursorChanged(object sender, ObjectChangedEventArgs e)
        {
            if (ActiveCursorChanged != null)
            {
                ActiveCursorChanged(sender, e);
            }
        }

        int mnActiveCursorIndex;

		public CCursors()
		{
            mnActiveCursorIndex = -1;
		}

		/// <summary>
		/// Gets or sets the activecursor
		/// </summary>
		public int ActiveCursorIndex
		{
			get
			{
				return mnActiveCursorIndex;
			}

			set
			{
				if (List.Count == 0 && value != -1)
				{
					throw new ArgumentException("Cannot set ActiveCursorIndex. There are no Cursors.");
				}
			
				if (value >= List.Count)
				{
					throw new ArgumentException("ActiveCursorIndex must be less than the Cursor Count (" + List.Count.ToString() + ").");
				}

				if (mnActiveCursorIndex != value)
				{
                    CCursor oOldCursor = null;
                    if (ActiveCursorIndex >= 0 && ActiveCursorIndex < Count)
                    {
                        oOldCursor = this[ActiveCursorIndex];
                    }
					
                    mnActiveCursorIndex = value;
                    OnActiveCursorChanged(this, new ObjectChangedEventArgs(oOldCursor, ActiveCursor));
				}
			}
		}

        /// <summary>
        /// Gets the ActiveCursor from the list based on the ActiveCursorIndex
        /// </summary>
        public CCursor ActiveCursor
        {
            get
            {
                if (ActiveCursorIndex >= 0 && ActiveCursorIndex < Count)
                {
                    return this[ActiveCursorIndex];
                }
                else
                    return null;
            }
        }

		/// <summary>
		/// Gets or sets the item in the list according to the specified <paramref name="index"/>
		/// </summary>
		/// <param name="index">Index of the CCursor object to reference.</param>
		public CCursor this[int index]
		{
			get
			{
				return (CCursor) List[index];
			}
		}

		public int Add(CCursor oCursor)
		{
			return base.Add(oCursor);
		}
		//Pretty obvious, just calls the base function.
		public void Insert(int index, CCursor oCursor)
		{
			base.Insert(index, oCursor);
		}

		public void Remove(CCursor oCursor)
		{
			base.Remove(oCursor);
		}

		public bool Contains(CCursor oCursor)
		{
			return (List.Contains(oCursor));
		}
	
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			OnValidate(null);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			if (mnActiveCursorIndex >= 0 && index <= mnActiveCursorIndex)
			{
				mnActiveCursorIndex ++;//keep the same CCursor active
			}
			OnValidate((CCursor) value);
		}
		
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
			bool bActiveRemoved = (index == mnActiveCursorIndex);

			//if we don't have any CCursors left, then
			//there's no ActiveCursor.
			if (List.Count == 0)
			{
				mnActiveCursorIndex = -1;
			}
			else if (bActiveRemoved && mnActiveCursorIndex >= Count)
			{
                mnActiveCursorIndex = 0;
			}
			else if (index < mnActiveCursorIndex)
			{
				mnActiveCursorIndex --;//account for the CCursor that got removed
			}

            if (bActiveRemoved)
            {
                OnActiveCursorChanged(this, new ObjectChangedEventArgs(value, ActiveCursor));
            }
		}
        
		protected void OnValidate(CCursor oCursor)
		{
			if (List.Count == 0)
			{
				ActiveCursorIndex = -1;
			}
			else if (ActiveCursorIndex == -1)
			{
				ActiveCursorIndex = 0;
			}
		}
        

		public override Type GetElementType()
		{
			return typeof(CCursor);
		}
	} ///** end of CCursors

    /// <summary>
	/// Cursor - This class is used for the various Cursors and holds the name and location as
	/// related to a Datapoint index and array.
	/// </summary>
	public class CCursor : IsDirtyObject
	{
		TraceDistance moLocation;
		string msText;
                
		public CCursor(CTrace oTrace)
		{
			moLocation = new TraceDistance(oTrace);
            moLocation.Dirty += new EventHandler(moLocation_Dirty);
			msText = string.Empty;
		}

		public CCursor(CTrace oTrace, int nLocation) : this(oTrace)
		{
			moLocation.RawMillimeters = nLocation;
		}

		public TraceDistance Location
		{
			get
			{
				return moLocation;
			}
		}

		public string Text
		{
			get
			{
				return msText;
			}

			set
			{
				msText = value;
			}
		}
		
		public override string ToString()
		{
			return Text;
		}

        private void moLocation_Dirty(object sender, EventArgs e)
        {
            if (moLocation.IsDirty)
            {
                IsDirty = true;
            }
        }
	} ///** end of Cursors
}
