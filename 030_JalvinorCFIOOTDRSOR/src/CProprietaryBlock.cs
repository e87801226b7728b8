/*
 * Keeps a vendor block as opaque bytes. The constructors store a block identifier and the raw
 * array, and the rebuild and parse steps do nothing, so the bytes stay exactly as assigned. A
 * strongly typed collection holds these blocks and finds one by its identifier.
 */
using System;
using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// This class represents a proprietary block that is within the SOR file.
	/// </summary>
	public class CProprietaryBlock : CBlock
	{
		#region Contructors

		/// <summary>
		/// Constructs a new CProprietaryBlock
		/// </summary>
		public CProprietaryBlock() : base()
		{
		}
		
		/// <summary>
		/// Constructs a new CProprietaryBlock and the specified revision
		/// and an empty data set.
		/// </summary>
		/// <param name="Revision"></param>
		public CProprietaryBlock(UInt16 Revision) : this()
		{
			this.Revision = Revision;
		}


		/// <summary>
		/// Constructs a new CProprietaryBlock with the specified revision
		/// and the specified byte array.
		/// </summary>
		/// <param name="Revision"></param>
		/// <param name="BlockID"></param>
		/// <param name="RawData"></param>
		public CProprietaryBlock(UInt16 Revision, string BlockID, byte[] RawData) : this(Revision)
		{
			// The identifier comes from the caller rather than from a revision setter, since each
			// vendor block carries its own.
			this.BlockID = BlockID;
			this.RawData = RawData;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns the informaion about this proprietary block.
		/// </summary>
		public CMapBlockInfo BlockInformation
		{
			get
			{
				return mBlockInfo;
			}
			set
			{
				mBlockInfo = value;
			}
		}
		/// <summary>
		/// This value is only stored and returned here, and nothing in this class reads it.
		/// </summary>
		private CMapBlockInfo mBlockInfo;


		/// <summary>
		/// Returns whether the the specified property is supported by the
		/// current data format revision.
		/// </summary>
		/// <param name="sPropertyName"></param>
		/// <returns></returns>
		public override bool IsSupported(string sPropertyName)
		{
			// Returns true for every name whatever the revision, so every BlockID check passes for
			// these blocks.
			return(true);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Constructs the data byte array from members
		/// </summary>
		protected override void RebuildRawData()
		{
			// Leave the binary data as is.
		}


		/// <summary>
		/// Constructs the data member values from the byte array
		/// </summary>
		protected override void ParseRawData(byte[] RawData) 
		{
			// Leave the binary data as is.
		}
		#endregion
	}

	/// <summary>
	/// A collection of CProprietaryBlock objects
	/// </summary>
	public class CProprietaryBlocks : IsDirtyObjectCollectionBase
	{
		/// <summary>
		/// Constructs a new collection of CProprietaryBlock objects.
		/// </summary>
		public CProprietaryBlocks()
		{
        	
		}


		/// <summary>
		/// The strongly typed access operator (overrides the generic object base indexer
		/// returns CProprietaryBlock objects by index.
		/// </summary>
		public new CProprietaryBlock this[int index]
		{ 
			// The cast throws InvalidCastException if the list holds anything other than a
			// CProprietaryBlock.
			get { return (CProprietaryBlock)List[index]; } 
		}


		/// <summary>
		/// Strongly typed add method to add a proprietary block to the collection.
		/// </summary>
		/// <param name="oProprietaryBlock"></param>
		/// <returns>Returns the index of the block added.</returns>
		public int Add(CProprietaryBlock oProprietaryBlock)
		{
			return base.Add(oProprietaryBlock);
		}

		/// <summary>
		/// This gets the proprietary block by the BlockID
		/// </summary>
		/// <returns></returns>
		public CProprietaryBlock GetByBlockID(string BlockID)
		{
			// A linear scan with case-sensitive comparison. With duplicate identifiers the first
			// one added is returned, and null means no match.
			foreach (CProprietaryBlock oBlock in this.List)
			{
				if (oBlock.BlockID == BlockID)
					return oBlock;
			}
			return null;
		}

		/// <summary>
		/// Returns type CProprietaryBlock to support strong typing
		/// </summary>
		/// <returns></returns>
		public override System.Type GetElementType()
		{
			return typeof(CProprietaryBlock);
		}
	}
}
