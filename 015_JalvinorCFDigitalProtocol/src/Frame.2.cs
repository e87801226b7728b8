/*
 * Turns byte messages into delimited frames and back. ProcessBytes is a receive state machine that
 * can be fed a stream in chunks of any size. Between calls it keeps the partly built frame and its
 * flags in fields. It undoes byte stuffing and, when the end marker arrives, tests the additive
 * checksum from CalcChecksum. It then raises Event_FrameReady with the payload or raises
 * Event_FrameBadChecksum. EncodeData is the send side and shares no state with the receive fields.
 */
using System;

namespace Jalvinor.CF.DigitalProtocol
{
    public class Frame
    {
        /// <summary>
        /// The three marker values never appear raw inside a frame body: EncodeData escapes them,
        /// and ProcessBytes treats them as control bytes.
        /// </summary>
        public const int F_START_FRAMING_CHAR = 0x7E;
        public const int F_END_FRAMING_CHAR = 0x7D;
        public const int F_BYTE_STUFF_CHAR = 0x7C;
        /// <summary>
        /// An escaped byte is sent as the stuff char followed by the byte XORed with this mask,
        /// e.g. 0x7E travels as 0x7C 0x5E.
        /// </summary>
        public const int F_BYTE_STUFF_MASK = 0x20;
        /// <summary>
        /// Capacity of the building buffer, which holds the unescaped body including the checksum
        /// byte; a frame that reaches this many bytes is dropped.
        /// </summary>
        public const int SIZEOF_MY_INPUT_BUFFER = 512;

        public delegate void FrameReadyEventHandler(Object sender, RawFrameData data);
		public event FrameReadyEventHandler Event_FrameReady;

        public delegate void FrameBadChecksumEventHandler(Object sender);
		public event FrameBadChecksumEventHandler Event_FrameBadChecksum;

        /// <summary>
        /// Returned by EncodeData when dest_max leaves no room; dest may then hold a partly written
        /// frame.
        /// </summary>
        public const int F_RET_ENCODE_FAIL = -4;

	    /// <summary>
	    /// Receive state kept across ProcessBytes calls: two 0/1 flags and the write index into
	    /// byte_Building_Buffer.
	    /// </summary>
	    int m_iStartCharacterFound;
	    int m_iLastWasStuff;
	    int m_iByteCounter;

	    byte [] byte_Building_Buffer = new byte[SIZEOF_MY_INPUT_BUFFER];  

        public Frame()
        {
		    m_iStartCharacterFound = 0;
		    m_iLastWasStuff = 0;
            m_iByteCounter = 0;
	    }

        protected virtual void OnFrameReady(RawFrameData data)
        {
            if (Event_FrameReady != null)
            {
                Event_FrameReady(this, data);
            }
        }

        protected virtual void OnFrameBadChecksum()
        {
            if (Event_FrameBadChecksum != null)
            {
                Event_FrameBadChecksum(this);
            }
        }

	    /// <summary>
	    /// Feeds received bytes to the decoder; a frame may start in one call and finish in a later
	    /// one. Always returns 0, and the events fire synchronously from inside this loop.
	    /// </summary>
	    public int ProcessBytes(byte [] array)
        {
            int len = array.Length;
            unchecked
            {
                for (int ii = 0; ii < len; ii++)
                {
                    int count;
                    byte char_in = array[ii];

                    // A start byte resets the count and any pending escape, so a frame already in
                    // progress is discarded without an event.
                    if ((char_in == F_START_FRAMING_CHAR))
                    {
                        //Start Char found, continue
                        m_iStartCharacterFound = 1;
                        m_iByteCounter = 0;
                        m_iLastWasStuff = 0;
                    }
                    else if ((char_in == F_END_FRAMING_CHAR) && (m_iStartCharacterFound != 0))
                    {
                        //Stop Char found 
                        //    and start char was received.  Send the packet along
                        m_iStartCharacterFound = 0;
                        // An end byte with an empty buffer is ignored. A single-byte frame passes
                        // only if that byte is 0, and it yields an empty payload.
                        if (m_iByteCounter >= 1)
                        {
                            // The last body byte is a checksum chosen so all body bytes sum to 0
                            // mod 256, e.g. 0x01 0x02 0xFD sums to 0x100, giving 0.
                            int iChecksumResult = CalcChecksum(byte_Building_Buffer, m_iByteCounter);
                            if (iChecksumResult != 0)
                            {
                                //Bad checksum error, do not do anything
                                OnFrameBadChecksum();
                            }
                            else
                            {
                                //Good Checksum, ready to process message and remove checksum
                                byte[] temp = new byte[m_iByteCounter - 1];
                                // Copies all but the trailing checksum byte into a new array, so
                                // the handler never holds the reused building buffer.
                                for (count = 0; (count < (m_iByteCounter - 1)); count++)
                                {
                                    temp[count] = byte_Building_Buffer[count];
                                }

                                RawFrameData data = new RawFrameData(temp);
                                OnFrameReady(data);
                            }
                        }
                    }
                    else if (char_in == F_BYTE_STUFF_CHAR)
                    {
                        // Set even outside a frame; only a start byte or the next in-frame data
                        // byte clears it.
                        m_iLastWasStuff = 1;
                    }
                    else
                    {
                        if (m_iStartCharacterFound != 0)
                        {
                            if (m_iLastWasStuff != 0)
                            {
                                // Undo the escape, e.g. 0x5D ^ 0x20 = 0x7D.
                                char_in = (byte)(char_in ^ F_BYTE_STUFF_MASK);
                                m_iLastWasStuff = 0;
                            }
                            byte_Building_Buffer[m_iByteCounter++] = char_in;

                            //buffer overflowed no very good, Start Char fluke
                            if (m_iByteCounter >= SIZEOF_MY_INPUT_BUFFER)
                            {
                                // Full buffer: the frame is abandoned and later bytes are ignored
                                // until a new start byte, with no event for it.
                                m_iStartCharacterFound = 0;
                            }
                        }
                    }

                }
            }
            return 0;
        }

	    /// <summary>
	    /// Writes a start byte, the source bytes with marker values escaped, and an end byte into
	    /// dest, and returns the framed length or F_RET_ENCODE_FAIL. It adds no checksum, so a
	    /// frame meant for ProcessBytes needs its checksum byte already in source.
	    /// </summary>
	    public int EncodeData(byte [] source, int src_length, byte [] dest, int dest_max)
	    {
            int src_count = 0;
            int dest_count = 1;

            dest[0] = F_START_FRAMING_CHAR;
            while((src_length--) != 0 ) 
		    {
			    byte char_in = source[src_count++];

                if ((char_in == F_START_FRAMING_CHAR) ||
                    (char_in == F_BYTE_STUFF_CHAR) ||
                    (char_in == F_END_FRAMING_CHAR))
                {
			        // An escaped byte takes two slots, so encoding fails unless at least two
			        // remain.
			        if(dest_count >= (dest_max-1))
			        {
				        // error.. we won't have room in the buffer to store the end framing character
				        return F_RET_ENCODE_FAIL;
			        }

			        dest[dest_count++] = F_BYTE_STUFF_CHAR;
                    char_in = (byte)(char_in ^ F_BYTE_STUFF_MASK);
			    }
                if (dest_count >= dest_max)
                {
                    // error.. we won't have room in the buffer to store the end framing character
                    return F_RET_ENCODE_FAIL;
                }
                dest[dest_count++] = char_in;

		    }

            // Example: source 0x41 0x7D gives 7E 41 7C 5D 7D and a return of 5, which needs
            // dest_max of at least 5.
            if (dest_count < dest_max)
            {
                dest[dest_count++] = F_END_FRAMING_CHAR;
            }
            else
            {
                return F_RET_ENCODE_FAIL;
            }
	
		    // return the size of the framed message
		    return dest_count;
	    }

	    public int CalcChecksum(byte [] ptr , int iLength)
        {
		    int count;
		    int checksum; 

		    count = 0;
            // Convert.ToChar(0) is char 0, widened to int 0.
            checksum = Convert.ToChar(0x0);
		    while(count < iLength) 
		    {
			    // Each byte adds its unsigned value 0..255; the int sum is cut to one byte only
			    // after the loop.
			    checksum += ( Convert.ToChar(ptr[count]) );
			    count ++;
		    }

		    checksum &= 0x00FF;
		    return checksum;
	    }
    }
}
