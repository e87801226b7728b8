/*
 * Wraps one serial connection to the device and exposes its stored traces by name. Connect opens
 * the port and reads the flash file table straight away. Each later GetFileNames or GetFile call
 * reads that table again before using it, so the cached list matches the device as of the last
 * call. Device traffic runs under a lock on the SerialPort object. A failed read closes the port
 * and raises the disconnected event before the exception reaches the caller.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using Jalvinor.CF.OTDR.Logic;
using System.IO;

namespace Jalvinor.Devices.OFL200.Communications
{
    public delegate void DeviceConnectedEvent(EventArgs e);
    
    public class OFL200
    {
        #region Events

        public event DeviceConnectedEvent OFL200Connected;
        protected void OnOFL200Connected()
        {
            if (OFL200Connected != null) OFL200Connected(new EventArgs());
        }

        public event DeviceConnectedEvent OFL200Disconnected;
        /// <summary>
        /// Also raised when Disconnect runs with no open port, so handlers can see more than one
        /// disconnect for one connection.
        /// </summary>
        protected void OnOFL200Disconnected()
        {
            if (OFL200Disconnected != null) OFL200Disconnected(new EventArgs());
        }

        #endregion

        #region Class members

        /// <summary>
        /// Null until Connect creates it, and null again after a successful Close; it also serves
        /// as the lock object for device traffic.
        /// </summary>
        private SerialPort mPort;

        /// <summary>
        /// Pairs each file name with the flash page pointer read from the file table;
        /// CreateFileList clears and refills it.
        /// </summary>
        private List<KeyValuePair<string, short>> lstFiles = new List<KeyValuePair<string, short>>();

        #endregion

        #region Public methods

        public bool IsConnected
        {
            get
            {
                if (mPort == null)
                    return false;
                else
                    return mPort.IsOpen;
            }
        }

        private string msPortName = string.Empty;

        /// <summary>
        /// Never throws: any failure, from opening the port to reading the file table, ends in
        /// Disconnect, so callers must check IsConnected afterwards.
        /// </summary>
        public void Connect(string sPortName)
        {
            msPortName = sPortName;

            try
            {
                if (IsConnected)
                    this.Disconnect();
                this.mPort = new SerialPort(sPortName, 115200, Parity.None, 8, StopBits.One);
                this.mPort.ReadTimeout = 300;
                this.mPort.WriteTimeout = 300;
                mPort.Open();
                mPort.Handshake = Handshake.RequestToSend;
                mPort.DtrEnable = true;

                CreateFileList();

                OnOFL200Connected();
            }
            catch
            {
                this.Disconnect();
            }
        }

        public void Disconnect()
        {
            if (mPort != null)
            {
                try
                {
                    // If Close throws, mPort keeps its reference and IsConnected keeps reporting
                    // its IsOpen value.
                    mPort.Close();
                    mPort = null;
                }
                catch
                {
                }
            }
            try
            {
                // Handler exceptions are swallowed, so calling Disconnect from a catch block
                // cannot replace the error being rethrown.
                OnOFL200Disconnected();
            }
            catch
            {
            }
        }

        public string[] GetFileNames()
        {
            try
            {
                CreateFileList();
            }
            catch
            {
                this.Disconnect();
                throw;
            }

            lock (mPort)
            {
                List<string> lst = new List<string>();
                foreach (KeyValuePair<string, short> kvp in lstFiles)
                {
                    lst.Add(kvp.Key);
                }
                return lst.ToArray();
            }
        }

        #endregion

        #region Private, Helper Methods
        private void CreateFileList()
        {
            if (!IsConnected)
                throw new Exception();

            lock (mPort)
            {
                lstFiles.Clear();
                // Reads the table from page 0. The reply holds the guard word, the file count, a
                // word read into allocationsize, then one pointer word per file.
                Utilities.SendFlashReadCommand(mPort, 0x33, 0, 0);
                byte[] rawdata = Utilities.ReadRawFlashData(mPort);
                short nguard = Utilities.GetFromBytesShort(rawdata, 0);
                if (nguard != Constants.FLSH_GUARD)
                    throw new Exception();
                short nNumFiles = Utilities.GetFromBytesShort(rawdata, 2);
                short allocationsize = Utilities.GetFromBytesShort(rawdata, 4);

                //Array to hold the file pointers
                short[] names = new short[nNumFiles];

                //Collect each of the file pointers
                for (int nIndex = 0; nIndex < nNumFiles; nIndex++)
                    names[nIndex] = Utilities.GetFromBytesShort(rawdata, 6 + nIndex * 2);

                //Send message to OFL200 to receive file names
                foreach (short filepointer in names)
                {
                    // Pointer i sits at byte 6 + 2i, so with three files they are at bytes 6, 8
                    // and 10. Each name needs its own read command, so n files cost n + 1 flash
                    // reads.
                    string sFileName = Utilities.ReadFileName(mPort, filepointer);
                    
                    lstFiles.Add(new KeyValuePair<string, short>(sFileName, filepointer));
                }
            }
        }

        /// <summary>
        /// Looks the name up in a freshly read table with an exact, case-sensitive match and
        /// returns the first hit. A failure while refreshing or reading closes the connection and
        /// rethrows. An unknown name throws FileNotFoundException and leaves the port open.
        /// </summary>
        public CTrace GetFile(string sFileName)
        {
            if (!IsConnected)
                throw new Exception();

            //Ensure we have the latest file list.
            try
            {
                CreateFileList();
            }
            catch
            {
                this.Disconnect();
                throw;
            }            

            lock (mPort)
            {
                foreach (KeyValuePair<string, short> kvp in lstFiles)
                {
                    if (kvp.Key == sFileName)
                    {
                        CTrace trace = null;
                        try
                        {
                            trace = this.GetFile(kvp.Value);
                        }
                        catch
                        {
                            this.Disconnect();
                            throw;
                        }
                        trace.Filename = sFileName + ".sor";
                        try
                        {
                            // For "CAB7_12", CableID is "CAB7" and FiberID and FiberNumber are
                            // both 12. A name with no underscore, or with a second part that is
                            // not a number, leaves the fiber fields unset without failing.
                            string[] chunks = sFileName.Split(new char[] { '_' });
                            trace.CableID = chunks[0];
                            try
                            {
                                trace.FiberID = int.Parse(chunks[1]);
                                trace.FiberNumber = uint.Parse(chunks[1]);
                            }
                            catch { }
                        }
                        catch { }
                        return trace;
                    }
                }
                throw new FileNotFoundException();
            }
        }
        
        /// <summary>
        /// Reads FLSH_FILE_SIZE from the file's page pointer. Receive errors inside the try, such
        /// as timeouts or checksum mismatches, are wrapped as UnableToFormatException just like
        /// parse errors.
        /// </summary>
        private CTrace GetFile(short nsFilePointer)
        {
            // When called from GetFile(string) the lock is entered a second time on the same
            // thread, which Monitor allows.
            lock (mPort)
            {
                Utilities.SendFlashReadCommand(mPort, Constants.FLSH_FILE_SIZE, nsFilePointer, 0);

                try
                {
                    return Utilities.RawDataToTraceParams(Utilities.ReadRawFlashData(mPort));
                }
                catch (Exception ex)
                {
                    throw new UnableToFormatException("Unable to format the raw trace data.", ex);
                }
            }
        }
        #endregion
    }
}
