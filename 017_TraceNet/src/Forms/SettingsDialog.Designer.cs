using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr.Controls;

namespace Trace_Net.Forms
{
    partial class SettingsDialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label recentFilesLabel;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.GroupBox distanceOptn;
        private System.Windows.Forms.RadioButton distFeetOptn;
        private System.Windows.Forms.RadioButton distKiloftOptn;
        private System.Windows.Forms.RadioButton distMilesOptn;
        private System.Windows.Forms.RadioButton distMeterOptn;
        private System.Windows.Forms.RadioButton distKmOptn;
        private System.Windows.Forms.GroupBox savingOptnGroup;
        private System.Windows.Forms.RadioButton askOptn;
        private System.Windows.Forms.RadioButton saveAutoOptn;
        private System.Windows.Forms.GroupBox saveOptionsGroup;
        private System.Windows.Forms.RadioButton snglWavelengthOptn;
        private System.Windows.Forms.RadioButton doubleWavelengthOptn;
        private System.Windows.Forms.GroupBox visualSettingsGroup;
        private System.Windows.Forms.CheckBox chkAdvancedVisual;
        private System.Windows.Forms.GroupBox numRecentFilesGroup;
        private System.Windows.Forms.GroupBox grpSingleModeColors;
        private System.Windows.Forms.GroupBox grpGridLines;
        private System.Windows.Forms.Label lblColorGridLines;
        private System.Windows.Forms.Label lblGridLineColor;
        private System.Windows.Forms.ComboBox cmbGridlines;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit recentFilesBox;
        private System.Windows.Forms.RadioButton updateAuto;
        private System.Windows.Forms.RadioButton updatePrompt;
        private System.Windows.Forms.RadioButton updateNever;
        private System.Windows.Forms.GroupBox grpUpdateSettings;
        private System.Windows.Forms.GroupBox grpPrintSettings;
        private System.Windows.Forms.RadioButton radUseOLTS;
        private System.Windows.Forms.RadioButton radLegacyPrinting;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.DataGridView dgvColorGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private Infragistics.Win.UltraDataGridView.UltraColorPickerColumn ultraColorPickerColumn2;
        private Infragistics.Win.UltraDataGridView.UltraColorPickerColumn BaseColor;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
 
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
            this.recentFilesLabel = new System.Windows.Forms.Label();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.distanceOptn = new System.Windows.Forms.GroupBox();
            this.distFeetOptn = new System.Windows.Forms.RadioButton();
            this.distKiloftOptn = new System.Windows.Forms.RadioButton();
            this.distMilesOptn = new System.Windows.Forms.RadioButton();
            this.distMeterOptn = new System.Windows.Forms.RadioButton();
            this.distKmOptn = new System.Windows.Forms.RadioButton();
            this.savingOptnGroup = new System.Windows.Forms.GroupBox();
            this.askOptn = new System.Windows.Forms.RadioButton();
            this.saveAutoOptn = new System.Windows.Forms.RadioButton();
            this.saveOptionsGroup = new System.Windows.Forms.GroupBox();
            this.snglWavelengthOptn = new System.Windows.Forms.RadioButton();
            this.doubleWavelengthOptn = new System.Windows.Forms.RadioButton();
            this.visualSettingsGroup = new System.Windows.Forms.GroupBox();
            this.chkAdvancedVisual = new System.Windows.Forms.CheckBox();
            this.numRecentFilesGroup = new System.Windows.Forms.GroupBox();
            this.recentFilesBox = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.grpSingleModeColors = new System.Windows.Forms.GroupBox();
            this.dgvColorGrid = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ultraColorPickerColumn2 = new Infragistics.Win.UltraDataGridView.UltraColorPickerColumn(this.components);
            this.BaseColor = new Infragistics.Win.UltraDataGridView.UltraColorPickerColumn(this.components);
            this.grpGridLines = new System.Windows.Forms.GroupBox();
            this.lblColorGridLines = new System.Windows.Forms.Label();
            this.lblGridLineColor = new System.Windows.Forms.Label();
            this.cmbGridlines = new System.Windows.Forms.ComboBox();
            this.updateAuto = new System.Windows.Forms.RadioButton();
            this.updatePrompt = new System.Windows.Forms.RadioButton();
            this.updateNever = new System.Windows.Forms.RadioButton();
            this.grpUpdateSettings = new System.Windows.Forms.GroupBox();
            this.grpPrintSettings = new System.Windows.Forms.GroupBox();
            this.radLegacyPrinting = new System.Windows.Forms.RadioButton();
            this.radUseOLTS = new System.Windows.Forms.RadioButton();
            this.btnReset = new System.Windows.Forms.Button();
            this.distanceOptn.SuspendLayout();
            this.savingOptnGroup.SuspendLayout();
            this.saveOptionsGroup.SuspendLayout();
            this.visualSettingsGroup.SuspendLayout();
            this.numRecentFilesGroup.SuspendLayout();
            this.grpSingleModeColors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvColorGrid)).BeginInit();
            this.grpGridLines.SuspendLayout();
            this.grpUpdateSettings.SuspendLayout();
            this.grpPrintSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // recentFilesLabel
            // 
            resources.ApplyResources(this.recentFilesLabel, "recentFilesLabel");
            this.recentFilesLabel.Name = "recentFilesLabel";
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okBtn, "okBtn");
            this.okBtn.Name = "okBtn";
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // distanceOptn
            // 
            this.distanceOptn.Controls.Add(this.distFeetOptn);
            this.distanceOptn.Controls.Add(this.distKiloftOptn);
            this.distanceOptn.Controls.Add(this.distMilesOptn);
            this.distanceOptn.Controls.Add(this.distMeterOptn);
            this.distanceOptn.Controls.Add(this.distKmOptn);
            resources.ApplyResources(this.distanceOptn, "distanceOptn");
            this.distanceOptn.Name = "distanceOptn";
            this.distanceOptn.TabStop = false;
            // 
            // distFeetOptn
            // 
            resources.ApplyResources(this.distFeetOptn, "distFeetOptn");
            this.distFeetOptn.Name = "distFeetOptn";
            // 
            // distKiloftOptn
            // 
            resources.ApplyResources(this.distKiloftOptn, "distKiloftOptn");
            this.distKiloftOptn.Name = "distKiloftOptn";
            // 
            // distMilesOptn
            // 
            resources.ApplyResources(this.distMilesOptn, "distMilesOptn");
            this.distMilesOptn.Name = "distMilesOptn";
            // 
            // distMeterOptn
            // 
            resources.ApplyResources(this.distMeterOptn, "distMeterOptn");
            this.distMeterOptn.Name = "distMeterOptn";
            // 
            // distKmOptn
            // 
            resources.ApplyResources(this.distKmOptn, "distKmOptn");
            this.distKmOptn.Name = "distKmOptn";
            // 
            // savingOptnGroup
            // 
            this.savingOptnGroup.Controls.Add(this.askOptn);
            this.savingOptnGroup.Controls.Add(this.saveAutoOptn);
            resources.ApplyResources(this.savingOptnGroup, "savingOptnGroup");
            this.savingOptnGroup.Name = "savingOptnGroup";
            this.savingOptnGroup.TabStop = false;
            // 
            // askOptn
            // 
            resources.ApplyResources(this.askOptn, "askOptn");
            this.askOptn.Name = "askOptn";
            // 
            // saveAutoOptn
            // 
            resources.ApplyResources(this.saveAutoOptn, "saveAutoOptn");
            this.saveAutoOptn.Name = "saveAutoOptn";
            // 
            // saveOptionsGroup
            // 
            this.saveOptionsGroup.Controls.Add(this.snglWavelengthOptn);
            this.saveOptionsGroup.Controls.Add(this.doubleWavelengthOptn);
            resources.ApplyResources(this.saveOptionsGroup, "saveOptionsGroup");
            this.saveOptionsGroup.Name = "saveOptionsGroup";
            this.saveOptionsGroup.TabStop = false;
            // 
            // snglWavelengthOptn
            // 
            resources.ApplyResources(this.snglWavelengthOptn, "snglWavelengthOptn");
            this.snglWavelengthOptn.Name = "snglWavelengthOptn";
            // 
            // doubleWavelengthOptn
            // 
            resources.ApplyResources(this.doubleWavelengthOptn, "doubleWavelengthOptn");
            this.doubleWavelengthOptn.Name = "doubleWavelengthOptn";
            // 
            // visualSettingsGroup
            // 
            this.visualSettingsGroup.Controls.Add(this.chkAdvancedVisual);
            resources.ApplyResources(this.visualSettingsGroup, "visualSettingsGroup");
            this.visualSettingsGroup.Name = "visualSettingsGroup";
            this.visualSettingsGroup.TabStop = false;
            // 
            // chkAdvancedVisual
            // 
            resources.ApplyResources(this.chkAdvancedVisual, "chkAdvancedVisual");
            this.chkAdvancedVisual.Name = "chkAdvancedVisual";
            this.chkAdvancedVisual.UseVisualStyleBackColor = true;
            // 
            // numRecentFilesGroup
            // 
            this.numRecentFilesGroup.Controls.Add(this.recentFilesBox);
            this.numRecentFilesGroup.Controls.Add(this.recentFilesLabel);
            resources.ApplyResources(this.numRecentFilesGroup, "numRecentFilesGroup");
            this.numRecentFilesGroup.Name = "numRecentFilesGroup";
            this.numRecentFilesGroup.TabStop = false;
            // 
            // recentFilesBox
            // 
            this.recentFilesBox.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Integer;
            this.recentFilesBox.InputMask = "nn";
            resources.ApplyResources(this.recentFilesBox, "recentFilesBox");
            this.recentFilesBox.Name = "recentFilesBox";
            // 
            // grpSingleModeColors
            // 
            this.grpSingleModeColors.Controls.Add(this.dgvColorGrid);
            resources.ApplyResources(this.grpSingleModeColors, "grpSingleModeColors");
            this.grpSingleModeColors.Name = "grpSingleModeColors";
            this.grpSingleModeColors.TabStop = false;
            // 
            // dgvColorGrid
            // 
            this.dgvColorGrid.AllowUserToAddRows = false;
            this.dgvColorGrid.AllowUserToDeleteRows = false;
            this.dgvColorGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvColorGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgvColorGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvColorGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.ultraColorPickerColumn2,
            this.BaseColor});
            resources.ApplyResources(this.dgvColorGrid, "dgvColorGrid");
            this.dgvColorGrid.Name = "dgvColorGrid";
            this.dgvColorGrid.RowHeadersVisible = false;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.FillWeight = 46.84272F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // ultraColorPickerColumn2
            // 
            this.ultraColorPickerColumn2.AllowEmpty = true;
            this.ultraColorPickerColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ultraColorPickerColumn2.DefaultColor = System.Drawing.SystemColors.Control;
            this.ultraColorPickerColumn2.DefaultNewRowValue = ((object)(resources.GetObject("ultraColorPickerColumn2.DefaultNewRowValue")));
            this.ultraColorPickerColumn2.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Default;
            this.ultraColorPickerColumn2.FillWeight = 243.6548F;
            resources.ApplyResources(this.ultraColorPickerColumn2, "ultraColorPickerColumn2");
            this.ultraColorPickerColumn2.Name = "ultraColorPickerColumn2";
            this.ultraColorPickerColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // BaseColor
            // 
            this.BaseColor.AllowEmpty = true;
            this.BaseColor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.BaseColor.DefaultColor = System.Drawing.SystemColors.Control;
            this.BaseColor.DefaultNewRowValue = ((object)(resources.GetObject("BaseColor.DefaultNewRowValue")));
            this.BaseColor.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Default;
            this.BaseColor.FillWeight = 109.5025F;
            resources.ApplyResources(this.BaseColor, "BaseColor");
            this.BaseColor.Name = "BaseColor";
            this.BaseColor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // grpGridLines
            // 
            this.grpGridLines.Controls.Add(this.lblColorGridLines);
            this.grpGridLines.Controls.Add(this.lblGridLineColor);
            this.grpGridLines.Controls.Add(this.cmbGridlines);
            resources.ApplyResources(this.grpGridLines, "grpGridLines");
            this.grpGridLines.Name = "grpGridLines";
            this.grpGridLines.TabStop = false;
            // 
            // lblColorGridLines
            // 
            this.lblColorGridLines.BackColor = System.Drawing.Color.Red;
            this.lblColorGridLines.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColorGridLines, "lblColorGridLines");
            this.lblColorGridLines.Name = "lblColorGridLines";
            this.lblColorGridLines.Click += new System.EventHandler(this.lblColorGridLines_Click);
            // 
            // lblGridLineColor
            // 
            resources.ApplyResources(this.lblGridLineColor, "lblGridLineColor");
            this.lblGridLineColor.Name = "lblGridLineColor";
            // 
            // cmbGridlines
            // 
            this.cmbGridlines.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGridlines.FormattingEnabled = true;
            resources.ApplyResources(this.cmbGridlines, "cmbGridlines");
            this.cmbGridlines.Name = "cmbGridlines";
            // 
            // updateAuto
            // 
            resources.ApplyResources(this.updateAuto, "updateAuto");
            this.updateAuto.Name = "updateAuto";
            this.updateAuto.TabStop = true;
            this.updateAuto.UseVisualStyleBackColor = true;
            // 
            // updatePrompt
            // 
            resources.ApplyResources(this.updatePrompt, "updatePrompt");
            this.updatePrompt.Name = "updatePrompt";
            this.updatePrompt.TabStop = true;
            this.updatePrompt.UseVisualStyleBackColor = true;
            // 
            // updateNever
            // 
            resources.ApplyResources(this.updateNever, "updateNever");
            this.updateNever.Name = "updateNever";
            this.updateNever.TabStop = true;
            this.updateNever.UseVisualStyleBackColor = true;
            // 
            // grpUpdateSettings
            // 
            this.grpUpdateSettings.Controls.Add(this.updateNever);
            this.grpUpdateSettings.Controls.Add(this.updatePrompt);
            this.grpUpdateSettings.Controls.Add(this.updateAuto);
            resources.ApplyResources(this.grpUpdateSettings, "grpUpdateSettings");
            this.grpUpdateSettings.Name = "grpUpdateSettings";
            this.grpUpdateSettings.TabStop = false;
            // 
            // grpPrintSettings
            // 
            this.grpPrintSettings.Controls.Add(this.radLegacyPrinting);
            this.grpPrintSettings.Controls.Add(this.radUseOLTS);
            resources.ApplyResources(this.grpPrintSettings, "grpPrintSettings");
            this.grpPrintSettings.Name = "grpPrintSettings";
            this.grpPrintSettings.TabStop = false;
            // 
            // radLegacyPrinting
            // 
            resources.ApplyResources(this.radLegacyPrinting, "radLegacyPrinting");
            this.radLegacyPrinting.Name = "radLegacyPrinting";
            this.radLegacyPrinting.TabStop = true;
            this.radLegacyPrinting.UseVisualStyleBackColor = true;
            // 
            // radUseOLTS
            // 
            resources.ApplyResources(this.radUseOLTS, "radUseOLTS");
            this.radUseOLTS.Name = "radUseOLTS";
            this.radUseOLTS.TabStop = true;
            this.radUseOLTS.UseVisualStyleBackColor = true;
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // SettingsDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.grpPrintSettings);
            this.Controls.Add(this.grpGridLines);
            this.Controls.Add(this.grpUpdateSettings);
            this.Controls.Add(this.grpSingleModeColors);
            this.Controls.Add(this.numRecentFilesGroup);
            this.Controls.Add(this.visualSettingsGroup);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.distanceOptn);
            this.Controls.Add(this.savingOptnGroup);
            this.Controls.Add(this.saveOptionsGroup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.distanceOptn.ResumeLayout(false);
            this.savingOptnGroup.ResumeLayout(false);
            this.saveOptionsGroup.ResumeLayout(false);
            this.visualSettingsGroup.ResumeLayout(false);
            this.numRecentFilesGroup.ResumeLayout(false);
            this.numRecentFilesGroup.PerformLayout();
            this.grpSingleModeColors.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvColorGrid)).EndInit();
            this.grpGridLines.ResumeLayout(false);
            this.grpGridLines.PerformLayout();
            this.grpUpdateSettings.ResumeLayout(false);
            this.grpUpdateSettings.PerformLayout();
            this.grpPrintSettings.ResumeLayout(false);
            this.grpPrintSettings.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
