/*
 * Holds ten 16-bit values read from the instrument, grouped as sent and response pairs for ping,
 * main serial number, remote serial number, setup read and context write. LoadFromByteArray
 * decodes them from a 20-byte block in either byte order, Copy clones another instance, and
 * SetDefault zeroes everything. The Elapsed properties derive intervals by subtracting each sent
 * value from its response value in 16-bit arithmetic.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.AutoTest.Logic
{
    [Serializable]
    public class Data_AT_TimeConnection : Set_Base
    {
        #region Private Fields

        /// <summary>
        /// Ten ushort fields at two bytes each make 20. This must match the offsets in
        /// LoadFromByteArray and the 4 + size reply check in Connection_AutoTest.
        /// </summary>
        private const int MY_SIZE_IN_BYTES = 20;

        /// <summary>
        /// The fields are listed in the order they sit in the byte block, two bytes apart from
        /// offset 0.
        /// </summary>
        private ushort m_ping_sent = 0x0000;
        private ushort m_ping_resp = 0x0000;
        private ushort m_main_ser_sent = 0x0000;
        private ushort m_main_ser_resp = 0x0000;
        private ushort m_rem_ser_sent = 0x0000;
        private ushort m_rem_ser_resp = 0x0000;
        private ushort m_read_setup = 0x0000;
        private ushort m_read_setup_resp = 0x0000;
        private ushort m_write_context = 0x0000;
        private ushort m_write_context_resp = 0x0000;
        #endregion

        #region Constructor /Initialization

        public Data_AT_TimeConnection()
        {
            SetDefault();
        }

        /// <summary>
        /// The constructor calls this, so a new instance reports zero for every value and every
        /// elapsed time.
        /// </summary>
        public override void SetDefault()
        {
            this.m_ping_sent = 0x0000;
            this.m_ping_resp = 0x0000;
            this.m_main_ser_sent = 0x0000;
            this.m_main_ser_resp = 0x0000;
            this.m_rem_ser_sent = 0x0000;
            this.m_rem_ser_resp = 0x0000;
            this.m_read_setup = 0x0000;
            this.m_read_setup_resp = 0x0000;
            this.m_write_context = 0x0000;
            this.m_write_context_resp = 0x0000;
        }

        /// <summary>
        /// The as cast yields null for any other type, so the first property read then throws
        /// NullReferenceException before anything is copied.
        /// </summary>
        public override void Copy(object sourceObj)
        {
            Data_AT_TimeConnection src = sourceObj as Data_AT_TimeConnection;

            m_ping_sent = src.PingSent;
            m_ping_resp = src.PingResponse;
            m_main_ser_sent = src.MainSerialNumberSent;
            m_main_ser_resp = src.MainSerialNumberResp;
            m_rem_ser_sent = src.RemoteSerialNumberSent;
            m_rem_ser_resp = src.RemoteSerialNumberResp;
            m_read_setup = src.ReadSetup;
            m_read_setup_resp = src.ReadSetupResponse;
            m_write_context = src.WriteContext;
            m_write_context_resp = src.WriteContextResponse;
        }

        /// <summary>
        /// The caller must supply a buffer holding at least nOffset + 20 bytes. The return value is
        /// always 20, so the caller can advance its offset past the block.
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // The layout is the same in both branches; only the order within each byte pair
            // differs. For example, bytes 0x01 0x02 read as 258 big-endian and 513 little-endian.
            if (bigendian)
            {
                this.m_ping_sent = big_endian.ToUInt16(buffer, nOffset);
                this.m_ping_resp = big_endian.ToUInt16(buffer, nOffset + 2);
                this.m_main_ser_sent = big_endian.ToUInt16(buffer, nOffset + 4);
                this.m_main_ser_resp = big_endian.ToUInt16(buffer, nOffset + 6);
                this.m_rem_ser_sent = big_endian.ToUInt16(buffer, nOffset + 8);
                this.m_rem_ser_resp = big_endian.ToUInt16(buffer, nOffset + 10);
                this.m_read_setup = big_endian.ToUInt16(buffer, nOffset + 12);
                this.m_read_setup_resp = big_endian.ToUInt16(buffer, nOffset + 14);
                this.m_write_context = big_endian.ToUInt16(buffer, nOffset + 16);
                this.m_write_context_resp = big_endian.ToUInt16(buffer, nOffset + 18);
            }
            else
            {
                this.m_ping_sent = little_endian.ToUInt16(buffer, nOffset);
                this.m_ping_resp = little_endian.ToUInt16(buffer, nOffset + 2);
                this.m_main_ser_sent = little_endian.ToUInt16(buffer, nOffset + 4);
                this.m_main_ser_resp = little_endian.ToUInt16(buffer, nOffset + 6);
                this.m_rem_ser_sent = little_endian.ToUInt16(buffer, nOffset + 8);
                this.m_rem_ser_resp = little_endian.ToUInt16(buffer, nOffset + 10);
                this.m_read_setup = little_endian.ToUInt16(buffer, nOffset + 12);
                this.m_read_setup_resp = little_endian.ToUInt16(buffer, nOffset + 14);
                this.m_write_context = little_endian.ToUInt16(buffer, nOffset + 16);
                this.m_write_context_resp = little_endian.ToUInt16(buffer, nOffset + 18);
            }

            return this.MySizeInBytes;
        }

        #endregion

        #region ## Public Properties

        /// <summary>
        /// Callers compare reply lengths against this value, so it must stay equal to the decoded
        /// block size.
        /// </summary>
        public int MySizeInBytes
        {
            get { return MY_SIZE_IN_BYTES; }
        }

        public ushort PingSent
        {
            get { return m_ping_sent; }
            set { m_ping_sent = value; }
        }

        public ushort PingResponse
        {
            get { return m_ping_resp; }
            set { m_ping_resp = value; }
        }

        public ushort MainSerialNumberSent
        {
            get { return m_main_ser_sent; }
            set { m_main_ser_sent= value; }
        }

        public ushort MainSerialNumberResp
        {
            get { return m_main_ser_resp; }
            set { m_main_ser_resp = value; }
        }

        public ushort RemoteSerialNumberSent
        {
            get { return m_rem_ser_sent; }
            set { m_rem_ser_sent = value; }
        }

        public ushort RemoteSerialNumberResp
        {
            get { return m_rem_ser_resp; }
            set { m_rem_ser_resp = value; }
        }

        public ushort ReadSetup
        {
            get { return m_read_setup; }
            set { m_read_setup = value; }
        }

        public ushort ReadSetupResponse
        {
            get { return m_read_setup_resp; }
            set { m_read_setup_resp = value; }
        }

        public ushort WriteContext
        {
            get { return m_write_context; }
            set { m_write_context = value; }
        }

        public ushort WriteContextResponse
        {
            get { return m_write_context_resp; }
            set { m_write_context_resp = value; }
        }

        // Elapsed Times
        public ushort ElapsedPing
        {
            // Returns the ping response value minus PingSent, like the other elapsed
            // properties.
            get { return (ushort)(m_ping_resp - m_ping_sent); }
        }

        public ushort ElapsedMainSerNum
        {
            // The subtraction wraps through the ushort cast. For example, sent 65530 and response
            // 4 give 4 - 65530 = -65526, which becomes 10.
            get { return (ushort)(m_main_ser_resp - m_main_ser_sent); }
        }

        public ushort ElapsedRemoteSerNum
        {
            get { return (ushort)(m_rem_ser_resp - m_rem_ser_sent); }
        }

        public ushort ElapsedSetup
        {
            get { return (ushort)(m_read_setup_resp - m_read_setup); }
        }

        public ushort ElapsedContext
        {
            get { return (ushort)(m_write_context_resp - m_write_context); }
        }
        #endregion
    }
}
