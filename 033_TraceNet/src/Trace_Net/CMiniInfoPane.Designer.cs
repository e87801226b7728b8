namespace Trace_Net
{
    partial class CMiniInfoPane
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CMiniInfoPane));
            this.grpTraceInfo = new System.Windows.Forms.GroupBox();
            this.txtFiber = new System.Windows.Forms.TextBox();
            this.txtCableID = new System.Windows.Forms.TextBox();
            this.txtWavelength = new System.Windows.Forms.TextBox();
            this.txtDate = new System.Windows.Forms.TextBox();
            this.lblFiber = new System.Windows.Forms.Label();
            this.lblCableID = new System.Windows.Forms.Label();
            this.lblWavelength = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.cTraceMiniGraph = new Jalvinor.Windows.Otdr.Controls.CTraceMiniGraph();
            this.grpTraceInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpTraceInfo
            // 
            resources.ApplyResources(this.grpTraceInfo, "grpTraceInfo");
            this.grpTraceInfo.Controls.Add(this.txtFiber);
            this.grpTraceInfo.Controls.Add(this.txtCableID);
            this.grpTraceInfo.Controls.Add(this.txtWavelength);
            this.grpTraceInfo.Controls.Add(this.txtDate);
            this.grpTraceInfo.Controls.Add(this.lblFiber);
            this.grpTraceInfo.Controls.Add(this.lblCableID);
            this.grpTraceInfo.Controls.Add(this.lblWavelength);
            this.grpTraceInfo.Controls.Add(this.lblDate);
            this.grpTraceInfo.Name = "grpTraceInfo";
            this.grpTraceInfo.TabStop = false;
            // 
            // txtFiber
            // 
            resources.ApplyResources(this.txtFiber, "txtFiber");
            this.txtFiber.Name = "txtFiber";
            this.txtFiber.ReadOnly = true;
            // 
            // txtCableID
            // 
            resources.ApplyResources(this.txtCableID, "txtCableID");
            this.txtCableID.Name = "txtCableID";
            this.txtCableID.ReadOnly = true;
            // 
            // txtWavelength
            // 
            resources.ApplyResources(this.txtWavelength, "txtWavelength");
            this.txtWavelength.Name = "txtWavelength";
            this.txtWavelength.ReadOnly = true;
            // 
            // txtDate
            // 
            resources.ApplyResources(this.txtDate, "txtDate");
            this.txtDate.Name = "txtDate";
            this.txtDate.ReadOnly = true;
            // 
            // lblFiber
            // 
            resources.ApplyResources(this.lblFiber, "lblFiber");
            this.lblFiber.Name = "lblFiber";
            // 
            // lblCableID
            // 
            resources.ApplyResources(this.lblCableID, "lblCableID");
            this.lblCableID.Name = "lblCableID";
            // 
            // lblWavelength
            // 
            resources.ApplyResources(this.lblWavelength, "lblWavelength");
            this.lblWavelength.Name = "lblWavelength";
            // 
            // lblDate
            // 
            resources.ApplyResources(this.lblDate, "lblDate");
            this.lblDate.Name = "lblDate";
            // 
            // cTraceMiniGraph
            // 
            resources.ApplyResources(this.cTraceMiniGraph, "cTraceMiniGraph");
            this.cTraceMiniGraph.Name = "cTraceMiniGraph";
            this.cTraceMiniGraph.Traces = null;
            // 
            // CMiniInfoPane
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cTraceMiniGraph);
            this.Controls.Add(this.grpTraceInfo);
            this.Name = "CMiniInfoPane";
            this.grpTraceInfo.ResumeLayout(false);
            this.grpTraceInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpTraceInfo;
        private System.Windows.Forms.TextBox txtFiber;
        private System.Windows.Forms.TextBox txtCableID;
        private System.Windows.Forms.TextBox txtWavelength;
        private System.Windows.Forms.TextBox txtDate;
        private System.Windows.Forms.Label lblFiber;
        private System.Windows.Forms.Label lblCableID;
        private System.Windows.Forms.Label lblWavelength;
        private System.Windows.Forms.Label lblDate;
        private Jalvinor.Windows.Otdr.Controls.CTraceMiniGraph cTraceMiniGraph;
        private Jalvinor.CF.OTDR.Logic.CTraces mTraces;
    }
}
