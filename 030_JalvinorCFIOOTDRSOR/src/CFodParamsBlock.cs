/*
 * Gives typed access to one vendor block whose body is ten little-endian numbers: magic, version,
 * digital filter, averaging time, test range index, test mode, event mode, front panel offset,
 * launch cable length and receive cable length. The constructor fills defaults, and ParseRawData
 * reads the fields in that order after an optional block identifier. RebuildRawData writes the
 * identifier and the ten fields into the existing raw array. The property setters mark the block
 * dirty.
 */
using System;
using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// This block is a proprietary block within the SOR2 file.
	/// </summary>
	public class CFodParamsBlock : CBlock
	{
		#region Constructors

		/// <summary>
		/// Constructs a new CFodParamsBlock
		/// </summary>
		public CFodParamsBlock (UInt16 Revision)
		{
			// This assigns through base, so the overridden Revision setter below does not run and
			// this constructor does not set BlockID to "FodParams".
			base.Revision = Revision;
			// These defaults stay in effect until raw data is parsed into the block.
			mMagic = 24485;
			mVersion = 5;
			mDigitalFilter = 0;
			mAvgTime = 0;
			mTestRangeIndex = 0;
			mTestMode = 0;
			mEventMode = 0;
			mFrontPanelOffset = 0;
			mLaunchCableLength = 0;
			mReceiveCableLength = 0;	
		}

		/// <summary>
		/// Constructs a new CFodParamsBlock with the specified revision
		/// and the specified byte array.
		/// </summary>
		/// <param name="Revision"></param>
		/// <param name="RawData"></param>
		public CFodParamsBlock (UInt16 Revision, byte[] RawData) : this(Revision)
		{
			// Assigned after the chained constructor has stored the revision, because the revision
			// decides whether the bytes start with an identifier.
			this.RawData = RawData;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Because this block is a proprietary block that we are subclassing to
		/// provide a more strongly typed set of access methods, we want to
		/// make sure that the dirty flag is not suffciently hidden by
		/// this new object that it is never seen.
		/// </summary>
		public override bool IsDirty
		{
			// Both accessors forward to the base flag, so the dirty state is the one the base
			// block tracks.
			get { 
				return base.IsDirty; 
			} 
			set { 
				base.IsDirty = value; 
			}
		}


		/// <summary>
		/// The magic number for this block.
		/// </summary>
		public ushort Magic 
		{
			get 
			{
				return mMagic; 
			}
			set 
			{ 
				mMagic = value; 
				IsDirty = true;
			}
		}
		private ushort mMagic;
		

		/// <summary>
		/// The version number for this block.
		/// </summary>
		public ushort Version 
		{
			get 
			{
				return mVersion; 
			}
			set 
			{ 
				mVersion = value; 
				IsDirty = true;
			}
		}
		private ushort mVersion;
		

		/// <summary>
		/// The digital filter value for this block.
		/// </summary>
		public ushort DigitalFilter 
		{
			get 
			{
				return mDigitalFilter; 
			}
			set 
			{ 
				mDigitalFilter = value; 
				IsDirty = true;
			}
		}
		private ushort mDigitalFilter;
		

		/// <summary>
		/// The averaging time for this block.
		/// </summary>
		public ushort AvgTime 
		{
			get 
			{
				return mAvgTime; 
			}
			set 
			{ 
				mAvgTime = value; 
				IsDirty = true;
			}
		}
		private ushort mAvgTime;
		

		/// <summary>
		/// The tested range index.
		/// </summary>
		public short TestRangeIndex 
		{
			get 
			{
				return mTestRangeIndex; 
			}
			set 
			{ 
				mTestRangeIndex = value; 
				IsDirty = true;
			}
		}
		private short mTestRangeIndex;


		/// <summary>
		/// The mode that we tested in.
		/// </summary>
		public short TestMode 
		{
			get 
			{
				return mTestMode; 
			}
			set 
			{ 
				mTestMode = value; 
				IsDirty = true;
			}
		}
		private short mTestMode;
		

		/// <summary>
		/// The event mode.
		/// </summary>
		public short EventMode 
		{
			get 
			{
				return mEventMode; 
			}
			set 
			{ 
				mEventMode = value; 
				IsDirty = true;
			}
		}
		private short mEventMode;
		

		/// <summary>
		/// The front panel offset.
		/// </summary>
		public uint FrontPanelOffset 
		{
			get 
			{
				return mFrontPanelOffset; 
			}
			set 
			{ 
				mFrontPanelOffset = value; 
				IsDirty = true;
			}
		}
		private uint mFrontPanelOffset;


		/// <summary>
		/// The launch cable length.
		/// </summary>
		public uint LaunchCableLength 
		{
			get 
			{
				return mLaunchCableLength; 
			}
			set 
			{ 
				mLaunchCableLength = value; 
				IsDirty = true;
			}
		}
		private uint mLaunchCableLength;
		

		/// <summary>
		/// The receive cable length.
		/// </summary>
		public uint ReceiveCableLength 
		{
			get 
			{
				return mReceiveCableLength; 
			}
			set 
			{ 
				mReceiveCableLength = value; 
				IsDirty = true;
			}
		}
		private uint mReceiveCableLength;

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
					BlockID = "FodParams";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Constructs the data byte array from members
		/// </summary>
		protected override void RebuildRawData()
		{
			// Do revision specific validation.
			if (Revision != 100 && Revision != 200)
				throw new NotSupportedException ("Can't construct FodParams block with Revision = " + Revision + ".");
			
			#region Populate the byte array
			// The existing RawData array is written in place rather than a new one being sized,
			// and the identifier string and the ten fields are written into it.
			int i = 0;
			try 
			{
				if (IsSupported ("BlockID"))
					SORUtil.BuildSORString(BlockID, RawData, ref i);
				ByteArrayUtil.NumToByteArrayLSB(mMagic, RawData, i);
				i += 2;
				ByteArrayUtil.NumToByteArrayLSB(mVersion, RawData, i);
				i += 2;
				ByteArrayUtil.NumToByteArrayLSB(mDigitalFilter, RawData, i);
				i += 2;
				ByteArrayUtil.NumToByteArrayLSB(mAvgTime, RawData, i);
				i += 2;
				ByteArrayUtil.NumToByteArrayLSB(mTestRangeIndex, RawData, i);
				i += 2;
				ByteArrayUtil.NumToByteArrayLSB(mTestMode, RawData, i);
				i += 2;
				ByteArrayUtil.NumToByteArrayLSB(mEventMode, RawData, i);
				i += 2;
				ByteArrayUtil.NumToByteArrayLSB(mFrontPanelOffset, RawData, i);
				i += 4;
				ByteArrayUtil.NumToByteArrayLSB(mLaunchCableLength, RawData, i);
				i += 4;
				ByteArrayUtil.NumToByteArrayLSB(mReceiveCableLength, RawData, i);
				i += 4;
			}
			catch (IndexOutOfRangeException exc)
			{
				throw new IndexOutOfRangeException (
					"Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().",
					exc);
			}
			#endregion

			// Validate length and throw exception
			if (i != RawData.Length) 
			{
				// Requires RawData to be exactly as long as the bytes written above.
				throw new ApplicationException ("Not all data was updated in " + GetType() + ".RebuildRawData().");
			}
		}


		/// <summary>
		/// Constructs the data member values from the byte array
		/// </summary>
		protected override void ParseRawData(byte[] RawData)
		{
			try 
			{
				// Do revision specific validation.
				if (Revision != 100 && Revision != 200)
					throw new NotSupportedException ("Can't parse FodParams block with Revision = " + Revision + ".");
			
				// Parse Strings
				int nIndex = 0;
				// After any identifier, the fields are read in fixed order at these offsets: magic
				// 0, version 2, digital filter 4, averaging time 6, test range index 8, test mode
				// 10, event mode 12, front panel offset 14, launch cable length 18 and receive
				// cable length 22.
				if (IsSupported ("BlockID"))
					BlockID  = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				int nFieldStart = nIndex;
				// Values are assigned through the properties, whose setters mark the block dirty,
				// as the RawData setter does after parsing anyway.
				Magic = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;
				Version = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;
				DigitalFilter = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;
				AvgTime = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;
				TestRangeIndex = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;
				TestMode = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;
				EventMode = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;
				FrontPanelOffset = (uint)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
				nIndex += 4;
				LaunchCableLength = (uint)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
				nIndex += 4;
				ReceiveCableLength = (uint)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
				// This brings the index to 26 when no identifier was read: seven 2-byte fields
				// plus three 4-byte fields, 14 + 12. The check below compares the bytes read after
				// any identifier against that fixed count.
				nIndex += 4;

				// Check to make sure we read all data.
				if (nIndex - nFieldStart != 26) 
				{
					throw new ApplicationException ("Not all data was read in " + GetType() + ".ParseRawData().");
				}
			}
			catch (Exception exc)
			{
				// Any failure, including a short array that makes a read throw, is rethrown only
				// when ThrowParseError is set. Otherwise, properties read before the failure keep
				// their new values.
				if (ThrowParseError)
					throw exc;
			}
		}
		#endregion
	}
}
