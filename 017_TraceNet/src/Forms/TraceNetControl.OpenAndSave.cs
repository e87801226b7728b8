/*
 * Opens, steps through, saves and converts trace files for a control that shows them as tabs
 * alongside a general-info grid and an events grid. DoOpenTrace(mode) asks for a path, and the
 * path overload closes the trace for that mode, gathers sibling wavelength files when more than
 * one wavelength is configured, opens each one, adds it to mTraces and to a tab keyed by the
 * trace's ToString, then copies zoom and cursor state from the previously active trace.
 * Active-trace change notifications are suspended for the whole open and resumed in a finally
 * block. All saves go through the static DoSave, which checks the extension and shares
 * mbIgnoreFurtherErrors with DoSaveAll. DoSaveAs renames reference traces from dialog location
 * data and rekeys their tabs.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

using Jalvinor.CF;
using Jalvinor.CF.IO.OTDR;
using Jalvinor.CF.IO;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

using Jalvinor.Reporting;

using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.TraceView.Properties;

using Jalvinor.Windows;
using Jalvinor.Windows.Controls.ResultsManager;
using Jalvinor.Windows.Forms;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using Jalvinor.Windows.Otdr.Dialogs;

namespace Trace_Net.Forms
{
    public partial class TraceNetControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Static, so one value is shared by every instance and by the static DoSave overloads. It
        /// is passed by ref to General.SaveFile, so a save can change it, and DoSaveAll resets it
        /// to false only at the start of a batch, so a value set during one save carries into the
        /// later saves of that batch.
        /// </summary>
        static bool mbIgnoreFurtherErrors;

        #endregion

        #region Methods

        /// <summary>
        /// Sets the grid column captions from resources. Each assignment has its own try, so an
        /// exception from one caption is logged and the remaining captions are still set.
        /// </summary>
        public void DoInitializeDataGrid()
        {
            // In the designer the grids and resources are not used, so nothing is changed.
            if (DesignMode) return;

            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["EventTable"].Header.Caption = Resources.Header_Column_EventTable;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["NumberEvents"].Header.Caption = Resources.Header_Column_LinkEventCount;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkLossIcon"].Header.Caption = Resources.Header_Column_LinkPassIcon;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkLoss"].Header.Caption = Resources.Header_Column_LinkLoss;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkORL"].Header.Caption = Resources.Header_Column_LinkORL;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkLength"].Header.Caption = Resources.Header_Column_LinkLength;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }

            // Same pattern as above for the events grid.
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Icon"].Header.Caption = Resources.Header_Column_EventIcon;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["FiberBefore"].Header.Caption = Resources.Header_Column_EventBefore;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["LinkEvents"].Header.Caption = Resources.Header_Column_LinkEvents;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["ID"].Header.Caption = Resources.Header_Column_EventNum;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["AttenBefore"].Header.Caption = Resources.Header_Column_EventAttenBefore;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["LossBefore"].Header.Caption = Resources.Header_Column_EventLossBefore;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Source"].Header.Caption = Resources.Header_Column_EventSource;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["ThresholdIcon"].Header.Caption = Resources.Header_Column_EventPassIcon;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Type"].Header.Caption = Resources.Header_Column_EventType;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Location"].Header.Caption = Resources.Header_Column_EventLocation;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Refl"].Header.Caption = Resources.Header_Column_EventReflectance;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Loss"].Header.Caption = Resources.Header_Column_EventLoss;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
        }
        public void DoLoadSettings()
        {
            string sCulturePath = Application.StartupPath + @"\";

            if ((Settings.Default.CurrentCulture != string.Empty) &&
                (Settings.Default.CurrentCulture != "en-US"))
            {
                sCulturePath += Settings.Default.CurrentCulture + @"\";
            }

            // MRUMenu is null-checked here, so settings can load before the menu exists.
            if (MRUMenu != null)
                MRUMenu.MaxFiles = (int)Settings.Default.NumRecentFiles;

            // Each split position is restored in its own try block. On failure the error is logged
            // and the splitter keeps its current position, without stopping the rest of the load.
            try
            {
                splitEventTable.SplitPosition = Settings.Default.Position_SplitEventTable;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }
            try
            {
                splitTraceInfo.SplitPosition = Settings.Default.Position_SplitTraceInfo;
            }
            catch (Exception x)
            {
                ExceptionHandler.Log(x);
            }

            Program.InitializeColors();
        }
        public void DoMenuBarSetup(bool bState)
        {
        }
        /// <summary>
        /// Picks the dialog caption from the mode: Reference and Baseline have their own text, and
        /// any other mode gets an empty caption. Cancelling the dialog does nothing.
        /// </summary>
        public void DoOpenTrace(TraceModes eOpenMode)
        {
            OpenTraceDialog dlgOpenFile = new OpenTraceDialog();

            string sCaption;

            switch (eOpenMode)
            {
                case TraceModes.Reference:
                    sCaption = Resources.Open_Primary;
                    break;
                case TraceModes.Baseline:
                    sCaption = Resources.Open_Baseline;
                    break;
                default:
                    sCaption = string.Empty;
                    break;
            }

            if (dlgOpenFile.ShowDialog(sCaption, Handle) == DialogResult.OK)
            {
                // FileNotFoundException is caught before the general handler so a missing file
                // gets its own message. Any other failure from the path overload is reported as an
                // invalid file.
                try
                {
                    DoOpenTrace(dlgOpenFile.FilePath, eOpenMode);
                }
                catch (FileNotFoundException x)
                {
                    ExceptionHandler.Log(x);
                    MessageBox.Show(Resources.Error_FileNotFound, Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                catch (Exception x)
                {
                    ExceptionHandler.Log(x);
                    MessageBox.Show(Resources.Error_InvalidFile, Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        public void DoOpenTrace(string sFileName, TraceModes eOpenMode)
        {
            try
            {
                // Paired with ResumeActiveTraceChanged in the finally block. The finally also runs
                // on the early returns below, so notifications are always resumed and the display
                // is refreshed.
                mTraces.SuspendActiveTraceChanged();

                if (!File.Exists(sFileName))
                {
                    MessageBox.Show(string.Format(Resources.Error_OpenFile_DoesNotExist, sFileName), Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // These defaults (no zoom, factor 1) apply when nothing is open yet. Otherwise the
                // active trace's zoom is captured before DoCloseTrace runs, so it can be reapplied
                // to every trace at the end.
                short iHzoomFactor = 1;
                short iVzoomFactor = 1;
                bool bLastTraceZoomed = false;

                if (mTraces.ActiveTrace != null)
                {
                    iHzoomFactor = mTraces.ActiveTrace.HZoomFactor;
                    iVzoomFactor = mTraces.ActiveTrace.VZoomFactor;
                    bLastTraceZoomed = mTraces.ActiveTrace.Zoomed;
                }

                // A true result stops the open here. The finally block still runs, but the focus
                // timer below is not started.
                if (DoCloseTrace(eOpenMode)) return;

                StringCollection lsFiles = new StringCollection();

                // The path is recorded before any file is read, so it is listed even if opening
                // later fails.
                MRUMenu.AddRecentlyUsedFile(sFileName);

                // With more than one wavelength configured, the list comes from DoFindMatch. A
                // FileNotFoundException aborts the open, while any other error falls back to
                // opening only the chosen file. If the match yields no files, the list stays empty
                // and no trace is added.
                if (Settings.Default.Wavelengths > 1 && File.Exists(sFileName))
                {
                    try
                    {
                        foreach (FileInfo fiFile in DoFindMatch(sFileName))
                        {
                            lsFiles.Add(fiFile.FullName);
                        }
                    }
                    catch (FileNotFoundException x)
                    {
                        ExceptionHandler.Log(x);
                        MessageBox.Show(string.Format(Resources.Error_OpenFile_DoesNotExist, sFileName), Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    catch (Exception x)
                    {
                        ExceptionHandler.Log(x);
                        lsFiles.Add(sFileName);
                    }
                }
                else
                {
                    lsFiles.Add(sFileName);
                }

                // Walks the list from last to first, so the file at index 0 is handled last and
                // tabs appear in reverse list order. For example, with [x1310, x1550] and x1550
                // chosen, x1550 is added and activated first, then x1310 is added.
                for (int i = lsFiles.Count - 1; i >= 0; i--)
                {
                    CDrawnTrace oTrace;

                    try
                    {
                        oTrace = General.OpenFile(lsFiles[i], false);
                        oTrace.TraceMode = eOpenMode;

                        // Structured only when Loc1, Loc2 and CableID taken from the path are all
                        // non-empty and equal the trace's EndOneSite, EndTwoSite and CableID.
                        LocationData cData = new LocationData(lsFiles[i]);
                        bool isStructuredData =
                                (cData.Loc1.Length > 0 && cData.Loc1 == oTrace.EndOneSite) &&
                                (cData.Loc2.Length > 0 && cData.Loc2 == oTrace.EndTwoSite) &&
                                (cData.CableID.Length > 0 && cData.CableID == oTrace.CableID);
                        // Only the result for the file at index 0 is kept. The retry paths below
                        // skip this check, so after a retry IsStructuredData keeps its previous
                        // value.
                        if (i == 0)
                            IsStructuredData = isStructuredData;
                    }
                    catch (FileWarningsException x)
                    {
                        // The user decides whether to reopen with the second argument true.
                        // Answering No breaks out of the loop: traces already added stay open and
                        // the files at lower indices are skipped. A failed retry shows an error
                        // and returns.
                        ExceptionHandler.Log(x);
                        string sWarningMessage = x.Message;
                        const string sConst = "Warning:\n";
                        // Drops the leading "Warning:\n" when it is followed by another "Warning",
                        // so the prefix is not shown twice. For example, "Warning:\nWarning: x"
                        // becomes "Warning: x".
                        if (sWarningMessage.StartsWith("Warning:\nWarning"))
                        {
                            sWarningMessage = sWarningMessage.Substring(sConst.Length).Trim();
                        }

                        if (MessageBox.Show(string.Format(Resources.Warn_OpenTrace, Path.GetFileNameWithoutExtension(lsFiles[i]), sWarningMessage),
                                                             Resources.Error_Generic,
                                                             MessageBoxButtons.YesNo,
                                                             MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            try
                            {
                                oTrace = General.OpenFile(lsFiles[i], true);
                            }
                            catch (Exception x2)
                            {
                                MessageBox.Show(string.Format(Resources.Error_OpenTrace, sFileName, x2.Message), Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else
                            break;
                    }
                    catch (Exception x)
                    {
                        // Any other open error gets the same Yes/No retry handling, but the
                        // message names the chosen path rather than the list entry.
                        ExceptionHandler.Log(x);
                        if (MessageBox.Show(string.Format(Resources.Warn_OpenTrace, sFileName, x.Message),
                                                             Resources.Error_Generic,
                                                             MessageBoxButtons.YesNo,
                                                             MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            try
                            {
                                oTrace = General.OpenFile(lsFiles[i], true);
                            }
                            catch (Exception x2)
                            {
                                MessageBox.Show(string.Format(Resources.Error_OpenTrace, sFileName, x2.Message), Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else
                            break;
                    }

                    // The index returned by Add is used below to activate this trace if it is the
                    // chosen file.
                    oTrace.TraceMode = eOpenMode;
                    int iTemp = mTraces.Add(oTrace);

                    // The filter is derived from the first opened path only. Later opens keep it
                    // until mbFiltered is cleared.
                    if (!mbFiltered)
                    {
                        sFilter = GetFilter(sFileName);
                        mbFiltered = true;
                    }

                    // The tab key is the trace's ToString. DoRemoveTrace and DoSaveAs find tabs by
                    // this key, so the key must match it. Baseline traces get a "[B] " prefix
                    // before the wavelength in the tab text.
                    var oNewTab = tabControlTraces.Tabs.Add((oTrace).ToString(), (oTrace.TraceMode == TraceModes.Baseline ? "[B] " : string.Empty) + oTrace.Wavelength);

                    // Plain string equality, so only an entry that exactly matches the chosen path
                    // is activated.
                    if (lsFiles[i] == sFileName)
                    {
                        mTraces.ActiveTraceIndex = iTemp;
                        tabControlTraces.SelectedTab = oNewTab;
                    }
                }

                if (mTraces.Count > 0)
                {
                    // Falls back to the first trace if no entry was activated.
                    if (mTraces.ActiveTraceIndex < 0)
                    {
                        mTraces.ActiveTraceIndex = 0;
                    }

                    // Applies to every trace in mTraces, including ones opened earlier, so all
                    // tabs share one zoom state.
                    foreach (CDrawnTrace oTrace in mTraces)
                    {
                        oTrace.Zoomed = bLastTraceZoomed;
                        oTrace.VZoomFactor = iVzoomFactor;
                        oTrace.HZoomFactor = iHzoomFactor;

                        // A trace without cursors gets two, so cursor indexing and swapping below
                        // always have a pair to work with.
                        if (oTrace.Cursors.Count == 0)
                        {
                            oTrace.Cursors.Add(new CCursor(oTrace));
                            oTrace.Cursors.Add(new CCursor(oTrace));
                        }

                        if (mTraces.ActiveTrace.Cursors.Count > 0 &&
                            oTrace.Cursors.Count > 0)
                            oTrace.Cursors.ActiveCursorIndex = mTraces.ActiveTrace.Cursors.ActiveCursorIndex;
                        else
                            ExceptionLogger.AddToDefLog(new Exception("Cannot set ActiveCursorIndex. There are no Cursors."));

                        oTrace.DistanceUnits = (DistanceUnitTypes)Settings.Default.DistanceUnit;

                        // Cursor z of each trace takes the location of the active trace's cursor
                        // z, passed through feet so the differing DistanceUnits do not matter. For
                        // example, an active cursor at 1000 ft puts each trace's matching cursor
                        // at 1000 ft.
                        for (int z = 0; z < oTrace.Cursors.Count && z < mTraces.ActiveTrace.Cursors.Count; z++)
                        {
                            oTrace.Cursors[z].Location.SetInUnits(DistanceUnitTypes.Feet,
                                    mTraces.ActiveTrace.Cursors[z].Location.GetInUnits(DistanceUnitTypes.Feet));
                        }
                    }
                }

                // An LSA failure is logged and otherwise ignored, so the open still completes.
                try
                {
                    DoSwitchLSA((LSAModes)Settings.Default.LSAState);
                }
                catch (Exception x)
                {
                    ExceptionHandler.Log(x);
                    // ignore
                }
            }
            finally
            {
                // Runs on every exit, including the early returns. It refreshes the general and
                // cursor data, resumes notifications, and clears mTraces.IsDirty after the adds.
                UpdateCurrentData(mTraces.ActiveTrace);
                UpdateCursorData();
                mTraces.ResumeActiveTraceChanged();
                mTraces.IsDirty = false;
            }
            
            // Reached only when the try block finished without returning. It starts a one-shot 500
            // ms delay before focusing the events grid.
            focusTimer.Interval = 500;
            focusTimer.Enabled = true;
        }
        /// <summary>
        /// Disables itself first, so each open focuses the grid once.
        /// </summary>
        void focusTimer_Tick(object sender, EventArgs e)
        {
            focusTimer.Enabled = false;
            tblEvents.Focus();
        }
        /// <summary>
        /// Wraps around: with 5 rows and the active row at index 4, it moves to row 0. Without an
        /// active row nothing moves, but Update still runs.
        /// </summary>
        public void DoNextEvent()
        {
            if (tblEvents.Rows.Count > 0)
            {
                UltraGridRow ugrCurrent = tblEvents.ActiveRow;

                if (ugrCurrent != null)
                {
                    if ((ugrCurrent.Index + 1) < tblEvents.Rows.Count)
                    {
                        MoveToNextEvent(ugrCurrent.Index + 1);
                    }
                    else
                    {
                        MoveToNextEvent(0);
                    }
                }
            }

            tblEvents.Update();
        }
        /// <summary>
        /// Wraps the other way: from row 0 with 5 rows, it moves to row 4.
        /// </summary>
        public void DoPreviousEvent()
        {
            if (tblEvents.Rows.Count > 0)
            {
                UltraGridRow ugrCurrent = tblEvents.ActiveRow;

                if (ugrCurrent != null)
                {
                    if ((ugrCurrent.Index - 1) > -1)
                    {
                        MoveToNextEvent(ugrCurrent.Index - 1);
                    }
                    else
                    {
                        MoveToNextEvent(tblEvents.Rows.Count - 1);
                    }
                }
            }

            tblEvents.Update();
        }
        /// <summary>
        /// The last remaining trace becomes active, or -1 when none remain. The tab is found by the
        /// same ToString key it was given when opened.
        /// </summary>
        public void DoRemoveTrace(CTrace oTrace)
        {
            mTraces.Remove(oTrace);

            mTraces.ActiveTraceIndex = mTraces.Count - 1;

            tabControlTraces.Tabs.RemoveAt(tabControlTraces.Tabs.IndexOf(oTrace.ToString()));
        }
        /// <summary>
        /// Saves to the trace's current file name.
        /// </summary>
        public static void DoSave(CTrace oTraceToSave)
        {
            DoSave(oTraceToSave, oTraceToSave.Filename);
        }
        /// <summary>
        /// Accepts only .sor and .sorbak in any letter case: "A.SOR" passes, while "a.bak" shows a
        /// message and nothing is saved.
        /// </summary>
        public static void DoSave(CTrace oTraceToSave, string sFileName)
        {
            if (Path.GetExtension(sFileName).ToLower() != ".sor"
                &&
                Path.GetExtension(sFileName).ToLower() != ".sorbak")
            {
                MessageBox.Show(Resources.Incorrect_Extension);
                return;
            }
            
            General.SaveFile(oTraceToSave, sFileName, ref mbIgnoreFurtherErrors);
            // Called with the same path once SaveFile returns. It is not reached if SaveFile
            // throws.
            TRMRegistry.RemoveCachedItem(sFileName);
        }
        /// <summary>
        /// First checks every open trace, whatever its mode, for an existing read-only file. If any
        /// is found, nothing is saved. Only traces whose mode equals eMode are then saved.
        /// </summary>
        public void DoSaveAll(TraceModes eMode)
        {
            bool bWrite = false;
            mbIgnoreFurtherErrors = false;

            foreach (CDrawnTrace oTrace in mTraces)
            {
                if (File.Exists(oTrace.Filename))
                {
                    FileInfo oInfo = new FileInfo(oTrace.Filename);

                    if (oInfo.IsReadOnly)
                    {
                        bWrite = true;
                        break;
                    }
                }
            }

            if (bWrite)
            {
                MessageBox.Show(Resources.Warning_Read_Only);
                return;
            }

            foreach (CDrawnTrace oTrace in mTraces)
            {
                if (oTrace.TraceMode == eMode)
                {
                    DoSave(oTrace);
                }
            }
        }
        /// <summary>
        /// oTraceToSave only seeds the dialog's starting file name and the null check. On OK, every
        /// Reference trace is saved, each under its own name. Style 1 uses ConvertDialog and any
        /// other value uses SaveAsDialog.
        /// </summary>
        public void DoSaveAs(CTrace oTraceToSave, bool bConvert, int nDialogStyle)
        {
            if (oTraceToSave == null) return;

            SaveAsDialog dlgSaveAs;

            if (nDialogStyle == 1)
            {
                dlgSaveAs = new ConvertDialog(oTraceToSave.Filename, bConvert);
            }
            else
            {
                dlgSaveAs = new SaveAsDialog(oTraceToSave.Filename, bConvert);
            }

            if (dlgSaveAs.ShowDialog() == DialogResult.OK)
            {
                foreach (CDrawnTrace oTrace in mTraces)
                {
                    // Each trace has its own try block, so a failure shows a message, is logged,
                    // and the loop continues with the next trace.
                    try
                    {
                        if (oTrace.TraceMode == TraceModes.Reference)
                        {
                            string sTempKey = oTrace.ToString();
                            string sOldFileName = oTrace.Filename;

                            // The dialog's location data is completed with this trace's fiber
                            // number, port and wavelength, so each trace gets a distinct file
                            // name, and its folder is created when missing.
                            LocationData cNewData = dlgSaveAs.SaveAsLocationData();
                            cNewData.FiberNumber = (int)oTrace.FiberNumber;
                            cNewData.TestPort = oTrace.FiberType;
                            cNewData.Wavelength = oTrace.Wavelength;

                            string sSaveFilename = cNewData.GetFileName();
                            string sSaveDirectory = Path.GetDirectoryName(sSaveFilename);

                            if (!Directory.Exists(sSaveDirectory))
                            {
                                Directory.CreateDirectory(sSaveDirectory);
                            }

                            // The trace's site, cable and direction fields are set before saving
                            // so they are written to the new file. AToB maps to 0 and any other
                            // direction to 1.
                            oTrace.JobSite = cNewData.Job;
                            oTrace.EndOneSite = cNewData.Loc1;
                            oTrace.EndTwoSite = cNewData.Loc2;
                            oTrace.CableID = cNewData.CableID;
                            oTrace.ResultsDirectionIdx = (cNewData.Direction == TestDirections.AToB ? 0 : 1);

                            DoSave(oTrace, sSaveFilename);
                            oTrace.Filename = sSaveFilename;
                            oTrace.IsDirty = false;

                            // The key is recomputed after Filename changes, and the tab found by
                            // the old key is rekeyed so later lookups by ToString still find it.
                            string sNewKey = oTrace.ToString();

                            tabControlTraces.Tabs[tabControlTraces.Tabs[sTempKey].Index].Key = sNewKey;

                            // When converting, the old file is renamed by appending "bak" (for
                            // example, "x.sor" becomes "x.sorbak"). Names already ending in "bak"
                            // are left alone, so the suffix is never doubled.
                            if (bConvert && !sOldFileName.EndsWith("bak"))
                            {
                                File.Move(sOldFileName, sOldFileName + "bak");
                            }

                            IsStructuredData = true;
                        }
                    }
                    catch (UnauthorizedAccessException x)
                    {
                        MessageBox.Show(Resources.Error_InvalidDirectory, Resources.Error);
                        ExceptionHandler.Log(x);
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(Resources.Error_Unknown, Resources.Error);
                        ExceptionHandler.Log(x);
                    }
                }

                // Refreshes the displayed data once after all traces are processed.
                UpdateCurrentData(mTraces.ActiveTrace);
            }
        }
        /// <summary>
        /// Delegates the swap to the main graph, then forces a redraw.
        /// </summary>
        public void DoSwapCursor()
        {
            cTraceMainGraph.DoSwapCursor();
            cTraceMainGraph.Refresh();
        }

        #endregion Methods
    }
}
