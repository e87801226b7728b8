using System.ComponentModel;

namespace Jalvinor.TRM.Report.Wizard
{
	public partial class SelectTemplateDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Jalvinor.TRM.Report.Wizard.SelectTemplateDialog));
            this.OKBtn = new Infragistics.Win.Misc.UltraButton();
            this.CancelBtn = new Infragistics.Win.Misc.UltraButton();
            this.TemplatePanel = new System.Windows.Forms.Panel();
            this.InstructionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.TemplatePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // OKBtn
            // 
            resources.ApplyResources(this.OKBtn, "OKBtn");
            this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // TemplatePanel
            // 
            resources.ApplyResources(this.TemplatePanel, "TemplatePanel");
            this.TemplatePanel.Controls.Add(this.InstructionLabel);
            this.TemplatePanel.Name = "TemplatePanel";
            this.TemplatePanel.Resize += new System.EventHandler(this.TemplatePanel_Resize);
            // 
            // InstructionLabel
            // 
            resources.ApplyResources(this.InstructionLabel, "InstructionLabel");
            this.InstructionLabel.Name = "InstructionLabel";
            // 
            // timer1
            // 
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // SelectTemplateDialog
            // 
            this.AcceptButton = this.OKBtn;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.CancelBtn;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.TemplatePanel);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OKBtn);
            this.KeyPreview = true;
            this.Name = "SelectTemplateDialog";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SelectTemplateDialog_Load);
            this.TemplatePanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		protected Infragistics.Win.Misc.UltraButton OKBtn;
		protected Infragistics.Win.Misc.UltraButton CancelBtn;
		protected System.Windows.Forms.Panel TemplatePanel;
		protected Infragistics.Win.Misc.UltraLabel InstructionLabel;
		private System.Windows.Forms.Timer timer1;

		#endregion
	}
}
