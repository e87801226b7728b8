namespace Trace_Net.Forms
{
    public partial class MainForm
    {
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand eventTableBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("EventTable", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsIDColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsLossBeforeColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AttenBefore");
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsAttenuationBeforeColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LossBefore");
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn iconColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Icon");
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn thresholdIconColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ThresholdIcon");
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsSourceColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Source");
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsTypeColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsLocationColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Location");
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsReflectanceColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Refl");
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsInsertionLossColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Loss");
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn eventsCommentColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comment");
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn fiberbeforeColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FiberBefore", 0);
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn rootMergedEventsColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkEvents", 1);
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.ColScrollRegion colScrollRegion1 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(586);
            Infragistics.Win.UltraWinGrid.ColScrollRegion colScrollRegion2 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(560);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ID");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AttenBefore");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LossBefore");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Icon");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ThresholdIcon");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Source");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Type");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Location");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn9 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Refl");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn10 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Loss");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn11 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Comment");
            Infragistics.Win.Appearance appearance116 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn NumberEvents = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NumberEvents");
            Infragistics.Win.Appearance appearance153 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn LinkLossIcon = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkLossIcon");
            Infragistics.Win.Appearance appearance151 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn LinkLoss = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkLoss");
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn LinkORL = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkORL");
            Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn LinkLength = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkLength");
            Infragistics.Win.Appearance appearance51 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn EventTable = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EventTable", 0, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance54 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance55 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance56 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance57 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance147 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance58 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance59 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance165 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn12 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("NumberEvents");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn13 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkLossIcon");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn14 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkLoss");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn15 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkORL");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn16 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkLength");
            Infragistics.Win.Appearance appearance155 = new Infragistics.Win.Appearance();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openTraceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openBaselineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.nextFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.print1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.print2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.batchPrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToJpegToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToBitmapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.editTraceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.batchEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.transferFilesToM200 = new System.Windows.Forms.ToolStripMenuItem();
            this.transferFilesToOFL200ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transferFilesToOFL250ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mruSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.eventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lossMethodToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.twoPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.singleEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multipleEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fiberAttenuationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.currentEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCommentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.nextEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteAllEventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.autoEventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recalculateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.restoreLSADefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomInHorizontallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutHorizontallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomInVerticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutVerticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.unZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.aBCursorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.viewToolbarTextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectLanguageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.weblinkWebsiteLinksSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.weblinkUserGuidesSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stichTracesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dNTTestThresholdsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dNTPrintExToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dNTExportToExpierementalSecretFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dNTDebugPrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dNTBreakGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.openToolStripButton = new System.Windows.Forms.ToolStripSplitButton();
            this.openTraceDropToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openBaselineDropToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.propertiesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.prevFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.nextFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator29 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomHorizInToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomHorizOutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomVertInToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomVertOutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
            this.unZoomToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.reZoomToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator31 = new System.Windows.Forms.ToolStripSeparator();
            this.prevEventToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.nextEventToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
            this.cursorsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pnlData = new System.Windows.Forms.Panel();
            this.cTraceMiniGraph = new Jalvinor.Windows.Otdr.Controls.CTraceMiniGraph();
            this.lblInsertionLossData = new System.Windows.Forms.Label();
            this.lblReflectanceData = new System.Windows.Forms.Label();
            this.lblBData = new System.Windows.Forms.Label();
            this.lblABData = new System.Windows.Forms.Label();
            this.lblAData = new System.Windows.Forms.Label();
            this.lblILoss = new System.Windows.Forms.Label();
            this.lblLossMethod = new System.Windows.Forms.Label();
            this.lblReflectance = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtModuleID = new System.Windows.Forms.TextBox();
            this.lblModule = new System.Windows.Forms.Label();
            this.lblEndThresh = new System.Windows.Forms.Label();
            this.txtEndThresh = new System.Windows.Forms.TextBox();
            this.btnEditTraceInfo = new System.Windows.Forms.Button();
            this.txtBackScatter = new System.Windows.Forms.TextBox();
            this.txtIndex = new System.Windows.Forms.TextBox();
            this.lblLossThresh = new System.Windows.Forms.Label();
            this.lblReflThresh = new System.Windows.Forms.Label();
            this.lblBackscatter = new System.Windows.Forms.Label();
            this.lblIndex = new System.Windows.Forms.Label();
            this.lblAverage = new System.Windows.Forms.Label();
            this.lblDatapoint = new System.Windows.Forms.Label();
            this.lblRange = new System.Windows.Forms.Label();
            this.txtAverage = new System.Windows.Forms.TextBox();
            this.txtDataPoint = new System.Windows.Forms.TextBox();
            this.txtRange = new System.Windows.Forms.TextBox();
            this.txtPulsewidth = new System.Windows.Forms.TextBox();
            this.txtWavelength = new System.Windows.Forms.TextBox();
            this.lblPulsewidth = new System.Windows.Forms.Label();
            this.lblWavelength = new System.Windows.Forms.Label();
            this.txtCableID = new System.Windows.Forms.TextBox();
            this.lblCableID = new System.Windows.Forms.Label();
            this.txtFiber = new System.Windows.Forms.TextBox();
            this.lblFiber = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.txtDate = new System.Windows.Forms.TextBox();
            this.txtReflThresh = new System.Windows.Forms.TextBox();
            this.txtLossThresh = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.txtOtdrLoc = new System.Windows.Forms.TextBox();
            this.lblOtdrLoc = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.lblCompany = new System.Windows.Forms.Label();
            this.txtOperator2 = new System.Windows.Forms.TextBox();
            this.lblOperator2 = new System.Windows.Forms.Label();
            this.txtTraceComment = new System.Windows.Forms.TextBox();
            this.txtFarSite = new System.Windows.Forms.TextBox();
            this.txtTestSite = new System.Windows.Forms.TextBox();
            this.txtTestedBy = new System.Windows.Forms.TextBox();
            this.lblTraceComment = new System.Windows.Forms.Label();
            this.lblFarSite = new System.Windows.Forms.Label();
            this.lblTestSite = new System.Windows.Forms.Label();
            this.lblTestedBy = new System.Windows.Forms.Label();
            this.lblCursorB = new System.Windows.Forms.Label();
            this.lblCursorAB = new System.Windows.Forms.Label();
            this.lblCursorA = new System.Windows.Forms.Label();
            this.pnlEvents = new System.Windows.Forms.Panel();
            this.tblEvents = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.contextMenuEventTable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteEventToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.dataSourceEvents = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.tblGeneralInfo = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.dataSourceGeneralInfo = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.splitEventTable = new System.Windows.Forms.Splitter();
            this.pnlGraph = new System.Windows.Forms.Panel();
            this.cTraceMainGraph = new Jalvinor.Windows.Otdr.Controls.CTraceGraph();
            this.tabControlTraces = new Infragistics.Win.UltraWinTabControl.UltraTabStripControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.mruToolStripItem1 = new Jalvinor.Windows.MRUToolStripItem(this.components);
            this.splitTraceInfo = new System.Windows.Forms.Splitter();
            this.weblinkWebsiteLinks = new Jalvinor.Windows.WeblinkToolstripMenuItem(this.components);
            this.weblinkUserGuides = new Jalvinor.Windows.WeblinkToolstripMenuItem(this.components);
            this.toolTipManager = new System.Windows.Forms.ToolTip(this.components);
            this.mnuMain.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.pnlData.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.pnlEvents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tblEvents)).BeginInit();
            this.contextMenuEventTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceEvents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblGeneralInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceGeneralInfo)).BeginInit();
            this.pnlGraph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControlTraces)).BeginInit();
            this.tabControlTraces.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mruToolStripItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.weblinkWebsiteLinks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.weblinkUserGuides)).BeginInit();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.eventsToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.debugToolStripMenuItem});
            resources.ApplyResources(this.mnuMain, "mnuMain");
            this.mnuMain.Name = "mnuMain";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openTraceToolStripMenuItem,
            this.openBaselineToolStripMenuItem,
            this.toolStripSeparator1,
            this.nextFileToolStripMenuItem,
            this.previousFileToolStripMenuItem,
            this.toolStripSeparator2,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator3,
            this.closeToolStripMenuItem,
            this.closeAllToolStripMenuItem,
            this.toolStripSeparator4,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.batchPrintToolStripMenuItem,
            this.toolStripSeparator12,
            this.exportToolStripMenuItem,
            this.toolStripSeparator5,
            this.editTraceToolStripMenuItem,
            this.batchEditToolStripMenuItem,
            this.toolStripSeparator6,
            this.transferFilesToM200,
            this.transferFilesToOFL200ToolStripMenuItem,
            this.transferFilesToOFL250ToolStripMenuItem,
            this.toolStripSeparator7,
            this.exitToolStripMenuItem,
            this.mruSeperator});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // openTraceToolStripMenuItem
            // 
            this.openTraceToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.openHS;
            this.openTraceToolStripMenuItem.Name = "openTraceToolStripMenuItem";
            resources.ApplyResources(this.openTraceToolStripMenuItem, "openTraceToolStripMenuItem");
            this.openTraceToolStripMenuItem.Click += new System.EventHandler(this.openTraceToolStripMenuItem_Click);
            // 
            // openBaselineToolStripMenuItem
            // 
            this.openBaselineToolStripMenuItem.Name = "openBaselineToolStripMenuItem";
            resources.ApplyResources(this.openBaselineToolStripMenuItem, "openBaselineToolStripMenuItem");
            this.openBaselineToolStripMenuItem.Click += new System.EventHandler(this.openBaselineToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // nextFileToolStripMenuItem
            // 
            resources.ApplyResources(this.nextFileToolStripMenuItem, "nextFileToolStripMenuItem");
            this.nextFileToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.NavForward;
            this.nextFileToolStripMenuItem.Name = "nextFileToolStripMenuItem";
            this.nextFileToolStripMenuItem.Click += new System.EventHandler(this.nextFileToolStripButton_Click);
            // 
            // previousFileToolStripMenuItem
            // 
            resources.ApplyResources(this.previousFileToolStripMenuItem, "previousFileToolStripMenuItem");
            this.previousFileToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.NavBack;
            this.previousFileToolStripMenuItem.Name = "previousFileToolStripMenuItem";
            this.previousFileToolStripMenuItem.Click += new System.EventHandler(this.prevFileToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // saveToolStripMenuItem
            // 
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.saveHS;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // closeToolStripMenuItem
            // 
            resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // closeAllToolStripMenuItem
            // 
            resources.ApplyResources(this.closeAllToolStripMenuItem, "closeAllToolStripMenuItem");
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            this.closeAllToolStripMenuItem.Click += new System.EventHandler(this.closeAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.print1ToolStripMenuItem,
            this.print2ToolStripMenuItem});
            resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
            this.printToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.PrintHS;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            // 
            // print1ToolStripMenuItem
            // 
            this.print1ToolStripMenuItem.Name = "print1ToolStripMenuItem";
            resources.ApplyResources(this.print1ToolStripMenuItem, "print1ToolStripMenuItem");
            this.print1ToolStripMenuItem.Click += new System.EventHandler(this.print1ToolStripMenuItem_Click);
            // 
            // print2ToolStripMenuItem
            // 
            this.print2ToolStripMenuItem.Name = "print2ToolStripMenuItem";
            resources.ApplyResources(this.print2ToolStripMenuItem, "print2ToolStripMenuItem");
            this.print2ToolStripMenuItem.Click += new System.EventHandler(this.print2ToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            resources.ApplyResources(this.printPreviewToolStripMenuItem, "printPreviewToolStripMenuItem");
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // batchPrintToolStripMenuItem
            // 
            this.batchPrintToolStripMenuItem.Name = "batchPrintToolStripMenuItem";
            resources.ApplyResources(this.batchPrintToolStripMenuItem, "batchPrintToolStripMenuItem");
            this.batchPrintToolStripMenuItem.Click += new System.EventHandler(this.batchPrintToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToJpegToolStripMenuItem,
            this.exportToBitmapToolStripMenuItem});
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            // 
            // exportToJpegToolStripMenuItem
            // 
            this.exportToJpegToolStripMenuItem.Name = "exportToJpegToolStripMenuItem";
            resources.ApplyResources(this.exportToJpegToolStripMenuItem, "exportToJpegToolStripMenuItem");
            this.exportToJpegToolStripMenuItem.Click += new System.EventHandler(this.exportToImageToolStripMenuItem_Click);
            // 
            // exportToBitmapToolStripMenuItem
            // 
            this.exportToBitmapToolStripMenuItem.Name = "exportToBitmapToolStripMenuItem";
            resources.ApplyResources(this.exportToBitmapToolStripMenuItem, "exportToBitmapToolStripMenuItem");
            this.exportToBitmapToolStripMenuItem.Click += new System.EventHandler(this.exportToImageToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // editTraceToolStripMenuItem
            // 
            resources.ApplyResources(this.editTraceToolStripMenuItem, "editTraceToolStripMenuItem");
            this.editTraceToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.PropertiesHS;
            this.editTraceToolStripMenuItem.Name = "editTraceToolStripMenuItem";
            this.editTraceToolStripMenuItem.Click += new System.EventHandler(this.editTraceToolStripMenuItem_Click);
            // 
            // batchEditToolStripMenuItem
            // 
            this.batchEditToolStripMenuItem.Name = "batchEditToolStripMenuItem";
            resources.ApplyResources(this.batchEditToolStripMenuItem, "batchEditToolStripMenuItem");
            this.batchEditToolStripMenuItem.Click += new System.EventHandler(this.batchEditToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // transferFilesToM200
            // 
            this.transferFilesToM200.Name = "transferFilesToM200";
            resources.ApplyResources(this.transferFilesToM200, "transferFilesToM200");
            this.transferFilesToM200.Click += new System.EventHandler(this.transferFilesToM200_Click);
            // 
            // transferFilesToOFL200ToolStripMenuItem
            // 
            this.transferFilesToOFL200ToolStripMenuItem.Name = "transferFilesToOFL200ToolStripMenuItem";
            resources.ApplyResources(this.transferFilesToOFL200ToolStripMenuItem, "transferFilesToOFL200ToolStripMenuItem");
            this.transferFilesToOFL200ToolStripMenuItem.Click += new System.EventHandler(this.transferFilesToOFL200ToolStripMenuItem_Click);
            // 
            // transferFilesToOFL250ToolStripMenuItem
            // 
            this.transferFilesToOFL250ToolStripMenuItem.Name = "transferFilesToOFL250ToolStripMenuItem";
            resources.ApplyResources(this.transferFilesToOFL250ToolStripMenuItem, "transferFilesToOFL250ToolStripMenuItem");
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // mruSeperator
            // 
            this.mruSeperator.Name = "mruSeperator";
            resources.ApplyResources(this.mruSeperator, "mruSeperator");
            // 
            // eventsToolStripMenuItem
            // 
            this.eventsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addEventToolStripMenuItem,
            this.lossMethodToolStripMenuItem,
            this.toolStripSeparator17,
            this.currentEventToolStripMenuItem,
            this.toolStripSeparator8,
            this.nextEventToolStripMenuItem,
            this.previousEventToolStripMenuItem,
            this.toolStripSeparator9,
            this.deleteAllEventsToolStripMenuItem,
            this.restoreEventToolStripMenuItem,
            this.toolStripSeparator13,
            this.autoEventsToolStripMenuItem,
            this.recalculateToolStripMenuItem,
            this.toolStripSeparator10,
            this.restoreLSADefaultsToolStripMenuItem});
            this.eventsToolStripMenuItem.Name = "eventsToolStripMenuItem";
            resources.ApplyResources(this.eventsToolStripMenuItem, "eventsToolStripMenuItem");
            // 
            // addEventToolStripMenuItem
            // 
            resources.ApplyResources(this.addEventToolStripMenuItem, "addEventToolStripMenuItem");
            this.addEventToolStripMenuItem.Name = "addEventToolStripMenuItem";
            this.addEventToolStripMenuItem.Click += new System.EventHandler(this.addEventToolStripMenuItem_Click);
            // 
            // lossMethodToolStripMenuItem
            // 
            this.lossMethodToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.twoPointToolStripMenuItem,
            this.singleEventToolStripMenuItem,
            this.multipleEventToolStripMenuItem,
            this.fiberAttenuationToolStripMenuItem,
            this.startToolStripMenuItem,
            this.endToolStripMenuItem});
            resources.ApplyResources(this.lossMethodToolStripMenuItem, "lossMethodToolStripMenuItem");
            this.lossMethodToolStripMenuItem.Name = "lossMethodToolStripMenuItem";
            // 
            // twoPointToolStripMenuItem
            // 
            this.twoPointToolStripMenuItem.Checked = true;
            this.twoPointToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.twoPointToolStripMenuItem.Name = "twoPointToolStripMenuItem";
            resources.ApplyResources(this.twoPointToolStripMenuItem, "twoPointToolStripMenuItem");
            this.twoPointToolStripMenuItem.Click += new System.EventHandler(this.twoPointToolStripMenuItem_Click);
            // 
            // singleEventToolStripMenuItem
            // 
            this.singleEventToolStripMenuItem.Name = "singleEventToolStripMenuItem";
            resources.ApplyResources(this.singleEventToolStripMenuItem, "singleEventToolStripMenuItem");
            this.singleEventToolStripMenuItem.Click += new System.EventHandler(this.singleEventToolStripMenuItem_Click);
            // 
            // multipleEventToolStripMenuItem
            // 
            this.multipleEventToolStripMenuItem.Name = "multipleEventToolStripMenuItem";
            resources.ApplyResources(this.multipleEventToolStripMenuItem, "multipleEventToolStripMenuItem");
            this.multipleEventToolStripMenuItem.Click += new System.EventHandler(this.multipleEventToolStripMenuItem_Click);
            // 
            // fiberAttenuationToolStripMenuItem
            // 
            this.fiberAttenuationToolStripMenuItem.Name = "fiberAttenuationToolStripMenuItem";
            resources.ApplyResources(this.fiberAttenuationToolStripMenuItem, "fiberAttenuationToolStripMenuItem");
            this.fiberAttenuationToolStripMenuItem.Click += new System.EventHandler(this.fiberAttenuationToolStripMenuItem_Click);
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            resources.ApplyResources(this.startToolStripMenuItem, "startToolStripMenuItem");
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // endToolStripMenuItem
            // 
            this.endToolStripMenuItem.Name = "endToolStripMenuItem";
            resources.ApplyResources(this.endToolStripMenuItem, "endToolStripMenuItem");
            this.endToolStripMenuItem.Click += new System.EventHandler(this.endToolStripMenuItem_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
            // 
            // currentEventToolStripMenuItem
            // 
            this.currentEventToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editCommentToolStripMenuItem,
            this.deleteEventToolStripMenuItem});
            resources.ApplyResources(this.currentEventToolStripMenuItem, "currentEventToolStripMenuItem");
            this.currentEventToolStripMenuItem.Name = "currentEventToolStripMenuItem";
            // 
            // editCommentToolStripMenuItem
            // 
            this.editCommentToolStripMenuItem.Name = "editCommentToolStripMenuItem";
            resources.ApplyResources(this.editCommentToolStripMenuItem, "editCommentToolStripMenuItem");
            this.editCommentToolStripMenuItem.Click += new System.EventHandler(this.editCommentToolStripMenuItem_Click);
            // 
            // deleteEventToolStripMenuItem
            // 
            this.deleteEventToolStripMenuItem.Name = "deleteEventToolStripMenuItem";
            resources.ApplyResources(this.deleteEventToolStripMenuItem, "deleteEventToolStripMenuItem");
            this.deleteEventToolStripMenuItem.Click += new System.EventHandler(this.deleteEventToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // nextEventToolStripMenuItem
            // 
            resources.ApplyResources(this.nextEventToolStripMenuItem, "nextEventToolStripMenuItem");
            this.nextEventToolStripMenuItem.Name = "nextEventToolStripMenuItem";
            this.nextEventToolStripMenuItem.Click += new System.EventHandler(this.nextEventToolStripButton_Click);
            // 
            // previousEventToolStripMenuItem
            // 
            resources.ApplyResources(this.previousEventToolStripMenuItem, "previousEventToolStripMenuItem");
            this.previousEventToolStripMenuItem.Name = "previousEventToolStripMenuItem";
            this.previousEventToolStripMenuItem.Click += new System.EventHandler(this.previousEventToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // deleteAllEventsToolStripMenuItem
            // 
            resources.ApplyResources(this.deleteAllEventsToolStripMenuItem, "deleteAllEventsToolStripMenuItem");
            this.deleteAllEventsToolStripMenuItem.Name = "deleteAllEventsToolStripMenuItem";
            this.deleteAllEventsToolStripMenuItem.Click += new System.EventHandler(this.deleteAllEventsToolStripMenuItem_Click);
            // 
            // restoreEventToolStripMenuItem
            // 
            resources.ApplyResources(this.restoreEventToolStripMenuItem, "restoreEventToolStripMenuItem");
            this.restoreEventToolStripMenuItem.Name = "restoreEventToolStripMenuItem";
            this.restoreEventToolStripMenuItem.Click += new System.EventHandler(this.restoreEventToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // autoEventsToolStripMenuItem
            // 
            resources.ApplyResources(this.autoEventsToolStripMenuItem, "autoEventsToolStripMenuItem");
            this.autoEventsToolStripMenuItem.Name = "autoEventsToolStripMenuItem";
            this.autoEventsToolStripMenuItem.Click += new System.EventHandler(this.autoEventsToolStripMenuItem_Click);
            // 
            // recalculateToolStripMenuItem
            // 
            resources.ApplyResources(this.recalculateToolStripMenuItem, "recalculateToolStripMenuItem");
            this.recalculateToolStripMenuItem.Name = "recalculateToolStripMenuItem";
            this.recalculateToolStripMenuItem.Click += new System.EventHandler(this.recalculateToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // restoreLSADefaultsToolStripMenuItem
            // 
            resources.ApplyResources(this.restoreLSADefaultsToolStripMenuItem, "restoreLSADefaultsToolStripMenuItem");
            this.restoreLSADefaultsToolStripMenuItem.Name = "restoreLSADefaultsToolStripMenuItem";
            this.restoreLSADefaultsToolStripMenuItem.Click += new System.EventHandler(this.restoreLSADefaultsToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomInHorizontallyToolStripMenuItem,
            this.zoomOutHorizontallyToolStripMenuItem,
            this.zoomInVerticallyToolStripMenuItem,
            this.zoomOutVerticallyToolStripMenuItem,
            this.toolStripSeparator11,
            this.unZoomToolStripMenuItem,
            this.reZoomToolStripMenuItem,
            this.toolStripSeparator15,
            this.aBCursorToolStripMenuItem,
            this.toolStripSeparator19,
            this.viewToolbarTextItem,
            this.toolStripSeparator16,
            this.optionsToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // zoomInHorizontallyToolStripMenuItem
            // 
            this.zoomInHorizontallyToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.zoomInHorizontallyToolStripMenuItem, "zoomInHorizontallyToolStripMenuItem");
            this.zoomInHorizontallyToolStripMenuItem.ForeColor = System.Drawing.SystemColors.MenuText;
            this.zoomInHorizontallyToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.HorizIn;
            this.zoomInHorizontallyToolStripMenuItem.Name = "zoomInHorizontallyToolStripMenuItem";
            this.zoomInHorizontallyToolStripMenuItem.Click += new System.EventHandler(this.zoomInHorizontallyToolStripMenuItem_Click);
            // 
            // zoomOutHorizontallyToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomOutHorizontallyToolStripMenuItem, "zoomOutHorizontallyToolStripMenuItem");
            this.zoomOutHorizontallyToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.HorizOut;
            this.zoomOutHorizontallyToolStripMenuItem.Name = "zoomOutHorizontallyToolStripMenuItem";
            this.zoomOutHorizontallyToolStripMenuItem.Click += new System.EventHandler(this.zoomOutHorizontallyToolStripMenuItem_Click);
            // 
            // zoomInVerticallyToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomInVerticallyToolStripMenuItem, "zoomInVerticallyToolStripMenuItem");
            this.zoomInVerticallyToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.VertIn;
            this.zoomInVerticallyToolStripMenuItem.Name = "zoomInVerticallyToolStripMenuItem";
            this.zoomInVerticallyToolStripMenuItem.Click += new System.EventHandler(this.zoomInVerticallyToolStripMenuItem_Click);
            // 
            // zoomOutVerticallyToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomOutVerticallyToolStripMenuItem, "zoomOutVerticallyToolStripMenuItem");
            this.zoomOutVerticallyToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.VertOut;
            this.zoomOutVerticallyToolStripMenuItem.Name = "zoomOutVerticallyToolStripMenuItem";
            this.zoomOutVerticallyToolStripMenuItem.Click += new System.EventHandler(this.zoomOutVerticallyToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // unZoomToolStripMenuItem
            // 
            resources.ApplyResources(this.unZoomToolStripMenuItem, "unZoomToolStripMenuItem");
            this.unZoomToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.Unzoom;
            this.unZoomToolStripMenuItem.Name = "unZoomToolStripMenuItem";
            this.unZoomToolStripMenuItem.Click += new System.EventHandler(this.unZoomToolStripMenuItem_Click);
            // 
            // reZoomToolStripMenuItem
            // 
            resources.ApplyResources(this.reZoomToolStripMenuItem, "reZoomToolStripMenuItem");
            this.reZoomToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.Rezoom;
            this.reZoomToolStripMenuItem.Name = "reZoomToolStripMenuItem";
            this.reZoomToolStripMenuItem.Click += new System.EventHandler(this.reZoomToolStripMenuItem_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // aBCursorToolStripMenuItem
            // 
            resources.ApplyResources(this.aBCursorToolStripMenuItem, "aBCursorToolStripMenuItem");
            this.aBCursorToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.Cursors;
            this.aBCursorToolStripMenuItem.Name = "aBCursorToolStripMenuItem";
            this.aBCursorToolStripMenuItem.Click += new System.EventHandler(this.aBCursorToolStripMenuItem_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
            // 
            // viewToolbarTextItem
            // 
            this.viewToolbarTextItem.Checked = true;
            this.viewToolbarTextItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.viewToolbarTextItem.Name = "viewToolbarTextItem";
            resources.ApplyResources(this.viewToolbarTextItem, "viewToolbarTextItem");
            this.viewToolbarTextItem.CheckedChanged += new System.EventHandler(this.viewToolbarTextItem_CheckedChanged);
            this.viewToolbarTextItem.Click += new System.EventHandler(this.viewToolbarTextItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectLanguageToolStripMenuItem,
            this.toolStripSeparator14,
            this.weblinkWebsiteLinksSeperator,
            this.weblinkUserGuidesSeperator,
            this.checkForUpdatesToolStripMenuItem,
            this.toolStripSeparator18,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // selectLanguageToolStripMenuItem
            // 
            this.selectLanguageToolStripMenuItem.Name = "selectLanguageToolStripMenuItem";
            resources.ApplyResources(this.selectLanguageToolStripMenuItem, "selectLanguageToolStripMenuItem");
            this.selectLanguageToolStripMenuItem.Click += new System.EventHandler(this.selectLanguageToolStripMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // weblinkWebsiteLinksSeperator
            // 
            this.weblinkWebsiteLinksSeperator.Name = "weblinkWebsiteLinksSeperator";
            resources.ApplyResources(this.weblinkWebsiteLinksSeperator, "weblinkWebsiteLinksSeperator");
            // 
            // weblinkUserGuidesSeperator
            // 
            this.weblinkUserGuidesSeperator.Name = "weblinkUserGuidesSeperator";
            resources.ApplyResources(this.weblinkUserGuidesSeperator, "weblinkUserGuidesSeperator");
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            resources.ApplyResources(this.checkForUpdatesToolStripMenuItem, "checkForUpdatesToolStripMenuItem");
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Image = global::Trace_Net.Properties.Resources.Help;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // debugToolStripMenuItem
            // 
            this.debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stichTracesToolStripMenuItem,
            this.dNTTestThresholdsToolStripMenuItem,
            this.dNTPrintExToolStripMenuItem,
            this.dNTExportToExpierementalSecretFormatToolStripMenuItem,
            this.dNTDebugPrintToolStripMenuItem,
            this.dNTBreakGraphToolStripMenuItem});
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            resources.ApplyResources(this.debugToolStripMenuItem, "debugToolStripMenuItem");
            // 
            // stichTracesToolStripMenuItem
            // 
            this.stichTracesToolStripMenuItem.Name = "stichTracesToolStripMenuItem";
            resources.ApplyResources(this.stichTracesToolStripMenuItem, "stichTracesToolStripMenuItem");
            this.stichTracesToolStripMenuItem.Click += new System.EventHandler(this.stichTracesToolStripMenuItem_Click);
            // 
            // dNTTestThresholdsToolStripMenuItem
            // 
            this.dNTTestThresholdsToolStripMenuItem.Name = "dNTTestThresholdsToolStripMenuItem";
            resources.ApplyResources(this.dNTTestThresholdsToolStripMenuItem, "dNTTestThresholdsToolStripMenuItem");
            this.dNTTestThresholdsToolStripMenuItem.Click += new System.EventHandler(this.dNTTestThresholdsToolStripMenuItem_Click);
            // 
            // dNTPrintExToolStripMenuItem
            // 
            this.dNTPrintExToolStripMenuItem.Name = "dNTPrintExToolStripMenuItem";
            resources.ApplyResources(this.dNTPrintExToolStripMenuItem, "dNTPrintExToolStripMenuItem");
            this.dNTPrintExToolStripMenuItem.Click += new System.EventHandler(this.dNTPrintExToolStripMenuItem_Click);
            // 
            // dNTExportToExpierementalSecretFormatToolStripMenuItem
            // 
            this.dNTExportToExpierementalSecretFormatToolStripMenuItem.Name = "dNTExportToExpierementalSecretFormatToolStripMenuItem";
            resources.ApplyResources(this.dNTExportToExpierementalSecretFormatToolStripMenuItem, "dNTExportToExpierementalSecretFormatToolStripMenuItem");
            this.dNTExportToExpierementalSecretFormatToolStripMenuItem.Click += new System.EventHandler(this.dNTExportToExpierementalSecretFormatToolStripMenuItem_Click);
            // 
            // dNTDebugPrintToolStripMenuItem
            // 
            this.dNTDebugPrintToolStripMenuItem.Name = "dNTDebugPrintToolStripMenuItem";
            resources.ApplyResources(this.dNTDebugPrintToolStripMenuItem, "dNTDebugPrintToolStripMenuItem");
            this.dNTDebugPrintToolStripMenuItem.Click += new System.EventHandler(this.dNTDebugPrintToolStripMenuItem_Click);
            // 
            // dNTBreakGraphToolStripMenuItem
            // 
            this.dNTBreakGraphToolStripMenuItem.Name = "dNTBreakGraphToolStripMenuItem";
            resources.ApplyResources(this.dNTBreakGraphToolStripMenuItem, "dNTBreakGraphToolStripMenuItem");
            this.dNTBreakGraphToolStripMenuItem.Click += new System.EventHandler(this.dNTBreakGraphToolStripMenuItem_Click);
            // 
            // toolStripMain
            // 
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripButton,
            this.saveToolStripButton,
            this.printToolStripButton,
            this.propertiesToolStripButton,
            this.toolStripSeparator,
            this.prevFileToolStripButton,
            this.nextFileToolStripButton,
            this.toolStripSeparator29,
            this.zoomHorizInToolStripButton,
            this.zoomHorizOutToolStripButton,
            this.zoomVertInToolStripButton,
            this.zoomVertOutToolStripButton,
            this.toolStripSeparator30,
            this.unZoomToolStripButton,
            this.reZoomToolStripButton,
            this.toolStripSeparator31,
            this.prevEventToolStripButton,
            this.nextEventToolStripButton,
            this.toolStripSeparator32,
            this.cursorsToolStripButton});
            resources.ApplyResources(this.toolStripMain, "toolStripMain");
            this.toolStripMain.Name = "toolStripMain";
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openTraceDropToolStripMenuItem,
            this.openBaselineDropToolStripMenuItem});
            resources.ApplyResources(this.openToolStripButton, "openToolStripButton");
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.openToolStripButton.ButtonClick += new System.EventHandler(this.openToolStripButton_ButtonClick);
            // 
            // openTraceDropToolStripMenuItem
            // 
            this.openTraceDropToolStripMenuItem.Name = "openTraceDropToolStripMenuItem";
            resources.ApplyResources(this.openTraceDropToolStripMenuItem, "openTraceDropToolStripMenuItem");
            this.openTraceDropToolStripMenuItem.Click += new System.EventHandler(this.openTraceDropToolStripMenuItem_Click);
            // 
            // openBaselineDropToolStripMenuItem
            // 
            this.openBaselineDropToolStripMenuItem.Name = "openBaselineDropToolStripMenuItem";
            resources.ApplyResources(this.openBaselineDropToolStripMenuItem, "openBaselineDropToolStripMenuItem");
            this.openBaselineDropToolStripMenuItem.Click += new System.EventHandler(this.baselineToolStripMenuItem_Click);
            // 
            // saveToolStripButton
            // 
            resources.ApplyResources(this.saveToolStripButton, "saveToolStripButton");
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripButton_Click);
            // 
            // printToolStripButton
            // 
            resources.ApplyResources(this.printToolStripButton, "printToolStripButton");
            this.printToolStripButton.Name = "printToolStripButton";
            this.printToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.printToolStripButton.Click += new System.EventHandler(this.printToolStripButton_Click);
            // 
            // propertiesToolStripButton
            // 
            resources.ApplyResources(this.propertiesToolStripButton, "propertiesToolStripButton");
            this.propertiesToolStripButton.Image = global::Trace_Net.Properties.Resources.PropertiesHS;
            this.propertiesToolStripButton.Name = "propertiesToolStripButton";
            this.propertiesToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.propertiesToolStripButton.Click += new System.EventHandler(this.propertiesToolStripButton_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            resources.ApplyResources(this.toolStripSeparator, "toolStripSeparator");
            // 
            // prevFileToolStripButton
            // 
            resources.ApplyResources(this.prevFileToolStripButton, "prevFileToolStripButton");
            this.prevFileToolStripButton.Image = global::Trace_Net.Properties.Resources.PrevFile;
            this.prevFileToolStripButton.Name = "prevFileToolStripButton";
            this.prevFileToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.prevFileToolStripButton.Click += new System.EventHandler(this.prevFileToolStripButton_Click);
            // 
            // nextFileToolStripButton
            // 
            resources.ApplyResources(this.nextFileToolStripButton, "nextFileToolStripButton");
            this.nextFileToolStripButton.Image = global::Trace_Net.Properties.Resources.NextFile;
            this.nextFileToolStripButton.Name = "nextFileToolStripButton";
            this.nextFileToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.nextFileToolStripButton.Click += new System.EventHandler(this.nextFileToolStripButton_Click);
            // 
            // toolStripSeparator29
            // 
            this.toolStripSeparator29.Name = "toolStripSeparator29";
            resources.ApplyResources(this.toolStripSeparator29, "toolStripSeparator29");
            // 
            // zoomHorizInToolStripButton
            // 
            resources.ApplyResources(this.zoomHorizInToolStripButton, "zoomHorizInToolStripButton");
            this.zoomHorizInToolStripButton.Image = global::Trace_Net.Properties.Resources.HorizIn;
            this.zoomHorizInToolStripButton.Name = "zoomHorizInToolStripButton";
            this.zoomHorizInToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.zoomHorizInToolStripButton.Click += new System.EventHandler(this.zoomHorizInToolStripButton_Click);
            // 
            // zoomHorizOutToolStripButton
            // 
            resources.ApplyResources(this.zoomHorizOutToolStripButton, "zoomHorizOutToolStripButton");
            this.zoomHorizOutToolStripButton.Image = global::Trace_Net.Properties.Resources.HorizOut;
            this.zoomHorizOutToolStripButton.Name = "zoomHorizOutToolStripButton";
            this.zoomHorizOutToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.zoomHorizOutToolStripButton.Click += new System.EventHandler(this.zoomHorizOutToolStripButton_Click);
            // 
            // zoomVertInToolStripButton
            // 
            resources.ApplyResources(this.zoomVertInToolStripButton, "zoomVertInToolStripButton");
            this.zoomVertInToolStripButton.Image = global::Trace_Net.Properties.Resources.VertIn;
            this.zoomVertInToolStripButton.Name = "zoomVertInToolStripButton";
            this.zoomVertInToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.zoomVertInToolStripButton.Click += new System.EventHandler(this.zoomVertInToolStripButton_Click);
            // 
            // zoomVertOutToolStripButton
            // 
            resources.ApplyResources(this.zoomVertOutToolStripButton, "zoomVertOutToolStripButton");
            this.zoomVertOutToolStripButton.Image = global::Trace_Net.Properties.Resources.VertOut;
            this.zoomVertOutToolStripButton.Name = "zoomVertOutToolStripButton";
            this.zoomVertOutToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.zoomVertOutToolStripButton.Click += new System.EventHandler(this.zoomVertOutToolStripButton_Click);
            // 
            // toolStripSeparator30
            // 
            this.toolStripSeparator30.Name = "toolStripSeparator30";
            resources.ApplyResources(this.toolStripSeparator30, "toolStripSeparator30");
            // 
            // unZoomToolStripButton
            // 
            resources.ApplyResources(this.unZoomToolStripButton, "unZoomToolStripButton");
            this.unZoomToolStripButton.Image = global::Trace_Net.Properties.Resources.Unzoom;
            this.unZoomToolStripButton.Name = "unZoomToolStripButton";
            this.unZoomToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.unZoomToolStripButton.Click += new System.EventHandler(this.unZoomToolStripButton_Click);
            // 
            // reZoomToolStripButton
            // 
            resources.ApplyResources(this.reZoomToolStripButton, "reZoomToolStripButton");
            this.reZoomToolStripButton.Image = global::Trace_Net.Properties.Resources.Rezoom;
            this.reZoomToolStripButton.Name = "reZoomToolStripButton";
            this.reZoomToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.reZoomToolStripButton.Click += new System.EventHandler(this.reZoomToolStripButton_Click);
            // 
            // toolStripSeparator31
            // 
            this.toolStripSeparator31.Name = "toolStripSeparator31";
            resources.ApplyResources(this.toolStripSeparator31, "toolStripSeparator31");
            // 
            // prevEventToolStripButton
            // 
            resources.ApplyResources(this.prevEventToolStripButton, "prevEventToolStripButton");
            this.prevEventToolStripButton.Image = global::Trace_Net.Properties.Resources.PrevEvent;
            this.prevEventToolStripButton.Name = "prevEventToolStripButton";
            this.prevEventToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.prevEventToolStripButton.Click += new System.EventHandler(this.prevEventToolStripButton_Click);
            // 
            // nextEventToolStripButton
            // 
            resources.ApplyResources(this.nextEventToolStripButton, "nextEventToolStripButton");
            this.nextEventToolStripButton.Image = global::Trace_Net.Properties.Resources.NextEvent;
            this.nextEventToolStripButton.Name = "nextEventToolStripButton";
            this.nextEventToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.nextEventToolStripButton.Click += new System.EventHandler(this.nextEventToolStripButton_Click);
            // 
            // toolStripSeparator32
            // 
            this.toolStripSeparator32.Name = "toolStripSeparator32";
            resources.ApplyResources(this.toolStripSeparator32, "toolStripSeparator32");
            // 
            // cursorsToolStripButton
            // 
            resources.ApplyResources(this.cursorsToolStripButton, "cursorsToolStripButton");
            this.cursorsToolStripButton.Image = global::Trace_Net.Properties.Resources.Cursors;
            this.cursorsToolStripButton.Name = "cursorsToolStripButton";
            this.cursorsToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.cursorsToolStripButton.Click += new System.EventHandler(this.cursorsToolStripButton_Click);
            // 
            // pnlData
            // 
            this.pnlData.Controls.Add(this.cTraceMiniGraph);
            this.pnlData.Controls.Add(this.lblInsertionLossData);
            this.pnlData.Controls.Add(this.lblReflectanceData);
            this.pnlData.Controls.Add(this.lblBData);
            this.pnlData.Controls.Add(this.lblABData);
            this.pnlData.Controls.Add(this.lblAData);
            this.pnlData.Controls.Add(this.lblILoss);
            this.pnlData.Controls.Add(this.lblLossMethod);
            this.pnlData.Controls.Add(this.lblReflectance);
            this.pnlData.Controls.Add(this.tabControl1);
            this.pnlData.Controls.Add(this.lblCursorB);
            this.pnlData.Controls.Add(this.lblCursorAB);
            this.pnlData.Controls.Add(this.lblCursorA);
            resources.ApplyResources(this.pnlData, "pnlData");
            this.pnlData.MinimumSize = new System.Drawing.Size(225, 0);
            this.pnlData.Name = "pnlData";
            // 
            // cTraceMiniGraph
            // 
            resources.ApplyResources(this.cTraceMiniGraph, "cTraceMiniGraph");
            this.cTraceMiniGraph.Name = "cTraceMiniGraph";
            this.cTraceMiniGraph.Traces = null;
            // 
            // lblInsertionLossData
            // 
            resources.ApplyResources(this.lblInsertionLossData, "lblInsertionLossData");
            this.lblInsertionLossData.Name = "lblInsertionLossData";
            // 
            // lblReflectanceData
            // 
            resources.ApplyResources(this.lblReflectanceData, "lblReflectanceData");
            this.lblReflectanceData.Name = "lblReflectanceData";
            // 
            // lblBData
            // 
            resources.ApplyResources(this.lblBData, "lblBData");
            this.lblBData.Name = "lblBData";
            // 
            // lblABData
            // 
            resources.ApplyResources(this.lblABData, "lblABData");
            this.lblABData.Name = "lblABData";
            // 
            // lblAData
            // 
            resources.ApplyResources(this.lblAData, "lblAData");
            this.lblAData.Name = "lblAData";
            // 
            // lblILoss
            // 
            resources.ApplyResources(this.lblILoss, "lblILoss");
            this.lblILoss.Name = "lblILoss";
            // 
            // lblLossMethod
            // 
            resources.ApplyResources(this.lblLossMethod, "lblLossMethod");
            this.lblLossMethod.Name = "lblLossMethod";
            // 
            // lblReflectance
            // 
            resources.ApplyResources(this.lblReflectance, "lblReflectance");
            this.lblReflectance.Name = "lblReflectance";
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Enter += new System.EventHandler(this.tabControl1_Enter);
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.txtModuleID);
            this.tabPage1.Controls.Add(this.lblModule);
            this.tabPage1.Controls.Add(this.lblEndThresh);
            this.tabPage1.Controls.Add(this.txtEndThresh);
            this.tabPage1.Controls.Add(this.btnEditTraceInfo);
            this.tabPage1.Controls.Add(this.txtBackScatter);
            this.tabPage1.Controls.Add(this.txtIndex);
            this.tabPage1.Controls.Add(this.lblLossThresh);
            this.tabPage1.Controls.Add(this.lblReflThresh);
            this.tabPage1.Controls.Add(this.lblBackscatter);
            this.tabPage1.Controls.Add(this.lblIndex);
            this.tabPage1.Controls.Add(this.lblAverage);
            this.tabPage1.Controls.Add(this.lblDatapoint);
            this.tabPage1.Controls.Add(this.lblRange);
            this.tabPage1.Controls.Add(this.txtAverage);
            this.tabPage1.Controls.Add(this.txtDataPoint);
            this.tabPage1.Controls.Add(this.txtRange);
            this.tabPage1.Controls.Add(this.txtPulsewidth);
            this.tabPage1.Controls.Add(this.txtWavelength);
            this.tabPage1.Controls.Add(this.lblPulsewidth);
            this.tabPage1.Controls.Add(this.lblWavelength);
            this.tabPage1.Controls.Add(this.txtCableID);
            this.tabPage1.Controls.Add(this.lblCableID);
            this.tabPage1.Controls.Add(this.txtFiber);
            this.tabPage1.Controls.Add(this.lblFiber);
            this.tabPage1.Controls.Add(this.lblDate);
            this.tabPage1.Controls.Add(this.txtDate);
            this.tabPage1.Controls.Add(this.txtReflThresh);
            this.tabPage1.Controls.Add(this.txtLossThresh);
            this.tabPage1.Name = "tabPage1";
            // 
            // txtModuleID
            // 
            resources.ApplyResources(this.txtModuleID, "txtModuleID");
            this.txtModuleID.Name = "txtModuleID";
            this.txtModuleID.ReadOnly = true;
            // 
            // lblModule
            // 
            resources.ApplyResources(this.lblModule, "lblModule");
            this.lblModule.Name = "lblModule";
            // 
            // lblEndThresh
            // 
            resources.ApplyResources(this.lblEndThresh, "lblEndThresh");
            this.lblEndThresh.Name = "lblEndThresh";
            // 
            // txtEndThresh
            // 
            resources.ApplyResources(this.txtEndThresh, "txtEndThresh");
            this.txtEndThresh.Name = "txtEndThresh";
            this.txtEndThresh.ReadOnly = true;
            // 
            // btnEditTraceInfo
            // 
            resources.ApplyResources(this.btnEditTraceInfo, "btnEditTraceInfo");
            this.btnEditTraceInfo.Name = "btnEditTraceInfo";
            this.btnEditTraceInfo.Click += new System.EventHandler(this.btnEditTraceInfo_Click);
            // 
            // txtBackScatter
            // 
            resources.ApplyResources(this.txtBackScatter, "txtBackScatter");
            this.txtBackScatter.Name = "txtBackScatter";
            this.txtBackScatter.ReadOnly = true;
            // 
            // txtIndex
            // 
            resources.ApplyResources(this.txtIndex, "txtIndex");
            this.txtIndex.Name = "txtIndex";
            this.txtIndex.ReadOnly = true;
            // 
            // lblLossThresh
            // 
            resources.ApplyResources(this.lblLossThresh, "lblLossThresh");
            this.lblLossThresh.Name = "lblLossThresh";
            // 
            // lblReflThresh
            // 
            resources.ApplyResources(this.lblReflThresh, "lblReflThresh");
            this.lblReflThresh.Name = "lblReflThresh";
            // 
            // lblBackscatter
            // 
            resources.ApplyResources(this.lblBackscatter, "lblBackscatter");
            this.lblBackscatter.Name = "lblBackscatter";
            // 
            // lblIndex
            // 
            resources.ApplyResources(this.lblIndex, "lblIndex");
            this.lblIndex.Name = "lblIndex";
            // 
            // lblAverage
            // 
            resources.ApplyResources(this.lblAverage, "lblAverage");
            this.lblAverage.Name = "lblAverage";
            // 
            // lblDatapoint
            // 
            resources.ApplyResources(this.lblDatapoint, "lblDatapoint");
            this.lblDatapoint.Name = "lblDatapoint";
            // 
            // lblRange
            // 
            resources.ApplyResources(this.lblRange, "lblRange");
            this.lblRange.Name = "lblRange";
            // 
            // txtAverage
            // 
            resources.ApplyResources(this.txtAverage, "txtAverage");
            this.txtAverage.Name = "txtAverage";
            this.txtAverage.ReadOnly = true;
            // 
            // txtDataPoint
            // 
            resources.ApplyResources(this.txtDataPoint, "txtDataPoint");
            this.txtDataPoint.Name = "txtDataPoint";
            this.txtDataPoint.ReadOnly = true;
            // 
            // txtRange
            // 
            resources.ApplyResources(this.txtRange, "txtRange");
            this.txtRange.Name = "txtRange";
            this.txtRange.ReadOnly = true;
            // 
            // txtPulsewidth
            // 
            resources.ApplyResources(this.txtPulsewidth, "txtPulsewidth");
            this.txtPulsewidth.Name = "txtPulsewidth";
            this.txtPulsewidth.ReadOnly = true;
            // 
            // txtWavelength
            // 
            resources.ApplyResources(this.txtWavelength, "txtWavelength");
            this.txtWavelength.Name = "txtWavelength";
            this.txtWavelength.ReadOnly = true;
            // 
            // lblPulsewidth
            // 
            resources.ApplyResources(this.lblPulsewidth, "lblPulsewidth");
            this.lblPulsewidth.Name = "lblPulsewidth";
            // 
            // lblWavelength
            // 
            resources.ApplyResources(this.lblWavelength, "lblWavelength");
            this.lblWavelength.Name = "lblWavelength";
            // 
            // txtCableID
            // 
            resources.ApplyResources(this.txtCableID, "txtCableID");
            this.txtCableID.Name = "txtCableID";
            this.txtCableID.ReadOnly = true;
            // 
            // lblCableID
            // 
            resources.ApplyResources(this.lblCableID, "lblCableID");
            this.lblCableID.Name = "lblCableID";
            // 
            // txtFiber
            // 
            resources.ApplyResources(this.txtFiber, "txtFiber");
            this.txtFiber.Name = "txtFiber";
            this.txtFiber.ReadOnly = true;
            // 
            // lblFiber
            // 
            resources.ApplyResources(this.lblFiber, "lblFiber");
            this.lblFiber.Name = "lblFiber";
            // 
            // lblDate
            // 
            this.lblDate.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.lblDate, "lblDate");
            this.lblDate.Name = "lblDate";
            // 
            // txtDate
            // 
            resources.ApplyResources(this.txtDate, "txtDate");
            this.txtDate.Name = "txtDate";
            this.txtDate.ReadOnly = true;
            // 
            // txtReflThresh
            // 
            resources.ApplyResources(this.txtReflThresh, "txtReflThresh");
            this.txtReflThresh.Name = "txtReflThresh";
            this.txtReflThresh.ReadOnly = true;
            // 
            // txtLossThresh
            // 
            resources.ApplyResources(this.txtLossThresh, "txtLossThresh");
            this.txtLossThresh.Name = "txtLossThresh";
            this.txtLossThresh.ReadOnly = true;
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Controls.Add(this.txtOtdrLoc);
            this.tabPage2.Controls.Add(this.lblOtdrLoc);
            this.tabPage2.Controls.Add(this.txtCompany);
            this.tabPage2.Controls.Add(this.lblCompany);
            this.tabPage2.Controls.Add(this.txtOperator2);
            this.tabPage2.Controls.Add(this.lblOperator2);
            this.tabPage2.Controls.Add(this.txtTraceComment);
            this.tabPage2.Controls.Add(this.txtFarSite);
            this.tabPage2.Controls.Add(this.txtTestSite);
            this.tabPage2.Controls.Add(this.txtTestedBy);
            this.tabPage2.Controls.Add(this.lblTraceComment);
            this.tabPage2.Controls.Add(this.lblFarSite);
            this.tabPage2.Controls.Add(this.lblTestSite);
            this.tabPage2.Controls.Add(this.lblTestedBy);
            this.tabPage2.Name = "tabPage2";
            // 
            // txtOtdrLoc
            // 
            resources.ApplyResources(this.txtOtdrLoc, "txtOtdrLoc");
            this.txtOtdrLoc.Name = "txtOtdrLoc";
            this.txtOtdrLoc.ReadOnly = true;
            // 
            // lblOtdrLoc
            // 
            resources.ApplyResources(this.lblOtdrLoc, "lblOtdrLoc");
            this.lblOtdrLoc.Name = "lblOtdrLoc";
            // 
            // txtCompany
            // 
            resources.ApplyResources(this.txtCompany, "txtCompany");
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.ReadOnly = true;
            // 
            // lblCompany
            // 
            resources.ApplyResources(this.lblCompany, "lblCompany");
            this.lblCompany.Name = "lblCompany";
            // 
            // txtOperator2
            // 
            resources.ApplyResources(this.txtOperator2, "txtOperator2");
            this.txtOperator2.Name = "txtOperator2";
            this.txtOperator2.ReadOnly = true;
            // 
            // lblOperator2
            // 
            resources.ApplyResources(this.lblOperator2, "lblOperator2");
            this.lblOperator2.Name = "lblOperator2";
            // 
            // txtTraceComment
            // 
            resources.ApplyResources(this.txtTraceComment, "txtTraceComment");
            this.txtTraceComment.Name = "txtTraceComment";
            this.txtTraceComment.ReadOnly = true;
            // 
            // txtFarSite
            // 
            resources.ApplyResources(this.txtFarSite, "txtFarSite");
            this.txtFarSite.Name = "txtFarSite";
            this.txtFarSite.ReadOnly = true;
            // 
            // txtTestSite
            // 
            resources.ApplyResources(this.txtTestSite, "txtTestSite");
            this.txtTestSite.Name = "txtTestSite";
            this.txtTestSite.ReadOnly = true;
            // 
            // txtTestedBy
            // 
            resources.ApplyResources(this.txtTestedBy, "txtTestedBy");
            this.txtTestedBy.Name = "txtTestedBy";
            this.txtTestedBy.ReadOnly = true;
            // 
            // lblTraceComment
            // 
            resources.ApplyResources(this.lblTraceComment, "lblTraceComment");
            this.lblTraceComment.Name = "lblTraceComment";
            // 
            // lblFarSite
            // 
            resources.ApplyResources(this.lblFarSite, "lblFarSite");
            this.lblFarSite.Name = "lblFarSite";
            // 
            // lblTestSite
            // 
            resources.ApplyResources(this.lblTestSite, "lblTestSite");
            this.lblTestSite.Name = "lblTestSite";
            // 
            // lblTestedBy
            // 
            resources.ApplyResources(this.lblTestedBy, "lblTestedBy");
            this.lblTestedBy.Name = "lblTestedBy";
            // 
            // lblCursorB
            // 
            resources.ApplyResources(this.lblCursorB, "lblCursorB");
            this.lblCursorB.Name = "lblCursorB";
            // 
            // lblCursorAB
            // 
            resources.ApplyResources(this.lblCursorAB, "lblCursorAB");
            this.lblCursorAB.Name = "lblCursorAB";
            // 
            // lblCursorA
            // 
            resources.ApplyResources(this.lblCursorA, "lblCursorA");
            this.lblCursorA.Name = "lblCursorA";
            // 
            // pnlEvents
            // 
            this.pnlEvents.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlEvents.Controls.Add(this.tblEvents);
            this.pnlEvents.Controls.Add(this.tblGeneralInfo);
            resources.ApplyResources(this.pnlEvents, "pnlEvents");
            this.pnlEvents.Name = "pnlEvents";
            // 
            // tblEvents
            // 
            this.tblEvents.ContextMenuStrip = this.contextMenuEventTable;
            this.tblEvents.DataSource = this.dataSourceEvents;
            appearance26.BackColor = System.Drawing.SystemColors.Window;
            appearance26.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.tblEvents.DisplayLayout.Appearance = appearance26;
            this.tblEvents.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            // 
            // ID
            // 
            eventsIDColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance27, "appearance26");
            eventsIDColumn.Header.Appearance = appearance27;
            eventsIDColumn.Header.VisiblePosition = 1;
            eventsIDColumn.LockedWidth = true;
            eventsIDColumn.ProportionalResize = true;
            eventsIDColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsIDColumn.RowLayoutColumnInfo.OriginX = 2;
            eventsIDColumn.RowLayoutColumnInfo.OriginY = 0;
            eventsIDColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(30, 14);
            eventsIDColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 53);
            eventsIDColumn.RowLayoutColumnInfo.SpanX = 3;
            eventsIDColumn.RowLayoutColumnInfo.SpanY = 2;
            // 
            // AttenBefore
            // 
            eventsLossBeforeColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            eventsLossBeforeColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            eventsLossBeforeColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            eventsLossBeforeColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(eventsLossBeforeColumn, "ultraGridColumn2");
            resources.ApplyResources(appearance28, "appearance27");
            eventsLossBeforeColumn.Header.Appearance = appearance28;
            eventsLossBeforeColumn.Header.VisiblePosition = 0;
            eventsLossBeforeColumn.LockedWidth = true;
            eventsLossBeforeColumn.ProportionalResize = true;
            eventsLossBeforeColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsLossBeforeColumn.RowLayoutColumnInfo.OriginX = 19;
            eventsLossBeforeColumn.RowLayoutColumnInfo.OriginY = 1;
            eventsLossBeforeColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(47, 14);
            eventsLossBeforeColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(15, 31);
            eventsLossBeforeColumn.RowLayoutColumnInfo.SpanX = 2;
            eventsLossBeforeColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // LossBefore
            // 
            eventsAttenuationBeforeColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            eventsAttenuationBeforeColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            eventsAttenuationBeforeColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            eventsAttenuationBeforeColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(eventsAttenuationBeforeColumn, "ultraGridColumn3");
            resources.ApplyResources(appearance29, "appearance28");
            eventsAttenuationBeforeColumn.Header.Appearance = appearance29;
            eventsAttenuationBeforeColumn.Header.VisiblePosition = 2;
            eventsAttenuationBeforeColumn.LockedWidth = true;
            eventsAttenuationBeforeColumn.ProportionalResize = true;
            eventsAttenuationBeforeColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsAttenuationBeforeColumn.RowLayoutColumnInfo.OriginX = 21;
            eventsAttenuationBeforeColumn.RowLayoutColumnInfo.OriginY = 1;
            eventsAttenuationBeforeColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(52, 14);
            eventsAttenuationBeforeColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            eventsAttenuationBeforeColumn.RowLayoutColumnInfo.SpanX = 2;
            eventsAttenuationBeforeColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // Icon
            // 
            iconColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            iconColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            iconColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            iconColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance30, "appearance29");
            iconColumn.Header.Appearance = appearance30;
            iconColumn.Header.VisiblePosition = 3;
            iconColumn.LockedWidth = true;
            iconColumn.ProportionalResize = true;
            iconColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            iconColumn.RowLayoutColumnInfo.OriginX = 0;
            iconColumn.RowLayoutColumnInfo.OriginY = 0;
            iconColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(32, 28);
            iconColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(16, 31);
            iconColumn.RowLayoutColumnInfo.SpanX = 2;
            iconColumn.RowLayoutColumnInfo.SpanY = 3;
            // 
            // ThresholdIcon
            // 
            appearance31.ImageHAlign = Infragistics.Win.HAlign.Center;
            thresholdIconColumn.CellAppearance = appearance31;
            thresholdIconColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            thresholdIconColumn.Header.VisiblePosition = 10;
            thresholdIconColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            thresholdIconColumn.RowLayoutColumnInfo.AllowLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            thresholdIconColumn.RowLayoutColumnInfo.OriginX = 25;
            thresholdIconColumn.RowLayoutColumnInfo.OriginY = 1;
            thresholdIconColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(23, 14);
            thresholdIconColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(0, 31);
            thresholdIconColumn.RowLayoutColumnInfo.SpanX = 1;
            thresholdIconColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // Source
            // 
            eventsSourceColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            eventsSourceColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            eventsSourceColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            eventsSourceColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance32, "appearance31");
            eventsSourceColumn.Header.Appearance = appearance32;
            eventsSourceColumn.Header.VisiblePosition = 5;
            eventsSourceColumn.LockedWidth = true;
            eventsSourceColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsSourceColumn.RowLayoutColumnInfo.OriginX = 23;
            eventsSourceColumn.RowLayoutColumnInfo.OriginY = 1;
            eventsSourceColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(73, 14);
            eventsSourceColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            eventsSourceColumn.RowLayoutColumnInfo.SpanX = 2;
            eventsSourceColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // Type
            // 
            eventsTypeColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            eventsTypeColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            eventsTypeColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            eventsTypeColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance33, "appearance32");
            eventsTypeColumn.Header.Appearance = appearance33;
            eventsTypeColumn.Header.VisiblePosition = 4;
            eventsTypeColumn.LockedWidth = true;
            eventsTypeColumn.ProportionalResize = true;
            eventsTypeColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsTypeColumn.RowLayoutColumnInfo.OriginX = 26;
            eventsTypeColumn.RowLayoutColumnInfo.OriginY = 1;
            eventsTypeColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(88, 14);
            eventsTypeColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            eventsTypeColumn.RowLayoutColumnInfo.SpanX = 2;
            eventsTypeColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // Location
            // 
            eventsLocationColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            eventsLocationColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            eventsLocationColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            eventsLocationColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(eventsLocationColumn, "ultraGridColumn8");
            resources.ApplyResources(appearance34, "appearance33");
            eventsLocationColumn.Header.Appearance = appearance34;
            eventsLocationColumn.Header.VisiblePosition = 6;
            eventsLocationColumn.LockedWidth = true;
            eventsLocationColumn.ProportionalResize = true;
            eventsLocationColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsLocationColumn.RowLayoutColumnInfo.OriginX = 28;
            eventsLocationColumn.RowLayoutColumnInfo.OriginY = 1;
            eventsLocationColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(87, 14);
            eventsLocationColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            eventsLocationColumn.RowLayoutColumnInfo.SpanX = 2;
            eventsLocationColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // Refl
            // 
            eventsReflectanceColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            eventsReflectanceColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            eventsReflectanceColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            eventsReflectanceColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(eventsReflectanceColumn, "ultraGridColumn9");
            resources.ApplyResources(appearance35, "appearance34");
            eventsReflectanceColumn.Header.Appearance = appearance35;
            eventsReflectanceColumn.Header.VisiblePosition = 7;
            eventsReflectanceColumn.LockedWidth = true;
            eventsReflectanceColumn.ProportionalResize = true;
            eventsReflectanceColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsReflectanceColumn.RowLayoutColumnInfo.OriginX = 30;
            eventsReflectanceColumn.RowLayoutColumnInfo.OriginY = 1;
            eventsReflectanceColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(68, 14);
            eventsReflectanceColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            eventsReflectanceColumn.RowLayoutColumnInfo.SpanX = 2;
            eventsReflectanceColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // Loss
            // 
            eventsInsertionLossColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            eventsInsertionLossColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            eventsInsertionLossColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            eventsInsertionLossColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(eventsInsertionLossColumn, "ultraGridColumn10");
            resources.ApplyResources(appearance36, "appearance35");
            eventsInsertionLossColumn.Header.Appearance = appearance36;
            eventsInsertionLossColumn.Header.VisiblePosition = 8;
            eventsInsertionLossColumn.LockedWidth = true;
            eventsInsertionLossColumn.ProportionalResize = true;
            eventsInsertionLossColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsInsertionLossColumn.RowLayoutColumnInfo.OriginX = 32;
            eventsInsertionLossColumn.RowLayoutColumnInfo.OriginY = 1;
            eventsInsertionLossColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(44, 14);
            eventsInsertionLossColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            eventsInsertionLossColumn.RowLayoutColumnInfo.SpanX = 3;
            eventsInsertionLossColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // Comment
            // 
            eventsCommentColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance37, "appearance36");
            eventsCommentColumn.Header.Appearance = appearance37;
            eventsCommentColumn.Header.VisiblePosition = 9;
            eventsCommentColumn.LockedWidth = true;
            eventsCommentColumn.ProportionalResize = true;
            eventsCommentColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            eventsCommentColumn.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
            eventsCommentColumn.RowLayoutColumnInfo.OriginX = 2;
            eventsCommentColumn.RowLayoutColumnInfo.OriginY = 2;
            eventsCommentColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(512, 14);
            eventsCommentColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(99, 0);
            eventsCommentColumn.RowLayoutColumnInfo.SpanX = 33;
            eventsCommentColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // FiberBefore
            // 
            fiberbeforeColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            fiberbeforeColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            fiberbeforeColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            fiberbeforeColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance38, "appearance37");
            fiberbeforeColumn.Header.Appearance = appearance38;
            fiberbeforeColumn.Header.VisiblePosition = 11;
            fiberbeforeColumn.ProportionalResize = true;
            fiberbeforeColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            fiberbeforeColumn.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.LabelOnly;
            fiberbeforeColumn.RowLayoutColumnInfo.LabelSpan = 2;
            fiberbeforeColumn.RowLayoutColumnInfo.OriginX = 19;
            fiberbeforeColumn.RowLayoutColumnInfo.OriginY = 0;
            fiberbeforeColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(99, 0);
            fiberbeforeColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(0, 21);
            fiberbeforeColumn.RowLayoutColumnInfo.SpanX = 4;
            fiberbeforeColumn.RowLayoutColumnInfo.SpanY = 1;
            // 
            // LinkEvents
            // 
            rootMergedEventsColumn.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            rootMergedEventsColumn.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            rootMergedEventsColumn.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            rootMergedEventsColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance39, "appearance38");
            rootMergedEventsColumn.Header.Appearance = appearance39;
            rootMergedEventsColumn.Header.VisiblePosition = 12;
            rootMergedEventsColumn.ProportionalResize = true;
            rootMergedEventsColumn.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.LabelOnly;
            rootMergedEventsColumn.RowLayoutColumnInfo.OriginX = 23;
            rootMergedEventsColumn.RowLayoutColumnInfo.OriginY = 0;
            rootMergedEventsColumn.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(383, 0);
            rootMergedEventsColumn.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(330, 22);
            rootMergedEventsColumn.RowLayoutColumnInfo.SpanX = 12;
            rootMergedEventsColumn.RowLayoutColumnInfo.SpanY = 1;
            eventTableBand.Columns.AddRange(new object[] {
            eventsIDColumn,
            eventsLossBeforeColumn,
            eventsAttenuationBeforeColumn,
            iconColumn,
            thresholdIconColumn,
            eventsSourceColumn,
            eventsTypeColumn,
            eventsLocationColumn,
            eventsReflectanceColumn,
            eventsInsertionLossColumn,
            eventsCommentColumn,
            fiberbeforeColumn,
            rootMergedEventsColumn});
            eventTableBand.Header.Caption = resources.GetString("resource.Caption");
            eventTableBand.UseRowLayout = true;
            this.tblEvents.DisplayLayout.BandsSerializer.Add(eventTableBand);
            this.tblEvents.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.tblEvents.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.tblEvents.DisplayLayout.ColScrollRegions.Add(colScrollRegion1);
            this.tblEvents.DisplayLayout.ColScrollRegions.Add(colScrollRegion2);
            appearance1.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.BorderColor = System.Drawing.SystemColors.Window;
            this.tblEvents.DisplayLayout.GroupByBox.Appearance = appearance1;
            appearance2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.tblEvents.DisplayLayout.GroupByBox.BandLabelAppearance = appearance2;
            this.tblEvents.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance3.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance3.BackColor2 = System.Drawing.SystemColors.Control;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.tblEvents.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
            this.tblEvents.DisplayLayout.MaxColScrollRegions = 1;
            this.tblEvents.DisplayLayout.MaxRowScrollRegions = 1;
            this.tblEvents.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.tblEvents.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance4.BackColor = System.Drawing.SystemColors.Window;
            this.tblEvents.DisplayLayout.Override.CardAreaAppearance = appearance4;
            appearance5.BorderColor = System.Drawing.Color.DimGray;
            appearance5.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.tblEvents.DisplayLayout.Override.CellAppearance = appearance5;
            this.tblEvents.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.tblEvents.DisplayLayout.Override.CellPadding = 0;
            this.tblEvents.DisplayLayout.Override.FixedRowIndicator = Infragistics.Win.UltraWinGrid.FixedRowIndicator.None;
            resources.ApplyResources(appearance7.FontData, "appearance124.FontData");
            resources.ApplyResources(appearance7, "appearance124");
            this.tblEvents.DisplayLayout.Override.HeaderAppearance = appearance7;
            this.tblEvents.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.tblEvents.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.tblEvents.DisplayLayout.Override.MaxSelectedRows = 1;
            this.tblEvents.DisplayLayout.Override.NullText = resources.GetString("resource.NullText");
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.BorderColor = System.Drawing.Color.DimGray;
            this.tblEvents.DisplayLayout.Override.RowAppearance = appearance6;
            this.tblEvents.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.tblEvents.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tblEvents.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tblEvents.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tblEvents.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.tblEvents.DisplayLayout.Override.WrapHeaderText = Infragistics.Win.DefaultableBoolean.False;
            this.tblEvents.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.tblEvents.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.tblEvents.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.tblEvents, "tblEvents");
            this.tblEvents.Name = "tblEvents";
            this.tblEvents.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange);
            this.tblEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ultraGrid1_MouseDown);
            this.tblEvents.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ultraGrid1_MouseMove);
            this.tblEvents.Resize += new System.EventHandler(this.ultraGrid1_Resize);
            // 
            // contextMenuEventTable
            // 
            this.contextMenuEventTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editEventToolStripMenuItem,
            this.deleteEventToolStripMenuItem1});
            this.contextMenuEventTable.Name = "contextMenuEventTable";
            this.contextMenuEventTable.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuEventTable, "contextMenuEventTable");
            // 
            // editEventToolStripMenuItem
            // 
            this.editEventToolStripMenuItem.Name = "editEventToolStripMenuItem";
            resources.ApplyResources(this.editEventToolStripMenuItem, "editEventToolStripMenuItem");
            this.editEventToolStripMenuItem.Click += new System.EventHandler(this.editEventToolStripMenuItem_Click);
            // 
            // deleteEventToolStripMenuItem1
            // 
            this.deleteEventToolStripMenuItem1.Name = "deleteEventToolStripMenuItem1";
            resources.ApplyResources(this.deleteEventToolStripMenuItem1, "deleteEventToolStripMenuItem1");
            this.deleteEventToolStripMenuItem1.Click += new System.EventHandler(this.deleteEventToolStripMenuItem1_Click);
            // 
            // dataSourceEvents
            // 
            this.dataSourceEvents.Band.AllowAdd = Infragistics.Win.DefaultableBoolean.False;
            this.dataSourceEvents.Band.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn1.DataType = typeof(int);
            ultraDataColumn1.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn2.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn3.DataType = typeof(double);
            ultraDataColumn3.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn4.DataType = typeof(System.Drawing.Bitmap);
            ultraDataColumn4.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn5.DataType = typeof(System.Drawing.Bitmap);
            ultraDataColumn6.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn7.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn8.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn9.DataType = typeof(double);
            ultraDataColumn9.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn10.DataType = typeof(double);
            ultraDataColumn10.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn11.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.dataSourceEvents.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5,
            ultraDataColumn6,
            ultraDataColumn7,
            ultraDataColumn8,
            ultraDataColumn9,
            ultraDataColumn10,
            ultraDataColumn11});
            this.dataSourceEvents.Band.Key = "EventTable";
            // 
            // tblGeneralInfo
            // 
            this.tblGeneralInfo.DataSource = this.dataSourceGeneralInfo;
            appearance116.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance116, "appearance183");
            this.tblGeneralInfo.DisplayLayout.Appearance = appearance116;
            this.tblGeneralInfo.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            // 
            // NumberEvents
            // 
            NumberEvents.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            NumberEvents.AutoEdit = false;
            NumberEvents.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            NumberEvents.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance153.ImageHAlign = Infragistics.Win.HAlign.Center;
            NumberEvents.CellAppearance = appearance153;
            resources.ApplyResources(appearance40, "appearance40");
            NumberEvents.Header.Appearance = appearance40;
            NumberEvents.Header.Fixed = true;
            NumberEvents.Header.VisiblePosition = 0;
            NumberEvents.RowLayoutColumnInfo.OriginX = 0;
            NumberEvents.RowLayoutColumnInfo.OriginY = 2;
            NumberEvents.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(141, 0);
            NumberEvents.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(21, 24);
            NumberEvents.RowLayoutColumnInfo.SpanX = 2;
            NumberEvents.RowLayoutColumnInfo.SpanY = 2;
            NumberEvents.Width = 153;
            // 
            // LinkLossIcon
            // 
            LinkLossIcon.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            LinkLossIcon.AutoEdit = false;
            LinkLossIcon.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            LinkLossIcon.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance151.ImageHAlign = Infragistics.Win.HAlign.Center;
            LinkLossIcon.CellAppearance = appearance151;
            resources.ApplyResources(appearance44, "appearance42");
            LinkLossIcon.Header.Appearance = appearance44;
            LinkLossIcon.Header.Fixed = true;
            LinkLossIcon.Header.VisiblePosition = 4;
            LinkLossIcon.RowLayoutColumnInfo.OriginX = 2;
            LinkLossIcon.RowLayoutColumnInfo.OriginY = 2;
            LinkLossIcon.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(26, 0);
            LinkLossIcon.RowLayoutColumnInfo.SpanX = 1;
            LinkLossIcon.RowLayoutColumnInfo.SpanY = 2;
            // 
            // LinkLoss
            // 
            LinkLoss.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            LinkLoss.AutoEdit = false;
            LinkLoss.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            LinkLoss.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance46.ImageHAlign = Infragistics.Win.HAlign.Center;
            LinkLoss.CellAppearance = appearance46;
            resources.ApplyResources(appearance47, "appearance44");
            LinkLoss.Header.Appearance = appearance47;
            LinkLoss.Header.Fixed = true;
            LinkLoss.Header.VisiblePosition = 1;
            LinkLoss.RowLayoutColumnInfo.OriginX = 4;
            LinkLoss.RowLayoutColumnInfo.OriginY = 2;
            LinkLoss.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(150, 16);
            LinkLoss.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(22, 24);
            LinkLoss.RowLayoutColumnInfo.SpanX = 1;
            LinkLoss.RowLayoutColumnInfo.SpanY = 2;
            LinkLoss.Width = 130;
            // 
            // LinkORL
            // 
            LinkORL.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            LinkORL.AutoEdit = false;
            LinkORL.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            LinkORL.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance49.ImageHAlign = Infragistics.Win.HAlign.Center;
            LinkORL.CellAppearance = appearance49;
            resources.ApplyResources(appearance50, "appearance46");
            LinkORL.Header.Appearance = appearance50;
            LinkORL.Header.Fixed = true;
            LinkORL.Header.VisiblePosition = 2;
            LinkORL.RowLayoutColumnInfo.OriginX = 5;
            LinkORL.RowLayoutColumnInfo.OriginY = 2;
            LinkORL.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(150, 16);
            LinkORL.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 24);
            LinkORL.RowLayoutColumnInfo.SpanX = 1;
            LinkORL.RowLayoutColumnInfo.SpanY = 2;
            LinkORL.Width = 130;
            // 
            // LinkLength
            // 
            LinkLength.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            LinkLength.AutoEdit = false;
            LinkLength.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            LinkLength.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance51.ImageHAlign = Infragistics.Win.HAlign.Center;
            LinkLength.CellAppearance = appearance51;
            resources.ApplyResources(appearance52, "appearance49");
            LinkLength.Header.Appearance = appearance52;
            LinkLength.Header.Fixed = true;
            LinkLength.Header.VisiblePosition = 3;
            LinkLength.RowLayoutColumnInfo.OriginX = 9;
            LinkLength.RowLayoutColumnInfo.OriginY = 2;
            LinkLength.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(183, 16);
            LinkLength.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 24);
            LinkLength.RowLayoutColumnInfo.SpanX = 2;
            LinkLength.RowLayoutColumnInfo.SpanY = 2;
            LinkLength.Width = 128;
            // 
            // EventTable
            // 
            EventTable.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            EventTable.AutoEdit = false;
            EventTable.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            EventTable.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance53.ImageHAlign = Infragistics.Win.HAlign.Center;
            EventTable.CellAppearance = appearance53;
            EventTable.CellMultiLine = Infragistics.Win.DefaultableBoolean.False;
            resources.ApplyResources(appearance54, "appearance51");
            EventTable.Header.Appearance = appearance54;
            EventTable.Header.Fixed = true;
            EventTable.Header.VisiblePosition = 5;
            EventTable.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.LabelOnly;
            EventTable.RowLayoutColumnInfo.OriginX = 0;
            EventTable.RowLayoutColumnInfo.OriginY = 0;
            EventTable.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(653, 0);
            EventTable.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(0, 24);
            EventTable.RowLayoutColumnInfo.SpanX = 11;
            EventTable.RowLayoutColumnInfo.SpanY = 2;
            ultraGridBand1.Columns.AddRange(new object[] {
            NumberEvents,
            LinkLossIcon,
            LinkLoss,
            LinkORL,
            LinkLength,
            EventTable});
            ultraGridBand1.GroupHeadersVisible = false;
            ultraGridBand1.UseRowLayout = true;
            this.tblGeneralInfo.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.tblGeneralInfo.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.tblGeneralInfo.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.tblGeneralInfo.DisplayLayout.GroupByBox.Hidden = true;
            this.tblGeneralInfo.DisplayLayout.MaxColScrollRegions = 1;
            this.tblGeneralInfo.DisplayLayout.MaxRowScrollRegions = 1;
            appearance55.BackColor = System.Drawing.SystemColors.Window;
            appearance55.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tblGeneralInfo.DisplayLayout.Override.ActiveCellAppearance = appearance55;
            this.tblGeneralInfo.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.tblGeneralInfo.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.tblGeneralInfo.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
            this.tblGeneralInfo.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.tblGeneralInfo.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.tblGeneralInfo.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.tblGeneralInfo.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            this.tblGeneralInfo.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.tblGeneralInfo.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.tblGeneralInfo.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance56.BackColor = System.Drawing.SystemColors.Window;
            this.tblGeneralInfo.DisplayLayout.Override.CardAreaAppearance = appearance56;
            appearance57.BorderColor = System.Drawing.Color.Silver;
            appearance57.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.tblGeneralInfo.DisplayLayout.Override.CellAppearance = appearance57;
            this.tblGeneralInfo.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.tblGeneralInfo.DisplayLayout.Override.CellPadding = 0;
            this.tblGeneralInfo.DisplayLayout.Override.FixedRowSortOrder = Infragistics.Win.UltraWinGrid.FixedRowSortOrder.Sorted;
            appearance58.BackColor = System.Drawing.SystemColors.Control;
            appearance58.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance58.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance58.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance58.BorderColor = System.Drawing.SystemColors.Window;
            this.tblGeneralInfo.DisplayLayout.Override.GroupByRowAppearance = appearance58;
            resources.ApplyResources(appearance147.FontData, "appearance202.FontData");
            resources.ApplyResources(appearance147, "appearance202");
            this.tblGeneralInfo.DisplayLayout.Override.HeaderAppearance = appearance147;
            this.tblGeneralInfo.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.tblGeneralInfo.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.tblGeneralInfo.DisplayLayout.Override.NullText = resources.GetString("resource.NullText1");
            appearance59.BackColor = System.Drawing.SystemColors.Window;
            appearance59.BorderColor = System.Drawing.Color.Silver;
            this.tblGeneralInfo.DisplayLayout.Override.RowAppearance = appearance59;
            this.tblGeneralInfo.DisplayLayout.Override.RowFilterAction = Infragistics.Win.UltraWinGrid.RowFilterAction.HideFilteredOutRows;
            this.tblGeneralInfo.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.tblGeneralInfo.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.tblGeneralInfo.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.tblGeneralInfo.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tblGeneralInfo.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tblGeneralInfo.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.None;
            appearance165.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tblGeneralInfo.DisplayLayout.Override.TemplateAddRowAppearance = appearance165;
            this.tblGeneralInfo.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.tblGeneralInfo.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.tblGeneralInfo.DisplayLayout.UseFixedHeaders = true;
            this.tblGeneralInfo.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.tblGeneralInfo, "tblGeneralInfo");
            this.tblGeneralInfo.Name = "tblGeneralInfo";
            this.tblGeneralInfo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ultraGrid2_MouseMove);
            ultraDataColumn13.DataType = typeof(System.Drawing.Bitmap);
            this.dataSourceGeneralInfo.Band.Columns.AddRange(new object[] {
            ultraDataColumn12,
            ultraDataColumn13,
            ultraDataColumn14,
            ultraDataColumn15,
            ultraDataColumn16});
            // 
            // splitEventTable
            // 
            resources.ApplyResources(this.splitEventTable, "splitEventTable");
            this.splitEventTable.Name = "splitEventTable";
            this.splitEventTable.TabStop = false;
            this.splitEventTable.DoubleClick += new System.EventHandler(this.splitter2_DoubleClick);
            // 
            // pnlGraph
            // 
            this.pnlGraph.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlGraph.Controls.Add(this.cTraceMainGraph);
            this.pnlGraph.Controls.Add(this.tabControlTraces);
            resources.ApplyResources(this.pnlGraph, "pnlGraph");
            this.pnlGraph.Name = "pnlGraph";
            // 
            // cTraceMainGraph
            // 
            this.cTraceMainGraph.Child = this.cTraceMiniGraph;
            this.cTraceMainGraph.DisplayMode = Jalvinor.Windows.Otdr.Controls.GraphDisplayModes.None;
            resources.ApplyResources(this.cTraceMainGraph, "cTraceMainGraph");
            this.cTraceMainGraph.GridColor = System.Drawing.Color.LightGray;
            this.cTraceMainGraph.GridStyle = Jalvinor.Windows.Otdr.Controls.GridLineStyles.Dotted;
            this.cTraceMainGraph.Name = "cTraceMainGraph";
            this.cTraceMainGraph.SizeMode = Jalvinor.Windows.Otdr.Controls.GraphSizeModes.FullSize;
            this.cTraceMainGraph.Traces = null;
            // 
            // tabControlTraces
            // 
            appearance155.BackColor = System.Drawing.Color.White;
            appearance155.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
            appearance155.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.tabControlTraces.Appearance = appearance155;
            this.tabControlTraces.Controls.Add(this.ultraTabSharedControlsPage1);
            resources.ApplyResources(this.tabControlTraces, "tabControlTraces");
            this.tabControlTraces.Name = "tabControlTraces";
            this.tabControlTraces.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabControlTraces.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Excel;
            this.tabControlTraces.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabControlTraces_KeyDown);
            this.tabControlTraces.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.tabControlTraces_SelectedTabChanged);
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // mruToolStripItem1
            // 
            this.mruToolStripItem1.MaxFiles = 10;
            this.mruToolStripItem1.MruItem = this.mruSeperator;
            this.mruToolStripItem1.MRUStyle = Jalvinor.Windows.MRUFiles.MRUStyle.FilePathOnly;
            this.mruToolStripItem1.ShowShortItem = true;
            this.mruToolStripItem1.StorageName = "TraceView";
            this.mruToolStripItem1.StorageStyle = Jalvinor.Windows.MRUFiles.StorageStyle.XMLFile;
            this.mruToolStripItem1.MRUItemClicked += new Jalvinor.Windows.MRUItemClickedHandler(this.moMRUFiles_MRUItemClicked);
            // 
            // splitTraceInfo
            // 
            resources.ApplyResources(this.splitTraceInfo, "splitTraceInfo");
            this.splitTraceInfo.Name = "splitTraceInfo";
            this.splitTraceInfo.TabStop = false;
            this.splitTraceInfo.DoubleClick += new System.EventHandler(this.splitter1_DoubleClick);
            // 
            // weblinkWebsiteLinks
            // 
            this.weblinkWebsiteLinks.WeblinkItem = this.weblinkWebsiteLinksSeperator;
            this.weblinkWebsiteLinks.MenuItemClicked += new System.EventHandler(this.weblinkWebsiteLinks_MenuItemClicked);
            // 
            // weblinkUserGuides
            // 
            this.weblinkUserGuides.WeblinkItem = this.weblinkUserGuidesSeperator;
            this.weblinkUserGuides.MenuItemClicked += new System.EventHandler(this.weblinkUserGuides_MenuItemClicked);
            // 
            // toolTipManager
            // 
            this.toolTipManager.AutomaticDelay = 0;
            this.toolTipManager.IsBalloon = true;
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlGraph);
            this.Controls.Add(this.splitEventTable);
            this.Controls.Add(this.pnlEvents);
            this.Controls.Add(this.splitTraceInfo);
            this.Controls.Add(this.pnlData);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.mnuMain);
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.pnlData.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.pnlEvents.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tblEvents)).EndInit();
            this.contextMenuEventTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceEvents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblGeneralInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceGeneralInfo)).EndInit();
            this.pnlGraph.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControlTraces)).EndInit();
            this.tabControlTraces.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mruToolStripItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.weblinkWebsiteLinks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.weblinkUserGuides)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }

}
