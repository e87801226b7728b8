/*
 * Base for instrument connections: it holds the shared connection state, the Files map and
 * SelectedKeys list that drive a download, the last transfer's result in Data, and the events that
 * report connection, progress, completion and errors. The transfer methods are virtual defaults
 * that do nothing or return false, null or an empty string, so a derived class supplies the real
 * Connect, GetFiles, DownloadData and SaveData. A caller connects, fills Files through GetFiles,
 * adds chosen keys to SelectedKeys, calls DownloadData and then SaveData, which reads Data back.
 * Every event raiser logs through the static DataDownloadLog, whose destination comes from the
 * settings.
 */
using Jalvinor.CF.IO;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Jalvinor.Devices.Connection.Properties;

namespace Jalvinor.Devices.Connection
{
    /// <summary>
    /// Base class used for handling connections to OTDRs.
    /// </summary>
    public class BaseConnection : IConnection
    {
		#region Delegates and Events
		/// <summary>
		/// Backing store for Data; the download methods write it and SaveData reads it, so it holds
		/// whatever the last transfer produced until the next transfer replaces it.
		/// </summary>
		private object internalData;
		
		/// <summary>
        /// Raised when a connection to an OTDR has been successfully made.
        /// </summary>
		public event DeviceConnectedEvent DeviceConnected;
        
		/// <summary>
        /// Invokes the Device Connected event.
        /// </summary>
        protected void OnDeviceConnected()
        {
			DataDownloadLog("Device connected event fired");
			// The event is raised only when a handler is attached; the log line above is written
			// either way.
			if(DeviceConnected != null) DeviceConnected(new EventArgs());
        }

        /// <summary>
        /// Raised when a connection to an OTDR has been lost.
        /// </summary>
        public event DeviceConnectedEvent DeviceDisconnected;

        /// <summary>
        /// Invokes the Device Disconnected event.
        /// </summary>
        protected void OnDeviceDisconnected()
        {
			DataDownloadLog("Device disconnected event fired");
			// IsConnected is cleared before handlers run, so a handler that checks the connection
			// already sees it as closed.
			IsConnected = false;
			if(DeviceDisconnected != null) DeviceDisconnected(new EventArgs());
        }

        /// <summary>
        /// Raised during a file retrieval process notifying of an update in progress.
        /// </summary>
		public event DeviceProgressEvent DeviceProgress;
        
		/// <summary>
        /// Invokes the Device Progress event.
        /// </summary>
        /// <param name="Percent">Progress percentage</param>
        /// <param name="Text">Progress text</param>
        protected void OnDeviceProgress(int Percent, string Text)
        {
			if(DeviceProgress != null) DeviceProgress(new ProgressEventArgs(this, Percent, Text));
        }

        /// <summary>
        /// Raised during a file retrieval process notifying when the process completes successfully.
        /// </summary>
		public event DownloadCompleteEvent DownloadComplete;
        
		/// <summary>
        /// Invokes the Download Complete event.
        /// </summary>
        /// <param name="data">Downloaded data</param>
        protected void OnDownloadComplete(object data)
        {
			DataDownloadLog("Download Complete event fired");
			if(DownloadComplete != null)
			{
				// A null argument falls back to Data, so a derived class can store its result
				// first and pass null; the substitution only happens when a handler is attached.
				if(data == null) data = this.Data;
				DownloadComplete(new EventArgs(), data);
			}
        }

        /// <summary>
        /// Raised when a file retrieval process fails with an error.
        /// </summary>
		public event DownloadErrorEvent DownloadError;
        
		/// <summary>
        /// Invokes the Download Error event.
        /// </summary>
        /// <param name="data">Error text</param>
        protected void OnDownloadError(object data)
        {
			DataDownloadLog("Download Error event fired: " + data);
			if(DownloadError != null)
			{
				// As with completion, a null error object is replaced by Data before the handlers
				// are called.
				if(data == null) data = this.Data;
				DownloadError(new EventArgs(), data);
			}
        }

		/// <summary>
        /// Holds the data of the last file transfer.
        /// </summary>
        public object Data
		{ 
			get { return internalData; }
			set { internalData = value; }
		}
        #endregion // Delegates and Events
        #region Fields
        /// <summary>
        /// The device description that Connect reads for port name, baud rate, parity, data bits,
        /// stop bits, timeouts, handshake and DTR; the serial subclass throws if its communication
        /// type is not serial.
        /// </summary>
        private SupportedDevice moCurrentDevice;
        private bool mbIsConnected;
        private bool mbIsWaiting;
        private bool mbIsUpgraded;
        private bool mbTransferInProgress;
        private int miNumFilesDownloaded;
        private int miNumFilesSaved;
        /// <summary>
        /// Maps the key a device uses for a stored file to that file's name; the serial device keys
        /// it by the file's directory entry, and a download looks up each selected key here.
        /// </summary>
        private Dictionary<int, object> lstFiles = new Dictionary<int, object>();
        /// <summary>
        /// Keys chosen for download; each must also be present in Files, or the download's lookup
        /// throws and ends the transfer.
        /// </summary>
        private List<int> lstSelectedKeys = new List<int>();
        private string msFileSavePath = string.Empty;
        private const string SOREXT = ".sor";
        #endregion // Fields
        #region Properties

        /// <summary>
        /// Property for reading and writing the device to be communicated with.
        /// </summary>
        public SupportedDevice CurrentDevice
        {
            get { return moCurrentDevice; }
            set { moCurrentDevice = value; }
        }
        /// <summary>
        /// Property specifying whether a device is connected to this instance.
        /// </summary>
        public bool IsConnected
        {
            get { return mbIsConnected; }
            set { mbIsConnected = value; }
        }
        /// <summary>
        /// Property specifyin whether communication with this device is temporarily paused.
        /// </summary>
        public bool IsWaiting
        {
            get { return mbIsWaiting; }
            set { mbIsWaiting = value; }
        }
        /// <summary>
        /// Property specifying whether the device has been successfully upgraded.
        /// </summary>
        public bool IsUpgraded
        {
            get { return mbIsUpgraded; }
            set { mbIsUpgraded = value; }
        }
        /// <summary>
        /// Property to track the number of files downloaded from the device.
        /// </summary>
        public int NumFilesDownloaded
        {
            get { return miNumFilesDownloaded; }
            set { miNumFilesDownloaded = value; }
        }
        /// <summary>
        /// Property to track the number of downloaded files that have been saved.
        /// </summary>
        public int NumFilesSaved
        {
            get { return miNumFilesSaved; }
            set { miNumFilesSaved = value; }
        }
        /// <summary>
        /// Property used for storing the path to saved files.
        /// </summary>
        public string FileSavePath
        {
            get { return msFileSavePath; }
            set { msFileSavePath = value; }
        }
        /// <summary>
        /// Property to track the list of file names and their spot in the memory.
        /// </summary>
        public Dictionary<int, object> Files
        {
            // Returns the field itself, so callers and derived classes all change the same
            // dictionary instance.
            get { return lstFiles; }
        }
        /// <summary>
        /// Property used for tracking the selected files to be downloaded.
        /// </summary>
        public List<int> SelectedKeys
        {
            get { return lstSelectedKeys; }
        }
        /// <summary>
        /// Property used for tracking the progress of an upgrade or data upload/download.
        /// </summary>
        public bool TransferInProgress { get { return mbTransferInProgress; } set { mbTransferInProgress = value; } }
        #endregion // Properties
        #region Functions
        /// <summary>
        /// Generic function to create a file name to save an SOR file as.
        /// </summary>
        /// <param name="sPath">Folder the file is saved in</param>
        /// <param name="oTrace">Trace to be saved</param>
        /// <returns>Full path of the file</returns>
        public string CreateTraceFileName(string sPath, CTrace oTrace)
        {
            StringBuilder builder = new StringBuilder();
            // The base name comes from LocationSettings using both end sites and the cable; the
            // direction is ZToA only when the trace was taken at the second end site, otherwise
            // AToZ.
            string fileName = LocationSettings.CreateFilenameBase(oTrace.EndOneSite,
                oTrace.EndTwoSite, oTrace.CableID, (oTrace.OTDRLocation == oTrace.EndTwoSite) ?
                TestDirections.ZToA : TestDirections.AToZ);
            builder.Append(fileName);
            builder.Append("_");
            // Worked example: fiber number 7 gives "007", a fiber type whose text starts with M
            // gives "M", and a wavelength whose text is 1550 gives "15", so the name ends
            // "_007_M15.sor"; a wavelength text shorter than two characters makes Substring throw.
            builder.Append(oTrace.FiberNumber.ToString("000"));
            builder.Append("_");
            builder.Append(oTrace.FiberType.ToString().Substring(0, 1));
            builder.Append(oTrace.Wavelength.ToString().Substring(0, 2));
            builder.Append(SOREXT);
            fileName = Path.Combine(sPath, builder.ToString());
            // Missing job site and cable are filled in from the folder only after the name is
            // built, so they change the trace but not the returned name, which used the cable
            // value from before this step.
            if (oTrace.JobSite.Length == 0)
            {
                oTrace.JobSite = LocationSettings.GetJobFromFile(sPath);
            }
            if (oTrace.CableID.Length == 0)
            {
                oTrace.CableID = LocationSettings.GetCableFromPath(sPath);
            }
            return fileName;
        }

		/// <summary>
		/// Generic function to open a connection to an OTDR.
		/// </summary>
		public virtual void Connect()
		{
			
		}

		/// <summary>
		/// Generic function to close a connection to an OTDR.
		/// </summary>
		public virtual void Disconnect()
		{
		}

		/// <summary>
		/// Generic function to download all files from an OTDR.
		/// Files stored in the propery Data after transfer is complete.
		/// </summary>
		public virtual void DownloadData()
		{
			
		}

		/// <summary>
		/// Generic function to upgrade the device firmware.
		/// </summary>
		public virtual void Upgrade()
		{
			
		}

		/// <summary>
		/// Generic function to test to see if a device is connected.
		/// </summary>
		/// <returns>True if connected.</returns>
		public virtual bool TestConnection()
		{
			return false;	
		}
		
		/// <summary>
		/// Reads the list of files in the device memory and saved them internally.
		/// </summary>
		public virtual void GetFiles()
		{
			
		}

		/// <summary>
		/// Gets the list of device folder names.
		/// </summary>
		/// <returns>String array containing the folder names.</returns>
		public virtual string[] GetFolderNames()
		{
			string[] names = null;
			return names;
		}
		
		/// <summary>
		/// Gets the device serial number and version number.
		/// </summary>
		/// <returns>The identification text</returns>
		public virtual string GetIDInfo()
		{
			return "";;
		}

		/// <summary>
		/// Saves the downloaded trace data to individual SOR files.
		/// </summary>
		/// <returns>True if save is successful</returns>
		public virtual bool SaveData()
		{
			return false;
		}

		/// <summary>
		/// Cancels a file transfer.
		/// </summary>
		public virtual void CancelTransfer()
		{
			
		}
        #endregion // Functions

		/// <summary>
        /// Writes a line to the data download log chosen in the settings.
        /// </summary>
        /// <param name="sText">Text to be logged</param>
		public static void DataDownloadLog(string sText)
		{
			// The GenerateLog setting is read on every call, so a change to it takes effect from
			// the next logged line.
			if(Settings.Default.GenerateLog == (uint)Settings.LogTypes.NoLog) return;
			
			switch((uint)Settings.Default.GenerateLog)
			{
				// The debugger and output window choices are handled the same way, both through
				// Trace.WriteLine.
				case (uint)Settings.LogTypes.DebuggerLog:
					Trace.WriteLine(sText);
					break;
				case (uint)Settings.LogTypes.OutputWindowLog:
					Trace.WriteLine(sText);
					break;
				case (uint)Settings.LogTypes.TextFileLog:
					// The log file sits in the user's Personal folder and is opened in append mode
					// and closed again for every line, so earlier lines are kept; a setting value
					// that matches no case writes nothing.
					string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Data Download Log.txt");
					StreamWriter writer = new StreamWriter(path, true);
					writer.WriteLine(sText);
					writer.Close();
					break;
			}
		}
    }
}
