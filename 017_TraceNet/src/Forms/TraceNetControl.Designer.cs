/*
 * Creates and wires up the panel's graphs, grids, tab pages and context menu, binding each grid to
 * a data source through matching column keys and routing key, mouse and selection events to
 * handlers elsewhere in the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Infragistics.Win;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;


using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;

using Jalvinor.Windows;
using Jalvinor.Windows.Forms;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using Jalvinor.Windows.Controls.ResultsManager;

namespace Trace_Net.Forms
{
    public partial class TraceNetControl : UserControl
    {
        /// <summary>
        /// Layout and initialization are suspended before any property is set and resumed only at
        /// the end, so each control lays out once with its final settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceNetControl));
            Infragistics.Win.Appearance appearance61 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("NumberEvents");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkLossIcon");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkLoss");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkORL");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LinkLength");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NumberEvents");
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkLossIcon");
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkLoss");
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkORL");
            Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkLength");
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance43 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EventTable", 0);
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance62 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("EventTable", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AttenBefore");
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LossBefore");
            Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn29 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Icon");
            Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn30 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ThresholdIcon");
            Infragistics.Win.Appearance appearance51 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Source");
            Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn32 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
            Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn33 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Location");
            Infragistics.Win.Appearance appearance54 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn34 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Refl");
            Infragistics.Win.Appearance appearance55 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn35 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Loss");
            Infragistics.Win.Appearance appearance56 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn36 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comment");
            Infragistics.Win.Appearance appearance57 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn37 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FiberBefore", 0);
            Infragistics.Win.Appearance appearance58 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn38 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LinkEvents", 1);
            Infragistics.Win.Appearance appearance59 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.ColScrollRegion colScrollRegion1 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(597);
            Infragistics.Win.UltraWinGrid.ColScrollRegion colScrollRegion2 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(586);
            Infragistics.Win.UltraWinGrid.ColScrollRegion colScrollRegion3 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(560);
            Infragistics.Win.Appearance appearance63 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance64 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance65 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance66 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance67 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance124 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance68 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ID");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AttenBefore");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LossBefore");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn9 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Icon");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn10 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ThresholdIcon");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn11 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Source");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn12 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Type");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn13 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Location");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn14 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Refl");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn15 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Loss");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn16 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Comment");
            this.txtOtdrLoc = new System.Windows.Forms.TextBox();
            this.pnlGraph = new System.Windows.Forms.Panel();
            this.cTraceMainGraph = new Jalvinor.Windows.Otdr.Controls.CTraceGraph();
            this.cTraceMiniGraph = new Jalvinor.Windows.Otdr.Controls.CTraceMiniGraph();
            this.tabControlTraces = new Infragistics.Win.UltraWinTabControl.UltraTabStripControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.lblOtdrLoc = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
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
            this.txtModuleID = new System.Windows.Forms.TextBox();
            this.lblModule = new System.Windows.Forms.Label();
            this.lblEndThresh = new System.Windows.Forms.Label();
            this.txtEndThresh = new System.Windows.Forms.TextBox();
            this.btnEditTraceInfo = new System.Windows.Forms.Button();
            this.txtBackScatter = new System.Windows.Forms.TextBox();
            this.txtIndex = new System.Windows.Forms.TextBox();
            this.lblLossThresh = new System.Windows.Forms.Label();
            this.lblBackscatter = new System.Windows.Forms.Label();
            this.lblIndex = new System.Windows.Forms.Label();
            this.lblReflThresh = new System.Windows.Forms.Label();
            this.lblAverage = new System.Windows.Forms.Label();
            this.lblRange = new System.Windows.Forms.Label();
            this.splitEventTable = new System.Windows.Forms.Splitter();
            this.dataSourceGeneralInfo = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.tblGeneralInfo = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.splitTraceInfo = new System.Windows.Forms.Splitter();
            this.deleteEventToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.lblCursorB = new System.Windows.Forms.Label();
            this.lblCursorAB = new System.Windows.Forms.Label();
            this.lblCursorA = new System.Windows.Forms.Label();
            this.editEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuEventTable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showDetaiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tblEvents = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.dataSourceEvents = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.pnlEvents = new System.Windows.Forms.Panel();
            this.lblDatapoint = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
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
            this.pnlData = new System.Windows.Forms.Panel();
            this.lblInsertionLossData = new System.Windows.Forms.Label();
            this.lblReflectanceData = new System.Windows.Forms.Label();
            this.lblBData = new System.Windows.Forms.Label();
            this.lblABData = new System.Windows.Forms.Label();
            this.lblAData = new System.Windows.Forms.Label();
            this.lblILoss = new System.Windows.Forms.Label();
            this.lblLossMethod = new System.Windows.Forms.Label();
            this.lblReflectance = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.txtModule = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtSoftwareVer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCalDate = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSN = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtSupplier = new System.Windows.Forms.TextBox();
            this.jrcDisplay = new Jalvinor.Windows.Controls.ResultsManager.JobRouteCableDisplay();
            this.toolTipManager = new System.Windows.Forms.ToolTip(this.components);
            this.focusTimer = new System.Windows.Forms.Timer(this.components);
            this.pnlGraph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControlTraces)).BeginInit();
            this.tabControlTraces.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceGeneralInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblGeneralInfo)).BeginInit();
            this.contextMenuEventTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tblEvents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceEvents)).BeginInit();
            this.pnlEvents.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.pnlData.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtOtdrLoc
            // 
            resources.ApplyResources(this.txtOtdrLoc, "txtOtdrLoc");
            this.txtOtdrLoc.Name = "txtOtdrLoc";
            this.txtOtdrLoc.ReadOnly = true;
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
            this.cTraceMainGraph.DisplayMode = Jalvinor.Windows.Otdr.Controls.GraphDisplayModes.NONE;
            resources.ApplyResources(this.cTraceMainGraph, "cTraceMainGraph");
            this.cTraceMainGraph.GridColor = System.Drawing.Color.LightGray;
            this.cTraceMainGraph.GridStyle = Jalvinor.Windows.Otdr.Controls.GridLineStyles.DASH;
            this.cTraceMainGraph.Name = "cTraceMainGraph";
            this.cTraceMainGraph.SizeMode = Jalvinor.Windows.Otdr.Controls.GraphSizeModes.FILL;
            this.cTraceMainGraph.Traces = null;
            this.cTraceMainGraph.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyUp);
            this.cTraceMainGraph.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyDown);
            // 
            // cTraceMiniGraph
            // 
            resources.ApplyResources(this.cTraceMiniGraph, "cTraceMiniGraph");
            this.cTraceMiniGraph.Name = "cTraceMiniGraph";
            this.cTraceMiniGraph.Traces = null;
            // 
            // tabControlTraces
            // 
            appearance61.BackColor = System.Drawing.Color.White;
            appearance61.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
            appearance61.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.tabControlTraces.Appearance = appearance61;
            this.tabControlTraces.Controls.Add(this.ultraTabSharedControlsPage1);
            resources.ApplyResources(this.tabControlTraces, "tabControlTraces");
            this.tabControlTraces.Name = "tabControlTraces";
            this.tabControlTraces.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabControlTraces.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.PropertyPage;
            this.tabControlTraces.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabControlTraces_KeyDown);
            this.tabControlTraces.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.tabControlTraces_SelectedTabChanged);
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // lblOtdrLoc
            // 
            resources.ApplyResources(this.lblOtdrLoc, "lblOtdrLoc");
            this.lblOtdrLoc.Name = "lblOtdrLoc";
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
            this.tabPage2.UseVisualStyleBackColor = true;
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
            // lblReflThresh
            // 
            resources.ApplyResources(this.lblReflThresh, "lblReflThresh");
            this.lblReflThresh.Name = "lblReflThresh";
            // 
            // lblAverage
            // 
            resources.ApplyResources(this.lblAverage, "lblAverage");
            this.lblAverage.Name = "lblAverage";
            // 
            // lblRange
            // 
            resources.ApplyResources(this.lblRange, "lblRange");
            this.lblRange.Name = "lblRange";
            // 
            // splitEventTable
            // 
            resources.ApplyResources(this.splitEventTable, "splitEventTable");
            this.splitEventTable.Name = "splitEventTable";
            this.splitEventTable.TabStop = false;
            // 
            // dataSourceGeneralInfo
            // 
            ultraDataColumn2.DataType = typeof(System.Drawing.Bitmap);
            this.dataSourceGeneralInfo.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5});
            // 
            // tblGeneralInfo
            // 
            this.tblGeneralInfo.DataSource = this.dataSourceGeneralInfo;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "";
            this.tblGeneralInfo.DisplayLayout.Appearance = appearance1;
            this.tblGeneralInfo.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn1.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn1.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance34.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn1.CellAppearance = appearance34;
            resources.ApplyResources(appearance35, "appearance35");
            appearance35.ForceApplyResources = "";
            ultraGridColumn1.Header.Appearance = appearance35;
            ultraGridColumn1.Header.Fixed = true;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.RowLayoutColumnInfo.OriginX = 0;
            ultraGridColumn1.RowLayoutColumnInfo.OriginY = 2;
            ultraGridColumn1.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(141, 0);
            ultraGridColumn1.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(21, 24);
            ultraGridColumn1.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn1.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn1.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn1.Width = 153;
            ultraGridColumn2.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn2.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn2.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance36.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn2.CellAppearance = appearance36;
            resources.ApplyResources(appearance37, "appearance37");
            appearance37.ForceApplyResources = "";
            ultraGridColumn2.Header.Appearance = appearance37;
            ultraGridColumn2.Header.Fixed = true;
            ultraGridColumn2.Header.VisiblePosition = 4;
            ultraGridColumn2.RowLayoutColumnInfo.OriginX = 2;
            ultraGridColumn2.RowLayoutColumnInfo.OriginY = 2;
            ultraGridColumn2.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(26, 0);
            ultraGridColumn2.RowLayoutColumnInfo.SpanX = 1;
            ultraGridColumn2.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn2.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn3.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn3.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn3.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance38.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn3.CellAppearance = appearance38;
            resources.ApplyResources(appearance39, "appearance39");
            appearance39.ForceApplyResources = "";
            ultraGridColumn3.Header.Appearance = appearance39;
            ultraGridColumn3.Header.Fixed = true;
            ultraGridColumn3.Header.VisiblePosition = 1;
            ultraGridColumn3.RowLayoutColumnInfo.OriginX = 4;
            ultraGridColumn3.RowLayoutColumnInfo.OriginY = 2;
            ultraGridColumn3.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(150, 16);
            ultraGridColumn3.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(22, 24);
            ultraGridColumn3.RowLayoutColumnInfo.SpanX = 1;
            ultraGridColumn3.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn3.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn3.Width = 130;
            ultraGridColumn4.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn4.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn4.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance40.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn4.CellAppearance = appearance40;
            resources.ApplyResources(appearance41, "appearance41");
            appearance41.ForceApplyResources = "";
            ultraGridColumn4.Header.Appearance = appearance41;
            ultraGridColumn4.Header.Fixed = true;
            ultraGridColumn4.Header.VisiblePosition = 2;
            ultraGridColumn4.RowLayoutColumnInfo.OriginX = 5;
            ultraGridColumn4.RowLayoutColumnInfo.OriginY = 2;
            ultraGridColumn4.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(150, 16);
            ultraGridColumn4.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 24);
            ultraGridColumn4.RowLayoutColumnInfo.SpanX = 1;
            ultraGridColumn4.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn4.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn4.Width = 130;
            ultraGridColumn5.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn5.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn5.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance42.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn5.CellAppearance = appearance42;
            resources.ApplyResources(appearance43, "appearance43");
            appearance43.ForceApplyResources = "";
            ultraGridColumn5.Header.Appearance = appearance43;
            ultraGridColumn5.Header.Fixed = true;
            ultraGridColumn5.Header.VisiblePosition = 3;
            ultraGridColumn5.RowLayoutColumnInfo.OriginX = 9;
            ultraGridColumn5.RowLayoutColumnInfo.OriginY = 2;
            ultraGridColumn5.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(183, 16);
            ultraGridColumn5.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 24);
            ultraGridColumn5.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn5.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn5.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn5.Width = 128;
            ultraGridColumn6.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn6.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn6.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.None;
            ultraGridColumn6.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance44.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn6.CellAppearance = appearance44;
            ultraGridColumn6.CellMultiLine = Infragistics.Win.DefaultableBoolean.False;
            resources.ApplyResources(appearance45, "appearance45");
            appearance45.ForceApplyResources = "";
            ultraGridColumn6.Header.Appearance = appearance45;
            ultraGridColumn6.Header.Fixed = true;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn6.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.LabelOnly;
            ultraGridColumn6.RowLayoutColumnInfo.OriginX = 0;
            ultraGridColumn6.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn6.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(653, 0);
            ultraGridColumn6.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(0, 24);
            ultraGridColumn6.RowLayoutColumnInfo.SpanX = 11;
            ultraGridColumn6.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn6.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6});
            ultraGridBand1.GroupHeadersVisible = false;
            ultraGridBand1.RowLayoutStyle = Infragistics.Win.UltraWinGrid.RowLayoutStyle.GroupLayout;
            this.tblGeneralInfo.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.tblGeneralInfo.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.tblGeneralInfo.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.tblGeneralInfo.DisplayLayout.GroupByBox.Hidden = true;
            this.tblGeneralInfo.DisplayLayout.MaxColScrollRegions = 1;
            this.tblGeneralInfo.DisplayLayout.MaxRowScrollRegions = 1;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tblGeneralInfo.DisplayLayout.Override.ActiveCellAppearance = appearance13;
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
            appearance14.BackColor = System.Drawing.SystemColors.Window;
            this.tblGeneralInfo.DisplayLayout.Override.CardAreaAppearance = appearance14;
            appearance15.BorderColor = System.Drawing.Color.Silver;
            appearance15.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.tblGeneralInfo.DisplayLayout.Override.CellAppearance = appearance15;
            this.tblGeneralInfo.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.tblGeneralInfo.DisplayLayout.Override.CellPadding = 0;
            this.tblGeneralInfo.DisplayLayout.Override.FixedRowSortOrder = Infragistics.Win.UltraWinGrid.FixedRowSortOrder.Sorted;
            appearance16.BackColor = System.Drawing.SystemColors.Control;
            appearance16.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance16.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance16.BorderColor = System.Drawing.SystemColors.Window;
            this.tblGeneralInfo.DisplayLayout.Override.GroupByRowAppearance = appearance16;
            resources.ApplyResources(appearance18.FontData, "appearance18.FontData");
            resources.ApplyResources(appearance18, "appearance18");
            appearance18.ForceApplyResources = "FontData|";
            this.tblGeneralInfo.DisplayLayout.Override.HeaderAppearance = appearance18;
            this.tblGeneralInfo.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.tblGeneralInfo.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.tblGeneralInfo.DisplayLayout.Override.NullText = resources.GetString("resource.NullText");
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            appearance19.BorderColor = System.Drawing.Color.Silver;
            this.tblGeneralInfo.DisplayLayout.Override.RowAppearance = appearance19;
            this.tblGeneralInfo.DisplayLayout.Override.RowFilterAction = Infragistics.Win.UltraWinGrid.RowFilterAction.DisableFilteredOutRows;
            this.tblGeneralInfo.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.tblGeneralInfo.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.tblGeneralInfo.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.tblGeneralInfo.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tblGeneralInfo.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tblGeneralInfo.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.None;
            appearance20.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tblGeneralInfo.DisplayLayout.Override.TemplateAddRowAppearance = appearance20;
            this.tblGeneralInfo.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.tblGeneralInfo.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.tblGeneralInfo.DisplayLayout.UseFixedHeaders = true;
            this.tblGeneralInfo.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.tblGeneralInfo, "tblGeneralInfo");
            this.tblGeneralInfo.Name = "tblGeneralInfo";
            this.tblGeneralInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyDown);
            this.tblGeneralInfo.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.tblGeneralInfo_InitializeLayout);
            this.tblGeneralInfo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyUp);
            this.tblGeneralInfo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tblGeneralInfo_MouseMove);
            // 
            // splitTraceInfo
            // 
            resources.ApplyResources(this.splitTraceInfo, "splitTraceInfo");
            this.splitTraceInfo.Name = "splitTraceInfo";
            this.splitTraceInfo.TabStop = false;
            // 
            // deleteEventToolStripMenuItem1
            // 
            this.deleteEventToolStripMenuItem1.Name = "deleteEventToolStripMenuItem1";
            resources.ApplyResources(this.deleteEventToolStripMenuItem1, "deleteEventToolStripMenuItem1");
            this.deleteEventToolStripMenuItem1.Click += new System.EventHandler(this.deleteEventToolStripMenuItem_Click);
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
            // editEventToolStripMenuItem
            // 
            this.editEventToolStripMenuItem.Name = "editEventToolStripMenuItem";
            resources.ApplyResources(this.editEventToolStripMenuItem, "editEventToolStripMenuItem");
            this.editEventToolStripMenuItem.Click += new System.EventHandler(this.editEventToolStripMenuItem_Click);
            // 
            // contextMenuEventTable
            // 
            this.contextMenuEventTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editEventToolStripMenuItem,
            this.deleteEventToolStripMenuItem1,
            this.showDetaiToolStripMenuItem});
            this.contextMenuEventTable.Name = "contextMenuEventTable";
            this.contextMenuEventTable.ShowCheckMargin = true;
            this.contextMenuEventTable.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuEventTable, "contextMenuEventTable");
            // 
            // showDetaiToolStripMenuItem
            // 
            this.showDetaiToolStripMenuItem.Name = "showDetaiToolStripMenuItem";
            resources.ApplyResources(this.showDetaiToolStripMenuItem, "showDetaiToolStripMenuItem");
            this.showDetaiToolStripMenuItem.Click += new System.EventHandler(this.showDetaiToolStripMenuItem_Click);
            // 
            // tblEvents
            // 
            this.tblEvents.ContextMenuStrip = this.contextMenuEventTable;
            this.tblEvents.DataSource = this.dataSourceEvents;
            appearance62.BackColor = System.Drawing.SystemColors.Window;
            appearance62.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.tblEvents.DisplayLayout.Appearance = appearance62;
            this.tblEvents.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn26.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance46, "appearance46");
            appearance46.ForceApplyResources = "";
            ultraGridColumn26.Header.Appearance = appearance46;
            ultraGridColumn26.Header.VisiblePosition = 1;
            ultraGridColumn26.LockedWidth = true;
            ultraGridColumn26.ProportionalResize = true;
            ultraGridColumn26.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn26.RowLayoutColumnInfo.OriginX = 2;
            ultraGridColumn26.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn26.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(30, 14);
            ultraGridColumn26.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 53);
            ultraGridColumn26.RowLayoutColumnInfo.SpanX = 3;
            ultraGridColumn26.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn27.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn27.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn27.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn27.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(ultraGridColumn27, "ultraGridColumn27");
            resources.ApplyResources(appearance47, "appearance47");
            appearance47.ForceApplyResources = "";
            ultraGridColumn27.Header.Appearance = appearance47;
            ultraGridColumn27.Header.VisiblePosition = 0;
            ultraGridColumn27.LockedWidth = true;
            ultraGridColumn27.ProportionalResize = true;
            ultraGridColumn27.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn27.RowLayoutColumnInfo.OriginX = 19;
            ultraGridColumn27.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn27.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(47, 14);
            ultraGridColumn27.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(15, 31);
            ultraGridColumn27.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn27.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn27.ForceApplyResources = "";
            ultraGridColumn28.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn28.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn28.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn28.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(ultraGridColumn28, "ultraGridColumn28");
            resources.ApplyResources(appearance49, "appearance49");
            appearance49.ForceApplyResources = "";
            ultraGridColumn28.Header.Appearance = appearance49;
            ultraGridColumn28.Header.VisiblePosition = 2;
            ultraGridColumn28.LockedWidth = true;
            ultraGridColumn28.ProportionalResize = true;
            ultraGridColumn28.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn28.RowLayoutColumnInfo.OriginX = 21;
            ultraGridColumn28.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn28.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(52, 14);
            ultraGridColumn28.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            ultraGridColumn28.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn28.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn28.ForceApplyResources = "";
            ultraGridColumn29.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn29.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn29.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn29.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance50, "appearance50");
            appearance50.ForceApplyResources = "";
            ultraGridColumn29.Header.Appearance = appearance50;
            ultraGridColumn29.Header.VisiblePosition = 3;
            ultraGridColumn29.LockedWidth = true;
            ultraGridColumn29.ProportionalResize = true;
            ultraGridColumn29.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn29.RowLayoutColumnInfo.OriginX = 0;
            ultraGridColumn29.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn29.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(32, 28);
            ultraGridColumn29.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(16, 31);
            ultraGridColumn29.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn29.RowLayoutColumnInfo.SpanY = 3;
            appearance51.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn30.CellAppearance = appearance51;
            ultraGridColumn30.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            ultraGridColumn30.Header.VisiblePosition = 10;
            ultraGridColumn30.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn30.RowLayoutColumnInfo.AllowLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn30.RowLayoutColumnInfo.OriginX = 25;
            ultraGridColumn30.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn30.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(23, 14);
            ultraGridColumn30.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(0, 31);
            ultraGridColumn30.RowLayoutColumnInfo.SpanX = 1;
            ultraGridColumn30.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn31.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn31.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn31.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn31.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance52, "appearance52");
            appearance52.ForceApplyResources = "";
            ultraGridColumn31.Header.Appearance = appearance52;
            ultraGridColumn31.Header.VisiblePosition = 5;
            ultraGridColumn31.LockedWidth = true;
            ultraGridColumn31.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn31.RowLayoutColumnInfo.OriginX = 23;
            ultraGridColumn31.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn31.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(73, 14);
            ultraGridColumn31.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            ultraGridColumn31.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn31.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn32.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn32.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn32.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn32.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance53, "appearance53");
            appearance53.ForceApplyResources = "";
            ultraGridColumn32.Header.Appearance = appearance53;
            ultraGridColumn32.Header.VisiblePosition = 4;
            ultraGridColumn32.LockedWidth = true;
            ultraGridColumn32.ProportionalResize = true;
            ultraGridColumn32.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn32.RowLayoutColumnInfo.OriginX = 26;
            ultraGridColumn32.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn32.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(88, 14);
            ultraGridColumn32.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            ultraGridColumn32.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn32.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn33.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn33.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn33.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn33.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(ultraGridColumn33, "ultraGridColumn33");
            resources.ApplyResources(appearance54, "appearance54");
            appearance54.ForceApplyResources = "";
            ultraGridColumn33.Header.Appearance = appearance54;
            ultraGridColumn33.Header.VisiblePosition = 6;
            ultraGridColumn33.LockedWidth = true;
            ultraGridColumn33.ProportionalResize = true;
            ultraGridColumn33.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn33.RowLayoutColumnInfo.OriginX = 28;
            ultraGridColumn33.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn33.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(87, 14);
            ultraGridColumn33.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            ultraGridColumn33.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn33.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn33.ForceApplyResources = "";
            ultraGridColumn34.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn34.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn34.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn34.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(ultraGridColumn34, "ultraGridColumn34");
            resources.ApplyResources(appearance55, "appearance55");
            appearance55.ForceApplyResources = "";
            ultraGridColumn34.Header.Appearance = appearance55;
            ultraGridColumn34.Header.VisiblePosition = 7;
            ultraGridColumn34.LockedWidth = true;
            ultraGridColumn34.ProportionalResize = true;
            ultraGridColumn34.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn34.RowLayoutColumnInfo.OriginX = 30;
            ultraGridColumn34.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn34.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(68, 14);
            ultraGridColumn34.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            ultraGridColumn34.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn34.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn34.ForceApplyResources = "";
            ultraGridColumn35.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn35.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn35.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn35.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(ultraGridColumn35, "ultraGridColumn35");
            resources.ApplyResources(appearance56, "appearance56");
            appearance56.ForceApplyResources = "";
            ultraGridColumn35.Header.Appearance = appearance56;
            ultraGridColumn35.Header.VisiblePosition = 8;
            ultraGridColumn35.LockedWidth = true;
            ultraGridColumn35.ProportionalResize = true;
            ultraGridColumn35.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn35.RowLayoutColumnInfo.OriginX = 32;
            ultraGridColumn35.RowLayoutColumnInfo.OriginY = 1;
            ultraGridColumn35.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(44, 14);
            ultraGridColumn35.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(14, 31);
            ultraGridColumn35.RowLayoutColumnInfo.SpanX = 3;
            ultraGridColumn35.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn35.ForceApplyResources = "";
            ultraGridColumn36.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance57, "appearance57");
            appearance57.ForceApplyResources = "";
            ultraGridColumn36.Header.Appearance = appearance57;
            ultraGridColumn36.Header.VisiblePosition = 9;
            ultraGridColumn36.LockedWidth = true;
            ultraGridColumn36.ProportionalResize = true;
            ultraGridColumn36.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn36.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.Left;
            ultraGridColumn36.RowLayoutColumnInfo.OriginX = 2;
            ultraGridColumn36.RowLayoutColumnInfo.OriginY = 2;
            ultraGridColumn36.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(512, 14);
            ultraGridColumn36.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(99, 0);
            ultraGridColumn36.RowLayoutColumnInfo.SpanX = 33;
            ultraGridColumn36.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn37.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn37.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn37.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn37.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance58, "appearance58");
            appearance58.ForceApplyResources = "";
            ultraGridColumn37.Header.Appearance = appearance58;
            ultraGridColumn37.Header.VisiblePosition = 11;
            ultraGridColumn37.ProportionalResize = true;
            ultraGridColumn37.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            ultraGridColumn37.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.LabelOnly;
            ultraGridColumn37.RowLayoutColumnInfo.LabelSpan = 2;
            ultraGridColumn37.RowLayoutColumnInfo.OriginX = 19;
            ultraGridColumn37.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn37.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(99, 0);
            ultraGridColumn37.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(0, 21);
            ultraGridColumn37.RowLayoutColumnInfo.SpanX = 4;
            ultraGridColumn37.RowLayoutColumnInfo.SpanY = 1;
            ultraGridColumn38.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn38.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn38.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            ultraGridColumn38.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(appearance59, "appearance59");
            appearance59.ForceApplyResources = "";
            ultraGridColumn38.Header.Appearance = appearance59;
            ultraGridColumn38.Header.VisiblePosition = 12;
            ultraGridColumn38.ProportionalResize = true;
            ultraGridColumn38.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.LabelOnly;
            ultraGridColumn38.RowLayoutColumnInfo.OriginX = 23;
            ultraGridColumn38.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn38.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(383, 0);
            ultraGridColumn38.RowLayoutColumnInfo.PreferredLabelSize = new System.Drawing.Size(330, 22);
            ultraGridColumn38.RowLayoutColumnInfo.SpanX = 12;
            ultraGridColumn38.RowLayoutColumnInfo.SpanY = 1;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn26,
            ultraGridColumn27,
            ultraGridColumn28,
            ultraGridColumn29,
            ultraGridColumn30,
            ultraGridColumn31,
            ultraGridColumn32,
            ultraGridColumn33,
            ultraGridColumn34,
            ultraGridColumn35,
            ultraGridColumn36,
            ultraGridColumn37,
            ultraGridColumn38});
            ultraGridBand2.Header.Caption = resources.GetString("resource.Caption");
            ultraGridBand2.RowLayoutStyle = Infragistics.Win.UltraWinGrid.RowLayoutStyle.GroupLayout;
            this.tblEvents.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.tblEvents.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.tblEvents.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.tblEvents.DisplayLayout.ColScrollRegions.Add(colScrollRegion1);
            this.tblEvents.DisplayLayout.ColScrollRegions.Add(colScrollRegion2);
            this.tblEvents.DisplayLayout.ColScrollRegions.Add(colScrollRegion3);
            appearance63.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance63.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance63.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance63.BorderColor = System.Drawing.SystemColors.Window;
            this.tblEvents.DisplayLayout.GroupByBox.Appearance = appearance63;
            appearance64.ForeColor = System.Drawing.SystemColors.GrayText;
            this.tblEvents.DisplayLayout.GroupByBox.BandLabelAppearance = appearance64;
            this.tblEvents.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance65.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance65.BackColor2 = System.Drawing.SystemColors.Control;
            appearance65.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance65.ForeColor = System.Drawing.SystemColors.GrayText;
            this.tblEvents.DisplayLayout.GroupByBox.PromptAppearance = appearance65;
            this.tblEvents.DisplayLayout.MaxColScrollRegions = 1;
            this.tblEvents.DisplayLayout.MaxRowScrollRegions = 1;
            this.tblEvents.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.tblEvents.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance66.BackColor = System.Drawing.SystemColors.Window;
            this.tblEvents.DisplayLayout.Override.CardAreaAppearance = appearance66;
            appearance67.BorderColor = System.Drawing.Color.DimGray;
            appearance67.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.tblEvents.DisplayLayout.Override.CellAppearance = appearance67;
            this.tblEvents.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.tblEvents.DisplayLayout.Override.CellPadding = 0;
            this.tblEvents.DisplayLayout.Override.FixedRowIndicator = Infragistics.Win.UltraWinGrid.FixedRowIndicator.None;
            resources.ApplyResources(appearance124.FontData, "appearance124.FontData");
            resources.ApplyResources(appearance124, "appearance124");
            appearance124.ForceApplyResources = "FontData|";
            this.tblEvents.DisplayLayout.Override.HeaderAppearance = appearance124;
            this.tblEvents.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.tblEvents.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.tblEvents.DisplayLayout.Override.MaxSelectedRows = 1;
            this.tblEvents.DisplayLayout.Override.NullText = resources.GetString("resource.NullText1");
            appearance68.BackColor = System.Drawing.SystemColors.Window;
            appearance68.BorderColor = System.Drawing.Color.DimGray;
            this.tblEvents.DisplayLayout.Override.RowAppearance = appearance68;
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
            this.tblEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ultraGrid1_MouseDown);
            this.tblEvents.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyDown);
            this.tblEvents.Resize += new System.EventHandler(this.ultraGrid1_Resize);
            this.tblEvents.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyUp);
            this.tblEvents.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange);
            this.tblEvents.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tblEvents_MouseMove);
            // 
            // dataSourceEvents
            // 
            this.dataSourceEvents.Band.AllowAdd = Infragistics.Win.DefaultableBoolean.False;
            this.dataSourceEvents.Band.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn6.DataType = typeof(int);
            ultraDataColumn6.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn7.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn8.DataType = typeof(double);
            ultraDataColumn8.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn9.DataType = typeof(System.Drawing.Bitmap);
            ultraDataColumn9.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn10.DataType = typeof(System.Drawing.Bitmap);
            ultraDataColumn11.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn12.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn13.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn14.DataType = typeof(double);
            ultraDataColumn14.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn15.DataType = typeof(double);
            ultraDataColumn15.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn16.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.dataSourceEvents.Band.Columns.AddRange(new object[] {
            ultraDataColumn6,
            ultraDataColumn7,
            ultraDataColumn8,
            ultraDataColumn9,
            ultraDataColumn10,
            ultraDataColumn11,
            ultraDataColumn12,
            ultraDataColumn13,
            ultraDataColumn14,
            ultraDataColumn15,
            ultraDataColumn16});
            this.dataSourceEvents.Band.Key = "EventTable";
            // 
            // pnlEvents
            // 
            this.pnlEvents.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlEvents.Controls.Add(this.tblEvents);
            this.pnlEvents.Controls.Add(this.tblGeneralInfo);
            resources.ApplyResources(this.pnlEvents, "pnlEvents");
            this.pnlEvents.Name = "pnlEvents";
            // 
            // lblDatapoint
            // 
            resources.ApplyResources(this.lblDatapoint, "lblDatapoint");
            this.lblDatapoint.Name = "lblDatapoint";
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
            this.tabPage1.UseVisualStyleBackColor = true;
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
            this.pnlData.Controls.Add(this.jrcDisplay);
            resources.ApplyResources(this.pnlData, "pnlData");
            this.pnlData.MinimumSize = new System.Drawing.Size(225, 0);
            this.pnlData.Name = "pnlData";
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
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Enter += new System.EventHandler(this.tabControl1_Enter);
            // 
            // tabPage3
            // 
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Controls.Add(this.txtModule);
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Controls.Add(this.txtSoftwareVer);
            this.tabPage3.Controls.Add(this.label2);
            this.tabPage3.Controls.Add(this.txtCalDate);
            this.tabPage3.Controls.Add(this.label3);
            this.tabPage3.Controls.Add(this.txtSN);
            this.tabPage3.Controls.Add(this.label4);
            this.tabPage3.Controls.Add(this.label5);
            this.tabPage3.Controls.Add(this.txtSupplier);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // txtModule
            // 
            resources.ApplyResources(this.txtModule, "txtModule");
            this.txtModule.Name = "txtModule";
            this.txtModule.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtSoftwareVer
            // 
            resources.ApplyResources(this.txtSoftwareVer, "txtSoftwareVer");
            this.txtSoftwareVer.Name = "txtSoftwareVer";
            this.txtSoftwareVer.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtCalDate
            // 
            resources.ApplyResources(this.txtCalDate, "txtCalDate");
            this.txtCalDate.Name = "txtCalDate";
            this.txtCalDate.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtSN
            // 
            resources.ApplyResources(this.txtSN, "txtSN");
            this.txtSN.Name = "txtSN";
            this.txtSN.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            this.label5.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtSupplier
            // 
            resources.ApplyResources(this.txtSupplier, "txtSupplier");
            this.txtSupplier.Name = "txtSupplier";
            this.txtSupplier.ReadOnly = true;
            // 
            // jrcDisplay
            // 
            this.jrcDisplay.Cable = "A1";
            resources.ApplyResources(this.jrcDisplay, "jrcDisplay");
            this.jrcDisplay.Job = "Job1";
            this.jrcDisplay.Name = "jrcDisplay";
            this.jrcDisplay.Route = "End1 -> End2";
            // 
            // toolTipManager
            // 
            this.toolTipManager.AutomaticDelay = 0;
            this.toolTipManager.IsBalloon = true;
            // 
            // focusTimer
            // 
            this.focusTimer.Tick += new System.EventHandler(this.focusTimer_Tick);
            // 
            // TraceNetControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlGraph);
            this.Controls.Add(this.splitEventTable);
            this.Controls.Add(this.splitTraceInfo);
            this.Controls.Add(this.pnlEvents);
            this.Controls.Add(this.pnlData);
            this.Name = "TraceNetControl";
            resources.ApplyResources(this, "$this");
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TraceNetControl_KeyDown);
            this.pnlGraph.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControlTraces)).EndInit();
            this.tabControlTraces.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceGeneralInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblGeneralInfo)).EndInit();
            this.contextMenuEventTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tblEvents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceEvents)).EndInit();
            this.pnlEvents.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.pnlData.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
