/*
 * Holds one wave ID mode's settings and packs them to or from a byte buffer: a mode byte, an
 * update rate and four Set_LsWaveIdSingle entries. In the packed layout the mode sits at offset 0,
 * the update rate at 1-2 in the requested byte order, and the four entries follow back to back.
 * Each entry is placed at an offset advanced by the size the previous entry's Load method
 * returned.
 */
using System;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
    /// <summary>
    /// Wave ID settings for one mode.
    /// </summary>
    [Serializable()]
    public class Set_LsWaveIdOneMode : Set_Base
    {

        byte m_mode;
        ushort m_update_rate_ms;
        /// <summary>
        /// The fields are numbered one to four but are exposed as WaveId_Wave0 to WaveId_Wave3.
        /// </summary>
        Set_LsWaveIdSingle m_wave1;
        Set_LsWaveIdSingle m_wave2;
        Set_LsWaveIdSingle m_wave3;
        Set_LsWaveIdSingle m_wave4;
        
        
        /// <summary>
        /// constructor
        /// </summary>
        public Set_LsWaveIdOneMode()
        {
            m_wave1 = new Set_LsWaveIdSingle();
            m_wave2 = new Set_LsWaveIdSingle();
            m_wave3 = new Set_LsWaveIdSingle();
            m_wave4 = new Set_LsWaveIdSingle();
            

            // The entries must exist before this call, because SetDefault resets each of them.
            SetDefault();
        }

        /// <summary>
        /// set values to a default state
        /// </summary>
        public override void SetDefault ()
        {
            m_mode = 0;
            m_update_rate_ms = 1000;
            m_wave1.SetDefault ();
            m_wave2.SetDefault ();
            m_wave3.SetDefault ();
            m_wave4.SetDefault ();
        }
        
        
        /// <summary>
        /// copy from another class
        /// </summary>
        public override void Copy (object sourceObj)
        {
            // sourceObj must be a Set_LsWaveIdOneMode: the as cast gives null for any other type,
            // and the next line then throws a NullReferenceException. The entries are copied into
            // this object's own sub-records rather than by taking the source's references.
            Set_LsWaveIdOneMode src = sourceObj as Set_LsWaveIdOneMode;
            m_mode = src.Mode;
            m_update_rate_ms = src.UpdateRate;
            m_wave1.Copy(src.WaveId_Wave0);
            m_wave2.Copy(src.WaveId_Wave1);
            m_wave3.Copy(src.WaveId_Wave2);
            m_wave4.Copy(src.WaveId_Wave3);
        }
        
        /// <summary>
        /// serialize
        /// </summary>
        public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // fill the buffer
            buffer[nOffset] = m_mode;
            if (bigendian)
                big_endian.CopyBytes(m_update_rate_ms, buffer, nOffset+1);
            else
                little_endian.CopyBytes(m_update_rate_ms, buffer, nOffset+1);

            // Skips the three header bytes; e.g. called at offset 10, the mode lands at 10, the
            // rate at 11-12, and the first entry starts at 13.
            nOffset += 3;
            nOffset += m_wave1.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave2.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave3.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_wave4.LoadToByteArray(nOffset, ref buffer, bigendian);
            // Returns the packed size, not the end offset, so the caller adds it to its own
            // offset.
            return MySizeInBytes;
        }
        
        /// <summary>
        /// deserialize
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // fill the buffer
            m_mode = buffer[nOffset];
            if (bigendian)
                m_update_rate_ms = big_endian.ToUInt16(buffer, nOffset+1);
            else
                m_update_rate_ms = little_endian.ToUInt16(buffer, nOffset+1);

            nOffset += 3;
            nOffset += m_wave1.LoadFromByteArray (nOffset, ref buffer, bigendian);
            nOffset += m_wave2.LoadFromByteArray (nOffset, ref buffer, bigendian);
            nOffset += m_wave3.LoadFromByteArray (nOffset, ref buffer, bigendian);
            nOffset += m_wave4.LoadFromByteArray (nOffset, ref buffer, bigendian);
            return MySizeInBytes;
        }

        /// <summary>
        /// return the size of this packed object
        /// </summary>
        public int MySizeInBytes
        {
            get { 
                // Counts m_wave1's size four times, so the total is right only while all four
                // entries pack to the same size; e.g. 5-byte entries give 4*5+3 = 23.
                int ret_val = (m_wave1.MySizeInBytes * 4);  // there are 4
                ret_val += 3;
                return ret_val; }
        }
        
        /// <summary>
        /// Read/Write access to the internal variables
        /// </summary>
        public byte Mode
        {
            get { return  m_mode;     }
            set { m_mode = value;     }
        }
        public ushort UpdateRate
        {
            get { return  m_update_rate_ms;     }
            set { m_update_rate_ms = value;     }
        }
        public Set_LsWaveIdSingle WaveId_Wave0
        {
            get { return  m_wave1;     }
            // The setters replace the reference, so the assigned object is shared with the caller
            // and receives later Copy and Load results.
            set { m_wave1 = value;     }
        }
        public Set_LsWaveIdSingle WaveId_Wave1
        {
            get { return  m_wave2;     }
            set { m_wave2 = value;     }
        }
        public Set_LsWaveIdSingle WaveId_Wave2
        {
            get { return  m_wave3;     }
            set { m_wave3 = value;     }
        }
        public Set_LsWaveIdSingle WaveId_Wave3
        {
            get { return  m_wave4;     }
            set { m_wave4 = value;     }
        }
    }
}
