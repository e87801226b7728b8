/*
 * Wraps the base connection to talk to an OPM target: it opens and closes the link through the
 * Active property, sets the target up, and moves the factory settings structure between target
 * memory and a Set_OpmFactory object. TargetInit must run after Active is set true. Its first
 * successful run learns the target's byte order, reads the factory structure in 32-byte chunks
 * through TargetReadSettings, and builds the wavelength list from the calibration factors. The
 * byte order flag, the factory object and the wavelength list are shared state that the read,
 * write and report members depend on. TargetWriteSettings reverses the read path and then asks the
 * target to commit the data.
 */
using System;
using System.IO;
using Jalvinor.CF.Util.Conversion;
using System.Collections.Generic;

namespace Jalvinor.CF.DigitalProtocol
{
    #region class Connection_OPM : Connection_Base

    public class Connection_OPM : Connection_Base
    {
        //########################################################################################
        #region fields

        private Set_OpmFactory m_set_factory;
        private bool m_active;
        /// <summary>
        /// Cached copy of the target's selected wavelength index. TargetInit refreshes it on every
        /// call, and the WavelengthIndex setter changes it only after the target write succeeds.
        /// </summary>
        private byte m_wavelength_index = 0;
        /// <summary>
        /// Guards the one-time part of TargetInit (byte order, settings read, wavelength list).
        /// SetDefault clears it so the next TargetInit repeats that work.
        /// </summary>
        private bool m_initialized = false;

        /// <summary>
        /// Wavelengths taken in order from calibration factors 0 to 15, up to the first unused
        /// slot, so entry i always belongs to Factor_i.
        /// </summary>
        private List<UInt16 > m_list_waves = new List<UInt16>();
        #endregion  fields

        //########################################################################################
        #region construction

        public Connection_OPM(string port_name, int baud_rate, string path_files)
        {
            // Only configures the base connection here; the port is opened later, when Active is
            // set true.
            m_connection.PortName = port_name;
            m_connection.BaudRate = baud_rate;

            // Creates the files folder if it is missing, so later file use under m_path_to_files
            // finds it.
            if (!Directory.Exists(path_files))
            {
                Directory.CreateDirectory(path_files);
            }

            m_path_to_files = path_files;

            m_set_factory = new Set_OpmFactory();
        }

        /// <summary>
        /// Rebuilds m_list_waves from the factory settings last read from the target. It stops at
        /// the first factor whose wavelength is 0 or 0xFFFF. For example, if Factor_2 is 0xFFFF the
        /// list holds only the wavelengths of factors 0 and 1, even when later factors are set, so
        /// the list never has gaps. It holds at most 16 entries.
        /// </summary>
        private void ContextLoadWavelengthsFromSettings()
        {
            m_list_waves.Clear();
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_0))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_1))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_2))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_3))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_4))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_5))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_6))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_7))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_8))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_9))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_10))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_11))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_12))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_13))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_14))
            {
                return;
            }
            if (!ContextLoadWaveIfDone(m_set_factory.AllCalFactors.Factor_15))
            {
                return;
            }
        }

        /// <summary>
        /// Returns false for an empty slot (wavelength 0 or 0xFFFF), which tells the caller to stop
        /// scanning. Otherwise it appends the wavelength and returns true.
        /// </summary>
        private bool ContextLoadWaveIfDone(Set_OpmCalFactSingle cal_factor)
        {
            if ((cal_factor.Wavelength == 0xffff) || (cal_factor.Wavelength == 0))
            {
                return false;
            }

            m_list_waves.Add(cal_factor.Wavelength);
            return true;
        }

        #endregion construction

        //########################################################################################
        #region public methods

        public void CalibrateWavelength()
        {
            // Sends the command without checking Active and without the 200 timeout argument that
            // the erase, load and save commands pass.
            RawConnection.SendCommand(ProtoDefs.IdCmd.OPM.CMD_OPM_CAL_WAVELENGTH);
        }

        /// <summary>
        /// Maps an index 0 to 15 onto the matching calibration factor of the cached factory
        /// settings. Any other index throws, so callers can use WavelengthCount or 16 as the upper
        /// bound.
        /// </summary>
        public Set_OpmCalFactSingle GetCalData(byte index)
        {
            switch (index)
            {
                case 0:
                    {
                        return m_set_factory.AllCalFactors.Factor_0;
                    }
                case 1:
                    {
                        return m_set_factory.AllCalFactors.Factor_1;
                    }
                case 2:
                    {
                        return m_set_factory.AllCalFactors.Factor_2;
                    }
                case 3:
                    {
                        return m_set_factory.AllCalFactors.Factor_3;
                    }
                case 4:
                    {
                        return m_set_factory.AllCalFactors.Factor_4;
                    }
                case 5:
                    {
                        return m_set_factory.AllCalFactors.Factor_5;
                    }
                case 6:
                    {
                        return m_set_factory.AllCalFactors.Factor_6;
                    }
                case 7:
                    {
                        return m_set_factory.AllCalFactors.Factor_7;
                    }
                case 8:
                    {
                        return m_set_factory.AllCalFactors.Factor_8;
                    }
                case 9:
                    {
                        return m_set_factory.AllCalFactors.Factor_9;
                    }
                case 10:
                    {
                        return m_set_factory.AllCalFactors.Factor_10;
                    }
                case 11:
                    {
                        return m_set_factory.AllCalFactors.Factor_11;
                    }
                case 12:
                    {
                        return m_set_factory.AllCalFactors.Factor_12;
                    }
                case 13:
                    {
                        return m_set_factory.AllCalFactors.Factor_13;
                    }
                case 14:
                    {
                        return m_set_factory.AllCalFactors.Factor_14;
                    }
                case 15:
                    {
                        return m_set_factory.AllCalFactors.Factor_15;
                    }
                default:
                    throw new Exception("GetCalData called with invalid index: " + index.ToString());
            }
        }

        public void LoadFactoryDefaultsInTarget()
        {
            // Requires an open, active connection; the command pair is not sent otherwise.
            if (!Active)
            {
                throw new Exception("Can not load OPM defaults.  Not active.");
            }

            try
            {
                // Erases the stored factory data first and then tells the target to load its
                // defaults, passing 200 as the extra argument to the load command.
                m_connection.SendCommand(ProtoDefs.IdCmd.OPM.CMD_OPM_ERASE_FACTORY);
                m_connection.SendCommand(ProtoDefs.IdCmd.OPM.CMD_OPM_LOAD_FACT_DFLTS, 200);
            }
            catch (Exception e)
            {
                // Setting Active to false also closes the port through the property setter, so a
                // failed exchange leaves the connection closed.
                Active = false;
                throw new Exception("LoadFactoryDefaultsInTarget: " + e.Message);
            }
        }

        public void SettingsLoad()
        {

        }

        public void SettingsSave()
        {
            // Does nothing, and raises no error, when the port is not open.
            if (m_connection.IsOpen)
            {
                m_connection.SendCommand(ProtoDefs.IdCmd.General.CMD_SAVE_NVM, 200);
            }
        }

        /// <summary>
        /// Closes the port and clears both flags, so the next TargetInit reads byte order, settings
        /// and wavelengths again.
        /// </summary>
        public override void SetDefault()
        {
            if (IsOpen)
            {
                Close();
            }

            m_active = false;
            m_initialized = false;
        }

        public void TargetInit()
        {
            byte[] buffer = null;

            // Active must already be true, which means the port was opened through the Active
            // setter.
            if (!Active)
            {
                throw new Exception("Can not init OPM target.  Not active.");
            }

            try
            {
                // Switches the target to OPM mode on every call, not only on the first.
                MainOperatingMode = ProtoDefs.IdField.AutoTest.MainOperatingMode.FLD_AT_MAIN_MODE_OPM;

                m_connection.ReadField(ProtoDefs.IdField.OPM.FLD_OPM_WAVELENGTH_INDEX, ref buffer);
                // Reply payloads start at index 4 throughout this class; the index is a single
                // byte, so byte order does not matter for it.
                m_wavelength_index = buffer[4];

                if (!m_initialized)
                {
                    // Byte order must be known before TargetReadSettings, because that method
                    // decodes the structure address and size with it. A reply value of 0 means big
                    // endian; any other value means little endian.
                    RawConnection.ReadField(ProtoDefs.IdField.General.FLD_GEN_ENDIANNESS, ref buffer);
                    if (buffer[4] == 0)
                    {
                        m_target_big_endian = true;
                    }
                    else
                    {
                        m_target_big_endian = false;
                    }

                    TargetReadSettings();
                    ContextLoadWavelengthsFromSettings();
                    // Set only after the settings and wavelengths load without an exception, so a
                    // failed first run is retried in full on the next call.
                    m_initialized = true;
                }
            }
            catch (Exception e)
            {
                // Closes the connection on any failure. m_initialized stays unchanged, so a failed
                // one-time step is repeated later.
                Active = false;
                throw new Exception("Init OPM Connnection failed: " + e.Message);
            }
        }

        // TargetReadSettings() method
        //-------------------------------------------------------------------------------
        // This method will read the stuctures and load into OPM Factory structure.
        // The structure is read in pieces and any failure to read a single piece
        // will leave the structure in its default state.
        public void TargetReadSettings()
        {
            byte[] factory_buffer = new byte[512];
            byte[] buffer = null;

            // Starts from defaults so that a failure at any point, including the size check,
            // leaves no mix of old and new values.
            m_set_factory.SetDefault();

            try
            {
                // Read the Struct Base Address
                RawConnection.ReadField(ProtoDefs.IdField.OPM.FLD_OPM_FACTORY_ADDRESS, ref buffer);

                UInt32 addr_struct_base;
                if (m_target_big_endian)
                {
                    addr_struct_base = big_endian.ToUInt32(buffer, 4);
                }
                else
                {
                    addr_struct_base = little_endian.ToUInt32(buffer, 4);
                }

                // Read the Struct Size
                RawConnection.ReadField(ProtoDefs.IdField.OPM.FLD_OPM_FACTORY_SIZE, ref buffer);
                UInt16 struct_size;
                if (m_target_big_endian)
                {
                    struct_size = big_endian.ToUInt16(buffer, 4);
                }
                else
                {
                    struct_size = little_endian.ToUInt16(buffer, 4);
                }

                // Check size of struct with target and fail if mismatch
                if (struct_size != m_set_factory.MySizeInBytes)
                {
                    throw new Exception("OPM factory size does not match target");
                }

                // Read in chucks of 32 bytes, if bigger reads won't work then reduce the chunk size.
                const UInt16 BLOCK_SIZE = 32;
                UInt16 current_offset = 0;
                while (current_offset < struct_size)
                {
                    UInt16 bytes_to_read;

                    // Each pass reads a full 32-byte block or the remainder. For a size of 70 the
                    // reads are 32, 32 and 6 bytes, at offsets 0, 32 and 64.
                    if (struct_size - current_offset > BLOCK_SIZE)
                    {
                        bytes_to_read = BLOCK_SIZE;
                    }
                    else
                    {
                        bytes_to_read = struct_size;
                        bytes_to_read -= current_offset;
                    }

                    // The request holds a 4-byte target address at offset 0 and a 2-byte length at
                    // offset 4, both in the target's byte order, so the request is 6 bytes long.
                    if (m_target_big_endian)
                    {
                        big_endian.CopyBytes(addr_struct_base, m_con_write_buf, 0);
                        big_endian.CopyBytes((UInt16)bytes_to_read, m_con_write_buf, 4);
                    }
                    else
                    {
                        little_endian.CopyBytes(addr_struct_base, m_con_write_buf, 0);
                        little_endian.CopyBytes((UInt16)bytes_to_read, m_con_write_buf, 4);
                    }

                    RawConnection.ReadField(ProtoDefs.IdField.General.FLD_GEN_NVM_DATA, m_con_write_buf, 6, ref buffer);
                    for (int i = 0; i < bytes_to_read; i++)
                    {
                        // Copies the payload that follows the 4-byte reply header into the local
                        // image at the current offset.
                        factory_buffer[current_offset + i] = buffer[4 + i];
                    }

                    current_offset += bytes_to_read;
                    // The target address advances in step with the local offset, so each request
                    // asks for the next region of the structure.
                    addr_struct_base += (UInt32)bytes_to_read;
                }

                // Update the factory settings IFF we read it all.
                m_set_factory.LoadFromByteArray(0, ref factory_buffer, m_target_big_endian);
            }
            catch (Exception e)
            {
                // Restores defaults after a partial read and rethrows. Unlike TargetInit, this
                // method does not clear Active.
                m_set_factory.SetDefault();
                throw new Exception("OPM TargetReadSettings failed: " + e.Message);
            }
        }

        // TargetWriteSettings() Method
        //-------------------------------------------------------
        // Writes the OPM Factory struct to a temporary place on
        // the target and then commands the target to move the
        // struct to flash.
        public void TargetWriteSettings()
        {
            // Holds the serialized factory settings before they are sent in chunks.
            byte[] factory_buffer = new byte[512];
            byte[] buffer = null;
            UInt32 addr_struct_base;
            UInt16 struct_size;
            UInt16 current_offset;
            UInt16 bytes_to_write;

            // Command target to erase what it has.
            try
            {
                // The erase must succeed before anything is written; if it fails, the method stops
                // and no data is sent.
                RawConnection.SendCommand(ProtoDefs.IdCmd.OPM.CMD_OPM_ERASE_FACTORY, 200);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to erase factory settings in target: " + e.Message);
            }

            try
            {
                // Read the Struct Base Address
                RawConnection.ReadField(ProtoDefs.IdField.OPM.FLD_OPM_FACTORY_ADDRESS, ref buffer);
                // Decodes the address and size with the byte order that TargetInit stored earlier.
                if (m_target_big_endian)
                {
                    addr_struct_base = big_endian.ToUInt32(buffer, 4);
                }
                else
                {
                    addr_struct_base = little_endian.ToUInt32(buffer, 4);
                }

                // Read the Struct Size
                RawConnection.ReadField(ProtoDefs.IdField.OPM.FLD_OPM_FACTORY_SIZE, ref buffer);
                if (m_target_big_endian)
                {
                    struct_size = big_endian.ToUInt16(buffer, 4);
                }
                else
                {
                    struct_size = little_endian.ToUInt16(buffer, 4);
                }

                // Check size of struct with target and fail if mismatch
                if (struct_size != m_set_factory.MySizeInBytes)
                {
                    throw new Exception("OPM factory size does not match target");
                }

                // Read the struct into a local array so that it can be written in chunks
                m_set_factory.LoadToByteArray(0, ref factory_buffer, m_target_big_endian);

                // Write in chucks of 32 bytes
                const UInt16 BLOCK_SIZE = 32;
                current_offset = 0;
                while (current_offset < struct_size)
                {
                    if (struct_size - current_offset > BLOCK_SIZE)
                    {
                        bytes_to_write = BLOCK_SIZE;
                    }
                    else
                    {
                        bytes_to_write = struct_size;
                        bytes_to_write -= current_offset;
                    }

                    // Uses the same 6-byte address and length header as the read path, followed by
                    // the data bytes from offset 6.
                    if (m_target_big_endian)
                    {
                        big_endian.CopyBytes(addr_struct_base, m_con_write_buf, 0);
                        big_endian.CopyBytes(bytes_to_write, m_con_write_buf, 4);
                    }
                    else
                    {
                        little_endian.CopyBytes(addr_struct_base, m_con_write_buf, 0);
                        little_endian.CopyBytes(bytes_to_write, m_con_write_buf, 4);
                    }
                    for (int i = 0; i < bytes_to_write; i++)
                    {
                        m_con_write_buf[6 + i] = factory_buffer[current_offset + i];
                    }

                    // The length sent is the header plus the chunk; for a 6-byte final chunk that
                    // is 12 bytes.
                    RawConnection.WriteField(ProtoDefs.IdField.General.FLD_GEN_NVM_DATA, m_con_write_buf, 6 + bytes_to_write);

                    current_offset += bytes_to_write;
                    addr_struct_base += (UInt32)bytes_to_write;
                }
            }
            catch (Exception e)
            {
                throw new Exception("OPM TargetWriteSettings failed: " + e.Message);
            }

            // Now, tell the target to move the struct to flash.
            try
            {
                RawConnection.SendCommand(21002, 200);
                // Because m_initialized is normally already true here, TargetInit only reapplies
                // the mode and re-reads the wavelength index; the cached settings and wavelength
                // list are not read back from the target.
                TargetInit();
            }
            catch (Exception e)
            {
                throw new Exception("Unable to re-init target " + e.Message);
            }
        }
        #endregion public methods

        //########################################################################################
        #region properties

        public bool Active
        {
            // Reports the requested state, which the setter keeps in step with whether the port is
            // open.
            get
            {
                return m_active;
            }
            set
            {
                try
                {
                    // The flag is stored before Open or Close runs. If either throws, the flag is
                    // reset to false and the message is rethrown as an ArgumentException.
                    m_active = value;

                    if (m_active)
                    {
                        if (!IsOpen)
                        {
                            Open();
                        }
                    }
                    else
                    {
                        if (IsOpen)
                        {
                            Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    m_active = false;
                    string message = e.Message;
                    throw new ArgumentException(message);
                }
            }
        }

        public byte WavelengthCount
        {
            get
            {
                // Has the same count as WavelengthList, at most 16, so the byte conversion fits.
                return (Convert.ToByte(m_list_waves.Count));
            }
        }

        public byte WavelengthIndex
        {
            get
            {
                return m_wavelength_index;
            }
            set
            {
                // Writes the one-byte index to the target first; the cached value changes only if
                // that write does not throw.
                m_con_write_buf[0] = value;
                m_connection.WriteField(ProtoDefs.IdField.OPM.FLD_OPM_WAVELENGTH_INDEX, m_con_write_buf, 1);
                m_wavelength_index = value;
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so any change a caller makes also changes
        /// WavelengthCount and is lost on the next rebuild.
        /// </summary>
        public List<UInt16 > WavelengthList
        {
            get
            {
                return m_list_waves;
            }
        }

        public Data_Fld_Opm_Report OpmReport
        {
            get
            {
                int data_length;
                byte[] buffer = null;
                Data_Fld_Opm_Report report = new Data_Fld_Opm_Report();

                buffer = null;
                // Each get performs a fresh read from the target.
                data_length = m_connection.ReadField(ProtoDefs.IdField.OPM.FLD_OPM_REPORT, ref buffer);
                // Decodes only when the reply is exactly the 4-byte header plus the report size.
                // Otherwise the newly constructed report is returned without an error.
                if (data_length == (4 + report.MySizeInBytes))
                {
                    report.LoadFromByteArray(4, ref buffer, m_target_big_endian);
                }
                return report;
            }
        }

        /// <summary>
        /// Returns the live object that TargetReadSettings fills and TargetWriteSettings
        /// serializes, so edits made through it are what the next write sends.
        /// </summary>
        public Set_OpmFactory TargetSettings
        {
            get
            {
                return m_set_factory;
            }
        }

        #endregion properties
    }

    #endregion class Connection_OPM : Connection_Base
}
