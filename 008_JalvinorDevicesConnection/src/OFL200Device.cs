/*
 * Device-specific connection for the instrument: it sets fixed serial defaults, reads the flash
 * directory into Files, downloads the traces for SelectedKeys one by one and saves them through a
 * registered SOR format provider. Connect opens the port and confirms the link with a directory
 * read, DownloadData runs GetData and stores the resulting list in Data, and SaveData writes each
 * trace in Data to disk. Every command goes over Port while holding a lock on it, so a directory
 * read and a trace read never interleave on the line. Errors during a transfer disconnect the port
 * and are reported through DownloadError.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.IO;
using System.Windows.Forms;
using Jalvinor.Devices.OFL200.Communications;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.IO;
using Jalvinor.Devices.Connection.Properties;

namespace Jalvinor.Devices.Connection
{
    public class OFL200Device : SerialConnection
    {
        #region Constants
        private const string SOREXT = ".sor";
        private const byte TraceSaveCode = 6;
        #endregion // Constants
        #region Variables
        private List<CTrace> mlFiles = new List<CTrace>();
        private static bool mbSorProviderAdded = false;
        #endregion // Variables
        #region Constructors
        /// <summary>
        /// Creates the device with its default serial settings.
        /// </summary>
        public OFL200Device()
            : base()
        {
            SupportedDevice supDevice = new SupportedDevice();
            supDevice.Model = DeviceModel.OFL200;
            supDevice.Description = "OFL 200";
            supDevice.DeviceNum = -1;
            supDevice.CommunicationType = DeviceCommunicationType.Serial;
            supDevice.ControlType = DeviceControlType.Both;
            supDevice.FirmwareUpgradeable = true;
            supDevice.Version = string.Empty;
            supDevice.SerialNumber = string.Empty;
            supDevice.BaudRate = BaudRates.BAUD_115200;
            supDevice.ParityValue = Parity.None;
            supDevice.DataBits = SerialDataBits.DATA_BITS_8;
            supDevice.StopBits = StopBits.One;
            supDevice.ReadTimeout = 300;
            supDevice.WriteTimeout = 300;
            supDevice.ControlHandshake = Handshake.RequestToSend;
            supDevice.DtrEnable = true;
            this.CurrentDevice = supDevice;
            IsConnected = false;
            IsWaiting = false;
            IsUpgraded = false;
            // SaveFile picks its provider by file extension from this static registry, so an
            // instance must be constructed before SaveFile can find a provider for .sor files.
            lock (OFL200Device.mProviders)
            {
                if (!mbSorProviderAdded)
                {
                    OFL200Device.mProviders.FormatProviders.Add(new SORFormatProvider());
                    mbSorProviderAdded = true;
                }
            }
        }
        #endregion // Constructors

        #region Private Functions
        /// <summary>
        /// Downloads the selected traces from the device.
        /// </summary>
        /// <returns>List of the downloaded traces</returns>
        private object GetData()
        {
            List<CTrace> traces = new List<CTrace>();

            string sFileName = "NONE";
            // The count restarts so progress and the returned list describe only this call.
            this.NumFilesDownloaded = 0;
            if (!IsConnected)
            {
                throw new Exception();
            }
            try
            {
                // Files is filled on demand, so a caller may skip GetFiles; if the directory is
                // still empty, the throw below lands in the catch with sFileName still "NONE", so
                // the port is disconnected but no DownloadError is raised.
                if (this.Files.Count == 0)
                {
                    this.CreateFileList();
                }
                if (this.Files.Count == 0)
                {
                    throw new Exception();
                }
                foreach (int key in SelectedKeys)
                {
                    // Progress is reported before each file from the count of successful
                    // downloads: with 4 selected keys and none failing, the percentages are 25,
                    // 50, 75 and 100, while the figure inside the text lags one step at 0, 25, 50
                    // and 75.
                    this.OnDeviceProgress(((NumFilesDownloaded + 1) * 100) / (SelectedKeys.Count),
                        string.Format(Resources.Progress_BeginDownloadingFile, NumFilesDownloaded + 1, SelectedKeys.Count, (NumFilesDownloaded * 100) / (SelectedKeys.Count)) + "\r\n");
                    sFileName = Files[key].ToString();
                    CTrace trace = this.GetTrace(key);
                    // A trace that could not be read is left out and not counted; GetTrace has
                    // already disconnected, so the next key's IsConnected check throws and the
                    // loop ends in the catch, reporting that key's file name.
                    if (trace != null)
                    {
                        NumFilesDownloaded++;
                        traces.Add(trace);
                    }
                }
                // With no selected keys the divisions here throw, and the catch handles it as an
                // error before any file, so it only disconnects.
                this.OnDeviceProgress((NumFilesDownloaded * 100) / (SelectedKeys.Count),
                    string.Format(Resources.Progress_SuccessfulDownloadingFile, traces.Count, (NumFilesDownloaded * 100) / (SelectedKeys.Count)) + "\r\n");
            }
            catch (Exception ex)
            {
                Disconnect();
                if (sFileName.CompareTo("NONE") != 0)
                {
                    this.OnDownloadError(string.Format(Resources.Progress_Error_File, sFileName) + "\r\n" + ex.Message);
                }
            }
            // The list is returned even after an error, holding the traces read before it.
            return traces;
        }
        /// <summary>
        /// Downloads a single trace and fills in its file name, cable and fiber.
        /// </summary>
        /// <param name="nKey">Key of the file in device memory</param>
        /// <returns>The trace, or null if it could not be read</returns>
        private CTrace GetTrace(int nKey)
        {
            if (!IsConnected)
            {
                throw new Exception();
            }
            CTrace trace = null;
            try
            {
                trace = GetTraceData(nKey);
            }
            catch
            {
                Disconnect();
                return null;
            }
            // The device file name plus .sor becomes the trace's file name with no folder, so
            // SaveFile later resolves it against the current directory.
            trace.Filename = Files[nKey].ToString() + SOREXT;
            string[] fields;
            try
            {
                // The name is split on underscores: "ABC_012" gives cable "ABC" and fiber 12. A
                // name with no underscore keeps the whole name as the cable, and a second part
                // that is not a number leaves the fiber fields unchanged; both errors are
                // swallowed.
                fields = Files[nKey].ToString().Split('_');
                trace.CableID = fields[0];
                try
                {
                    trace.FiberID = int.Parse(fields[1]);
                    trace.FiberNumber = System.UInt32.Parse(fields[1]);
                }
                catch
                {
                }
            }
            catch
            {
            }
            if (trace.CalDate <= DateTime.MinValue)
            {
                trace.CalDate = new DateTime(1970, 1, 1);
            }
            return trace;
        }

        /// <summary>
        /// Sends a flash read command for the given file pointer and converts the raw reply into
        /// trace parameters; any failure reading or converting the reply is wrapped in
        /// UnableToFormatException, while a failure sending the command passes through as it is.
        /// </summary>
        private CTrace GetTraceData(int nsFilePointer)
        {
            CTrace trace;
            lock (this.Port)
            {
                Utilities.SendFlashReadCommand(this.Port, 4488, (short)nsFilePointer, 0);
                try
                {
                    trace = Utilities.RawDataToTraceParams(Utilities.ReadRawFlashData(base.Port));
                }
                catch (Exception e)
                {
                    throw new UnableToFormatException("Unable to format the raw trace data.", e);
                }
            }
            return trace;
        }
        #endregion // Private Functions
        #region Functions
        #region Data Write functions
        private static ProviderController<FormatProvider<CTrace>, CTrace> mProviders = new ProviderController<FormatProvider<CTrace>, CTrace>();

        /// <summary>
        /// Writes one trace through the provider registered for the file's extension. SoftwareRev
        /// takes the first three dotted parts of the application's product version, so a version
        /// a.b.c.d is stored as a.b.c.
        /// </summary>
        internal static void SaveFile(CTrace oTrace, string sFileName, bool bIgnoreWarnings)
        {
            FormatProvider<CTrace> provider = mProviders.GetProvider(Path.GetExtension(sFileName));
            string[] builds = Application.ProductVersion.Split('.');
            oTrace.SoftwareRev = string.Empty;
            for (int i = 0; i < 3 && i < builds.Length; i++)
            {
                oTrace.SoftwareRev += builds[i];
                if (i < 2)
                {
                    oTrace.SoftwareRev += ".";
                }
            }
            oTrace.LastChangedBy = TraceSaveCode;
            Stream writer = null;
            try
            {
                provider.PrePopulateSave(oTrace, bIgnoreWarnings);
                FileInfo info = new FileInfo(sFileName);
                // An existing file is truncated rather than appended to, so saving again replaces
                // it; the stream is closed in finally even when the provider throws, and the
                // exception then reaches the caller.
                if (!info.Exists)
                {
                    writer = info.Create();
                }
                else
                {
                    writer = info.Open(FileMode.Truncate);
                }
                provider.Save(oTrace, writer, bIgnoreWarnings);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }
        #endregion // Data Write functions
        #region Overrides
        /// <summary>
        /// An open port is not enough: base.Connect raises DeviceConnected as soon as the port
        /// opens, and the directory read in TestConnection then decides IsConnected, so a port with
        /// no responding device ends up disconnected.
        /// </summary>
        public override void Connect()
        {
            base.Connect();
            this.IsConnected = TestConnection();
        }

        /// <summary>
        /// GetData always returns a list, so DownloadComplete is raised even after a failed run,
        /// following any DownloadError that GetData already raised.
        /// </summary>
        public override void DownloadData()
        {
            this.Data = this.GetData();
            if (Data != null)
            {
                this.OnDownloadComplete(Data);
            }
            else
            {
                this.OnDownloadError(Data);
            }
        }

        /// <summary>
        /// Rebuilds Files from the device directory. The reply holds a 16-bit word at byte 0 that
        /// must equal 1290, the file count at byte 2 and a block size at byte 4, then one 16-bit
        /// file pointer per file from byte 6: with 3 files the pointers sit at bytes 6, 8 and 10.
        /// Each pointer costs one more request to read its name and becomes that name's key in
        /// Files; a repeated pointer makes Dictionary.Add throw.
        /// </summary>
        protected override void CreateFileList()
        {
            base.CreateFileList();
            lock (this.Port)
            {
                byte[] buffer;
                short flashWord;
                short numFiles, blockSize;
                short[] dir;
                int i;
                Utilities.SendFlashReadCommand(this.Port, 51, 0, 0);
                buffer = Utilities.ReadRawFlashData(base.Port);
                flashWord = Utilities.GetFromBytesShort(buffer, 0);
                if (flashWord != 1290)
                {
                    throw new Exception("SerialConnection.CreateFileList: Not FLSH_GUARD");
                }
                numFiles = Utilities.GetFromBytesShort(buffer, 2);
                blockSize = Utilities.GetFromBytesShort(buffer, 4);
                dir = new short[numFiles];
                for (i = 0; i < numFiles; i++)
                {
                    dir[i] = Utilities.GetFromBytesShort(buffer, 6 + (i * 2));
                }
                foreach (short element in dir)
                {
                    string filename = Utilities.ReadFileName(this.Port, element);
                    Files.Add(element, filename);
                }
            }
        }

        /// <summary>
        /// Saves every trace in Data; the result is true only when every trace was saved, so an
        /// early failure followed by a success still returns false, and an empty list returns false.
        /// Each failure disconnects the port, and Data of any other type falls back to the base result.
        /// </summary>
        public override bool SaveData()
        {
            bool ret = false;
            bool failed = false;
            if (Data is List<CTrace>)
            {
                List<CTrace> traces = (List<CTrace>)Data;
                foreach (CTrace trace in traces)
                {
                    try
                    {
                        SaveFile(trace, trace.Filename, false);
                        ret = true;
                    }
                    catch (Exception)
                    {
                        this.Disconnect();
                        ret = false;
                        failed = true;
                    }
                }
            }
            else
            {
                ret = base.SaveData();
            }
            return ret && !failed;
        }

        /// <summary>
        /// Checks the link by sending the same directory read that CreateFileList uses and
        /// discarding the reply; any error closes the port and with no port IsConnected is cleared,
        /// so the return value always mirrors IsConnected.
        /// </summary>
        public override bool TestConnection()
        {
            if (this.Port != null)
            {
                try
                {
                    Utilities.SendFlashReadCommand(this.Port, 51, 0, 0);
                    Utilities.ReadRawFlashData(base.Port);
                    IsConnected = true;
                }
                catch
                {
                    base.Disconnect();
                }
            }
            else
            {
                IsConnected = false;
            }
            return IsConnected;
        }
        #endregion // Overrides
        #endregion // Functions
    }
}
