/*
 * Drives the wizard's last page. On activation it builds the template list and switches to the
 * report culture. It then loads the selected traces or result files into the preview document,
 * lays out the pages and switches the culture back. Print and PDF save repeat the same loading
 * sequence under the report culture with their own page bounds, then restore culture, cursor and
 * bounds. Double-click or Enlarge moves the preview control into a modal FloatingPreview window
 * and back, storing its position. Back, Finish and Start Over restore the culture captured on
 * activation and the wizard's original size, so activation must come before them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Diagnostics;

using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.TRM.TRMPreview;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.TRM.RulesSelection;
using Jalvinor.TRM.DataSelection;
using Jalvinor.TRM.AppSettings;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;



namespace Jalvinor.TRM.Report.Wizard
{
    /// <summary>
    /// This class implements the final wizard page used to display the preview of the TRM report
    /// after it is generated using the template(s), selected results, and additional data 
    /// entered on previous pages.
    /// </summary>
    public partial class CompletePage : ExternalWizardPage
    {
        #region Class Data
        /// <summary>
        /// Name of the thread culture in effect when the page was activated; Back, Finish and Start
        /// Over rebuild the culture from it, so it only holds a captured value after SetActive has
        /// run.
        /// </summary>
        private string msCurrentCulture = string.Empty;
        /// <summary>
        /// Guards against re-entering the enlarge logic while the preview is already hosted in the
        /// floating window, since both double-click and the Enlarge button lead there.
        /// </summary>
        private bool mbIsFloating = false;
        /// <summary>
        /// Set once SavePDFFile has written a file, and printing never sets it. Finish prompts for
        /// a save while it is false, and Start Over clears it.
        /// </summary>
        private bool mbReportSaved = false;
        #endregion Class Data

        #region Constructor
        public CompletePage()
        {
            InitializeComponent();
            // Overrides the button style assigned in InitializeComponent, so this value is the one
            // the page uses.
            this.trmPreview.ButtonStyle = TRMPreviewCtl.eButtonStyles.AllButDeselectZoom;
        }
        #endregion Constructor

        #region Support Methods
        /// <summary>
        /// Undoes the enlargement that SetActive allows: maximize is disabled, the window returns
        /// to normal state and is resized to the size the data-selection page recorded. It needs
        /// the wizard to be a Form that contains that page, or a cast yields null and the call
        /// throws.
        /// </summary>
        private void RestoreSize()
        {
            this.GetWizard().MaximizeBox = false;
            this.GetWizard().WindowState = FormWindowState.Normal;
            this.GetWizard().Size = (this.GetWizard().FindPage("DataSelectionPage") as DataSelectionPage).InitialSize;
        }
        /// <summary>
        /// Asks for a file name, rebuilds the preview document under the report culture and writes
        /// it as PDF. The suggested name comes from the first non-empty source: the ProjectJobName
        /// setting, the first job reference in the data-selection preview, the job of the first
        /// selected file, otherwise an asterisk.
        /// </summary>
        private void SavePDFFile()
        {
            string sName = SettingsBase.GetItem("ProjectJobName");

            if ( sName.Length <= 0 )
            {
                DataSelectionPage page = this.GetWizard().FindPage("DataSelectionPage") as DataSelectionPage;
                string sFilename = page.Selection.Results.ActiveItem.Display;

                if ( page.Selection.Preview.Document.JobDataReference.Count > 0 )
                    sName = page.Selection.Preview.Document.JobDataReference[0].Name;
                else if ( page.Selection.Files.Count > 0 )
                {
                    LocationData data = new LocationData(page.Selection.Files[0].FileName);
                    sName = data.Job;
                }
                else
                    sName = "*";
            }

            this.dlgSaveFile.FileName = DiskUtil.CleanFileName(sName);
            this.dlgSaveFile.FileName += ".pdf";
            this.dlgSaveFile.Filter = "pdf files (*.pdf)|*.pdf|All files (*.*)|*.*";
            // Cancelling the dialog leaves the document and mbReportSaved untouched.
            if ( this.dlgSaveFile.ShowDialog() == DialogResult.OK )
            {
                Cursor OldCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                // The current culture's name is kept so the finally block can restore it even when
                // loading or saving throws.
                string sCurCulture = Thread.CurrentThread.CurrentCulture.Name;
                try
                {
                    // A report culture with a non-empty name wins. Otherwise the startup culture
                    // is used, and the assignment is skipped when it already matches. Printing and
                    // activation repeat this choice, so all three build the report under the same
                    // culture.
                    if ( TRMRegistry.ReportCulture.Name.Length > 0 )
                        Thread.CurrentThread.CurrentCulture = TRMRegistry.ReportCulture;
                    else if ( Thread.CurrentThread.CurrentCulture.Name != TRMRegistry.StartupCulture.Name )
                        Thread.CurrentThread.CurrentCulture = TRMRegistry.StartupCulture;

                    string sFilename = dlgSaveFile.FileName;
                    // The user may type a name without the extension. The check is
                    // case-insensitive, so Report.PDF is kept as is rather than becoming
                    // Report.PDF.pdf.
                    if ( !sFilename.ToLower().EndsWith(".pdf") )
                        sFilename += ".pdf";
                    // Printer bounds come from the print dialog's current settings even though
                    // nothing is printed here.
                    this.trmPreview.Document.SetPrinterBounds(this.printDialog.PrinterSettings);

                    DataSelectionPage page = this.GetWizard().FindPage("DataSelectionPage") as DataSelectionPage;
                    trmPreview.Document.Settings = SettingsBase.Data;
                    // Job references are cleared before reloading so jobs from an earlier load do
                    // not pile up.
                    trmPreview.Document.JobDataReference.Clear();
                    trmPreview.Document.LastSelectedItem = page.Selection.Results.ActiveItem;
                    // Source priority: selected traces, then selected files, then the active
                    // results item's files, then all result files; if all are empty no jobs are
                    // loaded. With traces, the first one becomes both the current and the
                    // last-selected item.
                    if ( page.Selection.Traces != null && page.Selection.Traces.Count > 0 )
                    {
                        trmPreview.Document.CurrentItem = new TreeItem(Path.GetFullPath(page.Selection.Traces[0].Filename), page.Selection.Traces[0].Filename, "", ResultsItemType.Trace);
                        trmPreview.Document.LastSelectedItem = trmPreview.Document.CurrentItem;

                        List<FileItem> list = new List<FileItem>();
                        for ( int i = 0; i < page.Selection.Traces.Count; ++i )
                        {
                            FileItem item = new FileItem(ResultsItemType.Trace, page.Selection.Traces[i].Filename);
                            list.Add(item);
                        }

                        // After LoadJobs, each Traces entry is replaced by a TraceItem pairing
                        // list[i] with the trace at the same index, so the file list and the trace
                        // list must stay in the same order.
                        trmPreview.Document.LoadJobs(list);
                        for ( int i = 0; i < page.Selection.Traces.Count; ++i )
                        {
                            trmPreview.Document.Traces[i] = new TraceItem(list[i], page.Selection.Traces[i]);
                        }
                    }
                    else if ( page.Selection.Files.Count > 0 )
                        trmPreview.Document.LoadJobs(page.Selection.Files);
                    else if ( page.Selection.Results.ActiveItem.Files.Count > 0 )
                        trmPreview.Document.LoadJobs(page.Selection.Results.ActiveItem.Files);
                    else if ( page.Selection.Results.Files.Count > 0 )
                        trmPreview.Document.LoadJobs(page.Selection.Results.Files);

                    // Pages are laid out from the templates only after the jobs are loaded;
                    // ProcessPages is skipped when the document has refresh disabled.
                    trmPreview.Document.LoadPages();
                    if ( !trmPreview.Document.DisableRefresh )
                        trmPreview.Document.ProcessPages(false, false, true);

                    // The fixed bounds apply only while the PDF is written. The previous bounds
                    // are put back afterwards so the on-screen preview keeps its layout, and the
                    // view returns to the first page.
                    RectangleF OldBounds = trmPreview.Document.PrintBounds;
                    trmPreview.Document.PrintBounds = new RectangleF(0.0F, 0.0F, 610.0F, 790.0F);
                    trmPreview.Document.SavePDF(sFilename);
                    trmPreview.Document.PrintBounds = OldBounds;
                    trmPreview.Document.CurrentPage = 0;

                    // Set only after SavePDF returns, so a throw leaves Finish still prompting for
                    // a save.
                    mbReportSaved = true;
                }
                finally
                {
                    // Rebuilding the culture from its saved name brings back the one in effect
                    // before the save.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(sCurCulture);
                    this.Cursor = OldCursor;
                }
            }
        }

        #endregion Support Methods

        #region External Methods
        /// <summary>
        /// Leaving backwards restores the activation culture and size and clears the wizard's
        /// template list. On the next activation the templates therefore come from the registry
        /// options, unless an earlier page fills the list again.
        /// </summary>
        public override void OnWizardBack(WizardPageEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(this.msCurrentCulture);
            (this.GetWizard() as TRMWizardForm).ReportTemplates.Clear();
            this.RestoreSize();
            base.OnWizardBack(e);
        }
        /// <summary>
        /// This method checks to see whether or not the report was saved as a PDF before 
        /// allowing the wizard to terminate.
        /// </summary>
        /// <param name="e"></param>
        public override void OnWizardFinish(CancelEventArgs e)
        {
            if ( !this.mbReportSaved )
            {
                DialogResult result = MessageBox.Show(Properties.Resources.Save_report_before_exit,
                                                            Properties.Resources.Save_report_caption,
                                                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Yes saves, and the check below then finishes only if the save completed. No
                // finishes without a file; the flag stays false, so the block below does not
                // finish a second time. Cancel keeps the wizard open.
                if ( result == DialogResult.Yes )
                    this.SavePDFFile();
                else if ( result == DialogResult.No )
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(this.msCurrentCulture);
                    this.RestoreSize();
                    base.OnWizardFinish(e);
                }
                else
                    e.Cancel = true;
            }

            if ( this.mbReportSaved )
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(this.msCurrentCulture);
                this.RestoreSize();
                base.OnWizardFinish(e);
            }
        }
        #endregion External Methods

        #region Event Handlers
        /// <summary>
        /// Runs the same loading sequence as SavePDFFile under the report culture. It takes the
        /// page bounds from the chosen printer's printable area instead and never marks the report
        /// as saved.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Print the currently displayed report using the TRMPreviewView class.
            if ( printDialog.ShowDialog() == DialogResult.OK )
            {
                Cursor OldCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                // Grey scale is chosen from the printer's colour support before the culture switch
                // and stays set after printing.
                this.trmPreview.Document.UseGreyScale = !printDialog.PrinterSettings.SupportsColor;
                string sCurCulture = Thread.CurrentThread.CurrentCulture.Name;
                try
                {
                    if ( TRMRegistry.ReportCulture.Name.Length > 0 )
                        Thread.CurrentThread.CurrentCulture = TRMRegistry.ReportCulture;
                    else if ( Thread.CurrentThread.CurrentCulture.Name != TRMRegistry.StartupCulture.Name )
                        Thread.CurrentThread.CurrentCulture = TRMRegistry.StartupCulture;

                    this.trmPreview.Document.SetPrinterBounds(this.printDialog.PrinterSettings);

                    DataSelectionPage page = this.GetWizard().FindPage("DataSelectionPage") as DataSelectionPage;
                    trmPreview.Document.Settings = SettingsBase.Data;
                    trmPreview.Document.JobDataReference.Clear();
                    trmPreview.Document.LastSelectedItem = page.Selection.Results.ActiveItem;
                    if ( page.Selection.Traces != null && page.Selection.Traces.Count > 0 )
                    {
                        trmPreview.Document.CurrentItem = new TreeItem(Path.GetFullPath(page.Selection.Traces[0].Filename), page.Selection.Traces[0].Filename, "", ResultsItemType.Trace);
                        trmPreview.Document.LastSelectedItem = trmPreview.Document.CurrentItem;

                        List<FileItem> list = new List<FileItem>();
                        for ( int i = 0; i < page.Selection.Traces.Count; ++i )
                        {
                            FileItem item = new FileItem(ResultsItemType.Trace, page.Selection.Traces[i].Filename);
                            list.Add(item);
                        }

                        trmPreview.Document.LoadJobs(list);
                        for ( int i = 0; i < page.Selection.Traces.Count; ++i )
                        {
                            trmPreview.Document.Traces[i] = new TraceItem(list[i], page.Selection.Traces[i]);
                        }
                    }
                    else if ( page.Selection.Files.Count > 0 )
                        trmPreview.Document.LoadJobs(page.Selection.Files);
                    else if ( page.Selection.Results.ActiveItem.Files.Count > 0 )
                        trmPreview.Document.LoadJobs(page.Selection.Results.ActiveItem.Files);
                    else if ( page.Selection.Results.Files.Count > 0 )
                        trmPreview.Document.LoadJobs(page.Selection.Results.Files);

                    this.trmPreview.Document.LoadPages();
                    if ( !this.trmPreview.Document.DisableRefresh )
                        this.trmPreview.Document.ProcessPages(false, false, true);

                    RectangleF OldBounds = trmPreview.Document.PrintBounds;
                    // Example: a printable area of 800 by 1050 gives bounds (0, 0, 800, 1050); the
                    // earlier bounds are restored after Print returns.
                    this.trmPreview.Document.PrintBounds = new RectangleF(0.0F, 0.0F, printDialog.PrinterSettings.DefaultPageSettings.PrintableArea.Width, printDialog.PrinterSettings.DefaultPageSettings.PrintableArea.Height);
                    this.trmPreview.Document.Print(this.printDialog.PrinterSettings);
                    this.trmPreview.Document.PrintBounds = OldBounds;
                    this.trmPreview.Document.CurrentPage = 0;
                }

                finally
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(sCurCulture);
                    this.Cursor = OldCursor;
                }


            }
        }
        private void btnSavePDF_Click(object sender, EventArgs e)
        {
            // Shares SavePDFFile with the Yes answer of the Finish prompt.
            this.SavePDFFile();
        }
        /// <summary>
        /// The SetActive event handler is used to create the report to be previewed so it can
        /// be printed or saved. This is the heart of the Report Wizard application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CompletePage_SetActive(object sender, CancelEventArgs e)
        {
            this.GetWizard().MaximizeBox = true;
            // Only Back and Finish are offered. The maximize ability allowed here is taken away
            // again by RestoreSize on every exit path.
            this.SetWizardButtons(WizardButtons.Back | WizardButtons.Finish);
            DataSelectionPage dataSelPage = this.GetWizard().FindPage("DataSelectionPage") as DataSelectionPage;

            // Set up the product name information describing the TRM Report Wizard.
            string sModuleName = System.IO.Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            if ( sModuleName.Length <= 0 )
                sModuleName = "TRM";
            // The product name and version of the running executable are stored under TRMInfo in
            // the shared settings before the pages are processed below.
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            string sInfo = version.ProductName + " " + version.ProductVersion;
            SettingsBase.SetItem("TRMInfo", sInfo);

            // Templates are cleared so that activating the page again does not append a second
            // copy of the list.
            this.trmPreview.Document.Templates.Clear();

            // The current item and user data are taken from the data-selection page's preview;
            // when traces are selected, the current item is replaced further down.
            this.trmPreview.Document.CurrentItem = dataSelPage.Selection.Preview.Document.CurrentItem;
            this.trmPreview.Document.UserData = dataSelPage.Selection.Preview.Document.UserData;
            this.trmPreview.ShowScrollbars = false;
            this.trmPreview.SetZoom(TRMPreviewCtl.eZoomLevel.FitToPage);
            // Templates handed over by the wizard take precedence. Only when there are none are
            // the registry options used, in fixed order: cover page repeated NumberCoverPages
            // times, report summary, route summary, cable summary, detail results. Example: cover
            // on with two pages and only detail also on gives cover, cover, detail.
            if ( (this.GetWizard() as TRMWizardForm).ReportTemplates.Count > 0 )
            {
                for ( int i = 0; i < (this.GetWizard() as TRMWizardForm).ReportTemplates.Count; ++i )
                    this.trmPreview.Document.Templates.Add((this.GetWizard() as TRMWizardForm).ReportTemplates[i]);
            }
            else
            {
                string sTemplate = string.Empty;
                bool bUsedOption = false;

                bUsedOption = TRMRegistry.CoverTemplateOpt;
                if ( bUsedOption )
                {
                    sTemplate = TRMRegistry.CoverPageTemplate;
                    int iNumPages = TRMRegistry.NumberCoverPages;
                    for ( int i = 0; i < iNumPages; ++i )
                        this.trmPreview.Document.Templates.Add(sTemplate);
                }

                bUsedOption = TRMRegistry.SummaryTemplateOpt;
                if ( bUsedOption )
                {
                    sTemplate = TRMRegistry.ReportSummaryTemplate;
                    this.trmPreview.Document.Templates.Add(sTemplate);
                }

                bUsedOption = TRMRegistry.RouteTemplateOpt;
                if ( bUsedOption )
                {
                    sTemplate = TRMRegistry.RouteSummaryTemplate;
                    this.trmPreview.Document.Templates.Add(sTemplate);
                }

                bUsedOption = TRMRegistry.CableTemplateOpt;
                if ( bUsedOption )
                {
                    sTemplate = TRMRegistry.CableSummaryTemplate;
                    this.trmPreview.Document.Templates.Add(sTemplate);
                }

                bUsedOption = TRMRegistry.DetailTemplateOpt;
                if ( bUsedOption )
                {
                    sTemplate = TRMRegistry.DetailResultsTemplate;
                    this.trmPreview.Document.Templates.Add(sTemplate);
                }
            }

            // The culture is captured here, before switching, and this captured name is what the
            // exit paths restore.
            this.msCurrentCulture = Thread.CurrentThread.CurrentCulture.Name;
            if ( TRMRegistry.ReportCulture.Name.Length > 0 )
                Thread.CurrentThread.CurrentCulture = TRMRegistry.ReportCulture;
            else if ( Thread.CurrentThread.CurrentCulture.Name != TRMRegistry.StartupCulture.Name )
                Thread.CurrentThread.CurrentCulture = TRMRegistry.StartupCulture;

            // Same loading sequence as in SavePDFFile and printing; a change to the source
            // priority must be made in all three places.
            trmPreview.Document.Settings = SettingsBase.Data;
            trmPreview.Document.JobDataReference.Clear();
            trmPreview.Document.LastSelectedItem = dataSelPage.Selection.Results.ActiveItem;
            if ( dataSelPage.Selection.Traces != null && dataSelPage.Selection.Traces.Count > 0 )
            {
                trmPreview.Document.CurrentItem = new TreeItem(Path.GetFullPath(dataSelPage.Selection.Traces[0].Filename), dataSelPage.Selection.Traces[0].Filename, "", ResultsItemType.Trace);
                trmPreview.Document.LastSelectedItem = trmPreview.Document.CurrentItem;

                List<FileItem> list = new List<FileItem>();
                for ( int i = 0; i < dataSelPage.Selection.Traces.Count; ++i )
                {
                    FileItem item = new FileItem(ResultsItemType.Trace, dataSelPage.Selection.Traces[i].Filename);
                    list.Add(item);
                }

                trmPreview.Document.LoadJobs(list);
                for ( int i = 0; i < dataSelPage.Selection.Traces.Count; ++i )
                {
                    trmPreview.Document.Traces[i] = new TraceItem(list[i], dataSelPage.Selection.Traces[i]);
                }
            }
            else if ( dataSelPage.Selection.Files.Count > 0 )
                trmPreview.Document.LoadJobs(dataSelPage.Selection.Files);
            else if ( dataSelPage.Selection.Results.ActiveItem.Files.Count > 0 )
                trmPreview.Document.LoadJobs(dataSelPage.Selection.Results.ActiveItem.Files);
            else if ( dataSelPage.Selection.Results.Files.Count > 0 )
                trmPreview.Document.LoadJobs(dataSelPage.Selection.Results.Files);

            trmPreview.Document.LoadPages();
            if ( !trmPreview.Document.DisableRefresh )
                trmPreview.Document.ProcessPages(false, false, true);

            // Layout is done, so the page returns to the captured culture while it is displayed;
            // the report culture is applied again for each print or save.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(this.msCurrentCulture);
        }
        /// <summary>
        /// The double click event handler allows the report preview to take up the full 
        /// screen when needed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trmPreview_DoubleClick(object sender, EventArgs e)
        {
            // Re-entry guard; the flag is cleared only at the end, after the floating window has
            // closed.
            if ( mbIsFloating )
                return;

            // Parent, bounds and scrollbar setting are captured so the control can be put back
            // exactly as it was after the modal window closes.
            Control oldParent = this.trmPreview.Parent;
            Rectangle oldBounds = this.trmPreview.Bounds;
            bool bShowScrollBars = this.trmPreview.ShowScrollbars;
            this.mbIsFloating = true;

            int left = 0;
            int top = 0;
            int width = 0;
            int height = 0;
            FloatingPreview floater = new FloatingPreview();
            string sItem = SettingsBase.GetItem("FloatingPreview_Left");
            // Saved placement is used only when a left coordinate was stored; a missing top, width
            // or height stays 0.
            if ( sItem.Length > 0 )
            {
                left = Convert.ToInt32(sItem);
                sItem = SettingsBase.GetItem("FloatingPreview_Top");
                if ( sItem.Length > 0 )
                    top = Convert.ToInt32(sItem);
                sItem = SettingsBase.GetItem("FloatingPreview_Width");
                if ( sItem.Length > 0 )
                    width = Convert.ToInt32(sItem);
                sItem = SettingsBase.GetItem("FloatingPreview_Height");
                if ( sItem.Length > 0 )
                    height = Convert.ToInt32(sItem);

                // Widths and heights of all screens are summed, and the saved bounds are applied
                // only when their right edge lies left of the total width. Example: two 1920-pixel
                // screens give 3840, so left 3000 with width 1000 (4000) is rejected and the form
                // keeps its default bounds. Heights are summed but never checked.
                int screenWidth = 0;
                int screenHeight = 0;
                foreach ( Screen screen in Screen.AllScreens )
                {
                    screenWidth += screen.Bounds.Width;
                    screenHeight += screen.Bounds.Height;
                }

                if ( (left + width) < screenWidth )
                    floater.Bounds = new Rectangle(left, top, width, height);
            }
            this.trmPreview.ShowScrollbars = true;
            // Adding the control to the floating form removes it from the page, since a control
            // has one parent; it fills the window, with scrollbars, while shown.
            floater.Controls.Add(this.trmPreview);
            this.trmPreview.Dock = DockStyle.Fill;
            // Modal, so execution waits here until the window is closed.
            floater.ShowDialog();
            // Moving the control back must happen before the form is disposed below, because
            // disposing a form disposes the controls it still contains. Undocked first: Mono
            // would otherwise fill the old parent with it.
            this.trmPreview.Dock = DockStyle.None;
            oldParent.Controls.Add(this.trmPreview);

            // Docking is removed and the old bounds and all-side anchor are reapplied. The control
            // is then brought to the front because a re-added control goes to the back of the
            // z-order.
            this.trmPreview.Dock = DockStyle.None;
            this.trmPreview.Bounds = oldBounds;
            this.trmPreview.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom);
            this.trmPreview.ShowScrollbars = bShowScrollBars;
            this.trmPreview.BringToFront();

            // Position is stored only when the window was closed in normal state, so maximized or
            // minimized bounds are never stored.
            if ( floater.WindowState == FormWindowState.Normal )
            {
                SettingsBase.SetItem("FloatingPreview_Left", floater.Left.ToString());
                SettingsBase.SetItem("FloatingPreview_Top", floater.Top.ToString());
                SettingsBase.SetItem("FloatingPreview_Width", floater.Width.ToString());
                SettingsBase.SetItem("FloatingPreview_Height", floater.Height.ToString());
            }
            floater.Dispose();
            this.mbIsFloating = false;
        }
        private void btnEnlarge_Click(object sender, EventArgs e)
        {
            // The Enlarge button goes through the double-click handler and so shares its re-entry
            // guard.
            this.trmPreview_DoubleClick(sender, e);
        }
        private void btnStartOver_Click(object sender, EventArgs e)
        {
            // Restores size and culture as the other exits do and clears the saved flag, so a
            // report built from new data prompts again on Finish.
            this.RestoreSize();
            Thread.CurrentThread.CurrentCulture = new CultureInfo(this.msCurrentCulture);
            this.mbReportSaved = false;

            this.SetActivePage("DataSelectionPage");
        }
        #endregion Event Handlers

    }
}
