/*
 * Runs the report wizard and its dialogs against a temporary results folder and a Settings.xml
 * redirected into it, and checks what each page stores and what the preview document renders. The
 * constructor points SettingsBase at the temp file, clears its in-memory tables and writes one job
 * file and one trace file, which every test reuses through mFiles. Dispose puts the old settings
 * file name back. Tests add the wizard pages in order, drive controls by name through Find, and
 * read the rendered report by saving the preview Document as a PDF and joining its page texts.
 * Clearing SettingsBase.Data.Tables partway through a test stands for a fresh run that reads the
 * file again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.Report.Wizard;
using Jalvinor.TRM.TRMPreview;
using Xunit;

namespace Jalvinor.Tests.P023
{
	// Each job of the report wizard, run through its own pages and the preview document, on a
	// results folder (one .fbx job, one .sor trace) and a Settings.xml in a temp folder.
	public class TRMReportTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance gives each test its own folder, so tests share no results
		/// or settings files.
		/// </summary>
		readonly string mDir = Path.Combine(Path.GetTempPath(), "P023_" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Captured before the constructor overwrites the static name, so Dispose can restore it
		/// for later test classes.
		/// </summary>
		readonly string mOldName = SettingsBase.SettingsFileName;
		/// <summary>
		/// Index 0 is the OPM job and index 1 is the OTDR trace;
		/// PickedJobSurvivesADialogAndReachesTheReport copies mFiles[1] as the .sor file.
		/// </summary>
		readonly List<FileItem> mFiles = new List<FileItem>();

		public TRMReportTests()
		{
			Directory.CreateDirectory(mDir);
			// SettingsFileName is static, so this redirect applies to every settings read and
			// write in the process until Dispose restores it.
			SettingsBase.SettingsFileName = Path.Combine(mDir, "Settings.xml");
			// Drops any table already loaded from another file, so the next read comes from the
			// redirected path.
			SettingsBase.Data.Tables.Clear();
			// The templates shipped beside TRMReport.exe are copied to the test output.
			SettingsBase.SetItem("TemplatePath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates"));
			// Borrows the job writer of the OPM report tests; it returns the path it wrote, which
			// becomes the OPM entry.
			string job = P011.OPMReportTests.WriteJob(Path.Combine(mDir, "Campus.fbx"));
			mFiles.Add(new FileItem(ResultsItemType.OPM, job));
			string sor = Path.Combine(mDir, "HQ-Lab-C7_001_S13.sor");
			// The sites and cable match the parts of the file name below, and the report output is
			// later matched against that file name.
			CTrace trace = new CTrace { Wavelength = 1550, CableID = "C7", EndOneSite = "HQ", EndTwoSite = "Lab", FiberNumber = 1 };
			trace.SetDataPointArray(new ushort[] { 1000, 1200, 1400, 9000 });
			using (Stream s = File.Create(sor))
				new SORFormatProvider().Save(trace, s, false);
			mFiles.Add(new FileItem(ResultsItemType.TraceAZ, sor));
		}

		public void Dispose()
		{
			SettingsBase.SettingsFileName = mOldName;
			SettingsBase.Data.Tables.Clear();
			// A delete failure, for example a file still held open, is swallowed so that cleanup
			// cannot fail a test that passed.
			try { Directory.Delete(mDir, true); } catch { }
		}

		/// <summary>
		/// Controls.Find with true searches all descendants; no match makes [0] throw
		/// IndexOutOfRangeException, and a control of another type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		// The wizard as TRMWizardForm.ShowWizard builds it, shown without blocking.
		static TRMWizardForm Wizard()
		{
			TRMWizardForm w = new TRMWizardForm();
			w.Pages.Add(new WelcomePage());
			w.Pages.Add(new DataSelectionPage());
			w.Pages.Add(new PreparerInformationPage());
			w.Pages.Add(new CustomerInformationPage());
			w.Pages.Add(new ConsultantInformationPage());
			w.Pages.Add(new ProjectInformationPage());
			w.Pages.Add(new ReportDefinitionPage());
			w.Pages.Add(new CompletePage());
			// Show returns at once, unlike ShowDialog, so the test thread can keep switching
			// pages; callers dispose the form with using.
			w.Show();
			return w;
		}

		/// <summary>
		/// Setting PrintBounds first makes the layout independent of any installed printer; every
		/// call writes to the same report.pdf in the test folder.
		/// </summary>
		string PdfText(Document doc)
		{
			string pdf = Path.Combine(mDir, "report.pdf");
			doc.PrintBounds = new System.Drawing.RectangleF(0f, 0f, 610f, 790f);
			doc.SavePDF(pdf);
			return string.Join("\n", P002.PdfPrinterOutput.Pages(pdf));
		}

		[Fact]
		public void DataSelectionPreviewCountsTheSelectedJobAndTrace()
		{
			Document doc = new TRMPreviewCtl().Document;
			doc.LoadTemplates(new string[] { "Results.xml" }, Document.CulturePath.Localization);
			// The two counts passed here are the Jobs and Traces figures the PDF is expected to
			// show.
			doc.GetCounts(mFiles, 1, 1);
			// Selecting the folder item is what fills JobDataReference and Traces from the files
			// given to GetCounts.
			doc.ItemSelected(new TreeItem(mDir, string.Empty, "Campus", ResultsItemType.Folder));

			Assert.Equal("Selected results", doc.Description);
			Assert.Equal("Campus", doc.JobDataReference[0].Name);
			Assert.Equal(1550, doc.Traces[0].Trace.Wavelength);
			string text = PdfText(doc);
			Assert.Matches(@"Jobs:\s+1", text);
			Assert.Matches(@"Traces:\s+1", text);
			Assert.Contains("HQ-Lab-C7_001_S13.sor", text);
		}

		[Fact]
		public void CustomerEntriesAreStoredAndAnAllBlankSectionIsRefused()
		{
			using (TRMWizardForm w = Wizard())
			{
				w.SetActivePage("CustomerInformationPage");
				Control page = w.FindPage("CustomerInformationPage");
				Find<CheckBox>(page, "IncludeCustomerInfoOpt").Checked = true;
				Find<TextBox>(page, "CustomerCompanyName").Text = "Northwind";
				// Leaving the page commits its fields to SettingsBase; the next assertion shows
				// the wizard moved on to the consultant page.
				w.NextPage();
				Assert.Equal("ConsultantInformationPage", w.ActivePage.Name);

				SettingsBase.Data.Tables.Clear();              // next run: read Settings.xml again
				Assert.Equal("Northwind", SettingsBase.GetItem("CustomerCompanyName"));
				// Returning to the page reloads its controls from the settings just read back from
				// the file.
				w.PrevPage();
				Assert.Equal("Northwind", Find<TextBox>(page, "CustomerCompanyName").Text);
				Assert.True(Find<CheckBox>(page, "IncludeCustomerInfoOpt").Checked);

				// Checked but every field empty: the section is stored as left out.
				Find<TextBox>(page, "CustomerCompanyName").Text = "";
				w.NextPage();
				// The include option is stored as the string "false", not removed, after checking
				// it with every field empty.
				Assert.Equal("false", SettingsBase.GetItem("IncludeCustomerInfo"));
				w.Close();
			}
		}

		[Fact]
		public void NamedSettingsAreSavedAndRecalled()
		{
			// These two values are the ones the named save must capture and the recall must bring
			// back.
			SettingsBase.SetItem("PreparerCompanyName", "Acme");
			TRMRegistry.CoverTemplateOpt = true;
			using (SaveRecallSettings save = new SaveRecallSettings())
			{
				// Save true makes btnSaveLoad store the current values under the description; the
				// recall dialog below sets it to false to load them instead.
				save.Save = true;
				save.Show();
				Find<TextBox>(save, "txtDescription").Text = "Site A";
				Find<Button>(save, "btnSaveLoad").PerformClick();
			}
			// Changed after saving, so the recall has a visible effect on both values.
			SettingsBase.SetItem("PreparerCompanyName", "Other");
			TRMRegistry.CoverTemplateOpt = false;

			SettingsBase.Data.Tables.Clear();              // next run: Settings.xml holds both
			Assert.Equal("Other", SettingsBase.GetItem("PreparerCompanyName"));
			using (SaveRecallSettings recall = new SaveRecallSettings())
			{
				recall.Save = false;
				recall.Show();
				ListBox list = Find<ListBox>(recall, "lstDescriptions");
				// Only the one description saved above is offered.
				Assert.Equal(new object[] { "Site A" }, new List<object>(System.Linq.Enumerable.Cast<object>(list.Items)).ToArray());
				list.SelectedIndex = 0;
				Find<Button>(recall, "btnSaveLoad").PerformClick();
			}
			Assert.Equal("Acme", SettingsBase.GetItem("PreparerCompanyName"));
			Assert.True(TRMRegistry.CoverTemplateOpt);
		}

		[Fact]
		public void CompletePageLaysOutTheChosenTemplatesAndSavesThemAsPdf()
		{
			// The constructor stored TemplatePath, so the cover and detail templates are taken
			// from the test output's Templates folder.
			string templates = SettingsBase.GetItem("TemplatePath");
			SettingsBase.SetItem("IncludePreparerInfo", "true");
			SettingsBase.SetItem("PreparerCompanyName", "Acme Fiber");
			SettingsBase.SetItem("ProjectJobName", "Campus backbone");
			TRMRegistry.CoverPageTemplate = Path.Combine(templates, "Cover", "Standard.xml");
			TRMRegistry.CoverTemplateOpt = true;
			TRMRegistry.NumberCoverPages = 1;
			TRMRegistry.DetailResultsTemplate = Path.Combine(templates, "Detail", "Standard.xml");
			TRMRegistry.DetailTemplateOpt = true;
			using (TRMWizardForm w = Wizard())
			{
				w.SetActivePage("DataSelectionPage");
				DataSelectionPage dsp = (DataSelectionPage)w.FindPage("DataSelectionPage");
				// Files are added to the selection directly instead of being picked in the tree.
				dsp.Selection.Files.AddRange(mFiles);
				// Switching to the complete page is what lays out the preview from the chosen
				// templates and selected files.
				w.SetActivePage("CompletePage");

				TRMPreviewCtl preview = Find<TRMPreviewCtl>(w.FindPage("CompletePage"), "trmPreview");
				Assert.Equal(3, preview.Document.PageCount);      // cover, the job's details, the trace's page
				string text = PdfText(preview.Document);
				Assert.Contains("Acme Fiber", text);
				Assert.Contains("Campus backbone", text);
				Assert.Contains("HQ-Lab-C7_001_S13.sor", text);
				Assert.Matches(@"C7\s+1\s+1310", text);         // the job's first reading
				w.Close();
			}
		}

		// A job picked in the tree stays chosen through a modal dialog (under Mono the dialog
		// disables the wizard, which calls Refresh on its controls) and is what the report holds.
		[Fact]
		public void PickedJobSurvivesADialogAndReachesTheReport()
		{
			// Builds a Results tree under mDir with a C7 cable folder and a job file, then copies
			// the trace into that cable folder so picking the job brings both files.
			string cable = P005.ResultsFolder.Cable(mDir, "C7");
			P005.ResultsFolder.WriteJob(mDir, "C7", -12, ".fbx");
			File.Copy(mFiles[1].FileName, Path.Combine(cable, Path.GetFileName(mFiles[1].FileName)));
			// The tree's selected node read below is expected to be this Results folder.
			SettingsBase.SetItem("LastPath", Path.Combine(mDir, "Results"));
			TRMRegistry.DetailResultsTemplate = Path.Combine(SettingsBase.GetItem("TemplatePath"), "Detail", "Standard.xml");
			TRMRegistry.DetailTemplateOpt = true;
			using (TRMWizardForm w = Wizard())
			{
				w.SetActivePage("DataSelectionPage");
				DataSelectionPage dsp = (DataSelectionPage)w.FindPage("DataSelectionPage");
				TreeNode folder = dsp.Selection.Results.Tree.SelectedNode;
				folder.Expand();
				dsp.Selection.Results.Tree.SelectedNode = folder.Nodes[0];          // Campus.job
				// Two files: the job and the trace copied into its cable folder.
				Assert.Equal(2, dsp.Selection.Files.Count);
				using (Form dialog = new Form())
				{
					// The dialog closes itself as soon as it is shown, so ShowDialog returns
					// without input but still runs the modal cycle on the wizard.
					dialog.Shown += delegate { dialog.Close(); };
					dialog.ShowDialog(w);
				}
				w.SetActivePage("CompletePage");

				string text = PdfText(Find<TRMPreviewCtl>(w.FindPage("CompletePage"), "trmPreview").Document);
				Assert.Contains("HQ-Lab-C7_001_S13.sor", text);
				Assert.Matches(@"C7\s+1\s+1310", text);         // the job's first reading
				w.Close();
			}
		}

		// The download wizard's Create report: ShowWizard starting on the report definition page
		// with the downloaded files gives a report of those files.
		[Fact]
		public void HandedOverFilesReachTheReport()
		{
			List<string> templates = new List<string> { Path.Combine(SettingsBase.GetItem("TemplatePath"), "Detail", "Standard.xml") };
			string text = null;
			// A Windows Forms timer ticks on the UI thread inside the message loop that ShowWizard
			// runs, so it can drive the wizard while that call blocks.
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				// The wizard is the form opened last.
				TRMWizardForm w = (TRMWizardForm)Application.OpenForms[Application.OpenForms.Count - 1];
				// Stopped first so that no second tick runs while the PDF is built.
				timer.Stop();
				w.SetActivePage("CompletePage");
				text = PdfText(Find<TRMPreviewCtl>(w.FindPage("CompletePage"), "trmPreview").Document);
				// Closing the wizard ends ShowWizard, so the lines after it run with text already
				// set.
				w.Close();
			};
			timer.Start();
			// Starts on the report definition page with the detail template and both files handed
			// over.
			TRMWizardForm.ShowWizard("ReportDefinitionPage", templates, mFiles);
			timer.Dispose();

			Assert.Contains("HQ-Lab-C7_001_S13.sor", text);
			Assert.Matches(@"C7\s+1\s+1310", text);
		}

		[Fact]
		public void ChangeLanguageOffersEnglishAndStoresTheReportCulture()
		{
			using (UpdateLanguageDialog dialog = new UpdateLanguageDialog())
			{
				dialog.Show();
				ListBox list = Find<ListBox>(dialog, "listReportLangs");
				// English is the first language offered.
				Assert.Equal("en-US", ((System.Globalization.CultureInfo)list.Items[0]).Name);
				list.SelectedIndex = 0;
				Find<Button>(dialog, "btnOK").PerformClick();
			}
			// The choice is stored both as the ReportCulture setting and as the registry's
			// CultureInfo.
			Assert.Equal("en-US", SettingsBase.GetItem("ReportCulture"));
			Assert.Equal("en-US", TRMRegistry.ReportCulture.Name);
		}
	}
}
