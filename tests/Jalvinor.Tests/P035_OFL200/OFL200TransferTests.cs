/*
 * Tests the OFL200 serial transfer code against pseudo-terminals. The first test opens a pty
 * master through libc and gives its slave name to a SerialPort. It writes a packet header, then
 * the payload and checksum 200 ms later from another thread, and checks that
 * Utilities.ReceivePacket waits for the late bytes. The second test connects the OFL200 class to a
 * StandInDevice serving a folder of traces. It lists and fetches the traces and saves one as .sor,
 * checking that fiber number and point spacing carry over.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Devices.OFL200.Communications;
using Jalvinor.Tests.P008;
using Xunit;

namespace Jalvinor.Tests.P035
{
    public class OFL200TransferTests
    {
        /// <summary>
        /// The test writes to the master end, and the SerialPort reads the slave end whose name
        /// ptsname returns.
        /// </summary>
        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int close(int fd);

        /// <summary>A port left at the default (infinite) read timeout waits for a payload that comes after its header.</summary>
        [Fact]
        public void ReceivePacketWaitsForLatePayloadWithDefaultTimeout()
        {
            StandInDevice.RequireShim();
            int master = posix_openpt(0x102);   // O_RDWR | O_NOCTTY: the test plays the instrument on a pty
            try
            {
                // grantpt and unlockpt must both succeed before the slave end can be opened by
                // name.
                Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0);
                using (SerialPort port = new SerialPort(Marshal.PtrToStringAnsi(ptsname(master)), 115200, Parity.None, 8, StopBits.One))
                {
                    port.Open();
                    byte[] header = { 1, 4, (byte)'Y' };
                    // The checksum byte is the XOR of the header's last two bytes and the payload
                    // bytes; the 0x00 byte adds nothing to it.
                    byte[] rest = { 0x00, 0x20, 4 ^ (byte)'Y' ^ 0x20 };   // payload, then checksum
                    write(master, header, (IntPtr)header.Length);
                    // The delay puts the payload after ReceivePacket has already read the header,
                    // so a read that gave up on an empty port would fail the test.
                    Thread late = new Thread(() => { Thread.Sleep(200); write(master, rest, (IntPtr)rest.Length); });
                    late.Start();
                    byte[] data;
                    char type = Utilities.ReceivePacket(port, out data);
                    // Join keeps the master open until the late write has run; the finally block
                    // closes it even if an assertion fails.
                    late.Join();
                    Assert.Equal('Y', type);
                    Assert.Equal(new byte[] { 0x00, 0x20 }, data);
                }
            }
            finally
            {
                close(master);
            }
        }

        /// <summary>The viewer's "Transfer to OFL200" path: list the traces, fetch them (each with its own fiber number), save one as .sor.</summary>
        [Fact]
        public void ListsTransfersAndSavesTrace()
        {
            string dir = DeviceDownloadTests.Ofl200Folder();
            using (StandInDevice dev = new StandInDevice("ofl200", dir))
            {
                OFL200 ofl = new OFL200();
                bool connected = false;
                ofl.OFL200Connected += delegate { connected = true; };
                // The flag is checked right after the call, so OFL200Connected must fire before
                // Connect returns.
                ofl.Connect(dev.Pty);
                Assert.True(connected);
                Assert.Equal(new[] { "RISER_012", "RISER_013" }, ofl.GetFileNames());
                CTrace trace = ofl.GetFile("RISER_012");
                Assert.Equal(400, trace.DataPointCount);
                Assert.Equal(1310, trace.Wavelength);
                Assert.Equal(12, trace.FiberID);
                // Each fetched trace carries its own fiber number, here 13 for RISER_013.
                Assert.Equal(13u, ofl.GetFile("RISER_013").FiberNumber);
                ofl.Disconnect();
                // The .sor file takes its name from the fetched trace.
                string file = Path.Combine(dir, trace.Filename);
                using (Stream s = File.Create(file))
                    new SORFormatProvider().Save(trace, s, true);
                using (Stream s = File.OpenRead(file))
                {
                    CTrace saved = new SORFormatProvider().Load(s, true);
                    Assert.Equal(400, saved.DataPointCount);
                    Assert.Equal(12u, saved.FiberNumber);
                    // the points keep the instrument's spacing: range / points
                    Assert.Equal(400, saved.PWSections[0].DataPointCount);
                    // Spacing equals the range in raw millimeters divided by the 400 points.
                    Assert.Equal(saved.Range.RawMillimeters / 400, saved.PWSections[0].DataPointSpacing);
                }
            }
        }
    }
}
