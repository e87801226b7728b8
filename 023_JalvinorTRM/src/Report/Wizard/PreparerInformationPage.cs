/*
 * Loads the preparer's company, contact and logo settings from SettingsBase into the page's
 * editors each time the wizard activates the page, and writes them back before Next or Back
 * proceeds. InitializeData and SaveData use the same setting names, so a value saved here is what
 * the page shows on its next activation. Two check editors control editing: one enables the
 * company and contact editors, the other the logo controls, and both are brought back in line
 * whenever values are loaded. The logo's full path is kept in a field, because the page shows only
 * the file name without its extension.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.TRM.AppSettings;

namespace Jalvinor.TRM.Report.Wizard
{
    public partial class PreparerInformationPage : BaseInternalPage
    {
        /// <summary>
        /// Full path of the selected logo image, where empty means no logo. InitializeData and
        /// BrowseButton_Click set it, and SaveData stores it under "PreparerLogo".
        /// </summary>
        private string logoFullFilename = string.Empty;

        public PreparerInformationPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Replaces every entry on the page with the stored settings. It runs on each activation
        /// and after a recall, so any unsaved edits on the page are discarded.
        /// </summary>
        private void InitializeData()
        {
            this.SuspendLayout();
            PreparerSectionTitle.Text = SettingsBase.GetItem("PreparerSectionTitle");
            PreparerCompanyName.Text = SettingsBase.GetItem("PreparerCompanyName");
            PreparerAddress.Text = SettingsBase.GetItem("PreparerAddress");
            PreparerCity.Text = SettingsBase.GetItem("PreparerCity");
            PreparerState.Text = SettingsBase.GetItem("PreparerState");
            PreparerPostalCode.Text = SettingsBase.GetItem("PreparerPostalCode");
            PreparerCountry.Text = SettingsBase.GetItem("PreparerCountry");
            PreparerContact.Text = SettingsBase.GetItem("PreparerContact");
            PreparerPhone.Text = SettingsBase.GetItem("PreparerPhone");
            PreparerEmail.Text = SettingsBase.GetItem("PreparerEmail");
            PreparerWebsite.Text = SettingsBase.GetItem("PreparerWebsite");
            string flag = SettingsBase.GetItem("IncludePreparerInfo");
            // An empty item means the flag was never stored and counts as unchecked.
            // Convert.ToBoolean accepts only "True" or "False", in any letter case, and throws on
            // any other text.
            if (flag.Length > 0)
                IncludePreparerInfoOpt.Checked = Convert.ToBoolean(flag);
            else
                IncludePreparerInfoOpt.Checked = false;
            // Called explicitly because CheckedChanged fires only when the value changes, so the
            // enabled state must still be set when the stored flag equals the current one.
            if(IncludePreparerInfoOpt.Checked)
                EnablePreparerFields(true);
            else
                EnablePreparerFields(false);



            flag = SettingsBase.GetItem("IncludePreparerLogoInfo");
            if (flag.Length > 0)
                IncludePreparerLogoOpt.Checked = Convert.ToBoolean(flag);
            else
                IncludePreparerLogoOpt.Checked = false;
            // If the stored path cannot be opened as a bitmap, the user is warned, the path is
            // cleared and the logo is left out, so a missing file cannot be saved back as an
            // included logo.
            logoFullFilename = SettingsBase.GetItem("PreparerLogo");
            SetLogoImage(PreparerLogoPictureBox, null);
            PreparerLogoDisplayName.Text = string.Empty;
            if (logoFullFilename.Length > 0)
            {
                try
                {
                    SetLogoImage(PreparerLogoPictureBox, new System.Drawing.Bitmap(logoFullFilename));
                    PreparerLogoDisplayName.Text = Path.GetFileNameWithoutExtension(logoFullFilename);
                }
                catch
                {
                    MessageBox.Show(string.Format(Properties.Resources.Logo_image_not_found, logoFullFilename), Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.logoFullFilename = string.Empty;
                    this.IncludePreparerLogoOpt.Checked = false;
                }
            }
            // A blank name label means no logo was loaded. The placeholder text is shown and logo
            // inclusion is cleared before the enabled state of the logo controls is set.
            if (PreparerLogoDisplayName.Text.Length <= 0)
            {
                this.PreparerLogoDisplayName.Text = Properties.Resources.None_selected;
                this.IncludePreparerLogoOpt.Checked = false;
            }
            if (IncludePreparerLogoOpt.Checked)
                EnableLogoFields(true);
            else
                EnableLogoFields(false);
            this.ResumeLayout();
        }

        private void EnableFields(bool flag)
        {
            EnableLogoFields(flag);
            EnablePreparerFields(flag);
        }
        /// <summary>
        /// Only the logo controls change. The check editor itself stays enabled so the user can
        /// turn the logo back on.
        /// </summary>
        private void EnableLogoFields(bool flag)
        {
            PreparerLogoDisplayName.Enabled = flag;
            PreparerLogoPictureBox.Enabled = flag;
            BrowseButton.Enabled = flag;
        }
        /// <summary>
        /// PreparerSectionTitle is not in this list, so the title stays editable even when the
        /// section is excluded.
        /// </summary>
        private void EnablePreparerFields(bool flag)
        {
            PreparerCompanyName.Enabled = flag;
            PreparerAddress.Enabled = flag;
            PreparerCity.Enabled = flag;
            PreparerState.Enabled = flag;
            PreparerPostalCode.Enabled = flag;
            PreparerCountry.Enabled = flag;
            PreparerContact.Enabled = flag;
            PreparerPhone.Enabled = flag;
            PreparerEmail.Enabled = flag;
            PreparerWebsite.Enabled = flag;
        }

        /// <summary>
        /// Saves all of the transient data to the default settings file.
        /// </summary>
        private bool SaveData()
        {
            bool flag = false;
            if (IncludePreparerInfoOpt.Checked)
            {
                // A checked box with every field empty is stored as not included. For example,
                // checking the option but entering only a section title saves the flag as false.
                if (IsDataEntryBlank() == true)
                    SettingsBase.SetItem("IncludePreparerInfo", TRMRegistry.FLAG_FALSE);
                else
                    SettingsBase.SetItem("IncludePreparerInfo", TRMRegistry.FLAG_TRUE);
            }
            else
                SettingsBase.SetItem("IncludePreparerInfo", TRMRegistry.FLAG_FALSE);
            // Entries are saved even when the section is excluded, so unchecking the option keeps
            // them for the next time the page is shown.
            SettingsBase.SetItem("PreparerSectionTitle", PreparerSectionTitle.Text);
            SettingsBase.SetItem("PreparerCompanyName", PreparerCompanyName.Text);
            SettingsBase.SetItem("PreparerAddress", PreparerAddress.Text);
            SettingsBase.SetItem("PreparerCity", PreparerCity.Text);
            SettingsBase.SetItem("PreparerState", PreparerState.Text);
            SettingsBase.SetItem("PreparerPostalCode", PreparerPostalCode.Text);
            SettingsBase.SetItem("PreparerCountry", PreparerCountry.Text);
            SettingsBase.SetItem("PreparerContact", PreparerContact.Text);
            SettingsBase.SetItem("PreparerPhone", PreparerPhone.Text);
            SettingsBase.SetItem("PreparerEmail", PreparerEmail.Text);
            SettingsBase.SetItem("PreparerWebsite", PreparerWebsite.Text);
            // The logo counts as included only when it is both checked and backed by a path. The
            // path is saved in either case.
            if (IncludePreparerLogoOpt.Checked)
            {
                if (logoFullFilename.Length > 0)
                    SettingsBase.SetItem("IncludePreparerLogoInfo", TRMRegistry.FLAG_TRUE);
                else
                    SettingsBase.SetItem("IncludePreparerLogoInfo", TRMRegistry.FLAG_FALSE);
            }
            else
                SettingsBase.SetItem("IncludePreparerLogoInfo", TRMRegistry.FLAG_FALSE);

            SettingsBase.SetItem("PreparerLogo", logoFullFilename);

            flag = true;
            return flag;
        }

        /// <summary>
        /// Determines if all Preparer related data entry fields are blank.
        /// </summary>
        private bool IsDataEntryBlank()
        {
            // Covers the ten company and contact editors but not PreparerSectionTitle, so a title
            // alone still counts as blank.
            bool flag = false;
            if ((PreparerCompanyName.Text.Length <= 0) &&
                (PreparerAddress.Text.Length <= 0) &&
                (PreparerCity.Text.Length <= 0) &&
                (PreparerState.Text.Length <= 0) &&
                (PreparerPostalCode.Text.Length <= 0) &&
                (PreparerCountry.Text.Length <= 0) &&
                (PreparerContact.Text.Length <= 0) &&
                (PreparerPhone.Text.Length <= 0) &&
                (PreparerEmail.Text.Length <= 0) &&
                (PreparerWebsite.Text.Length <= 0))
                flag = true;
            return flag;
        }

        #region Event Handlers

        /// <summary>
        /// Runs each time the wizard makes this page current. Since Next and Back save first,
        /// returning to the page shows exactly what was saved.
        /// </summary>
        private void PreparerInformationPage_SetActive(object sender, CancelEventArgs e)
        {
            this.SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
            InitializeData();
        }

        /// <summary>
        /// Cancels the operation if invalid data is found.
        /// </summary>
        /// <param name="e"></param>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            // The settings are written before the base class moves the wizard, so the next page
            // already sees these values.
            if (this.SaveData() == true)
            {
                base.OnWizardNext(e);
            }
            else
                e.Cancel = true;
        }

        /// <summary>
        /// Cancels the operation if invalid data is found.
        /// </summary>
        /// <param name="e"></param>
        public override void OnWizardBack(WizardPageEventArgs e)
        {
            if (this.SaveData() == true)
            {
                base.OnWizardBack(e);
            }
            else
                e.Cancel = true;
        }

        private void IncludePreparerInfoOpt_CheckedChanged(object sender, EventArgs e)
        {
            if (IncludePreparerInfoOpt.Checked)
                EnablePreparerFields(true);
            else
                EnablePreparerFields(false);
        }

        private void IncludePreparerLogoOpt_CheckedChanged(object sender, EventArgs e)
        {
            // Both backgrounds are reset to the default whenever the option changes, before the
            // logo controls are enabled to match the option.
            this.IncludePreparerLogoOpt.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
            this.PreparerLogoDisplayName.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
            if (this.IncludePreparerLogoOpt.Checked) EnableLogoFields(true); else EnableLogoFields(false);
        }

        /// <summary>
        /// If the dialog is cancelled, the path, the image and the option are left as they were. If
        /// a file is chosen, the image is shown, the full path is kept, and the label shows the
        /// name without its extension, so logo.png appears as logo.
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            this.SuspendLayout();
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.JPEG;*.PNG;*.GIF|All files (*.*)|*.*";
            if (dlg.ShowDialog() == DialogResult.OK && dlg.FileName != "")
            {
                System.Drawing.Bitmap logo;
                try
                {
                    logo = new System.Drawing.Bitmap(dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.ResumeLayout();
                    return;
                }
                SetLogoImage(PreparerLogoPictureBox, logo);
                logoFullFilename = dlg.FileName;
                PreparerLogoDisplayName.Text = Path.GetFileNameWithoutExtension(dlg.FileName);
                // Checking the option fires IncludePreparerLogoOpt_CheckedChanged, which enables
                // the logo controls for the new image.
                IncludePreparerLogoOpt.Checked = true;
            }
            this.ResumeLayout();
        }

        private void IncludePreparerLogoOpt_Leave(object sender, EventArgs e)
        {
            this.IncludePreparerLogoOpt.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
            this.PreparerLogoDisplayName.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
        }

        /// <summary>
        /// On OK, the page reloads every field from SettingsBase without saving its current entries
        /// first. The dialog is disposed whichever button closed it.
        /// </summary>
        private void btnRecallSettings_Click(object sender, EventArgs e)
        {
            SaveRecallSettings dlg = new SaveRecallSettings();
            dlg.Save = false;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                InitializeData();
            }
            dlg.Dispose();
        }

        #endregion

    }
}
