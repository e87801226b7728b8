/*
 * Runs device drivers against the Python process that StandInDevice starts on a pseudo-terminal,
 * replaying a data file the test writes, then checks both the parsed download and the file saved
 * from it. Each test follows the driver's call order: point the port at the pty, or set FTD2XX_PTY
 * for the USB drivers, then Connect, GetIDInfo or GetFiles, choose SelectedKeys where files are
 * listed, DownloadData, name the objects in Data, SaveData and Disconnect. Saved FBX jobs are read
 * back by Reopen and SOR traces by SORFormatProvider, so the checks cover what actually reached
 * disk. TraceImage and Ofl200Folder build the raw trace files the OFL200 process serves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.Devices.Connection;
using Xunit;

namespace Jalvinor.Tests.P008
{
    /// <summary>Driver rules the wizard tests (P029) do not reach, each against its stand-in on a pty; the saved file is opened again.</summary>
    public class DeviceDownloadTests
    {
        /// <summary>
        /// Reads a saved .atd job back from disk; T400Tests uses it too.
        /// </summary>
        internal static JobClass Reopen(string file)
        {
            using (Stream s = File.OpenRead(file))
                return new FbxJobFormatProvider().Load(s, true);
        }

        [Fact]
        public void T500bDownloadAllFilesSavesInsideSaveFolder()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "t500b.txt");
            // The data opens with ### and each report ends with ***; RUN1 carries two 1310 nm
            // readings and RUN2 one 1550 nm reading.
            File.WriteAllLines(data, new[] {
                "###",
                "JALVINOR TURBOTEST 500B", "FILENAME: RUN1", "TEST TYPE: OPTICAL POWER METER", "CABLE ID: C1",
                "#     NM    VALUE             REF",
                "1     1310  -20.50            -10.00     01 JAN 20 10:00", "2     1310  -21.25            -10.00     01 JAN 20 10:01",
                "***",
                "JALVINOR TURBOTEST 500B", "FILENAME: RUN2", "TEST TYPE: OPTICAL POWER METER", "CABLE ID: C2",
                "7     1550  -30.00            -10.00     01 JAN 20 10:02",
                "***" });
            using (StandInDevice dev = new StandInDevice("t500b", data))
            {
                T500BDevice t500 = new T500BDevice();
                t500.CurrentDevice.PortName = dev.Pty;
                t500.Connect();
                Assert.Equal("JALVINOR TURBOTEST 500B", t500.GetIDInfo());
                t500.DownloadData();
                // For this driver Data is a dictionary with keys 0 and 1 in report order, each
                // value a JobClass.
                Dictionary<int, object> jobs = (Dictionary<int, object>)t500.Data;
                Assert.Equal(2, jobs.Count);
                JobClass first = (JobClass)jobs[0];
                Assert.Equal(2, first.ActiveCable.Fibers.Count);
                // Filling the target beforehand with 100000 bytes makes the reopen at the end fail
                // unless saving replaces the whole older file, including its tail.
                first.Filename = Path.Combine(dir, "run1.atd");
                File.WriteAllText(first.Filename, new string('x', 100000)); // an older, longer file of that name
                ((JobClass)jobs[1]).Filename = Path.Combine(Path.GetTempPath(), "outside-" + Guid.NewGuid().ToString("N") + ".atd");
                // Job 2's name lies outside FileSavePath; SaveData still returns true, yet no file
                // may appear at that path.
                t500.FileSavePath = dir;
                Assert.True(t500.SaveData());
                Assert.False(File.Exists(((JobClass)jobs[1]).Filename));
                t500.Disconnect();
            }
            // -20.50 from RUN1's first reading must come back from the reopened file, compared to
            // three decimal places.
            Assert.Equal(-20.5, ((PowerMeasurement)Reopen(Path.Combine(dir, "run1.atd")).ActiveCable.Fibers.GetFiber(1).Measurements[0]).Power, 3);
        }

        [Fact]
        public void T500bDownloadAllFileLongerThanTheReadTimeoutAsksForNoExtraFile()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "t500b.txt");
            List<string> lines = new List<string> { "###", "JALVINOR TURBOTEST 500B", "FILENAME: RUN1", "TEST TYPE: OPTICAL POWER METER", "CABLE ID: C1" };
            // Six readings, each sent as one line with a 0.5 s pause, so the report arrives over
            // several seconds.
            for (int f = 1; f <= 6; f++) lines.Add(f + "     1310  -20.50            -10.00     01 JAN 20 10:00");
            lines.Add("***");
            File.WriteAllLines(data, lines);
            // The file takes 5 s, each pause is 0.5 s.
            using (StandInDevice dev = new StandInDevice("t500b", data, null, T400Tests.PacedScript(dir)))
            {
                T500BDevice t500 = new T500BDevice();
                t500.CurrentDevice.PortName = dev.Pty;
                t500.Connect();
                t500.GetIDInfo();
                t500.DownloadData();
                Assert.Equal(6, ((JobClass)((Dictionary<int, object>)t500.Data)[0]).ActiveCable.Fibers.Count);
                // Waiting well past the 0.5 s line pace lets any late reply arrive before
                // BytesToRead is checked.
                System.Threading.Thread.Sleep(1500);
                Assert.Equal(0, t500.Port.BytesToRead); // no second "===", the answer to a file request sent mid-file
                t500.Disconnect();
            }
        }

        [Fact]
        public void T500bSingleReportAfterDownloadAllSessionEndsAtItsSeparator()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "t500b.txt");
            // The same report is sent twice: first preceded by ###, then on its own in the second
            // session.
            List<string> report = new List<string> { "JALVINOR TURBOTEST 500B", "FILENAME: RUN1", "TEST TYPE: OPTICAL POWER METER", "CABLE ID: C1",
                "1     1310  -20.50            -10.00     01 JAN 20 10:00", "***" };
            File.WriteAllLines(data, new[] { "###" }.Concat(report));
            using (StandInDevice dev = new StandInDevice("t500b", data))
            {
                T500BDevice t500 = new T500BDevice();
                t500.CurrentDevice.PortName = dev.Pty;
                t500.Connect();
                t500.GetIDInfo();
                t500.DownloadData();
                t500.Disconnect();
                File.WriteAllLines(data, report); // the next session sends a single report
                bool done = false;
                // The handler is attached after the first session, so only the second download can
                // set done, and the |= keeps it set once 100 percent has been seen.
                t500.DeviceProgress += e => done |= e.Percent == 100;
                t500.Connect();
                t500.GetIDInfo();
                t500.DownloadData();
                Assert.True(done); // ended at the separator, not after the retries ran out
                t500.Disconnect();
            }
        }

        /// <summary>A raw OFL200 trace image as the instrument keeps it in flash.</summary>
        internal static byte[] TraceImage(int wavelength, int samples)
        {
            // A 528-byte header followed by one 16-bit word per sample; put writes the high byte
            // first, keeping only the low 16 bits of v.
            byte[] b = new byte[528 + 2 * samples];
            Action<int, int> put = (at, v) => { b[at] = (byte)(v >> 8); b[at + 1] = (byte)v; };
            put(266, 64);                  // averages (low word of the uint at 264)
            put(270, 100);                 // pulse width / 10
            put(272, samples);
            put(274, 14682);               // IOR * 10000
            put(276, 790);                 // backscatter * 10
            put(278, 1);                   // sample spacing / 500000
            put(280, wavelength);
            put(288, 5);                   // loss threshold * 10
            put(290, 400);                 // reflectance threshold * 10
            put(292, 30);                  // end-of-fiber threshold * 10
            // Model and maker strings are UTF-16 big-endian at the fixed offsets 324 and 356.
            Encoding.BigEndianUnicode.GetBytes("OFL200").CopyTo(b, 324);
            Encoding.BigEndianUnicode.GetBytes("JALVINOR").CopyTo(b, 356);
            for (int i = 0; i < samples; i++)
                put(528 + 2 * i, 60000 - 20 * i);
            return b;
        }

        internal static string Ofl200Folder()
        {
            string dir = StandInDevice.TempDir();
            // Two traces of 400 and 300 samples at 1310 and 1550 nm, so point counts tell them
            // apart; both names share the RISER prefix.
            File.WriteAllBytes(Path.Combine(dir, "RISER_012.trc"), TraceImage(1310, 400));
            File.WriteAllBytes(Path.Combine(dir, "RISER_013.trc"), TraceImage(1550, 300));
            return dir;
        }

        [Fact]
        public void Ofl200DeviceDownloadsSelectedTraceAsSor()
        {
            string dir = Ofl200Folder();
            using (StandInDevice dev = new StandInDevice("ofl200", dir))
            {
                OFL200Device ofl = new OFL200Device();
                ofl.CurrentDevice.PortName = dev.Pty;
                ofl.Connect();
                ofl.GetFiles();
                // Files maps keys to names without extension, so the key for RISER_013 is looked
                // up rather than assumed.
                Assert.Contains("RISER_013", ofl.Files.Values);
                foreach (KeyValuePair<int, object> f in ofl.Files)
                    if ((string)f.Value == "RISER_013") ofl.SelectedKeys.Add(f.Key);
                ofl.DownloadData();
                // With one key selected, Data holds one CTrace; its cable ID is the name part
                // before the underscore.
                CTrace trace = ((List<CTrace>)ofl.Data)[0];
                Assert.Equal(300, trace.DataPointCount);
                Assert.Equal("RISER", trace.CableID);
                trace.Filename = Path.Combine(dir, "RISER_013.sor");
                Assert.True(ofl.SaveData());
                ofl.Disconnect();
            }
            using (Stream s = File.OpenRead(Path.Combine(dir, "RISER_013.sor")))
                Assert.Equal(300, new SORFormatProvider().Load(s, true).DataPointCount);
        }

        [Fact]
        public void Ofl200SaveReportsAFailedTraceFollowedByASavedOne()
        {
            string dir = Ofl200Folder();
            using (StandInDevice dev = new StandInDevice("ofl200", dir))
            {
                OFL200Device ofl = new OFL200Device();
                ofl.CurrentDevice.PortName = dev.Pty;
                ofl.Connect();
                ofl.GetFiles();
                // Selecting every listed key downloads both traces, in the order asserted below.
                ofl.SelectedKeys.AddRange(ofl.Files.Keys);
                ofl.DownloadData();
                List<CTrace> traces = (List<CTrace>)ofl.Data;
                Assert.Equal(2, traces.Count);
                // The first trace points into a folder that does not exist, so its save fails;
                // SaveData then returns false, but the second trace must still be written.
                traces[0].Filename = Path.Combine(dir, "missing-folder", "first.sor");
                traces[1].Filename = Path.Combine(dir, "second.sor");
                Assert.False(ofl.SaveData());
                Assert.True(File.Exists(traces[1].Filename));
            }
        }
    
        [Fact]
        public void Opm5dOverUsbDownloadsFbxReport()
        {
            string dir = StandInDevice.TempDir();
            // The job sent is built here, serialized to FBX in memory and appended as text after
            // the IDN and REPORT lines that the opm5d process replays.
            JobClass sent = new JobClass();
            sent.Routes.Add(new Route("Loc1", "Loc2"));
            sent.ActiveRoute.Cables.Add(new Cable("C1"));
            for (int f = 1; f <= 2; f++)
            {
                Fiber fiber = new Fiber(f);
                fiber.Measurements.Add(new PowerMeasurement(1310, -20 - f, -10));
                sent.ActiveCable.Fibers.Add(fiber);
            }
            MemoryStream body = new MemoryStream();
            new FbxJobFormatProvider().Save(sent, body, true);
            string data = Path.Combine(dir, "opm5d.txt");
            File.WriteAllText(data, "IDN OPM5D,Ver 2.1,SN12345X\nREPORT\n" + Encoding.UTF8.GetString(body.ToArray()));
            using (StandInDevice dev = new StandInDevice("opm5d", data))
            {
                // OPM5DDevice gets no port name; the pty path goes through the process-wide
                // FTD2XX_PTY variable, set before the driver is created.
                Environment.SetEnvironmentVariable("FTD2XX_PTY", dev.Pty);
                OPM5DDevice opm = new OPM5DDevice();
                opm.Connect();
                Assert.True(opm.IsConnected);
                Assert.StartsWith("OPM5D,Ver 2.1,SN12345X", opm.GetIDInfo());
                opm.DownloadData();
                JobClass job = (JobClass)opm.Data;
                Assert.Equal(2, job.ActiveCable.Fibers.Count);
                job.Filename = Path.Combine(dir, "opm5d.atd");
                Assert.True(opm.SaveData());
                opm.Disconnect();
            }
            Assert.Equal(2, Reopen(Path.Combine(dir, "opm5d.atd")).ActiveCable.Fibers.Count);
        }

        [Fact]
        public void Olts5SavesTheDownloadedJob()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "olts5.txt");
            // The data is the driver's own CreateTestFile output, written one line per entry.
            File.WriteAllLines(data, new OLTS5Device().CreateTestFile());
            using (StandInDevice dev = new StandInDevice("olts5", data))
            {
                OLTS5Device olts = new OLTS5Device();
                olts.CurrentDevice.PortName = dev.Pty;
                olts.Connect();
                olts.GetIDInfo();
                // IDReadOK may lag behind GetIDInfo, so the test polls every 50 ms for up to 10 s
                // before downloading.
                DateTime until = DateTime.Now.AddSeconds(10);
                while (!olts.IDReadOK && DateTime.Now < until)
                    System.Threading.Thread.Sleep(50);
                olts.DownloadData();
                JobClass job = (JobClass)olts.Data;
                job.Filename = Path.Combine(dir, "olts5.atd");
                Assert.True(olts.SaveData());
                olts.Disconnect();
            }
            // The reopened job has the two fibres of the CreateTestFile data.
            Assert.Equal(2, Reopen(Path.Combine(dir, "olts5.atd")).ActiveCable.Fibers.Count);
        }

        [Fact]
        public void Opm5d2LineReportWithCrcBecomesJob()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "opm5d2.txt");
            // After the IDN, CALDATE and REPORT lines come a File line, the column names and one
            // row per reading; fibre 1 appears at 1310 and 1550 nm and fibre 2 once, giving two
            // measurements and one.
            File.WriteAllLines(data, new[] { "IDN OPM5D,Ver 9.2,SN777X", "CALDATE 2020-01-15", "REPORT",
                "File,1,0,2", "Fiber Number,Wavelength,Power,Reference,Mode,Units,Loss",
                "1,1310,-20.5,-10.0,0,0,10.5", "2,1310,-21.0,-10.0,0,0,11.0", "1,1550,-22.0,-10.0,0,0,12.0" });
            using (StandInDevice dev = new StandInDevice("opm5d", data))
            {
                Environment.SetEnvironmentVariable("FTD2XX_PTY", dev.Pty);
                OPM5D2Device opm = new OPM5D2Device();
                opm.Connect();
                Assert.StartsWith("OPM5D,Ver 9.2", opm.GetIDInfo());
                opm.DownloadData();
                JobClass job = (JobClass)opm.Data;
                Assert.Equal(2, job.ActiveCable.Fibers.GetFiber(1).Measurements.Count);
                Assert.Single(job.ActiveCable.Fibers.GetFiber(2).Measurements);
                job.Filename = Path.Combine(dir, "opm5d2.atd");
                File.WriteAllText(job.Filename, new string('x', 100000)); // an older, longer file of that name
                Assert.True(opm.SaveData());
                opm.Disconnect();
            }
            Assert.Equal(2, Reopen(Path.Combine(dir, "opm5d2.atd")).ActiveCable.Fibers.Count);
        }
    }
}
