using System;
using System.Collections.Generic;
using System.IO;
using Jalvinor.CF;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.TRMPreview;
using Xunit;

namespace Jalvinor.Tests.P011
{
	public class OPMReportTests : IDisposable
	{
		readonly string mDir = Path.Combine(Path.GetTempPath(), "P011_" + Guid.NewGuid().ToString("N"));
		public OPMReportTests() { Directory.CreateDirectory(mDir); }
		public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

		static PowerMeasurement Pwr(int wl, double power, TestDirections dir)
		{
			return new PowerMeasurement(wl, power, -10.0) { Direction = dir, TimeStamp = new DateTime(2020, 1, 2, 3, 4, 5) };
		}

		// One cable C7 from HQ to Lab; fibre 1 has 1310 nm both ways, fibre 2 only A->Z.
		internal static string WriteJob(string path)
		{
			var job = new JobClass("Campus");
			job.Comment = "north";
			job.IsCertificationData = true;                         // an ATD job: lengths are kept
			var route = new Route("HQ", "Lab");
			job.Routes.Add(route);
			var cable = new Cable("C7");
			route.Cables.Add(cable);
			for (int n = 1; n <= 2; n++)
			{
				var f = new Fiber(n) { FiberType = FiberTypes.Singlemode };
				f.Measurements.Add(Pwr(1310, -12.5, TestDirections.AToZ));
				if (n == 1) f.Measurements.Add(Pwr(1310, -14.0, TestDirections.ZToA));
				f.Measurements.Add(new LengthMeasurement(1310, DistanceUnitTypes.Meters, 250));
				cable.Fibers.Add(f);
			}
			using (Stream s = File.Create(path))
				new FbxJobFormatProvider().Save(job, s, false);
			return path;
		}

		[Fact]
		public void LoadsAtdIntoItemsAndGridAndSavesChanges()
		{
			string file = WriteJob(Path.Combine(mDir, "Campus.atd"));
			var report = new OPMReport(file);

			Assert.NotNull(report.Job);
			Assert.Equal(5, report.Items.Count);                      // 3 power and 2 length readings
			Assert.Equal(2, report.RowCount);                         // one grid row per fibre
			Assert.Equal(new[] { "1310nm A->Z", "1310nm Z->A" }, report.Keys);
			OPMItem first = report.Items[0];
			Assert.Equal("C7", first.CableID);
			Assert.Equal("Campus/HQ_Lab/C7", first.Key);
			Assert.Equal(-12.5, first.Value, 3);
			Assert.True(report.ContainsSingleMode);
			OPMItem length = report.Items[2];                          // fibre 1's length, in the user's units
			Assert.Equal(MeasurementType.LengthMeasurement, length.MeasurementType);
			Assert.Equal(250f, length.FiberItem.Length.GetInUnits(DistanceUnitTypes.Meters), 0);
			Assert.Equal(length.Value.ToString(), report.DataTable.Rows[0]["Length"].ToString());

			report.Comment = "south";
			string saved = Path.Combine(mDir, "Saved.atd");
			report.SaveReport(saved);
			var again = new OPMReport(saved);
			Assert.Equal("south", again.Comment);
			Assert.Equal(report.Items.Count, again.Items.Count);
			Assert.Equal(-14.0, again.Items[1].Value, 3);
			Assert.False(again.Items[1].IsAZ);
		}

		// The report of a picked job and trace, as the wizard's last page lays it out: the trace's
		// end-to-end loss and each event's loss, the job's lengths in the chosen unit and no
		// placeholder for the reference a length lacks.
		[Fact]
		public void ReportHoldsTheTraceLossAndItsEvents()
		{
			string job = WriteJob(Path.Combine(mDir, "Campus.atd"));
			string sor = Path.Combine(mDir, "HQ-Lab-C7_001_S13.sor");
			CTrace trace = new CTrace { Wavelength = 1310, CableID = "C7", FiberNumber = 1 };
			trace.SetDataPointArray(new ushort[] { 1000, 1200, 1400, 9000 });
			int[] times = { 0, 2000, 4000 };
			double[] levels = { 5.0, 5.5, 6.25 };
			EventTypes[] types = { EventTypes.Start, EventTypes.Single, EventTypes.End };
			for (int i = 0; i < 3; i++)
			{
				CEvent ev = new CEvent(trace) { Type = types[i], Level = levels[i], Loss = i == 1 ? 0.75 : 0, Reflectance = -45 };
				ev.Location.Time = times[i];
				trace.Events.Add(ev);                           // link loss: 6.25 - 5.0 dB
			}
			using (Stream s = File.Create(sor))
				new SORFormatProvider().Save(trace, s, false);

			Document doc = new Document();
			doc.LoadJobs(new List<FileItem> { new FileItem(ResultsItemType.OPM, job), new FileItem(ResultsItemType.TraceAZ, sor) });
			string templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
			doc.LoadTemplates(new[] { Path.Combine(templates, "Summary", "Standard.xml"), Path.Combine(templates, "Detail", "Standard.xml") }, Document.CulturePath.None);
			doc.PrintBounds = new System.Drawing.RectangleF(0f, 0f, 610f, 790f);     // points, as the wizard saves it
			string pdf = Path.Combine(mDir, "report.pdf");
			doc.SavePDF(pdf);
			string text = string.Join("\n", P002.PdfPrinterOutput.Pages(pdf));

			Assert.Matches(@"HQ-Lab-C7_001_S13\.sor\s+C7\s+1\s+1310\s+1\.25", text);   // summary row
			Assert.Matches(@"Loss \(dB\):\s+1\.25", text);                              // trace page
			Assert.Matches(@"2\s+Single\s+\d+\.\d\d\s+-45\.00\s+0\.75", text);          // its event
			Assert.Matches(@"\d\.\d\d " + Distance.UnitsAbbrev(TRMRegistry.DistanceUnits) + @"\s", text);  // a length, in the chosen unit
			Assert.DoesNotContain("-9999", text);
		}
	}
}
