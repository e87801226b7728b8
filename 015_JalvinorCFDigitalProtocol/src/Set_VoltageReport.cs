/*
 * Holds a device report of three version bytes, six signed 16-bit voltage readings and a signed
 * 16-bit temperature, and converts it to and from a 17-byte region of a byte array. The version
 * bytes occupy offsets 0 to 2 and are copied as single bytes. Only the seven 16-bit values, at
 * offsets 3, 5, 7, 9, 11, 13 and 15, depend on the bigendian flag, which picks the big_endian or
 * the little_endian helper. LoadToByteArray and LoadFromByteArray share this layout and both
 * return 17, so a caller can advance its offset past the record. Copy and SetDefault work field by
 * field on the same ten values.
 */
using System;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
  /// <summary>
  /// For SUF-4 and other newer hardware
  /// </summary>
  [System.Serializable]
  public class Set_VoltageReport : Set_Base
  {
    #region member constants

    /// <summary>
    /// 3 version bytes plus seven 2-byte values gives 3 + 7 × 2 = 17, which matches the last value
    /// at offset 15 ending at byte 16.
    /// </summary>
    private const int MY_SIZE_IN_BYTES = 17;

    // offsets into the byte[]
    private const int OFFSET_VER_MAJ = 0;     // byte
    private const int OFFSET_VER_MIN = 1;     // byte
    private const int OFFSET_VER_BLD = 2;     // byte
    private const int OFFSET_VCORE = 3;       // short
    private const int OFFSET_33 = 5;          // short
    private const int OFFSET_15 = 7;          // short
    private const int OFFSET_DSP = 9;         // short
    private const int OFFSET_5 = 11;          // short
    private const int OFFSET_BATT = 13;       // short
    private const int OFFSET_TEMP = 15;       // short


    #endregion member constants

    #region member variables

    private byte m_version_major;
    private byte m_version_minor;
    private byte m_version_bugfix;

    private short m_voltage_vcore;
    private short m_voltage_3_3;
    private short m_voltage_15;
    private short m_voltage_dsp;
    private short m_voltage_5;
    private short m_voltage_battery;
    private short m_temperature;

    #endregion member variables



    #region constructor(s)

    public Set_VoltageReport(): base()
    {
      SetDefault();
    }

    #endregion constructor(s)



    #region member functions

    public override void SetDefault()
    {
      m_version_major = 0;
      m_version_minor = 0;
      m_version_bugfix = 0;

      m_voltage_vcore = 0;
      m_voltage_3_3 = 0;
      m_voltage_15 = 0;
      m_voltage_dsp = 0;
      m_voltage_5 = 0;
      m_voltage_battery = 0;
      m_temperature = 0;
    }

    public override void Copy(Object sourceObj)
    {
      // sourceObj must be a Set_VoltageReport; any other type makes the as cast null, and the
      // first property read then throws NullReferenceException.
      Set_VoltageReport src = sourceObj as Set_VoltageReport;

      m_version_major = src.VersionMajor;
      m_version_minor = src.VersionMinor;
      m_version_bugfix = src.VersionBugfix;

      m_voltage_vcore = src.Voltage_Vcore;
      m_voltage_3_3 = src.Voltage_3_3;
      m_voltage_15 = src.Voltage_15;
      m_voltage_dsp = src.Voltage_Dsp;
      m_voltage_5 = src.Voltage_5;
      m_voltage_battery = src.Voltage_Battery;
      m_temperature = src.Temperature;
    }

    public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      // The literal offsets 1 and 2 equal OFFSET_VER_MIN and OFFSET_VER_BLD, and these bytes are
      // the same in either byte order. The buffer needs nOffset + 17 bytes: for nOffset 4 the
      // version bytes land at 4 to 6 and the temperature at 19 and 20.
      buffer[nOffset] = m_version_major;
      buffer[nOffset + 1] = m_version_minor;
      buffer[nOffset + 2] = m_version_bugfix;

      // Each 16-bit value takes two bytes starting at its offset; with nOffset 0 the battery
      // reading fills bytes 13 and 14.
      if(bigendian)
      {
        big_endian.CopyBytes(m_voltage_vcore, buffer, nOffset + OFFSET_VCORE);
        big_endian.CopyBytes(m_voltage_3_3, buffer, nOffset + OFFSET_33);
        big_endian.CopyBytes(m_voltage_15, buffer, nOffset + OFFSET_15);
        big_endian.CopyBytes(m_voltage_dsp, buffer, nOffset + OFFSET_DSP);
        big_endian.CopyBytes(m_voltage_5, buffer, nOffset + OFFSET_5);
        big_endian.CopyBytes(m_voltage_battery, buffer, nOffset + OFFSET_BATT);
        big_endian.CopyBytes(m_temperature, buffer, nOffset + OFFSET_TEMP);
      }
      else
      {
        little_endian.CopyBytes(m_voltage_vcore, buffer, nOffset + OFFSET_VCORE);
        little_endian.CopyBytes(m_voltage_3_3, buffer, nOffset + OFFSET_33);
        little_endian.CopyBytes(m_voltage_15, buffer, nOffset + OFFSET_15);
        little_endian.CopyBytes(m_voltage_dsp, buffer, nOffset + OFFSET_DSP);
        little_endian.CopyBytes(m_voltage_5, buffer, nOffset + OFFSET_5);
        little_endian.CopyBytes(m_voltage_battery, buffer, nOffset + OFFSET_BATT);
        little_endian.CopyBytes(m_temperature, buffer, nOffset + OFFSET_TEMP);
      }

      return MySizeInBytes;
    }

    public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      // Mirrors LoadToByteArray, so writer and reader must agree on bigendian for the signed
      // values to come back unchanged; the version bytes read the same either way.
      m_version_major = buffer[nOffset];
      m_version_minor = buffer[nOffset + 1];
      m_version_bugfix = buffer[nOffset + 2];

      if(bigendian)
      {
        // Values are read as signed, so a 16-bit pattern with the top bit set, such as 0xFFFF,
        // becomes -1.
        m_voltage_vcore = big_endian.ToInt16(buffer, nOffset + OFFSET_VCORE);
        m_voltage_3_3 = big_endian.ToInt16(buffer, nOffset + OFFSET_33);
        m_voltage_15 = big_endian.ToInt16(buffer, nOffset + OFFSET_15);
        m_voltage_dsp = big_endian.ToInt16(buffer, nOffset + OFFSET_DSP);
        m_voltage_5 = big_endian.ToInt16(buffer, nOffset + OFFSET_5);
        m_voltage_battery = big_endian.ToInt16(buffer, nOffset + OFFSET_BATT);
        m_temperature = big_endian.ToInt16(buffer, nOffset + OFFSET_TEMP);
      }
      else
      {
        m_voltage_vcore = little_endian.ToInt16(buffer, nOffset + OFFSET_VCORE);
        m_voltage_3_3 = little_endian.ToInt16(buffer, nOffset + OFFSET_33);
        m_voltage_15 = little_endian.ToInt16(buffer, nOffset + OFFSET_15);
        m_voltage_dsp = little_endian.ToInt16(buffer, nOffset + OFFSET_DSP);
        m_voltage_5 = little_endian.ToInt16(buffer, nOffset + OFFSET_5);
        m_voltage_battery = little_endian.ToInt16(buffer, nOffset + OFFSET_BATT);
        m_temperature = little_endian.ToInt16(buffer, nOffset + OFFSET_TEMP);
      }

      return MySizeInBytes;
    }

    #endregion member functions



    #region properties

    public int MySizeInBytes
    {
      get { return MY_SIZE_IN_BYTES; }
    }

    public byte VersionMajor
    {
      get { return m_version_major; }
      set { m_version_major = value; }
    }

    public byte VersionMinor
    {
      get { return m_version_minor; }
      set { m_version_minor = value; }
    }

    public byte VersionBugfix
    {
      get { return m_version_bugfix; }
      set { m_version_bugfix = value; }
    }



    public short Voltage_Vcore
    {
      get { return m_voltage_vcore; }
      set { m_voltage_vcore = value; }
    }

    public short Voltage_3_3
    {
      get { return m_voltage_3_3; }
      set { m_voltage_3_3 = value; }
    }

    public short Voltage_15
    {
      get { return m_voltage_15; }
      set { m_voltage_15 = value; }
    }

    public short Voltage_Dsp
    {
      get { return m_voltage_dsp; }
      set { m_voltage_dsp = value; }
    }

    public short Voltage_5
    {
      get { return m_voltage_5; }
      set { m_voltage_5 = value; }
    }

    public short Voltage_Battery
    {
      get { return m_voltage_battery; }
      set { m_voltage_battery = value; }
    }

    /// <summary>
    /// Raw signed 16-bit value as carried in the record; no scaling is applied here or in the load
    /// methods.
    /// </summary>
    public short Temperature
    {
      get { return m_temperature; }
      set { m_temperature = value; }
    }

    #endregion properties
  }
}
