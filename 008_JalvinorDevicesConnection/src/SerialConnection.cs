/*
 * Serial-port layer for instrument connections: Connect builds and opens a SerialPort from the
 * CurrentDevice settings, Disconnect closes it on a separate thread with bounded waits, and
 * ReadString and Read pull text from the open port. GetFiles wraps CreateFileList, which here only
 * empties Files, so a device subclass overrides it to read the real directory. The Port property
 * is the shared channel that subclasses send their commands over and lock on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Ports;
using Jalvinor.CF.OTDR.Logic;
using System.Threading;

namespace Jalvinor.Devices.Connection
{
    /// <summary>
    /// Class used for handling communications with OTDRs using serial communications.
    /// </summary>
	public class SerialConnection : BaseConnection
	{
        #region Fields
        private SerialPort moPort;
        /// <summary>
        /// Size in bytes of the buffer each Read call passes to the port.
        /// </summary>
        private static int BUF_SIZE = 128;
        // number of characters read in input buffer
        private int iInBufferCount;
        // list of files names from device
        private Dictionary<int, object> lstFiles = new Dictionary<int, object>();
        // string builder used in reading strings from device
        private StringBuilder msReadLine = new StringBuilder(64);
        // device ID
        private short msiDeviceID = -1;
        #endregion
        #region Properties
        /// <summary>
        /// Property containing a reference to the serial port used for communication.
        /// </summary>
        public SerialPort Port { get { return moPort; } }
        /// <summary>
        /// Property containing the device ID.
        /// </summary>
        public short DeviceID { get { return msiDeviceID; } set { msiDeviceID = value; } }
        /// <summary>
        /// Property containing the number of characters currently waiting in
        /// the input buffer.
        /// </summary>
        public virtual int InBufferCount
        {
            get { return iInBufferCount; } 
        }
        #endregion
        #region Functions
		/// <summary>
        /// Function to create a list of files in device memory and save them
        /// internally. The default version clears the list.
		/// </summary>
		protected virtual void CreateFileList()
		{
			// Clearing first means a subclass that calls this base version before adding entries
			// starts from an empty map, with no keys left from an earlier listing.
			Files.Clear();
		}
		
		/// <summary>
        /// Function used for reading data from the device.
		/// </summary>
		/// <returns>The data buffer received</returns>
		protected virtual string Read()
		{
			string retStr = string.Empty;
			byte[] bytes = new byte[BUF_SIZE];
			int offset = 0;
			int length = bytes.Length;
			iInBufferCount = offset;
			try
			{
				// The loop repeats until the running count exceeds one byte, reading up to
				// BUF_SIZE bytes per pass.
				while (iInBufferCount <= 1)
				{
					try
					{
						iInBufferCount += moPort.Read(bytes, iInBufferCount, length - iInBufferCount);
						ASCIIEncoding encoder = new ASCIIEncoding();
						retStr = encoder.GetString(bytes, 0, iInBufferCount);
					}
					catch (TimeoutException)
					{
						// A port timeout is rethrown with a message naming this method, while IO
						// and disposed-port errors below surface as plain Exception.
						throw new TimeoutException("SerialConnection.Read: Timed Out");
					}
				}
			}
			catch (IOException)
			{
				throw new Exception("SerialConnection.Read: IOException");
			}
			catch (ObjectDisposedException)
			{
				throw new Exception("SerialConnection.Read: ObjectDisposedException");
			}
			
			return retStr;
		}
		
		/// <summary>
		/// Function used for explicitly reading a 
		/// line of text from the communications 
		/// buffer.
		/// </summary>
		/// <returns>The retrieved string</returns>
		public string ReadString()
		{
			string text = string.Empty;
			if (Port != null)
			{
				try
				{
					// ReadLine blocks until a full line arrives or ReadTimeout passes; with no
					// port the method returns an empty string without reading.
					text = Port.ReadLine();
				}
				catch (TimeoutException)
				{
					throw new TimeoutException("SerialConnection.Read: Device timed out");
				}
				catch (InvalidOperationException)
				{
					throw new InvalidOperationException("SerialConnection.Read: Invalid Operation");
				}
				catch (Exception e)
				{
					throw new Exception("SerialConnection.ReadString: Unknown error reading from input buffer " + e.ToString());
				}
			}
			return text;
		}

		/// <summary>
		/// Function used for opening a communications port.
		/// </summary>
		public override void Connect()
		{
			// The type check runs before the try, so a non-serial device throws to the caller
			// instead of being logged to the console.
			if (CurrentDevice.CommunicationType != DeviceCommunicationType.Serial)
			{
				IsConnected = false;
				throw new Exception("SerialConnection.Connect: Serial Connection received a non-serial device");
			}
			try
			{
                // An open connection is closed first so the new SerialPort does not compete with
                // the old one for the same port.
                if (IsConnected == true)
                {
                    this.Disconnect();
                    IsConnected = false;
                }
				// Every port setting comes from CurrentDevice, so it must be set before Connect; a
				// null device throws before the try is reached.
				moPort = new SerialPort(CurrentDevice.PortName, (int)CurrentDevice.BaudRate, CurrentDevice.ParityValue, (int)CurrentDevice.DataBits, CurrentDevice.StopBits);
				moPort.ReadTimeout = CurrentDevice.ReadTimeout;
				moPort.WriteTimeout = CurrentDevice.WriteTimeout;
				moPort.Handshake = CurrentDevice.ControlHandshake;
				moPort.DtrEnable = CurrentDevice.DtrEnable;
                // DeviceConnected is raised only when Open leaves the port open; a failure to open
                // is written to the console and swallowed, and the cleanup Disconnect in the catch
                // then raises DeviceDisconnected.
                moPort.Open();
				if(moPort.IsOpen)
				{
					IsConnected = true;
					OnDeviceConnected();
				}
				else
				{
					Console.WriteLine("SerialConnection.Connect: Open failed for port " + CurrentDevice.PortName);
					IsConnected = false;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("SerialConnection.Connect: Error opening port " + CurrentDevice.PortName + ". " + e.ToString());
                Disconnect();
				IsConnected = false;
			}
		}

        /// <summary>
        /// Functioned used for closing the communications port.
        /// </summary>
		public override void Disconnect()
		{
            // Calling the Close() function can potentially block for a very long time if the
            // device taking off the line. Put it in its own thread so that it doesn't block
            // the application.
            Thread thread = new Thread(new ThreadStart(this.DisconnectThread));
            // The handle is never signalled, so WaitAll returns after its 1000 ms timeout, giving
            // the close thread about a second, then Join allows up to 500 ms more before the
            // thread is aborted; errors from this are ignored.
            thread.Start();
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            WaitHandle.WaitAll(new ManualResetEvent[] { waitHandle }, 1000, true);
            try
            {
                thread.Join(500);
                thread.Abort();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Thread used for closing the communications port.
        /// </summary>
        private void DisconnectThread()
        {
            if (moPort != null)
            {
                try
                {
                    moPort.Close();
                    this.IsConnected = false;
                }
                catch
                {
                }
            }
            try
            {
                // DeviceDisconnected is raised even when no port existed or Close failed, and
                // handler exceptions are swallowed so the thread always goes on to drop the port
                // reference.
                this.OnDeviceDisconnected();
            }
            catch (Exception)
            {
            }
            // Clearing moPort makes Port null, which ReadString and the subclass's connection test
            // check for.
            moPort = null;
        }

		/// <summary>
        /// Function used for creating a list of the files in device memory.
		/// </summary>
		public override void GetFiles()
		{
			try
			{
				CreateFileList();
			}
			catch (Exception e)
			{
				// Any failure while listing is rethrown as a plain Exception whose message
				// includes the original error text.
				throw new Exception("SerialConnection.GetFiles: Unable to create file list; " + e.ToString());
			}
		}

		/// <summary>
		/// Function used for retrieving the folder names.
		/// </summary>
		/// <returns>String array of folder names.</returns>
		public override string[] GetFolderNames()
		{
			string[] names = null;
			return names;
		}

        #endregion
    }
}
