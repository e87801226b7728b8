/*
 * Converts a voltage and temperature record to and from a fixed 17-byte wire layout, and holds the
 * numeric identifiers used to build and read protocol messages. Set_Base gives every instance its
 * own big-endian and little-endian converter, and passes file save and load to the inherited
 * serializer. Set_VoltageReport selects one of those converters by a bool on each pack or unpack
 * call and writes or reads ten fields at fixed offsets. Each call returns the record length so a
 * caller can walk a buffer holding several records. No state is kept between calls apart from the
 * fields themselves, but both sides must use the same byte order. ProtoDefs contains only
 * constants, grouped in nested classes and numbered in separate blocks for each subsystem.
 */
using System;

using Jalvinor.CF.Util.Conversion;
using Jalvinor.CF.Util;



namespace Jalvinor.CF.DigitalProtocol {
    #region Data Set Classes

    #region Set_Base

    /// <summary>
    /// Base for data sets that are both sent over the wire and saved to disk; it adds the two
    /// byte-order converters that derived sets use when packing multi-byte values.
    /// </summary>
    [Serializable]
    public class Set_Base : ObjectSerializer {

        /// <summary>
        /// Each instance creates its own pair of converters, and derived classes use these fields
        /// directly, so pack and unpack calls never allocate a converter.
        /// </summary>
        protected BigEndianBitConverter big_endian = new BigEndianBitConverter();
        protected LittleEndianBitConverter little_endian = new LittleEndianBitConverter();

        public Set_Base() {
        }

        /// <summary>
        /// Hands this instance and the path to the inherited SerializeFromFile and returns its int
        /// result unchanged; derived sets can override it to add their own work around the load.
        /// </summary>
        public virtual int InitializeFromFile(string file) {
            return SerializeFromFile(this, file);
        }

        /// <summary>
        /// Passes this instance and the path to the inherited SerializeToFile, and throws
        /// IOException when that reports a failed write.
        /// </summary>
        public virtual void SaveToFile(string file) {
            if (SerializeToFile(this, file) < 0)
                throw new System.IO.IOException(string.Format("Configuration file \"{0}\" could not be written", file));
        }

        /// <summary>
        /// Copies nothing at this level; a derived set that has fields must override this so that
        /// Copy actually transfers its values.
        /// </summary>
        public override void Copy(object sourceObj) {
        }

        /// <summary>
        /// Resets nothing at this level; derived sets override it with their own zero state, and
        /// Set_VoltageReport calls it from its constructor.
        /// </summary>
        public override void SetDefault() {
        }

        /// <summary>
        /// Returns one of this instance's own converters rather than a new one, so every caller for
        /// the same instance shares it; false selects little-endian and true selects big-endian.
        /// </summary>
        public EndianBitConverter GetEndianBitConverter(bool useBigEndian) {
            if (!useBigEndian) {
                return little_endian;
            } else {
                return big_endian;
            }
        }
    }

    #endregion

    #region Set_VoltageReport

    // Respresent report of voltage levels in our system
    [Serializable]
    public class Set_VoltageReport : Set_Base {
        /// <summary>
        /// The total comes from three one-byte version fields plus seven two-byte values: 3 + 7 × 2
        /// = 17. The last value starts at offset 15 and occupies bytes 15 and 16, so one record
        /// needs bytes nOffset through nOffset + 16.
        /// </summary>
        private const int MY_SIZE_IN_BYTES		= 17;
        private const int OFFSET_VER_MAJ		= 0;		// 1 byte at offset 0
        private const int OFFSET_VER_MIN		= 1;		// 1 byte at offset 1
        private const int OFFSET_VER_BLD		= 2;		// 1 byte at offset 2
        private const int OFFSET_VCORE			= 3;		// 2 bytes at offset 3
        private const int OFFSET_33				= 5;		// 2 bytes at offset 5
        private const int OFFSET_15				= 7;		// 2 bytes at offset 7
        private const int OFFSET_DSP	        = 9;	    // 2 bytes at offset 9
        private const int OFFSET_5				= 11;		// 2 bytes at offset 11
        private const int OFFSET_BATT			= 13;		// 2 bytes at offset 13
        private const int OFFSET_TEMP			= 15;		// 2 bytes at offset 15

        /// <summary>
        /// The three version bytes are written and read as single bytes, so they look the same in
        /// either byte order.
        /// </summary>
        private byte		m_version_major;
        private byte		m_version_minor;
        private byte		m_version_bugfix;
        /// <summary>
        /// The seven 16-bit fields keep the raw signed values exactly as they travel on the wire;
        /// no scaling or unit conversion is done anywhere in this class.
        /// </summary>
        private short       m_voltage_vcore;
        private short       m_voltage_3_3;
        private short       m_voltage_15;
        private short       m_voltage_dsp;
        private short       m_voltage_5;
        private short       m_voltage_battery;
        private short       m_temperature;

        /// <summary>
        /// Calling SetDefault here makes a new report identical to one that has just been reset,
        /// with all ten fields at zero.
        /// </summary>
        public Set_VoltageReport() {
            SetDefault();
        }

        /// <summary>
        /// After this reset, packing gives 17 zero bytes whatever the bigendian flag is, because a
        /// zero short has the same bytes in both orders.
        /// </summary>
        public override void SetDefault() {
            m_version_major     = 0;
		    m_version_minor     = 0;
		    m_version_bugfix    = 0;
		    m_voltage_vcore     = 0;
		    m_voltage_3_3       = 0;
		    m_voltage_15        = 0;
		    m_voltage_dsp       = 0;
		    m_voltage_5         = 0;
		    m_voltage_battery	= 0;
		    m_temperature       = 0;
        }

        /// <summary>
        /// Expects a Set_VoltageReport. Any other type makes the as-cast yield null, and the first
        /// property read then throws NullReferenceException before any field has changed. Every
        /// field is a value type, so afterwards the two reports share nothing.
        /// </summary>
        public override void Copy(object sourceObj) {
            Set_VoltageReport src		= sourceObj as Set_VoltageReport;

            // Reads the source through its public properties, which return the backing fields
            // unchanged, so this is a straight field-by-field copy of all ten values.
            m_version_major     = src.VersionMajor;
		    m_version_minor     = src.VersionMinor;
		    m_version_bugfix    = src.VersionBugfix;
		    m_voltage_vcore     = src.Voltage_Vcore;
		    m_voltage_3_3       = src.Voltage_3_3;
		    m_voltage_15        = src.Voltage_15;
		    m_voltage_dsp       = src.Voltage_Dsp;
		    m_voltage_5         = src.Voltage_5;
		    m_voltage_battery	= src.Voltage_Battery;
		    m_temperature       = src.Temperature;
        }

        /// <summary>
        /// Writes one 17-byte record starting at nOffset and returns 17 so the caller can move on
        /// to the next record. The buffer must hold at least nOffset + 17 bytes. The array is
        /// written in place and never replaced.
        /// </summary>
        public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian) {
            // The version bytes go straight into the array. A buffer that is too short throws
            // IndexOutOfRangeException here, possibly after earlier bytes have already been
            // written.
            buffer[nOffset + OFFSET_VER_MAJ]	= m_version_major;
		    buffer[nOffset + OFFSET_VER_MIN]	= m_version_minor;
		    buffer[nOffset + OFFSET_VER_BLD]	= m_version_bugfix;

            // Example: Voltage_Vcore = 0x0102 at nOffset 0 gives bytes 3 and 4 as 0x01, 0x02 in
            // big-endian and 0x02, 0x01 in little-endian. A Temperature of -2 (0xFFFE) gives 0xFF,
            // 0xFE and 0xFE, 0xFF in the two orders.
            if (bigendian) {
			    // Each value's position is nOffset plus its fixed offset, so the order of these
			    // calls does not matter; they write bytes that never overlap.
			    big_endian.CopyBytes(m_voltage_vcore,	buffer, nOffset + OFFSET_VCORE );
			    big_endian.CopyBytes(m_voltage_3_3, 		buffer, nOffset + OFFSET_33 );
			    big_endian.CopyBytes(m_voltage_15, 		buffer, nOffset + OFFSET_15 );
			    big_endian.CopyBytes(m_voltage_dsp,  	buffer, nOffset + OFFSET_DSP );
			    big_endian.CopyBytes(m_voltage_5, 		buffer, nOffset + OFFSET_5 );
			    big_endian.CopyBytes(m_voltage_battery,	buffer, nOffset + OFFSET_BATT );
			    big_endian.CopyBytes(m_temperature, 		buffer, nOffset + OFFSET_TEMP );
            } else {
			    little_endian.CopyBytes(m_voltage_vcore, buffer, nOffset + OFFSET_VCORE);
			    little_endian.CopyBytes(m_voltage_3_3, buffer, nOffset + OFFSET_33 );
			    little_endian.CopyBytes(m_voltage_15,  buffer, nOffset + OFFSET_15 );
			    little_endian.CopyBytes(m_voltage_dsp, buffer, nOffset + OFFSET_DSP );
			    little_endian.CopyBytes(m_voltage_5,   buffer, nOffset + OFFSET_5 );
			    little_endian.CopyBytes(m_voltage_battery, buffer, nOffset + OFFSET_BATT );
			    little_endian.CopyBytes(m_temperature,     buffer, nOffset + OFFSET_TEMP );
            }
            // The return value is the same in both branches and for any nOffset. With nOffset = 4
            // the record takes bytes 4 to 20, and the next one starts at 4 + 17 = 21.
            return (MySizeInBytes);
        }
        /// <summary>
        /// Reads one 17-byte record from nOffset into this instance and returns 17, mirroring
        /// LoadToByteArray. The bigendian flag must match the one the sender used. Otherwise every
        /// short comes back byte-swapped: 0x0102 (258) is read as 0x0201 (513).
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian) {
            // Fields are overwritten in place as each one is read. If the buffer is too short and
            // a later read throws, the fields assigned before it already hold the new values.
            m_version_major		        = buffer[nOffset + OFFSET_VER_MAJ];
		    m_version_minor		        = buffer[nOffset + OFFSET_VER_MIN];
		    m_version_bugfix	        = buffer[nOffset + OFFSET_VER_BLD];

            // The version bytes above do not depend on byte order; only the seven 16-bit values
            // pass through the chosen converter, each read from the same offset LoadToByteArray
            // writes it to.
            if (bigendian) {
			    m_voltage_vcore		        	= big_endian.ToInt16(buffer, nOffset + OFFSET_VCORE);
			    m_voltage_3_3		            = big_endian.ToInt16(buffer, nOffset + OFFSET_33);
			    m_voltage_15		            = big_endian.ToInt16(buffer, nOffset + OFFSET_15);
			    m_voltage_dsp		            = big_endian.ToInt16(buffer, nOffset + OFFSET_DSP);
			    m_voltage_5			            = big_endian.ToInt16(buffer, nOffset + OFFSET_5);
			    m_voltage_battery	            = big_endian.ToInt16(buffer, nOffset + OFFSET_BATT);
			    m_temperature		            = big_endian.ToInt16(buffer, nOffset + OFFSET_TEMP);
            } else {
			    m_voltage_vcore		        	= little_endian.ToInt16(buffer, nOffset + OFFSET_VCORE);
			    m_voltage_3_3		            = little_endian.ToInt16(buffer, nOffset + OFFSET_33);
			    m_voltage_15		            = little_endian.ToInt16(buffer, nOffset + OFFSET_15);
			    m_voltage_dsp		            = little_endian.ToInt16(buffer, nOffset + OFFSET_DSP);
			    m_voltage_5			            = little_endian.ToInt16(buffer, nOffset + OFFSET_5);
			    m_voltage_battery	            = little_endian.ToInt16(buffer, nOffset + OFFSET_BATT);
			    m_temperature		            = little_endian.ToInt16(buffer, nOffset + OFFSET_TEMP);
            }

            return (MySizeInBytes);
        }

        /// <summary>
        /// Always 17, the same value both pack methods return.
        /// </summary>
        public int MySizeInBytes { get { return MY_SIZE_IN_BYTES; } }
        /// <summary>
        /// The setters accept any value without a range check, so whatever is assigned is packed
        /// exactly as given.
        /// </summary>
        public byte VersionMajor { get { return m_version_major; } set { m_version_major = value; } }
        public byte VersionMinor { get { return m_version_minor; } set { m_version_minor = value; } }
        public byte VersionBugfix { get { return m_version_bugfix; } set { m_version_bugfix = value; } }
        public short Voltage_Vcore { get { return m_voltage_vcore; } set { m_voltage_vcore = value; } }
        public short Voltage_3_3 { get { return m_voltage_3_3; } set { m_voltage_3_3 = value; } }
        public short Voltage_15 { get { return m_voltage_15; } set { m_voltage_15 = value; } }
        public short Voltage_Dsp { get { return m_voltage_dsp; } set { m_voltage_dsp = value; } }
        public short Voltage_5 { get { return m_voltage_5; } set { m_voltage_5 = value; } }
        public short Voltage_Battery { get { return m_voltage_battery; } set { m_voltage_battery = value; } }
        public short Temperature { get { return m_temperature; } set { m_temperature = value; } }
    }

    #endregion
    #endregion






    /// <summary>
    /// Groups protocol constants into nested classes. Constants are reached through the type name,
    /// for example ProtoDefs.IdMsg.MSGID_COMMAND, so an instance of this or any nested class holds
    /// nothing.
    /// </summary>
    public partial class ProtoDefs {
        public ProtoDefs() {
        }


        /// <summary>
        /// Byte values for boolean and on/off fields; TRUE and ON are both 1, and FALSE and OFF are
        /// both 0.
        /// </summary>
        public class Misc {
            public const byte TRUE                                              = 1;
            public const byte FALSE                                             = 0;
            public const byte ON                                                = 1;
            public const byte OFF                                               = 0;
        };

        /// <summary>
        /// Result codes are all negative, from -1 to -14, so a method that returns a count or size
        /// can use zero and positive values for success and these values for failure within the
        /// same int.
        /// </summary>
        public class ReturnValues {
            public const int P_RET_EMPTY                                       	= -1;
            public const int P_RET_TIMEOUT                                     	= -2;
            public const int P_RET_ENCODE_FAIL                                 	= -3;
            public const int P_RET_DECODE_FAIL                                 	= -4;
            public const int P_RET_NOT_FOUND                                   	= -5;
            public const int P_RET_WRITE_FAILED                                	= -6;
            public const int P_RET_BUSY                                        	= -7;
            /// <summary>
            /// These six codes share their names with the six message error codes below, with -8 to
            /// -13 lined up against 0x01 to 0x06.
            /// </summary>
            public const int P_RET_BAD_CHECKSUM                                	= -8;
            public const int P_RET_ID_INVALID                                  	= -9;
            public const int P_RET_WRITE_2_READ_ONLY                           	= -10;
            public const int P_RET_NOT_SUPPORTED                               	= -11;
            public const int P_RET_BLOCKED                                     	= -12;
            public const int P_RET_BAD_CONTENT                                 	= -13;
            public const int P_RET_ID_MISMATCH                                 	= -14;
        };

        /// <summary>
        /// Message type identifiers are single bytes, while the field and command identifiers below
        /// are ushort values.
        /// </summary>
        public class IdMsg {
            public const byte MSGID_READ_FIELD                                 	= 0x01;
            public const byte MSGID_WRITE_FIELD                                	= 0x02;
            public const byte MSGID_COMMAND                                    	= 0x03;
            public const byte MSGID_ERROR                                      	= 0x04;
            /// <summary>
            /// Numbered from 0x01, so 0 is not a defined error code.
            /// </summary>
            public class ErrorCodeIDs {
                public const byte MSG_ERR_BAD_CHECKSUM                          = 0x01;
                public const byte MSG_ERR_ID_INVALID                            = 0x02;
                public const byte MSG_ERR_WRITE_2_READ_ONLY                     = 0x03;
                public const byte MSG_ERR_NOT_SUPPORTED                         = 0x04;
                public const byte MSG_ERR_BLOCKED                               = 0x05;
                public const byte MSG_ERR_BAD_CONTENT                           = 0x06;
            }
        };

        /// <summary>
        /// Field identifiers fall into separate numeric blocks: general fields start at 0x01, light
        /// source at 1000, power meter at 2000, auto-test at 3000, power management at 4000 and
        /// debug at 10000. A single ushort therefore also shows which block a field belongs to; the
        /// highest value, 10008, fits easily in the 0 to 65535 range.
        /// </summary>
        public class IdField {
            public IdField() {
            }
            /// <summary>
            /// General fields run without gaps from 0x01 to 0x22, which is 1 to 34 in decimal.
            /// </summary>
            public class General {
                public const ushort FLD_GEN_PROTOCOL_VERSION                        = 0x01;
                public const ushort FLD_GEN_SERIAL_NUMBER                           = 0x02;
                public const ushort FLD_GEN_MODEL_NUMBER                            = 0x03;
                public const ushort FLD_GEN_DATE_OF_MFG                             = 0x04;
                public const ushort FLD_GEN_FW_VER                                  = 0x05;
                public const ushort FLD_GEN_HW_VER_MAIN                             = 0x06;
                public const ushort FLD_GEN_HW_VER_RCVR                             = 0x07;
                public const ushort FLD_GEN_HW_VER_DISP                             = 0x08;
                public const ushort FLD_GEN_HW_VER_BATT                             = 0x09;
                public const ushort FLD_GEN_TEMPERATURE                             = 0x0A;
                public const ushort FLD_GEN_RTC                                     = 0x0B;
                public const ushort FLD_GEN_BACKLIGHT                               = 0x0C;
                public const ushort FLD_GEN_BEEPER                                  = 0x0D;
                public const ushort FLD_GEN_ENDIANNESS                              = 0x0E;
                public const ushort FLD_GEN_NVM_DATA                                = 0x0F;
                public const ushort FLD_GEN_REPORT_IDS                              = 0x10;
                public const ushort FLD_GEN_REPORT                                  = 0x11;
                public const ushort FLD_GEN_ERROR_STRING                            = 0x12;
                public const ushort FLD_FPGA_LEN_FW_VER                             = 0x13;
                public const ushort FLD_GEN_FW_NAME                                 = 0x14;
                public const ushort FLD_GEN_FW_PN                                   = 0x15;
                public const ushort FLD_GEN_APP_CHECK                               = 0x16;
                public const ushort FLD_GEN_APP_FACTORY_ADDRESS                     = 0x17;
                public const ushort FLD_GEN_APP_FACTORY_SIZE                        = 0x18;
                public const ushort FLD_GEN_APP_CODE_ADDRESS                        = 0x19;
                public const ushort FLD_GEN_APP_CODE_SIZE                           = 0x1A;
                public const ushort FLD_GEN_APP_VECTOR                              = 0x1B;
                public const ushort FLD_GEN_APP_UPGRADE_DATE	                    = 0x1C;
                public const ushort FLD_GEN_NVM_RW_SIZE                             = 0x1D;
                public const ushort FLD_GEN_NVM_NUM_WRITTEN                         = 0x1E;
                public const ushort FLD_GEN_NVM_WR_LOWEST                           = 0x1F;
                public const ushort FLD_GEN_NVM_WR_HIGHEST	                        = 0x20;
                public const ushort FLD_GEN_CAL_DATE                                = 0x21;
                public const ushort FLD_GEN_ERR_AVAIL                               = 0x22;
                /// <summary>
                /// Big is 0 and little is 1, so a byte read from FLD_GEN_ENDIANNESS cannot be used
                /// directly as the bigendian flag of the pack methods. Big-endian corresponds to a
                /// value of 0.
                /// </summary>
                public class BigOrLittleEndian {
                    public const byte FLD_GEN_ENDIANNESS_BIG                        = 0;
                    public const byte FLD_GEN_ENDIANNESS_LITTLE                     = 1;
                }
            }        

            /// <summary>
            /// Light source fields run without gaps from 1000 to 1023; nested classes list the
            /// allowed byte values for the enumerated fields.
            /// </summary>
            public class LightSource {
                public const ushort FLD_LS_FIBER_TYPE                               = 1000;
                public const ushort FLD_LS_WAVELENGTH_INDEX                         = 1001;
                public const ushort FLD_LS_OPERATING_MODE                           = 1002;
                public const ushort FLD_LS_WAVE_ID_SETTINGS                         = 1003;
                public const ushort FLD_LS_SAFETY_STATUS                            = 1004;
                public const ushort FLD_LS_SEND_MSG                                 = 1005;
                public const ushort FLD_LS_CURRENT                                  = 1006;
                public const ushort FLD_LS_DAC_VALUE                                = 1007;
                public const ushort FLD_LS_OUTPUT_TONE                              = 1008;
                public const ushort FLD_LS_CAL_FACTOR                               = 1009;
                public const ushort FLD_LS_WAVELENGTH_COUNT                         = 1010;
                public const ushort FLD_LS_DAC_HIVALUE                              = 1011;
                public const ushort FLD_LS_DAC_LOWVALUE                             = 1012;
                public const ushort FLD_LS_WAVE_ID_MODE                             = 1013;
                public const ushort FLD_LS_FACTORY_ADDRESS                          = 1014;
                public const ushort FLD_LS_FACTORY_SIZE                             = 1015;
                public const ushort FLD_LS_LASER_ENABLE                             = 1016;
                public const ushort FLD_LS_LED_ENABLE                               = 1017;
                public const ushort FLD_LS_WAVEX_ENABLE                             = 1018;
                public const ushort FLD_LS_DIRECT_DAC                               = 1019;
                public const ushort FLD_LS_DIRECT_DPOT                              = 1020;
                public const ushort FLD_LS_WAVELENGTH_LITERAL                       = 1021;
                public const ushort FLD_LS_DAC_CAL_ONOFF                            = 1022;
                public const ushort FLD_LS_DAC_CAL_ISON                             = 1023;

                /// <summary>
                /// Exactly two values, 0 and 1, one for each kind of fiber.
                /// </summary>
                public class FiberType {
                    public const byte FLD_LS_FIBER_TYPE_SINGLE                      = 0;
                    public const byte FLD_LS_FIBER_TYPE_MULTI                       = 1;
                };

                /// <summary>
                /// These are bit flags, not a list of values, so they can be combined: CW together
                /// with TONE gives 0x01 | 0x02 = 0x03. OFF, which is 0, means no bit is set.
                /// </summary>
                public class OperatingMode {
                    public const byte FLD_LS_OPERATING_MODE_OFF                     = 0x00;
                    public const byte FLD_LS_OPERATING_MODE_CW                      = (1 << 0);
                    public const byte FLD_LS_OPERATING_MODE_TONE                    = (1 << 1);
                    public const byte FLD_LS_OPERATING_MODE_WAVEID                  = (1 << 2);
                };

                /// <summary>
                /// A plain sequence from 0 to 3; unlike the operating mode, these values are not
                /// bit flags and should not be combined.
                /// </summary>
                public class WaveIdMode {
                    public const byte FLD_LS_WAVE_ID_MODE_SINGLE                    = 0;
                    public const byte FLD_LS_WAVE_ID_MODE_DUAL                      = 1;
                    public const byte FLD_LS_WAVE_ID_MODE_TRIPLE                    = 2;
                    public const byte FLD_LS_WAVE_ID_MODE_QUAD                      = 3;
                };
            }

            /// <summary>
            /// Power meter fields run without gaps from 2000 to 2029.
            /// </summary>
            public class OPM {
                public const ushort FLD_OPM_GAIN                                    = 2000;
                public const ushort FLD_OPM_DATA                                    = 2001;
                public const ushort FLD_OPM_RCVD_MSG                                = 2002;
                public const ushort FLD_OPM_WAVE_ID                                 = 2003;
                public const ushort FLD_OPM_DETECTED_FREQ                           = 2004;
                public const ushort FLD_OPM_FREQ_COUNTS                             = 2005;
                public const ushort FLD_OPM_FREQ_DET_SETTINGS	                    = 2006;
                public const ushort FLD_OPM_REPORT                                  = 2007;
                public const ushort FLD_OPM_MODE_MASK                               = 2008;
                public const ushort FLD_OPM_WAVELENGTH_INDEX                        = 2009;
                public const ushort FLD_OPM_CAL_FACTOR                              = 2010;
                public const ushort FLD_OPM_WAVEID_SETUP                            = 2011;
                public const ushort FLD_OPM_METER_TYPE                              = 2012;
                public const ushort FLD_OPM_DETECTOR_TYPE                           = 2013;
                public const ushort FLD_OPM_STATUS                                  = 2014;
                public const ushort FLD_OPM_LOW_LIMIT                               = 2015;
                public const ushort FLD_OPM_HIGH_LIMIT                              = 2016;
                public const ushort FLD_OPM_OPCOM_SHUTOFF                           = 2017;
                public const ushort FLD_OPM_WAVELENGTH_COUNT                        = 2018;
                public const ushort FLD_OPM_AD_RANGE                                = 2019;
                public const ushort FLD_OPM_OFFSET                                  = 2020;
                public const ushort FLD_OPM_TRANSIMP                                = 2021;
                public const ushort FLD_OPM_ONCHIP_OFFSET                           = 2022;
                public const ushort FLD_OPM_MIN_AD                                  = 2023;
                public const ushort FLD_OPM_MAX_AD                                  = 2024;
                public const ushort FLD_OPM_FACTORY_ADDRESS                         = 2025;
                public const ushort FLD_OPM_FACTORY_SIZE                            = 2026;
                public const ushort FLD_OPM_OPM_ENABLE                              = 2027;
                public const ushort FLD_OPM_RCVR_POWER                              = 2028;
                public const ushort FLD_OPM_WAVELENGTH_LITERAL                      = 2029;

                /// <summary>
                /// Four bit flags that can be combined in one byte; DATA together with AUTOGAIN
                /// gives 0x01 | 0x08 = 0x09.
                /// </summary>
                public class OpmOperatingModeMask {
                    public const byte FLD_OPM_MODE_MASK_DATA                    = (1 << 0);
                    public const byte FLD_OPM_MODE_MASK_WAVEID                  = (1 << 1);
                    public const byte FLD_OPM_MODE_MASK_FREQ                    = (1 << 2);
                    public const byte FLD_OPM_MODE_MASK_AUTOGAIN                = (1 << 3);
                };

                /// <summary>
                /// Numbered from 1, so a value of 0 matches none of the meter types.
                /// </summary>
                public class MeterType {
                    public const byte FLD_OPM_METER_TYPE_1                      = 1;
                    public const byte FLD_OPM_METER_TYPE_2                      = 2;
                    public const byte FLD_OPM_METER_TYPE_3                      = 3;
                    public const byte FLD_OPM_METER_TYPE_4                      = 4;
                    public const byte FLD_OPM_METER_TYPE_5                      = 5;
                };

                /// <summary>
                /// Also numbered from 1, so 0 is not a defined detector type.
                /// </summary>
                public class DetectorType {
                    public const byte FLD_OPM_DETECTOR_TYPE_SILICON             = 1;
                    public const byte FLD_OPM_DETECTOR_TYPE_GERMANIUM           = 2;
                    public const byte FLD_OPM_DETECTOR_TYPE_INGAAS              = 3;
                    public const byte FLD_OPM_DETECTOR_TYPE_CATV                = 4;
                };

                /// <summary>
                /// The eight status flags fill one byte, from bit 0 to bit 7. For example, 0x11
                /// means ENABLED and GAIN_FOUND are both set, and 0x80 sets only OPCOMM_OFF; test
                /// each flag with a bitwise AND.
                /// </summary>
                public class OpmStatus {
                    public const byte FLD_OPM_ENABLED                           = (1 << 0);
                    public const byte FLD_OPM_STATUS_HIGH                       = (1 << 1);
                    public const byte FLD_OPM_STATUS_LOW                        = (1 << 2);
                    public const byte FLD_OPM_STATUS_CAL_BAD                    = (1 << 3);
                    public const byte FLD_OPM_STATUS_GAIN_FOUND                 = (1 << 4);
                    public const byte FLD_OPM_STATUS_UPDATE_RDY                 = (1 << 5);
                    public const byte FLD_OPM_STATUS_FREQ_FOUND                 = (1 << 6);
                    public const byte FLD_OPM_STATUS_OPCOMM_OFF                 = (1 << 7);
                };
            }

            /// <summary>
            /// Auto-test fields run without gaps from 3000 to 3050; the blank lines only group the
            /// identifiers and do not leave any numbers out.
            /// </summary>
            public class AutoTest {
                public const ushort FLD_AT_PING                                     = 3000;
                public const ushort FLD_AT_MAIN_OR_REMOTE                           = 3001;
                public const ushort FLD_AT_LINK_STATUS                              = 3002;
                public const ushort FLD_AT_METHOD                                   = 3003;
                public const ushort FLD_AT_PORT_ID                                  = 3004;
                public const ushort FLD_AT_CABLE_ID                                 = 3005;
                public const ushort FLD_AT_FIBER1_ID                                = 3006;
                public const ushort FLD_AT_FIBER2_ID                                = 3007;    
                public const ushort FLD_AT_TEXT_MSG                                 = 3008;
                public const ushort FLD_AT_LENGTH                                   = 3009;
                public const ushort FLD_AT_MAIN_MODE                                = 3010;
                public const ushort FLD_AT_MAIN_SERIAL_NUM                          = 3011;
                public const ushort FLD_AT_LENGTH_GAIN                              = 3012;
                public const ushort FLD_AT_OPM_DATA_FROM_REMOTE                     = 3013;
                public const ushort FLD_AT_REMOTE_SERIAL_NUM                        = 3014;
                public const ushort FLD_AT_FPGA_PIN_STATUS                          = 3015;
                public const ushort FLD_AT_FPGA_MONITOR_STATUS                      = 3016;
                public const ushort FLD_AT_FPGA_LATCH_SETUP                         = 3017;
                public const ushort FLD_AT_FPGA_LATCH1                              = 3018;
                public const ushort FLD_AT_FPGA_LATCH2                              = 3019;
                public const ushort FLD_AT_FPGA_LATCH3                              = 3020;
                public const ushort FLD_AT_FPGA_LATCH4                              = 3021;    
                public const ushort FLD_AT_FPGA_LENGTH                              = 3022;
                public const ushort FLD_AT_REMOTE_WAVEX_POWER                       = 3023;    

                /// <summary>
                /// This group continues from 3023 straight on to 3024 through 3027.
                /// </summary>
                public const ushort FLD_AT_SETUP                                    = 3024;
                public const ushort FLD_AT_CONTEXT                                  = 3025;
                public const ushort FLD_AT_TEST_STATUS                              = 3026;
                public const ushort FLD_AT_TEST_RESULTS                             = 3027;    

                /// <summary>
                /// Timing and message fields continue the same block from 3028 to 3032.
                /// </summary>
                public const ushort FLD_AT_TIME_CONNECTION                          = 3028;
                public const ushort FLD_AT_TIME_TEST                                = 3029;
                public const ushort FLD_AT_TIME_TEST_REMOTE                         = 3030;
                public const ushort FLD_AT_MSG_RECEIVED                             = 3031;
                public const ushort FLD_AT_TIME_CONN_REMOTE                         = 3032;

                /// <summary>
                /// The last group runs from 3033 to 3050, with no gap after 3032.
                /// </summary>
                public const ushort FLD_AT_SETUP_WAVES                              = 3033;
                public const ushort FLD_AT_TEST_ERR                                 = 3034;
                public const ushort FLD_AT_MAIN_LOCATION                            = 3035;
                public const ushort FLD_AT_MAIN_OPERATOR                            = 3036;
                public const ushort FLD_AT_RMT_LOCATION                             = 3037;
                public const ushort FLD_AT_RMT_OPERATOR                             = 3038;
                public const ushort FLD_AT_JOB_ID                                   = 3039;
                public const ushort FLD_AT_RULE_STRING                              = 3040;
                public const ushort FLD_AT_REF_STRING                               = 3041;
                public const ushort FLD_AT_INITIAL_PING                             = 3042;
                public const ushort FLD_AT_READY                                    = 3043;
                public const ushort FLD_AT_RMT_REQUEST                              = 3044;
                public const ushort FLD_AT_RMT_ACTUAL                               = 3045;
                public const ushort FLD_AT_MSG_TXBUSY                               = 3046;
                public const ushort FLD_AT_NEW_CONTEXT_IS_HERE                      = 3047;
                public const ushort FLD_AT_CONTEXT_PENDING                          = 3048;
                public const ushort FLD_AT_REM_HAS_INFO                             = 3049;
                public const ushort FLD_AT_REM_CONTEXT                              = 3050;

                /// <summary>
                /// Idle is 0, followed by the two roles, 1 and 2.
                /// </summary>
                public class MainOrRemote {
                    public const byte FLD_AT_MAIN_OR_REMOTE_IDLE                    = 0;
                    public const byte FLD_AT_MAIN_OR_REMOTE_MAIN                    = 1;
                    public const byte FLD_AT_MAIN_OR_REMOTE_REMOTE                  = 2;
                };

                /// <summary>
                /// Values from 0 to 4, with idle as 0 and connected as the highest value.
                /// </summary>
                public class LinkStatus {
                    public const byte FLD_AT_LINK_STATUS_IDLE                       = 0;
                    public const byte FLD_AT_LINK_STATUS_SEARCHING                  = 1;
                    public const byte FLD_AT_LINK_STATUS_DETECTED                   = 2;
                    public const byte FLD_AT_LINK_STATUS_LOOPBACK                   = 3;
                    public const byte FLD_AT_LINK_STATUS_CONNECTED                  = 4;
                };

                /// <summary>
                /// Only two values, 0 and 1.
                /// </summary>
                public class Method {
                    public const byte FLD_AT_METHOD_CABLE                       = 0;
                    public const byte FLD_AT_METHOD_PORT                        = 1;
                };

                /// <summary>
                /// A plain list of values from 0 to 3, not bit flags, so only one mode can be held
                /// at a time.
                /// </summary>
                public class MainOperatingMode {
                    public const byte FLD_AT_MAIN_MODE_IDLE                     = 0;
                    public const byte FLD_AT_MAIN_MODE_AT                       = 1;
                    public const byte FLD_AT_MAIN_MODE_OPM                      = 2;
                    public const byte FLD_AT_MAIN_MODE_LS                       = 3;
                };

                /// <summary>
                /// Eleven values from 0 to 10. Idle is 0, the loss stages use 1 to 4, the length
                /// stages use 5 to 8, done is 9 and error is 10.
                /// </summary>
                public class TestingStatus {
                    public const byte FLD_AT_TEST_STATUS_IDLE                   = 0;
                    public const byte FLD_AT_TEST_STATUS_START                  = 1;
                    public const byte FLD_AT_TEST_STATUS_LOSS_WAIT              = 2;
                    public const byte FLD_AT_TEST_STATUS_LOSS                   = 3;
                    public const byte FLD_AT_TEST_STATUS_LOSSDONE               = 4;
                    public const byte FLD_AT_TEST_STATUS_LEN_START              = 5;
                    public const byte FLD_AT_TEST_STATUS_LEN_WAIT               = 6;
                    public const byte FLD_AT_TEST_STATUS_LEN_CONFG              = 7;
                    public const byte FLD_AT_TEST_STATUS_LEN_WORK               = 8;
                    public const byte FLD_AT_TEST_STATUS_DONE                   = 9;
                    public const byte FLD_AT_TEST_STATUS_ERROR                  = 10;
                };

                public class TestingBitMask {
                    public const byte FLD_AT_TESTMASK_ACTIVE                    = (1 << 0);
                    public const byte FLD_AT_TESTMASK_RESULTS_RDY               = (1 << 0);
                };

                /// <summary>
                /// Error codes from 0 to 14, with ERR_NONE as 0. The start-command codes 1 to 5 and
                /// the length-command codes 7 to 11 follow the same order of suffixes: SEND,
                /// NOTBUSY, INBOX, TIMEOUT, CONTENT.
                /// </summary>
                public class TestingErrorCode {
                    public const byte ERR_NONE                                  =  0;
                    public const byte ERR_CMD_START_SEND                        =  1;
                    public const byte ERR_CMD_START_NOTBUSY                     =  2;
                    public const byte ERR_CMD_START_INBOX                       =  3;
                    public const byte ERR_CMD_START_TIMEOUT                     =  4;
                    public const byte ERR_CMD_START_CONTENT                     =  5;
                    public const byte ERR_GET_LOSS_REMOTE                       =  6;
                    public const byte ERR_CMD_LEN_SEND                          =  7;
                    public const byte ERR_CMD_LEN_NOTBUSY                       =  8;
                    public const byte ERR_CMD_LEN_INBOX                         =  9;
                    public const byte ERR_CMD_LEN_TIMEOUT                       =  10;
                    public const byte ERR_CMD_LEN_CONTENT                       =  11;
                    public const byte ERR_LEN_TIMEOUT                           =  12;
                    public const byte ERR_LEN_NOPULSE                           =  13;
                    public const byte ERR_BAD_STATE                             =  14;
                };
            }  

            /// <summary>
            /// Power management fields run from 4000 to 4006. FLD_PWR_VOLTAGE_REPORT is the only
            /// identifier in this block whose name matches the packed record defined above.
            /// </summary>
            public class PowerMgt {
                public const ushort FLD_PWR_VOLTAGE_REPORT                          = 4000;
                public const ushort FLD_PWR_SOURCE                                  = 4001;
                public const ushort FLD_PWR_BATT_PERCENT                            = 4002;
                public const ushort FLD_PWR_CHARGER_STATUS                          = 4003;
                public const ushort FLD_PWR_FAST_CHARGE_TMR                         = 4004;
                public const ushort FLD_PWR_TRICKLE_CHARGE_TMR                      = 4005;
                public const ushort FLD_PWR_BATT_VOLTAGE                            = 4006;

                /// <summary>
                /// Byte values for the power source field: 0x00, 0x01 and 0x02.
                /// </summary>
                public class Source {
                    public const byte FLD_PWR_SOURCE_OFF                            = 0x00;
                    public const byte FLD_PWR_SOURCE_BATTERY                        = 0x01;
                    public const byte FLD_PWR_SOURCE_EXTERNAL                       = 0x02;
                }; 
            }

            /// <summary>
            /// Debug fields start at 10000, well apart from the functional blocks, and run to
            /// 10008.
            /// </summary>
            public class Debug {
                public const ushort DEBUG_LED1                                      = 10000;
                public const ushort DEBUG_LED2                                      = 10001;
                public const ushort FLD_DEBUG_SWITCH_1                              = 10002;
                public const ushort FLD_DEBUG_SWITCH_2                              = 10003;
                public const ushort FLD_DEBUG_AD_STUDY_ENABLE                       = 10004;
                public const ushort FLD_DEBUG_LASER_MONITOR                         = 10005;
                public const ushort FLD_DEBUG_FE_OUTPUT                             = 10006;
                public const ushort FLD_DEBUG_AD_AVERAGE                            = 10007;
                public const ushort FLD_DEBUG_TEMP_CNTS                             = 10008;
            }
        }

        /// <summary>
        /// Command identifiers begin at 20000, so no command number can ever equal a field number.
        /// Each subsystem then gets its own block of 1000: 20000 general, 21000 light source, 22000
        /// power meter, 23000 auto-test, 24000 power management and 25000 debug.
        /// </summary>
        public class IdCmd {
            public IdCmd() { }
            /// <summary>
            /// General commands run without gaps from 20000 to 20011.
            /// </summary>
            public class General {
                public const ushort CMD_GEN_INIT_EE                                 = 20000;
                public const ushort CMD_GEN_WATCHDOG                                = 20001;
                public const ushort CMD_SAVE_NVM                                    = 20002;
                public const ushort CMD_ERASE_1_SECTOR                              = 20003;
                public const ushort CMD_ERASE_APP                                   = 20004;
                public const ushort CMD_ERASE_FACT                                  = 20005;
                public const ushort CMD_ERASE_VECTORS                               = 20006;
                public const ushort CMD_UPGRADE_START                               = 20007;
                public const ushort CMD_UPGRADE_END                                 = 20008;
                public const ushort CMD_RUN_APP                                     = 20009;
                public const ushort CMD_SOFT_RESET                                  = 20010;
                public const ushort CMD_RECORD_TEMP_OFFSET                          = 20011;
            }

            /// <summary>
            /// Light source commands 21000 to 21002.
            /// </summary>
            public class LightSource {
                public const ushort CMD_LS_ERASE_FACTORY                            = 21000;
                public const ushort CMD_LS_LOAD_FACT_DFLTS                          = 21001;
                public const ushort CMD_LS_REINIT                                   = 21002;
            }

            /// <summary>
            /// Power meter commands 22000 to 22005.
            /// </summary>
            public class OPM {
                public const ushort CMD_OPM_ADD_WAVELENGTH                          = 22000;
                public const ushort CMD_OPM_CAL_WAVELENGTH                          = 22001;
                public const ushort CMD_OPM_SET_OFFSETS                             = 22002;
                public const ushort CMD_OPM_ERASE_FACTORY                           = 22003;
                public const ushort CMD_OPM_LOAD_FACT_DFLTS                         = 22004;
                public const ushort CMD_OPM_REINIT                                  = 22005;
            }  

            /// <summary>
            /// Auto-test commands 23000 to 23003.
            /// </summary>
            public class AutoTest {
                public const ushort CMD_AT_MEASURE_LOSS                             = 23000;
                public const ushort CMD_AT_LENGTH                                   = 23001;
                public const ushort CMD_AT_RUN_TEST                                 = 23002;
                public const ushort CMD_AT_CLR_STATS                                = 23003;
            }    

            /// <summary>
            /// Power management commands 24000 to 24002.
            /// </summary>
            public class PowerMgt {
                public const ushort CMD_PWR_POWER_DOWN                              = 24000;
                public const ushort CMD_PWR_BATTERY_CHARGER                         = 24001;
                public const ushort CMD_PWR_POWERKEY_ENABLE                         = 24002;
            }

            /// <summary>
            /// Debug commands 25000 to 25003; the largest command number is far below the ushort
            /// limit of 65535.
            /// </summary>
            public class Debug {
                public const ushort CMD_DEBUG_SET_LOSS_RELAY                        = 25000;
                public const ushort CMD_DEBUG_SET_LENGTH_RELAY                      = 25001;
                public const ushort CMD_DEBUG_SET_SM_RELAY                          = 25002;
                public const ushort CMD_DEBUG_SET_MM_RELAY                          = 25003;

            }
        }
    }
}
