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
	public abstract partial class Connection_Base
	{
		private Con_Digital mDigCon = null;

		/// <summary>
		/// The digital connection type.
		/// </summary>
		public Con_Digital ConDig
		{
			get {return mDigCon;}
			set {mDigCon=value; if (value != null) m_connection = value.Con;}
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
		/// Return the last error since the last time it was read.
		/// </summary>
		public string LastErrorString
		{
			get{return this.mDigCon.LastErrorString;}
		}

	}
}
