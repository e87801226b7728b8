/*
 * Packs one wavelength and one calibration factor, two ushorts, into a 4-byte block: wavelength at
 * offset 0 and factor at offset 2. The byte order, big- or little-endian, is chosen per call. Both
 * Load methods return the fixed size so a container can advance its offset by it.
 */
using System;
using System.Xml.Serialization;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
    [System.Serializable]
	public class Set_OpmCalFactSingle: Set_Base 
    {
        /// <summary>
        /// Equals the two ushorts laid out below; callers advance their offset by this value.
        /// </summary>
        private const int MY_SIZE_IN_BYTES = 4;
	    private const int OFFSET_WAVELENGTH = 0;		//WORD
	    private const int OFFSET_CAL_FACTOR = 2;		//WORD

        ushort m_wavelength;
        ushort m_cal_factor;

        public Set_OpmCalFactSingle()
        {
            SetDefault();
        }
        public override void SetDefault()
        {
            m_wavelength = 0;
            m_cal_factor = 0;
        }
        public override void Copy(System.Object sourceObj)
        {
            // A source of another type gives null and throws on the first property read.
            Set_OpmCalFactSingle sourceThis = sourceObj as Set_OpmCalFactSingle; 

            m_wavelength = sourceThis.Wavelength;
            m_cal_factor = sourceThis.CalFactor;
        }

        /// <summary>
        /// Example: nOffset 10 writes the wavelength to bytes 10-11 and the factor to 12-13, then
        /// returns 4, so buffer needs room through nOffset+3.
        /// </summary>
        public int LoadToByteArray(int nOffset, ref byte [] buffer, bool bigendian)
        {
            if(bigendian)
            {            
                big_endian.CopyBytes(m_wavelength, buffer, nOffset);
		        big_endian.CopyBytes(m_cal_factor, buffer, nOffset + OFFSET_CAL_FACTOR);
            }
            else
            {
                little_endian.CopyBytes(m_wavelength, buffer, nOffset);
                little_endian.CopyBytes(m_cal_factor, buffer, nOffset + OFFSET_CAL_FACTOR);
            }
            return this.MySizeInBytes;
        }
        /// <summary>
        /// Overwrites both fields from the buffer and returns 4 whatever the byte order.
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref byte [] buffer, bool bigendian)
        {
            if(bigendian)
            {            
                m_wavelength = big_endian.ToUInt16(buffer, nOffset);
                m_cal_factor = big_endian.ToUInt16(buffer, nOffset + OFFSET_CAL_FACTOR);
            }
            else
            {
                m_wavelength = little_endian.ToUInt16(buffer, nOffset);
                m_cal_factor = little_endian.ToUInt16(buffer, nOffset + OFFSET_CAL_FACTOR);
            }
            return this.MySizeInBytes;
        }

        public int MySizeInBytes
        {
            get { return MY_SIZE_IN_BYTES; }
        }
        public ushort Wavelength
        {
            get { return m_wavelength; }
            set { m_wavelength = value; }
        }
        public ushort CalFactor
        {
            get { return m_cal_factor; }
            set { m_cal_factor = value; }
        }
    }
}
