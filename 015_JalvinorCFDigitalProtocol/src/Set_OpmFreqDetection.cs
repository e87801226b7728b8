/*
 * Holds frequency detection settings and serializes them to or from a byte buffer in either byte
 * order: a milliseconds-per-sample value, a minimum count and eight Set_OpmFreqDetSingle entries.
 * In the layout the 16-bit sample value sits at bytes 0-1 and the count at byte 2. The eight
 * entries then follow back to back, each at the offset advanced by the previous entry's returned
 * size.
 */
using System;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
    [Serializable()]
    public class Set_OpmFreqDetection : Set_Base
    {
        /// <summary>
        /// This size is fixed rather than computed from the entries: 51 = 3 header bytes + 8
        /// entries × 6. It matches the packed data only while each entry packs to 6 bytes.
        /// </summary>
        const int MY_SIZE_IN_BYTES = 51;

        ushort m_ms_per_sample;
        byte   m_min_count;
        Set_OpmFreqDetSingle m_Freq0;
        Set_OpmFreqDetSingle m_Freq1;
        Set_OpmFreqDetSingle m_Freq2;
        Set_OpmFreqDetSingle m_Freq3;
        Set_OpmFreqDetSingle m_Freq4;
        Set_OpmFreqDetSingle m_Freq5;
        Set_OpmFreqDetSingle m_Freq6;
        Set_OpmFreqDetSingle m_Freq7;
        
        
        /// <summary>
        /// constructor
        /// </summary>
        public Set_OpmFreqDetection()
        {
            // All eight entries are created before SetDefault, which resets each one.
            m_Freq0 = new Set_OpmFreqDetSingle();
            m_Freq1 = new Set_OpmFreqDetSingle();
            m_Freq2 = new Set_OpmFreqDetSingle();
            m_Freq3 = new Set_OpmFreqDetSingle();
            m_Freq4 = new Set_OpmFreqDetSingle();
            m_Freq5 = new Set_OpmFreqDetSingle();
            m_Freq6 = new Set_OpmFreqDetSingle();
            m_Freq7 = new Set_OpmFreqDetSingle();
            SetDefault();
        }

        /// <summary>
        /// set values to a default state
        /// </summary>
        public override void SetDefault ()
        {
            // Both header values default to zero, whereas Set_LsWaveIdOneMode defaults its update
            // rate to 1000.
            m_min_count       = 0;
            m_ms_per_sample   = 0;
            m_Freq0.SetDefault ();
            m_Freq1.SetDefault ();
            m_Freq2.SetDefault ();
            m_Freq3.SetDefault ();
            m_Freq4.SetDefault ();
            m_Freq5.SetDefault ();
            m_Freq6.SetDefault ();
            m_Freq7.SetDefault ();
        }
        
        /// <summary>
        /// copy from another class
        /// </summary>
        public override void Copy (object sourceObj)
        {
            // sourceObj must be a Set_OpmFreqDetection, since the as cast yields null for any
            // other type and the next line would then throw. The entries are copied into this
            // object's own instances.
            Set_OpmFreqDetection src = sourceObj as Set_OpmFreqDetection;
            m_ms_per_sample = src.NumberMsPerSample;
            m_min_count     = src.MinimumCount;
            m_Freq0.Copy    (src.Freq0);
            m_Freq1.Copy    (src.Freq1);
            m_Freq2.Copy    (src.Freq2);
            m_Freq3.Copy    (src.Freq3);
            m_Freq4.Copy    (src.Freq4);
            m_Freq5.Copy    (src.Freq5);
            m_Freq6.Copy    (src.Freq6);
            m_Freq7.Copy    (src.Freq7);
        }
        
        /// <summary>
        /// serialize
        /// </summary>
        public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // fill the buffer
            if (bigendian)
                big_endian.CopyBytes(m_ms_per_sample, buffer, nOffset);
            else
                little_endian.CopyBytes(m_ms_per_sample, buffer, nOffset);
            // The header puts the 16-bit value first and the byte at offset 2, the reverse of
            // Set_LsWaveIdOneMode, which puts its byte first.
            buffer[nOffset+2] = m_min_count;

            // e.g. at offset 20 the entries start at 23, and with 6-byte entries Freq7 starts at
            // 65 and the record ends at 71 = 20 + 51.
            nOffset += 3;
            nOffset += m_Freq0.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq1.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq2.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq3.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq4.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq5.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq6.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq7.LoadToByteArray(nOffset, ref buffer, bigendian);
            // Returns the fixed size rather than the offset reached, even if the entries advanced
            // by a different total.
            return MySizeInBytes;
        }
        
        /// <summary>
        /// deserialize
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // fill the buffer
            if (bigendian)
                m_ms_per_sample = big_endian.ToUInt16(buffer, nOffset);
            else
                m_ms_per_sample = little_endian.ToUInt16(buffer, nOffset);
            // Fields are read in exactly the order LoadToByteArray writes them, so the two methods
            // must change together.
            m_min_count = buffer[nOffset + 2];
            
            nOffset += 3;
            nOffset += m_Freq0.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq1.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq2.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq3.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq4.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq5.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq6.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_Freq7.LoadFromByteArray(nOffset, ref buffer, bigendian);
            return MySizeInBytes;
        }

        /// <summary>
        /// read access to the private variable for size in bytes
        /// </summary>
        public int MySizeInBytes
        {
            get { return MY_SIZE_IN_BYTES; }
        }
        
        /// <summary>
        /// Read/Write access to the internal variables
        /// </summary>
        public ushort NumberMsPerSample
        {
            get { return  m_ms_per_sample; }
            set { m_ms_per_sample = value; }
        }
        public byte MinimumCount
        {
            get { return  m_min_count;     }
            set { m_min_count     = value; }
        }
        public Set_OpmFreqDetSingle Freq0
        {
            get { return  m_Freq0;   }
            // The setters replace the reference, so the assigned entry is shared with the caller
            // and receives later Copy and Load results.
            set { m_Freq0 = value;   }
        }
        public Set_OpmFreqDetSingle Freq1
        {
            get { return  m_Freq1;   }
            set { m_Freq1 = value;   }
        }
        public Set_OpmFreqDetSingle Freq2
        {
            get { return  m_Freq2;   }
            set { m_Freq2 = value;   }
        }
        public Set_OpmFreqDetSingle Freq3
        {
            get { return  m_Freq3;   }
            set { m_Freq3 = value;   }
        }
        public Set_OpmFreqDetSingle Freq4
        {
            get { return  m_Freq4;   }
            set { m_Freq4 = value;   }
        }
        public Set_OpmFreqDetSingle Freq5
        {
            get { return  m_Freq5;   }
            set { m_Freq5 = value;   }
        }
        public Set_OpmFreqDetSingle Freq6
        {
            get { return  m_Freq6;   }
            set { m_Freq6 = value;   }
        }
        public Set_OpmFreqDetSingle Freq7
        {
            get { return  m_Freq7;   }
            set { m_Freq7 = value;   }
        }
   }
}
