namespace Jalvinor.TRM.Report.Wizard
{
    partial class ProjectInformationPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectInformationPage));
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo17 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("A description of the job.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo21 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The contract or purchase order number associated with this job.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo20 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The test phase of the job that this report covers.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo19 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the Project Manager responsible for the job.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo18 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the person who prepared this report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo10 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the job or report that you would like to appear the project information in a template that includes that information.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo16 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the job or report that you would like to appear the project information in a template that includes that information.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo15 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("A description of the job.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo14 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The date the project or job was awarded or started.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo13 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The test phase of the job that this report covers.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo12 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the Project Manager responsible for the job.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo11 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The contract or purchase order number associated with this job.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo9 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The name of the person who prepared this report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo8 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The date the onsite project testing was completed.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.True);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo7 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The date the report is to be submitted to the end user.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo6 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The date the project or job was awarded or started.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo5 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The date the onsite project testing was completed.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo4 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The date the report is to be submitted to the end user.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The language used for report, which affects langauage and date formats", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The language used for report, which affects langauage and date formats", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to change the language used for report, which affects langauage and date formats", Infragistics.Win.ToolTipImage.Default, "", Infragistics.Win.DefaultableBoolean.Default);
            this.ContractPONumber = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.TestPhase = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ProjectManager = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.JobDescription = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.PreparedBy = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.JobName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lJobName = new Infragistics.Win.Misc.UltraLabel();
            this.lJobDescription = new Infragistics.Win.Misc.UltraLabel();
            this.lAwardDate = new Infragistics.Win.Misc.UltraLabel();
            this.lTestPhase = new Infragistics.Win.Misc.UltraLabel();
            this.lProjectManager = new Infragistics.Win.Misc.UltraLabel();
            this.lContractPONumber = new Infragistics.Win.Misc.UltraLabel();
            this.lPreparedBy = new Infragistics.Win.Misc.UltraLabel();
            this.lJobCompletionDate = new Infragistics.Win.Misc.UltraLabel();
            this.lDatePrepared = new Infragistics.Win.Misc.UltraLabel();
            this.ProjectInfoToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.AwardDate = new System.Windows.Forms.DateTimePicker();
            this.JobCompletionDate = new System.Windows.Forms.DateTimePicker();
            this.DatePrepared = new System.Windows.Forms.DateTimePicker();
            this.lReportLanguage = new Infragistics.Win.Misc.UltraLabel();
            this.ReportLanguage = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnChangeLanguage = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.ContractPONumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TestPhase)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.JobDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparedBy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.JobName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReportLanguage)).BeginInit();
            this.SuspendLayout();
            // 
            // Banner
            // 
            resources.ApplyResources(this.Banner, "Banner");
            this.Banner.Subtitle = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Enter_Project_Information;
            this.Banner.Title = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Job_Project;
            // 
            // ContractPONumber
            // 
            resources.ApplyResources(this.ContractPONumber, "ContractPONumber");
            this.ContractPONumber.Name = "ContractPONumber";
            resources.ApplyResources(ultraToolTipInfo21, "ultraToolTipInfo21");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.ContractPONumber, ultraToolTipInfo21);
            // 
            // TestPhase
            // 
            resources.ApplyResources(this.TestPhase, "TestPhase");
            this.TestPhase.Name = "TestPhase";
            resources.ApplyResources(ultraToolTipInfo20, "ultraToolTipInfo20");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.TestPhase, ultraToolTipInfo20);
            // 
            // ProjectManager
            // 
            resources.ApplyResources(this.ProjectManager, "ProjectManager");
            this.ProjectManager.Name = "ProjectManager";
            resources.ApplyResources(ultraToolTipInfo19, "ultraToolTipInfo19");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.ProjectManager, ultraToolTipInfo19);
            // 
            // JobDescription
            // 
            resources.ApplyResources(this.JobDescription, "JobDescription");
            this.JobDescription.Name = "JobDescription";
            resources.ApplyResources(ultraToolTipInfo17, "ultraToolTipInfo17");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.JobDescription, ultraToolTipInfo17);
            // 
            // PreparedBy
            // 
            resources.ApplyResources(this.PreparedBy, "PreparedBy");
            this.PreparedBy.Name = "PreparedBy";
            resources.ApplyResources(ultraToolTipInfo18, "ultraToolTipInfo18");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.PreparedBy, ultraToolTipInfo18);
            // 
            // JobName
            // 
            resources.ApplyResources(this.JobName, "JobName");
            this.JobName.Name = "JobName";
            resources.ApplyResources(ultraToolTipInfo10, "ultraToolTipInfo10");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.JobName, ultraToolTipInfo10);
            // 
            // lJobName
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.lJobName.Appearance = appearance1;
            resources.ApplyResources(this.lJobName, "lJobName");
            this.lJobName.Name = "lJobName";
            resources.ApplyResources(ultraToolTipInfo16, "ultraToolTipInfo16");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lJobName, ultraToolTipInfo16);
            // 
            // lJobDescription
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.lJobDescription.Appearance = appearance3;
            resources.ApplyResources(this.lJobDescription, "lJobDescription");
            this.lJobDescription.Name = "lJobDescription";
            resources.ApplyResources(ultraToolTipInfo15, "ultraToolTipInfo15");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lJobDescription, ultraToolTipInfo15);
            // 
            // lAwardDate
            // 
            resources.ApplyResources(appearance4, "appearance4");
            this.lAwardDate.Appearance = appearance4;
            resources.ApplyResources(this.lAwardDate, "lAwardDate");
            this.lAwardDate.Name = "lAwardDate";
            resources.ApplyResources(ultraToolTipInfo14, "ultraToolTipInfo14");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lAwardDate, ultraToolTipInfo14);
            // 
            // lTestPhase
            // 
            resources.ApplyResources(appearance5, "appearance5");
            this.lTestPhase.Appearance = appearance5;
            resources.ApplyResources(this.lTestPhase, "lTestPhase");
            this.lTestPhase.Name = "lTestPhase";
            resources.ApplyResources(ultraToolTipInfo13, "ultraToolTipInfo13");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lTestPhase, ultraToolTipInfo13);
            // 
            // lProjectManager
            // 
            resources.ApplyResources(appearance10, "appearance10");
            this.lProjectManager.Appearance = appearance10;
            resources.ApplyResources(this.lProjectManager, "lProjectManager");
            this.lProjectManager.Name = "lProjectManager";
            resources.ApplyResources(ultraToolTipInfo12, "ultraToolTipInfo12");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lProjectManager, ultraToolTipInfo12);
            // 
            // lContractPONumber
            // 
            resources.ApplyResources(appearance8, "appearance8");
            this.lContractPONumber.Appearance = appearance8;
            resources.ApplyResources(this.lContractPONumber, "lContractPONumber");
            this.lContractPONumber.Name = "lContractPONumber";
            resources.ApplyResources(ultraToolTipInfo11, "ultraToolTipInfo11");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lContractPONumber, ultraToolTipInfo11);
            // 
            // lPreparedBy
            // 
            resources.ApplyResources(appearance9, "appearance9");
            this.lPreparedBy.Appearance = appearance9;
            resources.ApplyResources(this.lPreparedBy, "lPreparedBy");
            this.lPreparedBy.Name = "lPreparedBy";
            resources.ApplyResources(ultraToolTipInfo9, "ultraToolTipInfo9");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lPreparedBy, ultraToolTipInfo9);
            // 
            // lJobCompletionDate
            // 
            resources.ApplyResources(appearance6, "appearance6");
            this.lJobCompletionDate.Appearance = appearance6;
            resources.ApplyResources(this.lJobCompletionDate, "lJobCompletionDate");
            this.lJobCompletionDate.Name = "lJobCompletionDate";
            ultraToolTipInfo8.Enabled = Infragistics.Win.DefaultableBoolean.True;
            resources.ApplyResources(ultraToolTipInfo8, "ultraToolTipInfo8");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lJobCompletionDate, ultraToolTipInfo8);
            // 
            // lDatePrepared
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.lDatePrepared.Appearance = appearance2;
            resources.ApplyResources(this.lDatePrepared, "lDatePrepared");
            this.lDatePrepared.Name = "lDatePrepared";
            resources.ApplyResources(ultraToolTipInfo7, "ultraToolTipInfo7");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lDatePrepared, ultraToolTipInfo7);
            // 
            // ProjectInfoToolTipMgr
            // 
            this.ProjectInfoToolTipMgr.ContainingControl = this;
            this.ProjectInfoToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Office2007;
            // 
            // AwardDate
            // 
            this.AwardDate.Checked = false;
            this.AwardDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.AwardDate, "AwardDate");
            this.AwardDate.Name = "AwardDate";
            this.AwardDate.ShowCheckBox = true;
            resources.ApplyResources(ultraToolTipInfo6, "ultraToolTipInfo6");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.AwardDate, ultraToolTipInfo6);
            // 
            // JobCompletionDate
            // 
            this.JobCompletionDate.Checked = false;
            this.JobCompletionDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.JobCompletionDate, "JobCompletionDate");
            this.JobCompletionDate.Name = "JobCompletionDate";
            this.JobCompletionDate.ShowCheckBox = true;
            resources.ApplyResources(ultraToolTipInfo5, "ultraToolTipInfo5");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.JobCompletionDate, ultraToolTipInfo5);
            // 
            // DatePrepared
            // 
            this.DatePrepared.Checked = false;
            this.DatePrepared.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.DatePrepared, "DatePrepared");
            this.DatePrepared.Name = "DatePrepared";
            this.DatePrepared.ShowCheckBox = true;
            resources.ApplyResources(ultraToolTipInfo4, "ultraToolTipInfo4");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.DatePrepared, ultraToolTipInfo4);
            // 
            // lReportLanguage
            // 
            resources.ApplyResources(appearance7, "appearance7");
            this.lReportLanguage.Appearance = appearance7;
            resources.ApplyResources(this.lReportLanguage, "lReportLanguage");
            this.lReportLanguage.Name = "lReportLanguage";
            resources.ApplyResources(ultraToolTipInfo2, "ultraToolTipInfo2");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.lReportLanguage, ultraToolTipInfo2);
            // 
            // ReportLanguage
            // 
            resources.ApplyResources(this.ReportLanguage, "ReportLanguage");
            this.ReportLanguage.Name = "ReportLanguage";
            resources.ApplyResources(ultraToolTipInfo3, "ultraToolTipInfo3");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.ReportLanguage, ultraToolTipInfo3);
            // 
            // btnChangeLanguage
            // 
            resources.ApplyResources(this.btnChangeLanguage, "btnChangeLanguage");
            this.btnChangeLanguage.Name = "btnChangeLanguage";
            resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
            this.ProjectInfoToolTipMgr.SetUltraToolTip(this.btnChangeLanguage, ultraToolTipInfo1);
            this.btnChangeLanguage.Click += new System.EventHandler(this.btnChangeLanguage_Click);
            // 
            // ProjectInformationPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnChangeLanguage);
            this.Controls.Add(this.lReportLanguage);
            this.Controls.Add(this.ReportLanguage);
            this.Controls.Add(this.DatePrepared);
            this.Controls.Add(this.JobCompletionDate);
            this.Controls.Add(this.AwardDate);
            this.Controls.Add(this.lDatePrepared);
            this.Controls.Add(this.lJobCompletionDate);
            this.Controls.Add(this.lPreparedBy);
            this.Controls.Add(this.JobName);
            this.Controls.Add(this.lContractPONumber);
            this.Controls.Add(this.lProjectManager);
            this.Controls.Add(this.lTestPhase);
            this.Controls.Add(this.lAwardDate);
            this.Controls.Add(this.lJobDescription);
            this.Controls.Add(this.lJobName);
            this.Controls.Add(this.JobDescription);
            this.Controls.Add(this.PreparedBy);
            this.Controls.Add(this.ProjectManager);
            this.Controls.Add(this.TestPhase);
            this.Controls.Add(this.ContractPONumber);
            this.Name = "ProjectInformationPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.ProjectInformationPage_SetActive);
            this.Controls.SetChildIndex(this.ContractPONumber, 0);
            this.Controls.SetChildIndex(this.TestPhase, 0);
            this.Controls.SetChildIndex(this.ProjectManager, 0);
            this.Controls.SetChildIndex(this.PreparedBy, 0);
            this.Controls.SetChildIndex(this.JobDescription, 0);
            this.Controls.SetChildIndex(this.lJobName, 0);
            this.Controls.SetChildIndex(this.lJobDescription, 0);
            this.Controls.SetChildIndex(this.lAwardDate, 0);
            this.Controls.SetChildIndex(this.lTestPhase, 0);
            this.Controls.SetChildIndex(this.lProjectManager, 0);
            this.Controls.SetChildIndex(this.lContractPONumber, 0);
            this.Controls.SetChildIndex(this.JobName, 0);
            this.Controls.SetChildIndex(this.lPreparedBy, 0);
            this.Controls.SetChildIndex(this.lJobCompletionDate, 0);
            this.Controls.SetChildIndex(this.lDatePrepared, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.AwardDate, 0);
            this.Controls.SetChildIndex(this.JobCompletionDate, 0);
            this.Controls.SetChildIndex(this.DatePrepared, 0);
            this.Controls.SetChildIndex(this.ReportLanguage, 0);
            this.Controls.SetChildIndex(this.lReportLanguage, 0);
            this.Controls.SetChildIndex(this.btnChangeLanguage, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ContractPONumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TestPhase)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.JobDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreparedBy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.JobName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReportLanguage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraTextEditor ContractPONumber;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor TestPhase;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ProjectManager;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor JobDescription;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor PreparedBy;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor JobName;
        private Infragistics.Win.Misc.UltraLabel lJobName;
        private Infragistics.Win.Misc.UltraLabel lJobDescription;
        private Infragistics.Win.Misc.UltraLabel lAwardDate;
        private Infragistics.Win.Misc.UltraLabel lTestPhase;
        private Infragistics.Win.Misc.UltraLabel lProjectManager;
        private Infragistics.Win.Misc.UltraLabel lContractPONumber;
        private Infragistics.Win.Misc.UltraLabel lPreparedBy;
        private Infragistics.Win.Misc.UltraLabel lJobCompletionDate;
        private Infragistics.Win.Misc.UltraLabel lDatePrepared;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ProjectInfoToolTipMgr;
        private System.Windows.Forms.DateTimePicker DatePrepared;
        private System.Windows.Forms.DateTimePicker JobCompletionDate;
        private System.Windows.Forms.DateTimePicker AwardDate;
        private Infragistics.Win.Misc.UltraButton btnChangeLanguage;
        private Infragistics.Win.Misc.UltraLabel lReportLanguage;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ReportLanguage;
    }
}
