/*
 * Tests the serial protocol layer: Frame encoding and decoding, MessageDecode's reading of
 * replies, retries of field reads, the order of light-source writes, and the byte layout of
 * Set_OpmFactory. Connection tests open a pty from P008.StandInDevice. Their replies are pushed
 * straight into the connection's private Frame parser from the TransmitReady handler, so the test
 * answers each request itself.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Jalvinor.CF.DigitalProtocol;
using Xunit;

namespace Jalvinor.Tests.P015
{
    public class DigitalProtocolTests
    {
        // Builds header + payload + checksum the way CALDARO_SerialConnection.Message_Send does, then frames it.
        private static byte[] Encode(Frame frame, byte[] message)
        {
            // buf is the message plus one trailing byte, set to 256 minus CalcChecksum of the
            // message.
            byte[] buf = new byte[message.Length + 1];
            message.CopyTo(buf, 0);
            buf[message.Length] = (byte)(256 - frame.CalcChecksum(message, message.Length));
            // 100 bytes is room for the short messages used here. EncodeData returns the count it
            // wrote, and only those bytes are kept.
            byte[] dest = new byte[100];
            int n = frame.EncodeData(buf, buf.Length, dest, dest.Length);
            byte[] result = new byte[n];
            System.Array.Copy(dest, result, n);
            return result;
        }

        private static List<byte[]> Receive(Frame frame, byte[] wire, ref int badChecksums)
        {
            // Callers pass a new Frame each time, so handlers from earlier calls cannot fire.
            // BadChecksum events are counted and copied into badChecksums after ProcessBytes.
            List<byte[]> frames = new List<byte[]>();
            int bad = 0;
            frame.FrameReady += (s, d) => frames.Add(d.Data);
            frame.BadChecksum += (s, e) => bad++;
            frame.ProcessBytes(wire);
            badChecksums = bad;
            return frames;
        }

        // Opens a connection on a stand-in pty. Every request is answered with a read reply carrying
        // "S1", for field 3 the first time and then for the serial number. Mono never raises
        // SerialPort.DataReceived, so the reply goes straight into the connection's frame parser.
        private static CALDARO_SerialConnection ConnectWrongFieldFirst(P008.StandInDevice port, int[] sends)
        {
            CALDARO_SerialConnection con = new CALDARO_SerialConnection();
            con.PortName = port.Pty;
            // m_frame is private, so reflection fetches the parser that incoming bytes go through.
            Frame parser = (Frame)typeof(CALDARO_SerialConnection).GetField("m_frame", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(con);
            con.TransmitReady += (s, d) =>
            {
                // sends[0]++ reads and then increments. Only the first request gets a reply for
                // field 3, and every later request gets the serial number field.
                byte field = (byte)(sends[0]++ == 0 ? 3 : ProtoDefs.FLD_GEN_SERIAL_NUMBER);
                parser.ProcessBytes(Encode(new Frame(), new byte[] { 16, ProtoDefs.MSG_READ, 0, field, (byte)'S', (byte)'1' }));
            };
            con.Open();
            return con;
        }

        [Fact]
        public void ByteReadRetriesAfterReplyForAnotherField()
        {
            int[] sends = { 0 };
            using (P008.StandInDevice port = new P008.StandInDevice("silent", "-"))
            {
                CALDARO_SerialConnection con = ConnectWrongFieldFirst(port, sends);
                try
                {
                    byte[] data = null;
                    // 6 is the length of the whole reply message, which is handed back as data.
                    Assert.Equal(6, con.ReadField(ProtoDefs.FLD_GEN_SERIAL_NUMBER, ref data));
                    Assert.Equal(new byte[] { 16, ProtoDefs.MSG_READ, 0, (byte)ProtoDefs.FLD_GEN_SERIAL_NUMBER, (byte)'S', (byte)'1' }, data);
                    // Resetting the counter makes the next request get the wrong-field reply
                    // again. Two sends therefore means one retry.
                    sends[0] = 0;
                    data = null;
                    Assert.Equal(6, con.ReadField(ProtoDefs.FLD_GEN_SERIAL_NUMBER, new byte[] { 1 }, 1, ref data));
                    Assert.Equal(2, sends[0]);
                }
                finally
                {
                    con.Close();
                }
            }
        }

        [Fact]
        public void StringReadRetriesAfterReplyForAnotherField()
        {
            using (P008.StandInDevice port = new P008.StandInDevice("silent", "-"))
            {
                CALDARO_SerialConnection con = ConnectWrongFieldFirst(port, new int[1]);
                try
                {
                    string text = "old";
                    // In the string form the result 2 is the length of "S1", which replaces the
                    // earlier value.
                    Assert.Equal(2, con.ReadField(ProtoDefs.FLD_GEN_SERIAL_NUMBER, ref text));
                    Assert.Equal("S1", text);
                }
                finally
                {
                    con.Close();
                }
            }
        }

        [Fact]
        public void ReadReplyIsFramedEscapedCheckSummedAndDecodedBack()
        {
            // read reply for the serial number field whose text holds the three reserved bytes
            byte[] message = { 16, ProtoDefs.MSG_READ, 0x00, (byte)ProtoDefs.FLD_GEN_SERIAL_NUMBER, (byte)'S', 0x7C, 0x7D, 0x7E, (byte)'1' };
            Frame frame = new Frame();
            byte[] wire = Encode(frame, message);

            // 0x7E opens the frame and 0x7D closes it. wire[1] to wire[4] hold the four header
            // bytes unescaped, so the text starts at index 5.
            Assert.Equal(0x7E, wire[0]);
            Assert.Equal(0x7D, wire[wire.Length - 1]);
            // Each reserved byte becomes 0x7C followed by the byte minus 0x20; for example 0x7D
            // becomes 0x7C 0x5D. This is why five text bytes take eight on the wire.
            Assert.Equal(new byte[] { (byte)'S', 0x7C, 0x5C, 0x7C, 0x5D, 0x7C, 0x5E, (byte)'1' }, new List<byte>(wire).GetRange(5, 8).ToArray());
            int sum = 0;
            foreach (byte b in message) sum += b;
            // The checksum byte sits just before the end byte. Added to the unescaped message
            // bytes, it must give 0 modulo 256.
            Assert.Equal(0, (sum + wire[wire.Length - 2]) & 0xFF);
            // a frame whose end character has no room is refused, not reported as sent
            Assert.Equal(Frame.F_RET_ENCODE_FAIL, frame.EncodeData(message, 1, new byte[2], 2));

            int bad = 0;
            List<byte[]> frames = Receive(new Frame(), wire, ref bad);
            Assert.Equal(0, bad);
            Assert.Single(frames);
            // The receiver strips the framing and escapes and drops the checksum, giving back
            // exactly the original message bytes.
            Assert.Equal(message, frames[0]);

            MessageDecode decoder = new MessageDecode(frames[0]);
            Assert.Equal(16, decoder.DeviceId);
            Assert.Equal((byte)MessageTypeRx.Read_Reply, decoder.MessageId);
            Assert.Equal("Read", decoder.MessageIdString);
            Assert.Equal(ProtoDefs.IdField.General.FLD_GEN_SERIAL_NUMBER, decoder.FieldOrCommandId);
            Assert.Equal("GEN Serial Number", decoder.FieldOrCommandIdString);
            // DataString holds the unescaped text, so the three reserved bytes come back as |, }
            // and ~.
            Assert.Equal("S|}~1", decoder.DataString);
            Assert.Equal(0, decoder.ErrorCode);
            Assert.Equal(ProtoDefs.ERET_OK, decoder.ErrorCodeToReturnValue);
        }

        [Fact]
        public void ErrorReplyCarriesItsCodeAndBadChecksumIsRejected()
        {
            byte[] message = { 16, ProtoDefs.MSG_ERROR, 0x00, ProtoDefs.IdMsg.ErrorCodeIDs.MSG_ERR_BLOCKED };
            Frame frame = new Frame();
            byte[] wire = Encode(frame, message);

            int bad = 0;
            List<byte[]> frames = Receive(new Frame(), wire, ref bad);
            MessageDecode decoder = new MessageDecode(frames[0]);
            Assert.Equal("Error", decoder.MessageIdString);
            // The wire error code maps to ErrorId.Command_Invalid_Read_Only. For an error reply,
            // FieldOrCommandIdString also gives the error name.
            Assert.Equal((ushort)ErrorId.Command_Invalid_Read_Only, decoder.ErrorCode);
            Assert.Equal("Blocked", decoder.ErrorCodeString);
            Assert.Equal("Blocked", decoder.FieldOrCommandIdString);
            Assert.Equal(ProtoDefs.ReturnValues.P_RET_BLOCKED, decoder.ErrorCodeToReturnValue);

            // a command reply names its command; a corrupted byte fails the checksum
            MessageDecode cmd = new MessageDecode(new byte[] { 16, ProtoDefs.MSG_CMD, 23002 >> 8, 23002 & 0xFF });
            Assert.Equal("AT Run Test", cmd.FieldOrCommandIdString);
            // Flipping the low bit of one message byte changes the byte sum by one, so the
            // checksum no longer balances. The frame is dropped and BadChecksum fires once.
            wire[3] ^= 0x01;
            frames = Receive(new Frame(), wire, ref bad);
            Assert.Empty(frames);
            Assert.Equal(1, bad);
        }

        [Fact]
        public void FiberTypeWhileOperatingSendsIdleModeFirst()
        {
            using (P008.StandInDevice port = new P008.StandInDevice("silent", "-"))
            {
                Connection_LightSource ls = new Connection_LightSource(port.Pty, 9600, "");
                CALDARO_SerialConnection con = ls.RawConnection;
                Frame parser = (Frame)typeof(CALDARO_SerialConnection).GetField("m_frame", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(con);
                List<string> sent = new List<string>();
                con.TransmitReady += (s, d) =>
                {
                    sent.Add(string.Join(",", d));
                    // Each outgoing message is logged and answered with a write reply that echoes
                    // its field bytes d[2] and d[3], so the write completes.
                    parser.ProcessBytes(Encode(new Frame(), new byte[] { 16, ProtoDefs.MSG_WRITE, d[2], d[3] }));
                };
                con.Open();
                try
                {
                    ls.LightSourceOperatingMode = 1;
                    // Operating mode is set to 1 first. sent is then cleared, so only the writes
                    // caused by the fiber-type change are compared.
                    sent.Clear();
                    ls.LightSourceFiberType = 1;
                    // operating mode (1002) to idle, then fiber type (1000)
                    Assert.Equal(new[] { "16,2,3,234,0", "16,2,3,232,1" }, sent);
                }
                finally
                {
                    con.Close();
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OpmFactoryRecordGoesToBytesAndBack(bool bigEndian)
        {
            Set_OpmFactory set = new Set_OpmFactory();
            set.MeterType = 2;
            set.DetectorType = 3;
            set.AdRange = 9.9f;
            set.LowLimit = -70.5f;
            byte[] bytes = new byte[512];
            // 275 is the record length LoadToByteArray reports. MeterType and DetectorType take
            // the first two bytes.
            Assert.Equal(275, set.LoadToByteArray(0, ref bytes, bigEndian));
            Assert.Equal(2, bytes[0]);
            Assert.Equal(3, bytes[1]);
            // AdRange fills bytes 14 to 17, so its top byte 0x41 comes first in big-endian order
            // and last in little-endian order.
            Assert.Equal(0x41, bytes[bigEndian ? 14 : 17]); // 9.9f = 0x411E6666

            Set_OpmFactory back = new Set_OpmFactory();
            back.LoadFromByteArray(0, ref bytes, bigEndian);
            Assert.Equal(2, back.MeterType);
            Assert.Equal(3, back.DetectorType);
            Assert.Equal(9.9f, back.AdRange);
            Assert.Equal(-70.5f, back.LowLimit);
            byte[] again = new byte[512];
            back.LoadToByteArray(0, ref again, bigEndian);
            // Writing the read-back record must give identical bytes, so no field is lost or moved
            // in either byte order.
            Assert.Equal(bytes, again);
        }
    }
}
