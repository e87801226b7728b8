namespace Jalvinor.TRM.OPMEdit
{
	partial class OPMEditor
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPMEditor));
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.opmDestination = new Jalvinor.TRM.OPMEdit.OPMEdit2();
			this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.label1 = new System.Windows.Forms.Label();
			this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.opmSource = new Jalvinor.TRM.OPMEdit.OPMEdit2();
			this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.destinationTabs = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.destinationSplitter = new System.Windows.Forms.Splitter();
			this.sourceTabs = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage2 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.pnlButtonBar = new System.Windows.Forms.Panel();
			this.btnAddSource = new System.Windows.Forms.Button();
			this.btnReorg = new System.Windows.Forms.Button();
			this.ultraTabPageControl1.SuspendLayout();
			this.ultraTabPageControl3.SuspendLayout();
			this.ultraTabPageControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.destinationTabs)).BeginInit();
			this.destinationTabs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sourceTabs)).BeginInit();
			this.sourceTabs.SuspendLayout();
			this.pnlButtonBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraTabPageControl1
			// 
			this.ultraTabPageControl1.Controls.Add(this.opmDestination);
			resources.ApplyResources(this.ultraTabPageControl1, "ultraTabPageControl1");
			this.ultraTabPageControl1.Name = "ultraTabPageControl1";
			// 
			// opmDestination
			// 
			this.opmDestination.BackupCreated = "";
			this.opmDestination.DataChanged = false;
			resources.ApplyResources(this.opmDestination, "opmDestination");
			this.opmDestination.Key = "634000966782826888";
			this.opmDestination.Name = "opmDestination";
			this.opmDestination.ReadOnly = false;
			this.opmDestination.Report = null;
			// 
			// ultraTabPageControl3
			// 
			this.ultraTabPageControl3.Controls.Add(this.label1);
			resources.ApplyResources(this.ultraTabPageControl3, "ultraTabPageControl3");
			this.ultraTabPageControl3.Name = "ultraTabPageControl3";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ultraTabPageControl2
			// 
			this.ultraTabPageControl2.Controls.Add(this.opmSource);
			resources.ApplyResources(this.ultraTabPageControl2, "ultraTabPageControl2");
			this.ultraTabPageControl2.Name = "ultraTabPageControl2";
			// 
			// opmSource
			// 
			this.opmSource.BackupCreated = "";
			this.opmSource.DataChanged = false;
			resources.ApplyResources(this.opmSource, "opmSource");
			this.opmSource.Key = "634000966784233561";
			this.opmSource.Name = "opmSource";
			this.opmSource.ReadOnly = false;
			this.opmSource.Report = null;
			// 
			// ultraTabPageControl4
			// 
			resources.ApplyResources(this.ultraTabPageControl4, "ultraTabPageControl4");
			this.ultraTabPageControl4.Name = "ultraTabPageControl4";
			// 
			// destinationTabs
			// 
			this.destinationTabs.Controls.Add(this.ultraTabSharedControlsPage1);
			this.destinationTabs.Controls.Add(this.ultraTabPageControl1);
			this.destinationTabs.Controls.Add(this.ultraTabPageControl3);
			resources.ApplyResources(this.destinationTabs, "destinationTabs");
			this.destinationTabs.Name = "destinationTabs";
			this.destinationTabs.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.destinationTabs.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.VisualStudio;
			ultraTab1.TabPage = this.ultraTabPageControl1;
			resources.ApplyResources(ultraTab1, "ultraTab1");
			ultraTab3.Key = "AddDestination";
			ultraTab3.TabPage = this.ultraTabPageControl3;
			resources.ApplyResources(ultraTab3, "ultraTab3");
			this.destinationTabs.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab3});
			this.destinationTabs.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
			this.destinationTabs.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.destinationTabs_SelectedTabChanged);
			// 
			// ultraTabSharedControlsPage1
			// 
			resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			// 
			// destinationSplitter
			// 
			this.destinationSplitter.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources(this.destinationSplitter, "destinationSplitter");
			this.destinationSplitter.Name = "destinationSplitter";
			this.destinationSplitter.TabStop = false;
			// 
			// sourceTabs
			// 
			this.sourceTabs.Controls.Add(this.ultraTabSharedControlsPage2);
			this.sourceTabs.Controls.Add(this.ultraTabPageControl2);
			this.sourceTabs.Controls.Add(this.ultraTabPageControl4);
			resources.ApplyResources(this.sourceTabs, "sourceTabs");
			this.sourceTabs.Name = "sourceTabs";
			this.sourceTabs.SharedControlsPage = this.ultraTabSharedControlsPage2;
			this.sourceTabs.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.VisualStudio;
			ultraTab2.TabPage = this.ultraTabPageControl2;
			resources.ApplyResources(ultraTab2, "ultraTab2");
			ultraTab4.Key = "AddSource";
			ultraTab4.TabPage = this.ultraTabPageControl4;
			resources.ApplyResources(ultraTab4, "ultraTab4");
			ultraTab4.Visible = false;
			this.sourceTabs.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab2,
            ultraTab4});
			this.sourceTabs.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
			this.sourceTabs.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.sourceTabs_SelectedTabChanged);
			// 
			// ultraTabSharedControlsPage2
			// 
			resources.ApplyResources(this.ultraTabSharedControlsPage2, "ultraTabSharedControlsPage2");
			this.ultraTabSharedControlsPage2.Name = "ultraTabSharedControlsPage2";
			// 
			// pnlButtonBar
			// 
			this.pnlButtonBar.Controls.Add(this.btnAddSource);
			this.pnlButtonBar.Controls.Add(this.btnReorg);
			resources.ApplyResources(this.pnlButtonBar, "pnlButtonBar");
			this.pnlButtonBar.Name = "pnlButtonBar";
			// 
			// btnAddSource
			// 
			resources.ApplyResources(this.btnAddSource, "btnAddSource");
			this.btnAddSource.Name = "btnAddSource";
			this.btnAddSource.UseVisualStyleBackColor = true;
			this.btnAddSource.Click += new System.EventHandler(this.btnAddSource_Click);
			// 
			// btnReorg
			// 
			resources.ApplyResources(this.btnReorg, "btnReorg");
			this.btnReorg.Name = "btnReorg";
			this.btnReorg.UseVisualStyleBackColor = true;
			this.btnReorg.Click += new System.EventHandler(this.btnReorg_Click);
			// 
			// OPMEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.sourceTabs);
			this.Controls.Add(this.pnlButtonBar);
			this.Controls.Add(this.destinationSplitter);
			this.Controls.Add(this.destinationTabs);
			this.Name = "OPMEditor";
			this.ultraTabPageControl1.ResumeLayout(false);
			this.ultraTabPageControl3.ResumeLayout(false);
			this.ultraTabPageControl3.PerformLayout();
			this.ultraTabPageControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.destinationTabs)).EndInit();
			this.destinationTabs.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sourceTabs)).EndInit();
			this.sourceTabs.ResumeLayout(false);
			this.pnlButtonBar.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private Infragistics.Win.UltraWinTabControl.UltraTabControl destinationTabs;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
		private OPMEdit2 opmDestination;
		private System.Windows.Forms.Splitter destinationSplitter;
		private Infragistics.Win.UltraWinTabControl.UltraTabControl sourceTabs;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage2;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
		private OPMEdit2 opmSource;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel pnlButtonBar;
		private System.Windows.Forms.Button btnAddSource;
		private System.Windows.Forms.Button btnReorg;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
	}
}
