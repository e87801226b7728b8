/*
 * Wraps one serial connection to a device and reads or writes the device's identity and
 * calibration fields through it. Port name and baud rate are set first, then Open or TargetInit
 * opens the port; TargetInit also reads the endianness flag, which decides how CalibrationDate
 * decodes its ticks, before it fills the caches. Serial number, firmware version and calibration
 * ticks are cached after the first successful read, with an empty string or zero meaning not yet
 * read, while firmware name, part number and the error string are read from the device on every
 * access.
 */
using System;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol {
	public class Con_Digital {
		private CALDARO_SerialConnection mSerCon = null ;
		private string msSerialNumber;
		private string msSwVersion;
		/// <summary>
		/// Zero marks not yet read, so the getter keeps querying the device until it obtains a
		/// nonzero value.
		/// </summary>
		private Int64 mCalDateTicks;
		private bool mbIsBigEndian;
		private BigEndianBitConverter mBigEndian = new BigEndianBitConverter(); 
		private LittleEndianBitConverter mLittleEndian = new LittleEndianBitConverter(); 
		private int mFirmwareReads;
		
		#region Constructors
		public Con_Digital(string port_name, int baud_rate) {
			mSerCon = new CALDARO_SerialConnection();
			mSerCon.PortName = port_name;
			mSerCon.BaudRate = baud_rate;
			msSerialNumber = "";
			msSwVersion = "";
			mCalDateTicks = 0;
			mbIsBigEndian = false;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Reads the error string and discards the result; it does nothing while the port is closed
		/// and ignores any failure, so it never throws.
		/// </summary>
		public void ClearErrorString() {
			try {
				string errStr = "";
				if (mSerCon.IsOpen)
					mSerCon.ReadField(ProtoDefs.FLD_GEN_ERROR_STRING, ref errStr);
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Closes the connection, if it is open.
		/// </summary>
		public void Close() {
			if (mSerCon.IsOpen == true) mSerCon.Close();
		}

		/// <summary>
		/// Retrieves the EndianBitConverter that can be used to convert data based on the unit BIG or LITTLE endian.
		/// </summary>
		public EndianBitConverter GetEndianBitConverter() {
			if (mbIsBigEndian == false) return mLittleEndian;
			else return mBigEndian;
		}

		/// <summary>
		/// Opens the serial port if it is not already open using the current PortName and BaudRate properties.
		/// </summary>
		public void Open() {
			string includeMessage = "";
			
			try {
				mSerCon.Open();
			} catch (Exception e) {
				includeMessage = e.Message;
				// Any failure to open is rethrown as ArgumentException that keeps only the
				// original message, so callers catching a specific serial exception type will not
				// see it.
				throw new ArgumentException(includeMessage);
			}
		}

		/// <summary>
		/// Opens the port and retrieves extra information to allow data transfers to work.
		/// This must be called only after the BaudRate and PortName are set.
		/// </summary>
		public void TargetInit() {
			// The endianness read must come before the calibration date read, because
			// CalibrationDate decodes its tick bytes with the converter that this flag selects.
			if (IsOpen == false) Open();
			
			// ENDIANNESS
			byte[] mBuffer = null;
			Con.ReadField(ProtoDefs.FLD_GEN_ENDIANNESS, ref mBuffer);
			// A null reply leaves the unit treated as little-endian; the flag is the byte at
			// offset 4, the first byte after the header.
			if ((mBuffer != null) && (mBuffer[4] == ProtoDefs.ENDIAN_BIG)) mbIsBigEndian = true;
			else mbIsBigEndian = false;
			
			// Fill calibration date and serial number and FW ver
			msSerialNumber = SerialNumber;
			DateTime dt = CalibrationDate;
			string fv = FirmwareVersion;
		}

		#endregion

		#region Properties
		public int BaudRate {
			get { return mSerCon.BaudRate; }
			set { mSerCon.BaudRate = value; }
		}
		public bool IsBigEndian{
			get {return mbIsBigEndian;}
			set{mbIsBigEndian=value;}
		}
		public virtual DateTime CalibrationDate {
			get {
				byte[] buf=null;

				if (mCalDateTicks == 0) {
					try {
						mSerCon.ReadField(ProtoDefs.FLD_GEN_CALDATE, ref buf);
						// Only a 12-byte reply is decoded, as eight tick bytes starting at
						// MESSAGE_DATA; any other length, a null reply or an exception leaves the
						// cache at 0, and the getter then returns DateTime.MinValue.
						if (buf.Length == 12) {
							if (mbIsBigEndian == true) {
								mCalDateTicks = mBigEndian.ToInt64(buf, ProtoDefs.MESSAGE_DATA);
							}
							else {
								mCalDateTicks = mLittleEndian.ToInt64(buf, ProtoDefs.MESSAGE_DATA);
							}
						}
					}
					catch {
					}
				}
				if (mCalDateTicks != 0) {
					DateTime localCalDateTime = new DateTime(mCalDateTicks, DateTimeKind.Utc);
					localCalDateTime = localCalDateTime.ToLocalTime();
					return localCalDateTime;
				}
				else return DateTime.MinValue;
			}
			set {
				try {
					DateTime currentTime = value;
					// The cache is set before the write so that a successful write needs no
					// re-read; on failure it is reset to 0 below, so the next get asks the device
					// again. Callers then see a plain Exception that carries only the original
					// message.
					mCalDateTicks = currentTime.ToUniversalTime().Ticks;
					byte[] buf = new byte[sizeof(Int64)];
					GetEndianBitConverter().CopyBytes(mCalDateTicks, buf, 0);
					mSerCon.WriteField(ProtoDefs.FLD_GEN_CALDATE, buf, sizeof(Int64));
				} catch (Exception exc) {
					mCalDateTicks = 0;
					throw new Exception(exc.Message);
				}
			}
		}
		
		public string FirmwareName { 
			get {
				string includeMessage = "";
				int retCnt=0 ;

				byte[] m_pBuf =null;  
				string firmwareName="";

				try {    
					retCnt = mSerCon.ReadField(ProtoDefs.FLD_GEN_FW_NAME, ref m_pBuf);
					// A count no larger than MESSAGE_DATA means the reply held no text, and an
					// empty name is returned rather than an error; otherwise the text runs from
					// MESSAGE_DATA to the end of the buffer.
					if (retCnt > ProtoDefs.MESSAGE_DATA) {    
						System.Text.Encoding encoder=System.Text.Encoding.ASCII;
                        firmwareName = encoder.GetString(m_pBuf, ProtoDefs.MESSAGE_DATA, m_pBuf.Length - ProtoDefs.MESSAGE_DATA);
                    } 
					return firmwareName;         
				}
				catch (Exception e) {
					includeMessage = e.Message;
					throw new ArgumentException(includeMessage);
				}
			}
		}

		public string FirmwarePartNumber {
			get
			{
				string includeMessage = "";
				int retCnt=0 ;

				byte[] m_pBuf =null;  
				string partNumber="";

				try {    
					retCnt = mSerCon.ReadField(ProtoDefs.FLD_GEN_FW_PART_NUM, ref m_pBuf);
					if (retCnt > ProtoDefs.MESSAGE_DATA) {    
						System.Text.Encoding encoder=System.Text.Encoding.ASCII;
                        partNumber = encoder.GetString(m_pBuf, ProtoDefs.MESSAGE_DATA, m_pBuf.Length - ProtoDefs.MESSAGE_DATA);
                    } 
					return partNumber;         
				}
				catch (Exception e) {
					includeMessage = e.Message;
					throw new ArgumentException(includeMessage);
				}
			}
		}

		public string FirmwareVersion {
			get { 
				// Once a nonempty version is stored, it is returned without touching the device,
				// even after the port closes.
				if (msSwVersion == "") {
					if(IsOpen) {
						byte[] m_pBuf =null;
						try {
							mFirmwareReads++;
							// Read the version number  
							int status = mSerCon.ReadField(ProtoDefs.FLD_GEN_FW_VERSION, ref m_pBuf);

							// A reply with no bytes past the header counts as a failure, and the
							// attempt number from mFirmwareReads goes into the message.
							if(status <= ProtoDefs.MESSAGE_DATA) {
								throw new ApplicationException(String.Format("Could not read FirmwareVersion on Read #{0}. Only {1} bytes returned",mFirmwareReads,status));
							}
							
							try {
								msSwVersion = System.Text.Encoding.ASCII.GetString(m_pBuf,ProtoDefs.MESSAGE_DATA,m_pBuf.Length-ProtoDefs.MESSAGE_DATA);
								if (msSwVersion.Length == 0) {
									throw new ApplicationException("FirmwareVersion returned an empty string");
								}
							} catch(ApplicationException) {
								// These rethrow clauses let the method's own ApplicationExceptions
								// pass through unchanged, while any other exception is wrapped
								// once, with the original as InnerException.
								throw;
							} catch (Exception e) {
								throw new ApplicationException(String.Format("Exception Thrown while reading data using ascii encoding {0}",m_pBuf), e);
							}
						} catch(ApplicationException) {
							throw;
						} catch (Exception e) {
							throw new ApplicationException("Exception Thrown while reading field", e);
						}
					} else {
						throw new ApplicationException("Attempting to get FirmwareVersion with the port closed");
					}
				}
				return msSwVersion; 
			}
		}

		public bool IsOpen {
			get { return mSerCon.IsOpen; }
		}

		public string LastErrorString {
			get {
				string errStr = "";
				try {
					// Failures are ignored and an empty string is returned, so callers cannot tell
					// a read error from an empty device error string.
					mSerCon.ReadField(ProtoDefs.FLD_GEN_ERROR_STRING, ref errStr);
				} catch (Exception) {
				}
				return errStr;
			}
		}

		public string PortName {
			get { return mSerCon.PortName; }
			set { mSerCon.PortName = value; }
		}

		/// <summary>
		/// Allows access to the RawSerial comport object for sending and recieving information
		/// on the comport. Normally used by devices that do not follow the normal jalvinor digital protocol.
		/// </summary>
		public CALDARO_SerialConnection Con {
			get { return mSerCon; }
		}

		public virtual string SerialNumber {
			get { 
				// A failed or empty read leaves the cache empty, so the next get retries the
				// device.
				if (msSerialNumber == "") {
					try {
						byte[] m_pBuf = null;
						int status = mSerCon.ReadField(ProtoDefs.FLD_GEN_SERIAL_NUMBER, ref m_pBuf);
						if (status > ProtoDefs.MESSAGE_DATA)
							if (m_pBuf != null) msSerialNumber = System.Text.Encoding.ASCII.GetString(m_pBuf, ProtoDefs.MESSAGE_DATA, m_pBuf.Length-ProtoDefs.MESSAGE_DATA);
					} catch {
					}
				}
			
				return msSerialNumber; 
			}
			set {
				// Writes only when the value differs from the cache under culture-sensitive
				// String.Compare; the cache is updated only after WriteField returns, so a
				// throwing write leaves it unchanged.
				if (String.Compare(msSerialNumber, value) != 0) {
					string includeMessage = "";
					mSerCon.WriteField(ProtoDefs.FLD_GEN_SERIAL_NUMBER, value, ref includeMessage);
					msSerialNumber = value;
				}
			}
		}
		#endregion
	}
}
