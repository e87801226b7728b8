using System;

namespace Jalvinor.CF.DigitalProtocol
{
    /// <summary>
    /// This is a class to hold the wave id data for all the different wave id modes
    /// </summary>
    [global::System.Serializable]
    public class Set_LsWaveIdSetOfModes : Set_Base
    {
        Set_LsWaveIdOneMode m_single;
        Set_LsWaveIdOneMode m_dual;
        Set_LsWaveIdOneMode m_triple;
        Set_LsWaveIdOneMode m_quad;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Set_LsWaveIdSetOfModes()
        {
            m_single = new Set_LsWaveIdOneMode();
            m_dual = new Set_LsWaveIdOneMode();
            m_triple = new Set_LsWaveIdOneMode();
            m_quad = new Set_LsWaveIdOneMode();
            SetDefault();
        }


        /// <summary>
        /// Sets all the basic data to default values.
        /// </summary>
        public sealed override void SetDefault()
        {
            m_single.SetDefault();
            m_dual.SetDefault();
            m_triple.SetDefault();
            m_quad.SetDefault();
        }


        /// <summary>
        /// Used to copy the contents of another object into this one
        /// </summary>
        /// <param name="sourceObj">The object to copy data from</param>
        public override void Copy(object sourceObj)
        {
            Set_LsWaveIdSetOfModes sourceSet = sourceObj as Set_LsWaveIdSetOfModes;
            m_single.Copy(sourceSet.Set_Single);
            m_dual.Copy(sourceSet.Set_Dual);
            m_triple.Copy(sourceSet.Set_Triple);
            m_quad.Copy(sourceSet.Set_Quad);
        }


        /// <summary>
        /// Loads the data from the supplied stream into internal variables
        /// </summary>
        /// <param name="nOffset">The location in the supplied buffer space to read the data from</param>
        /// <param name="buffer">The location to send the data to read the stream from</param>
        /// <param name="bigendian">True will interpret the data in the byte buffer as big endian</param>
        /// <returns>Returns the number of bytes loaded from the stream</returns>
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // Note that each class puts the data into it's own internal byte array buffer, not the user supplied one
            nOffset += m_single.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_dual.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_triple.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_quad.LoadFromByteArray(nOffset, ref buffer, bigendian);
            return MySizeInBytes;
        }


        /// <summary>
        /// Loads the data from the internal data into the user supplied buffer
        /// </summary>
        /// <param name="nOffset">The index into the supplied buffer to start storing the data into</param>
        /// <param name="buffer">The buffer to store the interpreted data into</param>
        /// <param name="bigendian">True = encode data as big endian before storing the data in the buffer</param>
        /// <returns>Returns the number of bytes stored</returns>
        public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            nOffset += m_single.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_dual.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_triple.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_quad.LoadToByteArray(nOffset, ref buffer, bigendian);
            return MySizeInBytes;
        }


        /// <summary>
        /// Returns the number of bytes stored in the "payload" container
        /// </summary>
        public int MySizeInBytes
        {
            get
            {
                int nSize = m_single.MySizeInBytes * 4;  // Note that we assume each mode is the same size!
                return nSize;
            }
        }


        /// <summary>
        /// The settings for single wave ID mode
        /// </summary>
        public Set_LsWaveIdOneMode Set_Single
        {
            get { return m_single; }
            set { m_single = value; }
        }


        /// <summary>
        /// The settings for dual wave ID mode
        /// </summary>
        public Set_LsWaveIdOneMode Set_Dual
        {
            get { return m_dual; }
            set { m_dual = value; }
        }


        /// <summary>
        /// The settings for triple wave ID mode
        /// </summary>
        public Set_LsWaveIdOneMode Set_Triple
        {
            get { return m_triple; }
            set { m_triple = value; }
        }


        /// <summary>
        /// The settings for quad wave ID mode
        /// </summary>
        public Set_LsWaveIdOneMode Set_Quad
        {
            get { return m_quad; }
            set { m_quad = value; }
        }
    }
}
