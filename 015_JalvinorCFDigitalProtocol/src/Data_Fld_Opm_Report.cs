/*
 * Holds one 18-byte OPM report record and converts it to and from a byte buffer at an offset the
 * caller gives, with big- or little-endian order chosen on each call. Four 16-bit counts come
 * first, then two single-precision power readings, then a wave id byte and a status byte whose
 * bits are exposed as boolean properties. LoadFromByteArray and Copy both end by rebuilding a mode
 * string from the wave id, so that string reflects the last load or copy rather than direct
 * property writes. SetDefault zeroes every numeric field and empties the string.
 */
using System;

using Jalvinor.CF.Util;

namespace Jalvinor.CF.DigitalProtocol
{
  /// <summary>
  /// Current OPM data as reported from the OPM.
  /// 
  ///     D_OPM_REPORT / LEN=18
  ///     UINT_16 wavelength            ;wavelength in microns ( 0.8 to 1.8 )
  ///     UINT_16 detected_frequency    ;detected frequency - original
  ///     UINT_16 freq_counts           ;current compare frequency
  ///     UINT_16 freq_raw              ;for monitoring curiosity
  ///     FLOAT   watts                 ;current power in watts
  ///     FLOAT   dbm                   ;current power in dBm
  ///     INT_8   wave_id               ;wave_id 0..32
  ///     INT_8   status_bit_field      ;0=enabled 1=high 2=low 3=cal_bad 4=gain_found
  ///                                         ;5=update_ready 6=freqFound 7=opcommshutoff
  /// </summary>
  /// 
  [Serializable]
  public class Data_Fld_Opm_Report : Set_Base
  {
    // size defs
    private const int MY_SIZE_IN_BYTES = 18;
    // offset defs
    private const int OFFSET_WAVELENGTH = 0;
    /// <summary>
    /// Byte positions within the record, relative to nOffset: each ushort takes 2 bytes and each
    /// float 4, so watts spans 8..11 and dbm spans 12..15. That leaves bytes 16 and 17 for the two
    /// single-byte fields, for a total of MY_SIZE_IN_BYTES.
    /// </summary>
    private const int OFFSET_DET_FREQ = 2;
    private const int OFFSET_FREQ_CNTS = 4;
    private const int OFFSET_FREQ_RAW = 6;
    private const int OFFSET_WATTS = 8;
    private const int OFFSET_DBM = 12;
    private const int OFFSET_WAVE_ID = 16;
    private const int OFFSET_STATUS = 17;
    // data fields

    private string m_wave_id_mode_string;
    private ushort m_wavelength_literal;
    private ushort m_detected_frequency;    //that's "Frequency" to you!
    private ushort m_freq_counts;
    private ushort m_freq_raw;
    private float m_watts;
    private float m_dbm;
    /// <summary>
    /// The wave id byte as received; UpdateWaveIdModeString compares it against ASCII character
    /// codes to pick the mode string.
    /// </summary>
    private byte m_wave_id;
    /// <summary>
    /// Eight independent flags in one byte; the Status_* properties test it against masks from
    /// ProtoDefs.
    /// </summary>
    private byte m_status_bit_field;
    //
    // constructor
    public Data_Fld_Opm_Report()
    {
      // Starts from the zeroed state, so an unloaded report reads as zero everywhere and has an
      // empty mode string.
      SetDefault();
    }
    //
    // interface methods
    //
    // defaults
    public override void SetDefault()
    {
      // Emptying the string here gives the same result as the default branch of
      // UpdateWaveIdModeString for wave id 0.
      m_wave_id_mode_string = String.Empty;
      m_wavelength_literal = 0;
      m_detected_frequency = 0;
      m_freq_counts = 0;
      m_freq_raw = 0;
      m_watts = 0;
      m_dbm = 0;
      m_wave_id = 0;
      m_status_bit_field = 0;
    }
    //
    // Copy
    public override void Copy( object sourceObj )
    {
      // The as cast yields null for a source of any other type, and the first property read then
      // throws NullReferenceException.
      Data_Fld_Opm_Report source = sourceObj as Data_Fld_Opm_Report;
      //
      m_wavelength_literal = source.WavelengthLiteral;
      m_detected_frequency = source.Frequency;
      m_freq_counts = source.FrequencyCounts;
      m_freq_raw = source.FrequencyRaw;
      m_watts = source.PowerReading_Watts;
      m_dbm = source.PowerReading_dBm;
      m_wave_id = source.WaveId;
      m_status_bit_field = source.StatusBitField;
      // The mode string is not copied from the source; it is rebuilt from the wave id just copied.
      UpdateWaveIdModeString();
    }
    //
    // Load Item To Byte Array
    public int LoadToByteArray( int nOffset, ref byte[] buffer, bool bigendian )
    {
      // The flag picks the byte-order helper. Both branches write the same fields to the same
      // offsets, so the record covers nOffset through nOffset+17 and the buffer must be at least
      // that long. Example: with nOffset 40, watts goes to 48..51, dbm to 52..55, the wave id to
      // 56 and the status to 57.
      if (bigendian)
      {
        // Wavelength is written at nOffset itself, which is position 0 of the record.
        big_endian.CopyBytes( m_wavelength_literal, buffer, nOffset );
        big_endian.CopyBytes( m_detected_frequency, buffer, nOffset + OFFSET_DET_FREQ );
        big_endian.CopyBytes( m_freq_counts, buffer, nOffset + OFFSET_FREQ_CNTS );
        big_endian.CopyBytes( m_freq_raw, buffer, nOffset + OFFSET_FREQ_RAW );
        big_endian.CopyBytes( m_watts, buffer, nOffset + OFFSET_WATTS );
        big_endian.CopyBytes( m_dbm, buffer, nOffset + OFFSET_DBM );
        // Single bytes have no byte order, so both branches store them directly.
        buffer[ nOffset + OFFSET_WAVE_ID ] = WaveId;
        buffer[ nOffset + OFFSET_STATUS ] = StatusBitField;
      }
      else
      {
        little_endian.CopyBytes( m_wavelength_literal, buffer, nOffset );
        little_endian.CopyBytes( m_detected_frequency, buffer, nOffset + OFFSET_DET_FREQ );
        little_endian.CopyBytes( m_freq_counts, buffer, nOffset + OFFSET_FREQ_CNTS );
        little_endian.CopyBytes( m_freq_raw, buffer, nOffset + OFFSET_FREQ_RAW );
        little_endian.CopyBytes( m_watts, buffer, nOffset + OFFSET_WATTS );
        little_endian.CopyBytes( m_dbm, buffer, nOffset + OFFSET_DBM );
        buffer[ nOffset + OFFSET_WAVE_ID ] = WaveId;
        buffer[ nOffset + OFFSET_STATUS ] = StatusBitField;
      }
      // Returns the fixed record length, so a caller can place the next item at nOffset plus this
      // result.
      return MySizeInBytes;
    }
    //
    public int LoadFromByteArray( int nOffset, ref byte[] buffer, bool bigendian )
    {
      // Mirrors LoadToByteArray with the same offsets, so data written with one endian flag must
      // be read back with the same flag.
      if (bigendian)
      {
        m_wavelength_literal = big_endian.ToUInt16( buffer, nOffset );
        m_detected_frequency = big_endian.ToUInt16( buffer, nOffset + OFFSET_DET_FREQ );
        m_freq_counts = big_endian.ToUInt16( buffer, nOffset + OFFSET_FREQ_CNTS );
        m_freq_raw = big_endian.ToUInt16( buffer, nOffset + OFFSET_FREQ_RAW );
        m_watts = big_endian.ToSingle( buffer, nOffset + OFFSET_WATTS );
        m_dbm = big_endian.ToSingle( buffer, nOffset + OFFSET_DBM );
        // WaveId and StatusBitField are set through their properties, which store the byte
        // unchanged.
        WaveId = buffer[ nOffset + OFFSET_WAVE_ID ];
        StatusBitField = buffer[ nOffset + OFFSET_STATUS ];
      }
      else
      {
        m_wavelength_literal = little_endian.ToUInt16( buffer, nOffset );
        m_detected_frequency = little_endian.ToUInt16( buffer, nOffset + OFFSET_DET_FREQ );
        m_freq_counts = little_endian.ToUInt16( buffer, nOffset + OFFSET_FREQ_CNTS );
        m_freq_raw = little_endian.ToUInt16( buffer, nOffset + OFFSET_FREQ_RAW );
        m_watts = little_endian.ToSingle( buffer, nOffset + OFFSET_WATTS );
        m_dbm = little_endian.ToSingle( buffer, nOffset + OFFSET_DBM );
        WaveId = buffer[ nOffset + OFFSET_WAVE_ID ];
        StatusBitField = buffer[ nOffset + OFFSET_STATUS ];
      }
      // Must run after the wave id is loaded; otherwise WavelIdModeString would still describe the
      // previous record.
      UpdateWaveIdModeString();
      return MySizeInBytes;
    }
    //
    //========================================================================
    //
    //
    // member data access
    //
    public ushort Frequency
    {
      // Backed by the detected_frequency field at record bytes 2..3, not by freq_counts or
      // freq_raw.
      get { return m_detected_frequency; }
      set { m_detected_frequency = value; }
    }
    //
    public ushort FrequencyCounts
    {
      get { return m_freq_counts; }
      set { m_freq_counts = value; }
    }
    //
    public ushort FrequencyRaw
    {
      get { return m_freq_raw; }
      set { m_freq_raw = value; }
    }
    //
    public int MySizeInBytes
    {
      // Always 18: the last offset, 17, plus one byte.
      get { return MY_SIZE_IN_BYTES; }
    }
    //
    public float PowerReading_dBm
    {
      get { return m_dbm; }
      set { m_dbm = value; }
    }
    //
    public float PowerReading_Watts
    {
      get { return m_watts; }
      set { m_watts = value; }
    }
    //
    public byte StatusBitField
    {
      // Writing this replaces all eight flags at once, and every Status_* getter reads from it
      // directly.
      get { return m_status_bit_field; }
      set { m_status_bit_field = value; }
    }
    //
    public bool Status_Enabled
    {
      get{ //bit position 0
        // Each flag getter ANDs the status byte with a ProtoDefs mask and returns true for any
        // nonzero result, so one flag being set does not affect another.
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_ENABLED) != 0 ) return true; 
        return false;
      }
    }
    //
    public bool Status_High
    {
      get{ //bit position 1
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_STATUS_HIGH) != 0 ) return true; 
        return false;
      }
    }
    //
    public bool Status_Low
    {
      get{ //bit position 2
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_STATUS_LOW) != 0 ) return true; 
        return false;
      }
    }
    //
    public bool Status_CalBad
    {
      get{ //bit position 3
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_STATUS_CAL_BAD) != 0 ) return true; 
        return false;
      }
    }
    //
    public bool Status_GainFound
    {
      get{ //bit position 4
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_STATUS_GAIN_FOUND) != 0 ) return true; 
        return false;
      }
    }
    //
    public bool Status_UpdateReady
    {
      get{ //bit position 5
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_STATUS_UPDATE_RDY) != 0 ) return true; 
        return false;
      }
    }
    //
    public bool Status_FreqFound
    {
      get{ //bit position 6
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_STATUS_FREQ_FOUND) != 0 ) return true; 
        return false;
      }
    }
    //
    public bool Status_OpcomOff
    {
      get{ //bit position 7
        if ((m_status_bit_field & ProtoDefs.IdField.OPM.OpmStatus.FLD_OPM_STATUS_OPCOMM_OFF) != 0 ) return true; 
        return false;
      }
    }
    //
    public byte WaveId
    {
      // The setter does not refresh WavelIdModeString; only Copy and LoadFromByteArray do.
      get { return m_wave_id; }
      set { m_wave_id = value; }
    }
    //
    public string WavelIdModeString
    {
      // Empty until a load or copy sets it, and empty again after SetDefault.
      get { return m_wave_id_mode_string; }
    }
    //
    public ushort WavelengthLiteral
    {
      get { return m_wavelength_literal; }
      set { m_wavelength_literal = value; }
    }
    //=========================================================================
    private void UpdateWaveIdModeString()
    {
      // Compares the byte with ASCII character codes, so case matters: 'B' (66) gives DUALID while
      // 'b' (98) gives TRIPLEID. Zero, or any unlisted value such as 'A', gives an empty string.
      switch (m_wave_id)
      {
        case (byte)'7':
        case (byte)'8':
        case (byte)'F':
        case (byte)'G':
        case (byte)'P':
        case (byte)'U':
        case (byte)'V':
          m_wave_id_mode_string = "ID";
          break;
        case (byte)'6':
        case (byte)'B':
        case (byte)'C':
        case (byte)'D':
        case (byte)'E':
        case (byte)'K':
        case (byte)'L':
        case (byte)'N':
          m_wave_id_mode_string = "DUALID";
          break;
        case (byte)'a':
        case (byte)'b':
        case (byte)'c':
        case (byte)'m':
        case (byte)'o':
        case (byte)'p':
          m_wave_id_mode_string = "TRIPLEID";
          break;
        default:
          m_wave_id_mode_string = String.Empty;
          break;
      }
    }
  }
}
