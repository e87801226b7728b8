using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvinor.TRM.DataSelection
{
	partial class ResultsExplorer
	{
		private IContainer components = null;
		private DataSelectionControl dataSelectionControl1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnCreate;
		private Jalvinor.Windows.Controls.TRMDropdownButton btnOpenEdit;
		private System.Windows.Forms.Button btnOK;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ResultsExplorer));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.dataSelectionControl1 = new DataSelectionControl();
			this.btnOpenEdit = new Jalvinor.Windows.Controls.TRMDropdownButton();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnCreate
			// 
			resources.ApplyResources(this.btnCreate, "btnCreate");
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.UseVisualStyleBackColor = true;
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// dataSelectionControl1
			// 
			resources.ApplyResources(this.dataSelectionControl1, "dataSelectionControl1");
			this.dataSelectionControl1.Name = "dataSelectionControl1";
			this.dataSelectionControl1.NodeSelected += new NodeSelectedHandler(this.dataSelectionControl1_NodeSelected);
			this.dataSelectionControl1.NodeDoubleClicked += new NodeDoubleClickedHandler(this.dataSelectionControl1_NodeDoubleClicked);
			this.dataSelectionControl1.FiberItemSelected += new FiberItemSelectedHandler(this.dataSelectionControl1_FiberItemSelected);
			// 
			// btnOpenEdit
			// 
			resources.ApplyResources(this.btnOpenEdit, "btnOpenEdit");
			this.btnOpenEdit.Name = "btnOpenEdit";
			this.btnOpenEdit.UseVisualStyleBackColor = true;
			this.btnOpenEdit.Click += new System.EventHandler(this.btnOpenEdit_Click);
			// 
			// ResultsExplorer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.dataSelectionControl1);
			this.Controls.Add(this.btnCreate);
			this.Controls.Add(this.btnOpenEdit);
			this.Controls.Add(this.btnOK);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "ResultsExplorer";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.ResultsExplorer_Load);
			this.ResumeLayout(false);
		}
	}
}
