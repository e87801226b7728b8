/*
 * Loads cover-page choices from the application's user settings into three tabs of controls, lets
 * the user edit them, and writes them back when OK is clicked. The constructor builds the controls
 * and then calls GetSettings, whose check box assignments fire the CheckedChanged handlers that
 * enable or disable the matching inputs. btnOK_Click calls SetSettings, which copies every control
 * into Settings.Default and saves; Cancel writes nothing. CreateCoverPage, reached through
 * GetDefaultCover, reads only Settings.Default and never the controls, so the cover data always
 * reflects the last saved values, even when no dialog instance exists.
 */
using System;
using System.Windows.Forms;

using Trace_Net.Properties;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Forms;

namespace Trace_Net.Forms
{
    /// <summary>
    /// Dialog that allows setting of the information saved on the cover page of report results.
    /// </summary>
    public partial class CoverSetupDialog : BaseForm
    {
        #region Private Methods

        /// <summary>
        /// Saves current information on the form to the system settings.
        /// </summary>
        private void SetSettings()
        {
            // The award date is stored as long-date text rather than a DateTime, so
            // CreateCoverPage must parse it back with DateTime.Parse; both steps use the current
            // culture.
            Settings.Default.CoverAwardDate = dateAwardDate.Value.ToLongDateString();
            // These two logo paths are assigned again by the include-logo checks further down, and
            // those later assignments are the ones that end up saved.
            Settings.Default.CoverCustLogoPath = pbxCustomerLogo.ImageLocation;
            Settings.Default.CoverPrepLogoPath = pbxPreparerLogo.ImageLocation;

            Settings.Default.CustAddress = txtCustomerAddress.Text;
            Settings.Default.CustCity = txtCustomerCity.Text;
            Settings.Default.CustContact = txtCustomerContact.Text;
            Settings.Default.CustCountry = txtCustomerCountry.Text;
            Settings.Default.CustEmail = txtCustomerEmail.Text;
            Settings.Default.CustName = txtCustomerName.Text;
            Settings.Default.CustPhone = txtCustomerPhone.Text;
            Settings.Default.CustPostal = txtCustomerPostalCode.Text;
            Settings.Default.CustState = txtCustomerState.Text;

            Settings.Default.PrepAddress = txtPreparerAddress.Text;
            Settings.Default.PrepCity = txtPreparerCity.Text;
            Settings.Default.PrepContact = txtPreparerContact.Text;
            Settings.Default.PrepCountry = txtPreparerCountry.Text;
            Settings.Default.PrepEmail = txtPreparerEmail.Text;
            Settings.Default.PrepName = txtPreparerName.Text;
            Settings.Default.PrepPhone = txtPreparerPhone.Text;
            Settings.Default.PrepPostal = txtPreparerPostalCode.Text;
            Settings.Default.PrepState = txtPreparerState.Text;

            // Text values are saved whether or not their Include box is checked; the Include flags
            // are stored separately below, so unchecking an item hides it without losing what was
            // typed.
            Settings.Default.CoverProjectManager = txtProjectManager.Text;
            Settings.Default.CoverJobDescription = txtJobDescription.Text;
            Settings.Default.CoverPreparedBy = txtPreparedBy.Text;
            Settings.Default.CoverFarSite = txtFarSite.Text;
            Settings.Default.CoverContractNum = txtPONumber.Text;
            Settings.Default.CoverCableID = txtCableID.Text;
            Settings.Default.CoverCableType = txtCableType.Text;

            Settings.Default.CoverCustomerTitle = txtCustomerTitle.Text;
            Settings.Default.CoverPreparerTitle = txtPreparerTitle.Text;
            Settings.Default.CoverTestedBy = txtTester.Text;
            Settings.Default.CoverTestPhase = txtTestPhase.Text;
            Settings.Default.CoverTestSite = txtTestSite.Text;
            
            // The three radio buttons share one group box, so at most one is checked. Any state
            // other than Left or Middle is saved as TopRight; for example, with Right checked both
            // tests fail and the else branch stores TopRight.
            if(radPrepLogoLeft.Checked)
                Settings.Default.CoverPrepLogoAlign = System.Drawing.ContentAlignment.TopLeft;
            else if(radPrepLogoMiddle.Checked)
                Settings.Default.CoverPrepLogoAlign = System.Drawing.ContentAlignment.TopCenter;
            else
                Settings.Default.CoverPrepLogoAlign = System.Drawing.ContentAlignment.TopRight;

            // Same three-way mapping as the preparer logo, using the customer radio buttons.
            if(radCustLogoLeft.Checked)
                Settings.Default.CoverCustLogoAlign = System.Drawing.ContentAlignment.TopLeft;
            else if(radCustLogoMiddle.Checked)
                Settings.Default.CoverCustLogoAlign = System.Drawing.ContentAlignment.TopCenter;
            else
                Settings.Default.CoverCustLogoAlign = System.Drawing.ContentAlignment.TopRight;

            // An unchecked include box stores an empty path, and CreateCoverPage skips loading any
            // logo whose path equals string.Empty. The chosen file is therefore forgotten once the
            // box is unchecked and OK is pressed.
            if(chkIncludeCustomerLogo.Checked)
                Settings.Default.CoverCustLogoPath = pbxCustomerLogo.ImageLocation;
            else
                Settings.Default.CoverCustLogoPath = string.Empty;

            if(chkIncludePreparerLogo.Checked)
                Settings.Default.CoverPrepLogoPath = pbxPreparerLogo.ImageLocation;
            else
                Settings.Default.CoverPrepLogoPath = string.Empty;

            // Each Include flag is copied straight from its check box; CreateCoverPage passes the
            // same flags on to the cover page info unchanged.
            Settings.Default.IncludePreparedBy = chkIncludePreparedBy.Checked;
            Settings.Default.IncludeJobDescription = chkIncludeJobDescription.Checked;
            Settings.Default.IncludeAwardDate = chkIncludeAwardDate.Checked;
            Settings.Default.IncludeCableID = chkIncludeCableID.Checked;
            Settings.Default.IncludeCableType = chkIncludeCableType.Checked;
            Settings.Default.IncludeContractNum = chkIncludeContractNum.Checked;
            Settings.Default.IncludeCustInfo = chkIncludeCustomerInfo.Checked;
            Settings.Default.IncludeCustLogo = chkIncludeCustomerLogo.Checked;
            Settings.Default.IncludeFarSite = chkIncludeFarSite.Checked;
            Settings.Default.IncludePrepInfo = chkIncludePreparer.Checked;
            Settings.Default.IncludePrepLogo = chkIncludePreparerLogo.Checked;
            Settings.Default.IncludeProjectManager = chkIncludeProjectManager.Checked;
            Settings.Default.IncludeTestedBy = chkIncludeTestBy.Checked;
            Settings.Default.IncludeTestPhase = chkIncludeTestPhase.Checked;
            Settings.Default.IncludeTestSite = chkIncludeTestSite.Checked;
            Settings.Default.IncludeSignature = chkIncludeSignature.Checked;

            // This changes only the dialog's own control state, not any setting; the dialog is
            // already closing, since btnOK carries DialogResult.OK.
            grpPreparerLogoSelect.Enabled = chkIncludePreparerLogo.Checked;
            // Save persists the user-scoped settings, so the next dialog and every later
            // GetDefaultCover call see these values.
            Settings.Default.Save();
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        private void GetSettings()
        {
            // Restoring ImageLocation points the picture boxes back at the saved files, and
            // SetSettings later reads ImageLocation rather than Image, so an untouched logo keeps
            // its path.
            pbxCustomerLogo.ImageLocation = Settings.Default.CoverCustLogoPath;
            pbxPreparerLogo.ImageLocation = Settings.Default.CoverPrepLogoPath;

            // Setting Checked raises CheckedChanged only when the value actually changes, so the
            // handlers run for items saved as included and update the Enabled state of their
            // fields. Check boxes are restored before text, and the text assignments do not depend
            // on the Enabled state.
            chkIncludeAwardDate.Checked = Settings.Default.IncludeAwardDate;
            chkIncludeCableID.Checked = Settings.Default.IncludeCableID;
            chkIncludeCableType.Checked = Settings.Default.IncludeCableType;
            chkIncludeContractNum.Checked = Settings.Default.IncludeContractNum;
            chkIncludeCustomerInfo.Checked = Settings.Default.IncludeCustInfo;
            chkIncludeCustomerLogo.Checked = Settings.Default.IncludeCustLogo;
            chkIncludeFarSite.Checked = Settings.Default.IncludeFarSite;
            chkIncludePreparer.Checked = Settings.Default.IncludePrepInfo;
            chkIncludePreparerLogo.Checked = Settings.Default.IncludePrepLogo;
            chkIncludeProjectManager.Checked = Settings.Default.IncludeProjectManager;
            chkIncludeTestBy.Checked = Settings.Default.IncludeTestedBy;
            chkIncludeTestPhase.Checked = Settings.Default.IncludeTestPhase;
            chkIncludeTestSite.Checked = Settings.Default.IncludeTestSite;
            chkIncludeSignature.Checked = Settings.Default.IncludeSignature;
            chkIncludeJobDescription.Checked = Settings.Default.IncludeJobDescription;
            chkIncludePreparedBy.Checked = Settings.Default.IncludePreparedBy;

            // Customer and preparer fields are restored from the same keys SetSettings writes, so
            // a saved-then-reopened dialog shows identical text.
            txtCustomerAddress.Text = Settings.Default.CustAddress;
            txtCustomerCity.Text = Settings.Default.CustCity;
            txtCustomerContact.Text = Settings.Default.CustContact;
            txtCustomerCountry.Text = Settings.Default.CustCountry;
            txtCustomerEmail.Text = Settings.Default.CustEmail;
            txtCustomerName.Text = Settings.Default.CustName;
            txtCustomerPhone.Text = Settings.Default.CustPhone;
            txtCustomerPostalCode.Text = Settings.Default.CustPostal;
            txtCustomerState.Text = Settings.Default.CustState;

            txtPreparerAddress.Text = Settings.Default.PrepAddress;
            txtPreparerCity.Text = Settings.Default.PrepCity;
            txtPreparerContact.Text = Settings.Default.PrepContact;
            txtPreparerCountry.Text = Settings.Default.PrepCountry;
            txtPreparerEmail.Text = Settings.Default.PrepEmail;
            txtPreparerName.Text = Settings.Default.PrepName;
            txtPreparerPhone.Text = Settings.Default.PrepPhone;
            txtPreparerPostalCode.Text = Settings.Default.PrepPostal;
            txtPreparerState.Text = Settings.Default.PrepState;

            txtProjectManager.Text = Settings.Default.CoverProjectManager;
            txtPreparedBy.Text = Settings.Default.CoverPreparedBy;
            txtFarSite.Text = Settings.Default.CoverFarSite;
            txtJobDescription.Text = Settings.Default.CoverJobDescription;
            txtPONumber.Text = Settings.Default.CoverContractNum;
            txtCableID.Text = Settings.Default.CoverCableID;
            txtCableType.Text = Settings.Default.CoverCableType;

            txtPreparerTitle.Text = Settings.Default.CoverPreparerTitle;
            txtCustomerTitle.Text = Settings.Default.CoverCustomerTitle;
            txtTester.Text = Settings.Default.CoverTestedBy;
            txtTestPhase.Text = Settings.Default.CoverTestPhase;
            txtTestSite.Text = Settings.Default.CoverTestSite;

            // The award date is stored as long-date text; an empty or unreadable value leaves the
            // picker at its default.
            DateTime awardDate;
            if (DateTime.TryParse(Settings.Default.CoverAwardDate, out awardDate))
                dateAwardDate.Value = awardDate;

            // Only the three top alignments that SetSettings can store are handled. Any other
            // saved value matches no case and leaves the designer default in place, which is Left
            // for both logos.
            switch(Settings.Default.CoverCustLogoAlign)
            {
                case System.Drawing.ContentAlignment.TopCenter:
                    radCustLogoMiddle.Checked = true;
                    break;
                case System.Drawing.ContentAlignment.TopLeft:
                    radCustLogoLeft.Checked = true;
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    radCustLogoRight.Checked = true;
                    break;
            }
            // The preparer alignment is restored the same way; an unmatched value again leaves
            // radPrepLogoLeft checked.
            switch (Settings.Default.CoverPrepLogoAlign)
            {
                case System.Drawing.ContentAlignment.TopCenter:
                    radPrepLogoMiddle.Checked = true;
                    break;
                case System.Drawing.ContentAlignment.TopLeft:
                    radPrepLogoLeft.Checked = true;
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    radPrepLogoRight.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Creates the cover page.
        /// </summary>
        /// <returns></returns>
        private static Jalvinor.Reporting.CoverPageInfo CreateCoverPage()
        {
            // Every value comes from Settings.Default alone, which is why this method can be
            // static and need no dialog instance.
            Jalvinor.Reporting.CoverPageInfo info = new Jalvinor.Reporting.CoverPageInfo();

            info.CustomerSectionTitle = Settings.Default.CoverCustomerTitle;
            info.PreparerSectionTitle = Settings.Default.CoverPreparerTitle;

            info.PreparerAddress = Settings.Default.PrepAddress;
            info.PreparerCity = Settings.Default.PrepCity;
            info.PreparerCountry = Settings.Default.PrepCountry;
            info.PreparerContact = Settings.Default.PrepContact;
            info.PreparerEmail = Settings.Default.PrepEmail;
            try
            {
                // An empty path means the logo was excluded when SetSettings ran, so no load is
                // attempted. Any exception while loading a non-empty path is swallowed, leaving
                // PreparerLogo unset.
                if (Settings.Default.CoverPrepLogoPath != string.Empty)
                    info.PreparerLogo = System.Drawing.Image.FromFile(Settings.Default.CoverPrepLogoPath);
            }
            catch { }//If the image isn't found then just don't include it.
            info.PreparerName = Settings.Default.PrepName;
            info.PreparerPhoneNumber = Settings.Default.PrepPhone;
            info.PreparerPostalCode = Settings.Default.PrepPostal;
            info.PreparerState = Settings.Default.PrepState;

            info.CustomerAddress = Settings.Default.CustAddress;
            info.CustomerCity = Settings.Default.CustCity;
            info.CustomerCountry = Settings.Default.CustCountry;
            info.CustomerContact = Settings.Default.CustContact;
            info.CustomerEmail = Settings.Default.CustEmail;
            try
            {
                // Same rule as the preparer logo: an empty path skips loading, and a failed load
                // leaves CustomerLogo unset.
                if (Settings.Default.CoverCustLogoPath != string.Empty)
                    info.CustomerLogo = System.Drawing.Image.FromFile(Settings.Default.CoverCustLogoPath);
            }
            catch { }//If the image isn't found then just don't include it.
            info.CustomerName = Settings.Default.CustName;
            info.CustomerPhoneNumber = Settings.Default.CustPhone;
            info.CustomerPostalCode = Settings.Default.CustPostal;
            info.CustomerState = Settings.Default.CustState;

            // The contract number comes from the text box labelled for purchase orders in the
            // dialog (txtPONumber) and is copied even when its include flag is off.
            info.ContractNumber = Settings.Default.CoverContractNum;
            // The date text is parsed only when the award date is included, so a bad stored value
            // cannot raise an error while the date is hidden.
            if (Settings.Default.IncludeAwardDate)
            {
                try
                {
                    // This reverses ToLongDateString from SetSettings. If parsing fails, the error
                    // box below is shown, AwardDate keeps whatever CoverPageInfo gives it by
                    // default, and building the cover continues.
                    info.AwardDate = DateTime.Parse(Settings.Default.CoverAwardDate);
                }
                catch (System.FormatException)
                {
                    // This box can appear wherever GetDefaultCover is called, not only from within
                    // this dialog.
                    MessageBox.Show(Resources.Error_InvalidDate, Resources.Error_Generic);
                }
            }
            info.TestPhase = Settings.Default.CoverTestPhase;
            info.ProjectManager = Settings.Default.CoverProjectManager;
            info.Description = Settings.Default.CoverJobDescription;
            info.PreparedBy = Settings.Default.CoverPreparedBy;
            info.CableFarSite = Settings.Default.CoverFarSite;
            info.CableID = Settings.Default.CoverCableID;
            info.CableTestedBy = Settings.Default.CoverTestedBy;
            info.CableTestSite = Settings.Default.CoverTestSite;
            info.CableType = Settings.Default.CoverCableType;

            // Include flags are passed through separately from the values above; the report side
            // uses them to decide which items appear.
            info.IncludePreparedBy = Settings.Default.IncludePreparedBy;
            info.IncludeJobDescription = Settings.Default.IncludeJobDescription;
            info.IncludeAwardDate = Settings.Default.IncludeAwardDate;
            info.IncludeCableID = Settings.Default.IncludeCableID;
            info.IncludeCableType = Settings.Default.IncludeCableType;
            info.IncludeContractNum = Settings.Default.IncludeContractNum;
            info.IncludeCustomer = Settings.Default.IncludeCustInfo;
            info.IncludeFarSite = Settings.Default.IncludeFarSite;
            info.IncludePreparer = Settings.Default.IncludePrepInfo;
            info.IncludeProjectManager = Settings.Default.IncludeProjectManager;
            info.IncludeSignature = Settings.Default.IncludeSignature;
            info.IncludeTestPhase = Settings.Default.IncludeTestPhase;
            info.IncludeTestSite = Settings.Default.IncludeTestSite;
            info.IncludeTestedBy = Settings.Default.IncludeTestedBy;
            // Alignments are always one of TopLeft, TopCenter or TopRight when they were written
            // by SetSettings.
            info.PreparerLogoAlignment = Settings.Default.CoverPrepLogoAlign;
            info.CustomerLogoAlignment = Settings.Default.CoverCustLogoAlign;

            return info;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Public entry point that builds cover page data from the saved settings without opening
        /// the dialog; it returns a new CoverPageInfo on every call.
        /// </summary>
        public static Jalvinor.Reporting.CoverPageInfo GetDefaultCover()
        {
            return CreateCoverPage();
        }
        #endregion

        #region Events
        #region Event Handlers

        /// <summary>
        /// Turns the whole preparer block on or off together, including the logo check box, so a
        /// logo cannot be chosen while preparer details are excluded. The title box is not
        /// affected.
        /// </summary>
        private void chkIncludePreparer_CheckedChanged(object sender, EventArgs e)
        {
            txtPreparerAddress.Enabled = chkIncludePreparer.Checked;
            txtPreparerCity.Enabled = chkIncludePreparer.Checked;
            txtPreparerCountry.Enabled = chkIncludePreparer.Checked;
            txtPreparerEmail.Enabled = chkIncludePreparer.Checked;
            txtPreparerName.Enabled = chkIncludePreparer.Checked;
            txtPreparerPhone.Enabled = chkIncludePreparer.Checked;
            txtPreparerPostalCode.Enabled = chkIncludePreparer.Checked;
            txtPreparerState.Enabled = chkIncludePreparer.Checked;
            txtPreparerContact.Enabled = chkIncludePreparer.Checked;
            chkIncludePreparerLogo.Enabled = chkIncludePreparer.Checked;
        }

        /// <summary>
        /// Customer counterpart of the preparer toggle: the address fields and the logo check box
        /// follow the include box.
        /// </summary>
        private void chkIncludeCustomerInfo_CheckedChanged(object sender, EventArgs e)
        {
            txtCustomerAddress.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerCity.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerCountry.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerEmail.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerName.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerPhone.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerPostalCode.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerState.Enabled = chkIncludeCustomerInfo.Checked;
            txtCustomerContact.Enabled = chkIncludeCustomerInfo.Checked;
            chkIncludeCustomerLogo.Enabled = chkIncludeCustomerInfo.Checked;
        }

        private void chkIncludeCustomerLogo_CheckedChanged(object sender, EventArgs e)
        {
            // The browse button, preview group and alignment group all follow the check box. The
            // preview image is cleared on every toggle, in both directions.
            btnBrowseCustomerLogo.Enabled = chkIncludeCustomerLogo.Checked;
            grpCustomerLogoSelect.Enabled = chkIncludeCustomerLogo.Checked;
            pbxCustomerLogo.Image = null;
            grpCustomerLogo.Enabled = chkIncludeCustomerLogo.Checked;
        }

        private void btnBrowsePreparerLogo_Click(object sender, EventArgs e)
        {
            // The first filter entry limits the list to common image formats; the second allows
            // any file, in which case a non-image only fails later when CreateCoverPage tries to
            // load it and leaves the logo out.
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.JPEG;*.PNG;*.GIF|All files (*.*)|*.*";
            // A cancelled file dialog changes nothing, so the previous path stays in place.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Resources.Cover_Logo is a format string whose first placeholder receives the
                // chosen file path, which is then shown as the group caption.
                grpPreparerLogoSelect.Text = string.Format(Resources.Cover_Logo, dlg.FileName);
                // Setting ImageLocation both shows the picture and records the path that
                // SetSettings later saves.
                pbxPreparerLogo.ImageLocation = dlg.FileName;
            }
        }

        private void btnBrowseCustomerLogo_Click(object sender, EventArgs e)
        {
            // Same file dialog and filter as the preparer logo browse.
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.JPEG;*.PNG;*.GIF|All files (*.*)|*.*";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Shows the chosen customer logo path in the group caption through the same
                // Cover_Logo format.
                grpCustomerLogoSelect.Text = string.Format(Resources.Cover_Logo, dlg.FileName);
                // Stores the path that SetSettings will save as CoverCustLogoPath when the include
                // box is checked.
                pbxCustomerLogo.ImageLocation = dlg.FileName;
            }
        }

        /// <summary>
        /// Wired to chkIncludeContractNum in the designer; the name refers to the purchase order
        /// text box it enables.
        /// </summary>
        private void chkIncludePO_CheckedChanged(object sender, EventArgs e)
        {
            txtPONumber.Enabled = chkIncludeContractNum.Checked;
        }

        /// <summary>
        /// Disabling the picker leaves its value intact; SetSettings still saves that value as
        /// text.
        /// </summary>
        private void chkIncludeAwardDate_CheckedChanged(object sender, EventArgs e)
        {
            dateAwardDate.Enabled = chkIncludeAwardDate.Checked;
        }

        private void chkIncludeTestPhase_CheckedChanged(object sender, EventArgs e)
        {
            txtTestPhase.Enabled = chkIncludeTestPhase.Checked;
        }

        /// <summary>
        /// Wired to chkIncludeProjectManager in the designer, despite the handler's name.
        /// </summary>
        private void chkIncludeProjectNum_CheckedChanged(object sender, EventArgs e)
        {
            txtProjectManager.Enabled = chkIncludeProjectManager.Checked;
        }

        private void chkIncludeTestSite_CheckedChanged(object sender, EventArgs e)
        {
            txtTestSite.Enabled = chkIncludeTestSite.Checked;
        }

        private void chkIncludeFarSite_CheckedChanged(object sender, EventArgs e)
        {
            txtFarSite.Enabled = chkIncludeFarSite.Checked;
        }

        private void chkIncludeCableID_CheckedChanged(object sender, EventArgs e)
        {
            txtCableID.Enabled = chkIncludeCableID.Checked;
        }

        private void chkIncludeCableType_CheckedChanged(object sender, EventArgs e)
        {
            txtCableType.Enabled = chkIncludeCableType.Checked;
        }

        private void chkIncludeTestBy_CheckedChanged(object sender, EventArgs e)
        {
            txtTester.Enabled = chkIncludeTestBy.Checked;
        }

        private void chkIncludePreparerLogo_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the customer logo toggle, with the preview image cleared on every
            // change.
            btnBrowsePreparerLogo.Enabled = chkIncludePreparerLogo.Checked;
            grpPreparerLogoSelect.Enabled = chkIncludePreparerLogo.Checked;
            grpPreparerLogo.Enabled = chkIncludePreparerLogo.Checked;
            pbxPreparerLogo.Image = null;
        }

        private void chkIncludePreparedBy_CheckedChanged(object sender, EventArgs e)
        {
            txtPreparedBy.Enabled = chkIncludePreparedBy.Checked;
        }

        /// <summary>
        /// Wired to chkIncludeJobDescription in the designer.
        /// </summary>
        private void chkJobDescription_CheckedChanged(object sender, EventArgs e)
        {
            txtJobDescription.Enabled = chkIncludeJobDescription.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The click handler runs before the form closes with DialogResult.OK, so all values
            // are saved before the caller sees the result.
            SetSettings();
        }

        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CoverSetupDialog"/> class.
        /// </summary>
        public CoverSetupDialog()
            : base()
        {
            // Controls must exist before GetSettings writes to them, so InitializeComponent has to
            // come first.
            InitializeComponent();

            // Restoring here fills the dialog with the last saved values each time it is
            // constructed.
            GetSettings();
        }
        #endregion

        private void tabPreparerInfo_Click(object sender, EventArgs e)
        {

        }
    }
}
