/*
 * Lists the cables of a loaded job or of result files in a checked list, shows the selected
 * cable's report details in an editable grid, and hands rule checking and saving to the embedded
 * RulesSelection control. LoadJob or LoadRulesSelector fill an OPMReport cache keyed by file name
 * and tick the first cable. The ItemCheck handler then keeps one cable ticked, fills the grid
 * through LoadFileInfo and runs TestCables. Grid edits are copied into the cached report when a
 * cell leaves edit mode and set the changed flag, which CheckChangedData consults before any
 * reload, clear or close.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvinor.CF.IO;
using Jalvinor.TRM.OPMEdit.Properties;

namespace Jalvinor.TRM.OPMEdit
{
	public partial class ATDEditor: System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Name of the one table in mDataset behind the info grid; it holds one row per report
		/// detail, with the parameter, value and read-only flag columns named below.
		/// </summary>
		private const string FILEINFO_TABLE = "FileInfo";
		private const string READONLY_COL = "ReadOnly";
		private const string PARAM_COL = "Parameter";
		private const string VALUE_COL = "Value";

		/// <summary>
		/// Set by grid edits and the fiber dialog; DataChanged ORs it with the rules control's own
		/// flag, so pending changes are reported when either one is set.
		/// </summary>
		private bool mbDataChanged;
		private List< CF.TestData.FileItem > mlFileList = new List< CF.TestData.FileItem >();

		private System.Data.DataSet mDataset = new System.Data.DataSet();
		private Windows.MRUToolStripItem mruToolStripItem1;
		/// <summary>
		/// Raised while the ItemCheck handler ticks and unticks cables itself, so the ItemCheck
		/// events those calls raise return at once instead of running the handler again.
		/// </summary>
		private bool IgnoreEvents;
		/// <summary>
		/// Path of the file already backed up; empty until CreateBackup succeeds, and while it
		/// stays non-empty no further backup is made.
		/// </summary>
		private string msBackupCreated = string.Empty;
		/// <summary>
		/// Parsed reports keyed by file name, shared by every method that looks up the selected
		/// cable's report; cleared on each new load and cleared per file after a save.
		/// </summary>
		private Dictionary< string, OPMReport > mReportCollection = new Dictionary< string, OPMReport >();

		/// <summary>
		/// Builds the three-column FileInfo table once; AddRow fills it later, and the same rows
		/// are updated in place when another report is shown.
		/// </summary>
		public ATDEditor()
		{
			this.InitializeComponent();

			// create our informational data-source
			System.Data.DataTable table = new System.Data.DataTable( FILEINFO_TABLE );
			// the parameter/key for each data row can not be re-named
			System.Data.DataColumn keyCol = table.Columns.Add( PARAM_COL );
			// AddRow and the after-edit handler match rows by this parameter text, so it must stay
			// unchanged in the grid.
			keyCol.ReadOnly = true;
			table.Columns.Add( VALUE_COL );
			// some rows are not editable
			table.Columns.Add( READONLY_COL );
			this.mDataset.Tables.Add( table );
		}

		public string BackupCreated
		{
			get
			{
				return this.msBackupCreated;
			}
			set
			{
				this.msBackupCreated = value;
			}
		}

		/// <summary>
		/// Callers need a ticked cable, since GetSelectedItem returns null when none is ticked and
		/// the file name is then read from null.
		/// </summary>
		public string CurrentFile
		{
			get
			{
				CableItem item = this.GetSelectedItem();
				return item.Item.FileName;
			}
		}

		public bool DataChanged
		{
			get
			{
				// Commits a cell edit still open in the grid, so AfterExitEditMode runs and sets
				// the flag before it is read.
				if ( (this.opmInfoGrid.ActiveCell != null) && (this.opmInfoGrid.ActiveCell.IsInEditMode) )
				{
					this.opmInfoGrid.PerformAction( Infragistics.Win.UltraWinGrid.UltraGridAction.ExitEditMode );
				}
				return ( this.mbDataChanged || this.RulesSelectionControl.DataChanged );
			}
			// Writes both this control's flag and the rules control's flag, so false marks
			// everything as saved.
			set
			{
				this.mbDataChanged = value;
				this.RulesSelectionControl.DataChanged = value;
			}
		}

		public List< CF.TestData.FileItem > Files
		{
			get
			{
				return this.mlFileList;
			}
		}

		public Windows.MRUToolStripItem MRUMenu
		{
			get
			{
				return this.mruToolStripItem1;
			}
			set
			{
				this.mruToolStripItem1 = value;
			}
		}

		public Dictionary< string, OPMReport > Reports
		{
			get
			{
				return this.mReportCollection;
			}
		}

		public RulesSelection.RulesSelection RulesSelectionControl
		{
			get
			{
				return this.rulesSelection1;
			}
		}

		/// <summary>
		/// Adds or updates the grid row whose Parameter equals key. A null value removes any
		/// existing row for the key.
		/// </summary>
		private void AddRow( string key, string sValue, bool bReadOnly )
		{
			if ( sValue == null )
			{
				System.Data.DataView stale = new System.Data.DataView( this.mDataset.Tables[ FILEINFO_TABLE ] );
				stale.RowFilter = PARAM_COL + " LIKE '" + key.Replace( "'", "''" ) + "'";
				while ( stale.Count > 0 )
				{
					stale[ 0 ].Delete();
				}
				return;
			}

			// see if the row has already been added, i.e. editing the same report more than once
			System.Data.DataView view = new System.Data.DataView( this.mDataset.Tables[ FILEINFO_TABLE ] );
			// Quotes are doubled so a key containing an apostrophe stays a valid filter literal;
			// with no * or % in the key, LIKE compares the whole text.
			view.RowFilter = PARAM_COL + " LIKE '" + key.Replace( "'", "''" ) + "'";
			if ( view.Count == 0 )
			{
				// hasn't been added yet.. so do it
				System.Data.DataRow row = this.mDataset.Tables[ FILEINFO_TABLE ].NewRow();
				row[ PARAM_COL ] = key;
				this.mDataset.Tables[ FILEINFO_TABLE ].Rows.Add( row );
			}

			// The view follows the table live, so a row added just above now counts as 1 and gets
			// its value and flag in this same call.
			if ( view.Count == 1 )
			{
				view[ 0 ][ VALUE_COL ] = sValue;
				view[ 0 ][ READONLY_COL ] = bReadOnly;
			}
		}

		/// <summary>
		/// Asks about unsaved edits to the ticked cable: Yes saves, No clears both change flags,
		/// and Cancel returns false so the caller drops its action. Returns true when nothing
		/// changed, no cable is ticked, or the user chose Yes or No.
		/// </summary>
		private bool CheckChangedData()
		{
			if ( this.DataChanged || this.rulesSelection1.DataChanged )
			{
				CableItem item = this.GetSelectedItem();
				if ( item != null )
				{
					StringBuilder sMessage = new StringBuilder();
					sMessage.Append( Jalvinor.TRM.OPMEdit.Properties.Resources.Unsaved_Modifications );
					sMessage.Append( "\n" );
					sMessage.Append( "\n  " );
					sMessage.Append( item.Item.FileName );
					sMessage.Append( "\n\n" );
					sMessage.Append( Jalvinor.TRM.OPMEdit.Properties.Resources.Do_You_Wish_To_Continue );
					System.Windows.Forms.DialogResult iRslt = System.Windows.Forms.MessageBox.Show( sMessage.ToString(), Jalvinor.TRM.OPMEdit.Properties.Resources.txtDataChanged, System.Windows.Forms.MessageBoxButtons.YesNoCancel );
					switch( iRslt )
					{
						case System.Windows.Forms.DialogResult.Cancel:
						{
							this.IgnoreEvents = false;
							return false;
						}
						case System.Windows.Forms.DialogResult.Yes:
						{
							this.SaveData();
							break;
						}
						case System.Windows.Forms.DialogResult.No:
						{
							this.DataChanged = false;
							break;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Copies the current file into the first free BackupN folder beside it; for example, with
		/// Backup1 and Backup2 present it creates Backup3. A failure is only logged, BackupCreated
		/// stays empty, and the next save tries again.
		/// </summary>
		private void CreateBackup()
		{
			if ( this.BackupCreated.Length == 0 )
			{
				try
				{
					// create a backup file
					string dir = System.IO.Path.GetDirectoryName( this.CurrentFile );
					int iDir = 1;
					string fullDir = System.IO.Path.Combine( dir, "Backup" + iDir.ToString() );
					while( System.IO.Directory.Exists( fullDir ) )
					{
						++iDir;
						fullDir = System.IO.Path.Combine( dir, "Backup" + iDir.ToString() );
					}

					System.IO.Directory.CreateDirectory( fullDir );
					string sDest = System.IO.Path.Combine( fullDir, System.IO.Path.GetFileName( this.CurrentFile ) );
					System.IO.File.Copy( this.CurrentFile, sDest );
					this.BackupCreated = this.CurrentFile;
				}
				catch( Exception x )
				{
					Jalvinor.CF.IO.ExceptionLogger.AddToDefLog( x );
				}
			}
		}

		/// <summary>
		/// The ticked item is the selection. The first ticked item found is returned, or null when
		/// nothing is ticked.
		/// </summary>
		private CableItem GetSelectedItem()
		{
			for( int loc = 0; loc < this.CablesListBox.Items.Count; ++loc )
			{
				if ( this.CablesListBox.GetItemChecked( loc ) )
				{
					return ( ( CableItem )this.CablesListBox.Items[ loc ] );
				}
			}
			return null;
		}

		/// <summary>
		/// Lists every cable of every route in the obj-type files and skips files of other types.
		/// Each file is parsed once and its report is then reused from the cache.
		/// </summary>
		private void LoadAvailableCables( List< CF.TestData.FileItem > list )
		{
			CablesListBox.Items.Clear();

			for( int i = 0; i < list.Count; ++i )
			{
				// Reads Files rather than list; LoadRulesSelector assigns list to Files just
				// before calling, so both index the same items.
				CF.TestData.FileItem item = this.Files[ i ];
				// get items from a file that are ATD files
				if ( item.Type == CF.Settings.ResultsItemType.OPM )
				{
					if ( !this.Reports.ContainsKey( item.FileName ) )
					{
						this.Reports.Add( item.FileName, new OPMReport( item.FileName ) );
					}

					OPMReport report = this.Reports[ item.FileName ];

					foreach( CF.TestData.Route route in report.Job.Routes )
					{
						foreach( CF.TestData.Cable cable in route.Cables )
						{
							CablesListBox.Items.Add( new CableItem( cable, report, item ) );
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists the cables of one in-memory job and tags each with an atd-type FileItem that
		/// carries the job's file name.
		/// </summary>
		private void LoadAvailableCables( CF.TestData.JobClass job )
		{
			CablesListBox.Items.Clear();
			OPMReport report = new OPMReport( job );
			// LoadJob clears Reports first, so the report built above is the one cached under this
			// file name.
			if ( !this.Reports.ContainsKey( job.Filename ) )
			{
				this.Reports.Add( job.Filename, report );
			}
			CF.TestData.FileItem item = new CF.TestData.FileItem( CF.Settings.ResultsItemType.OPM, job.Filename );
			foreach( CF.TestData.Route route in report.Job.Routes )
			{
				foreach( CF.TestData.Cable cable in route.Cables )
				{
					CablesListBox.Items.Add( new CableItem( cable, report, item ) );
				}
			}
		}

		/// <summary>
		/// Fills the job, route and cable header and the info grid for the ticked cable. Customer,
		/// contractor, comment and operator rows are editable; instrument and fiber rows are
		/// read-only.
		/// </summary>
		private void LoadFileInfo()
		{
			CableItem item = this.GetSelectedItem();
			this.jrcDisplay.Clear();

			if ( item != null )
			{
				if ( !this.Reports.ContainsKey( item.Item.FileName ) )
				{
					this.Reports.Add( item.Item.FileName, new OPMReport( item.Item.FileName ) );
				}

				if ( this.Reports.ContainsKey( item.Item.FileName ) )
				{
					OPMReport report = this.Reports[ item.Item.FileName ];
					jrcDisplay.Job = report.Job.Name;
					jrcDisplay.Route = report.Job.ActiveRoute.ToString();
					jrcDisplay.Cable = item.Cable.CableID;

					this.AddRow( OPMEdit.Properties.Resources.Info_Customer, report.CustomerName, false );
					this.AddRow( OPMEdit.Properties.Resources.Info_Contractor, report.ContractorName, false );
					this.AddRow( OPMEdit.Properties.Resources.Info_Comment, report.Comment, false );
					this.AddRow( OPMEdit.Properties.Resources.Info_OperatorOne, report.Operator1, false );
					this.AddRow( OPMEdit.Properties.Resources.Info_OperatorTwo, report.Operator2, false );
					this.AddRow( OPMEdit.Properties.Resources.Info_Main_Model, report.MainModel, true );
					this.AddRow( OPMEdit.Properties.Resources.Info_Main_SoftwareRev, report.MainSoftwareRev, true );
					this.AddRow( OPMEdit.Properties.Resources.Info_Main_SerialNumber, report.MainSerialNumber, true );
					this.AddRow( OPMEdit.Properties.Resources.Info_Remote_Model, report.RemoteModel, true );
					this.AddRow( OPMEdit.Properties.Resources.Info_Remote_SoftwareRev, report.RemoteSoftwareRev, true );
					this.AddRow( OPMEdit.Properties.Resources.Info_Remote_SerialNumber, report.RemoteSerialNumber, true );
					this.AddRow( OPMEdit.Properties.Resources.Info_Fiber_Type, report.FiberType, true );
					// The actual fiber type is read from the first result item, so a report
					// without items removes that row.
					if ( report.Items.Count > 0 )
					{
						this.AddRow( OPMEdit.Properties.Resources.Info_Fiber_Type_Actual, report.Items[ 0 ].FiberItem.FiberTypeActualInfo.Name, true );
					}
					else
					{
						this.AddRow( OPMEdit.Properties.Resources.Info_Fiber_Type_Actual, null, true );
					}

					if ( this.opmInfoGrid != null )
					{
						// Binds the grid to the shared table and hides the read-only column, which
						// stays in the data for the checks below and for the edit handlers.
						this.opmInfoGrid.DataSource = this.mDataset.Tables[ FILEINFO_TABLE ];
						this.opmInfoGrid.DisplayLayout.Bands[ 0 ].Columns[ READONLY_COL ].Hidden = true;
						this.opmInfoGrid.BeforeEnterEditMode -= new System.ComponentModel.CancelEventHandler( opmInfoGrid_BeforeEnterEditMode );
						this.opmInfoGrid.AfterExitEditMode -= new EventHandler( opmInfoGrid_AfterExitEditMode );
						this.opmInfoGrid.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler( opmInfoGrid_BeforeEnterEditMode );
						this.opmInfoGrid.AfterExitEditMode += new EventHandler( opmInfoGrid_AfterExitEditMode );
					}
					for( int i = 0; i < this.opmInfoGrid.Rows.Count; ++i )
					{
						// The flag is stored as a boolean and read back as text, so "True" is
						// matched by its first letter; read-only rows get a light grey background.
						if ( this.opmInfoGrid.Rows[ i ].Cells[ READONLY_COL ].Value.ToString().ToLower().StartsWith( "t" ) )
						{
							this.opmInfoGrid.Rows[ i ].Appearance.BackColor = System.Drawing.Color.FromArgb( 242, 242, 242 );
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes sure the selected cable's report is cached, then passes the cable to the rules
		/// control's LoadData under a wait cursor.
		/// </summary>
		private void TestCables()
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			CableItem item = this.GetSelectedItem();
			if ( item != null )
			{
				if ( !this.Reports.ContainsKey( item.Item.FileName ) )
				{
					this.Reports.Add( item.Item.FileName, new OPMReport( item.Item.FileName ) );
				}

				if ( this.Reports.ContainsKey( item.Item.FileName ) )
				{
					this.rulesSelection1.LoadData( item );
				}
			}

			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Unbinds the grid and clears the rules control but keeps the cable list; choosing Cancel
		/// at the unsaved-changes prompt leaves everything as it was.
		/// </summary>
		public void Clear()
		{
			if ( !this.CheckChangedData() )
			{
				return;
			}
			this.opmInfoGrid.DataSource = null;
			this.opmInfoGrid.BeforeEnterEditMode -= new System.ComponentModel.CancelEventHandler( opmInfoGrid_BeforeEnterEditMode );
			this.opmInfoGrid.AfterExitEditMode -= new EventHandler( opmInfoGrid_AfterExitEditMode );
			this.rulesSelection1.Clear();
		}

		/// <summary>
		/// Does the same as Clear, and also empties the cable list and the job, route and cable
		/// header.
		/// </summary>
		public void Close()
		{
			if ( !this.CheckChangedData() )
			{
				return;
			}
			this.opmInfoGrid.DataSource = null;
			this.opmInfoGrid.BeforeEnterEditMode -= new System.ComponentModel.CancelEventHandler( opmInfoGrid_BeforeEnterEditMode );
			this.opmInfoGrid.AfterExitEditMode -= new EventHandler( opmInfoGrid_AfterExitEditMode );
			this.rulesSelection1.Clear();
			this.CablesListBox.Items.Clear();
			this.jrcDisplay.Clear();
		}

		/// <summary>
		/// Opens the fiber dialog only when the report has valid references. On OK, the job is
		/// marked as certification data exactly when the first item has a valid length measurement,
		/// then the rules are reloaded and the change flag is set.
		/// </summary>
		public void EditFiberUnderTest()
		{
			CableItem item = this.GetSelectedItem();
			if ( item != null )
			{
				if ( !this.Reports.ContainsKey( item.Item.FileName ) )
				{
					this.Reports.Add( item.Item.FileName, new OPMReport( item.Item.FileName ) );
				}

				if ( this.Reports.ContainsKey( item.Item.FileName ) )
				{
					if ( this.Reports[ item.Item.FileName ].HasValidReferences() )
					{
						RulesSelection.EditFiberDialog dialog = new RulesSelection.EditFiberDialog();
						dialog.Report = this.Reports[ item.Item.FileName ];
						if ( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
						{
							dialog.Report.Job.IsCertificationData = ( ( dialog.Report.Items[ 0 ].FiberItem.LengthMeasurement != null ) && dialog.Report.Items[ 0 ].FiberItem.LengthMeasurement.IsValid );
							this.rulesSelection1.LoadData( item );
							this.DataChanged = true;
						}
						dialog.Dispose();
					}
					else
					{
						System.Windows.Forms.MessageBox.Show( OPMEdit.Properties.Resources.Invalid_References, OPMEdit.Properties.Resources.Fiber_Cant_Be_Edited );
					}
				}
			}
		}

		/// <summary>
		/// The dialog opens even with no cable ticked, and then it has no report; the rules control
		/// is refreshed only when OK is pressed and a cable is ticked.
		/// </summary>
		public void EditUserRules()
		{
			RulesSelection.EditUserRulesDialog dialog = new RulesSelection.EditUserRulesDialog();
			CableItem item = this.GetSelectedItem();
			if ( item != null )
			{
				if ( !this.Reports.ContainsKey( item.Item.FileName ) )
				{
					this.Reports.Add( item.Item.FileName, new OPMReport( item.Item.FileName ) );
				}
				dialog.Report = this.Reports[ item.Item.FileName ];
			}

			if ( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
			{
				if ( item != null )
				{
					this.rulesSelection1.UpdateRules();
				}
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Replaces the cached reports with this job and ticks the first cable; the ItemCheck
		/// handler then loads that cable's details and rules.
		/// </summary>
		public void LoadJob( CF.TestData.JobClass job )
		{
			if ( !this.CheckChangedData() )
			{
				return;
			}
			this.Reports.Clear();
			this.LoadAvailableCables( job );
			// activate the first cable
			if ( CablesListBox.Items.Count > 0 )
			{
				this.CablesListBox.SetItemChecked( 0, true );
			}
		}

		/// <summary>
		/// Works like LoadJob for a file list, and also adds each obj-type file to the recent-files
		/// menu, so MRUMenu must be set before this is called.
		/// </summary>
		public void LoadRulesSelector( List< CF.TestData.FileItem > list )
		{
			if ( !this.CheckChangedData() )
			{
				return;
			}
			this.Reports.Clear();
			this.mlFileList = list;
			this.LoadAvailableCables( list );
			// activate the first cable
			if ( CablesListBox.Items.Count > 0 )
			{
				this.CablesListBox.SetItemChecked( 0, true );
			}

			for( int i = 0; i < list.Count; ++i )
			{
				if ( list[ i ].Type == CF.Settings.ResultsItemType.OPM )
				{
					this.MRUMenu.AddRecentlyUsedFile( list[ i ].FileName );
				}
			}
		}

		/// <summary>
		/// Backs up once, commits any open grid edit and writes the current file in place with file
		/// watchers off. The report is then dropped from the cache and the rules are reloaded for
		/// the same cable before the watchers are turned back on.
		/// </summary>
		public void SaveData()
		{
			this.CreateBackup();
			this.opmInfoGrid.PerformAction( Infragistics.Win.UltraWinGrid.UltraGridAction.ExitEditMode );
			AppSettings.TRMRegistry.FileWatchersEnabled = false;
			this.rulesSelection1.SaveDataAs( this.CurrentFile, this.CurrentFile );
			this.DataChanged = false;
			// remove these from the collection so they are refreshed
			this.rulesSelection1.Clear();
			if ( this.Reports.ContainsKey( this.CurrentFile ) )
			{
				this.Reports.Remove( this.CurrentFile );
			}

			AppSettings.TRMRegistry.FileWatchersEnabled = false;
			rulesSelection1.LoadData( GetSelectedItem() );
			AppSettings.TRMRegistry.FileWatchersEnabled = true;
		}

		/// <summary>
		/// Writes the current cable's data to sFileName without a backup. The refresh that follows
		/// uses the current file's key and the still-ticked cable, not the new file.
		/// </summary>
		public void SaveData( string sFileName )
		{
			this.opmInfoGrid.PerformAction( Infragistics.Win.UltraWinGrid.UltraGridAction.ExitEditMode );
			AppSettings.TRMRegistry.FileWatchersEnabled = false;
			this.rulesSelection1.SaveDataAs( this.CurrentFile, sFileName );
			this.DataChanged = false;
			// remove these from the collection so they are refreshed
			this.rulesSelection1.Clear();
			if ( this.Reports.ContainsKey( this.CurrentFile ) )
			{
				this.Reports.Remove( this.CurrentFile );
			}

			AppSettings.TRMRegistry.FileWatchersEnabled = false;
			rulesSelection1.LoadData( GetSelectedItem() );
			AppSettings.TRMRegistry.FileWatchersEnabled = true;
		}


		/// <summary>
		/// Keeps exactly one cable ticked: ticking one unticks the rest, and an untick of the
		/// ticked cable is turned back into a tick. If the user cancels the unsaved-changes prompt,
		/// the new tick is refused.
		/// </summary>
		private void CablesListBox_ItemCheck( object sender, System.Windows.Forms.ItemCheckEventArgs e )
		{
			if ( IgnoreEvents )
			{
				return;
			}
			if ( !CheckChangedData() )
			{
				e.NewValue = e.CurrentValue;
				return;
			}
			// The SetItemChecked calls below raise this handler again, and this flag makes those
			// calls return at once.
			IgnoreEvents = true;
			if ( e.NewValue == System.Windows.Forms.CheckState.Checked )
			{
				for( int i = 0; i < CablesListBox.Items.Count; ++i )
				{
					if ( i != e.Index )
					{
						CablesListBox.SetItemChecked( i, false );
					}
				}
			}
			else
			{
				e.NewValue = System.Windows.Forms.CheckState.Checked;
			}

			this.CablesListBox.SetItemChecked( e.Index, true );
			IgnoreEvents = false;
			// Loads the details first, then lets pending window messages run with DoEvents, then
			// runs the rules.
			LoadFileInfo();
			System.Windows.Forms.Application.DoEvents();
			TestCables();
		}


		/// <summary>
		/// Allows editing only in the Value cell of rows whose flag does not read as true; entering
		/// edit mode already counts as a change.
		/// </summary>
		private void opmInfoGrid_BeforeEnterEditMode( object sender, System.ComponentModel.CancelEventArgs e )
		{
			bool bCancel = ( this.opmInfoGrid.ActiveRow.Cells[ READONLY_COL ].Value.ToString().ToLower().StartsWith( "t" ) ||
						   ( this.opmInfoGrid.ActiveCell.Column.Key != VALUE_COL ) );

			e.Cancel = bCancel;
			if ( !bCancel )
			{
				this.DataChanged = true;
			}
		}

		/// <summary>
		/// Copies the edited text into the cached report field that matches the row's parameter
		/// text. Rows with no matching branch, such as the software revisions and fiber types,
		/// change only the grid.
		/// </summary>
		private void opmInfoGrid_AfterExitEditMode( object sender, EventArgs e )
		{
			this.DataChanged = true;
			string sParameter = this.opmInfoGrid.ActiveRow.Cells[ PARAM_COL ].Value.ToString();
			string sValue = this.opmInfoGrid.ActiveRow.Cells[ VALUE_COL ].Value.ToString();
			CableItem item = this.GetSelectedItem();
			if ( item != null )
			{
				if ( this.Reports.ContainsKey( item.Item.FileName ) )
				{
					OPMReport report = this.Reports[ item.Item.FileName ];

					if ( sParameter == OPMEdit.Properties.Resources.Info_Customer )
					{
						report.CustomerName = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_Contractor )
					{
						report.ContractorName = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_Comment )
					{
						report.Comment = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_OperatorOne )
					{
						report.Operator1 = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_OperatorTwo )
					{
						report.Operator2 = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_Main_Model )
					{
						report.MainModel = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_Main_SerialNumber )
					{
						report.MainSerialNumber = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_Remote_Model )
					{
						report.RemoteModel = sValue;
					}
					else if ( sParameter == OPMEdit.Properties.Resources.Info_Remote_SerialNumber )
					{
						report.RemoteSerialNumber = sValue;
					}
				}
			}
		}

		/// <summary>
		/// On Tab from a Parameter cell, moves to the Value column, then to the first editable row
		/// at or below the current one and opens it for editing. If no editable row is left, focus
		/// stays on the current Value cell.
		/// </summary>
		private void opmInfoGrid_KeyUp( object sender, System.Windows.Forms.KeyEventArgs e )
		{
			if ( e.KeyCode == System.Windows.Forms.Keys.Tab )
			{
				if ( this.opmInfoGrid.ActiveCell.Column.Key == PARAM_COL )
				{
					this.opmInfoGrid.ActiveCell = this.opmInfoGrid.ActiveRow.Cells[ VALUE_COL ];

					// find the next editable cell
					int row = this.opmInfoGrid.ActiveCell.Row.Index;
					for( ; row < this.opmInfoGrid.Rows.Count; ++row )
					{
						if ( !this.opmInfoGrid.Rows[ row ].Cells[ READONLY_COL ].Value.ToString().ToLower().StartsWith( "t" ) )
						{
							break;
						}
					}

					if ( row < this.opmInfoGrid.Rows.Count )
					{
						this.opmInfoGrid.ActiveCell = this.opmInfoGrid.Rows[ row ].Cells[ VALUE_COL ];
						this.opmInfoGrid.PerformAction( Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode );
					}
				}
			}
		}

		/// <summary>
		/// Passes each cached report's job to its own CSV export, in the order of the dictionary's
		/// keys, with the same fixed target path for every report.
		/// </summary>
		public void ExportToCSV()
		{
			foreach(String key in Reports.Keys)
			{
				OPMReport job = Reports[key];
				string path = job.GetKey();

				job.Job.ExportToCSV("C:\\ATD.csv");
			}
		}
	}
}
