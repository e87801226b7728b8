using System;

namespace Jalvinor.Devices.Connection {
	///<summary>
	///Represents events that are fired when a device connects.
	///</summary>
	public delegate void DeviceConnectedEvent(EventArgs e);

	///<summary>
	///Represents events that are fired when the device progress changes.
	///</summary>
	public delegate void DeviceProgressEvent(ProgressEventArgs e);
	///<summary>
	///Represents events that are fired when the job is completed.
	///</summary>
	public delegate void DownloadCompleteEvent(EventArgs e,object data);
	
	///<summary>
	///Represents events that are fired when the download fails.
	///</summary>
	public delegate void DownloadErrorEvent(EventArgs e,object data);

	///<summary>
	///Represents handlers for exceptions that occur during a download.
	///</summary>
	public delegate void DownloadExceptionHandler(Exception except);

	///<summary>
	///Represents handlers for exceptions that occur while receiving the first record.
	///</summary>
	public delegate void FirstRecordExceptionHandler(Exception except);

	///<summary>
	///Represents handlers for the receipt of the first record.
	///</summary>
	public delegate void FirstRecordReceivedHandler(object data);

	///<summary>
	///Represents handlers for exceptions that occur while testing a connection.
	///</summary>
	public delegate void TestConnectionErrorHandler(Exception except);

	///<summary>
	///Represents handlers for the result of a connection test.
	///</summary>
	public delegate void TestConnectionHandler(bool result);
}
