namespace Trace_Net.Forms
{
    using Infragistics.Win;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;
    using Jalvinor.CF;
    using Jalvinor.CF.OTDR.Logic;
    using Jalvinor.CF.TestData;
    using Jalvinor.Reporting;
    using Jalvinor.Reporting.FiberOpticSummary;
    using Jalvinor.Windows;
    using Jalvinor.Windows.Forms;
    using Jalvinor.Windows.Otdr;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Media;
    using System.Windows.Forms;
    using Trace_Net;
    using Trace_Net.Properties;

    public partial class MainForm : BaseForm
    {
        private void FormatEvent(CTrace oCurrentTrace, CEvent oEvent, int nIndex)
        {
            ArrayList alList = new ArrayList();
            Color colorLoss = Color.White;
            Color colorRefl = Color.White;

            alList.Add(nIndex + 1);

            if (oEvent.AttenuationCoef > 0)
            {
                string strTemp = string.Empty;

                // It is a warning if this event is less then MINIMUM_DISTANCE_FEET from the
                // previous event
                if (nIndex > 0)
                {
                    if((oCurrentTrace.Events[nIndex].Location - oCurrentTrace.Events[nIndex - 1].Location) < 
                        General.GetMinimumDistance(oCurrentTrace.Wavelength))
                    {
                        strTemp = " *";
                    }
                }
                else if(oCurrentTrace.Events[nIndex].Location < General.GetMinimumDistance(oCurrentTrace.Wavelength))
                {
                    strTemp = " *";
                }

                if (oEvent.LeadinLoss != 0.0D)
                {
                    alList.Add((oEvent.AttenuationCoef / 1000F) + strTemp);
                }
                else
                {
                    alList.Add(null);
                }
            }
            else
            {
                alList.Add(null);
            }

            if (oEvent.LeadinLoss != 0.0D)
            {
                alList.Add(oEvent.LeadinLoss);
            }
            else
            {
                alList.Add(null);
            }

            alList.Add(FindEventTypeBmp(oEvent));

            if (oEvent.Trace.UsePassEventThreshold || oEvent.Trace.UseMarginalEventThreshold)
            {
                if ((oEvent.LossThresholdState == ThresholdStates.Fail) ||
                    (oEvent.ReflThresholdState == ThresholdStates.Fail))
                {
                    alList.Add(Resources.Trace_Fail);
                }
                else if ((oEvent.LossThresholdState == ThresholdStates.Marginal) ||
                    (oEvent.ReflThresholdState == ThresholdStates.Marginal))
                {
                    alList.Add(Resources.Trace_Marginal);
                }
                else if ((oEvent.LossThresholdState == ThresholdStates.Pass) ||
                    (oEvent.ReflThresholdState == ThresholdStates.Pass))
                {
                    alList.Add(Resources.Trace_Pass);
                }
                else
                {
                    alList.Add(null);
                }

                switch (oEvent.LossThresholdState)
                {
                    case ThresholdStates.Pass:
                        colorLoss = clrPass;
                        break;

                    case ThresholdStates.Fail:
                        colorLoss = clrFail;
                        break;

                    case ThresholdStates.Marginal:
                        colorLoss = clrMarginal;
                        break;
                }

                switch (oEvent.ReflThresholdState)
                {
                    case ThresholdStates.Pass:
                        colorRefl = clrPass;
                        break;

                    case ThresholdStates.Fail:
                        colorRefl = clrFail;
                        break;

                    case ThresholdStates.Marginal:
                        colorRefl = clrMarginal;
                        break;
                }
            }
            else
            {
                alList.Add(null);
            }

            if (oEvent.SoftwareCreated)
            {
                alList.Add(Resources.Event_Auto);
            }
            else
            {
                alList.Add(Resources.Event_Manual);
            }

            string strEventType = string.Empty;
            switch (oEvent.Type)
            {
                case EventTypes.TwoPoint: strEventType = Resources.Event_TwoPoint; break;
                case EventTypes.Single: strEventType = Resources.Event_Single; break;
                case EventTypes.Multiple: strEventType = Resources.Event_Multiple; break;
                case EventTypes.Start: strEventType = Resources.Event_Start; break;
                case EventTypes.End: strEventType = Resources.Event_End; break;
            }

            string strRefl;
            if (oEvent.IsReflective)
            {
                strRefl = Resources.Event_Reflective;
            }
            else
            {
                strRefl = Resources.Event_NonReflective;
            }

            if (oEvent.IsGainer)
            {
                strEventType = Resources.Event_Gainer;
            }

            alList.Add(string.Format(strEventType, strRefl));


            alList.Add(string.Format(Resources.Message_DistanceAndUnit,((Distance)oEvent.Location).InCurrentUnits.ToString("#,##0.0"),
                GetLocalizedShortDistanceUnit(oEvent.Trace.DistanceUnits)));

            if (oEvent.IsReflective)
            {
                alList.Add(oEvent.Reflectance);
            }
            else
            {
                alList.Add(null);
            }

            if ((oEvent.Type == EventTypes.End) && (!oCurrentTrace.ReceiveCable))
            {
                alList.Add(null);
            }
            else
            {
                alList.Add(oEvent.Loss);
            }

            alList.Add(oEvent.Comment);

            UltraDataRow udrTemp = dataSourceEvents.Rows.Add(alList.ToArray());

            tblEvents.Rows[udrTemp.Index].Cells["Loss"].Appearance.BackColor = colorLoss;
            if (colorLoss != Color.White)
            {
                tblEvents.Rows[udrTemp.Index].Cells["Loss"].SelectedAppearance.BackColor = colorLoss;
                tblEvents.Rows[udrTemp.Index].Cells["Loss"].SelectedAppearance.ForeColor = Color.Black;
            }

            tblEvents.Rows[udrTemp.Index].Cells["Refl"].Appearance.BackColor = colorRefl;
            if (colorRefl != Color.White)
            {
                tblEvents.Rows[udrTemp.Index].Cells["Refl"].SelectedAppearance.BackColor = colorRefl;
                tblEvents.Rows[udrTemp.Index].Cells["Refl"].SelectedAppearance.ForeColor = Color.Black;
            }
        }

        
        private static Bitmap FindEventTypeBmp(CEvent oEvent)
        {
            Bitmap bmpTemp;

            if (oEvent.IsSpan == true)
            {
                bmpTemp = Resources.span_A;
            }
            else if (oEvent.TRType == TREventType.TRend)
            {
                bmpTemp = Resources.TRE;
            }
            else if (oEvent.TRType == TREventType.TRmarker)
            {
                bmpTemp = Resources.TRm;
            }
            else if (oEvent.Type == EventTypes.End || oEvent.Comment == "Link End")
            {
                bmpTemp = Resources.end_D;
            }
            else if (oEvent.Type == EventTypes.Start || oEvent.Comment == "Link Start")
            {
                bmpTemp = Resources.start_D;
            }
            else if (oEvent.Type == EventTypes.Multiple)
            {
                bmpTemp = Resources.multiple_reflective_C;
            }
            else if (oEvent.Type == EventTypes.Single && oEvent.IsReflective)
            {
                bmpTemp = Resources.single_reflective_A;
            }
            else if(oEvent.IsGainer)
            {
                bmpTemp = Resources.gainer_A;
            }
            else
            {
                bmpTemp = Resources.single_non_reflective_A;
            }
            
            return bmpTemp;
        }

        
        private void ClearCurrentData()
        {
            this.lblABData.Text = string.Empty;
            this.lblAData.Text = string.Empty;
            this.lblBData.Text = string.Empty;
            this.lblReflectanceData.Text = string.Empty;
            this.lblInsertionLossData.Text = string.Empty;

            this.txtDate.Text = string.Empty;
            this.txtFiber.Text = string.Empty;
            this.txtCableID.Text = string.Empty;
            this.txtWavelength.Text = string.Empty;
            this.txtPulsewidth.Text = string.Empty;
            this.txtRange.Text = string.Empty;
            this.txtDataPoint.Text = string.Empty;
            this.txtAverage.Text = string.Empty;
            this.txtIndex.Text = string.Empty;
            this.txtBackScatter.Text = string.Empty;
            this.txtReflThresh.Text = string.Empty;
            this.txtLossThresh.Text = string.Empty;
            this.txtEndThresh.Text = string.Empty;
            this.txtModuleID.Text = string.Empty;
            this.txtTestedBy.Text = string.Empty;
            this.txtTraceComment.Text = string.Empty;
            this.txtFarSite.Text = string.Empty;
            this.txtTestSite.Text = string.Empty;
            this.txtOperator2.Text = string.Empty;
            this.txtOtdrLoc.Text = string.Empty;
            txtCompany.Text = string.Empty;

            this.dataSourceEvents.Rows.Clear();
            this.dataSourceGeneralInfo.Rows.Clear();
        }

        
        private void EnableMenus()
        {
            tabControlTraces.Visible = true;
            nextFileToolStripMenuItem.Enabled = true;
            previousFileToolStripMenuItem.Enabled = true;
            closeToolStripMenuItem.Enabled = true;
            closeAllToolStripMenuItem.Enabled = true;
            saveToolStripMenuItem.Enabled = true;
            saveAsToolStripMenuItem.Enabled = true;
            printToolStripMenuItem.Enabled = true;
            editTraceToolStripMenuItem.Enabled = true;
            printPreviewToolStripMenuItem.Enabled = true;
            lossMethodToolStripMenuItem.Enabled = true;
            currentEventToolStripMenuItem.Enabled = true;
            nextEventToolStripMenuItem.Enabled = true;
            previousEventToolStripMenuItem.Enabled = true;
            deleteAllEventsToolStripMenuItem.Enabled = true;
            restoreEventToolStripMenuItem.Enabled = true;
            zoomInHorizontallyToolStripMenuItem.Enabled = true;
            zoomInVerticallyToolStripMenuItem.Enabled = true;
            zoomOutHorizontallyToolStripMenuItem.Enabled = true;
            zoomOutVerticallyToolStripMenuItem.Enabled = true;
            reZoomToolStripMenuItem.Enabled = true;
            unZoomToolStripMenuItem.Enabled = true;
            aBCursorToolStripMenuItem.Enabled = true;

 
            this.saveToolStripButton.Enabled = true;
            this.printToolStripButton.Enabled = true;
            this.propertiesToolStripButton.Enabled = true;
            this.nextFileToolStripButton.Enabled = true;
            this.prevFileToolStripButton.Enabled = true;
            this.zoomHorizInToolStripButton.Enabled = true;
            this.zoomHorizOutToolStripButton.Enabled = true;
            this.zoomVertInToolStripButton.Enabled = true;
            this.zoomVertOutToolStripButton.Enabled = true;
            this.unZoomToolStripButton.Enabled = true;
            this.reZoomToolStripButton.Enabled = true;
            this.prevEventToolStripButton.Enabled = true;
            this.nextEventToolStripButton.Enabled = true;
            this.cursorsToolStripButton.Enabled = true;
            this.autoEventsToolStripMenuItem.Enabled = true;
            this.recalculateToolStripMenuItem.Enabled = true;
            this.btnEditTraceInfo.Enabled = true;
        }

        private void DisableMenus()
        {
            tabControlTraces.Visible = false;
            nextFileToolStripMenuItem.Enabled = false;
            previousFileToolStripMenuItem.Enabled = false;
            closeToolStripMenuItem.Enabled = false;
            closeAllToolStripMenuItem.Enabled = false;
            saveToolStripMenuItem.Enabled = false;
            saveAsToolStripMenuItem.Enabled = false;
            printToolStripMenuItem.Enabled = false;
            editTraceToolStripMenuItem.Enabled = false;
            printPreviewToolStripMenuItem.Enabled = false;
            addEventToolStripMenuItem.Enabled = false;
            lossMethodToolStripMenuItem.Enabled = false;
            currentEventToolStripMenuItem.Enabled = false;
            nextEventToolStripMenuItem.Enabled = false;
            previousEventToolStripMenuItem.Enabled = false;
            deleteAllEventsToolStripMenuItem.Enabled = false;
            restoreEventToolStripMenuItem.Enabled = false;
            zoomInHorizontallyToolStripMenuItem.Enabled = false;
            zoomInVerticallyToolStripMenuItem.Enabled = false;
            zoomOutHorizontallyToolStripMenuItem.Enabled = false;
            zoomOutVerticallyToolStripMenuItem.Enabled = false;
            reZoomToolStripMenuItem.Enabled = false;
            unZoomToolStripMenuItem.Enabled = false;
            aBCursorToolStripMenuItem.Enabled = false;

            this.saveToolStripButton.Enabled = false;
            this.printToolStripButton.Enabled = false;
            this.propertiesToolStripButton.Enabled = false;
            this.nextFileToolStripButton.Enabled = false;
            this.prevFileToolStripButton.Enabled = false;
            this.zoomHorizInToolStripButton.Enabled = false;
            this.zoomHorizOutToolStripButton.Enabled = false;
            this.zoomVertInToolStripButton.Enabled = false;
            this.zoomVertOutToolStripButton.Enabled = false;
            this.unZoomToolStripButton.Enabled = false;
            this.reZoomToolStripButton.Enabled = false;
            this.prevEventToolStripButton.Enabled = false;
            this.nextEventToolStripButton.Enabled = false;
            this.cursorsToolStripButton.Enabled = false;
            this.autoEventsToolStripMenuItem.Enabled = false;
            this.recalculateToolStripMenuItem.Enabled = false;
            this.btnEditTraceInfo.Enabled = false;
        }

        private void DoSwitchLSA(LSAModes eLSAMode)
        {
            foreach(ToolStripMenuItem oMenuItem in lossMethodToolStripMenuItem.DropDownItems)
            {
                oMenuItem.Checked = false;
            }
            switch (eLSAMode)
            {
                case LSAModes.TwoPoint:
                    this.addEventToolStripMenuItem.Enabled = false;
                    this.twoPointToolStripMenuItem.Checked = true;
                    this.lblLossMethod.Text = Resources.LSA_TwoPoint;
                    this.lblILoss.Text = String.Format(Resources.InsertionLoss_Multiple,"B","A");
                    this.lblReflectance.Visible = false;
                    this.lblReflectanceData.Visible = false;
                    this.restoreLSADefaultsToolStripMenuItem.Enabled = false;
                    break;
                case LSAModes.Single:
                    this.addEventToolStripMenuItem.Enabled = true;
                    this.singleEventToolStripMenuItem.Checked = true;
                    this.lblLossMethod.Text = Resources.LSA_Single;
                    this.lblILoss.Text = String.Format(Resources.InsertionLoss_Cursor,mTraces.ActiveTrace.Cursors.ActiveCursor.Text);
                    this.lblReflectance.Visible = true;
                    this.lblReflectanceData.Visible = true;
                    this.restoreLSADefaultsToolStripMenuItem.Enabled = true;
                    break;
                case LSAModes.Multiple:
                    this.addEventToolStripMenuItem.Enabled = true;
                    this.multipleEventToolStripMenuItem.Checked = true;
                    this.lblLossMethod.Text = Resources.LSA_Multiple;
                    this.lblILoss.Text = String.Format(Resources.InsertionLoss_Multiple,mTraces.ActiveTrace.Cursors[1].Text,mTraces.ActiveTrace.Cursors[0].Text);
                    this.lblReflectance.Visible = false;
                    this.lblReflectanceData.Visible = false;
                    this.restoreLSADefaultsToolStripMenuItem.Enabled = true;
                    break;
                case LSAModes.Attenuation:
                    this.addEventToolStripMenuItem.Enabled = false;
                    this.fiberAttenuationToolStripMenuItem.Checked = true;
                    this.lblLossMethod.Text = Resources.LSA_FiberAtten;
                    this.lblILoss.Text = string.Empty;
                    this.lblReflectance.Visible = false;
                    this.lblReflectanceData.Visible = false;
                    this.restoreLSADefaultsToolStripMenuItem.Enabled = false;
                    break;
                case LSAModes.Start:
                    this.addEventToolStripMenuItem.Enabled = true;
                    this.startToolStripMenuItem.Checked = true;
                    this.lblLossMethod.Text = Resources.LSA_Start;
                    this.lblILoss.Text = Resources.Insertion_Level;
                    this.lblReflectance.Visible = false;
                    this.lblReflectanceData.Visible = false;
                    this.restoreLSADefaultsToolStripMenuItem.Enabled = true;
                    break;
                case LSAModes.End:
                    this.addEventToolStripMenuItem.Enabled = true;
                    this.endToolStripMenuItem.Checked = true;
                    this.lblLossMethod.Text = Resources.LSA_End;
                    this.lblILoss.Text = Resources.Insertion_Level;
                    this.lblReflectance.Visible = true;
                    this.lblReflectanceData.Visible = true;
                    this.restoreLSADefaultsToolStripMenuItem.Enabled = true;
                    break;
                default:
                    ExceptionHandler.Log(new ArgumentException("Unknown LSA Mode reached"));
                    break;
            }

            cTraceMainGraph.SetLSAMode(eLSAMode);
            cTraceMainGraph.Refresh();

            Settings.Default.LSAState = (int)eLSAMode;

            UpdateCursorData();
        }

        private void DoMenuBarSetup(bool bState)
        {
            if (bState == true)
            {
                for (int i = 0; i < toolStripMain.Items.Count; i++)
                {
                    if (toolStripMain.Items[i] is ToolStripButton)
                    {
                        toolStripMain.Items[i].DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    }
                    else if (toolStripMain.Items[i] is ToolStripSplitButton)
                    {
                        toolStripMain.Items[i].DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    }
                }
            }
            else
            {
                for (int i = 0; i < toolStripMain.Items.Count; i++)
                {
                    if (toolStripMain.Items[i] is ToolStripButton)
                    {
                        toolStripMain.Items[i].DisplayStyle = ToolStripItemDisplayStyle.Image;
                    }
                    else if (toolStripMain.Items[i] is ToolStripSplitButton)
                    {
                        toolStripMain.Items[i].DisplayStyle = ToolStripItemDisplayStyle.Image;
                    }
                }
            }
        }

        #region Events

        #region Main Form Events

        protected override void OnClosing(CancelEventArgs e)
        {
            // Save User Settings
            Settings.Default.Position_SplitTraceInfo = splitTraceInfo.SplitPosition;
            Settings.Default.Position_SplitEventTable = splitEventTable.SplitPosition;
            Settings.Default.Save();

            base.OnClosing(e);

            e.Cancel = DoCloseAll();
        }

       /// <summary>
        /// Handles the MRUItemClicked event of the moMRUFiles control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Jalvinor.Windows.MRUItemClickedEventArgs"/> instance containing the event data.</param>
        private void moMRUFiles_MRUItemClicked(object sender, MRUItemClickedEventArgs e)
        {
            // Close currently open trace
            if (DoCloseTrace(TraceModes.Primary))
            {
                return;
            }

            // Open Trace
            DoOpenTrace(e.File, TraceModes.Primary);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Shown"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnShown(EventArgs e)
        {
            if (Settings.Default.UseSplash == true)
            {
                InfoDialog idTemp = new InfoDialog(true);
                idTemp.ShowDialog();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.KeyDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!this.DesignMode)
            {
                switch (e.KeyCode)
                {
                    case Keys.Right:
                        cTraceMainGraph.NudgeRight();
                        e.SuppressKeyPress = true;
                        break;

                    case Keys.Left:
                        cTraceMainGraph.NudgeLeft();
                        e.SuppressKeyPress = true;
                        break;
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (!this.DesignMode)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        if (tblEvents.Rows.Count > 0 && !e.Alt && !tblEvents.Focused)
                        {
                            DoPreviousEvent();
                            e.SuppressKeyPress = true;
                        }
                        break;

                    case Keys.Space:
                        DoSwapCursor();
                        break;

                    case Keys.Down:
                        if (tblEvents.Rows.Count > 0 && !e.Alt && !tblEvents.Focused)
                        {
                            DoNextEvent();
                            e.SuppressKeyPress = true;
                        }
                        break;
                }
            }
        }

#endregion

        private void moOpenTraces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
        {
            UpdateCurrentData(mTraces.ActiveTrace);
        }

        private void CursorMoved(EventArgs e)
        {
            //Update the cursor data.
            UpdateCursorData();
        }

        private void btnEditTraceInfo_Click(object sender, EventArgs e)
        {
            DoEditTrace();
        }

        private void cTraceMainGraph_ActiveCursorChanged(EventArgs e)
        {
            DoSwitchLSA(cTraceMainGraph.LSAMode);
        }

        #region Open Trace Events

        /// <summary>
        /// Handles the ButtonClick event of the openToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void openToolStripButton_ButtonClick(object sender, EventArgs e)
        {
            mbFiltered = false;
            DoOpenTrace(TraceModes.Primary);
        }

        private void openTraceDropToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mbFiltered = false;
            DoOpenTrace(TraceModes.Primary);
        }

        /// <summary>
        /// Handles the Click event of the openBaselineToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void openBaselineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mbFiltered = false;
            DoOpenTrace(TraceModes.Baseline);
        }
        #endregion
        #region Zoom Events
        /// <summary>
        /// Handles the Click event of the zoomHorizInToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void zoomHorizInToolStripButton_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.HZoomIn();
        }

        /// <summary>
        /// Handles the Click event of the zoomHorizOutToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void zoomHorizOutToolStripButton_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.HZoomOut();
        }

        /// <summary>
        /// Handles the Click event of the zoomVertInToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void zoomVertInToolStripButton_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.VZoomIn();
        }

        /// <summary>
        /// Handles the Click event of the zoomVertOutToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void zoomVertOutToolStripButton_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.VZoomOut();
        }

        /// <summary>
        /// Handles the Click event of the unZoomToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void unZoomToolStripButton_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.UnZoom();
        }

        /// <summary>
        /// Handles the Click event of the reZoomToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void reZoomToolStripButton_Click(object sender, EventArgs e)
        {
            cTraceMainGraph.ReZoom();
        }
        #endregion

        #region Events

        /// <summary>
        /// Handles the Click event of the cursorsToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void cursorsToolStripButton_Click(object sender, EventArgs e)
        {
            DoSwapCursor();
        }

        /// <summary>
        /// Handles the Click event of the nextEventToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void nextEventToolStripButton_Click(object sender, EventArgs e)
        {
            DoNextEvent();
        }

        /// <summary>
        /// Handles the Click event of the prevEventToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void prevEventToolStripButton_Click(object sender, EventArgs e)
        {
            DoPreviousEvent();
        }


        #endregion

        #region Traces

        private void prevFileToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                DoFindTrace(-1);
            }
            catch
            {
                SystemSounds.Beep.Play();
            }
        }

        private void nextFileToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                DoFindTrace(1);
            }
            catch
            {
                SystemSounds.Beep.Play();
            }
        }

        private void propertiesToolStripButton_Click(object sender, EventArgs e)
        {
            DoEditTrace();
        }

        #endregion

        #region Printing

        /// <summary>
        /// Handles the Click event of the printToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void printToolStripButton_Click(object sender, EventArgs e)
        {
            DoPrintActiveTrace(PrintStyle.Printer);
        }

        private void print1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Default.Print_UseFiberOpticReport = true;
            DoPrintActiveTrace(PrintStyle.Printer);
        }

        private void print2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Default.Print_UseFiberOpticReport = false;
            DoPrintActiveTrace(PrintStyle.Printer);
        }

        #endregion

        #region Save Events

        /// <summary>
        /// Handles the Click event of the saveToolStripButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            if (mTraces != null)
            {
                DoSaveAll(((CDrawnTrace)mTraces.ActiveTrace).TraceMode);
            }
        }

        #endregion

        #region Files Menu

        /// <summary>
        /// Handles the Click event of the openTraceToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void openTraceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mbFiltered = false;
            DoOpenTrace(TraceModes.Primary);
        }

        /// <summary>
        /// Handles the Click event of the baselineToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void baselineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mbFiltered = false;
            DoOpenTrace(TraceModes.Baseline);
        }

        /// <summary>
        /// Handles the Click event of the saveToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (mTraces != null)
            {
                DoSaveAll(((CDrawnTrace)mTraces.ActiveTrace).TraceMode);
            }
        }
        
        /// <summary>
        /// Handles the Click event of the saveAsToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSaveAs(mTraces.ActiveTrace);
        }

        /// <summary>
        /// Handles the Click event of the closeToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoCloseTrace(((CDrawnTrace)mTraces.ActiveTrace).TraceMode);
        }

        /// <summary>
        /// Handles the Click event of the closeAllToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void closeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoCloseAll();
        }

        /// <summary>
        /// Handles the Click event of the printPreviewToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoPrintActiveTrace(PrintStyle.Preview);
        }

        /// <summary>
        /// Handles the Click event of the batchPrintToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void batchPrintToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoBatchPrint();
        }

        /// <summary>File > Export > To JPEG / To Bitmap: the export dialog, set to the item's format.</summary>
        private void exportToImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (ExportFileDialog dlg = new ExportFileDialog(cTraceMainGraph, sender == exportToJpegToolStripMenuItem ? 0 : 2))
                dlg.ShowDialog(this);
        }

        /// <summary>
        /// Handles the Click event of the editTraceToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void editTraceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoEditTrace();
        }

        /// <summary>
        /// Handles the Click event of the batchEditToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void batchEditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoBatchEdit();
        }
        #region Transfer

        /// <summary>
        /// Handles the Click event of the transferFilesToOFL200ToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void transferFilesToOFL200ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                OFL200TransferDialog oodTemp = new OFL200TransferDialog();
                oodTemp.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
                MessageBox.Show(Resources.Error_OFL200_UnknownError);
            }
        }

        private void transferFilesToM200_Click(object sender, EventArgs e)
        {
            M200TransferDialog mtoTemp = null;

            try
            {
                mtoTemp = new M200TransferDialog();
            }
            catch (OpenNETCF.Desktop.Communication.RAPIException)
            {
                MessageBox.Show(Resources.Error_ActiveSync_NotInstalled);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
                MessageBox.Show(Resources.Error_ActiveSync_NotInstalled);
            }

            try
            {
                if (mtoTemp != null)
                {
                    mtoTemp.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
                MessageBox.Show(Resources.Error_M200Transfer_Unknown);
            }
        }

        /// <summary>
        /// Handles the Click event of the exitToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoExit();
        }

        #endregion


        #endregion

        #region Events Menu

        private void autoEventsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoAutoEvents();
        }

        private void recalculateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoEvaluateThresholds();
        }

        #endregion

        #region Event Context Menu
        /// <summary>
        /// Edits the event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void editEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoEditCurrentEvent();
        }

        /// <summary>
        /// Handles the Click event of the deleteEventToolStripMenuItem1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void deleteEventToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            DoDeleteCurrentEvent();
        }

        /// <summary>
        /// Adds the event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void addEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ushort[] datapoints = mTraces.ActiveTrace.GetDataPointArray();
            double iloss = cTraceMainGraph.LSALine.CalculateLSALoss();
            double reflectance = cTraceMainGraph.LSALine.CalculateReflectance();
            double attenuation = datapoints[((TraceSpan)mTraces.ActiveTrace.Cursors.ActiveCursor.Location).Points]/1000.0;
            EventTypes eventType = cTraceMainGraph.LSALine.LSAType;
            int n = 0;
            if (eventType == EventTypes.Start)
            {
                n = ((TraceSpan)mTraces.ActiveTrace.Cursors[0].Location).Points;
                attenuation = iloss;
                iloss = 0;
            }
            else if (eventType == EventTypes.End)
            {
                n = ((TraceSpan)mTraces.ActiveTrace.Cursors[1].Location).Points;
                attenuation = iloss;
                iloss = 0;
            }
            else if (eventType == EventTypes.Multiple)
            {
                n = ((TraceSpan)mTraces.ActiveTrace.Cursors[0].Location).Points;
            }
            else
            {
                n = ((TraceSpan)mTraces.ActiveTrace.Cursors.ActiveCursor.Location).Points;
            }

            CEvent anewEvent;
            try
            {
                anewEvent = mTraces.ActiveTrace.CreateEvent(false,
                    eventType,
                    iloss,
                    attenuation,
                    reflectance,
                    0,
                    n,
                    "Manually Added",
                    0,
                    0,
                    0,
                    0);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
                MessageBox.Show(ex.Message);
                return;
            }

            AddEventsDialog addEvents = new AddEventsDialog(anewEvent);
            if (addEvents.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    mTraces.ActiveTrace.Events.Add(anewEvent);
                    mTraces.ActiveTrace.RollupLosses();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Log(ex);
                    MessageBox.Show(ex.Message);
                }
            }

            UpdateCurrentData(mTraces.ActiveTrace);
        }
        #endregion

        #endregion
    }
}
