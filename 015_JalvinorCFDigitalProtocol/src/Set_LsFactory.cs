/*
 * Holds one block of factory settings (eight 16-bit user DAC values, eight calibration sub-blocks
 * and one wave-id sub-block) and converts it to and from a byte buffer. The constructor builds
 * every sub-object and then resets everything through SetDefault. SetDefault, Copy and both byte
 * methods then work on those same sub-objects in place. The byte layout is fixed: the eight DAC
 * values come first in field order, then the calibration blocks from 0_0 to 1_3, then the wave-id
 * block. One endianness flag is passed down so the whole block uses one byte order.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
    [Serializable]
    public class Set_LsFactory : Set_Base
    {
        /// <summary>
        /// Calibration sub-blocks, in two groups of four. Their declaration order does not matter,
        /// but the order in which the byte methods visit them defines the wire layout.
        /// </summary>
        private Set_LsCalFactSingle m_cal_0_0;
        private Set_LsCalFactSingle m_cal_0_1;
        private Set_LsCalFactSingle m_cal_0_2;
        private Set_LsCalFactSingle m_cal_0_3;

        private Set_LsCalFactSingle m_cal_1_0;
        private Set_LsCalFactSingle m_cal_1_1;
        private Set_LsCalFactSingle m_cal_1_2;
        private Set_LsCalFactSingle m_cal_1_3;


        /// <summary>
        /// Total length reported for the block. It is assumed to equal the 16 DAC bytes plus the
        /// sizes of all nine sub-blocks, because both byte methods return it instead of the offset
        /// they actually reached.
        /// </summary>
        private const int MY_SIZE_IN_BYTES = 168;


        /// <summary>
        /// Raw 16-bit values, each taking two bytes on the wire, in the same group-then-index order
        /// as the calibration fields.
        /// </summary>
        ushort m_user_dac_0_0;
        ushort m_user_dac_0_1;
        ushort m_user_dac_0_2;
        ushort m_user_dac_0_3;

        ushort m_user_dac_1_0;
        ushort m_user_dac_1_1;
        ushort m_user_dac_1_2;
        ushort m_user_dac_1_3;


        Set_LsWaveIdBothModes m_waveid_bothmodes;

        /// <summary>
        /// The sub-objects must exist before SetDefault runs, because SetDefault calls into each of
        /// them; reversing these steps would throw a NullReferenceException.
        /// </summary>
        public Set_LsFactory()
        {
            m_cal_0_0 = new Set_LsCalFactSingle();
            m_cal_0_1 = new Set_LsCalFactSingle();
            m_cal_0_2 = new Set_LsCalFactSingle();
            m_cal_0_3 = new Set_LsCalFactSingle();

            m_cal_1_0 = new Set_LsCalFactSingle();
            m_cal_1_1 = new Set_LsCalFactSingle();
            m_cal_1_2 = new Set_LsCalFactSingle();
            m_cal_1_3 = new Set_LsCalFactSingle();


            m_waveid_bothmodes = new Set_LsWaveIdBothModes();

            SetDefault(); 
        }

        


        /// <summary>
        /// Zeroes the DAC values and resets each existing sub-object in place rather than replacing
        /// it, so references handed out by the Cal and WaveId properties stay attached to this
        /// block.
        /// </summary>
        public override void SetDefault()
        {
            m_user_dac_0_0 = 0;
            m_user_dac_0_1 = 0;
            m_user_dac_0_2 = 0;
            m_user_dac_0_3 = 0;

            m_user_dac_1_0 = 0;
            m_user_dac_1_1 = 0;
            m_user_dac_1_2 = 0;
            m_user_dac_1_3 = 0;

            m_cal_0_0.SetDefault();
            m_cal_0_1.SetDefault();
            m_cal_0_2.SetDefault();
            m_cal_0_3.SetDefault();

            m_cal_1_0.SetDefault();
            m_cal_1_1.SetDefault();
            m_cal_1_2.SetDefault();
            m_cal_1_3.SetDefault();

            m_waveid_bothmodes.SetDefault();
        }

        /// <summary>
        /// Deep-copies field by field: DAC values are assigned, and sub-objects are filled through
        /// their own Copy, so this instance keeps its own child objects.
        /// </summary>
        public override void Copy(object sourceObj)
        {
            // The as cast yields null for any other type, so passing anything but a Set_LsFactory
            // fails with a NullReferenceException at the first property read below.
            Set_LsFactory src = sourceObj as Set_LsFactory;

            m_user_dac_0_0 = src.UserDac_0_0;
            m_user_dac_0_1 = src.UserDac_0_1;
            m_user_dac_0_2 = src.UserDac_0_2;
            m_user_dac_0_3 = src.UserDac_0_3;

            m_user_dac_1_0 = src.UserDac_1_0;
            m_user_dac_1_1 = src.UserDac_1_1;
            m_user_dac_1_2 = src.UserDac_1_2;
            m_user_dac_1_3 = src.UserDac_1_3;

            m_cal_0_0.Copy(src.Cal_0_0);
            m_cal_0_1.Copy(src.Cal_0_1);
            m_cal_0_2.Copy(src.Cal_0_2);
            m_cal_0_3.Copy(src.Cal_0_3);

            m_cal_1_0.Copy(src.Cal_1_0);
            m_cal_1_1.Copy(src.Cal_1_1);
            m_cal_1_2.Copy(src.Cal_1_2);
            m_cal_1_3.Copy(src.Cal_1_3);

            m_waveid_bothmodes.Copy(src.WaveId_BothModes);
        }

        /// <summary>
        /// Reads the block starting at nOffset and returns the fixed size, not the bytes actually
        /// consumed. For example, with nOffset 10 the DAC values occupy bytes 10 to 25, the first
        /// calibration block starts at 26, and the caller should place the next item at 178. The
        /// buffer must hold at least 168 bytes from nOffset, otherwise the helpers throw on an
        /// out-of-range read.
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref Byte[] buffer, bool bigendian)
        {
            // Only the DAC values are decoded here; the sub-blocks below choose their byte order
            // from the same flag.
            if (bigendian)
            {
                m_user_dac_0_0 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;
                m_user_dac_0_1 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;
                m_user_dac_0_2 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;
                m_user_dac_0_3 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;

                m_user_dac_1_0 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;
                m_user_dac_1_1 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;
                m_user_dac_1_2 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;
                m_user_dac_1_3 = big_endian.ToUInt16(buffer, nOffset);      nOffset += 2;
 
            }
            else
            {
                m_user_dac_0_0 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;
                m_user_dac_0_1 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;
                m_user_dac_0_2 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;
                m_user_dac_0_3 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;

                m_user_dac_1_0 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;
                m_user_dac_1_1 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;
                m_user_dac_1_2 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;
                m_user_dac_1_3 = little_endian.ToUInt16(buffer, nOffset);   nOffset += 2;
 
            }

            // Each sub-block reads from the running offset and reports its own length, which moves
            // the offset past it. The order here must match LoadToByteArray exactly, or the fields
            // end up swapped.
            nOffset += m_cal_0_0.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_0_1.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_0_2.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_0_3.LoadFromByteArray(nOffset, ref buffer, bigendian);

            nOffset += m_cal_1_0.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_1_1.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_1_2.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_1_3.LoadFromByteArray(nOffset, ref buffer, bigendian);

            nOffset += m_waveid_bothmodes.LoadFromByteArray(nOffset, ref buffer, bigendian);

            // nOffset is a local copy, so the advanced value is not passed back; callers only get
            // the constant.
            return MySizeInBytes;
        }


        /// <summary>
        /// Writes the block at nOffset in the same layout that LoadFromByteArray reads, with the
        /// flag choosing the byte order of every 16-bit value, including those inside the
        /// sub-blocks.
        /// </summary>
        public int LoadToByteArray(int nOffset, ref Byte[] buffer, bool bigendian)
        {
            if (bigendian)
            {
                big_endian.CopyBytes((System.UInt16)(m_user_dac_0_0), buffer, nOffset); nOffset += 2;
                big_endian.CopyBytes((System.UInt16)(m_user_dac_0_1), buffer, nOffset); nOffset += 2;
                big_endian.CopyBytes((System.UInt16)(m_user_dac_0_2), buffer, nOffset); nOffset += 2;
                big_endian.CopyBytes((System.UInt16)(m_user_dac_0_3), buffer, nOffset); nOffset += 2;

                big_endian.CopyBytes((System.UInt16)(m_user_dac_1_0), buffer, nOffset); nOffset += 2;
                big_endian.CopyBytes((System.UInt16)(m_user_dac_1_1), buffer, nOffset); nOffset += 2;
                big_endian.CopyBytes((System.UInt16)(m_user_dac_1_2), buffer, nOffset); nOffset += 2;
                big_endian.CopyBytes((System.UInt16)(m_user_dac_1_3), buffer, nOffset); nOffset += 2;
 
            }
            else
            {
                little_endian.CopyBytes((System.UInt16)(m_user_dac_0_0), buffer, nOffset); nOffset += 2;
                little_endian.CopyBytes((System.UInt16)(m_user_dac_0_1), buffer, nOffset); nOffset += 2;
                little_endian.CopyBytes((System.UInt16)(m_user_dac_0_2), buffer, nOffset); nOffset += 2;
                little_endian.CopyBytes((System.UInt16)(m_user_dac_0_3), buffer, nOffset); nOffset += 2;

                little_endian.CopyBytes((System.UInt16)(m_user_dac_1_0), buffer, nOffset); nOffset += 2;
                little_endian.CopyBytes((System.UInt16)(m_user_dac_1_1), buffer, nOffset); nOffset += 2;
                little_endian.CopyBytes((System.UInt16)(m_user_dac_1_2), buffer, nOffset); nOffset += 2;
                little_endian.CopyBytes((System.UInt16)(m_user_dac_1_3), buffer, nOffset); nOffset += 2;
            }

            // Each sub-block writes at the running offset and its returned length moves the offset
            // on to the next sub-block.
            nOffset += m_cal_0_0.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_0_1.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_0_2.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_0_3.LoadToByteArray(nOffset, ref buffer, bigendian);

            nOffset += m_cal_1_0.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_1_1.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_1_2.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_cal_1_3.LoadToByteArray(nOffset, ref buffer, bigendian);

            m_waveid_bothmodes.LoadToByteArray(nOffset, ref buffer, bigendian);      // don't increment beyond last one just in case
 
            // Same constant as the reader returns, so a caller that chains several blocks advances
            // by 168 whether reading or writing.
            return MySizeInBytes;
        }


        /// <summary>
        /// Read-only view of the fixed length, used as the return value of both byte methods.
        /// </summary>
        public int MySizeInBytes
        {
            get { return MY_SIZE_IN_BYTES; }
        }

        /// <summary>
        /// Plain accessors with no range check; any 16-bit value is stored and written as is.
        /// </summary>
        public UInt16 UserDac_0_0
        {
            get { return m_user_dac_0_0; }
            set { m_user_dac_0_0 = value; }
        }

        public UInt16 UserDac_0_1
        {
            get { return m_user_dac_0_1; }
            set { m_user_dac_0_1 = value; }
        }

        public UInt16 UserDac_0_2
        {
            get { return m_user_dac_0_2; }
            set { m_user_dac_0_2 = value; }
        }

        public UInt16 UserDac_0_3
        {
            get { return m_user_dac_0_3; }
            set { m_user_dac_0_3 = value; }
        }

        public UInt16 UserDac_1_0
        {
            get { return m_user_dac_1_0; }
            set { m_user_dac_1_0 = value; }
        }

        public UInt16 UserDac_1_1
        {
            get { return m_user_dac_1_1; }
            set { m_user_dac_1_1 = value; }
        }

        public UInt16 UserDac_1_2
        {
            get { return m_user_dac_1_2; }
            set { m_user_dac_1_2 = value; }
        }

        public UInt16 UserDac_1_3
        {
            get { return m_user_dac_1_3; }
            set { m_user_dac_1_3 = value; }
        }

        /// <summary>
        /// These setters replace the sub-object reference itself. A null value would later break
        /// SetDefault, Copy and both byte methods, which all call into each sub-block.
        /// </summary>
        public Set_LsCalFactSingle Cal_0_0 { get { return m_cal_0_0; } set { m_cal_0_0 = value; } }

        public Set_LsCalFactSingle Cal_0_1 { get { return m_cal_0_1; } set { m_cal_0_1 = value; } }



        public Set_LsCalFactSingle Cal_0_2 { get { return m_cal_0_2; } set { m_cal_0_2 = value; } }

        public Set_LsCalFactSingle Cal_0_3 { get { return m_cal_0_3; } set { m_cal_0_3 = value; } } 


        public Set_LsCalFactSingle Cal_1_0 { get { return m_cal_1_0; } set { m_cal_1_0 = value; }}

        public Set_LsCalFactSingle Cal_1_1 { get { return m_cal_1_1; } set { m_cal_1_1 = value; }}



        public Set_LsCalFactSingle Cal_1_2 { get { return m_cal_1_2; } set { m_cal_1_2 = value; } }

        public Set_LsCalFactSingle Cal_1_3 { get { return m_cal_1_3; } set { m_cal_1_3 = value; } }

        /// <summary>
        /// The wave-id block is the last item in the layout, after all eight calibration blocks.
        /// Like the Cal properties, it must stay non-null.
        /// </summary>
        public Set_LsWaveIdBothModes WaveId_BothModes { get { return m_waveid_bothmodes; } set { m_waveid_bothmodes = value; } }
    }
}
