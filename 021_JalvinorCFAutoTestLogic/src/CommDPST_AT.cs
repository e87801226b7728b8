/*
 * Holds the settings and timing records of an automatic test and converts them to and from a flat
 * byte buffer at an offset the caller gives, in big- or little-endian order chosen per call.
 * Set_AT_Setup owns one Set_AT_SetupWaves and one Set_AT_SetupLength and lays them out right after
 * its own 11-byte block, so a full setup takes 11 + 8 + 19 = 38 bytes. Each load method returns
 * the record's width so callers can advance their own offset. Data_AT_TimeTest only decodes
 * fifteen tick stamps and derives spans from pairs of them.
 */
namespace Jalvinor.CF.AutoTest.Logic
{
  using System;

  using Jalvinor.CF.Util.Conversion;
  using Jalvinor.CF.DigitalProtocol;

  /// <summary>
  /// Summary description for CommDPST.
  /// </summary>
  [Serializable]
  public class Set_AT_Setup : Set_Base
  {
    // data members
    private const int MY_SIZE_IN_BYTES = 11;
    private const int OFFSET_LINK_CHECK_MAIN_1MS = 0;
    private const int OFFSET_MAX_REPLY_WAIT_1MS = 2;
    private const int OFFSET_LINK_CHECK_REMOTE_1MS = 4;
    private const int OFFSET_MAX_RETRY_MAIN = 6;
    private const int OFFSET_MAX_RETRY_REMOTE = 7;
    private const int OFFSET_LOSS_MEASURE_1MS = 8;
    private const int OFFSET_USES_1_FIBER = 10;

    /// <summary>
    /// Settings held as raw counts. Nothing in this class range-checks or converts them, so any
    /// ushort or byte value is stored and encoded as given.
    /// </summary>
    ushort m_link_check_main_1ms;
    ushort m_max_reply_wait_1ms;
    ushort m_link_check_remote_1ms;
    byte m_max_retries_as_main;
    byte m_max_retries_as_remote;
    ushort m_loss_measure_1ms;
    byte m_uses_1_fiber;

    /// <summary>
    /// Nested blocks encoded after the 11-byte header. SetDefault, Copy, MySizeInBytes and both
    /// load methods dereference them, so they must be non-null whenever those run.
    /// </summary>
    Set_AT_SetupWaves m_waves;

    Set_AT_SetupLength m_length;

    public Set_AT_Setup()
    {
      // Both nested objects are created before SetDefault because SetDefault calls their own
      // SetDefault; reversing the order would throw NullReferenceException.
      m_waves = new Set_AT_SetupWaves();
      m_length = new Set_AT_SetupLength();
      SetDefault();
    }

    /// <summary>
    /// Restores the header fields and then resets both nested blocks, so one call returns the whole
    /// setup, waves and length included, to its defaults.
    /// </summary>
    public override void SetDefault()
    {
      m_link_check_main_1ms = 600;		// ACTOne 600
      m_max_reply_wait_1ms = 200;
      m_link_check_remote_1ms = 2500;     // ACTOne 2500
      m_max_retries_as_main = 10;
      m_max_retries_as_remote = 2;
      m_loss_measure_1ms = 800;
      m_uses_1_fiber = 0;

      m_waves.SetDefault();
      m_length.SetDefault();
    }


    public override void Copy(object sourceObj)
    {
      // The as cast yields null for a null or differently typed argument, and the first property
      // read then throws NullReferenceException, so callers must pass a Set_AT_Setup.
      Set_AT_Setup so = sourceObj as Set_AT_Setup;

      this.m_link_check_main_1ms = so.LinkCheckMain1ms;
      this.m_max_reply_wait_1ms = so.MaxReplyWait1ms;
      this.m_link_check_remote_1ms = so.LinkCheckRemote1ms;
      this.m_max_retries_as_main = so.NumRetriesAsMain;
      this.m_max_retries_as_remote = so.NumRetriesAsRemote;
      this.m_loss_measure_1ms = so.LossMeasure1ms;
      this.m_uses_1_fiber = so.Uses1Fiber;

      // Values are copied into this object's own nested instances rather than taking the source's
      // references, so later edits to the source's Waves or Length do not show up here.
      this.m_waves.Copy(so.Waves);
      this.m_length.Copy(so.Length);
    }

    /// <summary>
    /// Decodes the header at nOffset, then the waves block right after it, then the length block.
    /// With the default blocks the buffer must hold at least nOffset + 38 bytes. The return value
    /// is the total width, not the end position. Example: with nOffset 0 the header uses bytes 0 to
    /// 10, waves 11 to 18 and length 19 to 37, and 38 is returned.
    /// </summary>
    public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      // With bigendian true the high byte of each ushort comes first: 600, which is 0x0258, is
      // read from the bytes 02 58, while with false it is stored as 58 02. Single bytes read the
      // same either way.
      if (bigendian)
      {
        // Read at nOffset itself, which is the same as nOffset + OFFSET_LINK_CHECK_MAIN_1MS
        // because that constant is 0.
        m_link_check_main_1ms = big_endian.ToUInt16(buffer, nOffset);
        m_max_reply_wait_1ms = big_endian.ToUInt16(buffer, nOffset + OFFSET_MAX_REPLY_WAIT_1MS);
        m_link_check_remote_1ms = big_endian.ToUInt16(buffer, nOffset + OFFSET_LINK_CHECK_REMOTE_1MS);
        m_max_retries_as_main = buffer[nOffset + OFFSET_MAX_RETRY_MAIN];
        m_max_retries_as_remote = buffer[nOffset + OFFSET_MAX_RETRY_REMOTE];
        m_loss_measure_1ms = big_endian.ToUInt16(buffer, nOffset + OFFSET_LOSS_MEASURE_1MS);
        m_uses_1_fiber = buffer[nOffset + OFFSET_USES_1_FIBER];
      }
      else
      {
        m_link_check_main_1ms = little_endian.ToUInt16(buffer, nOffset);
        m_max_reply_wait_1ms = little_endian.ToUInt16(buffer, nOffset + OFFSET_MAX_REPLY_WAIT_1MS);
        m_link_check_remote_1ms = little_endian.ToUInt16(buffer, nOffset + OFFSET_LINK_CHECK_REMOTE_1MS);
        m_max_retries_as_main = buffer[nOffset + OFFSET_MAX_RETRY_MAIN];
        m_max_retries_as_remote = buffer[nOffset + OFFSET_MAX_RETRY_REMOTE];
        m_loss_measure_1ms = little_endian.ToUInt16(buffer, nOffset + OFFSET_LOSS_MEASURE_1MS);
        m_uses_1_fiber = buffer[nOffset + OFFSET_USES_1_FIBER];
      }

      // nOffset is a local copy of the argument, so advancing it only positions the nested reads;
      // the caller's variable is unchanged.
      nOffset += MY_SIZE_IN_BYTES;

      // Each nested load returns its own width, which moves the local offset past it, so the
      // length block starts where the waves block ends.
      nOffset += m_waves.LoadFromByteArray(nOffset, ref buffer, bigendian);
      nOffset += m_length.LoadFromByteArray(nOffset, ref buffer, bigendian);

      return MySizeInBytes;
    }

    /// <summary>
    /// Writes the same layout that LoadFromByteArray reads, so a buffer written with one bigendian
    /// flag must be read back with the same flag. The buffer is never resized and must already hold
    /// nOffset + MySizeInBytes bytes.
    /// </summary>
    public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      if (bigendian)
      {
        big_endian.CopyBytes(m_link_check_main_1ms, buffer, nOffset);
        big_endian.CopyBytes(m_max_reply_wait_1ms, buffer, nOffset + OFFSET_MAX_REPLY_WAIT_1MS);
        big_endian.CopyBytes(m_link_check_remote_1ms, buffer, nOffset + OFFSET_LINK_CHECK_REMOTE_1MS);
        buffer[nOffset + OFFSET_MAX_RETRY_MAIN] = m_max_retries_as_main;
        buffer[nOffset + OFFSET_MAX_RETRY_REMOTE] = m_max_retries_as_remote;
        big_endian.CopyBytes(m_loss_measure_1ms, buffer, nOffset + OFFSET_LOSS_MEASURE_1MS);
        buffer[nOffset + OFFSET_USES_1_FIBER] = m_uses_1_fiber;
      }
      else
      {
        little_endian.CopyBytes(m_link_check_main_1ms, buffer, nOffset);
        little_endian.CopyBytes(m_max_reply_wait_1ms, buffer, nOffset + OFFSET_MAX_REPLY_WAIT_1MS);
        little_endian.CopyBytes(m_link_check_remote_1ms, buffer, nOffset + OFFSET_LINK_CHECK_REMOTE_1MS);
        buffer[nOffset + OFFSET_MAX_RETRY_MAIN] = m_max_retries_as_main;
        buffer[nOffset + OFFSET_MAX_RETRY_REMOTE] = m_max_retries_as_remote;
        little_endian.CopyBytes(m_loss_measure_1ms, buffer, nOffset + OFFSET_LOSS_MEASURE_1MS);
        buffer[nOffset + OFFSET_USES_1_FIBER] = m_uses_1_fiber;
      }

      // Same local advance as in the reader: the nested blocks are written directly after the 11
      // header bytes, waves first and then length.
      nOffset += MY_SIZE_IN_BYTES;

      nOffset += m_waves.LoadToByteArray(nOffset, ref buffer, bigendian);
      nOffset += m_length.LoadToByteArray(nOffset, ref buffer, bigendian);

      return MySizeInBytes;
    }

    /// <summary>
    /// Recomputed on every call from the nested blocks' sizes, which are constants here, so it is
    /// always 11 + 8 + 19 = 38.
    /// </summary>
    public int MySizeInBytes
    {
      get
      {
        int nSize = MY_SIZE_IN_BYTES;
        nSize += this.m_waves.MySizeInBytes;
        nSize += this.m_length.MySizeInBytes;
        return nSize;
      }
    }

    public ushort LinkCheckMain1ms
    {
      get { return m_link_check_main_1ms; }
      set { m_link_check_main_1ms = value; }
    }

    public ushort MaxReplyWait1ms
    {
      get
      {
        return m_max_reply_wait_1ms;
      }
      set { m_max_reply_wait_1ms = value; }
    }

    public ushort LinkCheckRemote1ms
    {
      get { return m_link_check_remote_1ms; }
      set { m_link_check_remote_1ms = value; }
    }

    /// <summary>
    /// Retry limits are bytes, so they cannot exceed 255. Assigning an int needs an explicit cast,
    /// which keeps only the low 8 bits.
    /// </summary>
    public byte NumRetriesAsMain
    {
      get { return m_max_retries_as_main; }
      set { m_max_retries_as_main = value; }
    }

    public byte NumRetriesAsRemote
    {
      get { return m_max_retries_as_remote; }
      set { m_max_retries_as_remote = value; }
    }

    public ushort LossMeasure1ms
    {
      get { return m_loss_measure_1ms; }
      set { m_loss_measure_1ms = value; }
    }

    public byte Uses1Fiber
    {
      get { return m_uses_1_fiber; }
      set { m_uses_1_fiber = value; }
    }


    /// <summary>
    /// The setter stores the given object itself, so the caller and this setup share it from then
    /// on. Copy instead copies values into the existing instance.
    /// </summary>
    public Set_AT_SetupWaves Waves
    {
      get { return m_waves; }
      set { m_waves = value; }
    }

    public Set_AT_SetupLength Length
    {
      get { return m_length; }
      set { m_length = value; }
    }


  } // end Set_AT_Setup class

  /// <summary>
  /// Four 16-bit values at offsets 0, 2, 4 and 6 for an 8-byte block. Both load methods always
  /// handle all four and return 8 whatever the offset.
  /// </summary>
  [Serializable]
  public class Set_AT_SetupWaves : Set_Base
  {
    // data members
    private const int MY_SIZE_IN_BYTES = (2 * 4);
    private const int OFFSET_WAVE_COMM = 0;
    private const int OFFSET_WAVE_ALT1 = 2;
    private const int OFFSET_WAVE_ALT2 = 4;
    private const int OFFSET_WAVE_ALT3 = 6;

    ushort m_comm;
    ushort m_alt1;
    ushort m_alt2;
    ushort m_alt3;

    public Set_AT_SetupWaves()
    {
      SetDefault();
    }
    public override void SetDefault()
    {
      // All four start at 0xFFFF, the largest ushort value; no code here gives that value special
      // treatment.
      m_comm = 0xFFFF;
      m_alt1 = 0xFFFF;
      m_alt2 = 0xFFFF;
      m_alt3 = 0xFFFF;
    }
    public override void Copy(object sourceObj)
    {
      // As in Set_AT_Setup.Copy, a null or wrong-typed source leaves so null and throws on the
      // first read.
      Set_AT_SetupWaves so = sourceObj as Set_AT_SetupWaves;
      this.m_comm = so.Comm;
      this.m_alt1 = so.Alt1;
      this.m_alt2 = so.Alt2;
      this.m_alt3 = so.Alt3;
    }

    /// <summary>
    /// Every field here is a ushort, so the whole block depends on the byte-order flag.
    /// </summary>
    public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      if (bigendian)
      {
        m_comm = big_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_COMM);
        m_alt1 = big_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_ALT1);
        m_alt2 = big_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_ALT2);
        m_alt3 = big_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_ALT3);
      }
      else
      {
        m_comm = little_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_COMM);
        m_alt1 = little_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_ALT1);
        m_alt2 = little_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_ALT2);
        m_alt3 = little_endian.ToUInt16(buffer, nOffset + OFFSET_WAVE_ALT3);
      }
      return this.MySizeInBytes;
    }

    public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      if (bigendian)
      {
        big_endian.CopyBytes(m_comm, buffer, nOffset + OFFSET_WAVE_COMM);
        big_endian.CopyBytes(m_alt1, buffer, nOffset + OFFSET_WAVE_ALT1);
        big_endian.CopyBytes(m_alt2, buffer, nOffset + OFFSET_WAVE_ALT2);
        big_endian.CopyBytes(m_alt3, buffer, nOffset + OFFSET_WAVE_ALT3);
      }
      else
      {
        little_endian.CopyBytes(m_comm, buffer, nOffset + OFFSET_WAVE_COMM);
        little_endian.CopyBytes(m_alt1, buffer, nOffset + OFFSET_WAVE_ALT1);
        little_endian.CopyBytes(m_alt2, buffer, nOffset + OFFSET_WAVE_ALT2);
        little_endian.CopyBytes(m_alt3, buffer, nOffset + OFFSET_WAVE_ALT3);
      }

      return this.MySizeInBytes;
    }

    public int MySizeInBytes
    {
      get { return MY_SIZE_IN_BYTES; }
    }

    public ushort Comm
    {
      get { return m_comm; }
      set { m_comm = value; }
    }
    public ushort Alt1
    {
      get { return m_alt1; }
      set { m_alt1 = value; }
    }
    public ushort Alt2
    {
      get { return m_alt2; }
      set { m_alt2 = value; }
    }
    public ushort Alt3
    {
      get { return m_alt3; }
      set { m_alt3 = value; }
    }

  } // end Set_AT_SetupWaves


  /// <summary>
  /// A 19-byte block of mixed types: ushorts at 0 and 2, a 4-byte float at 4 to 7, four gain bytes
  /// at 8 to 11, four select bytes at 12 to 15, one byte at 16 and a ushort at 17 to 18.
  /// </summary>
  [Serializable]
  public class Set_AT_SetupLength : Set_Base
  {
    // data members
    private const int MY_SIZE_IN_BYTES = 19;

    private const int OFFSET_TIME_SHORT = 0;
    private const int OFFSET_TIME_LONG = 2;
    private const int OFFSET_LONG_CUTTOFF = 4;

    private const int OFFSET_GAIN_0 = 8;
    private const int OFFSET_GAIN_1 = 9;
    private const int OFFSET_GAIN_2 = 10;
    private const int OFFSET_GAIN_3 = 11;

    private const int OFFSET_SEL_00 = 12;
    private const int OFFSET_SEL_01 = 13;
    private const int OFFSET_SEL_10 = 14;
    private const int OFFSET_SEL_11 = 15;
    private const int OFFSET_OPM_GAIN = 16;
    /// <summary>
    /// The only multi-byte field at an odd offset. It ends the block at byte 18, which is why the
    /// size is 19 and not a multiple of two.
    /// </summary>
    private const int OFFSET_DELAY = 17;


    ushort m_timeshort;
    ushort m_timelong;
    /// <summary>
    /// The only signed and fractional setting in the setup. It takes the four bytes from offset 4,
    /// so the gain bytes cannot start before 8.
    /// </summary>
    float m_long_cuttoff;

    byte m_gain_0;
    byte m_gain_1;
    byte m_gain_2;
    byte m_gain_3;

    byte m_sel_00;
    byte m_sel_01;
    byte m_sel_10;
    byte m_sel_11;

    byte m_opm_gain;
    /// <summary>
    /// Exposed as FpgaDelay1ms. It is encoded last, after the byte at offset 16.
    /// </summary>
    ushort m_delay;

    public Set_AT_SetupLength()
    {
      SetDefault();
    }
    public override void SetDefault()
    {
      m_timeshort = 1600;
      m_timelong = 12000;
      m_long_cuttoff = -8.0f;

      // Gains default to steps of 10 from 10 to 40 and selects to 10, 20, 200 and 255. Nothing
      // here keeps that rising order after a load or a set.
      m_gain_0 = 10;
      m_gain_1 = 20;
      m_gain_2 = 30;
      m_gain_3 = 40;

      m_sel_00 = 10;
      m_sel_01 = 20;
      m_sel_10 = 200;
      m_sel_11 = 255;

      m_opm_gain = 1;
      m_delay = 300;
    }
    public override void Copy(object sourceObj)
    {
      // A null or wrong-typed source throws NullReferenceException at the first read, as in the
      // other Copy methods.
      Set_AT_SetupLength so = sourceObj as Set_AT_SetupLength;

      this.m_timeshort = so.TimeShort;
      this.m_timelong = so.TimeLong;
      this.m_long_cuttoff = so.LongCutOff;
      this.m_gain_0 = so.Gain_0_level;
      this.m_gain_1 = so.Gain_1_level;
      this.m_gain_2 = so.Gain_2_level;
      this.m_gain_3 = so.Gain_3_level;
      this.m_sel_00 = so.Select_00_Level;
      this.m_sel_01 = so.Select_01_Level;
      this.m_sel_10 = so.Select_10_Level;
      this.m_sel_11 = so.Select_11_Level;
      this.m_opm_gain = so.OpmGain;
      this.m_delay = so.FpgaDelay1ms;

    }

    /// <summary>
    /// The multi-byte fields, including the delay at offset 17, are decoded inside the byte-order
    /// branch. The nine single-byte fields read the same in either order, so they sit after it.
    /// Every field has its own fixed offset, so the order of these reads does not matter.
    /// </summary>
    public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      if (bigendian)
      {
        m_timeshort = big_endian.ToUInt16(buffer, nOffset + OFFSET_TIME_SHORT);
        m_timelong = big_endian.ToUInt16(buffer, nOffset + OFFSET_TIME_LONG);
        m_long_cuttoff = big_endian.ToSingle(buffer, nOffset + OFFSET_LONG_CUTTOFF);
        m_delay = big_endian.ToUInt16(buffer, nOffset + OFFSET_DELAY);
      }
      else
      {
        m_timeshort = little_endian.ToUInt16(buffer, nOffset + OFFSET_TIME_SHORT);
        m_timelong = little_endian.ToUInt16(buffer, nOffset + OFFSET_TIME_LONG);
        m_long_cuttoff = little_endian.ToSingle(buffer, nOffset + OFFSET_LONG_CUTTOFF);
        m_delay = little_endian.ToUInt16(buffer, nOffset + OFFSET_DELAY);
      }

      m_gain_0 = buffer[nOffset + OFFSET_GAIN_0];
      m_gain_1 = buffer[nOffset + OFFSET_GAIN_1];
      m_gain_2 = buffer[nOffset + OFFSET_GAIN_2];
      m_gain_3 = buffer[nOffset + OFFSET_GAIN_3];

      m_sel_00 = buffer[nOffset + OFFSET_SEL_00];
      m_sel_01 = buffer[nOffset + OFFSET_SEL_01];
      m_sel_10 = buffer[nOffset + OFFSET_SEL_10];
      m_sel_11 = buffer[nOffset + OFFSET_SEL_11];

      m_opm_gain = buffer[nOffset + OFFSET_OPM_GAIN];

      return this.MySizeInBytes;
    }

    /// <summary>
    /// Mirror of LoadFromByteArray, with the same offsets and the same split between
    /// order-dependent and plain byte fields. Writing and then reading with the same flag restores
    /// every field.
    /// </summary>
    public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      if (bigendian)
      {
        big_endian.CopyBytes(m_timeshort, buffer, nOffset + OFFSET_TIME_SHORT);
        big_endian.CopyBytes(m_timelong, buffer, nOffset + OFFSET_TIME_LONG);
        big_endian.CopyBytes(m_long_cuttoff, buffer, nOffset + OFFSET_LONG_CUTTOFF);
        big_endian.CopyBytes(m_delay, buffer, nOffset + OFFSET_DELAY);
      }
      else
      {
        little_endian.CopyBytes(m_timeshort, buffer, nOffset + OFFSET_TIME_SHORT);
        little_endian.CopyBytes(m_timelong, buffer, nOffset + OFFSET_TIME_LONG);
        little_endian.CopyBytes(m_long_cuttoff, buffer, nOffset + OFFSET_LONG_CUTTOFF);
        little_endian.CopyBytes(m_delay, buffer, nOffset + OFFSET_DELAY);
      }
      
      buffer[nOffset + OFFSET_GAIN_0] = m_gain_0;
      buffer[nOffset + OFFSET_GAIN_1] = m_gain_1;
      buffer[nOffset + OFFSET_GAIN_2] = m_gain_2;
      buffer[nOffset + OFFSET_GAIN_3] = m_gain_3;

      buffer[nOffset + OFFSET_SEL_00] = m_sel_00;
      buffer[nOffset + OFFSET_SEL_01] = m_sel_01;
      buffer[nOffset + OFFSET_SEL_10] = m_sel_10;
      buffer[nOffset + OFFSET_SEL_11] = m_sel_11;

      buffer[nOffset + OFFSET_OPM_GAIN] = m_opm_gain;

      return this.MySizeInBytes;
    }

    public int MySizeInBytes
    {
      get { return MY_SIZE_IN_BYTES; }
    }

    public ushort TimeShort
    {
      get { return m_timeshort; }
      set { m_timeshort = value; }
    }
    public ushort TimeLong
    {
      get { return m_timelong; }
      set { m_timelong = value; }
    }
    public float LongCutOff
    {
      get { return m_long_cuttoff; }
      set { m_long_cuttoff = value; }
    }

    public byte Gain_0_level
    {
      get { return m_gain_0; }
      set { m_gain_0 = value; }
    }
    public byte Gain_1_level
    {
      get { return m_gain_1; }
      set { m_gain_1 = value; }
    }
    public byte Gain_2_level
    {
      get { return m_gain_2; }
      set { m_gain_2 = value; }
    }
    public byte Gain_3_level
    {
      get { return m_gain_3; }
      set { m_gain_3 = value; }
    }

    public byte Select_00_Level
    {
      get { return m_sel_00; }
      set { m_sel_00 = value; }
    }
    public byte Select_01_Level
    {
      get { return m_sel_01; }
      set { m_sel_01 = value; }
    }
    public byte Select_10_Level
    {
      get { return m_sel_10; }
      set { m_sel_10 = value; }
    }
    public byte Select_11_Level
    {
      get { return m_sel_11; }
      set { m_sel_11 = value; }
    }


    public byte OpmGain
    {
      get { return m_opm_gain; }
      set { m_opm_gain = value; }
    }

    public ushort FpgaDelay1ms
    {
      get { return m_delay; }
      set { m_delay = value; }
    }

  } // end Set_AT_SetupLength


  /// <summary>
  /// Fifteen ushort tick stamps, 30 bytes, at even offsets 0 to 28 in field declaration order. The
  /// class decodes them from a buffer and derives elapsed spans from pairs of them.
  /// </summary>
  [Serializable]
  public class Data_AT_TimeTest : Set_Base
  {
    // data members
    private const int MY_SIZE_IN_BYTES = (2 * 15);

    ushort m_cmd_to_start;     // cmd tick count -- command to start
    ushort m_cmd_meas_loss;    // cmd tick count -- verify transition to measure loss state
    ushort m_cmd_meas_loss_resp;    // cmd tick count -- remote responded
    ushort m_comm_begin;   // cmd tick count -- begin commercial measurement   -- cmd_tick in Main's MeasAT2 Fiber200_OnMessage
    ushort m_comm_end;     // cmd tick count -- end commercial measurement
    ushort m_alt1_begin;   // cmd tick count -- begin alternate 1 measurement
    ushort m_alt1_end;     // cmd tick count -- end alternate 1 measurement
    ushort m_loss_done;   // cmd tick count -- verify transition to measure loss state

    ushort m_read_results;    // cmd tick count -- read results response
    ushort m_read_results_resp;    // cmd tick count -- got results response

    ushort m_cmd_length;    // cmd tick count -- begin hdr length measurement
    ushort m_cmd_length_resp;  // cmd tick count -- got response to hdr measurement
    ushort m_length_config;   // cmd tick count -- after length config changed
    ushort m_length_work;   // cmd tick count -- at work at doing hdr length
    ushort m_done_ok;   // cmd tick count -- test done (all looks ok)

    public Data_AT_TimeTest()
    {
      SetDefault();
    }
    /// <summary>
    /// All stamps reset to 0, so every elapsed span reads 0 until stamps are loaded or set.
    /// </summary>
    public override void SetDefault()
    {
      m_cmd_to_start = 0;     // cmd tick count -- command to start
      m_cmd_meas_loss = 0;    // cmd tick count -- command to measure loss
      m_cmd_meas_loss_resp = 0;    // cmd tick count -- remote responded
      m_comm_begin = 0;   // cmd tick count -- begin commercial measurement   -- cmd_tick in Main's MeasAT2 Fiber200_OnMessage
      m_comm_end = 0;     // cmd tick count -- end commercial measurement
      m_alt1_begin = 0;   // cmd tick count -- begin alternate 1 measurement
      m_alt1_end = 0;     // cmd tick count -- end alternate 1 measurement
      m_loss_done = 0;    // cmd tick count -- loss done

      m_read_results = 0;    // cmd tick count -- read results response
      m_read_results_resp = 0;    // cmd tick count -- got results response

      m_cmd_length = 0;    // cmd tick count -- begin hdr length measurement
      m_cmd_length_resp = 0;  // cmd tick count -- got response to hdr measurement
      m_length_config = 0;   // cmd tick count -- after length config changed
      m_length_work = 0;   // cmd tick count -- at work at doing hdr length
      m_done_ok = 0;   // cmd tick count -- test done (all looks ok)
    }

    public override void Copy(object sourceObj)
    {
      // A null or wrong-typed source throws NullReferenceException at the first read.
      Data_AT_TimeTest so = sourceObj as Data_AT_TimeTest;

      m_cmd_to_start = so.CmdToStart;
      m_cmd_meas_loss = so.CmdMeasLoss;
      m_cmd_meas_loss_resp = so.CmdMeasLossResp;
      m_comm_begin = so.MeasCommBegin;
      m_comm_end = so.MeasCommEnd;
      m_alt1_begin = so.MeasAlt1Begin;
      m_alt1_end = so.MeasAlt1End;
      m_loss_done = so.LossDone;
      m_read_results = so.ReadResults;
      m_read_results_resp = so.ReadResultsResp;
      m_cmd_length = so.CmdLength;
      m_cmd_length_resp = so.CmdLengthResp;
      m_length_config = so.LengthConfig;
      m_length_work = so.LengthWorking;
      m_done_ok = so.DoneOk;
    }

    /// <summary>
    /// Offsets are literal even numbers in field order. They must stay in step with
    /// MY_SIZE_IN_BYTES: the last stamp at nOffset + 28 ends at byte 29, and 30 is returned.
    /// </summary>
    public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
    {
      if (bigendian)
      {
        m_cmd_to_start = big_endian.ToUInt16(buffer, nOffset);     // cmd tick count -- command to start
        m_cmd_meas_loss = big_endian.ToUInt16(buffer, nOffset + 2);    // cmd tick count -- command to measure loss
        m_cmd_meas_loss_resp = big_endian.ToUInt16(buffer, nOffset + 4);    // cmd tick count -- remote responded
        m_comm_begin = big_endian.ToUInt16(buffer, nOffset + 6);   // cmd tick count -- begin commercial measurement   -- cmd_tick in Main's MeasAT2 Fiber200_OnMessage
        m_comm_end = big_endian.ToUInt16(buffer, nOffset + 8);     // cmd tick count -- end commercial measurement
        m_alt1_begin = big_endian.ToUInt16(buffer, nOffset + 10);   // cmd tick count -- begin alternate 1 measurement
        m_alt1_end = big_endian.ToUInt16(buffer, nOffset + 12);     // cmd tick count -- end alternate 1 measurement
        m_loss_done = big_endian.ToUInt16(buffer, nOffset + 14);    // cmd tick count -- loss done

        m_read_results = big_endian.ToUInt16(buffer, nOffset + 16);    // cmd tick count -- read results response
        m_read_results_resp = big_endian.ToUInt16(buffer, nOffset + 18);    // cmd tick count -- got results response

        m_cmd_length = big_endian.ToUInt16(buffer, nOffset + 20);    // cmd tick count -- begin hdr length measurement
        m_cmd_length_resp = big_endian.ToUInt16(buffer, nOffset + 22);  // cmd tick count -- got response to hdr measurement
        m_length_config = big_endian.ToUInt16(buffer, nOffset + 24);   // cmd tick count -- after length config changed
        m_length_work = big_endian.ToUInt16(buffer, nOffset + 26);   // cmd tick count -- at work at doing hdr length
        m_done_ok = big_endian.ToUInt16(buffer, nOffset + 28);   // cmd tick count -- test done (all looks ok)
      }
      else
      {
        m_cmd_to_start = little_endian.ToUInt16(buffer, nOffset);     // cmd tick count -- command to start
        m_cmd_meas_loss = little_endian.ToUInt16(buffer, nOffset + 2);    // cmd tick count -- command to measure loss
        m_cmd_meas_loss_resp = little_endian.ToUInt16(buffer, nOffset + 4);    // cmd tick count -- remote responded
        m_comm_begin = little_endian.ToUInt16(buffer, nOffset + 6);   // cmd tick count -- begin commercial measurement   -- cmd_tick in Main's MeasAT2 Fiber200_OnMessage
        m_comm_end = little_endian.ToUInt16(buffer, nOffset + 8);     // cmd tick count -- end commercial measurement
        m_alt1_begin = little_endian.ToUInt16(buffer, nOffset + 10);   // cmd tick count -- begin alternate 1 measurement
        m_alt1_end = little_endian.ToUInt16(buffer, nOffset + 12);     // cmd tick count -- end alternate 1 measurement
        m_loss_done = little_endian.ToUInt16(buffer, nOffset + 14);    // cmd tick count -- loss done

        m_read_results = little_endian.ToUInt16(buffer, nOffset + 16);    // cmd tick count -- read results response
        m_read_results_resp = little_endian.ToUInt16(buffer, nOffset + 18);    // cmd tick count -- got results response

        m_cmd_length = little_endian.ToUInt16(buffer, nOffset + 20);    // cmd tick count -- begin hdr length measurement
        m_cmd_length_resp = little_endian.ToUInt16(buffer, nOffset + 22);  // cmd tick count -- got response to hdr measurement
        m_length_config = little_endian.ToUInt16(buffer, nOffset + 24);   // cmd tick count -- after length config changed
        m_length_work = little_endian.ToUInt16(buffer, nOffset + 26);   // cmd tick count -- at work at doing hdr length
        m_done_ok = little_endian.ToUInt16(buffer, nOffset + 28);   // cmd tick count -- test done (all looks ok)
      }

      return this.MySizeInBytes;
    }


    public int MySizeInBytes
    {
      get { return MY_SIZE_IN_BYTES; }
    }

    public ushort CmdToStart
    {
      get { return m_cmd_to_start; }
      set { m_cmd_to_start = value; }
    }
    public ushort CmdMeasLoss
    {
      get { return m_cmd_meas_loss; }
      set { m_cmd_meas_loss = value; }
    }
    public ushort CmdMeasLossResp
    {
      get { return m_cmd_meas_loss_resp; }
      set { m_cmd_meas_loss_resp = value; }
    }
    public ushort MeasCommBegin
    {
      get { return m_comm_begin; }
      set { m_comm_begin = value; }
    }
    public ushort MeasCommEnd
    {
      get { return m_comm_end; }
      set { m_comm_end = value; }
    }
    public ushort MeasAlt1Begin
    {
      get { return m_alt1_begin; }
      set { m_alt1_begin = value; }
    }
    public ushort MeasAlt1End
    {
      get { return m_alt1_end; }
      set { m_alt1_end = value; }
    }
    public ushort LossDone
    {
      get { return m_loss_done; }
      set { m_loss_done = value; }
    }
    public ushort ReadResults
    {
      get { return m_read_results; }
      set { m_read_results = value; }
    }
    public ushort ReadResultsResp
    {
      get { return m_read_results_resp; }
      set { m_read_results_resp = value; }
    }
    public ushort CmdLength
    {
      get { return m_cmd_length; }
      set { m_cmd_length = value; }
    }
    public ushort CmdLengthResp
    {
      get { return m_cmd_length_resp; }
      set { m_cmd_length_resp = value; }
    }
    public ushort LengthConfig
    {
      get { return m_length_config; }
      set { m_length_config = value; }
    }
    public ushort LengthWorking
    {
      get { return m_length_work; }
      set { m_length_work = value; }
    }
    public ushort DoneOk
    {
      get { return m_done_ok; }
      set { m_done_ok = value; }
    }

    /// <summary>
    /// Subtracts the measure-loss command stamp from its response stamp. ushort minus ushort is
    /// computed as int, and the cast keeps the low 16 bits in the default unchecked context. A
    /// counter that wrapped therefore still gives the right span: begin 65530 and end 4 give
    /// -65526, which casts to 10. A span of 65536 ticks or more cannot be told from a shorter one.
    /// </summary>
    public ushort ElapsedCmdMeasComm
    {
      get { return (ushort)(m_cmd_meas_loss_resp - m_cmd_meas_loss); }
    }
    /// <summary>
    /// Same wrapping subtraction over the commercial measurement's begin and end stamps. An end
    /// still 0 with a nonzero begin gives a large value, for example 65536 - 100 = 65436.
    /// </summary>
    public ushort ElapsedMeasComm
    {
      get { return (ushort)(m_comm_end - m_comm_begin); }
    }
    /// <summary>
    /// Same wrapping subtraction over the alternate 1 measurement's begin and end stamps.
    /// </summary>
    public ushort ElapsedMeasAlt1
    {
      get { return (ushort)(m_alt1_end - m_alt1_begin); }
    }
    /// <summary>
    /// Spans from the length-work stamp to the done stamp. CmdLength, CmdLengthResp and
    /// LengthConfig play no part in it.
    /// </summary>
    public ushort ElapsedLength
    {
      get { return (ushort)(m_done_ok - m_length_work);}      
    }
  }

  /// <summary>
  /// Four parameterless exceptions with the default message. None carries extra data, so code that
  /// catches them tells failures apart by type alone.
  /// </summary>
  public class AutoTestFail_NotMainUnitException : Exception
  {
    public AutoTestFail_NotMainUnitException()
      : base()
    {
    }

  } // end AutoTestFail_NotMainUnitException

  public class AutoTestFail_NotConnectedException : Exception
  {
    public AutoTestFail_NotConnectedException()
      : base()
    {
    }

  } // end AutoTestFail_NotConnectedException

  public class AutoTestFail_RefBadException : Exception
  {
    public AutoTestFail_RefBadException()
      : base()
    {
    }

  } // end AutoTestFail_RefBadException

  public class AutoTestFail_RemoteNotCompatibleException : Exception
  {
    public AutoTestFail_RemoteNotCompatibleException() : base()
    {
    }

  } // end RemoteNotCompatibleException

} // end namespace Jalvinor.CF.AutoTest.Logic
