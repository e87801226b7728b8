/*
 * Talks to the test set over the serial link in two phases: a worker thread reads lines until one
 * begins with the model name, then DownloadData reads the rest of the report and converts it into
 * a job. The ID line found by the worker is kept as the first entry of mlBufferList, so the report
 * lines are appended after it and OLTS5Data.ParseData sees the whole report in order. Loss records
 * and power-meter records become fibers under one route, in cables keyed from msCable. SaveData
 * writes each job held in Data to its own file.
 */
namespace Jalvinor.Devices.Connection
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Xml.Serialization;
	using System.IO;
	using System.IO.Ports;
	using Jalvinor.CF.IO;
	using Jalvinor.CF.Settings;
	using Jalvinor.CF.TestData;
	using Jalvinor.CF.IO.OPM.Fbx;

	/// <summary>
	/// Defines the OLTS5Device class to connect to OLTS5 devices
	/// over a serial connection.
	/// </summary>
	public class OLTS5Device : SerialConnection
	{
		/// <summary>
		/// Marks the last line of the report: ReadDataFile stops reading when a line's first
		/// comma-separated item contains this text.
		/// </summary>
		public const string OLTSENDREPORT = "END REPORT";
		/// <summary>
		/// Used here only by CreateTestFile, where it separates the loss records from the
		/// power-meter records.
		/// </summary>
		public const string OLTSENDOLTS = "END OLTS";

		#region Fields

		private SupportedDevice moDevice = new SupportedDevice();
		private string msModel = string.Empty;
		private OLTS5Data moOLTS5Data = new OLTS5Data();
		/// <summary>
		/// Raw report lines in arrival order; the ID line is stored at index 0 before DownloadData
		/// appends the rest.
		/// </summary>
		private List<string> mlBufferList = new List<string>();
		private string msFileName = string.Empty;
		/// <summary>
		/// Stays empty until an ID line is accepted; GetIDInfo starts a new read only while it is
		/// empty.
		/// </summary>
		private string msIDInfo = string.Empty;

		private JobClass moCurrentJob;
		private bool mbIDReadOK;
		private Thread mtReadFirstRecordThread;
		/// <summary>
		/// Shared between the worker thread and the caller; Disconnect or a successful read sets it
		/// to end the worker loop.
		/// </summary>
		private volatile bool mbThreadShouldStop;
		/// <summary>
		/// Counts non-empty lines that do not start with the model name; timeouts are not counted
		/// here.
		/// </summary>
		private int MAX_GARBAGE_READ_ATTEMPTS = 10;
		/// <summary>
		/// Counts read timeouts while downloading the report; the count is not reset after a good
		/// line.
		/// </summary>
		private int MAX_DATA_READ_ATTEMPTS = 3;

		//The default Location names and default cablename
		private string msEnd1 = "Loc1";
		private string msEnd2 = "Loc2";
		private string msCable = "A1";

		#endregion //Fields

		#region Constructors

		public OLTS5Device()
		{
			// Applies the serial settings and clears the connection flags before any read.
			Init();
		}

		#endregion

		#region Properties

		/// <summary>
		/// True if the ID record was read and recognized
		/// </summary>
		public bool IDReadOK
		{
			get
			{
				return mbIDReadOK;
			}
		}

		#endregion //Properties

		#region Specialized Events

		public event TestConnectionHandler TestConnectionCallback;
		public event TestConnectionErrorHandler TestConnectionErrorCallback;
		public event FirstRecordReceivedHandler DataReceivedEvent;
		public event FirstRecordExceptionHandler ReadErrorEvent;

		#region First Record Events

		/// <summary>
		/// Handles the first record read from the device and
		/// reports whether it was a valid ID record.
		/// </summary>
		/// <param name="oData"></param>
		public void OnFirstRecordReceived(object oData)
		{
			// Runs on the worker thread, since ReadFirstRecordProc raises DataReceivedEvent from
			// there.
			string buffer = (string)oData;
			mbIDReadOK = false;
			if (buffer.Length > 0)
			{
				// Accepts the line only if its first comma item matches the model name, e.g.
				// "OLTS5,FILE1," gives "OLTS5".
				if (ParseFirstItem(buffer).CompareTo(JalvinorModelTypes.OLTS5.ToString()) == 0)
				{
					msIDInfo = buffer;
					// Starting the list with the ID line discards lines from any earlier download.
					mlBufferList.Clear();
					mlBufferList.Add(buffer);
					mbIDReadOK = true;
				}
				else
				{
					msIDInfo = string.Empty;
				}
			}
			else
			{
				msIDInfo = string.Empty;
			}

			if (mtReadFirstRecordThread != null)
			{
				// The handler removes itself so a later GetIDInfo does not attach a second copy.
				DataReceivedEvent -= new FirstRecordReceivedHandler(OnFirstRecordReceived);
				mtReadFirstRecordThread = null;
			}

			if (TestConnectionCallback != null)
			{
				// Subscribers learn the outcome only here, because GetIDInfo returns before the
				// worker finishes.
				TestConnectionCallback(mbIDReadOK);
			}
		}

		/// <summary>
		/// Handles an exception raised while reading the first record
		/// </summary>
		/// <param name="except"></param>
		public void OnFirstRecordExceptionReceived(Exception except)
		{
			// Removes itself for the same reason as the data handler; the error is then passed on
			// unchanged.
			ReadErrorEvent -= new FirstRecordExceptionHandler(OnFirstRecordExceptionReceived);
			if (TestConnectionErrorCallback != null)
			{
				TestConnectionErrorCallback(except);
			}
		}

		#endregion //End First Record Events


		#endregion //Specialized Events

		#region Methods

		/// <summary>
		/// Initializes the serial settings of the device
		/// </summary>
		public void Init()
		{
			CurrentDevice = moDevice;
			moDevice.Model = DeviceModel.OLTS5;
			moDevice.Description = "OLTS 5";
			moDevice.DeviceNum = -1;
			moDevice.CommunicationType = DeviceCommunicationType.Serial;
			moDevice.ControlType = DeviceControlType.InstrumentControl;
			moDevice.FirmwareUpgradeable = true;
			moDevice.Version = string.Empty;
			moDevice.SerialNumber = string.Empty;
			// Serial framing is 19200 baud, 8 data bits, no parity, one stop bit, with RTS
			// handshake and DTR raised.
			moDevice.BaudRate = BaudRates.BAUD_19200;
			moDevice.ParityValue = Parity.None;
			moDevice.DataBits = SerialDataBits.DATA_BITS_8;
			moDevice.StopBits = StopBits.One;
			moDevice.ReadTimeout = 5000;
			moDevice.WriteTimeout = 3000;
			moDevice.ControlHandshake = Handshake.RequestToSend;
			moDevice.DtrEnable = true;
			IsConnected = false;
			IsWaiting = false;
			IsUpgraded = false;
			msFileName = string.Empty;
			mbIDReadOK = false;
		}

		#region IConnect Interface

		/// <summary>
		/// This will disconnect from the device and 
		/// if there is a thread running, then this will shut it down.
		/// </summary>
		public override void Disconnect()
		{
			//if the First Record Thread is still running
			//then that means the instrument was not put into talk mode
			//so here, we will abort the first record 
			//read and disconnect

			if (mtReadFirstRecordThread != null)
			{
				// The worker checks this flag only between reads, so it exits after the current
				// ReadString returns or times out.
				mbThreadShouldStop = true;
				mtReadFirstRecordThread = null;
			}
			base.Disconnect();
		}

		/// <summary>
		/// Starts reading the ID record from the device on a separate thread
		/// if it has not been read yet.
		/// </summary>
		/// <returns></returns>
		public override string GetIDInfo()
		{
			// Once an ID line is stored, later calls return it without touching the port.
			if (msIDInfo.Length <= 0)
			{
				try
				{
					mtReadFirstRecordThread = new Thread(new ParameterizedThreadStart(ReadFirstRecordProc));
					mtReadFirstRecordThread.Name = "ReadFirstRecordProc";
					mbThreadShouldStop = false;
					DataReceivedEvent += new FirstRecordReceivedHandler(OnFirstRecordReceived);
					ReadErrorEvent += new FirstRecordExceptionHandler(OnFirstRecordExceptionReceived);
					// The worker gets this instance as its argument and reads through it.
					mtReadFirstRecordThread.Start(this);
				}
				catch (Exception ex)
				{
					OnFirstRecordExceptionReceived(ex);
				}
			}
			// On a first call this is normally still empty, because the worker has only just
			// started.
			return msIDInfo;
		}

		/// <summary>
		/// Reads in the data file from the device and parses it
		/// into a job
		/// </summary>
		public override void DownloadData()
		{
			//Read in the Data file
			if (ReadDataFile() == true)
			{
				//if we have more than one record in the list,
				//then we can be sure that we have the 
				if (mlBufferList.Count > 0)
				{
					moOLTS5Data.ParseData(mlBufferList);
					moCurrentJob = new JobClass();
					//this will create and fill the filename attribute
					ConvertDataToJob(moOLTS5Data, ref moCurrentJob);
					if (moCurrentJob != null && moCurrentJob.ActiveCable != null && moCurrentJob.ActiveCable.Fibers.Count > 0)
					{
						// The job is published only when the active cable holds at least one
						// fiber; otherwise completion is reported with null.
						Data = moCurrentJob;
						OnDownloadComplete(Data);
						return;
					}
					else
					{
						OnDownloadComplete(null);
						return;
					}
				}
			}
			else
			{
				OnDownloadError("Data Read Error...");
			}
		}

		/// <summary>
		/// This will cancel a file transfer
		/// </summary>
		public override void CancelTransfer()
		{
		}


		/// <summary>
		/// Performs a test Connection to see if we can communicate with 
		/// the test device
		/// </summary>
		/// <returns></returns>
		public override bool TestConnection()
		{
			try
			{
				// Returns true whenever the read could be started; whether the device answered
				// arrives later through TestConnectionCallback or TestConnectionErrorCallback.
				GetIDInfo();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override bool SaveData()
		{
			try
			{
				// Data is the single job DownloadData stored, or a dictionary of jobs keyed by an int file ID.
				Dictionary<int, object> jobs = Data is JobClass ? new Dictionary<int, object> { { 0, Data } } : (Dictionary<int, object>)Data;
				foreach (int fileID in jobs.Keys)
				{
					JobClass currentJob = (JobClass)jobs[fileID];
					// Jobs with an empty Filename are skipped.
					if (currentJob.Filename.Length > 0)
					{
						Stream stream = File.Create(currentJob.Filename);
						FbxJobFormatProvider fbxProvider = new FbxJobFormatProvider();
						fbxProvider.Save(currentJob, stream, true);
						stream.Close();
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// After any failure the error is logged and the base class result is returned.
				ExceptionLogger.AddToDefLog(ex);
			}
			return base.SaveData();
		}



		#endregion //IConnect Interface


		/// <summary>
		/// This will parse out the first item from the received buffer
		/// </summary>
		/// <param name="sBuffer"></param>
		/// <returns></returns>
		public string ParseFirstItem(string sBuffer)
		{
			string parseItem = string.Empty;
			char[] delimiterChars = { JalvinorDelimiters.COMMA };
			// An empty input yields a single empty item, so the result is then an empty string.
			string[] items = sBuffer.Split(delimiterChars);
			parseItem = items[0].Trim();
			return parseItem;
		}

		/// <summary>
		/// This should be tunred into a task.  This is the read thread.  
		/// The first record is read.  If this fails, then this thread is killed
		/// (put into a wait state) and the first record event is raised.
		/// </summary>
		/// <param name="connection"></param>
		private void ReadFirstRecordProc(object connection)
		{
			OLTS5Device device = (OLTS5Device)connection;
			string buffer = string.Empty;
			int iAttempt = 0;

			// Timeouts do not advance iAttempt, so with a silent device the loop runs until the
			// stop flag is set.
			while (!mbThreadShouldStop & iAttempt < MAX_GARBAGE_READ_ATTEMPTS)
			{
				try
				{
					buffer = device.ReadString();
					if (buffer.Length > 0)
					{
						//parse the model string
						string parseItem = device.ParseFirstItem(buffer);
						if (parseItem.CompareTo(DeviceModel.OLTS5.ToString()) == 0)
						{
							// Storing the ID here also stops GetIDInfo from starting another
							// reader.
							msIDInfo = parseItem;
							mbThreadShouldStop = true;
							if (DataReceivedEvent != null)
							{
								DataReceivedEvent(buffer);
							}
						}
						else
						{
							iAttempt++;
						}
					}
				}
				catch (TimeoutException)
				{
					//Must have this to not throw exception if there is no next record to send.
				}
				catch (Exception ex)
				{
					// Any error other than a timeout ends the loop and is passed to
					// ReadErrorEvent.
					mbThreadShouldStop = true;
					if (ReadErrorEvent != null)
					{
						ReadErrorEvent(ex);
					}
				}
			}
			if (!mbThreadShouldStop)
			{
				ReadErrorEvent -= new FirstRecordExceptionHandler(OnFirstRecordExceptionReceived);
				if (DataReceivedEvent != null)
				{
					DataReceivedEvent(string.Empty);
				}
			}
		}

		/// <summary>
		/// This will parse the data from the OLTS5 and place it 
		/// into a JobClass
		/// </summary>
		private void ConvertOLTSRecordToJob(OLTS5Data oData, ref JobClass job)
		{
			try
			{
				// With the default names the route key is "Loc1_Loc2"; a route with that key is
				// added if the job lacks one.
				string routeKey = msEnd1 + "_" + msEnd2;

				if (!job.Routes.ContainsKey(routeKey))
				{
					job.Routes.Add(new Route(routeKey));
				}

				Route oRoute = job.Routes[routeKey];

				// When the report also has power-meter records the cable key becomes "A1 OLTS",
				// keeping loss fibers apart from the "A1 OPM" cable; otherwise both converters use
				// "A1".
				string cKey = msCable + (oData.HasOPMRecords ? " OLTS" : "");
				Cable cable = null;
				if (!oRoute.Cables.ContainsCableID(cKey))
				{
					cable = new Cable(cKey);
					oRoute.Cables.Add(cable);
				}
				else if (oRoute.Cables.Count == 0)
				{
					oRoute.Cables.Add(new Cable());
					cable = oRoute.ActiveCable;
				}
				else
				{
					cable = oRoute.ActiveCable;
				}
				foreach (OLTSRecord rec in oData.OLTSRecordsList)
				{
					// Fibers numbered zero or less are skipped along with any second fiber in the
					// same record.
					if (rec.FiberNumber1 > 0)
					{
						Fiber fiber = new Fiber(rec.FiberNumber1);
						fiber.Measurements.Clear();

						// A reading equal to PositiveInfinity adds no measurement; a loss of 2.25
						// is stored as a power of -2.25 with a reference of 0.
						if (rec.Loss1RM1 != double.PositiveInfinity)
						{
							PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength1, -rec.Loss1RM1, 0);
							pwr.UnknownReference = true;
							pwr.Direction = TestDirections.AToZ;
							pwr.TimeStamp = rec.TimeStamp;
							fiber.Measurements.Add(pwr);
						}
						if (rec.Loss1MR1 != double.PositiveInfinity)
						{
							PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength1, -rec.Loss1MR1, 0);
							pwr.UnknownReference = true;
							pwr.Direction = TestDirections.ZToA;
							pwr.TimeStamp = rec.TimeStamp;
							fiber.Measurements.Add(pwr);
						}
						if (rec.Loss1RM2 != double.PositiveInfinity)
						{
							PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength2, -rec.Loss1RM2, 0);
							pwr.UnknownReference = true;
							pwr.Direction = TestDirections.AToZ;
							pwr.TimeStamp = rec.TimeStamp;
							fiber.Measurements.Add(pwr);
						}
						if (rec.Loss1MR2 != double.PositiveInfinity)
						{
							PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength2, -rec.Loss1MR2, 0);
							pwr.UnknownReference = true;
							pwr.Direction = TestDirections.ZToA;
							pwr.TimeStamp = rec.TimeStamp;
							fiber.Measurements.Add(pwr);
						}

						// A fiber with no readings is left out of the cable.
						if (fiber.Measurements.Count > 0)
							cable.Fibers.Add(fiber);

						if (rec.FiberNumber2 > 0)
						{
							fiber = new Fiber(rec.FiberNumber2);
							fiber.Measurements.Clear();

							// For the second fiber the MR readings are tagged AB and the RM
							// readings BA, the opposite pairing to the first fiber.
							if (rec.Loss2MR1 != double.PositiveInfinity)
							{
								PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength1, -rec.Loss2MR1, 0);
								pwr.UnknownReference = true;
								pwr.Direction = TestDirections.AToZ;
								pwr.TimeStamp = rec.TimeStamp;
								fiber.Measurements.Add(pwr);
							}
							if (rec.Loss2RM1 != double.PositiveInfinity)
							{
								PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength1, -rec.Loss2RM1, 0);
								pwr.UnknownReference = true;
								pwr.Direction = TestDirections.ZToA;
								pwr.TimeStamp = rec.TimeStamp;
								fiber.Measurements.Add(pwr);
							}
							if (rec.Loss2MR2 != double.PositiveInfinity)
							{
								PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength2, -rec.Loss2MR2, 0);
								pwr.UnknownReference = true;
								pwr.Direction = TestDirections.AToZ;
								pwr.TimeStamp = rec.TimeStamp;
								fiber.Measurements.Add(pwr);
							}
							if (rec.Loss2RM2 != double.PositiveInfinity)
							{
								PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength2, -rec.Loss2RM2, 0);
								pwr.UnknownReference = true;
								pwr.Direction = TestDirections.ZToA;
								pwr.TimeStamp = rec.TimeStamp;
								fiber.Measurements.Add(pwr);
							}

							if (fiber.Measurements.Count > 0)
								cable.Fibers.Add(fiber);
						}
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// This will parse the data from the OLTS5 and place it 
		/// into a JobClass.
		/// </summary>
		private void ConvertOPMRecordToJob(OLTS5Data oData, ref JobClass job)
		{
			// PositiveInfinity serves as the no-reading value throughout.
			double loss = double.PositiveInfinity;
			try
			{
				string routeKey = msEnd1 + "_" + msEnd2;

				if (!job.Routes.ContainsKey(routeKey))
				{
					job.Routes.Add(new Route(routeKey));
				}

				Route oRoute = job.Routes[routeKey];

				string cKey = msCable + (oData.HasOPMRecords ? " OPM" : "");
				Cable cable = null;
				if (!oRoute.Cables.ContainsCableID(cKey))
				{
					cable = new Cable(cKey);
					oRoute.Cables.Add(cable);
				}
				else if (oRoute.Cables.Count == 0)
				{
					oRoute.Cables.Add(new Cable());
					cable = oRoute.ActiveCable;
				}
				else
				{
					cable = oRoute.ActiveCable;
				}

				int fiberNumber;
				foreach (OPMRecord rec in oData.OPMRecordsList)
				{
					fiberNumber = rec.FiberNumber1;
					if (fiberNumber > 0)
					{
						loss = double.PositiveInfinity;
						// Loss is computed only when both readings are present: Ref1 -3.00 and
						// Loss1 -10.00 give 7.00.
						if (rec.Loss1 != double.PositiveInfinity && rec.Ref1 != double.PositiveInfinity)
						{
							loss = rec.Ref1 - rec.Loss1;
						}
						Fiber fiber = new Fiber(fiberNumber);
						fiber.Measurements.Clear();

						if (loss != double.PositiveInfinity)
						{
							// Unlike the loss records, these measurements carry the real reference
							// value and only the AB direction.
							PowerMeasurement pwr = new PowerMeasurement(rec.Wavelength1, loss, rec.Ref1);
							pwr.Direction = TestDirections.AToZ;
							pwr.TimeStamp = rec.TimeStamp;
							fiber.Measurements.Add(pwr);
						}

						if (fiber.Measurements.Count > 0)
							cable.Fibers.Add(fiber);
					}
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// This will create the object:
		/// JobClass
		///		Model
		///		Route
		///			Cable
		///				Fiber
		///					Measurement
		///					Measurement
		///					Measurement
		///				Fiber
		///					Measurement
		///					Measurement
		///					Measurement
		///			Cable
		///				Fiber
		///					Measurement
		///					Measurement
		///					Measurement
		///				Fiber
		///					Measurement
		///					Measurement
		///					Measurement
		/// </summary>
		/// <param name="dataIn"></param>
		/// <param name="job"></param>
		private void ConvertDataToJob(OLTS5Data dataIn, ref JobClass job)
		{
			string ModelID = string.Empty;

			//IDR: OLTS5, FILE1, <Date>
			//millivolt readings/uW + Time stamp (5 values ea)

			//Add the Model Definition
			CModelInfo oModelInfo = new CModelInfo(dataIn.Model, ModelID, new DateTime?(DateTime.MinValue));
			// The modified time is set to now, while the model's own date is DateTime.MinValue.
			oModelInfo.ModelType = JalvinorModelTypes.OLTS5;
			oModelInfo.ModifiedTime = DateTime.Now;

			// The model is added before the routes, so converted fibers always sit under a job
			// that names its source model.
			job.Models.Add(oModelInfo);
			//Add a single default route, CurrentRoute = 0
			job.Routes.Add(new Route(msEnd1, msEnd2));

			//Set the filename attribute
			job.Filename = dataIn.OLTS5IDRecord.File;

			//convert the OLTSRecords
			ConvertOLTSRecordToJob(dataIn, ref job);
			//convert the OPMRecords
			ConvertOPMRecordToJob(dataIn, ref job);
		}

		/// <summary>
		/// This will read the entire data file, storing each line into a record
		/// within the mlBufferList.  If we can no longer read from the device, then 
		/// we have an error with communications and need to alert the user.
		/// </summary>
		/// <returns>bool</returns>
		private bool ReadDataFile()
		{
			int iAttempt = 0;
			bool bIsGoodData = false;
			bool bIsFinished = false;

			try
			{
				if (mlBufferList.Count > 1)
					mlBufferList.RemoveRange(1, mlBufferList.Count - 1);
				// Reading ends at the END REPORT line or after three timeouts in total.
				while (!bIsFinished && iAttempt < MAX_DATA_READ_ATTEMPTS)
				{
					try
					{
						string readVal = ReadString();
						if (readVal.Length > 0)
						{
							// Any non-empty line counts as good data, including lines that are not
							// part of the report.
							bIsGoodData = true;
							if (ParseFirstItem(readVal).CompareTo(JalvinorModelTypes.OLTS5.ToString()) == 0)
								mlBufferList.Clear();
							mlBufferList.Add(readVal);

							if (ParseFirstItem(readVal).Contains(OLTSENDREPORT))
							{
								bIsFinished = true;
							}
						}
					}
					catch (TimeoutException)
					{
						// If the loop ends on the third timeout the method returns false, even
						// when lines were read before.
						bIsGoodData = false;
						iAttempt++;
					}
				}
				return bIsGoodData;
			}
			catch (Exception ex)
			{
				bIsGoodData = false;
				// Errors other than timeouts are wrapped with this method's name and rethrown to
				// DownloadData's caller.
				throw new Exception("OLTS5Device.ReadDataFile: Exception thrown", ex);
			}
		}

		/// <summary>
		/// This will return a string list which can be used
		/// to write to the OLTS5 to be able to test the remainder
		/// of the device
		/// </summary>
		/// <returns></returns>
		public List<string> CreateTestFile()
		{
			// The lines follow the report layout: an ID line, loss records, a blank line and END
			// OLTS, then power-meter records, a blank line and END REPORT.
			string oneString = string.Empty;
			List<string> strList = new List<string>();

			//create IDR
			oneString = "OLTS5,FILE1,";
			//add it to the list
			strList.Add(oneString);

			//create some OLTSRecords
			//1,1550,2.25,,,,,,,,,,13,MAY,09,15,16

			oneString = "1,1550,2.25,,,,,,,,,,13,MAY,09,15,16";
			strList.Add(oneString);
			oneString = "3,1550,4.18,,,,,,,,,,13,MAY,09,15,17";
			strList.Add(oneString);

			//add a blank record
			oneString = string.Empty;
			strList.Add(oneString);

			//add the End OLTS String
			oneString = OLTSENDOLTS;
			strList.Add(oneString);

			//create some OPMRecords
			//1,1310, 28.79,-3.46,,,,,20,JUL,09,23,20

			oneString = "1,1310, 28.79,-3.46,,,,,20,JUL,09,23,20";
			strList.Add(oneString);
			oneString = "2,1310, 28.96,-3.46,,,,,20,JUL,09,23,20";
			strList.Add(oneString);

			//add a blank record
			oneString = string.Empty;
			strList.Add(oneString);

			//add the End Report String
			oneString = OLTSENDREPORT;
			strList.Add(oneString);

			return strList;
		}

		/// <summary>
		/// Write the data file to the disk
		/// </summary>
		private void DebugDataFile()
		{
			if (mlBufferList.Count > 0)
			{
				// The file is created in the working folder if missing, and appended to otherwise.
				FileInfo oInfo = new FileInfo("OLTS5DataFile.txt");
				StreamWriter oWriter = null;
				if (!oInfo.Exists)
				{
					oWriter = oInfo.CreateText();
				}
				else
				{
					oWriter = oInfo.AppendText();
				}
				if (oWriter != null)
				{
					foreach (string readBuffer in mlBufferList)
					{
						// Lines are written without separators, and blank lines are left out.
						if (readBuffer.Trim().Length > 0)
						{
							oWriter.Write(readBuffer);
						}
					}
					oWriter.Close();
				}
			}
		}

		#endregion
	}
}
