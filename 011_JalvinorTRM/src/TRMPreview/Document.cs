/*
 * The report behind a TRMPreviewCtl. Templates are XML files (Template/Body/PageSettings with
 * Description, HelpText, PageType and Title); LoadPages reads them in order, LoadJobs reads the
 * selected job files (.fbx/.atd/.fbr/.fb1 through OPMReport) and trace files (through the trace
 * format providers), and ProcessPages lays out the pages of each template by its page type: cover
 * (preparer, customer, consultant and project settings), summary, route, cable, detail, the data
 * selection results page and a sample image. A page is a list of simple drawing items in
 * hundredths of an inch on a Letter page, so the same page is drawn on screen, on a printer and
 * into a PDF (a GDI+ bitmap per page placed with PDFsharp, over a text layer of the page's
 * strings).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Xml;

using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.AppSettings;

using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Jalvinor.TRM.TRMPreview
{
    /// <summary>
    /// Holds the state of one report preview and turns it into drawable pages. The usual order is
    /// LoadTemplates (or LoadPages) to read the templates, then LoadJobs or ItemSelected to read
    /// the result files, then ProcessPages. ProcessPages gives each template a fresh PageWriter
    /// that adds items to the one shared page list, then raises PagesChanged. GetCounts stores
    /// files and counts that only the next ItemSelected uses. The output methods only read the
    /// finished page list: DrawPage paints a page at any scale, RenderPage turns it into a bitmap
    /// for Print and SavePDF, and CurrentPage stays inside that list.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Which language folder LoadTemplates looks in first: the program's (Localization), the
        /// report's (Report) or only the template folder itself (None).
        /// </summary>
        public enum CulturePath { Localization, Report, None }

        /// <summary>Letter page in hundredths of an inch, the unit of every page item.</summary>
        public const float PageWidth = 850f;
        /// <summary>
        /// Together with PageWidth this makes 8.5 by 11 inches; Print and SavePDF compare their
        /// target area with both sizes to pick one uniform scale.
        /// </summary>
        public const float PageHeight = 1100f;
        /// <summary>
        /// Blank border on every side. PageWriter starts each page at this height and breaks before
        /// PageHeight - Margin, which leaves 980 units of usable height and 730 of width.
        /// </summary>
        private const float Margin = 60f;

        /// <summary>
        /// Shared by every Document and built once by the static constructor; IsTraceFile and
        /// LoadTrace both pick a reader from it by file extension.
        /// </summary>
        private static ProviderController<FormatProvider<CTrace>, CTrace> mTraceProviders;

        /// <summary>
        /// Resolved template paths in load order; LoadTemplates fills it and LoadPages parses it.
        /// </summary>
        private List<string> mTemplates = new List<string>();
        /// <summary>
        /// Parsed settings of the readable templates only, so it can be shorter than mTemplates;
        /// ProcessPages lays out one run of pages per entry.
        /// </summary>
        private List<TemplateInfo> mTemplateInfo = new List<TemplateInfo>();
        /// <summary>
        /// Pages of the last ProcessPages run; every PageWriter of that run appends to this same
        /// list.
        /// </summary>
        private List<ReportPage> mPages = new List<ReportPage>();
        /// <summary>
        /// Keyed by file path, so a job file listed twice is read only once.
        /// </summary>
        private Dictionary<string, OPMReport> mOPMReports = new Dictionary<string, OPMReport>();
        /// <summary>
        /// The Job of each report in mOPMReports, in the order the files were read.
        /// </summary>
        private List<JobClass> mJobDataReference = new List<JobClass>();
        /// <summary>
        /// One entry per trace file, including files whose trace could not be read (Trace is then
        /// null).
        /// </summary>
        private List<TraceItem> mTraces = new List<TraceItem>();
        /// <summary>
        /// The files of the last LoadJobs call; the results page counts and lists them.
        /// </summary>
        private List<FileItem> mFiles = new List<FileItem>();
        private Dictionary<string, string> mUserValues = new Dictionary<string, string>();
        /// <summary>
        /// Files stored by GetCounts; ItemSelected uses them in place of the item's own files once
        /// and then sets this back to null.
        /// </summary>
        private List<FileItem> mCountFiles = null;
        /// <summary>
        /// Count set by GetCounts and only shown on the results page.
        /// </summary>
        private int mnSelectedItems = 0;
        private int mnSelectedItemsWithData = 0;
        /// <summary>
        /// Index into mPages; the CurrentPage setter and ProcessPages keep it inside the list, or
        /// at 0 when it is empty.
        /// </summary>
        private int mnCurrentPage = 0;
        private string msDescription = string.Empty;
        private string msHelpText = string.Empty;
        /// <summary>
        /// Area a page is fitted into when printing or writing a PDF. It starts as the whole page
        /// (850 by 1100) and SetPrinterBounds or the setter replaces it.
        /// </summary>
        private RectangleF mPrintBounds = new RectangleF(0f, 0f, PageWidth, PageHeight);

        /// <summary>
        /// Registers the two trace readers; their ValidTypeKeys decide which extensions LoadJobs
        /// and LayoutResults treat as trace files.
        /// </summary>
        static Document()
        {
            mTraceProviders = new ProviderController<FormatProvider<CTrace>, CTrace>();
            mTraceProviders.FormatProviders.Add(new SORFormatProvider());
            mTraceProviders.FormatProviders.Add(new M600FormatProvider());
        }

        /// <summary>Raised when the pages were laid out again or the current page changed.</summary>
        public event EventHandler PagesChanged;

        #region Properties
        /// <summary>
        /// Returns the live list, so a caller's changes reach the next LoadPages.
        /// </summary>
        public List<string> Templates { get { return mTemplates; } }
        public Dictionary<string, OPMReport> OPMReports { get { return mOPMReports; } }
        public List<JobClass> JobDataReference { get { return mJobDataReference; } }
        public List<TraceItem> Traces { get { return mTraces; } }
        /// <summary>
        /// Set by ItemSelected; the results page shows its Display text.
        /// </summary>
        public TreeItem CurrentItem { get; set; }
        public TreeItem LastSelectedItem { get; set; }
        public object UserData { get; set; }
        /// <summary>The settings table (Key/Value rows) the cover page reads; SettingsBase's when unset.</summary>
        public DataSet Settings { get; set; }
        /// <summary>While set, callers skip ProcessPages and the control keeps its current pages.</summary>
        public bool DisableRefresh { get; set; }
        /// <summary>
        /// Read by DrawPage: when set, trace curves are drawn black instead of blue.
        /// </summary>
        public bool UseGreyScale { get; set; }
        /// <summary>Description of the first template loaded.</summary>
        public string Description { get { return msDescription; } }
        /// <summary>Help text of the first template loaded.</summary>
        public string HelpText { get { return msHelpText; } }
        public int PageCount { get { return mPages.Count; } }
        /// <summary>
        /// Print uses these bounds only while their width is positive; otherwise it falls back to
        /// the page bounds the printer reports.
        /// </summary>
        public RectangleF PrintBounds { get { return mPrintBounds; } set { mPrintBounds = value; } }

        public int CurrentPage
        {
            get { return mnCurrentPage; }
            set
            {
                // Clamps to the page list: with 3 pages, 7 becomes 2 and -1 becomes 0; with no
                // pages Min gives -1 and Max then gives 0.
                int n = Math.Max(0, Math.Min(value, mPages.Count - 1));
                // The event is raised only when the index really changes.
                if (n != mnCurrentPage)
                {
                    mnCurrentPage = n;
                    OnPagesChanged();
                }
            }
        }
        #endregion Properties

        #region Loading
        /// <summary>
        /// Replaces the templates with the named ones. A name that is not a file is looked up in the
        /// culture's template folder, then in the template folder itself.
        /// </summary>
        public void LoadTemplates(string[] templates, CulturePath culturePath)
        {
            // Cleared first, so the given names replace the templates instead of adding to them.
            mTemplates.Clear();
            foreach (string sName in templates)
            {
                string sFile = sName;
                // A name that already points to an existing file is kept as given.
                if (!File.Exists(sFile))
                {
                    string sFolder = TRMRegistry.TemplatePath;
                    // The culture folder comes from culturePath; with None the first lookup is
                    // already the plain template folder.
                    if (culturePath == CulturePath.Localization)
                        sFolder = TRMRegistry.ProgramCultureTemplatePath;
                    else if (culturePath == CulturePath.Report)
                        sFolder = TRMRegistry.ReportCultureTemplatePath;
                    sFile = Path.Combine(sFolder, sName);
                    // Falls back to the plain template folder. The path is kept even when that
                    // file is missing too; TemplateInfo.Load then logs the error and LoadPages
                    // skips it.
                    if (!File.Exists(sFile))
                        sFile = Path.Combine(TRMRegistry.TemplatePath, sName);
                }
                mTemplates.Add(sFile);
            }
            // Re-parses every template, so Description and HelpText follow the new first template.
            LoadPages();
            // Layout runs only while refresh is allowed, and it returns the view to page 0.
            if (!DisableRefresh)
                ProcessPages(false, false, true);
        }

        /// <summary>
        /// Loads the result files: jobs into OPMReports and JobDataReference, traces into Traces
        /// (one entry per trace file, in file order). Unreadable files are skipped.
        /// </summary>
        public void LoadJobs(List<FileItem> files)
        {
            // A copy, so later changes to the caller's list do not change what the results page
            // counts.
            List<FileItem> list = new List<FileItem>(files);
            mFiles = list;
            // All three collections are cleared, so each call replaces the previous selection
            // instead of adding to it.
            mOPMReports.Clear();
            mJobDataReference.Clear();
            mTraces.Clear();
            foreach (FileItem item in list)
            {
                // Lowercased so that an extension such as .ATD matches the lists below.
                string sExt = Path.GetExtension(item.FileName).ToLower();
                if (sExt == ".fbx" || sExt == ".atd" || sExt == ".fbr" || sExt == ".fb1")
                {
                    // Duplicate paths and files that no longer exist are skipped without an entry.
                    if (mOPMReports.ContainsKey(item.FileName) || !File.Exists(item.FileName))
                        continue;
                    try
                    {
                        // Reading errors are logged and the file is dropped; only a report with a
                        // parsed Job is kept, since every layout method reads report.Job.
                        OPMReport report = new OPMReport(item.FileName);
                        if (report.Job != null)
                        {
                            mOPMReports.Add(item.FileName, report);
                            mJobDataReference.Add(report.Job);
                        }
                    }
                    catch (Exception ex) { ExceptionLogger.AddToDefLog(ex); }
                }
                else if (IsTraceFile(sExt))
                {
                    // The entry is added even when LoadTrace returns null, so Traces counts files;
                    // every layout method skips entries without a trace.
                    mTraces.Add(new TraceItem(item, LoadTrace(item.FileName)));
                }
            }
        }

        /// <summary>
        /// Compares by exact string match, so a provider key matches only when written like the
        /// lowercased extension, leading dot included.
        /// </summary>
        private static bool IsTraceFile(string sExt)
        {
            foreach (FormatProvider<CTrace> provider in mTraceProviders.FormatProviders)
                foreach (string sKey in provider.ValidTypeKeys())
                    if (sKey == sExt) return true;
            return false;
        }

        private static CTrace LoadTrace(string sFile)
        {
            try
            {
                // The provider is looked up by the extension as it appears in the path. Any
                // failure in lookup, opening or parsing is logged and gives null.
                FormatProvider<CTrace> provider = mTraceProviders.GetProvider(Path.GetExtension(sFile));
                using (Stream s = File.OpenRead(sFile))
                {
                    // Warnings are ignored, and the trace is given its own path so later code
                    // knows where it came from.
                    CTrace trace = provider.Load(s, true);
                    trace.Filename = sFile;
                    return trace;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AddToDefLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the templates in Templates. Description and HelpText come from the first one.
        /// </summary>
        public void LoadPages()
        {
            // Rebuilt from mTemplates on every call.
            mTemplateInfo.Clear();
            foreach (string sFile in mTemplates)
            {
                TemplateInfo info = TemplateInfo.Load(sFile);
                if (info != null)
                    mTemplateInfo.Add(info);
            }
            // Taken from the first readable template; both are empty when no template could be
            // read.
            msDescription = mTemplateInfo.Count > 0 ? mTemplateInfo[0].Description : string.Empty;
            msHelpText = mTemplateInfo.Count > 0 ? mTemplateInfo[0].HelpText : string.Empty;
        }

        /// <summary>
        /// Lays out the pages of every template. With bFirstPageOnly (a thumbnail) each template
        /// stops after its first page; with bFirstPage the view returns to page 0.
        /// </summary>
        public void ProcessPages(bool bGreyScale, bool bFirstPageOnly, bool bFirstPage)
        {
            // Pages are rebuilt from scratch from the templates and the loaded data.
            mPages.Clear();
            foreach (TemplateInfo info in mTemplateInfo)
            {
                // Each template gets its own writer, which opens a new page at the end of the
                // shared list, so every template starts on a fresh page.
                PageWriter writer = new PageWriter(info, mPages);
                switch (info.PageType)
                {
                    case "cover": LayoutCover(writer); break;
                    case "summary": LayoutSummary(writer); break;
                    case "route": LayoutRoute(writer); break;
                    case "cable": LayoutCable(writer); break;
                    case "detail": LayoutDetail(writer, bFirstPageOnly); break;
                    case "results": LayoutResults(writer); break;
                    case "sampleimage": LayoutSampleImage(writer); break;
                    // A page type that is not listed gives a page holding only the template's
                    // title.
                    default: writer.Title(info.Title); break;
                }
                // Drops all pages of this template after its first; LayoutDetail also stops early
                // in this mode.
                if (bFirstPageOnly)
                    writer.KeepFirstPage();
            }
            // Goes back to page 0 when asked, or when the old index is past the new page count
            // (page 5 of a result that now has 3 pages becomes 0).
            if (bFirstPage || mnCurrentPage >= mPages.Count)
                mnCurrentPage = 0;
            // Raised on every call, even when the pages come out unchanged.
            OnPagesChanged();
        }

        public void SetUserValue(string sKey, string sValue)
        {
            // Overwrites any earlier value; LayoutSampleImage reads the "SampleImage" key.
            mUserValues[sKey] = sValue;
        }

        /// <summary>
        /// The tree selection changed: the preview shows the selected item with the files last
        /// passed to GetCounts, or the item's own files.
        /// </summary>
        public void ItemSelected(TreeItem item)
        {
            CurrentItem = item;
            LastSelectedItem = item;
            // Files from GetCounts take precedence when there are any; otherwise the item's own
            // files are used, and a null item loads nothing, which empties every loaded
            // collection.
            List<FileItem> files = mCountFiles != null && mCountFiles.Count > 0 ? mCountFiles : (item != null ? item.Files : new List<FileItem>());
            LoadJobs(files);
            // Cleared so that the stored files serve only one selection.
            mCountFiles = null;
            if (!DisableRefresh)
                ProcessPages(false, false, true);
        }

        /// <summary>Records the selection counts the results page shows.</summary>
        public void GetCounts(List<FileItem> files, int nSelectedItems, int nSelectedItemsWithData)
        {
            // Copied, so the caller may reuse its list; the counts only show on the results page.
            mCountFiles = new List<FileItem>(files);
            mnSelectedItems = nSelectedItems;
            mnSelectedItemsWithData = nSelectedItemsWithData;
        }

        private void OnPagesChanged()
        {
            if (PagesChanged != null)
                PagesChanged(this, EventArgs.Empty);
        }
        #endregion Loading

        #region Settings
        /// <summary>
        /// Searches the settings table of Settings, or of SettingsBase.Data when Settings is unset.
        /// Keys compare case-insensitively and the first match wins; a key not found gives an empty
        /// string. Only when no such table exists is SettingsBase.GetItem asked.
        /// </summary>
        private string GetSetting(string sKey)
        {
            DataSet ds = Settings != null ? Settings : SettingsBase.Data;
            if (ds != null && ds.Tables.Contains(SettingsBase.SettingsTableName))
            {
                foreach (DataRow row in ds.Tables[SettingsBase.SettingsTableName].Rows)
                {
                    // The row state is tested first because reading a field of a deleted DataRow
                    // throws.
                    if (row.RowState != DataRowState.Deleted && string.Compare(Convert.ToString(row["Key"]), sKey, true) == 0)
                        return Convert.ToString(row["Value"]);
                }
                return string.Empty;
            }
            return SettingsBase.GetItem(sKey);
        }

        private bool GetFlag(string sKey)
        {
            // A missing setting gives an empty string and so counts as false.
            return GetSetting(sKey).ToLower() == TRMRegistry.FLAG_TRUE;
        }

        private string GetDate(string sKey)
        {
            string sValue = GetSetting(sKey);
            DateTime date;
            // A date shows only when its companion flag is true and the value parses in the
            // invariant culture: ProjectAwardDate needs ProjectAwardDateChecked. The output uses
            // the current culture's short date.
            if (GetFlag(sKey + "Checked") && DateTime.TryParse(sValue, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                return date.ToShortDateString();
            return string.Empty;
        }
        #endregion Settings

        #region Layout
        private void LayoutCover(PageWriter w)
        {
            w.Title(w.Info.Title.Length > 0 ? w.Info.Title : "Fiber Optic Test Report");
            w.Small(GetSetting("TRMInfo"));
            // Each section is shown only when its Include...Info flag is set; keys are built from
            // the section name, for example "CustomerCompanyName".
            foreach (string sSection in new string[] { "Preparer", "Customer", "Consultant" })
            {
                if (!GetFlag("Include" + sSection + "Info"))
                    continue;
                string sTitle = GetSetting(sSection + "SectionTitle");
                w.Heading(sTitle.Length > 0 ? sTitle : sSection);
                // The logo is scaled down to fit 200 by 80 units and is never enlarged.
                if (GetFlag("Include" + sSection + "LogoInfo"))
                    w.Image(GetSetting(sSection + "Logo"), 200f, 80f);
                w.Field("Company", GetSetting(sSection + "CompanyName"));
                w.Field("Contact", GetSetting(sSection + "Contact"));
                w.Field("Address", GetSetting(sSection + "Address"));
                // City, state and postal code joined by spaces and trimmed; when all are empty
                // Field leaves the line out.
                w.Field("City", (GetSetting(sSection + "City") + " " + GetSetting(sSection + "State") + " " + GetSetting(sSection + "PostalCode")).Trim());
                w.Field("Country", GetSetting(sSection + "Country"));
                w.Field("Phone", GetSetting(sSection + "Phone"));
                w.Field("E-mail", GetSetting(sSection + "Email"));
                w.Field("Website", GetSetting(sSection + "Website"));
            }
            w.Heading("Project");
            string sJob = GetSetting("ProjectJobName");
            // With no job name in the settings, the name of the first loaded job is used.
            if (sJob.Length == 0 && mJobDataReference.Count > 0)
                sJob = mJobDataReference[0].Name;
            w.Field("Job", sJob);
            w.Field("Description", GetSetting("ProjectJobDescription"));
            w.Field("Contract/PO", GetSetting("ProjectContractPONumber"));
            w.Field("Test phase", GetSetting("ProjectTestPhase"));
            w.Field("Award date", GetDate("ProjectAwardDate"));
            w.Field("Completion date", GetDate("ProjectJobCompletionDate"));
            w.Field("Project manager", GetSetting("ProjectManager"));
            w.Field("Prepared by", GetSetting("ProjectPreparedBy"));
            w.Field("Date prepared", GetDate("ProjectDatePrepared"));
            if (GetFlag("IncludeAcceptanceSignature"))
                w.Signature();
        }

        private void LayoutSummary(PageWriter w)
        {
            w.Title(w.Info.Title.Length > 0 ? w.Info.Title : "Report Summary");
            // Totals run over every loaded job and are shown after the per-job headings.
            int nCables = 0, nFibers = 0, nMeasurements = 0;
            List<string[]> rows = new List<string[]>();
            foreach (OPMReport report in mOPMReports.Values)
            {
                w.Heading("Job " + report.Job.Name);
                w.Field("File", Path.GetFileName(report.FileName));
                w.Field("Customer", report.CustomerName);
                w.Field("Contractor", report.ContractorName);
                w.Field("Operator", (report.Operator1 + " " + report.Operator2).Trim());
                w.Field("Main unit", (report.MainModel + " " + report.MainSerialNumber).Trim());
                w.Field("Remote unit", (report.RemoteModel + " " + report.RemoteSerialNumber).Trim());
                // Cables and fibers are counted from the job's routes, not from its measurements.
                foreach (Route route in report.Job.Routes)
                    foreach (Cable cable in route.Cables)
                    {
                        nCables++;
                        nFibers += cable.Fibers.Count;
                    }
                // Each OPMItem of the report counts as one measurement.
                nMeasurements += report.Items.Count;
            }
            foreach (TraceItem item in mTraces)
            {
                // Traces that could not be read get no table row, but they are still counted in
                // the Traces total below.
                if (item.Trace == null) continue;
                rows.Add(new string[] { Path.GetFileName(item.File.FileName), item.Trace.CableID, item.Trace.FiberNumber.ToString(), item.Trace.Wavelength.ToString(), FormatLinkLoss(item.Trace) });
            }
            w.Heading("Totals");
            w.Field("Jobs", mOPMReports.Count.ToString());
            w.Field("Cables", nCables.ToString());
            w.Field("Fibers", nFibers.ToString());
            w.Field("Measurements", nMeasurements.ToString());
            w.Field("Traces", mTraces.Count.ToString());
            // The trace table appears only when at least one trace was read.
            if (rows.Count > 0)
            {
                w.Heading("Traces");
                w.Table(new string[] { "File", "Cable", "Fiber", "Wavelength", "Loss (dB)" }, new float[] { 300f, 130f, 80f, 110f, 110f }, rows);
            }
        }

        private void LayoutRoute(PageWriter w)
        {
            w.Title(w.Info.Title.Length > 0 ? w.Info.Title : "Route Summary");
            foreach (OPMReport report in mOPMReports.Values)
            {
                foreach (Route route in report.Job.Routes)
                {
                    // One heading and one table per route of each job.
                    w.Heading("Route " + route.End1 + " - " + route.End2 + " (job " + report.Job.Name + ")");
                    List<string[]> rows = new List<string[]>();
                    foreach (Cable cable in route.Cables)
                    {
                        int nItems = 0;
                        // Counts every measurement of the report whose cable ID matches, whichever
                        // route it was read from.
                        foreach (OPMItem item in report.Items)
                            if (item.CableID == cable.CableID) nItems++;
                        rows.Add(new string[] { cable.CableID, cable.Fibers.Count.ToString(), nItems.ToString() });
                    }
                    w.Table(new string[] { "Cable", "Fibers", "Measurements" }, new float[] { 330f, 200f, 200f }, rows);
                }
            }
            // Shown whenever trace entries exist; when none could be read the table has only its
            // header row.
            if (mTraces.Count > 0)
            {
                w.Heading("Traces");
                List<string[]> rows = new List<string[]>();
                foreach (TraceItem item in mTraces)
                    if (item.Trace != null)
                        rows.Add(new string[] { item.Trace.EndOneSite + " - " + item.Trace.EndTwoSite, item.Trace.CableID, Path.GetFileName(item.File.FileName) });
                w.Table(new string[] { "Route", "Cable", "File" }, new float[] { 250f, 160f, 320f }, rows);
            }
        }

        private void LayoutCable(PageWriter w)
        {
            w.Title(w.Info.Title.Length > 0 ? w.Info.Title : "Cable Summary");
            foreach (OPMReport report in mOPMReports.Values)
            {
                // Groups the report's measurements by cable ID, so each cable gets one heading and
                // one table.
                Dictionary<string, List<string[]>> cables = new Dictionary<string, List<string[]>>();
                foreach (OPMItem item in report.Items)
                {
                    // A cable appears only when it has at least one measurement.
                    if (!cables.ContainsKey(item.CableID))
                        cables.Add(item.CableID, new List<string[]>());
                    cables[item.CableID].Add(new string[] { item.FiberNumber.ToString(), item.WaveLength + " " + item.WaveLengthUnits, item.IsAZ ? "A->Z" : "Z->A", item.MeasurementType.ToString(), FormatValue(item) });
                }
                foreach (KeyValuePair<string, List<string[]>> cable in cables)
                {
                    w.Heading("Cable " + cable.Key + " (job " + report.Job.Name + ")");
                    w.Table(new string[] { "Fiber", "Wavelength", "Direction", "Type", "Value" }, new float[] { 100f, 140f, 130f, 200f, 160f }, cable.Value);
                }
            }
            if (mTraces.Count > 0)
            {
                w.Heading("Traces");
                List<string[]> rows = new List<string[]>();
                foreach (TraceItem item in mTraces)
                    if (item.Trace != null)
                        rows.Add(new string[] { item.Trace.CableID, item.Trace.FiberNumber.ToString(), item.Trace.Wavelength + " nm", FormatLinkLoss(item.Trace), item.Trace.Events.Count.ToString() });
                w.Table(new string[] { "Cable", "Fiber", "Wavelength", "Loss (dB)", "Events" }, new float[] { 200f, 100f, 150f, 140f, 140f }, rows);
            }
        }

        private void LayoutDetail(PageWriter w, bool bFirstOnly)
        {
            string sTitle = w.Info.Title.Length > 0 ? w.Info.Title : "Detail Results";
            bool bFirst = true;
            foreach (OPMReport report in mOPMReports.Values)
            {
                // Every job after the first and every trace starts a new page; the first one uses
                // the page the writer already opened.
                if (!bFirst) w.NewPage();
                bFirst = false;
                w.Title(sTitle);
                w.Heading("Job " + report.Job.Name + " - " + Path.GetFileName(report.FileName));
                List<string[]> rows = new List<string[]>();
                foreach (OPMItem item in report.Items)
                    rows.Add(new string[] { item.CableID, item.FiberNumber.ToString(), item.WaveLength.ToString(), item.IsAZ ? "A->Z" : "Z->A", FormatValue(item), MeasurementBase.IsValidReading(item.Reference) ? FormatdB(item.Reference) : string.Empty, item.TimeStamp != DateTime.MinValue ? item.TimeStamp.ToString("g") : string.Empty });
                w.Table(new string[] { "Cable", "Fiber", "nm", "Dir", "Value", "Reference", "Time" }, new float[] { 120f, 60f, 70f, 70f, 100f, 100f, 210f }, rows);
                // In first-page-only mode the first job ends the layout, so traces and the
                // empty-selection note are skipped.
                if (bFirstOnly) return;
            }
            foreach (TraceItem item in mTraces)
            {
                if (item.Trace == null) continue;
                if (!bFirst) w.NewPage();
                bFirst = false;
                CTrace trace = item.Trace;
                w.Title(sTitle);
                w.Heading("Trace " + Path.GetFileName(item.File.FileName));
                w.Field("Route", trace.EndOneSite + " - " + trace.EndTwoSite);
                w.Field("Cable", trace.CableID);
                w.Field("Fiber", trace.FiberNumber.ToString());
                w.Field("Wavelength", trace.Wavelength + " nm");
                w.Field("Pulse width", trace.PulseWidth.ToString());
                w.Field("Date", trace.TimeStamp.ToString("g"));
                w.Field("Loss (dB)", FormatLinkLoss(trace));
                // The curve is drawn in a box 220 units high across the usable width.
                w.Graph(trace.GetDataPointArray(), 220f);
                List<string[]> rows = new List<string[]>();
                int n = 1;
                // Locations in the chosen distance unit, as the viewer sets its trace's unit.
                trace.DistanceUnits = TRMRegistry.DistanceUnits;
                // Events are numbered from 1 in the order the trace lists them.
                foreach (CEvent ev in trace.Events)
                    rows.Add(new string[] { (n++).ToString(), EventType(ev), ev.Location.InCurrentUnits.ToString("0.00"), ev.Reflectance.ToString("0.00"), ev.Loss.ToString("0.00") });
                // A trace without events gets no event table.
                if (rows.Count > 0)
                    w.Table(new string[] { "#", "Type", "Location (" + Distance.UnitsAbbrev(trace.DistanceUnits) + ")", "Reflectance (dB)", "Loss (dB)" }, new float[] { 60f, 170f, 170f, 170f, 160f }, rows);
                if (bFirstOnly) return;
            }
            // Still set when no job and no readable trace was laid out, so the page says so
            // instead of staying blank.
            if (bFirst)
            {
                w.Title(sTitle);
                w.Text("No results selected.");
            }
        }

        private void LayoutResults(PageWriter w)
        {
            w.Title(w.Info.Title.Length > 0 ? w.Info.Title : "Selected Results");
            if (CurrentItem != null)
                w.Field("Selected", CurrentItem.Display);
            int nTraces = 0, nJobs = 0, nOther = 0;
            // Counts the files by extension, checking trace types first; anything else counts as
            // other.
            foreach (FileItem file in mFiles)
            {
                string sExt = Path.GetExtension(file.FileName).ToLower();
                if (IsTraceFile(sExt)) nTraces++;
                else if (sExt == ".fbx" || sExt == ".atd" || sExt == ".fbr" || sExt == ".fb1") nJobs++;
                else nOther++;
            }
            w.Field("Selected items", mnSelectedItems.ToString());
            w.Field("Items with data", mnSelectedItemsWithData.ToString());
            w.Field("Files", mFiles.Count.ToString());
            w.Field("Jobs", nJobs.ToString());
            w.Field("Traces", nTraces.ToString());
            w.Field("Other files", nOther.ToString());
            int nMeasurements = 0;
            foreach (OPMReport report in mOPMReports.Values)
                nMeasurements += report.Items.Count;
            w.Field("Measurements", nMeasurements.ToString());
            List<string[]> rows = new List<string[]>();
            // Lists every file of the selection, including ones that could not be read.
            foreach (FileItem file in mFiles)
                rows.Add(new string[] { Path.GetFileName(file.FileName), file.Type.ToString() });
            if (rows.Count > 0)
                w.Table(new string[] { "File", "Type" }, new float[] { 500f, 230f }, rows);
        }

        private void LayoutSampleImage(PageWriter w)
        {
            string sImage;
            if (w.Info.Title.Length > 0)
                w.Title(w.Info.Title);
            // The image is drawn only when a "SampleImage" value was set, fitted into 730 by 920
            // units (the page inside its margins, less 60 for a title).
            if (mUserValues.TryGetValue("SampleImage", out sImage))
                w.Image(sImage, PageWidth - 2 * Margin, PageHeight - 2 * Margin - 60f);
        }

        private static string FormatdB(double value)
        {
            return value.ToString("0.00");
        }

        /// <summary>The trace's end-to-end loss (kept in thousandths of a dB), blank without its two markers.</summary>
        private static string FormatLinkLoss(CTrace trace)
        {
            // Equal markers give a blank; otherwise the loss is divided by 1000, so 3250 shows as
            // "3.25".
            return trace.LinkLossMark1 != trace.LinkLossMark2 ? FormatdB(trace.LinkLoss / 1000.0) : string.Empty;
        }

        /// <summary>A reading with its unit: a length in the chosen distance unit, otherwise dB; blank when invalid.</summary>
        private static string FormatValue(OPMItem item)
        {
            // Invalid readings give a blank cell.
            if (!MeasurementBase.IsValidReading(item.Value))
                return string.Empty;
            // Lengths take the abbreviation of the chosen distance unit, matching OPMItem's
            // InCurrentUnits conversion; power and ORL readings get "dB".
            if (item.MeasurementType == MeasurementType.LengthMeasurement)
                return FormatdB(item.Value) + " " + Distance.UnitsAbbrev(TRMRegistry.DistanceUnits);
            return FormatdB(item.Value) + " dB";
        }

        private static string EventType(CEvent ev)
        {
            // Maps the event type to its table label; types not listed give a blank cell.
            switch (ev.Type)
            {
                case EventTypes.TwoPoint: return "1-Point";
                case EventTypes.Start: return "Start";
                case EventTypes.End: return "End";
                case EventTypes.Single: return "Single";
                case EventTypes.Multiple: return "Multiple";
                default: return string.Empty;
            }
        }
        #endregion Layout

        #region Output
        /// <summary>
        /// Draws page nPage so that the Letter page fills rect (in the graphics' current page
        /// units, given as pixels per hundredth of an inch by fScale).
        /// </summary>
        public void DrawPage(Graphics g, int nPage, float fX, float fY, float fScale)
        {
            // A page number out of range draws nothing, so calling this with no pages is harmless.
            if (nPage < 0 || nPage >= mPages.Count)
                return;
            // Saving and restoring the state returns the caller's transform and render settings
            // afterwards.
            GraphicsState state = g.Save();
            g.TranslateTransform(fX, fY);
            // With fScale 0.5 the page covers 425 by 550 units of the graphics.
            g.ScaleTransform(fScale, fScale);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            mPages[nPage].Draw(g, UseGreyScale);
            g.Restore(state);
        }

        /// <summary>The page as a bitmap of fScale pixels per hundredth of an inch.</summary>
        private Bitmap RenderPage(int nPage, float fScale)
        {
            // At fScale 3 the bitmap is 2550 by 3300 pixels (300 dpi); at 2 it is 1700 by 2200
            // (200 dpi).
            Bitmap bmp = new Bitmap((int)(PageWidth * fScale), (int)(PageHeight * fScale));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Pixel units make one page unit equal fScale pixels.
                g.PageUnit = GraphicsUnit.Pixel;
                // A new bitmap starts transparent, so it is filled white before drawing.
                g.Clear(Color.White);
                DrawPage(g, nPage, 0f, 0f, fScale);
            }
            return bmp;
        }

        public void SetPrinterBounds(PrinterSettings settings)
        {
            try
            {
                // Only a printable area with positive width and height replaces the bounds, placed
                // at 0,0; errors are logged and leave the bounds unchanged.
                RectangleF area = settings.DefaultPageSettings.PrintableArea;
                if (area.Width > 0 && area.Height > 0)
                    mPrintBounds = new RectangleF(0f, 0f, area.Width, area.Height);
            }
            catch (Exception ex) { ExceptionLogger.AddToDefLog(ex); }
        }

        public void Print(PrinterSettings settings)
        {
            using (PrintDocument doc = new PrintDocument())
            {
                doc.PrinterSettings = settings;
                doc.DocumentName = msDescription.Length > 0 ? msDescription : "TRM Report";
                // Captured by the handler below, which advances it once per printed page.
                int nPage = 0;
                doc.PrintPage += delegate(object sender, PrintPageEventArgs e)
                {
                    // The page goes to the printer as a 300 dpi bitmap: Mono's printer graphics
                    // place strings at another scale than lines and images. The printer's page
                    // unit is the hundredth of an inch, the unit of the pages.
                    RectangleF bounds = mPrintBounds.Width > 0 ? mPrintBounds : (RectangleF)e.PageBounds;
                    // Fits the page into the bounds at one scale: for 800 by 1050 the factors are
                    // 0.941 and 0.955, so the page is drawn 800 by 1035.
                    float fFit = Math.Min(bounds.Width / PageWidth, bounds.Height / PageHeight);
                    using (Bitmap bmp = RenderPage(nPage, 3f))
                        e.Graphics.DrawImage(bmp, bounds.X, bounds.Y, PageWidth * fFit, PageHeight * fFit);
                    nPage++;
                    // Printing continues until every page has been sent.
                    e.HasMorePages = nPage < mPages.Count;
                };
                // With no pages nothing is printed.
                if (mPages.Count > 0)
                    doc.Print();
            }
        }

        /// <summary>
        /// Writes every page as a PDF page: the page's strings as a text layer, covered by the page
        /// drawn as a bitmap, both placed in PrintBounds (points).
        /// </summary>
        public void SavePDF(string sFileName)
        {
            PdfDocument pdf = new PdfDocument();
            pdf.Info.Title = msDescription;
            // Tells whether fonts could be installed; the text layer is written only when they
            // are.
            bool bText = PdfFontResolver.Install();
            for (int i = 0; i < mPages.Count; i++)
            {
                PdfPage page = pdf.AddPage();
                // 612 by 792 points is the Letter page.
                page.Width = XUnit.FromPoint(612);
                page.Height = XUnit.FromPoint(792);
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                {
                    // With the default bounds of 850 by 1100 this scale is 1; with 612 by 792 it
                    // is 0.72.
                    float fScale = Math.Min(mPrintBounds.Width / PageWidth, mPrintBounds.Height / PageHeight);
                    // The text is drawn first, so the bitmap drawn afterwards covers it while the
                    // strings stay in the file as text.
                    if (bText)
                        mPages[i].DrawText(gfx, mPrintBounds.X, mPrintBounds.Y, fScale);
                    using (Bitmap bmp = RenderPage(i, 2f))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The PNG is written to memory and rewound, so XImage reads it from the
                        // start.
                        bmp.Save(ms, ImageFormat.Png);
                        ms.Position = 0;
                        XImage image = XImage.FromStream(ms);
                        gfx.DrawImage(image, mPrintBounds.X, mPrintBounds.Y, PageWidth * fScale, PageHeight * fScale);
                    }
                }
            }
            // A document without pages still gets one blank page, so the saved file always has
            // one.
            if (mPages.Count == 0)
                pdf.AddPage();
            pdf.Save(sFileName);
        }
        #endregion Output

        #region Page model
        /// <summary>
        /// Settings of one template read from its XML, plus the path it came from.
        /// </summary>
        private class TemplateInfo
        {
            public string FileName = string.Empty;
            public string Description = string.Empty;
            public string HelpText = string.Empty;
            public string PageType = string.Empty;
            public string Title = string.Empty;

            public static TemplateInfo Load(string sFile)
            {
                XmlDocument doc = new XmlDocument();
                // No resolver, so loading the file fetches no external DTDs or entities.
                doc.XmlResolver = null;
                // A file that is missing or not valid XML is logged and gives null, and LoadPages
                // skips it.
                try { doc.Load(sFile); }
                catch (Exception ex) { ExceptionLogger.AddToDefLog(ex); return null; }
                TemplateInfo info = new TemplateInfo();
                info.FileName = sFile;
                info.Description = Read(doc, "Description");
                info.HelpText = Read(doc, "HelpText");
                info.Title = Read(doc, "Title");
                // Lowercased so it matches the lowercase cases in ProcessPages.
                info.PageType = Read(doc, "PageType").ToLower();
                if (info.PageType.Length == 0)
                    info.PageType = Path.GetFileName(Path.GetDirectoryName(sFile)).ToLower();
                return info;
            }

            private static string Read(XmlDocument doc, string sName)
            {
                // The path is fixed; a missing element gives an empty string, and found values are
                // trimmed.
                XmlNode node = doc.SelectSingleNode("Template/Body/PageSettings/" + sName);
                return node != null ? node.InnerText.Trim() : string.Empty;
            }
        }

        private enum ItemKind { Text, Line, Box, Picture, Curve }

        /// <summary>
        /// One drawing item, in page units. Text uses Text, Size (points) and Bold and is drawn at
        /// the top-left of Bounds; a Line runs from the top-left to the bottom-right corner, so a
        /// zero height gives a horizontal rule; Picture and Curve use their own fields.
        /// </summary>
        private class PageItem
        {
            public ItemKind Kind;
            public RectangleF Bounds;
            public string Text;
            public float Size;
            public bool Bold;
            public Image Picture;
            public PointF[] Points;
        }

        private class ReportPage
        {
            public List<PageItem> Items = new List<PageItem>();

            public void Draw(Graphics g, bool bGrey)
            {
                // The accent colour is used only for trace curves.
                Color accent = bGrey ? Color.Black : Color.RoyalBlue;
                foreach (PageItem item in Items)
                {
                    switch (item.Kind)
                    {
                        case ItemKind.Text:
                            // A font is created for each text item and disposed right after
                            // drawing.
                            using (Font font = PageWriter.MakeFont(item.Size, item.Bold))
                                g.DrawString(item.Text, font, Brushes.Black, item.Bounds.Location);
                            break;
                        case ItemKind.Line:
                            // Draws from the top-left to the bottom-right corner of Bounds.
                            using (Pen pen = new Pen(Color.Black, 1.5f))
                                g.DrawLine(pen, item.Bounds.Left, item.Bounds.Top, item.Bounds.Right, item.Bounds.Bottom);
                            break;
                        case ItemKind.Box:
                            using (Pen pen = new Pen(Color.Gray, 1f))
                                g.DrawRectangle(pen, item.Bounds.X, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
                            break;
                        case ItemKind.Picture:
                            // The image is stretched to Bounds, which Image already sized with its
                            // aspect ratio kept.
                            g.DrawImage(item.Picture, item.Bounds);
                            break;
                        case ItemKind.Curve:
                            // DrawLines needs at least two points, and Graph may leave the curve
                            // empty.
                            if (item.Points.Length > 1)
                                using (Pen pen = new Pen(accent, 1f))
                                    g.DrawLines(pen, item.Points);
                            break;
                    }
                }
            }

            public void DrawText(XGraphics gfx, float fX, float fY, float fScale)
            {
                foreach (PageItem item in Items)
                {
                    if (item.Kind != ItemKind.Text || item.Text.Length == 0)
                        continue;
                    // Converts points to page units and then to PDF points by fScale: with fScale
                    // 0.72, 10-point text gives 10 * 0.72 * 100 / 72 = 10 points.
                    XFont font = new XFont("DejaVu Sans", item.Size * fScale * 100f / 72f, item.Bold ? XFontStyle.Bold : XFontStyle.Regular);
                    // The item's box is scaled and offset into the target area, matching where the
                    // bitmap puts the same text.
                    gfx.DrawString(item.Text, font, XBrushes.Black, new XRect(fX + item.Bounds.X * fScale, fY + item.Bounds.Y * fScale, item.Bounds.Width * fScale, item.Bounds.Height * fScale), XStringFormats.TopLeft);
                }
            }
        }

        /// <summary>
        /// Fills pages top to bottom for one template, starting a new page when the next item does
        /// not fit; table headers repeat on the new page.
        /// </summary>
        private class PageWriter
        {
            /// <summary>
            /// Created on first use and shared by all writers; pixel units on it equal page units,
            /// as in MakeFont.
            /// </summary>
            private static Graphics mMeasure;
            private List<ReportPage> mPages;
            private ReportPage mPage;
            /// <summary>
            /// Index of this template's first page in the shared list; KeepFirstPage trims back to
            /// it.
            /// </summary>
            private int mnFirst;
            /// <summary>
            /// Next free vertical position on the current page.
            /// </summary>
            private float mY;
            public TemplateInfo Info;

            public PageWriter(TemplateInfo info, List<ReportPage> pages)
            {
                Info = info;
                mPages = pages;
                // Recorded before NewPage adds the writer's first page, so it is that page's
                // index.
                mnFirst = pages.Count;
                NewPage();
            }

            /// <summary>
            /// With the unit set to pixels, 10 points becomes 13.89 units on a graphics scaled to
            /// the page.
            /// </summary>
            public static Font MakeFont(float fSize, bool bBold)
            {
                // Sizes are in points; the page unit is a hundredth of an inch.
                return new Font("Arial", fSize * 100f / 72f, bBold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            }

            private static SizeF MeasureSize(string sText, float fSize, bool bBold)
            {
                if (mMeasure == null)
                {
                    mMeasure = Graphics.FromImage(new Bitmap(1, 1));
                    mMeasure.PageUnit = GraphicsUnit.Pixel;
                }
                // Empty text is measured as a space, so an empty line still takes a line's height.
                using (Font font = MakeFont(fSize, bBold))
                    return mMeasure.MeasureString(sText.Length > 0 ? sText : " ", font);
            }

            private static float Measure(string sText, float fSize, bool bBold)
            {
                return MeasureSize(sText, fSize, bBold).Height;
            }

            private static float MeasureWidth(string sText, float fSize, bool bBold)
            {
                return MeasureSize(sText, fSize, bBold).Width;
            }

            public void NewPage()
            {
                mPage = new ReportPage();
                mPages.Add(mPage);
                // Each new page starts at the top margin.
                mY = Margin;
            }

            public void KeepFirstPage()
            {
                // Removes this writer's pages from the end until only its first page remains.
                while (mPages.Count > mnFirst + 1)
                    mPages.RemoveAt(mPages.Count - 1);
            }

            private void Room(float fHeight)
            {
                // Breaks only when the item does not fit and the page already holds something: at
                // mY 1000 a 60-unit item passes 1040 and moves on; an item taller than a page
                // stays on a fresh page.
                if (mY + fHeight > PageHeight - Margin && mY > Margin)
                    NewPage();
            }

            /// <summary>
            /// Adds the text as one item per line, broken at spaces to fit fWidth (printers under
            /// Mono drop text drawn into a layout rectangle, so each line is drawn at a point).
            /// </summary>
            private float AddText(string sText, float fX, float fWidth, float fSize, bool bBold)
            {
                float fHeight = 0f;
                // Each wrapped line gets its own item and measured height, stacked under the
                // previous one.
                foreach (string sLine in Wrap(sText, fSize, bBold, fWidth))
                {
                    float fLine = Measure(sLine, fSize, bBold);
                    mPage.Items.Add(new PageItem { Kind = ItemKind.Text, Text = sLine, Size = fSize, Bold = bBold, Bounds = new RectangleF(fX, mY + fHeight, fWidth, fLine) });
                    // The total height is returned and the caller moves mY, so Field can place a
                    // label and its value at the same height.
                    fHeight += fLine;
                }
                return fHeight;
            }

            private static List<string> Wrap(string sText, float fSize, bool bBold, float fWidth)
            {
                List<string> lines = new List<string>();
                // Carriage returns are dropped and each newline starts a new line; an empty part
                // still gives one empty line.
                foreach (string sPart in (sText ?? string.Empty).Replace("\r", "").Split('\n'))
                {
                    string sLine = string.Empty;
                    foreach (string sWord in sPart.Split(' '))
                    {
                        string sTry = sLine.Length > 0 ? sLine + " " + sWord : sWord;
                        // A word is moved to a new line only when the line already has words, so a
                        // single word wider than fWidth stays whole on its own line.
                        if (sLine.Length > 0 && MeasureWidth(sTry, fSize, bBold) > fWidth)
                        {
                            lines.Add(sLine);
                            sLine = sWord;
                        }
                        else
                            sLine = sTry;
                    }
                    lines.Add(sLine);
                }
                return lines;
            }

            public void Title(string sText)
            {
                // 60 units are reserved so a title is not left alone at the bottom of a page.
                Room(60f);
                mY += AddText(sText, Margin, PageWidth - 2 * Margin, 20f, true) + 6f;
                // A horizontal rule under the title across the usable width.
                mPage.Items.Add(new PageItem { Kind = ItemKind.Line, Bounds = new RectangleF(Margin, mY, PageWidth - 2 * Margin, 0f) });
                mY += 14f;
            }

            public void Heading(string sText)
            {
                // 80 units are reserved so a heading stays with at least part of what follows it.
                Room(80f);
                mY += 12f;
                mY += AddText(sText, Margin, PageWidth - 2 * Margin, 13f, true) + 4f;
            }

            public void Text(string sText)
            {
                Room(20f);
                mY += AddText(sText, Margin, PageWidth - 2 * Margin, 10f, false) + 2f;
            }

            public void Small(string sText)
            {
                // Empty text adds nothing, not even spacing.
                if (sText.Length == 0) return;
                Room(16f);
                mY += AddText(sText, Margin, PageWidth - 2 * Margin, 8f, false) + 2f;
            }

            /// <summary>A label and its value on one line; an empty value is left out.</summary>
            public void Field(string sLabel, string sValue)
            {
                // A null or blank value skips the whole line, label included.
                if (sValue == null || sValue.Trim().Length == 0) return;
                Room(20f);
                // The label sits in a 170-wide column; mY advances only by the height of the
                // value, which starts 190 units in.
                AddText(sLabel + ":", Margin + 10f, 170f, 10f, true);
                mY += AddText(sValue, Margin + 190f, PageWidth - 2 * Margin - 190f, 10f, false) + 2f;
            }

            public void Image(string sFile, float fMaxWidth, float fMaxHeight)
            {
                // A missing or unreadable file is skipped and leaves no gap.
                if (sFile == null || !File.Exists(sFile)) return;
                Image image;
                // Reading the bytes first leaves the file closed; the memory stream stays with the
                // image.
                try { image = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(sFile))); }
                catch (Exception) { return; }
                // The image is only ever shrunk: 400 by 100 inside 200 by 80 gives scale 0.5 and a
                // size of 200 by 50.
                float fScale = Math.Min(1f, Math.Min(fMaxWidth / image.Width, fMaxHeight / image.Height));
                SizeF size = new SizeF(image.Width * fScale, image.Height * fScale);
                Room(size.Height + 6f);
                mPage.Items.Add(new PageItem { Kind = ItemKind.Picture, Picture = image, Bounds = new RectangleF(new PointF(Margin + 10f, mY), size) });
                mY += size.Height + 6f;
            }

            public void Signature()
            {
                // 120 units keep both signature lines on the same page.
                Room(120f);
                mY += 30f;
                AddText("Accepted by:", Margin + 10f, 170f, 10f, true);
                // Lines sit 16 units below the top of their label, level with its text.
                mPage.Items.Add(new PageItem { Kind = ItemKind.Line, Bounds = new RectangleF(Margin + 190f, mY + 16f, 300f, 0f) });
                mY += 50f;
                AddText("Date:", Margin + 10f, 170f, 10f, true);
                mPage.Items.Add(new PageItem { Kind = ItemKind.Line, Bounds = new RectangleF(Margin + 190f, mY + 16f, 300f, 0f) });
                mY += 30f;
            }

            public void Table(string[] headers, float[] widths, List<string[]> rows)
            {
                // Room for the header and one row, so a header is not left alone at the bottom of
                // a page.
                Room(40f);
                TableRow(headers, widths, true);
                foreach (string[] row in rows)
                {
                    // Each row needs at least 18 units; on a new page the header row is repeated
                    // before it.
                    if (mY + 18f > PageHeight - Margin)
                    {
                        NewPage();
                        TableRow(headers, widths, true);
                    }
                    TableRow(row, widths, false);
                }
                mY += 8f;
            }

            private void TableRow(string[] cells, float[] widths, bool bHeader)
            {
                // Two passes: the text of every cell first, to find the tallest, then boxes of
                // that common height.
                float fX = Margin + 10f;
                float fHeight = 18f;
                // The text starts 2 units below the row's top, and mY is put back before the boxes
                // are added.
                mY += 2f;
                // Cells beyond the given widths are not drawn.
                for (int i = 0; i < cells.Length && i < widths.Length; i++)
                {
                    // Row height is the tallest cell plus 4, at least 18: a cell wrapping into two
                    // lines of 14 gives 32.
                    fHeight = Math.Max(fHeight, AddText(cells[i], fX + 3f, widths[i] - 6f, 9f, bHeader) + 4f);
                    fX += widths[i];
                }
                mY -= 2f;
                fX = Margin + 10f;
                for (int i = 0; i < cells.Length && i < widths.Length; i++)
                {
                    mPage.Items.Add(new PageItem { Kind = ItemKind.Box, Bounds = new RectangleF(fX, mY, widths[i], fHeight) });
                    fX += widths[i];
                }
                mY += fHeight;
            }

            /// <summary>The trace's data points as a curve (higher values lower on the page).</summary>
            public void Graph(ushort[] points, float fHeight)
            {
                // The box spans the usable width less 10 on each side.
                Room(fHeight + 10f);
                RectangleF box = new RectangleF(Margin + 10f, mY, PageWidth - 2 * Margin - 20f, fHeight);
                mPage.Items.Add(new PageItem { Kind = ItemKind.Box, Bounds = box });
                List<PointF> curve = new List<PointF>();
                int nMin = int.MaxValue, nMax = int.MinValue;
                foreach (ushort n in points)
                {
                    // Points equal to 0xFFFF are left out of the range and of the curve.
                    if (n == 0xFFFF) continue;
                    nMin = Math.Min(nMin, n);
                    nMax = Math.Max(nMax, n);
                }
                // With fewer than two points, or all valid points equal, the curve stays empty and
                // only the box is shown.
                if (points.Length > 1 && nMax > nMin)
                {
                    // Keeps at most about 1000 points: 25000 points give a step of 25.
                    int nStep = Math.Max(1, points.Length / 1000);
                    for (int i = 0; i < points.Length; i += nStep)
                    {
                        if (points[i] == 0xFFFF) continue;
                        // X follows the point's index across the box width; the lowest value sits
                        // 5 units below the top and the highest 5 units above the bottom.
                        curve.Add(new PointF(box.X + box.Width * i / (points.Length - 1), box.Y + 5f + (box.Height - 10f) * (points[i] - nMin) / (nMax - nMin)));
                    }
                }
                // Added even when empty; ReportPage.Draw then skips it.
                mPage.Items.Add(new PageItem { Kind = ItemKind.Curve, Points = curve.ToArray(), Bounds = box });
                mY += fHeight + 10f;
            }
        }
        #endregion Page model
    }
}
