/*
 * Decodes one received protocol message held in a byte array into its parts, and turns those parts
 * into display text. ProcessMessage runs from the constructor for non-empty input, or directly on
 * a reused instance. It first resets every field, then reads the device id from byte 0, the
 * message id from byte 1 and a 16-bit field, command or error id from bytes 2 and 3. For a listed
 * set of ids it also turns any bytes after that header into an ASCII string. The read-only
 * properties expose these fields and map them to labels and return codes using constants inherited
 * from ProtoDefs, so every property reflects only the most recent ProcessMessage call.
 */
using System;
using System.Text;

namespace Jalvinor.CF.DigitalProtocol
{
  public class MessageDecode : ProtoDefs
  {
    private const int SIZEOF_MY_PAYLOAD_BUFFER = 100;

    private byte m_device_id;               // 2 - meter, light source, or laser
    private byte m_message_id;              // id that determines how to decode the rest of the message
    private ushort m_fld_or_cmd_id;         // common to all - the only part that comes back on an error
    private byte[] m_payload;               // in tunge uses this for broadcast
    private string m_data_string;           // for stuff like laserid messages that send back more info than a contstant value or single variable

    #region constructor

    public MessageDecode(byte[] data)
    {
      // Null or empty input skips decoding and leaves every field at its default: both ids are 0,
      // and Payload and DataString are null rather than an empty string.
      if(data != null && data.Length > 0)
      {
        ProcessMessage(data);
      }
    }

    #endregion constructor



    /******************************************************************
     * 
     * This method is primarily used after the ReadAvailable() in the 
     *  pairNet dll doesn't work as expected
     * 
     * *****************************************************************/
    public bool ProcessMessage(byte[] data)
    {
      // Clearing every field first stops a reused instance from reporting ids or text from the
      // previous message when the new one is too short to fill them.
      m_device_id = 0;
      m_message_id = 0;
      m_fld_or_cmd_id = 0;
      // The caller's array itself is kept, not a copy, so later changes to it show through
      // Payload; it is stored even when the method goes on to return false.
      m_payload = data;
      m_data_string = String.Empty;

      // everything should have at least the device and message ids
      if(data.Length < 2)
      {
        // With 0 or 1 byte the result is false and every id stays 0.
        return false;
      }

      m_device_id = data[0];
      m_message_id = data[1];

      // field requests, commands, and errors have a field/command/error id
      if(data.Length < 4)
      {
        // With 2 or 3 bytes the device and message ids are set, but the result is still false and
        // FieldOrCommandId stays 0.
        return false;
      }

      // Byte 2 is the high byte and byte 3 the low byte: for example, bytes 0x01 and 0x2C give
      // 0x012C, which is 300.
      m_fld_or_cmd_id = data[2];
      m_fld_or_cmd_id <<= 8;
      m_fld_or_cmd_id |= data[3];

      // certain responses have an extended payload. The string responses do have the xtr bytes in there
      // let's not include those bytes in these strings 
      if(data.Length > 4)
      {

        // The choice depends only on the field/command id, not on the message id, so an error
        // response whose error code equals one of these ids also gets a DataString.
        switch(m_fld_or_cmd_id)
        {
          case PROTO_VERSION:
          case SERIAL_NUMBER:
          case MODEL_NUMBER:
          case DATE_OF_MFG:
          case FW_VERSION:
          case HW_VER_MAIN:
          case HW_VER_RCVR:
          case HW_VER_DISPLAY:
          case AMIP_TEXT_MSG:
          case AMIP_MAIN_SERIAL:
          {
            System.Text.Encoding ascii = System.Text.Encoding.ASCII;
            // Every byte after the 4-byte header becomes one character, so a 10-byte message gives
            // a 6-character string; the .NET ASCII encoding replaces bytes above 0x7F with '?'.
            m_data_string = ascii.GetString(data, 4, data.Length - 4);   // use pay load, skip id, cmd, xtr 1, 2
            break;
          }

          default:
            break;

        }// switch
      }// more than header

      // True means at least the 4-byte header was present, whether or not a string was extracted.
      return true;
    }

    #region properties

    /// <summary>
    /// Returns the whole received array including the header, or null if the constructor skipped
    /// decoding.
    /// </summary>
    public byte[] Payload
    {
      get { return m_payload; }
    }

    public byte DeviceId
    {
      get { return m_device_id; }
    }

    public byte MessageId
    {
      get { return m_message_id; }
    }

    /// <summary>
    /// Labels only the four listed message types; any other message id, including the 0 left by a
    /// short or empty message, reads as "Unknown".
    /// </summary>
    public string MessageIdString
    {
      get
      {
        switch(m_message_id)
        {
          case READ_FIELD_REQUEST:
            return "Read Field";

          case WRITE_FIELD_REQUEST:
            return "Write Field";

          case COMMAND_REQUEST:
            return "Command";

          case ERROR_RESPONSE:
            return "Error";

          default:
            return "Unknown";
        }
      }
    }

    public ushort ErrorCode
    {
      get
      {
        // The header bytes hold an error code only in error responses; every other message type
        // gives 0 here, as does any message shorter than 4 bytes.
        if(m_message_id == ERROR_RESPONSE)
        {
          return m_fld_or_cmd_id;
        }

        return 0;   // wouldn't obviously harmonize w/any error number
      }
    }

    public int ErrorCodeToReturnValue
    {
      get
      {
        // Maps each known error code to a negative return value from -8 to -13; 0 comes back both
        // for non-error messages and for error codes not listed, so 0 stands for both cases.
        switch(ErrorCode)
        {
          case BAD_CHECKSUM:
            return -8;

          case ID_INVALID:
            return -9;

          case WRITE_TO_READ_ONLY:
            return -10;

          case CMD_NOT_SUPPORTED:
            return -11;

          case BLOCKED:
            return -12;

          case BAD_CONTENT:
            return -13;

          default:
            break;
        }

        return 0;
      }
    }

    public string ErrorCodeString
    {
      get
      {
        // Non-error messages give an empty string, while an error response with an unlisted code
        // gives a fixed text, so "no error" and "unknown error" read differently.
        if(m_message_id == ERROR_RESPONSE)
        {
          switch(m_fld_or_cmd_id)
          {
            case BAD_CHECKSUM:
              return "Bad Checksum";

            case ID_INVALID:
              return "ID Invalid";

            case WRITE_TO_READ_ONLY:
              return "Write 2 read-only";

            case CMD_NOT_SUPPORTED:
              return "Not Supported";

            case BLOCKED:
              return "Blocked";

            case BAD_CONTENT:
              return "Bad Content";

            default:
              return "Unknown error code";
          }
        }

        return "";
      }
    }

    // For Field and Command messages
    public ushort FieldOrCommandId
    {
      get { return m_fld_or_cmd_id; }
    }

    // some will value the message id, while errors will need to decode the 
    //  error code - in which case, this string will just be empty
    public string FieldOrCommandIdString
    {
      get
      {
        // Request messages look up a label for the id, error responses reuse ErrorCodeString, and
        // any other message id gives an empty string.
        if(m_message_id == READ_FIELD_REQUEST || 
            m_message_id == COMMAND_REQUEST || 
            m_message_id == WRITE_FIELD_REQUEST)
        {
          switch(m_fld_or_cmd_id)
          {
            case PROTO_VERSION:
              return "Protocol Version";

            case SERIAL_NUMBER:
              return "Serial Number";

            case MODEL_NUMBER:
              return "Model Number";

            case DATE_OF_MFG:
              return "Date Of Mfg";

            case FW_VERSION:
              return "Fw Version";

            case HW_VER_MAIN:
              return "Hw Ver Main";

            case HW_VER_RCVR:
              return "Hw Ver Rcvr";

            case HW_VER_DISPLAY:
              return "Hw Ver Display";

            case HW_VER_BATT:
              return "Hw Ver Batt";

            case TEMPERATURE:
              return "Temperature";

            case REAL_TIME_CLOCK:
              return "Real Time Clock";

            case BACKLIGHT:
              return "Backlight";

            case BEEPER:
              return "Beeper";

            case ENDIANNESS:
              return "Endianness";

            case NVM_DATA:
              return "Nvm Data";

            case FIBER_TYPE:
              return "Fiber Type";

            case LS_WAVE_INDEX:
              return "LS Wavelength Index";

            case LS_OPERATING_MODE:
              return "Operating Mode";

            case LSOP_WAVE_ID_SETTINGS:
              return "Wave ID Settings";

            case LS_SAFETY_STATUS:
              return "Laser Safety Status";

            case LS_POST_STRING:
              return "Text Message OUT";

            case LS_CURRENT:
              return "Light Source Current";

            case LS_DAC:
              return "LS DAC Value";

            case LS_OUTPUT_TONE:
              return "LS Output Tone";

            case LS_ENERGY_CAL:
              return "LS Cal Factor";

            case LS_WAVE_COUNT:
              return "LS Wave Count";

            case LS_DAC_HI:
              return "LS Dac HI";

            case LS_DAC_LO:
              return "LS Dac LOW";

            case LSOP_WAVE_ID_MODE:
              return "LS WaveId mode";

            case LS_FACTORY_NVM_ADDR:
              return "LS Factory Addr";

            case LS_FACTORY_NVM_SIZE:
              return "LS Factory Size";

            case OPM_SET_GAIN:
              return "OPM Gain";

            case OPM_READ_PWR:
              return "OPM Data";

            case OPM_POST_STRING:
              return "Text Message IN";

            case WAVE_ID_IN_HZ:
              return "Wave ID IN";

            case WAVE_ID_SIGNAL_INDICATOR:
              return "Detected Frequency";

            case WAVE_ID_RAW_COUNTS:
              return "Freq raw cnts";

            case WAVE_ID_SETTINGS_STORAGE_EOID:
              return "Freq Detect Settings";

            case OP_ERROR_REPORTING:
              return "OPM Report";

            case OPMOP_OPERATING_MODE:
              return "OPM Operating mode";

            case OPM_WAVE_INDEX:
              return "OPM Wavelength Index";

            case OPM_ENERGY_CAL:
              return "OPM Cal Factor";

            case OPMOP_WAVE_ID_SETUP:
              return "OPM Wave ID Setup";

            case OPMOP_OPTICAL_METER_TYPE:
              return "OPM Meter Type";

            case OPMOP_OPTICAL_DETECTOR_TYPE:
              return "OPM Detector Type";

            case OPMOP_OPTICAL_METER_STATUS:
              return "OPM Status";

            case OPMOP_ALARM_LOW_THRESHOLD:
              return "OPM Low Limit";

            case OPMOP_ALARM_HIGH_THRESHOLD:
              return "OPM High Limit";

            case OPMOP_OPCOMM_SHUTOFF_MODE:
              return "OPM Opcomm Shutoff";

            case OPM_WAVE_COUNT:
              return "OPM Wavelength count";

            case OPM_AD_RANGE:
              return "OPM A/D Range";

            case OPM_TIA_OFFSET:
              return "OPM Offset";

            case OPM_TIA_R:
              return "OPM TransImped";

            case OPM_ONCHIP_TIA_OFFSET:
              return "OPM OnChip Offset";

            case OPM_AD_ZERO_RANGE:
              return "OPM Min AD";

            case OPM_AD_LINEARITY_RANGE:
              return "OPM Max AD";

            case OPM_FACTORY_NVM_ADDR:
              return "OPM Factory Addr";

            case OPM_FACTORY_NVM_SIZE:
              return "OPM Factory Size";

            case AMIP_PING:
              return "Ping";

            case FROM_MAIN_OR_REMOTE_EOID:
              return "MainOrRemote";

            case AMIP_LINK_STATUS:
              return "Link Status";

            case AMIP_METHOD:
              return "Method";

            case AMIP_PORT_ID:
              return "Port ID";

            case AMIP_CABLE_ID:
              return "Cable ID";

            case AMIP_FIBER1_ID:
              return "Fiber1 ID";

            case AMIP_FIBER2_ID:
              return "Fiber2 ID";

            case AMIP_TEXT_MSG:
              return "Text Msg";

            case AMIP_LENGTH:
              return "Length";

            case AMIP_MAIN_MODE:
              return "Main Mode";

            case AMIP_MAIN_SERIAL:
              return "Main Unit Ser#";

            case AMIP_LENGTH_GAIN:
              return "Length Gain";

            case AMIPR_FROM_REMOTE:
              return "Data from remote";

            case AMIP_REMOTE_SERIAL:
              return "Remote Unit Ser#";

            case VOLTAGE_REPORT:
              return "Voltage Report";

            case ACTIVITY_SOURCE:
              return "Source";

            case BATTERY_PERCENT:
              return "Battery Percent";

            case CHARGER_STATUS:
              return "Charger Status";

            case CHARGING_TIMER_FAST:
              return "Fast Charge Tmr";

            case CHARGING_TIMER_TRICKLE:
              return "Trickle Charge Tmr";

            case BATTERY_VOLTAGE:
              return "Battery Voltage";

            case DBG_DATA:
              return "Debug LED1";

            case DBG_DATA_SET_2:
              return "Debug LED2";

            // Some command ids are matched as numeric literals next to the named constants; C#
            // requires every case label to be a distinct constant, so adding an id equal to one
            // already listed will not compile.
            case 20002:
              return "Save NVM";

            case 21000:
              return "LS Erase Fact Defaults";

            case 21001:
              return "LS Load Fact Defaults";

            case 21002:
              return "LS ReInit";

            case 22000:
              return "OPM Add Wavelength";

            case 22001:
              return "OPM Cal Wavelength";

            case 22002:
              return "OPM Set Gain Offsets";

            case 22003:
              return "OPM Erase Fact Defaults";

            case 22004:
              return "OPM Load Fact Defaults";

            case 22005:
              return "OPM ReInit";

            // An unlisted id on a request message reads as "Unknown", the same text
            // MessageIdString uses for an unlisted message id.
            default:
              return "Unknown";
          }
        }
        else if(m_message_id == ERROR_RESPONSE)
        {
          return ErrorCodeString;
        }

        return "";
      }
    }

    public string DataString
    {
      // Empty unless ProcessMessage found a listed id with bytes past the header; null if the
      // constructor skipped decoding.
      get { return m_data_string; }
    }

    #endregion properties

  }
}
