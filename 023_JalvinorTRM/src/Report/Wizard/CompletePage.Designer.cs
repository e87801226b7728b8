using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinToolTip;
using Jalvinor.TRM.TRMPreview;

namespace Jalvinor.TRM.Report.Wizard
{
    partial class CompletePage
    {
        #region Object Components

        #region Windows Forms Designer Generated Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompletePage));
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo4 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to save the report as a PDF file.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to select a printer and print the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to enlarge the report to see it more clearly.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to return to select different data for the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo5 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("This is the preview of the report using the selected results data, text entered " +
                    "on previous screens, and the selectd templates. The arrows below can be used to" +
                    " page through the report.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
            this.btnSavePDF = new Infragistics.Win.Misc.UltraButton();
            this.btnPrint = new Infragistics.Win.Misc.UltraButton();
            this.btnEnlarge = new Infragistics.Win.Misc.UltraButton();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.btnStartOver = new Infragistics.Win.Misc.UltraButton();
            this.lPreview = new Infragistics.Win.Misc.UltraLabel();
            this.trmPreview = new Jalvinor.TRM.TRMPreview.TRMPreviewCtl();
            this.CompletePageToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.rightPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Sidebar
            // 
            this.Sidebar.BackgroundImage = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Sidebar;
            resources.ApplyResources(this.Sidebar, "Sidebar");
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.lPreview);
            this.rightPanel.Controls.Add(this.btnStartOver);
            this.rightPanel.Controls.Add(this.btnEnlarge);
            this.rightPanel.Controls.Add(this.btnPrint);
            this.rightPanel.Controls.Add(this.btnSavePDF);
            this.rightPanel.Controls.Add(this.trmPreview);
            resources.ApplyResources(this.rightPanel, "rightPanel");
            // 
            // btnSavePDF
            // 
            resources.ApplyResources(this.btnSavePDF, "btnSavePDF");
            this.btnSavePDF.Name = "btnSavePDF";
            resources.ApplyResources(ultraToolTipInfo4, "ultraToolTipInfo4");
            this.CompletePageToolTipMgr.SetUltraToolTip(this.btnSavePDF, ultraToolTipInfo4);
            this.btnSavePDF.Click += new System.EventHandler(this.btnSavePDF_Click);
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            resources.ApplyResources(ultraToolTipInfo3, "ultraToolTipInfo3");
            this.CompletePageToolTipMgr.SetUltraToolTip(this.btnPrint, ultraToolTipInfo3);
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnEnlarge
            // 
            resources.ApplyResources(this.btnEnlarge, "btnEnlarge");
            this.btnEnlarge.Name = "btnEnlarge";
            resources.ApplyResources(ultraToolTipInfo2, "ultraToolTipInfo2");
            this.CompletePageToolTipMgr.SetUltraToolTip(this.btnEnlarge, ultraToolTipInfo2);
            this.btnEnlarge.Click += new System.EventHandler(this.btnEnlarge_Click);
            // 
            // printDialog
            // 
            this.printDialog.UseEXDialog = true;
            // 
            // btnStartOver
            // 
            resources.ApplyResources(this.btnStartOver, "btnStartOver");
            this.btnStartOver.Name = "btnStartOver";
            resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
            this.CompletePageToolTipMgr.SetUltraToolTip(this.btnStartOver, ultraToolTipInfo1);
            this.btnStartOver.Click += new System.EventHandler(this.btnStartOver_Click);
            // 
            // lPreview
            // 
            resources.ApplyResources(this.lPreview, "lPreview");
            this.lPreview.Name = "lPreview";
            // 
            // trmPreview
            // 
            this.trmPreview.AllowZoom = true;
            resources.ApplyResources(this.trmPreview, "trmPreview");
            this.trmPreview.ButtonStyle = Jalvinor.TRM.TRMPreview.TRMPreviewCtl.eButtonStyles.AllButPrevCopyNext;
            this.trmPreview.Name = "trmPreview";
            this.trmPreview.ShowScrollbars = false;
            resources.ApplyResources(ultraToolTipInfo5, "ultraToolTipInfo5");
            this.CompletePageToolTipMgr.SetUltraToolTip(this.trmPreview, ultraToolTipInfo5);
            this.trmPreview.DoubleClick += new System.EventHandler(this.trmPreview_DoubleClick);
            // 
            // CompletePage
            // 
            this.CompletePageToolTipMgr.ContainingControl = this;
            this.CompletePageToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.BalloonTip;
            this.Name = "CompletePage";
            resources.ApplyResources(this, "$this");
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CompletePage_SetActive);
            this.rightPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion Object Components


        #region Class Data
        private System.ComponentModel.IContainer components = null;
        private TRMPreviewCtl trmPreview;
        private System.Windows.Forms.SaveFileDialog dlgSaveFile;
        private Infragistics.Win.Misc.UltraButton btnPrint;
        private Infragistics.Win.Misc.UltraButton btnSavePDF;
        private Infragistics.Win.Misc.UltraButton btnEnlarge;
        private System.Windows.Forms.PrintDialog printDialog;
        private Infragistics.Win.Misc.UltraButton btnStartOver;
        private Infragistics.Win.Misc.UltraLabel lPreview;


        private UltraToolTipManager CompletePageToolTipMgr;
        #endregion Class Data

    }
}
