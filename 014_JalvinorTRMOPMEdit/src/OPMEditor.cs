/*
 * Runs a two-pane reorganising screen: source test-result files are opened in the left tab set,
 * and new destination files are filled in the right tab set by dropping, pasting, moving or
 * deleting grid cells. Each OPMEdit2 editor is linked to its tab through its Tag, so the editor
 * lists, the active-grid lookups and SetTabText all find an editor by comparing that Tag with a
 * tab. Drops and deletes are added in order to mlHistory, which UnDo replays for one destination
 * at a time. Saving first backs up every source file once, then saves the editors and reports the
 * names of any that failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Jalvinor.CF.TestData;

namespace Jalvinor.TRM.OPMEdit
{
	/// <summary>
	/// <br />
	/// <br />
	/// <strong><em><u>Assembly: Jalvinor.TRM.OPMEdit</u></em></strong><br />
	/// <strong>Namespace: OPMEdit</strong><br />
	/// <strong>Control: OPMEditor</strong><br />
	/// 
	/// <br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~AddSource.html" class="codeRef">OPMEditor.AddSource</a> : EventHandler(OnAddSource, an event triggered when the user asks to add a new source<br />
	/// Variables<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~DataChanged.html" class="codeRef">OPMEditor.DataChanged</a> : Boolean(get, Determines if any data has changed)<br />
	/// Functions<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~Close.html" class="codeRef">OPMEditor.Close</a> : void(Closes this view)<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~GetChangedFiles.html" class="codeRef">OPMEditor.GetChangedFiles</a> : void(Gets a list of changed file items)<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~OnKeyPress.html" class="codeRef">OPMEditor.OnKeyPress</a> : void(Called when the datavase window has a key pressed)<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~LoadFile.html" class="codeRef">OPMEditor.LoadFile</a> : void(Loads a file item for use in the destination window)<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~LoadFiles.html" class="codeRef">OPMEditor.LoadFiles</a> : void(Loads a list of file items for use in source window)<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~SaveFile.html" class="codeRef">OPMEditor.SaveFile</a> : void(Saves the grid to a destination file name)<br />
	/// <a href="Jalvinor.TRM.OPMEdit~Jalvinor.TRM.OPMEdit.OPMEditor~SaveFiles.html" class="codeRef">OPMEditor.SaveFiles</a> : void(Saves the grids)<br />
	/// <br />
	/// The user control that contains the OPM database in two windows.  One is the source and the other is the destination.
	/// </summary>
	public partial class OPMEditor : UserControl
	{
		#region

		/// <summary>
		/// Occurs when a user asks to Add new source data to this screen
		/// </summary>
		public event EventHandler AddSource;

		/// <summary>
		/// Raise the OnAddSource event.
		/// </summary>
		private void OnAddSource()
		{
			// The null check keeps the call from throwing when no handler is attached.
			if (AddSource != null)
				AddSource(this, new System.EventArgs());
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the OPMEditor class.
		/// </summary>
		public OPMEditor()
		{
			InitializeComponent();

			// The default tab colour is captured before SetTabText can paint any tab red, so
			// duplicate colouring can later be reset to it.
			mcTabColor = destinationTabs.Tabs[0].Appearance.BackColor;

			// The Tag links each editor to its tab; GetActiveSourceGrid, GetActiveDestinationGrid
			// and SetTabText all rely on it.
			opmSource.Tag = sourceTabs.Tabs[0];
			this.sourceEditors.Add(opmSource);
			opmDestination.Tag = destinationTabs.Tabs[0];
			opmDestination.ShowJobRouteCable = true;
			this.destinationEditors.Add(opmDestination);
			// AllowEdit must be set before SetEvents runs, because SetEvents only wires delete,
			// paste, drop and key handlers for editable grids.
			opmDestination.GridContainer.AllowEdit = true;

			this.SetEvents(this.opmSource);
			this.SetEvents(this.opmDestination);
		}

		/// <summary>
		/// List of source editors
		/// </summary>
		private List<OPMEdit2> sourceEditors = new List<OPMEdit2>();

		/// <summary>
		/// List of destination editors
		/// </summary>
		private List<OPMEdit2> destinationEditors = new List<OPMEdit2>();

		/// <summary>
		/// List of undo items
		/// </summary>
		private List<DroppedItem> mlHistory = new List<DroppedItem>();

		#region Properties

		/// <summary>
		/// Determines if any data has changed
		/// </summary>
		public bool DataChanged
		{
			// Read-only sources are ignored here, while every destination counts, so a source
			// locked by the reorganise step cannot report pending changes.
			get
			{
				bool bDataChanged = false;
				for (int count = 0; count < sourceEditors.Count; count++)
				{
					if (!sourceEditors[count].ReadOnly && sourceEditors[count].DataChanged)
						bDataChanged = true;
				}
				for (int count = 0; count < destinationEditors.Count; count++)
				{
					if (destinationEditors[count].DataChanged)
						bDataChanged = true;
				}
				return bDataChanged;
			}
		}

		#endregion Properties

		/// <summary>
		/// Stores a copy of the passed grid
		/// </summary>
		CopiedItems mCopiedItems;

		/// <summary>
		/// Default tab color
		/// </summary>
		private System.Drawing.Color mcTabColor = Color.Empty;

		#region Functions

		/// <summary>
		/// Closes this view
		/// </summary>
		public void Close()
		{
			// Only the first source editor and its tab survive; extra sources are removed from the
			// tab control and from the list together.
			while (sourceEditors.Count > 1)
			{
				sourceTabs.Tabs.Remove((Infragistics.Win.UltraWinTabControl.UltraTab)sourceEditors[1].Tag);
				sourceEditors.Remove(sourceEditors[1]);
			}
			int nIndex = 1;
			// Destination editors whose tab reads "+" are stepped over by advancing nIndex, so the
			// loop ends once every other extra destination is removed.
			while (destinationEditors.Count > nIndex)
			{
				Infragistics.Win.UltraWinTabControl.UltraTab tab = (Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[nIndex].Tag;
				if (tab.Text != "+")
				{
					destinationTabs.Tabs.Remove(tab);
					destinationEditors.Remove(destinationEditors[nIndex]);
				}
				else
					nIndex++;
			}
			sourceEditors[0].Clear();
			destinationEditors[0].Clear();
			this.mlHistory.Clear();
			mCopiedItems = null;
			// With only the first source tab and the add tab left, the count is 2, so the add tab
			// and button become visible again.
			sourceTabs.Tabs["AddSource"].Visible = sourceTabs.Tabs.Count <= 2;
			this.btnAddSource.Visible = sourceTabs.Tabs.Count <= 2;
			destinationSplitter.Visible = false;
			destinationTabs.Visible = false;
			pnlButtonBar.Visible = true;
			this.SetTabText();
		}

		/// <summary>
		/// Gets a list of changed file items
		/// </summary>
		/// <returns></returns>
		public List<Jalvinor.CF.TestData.FileItem> GetChangedFiles()
		{
			List<Jalvinor.CF.TestData.FileItem> items = new List<Jalvinor.CF.TestData.FileItem>();
			for (int count = 0; count < sourceEditors.Count; count++)
			{
				// The pending row edit in the file info grid is committed first, so the
				// DataChanged check below sees edits that are still in progress.
				sourceEditors[count].FileInfo.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.CommitRow);
				string sFile = sourceEditors[count].GetFileName();
				// A source is listed only if it is editable, changed, has a file name and has at
				// least one grid row.
				if (!sourceEditors[count].ReadOnly && sourceEditors[count].DataChanged && sFile.Length > 0 && 
					sourceEditors[count].GridContainer.Grid.Rows.Count > 0)
				{
					Jalvinor.CF.TestData.FileItem fileItem = new Jalvinor.CF.TestData.FileItem(Jalvinor.CF.Settings.ResultsItemType.OPM, sFile);
					items.Add(fileItem);
				}
			}
			for (int count = 0; count < destinationEditors.Count; count++)
			{
				destinationEditors[count].FileInfo.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.CommitRow);
				string sFile = destinationEditors[count].GetFileName();
                // Destinations have no read-only check, but still need a file name and at least
                // one row.
                if (destinationEditors[count].DataChanged && sFile.Length > 0 && destinationEditors[count].GridContainer.Grid.Rows.Count > 0)
				{
					Jalvinor.CF.TestData.FileItem fileItem = new Jalvinor.CF.TestData.FileItem(Jalvinor.CF.Settings.ResultsItemType.OPM, sFile);
					items.Add(fileItem);
				}
			}
			return items;
		}

		/// <summary>
		/// Called when the datavase window has a key pressed
		/// </summary>
		/// <param name="e"></param>
		public void OnKeyPress(KeyEventArgs e)
		{
			// Ctrl+Z undoes, Ctrl+C and Ctrl+X store the selection, Ctrl+V and Shift+Insert paste
			// only when something was stored, Shift+Delete stores the selection and plain Delete
			// clears destination cells.
			switch (e.KeyCode)
			{
				case Keys.Z:
					if (e.Control)
						UnDo();
					break;
				case Keys.C:
				case Keys.X:
					if (e.Control)
						CopyCells();
					break;
				case Keys.Insert:
					if (e.Shift && mCopiedItems != null)
					{
						PasteCells();
					}
					break;
				case Keys.Delete:
					if (e.Shift)
					{
						CopyCells();
					}
					else
					{
						DeleteCells();
					}
					break;
				case Keys.V:
					if (e.Control && mCopiedItems != null)
						PasteCells();
					break;
			}
		}

		/// <summary>
		/// Loads a file item for use in the destination window
		/// </summary>
		/// <param name="item"></param>
		public void LoadFile(TreeItem item)
		{
			// A second source is only added while a single source editor exists; later calls only
			// refresh the tab text.
			if (sourceEditors.Count == 1)
			{
				// Inserting at Count - 1 puts the new tab before the add tab, which stays last.
				Infragistics.Win.UltraWinTabControl.UltraTab tab = sourceTabs.Tabs.Insert(sourceTabs.Tabs.Count - 1);
				OPMEdit2 editor2 = new OPMEdit2();
				editor2.Dock = System.Windows.Forms.DockStyle.Fill;
				editor2.Tag = tab;
				// Only the first file of the tree item is loaded.
				editor2.LoadFile(item.Files[0]);
				this.sourceEditors.Add(editor2);
				tab.TabPage.Controls.Add(editor2);
				sourceTabs.SelectedTab = tab;
				this.SetEvents(editor2);
                // Once two sources are open, all sources become read-only so only destinations can
                // be edited.
                for (int count = 0; count < sourceEditors.Count; count++)
				{
					sourceEditors[count].ReadOnly = true;
				}
			}
			this.SetTabText();
		}

		/// <summary>
		/// Loads a list of file items for use in source window
		/// </summary>
		/// <param name="list"></param>
		public void LoadFiles(List<FileItem> list)
		{
			// Close leaves exactly one source editor, so only the first entry of the list is
			// loaded below and later entries are not.
			this.Close();
			destinationEditors[0].Clear();
			for (int count = 0; count < list.Count; count++)
			{
				if (count < sourceEditors.Count)
					sourceEditors[count].LoadFile(list[count]);
			}
			// The destination gets its own copy of the first source's job, so changes to the
			// destination job leave the source report untouched.
			JobClass job = new JobClass();
			sourceEditors[0].Report.Job.CopyTo(job);
			destinationEditors[0].Report = new OPMReport(job);
			destinationEditors[0].SetAsDestination();
			destinationTabs.SelectedTab = destinationTabs.Tabs[0];
			this.SetTabText();
		}

		/// <summary>
		/// Sets the text of the tabs
		/// </summary>
		private void SetTabText()
		{
			// Maps each destination tab text already seen to its tab, so a later tab with the same
			// text can be flagged.
			Dictionary<string, Infragistics.Win.UltraWinTabControl.UltraTab> keys = new Dictionary<string, Infragistics.Win.UltraWinTabControl.UltraTab>();
			for (int count = 0; count < sourceEditors.Count; count++)
			{
				if (sourceEditors[count].Report != null)
				{
					Infragistics.Win.UltraWinTabControl.UltraTab tab = (Infragistics.Win.UltraWinTabControl.UltraTab)sourceEditors[count].Tag;
					// Tab text is the job name, the active route and the active cable ID separated
					// by spaces.
					tab.Text = sourceEditors[count].Report.Job.Name + " " + sourceEditors[count].Report.Job.ActiveRoute + " " + sourceEditors[count].Report.Job.ActiveCable.CableID;
				}
				else
				{
					((Infragistics.Win.UltraWinTabControl.UltraTab)sourceEditors[count].Tag).Text = Jalvinor.TRM.OPMEdit.Properties.Resources.New_Source;
				}
				// The " *" marker is added only for editable sources with changes.
				if (!sourceEditors[count].ReadOnly && sourceEditors[count].DataChanged)
					((Infragistics.Win.UltraWinTabControl.UltraTab)sourceEditors[count].Tag).Text += " *";
			}
			for (int count = 0; count < destinationEditors.Count; count++)
			{
				if (destinationEditors[count].Report != null)
				{
					Infragistics.Win.UltraWinTabControl.UltraTab tab = (Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag;
					tab.Text = destinationEditors[count].Report.Job.Name + " " + destinationEditors[count].Report.Job.ActiveRoute + " " + destinationEditors[count].Report.Job.ActiveCable.CableID;
					// The duplicate check uses the text before " *" is appended, so a changed and
					// an unchanged destination with the same job, route and cable still clash; for
					// example two tabs both reading "J1 R1 C1" are both painted red.
					if (keys.ContainsKey(((Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag).Text))
					{
						((Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag).Appearance.BackColor = Color.Red;
						keys[((Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag).Text].Appearance.BackColor = Color.Red;
					}
					else
					{
						((Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag).Appearance.BackColor = mcTabColor;
						// The first tab with a given text gets the default colour on every call,
						// so the red clears once the clash is gone.
						keys.Add(((Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag).Text, (Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag);
					}
				}
				else
				{
					((Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag).Text = Jalvinor.TRM.OPMEdit.Properties.Resources.New_Destination;
				}
				if (destinationEditors[count].DataChanged)
					((Infragistics.Win.UltraWinTabControl.UltraTab)destinationEditors[count].Tag).Text += " *";
			}
			// The add tab and button only show while there are at most two tabs, that is one
			// source plus the add tab.
			sourceTabs.Tabs["AddSource"].Visible = sourceTabs.Tabs.Count <= 2;
			this.btnAddSource.Visible = sourceTabs.Tabs.Count <= 2;
		}

		/// <summary>
		/// Saves the grid to a destination file name
		/// </summary>
		/// <param name="sFileName"></param>
		public void SaveFile(string sFileName)
		{
			// Backups of all sources are made before anything is written.
			this.CreateBackup();
			StringBuilder sb = new StringBuilder();
			for (int count = 0; count < sourceEditors.Count; count++)
			{
				// Only editors whose report file name equals sFileName are saved; read-only
				// sources are skipped.
				if (!sourceEditors[count].ReadOnly && sourceEditors[count].Report.FileName == sFileName)
					if (!sourceEditors[count].SaveFile())
						sb.Append("\r\n" + sourceEditors[count].Report.FileName);
			}
			for (int count = 0; count < destinationEditors.Count; count++)
			{
				if (!destinationEditors[count].ReadOnly && destinationEditors[count].Report.FileName == sFileName)
					if (!destinationEditors[count].SaveFile())
						sb.Append("\r\n" + destinationEditors[count].Report.FileName);
			}
			// Each failed file name was appended after a line break, so the message lists one name
			// per line.
			if (sb.ToString().Length > 0)
			{
				this.RestoreBackup();
                System.Windows.Forms.MessageBox.Show(string.Format(Jalvinor.TRM.OPMEdit.Properties.Resources.Error_Saving, sb.ToString()));
			}
			this.SetTabText();
		}

		/// <summary>
		/// Saves the grids
		/// </summary>
		public void SaveFiles()
		{
			// Unlike SaveFile, every editable source and every destination is saved.
			this.CreateBackup();
			StringBuilder sb = new StringBuilder();
			for (int count = 0; count < sourceEditors.Count; count++)
			{
				if (!sourceEditors[count].ReadOnly)
					if (!sourceEditors[count].SaveFile())
						sb.Append("\r\n" + sourceEditors[count].Report.FileName);
			}
			for (int count = 0; count < destinationEditors.Count; count++)
			{
				if (!destinationEditors[count].SaveFile())
					sb.Append("\r\n" + destinationEditors[count].Report.FileName);
			}
			if (sb.ToString().Length > 0)
			{
				this.RestoreBackup();
				System.Windows.Forms.MessageBox.Show(string.Format(Jalvinor.TRM.OPMEdit.Properties.Resources.Error_Saving, sb.ToString()));
			}
			this.SetTabText();
		}

		#endregion

		#region Helper functions

		/// <summary>
		/// Stores the selected cells of the active grid for a later paste
		/// </summary>
		private void CopyCells()
		{
			// The copy comes from whichever grid has focus, destination first; with no focused
			// grid the stored copy is dropped, which also disables paste.
			OPMEdit2 activeGrid = this.GetActiveGrid();
			if (activeGrid != null)
			{
				mCopiedItems = new CopiedItems(activeGrid);
			}
			else
			{
				mCopiedItems = null;
			}
		}

		/// <summary>
		/// Backup the file requested.  Create the backup in a subfolder called Backup<IncrementedNumber>
		/// </summary>
		/// <param name="sFileName"></param>
		/// <returns></returns>
		private string CreateBackup(string sFileName)
		{
			// Looks for the first free BackupN folder beside the file; if Backup1 and Backup2
			// exist, the copy goes into Backup3, so every call creates a new folder.
			string sDir = System.IO.Path.GetDirectoryName(sFileName);
			int count = 1;
			string sBackupDir = System.IO.Path.Combine(sDir, "Backup" + count.ToString());
			while (System.IO.Directory.Exists (sBackupDir))
			{
				count++;
				sBackupDir = System.IO.Path.Combine(sDir, "Backup" + count.ToString());
			}
			System.IO.Directory.CreateDirectory(sBackupDir);
			string sBackup = System.IO.Path.Combine(sBackupDir, System.IO.Path.GetFileName(sFileName));
			// File.Copy throws if the original file is missing or the target already exists.
			System.IO.File.Copy(sFileName, sBackup);
			return sBackup;
		}

		/// <summary>
		/// Creates backup copies of all the files in a collection.
		/// </summary>
		private void CreateBackup()
		{
			// An empty BackupCreated means this editor has not been backed up yet; storing the
			// returned path makes later saves skip it. Destination editors are not backed up here.
			for (int nIndex = 0; nIndex < sourceEditors.Count; nIndex++)
			{
				if (sourceEditors[nIndex].BackupCreated.Length == 0)
				{
					sourceEditors[nIndex].BackupCreated = this.CreateBackup(sourceEditors[nIndex].OriginalFileName);
					this.RemoveUsedFibers(sourceEditors[nIndex]);
				}
			}
		}

		/// <summary>
		/// Remove fibers that are used.
		/// </summary>
		/// <param name="sourceEditor"></param>
		private void RemoveUsedFibers(OPMEdit2 sourceEditor)
		{
		}

		/// <summary>
		/// Deletes the selected cells from the current destination grid
		/// </summary>
		private void DeleteCells()
		{
			// Deleting needs an active destination editor, a selection and a focused grid; source
			// grids are never changed here.
			OPMEdit2 editor = this.GetActiveDestinationGrid();
			if (editor != null && editor.GridContainer.Grid.Selected.Cells.Count > 0 && editor.GridContainer.Grid.Focused)
			{
				Infragistics.Win.UltraWinGrid.UltraGridCell ugcSelected = null;
				foreach (Infragistics.Win.UltraWinGrid.UltraGridCell cell in editor.GridContainer.Grid.Selected.Cells)
				{
					// The Locations and Fiber columns are never cleared.
					if (cell.Column.Key != "Locations" && cell.Column.Key != "Fiber")
					{
						if (ugcSelected == null)
						{
							ugcSelected = cell;
						}
						// The grid row index is used directly as the index into the data rows.
						editor.GridContainer.ClearDataItem(editor.GridContainer.Data.Rows[cell.Row.Index], cell.Column.Key, null);
					}
				}
				// A history entry is recorded only if at least one cell was cleared; it uses the
				// editor key as both source and destination key and has no target cell.
				if (ugcSelected != null)
				{
					List<GridLoc> items = DroppedItem.GetLocations(editor.GridContainer.Grid.Selected.Cells);
					DroppedItem history = new DroppedItem(editor.Key, editor.Key, editor.GridContainer, null, DroppedItem.Actions.Delete, items);
					this.mlHistory.Add(history);
				}
			}
		}

		/// <summary>
		/// Returns the active grid
		/// </summary>
		/// <returns></returns>
		private OPMEdit2 GetActiveGrid()
		{
			// The destination grid is checked first, so when both could apply the destination
			// wins; a grid only counts while it has focus.
			OPMEdit2 source = this.GetActiveDestinationGrid();
			if (source != null && source.GridContainer.Grid.Focused)
			{
				return source;
			}
			source = this.GetActiveSourceGrid();
			if (source != null && source.GridContainer.Grid.Focused)
			{
				return source;
			}
			return null;
		}

		/// <summary>
		/// Returns the currently selected destination grid view
		/// </summary>
		/// <returns></returns>
		private OPMEdit2 GetActiveDestinationGrid()
		{
			for (int count = 0; count < destinationEditors.Count; count++)
			{
				if (destinationEditors[count].Tag == destinationTabs.ActiveTab)
				{
					return destinationEditors[count];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the active source grid view
		/// </summary>
		/// <returns></returns>
		private OPMEdit2 GetActiveSourceGrid()
		{
			for (int count = 0; count < sourceEditors.Count; count++)
			{
				// A source editor whose report has no file name is not treated as active.
				if (sourceEditors[count].Tag == sourceTabs.ActiveTab && sourceEditors[count].Report != null && sourceEditors[count].Report.FileName.Length > 0)
				{
					return sourceEditors[count];
				}
			}
			return null;
		}

		/// <summary>
		/// Pastes the items stored in the global mCopiedItems object
		/// </summary>
		private void PasteCells()
		{
			OPMEdit2 editor = this.GetActiveDestinationGrid();
			if (editor != null && mCopiedItems != null && editor.GridContainer.Grid.Focused)
			{
				// The active cell is the anchor for the paste and may be null.
				Infragistics.Win.UltraWinGrid.UltraGridCell ugcSelected = editor.GridContainer.Grid.ActiveCell;
				// Pasting into the same editor the cells were copied from counts as a move; any
				// other editor gets a copy.
				DroppedItem.Actions eAction = mCopiedItems.SourceEditor.Key == editor.Key ? DroppedItem.Actions.Move : DroppedItem.Actions.Copy;
				DroppedItem item = new DroppedItem(mCopiedItems.SourceEditor.Key, editor.Key, 
					mCopiedItems.SourceEditor.GridContainer, ugcSelected, eAction, mCopiedItems.SelectedCells);
				editor.GridContainer.DropItem(item);
			}
		}

		/// <summary>
		/// Restores the original file passed from the backup
		/// </summary>
		private void RestoreBackup()
		{
		}

		/// <summary>
		/// Helper function sets events on opm editors
		/// </summary>
		/// <param name="editor"></param>
		private void SetEvents(OPMEdit2 editor)
		{
			// Copy and info-changed handlers are attached to every editor, since copying from
			// read-only sources must still work.
			editor.GridContainer.CopyItem.Click += new EventHandler(CopyItem_Click);
			editor.InfoChanged += new EventHandler(Editor_InfoChanged);
			if (editor.GridContainer.AllowEdit)
			{
				editor.GridContainer.DeleteItem.Click += new EventHandler(DeleteItem_Click);
				editor.GridContainer.PasteItem.Click += new EventHandler(PasteItem_Click);
				editor.GridContainer.ItemsDropped += new ItemsDroppedHandler(Editor_ItemsDropped);
				editor.GridContainer.GridKeypress += new KeyEventHandler(Editor_GridKeypress);
			}
		}

		/// <summary>
		/// Undoes the last operation
		/// </summary>
		private void UnDo()
		{
			// Undo works per destination: only history entries whose DestKey matches the active
			// destination editor are considered.
			OPMEdit2 editor = this.GetActiveDestinationGrid();
			if (editor != null)
			{
				// nCount counts matching entries and nIndex ends on the last of them; for entries
				// at positions 0, 2 and 4, nCount is 3 and nIndex is 4.
				int nCount = 0, nIndex = -1;
				for (int count = 0; count < this.mlHistory.Count; count++)
				{
					if (this.mlHistory[count].DestKey == editor.Key)
					{
						nCount++;
						nIndex = count;
					}
				}
				if (nIndex >= 0)
				{
					for (int count = 0; count < sourceEditors.Count; count++)
					{
						if (this.mlHistory[nIndex].SourceKey == sourceEditors[count].Key)
						{
							// The source cells of the undone entry are reset to white.
							foreach (Infragistics.Win.UltraWinGrid.UltraGridCell cell in this.mlHistory[nIndex].SourceCells)
							{
								sourceEditors[count].GridContainer.Grid.DisplayLayout.Rows[cell.Row.Index].Cells[cell.Column.Index].Appearance.BackColor = Color.White;
							}
							// Colours from every other entry taken from the same source are
							// reapplied, so cells still used by earlier operations keep their
							// marker colour.
							for (int nIndex2 = 0; nIndex2 < this.mlHistory.Count; nIndex2++)
							{
								if (nIndex2 != nIndex && this.mlHistory[nIndex2].SourceKey == sourceEditors[count].Key)
								{
									foreach (Infragistics.Win.UltraWinGrid.UltraGridCell cell in this.mlHistory[nIndex2].SourceCells)
									{
										if (cell.Row.Index >= 0 && cell.Column.Index >= 0)
											sourceEditors[count].GridContainer.Grid.DisplayLayout.Rows[cell.Row.Index].Cells[cell.Column.Index].Appearance.BackColor = this.mlHistory[nIndex2].Colour;
									}
								}
							}
							break;
						}
					}
				}
				// With more than one entry, the grid layout is reset, the last entry removed and
				// the remaining entries for this destination replayed in order; in the example
				// above, entries 0 and 2 are dropped again.
				if (nCount > 1)
				{
					editor.GridContainer.SetLayout();
					mlHistory.RemoveAt(nIndex);
					for (int count = 0; count < mlHistory.Count; count++)
					{
						if (mlHistory[count].DestKey == editor.Key)
						{
							editor.GridContainer.PerformDrop(mlHistory[count]);
						}
					}
				}
				else if (nCount > 0)
				{
					mlHistory.RemoveAt(nIndex);
					editor.ClearGrid();
				}
			}

		}

		#endregion Helper functions

		#region Events

		/// <summary>
		/// Occurs when the user clicks the add source button on the left of the button bar area
		/// </summary>
		private void btnAddSource_Click(object sender, EventArgs e)
		{
			OnAddSource();
		}

		/// <summary>
		/// Occurs when the user clicks the reorg button in the button bar area in the center of the screen
		/// </summary>
		private void btnReorg_Click(object sender, EventArgs e)
		{
			// Reorganising shows the destination pane and hides the button bar.
			destinationSplitter.Visible = true;
			destinationTabs.Visible = true;
			pnlButtonBar.Visible = false;
			OPMEdit2 sourceEdit = this.GetActiveSourceGrid();
			if (sourceEdit != null)
			{
				// The active source's pending row edit is committed before its job is copied, so
				// the destination starts from the edited values.
				sourceEdit.FileInfo.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.CommitRow);
				JobClass job = new JobClass();
				sourceEdit.Report.Job.CopyTo(job);
				this.destinationEditors[0].Report = new OPMReport(job);
                // An empty file name is passed, so the destination starts with no file behind it.
                this.destinationEditors[0].LoadFileInfo(string.Empty, this.destinationEditors[0].ShowJobRouteCable);
			}

			// After reorganising, every source becomes read-only.
			for (int count = 0; count < sourceEditors.Count; count++)
			{
				sourceEditors[count].ReadOnly = true;
			}
			this.SetTabText();
		}
		
		/// <summary>
		/// Called when a destination tab is selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void destinationTabs_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
		{
			// Selecting the "+" tab creates a new destination; without an active source that has a
			// file name, nothing happens.
			if (e.Tab != null && e.Tab.Text == "+")
			{
				OPMEdit2 sourceEdit = this.GetActiveSourceGrid();
				if (sourceEdit != null)
				{
					// The new tab is inserted at the "+" tab's index, which keeps "+" last; from
					// tabs [Dest, +] this gives [Dest, new, +], so Count - 1 gives key "2".
					Infragistics.Win.UltraWinTabControl.UltraTab tab = destinationTabs.Tabs.Insert(e.Tab.Index);
					string key = (destinationTabs.Tabs.Count - 1).ToString();
					OPMEdit2 editor2 = new OPMEdit2();
					editor2.Dock = System.Windows.Forms.DockStyle.Fill;
					editor2.Tag = tab;
					JobClass job = new JobClass();
					sourceEdit.Report.Job.CopyTo(job);
					editor2.Report = new OPMReport(job);

					// The copied job's active cable is replaced in the route by a cable built from
					// the Cable resource text plus the key, so each new destination gets a
					// different cable name.
					Cable cable = new Cable(Jalvinor.TRM.OPMEdit.Properties.Resources.Cable + key, editor2.Report.Job.ActiveCable);
					editor2.Report.Job.ActiveRoute.Cables.Remove(editor2.Report.Job.ActiveCable);
					editor2.Report.Job.ActiveRoute.Cables.Add(cable);
					// The file name is derived from the job after the cable change, so it reflects
					// the new cable.
					editor2.Report.FileName = Jalvinor.CF.TestData.JobClass.CreateFileNameFromJob(editor2.Report.Job);
					editor2.ShowJobRouteCable = true;
					this.destinationEditors.Add(editor2);
					tab.TabPage.Controls.Add(editor2);
					destinationTabs.SelectedTab = tab;
					editor2.SetAsDestination();
					this.SetEvents(editor2);
					this.SetTabText();
				}
			}
		}

		/// <summary>
		/// Called when a source tab is selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sourceTabs_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
		{
			// Selecting the source "+" tab asks the host to add a source, just like the button.
			if (e.Tab != null && e.Tab.Text == "+")
			{
				this.OnAddSource();
			}
		}

		/// <summary>
		/// Called when the user clicks the copy button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void CopyItem_Click(object sender, System.EventArgs e)
		{
			this.CopyCells();
		}

		/// <summary>
		/// Called when the user clicks the delete button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void DeleteItem_Click(object sender, System.EventArgs e)
		{
			this.DeleteCells();
		}

		/// <summary>
		/// Called when the user clicks the paste button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void PasteItem_Click(object sender, System.EventArgs e)
		{
			this.PasteCells();
		}

		/// <summary>
		/// Called when the info has changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Editor_InfoChanged(object sender, EventArgs e)
		{
			this.SetTabText();
		}

		/// <summary>
		/// Called when items were dropped on the grid
		/// </summary>
		/// <param name="sender">Has to be cast to a OPMEdit2 object</param>
		/// <param name="di"></param>
		private void Editor_ItemsDropped(object sender, DroppedItem di)
		{
			// Every drop is recorded for undo before anything else, whichever editor raised it.
			this.mlHistory.Add(di);
			OPMEdit2 editorDest = this.GetActiveDestinationGrid();
			OPMEdit2 editorSource = this.GetActiveSourceGrid();
			// A destination tab with empty text receives a copy of the active source's job before
			// the tab text is rebuilt.
			if (((Infragistics.Win.UltraWinTabControl.UltraTab)editorDest.Tag).Text.Length == 0)
			{
                JobClass job = new JobClass();
                editorSource.Report.Job.CopyTo(job);
                editorDest.Report = new OPMReport(job);
				editorDest.SetAsDestination();
			}
			this.SetTabText();
		}

		/// <summary>
		/// Called when a key is hit now the grid
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Editor_GridKeypress(object sender, KeyEventArgs e)
		{
			// Only Delete is handled here: Shift+Delete stores the selection and plain Delete
			// clears destination cells.
			if (e.KeyCode == Keys.Delete)
			{
				if (e.Shift)
				{
					this.CopyCells();
				}
				else
				{
					this.DeleteCells();
				}
			}
		}

		#endregion Events
	}
}
