/*
 * Previews and carries out a batch rename of the traces passed to the constructor. When the dialog
 * is shown, each trace gets a generated name. Grid rows show the old name, the new name and an
 * icon that marks whether the new name collides with a file on disk or with another trace in the
 * batch. OK runs RenameAll: with the backup box checked, originals are copied into a fresh backup
 * folder and then deleted, and every trace is then saved under its new name. Each pass walks the
 * same filename-prefix groups, updates the status-bar label and progress bar, and checks a shared
 * cancel flag set from the status-bar button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Jalvinor.CF.OTDR.Logic;
using System.IO;

namespace Trace_Net.Forms
{
	public class BatchRenameDialog : BaseForm
	{
		/// <summary>
		/// Base name of the backup folder; FindBackupFolder appends 1, 2, ... when a folder of this
		/// name already exists.
		/// </summary>
		const string BACKUP_DIR = "Backup";
		const string cFormat = "{0}";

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchRenameDialog));
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Status", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BeforeRename");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AfterRename");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ConflictExists");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("", Infragistics.Win.ToolTipImage.Default, "", Infragistics.Win.DefaultableBoolean.Default);
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Status");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("BeforeRename");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AfterRename");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ConflictExists");
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel2 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel3 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			this.btnOK = new System.Windows.Forms.Button();
			this.chkBackup = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.ugRename = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.sourceFileList = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
			this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
			this.statusBar = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
			((System.ComponentModel.ISupportInitialize)(this.ugRename)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sourceFileList)).BeginInit();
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
			// chkBackup
			// 
			resources.ApplyResources(this.chkBackup, "chkBackup");
			this.chkBackup.Checked = true;
			this.chkBackup.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkBackup.Name = "chkBackup";
			this.chkBackup.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// ugRename
			// 
			resources.ApplyResources(this.ugRename, "ugRename");
			this.ugRename.DataSource = this.sourceFileList;
			appearance4.BackColor = System.Drawing.SystemColors.Window;
			appearance4.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.ugRename.DisplayLayout.Appearance = appearance4;
			this.ugRename.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			ultraGridColumn1.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
			ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			ultraGridColumn1.Header.Caption = resources.GetString("resource.Caption");
			ultraGridColumn1.Header.VisiblePosition = 2;
			ultraGridColumn1.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
			resources.ApplyResources(ultraGridColumn1, "ultraGridColumn1");
			ultraGridColumn1.RowLayoutColumnInfo.LabelSpan = 0;
			ultraGridColumn1.RowLayoutColumnInfo.OriginX = 0;
			ultraGridColumn1.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn1.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(27, 0);
			ultraGridColumn1.RowLayoutColumnInfo.SpanX = 1;
			ultraGridColumn1.RowLayoutColumnInfo.SpanY = 1;
			ultraGridColumn2.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
			ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			ultraGridColumn2.Header.Caption = resources.GetString("resource.Caption1");
			ultraGridColumn2.Header.VisiblePosition = 0;
			ultraGridColumn2.ProportionalResize = true;
			ultraGridColumn2.RowLayoutColumnInfo.OriginX = 1;
			ultraGridColumn2.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn2.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(174, 0);
			ultraGridColumn2.RowLayoutColumnInfo.SpanX = 3;
			ultraGridColumn2.RowLayoutColumnInfo.SpanY = 1;
			ultraGridColumn3.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
			ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			ultraGridColumn3.Header.Caption = resources.GetString("resource.Caption2");
			ultraGridColumn3.Header.VisiblePosition = 1;
			ultraGridColumn3.ProportionalResize = true;
			ultraGridColumn3.RowLayoutColumnInfo.OriginX = 4;
			ultraGridColumn3.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn3.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(222, 0);
			ultraGridColumn3.RowLayoutColumnInfo.SpanX = 3;
			ultraGridColumn3.RowLayoutColumnInfo.SpanY = 1;
			ultraGridColumn4.Header.VisiblePosition = 3;
			ultraGridColumn4.Hidden = true;
			ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4});
			ultraGridBand1.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
			ultraGridBand1.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.Horizontal;
			ultraGridBand1.RowLayoutLabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.LabelsTopSpanningColumns;
			ultraGridBand1.UseRowLayout = true;
			this.ugRename.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this.ugRename.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ugRename.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance1.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance1.BorderColor = System.Drawing.SystemColors.Window;
			this.ugRename.DisplayLayout.GroupByBox.Appearance = appearance1;
			appearance2.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugRename.DisplayLayout.GroupByBox.BandLabelAppearance = appearance2;
			this.ugRename.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance3.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance3.BackColor2 = System.Drawing.SystemColors.Control;
			appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugRename.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
			this.ugRename.DisplayLayout.MaxColScrollRegions = 1;
			this.ugRename.DisplayLayout.MaxRowScrollRegions = 1;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ugRename.DisplayLayout.Override.ActiveCellAppearance = appearance5;
			appearance6.BackColor = System.Drawing.SystemColors.Highlight;
			appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ugRename.DisplayLayout.Override.ActiveRowAppearance = appearance6;
			this.ugRename.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
			this.ugRename.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			this.ugRename.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugRename.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance7.BackColor = System.Drawing.SystemColors.Window;
			this.ugRename.DisplayLayout.Override.CardAreaAppearance = appearance7;
			appearance8.BorderColor = System.Drawing.Color.Silver;
			appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.ugRename.DisplayLayout.Override.CellAppearance = appearance8;
			this.ugRename.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.ugRename.DisplayLayout.Override.CellPadding = 0;
			appearance9.BackColor = System.Drawing.SystemColors.Control;
			appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance9.BorderColor = System.Drawing.SystemColors.Window;
			this.ugRename.DisplayLayout.Override.GroupByRowAppearance = appearance9;
			resources.ApplyResources(appearance10, "appearance10");
			this.ugRename.DisplayLayout.Override.HeaderAppearance = appearance10;
			this.ugRename.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.ugRename.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance11.BackColor = System.Drawing.SystemColors.Window;
			appearance11.BorderColor = System.Drawing.Color.Silver;
			this.ugRename.DisplayLayout.Override.RowAppearance = appearance11;
			this.ugRename.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ugRename.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
			this.ugRename.DisplayLayout.Override.WrapHeaderText = Infragistics.Win.DefaultableBoolean.True;
			this.ugRename.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.ugRename.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.ugRename.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this.ugRename.Name = "ugRename";
			ultraToolTipInfo1.Enabled = Infragistics.Win.DefaultableBoolean.True;
			resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
			this.ultraToolTipManager1.SetUltraToolTip(this.ugRename, ultraToolTipInfo1);
			this.ugRename.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.ugRename_MouseLeaveElement);
			this.ugRename.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ugRename_MouseEnterElement);
			// 
			// sourceFileList
			// 
			ultraDataColumn1.DataType = typeof(System.Drawing.Bitmap);
			ultraDataColumn2.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
			ultraDataColumn3.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
			ultraDataColumn4.DataType = typeof(bool);
			this.sourceFileList.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4});
			// 
			// ultraToolTipManager1
			// 
			this.ultraToolTipManager1.ContainingControl = this;
			// 
			// statusBar
			// 
			resources.ApplyResources(this.statusBar, "statusBar");
			this.statusBar.Name = "statusBar";
			ultraStatusPanel1.Key = "lblStatus";
			ultraStatusPanel1.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Automatic;
			resources.ApplyResources(ultraStatusPanel1, "ultraStatusPanel1");
			ultraStatusPanel2.Key = "btnCancel";
			ultraStatusPanel2.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Automatic;
			ultraStatusPanel2.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Button;
			resources.ApplyResources(ultraStatusPanel2, "ultraStatusPanel2");
			ultraStatusPanel2.Visible = false;
			ultraStatusPanel3.Key = "pbProgress";
			ultraStatusPanel3.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.ProgressBar;
			this.statusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanel1,
            ultraStatusPanel2,
            ultraStatusPanel3});
			this.statusBar.ButtonClick += new Infragistics.Win.UltraWinStatusBar.PanelEventHandler(this.statusBar_ButtonClick);
			// 
			// BatchRenameDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.ugRename);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.chkBackup);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchRenameDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.ugRename)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sourceFileList)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private IContainer components;

		private Button btnOK;
		private CheckBox chkBackup;
		
		private Button btnCancel;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugRename;
		private Infragistics.Win.UltraWinDataSource.UltraDataSource sourceFileList;
		private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
		private Infragistics.Win.UltraWinStatusBar.UltraStatusBar statusBar;
		#endregion
		/// <summary>
		/// Traces supplied by the caller; every pass (preview, backup, delete, rename) works from
		/// this array.
		/// </summary>
		CTrace[] mFiles;
		/// <summary>
		/// Collects only the traces whose save under the new name returned without throwing, in
		/// processing order; RenamedTraces returns a copy as an array.
		/// </summary>
		List<CTrace> mOutput = new List<CTrace>();
		/// <summary>
		/// Set by the status-bar cancel button and read after each group or trace; processing runs
		/// on the UI thread, so it only changes while Rename pumps messages.
		/// </summary>
		bool mbCanceled;
		/// <summary>
		/// Traces of groups whose backup failed; DeleteAll keeps their originals.
		/// </summary>
		List<CTrace> mNotBackedUp = new List<CTrace>();

		public BatchRenameDialog(CTrace[] files)
		{
			this.InitializeComponent();
			this.mFiles = files;
		}

		public CTrace[] RenamedTraces { get { return mOutput.ToArray(); } }

		private void FillList()
		{
			this.PreviewRename();
		}

		/// <summary>
		/// Copies every original into a new backup folder, group by group. Returns true when the
		/// user cancelled or answered No after a group failed, which tells RenameAll to stop before
		/// anything is deleted. A failing group is logged and the user may go on with the next
		/// group.
		/// </summary>
		private bool BackupAll()
		{
			if (mFiles.Length > 0)
			{
				// The folder is placed beside the last trace in the array, so all backups land in
				// that trace's directory.
				DirectoryInfo oFolder = FindBackupFolder(mFiles[mFiles.Length -1]);
				oFolder.Create();
				this.statusBar.Panels["pbProgress"].ProgressBarInfo.Maximum = mFiles.Length;
				this.statusBar.Panels["pbProgress"].ProgressBarInfo.Value = 0;

				List<CTrace>[] GroupArray = CreateGroups(mFiles);
				foreach (var grp in GroupArray)
				{
					try
					{
						this.BackupGroup(grp, oFolder);
						if (mbCanceled) { return true; }
					}
					catch (Exception e)
					{
						DialogResult dr = MessageBox.Show(Properties.Resources.Error_ProcessingGroup,
							Properties.Resources.Error_Generic, MessageBoxButtons.YesNo, 
							MessageBoxIcon.Warning);
						ExceptionHandler.Log(e);
						mNotBackedUp.AddRange(grp);
						if (dr == DialogResult.No) return true;
					}
				}
			}
			return false;
		}

		private void BackupGroup(List<CTrace> grp, DirectoryInfo oFolder)
		{
			foreach (CTrace Trace in grp)
			{
				BackupTrace(Trace, oFolder);
			}
		}

		private void BackupTrace(CTrace oTrace, DirectoryInfo oFolder)
		{
			string name = Path.GetFileName(oTrace.Filename);
			this.statusBar.Panels["lblStatus"].Text =
				string.Format(Properties.Resources.Message_ProcessingFile, name);
			// File.Copy without overwrite throws if the target exists, which the group handler in
			// BackupAll turns into the Yes/No prompt.
			File.Copy(oTrace.Filename, Path.Combine(oFolder.FullName, name));
		}

		/// <summary>
		/// Probes Backup, Backup1, Backup2 and so on until a name is free. Example: with Backup and
		/// Backup1 present, count goes 1 to 2 and the result is Backup2.
		/// </summary>
		private DirectoryInfo FindBackupFolder(CTrace cTrace)
		{
			string dir = Path.GetDirectoryName(cTrace.Filename);
			string bFolder = BatchRenameDialog.BACKUP_DIR;
			int count = 1;
			string trDir = Path.Combine(dir, bFolder);
			while (Directory.Exists(trDir))
			{
				trDir = Path.Combine(dir, bFolder + (count++));
			}
			return new DirectoryInfo(trDir);
		}

		/// <summary>
		/// Deletes the originals after a successful backup. Cancel or a No answer only stops
		/// further deletion; it returns nothing, so renaming still follows.
		/// </summary>
		private void DeleteAll()
		{
			this.statusBar.Panels["pbProgress"].ProgressBarInfo.Maximum = mFiles.Length;
			this.statusBar.Panels["pbProgress"].ProgressBarInfo.Value = 0;

			List<CTrace>[] GroupArray = CreateGroups(mFiles);

			foreach (var grp in GroupArray)
			{
				try
				{
					this.DeleteGroup(grp);
					if(mbCanceled)  {   break; }
				}
				catch (Exception e)
				{
					ExceptionHandler.Log(e);
					DialogResult dr = MessageBox.Show(Properties.Resources.Error_ProcessingGroup,
						Properties.Resources.Error_Generic, MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning);
					if (dr == DialogResult.No) break;
				}
			}
		}

		private void DeleteGroup(List<CTrace> grp)
		{
			foreach (CTrace Trace in grp)
			{
				if (mNotBackedUp.Contains(Trace)) continue;
				DeleteFile(Trace);
			}
		}

		private void DeleteFile(CTrace oTrace)
		{
			try 
			{
				this.statusBar.Panels["lblStatus"].Text =
					string.Format(Properties.Resources.Message_ProcessingFile, oTrace.ToString());
				File.Delete(oTrace.Filename); 
			}
			catch 
			{
				// Rethrowing lets DeleteAll catch the failure and ask whether to continue with the
				// next group.
				throw;
			}
		}

		/// <summary>
		/// Runs the whole operation synchronously on the UI thread. Originals are deleted only when
		/// the backup box is checked and the backup finished; otherwise new files are written
		/// beside the old ones.
		/// </summary>
		private void RenameAll()
		{
			// With no traces, nothing is shown and the cancel panel stays hidden.
			if (mFiles.Length == 0) return;

			this.statusBar.Panels["pbProgress"].ProgressBarInfo.Maximum = mFiles.Length;
			this.statusBar.Panels["pbProgress"].ProgressBarInfo.Value = 0;
			this.statusBar.Panels["btnCancel"].Visible = true;

			//BACKUP all....
			if (this.chkBackup.Checked)
			{
				bool cancled = this.BackupAll();
				if (cancled) return;
				else this.DeleteAll();
			}

			List<CTrace>[] GroupArray = CreateGroups(mFiles);

			foreach (var grp in GroupArray)
			{
				try
				{
					this.RenameGroup(grp);
					if (mbCanceled) { return; }
				}
				catch (Exception e)
				{
					DialogResult dr = MessageBox.Show(Properties.Resources.Error_ProcessingGroup,
						Properties.Resources.Error_Generic, MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning);
					ExceptionHandler.Log(e);
					if (dr == DialogResult.No) return;
				}
			}
			this.statusBar.Panels["btnCancel"].Visible = false;
		}

		void PreviewRename()
		{
			List<CTrace>[] GroupArray = CreateGroups(mFiles);

			foreach (var grp in GroupArray)
			{
				var temp = PreviewRenameGroup(grp);

				foreach (var file in temp)
					this.sourceFileList.Rows.Add(file);
			}
		}

		/// <summary>
		/// Builds one grid row per trace in the column order Status, BeforeRename, AfterRename,
		/// ConflictExists, matching the columns of sourceFileList.
		/// </summary>
		private object[][] PreviewRenameGroup(List<CTrace> grp)
		{
			List<object[]> rows = new List<object[]>();

			foreach (CTrace t in grp)
			{
				var row = new List<object>();

				// Passing the trace's own fiber number leaves that number unchanged, so the
				// previewed name is the same one Rename produces later.
				var NewFileName = this.InternalRename(t, t.FiberNumber);
				bool? ContainsTrace = null;

				// A conflict is either an existing file with the full new path or another trace in
				// the batch whose name matches.
				if (System.IO.File.Exists(NewFileName) || this.ContainsTrace(t, mFiles, NewFileName))
				{
					row.Add(Properties.Resources.Exclam_Mark);
					ContainsTrace = true;
				}
				else
				{
					row.Add(Properties.Resources.Check);
					ContainsTrace = false;
				}

				row.Add(t.ToString());
				row.Add(System.IO.Path.GetFileName(NewFileName));
				row.Add(ContainsTrace);
				rows.Add(row.ToArray());
			}			         
			return rows.ToArray();
		}

		/// <summary>
		/// Compares base names without extension and skips the current trace by reference. Example:
		/// new name F_002.sor conflicts with another trace stored as F_002.sor or as F_002.dat.
		/// </summary>
		private bool ContainsTrace(CTrace oCurrentTrace, CTrace[] mFiles, string sNewName)
		{
			foreach (var t in mFiles)
			{
				if (
					oCurrentTrace != t &&
					System.IO.Path.GetFileNameWithoutExtension(t.Filename) ==
					System.IO.Path.GetFileNameWithoutExtension(sNewName)
					)
				{
					return true;
				}
			}
			return false;
		}

		private void RenameGroup(List<CTrace> grp)
		{
			foreach (CTrace Trace in grp) 
			{
				Rename(Trace);
				if (this.mbCanceled) { return; }
			}
		}

		/// <summary>
		/// Builds the new full path: the directory of the current file plus the name that
		/// General.GenFilename produces from the trace and number.
		/// </summary>
		private string InternalRename(CTrace oTrace, uint nNum)
		{
			Path.GetFullPath(oTrace.Filename);
			string dir = Path.GetDirectoryName(oTrace.Filename) + "\\";
			
			string[] split = oTrace.ToString().Split('_');
					
			try
			{	
				// The number is written onto the trace before the name is generated, so even the
				// preview changes the trace object.
				oTrace.FiberNumber = nNum;
				return dir + General.GenFilename(oTrace, nNum);
			}
			catch (Exception e) { throw e; }
		}

		/// <summary>
		/// Groups traces by name prefix. The key is every underscore-separated piece of the file
		/// name except the last, joined with no separator. Example: Site_A_003.sor splits into
		/// Site, A and 003.sor, giving the key SiteA.
		/// </summary>
		private static string CreateGroupKey(CTrace oTrace)
		{
			System.Text.StringBuilder key = new StringBuilder();
			string[] split = Path.GetFileName(oTrace.Filename).Split('_');
			for (int i = 0; i < split.Length -1; i++)
			{
				key.Append(split[i]);
				if (i == split.Length - 1) key.Append("_");
			}
			return key.ToString();
		}

		/// <summary>
		/// Buckets traces by CreateGroupKey; the order of the returned groups is the dictionary's
		/// enumeration order, not the array order.
		/// </summary>
		private static List<CTrace>[] CreateGroups(CTrace[] Traces)
		{
			Dictionary<string , List<CTrace>> GroupDictionary = new Dictionary<string,List<CTrace>>();
			foreach (CTrace t in Traces)
			{
				string key = CreateGroupKey(t);
				if(!GroupDictionary.ContainsKey(key)){GroupDictionary.Add(key, new List<CTrace>());}
				List<CTrace> groupList = new List<CTrace>();
				if(GroupDictionary.TryGetValue(key, out groupList)){groupList.Add(t);}
			}
			//return grouped files.
			ICollection<List<CTrace>> temp = GroupDictionary.Values;
			TypeConverter.StandardValuesCollection out2 = new TypeConverter.StandardValuesCollection((System.Collections.ICollection)temp);
			List<CTrace>[] temp2 = new List<CTrace>[temp.Count];
			out2.CopyTo(temp2, 0);
			return temp2;
		}

		/// <summary>
		/// Points the trace at its new path, saves it there and records it in mOutput; a failure
		/// propagates to RenameAll's group prompt before the trace is added.
		/// </summary>
		private void Rename(CTrace oTrace)
		{
			//Copy the filename to keep in memory.
			string oldFilename = oTrace.Filename;	

			//Apply new name to the object.
			try
			{
				oTrace.Filename = this.InternalRename(oTrace, oTrace.FiberNumber);
			}
			catch (Exception e) { throw e; }

			string sDisplayName = Path.GetFileName(oldFilename) + " -> " + Path.GetFileName(oTrace.Filename);
			this.statusBar.Panels["lblStatus"].Text =
				string.Format(Properties.Resources.Message_ProcessingFile, sDisplayName);

			try { General.SaveFile(oTrace, oTrace.Filename); }
			catch (Exception e) { throw e; }

			//Rename and save trace to new filename.
			mOutput.Add(oTrace);
			this.statusBar.Panels["pbProgress"].ProgressBarInfo.Value += 1;
			// Pumps pending messages so the label and progress bar repaint and a click on the
			// status-bar cancel button can set mbCanceled mid-run.
			Application.DoEvents();
		}

		protected override void OnShown(EventArgs e)
		{
			// Filling the grid on Shown rather than in the constructor lets the dialog appear
			// before names are generated.
			this.FillList();
			base.OnShown(e);
		}

		#region Event handlers

		/// <summary>
		/// btnOK carries DialogResult.OK, so a modally shown dialog closes after this handler
		/// returns. Disabling both buttons prevents a second run or closing during processing.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			this.btnOK.Enabled = false;
			this.btnCancel.Enabled = false;
			this.RenameAll();
			this.btnOK.Enabled = true;
			this.btnCancel.Enabled = true;
		}

		private void ugRename_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
		{
			if (e.Element is Infragistics.Win.UltraWinGrid.CellUIElement)
			{
				Infragistics.Win.UltraWinGrid.UltraGridCell o =
					(Infragistics.Win.UltraWinGrid.UltraGridCell)e.Element.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridCell));

				// Only the Status column gets a tooltip, whose text depends on that row's hidden
				// ConflictExists flag.
				if (o.Column.Key == "Status")
				{
					bool? b =
						(bool?)o.Row.Cells["ConflictExists"].Value;
					Infragistics.Win.UltraWinToolTip.UltraToolTipInfo oTip =
						this.ultraToolTipManager1.GetUltraToolTip(this.ugRename);


					if (b == true)
					{
						oTip.ToolTipTextFormatted = Properties.Resources.Error_NamingConflict_Exists;
					}
					else
					{
						oTip.ToolTipTextFormatted = Properties.Resources.Error_NamingConflict_DoesNotExist;
					}

					this.ultraToolTipManager1.ShowToolTip(this.ugRename);
				}
			}
		}

		private void ugRename_MouseLeaveElement(object sender, Infragistics.Win.UIElementEventArgs e)
		{
			if (e.Element is Infragistics.Win.UltraWinGrid.CellUIElement)
			{
				Infragistics.Win.UltraWinGrid.UltraGridCell o = (Infragistics.Win.UltraWinGrid.UltraGridCell)e.Element.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridCell));

				if (o.Column.Key == "Status")
				{
					this.ultraToolTipManager1.HideToolTip();
				}
			}
		}

		private void statusBar_ButtonClick(object sender, Infragistics.Win.UltraWinStatusBar.PanelEventArgs e)
		{
			if (e.Panel.Key == "btnCancel")
			{
				// The flag is set only when the user confirms with Yes; otherwise processing
				// continues.
				if (MessageBox.Show(Properties.Resources.Warn_BatchEdi_Renamet_Cancel, Properties.Resources.Error_Generic,
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					this.mbCanceled = true;
				}
			}
		}
		#endregion
	}
}
