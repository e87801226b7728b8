// Protocol definitions used by this class library.
namespace Jalvinor.CF.DigitalProtocol
{
    /// <summary>
    /// Holds the protocol's numeric constants, grouped in nested classes by purpose: misc flags,
    /// return values, message IDs with error codes, field IDs and command IDs. Every member is a
    /// const, so callers reach them through the class path, as Connection_Base does with
    /// ProtoDefs.IdField.General.FLD_GEN_FW_VER, and no instance is needed. Changing a value
    /// changes what goes out on the wire, so it must still match the target's table.
    /// </summary>
    public class ProtoDefs
    {
		//--------------------------------------
		//  Miscellaneous BASE DEFINITIONS
		//--------------------------------------
		public class Misc
		{
			/// <summary>
			/// TRUE and ON share the byte value 1, and FALSE and OFF share 0, so the same one-byte
			/// field value can be read as either a flag or a switch state.
			/// </summary>
			public const byte TRUE = 1;
			public const byte FALSE = 0;
			public const byte ON = 1;
			public const byte OFF = 0;		
			/// <summary>
			/// This empty constructor, like every one in this file, does no work, because the class
			/// holds only constants.
			/// </summary>
			public Misc()
			{
			}
		}


		//--------------------------------------
		//  Return Values
		//--------------------------------------
		public class ReturnValues
		{
	    	// Values ok returns on IO or Get or Set calls
			public const int P_RET_EMPTY               =-1;
			/// <summary>
			/// The return values are negative, counting down one at a time from P_RET_EMPTY at -1
			/// to P_RET_ID_MISMATCH at -14, so none of them can be mistaken for a zero or positive
			/// result such as a count or an index.
			/// </summary>
			public const int P_RET_TIMEOUT             =-2;
			public const int P_RET_ENCODE_FAIL         =-3;
			public const int P_RET_DECODE_FAIL         =-4;
			public const int P_RET_NOT_FOUND           =-5;
			public const int P_RET_WRITE_FAILED        =-6;
            public const int P_RET_BUSY                =-7;
            public const int P_RET_BAD_CHECKSUM        =-8;
            public const int P_RET_ID_INVALID          =-9;
            public const int P_RET_WRITE_2_READ_ONLY   =-10;
            public const int P_RET_NOT_SUPPORTED       =-11;
            /// <summary>
            /// The codes from -8 to -13 line up in order with IdMsg.ErrorCodeIDs 1 to 6, each
            /// return being minus the error code minus seven; for example, MSG_ERR_BLOCKED 5 pairs
            /// with P_RET_BLOCKED -12.
            /// </summary>
            public const int P_RET_BLOCKED             =-12;   // We blocked the request due to something (i.e. not okay to send in current operating mode)
            public const int P_RET_BAD_CONTENT         =-13;
            public const int P_RET_ID_MISMATCH         =-14;
            public ReturnValues()
			{
			}
		}


       //------------------------------------
		// Message I/D
		//------------------------------------
		public class IdMsg
		{
            /// <summary>
            /// Message IDs are bytes, which matches the byte message_id taken by the
            /// ExceptionCommandBlocked, ExceptionCommandTimeout and
            /// ExceptionCommandDataContentInvalid constructors.
            /// </summary>
            public const byte MSGID_READ_FIELD = 1;
            public const byte MSGID_WRITE_FIELD = 2;
            public const byte MSGID_COMMAND = 3;
            /// <summary>
            /// MSGID_ERROR is the message type whose detail is one of the ErrorCodeIDs below.
            /// </summary>
            public const byte MSGID_ERROR = 4;

			public IdMsg()
			{
			}

            /// <summary>
            /// These error codes start at 1, and each one has a return value of the same suffix in
            /// ReturnValues.
            /// </summary>
            public class ErrorCodeIDs
            {
                public const byte MSG_ERR_BAD_CHECKSUM = 1;
                public const byte MSG_ERR_ID_INVALID = 2;
                public const byte MSG_ERR_WRITE_2_READ_ONLY = 3;
                public const byte MSG_ERR_NOT_SUPPORTED = 4;
                public const byte MSG_ERR_BLOCKED = 5;
                public const byte MSG_ERR_BAD_CONTENT = 6;
                public ErrorCodeIDs()
            {
            }
            }
		}



		//---------------------------------------
		//  Unique Field IDs
		//---------------------------------------
		public class IdField
		{
			/// <summary>
			/// Field IDs are ushort values split into ranges by area: General 1 to 15, LightSource
			/// 1000 to 1015, OPM 2000 to 2026, AutoTest 3000 to 3014, PowerMgt 4000 to 4006 and
			/// Debug 10000 to 10001. All of them stay below the command IDs, which begin at 20000,
			/// so one ushort such as the field_or_cmd_id passed to the exceptions can be told apart
			/// as a field or a command.
			/// </summary>
			public IdField()
			{
			}

			//-----------------------------------
			//  General
			//-----------------------------------
			public class General
			{
                public const ushort FLD_GEN_PROTOCOL_VERSION   = 1;
				/// <summary>
				/// Connection_Base reads and writes the serial number through this ID, and it
				/// decodes the reply as ASCII from byte 4 onward.
				/// </summary>
				public const ushort FLD_GEN_SERIAL_NUMBER      = 2;
				public const ushort FLD_GEN_MODEL_NUMBER       = 3;
				public const ushort FLD_GEN_DATE_OF_MFG        = 4;
				/// <summary>
				/// Both FirmwareVersion and VersionNumber in Connection_Base read this same field
				/// ID.
				/// </summary>
				public const ushort FLD_GEN_FW_VER             = 5;
				public const ushort FLD_GEN_HW_VER_MAIN        = 6;
				public const ushort FLD_GEN_HW_VER_RCVR        = 7;
				public const ushort FLD_GEN_HW_VER_DISP        = 8;
                public const ushort FLD_GEN_HW_VER_BATT        = 9;
                public const ushort FLD_GEN_TEMPERATURE        = 10;
				public const ushort FLD_GEN_RTC                = 11;
				public const ushort FLD_GEN_BACKLIGHT          = 12;
				public const ushort FLD_GEN_BEEPER             = 13;
				public const ushort FLD_GEN_ENDIANNESS         = 14;
				public const ushort FLD_GEN_NVM_DATA           = 15;
				public General()
				{
				}

				/// <summary>
				/// These are the one-byte values of FLD_GEN_ENDIANNESS; note that big endian is 0
				/// and little endian is 1.
				/// </summary>
				public class BigOrLittleEndian
				{
                    public const byte FLD_GEN_ENDIANNESS_BIG    = 0;
                    public const byte FLD_GEN_ENDIANNESS_LITTLE = 1;
                    public BigOrLittleEndian()
                    {
                    }
				}
			}

			//--------------------------------
			//  Light Source
			//--------------------------------
			public class LightSource
			{		
                public const ushort FLD_LS_FIBER_TYPE               = 1000;
                public const ushort FLD_LS_WAVELENGTH_INDEX         = 1001;
                public const ushort FLD_LS_OPERATING_MODE           = 1002;
				public const ushort FLD_LS_WAVE_ID_SETTINGS         = 1003;
				public const ushort FLD_LS_SAFETY_STATUS            = 1004;
                public const ushort FLD_LS_SEND_MSG                 = 1005;
				public const ushort FLD_LS_CURRENT                  = 1006;
				public const ushort FLD_LS_DAC_VALUE                = 1007;
				public const ushort FLD_LS_OUTPUT_TONE              = 1008;
				public const ushort FLD_LS_CAL_FACTOR               = 1009;
                public const ushort FLD_LS_WAVELENGTH_COUNT         = 1010;
                public const ushort FLD_LS_DAC_HIVALUE              = 1011;
                public const ushort FLD_LS_DAC_LOWVALUE             = 1012;
                public const ushort FLD_LS_WAVE_ID_MODE             = 1013;
                public const ushort FLD_LS_FACTORY_ADDRESS          = 1014;
                public const ushort FLD_LS_FACTORY_SIZE             = 1015;
                public LightSource()
                {
                }

				/// <summary>
				/// These are the byte values for FLD_LS_FIBER_TYPE.
				/// </summary>
				public class FiberType
				{
                    public const byte FLD_LS_FIBER_TYPE_SINGLE      = 0;
                    public const byte FLD_LS_FIBER_TYPE_MULTI       = 1;
                    public FiberType()
                    {
                    }
				}

				/// <summary>
				/// These are the byte values for FLD_LS_OPERATING_MODE, with 0 meaning the source
				/// is off.
				/// </summary>
				public class OperatingMode
				{
                    public const byte FLD_LS_OPERATING_MODE_OFF     = 0;
                    public const byte FLD_LS_OPERATING_MODE_CW      = 1;
                    public const byte FLD_LS_OPERATING_MODE_TONE    = 2;
                    public const byte FLD_LS_OPERATING_MODE_COMM    = 3;
                    public const byte FLD_LS_OPERATING_MODE_WAVEID  = 4;
                    public OperatingMode()
                    {
                    }
				}

				/// <summary>
				/// These four values, 0 to 3, are the same modes that Set_LsWaveIdSetOfModes keeps,
				/// and it packs them in that order: single, dual, triple, quad.
				/// </summary>
				public class WaveIdMode
				{
                    public const byte FLD_LS_WAVE_ID_MODE_SINGLE    = 0;
                    public const byte FLD_LS_WAVE_ID_MODE_DUAL      = 1;
                    public const byte FLD_LS_WAVE_ID_MODE_TRIPLE    = 2;
                    public const byte FLD_LS_WAVE_ID_MODE_QUAD      = 3;
                    public WaveIdMode()
                    {
                    }
                }
			}


			//------------------------------------
			//  OPM = Optical Power Meter
			//------------------------------------
			public class OPM
			{
                /// <summary>
                /// The OPM field IDs run from 2000 without gaps; a new field added after
                /// FLD_OPM_FACTORY_SIZE would take 2027.
                /// </summary>
                public const ushort FLD_OPM_GAIN                   = 2000;
                public const ushort FLD_OPM_DATA                   = 2001;
                public const ushort FLD_OPM_RCVD_MSG               = 2002;
                public const ushort FLD_OPM_WAVE_ID                = 2003;
                public const ushort FLD_OPM_DETECTED_FREQ          = 2004;
                public const ushort FLD_OPM_FREQ_COUNTS            = 2005;
                public const ushort FLD_OPM_FREQ_DET_SETTINGS      = 2006;
                public const ushort FLD_OPM_REPORT				   = 2007;
                public const ushort FLD_OPM_MODE_MASK			   = 2008;
                public const ushort FLD_OPM_WAVELENGTH_INDEX		 = 2009;
				public const ushort FLD_OPM_CAL_FACTOR				= 2010;
				public const ushort FLD_OPM_WAVEID_SETUP			= 2011;
                public const ushort FLD_OPM_METER_TYPE				= 2012;
                public const ushort FLD_OPM_DETECTOR_TYPE			= 2013;
                public const ushort FLD_OPM_STATUS					= 2014;
                public const ushort FLD_OPM_LOW_LIMIT				= 2015;
                public const ushort FLD_OPM_HIGH_LIMIT				= 2016;
                public const ushort FLD_OPM_OPCOM_SHUTOFF			= 2017;
                public const ushort FLD_OPM_WAVELENGTH_COUNT		= 2018;
                public const ushort FLD_OPM_AD_RANGE				= 2019;
                public const ushort FLD_OPM_OFFSET					= 2020;
                public const ushort FLD_OPM_TRANSIMP				= 2021;
                public const ushort FLD_OPM_ONCHIP_OFFSET			= 2022;
                public const ushort FLD_OPM_MIN_AD					= 2023;
                public const ushort FLD_OPM_MAX_AD					= 2024;
                public const ushort FLD_OPM_FACTORY_ADDRESS         = 2025;
                public const ushort FLD_OPM_FACTORY_SIZE            = 2026;
                public OPM()
                {
                }

				/// <summary>
				/// Each of these is a separate bit, so modes can be combined with OR; for example,
				/// DATA together with FREQ gives 0x1 | 0x4 = 0x5.
				/// </summary>
				public class OpmOperatingModeMask
				{
                    public const byte FLD_OPM_MODE_MASK_DATA        = 0x1;
                    public const byte FLD_OPM_MODE_MASK_WAVEID      = 0x2;
                    public const byte FLD_OPM_MODE_MASK_FREQ        = 0x4;
                    public OpmOperatingModeMask()
                    {
                    }
				}

				public class MeterType
				{
                    /// <summary>
                    /// These meter type values start at 1, not 0.
                    /// </summary>
                    public const byte FLD_OPM_METER_TYPE_1 = 1;
                    public const byte FLD_OPM_METER_TYPE_2 = 2;
                    public const byte FLD_OPM_METER_TYPE_3 = 3;
                    public const byte FLD_OPM_METER_TYPE_4 = 4;
                    public const byte FLD_OPM_METER_TYPE_5 = 5;
                    public MeterType()
                    {
                    }
				}

				/// <summary>
				/// These detector type values also start at 1, not 0.
				/// </summary>
				public class DetectorType
				{
                    public const byte FLD_OPM_DETECTOR_TYPE_SILICON = 1;
                    public const byte FLD_OPM_DETECTOR_TYPE_GERMANIUM = 2;
                    public const byte FLD_OPM_DETECTOR_TYPE_INGAAS = 3;
                    public const byte FLD_OPM_DETECTOR_TYPE_CATV = 4;
                    public DetectorType()
	                {
                    }
				}

				/// <summary>
				/// These eight flags fill the eight bits of one status byte, from 0x01 up to 0x80.
				/// A status of 0x03, for example, means ENABLED and STATUS_HIGH are both set, so
				/// each flag must be tested with AND, not compared for equality.
				/// </summary>
				public class OpmStatus
				{
                    public const byte FLD_OPM_ENABLED = 0x01;
                    public const byte FLD_OPM_STATUS_HIGH = 0x02;
                    public const byte FLD_OPM_STATUS_LOW = 0x04;
                    public const byte FLD_OPM_STATUS_CAL_BAD = 0x08;
                    public const byte FLD_OPM_STATUS_GAIN_FOUND = 0x10;
                    public const byte FLD_OPM_STATUS_UPDATE_RDY = 0x20;
                    public const byte FLD_OPM_STATUS_FREQ_FOUND = 0x40;
                    public const byte FLD_OPM_STATUS_OPCOMM_OFF = 0x80;
                    public OpmStatus()
                    {
                    }
				}
			}



			//-------------------------------
			//  Auto Test
			//-------------------------------
			public class AutoTest
			{
                /// <summary>
                /// The AutoTest field IDs are 3000 to 3014.
                /// </summary>
                public const ushort FLD_AT_PING                 = 3000;
                public const ushort FLD_AT_MAIN_OR_REMOTE       = 3001;
                public const ushort FLD_AT_LINK_STATUS          = 3002;
                public const ushort FLD_AT_METHOD               = 3003;
                public const ushort FLD_AT_PORT_ID              = 3004;
                public const ushort FLD_AT_CABLE_ID             = 3005;
                public const ushort FLD_AT_FIBER1_ID            = 3006;
                public const ushort FLD_AT_FIBER2_ID            = 3007;
                public const ushort FLD_AT_TEXT_MSG             = 3008;
                public const ushort FLD_AT_LENGTH               = 3009;
                /// <summary>
                /// Connection_Base.MainOperatingMode writes its byte to this field as a one-byte
                /// payload, and it does so only while the connection is open.
                /// </summary>
                public const ushort FLD_AT_MAIN_MODE            = 3010;
                public const ushort FLD_AT_MAIN_SERIAL_NUM      = 3011;
                public const ushort FLD_AT_LENGTH_GAIN          = 3012;
                public const ushort FLD_AT_OPM_DATA_FROM_REMOTE = 3013;
                public const ushort FLD_AT_REMOTE_SERIAL_NUM    = 3014;
                public AutoTest()
                {
                }

				/// <summary>
				/// These are the byte values for FLD_AT_MAIN_OR_REMOTE, where 0 means idle.
				/// </summary>
				public class MainOrRemote
				{
                    public const byte FLD_AT_MAIN_OR_REMOTE_IDLE    = 0;
                    public const byte FLD_AT_MAIN_OR_REMOTE_MAIN    = 1;
                    public const byte FLD_AT_MAIN_OR_REMOTE_REMOTE  = 2;
                    public MainOrRemote()
                    {
               		}
                }

				/// <summary>
				/// These are the byte values for FLD_AT_LINK_STATUS.
				/// </summary>
				public class LinkStatus
				{
                    public const byte FLD_AT_LINK_STATUS_IDLE       = 0;
                    public const byte FLD_AT_LINK_STATUS_SEARCHING  = 1;
                    public const byte FLD_AT_LINK_STATUS_CONNECTED  = 2;
                    public const byte FLD_AT_LINK_STATUS_LOOPBACK   = 3;
                    public LinkStatus()
					{
					}
				}

				/// <summary>
				/// These are the byte values for FLD_AT_METHOD.
				/// </summary>
				public class Method
				{
                    public const byte FLD_AT_METHOD_CABLE = 0;
                    public const byte FLD_AT_METHOD_PORT  = 1;
                    public Method()
					{
				   }
				}

				/// <summary>
				/// This nested class has the same name as the Connection_Base.MainOperatingMode
				/// property, but it only lists the values that property may send. Each value from 0
				/// to 3 fits in the single byte that the property writes.
				/// </summary>
				public class MainOperatingMode
				{
                    public const byte FLD_AT_MAIN_MODE_IDLE = 0;
                    public const byte FLD_AT_MAIN_MODE_AT   = 1;
                    public const byte FLD_AT_MAIN_MODE_OPM  = 2;
                    public const byte FLD_AT_MAIN_MODE_LS   = 3;
                    public MainOperatingMode()
					{
					}
				}
			}



			//------------------------------
			//  Power Management
			//------------------------------
			public class PowerMgt
			{
                /// <summary>
                /// The power management field IDs are 4000 to 4006.
                /// </summary>
                public const ushort FLD_PWR_VOLTAGE_REPORT      = 4000;
                public const ushort FLD_PWR_SOURCE              = 4001;
                public const ushort FLD_PWR_BATT_PERCENT        = 4002;
                public const ushort FLD_PWR_CHARGER_STATUS      = 4003;
                public const ushort FLD_PWR_FAST_CHARGE_TMR     = 4004;
                public const ushort FLD_PWR_TRICKLE_CHARGE_TMR  = 4005;
                public const ushort FLD_PWR_BATT_VOLTAGE        = 4006;
                public PowerMgt()
                {
                }

				/// <summary>
				/// These are the byte values for FLD_PWR_SOURCE, where 0 means no power source.
				/// </summary>
				public class Source
				{
                    public const byte FLD_PWR_SOURCE_OFF        = 0;
                    public const byte FLD_PWR_SOURCE_BATTERY    = 1;
                    public const byte FLD_PWR_SOURCE_EXTERNAL   = 2;
                    public Source()
					{
					}
				}
			}


			//--------------------------------
			//  Debug
			//--------------------------------
			public class Debug
			{
                /// <summary>
                /// The debug field IDs sit apart at 10000 and above, clear of every functional
                /// group.
                /// </summary>
                public const ushort DEBUG_LED1                 = 10000;
                public const ushort DEBUG_LED2                 = 10001;
                public Debug()
				{
				}
			}
		}





       //---------------------------------------
		//  Unique Command IDs
		//---------------------------------------
		public class IdCmd
		{
			/// <summary>
			/// Command IDs are ushort values in blocks of 1000 starting at 20000: General 20000,
			/// LightSource 21000, OPM 22000, AutoTest 23000 and PowerMgt 24000. Each block mirrors
			/// the field ID group of the same name, which sits 20000 lower.
			/// </summary>
			public IdCmd()
			{
			}
			//-----------------------------------
			//  General
			//-----------------------------------
			public class General
			{
				/// <summary>
				/// These are the general commands, from 20000 to 20002.
				/// </summary>
				public const ushort CMD_GEN_INIT_EE          = 20000;
				public const ushort CMD_GEN_WATCHDOG         = 20001;
				public const ushort CMD_SAVE_NVM             = 20002;
				public General()
				{
				}
			}

			//--------------------------------
			//  Light Source
			//--------------------------------
			public class LightSource
			{
				/// <summary>
				/// LightSource commands are numbered 21000 to 21002.
				/// </summary>
				public const ushort CMD_LS_ERASE_FACTORY     = 21000;
				public const ushort CMD_LS_LOAD_FACT_DFLTS   = 21001;
				public const ushort CMD_LS_REINIT            = 21002;
				public LightSource()
				{
				}
			}

			//---------------------------------
			//  Optical Power Meter
			//---------------------------------
			public class OPM
			{
				/// <summary>
				/// OPM commands are numbered 22000 to 22005.
				/// </summary>
				public const ushort CMD_OPM_ADD_WAVELENGTH   = 22000;
				public const ushort CMD_OPM_CAL_WAVELENGTH   = 22001;
				public const ushort CMD_OPM_SET_OFFSETS      = 22002;
                public const ushort CMD_OPM_ERASE_FACTORY          = 22003;
                public const ushort CMD_OPM_LOAD_FACT_DFLTS        = 22004;
                public const ushort CMD_OPM_REINIT                 = 22005;
				public OPM()
				{
				}
			}

            //--------------------------------
            //  Auto Test
            //--------------------------------
            public class AutoTest
            {
                /// <summary>
                /// AutoTest has one command, at 23000.
                /// </summary>
                public const ushort CMD_AT_MEASURE_LENGTH = 23000;
                public AutoTest()
                {
                }
            }

			//---------------------------------
			//  Power Management
			//----------------------------------
			public class PowerMgt
			{
				/// <summary>
				/// The power management commands are numbered 24000 to 24002.
				/// </summary>
				public const ushort CMD_PWR_POWER_DOWN       = 24000;
				public const ushort CMD_PWR_BATTERY_CHARGER  = 24001;
				public const ushort CMD_PWR_POWERKEY_ENABLE  = 24002;
				public PowerMgt() { }
			}
		}
	} //end class ProtoDefs
} //end namespace
