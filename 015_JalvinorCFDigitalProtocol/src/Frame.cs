/*
 * Converts between raw serial bytes and message frames. ProcessBytes is a state machine whose
 * flags and partial buffer persist between calls, so a frame split across several reads is still
 * assembled. Each complete frame that passes the checksum is raised through FrameReady without its
 * checksum byte, and a failing one raises BadChecksum. EncodeData goes the other way: it wraps a
 * message between start and end characters and escapes reserved bytes.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// Processes the serial stream and pulls out messages from it.
	/// Performs byte stuffing and checksum feature.
	/// </summary>
	public class Frame
	{
		//literal decedlaration (as class member) is aways static
   		public const int F_START_FRAMING_CHAR =0x7e;
		public const int F_END_FRAMING_CHAR=0x7d;
   		public const int F_BYTE_STUFF_CHAR=0x7c;
		/// <summary>
		/// An escaped byte is written as F_BYTE_STUFF_CHAR followed by the byte XOR 0x20, so 0x7E
		/// goes out as 0x7C 0x5E, and the receiver XORs it back.
		/// </summary>
		public const int F_BYTE_STUFF_MASK =0x20;

		public const int SIZEOF_MY_INPUT_BUFFER=512;
		public const int F_RET_ENCODE_FAIL=-4;

		public delegate void RawFrameDataEventHandler(object sender, RawFrameData data);

		public event RawFrameDataEventHandler FrameReady;

		protected virtual void OnFrameReady(RawFrameData data) {
			if (this.FrameReady != null) {
				this.FrameReady(this, data);
			}
		}

		public event EventHandler BadChecksum;

		protected virtual void OnBadChecksum() {
			try {
				if (this.BadChecksum != null) {
					this.BadChecksum(this, new EventArgs());
				}
			} catch(Exception) {
			}
		}

		private int m_iStartCharacterFound;
    	private int m_iLastWasStuff;
		private int m_iByteCounter;
		
		private byte[] byte_Building_Buffer =new byte[SIZEOF_MY_INPUT_BUFFER];

		/// <summary>
		/// Default Consructor.
		/// </summary>
		public Frame()
		{
			m_iStartCharacterFound=0;
			m_iLastWasStuff=0;
			m_iByteCounter=0;
   		}

		/// <summary>
		/// Process a series of bytes.
		/// </summary>
		/// <returns>00=Success , Not zero=Failure</returns>
		public int ProcessBytes(byte[] array)
		{
			for (int i=0;i<array.Length;i++)
			{
				byte b=array[i];

				// A start character always resets the frame and discards any partial bytes, even
				// in the middle of a frame.
				if (b==F_START_FRAMING_CHAR)
				{
					m_iStartCharacterFound=1;
					m_iByteCounter=0;
					m_iLastWasStuff=0;
				}
				else if (b==F_END_FRAMING_CHAR)
				{
					if (m_iStartCharacterFound==1)
     					{
						m_iStartCharacterFound=0;
 
						// A frame passes only when all its bytes, trailing checksum included, sum
						// to 0 mod 256, so a sender must end it with a matching byte; for example,
						// payload 0x01 0x02 needs 0xFD.
						if (m_iByteCounter>=1) 
						{
							// check the checksum
							if (CalcChecksum(byte_Building_Buffer,m_iByteCounter) != 0)
							{
								OnBadChecksum();
							}
							else
							{
								byte [] buffer=new byte[m_iByteCounter-1];

								for (int j=0; j<m_iByteCounter-1; j++)
								{
									buffer[j]= byte_Building_Buffer [j];
								}

								// Complete message received!
								RawFrameData data=new RawFrameData(buffer);
								
								// A handler exception propagates out of ProcessBytes and the rest
								// of the array goes unprocessed, whereas exceptions from
								// BadChecksum handlers are swallowed.
								OnFrameReady(data);
							}
						}
					}                                           
				}
				else if (b==F_BYTE_STUFF_CHAR)
				{
					m_iLastWasStuff=1;
				}
				else if (m_iStartCharacterFound==1)
				{
					if (m_iLastWasStuff==1)
					{
						b=(byte)(b^F_BYTE_STUFF_MASK);
						m_iLastWasStuff=0;
					}

					byte_Building_Buffer[m_iByteCounter++]=b;
					// At 512 bytes the frame is abandoned, and later bytes are ignored until the
					// next start character.
					if (m_iByteCounter>=SIZEOF_MY_INPUT_BUFFER)
						m_iStartCharacterFound=0;
				}
			}

			return 0;
		}

		/// <summary>
		/// Encode the serial data from source to destination.
		/// </summary>
		public int EncodeData(byte[] source, int src_length, byte[] dest, int dest_max) 
		{
			int src_index=0; 
			int dest_index=1;

			dest[0]=F_START_FRAMING_CHAR;

			while (src_length != 0) 
			{
				byte src_byte = source [src_index++]; 
				if (src_byte == F_START_FRAMING_CHAR || src_byte == F_BYTE_STUFF_CHAR || src_byte == F_END_FRAMING_CHAR) 
				{
					if (dest_index < dest_max) 
					{ 
						dest [dest_index++] = F_BYTE_STUFF_CHAR; 
						src_byte ^= F_BYTE_STUFF_MASK;
					} 
					else 
					{
						return F_RET_ENCODE_FAIL;
					}
				}

				if (dest_index < dest_max) 
				{
					dest [dest_index++] = src_byte; 
				} 
				else 
				{
					return F_RET_ENCODE_FAIL;
				}

				src_length--;
			}

			if (dest_index < dest_max) 
			{
				dest [dest_index++] = F_END_FRAMING_CHAR; 
			} 
			else 
			{
				return F_RET_ENCODE_FAIL;
			}

			// Returns the frame length including both framing characters, or F_RET_ENCODE_FAIL
			// when dest runs out of room; source 0x01 0x7E gives 7E 01 7C 5E 7D and 5. No checksum
			// is added here.
			return dest_index; 
		}

		/// <summary>
		/// Calcluate the checksum of the message.
		/// </summary>
		public int CalcChecksum(byte[] data,int iLength)
		{
			int thesum=Convert.ToChar(0);

			for (int k=0;k<iLength;k++)
			{
				thesum+=Convert.ToChar(data[k]);
			}

			// Keeps the low eight bits, so 0x80 + 0x90 = 0x110 becomes 0x10.
			thesum&=0xff;
			return thesum;
		}
	}
}
