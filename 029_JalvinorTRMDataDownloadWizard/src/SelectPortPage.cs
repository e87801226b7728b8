/*
 * Wizard page where the user picks the serial port for a download. Each time the page becomes
 * active, it rebuilds a one-column table of the machine's port names, binds it to the dropdown and
 * restores the remembered port, but only if that port is still listed. Moving to the next page
 * stores the choice under "LastPort". If nothing is chosen, moving on is blocked with a warning.
 * The page is shown only when the welcome page reports a serial connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Windows.Forms;

using Jalvinor.Windows.Forms.Wizard;
using WF = Jalvinor.Windows.Forms;

namespace Jalvinor.TRM.DataDownload.Wizard
{
    /// <summary>
    /// This is the wizard page for selection serial port communications.
    /// </summary>
    public class SelectPortPage : BaseInternalPage
    {
        //****************************************************************************
        #region Data Members

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraGroupBox gbPort;
        private Infragistics.Win.UltraWinGrid.UltraCombo cmbPort;
        private Infragistics.Win.Misc.UltraLabel lPort;
        private Infragistics.Win.Misc.UltraLabel lInstructions1;
        private Infragistics.Win.Misc.UltraLabel lInstructions12;

        /// <summary>
        /// This is replaced on every activation, so the instance created here is never bound.
        /// </summary>
        private DataSet ds = new DataSet();

        #endregion

        //****************************************************************************

        public SelectPortPage()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPortPage));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            gbPort = new Infragistics.Win.Misc.UltraGroupBox();
            lInstructions12 = new Infragistics.Win.Misc.UltraLabel();
            cmbPort = new Infragistics.Win.UltraWinGrid.UltraCombo();
            lPort = new Infragistics.Win.Misc.UltraLabel();
            lInstructions1 = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(gbPort)).BeginInit();
            gbPort.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cmbPort)).BeginInit();
            SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = Properties.Resources.Select_Port;
            this.Banner.Title = "";
            this.Banner.UseWaitCursor = true;
            // 
            // gbPort
            // 
            gbPort.Controls.Add(lInstructions12);
            gbPort.Controls.Add(cmbPort);
            gbPort.Controls.Add(lPort);
            gbPort.Controls.Add(lInstructions1);
            resources.ApplyResources(gbPort, "gbPort");
            gbPort.Name = "gbPort";
            // 
            // lInstructions12
            // 
            resources.ApplyResources(lInstructions12, "lInstructions12");
            lInstructions12.Name = "lInstructions12";
            // 
            // cmbPort
            // 
            cmbPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            cmbPort.DisplayLayout.Appearance = appearance1;
            cmbPort.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            cmbPort.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            cmbPort.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            cmbPort.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            cmbPort.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            cmbPort.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            cmbPort.DisplayLayout.MaxColScrollRegions = 1;
            cmbPort.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            cmbPort.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance7.BackColor = System.Drawing.SystemColors.Highlight;
            appearance7.ForeColor = System.Drawing.SystemColors.HighlightText;
            cmbPort.DisplayLayout.Override.ActiveRowAppearance = appearance7;
            cmbPort.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            cmbPort.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            cmbPort.DisplayLayout.Override.CardAreaAppearance = appearance8;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            appearance9.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            cmbPort.DisplayLayout.Override.CellAppearance = appearance9;
            cmbPort.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            cmbPort.DisplayLayout.Override.CellPadding = 0;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            cmbPort.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            resources.ApplyResources(appearance11, "appearance10");
            cmbPort.DisplayLayout.Override.HeaderAppearance = appearance11;
            cmbPort.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            cmbPort.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance12.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            cmbPort.DisplayLayout.Override.RowAppearance = appearance12;
            cmbPort.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance13.BackColor = System.Drawing.SystemColors.ControlLight;
            cmbPort.DisplayLayout.Override.TemplateAddRowAppearance = appearance13;
            cmbPort.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            cmbPort.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            cmbPort.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            cmbPort.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Default;
            cmbPort.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            resources.ApplyResources(cmbPort, "cmbPort");
            cmbPort.Name = "cmbPort";
            // 
            // lPort
            // 
            resources.ApplyResources(lPort, "lPort");
            lPort.Name = "lPort";
            // 
            // lInstructions1
            // 
            resources.ApplyResources(appearance14, "appearance13");
            lInstructions1.Appearance = appearance14;
            resources.ApplyResources(lInstructions1, "lInstructions1");
            lInstructions1.Name = "lInstructions1";
            // 
            // SelectPortPage
            // 
            Controls.Add(gbPort);
            Name = "SelectPortPage";
            SetActive += new System.ComponentModel.CancelEventHandler(SelectPortPage_SetActive);
            Controls.SetChildIndex(gbPort, 0);
            Controls.SetChildIndex(Banner, 0);
            ((System.ComponentModel.ISupportInitialize)(gbPort)).EndInit();
            gbPort.ResumeLayout(false);
            gbPort.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cmbPort)).EndInit();
            ResumeLayout(false);

        }

        #endregion
		#region Properties
		public string PortName
		{
            get
            {
                // Reads the live combo text, which is empty until a port is chosen or restored.
                return cmbPort.Text;
            }
            set
            {
                cmbPort.Text = value;
            }
		}
        #endregion
        //********************************************************************************

        private void InitializeSettings()
        {
            ds = new DataSet();
            DataTable table = ds.Tables.Add("Ports");
            DataColumn col = table.Columns.Add("Name");
            col.DataType = typeof(string);

            // The list is sorted with the default string comparison, so the order is textual:
            // COM1, COM10, COM2.
            List<string> PortNames = new List<string>(SerialPort.GetPortNames());
            PortNames.Sort();
            foreach (string PortName in PortNames)
            {
                DataRow dr = table.NewRow();
                dr["Name"] = PortName;
                table.Rows.Add(dr);
            }

            // Rebinding to a new table drops any rows left over from an earlier visit.
            cmbPort.DataSource = table;
            cmbPort.DisplayLayout.Bands[0].ColHeadersVisible = false;

            // With the empty default, the restore below is skipped when no port has been stored
            // yet.
            string lastPort = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("LastPort", "").ToString();
            // The text is cleared first so that a port that has since disappeared is not left
            // selected from a previous visit.
            cmbPort.Text = string.Empty;
            if (lastPort.Length > 0)
                // be sure that the port still exists
                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow gr in cmbPort.Rows)
                {
                    // is the last used port in this list?
                    if (gr.Cells["Name"].Value.ToString() == lastPort)
                        cmbPort.Text = lastPort;
                }
        }

        /// <summary>
        /// Save the settings
        /// </summary>
        private bool SaveSettings()
        {
            bool retVal = false;
            // Empty text leaves the stored port unchanged and returns false.
            if (cmbPort.Text.Length > 0)
            {
                Jalvinor.TRM.AppSettings.SettingsBase.SetItem("LastPort", cmbPort.Text);
                retVal = true;
            }
            else
                MessageBox.Show(Properties.Resources.Error_NoPort,
                    Properties.Resources.Warning,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            return retVal;
        }
        //********************************************************************************

        #region Event Handlers
   
        /// <summary>
        /// Determine if a serial connection was selected on the welcome page.
        /// </summary>
        /// <param name="pWizard">The Wizard Main form.</param>
        /// <returns>True if the connection is serial, False otherwise.</returns>
        public override bool DisplayPage(WizardForm pWizard)
        {
            // This relies on a page registered under the name "WelcomePage".
            WelcomePage page = (WelcomePage)pWizard.FindPage("WelcomePage");
            return page.IsSerial;
        }
        /// <summary>
        /// Save the selected port before moving on.
        /// </summary>
        public override void OnWizardNext(WF.Wizard.WizardPageEventArgs e)
        {
            // When saving fails, the move is cancelled, so the wizard stays on this page.
            if(SaveSettings())
                base.OnWizardNext(e);
            else
                e.Cancel = true;
        }

        private void SelectPortPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Repeated on each activation so that ports attached or removed since the last visit
            // are reflected.
            InitializeSettings();
        }
 
        #endregion
     }
}
