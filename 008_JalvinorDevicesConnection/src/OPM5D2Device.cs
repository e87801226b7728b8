/*
 * Talks to an OPM-5D power meter over a serial link using short text commands. GetIDInfo stores
 * the identity reply and calibration date in fields. DownloadData asks for the stored report,
 * checks each segment against a CRC and retries on failure, then hands the text to
 * ConvertDataToJob. ConvertDataToJob turns the text into a JobClass of cables, fibers and power
 * measurements. SaveData then writes each job through the FBX provider. GetIDInfo should run
 * first, because the job's model entry and calibration date come from the fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using Jalvinor.CF;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Devices.Connection
{
	public class OPM5D2Device : USBConnection
	{
		#region Constructors

		/// <summary>
		/// Sets the port to 115200 baud, 8 data bits, no parity, one stop bit, with RTS handshake,
		/// DTR on and 300 ms read and write timeouts. It then builds the ACK and NAK terminator
		/// strings.
		/// </summary>
		public OPM5D2Device()
		{
			// setup default values for this device connection
			SupportedDevice sd = new SupportedDevice();

			sd.Model = DeviceModel.OPM5D2;
			sd.Description = "OPM-5D";
			sd.DeviceNum = -1;
			sd.CommunicationType = DeviceCommunicationType.USB;
			sd.ControlType = DeviceControlType.Both;
			sd.FirmwareUpgradeable = true;
			sd.Version = string.Empty;
			sd.SerialNumber = string.Empty;
			sd.BaudRate = BaudRates.BAUD_115200;
			sd.ParityValue = Parity.None;
			sd.DataBits = SerialDataBits.DATA_BITS_8;
			sd.StopBits = StopBits.One;
			sd.ReadTimeout = 300;
			sd.WriteTimeout = 300;
			sd.ControlHandshake = Handshake.RequestToSend;
			sd.DtrEnable = true;

			CurrentDevice = sd;

			IsConnected = false;
			IsWaiting = false;
			IsUpgraded = false;

			ASCIIEncoding encoding = new ASCIIEncoding();
			char[] charAck = encoding.GetChars(new byte[] { SCPI_ACK });
			char[] charNak = encoding.GetChars(new byte[] { SCPI_NAK });
			char[] endChars = encoding.GetChars(new byte[] { 13, 10 });
			StringBuilder sb = new StringBuilder();
			sb.Append(charAck);
			msAck = sb.ToString();
			// sb still holds only the ACK character, so msAck keeps the single character while
			// endAck becomes ACK followed by CR LF.
			sb.Append(endChars);
			string endAck = sb.ToString();
			sb = new StringBuilder();
			sb.Append(charNak);
			msNak = sb.ToString();
			sb = new StringBuilder();
			sb.Append(charNak);
			msNak = sb.ToString();
			// msNak was taken before CR LF was appended, so endNak is NAK plus CR LF; msEndAckNak
			// lets a read stop on either reply ending.
			sb.Append(endChars);
			string endNak = sb.ToString();
			msEndAckNak = new string[] { endAck, endNak };
		}

		#endregion Constructors

		#region Base Class Overrides

		#region Public Methods

		public override string GetIDInfo()
		{
			// Clearing first keeps leftover bytes from being read as the identity reply.
			ClearInBuffer();

			// get model info from device
			WriteChars(SCPI_GET_ID);
			msInfo = ReadDeviceUntil(msEndAckNak, miCommandTimeout);

			WriteChars(SCPI_GET_CALDATE);
			msCalDate = ReadDeviceUntil(msEndAckNak, miCommandTimeout);
			// Strips the "Cal Date:" prefix, trims, and cuts at the first CR LF. If the prefix is
			// missing, the raw reply is kept as it is.
			if (msCalDate.StartsWith("Cal Date:"))
			{
				msCalDate = msCalDate.Substring("Cal Date:".Length).Trim();
				int i = msCalDate.IndexOf("\r\n");
				if (i > 0)
					msCalDate = msCalDate.Substring(0, i).Trim();
			}

			BaseConnection.DataDownloadLog("GetIDInfo returned: " + msInfo);
			return msInfo;
		}

		public override void DownloadData()
		{
			// GetDataFile returns an empty string on failure. On success ConvertDataToJob replaces
			// Data with a JobClass, which the cast below depends on.
			Data = GetDataFile();

			if (Data.ToString().Length > 0)
			{
				// convert data into a job
				ConvertDataToJob();

				// no data
				if (((JobClass)Data).ActiveCable.Fibers.Count == 0)
					Data = null;

				OnDownloadComplete(Data);
			}
			else
			{
				Data = null;
				OnDownloadComplete(null);
			}
		}

		/// <summary>
		/// Data may be one JobClass or a Dictionary&lt;int, object&gt; of jobs, each saved by
		/// SaveJob. Any other type saves nothing but still returns true. An exception is logged and
		/// the result of base.SaveData is returned instead.
		/// </summary>
		public override bool SaveData()
		{
			bool result = false;
			try
			{
				if (this.Data is JobClass)
					SaveJob((JobClass)this.Data);
				else if (this.Data is Dictionary<int, object>)
				{
					foreach (int key in ((Dictionary<int, object>)this.Data).Keys)
						SaveJob((JobClass)((Dictionary<int, object>)this.Data)[key]);
				}

				result = true;
			}
			catch (Exception ex)
			{
				ExceptionLogger.AddToDefLog(ex);
				return base.SaveData();
			}

			return result;
		}

		private void SaveJob(JobClass job)
		{
			FbxJobFormatProvider provider = new FbxJobFormatProvider();

			// The calibration date is applied only when it is non-empty and does not start with
			// "655". DateTime.Parse uses the current culture, and a parse failure is swallowed,
			// leaving the models' dates as they were.
			if (msCalDate.Length > 0 && !msCalDate.StartsWith("655"))
			{
				try
				{
					for (int i = 0; i < job.Models.Count; i++)
					{
						job.Models[i].CalDate = DateTime.Parse(msCalDate);
					}
				}
				catch { }
			}

			Stream saveStream = File.Create(job.Filename);
			provider.Save(job, saveStream, true);
			saveStream.Close();
		}

		/// <summary>
		/// Cancel streaming meter reading and return to 
		/// acknowledge mode.
		/// </summary>
		public override void CancelTransfer()
		{
			// Write failures are ignored, so cancelling never throws to the caller.
			try
			{
				this.WriteChars(SCPI_CANCEL);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds the report text from the device's line stream: "file" lines, "fiber" header lines
		/// and numeric data lines are kept, while "CRC" lines are only checked. Any unexpected
		/// exception clears the text and raises OnDownloadError, so the caller gets an empty
		/// string.
		/// </summary>
		private string GetDataFile()
		{
			int retries = 0;
			int i = 0;
			string sLine = string.Empty;
			int iFile = 0;
			float f = 0;
			float tot = 0;
			StringBuilder sdata = new StringBuilder();
			StringBuilder sbSegment = new StringBuilder();

			try
			{
				OnDeviceProgress(i, Jalvinor.Devices.Connection.Properties.Resources.Progress_Retrieving + "\r\n");
				i += 10;
				ClearInBuffer();
				WriteChars(SCPI_GET_REPORT);
				float wavecount=0;
				float wavecurrent=-1;
				
				// ++retries before the test allows at most four passes. If every pass fails,
				// whatever sdata holds at that point is returned.
				while (++retries < 5)
				{
					try
					{
						// Reads until a line starting with "done" in any case. Each read uses
						// miCommandTimeout, and a TimeoutException ends this pass.
						while (!(sLine = ReadDeviceLine(miCommandTimeout)).ToLower().StartsWith("done"))
						{
							DataDownloadLog("ReadLine=" + sLine);
							String[] parts = sLine.Split(",".ToCharArray());
							if (sLine.ToLower().StartsWith("file"))
							{
								// A file line carries the file number in field 1 and, in field 3,
								// the total used for the progress percentage. It also restarts the
								// CRC segment and the counters used for progress.
								iFile = Convert.ToInt32(parts[1].Trim());
								tot = Convert.ToSingle(parts[3].Trim(), CultureInfo.InvariantCulture);
								sdata.AppendLine(sLine);
								wavecount=0;
								wavecurrent=-1;
								sbSegment = new StringBuilder();
							}
							else if (sLine.ToLower().StartsWith("fiber"))
							{
								sdata.AppendLine(sLine);
							}
							else if (sLine.ToUpper().StartsWith("CRC"))
							{
								// The CRC-16, seeded with 0xFFFF, covers every line appended since
								// the last file line, including that file line, but not this CRC
								// line. The value is compared against field 1 read as hex.
								ushort crc = ByteArrayUtil.CRCUpdate(0xFFFF, sbSegment.ToString());
								if(crc != Convert.ToUInt16(parts[1],16))
									throw new CRCException("Bad CRC");
							}
							else if (Char.IsDigit(parts[0][0]))
							{
								f = Convert.ToSingle(parts[0].Trim(), CultureInfo.InvariantCulture);
								sdata.AppendLine(sLine);
								// Progress is reported each time the first column changes. For
								// example, with tot = 4 and the second new value, it shows 2 * 100
								// / 4 = "50".
								if (f != wavecurrent)
								{
									wavecount++;
									OnDeviceProgress(10, string.Format(Jalvinor.Devices.Connection.Properties.Resources.Progress_FileReceived2, iFile, wavecount, tot, (wavecount * 100 / tot).ToString("0")) + "\r\n");
								}
								wavecurrent=f;
							}
							
							// This CRC line is also appended here, so any later CRC in the same
							// file covers it too.
							sbSegment.Append(sLine).Append("\r\n");
							Thread.Sleep(100);
						}
						OnDeviceProgress(100, Jalvinor.Devices.Connection.Properties.Resources.Progress_Data_Retrieved + "\r\n");
						break;
					}
					catch (CRCException crcex)
					{
						DataDownloadLog("CRCException: " + crcex.Message);
						ExceptionLogger.AddToDefLog(crcex);
						OnDeviceProgress(0, crcex.Message + "\r\n");
						try
						{
							// Drains the rest of the failed report, matching "Done"
							// case-sensitively. It then discards collected text, cancels, clears
							// the input and requests the report again.
							while (!sLine.StartsWith("Done"))
							{
								sLine = ReadDeviceLine(miCommandTimeout);
							}
						}
						catch { }
						sdata = new StringBuilder();
						WriteChars(SCPI_CANCEL);
						Thread.Sleep(1000);
						ClearInBuffer();
						Thread.Sleep(500);
						WriteChars(SCPI_GET_REPORT);
						Thread.Sleep(500);
					}
					catch (TimeoutException)
					{
						// A timeout keeps the lines already collected; the next pass resumes
						// reading without re-sending the request.
						DataDownloadLog("TimeoutException");
						ClearInBuffer();
						Thread.Sleep(100);
					}
				}
			}
			catch (Exception x)
			{
				sdata = new StringBuilder();
				OnDownloadError(Jalvinor.Devices.Connection.Properties.Resources.Progress_Error + "\r\n" + x.Message);
			}

			return sdata.ToString();
		}

		#endregion public methods

		#region Private Methods
		/// <summary>
		/// msInfo is split on commas and used only when it has exactly three fields: model, version
		/// and a field holding the serial number. For example, "abXYZ\r\n" in field 2 gives "XYZ".
		/// Without a CR, CR and LF are removed and the first two and last characters dropped, so
		/// "abXYZ!" also gives "XYZ".
		/// </summary>
		private void ConvertDataToJob()
		{
			JobClass job = new JobClass();

			// convert device info to model
			string info = msInfo;
			string[] parts = info.Split(",".ToCharArray());

			if (parts.Length == 3)
			{
				job.Models.Clear();
				int i = parts[2].IndexOf("\r");

				string sn = string.Empty;
				if (i > 0)
				{
					sn = parts[2].Substring(2, i - 2).Trim();
				}
				else
				{
					sn = parts[2].Replace("\r", "");
					sn = sn.Replace("\n", "").Trim();
					sn = sn.Substring(2, sn.Length - 3).Trim();
				}

				CModelInfo model = new CModelInfo(parts[0], sn, DateTime.MinValue);
				model.ModelType = JalvinorModelTypes.OPM5;
				// A version field such as "ver 1.2" becomes "1.2" and is registered as both the
				// display and the data-format version.
				String version = parts[1].ToUpper().Replace("VER ", "").Trim();
				VersionInfo displayVer = new VersionInfo(version, VersionTypes.DISPLAY);
				displayVer.InstrumentType = parts[0];
				VersionInfo dataFormatVer = new VersionInfo(version, VersionTypes.DATA_FORMAT);
				dataFormatVer.InstrumentType = parts[0];
				model.Versions.Add(displayVer.Key, displayVer);
				model.Versions.Add(dataFormatVer.Key, dataFormatVer);
				model.ModifiedTime = DateTime.Now;
				job.Models.Add(model);
			}

			StringReader sr = new StringReader(this.Data.ToString());
			string sLine = string.Empty;
			int index = 0;

			job.Routes.Add(new Route("Loc1", "Loc2"));
			Cable cable = null;
			Dictionary<string, int> columns = new Dictionary<string, int>();
			while ((sLine = sr.ReadLine()) != null)
			{
				parts = sLine.Split(",".ToCharArray());
				if (parts[0].ToLower().StartsWith("file"))
				{
					index = Convert.ToInt32(parts[1]);
					// One route holds all cables. Each file line adds a cable named from its
					// number, so file 3 becomes "File03".
					job.Routes[0].Cables.Add(new Cable("File" + index.ToString("00")));
					cable = job.Routes[0].Cables["File" + index.ToString("00")];
				}
				else if (parts[0].ToLower().StartsWith("fiber"))
				{
					// The header maps each lowercased column name to its index, so data lines are
					// read by name whatever the column order. A repeated header name makes
					// Dictionary.Add throw.
					columns.Clear();

					for (int i = 0; i < parts.Length; i++)
					{
						columns.Add(parts[i].ToLower(), i);
					}

				}
				else if (Char.IsDigit(parts[0][0]))
				{
					// When a column is empty or missing, its default stays in place: fiber 0,
					// wavelength 0, INVALID_READING or mode -1.
					int fiber = 0;
					int wavelength = 0;
					double power = MeasurementBase.INVALID_READING;
					double reference = MeasurementBase.INVALID_READING;
					int tmp = 0;
					ModulationType modType = (ModulationType)(-1);

					foreach (string colname in columns.Keys)
					{
						if (parts[columns[colname]].Length > 0)
						{
							switch (colname)
							{
								case "fiber number":
									fiber = Convert.ToInt32(parts[columns[colname]]);
									break;
								case "wavelength":
									wavelength = Convert.ToInt32(parts[columns[colname]]);
									break;
								case "power":
									power = Convert.ToDouble(parts[columns[colname]], CultureInfo.InvariantCulture);
									break;
								case "reference":
									reference = Convert.ToDouble(parts[columns[colname]], CultureInfo.InvariantCulture);
									break;
								case "mode":
									tmp = Convert.ToInt32(parts[columns[colname]]);
									modType = (ModulationType)tmp;
									// An enum value whose name prints as its number is not a
									// defined member and is reset to -1. For example, tmp = 99
									// gives "99" == "99".
									if ((modType).ToString() == tmp.ToString())
									{
										modType = (ModulationType) (-1);
									}
									break;
								case "units":
									Convert.ToInt32(parts[columns[colname]]);
									break;
								case "loss":
									Convert.ToSingle(parts[columns[colname]], CultureInfo.InvariantCulture);
									break;
							}
						}
					}

					if (!cable.Fibers.ContainsFiberNumber(fiber))
					{
						cable.Fibers.Add(new Fiber(fiber));
					}

					PowerMeasurement meas = new PowerMeasurement(wavelength, power, reference);

					meas.Mode = modType;
					cable.Fibers.GetFiber(fiber).Measurements.Add(meas);
				}
			}
			Data = job;
		}

		#endregion private methods

		#endregion Base Class Overrides

		#region Implementation - Constants

		/// <summary>
		/// Reply-ending bytes that the constructor turns into the msEndAckNak terminators.
		/// </summary>
		protected const Byte SCPI_ACK = 0x06;
		protected const Byte SCPI_NAK = 0x15;

		/// <summary>
		/// Command prefixes; the OPM command set (see OPM5DDevice) uses :INP for queries and settings alike.
		/// </summary>
		protected const String SCPI_OUTPUT = ":INP";
		protected const String SCPI_INPUT = ":INP";

		#region Info

		protected const String SCPI_GET_HELP = "HELP";
		protected const String SCPI_GET_ID = "*IDN?";
		protected const String SCPI_GET_SN = SCPI_OUTPUT + ":SER?";
		protected const String SCPI_GET_OPM = SCPI_OUTPUT + ":OPM?";
		protected const String SCPI_GET_DET = SCPI_OUTPUT + ":DET?";
		protected const String SCPI_GET_WAVECOUNT = SCPI_OUTPUT + ":WAVECOUNT?";
		protected const String SCPI_SET_NEXTWAVE = SCPI_INPUT + ":NEXTWAVE";
		protected const String SCPI_GET_WAVE = SCPI_OUTPUT + ":WAVE?";
		protected const String SCPI_SET_WAVE = SCPI_INPUT + ":WAVE ";
		protected const String SCPI_GET_CALDATE = SCPI_OUTPUT + ":CALDATE?";

		protected const String SCPI_GET_LOWLIMIT = SCPI_OUTPUT + ":LOWLIMIT?";
		protected const String SCPI_GET_HIGHLIMIT = SCPI_OUTPUT + ":HIGHLIMIT?";
		protected const String SCPI_GET_OPCOMM = SCPI_OUTPUT + ":OPCOMM?";
		protected const String SCPI_GET_POWER = SCPI_OUTPUT + ":POWER?";
		protected const String SCPI_SET_BACKLIGHT = SCPI_INPUT + ":BL ";
		protected const String SCPI_MEASURE = SCPI_OUTPUT + ":MEAS?";
		protected const String SCPI_SET_LIVEDATA = SCPI_INPUT + ":LIVEDATA ";

		protected const String SCPI_GET_ALLINFO = SCPI_OUTPUT + ":ALLINFO?";
		protected const String SCPI_GET_REPORT = SCPI_OUTPUT + ":REPORT?";

		protected const String SCPI_SOFTRESET = SCPI_INPUT + ":SOFTRESET";
		protected const String SCPI_RST = "*RST";

		protected const String SCPI_SET_PASSWORD = SCPI_INPUT + ":PASSWORD";
		protected const String SCPI_PASSWORD = "PASSWORD_PLACEHOLDER";

		protected const String SCPI_SETSN = SCPI_INPUT + ":SER ";
		protected const String SCPI_SETOPMTYPE = SCPI_INPUT + ":OPM ";
		protected const String SCPI_SETDET = SCPI_INPUT + ":DET ";
		protected const String SCPI_INSERTWAVE = SCPI_INPUT + ":ADDWAVE ";
		protected const String SCPI_DELWAVE = SCPI_INPUT + ":DELWAV";
		protected const String SCPI_DELALLWAVES = SCPI_INPUT + ":DELALL";

		protected const String SCPI_SET_OFFSETS = SCPI_INPUT + ":OFFS";
		protected const String SCPI_GET_OFFSETS = SCPI_OUTPUT + ":OFFS?";

		protected const String SCPI_SET_CAL = SCPI_INPUT + ":CAL ";
		protected const String SCPI_GET_CAL = SCPI_OUTPUT + ":CAL?";

		protected const String SCPI_GET_DEFCAL = SCPI_INPUT + ":DEFCAL ";
		protected const String SCPI_SET_CALDATE = SCPI_INPUT + ":CALDATE ";
		protected const String SCPI_SET_LOWLIMIT = SCPI_INPUT + ":LOWLIMIT ";
		protected const String SCPI_SET_HIGHLIMIT = SCPI_INPUT + ":HIGHLIMIT ";
		protected const String SCPI_SET_OPCOMM = SCPI_INPUT + ":OPCOMM ";

		protected const String SCPI_SET_GAIN = SCPI_INPUT + ":GAIN ";
		protected const String SCPI_GET_GAIN = SCPI_OUTPUT + ":GAIN?";
		protected const String SCPI_SET_AUTOGAIN = SCPI_INPUT + ":AUTOGAIN ";

		protected const String SCPI_GET_RAW = SCPI_OUTPUT + ":READ?";
		protected const String SCPI_SET_DEBUG = SCPI_INPUT + ":DEBUG";
		protected const String SCPI_GET_DEBUG = SCPI_OUTPUT + ":DEBUG?";
		protected const String SCPI_FACTORY_RESET = SCPI_INPUT + ":FACTORYRESET";

		#endregion Info

		/// <summary>
		/// Single character sent by CancelTransfer and before each CRC retry.
		/// </summary>
		protected const String SCPI_CANCEL = "x";
		protected const String SCPI_RESET_ACK = "y";

		#endregion Implementation - Constants

		#region Implementation - Data

		string[] msEndAckNak;
		string msAck;
		string msNak;
		/// <summary>
		/// Timeout passed to every ReadDeviceUntil and ReadDeviceLine call in this class.
		/// </summary>
		int miCommandTimeout = 2000;
		/// <summary>
		/// Raw identity reply from GetIDInfo, parsed by ConvertDataToJob.
		/// </summary>
		string msInfo = string.Empty;
		string msCalDate = string.Empty;
		#endregion Implementation - Data
	}
	/// <summary>
	/// Thrown by GetDataFile on a checksum mismatch and caught there to start the next retry.
	/// </summary>
	public class CRCException : Exception
	{
		public CRCException(string sMessage) : base(sMessage)
		{}
	}

}
