namespace Jalvinor.Windows.Controls.ResultsManager
{
	partial class SaveAsDialog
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveAsDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtJob = new System.Windows.Forms.TextBox();
			this.txtEnd1 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtEnd2 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtCable = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lblConflict = new System.Windows.Forms.Label();
			this.btnNewFolder = new System.Windows.Forms.Button();
			this.txtSource = new System.Windows.Forms.TextBox();
			this.grpDestination = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.radEnd2 = new System.Windows.Forms.RadioButton();
			this.radEnd1 = new System.Windows.Forms.RadioButton();
			this.label9 = new System.Windows.Forms.Label();
			this.txtFiber = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.btnUnDo = new System.Windows.Forms.Button();
			this.txtDestination = new System.Windows.Forms.TextBox();
			this.txtRoute = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tree = new ResultsManager2();
			this.grpSource = new System.Windows.Forms.GroupBox();
			this.grpDestination.SuspendLayout();
			this.grpSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtJob
			// 
			resources.ApplyResources(this.txtJob, "txtJob");
			this.txtJob.Name = "txtJob";
			this.txtJob.TextChanged += new System.EventHandler(this.jrcTextChanged);
			this.txtJob.Validated += new System.EventHandler(this.txtField_Validated);
			// 
			// txtEnd1
			// 
			resources.ApplyResources(this.txtEnd1, "txtEnd1");
			this.txtEnd1.Name = "txtEnd1";
			this.txtEnd1.TextChanged += new System.EventHandler(this.jrcTextChanged);
			this.txtEnd1.Validated += new System.EventHandler(this.txtField_Validated);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// txtEnd2
			// 
			resources.ApplyResources(this.txtEnd2, "txtEnd2");
			this.txtEnd2.Name = "txtEnd2";
			this.txtEnd2.TextChanged += new System.EventHandler(this.jrcTextChanged);
			this.txtEnd2.Validated += new System.EventHandler(this.txtField_Validated);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtCable
			// 
			resources.ApplyResources(this.txtCable, "txtCable");
			this.txtCable.Name = "txtCable";
			this.txtCable.TextChanged += new System.EventHandler(this.jrcTextChanged);
			this.txtCable.Validated += new System.EventHandler(this.txtField_Validated);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// lblConflict
			// 
			resources.ApplyResources(this.lblConflict, "lblConflict");
			this.lblConflict.ForeColor = System.Drawing.Color.Red;
			this.lblConflict.Name = "lblConflict";
			// 
			// btnNewFolder
			// 
			resources.ApplyResources(this.btnNewFolder, "btnNewFolder");
			this.btnNewFolder.Name = "btnNewFolder";
			this.btnNewFolder.UseVisualStyleBackColor = true;
			this.btnNewFolder.Click += new System.EventHandler(this.btnNewFolder_Click);
			// 
			// txtSource
			// 
			resources.ApplyResources(this.txtSource, "txtSource");
			this.txtSource.Name = "txtSource";
			this.txtSource.ReadOnly = true;
			this.txtSource.TabStop = false;
			// 
			// grpDestination
			// 
			resources.ApplyResources(this.grpDestination, "grpDestination");
			this.grpDestination.Controls.Add(this.label6);
			this.grpDestination.Controls.Add(this.label5);
			this.grpDestination.Controls.Add(this.radEnd2);
			this.grpDestination.Controls.Add(this.radEnd1);
			this.grpDestination.Controls.Add(this.label9);
			this.grpDestination.Controls.Add(this.txtFiber);
			this.grpDestination.Controls.Add(this.label8);
			this.grpDestination.Controls.Add(this.btnUnDo);
			this.grpDestination.Controls.Add(this.btnNewFolder);
			this.grpDestination.Controls.Add(this.txtDestination);
			this.grpDestination.Controls.Add(this.txtRoute);
			this.grpDestination.Controls.Add(this.lblConflict);
			this.grpDestination.Controls.Add(this.label7);
			this.grpDestination.Controls.Add(this.btnOK);
			this.grpDestination.Controls.Add(this.btnCancel);
			this.grpDestination.Controls.Add(this.txtCable);
			this.grpDestination.Controls.Add(this.tree);
			this.grpDestination.Controls.Add(this.label4);
			this.grpDestination.Controls.Add(this.txtEnd2);
			this.grpDestination.Controls.Add(this.label3);
			this.grpDestination.Controls.Add(this.txtEnd1);
			this.grpDestination.Controls.Add(this.label2);
			this.grpDestination.Controls.Add(this.txtJob);
			this.grpDestination.Controls.Add(this.label1);
			this.grpDestination.Name = "grpDestination";
			this.grpDestination.TabStop = false;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// radEnd2
			// 
			resources.ApplyResources(this.radEnd2, "radEnd2");
			this.radEnd2.Name = "radEnd2";
			this.radEnd2.TabStop = true;
			this.radEnd2.UseVisualStyleBackColor = true;
			// 
			// radEnd1
			// 
			resources.ApplyResources(this.radEnd1, "radEnd1");
			this.radEnd1.Name = "radEnd1";
			this.radEnd1.TabStop = true;
			this.radEnd1.UseVisualStyleBackColor = true;
			this.radEnd1.CheckedChanged += new System.EventHandler(this.radEnd_CheckedChanged);
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// txtFiber
			// 
			resources.ApplyResources(this.txtFiber, "txtFiber");
			this.txtFiber.Name = "txtFiber";
			this.txtFiber.ReadOnly = true;
			this.txtFiber.TabStop = false;
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// btnUnDo
			// 
			resources.ApplyResources(this.btnUnDo, "btnUnDo");
			this.btnUnDo.Name = "btnUnDo";
			this.btnUnDo.UseVisualStyleBackColor = true;
			this.btnUnDo.Click += new System.EventHandler(this.btnUnDo_Click);
			// 
			// txtDestination
			// 
			resources.ApplyResources(this.txtDestination, "txtDestination");
			this.txtDestination.Name = "txtDestination";
			this.txtDestination.ReadOnly = true;
			this.txtDestination.TabStop = false;
			// 
			// txtRoute
			// 
			resources.ApplyResources(this.txtRoute, "txtRoute");
			this.txtRoute.Name = "txtRoute";
			this.txtRoute.ReadOnly = true;
			this.txtRoute.TabStop = false;
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// tree
			// 
			resources.ApplyResources(this.tree, "tree");
			this.tree.ShowEditControls = false;
			this.tree.ShowFiberItems = false;
			this.tree.ShowPathDetailWindow = false;
			this.tree.NodeSelected += new System.EventHandler<TreeItemEventArgs>(this.tree_NodeSelected);
			this.tree.TreeLoadCompleted += new System.EventHandler<System.EventArgs>(this.tree_TreeLoadCompleted);
			// 
			// grpSource
			// 
			resources.ApplyResources(this.grpSource, "grpSource");
			this.grpSource.BackColor = System.Drawing.SystemColors.Control;
			this.grpSource.Controls.Add(this.txtSource);
			this.grpSource.Name = "grpSource";
			this.grpSource.TabStop = false;
			// 
			// SaveAsDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.grpSource);
			this.Controls.Add(this.grpDestination);
			this.Name = "SaveAsDialog";
			this.Load += new System.EventHandler(this.SaveAsDialog_Load);
			this.grpDestination.ResumeLayout(false);
			this.grpDestination.PerformLayout();
			this.grpSource.ResumeLayout(false);
			this.grpSource.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		public System.Windows.Forms.Button btnCancel;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox txtJob;
		public System.Windows.Forms.TextBox txtEnd1;
		public System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox txtEnd2;
		public System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox txtCable;
		public System.Windows.Forms.Label label4;
		public ResultsManager2 tree;
		public System.Windows.Forms.Label lblConflict;
		public System.Windows.Forms.Button btnNewFolder;
		public System.Windows.Forms.TextBox txtSource;
		public System.Windows.Forms.GroupBox grpDestination;
		public System.Windows.Forms.GroupBox grpSource;
		public System.Windows.Forms.TextBox txtRoute;
		public System.Windows.Forms.Label label7;
		public System.Windows.Forms.TextBox txtDestination;
		public System.Windows.Forms.Button btnUnDo;
		public System.Windows.Forms.RadioButton radEnd2;
		public System.Windows.Forms.RadioButton radEnd1;
		public System.Windows.Forms.Label label9;
		public System.Windows.Forms.TextBox txtFiber;
		public System.Windows.Forms.Label label8;
		public System.Windows.Forms.Label label6;
		public System.Windows.Forms.Label label5;
	}
}
