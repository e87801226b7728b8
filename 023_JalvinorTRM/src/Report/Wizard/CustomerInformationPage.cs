/*
 * Lets the user edit the end customer's details and choose a logo image on one wizard page,
 * keeping every entry in application settings through SettingsBase. Each time the page is
 * activated, InitializeData reloads the text fields, the two include options and the logo from
 * settings. Leaving the page by Next or Back runs SaveData, which writes everything back before
 * the base class moves on. The include options decide which input controls are enabled, through
 * EnableCustomerFields and EnableLogoFields. logoFullFilename is the one piece of state shared by
 * loading, browsing and saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.TRM.AppSettings;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.TRM.Report.Wizard.Properties;
using IO = System.IO;

namespace Jalvinor.TRM.Report.Wizard
{
    public partial class CustomerInformationPage : BaseInternalPage
    {
        /// <summary>
        /// Full path of the chosen logo; empty means no logo. It is set from settings on
        /// activation, replaced by the browse dialog, cleared when the stored image fails to load,
        /// and written back under "CustomerLogo" by SaveData.
        /// </summary>
        private String logoFullFilename = String.Empty;

        /// <summary>
        /// Builds the controls only; the data is loaded later, when the wizard activates the page.
        /// </summary>
        public CustomerInformationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every activation, so any edit not saved on an earlier visit is replaced by what
        /// was last saved.
        /// </summary>
        private void InitializeData()
        {
            // Layout is held until all values are set, so the page lays out once when ResumeLayout
            // runs at the end.
            this.SuspendLayout();

            CustomerSectionTitle.Text = SettingsBase.GetItem("CustomerSectionTitle");
            CustomerCompanyName.Text = SettingsBase.GetItem("CustomerCompanyName");
            CustomerAddress.Text = SettingsBase.GetItem("CustomerAddress");
            CustomerCity.Text = SettingsBase.GetItem("CustomerCity");
            CustomerState.Text = SettingsBase.GetItem("CustomerState");
            CustomerPostalCode.Text = SettingsBase.GetItem("CustomerPostalCode");
            CustomerCountry.Text = SettingsBase.GetItem("CustomerCountry");
            CustomerContact.Text = SettingsBase.GetItem("CustomerContact");
            CustomerPhone.Text = SettingsBase.GetItem("CustomerPhone");
            CustomerEmail.Text = SettingsBase.GetItem("CustomerEmail");

            // include customer information
            String value = SettingsBase.GetItem("IncludeCustomerInfo");
            // An empty setting means it was never saved and counts as unchecked. A non-empty one
            // must be text that Convert.ToBoolean accepts, such as "True" or "False".
            if(value.Length > 0)
                IncludeCustomerInfoOpt.Checked = Convert.ToBoolean(value);
            else
                IncludeCustomerInfoOpt.Checked = false;

            // Setting Checked fires CheckedChanged only when the value changes, so the enabled
            // state is applied here explicitly for the case where it stays the same.
            if (IncludeCustomerInfoOpt.Checked)
                this.EnableCustomerFields(true);
            else
                this.EnableCustomerFields(false);

            // include logo
            value = SettingsBase.GetItem("IncludeCustomerLogoInfo");
            if(value.Length > 0)
                IncludeCustomerLogoOpt.Checked = Convert.ToBoolean(value);
            else
                IncludeCustomerLogoOpt.Checked = false;

            // show filename of logo
            logoFullFilename = SettingsBase.GetItem("CustomerLogo");
            // The logo shown before and its name are cleared first. A stored path is loaded into
            // the picture box and its name without extension is shown, so "C:\Images\logo1.png"
            // shows as "logo1".
            SetLogoImage(CustomerLogoPictureBox, null);
            CustomerLogoDisplayName.Text = String.Empty;
            if (logoFullFilename != String.Empty)
            {
                try
                {
                    CustomerLogoPictureBox.Image = new Bitmap(logoFullFilename);
                    CustomerLogoDisplayName.Text = IO.Path.GetFileNameWithoutExtension(logoFullFilename);
                }
                catch
                {
                    // Any failure to build the bitmap, such as a missing or unreadable file, warns
                    // the user, forgets the path and unchecks the logo option. The next save then
                    // stores an empty path and a false flag.
                    MessageBox.Show(string.Format(Resources.Logo_image_not_found,
                                                                                    logoFullFilename), 
                                                    Resources.Error,
                                                    MessageBoxButtons.OK, 
                                                    MessageBoxIcon.Warning);
                    logoFullFilename = string.Empty;
                    IncludeCustomerLogoOpt.Checked = false;
                }
            }

            // if there is no filename specified, then set Logo to unchecked
            if (CustomerLogoDisplayName.Text.Length <= 0)
            {
                CustomerLogoDisplayName.Text = Resources.None_selected;
                IncludeCustomerLogoOpt.Checked = false;
            }

            // As with the info option, this is applied explicitly because Checked may not have
            // changed.
            if (IncludeCustomerLogoOpt.Checked)
                this.EnableLogoFields(true);
            else
                this.EnableLogoFields(false);

            this.ResumeLayout();
        }

        private void EnableFields(Boolean flag)
        {
            this.EnableLogoFields(flag);
            this.EnableCustomerFields(flag);
        }

        /// <summary>
        /// The logo checkbox itself is not switched here, so it can always turn these controls back
        /// on.
        /// </summary>
        private void EnableLogoFields(bool flag)
        {
            this.CustomerLogoDisplayName.Enabled = flag;
            this.CustomerLogoPictureBox.Enabled = flag;
            this.BrowseButton.Enabled = flag;
        }

        /// <summary>
        /// Only the nine detail editors are switched; the section title editor stays editable
        /// whatever the option says.
        /// </summary>
        private void EnableCustomerFields(bool flag)
        {
            this.CustomerCompanyName.Enabled = flag;
            this.CustomerAddress.Enabled = flag;
            this.CustomerCity.Enabled = flag;
            this.CustomerState.Enabled = flag;
            this.CustomerPostalCode.Enabled = flag;
            this.CustomerCountry.Enabled = flag;
            this.CustomerContact.Enabled = flag;
            this.CustomerPhone.Enabled = flag;
            this.CustomerEmail.Enabled = flag;
        }
 
        /// <summary>
        /// saves the data in the ui back into the user settings
        /// </summary>
        private Boolean SaveData()
        {
            bool retVal = false;

            // save Customer Info
            if (IncludeCustomerInfoOpt.Checked)
            {
                // A checked option with all nine fields blank is stored as false. For example, if
                // the user checks the box but types nothing, the next activation shows the box
                // unchecked and the fields disabled. The section title is not part of this test.
                if (this.IsDataEntryBlank())
                    SettingsBase.SetItem("IncludeCustomerInfo",
                                         TRMRegistry.FLAG_FALSE);
                else
                    SettingsBase.SetItem("IncludeCustomerInfo",
                                         TRMRegistry.FLAG_TRUE);
            }
            else
                SettingsBase.SetItem("IncludeCustomerInfo",
                                         TRMRegistry.FLAG_FALSE);

            // The texts are stored whether or not the option is checked, so turning the option off
            // keeps them for a later visit.
            SettingsBase.SetItem("CustomerSectionTitle", CustomerSectionTitle.Text);
            SettingsBase.SetItem("CustomerCompanyName", CustomerCompanyName.Text);
            SettingsBase.SetItem("CustomerAddress", CustomerAddress.Text);
            SettingsBase.SetItem("CustomerCity", CustomerCity.Text);
            SettingsBase.SetItem("CustomerState", CustomerState.Text);
            SettingsBase.SetItem("CustomerPostalCode", CustomerPostalCode.Text);
            SettingsBase.SetItem("CustomerCountry", CustomerCountry.Text);
            SettingsBase.SetItem("CustomerContact", CustomerContact.Text);
            SettingsBase.SetItem("CustomerPhone", CustomerPhone.Text);
            SettingsBase.SetItem("CustomerEmail", CustomerEmail.Text);

            // save logo information
            if (IncludeCustomerLogoOpt.Checked)
            {
                // The logo flag is stored true only when the option is checked and a path is held.
                if (logoFullFilename.Length > 0)
                    SettingsBase.SetItem("IncludeCustomerLogoInfo",
                                         TRMRegistry.FLAG_TRUE);
                else
                    SettingsBase.SetItem("IncludeCustomerLogoInfo",
                                         TRMRegistry.FLAG_FALSE);
            }
            else
                SettingsBase.SetItem("IncludeCustomerLogoInfo",
                                         TRMRegistry.FLAG_FALSE);

            SettingsBase.SetItem("CustomerLogo", logoFullFilename);

            // Returns true once every key has been written.
            retVal = true;

            return retVal;
        }

        /// <summary>
        /// True only when all nine detail fields are empty; one character in any of them, such as a
        /// phone number, makes it false.
        /// </summary>
        private bool IsDataEntryBlank()
        {
            bool retVal = false;

            if (   this.CustomerCompanyName.Text.Length <= 0
                && this.CustomerAddress.Text.Length <= 0
                && this.CustomerCity.Text.Length <= 0
                && this.CustomerState.Text.Length <= 0
                && this.CustomerPostalCode.Text.Length <= 0
                && this.CustomerCountry.Text.Length <= 0
                && this.CustomerContact.Text.Length <= 0
                && this.CustomerPhone.Text.Length <= 0
                && this.CustomerEmail.Text.Length <= 0 )
                retVal = true;

            return retVal;
        }
        #region Events handlers
        /// <summary>
        /// This method gets called when the page is activated.
        /// </summary>
        private void CustomerInformationPage_SetActive(object sender, CancelEventArgs e)
        {
            // Next and Back will always be enabled on this wizard page
            this.SetWizardButtons(WizardButtons.Next | WizardButtons.Back);

            // Runs after the buttons are set, on each activation of the page.
            this.InitializeData();
        }

        /// <summary>
        /// This method gets called when the next button is clicked.
        /// </summary>
        public override void OnWizardNext(Jalvinor.Windows.Forms.Wizard.WizardPageEventArgs e)
        {
            // Settings are written before the base class advances, so later pages read the entries
            // made here.
            if (this.SaveData())
                base.OnWizardNext(e);
            else
                e.Cancel = true;
        }

        /// <summary>
        /// This method gets called when the back button is clicked.
        /// </summary>
        public override void OnWizardBack(Jalvinor.Windows.Forms.Wizard.WizardPageEventArgs e)
        {
            // Back saves too, so entries are kept when returning to an earlier page.
            if (this.SaveData())
                base.OnWizardBack(e);
            else
                e.Cancel = true;
        }

        /// <summary>
        /// event handler for 'browse' button to find a logo file
        /// for the report
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            this.SuspendLayout(); // Don't want controls to update when setting open dialog visible

            // A new dialog is created on every click. Its first filter shows bitmap, JPEG, GIF and
            // PNG files, and its second shows all files.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.JPEG;*.PNG;*.GIF|All files (*.*)|*.*";      

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog.FileName != "")
                {
                    // The image is loaded before the path is stored, so if the load throws, the
                    // previous path and picture stay in place. Checking the option afterwards
                    // enables the logo controls through CheckedChanged.
                    try
                    {
                        SetLogoImage(this.CustomerLogoPictureBox, new Bitmap(openFileDialog.FileName));
                    }
                    catch
                    {
                        MessageBox.Show(string.Format(Resources.Logo_image_not_found,
                                                      openFileDialog.FileName),
                                        Resources.Error,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                        this.ResumeLayout();
                        return;
                    }
                    this.logoFullFilename = openFileDialog.FileName;
                    this.CustomerLogoDisplayName.Text = IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                    //you've added a file, check the box
                    this.IncludeCustomerLogoOpt.Checked = true;
                }
            }

            this.ResumeLayout(); // Want controls to update when setting open dialog visible
        }

        /// <summary>
        /// This method gets called when the IncludeCustomerInfoOpt is
        /// checked. It enables and disables all controls pairted with
        /// the customer information.
        /// </summary>
        private void IncludeCustomerInfoOpt_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the nine editors' enabled state matched to the option whenever the user
            // toggles it.
            if (this.IncludeCustomerInfoOpt.Checked)
                this.EnableCustomerFields(true);
            else
                this.EnableCustomerFields(false);
        }

        /// <summary>
        /// This method gets called when the IncludeCustomerLogoOpt is
        /// checked. It enables and disables all controls pairted with
        /// the customer logo.
        /// </summary>
        private void IncludeCustomerLogoOpt_CheckedChanged(object sender, EventArgs e)
        {
            // Both back colors are reset to the default on every toggle, before the logo controls
            // are enabled or disabled.
            IncludeCustomerLogoOpt.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
            CustomerLogoDisplayName.BackColor = TRMRegistry.DEFAULT_BACKGROUND;

            if (this.IncludeCustomerLogoOpt.Checked)
                this.EnableLogoFields(true);
            else
                this.EnableLogoFields(false);
        }
        /// <summary>
        /// Leaving the checkbox resets the same two back colors as toggling it.
        /// </summary>
        private void IncludeCustomerLogoOpt_Leave(object sender, EventArgs e)
        {
            IncludeCustomerLogoOpt.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
            CustomerLogoDisplayName.BackColor = TRMRegistry.DEFAULT_BACKGROUND;
        }
        private void CustomerCompanyName_ValueChanged(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
