/*
 * Holds one wavelength's loss result as the firmware sends it: a 2-byte wavelength value followed
 * by two 4-byte floats for main-to-remote and remote-to-main loss, 10 bytes in all.
 * LoadFromByteArray and LoadToByteArray read and write those fields at fixed offsets in either
 * byte order. Both always report the fixed size, so Data_AT_TestResults can step from one wave
 * record to the next.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// This class holds the 10 bytes of loss test results the firmware sends for one wave:
	/// the literal wavelength, followed by the main to remote and the remote to main loss.
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.ObjectSerializer"/>
	/// </summary>
	[Serializable ()]
	public class Data_AT_1Wave : Set_Base
	{
		///////////////////////////////////////////////////////////////////////////
		#region Fields

		private const int MY_SIZE_IN_BYTES = 10;
		/// <summary>
		/// Takes offsets 0 and 1 of the record; as a ushort it holds 0 to 65535.
		/// </summary>
		private ushort m_wavelength_literal; // a literal value describing the wacelenght used for the test, like value 1300 is 1300nm wavelength.
		private float m_main_to_remote_loss; // AT-32
		private float m_remote_to_main_loss; // AT-32


		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Construction and Startup


		/// <summary>
		/// Constructor. Sets the default values.
		/// </summary>
		public Data_AT_1Wave()
		{


			// Set the start default values through the IObjectSerialize interface
			this.SetDefault();

		} // constructor


		/// <summary>
		/// Set (or reset) the default values of the properties of this object.
		/// </summary>
		public override void SetDefault()
		{
			m_wavelength_literal = 0; // 30
			m_main_to_remote_loss = (float) 0.0;
			m_remote_to_main_loss = (float) 0.0;
		} // method


		/// <summary>
		/// A null or wrongly typed argument throws NullReferenceException on the first property
		/// read. All three values are plain value copies.
		/// </summary>
		public override void Copy(object sourceObj)
		{
			// cast arg to class type.
			Data_AT_1Wave copyData = sourceObj as Data_AT_1Wave;

			// value members
			m_wavelength_literal = copyData.WaveLengthLiteral; // 30
			m_main_to_remote_loss = copyData.M2R_Loss;
			m_remote_to_main_loss = copyData.R2M_Loss;

		} // method


		/// <summary>
		/// Reads the record at nOffset: the wavelength at nOffset, the main-to-remote loss at
		/// nOffset + 2 and the remote-to-main loss at nOffset + 6, so the buffer must hold 10 bytes
		/// from nOffset on. For example, 1300 is 0x0514, which arrives as 0x05 0x14 in big-endian
		/// order and as 0x14 0x05 in little-endian.
		/// </summary>
		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			if (bigendian)
			{
				m_wavelength_literal  = big_endian.ToUInt16(buffer, nOffset); // 30
				// The floats are 4-byte singles, which is why the second one starts 4 bytes after
				// the first.
				m_main_to_remote_loss = big_endian.ToSingle(buffer, nOffset + 2);
				m_remote_to_main_loss = big_endian.ToSingle(buffer, nOffset + 6);
			}
			else
			{
				m_wavelength_literal  = little_endian.ToUInt16(buffer, nOffset); // 30
				m_main_to_remote_loss = little_endian.ToSingle(buffer, nOffset + 2);
				m_remote_to_main_loss = little_endian.ToSingle(buffer, nOffset + 6);
			}
			// Returns the fixed 10 whatever the offset, and that is what the caller adds to
			// advance.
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
			// Writes with the same offsets and byte order as LoadFromByteArray. The buffer must
			// already have room for 10 bytes from nOffset, since nothing here resizes it.
			if (bigendian)
			{
				big_endian.CopyBytes(m_wavelength_literal, buffer, nOffset); // 30
				big_endian.CopyBytes(m_main_to_remote_loss, buffer, nOffset + 2);
				big_endian.CopyBytes(m_remote_to_main_loss, buffer, nOffset + 6);
			}
			else
			{
				little_endian.CopyBytes(m_wavelength_literal, buffer, nOffset); // 30
				little_endian.CopyBytes(m_main_to_remote_loss, buffer, nOffset + 2);
				little_endian.CopyBytes(m_remote_to_main_loss, buffer, nOffset + 6);
			}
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
				// A constant, since every field has a fixed width: 2 + 4 + 4 = 10.
				return MY_SIZE_IN_BYTES;
			}
		}



		/// <summary>
		/// A literal value describing the test wacelenght used for the loss test. Example: value 1300 is 1300nm wavelength.
		/// </summary>
		public ushort WaveLengthLiteral
		{
			get
			{
				return m_wavelength_literal;
			}
			set
			{
				m_wavelength_literal = value;
			}
		}
		/// <summary>
		/// This is AT-32 only - loss main unit tx to remote unit rx, in dB units times 1000.
		/// </summary>
		public float M2R_Loss
		{
			get
			{
				return m_main_to_remote_loss;
			}
			set
			{
				m_main_to_remote_loss = value;
			}
		}
		/// <summary>
		/// This is AT-32 only - loss remote unit tx to main unit rx, in dB units times 1000.
		/// </summary>
		public float R2M_Loss
		{
			get
			{
				return m_remote_to_main_loss;
			}
			set
			{
				m_remote_to_main_loss = value;
			}
		}




		#endregion

	} // class Data_AT_1Wave
} // namespace
