/*
 * Finds optical power meters among USB serial bridge devices through the native ftd2xx library,
 * opens one with its serial settings, and exchanges text with it. The constructor scans once and
 * keeps the matches. When no device number is set, Connect takes the next match; Open then applies
 * baud rate, framing and line states before marking the connection open. Every native call goes
 * through CheckError, which turns a failing return code into a USBException. Reads poll
 * InBufferCount. ReadDeviceLine and ReadDeviceUntil share msReadLine, so text left over after a
 * match is returned by the next read, and ClearInBuffer empties both the driver queue and that
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO.Ports;

namespace Jalvinor.Devices.Connection
{
    /// <summary>
    /// Connection utilizing USB with the FTDI device
    /// </summary>
    public class USBConnection : SerialConnection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public USBConnection()
        {
            // The device list is built once here, so meters plugged in later are not seen by this
            // instance. FindDevices logs scan errors itself, so construction does not throw
            // because of them.
            mlDevicesFound = FindDevices();
        }

        /// <summary>
        /// Will return the number of FTDI USB devices connected to the host.
        /// </summary>
        public static int DeviceCount()
        {
            int iDevices;

            // LIST_NUMBER_ONLY makes the list call write the device count into iDevices. A failing
            // return code throws USBException before any value is returned.
            CheckError(FT_CountDevices(out iDevices, System.IntPtr.Zero, ListDevicesFlags.LIST_NUMBER_ONLY));
            return iDevices;
        }

        /// <summary>
        /// Will return the description property for the USB device at the
        /// specified index.
        /// </summary>
        public static string Description(int DeviceNum)
        {
            // The native call fills this buffer, so its 64-character capacity bounds the text that
            // can come back.
            StringBuilder oDesc = new StringBuilder(64);
            IntPtr Num = new System.IntPtr(DeviceNum);

            // LIST_BY_INDEX makes Num a position in the device list rather than a pointer, and
            // OPEN_BY_DESCRIPTION asks for the description string.
            CheckError(FT_GetDescription(Num, oDesc, ListDevicesFlags.OPEN_BY_DESCRIPTION |
                                                    ListDevicesFlags.LIST_BY_INDEX));
            return oDesc.ToString();
        }

        /// <summary>
        /// Will return the serial number for the USB device at the passed index.
        /// </summary>
        public static string SerialNumber(int DeviceNum)
        {
            StringBuilder SerNum = new StringBuilder(64);
            IntPtr Num = new System.IntPtr(DeviceNum);

            // Same list call as Description, but OPEN_BY_SERIAL_NUMBER asks for the serial number
            // of the indexed device.
            CheckError(FT_GetDescription(Num, SerNum, ListDevicesFlags.OPEN_BY_SERIAL_NUMBER |
                                                      ListDevicesFlags.LIST_BY_INDEX));
            return SerNum.ToString();
        }

        /// <summary>
        /// Finds all FTDI devices attached to the host and creates an
        /// instance of those that may be supported.
        /// </summary>
        private static List<SupportedDevice> FindDevices()
        {
            // Errors anywhere in the scan are logged and swallowed, so the caller gets the devices
            // matched before the failure, or an empty list.
            List<SupportedDevice> lList = new List<SupportedDevice>();
            int iDevices = 0;

            try
            {
                iDevices = USBConnection.DeviceCount();

                SerialConnection.DataDownloadLog(iDevices.ToString() + " Devices Found");

                for (int i = 0; i < iDevices; i++)
                {
                    SerialConnection.DataDownloadLog(i.ToString() + " - " + USBConnection.Description(i));
                    // A device qualifies if its description exactly equals the OPM5D enum name, or
                    // starts with "optical power" in any letter case. For example, "OPM5D" and
                    // "Optical Power Meter" match, while "USB Serial" does not. Each Description
                    // call is a separate native query.
                    if (USBConnection.Description(i) == DeviceModel.OPM5D.ToString() ||
                        USBConnection.Description(i).ToLower().StartsWith("optical power"))
                    {
                        SupportedDevice lDevice = new SupportedDevice();

                        SerialConnection.DataDownloadLog("Device found!");

                        lDevice = new SupportedDevice();
                        // DeviceNum is the list index that Open later passes to FT_Open. Only the
                        // description and serial number are filled, so the serial settings keep
                        // the SupportedDevice defaults.
                        lDevice.DeviceNum = i;
                        lDevice.Description = USBConnection.Description(i);
                        lDevice.SerialNumber = USBConnection.SerialNumber(i);

                        lList.Add(lDevice);
                    }
                }
            }
            catch (System.Exception ex)
            {
                DataDownloadLog("USBConnection.FindDevices: An error occured: " + ex);
            }

            if (lList.Count == 0)
            {
                SerialConnection.DataDownloadLog("No devices found!");
            }

            return lList;
        }

        /// <summary>
        /// This method will connect to the device based on the current IO port set
        /// </summary>
        public override void Connect()
        {
            DataDownloadLog("USBConnection : Connect.  Currently Connected=" + IsConnected.ToString());
            // A negative DeviceNum means no device is chosen. Connect then takes the next unused
            // entry of the scanned list and advances mnDevicePointer, so repeated connects walk
            // through the found meters. When the list is used up, DeviceNum is left as it was.
            if (CurrentDevice.DeviceNum < 0)
            {
                DataDownloadLog("CurrentDevice.DeviceNum < 0");
                if (mlDevicesFound.Count > mnDevicePointer)
                {
                    DataDownloadLog("mlDevicesFound.Count > mnDevicePointer(" + mnDevicePointer.ToString() + ")");
                    CurrentDevice.DeviceNum = mlDevicesFound[mnDevicePointer].DeviceNum;
                    mnDevicePointer++;
                }
                else
                {
                    DataDownloadLog("No More Devices");

                }
            }

            // Serial settings come from CurrentDevice, so they must be set before Connect is
            // called. The cast to short matches the FT_Open signature.
            Open((short)CurrentDevice.DeviceNum, CurrentDevice.DataBits, CurrentDevice.StopBits,
                  CurrentDevice.ParityValue, CurrentDevice.BaudRate);
        }

        /// <summary>
        /// This method closes the device.
        /// </summary>
        public override void Disconnect()
        {
            DataDownloadLog("USBConnection : Disconnect");

            // Close also forgets the chosen device and rewinds the device pointer.
            Close();
        }

        #region FTDI Functions

        /// <summary>
        /// This method will connect to the device based on the current IO port set
        /// </summary>
        public void Open(short DeviceNum, SerialDataBits Data, StopBits Stop, Parity Par, BaudRates Baud)
        {
            DataDownloadLog("USBConnection : Open Entered");

            // An open handle is closed first. Close resets CurrentDevice.DeviceNum to -1, but the
            // DeviceNum argument was already passed in, so the reopen still uses it.
            if (IsConnected == true)
            {
                Disconnect();
            }

            // DeviceID is set before opening, so if FT_Open throws, it keeps this number while
            // IsConnected stays false.
            DeviceID = DeviceNum;

            // Open the device based on the current IO port
            CheckError(FT_Open(DeviceNum, out mHandle));
            // Settings are applied one by one after the handle exists. If any call fails, it
            // throws, the later settings are not applied, IsConnected stays false, and the handle
            // is closed and cleared.
            try
            {
                CheckError(FT_SetBaudRate(mHandle, Baud));
                // No flow control is used, so the Xon and Xoff arguments are zero.
                CheckError(FT_SetFlowControl(mHandle, FlowControl.None, 0, 0));
                CheckError(FT_SetDataCharacteristics(mHandle, Data, Stop, Par));
                CheckError(FT_SetBreakOff(mHandle));
                // DTR and RTS are both raised after break is cleared, so those lines are asserted
                // while the device is open.
                CheckError(FT_SetDtr(mHandle));
                CheckError(FT_SetRts(mHandle));
            }
            catch
            {
                FT_Close(mHandle);
                mHandle = System.IntPtr.Zero;
                throw;
            }

            // IsConnected is set before OnDeviceConnected runs, so handlers see the connection as
            // open.
            IsConnected = true;
            DataDownloadLog("USBConnection : Open Successful");

            this.OnDeviceConnected();
        }

        /// <summary>
        /// Will close and dispose the Handle for the device.
        /// </summary>
        public void Close()
        {
            DataDownloadLog("USBConnection : Close");

            // With no handle, Close returns without touching IsConnected, the device pointer or
            // DeviceID.
            if (mHandle == System.IntPtr.Zero)
            {
                return;
            }

            // If FT_Close throws, the handle and the state fields below keep their values.
            CheckError(FT_Close(mHandle));
            mHandle = System.IntPtr.Zero;
            IsConnected = false;
            // Resetting the pointer and DeviceNum makes the next Connect start again from the
            // first scanned device.
            mnDevicePointer = 0;
            DeviceID = -1;
            CurrentDevice.DeviceNum = -1;
        }

        /// <summary>
        /// Will issue a reset to the device if it is open.
        /// </summary>
        public void Reset()
        {
            // Does nothing when no handle is held.
            if (mHandle == System.IntPtr.Zero)
            {
                return;
            }
            CheckError(FT_ResetDevice(mHandle));
        }

        /// <summary>
        /// Tests the active connection to the device to ensures that it is connected properly
        /// and that information can be transfered.
        /// </summary>
        /// <returns></returns>
        public override bool TestConnection()
        {
            bool bReturn = false;
            try
            {
                // The test passes only if unread data is already waiting. Read consumes that data,
                // so later reads never see it. Any exception is logged and reported as false.
                string sCheck = Read();
                if (sCheck.Length > 0)
                {
                    DataDownloadLog("USBConnection.TestConnection: Buffer read: " + sCheck);
                    bReturn = true;
                }
                else
                {
                    DataDownloadLog("Test Connection Failed");
                }
            }
            catch (Exception ex)
            {
                DataDownloadLog("USBConnection.TestConnection: " + ex.ToString());
            }
            return bReturn;

        }

        /// <summary>
        /// Will clear the input buffer on the device and reset the internal read var to empty strings
        /// </summary>
        public void ClearInBuffer()
        {
            // Purging only the driver's receive queue would leave text in msReadLine, which the
            // next ReadDeviceLine or ReadDeviceUntil would return, so both are emptied.
            CheckError(FT_Purge(mHandle, PurgeTypes.PurgeRX));
            msReadLine.Remove(0, msReadLine.Length);
        }

        /// <summary>
        /// Reads the data on the device input buffer.  While this method has been 
        /// abstracted, it has been overloaded in this class due to majore FTDI differences.
        /// </summary>
        protected override string Read()
        {
            // Reads exactly what the queue reports at this moment and does not wait. An empty
            // queue yields an empty string, and msReadLine is bypassed.
            int iCount = InBufferCount;
            if (iCount > 0)
            {
                int RxBytes;
                StringBuilder sResult = new StringBuilder(iCount);
                CheckError(FT_Read(mHandle, sResult, iCount, out RxBytes));

                // The native call may return fewer bytes than requested, so the builder is cut to
                // RxBytes. For example, if 10 bytes are requested and 7 arrive, 7 characters are
                // returned.
                if (sResult.Length > RxBytes)
                {
                    sResult.Remove(RxBytes, sResult.Length - RxBytes);
                }

                return sResult.ToString();
            }

            return string.Empty;

        }

        /// <summary>
        /// Will read characters from the device input buffer until a new line 
        /// char is found or the system times out.
        /// </summary>
        public string ReadDeviceLine(int iTimeout)
        {
            // Reads one character per native call until a carriage return arrives. The timeout
            // counts from the last received character, not from the start. With iTimeout 300, a
            // reply arriving a character every 200 ms never times out, but 300 ms of silence
            // throws TimeoutException. Text already in msReadLine from an earlier ReadDeviceUntil
            // ends up at the front of the returned line.
            StringBuilder sInChar = new StringBuilder(string.Empty, 1);  // Creates a 1 character StringBuilder to be used as a buffer
            int nInBuffer = 0;

            int iStart = System.Environment.TickCount;

            while (sInChar.ToString() != "\r")
            {
                if (System.Environment.TickCount > iStart + iTimeout)
                    throw (new TimeoutException("Timed out while reading"));

                // The queue is polled instead of blocking in FT_Read, so the timeout check keeps
                // running while no data is waiting.
                nInBuffer = InBufferCount;
                if (nInBuffer == 0)
                    continue;

                CheckError(FT_Read(mHandle, sInChar, 1, out nInBuffer));

                if (sInChar.Length > nInBuffer)
                {
                    // In case we don't receive the requested number of chars,
                    // be sure to truncate the data in the StringBuilder
                    sInChar.Remove(nInBuffer, sInChar.Length - nInBuffer);
                }

                // Carriage returns, line feeds and nulls are dropped, so the returned line carries
                // no terminators. A line feed sent before the carriage return is skipped as well.
                if (sInChar.ToString() != "\r" && sInChar.ToString() != "\n" && sInChar.ToString() != "\0")
                    msReadLine.Append(sInChar);  // Will add to the StringBuilder class if the char is not empty, null, or NL

                // Reset the timer
                iStart = Environment.TickCount;
            }

            // The accumulated line is returned and the shared buffer is emptied for the next read.
            string sReturn = msReadLine.ToString();
            msReadLine.Remove(0,msReadLine.Length);
            return sReturn;
        }

        /// <summary>
        /// Reads the string from the device until one of the search strings are found.
        /// </summary>
        /// <param name="sSearch">The array of search strings that will halt the read</param>
        /// <param name="iTimeout">The max time to read for before timing out</param>
        /// <returns></returns>
        public string ReadDeviceUntil( string[] sSearch, int iTimeout )
        {
            // Each pass collects everything waiting into msReadLine and stops as soon as any
            // search string appears in the accumulated text, so a match split across two reads is
            // still found. As in ReadDeviceLine, the timeout restarts after each chunk received.
            string sReturn = string.Empty;
            int iLoc = 0;
            int iRet = 0;
            bool bFinished = false;
            StringBuilder sRead = new StringBuilder(64);

            int nInBuffer = 0;
            int iStart = System.Environment.TickCount;

            while (true)
            {
                if (System.Environment.TickCount > iStart + iTimeout)
                    throw (new TimeoutException("Timed out while reading"));

                nInBuffer = InBufferCount;
                if (nInBuffer == 0)
                    continue;

                // A fresh builder sized to the queue count receives the chunk, and nInBuffer is
                // then overwritten with the bytes actually returned.
                sRead = new StringBuilder(nInBuffer);

                CheckError(FT_Read(mHandle, sRead, nInBuffer, out nInBuffer));

                if (sRead.Length > nInBuffer)
                {
                    // In case we don't receive the requested number of chars,
                    // be sure to truncate the StringBuilder
                    sRead.Remove(nInBuffer, sRead.Length - nInBuffer);
                }

                // Be sure to remove all null
                sRead.Replace("\0", "");

                DataDownloadLog("ReadDeviceUntil: '" + sRead + "'");

                // There was results when reading, so append the data the the total read display
                msReadLine.Append(sRead);

                // Reset the timer
                iStart = Environment.TickCount;

                // Search strings are tried in array order, and the first one found wins even if
                // another occurs earlier. With {"OK", "\r"} and buffered "X\rOK", "OK" is found at
                // index 2 and all 4 characters are returned.
                foreach (string s in sSearch)
                {
                    iLoc = msReadLine.ToString().IndexOf(s);
                    if ( iLoc != -1 )
                    {
                        // iRet is the index just past the match. For example, ">" found at index 5
                        // gives iRet 6.
                        iRet = iLoc + s.Length;
                        bFinished = true;
                        break;
                    }
                }

                if (bFinished)
                    break;

            }

            // Only the text up to and including the match is returned and removed; anything after
            // it stays in msReadLine for the next read. An empty search string matches at index 0,
            // so iRet is 0, an empty string is returned and the buffer is kept.
            if (iRet > 0)
            {
                // Create a return text that will remove everything outside of the data desired
                // This method should return the results of the query without the echo
                sReturn = msReadLine.ToString().Substring(0, iRet);
                msReadLine.Remove(0, iRet);
            }

            DataDownloadLog( "ReadDeviceUntil returned: '" + sReturn + "'");

            return sReturn;

        }

        /// <summary>
        /// Will clean the string of all search strings found
        /// </summary>
        /// <param name="sSource">String to be cleaned</param>
        /// <param name="sSearch">Array of search strings to search for and remove from the return string</param>
        /// <returns></returns>
        public string CleanString(string sSource, string[] sSearch)
        {
            // Each search string removes all of its occurrences in turn, in array order. Text
            // joined by one removal can therefore form a later search string, which is removed
            // too.
            foreach (string s in sSearch)
            {
                sSource = sSource.Replace(s, "");
            }
            
            return sSource;
        }

        /// <summary>
        /// Will send the text to the device.
        /// </summary>
        public void Write(string sText)
        {
            int BytesWritten;
            // Without a CharSet, the string is marshalled as ANSI, one byte per character, so
            // sText.Length is the byte count.
            CheckError(FT_Write(mHandle, sText, sText.Length, out BytesWritten));
        }

        /// <summary>
        /// Will write the text to the device attaching a new line character to the end.
        /// </summary>
        public void WriteLine(string sText)
        {
            // The carriage return and line feed go out in the same native call as the text.
            sText += "\r\n";

            int BytesWritten;
            CheckError(FT_Write(mHandle, sText, sText.Length, out BytesWritten));
        }

        /// <summary>
        /// Sends each character in its own native write, then a carriage return and a line feed as
        /// two more writes, so an n-character command takes n + 2 calls.
        /// </summary>
        public void WriteChars(string sText)
        {
            for (int i = 0; i < sText.Length; i++)
            {
                this.Write(sText[i].ToString());
            }

            // Write the return and new line character for the instrument to respond to
            this.Write("\r");
            this.Write("\n");
        }

        /// <summary>
        /// This will check the error for the last FTDI function call and will throw a
        /// USBException error if so.
        /// </summary>
        /// <param name="code"></param>
        static void CheckError(ReturnCodes code)
        {
            // Only FT_OK leaves the message empty; every other code is logged and thrown as
            // USBException. Codes without a named case, such as FT_OTHER_ERROR, report their
            // number, for example "Undefined Error: 18".
            string sMsg = string.Empty;

            switch (code)
            {
                case ReturnCodes.FT_DEVICE_NOT_FOUND:
                    sMsg = "Device Not Found.";
                    break;
                case ReturnCodes.FT_DEVICE_NOT_OPENED:
                    sMsg = "Device Not Opened.";
                    break;
                case ReturnCodes.FT_DEVICE_NOT_OPENED_FOR_ERASE:
                    sMsg = "Device Not Opened For Erase.";
                    break;
                case ReturnCodes.FT_DEVICE_NOT_OPENED_FOR_WRITE:
                    sMsg = "Device Not Opened For Write.";
                    break;
                case ReturnCodes.FT_EEPROM_ERASE_FAILED:
                    sMsg = "EEPROM Erase Failed.";
                    break;
                case ReturnCodes.FT_EEPROM_NOT_PRESENT:
                    sMsg = "EEPROM Not Present.";
                    break;
                case ReturnCodes.FT_EEPROM_NOT_PROGRAMMED:
                    sMsg = "EEPROM Not Programmed.";
                    break;
                case ReturnCodes.FT_EEPROM_READ_FAILED:
                    sMsg = "EEPROM Read Failed.";
                    break;
                case ReturnCodes.FT_EEPROM_WRITE_FAILED:
                    sMsg = "EEPROM Write Failed.";
                    break;
                case ReturnCodes.FT_FAILED_TO_WRITE_DEVICE:
                    sMsg = "Failed to Write Device.";
                    break;
                case ReturnCodes.FT_INSUFFICIENT_RESOURCES:
                    sMsg = "Insufficient Resources.";
                    break;
                case ReturnCodes.FT_INVALID_ARGS:
                    sMsg = "Invalid Args.";
                    break;
                case ReturnCodes.FT_INVALID_BAUD_RATE:
                    sMsg = "Invalid Baud Rate.";
                    break;
                case ReturnCodes.FT_INVALID_HANDLE:
                    sMsg = "Invalid Handle.";
                    break;
                case ReturnCodes.FT_INVALID_PARAMETER:
                    sMsg = "Invalid Parameter.";
                    break;
                case ReturnCodes.FT_IO_ERROR:
                    sMsg = "IO Error.";
                    break;
                case ReturnCodes.FT_NOT_SUPPORTED:
                    sMsg = "Not Supported.";
                    break;
                case ReturnCodes.FT_OK:
                    break;
                default:
                    sMsg = "Undefined Error: " + ((int)code).ToString();
                    break;
            }

            if (sMsg.Length > 0)
            {
                DataDownloadLog("CheckError Threw: " + sMsg);
                throw new USBException(sMsg);
            }
        }
        #endregion

        /// <summary>
        /// Shared carry-over buffer for ReadDeviceLine, ReadDeviceUntil and ClearInBuffer. It holds
        /// text that was received but not yet returned.
        /// </summary>
        private StringBuilder msReadLine = new StringBuilder(64);

        #region Private Properites
        /// <summary>
        /// Returns the amount of characters that exist in the input buffer waiting
        /// to be read.
        /// </summary>
        public override int InBufferCount
        {
            get
            {
                int bytesInQueue;
                // Asks the driver how many bytes are queued. Both read loops poll this, and it
                // throws USBException when the handle is not valid.
                CheckError(FT_GetQueueStatus(mHandle, out bytesInQueue));
                return bytesInQueue;
            }
        }

        /// <summary>
        /// Returns the handle of the device as an Int32 instead of IntPtr.
        /// </summary>
        public int Handle
        {
            // Zero means no device is open; a wider handle value keeps only its low 32 bits.
            get { return unchecked((int)mHandle.ToInt64()); }
        }

        /// <summary>
        /// Returns a bool indicating that the device is open.
        /// </summary>
        public bool IsOpen
        {
            get { return (mHandle != System.IntPtr.Zero); }
        }
        #endregion

        #region Enums and Constants
        //FT_ListDevices Flags
        [Flags]
        enum ListDevicesFlags : uint
        {
            /// <summary>
            /// The OPEN_BY flags choose which string the list call returns, and the LIST flags
            /// choose the listing mode.
            /// </summary>
            OPEN_BY_SERIAL_NUMBER = 0x00000001,
            OPEN_BY_DESCRIPTION = 0x00000002,
            LIST_NUMBER_ONLY = 0x80000000,          //To call FT_ListDevices with 'lpvArg1' as NULL and
            //'lpvArg2' must point to an area of memory that can hold an unsigned long (on most systems this is four bytes).
            //In response to this FT_ListDevices will write the number of devices connected
            //to the memory pointed at by 'lpvArg2'.
            LIST_BY_INDEX = 0x40000000,             //To start the list at the specified device in the device list.
            //To enable retrieval of information about a specific device set the LIST_BY_INDEX.
            LIST_ALL = 0x20000000,                  //To list all the device serial numbers or device descriptions.
        }

        enum PurgeTypes
        {
            PurgeRX = 1,
            PurgeTX = 2,
        }

        /// <summary>
        /// The members take implicit sequential values from 0 that match the native return codes.
        /// Inserting or reordering a member changes which message CheckError reports.
        /// </summary>
        enum ReturnCodes
        {
            FT_OK = 0,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_IO_ERROR,
            FT_INSUFFICIENT_RESOURCES,
            FT_INVALID_PARAMETER,
            FT_INVALID_BAUD_RATE,
            FT_DEVICE_NOT_OPENED_FOR_ERASE,
            FT_DEVICE_NOT_OPENED_FOR_WRITE,
            FT_FAILED_TO_WRITE_DEVICE,
            FT_EEPROM_READ_FAILED,
            FT_EEPROM_WRITE_FAILED,
            FT_EEPROM_ERASE_FAILED,
            FT_EEPROM_NOT_PRESENT,
            FT_EEPROM_NOT_PROGRAMMED,
            FT_INVALID_ARGS,
            FT_NOT_SUPPORTED,
            FT_OTHER_ERROR
        };
        #endregion

        #region DLL Calls
        /// <summary>
        /// FT_CountDevices and FT_GetDescription both bind to FT_ListDevices, each with the
        /// signature for one listing mode.
        /// </summary>
        [DllImport("ftd2xx.dll", EntryPoint = "FT_ListDevices")]
        private static extern ReturnCodes FT_CountDevices(out int Arg1, IntPtr Arg2, ListDevicesFlags Flags);

        [DllImport("ftd2xx.dll", EntryPoint = "FT_ListDevices")]
        static extern ReturnCodes FT_GetDescription(IntPtr DeviceNum, StringBuilder Description, ListDevicesFlags Flags);

        [DllImport("ftd2xx.dll")]
        private static extern ReturnCodes FT_Open(short DeviceNum, out IntPtr Handle);

        [DllImport("ftd2xx.dll")]
        private static extern ReturnCodes FT_Close(IntPtr Handle);

        [DllImport("ftd2xx.dll")]
        private extern static ReturnCodes FT_SetBaudRate(IntPtr Handle, BaudRates Baud);

        [DllImport("ftd2xx.dll")]
        private extern static ReturnCodes FT_SetFlowControl(IntPtr Handle, FlowControl Flow, byte XonChar, byte XoffChar);

        [DllImport("ftd2xx.dll")]
        private extern static ReturnCodes FT_SetDataCharacteristics(IntPtr Handle, SerialDataBits Data, StopBits Stop, Parity Par);

        [DllImport("ftd2xx.dll")]
        private extern static ReturnCodes FT_SetBreakOff(IntPtr Handle);

        [DllImport("ftd2xx.dll")]
        private extern static ReturnCodes FT_SetDtr(IntPtr Handle);

        [DllImport("ftd2xx.dll")]
        private extern static ReturnCodes FT_SetRts(IntPtr Handle);

        [DllImport("ftd2xx.dll")]
        private extern static ReturnCodes FT_ResetDevice(IntPtr Handle);

        /// <summary>
        /// The StringBuilder's capacity must be at least BufferSize because the native call writes
        /// up to that many bytes into it. The callers size it from the queue count or to one
        /// character.
        /// </summary>
        [DllImport("ftd2xx.dll", EntryPoint = "FT_Read")]
        private static extern ReturnCodes FT_ReadBytes(IntPtr Handle, byte[] Buffer, int BufferSize, out int BytesReturned);

        // Reads into a byte array (Mono drops an unterminated StringBuilder result) and hands the bytes on as text.
        private static ReturnCodes FT_Read(IntPtr Handle, StringBuilder Buffer, int BufferSize, out int BytesReturned)
        {
            byte[] abData = new byte[BufferSize];
            ReturnCodes rc = FT_ReadBytes(Handle, abData, BufferSize, out BytesReturned);
            Buffer.Length = 0;
            Buffer.Append(Encoding.GetEncoding(28591).GetString(abData, 0, Math.Max(0, Math.Min(BytesReturned, BufferSize))));
            return rc;
        }

        [DllImport("ftd2xx.dll")]
        private static extern ReturnCodes FT_Write(IntPtr Handle, string Buffer, int BufferSize, out int BytesWritten);

        [DllImport("ftd2xx.dll")]
        private static extern ReturnCodes FT_Purge(IntPtr Handle, PurgeTypes Purge);

        [DllImport("ftd2xx.dll")]
        private static extern ReturnCodes FT_GetQueueStatus(IntPtr Handle, out int BytesInQueue);
        #endregion

        #region Private Members
        /// <summary>
        /// Zero when no device is open. FT_Open sets it and Close clears it.
        /// </summary>
        private IntPtr mHandle;
        /// <summary>
        /// Matches from the constructor's scan, which Connect reads by position.
        /// </summary>
        private List<SupportedDevice> mlDevicesFound;
        /// <summary>
        /// Index of the next entry in mlDevicesFound that Connect will take.
        /// </summary>
        private int mnDevicePointer = 0;

        #endregion
    }

    #region USB Exception
    /// <summary>
    /// Thrown by CheckError for any native return code other than FT_OK.
    /// </summary>
    public class USBException : System.ApplicationException
    {
        public USBException() : base() { }
        public USBException(string message) : base(message) { }
        public USBException(string message, Exception innerException) : base(message, innerException) { }

    }
    #endregion USB Exception
}
