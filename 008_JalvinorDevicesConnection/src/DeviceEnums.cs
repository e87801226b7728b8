using System.IO.Ports;

namespace Jalvinor.Devices.Connection {
	///<summary>
	///Represents the baud rates available for serial communications.
	///</summary>
	public enum BaudRates {
		///<summary>300 baud.</summary>
		BAUD_300 = 300,
		///<summary>600 baud.</summary>
		BAUD_600 = 600,
		///<summary>1200 baud.</summary>
		BAUD_1200 = 1200,
		///<summary>2400 baud.</summary>
		BAUD_2400 = 2400,
		///<summary>4800 baud.</summary>
		BAUD_4800 = 4800,
		///<summary>9600 baud.</summary>
		BAUD_9600 = 9600,
		///<summary>14400 baud.</summary>
		BAUD_14400 = 14400,
		///<summary>19200 baud.</summary>
		BAUD_19200 = 19200,
		///<summary>38400 baud.</summary>
		BAUD_38400 = 38400,
		///<summary>57600 baud.</summary>
		BAUD_57600 = 57600,
		///<summary>115200 baud.</summary>
		BAUD_115200 = 115200,
		///<summary>230400 baud.</summary>
		BAUD_230400 = 230400,
		///<summary>460800 baud.</summary>
		BAUD_460800 = 460800,
		///<summary>921600 baud.</summary>
		BAUD_921600 = 921600,
	}

	///<summary>
	///Represents the type of communication a device uses.
	///</summary>
	public enum DeviceCommunicationType {
		///<summary>
		///Represents a device with no communication.
		///</summary>
		None = 0,
		///<summary>
		///Represents a device that communicates over a serial port.
		///</summary>
		Serial = 1,
		///<summary>
		///Represents a device that communicates over USB.
		///</summary>
		USB = 2,
	}

	///<summary>
	///Represents an item that supports communications.
	///</summary>
	public enum DeviceControlType {
		///<summary>
		///Represents an item that supports no control.
		///</summary>
		None = 0x000,
		///<summary>
		///Represents an item that supports PC control.
		///</summary>
		PCControl = 0x001,
		///<summary>
		///Represents an item that supports device (instrument) control.
		///</summary>
		InstrumentControl = 0x002,
		///<summary>
		///Represents an item that supports both PC and device control.
		///</summary>
		Both = 0x003,
	}

	///<summary>
	///Represents the supported device models.
	///</summary>
	public enum DeviceModel {
		///<summary>No device model.</summary>
		None = 0,
		///<summary>OPM-5 device.</summary>
		OPM5 = 1,
		///<summary>OPM-5D device.</summary>
		OPM5D = 2,
		///<summary>OPM-5D2 device.</summary>
		OPM5D2 = 3,
		///<summary>OLTS-5 device.</summary>
		OLTS5 = 4,
		///<summary>OFL200 device.</summary>
		OFL200 = 5,
		///<summary>TurboTest 400 device.</summary>
		T400 = 6,
		///<summary>TurboTest 500 device.</summary>
		T500B = 7,
		///<summary>Models the download wizard names but has no driver for.</summary>
		ACLPlus, OTDR, T310, T340, T380, T3TDR, MINI_OTDR, FOT_930, DTS_8100, SmartOTDR, ST_MINI_OTDR,
	}

	///<summary>
	///Represents the flow control modes for serial communications.
	///</summary>
	public enum FlowControl {
		///<summary>No flow control.</summary>
		None = 0,
		///<summary>RTS/CTS hardware flow control.</summary>
		RTS_CTS = 256,
		///<summary>DTR/DSR hardware flow control.</summary>
		DTR_DSR = 512,
		///<summary>XON/XOFF software flow control.</summary>
		XON_XOFF = 1024,
	}

	///<summary>
	///Represents the number of data bits for serial communications.
	///</summary>
	public enum SerialDataBits {
		///<summary>5 data bits.</summary>
		DATA_BITS_5 = 5,
		///<summary>6 data bits.</summary>
		DATA_BITS_6 = 6,
		///<summary>7 data bits.</summary>
		DATA_BITS_7 = 7,
		///<summary>8 data bits.</summary>
		DATA_BITS_8 = 8,
	}

	///<summary>
	///Defines a connection interface using a connection object.
	///</summary>
	public interface IConnection {
			///<summary>
			///Connects the given connection item.
			///</summary>
			void Connect();
			///<summary>
			///Disconnects the given item.
			///</summary>
			void Disconnect();

			///<summary>
			///Downloads the most recently recorded test result.
			///</summary>
			void DownloadData();

			///<summary>
			///Upgrades the current firmware.
			///</summary>
			void Upgrade();

			///<summary>
			///Gets the files present on the given device.
			///</summary>
			void GetFiles();
			///<summary>
			///Gets the available folders on the device.
			///</summary>
			///<returns>A string array of folder names.</returns>
			string[] GetFolderNames();
			///<summary>
			///Saves the most recently downloaded item.
			///</summary>
			///<returns>True if the save was successful, false if not.</returns>
			bool SaveData();

			///<summary>
			///Cancels the current file transfer.
			///</summary>
			void CancelTransfer();

			///<summary>
			///Gets a value indicating whether the device is connected.
			///</summary>
			bool IsConnected { get; }
			///<summary>
			///Gets a value indicating whether the device is waiting for data.
			///</summary>
			bool IsWaiting { get; }
			///<summary>
			///Gets a value indicating whether the device has just been upgraded.
			///</summary>
			bool IsUpgraded { get; }
			
			///<summary>Gets the device that is connected.</summary>
			///<value>The currently connected device.</value>
			SupportedDevice CurrentDevice { get; }
	}
}
