/*
 * Decodes a fixed 14-byte status block from the instrument firmware. The block holds the link
 * state, the test state, a test bit mask, an error code, several ready and busy flags, the light
 * source mode and two 16-bit counters. LoadFromByteArray is the way in: it reads each field at a
 * fixed offset and returns the block size, so a caller can step past the block in a larger buffer.
 * The other members turn the raw bytes into text for the ToString log line, or into booleans for
 * the state checks. SetDefault and Copy reset or mirror all twelve fields together.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Util.Conversion;
using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.Util;

namespace Jalvinor.CF.AutoTest.Logic
{
    [Serializable()]
    //---------------------------------------------------------------------
    public class Data_AT_Update : Set_Base
    {
        /// <summary>
        /// Equals the last offset read in LoadFromByteArray plus one: offsets 0 through 13 make 14
        /// bytes.
        /// </summary>
        private const int MY_SIZE_IN_BYTES = 14;
        private byte m_link_status = 0;
        private byte m_test_status = 0;
        private byte m_test_mask = 0;
        private byte m_error_code = 0;
        private bool m_message_ready = false;
        private bool m_message_tx_busy = false;
        private byte m_light_source_operating_mode = 0;
        private ushort m_rem_req = 0;
        private ushort m_rem_act = 0;
        private bool m_gen_error_avail = false;
        private bool m_context_tx_pending = false;
        private bool m_new_context_is_here_from_main = false;

        // methods
        public Data_AT_Update()
        {
            this.SetDefault();
        }
        #region base abstract methods
        public override void SetDefault()
        {
            // After a reset, LinkStatusString reads Idle and ErrorCodeString reads None, because
            // both map byte 0 to those names.
            m_link_status = 0;
            m_test_status = 0;
            m_test_mask = 0;
            m_error_code = 0;
            m_message_ready = false;
            m_message_tx_busy = false;
            m_light_source_operating_mode = 0;
            m_rem_req = 0;
            m_rem_act = 0;
            m_gen_error_avail = false;
            m_context_tx_pending = false;
            m_new_context_is_here_from_main = false;
        }
        public override void Copy(object sourceObj)
        {
            // The argument is cast with as and then read directly, so it must be a Data_AT_Update
            // instance.
            Data_AT_Update s = sourceObj as Data_AT_Update;
            m_link_status = s.LinkStatus;
            m_test_status = s.TestStatus;
            m_test_mask = s.TestBitField;
            m_error_code = s.ErrorCode;
            m_message_ready = s.MessageReady;
            m_message_tx_busy = s.MessageTxBusy;
            m_light_source_operating_mode = s.LsOperatingMode;
            m_rem_req = s.StatsRemRequests;
            m_rem_act = s.StatsRemActual;
            m_gen_error_avail = s.GeneralErrorMsgReady;
            m_context_tx_pending = s.ContextTransmitBusy;
            m_new_context_is_here_from_main = s.NewContextFromMainIsHere;
        }
        #endregion
        // methods
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // Only the two 16-bit counters depend on byte order; every other field is a single
            // byte.
            EndianBitConverter ebc = base.GetEndianBitConverter(bigendian);
            // The buffer must hold at least nOffset + 14 bytes, or the indexing throws
            // IndexOutOfRangeException.
            m_link_status = buffer[nOffset];
            m_test_status = buffer[nOffset + 1];
            m_test_mask = buffer[nOffset + 2];
            m_error_code = buffer[nOffset + 3];
            // Any non-zero byte counts as true, not just 1.
            m_message_ready = (buffer[nOffset + 4] == (byte)0) ? false : true;
            m_message_tx_busy = (buffer[nOffset + 5] == (byte)0) ? false : true;
            m_light_source_operating_mode = buffer[nOffset + 6];
            // The counters take bytes 7-8 and 9-10 and are read through the converter chosen by
            // bigendian.
            m_rem_req = ebc.ToUInt16(buffer, nOffset + 7);
            m_rem_act = ebc.ToUInt16(buffer, nOffset + 9);
            m_gen_error_avail = (buffer[nOffset + 11] == (byte)0) ? false : true;
            m_context_tx_pending = (buffer[nOffset + 12] == (byte)0) ? false : true;
            m_new_context_is_here_from_main = (buffer[nOffset + 13] == (byte)0) ? false : true;
            // Always returns 14, whatever the content, so a caller reading consecutive blocks adds
            // this value to nOffset.
            return this.MySizeInBytes;
        }
        public override string ToString()
        {
            // Builds two indented log lines. The first has the link state, active bit, error name,
            // message and context flags, and light source mode. The second has the test state,
            // update-ready bit, error and busy flags, and the request/actual counters. Fixed
            // column widths keep successive updates lined up.
            string str = "\r\n    ";
            // Link state and light source mode are cast to their enums, so a value with no named
            // member prints as its number.
            str += string.Format("LINK  : {0,-13} TEST_ACTIVE : {1,-15} TEST_ERROR: {2,-15} MSG_ISHERE: {3,-7} CONTEXT_ISHERE: {4,-7} LS_MODE: {5}",
                (ATFirmwareLinkStates)m_link_status,
                this.Test_Active,
                this.ErrorCodeString,
                m_message_ready,
                m_new_context_is_here_from_main,
                (OLSOperatingModes)m_light_source_operating_mode);
            str += "\r\n    ";
            str += string.Format("TEST  : {0,-13} TEST_UPD_RDY: {1,-15} GENERR_RDY: {2,-15} MSG_TXBUSY: {3,-7} CONTEXT_TXBUSY: {4,-7} REQ/ACT: {5}/{6}",
                (ATFirmwareTestingStates)m_test_status,
                this.Test_UpdateReady,
                m_gen_error_avail,
                m_message_tx_busy,
                m_context_tx_pending,
                m_rem_req,
                m_rem_act);
            return str;
        }
        // properties
        public int MySizeInBytes { get { return MY_SIZE_IN_BYTES; } }
        public byte LinkStatus { get { return m_link_status; } set { m_link_status = value; } }
        public string LinkStatusString 
        {
            get
            {
                string str = string.Empty;
                // A value above 4 gives an empty string here, while the enum cast in ToString
                // prints the number instead.
                switch ((ATFirmwareLinkStates)m_link_status)
                {
                    case ATFirmwareLinkStates.Searching: str = "Searching"; break;
                    case ATFirmwareLinkStates.Loopback: str = "Loopback"; break;
                    case ATFirmwareLinkStates.Connected: str = "Connected"; break;
                    case ATFirmwareLinkStates.Idle: str = "Idle"; break;
                    case ATFirmwareLinkStates.Detected: str = "Detected"; break;
                }
                return str;
            }
        }
        public byte TestStatus { get { return m_test_status; } set { m_test_status = value; } }
        public string TestStatusString
        {
            get
            {
                string str = string.Empty;
                // Any byte that is not a named ATFirmwareTestingStates value gives an empty
                // string.
                switch ((ATFirmwareTestingStates)m_test_status)
                {
                    case ATFirmwareTestingStates.Idle: str = "Idle"; break;
                    case ATFirmwareTestingStates.Start: str = "Start"; break;
                    case ATFirmwareTestingStates.LossWait: str = "Loss Wait"; break;
                    case ATFirmwareTestingStates.Loss: str = "Loss Working"; break;
                    case ATFirmwareTestingStates.LossDone: str = "Loss Done"; break;
                    case ATFirmwareTestingStates.LengthStart: str = "Length Start"; break;
                    case ATFirmwareTestingStates.LengthWait: str = "Length Wait"; break;
                    case ATFirmwareTestingStates.LengthConfig: str = "Length Config"; break;
                    case ATFirmwareTestingStates.LengthWorking: str = "Length Working"; break;
                    case ATFirmwareTestingStates.Done: str = "Done"; break;
                    case ATFirmwareTestingStates.Error: str = "Error"; break;
                }
                return str;
            }
        }
        /// <summary>
        /// Bit 0 is the active flag and bit 1 is update-ready. Bits 2 to 7 are exposed only through
        /// Test_D2 to Test_D7.
        /// </summary>
        public byte TestBitField { get { return m_test_mask; } set { m_test_mask = value; } }
        public bool Test_Active
        {
            get
            {
                if ((m_test_mask & 0x01) != 0)
                    return true;
                else
                    return false;
            }
        }
        public bool Test_UpdateReady
        {
            get
            {
                if ((m_test_mask & 0x02) != 0)
                    return true;
                else
                    return false;
            }
            // Changes only bit 1. 0xFD is every bit except 0x02, so clearing on mask 0x03 gives
            // 0x01 and the active bit survives.
            set
            {
                if (value == true)
                    m_test_mask |= 0x02;
                else
                    m_test_mask &= 0xFD;
            }
        }
        public bool Test_D2
        {
            get
            {
                if ((m_test_mask & 0x04) != 0)
                    return true;
                else
                    return false;
            }
        }
        public bool Test_D3
        {
            get
            {
                if ((m_test_mask & 0x08) != 0)
                    return true;
                else
                    return false;
            }
        }
        public bool Test_D4
        {
            get
            {
                if ((m_test_mask & 0x10) != 0)
                    return true;
                else
                    return false;
            }
        }
        public bool Test_D5
        {
            get
            {
                if ((m_test_mask & 0x20) != 0)
                    return true;
                else
                    return false;
            }
        }
        public bool Test_D6
        {
            get
            {
                if ((m_test_mask & 0x40) != 0)
                    return true;
                else
                    return false;
            }
        }
        public bool Test_D7
        {
            get
            {
                if ((m_test_mask & 0x80) != 0)
                    return true;
                else
                    return false;
            }
        }
        public byte ErrorCode { get { return m_error_code; } set { m_error_code = value; } }
        public string ErrorCodeString
        {
            get
            {
                string str = string.Empty;
                // Codes 0x0f and above give an empty string.
                switch (m_error_code)
                {
                    case 0x00: str = "None"; break;
                    case 0x01: str = "CmdStartSend"; break;
                    case 0x02: str = "CmdStartNotBusy"; break;
                    case 0x03: str = "CmdStartInbox"; break;
                    case 0x04: str = "CmdStartTimeout"; break;
                    case 0x05: str = "CmdStartContent"; break;
                    case 0x06: str = "GetLossRemote"; break;
                    case 0x07: str = "CmdLenSend"; break;
                    case 0x08: str = "CmdLenNotBusy"; break;
                    case 0x09: str = "CmdLenInbox"; break;
                    case 0x0a: str = "CmdLenTimeout"; break;
                    case 0x0b: str = "CmdLenContent"; break;
                    case 0x0c: str = "LenTimeout"; break;
                    case 0x0d: str = "LenNoPulse"; break;
                    case 0x0e: str = "BadState"; break;
                }
                return str;
            }
        }
        public bool MessageReady { get { return m_message_ready; } set { m_message_ready = value; } }
        public bool MessageTxBusy { get { return m_message_tx_busy; } set { m_message_tx_busy = value; } }
        public byte LsOperatingMode { get { return m_light_source_operating_mode; } set { m_light_source_operating_mode = value; } }
        public ushort StatsRemRequests { get { return m_rem_req; } set { m_rem_req = value; } }
        public ushort StatsRemActual { get { return m_rem_act; } set { m_rem_act = value; } }
        public bool GeneralErrorMsgReady { get { return m_gen_error_avail; } set { m_gen_error_avail = value; } }
        public bool ContextTransmitBusy { get { return m_context_tx_pending; } set { m_context_tx_pending = value; } }
        public bool NewContextFromMainIsHere { get { return m_new_context_is_here_from_main; } set { m_new_context_is_here_from_main = value; } }
        public bool IsSearching { get { return (m_link_status == (byte)ATFirmwareLinkStates.Searching); } }
        public bool IsLoopBack { get { return (m_link_status == (byte)ATFirmwareLinkStates.Loopback); } }
        public bool IsDetected { get { return (m_link_status == (byte)ATFirmwareLinkStates.Detected); } }
        /// <summary>
        /// True if the firmware's active bit is set, or if the test state is anything other than
        /// Done, Idle or Error. A state byte with no named value therefore also counts as testing,
        /// and a set active bit wins over a Done state. Example: mask 0x01 with state Done gives
        /// true, and mask 0x00 with state Done gives false.
        /// </summary>
        public bool IsTesting { get { return (this.Test_Active || ((m_test_status != (byte)ATFirmwareTestingStates.Done) 
            && (m_test_status != (byte)ATFirmwareTestingStates.Idle) 
            && (m_test_status != (byte)ATFirmwareTestingStates.Error))); }}
        public bool IsLinkIdle { get { return (m_link_status == (byte)ATFirmwareLinkStates.Idle); } }
        public bool IsTestIdle { get { return (m_test_status == (byte)ATFirmwareTestingStates.Idle); } }
    }
}
