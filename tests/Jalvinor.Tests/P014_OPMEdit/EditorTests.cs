using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM;
using Jalvinor.TRM.OPMEdit;
using Jalvinor.TRM.RulesSelection;
using Jalvinor.Tests.P005;
using Jalvinor.Windows;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace Jalvinor.Tests.P014
{
	public class EditorTests : IDisposable
	{
		readonly string mDir = Path.Combine(Path.GetTempPath(), "P014_" + Guid.NewGuid().ToString("N"));
		public EditorTests() { Directory.CreateDirectory(mDir); }
		public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

		static List<OPMEdit2> Editors(Control parent, List<OPMEdit2> list)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is OPMEdit2) list.Add((OPMEdit2)c);
				Editors(c, list);
			}
			return list;
		}

		// Opens job c7, then c9 (the active job) and reorganises: the destination and c9's source editor.
		static OPMEditor Reorganize(Form form, string c7, string c9, out OPMEdit2 dest, out OPMEdit2 source)
		{
			var editor = new OPMEditor { Dock = DockStyle.Fill };
			form.Controls.Add(editor);
			form.Show();
			editor.LoadFiles(new List<FileItem> { new FileItem(ResultsItemType.OPM, c7) });
			editor.LoadFile(new TreeItem(Path.GetDirectoryName(c9), c9, "", ResultsItemType.OPM));
			((Button)editor.Controls.Find("btnReorg", true)[0]).PerformClick();
			dest = (OPMEdit2)editor.Controls.Find("opmDestination", true)[0];
			source = Editors(editor, new List<OPMEdit2>()).Find(e => e.Report != null && e.Report.FileName == c9);
			return editor;
		}

		// Two jobs are opened as sources, the reorganiser's destination is named cable C8, a
		// reading of job C9 is copied into it, and saving writes the C8 job with that reading.
		[Fact]
		public void CopiesReadingBetweenJobsAndSavesDestination()
		{
			string c7 = ResultsFolder.WriteJob(mDir, "C7", -12, ".fbx");
			string c9 = ResultsFolder.WriteJob(mDir, "C9", -20, ".fbx");
			using (var form = new Form())
			{
				OPMEdit2 dest, source;
				OPMEditor editor = Reorganize(form, c7, c9, out dest, out source);
				Assert.True(source.ReadOnly);
				foreach (DataRow row in ((DataTable)dest.FileInfo.DataSource).Rows)
					if (row["Parameter"].ToString() == "Cable ID") row["Value"] = "C8";

				source.GridContainer.Grid.Rows[1].Cells["1310nm A->Z"].Selected = true;
				var drop = new DroppedItem(source.Key, dest.Key, source.GridContainer, null, DroppedItem.Actions.Copy,
					DroppedItem.GetLocations(source.GridContainer.Grid.Selected.Cells));
				dest.GridContainer.DropItem(drop);
				Assert.True(editor.DataChanged);
				editor.SaveFiles();

				string saved = Path.Combine(ResultsFolder.Cable(mDir, "C8"), "HQ-Lab-C8.atd");
				Assert.True(File.Exists(saved));
				var report = new OPMReport(saved);
				Assert.Equal("C8", report.Job.ActiveCable.CableID);
				OPMItem item = Assert.Single(report.Items);
				Assert.Equal(-22.0, item.Value, 3);            // job C9, fibre 2, 1310 nm A->Z
				Assert.Equal(1, item.FiberNumber);              // dropped onto the first row
				Assert.Equal(4, new OPMReport(c7).Items.Count); // the sources stay as they were
			}
		}

		// Reorganising takes the active job C9 into the destination, whose tab then names it. In the
		// file information a customer is typed, then a new Cable ID (the edit box shows C9) and Enter
		// moves on to the Customer row. A reading of C9 is copied after a keystroke put its cell in
		// edit mode (the editor ends it at once) and pasted into the destination; the saved C8 job
		// keeps the customer, the reading and, in the file, the sources' fibre type.
		[Fact]
		public void EditsCableIdAndPastesCopiedReading()
		{
			string c7 = ResultsFolder.WriteJob(mDir, "C7", -12, ".fbx");
			string c9 = ResultsFolder.WriteJob(mDir, "C9", -20, ".fbx");
			using (var form = new Form())
			{
				OPMEdit2 dest, source;
				OPMEditor editor = Reorganize(form, c7, c9, out dest, out source);
				Assert.EndsWith("C9", ((Infragistics.Win.UltraWinTabControl.UltraTab)dest.Tag).Text);

				UltraGrid info = dest.FileInfo;
				Type(info, "Customer", "", "Acme");
				Type(info, "Cable ID", "C9", "C8");
				info.PerformAction(UltraGridAction.BelowCell);

				UltraGrid grid = source.GridContainer.Grid;
				grid.Focus();
				grid.ActiveCell = grid.Rows[1].Cells["1310nm A->Z"];
				grid.ActiveCell.Selected = true;
				grid.PerformAction(UltraGridAction.EnterEditMode);
				source.GridContainer.CopyItem.PerformClick();
				dest.GridContainer.Grid.Focus();
				dest.GridContainer.PasteItem.PerformClick();
				editor.SaveFiles();

				string saved = Path.Combine(ResultsFolder.Cable(mDir, "C8"), "HQ-Lab-C8.atd");
				var report = new OPMReport(saved);
				Assert.Equal("Acme", report.CustomerName);
				Assert.Equal(-22.0, Assert.Single(report.Items).Value, 3);
				Assert.Contains("FiberType=\"Singlemode\"", File.ReadAllText(saved));
			}
		}

		// With "By wavelength" chosen, a reading dropped into the empty destination lands in its
		// first row.
		[Fact]
		public void DropsReadingIntoTheByWavelengthLayout()
		{
			string c7 = ResultsFolder.WriteJob(mDir, "C7", -12, ".fbx");
			string c9 = ResultsFolder.WriteJob(mDir, "C9", -20, ".fbx");
			using (var form = new Form())
			{
				OPMEdit2 dest, source;
				Reorganize(form, c7, c9, out dest, out source);
				((RadioButton)dest.GridContainer.Controls.Find("radioButton1", true)[0]).PerformClick();
				source.GridContainer.Grid.Rows[1].Cells["1310nm A->Z"].Selected = true;
				dest.GridContainer.DropItem(new DroppedItem(source.Key, dest.Key, source.GridContainer, null,
					DroppedItem.Actions.Copy, DroppedItem.GetLocations(source.GridContainer.Grid.Selected.Cells)));
				Assert.Equal("-22.00", dest.GridContainer.Grid.Rows[0].Cells["1310nm A->Z"].Text);
			}
		}

		static void Type(UltraGrid info, string parameter, string shown, string typed)
		{
			foreach (UltraGridRow row in info.Rows)
				if (row.Cells["Parameter"].Value.ToString() == parameter) info.ActiveCell = row.Cells["Value"];
			info.PerformAction(UltraGridAction.EnterEditMode);
			Assert.Equal(shown, info.EditingControl.Text);
			info.EditingControl.Text = typed;
			info.PerformAction(UltraGridAction.ExitEditMode);
		}

		// The ATD editor opens a job (and lists it as recently used), the fibre dialog edits the
		// connections of every fibre, the cable stays chosen when the unsaved-edit prompt is
		// cancelled, and the job saved under a new .atd name holds the edit.
		[Fact]
		public void EditsFibreAndSavesAsAtd()
		{
			string atd = ResultsFolder.WriteJob(mDir, "C5", -11, ".atd");
			using (var form = new Form())
			using (var mru = new MRUToolStripItem())
			{
				var recent = new ToolStripMenuItem("Recent");
				mru.BeginInit();
				mru.MRUStyle = Jalvinor.Windows.MRUFiles.MRUStyle.Popup;
				mru.MruItem = recent;
				mru.StorageName = "P014_ATDEditor";
				mru.EndInit();
				var editor = new ATDEditor { Dock = DockStyle.Fill, MRUMenu = mru };
				form.Controls.Add(editor);
				form.Show();
				var files = new List<FileItem> { new FileItem(ResultsItemType.OPM, atd) };
				editor.LoadRulesSelector(files);
				Assert.Equal(atd, editor.CurrentFile);
				Assert.Equal(atd, (string)mru.MRUList[0]);

				var timer = new Timer { Interval = 50 };
				timer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms)
						if (f is EditFiberDialog)
						{
							timer.Stop();
							f.Controls.Find("txtConnectors", true)[0].Text = "4";
							((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
							break;
						}
				};
				timer.Start();
				editor.EditFiberUnderTest();
				Assert.True(editor.DataChanged);

				// Unticking the cable asks about the unsaved edit; Cancel keeps it ticked.
				var cancel = new Timer { Interval = 50 };
				cancel.Tick += delegate
				{
					foreach (Form f in Application.OpenForms)
						foreach (Control c in f.Controls)
							if (c is Button && c.Text == "Cancel" && f.GetType().Name.Contains("MessageBox"))
							{
								cancel.Stop();
								((Button)c).PerformClick();
								return;
							}
				};
				cancel.Start();
				((CheckedListBox)editor.Controls.Find("CablesListBox", true)[0]).SetItemChecked(0, false);
				Assert.Equal(atd, editor.CurrentFile);

				string saved = Path.Combine(ResultsFolder.Cable(mDir, "C5"), "Edited.atd");
				editor.SaveData(saved);
				var report = new OPMReport(saved);
				Assert.All(report.Items, i => Assert.Equal(4, i.FiberItem.NumberOfConnections));
			}
		}
	}
}
