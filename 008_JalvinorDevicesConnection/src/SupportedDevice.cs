/*
 * Holds one instrument's identity and serial settings. USBConnection fills DeviceNum, Description
 * and SerialNumber during its scan, and Open reads BaudRate, DataBits, StopBits and ParityValue
 * from the current device. The fields start at COM1, 9600 baud, 8 data bits, one stop bit, no
 * parity, 300 for both timeouts, DTR on and DeviceNum -1, so an object built without arguments
 * already carries a full set of settings.
 */
using System;
using System.IO.Ports;

namespace Jalvinor.Devices.Connection
{
    /// <summary>
    /// Defines a class of connected devices that this software will support.
    /// </summary>
    public class SupportedDevice
    {
        /// <summary>
        /// Model holds the enum's zero member until it is assigned.
        /// </summary>
        DeviceModel moModel;
        DeviceCommunicationType moCommunicationType;
        DeviceControlType moControlType;
        bool mbFirmwareUpgradeable = false;
        Parity moParity = Parity.None;
        Handshake moControlHandshake = Handshake.None;

        #region Constructors
        /// <summary>
        /// This is a parameterless constructor.
        /// </summary>
        public SupportedDevice()
        { }

        /// <summary>
        /// This overloaded constructor will be defined with the model, communication and control type.
        /// </summary>
        public SupportedDevice(short deviceNum, 
                               DeviceModel model, 
                               string name,
                               DeviceCommunicationType commType, 
                               DeviceControlType controlType,
                               bool upgradeable,            
                               string version)
        {
            // This overload sets only identity and type. Port name, baud rate, framing, timeouts,
            // handshake and DTR keep their defaults, and SerialNumber stays empty.
            miDeviceNum = deviceNum;
            moModel = model;
            msDescription = name;
            moCommunicationType = commType;
            moControlType = controlType;
            mbFirmwareUpgradeable = upgradeable;
            msVersion = version;
        }

        /// <summary>
        /// This overloaded constructor will be defined with the model, communication and control type.
        /// </summary>
        public SupportedDevice(short deviceNum, 
                               DeviceModel model,
                               string deviceName,
                               string portName,
                               DeviceCommunicationType commType, 
                               DeviceControlType controlType, 
                               bool upgradeable, 
                               string version,
                               BaudRates baudRate,
                               Parity parity,
                               SerialDataBits dataBits,
                               StopBits stopBits,
                               int readTimeout,
                               int writeTimeout,
                               Handshake handshake,
                               bool dtrEnable)
        {
            // Sets every field except SerialNumber, which stays empty until it is assigned.
            miDeviceNum = deviceNum;
            moModel = model;
            msDescription = deviceName;
            msPortName = portName;
            moCommunicationType = commType;
            moControlType = controlType;
            mbFirmwareUpgradeable = upgradeable;
            msVersion = version;
            moBaudRate = baudRate;
            moParity = parity;
            moDataBits = dataBits;
            moStopBits = stopBits;
            miReadTimeout = readTimeout;
            miWriteTimeout = writeTimeout;
            moControlHandshake = handshake;
            mbDtrEnable = dtrEnable;
        }
        #endregion

        #region Public Properties
        public DeviceModel Model
        {
            get { return moModel; }
            set { moModel = value; }
        }

        public string Description
        {
            get { return msDescription; }
            set { msDescription = value; }
        }

        /// <summary>
        /// A value of -1 means no device is chosen. USBConnection.Connect picks one when it sees a
        /// negative value, and Close sets it back to -1.
        /// </summary>
        public int DeviceNum
        {
            get { return miDeviceNum; }
            set { miDeviceNum = value; }
        }

        public DeviceCommunicationType CommunicationType
        {
            get { return moCommunicationType; }
            set { moCommunicationType = value; }
        }

        public DeviceControlType ControlType
        {
            get { return moControlType; }
            set { moControlType = value; }
        }

        public bool FirmwareUpgradeable
        {
            get { return mbFirmwareUpgradeable; }
            set { mbFirmwareUpgradeable = value; }
        }

        public string Version
        {
            get { return msVersion; }
            set { msVersion = value; }
        }

        /// <summary>
        /// Empty unless assigned, as the USB scan does.
        /// </summary>
        public string SerialNumber
        {
            get { return msSerialNumber; }
            set { msSerialNumber = value; }
        }

        /// <summary>
        /// Defaults to COM1. The USB path opens by device index through DeviceNum instead.
        /// </summary>
        public string PortName
        {
            get { return msPortName; }
            set { msPortName = value; }
        }
        /// <summary>
        /// Passed straight to the native baud-rate call when the device is opened.
        /// </summary>
        public BaudRates BaudRate
        {
            get { return moBaudRate; }
            set { moBaudRate = value; }
        }

        /// <summary>
        /// Together with DataBits and StopBits, this goes to the data-characteristics call in Open.
        /// </summary>
        public Parity ParityValue
        {
            get { return moParity; }
            set { moParity = value; }
        }

        public SerialDataBits DataBits
        {
            get { return moDataBits; }
            set { moDataBits = value; }
        }

        public StopBits StopBits
        {
            get { return moStopBits; }
            set { moStopBits = value; }
        }

        /// <summary>
        /// Open does not apply either timeout, and the read methods take their timeout as an
        /// argument.
        /// </summary>
        public int ReadTimeout
        {
            get { return miReadTimeout; }
            set { miReadTimeout = value; }
        }

        public int WriteTimeout
        {
            get { return miWriteTimeout; }
            set { miWriteTimeout = value; }
        }

        public Handshake ControlHandshake
        {
            get { return moControlHandshake; }
            set { moControlHandshake = value; }
        }

        public bool DtrEnable
        {
            get { return mbDtrEnable; }
            set { mbDtrEnable = value; }
        }
        #endregion
        #region Private Members
        private string msPortName = "COM1";
        private int miDeviceNum = -1;
        private string msDescription = string.Empty;
        private string msVersion = string.Empty;
        private string msSerialNumber = string.Empty;
        private BaudRates moBaudRate = Connection.BaudRates.BAUD_9600;
        private SerialDataBits moDataBits = Connection.SerialDataBits.DATA_BITS_8;
        private StopBits moStopBits = System.IO.Ports.StopBits.One;
        private int miReadTimeout = 300;
        private int miWriteTimeout = 300;
        private bool mbDtrEnable = true;

        #endregion
    }
}
