/*
 * Lets the user pick a destination folder and one instrument model from those whose setup pages
 * exist in the wizard, and gives other pages the matching setup page and its connection. Each time
 * the page becomes active, InitializeSettings fills the instrument list once, restores the last
 * path and instrument from SettingsBase, and disconnects and clears the connection held by the
 * selected instrument's setup page. The ValueChanged handlers of the two editors keep
 * dmSelectedInstrument in step with the combo and enable Next only when both choices are present.
 * On Next, the path is test-written, expanded to a full path and saved with the instrument, and
 * any failure cancels the move.
 */
namespace Jalvinor.TRM.DataDownload.Wizard
{
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Jalvinor.Devices.Connection;
    using Jalvinor.TRM.AppSettings;
    using Jalvinor.Windows.Forms.Wizard;
    using Infragistics.Win;

    /// <summary>
    /// Description of WelcomePage.
    /// </summary>
    public class WelcomePage : BaseExternalPage
    {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraLabel WelcomeLabel1;
        private Infragistics.Win.Misc.UltraGroupBox gbWelcome;
        private Infragistics.Win.Misc.UltraGroupBox gbDestInstr;
        private Infragistics.Win.Misc.UltraButton btnBrowse;
        private Infragistics.Win.UltraWinGrid.UltraCombo cmbInstrument;
        private Infragistics.Win.Misc.UltraLabel lInstrument;
        private Infragistics.Win.Misc.UltraLabel lDestination;
        private Infragistics.Win.Misc.UltraLabel lNextInstructions;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor tDownloadPath;

        /// <summary>
        /// Initialize the page
        /// </summary>
        public WelcomePage()
        {
            // The controls must exist before anything else touches them; the lists and values are
            // filled later, when the page is activated.
            this.InitializeComponent();
        }

        /// <summary>
        /// Holds the single "Instruments" table that InitializeInstruments builds and binds to
        /// cmbInstrument.
        /// </summary>
        private System.Data.DataSet ds = new System.Data.DataSet();
        /// <summary>
        /// Default folder "TRM Downloads" under the user's Personal folder, used when no
        /// DownloadPath has been saved yet.
        /// </summary>
        private string msDownloadPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "TRM Downloads");
        /// <summary>
        /// Only cmbInstrument_ValueChanged copies a real model into this field; InitializeSettings
        /// and SaveSettings only reset it.
        /// </summary>
        private Jalvinor.Devices.Connection.DeviceModel dmSelectedInstrument;
        /// <summary>
        /// Dispose of the controls
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (this.components != null)
                    this.components.Dispose();
            // The base class disposes its own panels after the designer container is released.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomePage));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            this.gbWelcome = new Infragistics.Win.Misc.UltraGroupBox();
            this.lNextInstructions = new Infragistics.Win.Misc.UltraLabel();
            this.gbDestInstr = new Infragistics.Win.Misc.UltraGroupBox();
            this.tDownloadPath = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnBrowse = new Infragistics.Win.Misc.UltraButton();
            this.cmbInstrument = new Infragistics.Win.UltraWinGrid.UltraCombo();
            this.lInstrument = new Infragistics.Win.Misc.UltraLabel();
            this.lDestination = new Infragistics.Win.Misc.UltraLabel();
            this.WelcomeLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.rightPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbWelcome)).BeginInit();
            this.gbWelcome.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbDestInstr)).BeginInit();
            this.gbDestInstr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tDownloadPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbInstrument)).BeginInit();
            this.SuspendLayout();
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.gbWelcome);
            // 
            // gbWelcome
            // 
            resources.ApplyResources(this.gbWelcome, "gbWelcome");
            this.gbWelcome.Controls.Add(this.lNextInstructions);
            this.gbWelcome.Controls.Add(this.gbDestInstr);
            this.gbWelcome.Controls.Add(this.WelcomeLabel1);
            this.gbWelcome.Name = "gbWelcome";
            // 
            // lNextInstructions
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.lNextInstructions.Appearance = appearance1;
            resources.ApplyResources(this.lNextInstructions, "lNextInstructions");
            this.lNextInstructions.Name = "lNextInstructions";
            // 
            // gbDestInstr
            // 
            this.gbDestInstr.Controls.Add(this.tDownloadPath);
            this.gbDestInstr.Controls.Add(this.btnBrowse);
            this.gbDestInstr.Controls.Add(this.cmbInstrument);
            this.gbDestInstr.Controls.Add(this.lInstrument);
            this.gbDestInstr.Controls.Add(this.lDestination);
            resources.ApplyResources(this.gbDestInstr, "gbDestInstr");
            this.gbDestInstr.Name = "gbDestInstr";
            // 
            // tDownloadPath
            // 
            resources.ApplyResources(this.tDownloadPath, "tDownloadPath");
            this.tDownloadPath.Name = "tDownloadPath";
            this.tDownloadPath.ValueChanged += new System.EventHandler(this.tDownloadPath_ValueChanged);
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // cmbInstrument
            // 
            this.cmbInstrument.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.cmbInstrument.DisplayLayout.Appearance = appearance13;
            this.cmbInstrument.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.cmbInstrument.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            this.cmbInstrument.DisplayLayout.GroupByBox.Appearance = appearance14;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cmbInstrument.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
            this.cmbInstrument.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance16.BackColor2 = System.Drawing.SystemColors.Control;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cmbInstrument.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
            this.cmbInstrument.DisplayLayout.MaxColScrollRegions = 1;
            this.cmbInstrument.DisplayLayout.MaxRowScrollRegions = 1;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmbInstrument.DisplayLayout.Override.ActiveCellAppearance = appearance17;
            appearance18.BackColor = System.Drawing.SystemColors.Highlight;
            appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.cmbInstrument.DisplayLayout.Override.ActiveRowAppearance = appearance18;
            this.cmbInstrument.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.cmbInstrument.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            this.cmbInstrument.DisplayLayout.Override.CardAreaAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.cmbInstrument.DisplayLayout.Override.CellAppearance = appearance20;
            this.cmbInstrument.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.cmbInstrument.DisplayLayout.Override.CellPadding = 0;
            appearance21.BackColor = System.Drawing.SystemColors.Control;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            this.cmbInstrument.DisplayLayout.Override.GroupByRowAppearance = appearance21;
            resources.ApplyResources(appearance22, "appearance22");
            this.cmbInstrument.DisplayLayout.Override.HeaderAppearance = appearance22;
            this.cmbInstrument.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.cmbInstrument.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.Color.Silver;
            this.cmbInstrument.DisplayLayout.Override.RowAppearance = appearance23;
            this.cmbInstrument.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            this.cmbInstrument.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.cmbInstrument.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.cmbInstrument.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.cmbInstrument.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.cmbInstrument.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Default;
            this.cmbInstrument.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            resources.ApplyResources(this.cmbInstrument, "cmbInstrument");
            this.cmbInstrument.Name = "cmbInstrument";
            this.cmbInstrument.ValueChanged += new System.EventHandler(this.cmbInstrument_ValueChanged);
            // 
            // lInstrument
            // 
            resources.ApplyResources(this.lInstrument, "lInstrument");
            this.lInstrument.Name = "lInstrument";
            // 
            // lDestination
            // 
            resources.ApplyResources(this.lDestination, "lDestination");
            this.lDestination.Name = "lDestination";
            // 
            // WelcomeLabel1
            // 
            resources.ApplyResources(appearance27, "appearance27");
            this.WelcomeLabel1.Appearance = appearance27;
            resources.ApplyResources(this.WelcomeLabel1, "WelcomeLabel1");
            this.WelcomeLabel1.Name = "WelcomeLabel1";
            // 
            // WelcomePage
            // 
            this.Name = "WelcomePage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.WelcomePage_SetActive);
            this.rightPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbWelcome)).EndInit();
            this.gbWelcome.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbDestInstr)).EndInit();
            this.gbDestInstr.ResumeLayout(false);
            this.gbDestInstr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tDownloadPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbInstrument)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Gets the current connection.
        /// </summary>
        /// <value>The current connection.</value>
        public BaseConnection CurrentConnection
        {
            get
            {
                // Precondition: the selection must map to a setup page, because
                // GetSelectedInstrumentPage returns null otherwise and this dereference would then
                // throw.
                return this.GetSelectedInstrumentPage.CurrentConnection;
            }
        }
        /// <summary>
        /// Gets the selected instrument page.
        /// </summary>
        internal BaseInternalPage GetSelectedInstrumentPage
        {
            get
            {
                BaseInternalPage obj = null;

                // Maps each supported model to the name of its setup page in the wizard. Any other
                // value, including the zero value set on activation, falls to default and yields
                // null.
                switch (this.SelectedInstrument)
                {
                    case DeviceModel.OPM5:
                        obj = (BaseInternalPage)this.GetWizard().FindPage("SetupOPM5Page");
                        break;
                    case DeviceModel.OPM5D:
                        obj = (BaseInternalPage)this.GetWizard().FindPage("SetupOPM5DPage");
                        break;
                    case DeviceModel.OLTS5:
                        obj = (BaseInternalPage)this.GetWizard().FindPage("SetupOLTS5Page");
                        break;
                    case DeviceModel.OFL200:
                        obj = (BaseInternalPage)this.GetWizard().FindPage("SetupOFL200Page");
                        break;
                    case DeviceModel.T400:
                        obj = (BaseInternalPage)this.GetWizard().FindPage("SetupT400Page");
                        break;
                    case DeviceModel.T500B:
                        obj = (BaseInternalPage)this.GetWizard().FindPage("SetupT500BPage");
                        break;
                    default:
                        break;
                }
                return obj;
            }
        }
        /// <summary>
        /// Gets the model of the currently selected instrument.
        /// </summary>
        public DeviceModel SelectedInstrument
        {
            get
            {
                return this.dmSelectedInstrument;
            }
        }
        /// <summary>
        /// Gets whether the currently selected instrument connects via serial port or not.
        /// </summary>
        public bool IsSerial
        {
            get
            {

                // True for four of the six mapped models; OPM5 and OPM5D give false.
                return this.dmSelectedInstrument == DeviceModel.OFL200 ||
                       this.dmSelectedInstrument == DeviceModel.OLTS5 ||
                       this.dmSelectedInstrument == DeviceModel.T500B ||
                       this.dmSelectedInstrument == DeviceModel.T400;
            }
        }
        /// <summary>
        /// Flag indicating if the data collected from the selected instrument will be saved as files.
        /// </summary>
        public bool HasFiles
        {
            get
            {
                // A subset of IsSerial: only these two serial models produce files.
                return this.dmSelectedInstrument == DeviceModel.OFL200 ||
                       this.dmSelectedInstrument == DeviceModel.T400;
            }
        }

        #region Private Methods
        /// <summary>
        /// Initialize the page values.
        /// </summary>
        private void InitializeSettings()
        {
            // Builds the list only on the first activation, so the "Instruments" table is not
            // added to ds a second time.
            if (this.cmbInstrument.Rows.Count == 0)
                this.InitializeInstruments();

            // A missing or empty saved DownloadPath falls back to msDownloadPath.
            this.tDownloadPath.Text = SettingsBase.GetItem("DownloadPath", "").ToString();
            if (this.tDownloadPath.Text.Length == 0)
                this.tDownloadPath.Text = msDownloadPath;
            // Clears the previous choice first, so a saved instrument that is no longer installed
            // leaves the combo empty and Next disabled.
            this.cmbInstrument.Text = string.Empty;
            this.dmSelectedInstrument = 0;
            string strInstr = SettingsBase.GetItem("LastInstrument", "").ToString();
            // The stored value is the enum name written by SaveSettings, so matching compares it
            // with each row's Key rendered the same way. The loop stops at the first match.
            if (strInstr.Length > 0 && strInstr.CompareTo("None") != 0)
            {
                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow dr in this.cmbInstrument.Rows)
                {
                    if (((Jalvinor.Devices.Connection.DeviceModel)dr.Cells["Key"].Value).ToString() == strInstr)
                    {
                        this.cmbInstrument.SelectedRow = dr;
                        break;
                    }
                }
            }
            // Only the setup page of the instrument restored here gets its earlier connection
            // dropped. OnlyAutoOnce is set again so that page can repeat its first-time automatic
            // step.
            if (this.GetSelectedInstrumentPage != null)
            {
                if (this.CurrentConnection != null)
                    this.CurrentConnection.Disconnect();
                this.GetSelectedInstrumentPage.CurrentConnection = null;
                this.GetSelectedInstrumentPage.OnlyAutoOnce = true;
            }
            // Recomputes Next after the path and selection have both been restored.
            this.UpdateButtons();
        }
        /// <summary>
        /// Initialize all the installed instruments.
        /// </summary>
        private void InitializeInstruments()
        {
            // One row is added per wizard page that is a BaseInternalPage with a Model other than
            // None. Rows follow the order of the wizard's pages.
            System.Data.DataTable dt = this.ds.Tables.Add("Instruments");
            System.Data.DataColumn col = dt.Columns.Add("Name");
            col.DataType = typeof(string);
            col = dt.Columns.Add("Key");
            col.DataType = typeof(Jalvinor.Devices.Connection.DeviceModel);
            this.cmbInstrument.SuspendLayout();
            for (int i = 0; i < this.GetWizard().Pages.Count; i++)
            {
                Jalvinor.Windows.Forms.Wizard.WizardPage page = this.GetWizard().Pages[i];
                if (page is BaseInternalPage)
                {
                    if (((BaseInternalPage)page).Model != Jalvinor.Devices.Connection.DeviceModel.None)
                    {
                        System.Data.DataRow dr = dt.NewRow();
                        dr["Name"] = ((BaseInternalPage)page).ModelDisplay;
                        dr["Key"] = ((BaseInternalPage)page).Model;
                        dt.Rows.Add(dr);
                    }
                }
            }
            // Key carries the DeviceModel used by the rest of the page but is hidden; only the
            // display name shows, without a header.
            this.cmbInstrument.DataSource = dt;
            this.cmbInstrument.DisplayLayout.Bands[0].Columns["Key"].Hidden = true;
            this.cmbInstrument.DisplayLayout.Bands[0].ColHeadersVisible = false;
            this.cmbInstrument.ResumeLayout(false);
        }
        /// <summary>
        /// Save values in the application settings.
        /// </summary>
        /// <returns>True if the settings were saved (no error).</returns>
        private bool SaveSettings()
        {
            // The path check runs first, so at most one warning appears. The instrument is checked
            // only when the path is present.
            bool retValue = true;
            if (this.tDownloadPath.Text.Length > 0)
                SettingsBase.SetItem("DownloadPath", this.tDownloadPath.Text);
            else
            {
                retValue = false;
                MessageBox.Show(Properties.Resources.Error_NoPath, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (retValue)
            {
                if (this.dmSelectedInstrument != Jalvinor.Devices.Connection.DeviceModel.None)
                {
                    // The model is stored by its enum name, which is the form InitializeSettings
                    // matches on the next run.
                    if (this.cmbInstrument.SelectedRow != null)
                        SettingsBase.SetItem("LastInstrument", ((Jalvinor.Devices.Connection.DeviceModel)this.cmbInstrument.SelectedRow.Cells["Key"].Value).ToString().ToString());
                }
                else
                {
                    // Clearing the field and the combo text also leaves UpdateButtons with no
                    // valid choice, so the caller can disable Next.
                    MessageBox.Show(Properties.Resources.Error_NoInstrument, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    retValue = false;
                    this.dmSelectedInstrument = Jalvinor.Devices.Connection.DeviceModel.None;
                    this.cmbInstrument.Text = string.Empty;
                }
            }
            return retValue;
        }
        /// <summary>
        /// Update the page buttons according to the current state of the input.
        /// </summary>
        private void UpdateButtons()
        {
            // Next is enabled only when the path is non-empty, a row is selected, and the combo
            // text is neither empty nor the name of None. Every other case shows no buttons.
            bool state = this.tDownloadPath.Text.Length > 0 &&
                         this.cmbInstrument.SelectedRow != null &&
                         (this.cmbInstrument.Text.Length > 0 &&
                          this.cmbInstrument.Text != Jalvinor.Devices.Connection.DeviceModel.None.ToString());
            if (state)
                this.SetWizardButtons(WizardButtons.Next);
            else
                this.SetWizardButtons(WizardButtons.None);
        }
        /// <summary>
        /// Validate the selected directory.
        /// </summary>
        private bool ValidatePath()
        {
            // retValue stays true; every failure leaves through an early return false.
            bool retValue = true;
            string s = this.tDownloadPath.Text;
            // Any path containing '.' or a '/' that is not this platform's separator is rejected,
            // so "C:\Data\v1.2" fails on its dot. Characters from GetInvalidPathChars are rejected next.
            try
            {
                // Check Invalid Conditions
                if (s.IndexOfAny("/.".Replace(Path.DirectorySeparatorChar.ToString(), "").ToCharArray()) >= 0)
                    return false;
                if (s.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    return false;
                // Create test file.
                if (Directory.Exists(s))
                {
                    // Test for write protect
                    string testFileName = Path.Combine(s, "_TRM_TEST");
                    // Writing and then deleting _TRM_TEST proves write access to an existing
                    // folder without leaving the file behind.
                    StreamWriter sw = new StreamWriter(testFileName);
                    sw.Write("Test");
                    sw.Close();
                    File.Delete(testFileName);
                }
                else
                {
                    // Create directory to force write protect
                    Directory.CreateDirectory(s);
                    // A missing folder is created to prove it can be created. Only its last level
                    // is then deleted, so the download code meets an absent folder again.
                    Directory.Delete(s);
                }
            }
            catch
            {
                // Any I/O or permission exception counts as an unusable path. OnWizardNext then
                // shows the message.
                return false;
            }
            return retValue;
        }
        #endregion #region Private Methods

        #region Overrides
        /// <summary>
        /// Validate the download path and save the page settings before moving to the next page.
        /// </summary>
        /// <param name="e"></param>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            // Validation runs before anything is saved, so a bad path never reaches SettingsBase.
            if (!this.ValidatePath())
            {
                e.Cancel = true;
                MessageBox.Show(Properties.Resources.Error_NoPath, Properties.Resources.Error_InvalidPath);
                return;
            }
            DirectoryInfo dInfo = new DirectoryInfo(this.tDownloadPath.Text);
            // Replaces the text with the absolute form before saving. For example, "Results"
            // becomes the full path under the process's current directory. The change raises
            // ValueChanged and refreshes the buttons.
            this.tDownloadPath.Text = dInfo.FullName;

            if (!this.SaveSettings())
            {
                // SaveSettings may have cleared the instrument, so the buttons are recomputed
                // before the move is cancelled.
                this.UpdateButtons();
                e.Cancel = true;
                return;
            }
            base.OnWizardNext(e);
        }
        #endregion #region Overrides

        #region Events
        /// <summary>
        /// Updates the page information and buttons when the page becomes the active page.
        /// </summary>
        private void WelcomePage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every activation, including a return from later pages, so each visit
            // restores settings and resets the connection again.
            this.InitializeSettings();
        }

        /// <summary>
        /// Launch the folder browse dialog.
        /// </summary>
        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            // Opens the dialog at the current path. Writing the chosen folder back raises
            // ValueChanged, which updates the buttons.
            this.folderBrowserDialog.SelectedPath = this.tDownloadPath.Text;
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
                this.tDownloadPath.Text = this.folderBrowserDialog.SelectedPath.ToString();
        }
        /// <summary>
        /// Update controls as a result of the instrument combo box value changing.
        /// </summary>
        private void cmbInstrument_ValueChanged(object sender, System.EventArgs e)
        {
            // A null SelectedRow leaves the previous model in place, while UpdateButtons still
            // disables Next.
            if (this.cmbInstrument.SelectedRow != null)
                this.dmSelectedInstrument = (Jalvinor.Devices.Connection.DeviceModel)this.cmbInstrument.SelectedRow.Cells["Key"].Value;
            this.UpdateButtons();
        }

        /// <summary>
        /// Update the buttons as a result of the download path changing.
        /// </summary>
        private void tDownloadPath_ValueChanged(object sender, System.EventArgs e)
        {
            // Any edit to the path, typed or set in code, re-evaluates whether Next is allowed.
            this.UpdateButtons();
        }
        #endregion #region Events
    }
}
