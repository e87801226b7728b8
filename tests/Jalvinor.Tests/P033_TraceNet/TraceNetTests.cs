/*
 * Exercises the trace viewer's commands by invoking MainForm's private handlers through
 * reflection, on a folder of four freshly written .sor files. A handler that opens a message box
 * or dialog blocks the test thread, so Answer starts a WinForms timer that finds the topmost
 * visible modal form and fills or closes it while the handler waits. Open builds the form with
 * such a timer answering its startup error boxes, then loads one file. Each test then reads
 * results back from private fields such as mTraces and tblEvents.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Jalvinor.CF;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.Tests.P027;
using Jalvinor.Windows.Otdr;
using Trace_Net.Forms;
using Xunit;

namespace Jalvinor.Tests.P033
{
	/// <summary>The viewer's commands, run through MainForm's own handlers on .sor files the test writes.</summary>
	public class TraceNetTests
	{
		/// <summary>
		/// Static is included as well, so Call and the field lookups reach static members too.
		/// </summary>
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

		/// <summary>
		/// Writes Cable_F001_s13, Cable_F001_s15, Cable_F002_s13 and Cable_F002_s15, with s13 for
		/// 1310 and s15 for 1550; each trace has the events TraceMaker gives it.
		/// </summary>
		static string WriteFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "P033_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			foreach (int fiber in new[] { 1, 2 })
				foreach (short wl in new short[] { 1310, 1550 })
				{
					CTrace t = TraceMaker.WithEvents();
					t.Wavelength = wl;
					t.FiberNumber = (uint)fiber;
					using (FileStream fs = File.Create(Path.Combine(dir, string.Format("Cable_F{0:000}_{1}.sor", fiber, wl == 1310 ? "s13" : "s15"))))
						new SORFormatProvider().Save(t, fs, true);
				}
			return dir;
		}

		static object Call(object target, string name, params object[] args)
		{
			// Argument types pick the overload; a null argument is matched as object, which is how
			// a handler taking (object sender, EventArgs e) is found when the sender is null.
			Type[] types = Array.ConvertAll(args, a => a == null ? typeof(object) : a.GetType());
			// MainForm is searched first, then the target's own type, so the same helper also
			// serves the dialogs.
			MethodInfo m = typeof(MainForm).GetMethod(name, Any, null, types, null) ?? target.GetType().GetMethod(name, Any, null, types, null);
			return m.Invoke(target, args);
		}

		static void Click(MainForm form, string handler)
		{
			// Passes a null sender and EventArgs.Empty, the argument pair a click handler takes.
			Call(form, handler, null, EventArgs.Empty);
		}

		static CTraces Traces(MainForm form)
		{
			return (CTraces)typeof(MainForm).GetField("mTraces", Any).GetValue(form);
		}

		/// <summary>Answers the next modal window (message box or dialog) while a command waits on it;
		/// with bAll, every one until the returned timer is disposed.</summary>
		static Timer Answer(Action<Form> answer, bool bAll = false)
		{
			// The timer ticks through the UI message loop, which keeps running inside the modal
			// window the command opened, so the answer runs while the handler call is still
			// blocked.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				for (int i = Application.OpenForms.Count - 1; i >= 0; i--)   // the topmost waits
				{
					Form f = Application.OpenForms[i];
					// Only a shown modal form counts; the main form and hidden forms are skipped.
					if (f.Modal && f.Visible)
					{
						// In single-answer mode the timer stops before answering, so any window
						// the answer itself opens is left alone; with bAll it keeps ticking until
						// disposed.
						if (!bAll)
							timer.Stop();
						answer(f);
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}

		static MainForm Open(string file)
		{
			// The Help menu's link files sit beside the program, not beside the test host: their two
			// error boxes are closed.
			MainForm form;
			// Disposing the timer right after construction stops it, so later dialogs are not
			// closed by this lambda.
			using (Answer(f => f.DialogResult = DialogResult.OK, true))
				form = new MainForm();
			Call(form, "DoOpenTrace", file, TraceModes.Primary);
			return form;
		}

		[Fact]
		public void OpenTraceThenNextAndPreviousFileInFolder()
		{
			string dir = WriteFolder();
			using (MainForm form = Open(Path.Combine(dir, "Cable_F001_s13.sor")))
			{
				CTraces traces = Traces(form);
				Assert.EndsWith("Cable_F001_s13.sor", traces.ActiveTrace.Filename);
				// Four events come from TraceMaker.WithEvents; the delete and auto-event test
				// counts from the same number.
				Assert.Equal(4, traces.ActiveTrace.Events.Count);

				Click(form, "nextFileToolStripButton_Click");
				Assert.Contains("_F002_", traces.ActiveTrace.Filename);
				// Next replaces the fiber-1 traces rather than adding fiber 2 beside them.
				foreach (CTrace t in traces)
					Assert.DoesNotContain("_F001_", t.Filename);

				Click(form, "prevFileToolStripButton_Click");
				Assert.Contains("_F001_", traces.ActiveTrace.Filename);
				// From the second file, with the first one open too, Previous wraps to the folder's last file.
				traces.ActiveTraceIndex = traces.Cast<CTrace>().ToList().FindIndex(t => t.Filename.EndsWith("_F001_s15.sor"));
				// With F001_s15 active, Previous starts from the folder's second file rather than
				// its first, which is what makes it wrap.
				Click(form, "prevFileToolStripButton_Click");
				Assert.EndsWith("_F002_s15.sor", traces.ActiveTrace.Filename);
			}
		}

		[Fact]
		public void SaveAndSaveAsKeepTheEditedTrace()
		{
			string dir = WriteFolder();
			string file = Path.Combine(dir, "Cable_F001_s13.sor");
			using (MainForm form = Open(file))
			{
				CTrace trace = Traces(form).ActiveTrace;
				trace.Comment = "re-spliced";
				// Save writes back to the opened file, and DoSave writes the same in-memory trace
				// to a second path; both are reopened to check the comment and event count.
				Click(form, "saveToolStripMenuItem_Click");
				string copy = Path.Combine(dir, "copy.sor");
				Call(form, "DoSave", trace, copy);

				foreach (string saved in new[] { file, copy })
				{
					Call(form, "DoOpenTrace", saved, TraceModes.Primary);
					Assert.Equal("re-spliced", Traces(form).ActiveTrace.Comment);
					Assert.Equal(4, Traces(form).ActiveTrace.Events.Count);
				}
			}
		}

		[Fact]
		public void DeleteRestoreDeleteAllAndAutoEvents()
		{
			string dir = WriteFolder();
			using (MainForm form = Open(Path.Combine(dir, "Cable_F001_s13.sor")))
			{
				CTrace trace = Traces(form).ActiveTrace;
				CEvent first = trace.Events[0];

				// Without bAll only one confirmation is answered, matching the one selected event.
				using (Answer(f => f.DialogResult = DialogResult.Yes))
					Click(form, "deleteEventToolStripMenuItem_Click");
				Assert.Equal(3, trace.Events.Count);

				Click(form, "restoreEventToolStripMenuItem_Click");
				Assert.Equal(4, trace.Events.Count);
				Assert.Same(first, trace.Events[0]);

				// Two rows chosen together: each Yes deletes the event its row shows
				CEvent last = trace.Events[3];
				// The delete handler acts on the grid's selection, so rows 1 and 2 are selected
				// directly on the grid.
				UltraGrid grid = (UltraGrid)typeof(MainForm).GetField("tblEvents", Any).GetValue(form);
				grid.Selected.Rows.Clear();
				grid.Selected.Rows.Add(grid.Rows[1]);
				grid.Selected.Rows.Add(grid.Rows[2]);
				// bAll answers one confirmation per selected row; after rows 1 and 2 go, the first
				// and last events remain in order.
				using (Answer(f => f.DialogResult = DialogResult.Yes, true))
					Click(form, "deleteEventToolStripMenuItem_Click");
				Assert.Equal(new[] { first, last }, new[] { trace.Events[0], trace.Events[1] });
				Assert.Equal(2, trace.Events.Count);

				using (Answer(f => f.DialogResult = DialogResult.Yes))
					Click(form, "deleteAllEventsToolStripMenuItem_Click");
				Assert.Empty(trace.Events);

				// The auto-events dialog gets a reflectance of -65.5 and is accepted through its
				// AcceptButton.
				using (Answer(f =>
				{
					f.Controls.Find("txtEventReflectance", true)[0].Text = "-65.5";
					((Button)f.AcceptButton).PerformClick();
				}))
					Click(form, "autoEventsToolStripMenuItem_Click");
				Assert.Equal(4, trace.Events.Count);
				Assert.Equal(-65.5f, trace.ReflThreshold);   // the tenths of the reflectance box are kept
			}
		}

		[Fact]
		public void ZoomInThenUnZoom()
		{
			string dir = WriteFolder();
			using (MainForm form = Open(Path.Combine(dir, "Cable_F001_s13.sor")))
			{
				CDrawnTrace trace = (CDrawnTrace)Traces(form).ActiveTrace;
				// Factors are saved before zooming, so UnZoom can be checked against the exact
				// starting values.
				float h = trace.HZoomFactor, v = trace.VZoomFactor;
				Click(form, "zoomInHorizontallyToolStripMenuItem_Click");
				Click(form, "zoomInVerticallyToolStripMenuItem_Click");
				Assert.True(trace.HZoomFactor > h && trace.VZoomFactor > v);
				Click(form, "unZoomToolStripMenuItem_Click");
				Assert.Equal(h, trace.HZoomFactor);
				Assert.Equal(v, trace.VZoomFactor);
			}
		}

		[Fact]
		public void ExportWritesTheGraphAsJpegAndBitmapAtTheChosenSize()
		{
			string dir = WriteFolder();
			using (MainForm form = Open(Path.Combine(dir, "Cable_F001_s13.sor")))
				foreach (string item in new[] { "exportToJpegToolStripMenuItem", "exportToBitmapToolStripMenuItem" })
				{
					// The .img extension names no format; the assertion reads the image's
					// RawFormat to tell JPEG from bitmap.
					string file = Path.Combine(dir, item + ".img");
					using (Answer(f =>
					{
						// Two kinds of modal form appear in turn: the ExportFileDialog, then the
						// save-file window it opens.
						if (!(f is ExportFileDialog))
						{
							// Mono's save dialog window: its owner's file name box, then Save
							object save = f.GetType().GetField("owner", Any).GetValue(f);
							((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(save)).Text = file;
							((Button)f.AcceptButton).PerformClick();
						}
						else if (f.Tag == null)
						{
							// Tag marks the dialog as already filled, so later ticks while it is
							// still open do not press Export again.
							f.Tag = file;
							f.Controls["domainUpDown1"].Text = "600";
							f.Controls["domainUpDown2"].Text = "300";
							f.BeginInvoke((MethodInvoker)((Button)f.Controls["btnExport"]).PerformClick);   // after this tick: its save dialog needs the timer
						}
					}, true))
						Call(form, "exportToImageToolStripMenuItem_Click", typeof(MainForm).GetField(item, Any).GetValue(form), EventArgs.Empty);
					using (Image image = Image.FromFile(file))
					{
						Assert.Equal(new Size(600, 300), image.Size);
						Assert.Equal(item.Contains("Jpeg") ? ImageFormat.Jpeg : ImageFormat.Bmp, image.RawFormat);
					}
				}
		}

		[Fact]
		public void RecalculateThresholdsRatesLinkAndEvents()
		{
			string dir = WriteFolder();
			using (MainForm form = Open(Path.Combine(dir, "Cable_F001_s13.sor")))
			{
				CTrace trace = Traces(form).ActiveTrace;
				// Every check box whose text starts with Pass is ticked and all others are cleared
				// before the three pass limits are typed in.
				using (Answer(f =>
				{
					foreach (Control c in f.Controls)
					{
						if (c is CheckBox) ((CheckBox)c).Checked = c.Text.StartsWith("Pass");
						if (c.Name == "txtThreshold0") c.Text = "0.6";     // pass event loss, reflective
						if (c.Name == "txtThreshold1") c.Text = "0.6";     // pass event loss, non-reflective
						if (c.Name == "txtThreshold6") c.Text = "0.1";     // pass link loss
					}
					((Button)f.AcceptButton).PerformClick();
				}))
					Click(form, "recalculateToolStripMenuItem_Click");

				Assert.True(trace.UsePassEventThreshold && trace.UsePassLinkThreshold);
				// Event losses are compared against the 0.6 dB pass limit, so 0.7 is over it and
				// 0.5 under it.
				Assert.Equal(ThresholdStates.Fail, trace.LinkLossThresholdState);
				Assert.Equal(ThresholdStates.Fail, trace.Events[1].LossThresholdState);   // 0.7 dB connector
				Assert.Equal(ThresholdStates.Pass, trace.Events[2].LossThresholdState);   // 0.5 dB splice
			}
		}

		[Fact]
		public void UserGuideShipsAndTransferCancelIsCaptioned()
		{
			// Help lists the guide only when its file ships beside the program (the test's folder gets the same copy)
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			// Assert.Single both checks that the XML lists exactly one guide and returns that
			// guide.
			Jalvinor.Windows.Weblink guide = Assert.Single(Jalvinor.Windows.Weblink.LoadFromXML(Path.Combine(bin, "Trace_UserGuides.xml"), bin, false));
			Assert.Equal("Trace Viewer User Guide", guide.ToString());
			Assert.True(File.Exists((string)guide.GetType().GetField("msURL", Any).GetValue(guide)));

			using (OFL200TransferDialog dialog = new OFL200TransferDialog())
			{
				ToolStrip bar = (ToolStrip)typeof(OFL200TransferDialog).GetField("ultraStatusBar1", Any).GetValue(dialog);
				// The status bar must hold exactly one button, and that button is Cancel.
				ToolStripItem cancel = Assert.Single(bar.Items.OfType<ToolStripButton>());
				Assert.Equal("Cancel", cancel.Text);
				cancel.PerformClick();
				// Clicking Cancel sets the dialog's mbCanceled flag.
				Assert.True((bool)typeof(OFL200TransferDialog).GetField("mbCanceled", Any).GetValue(dialog));
			}
		}

		[Fact]
		public void CoverSetupOkKeepsTheSavedAwardDate()
		{
			// The settings singleton is reached by reflection through the Trace_Net assembly, as
			// in the M200 test.
			ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(CoverSetupDialog).Assembly.GetType("Trace_Net.Properties.Settings").GetProperty("Default").GetValue(null);
			string saved = new DateTime(2019, 3, 5).ToLongDateString();
			settings["CoverAwardDate"] = saved;
			using (CoverSetupDialog dialog = new CoverSetupDialog())
				Call(dialog, "btnOK_Click", null, EventArgs.Empty);
			Assert.Equal(saved, settings["CoverAwardDate"]);
		}

		[Fact]
		public void EditTraceShowsTheDataPointSpacingOfAKilometerTraceInMeters()
		{
			CTrace trace = TraceMaker.WithEvents();
			trace.PWSections[0].DataPointSpacing = 500;     // 0.5 m a point
			trace.DistanceUnits = DistanceUnitTypes.Kilometers;
			CTraces traces = new CTraces();
			traces.Add(trace);
			traces.ActiveTraceIndex = 0;
			// The dialog shows the spacing in meters even though the trace's distance unit is
			// kilometers.
			using (TraceEditDialog dialog = new TraceEditDialog(traces))
				Assert.Equal("0.5 (m)", ((TextBox)typeof(TraceEditDialog).GetField("txtDataPoint", Any).GetValue(dialog)).Text);
		}
	}
}
