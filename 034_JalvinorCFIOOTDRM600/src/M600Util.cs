/*
 * Reads and writes a versioned binary trace format and maps its byte codes to shared enum values.
 * M600FormatWrapper holds every header, acquisition, event and data-point field. LoadFromStream
 * reads them in a fixed order through a CRC-tracking reader, and SaveToFile writes them in the
 * same order, so the two methods must change together. FileVersion selects the blocks. Versions
 * from 168 add cable and site strings and an event end location. Version 168 stores a packed
 * version and a Unix-seconds timestamp, 169 and up store separate version fields and a byte-wise
 * timestamp, and 170 and up add launch and receive cable values. Events live in a CM600Events
 * collection of CM600Event objects that mark themselves dirty when a setter changes a value.
 */
using System;

namespace Jalvinor.CF.IO.OTDR.M600
{
	/// <summary>
	/// Holds only static conversions between the file's byte codes and the shared distance-unit and
	/// fiber-type enums.
	/// </summary>
	public abstract class M600Util
	{
		// Convert function that converts to distance unit types as
		// defined in the IOTDR interface
		public static DistanceUnitTypes ConvertToDistanceUnits( byte bDistUnit)
		{
			// Code 1 is kilometers, 2 miles, 3 feet and 4 meters. Zero or any code above 4 throws
			// UnknownDistanceUnitsException, so a corrupt DistanceUnits byte fails here rather
			// than while loading.
			switch(bDistUnit)
			{
				case 1:
					return DistanceUnitTypes.Kilometers;
				case 2:
					return DistanceUnitTypes.Miles;
				case 3:
					return DistanceUnitTypes.Feet;
				case 4:
					return DistanceUnitTypes.Meters;
				default:
					throw new Jalvinor.CF.OTDR.Logic.UnknownDistanceUnitsException();
			}
		}

		public static byte ConvertFromDistanceUnits( DistanceUnitTypes DistUnit)
		{
			// This is the inverse of ConvertToDistanceUnits, so Feet becomes 3 and converts back
			// to Feet. Millimeters and any other enum value have no code and throw.
			switch(DistUnit)
			{
				case DistanceUnitTypes.Kilometers:
					return 1;
				case DistanceUnitTypes.Meters:
					return 4;
				case DistanceUnitTypes.Millimeters:
					// Millimeters are not supported by the M600 series.
					throw new Jalvinor.CF.OTDR.Logic.UnsupportedDistanceUnitsException();
				case DistanceUnitTypes.Feet:
					return 3;
				case DistanceUnitTypes.Miles:
					return 2;
				default:
					throw new Jalvinor.CF.OTDR.Logic.UnsupportedDistanceUnitsException();
			}
		}

		public static Jalvinor.CF.TestData.FiberTypes ConvertToFiberType( byte FiberType)
		{
			// Codes 1 and 2 both map to Singlemode, so a stored 2 comes back as 1 after
			// ConvertFromFiberType. Any other code throws a plain Exception.
			switch(FiberType)
			{
				case 1:
					return Jalvinor.CF.TestData.FiberTypes.Singlemode;
				case 2:	// non-zero dispersion-shifted single-mode fiber
					return Jalvinor.CF.TestData.FiberTypes.Singlemode;
				default:
					throw new System.Exception("Cannot convert");
			}
		}
		public static byte ConvertFromFiberType( Jalvinor.CF.TestData.FiberTypes FiberType)
		{
			// Only Singlemode has a byte code, and it is always written as 1.
			switch(FiberType)
			{
				case Jalvinor.CF.TestData.FiberTypes.Singlemode:
					return 1;
				default:
					throw new System.Exception("Cannot convert from Fiber Type to Byte");
			}
		}
	}

	public class M600FormatWrapper : Jalvinor.CF.IsDirtyObject
	{
		ushort musnFileVersion;
		public ushort FileVersion { get {return musnFileVersion;} set{musnFileVersion = value;} }

		ushort musnMajorVersion;
		public ushort MajorVersion { get {return musnMajorVersion; } set { musnMajorVersion = value; } }

		ushort musnMinorVersion;
		public ushort MinorVersion { get {return musnMinorVersion; } set { musnMinorVersion = value; } }

		ushort musnRevision;
		public ushort Revision { get {return musnRevision; } set { musnRevision = value; } }

		System.DateTime moTimeStamp;
		public System.DateTime TimeStamp { get { return moTimeStamp; } set { moTimeStamp = value; } }

		byte mLastChangedBy;
		public byte LastChangedBy { get {return mLastChangedBy; } set { mLastChangedBy = value; } }

		string msCableID;
		public string CableID { get { return msCableID; } set { msCableID = value; } }

		string msCableType;
		public string CableType { get { return msCableType; } set { msCableType = value; } }

		ushort musnFiberNumber;
		public ushort FiberNumber { get { return musnFiberNumber; } set { musnFiberNumber = value; } }

		string msComment;
		public string Comment { get { return msComment; } set { msComment = value; } }

		string msTestSite;
		public string TestSite { get { return msTestSite; } set { msTestSite = value; } }

		string msEndTwoSite;
		public string EndTwoSite { get { return msEndTwoSite; } set { msEndTwoSite = value; } }

		string msTestedBy;
		public string TestedBy { get { return msTestedBy; } set { msTestedBy = value; } }

		byte mFiberType;
		public byte FiberType { get { return mFiberType; } set { mFiberType = value; } }

		byte mAutoMode;
		public byte AutoMode { get { return mAutoMode; } set { mAutoMode = value; } }

		byte mDistanceUnits;
		public byte DistanceUnits { get { return mDistanceUnits; } set { mDistanceUnits = value; } }

		int mnAcquisitionOffset;
		public int AcquisitionOffset { get { return mnAcquisitionOffset; } set { mnAcquisitionOffset = value; } }

		int mnDataPointsPerPW;
		public int DataPointsPerPW { get { return mnDataPointsPerPW; } set { mnDataPointsPerPW = value; } }

		int mnGroupIndex;
		public int GroupIndex { get { return mnGroupIndex; } set { mnGroupIndex = value; } }

		int mnNumberOfAverages;
		public int NumberOfAverages { get { return mnNumberOfAverages; } set { mnNumberOfAverages = value; } }

		int mnAcquisitionRange;
		public int AcquisitionRange { get { return mnAcquisitionRange; } set { mnAcquisitionRange = value; } }

		int mnFrontPanelOffset;
		public int FrontPanelOffset { get { return mnFrontPanelOffset; } set { mnFrontPanelOffset = value; } }

		short msnNominalWavelength;
		public short NominalWavelength { get { return msnNominalWavelength; } set { msnNominalWavelength = value; } }

		short msnTotalNumberOfPulseWidths;
		public short TotalNumberOfPulseWidths { get { return msnTotalNumberOfPulseWidths; } set { msnTotalNumberOfPulseWidths = value; } }

		short msnPulseWidth;
		public short PulseWidth { get { return msnPulseWidth; } set { msnPulseWidth = value; } }

		short msnBackscatterCoef;
		public short BackscatterCoef { get { return msnBackscatterCoef; } set { msnBackscatterCoef = value; } }

		ushort musnNoiseFloorLevel;
		public ushort NoiseFloorLevel { get { return musnNoiseFloorLevel; } set { musnNoiseFloorLevel = value; } }

		ushort musnPowerOffsetFirstPoint;
		public ushort PowerOffsetFirstPoint { get { return musnPowerOffsetFirstPoint; } set { musnPowerOffsetFirstPoint = value; } }

		ushort musnLossThreshold;
		public ushort LossThreshold { get { return musnLossThreshold; } set { musnLossThreshold = value; } }

		ushort musnReflectanceThreshold;
		public ushort ReflectanceThreshold { get { return musnReflectanceThreshold; } set { musnReflectanceThreshold = value; } }

		ushort musnEndOfFiberThreshold;
		public ushort EndOfFiberThreshold { get { return musnEndOfFiberThreshold; } set { musnEndOfFiberThreshold = value; } }

		ushort musnLaunchCable;
		/// <summary>
		/// The setter throws when FileVersion is below 170, so FileVersion must be set first. The
		/// default constructor leaves it at 169, so a new wrapper needs a higher FileVersion before
		/// either cable value can be assigned.
		/// </summary>
		public ushort LaunchCable { get { return musnLaunchCable; } set { if(FileVersion < 170) {throw new ArgumentException("LaunchCable is not available in FileVersion " + FileVersion.ToString() + ".");} musnLaunchCable = value; } }

		ushort musnReceiveCable;
		public ushort ReceiveCable { get { return musnReceiveCable; } set { if(FileVersion < 170) {throw new ArgumentException("ReceiveCable is not available in FileVersion " + FileVersion.ToString() + ".");} musnReceiveCable = value; } }

		uint munACursorLoc;
		public uint ACursorLoc { get { return munACursorLoc; } set { munACursorLoc = value; } }

		uint munBCursorLoc;
		public uint BCursorLoc { get { return munBCursorLoc; } set { munBCursorLoc = value; } }

		ushort musnCheckSum;
		public ushort CheckSum { get { return musnCheckSum; } set { musnCheckSum = value; } }

		int mnEventEndToEndLoss;
		public int EventEndToEndLoss { get { return mnEventEndToEndLoss; } set { mnEventEndToEndLoss = value; } }

		int mnEventLossMark1;
		public int EventLossMark1 { get { return mnEventLossMark1; } set { mnEventLossMark1 = value; } }

		int mnEventLossMark2;
		public int EventLossMark2 { get { return mnEventLossMark2; } set { mnEventLossMark2 = value; } }

		ushort musnEventORL;
		public ushort EventORL { get { return musnEventORL; } set { musnEventORL = value; } }

		int mnEventORLMark1;
		public int EventORLMark1 { get { return mnEventORLMark1; } set { mnEventORLMark1 = value; } }

		int mnEventORLMark2;
		public int EventORLMark2 { get { return mnEventORLMark2; } set { mnEventORLMark2 = value; } }

		/// <summary>
		/// This stays null until it is loaded or assigned; SaveToFile writes a zero count for null.
		/// </summary>
		ushort[] mPoints;
		public ushort[] DataPoints { get { return mPoints; } set { mPoints = value; } }

		CM600Events moEvents;
		/// <summary>
		/// The collection is created once in the constructor and has no setter, so callers add and
		/// remove events through it.
		/// </summary>
		public CM600Events Events { get { return moEvents;} }

		public M600FormatWrapper()
		{
			// A new wrapper writes the version-169 layout unless FileVersion is changed or the
			// overload of SaveToFile that takes a version is used.
			FileVersion = 169;
			moEvents = new CM600Events();
		}
		/// <summary>
		/// Chaining to this() creates Events before LoadFromStream adds to it.
		/// </summary>
		public M600FormatWrapper(System.IO.Stream oStream) : this()
		{
			LoadFromStream(oStream);
		}

		public void LoadFromStream(System.IO.Stream oStream)
		{
			// Every value read through this reader feeds its running CRC, up to the trailing
			// checksum.
			Jalvinor.CF.IO.BinaryReaderCRC16 oReader = new Jalvinor.CF.IO.BinaryReaderCRC16(oStream);
			try
			{
				this.FileVersion = oReader.ReadUInt16();
				// Files at version 167 or below store no version fields or timestamp, so the load
				// time stands in and MajorVersion, MinorVersion and Revision keep their earlier
				// values.
				if(FileVersion<=167)
				{
					TimeStamp = System.DateTime.Now;
				}
				else if(FileVersion == 168)
				{
					// The packed value is the major version times 100 plus the minor version. For
					// example, 512 gives major 5 and minor 12.
					ushort wFileVersion = oReader.ReadUInt16();
					this.MajorVersion = (ushort)(System.Math.Floor(wFileVersion/100.0));
					this.MinorVersion = (ushort)(wFileVersion - (MajorVersion*100));
					this.Revision = 0;
					this.LastChangedBy = 1;
					// The value is whole seconds since 1970-01-01; the resulting DateTime has
					// unspecified Kind.
					this.TimeStamp = new System.DateTime(1970,1,1).AddSeconds(oReader.ReadUInt32());
				}
				else
				{
					byte LastChangedBy = oReader.ReadByte();
					if(LastChangedBy == 0x32)
					{
						// For File Version less than 171, Stratascope set this just to 2, but S3 sets it to 50.
						LastChangedBy = 2;
					}
					this.LastChangedBy = LastChangedBy;
					this.MajorVersion = oReader.ReadUInt16();
					this.MinorVersion = oReader.ReadUInt16();
					this.Revision = oReader.ReadUInt16();
					byte iMonth, iDay, iSec;
					int iYear;
					int iHour, iMin;
					iMonth = oReader.ReadByte();
					iDay = oReader.ReadByte();
					// The year is stored as an offset from 2000, so a byte of 15 gives 2015. A
					// month or day of 0 makes the DateTime constructor throw
					// ArgumentOutOfRangeException.
					iYear = oReader.ReadByte() + 2000;
					iHour = oReader.ReadByte();
					iMin = oReader.ReadByte();
					iSec = oReader.ReadByte();
					this.TimeStamp = new System.DateTime(iYear,iMonth,iDay,iHour,iMin,iSec);
				}

				// Cable, fiber and site text exists only from version 168 on. Older files keep
				// whatever values the properties already hold.
				if(FileVersion>=168)
				{
					this.CableID = oReader.ReadString();
					this.CableType = oReader.ReadString();
					this.FiberNumber = oReader.ReadUInt16();
					this.Comment = oReader.ReadString();
					this.TestSite = oReader.ReadString();
					this.EndTwoSite = oReader.ReadString();
					this.TestedBy = oReader.ReadString();
				}

				this.FiberType = oReader.ReadByte();
				this.AutoMode = oReader.ReadByte();
				this.DistanceUnits = oReader.ReadByte();
				this.AcquisitionOffset = oReader.ReadInt32();
				this.DataPointsPerPW = oReader.ReadInt32();	
				this.GroupIndex = oReader.ReadInt32();
				this.NumberOfAverages = oReader.ReadInt32();
				this.AcquisitionRange = oReader.ReadInt32();
				this.FrontPanelOffset = oReader.ReadInt32();
				this.NominalWavelength = oReader.ReadInt16();
				this.TotalNumberOfPulseWidths = oReader.ReadInt16();
				// A stored zero is raised to 1, so a file with 0 here is written back with 1.
				if(this.TotalNumberOfPulseWidths == 0)
				{
					this.TotalNumberOfPulseWidths = 1;
				}
				this.PulseWidth = oReader.ReadInt16();
				this.BackscatterCoef = oReader.ReadInt16();
				this.NoiseFloorLevel = oReader.ReadUInt16();
				this.PowerOffsetFirstPoint = oReader.ReadUInt16();
				this.LossThreshold = oReader.ReadUInt16();
				this.ReflectanceThreshold = oReader.ReadUInt16();
				this.EndOfFiberThreshold = oReader.ReadUInt16();
				// This check matches the setters' version check, so the assignments below cannot
				// throw.
				if(FileVersion >= 170)
				{
					this.LaunchCable = oReader.ReadUInt16();
					this.ReceiveCable = oReader.ReadUInt16();
				}

				// Each event record holds a number, start location, an end location from version
				// 168, level, loss, reflectance, three code bytes and a comment. A negative count
				// reads no events.
				short events = oReader.ReadInt16();
				for(int i=0; i<events; i++)
				{
					CM600Event oEvent = new CM600Event();
					oEvent.Number = oReader.ReadInt16();
					oEvent.Location = oReader.ReadInt32();
					if(FileVersion>=168)
					{
						oEvent.EndLocation = oReader.ReadInt32();
					}
					oEvent.Level = oReader.ReadUInt16();
					oEvent.Loss = oReader.ReadInt16();
					oEvent.Reflectance = oReader.ReadInt32();
					oEvent.Source = oReader.ReadByte();
					oEvent.EventType = oReader.ReadByte();
					oEvent.LossMeasurementTechnique = oReader.ReadByte();
					oEvent.Comment = oReader.ReadString();
					// Below version 167 each comment is padded to 94 characters, and this skips
					// the padding. For example, a 10-character comment is followed by 84 skipped
					// bytes. SaveToFile writes the matching space padding.
					if(FileVersion<167)
					{
						oReader.ReadBytes(94-oEvent.Comment.Length);
					}
					this.Events.Add(oEvent);
				}
				this.EventEndToEndLoss = oReader.ReadInt32();
				this.EventLossMark1 = oReader.ReadInt32();
				this.EventLossMark2 = oReader.ReadInt32();
				this.EventORL = oReader.ReadUInt16();
				this.EventORLMark1 = oReader.ReadInt32();
				this.EventORLMark2 = oReader.ReadInt32();

				// The count is a ushort, so a trace holds at most 65535 points, and the array is
				// sized exactly to it.
				ushort points = oReader.ReadUInt16();
				this.mPoints = new ushort[points];
				for(int i=0; i< points; i++)
				{
					this.mPoints[i] = oReader.ReadUInt16();
				}
				this.ACursorLoc = oReader.ReadUInt32();
				this.BCursorLoc = oReader.ReadUInt32();
				// The checksum is read through a plain BinaryReader so that its own bytes do not
				// feed the CRC reader's running value. The stored value is kept in CheckSum.
				System.IO.BinaryReader oNotCRCReader = new System.IO.BinaryReader(oStream);
				this.CheckSum = oNotCRCReader.ReadUInt16();
				// This needs a stream that supports Length and Position. Any byte left after the
				// checksum throws, for example "3 extra bytes at end of file".
				long extraBytes = oStream.Length - oStream.Position;
				if(extraBytes!=0)
				{
					throw new ExtraBytesException(extraBytes.ToString() + " extra bytes at end of file");
				}
			}
			finally
			{
				// The CRC reader is closed in the finally block, so it is closed even when parsing
				// throws.
				oReader.Close();
			}
		}

		public void SaveToFile(System.IO.Stream oStream, ushort usnFileVersion)
		{
			// The new version stays on the object, so later calls to the other overload and the
			// LaunchCable and ReceiveCable setters see it.
			FileVersion = usnFileVersion;
			SaveToFile(oStream);
		}

		/// <summary>
		/// Writes fields in exactly the order LoadFromStream reads them, gated by the same
		/// FileVersion tests, and ends with the CRC of everything written.
		/// </summary>
		public void SaveToFile(System.IO.Stream oStream)
		{
			Jalvinor.CF.IO.BinaryWriterCRC16 oWriter = new Jalvinor.CF.IO.BinaryWriterCRC16(oStream);
			try
			{
				oWriter.Write(FileVersion);
				// Versions 167 and below write nothing between the version word and FiberType,
				// because the string block below also starts at 168.
				if(FileVersion == 168)
				{
					// Packs the version as on load; major 5 and minor 12 give 512. A minor version
					// of 100 or more would not unpack to the same values.
					oWriter.Write((ushort)(MajorVersion*100 + MinorVersion));
					// Fractional seconds are dropped by the uint cast, so a reloaded timestamp can
					// be earlier by under a second.
					oWriter.Write((uint)((this.TimeStamp - new System.DateTime(1970,1,1)).TotalSeconds));
				}
				else if(FileVersion >= 169)
				{
					oWriter.Write(LastChangedBy);
					oWriter.Write(MajorVersion);
					oWriter.Write(MinorVersion);
					oWriter.Write(Revision);
					oWriter.Write((byte)this.TimeStamp.Month);
					oWriter.Write((byte)this.TimeStamp.Day);
					// Years are written as offsets from 2000, so 2015 becomes 15; the byte cast
					// keeps only the low 8 bits of the offset.
					oWriter.Write((byte)(this.TimeStamp.Year - 2000));
					oWriter.Write((byte)this.TimeStamp.Hour);
					oWriter.Write((byte)this.TimeStamp.Minute);
					oWriter.Write((byte)this.TimeStamp.Second);
				}

				if(FileVersion >= 168)
				{
					oWriter.WriteString(CableID);
					oWriter.WriteString(CableType);
					oWriter.Write(FiberNumber);
					oWriter.WriteString(Comment);
					oWriter.WriteString(TestSite);
					oWriter.WriteString(EndTwoSite);
					oWriter.WriteString(TestedBy);
				}
				oWriter.Write(FiberType);
				oWriter.Write(AutoMode);
				oWriter.Write(DistanceUnits);
				oWriter.Write(AcquisitionOffset);
				oWriter.Write(DataPointsPerPW);
				oWriter.Write(GroupIndex);
				oWriter.Write(NumberOfAverages);
				oWriter.Write(AcquisitionRange);
				oWriter.Write(FrontPanelOffset);
				oWriter.Write(NominalWavelength);
				oWriter.Write(TotalNumberOfPulseWidths);
				oWriter.Write(PulseWidth);
				oWriter.Write(BackscatterCoef);
				oWriter.Write(NoiseFloorLevel);
				oWriter.Write(PowerOffsetFirstPoint);	
				oWriter.Write(LossThreshold);
				oWriter.Write(ReflectanceThreshold);
				oWriter.Write(EndOfFiberThreshold);

				if(FileVersion >= 170)
				{
					oWriter.Write(LaunchCable);
					oWriter.Write(ReceiveCable);
				}
				// The count is written as a short to match the Int16 that LoadFromStream reads.
				oWriter.Write((short)this.Events.Count);
				foreach ( CM600Event oEvent in Events)
				{
					oWriter.Write(oEvent.Number);
					oWriter.Write(oEvent.Location);
					if(FileVersion >=168)
					{
						oWriter.Write(oEvent.EndLocation);
					}
					oWriter.Write(oEvent.Level);
					oWriter.Write(oEvent.Loss);
					oWriter.Write(oEvent.Reflectance);
					oWriter.Write(oEvent.Source);
					oWriter.Write(oEvent.EventType);
					oWriter.Write(oEvent.LossMeasurementTechnique);
					oWriter.WriteString(oEvent.Comment);
					// Pads each comment with spaces to 94 characters in total, matching the bytes
					// LoadFromStream skips for these versions.
					if(FileVersion < 167)
					{
						char[] fillBytes = new char[94-oEvent.Comment.Length];
						for (int i=0;i<fillBytes.Length;i++)
						{
							fillBytes[i] = ' ';
						}
						oWriter.Write(fillBytes);
					}
				}
				oWriter.Write(EventEndToEndLoss);
				oWriter.Write(EventLossMark1);
				oWriter.Write(EventLossMark2);
				oWriter.Write(EventORL);
				oWriter.Write(EventORLMark1);
				oWriter.Write(EventORLMark2);

				// The count and the loop both handle null, so a wrapper with no data points writes
				// a zero count and no values.
				oWriter.Write((ushort)(mPoints == null ? 0 : mPoints.Length));
				for(int i=0; mPoints != null && i< mPoints.Length; i++)
				{
					oWriter.Write(mPoints[i]);
				}
				oWriter.Write(ACursorLoc);
				oWriter.Write(BCursorLoc);
				// CheckSumValue covers every byte written before it, so this must stay the last
				// write; anything added after it would fall outside the checksum.
				oWriter.Write(oWriter.CheckSumValue);
			}
			finally
			{
				oWriter.Close();
			}
		}
	}

	/// <summary>
	/// Every setter sets IsDirty only when the new value differs from the stored one. Assigning the
	/// same value leaves the flag unchanged, and nothing here clears it.
	/// </summary>
	public class CM600Event : Jalvinor.CF.IsDirtyObject
	{
		short msnNumber;
		public short Number { get {return msnNumber;} 
			set
			{
				if(value!=msnNumber) {IsDirty = true;}
				msnNumber = value;
			}
		}
		int mnLocation;
		public int Location { get {return mnLocation;}
			set
			{
				if(value!=mnLocation) {IsDirty = true;}
				mnLocation = value;
			}
		}
		int mnEndLocation;
		public int EndLocation { get {return mnEndLocation;} 
			set
			{
				if(value!=mnEndLocation) {IsDirty = true;}
				mnEndLocation = value;
			}
		}
		ushort musnLevel;
		public ushort Level { get {return musnLevel;} 
			set
			{
				if(value!=musnLevel) {IsDirty = true;}
				musnLevel = value;
			}
		}
		short msnLoss;
		public short Loss { get {return msnLoss;} 
			set
			{
				if(value!=msnLoss) {IsDirty = true;}
				msnLoss = value;
			}
		}
		int mnReflectance;
		public int Reflectance { get {return mnReflectance;} 
			set
			{
				if(value!=mnReflectance) {IsDirty = true;}
				mnReflectance = value;
			}
		}
		byte mbySource;
		public byte Source { get {return mbySource;} 
			set
			{
				if(value!=mbySource) {IsDirty = true;}
				mbySource = value;
			}
		}
		byte mbyEventType;
		public byte EventType { get {return mbyEventType;} 
			set
			{
				if(value!=mbyEventType) {IsDirty = true;}
				mbyEventType = value;
			}
		}
		byte mbyLossMeasurementTechnique;
		public byte LossMeasurementTechnique { get {return mbyLossMeasurementTechnique;} 
			set
			{
				if(value!=mbyLossMeasurementTechnique) {IsDirty = true;}
				mbyLossMeasurementTechnique = value;
			}
		}
		/// <summary>
		/// Starting at an empty string instead of null keeps Comment.Length usable in the padding
		/// code for events that never had a comment set.
		/// </summary>
		string msComment = string.Empty;
		public string Comment { get {return msComment;} 
			set
			{
				if(value!=msComment) {IsDirty = true;}
				msComment = value;
			}
		}
	
		public CM600Event()
		{
		}
	}

	/// <summary>
	/// A typed wrapper over the base collection: Add and Remove accept only CM600Event, and the
	/// indexer casts each stored item back.
	/// </summary>
	public class CM600Events : Jalvinor.CF.IsDirtyObjectCollectionBase
	{
		public CM600Event this[int index] { get { return (CM600Event)List[index]; } }

		public int Add(CM600Event oM600Event)
		{
			return base.Add(oM600Event);
		}
		public void Remove(CM600Event oM600Event)
		{
			base.Remove(oM600Event);
		}

		/// <summary>
		/// Reports CM600Event as the element type to the base collection.
		/// </summary>
		public override System.Type GetElementType() {return typeof(CM600Event);}

	}
}
