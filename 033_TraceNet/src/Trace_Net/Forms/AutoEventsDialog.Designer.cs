namespace Trace_Net.Forms
{
    partial class AutoEventsDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoEventsDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblEventReflectance = new System.Windows.Forms.Label();
            this.txtEventLoss = new System.Windows.Forms.MaskedTextBox();
            this.txtEventEnd = new System.Windows.Forms.MaskedTextBox();
            this.grpFirstTrace = new System.Windows.Forms.GroupBox();
            this.txtBackscatter1 = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtGIR1 = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtFilename1 = new System.Windows.Forms.TextBox();
            this.lblFilename1 = new System.Windows.Forms.Label();
            this.lblBackscatter1 = new System.Windows.Forms.Label();
            this.lblGIR1 = new System.Windows.Forms.Label();
            this.txtPulse1 = new System.Windows.Forms.TextBox();
            this.txtWavelength1 = new System.Windows.Forms.TextBox();
            this.lblPulse1 = new System.Windows.Forms.Label();
            this.lblWavelength1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblEventEnd = new System.Windows.Forms.Label();
            this.txtEventReflectance = new System.Windows.Forms.MaskedTextBox();
            this.lblEventLoss = new System.Windows.Forms.Label();
            this.grpLaunchCable = new System.Windows.Forms.GroupBox();
            this.txtLaunch = new System.Windows.Forms.TextBox();
            this.comboLaunch = new System.Windows.Forms.ComboBox();
            this.grpRecieveCable = new System.Windows.Forms.GroupBox();
            this.txtReceive = new System.Windows.Forms.TextBox();
            this.comboRecieve = new System.Windows.Forms.ComboBox();
            this.grpSecondTrace = new System.Windows.Forms.GroupBox();
            this.txtBackscatter2 = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtGIR2 = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtFilename2 = new System.Windows.Forms.TextBox();
            this.lblFilename2 = new System.Windows.Forms.Label();
            this.lblBackscatter2 = new System.Windows.Forms.Label();
            this.lblGIR2 = new System.Windows.Forms.Label();
            this.txtPulse2 = new System.Windows.Forms.TextBox();
            this.txtWavelength2 = new System.Windows.Forms.TextBox();
            this.lblPulse2 = new System.Windows.Forms.Label();
            this.lblWavelength2 = new System.Windows.Forms.Label();
            this.chkDefaults = new System.Windows.Forms.CheckBox();
            this.grpFirstTrace.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpLaunchCable.SuspendLayout();
            this.grpRecieveCable.SuspendLayout();
            this.grpSecondTrace.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblEventReflectance
            // 
            resources.ApplyResources(this.lblEventReflectance, "lblEventReflectance");
            this.lblEventReflectance.Name = "lblEventReflectance";
            // 
            // txtEventLoss
            // 
            resources.ApplyResources(this.txtEventLoss, "txtEventLoss");
            this.txtEventLoss.Name = "txtEventLoss";
            this.txtEventLoss.ReadOnly = true;
            // 
            // txtEventEnd
            // 
            resources.ApplyResources(this.txtEventEnd, "txtEventEnd");
            this.txtEventEnd.Name = "txtEventEnd";
            this.txtEventEnd.ReadOnly = true;
            // 
            // grpFirstTrace
            // 
            this.grpFirstTrace.Controls.Add(this.txtBackscatter1);
            this.grpFirstTrace.Controls.Add(this.txtGIR1);
            this.grpFirstTrace.Controls.Add(this.txtFilename1);
            this.grpFirstTrace.Controls.Add(this.lblFilename1);
            this.grpFirstTrace.Controls.Add(this.lblBackscatter1);
            this.grpFirstTrace.Controls.Add(this.lblGIR1);
            this.grpFirstTrace.Controls.Add(this.txtPulse1);
            this.grpFirstTrace.Controls.Add(this.txtWavelength1);
            this.grpFirstTrace.Controls.Add(this.lblPulse1);
            this.grpFirstTrace.Controls.Add(this.lblWavelength1);
            resources.ApplyResources(this.grpFirstTrace, "grpFirstTrace");
            this.grpFirstTrace.Name = "grpFirstTrace";
            this.grpFirstTrace.TabStop = false;
            // 
            // txtBackscatter1
            // 
            this.txtBackscatter1.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtBackscatter1.FormatString = "00.00";
            this.txtBackscatter1.InputMask = "-nn.nn dB";
            resources.ApplyResources(this.txtBackscatter1, "txtBackscatter1");
            this.txtBackscatter1.Name = "txtBackscatter1";
            this.txtBackscatter1.ReadOnly = true;
            // 
            // txtGIR1
            // 
            this.txtGIR1.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtGIR1.FormatString = "0.000000";
            this.txtGIR1.InputMask = "1.nnnnnn";
            resources.ApplyResources(this.txtGIR1, "txtGIR1");
            this.txtGIR1.Name = "txtGIR1";
            this.txtGIR1.ReadOnly = true;
            // 
            // txtFilename1
            // 
            resources.ApplyResources(this.txtFilename1, "txtFilename1");
            this.txtFilename1.Name = "txtFilename1";
            this.txtFilename1.ReadOnly = true;
            // 
            // lblFilename1
            // 
            resources.ApplyResources(this.lblFilename1, "lblFilename1");
            this.lblFilename1.Name = "lblFilename1";
            // 
            // lblBackscatter1
            // 
            resources.ApplyResources(this.lblBackscatter1, "lblBackscatter1");
            this.lblBackscatter1.Name = "lblBackscatter1";
            // 
            // lblGIR1
            // 
            resources.ApplyResources(this.lblGIR1, "lblGIR1");
            this.lblGIR1.Name = "lblGIR1";
            // 
            // txtPulse1
            // 
            resources.ApplyResources(this.txtPulse1, "txtPulse1");
            this.txtPulse1.Name = "txtPulse1";
            this.txtPulse1.ReadOnly = true;
            // 
            // txtWavelength1
            // 
            resources.ApplyResources(this.txtWavelength1, "txtWavelength1");
            this.txtWavelength1.Name = "txtWavelength1";
            this.txtWavelength1.ReadOnly = true;
            // 
            // lblPulse1
            // 
            resources.ApplyResources(this.lblPulse1, "lblPulse1");
            this.lblPulse1.Name = "lblPulse1";
            // 
            // lblWavelength1
            // 
            resources.ApplyResources(this.lblWavelength1, "lblWavelength1");
            this.lblWavelength1.Name = "lblWavelength1";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblEventEnd);
            this.groupBox2.Controls.Add(this.txtEventReflectance);
            this.groupBox2.Controls.Add(this.lblEventLoss);
            this.groupBox2.Controls.Add(this.txtEventLoss);
            this.groupBox2.Controls.Add(this.txtEventEnd);
            this.groupBox2.Controls.Add(this.lblEventReflectance);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // lblEventEnd
            // 
            resources.ApplyResources(this.lblEventEnd, "lblEventEnd");
            this.lblEventEnd.Name = "lblEventEnd";
            // 
            // txtEventReflectance
            // 
            resources.ApplyResources(this.txtEventReflectance, "txtEventReflectance");
            this.txtEventReflectance.Name = "txtEventReflectance";
            this.txtEventReflectance.ReadOnly = true;
            // 
            // lblEventLoss
            // 
            resources.ApplyResources(this.lblEventLoss, "lblEventLoss");
            this.lblEventLoss.Name = "lblEventLoss";
            // 
            // grpLaunchCable
            // 
            this.grpLaunchCable.Controls.Add(this.txtLaunch);
            this.grpLaunchCable.Controls.Add(this.comboLaunch);
            resources.ApplyResources(this.grpLaunchCable, "grpLaunchCable");
            this.grpLaunchCable.Name = "grpLaunchCable";
            this.grpLaunchCable.TabStop = false;
            // 
            // txtLaunch
            // 
            resources.ApplyResources(this.txtLaunch, "txtLaunch");
            this.txtLaunch.Name = "txtLaunch";
            this.txtLaunch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLaunch_KeyPress);
            // 
            // comboLaunch
            // 
            this.comboLaunch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLaunch.FormattingEnabled = true;
            resources.ApplyResources(this.comboLaunch, "comboLaunch");
            this.comboLaunch.Name = "comboLaunch";
            this.comboLaunch.SelectedIndexChanged += new System.EventHandler(this.comboLaunch_SelectedIndexChanged);
            // 
            // grpRecieveCable
            // 
            this.grpRecieveCable.Controls.Add(this.txtReceive);
            this.grpRecieveCable.Controls.Add(this.comboRecieve);
            resources.ApplyResources(this.grpRecieveCable, "grpRecieveCable");
            this.grpRecieveCable.Name = "grpRecieveCable";
            this.grpRecieveCable.TabStop = false;
            // 
            // txtReceive
            // 
            resources.ApplyResources(this.txtReceive, "txtReceive");
            this.txtReceive.Name = "txtReceive";
            this.txtReceive.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtReceive_KeyPress);
            // 
            // comboRecieve
            // 
            this.comboRecieve.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRecieve.FormattingEnabled = true;
            resources.ApplyResources(this.comboRecieve, "comboRecieve");
            this.comboRecieve.Name = "comboRecieve";
            this.comboRecieve.SelectedIndexChanged += new System.EventHandler(this.comboRecieve_SelectedIndexChanged);
            // 
            // grpSecondTrace
            // 
            this.grpSecondTrace.Controls.Add(this.txtBackscatter2);
            this.grpSecondTrace.Controls.Add(this.txtGIR2);
            this.grpSecondTrace.Controls.Add(this.txtFilename2);
            this.grpSecondTrace.Controls.Add(this.lblFilename2);
            this.grpSecondTrace.Controls.Add(this.lblBackscatter2);
            this.grpSecondTrace.Controls.Add(this.lblGIR2);
            this.grpSecondTrace.Controls.Add(this.txtPulse2);
            this.grpSecondTrace.Controls.Add(this.txtWavelength2);
            this.grpSecondTrace.Controls.Add(this.lblPulse2);
            this.grpSecondTrace.Controls.Add(this.lblWavelength2);
            resources.ApplyResources(this.grpSecondTrace, "grpSecondTrace");
            this.grpSecondTrace.Name = "grpSecondTrace";
            this.grpSecondTrace.TabStop = false;
            // 
            // txtBackscatter2
            // 
            this.txtBackscatter2.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtBackscatter2.FormatString = "00.00";
            this.txtBackscatter2.InputMask = "-nn.nn dB";
            resources.ApplyResources(this.txtBackscatter2, "txtBackscatter2");
            this.txtBackscatter2.Name = "txtBackscatter2";
            this.txtBackscatter2.ReadOnly = true;
            // 
            // txtGIR2
            // 
            this.txtGIR2.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Double;
            this.txtGIR2.FormatString = "0.000000";
            this.txtGIR2.InputMask = "1.nnnnnn";
            resources.ApplyResources(this.txtGIR2, "txtGIR2");
            this.txtGIR2.Name = "txtGIR2";
            this.txtGIR2.ReadOnly = true;
            // 
            // txtFilename2
            // 
            resources.ApplyResources(this.txtFilename2, "txtFilename2");
            this.txtFilename2.Name = "txtFilename2";
            this.txtFilename2.ReadOnly = true;
            // 
            // lblFilename2
            // 
            resources.ApplyResources(this.lblFilename2, "lblFilename2");
            this.lblFilename2.Name = "lblFilename2";
            // 
            // lblBackscatter2
            // 
            resources.ApplyResources(this.lblBackscatter2, "lblBackscatter2");
            this.lblBackscatter2.Name = "lblBackscatter2";
            // 
            // lblGIR2
            // 
            resources.ApplyResources(this.lblGIR2, "lblGIR2");
            this.lblGIR2.Name = "lblGIR2";
            // 
            // txtPulse2
            // 
            resources.ApplyResources(this.txtPulse2, "txtPulse2");
            this.txtPulse2.Name = "txtPulse2";
            this.txtPulse2.ReadOnly = true;
            // 
            // txtWavelength2
            // 
            resources.ApplyResources(this.txtWavelength2, "txtWavelength2");
            this.txtWavelength2.Name = "txtWavelength2";
            this.txtWavelength2.ReadOnly = true;
            // 
            // lblPulse2
            // 
            resources.ApplyResources(this.lblPulse2, "lblPulse2");
            this.lblPulse2.Name = "lblPulse2";
            // 
            // lblWavelength2
            // 
            resources.ApplyResources(this.lblWavelength2, "lblWavelength2");
            this.lblWavelength2.Name = "lblWavelength2";
            // 
            // chkDefaults
            // 
            resources.ApplyResources(this.chkDefaults, "chkDefaults");
            this.chkDefaults.Checked = true;
            this.chkDefaults.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDefaults.Name = "chkDefaults";
            this.chkDefaults.UseVisualStyleBackColor = true;
            this.chkDefaults.CheckStateChanged += new System.EventHandler(this.chkDefaults_CheckStateChanged);
            // 
            // AutoEventsDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chkDefaults);
            this.Controls.Add(this.grpSecondTrace);
            this.Controls.Add(this.grpRecieveCable);
            this.Controls.Add(this.grpLaunchCable);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.grpFirstTrace);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoEventsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.grpFirstTrace.ResumeLayout(false);
            this.grpFirstTrace.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.grpLaunchCable.ResumeLayout(false);
            this.grpLaunchCable.PerformLayout();
            this.grpRecieveCable.ResumeLayout(false);
            this.grpRecieveCable.PerformLayout();
            this.grpSecondTrace.ResumeLayout(false);
            this.grpSecondTrace.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblEventReflectance;
        private System.Windows.Forms.MaskedTextBox txtEventLoss;
        private System.Windows.Forms.MaskedTextBox txtEventEnd;
        private System.Windows.Forms.GroupBox grpFirstTrace;
        private System.Windows.Forms.TextBox txtPulse1;
        private System.Windows.Forms.TextBox txtWavelength1;
        private System.Windows.Forms.Label lblPulse1;
        private System.Windows.Forms.Label lblWavelength1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblEventLoss;
        private System.Windows.Forms.MaskedTextBox txtEventReflectance;
        private System.Windows.Forms.Label lblEventEnd;
        private System.Windows.Forms.GroupBox grpLaunchCable;
        private System.Windows.Forms.GroupBox grpRecieveCable;
        private System.Windows.Forms.Label lblGIR1;
        private System.Windows.Forms.ComboBox comboLaunch;
        private System.Windows.Forms.ComboBox comboRecieve;
        private System.Windows.Forms.GroupBox grpSecondTrace;
        private System.Windows.Forms.Label lblGIR2;
        private System.Windows.Forms.TextBox txtPulse2;
        private System.Windows.Forms.TextBox txtWavelength2;
        private System.Windows.Forms.Label lblPulse2;
        private System.Windows.Forms.CheckBox chkDefaults;
        private System.Windows.Forms.Label lblBackscatter1;
        private System.Windows.Forms.Label lblBackscatter2;
        private System.Windows.Forms.Label lblWavelength2;
        private System.Windows.Forms.TextBox txtFilename1;
        private System.Windows.Forms.Label lblFilename1;
        private System.Windows.Forms.TextBox txtFilename2;
        private System.Windows.Forms.Label lblFilename2;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtGIR1;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtBackscatter1;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtBackscatter2;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtGIR2;
        private System.Windows.Forms.TextBox txtLaunch;
        private System.Windows.Forms.TextBox txtReceive;
    }
}
