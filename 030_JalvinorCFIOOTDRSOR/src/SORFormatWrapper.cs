namespace Jalvinor.CF.IO.OTDR.SOR
{
	using System;
    using System.IO;
    using System.Collections;
	using Jalvinor.CF;
    using Jalvinor.CF.IO.OTDR;

	/// <summary>Reads and writes the blocks of a .sor file.</summary>
	public class SORFormatWrapper : IsDirtyObject
	{
		private int msnFileVersion;
		private byte lastChangedBy;
		private bool mbInRebuildMapBlock;
		private CMapBlock moMapBlock;
		private CGenParams moGenParams;
		private CFixedParams moFixedParams;
		private CDataPoints moDataPoints;
		private CKeyEventsBlock moKeyEvents;
		private CSuppliers moSuppliers;
		private CLinkParams moLinkParams;
		private CCheckSum moCheckSum;
		private CJalvinorBlock moJalvinorBlock;
		private CJalvinor2Block moJalvinor2Block;
		private CJalvinor3Block moJalvinor3Block;
		private CProprietaryBlocks moProprietaryBlocks;
		private string msSoftwareRev = string.Empty;

		/// <summary>
		/// Create a new instance of SORFormatWrapper. After created a block can be loaded using the LoadFromFile Method.
		/// </summary>
		public SORFormatWrapper()
		{
			//Map Block
			this.moMapBlock = new CMapBlock();
			this.moMapBlock.Dirty += new EventHandler(Block_Dirty);
			this.moMapBlock.Changed += new EventHandler(Block_Changed);

			//General Parameter Block
			this.moGenParams = new CGenParams();
			this.moGenParams.Dirty += new EventHandler(Block_Dirty);
			this.moGenParams.Changed += new EventHandler(Block_Changed);

			//Fixed Parameter Block
			this.moFixedParams = new CFixedParams();
			this.moFixedParams.Dirty += new EventHandler(Block_Dirty);
			this.moFixedParams.Changed += new EventHandler(Block_Changed);

			//Suppliers Block
			this.moSuppliers = new CSuppliers();
			this.moSuppliers.Dirty += new EventHandler(Block_Dirty);
			this.moSuppliers.Changed += new EventHandler(Block_Changed);

			//Proprietary Blocks
			this.moProprietaryBlocks  = new CProprietaryBlocks();
			this.moProprietaryBlocks.Dirty += new EventHandler(BlockCollection_Dirty);
			this.moProprietaryBlocks.Changed += new EventHandler(Block_Changed);
		}

		/// <summary>
		/// Create a new instance of SORFormatWrapper. The passed Stream should be an Stream object to a .sor file. The entire .sor file is loaded into
		/// memory automatically.
		/// </summary>
		/// <param name="oStream">Stream object to a .sor file.</param>
		public SORFormatWrapper(Stream oStream)
			: this()
		{
			// load the created block with a block version from a Stream Object
			LoadFromFile(oStream);
		}

		/// <summary>Gets/Sets last changed by.</summary>
		public byte LastChangedBy
		{
			get { return this.lastChangedBy; }
			set { this.lastChangedBy = value; }
		}

        /// <summary>Gets/Sets the Software Rev</summary>
        public string SoftwareRev
        {
            get { return this.msSoftwareRev; }
            set { this.msSoftwareRev = value; }
        }

		/// <summary>Gets Map Block or rebuild Map block then gets it if IsDirty.</summary>
		public CMapBlock MapBlock
		{
			get
			{
				if ( this.IsDirty ) this.RebuildMapBlock();
				return this.moMapBlock;
			}
		}

        ///<summary>Gets Proprietary Blocks</summary>
        public CProprietaryBlocks ProprietaryBlocks
        {
            get { return this.moProprietaryBlocks; }
        }

		///<summary>Gets General Parameter Block</summary>
		public CGenParams GenParams
		{
			get { return this.moGenParams; }
		}

		/// <summary>
		/// Gets Fixed Parameter block
		/// </summary>
		public CFixedParams FixedParams
		{
			get { return this.moFixedParams; }
		}

		/// <summary>
		/// Gets Suppliers Parameter Block
		/// </summary>
		public CSuppliers SuppliersParams
		{
			get { return this.moSuppliers; }
		}

		/// <summary>
		/// Gets Data Points block if one is present; otherwise NULL is returned.
		/// </summary>
		public CDataPoints DataPoints
		{
			get { return this.moDataPoints; }
		}

		/// <summary>
		/// Gets Key Events Block if one is present; otherwise NULL is returned.
		/// </summary>
		public CKeyEventsBlock KeyEvents
		{
			get { return this.moKeyEvents; }
		}

		/// <summary>
		/// Gets Link Params block if one is present; otherwise NULL is returned.
		/// </summary>
		public CLinkParams LinkParams
		{
			get { return this.moLinkParams; }
		}

		/// <summary>
		/// Gets Jalvinor Block if one is present; otherwise NULL is returned.
		/// </summary>
		public CJalvinorBlock JalvinorBlock
		{
			get { return this.moJalvinorBlock; }
		}
		
		/// <summary>
		/// Gets Jalvinor2 Block if one is present; otherwise NULL is returned.
		/// </summary>
		public CJalvinor2Block Jalvinor2Block
		{
			get { return this.moJalvinor2Block; }
		}

		/// <summary>
		/// Gets Jalvinor3 Block if one is present; otherwise NULL is returned.
		/// </summary>
		public CJalvinor3Block Jalvinor3Block
		{
			get { return this.moJalvinor3Block; }
		}

		/// <summary>
		/// Get the file version of this instance
		/// </summary>
		public int FileVersion
		{
			get { return this.msnFileVersion; }
			set { msnFileVersion = value; }
		}

		/// <summary>
		/// Gets CheckSum block
		/// </summary>
		public CCheckSum CheckSum
		{
			get { return this.moCheckSum; }
		}

		/// <summary>
		/// This method called internally whenever IsDirty flag is set. The map block will contain block information object (CMapBlockInfo) for each block present.
		/// This methods check each block that is present add them to the Map Block Info Collection. This class also handles the RawData so this methods then
		/// assigns the block size properties of this class to the CMapBlockInfo(s) and sets the MapBlock raw data so all the block revisions are saved. This
		/// method also handles block remove; if a block is removed then this method handles the map block removing the block information object (CMapBlockInfo) 
		/// to the map block and so forth.
		/// </summary>
		private void RebuildMapBlock()
		{
			// MapBlock's getter calls RebuildMapBlock whenever IsDirty is set, and this method
			// reads MapBlock many times. Without this guard the getter would re-enter the rebuild.
			// The flag is cleared in the finally block so a thrown exception cannot leave rebuilds
			// switched off.
			if (this.mbInRebuildMapBlock) return;
			this.mbInRebuildMapBlock = true;
			try
			{
				CMapBlockInfo oMapBlockInfo;

				// The three required blocks (general, suppliers, fixed) always get a map entry,
				// created if absent. Their revision and size are refreshed from the block on every
				// rebuild.
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.GenParams.ToString());

				//General Parameters Block
				//specified by the revision property of the General Param Block
				if (oMapBlockInfo == null)
				{
					oMapBlockInfo = new CMapBlockInfo(this.GenParams.Revision, BlockIDs.GenParams.ToString());
					this.MapBlock.BlockInfos.Add(oMapBlockInfo);
				}
				oMapBlockInfo.Revision = this.GenParams.Revision;
				oMapBlockInfo.BlockSize = this.GenParams.BlockSize;

				//
				//Suppliers Parameters Block
				//specified by revision property of the suppliers params block
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.SupParams.ToString());
				if (oMapBlockInfo == null)
				{
					oMapBlockInfo = new CMapBlockInfo(this.SuppliersParams.Revision, BlockIDs.SupParams.ToString());
					this.MapBlock.BlockInfos.Add(oMapBlockInfo);
				}
				oMapBlockInfo.Revision = this.SuppliersParams.Revision;
				oMapBlockInfo.BlockSize = this.SuppliersParams.BlockSize;

				//Fixed Parameters Block
				//specified by the revision of the Fixed Parameters Block.
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.FxdParams.ToString());
				if (oMapBlockInfo == null)
				{
					oMapBlockInfo = new CMapBlockInfo(this.FixedParams.Revision, BlockIDs.FxdParams.ToString());
					this.MapBlock.BlockInfos.Add(oMapBlockInfo);
				}
				oMapBlockInfo.Revision = this.FixedParams.Revision;
				oMapBlockInfo.BlockSize = this.FixedParams.BlockSize;

				//
				//Data Points Block
				//check to see if the block is present; if it is not, we want to delete it from the map block (if info is present)
				//if the block is present check to see if the info block is present to the map block
				//if the info block is not present create a new one and add it; if the info block information is present then set the 
				//revision and block size.
				//set the revision specified by the map block version
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.DataPts.ToString());
				// Optional blocks follow one rule. A present block gets its entry added or
				// refreshed. An absent block has any stale entry removed, so SaveToFile never
				// meets an entry without a block.
				if (this.DataPoints != null)
				{
					if (oMapBlockInfo == null)
					{
						oMapBlockInfo = new CMapBlockInfo(this.DataPoints.Revision, BlockIDs.DataPts.ToString());
						this.MapBlock.BlockInfos.Add(oMapBlockInfo);
					}
					oMapBlockInfo.Revision = this.DataPoints.Revision;
					oMapBlockInfo.BlockSize = this.DataPoints.BlockSize;
				}
				else if (oMapBlockInfo != null)
				{
					//remove the optional block info because there is no block present
					this.MapBlock.BlockInfos.Remove(oMapBlockInfo);
				}

				//
				//Key Events Block
				//check to see if the block is present; if it is not, we want to delete it from the map block (if info is present)
				//if the block is present check to see if the info block is present to the map block
				//if the info block is not present create a new one and add it; if the info block information is present then set the 
				//revision and block size.
				//set the revision specified by the map block version
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.KeyEvents.ToString());
				if (this.KeyEvents != null)
				{
					if (oMapBlockInfo == null)
					{
						oMapBlockInfo = new CMapBlockInfo(this.KeyEvents.Revision, BlockIDs.KeyEvents.ToString());
						this.MapBlock.BlockInfos.Add(oMapBlockInfo);
					}
					oMapBlockInfo.Revision = this.KeyEvents.Revision;
					oMapBlockInfo.BlockSize = this.KeyEvents.BlockSize;
				}
				else if (oMapBlockInfo != null)
				{
					//remove the optional block info because there is no block present
					this.MapBlock.BlockInfos.Remove(oMapBlockInfo);
				}

				//
				//Link Parameters Block
				//check to see if the block is present; if it is not, we want to delete it from the map block (if info is present)
				//if the block is present check to see if the info block is present to the map block
				//if the info block is not present create a new one and add it; if the info block information is present then set the 
				//revision and block size.
				//set the revision specified by the map block version
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.LnkParams.ToString());
				if (this.LinkParams != null)
				{
					if (oMapBlockInfo == null)
					{
						oMapBlockInfo = new CMapBlockInfo(this.LinkParams.Revision, BlockIDs.LnkParams.ToString());
						this.MapBlock.BlockInfos.Add(oMapBlockInfo);
					}
					oMapBlockInfo.Revision = this.LinkParams.Revision;
					oMapBlockInfo.BlockSize = this.LinkParams.BlockSize;
				}
				else if (oMapBlockInfo != null)
				{
					//remove the optional block info because there is no block present
					this.MapBlock.BlockInfos.Remove(oMapBlockInfo);
				}

				//
				//Jalvinor Block
				//check to see if the block is present; if it is not, we want to delete it from the map block (if info is present)
				//if the block is present check to see if the info block is present to the map block
				//if the info block is not present create a new one and add it; if the info block information is present then set the 
				//revision and block size.
				//set the revision specified by the map block version
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.Jalvinor.ToString());
				if (this.JalvinorBlock != null)
				{
					if (oMapBlockInfo == null)
					{
						oMapBlockInfo = new CMapBlockInfo(this.JalvinorBlock.Revision, BlockIDs.Jalvinor.ToString());
						this.MapBlock.BlockInfos.Add(oMapBlockInfo);
					}
					oMapBlockInfo.Revision = this.JalvinorBlock.Revision;
					oMapBlockInfo.BlockSize = this.JalvinorBlock.BlockSize;
				}
				else if (oMapBlockInfo != null)
				{
					//remove the optional block info because there is no block present
					this.MapBlock.BlockInfos.Remove(oMapBlockInfo);
				}
				
				//
				//Jalvinor2 Block
				//check to see if the block is present; if it is not, we want to delete it from the map block (if info is present)
				//if the block is present check to see if the info block is present to the map block
				//if the info block is not present create a new one and add it; if the info block information is present then set the 
				//revision and block size.
				//set the revision specified by the map block version
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.Jalvinor2.ToString());
				if (this.Jalvinor2Block != null)
				{
					if (oMapBlockInfo == null)
					{
						oMapBlockInfo = new CMapBlockInfo(this.Jalvinor2Block.Revision, BlockIDs.Jalvinor2.ToString());
						this.MapBlock.BlockInfos.Add(oMapBlockInfo);
					}
					oMapBlockInfo.Revision = this.Jalvinor2Block.Revision;
					oMapBlockInfo.BlockSize = this.Jalvinor2Block.BlockSize;
				}
				else if (oMapBlockInfo != null)
				{
					//remove the optional block info because there is no block present
					this.MapBlock.BlockInfos.Remove(oMapBlockInfo);
				}

				//
				//Jalvinor3 Block
				//check to see if the block is present; if it is not, we want to delete it from the map block (if info is present)
				//if the block is present check to see if the info block is present to the map block
				//if the info block is not present create a new one and add it; if the info block information is present then set the 
				//revision and block size.
				//set the revision specified by the map block version
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.Jalvinor3.ToString());
				if (this.Jalvinor3Block != null)
				{
					if (oMapBlockInfo == null)
					{
						oMapBlockInfo = new CMapBlockInfo(this.Jalvinor3Block.Revision, BlockIDs.Jalvinor3.ToString());
						this.MapBlock.BlockInfos.Add(oMapBlockInfo);
					}
					oMapBlockInfo.Revision = this.Jalvinor3Block.Revision;
					oMapBlockInfo.BlockSize = this.Jalvinor3Block.BlockSize;
				}
				else if (oMapBlockInfo != null)
				{
					//remove the optional block info because there is no block present
					this.MapBlock.BlockInfos.Remove(oMapBlockInfo);
				}

				//
				//CheckSum Block
				//check to see block is present; if it is not then add one with default values.
				//check to see if block information is present in map block
				//if block information is not present then add one with the check sum revision
				//set the revision of the map block info to be the revision of this block and also assign its size
				if (this.CheckSum == null)
				{
					this.moCheckSum = new CCheckSum();
					this.moCheckSum.Dirty += new EventHandler(Block_Dirty);
					this.moCheckSum.Changed += new EventHandler(Block_Changed);
				}
				oMapBlockInfo = this.MapBlock.BlockInfos.GetByBlockID(BlockIDs.Cksum.ToString());
				if (oMapBlockInfo == null)
				{
					oMapBlockInfo = new CMapBlockInfo(this.CheckSum.Revision, BlockIDs.Cksum.ToString());
					this.MapBlock.BlockInfos.Add(oMapBlockInfo);
				}
				oMapBlockInfo.Revision = this.CheckSum.Revision;
				oMapBlockInfo.BlockSize = this.CheckSum.BlockSize;
			}
			finally
			{
				this.mbInRebuildMapBlock = false;
			}
		}

		/// <summary>
		/// Returns true if the offset fields need to be adjusted for files
		/// written by older versions of the software.
		/// </summary>
		/// <returns>true/false</returns>
		private bool OffsetAdjustmentNeeded()
		{
			// Adjustment only applies when there is a user offset to subtract and a Jalvinor2
			// block to say which software last wrote the file.
			if(this.GenParams.UserOffset == 0 ||
				this.Jalvinor2Block == null)
			{
				return false;
			}

			string rev = this.SuppliersParams.SoftwareRev;

			// An empty revision string means no software version is known, so positions are left
			// as stored.
			if(rev != String.Empty)
			{
				try
				{
					// A revision that Version cannot parse throws and is caught below, which means
					// no adjustment. "2.3" parses but has Build -1, so it never matches 2.3.18 in
					// case 0.
					Version softwareVersion = new Version(rev);

					switch(this.Jalvinor2Block.LastChangedBy)
					{
						// For writer 0 only exactly 2.3.18 needs shifting. Any other version
						// returns false.
						case 0:
							if (softwareVersion.Major == 2 && 
								softwareVersion.Minor == 3 &&
								softwareVersion.Build == 18)
							{
								return true;
							}
							else
								return false;
						// For writer 2, versions up to 2.3.18 fall through to true. For example
						// 2.3.18 and 2.2.40 are adjusted, while 2.4.0 and 3.0.0 are not.
						case 2:
							if (softwareVersion.Major > 2)
							{
								return false;
							}
							if (softwareVersion.Major == 2 && softwareVersion.Minor > 3)
							{
								return false;
							}
							if (softwareVersion.Minor == 3 && softwareVersion.Build > 18)
							{
								return false;
							}
							break;
						// For writer 3, versions up to 1.0.x are adjusted.
						case 3:
							if (softwareVersion.Major > 1)
							{
								return false;
							}
							if (softwareVersion.Major == 1 && softwareVersion.Minor > 0)
							{
								return false;
							}
							break;
						// For writers 5 and 6, only 0.0.x versions up to build 16 (writer 5) or
						// build 7 (writer 6) are adjusted.
						case 5:
							if (softwareVersion.Major > 0 ||
								(softwareVersion.Major == 0 && softwareVersion.Minor > 0) ||
								(softwareVersion.Minor == 0 && softwareVersion.Build > 16))
							{
								return false;
							}
							break;
						case 6:
							if (softwareVersion.Major > 0 ||
								(softwareVersion.Major == 0 && softwareVersion.Minor > 0) ||
								(softwareVersion.Minor == 0 && softwareVersion.Build > 7))
							{
								return false;
							}
							break;
						// Unknown writer codes are never adjusted.
						default:
							return false;
					}
					return true;
				}
				catch(Exception)
				{
					return false;
				}
			}
			else
				return false;
		}

		public void AddDataPointsBlock()
		{
			// Unlike the Jalvinor blocks, adding a block that already exists throws here rather
			// than replacing it.
			if (this.moDataPoints == null)
			{
				this.moDataPoints = new CDataPoints();
				this.moDataPoints.Dirty += new EventHandler(Block_Dirty);
				this.moDataPoints.Changed += new EventHandler(Block_Changed);
				this.IsDirty = true;
			}
			else
			{
				throw new ApplicationException("Data Points Block already exists.");
			}
		}
		public void DeleteDataPointsBlock()
		{
			// Setting IsDirty makes the next MapBlock access drop this block's map entry.
			if (this.moDataPoints != null)
			{
				this.moDataPoints = null;
				this.IsDirty = true;
			}
		}
		public void AddKeyEventsBlock()
		{
			if (this.moKeyEvents == null)
			{
				this.moKeyEvents = new CKeyEventsBlock();
				this.moKeyEvents.Dirty += new EventHandler(Block_Dirty);
				this.moKeyEvents.Changed += new EventHandler(Block_Changed);
				this.IsDirty = true;
			}
			else
			{
				throw new ApplicationException("Key Events Block already exists.");
			}
		}
		public void DeleteKeyEventsBlock()
		{
			if (this.moKeyEvents != null)
			{
				this.moKeyEvents = null;
				this.IsDirty = true;
			}
		}

		public void AddLinkParamsBlock()
		{
			if (this.moLinkParams == null)
			{
				this.moLinkParams = new CLinkParams();
				this.moLinkParams.Dirty += new EventHandler(Block_Dirty);
				this.moLinkParams.Changed += new EventHandler(Block_Changed);
				this.IsDirty = true;
			}
			else
			{
				throw new ApplicationException("Link Params Block already exists.");
			}
		}
		public void DeleteLinkParamsBlock()
		{
			if (this.moLinkParams != null)
			{
				this.moLinkParams = null;
				this.IsDirty = true;
			}
		}
		/// <summary>
		/// Replaces any existing Jalvinor block without warning. The event count sizes the new
		/// block.
		/// </summary>
		public void AddJalvinorBlock(short snEventCount)
		{
			this.moJalvinorBlock = new CJalvinorBlock(snEventCount);
			this.moJalvinorBlock.Dirty += new EventHandler(Block_Dirty);
			this.moJalvinorBlock.Changed += new EventHandler(Block_Changed);
			this.IsDirty = true;
		}
		public void DeleteJalvinorBlock()
		{
			if (this.moJalvinorBlock != null)
			{
				this.moJalvinorBlock = null;
				this.IsDirty = true;
			}
		}
		/// <summary>
		/// Replaces any existing Jalvinor2 block. Its handlers are wired so edits mark the wrapper
		/// dirty.
		/// </summary>
		public void AddJalvinor2Block()
		{
			this.moJalvinor2Block = new CJalvinor2Block();
			this.moJalvinor2Block.Dirty += new EventHandler(Block_Dirty);
			this.moJalvinor2Block.Changed += new EventHandler(Block_Changed);
			this.IsDirty = true;
		}
		public void DeleteJalvinor2Block()
		{
			if (this.moJalvinor2Block != null)
			{
				this.moJalvinor2Block = null;
				this.IsDirty = true;
			}
		}
        public void AddProprietaryBlock(CProprietaryBlock oBlock)
        {
            // The map entry is added directly because RebuildMapBlock only manages the named
            // blocks. A proprietary block added without its entry would never be written.
            this.MapBlock.BlockInfos.Add(oBlock.BlockInformation);
            this.ProprietaryBlocks.Add(oBlock);
        }
		public void AddJalvinor3Block()
		{
			this.moJalvinor3Block = new CJalvinor3Block();
			this.moJalvinor3Block.Dirty += new EventHandler(Block_Dirty);
			this.moJalvinor3Block.Changed += new EventHandler(Block_Changed);
			this.IsDirty = true;
		}
		public void DeleteJalvinor3Block()
		{
			if(moJalvinor3Block != null)
			{
				moJalvinor3Block = null;
				this.IsDirty = true;
			}
		}
		/// <summary>Loads all the blocks from a file</summary>
		public void LoadFromFile(System.IO.Stream oStream)
		{
			//load the entire file into memory then calculate the checksum from the file
			ArrayList aWarnings = new ArrayList();
			BinaryReader oReader = new BinaryReader(oStream);
            // 6 is the map block prefix of a 2-byte version plus a 4-byte size. A "MAP" header
            // with its null terminator adds 4, giving 10.
            int offset = 6;
            byte[] data = new byte[4];
            int nRead = oStream.Read(data, 0, 4);
            if (nRead < 4)
            {
                oStream.Close();
                throw new ApplicationException("Corrupted File - Invalid file size.");
            }
            string header = ByteArrayUtil.ByteArrayToString(data);
            // Files without the text header start directly with the version, so the stream is
            // rewound to byte 0.
            if (header.ToUpper() == "MAP")
            {
                offset += header.Length + 1;
            }
            else
            {
                header = "";
                oStream.Seek(0, SeekOrigin.Begin);
            }
			
			ushort usnFileVersion = oReader.ReadUInt16();
			uint unBytes = oReader.ReadUInt32();
			// The declared map size must cover at least the prefix and fit in the stream.
			// Otherwise the byte count below would be negative or past the end.
			if (unBytes < (uint)offset || (long)unBytes > oStream.Length)
			{
				oStream.Close();
				throw new ApplicationException("Corrupted File - Invalid map block size.");
			}
			this.FileVersion = usnFileVersion;

			//read in the entire map block :-) one time call!
            byte[] mapData = oReader.ReadBytes((int)unBytes - offset);

			//rebuild the raw map block data
			byte[] rawData = new byte[unBytes];
			int index = 0;
            if (header.Length > 0)
            {
                ByteArrayUtil.StringToByteArray(header, rawData, 0, true);
                index += (header.Length + 1);
            }
			ByteArrayUtil.NumToByteArrayLSB(usnFileVersion, rawData, index);			
			ByteArrayUtil.NumToByteArrayLSB(unBytes, rawData, index + 2);
            // The remaining map bytes start right after the prefix. For example, with the header
            // they go at index 10.
            Array.Copy(mapData, 0, rawData, offset, mapData.Length);

            this.moMapBlock.Revision = usnFileVersion;
            this.moMapBlock.RawData = rawData;
            mapData = null;
			//begin crc calculation and initialize
			ushort nCheckSum = 0xFFFF;
			//crc map block
			nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moMapBlock.RawData);

			// Blocks are read in the order the map lists them. A zero-size entry reads nothing,
			// which keeps the stream in step.
			foreach (CMapBlockInfo oBlockInfo in this.moMapBlock.BlockInfos)
			{
				if (oBlockInfo.BlockSize > 0)
				{
					//now read in all blocks using the block information obtained from the map block
                    mapData = oReader.ReadBytes((int)Math.Min((long)oBlockInfo.BlockSize, Math.Max(0L, oStream.Length - oStream.Position)));
					if (oBlockInfo.BlockID == BlockIDs.GenParams.ToString())
					{
						//general parameters block
						try { this.moGenParams = new CGenParams(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moGenParams = new CGenParams(oBlockInfo.Revision);
							this.moGenParams.ThrowParseError = false;
							this.moGenParams.RawData = mapData;
						}
						this.moGenParams.Dirty += new EventHandler(Block_Dirty);
						this.moGenParams.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.FxdParams.ToString())
					{
						//Fixed Parameters Block
						try { this.moFixedParams = new CFixedParams(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moFixedParams = new CFixedParams(oBlockInfo.Revision);
							this.moFixedParams.ThrowParseError = false;
							this.moFixedParams.RawData = mapData;
						}
						this.moFixedParams.Dirty += new EventHandler(Block_Dirty);
						this.moFixedParams.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.DataPts.ToString()) 
					{
						//Data Points Block
						try { this.moDataPoints = new CDataPoints(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moDataPoints = new CDataPoints(oBlockInfo.Revision);
							this.moDataPoints.ThrowParseError = false;
							this.moDataPoints.RawData = mapData;
						}
						this.moDataPoints.Dirty += new EventHandler(Block_Dirty);
						this.moDataPoints.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.KeyEvents.ToString())
					{
						//Key Event Blocks
						try { this.moKeyEvents = new CKeyEventsBlock(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moKeyEvents = new CKeyEventsBlock(oBlockInfo.Revision);
							this.moKeyEvents.ThrowParseError = false;
							this.moKeyEvents.RawData = mapData;
						}
						this.moKeyEvents.Dirty += new EventHandler(Block_Dirty);
						this.moKeyEvents.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.SupParams.ToString())
					{
						//Supplier Parameters Block
						try { this.moSuppliers = new CSuppliers(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moSuppliers = new CSuppliers(oBlockInfo.Revision);
							this.moSuppliers.ThrowParseError = false;
							this.moSuppliers.RawData = mapData;
						}
						this.moSuppliers.Dirty += new EventHandler(Block_Dirty);
						this.moSuppliers.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.LnkParams.ToString())
					{
						//Link Data Params Block
						try { this.moLinkParams = new CLinkParams(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moLinkParams = new CLinkParams(oBlockInfo.Revision);
							this.moLinkParams.ThrowParseError = false;
							this.moLinkParams.RawData = mapData;
						}
						this.moLinkParams.Dirty += new EventHandler(Block_Dirty);
						this.moLinkParams.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.Cksum.ToString())
					{
						//Check Sum Block
						try { this.moCheckSum = new CCheckSum(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moCheckSum = new CCheckSum(oBlockInfo.Revision);
							this.moCheckSum.ThrowParseError = false;
							this.moCheckSum.RawData = mapData;
						}
						this.moCheckSum.Dirty += new EventHandler(Block_Dirty);
						this.moCheckSum.Changed += new EventHandler(Block_Changed);
						//don't perform a crc update on the check sum block :-)
					}
					else if (oBlockInfo.BlockID == BlockIDs.Jalvinor.ToString())
					{
						//Jalvinor Proprietary Block
						try
						{
                            // The Jalvinor block is sized by the key event count. It only sees the
                            // real count when the key events entry comes earlier in the map;
                            // otherwise 0 is used.
                            if (this.moKeyEvents == null) this.moJalvinorBlock = new CJalvinorBlock((short)0, oBlockInfo.Revision, mapData);
                            else this.moJalvinorBlock = new CJalvinorBlock((short)this.moKeyEvents.KeyEvents.Count, oBlockInfo.Revision, mapData);
						}
						catch(Exception e)
						{
							aWarnings.Add(e);
                            if (this.moKeyEvents == null) this.moJalvinorBlock = new CJalvinorBlock((short)0, oBlockInfo.Revision);
                            else this.moJalvinorBlock = new CJalvinorBlock((short)this.moKeyEvents.KeyEvents.Count, oBlockInfo.Revision);
							this.moJalvinorBlock.ThrowParseError = false;
							this.moJalvinorBlock.RawData = mapData;
						}
						this.moJalvinorBlock.Dirty += new EventHandler(Block_Dirty);
						this.moJalvinorBlock.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.Jalvinor2.ToString())
					{
						try { this.moJalvinor2Block = new CJalvinor2Block(oBlockInfo.Revision, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moJalvinor2Block = new CJalvinor2Block(oBlockInfo.Revision);
							this.moJalvinor2Block.ThrowParseError = false;
							this.moJalvinor2Block.RawData = mapData;
						}
						this.moJalvinor2Block.Dirty += new EventHandler(Block_Dirty);
						this.moJalvinor2Block.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else if (oBlockInfo.BlockID == BlockIDs.Jalvinor3.ToString())
					{
						try{ this.moJalvinor3Block = new CJalvinor3Block(oBlockInfo.Revision, mapData);}
						catch(Exception e)
						{
							aWarnings.Add(e);
							this.moJalvinor3Block = new CJalvinor3Block(oBlockInfo.Revision);
							this.moJalvinor3Block.ThrowParseError = false;
							this.moJalvinor3Block.RawData = mapData;
						}
						this.moJalvinor3Block.Dirty += new EventHandler(Block_Dirty);
						this.moJalvinor3Block.Changed += new EventHandler(Block_Changed);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
					else
					{
						CProprietaryBlock oProprietaryBlock;
						// Unrecognised IDs are kept as proprietary blocks, linked to their map
						// entry so the save can find them by ID.
						try { oProprietaryBlock = new CProprietaryBlock(oBlockInfo.Revision, oBlockInfo.BlockID, mapData); }
						catch(Exception e)
						{
							aWarnings.Add(e);
							oProprietaryBlock = new CProprietaryBlock(oBlockInfo.Revision);
							oProprietaryBlock.ThrowParseError = false;
							oProprietaryBlock.RawData = mapData;
						}
						oProprietaryBlock.BlockInformation = oBlockInfo;
						this.moProprietaryBlocks.Add(oProprietaryBlock);
						nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, mapData);
					}
				}
			}

			//need to check here for extra bytes at end of file
			long extraBytes = oStream.Length - oStream.Position;

			oReader.Close();	//will close the base stream too
			oStream.Close();

			//there should be a checksum block now we can test it!

			if(this.OffsetAdjustmentNeeded())
			{
				// The shift is the front panel offset plus the user offset. For example, 100 + 50
				// moves a cursor at 1000 to 850.
				int nOffset = this.FixedParams.FrontPanelOffset + this.GenParams.UserOffset;
				if (this.JalvinorBlock != null)
				{
					this.JalvinorBlock.ACursorLoc -= nOffset;
					this.JalvinorBlock.BCursorLoc -= nOffset;
				}
				if (this.Jalvinor2Block != null)
				{
					this.Jalvinor2Block.Cursors[0].Location -= nOffset;
					this.Jalvinor2Block.Cursors[1].Location -= nOffset;
					for (int i = 0; i < this.Jalvinor2Block.Events.Count; i++)
					{
						CJalvinor2Event oEvent = this.Jalvinor2Block.Events[i];
						oEvent.PropagationTime -= nOffset;
						// End times and marker locations of 0 or less are left alone, so unset
						// positions are not pushed negative.
						if (oEvent.EndTime > 0) oEvent.EndTime -= nOffset;
						for (int j = oEvent.MarkerLocation.GetLowerBound(0);
							j <= oEvent.MarkerLocation.GetUpperBound(0); j++)
						{
							if (oEvent.MarkerLocation[j] > 0)
								oEvent.MarkerLocation[j] -= nOffset;
						}
					}
				}
				if (this.KeyEvents != null)
				{
					for (int i = 0; i < this.KeyEvents.KeyEvents.Count; i++)
					{
						CKeyEvent oEvent = this.KeyEvents.KeyEvents[i];
						oEvent.PropagationTime -= nOffset;
						// Older key event revisions may not carry marker locations, so they are
						// only shifted where supported.
						if (oEvent.IsSupported("MarkerLocation"))
						{
							for (int j = oEvent.MarkerLocation.GetLowerBound(0);
								j <= oEvent.MarkerLocation.GetUpperBound(0); j++)
							{
								if (oEvent.MarkerLocation[j] > 0)
									oEvent.MarkerLocation[j] -= nOffset;
							}
						}
					}
				}
            }
            // This runs after the shift, so the adjustment does not count as a user edit.
            this.IsDirty = false;

			//Add Warning for extra bytes at end of file
			if (extraBytes != 0) aWarnings.Add(new ExtraBytesException(extraBytes.ToString() + " extra bytes at end of file."));
			// A missing checksum block, or one whose value differs from the CRC computed over the
			// read bytes, is reported as a warning, not an error.
			if (this.moCheckSum == null) aWarnings.Add(new ApplicationException("Check Sum block is missing."));
			else if (this.moCheckSum.CheckSumValue != nCheckSum)
				aWarnings.Add(new ApplicationException("CRC values do not match. Calculated: " +
					nCheckSum.ToString() + " From File: " + this.moCheckSum.CheckSumValue.ToString() + "."));
			if (this.moDataPoints == null && this.moKeyEvents == null) aWarnings.Add(new ApplicationException("Neither Data Points block nor Key Events block was found."));
			//Throw exception
			if (aWarnings.Count>0)
			{
				System.Text.StringBuilder oBuilder = new System.Text.StringBuilder();
				if (aWarnings.Count==1)
				{
					oBuilder.Append("Warning:\n");
				}
				else
				{
					oBuilder.Append("Warnings:\n");
				}
				foreach (Exception e in aWarnings)
				{
					oBuilder.Append(e.Message + "\n");
				}
				throw new FileWarningsException(oBuilder.ToString());
			}
		}

    	/// <summary>Saves all the blocks to a Stream. Will set the file version.</summary>
        /// <param name="oStream">Stream object to save the .sor. Must handle writing.</param>
		/// <param name="usnFileVersion">File version to save with.</param>
        public void SaveToFile(Stream oStream, ushort usnFileVersion)
        {
            this.FileVersion = usnFileVersion;
            this.SaveToFile(oStream);
        }

		/// <summary>Saves all the blocks to a Stream. Will NOT set the file version.</summary>
        /// <param name="oStream">Stream object to save the .sor. Must handle writing.</param>
        public void SaveToFile(Stream oStream)
		{
			//check if checksum block has been saved; if it does not exist,
			//	the rest of the blocks cannot be saved.
			bool bCheckSumSaved = false;

			//update the file version info (this is used for updating the suppliers block)
			this.SuppliersParams.SoftwareRev = this.msSoftwareRev;

			//
			//spec revisions are set here
			//
			if (this.FileVersion == 200)
			{
				this.MapBlock.Revision = 200;
				this.GenParams.Revision = 200;
				this.FixedParams.Revision = 200;
				this.SuppliersParams.Revision = 200;
				this.CheckSum.Revision = 200;
				if (this.DataPoints != null) this.DataPoints.Revision = 200;
				if (this.KeyEvents != null) this.KeyEvents.Revision = 200;
                if (this.JalvinorBlock != null) this.JalvinorBlock.Revision = 200;
				if (this.Jalvinor2Block != null) this.Jalvinor2Block.Revision = 202;
				if (this.Jalvinor3Block != null) this.Jalvinor3Block.Revision = 202;
				if (this.LinkParams != null) this.LinkParams.Revision = 200;
			}
			else
			{
				this.MapBlock.Revision = 100;
				this.GenParams.Revision = 110;
				this.FixedParams.Revision = 110;
				this.SuppliersParams.Revision = 100;
				this.CheckSum.Revision = 100;
				if (this.DataPoints != null) this.DataPoints.Revision = 100;
				if (this.KeyEvents != null) this.KeyEvents.Revision = 110;
				if (this.JalvinorBlock != null) this.JalvinorBlock.Revision = 100;
				if (this.Jalvinor2Block != null) this.Jalvinor2Block.Revision = 202;
				// Outside version 200, the Jalvinor3 block is written at its own latest revision
				// rather than a fixed number.
				if (this.Jalvinor3Block != null) this.Jalvinor3Block.Revision = this.Jalvinor3Block.LatestRevision;
				if (this.LinkParams != null) this.LinkParams.Revision = 110;
			}
			//the last changed by bits needs to be updated for the Jalvinor2 Block when writting
			//to file so the used can remaintain ownership to current block (as he sees it)
			if(this.Jalvinor2Block != null)
			{
				// This must run before RebuildMapBlock so the map records the block's current
				// state.
				this.Jalvinor2Block.LastChangedBy = this.LastChangedBy;
			}

			//update map block
			this.RebuildMapBlock();

            BinaryWriter oWriter = new BinaryWriter(oStream);

			oWriter.Write(this.moMapBlock.RawData);
            ushort nCheckSum = 0xFFFF;
			nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moMapBlock.RawData);

			// Blocks are written in map order, and the CRC is accumulated in the same order as on
			// load.
			foreach (CMapBlockInfo oBlockInfo in this.moMapBlock.BlockInfos)
			{
                if (oBlockInfo.BlockID == BlockIDs.GenParams.ToString())
                {
                    // Any block after the checksum would fall outside the CRC it stores, so
                    // writing one throws.
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moGenParams == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moGenParams.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moGenParams.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.FxdParams.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moFixedParams == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moFixedParams.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moFixedParams.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.DataPts.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moDataPoints == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moDataPoints.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moDataPoints.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.KeyEvents.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moKeyEvents == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moKeyEvents.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moKeyEvents.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.SupParams.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moSuppliers == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moSuppliers.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moSuppliers.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.LnkParams.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moLinkParams == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moLinkParams.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moLinkParams.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.Jalvinor.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moJalvinorBlock == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moJalvinorBlock.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moJalvinorBlock.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.Jalvinor2.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moJalvinor2Block == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moJalvinor2Block.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moJalvinor2Block.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.Jalvinor3.ToString())
                {
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    if (this.moJalvinor3Block == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(this.moJalvinor3Block.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, this.moJalvinor3Block.RawData);
                }
                else if (oBlockInfo.BlockID == BlockIDs.Cksum.ToString())
                {
                    if (this.moCheckSum == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    // The CRC is stored just before the checksum block is written, and that block
                    // is not added to the CRC.
                    this.moCheckSum.CheckSumValue = nCheckSum;
                    oWriter.Write(this.moCheckSum.RawData);
                    bCheckSumSaved = true;
                }
                else
                {
                    //should be a proprietary block at this point otherwise it is corrupt or needs to be added!!
                    if (bCheckSumSaved)
                    {
                        throw new ApplicationException("CheckSum must be the last block written.");
                    }
                    // Any other ID must match a proprietary block. A map entry with no block
                    // throws, and the output is left partly written.
                    CBlock oBlock = this.moProprietaryBlocks.GetByBlockID(oBlockInfo.BlockID);
                    if (oBlock == null)
                    {
                        throw new ApplicationException("'" + oBlockInfo.BlockID + "' block is null but MapBlock info exists.");
                    }
                    oWriter.Write(oBlock.RawData);
                    nCheckSum = ByteArrayUtil.CRCUpdate(nCheckSum, oBlock.RawData);
                }

			}
            oWriter.Close();
            oStream.Close();
            // Cleared only after a full write. A throw above leaves the wrapper dirty.
            this.IsDirty = false;
		}

		///<summary>Event Handler for ANY block changes</summary>
		private void Block_Dirty(object sender, EventArgs e)
		{
			//bubbles block events up to this class
			IsDirtyObject oObject = (IsDirtyObject)sender;
			// Only a child that is still dirty sets this flag. A child becoming clean does not
			// clear it.
			if (oObject.IsDirty) this.IsDirty = true;
		}
		private void BlockCollection_Dirty(object sender, EventArgs e)
		{
			IsDirtyObjectCollectionBase oCollection = (IsDirtyObjectCollectionBase)sender;
			// The proprietary collection reports dirtiness through its own base type, so it has
			// its own handler.
			if (oCollection.IsDirty) this.IsDirty = true;
		}
        private void Block_Changed(object sender, EventArgs e)
        {
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Reads a null-terminated string and moves nIndex past the terminator. For example, "ab"
        /// followed by a 0 byte gives length 2 and nIndex moves 3.
        /// </summary>
        internal static string ParseSORString(byte[] RawData, ref int nIndex)
        {
            int nLen = ParseSORStringLength(RawData, ref nIndex);
            string sData = System.Text.Encoding.UTF8.GetString(RawData, nIndex, nLen);
            nIndex += (nLen + 1);
            //a single space stands for an empty string
            if (sData == " ")
                return string.Empty;
            else
                return sData;
        }

        internal static int ParseSORStringLength(byte[] RawData, ref int nIndex)
        {
            int nLen = 0;
            // With no zero byte, the length runs to the end of the array, and nIndex then ends one
            // past it.
            for (int i = nIndex; i < RawData.Length; i++)
            {
                if (RawData[i] == 0)
                    break;
                nLen++;
            }
            return nLen;
        }

        /// <summary>
        /// Only the text bytes are written. The terminator is the untouched byte after them, which
        /// is counted in the index advance.
        /// </summary>
        internal static void BuildSORString(string sData, byte[] RawData, ref int nIndex)
        {
            //an empty string is written as a single space
            if (sData.Length == 0)
                sData = " ";
            System.Text.Encoding.UTF8.GetBytes(sData, 0, sData.Length, RawData, nIndex);
            nIndex += SORStringLength(sData);
        }

        /// <summary>
        /// The text byte count plus one terminator byte. An empty string counts as one space, so it
        /// takes 2 bytes.
        /// </summary>
        internal static int SORStringLength(string sData)
        {
            //an empty string is written as a single space
            if (sData.Length == 0)
                sData = " ";
            return System.Text.Encoding.UTF8.GetByteCount(sData) + 1;
        }
	}
}
