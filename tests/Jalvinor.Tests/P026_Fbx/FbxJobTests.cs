/*
 * Reads and writes .fbx OPM job files through General.OpenFile, General.SaveFile and
 * FbxJobFormatProvider, with each test writing its input under a temp folder of its own. The
 * inputs cover the nested Report, Job, Route, Cable and Fiber layout, an older flat Records
 * layout, a save-and-reopen round trip with quotes and XML special characters, moving chosen
 * fibres between instrument files, rule info on a cable, loopback detection for length data, and
 * bad input. Power pulls a fibre's measurement by type and wavelength for the assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P026
{
    public class FbxJobTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's files apart.
        /// </summary>
        readonly string mDir = Path.Combine(Path.GetTempPath(), "P026_" + Guid.NewGuid().ToString("N"));

        public FbxJobTests() { Directory.CreateDirectory(mDir); }
        /// <summary>
        /// A delete failure is swallowed so that cleanup cannot fail a test that passed.
        /// </summary>
        public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

        string Write(string name, string text)
        {
            string path = Path.Combine(mDir, name);
            File.WriteAllText(path, text, Encoding.UTF8);
            return path;
        }

        /// <summary>
        /// Returns the first power measurement at the wavelength, or null when there is none; the
        /// tests then dereference it, so a missing reading shows up as a NullReferenceException.
        /// </summary>
        static PowerMeasurement Power(Fiber fiber, int wavelength)
        {
            foreach (MeasurementBase m in fiber.Measurements)
                if (m is PowerMeasurement && m.Wavelength == wavelength)
                    return (PowerMeasurement)m;
            return null;
        }

        [Fact]
        public void OpenFile_CurrentLayout_GivesRoutesCablesFibersAndMeasurements()
        {
            // Fibre 2 has no FiberType: it is taken from its first wavelength (1310 nm is single-mode).
            string path = Write("job.fbx",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                "<Report Version=\"0.0.0.16\"><Job Name=\"Campus\"><Comment>north</Comment>" +
                "<Customer><Name>ACME</Name></Customer>" +
                "<Route End1=\"HQ\" End2=\"Lab\"><Cable CableID=\"C7\">" +
                "<Fiber FiberNumber=\"1\" FiberType=\"Multimode\">" +
                "<PowerData WL=\"850\" WLUnits=\"nm\" Value=\"-12.50\" Units=\"dBm\" Direction=\"ZToA\" Reference=\"-10.00\" RefTimeStamp=\"2020-01-02 03:04:05\" TimeStamp=\"2020-01-02 03:05:00\" />" +
                "<OrlData WL=\"850\" WLUnits=\"nm\" Value=\"35.20\" Units=\"dB\" Direction=\"AToZ\" TimeStamp=\"2020-01-02 03:05:00\" /></Fiber>" +
                "<Fiber FiberNumber=\"2\"><PowerData WL=\"1310\" WLUnits=\"nm\" Value=\"-3.00\" Units=\"dBm\" Direction=\"AToZ\" TimeStamp=\"2020-01-02 03:06:00\" /></Fiber>" +
                "</Cable></Route></Job></Report>");

            // OpenFile picks the reader from the file extension; OpenFile_BadInput_Throws shows an
            // unknown extension is refused.
            JobClass job = General.OpenFile(path);

            Assert.True(job.JobFound);
            Assert.Equal("Campus", job.Name);
            Assert.Equal("north", job.Comment);
            Assert.Equal("ACME", job.Customer.CompanyName);
            Route route = job.Routes[0];
            Assert.Equal("HQ", route.End1);
            Assert.Equal("Lab", route.End2);
            Cable cable = route.Cables[0];
            Assert.Equal("C7", cable.CableID);
            Assert.Equal(2, cable.Fibers.Count);
            Fiber f1 = cable.Fibers.GetFiber(1);
            Assert.Equal(FiberTypes.Multimode, f1.FiberType);
            PowerMeasurement p = Power(f1, 850);
            // Value and Reference are read as numbers and compared to three decimal places.
            Assert.Equal(-12.5, p.Power, 3);
            Assert.Equal(-10.0, p.Reference, 3);
            Assert.Equal(TestDirections.ZToA, p.Direction);
            // The OrlData element is what gives fibre 1 an ORL measurement.
            Assert.True(f1.HasORLMeasurements);
            Assert.Equal(FiberTypes.Singlemode, cable.Fibers.GetFiber(2).FiberType);
        }

        [Fact]
        public void Load_OldLayout_IsReadOnce()
        {
            // The older layout has no Route element: the Location "HQ/Lab" becomes the route key
            // "HQ_Lab", each Record's Loc becomes a fibre number, and the directions are spelled
            // as words.
            string xml =
                "<?xml version=\"1.0\"?>\n<Report><Customer><Name>ACME</Name><Location>HQ/Lab</Location><TimeStamp>2020-01-02 03:04:05</TimeStamp></Customer>" +
                "<Contractor><Operator>DS</Operator></Contractor><Instrument Model=\"OPM5\" SerialNumber=\"42\" />" +
                "<Records CableID=\"C1\">" +
                "<Record Loc=\"3\"><PowerData MeasurementType=\"loss\" WL=\"1310\" Value=\"2.5\" Units=\"dB\" Direction=\"A to Z\" /></Record>" +
                "<Record Loc=\"4\"><PowerData MeasurementType=\"power\" WL=\"1550\" Value=\"-7.25\" Units=\"dBm\" Direction=\"Z to A\" /></Record>" +
                "</Records></Report>";

            // Loaded straight from a stream, without a file name to choose a provider.
            JobClass job = new FbxJobFormatProvider().Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)), false);

            Assert.Equal("ACME", job.Customer.CompanyName);
            Assert.Equal("DS", job.Contractor.Operator1);
            // The counts of one model, one route and one cable show each part of the file is read
            // once and not duplicated.
            Assert.Equal(1, job.Models.Count);
            Assert.Equal(1, job.Routes.Count);
            Assert.Equal("HQ_Lab", job.Routes[0].Key);
            Cable cable = job.Routes[0].Cables[0];
            Assert.Equal(1, job.Routes[0].Cables.Count);
            Assert.Equal("C1", cable.CableID);
            Assert.Equal(2, cable.Fibers.Count);
            Fiber f3 = cable.Fibers.GetFiber(3);
            Assert.Equal(1, f3.Measurements.Count);
            PowerMeasurement loss = Power(f3, 1310);
            // A loss record carries no reference, so it is marked unknown.
            Assert.True(loss.UnknownReference);
            // The 2.5 dB loss is stored as a power of -2.5.
            Assert.Equal(-2.5, loss.Power, 3);
            Assert.Equal(TestDirections.AToZ, loss.Direction);
            Assert.Equal(TestDirections.ZToA, Power(cable.Fibers.GetFiber(4), 1550).Direction);
        }

        [Fact]
        public void SaveFile_ThenOpenFile_KeepsContentIncludingQuotes()
        {
            // Quotes, ampersand, angle brackets and percent in names and text check that saving
            // escapes them and reading restores them unchanged.
            JobClass job = new JobClass("Quote \"Job\"");
            job.Comment = "say \"hi\" & <bye> 100%";
            job.Customer.CompanyName = "A \"B\" C";
            Route route = new Route("HQ", "Lab");
            Cable cable = new Cable("C \"1\"");
            Fiber fiber = new Fiber(5);
            fiber.FiberType = FiberTypes.Singlemode;
            PowerMeasurement pm = new PowerMeasurement(1550, -4.25, -1.5);
            pm.Direction = TestDirections.ZToA;
            pm.TimeStamp = new DateTime(2021, 5, 6, 7, 8, 9);
            pm.RefTimeStamp = new DateTime(2021, 5, 6, 7, 0, 0);
            fiber.Measurements.Add(pm);
            cable.Fibers.Add(fiber);
            route.Cables.Add(cable);
            job.Routes.Add(route);
            string path = Path.Combine(mDir, "saved.fbx");

            General.SaveFile(job, path, false);
            JobClass back = General.OpenFile(path);

            Assert.True(back.JobFound);
            Assert.Equal(job.Name, back.Name);
            Assert.Equal(job.Comment, back.Comment);
            Assert.Equal(job.Customer.CompanyName, back.Customer.CompanyName);
            // The route key is rebuilt from the two end sites.
            Assert.Equal("HQ_Lab", back.Routes[0].Key);
            Fiber f = back.Routes[0].Cables[0].Fibers.GetFiber(5);
            Assert.Equal("C \"1\"", back.Routes[0].Cables[0].CableID);
            Assert.Equal(FiberTypes.Singlemode, f.FiberType);
            PowerMeasurement p = Power(f, 1550);
            Assert.Equal(-4.25, p.Power, 3);
            Assert.Equal(-1.5, p.Reference, 3);
            Assert.Equal(TestDirections.ZToA, p.Direction);
            // The full timestamp, seconds included, survives the round trip.
            Assert.Equal(pm.TimeStamp, p.TimeStamp);
        }

        [Fact]
        public void SetInstrumentFileData_MovingSelectedFibers_CopiesThemAndKeepsTheRest()
        {
            // The instrument file sits in the job, route and cable folder nesting that
            // SetInstrumentFileData reads.
            string cableDir = Path.Combine(mDir, "in", "North.job", "Hub_Pole7.rte", "C12.cbl");
            Directory.CreateDirectory(cableDir);
            string src = Path.Combine(cableDir, "Hub-Pole7-C12.atd");
            File.WriteAllText(src,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                "<Report Version=\"0.0.0.16\"><Job Name=\"North\"><Route End1=\"Hub\" End2=\"Pole7\"><Cable CableID=\"C12\">" +
                "<Fiber FiberNumber=\"1\" FiberType=\"Singlemode\"><PowerData WL=\"1310\" WLUnits=\"nm\" Value=\"-3.00\" Units=\"dBm\" Direction=\"AToZ\" TimeStamp=\"2020-01-02 03:06:00\" /></Fiber>" +
                "<Fiber FiberNumber=\"2\" FiberType=\"Singlemode\"><PowerData WL=\"1310\" WLUnits=\"nm\" Value=\"-4.00\" Units=\"dBm\" Direction=\"AToZ\" TimeStamp=\"2020-01-02 03:07:00\" /></Fiber>" +
                "<Fiber FiberNumber=\"3\" FiberType=\"Singlemode\"><PowerData WL=\"1310\" WLUnits=\"nm\" Value=\"-5.00\" Units=\"dBm\" Direction=\"AToZ\" TimeStamp=\"2020-01-02 03:08:00\" /></Fiber>" +
                "</Cable></Route></Job></Report>", Encoding.UTF8);
            string target = Path.Combine(mDir, "out", "South.job", "Hub_Pole7.rte", "C12.cbl", "Hub-Pole7-C12.atd");

            // Fibres 1 and 3 are moved to a target whose folders do not yet exist; the assertions
            // show the call creates them.
            FbxJobFormatProvider.SetInstrumentFileData(src, new LocationData(target), new List<int> { 1, 3 }, true);

            // The target holds only the two moved fibres, with their readings.
            FiberList moved = General.OpenFile(target).Routes["Hub_Pole7"].Cables["C12"].Fibers;
            Assert.Equal(2, moved.Count);
            Assert.Equal(-5.0, Power(moved.GetFiber(3), 1310).Power, 3);
            // The source file stays in place, and of the three fibres it keeps only fibre 2.
            Assert.True(File.Exists(src));
            FiberList left = General.OpenFile(src).Routes["Hub_Pole7"].Cables["C12"].Fibers;
            Assert.Equal(1, left.Count);
            Assert.True(left.ContainsFiberNumber(2));
        }

        [Fact]
        public void OpenFile_RuleInfoOfAJobRule_KeepsItsResult()
        {
            // The rule R1 is defined once at report level, and the cable's RuleInfo refers to it
            // by name.
            string path = Write("rules.fbx",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Report Version=\"0.0.0.16\">" +
                "<Rules><Rule Name=\"R1\" FiberType=\"Multimode\" Units=\"dB\" CatType=\"User\" StdType=\"Cabling\" Version=\"1.2.0\"><LossThreshold WL=\"850\" Max=\"2.5\" Min=\"0\" /></Rule></Rules>" +
                "<Job Name=\"Campus\"><Route End1=\"HQ\" End2=\"Lab\"><Cable CableID=\"C7\">" +
                "<Fiber FiberNumber=\"1\" FiberType=\"Multimode\"><PowerData WL=\"850\" WLUnits=\"nm\" Value=\"-12.50\" Units=\"dBm\" Direction=\"AToZ\" TimeStamp=\"2020-01-02 03:05:00\" /></Fiber>" +
                "<RuleInfo Name=\"R1\" TestPort=\"Multimode\" CatType=\"User\" RuleResult=\"Pass\" /></Cable></Route></Job></Report>");

            RuleInfo info = General.OpenFile(path).Routes[0].Cables[0].Rules[0];

            Assert.Equal(ThresholdStates.Pass, info.RuleResult);
            // The RuleInfo element has no StdType, so the standards type comes from the rule R1 it
            // names.
            Assert.Equal(ATStandardsTypes.Cabling, info.StandardsType);
        }

        [Fact]
        public void OpenFile_LengthWithoutRemoteInstrument_IsLoopback()
        {
            // The string leaves LengthData open so each fibre can add more InstrumentInfo elements
            // before closing it.
            string length = "<LengthData WL=\"1310\" Value=\"250\" Units=\"Meters\"><InstrumentInfo MainOrRemote=\"Main\" />";
            string path = Write("length.fbx",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Report Version=\"0.0.0.16\"><Job Name=\"Campus\"><Route End1=\"HQ\" End2=\"Lab\"><Cable CableID=\"C7\">" +
                "<Fiber FiberNumber=\"1\" FiberType=\"Singlemode\">" + length + "</LengthData></Fiber>" +
                "<Fiber FiberNumber=\"2\" FiberType=\"Singlemode\">" + length + "<InstrumentInfo MainOrRemote=\"Remote\" /></LengthData></Fiber>" +
                "</Cable></Route></Job></Report>");

            FiberList fibers = General.OpenFile(path).Routes[0].Cables[0].Fibers;

            // Fibre 1 has only a main instrument and counts as loopback; the remote instrument on
            // fibre 2 stops that.
            Assert.True(fibers.GetFiber(1).IsLoopBack);
            Assert.False(fibers.GetFiber(2).IsLoopBack);
        }

        [Fact]
        public void OpenFile_BadInput_Throws()
        {
            // The .xyz extension matches no provider.
            string unknown = Write("job.xyz", "<Report />");
            Assert.Throws<NoValidProviderFoundException>(() => General.OpenFile(unknown));

            // The XML stops inside a start tag, so the reader throws an XmlException.
            string truncated = Write("cut.fbx", "<?xml version=\"1.0\"?>\n<Report Version=\"0.0.0.16\"><Job Name=\"J\"><Route End1=\"A\"");
            Assert.ThrowsAny<System.Xml.XmlException>(() => General.OpenFile(truncated));
        }
    }
}
