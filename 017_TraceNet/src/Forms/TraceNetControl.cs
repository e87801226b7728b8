/*
 * Hosts the trace viewer: the main and overview graphs share one trace collection, and the
 * menu-driven Do methods act on it. Auto events, threshold recalculation and event or trace edits
 * run through modal dialogs, then call UpdateCurrentData to refresh the active trace's display.
 * DoFindMatch and its SOR and M600 helpers build a wildcard pattern from a file's name and
 * wavelength to find sibling traces in the same folder. DoFindTrace uses that matching and the
 * current filter to step, with wrap-around, to the next or previous file. DoCloseTrace removes
 * traces of one mode, saving changed ones or asking first, and reports whether the user cancelled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows;
using Jalvinor.TRM.TraceView.Properties;
using System.Xml;
using Jalvinor.Windows.Controls.ResultsManager;
using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;
using Jalvinor.Windows.BatchEditor.AutoEvents.Editor;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

namespace Trace_Net.Forms
{
	public partial class TraceNetControl : UserControl
	{
        public event ForceOpenFileEvent ForceOpenFile;
        /// <summary>
        /// Raises ForceOpenFile only when a handler is attached. The constructor attaches this
        /// control's own handler, so raising it also reaches MainForm_ForceOpenFile.
        /// </summary>
        protected void OnForceOpenFile(string sFileName)
        {
            if (ForceOpenFile != null)
                ForceOpenFile(sFileName);
        }

        public event EventHandler UpdateResultsTree;
        /// <summary>
        /// Raised after DoFindTrace opens a new file, with this control as sender and empty event
        /// args.
        /// </summary>
        protected void OnUpdateResultsTree()
        {
            if (UpdateResultsTree != null)
                UpdateResultsTree(this, new EventArgs());
        }

        /// <summary>
        /// Static, so every instance of the control shares it; DoCloseTrace resets it to false at
        /// the start of each close.
        /// </summary>
        private static bool mbIgnoreFurtherErrors = false;
        private static readonly string LASER_CONFIG_FILENAME;
        private readonly CTraces mTraces = new CTraces();
        /// <summary>
        /// Holds the last event deleted by DoDeleteCurrentEvent, and mnBackupLocation holds the row
        /// index it had. Only one deletion is kept, and DoDeleteAllEvents clears it.
        /// </summary>
        private CEvent moBackupEvent = null;
        private int mnBackupLocation;
        /// <summary>
        /// File pattern for the folder that DoFindTrace steps through; it also decides whether the
        /// active file already belongs to the stepped set.
        /// </summary>
        private string sFilter;
        private bool mbFiltered;
        private Color clrPass = Color.LightGreen;
        private Color clrFail = Color.LightPink;
        private Color clrMarginal = Color.Yellow;
        private List<Jalvinor.CF.TestData.FileItem> files = new List<Jalvinor.CF.TestData.FileItem>();
        private bool mbLoading = false;
        private ToolStripMenuItem eventsToolStripMenuItem;
        private bool mbIsStructuredData;
        private ToolStripMenuItem lossToolStripMenuItem;
        private MRUToolStripItem mruToolStripItem1;
        private bool bTraceLoaded;

        private System.ComponentModel.IContainer components;
        private TextBox txtOtdrLoc;
        private Panel pnlGraph;
        private CTraceGraph cTraceMainGraph;
        private CTraceMiniGraph cTraceMiniGraph;
        private UltraTabStripControl tabControlTraces;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Label lblOtdrLoc;
        private TabPage tabPage2;
        private TextBox txtCompany;
        private Label lblCompany;
        private TextBox txtOperator2;
        private Label lblOperator2;
        private TextBox txtTraceComment;
        private TextBox txtFarSite;
        private TextBox txtTestSite;
        private TextBox txtTestedBy;
        private Label lblTraceComment;
        private Label lblFarSite;
        private Label lblTestSite;
        private Label lblTestedBy;
        private TextBox txtModuleID;
        private Label lblModule;
        private Label lblEndThresh;
        private TextBox txtEndThresh;
        private Button btnEditTraceInfo;
        private TextBox txtBackScatter;
        private TextBox txtIndex;
        private Label lblLossThresh;
        private Label lblBackscatter;
        private Label lblIndex;
        private Label lblReflThresh;
        private Label lblAverage;
        private Label lblRange;
        private Splitter splitEventTable;
        private UltraDataSource dataSourceGeneralInfo;
        private UltraGrid tblGeneralInfo;
        private Splitter splitTraceInfo;
        private ToolStripMenuItem deleteEventToolStripMenuItem1;
        private Label lblCursorB;
        private Label lblCursorAB;
        private Label lblCursorA;
        private ToolStripMenuItem editEventToolStripMenuItem;
        private ContextMenuStrip contextMenuEventTable;
        private UltraGrid tblEvents;
        private UltraDataSource dataSourceEvents;
        private Panel pnlEvents;
        private Label lblDatapoint;
        private TabPage tabPage1;
        private TextBox txtAverage;
        private TextBox txtDataPoint;
        private TextBox txtRange;
        private TextBox txtPulsewidth;
        private TextBox txtWavelength;
        private Label lblPulsewidth;
        private Label lblWavelength;
        private TextBox txtCableID;
        private Label lblCableID;
        private TextBox txtFiber;
        private Label lblFiber;
        private Label lblDate;
        private TextBox txtDate;
        private TextBox txtReflThresh;
        private TextBox txtLossThresh;
        private Panel pnlData;
        private Label lblInsertionLossData;
        private Label lblReflectanceData;
        private Label lblBData;
        private Label lblABData;
        private Label lblAData;
        private Label lblILoss;
        private Label lblLossMethod;
        private Label lblReflectance;
        private TabControl tabControl1;
        private ToolTip toolTipManager;
        private Timer focusTimer;
        private JobRouteCableDisplay jrcDisplay;
        private TabPage tabPage3;
        private TextBox txtModule;
        private Label label1;
        private TextBox txtSoftwareVer;
        private Label label2;
        private TextBox txtCalDate;
        private Label label3;
        private TextBox txtSN;
        private Label label4;
        private Label label5;
        private TextBox txtSupplier;
        private ToolStripMenuItem showDetaiToolStripMenuItem;

        public TraceNetControl()
        {
            InitializeComponent();
            this.showDetaiToolStripMenuItem.Visible = false;
            // Skips trace setup and event wiring when the control is created in design mode.
            if (this.DesignMode)
                return;

            // Runs before the graph events are hooked, so UpdateCurrentData and UpdateCursorData
            // inside DoInit run without those handlers attached.
            DoInit();

			TraceMainGraph.GraphCursorsMoved += CursorMoved;
            TraceMainGraph.ActiveCursorChanged += cTraceMainGraph_ActiveCursorChanged;
            this.TraceMainGraph.MouseClick += cTraceMainGraph_MouseDown;
			mTraces.ActiveTraceChanged += moOpenTraces_ActiveTraceChanged;
			DoLoadSettings();
            // Static setting on CTrace, so it affects every trace in the process, not just those
            // in this control.
            Jalvinor.CF.OTDR.Logic.CTrace.IgnoreDirtyCursors = true;
            ForceOpenFile += MainForm_ForceOpenFile;
        }

        public bool DataChanged
        {
            // True as soon as any trace shown in the main graph is dirty. DoInit points that graph
            // at mTraces, so this covers every open trace.
            get
            {
                for (int nLoop = 0; nLoop < TraceMainGraph.Traces.Count; nLoop++)
                {
                    if (TraceMainGraph.Traces[nLoop].IsDirty)
                        return true;
                }
                return false;
            }
            // Writes the same flag to every trace; setting false marks all of them as saved.
            set
            {
                for (int nLoop = 0; nLoop < TraceMainGraph.Traces.Count; nLoop++)
                {
                    TraceMainGraph.Traces[nLoop].IsDirty = value;
                }
            }
        }

        public ToolStripMenuItem EventMenu
        {
            get { return eventsToolStripMenuItem; }
            // Assigning a menu disables every menu item directly under it, leaving separators and
            // other item types as they are.
            set 
            { 
                eventsToolStripMenuItem = value;
                if (eventsToolStripMenuItem != null)
                {
                    foreach (ToolStripItem tsiEachItem in eventsToolStripMenuItem.DropDownItems)
                    {
                        if (tsiEachItem is ToolStripMenuItem)
                            tsiEachItem.Enabled = false;
                    }
                }
            }
        }

        public List<Jalvinor.CF.TestData.FileItem> Files
        {
            get { return files; }
        }

        public bool IsStructuredData
        {
            get { return mbIsStructuredData; }
            set { mbIsStructuredData = value; }
        }

        public ToolStripMenuItem LossMenu
        {
            get { return lossToolStripMenuItem; }
            set { lossToolStripMenuItem = value; }
        }

        public MRUToolStripItem MRUMenu
        {
            get { return mruToolStripItem1; }
            set { mruToolStripItem1 = value; }
        }

        public bool TraceLoaded
        {
            get { return bTraceLoaded; }
            set { bTraceLoaded = value; }
        }

        public CTraceGraph TraceMainGraph
        {
            get { return cTraceMainGraph; }
        }

        public CTraceMiniGraph TraceMiniGraph
        {
            get { return cTraceMiniGraph; }
        }

        /// <summary>
        /// The laser config file is read from the application's folder. It is loaded and parsed
        /// outside the try, so only an ArgumentException raised after parsing is turned into the
        /// baseline message.
        /// </summary>
        public void DoAutoEvents()
        {
            string sCurrentDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            string sFilename = System.IO.Path.Combine(sCurrentDirectory, LASER_CONFIG_FILENAME);
            XmlDocument oDoc = OTDRConfigHelper.Load(sFilename);
            CLaserInfoList oWavelengthAlgos = OTDRConfigHelper.ParseDoc(oDoc);
            try
            {
                Jalvinor.CF.OTDR.Logic.AutoEvents.InitAlgorithms(oWavelengthAlgos.mWavlengthAlgorithms);

                AutoEventsDialog oEvents = new AutoEventsDialog(mTraces);
                // Only a dialog result of OK runs detection. Either way the dialog is disposed and
                // the active trace's view is refreshed.
                if (oEvents.ShowDialog() == DialogResult.OK)
                {
                    int nTempLossThreshold;
                    int nTempRLThreshold;
                    foreach (CDrawnTrace oEachTrace in mTraces)
                    {
                        try
                        {
                            // Change notifications stay suspended while events and losses are
                            // rebuilt. The finally block resumes them even when detection throws,
                            // so a failed trace is not left muted.
                            oEachTrace.SuspendChangedEvent();
                            // Only traces in Otdr mode are processed; traces in other modes are
                            // skipped.
                            if (oEachTrace.TraceMode == TraceModes.Otdr)
                            {
                                // Clears any forced algorithm and selects the algorithm by module
                                // ID. These are static settings, so they stay in effect after this
                                // loop.
                                Jalvinor.CF.OTDR.Logic.AutoEvents.CurrentOverrideAlgorithm = AutoEventsAlgorithm.None;
                                Jalvinor.CF.OTDR.Logic.AutoEvents.UseModuleIDForAlgorithm = true;
                                oEachTrace.AutoEvents(Jalvinor.Datacom.ViaviType.Unknown);
                                oEachTrace.RollupLosses();
                                // The loss and ORL thresholds returned through the out parameters
                                // are not used here.
                                Jalvinor.CF.OTDR.Logic.AutoEvents.CalcLinkLossAndORL(oEachTrace, out nTempLossThreshold, out nTempRLThreshold);
                            }
                        }
                        catch (Exception excp)
                        {
                            Jalvinor.Windows.ExceptionHandler.Log(excp);
                            string sMessage = String.Format(Resources.Err_AutoEventsFailed, Path.GetFileName(oEachTrace.Filename), excp.Message); MessageBox.Show(sMessage, Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        finally
                        {
                            oEachTrace.ResumeChangeEvent();
                        }

                    }

                }

                oEvents.Dispose();
                UpdateCurrentData(mTraces.ActiveTrace);
            }
            catch (ArgumentException)
            {
                MessageBox.Show(Resources.Error_AutoEventsBaseline);
            }

        }

        public void DoBatchEdit()
        {
            Form oForm = new Forms.BatchEditDialog();
            oForm.ShowDialog();
            oForm.Dispose();
        }

        public void DoBatchPrint()
        {
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageBox.Show(Resources.Error_Printer_NotInstalled, Resources.Error_Print_General, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
        }

        /// <summary>
        /// Returns true when the user cancels. A cancel while closing the Otdr traces stops before
        /// the Similar traces are looked at.
        /// </summary>
        public bool DoCloseAll()
        {
            if (DoCloseTrace(TraceModes.Otdr) == true)
                return true;
            if (DoCloseTrace(TraceModes.Similar) == true)
                return true;
            return false;
        }

        public bool DoCloseTrace(TraceModes eTraceMode)
        {
            mbIgnoreFurtherErrors = false;
            if (mTraces.Count > 0)
            {
                // The traces of the requested mode are copied out first, so removing them does not
                // happen while the loop is still indexing mTraces.
                CTraces oTracesToRemove = new CTraces();
                for (int nLoop = 0; nLoop < mTraces.Count; nLoop++)
                {
                    if (((CDrawnTrace)mTraces[nLoop]).TraceMode == eTraceMode)
                        oTracesToRemove.Add(mTraces[nLoop]);
                }

                SaveOnExit hSaveOnExit = new SaveOnExit();
                Dictionary<string, Jalvinor.CF.OTDR.Logic.CTrace> oHash = new Dictionary<string, CTrace>();
                foreach (CDrawnTrace oTrace in oTracesToRemove)
                {
                    // Clean traces are removed at once. Dirty traces are saved without asking when
                    // AutoSaveChanges is on; otherwise they are listed in the save dialog and
                    // keyed by file name in oHash.
                    if (!oTrace.IsDirty)
                    {
                        DoRemoveTrace(oTrace);
                        continue;
                    }
                    else if (Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoSaveChanges)
                    {
                        DoSave(oTrace, oTrace.Filename);
                        DoRemoveTrace(oTrace);
                    }
                    else
                    {
                        hSaveOnExit.AddFile(oTrace.Filename, "Trace");
                        // Dictionary.Add throws ArgumentException if two dirty traces have the
                        // same file name.
                        oHash.Add(oTrace.Filename, oTrace);
                    }
                }
                using (hSaveOnExit)
                {
                    if (hSaveOnExit.Rows.Count > 0)
                    {
                        DialogResult eResult = hSaveOnExit.ShowDialog();
                        // Cancel returns true and leaves every listed trace open and dirty.
                        if (eResult == DialogResult.Cancel)
                            return true;

                        for (int nIndex = 0; nIndex < hSaveOnExit.Rows.Count; nIndex++)
                        {
                            string sType = hSaveOnExit.Rows[nIndex]["TypeCol"].ToString();
                            string sFileName = hSaveOnExit.Rows[nIndex]["FileCol"].ToString();
                            // A trace is saved only when the dialog returned Yes and its row is a
                            // "Trace" row with SaveCol ticked. Any other non-Cancel result removes
                            // all listed traces without saving.
                            if ((eResult == DialogResult.Yes) && (sType == "Trace") && ((bool)hSaveOnExit.Rows[nIndex]["SaveCol"] == true))
                            {
                                SaveFile(sFileName);
                            }
                            DoRemoveTrace(oHash[sFileName]);
                        }
                    }
                }
            }
            this.Refresh();
            // After closing, the first remaining tab is selected if any are left.
            if (tabControlTraces.Tabs.Count > 0)
                tabControlTraces.SelectedTab = tabControlTraces.Tabs[0];
            return false;
        }

        public void DoColorSetup()
        {
            // Colouring may add new primary wavelength colours. A change in the count before and
            // after is what triggers Program.AddNewColors.
            int nCountOfColors = ColorHelper.primaryWavelengthColors.Count;
            ColorHelper.ColorTraces(mTraces);
            if (nCountOfColors != ColorHelper.primaryWavelengthColors.Count)
            {
                Program.AddNewColors(mTraces);
            }
            foreach (CDrawnTrace oTrace in mTraces)
            {
                // Builds a 20×20 tab icon: the trace colour fills the square from 5 to 20, with a
                // black outline drawn one pixel up and left, 4 to 19. The tab is looked up by the
                // trace's ToString() value.
                Bitmap oBitmap = new Bitmap(20, 20);
                using (Graphics oGr = Graphics.FromImage(oBitmap))
                {
                    using (Brush oBrush = new SolidBrush(oTrace.TraceColor))
                    {
                        oGr.FillRectangle(oBrush, 5, 5, 15, 15);
                        oGr.DrawRectangle(Pens.Black, 4, 4, 15, 15);
                    }
                }
                tabControlTraces.Tabs[oTrace.ToString()].Appearance.Image = oBitmap;
            }
            tabControlTraces.Refresh();
        }

        public void DoDeleteAllEvents(CTrace oCurrentTrace)
        {
            DialogResult eRes = MessageBox.Show(Resources.Warn_DeleteAllEvent, Resources.Warn_EventDeletion, MessageBoxButtons.YesNo);
            if (eRes == DialogResult.Yes)
            {
                // Clearing every event makes the single-event backup meaningless, so it is dropped
                // as well.
                oCurrentTrace.Events.Clear();

                moBackupEvent = null;
                UpdateCurrentData(oCurrentTrace);
            }
        }

        public void DoDeleteCurrentEvent()
        {
            List<int> lstRemoved = new List<int>();
            foreach (UltraGridRow ugEachRow in tblEvents.Selected.Rows)
            {
                DialogResult eRes;
                // The grid keeps its rows until UpdateCurrentData, so the row index is lowered by
                // each event already removed above it to find the event in the active trace.
                int nIndex = ugEachRow.Index;
                foreach (int nRemoved in lstRemoved)
                {
                    if (nRemoved < ugEachRow.Index)
                        nIndex--;
                }
                CEvent oCurrentEvent = mTraces.ActiveTrace.Events[nIndex];
                eRes = MessageBox.Show(String.Format(Resources.Warn_DeleteEvent, ugEachRow.Index + 1, oCurrentEvent.Location.ToString(true, true)), Resources.Warn_EventDeletion, MessageBoxButtons.YesNo);
                if (eRes == DialogResult.Yes)
                {
                    // The backup is overwritten on each confirmed deletion, so after several
                    // deletions only the last one is kept.
                    mnBackupLocation = nIndex;
                    moBackupEvent = oCurrentEvent;
                    mTraces.ActiveTrace.Events.RemoveAt(nIndex);
                    lstRemoved.Add(ugEachRow.Index);
                }
            }
            UpdateCurrentData(mTraces.ActiveTrace);
        }

        public void DoEditCurrentEvent()
        {
            foreach (UltraGridRow ugEachRow in tblEvents.Selected.Rows)
            {
                CEvent oCurrentEvent = mTraces.ActiveTrace.Events[ugEachRow.Index];
                // The dialog gets the event object itself. The display is refreshed only when the
                // user confirms with OK.
                AddEventsDialog oForm = new AddEventsDialog(oCurrentEvent);
                oForm.Text = Resources.Header_EditEvent;
                if (oForm.ShowDialog() == DialogResult.OK)
                {
                    UpdateCurrentData(mTraces.ActiveTrace);
                }
                oForm.Dispose();
            }
            tblEvents.Refresh();
        }

        public void DoEditTrace()
        {
            if (mTraces.ActiveTrace != null)
            {
                // The dialog receives the whole trace collection. The display is refreshed
                // whatever the dialog returns.
                Form otForm = new TraceEditDialog(mTraces);
                otForm.ShowDialog();
                UpdateCurrentData(mTraces.ActiveTrace);
                otForm.Dispose();
            }
        }

        public void DoEvaluateThresholds()
        {

            // Recalculates against the whole trace collection; the display is refreshed only on
            // OK.
            ReCalcForm oForm = new ReCalcForm(mTraces);
            if (oForm.ShowDialog() == DialogResult.OK)
            {

                UpdateCurrentData(mTraces.ActiveTrace);

            }
            oForm.Dispose();
        }

        public void DoExit()
        {
            // Stores the user settings, including AutoSaveChanges and NumRecentFiles.
            Jalvinor.TRM.TraceView.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Chooses the matcher from the file's format, with SOR and SORBAK sharing one. An
        /// unrecognized format, whether detected or thrown as UnrecognizedFormatException, reaches
        /// the caller as ArgumentException.
        /// </summary>
        public static System.IO.FileInfo[] DoFindMatch(string sFileName)
        {
            try
            {
                switch (OTDRUtil.GetOTDRFileFormat(sFileName))
                {
                    case OTDRFileFormat.M600:
                        return DoFindM600Match(sFileName);
                    case OTDRFileFormat.SOR:
                    case OTDRFileFormat.SORBAK:
                        return DoFindSORMatch(sFileName);
                    default:
                        throw new ArgumentException("Unknown OTDR File format");
                }
            }
            catch (Jalvinor.CF.IO.UnrecognizedFormatException)
            {
                throw new ArgumentException("Unknown OTDR File format");
            }
        }

        public static FileInfo[] DoFindSORMatch(string sFileName)
        {
            if (File.Exists(sFileName))
            {
                Jalvinor.CF.OTDR.Logic.CTrace oTemp = Jalvinor.Windows.Otdr.Controls.General.OpenFile(sFileName, true);
                System.IO.FileInfo fiOpenFile = new System.IO.FileInfo(sFileName);
                // The last underscore-separated part is dropped and replaced by a wildcard. For
                // example, "LINK_07_m13.sor" splits into LINK, 07 and m13, which rebuilds as
                // "LINK_07_". At 1550 that gives "LINK_07_s??.sor". A name with no underscore
                // leaves only the wildcard part.
                string[] sSpliter = fiOpenFile.Name.Replace(".sor", String.Empty).Split('_');
                string sMatchFileName = String.Empty;
                for (int nIndex = 0; nIndex < sSpliter.Length - 1; nIndex++)
                {
                    sMatchFileName += sSpliter[nIndex] + '_';
                }

                // The extension test uses the opened trace's own Filename, lower-cased, and
                // wavelengths above 1300 get the "s" pattern. If that name ends in neither .sor
                // nor .sorbak, no wildcard is added.
                if (oTemp.Filename.ToLower().EndsWith(".sor"))
                {
                    if (oTemp.Wavelength > 1300)
                        sMatchFileName += "s??.sor";
                    else
                        sMatchFileName += "m??.sor";
                }
                else if (oTemp.Filename.ToLower().EndsWith(".sorbak"))
                {
                    if (oTemp.Wavelength > 1300)
                        sMatchFileName += "s??.sorbak";
                    else
                        sMatchFileName += "m??.sorbak";
                }

                if (sMatchFileName != String.Empty)
                {
                    List<System.IO.FileInfo> oList = new List<FileInfo>();
                    System.IO.FileInfo[] oFiles = fiOpenFile.Directory.GetFiles(sMatchFileName);
                    foreach (System.IO.FileInfo fiFile in oFiles)
                    {
                        oList.Add(fiFile);
                    };
                    // When nothing matches, the file that was passed in is returned alone, so
                    // callers always get at least one entry.
                    if (oList.Count == 0)
                        oList.Add(fiOpenFile);
                    return oList.ToArray();
                }
                else
                    throw new ArgumentException("No Match Found.");
            }
            else
                throw new FileNotFoundException("Unable to find matching file.", sFileName);
        }

        public static FileInfo[] DoFindM600Match(string sFileName)
        {
            if (File.Exists(sFileName))
            {
                Jalvinor.CF.OTDR.Logic.CTrace oTemp = Jalvinor.Windows.Otdr.Controls.General.OpenFile(sFileName, true);
                System.IO.FileInfo fiOpenFile = new System.IO.FileInfo(sFileName);
                // The extension is stripped, and the pattern keeps the base name and swaps the
                // extension for ".s??" or ".m??" by wavelength. For example, "RUN5.m13" read at
                // 1310 searches "RUN5.m??".
                string sBaseName = fiOpenFile.Name.Replace(Path.GetExtension(sFileName), String.Empty);

                string sMatchFileName = sBaseName;

                if (oTemp.Wavelength > 1300)
                    sMatchFileName += ".s??";
                else
                    sMatchFileName += ".m??";

                if (sMatchFileName != String.Empty)
                {
                    List<System.IO.FileInfo> oList = new List<FileInfo>();
                    System.IO.FileInfo[] oFiles = fiOpenFile.Directory.GetFiles(sMatchFileName);
                    foreach (System.IO.FileInfo fiFile in oFiles)
                    {
                        oList.Add(fiFile);
                    };
                    if (oList.Count == 0)
                        oList.Add(fiOpenFile);
                    return oList.ToArray();
                }
                else
                    throw new ArgumentException("No Match Found.");
            }
            else
                throw new FileNotFoundException("Unable to find matching file.", sFileName);
        }

		public void DoFindTrace(int nStepDirection) 
		{
			// Assumes an active trace exists; its file is the starting point for stepping.
			string sFileName = mTraces.ActiveTrace.Filename;
			string sCheckCurFilter = GetFilter(sFileName);
			// The active file is already in the stepped set when its own filter equals sFilter or
			// sFilter is "*" plus its extension. Otherwise the first wavelength match whose filter
			// equals sFilter becomes the starting file.
			if ((sCheckCurFilter.Equals(sFilter)) || ("*" + Path.GetExtension(sFileName)== sFilter))
			{		//	trace we have is part of the restricted set
			}
			else
			{
				FileInfo[] OnlyFiles = DoFindMatch(sFileName);

				foreach (FileInfo FilesMatched in OnlyFiles)
				{
					if (GetFilter(FilesMatched.FullName).Equals(sFilter))
					{
						sFileName = FilesMatched.FullName;
						break;
					}
				}
			}
			string sDisplayName = Path.GetFileName(sFileName);
			DirectoryInfo oDir;
			try 
			{
				oDir = new DirectoryInfo(Path.GetDirectoryName(sFileName));
			}
			catch (Exception exHandler) 
			{
				// A path whose folder cannot be resolved is reported as an ApplicationException
				// carrying the original message.
				throw new ApplicationException("The file could not be loaded for the following reason : " + exHandler.Message);
			}

			FileInfo[] fiList = oDir.GetFiles(sFilter);
			List<FileInfo> fiNewList = new List<FileInfo>(fiList);
			int nFileIndex = -1;
			try
			{
				nFileIndex = FindIndex(fiNewList, sFileName);
			}
			catch (ArgumentException)
			{
				throw new FileLoadException("The filter used to find the trace was invalid");
			}

			string sFilenameToLoad = null;
			// The step wraps around the folder list. With 5 files, stepping -1 from index 0 gives
			// 5 + (-1) = 4, the last file. Stepping +1 from index 4 gives 4 + 1 - 5 = 0, the first
			// file.
			if ((nFileIndex + nStepDirection)< 0)
			{
				sFilenameToLoad = fiNewList[fiNewList.Count + nStepDirection].FullName;
			}
			else if ((nFileIndex+nStepDirection) > (fiNewList.Count - 1))
			{
				sFilenameToLoad = fiNewList[nFileIndex + nStepDirection - fiNewList.Count].FullName;
			}
			else
			{
				sFilenameToLoad = fiNewList[nFileIndex + nStepDirection].FullName;
				// Only inside the list bounds, a target that is already open is skipped by moving
				// one more place in the same direction. The check runs once per open trace, so
				// several open files can push the step further.
				foreach (CTrace oEachTrace in mTraces)
				{
					if (oEachTrace.Filename == sFilenameToLoad)
					{
						nStepDirection += (nStepDirection < 0) ? -1 : 1;
						if ((nFileIndex + nStepDirection) < 0)
						{
							sFilenameToLoad = fiNewList[fiNewList.Count + nFileIndex + nStepDirection].FullName;
						}
						else if ((nFileIndex + nStepDirection) > (fiNewList.Count - 1))
						{
							sFilenameToLoad = fiNewList[nFileIndex + nStepDirection - fiNewList.Count].FullName;
						}
						else
						{
							sFilenameToLoad = fiNewList[nFileIndex + nStepDirection].FullName;
						}
					}
				}
			}
			// The new file opens in the same mode as the active trace. LastItem "-2" and LastPath
			// are stored before the results tree is told to update.
			DoOpenTrace(sFilenameToLoad, (mTraces.ActiveTrace as CDrawnTrace).TraceMode);
			Jalvinor.TRM.AppSettings.SettingsBase.SetItem("LastItem", "-2");
			Jalvinor.TRM.AppSettings.SettingsBase.SetItem("LastPath", sFilenameToLoad);
			OnUpdateResultsTree();
		}

		public void DoInit()
		{

			TraceMainGraph.Text = Resources.msg_SelectTraces;
			TraceMiniGraph.Text = Resources.msg_SelectTraces;
			// Both graphs share the same mTraces collection, so the overview graph always shows
			// the same traces as the main graph.
			TraceMainGraph.Traces = mTraces;
			TraceMiniGraph.Traces = mTraces;
			TraceMainGraph.DisplayMode = GraphDisplayModes.GridLines | GraphDisplayModes.XMarkers | GraphDisplayModes.YMarkers | GraphDisplayModes.ShowEvents | GraphDisplayModes.ShowMaskEvents | GraphDisplayModes.ShowMaskMargin;
			DoInitializeDataGrid();
            // The recent-files limit is applied only when a recent-files menu has already been
            // assigned at this point.
            if (this.MRUMenu != null)
			    MRUMenu.MaxFiles = (int)Jalvinor.TRM.TraceView.Properties.Settings.Default.NumRecentFiles;
			TraceMiniGraph.ParentGraph = TraceMainGraph;
			UpdateCurrentData(mTraces.ActiveTrace);
			UpdateCursorData();
			
		}

    }

}
