/*
 * Reads and writes a fixed-layout binary parameter block whose set of fields depends on Revision.
 * IsSupported gates five fields to Revision 200 and above. ParseRawData and RebuildRawData walk
 * the same field order with a running byte offset, and both fail on any length mismatch. Property
 * setters and the two owned collections (pulse widths and window coordinates) all feed the block's
 * IsDirty flag, and the collections' Changed events are forwarded through OnChanged. Revision must
 * be set before RawData, because the layout is chosen from it.
 */
using System;
using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
    #region CFixedParams Class
    /// <summary>
    /// A block of fixed acquisition parameters. Fields flagged by IsSupported exist only at
    /// Revision 200 and above. Each setter marks the block dirty only when the value actually
    /// changes.
    /// </summary>
    public class CFixedParams : CBlock
    {
        #region Instance Variables
        private uint munTimeStamp;
        private string msDistUnits;
        private short msnActualWavelength;
        private int mnAcquisitionOffset;
        private int mnAcquisitionOffsetDistance;
        /// <summary>
        /// Pulse-width records. Each one takes 10 bytes in the raw block, behind a 2-byte count.
        /// </summary>
        private CPulseWidths moPulseWidths;
        private int mnGroupIndex;
        private short msnBackscatterCoef;
        private int mnNumberOfAverages;
        private ushort musnAveragingTime;
        private int mnAcquisitionRange;
        private int mnAcquisitionRangeDist;
        private int mnFrontPanelOffset;
        private ushort musnNoiseFloorLevel;
        private short msnNoiseFloorScaleFactor;
        private ushort musnPowerOffsetFirstPoint;
        private ushort musnLossThreshold;
        private ushort musnReflectanceThreshold;
        private ushort musnEndOfFiberThreshold;
        private string msTraceType;
        /// <summary>
        /// At Revision 200 and above this holds four window coordinate ints. Below 200 it stays
        /// empty, because the Revision setter clears it and adds nothing.
        /// </summary>
        private IsDirtyIntCollection moWindowCoords;
        #endregion

        #region Constructors
        public CFixedParams() : base() 
        {
            // Runs the Revision setter before the collections below are created, so moWindowCoords
            // is still null there, which is why that setter null-checks it.
            Revision = 110;
            munTimeStamp = 0;
            msDistUnits = "mt";
            msnActualWavelength = 850;
            mnAcquisitionOffset = 0;
            mnAcquisitionOffsetDistance = 0;
            mnGroupIndex = 149896;
            msnBackscatterCoef = 68;
            mnNumberOfAverages = 0;
            musnAveragingTime = 0;
            mnAcquisitionRange = 0;
            mnAcquisitionRangeDist = 0;
            mnFrontPanelOffset = 0;
            musnNoiseFloorLevel = 0;
            msnNoiseFloorScaleFactor = 0;
            musnPowerOffsetFirstPoint = 0;
            musnLossThreshold = 200;
            musnReflectanceThreshold = 40000;
            musnEndOfFiberThreshold = 3000;
            // Overwrites the "ST" that the Revision setter just stored. A default-constructed
            // block at Revision 110 therefore has an empty trace type, which is hidden anyway
            // because TraceType is unsupported below 200.
            msTraceType = "";
            // Subscribing to both collections lets edits inside them mark this block dirty and
            // raise its Changed event, without callers touching the block itself.
            moWindowCoords = new IsDirtyIntCollection();
            moWindowCoords.Dirty += new EventHandler(moWindowCoords_Dirty);
            moWindowCoords.Changed += new EventHandler(moWindowCoords_Changed);
            moPulseWidths = new CPulseWidths();
            moPulseWidths.Dirty += new EventHandler(moPulseWidths_Dirty);
            moPulseWidths.Changed += new EventHandler(moPulseWidths_Changed);
        }
        /// <summary>
        /// The chained default constructor has already applied Revision 110. Setting the given
        /// value runs the setter a second time, resetting TraceType and WindowCoords for the new
        /// layout.
        /// </summary>
        public CFixedParams(ushort Revision) : this()
        {
            this.Revision = Revision;
        }
        /// <summary>
        /// Revision is fixed by the chained constructor before RawData is assigned, so every
        /// IsSupported check during the byte layout sees the intended revision.
        /// </summary>
        public CFixedParams(ushort Revision, byte[] RawData) : this(Revision) 
        {
            this.RawData = RawData;
        }
        #endregion

        #region Properties
        public override ushort Revision 
        {
            get 
            {
                return base.Revision;
            }
            set 
            {
                // Changing Revision resets the revision-specific defaults. The field is forced to
                // "ST" first, so the TraceType assignment below finds no change and does not set
                // IsDirty on its own.
                base.Revision = value;
                msTraceType = "ST";

                // Clearing before the loop keeps WindowCoords at exactly four entries when
                // Revision is set more than once. Without it, repeated sets would stack zeros.
                if(moWindowCoords != null) moWindowCoords.Clear();

                if(IsSupported("BlockID"))
                    BlockID = "FxdParams";
                
                if(IsSupported("TraceType"))
                    TraceType = "ST";

                // Example: setting Revision to 200 leaves WindowCoords as four zeros. Setting it
                // to 110 leaves it empty.
                if(IsSupported("WindowCoords")) 
                {
                    for(int x = 0; x < 4; x++)
                        WindowCoords.Add(0);
                }
            }
        }

        public UInt32 TimeStamp 
        {
            get { return munTimeStamp; }
            set 
            {
                if (value != munTimeStamp) 
                {
                    munTimeStamp = value;
                    IsDirty = true;
                }
            }
        }
        public string DistUnits 
        {
            get { return msDistUnits;  }
            set 
            {
                // The length check keeps the value at two characters, because RebuildRawData
                // writes it into a fixed 2-byte slot. A null value fails here on the Length
                // access.
                if (value.Length != 2)
                    throw new ArgumentException("DistUnits must be 2 characters.", "DistUnits");

                if (value != msDistUnits) {
                    msDistUnits = value;
                    IsDirty = true;
                }
            }
        }
        public Int16 ActualWavelength 
        {
            get { return msnActualWavelength; }
            set {
                if (value != msnActualWavelength) 
                {
                    msnActualWavelength = value;
                    IsDirty = true;
                }
            }
        }
        public int AcquisitionOffset 
        {
            get { return mnAcquisitionOffset; }
            set 
            {
                if(value != mnAcquisitionOffset) 
                {
                    mnAcquisitionOffset = value;
                    IsDirty = true;
                }
            }
        }
        public int AcquisitionOffsetDistance 
        {
            get	
            {
                // Below Revision 200 this field has no bytes in the block, so both reading and
                // writing it throw instead of returning a stale value.
                if(!IsSupported("AcquisitionOffsetDistance"))
                    throw new NotSupportedException("Property 'AcquisitionOffsetDistance' Not supported in Revision " + Revision + ".");

                return mnAcquisitionOffsetDistance;
            }
            set 
            {
                if(!IsSupported("AcquisitionOffsetDistance"))
                    throw new NotSupportedException("Property 'AcquisitionOffsetDistance' Not supported in Revision " + Revision + ".");

                if(value != mnAcquisitionOffsetDistance) 
                {
                    mnAcquisitionOffsetDistance = value;
                    IsDirty = true;
                }
            }
        }
        /// <summary>
        /// No setter is provided. Callers edit the collection in place, and its events keep the
        /// block's dirty state current.
        /// </summary>
        public CPulseWidths PulseWidths 
        {
            get { return moPulseWidths; }
        }
        public int GroupIndex 
        {
            get { return mnGroupIndex; }
            set 
            {
                if (value != mnGroupIndex) 
                {
                    mnGroupIndex = value;
                    IsDirty = true;
                }
            }
        }
        public short BackscatterCoef 
        {
            get { return msnBackscatterCoef; }
            set 
            {
                if (value != msnBackscatterCoef) 
                {
                    msnBackscatterCoef = value;
                    IsDirty = true;
                }
            }
        }
        public int NumberOfAverages 
        {
            get { return mnNumberOfAverages; }
            set 
            {
                if (value != mnNumberOfAverages) 
                {
                    mnNumberOfAverages = value;
                    IsDirty = true;
                }
            }
        }
        public ushort AveragingTime 
        {
            get	
            {
                // Like the other gated properties, this throws on get and set whenever IsSupported
                // reports the field absent for the current Revision.
                if(!IsSupported("AveragingTime"))
                    throw new NotSupportedException("Property 'AveragingTime' Not supported in Revision " + Revision + ".");

                return musnAveragingTime;
            }
            set 
            {
                if(!IsSupported("AveragingTime"))
                    throw new NotSupportedException("Property 'AveragingTime' Not supported in Revision " + Revision + ".");

                if(value != musnAveragingTime) 
                {
                    musnAveragingTime = value;
                    IsDirty = true;
                }
            }
        }
        public int AcquisitionRange 
        {
            get { return mnAcquisitionRange; }
            set 
            {
                if (value != mnAcquisitionRange) 
                {
                    mnAcquisitionRange = value;
                    IsDirty = true;
                }
            }
        }
        public int AcquisitionRangeDist 
        {
            get 
            {
                if(!IsSupported("AcquisitionRangeDist"))
                    throw new NotSupportedException("Property 'AcquisitionRangeDist' Not supported in Revision " + Revision + ".");

                return mnAcquisitionRangeDist;
            }
            set 
            {
                if(!IsSupported("AcquisitionRangeDist"))
                    throw new NotSupportedException("Property 'AcquisitionRangeDist' Not supported in Revision " + Revision + ".");

                if(value != mnAcquisitionRangeDist) 
                {
                    mnAcquisitionRangeDist = value;
                    IsDirty = true;
                }
            }
        }
        public int FrontPanelOffset 
        {
            get { return mnFrontPanelOffset; }
            set 
            {
                if (value != mnFrontPanelOffset) 
                {
                    mnFrontPanelOffset = value;
                    IsDirty = true;
                }
            }
        }
        public ushort NoiseFloorLevel 
        {
            get { return musnNoiseFloorLevel; }
            set 
            {
                if (value != musnNoiseFloorLevel) 
                {
                    musnNoiseFloorLevel = value;
                    IsDirty = true;
                }
            }
        }
        public short NoiseFloorScaleFactor 
        {
            get { return msnNoiseFloorScaleFactor; }
            set 
            {
                if (value != msnNoiseFloorScaleFactor) 
                {
                    msnNoiseFloorScaleFactor = value;
                    IsDirty = true;
                }
            }
        }
        public ushort PowerOffsetFirstPoint 
        {
            get { return musnPowerOffsetFirstPoint; }
            set 
            {
                if (value != musnPowerOffsetFirstPoint) 
                {
                    musnPowerOffsetFirstPoint = value;
                    IsDirty = true;
                }
            }
        }
        public ushort LossThreshold 
        {
            get { return musnLossThreshold;  }
            set 
            {
                if (value != musnLossThreshold) 
                {
                    musnLossThreshold = value;
                    IsDirty = true;
                }
            }
        }
        public ushort ReflectanceThreshold 
        {
            get {  return musnReflectanceThreshold; }
            set {
                if (value != musnReflectanceThreshold) 
                {
                    musnReflectanceThreshold = value;
                    IsDirty = true;
                }
            }
        }
        public ushort EndOfFiberThreshold 
        {
            get {  return musnEndOfFiberThreshold; }
            set {
                if (value != musnEndOfFiberThreshold) 
                {
                    musnEndOfFiberThreshold = value;
                    IsDirty = true;
                }
            }
        }
        public string TraceType 
        {
            get 
            {
                if(!IsSupported("TraceType"))
                    throw new NotSupportedException("Property 'TraceType' Not supported in Revision " + Revision + ".");

                return msTraceType;
            }
            set 
            {
                if(!IsSupported("TraceType"))
                    throw new NotSupportedException("Property 'TraceType' Not supported in Revision " + Revision + ".");

                // As with DistUnits, two characters are required because the serialized slot is
                // exactly 2 bytes wide.
                if(value.Length != 2)
                    throw new ArgumentException("TraceType must be 2 characters", "TraceType");

                if(value != msTraceType) 
                {
                    msTraceType = value;
                    IsDirty = true;
                }
            }
        }
        public IsDirtyIntCollection WindowCoords 
        {
            get 
            {
                // Below Revision 200 even reading the collection throws, so callers must check
                // IsSupported("WindowCoords") first.
                if(!IsSupported("WindowCoords"))
                    throw new NotSupportedException("Property 'WindowCoords' Not supported in Revision " + Revision + ".");

                return moWindowCoords;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Decides which optional fields the layout contains. The five names here need Revision 200
        /// or higher, and anything else, such as BlockID, is answered by the base class. Example:
        /// at Revision 110, IsSupported("AveragingTime") is false, so ParseRawData skips those 2
        /// bytes.
        /// </summary>
        public override bool IsSupported(string sPropertyName) 
        {
            switch(sPropertyName) 
            {
                case "AcquisitionOffsetDistance":
                    return (Revision >= 200);
                case "AveragingTime":
                    return (Revision >= 200);
                case "AcquisitionRangeDist":
                    return (Revision >= 200);
                case "TraceType":
                    return (Revision >= 200);
                case "WindowCoords":
                    return (Revision >= 200);
                default:
                    return base.IsSupported(sPropertyName);
            }
        }

        /// <summary>
        /// Decodes the bytes in the same order RebuildRawData writes them, advancing nLoc past each
        /// field. Values go straight into the backing fields, bypassing the setters, so parsing
        /// neither sets IsDirty nor runs the DistUnits length check.
        /// </summary>
        protected override void ParseRawData(byte[] RawData) 
        {
            try 
            {
                // Only Revisions 100, 110 and 200 have a defined layout. Any other value throws,
                // and the catch below reports it only when ThrowParseError is set.
                if((Revision != 100) && (Revision != 110) && (Revision != 200))
                    throw new NotSupportedException("Can't parse Fixed Parameters block with Revision = " + Revision + ".");

                int nLoc = 0;

                // Put operation to parse the properties within the raw data...
                if(IsSupported("BlockID")) 
                    BlockID = SORUtil.ParseSORString(RawData, ref nLoc);

                // Fixed-width fields follow the optional BlockID string, whose length
                // ParseSORString adds to nLoc through the ref argument.
                munTimeStamp = (uint)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true); 
                nLoc += 4;
                msDistUnits = ByteArrayUtil.ByteArrayToString(RawData, nLoc, 2);
                nLoc += 2;
                msnActualWavelength = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, true);
                nLoc += 2;
                mnAcquisitionOffset = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                nLoc += 4;
                // Optional 4-byte field, present only at Revision 200 and above. Skipping it at
                // lower revisions keeps every later offset aligned.
                if(IsSupported("AcquisitionOffsetDistance")) 
                {
                    mnAcquisitionOffsetDistance = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                    nLoc += 4;
                }

                // Pull the corresponding PulseWidth objects from the raw data...
                short nNumOfPW = ((short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, true));
                nLoc += 2;
                // A zero or negative count reads no records. Records are appended to whatever
                // PulseWidths already holds, since the collection is not cleared here.
                if(nNumOfPW > 0) 
                {
                    for(int x = 0; x < nNumOfPW; x++) 
                    {
                        CPulseWidth oPulseWidth = new CPulseWidth();
                        oPulseWidth.PulseTime = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, true);
                        nLoc += 2;
                        oPulseWidth.DataPointSpacing = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                        nLoc += 4;
                        oPulseWidth.DataPointsPerPW = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                        nLoc += 4;
                        this.PulseWidths.Add(oPulseWidth);
                    }
                }

                // The block continues with fixed fields, with two optional ones placed between
                // them at Revision 200 and above.
                mnGroupIndex = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                nLoc += 4;
                msnBackscatterCoef = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, true);
                nLoc += 2;
                mnNumberOfAverages = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                nLoc += 4;
                if(IsSupported("AveragingTime")) 
                {
                    // The 2-byte fields backed by ushort pass false as the last argument here,
                    // unlike the signed short fields around them.
                    musnAveragingTime = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, false);
                    nLoc += 2;
                }
                mnAcquisitionRange = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                nLoc += 4;
                if(IsSupported("AcquisitionRangeDist")) 
                {
                    mnAcquisitionRangeDist = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                    nLoc += 4;
                }
                mnFrontPanelOffset = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true);
                nLoc += 4;
                musnNoiseFloorLevel = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, false);
                nLoc += 2;
                msnNoiseFloorScaleFactor = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, true);
                nLoc += 2;
                musnPowerOffsetFirstPoint = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, false);
                nLoc += 2;
                musnLossThreshold = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, false);
                nLoc += 2;
                musnReflectanceThreshold = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, false);
                nLoc += 2;
                musnEndOfFiberThreshold = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 2, false);
                nLoc += 2;
                if(IsSupported("TraceType")) 
                {
                    msTraceType = ByteArrayUtil.ByteArrayToString(RawData, nLoc, 2);
                    nLoc += 2;
                }

                // The Revision setter's four placeholder zeros are cleared and replaced by exactly
                // four 4-byte values from the block.
                if(IsSupported("WindowCoords")) 
                {
                    moWindowCoords.Clear();
                    for(int x = 0; x < 4; x++) 
                    {
                        moWindowCoords.Add((int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nLoc, 4, true));
                        nLoc += 4;
                    }
                }

                // Check to see if all of the data has been read.  A mis-match indicates there has 
                //been a change in the format in the object and it was not updated.
                if(nLoc != RawData.Length)
                    throw new ApplicationException("Not all data was read in " + this.GetType() + ".ParseRawData().");
            }
            catch(Exception exError) 
            {
                // When ThrowParseError is false, every parse error, including the final length
                // check, is swallowed. Fields read before the failure keep their new values and
                // the rest keep their old ones.
                if(ThrowParseError)
                    throw exError;
            }
        }
        /// <summary>
        /// Computes the exact block size for the current Revision, allocates it, writes each field
        /// in parse order, and then checks that the write offset landed exactly at the end.
        /// </summary>
        protected override void RebuildRawData() 
        {
            if((Revision != 100) && (Revision != 110) && (Revision != 200))
                throw new NotSupportedException("Can't construct Fixed Parameters block with Revision = " + Revision + ".");

            // First determine the proper size for the RawData based upon the Revision ...
            int nBytes = 44;		// Absolute minimum bytes is 44.  Add to this number from what we know...
            // The 44 fixed bytes are 4+2+2+4 before the pulse-width count, 2 for the count, then
            // 4+2+4+4+4+2+2+2+2+2+2. Example: Revision 200 with 2 pulse widths and 4 window
            // coordinates gives 44 + 20 + 4 + 2 + 4 + 2 + 16 = 92, plus the BlockID string length.
            nBytes += (this.PulseWidths.Count * 10);	// Add PulseWidth blocks...
            if(IsSupported("BlockID"))
                nBytes += SORUtil.SORStringLength(BlockID);
            if(IsSupported("AcquisitionOffsetDistance"))
                nBytes += 4;
            if(IsSupported("AveragingTime"))
                nBytes += 2;
            if (IsSupported("AcquisitionRangeDist"))
                nBytes += 4;
            if(IsSupported("TraceType"))
                nBytes += 2;
            // The size follows the actual entry count. ParseRawData reads back exactly four, so a
            // round trip matches only while the collection holds four entries.
            if(IsSupported("WindowCoords"))
                nBytes += WindowCoords.Count *4;

            // Next, size the array - SetRawData will also set all bytes to 0...
            byte[] RawData = this.SetRawDataNoParse(nBytes);

            // Now proceed to build the actual RawData by converting the properties back into 
            //bytes into the RawData array...
            int nLoc = 0;
            // An IndexOutOfRangeException here means the size computed above is smaller than what
            // the writes need.
            try  
            {	
                if(IsSupported("BlockID")) 
                    SORUtil.BuildSORString(BlockID, RawData, ref nLoc);

                // Write order must match ParseRawData field for field. Reordering or resizing a
                // field here without changing both methods shifts every later offset.
                ByteArrayUtil.NumToByteArrayLSB(munTimeStamp, RawData, nLoc);
                nLoc += 4;
                // Writes the two-character unit code. Its length is guaranteed only when the value
                // was set through DistUnits, because ParseRawData stores it without the check.
                ByteArrayUtil.StringToByteArray(msDistUnits, RawData, nLoc, false);
                nLoc += 2;
                ByteArrayUtil.NumToByteArrayLSB(msnActualWavelength, RawData, nLoc);
                nLoc += 2;
                ByteArrayUtil.NumToByteArrayLSB(mnAcquisitionOffset, RawData, nLoc);
                nLoc += 4;
                if(IsSupported("AcquisitionOffsetDistance")) 
                {
                    ByteArrayUtil.NumToByteArrayLSB(mnAcquisitionOffsetDistance, RawData, nLoc);
                    nLoc += 4;
                }

                // Convert PulseWidth objects into raw data...
                ByteArrayUtil.NumToByteArrayLSB((short)this.PulseWidths.Count, RawData, nLoc);
                nLoc += 2;
                foreach(CPulseWidth PW in this.PulseWidths) 
                {
                    ByteArrayUtil.NumToByteArrayLSB(PW.PulseTime, RawData, nLoc);
                    nLoc += 2;
                    ByteArrayUtil.NumToByteArrayLSB(PW.DataPointSpacing, RawData, nLoc);
                    nLoc += 4;
                    ByteArrayUtil.NumToByteArrayLSB(PW.DataPointsPerPW, RawData, nLoc);
                    nLoc += 4;
                }

                ByteArrayUtil.NumToByteArrayLSB(mnGroupIndex, RawData, nLoc);
                nLoc += 4;
                ByteArrayUtil.NumToByteArrayLSB(msnBackscatterCoef, RawData, nLoc);
                nLoc +=2;
                ByteArrayUtil.NumToByteArrayLSB(mnNumberOfAverages, RawData, nLoc);
                nLoc += 4;
                // The optional fields are written under the same IsSupported checks used for
                // sizing and parsing, so all three methods agree on the layout.
                if(IsSupported("AveragingTime")) 
                {
                    ByteArrayUtil.NumToByteArrayLSB(musnAveragingTime, RawData, nLoc);
                    nLoc += 2;
                }
                ByteArrayUtil.NumToByteArrayLSB(mnAcquisitionRange, RawData, nLoc);
                nLoc += 4;
                if(IsSupported("AcquisitionRangeDist")) 
                {
                    ByteArrayUtil.NumToByteArrayLSB(mnAcquisitionRangeDist, RawData, nLoc);
                    nLoc += 4;
                }

                ByteArrayUtil.NumToByteArrayLSB(mnFrontPanelOffset, RawData, nLoc);
                nLoc += 4;
                ByteArrayUtil.NumToByteArrayLSB(musnNoiseFloorLevel, RawData, nLoc);
                nLoc += 2;
                ByteArrayUtil.NumToByteArrayLSB(msnNoiseFloorScaleFactor, RawData, nLoc);
                nLoc += 2;
                ByteArrayUtil.NumToByteArrayLSB(musnPowerOffsetFirstPoint, RawData, nLoc);
                nLoc += 2;
                ByteArrayUtil.NumToByteArrayLSB(musnLossThreshold, RawData, nLoc);
                nLoc += 2;
                ByteArrayUtil.NumToByteArrayLSB(musnReflectanceThreshold, RawData, nLoc);
                nLoc += 2;
                ByteArrayUtil.NumToByteArrayLSB(musnEndOfFiberThreshold, RawData, nLoc);
                nLoc += 2;
                if(IsSupported("TraceType")) {
                    ByteArrayUtil.StringToByteArray(msTraceType, RawData, nLoc, false);
                    nLoc += 2;
                }
                if(IsSupported("WindowCoords")) 
                {
                    // Convert WindowCoords...
                    foreach(int WC in this.WindowCoords) 
                    {
                        ByteArrayUtil.NumToByteArrayLSB(WC, RawData, nLoc);
                        nLoc += 4;
                    }
                }
            }
            catch(IndexOutOfRangeException exError) 
            {
                // Rethrows with the class name while keeping the original exception as the inner
                // exception.
                throw new IndexOutOfRangeException("Attempted to write past the end of " +
                    "the RawData array in " + this.GetType() + ".RebuildRawData().", exError);
            }

            // Check to see if all of the data in the array has been updated.  A mis-match indicates there has 
            // been a change in the format in the object and it was not updated.
            if(nLoc != RawData.Length)
                throw new ApplicationException("Not all data was updated in " + this.GetType() + ".RebuildRawData().");
        }
        /// <summary>
        /// The block is flagged only when the collection is actually dirty. A Dirty event raised
        /// while the collection is clean does not re-dirty the block.
        /// </summary>
        private void moPulseWidths_Dirty(object sender, EventArgs e) 
        {
            if(moPulseWidths.IsDirty)
                this.IsDirty = true;
        }
        private void moWindowCoords_Dirty(object sender, EventArgs e) 
        {
            if(moWindowCoords.IsDirty)
                this.IsDirty = true;
        }
        /// <summary>
        /// Forwards the collection's sender unchanged, so listeners on the block can tell which
        /// collection changed.
        /// </summary>
        private void moWindowCoords_Changed(object sender, EventArgs e) 
        {
            OnChanged(sender,e);
        }
        private void moPulseWidths_Changed(object sender, EventArgs e) 
        {
            OnChanged(sender, e);
        }
        #endregion
    }
    #endregion

    #region CPulseWidths Class
    /// <summary>
    /// A typed collection of CPulseWidth records whose dirty and change tracking comes from the
    /// base class. GetElementType reports CPulseWidth as the element type.
    /// </summary>
    public class CPulseWidths : IsDirtyObjectCollectionBase
    {
        public CPulseWidths() { }
        #region Properties
        public CPulseWidth this[int index] 
        { 
            // Casts the stored item back to CPulseWidth for callers such as the serializer loops.
            get { return ((CPulseWidth)List[index]); } 
        }
        #endregion  
        #region Methods
        public int Add(CPulseWidth oPulseWidth) 
        {
            return base.Add(oPulseWidth);
        }
        public void Remove(CPulseWidth oPulseWidth) 
        {
            base.Remove(oPulseWidth);
        }
        public override Type GetElementType() 
        {
            return typeof(CPulseWidth);
        }

        #endregion
    }
    #endregion

    #region CPulseWidth Class
    /// <summary>
    /// One pulse-width record. In the raw block it is PulseTime (2 bytes), DataPointSpacing (4
    /// bytes) and DataPointsPerPW (4 bytes), in that order.
    /// </summary>
    public class CPulseWidth : IsDirtyObject 
    {
        #region Instance Variables
        private short mPulseTime;
        private int mDataPointSpacing;
        private int mDataPointsPerPW;
        #endregion

        #region Constructors
        public CPulseWidth() { }
        #endregion

        #region Properties
        /// <summary>
        /// As with every setter in this file, IsDirty is set only when the value actually changes,
        /// so assigning the same value leaves the flag as it was.
        /// </summary>
        public short PulseTime 
        {
            get { return mPulseTime; }
            set 
            {
                if(value != mPulseTime) 
                {
                    mPulseTime = value;
                    IsDirty = true;
                }
            }
        }
        public int DataPointSpacing 
        {
            get { return mDataPointSpacing; }
            set 
            {
                if(value != mDataPointSpacing) 
                {
                    mDataPointSpacing = value;
                    IsDirty = true;
                }
            }
        }
        public int DataPointsPerPW 
        {
            get { return mDataPointsPerPW; }
            set 
            {
                if(value != mDataPointsPerPW) 
                {
                    mDataPointsPerPW = value;
                    IsDirty = true;
                }
            }
        }
        #endregion
    }
    #endregion
}
