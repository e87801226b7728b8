namespace Trace_Net
{
    partial class PassFailThresholdEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PassFailThresholdEditor));
            this.chkUsePassFailLink = new System.Windows.Forms.CheckBox();
            this.chkUseMarginalLink = new System.Windows.Forms.CheckBox();
            this.pnlLinkPassFailParam = new System.Windows.Forms.Panel();
            this.txtPassLinkORL = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtPassLinkLoss = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.lblPassLinkORLThresh = new System.Windows.Forms.Label();
            this.lblPassLinkLossThresh = new System.Windows.Forms.Label();
            this.pnlMarginalLinkParams = new System.Windows.Forms.Panel();
            this.txtMarginalLinkORL = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtMarginalLinkLoss = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.lblMarginalORL = new System.Windows.Forms.Label();
            this.lblMarginalLoss = new System.Windows.Forms.Label();
            this.grpLinkThresholds = new System.Windows.Forms.GroupBox();
            this.grpEventThresholds = new System.Windows.Forms.GroupBox();
            this.chkUsePassFailEvent = new System.Windows.Forms.CheckBox();
            this.pnlMarginalEventParams = new System.Windows.Forms.Panel();
            this.txtMarginalEventRefl = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtMarginalEventLossRefl = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.lblMarginalReflThresh = new System.Windows.Forms.Label();
            this.lblMarginalLossThresh = new System.Windows.Forms.Label();
            this.chkUseMarginalEvent = new System.Windows.Forms.CheckBox();
            this.pnlPassEventParams = new System.Windows.Forms.Panel();
            this.txtPassEventLossNonRefl = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPassEventRefl = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtPassEventLossRefl = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.lblPassEventReflThresh = new System.Windows.Forms.Label();
            this.lblPassEventLossThresh = new System.Windows.Forms.Label();
            this.pnlLinkPassFailParam.SuspendLayout();
            this.pnlMarginalLinkParams.SuspendLayout();
            this.grpLinkThresholds.SuspendLayout();
            this.grpEventThresholds.SuspendLayout();
            this.pnlMarginalEventParams.SuspendLayout();
            this.pnlPassEventParams.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkUsePassFailLink
            // 
            resources.ApplyResources(this.chkUsePassFailLink, "chkUsePassFailLink");
            this.chkUsePassFailLink.Name = "chkUsePassFailLink";
            this.chkUsePassFailLink.UseVisualStyleBackColor = true;
            this.chkUsePassFailLink.CheckedChanged += new System.EventHandler(this.chkUsePassFailLink_CheckedChanged);
            // 
            // chkUseMarginalLink
            // 
            resources.ApplyResources(this.chkUseMarginalLink, "chkUseMarginalLink");
            this.chkUseMarginalLink.Name = "chkUseMarginalLink";
            this.chkUseMarginalLink.UseVisualStyleBackColor = true;
            this.chkUseMarginalLink.CheckedChanged += new System.EventHandler(this.chkUseMarginalLink_CheckedChanged);
            // 
            // pnlLinkPassFailParam
            // 
            this.pnlLinkPassFailParam.Controls.Add(this.txtPassLinkORL);
            this.pnlLinkPassFailParam.Controls.Add(this.txtPassLinkLoss);
            this.pnlLinkPassFailParam.Controls.Add(this.lblPassLinkORLThresh);
            this.pnlLinkPassFailParam.Controls.Add(this.lblPassLinkLossThresh);
            resources.ApplyResources(this.pnlLinkPassFailParam, "pnlLinkPassFailParam");
            this.pnlLinkPassFailParam.Name = "pnlLinkPassFailParam";
            // 
            // txtPassLinkORL
            // 
            this.txtPassLinkORL.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtPassLinkORL.InputMask = "{double:2.2} dB";
            resources.ApplyResources(this.txtPassLinkORL, "txtPassLinkORL");
            this.txtPassLinkORL.Name = "txtPassLinkORL";
            // 
            // txtPassLinkLoss
            // 
            this.txtPassLinkLoss.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtPassLinkLoss.InputMask = "{double:2.2} dB";
            resources.ApplyResources(this.txtPassLinkLoss, "txtPassLinkLoss");
            this.txtPassLinkLoss.Name = "txtPassLinkLoss";
            // 
            // lblPassLinkORLThresh
            // 
            resources.ApplyResources(this.lblPassLinkORLThresh, "lblPassLinkORLThresh");
            this.lblPassLinkORLThresh.Name = "lblPassLinkORLThresh";
            // 
            // lblPassLinkLossThresh
            // 
            resources.ApplyResources(this.lblPassLinkLossThresh, "lblPassLinkLossThresh");
            this.lblPassLinkLossThresh.Name = "lblPassLinkLossThresh";
            // 
            // pnlMarginalLinkParams
            // 
            this.pnlMarginalLinkParams.Controls.Add(this.txtMarginalLinkORL);
            this.pnlMarginalLinkParams.Controls.Add(this.txtMarginalLinkLoss);
            this.pnlMarginalLinkParams.Controls.Add(this.lblMarginalORL);
            this.pnlMarginalLinkParams.Controls.Add(this.lblMarginalLoss);
            resources.ApplyResources(this.pnlMarginalLinkParams, "pnlMarginalLinkParams");
            this.pnlMarginalLinkParams.Name = "pnlMarginalLinkParams";
            // 
            // txtMarginalLinkORL
            // 
            this.txtMarginalLinkORL.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtMarginalLinkORL.InputMask = "{double:1.2} dB";
            resources.ApplyResources(this.txtMarginalLinkORL, "txtMarginalLinkORL");
            this.txtMarginalLinkORL.Name = "txtMarginalLinkORL";
            // 
            // txtMarginalLinkLoss
            // 
            this.txtMarginalLinkLoss.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtMarginalLinkLoss.InputMask = "{double:1.2} dB";
            resources.ApplyResources(this.txtMarginalLinkLoss, "txtMarginalLinkLoss");
            this.txtMarginalLinkLoss.Name = "txtMarginalLinkLoss";
            // 
            // lblMarginalORL
            // 
            resources.ApplyResources(this.lblMarginalORL, "lblMarginalORL");
            this.lblMarginalORL.Name = "lblMarginalORL";
            // 
            // lblMarginalLoss
            // 
            resources.ApplyResources(this.lblMarginalLoss, "lblMarginalLoss");
            this.lblMarginalLoss.Name = "lblMarginalLoss";
            // 
            // grpLinkThresholds
            // 
            this.grpLinkThresholds.Controls.Add(this.chkUsePassFailLink);
            this.grpLinkThresholds.Controls.Add(this.pnlMarginalLinkParams);
            this.grpLinkThresholds.Controls.Add(this.chkUseMarginalLink);
            this.grpLinkThresholds.Controls.Add(this.pnlLinkPassFailParam);
            resources.ApplyResources(this.grpLinkThresholds, "grpLinkThresholds");
            this.grpLinkThresholds.Name = "grpLinkThresholds";
            this.grpLinkThresholds.TabStop = false;
            // 
            // grpEventThresholds
            // 
            this.grpEventThresholds.Controls.Add(this.chkUsePassFailEvent);
            this.grpEventThresholds.Controls.Add(this.pnlMarginalEventParams);
            this.grpEventThresholds.Controls.Add(this.chkUseMarginalEvent);
            this.grpEventThresholds.Controls.Add(this.pnlPassEventParams);
            resources.ApplyResources(this.grpEventThresholds, "grpEventThresholds");
            this.grpEventThresholds.Name = "grpEventThresholds";
            this.grpEventThresholds.TabStop = false;
            // 
            // chkUsePassFailEvent
            // 
            resources.ApplyResources(this.chkUsePassFailEvent, "chkUsePassFailEvent");
            this.chkUsePassFailEvent.Name = "chkUsePassFailEvent";
            this.chkUsePassFailEvent.UseVisualStyleBackColor = true;
            this.chkUsePassFailEvent.CheckedChanged += new System.EventHandler(this.chkUsePassFailEvent_CheckedChanged);
            // 
            // pnlMarginalEventParams
            // 
            this.pnlMarginalEventParams.Controls.Add(this.txtMarginalEventRefl);
            this.pnlMarginalEventParams.Controls.Add(this.txtMarginalEventLossRefl);
            this.pnlMarginalEventParams.Controls.Add(this.lblMarginalReflThresh);
            this.pnlMarginalEventParams.Controls.Add(this.lblMarginalLossThresh);
            resources.ApplyResources(this.pnlMarginalEventParams, "pnlMarginalEventParams");
            this.pnlMarginalEventParams.Name = "pnlMarginalEventParams";
            // 
            // txtMarginalEventRefl
            // 
            this.txtMarginalEventRefl.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtMarginalEventRefl.InputMask = "{double:-2.1} dB";
            resources.ApplyResources(this.txtMarginalEventRefl, "txtMarginalEventRefl");
            this.txtMarginalEventRefl.Name = "txtMarginalEventRefl";
            // 
            // txtMarginalEventLossRefl
            // 
            this.txtMarginalEventLossRefl.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtMarginalEventLossRefl.InputMask = "{double:1.2} dB";
            resources.ApplyResources(this.txtMarginalEventLossRefl, "txtMarginalEventLossRefl");
            this.txtMarginalEventLossRefl.Name = "txtMarginalEventLossRefl";
            // 
            // lblMarginalReflThresh
            // 
            resources.ApplyResources(this.lblMarginalReflThresh, "lblMarginalReflThresh");
            this.lblMarginalReflThresh.Name = "lblMarginalReflThresh";
            // 
            // lblMarginalLossThresh
            // 
            resources.ApplyResources(this.lblMarginalLossThresh, "lblMarginalLossThresh");
            this.lblMarginalLossThresh.Name = "lblMarginalLossThresh";
            // 
            // chkUseMarginalEvent
            // 
            resources.ApplyResources(this.chkUseMarginalEvent, "chkUseMarginalEvent");
            this.chkUseMarginalEvent.Name = "chkUseMarginalEvent";
            this.chkUseMarginalEvent.UseVisualStyleBackColor = true;
            this.chkUseMarginalEvent.CheckedChanged += new System.EventHandler(this.chkUseMarginalEvent_CheckedChanged);
            // 
            // pnlPassEventParams
            // 
            this.pnlPassEventParams.Controls.Add(this.txtPassEventLossNonRefl);
            this.pnlPassEventParams.Controls.Add(this.label1);
            this.pnlPassEventParams.Controls.Add(this.txtPassEventRefl);
            this.pnlPassEventParams.Controls.Add(this.txtPassEventLossRefl);
            this.pnlPassEventParams.Controls.Add(this.lblPassEventReflThresh);
            this.pnlPassEventParams.Controls.Add(this.lblPassEventLossThresh);
            resources.ApplyResources(this.pnlPassEventParams, "pnlPassEventParams");
            this.pnlPassEventParams.Name = "pnlPassEventParams";
            // 
            // txtPassEventLossNonRefl
            // 
            this.txtPassEventLossNonRefl.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtPassEventLossNonRefl.InputMask = "{double:1.2} dB";
            resources.ApplyResources(this.txtPassEventLossNonRefl, "txtPassEventLossNonRefl");
            this.txtPassEventLossNonRefl.Name = "txtPassEventLossNonRefl";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtPassEventRefl
            // 
            this.txtPassEventRefl.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtPassEventRefl.InputMask = "{double:-2.1} dB";
            resources.ApplyResources(this.txtPassEventRefl, "txtPassEventRefl");
            this.txtPassEventRefl.Name = "txtPassEventRefl";
            // 
            // txtPassEventLossRefl
            // 
            this.txtPassEventLossRefl.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtPassEventLossRefl.InputMask = "{double:1.2} dB";
            resources.ApplyResources(this.txtPassEventLossRefl, "txtPassEventLossRefl");
            this.txtPassEventLossRefl.Name = "txtPassEventLossRefl";
            // 
            // lblPassEventReflThresh
            // 
            resources.ApplyResources(this.lblPassEventReflThresh, "lblPassEventReflThresh");
            this.lblPassEventReflThresh.Name = "lblPassEventReflThresh";
            // 
            // lblPassEventLossThresh
            // 
            resources.ApplyResources(this.lblPassEventLossThresh, "lblPassEventLossThresh");
            this.lblPassEventLossThresh.Name = "lblPassEventLossThresh";
            // 
            // PassFailThresholdEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.grpEventThresholds);
            this.Controls.Add(this.grpLinkThresholds);
            this.Name = "PassFailThresholdEditor";
            this.pnlLinkPassFailParam.ResumeLayout(false);
            this.pnlLinkPassFailParam.PerformLayout();
            this.pnlMarginalLinkParams.ResumeLayout(false);
            this.pnlMarginalLinkParams.PerformLayout();
            this.grpLinkThresholds.ResumeLayout(false);
            this.grpLinkThresholds.PerformLayout();
            this.grpEventThresholds.ResumeLayout(false);
            this.grpEventThresholds.PerformLayout();
            this.pnlMarginalEventParams.ResumeLayout(false);
            this.pnlMarginalEventParams.PerformLayout();
            this.pnlPassEventParams.ResumeLayout(false);
            this.pnlPassEventParams.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox chkUseMarginalLink;
        private System.Windows.Forms.Panel pnlLinkPassFailParam;
        private System.Windows.Forms.Label lblPassLinkORLThresh;
        private System.Windows.Forms.Label lblPassLinkLossThresh;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtPassLinkORL;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtPassLinkLoss;
        private System.Windows.Forms.Panel pnlMarginalLinkParams;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtMarginalLinkORL;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtMarginalLinkLoss;
        private System.Windows.Forms.Label lblMarginalORL;
        private System.Windows.Forms.Label lblMarginalLoss;
        private System.Windows.Forms.GroupBox grpLinkThresholds;
        private System.Windows.Forms.GroupBox grpEventThresholds;
        private System.Windows.Forms.CheckBox chkUsePassFailEvent;
        private System.Windows.Forms.Panel pnlMarginalEventParams;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtMarginalEventRefl;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtMarginalEventLossRefl;
        private System.Windows.Forms.Label lblMarginalReflThresh;
        private System.Windows.Forms.Label lblMarginalLossThresh;
        private System.Windows.Forms.CheckBox chkUseMarginalEvent;
        private System.Windows.Forms.Panel pnlPassEventParams;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtPassEventRefl;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtPassEventLossRefl;
        private System.Windows.Forms.Label lblPassEventReflThresh;
        private System.Windows.Forms.Label lblPassEventLossThresh;
        private System.Windows.Forms.CheckBox chkUsePassFailLink;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtPassEventLossNonRefl;
        private System.Windows.Forms.Label label1;
    }
}
