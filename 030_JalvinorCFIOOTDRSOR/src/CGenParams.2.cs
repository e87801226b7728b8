using System;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// General Parameters block from a SOR file.
	/// </summary>
	public class CGenParams : CBlock
	{
		private string msLanguageCode;
		private string msCableID;
		private string msFiberID;
		private short msnFiberType;
		private short msnWavelength;
		private string msOrigLoc;
		private string msTermLoc;
		private string msCableCode;
		private string msCurrentData;
		private int mnUserOffset;
		private int mnUserOffsetDistance;
		private string msOperator;
		private string msComment;

		#region Constructors

		public CGenParams()
		{
			this.Revision = 0x006E; // Default is 110.

			this.msLanguageCode = "EN";
			this.msnFiberType = 0;
			this.msnWavelength = 850;
			this.mnUserOffset = 0;
			this.mnUserOffsetDistance = 0;
			this.msCableID = string.Empty;
			this.msCableCode = string.Empty;
			this.msComment = string.Empty;
			this.msCurrentData = string.Empty;
			this.msFiberID = string.Empty;
			this.msOperator = string.Empty;
			this.msOrigLoc = string.Empty;
			this.msTermLoc = string.Empty;
		}
		public CGenParams(ushort Revision)
			:this()
		{
			this.Revision = Revision;
		}
		public CGenParams(ushort Revision, byte[] RawData) 
			: this(Revision)
		{
			this.RawData = RawData;
		}		
		#endregion Constructors


		#region properties

		/// <summary>
		/// The revision of the data write or parse.
		/// </summary>
		/// <value>The Revision of the data.</value>
		public override ushort Revision
		{
			get{ return base.Revision;}
			set{
				   base.Revision = value;
				   if (this.IsSupported("BlockID"))
					   this.BlockID = "GenParams";
				if (this.IsSupported("FiberType"))
					this.FiberType = 652;
			   }
		}		

		/// <summary>
		/// 2-character ISO 639-1 language code.
		/// </summary>
		public string LanguageCode
		{
			get{ return this.msLanguageCode; }
			set
			{  
				if ( value.Length != 2)
					throw new ArgumentException("LanguageCode must be 2 characters.", "LanguageCode");
				if (value != this.msLanguageCode)
				{
					this.msLanguageCode = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Code identifying the cable in which the fiber was installed.
		/// </summary>
		public string CableID
		{
			get{ return this.msCableID; }
			set
			{  
				if (value != this.msCableID)
				{
					this.msCableID = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Code identifying the tested fiber.
		/// </summary>
		public string FiberID
		{
			get{ return this.msFiberID; }
			set
			{  
				if (value != this.msFiberID)
				{
					this.msFiberID = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Type of fiber tested.
		/// </summary>
		public short FiberType
		{
			get{ if (!this.IsSupported("FiberType"))
					throw new NotSupportedException("Property 'FiberType' Not supported in Revision " + this.Revision + ".");
				return this.msnFiberType; }
			set{  
				if (!this.IsSupported("FiberType"))
					throw new NotSupportedException("Property 'FiberType' Not supported in Revision " + this.Revision + ".");
				if (value != this.msnFiberType)
				{
					this.msnFiberType = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Nominal wavelength of test (in nm).
		/// </summary>
		public short Wavelength
		{
			get{ return this.msnWavelength; }
			set{  
				if (value != this.msnWavelength)
				{
					this.msnWavelength = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Measured Point A.
		/// </summary>
		public string OrigLoc
		{
			get{ return this.msOrigLoc; }
			set{  
				if (value != this.msOrigLoc)
				{
					this.msOrigLoc = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Measured Point B.
		/// </summary>
		public string TermLoc
		{
			get{ return this.msTermLoc; }
			set{  
				if (value != this.msTermLoc)
				{
					this.msTermLoc = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Code identifying the cable (no knowledge of decoding this)
		/// </summary>
		public string CableCode
		{
			get{ return this.msCableCode; }
			set{  
				if (value != this.msCableCode)
				{
					this.msCableCode = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// ASCII[2] - "AV" if data is average and NOT
		/// bi-directional, "BD" if data is bi-directional average, "null" if data
		/// is single direction.
		/// </summary>
		public string CurrentData
		{
			get{ return this.msCurrentData; }
			set
			{
				if (value.Length != 2)
					throw new ArgumentException("CurrentData must be 2 characters.", "CurrentData");
				if (value != this.msCurrentData)
				{
					this.msCurrentData = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Fiber end correction, in .001dB.
		/// </summary>
		public int UserOffset
		{
			get{ return this.mnUserOffset; }
			set{  
				if (value != this.mnUserOffset)
				{
					this.mnUserOffset = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// An optical length associated with fiber correction, in centimeters.
		/// </summary>
		public int UserOffsetDistance
		{
			get{ if (!this.IsSupported("UserOffsetDistance"))
					throw new NotSupportedException("Property 'UserOffsetDistance' Not supported in Revision " + this.Revision + ".");
				return this.mnUserOffsetDistance; }
			set{  
				if (!this.IsSupported("UserOffsetDistance"))
					throw new NotSupportedException("Property 'UserOffsetDistance' Not supported in Revision " + this.Revision + ".");
				if (value != this.mnUserOffsetDistance)
				{
					this.mnUserOffsetDistance = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Operator name.
		/// </summary>
		public string Operator
		{
			get{ return this.msOperator; }
			set{ 
				if (value != this.msOperator)
				{
					this.msOperator = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// User defined comment.
		/// </summary>
		public string Comment
		{
			get{ return this.msComment; }
			set{  
				if (value != this.msComment)
				{
					this.msComment = value;
					this.IsDirty = true;
				}
			}
		}
		#endregion properties

		#region methods
		/// <summary>
		/// Returns whether the specified property is supported in the current revision of this block.
		/// </summary>
		/// <param name="sPropertyName">The name of the property to be checked.</param>
		/// <returns>True if the method is supported, false if not.</returns>
		public override bool IsSupported(string sPropertyName)
		{
			switch (sPropertyName)
			{
				case "FiberType":
					return (this.Revision >= (ushort)200);
				case "UserOffsetDistance":
					return (this.Revision >= (ushort)200);
				default:
					return base.IsSupported(sPropertyName);
			}
		}

		protected override void ParseRawData(byte[] RawData)
		{
			try
			{
                if (this.Revision != (ushort)100 && this.Revision != (ushort)110 && this.Revision != (ushort)200)
                    throw new NotSupportedException("Can't parse General Parameters block with Revision = " + this.Revision + ".");

                int nPos = 0; // Position in the array where the next thing we read from RawData starts.

                // BlockID is not present in Revision 1.0
                if (this.IsSupported("BlockID"))
                    this.BlockID = SORUtil.ParseSORString(RawData, ref nPos);

				// 1 ASCII[2] - ISO 639-1 language code
				this.msLanguageCode = ByteArrayUtil.ByteArrayToString(RawData, nPos, 2);
				nPos += 2;
				// 1 Sting - Cable ID Code, string terminated by NUL
				this.msCableID = SORUtil.ParseSORString(RawData, ref nPos);
				// 1 String - Fiber ID, String terminated by NUL
                this.msFiberID = SORUtil.ParseSORString(RawData, ref nPos);
				// 1 Short - Fiber type (Added with Revison 200)
				if (this.IsSupported("FiberType"))
				{
					this.msnFiberType =  (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 2, true);
					nPos += 2;
				}
				// 1 Short - Nominal Wavelength in nm
				this.msnWavelength = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 2, true);
				nPos += 2;
				// 1 String - Location A, String terminated by NUL.
                this.msOrigLoc = SORUtil.ParseSORString(RawData, ref nPos);
				// 1 String - Location B, String terminated by NUL.
                this.msTermLoc = SORUtil.ParseSORString(RawData, ref nPos);
				// 1 String - Cable Code, String terminated by NUL. (No Knowlege of decoding this data)
                this.msCableCode = SORUtil.ParseSORString(RawData, ref nPos);
				// 1 ASCII[2] - "AV" if data is average and NOT
				//    bi-directional, "BD" if data is bi-directional average, "" if data
				//    is single direction  (the NUL ('\0') is stripped off this string)
                this.msCurrentData = ByteArrayUtil.ByteArrayToString(RawData, nPos, 2);
				nPos += 2;
				// 1 Long - User offset
				this.mnUserOffset = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
				nPos += 4;
				// 1 Integer - Optical length of the user offset (Added with Revison 200)
				if (this.IsSupported("UserOffsetDistance"))
				{
					this.mnUserOffsetDistance =  (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nPos, 4, true);
					nPos += 4;
				}
				// 1 String - Operator name, String terminated by NUL.
                this.msOperator = SORUtil.ParseSORString(RawData, ref nPos);
				// 1 String - Comment, String terminated by NUL.
                this.msComment = SORUtil.ParseSORString(RawData, ref nPos);

				//Sanity check.
				if (nPos != RawData.Length)
					throw new ApplicationException("Not all data was read in " + base.GetType() + ".ParseRawData().");
            }
			catch (Exception oErr)
            {
				if (this.ThrowParseError)
					throw oErr;
			}
		}

		protected override void RebuildRawData()
		{
            if (this.Revision != (ushort)100 && this.Revision != (ushort)110 && this.Revision != (ushort)200)
                throw new NotSupportedException("Can't construct General Parameters block with Revision = " + this.Revision + ".");

			// Find out how big the array will be
			int nSize = 10; // Revision 110, No Fiber Type, No User Offset Distance.
			nSize += SORUtil.SORStringLength(this.CableID);
			nSize += SORUtil.SORStringLength(this.FiberID);
			nSize += SORUtil.SORStringLength(this.OrigLoc);
			nSize += SORUtil.SORStringLength(this.TermLoc);
			nSize += SORUtil.SORStringLength(this.CableCode);
			nSize += SORUtil.SORStringLength(this.Operator);
			nSize += SORUtil.SORStringLength(this.Comment);
			if (this.IsSupported("BlockID"))
				nSize += SORUtil.SORStringLength(this.BlockID);
			if (this.IsSupported("FiberType")) 
				nSize += 2;
			if (this.IsSupported("UserOffsetDistance")) 
				nSize += 4;

			byte[] RawData = this.SetRawDataNoParse(nSize);
			int nPos = 0; // position in byte array where next item should be stored.

			try
			{
				// The ID of this block
				if (this.IsSupported("BlockID"))
					SORUtil.BuildSORString(this.BlockID, RawData, ref nPos);

				// Two character language code
				ByteArrayUtil.StringToByteArray(this.msLanguageCode, RawData, nPos, false);
				nPos += 2;

				SORUtil.BuildSORString(this.CableID, RawData, ref nPos);
				SORUtil.BuildSORString(this.FiberID, RawData, ref nPos);
				if (this.IsSupported("FiberType"))
				{
					ByteArrayUtil.NumToByteArrayLSB(this.msnFiberType, RawData, nPos);
					nPos += 2;
				}
				ByteArrayUtil.NumToByteArrayLSB(this.msnWavelength, RawData, nPos);
					nPos += 2;

				SORUtil.BuildSORString(this.OrigLoc, RawData, ref nPos);
				SORUtil.BuildSORString(this.TermLoc, RawData, ref nPos);
				SORUtil.BuildSORString(this.CableCode, RawData, ref nPos);

				//Current Data is NOT a string terminated by NUL.
				//It is a 2 character string.  Length of 0 or 2 only.
				//We must specially handle it and not call our built-in routine
				//to build the string!
				ByteArrayUtil.StringToByteArray(this.msCurrentData, RawData, nPos, false);
				nPos += 2;

				ByteArrayUtil.NumToByteArrayLSB(this.mnUserOffset, RawData, nPos);
				nPos += 4;
				if (this.IsSupported("UserOffsetDistance"))
				{
					ByteArrayUtil.NumToByteArrayLSB(this.mnUserOffsetDistance, RawData, nPos);
					nPos += 4;
				}

				SORUtil.BuildSORString(this.Operator, RawData, ref nPos);
				SORUtil.BuildSORString(this.Comment, RawData, ref nPos);
			}
			catch (IndexOutOfRangeException e)
			{
				throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + base.GetType() + ".RebuildRawData().", e);
			}

			//Sanity check.
			if (nPos != RawData.Length)
				throw new ApplicationException("Not all data was updated in " + base.GetType() + ".RebuildRawData().");
		}
		#endregion methods
	}
}
