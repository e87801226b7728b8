using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using System.Windows.Forms;
using Jalvinor.CF.TestData;
using Jalvinor.Windows;

namespace Jalvinor.TRM.OPMEdit
{
	public partial class ATDEditor: System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}





		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ATDEditor ) );
			Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();

			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.CablesListBox = new System.Windows.Forms.CheckedListBox();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.opmInfoGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.label1 = new System.Windows.Forms.Label();
			this.jrcDisplay = new Jalvinor.Windows.Controls.ResultsManager.JobRouteCableDisplay();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.rulesSelection1 = new Jalvinor.TRM.RulesSelection.RulesSelection();
			
			
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.opmInfoGrid)).BeginInit();
			
			this.SuspendLayout();

			this.panel1.Controls.Add( this.panel3 );
			this.panel1.Controls.Add( this.splitter2 );
			this.panel1.Controls.Add( this.panel2 );
			this.panel1.Controls.Add( this.jrcDisplay );
			resources.ApplyResources( this.panel1, "panel1" );
			this.panel1.Name = "panel1";

			this.panel3.Controls.Add( this.label2 );
			this.panel3.Controls.Add( this.CablesListBox );
			resources.ApplyResources( this.panel3, "panel3" );
			this.panel3.Name = "panel3";

			resources.ApplyResources( this.label2, "label2" );
			this.label2.Name = "label2";

			resources.ApplyResources( this.CablesListBox, "CablesListBox" );
			this.CablesListBox.CheckOnClick = true;
			this.CablesListBox.FormattingEnabled = true;
			this.CablesListBox.Name = "CablesListBox";
			this.CablesListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler( this.CablesListBox_ItemCheck );

			this.splitter2.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources( this.splitter2, "splitter2" );
			this.splitter2.Name = "splitter2";
			this.splitter2.TabStop = false;

			this.panel2.Controls.Add( this.opmInfoGrid );
			this.panel2.Controls.Add( this.label1 );
			resources.ApplyResources( this.panel2, "panel2" );
			this.panel2.Name = "panel2";

			resources.ApplyResources( this.opmInfoGrid, "opmInfoGrid" );
			appearance.BackColor = System.Drawing.SystemColors.Window;
			appearance.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.opmInfoGrid.DisplayLayout.Appearance = appearance;
			this.opmInfoGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			this.opmInfoGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.opmInfoGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance9.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance9.BorderColor = System.Drawing.SystemColors.Window;
			this.opmInfoGrid.DisplayLayout.GroupByBox.Appearance = appearance9;
			appearance8.ForeColor = System.Drawing.SystemColors.GrayText;
			this.opmInfoGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance8;
			this.opmInfoGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance13.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance13.BackColor2 = System.Drawing.SystemColors.Control;
			appearance13.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance13.ForeColor = System.Drawing.SystemColors.GrayText;
			this.opmInfoGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance13;
			this.opmInfoGrid.DisplayLayout.MaxColScrollRegions = 1;
			this.opmInfoGrid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance17.BackColor = System.Drawing.SystemColors.Window;
			appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
			this.opmInfoGrid.DisplayLayout.Override.ActiveCellAppearance = appearance17;
			appearance15.BackColor = System.Drawing.SystemColors.Highlight;
			appearance15.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.opmInfoGrid.DisplayLayout.Override.ActiveRowAppearance = appearance15;
			this.opmInfoGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.opmInfoGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance18.BackColor = System.Drawing.SystemColors.Window;
			this.opmInfoGrid.DisplayLayout.Override.CardAreaAppearance = appearance18;
			appearance16.BorderColor = System.Drawing.Color.Silver;
			appearance16.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.opmInfoGrid.DisplayLayout.Override.CellAppearance = appearance16;
			this.opmInfoGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this.opmInfoGrid.DisplayLayout.Override.CellPadding = 0;
			appearance19.BackColor = System.Drawing.SystemColors.Control;
			appearance19.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance19.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance19.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance19.BorderColor = System.Drawing.SystemColors.Window;
			this.opmInfoGrid.DisplayLayout.Override.GroupByRowAppearance = appearance19;
			resources.ApplyResources( appearance12, "appearance11" );
			this.opmInfoGrid.DisplayLayout.Override.HeaderAppearance = appearance12;
			this.opmInfoGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.opmInfoGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance14.BackColor = System.Drawing.SystemColors.Window;
			appearance14.BorderColor = System.Drawing.Color.Silver;
			this.opmInfoGrid.DisplayLayout.Override.RowAppearance = appearance14;
			this.opmInfoGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			appearance5.BackColor = System.Drawing.SystemColors.ControlLight;
			this.opmInfoGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance5;
			this.opmInfoGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.opmInfoGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.opmInfoGrid.Name = "opmInfoGrid";
			this.opmInfoGrid.KeyUp += new System.Windows.Forms.KeyEventHandler( this.opmInfoGrid_KeyUp );

			resources.ApplyResources( this.label1, "label1" );
			this.label1.Name = "label1";

			this.jrcDisplay.Cable = "A1";
			resources.ApplyResources( this.jrcDisplay, "jrcDisplay" );
			this.jrcDisplay.Job = "Job1";
			this.jrcDisplay.Name = "jrcDisplay";
			this.jrcDisplay.Route = "End1 -> End2";

			this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources( this.splitter1, "splitter1" );
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;

			this.rulesSelection1.DataChanged = false;
			resources.ApplyResources( this.rulesSelection1, "rulesSelection1" );
			this.rulesSelection1.Name = "rulesSelection1";

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add( this.rulesSelection1 );
			this.Controls.Add( this.splitter1 );
			this.Controls.Add( this.panel1 );
			this.Name = "ATDEditor";
			resources.ApplyResources( this, "$this" );
			
			this.panel1.ResumeLayout( false );
			this.panel3.ResumeLayout( false );
			this.panel3.PerformLayout();
			this.panel2.ResumeLayout( false );
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.opmInfoGrid)).EndInit();
			this.ResumeLayout( false );
		}

		private Panel panel1;
		private UltraGrid opmInfoGrid;
		private Label label1;
		private Splitter splitter1;
		private RulesSelection.RulesSelection rulesSelection1;
		private Panel panel3;
		private Splitter splitter2;
		private Panel panel2;
		private Label label2;
		private CheckedListBox CablesListBox;
		private Windows.Controls.ResultsManager.JobRouteCableDisplay jrcDisplay;
	}
}
