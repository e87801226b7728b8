namespace Trace_Net.Forms
{
  partial class OFL200TransferDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( OFL200TransferDialog ) );
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand( "Band 0", -1 );
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn( "SerialPort" );
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn( "SerialPort" );
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel2 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel3 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton();
      this.grpOFL200Files = new Infragistics.Win.Misc.UltraGroupBox();
      this.btnSelectNone = new Infragistics.Win.Misc.UltraButton();
      this.btnSelectAll = new Infragistics.Win.Misc.UltraButton();
      this.lstFiles = new Infragistics.Win.UltraWinListView.UltraListView();
      this.imageList1 = new System.Windows.Forms.ImageList( this.components );
      this.btnTransfer = new Infragistics.Win.Misc.UltraButton();
      this.cmbSerialPorts = new Infragistics.Win.UltraWinGrid.UltraCombo();
      this.dataSourceSerialPorts = new Infragistics.Win.UltraWinDataSource.UltraDataSource( this.components );
      this.ultraStatusBar1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
      this.grpSettings = new Infragistics.Win.Misc.UltraGroupBox();
      this.btnRetryConnection = new Infragistics.Win.Misc.UltraButton();
      this.lblDest = new Infragistics.Win.Misc.UltraLabel();
      this.lblDestPreview = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
      this.lblPort = new Infragistics.Win.Misc.UltraLabel();
      this.grpRenameOptions = new System.Windows.Forms.GroupBox();
      this.txtPreview = new System.Windows.Forms.TextBox();
      this.lblPreviewMessage = new System.Windows.Forms.Label();
      this.inputFiberNum = new System.Windows.Forms.TextBox();
      this.lblFiberStartingNum = new System.Windows.Forms.Label();
      this.inputFiberName = new System.Windows.Forms.TextBox();
      this.inputComment = new System.Windows.Forms.TextBox();
      this.inputFarSite = new System.Windows.Forms.TextBox();
      this.inputTestSite = new System.Windows.Forms.TextBox();
      this.inputTestedBy = new System.Windows.Forms.TextBox();
      this.inputCableID = new System.Windows.Forms.TextBox();
      this.lblFiberName = new System.Windows.Forms.Label();
      this.checkComments = new System.Windows.Forms.CheckBox();
      this.checkFarSite = new System.Windows.Forms.CheckBox();
      this.checkTestSite = new System.Windows.Forms.CheckBox();
      this.checkTestedBy = new System.Windows.Forms.CheckBox();
      this.checkCableID = new System.Windows.Forms.CheckBox();
      this.checkFiberName = new System.Windows.Forms.CheckBox();
      this.btnExit = new Infragistics.Win.Misc.UltraButton();
      this.toolTipHelpMessages = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager( this.components );
      ( ( System.ComponentModel.ISupportInitialize ) ( this.grpOFL200Files ) ).BeginInit();
      this.grpOFL200Files.SuspendLayout();
      ( ( System.ComponentModel.ISupportInitialize ) ( this.lstFiles ) ).BeginInit();
      ( ( System.ComponentModel.ISupportInitialize ) ( this.cmbSerialPorts ) ).BeginInit();
      ( ( System.ComponentModel.ISupportInitialize ) ( this.dataSourceSerialPorts ) ).BeginInit();
      ( ( System.ComponentModel.ISupportInitialize ) ( this.grpSettings ) ).BeginInit();
      this.grpSettings.SuspendLayout();
      this.grpRenameOptions.SuspendLayout();
      this.SuspendLayout();
      // 
      // grpOFL200Files
      // 
      this.grpOFL200Files.Controls.Add( this.btnSelectNone );
      this.grpOFL200Files.Controls.Add( this.btnSelectAll );
      this.grpOFL200Files.Controls.Add( this.lstFiles );
      resources.ApplyResources( this.grpOFL200Files, "grpOFL200Files" );
      this.grpOFL200Files.Name = "grpOFL200Files";
      // 
      // btnSelectNone
      // 
      resources.ApplyResources( this.btnSelectNone, "btnSelectNone" );
      this.btnSelectNone.Name = "btnSelectNone";
      this.btnSelectNone.Click += new System.EventHandler( this.btnSelectNone_Click );
      // 
      // btnSelectAll
      // 
      resources.ApplyResources( this.btnSelectAll, "btnSelectAll" );
      this.btnSelectAll.Name = "btnSelectAll";
      this.btnSelectAll.Click += new System.EventHandler( this.btnSelectAll_Click );
      // 
      // lstFiles
      // 
      this.lstFiles.AutoKeyboardSearch = false;
      this.lstFiles.GroupHeadersVisible = Infragistics.Win.DefaultableBoolean.False;
      this.lstFiles.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
      this.lstFiles.ItemSettings.HideSelection = false;
      this.lstFiles.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
      resources.ApplyResources( this.lstFiles, "lstFiles" );
      this.lstFiles.MainColumn.AllowMoving = Infragistics.Win.DefaultableBoolean.False;
      this.lstFiles.MainColumn.AllowSizing = Infragistics.Win.DefaultableBoolean.False;
      this.lstFiles.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.False;
      this.lstFiles.Name = "lstFiles";
      this.lstFiles.ShowGroups = false;
      this.lstFiles.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.List;
      this.lstFiles.ViewSettingsList.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
      this.lstFiles.ViewSettingsList.ImageList = this.imageList1;
      this.lstFiles.ViewSettingsList.MultiColumn = false;
      this.lstFiles.ItemSelectionChanged += new Infragistics.Win.UltraWinListView.ItemSelectionChangedEventHandler( this.lstFiles_ItemSelectionChanged );
      // 
      // imageList1
      // 
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      resources.ApplyResources( this.imageList1, "imageList1" );
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // btnTransfer
      // 
      resources.ApplyResources( this.btnTransfer, "btnTransfer" );
      this.btnTransfer.Name = "btnTransfer";
      this.btnTransfer.Click += new System.EventHandler( this.btnTransfer_Click );
      // 
      // cmbSerialPorts
      // 
      this.cmbSerialPorts.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
      this.cmbSerialPorts.DataSource = this.dataSourceSerialPorts;
      appearance1.BackColor = System.Drawing.SystemColors.Window;
      appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
      this.cmbSerialPorts.DisplayLayout.Appearance = appearance1;
      ultraGridColumn1.Header.VisiblePosition = 0;
      ultraGridBand1.Columns.AddRange( new object[] {
            ultraGridColumn1} );
      this.cmbSerialPorts.DisplayLayout.BandsSerializer.Add( ultraGridBand1 );
      this.cmbSerialPorts.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
      this.cmbSerialPorts.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
      appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
      appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
      appearance2.BorderColor = System.Drawing.SystemColors.Window;
      this.cmbSerialPorts.DisplayLayout.GroupByBox.Appearance = appearance2;
      appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
      this.cmbSerialPorts.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
      this.cmbSerialPorts.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
      appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
      appearance4.BackColor2 = System.Drawing.SystemColors.Control;
      appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
      this.cmbSerialPorts.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
      this.cmbSerialPorts.DisplayLayout.MaxColScrollRegions = 1;
      this.cmbSerialPorts.DisplayLayout.MaxRowScrollRegions = 1;
      appearance5.BackColor = System.Drawing.SystemColors.Window;
      appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
      this.cmbSerialPorts.DisplayLayout.Override.ActiveCellAppearance = appearance5;
      appearance6.BackColor = System.Drawing.SystemColors.Highlight;
      appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
      this.cmbSerialPorts.DisplayLayout.Override.ActiveRowAppearance = appearance6;
      this.cmbSerialPorts.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
      this.cmbSerialPorts.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
      appearance7.BackColor = System.Drawing.SystemColors.Window;
      this.cmbSerialPorts.DisplayLayout.Override.CardAreaAppearance = appearance7;
      appearance8.BorderColor = System.Drawing.Color.Silver;
      appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
      this.cmbSerialPorts.DisplayLayout.Override.CellAppearance = appearance8;
      this.cmbSerialPorts.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
      this.cmbSerialPorts.DisplayLayout.Override.CellPadding = 0;
      appearance9.BackColor = System.Drawing.SystemColors.Control;
      appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
      appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance9.BorderColor = System.Drawing.SystemColors.Window;
      this.cmbSerialPorts.DisplayLayout.Override.GroupByRowAppearance = appearance9;
      resources.ApplyResources( appearance10, "appearance10" );
      this.cmbSerialPorts.DisplayLayout.Override.HeaderAppearance = appearance10;
      this.cmbSerialPorts.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
      this.cmbSerialPorts.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
      appearance11.BackColor = System.Drawing.SystemColors.Window;
      appearance11.BorderColor = System.Drawing.Color.Silver;
      this.cmbSerialPorts.DisplayLayout.Override.RowAppearance = appearance11;
      this.cmbSerialPorts.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
      this.cmbSerialPorts.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
      this.cmbSerialPorts.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
      this.cmbSerialPorts.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
      this.cmbSerialPorts.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
      this.cmbSerialPorts.DisplayMember = "SerialPort";
      this.cmbSerialPorts.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Default;
      this.cmbSerialPorts.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
      resources.ApplyResources( this.cmbSerialPorts, "cmbSerialPorts" );
      this.cmbSerialPorts.Name = "cmbSerialPorts";
      this.cmbSerialPorts.ValueMember = "SerialPort";
      this.cmbSerialPorts.ValueChanged += new System.EventHandler( this.cmbSerialPorts_ValueChanged );
      // 
      // dataSourceSerialPorts
      // 
      this.dataSourceSerialPorts.Band.Columns.AddRange( new object[] {
            ultraDataColumn1} );
      // 
      // ultraStatusBar1
      // 
      resources.ApplyResources( this.ultraStatusBar1, "ultraStatusBar1" );
      this.ultraStatusBar1.Name = "ultraStatusBar1";
      ultraStatusPanel1.Key = "Status";
      ultraStatusPanel1.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
      resources.ApplyResources( ultraStatusPanel1, "ultraStatusPanel1" );
      ultraStatusPanel2.Key = "Cancel";
      ultraStatusPanel2.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Automatic;
      ultraStatusPanel2.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Button;
      resources.ApplyResources( ultraStatusPanel2, "ultraStatusPanel2" );
      ultraStatusPanel2.Visible = false;
      ultraStatusPanel3.Key = "TransferProgress";
      ultraStatusPanel3.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Progress;
      ultraStatusPanel3.Visible = false;
      this.ultraStatusBar1.Panels.AddRange( new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanel1,
            ultraStatusPanel2,
            ultraStatusPanel3} );
      this.ultraStatusBar1.ButtonClick += new Infragistics.Win.UltraWinStatusBar.PanelEventHandler( this.ultraStatusBar1_ButtonClick );
      // 
      // grpSettings
      // 
      this.grpSettings.Controls.Add( this.btnRetryConnection );
      this.grpSettings.Controls.Add( this.lblDest );
      this.grpSettings.Controls.Add( this.lblDestPreview );
      this.grpSettings.Controls.Add( this.lblPort );
      this.grpSettings.Controls.Add( this.cmbSerialPorts );
      resources.ApplyResources( this.grpSettings, "grpSettings" );
      this.grpSettings.Name = "grpSettings";
      // 
      // btnRetryConnection
      // 
      resources.ApplyResources( this.btnRetryConnection, "btnRetryConnection" );
      this.btnRetryConnection.Name = "btnRetryConnection";
      this.btnRetryConnection.Click += new System.EventHandler( this.btnRetryConnection_Click );
      // 
      // lblDest
      // 
      resources.ApplyResources( this.lblDest, "lblDest" );
      this.lblDest.Name = "lblDest";
      // 
      // lblDestPreview
      // 
      resources.ApplyResources( appearance13, "appearance13" );
      this.lblDestPreview.Appearance = appearance13;
      resources.ApplyResources( editorButton1, "editorButton1" );
      this.lblDestPreview.ButtonsRight.Add( editorButton1 );
      resources.ApplyResources( this.lblDestPreview, "lblDestPreview" );
      this.lblDestPreview.Name = "lblDestPreview";
      this.lblDestPreview.TabStop = true;
      this.lblDestPreview.Value = global::Trace_Net.Properties.Resources.Header_Column_EventIcon;
      this.lblDestPreview.WrapText = false;
      this.lblDestPreview.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler( this.lblDestPreview_EditorButtonClick );
      // 
      // lblPort
      // 
      resources.ApplyResources( this.lblPort, "lblPort" );
      this.lblPort.Name = "lblPort";
      // 
      // grpRenameOptions
      // 
      this.grpRenameOptions.Controls.Add( this.txtPreview );
      this.grpRenameOptions.Controls.Add( this.lblPreviewMessage );
      this.grpRenameOptions.Controls.Add( this.inputFiberNum );
      this.grpRenameOptions.Controls.Add( this.lblFiberStartingNum );
      this.grpRenameOptions.Controls.Add( this.inputFiberName );
      this.grpRenameOptions.Controls.Add( this.inputComment );
      this.grpRenameOptions.Controls.Add( this.inputFarSite );
      this.grpRenameOptions.Controls.Add( this.inputTestSite );
      this.grpRenameOptions.Controls.Add( this.inputTestedBy );
      this.grpRenameOptions.Controls.Add( this.inputCableID );
      this.grpRenameOptions.Controls.Add( this.lblFiberName );
      this.grpRenameOptions.Controls.Add( this.checkComments );
      this.grpRenameOptions.Controls.Add( this.checkFarSite );
      this.grpRenameOptions.Controls.Add( this.checkTestSite );
      this.grpRenameOptions.Controls.Add( this.checkTestedBy );
      this.grpRenameOptions.Controls.Add( this.checkCableID );
      this.grpRenameOptions.Controls.Add( this.checkFiberName );
      resources.ApplyResources( this.grpRenameOptions, "grpRenameOptions" );
      this.grpRenameOptions.Name = "grpRenameOptions";
      this.grpRenameOptions.TabStop = false;
      // 
      // txtPreview
      // 
      resources.ApplyResources( this.txtPreview, "txtPreview" );
      this.txtPreview.Name = "txtPreview";
      this.txtPreview.ReadOnly = true;
      // 
      // lblPreviewMessage
      // 
      resources.ApplyResources( this.lblPreviewMessage, "lblPreviewMessage" );
      this.lblPreviewMessage.Name = "lblPreviewMessage";
      // 
      // inputFiberNum
      // 
      resources.ApplyResources( this.inputFiberNum, "inputFiberNum" );
      this.inputFiberNum.Name = "inputFiberNum";
      this.inputFiberNum.TextChanged += new System.EventHandler( this.inputFiberNum_TextChanged );
      // 
      // lblFiberStartingNum
      // 
      resources.ApplyResources( this.lblFiberStartingNum, "lblFiberStartingNum" );
      this.lblFiberStartingNum.Name = "lblFiberStartingNum";
      // 
      // inputFiberName
      // 
      resources.ApplyResources( this.inputFiberName, "inputFiberName" );
      this.inputFiberName.Name = "inputFiberName";
      this.inputFiberName.TextChanged += new System.EventHandler( this.inputFiberName_TextChanged );
      // 
      // inputComment
      // 
      resources.ApplyResources( this.inputComment, "inputComment" );
      this.inputComment.Name = "inputComment";
      // 
      // inputFarSite
      // 
      resources.ApplyResources( this.inputFarSite, "inputFarSite" );
      this.inputFarSite.Name = "inputFarSite";
      // 
      // inputTestSite
      // 
      resources.ApplyResources( this.inputTestSite, "inputTestSite" );
      this.inputTestSite.Name = "inputTestSite";
      // 
      // inputTestedBy
      // 
      resources.ApplyResources( this.inputTestedBy, "inputTestedBy" );
      this.inputTestedBy.Name = "inputTestedBy";
      // 
      // inputCableID
      // 
      resources.ApplyResources( this.inputCableID, "inputCableID" );
      this.inputCableID.Name = "inputCableID";
      // 
      // lblFiberName
      // 
      resources.ApplyResources( this.lblFiberName, "lblFiberName" );
      this.lblFiberName.Name = "lblFiberName";
      // 
      // checkComments
      // 
      resources.ApplyResources( this.checkComments, "checkComments" );
      this.checkComments.Name = "checkComments";
      this.checkComments.UseVisualStyleBackColor = true;
      this.checkComments.CheckedChanged += new System.EventHandler( this.checkComments_CheckedChanged );
      // 
      // checkFarSite
      // 
      resources.ApplyResources( this.checkFarSite, "checkFarSite" );
      this.checkFarSite.Name = "checkFarSite";
      this.checkFarSite.UseVisualStyleBackColor = true;
      this.checkFarSite.CheckedChanged += new System.EventHandler( this.checkFarSite_CheckedChanged );
      // 
      // checkTestSite
      // 
      resources.ApplyResources( this.checkTestSite, "checkTestSite" );
      this.checkTestSite.Name = "checkTestSite";
      this.checkTestSite.UseVisualStyleBackColor = true;
      this.checkTestSite.CheckedChanged += new System.EventHandler( this.checkTestSite_CheckedChanged );
      // 
      // checkTestedBy
      // 
      resources.ApplyResources( this.checkTestedBy, "checkTestedBy" );
      this.checkTestedBy.Name = "checkTestedBy";
      this.checkTestedBy.UseVisualStyleBackColor = true;
      this.checkTestedBy.CheckedChanged += new System.EventHandler( this.checkTestedBy_CheckedChanged );
      // 
      // checkCableID
      // 
      resources.ApplyResources( this.checkCableID, "checkCableID" );
      this.checkCableID.Name = "checkCableID";
      this.checkCableID.UseVisualStyleBackColor = true;
      this.checkCableID.CheckedChanged += new System.EventHandler( this.checkCableID_CheckedChanged );
      // 
      // checkFiberName
      // 
      resources.ApplyResources( this.checkFiberName, "checkFiberName" );
      this.checkFiberName.Name = "checkFiberName";
      this.checkFiberName.UseVisualStyleBackColor = true;
      this.checkFiberName.CheckedChanged += new System.EventHandler( this.checkFiberName_CheckedChanged );
      // 
      // btnExit
      // 
      this.btnExit.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources( this.btnExit, "btnExit" );
      this.btnExit.Name = "btnExit";
      this.btnExit.Click += new System.EventHandler( this.btnExit_Click );
      // 
      // toolTipHelpMessages
      // 
      this.toolTipHelpMessages.ContainingControl = this;
      // 
      // OFL200TransferDialog
      // 
      this.AcceptButton = this.btnExit;
      resources.ApplyResources( this, "$this" );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add( this.btnExit );
      this.Controls.Add( this.grpRenameOptions );
      this.Controls.Add( this.grpSettings );
      this.Controls.Add( this.btnTransfer );
      this.Controls.Add( this.ultraStatusBar1 );
      this.Controls.Add( this.grpOFL200Files );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "OFL200TransferDialog";
      this.ShowInTaskbar = false;
      ( ( System.ComponentModel.ISupportInitialize ) ( this.grpOFL200Files ) ).EndInit();
      this.grpOFL200Files.ResumeLayout( false );
      ( ( System.ComponentModel.ISupportInitialize ) ( this.lstFiles ) ).EndInit();
      ( ( System.ComponentModel.ISupportInitialize ) ( this.cmbSerialPorts ) ).EndInit();
      ( ( System.ComponentModel.ISupportInitialize ) ( this.dataSourceSerialPorts ) ).EndInit();
      ( ( System.ComponentModel.ISupportInitialize ) ( this.grpSettings ) ).EndInit();
      this.grpSettings.ResumeLayout( false );
      this.grpSettings.PerformLayout();
      this.grpRenameOptions.ResumeLayout( false );
      this.grpRenameOptions.PerformLayout();
      this.ResumeLayout( false );
    }

    #endregion

    private Infragistics.Win.Misc.UltraGroupBox grpOFL200Files;
    private Infragistics.Win.Misc.UltraButton btnTransfer;
    private Infragistics.Win.UltraWinStatusBar.UltraStatusBar ultraStatusBar1;
    private System.Windows.Forms.ImageList imageList1;
    private Infragistics.Win.UltraWinGrid.UltraCombo cmbSerialPorts;
    private Infragistics.Win.UltraWinDataSource.UltraDataSource dataSourceSerialPorts;
    private Infragistics.Win.UltraWinListView.UltraListView lstFiles;
    private Infragistics.Win.Misc.UltraGroupBox grpSettings;
    private Infragistics.Win.Misc.UltraLabel lblPort;
    private Infragistics.Win.Misc.UltraLabel lblDest;
    private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel lblDestPreview;
    private Infragistics.Win.Misc.UltraButton btnSelectNone;
    private Infragistics.Win.Misc.UltraButton btnSelectAll;
    private System.Windows.Forms.GroupBox grpRenameOptions;
    private System.Windows.Forms.TextBox txtPreview;
    private System.Windows.Forms.Label lblPreviewMessage;
    private System.Windows.Forms.TextBox inputFiberNum;
    private System.Windows.Forms.Label lblFiberStartingNum;
    private System.Windows.Forms.TextBox inputFiberName;
    private System.Windows.Forms.TextBox inputComment;
    private System.Windows.Forms.TextBox inputFarSite;
    private System.Windows.Forms.TextBox inputTestSite;
    private System.Windows.Forms.TextBox inputTestedBy;
    private System.Windows.Forms.TextBox inputCableID;
    private System.Windows.Forms.Label lblFiberName;
    private System.Windows.Forms.CheckBox checkComments;
    private System.Windows.Forms.CheckBox checkFarSite;
    private System.Windows.Forms.CheckBox checkTestSite;
    private System.Windows.Forms.CheckBox checkTestedBy;
    private System.Windows.Forms.CheckBox checkCableID;
    private System.Windows.Forms.CheckBox checkFiberName;
    private Infragistics.Win.Misc.UltraButton btnExit;
    private Infragistics.Win.Misc.UltraButton btnRetryConnection;
    private Infragistics.Win.UltraWinToolTip.UltraToolTipManager toolTipHelpMessages;
  }
}
