namespace Jalvinor.TRM.Report.Wizard
{
    partial class CustomerInformationPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerInformationPage));
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo24 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Title used to group the following items, related to the customer, on a report page. L" +
                    "eave blank if no title is desired.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo21 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to include the logo selected  below in the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo22 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Check this box to include the information below in the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo23 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Title used to group the following items, related to the customer, on a report page. L" +
                    "eave blank if no title is desired.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo20 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to locate the logo image file to use.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo19 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the logo image file selected.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s email address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s phone number.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the prime contact in this company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo4 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The country in which the company is located.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo5 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s state.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo6 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s city.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo7 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s postal or zip code.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo8 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s street address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo9 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s phone number.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo10 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the company for which the testing is being done.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo11 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The prime contact\'s email address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo12 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the prime contact in this company.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo13 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The country in which the company is located.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo14 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s state.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo15 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s city.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo16 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s street address.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo17 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Name of the company for which the testing is being done.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo18 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The customer\'s postal or zip code.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            this.CustomerSectionTitle = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.IncludeCustomerLogoOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.IncludeCustomerInfoOpt = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.lCustomerSectionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.BrowseButton = new Infragistics.Win.Misc.UltraButton();
            this.LogoGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.lLogoName = new Infragistics.Win.Misc.UltraLabel();
            this.CustomerLogoDisplayName = new Infragistics.Win.Misc.UltraLabel();
            this.CustomerLogoPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.CustomerEmail = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.CustomerPhone = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.CustomerContact = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.CustomerCountry = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.CustomerState = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.CustomerCity = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.CustomerPostalCode = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.CustomerAddress = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lCustomerPhone = new Infragistics.Win.Misc.UltraLabel();
            this.CustomerCompanyName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lCustomerEmail = new Infragistics.Win.Misc.UltraLabel();
            this.lCustomerContact = new Infragistics.Win.Misc.UltraLabel();
            this.lCustomerCountry = new Infragistics.Win.Misc.UltraLabel();
            this.lCustomerState = new Infragistics.Win.Misc.UltraLabel();
            this.lCustomerCity = new Infragistics.Win.Misc.UltraLabel();
            this.lCustomerAddress = new Infragistics.Win.Misc.UltraLabel();
            this.lCustomername = new Infragistics.Win.Misc.UltraLabel();
            this.lCustomerPostalCode = new Infragistics.Win.Misc.UltraLabel();
            this.CustomertInfoToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.CustomerSectionTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoGroupBox)).BeginInit();
            this.LogoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerContact)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerCountry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerCity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerPostalCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerCompanyName)).BeginInit();
            this.SuspendLayout();
            // 
            // Banner
            // 
            resources.ApplyResources(this.Banner, "Banner");
            this.Banner.Subtitle = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Enter_Information_Customer;
            this.Banner.Title = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.EndUser_Customer;
            // 
            // CustomerSectionTitle
            // 
            resources.ApplyResources(this.CustomerSectionTitle, "CustomerSectionTitle");
            this.CustomerSectionTitle.Name = "CustomerSectionTitle";
            resources.ApplyResources(ultraToolTipInfo24, "ultraToolTipInfo24");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerSectionTitle, ultraToolTipInfo24);
            // 
            // IncludeCustomerLogoOpt
            // 
            resources.ApplyResources(this.IncludeCustomerLogoOpt, "IncludeCustomerLogoOpt");
            this.IncludeCustomerLogoOpt.Name = "IncludeCustomerLogoOpt";
            resources.ApplyResources(ultraToolTipInfo21, "ultraToolTipInfo21");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.IncludeCustomerLogoOpt, ultraToolTipInfo21);
            this.IncludeCustomerLogoOpt.CheckedChanged += new System.EventHandler(this.IncludeCustomerLogoOpt_CheckedChanged);
            this.IncludeCustomerLogoOpt.Leave += new System.EventHandler(this.IncludeCustomerLogoOpt_Leave);
            // 
            // IncludeCustomerInfoOpt
            // 
            resources.ApplyResources(this.IncludeCustomerInfoOpt, "IncludeCustomerInfoOpt");
            this.IncludeCustomerInfoOpt.Name = "IncludeCustomerInfoOpt";
            resources.ApplyResources(ultraToolTipInfo22, "ultraToolTipInfo22");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.IncludeCustomerInfoOpt, ultraToolTipInfo22);
            this.IncludeCustomerInfoOpt.CheckedChanged += new System.EventHandler(this.IncludeCustomerInfoOpt_CheckedChanged);
            // 
            // lCustomerSectionLabel
            // 
            resources.ApplyResources(this.lCustomerSectionLabel, "lCustomerSectionLabel");
            this.lCustomerSectionLabel.Name = "lCustomerSectionLabel";
            resources.ApplyResources(ultraToolTipInfo23, "ultraToolTipInfo23");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerSectionLabel, ultraToolTipInfo23);
            // 
            // BrowseButton
            // 
            resources.ApplyResources(this.BrowseButton, "BrowseButton");
            this.BrowseButton.Name = "BrowseButton";
            resources.ApplyResources(ultraToolTipInfo20, "ultraToolTipInfo20");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.BrowseButton, ultraToolTipInfo20);
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // LogoGroupBox
            // 
            this.LogoGroupBox.Controls.Add(this.lLogoName);
            this.LogoGroupBox.Controls.Add(this.CustomerLogoDisplayName);
            this.LogoGroupBox.Controls.Add(this.CustomerLogoPictureBox);
            this.LogoGroupBox.Controls.Add(this.BrowseButton);
            resources.ApplyResources(this.LogoGroupBox, "LogoGroupBox");
            this.LogoGroupBox.Name = "LogoGroupBox";
            // 
            // lLogoName
            // 
            resources.ApplyResources(this.lLogoName, "lLogoName");
            this.lLogoName.Name = "lLogoName";
            // 
            // CustomerLogoDisplayName
            // 
            resources.ApplyResources(this.CustomerLogoDisplayName, "CustomerLogoDisplayName");
            this.CustomerLogoDisplayName.Name = "CustomerLogoDisplayName";
            resources.ApplyResources(ultraToolTipInfo19, "ultraToolTipInfo19");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerLogoDisplayName, ultraToolTipInfo19);
            // 
            // CustomerLogoPictureBox
            // 
            this.CustomerLogoPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this.CustomerLogoPictureBox.ImageTransparentColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.CustomerLogoPictureBox, "CustomerLogoPictureBox");
            this.CustomerLogoPictureBox.Name = "CustomerLogoPictureBox";
            // 
            // CustomerEmail
            // 
            resources.ApplyResources(this.CustomerEmail, "CustomerEmail");
            this.CustomerEmail.Name = "CustomerEmail";
            resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerEmail, ultraToolTipInfo1);
            // 
            // CustomerPhone
            // 
            resources.ApplyResources(this.CustomerPhone, "CustomerPhone");
            this.CustomerPhone.Name = "CustomerPhone";
            resources.ApplyResources(ultraToolTipInfo2, "ultraToolTipInfo2");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerPhone, ultraToolTipInfo2);
            // 
            // CustomerContact
            // 
            resources.ApplyResources(this.CustomerContact, "CustomerContact");
            this.CustomerContact.Name = "CustomerContact";
            resources.ApplyResources(ultraToolTipInfo3, "ultraToolTipInfo3");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerContact, ultraToolTipInfo3);
            // 
            // CustomerCountry
            // 
            resources.ApplyResources(this.CustomerCountry, "CustomerCountry");
            this.CustomerCountry.Name = "CustomerCountry";
            resources.ApplyResources(ultraToolTipInfo4, "ultraToolTipInfo4");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerCountry, ultraToolTipInfo4);
            // 
            // CustomerState
            // 
            resources.ApplyResources(this.CustomerState, "CustomerState");
            this.CustomerState.Name = "CustomerState";
            resources.ApplyResources(ultraToolTipInfo5, "ultraToolTipInfo5");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerState, ultraToolTipInfo5);
            // 
            // CustomerCity
            // 
            resources.ApplyResources(this.CustomerCity, "CustomerCity");
            this.CustomerCity.Name = "CustomerCity";
            resources.ApplyResources(ultraToolTipInfo6, "ultraToolTipInfo6");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerCity, ultraToolTipInfo6);
            // 
            // CustomerPostalCode
            // 
            resources.ApplyResources(this.CustomerPostalCode, "CustomerPostalCode");
            this.CustomerPostalCode.Name = "CustomerPostalCode";
            resources.ApplyResources(ultraToolTipInfo7, "ultraToolTipInfo7");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerPostalCode, ultraToolTipInfo7);
            // 
            // CustomerAddress
            // 
            resources.ApplyResources(this.CustomerAddress, "CustomerAddress");
            this.CustomerAddress.Name = "CustomerAddress";
            resources.ApplyResources(ultraToolTipInfo8, "ultraToolTipInfo8");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerAddress, ultraToolTipInfo8);
            // 
            // lCustomerPhone
            // 
            resources.ApplyResources(appearance4, "appearance4");
            this.lCustomerPhone.Appearance = appearance4;
            resources.ApplyResources(this.lCustomerPhone, "lCustomerPhone");
            this.lCustomerPhone.Name = "lCustomerPhone";
            resources.ApplyResources(ultraToolTipInfo9, "ultraToolTipInfo9");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerPhone, ultraToolTipInfo9);
            // 
            // CustomerCompanyName
            // 
            resources.ApplyResources(this.CustomerCompanyName, "CustomerCompanyName");
            this.CustomerCompanyName.Name = "CustomerCompanyName";
            resources.ApplyResources(ultraToolTipInfo10, "ultraToolTipInfo10");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.CustomerCompanyName, ultraToolTipInfo10);
            this.CustomerCompanyName.ValueChanged += new System.EventHandler(this.CustomerCompanyName_ValueChanged);
            // 
            // lCustomerEmail
            // 
            resources.ApplyResources(appearance5, "appearance5");
            this.lCustomerEmail.Appearance = appearance5;
            resources.ApplyResources(this.lCustomerEmail, "lCustomerEmail");
            this.lCustomerEmail.Name = "lCustomerEmail";
            resources.ApplyResources(ultraToolTipInfo11, "ultraToolTipInfo11");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerEmail, ultraToolTipInfo11);
            // 
            // lCustomerContact
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.lCustomerContact.Appearance = appearance2;
            resources.ApplyResources(this.lCustomerContact, "lCustomerContact");
            this.lCustomerContact.Name = "lCustomerContact";
            resources.ApplyResources(ultraToolTipInfo12, "ultraToolTipInfo12");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerContact, ultraToolTipInfo12);
            // 
            // lCustomerCountry
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.lCustomerCountry.Appearance = appearance3;
            resources.ApplyResources(this.lCustomerCountry, "lCustomerCountry");
            this.lCustomerCountry.Name = "lCustomerCountry";
            resources.ApplyResources(ultraToolTipInfo13, "ultraToolTipInfo13");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerCountry, ultraToolTipInfo13);
            // 
            // lCustomerState
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.lCustomerState.Appearance = appearance1;
            resources.ApplyResources(this.lCustomerState, "lCustomerState");
            this.lCustomerState.Name = "lCustomerState";
            resources.ApplyResources(ultraToolTipInfo14, "ultraToolTipInfo14");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerState, ultraToolTipInfo14);
            // 
            // lCustomerCity
            // 
            resources.ApplyResources(appearance6, "appearance6");
            this.lCustomerCity.Appearance = appearance6;
            resources.ApplyResources(this.lCustomerCity, "lCustomerCity");
            this.lCustomerCity.Name = "lCustomerCity";
            resources.ApplyResources(ultraToolTipInfo15, "ultraToolTipInfo15");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerCity, ultraToolTipInfo15);
            // 
            // lCustomerAddress
            // 
            resources.ApplyResources(appearance7, "appearance7");
            this.lCustomerAddress.Appearance = appearance7;
            resources.ApplyResources(this.lCustomerAddress, "lCustomerAddress");
            this.lCustomerAddress.Name = "lCustomerAddress";
            resources.ApplyResources(ultraToolTipInfo16, "ultraToolTipInfo16");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerAddress, ultraToolTipInfo16);
            // 
            // lCustomername
            // 
            resources.ApplyResources(appearance8, "appearance8");
            this.lCustomername.Appearance = appearance8;
            resources.ApplyResources(this.lCustomername, "lCustomername");
            this.lCustomername.Name = "lCustomername";
            resources.ApplyResources(ultraToolTipInfo17, "ultraToolTipInfo17");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomername, ultraToolTipInfo17);
            // 
            // lCustomerPostalCode
            // 
            resources.ApplyResources(this.lCustomerPostalCode, "lCustomerPostalCode");
            this.lCustomerPostalCode.Name = "lCustomerPostalCode";
            resources.ApplyResources(ultraToolTipInfo18, "ultraToolTipInfo18");
            this.CustomertInfoToolTipMgr.SetUltraToolTip(this.lCustomerPostalCode, ultraToolTipInfo18);
            // 
            // CustomertInfoToolTipMgr
            // 
            this.CustomertInfoToolTipMgr.ContainingControl = this;
            this.CustomertInfoToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.BalloonTip;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CustomerEmail);
            this.Controls.Add(this.CustomerPhone);
            this.Controls.Add(this.CustomerContact);
            this.Controls.Add(this.CustomerCountry);
            this.Controls.Add(this.CustomerState);
            this.Controls.Add(this.CustomerCity);
            this.Controls.Add(this.CustomerPostalCode);
            this.Controls.Add(this.CustomerAddress);
            this.Controls.Add(this.lCustomerPhone);
            this.Controls.Add(this.CustomerCompanyName);
            this.Controls.Add(this.lCustomerEmail);
            this.Controls.Add(this.lCustomerContact);
            this.Controls.Add(this.lCustomerCountry);
            this.Controls.Add(this.lCustomerState);
            this.Controls.Add(this.lCustomerCity);
            this.Controls.Add(this.lCustomerAddress);
            this.Controls.Add(this.lCustomername);
            this.Controls.Add(this.lCustomerPostalCode);
            this.Controls.Add(this.LogoGroupBox);
            this.Controls.Add(this.CustomerSectionTitle);
            this.Controls.Add(this.IncludeCustomerLogoOpt);
            this.Controls.Add(this.IncludeCustomerInfoOpt);
            this.Controls.Add(this.lCustomerSectionLabel);
            this.Name = "CustomerInformationPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CustomerInformationPage_SetActive);
            this.Controls.SetChildIndex(this.lCustomerSectionLabel, 0);
            this.Controls.SetChildIndex(this.IncludeCustomerInfoOpt, 0);
            this.Controls.SetChildIndex(this.IncludeCustomerLogoOpt, 0);
            this.Controls.SetChildIndex(this.CustomerSectionTitle, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.LogoGroupBox, 0);
            this.Controls.SetChildIndex(this.lCustomerPostalCode, 0);
            this.Controls.SetChildIndex(this.lCustomername, 0);
            this.Controls.SetChildIndex(this.lCustomerAddress, 0);
            this.Controls.SetChildIndex(this.lCustomerCity, 0);
            this.Controls.SetChildIndex(this.lCustomerState, 0);
            this.Controls.SetChildIndex(this.lCustomerCountry, 0);
            this.Controls.SetChildIndex(this.lCustomerContact, 0);
            this.Controls.SetChildIndex(this.lCustomerEmail, 0);
            this.Controls.SetChildIndex(this.CustomerCompanyName, 0);
            this.Controls.SetChildIndex(this.lCustomerPhone, 0);
            this.Controls.SetChildIndex(this.CustomerAddress, 0);
            this.Controls.SetChildIndex(this.CustomerPostalCode, 0);
            this.Controls.SetChildIndex(this.CustomerCity, 0);
            this.Controls.SetChildIndex(this.CustomerState, 0);
            this.Controls.SetChildIndex(this.CustomerCountry, 0);
            this.Controls.SetChildIndex(this.CustomerContact, 0);
            this.Controls.SetChildIndex(this.CustomerPhone, 0);
            this.Controls.SetChildIndex(this.CustomerEmail, 0);
            ((System.ComponentModel.ISupportInitialize)(this.CustomerSectionTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoGroupBox)).EndInit();
            this.LogoGroupBox.ResumeLayout(false);
            this.LogoGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerEmail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerContact)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerCountry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerCity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerPostalCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerCompanyName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerSectionTitle;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor IncludeCustomerLogoOpt;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor IncludeCustomerInfoOpt;
        private Infragistics.Win.Misc.UltraLabel lCustomerSectionLabel;
        private Infragistics.Win.Misc.UltraButton BrowseButton;
        private Infragistics.Win.Misc.UltraGroupBox LogoGroupBox;
        private Infragistics.Win.Misc.UltraLabel CustomerLogoDisplayName;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox CustomerLogoPictureBox;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerEmail;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerPhone;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerContact;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerCountry;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerState;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerCity;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerPostalCode;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerAddress;
        private Infragistics.Win.Misc.UltraLabel lCustomerPhone;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor CustomerCompanyName;
        private Infragistics.Win.Misc.UltraLabel lCustomerEmail;
        private Infragistics.Win.Misc.UltraLabel lCustomerContact;
        private Infragistics.Win.Misc.UltraLabel lCustomerCountry;
        private Infragistics.Win.Misc.UltraLabel lCustomerState;
        private Infragistics.Win.Misc.UltraLabel lCustomerCity;
        private Infragistics.Win.Misc.UltraLabel lCustomerAddress;
        private Infragistics.Win.Misc.UltraLabel lCustomername;
        private Infragistics.Win.Misc.UltraLabel lCustomerPostalCode;
        private Infragistics.Win.Misc.UltraLabel lLogoName;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager CustomertInfoToolTipMgr;
    }
}
