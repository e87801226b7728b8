/*
 * Modal dialog that wraps a DataSelectionControl and turns the user's choice into an open type and
 * a DialogResult.OK close. On load it reloads the results tree and pulls the window back inside
 * the primary screen's working area. Each selection in the tree rebuilds the dropdown button from
 * the results manager's files. Each action handler sets OpenType first and then closes with OK, so
 * anything reading OpenType after the dialog closes sees the chosen action.
 */
using System;
using System.Windows.Forms;
using Jalvinor.CF.TestData;
using Jalvinor.Windows.Controls;
namespace Jalvinor.TRM.DataSelection
{
	public partial class ResultsExplorer : Form
	{
		/// <summary>
		/// Backing field for OpenType, overwritten by every handler that closes the dialog with OK.
		/// </summary>
		private DDOpenType ddOpenType;
		public ResultsExplorer()
		{
			InitializeComponent();
		}
		public DDOpenType OpenType
		{
			get { return this.ddOpenType; }
			set
			{
				this.ddOpenType = value;
				// Create is hidden only in Select mode; any other value, including the Insert set
				// by btnCreate_Click, shows it.
				this.btnCreate.Visible = this.ddOpenType != DDOpenType.Select;
			}
		}
		/// <summary>
		/// Reads the tree's active item at call time, so it reflects whatever is active when it is
		/// read rather than a value captured on close.
		/// </summary>
		public TreeItem SelectedItem { get { return this.dataSelectionControl1.Results.ActiveItem; } }
		/// <summary>
		/// SelectType and SelectButtonText only pass through to the dropdown button's override
		/// settings.
		/// </summary>
		public DDOpenType SelectType
		{
			get { return this.btnOpenEdit.OpenButtonOverrideType; }
			set { this.btnOpenEdit.OpenButtonOverrideType = value; }
		}
		public string SelectButtonText
		{
			get { return this.btnOpenEdit.OpenButtonOverrideText; }
			set { this.btnOpenEdit.OpenButtonOverrideText = value; }
		}
		
		public Jalvinor.Windows.Controls.ResultsManager.ResultsManager2 Results
		{ get { return this.dataSelectionControl1.Results; } }

		private void ResultsExplorer_Load(object sender, EventArgs e)
		{
			this.dataSelectionControl1.Results.ReloadTree(true);
			// The preview lays the selection out with the results template, as the report
			// wizard's data selection page does; without a template it has no page to draw.
			this.dataSelectionControl1.Preview.Document.LoadTemplates(new string[] { "Results.xml" }, Jalvinor.TRM.TRMPreview.Document.CulturePath.Localization);
			// Resize between 0, and the current "working area" which will be smaller than the screen area if the taskbar is active
			//   this is just an antidote for the strange Windows behavior where you use SuggestedSize and it enlarges your dialog to be "too" big
			if (this.Top + this.Height > Screen.PrimaryScreen.WorkingArea.Height)
			{
				// Example: working height 1040, Top 100, Height 1100 gives Top = max(0, -60) = 0
				// and Height = min(1100, 1040) = 1040. With Top 300 and Height 800, Top becomes
				// 240 and Height is unchanged.
				this.Top = Math.Max(0, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
				this.Height = Math.Min(this.Height, Screen.PrimaryScreen.WorkingArea.Height);
			}
			if (this.Left + this.Width > Screen.PrimaryScreen.WorkingArea.Width)
			{
				// Same clamp as above for the horizontal axis, against the working-area width.
				this.Left = Math.Max(0, Screen.PrimaryScreen.WorkingArea.Width - this.Width);
				this.Width = Math.Min(this.Width, Screen.PrimaryScreen.WorkingArea.Width);
			}
		}
		private void dataSelectionControl1_FiberItemSelected(object sender, Jalvinor.CF.TestData.TreeItem item)
		{
			this.btnOpenEdit.SetDropButton(item, this.dataSelectionControl1.Results.Files);
		}
		private void dataSelectionControl1_NodeDoubleClicked(object sender, Jalvinor.CF.TestData.TreeItem item)
		{
			// Only file items close the dialog; double-clicking a folder leaves it open. The open
			// type is the first action the open button offers for the item, or None when it
			// offers none. Setting DialogResult on a modal form ends ShowDialog.
			if (item.IsFile)
			{
				this.OpenType = this.btnOpenEdit.VisibleItems.Count > 0 ? this.btnOpenEdit.VisibleItems[0].OpenType : DDOpenType.None;
				this.DialogResult = DialogResult.OK;
			}
		}
		private void dataSelectionControl1_NodeSelected(object sender, Jalvinor.CF.TestData.TreeItem item)
		{
			this.btnOpenEdit.SetDropButton(item, this.dataSelectionControl1.Results.Files);
		}
		private void btnCreate_Click(object sender, EventArgs e)
		{
			this.OpenType = DDOpenType.Insert;
			this.DialogResult = DialogResult.OK;
		}
		private void btnOpenEdit_Click(object sender, EventArgs e)
		{
			// Uses whichever action the dropdown currently shows, which the selection handlers
			// above keep in step with the tree.
			this.OpenType = this.btnOpenEdit.SelectedType;
			this.DialogResult = DialogResult.OK;
		}
		private void batchEditToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.OpenType = DDOpenType.BatchEdit;
			this.DialogResult = DialogResult.OK;
		}
		private void traceEditorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.OpenType = DDOpenType.TraceEdit;
			this.DialogResult = DialogResult.OK;
		}
		private void oLTSEditorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.OpenType = DDOpenType.OLTSEdit;
			this.DialogResult = DialogResult.OK;
		}
	}
}
