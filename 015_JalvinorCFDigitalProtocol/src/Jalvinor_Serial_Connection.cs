/*
 * Talks to a device over a serial port. Each request message is a device byte, a message byte, an
 * optional two-byte big-endian id, a payload and a checksum, encoded through Frame and written to
 * the port. Incoming bytes arrive on the port's DataReceived thread and pass through
 * Frame.ProcessBytes into m_data_FrameReady, which sets the shared m_last_rx_msg and
 * m_PacketReceived; the calling thread polls these in My_Wait_Routine until a reply arrives or
 * timer_RX expires. ReadField, WriteField and SendCommand wrap one request in a retry loop that
 * decodes each reply with MessageDecode and retries on error codes or silence. When the tries run
 * out they throw typed exceptions. Open must succeed before any request, every request call shares
 * one set of buffers, flags and a retry counter, and SerialStats counts calls and attempts per
 * category.
 */
namespace Jalvinor.CF.DigitalProtocol
{
    using System;
	using System.Threading;
	
	

//Serial Connection Functions
	/// <summary>
	/// Jalvinor Serial Connection.
	/// </summary>
	public class CALDARO_SerialConnection
	{

		#region Data Members

		/// <summary>
		/// Capacity of both the unframed build buffer and the encoded output buffer. A message's
		/// header, payload and checksum byte must fit in it, so with a four-byte header the payload
		/// can be at most 95 bytes.
		/// </summary>
		private const int SIZEOF_MY_TEMP_BUFFERS = 100;
		/// <summary>
		/// Scratch buffer where Message_Send assembles device id, message id, id bytes, payload and
		/// checksum before framing; every send reuses it.
		/// </summary>
		private byte[] m_buffer1 = new byte[SIZEOF_MY_TEMP_BUFFERS];
		/// <summary>
		/// Encodes outgoing messages through EncodeData and CalcChecksum, and raises FrameReady or
		/// BadChecksum as ProcessBytes is fed incoming bytes.
		/// </summary>
		private Frame m_frame;
		/// <summary>
		/// One-shot timer that ends the reply wait in My_Wait_Routine by setting m_TimerFired.
		/// </summary>
		private System.Threading.Timer timer_RX;

		private System.IO.Ports.SerialPort serialPort1;

		//stats
		private Int64 m_lNum_Bytes_So_Far;
		/// <summary>
		/// Incremented by OnMessageReady, so it counts frames received.
		/// </summary>
		private Int64 m_lNum_Frames_So_Far;
		private Int64 m_lNum_BadChecksum_So_Far;
		/// <summary>
		/// Receives the framed bytes from Frame.EncodeData; only the count EncodeData returns is
		/// written to the port.
		/// </summary>
		private byte[] m_output_buffer = new byte[SIZEOF_MY_TEMP_BUFFERS];

		//communication:
		private byte m_num_retries_allowed;
		/// <summary>
		/// Per-attempt reply wait used by overloads without a wait_time_ms argument; defaults to
		/// 300 ms.
		/// </summary>
		private int m_max_reply_wait_ms;
		/// <summary>
		/// Attempt index shared by all request loops. After a loop it equals the retry limit only
		/// when the loop ran out without a break, which is how a timeout is detected.
		/// </summary>
		private byte m_retry_counter;
		private int m_length_last_message_sent;

		/// <summary>
		/// Set on the receive thread by m_data_FrameReady and cleared by each attempt before
		/// sending; the wait loop exits early once it turns true.
		/// </summary>
		private bool m_PacketReceived;
		/// <summary>
		/// Set by the timer callback to end the busy wait in My_Wait_Routine.
		/// </summary>
		private bool m_TimerFired;

		/// <summary>
		/// Most recent decoded frame as Frame handed it over; replies are decoded from it, and byte
		/// ReadField returns this same array.
		/// </summary>
		private byte[] m_last_rx_msg;

		/// <summary>
		/// First byte of every outgoing message; defaults to 16.
		/// </summary>
		private byte m_at_device_id;
		private readonly object m_tx_lock = new object();

		//stats
		private SerialStats m_stats;


		#endregion


		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public CALDARO_SerialConnection()
		{
			m_lNum_Bytes_So_Far = 0;
			m_lNum_Frames_So_Far = 0;
			m_lNum_BadChecksum_So_Far = 0;
			// Five attempts per request by default, so a silent device makes a request give up
			// after about five 300 ms waits.
			m_num_retries_allowed = 5;
			m_retry_counter = 0;
			m_length_last_message_sent = 0;
			m_at_device_id = 16;
			m_max_reply_wait_ms = 300;

			m_stats = new SerialStats();

			m_frame = new Frame();
			AttachFrameReady();
			AttachFrameBadChecksum();
			// A due time of -1 (Timeout.Infinite) creates the timer disarmed; My_Wait_Routine arms
			// it per attempt.
			timer_RX = new System.Threading.Timer(new System.Threading.TimerCallback(timer_RX_Elapsed), null, -1, Timeout.Infinite);
			m_PacketReceived = false;
			m_TimerFired = false;

			//connection
			serialPort1 = new System.IO.Ports.SerialPort();
			// This handler pushes incoming bytes from the port's event thread into m_frame.
			serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(serialPort1_DataReceived);
		}

		#endregion Constructors


		#region Public Methods

		public void Close()
		{
			// Closing also disposes the port object, and Disconnected is raised only when the port
			// had been open.
			if (serialPort1.IsOpen)
			{
				serialPort1.Close();
				serialPort1.Dispose();
				OnDisconnected();
			}
		}

		public void Open()
		{
			try
			{
				serialPort1.Open();
				// Clears bytes queued before opening so they are not parsed as the reply to the
				// first request.
				serialPort1.DiscardInBuffer();
				serialPort1.DiscardOutBuffer();
				OnConnected();
			}
			catch (Exception ex)
			{
				// On failure the port is closed again if it got opened. The error surfaces as
				// ArgumentException carrying only the original message, not its type.
				if (serialPort1.IsOpen)
				{
					serialPort1.Close();
					OnDisconnected();
				}
				throw new ArgumentException(ex.Message);
			}
		}

        /// <summary>
        /// Read field and reply data from comm port
        /// </summary>
        /// <param name="field_id">What field do you want to read</param>
        /// <param name="dest_data">Where the data goes</param>
        /// <returns>Number of bytes returned</returns>
        public int ReadField(UInt16 field_id, ref byte[] dest_data)
        {
            // Uses CommunicationTimoutMs as the per-attempt wait.
            return ReadField(field_id, ref dest_data, m_max_reply_wait_ms);
        }

        /// <summary>
        /// Read field and reply data from serial port
        /// </summary>
        /// <param name="field_id">What field do you want to read</param>
        /// <param name="dest_data">Where the data goes</param>
        /// <param name="wait_time_ms">How long to wait before timeout after reply</param>
        /// <returns>Number of bytes returned</returns>
        public int ReadField(UInt16 field_id, ref byte[] dest_data, int wait_time_ms)
        {
            // Only this overload checks the port up front. The other read overloads reach the same
            // check inside Message_Send, and there it is wrapped as ExceptionReadFailed.
            if (!IsOpen)
            {
                throw new ApplicationException("CALDARO_SerialConnection.ReadField failed: Port is not open");
            }

            int ret = 0;
            String msg = String.Empty;

            bool bRetryOut = false;

            MessageDecode decoder;
            Boolean blFinalTry;

            try
            {
                // ReadRequests counts calls and ReadActual counts attempts; SerialStats divides
                // the two for ReadSuccessRate.
                m_stats.ReadRequests++;
                m_retry_counter = 0;

                // Runs up to CommunicationRetryMax attempts. A limit of 0 skips the loop, and the
                // check after it then reports a timeout without sending anything.
                for (; m_retry_counter < m_num_retries_allowed; m_retry_counter++)
                {
                    // Cleared before sending so a reply left from an earlier attempt does not end
                    // this attempt's wait.
                    m_PacketReceived = false;
                    m_stats.ReadActual++;

                    ret = Message_Send((byte)MessageType.Read_Field, field_id);
                    if (ret <= 0)
                    {
                        throw new ApplicationException(
                            String.Format(
                            "Message_Send returned {0} in ReadField", ret));
                    }

                    // Blocks until a frame arrives, the wait expires or the port closes; if
                    // nothing arrived, the loop moves on to the next attempt.
                    My_Wait_Routine(wait_time_ms, true);

                    if (m_PacketReceived)
                    {
                        // With the default limit of 5, attempts run 0 through 4 and only attempt 4
                        // is final.
                        blFinalTry = (m_retry_counter == m_num_retries_allowed - 1);
                        decoder = new MessageDecode(m_last_rx_msg);
                        // Any error code before the last attempt retries. On the last attempt
                        // Command_NotProcessed still continues, so the counter reaches the limit
                        // and a timeout is thrown instead of a read failure.
                        if (decoder.ErrorCode != 0) //0 is Command_Success
                        {
                            //keep trying unless it's the last time; a not processed command is always retried
                            if ((!blFinalTry) || (decoder.ErrorCode == (ushort)ErrorId.Command_NotProcessed))
                            {
                                continue;       //try again ....
                            }
                            //on the last try !!!!
                            msg = decoder.ErrorCodeString;
                            break;
                        }

                        // Accepts only a read reply for the same field; the whole received frame,
                        // not just its payload, becomes the result.
                        if (decoder.MessageId == (byte)MessageTypeRx.Read_Reply &&
                            decoder.FieldOrCommandId == field_id)
                        {
                            dest_data = m_last_rx_msg;

                            ret = dest_data.Length ;
                            break;
                        }
                        else
                        {
                            if (!blFinalTry) //not last time so no err msg
                            {
                                continue;
                            }
                            //last time so err that reply was incorrect
                            msg = "ID Mismatch from target: decoder.FieldOrCommandId: "
                                + decoder.FieldOrCommandIdString +
                                " and field_id: "
                                + field_id.ToString();

                            break;
                        }
                    }
                }

                // Equals the limit only when the last attempt ended without a break, for example
                // after five silent attempts.
                bRetryOut = ((m_retry_counter) >= m_num_retries_allowed);

            }
            catch (ApplicationException)
            {
                // ApplicationException, including the port-not-open and send-count failures above,
                // propagates unchanged; any other exception becomes the message for
                // ExceptionReadFailed.
                throw;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }

            // An error message takes precedence over the timeout check.
            if (msg != string.Empty)
            {
                throw (new ExceptionReadFailed(field_id, msg));
            }
            if (bRetryOut)
            {
                throw new ExceptionCommandTimeout((byte)MessageType.Read_Field, field_id);
            }
            // Returns the received frame's length, or 0 when dest_data is null.
            return dest_data == null ? 0 : ret;
        }

		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="source_data">Data yop eant to send out port</param>
		/// <param name="dest_data">Data received for that field ID</param>
		/// <param name="length">Size of the thing you want ot send</param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public int ReadField(UInt16 field_id, byte[] source_data, int length, ref byte[] dest_data)
		{
			return ReadField(field_id, source_data, length, ref dest_data, m_max_reply_wait_ms);
		}

		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="source_data">Data yop eant to send out port</param>
		/// <param name="dest_data">Data received for that field ID</param>
		/// <param name="length">Size of the thing you want ot send</param>
		/// <param name="wait_time_ms">Waiting time</param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public Int32 ReadField(UInt16 field_id, byte[] source_data, Int32 length, ref byte[] dest_data, int wait_time_ms)
		{
			Int32 ret = 0;
			String msg = String.Empty;

			Boolean bRetryOut = false;

			MessageDecode decoder;
			Boolean blFinalTry;

			try
			{
				m_stats.ReadRequests++;
				m_retry_counter = 0;

				for (; m_retry_counter < m_num_retries_allowed; m_retry_counter++)
				{
					m_PacketReceived = false;
					m_stats.ReadActual++;

					// source_data goes out as the request payload after the field id, so this read
					// can carry arguments.
					ret = Message_Send((byte)MessageType.Read_Field, field_id, source_data, length);
					if (ret <= 0)
					{
						return ret;
					}

					My_Wait_Routine(wait_time_ms, true);

					if (m_PacketReceived)
					{
						blFinalTry = (m_retry_counter == (m_num_retries_allowed - 1));
						decoder = new MessageDecode(m_last_rx_msg);
						if (decoder.ErrorCode != 0) //0 is Command_Success
						{
							//keep trying unless it's the last time; a not processed command is always retried
							if ((!blFinalTry) || (decoder.ErrorCode == (ushort)ErrorId.Command_NotProcessed))
							{
								continue;
							}
							//on the last try !!!!
							msg = decoder.ErrorCodeString;
							break;
						}

						if (decoder.MessageId == (byte)MessageTypeRx.Read_Reply &&
							decoder.FieldOrCommandId == field_id)
						{
							dest_data = m_last_rx_msg;

							ret = dest_data.Length;
							break;
						}
						else
						{
							if (!blFinalTry) //not last time so no err msg
							{
								continue;
							}
							//last time so err that reply was incorrect
							msg = "ID Mismatch from target: decoder.FieldOrCommandId: "
								+ decoder.FieldOrCommandIdString +
								" and field_id: "
								+ field_id.ToString();

							break;
						}
					}
				}

				bRetryOut = ((m_retry_counter) >= m_num_retries_allowed);

			}
			catch (Exception ex)
			{
				// Every exception here, a closed port included, is wrapped as ExceptionReadFailed.
				msg = ex.Message;
			}

			if (msg != string.Empty)
			{
				throw (new ExceptionReadFailed(field_id, msg));
			}
			if (bRetryOut)
			{
				throw new ExceptionCommandTimeout((byte)MessageType.Read_Field, field_id);
			}
			return dest_data==null ? 0 : ret;
		}


		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="dest_string_data">data in a string</param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public Int32 ReadField(UInt16 field_id, ref string dest_string_data)
		{
			return ReadField(field_id, ref dest_string_data, m_max_reply_wait_ms);
		}

		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="dest_string_data">data in a string</param>
		/// <param name="wait_time_ms">Waiting time</param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public Int32 ReadField(UInt16 field_id, ref string dest_string_data, int wait_time_ms)
		{
			Int32 ret = 0;
			String msg = String.Empty;

			Boolean bRetryOut = false;

			MessageDecode decoder;
			Boolean blFinalTry;

			try
			{
				m_stats.ReadRequests++;
				m_retry_counter = 0;

				for (; m_retry_counter < m_num_retries_allowed; m_retry_counter++)
				{
					m_PacketReceived = false;
					m_stats.ReadActual++;

					ret = Message_Send((byte)MessageType.Read_Field, field_id);
					if (ret <= 0)
					{
						return ret;
					}

					My_Wait_Routine(wait_time_ms, true);

					if (m_PacketReceived)
					{
						blFinalTry = (m_retry_counter == (m_num_retries_allowed - 1));
						decoder = new MessageDecode(m_last_rx_msg);
						if (decoder.ErrorCode != 0) //0 is Command_Success
						{
							//keep trying unless it's the last time; a not processed command is always retried
							if ((!blFinalTry) || (decoder.ErrorCode == (ushort)ErrorId.Command_NotProcessed))
							{
								continue;
							}
							//on the last try !!!!
							msg = decoder.ErrorCodeString;
							break;
						}

						if (decoder.MessageId == (byte)MessageTypeRx.Read_Reply &&
							decoder.FieldOrCommandId == field_id)
						{
							try
							{
								System.Text.ASCIIEncoding code = new System.Text.ASCIIEncoding();
								// Skips the four header bytes and decodes the rest as ASCII. A
								// 9-byte reply yields a 5-character string; a reply shorter than 4
								// bytes makes GetString throw, so the result is empty.
								dest_string_data = code.GetString(m_last_rx_msg, 4, m_last_rx_msg.Length - 4); //headers are 4 bytes only for a string message
							}
							catch
							{
								dest_string_data = string.Empty;
							}

							// Returns the character count, not the frame's byte count.
							ret = dest_string_data.Length;
							break;
						}
						else
						{
							if (!blFinalTry) //not last time so no err msg
							{
								continue;
							}
							//last time so err that reply was incorrect
							msg = "ID Mismatch from target: decoder.FieldOrCommandId: "
								+ decoder.FieldOrCommandIdString +
								" and field_id: "
								+ field_id.ToString();

							break;
						}
					}
				}

				bRetryOut = ((m_retry_counter) >= m_num_retries_allowed);

			}
			catch (Exception ex)
			{
				msg = ex.Message;
			}

			if (msg != string.Empty)
			{
				throw (new ExceptionReadFailed(field_id, msg));
			}
			if (bRetryOut)
			{
				throw new ExceptionCommandTimeout((byte)MessageType.Read_Field, field_id);
			}
			return dest_string_data==null ? 0 : ret;
		}


		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="source_data">Data yop eant to send out port</param>
		/// <param name="length">size </param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public Int32 WriteField(UInt16 field_id, byte[] source_data, Int32 length)
		{
			return WriteField(field_id, source_data, length, m_max_reply_wait_ms);
		}

		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="source_data">Data yop eant to send out port</param>
		/// <param name="length">size</param>
		/// <param name="wait_time_ms">Waiting time</param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public Int32 WriteField(UInt16 field_id, byte[] source_data, Int32 length, Int32 wait_time_ms)
		{
			Int32 ret = 0;
			String msg = String.Empty;

			Boolean bRetryOut = false;

			MessageDecode decoder;
			Boolean blFinalTry;

			try
			{
				// WriteRequests counts calls and WriteActual counts attempts.
				m_stats.WriteRequests++;
				m_retry_counter = 0;

				for (; m_retry_counter < m_num_retries_allowed; m_retry_counter++)
				{
					m_PacketReceived = false;
					m_stats.WriteActual++;

					ret = Message_Send((byte)MessageType.Write_Field, field_id, source_data, length);
					if (ret <= 0)
					{
						return ret;
					}

					My_Wait_Routine(wait_time_ms, true);

					if (m_PacketReceived)
					{
						blFinalTry = (m_retry_counter == (m_num_retries_allowed - 1));
						decoder = new MessageDecode(m_last_rx_msg);
						// Inside this switch, continue moves to the next attempt of the for loop,
						// while break only leaves the switch; the checks after the switch then
						// decide whether the loop ends.
						switch (decoder.ErrorCode)
						{
							// Retries even on the final attempt, so a device that keeps replying
							// NotProcessed ends in a timeout.
							case (ushort)ErrorId.Command_NotProcessed:// 1: Let's wait a few times and see if the hardware is done
								continue;
							case (ushort)ErrorId.Command_Success:			// 0
								//0 is Command_Success
								if (decoder.MessageId == (byte)MessageTypeRx.Write_OK && decoder.FieldOrCommandId == field_id)
								{
									// Reports the caller's payload length, not the number of
									// encoded bytes written.
									ret = length;
								}
								else
								{
									if (!blFinalTry)
									{
										continue;
									}
									msg = "ID Mismatch from target: decoder.FieldOrCommandId: "
										+ decoder.FieldOrCommandIdString + " and field_id: " + field_id.ToString();
								}
								break;
							// Before the last attempt this and the read-only case leave msg empty,
							// so the checks below let the loop retry. On the last attempt each
							// produces its specific message.
							case (ushort)ErrorId.Command_Invalid_Data_Content:	// 6
								if (blFinalTry) //keep trying unless it's the last time
								{
									msg = ExceptionCommandDataContentInvalid.CreateMessage((byte)MessageType.Write_Field, field_id, "Data invalid");
								}
								break;
							case (ushort)ErrorId.Command_Invalid_Read_Only:			// 5
								if (blFinalTry)
								{
									msg = ExceptionCommandBlocked.CreateMessage((byte)MessageType.Write_Field, field_id);
								}
								break;
							default:
								break;
						}
						// Success ends the loop. A mismatched id on the last attempt has already
						// set msg, so a write failure follows.
						if (decoder.ErrorCode == (ushort)ErrorId.Command_Success)
						{
							break;
						}
						// Any other error code on the last attempt falls back to the decoder's own
						// error text.
						if (blFinalTry && msg == string.Empty)
						{
							msg = decoder.ErrorCodeString;
						}
						if (msg != string.Empty)
						{
							break;
						}
					}
				}

				bRetryOut = ((m_retry_counter) >= m_num_retries_allowed);

			}
			catch (Exception ex)
			{
				msg = ex.Message;
			}

			if (msg != string.Empty)
			{
				// The failure text gets an "Error: " prefix.
				throw new ExceptionWriteFailed(field_id, "Error: " + msg);
			}
			if (bRetryOut)
			{
				throw new ExceptionCommandTimeout((byte)MessageType.Write_Field, field_id);
			}
			return ret;
		}


		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="source_data">Data yop eant to send out port</param>
		/// <param name="length">size</param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public Int32 WriteField(UInt16 field_id, string source_string_data, ref string returned_string)
		{
			return WriteField(field_id, source_string_data, ref returned_string, m_max_reply_wait_ms);
		}

		///<summary>
		///
		/// <param name="field_id">Field ID</param>
		/// <param name="source_data">Data yop eant to send out port</param>
		/// <param name="length">size</param>
		/// <param name="wait_time_ms">Waiting time</param>
		///
		///Returns how many number of bytes were sent
		/// 
		///<summary>
		public Int32 WriteField(UInt16 field_id, string source_string_data, ref string returned_string, int wait_time_ms)
		{
			Int32 ret = -1;
			String msg = String.Empty;

			Boolean bRetryOut = false;

			MessageDecode decoder;
			Boolean blFinalTry;
			System.Text.ASCIIEncoding enc;

			try
			{
				m_stats.WriteRequests++;
				m_retry_counter = 0;

				for (; m_retry_counter < m_num_retries_allowed; m_retry_counter++)
				{
					m_PacketReceived = false;
					// Cleared each attempt so text from an earlier reply never survives a retry.
					returned_string = string.Empty;
					m_stats.WriteActual++;

					// The string goes out ASCII-encoded after a four-byte header; that overload
					// writes the id bytes even when the id is 0.
					ret = Message_Send((byte)MessageType.Write_Field, field_id, source_string_data);
					if (ret <= 0)
					{
						return ret;
					}

					My_Wait_Routine(wait_time_ms, true);
					if (m_PacketReceived)
					{
						blFinalTry = (m_retry_counter == (m_num_retries_allowed - 1));
						decoder = new MessageDecode(m_last_rx_msg);
						if (decoder.ErrorCode != 0) //0 is Command_Success
						{
							//keep trying unless it's the last time; a not processed command is always retried
							if (blFinalTry == false || decoder.ErrorCode == (ushort)ErrorId.Command_NotProcessed)
							{
								continue;
							}
							//on the last try !!!!
							msg = decoder.ErrorCodeString;
							break;
						}

						if (decoder.MessageId == (byte)MessageTypeRx.Write_OK &&
							decoder.FieldOrCommandId == field_id)
						{

							// Returns the length of the string sent. Any reply bytes after the
							// four-byte header are decoded into returned_string.
							ret = source_string_data.Length;
							if (m_last_rx_msg.Length > 4)
							{
								//there is extra data returned !!!!
								try
								{
									enc = new System.Text.ASCIIEncoding();
									returned_string = enc.GetString(m_last_rx_msg, 4, m_last_rx_msg.Length - 4); //headers are 4 bytes only for a string message
								}
								catch
								{
									returned_string = string.Empty;
								}
							}
							break;
						}
						else
						{
							// Before the last attempt, a mismatched reply falls through and the
							// loop retries.
							if (blFinalTry) //last time so err that reply was incorrect
							{
								msg = "ID Mismatch from target: decoder.FieldOrCommandId: "
									+ decoder.FieldOrCommandIdString +
									" and field_id: "
									+ field_id.ToString();

								break;
							}
						}
					}
				}

				bRetryOut = ((m_retry_counter) >= m_num_retries_allowed);

			}
			catch (Exception ex)
			{
				msg = ex.Message;
			}

			if (msg != string.Empty)
			{
				throw new ExceptionWriteFailed(field_id, "Error: " + msg);
			}
			if (bRetryOut)
			{
				throw new ExceptionCommandTimeout((byte)MessageType.Write_Field, field_id);
			}
			return ret;
		}


        /// <summary>
        /// Send Command to Serial Port
        /// </summary>
        /// <param name="command_id">What command to send</param>
        public int SendCommand(UInt16 command_id)
        {
            int ret = 0;
            // A null array with length 0 means Message_Send copies no payload.
            ret = SendCommand(command_id, null, 0, m_max_reply_wait_ms);
            return ret;
        }

        /// <summary>
        /// Send Command to Serial Port
        /// </summary>
        /// <param name="command_id">What command to send</param>
        /// <param name="wait_time_ms">How long to wait before timeout</param>
        public int SendCommand(UInt16 command_id, int wait_time_ms)
        {
            int ret = 0;
            ret = SendCommand(command_id, null, 0, wait_time_ms);
            return ret;
        }


        /// <summary>
        /// Send Command to Serial Port
        /// </summary>
        /// <param name="command_id">What command to send</param>
        /// <param name="source_data">What data to send as arguments to command</param>
        /// <param name="length">How big source data is</param>
        public int SendCommand(UInt16 command_id, byte[] source_data, int length)
        {
            int ret = 0;
            ret = SendCommand(command_id, source_data, length, m_max_reply_wait_ms);
            return ret;
        }

        /// <summary>
        /// Send Command to Serial Port
        /// </summary>
        /// <param name="command_id">What command to send</param>
        /// <param name="source_data">What data to send as arguments to command</param>
        /// <param name="length">How big source data is</param>
        /// <param name="wait_time_ms">How long to wait before timeout</param>
        public Int32 SendCommand(UInt16 command_id, byte[] source_data, Int32 length, int wait_time_ms)
        {
            Int32 ret = 0;
            String msg = String.Empty;

            Boolean bRetryOut = false;

            MessageDecode decoder;
            Boolean blFinalTry;
            try
            {
                // CommandRequests counts calls and CommandActual counts attempts.
                m_stats.CommandRequests++;
                m_retry_counter = 0;


                for (; m_retry_counter < m_num_retries_allowed; m_retry_counter++)
                {
                    m_PacketReceived = false;
                    m_stats.CommandActual++;

                    ret = Message_Send((byte)MessageType.Command, command_id, source_data, length);
                    if (ret <= 0)
                    {
                        return ret;
                    }

                    My_Wait_Routine(wait_time_ms, true);

                    if (m_PacketReceived)
                    {
                        blFinalTry = (m_retry_counter == (m_num_retries_allowed - 1));
                        decoder = new MessageDecode(m_last_rx_msg);
                        // Same decision table as the byte WriteField, but the success reply must
                        // be Command_OK for the same command id.
                        switch (decoder.ErrorCode)
                        {
                            case (ushort)ErrorId.Command_NotProcessed:// 1: Let's wait a few times and see if the hardware is done
                                continue;
                            case (ushort)ErrorId.Command_Success:			// 0
                                //0 is Command_Success
                                if (decoder.MessageId == (byte)MessageTypeRx.Command_OK && 
									decoder.FieldOrCommandId == command_id)
								{
                                    // Reports the argument length, so a command without data
                                    // returns 0 on success.
                                    ret = length;
								}
                                else
								{
                                    //not last time so no err msg and go again....
                                    if (!blFinalTry)
                                    {
                                        continue;
                                    }
                                    //last time so err that reply was incorrect
                                    msg = "ID Mismatch from target: decoder.FieldOrCommandId: "
                                        + decoder.FieldOrCommandIdString + " and command_id: " + command_id.ToString();
								}
                                break;
                            case (ushort)ErrorId.Command_Invalid_Data_Content:	// 6
                                //keep trying unless it's the last time
                                if (blFinalTry)
								{
                                    msg = ExceptionCommandDataContentInvalid.CreateMessage((byte)MessageType.Command, command_id, "Data invalid");
								}
                                break;
                            case (ushort)ErrorId.Command_Invalid_Read_Only:			// 5
                                if (blFinalTry)
								{
                                    msg = ExceptionCommandBlocked.CreateMessage((byte)MessageType.Command, command_id);
								}
                                break;
                            default:
                                break;
						}
                        if (decoder.ErrorCode == (ushort)ErrorId.Command_Success)
						{
                            break;
						}
                        if (blFinalTry && msg == string.Empty)
						{
                            msg = decoder.ErrorCodeString;
						}
                        if (msg != string.Empty)
						{
                            break;
						}
					}
				}

                bRetryOut = ((m_retry_counter) >= m_num_retries_allowed);

			}
			catch (Exception ex)
			{
				msg = ex.Message;
			}
			
			if (msg != string.Empty)
			{
                // Failures surface as ExceptionCommandFailed with an "Error: " prefix.
                throw new ExceptionCommandFailed(command_id,"Error: " + msg);
            }
            if (bRetryOut)
			{
                throw new ExceptionCommandTimeout((byte)MessageType.Command, command_id);
            }
            return ret;
        }

		public Int32 Message_Send
			(byte message_id)
		{
			// An id of 0 drops the two id bytes, so the message is just device id and message id
			// plus the checksum.
			return Message_Send(message_id, 0, null, 0);
		}

		public Int32 Message_Send
			(byte message_id, 
			UInt16 field_or_cmd_id)
		{
			return Message_Send(message_id, field_or_cmd_id, null, 0);
		}

		public Int32 Message_Send
			(byte message_id, 
			UInt16 field_or_cmd_id, 
			byte[] data)
		{
			// The payload length comes from the array, so a null array throws
			// NullReferenceException here.
			return Message_Send(message_id, field_or_cmd_id, data, data.Length);
		}

		/**
		* generic Message_Send for ANY byte msg type
		* @param message_id byte naming the message type
		* @param field_or_cmd_id UInt16 naming the data or command associated with the message type
		* @param data the bytes to send---interpreted according to what command or field ID
		* @param length 
		*/
		public Int32 Message_Send
			(byte message_id, 
			UInt16 field_or_cmd_id, 
			byte[] data, 
			Int32 iLength)
		{
			// Thrown before the try, so ApplicationException escapes without being wrapped as
			// ExceptionMessageSendFailed.
			if (!IsOpen)
			{
				throw new ApplicationException("Port is not open");
			}
			int ret = 0;
			int iStartVal_Bytes = 4;
			String msg = String.Empty;

			lock (m_tx_lock)
			try
			{

				// Header layout is device id, message id, then the field or command id high byte
				// first; id 0x0123 is sent as 0x01, 0x23.
				m_buffer1[0] = m_at_device_id;
				m_buffer1[1] = message_id;
				// An id of 0 is left out entirely, shrinking the header to two bytes, so the
				// payload starts at index 2.
				if (field_or_cmd_id != 0)
				{
					m_buffer1[2] = (byte)(field_or_cmd_id >> 8);
					m_buffer1[3] = (byte)(field_or_cmd_id & 0xff);
				}
				else
				{
					iStartVal_Bytes = 2;
				}

				//Next get the payload bytes---and save away the cnt

				
				for (ret = 0; ret < iLength; ret++)
				{
					// A payload over 95 bytes with a four-byte header runs past m_buffer1 and
					// throws IndexOutOfRangeException, which the catch turns into
					// ExceptionMessageSendFailed.
					m_buffer1[iStartVal_Bytes + ret] = data[ret];
				}

				//copy of the message for the transmit event
				byte[] rgbytePayloadMessage = new byte[iLength + iStartVal_Bytes];
				// TransmitReady receives its own copy of header and payload, without checksum or
				// framing, so later reuse of m_buffer1 does not change it.
				for (ret = 0; ret < iLength + iStartVal_Bytes; ret++)
				{
					rgbytePayloadMessage[ret] = m_buffer1[ret];
				}
				
				if (!IsOpen)
				{
					msg = "Port was closed";
				}
				else
				{
					OnTransmitReady(rgbytePayloadMessage);
					// the checksum is computed ONLY over the following (clearly needs all 3 header bytes:
					// UInt8	Device ID
					// UInt8	Message ID
					// UInt8	Field or Command ID high
					// UInt8	Field or Command ID low + all the data bytes

					int checksum = 256 - m_frame.CalcChecksum(m_buffer1, iLength + iStartVal_Bytes);

					// The checksum byte is 256 minus CalcChecksum's value, cut to one byte. A
					// value of 48 gives 208, and a value of 0 gives 256, which is stored as 0.
					m_buffer1[iLength + iStartVal_Bytes] = (byte)checksum;

					// Frames header, payload and checksum into m_output_buffer with its capacity
					// as the limit; the returned count is both what gets written and what
					// Message_Send returns.
					ret = m_frame.EncodeData(
						m_buffer1, //data,
						iLength + iStartVal_Bytes + 1,
						m_output_buffer, //destination,
						SIZEOF_MY_TEMP_BUFFERS);

					// A non-positive encode count, or a port closed meanwhile, goes out through
					// the same exception as other send failures.
					if (ret <= 0)
					{
						msg = "Encode failed";
					}
					else if (!IsOpen)
					{
						msg = "Port was closed";
					}
					else
					{
						//Actually write it to the port:
						serialPort1.Write(m_output_buffer, 0, ret);
						m_length_last_message_sent = ret;
					}
				}
			}
			catch (Exception ex)
			{
				msg = ex.Message;
			}
			if (msg != string.Empty)
			{
				throw new ExceptionMessageSendFailed(message_id, 0, "Error: " + msg);
			}
			return ret;
		}

		/**
		* generic Message_Send for ANY byte msg type
		* @param message_id byte naming the message type
		* @param field_or_cmd_id UInt16 naming the data or command associated with the message type
		* @param str_value the text to send---interpreted according to what command or field ID
		*/
		//////////////////////////////////////////////////////////////////////
		public Int32 Message_Send
			(byte message_id, 
			UInt16 field_or_cmd_id, 
			string str_value)
		{
			int ret = 0;
			String msg = String.Empty;

			lock (m_tx_lock)
			try
			{
				System.Text.ASCIIEncoding code = new System.Text.ASCIIEncoding();
				m_buffer1[0] = m_at_device_id;
				m_buffer1[1] = message_id;
				// The id bytes are always written, so the header here is always four bytes, even
				// for id 0.
				m_buffer1[2] = (byte)(field_or_cmd_id >> 8);
				m_buffer1[3] = (byte)(field_or_cmd_id & 0xff);

				//Next get the payload bytes---and save away the cnt

				ret = str_value.Length;
				// GetBytes writes the ASCII bytes at index 4 and returns their count. Strings over
				// 95 characters overflow the buffer and end as a send failure.
				ret = code.GetBytes(str_value, 0, ret, m_buffer1, 4);

				//copy of the message for the transmit event
				byte[] rgbytePayloadMessage = new byte[str_value.Length + 4];
				// ret is reused as the copy index; it is replaced by the encoded count below.
				for (ret = 0; ret < str_value.Length + 4; ret++)
				{
					rgbytePayloadMessage[ret] = m_buffer1[ret];
				}

				// This overload checks the port only here and after encoding, so a closed port is
				// reported as ExceptionMessageSendFailed.
				if (!IsOpen)
				{
					msg = "Port was closed";
				}
				else
				{
					OnTransmitReady(rgbytePayloadMessage);
					// the checksum is computed ONLY over the following (clearly needs all 3 header bytes:
					// UInt8	Device ID
					// UInt8	Message ID
					// UInt8	Field or Command ID high
					// UInt8	Field or Command ID low + all the data bytes
					int checksum = 256 - m_frame.CalcChecksum(m_buffer1, str_value.Length + 4);
					m_buffer1[str_value.Length + 4] = (byte)checksum;

					ret = m_frame.EncodeData(
						m_buffer1, //data,
						str_value.Length + 5,
						m_output_buffer, //destination,
						SIZEOF_MY_TEMP_BUFFERS);

					if (ret <= 0)
					{
						msg = "Encode failed";
					}
					else if (!IsOpen)
					{
						msg = "Port was closed";
					}
					else
					{
						//Actually write it to the port:
						serialPort1.Write(m_output_buffer, 0, ret);
						m_length_last_message_sent = ret;
					}
				}
			}
			catch (Exception ex)
			{
				msg = ex.Message;
			}
			if (msg != string.Empty)
			{
				throw new ExceptionMessageSendFailed(message_id, 0, "Error: " + msg);
			}

			return ret;
		}

		/// <summary>
		/// Writes raw text straight to the port with no header, checksum or framing; a closed port
		/// makes it return silently.
		/// </summary>
		public void WriteData(string data, bool wait_till_done)
		{
            if (!IsOpen)
            {
                return;
            }
            serialPort1.Write(data);
            if (wait_till_done)
            {
                // Spins without sleeping until the driver's output queue is empty or the port
                // closes.
                while (serialPort1.BytesToWrite > 0)
                {
                    if (!IsOpen)
                    {
                        return;
                    }
                }
            }
        }

        public void WriteData(byte[] data, bool wait_till_done)
        {
            // A null array throws here on data.Length.
            WriteData(data, 0, data.Length, wait_till_done);
        }

        public void WriteData(byte[] data, int offset, int length, bool wait_till_done)
        {
            if (!IsOpen)
            {
                return;
            }
            serialPort1.Write(data, offset, length);
            if (wait_till_done)
            {
                while (serialPort1.BytesToWrite > 0)
                {
                    if (!IsOpen)
                    {
                        return;
                    }
                }
            }
        }

        #endregion Public Methods


        #region Protected Methods

        /// <summary>
        /// Arms the one-shot timer, then busy-polls with Thread.Sleep(0). It stops when the timer
        /// callback sets m_TimerFired, the port closes, or, when asked, a frame has arrived; every
        /// exit disarms the timer.
        /// </summary>
        private void My_Wait_Routine(int iMillisecondInterval, bool boolQuitEarlyIfPacketReceived)
		{
			m_TimerFired = false;
			timer_RX.Change(iMillisecondInterval, Timeout.Infinite);
			while (m_TimerFired == false)
			{
				if (!IsOpen)
				{
					break;
				}
				Thread.Sleep(0);
				if (boolQuitEarlyIfPacketReceived && m_PacketReceived)
				{
					break; //out of while
				}
			}
			timer_RX.Change(Timeout.Infinite, Timeout.Infinite);
		}

		#endregion Protected Methods

		#region Private Methods

		private void AttachFrameBadChecksum()
		{
			m_frame.BadChecksum += new EventHandler(m_data_Event_FrameBadChecksum);
		}

		/// <summary>
		/// Runs when Frame raises BadChecksum: counts the bad frame, sends message 4 with id 1 to
		/// the device, then raises BadChecksum.
		/// </summary>
		private void m_data_Event_FrameBadChecksum(object sender, EventArgs e)
		{
			//this is just a stat
			m_lNum_BadChecksum_So_Far++;
			//Send a BAD CHECKSUM
			Message_Send(4, 1);
			OnBadChecksum();
		}

		private void AttachFrameReady()
		{
			m_frame.FrameReady += new Frame.RawFrameDataEventHandler(m_data_FrameReady);
		}

		/// <summary>
		/// Runs when Frame raises FrameReady. It hands the frame to the waiting request loop
		/// through m_PacketReceived and m_last_rx_msg, then raises MessageReady.
		/// </summary>
		private void m_data_FrameReady(object sender, RawFrameData data)
		{
			try
			{
				m_PacketReceived = true;
				m_last_rx_msg = data.Data;

				OnMessageReady(data.Data);
			}
			catch
			{ //catch a dispose 
			}
		}

        //////////////////////////////////////////////////////////////////////
        private void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Drains all available input: each pass reads the current BytesToRead into a new array
            // and feeds it to the frame parser. Read errors are swallowed, and the loop goes on
            // while bytes remain.
            while (serialPort1.BytesToRead > 0)
            {
                byte[] data = new byte[serialPort1.BytesToRead];
                try
                {
                    serialPort1.Read(data, 0, data.Length);
                    if (!IsOpen)
                    {
                        // Stops if the port closed during the read, before counting or parsing.
                        break;
                    }
                    m_lNum_Bytes_So_Far += data.Length;
                    m_frame.ProcessBytes(data);
                }
                catch (Exception)
                {
                }
                Thread.Sleep(0);
            }
        }

		/// <summary>
		/// OnTimedEvent - called after time expires
		/// </summary>
		private void timer_RX_Elapsed(Object stateInfo)
		{
			// Disarms the timer before flagging the wait loop.
			timer_RX.Change(Timeout.Infinite, Timeout.Infinite);
			//this bool used to kill wait loop for communications routines (polling type events)
			m_TimerFired = true;

		}

		#endregion Private Methods

		#region Events

        public event EventHandler Connected;
		/// <summary>
		/// Each On... method swallows handler exceptions, so a throwing subscriber cannot break
		/// Open, Close, sending or the receive path.
		/// </summary>
		protected virtual void OnConnected()
		{
			try
			{
				if (this.Connected != null)
				{
					Connected(this, new EventArgs());
				}
			}
			catch (Exception)
			{
			}
		}

        public event EventHandler Disconnected;
		protected virtual void OnDisconnected()
		{
			try
			{
				if (this.Disconnected != null)
				{
					Disconnected(this, new EventArgs());
				}
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Delegate for events that pass a raw message byte array.
        /// </summary>
        public delegate void ByteArrayEventHandler(object sender, byte[] data);
        public event ByteArrayEventHandler MessageReady;
		protected virtual void OnMessageReady(byte[] data)
		{
			try
			{
				// Counts every received frame.
				m_lNum_Frames_So_Far++;
				if (this.MessageReady != null)
				{
					MessageReady(this, data);
				}
			}
			catch (Exception)
			{
			}
		}

        public event ByteArrayEventHandler TransmitReady;
		protected virtual void OnTransmitReady(byte[] data)
		{
			try
			{
				if (this.TransmitReady != null)
				{
					TransmitReady(this, data);
				}
			}
			catch (Exception)
			{
			}
		}

        public event EventHandler BadChecksum;
		protected virtual void OnBadChecksum()
		{
			try
			{
				if (this.BadChecksum != null)
				{
					BadChecksum(this, new EventArgs());
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Properties

		public Int32 BaudRate
		{
			get { return serialPort1.BaudRate; }
			set
			{
				// Changes while the port is open are ignored without an error, so set this before
				// Open.
				if (!IsOpen)
				{
					serialPort1.BaudRate = value;
				}
			}
		}

		/// <summary>
		/// Attempts per request, not extra retries: 5 means up to five sends.
		/// </summary>
		public byte CommunicationRetryMax
		{
			get { return m_num_retries_allowed; }
			set { m_num_retries_allowed = value; }
		}

		/// <summary>
		/// Per-attempt wait in milliseconds for overloads without an explicit wait.
		/// </summary>
		public Int32 CommunicationTimoutMs
		{
			get { return m_max_reply_wait_ms; }
			set { m_max_reply_wait_ms = value; }
		}

		public Boolean IsOpen
		{
			get { return serialPort1.IsOpen; }
		}

		public Int64 NumBadCsIn
		{
			get { return m_lNum_BadChecksum_So_Far; }
		}

		public Int64 NumBytesIn
		{
			get { return m_lNum_Bytes_So_Far; }
		}

		/// <summary>
		/// Counts frames received.
		/// </summary>
		public Int64 NumMessagesIn
		{
			get { return m_lNum_Frames_So_Far; }
		}

		public string PortName
		{
			get { return serialPort1.PortName; }
			set { 
				if (!IsOpen)				
				{
					serialPort1.PortName = value; 
				}
			}
		}

		public SerialStats Stats
		{
			get { return m_stats; }
		}
		#endregion Properties
	}

	/// <summary>
	/// Per-category counters: Requests counts API calls and Actual counts send attempts, retries
	/// included.
	/// </summary>
	public class SerialStats
	{

		#region Data Members
		
		private Int64 m_lNumReadRequest;
		private Int64 m_lNumReadActual;
		private Int64 m_lNumWriteRequest;
		private Int64 m_lNumWriteActual;
		private Int64 m_lNumCmdRequest;
		private Int64 m_lNumCmdActual;


		#endregion

		#region Constructors
		public SerialStats()
		{
			// Zeroes all six counters through the AllStats setter.
			this.AllStats = 0;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The getter sums all requests and attempts; the setter assigns the same value to all six
		/// counters.
		/// </summary>
		public Int64 AllStats
		{
			get
			{
				return this.AllActual + this.AllRequests;
			}
			set
			{
				this.AllActual = this.AllRequests = value;
			}
		}
		public Int64 AllRequests
		{
			get
			{
				return this.CommandRequests + this.ReadRequests + this.WriteRequests;
			}
			set
			{
				this.CommandRequests = this.ReadRequests = this.WriteRequests = value;
			}
		}
		public Int64 AllActual
		{
			get
			{
				return this.CommandActual + this.ReadActual + this.WriteActual;
			}
			set
			{
				this.CommandActual = this.ReadActual = this.WriteActual = value;
			}
		}
		public float AllSuccessRate
		{
			get
			{
				float fActuals = this.CommandActual + this.ReadActual + this.WriteActual;
				if (fActuals == 0)
				{
					return 0;
				}
				else
				{
					// Total calls divided by total attempts across categories. Two reads, one
					// write and one command that needed 8 attempts in total give 4/8 = 0.5; no
					// attempts give 0.
					return ((float)this.CommandRequests + (float)this.ReadRequests + this.WriteRequests) / fActuals;
				}
			}
		}

		public Int64 CommandRequests
		{
			get { return m_lNumCmdRequest; }
			set { m_lNumCmdRequest = value; }
		}

		public Int64 CommandActual
		{
			get { return m_lNumCmdActual; }
			set { m_lNumCmdActual = value; }
		}

		public float CommandSuccessRate
		{
			get
			{
				if (this.CommandActual == 0)
				{
					return 0;
				}
				else
				{
					// Calls per attempt, 1.0 when every command used a single send and lower as
					// retries add attempts.
					return (float)this.CommandRequests / this.CommandActual;
				}
			}
		}

		public Int64 ReadRequests
		{
			get { return m_lNumReadRequest; }
			set { m_lNumReadRequest = value; }
		}

		public Int64 ReadActual
		{
			get { return m_lNumReadActual; }
			set { m_lNumReadActual = value; }
		}

		public float ReadSuccessRate
		{
			get
			{
				if (this.ReadActual == 0)
				{
					return 0;
				}
				else
				{
					// For example, 3 reads that took 6 attempts give 0.5.
					return (float)this.ReadRequests / this.ReadActual;
				}
			}
		}

		public Int64 WriteRequests
		{
			get { return m_lNumWriteRequest; }
			set { m_lNumWriteRequest = value; }
		}

		public Int64 WriteActual
		{
			get { return m_lNumWriteActual; }
			set { m_lNumWriteActual = value; }
		}

		public float WriteSuccessRate
		{
			get
			{
				if (this.WriteActual == 0)
				{
					return 0;
				}
				else
				{
					// Returns 0 instead of dividing when no write attempts were made.
					return (float)this.WriteRequests / this.WriteActual;
				}
			}
		}
		#endregion Properties
	}
}
