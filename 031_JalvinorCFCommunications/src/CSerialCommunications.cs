/*
 * Implements the communications interface over a serial port. Open builds the port once with fixed
 * defaults, primes it, and starts a background thread that every 5 seconds flags the input for
 * discarding when more than 300 bytes wait. Incoming data is split into carriage-return-terminated
 * lines, with CR and LF stripped, and each line is raised as NewMessageReceived. A static mutex
 * makes sends one at a time across all instances, and a per-instance mutex makes reading one at a
 * time. Close only detaches the reader and stops the buffer thread; ClosePort closes the port and
 * discards it.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace Jalvinor.CF.Communications
{
    public class CSerialCommunications : ICommunicationsInterface
    {
        public CSerialCommunications()
        {
            msPortName = "COM2";
            mnBaudRate = 38400;
            mnDataBits = 8;
            moParity = Parity.None;
            moStopBits = StopBits.One;
            mnWriteTimeout = 500;
            mnBufferTimeOut = 5000;
            mnReadTimeout = 200;
            moHandShake = Handshake.RequestToSend;
            mbIsOpen = false;
            mClearBuffer = false;
            mbBufferTimer = true;
            // Creates the shared static mutex only if none exists yet, so later instances reuse
            // the first one.
            Interlocked.CompareExchange(ref mMut, new Mutex(), null);
            mDataMut = new Mutex();
        }

        public event NewMessageReceivedHandler NewMessageReceived;
        /// <summary>
        /// Exceptions thrown by subscribers are logged and swallowed, so one bad handler does not
        /// abort the read loop.
        /// </summary>
        private void OnNewMessageReceived(string message)
        {
            if (NewMessageReceived != null)
            {
                try
                {
                    NewMessageReceived(this, message);
                }
                catch (Exception E)
                {
                    Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(E);
                }
            }
        }

        #region Public Functions

        /// <summary>
        /// Sleeps before each check and exits once the port has been discarded. The flag it sets is
        /// consumed by the reader after the next line it reads.
        /// </summary>
        public void BufferTimer() //will clear the buffer for the device if it is off
        {
            while (mbBufferTimer)
            {
                Thread.Sleep(mnBufferTimeOut);
                if (moSerialPort == null)
                {
                    return;
                }
                if (moSerialPort.BytesToRead > 300)
                {
                    mClearBuffer = true;
                }
            }
        }

        public void Open()
        {
            mbDiscardInBuffer = false;
            mbBufferTimer = true;
            if ((moSerialPort == null))
            {
                // The port is built once and reused. A PortName or other setting changed later
                // takes effect only after ClosePort discards this port.
                moSerialPort = new SerialPort(msPortName, mnBaudRate, moParity, mnDataBits, moStopBits);
                moSerialPort.Handshake = moHandShake;
                moSerialPort.WriteTimeout = mnWriteTimeout;
                moSerialPort.ReadTimeout = mnReadTimeout;
                // A threshold of 1 raises DataReceived for each arriving byte. NewLine set to CR
                // makes ReadLine end each message at a carriage return.
                moSerialPort.ReceivedBytesThreshold = 1;
                moSerialPort.NewLine = "\r";
            }

            try
            {
                if (!moSerialPort.IsOpen) //Check the serial port to see if it is open
                {
                    moSerialPort.Open();
                    // Writes a bare CR to the device, waits 300 ms and discards whatever came
                    // back, so stale input is not reported as a message.
                    moSerialPort.WriteLine("");
                    Thread.Sleep(300);
                    moSerialPort.ReadExisting(); // attempts to clear the buffer
                }
                mbIsOpen = true;
            }
            catch (Exception E)
            {
                Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(E);
                throw new CommunicationsStartException(E); //send an exception to catch
            }

            // Each Open adds this handler once, and each Close removes one copy.
            moSerialPort.DataReceived += new SerialDataReceivedEventHandler(moSerialPort_DataReceived);
            // A new monitor is started only if none is running. It is a background thread, so it
            // does not keep the process alive.
            if (mBufferThread == null || !mBufferThread.IsAlive)
            {
                Thread bufferThread = new Thread(new ThreadStart(BufferTimer)); //Create a thread to monitor the buffer every so often
                bufferThread.IsBackground = true;
                mBufferThread = bufferThread;
                bufferThread.Start();
            }
        }

        /// <summary>
        /// Nulling the port makes the next Open build a fresh one with current settings. If Close
        /// throws, the error is logged and the port object is kept.
        /// </summary>
        public void ClosePort()
        {
            if (moSerialPort.IsOpen)
            {
                try
                {
                    moSerialPort.Close();
                    mbIsOpen = false;
                    moSerialPort = null;
                }
                catch (Exception E)
                {
                    Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(E);
                    return;
                }
            }
        }

        /// <summary>
        /// Leaves the port open. The buffer thread ends after its current sleep.
        /// </summary>
        public void Close()
        {
            moSerialPort.DataReceived -= new SerialDataReceivedEventHandler(moSerialPort_DataReceived);
            mbIsOpen = false;
            mbBufferTimer = false;
        }

        public void SendCommand(string CommandWithArgs)
        {
            // The static mutex allows only one write at a time across every instance in the
            // process. Characters go out one at a time with a 1 ms pause between them. Write
            // errors are logged and not rethrown, so the caller is not told when a send fails.
            mMut.WaitOne(); //wait for the port to be free before sending command
            try
            {
                char[] lcCommand = CommandWithArgs.ToCharArray();
                for (int i = 0; i < lcCommand.Length; i++)
                {
                    moSerialPort.Write(lcCommand, i, 1);
                    Thread.Sleep(1);
                }
            }
            catch (Exception E)
            {
                Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(E);
            }
            finally
            {
                mMut.ReleaseMutex();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Has a side effect: when bytes are waiting, the read handler runs on the calling thread
        /// before true is returned.
        /// </summary>
        public bool DataPending
        {
            get
            {
                if (moSerialPort.BytesToRead > 0)
                {
                    moSerialPort_DataReceived(this, new System.EventArgs());
                    return true;
                }
                return false;
            }
        }

        public string PortName
        {
            get
            {
                return msPortName;
            }
            set
            {
                msPortName = value;
            }
        }

        /// <summary>
        /// Each Open resets this to false.
        /// </summary>
        public bool IgnoreInBuffer
        {
            get
            {
                return mbDiscardInBuffer;
            }
            set
            {
                mbDiscardInBuffer = value;
            }
        }

        public bool Connected
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool Opened
        {
            get
            {
                return mbIsOpen;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// A ReadLine timeout, meaning no CR within ReadTimeout, ends this pass. When a buffer
        /// clear was flagged, everything left after the current line is discarded. A
        /// NullReferenceException, such as when ClosePort nulls the port mid-read, is swallowed;
        /// other unexpected exceptions are rethrown after the mutex is released.
        /// </summary>
        private void moSerialPort_DataReceived(object sender, EventArgs e)
        {
            if (moSerialPort == null)
            {
                return;
            }
            mDataMut.WaitOne(); //wait for mutex release
            try
            {
                string msMessage = string.Empty;
                // Requires more than one byte, so a lone waiting byte is left for a later event.
                while (moSerialPort.BytesToRead > 1)
                {
                    try
                    {
                        msMessage = moSerialPort.ReadLine();
                        msMessage = msMessage.Replace("\r", "");
                        msMessage = msMessage.Replace("\n", "");
                        if (mClearBuffer)
                        {
                            moSerialPort.ReadExisting();
                            mClearBuffer = false;
                        }
                        OnNewMessageReceived(msMessage);
                    }
                    catch (TimeoutException tE)
                    {
                        GC.KeepAlive(tE);
                        return;
                    }
                }
            }
            catch (ArgumentOutOfRangeException aE)
            {
                GC.KeepAlive(aE);
                return;
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception)
            {
                throw;
            }
            finally //release the mutex
            {
                mDataMut.ReleaseMutex();
            }

        }
        #endregion

        #region Data Members

        private bool mbDiscardInBuffer;
        private bool mbIsOpen;
        private SerialPort moSerialPort;
        private string msPortName;
        private int mnBaudRate;
        private int mnDataBits;
        private Parity moParity;
        private StopBits moStopBits;
        private int mnWriteTimeout;
        private int mnReadTimeout;
        private Handshake moHandShake;

        /// <summary>
        /// Static, so it is shared by every instance rather than being held per port.
        /// </summary>
        private static Mutex mMut; //One sender, many listeners. This mutex will prevent calls to the serial port while it is in use
        private Mutex mDataMut; //One listener per serial port. This mutex will prevent calls while a signal is being received.

        private bool mClearBuffer; //bool whether or not to clear the buffer
        /// <summary>
        /// Milliseconds the buffer monitor sleeps between checks.
        /// </summary>
        private int mnBufferTimeOut; //timeout to clear Buffer
        private volatile bool mbBufferTimer; //turns the thread for the buffer timer on and off
        private Thread mBufferThread; //the thread that monitors the buffer
        #endregion
    }
}
