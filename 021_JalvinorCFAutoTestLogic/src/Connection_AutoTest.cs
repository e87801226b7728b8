/*
 * Drives the instrument link for automatic testing on top of a Con_Digital connection. The
 * constructor sets timeout and retry limits and leaves the link closed; Active opens and closes
 * it. Methods send numbered commands, write setup and context blocks, and read numbered fields.
 * Replies carry four bytes before the payload, so fixed-size records are checked as 4 plus their
 * size and decoded from offset 4, while contexts are taken from the reply's tail. Status reads
 * cache the remote request and actual counts used by StatsRemoteSuccessRate, and the FPGA length
 * version is read once and kept.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.AutoTest.Logic
{
    public class Connection_AutoTest : Connection_Base
    {
        #region Private Data Members

        /// <summary>
        /// Firmware below this version skips the device-side clear in CommandClearStats; only the
        /// local counters are reset.
        /// </summary>
        private const string STR_MIN_VER_STATS = "1.0.1.0";

        bool m_active = false;

        ushort m_remote_requests = 0;
        ushort m_remote_actual = 0;

        /// <summary>
        /// Zero means the value has not been read yet; LengthFpgaVersion fills it on the first
        /// successful read.
        /// </summary>
        byte mFpgaLengthVersion = 0;
        #endregion

        #region Constructor / Initialization

        /// <summary>
        /// The link is closed here even if it was open, so callers set Active to true before any
        /// read or write.
        /// </summary>
        public Connection_AutoTest(Con_Digital con_dig, string path_files)
        {
            ConDig = con_dig;
            PathToFiles = path_files;

            this.m_remote_requests = 0;
            this.m_remote_actual = 0;

            this.mFpgaLengthVersion = 0;

            this.m_active = false;
            ConDig.Con.CommunicationTimoutMs = 200;
            ConDig.Con.CommunicationRetryMax = 5;

            if (ConDig.IsOpen)
            {
                ConDig.Close();
            }
        }
        #endregion

        #region ## Public Methods

        public void CommandClearStats()
        {
            try
            {
                ConDig.Con.Stats.AllStats = 0;

                System.Version devVer = new Version(FirmwareVersion);
                System.Version minVer = new Version(STR_MIN_VER_STATS);
                if (devVer >= minVer)
                {
                    ConDig.Con.SendCommand(ProtoDefs.IdCmd.AutoTest.CMD_AT_CLR_STATS);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends a single payload byte: 1 when doLength is true, otherwise 0.
        /// </summary>
        public void CommandRunAutotest(bool doLength)
        {
            byte[] tbt = new byte[1];
            tbt[0] = doLength ? (byte)1 : (byte)0;

            ConDig.Con.SendCommand(ProtoDefs.IdCmd.AutoTest.CMD_AT_RUN_TEST, tbt, 1);
        }

        /// <summary>
        /// The reply must be exactly 4 + 20 = 24 bytes, and the payload after the first four bytes
        /// is decoded. Any other length throws with the length that was read.
        /// </summary>
        public Data_AT_TimeConnection GetConnectionTimeReport(ushort fieldId)
        {
            byte[] tbt = null;
            Data_AT_TimeConnection ctr = new Data_AT_TimeConnection();
            int n = ConDig.Con.ReadField(fieldId, ref tbt, 350);


            if (n == 4+ctr.MySizeInBytes)
            {
                ctr.LoadFromByteArray(4, ref tbt, base.IsBigEndian);
            }
            else
            {
                throw new Exception("Time Report returned length bad.  Length was " + n);
            }
            return ctr;
        }

        /// <summary>
        /// Returns false with dest untouched when the link is closed, the length is wrong, or a
        /// read error other than a timeout occurs; timeouts propagate. On success, dest gets the
        /// new record and the remote request and actual counters are cached for
        /// StatsRemoteSuccessRate.
        /// </summary>
        public bool GetStatusReport(ref Data_AT_Update dest)
        {
            Data_AT_Update aut = new Data_AT_Update();

            if (!ConDig.IsOpen)
            {
                return false;
            }

            bool statusOK = false;

            try
            {
                byte[] tbt = null;
                int n = ConDig.Con.ReadField(ProtoDefs.IdField.General.FLD_GEN_REPORT, ref tbt);
                statusOK = (n == (4 + aut.MySizeInBytes));
                if (statusOK)
                {
                    aut.LoadFromByteArray(4, ref tbt, base.IsBigEndian);

                    dest = aut;

                    this.StatsRemoteActualCount = aut.StatsRemActual;
                    this.StatsRemoteRequestCount = aut.StatsRemRequests;
                }
            }
            catch (ExceptionCommandTimeout exTO)
            {
                throw exTO;
            }
            catch (Exception ex)
            {
                statusOK = false;
                ExceptionLogger.AddToDefLog(ex);
            }

            return statusOK;
        }

        /// <summary>
        /// Decodes the field's reply from offset 4, like the other fixed-size records.
        /// </summary>
        public Data_AT_TestResults GetTestData()
        {
            byte[] tbt = null;
            Data_AT_TestResults m = new Data_AT_TestResults();

            // 3027 -- Final Set of AT Results
            int n = ConDig.Con.ReadField(ProtoDefs.IdField.AutoTest.FLD_AT_TEST_RESULTS, ref tbt, 250);
            if (n == 4 + m.MySizeInBytes)
            {
                m.LoadFromByteArray(4, ref tbt, base.IsBigEndian);
            }
            else
            {
                throw new Exception("Test Results returned length bad.  Length was " + n);
            }

            return m;
        }

        /// <summary>
        /// Applies the same length rule as GetConnectionTimeReport, for the field number passed in.
        /// </summary>
        public Data_AT_TimeTest GetTestTimeReport(ushort which)
        {
            int n;
            byte[] tbt = null;
            Data_AT_TimeTest ctr = new Data_AT_TimeTest();
            n = ConDig.Con.ReadField(which, ref tbt, 350);
            if (n == 4 + ctr.MySizeInBytes)
            {
                ctr.LoadFromByteArray(4, ref tbt, base.IsBigEndian);
            }
            else
            {
                throw new Exception("Time Report returned length bad.  Length was " + n);
            }
            return ctr;
        }

        /// <summary>
        /// The context is taken from the last MySizeInBytes bytes of the reply; for example, a
        /// 30-byte reply and a 26-byte context start decoding at offset 4. A closed link gives a
        /// default-constructed context.
        /// </summary>
        public Set_AT_Context LoadContextFromDevice()
        {
            byte[] tba = null;
            Set_AT_Context context = new Set_AT_Context();

            if (this.ConDig.IsOpen)
            {
                ConDig.Con.ReadField(ProtoDefs.IdField.AutoTest.FLD_AT_CONTEXT, ref tba);
            }

            if (tba != null)
            {
                int k = tba.Length - context.MySizeInBytes;

                context.LoadFromByteArray(k, ref tba, base.IsBigEndian);
            }

            return context;
        }

        /// <summary>
        /// Works the same way as LoadContextFromDevice, for the remote context field.
        /// </summary>
        public Set_AT_RemoteContext LoadRemoteContextFromDevice()
        {
            byte[] tba = null;
            Set_AT_RemoteContext context = new Set_AT_RemoteContext();

            if (this.ConDig.IsOpen)
            {
                ConDig.Con.ReadField(ProtoDefs.IdField.AutoTest.FLD_AT_REM_CONTEXT, ref tba);
            }

            if (tba != null)
            {
                int k = tba.Length - context.MySizeInBytes;

                context.LoadFromByteArray(k, ref tba, base.IsBigEndian);
            }

            return context;
        }


        /// <summary>
        /// Serializes into a buffer sized to the context and writes the byte count that
        /// LoadToByteArray returns. A null context or a closed link sends nothing.
        /// </summary>
        public void SendContextToDevice(Set_AT_Context context)
        {
            if ((context != null) && this.ConDig.IsOpen)
            {
                byte[] tba = new byte[context.MySizeInBytes];
                int n = context.LoadToByteArray(0, ref tba, base.IsBigEndian);

                if (this.ConDig.IsOpen)
                {
                    ConDig.Con.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_CONTEXT, tba, n);
                }
            }
        }
        public void SendRemoteContextToDevice(Set_AT_RemoteContext context)
        {
            if ((context != null) && this.ConDig.IsOpen)
            {
                byte[] tba = new byte[context.MySizeInBytes];
                int n = context.LoadToByteArray(0, ref tba, base.IsBigEndian);

                if (this.ConDig.IsOpen)
                {
                    ConDig.Con.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_REM_CONTEXT, tba, n);
                }
            }
        }

        /// <summary>
        /// Writes the setup block, then writes a 20-byte list of ten 16-bit field numbers, in the
        /// device's byte order, to field 16. Exceptions from either write reach the caller.
        /// </summary>
        public void TargetInit(Set_AT_Setup setup)
        {
            try
            {
                byte[] tbt = new byte[50];
                int nLength = setup.LoadToByteArray(0, ref tbt, base.IsBigEndian);
                ConDig.Con.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_SETUP, tbt, nLength);

                    ushort fldID = 0;
                    byte[] final_order = null;
                    // final_order is always null at this point, so every call uses a fresh 20-byte
                    // array.
                    if (final_order == null || final_order.Length < 20)
                    {
                        final_order = new byte[20];
                    }

                    // Each id goes two bytes after the previous one, at offsets 0 to 18, in this
                    // fixed order.
                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_LINK_STATUS;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 0);

                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_TEST_STATUS;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 2);

                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_MSG_RECEIVED;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 4);

                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_MSG_TXBUSY;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 6);

                    fldID = ProtoDefs.IdField.LightSource.FLD_LS_OPERATING_MODE;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 8);

                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_RMT_REQUEST;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 10);

                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_RMT_ACTUAL;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 12);

                    fldID = ProtoDefs.IdField.General.FLD_GEN_ERR_AVAIL;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 14);

                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_CONTEXT_PENDING;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 16);

                    fldID = ProtoDefs.IdField.AutoTest.FLD_AT_NEW_CONTEXT_IS_HERE;
                    ConDig.GetEndianBitConverter().CopyBytes(fldID, final_order, 18);

                    ConDig.Con.WriteField(ProtoDefs.IdField.General.FLD_GEN_REPORT_IDS, final_order, 20);


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region ## Public Properties

        public bool Active
        {
            get { return m_active; }
            // Opens or closes the link to match the value before recording it. If Open or Close
            // throws, Active keeps its old value.
            set
            {
                if(value)
                {
                    if (!ConDig.IsOpen)
                    {
                        ConDig.Open();
                    }
                }
                else
                {
                    if (ConDig.IsOpen)
                    {
                        ConDig.Close();
                    }
                }

                m_active = value;
            }
        }

        public Byte LengthFpgaVersion
        {
            get
            {
                // A cached zero triggers a read on each access until the device returns a 5-byte
                // reply; the version is that reply's last byte. Read errors are rethrown as
                // ArgumentException carrying only the message.
                if (this.mFpgaLengthVersion == 0)
                {
                    int nRead;
                    byte[] tba = null;
                    string sError = string.Empty;

                    try
                    {
                        nRead = ConDig.Con.ReadField(ProtoDefs.IdField.General.FLD_FPGA_LEN_FW_VER, ref tba);
                        if (nRead == 5)
                        {
                            mFpgaLengthVersion = tba[4];
                        }
                    }
                    catch (Exception ex)
                    {
                        sError = ex.Message;
                        throw new ArgumentException(sError);
                    }
                }

                return this.mFpgaLengthVersion;
            }
        }

        public Byte LsFiberType
        {
            get
            {
                byte[] tba = null;

                ConDig.Con.ReadField(ProtoDefs.IdField.LightSource.FLD_LS_FIBER_TYPE, ref tba);
                // No reply yields 0; otherwise the value is the first byte after the first four.
                if (tba == null)
                {
                    return 0;
                }

                return tba[4];
            }
            set
            {
                byte[] tba = new byte[1];
                tba[0] = value;

                ConDig.Con.WriteField(ProtoDefs.IdField.LightSource.FLD_LS_FIBER_TYPE, tba, 1);
            }
        }

        public byte MainOrRemoteOrIdle
        {
            // Write-only. Does nothing while the link is closed, and after any exception retries
            // the write once, letting a second failure propagate.
            set
            {
                if (ConDig.IsOpen)
                {
                    byte[] t = new byte[1];

                    t[0] = value;

                    try
                    {
                        ConDig.Con.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_MAIN_OR_REMOTE, t, 1);
                    }
                    catch
                    {
                        ConDig.Con.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_MAIN_OR_REMOTE, t, 1);
                    }
                }
            }
        }

        public ushort StatsRemoteActualCount
        {
            get { return m_remote_actual; }
            set { m_remote_actual = value; }
        }

        public ushort StatsRemoteRequestCount
        {
            get { return m_remote_requests; }
            set { m_remote_requests = value; }
        }

        public float StatsRemoteSuccessRate
        {
            get
            {
                // Divides the actual count by the request count from the last successful
                // GetStatusReport; returns 0 when the request count is zero, to avoid dividing by
                // zero.
                if (StatsRemoteRequestCount != 0)
                {
                    return (float)StatsRemoteActualCount / (float)StatsRemoteRequestCount;
                }
                return 0;
            }
        }

        public bool RemoteHasInfoFromMain
        {
            get
            {
                byte[] tba = null;
                ConDig.Con.ReadField(ProtoDefs.IdField.AutoTest.FLD_AT_REM_HAS_INFO, ref tba);
                // True only when the byte after the first four equals 1.
                if (tba[4] != 1) return false; else return true;
            }

            set
            {
                byte[] tba = new byte[1];
                tba[0] = (bool)value ? (byte)1 : (byte)0;

                ConDig.Con.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_REM_HAS_INFO, tba, 1);
            }
        }

        public string RemoteSerialNumber
        {
            get
            {
                string ser=string.Empty;

                ConDig.Con.ReadField(ProtoDefs.IdField.AutoTest.FLD_AT_REMOTE_SERIAL_NUM, ref ser);

                return ser;
            }
        }

        public Data_AT_Update StatusReport
        {
            // Unlike GetStatusReport, this does not update the cached remote counters. A closed
            // link returns a default record with LinkStatus untouched, because the return comes
            // before the try. A wrong length or a logged error marks LinkStatus NOT_AVAILABLE in
            // the finally block.
            get
            {
                Data_AT_Update aut = new Data_AT_Update();
                bool statusOK = ConDig.IsOpen;

                if (!statusOK)
                {
                    return aut;
                }

                try
                {
                    byte[] tbt = null;
                    int n = ConDig.Con.ReadField(ProtoDefs.IdField.General.FLD_GEN_REPORT, ref tbt);
                    statusOK = (n == (4 + aut.MySizeInBytes));
                    if (statusOK)
                    {
                        aut.LoadFromByteArray(4, ref tbt, base.IsBigEndian);
                    }
                }
                catch (ExceptionCommandTimeout exTO)
                {
                    throw exTO;
                }
                catch (Exception ex)
                {
                    statusOK = false;
                    ExceptionLogger.AddToDefLog(ex);
                }
                finally
                {
                    if (!statusOK)
                    {
                        aut.LinkStatus = (int)ATFirmwareLinkStates.Idle;
                    }
                }
                return aut;
            }
        }

        public String TextMessage
        {
            get
            {
                string smsg = string.Empty;

                ConDig.Con.ReadField(ProtoDefs.IdField.AutoTest.FLD_AT_TEXT_MSG, ref smsg);

                return smsg;
            }
            set
            {
                string smsg = string.Empty;

                // The string that WriteField returns through smsg is discarded.
                ConDig.Con.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_TEXT_MSG, value, ref smsg);
            }
        }
        #endregion
}
}
