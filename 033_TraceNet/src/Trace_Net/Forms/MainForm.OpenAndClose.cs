/*
 * Opens, steps through, colours and closes OTDR trace files in the main window, and sets up its
 * graphs, grids and saved settings. Every open trace lives in mTraces, which the main graph and
 * the mini graph share, and each trace also gets a tab keyed by its ToString text. DoOpenTrace
 * first closes any traces of the same TraceMode (DoCloseTrace) and stops if the user cancels
 * there. It then loads one or more files, adds each one to mTraces and the tab control, and copies
 * zoom and cursors from the active trace. DoFindTrace builds a sorted file list from the filter
 * that GetFilter produced on the first open and opens the neighbouring file. DoExit and DoCloseAll
 * call DoCloseTrace for Primary and then Baseline, and a true result means the user cancelled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO.OTDR;
using Jalvinor.Windows;
using Jalvinor.Windows.Forms;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using NWO = Jalvinor.Windows.Otdr;

namespace Trace_Net.Forms
{
    public partial class MainForm : BaseForm
    {
        #region Fields (4)

        /// <summary>
        /// Stores the opened traces.
        /// </summary>
        private readonly CTraces mTraces = new CTraces();

        private Color clrFail = Color.LightPink;

        private Color clrPass = Color.LightGreen;

        private Color clrMarginal = Color.Yellow;
        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="MainForm">MainForm</see> class.
        /// Doesn't open a trace.
        /// </summary>
        public MainForm()
        {
            // The designer controls must exist before DoInit, because DoInit reads the grids,
            // menus and graphs.
            InitializeComponent();
            DoInit();
            // The handlers are wired before DoLoadSettings and before any trace is opened, so the
            // first open already raises cursor and active-trace notifications.
            cTraceMainGraph.GraphCursorsMoved += CursorMoved;
            cTraceMainGraph.ActiveCursorChanged += cTraceMainGraph_ActiveCursorChanged;
            mTraces.ActiveTraceChanged += moOpenTraces_ActiveTraceChanged;
            DoLoadSettings();
            // This is a static flag, so it applies to every CTrace in the process and not only to
            // this form's traces.
            CTrace.IgnoreDirtyCursors = true;

            // ForceOpenFile is handled by MainForm_ForceOpenFile and lets an open be requested
            // through an event.
            ForceOpenFile += new ForceOpenFileEvent(MainForm_ForceOpenFile);
        }

        public MainForm(string sFileName)
            : this()
        {
            // Clearing mbFiltered makes the DoOpenTrace call below compute sFilter from this file,
            // which DoFindTrace later uses to step through neighbouring files.
            mbFiltered = false;
            DoOpenTrace(sFileName, TraceModes.Primary);
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void DoInit()
        {
            // Whether the debug menu is visible comes only from the ShowDebug user setting.
            debugToolStripMenuItem.Visible = Properties.Settings.Default.ShowDebug;
            cTraceMainGraph.Text = Properties.Resources.msg_SelectTraces;
            cTraceMiniGraph.Text = Properties.Resources.msg_SelectTraces;

            // Both graphs hold the same CTraces instance, so adding, removing or activating a
            // trace in mTraces shows up in both without further copying.
            cTraceMainGraph.Traces = mTraces;
            cTraceMiniGraph.Traces = mTraces;

            // The flags are OR-ed together, so the repeated Grid and Range entries do not change
            // the result.
            cTraceMainGraph.DisplayMode = GraphDisplayModes.Cursors | GraphDisplayModes.Events | GraphDisplayModes.LSALines |
                                        GraphDisplayModes.Grid |
                                        GraphDisplayModes.Range |
                                        GraphDisplayModes.Grid |
                                        GraphDisplayModes.Grid |
                                        GraphDisplayModes.Border |
                GraphDisplayModes.Range;

            // The grid captions are set after the graphs are configured and before the
            // recent-files menu is sized; none of these steps reads the others.
            DoInitializeDataGrid();

            mruToolStripItem1.MaxFiles = (int)Properties.Settings.Default.NumRecentFiles;

            // Linking the mini graph to the main graph gives it the main graph as its parent view.
            cTraceMiniGraph.ParentGraph = cTraceMainGraph;

            viewToolbarTextItem.Checked = Properties.Settings.Default.ToolbarDisplayText;
            // At start-up this runs on whatever ActiveTrace the still-empty collection reports, so
            // the data panels begin in their no-trace state.
            this.UpdateCurrentData(mTraces.ActiveTrace);
        }

        private void DoInitializeDataGrid()
        {
            // In the designer the resource captions are not applied, which leaves the layout as
            // designed.
            if (DesignMode) { return; }
            // Each caption is set in its own try block, so a column key missing from a band is
            // logged and the remaining captions are still set.
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["EventTable"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventTable;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["NumberEvents"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_LinkEventCount;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkLossIcon"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_LinkPassIcon;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkLoss"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_LinkLoss;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkORL"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_LinkORL;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblGeneralInfo.DisplayLayout.Bands[0].Columns["LinkLength"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_LinkLength;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }

            // Events
            try
            {
                // The same pattern applies to the events grid: each header is replaced by a
                // localized resource string, and a missing column only logs.
                tblEvents.DisplayLayout.Bands[0].Columns["Icon"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventIcon;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["FiberBefore"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventBefore;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["LinkEvents"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_LinkEvents;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["ID"].Header.Caption = Trace_Net.Properties.Resources.Header_Column_EventNum;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["AttenBefore"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventAttenBefore;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["LossBefore"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventLossBefore;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Source"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventSource;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["ThresholdIcon"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventPassIcon;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Type"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventType;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Location"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventLocation;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Refl"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventReflectance;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
            try
            {
                tblEvents.DisplayLayout.Bands[0].Columns["Loss"].Header.Caption =
                    Trace_Net.Properties.Resources.Header_Column_EventLoss;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
        }

        /// <summary> Swaps the cursors. </summary>
        private void DoSwapCursor()
        {
            cTraceMainGraph.DoSwapCursor();
            // The swap happens inside the graph, and Refresh is needed to redraw both cursors in
            // their new places.
            cTraceMainGraph.Refresh();
        }

        /// <summary>
        /// Loads the settings from file.
        /// </summary>
        private void DoLoadSettings()
        {
            // Link files are looked up next to the executable, or in a culture subfolder: with
            // CurrentCulture "fr-FR" the path becomes StartupPath\fr-FR\, while an empty setting
            // or "en-US" keeps StartupPath\.
            string basePath = Application.StartupPath + Path.DirectorySeparatorChar;
            if (Properties.Settings.Default.CurrentCulture != string.Empty && Properties.Settings.Default.CurrentCulture != "en-US")
                basePath += Properties.Settings.Default.CurrentCulture + Path.DirectorySeparatorChar;

            try
            {
                weblinkWebsiteLinks.BeginInit();
                // The website list checks for a null result before adding; the user-guide list
                // below adds its result directly. Any failure in either block shows the same
                // load-error message.
                IEnumerable<Weblink> weblinksEnumerableWeb = Weblink.LoadFromXML(basePath + Properties.Settings.Default.Links_Web, Path.GetDirectoryName(Application.ExecutablePath), true);
                if (weblinksEnumerableWeb != null)
                    weblinkWebsiteLinks.Weblinks.AddRange(weblinksEnumerableWeb);
                weblinkWebsiteLinks.EndInit();
            }
            catch
            {
                MessageBox.Show(Properties.Resources.Error_LoadWeblinks);
            }

            try
            {
                weblinkUserGuides.BeginInit();
                weblinkUserGuides.Weblinks.AddRange(Weblink.LoadFromXML(basePath + Properties.Settings.Default.Links_Manuals, Path.GetDirectoryName(Application.ExecutablePath), false));
                weblinkUserGuides.EndInit();
            }
            catch
            {
                MessageBox.Show(Properties.Resources.Error_LoadWeblinks);
            }
            mruToolStripItem1.MaxFiles = (int)Properties.Settings.Default.NumRecentFiles;

            // A stored splitter position that the control rejects is only logged, so the layout
            // keeps its designer value.
            try
            {
                splitEventTable.SplitPosition = Properties.Settings.Default.Position_SplitEventTable;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }

            try
            {
                splitTraceInfo.SplitPosition = Properties.Settings.Default.Position_SplitTraceInfo;
            }
            catch (Exception exc)
            {
                ExceptionHandler.Log(exc);
            }
        }

        /// <summary>
        /// Opens the file that lies nStepDirection places before or after the active trace in the
        /// folder's sorted file list and wraps around at both ends. The new file opens in the
        /// active trace's TraceMode, which closes the traces of that mode.
        /// </summary>
        private void DoFindTrace(int nStepDirection)
        {
            string filePath = mTraces.ActiveTrace.Filename;
            string filter = GetFilter(filePath);

            // If the active file yields a different filter from the one saved at the first open, a
            // file that DoFindMatch returns and that does yield the saved filter is used instead.
            // Stepping then continues within the same family of files.
            if (!filter.Equals(sFilter))
            {
                // This branch is skipped when the saved filter is just "*" plus this file's own
                // extension. In that case the active file already appears in the listing.
                if ((new StringBuilder("*").Append(Path.GetExtension(filePath)).ToString()) != sFilter)
                {
                    FileInfo[] infos = DoFindMatch(filePath);
                    foreach (FileInfo info in infos)
                    {
                        if (GetFilter(info.FullName).Equals(sFilter))
                        {
                            filePath = info.FullName;
                            break;
                        }
                    }
                }
            }

            string sFileName = Path.GetFileName(filePath);
            DirectoryInfo oDirInfo;
            try
            {
                oDirInfo = new DirectoryInfo(Path.GetDirectoryName(filePath));
            }
            catch (Exception exc)
            {
                // A path whose directory can't be read is reported as an ApplicationException that
                // carries the underlying message.
                throw new ApplicationException(new StringBuilder("The file could not be loaded for the following reason : ").Append(exc.Message).ToString());
            }

            string sFullNextFile = null;
            // The filter is upper case ("*_S*"); file systems that match names by case also need its lower-case form.
            FileInfo[] aoFiles = oDirInfo.GetFiles(sFilter).Concat(oDirInfo.GetFiles(sFilter.ToLowerInvariant()))
                .GroupBy(f => f.FullName).Select(g => g.First()).ToArray();

            // Files are sorted by name, ignoring case, so the step order is stable whichever
            // listing call returned a file. Duplicates were already removed by grouping on
            // FullName.
            List<FileInfo> lstFiles = new List<FileInfo>(aoFiles);
            lstFiles.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            int nCurrentIndex = -1;
            try
            {
                // FindIndex compares full paths without regard to case. When the active file is
                // absent from the filtered list it throws, and that is reported as a bad filter.
                nCurrentIndex = FindIndex(lstFiles, filePath);
            }
            catch (ArgumentException)
            {
                throw new FileLoadException("The filter used to find the trace was invalid");
            }
            // Wrap at the start of the list: with 5 files, index 0 and step -1, the result is
            // lstFiles[5 - 1] = lstFiles[4]. Only a single wrap is handled, so a step larger than
            // the list would fall outside its range.
            if ((nCurrentIndex + nStepDirection) < 0)
            {
                sFullNextFile = lstFiles[lstFiles.Count + nStepDirection].FullName;
            }
            else if (nCurrentIndex + nStepDirection > (lstFiles.Count - 1))
            {
                // Wrap at the end of the list: with 5 files, index 4 and step 1, the result is
                // lstFiles[4 + 1 - 5] = lstFiles[0].
                sFullNextFile = lstFiles[nCurrentIndex + nStepDirection - lstFiles.Count].FullName;
            }
            else
            {
                // Only in this in-range case are already-open traces skipped. A file that is
                // already open pushes the step one place further in the same direction.
                sFullNextFile = lstFiles[nCurrentIndex + nStepDirection].FullName;
                foreach (CTrace oTrace in mTraces)
                {
                    if (oTrace.Filename == sFullNextFile)
                    {
                        // The step grows by one in its current direction. For example, with index
                        // 1, the candidate at index 0 is already open, so the step goes from -1 to
                        // -2.
                        nStepDirection += nStepDirection < 0 ? -1 : 1;
                        if ((nCurrentIndex + nStepDirection) < 0)
                        {
                            // With 5 files, index 1 and step -2, this gives 5 + 1 - 2 = 4, the
                            // last file.
                            sFullNextFile = lstFiles[lstFiles.Count + nCurrentIndex + nStepDirection].FullName;
                        }
                        else if (nCurrentIndex + nStepDirection > (lstFiles.Count - 1))
                        {
                            sFullNextFile = lstFiles[nCurrentIndex + nStepDirection - lstFiles.Count].FullName;
                        }
                        else
                        {
                            sFullNextFile = lstFiles[nCurrentIndex + nStepDirection].FullName;
                        }
                    }
                }
            }
            // The cast assumes the active trace is a CDrawnTrace, which is the type DoOpenTrace
            // adds.
            DoOpenTrace(sFullNextFile, ((CDrawnTrace)mTraces.ActiveTrace).TraceMode);
        }

        /// <summary>
        /// Determines the filter.
        /// </summary>
        /// <param name="sFullFilePath">The full file path.</param>
        private string GetFilter(string sFullFilePath)
        {
            // Builds the wildcard pattern that DoFindTrace uses to list sibling files, based on
            // the name suffix or on the extension.
            string sFilter = null;
            string sExt = null;
            // Paths shorter than eight characters skip the suffix test and fall through to "*"
            // plus the extension.
            if (sFullFilePath.Length >= 8)
            {
                // The code takes the last eight characters and drops a four-character extension.
                // For "LINK_S01.SOR" this gives "_S01", and its first two characters in upper case
                // give "_S".
                var sTestCID = sFullFilePath.Substring(sFullFilePath.Length - 8);
                sExt = sTestCID.Remove(sTestCID.Length - 4);
                var sStripped = sExt.ToUpper().Remove(2);
                // A file without the "_S" suffix is grouped by extension family instead. ".S13"
                // and ".S15" share "*.s1*", and ".M85" and ".M13" share "*.m*".
                if (sStripped != "_S")
                {
                    string extension = Path.GetExtension(sFullFilePath).ToUpper();
                    if (extension == ".S13" || extension == ".S15")
                    {
                        sFilter = "*.s1*";
                    }
                    else if (extension == ".M85" || extension == ".M13")
                    {
                        sFilter = "*.m*";
                    }
                    else
                    {
                        sFilter = new StringBuilder("*").Append(Path.GetExtension(sFullFilePath)).ToString();
                        sExt = null;
                    }
                }
                else
                {
                    // With the "_S" marker the filter is "*_S*". It matches by name rather than by
                    // extension, which is why DoFindTrace also lists the lower-case form.
                    sFilter = new StringBuilder("*").Append(sStripped).Append("*").ToString();
                }
            }
            else
            {
                // A short path falls back to its own extension, for example "*.sor".
                sFilter = new StringBuilder("*").Append(Path.GetExtension(sFullFilePath)).ToString();
            }

            // Contains compares case-sensitively. For an M600-format file, an upper-case extension
            // such as ".S13" is therefore not found in "*.s1*" and is appended, giving
            // "*.s1*.S13".
            if (!sFilter.Contains(Path.GetExtension(sFullFilePath)) && Jalvinor.CF.OTDR.Logic.OTDRUtil.GetOTDRFileFormat(sFullFilePath) == OTDRFileFormat.M600)
            {
                sFilter += Path.GetExtension(sFullFilePath);
            }
            return sFilter;
        }

        /// <summary>
        /// Finds the index.
        /// </summary>
        /// <param name="lstFiles">The LST files.</param>
        /// <param name="sFileName">Name of the s file.</param>
        /// <exception cref="ArgumentException">The specified filename does not exist in the list</exception>
        private int FindIndex(List<FileInfo> lstFiles, string sFileName)
        {
            // The loop compares the paths in upper case, so the list and the active filename may
            // differ in case. The first match wins.
            for (int i = 0; i < lstFiles.Count; i++)
            {
                if ((lstFiles[i].FullName.ToUpper()) == (sFileName.ToUpper()))
                {
                    return i;
                }
            }
            // DoFindTrace catches this exception and rethrows it as a FileLoadException.
            throw new ArgumentException("The specified file does not exist in the list");
        }

        /// <summary>
        /// Does the next event.
        /// </summary>
        private void DoNextEvent()
        {
            // Nothing moves when the grid is empty or has no active row. From the last row the
            // selection wraps to row 0.
            if (tblEvents.Rows.Count > 0)
            {
                UltraGridRow row = tblEvents.ActiveRow;
                if (row != null)
                {
                    if ((row.Index + 1) < tblEvents.Rows.Count)
                    {
                        MoveToNextEvent(row.Index + 1);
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
        /// Does the previous event.
        /// </summary>
        private void DoPreviousEvent()
        {
            if (tblEvents.Rows.Count > 0)
            {
                UltraGridRow row = tblEvents.ActiveRow;
                if (row != null)
                {
                    // From the first row the selection wraps to the last row, the mirror of
                    // DoNextEvent.
                    if ((row.Index - 1) > -1)
                    {
                        MoveToNextEvent(row.Index - 1);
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
        /// Moves to next event.
        /// </summary>
        /// <param name="nIndex">Index of the n.</param>
        private void MoveToNextEvent(int nIndex)
        {
            // The previous selection is cleared first, so exactly one row ends up selected and
            // active.
            tblEvents.Selected.Rows.Clear();
            tblEvents.Selected.Rows.Add(tblEvents.Rows[nIndex]);
            tblEvents.Rows[nIndex].Activate();
            // The grid row index is used directly as an index into the active trace's Events. This
            // relies on the events grid listing those events in the same order.
            cTraceMainGraph.MoveToEvent(mTraces.ActiveTrace.Events[nIndex].Location);
        }

        /// <summary>
        /// Opens the trace.
        /// </summary>
        /// <param name="eOpenMode">The open mode.</param>
        private void DoOpenTrace(NWO.TraceModes eOpenMode)
        {
            var oOpenFileDlg = new OpenTraceDialog();
            string sTitle;
            // Only Primary and Baseline have a dialog title. Any other mode opens the dialog with
            // an empty title.
            switch (eOpenMode)
            {
                case NWO.TraceModes.Primary:
                    sTitle = Properties.Resources.Open_Primary;
                    break;
                case NWO.TraceModes.Baseline:
                    sTitle = Properties.Resources.Open_Baseline;
                    break;
                default:
                    sTitle = string.Empty;
                    break;
            }

            // Nothing happens if the user cancels the dialog. The overload called below shows most
            // open errors itself, and these handlers catch what it lets through.
            if (oOpenFileDlg.ShowDialog(sTitle, Handle) == DialogResult.OK)
            {
                try
                {
                    DoOpenTrace(oOpenFileDlg.FilePath, eOpenMode);
                }
                catch (FileNotFoundException exc)
                {
                    // A missing file gets its own message, and any other failure is reported as an
                    // invalid file. Both are logged first.
                    ExceptionHandler.Log(exc);
                    MessageBox.Show(Properties.Resources.Error_FileNotFound, Properties.Resources.Error_Generic,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                }
                catch (Exception exc)
                {
                    ExceptionHandler.Log(exc);
                    MessageBox.Show(Properties.Resources.Error_InvalidFile, Properties.Resources.Error_Generic,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Performs the exit.
        /// </summary>
        private void DoExit()
        {
            // Settings are saved before closing, so they are stored even when the user then
            // cancels the exit.
            Properties.Settings.Default.Save();
            // A true result means the user chose Cancel on an unsaved trace, so the form stays
            // open.
            if (DoCloseAll()) { return; }
            Close();
        }

        /// <summary>
        /// Closes all.
        /// </summary>
        private bool DoCloseAll()
        {
            // Primary traces are closed before Baseline traces. A cancel during the primary pass
            // leaves the baseline traces open.
            if (DoCloseTrace(TraceModes.Primary)) { return true; }
            if (DoCloseTrace(TraceModes.Baseline)) { return true; }
            return false;
        }

        /// <summary>
        /// Batches the edit.
        /// </summary>
        private static void DoBatchEdit()
        {
            using (var frmBatch = new BatchEditDialog())
            {
                frmBatch.ShowDialog();
            }
        }

        /// <summary>
        /// Batches the print.
        /// </summary>
        private void DoBatchPrint()
        {
            // Without any installed printer the batch print form is not opened at all.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Error_Printer_NotInstalled, Properties.Resources.Error_Print_General, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }
            using (var frmBatch = new BatchPrintForm())
            {
                frmBatch.ShowDialog();
            }
        }

        /// <summary>
        /// Deletes all events.
        /// </summary>
        private void DoDeleteAllEvents(CTrace oCurrentTrace)
        {
            // Events are removed only after a Yes. The trace is then redrawn from its now empty
            // event list.
            DialogResult tlaResponse = MessageBox.Show(Properties.Resources.Warn_DeleteAllEvent, Properties.Resources.Warn_EventDeletion, MessageBoxButtons.YesNo);
            if (tlaResponse == DialogResult.Yes)
            {
                oCurrentTrace.Events.Clear();
                // moBackupEvent is cleared together with the events.
                moBackupEvent = null;
                UpdateCurrentData(oCurrentTrace);
            }
        }

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="sFileName">Name of the file.</param>
        /// <param name="eOpenMode">The open mode.</param>
        private void DoOpenTrace(string sFileName, TraceModes eOpenMode)
        {
            try
            {
                // ActiveTraceChanged notifications are held back while traces are added and
                // removed. The finally block resumes them after a single UpdateCurrentData,
                // including on every early return.
                mTraces.SuspendActiveTraceChanged();

                // A missing file only gets a message. Because the finally block still runs, the
                // current data is refreshed and IsDirty is reset even on this path.
                if (!File.Exists(sFileName))
                {
                    MessageBox.Show(string.Format(Properties.Resources.Error_OpenFile_DoesNotExist, sFileName), 
                        Properties.Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Traces already open in the same mode are closed first, and a cancelled save
                // prompt aborts the open.
                if (DoCloseTrace(eOpenMode))
                {
                    return;
                }

                var aoFileNames = new System.Collections.Specialized.StringCollection();
                // The file joins the recent-files list before any loading is tried, so a file that
                // then fails to load still appears there.
                mruToolStripItem1.AddRecentlyUsedFile(sFileName);
                // When the Wavelengths setting is above 1, every file that DoFindMatch returns is
                // loaded along with the chosen one.
                if (Properties.Settings.Default.Wavelengths > 1 && File.Exists(sFileName))
                {
                    try
                    {
                        // If DoFindMatch reports a missing file, the whole open is abandoned. Any
                        // other failure falls back to loading only the chosen file.
                        foreach (FileInfo oFileInfo in DoFindMatch(sFileName))
                        {
                            aoFileNames.Add(oFileInfo.FullName);
                        }
                    }
                    catch (FileNotFoundException exc)
                    {
                        ExceptionHandler.Log(exc);
                        MessageBox.Show(string.Format(Properties.Resources.Error_OpenFile_DoesNotExist, sFileName), Properties.Resources.Error_Generic,
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    catch (Exception exc)
                    {
                        ExceptionHandler.Log(exc);
                        aoFileNames.Add(sFileName);
                    }
                }
                else
                {
                    aoFileNames.Add(sFileName);
                }
                // The names are processed from last to first. Each trace is added and gets a tab
                // as soon as it loads, so a break leaves the traces loaded before it open.
                for (int i = aoFileNames.Count - 1; i >= 0; i--)
                {
                    CDrawnTrace oTrace = null;
                    try
                    {
                        // The first attempt passes false. When that attempt fails or raises
                        // warnings, the user is asked whether to retry with true.
                        oTrace = General.OpenFile(aoFileNames[i], false);
                    }
                    catch (FileWarningsException exc)
                    {
                        ExceptionHandler.Log(exc);
                        // The prompt names sFileName, the file the user chose, even when
                        // aoFileNames[i] is another file from the match set.
                        if (MessageBox.Show(string.Format(Properties.Resources.Warn_OpenTrace, sFileName, General.DisplayExceptions(exc.InnerWarnings)),
                                            Properties.Resources.Error_Generic, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            try
                            {
                                oTrace = General.OpenFile(aoFileNames[i], true);
                            }
                            catch (Exception exc1)
                            {
                                MessageBox.Show(string.Format(Properties.Resources.Error_OpenTrace, sFileName, exc1.Message),
                                    Properties.Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else
                        {
                            // Declining the retry stops the loop. Files not yet processed are not
                            // loaded, and the ones already added stay.
                            break;
                        }
                    }
                    catch (Exception exc)
                    {
                        ExceptionHandler.Log(exc);
                        if (MessageBox.Show(string.Format(Properties.Resources.Warn_OpenTrace, sFileName, exc.Message),
                                            Properties.Resources.Error_Generic, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            try
                            {
                                oTrace = General.OpenFile(aoFileNames[i], true);
                            }
                            catch (Exception exc1)
                            {
                                MessageBox.Show(string.Format(Properties.Resources.Error_OpenTrace, sFileName, exc1.Message),
                                    Properties.Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Each loaded trace takes the mode of this open. DoCloseTrace and DoFindTrace
                    // use that mode to group traces.
                    oTrace.TraceMode = eOpenMode;
                    int nIndex = mTraces.Add(oTrace);

                    // sFilter is computed only on the first open after mbFiltered is cleared, so
                    // later opens keep stepping with the original filter.
                    if (!mbFiltered)
                    {
                        sFilter = GetFilter(sFileName);
                        mbFiltered = true;
                    }

                    // The tab's key is the trace's ToString text. DoColorSetup and DoRemoveTrace
                    // find the tab again through that text.
                    Infragistics.Win.UltraWinTabControl.UltraTab oTab = tabControlTraces.Tabs.Add(oTrace.ToString(), oTrace.ToString());
                    // Only the file the user chose becomes active and selected. The other matched
                    // files are loaded alongside it in the background.
                    if (aoFileNames[i] == sFileName)
                    {
                        mTraces.ActiveTraceIndex = nIndex;
                        tabControlTraces.SelectedTab = oTab;
                    }
                }
                if (mTraces.Count > 0)
                {
                    // If the chosen file was not among the loaded names, for example because of a
                    // break, the first trace becomes active.
                    if (mTraces.ActiveTraceIndex < 0)
                    {
                        mTraces.ActiveTraceIndex = 0;
                    }
                    // Every trace takes the active trace's zoom and active cursor. Cursor
                    // positions are copied in meters for as many cursors as both traces have.
                    foreach (CDrawnTrace oTrace in mTraces)
                    {
                        oTrace.VZoomFactor = mTraces.ActiveTrace.VZoomFactor;
                        oTrace.HZoomFactor = mTraces.ActiveTrace.HZoomFactor;
                        // copy active cursor from active trace to any thats loaded with it
                        oTrace.Cursors.ActiveCursorIndex = mTraces.ActiveTrace.Cursors.ActiveCursorIndex;
                        for (int k = 0; k < oTrace.Cursors.Count && k < mTraces.ActiveTrace.Cursors.Count; k++)
                        {
                            oTrace.Cursors[k].Location.SetInUnits(DistanceUnitTypes.Meters,
                                                                  mTraces.ActiveTrace.Cursors[k].Location.GetInUnits(DistanceUnitTypes.Meters));
                        }
                    }
                }

                try
                {
                    // The saved LSA state is applied to the traces after loading. An invalid
                    // stored value is only logged.
                    DoSwitchLSA((Jalvinor.Windows.Otdr.LSAModes)Properties.Settings.Default.LSAState);
                }
                catch (Exception exc)
                {
                    ExceptionHandler.Log(exc);
                }
            }
            finally
            {
                // Updating before resuming the notifications gives one consistent refresh. IsDirty
                // is then cleared, because opening alone is not an edit.
                UpdateCurrentData(mTraces.ActiveTrace);
                mTraces.ResumeActiveTraceChanged();
                //FORM NO LONGER DIRTY WHEN WE OPEN A FILE
                mTraces.IsDirty = false;
            }
        }

        /// <summary>
        /// Does the color setup.
        /// </summary>
        private void DoColorSetup()
        {
            foreach (CDrawnTrace oTrace in mTraces)
            {
                // Each trace is coloured on its own, and the result is then shown as a swatch on
                // the tab.
                Jalvinor.Reporting.FiberOpticSummary.ColorHelper.ColorTraces(new CDrawnTrace[] { oTrace });
                // Finally set the tabs color to the Trace color for easy association
                Bitmap bmap = new Bitmap(20, 20);
                using (Graphics gr = Graphics.FromImage(bmap))
                {
                    using (Brush br = new SolidBrush(oTrace.TraceColor))
                    {
                        gr.FillRectangle(br, 5, 5, 15, 15);
                        gr.DrawRectangle(Pens.Black, 4, 4, 15, 15);
                    }
                }
                // The tab is looked up by the trace's ToString key, the same key DoOpenTrace used
                // when it created it.
                tabControlTraces.Tabs[oTrace.ToString()].Appearance.Image = bmap;
            }
            tabControlTraces.Refresh();
        }

        /// <summary>
        /// Closes the trace.
        /// </summary>
        /// <param name="eTraceMode">The trace mode.</param>
        private bool DoCloseTrace(TraceModes eTraceMode)
        {
            // Returns true only when the user picks Cancel in a save prompt; otherwise it returns
            // false after closing every trace of the given mode.
            if (mTraces.Count > 0)
            {
                // The traces to close are first copied into a separate CTraces, so mTraces is not
                // changed while it is being scanned.
                var toRemove = new CTraces();

                // generate a listing of traces to be removed
                for (int i = 0; i < mTraces.Count; i++)
                {
                    if (((CDrawnTrace)mTraces[i]).TraceMode == eTraceMode)
                    {
                        toRemove.Add(mTraces[i]);
                    }
                }

                // go through the traces to see which need to be saved and remove them 1 at a time
                foreach (CDrawnTrace oTrace in toRemove)
                {
                    // Clean traces are removed without a prompt. Dirty ones are either saved
                    // automatically to their own file or put to the user.
                    if (!oTrace.IsDirty)
                    {
                        DoRemoveTrace(oTrace);
                    }
                    else
                    {
                        if (Trace_Net.Properties.Settings.Default.AutoSaveChanges)
                        {
                            DoSave(oTrace, oTrace.Filename);
                            DoRemoveTrace(oTrace);
                        }
                        else
                        {
                            string sMessage = string.Format(Trace_Net.Properties.Resources.Message_TraceChanged, oTrace);
                            DialogResult result = MessageBox.Show(sMessage, Trace_Net.Properties.Resources.Message_UnsavedTraces, MessageBoxButtons.YesNoCancel);
                            switch (result)
                            {
                                // Cancel returns at once. Traces already removed in this loop stay
                                // removed, and the rest stay open.
                                case DialogResult.Cancel:
                                    return true;
                                case DialogResult.No:
                                    // Choosing No clears the dirty flag before removal, so the
                                    // changes are dropped without saving.
                                    oTrace.IsDirty = false;
                                    DoRemoveTrace(oTrace);
                                    break;
                                case DialogResult.Yes:
                                    DoSave(oTrace, oTrace.Filename);
                                    DoRemoveTrace(oTrace);
                                    break;
                            }
                        }
                    }
                }
            }
            // The refresh runs only on the non-cancel path, after all matching traces are gone.
            Refresh();
            return false;
        }

        /// <summary>
        /// Does the remove trace.
        /// </summary>
        /// <param name="oTrace">The o trace.</param>
        private void DoRemoveTrace(CTrace oTrace)
        {
            mTraces.Remove(oTrace);
            // After any removal the last remaining trace becomes active. When none remain, the
            // index becomes -1.
            mTraces.ActiveTraceIndex = mTraces.Count - 1;
            // The tab is found through the trace's ToString text, the key it was given when it was
            // added.
            tabControlTraces.Tabs.RemoveAt(tabControlTraces.Tabs.IndexOf(oTrace.ToString()));
        }
        #endregion Methods
    }
}
