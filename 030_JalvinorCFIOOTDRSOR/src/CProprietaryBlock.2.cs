using System;

namespace Jalvinor.CF.IO.OTDR.SOR
{
    /// <summary>
    /// A block which we cannot parse and create, and which is stored in a SOR file.
    /// </summary>
    public class CProprietaryBlock : CBlock
	{
		CMapBlockInfo		mBlockInfo;

        public CProprietaryBlock()
        {
        }

        public CProprietaryBlock(ushort Revision)
            : this()
        {
            this.Revision = Revision;
        }

        public CProprietaryBlock(ushort Revision, string BlockID, byte[] RawData)
            : this(Revision)
        {
			this.BlockID = BlockID;
            this.RawData = RawData;
		}

		public CMapBlockInfo BlockInformation
		{
			get { return this.mBlockInfo; }
			set { this.mBlockInfo = value; }
		}

        public override bool IsSupported(string sPropertyName)
        {
            return true;
        }

        #region Parse and Rebuild routines (pure virtual)
        protected override void ParseRawData(byte[] RawData)
        {
            //We can't parse this data at all!
        }

        protected override void RebuildRawData()
        {
            //We can't reconstruct this data at all!
       }

        #endregion Parse and Rebuild routines (pure virtual)
    }

	/// <summary>
	/// Collection of CProprietaryBlock objects.
	/// </summary>
	public class CProprietaryBlocks : Jalvinor.CF.IsDirtyObjectCollectionBase
	{
		public CProprietaryBlocks()
		{
		}


		public CProprietaryBlock this[int index] 
		{
			get { return (CProprietaryBlock)this.List[index]; }
		}

		public int Add(CProprietaryBlock oProprietaryBlock)
		{
			return base.Add(oProprietaryBlock);
		}


		/// <summary>
		/// Searches the collection for a Proprietary block with the specified ID, and returns
		/// it if it's found.
		/// </summary>
		/// <param name="BlockID">The ID String of the block to retrieve.</param>
		/// <returns>The found block, or null if it was not found.</returns>
		public CProprietaryBlock GetByBlockID(string BlockID)
		{
			foreach (CProprietaryBlock oPropBlock in this.List)
			{
				if (oPropBlock.BlockID == BlockID)
					return oPropBlock;
			}
			return null;
		}

		/// <summary>
		/// Returns the type of object stored in the collection.
		/// </summary>
		/// <returns>The type of object stored in the collection.</returns>
		public override System.Type GetElementType() 
		{
			return typeof(CProprietaryBlock);
		}
	}
}
