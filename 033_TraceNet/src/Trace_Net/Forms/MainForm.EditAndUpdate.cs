/*
 * Handles the main window's actions for editing, saving, matching and printing traces, all working
 * on the shared trace collection mTraces and its active trace. Edit, delete, auto-event and
 * threshold actions change traces through dialogs and then call UpdateCurrentData. That method
 * rebuilds the info fields, the general info row and the event grid from one trace. Printing
 * either prints each trace with an overlay or builds a fiber optic report, which can include a
 * companion FBX file found next to the active trace. The match helpers build a wildcard from a
 * trace's file name and wavelength to find related files in the same directory.
 */
using Infragistics.Win.UltraWinGrid;
using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.Devices.OFL200.Communications;
using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;
using Jalvinor.Windows;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Trace_Net.Forms
{
	public partial class MainForm : BaseForm
	{
		#region Methods

		/// <summary>
		/// Does nothing when no traces are loaded, and shows a message and stops when no printer is
		/// installed.
		/// </summary>
		private void DoPrintActiveTrace(PrintStyle prntStyle)
		{
			if (mTraces.Count <= 0)
				return;

			if (PrinterSettings.InstalledPrinters.Count == 0)
			{
				MessageBox.Show(Trace_Net.Properties.Resources.Error_Printer_NotInstalled, Trace_Net.Properties.Resources.Error_Print_General, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// The dialog is shown only for PrintStyle.Printer; other styles pass on the dialog's
			// default PrinterSettings unchanged.
			PrintDialog prntDlg = new PrintDialog();

			if (prntStyle == PrintStyle.Printer
					&& prntDlg.ShowDialog() != DialogResult.OK)
				return;

			PrinterSettings prntSettings = prntDlg.PrinterSettings;

			// The active trace is added first so it leads the output; the loop skips it by
			// reference so it appears once. For example, traces A, B, C with B active give B, A,
			// C.
			List<CDrawnTrace> oTracesToPrint = new List<CDrawnTrace>();

			oTracesToPrint.Add((CDrawnTrace) mTraces.ActiveTrace);
			for (int i = 0; i < mTraces.Count; i++)
			{
				if (mTraces[i] != mTraces.ActiveTrace)
					oTracesToPrint.Add((CDrawnTrace) mTraces[i]);
			}

			// An application setting chooses between the per-trace overlay printout and the fiber
			// optic report.
			if (!Trace_Net.Properties.Settings.Default.Print_UseFiberOpticReport)
			{
				PrintTrace pt = new PrintTrace(oTracesToPrint.ToArray());
				pt.PrintAsGroup = false;
				pt.UseOverlay = true;

				// On this path, styles other than Preview and Printer produce no output.
				if (prntStyle == PrintStyle.Preview)
				{
					pt.PrintPreview();
				}
				else if (prntStyle == PrintStyle.Printer)
				{
					pt.Print(prntSettings);
				}
			}
			else
			{
				PrintFlowReport(prntStyle, prntSettings);
			}
		}

		/// <summary>
		/// Builds one report from all traces plus optional power meter data; any exception is
		/// logged and shown as a print error instead of propagating.
		/// </summary>
		private void PrintFlowReport(PrintStyle prntStyle, PrinterSettings prntSettings)
		{
			try
			{
				FBXFileCreator oFbxInFile = null;
				COPMDataReport oFbxInData = null;

				string sFBXInFilename = String.Empty;
				try
				{
					// The FBX name is derived from the active trace and placed in that trace's
					// directory; an UnrecognizedFormatException leaves the name empty, so the
					// report is built without meter data.
					string sCurrentDirectory = Path.GetDirectoryName(this.mTraces.ActiveTrace.Filename);
					sFBXInFilename = Path.Combine(sCurrentDirectory, FBXHelper.CreateBaseFBXFileName(this.mTraces.ActiveTrace));
				}
				catch (UnrecognizedFormatException)
				{
				}


				// Only an existing file is opened, and a read failure resets the data to null, so
				// the report then proceeds as if no file existed.
				if (sFBXInFilename != String.Empty && File.Exists(sFBXInFilename))
				{
					try
					{
						oFbxInFile = new FBXFileCreator();
						oFbxInData = new COPMDataReport();
						oFbxInFile.Open(oFbxInData, sFBXInFilename);
					}
					catch (Exception ex)
					{
						ExceptionHandler.Log(ex);
						oFbxInData = null;
					}
				}

				FiberOpticTestReport ofotr = new FiberOpticTestReport(mTraces, oFbxInData);

				// Preview wraps the report document in a dialog that is disposed once closed;
				// styles other than Preview, PDF and Debug print directly with the given settings.
				if (prntStyle == PrintStyle.Preview)
				{
					using (PrintPreviewDialog dlg = new PrintPreviewDialog { ShowIcon = false, Document = ofotr.PrintPreview(prntSettings) })
					{
						dlg.ShowDialog();
					}
				}
				else if (prntStyle == PrintStyle.PDF ||
						prntStyle == PrintStyle.Debug)
				{
				}
				else
				{
					ofotr.Print(prntSettings);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.Log(ex);
				MessageBox.Show(Trace_Net.Properties.Resources.Error_Print,
								Trace_Net.Properties.Resources.Error_Print_General, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// The dialog works on the whole collection; the display is refreshed from the active trace
		/// whatever the dialog returns.
		/// </summary>
		private void DoEditTrace()
		{
			using (Form dlg = new TraceEditDialog(mTraces))
			{
				dlg.ShowDialog();
			}
			UpdateCurrentData(mTraces.ActiveTrace);
		}

		/// <summary>
		/// Opens one edit dialog per selected grid row, using the row index directly as the index
		/// into the active trace's event list. The display is refreshed after each confirmed
		/// dialog.
		/// </summary>
		private void DoEditCurrentEvent()
		{
			foreach (UltraGridRow row in tblEvents.Selected.Rows)
			{
				Jalvinor.CF.OTDR.Logic.CEvent oCurrentEvent = mTraces.ActiveTrace.Events[row.Index];
				AddEventsDialog dlg = new AddEventsDialog(oCurrentEvent);

				dlg.Text = Trace_Net.Properties.Resources.Header_EditEvent;

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					UpdateCurrentData(mTraces.ActiveTrace);
				}
			}
			// The grid is redrawn once after all dialogs, even if every one was cancelled.
			tblEvents.Refresh();
		}

		/// <summary>
		/// Asks for confirmation for each selected row and deletes confirmed events one at a time,
		/// while the grid rows keep their original indices until the final refresh.
		/// </summary>
		private void DoDeleteCurrentEvent()
		{
			// Holds the original grid indices of events already deleted; each one below the
			// current row shifts its event index down by one. Example: rows 2 and 5 confirmed, so
			// row 2 removes event 2, then row 5 finds one smaller removed index and removes event
			// 4. Any iteration order works.
			List<int> removedIndices = new List<int>();
			foreach (UltraGridRow row in tblEvents.Selected.Rows)
			{
				int nIndex = row.Index;
				foreach (int nRemoved in removedIndices)
				{
					if (nRemoved < row.Index)
						nIndex--;
				}
				Jalvinor.CF.OTDR.Logic.CEvent oCurrentEvent = mTraces.ActiveTrace.Events[nIndex];
				// The prompt shows the one-based grid position, not the adjusted event index.
				DialogResult dlgresult = MessageBox.Show(
						String.Format(Trace_Net.Properties.Resources.Warn_DeleteEvent, row.Index + 1, oCurrentEvent.Location.ToString(true, true)),
						Trace_Net.Properties.Resources.Warn_EventDeletion,
						MessageBoxButtons.YesNo);

				if (dlgresult == DialogResult.Yes)
				{
					// Only the most recently deleted event and its adjusted index are kept as the
					// backup; UpdateCurrentData enables the restore menu item from moBackupEvent.
					mnBackupLocation = nIndex;
					moBackupEvent = oCurrentEvent;

					mTraces.ActiveTrace.Events.RemoveAt(nIndex);
					removedIndices.Add(row.Index);
				}
			}
			// A single refresh after the loop rebuilds the grid so row indices match the shortened
			// event list again.
			UpdateCurrentData(mTraces.ActiveTrace);
		}

		/// <summary>
		/// Saves to the trace's current file name; both overloads end in General.SaveFile.
		/// </summary>
		private static void DoSave(CTrace oTraceToSave)
		{
			DoSave(oTraceToSave, oTraceToSave.Filename);
		}

		private static void DoSave(CTrace oTraceToSave, string sFileName)
		{
			General.SaveFile(oTraceToSave, sFileName);
		}

		/// <summary>
		/// Saves each trace whose mode equals eMode, each to its own file name.
		/// </summary>
		private void DoSaveAll(TraceModes eMode)
		{
			foreach (CDrawnTrace trace in mTraces)
			{
				if (trace.TraceMode == eMode)
				{
					DoSave(trace);
				}
			}
		}

		/// <summary>
		/// After the dialog is confirmed, reruns event detection, loss rollup and the link loss and
		/// ORL calculation on primary traces. A failure on one trace shows a message naming its
		/// file and moves on to the next trace.
		/// </summary>
		private void DoAutoEvents()
		{
			AutoEventsDialog dlg;
			int nLinkLoss = 0, nORL = 0;
			try
			{
				dlg = new AutoEventsDialog(mTraces);
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					foreach (CDrawnTrace trace in mTraces)
					{
						try
						{
							// Suspending before the mode check keeps each suspend paired with the
							// resume in the finally block, including for skipped or failing
							// traces.
							trace.SuspendChangedEvent();
							if (trace.TraceMode == TraceModes.Primary ||
									trace.TraceMode == TraceModes.Primary)
							{
								trace.AutoEvents();
								trace.RollupLosses();
								Jalvinor.CF.OTDR.Logic.AutoEvents.CalcLinkLossAndORL(trace, out nLinkLoss, out nORL);
							}
							continue;
						}
						catch (Exception ex)
						{
							ExceptionHandler.Log(ex);
							String sMessage =
									String.Format(Trace_Net.Properties.Resources.Err_AutoEventsFailed,
													Path.GetFileName(trace.Filename), ex.Message);
							MessageBox.Show(sMessage,
											Trace_Net.Properties.Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						finally
						{
							trace.ResumeChangeEvent();
						}
					}
				}
				// The refresh runs even when the dialog is cancelled.
				UpdateCurrentData(mTraces.ActiveTrace);
			}
			catch (ArgumentException)
			{
				// Any ArgumentException raised in the outer try and not handled per trace,
				// including one from the dialog's constructor, ends up here as the baseline error
				// message.
				MessageBox.Show(Trace_Net.Properties.Resources.Error_AutoEventsBaseline);
			}
		}

		/// <summary>
		/// Lets the user pick a .sor path and saves there; cancelling saves nothing, and this code
		/// does not change the trace's Filename.
		/// </summary>
		private static void DoSaveAs(CTrace oTraceToSave)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "OTDR File (*.sor)|*.sor";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				DoSave(oTraceToSave, dlg.FileName);
			}
		}

		/// <summary>
		/// Dispatches on the detected file format; an unknown format and an unrecognized file both
		/// reach the caller as ArgumentException.
		/// </summary>
		private static FileInfo[] DoFindMatch(string sFileName)
		{
			try
			{
				switch (OTDRUtil.GetOTDRFileFormat(sFileName))
				{
					case OTDRFileFormat.M600:
						return DoFindM600Match(sFileName);
					case (OTDRFileFormat.SOR):
						return DoFindSORMatch(sFileName);
					default:
						throw new ArgumentException("Unknown OTDR File format");
				}
			}
			catch (UnrecognizedFormatException)
			{
				throw new ArgumentException("Unknown OTDR File format");
			}
		}

		/// <summary>
		/// Opens the trace only to read its wavelength, then looks in the same directory for files
		/// sharing every underscore-separated part of the name except the last.
		/// </summary>
		private static FileInfo[] DoFindSORMatch(string sFileName)
		{
			if (File.Exists(sFileName))
			{
				CTrace oCurrentTrace = General.OpenFile(sFileName, true);
				FileInfo fInfo = new FileInfo(sFileName);

				// Example: "site_01_m01.sor" at 1550 nm splits into site, 01 and m01; dropping the
				// last part and appending the band gives "site_01_s??.sor". A name with no
				// underscore gives only "s??.sor". Replace is case-sensitive, so an uppercase
				// extension stays in the name.
				string[] first = fInfo.Name.Replace(".sor", String.Empty).Split('_');

				string newwild = String.Empty;
				for (int i = 0; i < first.Length - 1; i++)
				{
					newwild += first[i] + "_";
				}

				// A wavelength above 1300 selects the s pattern; 1300 itself and below select m.
				if (oCurrentTrace.Wavelength > 1300)
					newwild += "s??.sor";
				else
					newwild += "m??.sor";

				if (newwild != String.Empty)
				{

					List<FileInfo> otdrfiles = new List<FileInfo>();

					// The original file is added only when nothing matched, so a successful call
					// never returns an empty array.
					FileInfo[] thesefiles = fInfo.Directory.GetFiles(newwild);

					foreach (FileInfo ninfo in thesefiles)
					{
						otdrfiles.Add(ninfo);
					}

					if (otdrfiles.Count == 0)
					{
						otdrfiles.Add(fInfo);
					}

					return otdrfiles.ToArray();
				}

				throw new ArgumentException("No Match Found.");
			}
			else
				throw new FileNotFoundException("Unable to find matching file.", sFileName);
		}

		/// <summary>
		/// Same search for M600 files, where the band letter sits in the extension. For example,
		/// "link7.m01" at 1550 nm gives the pattern "link7.s??".
		/// </summary>
		private static FileInfo[] DoFindM600Match(string sFileName)
		{
			if (File.Exists(sFileName))
			{
				CTrace oCurrentTrace = General.OpenFile(sFileName, true);
				FileInfo fInfo = new FileInfo(sFileName);
				// Replace removes every occurrence of the extension text in the name, not just the
				// trailing one.
				string newwild = fInfo.Name.Replace(Path.GetExtension(sFileName), String.Empty);
				string tempWild = newwild;

				if (oCurrentTrace.Wavelength > 1300)
					tempWild += ".s??";
				else
					tempWild += ".m??";

				if (tempWild != String.Empty)
				{
					List<FileInfo> otdrfiles = new List<FileInfo>();

					FileInfo[] thesefiles = fInfo.Directory.GetFiles(tempWild);

					foreach (FileInfo ninfo in thesefiles)
					{
						otdrfiles.Add(ninfo);
					}

					if (otdrfiles.Count == 0)
					{
						otdrfiles.Add(fInfo);
					}

					return otdrfiles.ToArray();
				}

				throw new ArgumentException("No Match Found.");
			}
			else
				throw new FileNotFoundException("Unable to find matching file.", sFileName);
		}

		/// <summary>
		/// The display is refreshed only when the recalculation dialog is confirmed with OK.
		/// </summary>
		private void DoEvaluateThresholds()
		{
			Form dlg = new ReCalcForm(mTraces);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				UpdateCurrentData(mTraces.ActiveTrace);
			}
		}

		/// <summary>
		/// Shows the positions of cursors 0 and 1 and their span in current units, then the loss
		/// and reflectance of the LSA line for the graph's mode. The active trace needs at least
		/// two cursors.
		/// </summary>
		private void UpdateCursorData()
		{
			if (mTraces.ActiveTrace != null)
			{
				lblAData.Text = String.Format(
						Trace_Net.Properties.Resources.Message_DistanceAndUnit,
						mTraces.ActiveTrace.Cursors[0].Location.InCurrentUnits.ToString(",0.#"),
						GetLocalizedShortDistanceUnit(mTraces.ActiveTrace.DistanceUnits));
				lblAData.Refresh();

				lblBData.Text = String.Format(
						Trace_Net.Properties.Resources.Message_DistanceAndUnit,
						mTraces.ActiveTrace.Cursors[1].Location.InCurrentUnits.ToString(",0.#"),
						GetLocalizedShortDistanceUnit(mTraces.ActiveTrace.DistanceUnits));
				lblBData.Refresh();

				// The span is cursor 1 minus cursor 0, so it is negative when cursor 1 lies before
				// cursor 0.
				TraceSpan span = mTraces.ActiveTrace.Cursors[1].Location - mTraces.ActiveTrace.Cursors[0].Location;
				lblABData.Text = String.Format(
						Trace_Net.Properties.Resources.Message_DistanceAndUnit,
						span.InCurrentUnits.ToString(",0.#"),
						GetLocalizedShortDistanceUnit(mTraces.ActiveTrace.DistanceUnits));
				lblABData.Refresh();

				if (cTraceMainGraph.LSALine != null)
				{
					float sngLoss = cTraceMainGraph.LSALine.CalculateLSALoss();
					double nReflectance = cTraceMainGraph.LSALine.CalculateReflectance();

					switch (cTraceMainGraph.LSAMode)
					{
						case LSAModes.TwoPoint:
							// Single.CompareTo treats NaN as equal to NaN, so this test is a NaN
							// check; a NaN loss shows the warning text instead of a number.
							if (sngLoss.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										sngLoss.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text = Trace_Net.Properties.Resources.Warn_No_InsertionLoss;
							lblInsertionLossData.Refresh();
							break;
						// Only Single and End modes write reflectance text; the other modes leave
						// the previous reflectance label text unchanged.
						case LSAModes.Single:
							if (sngLoss.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										sngLoss.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text = Trace_Net.Properties.Resources.Warn_No_InsertionLoss;

							if (nReflectance.CompareTo(Double.NaN) != 0)
								lblReflectanceData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										nReflectance.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
							else
								lblReflectanceData.Text = Trace_Net.Properties.Resources.Warn_No_Reflectance;
							lblReflectanceData.Refresh();
							lblInsertionLossData.Refresh();
							break;
						case LSAModes.Multiple:
							if (sngLoss.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										sngLoss.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text = Trace_Net.Properties.Resources.Warn_No_InsertionLoss;
							lblInsertionLossData.Refresh();
							break;
						// Attenuation labels the same loss value in dB per kilometre instead of
						// dB.
						case LSAModes.Attenuation:
							if (sngLoss.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										sngLoss.ToString("#0.00"),
										Trace_Net.Properties.Resources.Unit_dBPerKm);
							else
								lblInsertionLossData.Text = Trace_Net.Properties.Resources.Warn_No_InsertionLoss;
							lblReflectanceData.Refresh();
							lblInsertionLossData.Refresh();
							break;
						case LSAModes.Start:
							if (sngLoss.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										sngLoss.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text = Trace_Net.Properties.Resources.Warn_No_InsertionLoss;
							lblInsertionLossData.Refresh();
							break;
						case LSAModes.End:
							if (sngLoss.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										sngLoss.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text = Trace_Net.Properties.Resources.Warn_No_InsertionLoss;

							if (nReflectance.CompareTo(Double.NaN) != 0)
								lblReflectanceData.Text = String.Format(
										Trace_Net.Properties.Resources.Format_DistAndUnit,
										nReflectance.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
							else
								lblReflectanceData.Text = Trace_Net.Properties.Resources.Warn_No_Reflectance;
							lblReflectanceData.Refresh();
							lblInsertionLossData.Refresh();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the form from oCurrentTrace while mbLoading is true; the outer finally clears
		/// mbLoading even when an exception escapes. Errors inside the inner block are logged and
		/// shown, and menus are still enabled and the first row selected afterwards.
		/// </summary>
		private void UpdateCurrentData(CTrace oCurrentTrace)
		{
			try
			{
				if (mTraces.Count > 0)
				{
					try
					{
						mbLoading = true;

						// The dirty flag is captured so it can be restored after the refresh,
						// which also writes DistanceUnits onto the trace.
						bool bIsDirty = oCurrentTrace.IsDirty;

						// The cast needs a CDrawnTrace; any other type throws and is handled by
						// the inner catch.
						CDrawnTrace oCurrentDrawnTrace = (CDrawnTrace) oCurrentTrace;

						Color clrLinkLoss = Color.White;
						Color clrORL = Color.White;

						// Applies the saved distance unit setting to the trace itself, so every
						// distance shown below uses it.
						oCurrentTrace.DistanceUnits = (DistanceUnitTypes) Trace_Net.Properties.Settings.Default.DistanceUnit;

						//Update the General Info Screen
						txtDate.Text = oCurrentTrace.TimeStamp.Date.ToString("dd-MMM-yyyy");
						txtFiber.Text = oCurrentTrace.FiberNumber.ToString();
						txtCableID.Text = oCurrentTrace.CableID;
						txtWavelength.Text = String.Format(
								Trace_Net.Properties.Resources.Message_DistanceAndUnit,
								oCurrentTrace.Wavelength, Trace_Net.Properties.Resources.Unit_Nanometer);
						txtPulsewidth.Text = String.Format(
								Trace_Net.Properties.Resources.Message_DistanceAndUnit,
								oCurrentTrace.PulseWidth,
								Trace_Net.Properties.Resources.Unit_Nanosecond);
						txtRange.Text = String.Format(
								Trace_Net.Properties.Resources.Message_DistanceAndUnit,
								oCurrentTrace.Range.InCurrentUnits.ToString("#0.00"),
								oCurrentTrace.Range.DistanceUnitsAbbrev);
						// Uses the spacing of the first pulse-width section. It is shown in feet
						// for any imperial unit and in meters otherwise, even when the main unit
						// is kilometres or miles.
						IORDistance oDataPoint = new IORDistance(oCurrentTrace.PWSections[0].DataPointSpacing, oCurrentTrace.IOR);

						switch (oCurrentTrace.DistanceUnits)
						{
							case DistanceUnitTypes.Miles:
							case DistanceUnitTypes.Kilofeet:
							case DistanceUnitTypes.Feet:
								oDataPoint.DistanceUnits = DistanceUnitTypes.Feet;
								break;
							default:
								oDataPoint.DistanceUnits = DistanceUnitTypes.Meters;
								break;
						}
						txtDataPoint.Text = String.Format(
								Trace_Net.Properties.Resources.Message_DistanceAndUnit,
								oDataPoint.InCurrentUnits.ToString(),
								oDataPoint.DistanceUnitsAbbrev);
						txtAverage.Text = oCurrentTrace.NumberOfAverages.ToString();
						txtIndex.Text = oCurrentTrace.IOR.ToString("#0.0000");
						txtBackScatter.Text = String.Format(
								Trace_Net.Properties.Resources.Format_DistAndUnit,
								oCurrentTrace.BackscatterCoef.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
						txtReflThresh.Text = String.Format(
								Trace_Net.Properties.Resources.Format_DistAndUnit,
								oCurrentTrace.ReflThreshold.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
						txtLossThresh.Text = String.Format(
								Trace_Net.Properties.Resources.Format_DistAndUnit,
								oCurrentTrace.LossThreshold.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
						txtEndThresh.Text = String.Format(
								Trace_Net.Properties.Resources.Format_DistAndUnit,
								oCurrentTrace.EndThreshold.ToString("#0.00"), Trace_Net.Properties.Resources.Unit_dB);
						txtModuleID.Text = oCurrentTrace.MainFrameID;
						txtTestedBy.Text = oCurrentTrace.Operator;
						txtOperator2.Text = oCurrentTrace.Operator2;
						txtCompany.Text = oCurrentTrace.CompanyName;
						txtTraceComment.Text = oCurrentTrace.Comment;
						txtFarSite.Text = oCurrentTrace.FarSite;
						txtTestSite.Text = oCurrentTrace.NearSite;
						txtOtdrLoc.Text = oCurrentTrace.OTDRLocation;

						//Update the General Info Table
						dataSourceGeneralInfo.Rows.Clear();
						// Columns: event count, overall verdict, link loss, link ORL and link
						// length.
						object[] RowData = new object[5];
						RowData[0] = oCurrentTrace.Events.Count;

						// Any Fail wins, then Marginal, then Pass; if neither state matches, the
						// verdict stays null. Cell colours stay white when no link threshold is in
						// use.
						if (oCurrentDrawnTrace.UsePassLinkThreshold || oCurrentDrawnTrace.UseMarginalLinkThreshold)
						{
							if (oCurrentDrawnTrace.LinkLossThresholdState == ThresholdStates.Fail
									|| oCurrentDrawnTrace.LinkORLThresholdState == ThresholdStates.Fail)
								RowData[1] = Trace_Net.Properties.Resources.Trace_Fail;
							else if (oCurrentDrawnTrace.LinkLossThresholdState == ThresholdStates.Marginal
									|| oCurrentDrawnTrace.LinkORLThresholdState == ThresholdStates.Marginal)
								RowData[1] = Trace_Net.Properties.Resources.Trace_Marginal;
							else if (oCurrentDrawnTrace.LinkLossThresholdState == ThresholdStates.Pass
									|| oCurrentDrawnTrace.LinkORLThresholdState == ThresholdStates.Pass)
								RowData[1] = Trace_Net.Properties.Resources.Trace_Pass;

							switch (oCurrentDrawnTrace.LinkLossThresholdState)
							{
								case ThresholdStates.Pass:
									clrLinkLoss = clrPass;
									break;
								case ThresholdStates.Fail:
									clrLinkLoss = clrFail;
									break;
								case ThresholdStates.Marginal:
									clrLinkLoss = clrMarginal;
									break;
							}
							switch (oCurrentDrawnTrace.LinkORLThresholdState)
							{
								case ThresholdStates.Pass:
									clrORL = clrPass;
									break;
								case ThresholdStates.Fail:
									clrORL = clrFail;
									break;
								case ThresholdStates.Marginal:
									clrORL = clrMarginal;
									break;
							}
						}

						// The loss appears only when the two marks differ; otherwise the cell
						// stays null. The value is divided by 1000 before display, so 2345 shows
						// as "2.35". A leading "* " flags a missing launch or receive cable.
						if (oCurrentTrace.LinkLossMark1 != oCurrentTrace.LinkLossMark2)
						{
							if (!oCurrentDrawnTrace.LaunchCable || !oCurrentDrawnTrace.ReceiveCable)
								RowData[2] = "* ";
							RowData[2] += String.Format(
									Trace_Net.Properties.Resources.Message_DistanceAndUnit,
									(oCurrentTrace.LinkLoss / 1000.0F).ToString("#0.00"),
									Trace_Net.Properties.Resources.Unit_dB);
						}
						// The ORL column follows the same rules as link loss, using its own pair
						// of marks.
						if (oCurrentTrace.LinkORLMark1 != oCurrentTrace.LinkORLMark2)
						{
							if (!oCurrentDrawnTrace.LaunchCable || !oCurrentDrawnTrace.ReceiveCable)
								RowData[3] = "* ";
							RowData[3] += String.Format(
									Trace_Net.Properties.Resources.Message_DistanceAndUnit,
									(oCurrentTrace.LinkORL / 1000.0F).ToString("#0.00"),
									Trace_Net.Properties.Resources.Unit_dB);
						}
						RowData[4] = String.Format(
								Trace_Net.Properties.Resources.Message_DistanceAndUnit,
								oCurrentTrace.LinkLength.InCurrentUnits.ToString("#0.0#"),
								oCurrentTrace.LinkLength.DistanceUnitsAbbrev);
						Infragistics.Win.UltraWinDataSource.UltraDataRow oRow = dataSourceGeneralInfo.Rows.Add(RowData);

						//Update the Event Table
						dataSourceEvents.Rows.Clear();
						// FormatEvent is called once per event, in event-list order.
						for (int i = 0; i < oCurrentTrace.Events.Count; i++)
						{
							FormatEvent(oCurrentTrace, oCurrentTrace.Events[i], i);
						}

						if (oCurrentTrace.Events.Count > 0 &&
								tblGeneralInfo.Rows.Count > 0)
						{
							// Each icon column is hidden when neither of its thresholds is used.
							// The colours go to the row just added, and a failure there is only
							// logged.
							if (tblGeneralInfo.Rows.Count > 0 && tblGeneralInfo.Rows[0] != null)
							{
								tblGeneralInfo.Rows[0].Band.Columns["LinkLossIcon"].Hidden =
										(!oCurrentDrawnTrace.UsePassLinkThreshold && !oCurrentDrawnTrace.UseMarginalLinkThreshold);
							}
							if (tblEvents.Rows.Count > 0 && tblEvents.Rows[0] != null)
							{
								tblEvents.Rows[0].Band.Columns["ThresholdIcon"].Hidden =
										(!oCurrentTrace.UsePassEventThreshold && !oCurrentDrawnTrace.UseMarginalEventThreshold);
								try
								{
									tblGeneralInfo.Rows[oRow.Index].Cells["LinkLoss"].Appearance.BackColor = clrLinkLoss;
									tblGeneralInfo.Rows[oRow.Index].Cells["LinkORL"].Appearance.BackColor = clrORL;
								}
								catch (Exception ex)
								{
									ExceptionHandler.Log(ex);
								}
							}
						}
						cTraceMainGraph.GridColor = Trace_Net.Properties.Settings.Default.ColorGridLines;
						cTraceMainGraph.GridStyle = (GridLineStyles) Trace_Net.Properties.Settings.Default.StyleGridLines;
						DoColorSetup();
						// Restores the dirty flag so a display refresh alone does not change it.
						oCurrentTrace.IsDirty = bIsDirty;
					}
					catch (Exception ex)
					{
						ExceptionHandler.Log(ex);
						MessageBox.Show(ex.ToString());
					}

					EnableMenus();
					try
					{
						// Selects the first event row; the exception thrown when the grid is empty
						// is ignored.
						tblEvents.Rows[0].Selected = true;
					}
					catch
					{
					}
				}
				else
				{
					// With no traces loaded, the fields are cleared and the menus disabled.
					ClearCurrentData();
					DisableMenus();
				}

				// The restore item is enabled exactly when a deleted event is held in
				// moBackupEvent.
				if (moBackupEvent != null)
				{
					restoreEventToolStripMenuItem.Enabled = true;
				}
				else
				{
					restoreEventToolStripMenuItem.Enabled = false;
				}

				// The graph's axes and view are reset after every refresh, whether or not traces
				// are loaded.
				cTraceMainGraph.ResetHorizontal();
				cTraceMainGraph.ResetVertical();
				cTraceMainGraph.Reset();
			}
			finally
			{
				mbLoading = false;
			}
		}

		/// <summary>
		/// Maps a unit to its localized short label; any unit not listed returns an empty string.
		/// </summary>
		private static String GetLocalizedShortDistanceUnit(DistanceUnitTypes dUnit)
		{

			string sResult = string.Empty;
			switch (dUnit)
			{
				case DistanceUnitTypes.Kilometers:
					sResult = Trace_Net.Properties.Resources.DistaceUnit_KilometerShort;
					break;
				case DistanceUnitTypes.Miles:
					sResult = Trace_Net.Properties.Resources.DistanceUnit_Miles_Short;
					break;
				case DistanceUnitTypes.Kilofeet:
					sResult = Trace_Net.Properties.Resources.DistanceUnit_Kilofeet_Short;
					break;
				case DistanceUnitTypes.Meters:
					sResult = Trace_Net.Properties.Resources.DistanceUnit_Meter_Short;
					break;
				case DistanceUnitTypes.Millimeters:
					sResult = Trace_Net.Properties.Resources.DistanceUnit_Millimeter_Short;
					break;
				case DistanceUnitTypes.Feet:
					sResult = Trace_Net.Properties.Resources.DistanceUnit_Feet_Short;
					break;
			}

			return sResult;
		}
		#endregion Methods
	}
}
