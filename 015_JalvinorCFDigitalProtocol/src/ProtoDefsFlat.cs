/*
 * Flat protocol names that MessageDecode and Con_Digital read straight from ProtoDefs, and the
 * message, reply and error enums that Jalvinor_Serial_Connection casts. Values are taken from the
 * nested IdMsg, IdField and IdCmd blocks; where the flat name differs (FW_VERSION, CALDATE,
 * FW_PART_NUM, ...) it points at the nested constant of the same id.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// Message type byte of a request.
	/// </summary>
	public enum MessageType : byte
	{
		/// <summary>
		/// Each member takes its value from the nested IdMsg constant, so the enum holds no numbers
		/// of its own. Because the base type is byte, a nested id that does not fit in a byte makes
		/// this line fail to compile rather than wrap.
		/// </summary>
		Read_Field = ProtoDefs.IdMsg.MSGID_READ_FIELD,
		Write_Field = ProtoDefs.IdMsg.MSGID_WRITE_FIELD,
		Command = ProtoDefs.IdMsg.MSGID_COMMAND
	}

	/// <summary>
	/// Message type byte of a good reply; a reply echoes the request's type.
	/// </summary>
	public enum MessageTypeRx : byte
	{
		/// <summary>
		/// The members share values with MessageType one for one, so casting a request's type byte
		/// to MessageTypeRx names the matching good reply: Read_Field casts to Read_Reply,
		/// Write_Field to Write_OK and Command to Command_OK. MSG_ERROR has no member here, so
		/// casting an error reply's type byte gives an unnamed value.
		/// </summary>
		Read_Reply = ProtoDefs.IdMsg.MSGID_READ_FIELD,
		Write_OK = ProtoDefs.IdMsg.MSGID_WRITE_FIELD,
		Command_OK = ProtoDefs.IdMsg.MSGID_COMMAND
	}

	/// <summary>
	/// Error codes of an error reply as the request loops handle them (values as their comments give).
	/// </summary>
	public enum ErrorId : ushort
	{
		/// <summary>
		/// Zero marks success and has no nested constant behind it. The other members reuse codes
		/// from IdMsg.ErrorCodeIDs, so a ushort error code read from a reply casts to ErrorId
		/// directly. A code equal to none of these members casts to a value that no member names.
		/// </summary>
		Command_Success = 0,
		Command_NotProcessed = ProtoDefs.IdMsg.ErrorCodeIDs.MSG_ERR_BAD_CHECKSUM,
		Command_Invalid_Read_Only = ProtoDefs.IdMsg.ErrorCodeIDs.MSG_ERR_BLOCKED,
		Command_Invalid_Data_Content = ProtoDefs.IdMsg.ErrorCodeIDs.MSG_ERR_BAD_CONTENT
	}

	public partial class ProtoDefs
	{
		// message layout (offsets into an unframed message)
		public const int DEVICE_ID = 0;
		/// <summary>
		/// Offsets count from the device byte at 0, so MESSAGE_ID is the second byte of a message
		/// and holds one of the MSG_ type bytes below.
		/// </summary>
		public const int MESSAGE_ID = 1;
		/// <summary>
		/// The 16-bit field or command id takes the two bytes at offsets 2 and 3, and the flat FLD_
		/// and COM_ ids below are ushort to match. A field id and a command id therefore sit in the
		/// same place, and only the byte at MESSAGE_ID tells which kind the id is.
		/// </summary>
		public const int FLD_OR_CMD_H = 2;
		public const int FLD_OR_CMD_L = 3;
		/// <summary>
		/// Data starts right after the id, so a message with no data is 4 bytes long and one with n
		/// data bytes is 4 + n long; 2 data bytes occupy offsets 4 and 5.
		/// </summary>
		public const int MESSAGE_DATA = 4;

		// message types
		public const byte MSG_READ = IdMsg.MSGID_READ_FIELD;
		/// <summary>
		/// MSG_READ, MSG_WRITE and MSG_CMD have the same values as the MessageType members, since
		/// both come from the same IdMsg constants. Code that mixes these flat bytes with the enums
		/// compares equal values.
		/// </summary>
		public const byte MSG_WRITE = IdMsg.MSGID_WRITE_FIELD;
		public const byte MSG_CMD = IdMsg.MSGID_COMMAND;
		/// <summary>
		/// MSG_ERROR is the only type byte here with no enum member. A decoder that casts the type
		/// byte to MessageTypeRx has to compare against this value itself to spot an error reply.
		/// </summary>
		public const byte MSG_ERROR = IdMsg.MSGID_ERROR;

		// error codes of an error message, and the return values they map to
		public const ushort ERR_BAD_CHECKSUM = IdMsg.ErrorCodeIDs.MSG_ERR_BAD_CHECKSUM;
		/// <summary>
		/// Error codes are ushort, matching ErrorId, while the ERET_ return values below are int.
		/// Each ERR_ name has an ERET_ partner with the same suffix.
		/// </summary>
		public const ushort ERR_ID_INVALID = IdMsg.ErrorCodeIDs.MSG_ERR_ID_INVALID;
		public const ushort ERR_WRITE_TO_READ_ONLY = IdMsg.ErrorCodeIDs.MSG_ERR_WRITE_2_READ_ONLY;
		public const ushort ERR_NOT_SUPPORTED = IdMsg.ErrorCodeIDs.MSG_ERR_NOT_SUPPORTED;
		public const ushort ERR_BLOCKED = IdMsg.ErrorCodeIDs.MSG_ERR_BLOCKED;
		public const ushort ERR_BAD_CONTENT = IdMsg.ErrorCodeIDs.MSG_ERR_BAD_CONTENT;

		/// <summary>
		/// ERET_OK is the one return value with no error-code partner. Like
		/// ErrorId.Command_Success, it is written here as 0 rather than taken from ReturnValues.
		/// </summary>
		public const int ERET_OK = 0;
		/// <summary>
		/// The other return values come from ReturnValues, not from the error codes, so
		/// ERET_BAD_CHECKSUM and ERR_BAD_CHECKSUM need not be equal. A received error code cannot
		/// be passed on as a return value unless the two tables agree, so it is translated by name.
		/// </summary>
		public const int ERET_BAD_CHECKSUM = ReturnValues.P_RET_BAD_CHECKSUM;
		public const int ERET_ID_INVALID = ReturnValues.P_RET_ID_INVALID;
		public const int ERET_WRITE_TO_READ_ONLY = ReturnValues.P_RET_WRITE_2_READ_ONLY;
		public const int ERET_NOT_SUPPORTED = ReturnValues.P_RET_NOT_SUPPORTED;
		public const int ERET_BLOCKED = ReturnValues.P_RET_BLOCKED;
		public const int ERET_BAD_CONTENT = ReturnValues.P_RET_BAD_CONTENT;

		/// <summary>
		/// This is the byte value for big-endian order in the FLD_GEN_ENDIANNESS field. It is a
		/// byte, not a ushort id like the fields around it, and it is the only endianness value
		/// given a flat name here.
		/// </summary>
		public const byte ENDIAN_BIG = IdField.General.BigOrLittleEndian.FLD_GEN_ENDIANNESS_BIG;

		// general fields
		public const ushort FLD_GEN_PROTOCOL_VERSION = IdField.General.FLD_GEN_PROTOCOL_VERSION;
		/// <summary>
		/// Every flat field id is const, so the compiler copies its value into each assembly that
		/// uses it. After a nested IdField value changes, every assembly that reads these names
		/// must be rebuilt to see the new id.
		/// </summary>
		public const ushort FLD_GEN_SERIAL_NUMBER = IdField.General.FLD_GEN_SERIAL_NUMBER;
		public const ushort FLD_GEN_MODEL_NUMBER = IdField.General.FLD_GEN_MODEL_NUMBER;
		public const ushort FLD_GEN_DATE_OF_MFG = IdField.General.FLD_GEN_DATE_OF_MFG;
		/// <summary>
		/// Here and below, many flat names differ from their nested source, as FLD_GEN_FW_VERSION
		/// differs from FLD_GEN_FW_VER. When tracing an id back to IdField, search for the nested
		/// name on the right-hand side.
		/// </summary>
		public const ushort FLD_GEN_FW_VERSION = IdField.General.FLD_GEN_FW_VER;
		public const ushort FLD_GEN_HW_VER_MAIN = IdField.General.FLD_GEN_HW_VER_MAIN;
		public const ushort FLD_GEN_HW_VER_RCVR = IdField.General.FLD_GEN_HW_VER_RCVR;
		public const ushort FLD_GEN_HW_VER_DISPLAY = IdField.General.FLD_GEN_HW_VER_DISP;
		public const ushort FLD_GEN_HW_VER_BATT = IdField.General.FLD_GEN_HW_VER_BATT;
		public const ushort FLD_GEN_TEMPERATURE = IdField.General.FLD_GEN_TEMPERATURE;
		public const ushort FLD_GEN_REAL_TIME_CLOCK = IdField.General.FLD_GEN_RTC;
		public const ushort FLD_GEN_BACKLIGHT = IdField.General.FLD_GEN_BACKLIGHT;
		public const ushort FLD_GEN_BEEPER = IdField.General.FLD_GEN_BEEPER;
		public const ushort FLD_GEN_ENDIANNESS = IdField.General.FLD_GEN_ENDIANNESS;
		public const ushort FLD_GEN_NVM_DATA = IdField.General.FLD_GEN_NVM_DATA;
		public const ushort FLD_GEN_REPORT_IDS = IdField.General.FLD_GEN_REPORT_IDS;
		public const ushort FLD_GEN_REPORT = IdField.General.FLD_GEN_REPORT;
		public const ushort FLD_GEN_ERROR_STRING = IdField.General.FLD_GEN_ERROR_STRING;
		public const ushort FLD_GEN_FPGA_VERSION = IdField.General.FLD_FPGA_LEN_FW_VER;
		public const ushort FLD_GEN_FW_NAME = IdField.General.FLD_GEN_FW_NAME;
		public const ushort FLD_GEN_FW_PART_NUM = IdField.General.FLD_GEN_FW_PN;
		public const ushort FLD_GEN_APP_CHECKSUM = IdField.General.FLD_GEN_APP_CHECK;
		public const ushort FLD_GEN_FACTORY_ADDR = IdField.General.FLD_GEN_APP_FACTORY_ADDRESS;
		public const ushort FLD_GEN_FACTORY_SIZE = IdField.General.FLD_GEN_APP_FACTORY_SIZE;
		public const ushort FLD_GEN_APP_ADDR = IdField.General.FLD_GEN_APP_CODE_ADDRESS;
		public const ushort FLD_GEN_APP_SIZE = IdField.General.FLD_GEN_APP_CODE_SIZE;
		public const ushort FLD_GEN_VECTORS = IdField.General.FLD_GEN_APP_VECTOR;
		public const ushort FLD_GEN_UPGRADE_DATE = IdField.General.FLD_GEN_APP_UPGRADE_DATE;
		public const ushort FLD_GEN_NVM_RW_SIZE = IdField.General.FLD_GEN_NVM_RW_SIZE;
		public const ushort FLD_GEN_NVM_NUM_WRITTEN = IdField.General.FLD_GEN_NVM_NUM_WRITTEN;
		public const ushort FLD_GEN_LOW_WRITTEN = IdField.General.FLD_GEN_NVM_WR_LOWEST;
		public const ushort FLD_GEN_HIGH_WRITTEN = IdField.General.FLD_GEN_NVM_WR_HIGHEST;
		public const ushort FLD_GEN_CALDATE = IdField.General.FLD_GEN_CAL_DATE;
		public const ushort FLD_GEN_ERR_AVAILABLE = IdField.General.FLD_GEN_ERR_AVAIL;
		public const ushort FLD_GEN_TEMP_OFFSET = IdCmd.General.CMD_RECORD_TEMP_OFFSET;

		// light source fields
		public const ushort FLD_LS_FIBER_TYPE = IdField.LightSource.FLD_LS_FIBER_TYPE;
		/// <summary>
		/// Light source ids come from IdField.LightSource. Nothing here checks that they differ
		/// from the general, OPM or autotest ids, and a switch over flat names from two groups
		/// fails to compile if two of them share a value.
		/// </summary>
		public const ushort FLD_LS_WAVELENGTH_INDEX = IdField.LightSource.FLD_LS_WAVELENGTH_INDEX;
		public const ushort FLD_LS_OPERATING_MODE = IdField.LightSource.FLD_LS_OPERATING_MODE;
		public const ushort FLD_LS_WAVE_ID_SETTINGS = IdField.LightSource.FLD_LS_WAVE_ID_SETTINGS;
		public const ushort FLD_LS_LASER_SAFETY_STATUS = IdField.LightSource.FLD_LS_SAFETY_STATUS;
		public const ushort FLD_LS_TEXT_MSG_OUTPUT = IdField.LightSource.FLD_LS_SEND_MSG;
		public const ushort FLD_LS_LASER_CURRENT = IdField.LightSource.FLD_LS_CURRENT;
		public const ushort FLD_LS_OUTPUT_TONE = IdField.LightSource.FLD_LS_OUTPUT_TONE;
		public const ushort FLD_LS_LASER_CAL_FACTOR = IdField.LightSource.FLD_LS_CAL_FACTOR;
		public const ushort FLD_LS_WAVE_COUNT = IdField.LightSource.FLD_LS_WAVELENGTH_COUNT;
		public const ushort FLD_LS_DAC_HI = IdField.LightSource.FLD_LS_DAC_HIVALUE;
		public const ushort FLD_LS_DAC_LO = IdField.LightSource.FLD_LS_DAC_LOWVALUE;
		public const ushort FLD_LS_WAVE_ID_MODE = IdField.LightSource.FLD_LS_WAVE_ID_MODE;
		public const ushort FLD_LS_FACTORY_ADDR = IdField.LightSource.FLD_LS_FACTORY_ADDRESS;
		public const ushort FLD_LS_FACTORY_SIZE = IdField.LightSource.FLD_LS_FACTORY_SIZE;
		public const ushort FLD_LS_LASER_ENABLE = IdField.LightSource.FLD_LS_LASER_ENABLE;
		public const ushort FLD_LS_LED_ENABLE = IdField.LightSource.FLD_LS_LED_ENABLE;
		public const ushort FLD_LS_WAVEX_ENABLE = IdField.LightSource.FLD_LS_WAVEX_ENABLE;
		public const ushort FLD_LS_POT = IdField.LightSource.FLD_LS_DIRECT_DPOT;
		public const ushort FLD_LS_LASER_WAVE_LITERAL = IdField.LightSource.FLD_LS_WAVELENGTH_LITERAL;
		public const ushort FLD_LS_LASER_DAC_ON_OFF_BITS = IdField.LightSource.FLD_LS_DAC_CAL_ONOFF;
		public const ushort FLD_LS_LASER_DAC_CAL_IS_ON = IdField.LightSource.FLD_LS_DAC_CAL_ISON;

		// power meter fields
		public const ushort FLD_OPM_GAIN = IdField.OPM.FLD_OPM_GAIN;
		/// <summary>
		/// The ushort type makes each line a checked constant conversion. A nested IdField.OPM
		/// value that does not fit in ushort is a compile error here, not a silently truncated id.
		/// </summary>
		public const ushort FLD_OPM_DATA = IdField.OPM.FLD_OPM_DATA;
		public const ushort FLD_OPM_TEXT_MSG_INPUT = IdField.OPM.FLD_OPM_RCVD_MSG;
		public const ushort FLD_OPM_WAVE_ID_INPUT = IdField.OPM.FLD_OPM_WAVE_ID;
		public const ushort FLD_OPM_DETECTED_FREQUENCY = IdField.OPM.FLD_OPM_DETECTED_FREQ;
		public const ushort FLD_OPM_FREQUENCY_RAW_CNTS = IdField.OPM.FLD_OPM_FREQ_COUNTS;
		public const ushort FLD_OPM_FREQ_DETECT_SETTINGS = IdField.OPM.FLD_OPM_FREQ_DET_SETTINGS;
		public const ushort FLD_OPM_REPORT = IdField.OPM.FLD_OPM_REPORT;
		public const ushort FLD_OPM_OPERATING_MODE = IdField.OPM.FLD_OPM_MODE_MASK;
		public const ushort FLD_OPM_WAVELENGTH_INDEX = IdField.OPM.FLD_OPM_WAVELENGTH_INDEX;
		public const ushort FLD_OPM_CAL_FACTOR = IdField.OPM.FLD_OPM_CAL_FACTOR;
		public const ushort FLD_OPM_WAVE_ID_SETUP = IdField.OPM.FLD_OPM_WAVEID_SETUP;
		public const ushort FLD_OPM_METER_TYPE = IdField.OPM.FLD_OPM_METER_TYPE;
		public const ushort FLD_OPM_DETECTOR_TYPE = IdField.OPM.FLD_OPM_DETECTOR_TYPE;
		public const ushort FLD_OPM_STATUS = IdField.OPM.FLD_OPM_STATUS;
		public const ushort FLD_OPM_LOW_LIMIT = IdField.OPM.FLD_OPM_LOW_LIMIT;
		public const ushort FLD_OPM_HIGH_LIMIT = IdField.OPM.FLD_OPM_HIGH_LIMIT;
		public const ushort FLD_OPM_OPCOMM_SHUTOFF = IdField.OPM.FLD_OPM_OPCOM_SHUTOFF;
		public const ushort FLD_OPM_WAVELENGTH_COUNT = IdField.OPM.FLD_OPM_WAVELENGTH_COUNT;
		public const ushort FLD_OPM_AD_RANGE = IdField.OPM.FLD_OPM_AD_RANGE;
		public const ushort FLD_OPM_OFFSET = IdField.OPM.FLD_OPM_OFFSET;
		public const ushort FLD_OPM_TRANS_IMPED = IdField.OPM.FLD_OPM_TRANSIMP;
		public const ushort FLD_OPM_ONCHIP_OFFSET = IdField.OPM.FLD_OPM_ONCHIP_OFFSET;
		public const ushort FLD_OPM_MIN_AD = IdField.OPM.FLD_OPM_MIN_AD;
		public const ushort FLD_OPM_MAX_AD = IdField.OPM.FLD_OPM_MAX_AD;
		public const ushort FLD_OPM_FACTORY_ADDR = IdField.OPM.FLD_OPM_FACTORY_ADDRESS;
		public const ushort FLD_OPM_FACTORY_SIZE = IdField.OPM.FLD_OPM_FACTORY_SIZE;
		public const ushort FLD_OPM_OPM_ENABLE = IdField.OPM.FLD_OPM_OPM_ENABLE;
		public const ushort FLD_OPM_RCVR_POWER = IdField.OPM.FLD_OPM_RCVR_POWER;
		public const ushort FLD_OPM_WAVE_LITERAL = IdField.OPM.FLD_OPM_WAVELENGTH_LITERAL;

		// autotest fields
		public const ushort FLD_AT_PING = IdField.AutoTest.FLD_AT_PING;
		/// <summary>
		/// Autotest ids come from IdField.AutoTest. A few flat names drop or change words of their
		/// nested source, such as FLD_AT_TIME_LINK from FLD_AT_TIME_CONNECTION and FLD_AT_RULE from
		/// FLD_AT_RULE_STRING.
		/// </summary>
		public const ushort FLD_AT_MAIN_OR_REMOTE = IdField.AutoTest.FLD_AT_MAIN_OR_REMOTE;
		public const ushort FLD_AT_LINK_STATUS = IdField.AutoTest.FLD_AT_LINK_STATUS;
		public const ushort FLD_AT_METHOD = IdField.AutoTest.FLD_AT_METHOD;
		public const ushort FLD_AT_PORT_ID = IdField.AutoTest.FLD_AT_PORT_ID;
		public const ushort FLD_AT_CABLE_ID = IdField.AutoTest.FLD_AT_CABLE_ID;
		public const ushort FLD_AT_FIBER1_ID = IdField.AutoTest.FLD_AT_FIBER1_ID;
		public const ushort FLD_AT_FIBER2_ID = IdField.AutoTest.FLD_AT_FIBER2_ID;
		public const ushort FLD_AT_TEXT_MSG = IdField.AutoTest.FLD_AT_TEXT_MSG;
		public const ushort FLD_AT_LENGTH = IdField.AutoTest.FLD_AT_LENGTH;
		public const ushort FLD_AT_MAIN_MODE = IdField.AutoTest.FLD_AT_MAIN_MODE;
		public const ushort FLD_AT_MAIN_UNIT_SERNO = IdField.AutoTest.FLD_AT_MAIN_SERIAL_NUM;
		public const ushort FLD_AT_LENGTH_GAIN = IdField.AutoTest.FLD_AT_LENGTH_GAIN;
		public const ushort FLD_AT_OPM_FROM_REMOTE = IdField.AutoTest.FLD_AT_OPM_DATA_FROM_REMOTE;
		public const ushort FLD_AT_REMOTE_UNIT_SERNO = IdField.AutoTest.FLD_AT_REMOTE_SERIAL_NUM;
		public const ushort FLD_AT_FPGA_PIN_STATUS = IdField.AutoTest.FLD_AT_FPGA_PIN_STATUS;
		public const ushort FLD_AT_FPGA_MON_STATUS = IdField.AutoTest.FLD_AT_FPGA_MONITOR_STATUS;
		public const ushort FLD_AT_FPGA_LATCH_SETUP = IdField.AutoTest.FLD_AT_FPGA_LATCH_SETUP;
		public const ushort FLD_AT_FPGA_LATCH1 = IdField.AutoTest.FLD_AT_FPGA_LATCH1;
		public const ushort FLD_AT_FPGA_LATCH2 = IdField.AutoTest.FLD_AT_FPGA_LATCH2;
		public const ushort FLD_AT_FPGA_LATCH3 = IdField.AutoTest.FLD_AT_FPGA_LATCH3;
		public const ushort FLD_AT_FPGA_LATCH4 = IdField.AutoTest.FLD_AT_FPGA_LATCH4;
		public const ushort FLD_AT_FPGA_LENGTH = IdField.AutoTest.FLD_AT_FPGA_LENGTH;
		public const ushort FLD_AT_REMOTE_POWER = IdField.AutoTest.FLD_AT_REMOTE_WAVEX_POWER;
		public const ushort FLD_AT_SETUP = IdField.AutoTest.FLD_AT_SETUP;
		public const ushort FLD_AT_CONTEXT = IdField.AutoTest.FLD_AT_CONTEXT;
		public const ushort FLD_AT_TEST_STATUS = IdField.AutoTest.FLD_AT_TEST_STATUS;
		public const ushort FLD_AT_TEST_RESULTS = IdField.AutoTest.FLD_AT_TEST_RESULTS;
		public const ushort FLD_AT_TIME_LINK = IdField.AutoTest.FLD_AT_TIME_CONNECTION;
		public const ushort FLD_AT_TIME_TEST = IdField.AutoTest.FLD_AT_TIME_TEST;
		public const ushort FLD_AT_TIME_TEST_REMOTE = IdField.AutoTest.FLD_AT_TIME_TEST_REMOTE;
		public const ushort FLD_AT_MSG_RCVD = IdField.AutoTest.FLD_AT_MSG_RECEIVED;
		public const ushort FLD_AT_TIME_LINK_REMOTE = IdField.AutoTest.FLD_AT_TIME_CONN_REMOTE;
		public const ushort FLD_AT_SETUP_WAVES = IdField.AutoTest.FLD_AT_SETUP_WAVES;
		public const ushort FLD_AT_TEST_ERROR = IdField.AutoTest.FLD_AT_TEST_ERR;
		public const ushort FLD_AT_MAIN_LOC = IdField.AutoTest.FLD_AT_MAIN_LOCATION;
		public const ushort FLD_AT_MAIN_OPERATION = IdField.AutoTest.FLD_AT_MAIN_OPERATOR;
		public const ushort FLD_AT_RMT_LOC = IdField.AutoTest.FLD_AT_RMT_LOCATION;
		public const ushort FLD_AT_RMT_OPERATION = IdField.AutoTest.FLD_AT_RMT_OPERATOR;
		public const ushort FLD_AT_JOB_ID = IdField.AutoTest.FLD_AT_JOB_ID;
		public const ushort FLD_AT_RULE = IdField.AutoTest.FLD_AT_RULE_STRING;
		public const ushort FLD_AT_REF_TAKEN = IdField.AutoTest.FLD_AT_REF_STRING;
		public const ushort FLD_AT_INIT_PING = IdField.AutoTest.FLD_AT_INITIAL_PING;
		public const ushort FLD_AT_READY = IdField.AutoTest.FLD_AT_READY;
		public const ushort FLD_AT_REMOTE_REQUSTS = IdField.AutoTest.FLD_AT_RMT_REQUEST;
		public const ushort FLD_AT_REMOTE_ACTUAL = IdField.AutoTest.FLD_AT_RMT_ACTUAL;
		public const ushort FLD_AT_MSG_TX_BUSY = IdField.AutoTest.FLD_AT_MSG_TXBUSY;
		public const ushort FLD_AT_NEW_CONTEXT_HERE = IdField.AutoTest.FLD_AT_NEW_CONTEXT_IS_HERE;
		public const ushort FLD_AT_CONTEXT_TX_PENDING = IdField.AutoTest.FLD_AT_CONTEXT_PENDING;
		public const ushort FLD_AT_REM_HAS_INFO = IdField.AutoTest.FLD_AT_REM_HAS_INFO;
		public const ushort FLD_AT_REM_LINK_CONTEXT = IdField.AutoTest.FLD_AT_REM_CONTEXT;

		// power management fields
		public const ushort FLD_PWR_SUPPLY_VOLTAGE = IdField.PowerMgt.FLD_PWR_VOLTAGE_REPORT;
		/// <summary>
		/// Power management ids come from IdField.PowerMgt, several of them under shorter or longer
		/// flat names, such as FLD_PWR_CHARGER for FLD_PWR_CHARGER_STATUS.
		/// </summary>
		public const ushort FLD_PWR_SOURCE = IdField.PowerMgt.FLD_PWR_SOURCE;
		public const ushort FLD_PWR_BATTERY_PERCENT = IdField.PowerMgt.FLD_PWR_BATT_PERCENT;
		public const ushort FLD_PWR_CHARGER = IdField.PowerMgt.FLD_PWR_CHARGER_STATUS;
		public const ushort FLD_PWR_FAST_CHARGE_TIMER = IdField.PowerMgt.FLD_PWR_FAST_CHARGE_TMR;
		public const ushort FLD_PWR_TRICKLE_CHARGE_TIMER = IdField.PowerMgt.FLD_PWR_TRICKLE_CHARGE_TMR;
		public const ushort FLD_PWR_BATTERY_VOLTAGE = IdField.PowerMgt.FLD_PWR_BATT_VOLTAGE;

		// debug fields
		public const ushort FLD_DBG_LED1 = IdField.Debug.DEBUG_LED1;
		/// <summary>
		/// Debug flat names gain the FLD_DBG_ prefix even where the nested name has none, as with
		/// DEBUG_LED1 and DEBUG_LED2.
		/// </summary>
		public const ushort FLD_DBG_LED2 = IdField.Debug.DEBUG_LED2;
		public const ushort FLD_DBG_SWITCH1 = IdField.Debug.FLD_DEBUG_SWITCH_1;
		public const ushort FLD_DBG_SWITCH2 = IdField.Debug.FLD_DEBUG_SWITCH_2;
		public const ushort FLD_DBG_ADSTUDY_FLAG = IdField.Debug.FLD_DEBUG_AD_STUDY_ENABLE;
		public const ushort FLD_DBG_LASER_MONITOR = IdField.Debug.FLD_DEBUG_LASER_MONITOR;
		public const ushort FLD_DBG_FE_OUTPUT = IdField.Debug.FLD_DEBUG_FE_OUTPUT;
		public const ushort FLD_DBG_AD_AVERAGE = IdField.Debug.FLD_DEBUG_AD_AVERAGE;
		public const ushort FLD_DBG_TEMPCNTS = IdField.Debug.FLD_DEBUG_TEMP_CNTS;

		// commands
		public const ushort COM_GEN_ERASE_1_SECTOR = IdCmd.General.CMD_ERASE_1_SECTOR;
		/// <summary>
		/// Command ids go in the same FLD_OR_CMD bytes as field ids, with MSG_CMD at MESSAGE_ID.
		/// They are ushort like the field ids and come from the nested IdCmd blocks, grouped as
		/// general, light source, OPM, autotest and debug.
		/// </summary>
		public const ushort COM_GEN_ERASE_APP = IdCmd.General.CMD_ERASE_APP;
		public const ushort COM_GEN_ERASE_FACTORY = IdCmd.General.CMD_ERASE_FACT;
		public const ushort COM_GEN_ERASE_VECTORS = IdCmd.General.CMD_ERASE_VECTORS;
		public const ushort COM_GEN_UPGRADE_STARTED = IdCmd.General.CMD_UPGRADE_START;
		public const ushort COM_GEN_UPGRADE_COMPLETE = IdCmd.General.CMD_UPGRADE_END;
		public const ushort COM_GEN_SOFT_RESET = IdCmd.General.CMD_SOFT_RESET;
		/// <summary>
		/// Light source commands come from IdCmd.LightSource. The flat names end in _DEFS where the
		/// nested names end in FACTORY or FACT_DFLTS.
		/// </summary>
		public const ushort COM_LS_ERASE_FACTORY_DEFS = IdCmd.LightSource.CMD_LS_ERASE_FACTORY;
		public const ushort COM_LS_LOAD_FACTORY_DEFS = IdCmd.LightSource.CMD_LS_LOAD_FACT_DFLTS;
		public const ushort COM_LS_REINIT = IdCmd.LightSource.CMD_LS_REINIT;
		/// <summary>
		/// OPM commands come from IdCmd.OPM; COM_OPM_SET_GAIN_OFFSETS maps to CMD_OPM_SET_OFFSETS.
		/// </summary>
		public const ushort COM_OPM_ADD_WAVELENGTH = IdCmd.OPM.CMD_OPM_ADD_WAVELENGTH;
		public const ushort COM_OPM_CAL_WAVELENGTH = IdCmd.OPM.CMD_OPM_CAL_WAVELENGTH;
		public const ushort COM_OPM_SET_GAIN_OFFSETS = IdCmd.OPM.CMD_OPM_SET_OFFSETS;
		public const ushort COM_OPM_ERASE_FACTORY_DEFS = IdCmd.OPM.CMD_OPM_ERASE_FACTORY;
		public const ushort COM_OPM_LOAD_FACTORY_DEFS = IdCmd.OPM.CMD_OPM_LOAD_FACT_DFLTS;
		public const ushort COM_OPM_REINIT = IdCmd.OPM.CMD_OPM_REINIT;
		/// <summary>
		/// Unlike the other groups, autotest command names keep CMD_ after COM_AT_.
		/// COM_AT_CMD_MEASURE_LENGTH maps to CMD_AT_LENGTH.
		/// </summary>
		public const ushort COM_AT_CMD_MEASURE_LOSS = IdCmd.AutoTest.CMD_AT_MEASURE_LOSS;
		public const ushort COM_AT_CMD_MEASURE_LENGTH = IdCmd.AutoTest.CMD_AT_LENGTH;
		public const ushort COM_AT_CMD_RUN_TEST = IdCmd.AutoTest.CMD_AT_RUN_TEST;
		public const ushort COM_AT_CMD_CLEAR_STATS = IdCmd.AutoTest.CMD_AT_CLR_STATS;
		/// <summary>
		/// Debug commands come from IdCmd.Debug under the same names, with COM_ in place of CMD_.
		/// </summary>
		public const ushort COM_DEBUG_SET_LOSS_RELAY = IdCmd.Debug.CMD_DEBUG_SET_LOSS_RELAY;
		public const ushort COM_DEBUG_SET_LENGTH_RELAY = IdCmd.Debug.CMD_DEBUG_SET_LENGTH_RELAY;
		public const ushort COM_DEBUG_SET_SM_RELAY = IdCmd.Debug.CMD_DEBUG_SET_SM_RELAY;
		public const ushort COM_DEBUG_SET_MM_RELAY = IdCmd.Debug.CMD_DEBUG_SET_MM_RELAY;
	}
}
