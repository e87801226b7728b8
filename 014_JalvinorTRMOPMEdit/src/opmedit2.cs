/*
 * Declares the FileInfo table and column names and the child controls, then builds the layout: a
 * panel holding the info grid, a label and the job/route/cable display, plus a splitter and the
 * wavelength grid. InitializeComponent hooks up the info grid's key and edit-mode handlers. The
 * constructor calls it before SetupFileInfoGrid, which builds the table those handlers read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;
using Jalvinor.TRM.OPMEdit.Properties;

using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.IO;

namespace Jalvinor.TRM.OPMEdit
{
    ///<summary>A user control for editing OPM data.</summary>
    public partial class OPMEdit2 : UserControl
    {
        private const string FIBERS_TABLE = "Fibers";

        private const string MEASUREMENTS_TABLE = "Wavelengths";
        private const string FILEINFO_TABLE = "FileInfo";

        private const string FIBER_COL = "Fiber";
        private const string CONNECTIONS_COL = "Connections";
        private const string SPLICES_COL = "Splices";
        private const string WAVELENGTH_COL = "Wavelength";
        private const string LOSS_COL = "Loss";
        private const string POWER_COL = "Power";
        private const string DIRECTION_COL = "Direction";
        private const string LENGTH_COL = "Length";
        private const string REFERENCE_COL = "Reference";
        private const string REPORTKEY_COL = "ReportKey";
        private const string OPMITEM_COL = "OPMItem";

        /// <summary>
        /// Must stay "Parameter", because ResolveJobRouteCable writes that column name literally in
        /// its row filters.
        /// </summary>
        private const string PARAM_COL = "Parameter";
        private const string VALUE_COL = "Value";
        /// <summary>
        /// Holds a bool, but it is read back as text, and any value starting with "t" locks the
        /// row.
        /// </summary>
        private const string READONLY_COL = "ReadOnly";

        System.ComponentModel.IContainer components;
        System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Its design-time sample values are wiped by the constructor's Clear call. It is hidden
        /// once SetAsDestination runs.
        /// </summary>
        Jalvinor.Windows.Controls.ResultsManager.JobRouteCableDisplay jrcDisplay;
        Infragistics.Win.UltraWinGrid.UltraGrid opmInfoGrid;
        Label label1;
        Splitter splitter1;
        /// <summary>
        /// Starts with editing, bidirectional data and integrity checks off. SetAsDestination turns
        /// all three on.
        /// </summary>
        OPMEditControl opmGrid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPMEdit2));
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.panel2 = new System.Windows.Forms.Panel();
            this.opmInfoGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.jrcDisplay = new Jalvinor.Windows.Controls.ResultsManager.JobRouteCableDisplay();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.opmGrid = new Jalvinor.TRM.OPMEdit.OPMEditControl();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.opmInfoGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.opmInfoGrid);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.jrcDisplay);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // opmInfoGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.opmInfoGrid.DisplayLayout.Appearance = appearance1;
            this.opmInfoGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.opmInfoGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.opmInfoGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.opmInfoGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.opmInfoGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.opmInfoGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.opmInfoGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.opmInfoGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.opmInfoGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.opmInfoGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.opmInfoGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.opmInfoGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.opmInfoGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.opmInfoGrid.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.opmInfoGrid.DisplayLayout.Override.CellAppearance = appearance8;
            this.opmInfoGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.opmInfoGrid.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.opmInfoGrid.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            resources.ApplyResources(appearance10, "appearance11");
            this.opmInfoGrid.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.opmInfoGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.opmInfoGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.opmInfoGrid.DisplayLayout.Override.RowAppearance = appearance11;
            this.opmInfoGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.opmInfoGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.opmInfoGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.opmInfoGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            resources.ApplyResources(this.opmInfoGrid, "opmInfoGrid");
            this.opmInfoGrid.Name = "opmInfoGrid";
            this.opmInfoGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.opmInfoGrid_KeyUp);
            this.opmInfoGrid.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.opmInfoGrid_BeforeEnterEditMode);
            this.opmInfoGrid.AfterExitEditMode += new System.EventHandler(this.opmInfoGrid_AfterExitEditMode);
            this.opmInfoGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.opmInfoGrid_KeyPress);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // jrcDisplay
            // 
            this.jrcDisplay.Cable = "A1";
            resources.ApplyResources(this.jrcDisplay, "jrcDisplay");
            this.jrcDisplay.Job = "Job1";
            this.jrcDisplay.Name = "jrcDisplay";
            this.jrcDisplay.Route = "End1 -> End2";
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // opmGrid
            // 
            this.opmGrid.AllowEdit = false;
            this.opmGrid.BiDirectional = false;
            this.opmGrid.DataChanged = false;
            resources.ApplyResources(this.opmGrid, "opmGrid");
            this.opmGrid.EnforceDataIntegrity = false;
            this.opmGrid.Name = "opmGrid";
            this.opmGrid.ItemsDropped += new Jalvinor.TRM.OPMEdit.ItemsDroppedHandler(this.opmGrid_ItemsDropped);
            // 
            // OPMEdit2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.opmGrid);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel2);
            this.Name = "OPMEdit2";
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.opmInfoGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
