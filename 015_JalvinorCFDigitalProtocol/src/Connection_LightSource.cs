/*
 * Drives a light source target over a field and command connection. TargetInit reads the live
 * state (fiber type, operating mode, output tone, wavelength index and wave ID mode) into cached
 * fields. On the first call, or whenever both wavelength lists are empty, it also reads the target
 * byte order, pulls the whole factory block through TargetReadSettings and rebuilds the
 * single-mode and multi-mode wavelength lists from that block. TargetWriteSettings runs the
 * reverse path: it erases, sends the user DAC values, writes the serialized block in pieces of up
 * to 32 bytes, saves, and then calls TargetInit. Every multi-byte value is packed or unpacked in
 * the order held by m_target_big_endian. The property setters write one field to the target and
 * then update their cache, and Active opens or closes the port.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
    public class Connection_LightSource : Connection_Base
    {
        
        const ushort MAX_FILTER_TYPES = 2;
        const ushort MAX_WAVES        = 4;  // number of wavelengths for each fiber type

        // tag ids
        const ushort TAG_TARGET_ENDIAN_TYPE = 14;
        const ushort TAG_TARGET_BUFFER      = 15;
        const ushort TAG_LS_FIBER_TYPE      = 1000;
        const ushort TAG_LS_WAVEID_INDEX    = 1001;
        const ushort TAG_LS_OP_MODE         = 1002;
        const ushort TAG_LS_USER_DAC        = 1007;
        const ushort TAG_LS_OUT_HZ          = 1008;
        const ushort TAG_LS_WAVEID_MODE     = 1013;
        const ushort TAG_LS_VERIFY_ADDR     = 1014;
        const ushort TAG_LS_VERIFY_LEN      = 1015;

        // command ids
        const ushort CMD_SETTINGS_SAVE       = 20002;
        const ushort CMD_LS_FACTORY_DEFAULTS = 21000;
        const ushort CMD_LS_SETTINGS_LOAD    = 21001;
        const ushort CMD_LS_FACTORY_SAVE     = 21002;

        Set_LsFactory m_set_factory;
        byte m_light_source_fiber_type;
        byte m_light_source_operating_mode;
        /// <summary>
        /// Set true by the Active setter and cleared once TargetInit or the
        /// LightSourceOperatingMode getter reads TAG_LS_OP_MODE, so the getter only goes to the
        /// target when the cached mode may be out of date.
        /// </summary>
        bool m_op_mode_is_stale;
        byte m_light_source_wavelength_index;
        ushort m_light_source_output_tone;
        byte m_light_source_waveid_mode;
        /// <summary>
        /// Both lists are rebuilt from the factory object's calibration entries (Cal_1_x for this
        /// one, Cal_0_x for the next) and are handed out as the same instances by
        /// AvailMultiModeWaves and AvailSingleModeWaves.
        /// </summary>
        List<ushort> m_list_waves_mm;
        List<ushort> m_list_waves_sm;

        bool m_active;
        /// <summary>
        /// Guards the endian read and the factory block read in TargetInit; SetDefault clears it so
        /// the next TargetInit repeats them.
        /// </summary>
        bool m_initialized;
        string m_path;

        /// <summary>
        /// constructor
        /// </summary>
        public Connection_LightSource (string port_name, int baud_rate, string path_files)
        {
            // Only the port name and baud rate are stored here; no port is opened until Active is
            // set true.
            m_active = false;
            m_initialized = false;
            m_list_waves_sm = new List<ushort>();
            m_list_waves_mm = new List<ushort>();

            m_set_factory = new Set_LsFactory();
            m_connection.PortName = port_name;
            m_connection.BaudRate = baud_rate;

            m_path = path_files;
        }

        /// <summary>
        /// Check if a new DAC value is valid. 
        /// </summary>
        void CheckUserDacThenSend(Set_LsCalFactSingle cal_factor, 
                                    ushort user_dac, 
                                    byte fiber_type, 
                                    byte wave_index)
        {
            // A MinDac of 0xFFFF is treated as no minimum; otherwise a lower value is raised to
            // it, e.g. MinDac 300 with user_dac 250 sends 300, while 320 is sent unchanged. No
            // upper bound is applied.
            if (cal_factor.MinDac != 0xFFFF)
                if (user_dac < cal_factor.MinDac)
                    user_dac = cal_factor.MinDac;

            SetUserDac(user_dac, fiber_type, wave_index);
        }

        /// <summary>
        /// Retrieve an available multi-mode wavelength from a list
        /// </summary>
        void ContextLoadMultiModeWavelengths()
        {
            // Clearing first means a rebuild never keeps entries from an earlier block. Entries
            // are taken in order from Cal_1_0 to Cal_1_3, and the scan stops at the first
            // wavelength that is 0 or 0xFFFF, so a valid entry after a blank one is not listed:
            // wavelengths 850, 0, 1300 give a list holding only 850.
            m_list_waves_mm.Clear();
            if (m_set_factory.Cal_1_0.Wavelength == 0xFFFF
                ||m_set_factory.Cal_1_0.Wavelength == 0)
                return;
            m_list_waves_mm.Add(m_set_factory.Cal_1_0.Wavelength);

            if (m_set_factory.Cal_1_1.Wavelength == 0xFFFF
                ||m_set_factory.Cal_1_1.Wavelength == 0)
                return;
            m_list_waves_mm.Add(m_set_factory.Cal_1_1.Wavelength);

            if (m_set_factory.Cal_1_2.Wavelength == 0xFFFF
                ||m_set_factory.Cal_1_2.Wavelength == 0)
                return;
            m_list_waves_mm.Add(m_set_factory.Cal_1_2.Wavelength);

            if (m_set_factory.Cal_1_3.Wavelength == 0xFFFF
                ||m_set_factory.Cal_1_3.Wavelength == 0)
                return;
            m_list_waves_mm.Add(m_set_factory.Cal_1_3.Wavelength);

        }
        
        /// <summary>
        /// Retrieve an available single-mode wavelength from the factory list
        /// </summary>
        void ContextLoadSingleModeWavelengths()
        {
            // Same stop-at-first-blank rule over Cal_0_0 to Cal_0_3, the entries
            // TargetWriteSettings pairs with fiber type 0; e.g. 1310, 1550, 0xFFFF, 1625 yield
            // 1310 and 1550 only.
            m_list_waves_sm.Clear();
            if (m_set_factory.Cal_0_0.Wavelength == 0xFFFF
                ||m_set_factory.Cal_0_0.Wavelength == 0)
                return;
            m_list_waves_sm.Add(m_set_factory.Cal_0_0.Wavelength);

            if (m_set_factory.Cal_0_1.Wavelength == 0xFFFF
                ||m_set_factory.Cal_0_1.Wavelength == 0)
                return;
            m_list_waves_sm.Add(m_set_factory.Cal_0_1.Wavelength);

            if (m_set_factory.Cal_0_2.Wavelength == 0xFFFF
                ||m_set_factory.Cal_0_2.Wavelength == 0)
                return;
            m_list_waves_sm.Add(m_set_factory.Cal_0_2.Wavelength);

            if (m_set_factory.Cal_0_3.Wavelength == 0xFFFF
                ||m_set_factory.Cal_0_3.Wavelength == 0)
                return;
            m_list_waves_sm.Add(m_set_factory.Cal_0_3.Wavelength);

        }
        
        /// <summary>
        /// get the user dac for a wavelength
        /// </summary>
        public ushort GetUserDac(byte fiber_type, byte wave_index)
        {
            ushort ret_val;
            byte[] data = new byte[10];

            // load the array
            m_con_write_buf[0] = fiber_type;
            m_con_write_buf[1] = wave_index;

            // data is passed by ref, so ReadField may hand back a different array than the
            // ten-byte one allocated above.
            m_connection.ReadField(TAG_LS_USER_DAC, m_con_write_buf, 2, ref data);
            if (m_target_big_endian)
                ret_val = big_endian.ToUInt16(data, 4);
            else
                ret_val = little_endian.ToUInt16(data, 4);
            return ret_val;
        }
        
        /// <summary>
        /// get the user dac for a wavelength
        /// </summary>
        public void GetUserDac(byte fiber_type, byte wave_index, ref byte[] dest, int index)
        {
            byte[] data = new byte[10];

            // load the array
            m_con_write_buf[0] = fiber_type;
            m_con_write_buf[1] = wave_index;

            m_connection.ReadField(TAG_LS_USER_DAC, m_con_write_buf, 2, ref data);

            // The two reply bytes are copied as received, still in target byte order, so dest can
            // later be decoded with the same endian flag; dest must have room at index and
            // index+1.
            dest[index] = data[4];
            dest[index+1] = data[5];
        }
        
        /// <summary>
        /// target factory init
        /// </summary>
        public void LoadFactoryDefaultsInTarget ()
        {
            // The factory defaults command is sent before the settings load command. Any failure
            // sets Active false, which closes the port, and the error is rethrown with the method
            // name prefixed.
            if (!Active)
                throw new Exception("Can not load LS defaults.  Not active.");
            try
            {
                m_connection.SendCommand(CMD_LS_FACTORY_DEFAULTS);

                
                m_connection.SendCommand(CMD_LS_SETTINGS_LOAD, 200);
            }
            
            catch (Exception e)
            {
                Active = false;
                throw new Exception("LoadFactoryDefaultsInTarget: " + e.Message);
            }
        }
        
        /// <summary>
        /// set all settings
        /// </summary>
        public override void SetDefault ()
        {
            // Because m_initialized is cleared, the next TargetInit rereads the byte order and the
            // factory block.
            if (IsOpen)
                base.Close();
            m_active = false;
            m_initialized = false;
        }
        
        
        /// <summary>
        /// information only, no file support required
        /// </summary>
        public void SettingsLoad ()
        {
        }
        
        /// <summary>
        /// save the settings in the target
        /// </summary>
        public void SettingsSave ()
        {
            // When the port is closed this returns without sending and without throwing.
            if (m_connection.IsOpen)
                m_connection.SendCommand(CMD_SETTINGS_SAVE, 200);
        }
        
        /// <summary>
        /// set a single dac for a wavelength
        /// </summary>
        public void SetUserDac (ushort uiValue, byte fiber_type, byte index)
        {
            // The write payload is four bytes: the 16-bit value in target byte order at bytes 0-1,
            // then fiber type and index. GetUserDac sends fiber type and index first.
            // m_con_write_buf is reused by many requests in this class, so each call overwrites
            // it.
            if (m_target_big_endian)
                big_endian.CopyBytes(uiValue, m_con_write_buf, 0);
            else
                little_endian.CopyBytes(uiValue, m_con_write_buf, 0);
            m_con_write_buf[2] = fiber_type;
            m_con_write_buf[3] = index;

            m_connection.WriteField(TAG_LS_USER_DAC, m_con_write_buf, 4);
        }
        
        /// <summary>
        /// inialize the target when connection is opened
        /// </summary>
        public void TargetInit()
        {
            if (!Active)
                throw new Exception("Can not init LightSource target.  Not active.");
            byte[] data = null;
            try
            {
                // The live fields below are reread on every call, each value taken from offset 4
                // of its reply; the operating mode read also clears the stale flag.
                MainOperatingMode = ProtoDefs.IdField.AutoTest.MainOperatingMode.FLD_AT_MAIN_MODE_LS;
                
                m_connection.ReadField(TAG_LS_FIBER_TYPE, ref data);
                m_light_source_fiber_type = data[4];
                
                m_connection.ReadField(TAG_LS_OP_MODE, ref data);
                m_light_source_operating_mode = data[4];
                m_op_mode_is_stale = false;
                
                m_connection.ReadField(TAG_LS_OUT_HZ, ref data);
                if (m_target_big_endian)
                    m_light_source_output_tone = big_endian.ToUInt16(data, 4);
                else
                    m_light_source_output_tone = little_endian.ToUInt16(data, 4);
                
                m_connection.ReadField(TAG_LS_WAVEID_INDEX, ref data);
                m_light_source_wavelength_index = data[4];
                
                m_connection.ReadField(TAG_LS_WAVEID_MODE, ref data);
                m_light_source_waveid_mode = data[4];

                // If the wavelength lists have no contents, read the target again.
                if (m_list_waves_sm.Count == 0 && m_list_waves_mm.Count == 0)
                    m_initialized = false;
                
                // Read the data from the target
                if (! m_initialized)
                {
                    // The byte order is set before TargetReadSettings because that method decodes
                    // the address, the length and the block with it. The wavelength lists are
                    // built only after the block is loaded, since they read from it.
                    RawConnection.ReadField(TAG_TARGET_ENDIAN_TYPE, ref data);
                    if (data[4] == 00)      // 0 is for big endian target, 1 is for little
                        m_target_big_endian = true;
                    else
                        m_target_big_endian = false;

                    TargetReadSettings();
                    ContextLoadSingleModeWavelengths();
                    ContextLoadMultiModeWavelengths();
                    m_initialized = true;
                }
            }
            catch (Exception e)
            {
                // Any failure deactivates and closes the port before rethrowing, so Active must be
                // set true again before retrying.
                Active = false;
                throw new Exception("Init LS Connnection failed: " + e.Message);
            }
        }
        
        /// <summary>
        /// read settings from target
        /// </summary>
        public void TargetReadSettings()
        {
            byte[] data_2 = new byte[512];
            byte[] data = null;
            // The factory object is reset here and again on any failure, so a failed read leaves
            // defaults rather than a partial mix.
            m_set_factory.SetDefault();
            
            try
            {
                // read settings from target
                RawConnection.ReadField(TAG_LS_VERIFY_ADDR, ref data);
                // The block's target address and length come from two verify fields; if the length
                // differs from the factory object's packed size, the read stops with an exception.
                UInt32 addr;
                if (m_target_big_endian)
                    addr = big_endian.ToUInt32(data, 4);
                else
                    addr = little_endian.ToUInt32(data, 4);
                
                RawConnection.ReadField(TAG_LS_VERIFY_LEN, ref data);
                UInt16 tgt_size;
                if (m_target_big_endian)
                    tgt_size = big_endian.ToUInt16(data, 4);
                else
                    tgt_size = little_endian.ToUInt16(data, 4);
                
                if (tgt_size != m_set_factory.MySizeInBytes) 
                    throw new Exception("LS factory size does not match target");
                
                // first load the user DCAC
                GetUserDac(0, 0, ref data_2, 0);
                // Bytes 0-15 of data_2 hold the eight user DAC values, two bytes each: fiber type
                // 0 indexes 0-3, then fiber type 1. The memory block is copied after them starting
                // at byte 16, and LoadFromByteArray reads both parts from offset 0.
                GetUserDac(0, 1, ref data_2, 2);
                GetUserDac(0, 2, ref data_2, 4);
                GetUserDac(0, 3, ref data_2, 6);
                GetUserDac(1, 0, ref data_2, 8);
                GetUserDac(1, 1, ref data_2, 10);
                GetUserDac(1, 2, ref data_2, 12);
                GetUserDac(1, 3, ref data_2, 14);
                
                // now read the NACs
                UInt16 read_index=0;
                // Reads in pieces of at most 32 bytes and advances both the index and the target
                // address by each piece; e.g. tgt_size 70 gives reads of 32, 32 and 6 at addr,
                // addr+32 and addr+64. Each request is 6 bytes: a 4-byte address then a 2-byte
                // length, both in target byte order.
                while (read_index < tgt_size)
                {
                    UInt16 will_read;
                    if ((tgt_size - read_index) > 32)
                        will_read = 32;
                    else
                    {
                        // In this branch tgt_size - read_index is at most 32, and subtracting in
                        // place keeps the value a UInt16 without a cast.
                        will_read = tgt_size;
                        will_read -= read_index;
                    }

                    if (m_target_big_endian)
                    {    
                        big_endian.CopyBytes(addr, m_con_write_buf, 0);
                        big_endian.CopyBytes(will_read, m_con_write_buf, 4);
                    }
                    else
                    {    
                        little_endian.CopyBytes(addr, m_con_write_buf, 0);
                        little_endian.CopyBytes(will_read, m_con_write_buf, 4);
                    }

                    RawConnection.ReadField(TAG_TARGET_BUFFER, m_con_write_buf, 6, ref data);
                    // copy it to the read buffer
                    for (int i=0; i<will_read; i++)
                        data_2[16+read_index+i] = data[4+i];
                    
                    read_index += will_read;
                    addr += will_read;
                }
                
                // load the serialized object
                m_set_factory.LoadFromByteArray(0, ref data_2, m_target_big_endian);
            }
            catch (Exception e)
            {
                m_set_factory.SetDefault();
                throw new Exception("LS TargetReadSettings failed: " + e.Message);
            }
        }
        
        /// <summary>
        /// write the settings to the target
        /// </summary>
        public void TargetWriteSettings()
        {
            byte[] data_2 = new byte[512];
            byte[] data = null;
            // first erase the factory settings
            try
            {
                // Erases the stored factory settings first; if this fails, nothing is written.
                RawConnection.SendCommand(CMD_LS_FACTORY_DEFAULTS, 200);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to erase factory settings in target: " + e.Message);
            }

            try
            {
                // The address and length are read again and checked against the packed size
                // exactly as in TargetReadSettings.
                RawConnection.ReadField(TAG_LS_VERIFY_ADDR, ref data);
                UInt32 addr;
                if (m_target_big_endian)
                    addr = big_endian.ToUInt32(data, 4);
                else
                    addr = little_endian.ToUInt32(data, 4);
                
                RawConnection.ReadField(TAG_LS_VERIFY_LEN, ref data);
                UInt16 tgt_size;
                if (m_target_big_endian)
                    tgt_size = big_endian.ToUInt16(data, 4);
                else
                    tgt_size = little_endian.ToUInt16(data, 4);
                

                if (tgt_size != m_set_factory.MySizeInBytes) 
                    throw new Exception("LS factory size does not match target");

                // first the user DCAC   
                try
                {
                    // Each fiber type's four DAC writes sit in their own try with errors
                    // discarded. A failure skips only the rest of that group, and the block write
                    // still runs.
                    CheckUserDacThenSend(m_set_factory.Cal_0_0,m_set_factory.UserDac_0_0,0,0);
                    CheckUserDacThenSend(m_set_factory.Cal_0_1,m_set_factory.UserDac_0_1,0,1);
                    CheckUserDacThenSend(m_set_factory.Cal_0_2,m_set_factory.UserDac_0_2,0,2);
                    CheckUserDacThenSend(m_set_factory.Cal_0_3,m_set_factory.UserDac_0_3,0,3);
                }
                catch {}
                try
                {
                    CheckUserDacThenSend(m_set_factory.Cal_1_0,m_set_factory.UserDac_1_0,1,0);
                    CheckUserDacThenSend(m_set_factory.Cal_1_1,m_set_factory.UserDac_1_1,1,1);
                    CheckUserDacThenSend(m_set_factory.Cal_1_2,m_set_factory.UserDac_1_2,1,2);
                    CheckUserDacThenSend(m_set_factory.Cal_1_3,m_set_factory.UserDac_1_3,1,3);
                }
                catch {}

                // serialize the settings
                m_set_factory.LoadToByteArray(0, ref data_2, m_target_big_endian);
                
                // now write the NAC
                UInt16 write_index=0;
                // Uses the same 32-byte chunking as the read. Each frame is the 6-byte address and
                // length header followed by the chunk, taken from data_2 starting at byte 16, so
                // m_con_write_buf needs at least 38 bytes; e.g. a 70-byte block is sent as frames
                // of 38, 38 and 12 bytes.
                while (write_index < tgt_size)
                {
                    UInt16 will_write;
                    if ((tgt_size - write_index) > 32)
                        will_write = 32;
                    else
                    {
                        will_write = tgt_size;
                        will_write -= write_index;
                    }
                    
                    if (m_target_big_endian)
                    {    
                        big_endian.CopyBytes(addr, m_con_write_buf, 0);
                        big_endian.CopyBytes(will_write, m_con_write_buf, 4);
                    }
                    else
                    {    
                        little_endian.CopyBytes(addr, m_con_write_buf, 0);
                        little_endian.CopyBytes(will_write, m_con_write_buf, 4);
                    }
                    
                    // copy it to the tx buffer
                    for (int i=0; i<will_write; i++)
                        m_con_write_buf[6+i] = data_2[16+write_index+i];
                    
                    RawConnection.WriteField(TAG_TARGET_BUFFER, m_con_write_buf, (ushort)(6 + will_write));
                    
                    write_index += will_write;
                    addr += will_write;
                }
            }
            catch (Exception e)
            {
                throw new Exception("LS TargetWriteSettings failed: " + e.Message);
            }
            
            // Save the settings in target factory
            try
            {
                // After the save command, TargetInit refreshes the live cached fields. Since
                // m_initialized stays true, it does not reread the block or rebuild the wavelength
                // lists unless both lists are empty.
                RawConnection.SendCommand(CMD_LS_FACTORY_SAVE, 200);
                TargetInit();
            }
            catch (Exception e)
            {
                throw new Exception("Unable to re-init target " + e.Message);
            }

        }

        /// <summary>
        /// Setting true opens the port if it is closed; setting false closes it if open. Either way
        /// the operating mode cache is marked stale. If opening or closing throws, m_active is
        /// forced false and the error is rethrown as an ArgumentException carrying only the
        /// message.
        /// </summary>
        public bool Active
        {
            get { return m_active; }
            set 
            {
                try
                {
                    m_active = value;
                
                    if (m_active)
                    {
                        if (! IsOpen)
                            this.Open();
                    }
                    else
                        if (IsOpen)
                            base.Close();
                
                    m_op_mode_is_stale = true;
                }
                catch (Exception e)
                {
                    m_active = false;
                    string msg = e.Message;
                    throw new ArgumentException(msg);
                }
            }
        }
        
        /// <summary>
        /// get the available wavelengths for multimode context
        /// </summary>
        public List<ushort> AvailMultiModeWaves
        {
            // Returns the internal list itself, so callers see it change when TargetInit rebuilds
            // it, and any edit they make changes this object's list.
            get { return m_list_waves_mm; }
        }
        
        /// <summary>
        /// get the available wavelengths for single-mode context
        /// </summary>
        public List<ushort> AvailSingleModeWaves
        {
            get { return m_list_waves_sm; }
        }
        
        /// <summary>
        /// Read/Write the fiber type variable from the target.  Makes sure the LS is in idle mode.
        /// </summary>
        public byte LightSourceFiberType
        {
            get {  return m_light_source_fiber_type; }
            set 
            {
                // When the cached mode is not 0, mode 0 is written before the fiber type. The
                // cached field is checked directly, so a stale cache is not refreshed first.
                if (m_light_source_operating_mode != 0)
                    LightSourceOperatingMode = 0;
                m_con_write_buf[0] = value;
                m_connection.WriteField(TAG_LS_FIBER_TYPE, m_con_write_buf, 1);
                
                m_light_source_fiber_type = value;
            }
        }
        
        /// <summary>
        /// Read/Write the operating mode.  See enum
        /// </summary>
        public byte LightSourceOperatingMode
        {
            get 
            {  
                // Reads from the target only when the stale flag is set, which happens after
                // Active changes; otherwise it returns the last value read or written.
                if (m_op_mode_is_stale)
                {
                    byte[] data = null;
                    m_connection.ReadField(TAG_LS_OP_MODE, ref data);
                    m_light_source_operating_mode = data[4];
                    m_op_mode_is_stale = false;
                }
                return m_light_source_operating_mode; 
            }
            set 
            {
                // The cache is assigned only after WriteField returns, so a write that throws
                // leaves the previous mode cached; the other setters below follow the same order.
                byte[] data = new byte[1];
                data[0] = value;
                m_connection.WriteField(TAG_LS_OP_MODE, data, 1);
                m_light_source_operating_mode = value;
            }
        }
        
        /// <summary>
        /// Read/Write access to the output tone (modulating Hz)
        /// </summary>
        public ushort LightSourceOutputTone
        {
            get {  return m_light_source_output_tone; }
            set 
            {
                // The 16-bit tone is sent as a two-byte payload in target byte order.
                if (m_target_big_endian)
                    big_endian.CopyBytes(value, m_con_write_buf, 0);
                else
                    little_endian.CopyBytes(value, m_con_write_buf, 0);
                m_connection.WriteField(TAG_LS_OUT_HZ, m_con_write_buf, 2);
                m_light_source_output_tone = value;
            }
        }
        
        /// <summary>
        /// Read/Write access to the wavelength index for the target
        /// </summary>
        public byte LightSourceWavelengthIndex
        {
            get {  return m_light_source_wavelength_index; }
            set 
            {
                m_con_write_buf[0] = value;
                m_connection.WriteField(TAG_LS_WAVEID_INDEX, m_con_write_buf, 1);
                m_light_source_wavelength_index = value;
            }
        }
        
        /// <summary>
        /// Read/Write access to the waveid target mode.
        /// </summary>
        public byte LightSourceWaveIdMode
        {
            get {  return m_light_source_waveid_mode; }
            set 
            {
                m_con_write_buf[0] = value;
                m_connection.WriteField(TAG_LS_WAVEID_MODE, m_con_write_buf, 1);
                m_light_source_waveid_mode = value;
            }
        }

        // -- properties -------------------------------------------------------

        /// <summary>
        /// Read access to the target settings
        /// </summary>
        public Set_LsFactory TargetSettings
        {
            // Returns the live factory object, so edits made through it are exactly what
            // TargetWriteSettings serializes and sends.
            get {  return m_set_factory; }
        }

    }
}
