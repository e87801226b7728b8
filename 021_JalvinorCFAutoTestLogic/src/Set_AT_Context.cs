/*
 * Holds the shared auto-test state that the main and remote units exchange, and converts it to and
 * from a fixed 50-byte block. Each field is read and written at the offset declared below.
 * Multi-byte numbers go through an EndianBitConverter chosen by the caller's byte-order flag, and
 * single-byte values are stored directly, so both sides must pass the same flag. Property setters
 * raise a dirty flag only when a value actually changes. Both LoadToByteArray and SetDefault clear
 * that flag, so it tracks changes made since the block was last written out or reset.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Util;
using Jalvinor.CF.Util.Conversion;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// This is a data class containing information about the AutoTest state and its two units. This gets
    /// shared by both units as a big block and serialized from the testfx main unit to the testfx remote unit and back.
    /// </summary>
    [Serializable]
    public class Set_AT_Context : Set_Base
    {
        #region Constants, Enumerations

        // These are the byte offsets into the data when this is serialized. It is expected that data will be loaded and saved
        // using these constants rather than hardcoding values.
		private const int OFFSET_FIBER1 = 0;					// 4 bytes
		private const int OFFSET_FIBER2 = 4;					// 4 bytes
		private const int OFFSET_TEST_IN_DIR = 8;				// 1 byte
		private const int OFFSET_TESTING_STATE = 9;				// 1 byte
		private const int OFFSET_REF_TEST_STATE = 10;			// 1 byte
		private const int OFFSET_FIBER1_LEN = 11;				// 4 bytes
		private const int OFFSET_FIBER2_LEN = 15;				// 4 bytes
		private const int OFFSET_UNIT_DISPLAY_SIZE = 19;		// 1 byte; main unit screen size
		/// <summary>
		/// The long at bytes 20 through 27 ends exactly where the ready flag at byte 28 begins, so
		/// the fields sit back to back with no gaps.
		/// </summary>
		private const int OFFSET_REF_SPAN_TICKS = 20;			// 8 bytes
		// THESE TWO VALUES ARE CRITICAL--Because the remove unit in some cases will receive this data structure containing as few as 29 bytes, these
		// values need to be kept within the first 29 bytes or the application could crash by attempting to index values not present in the 29 bytes.
		private const int OFFSET_READY = 28;					// 1 byte; is the main unit is idle and therefore ready for test operations to be commanded
		private const int OFFSET_MAIN_AT_END1 = 29;				// 1 byte; where is the main unit located, is it at end 1
		private const int OFFSET_DISTANCE_UNIT = 30;            // 1 byte; metric or english measurements
		private const int OFFSET_FILLER = 31;					// 19 bytes
		/// <summary>
		/// Offsets and sizes must agree: the filler starts at 31 and runs for 19 bytes, ending at
		/// 31 + 19 = 50, the total size. Adding or widening a field means taking bytes from the
		/// filler so that the block stays 50 bytes long.
		/// </summary>
		private const int MY_SIZE_IN_BYTES = 50;
        private const int FILLER_SIZE = 19;

        #endregion Constants, Enumerations
        #region Member Variables

		private int m_fiber1;
		private int m_fiber2;
        /// <summary>
        /// Each of these three enums is cast to a single byte when serialized, so only values that
        /// fit in eight bits make the round trip intact.
        /// </summary>
        private Jalvinor.CF.TestData.TestInDirections mTestInDirection;
        private ATTestingStates mTestingState;
        private ReferenceTestState mRefTestState;
        private float mFiberLen1;
        private float mFiberLen2;
        private byte mMainUnitDisplaySize;  // the hardware display size of the unit's display screen
        private long mRefSpanTicks; // tracks the length if the span, of the reference, in ticks, without loss
        private bool mbMainIsReady;  // true means the main unit is idle and therefore ready to receive commands for test operations
        private bool mbMainLocatedAtEnd1;  // true indicates the units are at the instrument having fiber name 1. False means the units are at the instrument labeled 2
        /// <summary>
        /// English is set here, again in SetDefault, and again as the fallback in
        /// LoadFromByteArray.
        /// </summary>
        private DistanceUnitTypes mDistanceUnitType = DistanceUnitTypes.Feet; 
        /// <summary>
        /// Holds the 19 reserved bytes so they pass through a load and save unchanged. It must
        /// always hold at least FILLER_SIZE elements, because both serializers index that many.
        /// </summary>
        private byte[]                  m_filler;

        // this isn't included in the serialized data - it simply tells when contained information or values change.
        private bool mbIsDirty;

        #endregion Member Variables

		#region Construction

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Set_AT_Context() : base()
		{
            // The filler array has to exist before SetDefault runs, because SetDefault zeroes its
            // entries in place.
            m_filler = new byte[FILLER_SIZE];
			SetDefault();
		}

		#endregion Construction

		#region ObjectSerializer Required Methods

		/// <summary>
		/// Restore default values.
		/// </summary>
        public override void SetDefault()
		{
			// Fiber numbers start as 1 and 2, and the dirty flag is cleared at the end, so a newly
			// built or reset context reports no pending changes.
			m_fiber1 = 1;
			m_fiber2 = 2;
            mTestInDirection = TestInDirections.OneWay;
            mTestingState = ATTestingStates.Idle;
            mRefTestState = ReferenceTestState.None;
            mFiberLen1 = 0.0f;
            mFiberLen2 = 0.0f;
            mMainUnitDisplaySize = 1;
            mRefSpanTicks = 0;
            mbMainIsReady = false;
            mbMainLocatedAtEnd1 = false;
            mDistanceUnitType = DistanceUnitTypes.Feet;
            for (int ndx = 0; ndx < FILLER_SIZE; ++ndx)
                m_filler[ndx] = 0;

            mbIsDirty = false;
		}

		/// <summary>
		/// Copy entire settings object
		/// </summary>
		/// <param name="sourceObj">Must be of type Set_AT_Context</param>
		public override void Copy(object sourceObj)
		{
			// The source must be a Set_AT_Context. Any other type makes the cast yield null, and
			// the first property read then throws. Copy leaves this object's own dirty flag as it
			// was.
			Set_AT_Context newSource = sourceObj as Set_AT_Context;
			m_fiber1 = newSource.Fiber1;
			m_fiber2 = newSource.Fiber2;
            mTestInDirection = newSource.TestInDirection;
            mTestingState = newSource.TestingState;
            mRefTestState = newSource.RefTestState;
            mFiberLen1 = newSource.Fiber1Length;
            mFiberLen2 = newSource.Fiber2Length;
            mMainUnitDisplaySize = newSource.MainUnitDisplaySize;
            mRefSpanTicks = newSource.ReferenceSpanTicks;
            mbMainIsReady = newSource.MainIsReady;
            mbMainLocatedAtEnd1 = newSource.MainLocatedAtEnd1;
            mDistanceUnitType = newSource.mDistanceUnitType;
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
			// Each read adds the block's start to the field's fixed offset. For example, for a
			// block at nOffset 100, Fiber2 comes from bytes 104 to 107.
			m_fiber1 = econv.ToInt32( buffer, nOffset+OFFSET_FIBER1 );
			m_fiber2 = econv.ToInt32( buffer, nOffset+OFFSET_FIBER2 );
            // The state bytes are cast straight to their enums with no range check, so an unknown
            // byte becomes an unnamed enum value rather than an error.
            mTestInDirection = (Jalvinor.CF.TestData.TestInDirections)buffer[nOffset + OFFSET_TEST_IN_DIR];
            mTestingState = (ATTestingStates)buffer[nOffset + OFFSET_TESTING_STATE];
            mRefTestState = (ReferenceTestState)buffer[nOffset + OFFSET_REF_TEST_STATE];
            mFiberLen1 = econv.ToSingle(buffer, nOffset + OFFSET_FIBER1_LEN);
            mFiberLen2 = econv.ToSingle(buffer, nOffset + OFFSET_FIBER2_LEN);
            mMainUnitDisplaySize = buffer[nOffset + OFFSET_UNIT_DISPLAY_SIZE];
            mRefSpanTicks = econv.ToInt64(buffer, nOffset + OFFSET_REF_SPAN_TICKS);
            // Any nonzero byte reads as true, which matches the 1 or 0 that LoadToByteArray
            // writes.
            mbMainIsReady = (buffer[nOffset + OFFSET_READY] != 0);
            mbMainLocatedAtEnd1 = (buffer[nOffset + OFFSET_MAIN_AT_END1] != 0);
            try
            {
                // Casting a byte to an enum accepts any value. The catch therefore only applies if
                // this index falls outside the buffer, and in that case English is used.
                mDistanceUnitType = (DistanceUnitTypes)buffer[nOffset + OFFSET_DISTANCE_UNIT];
            }
            catch
            {
                mDistanceUnitType = DistanceUnitTypes.Feet;
            }

            // Reserved bytes are copied into the existing filler array rather than into a new one.
            for (int ndx = 0; ndx < FILLER_SIZE; ++ndx)
                m_filler[ndx] = buffer[nOffset + OFFSET_FILLER + ndx];

			// Always reports the fixed 50 bytes, so the caller can step to the next block in the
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
			econv.CopyBytes( m_fiber1, buffer, nOffset+OFFSET_FIBER1 );
			econv.CopyBytes( m_fiber2, buffer, nOffset+OFFSET_FIBER2 );
            // Enum values are narrowed to one byte each here and widened back by the matching
            // casts in LoadFromByteArray.
            buffer[nOffset + OFFSET_TEST_IN_DIR] = (byte)mTestInDirection;
            buffer[nOffset + OFFSET_TESTING_STATE] = (byte)mTestingState;
            buffer[nOffset + OFFSET_REF_TEST_STATE] = (byte)mRefTestState;
            econv.CopyBytes(mFiberLen1, buffer, nOffset + OFFSET_FIBER1_LEN);
            econv.CopyBytes(mFiberLen2, buffer, nOffset + OFFSET_FIBER2_LEN);
            buffer[nOffset + OFFSET_UNIT_DISPLAY_SIZE] = mMainUnitDisplaySize;
            econv.CopyBytes(mRefSpanTicks, buffer, nOffset + OFFSET_REF_SPAN_TICKS);
            // Booleans are always written as exactly 1 or 0.
            buffer[nOffset + OFFSET_READY] = mbMainIsReady ? (byte)1 : (byte)0;
            buffer[nOffset + OFFSET_MAIN_AT_END1] = mbMainLocatedAtEnd1 ? (byte)1 : (byte)0;
            buffer[nOffset + OFFSET_DISTANCE_UNIT] = (byte)mDistanceUnitType;

			for( int ndx = 0; ndx < FILLER_SIZE; ++ndx )
				buffer[ nOffset+OFFSET_FILLER+ndx ] = m_filler[ ndx ];

            // Writing the block counts as publishing the current values, so pending changes are
            // marked as sent.
            mbIsDirty = false;

			return MySizeInBytes;
		}

		#endregion ObjectSerializer Required Methods
        #region ToString

        public override string ToString()
        {
            // The {1,4:00.0} format gives each length at least two integer digits and one decimal,
            // right-aligned in four characters, so 3.46 prints as 03.5. The distance unit and the
            // filler do not appear in the output.
            string strHd = "FUT1:{0,-3}({1,4:00.0}) FUT2:{2,-3}({3,4:00.0})  TEST: {4,-14}  REF : {5,-14}  MAINREADY: {6,-5}   DIR: {7,-8}  MnAtEnd1: {8}  MAINSZ: {9,-8}  REFTICKS : {10}";
            string strOut;
            strOut = string.Format(strHd, m_fiber1, mFiberLen1, m_fiber2, mFiberLen2, mTestingState, mRefTestState, mbMainIsReady, mTestInDirection, mbMainLocatedAtEnd1, mMainUnitDisplaySize, mRefSpanTicks);
            return strOut;
        }

        #endregion ToString
        #region Properties

        /// <summary>
        /// Should always be an even multiple of Int32.MySizeInBytes
        /// </summary>
        public int MySizeInBytes { get { return MY_SIZE_IN_BYTES; } }

        public int Fiber1
        {
            get { return m_fiber1; }
            set
            {
                // Each tracked setter raises the dirty flag only when the new value differs, and
                // it never lowers the flag. Assigning an equal value therefore leaves an earlier
                // pending change still flagged.
                if (m_fiber1 != value)
                    mbIsDirty = true;

                m_fiber1 = value;
            }
        }

        public int Fiber2
        {
            get { return m_fiber2; }
            set 
            {
                if (m_fiber2 != value)
                    mbIsDirty = true;

                m_fiber2 = value;
            }
        }

        public TestInDirections TestInDirection
        { 
            get{return mTestInDirection;} 
            set 
            { 
                if( mTestInDirection != value )
                    mbIsDirty = true;
                mTestInDirection = value; 
            } 
        }

        public ATTestingStates TestingState
        {
            get{return mTestingState;}
            set 
            { 
                if( mTestingState != value )
                    mbIsDirty = true;
                mTestingState = value; 
            } 
        }

        public ReferenceTestState RefTestState
        {
            get{return mRefTestState;}
            set 
            {
                if (mRefTestState != value)
                    mbIsDirty = true;
                mRefTestState = value; 
            }
        }

        public float Fiber1Length
        {
            get { return mFiberLen1; }
            set 
            {
                // Floats are compared exactly, so even a change in the last bit marks the context
                // dirty.
                if (mFiberLen1 != value)
                    mbIsDirty = true;
                mFiberLen1 = value; 
            }
        }

        public float Fiber2Length
        {
            get { return mFiberLen2; }
            set 
            { 
                if (mFiberLen2 != value)
                    mbIsDirty = true;
                mFiberLen2 = value; 
            }
        }

        /// <summary>
        /// The display size of the main unit hardware.
        /// </summary>
        public byte MainUnitDisplaySize
        {
            get { return mMainUnitDisplaySize; }
            set
            {
                if (mMainUnitDisplaySize != value)
                    mbIsDirty = true;

                mMainUnitDisplaySize = value;
            }
        }

        /// <summary>
        /// The distance traveled fiber end to end without loss and therefore the span length, in ticks
        /// </summary>
        public long ReferenceSpanTicks
        {
            get { return mRefSpanTicks; }
            set
            {
                mRefSpanTicks = value;
            }
        }

        /// <summary>
        /// Is the Main Unit idle and therefore ready to receive command transmissions to do test operations
        /// </summary>
        public bool MainIsReady
        {
            get { return mbMainIsReady; }
            set
            {
                if (mbMainIsReady != value)
                    mbIsDirty = true;

                mbMainIsReady = value;
            }
        }

        /// <summary>
        /// Main unit is located at instrument 1
        /// </summary>
        public bool MainLocatedAtEnd1
        {
            get{return mbMainLocatedAtEnd1;}
            set
            {
                if (mbMainLocatedAtEnd1 != value)
                    mbIsDirty = true;

                mbMainLocatedAtEnd1 = value; 
            }
        }

        /// <summary>
        /// Returns and replaces the array itself. A replacement must hold at least 19 bytes,
        /// because both serializers index that many.
        /// </summary>
        public byte[] Filler { get { return m_filler; } set { m_filler = value; } }

        /// <summary>
        /// True if contained data was recently updated and has not been pushed to the other unit
        /// </summary>
        public bool IsDirty { get { return mbIsDirty; } set { mbIsDirty = value; } }

        /// <summary>
        /// English or metric
        /// </summary>
        public DistanceUnitTypes DistanceUnitType { get { return mDistanceUnitType; } set { if (mDistanceUnitType != value) mbIsDirty = true; mDistanceUnitType = value; } }

        #endregion Properties
	}
}
