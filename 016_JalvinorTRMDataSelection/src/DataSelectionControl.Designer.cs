using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace Jalvinor.TRM.DataSelection
{
	partial class DataSelectionControl
	{
		private IContainer components = null;
		private Jalvinor.Windows.Controls.ResultsManager.ResultsManager2 resultsManager;
		private System.Windows.Forms.Splitter splitter1;
		private Jalvinor.TRM.TRMPreview.TRMPreviewCtl trmPreview;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DataSelectionControl));
			this.resultsManager = new Jalvinor.Windows.Controls.ResultsManager.ResultsManager2();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.trmPreview = new Jalvinor.TRM.TRMPreview.TRMPreviewCtl();
			this.SuspendLayout();
			// 
			// resultsManager
			// 
			resources.ApplyResources(this.resultsManager, "resultsManager");
			this.resultsManager.NodeSelected += new System.EventHandler<Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs>(this.resultsManager_NodeSelected);
			this.resultsManager.NodeDoubleClicked += new System.EventHandler<Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs>(this.resultsManager_NodeDoubleClicked);
			this.resultsManager.FiberItemSelected += new System.EventHandler<Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs>(this.resultsManager_FiberItemSelected);
			// 
			// splitter1
			// 
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// trmPreview
			// 
			this.trmPreview.AllowZoom = true;
			this.trmPreview.ButtonStyle = Jalvinor.TRM.TRMPreview.TRMPreviewCtl.eButtonStyles.ForFindControl;
			resources.ApplyResources(this.trmPreview, "trmPreview");
			this.trmPreview.Name = "trmPreview";
			this.trmPreview.ShowScrollbars = false;
			// 
			// DataSelectionControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.trmPreview);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.resultsManager);
			this.Name = "DataSelectionControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.DataSelectionControl_Load);
			this.ResumeLayout(false);
		}
	}
}
