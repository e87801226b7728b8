/*
 * Models the OPM factory calibration set and serializes it to or from a byte buffer in either byte
 * order. The set is a fixed 18-byte header of two type bytes and four floats, followed by eight
 * nested blocks. The load and store methods write the header at fixed offsets, then walk the
 * nested blocks in a fixed sequence, with each block starting where the size returned by the
 * previous block ends. SetDefault and Copy cascade to the nested objects, so the constructor must
 * create them first. Two of the block types follow in this file; each holds five 32-bit integers
 * and uses the same defaulting, copying and byte-order pattern.
 */
using System;

using Jalvinor.CF.Util;

namespace Jalvinor.CF.DigitalProtocol
{
  /// <summary>
  /// 
  /// Equivalent to upload/download command 'Q:'
  /// Used only for OPM factory calibration
  /// 
  /// 	SET_ITEM / LEN=275
  /// 	;determines item count for data sent to brd1_8...
  /// 	OPM_FACTORY
  /// 	{
  ///    INT_8 meter_type                        ;1=14-13xx, 2=wdm, 3=fixed
  ///    INT_8 detector_type                     ;1=ingaas, 2=germanium, 3=silicon
  ///    FLOAT high_limit                        ;obsolete
  ///    FLOAT low_limit                         ;obsolete
  ///    FLOAT opm_opcomm_shutoff                ;obsolete
  ///    FLOAT ad_range                          ;9.9 volts
  ///    INT_32 offchip_offset[ ONCHIP_GAIN_MAX ];off-chip offsets (in nA)
  ///    INT_32 transimp[ ONCHIP_GAIN_MAX ]      ;scaling factor for each gain
  ///    INT_32 onchip_offset[ ONCHIP_GAIN_MAX ] ;on-chip offsets (in nA)
  ///    INT_32 min_automangain[ ONCHIP_GAIN_MAX ];automan gain range minimum (0x100)
  ///    INT_32 max_automangain[ ONCHIP_GAIN_MAX ];automan gain range maximum (0xdff)
  ///    SET_OPM_CAL_FACTORS    cal_factors      ;cal factors for each wave_id
  ///    SET_OPM_FREQ_DETECTION freq_detection   ;frequency detection settings
  ///    SET_OPM_WAVE_IDS       wave_ids         ;wave_id settings (chop, sync, oscsub)
  /// 	}
  /// 		
  /// </summary>
  /// 
  [Serializable]
  public class Set_OpmFactory : Set_Base
  {
    // size defs
    private const int MY_SIZE_IN_BYTES = 275;
    /// <summary>
    /// The header is 1 + 1 + 4×4 = 18 bytes: meter_type at 0, detector_type at 1, then the four
    /// floats at 2, 6, 10 and 14.
    /// </summary>
    private const int HEADER_SIZE_IN_BYTES = 18;
    // data members
    private byte m_meter_type;
    private byte m_detector_type;
    private float m_high_limit;
    private float m_low_limit;
    private float m_opcomm_shutoff;
    private float m_ad_range;
    /// <summary>
    /// The nested blocks, declared in wire order; the value each load or store method returns moves
    /// the running offset on to the next block.
    /// </summary>
    private Set_OpmFactory_OffChipOffsets m_off_chip_offsets;
    private Set_OpmFactory_TransImp m_trans_imp;
    private Set_OpmFactory_OnChipOffsets m_on_chip_offsets;
    private Set_OpmFactory_MinAdLevel m_min_ad_levels;
    private Set_OpmFactory_MaxAdLevel m_max_ad_levels;
    private Set_OpmCalFactors m_all_cal_factors;
    private Set_OpmFreqDetection m_freq_detection;
    private Set_OpmWaveIds m_all_wave_id_settings;
    //
    // constructor
    public Set_OpmFactory()
    {
      // The sub-objects must exist before SetDefault runs, because SetDefault calls SetDefault on
      // each of them and would throw on a null reference.
      m_off_chip_offsets = new Set_OpmFactory_OffChipOffsets();
      m_trans_imp = new Set_OpmFactory_TransImp();
      m_on_chip_offsets= new Set_OpmFactory_OnChipOffsets();
      m_min_ad_levels = new Set_OpmFactory_MinAdLevel();
      m_max_ad_levels = new Set_OpmFactory_MaxAdLevel();
      m_all_cal_factors = new Set_OpmCalFactors();
      m_freq_detection = new Set_OpmFreqDetection();
      m_all_wave_id_settings = new Set_OpmWaveIds();
      SetDefault();
    }
    // member data access
    public int MySizeInBytes
    {
      // Fixed at 275 and returned by both load methods, whatever sizes the nested blocks report.
      get { return MY_SIZE_IN_BYTES; }
    }
    //
    public byte MeterType
    {
      get { return m_meter_type; }
      set { m_meter_type = value; }
    }
    //
    public byte DetectorType
    {
      get { return m_detector_type; }
      set { m_detector_type = value; }
    }
    //
    public float HighLimit
    {
      get { return m_high_limit; }
      set { m_high_limit = value; }
    }
    //
    public float LowLimit
    {
      get { return m_low_limit; }
      set { m_low_limit = value; }
    }
    //
    public float OpcommShutoff
    {
      get { return m_opcomm_shutoff; }
      set { m_opcomm_shutoff = value; }
    }
    //
    public float AdRange
    {
      get { return m_ad_range; }
      set { m_ad_range = value; }
    }
    //
    public Set_OpmFactory_OffChipOffsets AllOffChipOffsets
    {
      // The block setters replace the reference itself, so an assigned block is shared with the
      // caller. Copy instead copies values into the blocks this object already holds.
      get { return m_off_chip_offsets; }
      set { m_off_chip_offsets = value; }
    }
    //
    public Set_OpmFactory_TransImp AllTransImp
    {
      get { return m_trans_imp; }
      set { m_trans_imp = value; }
    }
    //
    public Set_OpmFactory_OnChipOffsets AllOnChipOffsets
    {
      get { return m_on_chip_offsets; }
      set { m_on_chip_offsets = value; }
    }
    //
    public Set_OpmFactory_MinAdLevel AllMinAdLevels
    {
      get { return m_min_ad_levels; }
      set { m_min_ad_levels = value; }
    }
    //
    public Set_OpmFactory_MaxAdLevel AllMaxAdLevels
    {
      get { return m_max_ad_levels; }
      set { m_max_ad_levels = value; }
    }
    //
    public Set_OpmCalFactors AllCalFactors
    {
      get { return m_all_cal_factors; }
      set { m_all_cal_factors = value; }
    }
    //
    public Set_OpmFreqDetection FreqDetectionSettings
    {
      get { return m_freq_detection; }
      set { m_freq_detection = value; }
    }
    //
    public Set_OpmWaveIds AllWaveIdSettings
    {
      get { return m_all_wave_id_settings; }
      set { m_all_wave_id_settings = value; }
    }
    //
    // interface methods
    //
    // defaults
    public override void SetDefault()
    {
      // Header fields go to zero, while the two integer blocks below default each of their slots
      // to Int32.MinValue.
      m_meter_type = 0;
      m_detector_type = 0;
      m_high_limit = 0;
      m_low_limit = 0;
      m_opcomm_shutoff = 0;
      m_ad_range = 0;
      m_off_chip_offsets.SetDefault();
      m_trans_imp.SetDefault();
      m_on_chip_offsets.SetDefault();
      m_min_ad_levels.SetDefault();
      m_max_ad_levels.SetDefault();
      m_all_cal_factors.SetDefault();
      m_freq_detection.SetDefault();
      m_all_wave_id_settings.SetDefault();
    }
    //
    // Copy
    public override void Copy( object sourceObj )
    {
      // A source of another type gives null from the as cast, and the first property read then
      // throws.
      Set_OpmFactory source = sourceObj as Set_OpmFactory;
      //
      m_meter_type = source.MeterType;
      m_detector_type = source.DetectorType;
      m_high_limit = source.HighLimit;
      m_low_limit = source.LowLimit;
      m_opcomm_shutoff = source.OpcommShutoff;
      m_ad_range = source.AdRange;
      // Nested data is copied into this object's existing blocks, so no block reference is shared
      // with the source.
      m_off_chip_offsets.Copy( source.AllOffChipOffsets );
      m_trans_imp.Copy( source.AllTransImp );
      m_on_chip_offsets.Copy( source.AllOnChipOffsets );
      m_min_ad_levels.Copy( source.AllMinAdLevels );
      m_max_ad_levels.Copy( source.AllMaxAdLevels );
      m_all_cal_factors.Copy( source.AllCalFactors );
      m_freq_detection.Copy( source.FreqDetectionSettings );
      m_all_wave_id_settings.Copy( source.AllWaveIdSettings );
    }
    //
    // Load Item From Byte Array
    public int LoadFromByteArray( int nOffset, ref byte[] buffer, bool bigendian)
    {
      // The two single bytes are read the same way in both branches; only the four floats depend
      // on the byte-order flag.
      if (bigendian)
      {
        m_meter_type = buffer[ nOffset ];
        m_detector_type = buffer[ nOffset + 1 ];
        m_high_limit = big_endian.ToSingle( buffer, nOffset + 2 );
        m_low_limit = big_endian.ToSingle( buffer, nOffset + 6 );
        m_opcomm_shutoff = big_endian.ToSingle( buffer, nOffset + 10 );
        m_ad_range = big_endian.ToSingle( buffer, nOffset + 14 );
      }
      else
      {
        m_meter_type = buffer[ nOffset ];
        m_detector_type = buffer[ nOffset + 1 ];
        m_high_limit = little_endian.ToSingle( buffer, nOffset + 2 );
        m_low_limit = little_endian.ToSingle( buffer, nOffset + 6 );
        m_opcomm_shutoff = little_endian.ToSingle( buffer, nOffset + 10 );
        m_ad_range = little_endian.ToSingle( buffer, nOffset + 14 );
      }
      //
      nOffset += HEADER_SIZE_IN_BYTES;
      // step thru all the data blocks
      nOffset = nOffset + m_off_chip_offsets.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      nOffset = nOffset + m_trans_imp.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      nOffset = nOffset + m_on_chip_offsets.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      nOffset = nOffset + m_min_ad_levels.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      nOffset = nOffset + m_max_ad_levels.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      nOffset = nOffset + m_all_cal_factors.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      nOffset = nOffset + m_freq_detection.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      // The offset reached after the last block is not returned; the method reports the constant
      // 275 instead.
      nOffset = nOffset + m_all_wave_id_settings.LoadFromByteArray( nOffset, ref buffer, bigendian ) ;
      //
      return MySizeInBytes;
    }
    //
    // Load Item To Byte Array
    public int LoadToByteArray( int nOffset, ref byte[] buffer, bool bigendian )
    {
      // Writes the same header layout that LoadFromByteArray reads, so both sides must use the
      // same endian flag.
      if (bigendian)
      {
        buffer[ nOffset ] = m_meter_type;
        buffer[ nOffset + 1 ] = m_detector_type;
        big_endian.CopyBytes( m_high_limit, buffer, nOffset + 2 );
        big_endian.CopyBytes( m_low_limit, buffer, nOffset + 6 );
        big_endian.CopyBytes( m_opcomm_shutoff, buffer, nOffset + 10 );
        big_endian.CopyBytes( m_ad_range, buffer, nOffset + 14 );
      }
      else
      {
        buffer[ nOffset ] = m_meter_type;
        buffer[ nOffset + 1 ] = m_detector_type;
        little_endian.CopyBytes( m_high_limit, buffer, nOffset + 2 );
        little_endian.CopyBytes( m_low_limit, buffer, nOffset + 6 );
        little_endian.CopyBytes( m_opcomm_shutoff, buffer, nOffset + 10 );
        little_endian.CopyBytes( m_ad_range, buffer, nOffset + 14 );
      }
      //
      nOffset += HEADER_SIZE_IN_BYTES;
      // step thru all the data blocks
      nOffset = nOffset + m_off_chip_offsets.LoadToByteArray( nOffset, ref buffer, bigendian );
      nOffset = nOffset + m_trans_imp.LoadToByteArray( nOffset, ref buffer, bigendian );
      nOffset = nOffset + m_on_chip_offsets.LoadToByteArray( nOffset, ref buffer, bigendian );
      nOffset = nOffset + m_min_ad_levels.LoadToByteArray( nOffset, ref buffer, bigendian );
      nOffset = nOffset + m_max_ad_levels.LoadToByteArray( nOffset, ref buffer, bigendian );
      nOffset = nOffset + m_all_cal_factors.LoadToByteArray( nOffset, ref buffer, bigendian );
      nOffset = nOffset + m_freq_detection.LoadToByteArray( nOffset, ref buffer, bigendian );
      nOffset = nOffset + m_all_wave_id_settings.LoadToByteArray( nOffset, ref buffer, bigendian );
      //
      return MySizeInBytes;
    }
  }

  //=============================================================================

  // 20 byte array of offsets
  //  INT_32 offchip_offset[ ONCHIP_GAIN_MAX ]; off-chip offsets (in nA)
  [Serializable]
  public class Set_OpmFactory_OffChipOffsets : Set_Base
  {
    // size defs
    private const int MY_SIZE_IN_BYTES = 20;
    // data members
    private int m_value_0;
    /// <summary>
    /// Five per-gain values kept as separate fields rather than an array; slot n sits at byte 4n of
    /// the block.
    /// </summary>
    private int m_value_1;
    private int m_value_2;
    private int m_value_3;
    private int m_value_4;
    //
    // constructor

    public Set_OpmFactory_OffChipOffsets()
    {
      // A new block has Int32.MinValue in every slot, not zero.
      SetDefault();
    }
    //
    // member data access
    public int MySizeInBytes
    {
      // Always 20, five 4-byte integers; Set_OpmFactory adds this to its running offset.
      get { return MY_SIZE_IN_BYTES; }
    }
    //
    // interface methods
    //
    public int OffChipOffset_0
    {
      get { return m_value_0; }
      set { m_value_0 = value; }
    }
    //
    public int OffChipOffset_1
    {
      get { return m_value_1; }
      set { m_value_1 = value; }
    }
    //
    public int OffChipOffset_2
    {
      get { return m_value_2; }
      set { m_value_2 = value; }
    }
    //
    public int OffChipOffset_3
    {
      get { return m_value_3; }
      set { m_value_3 = value; }
    }
    //
    public int OffChipOffset_4
    {
      get { return m_value_4; }
      set { m_value_4 = value; }
    }
    //
    // defaults
    public override void SetDefault()
    {
      // Each slot defaults to Int32.MinValue, so a block written out before any load or assignment
      // carries that value in every position.
      m_value_0 = Int32.MinValue;
      m_value_1 = Int32.MinValue;
      m_value_2 = Int32.MinValue;
      m_value_3 = Int32.MinValue;
      m_value_4 = Int32.MinValue;
      return;
    }
    //
    // Copy
    public override void Copy( object sourceObj )
    {
      // A source of another type makes source null, and the first property read then throws
      // NullReferenceException.
      Set_OpmFactory_OffChipOffsets source = sourceObj as Set_OpmFactory_OffChipOffsets;
      //
      m_value_0 = source.OffChipOffset_0;
      m_value_1 = source.OffChipOffset_1;
      m_value_2 = source.OffChipOffset_2;
      m_value_3 = source.OffChipOffset_3;
      m_value_4 = source.OffChipOffset_4;
    }
    //
    // Load Item From Byte Array
    public int LoadFromByteArray( int nOffset, ref byte[] buffer, bool bigendian )
    {
      // Slot n is read from nOffset + 4n in the chosen byte order. Example: with nOffset 118, slot
      // 4 occupies 134..137.
      if (bigendian)
      {
        m_value_0 = big_endian.ToInt32( buffer, nOffset );
        m_value_1 = big_endian.ToInt32( buffer, nOffset + 4 );
        m_value_2 = big_endian.ToInt32( buffer, nOffset + 8 );
        m_value_3 = big_endian.ToInt32( buffer, nOffset + 12 );
        m_value_4 = big_endian.ToInt32( buffer, nOffset + 16 );
      }
      else
      {
        m_value_0 = little_endian.ToInt32( buffer, nOffset );
        m_value_1 = little_endian.ToInt32( buffer, nOffset + 4 );
        m_value_2 = little_endian.ToInt32( buffer, nOffset + 8 );
        m_value_3 = little_endian.ToInt32( buffer, nOffset + 12 );
        m_value_4 = little_endian.ToInt32( buffer, nOffset + 16 );
      }
      // Returns 20, so the parent moves exactly past this block.
      return MySizeInBytes;
    }
    //
    // Load Item To Byte Array
    public int LoadToByteArray( int nOffset, ref byte[] buffer, bool bigendian )
    {
      // Uses the same slot layout as LoadFromByteArray; the buffer must hold at least nOffset + 20
      // bytes.
      if (bigendian)
      {
        big_endian.CopyBytes( m_value_0, buffer, nOffset );
        big_endian.CopyBytes( m_value_1, buffer, nOffset + 4 );
        big_endian.CopyBytes( m_value_2, buffer, nOffset + 8 );
        big_endian.CopyBytes( m_value_3, buffer, nOffset + 12 );
        big_endian.CopyBytes( m_value_4, buffer, nOffset + 16 );
      }
      else
      {
        little_endian.CopyBytes( m_value_0, buffer, nOffset );
        little_endian.CopyBytes( m_value_1, buffer, nOffset + 4 );
        little_endian.CopyBytes( m_value_2, buffer, nOffset + 8 );
        little_endian.CopyBytes( m_value_3, buffer, nOffset + 12 );
        little_endian.CopyBytes( m_value_4, buffer, nOffset + 16 );
      }
      return MySizeInBytes;
    }
  }

  //=============================================================================

  // 20 byte array of transimp factors
  [Serializable]
  public class Set_OpmFactory_TransImp : Set_Base
  {
    // size defs
    private const int MY_SIZE_IN_BYTES = 20;
    // data members
    private int m_value_0;
    /// <summary>
    /// Same five-slot layout as the off-chip block, holding one transimp value per slot at byte 4n.
    /// </summary>
    private int m_value_1;
    private int m_value_2;
    private int m_value_3;
    private int m_value_4;
    //
    // constructor

    public Set_OpmFactory_TransImp()
    {
      // SetDefault puts Int32.MinValue in every slot, matching the off-chip block.
      SetDefault();
    }
    //
    // member data access
    public int MySizeInBytes
    {
      // 20 bytes, which moves the parent's offset from the transimp block to the on-chip block.
      get { return MY_SIZE_IN_BYTES; }
    }
    //
    // interface methods
    //
    public int TransImp_0
    {
      get { return m_value_0; }
      set { m_value_0 = value; }
    }
    //
    public int TransImp_1
    {
      get { return m_value_1; }
      set { m_value_1 = value; }
    }
    //
    public int TransImp_2
    {
      get { return m_value_2; }
      set { m_value_2 = value; }
    }
    //
    public int TransImp_3
    {
      get { return m_value_3; }
      set { m_value_3 = value; }
    }
    //
    public int TransImp_4
    {
      get { return m_value_4; }
      set { m_value_4 = value; }
    }
    //
    // defaults
    public override void SetDefault()
    {
      // Same Int32.MinValue default as the off-chip block, so the two blocks start identical.
      m_value_0 = Int32.MinValue;
      m_value_1 = Int32.MinValue;
      m_value_2 = Int32.MinValue;
      m_value_3 = Int32.MinValue;
      m_value_4 = Int32.MinValue;
    }
    //
    // Copy
    public override void Copy( object sourceObj )
    {
      // Copies the five slots by value through the source's properties; a source of another type
      // makes source null.
      Set_OpmFactory_TransImp source = sourceObj as Set_OpmFactory_TransImp;
      //
      m_value_0 = source.TransImp_0;
      m_value_1 = source.TransImp_1;
      m_value_2 = source.TransImp_2;
      m_value_3 = source.TransImp_3;
      m_value_4 = source.TransImp_4;
    }
    //
    // Load Item From Byte Array
    public int LoadFromByteArray( int nOffset, ref byte[] buffer, bool bigendian )
    {
      // Reads slots at nOffset, +4, +8, +12 and +16. Example: with nOffset 138, slot 2 occupies
      // 146..149.
      if (bigendian)
      {
        m_value_0 = big_endian.ToInt32( buffer, nOffset );
        m_value_1 = big_endian.ToInt32( buffer, nOffset + 4 );
        m_value_2 = big_endian.ToInt32( buffer, nOffset + 8 );
        m_value_3 = big_endian.ToInt32( buffer, nOffset + 12 );
        m_value_4 = big_endian.ToInt32( buffer, nOffset + 16 );
      }
      else
      {
        m_value_0 = little_endian.ToInt32( buffer, nOffset );
        m_value_1 = little_endian.ToInt32( buffer, nOffset + 4 );
        m_value_2 = little_endian.ToInt32( buffer, nOffset + 8 );
        m_value_3 = little_endian.ToInt32( buffer, nOffset + 12 );
        m_value_4 = little_endian.ToInt32( buffer, nOffset + 16 );
      }
      // Returns the fixed 20 rather than counting the bytes read.
      return MySizeInBytes;
    }
    //
    // Load Item To Byte Array
    public int LoadToByteArray( int nOffset, ref byte[] buffer, bool bigendian )
    {
      // Writes the five slots back at the same offsets and in the same order used when reading,
      // for whichever byte order the flag selects.
      if (bigendian)
      {
        big_endian.CopyBytes( m_value_0, buffer, nOffset );
        big_endian.CopyBytes( m_value_1, buffer, nOffset + 4 );
        big_endian.CopyBytes( m_value_2, buffer, nOffset + 8 );
        big_endian.CopyBytes( m_value_3, buffer, nOffset + 12 );
        big_endian.CopyBytes( m_value_4, buffer, nOffset + 16 );
      }
      else
      {
        little_endian.CopyBytes( m_value_0, buffer, nOffset );
        little_endian.CopyBytes( m_value_1, buffer, nOffset + 4 );
        little_endian.CopyBytes( m_value_2, buffer, nOffset + 8 );
        little_endian.CopyBytes( m_value_3, buffer, nOffset + 12 );
        little_endian.CopyBytes( m_value_4, buffer, nOffset + 16 );
      }
      return MySizeInBytes;
    }
  }
}
