using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Jalvinor.CF;
using Jalvinor.CF.AutoTest.Logic;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM;
using Jalvinor.TRM.RulesSelection;
using Xunit;
using Rule = Jalvinor.CF.TestData.Rule;

namespace Jalvinor.Tests.P007
{
	public class RulesSelectionTests : IDisposable
	{
		readonly string mDir = Path.Combine(Path.GetTempPath(), "P007_" + Guid.NewGuid().ToString("N"));
		public RulesSelectionTests() { Directory.CreateDirectory(mDir); }
		public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

		static PowerMeasurement Pwr(double loss, TestDirections dir)
		{
			return new PowerMeasurement(1310, -10.0 - loss, -10.0) { Direction = dir, TimeStamp = new DateTime(2020, 1, 2) };
		}

		[Fact]
		public void GradesEachReadingAgainstTheStandardFromTheRulesFolder()
		{
			// A singlemode cabling standard allowing 2 dB at 1310 nm, written to a Rules folder.
			var rule = new Rule("TEST-SM", "Test cabling", new SortedList<int, LossData> { { 1310, new LossData(2.0f, 0f) } }, 10f)
			{ FiberType = FiberTypes.Singlemode, StandardsType = ATStandardsTypes.Cabling, RuleType = ATRulesTypes.TIA, RuleLossType = RuleLossTypes.TotalLoss };
			string rules = Path.Combine(mDir, "Rules");
			Directory.CreateDirectory(rules);
			using (Stream s = File.Create(Path.Combine(rules, ATStandards.CreateFilename(rule))))
				new RuleFormatProvider().Save(rule, s, false);
			ATStandards.SupportedStandards.Clear();
			ATStandards.RuleCatKeys.Clear();
			ATStandards.LoadRules(rules);

			// Cable C7 graded against it: fibre 1 passes End1->End2 and fails back; fibre 2 passes.
			var job = new JobClass("Campus") { IsCertificationData = true };
			var route = new Route("HQ", "Lab");
			job.Routes.Add(route);
			var cable = new Cable("C7");
			route.Cables.Add(cable);
			cable.Rules.Add(new RuleInfo(rule));
			job.Rules.Add(rule);
			var losses = new[] { new[] { 1.0, 3.0 }, new[] { 1.5 } };
			for (int n = 1; n <= 2; n++)
			{
				var f = new Fiber(n) { FiberType = FiberTypes.Singlemode };
				f.Measurements.Add(Pwr(losses[n - 1][0], TestDirections.AToZ));
				if (n == 1) f.Measurements.Add(Pwr(losses[0][1], TestDirections.ZToA));
				f.Measurements.Add(new LengthMeasurement(1310, DistanceUnitTypes.Meters, 250));
				cable.Fibers.Add(f);
			}
			string atd = Path.Combine(mDir, "Campus.atd");
			using (Stream s = File.Create(atd))
				new FbxJobFormatProvider().Save(job, s, false);

			var report = new OPMReport(atd);
			using (var form = new Form())
			{
				var selection = new RulesSelection();
				form.Controls.Add(selection);
				form.Show();
				selection.LoadData(new CableItem(report.Job.Routes[0].Cables[0], report, new FileItem(ResultsItemType.AT, atd)));

				var grid = (UltraGrid)selection.Controls.Find("grdResults", true)[0];
				DataSet ds = ((DataTable)grid.DataSource).DataSet;
				string key = rule.Key;
				// Child rows follow the readings: fibre 1 End1->End2, fibre 1 back, fibre 2 End1->End2.
				DataRowCollection rows = ds.Tables["Wavelengths"].Rows;
				Assert.Equal(rows[0]["Direction"], rows[2]["Direction"]);
				Assert.NotEqual(rows[0]["Direction"], rows[1]["Direction"]);
				var grades = new List<string>();
				foreach (DataRow row in rows)
					grades.Add(row["Fiber"] + " " + Grade(row[key]));
				Assert.Equal(new[] { "1 Pass", "1 Fail", "2 Pass" }, grades);
				Assert.Equal("Fail", Grade(ds.Tables["Fibers"].Rows[0][key]));
				Assert.Equal("Pass", Grade(ds.Tables["Fibers"].Rows[1][key]));

				string saved = Path.Combine(mDir, "Graded.atd");
				selection.SaveDataAs(atd, saved);
				var again = new OPMReport(saved);
				Assert.True(again.Job.Rules.ContainsKey(rule.Key));
			}
		}

		static string Grade(object img)
		{
			foreach (ThresholdStates s in new[] { ThresholdStates.Pass, ThresholdStates.Fail, ThresholdStates.Marginal, ThresholdStates.NotApplicable })
				if (ReferenceEquals(img, RulesSelection.GetImage(s))) return s.ToString();
			return "?";
		}
	}
}
