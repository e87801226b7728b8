using System;
using System.Collections;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// Collection of CKeyEvent objects
	/// </summary>
	public class CKeyEvents : Jalvinor.CF.IsDirtyObjectCollectionBase
	{
		private ushort musnRevision;

		public CKeyEvents(ushort usnRevision)
		{
			this.Revision = usnRevision;
		}

		public ushort Revision {
			get { return this.musnRevision; }
			set 
			{ 
				this.musnRevision = value;
				foreach (CKeyEvent e in this.List)
				{
					e.Revision = value;
				}
			}
		}


		public CKeyEvent this[int index]
		{
			get { return (CKeyEvent)this.List[index]; }
		}

		public int Add(CKeyEvent oKeyEvent)
		{
			int pos = -1;

			// Set the Revision of the KeyEvent to that of the Collection.
			oKeyEvent.Revision = this.Revision;

			// We want our elements sorted based on PropagationTime...
			for (int i=0; i < this.List.Count; i++)
			{
				CKeyEvent oContainedObj = (CKeyEvent)this.List[i];
				if (oKeyEvent.PropagationTime < oContainedObj.PropagationTime)
				{
					base.Insert(i, oKeyEvent);
					pos = i;
					break;
				}
			}
			if (pos == -1)
			{
				// Either we didn't find an element bigger than the one we're trying to
				// insert, or there are no elements in the collection.
				// In either case, we want to Add (to the end of the collection) instead of Insert.
				pos = base.Add(oKeyEvent);
			}

			oKeyEvent.PropertyChanged += new Jalvinor.CF.PropertyChangedEventHandler(this.oKeyEvent_PropertyChanged);
			return pos;
		}

		public void Remove(CKeyEvent oKeyEvent)
		{
			oKeyEvent.PropertyChanged -= new Jalvinor.CF.PropertyChangedEventHandler(this.oKeyEvent_PropertyChanged);
			base.Remove(oKeyEvent);
		}

		/// <summary>
		/// Make sure all the EventNumbers are consecutive, and that they are in the order that they
		/// appear in the collection.
		/// </summary>
		public void RenumberEvents()
		{
			for (int i=0; i<this.Count; i++)
			{
				this[i].EventNumber = (short)(i+1);
			}
		}

		/// <summary>
		/// Re-number the EventNumbers after inserting an event.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			RenumberEvents();
		}

		/// <summary>
		/// Re-number the EventNumbers after removing an event.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
			RenumberEvents();
		}

		/// <summary>
		/// Returns the type of object stored in the collection.
		/// </summary>
		/// <returns>The type of object stored in the collection.</returns>
		public override System.Type GetElementType()
		{
			return typeof(CKeyEvent);
		}

		private void oKeyEvent_PropertyChanged(object sender, Jalvinor.CF.PropertyChangedEventArgs args)
		{
			this.OnPropertyChanged(sender, args);
		}
	}

	/// <summary>
	/// Key Event Block from a SOR file.
	/// </summary>
	public class CKeyEventsBlock : CBlock
	{
		private int mnEndToEndLoss;
		private int mnEndToEndMarker1;
		private int mnEndToEndMarker2;
		private ushort musORL;
		private int mnORLMarker1;
		private int mnORLMarker2;
		private CKeyEvents moKeyEvents;

		#region Constructors

		/// <summary>
		/// Instantiates a CKeyEventsBlock object with its KeyEvents set correctly, but
		/// otherwise doesn't set any parts of the block.
		/// If you use this constructor, you must set the Revision.
		/// </summary>
		public CKeyEventsBlock()
		{
			this.Revision = 0x006E; // Default is 110.

			this.moKeyEvents = new CKeyEvents(this.Revision);
			this.moKeyEvents.Dirty += new EventHandler(moKeyEvents_Dirty);
			this.moKeyEvents.Changed += new EventHandler(moKeyEvents_Changed);
		}

		/// <summary>
		/// Instantiates a CKeyEventsBlock object with its KeyEvents set correctly, but
		/// otherwise doesn't set any parts of the block.
		/// </summary>
		/// <param name="Revision">The SOR file revision number (not the Block revision).</param>
		public CKeyEventsBlock(ushort Revision)
			:this()
		{
			this.Revision = Revision;
		}

		/// <summary>
		/// Instantiates a CKeyEventsBlock object and loads it with the data from the byte
		/// array passed in.
		/// </summary>
		/// <param name="Revision">The SOR file revision number (not the Block revision).</param>
		/// <param name="RawData">A byte array containing the block to load (from a SOR file).</param>
		public CKeyEventsBlock(ushort Revision, byte[] RawData) 
			: this(Revision)
		{
			this.RawData = RawData;
		}		
		#endregion Constructors


		#region properties

		/// <summary>
		/// Are the contents of this block different than the data in the RawData array?
		/// </summary>
		/// <value>True indicates RebuildRawData() must be called before
		/// using the RawData array.</value>
		public override bool IsDirty
		{
			get
			{
				return base.IsDirty || this.KeyEvents.IsDirty;
			}
			set
			{
				if (value == false)
				{
					this.KeyEvents.IsDirty = false;
				}

				base.IsDirty = value;
			}
		}
	
		/// <summary>
		/// The revision of the data write or parse.
		/// </summary>
		/// <value>The Revision of the data.</value>
		public override ushort Revision
		{
			get{ return base.Revision;}
			set{
				   base.Revision = value;
				   if (this.IsSupported("BlockID"))
					   this.BlockID = "KeyEvents";

				   if (this.KeyEvents != null)
					   this.KeyEvents.Revision = value;
			   }
		}

		/// <summary>
		/// End-to-End Loss, in thousandths of a dB.
		/// </summary>
		public int EndToEndLoss
		{
			get{ return this.mnEndToEndLoss; }
			set
			{  
				if (value != this.mnEndToEndLoss)
				{
					this.mnEndToEndLoss = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Marker #1 position for End-to-End Loss.
		/// </summary>
		public int EndToEndMarker1
		{
			get{ return this.mnEndToEndMarker1; }
			set
			{  
				if (value != this.mnEndToEndMarker1)
				{
					this.mnEndToEndMarker1 = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Marker #2 position for End-to-End Loss.
		/// </summary>
		public int EndToEndMarker2
		{
			get{ return this.mnEndToEndMarker2; }
			set
			{  
				if (value != this.mnEndToEndMarker2)
				{
					this.mnEndToEndMarker2 = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Optical Return Loss in thousandths of a dB.
		/// </summary>
		public ushort ORL
		{
			get{ return this.musORL; }
			set
			{  
				if (value != this.musORL)
				{
					this.musORL = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Marker #1 position for Optical Return Loss.
		/// </summary>
		public int ORLMarker1
		{
			get{ return this.mnORLMarker1; }
			set
			{  
				if (value != this.mnORLMarker1)
				{
					this.mnORLMarker1 = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Marker #2 position for Optical Return Loss.
		/// </summary>
		public int ORLMarker2
		{
			get{ return this.mnORLMarker2; }
			set
			{  
				if (value != this.mnORLMarker2)
				{
					this.mnORLMarker2 = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Zero or more key events.
		/// </summary>
		public CKeyEvents KeyEvents
		{
			get{ return this.moKeyEvents; }
		}
		#endregion properties

		#region methods

		protected override void ParseRawData(byte[] RawData)
		{
            ArrayList warnings = new ArrayList(); // Possible warnings that we collect, but that don't stop the parsing process.
			try
			{
				if (this.Revision != (ushort)100 && this.Revision != (ushort)110 && this.Revision != (ushort)200)
					throw new NotSupportedException("Can't parse Key Events block with Revision = " + this.Revision + ".");

				int nPos = 0; // Position in the array where the next thing we read from RawData starts.

				// BlockID is not present in Revision 1.0
				if (this.IsSupported("BlockID"))
					this.BlockID = SORUtil.ParseSORString(RawData, ref nPos);

				// 1 Short giving the number of KeyEvents.
				short nNumEvents = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 2, true);
				nPos += 2;

				// Discard any events from a previous parse.
				while (this.moKeyEvents.Count > 0)
					this.moKeyEvents.Remove(this.moKeyEvents[0]);

				// Now loop and create that number of KeyEvents.
				for (int i=0; i<nNumEvents; i++)
				{
					// 1 Short - event number
					short nEventNumber = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 2, true);
					nPos += 2;
					// 1 Long - propagation time
					int nPropagationTime = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
					nPos += 4;

					// Now create the new event...
					CKeyEvent oKeyEvent = new CKeyEvent(nPropagationTime, this.Revision);

					// Fill in the rest of the event values...
					oKeyEvent.EventNumber = nEventNumber;
					// 1 Short - Splice loss coefficient
					oKeyEvent.AttenuationCoef = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 2, true);
					nPos += 2;
					// 1 Short - Event loss
					oKeyEvent.EventLoss = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 2, true);
					nPos += 2;
					// 1 Long - Reflectance
					oKeyEvent.EventReflectance = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
					nPos += 4;
					// 1 6 byte ASCII string
					try
					{
						oKeyEvent.EventCode = ByteArrayUtil.ByteArrayToString( RawData, nPos, 6 );
					}
					catch (Exception e)
					{
						//Only throw these exceptions after we're done parsing.
						warnings.Add(e);
					}
					nPos += 6;
                    // 1 ASCII[2] - Loss Measurement Technology
					try
					{
                        oKeyEvent.LossMeasurementTech = ByteArrayUtil.ByteArrayToString(RawData, nPos, 2);
					}
					catch (Exception e)
					{
						//Only throw these exceptions after we're done parsing.
						warnings.Add(e);
					}
					nPos += 2;
					// 5 Integers -  Marker Location (if Marker Location(s) supported)
					if (oKeyEvent.IsSupported("MarkerLocation"))
					{
						if (oKeyEvent.MarkerLocation.Length != 5)
							throw new ApplicationException("MarkerLocation must have 5 elements");

						for (int j=0; j<5; j++)
						{
							oKeyEvent.MarkerLocation[j] = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
							nPos+=4;
						}
					}
					// Comment
					oKeyEvent.Comment = SORUtil.ParseSORString(RawData, ref nPos);

					// Add that event to our collection of events
					this.moKeyEvents.Add(oKeyEvent);
				}


				// 1 Long - End-end loss in .001dB
				this.mnEndToEndLoss = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
				nPos += 4;
				// 1 Integer - Marker #1 position, End-to-end loss
				this.mnEndToEndMarker1 = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
				nPos += 4;
				// 1 Integer - Marker #2 position, End-to-end loss
				this.mnEndToEndMarker2 = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
				nPos += 4;
				// 1 Short - Optical Return Loss in .001dB
				this.musORL = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 2, false);
				nPos += 2;
				// 1 Integer - Marker #1 position, ORL
				this.mnORLMarker1 = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
				nPos += 4;
				// 1 Integer - Marker #2 position, ORL
				this.mnORLMarker2 = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
				nPos += 4;

				//Sanity check.
				if (nPos != RawData.Length)
					throw new ApplicationException("Not all data was read in " + base.GetType() + ".ParseRawData().");

                if (warnings.Count > 0)
                {
                    System.Text.StringBuilder bldr = new System.Text.StringBuilder();
                    if (warnings.Count == 1)
                        bldr.Append("Warning:\n");
                    else
                        bldr.Append("Warnings:\n");
                    foreach (Exception e in warnings)
                    {
                        bldr.Append(e.Message + "\n");
                    }
                    throw new ApplicationException(bldr.ToString());
                }
            }
			catch (Exception oErr)
			{
				if (this.ThrowParseError)
					throw oErr;
			}
		}

		protected override void RebuildRawData()
		{
			if (this.Revision != (ushort)100 && this.Revision != (ushort)110 && this.Revision != (ushort)200)
				throw new NotSupportedException("Can't construct Key Events block with Revision = " + this.Revision + ".");

			// Find out how big the array will be
			int nSize = 24; // Event count, end-to-end loss and ORL fields.
			if (this.IsSupported("BlockID"))
				nSize += SORUtil.SORStringLength(this.BlockID);
			for (int i=0; i<this.KeyEvents.Count; i++)
				nSize += this.KeyEvents[i].GetSize();


			byte[] RawData = this.SetRawDataNoParse(nSize);
			int nPos = 0; // position in byte array where next item should be stored.

			try
			{
				// The ID of this block
				if (this.IsSupported("BlockID"))
					SORUtil.BuildSORString(this.BlockID, RawData, ref nPos);

				// 1 Short giving the number of KeyEvents.
				ByteArrayUtil.NumToByteArrayLSB((short)this.KeyEvents.Count, RawData, nPos);
				nPos += 2;
				foreach (CKeyEvent oKeyEvent in this.KeyEvents)
				{
					// 1 Short - Event number
					ByteArrayUtil.NumToByteArrayLSB(oKeyEvent.EventNumber, RawData, nPos);
					nPos += 2;
					// 1 Long - Propagation time
					ByteArrayUtil.NumToByteArrayLSB(oKeyEvent.PropagationTime, RawData, nPos);
					nPos += 4;
					// 1 Short - Splice loss coefficient
					ByteArrayUtil.NumToByteArrayLSB(oKeyEvent.AttenuationCoef, RawData, nPos);
					nPos += 2;
					// 1 Short - Event loss
					ByteArrayUtil.NumToByteArrayLSB(oKeyEvent.EventLoss, RawData, nPos);
					nPos += 2;
					// 1 Long - Reflectance
					ByteArrayUtil.NumToByteArrayLSB(oKeyEvent.EventReflectance, RawData, nPos);
					nPos += 4;
					// 1 6 byte ASCII string
					ByteArrayUtil.StringToByteArray(oKeyEvent.EventCode, RawData, nPos, false);
					nPos += 6;
					// 1 ASCII[2] - Loss measurement technology
					ByteArrayUtil.StringToByteArray(oKeyEvent.LossMeasurementTech, RawData, nPos, false);
					nPos += 2;
					// 5 Integers - Marker Location
					if (oKeyEvent.IsSupported("MarkerLocation"))
					{
						for (int i=0; i<5; i++)
						{
							ByteArrayUtil.NumToByteArrayLSB(oKeyEvent.MarkerLocation[i], RawData, nPos);
							nPos += 4;
						}
					}
					// Comment associated with this event...
					SORUtil.BuildSORString(oKeyEvent.Comment, RawData, ref nPos);
				}

				// 1 Long - End-end loss in .001dB
				ByteArrayUtil.NumToByteArrayLSB(this.mnEndToEndLoss, RawData, nPos);
				nPos += 4;
				// 1 Integer - Marker #1 position, End-to-end loss
				ByteArrayUtil.NumToByteArrayLSB(this.mnEndToEndMarker1, RawData, nPos);
				nPos += 4;
				// 1 Integer - Marker #2 position, End-to-end loss
				ByteArrayUtil.NumToByteArrayLSB(this.mnEndToEndMarker2, RawData, nPos);
				nPos += 4;
				// 1 Short - Optical Return Loss in .001dB
				ByteArrayUtil.NumToByteArrayLSB(this.musORL, RawData, nPos);
				nPos += 2;
				// 1 Integer - Marker #1 position, ORL
				ByteArrayUtil.NumToByteArrayLSB(this.mnORLMarker1, RawData, nPos);
				nPos += 4;
				// 1 Integer - Marker #2 positiion, ORL
				ByteArrayUtil.NumToByteArrayLSB(this.mnORLMarker2, RawData, nPos);
				nPos += 4;
			}
			catch (IndexOutOfRangeException e)
			{
				throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + base.GetType() + ".RebuildRawData().", e);
			}

			//Sanity check.
			if (nPos != RawData.Length)
				throw new ApplicationException("Not all data was updated in " + base.GetType() + ".RebuildRawData().");
		}

        private void moKeyEvents_Dirty(object sender, EventArgs e)
        {
            if (this.moKeyEvents.IsDirty)
            {
                this.IsDirty = true;
            }
        }

        private void moKeyEvents_Changed(object sender, EventArgs e)
        {
            this.OnChanged(sender, e);
        }
		#endregion methods
	}
}
