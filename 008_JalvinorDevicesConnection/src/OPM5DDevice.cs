/*
 * Drives an OPM-5D power meter over a USB connection with SCPI text commands, reading each reply
 * until an ACK or NAK byte followed by CR LF. GetIDInfo sends *IDN? and keeps the reply in msInfo.
 * DownloadData then fetches the stored report with :INP:REPORT?, retrying until an acknowledged
 * reply arrives, parses it with the Fbx provider and replaces the job's model list with one built
 * from msInfo. GetIDInfo must therefore run before DownloadData, or the job keeps the models it
 * was loaded with. SaveData writes the job, or each job in a dictionary, back out in Fbx format.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;
using System.Text;
using System.IO;

namespace Jalvinor.Devices.Connection {
	/// <summary>
	/// A remote control instruction set for an OPM-5D instrument.
	/// </summary>
	public class OPM5DDevice: USBConnection {
		/// <summary>
		/// Control bytes that mark the end of a reply; the constructor turns them into the
		/// terminator strings the reads wait for.
		/// </summary>
		protected const byte SCPI_ACK=0x06;
		protected const byte SCPI_NAK=0x15;

		protected const string SCPI_OFFSET = ":INP:OFFS";
		protected const string SCPI_CAL=":INP:CAL";
		protected const string SCPI_MEASURE = ":INP:MEAS?";
		protected const string SCPI_NEXTWAVE = ":INP:WAV S";
		protected const string SCPI_SETWAVE = ":INP:WAV ";
		protected const string SCPI_INSERTWAVE = ":INP:WAV ";
		protected const string SCPI_GETWAVE = ":INP:WAV?";
		protected const string SCPI_CLRLCD = ":INP:LCD C";
		protected const string SCPI_SETLCD = ":INP:LCD S";
		protected const string SCPI_SETOPMTYPE =":INP:OPM ";
		protected const string SCPI_SETDET = ":INP:DET ";
		protected const string SCPI_LIMITS_OFF = ":INP:LIMITS 0";
		protected const string SCPI_LIMITS_ON = ":INP:LIMITS 1";
		protected const string SCPI_GETRAW=":INP:READ?";
		protected const string SCPI_INCGAIN=":INP:GAIN";
		protected const string SCPI_ID = "*IDN?";
		protected const string SCPI_SETSN=":INP:SER ";
		protected const string SCPI_GETSN=":INP:SER?";
		protected const string SCPI_SETREF = ":INP:REF ";
		protected const string SCPI_GETREF = ":INP:REF?";
		protected const string SCPI_GETBATT = ":INP:BATVOLT?";
		protected const string SCPI_SETUNITS_DBM = ":INP:MODE 1";
		protected const string SCPI_SETUNITS_DB = ":INP:MODE 2";
		protected const string SCPI_SETUNITS_UW = ":INP:MODE 3";
		protected const string SCPI_SAVE = ":INP:STORE";
		protected const string SCPI_GETDATA = ":INP:TESTDATA?";
		protected const string SCPI_GETREPORT=":INP:REPORT?";
		protected const string SCPI_LIVEDATA=":INP:LIVEDATA";

		protected const string SCPI_ERR_2_5_VREF="E01";
		protected const string SCPI_ERR_100MVREF="E02";
		protected const string SCPI_ERR_1_5VREF="E03";
		protected const string SCPI_ERR_60MVREF="E04";
		protected const string SCPI_ERR_EE_AAAA="E05";
		protected const string SCPI_ERR_EE_A5A5="E06";
		protected const string SCPI_ERR_EE_IO="EE08";
		protected const string SCPI_ERR_EE_SIZE="EE10";
		protected const string SCPI_ERR_INPUT_LO="E20";
		protected const string SCPI_ERR_INPUT_HI="E21";
		protected const string SCPI_ERR_OFFSET="E22";

		/// <summary>
		/// ACK plus CR LF and NAK plus CR LF, the two endings ReadDeviceUntil waits for.
		/// </summary>
		private string[] msEndAckNak;
		/// <summary>
		/// Bare ACK character, searched for to cut the payload out of a reply.
		/// </summary>
		private string msAck;
		private string msNak;

		/// <summary>
		/// Milliseconds each command's reply may take.
		/// </summary>
		private int miCommandTimeout=2000;

		/// <summary>
		/// Raw *IDN? reply kept for ConvertDataToJob; it stays empty until GetIDInfo runs.
		/// </summary>
		private string msInfo=string.Empty;

		/// <summary>
		/// Constructs the default instruction set for an OPM-5D using the given device.
		/// </summary>
		public OPM5DDevice() {
			SupportedDevice currDev=new SupportedDevice();
			currDev.Model=DeviceModel.OPM5D;
			currDev.Description="OPM 5D";
			currDev.DeviceNum=-1;
			currDev.CommunicationType=DeviceCommunicationType.USB;
			currDev.ControlType=DeviceControlType.Both;
			currDev.FirmwareUpgradeable=true;
			currDev.Version=string.Empty;
			currDev.SerialNumber=string.Empty;
			currDev.BaudRate=BaudRates.BAUD_115200 ;
			currDev.ParityValue=System.IO.Ports.Parity.None;
			currDev.DataBits=SerialDataBits.DATA_BITS_8;
			currDev.StopBits=System.IO.Ports.StopBits.One;
			// USB link settings: 115200 baud, 8N1 and 300 ms port timeouts; command replies are
			// bounded separately by miCommandTimeout.
			currDev.ReadTimeout=300;
			currDev.WriteTimeout=300;
			currDev.ControlHandshake=System.IO.Ports.Handshake.RequestToSend;
			currDev.DtrEnable=true;

			CurrentDevice=currDev;
			IsConnected=false;
			IsWaiting=false;
			IsUpgraded=false;
			System.Text.ASCIIEncoding encode=new ASCIIEncoding();
			char[] ack=encode.GetChars(new byte[1]{SCPI_ACK});
			char[] nak=encode.GetChars(new byte[1]{SCPI_NAK});
			// Bytes 13 and 10 are CR and LF.
			char[] ending=encode.GetChars(new byte[2]{13,10});
			StringBuilder builder=new StringBuilder();

			// One builder yields both the bare ACK and the ACK followed by CR LF.
			builder.Append(ack);
			msAck=builder.ToString();
			builder.Append(ending);
			string sAck=builder.ToString();

			builder=new StringBuilder();
			builder.Append(nak);
			msNak=builder.ToString();


			// The NAK strings are built the same way as the ACK ones.
			builder=new StringBuilder();
			builder.Append(nak);
			msNak=builder.ToString();
			builder.Append(ending);
			string sNak=builder.ToString();

			msEndAckNak=new string[2]{sAck,sNak};
		}

		/// <summary>
		/// Converts a data string into a job object that can be used throughout the program.
		/// </summary>
		private void ConvertDataToJob() {
			System.Text.ASCIIEncoding encoding=new System.Text.ASCIIEncoding();
			// At this point Data holds the report text from GetDataFile; it is swapped for the
			// parsed JobClass at the end.
			System.IO.Stream stream=new System.IO.MemoryStream(encoding.GetBytes(Data.ToString()));
			FbxJobFormatProvider provider = new FbxJobFormatProvider();
			JobClass fromInstr=provider.Load(stream,true);
			stream.Close();
			//Now we have to add the model information...
			string[] args=msInfo.Split(",".ToCharArray());
			if(args.Length==3) {
				fromInstr.Models.Clear();
				string info=args[2].Replace("\r","");
				info=info.Replace("\n","").Trim();
				// After CR and LF are removed and the text is trimmed, the first two characters
				// and the last one are dropped, so "ab1234X" becomes "1234". Fewer than three
				// characters make Substring throw.
				info=info.Substring(2,info.Length-3).Trim();
				// Characters with codes above 128 are cut out; lp steps back so the character that
				// slides into the same index is checked too.
				for(int lp=0;lp<info.Length&&info.Length>0;lp++) {
					char c=info[lp];
					int asc=(int)c;
					int value=Convert.ToInt32(asc.ToString());
					if(value>128) {
						if(info.Length>lp+1) {
							info=info.Substring(0,lp)+info.Substring(lp+1);
						} else {
							info=info.Substring(0,lp);
						}
						lp--;
					}
				}
				CModelInfo newModel=new CModelInfo(args[0],info,DateTime.MinValue);
				newModel.ModelType=JalvinorModelTypes.OPM5;
				// The version field is uppercased and stripped of "VER ", so "Ver 2.1" becomes
				// "2.1"; this string is used for both the firmware and config entries.
				string version=args[1].ToUpper().Replace("VER ","").Trim();
				VersionInfo firmware=new VersionInfo(version,VersionTypes.InstrumentFirmware);
				firmware.InstrumentType=args[0];
				VersionInfo config=new VersionInfo(version,VersionTypes.Config);
				config.InstrumentType=args[0];
				newModel.Versions.Add(firmware.Key,firmware);
				newModel.Versions.Add(config.Key,config);
				newModel.ModifiedTime=DateTime.Now;
				fromInstr.Models.Add(newModel);
			}
			Data=fromInstr;
		}

		/// <summary>
		/// Retrieves the report data from the connected device.
		/// </summary>
		/// <returns>A string containing the report data.</returns>
		private string GetDataFile() {
			int retry=0;
			int percent=0;
			string sResults=String.Empty;
			bool retrieved=false;
			try {
				// ++retry<10 allows nine requests, with a one-second pause after each failed one.
				while(++retry<10) {
					ClearInBuffer();
					WriteChars(SCPI_GETREPORT);
					try {
						// Progress climbs 0, 10, 20 and so on per attempt, then jumps to 70 once a
						// report arrives.
						OnDeviceProgress(percent,Jalvinor.Devices.Connection.Properties.Resources.Progress_Retrieving+"\r\n");
						percent+=10;
						sResults=ReadDeviceUntil(msEndAckNak,miCommandTimeout);
						// Only a reply with text before the ACK counts; a bare ACK, a NAK reply or
						// a timeout leads to another attempt.
						int pos=sResults.IndexOf(msAck);
						if(pos>0) {
							sResults=sResults.Substring(0,pos);
							OnDeviceProgress(70,Jalvinor.Devices.Connection.Properties.Resources.Progress_Data_Retrieved+"\r\n");
							retrieved=true;
							break;
						}
					} catch(TimeoutException) {
						sResults=String.Empty;
					}
					System.Threading.Thread.Sleep(1000);
				}
			} catch(Exception e) {
				sResults=String.Empty;
				OnDownloadError(Jalvinor.Devices.Connection.Properties.Resources.Progress_Error+"\r\n"+e.Message);
			} finally {
				if(!retrieved) {
					DataDownloadLog("Time Out Exception");
					throw new TimeoutException();
				}
			}
			DataDownloadLog("GetDataFile returned: "+sResults);
			return sResults;
		}

		/// <summary>
		/// Downloads data from the device.
		/// </summary>
		public override void DownloadData() {
			// GetDataFile throws instead of returning when no report arrived.
			Data=GetDataFile();
			if(Data.ToString().Length>0) {
				//Here I need to convert the input for the OPM.
				ConvertDataToJob();
				//If the data is unusable, remove it.  In this case, the data in the record
				//has been corrupted in such a way that it produces 0 fibers.
				if(((JobClass)Data).ActiveCable.Fibers.Count==0) {
					Data=null;
				}
				// Completion is raised with the job, or with null when it had no fibers.
				OnDownloadComplete(Data);
				return;
			} else {
				Data=null;
				OnDownloadComplete(null);
			}
		}

		/// <summary>
		/// Gets a string representing device ID information.
		/// </summary>
		/// <returns>A string representing the device ID information.</returns>
		public override string GetIDInfo() {
			ClearInBuffer();
			WriteChars(SCPI_ID);
			// Kept in msInfo so ConvertDataToJob can build the model entry from it.
			msInfo=ReadDeviceUntil(msEndAckNak,miCommandTimeout);
			DataDownloadLog("GetIDInfo returned: "+msInfo);
			return msInfo;
		}

		/// <summary>
		/// Saves the most recently downloaded data to the target file location.
		/// </summary>
		/// <returns>True if the save was successful, or false if not.</returns>
		public override bool SaveData() {
			try {
				// Saves a single job or every job in a dictionary; any other Data, null included,
				// writes nothing and still returns true.
				if(Data is JobClass) {
					SaveJob((JobClass)Data);
				} else if(Data is Dictionary<int,object>) {
					foreach(int key in ((Dictionary<int,object>)Data).Keys) {
						SaveJob((JobClass)((Dictionary<int,object>)Data)[key]);
					}
				}
				return true;
			} catch(Exception ex) {
				ExceptionLogger.AddToDefLog(ex);
			}
			return base.SaveData();
		}

		/// <summary>
		/// Writes the job to its Filename in Fbx format; any exception from opening or writing
		/// passes up to SaveData, which logs it.
		/// </summary>
		private void SaveJob(JobClass job) {
			//Open the stream to output data to...
			Stream stream=File.Create(job.Filename);
			FbxJobFormatProvider provider = new FbxJobFormatProvider();
			provider.Save(job,stream,true);
			stream.Close();
		}
	}
}
