namespace Trace_Net.Forms
{
	partial class BatchPrintForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Trace_Net.Forms.BatchPrintForm));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.lblDirectories = new System.Windows.Forms.Label();
			this.btnAddFile = new System.Windows.Forms.Button();
			this.btnAddAll = new System.Windows.Forms.Button();
			this.btnRemoveAll = new System.Windows.Forms.Button();
			this.btnRemoveFile = new System.Windows.Forms.Button();
			this.listFilesToPrint = new System.Windows.Forms.ListBox();
			this.checkIncludeCover = new System.Windows.Forms.CheckBox();
			this.btnEditCover = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.gbx1 = new System.Windows.Forms.GroupBox();
			this.btnHorizDecrease = new System.Windows.Forms.Button();
			this.btnHorizIncrease = new System.Windows.Forms.Button();
			this.txtHorizZoom = new System.Windows.Forms.TextBox();
			this.btnVertDecrease = new System.Windows.Forms.Button();
			this.btnVertIncrease = new System.Windows.Forms.Button();
			this.txtVertZoom = new System.Windows.Forms.TextBox();
			this.lblVZoom = new System.Windows.Forms.Label();
			this.lblHZoom = new System.Windows.Forms.Label();
			this.dataGridNavagation = new System.Windows.Forms.DataGridView();
			this.iconDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sizeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dateModifiedDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.fileViewBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.backToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.upToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.directorySelector = new global::DirectorySelector();
			this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
			this.chkSkipEventTables = new System.Windows.Forms.CheckBox();
			this.grphPreview = new Jalvinor.Windows.Otdr.Controls.CTraceGraph();
			this.grpPrintOptions = new Infragistics.Win.Misc.UltraGroupBox();
			this.radSingleTraceReport = new System.Windows.Forms.RadioButton();
			this.radExpandedReport = new System.Windows.Forms.RadioButton();
			this.radSummary = new System.Windows.Forms.RadioButton();
			this.grpCursorOptions = new System.Windows.Forms.GroupBox();
			this.chkUpdateFileCursor = new System.Windows.Forms.CheckBox();
			this.radUseGraphPos = new System.Windows.Forms.RadioButton();
			this.radUseFilePos = new System.Windows.Forms.RadioButton();
			this.gbx1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridNavagation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fileViewBindingSource)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grpPrintOptions)).BeginInit();
			this.grpPrintOptions.SuspendLayout();
			this.grpCursorOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblDirectories
			// 
			resources.ApplyResources(this.lblDirectories, "lblDirectories");
			this.lblDirectories.Name = "lblDirectories";
			// 
			// btnAddFile
			// 
			resources.ApplyResources(this.btnAddFile, "btnAddFile");
			this.btnAddFile.Name = "btnAddFile";
			this.btnAddFile.UseVisualStyleBackColor = true;
			this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
			// 
			// btnAddAll
			// 
			resources.ApplyResources(this.btnAddAll, "btnAddAll");
			this.btnAddAll.Name = "btnAddAll";
			this.btnAddAll.UseVisualStyleBackColor = true;
			this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
			// 
			// btnRemoveAll
			// 
			resources.ApplyResources(this.btnRemoveAll, "btnRemoveAll");
			this.btnRemoveAll.Name = "btnRemoveAll";
			this.btnRemoveAll.UseVisualStyleBackColor = true;
			this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
			// 
			// btnRemoveFile
			// 
			resources.ApplyResources(this.btnRemoveFile, "btnRemoveFile");
			this.btnRemoveFile.Name = "btnRemoveFile";
			this.btnRemoveFile.UseVisualStyleBackColor = true;
			this.btnRemoveFile.Click += new System.EventHandler(this.btnRemoveFile_Click);
			// 
			// listFilesToPrint
			// 
			this.listFilesToPrint.FormattingEnabled = true;
			resources.ApplyResources(this.listFilesToPrint, "listFilesToPrint");
			this.listFilesToPrint.Name = "listFilesToPrint";
			this.listFilesToPrint.SelectedIndexChanged += new System.EventHandler(this.listFilesToPrint_SelectedIndexChanged);
			this.listFilesToPrint.DoubleClick += new System.EventHandler(this.listFilesToPrint_DoubleClick);
			// 
			// checkIncludeCover
			// 
			resources.ApplyResources(this.checkIncludeCover, "checkIncludeCover");
			this.checkIncludeCover.Name = "checkIncludeCover";
			this.checkIncludeCover.UseVisualStyleBackColor = true;
			this.checkIncludeCover.CheckedChanged += new System.EventHandler(this.checkIncludeCover_CheckedChanged);
			// 
			// btnEditCover
			// 
			resources.ApplyResources(this.btnEditCover, "btnEditCover");
			this.btnEditCover.Name = "btnEditCover";
			this.btnEditCover.UseVisualStyleBackColor = true;
			this.btnEditCover.Click += new System.EventHandler(this.btnEditCover_Click);
			// 
			// btnPrint
			// 
			resources.ApplyResources(this.btnPrint, "btnPrint");
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// btnExit
			// 
			resources.ApplyResources(this.btnExit, "btnExit");
			this.btnExit.Name = "btnExit";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// gbx1
			// 
			this.gbx1.Controls.Add(this.btnHorizDecrease);
			this.gbx1.Controls.Add(this.btnHorizIncrease);
			this.gbx1.Controls.Add(this.txtHorizZoom);
			this.gbx1.Controls.Add(this.btnVertDecrease);
			this.gbx1.Controls.Add(this.btnVertIncrease);
			this.gbx1.Controls.Add(this.txtVertZoom);
			this.gbx1.Controls.Add(this.lblVZoom);
			this.gbx1.Controls.Add(this.lblHZoom);
			resources.ApplyResources(this.gbx1, "gbx1");
			this.gbx1.Name = "gbx1";
			this.gbx1.TabStop = false;
			// 
			// btnHorizDecrease
			// 
			resources.ApplyResources(this.btnHorizDecrease, "btnHorizDecrease");
			this.btnHorizDecrease.Name = "btnHorizDecrease";
			this.btnHorizDecrease.UseVisualStyleBackColor = true;
			this.btnHorizDecrease.Click += new System.EventHandler(this.btnHorizDecrease_Click);
			// 
			// btnHorizIncrease
			// 
			resources.ApplyResources(this.btnHorizIncrease, "btnHorizIncrease");
			this.btnHorizIncrease.Name = "btnHorizIncrease";
			this.btnHorizIncrease.UseVisualStyleBackColor = true;
			this.btnHorizIncrease.Click += new System.EventHandler(this.btnHorizIncrease_Click);
			// 
			// txtHorizZoom
			// 
			resources.ApplyResources(this.txtHorizZoom, "txtHorizZoom");
			this.txtHorizZoom.Name = "txtHorizZoom";
			this.txtHorizZoom.ReadOnly = true;
			// 
			// btnVertDecrease
			// 
			resources.ApplyResources(this.btnVertDecrease, "btnVertDecrease");
			this.btnVertDecrease.Name = "btnVertDecrease";
			this.btnVertDecrease.UseVisualStyleBackColor = true;
			this.btnVertDecrease.Click += new System.EventHandler(this.btnVertDecrease_Click);
			// 
			// btnVertIncrease
			// 
			resources.ApplyResources(this.btnVertIncrease, "btnVertIncrease");
			this.btnVertIncrease.Name = "btnVertIncrease";
			this.btnVertIncrease.UseVisualStyleBackColor = true;
			this.btnVertIncrease.Click += new System.EventHandler(this.btnVertIncrease_Click);
			// 
			// txtVertZoom
			// 
			resources.ApplyResources(this.txtVertZoom, "txtVertZoom");
			this.txtVertZoom.Name = "txtVertZoom";
			this.txtVertZoom.ReadOnly = true;
			// 
			// lblVZoom
			// 
			resources.ApplyResources(this.lblVZoom, "lblVZoom");
			this.lblVZoom.Name = "lblVZoom";
			// 
			// lblHZoom
			// 
			resources.ApplyResources(this.lblHZoom, "lblHZoom");
			this.lblHZoom.Name = "lblHZoom";
			// 
			// dataGridNavagation
			// 
			this.dataGridNavagation.AllowUserToAddRows = false;
			this.dataGridNavagation.AllowUserToDeleteRows = false;
			this.dataGridNavagation.AllowUserToResizeRows = false;
			this.dataGridNavagation.AutoGenerateColumns = false;
			this.dataGridNavagation.BackgroundColor = System.Drawing.Color.White;
			this.dataGridNavagation.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridNavagation.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dataGridNavagation.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridNavagation.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.dataGridNavagation, "dataGridNavagation");
			this.dataGridNavagation.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iconDataGridViewImageColumn,
            this.nameDataGridViewTextBoxColumn,
            this.sizeDataGridViewTextBoxColumn,
            this.dateModifiedDataGridViewTextBoxColumn});
			this.dataGridNavagation.DataSource = this.fileViewBindingSource;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridNavagation.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridNavagation.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dataGridNavagation.Name = "dataGridNavagation";
			this.dataGridNavagation.ReadOnly = true;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridNavagation.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridNavagation.RowHeadersVisible = false;
			this.dataGridNavagation.RowTemplate.Height = 17;
			this.dataGridNavagation.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridNavagation.ShowCellErrors = false;
			this.dataGridNavagation.ShowCellToolTips = false;
			this.dataGridNavagation.ShowEditingIcon = false;
			this.dataGridNavagation.ShowRowErrors = false;
			this.dataGridNavagation.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridNavagation_CellDoubleClick);
			this.dataGridNavagation.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentDoubleClick);
			this.dataGridNavagation.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
			this.dataGridNavagation.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
			this.dataGridNavagation.SelectionChanged += new System.EventHandler(this.dataGridNavagation_SelectionChanged);
			// 
			// iconDataGridViewImageColumn
			// 
			this.iconDataGridViewImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.iconDataGridViewImageColumn.DataPropertyName = "Icon";
			this.iconDataGridViewImageColumn.HeaderText = global::Trace_Net.Properties.Resources.Header_Column_EventIcon;
			this.iconDataGridViewImageColumn.Name = "iconDataGridViewImageColumn";
			this.iconDataGridViewImageColumn.ReadOnly = true;
			resources.ApplyResources(this.iconDataGridViewImageColumn, "iconDataGridViewImageColumn");
			// 
			// nameDataGridViewTextBoxColumn
			// 
			this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			this.nameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// sizeDataGridViewTextBoxColumn
			// 
			this.sizeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.sizeDataGridViewTextBoxColumn.DataPropertyName = "Size";
			resources.ApplyResources(this.sizeDataGridViewTextBoxColumn, "sizeDataGridViewTextBoxColumn");
			this.sizeDataGridViewTextBoxColumn.Name = "sizeDataGridViewTextBoxColumn";
			this.sizeDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// dateModifiedDataGridViewTextBoxColumn
			// 
			this.dateModifiedDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dateModifiedDataGridViewTextBoxColumn.DataPropertyName = "DateModified";
			resources.ApplyResources(this.dateModifiedDataGridViewTextBoxColumn, "dateModifiedDataGridViewTextBoxColumn");
			this.dateModifiedDataGridViewTextBoxColumn.Name = "dateModifiedDataGridViewTextBoxColumn";
			this.dateModifiedDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// fileViewBindingSource
			// 
			this.fileViewBindingSource.DataSource = typeof(Jalvinor.Windows.FileView);
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.backToolStripButton,
            this.upToolStripButton});
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// backToolStripButton
			// 
			this.backToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.backToolStripButton.Image = global::Trace_Net.Properties.Resources.NavBack;
			resources.ApplyResources(this.backToolStripButton, "backToolStripButton");
			this.backToolStripButton.Name = "backToolStripButton";
			this.backToolStripButton.Click += new System.EventHandler(this.backToolStripButton_Click);
			// 
			// upToolStripButton
			// 
			this.upToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.upToolStripButton.Image = global::Trace_Net.Properties.Resources.GoToParentFolderHS;
			resources.ApplyResources(this.upToolStripButton, "upToolStripButton");
			this.upToolStripButton.Name = "upToolStripButton";
			this.upToolStripButton.Click += new System.EventHandler(this.upToolStripButton_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.toolStrip1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// directorySelector
			// 
			this.directorySelector.ActiveDirectory = null;
			this.directorySelector.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.directorySelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.directorySelector.FormattingEnabled = true;
			resources.ApplyResources(this.directorySelector, "directorySelector");
			this.directorySelector.Name = "directorySelector";
			// 
			// chkSkipEventTables
			// 
			resources.ApplyResources(this.chkSkipEventTables, "chkSkipEventTables");
			this.chkSkipEventTables.Name = "chkSkipEventTables";
			this.chkSkipEventTables.UseVisualStyleBackColor = true;
			// 
			// grphPreview
			// 
			this.grphPreview.Child = null;
			this.grphPreview.DisplayMode = Jalvinor.Windows.Otdr.Controls.GraphDisplayModes.None;
			resources.ApplyResources(this.grphPreview, "grphPreview");
			this.grphPreview.GridColor = System.Drawing.Color.LightGray;
			this.grphPreview.GridStyle = Jalvinor.Windows.Otdr.Controls.GridLineStyles.Solid;
			this.grphPreview.Name = "grphPreview";
			this.grphPreview.SizeMode = Jalvinor.Windows.Otdr.Controls.GraphSizeModes.FullSize;
			this.grphPreview.Traces = null;
			// 
			// grpPrintOptions
			// 
			this.grpPrintOptions.Controls.Add(this.radSingleTraceReport);
			this.grpPrintOptions.Controls.Add(this.radExpandedReport);
			this.grpPrintOptions.Controls.Add(this.radSummary);
			this.grpPrintOptions.Controls.Add(this.chkSkipEventTables);
			resources.ApplyResources(this.grpPrintOptions, "grpPrintOptions");
			this.grpPrintOptions.Name = "grpPrintOptions";
			// 
			// radSingleTraceReport
			// 
			resources.ApplyResources(this.radSingleTraceReport, "radSingleTraceReport");
			this.radSingleTraceReport.Name = "radSingleTraceReport";
			this.radSingleTraceReport.TabStop = true;
			this.radSingleTraceReport.UseVisualStyleBackColor = true;
			this.radSingleTraceReport.CheckedChanged += new System.EventHandler(this.radSingleTrace_CheckedChanged);
			// 
			// radExpandedReport
			// 
			resources.ApplyResources(this.radExpandedReport, "radExpandedReport");
			this.radExpandedReport.Name = "radExpandedReport";
			this.radExpandedReport.TabStop = true;
			this.radExpandedReport.UseVisualStyleBackColor = true;
			this.radExpandedReport.CheckedChanged += new System.EventHandler(this.radExpandedReport_CheckedChanged);
			// 
			// radSummary
			// 
			resources.ApplyResources(this.radSummary, "radSummary");
			this.radSummary.Name = "radSummary";
			this.radSummary.TabStop = true;
			this.radSummary.UseVisualStyleBackColor = true;
			this.radSummary.CheckedChanged += new System.EventHandler(this.radSummary_CheckedChanged);
			// 
			// grpCursorOptions
			// 
			this.grpCursorOptions.Controls.Add(this.chkUpdateFileCursor);
			this.grpCursorOptions.Controls.Add(this.radUseGraphPos);
			this.grpCursorOptions.Controls.Add(this.radUseFilePos);
			resources.ApplyResources(this.grpCursorOptions, "grpCursorOptions");
			this.grpCursorOptions.Name = "grpCursorOptions";
			this.grpCursorOptions.TabStop = false;
			// 
			// chkUpdateFileCursor
			// 
			resources.ApplyResources(this.chkUpdateFileCursor, "chkUpdateFileCursor");
			this.chkUpdateFileCursor.Name = "chkUpdateFileCursor";
			this.chkUpdateFileCursor.UseVisualStyleBackColor = true;
			// 
			// radUseGraphPos
			// 
			resources.ApplyResources(this.radUseGraphPos, "radUseGraphPos");
			this.radUseGraphPos.Name = "radUseGraphPos";
			this.radUseGraphPos.UseVisualStyleBackColor = true;
			this.radUseGraphPos.CheckedChanged += new System.EventHandler(this.radUseGraphPos_CheckedChanged);
			// 
			// radUseFilePos
			// 
			resources.ApplyResources(this.radUseFilePos, "radUseFilePos");
			this.radUseFilePos.Checked = true;
			this.radUseFilePos.Name = "radUseFilePos";
			this.radUseFilePos.TabStop = true;
			this.radUseFilePos.UseVisualStyleBackColor = true;
			// 
			// BatchPrintForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grpCursorOptions);
			this.Controls.Add(this.grpPrintOptions);
			this.Controls.Add(this.grphPreview);
			this.Controls.Add(this.dataGridNavagation);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.directorySelector);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.gbx1);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.btnEditCover);
			this.Controls.Add(this.checkIncludeCover);
			this.Controls.Add(this.listFilesToPrint);
			this.Controls.Add(this.btnRemoveAll);
			this.Controls.Add(this.btnRemoveFile);
			this.Controls.Add(this.btnAddAll);
			this.Controls.Add(this.btnAddFile);
			this.Controls.Add(this.lblDirectories);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchPrintForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.gbx1.ResumeLayout(false);
			this.gbx1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridNavagation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fileViewBindingSource)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grpPrintOptions)).EndInit();
			this.grpPrintOptions.ResumeLayout(false);
			this.grpPrintOptions.PerformLayout();
			this.grpCursorOptions.ResumeLayout(false);
			this.grpCursorOptions.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblDirectories;
		private System.Windows.Forms.Button btnAddFile;
		private System.Windows.Forms.Button btnAddAll;
		private System.Windows.Forms.Button btnRemoveAll;
		private System.Windows.Forms.Button btnRemoveFile;
		private System.Windows.Forms.ListBox listFilesToPrint;
        private System.Windows.Forms.CheckBox checkIncludeCover;
		private System.Windows.Forms.Button btnEditCover;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.GroupBox gbx1;
		private DirectorySelector directorySelector;
		private System.Windows.Forms.DataGridView dataGridNavagation;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton backToolStripButton;
		private System.Windows.Forms.ToolStripButton upToolStripButton;
		private System.Windows.Forms.Label lblVZoom;
		private System.Windows.Forms.Label lblHZoom;
		private System.Windows.Forms.DataGridViewImageColumn iconDataGridViewImageColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn sizeDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn dateModifiedDataGridViewTextBoxColumn;
		private System.Windows.Forms.BindingSource fileViewBindingSource;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
		private System.Windows.Forms.CheckBox chkSkipEventTables;
		private Jalvinor.Windows.Otdr.Controls.CTraceGraph grphPreview;
		private System.Windows.Forms.Button btnVertIncrease;
		private System.Windows.Forms.TextBox txtVertZoom;
		private System.Windows.Forms.Button btnHorizDecrease;
		private System.Windows.Forms.Button btnHorizIncrease;
		private System.Windows.Forms.TextBox txtHorizZoom;
		private System.Windows.Forms.Button btnVertDecrease;
        private Infragistics.Win.Misc.UltraGroupBox grpPrintOptions;
        private System.Windows.Forms.RadioButton radSummary;
        private System.Windows.Forms.RadioButton radExpandedReport;
        private System.Windows.Forms.RadioButton radSingleTraceReport;
		private System.Windows.Forms.GroupBox grpCursorOptions;
		private System.Windows.Forms.RadioButton radUseGraphPos;
		private System.Windows.Forms.RadioButton radUseFilePos;
        private System.Windows.Forms.CheckBox chkUpdateFileCursor;
	}
}
