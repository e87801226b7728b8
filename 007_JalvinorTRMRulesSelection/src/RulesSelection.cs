/*
 * Grades a cable's optical test readings against the selected cabling and application rules and
 * shows the results in a two-level grid: one row per fiber, with one child row per wavelength and
 * direction. LoadData sets the cable and loads the rule library. LoadRules then fills the two rule
 * lists and calls TestCable. TestCable rebuilds the DataSet through InitializeResults, fills it
 * from the report items and grades each reading through SetResult, which stores shared status
 * bitmaps in columns keyed by rule key. Clicking a cell explains its grade; right-clicking the
 * Connections or Splices cell offers fiber editing. SaveDataAs writes the selected rules back into
 * the report before saving it.
 */
namespace Jalvinor.TRM.RulesSelection {
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Jalvinor.CF;
using Jalvinor.CF.AutoTest.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.AppSettings;
using Rule = Jalvinor.CF.TestData.Rule;

public class RulesSelection : System.Windows.Forms.UserControl {
    /// <summary>
    /// Table and column names, used both as DataTable/DataColumn names and as grid column keys.
    /// Rule result columns are keyed by rule key in the same tables, so a rule key equal to one of
    /// these names would be skipped by the Contains checks in LoadStandardsColumns and
    /// LoadApplicationColumns.
    /// </summary>
    const string FIBERS_TABLE = "Fibers";
    const string MEASUREMENTS_TABLE = "Wavelengths";
    const string ORL_TABLE = "ORL";
    const string FIBER_COL = "Fiber";
    const string CONNECTIONS_COL = "Connections";
    const string SPLICES_COL = "Splices";
    const string WAVELENGTH_COL = "Wavelength";
    const string LOSS_COL = "Loss";
    const string POWER_COL = "Power";
    const string DIRECTION_COL = "Direction";
    const string LENGTH_COL = "Length";
    const string REFERENCE_COL = "Reference";
    const string OPMITEM_COL = "OPMItem";
    const string LOSSAZ_COL = "LossAZ";
    const string LOSSZA_COL = "LossZA";
    const string AVGLOSS_COL = "AvgLoss";
    const string ORLAZ_COL = "ORLAZ";
    const string ORLZA_COL = "ORLZA";

    private System.ComponentModel.IContainer components;

    private Infragistics.Win.UltraWinGrid.UltraGrid grdResults;
    private System.Windows.Forms.TextBox txtDetails;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label5;
    private RulesListControl CablingStandards;
    private RulesListControl ApplicationStandards;
    private System.Windows.Forms.Button btnExpandAll;
    private System.Windows.Forms.CheckBox chkHideUnselected;
    private System.Windows.Forms.CheckBox chkOmitInapplicable;
    private System.Windows.Forms.Panel pnlCabling;
    private System.Windows.Forms.Panel pnlApplication;
    private System.Windows.Forms.Panel pnlResults;
    private System.Windows.Forms.Panel pnlDetails;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.Splitter splitter3;
    private System.Windows.Forms.Splitter splitter4;
    private System.Windows.Forms.ContextMenuStrip contextMenu;
    private System.Windows.Forms.ToolStripMenuItem editFiberToolStripMenuItem;
    private System.Windows.Forms.Button btnSelectAll;
    private System.Windows.Forms.Button btnApplyRules;

    /// <summary>
    /// Replaced on every InitializeResults call. It holds the Fibers parent table, the Wavelengths
    /// child table related to it by fiber number, and the unrelated ORL table.
    /// </summary>
    private System.Data.DataSet mDataset = new System.Data.DataSet();

    /// <summary>
    /// Shared status images. Grading compares cell values to these by reference (GetState,
    /// SetResult), so cells must hold these exact instances, not copies. They are assigned only in
    /// the Load handler and stay null before that or in design mode.
    /// </summary>
    private static System.Drawing.Bitmap mPassBitmap;
    private static System.Drawing.Bitmap mFailBitmap;
    private static System.Drawing.Bitmap mMarginalBitmap;
    private static System.Drawing.Bitmap mNABitmap;

    /// <summary>
    /// Editable rules found on this cable's report items, keyed by rule key. LoadRules rebuilds it,
    /// and GetRule searches it after the supported standards.
    /// </summary>
    private Dictionary<string, Rule> mlUserRules = new Dictionary<string, Rule>();

    /// <summary>
    /// Fiber modes present on the cable. They decide which rules LoadRules offers, and both are
    /// forced true when no item gives either mode.
    /// </summary>
    private bool mbHasSinglemode = false;
    private bool mbHasMultimode = false;
    private bool mbDataChanged = false;

    /// <summary>
    /// Cable being shown. It is null until LoadData and again after Clear; most members dereference
    /// it without a check, so LoadData must come first.
    /// </summary>
    private CableItem mCI = null;
    /// <summary>
    /// Guards TestCable against re-entry while it rebuilds the grid.
    /// </summary>
    private bool mbTestRunning = false;

    public RulesSelection() {
        InitializeComponent();
        // Starts the button text at the Select All resource, because btnSelectAll_Click decides
        // what to do by comparing this text.
        btnSelectAll.Text = Properties.Resources.btnTextSelectAll;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RulesSelection));
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            this.grdResults = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.txtDetails = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btnExpandAll = new System.Windows.Forms.Button();
            this.chkHideUnselected = new System.Windows.Forms.CheckBox();
            this.chkOmitInapplicable = new System.Windows.Forms.CheckBox();
            this.pnlCabling = new System.Windows.Forms.Panel();
            this.CablingStandards = new Jalvinor.TRM.RulesSelection.RulesListControl();
            this.pnlApplication = new System.Windows.Forms.Panel();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.ApplicationStandards = new Jalvinor.TRM.RulesSelection.RulesListControl();
            this.pnlResults = new System.Windows.Forms.Panel();
            this.btnApplyRules = new System.Windows.Forms.Button();
            this.pnlDetails = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.splitter4 = new System.Windows.Forms.Splitter();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editFiberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.grdResults)).BeginInit();
            this.pnlCabling.SuspendLayout();
            this.pnlApplication.SuspendLayout();
            this.pnlResults.SuspendLayout();
            this.pnlDetails.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdResults
            // 
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.grdResults.DisplayLayout.Appearance = appearance2;
            this.grdResults.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.grdResults.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grdResults.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance3.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance3.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance3.BorderColor = System.Drawing.SystemColors.Window;
            this.grdResults.DisplayLayout.GroupByBox.Appearance = appearance3;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdResults.DisplayLayout.GroupByBox.BandLabelAppearance = appearance4;
            this.grdResults.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance5.BackColor2 = System.Drawing.SystemColors.Control;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdResults.DisplayLayout.GroupByBox.PromptAppearance = appearance5;
            this.grdResults.DisplayLayout.MaxColScrollRegions = 1;
            this.grdResults.DisplayLayout.MaxRowScrollRegions = 1;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grdResults.DisplayLayout.Override.ActiveCellAppearance = appearance6;
            appearance7.BackColor = System.Drawing.SystemColors.Highlight;
            appearance7.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grdResults.DisplayLayout.Override.ActiveRowAppearance = appearance7;
            this.grdResults.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.grdResults.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this.grdResults.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.grdResults.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdResults.DisplayLayout.Override.AllowGroupMoving = Infragistics.Win.UltraWinGrid.AllowGroupMoving.NotAllowed;
            this.grdResults.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.None;
            this.grdResults.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdResults.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grdResults.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            this.grdResults.DisplayLayout.Override.CardAreaAppearance = appearance8;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            appearance9.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.grdResults.DisplayLayout.Override.CellAppearance = appearance9;
            this.grdResults.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.grdResults.DisplayLayout.Override.CellPadding = 0;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.grdResults.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            resources.ApplyResources(appearance11, "appearance11");
            this.grdResults.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.grdResults.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdResults.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance12.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            this.grdResults.DisplayLayout.Override.RowAppearance = appearance12;
            this.grdResults.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance13.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grdResults.DisplayLayout.Override.TemplateAddRowAppearance = appearance13;
            this.grdResults.DisplayLayout.Override.WrapHeaderText = Infragistics.Win.DefaultableBoolean.True;
            this.grdResults.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.grdResults.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            resources.ApplyResources(this.grdResults, "grdResults");
            this.grdResults.Name = "grdResults";
            this.grdResults.MouseDown += new System.Windows.Forms.MouseEventHandler(this.results_MouseDown);
            // 
            // txtDetails
            // 
            resources.ApplyResources(this.txtDetails, "txtDetails");
            this.txtDetails.Name = "txtDetails";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // btnExpandAll
            // 
            resources.ApplyResources(this.btnExpandAll, "btnExpandAll");
            this.btnExpandAll.Name = "btnExpandAll";
            this.btnExpandAll.UseVisualStyleBackColor = true;
            this.btnExpandAll.Click += new System.EventHandler(this.btnExpandAll_Click);
            // 
            // chkHideUnselected
            // 
            resources.ApplyResources(this.chkHideUnselected, "chkHideUnselected");
            this.chkHideUnselected.Name = "chkHideUnselected";
            this.chkHideUnselected.UseVisualStyleBackColor = true;
            this.chkHideUnselected.CheckedChanged += new System.EventHandler(this.chkHideUnselected_CheckedChanged);
            // 
            // chkOmitInapplicable
            // 
            resources.ApplyResources(this.chkOmitInapplicable, "chkOmitInapplicable");
            this.chkOmitInapplicable.Name = "chkOmitInapplicable";
            this.chkOmitInapplicable.UseVisualStyleBackColor = true;
            this.chkOmitInapplicable.CheckedChanged += new System.EventHandler(this.chkOmitInapplicable_CheckedChanged);
            // 
            // pnlCabling
            // 
            this.pnlCabling.Controls.Add(this.CablingStandards);
            this.pnlCabling.Controls.Add(this.label2);
            resources.ApplyResources(this.pnlCabling, "pnlCabling");
            this.pnlCabling.Name = "pnlCabling";
            // 
            // CablingStandards
            // 
            resources.ApplyResources(this.CablingStandards, "CablingStandards");
            this.CablingStandards.Name = "CablingStandards";
            this.CablingStandards.CheckboxChanged += new System.Windows.Forms.MouseEventHandler(this.CablingStandards_CheckboxChanged);
            this.CablingStandards.RuleSelect += new System.Windows.Forms.MouseEventHandler(this.CablingStandards_RuleSelect);
            // 
            // pnlApplication
            // 
            this.pnlApplication.Controls.Add(this.btnSelectAll);
            this.pnlApplication.Controls.Add(this.chkHideUnselected);
            this.pnlApplication.Controls.Add(this.chkOmitInapplicable);
            this.pnlApplication.Controls.Add(this.ApplicationStandards);
            this.pnlApplication.Controls.Add(this.label3);
            resources.ApplyResources(this.pnlApplication, "pnlApplication");
            this.pnlApplication.Name = "pnlApplication";
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // ApplicationStandards
            // 
            resources.ApplyResources(this.ApplicationStandards, "ApplicationStandards");
            this.ApplicationStandards.Name = "ApplicationStandards";
            this.ApplicationStandards.CheckboxChanged += new System.Windows.Forms.MouseEventHandler(this.ApplicationStandards_CheckboxChanged);
            this.ApplicationStandards.RuleSelect += new System.Windows.Forms.MouseEventHandler(this.ApplicationStandards_RuleSelect);
            // 
            // pnlResults
            // 
            this.pnlResults.Controls.Add(this.btnApplyRules);
            this.pnlResults.Controls.Add(this.grdResults);
            this.pnlResults.Controls.Add(this.btnExpandAll);
            this.pnlResults.Controls.Add(this.label4);
            resources.ApplyResources(this.pnlResults, "pnlResults");
            this.pnlResults.Name = "pnlResults";
            // 
            // btnApplyRules
            // 
            resources.ApplyResources(this.btnApplyRules, "btnApplyRules");
            this.btnApplyRules.Name = "btnApplyRules";
            this.btnApplyRules.UseVisualStyleBackColor = true;
            this.btnApplyRules.Click += new System.EventHandler(this.btnApplyRules_Click);
            // 
            // pnlDetails
            // 
            this.pnlDetails.Controls.Add(this.txtDetails);
            this.pnlDetails.Controls.Add(this.label5);
            resources.ApplyResources(this.pnlDetails, "pnlDetails");
            this.pnlDetails.Name = "pnlDetails";
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // splitter3
            // 
            this.splitter3.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitter3, "splitter3");
            this.splitter3.Name = "splitter3";
            this.splitter3.TabStop = false;
            // 
            // splitter4
            // 
            this.splitter4.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitter4, "splitter4");
            this.splitter4.Name = "splitter4";
            this.splitter4.TabStop = false;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editFiberToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            resources.ApplyResources(this.contextMenu, "contextMenu");
            // 
            // editFiberToolStripMenuItem
            // 
            this.editFiberToolStripMenuItem.Name = "editFiberToolStripMenuItem";
            resources.ApplyResources(this.editFiberToolStripMenuItem, "editFiberToolStripMenuItem");
            this.editFiberToolStripMenuItem.Click += new System.EventHandler(this.editFiberToolStripMenuItem_Click);
            // 
            // RulesSelection
            // 
            this.Controls.Add(this.pnlResults);
            this.Controls.Add(this.splitter4);
            this.Controls.Add(this.splitter3);
            this.Controls.Add(this.pnlApplication);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlDetails);
            this.Controls.Add(this.pnlCabling);
            this.Name = "RulesSelection";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.RulesSelection_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdResults)).EndInit();
            this.pnlCabling.ResumeLayout(false);
            this.pnlCabling.PerformLayout();
            this.pnlApplication.ResumeLayout(false);
            this.pnlApplication.PerformLayout();
            this.pnlResults.ResumeLayout(false);
            this.pnlResults.PerformLayout();
            this.pnlDetails.ResumeLayout(false);
            this.pnlDetails.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Set true by rule-selection handlers; reset by LoadData, Clear and SaveDataAs.
    /// </summary>
    public bool DataChanged {
        get { return mbDataChanged; }
        set { mbDataChanged = value; }
    }

    public JobClass Job {
        get { return mCI.Report.Job; }
    }

    /// <summary>
    /// Accepts any rule unless the report's main model name starts with "C" (case-insensitive). In
    /// that case only rules whose Version is greater than 1.0.0 pass; for example, version 1.0.0 is
    /// rejected and 1.0.1 is accepted.
    /// </summary>
    private bool CheckRuleVersion(Rule rule, OPMReport oPMReport) {
        bool bCheckOK = true;
        string report = mCI.Report.MainModel.ToUpper();
        if (report.StartsWith("C")) {
            bCheckOK = (rule.Version > new Version("1.0.0"));
        }
        return bCheckOK;
    }

    /// <summary>
    /// Maps a status image back to its state by reference identity. The NA image, null, or any
    /// other image gives UnknownThreshold.
    /// </summary>
    private ThresholdStates GetState (Image img) {
        if (img == mPassBitmap) { return ThresholdStates.Pass; }
        if (img == mFailBitmap) { return ThresholdStates.Fail; }
        if (img == mMarginalBitmap) { return ThresholdStates.Marginal; }
        return ThresholdStates.NotApplicable;
    }

    /// <summary>
    /// Builds empty tables whose rule columns come only from the currently selected list items, so
    /// it must run again after any change in selection. The relation is added before DataSource is
    /// set so that the grid creates Bands[1] for the child table; the hidden-column lines that
    /// follow depend on that band existing. The ORL table is added to the DataSet but not bound
    /// here.
    /// </summary>
    private void InitializeResults () {
        grdResults.DataSource = null;
        mDataset = new System.Data.DataSet();

        DataTable table = new DataTable(FIBERS_TABLE);
        DataTable childTable = new DataTable(MEASUREMENTS_TABLE);
        DataTable orlTable = new DataTable(ORL_TABLE);

        DataColumn dataColumn = table.Columns.Add(FIBER_COL);
        dataColumn.DataType = typeof(int);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.FiberColHeader;
        dataColumn = table.Columns.Add(LENGTH_COL);
        dataColumn.Caption = string.Format(Jalvinor.TRM.RulesSelection.Properties.Resources.LengthColHeader, Distance.UnitsAbbrev(TRMRegistry.DistanceUnits));
        dataColumn = table.Columns.Add(CONNECTIONS_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.ConnectionColHeader;
        dataColumn = table.Columns.Add(SPLICES_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.SplicesColHeader;
        
        // One Bitmap column per selected cabling rule, then per selected application rule, each
        // keyed by rule key and captioned with the rule name.
        LoadStandardsColumns(table.Columns);
        LoadApplicationColumns(table.Columns);

        mDataset.Tables.Add(table);

        dataColumn = childTable.Columns.Add(FIBER_COL);
        dataColumn.DataType = typeof(int);       
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.FiberColHeader;

        dataColumn = childTable.Columns.Add(WAVELENGTH_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.WavelengthColHeader;        
        dataColumn.DataType = typeof(int);
       
        dataColumn = childTable.Columns.Add(DIRECTION_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.DirectionColHeader;

        dataColumn = childTable.Columns.Add(LENGTH_COL);
        dataColumn.Caption = string.Format(Jalvinor.TRM.RulesSelection.Properties.Resources.LengthColHeader, Distance.UnitsAbbrev(TRMRegistry.DistanceUnits));

        dataColumn = childTable.Columns.Add(LOSS_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.LossColHeader;
        
        dataColumn = childTable.Columns.Add(POWER_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.PowerColHeader;
        
        dataColumn = childTable.Columns.Add(REFERENCE_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.ReferenceColHeader;

        // Holds the index of the report item behind each child row; results_MouseDown reads it to
        // find the OPMItem.
        childTable.Columns.Add(OPMITEM_COL);

        LoadStandardsColumns(childTable.Columns);
        LoadApplicationColumns(childTable.Columns);

        mDataset.Tables.Add(childTable);

        mDataset.Relations.Add(new System.Data.DataRelation("Children",
            mDataset.Tables[FIBERS_TABLE].Columns[FIBER_COL],
            mDataset.Tables[MEASUREMENTS_TABLE].Columns[FIBER_COL]));

        grdResults.DataSource = table;
        grdResults.DisplayLayout.Bands[1].Columns[FIBER_COL].Hidden = true;
        grdResults.DisplayLayout.Bands[1].Columns[LENGTH_COL].Hidden = true;
        grdResults.DisplayLayout.Bands[1].Columns[REFERENCE_COL].Hidden = true;
        grdResults.DisplayLayout.Bands[1].Columns[OPMITEM_COL].Hidden = true;

        dataColumn = orlTable.Columns.Add(FIBER_COL);
        dataColumn.DataType = typeof(int);       
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.FiberColHeader;

        dataColumn = orlTable.Columns.Add(WAVELENGTH_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.WavelengthColHeader;        
        dataColumn.DataType = typeof(int);

        dataColumn = orlTable.Columns.Add(LOSSAZ_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.LossAZColHeader;

        dataColumn = orlTable.Columns.Add(LOSSZA_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.LossZAColHeader;

        dataColumn = orlTable.Columns.Add(AVGLOSS_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.AvgLossColHeader;

        dataColumn = orlTable.Columns.Add(ORLAZ_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.ORLAZColHeader;

        dataColumn = orlTable.Columns.Add(ORLZA_COL);
        dataColumn.Caption = Jalvinor.TRM.RulesSelection.Properties.Resources.ORLZAColHeader;

        orlTable.Columns.Add(OPMITEM_COL);
        mDataset.Tables.Add(orlTable);
    }

    /// <summary>
    /// Looks in the built-in standards first, so a user rule with the same key as a supported
    /// standard is never returned. Returns null for any other key, including the fixed column
    /// names; results_MouseDown uses that to tell rule columns from data columns.
    /// </summary>
    private Rule GetRule(string sRuleKey) {
        Rule rule;

        if (ATStandards.SupportedStandards.ContainsKey(sRuleKey)) {
            rule = ATStandards.SupportedStandards[sRuleKey];
        } else if (mlUserRules.ContainsKey(sRuleKey)) {
            rule = mlUserRules[sRuleKey];
        } else {
            rule = null;
        }

        return rule;
    }

    /// <summary>
    /// Rebuilds both rule lists for the current cable. It first scans the cable's items for the
    /// longest valid length, the fiber types present, the fiber modes and the rule keys already
    /// attached. It then offers each supported standard that passes the filters below, adds and
    /// optionally saves user rules, and finally re-grades the cable. mCI must be set before this is
    /// called.
    /// </summary>
    public void LoadRules() {
        this.mbHasSinglemode = false;
        this.mbHasMultimode = false;
        List<FiberTypeActual> alFiberTypes = new List<FiberTypeActual>();
        List<string> alFiberRules = new List<string>();                
        mlUserRules.Clear();        
        // Stays at Single.MinValue when no item has a valid length; the filter below treats that
        // value as "no length known" and does not drop any rule on length.
        float fMaxLength = Single.MinValue;

        #region search for existing rules
        for (int i = 0; i < mCI.Report.Items.Count; i++) {
            OPMItem item = mCI.Report.Items[i];
            if (item.CableID == mCI.Cable.CableID) {
                if ((item.FiberItem.LengthMeasurement != null) && item.FiberItem.LengthMeasurement.IsValid) {
                    fMaxLength = Math.Max(fMaxLength,item.FiberItem.Length.GetInUnits(DistanceUnitTypes.Kilometers));
                }
                if (!alFiberTypes.Contains(item.FiberItem.FiberTypeActualInfo.FTA)) {
                    alFiberTypes.Add(item.FiberItem.FiberTypeActualInfo.FTA);
                }
                // A fiber of unknown type is classified by wavelength: above 1305 it counts as
                // singlemode and below 1305 as multimode. For example, 1310 sets mbHasSinglemode
                // and 850 sets mbHasMultimode, while exactly 1305 sets neither.
                mbHasSinglemode |= (item.FiberItem.FiberType == FiberTypes.Singlemode) || ((item.FiberItem.FiberType == FiberTypes.None) && (item.WaveLength > 1305));
                mbHasMultimode |= (item.FiberItem.FiberType == FiberTypes.Multimode) || ((item.FiberItem.FiberType == FiberTypes.None) && (item.WaveLength < 1305));
                for (int j = 0; j < item.Rules.Count; j++) {
                    if (!alFiberRules.Contains(item.Rules[j].Key)) {
                        alFiberRules.Add(item.Rules[j].Key);
                    }
                    // An editable rule attached to the item is looked up in the job's rule table
                    // by key, when that table holds the key.
                    if (item.Rules[j].IsEditable && !mlUserRules.ContainsKey(item.Rules[j].Key) && mCI.Report.Job.Rules.ContainsKey(item.Rules[j].Key)) {
                        mlUserRules.Add(item.Rules[j].Key, mCI.Report.Job.Rules[item.Rules[j].Key]);
                    }
                    // Need to do this so we can save user edited rule to disk and include in cabling standards
                    if (mCI.Report.Job.Rules.ContainsKey(item.Rules[j].Key)) {
                        if (mCI.Report.Job.Rules[item.Rules[j].Key].IsEditable && !mlUserRules.ContainsKey(item.Rules[j].Key)) {
                            mlUserRules.Add(item.Rules[j].Key, mCI.Report.Job.Rules[item.Rules[j].Key]);
                        }
                    }
                }
            }
        }

        // If no fibers OPM measurements, display all rules
        if (!mbHasSinglemode && !mbHasMultimode) {
            this.mbHasSinglemode = true;
            this.mbHasMultimode = true;
        }
        #endregion

        CablingStandards.Clear();
        ApplicationStandards.Clear();

        // Walks the standards category by category in RuleCatKeys order, which fixes the order in
        // which items are added to the lists.
        foreach (string sh in ATStandards.RuleCatKeys.Keys) {
            List<string> li = ATStandards.RuleCatKeys[sh];
            string sItem = string.Empty;
            for (int h = 0; h < li.Count; h++) {
                sItem = li[h];
                if (ATStandards.SupportedStandards.ContainsKey(sItem)) {
                    Rule r = ATStandards.SupportedStandards[sItem];
                    if (r != null) {
                        if (CheckRuleVersion(r, mCI.Report)) {
                            // With Omit Inapplicable checked, an application standard is kept only
                            // if no length is known or the longest measured length is within the
                            // rule's length threshold (both in kilometers). Cabling standards
                            // always pass this test. For example, a 0.3 km fiber drops an
                            // application rule whose threshold is 0.275 km.
                            if (!chkOmitInapplicable.Checked || (fMaxLength <= Single.MinValue) || (fMaxLength <= r.LengthThreshold.GetInUnits(DistanceUnitTypes.Kilometers)) || (r.StandardsType != ATStandardsTypes.Application)) {
                                // With Hide Unselected checked, only application standards already
                                // attached to some item stay; cabling standards are always kept.
                                if (!chkHideUnselected.Checked || alFiberRules.Contains(r.Key) || r.StandardsType != ATStandardsTypes.Application) {
                                    if (mbHasSinglemode && (r.FiberType == FiberTypes.Singlemode)) {
                                        AddRuleItem(r, alFiberRules);
                                    }
                                    if (mbHasMultimode && (r.FiberType == FiberTypes.Multimode)) {
                                        if (r.IsCabling) {
                                            AddRuleItem(r, alFiberRules);
                                        } else {
                                            // Multimode application rules are matched against each
                                            // fiber type found on the cable, so AddRuleItem can be
                                            // called once for every type that matches. An
                                            // Undefined fiber type matches any rule that reaches
                                            // this test.
                                            for (int i = 0; i < alFiberTypes.Count; i++) {
                                                if (!chkOmitInapplicable.Checked || (r.SpecificFiberType == alFiberTypes[i])) {
                                                    if (r.Is50um && FiberTypeActualInfo.Is50_125um(alFiberTypes[i])) {
                                                        AddRuleItem(r, alFiberRules);
                                                    } else if (r.Is625um && FiberTypeActualInfo.Is62_5_125um(alFiberTypes[i])) {
                                                        AddRuleItem(r, alFiberRules);
                                                    } else if (r.IsLO && FiberTypeActualInfo.IsLaserOptimized(alFiberTypes[i])) {
                                                        AddRuleItem(r, alFiberRules);
                                                    } else if (alFiberTypes[i] == FiberTypeActual.None) {
                                                        AddRuleItem(r, alFiberRules);
                                                    }                                                                                                        
                                                }                                                
                                            }
                                        }                                        
                                    }                                                                             
                                }
                            }
                        }
                    }                            
                }
            }            
        }

        // The "SaveNewRules" setting decides whether user rules are written to the Rules folder
        // next to the executable. "Prompt" asks once, at the first user rule that has no file yet;
        // the choice is stored. Answering anything other than Yes stores the selection but skips
        // saving during this load.
        string sNewRuleSetting = SettingsBase.GetItem("SaveNewRules", "Prompt").ToString();
        if (sNewRuleSetting == "Prompt") {
            foreach (string s in mlUserRules.Keys) {
                Rule rule = mlUserRules[s];
                string sRuleDirectory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Rules");
                string sPath = Path.Combine(sRuleDirectory, ATStandards.CreateFilename(rule));
                if (!File.Exists(sPath)) {
                    SaveRulesPrompt prompt = new SaveRulesPrompt();
                    if (prompt.ShowDialog() == DialogResult.Yes) {
                        sNewRuleSetting = prompt.Selection;
                        SettingsBase.SetItem("SaveNewRules", sNewRuleSetting);
                    } else {
                        sNewRuleSetting = prompt.Selection;
                        SettingsBase.SetItem("SaveNewRules", sNewRuleSetting);
                        sNewRuleSetting = "Never";
                    }
                    prompt.Dispose();
                    break;
                }
            }
        }
        // Every user rule is listed, whatever the setting. A rule of Unknown type is marked as
        // SavedRule first, and that change is made on the shared Rule object.
        foreach (string s1 in mlUserRules.Keys) {
            Rule rule = mlUserRules[s1];
            if (rule.RuleType == ATRulesTypes.None) {
                rule.RuleType = ATRulesTypes.User;
            }
            AddRuleItem(rule, alFiberRules);
            if (sNewRuleSetting !="Never") {
                SaveRule(rule);
            }
        }

        // The lists are refreshed before TestCable and updated after it, so the second pass runs
        // once grading has set each RuleItem's Result.
        CablingStandards.RefreshGrid();
        ApplicationStandards.RefreshGrid();

        TestCable();

        CablingStandards.UpdateGrid();
        ApplicationStandards.UpdateGrid();
    }

    /// <summary>
    /// Writes an editable rule to the Rules folder next to the executable, using the file name from
    /// ATStandards.CreateFilename. An existing file is truncated and overwritten. Any exception
    /// while writing is caught and dropped, and the stream is closed in finally in every case.
    /// Non-editable rules return at once.
    /// </summary>
    private void SaveRule(Rule rule) {
        if (!rule.IsEditable) { return; }
        Stream stream = null;

        bool bSaveOK = true;
        try {
            string sFolder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Rules");
            string sPath = Path.Combine(sFolder, ATStandards.CreateFilename(rule));
            if (bSaveOK || !File.Exists(sPath)) {
                FileInfo fi = new FileInfo(sPath);
                stream = fi.Exists ? fi.Open(FileMode.Truncate) : fi.Create();
                Jalvinor.CF.IO.OPM.Fbx.RuleFormatProvider p = new Jalvinor.CF.IO.OPM.Fbx.RuleFormatProvider();
                p.Save(rule, stream, false);
            }
        } catch (Exception) { } finally {
            if (stream != null) {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Editable rules go to the application list when their StandardsType is ApplicationStandard
    /// and to the cabling list otherwise. Non-editable rules go only to the list matching their
    /// type exactly, so one that is neither type is not added.
    /// </summary>
    private void AddRuleItem(Rule rule, List<string> lstFiberRules) {
        if (rule.IsEditable) {
            RuleItem item = new RuleItem(rule);
            if (item.Rule.StandardsType == ATStandardsTypes.Application) {
                ApplicationStandards.Add(item, lstFiberRules);
            } else {
                CablingStandards.Add(item, lstFiberRules);
            }
            return;
        }
        if (rule.StandardsType == ATStandardsTypes.Application) {
            RuleItem item = new RuleItem(rule);
            ApplicationStandards.Add(item, lstFiberRules);
        } else if (rule.StandardsType == ATStandardsTypes.Cabling) {
            RuleItem item = new RuleItem(rule);
            CablingStandards.Add(item, lstFiberRules);
        }
    }

    /// <summary>
    /// Linear search for an item with the same rule key; returns true on the first match.
    /// </summary>
    private bool CheckForExisting (CheckedListBox.ObjectCollection items, RuleItem item) {
        for (int i = 0; i < items.Count; i++) {
            if (((RuleItem)items[i]).Rule.Key == item.Rule.Key) {
                return true;
            }
        }
        return false;
    }

    private void LoadStandardsColumns(DataColumnCollection dataColumnCollection) {
        for (int i = 0; i < CablingStandards.Items.Count; i++) {
            if (CablingStandards.Items[i].Selected) {
                if (!dataColumnCollection.Contains(CablingStandards.Items[i].Rule.Key)) {
                    DataColumn newColumn = dataColumnCollection.Add(CablingStandards.Items[i].Rule.Key);
                    newColumn.Caption = CablingStandards.Items[i].Rule.Name;
                    newColumn.DataType = typeof(System.Drawing.Bitmap);
                }
            }
        }
    }

    /// <summary>
    /// Loads the rule library from the Rules folder next to the executable, but only when no
    /// standards are loaded yet. UpdateRules clears the standards first to force a reload.
    /// </summary>
    private void LoadStandardsRules() {
        if (ATStandards.SupportedStandards.Count == 0) {
            // first check for a Rules directory and load rules from there
            string sDirectory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Rules");
            ATStandards.LoadRules(sDirectory);
        }
    }

    private void LoadApplicationColumns(DataColumnCollection dataColumnCollection) {
        for (int i = 0; i < ApplicationStandards.Items.Count; i++) {
            if (ApplicationStandards.Items[i].Selected) {
                if (!dataColumnCollection.Contains(ApplicationStandards.Items[i].Rule.Key)) {
                    DataColumn newColumn = dataColumnCollection.Add(ApplicationStandards.Items[i].Rule.Key);
                    newColumn.Caption = ApplicationStandards.Items[i].Rule.Name;
                    newColumn.DataType = typeof(System.Drawing.Bitmap);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds and grades the whole grid for the current cable. Rule controls are disabled while
    /// it runs. Each report item of this cable updates its fiber row: length items set the length
    /// text, power items add a child row and are graded by every selected rule, and every item also
    /// updates the ORL row for its fiber and wavelength. Returns at once when a run is in progress
    /// or there is no cable or report.
    /// </summary>
    private void TestCable() {
        if (mbTestRunning || (mCI == null) || (mCI.Report == null)) { return; }
        txtDetails.Text = string.Empty;
        ApplicationStandards.Enabled = false;
        CablingStandards.Enabled = false;
        btnSelectAll.Enabled = false;
        chkHideUnselected.Enabled = false;
        chkOmitInapplicable.Enabled = false;
        btnExpandAll.Enabled = false;
        btnApplyRules.Visible = false;
        pnlCabling.Visible = true;
        pnlApplication.Visible = true;
        pnlDetails.Visible = true;
        splitter1.Visible = true;
        splitter3.Visible = true;
        splitter4.Visible = true;
        mbTestRunning = true;
        bool useLoss = false;
        bool useLength = false;
        try {
            InitializeResults();
           
            List<int> fiberNumbers = new List<int>();
            // Job.Rules is emptied and refilled below with the rules applied to each power
            // reading, so after the run it reflects the current selection.
            mCI.Report.Job.Rules.Clear();
            for (int i = 0; i < mCI.Report.Items.Count; i++) {
                OPMItem item = mCI.Report.Items[i];
                if (item.CableID == mCI.Cable.CableID) {
                    if (item.FiberItem.Length != null) {
                        item.FiberItem.Length.DistanceUnits = TRMRegistry.DistanceUnits;
                    }
                    DataRow row = null;
                    for (int r = 0; r < mDataset.Tables[FIBERS_TABLE].Rows.Count; r++) {
                        if (Convert.ToInt32(mDataset.Tables[FIBERS_TABLE].Rows[r][FIBER_COL]) == item.FiberNumber) {
                            row = mDataset.Tables[FIBERS_TABLE].Rows[r];
                            break;
                        }
                    }
                    // A new fiber row starts with the NA image in every selected rule column;
                    // SetResult then replaces it with the worst child grade.
                    if (row == null) {                        
                        row = mDataset.Tables[FIBERS_TABLE].NewRow();
                        for (int i1 = 0; i1 < CablingStandards.Items.Count; i1++) {
                            if (CablingStandards.Items[i1].Selected) {
                                row[CablingStandards.Items[i1].Rule.Key] = mNABitmap;
                            }
                        }
                        for (int i2 = 0; i2 < ApplicationStandards.Items.Count; i2++) {
                            if (ApplicationStandards.Items[i2].Selected) {
                                row[ApplicationStandards.Items[i2].Rule.Key] = mNABitmap;
                            }
                        }
                        mDataset.Tables[FIBERS_TABLE].Rows.Add(row);                      
                    }
                    row[FIBER_COL] = item.FiberNumber;
                    row[CONNECTIONS_COL] = item.FiberItem.NumberOfConnections.ToString();    
                    row[SPLICES_COL] = item.FiberItem.NumberOfSplices.ToString();
                    
                    // Length text keeps at most two decimals: for example, 1.234 becomes "1.23",
                    // while 1.5 and 2 are left as they are. The unit abbreviation is appended.
                    // Child rows created earlier for this fiber receive the same text, because
                    // readings and the length item can come in any order.
                    if (item.MeasurementType == MeasurementType.LengthMeasurement) {
                        if (Jalvinor.CF.TestData.MeasurementBase.IsValidReading(item.Value)) {
                            useLength = true;
                            float f = item.FiberItem.Length.GetInUnits(TRMRegistry.DistanceUnits);
                            string s = f.ToString();
                            int indx = s.IndexOf(".");
                            if (indx > 0) {
                                if (s.Length - indx > 2) {
                                    s = f.ToString("0.00");
                                }
                            }
                            row[LENGTH_COL] = s + " " + item.FiberItem.Length.DistanceUnitsAbbrev;
                        } else {
                            row[LENGTH_COL] = string.Empty;
                        }                        
                        for (int y = 0; y < mDataset.Tables[MEASUREMENTS_TABLE].Rows.Count; y++) {
                            DataRow r = mDataset.Tables[MEASUREMENTS_TABLE].Rows[y];
                            if (r[FIBER_COL].ToString() == row[FIBER_COL].ToString()) {
                                r[LENGTH_COL] = row[LENGTH_COL];
                            }                            
                        }                        
                    } else if (item.MeasurementType == MeasurementType.PowerMeasurement) {
                        // One child row per power reading. Power and Loss are both filled, and the
                        // grid later shows only one of them depending on whether any reading had a
                        // valid reference.
                        DataRow childRow = mDataset.Tables[MEASUREMENTS_TABLE].NewRow();
                        mDataset.Tables[MEASUREMENTS_TABLE].Rows.Add(childRow);
                        childRow[FIBER_COL] = item.FiberItem.FiberNumber;                        
                        childRow[WAVELENGTH_COL] = item.WaveLength.ToString();
                        childRow[DIRECTION_COL] = item.IsAZ ? Properties.Resources.End1ToEnd2 : Properties.Resources.End2ToEnd1;
                        childRow[POWER_COL] = General.FormatPowerMeasurement(item.Value, item.Reference, false, "0.00");
                        childRow[LOSS_COL] = General.FormatPowerMeasurement(item.Value, item.Reference, true, "0.00");
                        if (Jalvinor.CF.TestData.MeasurementBase.IsValidReading(item.Reference)) {
                            useLoss = true;
                        }
                        childRow[REFERENCE_COL] = Jalvinor.CF.TestData.MeasurementBase.IsValidReading(item.Reference) ? item.Reference.ToString("0.00") : Properties.Resources.txtNA;
                        // Stores the report index, not the item, so results_MouseDown can index
                        // mCI.Report.Items.
                        childRow[OPMITEM_COL] = i.ToString();

                        if (row[LENGTH_COL].ToString().Length > 0) {
                            childRow[LENGTH_COL] = row[LENGTH_COL]; 
                        }

                        // Only the first power item seen for each fiber number has its Rules list
                        // cleared during this run; SetResult then adds one RuleInfo per selected
                        // rule.
                        if (!fiberNumbers.Contains(item.FiberNumber)) {
                            fiberNumbers.Add(item.FiberNumber);
                            item.Rules.Clear();
                        }
                        
                        RuleList al = new RuleList();

                        // Application rules are graded first and collected in al, because cabling
                        // rules of ApplicationLength type take their length limit from the
                        // shortest of these.
                        for (int r = 0; r < ApplicationStandards.Items.Count; r++) {
                            if (ApplicationStandards.Items[r].Selected) {                                
                                mCI.Report.Job.Rules.Add(ApplicationStandards.Items[r].Rule);
                                SetResult(ApplicationStandards.Items[r], item, ref childRow, ref row);
                                al.Add(ApplicationStandards.Items[r].Rule);
                            }
                        }

                        for (int r = 0; r < CablingStandards.Items.Count; r++) {
                            if (CablingStandards.Items[r].Selected) {

                                if (CablingStandards.Items[r].Rule.LengthThresholdType == LengthThresholdTypes.Application) {
                                    Distance d = RuleList.GetMinimumApplicationLength(al);
                                    // This overwrites LengthThreshold on the shared Rule object,
                                    // so it changes again whenever the selected application rules
                                    // change.
                                    CablingStandards.Items[r].Rule.LengthThreshold = d;
                                }

                                mCI.Report.Job.Rules.Add(CablingStandards.Items[r].Rule);

                                SetResult(CablingStandards.Items[r], item, ref childRow, ref row);
                            }
                        }
                    }

                    #region add ORL data
                    // ORL rows are keyed by fiber and wavelength. Power values fill the loss
                    // columns and OpticalReturnLoss values fill the ORL columns, each in the
                    // column for its direction. Unlike the child table, this OPMItem column stores
                    // the item object itself.
                    row = null;
                    for (int o = 0; o < mDataset.Tables[ORL_TABLE].Rows.Count; o++) {
                        DataRow r = mDataset.Tables[ORL_TABLE].Rows[o];
                        if (Convert.ToInt32(r[FIBER_COL]) == item.FiberNumber) {
                            if (Convert.ToInt32(r[WAVELENGTH_COL]) == item.WaveLength) {
                                row = r;
                                break;
                            }
                        }
                    }
                    if (row == null) {
                        row = mDataset.Tables[ORL_TABLE].NewRow();
                        mDataset.Tables[ORL_TABLE].Rows.Add(row);
                        row[FIBER_COL] = item.FiberNumber;
                        row[WAVELENGTH_COL] = item.WaveLength;
                        row[OPMITEM_COL] = item;
                    }

                    if (item.MeasurementType == MeasurementType.PowerMeasurement) {
                        if (item.IsAZ) {
                            row[LOSSAZ_COL] = item.Value.ToString("0.00");                                                                
                        } else {                                
                            row[LOSSZA_COL] = item.Value.ToString("0.00");                                
                        }
                    } else if (item.MeasurementType == MeasurementType.ORLMeasurement) {
                        if (item.IsAZ) {
                            row[ORLAZ_COL] = item.Value.ToString("0.00");
                        } else {
                            row[ORLZA_COL] = item.Value.ToString("0.00");
                        }
                    }
                    #endregion
                }
            }

            // With no valid length anywhere, the grid is rebound to the flat Wavelengths table
            // (now band 0), sorted by fiber then wavelength. The rule panels are then hidden and
            // the Apply Rules button is shown below. Otherwise the identifying columns of both
            // bands are fixed so they stay in view while rule columns scroll.
            if (!useLength) {
                this.grdResults.DisplayLayout.Bands[0].Columns[LENGTH_COL].Hidden = !useLength;
                this.grdResults.DataSource = mDataset.Tables[MEASUREMENTS_TABLE];
                grdResults.DisplayLayout.Bands[0].Columns[FIBER_COL].Hidden = false;
                grdResults.DisplayLayout.Bands[0].Columns[LENGTH_COL].Hidden = true;
                grdResults.DisplayLayout.Bands[0].Columns[REFERENCE_COL].Hidden = true;
                grdResults.DisplayLayout.Bands[0].Columns[OPMITEM_COL].Hidden = true;
                grdResults.DisplayLayout.Bands[0].Columns[POWER_COL].Hidden = useLoss;
                grdResults.DisplayLayout.Bands[0].Columns[LOSS_COL].Hidden = !useLoss;
                grdResults.DisplayLayout.Bands[0].SortedColumns.Clear();
                grdResults.DisplayLayout.Bands[0].SortedColumns.Add(grdResults.DisplayLayout.Bands[0].Columns[FIBER_COL], false);
                grdResults.DisplayLayout.Bands[0].SortedColumns.Add(grdResults.DisplayLayout.Bands[0].Columns[WAVELENGTH_COL], false);
            } else {
                grdResults.DisplayLayout.UseFixedHeaders = true;
                grdResults.DisplayLayout.Override.FixedHeaderIndicator = FixedHeaderIndicator.Button;

                grdResults.DisplayLayout.Bands[0].Columns[FIBER_COL].Header.Fixed = true;
                grdResults.DisplayLayout.Bands[0].Columns[LENGTH_COL].Header.Fixed = true;
                grdResults.DisplayLayout.Bands[0].Columns[CONNECTIONS_COL].Header.Fixed = true;
                grdResults.DisplayLayout.Bands[0].Columns[SPLICES_COL].Header.Fixed = true;
                grdResults.DisplayLayout.Bands[1].Columns[WAVELENGTH_COL].Header.Fixed = true;
                grdResults.DisplayLayout.Bands[1].Columns[DIRECTION_COL].Header.Fixed = true;                
                grdResults.DisplayLayout.Bands[1].Columns[LOSS_COL].Header.Fixed = true;
                grdResults.DisplayLayout.Bands[1].SortedColumns.Add(grdResults.DisplayLayout.Bands[1].Columns[WAVELENGTH_COL], false);
                grdResults.DisplayLayout.Bands[1].Columns[POWER_COL].Hidden = useLoss;
                grdResults.DisplayLayout.Bands[1].Columns[LOSS_COL].Hidden = !useLoss;
            }

            SizeColumns();
            ApplicationStandards.Enabled = useLength;
            CablingStandards.Enabled = useLength;
            btnSelectAll.Enabled = useLength;
            chkHideUnselected.Enabled = useLength;
            chkOmitInapplicable.Enabled = useLength;
            btnExpandAll.Enabled = useLength;
            btnApplyRules.Visible = !useLength;
            pnlCabling.Visible = useLength;
            pnlApplication.Visible = useLength;
            pnlDetails.Visible = useLength;
            splitter1.Visible = useLength;
            splitter3.Visible = useLength;
            splitter4.Visible = useLength;
        } finally {
            mbTestRunning = false;
        }

        // Runs after the try block, so the ORL view replaces the flat view only when there is no
        // length data and the report has ORL data. Average loss is the mean of the two directions
        // when both exist, or the single value otherwise. For example, AZ "0.40" and ZA "0.60"
        // give "0.50".
        if (!useLength && mCI.Report.ContainsORLData) {
            bool hasAZ = false;
            bool hasZA = false;
            for (int o = 0; o < mDataset.Tables[ORL_TABLE].Rows.Count; o++) {
                DataRow r = mDataset.Tables[ORL_TABLE].Rows[o];
                string sAZ = r[LOSSAZ_COL].ToString();
                string sZA = r[LOSSZA_COL].ToString();
                hasAZ |= (sAZ.Length > 0);
                hasZA |= (sZA.Length > 0);
                if ((sAZ.Length > 0) && (sZA.Length > 0)) {
                    double fTemp = Convert.ToDouble(sAZ);
                    fTemp += Convert.ToDouble(sZA);
                    fTemp = fTemp / 2.0;
                    r[AVGLOSS_COL] = fTemp.ToString("0.00");                    
                } else if (sAZ.Length > 0) {
                    r[AVGLOSS_COL] = r[LOSSAZ_COL];
                } else if (sZA.Length > 0) {
                    r[AVGLOSS_COL] = r[LOSSZA_COL];
                }            
            }
            this.grdResults.DataSource = mDataset.Tables[ORL_TABLE];            
        }
    }

    /// <summary>
    /// Grades one power reading against one rule and merges the grade into the fiber row. The
    /// threshold map must contain the key for this reading's wavelength and direction, or the
    /// indexer throws. A failed length check turns any known loss grade into Fail. An
    /// UnknownThreshold grade records the RuleInfo but leaves both rows unchanged.
    /// </summary>
    private void SetResult(RuleItem ruleItem, OPMItem item, ref DataRow childRow, ref DataRow row) {
        Dictionary<string, ThresholdStates> thresholds = ruleItem.Rule.CheckAllPowerMeasurements(item.FiberItem);
        ThresholdStates lengthState = ruleItem.Rule.GetLengthThreshState(item.FiberItem);
        // The direction is read back from the Direction cell text, which TestCable fills from
        // the End1ToEnd2/End2ToEnd1 resources.
        TestDirections direction = (childRow[DIRECTION_COL].ToString() == Properties.Resources.End1ToEnd2) ? TestDirections.AToZ : TestDirections.ZToA;
        string sKey = PowerMeasurement.MakeKey(Int32.Parse(childRow[WAVELENGTH_COL].ToString()), direction);
        ThresholdStates tsState = thresholds[sKey];                        
        RuleInfo ri = new RuleInfo(ruleItem.Rule.Name, ruleItem.Rule.FiberType, ruleItem.Rule.CheckStatus(item.FiberItem));
        ri.RulesType = ruleItem.Rule.RuleType;
        item.Rules.Add(ri);
        if (tsState != ThresholdStates.NotApplicable) {
            if (lengthState == ThresholdStates.Fail) {
                tsState = ThresholdStates.Fail;
            }
            Image imgState = GetImage(tsState);
            Image currentState = mNABitmap;
            if (row[ruleItem.Rule.Key] != DBNull.Value) {
                currentState = (Image)row[ruleItem.Rule.Key];                
            }
            childRow[ruleItem.Rule.Key] = imgState;
            // The fiber row keeps the worst grade. NA or Pass takes the new grade. Marginal
            // becomes Fail only on a Fail and otherwise stays Marginal. Fail never changes. For
            // example, child grades Pass, Marginal, Pass, Fail give Pass, Marginal, Marginal,
            // Fail.
            if ((currentState == mPassBitmap) || (currentState == mNABitmap)) {
                currentState = imgState;
            } else if (currentState == mMarginalBitmap) {
                if (tsState == ThresholdStates.Fail) {
                    currentState = mFailBitmap;
                } else if (tsState == ThresholdStates.Pass) {
                    currentState = mMarginalBitmap; 
                }
            } else if (currentState == mFailBitmap) {
                currentState = mFailBitmap;
            }
            row[ruleItem.Rule.Key] = currentState;

            ThresholdStates result = GetState(currentState);
            // Once a rule item's Result is Fail, later readings cannot change it; otherwise it
            // follows the latest merged fiber grade.
            if (ruleItem.Result != ThresholdStates.Fail) {
                ruleItem.Result = result;
            }
        }
    }

    /// <summary>
    /// Runs only when the grid has two bands (the hierarchical view). The Direction column is kept
    /// at least 80 pixels wide. The narrower of the two bands' leading column sets is then widened
    /// so both end at the same x position; for example, parent 300 and child 260 add 40 to the
    /// child Loss column.
    /// </summary>
    private void SizeColumns()
    {
        if (grdResults.DisplayLayout.Bands.Count > 1)
        {
            grdResults.DisplayLayout.Bands[0].Columns[FIBER_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[0].Columns[LENGTH_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[0].Columns[CONNECTIONS_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[0].Columns[SPLICES_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[1].Columns[FIBER_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[1].Columns[WAVELENGTH_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[1].Columns[DIRECTION_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[1].Columns[LOSS_COL].PerformAutoResize();
            grdResults.DisplayLayout.Bands[1].Columns[DIRECTION_COL].Width = Math.Max(grdResults.DisplayLayout.Bands[1].Columns[DIRECTION_COL].Width, 80);

            int parentColumnsWidth = grdResults.DisplayLayout.Bands[0].Columns[FIBER_COL].Width;
            parentColumnsWidth += grdResults.DisplayLayout.Bands[0].Columns[LENGTH_COL].Width;
            parentColumnsWidth += grdResults.DisplayLayout.Bands[0].Columns[CONNECTIONS_COL].Width;
            parentColumnsWidth += grdResults.DisplayLayout.Bands[0].Columns[SPLICES_COL].Width;

            int childColumnsWidth = grdResults.DisplayLayout.Bands[1].Columns[FIBER_COL].Width;
            childColumnsWidth += grdResults.DisplayLayout.Bands[1].Columns[WAVELENGTH_COL].Width;
            childColumnsWidth += grdResults.DisplayLayout.Bands[1].Columns[DIRECTION_COL].Width;
            childColumnsWidth += grdResults.DisplayLayout.Bands[1].Columns[LOSS_COL].Width;
            childColumnsWidth += grdResults.DisplayLayout.Bands[1].IndentationGroupByRowResolved;
            
            if (parentColumnsWidth > childColumnsWidth) {
                grdResults.DisplayLayout.Bands[1].Columns[LOSS_COL].Width += parentColumnsWidth - childColumnsWidth;
            } else {
                grdResults.DisplayLayout.Bands[0].Columns[SPLICES_COL].Width += childColumnsWidth - parentColumnsWidth;
            }
        }
    }

    /// <summary>
    /// Drops the cable and empties the lists. The grid is rebuilt with no rule columns because
    /// nothing is selected after the lists are cleared.
    /// </summary>
    public void Clear () {
        this.DataChanged = false;
        mCI = null;
        CablingStandards.Clear();
        ApplicationStandards.Clear();
        InitializeResults();
    }

    public void LoadData(CableItem ci) {
        mCI = ci;
        this.DataChanged = false;
        btnExpandAll.Text = Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextExpand;

        LoadStandardsRules();
        LoadRules();
    }

    public void SaveData(string sFileName) {
        SaveDataAs(sFileName, sFileName);
    }

    /// <summary>
    /// Accepts only a file name ending in ".atd" (case-insensitive); otherwise it shows a message
    /// and saves nothing. Every report item, not only this cable's, has its Rules rebuilt from the
    /// selected rules. Empty operator names are filled from the report. Each RuleInfo is also
    /// pushed to every cable of every route in the job.
    /// </summary>
    public void SaveDataAs(string sOldFileName, string sFileName) {
        if (Path.GetExtension(sFileName).ToLower() != ".atd") {
            MessageBox.Show(Properties.Resources.Incorrect_Extension);
            return;
        }
        ClearCableRules(mCI.Report.Job);
        for (int f = 0; f < mCI.Report.Items.Count; f++) {
            OPMItem item = mCI.Report.Items[f];
            if (item.FiberItem.Operator1.Length == 0) {
                item.FiberItem.Operator1 = mCI.Report.Operator1;
            }
            if (item.FiberItem.Operator2.Length == 0) {
                item.FiberItem.Operator2 = mCI.Report.Operator2;
            }
            item.Rules.Clear();

            for (int i = 0; i < CablingStandards.Items.Count; i++) {
                if (CablingStandards.Items[i].Selected) {
                    RuleItem ruleItem = CablingStandards.Items[i];
                    RuleInfo ruleInfo = new RuleInfo(ruleItem.Rule.Name, ruleItem.Rule.FiberType, ruleItem.Rule.CheckStatus(item.FiberItem));
                    item.Rules.Add(ruleInfo);
                    UpdateCableRules(mCI.Report.Job, ruleInfo);
                }
            }
            for (int i = 0; i < ApplicationStandards.Items.Count; i++) {
                if (ApplicationStandards.Items[i].Selected) {
                    RuleItem ruleItem = ApplicationStandards.Items[i];
                    RuleInfo ruleInfo = new RuleInfo(ruleItem.Rule.Name, ruleItem.Rule.FiberType, ruleItem.Rule.CheckStatus(item.FiberItem));
                    item.Rules.Add(ruleInfo);
                    UpdateCableRules(mCI.Report.Job, ruleInfo);
                }
            }
        }
        // Rebuilds the report's rule collections from the selection: all selected rules go to
        // Job.Rules, editable ones to UserRules, and the rest to CablingRules or ApplicationRules
        // by the list they came from.
        mCI.Report.Job.Rules.Clear();
        mCI.Report.UserRules.Clear();
        mCI.Report.CablingRules.Clear();
        mCI.Report.ApplicationRules.Clear();
        for (int i = 0; i < CablingStandards.Items.Count; i++) {
            if (CablingStandards.Items[i].Selected) {
                RuleItem ruleItem = CablingStandards.Items[i];
                mCI.Report.Job.Rules.Add(ruleItem.Rule);
                if (ruleItem.Rule.IsEditable) {
                    mCI.Report.UserRules.Add(ruleItem.Rule);
                } else {
                    mCI.Report.CablingRules.Add(ruleItem.Rule);
                }
            }
        }
        mCI.Report.ApplicationRules.Clear();
        for (int i = 0; i < ApplicationStandards.Items.Count; i++) {
            if (ApplicationStandards.Items[i].Selected) {
                RuleItem ruleItem = ApplicationStandards.Items[i];
                mCI.Report.Job.Rules.Add(ruleItem.Rule);
                if (ruleItem.Rule.IsEditable) {
                    mCI.Report.UserRules.Add(ruleItem.Rule);
                } else {
                    mCI.Report.ApplicationRules.Add(ruleItem.Rule);
                }
            }
        }        
        mCI.Report.SaveReport(sFileName);
        this.DataChanged = false;
    }

    private void ClearCableRules(JobClass job) {
        foreach (Route route in job.Routes) {
            foreach (Jalvinor.CF.TestData.Cable cable in route.Cables) {
                cable.Rules.Clear();
            }
        }
    }

    /// <summary>
    /// Adds the RuleInfo to each cable that Contains reports does not already hold it; how equality
    /// is decided depends on RuleInfo.
    /// </summary>
    private void UpdateCableRules(JobClass job, RuleInfo ri) {
        foreach (Route route in job.Routes) {
            foreach (Jalvinor.CF.TestData.Cable cable in route.Cables) {
                if (!cable.Rules.Contains(ri)) {
                    cable.Rules.Add(ri);
                }
            }
        }
    }

    /// <summary>
    /// Forces a reload of the rule library with ATStandards.ReplaceRule set to true, then restores
    /// the previous flag and rebuilds the lists. Clearing SupportedStandards first is what makes
    /// LoadStandardsRules reload.
    /// </summary>
    public void UpdateRules() {
        bool bReplaceRule = ATStandards.ReplaceRule;
        ATStandards.ReplaceRule = true;
        ATStandards.SupportedStandards.Clear();
        this.LoadStandardsRules();
        ATStandards.ReplaceRule = bReplaceRule;
        this.LoadRules();
      
    }

    /// <summary>
    /// Length text and captions are formatted with the current distance units, so a full re-grade
    /// refreshes them.
    /// </summary>
    public void UpdateUnits() {
        TestCable();
    }

    /// <summary>
    /// Returns one of the shared bitmaps, or null for any state not listed, or when called before
    /// the Load handler has run.
    /// </summary>
    public static Image GetImage(ThresholdStates tsTestResult) {
        switch (tsTestResult) {
            case ThresholdStates.Pass:
                return mPassBitmap;
            case ThresholdStates.Fail:
                return mFailBitmap;
            case ThresholdStates.Marginal:
                return mMarginalBitmap;
            case ThresholdStates.NotApplicable:
                return mNABitmap;
        }
        return null;
    }

    private void RulesSelection_Load(object sender, EventArgs e) {
        if (this.DesignMode) { return; }
        mPassBitmap = Jalvinor.TRM.RulesSelection.Properties.Resources.Check;
        mFailBitmap = Jalvinor.TRM.RulesSelection.Properties.Resources.X;
        mMarginalBitmap = Jalvinor.TRM.RulesSelection.Properties.Resources.Caution;
        mNABitmap = Jalvinor.TRM.RulesSelection.Properties.Resources.NA;        
    }

    /// <summary>
    /// Shown in place of the rule panels when there is no length data. Opens the edit dialog for
    /// the whole report and re-grades when it closes with OK. Editing is refused when the report
    /// has invalid references.
    /// </summary>
    private void btnApplyRules_Click(object sender, EventArgs e) {               
        if (mCI.Report.HasValidReferences()) {
            using (EditFiberDialog dlg = new EditFiberDialog()) {
                dlg.Report = mCI.Report;
                if (dlg.ShowDialog() == DialogResult.OK) {
                    TestCable();
                }
            }
        } else {
            MessageBox.Show(Properties.Resources.Invalid_References, Properties.Resources.Fiber_Cant_Be_Edited);                                
        }        
    }

    /// <summary>
    /// Toggles by comparing the button text with the Expand resource string, so the text must only
    /// ever hold the Expand or Collapse resource. LoadData resets it to Expand.
    /// </summary>
    private void btnExpandAll_Click(object sender, EventArgs e) {
        for (int i = 0; i < grdResults.Rows.Count; i++) {
            if (btnExpandAll.Text == Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextExpand) {
                grdResults.Rows[i].ExpandAll();
            } else {
                grdResults.Rows[i].CollapseAll();
            }
        }
        btnExpandAll.Text = (btnExpandAll.Text == Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextExpand) ? Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextCollapse : Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextExpand;
    }

    /// <summary>
    /// The button text holds the toggle state: Select All selects every application rule and
    /// switches the text to Clear All, and the reverse clears them. Grading runs before UpdateGrid
    /// so the list shows fresh results.
    /// </summary>
    private void btnSelectAll_Click(object sender, EventArgs e) {
        bool bSelect = true;
        if (btnSelectAll.Text == Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextSelectAll) {
            btnSelectAll.Text = Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextClearAll;
        } else {
            btnSelectAll.Text = Jalvinor.TRM.RulesSelection.Properties.Resources.btnTextSelectAll;
            bSelect = false;
        }
        ApplicationStandards.SetSelectAll(bSelect);
        TestCable();
        ApplicationStandards.UpdateGrid();
        this.DataChanged = true;
    }

    /// <summary>
    /// Both filter checkboxes rebuild the rule lists, which re-grades through LoadRules.
    /// </summary>
    private void chkHideUnselected_CheckedChanged(object sender, EventArgs e) {
        LoadRules();
    }

    private void chkOmitInapplicable_CheckedChanged(object sender, EventArgs e) {
        LoadRules();
    }

    private void editFiberToolStripMenuItem_Click(object sender, EventArgs e) {
        if (grdResults.ActiveCell != null) {              
            if (mCI.Report.HasValidReferences()) {
                using (EditFiberDialog dlg = new EditFiberDialog()) {
                    dlg.Report = mCI.Report;
                    dlg.CurrentFiberNumber = Convert.ToInt32(grdResults.ActiveCell.Row.Cells[FIBER_COL].Value);
                    if (dlg.ShowDialog() == DialogResult.OK) {
                        TestCable();
                    }
                }
            } else {
                MessageBox.Show(Properties.Resources.Invalid_References, Properties.Resources.Fiber_Cant_Be_Edited);
            }          
        }
    }

    #region Event Handlers

    /// <summary>
    /// Selecting a cabling rule deselects every other cabling rule of the same fiber type, so at
    /// most one cabling standard per fiber type stays selected.
    /// </summary>
    private void CablingStandards_CheckboxChanged (object sender, MouseEventArgs e) {
        RuleItem item = (RuleItem)sender;
        if (item.Selected) {
            FiberTypes ft = item.Rule.FiberType;
            for (int i = 0; i < CablingStandards.Items.Count; i++) {
                if (CablingStandards.Items[i].Rule.FiberType == ft) {
                    if (CablingStandards.Items[i] != item) {
                        CablingStandards.Items[i].Selected = false;
                    }
                }
            }
            CablingStandards.UpdateGrid();
        }
        TestCable();
        CablingStandards.UpdateGrid();
        this.DataChanged = true;
    }

    private void CablingStandards_RuleSelect(object sender, MouseEventArgs e) {
        RuleItem item = (RuleItem)sender;
    }

    private void ApplicationStandards_CheckboxChanged(object sender, MouseEventArgs e) {
        TestCable();
        ApplicationStandards.UpdateGrid();
        this.DataChanged = true;
    }

    private void ApplicationStandards_RuleSelect(object sender, MouseEventArgs e) {
        RuleItem item = (RuleItem)sender;
    }

    /// <summary>
    /// Re-grades and marks the data changed without updating either list's grid.
    /// </summary>
    private void UserRules_CheckboxChanged(object sender, MouseEventArgs e) {
        TestCable();
        this.DataChanged = true;
    }

    private void UserRules_RuleSelect(object sender, MouseEventArgs e) {
        RuleItem item = (RuleItem)sender;
    }

    #endregion

    /// <summary>
    /// Clicking a cell of a rule column (any column whose key GetRule resolves) explains that rule
    /// and highlights it in both lists. In band 1 the details box gets the rule description, its
    /// limits, and the limits this reading exceeded; in other bands the row is expanded instead. A
    /// right-click on Connections or Splices attaches the edit menu; any other click on a non-rule
    /// cell detaches it.
    /// </summary>
    private void results_MouseDown(object sender, MouseEventArgs e) {
        txtDetails.Text = string.Empty;
        Infragistics.Win.UIElement uiElement = grdResults.DisplayLayout.UIElement.ElementFromPoint(e.Location);
        StringBuilder sb = new StringBuilder();
        if (uiElement != null) {
            UltraGridCell gridCell = (UltraGridCell)uiElement.GetContext(typeof(UltraGridCell));
            if ((gridCell != null) && (gridCell.Value != DBNull.Value)) {
                string rk = gridCell.Column.Key;
                Rule rule = GetRule(rk);
                if (rule != null) {
                    int iBand = gridCell.Band.Index;
                    if (iBand == 1) {
                        int wavelength = Convert.ToInt32(gridCell.Row.Cells[WAVELENGTH_COL].Value);
                        string sLoss = gridCell.Row.Cells[LOSS_COL].Value.ToString();
                        // The loss text is cut at "dB", so "1.23 dB" becomes "1.23". Text starting
                        // with "HI" or "LO" maps to the float extremes, so a HI reading always
                        // exceeds a finite limit.
                        int pos = sLoss.ToLower().IndexOf("db");
                        if (pos > 0) { sLoss = sLoss.Substring(0, pos).Trim(); }
                        float loss = 0.0f;
                        if (sLoss.ToUpper().StartsWith("HI")) {
                            loss = Single.MaxValue;
                        } else if (sLoss.ToUpper().StartsWith("LO")) {
                            loss = Single.MinValue;
                        } else {
                            loss = (float)Convert.ToDouble(sLoss);
                        }
                        // The OPMItem column holds the report index that TestCable stored as text.
                        OPMItem item = mCI.Report.Items[Convert.ToInt32(gridCell.Row.Cells[OPMITEM_COL].Value.ToString())];
                        LossData ldThreshold = new LossData();
                        SortedList<int, LossData> lossThresholds = rule.GetLossThresholds(item.FiberItem);
                        // Limit text uses the same two-decimal trimming as the length column; for
                        // example, 0.2754 becomes "0.28".
                        float fLT = rule.LengthThreshold.GetInUnits(TRMRegistry.DistanceUnits);
                        string sLT = fLT.ToString();
                        pos = sLT.IndexOf(".");
                        if (pos > 0) { 
                            if (sLT.Length - pos > 2) {
                                sLT = Convert.ToDouble(sLT).ToString("0.00");
                            }
                        }                        
                        // With no threshold for this wavelength, ldThreshold stays a fresh
                        // LossData, and its Max value drives the checks below.
                        if (lossThresholds.ContainsKey(wavelength)) {
                            ldThreshold = lossThresholds[wavelength];
                        }
                        sb.Append(rule.Description);
                        StringBuilder sb1 = new StringBuilder();
                        switch (rule.RuleLossType) {
                            case RuleLossTypes.TotalLoss:
                                // A limit equal to Single.MaxValue means "no limit" and is left
                                // out of the parenthetical text, both for loss and for length.
                                if (ldThreshold.Max < Single.MaxValue) {
                                    sb1.Append(" (" + Jalvinor.TRM.RulesSelection.Properties.Resources.Total_Loss_Not_To_Exceed + ldThreshold.Max.ToString("0.00") + " dB");
                                }
                                if (rule.LengthThreshold.GetInUnits(DistanceUnitTypes.Kilometers) < Single.MaxValue) {
                                    if (sb1.Length > 0) {
                                        sb1.Append(" " + Jalvinor.TRM.RulesSelection.Properties.Resources.txtAnd + " ");
                                    } else {
                                        sb1.Append(" (");
                                    }
                                    sb1.Append(Jalvinor.TRM.RulesSelection.Properties.Resources.Length_Not_To_Exceed + " " + sLT + " " + TRMRegistry.DistanceUnits);
                                }
                                if (sb1.Length > 0) {
                                    sb1.Append(")");
                                }
                                break;
                            case RuleLossTypes.FiberLoss:
                                if (ldThreshold.Max < Single.MaxValue) {
                                    sb1.Append(" (" + Jalvinor.TRM.RulesSelection.Properties.Resources.Fiber_Loss_Not_To_Exceed + ldThreshold.Max.ToString("0.00") + " dB");
                                }
                                if (rule.LengthThreshold.GetInUnits(DistanceUnitTypes.Kilometers) < Single.MaxValue) {
                                    if (sb1.Length > 0) {
                                        sb1.Append(" " + Jalvinor.TRM.RulesSelection.Properties.Resources.txtAnd + " ");
                                    } else {
                                        sb1.Append(" (");
                                    }
                                    sb1.Append(Jalvinor.TRM.RulesSelection.Properties.Resources.Length_Not_To_Exceed + " " + sLT + " " + TRMRegistry.DistanceUnits);
                                }
                                if (sb1.Length > 0) {
                                    sb1.Append(")");
                                }
                                break;
                        }
                        if (sb1.Length > 0) {
                            sb.Append(sb1.ToString());
                        }
                        // The measured length is the number before the first space of the stored
                        // text (for example "1.5 km" gives 1.5). It is compared with the rule
                        // limit in raw millimeters so that units do not matter.
                        if (gridCell.Row.Cells[LENGTH_COL].Value != DBNull.Value) {
                            string sMeasuredLength = gridCell.Row.Cells[LENGTH_COL].Value.ToString();
                            pos = sMeasuredLength.IndexOf(" ");
                            if (pos > 0) {
                                sMeasuredLength = sMeasuredLength.Substring(0, pos);
                            }
                            float fTemp = (float)Convert.ToDouble(sMeasuredLength);
                            Distance d = new Distance(TRMRegistry.DistanceUnits, fTemp);
                            if (d.RawMillimeters > rule.LengthThreshold.RawMillimeters) {
                                sb.Append("\r\n");
                                sb.Append("    - " + Jalvinor.TRM.RulesSelection.Properties.Resources.Exceeded_Length + " " + sLT + " " + TRMRegistry.DistanceUnits);
                            }
                        }
                        switch (rule.RuleLossType) {
                            case RuleLossTypes.TotalLoss:
                                if (loss > ldThreshold.Max) {
                                    sb.Append("\r\n");
                                    sb.Append("    - " + Jalvinor.TRM.RulesSelection.Properties.Resources.Exceeded_Total_Loss + " " + ldThreshold.Max.ToString("0.00") + " dB");
                                }
                                break;
                            case RuleLossTypes.FiberLoss:
                                if (loss > ldThreshold.Max) {
                                    sb.Append("\r\n");
                                    sb.Append("    - " + Jalvinor.TRM.RulesSelection.Properties.Resources.Exceeded_Fiber_Loss + " " + ldThreshold.Max.ToString("0.00") + " dB");
                                }
                                break;
                        }                        
                        this.txtDetails.Text = sb.ToString();
                    } else {
                        gridCell.Row.ExpandAll();
                    }                    
                    CablingStandards.SelectRule(rule.Key);
                    ApplicationStandards.SelectRule(rule.Key);
                } else {
                    // Clearing the row selection and setting the active cell lets the edit handler
                    // read the fiber number from ActiveCell. The menu is attached during MouseDown
                    // so that this same right-click opens it.
                    if (((rk == CONNECTIONS_COL) || (rk == SPLICES_COL)) && (e.Button == MouseButtons.Right)) {
                        for (int i = 0; i < this.grdResults.Rows.Count; i++) {
                            grdResults.Rows[i].Selected = false;
                        }
                        grdResults.ActiveCell = gridCell;
                        grdResults.ContextMenuStrip = contextMenu;
                    } else {
                        grdResults.ContextMenuStrip = null;                        
                    }
                }
            }
        }
    }
                
    /// <summary>
    /// Shows a page setup dialog with landscape as the default orientation, then a print preview of
    /// the grid using the chosen settings. The dialog is disposed whatever the user chooses.
    /// </summary>
    private void btnTest_Click (object sender, EventArgs e) {
        System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
        pd.DefaultPageSettings.Landscape = true;
        System.Windows.Forms.PageSetupDialog dlg = new System.Windows.Forms.PageSetupDialog();
        dlg.Document = pd;
        if (dlg.ShowDialog() == DialogResult.OK) {
            grdResults.PrintPreview(grdResults.DisplayLayout, pd);            
        }
        dlg.Dispose();
    }
}
}
