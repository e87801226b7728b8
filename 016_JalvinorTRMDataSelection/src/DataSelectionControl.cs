/*
 * User control that pairs a results tree with a preview pane. On node selection it gathers every
 * file under all selected nodes into Files, then hands them and the tree's selection counts to the
 * preview document. After that it re-raises the event as its own TreeItem-based event. Fiber item
 * selection only updates the preview before re-raising. The Has* checks scan Files, or for OLTS
 * the preview's OPM reports, so they reflect the last node selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Jalvinor.TRM.TRMPreview;

using Jalvinor.CF.Settings;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.Windows.Controls.ResultsManager;	// ResultsManager2

namespace Jalvinor.TRM.DataSelection
{
	public partial class DataSelectionControl : UserControl
	{
		/// <summary>
		/// Files returns this same list, not a copy, so changes made through Files affect every
		/// Has* check.
		/// </summary>
		private List<FileItem> files = new List<FileItem>();
		/// <summary>
		/// Stored and returned through Traces only; nothing in this class reads it.
		/// </summary>
		private Jalvinor.CF.OTDR.Logic.CTraces traces;
		public DataSelectionControl()
		{
			this.InitializeComponent();
		}
		public List<FileItem> Files { get { return this.files; } }
		public bool HasTrace
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.Trace) return true; } return false; } }
		public bool HasTraceAZ
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.TraceAZ) return true; } return false; } }
		public bool HasTraceZA
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.TraceZA) return true; } return false; } }
		public bool HasTraceM
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.TraceM) return true; } return false; } }
		public bool HasTraceAZM
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.TraceAZM) return true; } return false; } }
		public bool HasTraceZAM
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.TraceZAM) return true; } return false; } }
		public bool HasOPM
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.OPM) return true; } return false; } }
		public bool HasOLTS
		{ get { foreach (string sKey in this.Preview.Document.OPMReports.Keys) { if (this.Preview.Document.OPMReports[sKey].ContainsOLTSData) return true; } return false; } }
		public bool HasImage
		{ get { foreach (FileItem file in files) { if (file.Type == ResultsItemType.Image || file.Type == ResultsItemType.ImageAZ || file.Type == ResultsItemType.ImageZA) return true; } return false; } }
		public TRMPreviewCtl Preview { get { return this.trmPreview; } }
		public Jalvinor.Windows.Controls.ResultsManager.ResultsManager2 Results { get { return this.resultsManager; } }
		public Jalvinor.CF.OTDR.Logic.CTraces Traces { get { return this.traces; } set { this.traces = value; } }
		/// <summary>
		/// Set while the enabled state changes: Mono repaints each control through Refresh() when
		/// a modal dialog disables or re-enables its form, which must not reload the tree.
		/// </summary>
		private bool mbEnabledChanging;
		protected override void OnEnabledChanged(EventArgs e)
		{
			this.mbEnabledChanging = true;
			try { base.OnEnabledChanged(e); }
			finally { this.mbEnabledChanging = false; }
		}
		public override void Refresh()
		{
			base.Refresh();
			// The repaint is followed by a full tree reload, the same call the dialog makes on
			// load.
			if (!this.mbEnabledChanging)
				this.resultsManager.ReloadTree(true);
		}
		private void DataSelectionControl_Load(object sender, EventArgs e)
		{
			// Reduce the width of the results manager to allow for the resized preview/print
			float pageWidth = this.Preview.DisplayRectangle.Height * 8.5f / 11f;
			// Page width for an 8.5 by 11 portrait page at the preview's height. For example,
			// height 660 gives 510, and in a 900-wide control the tree gets 390.
			this.resultsManager.Width = (int)(this.Width - pageWidth);
		}
		private void resultsManager_FiberItemSelected(object sender, Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs e)
		{
			// The wait cursor covers the preview update; finally restores it even if the preview
			// throws.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				this.Preview.Document.ItemSelected(e.TreeItem);
				this.OnFiberItemSelected(sender, e.TreeItem);
			}
			finally { this.Cursor = Cursors.Default; }
		}
		private void resultsManager_NodeDoubleClicked(object sender, Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs e)
		{
			this.OnNodeDoubleClicked(sender, e.TreeItem);
		}
		private void resultsManager_NodeSelected(object sender, Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				this.GetSelectedNodesFiles(false);	// don't override folder filters yet...
				// Files is rebuilt just before this, so the counts describe the current selection
				// and not the previous one.
				this.Preview.Document.GetCounts(this.Files, this.resultsManager.SelectedItems, this.resultsManager.SelectedItemsWithData);
				this.Preview.Document.ItemSelected(e.TreeItem);
				// Listeners run only after the preview is updated, so handlers such as the
				// dialog's see the new state.
				this.OnNodeSelected(sender, e.TreeItem);
			}
			finally { this.Cursor = Cursors.Default; }
		}
		private void GetSelectedNodesFiles(bool bOverrideFolderFilter)
		{
			// Cleared in place rather than replaced, so references obtained from Files stay
			// current.
			this.Files.Clear();
			for (int i = 0; i < this.resultsManager.SelectedNodes.Count; i++)
			{
				List<FileItem> list = this.resultsManager.GetAllFiles((TreeNode)this.resultsManager.SelectedNodes[i], bOverrideFolderFilter);
				// Files from each selected node are appended in selection order; the sort below
				// then orders the whole list.
				foreach (FileItem file in list) { this.Files.Add(file); }
			}
			this.Files.Sort(FileItem.SortTraces);
		}

		#region ICFEvent handlers
		public event NodeDoubleClickedHandler NodeDoubleClicked;
		/// <summary>
		/// Each On* method checks for null, so raising an event with no subscribers does nothing.
		/// </summary>
		private void OnNodeDoubleClicked(object sender, TreeItem item) { if (this.NodeDoubleClicked != null) { NodeDoubleClicked(sender, item); } }
		public event NodeSelectedHandler NodeSelected;
		private void OnNodeSelected(object sender, TreeItem item) { if (this.NodeSelected != null) { NodeSelected(sender, item); } }
		public event NodeSelectedHandler NodeEntered;
		private void OnNodeEntered(object sender, TreeItem item) { if (this.NodeEntered != null) { NodeEntered(sender, item); } }
		public event FiberItemSelectedHandler FiberItemSelected;
		private void OnFiberItemSelected(object sender, TreeItem item) { if (this.FiberItemSelected != null) { FiberItemSelected(sender, item); } }
		#endregion
	}
}
