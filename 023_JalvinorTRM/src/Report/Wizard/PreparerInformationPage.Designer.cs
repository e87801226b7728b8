namespace Jalvinor.TRM.Report.Wizard
{
    partial class PreparerInformationPage
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreparerInformationPage));
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo27 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Title used to group the following items, related to the preparer, on a report page. Leave blank if no title is desired.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo23 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Check this box to include the information below in the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo22 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the company who is responsible for preparing this report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo25 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo24 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's city.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo21 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's state.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo26 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's postal or zip code.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo20 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The country in which the company is located.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo19 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the prime contact in this company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo18 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact's phone number.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo16 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact's email address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo15 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to include the logo selected  below in the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo10 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the logo image file selected.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo11 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to locate the logo image file to use.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo14 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Title used to group the following items on a report page. Leave blank if no title is desired.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo17 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the company who is responsible for preparing this report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo13 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo8 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's city.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo4 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's state.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo12 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's postal or zip code.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo5 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The country in which the company is located.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo9 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the prime contact in this company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo7 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact's phone number.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo6 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact's email address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's website URL.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The company's website URL.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to recall previously stored settings to replace all user entries", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            this.lSelectTitle = new Infragistics.Win.Misc.UltraLabel();
            this.IncludePreparerInfoOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.lCompanyName = new Infragistics.Win.Misc.UltraLabel();
            this.lAddress = new Infragistics.Win.Misc.UltraLabel();
            this.lCity = new Infragistics.Win.Misc.UltraLabel();
            this.lState = new Infragistics.Win.Misc.UltraLabel();
            this.lPostalCode = new Infragistics.Win.Misc.UltraLabel();
            this.lCountry = new Infragistics.Win.Misc.UltraLabel();
            this.lContact = new Infragistics.Win.Misc.UltraLabel();
            this.lPhone = new Infragistics.Win.Misc.UltraLabel();
            this.lEmail = new Infragistics.Win.Misc.UltraLabel();
            this.IncludePreparerLogoOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.LogoGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.PreparerLogoPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.PreparerLogoDisplayName = new Infragistics.Win.Misc.UltraLabel();
            this.lName = new Infragistics.Win.Misc.UltraLabel();
            this.BrowseButton = new Infragistics.Win.Misc.UltraButton();
            this.PreparerSectionTitle = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerCompanyName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerAddress = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerCity = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerState = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerPostalCode = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerCountry = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerContact = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerPhone = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerEmail = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparerWebsite = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lWebsite = new Infragistics.Win.Misc.UltraLabel();
            this.PreparerInfoToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.btnRecallSettings = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.LogoGroupBox)).BeginInit();
            this.LogoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerSectionTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerCompanyName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerCity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerPostalCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerCountry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerContact)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerWebsite)).BeginInit();
            this.SuspendLayout();
            // 
            // Banner
            // 
            resources.ApplyResources(this.Banner, "Banner");
            this.Banner.Subtitle = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Enter_Preparer;
            this.Banner.Title = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Installer_Preparer;
            // 
            // lSelectTitle
            // 
            resources.ApplyResources(this.lSelectTitle, "lSelectTitle");
            this.lSelectTitle.Name = "lSelectTitle";
            resources.ApplyResources(ultraToolTipInfo27, "ultraToolTipInfo27");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lSelectTitle, ultraToolTipInfo27);
            // 
            // IncludePreparerInfoOpt
            // 
            resources.ApplyResources(appearance13, "appearance13");
            this.IncludePreparerInfoOpt.Appearance = appearance13;
            resources.ApplyResources(this.IncludePreparerInfoOpt, "IncludePreparerInfoOpt");
            this.IncludePreparerInfoOpt.Name = "IncludePreparerInfoOpt";
            resources.ApplyResources(ultraToolTipInfo23, "ultraToolTipInfo23");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.IncludePreparerInfoOpt, ultraToolTipInfo23);
            this.IncludePreparerInfoOpt.CheckedChanged += new System.EventHandler(this.IncludePreparerInfoOpt_CheckedChanged);
            // 
            // lCompanyName
            // 
            resources.ApplyResources(this.lCompanyName, "lCompanyName");
            this.lCompanyName.Name = "lCompanyName";
            resources.ApplyResources(ultraToolTipInfo22, "ultraToolTipInfo22");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lCompanyName, ultraToolTipInfo22);
            // 
            // lAddress
            // 
            resources.ApplyResources(this.lAddress, "lAddress");
            this.lAddress.Name = "lAddress";
            resources.ApplyResources(ultraToolTipInfo25, "ultraToolTipInfo25");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lAddress, ultraToolTipInfo25);
            // 
            // lCity
            // 
            resources.ApplyResources(this.lCity, "lCity");
            this.lCity.Name = "lCity";
            resources.ApplyResources(ultraToolTipInfo24, "ultraToolTipInfo24");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lCity, ultraToolTipInfo24);
            // 
            // lState
            // 
            resources.ApplyResources(this.lState, "lState");
            this.lState.Name = "lState";
            resources.ApplyResources(ultraToolTipInfo21, "ultraToolTipInfo21");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lState, ultraToolTipInfo21);
            // 
            // lPostalCode
            // 
            resources.ApplyResources(this.lPostalCode, "lPostalCode");
            this.lPostalCode.Name = "lPostalCode";
            resources.ApplyResources(ultraToolTipInfo26, "ultraToolTipInfo26");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lPostalCode, ultraToolTipInfo26);
            // 
            // lCountry
            // 
            resources.ApplyResources(this.lCountry, "lCountry");
            this.lCountry.Name = "lCountry";
            resources.ApplyResources(ultraToolTipInfo20, "ultraToolTipInfo20");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lCountry, ultraToolTipInfo20);
            // 
            // lContact
            // 
            resources.ApplyResources(this.lContact, "lContact");
            this.lContact.Name = "lContact";
            resources.ApplyResources(ultraToolTipInfo19, "ultraToolTipInfo19");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lContact, ultraToolTipInfo19);
            // 
            // lPhone
            // 
            resources.ApplyResources(this.lPhone, "lPhone");
            this.lPhone.Name = "lPhone";
            resources.ApplyResources(ultraToolTipInfo18, "ultraToolTipInfo18");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lPhone, ultraToolTipInfo18);
            // 
            // lEmail
            // 
            resources.ApplyResources(this.lEmail, "lEmail");
            this.lEmail.Name = "lEmail";
            resources.ApplyResources(ultraToolTipInfo16, "ultraToolTipInfo16");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lEmail, ultraToolTipInfo16);
            // 
            // IncludePreparerLogoOpt
            // 
            resources.ApplyResources(this.IncludePreparerLogoOpt, "IncludePreparerLogoOpt");
            this.IncludePreparerLogoOpt.Name = "IncludePreparerLogoOpt";
            resources.ApplyResources(ultraToolTipInfo15, "ultraToolTipInfo15");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.IncludePreparerLogoOpt, ultraToolTipInfo15);
            this.IncludePreparerLogoOpt.CheckedChanged += new System.EventHandler(this.IncludePreparerLogoOpt_CheckedChanged);
            this.IncludePreparerLogoOpt.Leave += new System.EventHandler(this.IncludePreparerLogoOpt_Leave);
            // 
            // LogoGroupBox
            // 
            this.LogoGroupBox.Controls.Add(this.PreparerLogoPictureBox);
            this.LogoGroupBox.Controls.Add(this.PreparerLogoDisplayName);
            this.LogoGroupBox.Controls.Add(this.lName);
            this.LogoGroupBox.Controls.Add(this.BrowseButton);
            resources.ApplyResources(this.LogoGroupBox, "LogoGroupBox");
            this.LogoGroupBox.Name = "LogoGroupBox";
            // 
            // PreparerLogoPictureBox
            // 
            this.PreparerLogoPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.PreparerLogoPictureBox, "PreparerLogoPictureBox");
            this.PreparerLogoPictureBox.Name = "PreparerLogoPictureBox";
            // 
            // PreparerLogoDisplayName
            // 
            resources.ApplyResources(this.PreparerLogoDisplayName, "PreparerLogoDisplayName");
            this.PreparerLogoDisplayName.Name = "PreparerLogoDisplayName";
            resources.ApplyResources(ultraToolTipInfo10, "ultraToolTipInfo10");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerLogoDisplayName, ultraToolTipInfo10);
            // 
            // lName
            // 
            resources.ApplyResources(this.lName, "lName");
            this.lName.Name = "lName";
            // 
            // BrowseButton
            // 
            resources.ApplyResources(this.BrowseButton, "BrowseButton");
            this.BrowseButton.Name = "BrowseButton";
            resources.ApplyResources(ultraToolTipInfo11, "ultraToolTipInfo11");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.BrowseButton, ultraToolTipInfo11);
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // PreparerSectionTitle
            // 
            resources.ApplyResources(this.PreparerSectionTitle, "PreparerSectionTitle");
            this.PreparerSectionTitle.Name = "PreparerSectionTitle";
            resources.ApplyResources(ultraToolTipInfo14, "ultraToolTipInfo14");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerSectionTitle, ultraToolTipInfo14);
            // 
            // PreparerCompanyName
            // 
            resources.ApplyResources(this.PreparerCompanyName, "PreparerCompanyName");
            this.PreparerCompanyName.Name = "PreparerCompanyName";
            resources.ApplyResources(ultraToolTipInfo17, "ultraToolTipInfo17");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerCompanyName, ultraToolTipInfo17);
            // 
            // PreparerAddress
            // 
            resources.ApplyResources(this.PreparerAddress, "PreparerAddress");
            this.PreparerAddress.Name = "PreparerAddress";
            resources.ApplyResources(ultraToolTipInfo13, "ultraToolTipInfo13");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerAddress, ultraToolTipInfo13);
            // 
            // PreparerCity
            // 
            resources.ApplyResources(this.PreparerCity, "PreparerCity");
            this.PreparerCity.Name = "PreparerCity";
            resources.ApplyResources(ultraToolTipInfo8, "ultraToolTipInfo8");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerCity, ultraToolTipInfo8);
            // 
            // PreparerState
            // 
            resources.ApplyResources(this.PreparerState, "PreparerState");
            this.PreparerState.Name = "PreparerState";
            resources.ApplyResources(ultraToolTipInfo4, "ultraToolTipInfo4");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerState, ultraToolTipInfo4);
            // 
            // PreparerPostalCode
            // 
            resources.ApplyResources(this.PreparerPostalCode, "PreparerPostalCode");
            this.PreparerPostalCode.Name = "PreparerPostalCode";
            resources.ApplyResources(ultraToolTipInfo12, "ultraToolTipInfo12");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerPostalCode, ultraToolTipInfo12);
            // 
            // PreparerCountry
            // 
            resources.ApplyResources(this.PreparerCountry, "PreparerCountry");
            this.PreparerCountry.Name = "PreparerCountry";
            resources.ApplyResources(ultraToolTipInfo5, "ultraToolTipInfo5");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerCountry, ultraToolTipInfo5);
            // 
            // PreparerContact
            // 
            resources.ApplyResources(this.PreparerContact, "PreparerContact");
            this.PreparerContact.Name = "PreparerContact";
            resources.ApplyResources(ultraToolTipInfo9, "ultraToolTipInfo9");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerContact, ultraToolTipInfo9);
            // 
            // PreparerPhone
            // 
            resources.ApplyResources(this.PreparerPhone, "PreparerPhone");
            this.PreparerPhone.Name = "PreparerPhone";
            resources.ApplyResources(ultraToolTipInfo7, "ultraToolTipInfo7");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerPhone, ultraToolTipInfo7);
            // 
            // PreparerEmail
            // 
            resources.ApplyResources(this.PreparerEmail, "PreparerEmail");
            this.PreparerEmail.Name = "PreparerEmail";
            resources.ApplyResources(ultraToolTipInfo6, "ultraToolTipInfo6");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerEmail, ultraToolTipInfo6);
            // 
            // PreparerWebsite
            // 
            this.PreparerWebsite.AcceptsReturn = true;
            resources.ApplyResources(this.PreparerWebsite, "PreparerWebsite");
            this.PreparerWebsite.Name = "PreparerWebsite";
            resources.ApplyResources(ultraToolTipInfo3, "ultraToolTipInfo3");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.PreparerWebsite, ultraToolTipInfo3);
            // 
            // lWebsite
            // 
            resources.ApplyResources(this.lWebsite, "lWebsite");
            this.lWebsite.Name = "lWebsite";
            resources.ApplyResources(ultraToolTipInfo2, "ultraToolTipInfo2");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.lWebsite, ultraToolTipInfo2);
            // 
            // PreparerInfoToolTipMgr
            // 
            this.PreparerInfoToolTipMgr.ContainingControl = this;
            this.PreparerInfoToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Office2007;
            // 
            // btnRecallSettings
            // 
            resources.ApplyResources(this.btnRecallSettings, "btnRecallSettings");
            this.btnRecallSettings.Name = "btnRecallSettings";
            resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
            this.PreparerInfoToolTipMgr.SetUltraToolTip(this.btnRecallSettings, ultraToolTipInfo1);
            this.btnRecallSettings.Click += new System.EventHandler(this.btnRecallSettings_Click);
            // 
            // PreparerInformationPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnRecallSettings);
            this.Controls.Add(this.lWebsite);
            this.Controls.Add(this.PreparerWebsite);
            this.Controls.Add(this.PreparerState);
            this.Controls.Add(this.PreparerCountry);
            this.Controls.Add(this.PreparerEmail);
            this.Controls.Add(this.PreparerPhone);
            this.Controls.Add(this.PreparerCity);
            this.Controls.Add(this.PreparerContact);
            this.Controls.Add(this.LogoGroupBox);
            this.Controls.Add(this.PreparerPostalCode);
            this.Controls.Add(this.PreparerAddress);
            this.Controls.Add(this.PreparerSectionTitle);
            this.Controls.Add(this.IncludePreparerLogoOpt);
            this.Controls.Add(this.lEmail);
            this.Controls.Add(this.PreparerCompanyName);
            this.Controls.Add(this.lPhone);
            this.Controls.Add(this.lContact);
            this.Controls.Add(this.lCountry);
            this.Controls.Add(this.lState);
            this.Controls.Add(this.lCompanyName);
            this.Controls.Add(this.IncludePreparerInfoOpt);
            this.Controls.Add(this.lCity);
            this.Controls.Add(this.lSelectTitle);
            this.Controls.Add(this.lAddress);
            this.Controls.Add(this.lPostalCode);
            this.Name = "PreparerInformationPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.PreparerInformationPage_SetActive);
            this.Controls.SetChildIndex(this.lPostalCode, 0);
            this.Controls.SetChildIndex(this.lAddress, 0);
            this.Controls.SetChildIndex(this.lSelectTitle, 0);
            this.Controls.SetChildIndex(this.lCity, 0);
            this.Controls.SetChildIndex(this.IncludePreparerInfoOpt, 0);
            this.Controls.SetChildIndex(this.lCompanyName, 0);
            this.Controls.SetChildIndex(this.lState, 0);
            this.Controls.SetChildIndex(this.lCountry, 0);
            this.Controls.SetChildIndex(this.lContact, 0);
            this.Controls.SetChildIndex(this.lPhone, 0);
            this.Controls.SetChildIndex(this.PreparerCompanyName, 0);
            this.Controls.SetChildIndex(this.lEmail, 0);
            this.Controls.SetChildIndex(this.IncludePreparerLogoOpt, 0);
            this.Controls.SetChildIndex(this.PreparerSectionTitle, 0);
            this.Controls.SetChildIndex(this.PreparerAddress, 0);
            this.Controls.SetChildIndex(this.PreparerPostalCode, 0);
            this.Controls.SetChildIndex(this.LogoGroupBox, 0);
            this.Controls.SetChildIndex(this.PreparerContact, 0);
            this.Controls.SetChildIndex(this.PreparerCity, 0);
            this.Controls.SetChildIndex(this.PreparerPhone, 0);
            this.Controls.SetChildIndex(this.PreparerEmail, 0);
            this.Controls.SetChildIndex(this.PreparerCountry, 0);
            this.Controls.SetChildIndex(this.PreparerState, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.PreparerWebsite, 0);
            this.Controls.SetChildIndex(this.lWebsite, 0);
            this.Controls.SetChildIndex(this.btnRecallSettings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.LogoGroupBox)).EndInit();
            this.LogoGroupBox.ResumeLayout(false);
            this.LogoGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerSectionTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerCompanyName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerCity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerPostalCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerCountry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerContact)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerEmail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparerWebsite)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.Misc.UltraLabel lSelectTitle;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor IncludePreparerInfoOpt;
        private Infragistics.Win.Misc.UltraLabel lCompanyName;
        private Infragistics.Win.Misc.UltraLabel lAddress;
        private Infragistics.Win.Misc.UltraLabel lCity;
        private Infragistics.Win.Misc.UltraLabel lState;
        private Infragistics.Win.Misc.UltraLabel lPostalCode;
        private Infragistics.Win.Misc.UltraLabel lCountry;
        private Infragistics.Win.Misc.UltraLabel lContact;
        private Infragistics.Win.Misc.UltraLabel lPhone;
        private Infragistics.Win.Misc.UltraLabel lEmail;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor IncludePreparerLogoOpt;
        private Infragistics.Win.Misc.UltraGroupBox LogoGroupBox;
        private Infragistics.Win.Misc.UltraButton BrowseButton;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerSectionTitle;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerCompanyName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerAddress;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerCity;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerState;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerPostalCode;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerCountry;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerContact;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerPhone;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerEmail;
        private Infragistics.Win.Misc.UltraLabel lName;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox PreparerLogoPictureBox;
        private Infragistics.Win.Misc.UltraLabel PreparerLogoDisplayName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparerWebsite;
        private Infragistics.Win.Misc.UltraLabel lWebsite;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager PreparerInfoToolTipMgr;
        private Infragistics.Win.Misc.UltraButton btnRecallSettings;
    }
}
