/*
 * Talks to a TurboTest 400-family instrument over a serial port with single-letter text commands.
 * D returns an identity line, F lists stored files, and R plus a two-digit file number streams one
 * file, with each listing and file ending on a line reading Done. GetIDInfo should run first,
 * because the model tag and serial number it parses are folded into every downloaded file.
 * DownloadData fills Files through CreateFileList when it is empty, then replaces each selected
 * listing entry with a JobClass parsed by the fb1 provider and drops jobs without fibers. SaveData
 * writes the jobs as Fbx, and all port traffic happens inside lock(Port).
 */
using Jalvinor.CF.TestData;
using CFIOOPM = Jalvinor.CF.IO.OPM;
using CFIO=Jalvinor.CF.IO;

namespace Jalvinor.Devices.Connection {
	///<summary>
	///Represents a TurboTest 400 / TriTester dual purpose instrumnet.
	///</summary>
	public class T400Device: SerialConnection {
		/// <summary>
		/// Model tag, firmware version and serial number text built by GetIDInfo; GetFile writes it
		/// ahead of each downloaded file's text.
		/// </summary>
		private string msID=string.Empty;
		/// <summary>
		/// Serial number cut from the identity reply; GetFile copies it into the first model of
		/// each job.
		/// </summary>
		private string msSN=string.Empty;

		///<summary>
		///Constructs the T400 Device in its default state.
		///</summary>
		public T400Device() {
			// Serial settings for the instrument: 38400 baud, 8 data bits, no parity, one stop
			// bit, RTS handshake and DTR on, with 3000 ms read and write timeouts.
			SupportedDevice currDev = new SupportedDevice();
			currDev.Model = DeviceModel.T400;
			currDev.Description = "TurboTest 400";
			currDev.DeviceNum = -1;
			currDev.CommunicationType = DeviceCommunicationType.Serial;
			currDev.ControlType = DeviceControlType.Both;
			currDev.FirmwareUpgradeable = true;
			currDev.Version = string.Empty;
			currDev.SerialNumber = string.Empty;
			currDev.BaudRate = BaudRates.BAUD_38400;
			currDev.ParityValue = System.IO.Ports.Parity.None;
			currDev.DataBits = SerialDataBits.DATA_BITS_8;
			currDev.StopBits = System.IO.Ports.StopBits.One;
			currDev.ReadTimeout = 3000;
			currDev.WriteTimeout = 3000;
			currDev.ControlHandshake = System.IO.Ports.Handshake.RequestToSend;
			currDev.DtrEnable = true;

			CurrentDevice = currDev;
			IsConnected = false;
			IsWaiting = false;
			IsUpgraded = false;
		}
		
		///<summary>
		///Constructs a T400 on a dual port.
		///</summary>
		///<param name="device">The address on the dual port.
		///</param>
		public T400Device(SupportedDevice device) {
			// Takes the device settings from the caller; unlike the default constructor, it sets
			// none of the connection flags.
			CurrentDevice=device;
		}

		///<summary>
		///Retrieves data from the T400/T410/T420 device.
		///</summary>
		///<returns>A Dictionary of Route, Cable, and Fiber elements.</returns>
		private object GetData() {
			string sLast="NONE";
			NumFilesDownloaded=0;
			// This check is outside the try, so no error event is raised here and the caller sees
			// the exception.
			if(!IsConnected) {
				throw new System.Exception();
			}
			try {
				// The listing is fetched only once; the second check throws into the catch below
				// when the instrument reports no files.
				if(Files.Count==0) {
					CreateFileList();
				}
				if(Files.Count==0) {
					throw new System.Exception();
				}
				foreach(int key in SelectedKeys) {
					// The progress percent counts the file about to start, while the message shows
					// finished files: with 3 selected keys the first pass reports 33 with 0 in the
					// text, and the last pass reports 100 with 66.
					OnDeviceProgress(((NumFilesDownloaded+1)*100)/SelectedKeys.Count,string.Format(Properties.Resources.Progress_BeginDownloadingFile,NumFilesDownloaded+1,SelectedKeys.Count,(NumFilesDownloaded*100)/SelectedKeys.Count)+"\r\n");
					// SelectedKeys must be file numbers present in Files; each entry changes in
					// place from its T400File listing to the JobClass GetFile returns, so
					// afterwards Files holds jobs for the selected keys.
					T400File fileObj = (T400File)Files[key];
					Files[key] = GetFile(fileObj);
					NumFilesDownloaded++;
				}
				OnDeviceProgress((NumFilesDownloaded*100)/SelectedKeys.Count,string.Format(Properties.Resources.Progress_SuccessfulDownloadingFile,SelectedKeys.Count,(NumFilesDownloaded*100)/SelectedKeys.Count)+"\r\n");
			} catch {
				// Any failure, a port timeout included, closes the connection and reports an
				// error, and the null return makes DownloadData raise OnDownloadError.
				Disconnect();
				
				OnDownloadError("T400Device.GetData: Error retrieving file. Latest = " + sLast + "\r\n");
				return null;
			}
			// Returns the same Files collection, which DownloadData treats as a
			// Dictionary<int,object>.
			return this.Files;
		}

		///<summary>
		///Retrieves a job from a given file.
		///</summary>
		///<param name="fileObj">The Job file reference.</param>
		///<returns>A job class from the referenced file.</returns>
		private JobClass GetFile(object fileObj) {
			T400File currentFile=(T400File)fileObj;
			System.Text.StringBuilder testData=new System.Text.StringBuilder();

			lock(Port) {
				bool bStop=false;
				// Discards stale input so the lines read below belong to this request.
				if(Port.BytesToRead>0) Port.ReadExisting();
				// The file number is padded to two digits, so file 7 is requested as R07.
				Port.WriteLine("R"+currentFile.FileNumber.ToString("00"));
				// The start time is reset after each line, so only a pause longer than ReadTimeout
				// ms, from the request or from the last line, throws.
				System.DateTime start=System.DateTime.Now;
				while(!bStop) {
					while(Port.BytesToRead==0) {
						System.Threading.Thread.Sleep(5);
						//Check for the timeout.
						System.TimeSpan timeElapsed=System.DateTime.Now-start;
						if(timeElapsed.TotalMilliseconds>Port.ReadTimeout) {
							throw new System.TimeoutException("Receive Packet failed: Operation timed out.");
						}
					}
					string sLocal=Port.ReadLine();
					start=System.DateTime.Now;
					// Lines are kept with a newline each until the terminating Done line, which is
					// not kept.
					if(sLocal=="Done") {
						bStop=true;
					} else {
						testData.Append(sLocal);
						testData.Append("\n");
					}
				}
			}
			string reportData=testData.ToString();
			// An empty reply returns null instead of a job.
			if(reportData.Length>0) {
				// Ten blank lines and the identity string from GetIDInfo are placed ahead of the
				// report text before the fb1 provider parses it.
				reportData="\n\n\n\n\n\n\n\n\n\n"+msID+"\n"+reportData;
				System.Text.ASCIIEncoding encoding=new System.Text.ASCIIEncoding();
				System.IO.Stream stream=new System.IO.MemoryStream(encoding.GetBytes(reportData));
				CFIOOPM.fb1.fb1JobFormatProvider provider=new CFIOOPM.fb1.fb1JobFormatProvider();
				// Rule files are loaded from a Rules folder beside the running executable.
				string rulePath=System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath),"Rules");
				provider.LoadRuleMap(rulePath);
				JobClass job=provider.Load(stream,true);
				// The parsed job must have at least one model; its serial number comes from the
				// identity reply.
				job.Models[0].SerialNumber=msSN;
				stream.Close();
				for(int lp=0;lp<job.Routes.Count;lp++) {
					for(int lpFile=0;lpFile<job.Routes[lp].Cables.Count;lpFile++) {
						// Each cable whose CableID differs from the listed file name is replaced
						// by a Cable built from the file name and the old cable; the new one is
						// added first and the old key removed after.
						if(job.Routes[lp].Cables[lpFile].CableID!=currentFile.FileName) {
							string oldKey=job.Routes[lp].Cables[lpFile].Key;
							Cable renamed=new Cable(currentFile.FileName,job.Routes[lp].Cables[lpFile]);
							job.Routes[lp].Cables.Add(renamed);
							job.Routes[lp].Cables.RemoveByKey(oldKey);
							// The renamed cable takes over as the active one.
							if(job.Routes[lp].Cables.ActiveItem==null) job.Routes[lp].Cables.ActiveItemKey=renamed.Key;
						}
					}
				}
				return job;
			}
			return null;
		}

		///<summary>
		///Downloads all of the data from the device.
		///</summary>
		public override void DownloadData() {
			Data=GetData();
			if(Data!=null) {
				//Remove any unused values (improperly sized cables).
				System.Collections.Generic.List<int> toRemove=new System.Collections.Generic.List<int>();
				// Keys are collected first and removed after the loop, because a Dictionary can't
				// be changed while its Keys are being enumerated.
				foreach(int key in ((System.Collections.Generic.Dictionary<int,object>)Data).Keys) {
					// Files that were not selected still hold their T400File listing entry.
					JobClass newJob=((System.Collections.Generic.Dictionary<int,object>)Data)[key] as JobClass;
					if(newJob==null||newJob.ActiveCable==null||newJob.ActiveCable.Fibers.Count==0) {
						toRemove.Add(key);
					}
				}
				for(int lp=0;lp<toRemove.Count;lp++) {
					((System.Collections.Generic.Dictionary<int,object>)Data).Remove(toRemove[lp]);
				}
				// When every job was dropped, completion is still raised, but with null.
				if(((System.Collections.Generic.Dictionary<int,object>)Data).Count==0) {
					Data=null;
					OnDownloadComplete(Data);
					return;
				}
				OnDownloadComplete(Data);
			} else {
				// Data is null here, so the error event receives null.
				OnDownloadError(Data);
			}
		}

		///<summary>
		///Retrieved info about the connected device.
		///</summary>
		///<returns>A string identification of a device.</returns>
		public override string GetIDInfo() {
			base.GetIDInfo();

			lock(Port) {
				if(Port.BytesToRead>0) Port.ReadExisting();
				Port.WriteLine("D");
				System.DateTime start=System.DateTime.Now;
				string sInput=string.Empty;
				while(Port.BytesToRead==0) {
					System.Threading.Thread.Sleep(5);
					//Check for the timeout.
					System.TimeSpan timeElapsed=System.DateTime.Now-start;
					if(timeElapsed.TotalMilliseconds>Port.ReadTimeout) {
						throw new System.TimeoutException("Receive Packet failed: Operation timed out.");
					}
				}
				sInput = Port.ReadLine();
				// The identity line is read by fixed position: characters 20–21 give T410 for CP
				// or T420 for CU, the serial number is the 9 characters from 16, and the version
				// is the 6 from 38. A line shorter than 44 characters makes Substring throw.
				if(sInput.Substring(20, 2)=="CP") {
					msID = "T410";
				} else if(sInput.Substring(20, 2)=="CU") {
					msID = "T420";
				}
				msSN=sInput.Substring(16, 9);
				msID = msID + ", V" + sInput.Substring(38, 6)+", SN "+msSN;
			}
			return msID;
		}


		///<summary>
		///Creates a list of files on the current device.
		///</summary>
		protected override void CreateFileList()
		{
			base.CreateFileList();
			lock(Port) {
				if(Port.BytesToRead>0) Port.ReadExisting();
				// F asks for the directory; each line until Done becomes one T400File keyed by its
				// file number.
				Port.WriteLine("F");
				System.DateTime start=System.DateTime.Now;
				System.Collections.Generic.List<string> sInput=new System.Collections.Generic.List<string>();
				bool bStop=false;
				while(!bStop) {
					while(Port.BytesToRead==0) {
						System.Threading.Thread.Sleep(5);
						//Check for the timeout.
						System.TimeSpan timeElapsed=System.DateTime.Now-start;
						if(timeElapsed.TotalMilliseconds>Port.ReadTimeout) {
							throw new System.TimeoutException("Receive Packet failed: Operation timed out.");
						}
					}
					string sLocal=Port.ReadLine();
					start=System.DateTime.Now;
					if(sLocal=="Done") {
						bStop=true;
					} else {
						sInput.Add(sLocal);
					}
				}
				for(int lp=0;lp<sInput.Count;lp++) {
					T400File newFile=new T400File(sInput[lp]);
					Files.Add(newFile.FileNumber,newFile);
				}
			}
		}

		///<summary>
		///Saves the most recently downloaded data to the target file location.
		///</summary>
		///<returns>True if the save was successful, or false if not.</returns>
		public override bool SaveData() {
			try {
				foreach(int key in ((System.Collections.Generic.Dictionary<int,object>)Data).Keys) {
					JobClass job=(JobClass)((System.Collections.Generic.Dictionary<int,object>)Data)[key];
					// Jobs with an empty Filename are skipped; the rest are written in Fbx format
					// whichever provider read them.
					if(job.Filename.Length>0) {
						//Open the stream to output data to...
						System.IO.Stream stream=System.IO.File.Create(job.Filename);
						CFIOOPM.Fbx.FbxJobFormatProvider provider = new CFIOOPM.Fbx.FbxJobFormatProvider();
	
						provider.Save(job,stream,true);
						stream.Close();
					}
				}
				return true;
			} catch(System.Exception except) {
				CFIO.ExceptionLogger.AddToDefLog(except);
			}
			return base.SaveData();
		}
	}

	///<summary>
	///Provides a simple helper class to list available files and
	///their properties.
	///</summary>
	public class T400File {
		/// <summary>
		/// Record count taken from the third field of a listing line.
		/// </summary>
		private int nRecords;
		
		///<summary>
		///Gets or sets the file name.
		///</summary>
		public string FileName { get {return sFileName;} set {sFileName=value;} }
		
		private string sFileName=string.Empty;
		
		///<summary>
		///Gets or sets the file number to retrieve.
		///</summary>
		public short FileNumber { get {return nFileNumber;} set { nFileNumber=value; } }
		
		private short nFileNumber=-1;
		
		///<summary>
		///Gets or sets the number of records in the file.
		///</summary>
		public int Records { get {return nRecords;} set {nRecords=value;} }

		/// <summary>
		/// Constructs a default T400File class from the given
		/// directory file listing line.
		/// </summary>
		/// <param name="sLine">A string element containing the file 
		/// listing.</param>
		public T400File(string sLine) {
			// A listing line must split into exactly three comma-separated fields: number, name
			// and record count. For example, "05,ABC,12" gives FileNumber 5, FileName ABC and
			// Records 12. Any other field count leaves FileNumber -1, an empty name and 0 records,
			// and a non-numeric number or count throws FormatException.
			string[] sParts=sLine.Split(",".ToCharArray());
			if(sParts.Length==3) {
				if(sParts[0].Length>0) {
					FileNumber=System.Convert.ToInt16(sParts[0]);
				}
				FileName=sParts[1];
				if(sParts[2].Length>0) {
					Records=System.Convert.ToInt32(sParts[2]);
				}
			}
		}
	}
}
