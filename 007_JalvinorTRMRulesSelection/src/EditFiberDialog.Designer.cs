using System.Windows.Forms;

namespace Jalvinor.TRM.RulesSelection
{
    partial class EditFiberDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditFiberDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.txtConnectors = new System.Windows.Forms.TextBox();
            this.txtSplices = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtLength = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblUnits = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbConnectorType1 = new System.Windows.Forms.ComboBox();
            this.cmbConnectorType2 = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkApplyToAll = new System.Windows.Forms.CheckBox();
            this.cmbTestMethod = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbFTA = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtConnectors
            // 
            resources.ApplyResources(this.txtConnectors, "txtConnectors");
            this.txtConnectors.Name = "txtConnectors";
            this.txtConnectors.TextChanged += new System.EventHandler(this.txtChanged);
            // 
            // txtSplices
            // 
            resources.ApplyResources(this.txtSplices, "txtSplices");
            this.txtSplices.Name = "txtSplices";
            this.txtSplices.TextChanged += new System.EventHandler(this.txtChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtLength
            // 
            resources.ApplyResources(this.txtLength, "txtLength");
            this.txtLength.Name = "txtLength";
            this.txtLength.TextChanged += new System.EventHandler(this.txtLength_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblUnits
            // 
            resources.ApplyResources(this.lblUnits, "lblUnits");
            this.lblUnits.Name = "lblUnits";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbConnectorType1
            // 
            this.cmbConnectorType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnectorType1.FormattingEnabled = true;
            resources.ApplyResources(this.cmbConnectorType1, "cmbConnectorType1");
            this.cmbConnectorType1.Name = "cmbConnectorType1";
            // 
            // cmbConnectorType2
            // 
            this.cmbConnectorType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnectorType2.FormattingEnabled = true;
            resources.ApplyResources(this.cmbConnectorType2, "cmbConnectorType2");
            this.cmbConnectorType2.Name = "cmbConnectorType2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // chkApplyToAll
            // 
            resources.ApplyResources(this.chkApplyToAll, "chkApplyToAll");
            this.chkApplyToAll.Checked = true;
            this.chkApplyToAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkApplyToAll.Name = "chkApplyToAll";
            this.chkApplyToAll.UseVisualStyleBackColor = true;
            // 
            // cmbTestMethod
            // 
            this.cmbTestMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTestMethod.FormattingEnabled = true;
            resources.ApplyResources(this.cmbTestMethod, "cmbTestMethod");
            this.cmbTestMethod.Name = "cmbTestMethod";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cmbFTA
            // 
            this.cmbFTA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFTA.FormattingEnabled = true;
            resources.ApplyResources(this.cmbFTA, "cmbFTA");
            this.cmbFTA.Name = "cmbFTA";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // EditFiberDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.cmbFTA);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cmbTestMethod);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.chkApplyToAll);
            this.Controls.Add(this.cmbConnectorType2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbConnectorType1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblUnits);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtLength);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtSplices);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtConnectors);
            this.Controls.Add(this.label1);
            this.Name = "EditFiberDialog";
            this.Load += new System.EventHandler(this.EditFiberDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private TextBox txtConnectors;
        private TextBox txtSplices;
        private Label label2;
        private TextBox txtLength;
        private Label label3;
        private Button btnOK;
        private Button btnCancel;
        private Label lblUnits;
        private Label label4;
        private ComboBox cmbConnectorType1;
        private ComboBox cmbConnectorType2;
        private Label label5;
        private CheckBox chkApplyToAll;
        private ComboBox cmbTestMethod;
        private Label label6;
        private ComboBox cmbFTA;
        private Label label7;
    }
}
