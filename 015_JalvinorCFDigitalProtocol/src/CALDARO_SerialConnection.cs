/*
 * Drives a request/reply protocol over a serial port. Each outgoing request is built as device id,
 * message id, an optional two-byte field or command id and a payload, followed by a checksum byte.
 * Frame encodes it into an output buffer, which is then written to the port. Incoming bytes arrive
 * through the SerialPort DataReceived callback and are handed to Frame.ProcessBytes; each frame
 * Frame reports as ready is stored in m_last_rx_msg and m_PacketReceived is set. ReadField,
 * WriteField and SendCommand clear that flag, send, then poll until the flag is set or a one-shot
 * timer expires, retrying up to m_num_retries_allowed times before throwing. The send buffers are
 * shared and guarded by m_tx_lock, and the port must be opened with Open before any request.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace Jalvinor.CF.DigitalProtocol
{
    /// <summary>
    /// Request state lives in instance fields rather than locals: the received flag, the last reply
    /// and the retry counter. m_tx_lock covers only the build-and-write step of Message_Send.
    /// </summary>
    public class CALDARO_SerialConnection
    {
        /// <summary>
        /// Size of both m_buffer1 and m_output_buffer, and the output limit passed to EncodeData.
        /// An unencoded message plus its checksum must fit in 100 bytes, so a payload may be at
        /// most 95 bytes with a field id (4 header + 95 + 1 checksum = 100) or 97 bytes without
        /// one.
        /// </summary>
        private const int SIZEOF_MY_TEMP_BUFFERS = 100;

        public delegate void Connect(object sender);
        public delegate void Disconnect(object sender);
        public delegate void MessageReady(object sender, byte[] data);
        public delegate void MessageBadChecksum(object sender);
        /// <summary>
        /// Receives the unencoded message bytes, without the checksum, just before they are framed
        /// and written.
        /// </summary>
        public delegate void MessageTransmitReady(object sender, byte[] data);

        /// <summary>
        /// Subscriber lists behind the Event_* accessors; each one is read and invoked by the
        /// matching On* method.
        /// </summary>
        private Connect c;
        private Disconnect d;
        private MessageReady f;
        private MessageTransmitReady g;
        private MessageBadChecksum h;

        SerialPort serialPort1 = null;
        Frame m_frame = null;
        /// <summary>
        /// One-shot reply timer; it is created disarmed and armed only for the duration of
        /// My_Wait_Routine.
        /// </summary>
        Timer timer_RX = null;

        /// <summary>
        /// Running counters exposed as NumBytesIn, NumMessagesIn and NumBadCsIn; after construction
        /// they are only ever incremented.
        /// </summary>
        long m_lNum_Bytes_So_Far;
        long m_lNum_Frames_So_Far;
        long m_lNum_BadChecksum_So_Far;
        /// <summary>
        /// Scratch buffer holding the unencoded message and its checksum byte, while
        /// m_output_buffer receives the Frame-encoded result. Every send reuses both, which is why
        /// Message_Send holds m_tx_lock.
        /// </summary>
        byte[] m_buffer1 = new byte[SIZEOF_MY_TEMP_BUFFERS];
        byte[] m_output_buffer = new byte[SIZEOF_MY_TEMP_BUFFERS];
        byte m_num_retries_allowed;
        int m_max_reply_wait_ms;

        /// <summary>
        /// Attempt counter shared by all request methods. Each request resets it to 0, and when it
        /// reaches m_num_retries_allowed the attempts are used up.
        /// </summary>
        byte m_retry_counter;
        int m_length_last_message_sent;

        /// <summary>
        /// Set by m_data_FrameReady when a frame arrives and cleared by each request before it
        /// sends. m_TimerFired is set by timer_RX_Elapsed, and My_Wait_Routine polls both flags.
        /// </summary>
        bool m_PacketReceived = false;
        bool m_TimerFired = false;
        /// <summary>
        /// Data of the most recently received frame, read by the request methods after their wait.
        /// </summary>
        byte[] m_last_rx_msg;
        /// <summary>
        /// First byte of every outgoing message.
        /// </summary>
        byte m_at_device_id;
        private readonly object m_tx_lock = new object();

        /// <summary>
        /// Constructor for the CALDARO_SerialConnection Connection Class. Initiates all internal
        /// data variables but does not open the serial port for communication.
        /// </summary>
        public CALDARO_SerialConnection()
        {
            m_lNum_Bytes_So_Far = 0;
            m_lNum_Frames_So_Far = 0;
            m_lNum_BadChecksum_So_Far = 0;
            m_num_retries_allowed = 3;
            m_retry_counter = 0;
            m_length_last_message_sent = 0;
            // Defaults: outgoing messages are addressed with NCommCtlrDevice, and a request makes
            // 3 attempts of up to 150 ms each, so an unanswered request takes roughly 450 ms
            // before it throws.
            m_at_device_id = (byte)MsgAddress.NCommCtlrDevice;
            m_max_reply_wait_ms = 150;
            m_frame = new Frame();
            // The Frame handlers are attached before the port's DataReceived handler, so they are
            // already in place when bytes first reach ProcessBytes.
            AttachFrameReady();
            AttachFrameBadChecksum();

            // A due time and period of -1 create the timer unarmed; My_Wait_Routine arms it.
            timer_RX = new Timer(new TimerCallback(timer_RX_Elapsed), null, -1, -1);
            m_PacketReceived = false;
            m_TimerFired = false;

            serialPort1 = new SerialPort();
            serialPort1.DataReceived += new SerialDataReceivedEventHandler(serialPort1_DataReceived);
        }
        /// <summary>
        /// Close the serial port is it is open. Also fires OnDisconnect event.
        /// </summary>
        public void Close()
        {
            // Does nothing when the port is not open, so OnDisconnect fires only for an actual
            // close.
            if (serialPort1.IsOpen)
            {
                serialPort1.Close();
                // The instance's single SerialPort object is disposed here; the constructor is the
                // only place one is created.
                serialPort1.Dispose();
                OnDisconnect();
            }
        }
        /// <summary>
        /// Open the serial port if it is closed. Upon open clears both the RX and TX internal buffers.
        /// Also fires OnConnect event.
        /// </summary>
        public void Open()
        {
            string errString = string.Empty;

            try
            {
                // PortName and BaudRate must already be set, because their setters are ignored
                // once the port is open.
                serialPort1.Open();
                // Bytes buffered before the open are dropped, so the parser starts from fresh
                // input.
                serialPort1.DiscardInBuffer();
                serialPort1.DiscardOutBuffer();
                errString = PortName + " " + BaudRate + ",8,N,1";
                OnConnect();
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by an Event_Connect subscriber, closes the
                // port if it got opened and raises OnDisconnect. It then reaches the caller as an
                // ArgumentException carrying only the original message.
                errString = ex.Message;
                if (serialPort1.IsOpen)
                {
                    serialPort1.Close();
                    OnDisconnect();
                }
                throw new ArgumentException(errString);
            }

        }
        #region outgoingmessages

        /// <summary>
        /// Sends a Read request for field_id with no payload. On a matching reply it hands back
        /// m_last_rx_msg as-is in dest_data and returns that array's length. A reply with error
        /// code 1 is neither accepted nor thrown on and counts as a failed attempt. Any other error
        /// code, or a wrong message or field id, throws at once.
        /// </summary>
        public int ReadField(ushort field_id, ref byte[] dest_data)
        {

            int num_bytes_sent = 0;
            MessageDecode rx_message;
            string str_error;

            try
            {

                // Each pass clears the received flag before sending, so a flag left over from an
                // earlier exchange cannot end this wait.
                m_retry_counter = 0;
                while (m_retry_counter < m_num_retries_allowed)
                {
                    m_PacketReceived = false;
                    num_bytes_sent = Message_Send((byte)MsgCodeCmdOrFldCmd.Read, field_id);
                    if (num_bytes_sent <= 0)
                        return num_bytes_sent;

                    // Returns as soon as m_PacketReceived is set, or when the timeout expires.
                    My_Wait_Routine(m_max_reply_wait_ms, true);

                    if (m_PacketReceived)   //If this is true means that the buffer should be filled with a new packet.
                    {
                        rx_message = new MessageDecode(m_last_rx_msg);
                        if (rx_message.ErrorCode != (byte)MsgResponseCode.RspNoError)
                        {
                            // An error code of exactly 1 falls through to the retry counter, so
                            // the request is sent again.
                            if (rx_message.ErrorCode != 1)
                                throw new ExceptionReadFailed(field_id, rx_message.ErrorCodeString);
                        }
                        else
                        {
                            if ((rx_message.MessageId == (byte)MsgCodeCmdOrFldCmd.Read) && (rx_message.FieldOrCommandId == field_id))
                            {
                                dest_data = m_last_rx_msg;
                                num_bytes_sent = dest_data.Length;
                                break;
                            }
                            else
                                throw new ExceptionReadFailed(field_id, "ID Mismatch from target");
                        }

                    }

                    // Reached when no reply came or the reply carried error code 1.
                    m_retry_counter++;

                }

                // With 3 attempts allowed, three unanswered attempts leave the counter at 3 and
                // this throws; a successful break leaves the counter below 3.
                if (m_retry_counter >= m_num_retries_allowed)
                    throw new ExceptionCommandTimeout((byte)MsgCodeCmdOrFldCmd.Read, field_id);
            }
            catch (Exception e)
            {
                // Every exception from the try, including the timeout and the specific failures
                // above, is rewrapped as ExceptionReadFailed with the inner message, so callers
                // see one exception type.
                str_error = e.Message;
                throw new ExceptionReadFailed(field_id, str_error);
            }
            return num_bytes_sent;
        }

        /// <summary>
        /// Same exchange as the payload-less ReadField, except that the request carries length
        /// bytes of source_data after the field id.
        /// </summary>
        public int ReadField(ushort field_id, byte[] source_data, int length, ref byte[] dest_data)
        {

            int num_bytes_sent = 0;
            MessageDecode rx_message;
            string str_error;

            try
            {

                m_retry_counter = 0;
                while (m_retry_counter < m_num_retries_allowed)
                {
                    m_PacketReceived = false;
                    num_bytes_sent = Message_Send((byte)MsgCodeCmdOrFldCmd.Read, field_id, source_data, length);
                    if (num_bytes_sent <= 0)
                        return num_bytes_sent;

                    My_Wait_Routine(m_max_reply_wait_ms, true);

                    if (m_PacketReceived)   //If this is true means that the buffer should be filled with a new packet.
                    {
                        rx_message = new MessageDecode(m_last_rx_msg);
                        if (rx_message.ErrorCode != (byte)MsgResponseCode.RspNoError)
                        {
                            if (rx_message.ErrorCode != 1)
                                throw new ExceptionReadFailed(field_id, rx_message.ErrorCodeString);
                        }
                        else
                        {
                            if ((rx_message.MessageId == (byte)MsgCodeCmdOrFldCmd.Read) && (rx_message.FieldOrCommandId == field_id))
                            {
                                dest_data = m_last_rx_msg;
                                num_bytes_sent = dest_data.Length;
                                break;
                            }
                            else
                                throw new ExceptionReadFailed(field_id, "ID Mismatch from target");
                        }

                    }

                    m_retry_counter++;

                }

                if (m_retry_counter >= m_num_retries_allowed)
                    throw new ExceptionCommandTimeout((byte)MsgCodeCmdOrFldCmd.Read, field_id);
            }
            catch (Exception e)
            {
                str_error = e.Message;
                throw new ExceptionReadFailed(field_id, str_error);
            }
            return num_bytes_sent;
        }

        /// <summary>
        /// Same exchange as the first ReadField, except that the reply is decoded as ASCII text.
        /// </summary>
        public int ReadField(ushort field_id, ref string dest_string_data)
        {

            int num_bytes_sent = 0;
            MessageDecode rx_message;
            ASCIIEncoding encoder;
            string str_error;

            try
            {

                m_retry_counter = 0;
                while (m_retry_counter < m_num_retries_allowed)
                {
                    m_PacketReceived = false;
                    num_bytes_sent = Message_Send((byte)MsgCodeCmdOrFldCmd.Read, field_id);
                    if (num_bytes_sent <= 0)
                        return num_bytes_sent;

                    My_Wait_Routine(m_max_reply_wait_ms, true);

                    if (m_PacketReceived)   //If this is true means that the buffer should be filled with a new packet.
                    {
                        rx_message = new MessageDecode(m_last_rx_msg);

                        if (rx_message.ErrorCode != (byte)MsgResponseCode.RspNoError)
                        {
                            if (rx_message.ErrorCode != 1)
                                throw new ExceptionReadFailed(field_id, rx_message.ErrorCodeString);
                        }
                        else
                        {
                            if ((rx_message.MessageId == (byte)MsgCodeCmdOrFldCmd.Read) && (rx_message.FieldOrCommandId == field_id))
                            {
                                try
                                {
                                    encoder = new ASCIIEncoding();
                                    // Skips the first four bytes of the received data and decodes
                                    // the rest; a 9-byte reply yields a 5-character string. A
                                    // reply shorter than four bytes makes GetString throw, which
                                    // leaves the string empty.
                                    dest_string_data = encoder.GetString(m_last_rx_msg, 4, m_last_rx_msg.Length - 4);
                                }
                                catch
                                {
                                    dest_string_data = string.Empty;
                                }
                                // Returns the character count of the decoded text, not the number
                                // of bytes sent.
                                num_bytes_sent = dest_string_data.Length;
                                break;
                            }
                            else
                                throw new ExceptionReadFailed(field_id, "ID Mismatch from target");
                        }

                    }

                    m_retry_counter++;

                }

                if (m_retry_counter >= m_num_retries_allowed)
                    throw new ExceptionCommandTimeout((byte)MsgCodeCmdOrFldCmd.Read, field_id);
            }
            catch (Exception e)
            {
                str_error = e.Message;
                throw new ExceptionReadFailed(field_id, str_error);
            }
            return num_bytes_sent;
        }

        /// <summary>
        /// Writes a field on the remote device.
        /// </summary>
        /// <param name="field_id">Field Requested</param>
        /// <param name="source_data">Byte Array to out to device</param>
        /// <param name="length">Length of byte array to send</param>
        /// <returns>Number of bytes sent</returns>
        public int WriteField(ushort field_id, byte[] source_data, int length)
        {
            int num_bytes_sent = 0;
            MessageDecode rx_message;
            string str_error;

            try
            {
                m_retry_counter = 0;
                while (m_retry_counter < m_num_retries_allowed)
                {
                    m_PacketReceived = false;
                    num_bytes_sent = Message_Send((byte)MsgCodeCmdOrFldCmd.Write, field_id, source_data, length);
                    if (num_bytes_sent <= 0)
                        return num_bytes_sent;

                    My_Wait_Routine(m_max_reply_wait_ms, true);

                    if (m_PacketReceived)   //If this is true means that the buffer should be filled with a new packet.
                    {
                        rx_message = new MessageDecode(m_last_rx_msg);
                        if (rx_message.ErrorCode != (byte)MsgResponseCode.RspNoError)
                        {
                            if (rx_message.ErrorCode != 1)
                            {
                                // Invalid-parameter and prohibited replies get their own exception
                                // types. The outer catch still turns them into
                                // ExceptionWriteFailed, whose message carries their text.
                                if (rx_message.ErrorCode == (byte)MsgResponseCode.RspCommandParameterInvalid)
                                    throw new ExceptionCommandDataContentInvalid((byte)MsgCodeCmdOrFldCmd.Write, field_id, "Data invalid");
                                else if (rx_message.ErrorCode == (byte)MsgResponseCode.RspFieldCommandProhibited)
                                    throw new ExceptionCommandBlocked((byte)MsgCodeCmdOrFldCmd.Write, field_id);
                                else
                                    throw new ExceptionWriteFailed(field_id, rx_message.ErrorCodeString);
                            }
                        }
                        else
                        {
                            if ((rx_message.MessageId == (byte)MsgCodeCmdOrFldCmd.Write) && (rx_message.FieldOrCommandId == field_id))
                            {
                                // Success returns the caller's payload length, not the encoded
                                // byte count from Message_Send.
                                num_bytes_sent = length;
                                break;
                            }
                            else
                            {
                                // With 3 attempts allowed, mismatching replies on attempts 0 and 1
                                // are retried, and only a mismatch on attempt 2 throws.
                                if (m_retry_counter == (m_num_retries_allowed - 1))
                                    throw new ExceptionWriteFailed(field_id, "ID Mismatch from target");
                            }
                        }

                    }

                    m_retry_counter++;

                }

                if (m_retry_counter >= m_num_retries_allowed)
                    throw new ExceptionCommandTimeout((byte)MsgCodeCmdOrFldCmd.Write, field_id);
            }
            catch (Exception e)
            {
                str_error = "Error: " + e.Message;
                throw new ExceptionWriteFailed(field_id, str_error);
            }
            return num_bytes_sent;
        }

        /// <summary>
        /// Sends source_string_data as ASCII after the field id. On a matching reply it puts any
        /// text the device sent back after the reply's first four bytes into returned_string.
        /// </summary>
        public int WriteField(ushort field_id, string source_string_data, ref string returned_string)
        {
            int num_bytes_sent = 0;
            MessageDecode rx_message;
            ASCIIEncoding encoder;
            string str_error;

            try
            {
                m_retry_counter = 0;
                while (m_retry_counter < m_num_retries_allowed)
                {
                    m_PacketReceived = false;
                    // Cleared on each attempt, so a retried attempt leaves no text from an earlier
                    // one.
                    returned_string = string.Empty;
                    num_bytes_sent = Message_Send((byte)MsgCodeCmdOrFldCmd.Write, field_id, source_string_data);
                    if (num_bytes_sent <= 0)
                        return num_bytes_sent;

                    My_Wait_Routine(m_max_reply_wait_ms, true);

                    if (m_PacketReceived)   //If this is true means that the buffer should be filled with a new packet.
                    {
                        rx_message = new MessageDecode(m_last_rx_msg);
                        if (rx_message.ErrorCode != (byte)MsgResponseCode.RspNoError)
                        {
                            if (rx_message.ErrorCode != 1)
                                throw new ExceptionWriteFailed(field_id, rx_message.ErrorCodeString);
                        }
                        else
                        {
                            if ((rx_message.MessageId == (byte)MsgCodeCmdOrFldCmd.Write) && (rx_message.FieldOrCommandId == field_id))
                            {
                                // Success returns the character count of the sent string.
                                num_bytes_sent = source_string_data.Length;
                                // A reply of four bytes or fewer leaves returned_string empty.
                                if (m_last_rx_msg.Length > 4)
                                {
                                    try
                                    {
                                        encoder = new ASCIIEncoding();
                                        returned_string = encoder.GetString(m_last_rx_msg, 4, m_last_rx_msg.Length - 4);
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
                                if (m_retry_counter == (m_num_retries_allowed - 1))
                                    throw new ExceptionWriteFailed(field_id, "ID Mismatch from target");
                            }
                        }

                    }

                    m_retry_counter++;

                }

                if (m_retry_counter >= m_num_retries_allowed)
                    throw new ExceptionCommandTimeout((byte)MsgCodeCmdOrFldCmd.Write, field_id);
            }
            catch (Exception e)
            {
                str_error = "Error: " + e.Message;
                throw new ExceptionWriteFailed(field_id, str_error);
            }
            return num_bytes_sent;
        }

        /// <summary>
        /// The shorter overloads supply no payload and/or the default reply wait, then delegate to
        /// the four-argument SendCommand.
        /// </summary>
        public int SendCommand(ushort command_id)
        {
            int num_bytes_sent = 0;

            num_bytes_sent = SendCommand(command_id, null, 0, m_max_reply_wait_ms);

            return num_bytes_sent;
        }

        public int SendCommand(ushort command_id, int wait_time_ms)
        {
            int num_bytes_sent = 0;

            num_bytes_sent = SendCommand(command_id, null, 0, wait_time_ms);

            return num_bytes_sent;
        }

        public int SendCommand(ushort command_id, byte[] source_data, int length)
        {
            int num_bytes_sent = 0;

            num_bytes_sent = SendCommand(command_id, source_data, length, m_max_reply_wait_ms);

            return num_bytes_sent;
        }

        /// <summary>
        /// Same retry loop as WriteField, but with a caller-chosen wait per attempt and
        /// ExceptionCommandFailed as the wrapping type. On success it returns length, so a command
        /// with no payload returns 0 even though bytes were written.
        /// </summary>
        public int SendCommand(ushort command_id, byte[] source_data, int length, int wait_time_ms)
        {
            int num_bytes_sent = 0;
            MessageDecode rx_message;
            string str_error;

            try
            {
                m_retry_counter = 0;
                while (m_retry_counter < m_num_retries_allowed)
                {
                    m_PacketReceived = false;

                    num_bytes_sent = Message_Send((byte)MsgCodeCmdOrFldCmd.Cmd, command_id, source_data, length);
                    if (num_bytes_sent <= 0)
                        return num_bytes_sent;

                    // wait_time_ms replaces m_max_reply_wait_ms for each attempt of this call.
                    My_Wait_Routine(wait_time_ms, true);

                    if (m_PacketReceived)   //If this is true means that the buffer should be filled with a new packet.
                    {
                        rx_message = new MessageDecode(m_last_rx_msg);
                        if (rx_message.ErrorCode != (byte)MsgResponseCode.RspNoError)
                        {
                            if (rx_message.ErrorCode != 1)
                            {
                                if (rx_message.ErrorCode == (byte)MsgResponseCode.RspCommandParameterInvalid)
                                    throw new ExceptionCommandDataContentInvalid((byte)MsgCodeCmdOrFldCmd.Cmd, command_id, "Data invalid");
                                else if (rx_message.ErrorCode == (byte)MsgResponseCode.RspFieldCommandProhibited)
                                    throw new ExceptionCommandBlocked((byte)MsgCodeCmdOrFldCmd.Cmd, command_id);
                                else
                                    throw new ExceptionCommandFailed(command_id, rx_message.ErrorCodeString);
                            }
                        }
                        else
                        {
                            if ((rx_message.MessageId == (byte)MsgCodeCmdOrFldCmd.Cmd) && (rx_message.FieldOrCommandId == command_id))
                            {
                                num_bytes_sent = length;
                                break;
                            }
                            else
                            {
                                if (m_retry_counter == (m_num_retries_allowed - 1))
                                    throw new ExceptionCommandFailed(command_id, "ID Mismatch from target");
                            }
                        }
                    }

                    m_retry_counter++;

                }

                if (m_retry_counter >= m_num_retries_allowed)
                    throw new ExceptionCommandTimeout((byte)MsgCodeCmdOrFldCmd.Cmd, command_id);
            }
            catch (Exception e)
            {
                str_error = "Error: " + e.Message;
                throw new ExceptionCommandFailed(command_id, str_error);
            }
            return num_bytes_sent;
        }


        /// <summary>
        /// Sends a bare message: a field id of 0 drops the id bytes, so the content is only the
        /// device id, the message id and the checksum.
        /// </summary>
        public int Message_Send(byte message_id)
        {
            int num_bytes_sent = 0;

            num_bytes_sent = Message_Send(message_id, 0, null, 0);

            return num_bytes_sent;
        }

        public int Message_Send(byte message_id, UInt16 field_or_cmd_id)
        {
            int num_bytes_sent = 0;

            num_bytes_sent = Message_Send(message_id, field_or_cmd_id, null, 0);

            return num_bytes_sent;
        }

        /// <summary>
        /// Sends the whole array; data must not be null, because its Length is read before anything
        /// is sent.
        /// </summary>
        public int Message_Send(byte message_id, UInt16 field_or_cmd_id, byte[] data)
        {
            int num_bytes_sent = 0;

            num_bytes_sent = Message_Send(message_id, field_or_cmd_id, data, data.Length);

            return num_bytes_sent;
        }

        /// <summary>
        /// Builds [device id][message id][id high][id low][data...][checksum] in m_buffer1 and
        /// passes a copy without the checksum to Event_TransmitMessage. It then encodes with Frame
        /// into m_output_buffer and writes the result. Returns the encoded byte count; every
        /// failure, including a buffer overrun from a long payload, is rethrown as
        /// ExceptionMessageSendFailed.
        /// </summary>
        public int Message_Send(byte message_id, UInt16 field_or_cmd_id, byte[] data, int iLength)
        {
            int num_bytes_sent;
            int i = 4;

            // The lock spans the whole try/catch, so another send, such as the bad-checksum reply
            // from the receive path, cannot interleave in the shared buffers.
            lock (m_tx_lock)
            try
            {
                m_buffer1[0] = this.m_at_device_id;
                m_buffer1[1] = message_id;

                // An id of 0 is treated as absent, and the payload then starts at index 2 instead
                // of 4, so id 0 itself is never written.
                if (field_or_cmd_id != 0)
                {
                    // Big-endian order: id 0x1234 is written as 0x12 followed by 0x34.
                    m_buffer1[2] = (byte)(field_or_cmd_id >> 8);
                    m_buffer1[3] = (byte)(field_or_cmd_id & 0xFF);
                }
                else
                {
                    i = 2;
                }

                for (num_bytes_sent = 0; num_bytes_sent < iLength; num_bytes_sent++)
                {
                    // Runs past m_buffer1 when iLength + i exceeds 100; the resulting
                    // IndexOutOfRangeException is rewrapped below.
                    m_buffer1[(i + num_bytes_sent)] = data[num_bytes_sent];
                }
                byte[] message = new byte[iLength + i];
                for (num_bytes_sent = 0; num_bytes_sent < (iLength + i); num_bytes_sent++)
                {
                    message[num_bytes_sent] = (byte)m_buffer1[num_bytes_sent];
                }

                // Subscribers see the unencoded message before the checksum is added, and an
                // exception they throw aborts the send.
                OnMessageTransmitReady(message);

                // The stored byte is 0x100 minus CalcChecksum's result, truncated to a byte: a
                // result of 0x34 stores 0xCC, and a result of 0 stores 0x00.
                num_bytes_sent = 0x100 - m_frame.CalcChecksum(m_buffer1, iLength + i);

                // The checksum byte directly follows the content, which is why the encode length
                // below is iLength + i + 1.
                m_buffer1[iLength + i] = (byte)num_bytes_sent;

                // num_bytes_sent is reused here to hold the encoded length, with the output
                // capacity given as SIZEOF_MY_TEMP_BUFFERS.
                num_bytes_sent = m_frame.EncodeData(m_buffer1, iLength + i + 1, m_output_buffer, SIZEOF_MY_TEMP_BUFFERS);

                if (num_bytes_sent > 0)
                {
                    serialPort1.Write(m_output_buffer, 0, num_bytes_sent);
                    // Records the encoded size of the most recent write.
                    m_length_last_message_sent = num_bytes_sent;
                }
                else
                {
                    throw new ExceptionMessageSendFailed(message_id, 0, "Encode failed");
                }

            }
            catch (Exception e)
            {
                string str_error = "Error: " + e.Message;
                throw new ExceptionMessageSendFailed(message_id, 0, str_error);
            }

            return num_bytes_sent;
        }

        /// <summary>
        /// String variant: it always writes the two id bytes, even for id 0, followed by the ASCII
        /// bytes of str_value. The layout and checksum otherwise match the byte-array overload. A
        /// string longer than 95 characters overruns m_buffer1, and the failure is rethrown as
        /// ExceptionMessageSendFailed.
        /// </summary>
        public int Message_Send(byte message_id, UInt16 field_or_cmd_id, string str_value)
        {
            int num_bytes_sent;

            lock (m_tx_lock)
            try
            {
                ASCIIEncoding converter = new ASCIIEncoding();

                m_buffer1[0] = (byte)m_at_device_id;
                m_buffer1[1] = message_id;
                m_buffer1[2] = (byte)(field_or_cmd_id >> 8);
                m_buffer1[3] = (byte)(field_or_cmd_id & 0xFF);
                num_bytes_sent = str_value.Length;
                // ASCIIEncoding yields one byte per character and turns non-ASCII characters into
                // '?', so the byte count matches str_value.Length.
                num_bytes_sent = converter.GetBytes(str_value, 0, num_bytes_sent, m_buffer1, 4);
                byte[] message = new byte[str_value.Length + 4];
                for (num_bytes_sent = 0; num_bytes_sent < str_value.Length + 4; num_bytes_sent++)
                {
                    message[num_bytes_sent] = (byte)m_buffer1[num_bytes_sent];
                }

                OnMessageTransmitReady(message);
                
                num_bytes_sent = 0x100 - m_frame.CalcChecksum(m_buffer1, str_value.Length + 4);

                m_buffer1[str_value.Length + 4] = (byte)num_bytes_sent;

                num_bytes_sent = m_frame.EncodeData(m_buffer1, str_value.Length + 5, m_output_buffer, SIZEOF_MY_TEMP_BUFFERS);

                if (num_bytes_sent > 0)
                {
                    serialPort1.Write(m_output_buffer, 0, num_bytes_sent);
                    m_length_last_message_sent = num_bytes_sent;
                }
                else
                {
                    throw new ExceptionMessageSendFailed(message_id, 0, "Encode failed");
                }

            }
            catch(Exception e)
            {
                string str_error = "Error: " + e.Message;
                throw new ExceptionMessageSendFailed(message_id, 0, str_error);
            }

            return num_bytes_sent;
        }

        #endregion outgoingmessages

        #region properties
        /// <summary>
        /// Retrieves/sets the name of the serial port being used in communication.
        /// </summary>
        public string PortName
        {
            get
            {
                return this.serialPort1.PortName;
            }
            set
            {
                // Silently ignored while the port is open; a new value takes effect only if it is
                // set before Open.
                if (!this.IsOpen)
                {
                    this.serialPort1.PortName = value;
                }
            }
        }
        /// <summary>
        /// Retrieves/sets the baud rate for the serial communications link. NOTE: Baud rate must be
        /// set before port is opened, and can not be changed while the port is still open
        /// </summary>
        public int BaudRate
        {
            get
            {
                return this.serialPort1.BaudRate;
            }
            set
            {
                // Silently ignored while the port is open, as with PortName.
                if (!this.IsOpen)
                {
                    this.serialPort1.BaudRate = value;
                }
            }
        }
        /// <summary>
        /// Is true when the camputer serial port is open for reading/writing.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this.serialPort1.IsOpen;
            }
        }

        public long NumBytesIn
        {
            get
            {
                return m_lNum_Bytes_So_Far;
            }
        }

        public long NumMessagesIn
        {
            get
            {
                return m_lNum_Frames_So_Far;
            }
        }

        public long NumBadCsIn
        {
            get
            {
                return m_lNum_BadChecksum_So_Far;
            }
        }

        /// <summary>
        /// Default reply wait per attempt for ReadField, WriteField and the SendCommand overloads
        /// that take no wait_time_ms; the value is not validated. A value of -1 leaves the reply
        /// timer unarmed, so a wait ends only when a frame arrives. Other negative values make
        /// Timer.Change throw inside the request.
        /// </summary>
        public int CommunicationTimoutMs
        {
            get
            {
                return m_max_reply_wait_ms;
            }
            set
            {
                m_max_reply_wait_ms = value;
            }
        }

        #endregion properties
        #region events
        public event Connect Event_Connect
        {
            // Synchronized accessors lock on this instance while the handler list is updated.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { c += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { c -= value; }
        }

        /// <summary>
        /// Internal method used to raise the Event_Connect event. Separated into a method that can be overridden.
        /// </summary>
        protected virtual void OnConnect()
        {
            if (c != null)
            {
                c(this);		//Call any event receivers.
            }
        }

        public event Disconnect Event_Disconnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { d += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { d -= value; }
        }

        protected virtual void OnDisconnect()
        {
            if (d != null)
            {
                d(this);
            }
        }

        public event MessageReady Event_Message
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { f += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { f -= value; }
        }

        /// <summary>
        /// Internal method used to raise the Event_Message event. Separated into a method that can be overridden.
        /// </summary>
        /// <param name="data">Internal data sent with this event</param>
        protected virtual void OnMessageReady(byte[] data)
        {
            // The frame is counted before subscribers are called, so NumMessagesIn includes frames
            // that no subscriber handled.
            m_lNum_Frames_So_Far++;
            if (f != null)
            {
                f(this, data);		//Call any event receivers.
            }
        }

        public event MessageTransmitReady Event_TransmitMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { g += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { g -= value; }
        }


        /// <summary>
        /// Internal method used to raise the Event_TransmitMessage event. Separated into a method that can be overridden.
        /// </summary>
        /// <param name="data">Internal data sent with this event</param>
        protected virtual void OnMessageTransmitReady(byte[] data)
        {
            if (g != null)
            {
                g(this, data);		//Call any event receivers.
            }
        }


        public event MessageBadChecksum Event_MessageBadChecksum
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { h += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { h -= value; }
        }

        protected virtual void OnMessageBadChecksum()
        {
            if (h != null)
            {
                h(this);
            }
        }


        #endregion events

        #region dataframe

        private delegate void m_data_FrameReadyDelegate(object sender, RawFrameData data);
        private void AttachFrameBadChecksum()
        {
            // Add the data event procedure to handle the receive.
            m_frame.Event_FrameBadChecksum += new Jalvinor.CF.DigitalProtocol.Frame.FrameBadChecksumEventHandler(m_data_Event_FrameBadChecksum);
        }

        /// <summary>
        /// Handles a frame the parser rejected for its checksum. It counts the frame, replies to
        /// the device with a FrameIntegrityCheckResponse carrying
        /// IntegrityCheckFrameChecksumInvalid, and then raises Event_MessageBadChecksum. If the
        /// send fails, ExceptionMessageSendFailed leaves this handler before the event is raised.
        /// </summary>
        void m_data_Event_FrameBadChecksum(object sender)
        {
            m_lNum_BadChecksum_So_Far++;
            // The content value goes through the field-id slot: it is cast to byte and then
            // widened to 16 bits, so it is written as two id bytes unless it is 0.
            Message_Send((byte)MsgMessageId.FrameIntegrityCheckResponse, (byte)MsgIntegrityCheckResponseContent.IntegrityCheckFrameChecksumInvalid);
            OnMessageBadChecksum();
        }

        private void AttachFrameReady()
        {
            // Add the data event procedure to handle the receive.
            m_frame.Event_FrameReady += new Jalvinor.CF.DigitalProtocol.Frame.FrameReadyEventHandler(m_data_FrameReady);
        }
        /// <summary>
        /// Publishes a received frame both to the waiting request and to Event_Message subscribers.
        /// Exceptions from subscribers are swallowed, so they do not propagate back into Frame.
        /// </summary>
        private void m_data_FrameReady(object sender, RawFrameData data)
        {
            try
            {
                m_PacketReceived = true;
                m_last_rx_msg = data.Data;
                OnMessageReady(data.Data);
            }
            catch { }
        }

        /// <summary>
        /// Reads whatever is buffered at this moment, adds its size to the byte counter and feeds
        /// it to the frame parser. Read and parse exceptions are swallowed.
        /// </summary>
        void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            int bytes_waiting_to_be_read = serialPort1.BytesToRead;
            if (bytes_waiting_to_be_read > 0)
            {
                byte[] buffer = new byte[bytes_waiting_to_be_read];

                try
                {
                    serialPort1.Read(buffer, 0, buffer.Length);
                    m_lNum_Bytes_So_Far += buffer.Length;
                    m_frame.ProcessBytes(buffer);
                }
                catch
                {
                }

            }
        }

        #endregion
        #region generalpurposemethods

        /// <summary>
        /// Blocks the calling thread, polling every 1 ms, until the one-shot timer sets
        /// m_TimerFired or, when boolQuitEarlyIfPacketReceived is true, until m_PacketReceived
        /// becomes true. The timer is disarmed on exit either way.
        /// </summary>
        private void My_Wait_Routine(int iMillisecondInterval, bool boolQuitEarlyIfPacketReceived)
        {
            m_TimerFired = false;

            // A period of 0 makes the timer fire once after iMillisecondInterval; because of
            // Thread.Sleep granularity the real wait can run somewhat longer.
            timer_RX.Change(iMillisecondInterval, 0);

            while (m_TimerFired == false)
            {
                Thread.Sleep(1);
                if ((boolQuitEarlyIfPacketReceived == true) && (m_PacketReceived == true))
                    break;
            }
            timer_RX.Change(-1, -1);
        }

        /// <summary>
        /// Runs on a thread-pool thread: it disarms the timer and signals the polling loop in
        /// My_Wait_Routine.
        /// </summary>
        private void timer_RX_Elapsed(object stateInfo)
        {
            timer_RX.Change(-1, -1);
            m_TimerFired = true;
        }

        #endregion
    }

}
