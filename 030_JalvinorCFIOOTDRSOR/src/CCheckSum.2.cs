/*
 * Models the SOR checksum block as an optional BlockID string followed by a 2-byte little-endian
 * value. Only revisions 100 and 200 are accepted, both when parsing and when rebuilding. Both
 * directions check that the byte count matches the layout exactly, so trailing or missing bytes
 * raise an error. Setting Revision renames BlockID to "Cksum" when the revision supports that
 * field.
 */
#pragma warning disable 1591

using System;

using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	public class CCheckSum : CBlock
	{

		#region Internal Data Members

		private ushort musnCheckSumValue;

		#endregion


		#region Constructors

		public CCheckSum()
		{
			Revision = 100;
		}
		public CCheckSum(UInt16 Revision) : this()
		{
			this.Revision = Revision;
		}

		/// <summary>
		/// Revision is assigned before RawData, so any parse triggered by the RawData assignment
		/// checks the caller's revision rather than the default 100.
		/// </summary>
		public CCheckSum(UInt16 Revision, byte[] RawData) : this(Revision)
		{
			this.RawData = RawData;
		}
		#endregion

		#region Public Methods

		public override ushort Revision 
		{
			get
			{
				return base.Revision;
			}
			set
			{
				base.Revision = value;
				if(IsSupported("BlockID"))
					BlockID = "Cksum";
			}
		}

		public ushort CheckSumValue
		{
			get
			{
				return musnCheckSumValue;
			}
			set
			{
				// The block is marked dirty only when the value actually changes, so writing back
				// the same checksum leaves IsDirty untouched.
				if(value != musnCheckSumValue)
				{
					musnCheckSumValue = value;
					IsDirty = true;
				}
			}
		}

		#endregion

		#region Protected Methods

		protected override void ParseRawData(byte[] RawData)
		{
			try
			{

				if(Revision != 100 && Revision != 200)
					throw new NotSupportedException("Can't parse Checksum block with Revision = " + Revision + ".");

				int nIndex = 0;
				if(IsSupported("BlockID"))
					BlockID = SORUtil.ParseSORString(RawData, ref nIndex);

				musnCheckSumValue = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, false);
				nIndex += 2;

				// Any bytes left after the value make the block invalid.
				if(nIndex != RawData.Length)
					throw new ApplicationException("Not all data was read in " + GetType() + ".ParseRawData().");
			}
			catch(Exception ex)
			{
				// Errors are rethrown only when ThrowParseError is set; otherwise the checksum may
				// keep its old value.
				if(ThrowParseError)
					throw ex;
			}
		}

		protected override void RebuildRawData()
		{
			if(Revision != 100 && Revision != 200)
				throw new NotSupportedException("Can't construct Checksum block with Revision = " + Revision + ".");

			// For example, a BlockID of "Cksum" needs 5 UTF-8 bytes plus a terminator, which is 7
			// bytes, so the whole block is 9 bytes.
			int nLength = 2; // CheckSumValue
			if(IsSupported("BlockID"))
				nLength += SORUtil.SORStringLength(BlockID);

			byte[] buffer = SetRawDataNoParse(nLength);

			int nIndex = 0;

			try
			{
				if(IsSupported("BlockID"))
					SORUtil.BuildSORString(BlockID, buffer, ref nIndex);

				ByteArrayUtil.NumToByteArrayLSB(musnCheckSumValue, buffer, nIndex);
				nIndex += 2;
			}
			catch(IndexOutOfRangeException ex)
			{
				throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().", ex);
			}

			// This catches any mismatch between the size computed above and the bytes actually
			// written.
			if(nIndex != buffer.Length)
				throw new ApplicationException("Not all data was updated in " + GetType() + ".RebuildRawData().");
		}
		#endregion
	}
}

#pragma warning restore 1591
