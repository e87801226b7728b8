/*
 * Downloads stored reports from the test set over a serial line and turns their plain text into
 * jobs. GetIDInfo reads the first line the device sends; when that line is the download-all
 * marker, it sends D and reads again. DownloadData then calls GetData, which holds the port lock
 * and reads line by line. Labelled header lines fill the current job, and data rows go to the
 * parser that matches the last TEST TYPE seen. Each file separator or end-of-report line closes
 * the current job and opens a new one in the index-keyed Files table; jobs left without fibers are
 * dropped at the end. SaveData writes the collected jobs as result files, and CancelTransfer
 * drains the port until the device signals the end of files.
 */
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Jalvinor.Devices.Connection
{
    /// <summary>
    /// Serial device driver that works through the inherited Port, Files, Data and
    /// TransferInProgress members; every method here reads from or writes to that shared port and
    /// table.
    /// </summary>
    public class T500BDevice : SerialConnection
    {
        #region Properties
        #endregion
        #region Member variables
        private string msID = string.Empty;
        private string msSN = string.Empty;
        /// <summary>
        /// Set once the DOWNLOADALL marker arrives. While set, GetData asks for the next file with
        /// D after each separator or timeout instead of ending the transfer. Connect clears it, as
        /// each opening of the port starts a new session.
        /// </summary>
        private bool mbDownloadAllFiles = false;
        /// <summary>
        /// Last fiber number and wavelength seen by ParseTurbo, used to fill rows whose columns are
        /// blank. Only ParseTurbo assigns them, so they carry over between files of one download
        /// and between downloads.
        /// </summary>
        private int nLastFiberNumber = 0;
        private int nLastWavelength = 0;
        StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Lowercased cable names already issued in the current download. GetUniqueCable fills the
        /// list and GetData clears it at its start, so uniqueness is checked across all files of
        /// one download, ignoring case.
        /// </summary>
        List<string> msCableIDs = new List<string>();

        /// <summary>
        /// Exact formats tried first for every date field: one- or two-digit day, and one- or
        /// two-digit hour preceded by one to three spaces so the hour field keeps its width. With
        /// the invariant culture, t matches the single-letter A or P designator. Text that fits no
        /// format falls back to DateTime.Parse with the current culture.
        /// </summary>
        string[] dateFormats = new string[]{"dd MMM yy   h:mmt", "dd MMM yy  hh:mmt", "dd MMM yy  h:mmt", "dd MMM yy hh:mmt", 
            "d MMM yy   h:mmt", "d MMM yy  hh:mmt", "d MMM yy  h:mmt", "d MMM yy hh:mmt"};

        /// <summary>
        /// Markers are matched anywhere in a line. DOWNLOADALL switches on download-all mode,
        /// FILESEPARATOR or ENDOFREPORT closes the current job, and ENDOFFILES ends the transfer.
        /// </summary>
        const string DOWNLOADALL = "###";
        const string FILESEPARATOR = "***";
        const string ENDOFFILES = "===";
        const string ENDOFREPORT = "END REPORT";
        /// <summary>
        /// The header texts double as the TEST TYPE values compared in GetData's switches, so they
        /// must equal the uppercased test type the device prints. The *_FILE_APPEND values are the
        /// suffixes added to job filenames, and ORL_FILE_APPEND is also the name ParseTurbo looks
        /// for in its name column.
        /// </summary>
        const string OLTS_HEADER = "OPTICAL LOSS TEST SET";
        const string OPM_HEADER = "OPTICAL POWER METER";
        const string ORL_HEADER = "OPTICAL RETURN LOSS";
        const string TURBO_HEADER = "TURBO TEST";
        const string OLTS_FILE_APPEND = "OLTS";
        const string OPM_FILE_APPEND = "OPM";
        const string ORL_FILE_APPEND = "ORL";
        const string TURBO_FILE_APPEND = "TURBO";

        /// <summary>
        /// Labels are found with IndexOf anywhere in a line, and the value is whatever follows
        /// them. The order of checks in GetData therefore matters wherever one label contains
        /// another, such as TIME: inside DATE/TIME:.
        /// </summary>
        const string INSTRUMENTLABEL = "INSTRUMENT:";
        const string FILENAMELABEL = "FILENAME:";
        const string TESTTYPELABEL = "TEST TYPE:";
        const string COMPANYLABEL = "COMPANY:";
        const string JOBLABEL = "JOB:";
        const string LOCATIONLABEL = "LOCATION:";
        const string OPERATORLABEL = "OPERATOR:";
        const string CABLEIDLABEL = "CABLE ID:";
        const string CABLENUMLABEL = "CABLE #:";
        const string CABLENUMBERLABEL = "CABLE NUMBER:";
        const string DATETIMELABEL = "DATE/TIME:";
        const string DATELABEL = "DATE:";
        const string TIMELABEL = "TIME:";
        const string NOTESLABEL = "NOTES:";
        const string LOCATIONALABEL = "Location A:";
        const string LOCATIONZLABEL = "Location Z:";
        const string FIBERSLABEL = "FIBERS:";
        const string TYPELABEL = "Type:";
        const string LOCLABEL = "LOC "; //The space is intentional
        const string NMLABEL = "NM "; //The space is intentional
        const string POUNDLABEL = "# "; //The space is intentional

        const string JALVINOR_T500B = "JALVINOR TURBOTEST 500B";
        
        #endregion

        /// <summary>
        /// Describes the default link: 19200 baud, 8 data bits, no parity, one stop bit, RTS
        /// handshake with DTR raised, and 3000 ms timeouts. The read timeout is also the limit
        /// GetData and GetIDInfo use while polling BytesToRead.
        /// </summary>
        public T500BDevice()
        {
            SupportedDevice oDevice = new SupportedDevice();
            oDevice.Model = DeviceModel.T500B;
            oDevice.Description = "TurboTest 500B";
            oDevice.DeviceNum = -1;
            oDevice.CommunicationType = DeviceCommunicationType.Serial;
            oDevice.ControlType = DeviceControlType.Both;
            oDevice.FirmwareUpgradeable = true;
            oDevice.Version = string.Empty;
            oDevice.SerialNumber = string.Empty;
            oDevice.BaudRate = BaudRates.BAUD_19200;
            oDevice.ParityValue = Parity.None;
            oDevice.DataBits = SerialDataBits.DATA_BITS_8;
            oDevice.StopBits = StopBits.One;
            oDevice.ReadTimeout = 3000;
            oDevice.WriteTimeout = 3000;
            oDevice.ControlHandshake = Handshake.RequestToSend;
            oDevice.DtrEnable = true;
            this.CurrentDevice = oDevice;
            this.IsConnected = false;
            this.IsWaiting = false;
            this.IsUpgraded = false;
        }
        
        /// <summary>
        /// Takes the device description as given, including its serial settings; the connection
        /// flags are not set here.
        /// </summary>
        public T500BDevice(SupportedDevice device)
        {
            this.CurrentDevice=device;
        }
        #region Methods

        #region Private Methods

        private void AddModel(string sModelName, ref JobClass job)
        {
            if (msSN.Length == 0)
                msSN = ".";

            CModelInfo oModel = new CModelInfo(sModelName, msSN, DateTime.MinValue);
            oModel.ModelType = JalvinorModelTypes.T500;
            string sVersion = "0.0.0.0";
            VersionInfo oFPGA = new VersionInfo(sVersion, VersionTypes.FPGA);
            oFPGA.InstrumentType = "T500B";
            oFPGA.InstrumentSN = msSN;
            VersionInfo oCPLD = new VersionInfo(sVersion, VersionTypes.CPLD);
            oCPLD.InstrumentType = "T500B";
            oCPLD.InstrumentSN = msSN;
            oModel.Versions.Add(oFPGA.Key, oFPGA);
            oModel.Versions.Add(oCPLD.Key, oCPLD);
            oModel.ModifiedTime = DateTime.Now;
            job.Models.Add(oModel);
        }

        /// <summary>
        /// Reads the whole download in one pass and returns the Files table, or null when no job
        /// got fibers. It throws before reading if the connection is not open. A read that stays
        /// empty past Port.ReadTimeout is retried up to three times and then raises a
        /// TimeoutException. That exception, like any parse error, lands in the outer catch, which
        /// calls Disconnect and still returns the jobs collected so far.
        /// </summary>
        private object GetData()
        {
            // Files is keyed by insertion index, so Files[Files.Count - 1] is the job just added;
            // the same pattern opens each following job.
            Files.Add(Files.Count, new JobClass());
            JobClass nJob = (JobClass)Files[Files.Count - 1];

            msCableIDs.Clear();

            this.NumFilesDownloaded = 0;
            bool bEndOfTransfer = false;
            int nResult = 0;
            // Shared with the parsers by ref. It starts at DateTime's default, so readings taken
            // before any time has parsed carry that default.
            DateTime dReadingTime = new DateTime();
            string sLine = string.Empty, testType = string.Empty; 

            int MaxRetries = 3, Retry;

            if (!IsConnected)
                throw new Exception();

            try
            {
                // The port stays locked for the entire download, so GetIDInfo, which locks the
                // same object, cannot take lines from it meanwhile.
                lock (Port)
                {
                    DateTime startTime = DateTime.Now;
                    while (bEndOfTransfer == false)
                    {
                        sLine = string.Empty;
                        Retry = 0;
                        // Polls every 5 ms instead of blocking in ReadLine and measures silence
                        // from startTime. startTime is reset after each line, after each retry and
                        // after each D request.
                        while (Port.BytesToRead == 0)
                        {
                            Thread.Sleep(5);
                            TimeSpan diff = DateTime.Now - startTime;
                            if (diff.TotalMilliseconds > Port.ReadTimeout)
                            {
                                // Retry restarts at zero for every line, so each line allows up to
                                // three extra waits, each resending D in download-all mode. After
                                // the third, the TimeoutException goes to the outer catch.
                                if (Retry++ < MaxRetries)
                                {
                                    Thread.Sleep(50);
                                    startTime = DateTime.Now;
                                    if (mbDownloadAllFiles)
                                    {
                                        Port.WriteLine("D");
                                    }
                                    continue;
                                }
                                throw new TimeoutException("Receive Packet failed: Operation timed out.");
                            }
                        }

                        // Stray carriage returns and line feeds are removed so labels and fixed
                        // column offsets, which start at position 0, are matched against the bare
                        // text.
                        sLine = Port.ReadLine();
                        startTime = DateTime.Now;
                        sLine = sLine.Replace("\r", "");
                        sLine = sLine.Replace("\n", "");
                        sb.AppendLine(sLine);
                        #region Ared

                        // Blank lines are ignored. The checks below run in order and the first
                        // label found wins, so a line holding two labels is handled only by the
                        // earlier branch.
                        if (sLine.Length > 0)
                        {
                          
                            if (sLine.IndexOf(INSTRUMENTLABEL) >= 0)
                            {
                                AddModel(Strip(sLine, INSTRUMENTLABEL), ref nJob);
                            }
                            else if (sLine.IndexOf(FILENAMELABEL) >= 0)
                            {
                                // A filename may carry a fiber range after a comma, as in
                                // name,1-12. The progress message shows the part before the comma
                                // as the file and the part after it as the fibers, or all when
                                // there is no comma past position 0.
                                nJob.Filename = Strip(sLine, FILENAMELABEL);
                                string sMiniFile = nJob.Filename;
                                string sFiberInfo = "all";
                                nResult = nJob.Filename.IndexOf(",");
                                if (nResult > 0)
                                {
                                    sMiniFile = nJob.Filename.Substring(0, nResult);
                                    sFiberInfo = nJob.Filename.Substring(nResult + 1);
                                    nResult = sFiberInfo.IndexOf("-");
                                    if (nResult > 0)
                                    {
                                        int nStart = Convert.ToInt32(sFiberInfo.Substring(0, nResult));
                                        int nEnd = Convert.ToInt32(sFiberInfo.Substring(nResult + 1));
                                    }
                                }
                                OnDeviceProgress(10, string.Format(Properties.Resources.Progress_Reading, sMiniFile, sFiberInfo) + "\r\n");
                            }
                            else if (sLine.IndexOf(TESTTYPELABEL) >= 0)
                            {
                                // The test type persists across files until the next TEST TYPE
                                // line and picks both the filename suffix and the row parser. It
                                // is checked before the header branches because a test type line
                                // also contains one of the header texts.
                                testType = Strip(sLine, TESTTYPELABEL).ToUpper();
                            }
                            else if (sLine.IndexOf(OLTS_HEADER) >= 0)
                            {
                                // The text after a header becomes the job's base name. Whichever
                                // of this and FILENAME: comes later wins, and the test suffix is
                                // only added when the job is closed.
                                nJob.Filename = Strip(sLine, OLTS_HEADER);
                            }
                            else if (sLine.IndexOf(OPM_HEADER) >= 0)
                            {
                                nJob.Filename = Strip(sLine, OPM_HEADER); 
                            }
                            else if (sLine.IndexOf(TURBO_HEADER) >= 0)
                            {
                                nJob.Filename = Strip(sLine, TURBO_HEADER); 
                            }
                            else if (sLine.IndexOf(ORL_HEADER) >= 0)
                            {
                                nJob.Filename = Strip(sLine, ORL_HEADER);
                            }
                            else if (sLine.IndexOf(COMPANYLABEL) >= 0)
                            {
                                nJob.Customer.CompanyName = Strip(sLine, COMPANYLABEL);
                                // A lone underscore from the device is stored as an empty company
                                // name.
                                if (nJob.Customer.CompanyName == "_") 
                                    nJob.Customer.CompanyName = string.Empty;
                            }
                            else if (sLine.IndexOf(JOBLABEL) >= 0)
                            {
                                nJob.Customer.CompanyName = Strip(sLine, JOBLABEL);
                            }
                            else if (sLine.IndexOf(OPERATORLABEL) >= 0)
                            {
                               nJob.Contractor.Operator1 = Strip(sLine, OPERATORLABEL);
                            }
                            else if (sLine.IndexOf(LOCATIONLABEL) >= 0)
                            {
                                string sLocation = Strip(sLine, LOCATIONLABEL);
                            }
                            else if (sLine.IndexOf(CABLEIDLABEL) >= 0)
                            {
                                // Cables always go into the first route, which is created by the
                                // first cable line. A report with no cable line leaves the job
                                // without a route, so the cleanup after the loop drops it.
                                if (nJob.Routes.Count == 0)
                                    nJob.Routes.Add(new Route());
                                // GetUniqueCable renames a repeated ID, so the same cable printed
                                // in two files of one download becomes two distinct cables.
                                string sCable = GetUniqueCable(Strip(sLine, CABLEIDLABEL));
                                nJob.Routes[0].Cables.Add(new Cable(sCable));
                            }
                            else if (sLine.IndexOf(CABLENUMLABEL) >= 0)
                            {
                                if (nJob.Routes.Count == 0)
                                    nJob.Routes.Add(new Route());
                                string sCable = GetUniqueCable(Strip(sLine, CABLENUMLABEL));
                                nJob.Routes[0].Cables.Add(new Cable(sCable));
                            }
                            else if (sLine.IndexOf(CABLENUMBERLABEL) >= 0)
                            {
                                if (nJob.Routes.Count == 0)
                                    nJob.Routes.Add(new Route());
                                string sCable = GetUniqueCable(Strip(sLine, CABLENUMBERLABEL));
                                nJob.Routes[0].Cables.Add(new Cable(sCable));
                            }
                            else if (sLine.IndexOf(NOTESLABEL) >= 0)
                            {
                                nJob.Comment = Strip(sLine, NOTESLABEL);
                            }
                            else if ((sLine.IndexOf(FIBERSLABEL) < 0) && (sLine.IndexOf(LOCLABEL) < 0) && 
                                    (sLine.IndexOf(NMLABEL) < 0) && (sLine.IndexOf(POUNDLABEL) < 0))
                            {
                                #region catch All lines that do not contain a known label

                                // DATE/TIME: is tested before TIME: because it contains TIME:. A
                                // combined line reaching the TIME: branch would find no DATE:, and
                                // its date would be lost.
                                if (sLine.IndexOf(DATETIMELABEL) >= 0)
                                {
                                    string sDate = Strip(sLine, DATETIMELABEL);
                                    try
                                    {
                                        dReadingTime = DateTime.ParseExact(sDate, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            dReadingTime = DateTime.Parse(sDate);
                                        }
                                        catch { }
                                    }
                                }
                                else if (sLine.IndexOf(TIMELABEL) >= 0)
                                {
                                    // Here the date sits between DATE: and TIME: on the same line;
                                    // DATE: must not start the line, and the text from its end up
                                    // to TIME: is taken as the date.
                                    nResult = sLine.IndexOf(DATELABEL);
                                    if (nResult > 0)
                                    {
                                        nResult += DATELABEL.Length;
                                        string sDate = GetSubstring(sLine, nResult, sLine.IndexOf(TIMELABEL) - nResult);
                                        try
                                        {
                                            dReadingTime = DateTime.ParseExact(sDate, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                dReadingTime = DateTime.Parse(sDate);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                else if (sLine.IndexOf(JALVINOR_T500B) >= 0)
                                {
                                    // The model banner adds a default model only when the job has
                                    // none, so an earlier INSTRUMENT: line keeps its own name.
                                    if (nJob.Models.Count == 0)
                                        AddModel(JALVINOR_T500B, ref nJob);
                                }
                                else if (sLine.IndexOf(DOWNLOADALL) >= 0)
                                {
                                    // From here on, each end of file asks for the next one instead
                                    // of ending the transfer. continue goes straight to the next
                                    // read with a fresh timeout.
                                    mbDownloadAllFiles = true;
                                    Thread.Sleep(50);
                                    Port.WriteLine("D");

                                    startTime = DateTime.Now;
                                    continue;
                                }
                                else if ((sLine.IndexOf(FILESEPARATOR) >= 0) || (sLine.IndexOf(ENDOFREPORT) >= 0))
                                {
                                    // Closes the job by appending the suffix for the current test
                                    // type; a job named ROUTE1 under the loss test becomes
                                    // ROUTE1_OLTS, and an unmatched type leaves the name
                                    // unchanged. A fresh job is then opened for the next file, and
                                    // the one left empty after the last file is removed by the
                                    // cleanup.
                                    switch (testType.ToUpper())
                                    {
                                        case OLTS_HEADER:
                                            nJob.Filename += "_" + OLTS_FILE_APPEND;
                                            break;
                                        case OPM_HEADER:
                                            nJob.Filename += "_" + OPM_FILE_APPEND;
                                            break;
                                        case TURBO_HEADER:
                                            nJob.Filename += "_" + TURBO_FILE_APPEND;
                                            break;
                                        case ORL_HEADER:
                                            nJob.Filename += "_" + ORL_FILE_APPEND;
                                            break;
                                        default:
                                            break;
                                    }

                                    if (nJob.Models.Count == 0)
                                        AddModel(JALVINOR_T500B, ref nJob);

                                    Files.Add(Files.Count, new JobClass());
                                    nJob = (JobClass)Files[Files.Count - 1];
                                    
                                    // Without download-all mode, one file is the whole transfer.
                                    // With it, the loop continues until the end-of-files marker.
                                    if (mbDownloadAllFiles)
                                    {
                                        Thread.Sleep(50);
                                        Port.WriteLine("D");
                                        startTime = DateTime.Now;
                                        continue;
                                    }
                                    else
                                        bEndOfTransfer = true;
                                }
                                else if (sLine.IndexOf(ENDOFFILES) >= 0)
                                {
                                    bEndOfTransfer = true;
                                }
                                else
                                {
                                    // Any other line is a data row for the current test type. Rows
                                    // that come before any TEST TYPE line match no case and are
                                    // dropped.
                                    switch (testType.ToUpper())
                                    {
                                        case OLTS_HEADER:
                                            ParseOLTS(nJob, sLine, ref dReadingTime);
                                            break;
                                        case OPM_HEADER:
                                            ParseOPM(nJob, sLine, ref dReadingTime); 
                                            break;
                                        case TURBO_HEADER:
                                            ParseTurbo(nJob, sLine, ref dReadingTime); 
                                            break;
                                        case ORL_HEADER:
                                            ParseORL(nJob, sLine, ref dReadingTime); 
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                #endregion catch All lines that do not contain a known label
                            }
                        }
                        #endregion
                    }
                }

                // Drops jobs with no route or no fibers before the count is reported. Routes.Count
                // is tested first, so ActiveCable is only read when a route exists.
                for (int i = Files.Count - 1; i >= 0; --i)
                {
                    if ((((JobClass)Files[i]).Routes.Count == 0) || (((JobClass)Files[i]).ActiveCable.Fibers.Count == 0))
                        Files.Remove(i);
                }

                OnDeviceProgress(100, string.Format(Properties.Resources.Progress_SuccessfulDownload, Files.Count) + "\r\n");
            }
            catch
            {
                Disconnect();
            }

            // Repeats the cleanup for the path where an exception skipped the one inside the try,
            // so partial downloads come back without empty jobs.
            for (int i = Files.Count - 1; i >= 0; --i)
            {
                if ((((JobClass)Files[i]).Routes.Count == 0) || (((JobClass)Files[i]).ActiveCable.Fibers.Count == 0))
                    Files.Remove(i);
            }

            // DownloadData treats null as nothing to report.
            if (Files.Count == 0)
                return null;

            return Files;
        }

        /// <summary>
        /// Reads a fixed-width numeric column. Any &lt; or &gt; characters are removed first, so
        /// &lt;-70.00 yields -70.00, and a blank column yields 0. double.Parse uses the current
        /// culture and throws on other text, which ends the download through GetData's catch.
        /// </summary>
        private double GetDouble(string sLine, int nStart, int nWidth)
        {
            string sValue = GetSubstring(sLine, nStart, nWidth);
            sValue = sValue.Replace("<", "");
            sValue = sValue.Replace(">", "");
            sValue = sValue.Trim();
            if (sValue.Length > 0)
                return double.Parse(sValue, CultureInfo.InvariantCulture);
            else
                return 0;
        }

        /// <summary>
        /// A blank column gives 0, which ParseTurbo reads as continuing the previous row;
        /// non-numeric text throws, as in GetDouble.
        /// </summary>
        private int GetInt(string sLine, int nStart, int nWidth)
        {
            string sValue = GetSubstring(sLine, nStart, nWidth).Trim();
            if (sValue.Length > 0)
                return int.Parse(sValue);
            else
                return 0;
        }

        /// <summary>
        /// Clamps the column to the line: a start past the end gives an empty string, and a column
        /// running past the end is cut there. Example: for a 30-character line, start 22 with width
        /// 11 gives 33 &gt;= 30, so characters 22 to 29 are returned, trimmed.
        /// </summary>
        private string GetSubstring(string sLine, int nStart, int nWidth)
        {
            if (nStart > sLine.Length)
                return string.Empty;
            else if ((nStart + nWidth) >= sLine.Length)
                return sLine.Substring(nStart).Trim();
            else
                return sLine.Substring(nStart, nWidth).Trim();
        }

        /// <summary>
        /// Compares names case-insensitively by storing them lowercased, but returns the caller's
        /// casing with a number appended to repeats. Example: the first A1 is stored as a1 and
        /// returned as A1. A second A1 finds a1 taken, stores a11 and returns A11. A third skips a1
        /// and a11 and returns A12.
        /// </summary>
        private string GetUniqueCable(string sCable)
        {
            string sOut = sCable.ToLower();
            int nCount = 1;
            while (msCableIDs.Contains(sOut))
                sOut = sCable.ToLower() + (nCount++).ToString();

            msCableIDs.Add(sOut);
            // nCount ends one past the suffix actually used, hence the pre-decrement.
            if (nCount > 1)//if it was already in the list
            {
                return sCable + (--nCount).ToString();
            }
            return sCable;
        }

        /// <summary>
        /// Parses a loss-test row with fixed columns: fiber 0-4, wavelength 5-10, direction A value
        /// 11-21, direction B value 22-32, and date/time from 44. Both values are negated, so a
        /// printed 0.35 becomes -0.35, with reference 0 marked unknown. The A reading takes the
        /// time already in dReadingTime. The B reading gets this row's time when it parses, and
        /// that time is passed back for later rows.
        /// </summary>
        int ParseOLTS(JobClass job, string sLine, ref DateTime dReadingTime)
        {
            int offsetfiber = 0, widthfiber = 5;
            int offsetwl = 5, widthwl = 6;
            int offsetabloss = 11, widthabloss = 11;
            int offsetbaloss = 22, widthbaloss = 11;
            int offsetDateTime = 44, widthDateTime = 21;

            int fiber = GetInt(sLine, offsetfiber, widthfiber);
            int wavelength = GetInt(sLine, offsetwl, widthwl);
            // A negative wavelength is clamped to 0.
            wavelength = Math.Max(0, wavelength);
            Fiber newFiber = new Fiber(fiber);

            // Rows for the same fiber at other wavelengths join the existing Fiber instead of
            // creating a second one with the same number.
            if (job.ActiveCable.Fibers.ContainsFiberNumber(fiber))
                newFiber = job.ActiveCable.Fibers.GetFiber(fiber);
            else
                job.ActiveCable.Fibers.Add(newFiber);

            double dB = GetDouble(sLine, offsetabloss, widthabloss) * -1;
            PowerMeasurement reading = new PowerMeasurement(wavelength, dB);
            reading.Reference = 0;
            reading.UnknownReference = true;
            reading.Direction = TestDirections.AToZ;
            reading.TimeStamp = dReadingTime;

            // Only readings that report themselves valid are kept, so one bad column does not drop
            // the other direction.
            if (reading.IsValid)
                newFiber.Measurements.Add(reading);

            dB = GetDouble(sLine, offsetbaloss, widthbaloss) * -1;
            reading = new PowerMeasurement(wavelength, dB);
            reading.Reference = 0;
            reading.UnknownReference = true;
            reading.Direction = TestDirections.ZToA;

            string sDateTime = GetSubstring(sLine, offsetDateTime, widthDateTime);
            if (sDateTime.Length > 0)
            {
                try
                {
                    DateTime time = DateTime.ParseExact(sDateTime, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    reading.TimeStamp = dReadingTime = time;
                }
                catch
                {
                    try
                    {
                        DateTime time = DateTime.Parse(sDateTime);
                        reading.TimeStamp = dReadingTime = time;
                    }
                    catch { }
                }
            }

            if (reading.IsValid)
                newFiber.Measurements.Add(reading);

            return fiber;
        }

        /// <summary>
        /// Parses a power-meter row: fiber 0-4, wavelength 5-10, value 11-20 kept with its printed
        /// sign, reference 30-40, and date/time from 41. The timestamp is assigned only when this
        /// row's time parses; otherwise it is left as the constructor set it.
        /// </summary>
        int ParseOPM(JobClass job, string sLine, ref DateTime dReadingTime)
        {
            int offsetfiber = 0, widthfiber = 5;
            int offsetwl = 5, widthwl = 6;
            int offsetloss = 11, widthloss = 10;
            int offsetRef = 30, widthRef = 11;
            int offsetDateTime = 41, widthDateTime = 24;

            int fiber = GetInt(sLine, offsetfiber, widthfiber);
            int wavelength = GetInt(sLine, offsetwl, widthwl);
            wavelength = Math.Max(0, wavelength);
            Fiber newFiber = new Fiber(fiber);

            if (job.ActiveCable.Fibers.ContainsFiberNumber(fiber))
                newFiber = job.ActiveCable.Fibers.GetFiber(fiber);
            else
                job.ActiveCable.Fibers.Add(newFiber);

            double dB = GetDouble(sLine, offsetloss, widthloss);

            PowerMeasurement reading = new PowerMeasurement(wavelength, dB);

            string sValue = GetSubstring(sLine, offsetRef, widthRef);
            // A reference that parses to zero, or does not parse at all, is stored as
            // INVALID_READING.
            try { reading.Reference = double.Parse(sValue, CultureInfo.InvariantCulture); if (reading.Reference == 0) { reading.Reference = MeasurementBase.INVALID_READING; } }
            catch { reading.Reference = MeasurementBase.INVALID_READING; }

            sValue = GetSubstring(sLine, offsetDateTime, widthDateTime);
            if (sValue.Length > 0)
            {
                try
                {
                    DateTime time = DateTime.ParseExact(sValue, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    reading.TimeStamp = dReadingTime = time;
                }
                catch
                {
                    try
                    {
                        DateTime time = DateTime.Parse(sValue);
                        reading.TimeStamp = dReadingTime = time;
                    }
                    catch { }
                }
            }

            if (reading.IsValid)
                newFiber.Measurements.Add(reading);

            return fiber;
        }

        /// <summary>
        /// Parses a combined-test row: fiber 0-4, wavelength 5-10, name 11-18, direction A value
        /// 19-28, direction B value 29-37, and date/time from 47. Values keep their printed sign.
        /// </summary>
        int ParseTurbo(JobClass job, string sLine, ref DateTime dReadingTime)
        {
            int offsetfiber = 0, widthfiber = 5;
            int offsetwl = 5, widthwl = 6;
            int offsetname = 11, widthname = 8;
            int offsetabloss = 19, widthabloss = 10;
            int offsetbaloss = 29, widthbaloss = 9;
            int offsetDateTime = 47, widthDateTime = 21;

            int fiber = GetInt(sLine, offsetfiber, widthfiber);
            // A blank or zero fiber column continues the previous row's fiber, and the same holds
            // for wavelength, negatives included after clamping. Example: a row with fiber 12 at
            // 1310 followed by a row with both columns blank files the second row under fiber 12
            // at 1310.
            if (fiber == 0) fiber = nLastFiberNumber;
            nLastFiberNumber = fiber;
            int wavelength = GetInt(sLine, offsetwl, widthwl);
            wavelength = Math.Max(0, wavelength);
            if (wavelength == 0) wavelength = nLastWavelength;
            nLastWavelength = wavelength;

            // The time is read before the readings are built, so both directions of this row share
            // it.
            string sValue = GetSubstring(sLine, offsetDateTime, widthDateTime);
            if (sValue.Length > 0)
            {
                try
                {
                    DateTime time = DateTime.ParseExact(sValue, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    dReadingTime = time;
                }
                catch
                {
                    try
                    {
                        DateTime time = DateTime.Parse(sValue);
                        dReadingTime = time;
                    }
                    catch { }
                }
            }

            Fiber newFiber = new Fiber(fiber);

            if (job.ActiveCable.Fibers.ContainsFiberNumber(fiber))
                newFiber = job.ActiveCable.Fibers.GetFiber(fiber);
            else
                job.ActiveCable.Fibers.Add(newFiber);

            string sName = GetSubstring(sLine, offsetname, widthname);
            // A row named ORL yields two return-loss readings. Any other name yields two power
            // readings with an unknown reference.
            if (sName == ORL_FILE_APPEND)
            {
                double dB = GetDouble(sLine, offsetabloss, widthabloss);
                ORLMeasurement hit = new ORLMeasurement(wavelength, dB);
                hit.Direction = TestDirections.AToZ;
                hit.TimeStamp = dReadingTime;

                if (hit.IsValid)
                    newFiber.Measurements.Add(hit);

                dB = GetDouble(sLine, offsetbaloss, widthbaloss);
                hit = new ORLMeasurement(wavelength, dB);
                hit.Direction = TestDirections.ZToA;
                hit.TimeStamp = dReadingTime;

                if (hit.IsValid)
                    newFiber.Measurements.Add(hit);
            }
            else
            {
                double dB = GetDouble(sLine, offsetabloss, widthabloss);
                PowerMeasurement hit = new PowerMeasurement(wavelength, dB);
                hit.Direction = TestDirections.AToZ;
                hit.Reference = 0;
                hit.UnknownReference = true;
                hit.TimeStamp = dReadingTime;

                if (hit.IsValid)
                    newFiber.Measurements.Add(hit);

                dB = GetDouble(sLine, offsetbaloss, widthbaloss);
                hit = new PowerMeasurement(wavelength, dB);
                hit.Direction = TestDirections.ZToA;
                hit.Reference = 0;
                hit.UnknownReference = true;
                hit.TimeStamp = dReadingTime;

                if (hit.IsValid)
                    newFiber.Measurements.Add(hit);
            }
            return fiber;
        }

        /// <summary>
        /// Parses a return-loss row: fiber 0-4, wavelength 5-10, value 11-20, and date/time from
        /// 22. It adds one reading per row with no direction set, stamped only when this row's time
        /// parses.
        /// </summary>
        int ParseORL(JobClass job, string sLine, ref DateTime dReadingTime)
        {
            int offsetfiber = 0, widthfiber = 5;
            int offsetwl = 5, widthwl = 6;
            int offsetloss = 11, widthloss = 10;
            int offsetDateTime = 22, widthDateTime = 24;

            int fiber = GetInt(sLine, offsetfiber, widthfiber);
            int wavelength = GetInt(sLine, offsetwl, widthwl);
            wavelength = Math.Max(0, wavelength);
            Fiber newFiber = new Fiber(fiber);

            if (job.ActiveCable.Fibers.ContainsFiberNumber(fiber))
                newFiber = job.ActiveCable.Fibers.GetFiber(fiber);
            else
                job.ActiveCable.Fibers.Add(newFiber);

            double dB = GetDouble(sLine, offsetloss, widthloss);
            ORLMeasurement reading = new ORLMeasurement(wavelength, dB);

            string sValue = GetSubstring(sLine, offsetDateTime, widthDateTime);
            if (sValue.Length > 0)
            {
                try
                {
                    DateTime time = DateTime.ParseExact(sValue, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    reading.TimeStamp = dReadingTime = time;
                }
                catch
                {
                    try
                    {
                        DateTime time = DateTime.Parse(sValue);
                        reading.TimeStamp = dReadingTime = time;
                    }
                    catch { }
                }
            }

            if (reading.IsValid)
                newFiber.Measurements.Add(reading);

            return fiber;
        }

        /// <summary>
        /// Returns the trimmed text after the first occurrence of LABEL. Callers test IndexOf
        /// first; with the label absent, the start would be LABEL.Length - 1 and unrelated text
        /// would come back.
        /// </summary>
        string Strip(string sLine, string LABEL) { return sLine.Substring(sLine.IndexOf(LABEL) + LABEL.Length).Trim(); }

        /// <summary>
        /// Resolves both paths to full form and compares them case-insensitively. The appended
        /// separator keeps a sibling folder with a longer name from matching. Example: with C:\Out
        /// as the folder, C:\Out\job passes, while C:\Output\job and C:\job fail.
        /// </summary>
        private static bool IsInsideFolder(string sPath, string sFolder)
        {
            string sBase = Path.GetFullPath(sFolder);
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                sBase += Path.DirectorySeparatorChar;
            return Path.GetFullPath(sPath).StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// After the base cancel, drains the device while the transfer is still flagged. Each round
        /// waits up to Port.ReadTimeout, reads whatever arrived and sends Q. The end-of-files
        /// marker clears TransferInProgress and returns, and a file separator is answered with D,
        /// as in GetData. Only rounds that read nothing count toward the three retries.
        /// </summary>
        public override void CancelTransfer()
        {
            base.CancelTransfer();

            if (this.IsConnected && TransferInProgress)
            {
                int MaxRetries = 3, Retry = 0;

                while (Retry < MaxRetries)
                {
                    if (Port != null)
                    {
                        DateTime d = DateTime.Now;
                        // Reaching the timeout ends this round's wait without counting a retry;
                        // the retry is counted below when the read comes back empty.
                        while (Port != null && Port.BytesToRead == 0 && Retry < MaxRetries)
                        {
                            Thread.Sleep(5);
                            TimeSpan diff = DateTime.Now - d;
                            if (Port != null && diff.TotalMilliseconds > Port.ReadTimeout)
                            {
                                d = DateTime.Now;
                                break;
                            }
                        }

                        string sData = Port.BytesToRead > 0 ? Port.ReadExisting() : string.Empty;
                        Port.WriteLine("Q");

                        if (sData.IndexOf(ENDOFFILES) >= 0)
                        {
                            TransferInProgress = false;
                            return;
                        }
                        else if (sData.IndexOf(FILESEPARATOR) >= 0)
                        {
                            Thread.Sleep(50);
                            Port.WriteLine("D");
                        }
                        else
                        {
                            if (sData.Length <= 0) Retry++;
                            Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        // With the port gone, nothing can be drained, so the transfer is marked
                        // finished.
                        TransferInProgress = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Each opening of the port starts a new session, whose download-all marker (read by
        /// GetIDInfo or GetData) sets the mode again, so the mode of an earlier session is cleared
        /// first.
        /// </summary>
        public override void Connect()
        {
            mbDownloadAllFiles = false;
            base.Connect();
        }

        /// <summary>
        /// Does nothing while TransferInProgress is set, so the flag must be cleared, as
        /// DownloadData and CancelTransfer do, before the port can be closed.
        /// </summary>
        public override void Disconnect()
        {
            if (!TransferInProgress)
            {
                base.Disconnect();
            }
        }

        /// <summary>
        /// Runs the whole download synchronously. The completion event fires only when data was
        /// found and CancelTransfer has not cleared TransferInProgress meanwhile. Once GetData
        /// returns, the flag is cleared either way.
        /// </summary>
        public override void DownloadData()
        {
            Data = GetData();
            if ((Data != null) && TransferInProgress)
                OnDownloadComplete(Data);

            TransferInProgress = false;
        }
        
        /// <summary>
        /// Reads the first line the device sends after the base request, under the port lock and
        /// with the same polling timeout as GetData. A non-empty line marks a transfer as in
        /// progress. If the line is the download-all marker, the mode is set, D is sent and the
        /// method calls itself to read the next line as its answer.
        /// </summary>
        public override string GetIDInfo()
        {
            string sData = string.Empty;
            base.GetIDInfo();

            DateTime d;
            lock (Port)
            {
                d = DateTime.Now;
                while (Port.BytesToRead == 0)
                {
                    Thread.Sleep(5);
                    TimeSpan diff = DateTime.Now - d;
                    if (diff.TotalMilliseconds > Port.ReadTimeout)
                        throw new TimeoutException("Receive Packet failed: Operation timed out.");
                }

                sData = Port.ReadLine().Trim();
            }

            sb.AppendLine(sData);
            TransferInProgress = sData.Length > 0;
            if (sData.IndexOf(DOWNLOADALL) >= 0)
            {
                mbDownloadAllFiles = true;
                Thread.Sleep(50);
                Port.WriteLine("D");
                sData = this.GetIDInfo();
            }  

            // Empties the table so the following GetData starts from index 0.
            Files.Clear();

            return sData;
        }
        
        /// <summary>
        /// Writes each job to its filename as a result file. Only names that are non-empty and
        /// resolve inside FileSavePath (else the current directory) are written, so a name such as ..\job is skipped.
        /// Returns true once every job is handled. Any exception, including a null Data, is logged,
        /// and the base SaveData result is returned instead.
        /// </summary>
        public override bool SaveData()
        { 
            try
            {
                foreach (int key in ((Dictionary<int, object>)Data).Keys)
                {
                    JobClass job = (JobClass)((Dictionary<int, object>)Data)[key];
                    if (job.Filename.Length > 0 && IsInsideFolder(job.Filename, FileSavePath.Length > 0 ? FileSavePath : Directory.GetCurrentDirectory()))
                    {
                        Stream fileStream = File.Create(job.Filename);
                        FbxJobFormatProvider fbx = new FbxJobFormatProvider();
                        fbx.Save(job, fileStream, true);
                        fileStream.Close();
                    }
                }
                return true;
            }
            catch (Exception er)
            {
                ExceptionLogger.AddToDefLog(er);
            }
            return base.SaveData();
        }
        #endregion
        #endregion
    }
}
