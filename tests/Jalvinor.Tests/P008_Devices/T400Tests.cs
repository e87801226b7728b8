/*
 * Tests T400Device against the t400 process from StandInDevice. IdLine and Record build the
 * fixed-column text the device sends. One test downloads a chosen file and saves it, and the other
 * paces the process so the download outlasts the read timeout. PacedScript writes the pacing
 * wrapper, which DeviceDownloadTests also uses for its T500B timing test.
 */
using System.Collections.Generic;
using System.IO;
using Jalvinor.CF.TestData;
using Jalvinor.Devices.Connection;
using Xunit;

namespace Jalvinor.Tests.P008
{
    public class T400Tests
    {
        // The identity line: model and serial padded to 38 columns, then the firmware version.
        internal static readonly string IdLine = "ID " + "T410 Tester     1234CP567".PadRight(38) + "2.10.0" + "xx";

        // One T410 record at the fb1 columns: ends 1 and 14, pass/fail 27, rule 32, date 49, losses 63/69/75/81,
        // length 87, reference 93, connections 100, splices 103, REM 106, way 111, the other losses 113/119/125/131.
        internal static string Record(int f1, int f2)
        {
            // The pad widths are the gaps between those columns: 13 + 13 brings PASS to 27, its 5
            // brings the empty rule to 32, and 17 more bring the date to 49, so changing one width
            // shifts every later field.
            return ("A " + f1).PadRight(13) + ("B " + f2).PadRight(13) + "PASS".PadRight(5) + "".PadRight(17)
                + "2009-05-13".PadRight(14) + "1.25".PadRight(6) + "1.50".PadRight(6) + "1.75".PadRight(6) + "2.00".PadRight(6)
                + "100.0".PadRight(6) + "-10.0".PadRight(7) + "2".PadRight(3) + "1".PadRight(3) + "".PadRight(5) + "2".PadRight(2)
                + "1.10".PadRight(6) + "1.20".PadRight(6) + "1.30".PadRight(6) + "1.40";
        }

        [Fact]
        public void DownloadsSelectedFileAndSavesIt()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "t400.txt");
            // Two files, each a FILE line with number and cable ID, a job line and records; file
            // 2's single record, with ends 5 and 6, must yield two fibres.
            File.WriteAllLines(data, new[] {
                IdLine,
                "FILE 01,RISER1", "JOB ONE", Record(1, 1), Record(2, 2),
                "FILE 02,RISER2", "JOB TWO", Record(5, 6) });
            using (StandInDevice dev = new StandInDevice("t400", data))
            {
                T400Device t400 = new T400Device();
                t400.CurrentDevice.PortName = dev.Pty;
                t400.Connect();
                Assert.True(t400.IsConnected);
                // The padded identity line must come back as model, version and serial.
                Assert.Equal("T410, V2.10.0, SN 1234CP567", t400.GetIDInfo());
                t400.GetFiles();
                Assert.Equal(2, t400.Files.Count);
                // Keys are the file numbers, so 2 selects RISER2, and Data is keyed the same way.
                t400.SelectedKeys.Add(2);
                t400.DownloadData();
                JobClass job = (JobClass)((Dictionary<int, object>)t400.Data)[2];
                Assert.Equal("RISER2", job.ActiveCable.CableID);
                Assert.Equal(2, job.ActiveCable.Fibers.Count);
                job.Filename = Path.Combine(dir, "riser2.atd");
                File.WriteAllText(job.Filename, new string('x', 100000)); // an older, longer file of that name
                Assert.True(t400.SaveData());
                t400.Disconnect();
            }
            Assert.Equal(2, DeviceDownloadTests.Reopen(Path.Combine(dir, "riser2.atd")).ActiveCable.Fibers.Count);
        }

        /// <summary>The stand-in, sending one line each half second.</summary>
        internal static string PacedScript(string dir)
        {
            string script = Path.Combine(dir, "paced.py");
            // The wrapper imports standin_devices from DevicesDir and swaps os.write for one that
            // writes a line at a time with a 0.5 s sleep after each line, returning len(b) as
            // os.write would, then runs its main.
            File.WriteAllText(script, "import os, sys, time\nsys.path.insert(0, r'" + StandInDevice.DevicesDir + "')\nimport standin_devices as s\n"
                + "w = os.write\ndef paced(fd, b):\n    for l in b.splitlines(True): w(fd, l); time.sleep(0.5)\n    return len(b)\n"
                + "os.write = paced\nsys.exit(s.main())\n");
            return script;
        }

        [Fact]
        public void DownloadsFileThatTakesLongerThanTheReadTimeout()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "t400.txt");
            List<string> lines = new List<string> { IdLine, "FILE 01,RISER1", "JOB ONE" };
            // Eight records with ends f and f give eight fibres, which the download must keep
            // despite the pacing.
            for (int f = 1; f <= 8; f++) lines.Add(Record(f, f));
            File.WriteAllLines(data, lines);
            // The body takes 4 s, each pause is 0.5 s.
            using (StandInDevice dev = new StandInDevice("t400", data, null, PacedScript(dir)))
            {
                T400Device t400 = new T400Device();
                t400.CurrentDevice.PortName = dev.Pty;
                t400.Connect();
                t400.GetIDInfo();
                t400.GetFiles();
                t400.SelectedKeys.Add(1);
                t400.DownloadData();
                Assert.NotNull(t400.Data);
                Assert.Equal(8, ((JobClass)((Dictionary<int, object>)t400.Data)[1]).ActiveCable.Fibers.Count);
                t400.Disconnect();
            }
        }
    }
}
