using System;
using System.Text;

namespace Jalvinor.CF.DigitalProtocol
{
	//#####################################################################################
	//  CCC   L        A    SSS   SSS
	// C      L       A A  S     S
	// C      L      A   A  SS    SS
	// C      L      AAAAA    SS    SS
	// C      L      A   A     SS    SS
	// C      L      A   A S    S S    S
	//  CCC   LLLLLL A   A  SSS   SSS
	//
	// 888888888888888888888888888888888888888888888888888888888888888888888888888888888888
    /// <summary>
    /// This class represents a communication connection.
    /// </summary>
	//#####################################################################################
	public abstract partial class Connection_Base
	{
  		public const byte DEV_ADDR_AUTOTEST_SET = 16;

        protected CALDARO_SerialConnection m_connection;
        protected string m_my_serial_number;
        protected string m_my_software_version;
        protected bool m_target_big_endian;
        byte m_main_operating_mode;
        protected string m_path_to_files;

 		//  Constants
		protected const int SIZEOF_CONNECTION_TEMP_BUFFERS = 100;

		// Scratch buffer for our comms with the target
		protected Byte[] m_con_write_buf = new Byte[SIZEOF_CONNECTION_TEMP_BUFFERS];


		//  Byte order converters
        protected Jalvinor.CF.Util.Conversion.BigEndianBitConverter big_endian = new Jalvinor.CF.Util.Conversion.BigEndianBitConverter();
        protected Jalvinor.CF.Util.Conversion.LittleEndianBitConverter little_endian = new Jalvinor.CF.Util.Conversion.LittleEndianBitConverter();


		//----------------------------------------------------------
		// Default constructor
		//----------------------------------------------------------
        public Connection_Base()
        {
			m_connection = new CALDARO_SerialConnection();
            m_my_serial_number = string.Empty;
            m_target_big_endian = false;
		}


        public virtual void Close()
        {
            if (m_connection.IsOpen)
            {
                m_connection.Close();
            }
        }


        public void Open()
        {
            string msg = "";
            try
            {
                m_connection.Open();
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                throw new ArgumentException(msg);
            }
        }


        public virtual void SetDefault() { }

        #region PUBLIC Methods

        public int BaudRate
        {
            get { return m_connection.BaudRate; }
            set { m_connection.BaudRate = value; }
        }


        public string FirmwareVersion
        {
            get
            {
                int index;
                Byte[] field_value = null;
                string firmware_version = "";
                try
                {
                    index = m_connection.ReadField(ProtoDefs.IdField.General.FLD_GEN_FW_VER, ref field_value);
                    // Skip bytes 0-3, they tell the protocol what the TARGET wants (we dont care) can start at 4 because original response had 4 field id and length bytes inserted
                    if (index > 4)
                    {
                        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
                        string ver_str = encoding.GetString(field_value, 4, field_value.Length - 4);
                        firmware_version = ver_str;
                    }
                    return firmware_version;
                }
                catch (Exception ex)
                {
                    firmware_version = ex.Message;
                    throw new ArgumentException(firmware_version);
                }
            }
        }


        public bool IsOpen
        {
            get { return m_connection.IsOpen; }
        }


        /// <summary>
        /// This is the un-administered, raw connection
        /// </summary>
        public CALDARO_SerialConnection RawConnection
        {
            get { return m_connection; }
        }


        public byte MainOperatingMode
        {
            get { return m_main_operating_mode; }
            set
            {
                m_main_operating_mode = value;
                if (IsOpen)
                {
                    m_con_write_buf[0] = value;
                    m_connection.WriteField(ProtoDefs.IdField.AutoTest.FLD_AT_MAIN_MODE, m_con_write_buf, 1);
                }
            }
        }


        /// <summary>
        /// The path where the saved results files should be saved
        /// </summary>
        public string PathToFiles
        {
            get { return m_path_to_files; }
            set { m_path_to_files = value; }
        }


        public string PortName
        {
            get { return m_connection.PortName; }
            set { m_connection.PortName = value; }
        }


        public string SerialNumber
        {
            get
            {
                int index;
                Byte[] field_value = null;
                string serial_num = "";
                try
                {
                    index = m_connection.ReadField(ProtoDefs.IdField.General.FLD_GEN_SERIAL_NUMBER, ref field_value);
                    // Skip bytes 0-3, they tell the protocol what the TARGET wants (we dont care) can start at 4 because original response had 4 field id and length bytes inserted
                    if (index > 4)
                    {
                        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
                        string sn_str = encoding.GetString(field_value, 4, field_value.Length - 4);
                        serial_num = sn_str;
                    }
                    m_my_serial_number = serial_num;
                    return m_my_serial_number;
                }
                catch (Exception ex)
                {
                    serial_num = ex.Message;
                    throw new ArgumentException(serial_num);
                }
            }
            set
            {
                string msg = string.Empty;
                m_connection.WriteField(ProtoDefs.IdField.General.FLD_GEN_SERIAL_NUMBER, value, ref msg);
                m_my_serial_number = value;
            }
        }


        /// <summary>
        /// This is the serial connection to the target
        /// </summary>
        public CALDARO_SerialConnection SerialConnection
        {
            get { return m_connection; }
        }


        public string VersionNumber
        {
            get
            {
                int index;
                Byte[] field_value = null;
                string version = "";
                try
                {
                    index = m_connection.ReadField(ProtoDefs.IdField.General.FLD_GEN_FW_VER, ref field_value);
                    // Skip bytes 0-3, they tell the protocol what the TARGET wants (we dont care) can start at 4 because original response had 4 field id and length bytes inserted
                    if (index > 4)
                    {
                        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
                        string ver_str = encoding.GetString(field_value, 4, field_value.Length - 4);
                        version = ver_str;
                    }
                    m_my_software_version = version;
                    return m_my_software_version;
                }
                catch (Exception ex)
                {
                    version = ex.Message;
                    throw new ArgumentException(version);
                }
            }
        }

        #endregion PUBLIC Methods

	} // End class
} // End namespace
