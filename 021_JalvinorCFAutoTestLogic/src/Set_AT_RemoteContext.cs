/*
 * Carries what the remote unit reports to the main unit and converts it to and from a fixed
 * 20-byte block. The report covers the remote's screen size, how many version strings follow,
 * whether the main should read them, its software version and its calibration date. The four
 * version parts are packed one per four-bit nibble across two bytes. The calibration date travels
 * as a DateTime tick count through an EndianBitConverter, and six reserved bytes fill out the rest
 * of the block.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// When the remote unit is started or connects to the main, first it accumulates information about
    /// itself, then it sends that information to the main. This object is used to send information from the main to the remote.
    /// This field is set and then the context object holding it is sent to the remote. Also the D2, the configuration object is sent to the larger meta-object.
    /// </summary>
    [Serializable]
    public class Set_AT_RemoteContext : Set_Base
    {
        #region Constants, Enumerations

        // These are the byte offsets into the data when this is serialized. It is expected that data will be loaded and saved
        // using these constants rather than hardcoding values.
        private const int OFFSET_HAS_INFO = 0;                    // 1 byte
        private const int OFFSET_SCREEN_SIZE = 1;                 // 1 byte
        private const int OFFSET_VER_CNT = 2;                     // 1 byte
        private const int OFFSET_VER_SHOULD_BE_READ = 3;          // 1 byte
        private const int OFFSET_REM_VER_HIGH = 4;                // 1 byte
        private const int OFFSET_REM_VER_LOW = 5;                 // 1 byte
        private const int OFFSET_REM_CAL_DATE = 6;                // 8 bytes
        private const int OFFSET_FILLER = 14;                     // always last --  6 bytes
        /// <summary>
        /// The filler starts at 14 and runs for 6 bytes, ending at 14 + 6 = 20, the block size. Any
        /// new field has to take its bytes from the filler.
        /// </summary>
        private const int MY_SIZE_IN_BYTES = 20;
        private const int FILLER_SIZE = 6;

        #endregion Constants, Enumerations
        #region Member Variables

        /// <summary>
        /// The meta config object of Remote is not enough to design the main unit GUI, or setup
        /// the remote reading cycle. The remote unit  let's the main unit know what it needs to know here.
        /// </summary>
        private bool mbRemoteHasInfo;

        /// <summary>
        /// the hardware display size of the unit's display screen
        /// </summary>
        private byte mRemoteScreenSize;

        /// <summary>
        /// the number of versions the remote indicates will be sent
        /// </summary>
        private byte mRemoteVersionCount;

        /// <summary>
        /// true -- the main unit should read the version info for the other modules
        /// </summary>
        private bool mVersionsShouldBeRead;

        /// <summary>
        /// Only values 0 to 15 in each of the four version parts survive serialization, because
        /// each part is packed into a four-bit nibble.
        /// </summary>
        private Version mRemVersion;  // remote software version

        private long mCalDateTicks;   // remote calibration date

        private byte[] m_filler;

        #endregion Member Variables
        #region Construction

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Set_AT_RemoteContext()
            : base()
        {
            m_filler = new byte[FILLER_SIZE];
            SetDefault();

            this.mRemVersion = new Version("0.0.0.0");
        }

        #endregion Construction
        #region ObjectSerializer Required Methods

        /// <summary>
        /// Restore default values.
        /// </summary>
        public override void SetDefault()
        {
            mbRemoteHasInfo = false;
            mRemoteScreenSize = 0;
            mRemoteVersionCount = 0;
            mVersionsShouldBeRead = false;
            mCalDateTicks = 0;
            for( int ndx = 0; ndx < FILLER_SIZE; ++ndx )
                m_filler[ndx] = 0;
		}

		/// <summary>
		/// Copy entire settings object
		/// </summary>
		/// <param name="sourceObj">Must be of type Set_AT_RemoteContext</param>
        public override void Copy(object sourceObj)
		{
            // The source must be a Set_AT_RemoteContext. Any other type makes the cast yield null,
            // and the first property read then throws.
            Set_AT_RemoteContext newSource = sourceObj as Set_AT_RemoteContext;
            mbRemoteHasInfo = newSource.RemoteHasInfoFromMain;
            mRemoteScreenSize = newSource.RemoteUnitDisplaySize;
            mRemoteVersionCount = newSource.RemoteVersionCount;
            mVersionsShouldBeRead = newSource.RemVerStrShouldBeReadByMain;
            mRemVersion = newSource.RemoteVersion;
            mCalDateTicks = newSource.CalDateTicks;
            m_filler = (byte[])newSource.Filler.Clone();
		}

		/// <summary>
		/// Load this object from a serialized byte array
		/// </summary>
		/// <param name="nOffset">First byte in the array to be read</param>
        /// <param name="buffer">Serialized data, passed by ref because the converter sometimes needs to expand this array if data requires more room</param>
		/// <param name="bigendian">True if big endian. Intel CPU's are little end (false).</param>
		/// <returns>The number of bytes read from the array</returns>
		public int LoadFromByteArray( int nOffset, ref byte[] buffer,  bool bigendian )
		{
			// load integer vars
			EndianBitConverter econv = GetEndianBitConverter( bigendian );
            // Any nonzero byte reads as true, which matches the 1 or 0 that LoadToByteArray
            // writes.
            mbRemoteHasInfo = (buffer[nOffset + OFFSET_HAS_INFO] != 0);
            mRemoteScreenSize = buffer[nOffset + OFFSET_SCREEN_SIZE];
            mRemoteVersionCount = buffer[nOffset + OFFSET_VER_CNT];
            mVersionsShouldBeRead = (buffer[nOffset + OFFSET_VER_SHOULD_BE_READ] != 0);

            // The version bytes are unpacked high nibble first: byte 4 holds Major and Minor, and
            // byte 5 holds Build and Revision. Here lo ends up holding the minor part, while mid1
            // and mid2 hold build and revision. For example, bytes 0x23 and 0x45 give version
            // 2.3.4.5.
            int hi, mid1, mid2, lo;
            hi = buffer[nOffset + OFFSET_REM_VER_HIGH];
            lo = (hi & 0xf);
            hi = hi >> 4 & 0xf;

            mid1 = buffer[nOffset + OFFSET_REM_VER_LOW];
            mid2 = mid1 & 0xf;
            mid1 = mid1 >> 4 & 0xf;

            mRemVersion = new Version(hi, lo, mid1, mid2);
            // The calibration ticks are the only multi-byte field, so they are the only place
            // where the byte-order flag matters.
            mCalDateTicks = econv.ToInt64(buffer, nOffset + OFFSET_REM_CAL_DATE);
            for (int ndx = 0; ndx < FILLER_SIZE; ++ndx)
                m_filler[ndx] = buffer[nOffset + OFFSET_FILLER + ndx];

			// Always reports the fixed 20 bytes, so the caller can step to the next block in the
			// same buffer.
			return MySizeInBytes;
		}

        /// <summary>
        /// Serialize this object to a byte array
        /// </summary>
        /// <param name="nOffset">First byte in the array at which to start writing serialized data. The array is large enough to hold the required data.</param>
        /// <param name="buffer">Serialized data, passed by ref because the converter sometimes needs to expand this array if data requires more room</param>
        /// <param name="bigendian">True if big endian. Intel CPU's are little end (false).</param>
        /// <returns>The number of bytes written to the array</returns>
		public int LoadToByteArray( int nOffset, ref byte[] buffer,  bool bigendian )
		{
			// save integer vars
			EndianBitConverter econv = GetEndianBitConverter( bigendian );
            // Booleans are always written as exactly 1 or 0.
            buffer[nOffset+OFFSET_HAS_INFO] = mbRemoteHasInfo ? (byte)1 : (byte)0;
            buffer[nOffset + OFFSET_SCREEN_SIZE] = mRemoteScreenSize;
            buffer[nOffset + OFFSET_VER_CNT] = mRemoteVersionCount;
            buffer[nOffset + OFFSET_VER_SHOULD_BE_READ] = mVersionsShouldBeRead ? (byte)1 : (byte)0;


            // major and minor are stored in first byte; they can be no larger than 15. The same is true for build and revision.
            byte bb = (byte)mRemVersion.Major;
            bb &= 0xf;
            bb = (byte)(bb << 4);
            bb |= (byte)(mRemVersion.Minor & 0xf);
            buffer[nOffset + OFFSET_REM_VER_HIGH] = bb;

            // A two- or three-part version has Build or Revision -1; it is written as 0, which the
            // reader gives back as 0.
            bb = (byte)Math.Max(mRemVersion.Build, 0);
            bb &= 0xf;
            bb = (byte)(bb << 4);
            bb |= (byte)(Math.Max(mRemVersion.Revision, 0) & 0xf);
            buffer[nOffset + OFFSET_REM_VER_LOW] = bb;

            econv.CopyBytes(mCalDateTicks, buffer, nOffset + OFFSET_REM_CAL_DATE);

            // Reserved bytes are written back exactly as they were read or defaulted.
            for (int ndx = 0; ndx < FILLER_SIZE; ++ndx)
                buffer[nOffset + OFFSET_FILLER + ndx] = m_filler[ndx];

			return MySizeInBytes;
		}

		#endregion ObjectSerializer Required Methods
        #region ToString

        public override string ToString()
        {
            string strHd = "RemHasInfo:{0}   DisplaySz:{1}    VerCount: {2}  VerShouldBeRead: {3}  RemVer: {4}  CalDate: {5}";
            string strOut;
            // Prints CalDate rather than the raw ticks, so an unset date shows as
            // DateTime.MinValue.
            strOut = string.Format(strHd, mbRemoteHasInfo, mRemoteScreenSize, mRemoteVersionCount, mVersionsShouldBeRead, mRemVersion, this.CalDate);
            return strOut;
        }

        #endregion ToString
        #region Properties

        /// <summary>
        /// Should always be an even multiple of Int32.MySizeInBytes.
        /// This value is fixed. Parameters will always use the same amount of memory.
        /// This redundancy simplified the code that sets and receives parameters.
        /// </summary>
        public int MySizeInBytes { get { return MY_SIZE_IN_BYTES; } }

        // Signifies of info fields sent here by remote are relevant
		public bool RemoteHasInfoFromMain
		{
			get{return mbRemoteHasInfo;}
			set{mbRemoteHasInfo = value;}
		}

		public byte RemoteUnitDisplaySize
		{
			get{return mRemoteScreenSize;}
			set{mRemoteScreenSize = value;}
		}
		
		public byte RemoteVersionCount
		{
			get{return mRemoteVersionCount;}
			set{ mRemoteVersionCount = value;}
		}

	    public bool RemVerStrShouldBeReadByMain
	    {
		    get{return mVersionsShouldBeRead;} 
		    set{mVersionsShouldBeRead = value;}
	    }

        // As opposed to a month like October, CalDateTicks is a number that starts counting at Jan 1st, 0001 at midnight.
        public long CalDateTicks
        {
            get { return mCalDateTicks; }
            set { mCalDateTicks = value; }
        }

        public DateTime CalDate
        {
            get
            {
                // Zero ticks mean no calibration date and map to DateTime.MinValue, whose own tick
                // count is also zero. Other tick counts are read as UTC and returned as local time.
                if (mCalDateTicks != 0)
                {
                    DateTime dt = new DateTime(mCalDateTicks, DateTimeKind.Utc);
                    dt = dt.ToLocalTime();
                    return dt;
                }
                else 
                    return DateTime.MinValue;
            }
            set
            {
                try
                {
                    value = value.ToUniversalTime();
                    mCalDateTicks = value.Ticks;
                }
                catch (Exception ex)
                {
                    // On any failure, the stored date is cleared to zero before a new Exception is
                    // thrown that carries only the original message.
                    mCalDateTicks = 0;
                    throw new Exception(ex.Message);
                }
            }
        }

        public Version RemoteVersion
        {
            get { return mRemVersion; }
            set { mRemVersion = value; }
        }

        public string RemoteVersionString
        {
            get { return mRemVersion.ToString(); }
            set
            {
                try
                {
                    mRemVersion = new Version(value);
                }
                catch
                {
                    mRemVersion = new Version("0.0.0.0");
                }
            }
        }

        /// <summary>
        /// Returns and replaces the array itself. A replacement must hold at least 6 bytes, because
        /// both serializers index that many.
        /// </summary>
        public byte[] Filler { get { return m_filler; } set { m_filler = value; } }


        #endregion Properties
    }
}
