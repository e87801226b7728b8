/*
 * Handles the main form's menu, tab, splitter and grid events for trace viewing. Most handlers
 * pass straight on to the form's Do* methods or to the cTraceMainGraph control. They share the
 * active trace in mTraces, the backup event fields used by restore, the mbLoading flag and the
 * toolTipManager. The grid handlers translate mouse positions into rows or cells and then either
 * move the graph or set explanatory tooltips on cells marked with an asterisk.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.Devices.OFL200.Communications;
using Jalvinor.Reporting;
using Jalvinor.Windows;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;

namespace Trace_Net.Forms
{
    public partial class MainForm : BaseForm
    {
        #region Stupid Generics
        /// <summary>
        /// Puts moBackupEvent back into the active trace's events at mnBackupLocation and refreshes
        /// the display.
        /// </summary>
        private void restoreEventToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bool bHasLevelInfo = mTraces.ActiveTrace.Events.HasLevelInfo;
			// HasLevelInfo is forced true for the insert and the refresh, and the saved value is
			// written back afterwards so the trace keeps its own setting.
			mTraces.ActiveTrace.Events.HasLevelInfo = true;

			mTraces.ActiveTrace.Events.Insert(mnBackupLocation, moBackupEvent);
			// The backup is used up here: after one restore the field no longer holds the event.
			moBackupEvent = null;
			UpdateCurrentData(mTraces.ActiveTrace);

			mTraces.ActiveTrace.Events.HasLevelInfo = bHasLevelInfo;
		}

		private void deleteAllEventsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoDeleteAllEvents(mTraces.ActiveTrace);
		}

		private void previousEventToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoPreviousEvent();
		}

		private void restoreLSADefaultsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.cTraceMainGraph.ResetLSA();
			// Confirms the reset to the user only after ResetLSA has returned.
			MessageBox.Show(Properties.Resources.Message_LSARestored, Properties.Resources.Header_LSA);
		}

		private void deleteEventToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoDeleteCurrentEvent();
		}

		private new void editCommentToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoEditCurrentEvent();
		}

		private void zoomInVerticallyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.cTraceMainGraph.VZoomIn();
		}

		private void zoomOutVerticallyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.cTraceMainGraph.VZoomOut();
		}

		private void zoomInHorizontallyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.cTraceMainGraph.HZoomIn();
		}

		private void zoomOutHorizontallyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.cTraceMainGraph.HZoomOut();
		}

		private void reZoomToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.cTraceMainGraph.ReZoom();
		}

		private void unZoomToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.cTraceMainGraph.UnZoom();
		}

		private void aBCursorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoSwapCursor();
		}

		private void viewToolbarTextItem_Click(object sender, EventArgs e)
		{
			// Changing Checked raises CheckedChanged, so the menu bar is rebuilt through the
			// handler below, and the choice persists to user settings.
			viewToolbarTextItem.Checked = !viewToolbarTextItem.Checked;
			Properties.Settings.Default.ToolbarDisplayText = viewToolbarTextItem.Checked;
			Properties.Settings.Default.Save();
		}

		private void viewToolbarTextItem_CheckedChanged(object sender, EventArgs e)
		{
			// Rebuilds the menu bar whenever the check state changes, whether from a click or from
			// code.
			this.DoMenuBarSetup(viewToolbarTextItem.Checked);
		}

		private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (Form oSettingsDialog = new SettingsDialog())
			{
				if (oSettingsDialog.ShowDialog() == DialogResult.OK)
				{
					// Re-initialises from the new settings only when the dialog returns OK;
					// cancelling leaves the form untouched.
					this.DoInit();
					// ActiveTraceIndex of -1 means no trace is loaded, so there is nothing to
					// refresh.
					if (mTraces.ActiveTraceIndex > -1)
					{
						this.UpdateCurrentData(mTraces.ActiveTrace);
					}
				}
			}
		}

		private void selectLanguageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (Form oLanguageDlg = new UpdateLanguageDialog())
			{
				oLanguageDlg.ShowDialog();
			}
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (InfoDialog oInfoDlg = new InfoDialog())
			{
				oInfoDlg.ShowDialog();
			}
		}

		private void stichTracesToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void dNTTestThresholdsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoEvaluateThresholds();
		}

		private void dNTDebugPrintToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The debug, printer and PDF menu items share one print routine and differ only in the
			// PrintStyle passed.
			this.DoPrintActiveTrace(PrintStyle.Debug);
		}

		private void dNTPrintExToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoPrintActiveTrace(PrintStyle.Printer);
		}

		private void dNTExportToExpierementalSecretFormatToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoPrintActiveTrace(PrintStyle.PDF);
		}

		private void twoPointToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Each LSA menu item selects one LSAModes value for DoSwitchLSA.
			this.DoSwitchLSA(LSAModes.TwoPoint);
		}

		private void singleEventToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoSwitchLSA(LSAModes.Single);
		}

		private void multipleEventToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoSwitchLSA(LSAModes.Multiple);
		}

		private void fiberAttenuationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoSwitchLSA(LSAModes.Attenuation);
		}

		private void startToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoSwitchLSA(LSAModes.Start);
		}

		private void endToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DoSwitchLSA(LSAModes.End);
		}

		private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void splitter1_DoubleClick(object sender, EventArgs e)
		{
			// Double-clicking a splitter toggles the visibility of the panel beside it.
			pnlData.Visible = !pnlData.Visible;
		}

		private void splitter2_DoubleClick(object sender, EventArgs e)
		{
			pnlEvents.Visible = !pnlEvents.Visible;
		}

		private void tabControl1_Enter(object sender, EventArgs e)
		{
			this.cTraceMainGraph.Focus();
		}

		private void tabControlTraces_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
		{
			if (tabControlTraces.SelectedTab != null)
			{
				// The tab's position is used directly as the trace index, so tab order must match
				// the order of traces in mTraces.
				mTraces.ActiveTraceIndex = tabControlTraces.SelectedTab.Index;
			}
		}

		private void tabControlTraces_KeyDown(object sender, KeyEventArgs e)
		{
			//Remove arrow key function for tab control.  
			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
			{
				e.Handled = true;
			}
		}
		#endregion

		void MainForm_ForceOpenFile(string sFileName)
		{
			// The filtered flag is cleared before opening, so the newly opened primary trace does
			// not inherit the earlier filter state.
			this.mbFiltered = false;
			this.DoOpenTrace(sFileName, TraceModes.Primary);
			// Brings this form to the foreground after the file is opened.
			this.Activate();
		}

		private void weblinkWebsiteLinks_MenuItemClicked(object sender, EventArgs e)
		{
			try
			{
				((Weblink)sender).Launch();
			}
			catch (System.Exception oEx)
			{
				// A failed launch is logged, then the resource message is shown together with the
				// exception text.
				ExceptionHandler.Log(oEx);
				MessageBox.Show(string.Format("{0}\n\n{1}", Properties.Resources.Error_UserGuide, oEx.Message));
			}
		}

		private void weblinkUserGuides_MenuItemClicked(object sender, EventArgs e)
		{
			try
			{
				((Weblink)sender).Launch();
			}
			catch (System.Exception oEx)
			{
				ExceptionHandler.Log(oEx);
				// Unlike the website handler, only the resource message is shown, without the
				// exception text.
				MessageBox.Show(Properties.Resources.Error_UserGuide);
			}
		}

		private void ultraGrid1_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			// Selection changes made while data is loading are ignored, so filling the grid does
			// not move the graph.
			if (!mbLoading)
			{
				foreach (UltraGridRow row in tblEvents.Selected.Rows)
				{
					// Grid row index is used as the event index, so rows must stay in the same
					// order as the active trace's events; with several rows selected the graph
					// ends on the last one.
					this.cTraceMainGraph.MoveToEvent(mTraces.ActiveTrace.Events[row.Index].Location);
				}
			}
		}

		private void ultraGrid1_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// A right click selects the row under the pointer first, so any following action
				// works on that row rather than the previous selection.
				Infragistics.Win.UIElement oEl = tblEvents.DisplayLayout.UIElement.ElementFromPoint(e.Location);
				UltraGridRow row = (UltraGridRow)oEl.GetContext(typeof(UltraGridRow));
				// Clicks outside any row leave the current selection as it was.
				if (row != null)
				{
					tblEvents.Selected.Rows.Clear();
					row.Activate();
					tblEvents.Selected.Rows.Add(row);
				}
			}
		}

		private void tblEvents_MouseUp(object sender, MouseEventArgs e)
		{

		}

		private void ultraGrid1_Resize(object sender, EventArgs e)
		{
			try
			{
				// Tests the form's size, not the grid's: an 800 x 600 form gets a vertical
				// scrollbar only, while 1280 x 600 fails the width test and gets both.
				if (this.Height < 768 && this.Width < 1024)
				{
					tblEvents.DisplayLayout.Scrollbars = Scrollbars.Vertical;
				}
				else
				{
					tblEvents.DisplayLayout.Scrollbars = Scrollbars.Both;
				}
			}
			catch (System.Exception oEx)
			{
				ExceptionHandler.Log(oEx);
			}
		}

		private void ultraGrid1_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				Infragistics.Win.UIElement oEl = tblEvents.DisplayLayout.UIElement.ElementFromPoint(e.Location);
				if (oEl != null)
				{
					UltraGridRow row = (UltraGridRow)oEl.GetContext(typeof(UltraGridRow));
					if (row != null)
					{
						// An asterisk in the AttenBefore cell marks an attenuation value that
						// could not be calculated.
						if (row.Cells["AttenBefore"].Text.Contains("*"))
						{
							// The tip is set only while it is empty, so moving within marked rows
							// does not reset it on every mouse move.
							if (toolTipManager.GetToolTip(tblEvents) == string.Empty)
							{
								toolTipManager.SetToolTip(tblEvents, Properties.Resources.Error_AttenuationCalc);
							}
						}
						else
						{
							// Unmarked rows and areas outside rows clear the tip; when no UI
							// element is found the tip is left unchanged.
							toolTipManager.SetToolTip(tblEvents, string.Empty);
						}
					}
					else
					{
						toolTipManager.SetToolTip(tblEvents, string.Empty);
					}
				}
			}
			catch (System.Exception oEx)
			{
				ExceptionHandler.Log(oEx);
			}
		}

		private void ultraGrid2_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				Infragistics.Win.UIElement oEl = tblGeneralInfo.DisplayLayout.UIElement.ElementFromPoint(e.Location);
				if (oEl != null)
				{
					UltraGridCell cell = (UltraGridCell)oEl.GetContext(typeof(UltraGridCell));
					if (cell != null)
					{
						// Any cell containing an asterisk gets a tip that names which reference
						// cable the active trace lacks.
						if (cell.Text.Contains("*"))
						{
							if (toolTipManager.GetToolTip(tblGeneralInfo) == string.Empty)
							{
								if (!mTraces.ActiveTrace.ReceiveCable && !mTraces.ActiveTrace.LaunchCable)
								{
									// Neither cable gives the combined message; otherwise the
									// launch cable is checked before the receive cable, and with
									// both present the tip is cleared.
									toolTipManager.SetToolTip(tblGeneralInfo, Properties.Resources.Error_Calc_NoLaunchReceive);
								}
								else if (!mTraces.ActiveTrace.LaunchCable)
								{
									toolTipManager.SetToolTip(tblGeneralInfo, Properties.Resources.Error_Calc_NoLaunch);
								}
								else if (!mTraces.ActiveTrace.ReceiveCable)
								{
									toolTipManager.SetToolTip(tblGeneralInfo, Properties.Resources.Error_Calc_NoReceive);
								}
								else
								{
									toolTipManager.SetToolTip(tblGeneralInfo, string.Empty);
								}
							}
						}
						else
						{
							toolTipManager.SetToolTip(tblGeneralInfo, string.Empty);
						}
					}
					else
					{
						toolTipManager.SetToolTip(tblGeneralInfo, string.Empty);
					}
				}
			}
			catch (System.Exception oEx)
			{
				ExceptionHandler.Log(oEx);
			}
		}

        private void tblEvents_BeforeRowActivate(object sender, RowEventArgs e)
        {

        }

        private void dNTBreakGraphToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Resets horizontal zoom, then vertical zoom, then calls the general Reset.
            this.cTraceMainGraph.ResetHorizontal();
            this.cTraceMainGraph.ResetVertical();
            this.cTraceMainGraph.Reset();
        }
    }
}
