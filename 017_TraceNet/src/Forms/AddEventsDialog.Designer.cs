namespace Trace_Net.Forms
{
	partial class AddEventsDialog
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEventsDialog));
			this.lblLocation = new System.Windows.Forms.Label();
			this.lblLoss = new System.Windows.Forms.Label();
			this.lblType = new System.Windows.Forms.Label();
			this.lblSource = new System.Windows.Forms.Label();
			this.lblReflectance = new System.Windows.Forms.Label();
			this.lblComment = new System.Windows.Forms.Label();
			this.txtLocation = new System.Windows.Forms.TextBox();
			this.txtLoss = new System.Windows.Forms.TextBox();
			this.txtType = new System.Windows.Forms.TextBox();
			this.txtSource = new System.Windows.Forms.TextBox();
			this.txtReflectance = new System.Windows.Forms.TextBox();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblLocation
			// 
			resources.ApplyResources(this.lblLocation, "lblLocation");
			this.lblLocation.Name = "lblLocation";
			// 
			// lblLoss
			// 
			resources.ApplyResources(this.lblLoss, "lblLoss");
			this.lblLoss.Name = "lblLoss";
			// 
			// lblType
			// 
			resources.ApplyResources(this.lblType, "lblType");
			this.lblType.Name = "lblType";
			// 
			// lblSource
			// 
			resources.ApplyResources(this.lblSource, "lblSource");
			this.lblSource.Name = "lblSource";
			// 
			// lblReflectance
			// 
			resources.ApplyResources(this.lblReflectance, "lblReflectance");
			this.lblReflectance.Name = "lblReflectance";
			// 
			// lblComment
			// 
			resources.ApplyResources(this.lblComment, "lblComment");
			this.lblComment.Name = "lblComment";
			// 
			// txtLocation
			// 
			resources.ApplyResources(this.txtLocation, "txtLocation");
			this.txtLocation.Name = "txtLocation";
			this.txtLocation.ReadOnly = true;
			// 
			// txtLoss
			// 
			resources.ApplyResources(this.txtLoss, "txtLoss");
			this.txtLoss.Name = "txtLoss";
			this.txtLoss.ReadOnly = true;
			// 
			// txtType
			// 
			resources.ApplyResources(this.txtType, "txtType");
			this.txtType.Name = "txtType";
			this.txtType.ReadOnly = true;
			// 
			// txtSource
			// 
			resources.ApplyResources(this.txtSource, "txtSource");
			this.txtSource.Name = "txtSource";
			this.txtSource.ReadOnly = true;
			// 
			// txtReflectance
			// 
			resources.ApplyResources(this.txtReflectance, "txtReflectance");
			this.txtReflectance.Name = "txtReflectance";
			this.txtReflectance.ReadOnly = true;
			// 
			// txtComment
			// 
			resources.ApplyResources(this.txtComment, "txtComment");
			this.txtComment.Name = "txtComment";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// AddEventsDialog
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.txtReflectance);
			this.Controls.Add(this.txtSource);
			this.Controls.Add(this.txtType);
			this.Controls.Add(this.txtLoss);
			this.Controls.Add(this.txtLocation);
			this.Controls.Add(this.lblComment);
			this.Controls.Add(this.lblReflectance);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.lblLoss);
			this.Controls.Add(this.lblLocation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddEventsDialog";
			this.Opacity = 1D;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblLocation;
		private System.Windows.Forms.Label lblLoss;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Label lblSource;
		private System.Windows.Forms.Label lblReflectance;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.TextBox txtLocation;
		private System.Windows.Forms.TextBox txtLoss;
		private System.Windows.Forms.TextBox txtType;
		private System.Windows.Forms.TextBox txtSource;
		private System.Windows.Forms.TextBox txtReflectance;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
	}
}
