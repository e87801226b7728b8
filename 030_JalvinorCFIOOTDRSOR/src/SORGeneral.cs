/*
 * Models SOR binary blocks as objects that keep parsed fields and raw bytes in step. CMapBlockInfo
 * holds a block's ID, revision and size, and CBlockInfo makes the ID usable only at revision 200
 * or above. CBlock parses whenever RawData is assigned, and it rebuilds the bytes through
 * RebuildRawData on the next RawData read after any dirty mark or change event. CSuppliers and
 * CDataPoints implement that parse/rebuild pair for a run of strings and for sets of scaled
 * points, parsing and rebuilding only revisions 100 and 200. The collection classes hold infos,
 * blocks and point sets, and the info list keeps a checksum entry last.
 */
using System;

using Jalvinor.CF;
using Jalvinor.CF.IO;


namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// Plain block description with no revision gating; every setter marks the object dirty only
	/// when the new value differs from the stored one.
	/// </summary>
	public class CMapBlockInfo : IsDirtyObject
	{
		private string msBlockID;
		private ushort musnRevision;
		private int mnBlockSize;
		
		public CMapBlockInfo()
		{
			msBlockID		= "";
			// A new info starts at revision 100, which CBlockInfo treats as having no usable
			// BlockID.
			musnRevision	= 100;
			mnBlockSize		= 0;
		}
		public CMapBlockInfo(ushort usnRevision)
			: this()
		{
			// Goes through the virtual property, so the value counts as a change and marks the
			// object dirty unless it is 100.
			this.Revision = usnRevision;
		}
		public CMapBlockInfo(ushort usnRevision, string sBlockID)
			: this(usnRevision)
		{
			// Writes the field directly, so the ID does not mark the object dirty even though the
			// revision may have.
			msBlockID = sBlockID;
		} // New()
		

		public virtual string BlockID
		{
			get { return msBlockID; }
			set
			{
				if (value != msBlockID)
				{
					msBlockID = value;
					IsDirty = true;
				}
			}
		}
		public virtual ushort Revision
		{
			get { return musnRevision; }
			set
			{
				if (value != musnRevision)
				{
					musnRevision = value;
					IsDirty = true;
				}
			}
		} // Property Revision

		public virtual int BlockSize
		{
			get { return mnBlockSize; }
			set
			{
				if (value != mnBlockSize)
				{
					mnBlockSize = value;
					IsDirty = true;
				}
			} // set Size
		} // Property Size

	} // class CMapBlockInfo

	/// <summary>
	/// Adds a revision check to BlockID: below revision 200, reading or writing it throws
	/// NotSupportedException.
	/// </summary>
	public class CBlockInfo : CMapBlockInfo
	{
		public CBlockInfo() : base()
		{
		} // CBlockInfo()
		public CBlockInfo(ushort usnRevision) : base(usnRevision)
		{
		} // New()

		public override string BlockID
		{
			get
			{
				if (!this.IsSupported("BlockID"))
					{throw new NotSupportedException("Property 'BlockID' Not supported in Revision " + this.Revision + ".");}
				return base.BlockID;
			}
			set
			{
				if (!this.IsSupported("BlockID"))
					{throw new NotSupportedException("Property 'BlockID' Not supported in Revision " + this.Revision + ".");}
				base.BlockID = value;
			}
		} // BlockID Property

		/// <summary>
		/// Only "BlockID" is known here; any other name throws ArgumentException, so derived blocks
		/// that add gated properties must override this switch.
		/// </summary>
		public virtual bool IsSupported(string sPropertyName)
		{
			switch (sPropertyName)
			{
				case "BlockID":
					// The threshold is inclusive: 199 gives false and 200 gives true.
					return this.Revision >= 200;
				default:
					throw new ArgumentException("Property not handled in " + this.GetType().ToString() + ":IsSupported()", sPropertyName);
			} // switch
		} // IsSupported()
		
		
		/// <summary>
		/// Adjusts Revision so that IsSupported returns the requested answer while keeping
		/// unrelated revision values where it can: true turns 150 into 200 and leaves 250 as it is;
		/// false turns 50 into 100 and leaves 150 as it is.
		/// </summary>
		public virtual void SetIsSupported(string sPropertyName, bool bIsSupported)
		{
			switch (sPropertyName)
			{
				case "BlockID":
					// Passing false on a block at revision 200 or above lowers it to 100, so
					// BlockID is no longer supported.
					if (bIsSupported)
						this.Revision = Math.Max(this.Revision, (ushort)200);
					else
						this.Revision = (this.Revision >= 200) ? (ushort)100 : Math.Max(this.Revision, (ushort)100);
					break;
				default:
					throw new ArgumentException("Property not handled in " + this.GetType().ToString() + ":SetIsSupported()", sPropertyName);
			} // switch
		} // SetIsSupported()


	} // class CBlockInfo

	/// <summary>
	/// Keeps raw bytes and parsed fields in step: assigning RawData parses it into fields, and any
	/// dirty mark or change event flags the bytes so the next RawData read rebuilds them from the
	/// fields.
	/// </summary>
	public abstract class CBlock : CBlockInfo
	{
		private byte[]	mabyRawData;
		private bool	mbThrowParseError = true;
		/// <summary>
		/// Starts true so that the first RawData read on a new block builds bytes from its default
		/// fields.
		/// </summary>
		private bool	mbNeedsRebuild;
		/// <summary>
		/// Set during both parsing and rebuilding so that a RawData read made inside either one
		/// returns the current array instead of starting another rebuild.
		/// </summary>
		private bool	mbIsParsing;

		public CBlock() : base()
		{
			mbNeedsRebuild = true;
		} // CBlock()

		public override bool IsDirty
		{
			get
			{
				return base.IsDirty;
			} // Property IsDirty.get
			set
			{
				// Clearing the flag does not clear the rebuild need; only a finished rebuild or a
				// RawData assignment does.
				if (value)
					mbNeedsRebuild = true;
				base.IsDirty = value;
			} // Property IsDirty.Set
		} // Property IsDirty

		protected override void OnChanged(object sender, EventArgs e)
		{
			base.OnChanged(sender, e);
			mbNeedsRebuild = true;
		} // OnChanged()


		/// <summary>
		/// The SOR binary data for the block
		/// </summary>
		public byte[] RawData
		{
			get
			{
				// Every read after a change rebuilds the whole array, so a caller should not keep
				// an old array and expect it to reflect later edits.
				if (mbNeedsRebuild && !mbIsParsing)
					DoRebuildRawData();
				return mabyRawData;
			}
			set
			{
				mabyRawData = value;
				// Field setters used during parsing mark the block dirty and so request a rebuild;
				// the reset to false two lines down cancels that, so the bytes just given are kept
				// as they are.
				DoParseRawData();
				IsDirty = true;
				mbNeedsRebuild = false;
			}
		} // Property RawData

		/// <summary>
		/// Replaces the array with a zeroed one of the given size without parsing it, for
		/// RebuildRawData to fill; it marks the block dirty, which also raises the rebuild flag
		/// until DoRebuildRawData clears it.
		/// </summary>
		protected byte[] SetRawDataNoParse(int Size)
		{
			mabyRawData = new byte[Size];
			IsDirty = true;
			return mabyRawData;
		}


		public override int BlockSize
		{
			// Reads through RawData, so asking for the size may trigger a rebuild; the size is
			// always the current byte count.
			get { return this.RawData.Length; }
		} // Property Size

		/// <summary>
		/// Defaults to true; when false, the ParseRawData implementations here swallow parse errors
		/// and keep whatever fields were read before the failure.
		/// </summary>
		public bool ThrowParseError
		{
			get { return mbThrowParseError; }
			set { mbThrowParseError = value; }
		} // Property ThrowParseError

		private void DoParseRawData()
		{
			mbIsParsing = true;
			try
			{
				// With the parsing flag set, this getter returns the array just assigned instead
				// of rebuilding from the old fields.
				ParseRawData(this.RawData);
			}
			finally
			{
				mbIsParsing = false;
			} // try-finally
		} // DoParseRawData()

		private void DoRebuildRawData()
		{
			mbIsParsing = true;
			try
			{
				RebuildRawData();
				// Cleared only after RebuildRawData succeeds; if it throws, the flag stays set and
				// the next read tries again.
				mbNeedsRebuild = false;
			}
			finally
			{
				mbIsParsing = false;
			} // try-finally
		} // DoRebuildRawData()

		protected abstract void ParseRawData(byte[] RawData);
		protected abstract void RebuildRawData();

	} // class CBlock

	/// <summary>
	/// <para>The SOR Suppliers Parameters Block.</para>
	/// </summary>
	public class CSuppliers : CBlock
	{
		/// <summary>
		/// Each string field stores a single space in place of an empty value, both by default and
		/// through its setter.
		/// </summary>
		private	string	msSupplierName;
		private	string	msMainFrameID;
		private	string	msMainFrameSN;
		private	string	msModuleID;
		private	string	msModuleSN;
		private	string	msSoftwareRev;
		private	string	msOther;

		#region Constructors and Revisions
		/// <summary>
		/// Initializes an instance of the Suppliers object with default values.
		/// </summary>
		public CSuppliers() : base()
		{
			this.Revision		= 100;	// We need to set the revision first so any future
										//   reference to 'BlockID' doesn't throw an exception.
			this.msSupplierName	= " ";
			this.msMainFrameID	= " ";
			this.msMainFrameSN	= " ";
			this.msModuleID		= " ";
			this.msModuleSN		= " ";
			this.msSoftwareRev	= " ";
			this.msOther			= " ";
		} // CSuppliers()

		/// <summary>
		/// Initializes an instance of the Suppliers object using the specified block revision.
		/// </summary>
		public CSuppliers(ushort Revision) : this()
		{
			this.Revision	= Revision;
		} // CSuppliers()

		/// <summary>
		/// Initialized an instance pf the Suppliers object using the specified block revision and binary data.
		/// </summary>
		public CSuppliers(ushort Revision, byte[] RawData) : this(Revision)
		{
			this.RawData	= RawData;
		} // CSuppliers()

		public override ushort Revision
		{
			get
			{
				return base.Revision;
			}
			set
			{
				base.Revision	= value;
				// From revision 200 the block ID is forced to "SupParams"; below 200 the stored ID
				// is left as it is but cannot be read.
				if (this.IsSupported("BlockID"))
					this.BlockID	= "SupParams";
			} // Property Revision.set
		} // Property Revision

		#endregion

		/// <summary>
		/// The name of the instrument supplier.
		/// </summary>
		public string SupplierName
		{
			get { return msSupplierName; }
			set
			{
				if (value != msSupplierName)
				{
					// An empty string is stored as " ", so setting "" twice marks the block dirty
					// both times because "" never equals the stored " "; a null value throws
					// NullReferenceException here.
					if (value.Length == 0)
						msSupplierName	= " ";
					else
						msSupplierName	= value;
					this.IsDirty	= true;
				} // if (value != )
			} // set SupplierName
		} // Property SupplierName

		/// <summary>
		/// The name of the instrument main frame that the user interfaces with.
		/// </summary>
		public string MainFrameID
		{
			get { return msMainFrameID; }
			set
			{
				if (value != msMainFrameID)
				{
					if (value.Length == 0)
						msMainFrameID	= " ";
					else
						msMainFrameID	= value;
					this.IsDirty	= true;
				} // if (value != )
			} // set MainFrameID
		} // Property MainFrameID

		/// <summary>
		/// The serial number of the main frame.
		/// </summary>
		public string MainFrameSN
		{
			get { return msMainFrameSN; }
			set
			{
				if (value != msMainFrameSN)
				{
					if (value.Length == 0)
						msMainFrameSN	= " ";
					else
						msMainFrameSN	= value;
					this.IsDirty = true;
				} // if (value != )
			} // set MainFrameSN
		} // Property MainFrameSN

		/// <summary>
		/// The name of the module that is connected to main frame.
		/// </summary>
		public string ModuleID
		{
			get { return msModuleID; }
			set
			{
				if (value != msModuleID)
				{
					if (value.Length == 0)
						msModuleID = " ";
					else
						msModuleID	= value;
					this.IsDirty = true;
				} // if (value != )
			} // set ModuleID
		} // Property ModuleID

		/// <summary>
		/// The serial number of the module that is connected to the main frame.
		/// </summary>
		public string ModuleSN
		{
			get { return msModuleSN; }
			set
			{
				if (value != msModuleSN)
				{
					if (value.Length == 0)
						msModuleSN	= " ";
					else
						msModuleSN	= value;
					this.IsDirty	= true;
				} // if (value != )
			} // set ModuleSN
		} // Property ModuleSN

		/// <summary>
		/// The firmware revision of the instrument.
		/// </summary>
		public string SoftwareRev
		{
			get { return msSoftwareRev; }
			set
			{
				if (value != msSoftwareRev)
				{
					if (value.Length == 0)
						msSoftwareRev	= " ";
					else
						msSoftwareRev	= value;
					this.IsDirty	= true;
				} // if (value != )
			} // set SoftwareRev
		} // Property

		/// <summary>
		/// Other supplier information.
		/// </summary>
		public string Other
		{
			get { return msOther; }
			set
			{
				if (value != msOther)
				{
					if (value.Length == 0)
						msOther	= " ";
					else
						msOther	= value;
					this.IsDirty	= true;
				} // if (value != )
			} // set Other
		} // Property Other


		/// <summary>
		/// Reads the strings in a fixed order, each SORUtil.ParseSORString call advancing InPos
		/// past one string: the block ID (revision 200 only), supplier, main frame ID and serial,
		/// module ID and serial, software revision and other. This order must match RebuildRawData.
		/// </summary>
		protected override void ParseRawData(byte[] RawData)
		{
			try
			{
				if (Revision != 100 && Revision != 200)
					{throw new NotSupportedException("Can't parse Suppliers Parameters block with Revision = " + Revision + ".");}

				int	InPos	= 0;
				if (this.IsSupported("BlockID"))
					this.BlockID			= SORUtil.ParseSORString(RawData, ref InPos);
				// Parsed values go straight into the fields, so an empty string read from the data
				// is kept as empty rather than turned into " ".
				this.msSupplierName		= SORUtil.ParseSORString(RawData, ref InPos);
				this.msMainFrameID		= SORUtil.ParseSORString(RawData, ref InPos);
				this.msMainFrameSN		= SORUtil.ParseSORString(RawData, ref InPos);
				this.msModuleID			= SORUtil.ParseSORString(RawData, ref InPos);
				this.msModuleSN			= SORUtil.ParseSORString(RawData, ref InPos);
				this.msSoftwareRev		= SORUtil.ParseSORString(RawData, ref InPos);
				this.msOther			= SORUtil.ParseSORString(RawData, ref InPos);
				// Bytes left after the last string count as a format error.
				if (InPos != RawData.Length)
					{throw new ApplicationException("Not all data was read in " + this.GetType() + ".ParseRawData().");}
			} // try
			catch (Exception e)
			{
				if (ThrowParseError)
					{throw e;}
			} // try-catch
		} // ParseRawData()

		/// <summary>
		/// Sizes the array first by summing SORUtil.SORStringLength over the same strings, then
		/// writes them with BuildSORString in the parse order; the final position check fails if
		/// the two helpers disagree about any string's length.
		/// </summary>
		protected override void RebuildRawData()
		{
			if (Revision != 100 && Revision != 200)
				{throw new NotSupportedException("Can't construct Suppliers Parameters block with Revision = " + this.Revision + ".");}


			int	nSize=0;
			nSize += SORUtil.SORStringLength(this.msSupplierName);
			nSize += SORUtil.SORStringLength(this.msMainFrameID);
			nSize += SORUtil.SORStringLength(this.msMainFrameSN);
			nSize += SORUtil.SORStringLength(this.msModuleID);
			nSize += SORUtil.SORStringLength(this.msModuleSN);
			nSize += SORUtil.SORStringLength(this.msSoftwareRev);
			nSize += SORUtil.SORStringLength(this.msOther);
			if (IsSupported("BlockID"))
				nSize += SORUtil.SORStringLength(BlockID);

			// Goes through SetRawDataNoParse so that filling the array does not call ParseRawData
			// on zeroed bytes.
			byte[] abyData	= this.SetRawDataNoParse(nSize);
			int OutPos=0;
			try
			{
				if (IsSupported("BlockID"))
					SORUtil.BuildSORString(this.BlockID,		abyData, ref OutPos);
				SORUtil.BuildSORString(this.msSupplierName,		abyData, ref OutPos);
				SORUtil.BuildSORString(this.msMainFrameID,		abyData, ref OutPos);
				SORUtil.BuildSORString(this.msMainFrameSN,		abyData, ref OutPos);
				SORUtil.BuildSORString(this.msModuleID,			abyData, ref OutPos);
				SORUtil.BuildSORString(this.msModuleSN,			abyData, ref OutPos);
				SORUtil.BuildSORString(this.msSoftwareRev,		abyData, ref OutPos);
				SORUtil.BuildSORString(this.msOther,			abyData, ref OutPos);
			} // try
			catch (IndexOutOfRangeException e)
			{throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + this.GetType() + ".RebuildRawData().", e);}
			if (OutPos != abyData.Length)
				{throw new ApplicationException("Not all data was updated in " + this.GetType() + ".RebuildRawData().");}

		} // RebuildRawData()
	} // class CSuppliers


	/// <summary>
	/// Ordered list of block infos in which an entry whose BlockID is the checksum ID stays last
	/// when new infos are added.
	/// </summary>
	public class CMapBlockInfos : IsDirtyObjectCollectionBase
	{
		public CMapBlockInfos() : base()
		{
		} // CMapBlockInfos()
		
		public CMapBlockInfo this[int index]
		{
			get
			{
				return (CMapBlockInfo)base.List[index];
			}
			set
			{
				base.List[index]	= value;
			}
		} // class this[]

		public int Add(CMapBlockInfo oMapBlockInfo)
		{
			// Example: with [A, Cksum], adding X inserts at index 1, giving [A, X, Cksum], and
			// returns 1, which is Count-2 after the insert.
			if (List.Count > 0 && this[List.Count-1].BlockID == BlockIDs.Cksum.ToString())
			{
				base.Insert(List.Count-1, oMapBlockInfo);
				return List.Count-2;
			}
			else
			{
				return base.Add(oMapBlockInfo);
			}
		} // Add()

		public void Remove(CMapBlockInfo oMapBlockInfo)
		{
			base.Remove(oMapBlockInfo);
		} // Remove()

		/// <summary>
		/// Linear scan that returns the first match in list order, or null if no entry has that ID.
		/// </summary>
		public CMapBlockInfo GetByBlockID(string sBlockID)
		{
			foreach(CMapBlockInfo oRes in this.List)
			{
				if (oRes.BlockID == sBlockID)
					return oRes;
			} // foreach
			return null;
		} // GetByBlockID()

		/// <summary>
		/// Overrides the base collection's element-type query to report CMapBlockInfo.
		/// </summary>
		public override System.Type GetElementType()
		{
			return typeof(CMapBlockInfo);
		} // GetElementType()

	} // class CMapBlockInfos


	public class CBlocks : IsDirtyObjectCollectionBase
	{
		public CBlocks() : base()
		{
		} // CBlocks()
		
		public CBlock this[int index]
		{
			get
			{
				return (CBlock)base.List[index];
			}
		} // class this[]

		/// <summary>
		/// Hides the base Add with a CBlock-typed overload; it appends with no checksum ordering,
		/// unlike CMapBlockInfos.Add.
		/// </summary>
		public new int Add(CBlock oBlock)
		{
			return base.Add(oBlock);
		} // Add()

		public void Remove(CBlock oBlock)
		{
			base.Remove(oBlock);
		} // Remove()

		public override System.Type GetElementType()
		{
			return typeof(CBlock);
		} // GetElementType()

	} // class CBlocks


	/// <summary>
	/// One set of unsigned 16-bit points sharing one scale factor, which defaults to 1000.
	/// </summary>
	public class CScaledData : IsDirtyObject
	{
		private short		msnScaleFactor;
		private ushort[]	mausnPointData;

		public CScaledData() : base()
		{
			msnScaleFactor = 1000;
		} // CScaledData()
		
		public short ScaleFactor
		{
			get { return msnScaleFactor; }
			set
			{
				if (value != msnScaleFactor)
				{
					msnScaleFactor = value;
					IsDirty = true;
				} // if (value != ...)
			} // set ScaleFactor
		} // Property ScaleFactor

		public int PointCount
		{
			// Throws NullReferenceException until PointCount has been set once, because no point
			// array exists before that.
			get {return mausnPointData.Length;}
			set{
				// Any set, even to the current count, allocates a new zeroed array, so existing
				// points are lost.
				mausnPointData	= new ushort[value];
				IsDirty	= true;}
		} // Property PointCount

		public ushort[] PointData
		{
			// Returns the internal array itself; writing into it changes the points without
			// marking the object dirty.
			get {return mausnPointData;}
		} // Property PointData

	} // class CScaledData

	public class CScaledDatas : IsDirtyObjectCollectionBase
	{
		public CScaledDatas() : base()
		{
		} // CScaledDatas()

		public CScaledData this[int index]
		{
			get{return (CScaledData)List[index];}
		} // class this[]
		
		public new int Add(CScaledData oScaledData)
		{
			return base.Add(oScaledData);
		} // Add()

		public override System.Type GetElementType()
		{
			return typeof(CScaledData);
		} // GetElementType()

	} // class CScaledDatas

	/// <summary>
	/// Data points block: a 32-bit data point count and a list of scaled point sets. The block
	/// counts as dirty when either it or its set collection is dirty, and set-collection events are
	/// forwarded so the raw bytes get rebuilt.
	/// </summary>
	public class CDataPoints : CBlock
	{
		private int		mnDataPointCount;
		private CScaledDatas	moScaledDatas;

		public CDataPoints() : base()
		{
			this.Revision		= 100;
			this.mnDataPointCount	= 0;
			this.moScaledDatas			= new CScaledDatas();
			// Handlers are attached once here, so the same collection object must stay in use; the
			// ScaledDatas property has no setter.
			this.moScaledDatas.Dirty	+= new EventHandler(moScaledDatas_Dirty);
			this.moScaledDatas.Changed	+= new EventHandler(moScaledDatas_Changed);
		} // CDataPoints()

		public CDataPoints(ushort Revision) : this()
		{
			this.Revision = Revision;
		} // CDataPoints()

		public CDataPoints(ushort Revision, byte[] RawData) : this(Revision)
		{
			this.RawData = RawData;
		} // CDataPoints()

		public override bool IsDirty
		{
			get
			{
				return base.IsDirty || this.ScaledDatas.IsDirty;
			} // Property IsDirty.get
			set
			{
				// Clearing clears the collection too, but setting true leaves the collection's own
				// flag alone.
				if (!value)
					this.ScaledDatas.IsDirty = value;
				base.IsDirty = value;
			} // Property IsDirty.set
		} // Property IsDirty

		public override ushort Revision
		{
			get{return base.Revision;}
			set
			{
				base.Revision = value;
				if (this.IsSupported("BlockID"))
					this.BlockID		= "DataPts";
			} // Property Revision.set
		} // Property Revision
		
		public CScaledDatas ScaledDatas
		{
			get {return moScaledDatas;}
		} // Property ScaledDatas

		public int	DataPointCount
		{
			get { return mnDataPointCount; }
			// Marks the block dirty even when the value has not changed; this count is stored and
			// written as it is and is not derived from the point sets.
			set { mnDataPointCount = value; IsDirty = true;}
		} // Property DataPointCount

		/// <summary>
		/// Layout: optional block ID (revision 200), 4-byte data point count, 2-byte set count,
		/// then for each set a 4-byte point count, a 2-byte scale factor and 2 bytes per point, all
		/// read with ByteArrayUtil.ByteArrayToNumLSB.
		/// </summary>
		protected override void ParseRawData(byte[] RawData)
		{
			try
			{
				if (Revision != 100 && Revision != 200)
					{throw new NotSupportedException("Can't parse Data Points block with Revision = " + Revision + ".");}

				int	InPos=0;
				if (IsSupported("BlockID"))
					BlockID			= SORUtil.ParseSORString(RawData, ref InPos);
				mnDataPointCount	= (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, InPos, 4, true);
				InPos	+= 4;
				CScaledData	oScaledData;
				short	snScaledDataCount = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, InPos, 2, true);
				InPos	+= 2;
				// The old sets are dropped before reading, so a parse error swallowed when
				// ThrowParseError is false leaves only the sets read so far.
				moScaledDatas.Clear();
				// A negative set count skips the loop, and the leftover bytes then fail the final
				// length check.
				for (int Scaled=0; Scaled<snScaledDataCount; Scaled+=1)
				{
					oScaledData	= new CScaledData();
					int	nPointCount	= (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, InPos, 4, true);
					InPos	+= 4;
					// Checked before the array is allocated: after the count, 2 bytes remain for
					// the scale factor, then 2 per point. Example: with 40 bytes and InPos at 20,
					// at most (40-20-2)/2 = 9 points fit.
					if (nPointCount < 0 || nPointCount > (RawData.Length - InPos - 2) / 2)
						{throw new ApplicationException("Point count exceeds the available data in " + GetType() + ".ParseRawData().");}
					oScaledData.PointCount	= nPointCount;
					oScaledData.ScaleFactor	= (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, InPos, 2, true);
					InPos	+= 2;
					for (int Point=0; Point<oScaledData.PointCount; Point+=1)
					{
						oScaledData.PointData[Point]	= (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, InPos, 2, false);
						InPos	+= 2;
					} // for (int Point)
					moScaledDatas.Add(oScaledData);
				} // for (int Scaled)
				if (InPos != RawData.Length)
					{throw new ApplicationException("Not all data was read in " + GetType() + ".ParseRawData().");}
			} // try
			catch (Exception e)
			{
				if (ThrowParseError)
					{throw e;}
			} // try-catch
		} // ParseRawData()

		/// <summary>
		/// Writes the same layout as ParseRawData reads.
		/// </summary>
		protected override void RebuildRawData()
		{
			if (Revision != 100 && Revision != 200)
				throw new NotSupportedException("Can't construct Data Points block with Revision = " + Revision + ".");

			// The 6 covers the 4-byte data point count and the 2-byte set count; each set adds 6
			// for its point count and scale factor, then 2 per point. Example: one set of 3 points
			// at revision 100 gives 6 + 6 + 6 = 18 bytes.
			int	nSize=6;
			nSize	+= moScaledDatas.Count * 6;
			foreach(CScaledData oScaledData in moScaledDatas)
				nSize	+= oScaledData.PointCount * 2;
			if (IsSupported("BlockID"))
				nSize	+= SORUtil.SORStringLength(BlockID);

			byte[] abyData	= SetRawDataNoParse(nSize);
			int OutPos=0;
			try
			{
				if (IsSupported("BlockID"))
					SORUtil.BuildSORString(BlockID, abyData, ref OutPos);
				ByteArrayUtil.NumToByteArrayLSB(mnDataPointCount, abyData, OutPos);
				OutPos	+= 4;
				// The set count is cast to short, matching the 2-byte field that ParseRawData
				// reads.
				ByteArrayUtil.NumToByteArrayLSB((short)moScaledDatas.Count, abyData, OutPos);
				OutPos	+= 2;
				foreach(CScaledData oScaledData in moScaledDatas)
				{
					ByteArrayUtil.NumToByteArrayLSB(oScaledData.PointCount, abyData, OutPos);
					OutPos	+= 4;
					ByteArrayUtil.NumToByteArrayLSB(oScaledData.ScaleFactor, abyData, OutPos);
					OutPos	+= 2;
					for (int Point=0; Point<oScaledData.PointCount; Point+=1)
					{
						ByteArrayUtil.NumToByteArrayLSB(oScaledData.PointData[Point], abyData, OutPos);
						OutPos	+= 2;
					} // for (int Point)
				} // foreach()
			} // try
			catch (IndexOutOfRangeException e)
				{throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().", e);}
			if (OutPos != abyData.Length)
				{throw new ApplicationException("Not all data was updated in " + GetType() + ".RebuildRawData().");}
		} // RebuildRawData()

		/// <summary>
		/// Passes a dirty mark from the collection up to the block only when the collection reports
		/// itself dirty; the block's IsDirty setter then requests a rebuild.
		/// </summary>
		private void moScaledDatas_Dirty(object sender, EventArgs e)
		{
			if (moScaledDatas.IsDirty)
				IsDirty = true;
		} // moScaledDatas_Dirty

		private void moScaledDatas_Changed(object sender, EventArgs e)
		{
			// Goes through the CBlock override, which raises the rebuild flag after the base
			// handling.
			OnChanged(sender, e);
		} // moScaledDatas_Changed

	} // class CDataPoints


} // namespace Jalvinor.CF.IO.OTDR.SOR
