/*
 * Opens an ATD report with FBXFileCreator into a COPMDataReport, checks the model, saves it again
 * and compares the XML with the source. A second test checks the linked measurements built from
 * each fibre's readings: loss derived from dBm readings and their references, over-range HIGH
 * readings, and readings without a reference. Each test gets its own temporary folder, created in
 * the constructor and deleted with its contents in Dispose.
 */
using System;
using System.IO;
using System.Xml;
using Jalvinor.CF.OPM.Logic;
using Xunit;

namespace Jalvinor.Tests.P032
{
    public class FBXFileCreatorTests : IDisposable
    {
        /// <summary>
        /// The GUID in the folder name keeps test instances and parallel runs apart.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "P032_" + Guid.NewGuid().ToString("N"));

        public FBXFileCreatorTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Fibre 1 has three readings: 1310 nm A to Z and Z to A, each with a reference, and 1550
        /// nm A to Z without one. Fibre 2 has one 850 nm loss reading in dB. The customer location
        /// holds both ends, split by a slash.
        /// </summary>
        private const string Report =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<Report TimeStamp=\"05/13/2009 15:16:00\">" +
            "<Customer><Name>Acme Fiber</Name><Location>Building 4/Room 12</Location><Comment>Riser</Comment></Customer>" +
            "<Contractor><Operator>Ann</Operator><OperatorTwo>Bob</OperatorTwo></Contractor>" +
            "<Instrument Manufacturer=\"Jalvinor\" Model=\"OPM5\" AppVersion=\"2.1\" CodeVersion=\"1.7\" SerialNumber=\"SN123\" />" +
            "<Records Count=\"2\" CableID=\"CAB-7\">" +
            "<Record FiberNumber=\"1\">" +
            "<PowerData MeasurementType=\"Power\" WL=\"1310\" WLUnits=\"nm\" Value=\"-12.30\" Units=\"dBm\" Reference=\"-3.00\" Direction=\"A to Z\" TestLocation=\"Closet\" TimeStamp=\"05/13/2009 15:17:00\" />" +
            "<PowerData MeasurementType=\"Power\" WL=\"1310\" WLUnits=\"nm\" Value=\"-11.75\" Units=\"dBm\" Reference=\"-3.25\" Direction=\"Z to A\" TimeStamp=\"05/13/2009 15:18:00\" />" +
            "<PowerData MeasurementType=\"Power\" WL=\"1550\" WLUnits=\"nm\" Value=\"-10.00\" Units=\"dBm\" Direction=\"A to Z\" TimeStamp=\"05/13/2009 15:19:00\" />" +
            "</Record>" +
            "<Record FiberNumber=\"2\">" +
            "<PowerData MeasurementType=\"Loss\" WL=\"850\" WLUnits=\"nm\" Value=\"1.50\" Units=\"dB\" Direction=\"A to Z\" TimeStamp=\"05/13/2009 15:20:00\" />" +
            "</Record>" +
            "</Records></Report>";

        /// <summary>
        /// Reloading through XmlDocument and taking the root's OuterXml leaves out the declaration
        /// and insignificant whitespace, so the comparison sees elements, attributes and text only.
        /// </summary>
        private static string Canonical(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.DocumentElement.OuterXml;
        }

        [Fact]
        public void AtdReportOpensIntoTheModelAndSavesBackUnchanged()
        {
            string source = Path.Combine(mDir, "CAB-7.atd");
            File.WriteAllText(source, Report);

            COPMDataReport report = new COPMDataReport();
            new FBXFileCreator().Open(report, source);

            Assert.Equal("Acme Fiber", report.Customer.Name);
            // "Building 4/Room 12" is split at the slash, and the part after it becomes
            // EndTwoLocation.
            Assert.Equal("Room 12", report.Customer.EndTwoLocation);
            Assert.Equal("Bob", report.Contractor.Operator2);
            Assert.Equal("SN123", report.Instrument.SerialNumber);
            Assert.Equal("CAB-7", report.Records.CableID);
            Assert.Equal(2, report.Records.Count);
            CRecord fiber1 = report.Records.GetRecord(1);
            Assert.Equal(3, fiber1.PowerDataList.Count);
            CPowerReading first = fiber1.PowerDataList[0];
            Assert.Equal(1310, first.Wavelength);
            Assert.Equal("-12.30", first.Value);
            Assert.Equal(-3.0, first.Reference);
            Assert.Equal("Closet", first.TestLocation);
            Assert.Equal(new DateTime(2009, 5, 13, 15, 17, 0, DateTimeKind.Utc), first.TimeStamp.ToUniversalTime());
            // The 1550 nm reading has no Reference attribute, so its reference opens as
            // OPMBase.InvalidReading.
            Assert.Equal(OPMBase.InvalidReading, fiber1.PowerDataList[2].Reference);

            string saved = Path.Combine(mDir, "saved.atd");
            new FBXFileCreator().Save(report, saved);
            // Equal XML means no attribute, element or value was added, lost or reformatted on the
            // way through the model, for example "-12.30" staying as text.
            Assert.Equal(Canonical(source), Canonical(saved));

            // an end name holding a slash keeps it; a location without a slash opens as end one
            File.WriteAllText(source, Report.Replace("Room 12", "Room 12/Rack 3"));
            report = new COPMDataReport();
            new FBXFileCreator().Open(report, source);
            new FBXFileCreator().Save(report, saved);
            Assert.Equal(Canonical(source), Canonical(saved));
            File.WriteAllText(source, Report.Replace("Building 4/Room 12", "Closet"));
            report = new COPMDataReport();
            new FBXFileCreator().Open(report, source);
            Assert.Equal("Closet", report.Customer.EndOneLocation);
        }

        [Fact]
        public void LinkedMeasurementsGiveTheLossFiguresTheReportsPrint()
        {
            string source = Path.Combine(mDir, "CAB-7.atd");
            // The 1310 nm Z-to-A reading is replaced with HIGH before the file is opened.
            File.WriteAllText(source, Report.Replace("Value=\"-11.75\"", "Value=\"HIGH\""));
            COPMDataReport report = new COPMDataReport();
            new FBXFileCreator().Open(report, source);

            var linked = report.Records.GetRecord(1).LinkedMeasurements;
            // Fibre 1 gives one linked entry per wavelength, pairing its A-to-Z reading with its
            // Z-to-A reading where there is one.
            Assert.Equal(2, linked.Count);
            Assert.Equal(1310, linked[0].Wavelength);
            Assert.Equal("1", linked[0].FiberNumber);

            // dBm readings become dB loss: reference - reading
            DisplayMeasurement az = linked[0].AToZValue;
            // The reference -3.00 minus the reading -12.30 gives 9.30 dB.
            Assert.Equal("9.30", az.Value);
            Assert.Equal("dB", az.Units);
            Assert.False(az.NoReference);
            // an over-range reading is shown as HIGH
            DisplayMeasurement za = linked[0].ZToAValue;
            Assert.True(za.IsHigh);
            Assert.Equal("HIGH", za.Value);
            // no reference: the reading is kept and flagged
            DisplayMeasurement noRef = linked[1].AToZValue;
            Assert.True(noRef.NoReference);
            Assert.Equal("-10.00", noRef.Value);
            // The 1550 nm entry has no Z-to-A reading, so that side holds an empty string rather
            // than null.
            Assert.Equal(string.Empty, linked[1].ZToAValue.Value);
            // a loss reading in dB is printed as it is
            Assert.Equal("1.50", report.Records.GetRecord(2).LinkedMeasurements[0].AToZValue.Value);
        }
    }
}
