namespace Jalvinor.Windows.BatchEditor.AutoEvents.Editor
{
    partial class BatchAutoEventParamEditor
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchAutoEventParamEditor));
            this.grpEventThresholds = new Infragistics.Win.Misc.UltraGroupBox();
            this.txtEventEnd = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.txtEventReflectance = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.txtEventLoss = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.lblEventEnd = new Infragistics.Win.Misc.UltraLabel();
            this.lblEventReflectance = new Infragistics.Win.Misc.UltraLabel();
            this.lblEventLoss = new Infragistics.Win.Misc.UltraLabel();
            this.grpLaunchCable = new Infragistics.Win.Misc.UltraGroupBox();
            this.txtLaunchCable = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.comboLaunch = new System.Windows.Forms.ComboBox();
            this.grpReceiveCable = new Infragistics.Win.Misc.UltraGroupBox();
            this.txtReceiveCable = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.comboReceive = new System.Windows.Forms.ComboBox();
            this.chkUseDefaults = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraGrid1 = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.grpEventThresholds)).BeginInit();
            this.grpEventThresholds.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEventEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEventReflectance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEventLoss)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpLaunchCable)).BeginInit();
            this.grpLaunchCable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtLaunchCable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpReceiveCable)).BeginInit();
            this.grpReceiveCable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtReceiveCable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // grpEventThresholds
            // 
            this.grpEventThresholds.Controls.Add(this.txtEventEnd);
            this.grpEventThresholds.Controls.Add(this.txtEventReflectance);
            this.grpEventThresholds.Controls.Add(this.txtEventLoss);
            this.grpEventThresholds.Controls.Add(this.lblEventEnd);
            this.grpEventThresholds.Controls.Add(this.lblEventReflectance);
            this.grpEventThresholds.Controls.Add(this.lblEventLoss);
            resources.ApplyResources(this.grpEventThresholds, "grpEventThresholds");
            this.grpEventThresholds.Name = "grpEventThresholds";
            // 
            // txtEventEnd
            // 
            this.txtEventEnd.FormatString = "0.0 dB";
            resources.ApplyResources(this.txtEventEnd, "txtEventEnd");
            this.txtEventEnd.MaskInput = "{double:2.2}";
            this.txtEventEnd.MaxValue = 25;
            this.txtEventEnd.MinValue = 1;
            this.txtEventEnd.Name = "txtEventEnd";
            this.txtEventEnd.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.txtEventEnd.PromptChar = ' ';
            this.txtEventEnd.ReadOnly = true;
            // 
            // txtEventReflectance
            // 
            this.txtEventReflectance.FormatString = "00.0 dB";
            resources.ApplyResources(this.txtEventReflectance, "txtEventReflectance");
            this.txtEventReflectance.MaskInput = "{double:3.1}";
            this.txtEventReflectance.MaxValue = -15;
            this.txtEventReflectance.MinValue = -65.5;
            this.txtEventReflectance.Name = "txtEventReflectance";
            this.txtEventReflectance.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.txtEventReflectance.PromptChar = ' ';
            this.txtEventReflectance.ReadOnly = true;
            // 
            // txtEventLoss
            // 
            this.txtEventLoss.FormatString = "0.00 dB";
            resources.ApplyResources(this.txtEventLoss, "txtEventLoss");
            this.txtEventLoss.MaskInput = "{double:1.2}";
            this.txtEventLoss.MaxValue = 2;
            this.txtEventLoss.MinValue = 0.009;
            this.txtEventLoss.Name = "txtEventLoss";
            this.txtEventLoss.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.txtEventLoss.PromptChar = ' ';
            this.txtEventLoss.ReadOnly = true;
            // 
            // lblEventEnd
            // 
            resources.ApplyResources(this.lblEventEnd, "lblEventEnd");
            this.lblEventEnd.Name = "lblEventEnd";
            // 
            // lblEventReflectance
            // 
            resources.ApplyResources(this.lblEventReflectance, "lblEventReflectance");
            this.lblEventReflectance.Name = "lblEventReflectance";
            // 
            // lblEventLoss
            // 
            resources.ApplyResources(this.lblEventLoss, "lblEventLoss");
            this.lblEventLoss.Name = "lblEventLoss";
            // 
            // grpLaunchCable
            // 
            this.grpLaunchCable.Controls.Add(this.txtLaunchCable);
            this.grpLaunchCable.Controls.Add(this.comboLaunch);
            resources.ApplyResources(this.grpLaunchCable, "grpLaunchCable");
            this.grpLaunchCable.Name = "grpLaunchCable";
            // 
            // txtLaunchCable
            // 
            this.txtLaunchCable.FormatString = "###0.0 m";
            resources.ApplyResources(this.txtLaunchCable, "txtLaunchCable");
            this.txtLaunchCable.MaskInput = "{double:4.1}";
            this.txtLaunchCable.MaxValue = 100000;
            this.txtLaunchCable.MinValue = 0;
            this.txtLaunchCable.Name = "txtLaunchCable";
            this.txtLaunchCable.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.txtLaunchCable.PromptChar = ' ';
            this.txtLaunchCable.ValueChanged += new System.EventHandler(this.txtLaunchCable_ValueChanged);
            // 
            // comboLaunch
            // 
            this.comboLaunch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLaunch.FormattingEnabled = true;
            resources.ApplyResources(this.comboLaunch, "comboLaunch");
            this.comboLaunch.Name = "comboLaunch";
            this.comboLaunch.SelectedIndexChanged += new System.EventHandler(this.comboLaunch_SelectedIndexChanged);
            // 
            // grpReceiveCable
            // 
            this.grpReceiveCable.Controls.Add(this.txtReceiveCable);
            this.grpReceiveCable.Controls.Add(this.comboReceive);
            resources.ApplyResources(this.grpReceiveCable, "grpReceiveCable");
            this.grpReceiveCable.Name = "grpReceiveCable";
            // 
            // txtReceiveCable
            // 
            this.txtReceiveCable.FormatString = "###0.0 m";
            resources.ApplyResources(this.txtReceiveCable, "txtReceiveCable");
            this.txtReceiveCable.MaskInput = "{double:4.1}";
            this.txtReceiveCable.MaxValue = 100000;
            this.txtReceiveCable.MinValue = 0;
            this.txtReceiveCable.Name = "txtReceiveCable";
            this.txtReceiveCable.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.txtReceiveCable.PromptChar = ' ';
            this.txtReceiveCable.ValueChanged += new System.EventHandler(this.txtReceiveCable_ValueChanged);
            // 
            // comboReceive
            // 
            this.comboReceive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboReceive.FormattingEnabled = true;
            resources.ApplyResources(this.comboReceive, "comboReceive");
            this.comboReceive.Name = "comboReceive";
            this.comboReceive.SelectedIndexChanged += new System.EventHandler(this.comboReceive_SelectedIndexChanged);
            // 
            // chkUseDefaults
            // 
            this.chkUseDefaults.Checked = true;
            this.chkUseDefaults.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkUseDefaults, "chkUseDefaults");
            this.chkUseDefaults.Name = "chkUseDefaults";
            this.chkUseDefaults.CheckedChanged += new System.EventHandler(this.chkUseDefaults_CheckedChanged);
            // 
            // ultraGrid1
            // 
            resources.ApplyResources(this.ultraGrid1, "ultraGrid1");
            this.ultraGrid1.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid1.DisplayLayout.ColumnChooserEnabled = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid1.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.ultraGrid1.DisplayLayout.Override.RowSelectorNumberStyle = Infragistics.Win.UltraWinGrid.RowSelectorNumberStyle.None;
            this.ultraGrid1.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid1.DisplayLayout.Override.WrapHeaderText = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid1.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ultraGrid1.Name = "ultraGrid1";
            // 
            // BatchAutoEventParamEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ultraGrid1);
            this.Controls.Add(this.chkUseDefaults);
            this.Controls.Add(this.grpReceiveCable);
            this.Controls.Add(this.grpLaunchCable);
            this.Controls.Add(this.grpEventThresholds);
            this.Name = "BatchAutoEventParamEditor";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.grpEventThresholds)).EndInit();
            this.grpEventThresholds.ResumeLayout(false);
            this.grpEventThresholds.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEventEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEventReflectance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEventLoss)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpLaunchCable)).EndInit();
            this.grpLaunchCable.ResumeLayout(false);
            this.grpLaunchCable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtLaunchCable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpReceiveCable)).EndInit();
            this.grpReceiveCable.ResumeLayout(false);
            this.grpReceiveCable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtReceiveCable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        private Infragistics.Win.Misc.UltraGroupBox grpEventThresholds;
        private Infragistics.Win.Misc.UltraLabel lblEventLoss;
        private Infragistics.Win.Misc.UltraLabel lblEventEnd;
        private Infragistics.Win.Misc.UltraLabel lblEventReflectance;
        private Infragistics.Win.Misc.UltraGroupBox grpLaunchCable;
        private Infragistics.Win.Misc.UltraGroupBox grpReceiveCable;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkUseDefaults;
        private System.Windows.Forms.ComboBox comboLaunch;
        private System.Windows.Forms.ComboBox comboReceive;
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid1;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor txtLaunchCable;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor txtReceiveCable;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor txtEventLoss;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor txtEventEnd;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor txtEventReflectance;
    }
}
