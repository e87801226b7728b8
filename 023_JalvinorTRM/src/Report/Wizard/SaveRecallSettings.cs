/*
 * The dialog runs in one of two modes chosen through the Save setter, which also fills the list in
 * recall mode, so it should be set before the dialog is shown. In save mode the button copies
 * matching rows from the shared settings table into a new table named after the typed description,
 * then stores it in SettingsBase.Data and persists it. In recall mode the list shows every other
 * table in SettingsBase.Data as a saved set, which can be loaded into the settings table or
 * deleted. All data lives in SettingsBase.Data; the form itself holds only the mode flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.Report.Wizard.Properties;

namespace Jalvinor.TRM.Report.Wizard
{
    public partial class SaveRecallSettings : Form
    {
        #region Fields (1) 

        /// <summary>
        /// Mode flag read by btnSaveLoad_Click; it stays false (recall) unless the Save setter is
        /// used.
        /// </summary>
        private bool bSave;

        #endregion Fields 

        #region Constructors (1) 

        public SaveRecallSettings()
        {
            InitializeComponent();
        }

        #endregion Constructors 

        #region Properties (1) 

        public bool Save
        {
            set
            {
                bSave = value;
                if (value)
                {
                    this.Text = Resources.Save_Settings;
                    lstDescriptions.Visible = false;
                    this.btnDeleteSettings.Visible = false;
                    // Shrinks the form so it ends just below the description editor and cancel
                    // button. It uses twice the gap between the list's bottom and the cancel
                    // button's top as margin, and adds the non-client frame height because Height
                    // includes it. For example, editor top 40, height 20, button height 25, gap 10
                    // and frame 30 give 40+20+25+20+30 = 135.
                    this.Height = this.txtDescription.Top + this.txtDescription.Height + this.btnCancel.Height + (this.btnCancel.Top - (this.lstDescriptions.Top + this.lstDescriptions.Height)) * 2 + (this.Height - this.ClientRectangle.Height);
                }
                else
                {
                    this.Text = Resources.Recall_Settings;
                    this.txtDescription.Visible = false;
                    this.btnSaveLoad.Text = Resources.SaveLoadText_Load;
                    // The list is filled only here, so a recall dialog whose setter was never
                    // called shows an empty list.
                    LoadList();
                }
            }
        }

        #endregion Properties 

        #region Methods (8) 

        // Private Methods (8) 

        private void AddRow(DataTable dt, string sKey, string sValue)
        {
            DataRow dr = dt.NewRow();
            dr["Key"] = sKey;
            dr["Value"] = sValue;
            dt.Rows.Add(dr);
        }

        private void AddRow(DataTable dt, DataRowView drv)
        {
            DataRow dr = dt.NewRow();
            dr["Key"] = drv["Key"];
            dr["Value"] = drv["Value"];
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// The same DataView is reused, and each call replaces its RowFilter rather than combining
        /// filters.
        /// </summary>
        private void AddSettings(DataTable dt, DataView dv, string sFilter)
        {
            dv.RowFilter = sFilter;
            for (int i = 0; i < dv.Count; i++)
            {
                AddRow(dt, dv[i]);
            }
        }

        /// <summary>
        /// sKey is matched as a substring, so every key containing it anywhere is removed.
        /// </summary>
        private void ClearKeys(string sKey)
        {
            List<DataRow> lstRemoveRows = new List<DataRow>();
            DataView dv = new DataView(SettingsBase.Data.Tables[SettingsBase.SettingsTableName]);
            dv.RowFilter = "Key Like '%" + sKey + "%'";
            // Rows are collected first and removed afterwards, because removing them while walking
            // the filtered view would shift its indices.
            for (int i = 0; i < dv.Count; i++)
            {
                lstRemoveRows.Add(dv[i].Row);
            }
            for (int i = 0; i < lstRemoveRows.Count; i++)
            {
                SettingsBase.Data.Tables[SettingsBase.SettingsTableName].Rows.Remove(lstRemoveRows[i]);
            }
        }

        private void LoadList()
        {
            lstDescriptions.Items.Clear();
            for (int i = 0; i < SettingsBase.Data.Tables.Count; i++)
            {
                DataTable dt = SettingsBase.Data.Tables[i];
                // Every table except the live settings table is treated as a saved set named by
                // its table name.
                if (dt.TableName != SettingsBase.SettingsTableName)
                {
                    lstDescriptions.Items.Add(dt.TableName);
                }
            }
        }

        private void btnSaveLoad_Click(object sender, EventArgs e)
        {
            if (bSave)
            {
                DataTable dt = new DataTable(txtDescription.Text);
                dt.Columns.Add("Key");
                dt.Columns.Add("Value");
                DataView dv = new DataView(SettingsBase.Data.Tables[SettingsBase.SettingsTableName]);
                AddSettings(dt, dv, "Key Like '%Preparer%'");
                AddSettings(dt, dv, "Key Like '%Customer%'");
                AddSettings(dt, dv, "Key Like '%Consultant%'");
                AddSettings(dt, dv, "Key Like '%Project%'");
                AddSettings(dt, dv, "Key Like 'Include%'");
                AddSettings(dt, dv, "Key Like 'DistanceUnits'");
                AddSettings(dt, dv, "Key Like 'ReportCulture'");
                AddSettings(dt, dv, "Key Like 'CoverTemplateOpt'");
                AddSettings(dt, dv, "Key Like 'NumberCoverpages'");
                AddSettings(dt, dv, "Key Like 'SummaryTemplateOpt'");
                AddSettings(dt, dv, "Key Like 'RouteTemplateOpt'");
                AddSettings(dt, dv, "Key Like 'CableTemplateOpt'");
                AddSettings(dt, dv, "Key Like 'DetailTemplateOpt'");
                AddSettings(dt, dv, "Key Like 'IncludeAcceptanceSignature'");
                AddSettings(dt, dv, "Key Like 'CoverPageTemplate'");
                AddSettings(dt, dv, "Key Like 'ReportSummaryTemplate'");
                AddSettings(dt, dv, "Key Like 'RouteSummaryTemplate'");
                AddSettings(dt, dv, "Key Like 'CableSummaryTemplate'");
                AddSettings(dt, dv, "Key Like 'DetailResultsTemplate'");
                AddSettings(dt, dv, "Key Like 'CableFiles'");
                AddSettings(dt, dv, "Key Like 'TemplatePath'");
                AddSettings(dt, dv, "Key Like 'PrintUnzoomed'");
                // Saving under an existing name replaces that set instead of failing on a
                // duplicate table name.
                if (SettingsBase.Data.Tables.Contains(txtDescription.Text))
                {
                    SettingsBase.Data.Tables.Remove(txtDescription.Text);
                }
                SettingsBase.Data.Tables.Add(dt);
                SettingsBase.SaveSettings();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // Load acts only when exactly one entry is selected; otherwise nothing happens and
                // the dialog stays open.
                if (lstDescriptions.SelectedItems.Count == 1)
                {
                    // Party and project keys are cleared first, so values absent from the saved
                    // set do not carry over from the current report.
                    ClearKeys("Preparer");
                    ClearKeys("Customer");
                    ClearKeys("Consultant");
                    ClearKeys("Project");
                    DataTable dtSrc = SettingsBase.Data.Tables[lstDescriptions.SelectedItems[0].ToString()];
                    DataView dv = new DataView(SettingsBase.Data.Tables[SettingsBase.SettingsTableName]);
                    for (int i = 0; i < dtSrc.Rows.Count; i++)
                    {
                        string sKey = dtSrc.Rows[i]["Key"].ToString();
                        string sValue = dtSrc.Rows[i]["Value"].ToString();
                        // Single quotes are doubled to form a valid filter literal. A key with no
                        // wildcard then matches itself, so 0 matches add the row, 1 updates it,
                        // and more than 1 leaves the key unchanged.
                        dv.RowFilter = "Key LIKE '" + sKey.Replace("'", "''") + "'";
                        if (dv.Count == 0)
                        {
                            AddRow(SettingsBase.Data.Tables[SettingsBase.SettingsTableName],sKey, sValue);
                        }
                        else if (dv.Count == 1)
                        {
                            dv[0]["Value"] = sValue;
                        }
                    }
                    // Recall changes only the in-memory settings; SaveSettings is not called on
                    // this path.
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        private void btnDeleteSettings_Click(object sender, EventArgs e)
        {
            if (lstDescriptions.SelectedItems.Count == 1)
            {
                string sKey = lstDescriptions.SelectedItems[0].ToString();
                if (SettingsBase.Data.Tables.Contains(sKey))
                {
                    SettingsBase.Data.Tables.Remove(sKey);
                    SettingsBase.SaveSettings();
                }
                // The list is refreshed even when the selected name was no longer present.
                LoadList();
            }
        }

        #endregion Methods 
    }
}
