using System;
using System.ComponentModel;
using System.Windows.Forms;

using Trace_Net.Properties;

namespace Trace_Net.Forms
{
    partial class CoverSetupDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoverSetupDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabCoverPageInfo = new System.Windows.Forms.TabControl();
            this.tabPreparerInfo = new System.Windows.Forms.TabPage();
            this.lblPreparerTitle = new System.Windows.Forms.Label();
            this.txtPreparerTitle = new System.Windows.Forms.TextBox();
            this.grpPreparerLogoSelect = new System.Windows.Forms.GroupBox();
            this.btnBrowsePreparerLogo = new System.Windows.Forms.Button();
            this.pbxPreparerLogo = new System.Windows.Forms.PictureBox();
            this.grpPreparerLogo = new System.Windows.Forms.GroupBox();
            this.radPrepLogoRight = new System.Windows.Forms.RadioButton();
            this.radPrepLogoLeft = new System.Windows.Forms.RadioButton();
            this.radPrepLogoMiddle = new System.Windows.Forms.RadioButton();
            this.lblPreparerContact = new System.Windows.Forms.Label();
            this.txtPreparerContact = new System.Windows.Forms.TextBox();
            this.chkIncludePreparerLogo = new System.Windows.Forms.CheckBox();
            this.chkIncludePreparer = new System.Windows.Forms.CheckBox();
            this.lblPreparerPostalCode = new System.Windows.Forms.Label();
            this.lblPreparerEmail = new System.Windows.Forms.Label();
            this.lblPreparerPhone = new System.Windows.Forms.Label();
            this.lblPreparerCountry = new System.Windows.Forms.Label();
            this.lblPreparerState = new System.Windows.Forms.Label();
            this.lblPreparerCity = new System.Windows.Forms.Label();
            this.lblPreparerAddress = new System.Windows.Forms.Label();
            this.txtPreparerEmail = new System.Windows.Forms.TextBox();
            this.txtPreparerPhone = new System.Windows.Forms.TextBox();
            this.txtPreparerCountry = new System.Windows.Forms.TextBox();
            this.txtPreparerPostalCode = new System.Windows.Forms.TextBox();
            this.txtPreparerState = new System.Windows.Forms.TextBox();
            this.txtPreparerCity = new System.Windows.Forms.TextBox();
            this.txtPreparerAddress = new System.Windows.Forms.TextBox();
            this.txtPreparerName = new System.Windows.Forms.TextBox();
            this.lblPreparerName = new System.Windows.Forms.Label();
            this.tabCustomerInfo = new System.Windows.Forms.TabPage();
            this.lblTitleCustomer = new System.Windows.Forms.Label();
            this.txtCustomerTitle = new System.Windows.Forms.TextBox();
            this.grpCustomerLogoSelect = new System.Windows.Forms.GroupBox();
            this.btnBrowseCustomerLogo = new System.Windows.Forms.Button();
            this.pbxCustomerLogo = new System.Windows.Forms.PictureBox();
            this.grpCustomerLogo = new System.Windows.Forms.GroupBox();
            this.radCustLogoRight = new System.Windows.Forms.RadioButton();
            this.radCustLogoLeft = new System.Windows.Forms.RadioButton();
            this.radCustLogoMiddle = new System.Windows.Forms.RadioButton();
            this.txtCustomerPostalCode = new System.Windows.Forms.TextBox();
            this.lblCustomerState = new System.Windows.Forms.Label();
            this.lblContactName = new System.Windows.Forms.Label();
            this.lblCustomerCountry = new System.Windows.Forms.Label();
            this.txtCustomerState = new System.Windows.Forms.TextBox();
            this.lblCustomerName = new System.Windows.Forms.Label();
            this.txtCustomerCountry = new System.Windows.Forms.TextBox();
            this.lblCustomerCity = new System.Windows.Forms.Label();
            this.txtCustomerContact = new System.Windows.Forms.TextBox();
            this.txtCustomerPhone = new System.Windows.Forms.TextBox();
            this.lblCustomerPhone = new System.Windows.Forms.Label();
            this.txtCustomerCity = new System.Windows.Forms.TextBox();
            this.txtCustomerName = new System.Windows.Forms.TextBox();
            this.lblCustomerPostal = new System.Windows.Forms.Label();
            this.lblCustomerAddress = new System.Windows.Forms.Label();
            this.chkIncludeCustomerInfo = new System.Windows.Forms.CheckBox();
            this.chkIncludeCustomerLogo = new System.Windows.Forms.CheckBox();
            this.txtCustomerEmail = new System.Windows.Forms.TextBox();
            this.lblCustomerEmail = new System.Windows.Forms.Label();
            this.txtCustomerAddress = new System.Windows.Forms.TextBox();
            this.tabProjectInfo = new System.Windows.Forms.TabPage();
            this.chkIncludePreparedBy = new System.Windows.Forms.CheckBox();
            this.chkIncludeJobDescription = new System.Windows.Forms.CheckBox();
            this.chkIncludeTestBy = new System.Windows.Forms.CheckBox();
            this.chkIncludeCableType = new System.Windows.Forms.CheckBox();
            this.chkIncludeCableID = new System.Windows.Forms.CheckBox();
            this.chkIncludeFarSite = new System.Windows.Forms.CheckBox();
            this.chkIncludeTestSite = new System.Windows.Forms.CheckBox();
            this.txtTester = new System.Windows.Forms.TextBox();
            this.txtCableID = new System.Windows.Forms.TextBox();
            this.txtCableType = new System.Windows.Forms.TextBox();
            this.txtTestSite = new System.Windows.Forms.TextBox();
            this.txtFarSite = new System.Windows.Forms.TextBox();
            this.txtJobDescription = new System.Windows.Forms.TextBox();
            this.dateAwardDate = new System.Windows.Forms.DateTimePicker();
            this.txtProjectManager = new System.Windows.Forms.TextBox();
            this.txtPreparedBy = new System.Windows.Forms.TextBox();
            this.txtTestPhase = new System.Windows.Forms.TextBox();
            this.chkIncludeContractNum = new System.Windows.Forms.CheckBox();
            this.txtPONumber = new System.Windows.Forms.TextBox();
            this.chkIncludeAwardDate = new System.Windows.Forms.CheckBox();
            this.chkIncludeProjectManager = new System.Windows.Forms.CheckBox();
            this.chkIncludeTestPhase = new System.Windows.Forms.CheckBox();
            this.chkIncludeSignature = new System.Windows.Forms.CheckBox();
            this.tabCoverPageInfo.SuspendLayout();
            this.tabPreparerInfo.SuspendLayout();
            this.grpPreparerLogoSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPreparerLogo)).BeginInit();
            this.grpPreparerLogo.SuspendLayout();
            this.tabCustomerInfo.SuspendLayout();
            this.grpCustomerLogoSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxCustomerLogo)).BeginInit();
            this.grpCustomerLogo.SuspendLayout();
            this.tabProjectInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabCoverPageInfo
            // 
            this.tabCoverPageInfo.Controls.Add(this.tabPreparerInfo);
            this.tabCoverPageInfo.Controls.Add(this.tabCustomerInfo);
            this.tabCoverPageInfo.Controls.Add(this.tabProjectInfo);
            resources.ApplyResources(this.tabCoverPageInfo, "tabCoverPageInfo");
            this.tabCoverPageInfo.Name = "tabCoverPageInfo";
            this.tabCoverPageInfo.SelectedIndex = 0;
            // 
            // tabPreparerInfo
            // 
            this.tabPreparerInfo.Controls.Add(this.lblPreparerTitle);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerTitle);
            this.tabPreparerInfo.Controls.Add(this.grpPreparerLogoSelect);
            this.tabPreparerInfo.Controls.Add(this.grpPreparerLogo);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerContact);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerContact);
            this.tabPreparerInfo.Controls.Add(this.chkIncludePreparerLogo);
            this.tabPreparerInfo.Controls.Add(this.chkIncludePreparer);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerPostalCode);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerEmail);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerPhone);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerCountry);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerState);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerCity);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerAddress);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerEmail);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerPhone);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerCountry);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerPostalCode);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerState);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerCity);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerAddress);
            this.tabPreparerInfo.Controls.Add(this.txtPreparerName);
            this.tabPreparerInfo.Controls.Add(this.lblPreparerName);
            resources.ApplyResources(this.tabPreparerInfo, "tabPreparerInfo");
            this.tabPreparerInfo.Name = "tabPreparerInfo";
            this.tabPreparerInfo.UseVisualStyleBackColor = true;
            this.tabPreparerInfo.Click += new System.EventHandler(this.tabPreparerInfo_Click);
            // 
            // lblPreparerTitle
            // 
            resources.ApplyResources(this.lblPreparerTitle, "lblPreparerTitle");
            this.lblPreparerTitle.Name = "lblPreparerTitle";
            // 
            // txtPreparerTitle
            // 
            resources.ApplyResources(this.txtPreparerTitle, "txtPreparerTitle");
            this.txtPreparerTitle.Name = "txtPreparerTitle";
            // 
            // grpPreparerLogoSelect
            // 
            this.grpPreparerLogoSelect.Controls.Add(this.btnBrowsePreparerLogo);
            this.grpPreparerLogoSelect.Controls.Add(this.pbxPreparerLogo);
            resources.ApplyResources(this.grpPreparerLogoSelect, "grpPreparerLogoSelect");
            this.grpPreparerLogoSelect.Name = "grpPreparerLogoSelect";
            this.grpPreparerLogoSelect.TabStop = false;
            // 
            // btnBrowsePreparerLogo
            // 
            resources.ApplyResources(this.btnBrowsePreparerLogo, "btnBrowsePreparerLogo");
            this.btnBrowsePreparerLogo.Name = "btnBrowsePreparerLogo";
            this.btnBrowsePreparerLogo.UseVisualStyleBackColor = true;
            this.btnBrowsePreparerLogo.Click += new System.EventHandler(this.btnBrowsePreparerLogo_Click);
            // 
            // pbxPreparerLogo
            // 
            resources.ApplyResources(this.pbxPreparerLogo, "pbxPreparerLogo");
            this.pbxPreparerLogo.Name = "pbxPreparerLogo";
            this.pbxPreparerLogo.TabStop = false;
            // 
            // grpPreparerLogo
            // 
            this.grpPreparerLogo.Controls.Add(this.radPrepLogoRight);
            this.grpPreparerLogo.Controls.Add(this.radPrepLogoLeft);
            this.grpPreparerLogo.Controls.Add(this.radPrepLogoMiddle);
            resources.ApplyResources(this.grpPreparerLogo, "grpPreparerLogo");
            this.grpPreparerLogo.Name = "grpPreparerLogo";
            this.grpPreparerLogo.TabStop = false;
            // 
            // radPrepLogoRight
            // 
            resources.ApplyResources(this.radPrepLogoRight, "radPrepLogoRight");
            this.radPrepLogoRight.Name = "radPrepLogoRight";
            this.radPrepLogoRight.UseVisualStyleBackColor = true;
            // 
            // radPrepLogoLeft
            // 
            resources.ApplyResources(this.radPrepLogoLeft, "radPrepLogoLeft");
            this.radPrepLogoLeft.Checked = true;
            this.radPrepLogoLeft.Name = "radPrepLogoLeft";
            this.radPrepLogoLeft.TabStop = true;
            this.radPrepLogoLeft.UseVisualStyleBackColor = true;
            // 
            // radPrepLogoMiddle
            // 
            resources.ApplyResources(this.radPrepLogoMiddle, "radPrepLogoMiddle");
            this.radPrepLogoMiddle.Name = "radPrepLogoMiddle";
            this.radPrepLogoMiddle.UseVisualStyleBackColor = true;
            // 
            // lblPreparerContact
            // 
            resources.ApplyResources(this.lblPreparerContact, "lblPreparerContact");
            this.lblPreparerContact.Name = "lblPreparerContact";
            // 
            // txtPreparerContact
            // 
            resources.ApplyResources(this.txtPreparerContact, "txtPreparerContact");
            this.txtPreparerContact.Name = "txtPreparerContact";
            // 
            // chkIncludePreparerLogo
            // 
            resources.ApplyResources(this.chkIncludePreparerLogo, "chkIncludePreparerLogo");
            this.chkIncludePreparerLogo.Name = "chkIncludePreparerLogo";
            this.chkIncludePreparerLogo.UseVisualStyleBackColor = true;
            this.chkIncludePreparerLogo.CheckedChanged += new System.EventHandler(this.chkIncludePreparerLogo_CheckedChanged);
            // 
            // chkIncludePreparer
            // 
            resources.ApplyResources(this.chkIncludePreparer, "chkIncludePreparer");
            this.chkIncludePreparer.Name = "chkIncludePreparer";
            this.chkIncludePreparer.UseVisualStyleBackColor = true;
            this.chkIncludePreparer.CheckedChanged += new System.EventHandler(this.chkIncludePreparer_CheckedChanged);
            // 
            // lblPreparerPostalCode
            // 
            resources.ApplyResources(this.lblPreparerPostalCode, "lblPreparerPostalCode");
            this.lblPreparerPostalCode.Name = "lblPreparerPostalCode";
            // 
            // lblPreparerEmail
            // 
            resources.ApplyResources(this.lblPreparerEmail, "lblPreparerEmail");
            this.lblPreparerEmail.Name = "lblPreparerEmail";
            // 
            // lblPreparerPhone
            // 
            resources.ApplyResources(this.lblPreparerPhone, "lblPreparerPhone");
            this.lblPreparerPhone.Name = "lblPreparerPhone";
            // 
            // lblPreparerCountry
            // 
            resources.ApplyResources(this.lblPreparerCountry, "lblPreparerCountry");
            this.lblPreparerCountry.Name = "lblPreparerCountry";
            // 
            // lblPreparerState
            // 
            resources.ApplyResources(this.lblPreparerState, "lblPreparerState");
            this.lblPreparerState.Name = "lblPreparerState";
            // 
            // lblPreparerCity
            // 
            resources.ApplyResources(this.lblPreparerCity, "lblPreparerCity");
            this.lblPreparerCity.Name = "lblPreparerCity";
            // 
            // lblPreparerAddress
            // 
            resources.ApplyResources(this.lblPreparerAddress, "lblPreparerAddress");
            this.lblPreparerAddress.Name = "lblPreparerAddress";
            // 
            // txtPreparerEmail
            // 
            resources.ApplyResources(this.txtPreparerEmail, "txtPreparerEmail");
            this.txtPreparerEmail.Name = "txtPreparerEmail";
            // 
            // txtPreparerPhone
            // 
            resources.ApplyResources(this.txtPreparerPhone, "txtPreparerPhone");
            this.txtPreparerPhone.Name = "txtPreparerPhone";
            // 
            // txtPreparerCountry
            // 
            resources.ApplyResources(this.txtPreparerCountry, "txtPreparerCountry");
            this.txtPreparerCountry.Name = "txtPreparerCountry";
            // 
            // txtPreparerPostalCode
            // 
            resources.ApplyResources(this.txtPreparerPostalCode, "txtPreparerPostalCode");
            this.txtPreparerPostalCode.Name = "txtPreparerPostalCode";
            // 
            // txtPreparerState
            // 
            resources.ApplyResources(this.txtPreparerState, "txtPreparerState");
            this.txtPreparerState.Name = "txtPreparerState";
            // 
            // txtPreparerCity
            // 
            resources.ApplyResources(this.txtPreparerCity, "txtPreparerCity");
            this.txtPreparerCity.Name = "txtPreparerCity";
            // 
            // txtPreparerAddress
            // 
            resources.ApplyResources(this.txtPreparerAddress, "txtPreparerAddress");
            this.txtPreparerAddress.Name = "txtPreparerAddress";
            // 
            // txtPreparerName
            // 
            resources.ApplyResources(this.txtPreparerName, "txtPreparerName");
            this.txtPreparerName.Name = "txtPreparerName";
            // 
            // lblPreparerName
            // 
            resources.ApplyResources(this.lblPreparerName, "lblPreparerName");
            this.lblPreparerName.Name = "lblPreparerName";
            // 
            // tabCustomerInfo
            // 
            this.tabCustomerInfo.Controls.Add(this.lblTitleCustomer);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerTitle);
            this.tabCustomerInfo.Controls.Add(this.grpCustomerLogoSelect);
            this.tabCustomerInfo.Controls.Add(this.grpCustomerLogo);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerPostalCode);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerState);
            this.tabCustomerInfo.Controls.Add(this.lblContactName);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerCountry);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerState);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerName);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerCountry);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerCity);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerContact);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerPhone);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerPhone);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerCity);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerName);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerPostal);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerAddress);
            this.tabCustomerInfo.Controls.Add(this.chkIncludeCustomerInfo);
            this.tabCustomerInfo.Controls.Add(this.chkIncludeCustomerLogo);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerEmail);
            this.tabCustomerInfo.Controls.Add(this.lblCustomerEmail);
            this.tabCustomerInfo.Controls.Add(this.txtCustomerAddress);
            resources.ApplyResources(this.tabCustomerInfo, "tabCustomerInfo");
            this.tabCustomerInfo.Name = "tabCustomerInfo";
            this.tabCustomerInfo.UseVisualStyleBackColor = true;
            // 
            // lblTitleCustomer
            // 
            resources.ApplyResources(this.lblTitleCustomer, "lblTitleCustomer");
            this.lblTitleCustomer.Name = "lblTitleCustomer";
            // 
            // txtCustomerTitle
            // 
            resources.ApplyResources(this.txtCustomerTitle, "txtCustomerTitle");
            this.txtCustomerTitle.Name = "txtCustomerTitle";
            // 
            // grpCustomerLogoSelect
            // 
            this.grpCustomerLogoSelect.Controls.Add(this.btnBrowseCustomerLogo);
            this.grpCustomerLogoSelect.Controls.Add(this.pbxCustomerLogo);
            resources.ApplyResources(this.grpCustomerLogoSelect, "grpCustomerLogoSelect");
            this.grpCustomerLogoSelect.Name = "grpCustomerLogoSelect";
            this.grpCustomerLogoSelect.TabStop = false;
            // 
            // btnBrowseCustomerLogo
            // 
            resources.ApplyResources(this.btnBrowseCustomerLogo, "btnBrowseCustomerLogo");
            this.btnBrowseCustomerLogo.Name = "btnBrowseCustomerLogo";
            this.btnBrowseCustomerLogo.UseVisualStyleBackColor = true;
            this.btnBrowseCustomerLogo.Click += new System.EventHandler(this.btnBrowseCustomerLogo_Click);
            // 
            // pbxCustomerLogo
            // 
            resources.ApplyResources(this.pbxCustomerLogo, "pbxCustomerLogo");
            this.pbxCustomerLogo.Name = "pbxCustomerLogo";
            this.pbxCustomerLogo.TabStop = false;
            // 
            // grpCustomerLogo
            // 
            this.grpCustomerLogo.Controls.Add(this.radCustLogoRight);
            this.grpCustomerLogo.Controls.Add(this.radCustLogoLeft);
            this.grpCustomerLogo.Controls.Add(this.radCustLogoMiddle);
            resources.ApplyResources(this.grpCustomerLogo, "grpCustomerLogo");
            this.grpCustomerLogo.Name = "grpCustomerLogo";
            this.grpCustomerLogo.TabStop = false;
            // 
            // radCustLogoRight
            // 
            resources.ApplyResources(this.radCustLogoRight, "radCustLogoRight");
            this.radCustLogoRight.Name = "radCustLogoRight";
            this.radCustLogoRight.UseVisualStyleBackColor = true;
            // 
            // radCustLogoLeft
            // 
            resources.ApplyResources(this.radCustLogoLeft, "radCustLogoLeft");
            this.radCustLogoLeft.Checked = true;
            this.radCustLogoLeft.Name = "radCustLogoLeft";
            this.radCustLogoLeft.TabStop = true;
            this.radCustLogoLeft.UseVisualStyleBackColor = true;
            // 
            // radCustLogoMiddle
            // 
            resources.ApplyResources(this.radCustLogoMiddle, "radCustLogoMiddle");
            this.radCustLogoMiddle.Name = "radCustLogoMiddle";
            this.radCustLogoMiddle.UseVisualStyleBackColor = true;
            // 
            // txtCustomerPostalCode
            // 
            resources.ApplyResources(this.txtCustomerPostalCode, "txtCustomerPostalCode");
            this.txtCustomerPostalCode.Name = "txtCustomerPostalCode";
            // 
            // lblCustomerState
            // 
            resources.ApplyResources(this.lblCustomerState, "lblCustomerState");
            this.lblCustomerState.Name = "lblCustomerState";
            // 
            // lblContactName
            // 
            resources.ApplyResources(this.lblContactName, "lblContactName");
            this.lblContactName.Name = "lblContactName";
            // 
            // lblCustomerCountry
            // 
            resources.ApplyResources(this.lblCustomerCountry, "lblCustomerCountry");
            this.lblCustomerCountry.Name = "lblCustomerCountry";
            // 
            // txtCustomerState
            // 
            resources.ApplyResources(this.txtCustomerState, "txtCustomerState");
            this.txtCustomerState.Name = "txtCustomerState";
            // 
            // lblCustomerName
            // 
            resources.ApplyResources(this.lblCustomerName, "lblCustomerName");
            this.lblCustomerName.Name = "lblCustomerName";
            // 
            // txtCustomerCountry
            // 
            resources.ApplyResources(this.txtCustomerCountry, "txtCustomerCountry");
            this.txtCustomerCountry.Name = "txtCustomerCountry";
            // 
            // lblCustomerCity
            // 
            resources.ApplyResources(this.lblCustomerCity, "lblCustomerCity");
            this.lblCustomerCity.Name = "lblCustomerCity";
            // 
            // txtCustomerContact
            // 
            resources.ApplyResources(this.txtCustomerContact, "txtCustomerContact");
            this.txtCustomerContact.Name = "txtCustomerContact";
            // 
            // txtCustomerPhone
            // 
            resources.ApplyResources(this.txtCustomerPhone, "txtCustomerPhone");
            this.txtCustomerPhone.Name = "txtCustomerPhone";
            // 
            // lblCustomerPhone
            // 
            resources.ApplyResources(this.lblCustomerPhone, "lblCustomerPhone");
            this.lblCustomerPhone.Name = "lblCustomerPhone";
            // 
            // txtCustomerCity
            // 
            resources.ApplyResources(this.txtCustomerCity, "txtCustomerCity");
            this.txtCustomerCity.Name = "txtCustomerCity";
            // 
            // txtCustomerName
            // 
            resources.ApplyResources(this.txtCustomerName, "txtCustomerName");
            this.txtCustomerName.Name = "txtCustomerName";
            // 
            // lblCustomerPostal
            // 
            resources.ApplyResources(this.lblCustomerPostal, "lblCustomerPostal");
            this.lblCustomerPostal.Name = "lblCustomerPostal";
            // 
            // lblCustomerAddress
            // 
            resources.ApplyResources(this.lblCustomerAddress, "lblCustomerAddress");
            this.lblCustomerAddress.Name = "lblCustomerAddress";
            // 
            // chkIncludeCustomerInfo
            // 
            resources.ApplyResources(this.chkIncludeCustomerInfo, "chkIncludeCustomerInfo");
            this.chkIncludeCustomerInfo.Name = "chkIncludeCustomerInfo";
            this.chkIncludeCustomerInfo.UseVisualStyleBackColor = true;
            this.chkIncludeCustomerInfo.CheckedChanged += new System.EventHandler(this.chkIncludeCustomerInfo_CheckedChanged);
            // 
            // chkIncludeCustomerLogo
            // 
            resources.ApplyResources(this.chkIncludeCustomerLogo, "chkIncludeCustomerLogo");
            this.chkIncludeCustomerLogo.Name = "chkIncludeCustomerLogo";
            this.chkIncludeCustomerLogo.UseVisualStyleBackColor = true;
            this.chkIncludeCustomerLogo.CheckedChanged += new System.EventHandler(this.chkIncludeCustomerLogo_CheckedChanged);
            // 
            // txtCustomerEmail
            // 
            resources.ApplyResources(this.txtCustomerEmail, "txtCustomerEmail");
            this.txtCustomerEmail.Name = "txtCustomerEmail";
            // 
            // lblCustomerEmail
            // 
            resources.ApplyResources(this.lblCustomerEmail, "lblCustomerEmail");
            this.lblCustomerEmail.Name = "lblCustomerEmail";
            // 
            // txtCustomerAddress
            // 
            resources.ApplyResources(this.txtCustomerAddress, "txtCustomerAddress");
            this.txtCustomerAddress.Name = "txtCustomerAddress";
            // 
            // tabProjectInfo
            // 
            resources.ApplyResources(this.tabProjectInfo, "tabProjectInfo");
            this.tabProjectInfo.Controls.Add(this.chkIncludePreparedBy);
            this.tabProjectInfo.Controls.Add(this.chkIncludeJobDescription);
            this.tabProjectInfo.Controls.Add(this.chkIncludeTestBy);
            this.tabProjectInfo.Controls.Add(this.chkIncludeCableType);
            this.tabProjectInfo.Controls.Add(this.chkIncludeCableID);
            this.tabProjectInfo.Controls.Add(this.chkIncludeFarSite);
            this.tabProjectInfo.Controls.Add(this.chkIncludeTestSite);
            this.tabProjectInfo.Controls.Add(this.txtTester);
            this.tabProjectInfo.Controls.Add(this.txtCableID);
            this.tabProjectInfo.Controls.Add(this.txtCableType);
            this.tabProjectInfo.Controls.Add(this.txtTestSite);
            this.tabProjectInfo.Controls.Add(this.txtFarSite);
            this.tabProjectInfo.Controls.Add(this.txtJobDescription);
            this.tabProjectInfo.Controls.Add(this.dateAwardDate);
            this.tabProjectInfo.Controls.Add(this.txtProjectManager);
            this.tabProjectInfo.Controls.Add(this.txtPreparedBy);
            this.tabProjectInfo.Controls.Add(this.txtTestPhase);
            this.tabProjectInfo.Controls.Add(this.chkIncludeContractNum);
            this.tabProjectInfo.Controls.Add(this.txtPONumber);
            this.tabProjectInfo.Controls.Add(this.chkIncludeAwardDate);
            this.tabProjectInfo.Controls.Add(this.chkIncludeProjectManager);
            this.tabProjectInfo.Controls.Add(this.chkIncludeTestPhase);
            this.tabProjectInfo.Name = "tabProjectInfo";
            this.tabProjectInfo.UseVisualStyleBackColor = true;
            // 
            // chkIncludePreparedBy
            // 
            resources.ApplyResources(this.chkIncludePreparedBy, "chkIncludePreparedBy");
            this.chkIncludePreparedBy.Name = "chkIncludePreparedBy";
            this.chkIncludePreparedBy.UseVisualStyleBackColor = true;
            this.chkIncludePreparedBy.CheckedChanged += new System.EventHandler(this.chkIncludePreparedBy_CheckedChanged);
            // 
            // chkIncludeJobDescription
            // 
            resources.ApplyResources(this.chkIncludeJobDescription, "chkIncludeJobDescription");
            this.chkIncludeJobDescription.Name = "chkIncludeJobDescription";
            this.chkIncludeJobDescription.UseVisualStyleBackColor = true;
            this.chkIncludeJobDescription.CheckedChanged += new System.EventHandler(this.chkJobDescription_CheckedChanged);
            // 
            // chkIncludeTestBy
            // 
            resources.ApplyResources(this.chkIncludeTestBy, "chkIncludeTestBy");
            this.chkIncludeTestBy.Name = "chkIncludeTestBy";
            this.chkIncludeTestBy.UseVisualStyleBackColor = true;
            this.chkIncludeTestBy.CheckedChanged += new System.EventHandler(this.chkIncludeTestBy_CheckedChanged);
            // 
            // chkIncludeCableType
            // 
            resources.ApplyResources(this.chkIncludeCableType, "chkIncludeCableType");
            this.chkIncludeCableType.Name = "chkIncludeCableType";
            this.chkIncludeCableType.UseVisualStyleBackColor = true;
            this.chkIncludeCableType.CheckedChanged += new System.EventHandler(this.chkIncludeCableType_CheckedChanged);
            // 
            // chkIncludeCableID
            // 
            resources.ApplyResources(this.chkIncludeCableID, "chkIncludeCableID");
            this.chkIncludeCableID.Name = "chkIncludeCableID";
            this.chkIncludeCableID.UseVisualStyleBackColor = true;
            this.chkIncludeCableID.CheckedChanged += new System.EventHandler(this.chkIncludeCableID_CheckedChanged);
            // 
            // chkIncludeFarSite
            // 
            resources.ApplyResources(this.chkIncludeFarSite, "chkIncludeFarSite");
            this.chkIncludeFarSite.Name = "chkIncludeFarSite";
            this.chkIncludeFarSite.UseVisualStyleBackColor = true;
            this.chkIncludeFarSite.CheckedChanged += new System.EventHandler(this.chkIncludeFarSite_CheckedChanged);
            // 
            // chkIncludeTestSite
            // 
            resources.ApplyResources(this.chkIncludeTestSite, "chkIncludeTestSite");
            this.chkIncludeTestSite.Name = "chkIncludeTestSite";
            this.chkIncludeTestSite.UseVisualStyleBackColor = true;
            this.chkIncludeTestSite.CheckedChanged += new System.EventHandler(this.chkIncludeTestSite_CheckedChanged);
            // 
            // txtTester
            // 
            resources.ApplyResources(this.txtTester, "txtTester");
            this.txtTester.Name = "txtTester";
            // 
            // txtCableID
            // 
            resources.ApplyResources(this.txtCableID, "txtCableID");
            this.txtCableID.Name = "txtCableID";
            // 
            // txtCableType
            // 
            resources.ApplyResources(this.txtCableType, "txtCableType");
            this.txtCableType.Name = "txtCableType";
            // 
            // txtTestSite
            // 
            resources.ApplyResources(this.txtTestSite, "txtTestSite");
            this.txtTestSite.Name = "txtTestSite";
            // 
            // txtFarSite
            // 
            resources.ApplyResources(this.txtFarSite, "txtFarSite");
            this.txtFarSite.Name = "txtFarSite";
            // 
            // txtJobDescription
            // 
            resources.ApplyResources(this.txtJobDescription, "txtJobDescription");
            this.txtJobDescription.Name = "txtJobDescription";
            // 
            // dateAwardDate
            // 
            resources.ApplyResources(this.dateAwardDate, "dateAwardDate");
            this.dateAwardDate.Name = "dateAwardDate";
            // 
            // txtProjectManager
            // 
            resources.ApplyResources(this.txtProjectManager, "txtProjectManager");
            this.txtProjectManager.Name = "txtProjectManager";
            // 
            // txtPreparedBy
            // 
            resources.ApplyResources(this.txtPreparedBy, "txtPreparedBy");
            this.txtPreparedBy.Name = "txtPreparedBy";
            // 
            // txtTestPhase
            // 
            resources.ApplyResources(this.txtTestPhase, "txtTestPhase");
            this.txtTestPhase.Name = "txtTestPhase";
            // 
            // chkIncludeContractNum
            // 
            resources.ApplyResources(this.chkIncludeContractNum, "chkIncludeContractNum");
            this.chkIncludeContractNum.Name = "chkIncludeContractNum";
            this.chkIncludeContractNum.UseVisualStyleBackColor = true;
            this.chkIncludeContractNum.CheckedChanged += new System.EventHandler(this.chkIncludePO_CheckedChanged);
            // 
            // txtPONumber
            // 
            resources.ApplyResources(this.txtPONumber, "txtPONumber");
            this.txtPONumber.Name = "txtPONumber";
            // 
            // chkIncludeAwardDate
            // 
            resources.ApplyResources(this.chkIncludeAwardDate, "chkIncludeAwardDate");
            this.chkIncludeAwardDate.Name = "chkIncludeAwardDate";
            this.chkIncludeAwardDate.UseVisualStyleBackColor = true;
            this.chkIncludeAwardDate.CheckedChanged += new System.EventHandler(this.chkIncludeAwardDate_CheckedChanged);
            // 
            // chkIncludeProjectManager
            // 
            resources.ApplyResources(this.chkIncludeProjectManager, "chkIncludeProjectManager");
            this.chkIncludeProjectManager.Name = "chkIncludeProjectManager";
            this.chkIncludeProjectManager.UseVisualStyleBackColor = true;
            this.chkIncludeProjectManager.CheckedChanged += new System.EventHandler(this.chkIncludeProjectNum_CheckedChanged);
            // 
            // chkIncludeTestPhase
            // 
            resources.ApplyResources(this.chkIncludeTestPhase, "chkIncludeTestPhase");
            this.chkIncludeTestPhase.Name = "chkIncludeTestPhase";
            this.chkIncludeTestPhase.UseVisualStyleBackColor = true;
            this.chkIncludeTestPhase.CheckedChanged += new System.EventHandler(this.chkIncludeTestPhase_CheckedChanged);
            // 
            // chkIncludeSignature
            // 
            resources.ApplyResources(this.chkIncludeSignature, "chkIncludeSignature");
            this.chkIncludeSignature.Name = "chkIncludeSignature";
            this.chkIncludeSignature.UseVisualStyleBackColor = true;
            // 
            // CoverSetupDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tabCoverPageInfo);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.chkIncludeSignature);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CoverSetupDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.tabCoverPageInfo.ResumeLayout(false);
            this.tabPreparerInfo.ResumeLayout(false);
            this.tabPreparerInfo.PerformLayout();
            this.grpPreparerLogoSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxPreparerLogo)).EndInit();
            this.grpPreparerLogo.ResumeLayout(false);
            this.grpPreparerLogo.PerformLayout();
            this.tabCustomerInfo.ResumeLayout(false);
            this.tabCustomerInfo.PerformLayout();
            this.grpCustomerLogoSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxCustomerLogo)).EndInit();
            this.grpCustomerLogo.ResumeLayout(false);
            this.grpCustomerLogo.PerformLayout();
            this.tabProjectInfo.ResumeLayout(false);
            this.tabProjectInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TabControl tabCoverPageInfo;
        private System.Windows.Forms.TabPage tabPreparerInfo;
        private System.Windows.Forms.GroupBox grpPreparerLogo;
        private System.Windows.Forms.RadioButton radPrepLogoRight;
        private System.Windows.Forms.RadioButton radPrepLogoLeft;
        private System.Windows.Forms.RadioButton radPrepLogoMiddle;
        private System.Windows.Forms.Label lblPreparerContact;
        private System.Windows.Forms.TextBox txtPreparerContact;
        private System.Windows.Forms.CheckBox chkIncludePreparerLogo;
        private System.Windows.Forms.CheckBox chkIncludePreparer;
        private System.Windows.Forms.Button btnBrowsePreparerLogo;
        private System.Windows.Forms.PictureBox pbxPreparerLogo;
        private System.Windows.Forms.Label lblPreparerPostalCode;
        private System.Windows.Forms.Label lblPreparerEmail;
        private System.Windows.Forms.Label lblPreparerPhone;
        private System.Windows.Forms.Label lblPreparerCountry;
        private System.Windows.Forms.Label lblPreparerState;
        private System.Windows.Forms.Label lblPreparerCity;
        private System.Windows.Forms.Label lblPreparerAddress;
        private System.Windows.Forms.TextBox txtPreparerEmail;
        private System.Windows.Forms.TextBox txtPreparerPhone;
        private System.Windows.Forms.TextBox txtPreparerCountry;
        private System.Windows.Forms.TextBox txtPreparerPostalCode;
        private System.Windows.Forms.TextBox txtPreparerState;
        private System.Windows.Forms.TextBox txtPreparerCity;
        private System.Windows.Forms.TextBox txtPreparerAddress;
        private System.Windows.Forms.TextBox txtPreparerName;
        private System.Windows.Forms.Label lblPreparerName;
        private System.Windows.Forms.TabPage tabCustomerInfo;
        private System.Windows.Forms.TabPage tabProjectInfo;
        private System.Windows.Forms.GroupBox grpCustomerLogo;
        private System.Windows.Forms.RadioButton radCustLogoRight;
        private System.Windows.Forms.RadioButton radCustLogoLeft;
        private System.Windows.Forms.RadioButton radCustLogoMiddle;
        private System.Windows.Forms.PictureBox pbxCustomerLogo;
        private System.Windows.Forms.TextBox txtCustomerPostalCode;
        private System.Windows.Forms.Label lblCustomerState;
        private System.Windows.Forms.Label lblContactName;
        private System.Windows.Forms.Label lblCustomerCountry;
        private System.Windows.Forms.TextBox txtCustomerState;
        private System.Windows.Forms.Label lblCustomerName;
        private System.Windows.Forms.TextBox txtCustomerCountry;
        private System.Windows.Forms.Label lblCustomerCity;
        private System.Windows.Forms.Button btnBrowseCustomerLogo;
        private System.Windows.Forms.TextBox txtCustomerContact;
        private System.Windows.Forms.TextBox txtCustomerPhone;
        private System.Windows.Forms.Label lblCustomerPhone;
        private System.Windows.Forms.TextBox txtCustomerCity;
        private System.Windows.Forms.TextBox txtCustomerName;
        private System.Windows.Forms.Label lblCustomerPostal;
        private System.Windows.Forms.Label lblCustomerAddress;
        private System.Windows.Forms.CheckBox chkIncludeCustomerInfo;
        private System.Windows.Forms.CheckBox chkIncludeCustomerLogo;
        private System.Windows.Forms.TextBox txtCustomerEmail;
        private System.Windows.Forms.Label lblCustomerEmail;
        private System.Windows.Forms.TextBox txtCustomerAddress;
        private System.Windows.Forms.CheckBox chkIncludeSignature;
        private System.Windows.Forms.TextBox txtJobDescription;
        private System.Windows.Forms.DateTimePicker dateAwardDate;
        private System.Windows.Forms.TextBox txtProjectManager;
        private System.Windows.Forms.TextBox txtPreparedBy;
        private System.Windows.Forms.TextBox txtTestPhase;
        private System.Windows.Forms.CheckBox chkIncludeContractNum;
        private System.Windows.Forms.TextBox txtPONumber;
        private System.Windows.Forms.CheckBox chkIncludeAwardDate;
        private System.Windows.Forms.CheckBox chkIncludeProjectManager;
        private System.Windows.Forms.CheckBox chkIncludeTestPhase;
        private System.Windows.Forms.TextBox txtTester;
        private System.Windows.Forms.TextBox txtCableID;
        private System.Windows.Forms.TextBox txtCableType;
        private System.Windows.Forms.TextBox txtTestSite;
        private System.Windows.Forms.TextBox txtFarSite;
        private System.Windows.Forms.GroupBox grpPreparerLogoSelect;
        private System.Windows.Forms.GroupBox grpCustomerLogoSelect;
        private System.Windows.Forms.CheckBox chkIncludeTestSite;
        private System.Windows.Forms.CheckBox chkIncludeTestBy;
        private System.Windows.Forms.CheckBox chkIncludeCableType;
        private System.Windows.Forms.CheckBox chkIncludeCableID;
        private System.Windows.Forms.CheckBox chkIncludeFarSite;
        private System.Windows.Forms.Label lblPreparerTitle;
        private System.Windows.Forms.TextBox txtPreparerTitle;
        private System.Windows.Forms.Label lblTitleCustomer;
        private System.Windows.Forms.TextBox txtCustomerTitle;
        private System.Windows.Forms.CheckBox chkIncludePreparedBy;
        private System.Windows.Forms.CheckBox chkIncludeJobDescription;
    }
}
