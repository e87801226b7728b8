/*
 * Carries one received frame's bytes, unstuffed and without the checksum byte, as Frame raises
 * them; the array is stored and returned without copying.
 */
namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// Holds the data of a received frame.
	/// </summary>
    public class RawFrameData
    {
		/// <summary>
		/// Create a message holder from the frame data.
		/// </summary>
		/// <param name="data">The frame data.</param>
		public RawFrameData(byte[] data)
		{
			m_data=data;
		}

		private byte[] m_data;

		/// <summary>
		/// The data of the frame.
		/// </summary>
		public byte[] Data
		{
			get {return m_data;}		
		}
	}
}
