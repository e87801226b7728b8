/*
 * Splits one unframed device message into its header parts and, for text-bearing fields, an ASCII
 * string, then turns the ids into readable labels. The constructor or ProcessMessage fills the
 * private fields, and every property only reads those fields, so a decoder can be reused by
 * calling ProcessMessage again with a new message. The header holds a device id, a message id and
 * a two-byte field, command or error id, high byte first; anything from offset 4 on is data.
 * Labels depend on the message type: read, write and command messages name the field, and error
 * messages name the error code.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// Used to decode the messages that are returned from a device.
	/// </summary>
	public class MessageDecode : ProtoDefs
	{    
		private const int SIZEOF_MY_PAYLOAD_BUFFER = 100;

		/// <summary>
		/// Header values stored by ProcessMessage; they stay zero when the message was too short to
		/// hold them.
		/// </summary>
		private byte m_device_id;
	  	private byte m_message_id;
		/// <summary>
		/// Combined 16-bit id: a field id for read and write messages, a command id for command
		/// messages and an error code for error messages, as ErrorCode and FieldOrCommandIdString
		/// read it.
		/// </summary>
		private ushort m_fld_or_cmd_id;

		/// <summary>
		/// Holds a reference to the caller's array, not a copy, so later changes to that array show
		/// through Payload.
		/// </summary>
		private byte[] m_payload ;
		/// <summary>
		/// Empty after any ProcessMessage call that found no text, but null if the constructor
		/// received null or an empty array and so never called ProcessMessage.
		/// </summary>
		private string m_data_string;

		/// <summary>
		/// Constructs the decoder and processes the data, if any.
		/// </summary>
	  	public MessageDecode(byte[] data)
	  	{
			// Null or empty input skips decoding entirely and leaves every field at its default:
			// ids zero, Payload null and DataString null rather than empty. ProcessMessage reads
			// data.Length first, so calling it directly with null throws NullReferenceException.
			if (data!=null && data.Length>0)
				this.ProcessMessage(data);
	  	}

		/// <summary>
		/// Decodes the message.
		/// </summary>
	  	public bool ProcessMessage(byte[] data)
		{
			//Initialize
			m_device_id=0;
			// Every field is reset first so that a reused decoder never reports values left over
			// from an earlier, longer message.
			m_message_id=0;
			m_fld_or_cmd_id=0;
			m_payload=data;
			m_data_string=String.Empty;

			//Check data length
			if (data.Length<2) 
				return false;

			//populate device and msg id
			m_device_id = data[DEVICE_ID];
			// A two- or three-byte message still gets both ids stored before the length check
			// below returns false, and FieldOrCommandId then stays zero, so callers must check the
			// return value.
			m_message_id = data[MESSAGE_ID];

			//check data 
			if (data.Length<4) 
				return false;

			//populate field or cmd id
			m_fld_or_cmd_id = data[FLD_OR_CMD_H];
			// High byte first: with 0x03 at FLD_OR_CMD_H and 0xE9 at FLD_OR_CMD_L, the id becomes
			// 0x0300 after the shift and 0x03E9, or 1001, after the OR.
			m_fld_or_cmd_id <<= 8;
			m_fld_or_cmd_id |= data[FLD_OR_CMD_L];

			//populate data
			if (data.Length>4)
			{
				// Only the ids listed below carry text; for all other ids the data bytes stay
				// undecoded in Payload and DataString stays empty. The switch looks at the id
				// alone and not at the message type, so an error message whose code equals one of
				// these ids and has trailing bytes is also decoded as text.
				switch (m_fld_or_cmd_id)
				{
					case FLD_GEN_PROTOCOL_VERSION:
					case FLD_GEN_SERIAL_NUMBER :
					case FLD_GEN_MODEL_NUMBER :
					case FLD_GEN_DATE_OF_MFG :
					case FLD_GEN_FW_VERSION :
					case FLD_GEN_HW_VER_MAIN :
					case FLD_GEN_HW_VER_RCVR :
					case FLD_GEN_HW_VER_DISPLAY :
					case FLD_GEN_HW_VER_BATT :
					case FLD_GEN_FW_NAME:
					case FLD_GEN_FW_PART_NUM:
					case FLD_GEN_ERROR_STRING:
					case FLD_GEN_UPGRADE_DATE:
					case FLD_AT_PING:
					case FLD_AT_TEXT_MSG:
					case FLD_AT_MAIN_UNIT_SERNO:
					case FLD_AT_REMOTE_UNIT_SERNO:

						System.Text.Encoding encoder=System.Text.Encoding.ASCII;
                        // Every byte from offset 4 to the end is decoded, so a six-byte message
                        // yields a two-character string; this encoder turns bytes above 0x7F into
                        // '?' and keeps any NUL padding as '\0' characters.
                        m_data_string = encoder.GetString(data, 4, data.Length - 4);
                        break;

					default:
						break;    
				}
			}

			// True means at least the four header bytes were present, whether or not any text was
			// found.
			return true;
		}

		/// <summary>
		/// Retrieve the message payload (un-decoded).
		/// </summary>
	  	public byte[] Payload
	  	{  
			get 
			{ 
				// Returns the whole message as given, header bytes included, so its data starts at
				// offset 4.
				return m_payload;
	  		}
	  	}

		/// <summary>
		/// The device id.
		/// </summary>
	   	public byte DeviceId
	  	{  
			get 
			{ 
				return m_device_id; 
	  		}
	  	}

		/// <summary>
		/// Return the message Id.
		/// </summary>
		public byte MessageId
		{
			get
			{
				return m_message_id;
			}
		}

		/// <summary>
		/// Retrieve the message type in string format.
		/// </summary>
		public string MessageIdString
		{
			get
			{
				// Any message id that matches none of the four type constants maps to "Unknown".
				switch (m_message_id)
	 	 		{
					case MSG_READ:
						return "Read";
					case MSG_WRITE:
						return "Write";
					case MSG_CMD:
						return "Command";
					case MSG_ERROR:
						return "Error";
					default :
						return "Unknown" ;
	 	 		}
			}
		}

	  	/// <summary>
	  	/// Reports the combined id only for error messages, where that slot carries the error code,
	  	/// and 0 for every other type, so a zero here does not by itself show that an error-free
	  	/// reply arrived.
	  	/// </summary>
	  	public ushort ErrorCode
	  	{  
			get 
			{
				if (m_message_id==MSG_ERROR)
					return m_fld_or_cmd_id ;
				else
					return 0 ;
	  		}
	  	}

		/// <summary>
		/// Return the proper return value.
		/// </summary>
		public int ErrorCodeToReturnValue
		{
			get
			{
				// Because ErrorCode yields 0 for non-error messages, those are mapped exactly as
				// an error code of 0 would be; any code missing from this list falls to ERET_OK.
				switch (ErrorCode)
		 	 	{
					case ERR_BAD_CHECKSUM		: return ERET_BAD_CHECKSUM ; 
					case ERR_ID_INVALID			: return ERET_ID_INVALID ; 
					case ERR_WRITE_TO_READ_ONLY : return ERET_WRITE_TO_READ_ONLY ; 
					case ERR_NOT_SUPPORTED		: return ERET_NOT_SUPPORTED ; 
					case ERR_BLOCKED			: return ERET_BLOCKED ; 
					case ERR_BAD_CONTENT		: return ERET_BAD_CONTENT ; 
					default						: return ERET_OK ;
				}
			}
		}

		/// <summary>
	  	/// For Error packets, returns Message converted to string
		/// </summary>
	  	public string ErrorCodeString
	  	{  
			get 
			{
				// Non-error messages get an empty string, while an error message with an unlisted
				// code gets generic text, so callers can tell the two cases apart.
				if (m_message_id==MSG_ERROR)
				{
					switch (m_fld_or_cmd_id)
	 	 		 	{
						case ERR_BAD_CHECKSUM:
							return "Bad Checksum";
						case ERR_ID_INVALID:
							return "ID Invalid";
						case ERR_WRITE_TO_READ_ONLY:
							return "Write to read-only";
						case ERR_NOT_SUPPORTED:
							return "Not Supported";
						case ERR_BLOCKED:
							return "Blocked";
						case ERR_BAD_CONTENT:
							return "Bad Content";
						default:
							return "Unknown error code";
	 	 		 	}
				}

				return "" ;
	  		}
	  	}

		/// <summary>
		/// Return the field or command id.
		/// </summary>
	   	public ushort FieldOrCommandId
	  	{  
			get 
			{ 
				return m_fld_or_cmd_id; 
	  		}
	  	}

		/// <summary>
		/// Return field id in string format.    
		/// </summary>
		public string FieldOrCommandIdString
		{
			get 
			{
				// Read, command and write messages share one id table because the same slot holds
				// field ids for reads and writes and command ids for commands. C# rejects
				// duplicate case labels, so every constant and bare number in this switch must be
				// distinct, and a new id equal to an existing one will not compile.
				if (m_message_id == MSG_READ || m_message_id == MSG_CMD || m_message_id == MSG_WRITE)
				{
					switch (m_fld_or_cmd_id)
		 	 		{
						case FLD_GEN_PROTOCOL_VERSION:		return "GEN Protocol Version" ;
						case FLD_GEN_SERIAL_NUMBER :		return "GEN Serial Number" ;
						case FLD_GEN_MODEL_NUMBER :			return "GEN Model Number" ;
						case FLD_GEN_DATE_OF_MFG :			return "GEN Date Of Mfg" ;
						case FLD_GEN_FW_VERSION :			return "GEN Fw Version" ;
						case FLD_GEN_HW_VER_MAIN :			return "GEN Hw Ver Main" ;
						case FLD_GEN_HW_VER_RCVR :			return "GEN Hw Ver Rcvr" ;
						case FLD_GEN_HW_VER_DISPLAY :		return "GEN Hw Ver Display" ;
						case FLD_GEN_HW_VER_BATT :			return "GEN Hw Ver Batt" ;
						case FLD_GEN_TEMPERATURE :			return "GEN Temperature" ;
						case FLD_GEN_REAL_TIME_CLOCK :		return "GEN Real Time Clock" ;
						case FLD_GEN_BACKLIGHT :			return "GEN Backlight" ;
						case FLD_GEN_BEEPER :				return "GEN Beeper" ;
						case FLD_GEN_ENDIANNESS :			return "GEN Endianness" ;
						case FLD_GEN_NVM_DATA :				return "GEN Nvm Data" ;
						case FLD_GEN_REPORT_IDS :			return "GEN Report IDs";
						case FLD_GEN_REPORT	 :				return "GEN Report" ;
						case FLD_GEN_ERROR_STRING :			return "GEN Error String" ;
						case FLD_GEN_FPGA_VERSION : 		return "FPGA-Len Version" ;
						case FLD_GEN_FW_NAME :				return "GEN fw name" ;
						case FLD_GEN_FW_PART_NUM:			return "GEN fw part#" ;
						case FLD_GEN_APP_CHECKSUM :			return "GEN App checksum" ;
						case FLD_GEN_FACTORY_ADDR :			return "GEN fact addr" ;
						case FLD_GEN_FACTORY_SIZE :			return "GEN fact size" ;
						case FLD_GEN_APP_ADDR :				return "GEN App addr" ;
						case FLD_GEN_APP_SIZE :				return "GEN App size" ;
						case FLD_GEN_VECTORS :				return "GEN vectors" ;
						case FLD_GEN_UPGRADE_DATE : 		return "GEN Upgrade Date" ;
						case FLD_GEN_NVM_RW_SIZE :			return "GEN Nvm RW Size";
						case FLD_GEN_NVM_NUM_WRITTEN :		return "GEN Nvm Num Written";
						case FLD_GEN_LOW_WRITTEN :			return "GEN LOW Written";
						case FLD_GEN_HIGH_WRITTEN	 :		return "GEN HIGH Written";
						case FLD_GEN_CALDATE :				return "GEN CalDate";
                        case FLD_GEN_ERR_AVAILABLE:         return "GEN ErrAvail";

						case FLD_LS_FIBER_TYPE :			return "LS Fiber Type";
						case FLD_LS_WAVELENGTH_INDEX :		return "LS WaveLength Index";
						case FLD_LS_OPERATING_MODE :		return "LS Operating Mode";
						case FLD_LS_WAVE_ID_SETTINGS :		return "LS Wave ID Settings";
						case FLD_LS_LASER_SAFETY_STATUS :	return "LS Laser Safety Status";
						case FLD_LS_TEXT_MSG_OUTPUT :		return "LS Text Message OUT";
						case FLD_LS_LASER_CURRENT :			return "LS Current";
						// This case and the other bare numbers below match a literal value rather
						// than a named constant, so renumbering constants does not move them.
						case 1007 :							return "LS DAC Value";
						case FLD_LS_OUTPUT_TONE :			return "LS Output Tone";
						case FLD_LS_LASER_CAL_FACTOR:		return "LS Cal Factor";
						case FLD_LS_WAVE_COUNT:				return "LS Wave Count";
						case FLD_LS_DAC_HI:					return "LS Dac HI";  
						case FLD_LS_DAC_LO:					return "LS Dac LOW";
						case FLD_LS_WAVE_ID_MODE:			return "LS WaveId mode";
						case FLD_LS_FACTORY_ADDR:			return "LS Factory Addr";
						case FLD_LS_FACTORY_SIZE:			return "LS Factory Size";
						case FLD_LS_LASER_ENABLE:			return "LS Laser Enable";
						case FLD_LS_LED_ENABLE:				return "LS Led Enable";
						case FLD_LS_WAVEX_ENABLE:			return "LS WaveX Enable";
						case 1019:							return "LS DAC";
						case FLD_LS_POT:					return "LS DPOT";
						case FLD_LS_LASER_WAVE_LITERAL		: return "LS Wave Literal" ;
						case FLD_LS_LASER_DAC_ON_OFF_BITS	: return "LS DAC on off Bits" ;
						case FLD_LS_LASER_DAC_CAL_IS_ON		: return "LS DAC CalIsOn" ;

						case FLD_OPM_GAIN :					return "OPM Gain";
						case FLD_OPM_DATA :					return "OPM Data";
						case FLD_OPM_TEXT_MSG_INPUT :		return "OPM Text Message IN";
						case FLD_OPM_WAVE_ID_INPUT :		return "OPM Wave ID IN";
						case FLD_OPM_DETECTED_FREQUENCY:	return "OPM Detected Freq";
						case FLD_OPM_FREQUENCY_RAW_CNTS:	return "OPM Freq raw cnts";
						case FLD_OPM_FREQ_DETECT_SETTINGS:	return "OPM Freq Detect Set";
						case FLD_OPM_REPORT :				return "OPM Report";
						case FLD_OPM_OPERATING_MODE :		return "OPM Operating mode";
						case FLD_OPM_WAVELENGTH_INDEX :		return "OPM Wavelength Index";
						case FLD_OPM_CAL_FACTOR :			return "OPM Cal Factor";
						case FLD_OPM_WAVE_ID_SETUP :		return "OPM Wave ID Setup";
						case FLD_OPM_METER_TYPE :			return "OPM Meter Type";
						case FLD_OPM_DETECTOR_TYPE :		return "OPM Detector Type";
						case FLD_OPM_STATUS :				return "OPM Status";
						case FLD_OPM_LOW_LIMIT :			return "OPM Low Limit";
						case FLD_OPM_HIGH_LIMIT :			return "OPM High Limit";
						case FLD_OPM_OPCOMM_SHUTOFF :		return "OPM Opcomm Shutoff";
						case FLD_OPM_WAVELENGTH_COUNT :		return "OPM Wavelength count";
						case FLD_OPM_AD_RANGE :				return "OPM A/D Range";
						case FLD_OPM_OFFSET :				return "OPM Offset";
						case FLD_OPM_TRANS_IMPED:			return "OPM TransImped";
						case FLD_OPM_ONCHIP_OFFSET:			return "OPM OnChip Offset";
						case FLD_OPM_MIN_AD:				return "OPM Min AD" ;
						case FLD_OPM_MAX_AD:				return "OPM Max AD" ;
						case FLD_OPM_FACTORY_ADDR:			return "OPM Factory Addr";
						case FLD_OPM_FACTORY_SIZE:			return "OPM Factory Size";
						case FLD_OPM_OPM_ENABLE:			return "OPM OPM Enable";
						case FLD_OPM_RCVR_POWER:			return "OPM Rcvr Power";
						case FLD_OPM_WAVE_LITERAL	:		return "OPM Wave Literal" ; 


						case FLD_AT_PING						: return "AT Ping" ;
						case FLD_AT_MAIN_OR_REMOTE				: return "AT MainOrRemote" ;
						case FLD_AT_LINK_STATUS					: return "AT Link Status" ;
						case FLD_AT_METHOD						: return "AT Method" ;
						case FLD_AT_PORT_ID						: return "AT Port ID" ;
						case FLD_AT_CABLE_ID					: return "AT Cable ID" ;
						case FLD_AT_FIBER1_ID					: return "AT Fiber1 ID" ;
						case FLD_AT_FIBER2_ID					: return "AT Fiber2 ID" ;
						case FLD_AT_TEXT_MSG					: return "AT Text Msg" ;
						case FLD_AT_LENGTH						: return "AT Length" ;
						case FLD_AT_MAIN_MODE					: return "AT Main Mode" ;
						case FLD_AT_MAIN_UNIT_SERNO				: return "AT Main Unit Ser#" ;
						case FLD_AT_LENGTH_GAIN					: return "AT Length Gain" ;
						case FLD_AT_OPM_FROM_REMOTE				: return "AT OPM from remote" ;
						case FLD_AT_REMOTE_UNIT_SERNO			: return "AT Remote Unit Ser#" ;
						case FLD_AT_FPGA_PIN_STATUS				: return "AT FPGA PIN status" ;
						case FLD_AT_FPGA_MON_STATUS				: return "AT FPGA Mon status" ;
						case FLD_AT_FPGA_LATCH_SETUP			: return "AT FPGA Latch Setup" ;
						case FLD_AT_FPGA_LATCH1					: return "AT FPGA Latch1" ;
						case FLD_AT_FPGA_LATCH2					: return "AT FPGA Latch2" ;
						case FLD_AT_FPGA_LATCH3					: return "AT FPGA Latch3" ;
						case FLD_AT_FPGA_LATCH4					: return "AT FPGA Latch4" ;
						case FLD_AT_FPGA_LENGTH					: return "AT FPGA Length" ;
						case FLD_AT_REMOTE_POWER				: return "AT Remote Power" ;
						case FLD_AT_SETUP						: return "AT Setup" ;
						case FLD_AT_CONTEXT						: return "AT Context" ;
						case FLD_AT_TEST_STATUS					: return "AT TestStatus" ;
						case FLD_AT_TEST_RESULTS				: return "AT TestResults" ;
						case FLD_AT_TIME_LINK					: return "AT Time Link" ;
						case FLD_AT_TIME_TEST					: return "AT Time Test" ;
						case FLD_AT_TIME_TEST_REMOTE			: return "AT Time Test Rmt" ;
						case FLD_AT_MSG_RCVD					: return "AT MsgRcvd" ;
						case FLD_AT_TIME_LINK_REMOTE			: return "AT Time Link Rmt" ;
						case FLD_AT_SETUP_WAVES					: return "AT SetupWaves" ;
						case FLD_AT_TEST_ERROR					: return "AT TestError" ;
						case FLD_AT_MAIN_LOC					: return "AT Main Loc" ;
						case FLD_AT_MAIN_OPERATION				: return "AT Main Oper" ;
						case FLD_AT_RMT_LOC						: return "AT Rmt Loc" ;
						case FLD_AT_RMT_OPERATION				: return "AT Rmt Oper" ;
						case FLD_AT_JOB_ID						: return "AT JobID" ;
						case FLD_AT_RULE						: return "AT Rule" ;
						case FLD_AT_REF_TAKEN					: return "AT RefTaken" ;
						case FLD_AT_INIT_PING					: return "AT InitialPing" ;
						case FLD_AT_READY						: return "AT Ready" ;
						case FLD_AT_REMOTE_REQUSTS				: return "AT Rmt Requets" ;
						case FLD_AT_REMOTE_ACTUAL				: return "AT Rmt Actual" ;
						case FLD_AT_MSG_TX_BUSY					: return "AT MsgTxBusy" ;
						case FLD_AT_NEW_CONTEXT_HERE			: return "AT NewContextHere" ;
						case FLD_AT_CONTEXT_TX_PENDING			: return "AT ContextTxPending" ;
						case FLD_AT_REM_HAS_INFO				: return "AT RemHasInfo" ;
						case FLD_AT_REM_LINK_CONTEXT			: return "AT RemContext" ;

						case FLD_PWR_SUPPLY_VOLTAGE				: return "PWR Voltage Report" ;
						case FLD_PWR_SOURCE						: return "PWR Source" ;
						case FLD_PWR_BATTERY_PERCENT			: return "PWR Battery Percent" ;
						case FLD_PWR_CHARGER					: return "PWR Charger Status" ;
						case FLD_PWR_FAST_CHARGE_TIMER			: return "PWR Fast Charge Tmr" ;
						case FLD_PWR_TRICKLE_CHARGE_TIMER		: return "PWR Trickle Charge Tmr" ;
						case FLD_PWR_BATTERY_VOLTAGE			: return "PWR Battery Voltage" ;

						case FLD_DBG_LED1						: return "DBG LED1" ;
						case FLD_DBG_LED2						: return "DBG LED2" ;
						case FLD_DBG_SWITCH1					: return "DBG Switch1" ;
						case FLD_DBG_SWITCH2					: return "DBG Switch2" ;
						case FLD_DBG_ADSTUDY_FLAG				: return "DBG AdStudy Flag" ;
						case FLD_DBG_LASER_MONITOR				: return "DBG Laser Monitor" ;
						case FLD_DBG_FE_OUTPUT					: return "DBG FE Output" ;
						case FLD_DBG_AD_AVERAGE					: return "DBG AD Average" ;
						case FLD_DBG_TEMPCNTS					: return "DBG Temp Cnts" ;  

						// 20002 and 20009 return the same label, so the label alone cannot tell
						// these two commands apart.
						case 20002								: return "GEN Save NVM" ;
						case COM_GEN_ERASE_1_SECTOR				: return "GEN Erase 1sector" ;
						case COM_GEN_ERASE_APP					: return "GEN Erase App" ;
						case COM_GEN_ERASE_FACTORY				: return "GEN Erase Fact" ;
						case COM_GEN_ERASE_VECTORS				: return "GEN Erase vectors" ;
						case COM_GEN_UPGRADE_STARTED			: return "GEN Upgrade Start" ;
						case COM_GEN_UPGRADE_COMPLETE			: return "GEN Upgrade End" ;
						case 20009								: return "GEN Save NVM" ;
						case COM_GEN_SOFT_RESET					: return "GEN SoftReset" ;
						case FLD_GEN_TEMP_OFFSET				: return "GEN Temp Offset" ;

						case COM_LS_ERASE_FACTORY_DEFS			: return "LS Erase Fact Defaults" ;
						case COM_LS_LOAD_FACTORY_DEFS			: return "LS Load Fact Defaults" ;
						case COM_LS_REINIT						: return "LS ReInit" ;

						case COM_OPM_ADD_WAVELENGTH				: return "OPM Add Wavelength" ;
						case COM_OPM_CAL_WAVELENGTH				: return "OPM Cal Wavelength" ;
						case COM_OPM_SET_GAIN_OFFSETS			: return "OPM Set Gain Offsets" ;
						case COM_OPM_ERASE_FACTORY_DEFS			: return "OPM Erase Fact Defaults" ;
						case COM_OPM_LOAD_FACTORY_DEFS			: return "OPM Load Fact Defaults" ;
						case COM_OPM_REINIT						: return "OPM ReInit" ;

						case COM_AT_CMD_MEASURE_LOSS			: return "AT Cmd Measure Loss" ;
						case COM_AT_CMD_MEASURE_LENGTH			: return "AT Cmd Length" ;
						case COM_AT_CMD_RUN_TEST				: return "AT Run Test" ;
						case COM_AT_CMD_CLEAR_STATS				: return "AT Clr Stats" ;

						case COM_DEBUG_SET_LOSS_RELAY			: return "DEBUG Set Loss Relay" ;
						case COM_DEBUG_SET_LENGTH_RELAY			: return "DEBUG Set Length Relay" ;
						case COM_DEBUG_SET_SM_RELAY				: return "DEBUG Set SM Relay" ;
						case COM_DEBUG_SET_MM_RELAY				: return "DEBUG Set MM Relay" ;

						// Ids missing from the table still get a label, so an empty result from
						// this property always means the message id matched none of the four type
						// constants.
						default									: return "Unknown" ;
		 	 		}
				}
				else
				{
					if (m_message_id ==  MSG_ERROR)
					{
						// Error messages reuse ErrorCodeString, so this one property gives either
						// a field name or an error description, depending on the message type.
						return ErrorCodeString ;
					}
				}

				return "" ;
			}
		}

		/// <summary>
		/// Retrieve the string part of the message, if it exists.
		/// </summary>
		public string DataString
		{
			get
			{
				// Empty for non-text fields and for text fields whose message had no bytes after
				// the header; null only when the constructor skipped decoding.
				return m_data_string;
			}
		}
	}
}
