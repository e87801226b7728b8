/*
 * Holds the checksum block: an optional block identifier followed by one 16-bit value, written
 * least significant byte first. The value is only stored and serialized here, not computed.
 * RebuildRawData and ParseRawData share this two-field layout and accept only revisions 100 and
 * 200.
 */
using System;
using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// This represents the data on a Checksum block.
	/// </summary>
	public class CCheckSum : CBlock
	{
		#region Constructors

		/// <summary>
		/// Constructs a new CCheckSum
		/// </summary>
		public CCheckSum() : base()
		{
			// This goes through the overridden setter, so the identifier becomes "Cksum" whenever
			// BlockID is reported as supported.
			Revision = 100;
		}
		
		/// <summary>
		/// Constructs a new CCheckSum with the specified revision
		/// and an empty data set.
		/// </summary>
		/// <param name="Revision"></param>
		public CCheckSum(UInt16 Revision) : this()
		{
			this.Revision = Revision;
		}


		/// <summary>
		/// Constructs a new CCheckSum with the specified revision
		/// and the specified byte array.
		/// </summary>
		/// <param name="Revision"></param>
		/// <param name="RawData"></param>
		public CCheckSum(UInt16 Revision, byte[] RawData) : this(Revision)
		{
			// The chained constructor sets the revision before the raw bytes are assigned, because
			// the revision decides whether an identifier precedes the value.
			this.RawData = RawData;
		}
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets or sets the revision of the block that this object is to parse/store/construct.
		/// </summary>
		public override UInt16 Revision 
		{
			get 
			{
				return base.Revision;
			}
			set 
			{
				base.Revision = value;
				if (IsSupported ("BlockID"))
					BlockID = "Cksum";
			}
		}

		/// <summary>
		/// Gets or sets the checksum value.
		/// </summary>
		public UInt16 CheckSumValue
		{
			get
			{
				return musnCheckSumValue;
			}
			set
			{
				// The block is marked dirty only on a real change, so assigning the same value
				// leaves the flag untouched.
				if (value != musnCheckSumValue)
				{
					musnCheckSumValue = value;
					IsDirty = true;
				}
			}
		}
		private UInt16 musnCheckSumValue;
		#endregion

		#region Block Interface

		/// <summary>
		/// Constructs the byte array from data members
		/// </summary>
		protected override void RebuildRawData()
		{
			// Do revision specific validation.
			if (Revision != 100 && Revision != 200)
				throw new NotSupportedException ("Can't construct Checksum block with Revision = " + Revision + ".");
			
			// Determine Size of data array.
			int nSize = 2;
			// Determine optional field lengths.
			if (IsSupported ("BlockID"))
				nSize += SORUtil.SORStringLength(BlockID);

			// Construct new data array.
			byte [] baData = SetRawDataNoParse(nSize);
				
			// Populate the byte array.
			int i = 0;
			// The size is the 2-byte value plus the identifier and its terminator. With "Cksum"
			// that is 2 + 6 = 8 bytes.
			try 
			{
				if (IsSupported ("BlockID"))
					SORUtil.BuildSORString(BlockID, baData, ref i);
				ByteArrayUtil.NumToByteArrayLSB(musnCheckSumValue, baData, i);
				i += 2;
			}
			catch (IndexOutOfRangeException exc)
			{
				throw new IndexOutOfRangeException (
					"Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().",
					exc);
			}

			// Validate length and throw exception
			if (i != baData.Length) 
			{
				// A mismatch between the counted size and the bytes written is reported rather
				// than left as trailing data.
				throw new ApplicationException ("Not all data was updated in " + GetType() + ".RebuildRawData().");
			}
		}


		/// <summary>
		/// Constructs the member data from the array
		/// </summary>
		protected override void ParseRawData(byte[] RawData)
		{
			// Failures, including an unsupported revision or leftover bytes, are rethrown only
			// when ThrowParseError is set. Otherwise they are dropped.
			try 
			{
				// Do revision specific validation.
				if (Revision != 100 && Revision != 200)
					throw new NotSupportedException ("Can't parse Checksum block with Revision = " + Revision + ".");
			
				// Parse Strings
				int nIndex = 0;
				if (IsSupported ("BlockID"))
					BlockID  = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				// The value is assigned to the field directly, so parsing does not mark the block
				// dirty.
				musnCheckSumValue = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, false);
				nIndex+=2;

				// Check to make sure we read all data.
				if (nIndex != RawData.Length) 
				{
					throw new ApplicationException ("Not all data was read in " + GetType() + ".ParseRawData().");
				}
			}
			catch (Exception exc)
			{
				if (ThrowParseError)
					throw exc;
			}

		}
		#endregion
	}
}
