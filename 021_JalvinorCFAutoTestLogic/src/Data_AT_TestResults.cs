/*
 * Holds one fiber's test results in the layout the firmware sends: a 7-byte header with the length
 * gain, setup latch, raw length count and error code, then four 10-byte wave records in the order
 * WaveComm, WaveAlt1, WaveAlt2, WaveAlt3. LoadFromByteArray parses that layout from a buffer and
 * LoadToByteArray writes it back. Both hand the wave records to Data_AT_1Wave and pass the same
 * byte-order flag down, so one record never mixes orders. MySizeInBytes reports the 47 bytes both
 * methods cover. ErrorCodeString turns the stored error byte into text by matching it against
 * ATFirmwareTestErrors.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Util.Conversion;


namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// This class contains the 7 bytes that the firmware sends preceeding the other data result values.
    /// Byte 0 is the length gain, byte 1 the setup latch, bytes 2 to 5 the raw length count
    /// and byte 6 the testing error code.
    /// This class then holds that data, plus each of the 4 waves supported.
    /// <seealso cref="Jalvinor.CF.DigitalProtocol.ObjectSerializer"/>
    /// </summary>
    [Serializable()]
    public class Data_AT_TestResults : Set_Base
    {
        ///////////////////////////////////////////////////////////////////////////
        #region Fields

#pragma warning disable 414
        private const int MY_SIZE_IN_BYTES = 7;
#pragma warning restore 414

        /// <summary>
        /// The field order here differs from the byte layout: in the buffer the error code comes
        /// last, at offset 6, after the 4-byte count.
        /// </summary>
        private byte m_length_gain;		/// <summary>ENUM 0 Gain bits for this wave in ENUM_hardware_gain_length_bits format. For reporting purposes only. Not used for testing.</summary>
        private byte m_setup_latch;		/// <summary>ENUM 1 Latch bits for this setup in ENUM_hardware_setup_latch_bits format. For reporting purposes only. Not used for testing.</summary>
        /// <summary>
        /// Held as a byte, so only 0 to 255 fit, and ErrorCodeString gives text for 1 to 14 only.
        /// </summary>
        private byte m_error_code;		/// <summary>UINT8 2 Error condition, from ENUM_error_code above.</summary>
        /// <summary>
        /// Read from and written to offsets 2 to 5 of the record, in the byte order chosen by the
        /// caller.
        /// </summary>
        private uint m_length_raw;		/// <summary>UINT32 3+4+5+6 Raw distance units counted by DAC number of clock.</summary>

        // The 4 different wave loss test results
        private Data_AT_1Wave m_wave_comm; 	/// <summary>Utility - the common test data between the two sub units for 39 bytes.</summary>
        private Data_AT_1Wave m_wave_alt1;	/// <summary>Utility - the common test data between the two sub units for 39 bytes.</summary>
        private Data_AT_1Wave m_wave_alt2;	/// <summary>Utility - the common test data between the two sub units for 39 bytes.</summary>
        /// <summary>
        /// The four wave slots are parsed and written in this fixed order. Swapping two of the load
        /// calls would put results into the wrong slot.
        /// </summary>
        private Data_AT_1Wave m_wave_alt3;	/// <summary>Utility - the common test data between the two sub units for 39 bytes.</summary>




        #endregion

        ///////////////////////////////////////////////////////////////////////////
        #region Construction and Startup


        /// <summary>
        /// Constructor. Creates the embedded wave result classes and sets the default values.
        /// </summary>
        public Data_AT_TestResults()
        {
            // create any embedded classes (that have rule attributes) in their place holder reference members.
            m_wave_comm = new Data_AT_1Wave(); 	// place holder to an actual class
            m_wave_alt1 = new Data_AT_1Wave();	// place holder to an actual class
            m_wave_alt2 = new Data_AT_1Wave();	// place holder to an actual class
            // All four wave objects must exist before the SetDefault call below, which resets each
            // of them.
            m_wave_alt3 = new Data_AT_1Wave();	// place holder to an actual class


            // Set the start default values through the IObjectSerialize interface
            this.SetDefault();

        } // constructor


        /// <summary>
        /// Set (or reset) the default values of the properties of this object.
        /// </summary>
        public override void SetDefault()
        {
            // All header values reset to zero, and an error byte of 0 is None, which
            // ErrorCodeString reports as an empty string.
            m_length_gain = 0;		/// <summary>ENUM 0 Gain bits for this wave in ENUM_hardware_gain_length_bits format. For reporting purposes only. Not used for testing.</summary>
            m_setup_latch = 0;		/// <summary>ENUM 1 Latch bits for this setup in ENUM_hardware_setup_latch_bits format. For reporting purposes only. Not used for testing.</summary>
            m_length_raw = 0;		/// <summary>UINT32 3+4+5+6 Raw distance units counted by DAC number of clock.</summary>
            m_error_code = 0;		// /< 8bit ENUM datatype - see enum_error_code.

            // embedded class members - must make sure the classes embedded are inited themselves.
            m_wave_comm.SetDefault();
            m_wave_alt1.SetDefault();
            m_wave_alt2.SetDefault();
            m_wave_alt3.SetDefault();
        } // method


        /// <summary>
        /// Reads copyData's private fields directly, which C# allows within the same class, then
        /// copies each wave into this object's own wave instances. A null or wrongly typed argument
        /// leaves copyData null and throws NullReferenceException on the first field read.
        /// </summary>
        public override void Copy(object sourceObj)
        {
            // cast arg to class type.
            Data_AT_TestResults copyData = sourceObj as Data_AT_TestResults;

            // value members
            m_length_gain = copyData.m_length_gain;			/// <summary>ENUM 0 Gain bits for this wave in ENUM_hardware_gain_length_bits format. For reporting purposes only. Not used for testing.</summary>
            m_setup_latch = copyData.m_setup_latch;			/// <summary>ENUM 1 Latch bits for this setup in ENUM_hardware_setup_latch_bits format. For reporting purposes only. Not used for testing.</summary>
            m_length_raw = copyData.m_length_raw;			/// <summary>UINT32 3+4+5+6 Raw distance units counted by DAC number of clock.</summary>
            m_error_code = copyData.m_error_code;			/// <summary>8bit ENUM datatype - see enum_error_code.</summary>

            // embedded class members - must make sure the classes embedded are copied.
            m_wave_comm.Copy(copyData.WaveComm);
            m_wave_alt1.Copy(copyData.WaveAlt1);
            m_wave_alt2.Copy(copyData.WaveAlt2);
            m_wave_alt3.Copy(copyData.WaveAlt3);



        } // method


        /// <summary>
        /// Parses one record starting at nOffset, and the buffer must hold MySizeInBytes, 47, bytes
        /// from there on. Example with nOffset 100: the header takes bytes 100 to 106, the waves
        /// start at 107, 117, 127 and 137, and the record ends before 147.
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            m_length_gain = buffer[nOffset];
            m_setup_latch = buffer[nOffset + 1];
            // Only the 4-byte count needs the byte-order choice; the three single bytes read the
            // same either way.
            if (bigendian)
            {
                m_length_raw = big_endian.ToUInt32(buffer, nOffset + 2);
            }
            else
            {
                m_length_raw = little_endian.ToUInt32(buffer, nOffset + 2);
            }
            m_error_code = buffer[nOffset + 6];

            // Moves past the 7 header bytes. nOffset is a value parameter, so this changes only
            // the local copy and the caller's offset is untouched.
            nOffset += 7;

            // Each wave reads its 10 bytes at the current offset and returns that size, which
            // moves the offset on to the next wave.
            nOffset += m_wave_comm.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave_alt1.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave_alt2.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave_alt3.LoadFromByteArray(nOffset, ref buffer, bigendian);

            // Returns the record size, 47, rather than the final offset, so a caller reading
            // several records must add this to its own offset.
            return this.MySizeInBytes;
        } // method


        /// <summary>
        /// Loads the object data into a buffer, for serializing to a series of raw bytes.
        /// </summary>
        /// <param name="nOffset"></param>
        /// <param name="buffer"></param>
        /// <param name="bigendian"></param>
        /// <returns></returns>
        public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // Uses the same offsets and wave order as LoadFromByteArray, so the two must change
            // together. The buffer must already have room for 47 bytes from nOffset, since nothing
            // here resizes it.
            buffer[nOffset] = m_length_gain;
            buffer[nOffset + 1] = m_setup_latch;
            if (bigendian)
            {
                big_endian.CopyBytes(m_length_raw, buffer, nOffset + 2);
            }
            else
            {
                little_endian.CopyBytes(m_length_raw, buffer, nOffset + 2);
            }
            buffer[nOffset + 6] = m_error_code;

            nOffset += 7;

            nOffset += m_wave_comm.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave_alt1.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave_alt2.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave_alt3.LoadToByteArray(nOffset, ref buffer, bigendian);
            // Same return convention as LoadFromByteArray: the size written, 47, not the end
            // offset.
            return this.MySizeInBytes;
        } // method

        #endregion

        ///////////////////////////////////////////////////////////////////////////
        #region Properties

        /// <summary>
        /// Determines the size (in bytes) of the internal embedded structure for message packing
        /// and serialization purposes.
        /// </summary>
        public int MySizeInBytes
        {
            get
            {
                // Header plus four waves: 7 + 4 × 10 = 47 bytes.
                int nRet = MY_SIZE_IN_BYTES;
                nRet += m_wave_comm.MySizeInBytes;
                nRet += m_wave_alt1.MySizeInBytes;
                nRet += m_wave_alt2.MySizeInBytes;
                nRet += m_wave_alt3.MySizeInBytes;

                return nRet;
            }
        }



        ///<summary>ENUM 0 Gain bits for this wave in ENUM_hardware_gain_length_bits format. For reporting purposes only. Not used for testing.</summary>
        public byte LengthGain
        {
            get
            {
                return m_length_gain;
            }
            set
            {
                m_length_gain = value;
            }
        }
        ///<summary>ENUM 1 Latch bits for this setup in ENUM_hardware_setup_latch_bits format. For reporting purposes only. Not used for testing.</summary>
        public byte SetupLatch
        {
            get
            {
                return m_setup_latch;
            }
            set
            {
                m_setup_latch = value;
            }
        }
        ///<summary>ENUM 2 Error condition, from ENUM_error_code above.</summary>
        public byte ErrorCode
        {
            get
            {
                return m_error_code;
            }
            set
            {
                m_error_code = value;
            }
        }


        ///<summary>ENUM common Loss and Length Gain results.</summary>
        public Data_AT_1Wave WaveComm
        {
            get
            {
                return m_wave_comm;
            }
            set
            {
                // The wave setters store the caller's object by reference. A null value makes the
                // next SetDefault, Copy, load or MySizeInBytes call throw NullReferenceException.
                m_wave_comm = value;
            }
        }
        ///<summary>ENUM Loss Gain results for one Alternate wave.</summary>
        public Data_AT_1Wave WaveAlt1
        {
            get
            {
                return m_wave_alt1;
            }
            set
            {
                m_wave_alt1 = value;
            }
        }
        ///<summary>ENUM Loss Gain results for one Alternate wave.</summary>
        public Data_AT_1Wave WaveAlt2
        {
            get
            {
                return m_wave_alt2;
            }
            set
            {
                m_wave_alt2 = value;
            }
        }
        ///<summary>ENUM Loss Gain results for one Alternate wave.</summary>
        public Data_AT_1Wave WaveAlt3
        {
            get
            {
                return m_wave_alt3;
            }
            set
            {
                m_wave_alt3 = value;
            }
        }

        /// <summary>
        /// Get description of the error code reported by the firmware, from the enum
        /// values here. There is no set method.
        /// </summary>
        public string ErrorCodeString
        {
            get
            {
                string str = string.Empty;

                // The byte is promoted to int and matched against the enum values cast to int.
                // None, ErrorUnknown and any byte outside 1 to 14 match no case and give an empty
                // string.
                switch (m_error_code)
                {
                    // Example: an error byte of 7 equals
                    // (int)ATFirmwareTestErrors.CommandLengthSend, the eighth member counting None
                    // as 0, and yields "Unable to send the Length command".
                    case (int)ATFirmwareTestErrors.CommandStartSend:
                        str = "Unable to send the Loss command";
                        break;
                    case (int)ATFirmwareTestErrors.CommandStartNotBusy:
                        str = "Loss Wait was not busy";
                        break;
                    case (int)ATFirmwareTestErrors.CommandStartInbox:
                        str = "Loss Wait Other";
                        break;
                    case (int)ATFirmwareTestErrors.CommandStartTimeout:
                        str = "Loss Wait Timeout";
                        break;
                    case (int)ATFirmwareTestErrors.CommandStartContent:
                        str = "Loss Wait Content";
                        break;
                    case (int)ATFirmwareTestErrors.GetLossRemote:
                        str = "Read results from remote failure";
                        break;
                    case (int)ATFirmwareTestErrors.CommandLengthSend:
                        str = "Unable to send the Length command";
                        break;
                    case (int)ATFirmwareTestErrors.CommandLengthNotBusy:
                        str = "Length Wait was not busy";
                        break;
                    case (int)ATFirmwareTestErrors.CommandLengthInbox:
                        str = "Length Wait Other";
                        break;
                    case (int)ATFirmwareTestErrors.CommandLengthTimeout:
                        str = "Length Wait Timeout";
                        break;
                    case (int)ATFirmwareTestErrors.CommandLengthContent:
                        str = "Length Wait Content";
                        break;
                    case (int)ATFirmwareTestErrors.LengthTimeout:
                        str = "Length timeout from FPGA";
                        break;
                    case (int)ATFirmwareTestErrors.LengthNoPulse:
                        str = "NO_PULSE set";
                        break;
                    case (int)ATFirmwareTestErrors.BadState:
                        str = "State machine in unknown state";
                        break;
                }
                return str;
            }
        }


        /// <summary>
        /// NOTE: This is NOT related to AT-32.
        /// As mentioned above, we are getting this data in one of two of the localU or
        /// around and beck units (so same as shown above). The length time decay time
        /// is count up from a 12.5 Mhz clock, so the buttes are counted events, to be
        /// converted to time or distance. To convert to some time unit X,
        /// the equation is (Length_raw / 12.5Mhz)/X.
        /// </summary>
        public uint LengthRawCnts
        {
            get
            {
                // At 12.5 MHz each count is 80 ns, so a raw value of 12500 corresponds to 1 ms.
                return m_length_raw;
            }
            set
            {
                m_length_raw = value;
            }
        }


        #endregion

    } // class Data_AT_TestResults
} // namespace
