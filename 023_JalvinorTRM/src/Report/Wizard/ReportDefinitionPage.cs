/*
 * Lets the user pick an XML template for each of five report page types, set the cover page count
 * and two print flags, and stores those choices through TRMRegistry and SettingsBase. Each time
 * the page becomes active, InitializeData reloads the stored choices and falls back to the first
 * .xml file in a type's subfolder when its stored path no longer exists. Leaving by Back or Next
 * runs SaveData to write them back. Each page type pairs a full-path field with a read-only
 * display box, and the Select buttons update both through one shared SelectTemplateDialog.
 * OnWizardNext will not advance until at least one page type is both checked and has a template.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;
using Infragistics.Win.Misc;

using Jalvinor.CF.TestData;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.TRM.TRMPreview;

using Jalvinor.TRM.AppSettings;

namespace Jalvinor.TRM.Report.Wizard {
	/// <summary>
	/// Defines the templates to be used by the report
	/// </summary>
	public class ReportDefinitionPage : BaseInternalPage	{
		/// <summary>
		/// One dialog instance serves all five Select buttons. GetTemplateSelection resets its
		/// current template and instructions before every showing, so no state carries over from
		/// one page type to the next.
		/// </summary>
		private SelectTemplateDialog selectionDialog;
		private IContainer components;
		private UltraButton CoverSheetButton;
		private UltraButton ReportSummaryPageButton;
		private UltraButton RouteSummaryPageButton;
		private UltraButton CableSummaryPageButton;
		private UltraButton ReportDetailPagesButton;
		private UltraCheckEditor CoverTemplateOpt;
		private UltraCheckEditor ReportSummaryOpt;
		private UltraCheckEditor RouteSummaryOpt;
		private UltraCheckEditor CableSummaryOpt;
		private UltraCheckEditor ReportDetailOpt;
		private UltraTextEditor selectedCoverTemplate;
		private UltraTextEditor selectedReportSummaryTemplate;
		private UltraTextEditor selectedRouteSummaryTemplate;
		private UltraTextEditor selectedCableSummaryTemplate;
		private UltraTextEditor selectedReportDetailTemplate;
        private UltraButton SelectAllButton;
        private UltraButton ClearAllButton;
        private UltraCheckEditor acceptanceSigOpt;
		private UltraLabel usingLabel1;
		private UltraLabel usingLabel2;
		private UltraLabel usingLabel4;
		private UltraLabel usingLabel5;
		private UltraLabel ultraLabel1;
		private UltraLabel lNumberCoverPages;
		private NumericUpDown NumberCoverPagesOpt;
		private UltraLabel lblTemplatePath;
		private UltraButton btnTemplatePath;
		private FolderBrowserDialog openFolderDialog;
		private UltraToolTipManager ReportDefinitionToolTipMgr;
		private UltraButton btnSaveSettings;
		private UltraCheckEditor chkPrintUnzoomed;

        /// <summary>
        /// Root folder that holds one subfolder per page type. It is read once when the page is
        /// built and changed only by btnTemplatePath_Click. After a change, GetFirstTemplate and
        /// the Select buttons look under the new root.
        /// </summary>
        private string sTemplatePath = TRMRegistry.TemplatePath;

		#region Constructors
		public ReportDefinitionPage()
		{
            this.InitializeComponent();
            //initialize
			lblTemplatePath.Text = "";
			selectionDialog = new SelectTemplateDialog();
		}
		#endregion Constructors

		#region properties
        /// <summary>
        /// Full template paths for each page type, or the No_template_selected text when none was
        /// found. The read-only text boxes show only display names, and SaveData writes these
        /// paths, not the box text.
        /// </summary>
        private string msCoverFilename = "";
        private string msReportSummaryFilename = "";
        private string msRouteSummaryFilename = "";
        private string msCableSummaryFilename = "";
        private string msReportDetailFilename = "";
		#endregion properties

		#region Methods

        /// <summary>
        /// check or uncheck all the options as indicated by the setting
        /// </summary>
        /// <param name="flag">true to check all, false to uncheck all</param>
        public void CheckAllOptions(bool flag)
        {
            // Setting the cover box raises CoverTemplateOpt_CheckedChanged, which enables or
            // disables the cover page count to match. Checking a box does not pick a template, so
            // OnWizardNext still needs a real template under some checked box.
            this.CoverTemplateOpt.Checked = flag;
            this.ReportSummaryOpt.Checked = flag;
            this.RouteSummaryOpt.Checked = flag;
            this.CableSummaryOpt.Checked = flag;
            this.ReportDetailOpt.Checked = flag;
            this.acceptanceSigOpt.Checked = flag;
        }

		/// <summary>
		/// Get the data from the registry
		/// </summary>
		private void InitializeData()
		{
			// Each page type follows the same steps: read the stored path and flag, swap in the
			// first template of its subfolder when the stored file is gone, then show its display
			// name. This runs on every activation, so stored values replace whatever the controls
			// held before.
			msCoverFilename = TRMRegistry.CoverPageTemplate;
			CoverTemplateOpt.Checked = TRMRegistry.CoverTemplateOpt;
            if (!File.Exists(msCoverFilename))
            {
                msCoverFilename = GetFirstTemplate(TRMRegistry.Cover_SubDirectory);
            }
            this.selectedCoverTemplate.Text = GetTemplateDisplayName(msCoverFilename);
			// The count is set after the cover flag, so the branch below sees the final checked
			// state. A checked cover with a stored count of 0 or less is raised to 1. An unchecked
			// cover keeps the stored count but greys out the box.
			this.NumberCoverPagesOpt.Value = TRMRegistry.NumberCoverPages;
            if (this.CoverTemplateOpt.Checked)
            {
                NumberCoverPagesOpt.Enabled = true;
                if (NumberCoverPagesOpt.Value <= 0)
                    NumberCoverPagesOpt.Value = 1;
            }
            else
            {
                NumberCoverPagesOpt.Enabled = false;
            }

			msReportSummaryFilename = TRMRegistry.ReportSummaryTemplate;
			ReportSummaryOpt.Checked = TRMRegistry.SummaryTemplateOpt;
            if (!File.Exists(msReportSummaryFilename))
            {
                msReportSummaryFilename = GetFirstTemplate(TRMRegistry.Summary_SubDirectory);
            }
			selectedReportSummaryTemplate.Text = GetTemplateDisplayName(msReportSummaryFilename);

			msRouteSummaryFilename = TRMRegistry.RouteSummaryTemplate;
			RouteSummaryOpt.Checked = TRMRegistry.RouteTemplateOpt;
            if (!File.Exists(msRouteSummaryFilename))
            {
                msRouteSummaryFilename = GetFirstTemplate(TRMRegistry.Route_SubDirectory);
            }
			selectedRouteSummaryTemplate.Text = GetTemplateDisplayName(msRouteSummaryFilename);

			msCableSummaryFilename = TRMRegistry.CableSummaryTemplate;
			CableSummaryOpt.Checked = TRMRegistry.CableTemplateOpt;
            if (!File.Exists(msCableSummaryFilename))
            {
                msCableSummaryFilename = GetFirstTemplate(TRMRegistry.Cable_SubDirectory);
            }
			selectedCableSummaryTemplate.Text = GetTemplateDisplayName(msCableSummaryFilename);

			msReportDetailFilename = TRMRegistry.DetailResultsTemplate;
			ReportDetailOpt.Checked = TRMRegistry.DetailTemplateOpt;
            if (!File.Exists(msReportDetailFilename))
            {
                msReportDetailFilename = GetFirstTemplate(TRMRegistry.Detail_SubDirectory);
            }
			selectedReportDetailTemplate.Text = GetTemplateDisplayName(msReportDetailFilename);

			acceptanceSigOpt.Checked = TRMRegistry.IncludeAcceptanceSignature;
            // The flag is stored as text. Any value starting with t in any case, such as True or
            // true, reads as checked, and a missing item defaults to false.
            chkPrintUnzoomed.Checked = SettingsBase.GetItem("PrintUnzoomed", "false").ToString().ToLower().StartsWith("t");
        }

        /// <summary>
        /// Gets the report name from the XML
        /// </summary>
        /// <param name="fullTemplateName">fully name of the template</param>
        /// <returns>description or plain file name</returns>
        private string GetTemplateDisplayName(string fullTemplateName)
        {
            // Any exception while loading or reading the file is swallowed and leaves this empty
            // string as the result.
            string sFileName = string.Empty;

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With a null resolver, Load does not fetch external DTDs or entities that the
            // template refers to.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fullTemplateName);
                // Uses the text of the first child of Template/Body/PageSettings/Description. A
                // template without that element falls back to its bare file name from CleanPath.
                System.Xml.XmlNode nodeDescription = doc.SelectSingleNode("Template/Body/PageSettings/Description");
                if (nodeDescription != null)
                {
                    sFileName = nodeDescription.FirstChild.InnerText;
                }
                else
                {
                    sFileName = this.CleanPath(fullTemplateName);
                }
            }
            catch (Exception) { ; }

            return sFileName;
        }

        /// <summary>
        /// Returns the full path of the first .xml file in sTemplatePath\subdir. When the folder is
        /// missing or holds no .xml files, it returns the No_template_selected text instead.
        /// </summary>
        private string GetFirstTemplate(string subdir)
        {
            string fileName = string.Empty;
            bool fileFound = false;

            //Assign default selected template with the first template found in the designated template directory
            string strDir = Path.Combine(sTemplatePath, subdir);
            //Get the filename from the directory if the directory exists
            if (Directory.Exists(strDir))
            {
                string [] fileEntries = Directory.GetFiles(strDir,"*.xml");
                //If there is at least one file in there, select that to use as the template
                if (fileEntries.Length > 0)
                {
                    // Which file comes first depends on the order Directory.GetFiles returns, so
                    // the default for a page type can differ between machines.
                    fileName = fileEntries[0];
                    fileFound = true;
                }
                else
                {
                    fileFound = false;
                    string msg = "In GetFirstTemplate: no .xml files found in directory: ";
                    msg += strDir;
                }
            }
            else
            {
                fileFound = false;
                string msg = "In GetFirstTemplate: Directory not found: ";
                msg += strDir;
            }

            if (!fileFound)
            {
                // SaveData and OnWizardNext treat an empty or placeholder display name as no
                // template, so a page type that falls back here ends up switched off.
                fileName = Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected;
            }

            return fileName;
        }

        /// <summary>
        /// Strips everything up to the last backslash and then a trailing .xml:
        /// C:\Templates\Cover\Basic.xml gives Basic.xml, then Basic. The extension test is
        /// case-sensitive, so Basic.XML keeps its extension.
        /// </summary>
        private string CleanPath(string sTemplateFile)
        {
            int n = sTemplateFile.LastIndexOf("\\");
            if (n > 0)
            {
                sTemplateFile = sTemplateFile.Substring(n + 1);
            }
            if (sTemplateFile.EndsWith(".xml"))
            {
                sTemplateFile = Path.GetFileNameWithoutExtension(sTemplateFile);
            }

            return sTemplateFile;
        }

        /// <summary>
        /// Reverses CleanPath. A bare name such as Basic under subfolder Cover becomes
        /// sTemplatePath\Cover\Basic.xml. A name that already contains a backslash is kept as given
        /// and only gets .xml appended if it lacks it.
        /// </summary>
        private string BuildPath(string sSubfolder, string sTemplateName)
        {
            string sTemplate = sTemplateName;
            if (sTemplate.LastIndexOf("\\") < 0)
            {
                sTemplate = Path.Combine(sTemplatePath, sSubfolder);
                sTemplate = Path.Combine(sTemplate, sTemplateName);
            }
            if (!sTemplate.EndsWith(".xml"))
            {
                sTemplate = sTemplate + ".xml";
            }

            return sTemplate;
        }

        /// <summary>
        /// Display the template selection dialog box
        /// </summary>
        /// <param name="sCurrentTemplateName">current selected template</param>
        /// <param name="sInstructions">instruction to accompany display</param>
        /// <returns>newly selected template</returns>
        private string GetTemplateSelection(string sCurrentTemplateName, string sInstructions)
        {
            string sNewTemplate = string.Empty ;
            selectionDialog.SelectedTemplate = sCurrentTemplateName;
            selectionDialog.Instructions = sInstructions;

            if (DialogResult.OK == selectionDialog.ShowDialog())
            {
                sNewTemplate = selectionDialog.SelectedTemplate;
                // An OK with nothing selected returns the No_template_selected text, which makes
                // the caller uncheck that page type.
                if (sNewTemplate.Length <= 0)
                    sNewTemplate = Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected;	//disable this template
            }
            else
            {
                // Callers treat the literal CANCEL as "nothing chosen" and keep their current
                // template and checkbox.
                sNewTemplate = "CANCEL";
            }

            return sNewTemplate;
        }

		/// <summary>
		/// Save the data to the registry
		/// </summary>
		private void SaveData()
		{
            // When a page type has no template, only its flag is stored as false. Its stored path,
            // and for the cover the page count, keep their previous values, so the next
            // InitializeData reloads them.
            if ((this.selectedCoverTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected) || (this.selectedCoverTemplate.Text.Length == 0))
            {
                TRMRegistry.CoverTemplateOpt = false;
            }
            else
            {
                TRMRegistry.CoverPageTemplate = msCoverFilename;
                TRMRegistry.CoverTemplateOpt = Convert.ToBoolean(this.CoverTemplateOpt.Checked);
                // Parses the up-down's displayed text. The Maximum of 5 set in InitializeComponent
                // bounds the stored count.
                TRMRegistry.NumberCoverPages = Convert.ToInt16(this.NumberCoverPagesOpt.Text);
            }

            TRMRegistry.SummaryTemplateOpt = false;
            if ((this.selectedReportSummaryTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected) || (this.selectedReportSummaryTemplate.Text.Length == 0))
            {
                TRMRegistry.SummaryTemplateOpt = false;
            }
            else
            {
                TRMRegistry.ReportSummaryTemplate = msReportSummaryFilename;
                TRMRegistry.SummaryTemplateOpt = Convert.ToBoolean(this.ReportSummaryOpt.Checked);
            }

            TRMRegistry.RouteTemplateOpt = false;
            if ((this.selectedRouteSummaryTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected) || (this.selectedRouteSummaryTemplate.Text.Length == 0))
            {
                TRMRegistry.RouteTemplateOpt = false;
            }
            else
            {
                TRMRegistry.RouteSummaryTemplate = msRouteSummaryFilename;
                TRMRegistry.RouteTemplateOpt = Convert.ToBoolean(this.RouteSummaryOpt.Checked);
            }

            TRMRegistry.CableTemplateOpt = false;
            if ((this.selectedCableSummaryTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected) || (this.selectedCableSummaryTemplate.Text.Length == 0))
            {
                TRMRegistry.CableTemplateOpt = false;
            }
            else
            {
                TRMRegistry.CableSummaryTemplate = msCableSummaryFilename;
                TRMRegistry.CableTemplateOpt = Convert.ToBoolean(this.CableSummaryOpt.Checked);
            }

            TRMRegistry.DetailTemplateOpt = false;
            if ((this.selectedReportDetailTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected) || (this.selectedReportDetailTemplate.Text.Length == 0))
            {
                TRMRegistry.DetailTemplateOpt = false;
            }
            else
            {
                TRMRegistry.DetailResultsTemplate = msReportDetailFilename;
                TRMRegistry.DetailTemplateOpt = Convert.ToBoolean(this.ReportDetailOpt.Checked);
            }

			// Written as false first and then overwritten with true when checked, using the
			// TRMRegistry flag constants. InitializeData reads it back through
			// TRMRegistry.IncludeAcceptanceSignature.
			SettingsBase.SetItem("IncludeAcceptanceSignature",TRMRegistry.FLAG_FALSE);
			if (this.acceptanceSigOpt.Checked) 
			{
				SettingsBase.SetItem("IncludeAcceptanceSignature",TRMRegistry.FLAG_TRUE);
			}
            // Stored as lowercase true or false, which the StartsWith test in InitializeData reads
            // back.
            SettingsBase.SetItem("PrintUnzoomed", chkPrintUnzoomed.Checked ? "true" : "false");
        }

        /// <summary>
		/// Event handler for the Cover Sheet button
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">args</param>
		private void CoverSheetButton_Click(object sender, System.EventArgs e)
		{
            // The cursor is saved here and restored in finally, so the wait cursor is cleared even
            // when listing files or the dialog throws.
            Cursor saveCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            string sNewTemplate = "CANCEL";
            try 
			{
				string sTemplateFolderName = Path.Combine(sTemplatePath, TRMRegistry.Cover_SubDirectory);
                if (Directory.Exists(sTemplateFolderName))
                {
                    string[] fileEntries = Directory.GetFiles(sTemplateFolderName,"*.xml");
                    // Lists the .xml files of the cover subfolder and hands them, together with
                    // the wizard's DataSelectionPage, to the shared dialog before showing it.
                    this.selectionDialog.SetTemplates(fileEntries, (DataSelectionPage)this.GetWizard ().FindPage ("DataSelectionPage"));
                    sNewTemplate = this.GetTemplateSelection(msCoverFilename, Jalvinor.TRM.Report.Wizard.Properties.Resources.Cover_page_instructions);
                }
                else
                {
                    // A missing subfolder only shows a warning. sNewTemplate stays CANCEL, so the
                    // current template and checkbox are left unchanged.
                    MessageBox.Show(string.Format(Jalvinor.TRM.Report.Wizard.Properties.Resources.Template_path_not_found, sTemplateFolderName), Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
				if (sNewTemplate != "CANCEL")
				{
					msCoverFilename = sNewTemplate;
					this.selectedCoverTemplate.Text = GetTemplateDisplayName(msCoverFilename);
                    // The checkbox follows the new choice: an empty name or the No_template_selected
                    // text unchecks it, and any other display name checks it. When checked, a count
                    // of 0 is raised to 1, so a freshly enabled cover prints one page.
                    CoverTemplateOpt.Checked = this.selectedCoverTemplate.Text.Length > 0 && this.selectedCoverTemplate.Text != Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected;
                    if (CoverTemplateOpt.Checked)
                    {
                        NumberCoverPagesOpt.Enabled = true;
                        if (NumberCoverPagesOpt.Value == 0)
                            NumberCoverPagesOpt.Value = 1;
                    }
                    else
                    {
                        NumberCoverPagesOpt.Enabled = false;
                    }
				}
			} 
			finally 
			{
				this.Cursor = saveCursor;
			}
		}

		/// <summary>
		/// Event handler for the Report Summary Page button
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">args</param>
		private void SummaryPageButton_Click(object sender, EventArgs e)
		{
            // Same flow as CoverSheetButton_Click, using the summary subfolder and instructions,
            // without the cover page count handling.
            Cursor saveCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            string sNewTemplate = "CANCEL";
            try
            {
                string sTemplateFolderName = Path.Combine(sTemplatePath, TRMRegistry.Summary_SubDirectory);
                if (Directory.Exists(sTemplateFolderName))
                {
                    string[] fileEntries = Directory.GetFiles(sTemplateFolderName,"*.xml");
                    this.selectionDialog.SetTemplates(fileEntries, (DataSelectionPage)this.GetWizard ().FindPage ("DataSelectionPage"));
                    sNewTemplate = this.GetTemplateSelection(msReportSummaryFilename, Jalvinor.TRM.Report.Wizard.Properties.Resources.Report_summary_instructions);
                }
                else
                {
                    MessageBox.Show(string.Format(Jalvinor.TRM.Report.Wizard.Properties.Resources.Template_path_not_found, sTemplateFolderName), Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (sNewTemplate != "CANCEL")
				{
					msReportSummaryFilename = sNewTemplate;
					selectedReportSummaryTemplate.Text = GetTemplateDisplayName(msReportSummaryFilename);
                    this.ReportSummaryOpt.Checked = this.selectedReportSummaryTemplate.Text.Length > 0 && this.selectedReportSummaryTemplate.Text != Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected;
                }
			} 
			finally 
			{
				this.Cursor = saveCursor;
			}
		}

		/// <summary>
		/// Event handler for the Route Summary Page button
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">args</param>
		private void RouteSummaryPageButton_Click(object sender, EventArgs e)
		{
            // Same flow as SummaryPageButton_Click, using the route subfolder and the route
            // instructions.
            Cursor saveCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            string sNewTemplate = "CANCEL";
            try
            {
                string sTemplateFolderName = Path.Combine(sTemplatePath, TRMRegistry.Route_SubDirectory);
                if (Directory.Exists(sTemplateFolderName))
                {
                    string[] fileEntries = Directory.GetFiles(sTemplateFolderName, "*.xml");
                    this.selectionDialog.SetTemplates(fileEntries, (DataSelectionPage)this.GetWizard().FindPage("DataSelectionPage"));
                    sNewTemplate = this.GetTemplateSelection(msRouteSummaryFilename, Jalvinor.TRM.Report.Wizard.Properties.Resources.Route_summary_instructions);
                }
                else
                {
                    MessageBox.Show(string.Format(Jalvinor.TRM.Report.Wizard.Properties.Resources.Template_path_not_found, sTemplateFolderName), Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (sNewTemplate != "CANCEL")
                {
                    msRouteSummaryFilename = sNewTemplate;
                    selectedRouteSummaryTemplate.Text = GetTemplateDisplayName(msRouteSummaryFilename);
                    this.RouteSummaryOpt.Checked = this.selectedRouteSummaryTemplate.Text.Length > 0 && this.selectedRouteSummaryTemplate.Text != Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected;
                }
			} 
			finally 
			{
				this.Cursor = saveCursor;
			}			
		}

		/// <summary>
		/// Event handler for the Cable Summary Page button
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">args</param>
		private void CableSummaryPageButton_Click(object sender, EventArgs e)
		{
            // Same flow as SummaryPageButton_Click, using the cable subfolder and the cable
            // instructions.
            Cursor saveCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            string sNewTemplate = "CANCEL";
            try
            {
                string sTemplateFolderName = Path.Combine(sTemplatePath, TRMRegistry.Cable_SubDirectory);
                if (Directory.Exists(sTemplateFolderName))
                {
                    string[] fileEntries = Directory.GetFiles(sTemplateFolderName, "*.xml");
                    this.selectionDialog.SetTemplates(fileEntries, (DataSelectionPage)this.GetWizard().FindPage("DataSelectionPage"));
                    sNewTemplate = this.GetTemplateSelection(msCableSummaryFilename, Jalvinor.TRM.Report.Wizard.Properties.Resources.Cable_summary_instructions);
                }
                else
                {
                    MessageBox.Show(string.Format(Jalvinor.TRM.Report.Wizard.Properties.Resources.Template_path_not_found, sTemplateFolderName), Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (sNewTemplate != "CANCEL")
				{
					msCableSummaryFilename = sNewTemplate;
					selectedCableSummaryTemplate.Text = GetTemplateDisplayName(msCableSummaryFilename);
                    this.CableSummaryOpt.Checked = this.selectedCableSummaryTemplate.Text.Length > 0 && this.selectedCableSummaryTemplate.Text != Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected;
                }
			} 
			finally 
			{
				this.Cursor = saveCursor;
			}
		}

		/// <summary>
		/// Event handler for the Detail Page button
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">args</param>
		private void ReportDetailPagesButton_Click(object sender, EventArgs e)
		{
            // Same flow as SummaryPageButton_Click, using the detail subfolder and the detail page
            // instructions.
            Cursor saveCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            string sNewTemplate = "CANCEL";
            try
            {
                string sTemplateFolderName = Path.Combine(sTemplatePath, TRMRegistry.Detail_SubDirectory);
                if (Directory.Exists(sTemplateFolderName))
                {
                    string[] fileEntries = Directory.GetFiles(sTemplateFolderName, "*.xml");
                    this.selectionDialog.SetTemplates(fileEntries, (DataSelectionPage)this.GetWizard().FindPage("DataSelectionPage"));
                    sNewTemplate = this.GetTemplateSelection(msReportDetailFilename, Jalvinor.TRM.Report.Wizard.Properties.Resources.Detail_page_instructions);
                }
                else
                {
                    MessageBox.Show(string.Format(Jalvinor.TRM.Report.Wizard.Properties.Resources.Template_path_not_found, sTemplateFolderName), Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (sNewTemplate != "CANCEL")
				{
					msReportDetailFilename = sNewTemplate;
					selectedReportDetailTemplate.Text = GetTemplateDisplayName(msReportDetailFilename);
                    this.ReportDetailOpt.Checked = this.selectedReportDetailTemplate.Text.Length > 0 && this.selectedReportDetailTemplate.Text != Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected;
                }
            } 
			finally 
			{
				this.Cursor = saveCursor;
			}
		}

        /// <summary>
        /// Checks every template option and the acceptance signature, but leaves the unzoomed print
        /// box as it is.
        /// </summary>
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            this.CheckAllOptions(true);
        }

        /// <summary>
        /// Unchecks the same set of options that Select All checks, which also disables the cover
        /// page count.
        /// </summary>
        private void ClearAllButton_Click(object sender, EventArgs e)
        {
            this.CheckAllOptions(false);
        }

        /// <summary>
        /// Event handler for the wizard moving to the next page
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void ReportDefinitionPage_WizardPreview(object sender, WizardPageEventArgs e)
        {
            // Wired to the page's WizardNext event in InitializeComponent, so the settings are
            // written when the user moves forward.
            this.SaveData();
        }

        /// <summary>
        /// Event handler for making the page active
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void ReportDefinitionPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only Back and Next are enabled here. The stored settings are reloaded each time the
            // page is shown, so the values saved on leaving are what the user sees on return.
            this.SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
            this.InitializeData();
        }

        private void ReportDefinitionPage_WizardBack(object sender, WizardPageEventArgs e)
        {
            // Saving on Back as well keeps the choices when the user goes to an earlier page and
            // comes back, since SetActive reloads from storage.
            this.SaveData();
        }

        /// <summary>
        /// When the cover page template option is checked, enable the number to be entered
        /// </summary>
        /// <param name="sender">UltraCheckEditor</param>
        /// <param name="e">args</param>
        private void CoverTemplateOpt_CheckedChanged(object sender, EventArgs e)
        {
            // Only toggles whether the count can be edited. Unlike the Select handler, it does not
            // raise a zero count to 1.
            if (this.CoverTemplateOpt.Checked)
            {
                NumberCoverPagesOpt.Enabled = true;
            }
            else
            {
                NumberCoverPagesOpt.Enabled = false;
            }
        }

        private void lblTemplatePath_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-click shows the current template root in the label, styled with a solid
            // border, and reveals the button that changes it.
            if (e.Button == MouseButtons.Right)
            {
                lblTemplatePath.Appearance.BackColor = SystemColors.ControlLight;
                lblTemplatePath.BorderStyleOuter = Infragistics.Win.UIElementBorderStyle.Solid;
                lblTemplatePath.Text = sTemplatePath;
                btnTemplatePath.Visible = true;
            }
        }
		private void btnTemplatePath_Click(object sender, EventArgs e)
        {
            // Opens the folder browser at the current root. On OK, the new root applies at once to
            // this page and is stored as the TemplatePath setting. Templates already chosen keep
            // their full paths under the old root.
            openFolderDialog.SelectedPath = sTemplatePath;
            if (this.openFolderDialog.ShowDialog() == DialogResult.OK)
            {
                sTemplatePath = openFolderDialog.SelectedPath;
                lblTemplatePath.Text = sTemplatePath;
                SettingsBase.SetItem("TemplatePath", sTemplatePath);
            }
        }									

        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            // Opens the save-and-recall dialog in save mode, modally, and disposes it once it
            // closes.
            SaveRecallSettings srs = new SaveRecallSettings();
            srs.Save = true;
            srs.ShowDialog();
            srs.Dispose();
        }
		#endregion Methods

        /// <summary>
        /// Each nested test passes when its page type is unchecked, has an empty display name or
        /// shows the No_template_selected text. The warning and cancel happen only when all five
        /// pass, that is, when no page type is both checked and filled. For example, with only the
        /// cable summary checked and a template chosen, the fourth test fails and base.OnWizardNext
        /// runs.
        /// </summary>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            if (  !this.CoverTemplateOpt.Checked || 
                  this.selectedCoverTemplate.Text.Length == 0 || 
                  this.selectedCoverTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected ) 
            {
                if (  !this.ReportSummaryOpt.Checked || 
                      this.selectedReportSummaryTemplate.Text.Length == 0 || 
                      this.selectedReportSummaryTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected ) 
                {
                    if (  !this.RouteSummaryOpt.Checked || 
                          this.selectedRouteSummaryTemplate.Text.Length == 0 || 
                          this.selectedRouteSummaryTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected ) 
                    {
                        if (  !this.CableSummaryOpt.Checked || 
                              this.selectedCableSummaryTemplate.Text.Length == 0 || 
                              this.selectedCableSummaryTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected ) 
                        {
                            if (  !this.ReportDetailOpt.Checked || 
                                  this.selectedReportDetailTemplate.Text.Length == 0 || 
                                  this.selectedReportDetailTemplate.Text == Jalvinor.TRM.Report.Wizard.Properties.Resources.No_template_selected ) 
                            {
                                MessageBox.Show(Jalvinor.TRM.Report.Wizard.Properties.Resources.Please_Select_Template, Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                // Cancelling and returning before base.OnWizardNext keeps the
                                // wizard on this page.
                                e.Cancel = true;
                                return;
                            }
                        }



                    }
                }
            }
            base.OnWizardNext(e);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components owns the tool tip manager, which InitializeComponent creates with that
            // container.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDefinitionPage));
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo23 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(resources.GetString("Banner.UltraToolTip"), Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo19 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to select the template to use for a cover of the report. If selected, only" +
                    " one of these pages will be generated for the report unless a different number" +
                    " is selected below.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo22 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to select the template to use for a page that will summarize the job. If s" +
                    "elected, only one of these pages will be generated for the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo15 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(resources.GetString("CoverTemplateOpt.UltraToolTip"), Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo13 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(resources.GetString("ReportSummaryOpt.UltraToolTip"), Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo10 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the selected Cover Page template to use.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo21 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the selected Report Summary Page template to use.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo16 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the selected Route Summary Page template to use.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo17 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to select the template to use for a page that will summarize the routes f" +
                    "or the job. If selected, one of these will be generated for each route in the jo" +
                    "b.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo18 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Select to indicate that pages should be included that display the details of the" +
                    " test results. The number and content of these are dependent on the test data an" +
                    "d template selected.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo9 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the selected Report Detail Page template to use. The number of these are de" +
                    "pendent on the test data selected for the report. These pages report the details" +
                    " of the test results.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo12 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to select the template to use for a Report Detail Page. The number of thes" +
                    "e are dependent on the test data selected for the report. These pages report the" +
                    " details of the test results.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo20 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(resources.GetString("RouteSummaryOpt.UltraToolTip"), Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo11 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the selected Cable Summary Page template to use.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo8 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to select the template to use for a page that summarizes the cables. If " +
                    "selected, one of these pages will be generated for each cable.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo14 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(resources.GetString("CableSummaryOpt.UltraToolTip"), Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo7 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to select all the option buttons above.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to uncheck all the option boxes above.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo6 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Check this box if an acceptance signature block should be included in the repor" +
                    "t. An appropriate template that includes this block must be selected.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo4 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Use the up/down arrows to select the number of cover pages to print, up to 5. T" +
                    "he default is one, if a cover page has been selected.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo5 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Use the up/down arrows to select the number of cover pages to print, up to 5. T" +
                    "he default is one, if a cover page has been selected.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to save the current settings with an identifier for recall at a later date", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Check this box to override the saved trace zoom settings and print unzoomed", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            this.CoverSheetButton = new Infragistics.Win.Misc.UltraButton();
            this.ReportSummaryPageButton = new Infragistics.Win.Misc.UltraButton();
            this.CoverTemplateOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ReportSummaryOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.usingLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.selectedCoverTemplate = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.selectedReportSummaryTemplate = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.selectedRouteSummaryTemplate = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.RouteSummaryPageButton = new Infragistics.Win.Misc.UltraButton();
            this.ReportDetailOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.selectedReportDetailTemplate = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ReportDetailPagesButton = new Infragistics.Win.Misc.UltraButton();
            this.RouteSummaryOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.selectedCableSummaryTemplate = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.usingLabel4 = new Infragistics.Win.Misc.UltraLabel();
            this.CableSummaryPageButton = new Infragistics.Win.Misc.UltraButton();
            this.CableSummaryOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.SelectAllButton = new Infragistics.Win.Misc.UltraButton();
            this.ClearAllButton = new Infragistics.Win.Misc.UltraButton();
            this.usingLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.usingLabel5 = new Infragistics.Win.Misc.UltraLabel();
            this.acceptanceSigOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.lNumberCoverPages = new Infragistics.Win.Misc.UltraLabel();
            this.NumberCoverPagesOpt = new System.Windows.Forms.NumericUpDown();
            this.lblTemplatePath = new Infragistics.Win.Misc.UltraLabel();
            this.btnTemplatePath = new Infragistics.Win.Misc.UltraButton();
            this.openFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.ReportDefinitionToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.btnSaveSettings = new Infragistics.Win.Misc.UltraButton();
            this.chkPrintUnzoomed = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this.selectedCoverTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedReportSummaryTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedRouteSummaryTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedReportDetailTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedCableSummaryTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumberCoverPagesOpt)).BeginInit();
            this.SuspendLayout();
            // 
            // Banner
            // 
            resources.ApplyResources(this.Banner, "Banner");
            this.Banner.Subtitle = resources.GetString("Banner.Subtitle");
            this.Banner.Title = Jalvinor.TRM.Report.Wizard.Properties.Resources.Report_Definition;
            resources.ApplyResources(ultraToolTipInfo23, "ultraToolTipInfo23");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.Banner, ultraToolTipInfo23);
            // 
            // CoverSheetButton
            // 
            resources.ApplyResources(this.CoverSheetButton, "CoverSheetButton");
            this.CoverSheetButton.Name = "CoverSheetButton";
            resources.ApplyResources(ultraToolTipInfo19, "ultraToolTipInfo19");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.CoverSheetButton, ultraToolTipInfo19);
            this.CoverSheetButton.Click += new System.EventHandler(this.CoverSheetButton_Click);
            // 
            // ReportSummaryPageButton
            // 
            resources.ApplyResources(this.ReportSummaryPageButton, "ReportSummaryPageButton");
            this.ReportSummaryPageButton.Name = "ReportSummaryPageButton";
            resources.ApplyResources(ultraToolTipInfo22, "ultraToolTipInfo22");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.ReportSummaryPageButton, ultraToolTipInfo22);
            this.ReportSummaryPageButton.Click += new System.EventHandler(this.SummaryPageButton_Click);
            // 
            // CoverTemplateOpt
            // 
            resources.ApplyResources(this.CoverTemplateOpt, "CoverTemplateOpt");
            this.CoverTemplateOpt.Name = "CoverTemplateOpt";
            resources.ApplyResources(ultraToolTipInfo15, "ultraToolTipInfo15");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.CoverTemplateOpt, ultraToolTipInfo15);
            this.CoverTemplateOpt.CheckedChanged += new System.EventHandler(this.CoverTemplateOpt_CheckedChanged);
            // 
            // ReportSummaryOpt
            // 
            resources.ApplyResources(this.ReportSummaryOpt, "ReportSummaryOpt");
            this.ReportSummaryOpt.Name = "ReportSummaryOpt";
            resources.ApplyResources(ultraToolTipInfo13, "ultraToolTipInfo13");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.ReportSummaryOpt, ultraToolTipInfo13);
            // 
            // usingLabel1
            // 
            resources.ApplyResources(this.usingLabel1, "usingLabel1");
            this.usingLabel1.Name = "usingLabel1";
            // 
            // selectedCoverTemplate
            // 
            resources.ApplyResources(this.selectedCoverTemplate, "selectedCoverTemplate");
            this.selectedCoverTemplate.Name = "selectedCoverTemplate";
            this.selectedCoverTemplate.ReadOnly = true;
            this.selectedCoverTemplate.Scrollbars = System.Windows.Forms.ScrollBars.Horizontal;
            this.selectedCoverTemplate.TabStop = false;
            resources.ApplyResources(ultraToolTipInfo10, "ultraToolTipInfo10");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.selectedCoverTemplate, ultraToolTipInfo10);
            // 
            // selectedReportSummaryTemplate
            // 
            this.selectedReportSummaryTemplate.AcceptsReturn = true;
            resources.ApplyResources(this.selectedReportSummaryTemplate, "selectedReportSummaryTemplate");
            this.selectedReportSummaryTemplate.Name = "selectedReportSummaryTemplate";
            this.selectedReportSummaryTemplate.ReadOnly = true;
            this.selectedReportSummaryTemplate.Scrollbars = System.Windows.Forms.ScrollBars.Horizontal;
            this.selectedReportSummaryTemplate.TabStop = false;
            resources.ApplyResources(ultraToolTipInfo21, "ultraToolTipInfo21");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.selectedReportSummaryTemplate, ultraToolTipInfo21);
            // 
            // selectedRouteSummaryTemplate
            // 
            this.selectedRouteSummaryTemplate.AcceptsReturn = true;
            resources.ApplyResources(this.selectedRouteSummaryTemplate, "selectedRouteSummaryTemplate");
            this.selectedRouteSummaryTemplate.Name = "selectedRouteSummaryTemplate";
            this.selectedRouteSummaryTemplate.ReadOnly = true;
            this.selectedRouteSummaryTemplate.Scrollbars = System.Windows.Forms.ScrollBars.Horizontal;
            this.selectedRouteSummaryTemplate.TabStop = false;
            resources.ApplyResources(ultraToolTipInfo16, "ultraToolTipInfo16");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.selectedRouteSummaryTemplate, ultraToolTipInfo16);
            // 
            // RouteSummaryPageButton
            // 
            resources.ApplyResources(this.RouteSummaryPageButton, "RouteSummaryPageButton");
            this.RouteSummaryPageButton.Name = "RouteSummaryPageButton";
            resources.ApplyResources(ultraToolTipInfo17, "ultraToolTipInfo17");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.RouteSummaryPageButton, ultraToolTipInfo17);
            this.RouteSummaryPageButton.Click += new System.EventHandler(this.RouteSummaryPageButton_Click);
            // 
            // ReportDetailOpt
            // 
            resources.ApplyResources(this.ReportDetailOpt, "ReportDetailOpt");
            this.ReportDetailOpt.Name = "ReportDetailOpt";
            resources.ApplyResources(ultraToolTipInfo18, "ultraToolTipInfo18");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.ReportDetailOpt, ultraToolTipInfo18);
            // 
            // selectedReportDetailTemplate
            // 
            this.selectedReportDetailTemplate.AcceptsReturn = true;
            resources.ApplyResources(this.selectedReportDetailTemplate, "selectedReportDetailTemplate");
            this.selectedReportDetailTemplate.Name = "selectedReportDetailTemplate";
            this.selectedReportDetailTemplate.ReadOnly = true;
            this.selectedReportDetailTemplate.Scrollbars = System.Windows.Forms.ScrollBars.Horizontal;
            this.selectedReportDetailTemplate.TabStop = false;
            resources.ApplyResources(ultraToolTipInfo9, "ultraToolTipInfo9");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.selectedReportDetailTemplate, ultraToolTipInfo9);
            // 
            // ReportDetailPagesButton
            // 
            resources.ApplyResources(this.ReportDetailPagesButton, "ReportDetailPagesButton");
            this.ReportDetailPagesButton.Name = "ReportDetailPagesButton";
            resources.ApplyResources(ultraToolTipInfo12, "ultraToolTipInfo12");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.ReportDetailPagesButton, ultraToolTipInfo12);
            this.ReportDetailPagesButton.Click += new System.EventHandler(this.ReportDetailPagesButton_Click);
            // 
            // RouteSummaryOpt
            // 
            resources.ApplyResources(this.RouteSummaryOpt, "RouteSummaryOpt");
            this.RouteSummaryOpt.Name = "RouteSummaryOpt";
            resources.ApplyResources(ultraToolTipInfo20, "ultraToolTipInfo20");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.RouteSummaryOpt, ultraToolTipInfo20);
            // 
            // selectedCableSummaryTemplate
            // 
            this.selectedCableSummaryTemplate.AcceptsReturn = true;
            resources.ApplyResources(this.selectedCableSummaryTemplate, "selectedCableSummaryTemplate");
            this.selectedCableSummaryTemplate.Name = "selectedCableSummaryTemplate";
            this.selectedCableSummaryTemplate.ReadOnly = true;
            this.selectedCableSummaryTemplate.Scrollbars = System.Windows.Forms.ScrollBars.Horizontal;
            this.selectedCableSummaryTemplate.TabStop = false;
            resources.ApplyResources(ultraToolTipInfo11, "ultraToolTipInfo11");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.selectedCableSummaryTemplate, ultraToolTipInfo11);
            // 
            // usingLabel4
            // 
            resources.ApplyResources(this.usingLabel4, "usingLabel4");
            this.usingLabel4.Name = "usingLabel4";
            // 
            // CableSummaryPageButton
            // 
            resources.ApplyResources(this.CableSummaryPageButton, "CableSummaryPageButton");
            this.CableSummaryPageButton.Name = "CableSummaryPageButton";
            resources.ApplyResources(ultraToolTipInfo8, "ultraToolTipInfo8");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.CableSummaryPageButton, ultraToolTipInfo8);
            this.CableSummaryPageButton.Click += new System.EventHandler(this.CableSummaryPageButton_Click);
            // 
            // CableSummaryOpt
            // 
            resources.ApplyResources(this.CableSummaryOpt, "CableSummaryOpt");
            this.CableSummaryOpt.Name = "CableSummaryOpt";
            resources.ApplyResources(ultraToolTipInfo14, "ultraToolTipInfo14");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.CableSummaryOpt, ultraToolTipInfo14);
            // 
            // SelectAllButton
            // 
            resources.ApplyResources(this.SelectAllButton, "SelectAllButton");
            this.SelectAllButton.Name = "SelectAllButton";
            resources.ApplyResources(ultraToolTipInfo7, "ultraToolTipInfo7");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.SelectAllButton, ultraToolTipInfo7);
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ClearAllButton
            // 
            resources.ApplyResources(this.ClearAllButton, "ClearAllButton");
            this.ClearAllButton.Name = "ClearAllButton";
            resources.ApplyResources(ultraToolTipInfo3, "ultraToolTipInfo3");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.ClearAllButton, ultraToolTipInfo3);
            this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // usingLabel2
            // 
            resources.ApplyResources(this.usingLabel2, "usingLabel2");
            this.usingLabel2.Name = "usingLabel2";
            // 
            // usingLabel5
            // 
            resources.ApplyResources(this.usingLabel5, "usingLabel5");
            this.usingLabel5.Name = "usingLabel5";
            // 
            // acceptanceSigOpt
            // 
            resources.ApplyResources(this.acceptanceSigOpt, "acceptanceSigOpt");
            this.acceptanceSigOpt.Name = "acceptanceSigOpt";
            resources.ApplyResources(ultraToolTipInfo6, "ultraToolTipInfo6");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.acceptanceSigOpt, ultraToolTipInfo6);
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // lNumberCoverPages
            // 
            resources.ApplyResources(this.lNumberCoverPages, "lNumberCoverPages");
            this.lNumberCoverPages.Name = "lNumberCoverPages";
            resources.ApplyResources(ultraToolTipInfo4, "ultraToolTipInfo4");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.lNumberCoverPages, ultraToolTipInfo4);
            // 
            // NumberCoverPagesOpt
            // 
            resources.ApplyResources(this.NumberCoverPagesOpt, "NumberCoverPagesOpt");
            this.NumberCoverPagesOpt.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.NumberCoverPagesOpt.Name = "NumberCoverPagesOpt";
            resources.ApplyResources(ultraToolTipInfo5, "ultraToolTipInfo5");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.NumberCoverPagesOpt, ultraToolTipInfo5);
            // 
            // lblTemplatePath
            // 
            resources.ApplyResources(this.lblTemplatePath, "lblTemplatePath");
            this.lblTemplatePath.Name = "lblTemplatePath";
            this.lblTemplatePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblTemplatePath_MouseDown);
            // 
            // btnTemplatePath
            // 
            resources.ApplyResources(this.btnTemplatePath, "btnTemplatePath");
            this.btnTemplatePath.Name = "btnTemplatePath";
            this.btnTemplatePath.Click += new System.EventHandler(this.btnTemplatePath_Click);
            // 
            // ReportDefinitionToolTipMgr
            // 
            this.ReportDefinitionToolTipMgr.ContainingControl = this;
            this.ReportDefinitionToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Standard;
            // 
            // btnSaveSettings
            // 
            resources.ApplyResources(this.btnSaveSettings, "btnSaveSettings");
            this.btnSaveSettings.Name = "btnSaveSettings";
            resources.ApplyResources(ultraToolTipInfo2, "ultraToolTipInfo2");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.btnSaveSettings, ultraToolTipInfo2);
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            // 
            // chkPrintUnzoomed
            // 
            resources.ApplyResources(this.chkPrintUnzoomed, "chkPrintUnzoomed");
            this.chkPrintUnzoomed.Name = "chkPrintUnzoomed";
            resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
            this.ReportDefinitionToolTipMgr.SetUltraToolTip(this.chkPrintUnzoomed, ultraToolTipInfo1);
            // 
            // ReportDefinitionPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkPrintUnzoomed);
            this.Controls.Add(this.btnSaveSettings);
            this.Controls.Add(this.btnTemplatePath);
            this.Controls.Add(this.lblTemplatePath);
            this.Controls.Add(this.ClearAllButton);
            this.Controls.Add(this.lNumberCoverPages);
            this.Controls.Add(this.NumberCoverPagesOpt);
            this.Controls.Add(this.acceptanceSigOpt);
            this.Controls.Add(this.SelectAllButton);
            this.Controls.Add(this.usingLabel5);
            this.Controls.Add(this.usingLabel2);
            this.Controls.Add(this.CableSummaryPageButton);
            this.Controls.Add(this.selectedReportDetailTemplate);
            this.Controls.Add(this.selectedCoverTemplate);
            this.Controls.Add(this.usingLabel4);
            this.Controls.Add(this.selectedCableSummaryTemplate);
            this.Controls.Add(this.ReportDetailPagesButton);
            this.Controls.Add(this.ReportSummaryOpt);
            this.Controls.Add(this.CableSummaryOpt);
            this.Controls.Add(this.CoverTemplateOpt);
            this.Controls.Add(this.selectedRouteSummaryTemplate);
            this.Controls.Add(this.RouteSummaryPageButton);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.ReportDetailOpt);
            this.Controls.Add(this.CoverSheetButton);
            this.Controls.Add(this.RouteSummaryOpt);
            this.Controls.Add(this.usingLabel1);
            this.Controls.Add(this.selectedReportSummaryTemplate);
            this.Controls.Add(this.ReportSummaryPageButton);
            this.Name = "ReportDefinitionPage";
            this.WizardBack += new Jalvinor.Windows.Forms.Wizard.WizardPageEventHandler(this.ReportDefinitionPage_WizardBack);
            this.WizardNext += new Jalvinor.Windows.Forms.Wizard.WizardPageEventHandler(this.ReportDefinitionPage_WizardPreview);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.ReportDefinitionPage_SetActive);
            this.Controls.SetChildIndex(this.ReportSummaryPageButton, 0);
            this.Controls.SetChildIndex(this.selectedReportSummaryTemplate, 0);
            this.Controls.SetChildIndex(this.usingLabel1, 0);
            this.Controls.SetChildIndex(this.RouteSummaryOpt, 0);
            this.Controls.SetChildIndex(this.CoverSheetButton, 0);
            this.Controls.SetChildIndex(this.ReportDetailOpt, 0);
            this.Controls.SetChildIndex(this.ultraLabel1, 0);
            this.Controls.SetChildIndex(this.RouteSummaryPageButton, 0);
            this.Controls.SetChildIndex(this.selectedRouteSummaryTemplate, 0);
            this.Controls.SetChildIndex(this.CoverTemplateOpt, 0);
            this.Controls.SetChildIndex(this.CableSummaryOpt, 0);
            this.Controls.SetChildIndex(this.ReportSummaryOpt, 0);
            this.Controls.SetChildIndex(this.ReportDetailPagesButton, 0);
            this.Controls.SetChildIndex(this.selectedCableSummaryTemplate, 0);
            this.Controls.SetChildIndex(this.usingLabel4, 0);
            this.Controls.SetChildIndex(this.selectedCoverTemplate, 0);
            this.Controls.SetChildIndex(this.selectedReportDetailTemplate, 0);
            this.Controls.SetChildIndex(this.CableSummaryPageButton, 0);
            this.Controls.SetChildIndex(this.usingLabel2, 0);
            this.Controls.SetChildIndex(this.usingLabel5, 0);
            this.Controls.SetChildIndex(this.SelectAllButton, 0);
            this.Controls.SetChildIndex(this.acceptanceSigOpt, 0);
            this.Controls.SetChildIndex(this.NumberCoverPagesOpt, 0);
            this.Controls.SetChildIndex(this.lNumberCoverPages, 0);
            this.Controls.SetChildIndex(this.ClearAllButton, 0);
            this.Controls.SetChildIndex(this.lblTemplatePath, 0);
            this.Controls.SetChildIndex(this.btnTemplatePath, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.btnSaveSettings, 0);
            this.Controls.SetChildIndex(this.chkPrintUnzoomed, 0);
            ((System.ComponentModel.ISupportInitialize)(this.selectedCoverTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedReportSummaryTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedRouteSummaryTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedReportDetailTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedCableSummaryTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumberCoverPagesOpt)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
