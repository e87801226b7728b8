/*
 * Loads the consultant or prime contractor details, the logo path and the two include flags from
 * SettingsBase, and writes them back before the wizard moves on. Each time the page becomes
 * active, SetActive calls InitializeData, which refills every control from the stored settings.
 * OnWizardNext and OnWizardBack call SaveData before navigating, so entries persist in either
 * direction. The logoFullFilename field holds the full logo path: it is loaded from the setting,
 * replaced by BrowseButton_Click, cleared when the image fails to load, and saved as the
 * ConsultantLogo setting. Each include checkbox enables or disables its own group of controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.TRM.AppSettings;

namespace Jalvinor.TRM.Report.Wizard
{
    /// <summary>
    /// Accepts the consultant/prime information that will be included in the report.
    /// </summary>
    public partial class ConsultantInformationPage : Jalvinor.TRM.Report.Wizard.BaseInternalPage
    {
        public ConsultantInformationPage() {
            // Only builds the controls; stored values are not shown until the page is activated
            // and InitializeData runs.
            this.InitializeComponent();
        }
        #region Private methods

        /// <summary>
        /// Overwrites every control with the stored setting, so text typed earlier survives only if
        /// SaveData stored it when the user left the page.
        /// </summary>
        private void InitializeData() {
            this.SuspendLayout();

            // Section Title
            this.ConsultantSectionTitle.Text = SettingsBase.GetItem("ConsultantSectionTitle");

            // Consultant Information -----
            this.ConsultantCompanyName.Text = SettingsBase.GetItem("ConsultantCompanyName");
            this.ConsultantAddress.Text = SettingsBase.GetItem("ConsultantAddress");
            this.ConsultantCity.Text = SettingsBase.GetItem("ConsultantCity");
            this.ConsultantState.Text = SettingsBase.GetItem("ConsultantState");
            this.ConsultantPostalCode.Text = SettingsBase.GetItem("ConsultantPostalCode");
            this.ConsultantCountry.Text = SettingsBase.GetItem("ConsultantCountry");
            this.ConsultantContact.Text = SettingsBase.GetItem("ConsultantContact");
            this.ConsultantPhone.Text = SettingsBase.GetItem("ConsultantPhone");
            this.ConsultantEmail.Text = SettingsBase.GetItem("ConsultantEmail");
            this.ConsultantWebsite.Text = SettingsBase.GetItem("ConsultantWebsite");

            // An empty setting means unchecked; any other text goes through Convert.ToBoolean,
            // which throws FormatException on text it cannot parse.
            string value = SettingsBase.GetItem("IncludeConsultantInfo");
            if (value.Length > 0) {
                this.IncludeConsultantInfoOpt.Checked = Convert.ToBoolean(value);
            }
            else {
                this.IncludeConsultantInfoOpt.Checked = false;
            }
            // Called directly because CheckedChanged does not fire when the stored value equals
            // the current Checked state.
            if (this.IncludeConsultantInfoOpt.Checked) {
                this.EnableConsultantFields(true);
            }
            else {
                this.EnableConsultantFields(false);
            }

            // Logo Information
            value = SettingsBase.GetItem("IncludeConsultantLogoInfo");
            if (value.Length > 0) {
                this.IncludeConsultantLogoOpt.Checked = Convert.ToBoolean(value);
            }
            else {
                this.IncludeConsultantLogoOpt.Checked = false;
            }
            // The logo shown before and its name are cleared first, so an empty stored path or a
            // failed load leaves no logo.
            this.logoFullFilename = SettingsBase.GetItem("ConsultantLogo");
            SetLogoImage(this.ConsultantLogoPictureBox, null);
            this.ConsultantLogoDisplayName.Text = string.Empty;
            if (this.logoFullFilename != "") {
                // new Bitmap throws if the file is missing or is not a readable image; the catch
                // warns the user, forgets the path and turns the logo option off.
                try {
                    this.ConsultantLogoPictureBox.Image = new Bitmap(this.logoFullFilename);
                    this.ConsultantLogoDisplayName.Text = System.IO.Path.GetFileNameWithoutExtension(this.logoFullFilename);
                }
                catch {
                    MessageBox.Show(string.Format(global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Logo_image_not_found, this.logoFullFilename),
                        global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.logoFullFilename = string.Empty;
                    this.IncludeConsultantLogoOpt.Checked = false;
                }
            }
            // An empty label means no logo was loaded, so the label reads "none selected" and the
            // option is forced off, since there is nothing to include.
            if (this.ConsultantLogoDisplayName.Text.Length <= 0) {
                this.ConsultantLogoDisplayName.Text = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.None_selected;
                this.IncludeConsultantLogoOpt.Checked = false;
            }
            // Runs after every step above has had a chance to uncheck the option, so the logo
            // controls match its final state.
            if (this.IncludeConsultantLogoOpt.Checked) {
                this.EnableLogoFields(true);
            }
            else {
                this.EnableLogoFields(false);
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Applies one flag to both the logo group and the consultant group.
        /// </summary>
        private void EnableFields(bool flag) {
            this.EnableLogoFields(flag);
            this.EnableConsultantFields(flag);
        }

        /// <summary>
        /// The include checkbox itself is never disabled here, so the user can always turn the logo
        /// back on.
        /// </summary>
        private void EnableLogoFields(bool flag) {
            this.ConsultantLogoDisplayName.Enabled = flag;
            this.ConsultantLogoPictureBox.Enabled = flag;
            this.BrowseButton.Enabled = flag;
        }

        /// <summary>
        /// Covers the ten detail boxes only; the section title and both checkboxes stay enabled.
        /// </summary>
        private void EnableConsultantFields(bool flag) {
            this.ConsultantCompanyName.Enabled = flag;
            this.ConsultantAddress.Enabled = flag;
            this.ConsultantCity.Enabled = flag;
            this.ConsultantState.Enabled = flag;
            this.ConsultantPostalCode.Enabled = flag;
            this.ConsultantCountry.Enabled = flag;
            this.ConsultantContact.Enabled = flag;
            this.ConsultantPhone.Enabled = flag;
            this.ConsultantEmail.Enabled = flag;
            this.ConsultantWebsite.Enabled = flag;
        }
        /// <summary>
        /// Returns true on every path, so neither navigation override cancels because of this
        /// method.
        /// </summary>
        private bool SaveData() {
            bool result = false;

            // Consultant Information
            if (this.IncludeConsultantInfoOpt.Checked) {
                // A checked option with all ten boxes empty is saved as FLAG_FALSE, so an empty
                // block is never marked for inclusion.
                if (this.IsDataEntryBlank())
                    SettingsBase.SetItem("IncludeConsultantInfo", TRMRegistry.FLAG_FALSE);
                else
                    SettingsBase.SetItem("IncludeConsultantInfo", TRMRegistry.FLAG_TRUE);
            }
            else {
                SettingsBase.SetItem("IncludeConsultantInfo", TRMRegistry.FLAG_FALSE);
            }
            // Field text is saved whether or not inclusion is on, so disabled entries return
            // unchanged the next time the page loads.
            SettingsBase.SetItem("ConsultantSectionTitle", this.ConsultantSectionTitle.Text);
            SettingsBase.SetItem("ConsultantCompanyName", this.ConsultantCompanyName.Text);
            SettingsBase.SetItem("ConsultantAddress", this.ConsultantAddress.Text);
            SettingsBase.SetItem("ConsultantCity", this.ConsultantCity.Text);
            SettingsBase.SetItem("ConsultantState", this.ConsultantState.Text);
            SettingsBase.SetItem("ConsultantPostalCode", this.ConsultantPostalCode.Text);
            SettingsBase.SetItem("ConsultantCountry", this.ConsultantCountry.Text);
            SettingsBase.SetItem("ConsultantContact", this.ConsultantContact.Text);
            SettingsBase.SetItem("ConsultantPhone", this.ConsultantPhone.Text);
            SettingsBase.SetItem("ConsultantEmail", this.ConsultantEmail.Text);
            SettingsBase.SetItem("ConsultantWebsite", this.ConsultantWebsite.Text);

            // Logo Information
            if (this.IncludeConsultantLogoOpt.Checked) {
                // The logo flag is stored as true only when the option is checked and a path is
                // held; checked with no path saves FLAG_FALSE.
                if (this.logoFullFilename.Length > 0)
                    SettingsBase.SetItem("IncludeConsultantLogoInfo", TRMRegistry.FLAG_TRUE);
                else
                    SettingsBase.SetItem("IncludeConsultantLogoInfo", TRMRegistry.FLAG_FALSE);
            }
            else {
                SettingsBase.SetItem("IncludeConsultantLogoInfo", TRMRegistry.FLAG_FALSE);
            }
            // The path is kept even when the logo option is off, so the image reloads on the next
            // visit.
            SettingsBase.SetItem("ConsultantLogo", this.logoFullFilename);

            result = true;
            return result;
        }

        /// <summary>
        /// Returns true only when all ten detail boxes have zero length. The section title is not
        /// counted, and a box holding only spaces counts as filled.
        /// </summary>
        private bool IsDataEntryBlank() {
            bool result = false;
            if (this.ConsultantCompanyName.Text.Length <= 0 &&
                this.ConsultantAddress.Text.Length <= 0 &&
                this.ConsultantCity.Text.Length <= 0 &&
                this.ConsultantState.Text.Length <= 0 &&
                this.ConsultantPostalCode.Text.Length <= 0 &&
                this.ConsultantCountry.Text.Length <= 0 &&
                this.ConsultantContact.Text.Length <= 0 &&
                this.ConsultantPhone.Text.Length <= 0 &&
                this.ConsultantEmail.Text.Length <= 0 &&
                this.ConsultantWebsite.Text.Length <= 0) {
                result = true;
            }

            return result;
        }

        #endregion //Private methods

        #region Interface

        #region Wizard Events

        /// <summary>
        /// Enables Back and Next, then reloads the page from settings.
        /// </summary>
        private void ConsultantInformationPage_SetActive(object sender, CancelEventArgs e) {
            this.SetWizardButtons(Jalvinor.Windows.Forms.Wizard.WizardButtons.Back | Jalvinor.Windows.Forms.Wizard.WizardButtons.Next);
            this.InitializeData();
        }

        /// <summary>
        /// Saves before the base class moves forward; a false result would keep the wizard on this
        /// page through e.Cancel.
        /// </summary>
        public override void OnWizardNext(Jalvinor.Windows.Forms.Wizard.WizardPageEventArgs e) {
            if (this.SaveData()) {
                base.OnWizardNext(e);
            }
            else {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Saves on Back as well, so going to an earlier page keeps what was typed here.
        /// </summary>
        public override void OnWizardBack(Jalvinor.Windows.Forms.Wizard.WizardPageEventArgs e) {
            if (this.SaveData()) {
                base.OnWizardBack(e);
            }
            else {
                e.Cancel = true;
            }
        }

        #endregion //Wizard Events

        #region Control Events

        /// <summary>
        /// When the dialog returns OK with a file, the image is loaded, its full path is stored,
        /// and the label shows the name without its extension (for example, "logo.png" shows as
        /// "logo"). The logo option is then checked, which enables the logo controls through
        /// CheckedChanged.
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e) {
            this.SuspendLayout();
            OpenFileDialog fileDlg = new OpenFileDialog();
            // The first filter entry matches BMP, JPG, JPEG, PNG and GIF; the second lets the user
            // pick any file.
            fileDlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.JPEG;*.PNG;*.GIF|All files (*.*)|*.*";
            if (fileDlg.ShowDialog() == DialogResult.OK) {
                if (fileDlg.FileName != "") {
                    try {
                        SetLogoImage(this.ConsultantLogoPictureBox, new Bitmap(fileDlg.FileName));
                        this.logoFullFilename = fileDlg.FileName;
                        this.ConsultantLogoDisplayName.Text = System.IO.Path.GetFileNameWithoutExtension(fileDlg.FileName);
                        this.IncludeConsultantLogoOpt.Checked = true;
                    }
                    catch {
                        MessageBox.Show(string.Format(global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Logo_image_not_found, fileDlg.FileName),
                            global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            this.ResumeLayout();
        }

        #endregion //Control Events
        /// <summary>
        /// Keeps the ten detail boxes editable only while inclusion is checked.
        /// </summary>
        private void IncludeConsultantInfoOpt_CheckedChanged(object sender, EventArgs e) {
            if (this.IncludeConsultantInfoOpt.Checked) {
                this.EnableConsultantFields(true);
            }
            else {
                this.EnableConsultantFields(false);
            }
        }

        private void IncludeConsultantLogoOpt_CheckedChanged(object sender, EventArgs e) {
            //NOTE: the following two lines are a work around to prevent a failure to make the text appear selected. Issue is that the focus does not
            //get set to the check box if a form validation has an error, so this is a clean way to clear the problem.
            this.IncludeConsultantLogoOpt.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
            this.ConsultantLogoDisplayName.BackColor = TRMRegistry.DEFAULT_BACKGROUND;

            // Runs for user clicks and also when InitializeData or BrowseButton_Click sets
            // Checked, so the enabled state always follows the checkbox.
            if (this.IncludeConsultantLogoOpt.Checked) {
                this.EnableLogoFields(true);
            }
            else {
                this.EnableLogoFields(false);
            }
        }


        /// <summary>
        /// Fires whenever focus leaves the checkbox, so the backgrounds are reset even when Checked
        /// did not change.
        /// </summary>
        private void IncludeConsultantLogoOpt_Leave(object sender, EventArgs e) {
            //NOTE: the following two lines are a work around to prevent a failure to make the text appear selected. Issue is that the focus does not
            //get set to the check box if a form validation has an error, so this is a clean way to clear the problem.
            this.IncludeConsultantLogoOpt.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
            this.ConsultantLogoDisplayName.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
        }

        private void ConsultantAddress_ValueChanged(object sender, EventArgs e) {

        }

        #endregion //Interface
    }
}
