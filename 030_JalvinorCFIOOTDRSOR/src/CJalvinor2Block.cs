using System;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
    public class CJalvinor2Block : CBlock
    {
        #region Internal Data
        short msnLastChangedBy;
        short msnFiberID;
        CJalvinor2CursorCollection moCursors;
        CJalvinor2EventCollection moEvents;
        #endregion

        #region Constructors and Initialization
        /// <summary>Constructor.</summary>
        /// <exception cref="System.NotSupportedException">Revision is
        /// not a supported value.</exception>
        public CJalvinor2Block() : base()
        {
            Revision = 200;
            BlockID = "Jalvinor2";

            moCursors = new CJalvinor2CursorCollection();
            moCursors.Dirty += new EventHandler(moCursors_Dirty);
            moCursors.Changed += new EventHandler(moCursors_Changed);

            moEvents = new CJalvinor2EventCollection();
            moEvents.Dirty += new EventHandler(moEvents_Dirty);
            moEvents.Changed += new EventHandler(moEvents_Changed);

            IsDirty = false;
        }

        /// <summary>Constructor with Revision.</summary>
        /// <exception cref="System.NotSupportedException">Revision is
        /// not a supported value.</exception>
        public CJalvinor2Block(UInt16 Revision) : this()
        {
            this.Revision = Revision;
            IsDirty = false;
        }

        /// <summary>Constructor with Revision and block data.</summary>
        /// <param name="Revision">A revision number such as 200.</param>
        /// <param name="RawData">Block data in raw binary format.</param>
        /// <exception cref="System.ArgumentException">A field in the block
        /// data had a bad value.  The block is not updated with the new data.</exception>
        /// <exception cref="System.NotSupportedException">Revision is
        /// not a supported value.</exception>
        public CJalvinor2Block(UInt16 Revision, byte[] RawData) : this(Revision)
        {
            this.RawData = RawData;
            IsDirty = false;
        }
        #endregion

        #region External Methods
        /// <summary>Returns true if the specified property is supported
        /// in the current revision.</summary>
        public override bool IsSupported(string sPropertyName)
        {
            switch (sPropertyName)
            {
                case "LastChangedBy":
                    return Revision >= 201;
                case "FiberID":
                    return Revision >= 202;
            }

            return base.IsSupported(sPropertyName);

        }

        /// <summary>Raises the revision level, if necessary, to indicate
        /// (or not indicate) support for a property.</summary>
        public override void SetIsSupported(string sPropertyName,
        bool bIsSupported)
        {
            switch (sPropertyName)
            {
                case "LastChangedBy":
                    if (bIsSupported)
                        Revision = Math.Max(Revision, (UInt16)201);
                    else
                        Revision = Math.Max(Revision, (UInt16)200);
                    return;
                case "FiberID":
                    if (bIsSupported)
                        Revision = Math.Max(Revision, (UInt16)202);
                    else
                        Revision = Math.Max(Revision, (UInt16)200);
                    return;
            }

            base.SetIsSupported(sPropertyName, bIsSupported);
        }

        /// <summary>
        /// True indicates that one or more of the properties have changed.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                return base.IsDirty || Cursors.IsDirty || Events.IsDirty;
            }
            set
            {
                if (!value)
                {
                    Cursors.IsDirty = false;
                    Events.IsDirty = false;
                }
                base.IsDirty = value;
            }
        }
        #endregion

        #region Properties
        /// <summary>Revision number.</summary>
        /// <exception cref="System.NotSupportedException">Revision is
        /// not a supported value.</exception>
        public override UInt16 Revision
        {
            get
            {
                return base.Revision;
            }
            set
            {
                base.Revision = value;
                if (IsSupported("BlockID"))
                    BlockID = "Jalvinor2";
            }
        }

        /// <summary>
        /// This is the ID of the last OTDR or software tool to change the
        /// block, where:
        /// <para>1-20 = unit push</para>
        /// <para>21-40 = OTDR</para>
        /// <para>41-255 = software tools</para>
        /// </summary>
        /// <exception cref="System.NotSupportedException">Property is not
        /// supported in current revision.</exception>
        public short LastChangedBy
        {
            get
            {
                if (!IsSupported("LastChangedBy"))
                    throw new NotSupportedException("LastChangedBy is not available in Revision " + Revision.ToString() + ".");
                return msnLastChangedBy;
            }
            set
            {
                if (!IsSupported("LastChangedBy"))
                    throw new NotSupportedException("LastChangedBy is not available in Revision " + Revision.ToString() + ".");
                if (value != msnLastChangedBy)
                {
                    msnLastChangedBy = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>Fiber identification code.</summary>
        /// <exception cref="System.NotSupportedException">Property is not
        /// supported in current revision.</exception>
        public short FiberID
        {
            get
            {
                if (!IsSupported("FiberID"))
                    throw new NotSupportedException("FiberID is not available in Revision " + Revision.ToString() + ".");
                return msnFiberID;
            }
            set
            {
                if (!IsSupported("FiberID"))
                    throw new NotSupportedException("FiberID is not available in Revision " + Revision.ToString() + ".");
                if (value != msnFiberID)
                {
                    msnFiberID = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>This property allows access to the collection of CSORCursor objects.</summary>
        public CJalvinor2CursorCollection Cursors { get { return moCursors; } }
        /// <summary>This property allows access to the collection of CJalvinor2Event objects.</summary>
        public CJalvinor2EventCollection Events { get { return moEvents; } }
        #endregion

        #region Internal Methods
        /// <summary>Used by RawData property to parse the given raw data and
        /// load it into the object's internal data structures.</summary>
        /// <param name="RawData">Raw data from a Jalvinor2 block.</param>
        /// <exception cref="System.NotSupportedException">The value of Revision member
        /// is not a supported revision.</exception>
        protected override void ParseRawData(byte[] RawData)
        {
            // index into RawData
            int iRDIndex = 0;
            // collects the warnings
            ArrayList WarningList = new ArrayList();

            try
            {
                if (Revision < 200 || Revision > 202)
                    throw new NotSupportedException("Can't parse Jalvinor2 block with Revision = " + Revision + ".");

                // get block ID and skip
                BlockID = SORUtil.ParseSORString(RawData, ref iRDIndex);
                // get number of cursors(Totcursors) and skip
                Int16 nNumCursors = (Int16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, true);
                iRDIndex += Marshal.SizeOf(nNumCursors);
                // parse cursors
                Cursors.Clear();
                for (Int16 i = 0; i < nNumCursors; i++)
                {
                    CSORCursor oCursor = new CSORCursor();
                    oCursor.Location = (Int32)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 4, true);
                    iRDIndex += Marshal.SizeOf(oCursor.Location);
                    Cursors.Add(oCursor);
                }

                // get number of nEvents(TOTEVENTS) and skip
                Int16 nNumEvents = (Int16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, true);
                iRDIndex += Marshal.SizeOf(nNumEvents);
                // parse the events
                Events.Clear();
                for (Int16 nEventsIndex = 0; nEventsIndex < nNumEvents; nEventsIndex++)
                {
                    // get event number and skip
                    Int16 nEventNum = (Int16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, true);
                    iRDIndex += Marshal.SizeOf(nEventNum);
                    // get location(DELAY) and skip
                    Int32 nDelay = (Int32)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 4, true);
                    iRDIndex += Marshal.SizeOf(nDelay);

                    CJalvinor2Event oEvent = new CJalvinor2Event(nDelay);
                    oEvent.EventNumber = nEventNum;

                    //get the attenuation coefficent(SLOPE) and skip
                    oEvent.AttenuationCoef = (Int16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, true);
                    iRDIndex += Marshal.SizeOf(oEvent.AttenuationCoef);
                    //get the loss of this event(EVENTLOSS) and skip
                    oEvent.EventLoss = (Int16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, true);
                    iRDIndex += Marshal.SizeOf(oEvent.EventLoss);
                    //get the event's reflectance(REFLCT) and skip
                    oEvent.EventReflectance = (Int32)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 4, true);
                    iRDIndex += Marshal.SizeOf(oEvent.EventReflectance);
                    //get the event code(EVTTYPE) and skip
                    try
                    {
                        oEvent.EventCode = ByteArrayUtil.ByteArrayToString(RawData, iRDIndex, 6);
                    }
                    catch (ArgumentException x)
                    {
                        WarningList.Add(x);
                    }
                    iRDIndex += 6;
                    //get the measurement technique and skip (MEAS)
                    try
                    {
                        oEvent.LossMeasurementTech = ByteArrayUtil.ByteArrayToString(RawData, iRDIndex, 2);
                    }
                    catch (ArgumentException x)
                    {
                        WarningList.Add(x);
                    }
                    iRDIndex += 2;
                    //G Get the marker locations
                    for (int i = 0; i < 5; i++)
                    {
                        oEvent.MarkerLocation[i] = (Int32)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 4, true);
                        iRDIndex += Marshal.SizeOf(oEvent.MarkerLocation[i]);
                    }
                    //parse the comment(EVTCOMSZ, cEVTCOM)
                    oEvent.Comment = SORUtil.ParseSORString(RawData, ref iRDIndex);

                    //B1,B2 parse event type
                    try
                    {
                        oEvent.EventType = ByteArrayUtil.ByteArrayToString(RawData, iRDIndex, 2);
                    }
                    catch (ArgumentException x)
                    {
                        WarningList.Add(x);
                    }
                    iRDIndex += 2;
                    //B3B4 parse level
                    oEvent.Level = (UInt16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, false);
                    iRDIndex += Marshal.SizeOf(oEvent.Level);
                    //B5B6B7B8 parse end datum
                    oEvent.EndTime = (Int32)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 4, true);
                    iRDIndex += Marshal.SizeOf(oEvent.EndTime);

                    Events.Add(oEvent);
                }

                // Parse last fields
                if (IsSupported("LastChangedBy"))
                {
                    msnLastChangedBy = (Int16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, true);
                    iRDIndex += Marshal.SizeOf(this.msnLastChangedBy);
                }
                if (IsSupported("FiberID"))
                {
                    msnFiberID = (Int16)ByteArrayUtil.ByteArrayToNumLSB(RawData, iRDIndex, 2, true);
                    iRDIndex += Marshal.SizeOf(this.msnFiberID);
                }

                if (iRDIndex != RawData.Length)
                    throw new ApplicationException("Not all data was read in " + GetType() + ".ParseRawData().");

                if (WarningList.Count > 0)
                {
                    StringBuilder foo = new StringBuilder();
                    if (WarningList.Count == 1)
                        foo.Append("Warning:\n");
                    else
                        foo.Append("Warnings:\n");
                    foreach (Exception x in WarningList)
                        foo.Append(x.Message + "\n");
                    throw new ApplicationException(foo.ToString());
                }
            }
            catch (Exception x)
            {
                if (ThrowParseError)
                    throw x;
            }
        }

        /// <summary>Called by OnChanged() to allow derived classes to
        /// perform additional actions when an object changes.</summary>
        protected override void RebuildRawData()
        {
            if (Revision < 200 || Revision > 202)
                throw new NotSupportedException("Can't construct Jalvinor2 block with Revision = " + Revision + ".");

            // figure out how long the block will be
            int nBlockLength = BlockID.Length + 1 + 4;  // +4 for Num Cursors+Num Events
            foreach (CSORCursor oCursor in Cursors)
                nBlockLength += oCursor.GetSize();
            foreach (CJalvinor2Event oEvent in Events)
                nBlockLength += oEvent.GetSize();
            if (IsSupported("LastChangedBy"))
                nBlockLength += Marshal.SizeOf(LastChangedBy);
            if (IsSupported("FiberID"))
                nBlockLength += Marshal.SizeOf(FiberID);

            // create the rawdata array with the correct length
            byte[] RawData = SetRawDataNoParse(nBlockLength);

            int i = 0;
            try
            {
                // place the block ID in the RawData array and increment the RawData array counter
                SORUtil.BuildSORString(BlockID, RawData, ref i);

                // put the number of cursors in the RawData array and increment the RawData array counter
                ByteArrayUtil.NumToByteArrayLSB((Int16)Cursors.Count, RawData, i);
                i += Marshal.SizeOf(((Int16)Cursors.Count));
                // write each cursor to the RawData array
                foreach (CSORCursor oCursor in Cursors)
                {
                    ByteArrayUtil.NumToByteArrayLSB(oCursor.Location, RawData, i);
                    i += Marshal.SizeOf(oCursor.Location);
                }

                // put the number of events in the RawData array
                ByteArrayUtil.NumToByteArrayLSB((Int16)Events.Count, RawData, i);
                i += Marshal.SizeOf((Int16)Events.Count);
                // loop through all the events
                foreach (CJalvinor2Event oEvent in Events)
                {
                    // put the event number in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(oEvent.EventNumber, RawData, i);
                    i += Marshal.SizeOf(oEvent.EventNumber);
                    // put the event time in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(oEvent.PropagationTime, RawData, i);
                    i += Marshal.SizeOf(oEvent.PropagationTime);
                    // put the event attenuation coefficient in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(oEvent.AttenuationCoef, RawData, i);
                    i += Marshal.SizeOf(oEvent.AttenuationCoef);
                    // put the event loss in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(oEvent.EventLoss, RawData, i);
                    i += Marshal.SizeOf(oEvent.EventLoss);
                    // put the event reflectance in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(oEvent.EventReflectance, RawData, i);
                    i += Marshal.SizeOf(oEvent.EventReflectance);
                    // put the event code in the RawData array
                    ByteArrayUtil.StringToByteArray(oEvent.EventCode, RawData, i, false);
                    i += 6;
                    // put the loss measurement techinque in the RawData array
                    ByteArrayUtil.StringToByteArray(oEvent.LossMeasurementTech, RawData, i, false);
                    i += 2;
                    // put the marker locations in the RawData array
                    if (oEvent.MarkerLocation.Length != 5)
                        throw new ApplicationException("MarkerLocation must have 5 elements");
                    for (int j = 0; j < 5; j++)
                    {
                        ByteArrayUtil.NumToByteArrayLSB(oEvent.MarkerLocation[j], RawData, i);
                        i += Marshal.SizeOf(oEvent.MarkerLocation[j]);
                    }
                    // put the comment in the RawData array
                    SORUtil.BuildSORString(oEvent.Comment, RawData, ref i);
                    // put the event type in the RawData array
                    ByteArrayUtil.StringToByteArray(oEvent.EventType, RawData, i, false);
                    i += oEvent.EventType.Length;
                    // put the level in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(oEvent.Level, RawData, i);
                    i += Marshal.SizeOf(oEvent.Level);
                    // put the end time in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(oEvent.EndTime, RawData, i);
                    i += Marshal.SizeOf(oEvent.EndTime);
                }

                if (IsSupported("LastChangedBy"))
                {
                    // put the last changed by value in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(this.msnLastChangedBy, RawData, i);
                    i += Marshal.SizeOf(this.msnLastChangedBy);
                }
                if (IsSupported("FiberID"))
                {
                    // put the fiber id value in the RawData array
                    ByteArrayUtil.NumToByteArrayLSB(this.msnFiberID, RawData, i);
                    i += Marshal.SizeOf(this.msnFiberID);
                }

            }
            catch (IndexOutOfRangeException e)
            {
                throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + GetType() +
                    ".RebuildRawData().", e);
            }

            if (i != RawData.Length)
                throw new ApplicationException("Not all data was updated in " + GetType() + ".RebuildRawData().");
        }
        #endregion

        #region Collection Event Routers
        private void moCursors_Dirty(object sender, EventArgs e)
        {
            if (Cursors.IsDirty)
                IsDirty = true;
        }
        private void moCursors_Changed(object sender, EventArgs e)
        {
            OnChanged(sender, e);
        }
        private void moEvents_Dirty(object sender, EventArgs e)
        {
            if (Events.IsDirty)
                IsDirty = true;
        }
        private void moEvents_Changed(object sender, EventArgs e)
        {
            OnChanged(sender, e);
        }
        #endregion

    }

    /// <summary>Stores data about an individual fiber cursor.</summary>
    public class CSORCursor : IsDirtyObject
    {
        int mnLocation;

        /// <summary>Default constructor.</summary>
        public CSORCursor()
        {
        }

        /// <summary>Location of the cursor, in units of 1/6250th of
        /// nanosecond.</summary>
        public int Location
        {
            get { return mnLocation; }
            set
            {
                if (value != mnLocation)
                {
                    mnLocation = value;
                    IsDirty = true;
                }
            }
        }

        /// <returns>The length of the object in bytes when written
        /// to a RawData array.</returns>
        public int GetSize()
        {
            return 4;
        }

    }

    /// <summary>Contains all CSORCursor objects at locations in a fiber.</summary>
    /// <seealso cref="Jalvinor.CF.IO.OTDR.SOR.CSORCursor"/>
    public class CJalvinor2CursorCollection : IsDirtyObjectCollectionBase
    {
        /// <summary>Constructor.</summary>
        public CJalvinor2CursorCollection()
        {
        }

        /// <summary>Indexer that returns the CSORCursor object at the given index.</summary>
        public new CSORCursor this[int index]
        {
            get { return (CSORCursor)List[index]; }
        }

        /// <summary>
        /// This method is used to add a CSORCursor to the collection.
        /// </summary>
        /// <returns>The index into the array where the CSORCursor object is stored.</returns>
        public int Add(CSORCursor oCursor)
        {
            return base.Add(oCursor);
        }

        /// <summary>This method is used to remove an object from the collection.</summary>
        public void Remove(CSORCursor oCursor)
        {
            base.Remove(oCursor);
        }

        /// <summary>Returns the Type object of the elements in this collection.</summary>
        public override Type GetElementType()
        {
            return typeof(CSORCursor);
        }

    }

    /// <summary>Contains all CJalvinor2Event objects in a fiber.</summary>
    /// <seealso cref="Jalvinor.CF.IO.OTDR.SOR.CJalvinor2Event"/>
    public class CJalvinor2EventCollection : IsDirtyObjectCollectionBase
    {
        public CJalvinor2EventCollection()
        {

        }

        /// <summary>Indexer that returns the CJalvinor2Event object at the given index.</summary>
        public new CJalvinor2Event this[int index]
        {
            get { return (CJalvinor2Event)List[index]; }
        }

        /// <summary>This method is used to add CJalvinor2Event objects to the list.</summary>
        /// <returns>The index into the array where the CJalvinor2Event object was stored.</returns>
        public int Add(CJalvinor2Event oEvent)
        {
            // if this event is found to be before the prvious event, it is
            // inserted there and this value is set
            int nIndex = -1;

            // loop through all events
            for (int i = 0; i < List.Count; i++)
            {
                // get the current event
                CJalvinor2Event oCurEvent = (CJalvinor2Event)List[i];

                // compare their propagation times
                if (oEvent.PropagationTime < oCurEvent.PropagationTime)
                {
                    // if the event came before this event, then insert it at the appropriate place.
                    Insert(i, oEvent);
                    nIndex = i;
                    break;
                }
            }

            // if the event came after all the others in time, add it to the end and return the index of the add
            if (nIndex == -1)
                nIndex = base.Add(oEvent);

            // return the index into the array where the CJalvinor2Event object was stored.
            return (nIndex);
        }

        /// <summary>This method is used to remove objects from the collection.</summary>
        public void Remove(CJalvinor2Event oEvent)
        {
            base.Remove(oEvent);
        }

        /// <summary>Renumbers events in the collection, starting at 1.</summary>
        public void RenumberEvents()
        {
            for (int i = 0; i < Count; i++)
                this[i].EventNumber = (Int16)(i + 1);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            RenumberEvents();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            RenumberEvents();
        }

        /// <summary>Returns the Type object of the elements in this collection.</summary>
        public override Type GetElementType()
        {
            return typeof(CJalvinor2Event);
        }

    }

    /// <summary>
    /// Entity containing all information regarding an event in the Jalvinor2 block
    /// of a given SOR file.
    /// </summary>
    public class CKeyEvent : IsDirtyObject
    {
        #region Internal Data
        UInt16 musnRevision;
        Int16 msnEventNum;
        Int32 mnPropagationTime;
        Int16 msnAttenCoef;
        Int16 msnEventLoss;
        Int32 mnEventRefl;
        string msEventCode;
        string msLossMT;
        Int32[] mnMarkerLoc;
        string msComment;
        #endregion

        #region Constructors and Initialization
        /// <summary>Constructor with PropagationTime.  Note that the ordering of Events() in the collection,
        /// if they are available, are assumed to be: increasing propagation time, their event numbers
        /// correspond to their location in the Events() collection and such that the first is zero.
        /// Propagation time values are greater than zero.</summary>
        /// <param name="PropagationTime">Location offset, in 1/6250th of a nanosecond.
        /// In the range [0, 0xFFFE], or zero.</param>
        public CKeyEvent(Int32 PropagationTime)
        {
            Revision = 110;
            mnPropagationTime = PropagationTime;
            EventNumber = 1;
            EventCode = "0A9999";
            LossMeasurementTech = "2P";
            msComment = string.Empty;
        }

        /// <summary>Constructor with PropagationTime and Revision</summary>
        public CKeyEvent(Int32 PropagationTime, UInt16 usnRevision) : this(PropagationTime)
        {
            Revision = usnRevision;
        }
        #endregion

        #region External Methods
        /// <summary>
        /// Returns true if the specified property is supported in the current revision.
        /// </summary>
        public virtual bool IsSupported(string sPropertyName)
        {
            switch (sPropertyName)
            {
                case "MarkerLocation":
                    return Revision >= 200;
            }

            throw new ArgumentException("Property not handled in " + GetType().ToString() + ":IsSupported()",
                sPropertyName);
        }

        /// <summary>Returns the length of the event when written to a RawData array.</summary>
        public virtual int GetSize()
        {
            int nSize = 14;  // this is the fixed part of the block
            nSize += SORUtil.SORStringLength(Comment);
            nSize += EventCode.Length;
            nSize += LossMeasurementTech.Length;
            if (IsSupported("MarkerLocation"))
                nSize += MarkerLocation.Length * 4;
            return nSize;
        }

        /// <summary>Copies properties to another CKeyEvent-derived object.</summary>
        public void CopyTo(CKeyEvent oKeyEvent)
        {
            oKeyEvent.AttenuationCoef = AttenuationCoef;
            oKeyEvent.Comment = Comment;
            oKeyEvent.EventCode = EventCode;
            oKeyEvent.EventLoss = EventLoss;
            oKeyEvent.EventNumber = EventNumber;
            oKeyEvent.EventReflectance = EventReflectance;
            oKeyEvent.LossMeasurementTech = LossMeasurementTech;
            if (Revision >= 200 && oKeyEvent.Revision >= 200)
            {
                for (int i = 0; i < oKeyEvent.MarkerLocation.Length; i++)
                    oKeyEvent.MarkerLocation[i] = MarkerLocation[i];
            }
        }
        #endregion

        #region Properties
        /// <summary>The SOR Revision that applies to this event.</summary>
        public UInt16 Revision
        {
            get
            {
                return musnRevision;
            }
            set
            {
                if (value != musnRevision)
                {
                    musnRevision = value;

                    if (IsSupported("MarkerLocation"))
                        mnMarkerLoc = new Int32[5];
                    else
                        mnMarkerLoc = null;

                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Revision"));
                }
            }
        }

        /// <summary>Event number.</summary>
        public Int16 EventNumber
        {
            get
            {
                return msnEventNum;
            }
            set
            {
                if (value != msnEventNum)
                {
                    msnEventNum = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("EventNumber"));
                }
            }
        }

        /// <summary>Location offset of the event, in 1/6250ths of a nanosecond.</summary>
        public Int32 PropagationTime
        {
            get
            {
                return mnPropagationTime;
            }
            set
            {
                if (value != mnPropagationTime)
                {
                    mnPropagationTime = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("PropagationTime"));
                }
            }
        }

        /// <summary>Attenuation coefficient of the fiber in the region of this event,
        /// in units of 1000th dB per km.  Equals zero for a reflective event.</summary>
        public Int16 AttenuationCoef
        {
            get
            {
                return msnAttenCoef;
            }
            set
            {
                if (value != msnAttenCoef)
                {
                    msnAttenCoef = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("AttenuationCoef"));
                }
            }
        }

        /// <summary>Loss of this event in units of thousandths of a dB.</summary>
        public Int16 EventLoss
        {
            get
            {
                return msnEventLoss;
            }
            set
            {
                if (value != msnEventLoss)
                {
                    msnEventLoss = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("EventLoss"));
                }
            }
        }

        /// <summary>The ratio of the reflected power level at this
        /// event to that of the launched pulse power, expressed in
        /// units of thousandths of a dB.</summary>
        public Int32 EventReflectance
        {
            get
            {
                return mnEventRefl;
            }
            set
            {
                if (value != mnEventRefl)
                {
                    mnEventRefl = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("EventReflectance"));
                }
            }
        }

        /// <summary>
        /// This field consists of six ASCII characters to identify the location, 
        /// reason, direction, and section number for this event.  Legal characters
        /// are 0, 1, 2, A, M, E, F, O and D.
        /// <para>Character 1: End Location: "0" == not clipped, "1" == initial connector,
        /// "2" == terminal connector.</para>
        /// <para>Character 2: Event Description: "A" == reflective wtih rear
        /// contamination, "M" == mechanical splice or physical change, "E" == elbow,
        /// "F" == reflective with rear fiber break, "O" == other, "D" == dead (no loss).</para>
        /// <para>Characters 3-6: Section number for Automated analysis: "9999" if the
        /// analysis was not done, otherwise the section number.</para>
        /// </summary>
        public string EventCode
        {
            get { return msEventCode; }
            set
            {
                if (value.Length != 6)
                    throw new ArgumentException("EventCode must be 6 characters.", "EventCode");
                switch (value.Substring(0, 1))
                {
                    case "0":
                    case "1":
                    case "2":
                        break;
                    default:
                        throw new ArgumentException("First character of EventCode must be 0, 1 or 2.", "EventCode");
                }
                switch (value.Substring(1, 1))
                {
                    case "A":
                    case "M":
                    case "E":
                    case "F":
                    case "O":
                    case "D":
                        break;
                    default:
                        throw new ArgumentException("Second character of EventCode must be A, M, E, F, O or D.", "EventCode");
                }
                for (int i = 2; i < 6; i++)
                    if (!Char.IsNumber(value, i))
                        throw new ArgumentException("The third through sixth characters must be numbers.", "EventCode");
                if (value != msEventCode)
                {
                    msEventCode = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("EventCode"));
                }
            }
        }       

        /// <summary>
        /// This field consists of two ASCII characters identifying the loss of reflectance
        /// measurement technique used to acquire this event.  Legal values are "2P", "LS" 
        /// and "OT", which represent: two point, least squares and OTAU respectively.
        /// </summary>
        public string LossMeasurementTech
        {
            get { return msLossMT; }
            set
            {
                switch (value)
                {
                    case "2P":
                    case "LS":
                    case "OT":
                        break;
                    default:
                        throw new ArgumentException("LossMeasurementTech must be one of the following: \"2P\", \"LS\" or \"OT\".", "LossMeasurementTech");
                }
                if (value != msLossMT)
                {
                    msLossMT = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("LossMeasurementTech"));
                }
            }
        }

        /// <summary>Contains five values relating to the location of marker points in the
        /// event's propagation time.  All are in units of 1/6250th of a nanosecond.
        /// <para>Index == 0: The left distance measurement point.</para>
        /// <para>Index == 1: The left distance measurement point.</para>
        /// <para>Index == 2: The left limit of the event area.</para>
        /// <para>Index == 3: The right distance measurement point.</para>
        /// <para>Index == 4: The right limit of the event area.</para>
        /// </summary>
        /// <exception cref="System.NotSupportedException">This property is not supported
        /// for the current revision number.</exception>
        public Int32[] MarkerLocation
        {
            get
            {
                if (!IsSupported("MarkerLocation"))
                    throw new NotSupportedException("Property 'MarkerLocation' Not supported in Revision " + Revision + ".");

                return mnMarkerLoc;
            }
        }

        /// <summary>Newline optional, separates the event comment from the automated report with a ';'.</summary>
        public string Comment
        {
            get { return msComment; }
            set
            {
                if (value != msComment)
                {
                    msComment = value;
                    IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Comment"));
                }
            }
        }
        #endregion

    }


    /// <summary>
    /// Entity containing all information regarding an event in the Jalvinor2 block
    /// of a given SOR file.
    /// </summary>
    /// <seealso cref="Jalvinor.CF.IO.OTDR.SOR.CKeyEvent"/>
    public class CJalvinor2Event : CKeyEvent
    {
        #region Internal Data
        string msEventType;
        UInt16 musnLevel;
        Int32 mnEndTime;
        #endregion

        #region Constructors and Initialization
        /// <summary>Constructor with PropagationTime.</summary>
        /// <param name="PropagationTime">Location offset, in 1/6250th of a nanosecond.
        /// In the range [0, 0xFFFE], or zero.</param>
        public CJalvinor2Event(Int32 PropagationTime) : base (PropagationTime, 200)
        {
            msEventType = "2P";
        }

        /// <summary>Constructor, that clones a CKeyEvent-derived object.</summary>
        /// <param name="oKeyEvent">A existing CKeyEvent-derived
        /// object to derive this object from.</param>
        public CJalvinor2Event(CKeyEvent oKeyEvent) : base(oKeyEvent.PropagationTime, 200)
        {
            msEventType = "2P";
            oKeyEvent.CopyTo(this);
        }
        #endregion

        #region External Methods
        /// <summary>Returns the length of the event when written to a RawData array.</summary>
        public override int GetSize()
        {
            int nSize = 6;      // this is the fixed part of the block
            nSize += EventType.Length;
            nSize += base.GetSize();
            return nSize;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This field consists of two ASCII characters that identifies an
        /// event as a reflective (complex):"2P", splice(loss):"ST", end
        /// of fiber:"EN", splice or no loss:"SI", or mu-splice:"MU".
        /// </summary>
        public string EventType
        {
            get
            {
                return msEventType;
            }
            set
            {
                switch (value)
                {
                    //This is the complex or reflective event type
                    case "2P":
                    //This is the loss or splice event type
                    case "ST":
                    //This is the end of fiber event type
                    case "EN":
                    //This is the no loss or low loss event type
                    case "SI":
                    //This is the Dependent MU-Splice event type
                    case "MU":
                        break;
                    default:
                        throw new ArgumentException("Event Type must be one of the following: \"2P\", \"ST\", \"EN\", \"SI\" or \"MU\".", "EventType");
                }
                if (value != msEventType)
                {
                    msEventType = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// The OTDR's scaling level applied to the backscattered power level for
        /// the 2-way event trace.  This value is used to scale forward and
        /// reverse direction traces.  Resolution of this parameter is in
        /// bits, where full scale is 65535.  This parameter is the same for
        /// all events in the map.
        /// </summary>
        public UInt16 Level
        {
            get
            {
                return musnLevel;
            }
            set
            {
                if (value != musnLevel)
                {
                    musnLevel = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>The time datum of the end of the event, in units of
        /// 1/6250th of a nanosends.</summary>
        public Int32 EndTime
        {
            get
            {
                return mnEndTime;
            }
            set
            {
                if (value != mnEndTime)
                {
                    mnEndTime = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Returns true if the specified property is supported in
        /// the current revision.
        /// </summary>
        public override bool IsSupported(string sPropertyName)
        {
            switch (sPropertyName)
            {
                case "MarkerLocation":
                    return Revision >= 100;
            }

            return base.IsSupported(sPropertyName);
        }
        #endregion
    }

}
