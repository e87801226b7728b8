/*
 * Base for connection holders that keep one Con_Digital and forward calibration, firmware and
 * error-string queries to it. ConDig must be assigned before any forwarding property is used,
 * because each one dereferences it.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// The holder of the Connection Data.
	/// </summary>
	public abstract class Connection_Base
	{
		private Con_Digital mDigCon = null;
		private byte m_main_operating_mode;

		protected string m_path_to_files;


		/// <summary>
		/// Default Constructor
		/// </summary>
		public Connection_Base()
		{
		}

		public byte MainOperatingMode
		{
			get {return m_main_operating_mode;}
			set 
			{
				// The value is stored before any write, so it changes even when the port is closed
				// or both writes fail.
				m_main_operating_mode=value;

				if (this.ConDig.IsOpen)
				{
					byte[] bytes_array=new byte[1];

					bytes_array[0]=value;

					try 
					{
						this.mDigCon.Con.WriteField(ProtoDefs.FLD_AT_MAIN_MODE,bytes_array,1);
					}
					catch
					{
						// A failed write is retried once, and if the retry also throws, that
						// exception reaches the caller.
						this.mDigCon.Con.WriteField(ProtoDefs.FLD_AT_MAIN_MODE,bytes_array,1);
					}
				}
			}
		}

		/// <summary>
		/// The path to the configuration files.
		/// </summary>
		public string PathToFiles
		{
			get {return m_path_to_files;}
			set {m_path_to_files=value;}
		}

		/// <summary>
		/// The digital connection type.
		/// </summary>
		public Con_Digital ConDig
		{
			get {return mDigCon;}
			set {mDigCon=value;}
		}

		/// <summary>
		/// Indicate whether this is a Big Endian unit.
		/// </summary>
		public bool IsBigEndian
		{
			get
			{
				// Reports the flag that Con_Digital holds, which its TargetInit or IsBigEndian
				// setter assigns.
				return mDigCon.IsBigEndian;
			}
			
		}

		/// <summary>
		/// The calibration date associated with this unit.
		/// </summary>
		public virtual DateTime CalibrationDate
		{
			get {return this.mDigCon.CalibrationDate;}
			set 
			{
				mDigCon.CalibrationDate =value;
			}
		}

		/// <summary>
		/// Retrieve the firmware name.
		/// </summary>
		public string FirmwareName
		{
			get {return this.mDigCon.FirmwareName;}
		}

		/// <summary>
		/// Retrieve the firmware part number.
		/// </summary>
		public string FirmwarePartNumber
		{
			get {return this.mDigCon.FirmwarePartNumber;}
		}

		/// <summary>
		/// Retrieve the firmware version.
		/// </summary>
		public string FirmwareVersion
		{
			get {return this.mDigCon.FirmwareVersion;}
		}

		/// <summary>
		/// Return the last error since the last time it was read.
		/// </summary>
		public string LastErrorString
		{
			get{return this.mDigCon.LastErrorString;}
		}

	}
}
