namespace Trace_Net.Forms {
    partial class AutoEventsDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoEventsDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblEventReflectance = new System.Windows.Forms.Label();
            this.txtEventLoss = new System.Windows.Forms.MaskedTextBox();
            this.txtEventEnd = new System.Windows.Forms.MaskedTextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblEventEnd = new System.Windows.Forms.Label();
            this.txtEventReflectance = new System.Windows.Forms.MaskedTextBox();
            this.lblEventLoss = new System.Windows.Forms.Label();
            this.grpLaunchCable = new System.Windows.Forms.GroupBox();
            this.txtLaunch = new System.Windows.Forms.TextBox();
            this.comboLaunch = new System.Windows.Forms.ComboBox();
            this.grpReceiveCable = new System.Windows.Forms.GroupBox();
            this.txtReceive = new System.Windows.Forms.TextBox();
            this.comboReceive = new System.Windows.Forms.ComboBox();
            this.chkDefaults = new System.Windows.Forms.CheckBox();
            this.pnlAEControls = new System.Windows.Forms.Panel();
            this.autoEventsTrace1 = new Trace_Net.Controls.AutoEventsTrace();
            this.groupBox2.SuspendLayout();
            this.grpLaunchCable.SuspendLayout();
            this.grpReceiveCable.SuspendLayout();
            this.pnlAEControls.SuspendLayout();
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
            // grpReceiveCable
            // 
            this.grpReceiveCable.Controls.Add(this.txtReceive);
            this.grpReceiveCable.Controls.Add(this.comboReceive);
            resources.ApplyResources(this.grpReceiveCable, "grpReceiveCable");
            this.grpReceiveCable.Name = "grpReceiveCable";
            this.grpReceiveCable.TabStop = false;
            // 
            // txtReceive
            // 
            resources.ApplyResources(this.txtReceive, "txtReceive");
            this.txtReceive.Name = "txtReceive";
            this.txtReceive.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtReceive_KeyPress);
            // 
            // comboReceive
            // 
            this.comboReceive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboReceive.FormattingEnabled = true;
            resources.ApplyResources(this.comboReceive, "comboReceive");
            this.comboReceive.Name = "comboReceive";
            this.comboReceive.SelectedIndexChanged += new System.EventHandler(this.comboReceive_SelectedIndexChanged);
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
            // pnlAEControls
            // 
            resources.ApplyResources(this.pnlAEControls, "pnlAEControls");
            this.pnlAEControls.Controls.Add(this.autoEventsTrace1);
            this.pnlAEControls.Name = "pnlAEControls";
            // 
            // autoEventsTrace1
            // 
            this.autoEventsTrace1.Index = -1;
            resources.ApplyResources(this.autoEventsTrace1, "autoEventsTrace1");
            this.autoEventsTrace1.Name = "autoEventsTrace1";
            this.autoEventsTrace1.Wavelength = ((short)(0));
            // 
            // AutoEventsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pnlAEControls);
            this.Controls.Add(this.chkDefaults);
            this.Controls.Add(this.grpReceiveCable);
            this.Controls.Add(this.grpLaunchCable);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoEventsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.grpLaunchCable.ResumeLayout(false);
            this.grpLaunchCable.PerformLayout();
            this.grpReceiveCable.ResumeLayout(false);
            this.grpReceiveCable.PerformLayout();
            this.pnlAEControls.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblEventReflectance;
        private System.Windows.Forms.MaskedTextBox txtEventLoss;
        private System.Windows.Forms.MaskedTextBox txtEventEnd;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblEventLoss;
        private System.Windows.Forms.MaskedTextBox txtEventReflectance;
        private System.Windows.Forms.Label lblEventEnd;
        private System.Windows.Forms.GroupBox grpLaunchCable;
        private System.Windows.Forms.GroupBox grpReceiveCable;
        private System.Windows.Forms.ComboBox comboLaunch;
        private System.Windows.Forms.ComboBox comboReceive;
        private System.Windows.Forms.CheckBox chkDefaults;
        private System.Windows.Forms.TextBox txtLaunch;
        private System.Windows.Forms.TextBox txtReceive;
        private System.Windows.Forms.Panel pnlAEControls;
        private Trace_Net.Controls.AutoEventsTrace autoEventsTrace1;
    }
}
