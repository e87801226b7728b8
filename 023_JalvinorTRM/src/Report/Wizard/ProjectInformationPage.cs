/*
 * Loads the project fields from saved settings each time the page is shown and writes them back
 * whenever the user leaves it with Next or Back. SetActive enables both buttons and calls
 * InitializeData, which first finds the current job through the data selection page and then fills
 * each control from a SettingsBase key. SaveData writes the same keys back. Each date is kept as
 * an invariant-culture string plus a separate Checked flag. sCurrentJob is shared by load and
 * save, so LastJob records which job the saved job name belongs to.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvinor.Windows.Forms.Wizard;

using Jalvinor.TRM.AppSettings;
using Jalvinor.CF.IO;
using Jalvinor.CF.TestData;

namespace Jalvinor.TRM.Report.Wizard
{
    public partial class ProjectInformationPage : BaseInternalPage
    {
        /// <summary>
        /// Set by InitializeData and stored as LastJob by SaveData.
        /// </summary>
        string sCurrentJob = string.Empty;

        public ProjectInformationPage()
        {
            InitializeComponent();
        }

        private void InitializeData()
        {
            this.SuspendLayout();

            // Get the current job
            DataSelectionPage page = (DataSelectionPage)GetWizard().FindPage("DataSelectionPage");

            // Get the current job -- from the first query, otherwise from the first trace file
            this.sCurrentJob = page.Selection.Results.ActiveItem.Display;
            // Precedence: the first job data reference name wins, then the job of the first
            // selected file, then the active result's display text; e.g. with no references and
            // one file, the job comes from that file's LocationData.
            if (page.Selection.Preview.Document.JobDataReference.Count > 0)
            {
                this.sCurrentJob = page.Selection.Preview.Document.JobDataReference[0].Name;
            }
            else if (page.Selection.Files.Count > 0)
            {
                LocationData ld = new LocationData(page.Selection.Files[0].FileName);
                this.sCurrentJob = ld.Job;
            }

            // Job name should be a saved value unless this is a different job from last time
            if (SettingsBase.GetItem("LastJob") == this.sCurrentJob)
            {
                // The saved name is reused only when it belongs to the same job; e.g. LastJob "A"
                // with current job "B" shows "B" instead.
                this.JobName.Text = SettingsBase.GetItem("ProjectJobName");
            }
            else
            {
                this.JobName.Text = this.sCurrentJob;
            }

            this.JobDescription.Text = SettingsBase.GetItem("ProjectJobDescription");
            this.ContractPONumber.Text = SettingsBase.GetItem("ProjectContractPONumber");
            string awardDate = SettingsBase.GetItem("ProjectAwardDate");
            // Parsing with the invariant culture matches the format SaveData writes. A string that
            // fails to parse leaves the picker at its current value.
            if (awardDate.Length > 0)
            {
                try
                {
                    this.AwardDate.Value = DateTime.Parse(awardDate, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                // Checked is cleared here so that only the saved flag below can tick the box.
                this.AwardDate.Checked = false;
            }
            string awardDateChecked = SettingsBase.GetItem("ProjectAwardDateChecked");
            // The flag is the "True" or "False" string that SaveData writes with Convert.ToString.
            if (awardDateChecked.Length > 0 && System.Convert.ToBoolean(awardDateChecked) == true && this.AwardDate.Text.Length > 0)
            {
                this.AwardDate.Checked = true;
            }
            this.TestPhase.Text = SettingsBase.GetItem("ProjectTestPhase");
            string jobCompletionDate = SettingsBase.GetItem("ProjectJobCompletionDate");
            // Same parse-then-flag sequence as the award date.
            if (jobCompletionDate.Length > 0)
            {
                try
                {
                    this.JobCompletionDate.Value = DateTime.Parse(jobCompletionDate, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                this.JobCompletionDate.Checked = false;
            }
            string jobCompletionDateChecked = SettingsBase.GetItem("ProjectJobCompletionDateChecked");
            if (jobCompletionDateChecked.Length > 0 && System.Convert.ToBoolean(jobCompletionDateChecked) == true && this.JobCompletionDate.Text.Length > 0)
            {
                this.JobCompletionDate.Checked = true;
            }
            this.ProjectManager.Text = SettingsBase.GetItem("ProjectManager");
            this.PreparedBy.Text = SettingsBase.GetItem("ProjectPreparedBy");
            string datePrepared = SettingsBase.GetItem("ProjectDatePrepared");
            // Same parse-then-flag sequence as the award date.
            if (datePrepared.Length > 0)
            {
                try
                {
                    this.DatePrepared.Value = DateTime.Parse(datePrepared, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                this.DatePrepared.Checked = false;
            }
            string datePreparedChecked = SettingsBase.GetItem("ProjectDatePreparedChecked");
            if (datePreparedChecked.Length > 0 && System.Convert.ToBoolean(datePreparedChecked) == true && this.DatePrepared.Text.Length > 0)
            {
                this.DatePrepared.Checked = true;
            }

            // Falls back to en-US when no report culture is saved. The box shows the culture's
            // native name; e.g. "de-DE" shows "Deutsch (Deutschland)".
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
            string report_culture_string = SettingsBase.GetItem("ReportCulture");
            if (report_culture_string.Length > 0)
            {
                culture = new System.Globalization.CultureInfo(report_culture_string);
            }
            this.ReportLanguage.Text = culture.NativeName;

            this.ResumeLayout();
        }

        /// <summary>
        /// Writes every date value even when its box is unchecked, so the picker keeps its date
        /// while the flag records whether it applies. ReportCulture is not written here.
        /// </summary>
        private void SaveData()
        {
            SettingsBase.SetItem("LastJob", this.sCurrentJob);
            SettingsBase.SetItem("ProjectJobName", this.JobName.Text);
            SettingsBase.SetItem("ProjectJobDescription", this.JobDescription.Text);
            SettingsBase.SetItem("ProjectContractPONumber", this.ContractPONumber.Text);
            SettingsBase.SetItem("ProjectAwardDate", this.AwardDate.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SettingsBase.SetItem("ProjectAwardDateChecked", System.Convert.ToString(this.AwardDate.Checked));
            SettingsBase.SetItem("ProjectTestPhase", this.TestPhase.Text);
            SettingsBase.SetItem("ProjectJobCompletionDate", this.JobCompletionDate.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SettingsBase.SetItem("ProjectJobCompletionDateChecked", System.Convert.ToString(this.JobCompletionDate.Checked));
            SettingsBase.SetItem("ProjectManager", this.ProjectManager.Text);
            SettingsBase.SetItem("ProjectPreparedBy", this.PreparedBy.Text);
            SettingsBase.SetItem("ProjectDatePrepared", this.DatePrepared.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SettingsBase.SetItem("ProjectDatePreparedChecked", System.Convert.ToString(this.DatePrepared.Checked));
        }

        #region Wizard Methods

        /// <summary>
        /// Saving on both Next and Back keeps edits when the user returns, because SetActive
        /// reloads every field from settings.
        /// </summary>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            this.SaveData();
        }

        public override void OnWizardBack(WizardPageEventArgs e)
        {
            this.SaveData();
        }

        private void ProjectInformationPage_SetActive(object sender, CancelEventArgs e)
        {
            // Runs on every visit, so any change made to settings on other pages shows up here.
            this.SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
            this.InitializeData();
        }
        #endregion

        private void btnChangeLanguage_Click(object sender, EventArgs e)
        {
            UpdateLanguageDialog dialog = new UpdateLanguageDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The label is refreshed from the ReportCulture setting, not from the dialog, and
                // keeps its old text if that setting is empty.
                string report_culture_string = SettingsBase.GetItem("ReportCulture");
                if (report_culture_string.Length > 0)
                {
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(report_culture_string);
                    this.ReportLanguage.Text = culture.NativeName; 
                }
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            dialog.Dispose();
        }
    }
}
