/*
 * Holds the general-parameters block of a trace file. It keeps cable, fiber and location strings,
 * language and wavelength codes, and user offsets in private fields, and the properties mark the
 * block dirty only when a value actually changes. The revision decides the byte layout: revision
 * 200 and above adds a fiber type and a user offset distance, and the Revision setter refreshes
 * the block identifier and seeds the fiber type. RebuildRawData sizes a byte array and writes the
 * fields in one fixed order, and ParseRawData reads them back in that same order, so the two
 * methods must change together.
 */
using System;
using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// This represents the data on a General Parameters block.
	/// </summary>
	public class CGenParams : CBlock
	{
		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public CGenParams() : base()
		{
			// Revision is set before the fields, so its setter runs first. At 110, IsSupported
			// reports no fiber type, so the setter leaves msnFiberType alone and the zero assigned
			// below stands.
			Revision = 110;
			msLanguageCode = "EN";
			msnFiberType = 0;
			msnWavelength = 850;
			mnUserOffset = 0;
			mnUserOffsetDistance = 0;
			msCableID = string.Empty;
			msCableCode = string.Empty;
			msComment = string.Empty;
			msCurrentData = string.Empty;
			msFiberID = string.Empty;
			msOperator = string.Empty;
			msOrigLoc = string.Empty;
			msTermLoc = string.Empty;
		}
		
		/// <summary>
		/// Constructs this object with the specified revision
		/// and an empty or default data set.
		/// </summary>
		/// <param name="Revision"></param>
		public CGenParams(UInt16 Revision) : this()
		{
			// This goes through the overridden setter. At 200 or above, FiberType becomes 652, and
			// because that differs from the zero set by the default constructor, the block is
			// marked dirty.
			this.Revision = Revision;
		}


		/// <summary>
		/// Constructs this object with a specified revision and rawdata.
		/// </summary>
		/// <param name="Revision"></param>
		/// <param name="RawData"></param>
		public CGenParams(UInt16 Revision, byte[] RawData) : this(Revision)
		{
			// The chained constructor sets the revision first, because which optional fields the
			// raw bytes contain depends on it.
			this.RawData = RawData;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns whether the the specified property is supported by the
		/// current data format revision.
		/// </summary>
		/// <param name="sPropertyName"></param>
		/// <returns></returns>
		public override bool IsSupported(string sPropertyName)
		{
			// Only the two revision-200 fields are decided here, and every other name, including
			// BlockID, falls back to the base rule. For example, revision 110 gives false for both
			// and revision 200 gives true.
			switch(sPropertyName)
			{
				case "FiberType":
					return (Revision >= 200);
				case "UserOffsetDistance":
					return (Revision >= 200);
			}
			return base.IsSupported (sPropertyName);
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
				// The identifier and fiber type are refreshed on every revision change so they
				// match the new layout. A FiberType assigned before a later change to a revision
				// of 200 or more is replaced with 652.
				if (IsSupported ("BlockID"))
					BlockID = "GenParams";
				if (IsSupported ("FiberType"))
					FiberType = 652;
			}
		}


		/// <summary>
		/// Gets or sets the Language code
		/// </summary>
		public string LanguageCode 
		{
			get 
			{
				return msLanguageCode;
			}
			set 
			{
				// The value is written as a fixed two-byte field, so any other length would shift
				// every later field. A null value fails at this Length check before anything is
				// stored.
				if(value.Length != 2)
				{
					throw new ArgumentException("LanguageCode must be 2 characters.", "LanguageCode");
				}
				if (value != msLanguageCode)
				{
					msLanguageCode = value;
					IsDirty = true;
				}
			}
		}
		private string msLanguageCode;


		/// <summary>
		/// Gets or sets the cable ID
		/// </summary>
		public string CableID 
		{
			get 
			{
				return msCableID;
			}
			set 
			{
				if (value != msCableID)
				{
					msCableID = value;
					IsDirty = true;
				}
			}
		}
		private string msCableID;

		/// <summary>
		/// Gets or sets the Fiber ID
		/// </summary>
		public string FiberID 
		{
			get 
			{
				return msFiberID;
			}
			set 
			{
				if (value != msFiberID)
				{
					msFiberID = value;
					IsDirty = true;
				}
			}
		}
		private string msFiberID;


		/// <summary>
		/// Gets or sets the fiber type. Note: This property will generate
		/// a NotSupportedException if the current data format version does not support it.
		/// </summary>
		public short FiberType 
		{
			get 
			{
				// Both accessors throw below revision 200, so callers should test
				// IsSupported("FiberType") first.
				if (!IsSupported ("FiberType"))
				{
					throw new NotSupportedException("Property 'FiberType' Not supported in Revision " + Revision + ".");
				}
				return msnFiberType;
			}
			set 
			{
				if (!IsSupported ("FiberType"))
				{
					throw new NotSupportedException("Property 'FiberType' Not supported in Revision " + Revision + ".");
				}
				if (value != msnFiberType)
				{
					msnFiberType = value;
					IsDirty = true;
				}
			}
		}
		private short msnFiberType;

		/// <summary>
		/// Gets or sets the nominal wavelength
		/// </summary>
		public short Wavelength 
		{
			get 
			{
				return msnWavelength;
			}
			set 
			{
				if (value != msnWavelength)
				{
					msnWavelength = value;
					IsDirty = true;
				}
			}
		}
		private short msnWavelength;


		/// <summary>
		/// Gets or sets the origin location.
		/// </summary>
		public string OrigLoc 
		{
			get 
			{
				return msOrigLoc;
			}
			set 
			{
				if (value != msOrigLoc)
				{
					msOrigLoc = value;
					IsDirty = true;
				}
			}
		}
		private string msOrigLoc;


		/// <summary>
		/// Gets or sets the terminal location.
		/// </summary>
		public string TermLoc 
		{
			get 
			{
				return msTermLoc;
			}
			set 
			{
				if (value != msTermLoc)
				{
					msTermLoc = value;
					IsDirty = true;
				}
			}
		}
		private string msTermLoc;

		/// <summary>
		/// Gets or sets the cable code.
		/// </summary>
		public string CableCode 
		{
			get 
			{
				return msCableCode;
			}
			set 
			{
				if (value != msCableCode)
				{
					msCableCode = value;
					IsDirty = true;
				}
			}
		}
		private string msCableCode;


		/// <summary>
		/// Gets or sets the other indicators.
		/// </summary>
		public string CurrentData 
		{
			get 
			{
				return msCurrentData;
			}
			set 
			{
				// Like LanguageCode, this is a fixed two-byte field. The default constructor sets
				// it to empty without passing through this check.
				if (value.Length != 2)
				{
					throw new ArgumentException("CurrentData must be 2 characters.", "CurrentData");
				}
				if (value != msCurrentData)
				{
					msCurrentData = value;
					IsDirty = true;
				}
			}
		}
		private string msCurrentData;

		/// <summary>
		/// Gets or sets the user offset.
		/// </summary>
		public int UserOffset 
		{
			get 
			{
				return mnUserOffset;
			}
			set 
			{
				if (value != mnUserOffset)
				{
					mnUserOffset = value;
					IsDirty = true;
				}
			}
		}
		private int mnUserOffset;


		/// <summary>
		/// Gets or sets the user offset distance.
		/// </summary>
		public int UserOffsetDistance 
		{
			get 
			{
				// Below revision 200 the field is absent from the byte layout, so access throws
				// rather than returning the stored value.
				if (!IsSupported ("UserOffsetDistance"))
				{
					throw new NotSupportedException("Property 'UserOffsetDistance' Not supported in Revision " + Revision + ".");
				}
				return mnUserOffsetDistance;
			}
			set 
			{
				if (!IsSupported ("UserOffsetDistance"))
				{
					throw new NotSupportedException("Property 'UserOffsetDistance' Not supported in Revision " + Revision + ".");
				}
				if (value != mnUserOffsetDistance)
				{
					mnUserOffsetDistance = value;
					IsDirty = true;
				}
			}
		}
		private int mnUserOffsetDistance;

		/// <summary>
		/// Gets or sets the operator.
		/// </summary>
		public string Operator 
		{
			get 
			{
				return msOperator;
			}
			set 
			{
				if (value != msOperator)
				{
					msOperator = value;
					IsDirty = true;
				}
			}
		}
		private string msOperator;


		/// <summary>
		/// Gets or sets the comments.
		/// </summary>
		public string Comment 
		{
			get 
			{
				return msComment;
			}
			set 
			{
				if (value != msComment)
				{
					msComment = value;
					IsDirty = true;
				}
			}
		}
		private string msComment;
		#endregion


		#region Block Interface

		/// <summary>
		/// Constructs the data byte array from members
		/// </summary>
		protected override void RebuildRawData()
		{
			// Do revision specific validation.
			if (Revision != 100 && Revision != 110 && Revision != 200)
				throw new NotSupportedException ("Can't construct General Parameters block with Revision = " + Revision + ".");
			
			// Determine Size of data array.
			int nSize = 10;  // Language code, wavelength, CurrentData, user offset
			// The fixed 10 bytes are 2 for the language code, 2 for wavelength, 2 for CurrentData
			// and 4 for the user offset. Each string then adds its UTF-8 byte count plus one
			// terminator, and an empty string counts as a single space, so seven empty strings add
			// 14 for a total of 24.
			nSize += SORUtil.SORStringLength (msCableID);
			nSize += SORUtil.SORStringLength (msFiberID);
			nSize += SORUtil.SORStringLength (msOrigLoc);
			nSize += SORUtil.SORStringLength (msTermLoc);
			nSize += SORUtil.SORStringLength (msCableCode);
			nSize += SORUtil.SORStringLength (msOperator);
			nSize += SORUtil.SORStringLength (msComment);
			
			
			// Determine optional field lengths.
			if (IsSupported ("BlockID"))
				nSize += SORUtil.SORStringLength(BlockID);
			// At revision 200 the fiber type adds 2 bytes and the offset distance adds 4, so an
			// all-empty block grows from 24 to 30 bytes. A supported BlockID of "GenParams" adds
			// 10 more.
			if (IsSupported ("FiberType"))
				nSize += 2;
			if (IsSupported ("UserOffsetDistance"))
				nSize += 4;

			// Construct new data array.
			byte [] baData = SetRawDataNoParse(nSize);
				
			// Populate the byte array.
			int i = 0;
			// The write order below is the byte layout and must mirror ParseRawData exactly:
			// identifier, language, cable ID, fiber ID, fiber type, wavelength, origin, terminal,
			// cable code, CurrentData, user offset, offset distance, operator, comment.
			try 
			{
				if (IsSupported ("BlockID"))
					SORUtil.BuildSORString(BlockID, baData, ref i);
				ByteArrayUtil.StringToByteArray(msLanguageCode, baData, i, false);
				// The index moves by two whatever the string's length, which matches the two bytes
				// counted in the fixed size.
				i += 2;


				SORUtil.BuildSORString(msCableID, baData, ref i);
				SORUtil.BuildSORString(msFiberID, baData, ref i);
				if (IsSupported ("FiberType"))
				{
					ByteArrayUtil.NumToByteArrayLSB(msnFiberType, baData, i);
					i += 2;
				}
				ByteArrayUtil.NumToByteArrayLSB(msnWavelength, baData, i);
				i += 2;

				SORUtil.BuildSORString(msOrigLoc, baData, ref i);
				SORUtil.BuildSORString(msTermLoc, baData, ref i);
				SORUtil.BuildSORString(msCableCode, baData, ref i);

				ByteArrayUtil.StringToByteArray(msCurrentData, baData, i, false);
				i += 2;

				ByteArrayUtil.NumToByteArrayLSB(mnUserOffset, baData, i);
				i += 4;
				if (IsSupported ("UserOffsetDistance"))
				{
					ByteArrayUtil.NumToByteArrayLSB(mnUserOffsetDistance, baData, i);
					i += 4;
				}

				SORUtil.BuildSORString(msOperator, baData, ref i);
				SORUtil.BuildSORString(msComment, baData, ref i);
			}
			catch (IndexOutOfRangeException exc)
			{
				// An overrun means the size calculation counted fewer bytes than were written. The
				// caught exception is kept as the inner exception.
				throw new IndexOutOfRangeException (
					"Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().",
					exc);
			}

			// Validate length and throw exception
			if (i != baData.Length) 
			{
				// This catches the opposite case, where fewer bytes were written than counted,
				// which would leave unwritten bytes at the end.
				throw new ApplicationException ("Not all data was updated in " + GetType() + ".RebuildRawData().");
			}
		}


		/// <summary>
		/// Constructs the data member values from the byte array
		/// </summary>
		protected override void ParseRawData(byte[] RawData)
		{
			// Every failure here, including an unsupported revision or a length mismatch, lands in
			// the catch below and is rethrown only when ThrowParseError is set. Otherwise, fields
			// read before the failure keep their new values and the rest keep their old ones.
			try 
			{
				// Do revision specific validation.
				if (Revision != 100 && Revision != 110 && Revision != 200)
					throw new NotSupportedException ("Can't parse General Parameters block with Revision = " + Revision + ".");
			
				// Parse Strings
				int nIndex = 0;
				if (IsSupported ("BlockID"))
					BlockID  = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				// Fields are assigned directly rather than through properties, so parsing does not
				// mark the block dirty and skips the two-character checks.
				msLanguageCode = ByteArrayUtil.ByteArrayToString(RawData, nIndex, 2);
				nIndex += 2;


				msCableID = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				msFiberID = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				// The revision must already be correct, because it decides whether these two bytes
				// are read. A wrong revision misaligns every later field.
				if (IsSupported ("FiberType"))
				{
					msnFiberType = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
					nIndex +=2;
				} 
				msnWavelength = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;

				msOrigLoc = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				msTermLoc = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				msCableCode = (string)SORUtil.ParseSORString(RawData, ref nIndex);

				msCurrentData = ByteArrayUtil.ByteArrayToString(RawData, nIndex, 2);
				nIndex += 2;

				mnUserOffset = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
				nIndex+=4;
				if (IsSupported ("UserOffsetDistance"))
				{
					mnUserOffsetDistance = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
					nIndex+=4;
				} 

				msOperator = (string)SORUtil.ParseSORString(RawData, ref nIndex);
				msComment = (string)SORUtil.ParseSORString(RawData, ref nIndex);

				// Check to make sure we read all data.
				if (nIndex != RawData.Length) 
				{
					// Bytes left over after the comment mean the layout did not match, and this is
					// treated as a parse error.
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
