/*
 * Holds one frequency band as three unsigned 16-bit values, a center frequency plus upper and
 * lower bounds, and moves them to and from a 6-byte region of a byte array. The center frequency
 * sits at offset 0, the maximum at 2 and the minimum at 4, and the bigendian flag picks whether
 * the big_endian or the little_endian helper does each conversion. Both load methods return the
 * size of 6, so a caller packing several records can advance its offset.
 */
using System;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
  /// <summary>
  /// Since we can have two different protocols for this (other support 100 at once)
  /// we are going to have to create a second READ/WRITE option for SUPs
  /// </summary>
  [Serializable]
  public class Set_OpmFreqDetSingle : Set_Base
  {
    #region member constants

    private const int MY_SIZE_IN_BYTES = 6;

    // offsets in the buffer
    private const int OFFSET_CENTER_FREQ = 0;
    private const int OFFSET_MAX = 2;
    private const int OFFSET_MIN = 4;

    #endregion member constants



    #region member variables

    private UInt16 m_center_frequency;
    private UInt16 m_max;
    private UInt16 m_min;

    #endregion member variables



    #region constructor(s)

    public Set_OpmFreqDetSingle()
    {
      SetDefault();
    }

    #endregion constructor(s)



    #region member functions
    public override void SetDefault()
    {
      m_center_frequency = 0;
      m_max = 0;
      m_min = 0;
    }

    public override void Copy(Object sourceObj)
    {
      // sourceObj must be a Set_OpmFreqDetSingle: with any other type the as cast gives null and
      // the property reads throw NullReferenceException.
      Set_OpmFreqDetSingle set = sourceObj as Set_OpmFreqDetSingle;

      m_center_frequency = set.CenterFreq;
      m_max = set.BandMax;
      m_min = set.BandMin;
    }

    public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      // The buffer needs at least nOffset + 6 bytes; for nOffset 10 the record fills bytes 10
      // through 15, with the maximum at 12 and the minimum at 14.
      if(bigendian)
      {
        big_endian.CopyBytes(m_center_frequency, buffer, nOffset);
        big_endian.CopyBytes(m_max, buffer, nOffset + OFFSET_MAX);
        big_endian.CopyBytes(m_min, buffer, nOffset + OFFSET_MIN);
      }
      else
      {
        little_endian.CopyBytes(m_center_frequency, buffer, nOffset);
        little_endian.CopyBytes(m_max, buffer, nOffset + OFFSET_MAX);
        little_endian.CopyBytes(m_min, buffer, nOffset + OFFSET_MIN);
      }

      return MySizeInBytes;
    }

    public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      if(bigendian)
      {
        // Reads the same layout LoadToByteArray writes, so both calls need the same bigendian
        // value for the three fields to round-trip unchanged.
        m_center_frequency = big_endian.ToUInt16(buffer, nOffset);
        m_max = big_endian.ToUInt16(buffer, nOffset + OFFSET_MAX);
        m_min = big_endian.ToUInt16(buffer, nOffset + OFFSET_MIN);
      }
      else
      {
        m_center_frequency = little_endian.ToUInt16(buffer, nOffset);
        m_max = little_endian.ToUInt16(buffer, nOffset + OFFSET_MAX);
        m_min = little_endian.ToUInt16(buffer, nOffset + OFFSET_MIN);
      }

      return MySizeInBytes;
    }

    #endregion member functions



    #region properties

    public int MySizeInBytes
    {
      get { return MY_SIZE_IN_BYTES; }
    }

    public UInt16 CenterFreq
    {
      get { return m_center_frequency; }
      set { m_center_frequency = value; }
    }

    public UInt16 BandMax
    {
      get { return m_max; }
      set { m_max = value; }
    }

    public UInt16 BandMin
    {
      get { return m_min; }
      set { m_min = value; }
    }

    #endregion properties
  }
}
