/*
 * Holds the menu and grid event handlers of the trace viewer control. Most menu items forward to
 * Do* helpers or to the zoom and LSA calls on cTraceMainGraph. The edit handlers build, insert or
 * restore events on mTraces.ActiveTrace and then call UpdateCurrentData to refresh the views. The
 * grid handlers keep the events grid and the graph in step, but only while mbLoading is false, and
 * they set tooltips for cells marked with "*". State shared across handlers includes mTraces, the
 * backup event and its position used by restore, mbFiltered and mbLoading.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;

using Jalvinor.TRM.TraceView.Properties;

using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR;

using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.OTDR.Logic.Utilities;

using Jalvinor.CF.TestData;
using Jalvinor.CF.TestData.Modules.Optical;

using Jalvinor.CF.TestData.Objects;

using Jalvinor.Windows;
using Jalvinor.Windows.Otdr;

using Jalvinor.Windows.Controls.ResultsManager;
using FileType = Jalvinor.Windows.Controls.ResultsManager.FileType;

using Jalvinor.Windows.BatchEditor;
using Jalvinor.Windows.BatchEditor.AutoEvents.Editor;
using Jalvinor.IO.OTDR.M600;

namespace Trace_Net.Forms
{
    public partial class TraceNetControl : UserControl
    {
        #region Menu Handlers

		#region Edit
		/// <summary>
		/// Builds a new event from the LSA line's loss and reflectance and from the cursor
		/// positions, shows it in AddEventsDialog, and adds it to the active trace only if the user
		/// confirms with OK.
		/// </summary>
		private void addEventToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Setup the event.
			ushort[] anData = mTraces.ActiveTrace.GetDataPointArray();
            double dLSA = this.cTraceMainGraph.LSALine.CalculateLSALoss();
            double dReflectance = this.cTraceMainGraph.LSALine.CalculateReflectance();
			// The starting attenuation is the data point under the active cursor divided by 1000,
			// so a stored value of 12345 gives 12.345.
			double dAttenuation = Convert.ToDouble(anData[mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points]) / 1000;
		    int nLocation;

			// Adjust if it is fiber.
            EventTypes eType = this.cTraceMainGraph.LSALine.LSAType;
		    // For Fiber and EndofPrevious events the LSA result is moved into the attenuation and
		    // the loss is set to 0. The location comes from cursor 0 for Fiber and from cursor 1
		    // for EndofPrevious, so both cursors must exist.
		    if (eType == EventTypes.Fiber)
		    {
				nLocation = mTraces.ActiveTrace.Cursors[0].Location.Points;
				dAttenuation = dLSA;
				dLSA = 0;
		    }
            // Adjust if it is the end of the previous event.
            else if (eType == EventTypes.EndofPrevious)
            {
                nLocation = mTraces.ActiveTrace.Cursors[1].Location.Points;
                dAttenuation = dLSA;
                dLSA = 0;
            }
            // Adjust if it is unreflective.
            else if (eType == EventTypes.Unreflective)
            {
                // Unreflective events keep the LSA loss and the attenuation taken from the data,
                // but they take their location from cursor 0 rather than from the active cursor.
                nLocation = mTraces.ActiveTrace.Cursors[0].Location.Points;
            }
		    else
		    {
                // Every other event type is placed at the active cursor, the same point the
                // attenuation was read from.
                nLocation = mTraces.ActiveTrace.Cursors.ActiveCursor.Location.Points;
            }
			CEvent oEvent;
			// If creating the event fails, the error is logged and shown, and the method returns
			// before the dialog opens and before any refresh.
			try
			{
                // Only the type, loss, attenuation, reflectance and location come from the
                // measurement. Every other argument is passed as false, zero or an empty string.
                oEvent = mTraces.ActiveTrace.CreateEvent(false, eType, dLSA, dAttenuation, dReflectance, 0, nLocation, "", 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
                MessageBox.Show(ex.Message);
                return;
			}

			// Open the event screen.
			AddEventsDialog oDialog = new AddEventsDialog(oEvent);

			// Add the event.
            if (oDialog.ShowDialog() == DialogResult.OK)
            {
                // RollupLosses shares the try block with Add, so it runs only if the add succeeds.
                // A failure is reported, but the method still goes on to dispose the dialog and
                // refresh.
                try
                {
                    mTraces.ActiveTrace.Events.Add(oEvent);
                    mTraces.ActiveTrace.RollupLosses();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Log(ex);
                    MessageBox.Show(ex.Message);
                }
            }

			// Release Screen.
			oDialog.Dispose();

			// The refresh runs whether the dialog was confirmed or cancelled.
			UpdateCurrentData(mTraces.ActiveTrace);
		}

        /// <summary>
        /// Puts the backed-up event back at its saved position, then clears the backup, so each
        /// backup can be restored only once. With no backup, the handler only refreshes.
        /// </summary>
        private void restoreEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool bIncrementLevels = mTraces.ActiveTrace.Events.HasLevelInfo;
            // HasLevelInfo is forced to true for the insert and the refresh, and the saved value
            // is put back only after UpdateCurrentData has run.
            mTraces.ActiveTrace.Events.HasLevelInfo = true;
            if (moBackupEvent != null)
                mTraces.ActiveTrace.Events.Insert(mnBackupLocation, moBackupEvent);
            moBackupEvent = null;
            UpdateCurrentData(mTraces.ActiveTrace);

            mTraces.ActiveTrace.Events.HasLevelInfo = bIncrementLevels;
        }

        private void deleteAllEventsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDeleteAllEvents(mTraces.ActiveTrace);
        }

        private void previousEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoPreviousEvent();
        }

        private void restoreLSADefaultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Resets the LSA line on the graph, then confirms the reset to the user with a message
            // box.
            cTraceMainGraph.ResetLSA();
            MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Message_LSARestored, Jalvinor.TRM.TraceView.Properties.Resources.Header_LSA);
        }

        private void deleteEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDeleteCurrentEvent();
        }

        private void editCommentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoEditCurrentEvent();
        }

        #endregion Edit
        #region View

        private void zoomInVerticallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.VZoomIn();
        }

        private void zoomOutVerticallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.VZoomOut();
        }

        private void zoomInHorizontallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.HZoomIn();
        }

        private void zoomOutHorizontallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.HZoomOut();
        }

        private void reZoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.ReZoom();
        }

        private void unZoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.UnZoom();
        }

        private void aBCursorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSwapCursor();
        }

        private void viewToolbarTextItem_Click(object sender, EventArgs e)
        {
            // Saves the application settings every time this toolbar item is clicked.
            Jalvinor.TRM.TraceView.Properties.Settings.Default.Save();
        }

        private void viewToolbarTextItem_CheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion View
        #region Tools

        /// <summary>
        /// After the settings dialog is confirmed, DoInit runs again so that the new settings are
        /// applied.
        /// </summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form oDialog = new SettingsDialog();
            if (oDialog.ShowDialog() == DialogResult.OK)
            {
                DoInit();
                // An ActiveTraceIndex of -1 skips the refresh, so UpdateCurrentData only runs when
                // a trace is active.
                if (mTraces.ActiveTraceIndex > -1)
                    UpdateCurrentData(mTraces.ActiveTrace);
            }
            oDialog.Dispose();
        }

        private void selectLanguageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form oDialog = new UpdateLanguageDialog();
            oDialog.ShowDialog();
            oDialog.Dispose();
        }

        #endregion Tools
        #region Help

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InfoDialog oDialog = new InfoDialog();
            oDialog.ShowDialog();
            oDialog.Dispose();
        }
        #endregion Help

        private void stichTracesToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }


        private void dNTTestThresholdsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoEvaluateThresholds();
        }

        /// <summary>
        /// Each LSA menu item maps to one LSAModes value. Note that the start item selects
        /// EndofPrevious and the end item selects Unreflective.
        /// </summary>
        private void twoPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSwitchLSA(LSAModes.TwoPoint);
        }

        private void singleEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSwitchLSA(LSAModes.Single);
        }

        private void multipleEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSwitchLSA(LSAModes.Multiple);
        }

        private void fiberAttenuationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSwitchLSA(LSAModes.Fiber);
        }

        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSwitchLSA(LSAModes.EndofPrevious);
        }

        private void endToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSwitchLSA(LSAModes.Unreflective);
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void splitter1_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a splitter toggles the visibility of the panel next to it.
            pnlData.Visible = !pnlData.Visible;
        }

        private void splitter2_DoubleClick(object sender, EventArgs e)
        {
            pnlEvents.Visible = !pnlEvents.Visible;
        }

        private void tabControl1_Enter(object sender, EventArgs e)
        {
            // Entering the tab control passes focus straight to the main graph.
            cTraceMainGraph.Focus();
        }

        private void tabControlTraces_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {
            // SelectedTab can be null when no tab is selected. The tab's index is used directly as
            // the trace index, so tab order must match the order of the traces in mTraces.
            if (tabControlTraces.SelectedTab != null)
                mTraces.ActiveTraceIndex = tabControlTraces.SelectedTab.Index;
        }

        private void tabControlTraces_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
            {
            }
        }

        private void TraceNetControl_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        private void TraceNetControl_KeyUp(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        #endregion MenuHandlers
		#region Event Handlers

		/// <summary>
		/// Clears mbFiltered before opening the file in Trace mode.
		/// </summary>
		private void MainForm_ForceOpenFile(string sFileName)
		{
            mbFiltered = false;

            DoOpenTrace(sFileName, Jalvinor.Windows.Otdr.TraceModes.Trace);
		}

		private void weblinkWebsiteLinks_MenuItemClicked(object sender, EventArgs e)
		{
			// The sender is assumed to be a Weblink. Unlike the user-guide handler, this handler's
			// error message also shows the exception text.
			try	{((Weblink)sender).Launch();}
			catch (Exception ex)
			{
                ExceptionHandler.Log(ex);
				MessageBox.Show(string.Format("{0}\n\n{1}", Jalvinor.TRM.TraceView.Properties.Resources.Error_UserGuide, ex.Message));
			}
		}

		private void weblinkUserGuides_MenuItemClicked(object sender, EventArgs e)
		{
			try	{((Weblink)sender).Launch();}
			catch (Exception ex)
			{
                ExceptionHandler.Log(ex);
				MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Error_UserGuide);
			}
		}

        private void tblEvents_BeforeRowActivate(object sender, Infragistics.Win.UltraWinGrid.RowEventArgs e)
        {
        }

        private void tblEvents_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Grid row indexes are used directly as indexes into the active trace's Events, so the
        /// grid rows must stay in event order. When several rows are selected, the graph ends up at
        /// the last row's event.
        /// </summary>
        private void ultraGrid1_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            if (!mbLoading)
            {
                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow oRow in tblEvents.Selected.Rows)
                    cTraceMainGraph.MoveToEvent(mTraces.ActiveTrace.Events[oRow.Index].Location);

                // With the show-detail item checked, only the first selected row is enhanced, and
                // the cursor data is then refreshed to match.
                if (tblEvents.Selected.Rows.Count > 0 && showDetaiToolStripMenuItem.Checked)
                {
                    cTraceMainGraph.EnhanceEvent(tblEvents.Selected.Rows[0].Index);
                    UpdateCursorData();
                }
            }
        }

        /// <summary>
        /// A right-click replaces the current selection with the row under the pointer, activating
        /// that row before selecting it.
        /// </summary>
        private void ultraGrid1_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				Infragistics.Win.UIElement oElement = tblEvents.DisplayLayout.UIElement.ElementFromPoint(e.Location);
				Infragistics.Win.UltraWinGrid.UltraGridRow oRow = (Infragistics.Win.UltraWinGrid.UltraGridRow)oElement.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridRow));
				if (oRow != null)
				{
                    tblEvents.Selected.Rows.Clear();
					oRow.Activate();
                    tblEvents.Selected.Rows.Add(oRow);
				}
			}
		}

		private void ultraGrid1_Resize(object sender, EventArgs e)
		{
			try
			{
				// Horizontal-only scrollbars are used only when the control is both under 768 high
				// and under 1024 wide. For example, 1000x700 gets Horizontal, while 1200x700 gets
				// Both.
				if (this.Height < 768 && this.Width < 1024)
					tblEvents.DisplayLayout.Scrollbars = Infragistics.Win.UltraWinGrid.Scrollbars.Horizontal;
				else
					tblEvents.DisplayLayout.Scrollbars = Infragistics.Win.UltraWinGrid.Scrollbars.Both;
			}
			catch (Exception ex)
			{
                ExceptionHandler.Log(ex);
			}
		}

        /// <summary>
        /// Shows the attenuation-calculation tooltip while the pointer is over a row whose
        /// AttenBefore text contains "*", and clears it over other rows or over non-row elements.
        /// </summary>
        private void tblEvents_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Infragistics.Win.UIElement oElement = tblEvents.DisplayLayout.UIElement.ElementFromPoint(e.Location);
                if (oElement != null)
                {
                    Infragistics.Win.UltraWinGrid.UltraGridRow oRow = (Infragistics.Win.UltraWinGrid.UltraGridRow)oElement.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridRow));
                    if (oRow != null)
                    {
                        if (oRow.Cells["AttenBefore"].Text.Contains("*"))
                        {
                            // The tooltip is set only while it is empty, so repeated mouse moves
                            // over the same row do not keep setting it again.
                            if (toolTipManager.GetToolTip(tblEvents) == string.Empty)
                                toolTipManager.SetToolTip(tblEvents, Jalvinor.TRM.TraceView.Properties.Resources.Error_AttenuationCalc);
                        }
                        else
                            toolTipManager.SetToolTip(tblEvents, string.Empty);
                    }
                    else
                        toolTipManager.SetToolTip(tblEvents, string.Empty);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
            }
        }

        /// <summary>
        /// For cells marked with "*", picks a tooltip from the active trace's cable flags. With
        /// both cables missing the combined message is shown, otherwise the message for whichever
        /// cable is missing, and with both present the tooltip is empty.
        /// </summary>
        private void tblGeneralInfo_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Infragistics.Win.UIElement oElement = tblGeneralInfo.DisplayLayout.UIElement.ElementFromPoint(e.Location);
                if (oElement != null)
                {
                    Infragistics.Win.UltraWinGrid.UltraGridCell oCell = (Infragistics.Win.UltraWinGrid.UltraGridCell)oElement.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridCell));
                    if (oCell != null)
                    {
                        if (oCell.Text.Contains("*"))
                        {
                            // As in the events grid, the message is chosen only while no tooltip
                            // is set, which avoids re-evaluating the flags on every move.
                            if (toolTipManager.GetToolTip(tblGeneralInfo) == string.Empty)
                            {
                                if (!mTraces.ActiveTrace.ReceiveCable && !mTraces.ActiveTrace.LaunchCable)
                                    toolTipManager.SetToolTip(tblGeneralInfo, Jalvinor.TRM.TraceView.Properties.Resources.Error_Calc_NoLaunchReceive);
                                else if(!mTraces.ActiveTrace.LaunchCable)
                                    toolTipManager.SetToolTip(tblGeneralInfo, Jalvinor.TRM.TraceView.Properties.Resources.Error_Calc_NoLaunch);
                                else if (!mTraces.ActiveTrace.ReceiveCable)
                                    toolTipManager.SetToolTip(tblGeneralInfo, Jalvinor.TRM.TraceView.Properties.Resources.Error_Calc_NoReceive);
                                else
                                    toolTipManager.SetToolTip(tblGeneralInfo, string.Empty);
                            }
                        }
                        else
                            toolTipManager.SetToolTip(tblGeneralInfo, string.Empty);
                    }
                    else
                        toolTipManager.SetToolTip(tblGeneralInfo, string.Empty);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
            }
        }

        private void tblGeneralInfo_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
        }

        /// <summary>
        /// The checked state is toggled here in code. An event is enhanced only when exactly one
        /// row is selected, and every other case passes -1 to EnhanceEvent.
        /// </summary>
        private void showDetaiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showDetaiToolStripMenuItem.Checked = !showDetaiToolStripMenuItem.Checked;
            if (showDetaiToolStripMenuItem.Checked && tblEvents.Selected.Rows.Count == 1)
            {
                cTraceMainGraph.EnhanceEvent(tblEvents.Selected.Rows[0].Index);
                UpdateCursorData();
            }
            else
                cTraceMainGraph.EnhanceEvent(-1);
        }

		#endregion event Handlers

		#region Dispose
		
		/// <summary>
		/// Disposes the components container when disposing is true, before calling the base
		/// class's Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion Dispose
    }
}
