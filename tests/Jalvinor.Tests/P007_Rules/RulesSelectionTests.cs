/*
 * Drives the RulesSelection control end to end, using files in a per-test temp folder. Open builds
 * a one-cable job, saves it as FBX, reopens it through OPMReport and loads the cable into a
 * control shown on a real form. Grades are read back from the grid's DataSet and mapped from cell
 * images to threshold states by Grade. SaveDataAs followed by reopening the copy shows what
 * reached the job's rule list. LoadShippedRules must run first in the rule tests because it resets
 * the static ATStandards tables, and the last two tests reach EditFiberDialog's private handler
 * and field by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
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
		/// <summary>
		/// Each test instance gets its own GUID-named folder under the temp path, so tests never
		/// share job files; Dispose removes it recursively and swallows any failure, such as a file
		/// still held open.
		/// </summary>
		readonly string mDir = Path.Combine(Path.GetTempPath(), "P007_" + Guid.NewGuid().ToString("N"));
		public RulesSelectionTests() { Directory.CreateDirectory(mDir); }
		public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

		static PowerMeasurement Pwr(double loss, TestDirections dir)
		{
			// Received power is the reference minus the loss, so with the -10 dB reference a loss
			// of 1.0 gives -11.0 dB; the fixed time stamp keeps every reading identical from run
			// to run.
			return new PowerMeasurement(1310, -10.0 - loss, -10.0) { Direction = dir, TimeStamp = new DateTime(2020, 1, 2) };
		}

		/// <summary>The standards the build ships in Rules beside the programs (and beside the tests).</summary>
		static void LoadShippedRules()
		{
			// ATStandards keeps static lists, so both are cleared before loading; otherwise rules
			// from an earlier test would stay alongside the fresh ones.
			ATStandards.SupportedStandards.Clear();
			ATStandards.RuleCatKeys.Clear();
			ATStandards.LoadRules(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rules"));
		}

		/// <summary>A singlemode fibre of 250 m with the readings given.</summary>
		static Fiber Fibre(int n, params MeasurementBase[] readings)
		{
			var f = new Fiber(n) { FiberType = FiberTypes.Singlemode };
			foreach (MeasurementBase m in readings)
				f.Measurements.Add(m);
			// The length reading goes in after the power readings, so the power readings keep the
			// order they were passed in at the front of Measurements.
			f.Measurements.Add(new LengthMeasurement(1310, DistanceUnitTypes.Meters, 250));
			return f;
		}

		/// <summary>Writes job Campus with cable C7 (HQ-Lab) of these fibres, graded by the rule if one is
		/// given, and opens the cable in a RulesSelection on the form.</summary>
		RulesSelection Open(Form form, string atd, Rule rule, params Fiber[] fibres)
		{
			var job = new JobClass("Campus") { IsCertificationData = true };
			var route = new Route("HQ", "Lab");
			job.Routes.Add(route);
			var cable = new Cable("C7");
			route.Cables.Add(cable);
			// With no rule the cable is left ungraded, which the picking test relies on; a given
			// rule is added both to the cable and to the job's rule list.
			if (rule != null)
			{
				cable.Rules.Add(new RuleInfo(rule));
				job.Rules.Add(rule);
			}
			foreach (Fiber f in fibres)
				cable.Fibers.Add(f);
			// The job is written to disk and read back through OPMReport, so the control gets a
			// report loaded from a file, just as when it opens a saved job.
			using (Stream s = File.Create(atd))
				new FbxJobFormatProvider().Save(job, s, false);

			var report = new OPMReport(atd);
			var selection = new RulesSelection();
			form.Controls.Add(selection);
			form.Show();
			selection.LoadData(new CableItem(report.Job.Routes[0].Cables[0], report, new FileItem(ResultsItemType.AT, atd)));
			return selection;
		}

		[Fact]
		public void GradesEachReadingAgainstTheStandardFromTheRulesFolder()
		{
			// The shipped 10GBASE-LR standard allows 6.2 dB at 1310 nm over 10 km of singlemode.
			LoadShippedRules();
			// The key of this rule names the grade columns looked up below.
			Rule rule = ATStandards.GetRule(FiberTypes.Singlemode, "10GBASE-LR");

			// Cable C7 graded against it: fibre 1 passes End1->End2 and fails back; fibre 2 passes.
			string atd = Path.Combine(mDir, "Campus.atd");
			using (var form = new Form())
			{
				RulesSelection selection = Open(form, atd, rule,
					Fibre(1, Pwr(1.0, TestDirections.AToZ), Pwr(7.0, TestDirections.ZToA)), Fibre(2, Pwr(1.5, TestDirections.AToZ)));

				// Controls.Find with searchAll true searches nested children; the [0] index throws
				// if no control has that name.
				var grid = (UltraGrid)selection.Controls.Find("grdResults", true)[0];
				DataSet ds = ((DataTable)grid.DataSource).DataSet;
				// Both the Wavelengths and Fibers tables carry a column named by the rule key, and
				// each of its cells holds a status image.
				string key = rule.Key;
				// Child rows follow the readings: fibre 1 End1->End2, fibre 1 back, fibre 2 End1->End2.
				DataRowCollection rows = ds.Tables["Wavelengths"].Rows;
				// Rows 0 and 2 share the End1->End2 direction and row 1 differs, so the rows
				// follow the order of the readings rather than being grouped by direction.
				Assert.Equal(rows[0]["Direction"], rows[2]["Direction"]);
				Assert.NotEqual(rows[0]["Direction"], rows[1]["Direction"]);
				var grades = new List<string>();
				foreach (DataRow row in rows)
					grades.Add(row["Fiber"] + " " + Grade(row[key]));
				Assert.Equal(new[] { "1 Pass", "1 Fail", "2 Pass" }, grades);
				// Fibre 1's own row shows Fail through its 7.0 dB back reading, over the 6.2 dB
				// limit, while fibre 2's single 1.5 dB reading leaves it at Pass.
				Assert.Equal("Fail", Grade(ds.Tables["Fibers"].Rows[0][key]));
				Assert.Equal("Pass", Grade(ds.Tables["Fibers"].Rows[1][key]));

				string saved = Path.Combine(mDir, "Graded.atd");
				// SaveDataAs takes the source and target paths; reopening the copy shows the rule
				// was written into the saved job.
				selection.SaveDataAs(atd, saved);
				var again = new OPMReport(saved);
				Assert.True(again.Job.Rules.ContainsKey(rule.Key));
			}
		}

		[Fact]
		public void PickingAShippedCablingStandardSavesItInTheJob()
		{
			LoadShippedRules();
			string atd = Path.Combine(mDir, "Campus.atd");
			using (var form = new Form())
			{
				RulesSelection selection = Open(form, atd, null, Fibre(1, Pwr(0.2, TestDirections.AToZ)));

				// The singlemode cabling list offers the shipped standards; the user ticks TIA-568-C.
				var list = (RulesListControl)selection.Controls.Find("CablingStandards", true)[0];
				// Items carry their rule objects, so the names are taken from those objects rather
				// than from the grid text.
				List<string> names = list.Items.ConvertAll(i => i.Rule.Name);
				// OrderBy makes the check independent of the order in which the list shows the
				// standards.
				Assert.Equal(new[] { "ISO-11801", "TIA-568-C" }, names.OrderBy(n => n));
				var grid = (DataGridView)list.Controls.Find("grid", true)[0];
				// OnCellMouseClick is protected, so reflection calls it with a left click at
				// column 0 of the TIA-568-C row, going through the grid's own click handling.
				typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] {
					new DataGridViewCellMouseEventArgs(0, names.IndexOf("TIA-568-C"), 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });

				string saved = Path.Combine(mDir, "Picked.atd");
				selection.SaveDataAs(atd, saved);
				// The saved job holds exactly one rule key, made of the fibre type followed by the
				// standard name.
				Assert.Equal(new[] { "SinglemodeTIA-568-C" }, new OPMReport(saved).Job.Rules.Keys.Cast<string>());
			}
		}

		[Fact]
		public void OkWithACountTooLargeShowsTheError()
		{
			using (var dlg = new EditFiberDialog())
			{
				((TextBox)dlg.Controls.Find("txtConnectors", true)[0]).Text = "99999999999";
				string caption = null;
				// btnOK_Click shows a modal message box that blocks the reflected call, so a
				// WinForms timer, whose ticks still run inside the box's message loop, finds an
				// open form whose type name contains MessageBox, records its caption and closes
				// it.
				var close = new Timer { Interval = 50 };
				close.Tick += delegate
				{
					foreach (Form f in Application.OpenForms)
						if (f.GetType().Name.Contains("MessageBox")) { close.Stop(); caption = f.Text; f.Close(); return; }
				};
				close.Start();
				typeof(EditFiberDialog).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
				// Stopping again covers the case where no box appeared and the timer is still
				// running.
				close.Stop();
				// The connector count is larger than Int32.MaxValue, and the test expects it to be
				// reported under this caption instead of escaping as an exception.
				Assert.Equal("Fiber Can't Be Edited", caption);
			}
		}

		[Fact]
		public void ALengthTypedWithADecimalCommaKeepsItsValue()
		{
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			// German culture uses the comma as decimal separator; the finally block puts the
			// earlier culture back so later tests on this thread are unaffected.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				using (var dlg = new EditFiberDialog())
				{
					((TextBox)dlg.Controls.Find("txtLength", true)[0]).Text = "1,5";
					// Setting Text alone must update the private mfLength field, read here by
					// reflection; "1,5" in de-DE is one and a half.
					Assert.Equal(1.5f, (float)typeof(EditFiberDialog).GetField("mfLength", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg));
				}
			}
			finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		}

		/// <summary>
		/// Maps a grade cell back to its state name by comparing it with the image that
		/// RulesSelection.GetImage returns for each state.
		/// </summary>
		static string Grade(object img)
		{
			foreach (ThresholdStates s in new[] { ThresholdStates.Pass, ThresholdStates.Fail, ThresholdStates.Marginal, ThresholdStates.NotApplicable })
				if (ReferenceEquals(img, RulesSelection.GetImage(s))) return s.ToString();
			return "?";
		}
	}
}
