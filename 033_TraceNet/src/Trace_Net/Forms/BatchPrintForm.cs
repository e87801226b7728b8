/*
 * Lets the user browse a folder of trace files, build a print list, preview traces and print the
 * list as one batch. Init binds a DirectoryView (oDir) to the grid's binding source and restores
 * the saved report mode. Clicking a grid row opens that file only to preview it in grphPreview,
 * while double-clicks and the add buttons open files and put the resulting CDrawnTrace objects
 * themselves into listFilesToPrint. BeginPrinting copies the preview's zoom and, if chosen, its
 * cursor positions onto every listed trace, gathers power meter reports per cable and passes the
 * traces to one of two report printers. The last folder, cover page choice and report mode live in
 * application settings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Jalvinor.Reporting;
using System.Drawing.Printing;
using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Reporting.FiberOpticSummary;
using Jalvinor.Windows;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;

namespace Trace_Net.Forms
{
	public partial class BatchPrintForm : BaseForm
	{
		#region Instance Variables

		/// <summary>
		/// Current folder listing; Init replaces it, and the grid, directory selector and
		/// navigation buttons all work through it.
		/// </summary>
		private DirectoryView oDir;
		/// <summary>
		/// Cover page used by the next print; BeginPrinting reloads it from the saved defaults each
		/// time.
		/// </summary>
		private CoverPageInfo oCoverPage;

		#endregion

		#region Constructor

		public BatchPrintForm()
		{
			this.InitializeComponent();
			// Assigning Checked raises checkIncludeCover_CheckedChanged when the value differs
			// from the designer's default, which writes the same setting back and saves it.
			this.checkIncludeCover.Checked = Trace_Net.Properties.Settings.Default.IncludeCoverPage;
			this.btnEditCover.Enabled = Trace_Net.Properties.Settings.Default.IncludeCoverPage;
			this.directorySelector.ReinitRequired += new EventHandler(this.directorySelector_ReinitRequired);
			this.directorySelector.SelectedIndexChanged += new EventHandler(this.directorySelector1_SelectedIndexChanged);

			// The preview starts with an empty trace collection so PreviewTrace and UpdateZoomText
			// can use grphPreview.Traces before any file is chosen.
			grphPreview.Traces = new CTraces();
			grphPreview.DisplayMode = (GraphDisplayModes.None | GraphDisplayModes.Grid | GraphDisplayModes.Cursors);
			grphPreview.SetMargins(30, 5, 22);
		}

		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnClosed(EventArgs e)
		{
			try
			{
				(fileViewBindingSource.DataSource as DirectoryView).Dispose();
				fileViewBindingSource.Dispose();
			}
			catch (Exception ex)
			{
				ExceptionHandler.Log(ex);
			}
			base.OnClosed(e);
		}

		#endregion

		#region General Initialization

		/// <summary>
		/// Initializes all GUI components involved with giving the user the ability to select the files they wish to
		/// print.
		/// </summary>
		private void Init()
		{
			// Falls back to the desktop when no folder was remembered or the remembered one no
			// longer exists.
			if (Properties.Settings.Default.LastDesktopDirectory == string.Empty ||
				!Directory.Exists(Properties.Settings.Default.LastDesktopDirectory))
			{
				Properties.Settings.Default.LastDesktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			}

			// Kept so the old listing can be disposed once a new one is in place.
			DirectoryView oOldDir = this.oDir;
			try
			{
				oDir = new DirectoryView(Properties.Settings.Default.LastDesktopDirectory, General.TraceExtensions);
			}
			catch (Exception ex)
			{
                // If this fallback also fails, oDir keeps its previous value, which is null on the
                // first call.
                try
                {
                    oDir = new DirectoryView(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                                   General.TraceExtensions);
                }
                catch (Exception inner) { ExceptionHandler.Log(inner); }
				ExceptionHandler.Log(ex);
			}

			// Fill is attempted on the remembered folder even when the listing was built for the
			// Personal fallback; if Fill fails it retries with Personal.
			try
			{
                oDir.Fill(Properties.Settings.Default.LastDesktopDirectory);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Log(ex);
                try
                {
                    oDir.Fill(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                }
                catch (Exception inner) { ExceptionHandler.Log(inner); }
			}

			// Null only when no listing could be built on the first call; then the grid and
			// selector are left unbound.
			if (this.oDir != null)
			{
				directorySelector.ActiveDirectory = oDir;
				fileViewBindingSource.DataSource = this.oDir;
			}
			// The identity check stops disposal of a listing that is still in use, which happens
			// when both constructors failed and oDir was left unchanged.
			if (oOldDir != null && oOldDir != this.oDir)
			{
				oOldDir.Dispose();
			}

			// Set the report mode
			switch (Properties.Settings.Default.BatchPrint_ReportMode)
			{
				// Checking a radio button raises its CheckedChanged handler, which writes the mode
				// setting again.
				case 1: // Expanded
					this.radExpandedReport.Checked = true;
					break;
				case 2: // Single trace
					this.radSingleTraceReport.Checked = true;
					break;
				default:
					this.radSummary.Checked = true;
					break;
			}
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Adds the selected file in the dataGridView to the list of files to print if it is a valid OTDR file
		/// </summary>
		private void AddSelectedFile()
		{
			FileView oFile;
			string sFileName;

			CDrawnTrace oTrace;
			// Each selected row is handled on its own; a row may be a folder or a file.
			foreach (DataGridViewRow oRow in this.dataGridNavagation.SelectedRows)
			{
				if (oRow.Index > -1)
				{
					try
					{
						oFile = this.fileViewBindingSource[oRow.Index] as FileView;
						// A folder row navigates into that folder by storing it as the last folder
						// and rebuilding the listing.
						if (oFile.IsDirectory && Directory.Exists(oFile.FullName))
						{
							Properties.Settings.Default.LastDesktopDirectory = oFile.FullName;
							this.Init();
						}
						else if (File.Exists(oFile.FullName))
						{
							sFileName = oFile.FullName;
							oTrace = General.OpenFile(sFileName, true);
							// Duplicates are matched by full path; a second add of the same file
							// only beeps.
							if (!this.CTraceContains(oTrace))
							{
								this.listFilesToPrint.Items.Add(oTrace);
								// Remembered so the next Init opens in the folder of the last
								// added file.
								Properties.Settings.Default.LastDesktopDirectory = Path.GetDirectoryName(sFileName);
							}
							else
							{
								System.Media.SystemSounds.Beep.Play();
							}
						}
					}
					catch (Exception ex)
					{
						// Any failure to open or add the file is logged and signalled with a beep,
						// and the loop moves on to the next row.
						ExceptionHandler.Log(ex);
						System.Media.SystemSounds.Beep.Play();
					}
				}
			}
		}

		///<summary>
		/// Adds all files in the dataGridNavagation to the listFileToPrint.  This does not add directories.
		///</summary>
		private void AddAllFiles()
		{
			// Every top-level control is disabled while each file is opened, which can take a
			// while for a large folder.
			foreach (Control oControl in this.Controls)
			{
				oControl.Enabled = false;
			}

			foreach (FileView oFile in this.fileViewBindingSource)
			{
				// CTraceContains(string) opens the file once to check it, and OpenFile below opens
				// it again to add it; unreadable files count as already listed and are skipped.
				if (!oFile.IsDirectory && !this.CTraceContains(oFile.FullName))
				{
					this.listFilesToPrint.Items.Add(General.OpenFile(oFile.FullName, true));
				}
			}

			foreach (Control oControl in this.Controls)
			{
				oControl.Enabled = true;
			}
		}

		private void RemoveFile(int index)
		{
			// SelectedIndex is -1 when nothing is selected, so a remove with no selection does
			// nothing.
			if (index >= 0)
			{
				this.listFilesToPrint.Items.RemoveAt(index);
				// The remove buttons are re-enabled by listFilesToPrint_SelectedIndexChanged once
				// the list has items again.
				if (this.listFilesToPrint.Items.Count <= 0)
				{
					this.btnRemoveAll.Enabled = false;
					this.btnRemoveFile.Enabled = false;
				}
			}
		}

		private void RemoveActiveFile()
		{
			this.RemoveFile(this.listFilesToPrint.SelectedIndex);
		}

		private void RemoveAllFiles()
		{
			this.listFilesToPrint.Items.Clear();
		}

		private void PreviewTrace(CTrace oTrace)
		{
			// Defaults used when nothing is shown yet: zoom factor 1 and cursors left where the
			// new trace puts them.
			short oldHZoom = 1;
			short oldVZoom = 1;
			TraceDistance eStart = null;
			TraceDistance eEnd = null;

			// Zoom and both cursor positions are read from the trace about to be replaced, so
			// switching files keeps the same view.
			if (this.grphPreview.Traces != null && this.grphPreview.Traces.ActiveTrace != null)
			{
				oldHZoom = this.grphPreview.Traces.ActiveTrace.HZoomFactor;
				oldVZoom = this.grphPreview.Traces.ActiveTrace.VZoomFactor;
				eStart = this.grphPreview.Traces.ActiveTrace.Cursors[0].Location;
				eEnd = this.grphPreview.Traces.ActiveTrace.Cursors[1].Location;
			}
			try
			{
				// Change notifications are held back while the trace is swapped; the finally block
				// resumes them even if a step throws.
				grphPreview.Traces.SuspendActiveTraceChanged();
				this.grphPreview.Traces.Clear();
				this.grphPreview.Traces.ActiveTraceIndex = this.grphPreview.Traces.Add(oTrace);

				// Positions are carried across in kilometres as a common unit, since the two
				// traces may use different distance units.
				if (eStart != null) this.grphPreview.Traces.ActiveTrace.Cursors[0].Location.SetInUnits(DistanceUnitTypes.Kilometers, eStart.GetInUnits(DistanceUnitTypes.Kilometers));
				if (eEnd != null) this.grphPreview.Traces.ActiveTrace.Cursors[1].Location.SetInUnits(DistanceUnitTypes.Kilometers, eEnd.GetInUnits(DistanceUnitTypes.Kilometers));
                (this.grphPreview.Traces.ActiveTrace as CDrawnTrace).DisplayRange = this.grphPreview.Traces.ActiveTrace.Range;
				grphPreview.Traces.ActiveTrace.VZoomFactor = oldVZoom;
				grphPreview.Traces.ActiveTrace.HZoomFactor = oldHZoom;
                // Lets the graph check the restored cursors against the new trace, whose range may
                // be shorter than the old one.
                grphPreview.AuditCursors();

				grphPreview.ResetVertical();
				grphPreview.ResetHorizontal();
				grphPreview.Reset();
				UpdateZoomText();
			}
			finally
			{
				grphPreview.Traces.ResumeActiveTraceChanged();
			}
		}
		
		private void UpdateZoomText()
		{
			// With no active trace the property access throws, and both boxes are cleared instead.
			try
			{
				txtHorizZoom.Text = grphPreview.Traces.ActiveTrace.HZoomFactor.ToString();
				txtVertZoom.Text = grphPreview.Traces.ActiveTrace.VZoomFactor.ToString();
			}
			catch
			{
				txtHorizZoom.Text = string.Empty;
				txtVertZoom.Text = string.Empty;
			}
		}

		/// <summary>
		/// Called from row clicks and selection changes with a grid row index, which is -1 for a
		/// header click.
		/// </summary>
		private void PreviewUnopenedActiveItem(int index)
		{
			if (index >= 0)
			{
				try
				{
					FileView oFile = fileViewBindingSource[index] as FileView;
					// Files are opened straight from disk for preview only; nothing is added to
					// the print list here.
					if (!oFile.IsDirectory)
					{
					    this.PreviewTrace(General.OpenFile(oFile.FullName, true));

						this.btnAddFile.Enabled = true;
					}
					else
					{
						this.btnAddFile.Enabled = false;
					}
				}
				catch
				{
					// A file that cannot be opened disables Add, so the same row cannot be added
					// through that button.
					this.btnAddFile.Enabled = false;
				}
			}
		}

		private void BeginPrinting()
		{
			try
			{
				// An empty list does nothing, which also guarantees Items[0] below exists.
				if (this.listFilesToPrint.Items.Count > 0)
				{
					this.oCoverPage = CoverSetupDialog.GetDefaultCover();
					// The cover page takes its module from the first listed trace only.
					oCoverPage.Module = (this.listFilesToPrint.Items[0] as CDrawnTrace).MainFrameID;

					// A fresh PrintDocument gives the dialog its own printer settings, which both
					// report printers receive below.
					this.pageSetupDialog1.Document = new PrintDocument();
					if (this.pageSetupDialog1.ShowDialog() == DialogResult.OK)
					{
						short oldHZoom = 1;
						short oldVZoom = 1;
						TraceDistance eStart = null;
						TraceDistance eEnd = null;

						// The preview's zoom and cursors become the settings for every trace
						// printed; with no previewed trace, zoom is 1.
						if (this.grphPreview.Traces != null && this.grphPreview.Traces.ActiveTrace != null)
						{
							oldHZoom = this.grphPreview.Traces.ActiveTrace.HZoomFactor;
							oldVZoom = this.grphPreview.Traces.ActiveTrace.VZoomFactor;
							eStart = this.grphPreview.Traces.ActiveTrace.Cursors[0].Location;
							eEnd = this.grphPreview.Traces.ActiveTrace.Cursors[1].Location;
						}
						foreach (CDrawnTrace oTrace in this.listFilesToPrint.Items)
						{
							oTrace.HZoomFactor = oldHZoom;
							oTrace.VZoomFactor = oldVZoom;
							// Distance units come from the application setting, overriding each
							// file's own units.
							oTrace.DistanceUnits = (DistanceUnitTypes)Properties.Settings.Default.DistanceUnit;

							// With "use file positions" chosen, each trace keeps the cursors
							// stored in its file.
							if (this.radUseGraphPos.Checked)
							{
								if (eStart != null)
								{
									// A cursor beyond a trace's end is clamped to its range; for a
									// 20 km trace a 25 km cursor is set to 20 km, while a 12 km
									// cursor stays at 12 km.
									if (eStart.GetInUnits(DistanceUnitTypes.Kilometers) < oTrace.Range.GetInUnits(DistanceUnitTypes.Kilometers))
									{
										oTrace.Cursors[0].Location.SetInUnits(DistanceUnitTypes.Kilometers, eStart.GetInUnits(DistanceUnitTypes.Kilometers));
									}
									else
									{
										oTrace.Cursors[0].Location.SetInUnits(DistanceUnitTypes.Kilometers, oTrace.Range.GetInUnits(DistanceUnitTypes.Kilometers));
									}
								}

								if (eEnd != null)
								{
									if (eEnd.GetInUnits(DistanceUnitTypes.Kilometers) < oTrace.Range.GetInUnits(DistanceUnitTypes.Kilometers))
									{
										oTrace.Cursors[1].Location.SetInUnits(DistanceUnitTypes.Kilometers, eEnd.GetInUnits(DistanceUnitTypes.Kilometers));
									}
									else
									{
										oTrace.Cursors[1].Location.SetInUnits(DistanceUnitTypes.Kilometers, oTrace.Range.GetInUnits(DistanceUnitTypes.Kilometers));
									}
								}
							}
						}

						// The list box holds the traces themselves, so they are copied to an array
						// in list order.
						object[] oItems = new object[this.listFilesToPrint.Items.Count];
						this.listFilesToPrint.Items.CopyTo(oItems, 0);
						CDrawnTrace[] oTraces = System.Array.ConvertAll<object, CDrawnTrace>(oItems, ObjectToTrace);
                        ColorHelper.ColorTraces(oTraces);

						// Read the power meter reports stored beside the traces, one per cable
						Dictionary<string, COPMDataReport> dicReports = new Dictionary<string, COPMDataReport>();
						// At most one report per cable: the first trace whose report file exists
						// and opens fills its CableID; later traces of the same cable are ignored.
						foreach (CTrace oCurrTrace in oTraces)
						{
							FBXFileCreator oCreator = null;
							COPMDataReport oReport = null;
							string sFBXFileName = string.Empty;

							// Traces whose report name cannot be built raise
							// UnrecognizedFormatException and leave the name empty, so they are
							// skipped.
							try
							{
								string sDirectory = Path.GetDirectoryName(oCurrTrace.Filename);
								sFBXFileName = Path.Combine(sDirectory, FBXHelper.CreateBaseFBXFileName(oCurrTrace));
							}
							catch (UnrecognizedFormatException)
							{
							}

							if (sFBXFileName != string.Empty && File.Exists(sFBXFileName))
							{
								try
								{
									oCreator = new FBXFileCreator();
									oReport = new COPMDataReport();
									// A report file that fails to open is logged and dropped, and
									// printing goes on without it.
									oCreator.Open(oReport, sFBXFileName);
								}
								catch (Exception exReport)
								{
									ExceptionHandler.Log(exReport);
									oReport = null;
								}
							}

							if (oReport != null && !dicReports.ContainsKey(oCurrTrace.CableID))
							{
								dicReports.Add(oCurrTrace.CableID, oReport);
							}
						}

						// Only the single-trace report uses the skip-event-tables option; the
						// power meter reports are used only by the summary and expanded reports.
						if (this.radSingleTraceReport.Checked)
						{
							PrintTrace oPrintDoc = new PrintTrace(oTraces);
							if (this.checkIncludeCover.Checked)
							{
								oPrintDoc.CoverPage = this.oCoverPage;
							}
							oPrintDoc.SkipEventTables = this.chkSkipEventTables.Checked;
							oPrintDoc.Print(pageSetupDialog1.PrinterSettings);
						}
						else if(this.radSummary.Checked || this.radExpandedReport.Checked)
						{
							FiberOpticThumbnailReport oSummary = new FiberOpticThumbnailReport(oTraces, dicReports);
							if (this.checkIncludeCover.Checked)
							{
								oSummary.CoverPage = this.oCoverPage;
							}
							// The flag is true for summary and false for expanded, so one report
							// class serves both modes.
							oSummary.Print(pageSetupDialog1.PrinterSettings, !this.radExpandedReport.Checked);
						}

						// Writing cursors back to the files makes sense only when graph positions
						// replaced the file positions above.
						if (this.chkUpdateFileCursor.Checked && this.radUseGraphPos.Checked)
						{
							List<string> lstErroredFileNames = new List<string>();

							foreach (CTrace oTrace in this.listFilesToPrint.Items)
							{
								try
								{
									General.SaveFile(oTrace, oTrace.Filename, true);
								}
								catch(UnauthorizedAccessException ex)
								{
									ExceptionHandler.Log(ex);
									lstErroredFileNames.Add(oTrace.Filename);
								}
								catch(IOException ex)
								{
									ExceptionHandler.Log(ex);
									lstErroredFileNames.Add(oTrace.Filename);
								}
							}

							if(lstErroredFileNames.Count > 0)
							{
								MessageBox.Show(this.CreateErrorMessageReadOnly(lstErroredFileNames), Properties.Resources.Error_BatchPrint_UpdatingFiles, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Any other failure, from page setup through printing, is logged and shown as a
				// general print failure.
				ExceptionHandler.Log(ex);
				MessageBox.Show(Properties.Resources.Error_Batch_PrintFailure, Properties.Resources.Error_Print, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private static CDrawnTrace ObjectToTrace(object o)
		{
			return (CDrawnTrace)o;
		}

		/// <summary>
		/// Creates a message to display to the user indicating that the program was unable to write changes to
		/// files for one or more traces.
		/// </summary>
		/// <param name="lstFileNames">The list of file names the program was unable to write changes to.</param>
		/// <returns></returns>
		private string CreateErrorMessageReadOnly(List<string> lstFileNames)
		{
			StringBuilder oBuilder = new StringBuilder();

			// For two names the result is the plural header, then "\nA\nB\n", then the trailer.
			if(lstFileNames.Count == 1)
			{
				oBuilder.Append(Properties.Resources.Error_BatchPrint_UpdateFileHeader_Singular);
			}
			else
			{
				oBuilder.Append(Properties.Resources.Error_BatchPrint_UpdateFileHeader_Plural);
			}

			foreach(string sCurrFileName in lstFileNames)
			{
				oBuilder.Append("\n");
				oBuilder.Append(sCurrFileName);
			}

			oBuilder.Append("\n");
			oBuilder.Append(Properties.Resources.Error_BatchPrint_UpdateFileTrailer);

			return oBuilder.ToString();
		}

		#endregion

		#region Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			// Runs before base.OnLoad so the listing and report mode are set before Load handlers
			// see the form.
			this.Init();
			base.OnLoad(e);
		}

		private void directorySelector_ReinitRequired(object sender, EventArgs e)
		{
			// Raised by the directory selector; rebuilding the listing is the only response.
			this.Init();
		}

		private void listFilesToPrint_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Previews the chosen trace and keeps the remove buttons in step with whether the
				// list has items.
				if (this.listFilesToPrint.Items.Count >= 1)
				{
					try
					{
						this.PreviewTrace(this.listFilesToPrint.SelectedItem as CTrace);
					}
					catch
					{
						ExceptionHandler.Log(new ArgumentException("The active trace was not able to be previewed."));
					}
					btnRemoveFile.Enabled = true;
					btnRemoveAll.Enabled = true;
				}
				else
				{
					btnRemoveFile.Enabled = false;
					btnRemoveAll.Enabled = false;
				}
			}
			catch
			{
				ExceptionHandler.Log(new Exception("Unable to correctly change button states"));
			}
		}

		private bool CTraceContains(CTrace oTrace)
		{
			foreach (CTrace oListedTrace in this.listFilesToPrint.Items)
			{
				// FileInfo turns both names into full paths, so relative and absolute forms of the
				// same file match; the string comparison is case-sensitive.
				FileInfo oFile1 = new FileInfo(oTrace.Filename);
				FileInfo oFile2 = new FileInfo(oListedTrace.Filename);
					
				if (oFile1.FullName == oFile2.FullName) return true;
			}
			return false;
		}

		private bool CTraceContains(string sFileName)
		{
			try
			{
				// Opens the file only to learn its name as a trace; any failure reports true, so
				// callers treat the file as already listed.
				CDrawnTrace oDrawnTrace = General.OpenFile(sFileName, true);
				bool bContains = this.CTraceContains(oDrawnTrace);
				oDrawnTrace = null;
				
				return bContains;
			}
			catch
			{
				return true;
			}
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			this.BeginPrinting();
		}

		/// <summary>
		/// The dialog saves its own defaults; on OK they are reloaded here, though BeginPrinting
		/// reloads them again before printing.
		/// </summary>
		private void btnEditCover_Click(object sender, EventArgs e)
		{
			using (CoverSetupDialog dlg = new CoverSetupDialog())
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					this.oCoverPage = CoverSetupDialog.GetDefaultCover();
				}
			}
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void checkIncludeCover_CheckedChanged(object sender, EventArgs e)
		{
			this.btnEditCover.Enabled = this.checkIncludeCover.Checked;
			// Saved at once so the choice survives restarting the application.
			Properties.Settings.Default.IncludeCoverPage = this.checkIncludeCover.Checked;
			Properties.Settings.Default.Save();
		}

		private void directorySelector1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only entries that are DrawnDirectoryItem refill the listing; other items in the
			// selector are ignored.
			if (this.directorySelector.SelectedIndex > -1 &&
				this.directorySelector.Items[this.directorySelector.SelectedIndex] is DrawnDirectoryItem)
			{
				oDir.Fill((this.directorySelector.Items[this.directorySelector.SelectedIndex] as DrawnDirectoryItem).Directory.FullName);
			}
		}

		private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (this.dataGridNavagation.Columns[e.ColumnIndex].Name == "sizeDataGridViewTextBoxColumn")
			{
				// Sizes are stored in bytes; a negative size shows as a blank cell.
				long lBytes = (long)e.Value;
				if (lBytes < 0)
				{
					e.Value = string.Empty;
					return;
				}
				// Rounds up to whole thousands of bytes: 1 byte shows as 1 KB, 1000 as 1 KB, 1001
				// as 2 KB and 0 as 0 KB.
				lBytes = (lBytes + 999) / 1000;
				
				e.Value = lBytes.ToString() + " KB";
			}
		}

		private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		private void dataGridView1_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Double-clicking content adds the file, as the Add button does.
			this.AddSelectedFile();
		}

		private void btnAddFile_Click(object sender, EventArgs e)
		{
			this.AddSelectedFile();
		}


		private void btnRemoveFile_Click(object sender, EventArgs e)
		{
			this.RemoveActiveFile();
		}

		private void btnRemoveAll_Click(object sender, EventArgs e)
		{
			this.RemoveAllFiles();
		}

		private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// A single click only previews the row's file without adding it.
			this.PreviewUnopenedActiveItem(e.RowIndex);
		}

		private void btnAddAll_Click(object sender, EventArgs e)
		{
			this.AddAllFiles();
		}

        private void dataGridNavagation_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.AddSelectedFile();
        }

        private void dataGridNavagation_SelectionChanged(object sender, EventArgs e)
        {
            // SelectedRows lets keyboard moves through the grid preview files too.
            foreach (DataGridViewRow oRow in this.dataGridNavagation.SelectedRows)
            {
                this.PreviewUnopenedActiveItem(oRow.Index);
            }
        }

        private void listFilesToPrint_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking an entry in the print list removes it.
            this.RemoveActiveFile();
        }

		private void backToolStripButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Back throws ApplicationException when there is nowhere to go back to; that case
				// only beeps.
				this.oDir.Back();
			}
			catch (ApplicationException)
			{
				System.Media.SystemSounds.Beep.Play();
			}
		}

		private void upToolStripButton_Click(object sender, EventArgs e)
		{
			this.oDir.Up();
		}

        private void btnVertIncrease_Click(object sender, EventArgs e)
        {
            // Each zoom button changes the preview's zoom and then refreshes both read-only zoom
            // boxes.
            this.grphPreview.VZoomIn();
            UpdateZoomText();
        }

        private void btnVertDecrease_Click(object sender, EventArgs e)
        {
            this.grphPreview.VZoomOut();
            UpdateZoomText();
        }

        private void btnHorizIncrease_Click(object sender, EventArgs e)
        {
            this.grphPreview.HZoomIn();
            UpdateZoomText();
        }

        private void btnHorizDecrease_Click(object sender, EventArgs e)
        {
            this.grphPreview.HZoomOut();
            UpdateZoomText();
        }

		#endregion


		private void radSingleTrace_CheckedChanged(object sender, EventArgs e)
		{
			// The skip-event-tables option applies only to the single-trace report, so it is
			// enabled only in that mode.
			this.chkSkipEventTables.Enabled = this.radSingleTraceReport.Checked;
			// Each report handler writes its mode whenever its button's state changes, whether
			// checked or cleared; Init reads this value as 0, 1 or 2.
			Properties.Settings.Default.BatchPrint_ReportMode = 2; // Single trace
		}

		private void radSummary_CheckedChanged(object sender, EventArgs e)
		{
			Properties.Settings.Default.BatchPrint_ReportMode = 0; // Summary
		}

		private void radExpandedReport_CheckedChanged(object sender, EventArgs e)
		{
			Properties.Settings.Default.BatchPrint_ReportMode = 1; // Expanded
		}

		private void radUseGraphPos_CheckedChanged(object sender, EventArgs e)
		{
			// Writing cursors back to files is offered only when graph positions are in use, the
			// same condition BeginPrinting checks.
			this.chkUpdateFileCursor.Enabled = this.radUseGraphPos.Checked;
		}
	}
}
