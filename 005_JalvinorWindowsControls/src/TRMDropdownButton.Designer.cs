namespace Jalvinor.Windows.Controls
{
    partial class TRMDropdownButton
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TRMDropdownButton));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.batchEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oLTSEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oPMEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportWizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceViewerSMAZToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceViewerSMZAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceViewerMMAZToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceViewerMMZAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endViewerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.batchEditToolStripMenuItem,
            this.traceEditorToolStripMenuItem,
            this.oLTSEditorToolStripMenuItem,
            this.oPMEditorToolStripMenuItem,
            this.reportWizardToolStripMenuItem,
            this.traceViewerSMAZToolStripMenuItem,
            this.traceViewerSMZAToolStripMenuItem,
            this.traceViewerMMAZToolStripMenuItem,
            this.traceViewerMMZAToolStripMenuItem,
            this.endViewerToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // batchEditToolStripMenuItem
            // 
            this.batchEditToolStripMenuItem.Name = "batchEditToolStripMenuItem";
            resources.ApplyResources(this.batchEditToolStripMenuItem, "batchEditToolStripMenuItem");
            this.batchEditToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // traceEditorToolStripMenuItem
            // 
            this.traceEditorToolStripMenuItem.Name = "traceEditorToolStripMenuItem";
            resources.ApplyResources(this.traceEditorToolStripMenuItem, "traceEditorToolStripMenuItem");
            this.traceEditorToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // oLTSEditorToolStripMenuItem
            // 
            this.oLTSEditorToolStripMenuItem.Name = "oLTSEditorToolStripMenuItem";
            resources.ApplyResources(this.oLTSEditorToolStripMenuItem, "oLTSEditorToolStripMenuItem");
            this.oLTSEditorToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // oPMEditorToolStripMenuItem
            // 
            this.oPMEditorToolStripMenuItem.Name = "oPMEditorToolStripMenuItem";
            resources.ApplyResources(this.oPMEditorToolStripMenuItem, "oPMEditorToolStripMenuItem");
            this.oPMEditorToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // reportWizardToolStripMenuItem
            // 
            this.reportWizardToolStripMenuItem.Name = "reportWizardToolStripMenuItem";
            resources.ApplyResources(this.reportWizardToolStripMenuItem, "reportWizardToolStripMenuItem");
            this.reportWizardToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // traceViewerSMAZToolStripMenuItem
            // 
            this.traceViewerSMAZToolStripMenuItem.Name = "traceViewerSMAZToolStripMenuItem";
            resources.ApplyResources(this.traceViewerSMAZToolStripMenuItem, "traceViewerSMAZToolStripMenuItem");
            this.traceViewerSMAZToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // traceViewerSMZAToolStripMenuItem
            // 
            this.traceViewerSMZAToolStripMenuItem.Name = "traceViewerSMZAToolStripMenuItem";
            resources.ApplyResources(this.traceViewerSMZAToolStripMenuItem, "traceViewerSMZAToolStripMenuItem");
            this.traceViewerSMZAToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // traceViewerMMAZToolStripMenuItem
            // 
            this.traceViewerMMAZToolStripMenuItem.Name = "traceViewerMMAZToolStripMenuItem";
            resources.ApplyResources(this.traceViewerMMAZToolStripMenuItem, "traceViewerMMAZToolStripMenuItem");
            this.traceViewerMMAZToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // traceViewerMMZAToolStripMenuItem
            // 
            this.traceViewerMMZAToolStripMenuItem.Name = "traceViewerMMZAToolStripMenuItem";
            resources.ApplyResources(this.traceViewerMMZAToolStripMenuItem, "traceViewerMMZAToolStripMenuItem");
            this.traceViewerMMZAToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // endViewerToolStripMenuItem
            // 
            this.endViewerToolStripMenuItem.Name = "endViewerToolStripMenuItem";
            resources.ApplyResources(this.endViewerToolStripMenuItem, "endViewerToolStripMenuItem");
            this.endViewerToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem batchEditToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oLTSEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oPMEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reportWizardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceViewerSMAZToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceViewerSMZAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceViewerMMAZToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceViewerMMZAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem endViewerToolStripMenuItem;
    }
}
