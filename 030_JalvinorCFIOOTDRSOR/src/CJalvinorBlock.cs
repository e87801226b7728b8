using System;
using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
    #region CJalvinorBlock Class
    public class CJalvinorBlock : CBlock
    {
        #region Instance Variables
        private int mnACursorLoc;
        private int mnBCursorLoc;
        private IsDirtyUshortCollection moEventLevels;
        private short msnEventCount;
        #endregion

        #region Constructors
        public CJalvinorBlock(short EventCount) 
        {
            Revision = 100;
            msnEventCount = EventCount;
            moEventLevels = new IsDirtyUshortCollection();
            moEventLevels.Dirty += new EventHandler(moEventLevels_Dirty);
            moEventLevels.Changed += new EventHandler(moEventLevels_Changed);
        }
        public CJalvinorBlock(short EventCount, ushort Revision) : this(EventCount)
        {
            this.Revision = Revision;
        }
        public CJalvinorBlock(short EventCount, ushort Revision, byte[] RawData) : this(EventCount, Revision)
        {
            this.RawData = RawData;
        }
        #endregion

        #region Properties
        public override bool IsDirty 
        { 
            get { return base.IsDirty || moEventLevels.IsDirty; } 
            set { 
                if(!value) moEventLevels.IsDirty = value;
                base.IsDirty = value;
            }
        }
        public override ushort Revision 
        {
            get{ return base.Revision;  }
            set 
            {
                base.Revision = value;

                // Force default values for new revision...
                if(IsSupported("BlockID"))
                    BlockID = "Jalvinor";
            }
        }
        public int ACursorLoc 
        {
            get { return mnACursorLoc; }
            set 
            {
                if(value != mnACursorLoc) 
                {
                    mnACursorLoc = value;
                    IsDirty = true;
                }
            }
        }
        public int BCursorLoc 
        {
            get { return mnBCursorLoc; }
            set 
            {
                if(value != mnBCursorLoc) 
                {
                    mnBCursorLoc = value;
                    IsDirty = true;
                }
            }
        }
        public IsDirtyUshortCollection EventLevels
        {
            get { return moEventLevels; }
        }
        #endregion
        #region Methods
        protected override void ParseRawData(byte[] RawData) 
        {
            try 
            {
                if(Revision != 100 && Revision != 200)
                    throw new NotSupportedException("Can't parse Jalvinor block with Revision = " + Revision + ".");

                int nLoc = 0;
                if(IsSupported("BlockID")) 
                    BlockID = SORUtil.ParseSORString(RawData, ref nLoc);
                ACursorLoc = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                nLoc += 4;
                BCursorLoc = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                nLoc += 4;
                EventLevels.Clear();
                for(short x = 0; x < msnEventCount; x++) 
                {
                    EventLevels.Add((ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, false));
                    nLoc += 2;
                }

                // Check to see if all of the data has been read.  A mis-match indicates there has 
                //been a change in the format in the object and it was not updated.
                if(nLoc != RawData.Length)
                    throw new ApplicationException("Not all data was read in " + this.GetType() + ".ParseRawData().");
            }
            catch(Exception exError) 
            {
                if(ThrowParseError)
                    throw exError;
            }
        }
        protected override void RebuildRawData() 
        {
            if(Revision != 100 && Revision != 200)
                throw new NotSupportedException("Can't construct Jalvinor block with Revision = " + Revision + ".");

            // First determine the proper size for the RawData based upon the Revision ...
            int nBlockSize = 8 + (this.EventLevels.Count * 2);	// Size the flat data...
            if(IsSupported("BlockID"))
                nBlockSize += SORUtil.SORStringLength(BlockID);

            // Next, size the array - SetRawData will also set all bytes to 0...
            byte[] RawData = this.SetRawDataNoParse(nBlockSize);

            // Now proceed to build the actual RawData by converting the properties back into 
            //bytes into the RawData array...
            int nLoc = 0;
            try 
            {
                if(IsSupported("BlockID")) 
                    SORUtil.BuildSORString(BlockID, RawData, ref nLoc);

                ByteArrayUtil.NumToByteArrayLSB(ACursorLoc, RawData, nLoc);
                nLoc += 4;
                ByteArrayUtil.NumToByteArrayLSB(BCursorLoc, RawData, nLoc);
                nLoc += 4;
                for(short x = 0; x < this.EventLevels.Count; x++) 
                {
                    ByteArrayUtil.NumToByteArrayLSB((ushort)(EventLevels[x]), RawData, nLoc);
                    nLoc += 2;
                }
            }
            catch(IndexOutOfRangeException exError) {
                throw new IndexOutOfRangeException("Attempted to write past the end of " +
                    "the RawData array in " + this.GetType() + ".RebuildRawData().", exError);
            }

            // Check to see if all of the data in the array has been updated.  A mis-match indicates there has 
            // been a change in the format in the object and it was not updated.
            if(nLoc != RawData.Length)
                throw new ApplicationException("Not all data was updated in " + this.GetType() + ".RebuildRawData().");
        }
        private void moEventLevels_Dirty(object sender, EventArgs e) 
        {
            if(moEventLevels.IsDirty) IsDirty = true;
        }
        private void moEventLevels_Changed(object sender, EventArgs e) 
        {
            OnChanged(sender, e);
        }
        #endregion
    }
    #endregion
}
