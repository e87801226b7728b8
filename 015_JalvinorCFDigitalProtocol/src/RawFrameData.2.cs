namespace Jalvinor.CF.DigitalProtocol
{
    /// <summary>
    /// A container for raw frame data
    /// </summary>
    public class RawFrameData
    {
        private byte[] m_data;

        /// <summary>
        /// This sets the data in the container
        /// </summary>
        /// <param name="data">The new set of data</param>
        public RawFrameData(byte[] data)
        {
            m_data = data;
        }


        /// <summary>
        /// The data in the container
        /// </summary>
        public byte[] Data
        {
            get { return m_data; }
        }
    }
}
