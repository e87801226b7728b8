namespace Jalvinor.TRM.Report.Wizard
{
    /// <summary>
    /// Captures the consultant/prime information needed for consultant report.
    /// </summary>
    partial class ConsultantInformationPage
    {
        private global::System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConsultantInformationPage));
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo26 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Title used to group the following items on a report page. Leave blank if no " +
                    "title is desired.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo23 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to include the logo selected  below in the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo24 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Check this box to include the information below in the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo25 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Title used to group the following items, pertaining to a consultant or prime" +
                    " contractor, on a report page. Leave blank if no title is desired.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo22 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to locate the logo image file to use.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo21 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the logo image file selected.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s email address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo4 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s phone number.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo5 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the prime contact in this company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo6 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The country in which the company is located.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo7 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The contractor/consultant\'s state.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo8 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The contractor/consultant\'s city.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo9 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The postal or zip code of the company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo10 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Street address or post office box of the consulant/contractor.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo11 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s phone number.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo12 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the company who was contracted to consult on or provide the testing" +
                    ". Leave this entire page blank if there was no additional company involved.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo13 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s email address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo14 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the prime contact in this company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo15 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The country in which the company is located.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo16 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The contractor/consultant\'s state.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo17 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The contractor/consultant\'s city.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo18 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Street address or post office box of the consulant/contractor.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo19 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the company who was contracted to consult on or provide the testing" +
                    ". Leave this entire page blank if there was no additional company involved.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo20 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The postal or zip code of the company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company\'s website URL.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company\'s website URL.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            this.ConsultantSectionTitle = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.IncludeConsultantLogoOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.IncludeConsultantInfoOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.lConsultantSectionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.BrowseButton = new Infragistics.Win.Misc.UltraButton();
            this.LogoGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.lLogoName = new Infragistics.Win.Misc.UltraLabel();
            this.ConsultantLogoDisplayName = new Infragistics.Win.Misc.UltraLabel();
            this.ConsultantLogoPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ConsultantEmail = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ConsultantPhone = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ConsultantContact = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ConsultantCountry = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ConsultantState = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ConsultantCity = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ConsultantPostalCode = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ConsultantAddress = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lConsultantPhone = new Infragistics.Win.Misc.UltraLabel();
            this.ConsultantCompanyName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lConsultantEmail = new Infragistics.Win.Misc.UltraLabel();
            this.lConsultantContact = new Infragistics.Win.Misc.UltraLabel();
            this.lConsultantCountry = new Infragistics.Win.Misc.UltraLabel();
            this.lConsultantState = new Infragistics.Win.Misc.UltraLabel();
            this.lConsultantCity = new Infragistics.Win.Misc.UltraLabel();
            this.lConsultantAddress = new Infragistics.Win.Misc.UltraLabel();
            this.lConsultantname = new Infragistics.Win.Misc.UltraLabel();
            this.lConsultantPostalCode = new Infragistics.Win.Misc.UltraLabel();
            this.ConsultantWebsite = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lConsultantWebSite = new Infragistics.Win.Misc.UltraLabel();
            this.ConsultantInfoToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantSectionTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoGroupBox)).BeginInit();
            this.LogoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantContact)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantCountry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantCity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantPostalCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantCompanyName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantWebsite)).BeginInit();
            this.SuspendLayout();
            // 
            // Banner
            // 
            resources.ApplyResources(this.Banner, "Banner");
            this.Banner.Subtitle = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Enter_Information_Consultant;
            this.Banner.Title = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Consultant_Prime;
            // 
            // ConsultantSectionTitle
            // 
            resources.ApplyResources(this.ConsultantSectionTitle, "ConsultantSectionTitle");
            this.ConsultantSectionTitle.Name = "ConsultantSectionTitle";
            resources.ApplyResources(ultraToolTipInfo26, "ultraToolTipInfo26");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantSectionTitle, ultraToolTipInfo26);
            // 
            // IncludeConsultantLogoOpt
            // 
            resources.ApplyResources(this.IncludeConsultantLogoOpt, "IncludeConsultantLogoOpt");
            this.IncludeConsultantLogoOpt.Name = "IncludeConsultantLogoOpt";
            resources.ApplyResources(ultraToolTipInfo23, "ultraToolTipInfo23");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.IncludeConsultantLogoOpt, ultraToolTipInfo23);
            this.IncludeConsultantLogoOpt.CheckedChanged += new System.EventHandler(this.IncludeConsultantLogoOpt_CheckedChanged);
            this.IncludeConsultantLogoOpt.Leave += new System.EventHandler(this.IncludeConsultantLogoOpt_Leave);
            // 
            // IncludeConsultantInfoOpt
            // 
            resources.ApplyResources(this.IncludeConsultantInfoOpt, "IncludeConsultantInfoOpt");
            this.IncludeConsultantInfoOpt.Name = "IncludeConsultantInfoOpt";
            resources.ApplyResources(ultraToolTipInfo24, "ultraToolTipInfo24");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.IncludeConsultantInfoOpt, ultraToolTipInfo24);
            this.IncludeConsultantInfoOpt.CheckedChanged += new System.EventHandler(this.IncludeConsultantInfoOpt_CheckedChanged);
            // 
            // lConsultantSectionLabel
            // 
            resources.ApplyResources(this.lConsultantSectionLabel, "lConsultantSectionLabel");
            this.lConsultantSectionLabel.Name = "lConsultantSectionLabel";
            resources.ApplyResources(ultraToolTipInfo25, "ultraToolTipInfo25");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantSectionLabel, ultraToolTipInfo25);
            // 
            // BrowseButton
            // 
            resources.ApplyResources(this.BrowseButton, "BrowseButton");
            this.BrowseButton.Name = "BrowseButton";
            resources.ApplyResources(ultraToolTipInfo22, "ultraToolTipInfo22");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.BrowseButton, ultraToolTipInfo22);
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // LogoGroupBox
            // 
            this.LogoGroupBox.Controls.Add(this.lLogoName);
            this.LogoGroupBox.Controls.Add(this.ConsultantLogoDisplayName);
            this.LogoGroupBox.Controls.Add(this.ConsultantLogoPictureBox);
            this.LogoGroupBox.Controls.Add(this.BrowseButton);
            resources.ApplyResources(this.LogoGroupBox, "LogoGroupBox");
            this.LogoGroupBox.Name = "LogoGroupBox";
            // 
            // lLogoName
            // 
            resources.ApplyResources(this.lLogoName, "lLogoName");
            this.lLogoName.Name = "lLogoName";
            // 
            // ConsultantLogoDisplayName
            // 
            resources.ApplyResources(this.ConsultantLogoDisplayName, "ConsultantLogoDisplayName");
            this.ConsultantLogoDisplayName.Name = "ConsultantLogoDisplayName";
            resources.ApplyResources(ultraToolTipInfo21, "ultraToolTipInfo21");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantLogoDisplayName, ultraToolTipInfo21);
            // 
            // ConsultantLogoPictureBox
            // 
            this.ConsultantLogoPictureBox.BorderShadowColor = global::System.Drawing.Color.Empty;
            this.ConsultantLogoPictureBox.ImageTransparentColor = global::System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.ConsultantLogoPictureBox, "ConsultantLogoPictureBox");
            this.ConsultantLogoPictureBox.Name = "ConsultantLogoPictureBox";
            // 
            // ConsultantEmail
            // 
            resources.ApplyResources(this.ConsultantEmail, "ConsultantEmail");
            this.ConsultantEmail.Name = "ConsultantEmail";
            resources.ApplyResources(ultraToolTipInfo3, "ultraToolTipInfo3");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantEmail, ultraToolTipInfo3);
            // 
            // ConsultantPhone
            // 
            resources.ApplyResources(this.ConsultantPhone, "ConsultantPhone");
            this.ConsultantPhone.Name = "ConsultantPhone";
            resources.ApplyResources(ultraToolTipInfo4, "ultraToolTipInfo4");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantPhone, ultraToolTipInfo4);
            // 
            // ConsultantContact
            // 
            resources.ApplyResources(this.ConsultantContact, "ConsultantContact");
            this.ConsultantContact.Name = "ConsultantContact";
            resources.ApplyResources(ultraToolTipInfo5, "ultraToolTipInfo5");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantContact, ultraToolTipInfo5);
            // 
            // ConsultantCountry
            // 
            resources.ApplyResources(this.ConsultantCountry, "ConsultantCountry");
            this.ConsultantCountry.Name = "ConsultantCountry";
            resources.ApplyResources(ultraToolTipInfo6, "ultraToolTipInfo6");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantCountry, ultraToolTipInfo6);
            // 
            // ConsultantState
            // 
            resources.ApplyResources(this.ConsultantState, "ConsultantState");
            this.ConsultantState.Name = "ConsultantState";
            resources.ApplyResources(ultraToolTipInfo7, "ultraToolTipInfo7");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantState, ultraToolTipInfo7);
            // 
            // ConsultantCity
            // 
            resources.ApplyResources(this.ConsultantCity, "ConsultantCity");
            this.ConsultantCity.Name = "ConsultantCity";
            resources.ApplyResources(ultraToolTipInfo8, "ultraToolTipInfo8");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantCity, ultraToolTipInfo8);
            // 
            // ConsultantPostalCode
            // 
            resources.ApplyResources(this.ConsultantPostalCode, "ConsultantPostalCode");
            this.ConsultantPostalCode.Name = "ConsultantPostalCode";
            resources.ApplyResources(ultraToolTipInfo9, "ultraToolTipInfo9");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantPostalCode, ultraToolTipInfo9);
            // 
            // ConsultantAddress
            // 
            resources.ApplyResources(this.ConsultantAddress, "ConsultantAddress");
            this.ConsultantAddress.Name = "ConsultantAddress";
            resources.ApplyResources(ultraToolTipInfo10, "ultraToolTipInfo10");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantAddress, ultraToolTipInfo10);
            this.ConsultantAddress.ValueChanged += new global::System.EventHandler(this.ConsultantAddress_ValueChanged);
            // 
            // lConsultantPhone
            // 
            resources.ApplyResources(this.lConsultantPhone, "lConsultantPhone");
            this.lConsultantPhone.Name = "lConsultantPhone";
            resources.ApplyResources(ultraToolTipInfo11, "ultraToolTipInfo11");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantPhone, ultraToolTipInfo11);
            // 
            // ConsultantCompanyName
            // 
            resources.ApplyResources(this.ConsultantCompanyName, "ConsultantCompanyName");
            this.ConsultantCompanyName.Name = "ConsultantCompanyName";
            resources.ApplyResources(ultraToolTipInfo12, "ultraToolTipInfo12");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantCompanyName, ultraToolTipInfo12);
            // 
            // lConsultantEmail
            // 
            resources.ApplyResources(this.lConsultantEmail, "lConsultantEmail");
            this.lConsultantEmail.Name = "lConsultantEmail";
            resources.ApplyResources(ultraToolTipInfo13, "ultraToolTipInfo13");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantEmail, ultraToolTipInfo13);
            // 
            // lConsultantContact
            // 
            resources.ApplyResources(this.lConsultantContact, "lConsultantContact");
            this.lConsultantContact.Name = "lConsultantContact";
            resources.ApplyResources(ultraToolTipInfo14, "ultraToolTipInfo14");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantContact, ultraToolTipInfo14);
            // 
            // lConsultantCountry
            // 
            resources.ApplyResources(this.lConsultantCountry, "lConsultantCountry");
            this.lConsultantCountry.Name = "lConsultantCountry";
            resources.ApplyResources(ultraToolTipInfo15, "ultraToolTipInfo15");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantCountry, ultraToolTipInfo15);
            // 
            // lConsultantState
            // 
            resources.ApplyResources(this.lConsultantState, "lConsultantState");
            this.lConsultantState.Name = "lConsultantState";
            resources.ApplyResources(ultraToolTipInfo16, "ultraToolTipInfo16");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantState, ultraToolTipInfo16);
            // 
            // lConsultantCity
            // 
            resources.ApplyResources(this.lConsultantCity, "lConsultantCity");
            this.lConsultantCity.Name = "lConsultantCity";
            resources.ApplyResources(ultraToolTipInfo17, "ultraToolTipInfo17");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantCity, ultraToolTipInfo17);
            // 
            // lConsultantAddress
            // 
            resources.ApplyResources(this.lConsultantAddress, "lConsultantAddress");
            this.lConsultantAddress.Name = "lConsultantAddress";
            resources.ApplyResources(ultraToolTipInfo18, "ultraToolTipInfo18");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantAddress, ultraToolTipInfo18);
            // 
            // lConsultantname
            // 
            resources.ApplyResources(this.lConsultantname, "lConsultantname");
            this.lConsultantname.Name = "lConsultantname";
            resources.ApplyResources(ultraToolTipInfo19, "ultraToolTipInfo19");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantname, ultraToolTipInfo19);
            // 
            // lConsultantPostalCode
            // 
            resources.ApplyResources(this.lConsultantPostalCode, "lConsultantPostalCode");
            this.lConsultantPostalCode.Name = "lConsultantPostalCode";
            resources.ApplyResources(ultraToolTipInfo20, "ultraToolTipInfo20");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantPostalCode, ultraToolTipInfo20);
            // 
            // ConsultantWebsite
            // 
            resources.ApplyResources(this.ConsultantWebsite, "ConsultantWebsite");
            this.ConsultantWebsite.Name = "ConsultantWebsite";
            resources.ApplyResources(ultraToolTipInfo2, "ultraToolTipInfo2");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.ConsultantWebsite, ultraToolTipInfo2);
            // 
            // lConsultantWebSite
            // 
            resources.ApplyResources(this.lConsultantWebSite, "lConsultantWebSite");
            this.lConsultantWebSite.Name = "lConsultantWebSite";
            resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
            this.ConsultantInfoToolTipMgr.SetUltraToolTip(this.lConsultantWebSite, ultraToolTipInfo1);
            this.lConsultantWebSite.UseAppStyling = false;
            // 
            // ConsultantInfoToolTipMgr
            // 
            this.ConsultantInfoToolTipMgr.ContainingControl = this;
            this.ConsultantInfoToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Office2007;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lConsultantWebSite);
            this.Controls.Add(this.ConsultantWebsite);
            this.Controls.Add(this.ConsultantEmail);
            this.Controls.Add(this.ConsultantPhone);
            this.Controls.Add(this.ConsultantContact);
            this.Controls.Add(this.ConsultantCountry);
            this.Controls.Add(this.ConsultantState);
            this.Controls.Add(this.ConsultantCity);
            this.Controls.Add(this.ConsultantPostalCode);
            this.Controls.Add(this.ConsultantAddress);
            this.Controls.Add(this.lConsultantPhone);
            this.Controls.Add(this.ConsultantCompanyName);
            this.Controls.Add(this.lConsultantEmail);
            this.Controls.Add(this.lConsultantContact);
            this.Controls.Add(this.lConsultantCountry);
            this.Controls.Add(this.lConsultantState);
            this.Controls.Add(this.lConsultantCity);
            this.Controls.Add(this.lConsultantAddress);
            this.Controls.Add(this.lConsultantname);
            this.Controls.Add(this.lConsultantPostalCode);
            this.Controls.Add(this.LogoGroupBox);
            this.Controls.Add(this.ConsultantSectionTitle);
            this.Controls.Add(this.IncludeConsultantLogoOpt);
            this.Controls.Add(this.IncludeConsultantInfoOpt);
            this.Controls.Add(this.lConsultantSectionLabel);
            this.Name = "ConsultantInformationPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.ConsultantInformationPage_SetActive);
            this.Controls.SetChildIndex(this.lConsultantSectionLabel, 0);
            this.Controls.SetChildIndex(this.IncludeConsultantInfoOpt, 0);
            this.Controls.SetChildIndex(this.IncludeConsultantLogoOpt, 0);
            this.Controls.SetChildIndex(this.ConsultantSectionTitle, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.LogoGroupBox, 0);
            this.Controls.SetChildIndex(this.lConsultantPostalCode, 0);
            this.Controls.SetChildIndex(this.lConsultantname, 0);
            this.Controls.SetChildIndex(this.lConsultantAddress, 0);
            this.Controls.SetChildIndex(this.lConsultantCity, 0);
            this.Controls.SetChildIndex(this.lConsultantState, 0);
            this.Controls.SetChildIndex(this.lConsultantCountry, 0);
            this.Controls.SetChildIndex(this.lConsultantContact, 0);
            this.Controls.SetChildIndex(this.lConsultantEmail, 0);
            this.Controls.SetChildIndex(this.ConsultantCompanyName, 0);
            this.Controls.SetChildIndex(this.lConsultantPhone, 0);
            this.Controls.SetChildIndex(this.ConsultantAddress, 0);
            this.Controls.SetChildIndex(this.ConsultantPostalCode, 0);
            this.Controls.SetChildIndex(this.ConsultantCity, 0);
            this.Controls.SetChildIndex(this.ConsultantState, 0);
            this.Controls.SetChildIndex(this.ConsultantCountry, 0);
            this.Controls.SetChildIndex(this.ConsultantContact, 0);
            this.Controls.SetChildIndex(this.ConsultantPhone, 0);
            this.Controls.SetChildIndex(this.ConsultantEmail, 0);
            this.Controls.SetChildIndex(this.ConsultantWebsite, 0);
            this.Controls.SetChildIndex(this.lConsultantWebSite, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantSectionTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoGroupBox)).EndInit();
            this.LogoGroupBox.ResumeLayout(false);
            this.LogoGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantEmail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantContact)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantCountry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantCity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantPostalCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantCompanyName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConsultantWebsite)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantSectionTitle;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor IncludeConsultantLogoOpt;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor IncludeConsultantInfoOpt;
        private Infragistics.Win.Misc.UltraLabel lConsultantSectionLabel;
        private Infragistics.Win.Misc.UltraButton BrowseButton;
        private Infragistics.Win.Misc.UltraGroupBox LogoGroupBox;
        private Infragistics.Win.Misc.UltraLabel ConsultantLogoDisplayName;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ConsultantLogoPictureBox;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantEmail;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantPhone;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantContact;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantCountry;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantState;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantCity;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantPostalCode;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantAddress;
        private Infragistics.Win.Misc.UltraLabel lConsultantPhone;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantCompanyName;
        private Infragistics.Win.Misc.UltraLabel lConsultantEmail;
        private Infragistics.Win.Misc.UltraLabel lConsultantContact;
        private Infragistics.Win.Misc.UltraLabel lConsultantCountry;
        private Infragistics.Win.Misc.UltraLabel lConsultantState;
        private Infragistics.Win.Misc.UltraLabel lConsultantCity;
        private Infragistics.Win.Misc.UltraLabel lConsultantAddress;
        private Infragistics.Win.Misc.UltraLabel lConsultantname;
        private Infragistics.Win.Misc.UltraLabel lConsultantPostalCode;
        private global::Infragistics.Win.Misc.UltraLabel lLogoName;
        private global::Infragistics.Win.UltraWinEditors.UltraTextEditor ConsultantWebsite;
        private global::Infragistics.Win.Misc.UltraLabel lConsultantWebSite;
        private global::Infragistics.Win.UltraWinToolTip.UltraToolTipManager ConsultantInfoToolTipMgr;

        private string logoFullFilename = string.Empty;
    }
}
