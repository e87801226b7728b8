using System;
using System.Collections.Generic;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using Jalvinor.TRM.OPMEdit.Properties;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.IO;
using System.Drawing;
namespace Jalvinor.TRM.OPMEdit
{
	partial class OPMEdit2
	{
        ///<summary>Event for notifying of changes made to cable and route level information.</summary>
        public event EventHandler InfoChanged;
        ///<summary>Fires the <see cref="InfoChanged"/> event.</summary>
        private void OnDataChanged()
        {
            if (InfoChanged != null)
                this.InfoChanged(this, new EventArgs());
        }
        
        #region Program Specific Private Data Members

        DataSet mDataset = new DataSet();
        Dictionary<string, DataRow> mOpmInfoRowCollection = new Dictionary<string, DataRow>();

        string msKey = string.Empty;
        string msOriginalFileName = string.Empty;
        string msBackupCreated = string.Empty;

        OPMReport mOPMReport;
        bool mbReadOnly;
        List<char> lInvalidChars;
        bool mbKeyHandled;
        bool mbShowJobRouteCable;
        bool mbDataChanged;

        #endregion // Program Specific Private Data Members

        #region Constructor

        /// <summary>Initializes a new instance of the <see cref="OPMEdit2"/> class.</summary>
        public OPMEdit2()
        {
            this.InitializeComponent();
            this.SetupFileInfoGrid();
            this.jrcDisplay.Clear();
            this.Key = DateTime.Now.Ticks.ToString();  // Just needs to be guarenteed unique.

            this.lInvalidChars = new List<char>(System.IO.Path.GetInvalidFileNameChars());
            for (int c = 0; c < this.lInvalidChars.Count; )
            {
                if (!char.IsControl(this.lInvalidChars[c]))
                    c++;
                else
                    this.lInvalidChars.Remove(this.lInvalidChars[c]);
            }
            this.lInvalidChars.Add('_');
        }

        #endregion // Constructor

        #region Public Properties

        ///<summary>Gets or sets the path of a backup file if one was created by this control.</summary>
        public string BackupCreated
        {
            get { return this.msBackupCreated; }
            set { this.msBackupCreated = value; }
        }

        ///<summary>Gets or sets whether this control has unsaved data.</summary>
        public bool DataChanged
        {
            get { return this.mbDataChanged; }
            set
            {
                this.mbDataChanged = value;
            }
        }

        ///<summary>Gets the <see cref="Infragistics.Win.UltraWinGrid.UltraGrid"/> control that displays the editable OPM file information.</summary>
        public Infragistics.Win.UltraWinGrid.UltraGrid FileInfo
        {
            get { return this.opmInfoGrid; }
        }

        ///<summary>Gets the <see cref="OPMEditControl"/> that displays the editable wavelength data information.</summary>
        public OPMEditControl GridContainer
        {
            get { return this.opmGrid; }
        }

        ///<summary>Gets or sets the key used to identify this control.</summary>
        public string Key
        {
            get { return this.msKey; }
            set { this.msKey = value; }
        }

        ///<summary>Gets the original file name of the loaded file.</summary>
        public string OriginalFileName
        {
            get { return this.msOriginalFileName; }
        }

        ///<summary>Gets or sets whether this control (and all it's dependent components) is in read-only mode.</summary>
        public bool ReadOnly
        {
            get { return this.mbReadOnly; }
            set
            {
                this.mbReadOnly = value;
                for (int i = 0; i < this.opmInfoGrid.Rows.Count; i++)
                {
                    this.opmInfoGrid.Rows[i].Cells[READONLY_COL].Value = value.ToString();
                    if (this.opmInfoGrid.Rows[i].Cells[READONLY_COL].Value.ToString().ToLower().StartsWith("t"))
                        this.opmInfoGrid.Rows[i].Appearance.BackColor = Color.FromArgb(242, 242, 242);
                    else
                        this.opmInfoGrid.Rows[i].Appearance.BackColor = Color.White;
                }
            }
        }

        ///<summary>Gets or sets the <see cref="OPMReport"/> for this control.</summary>
        public OPMReport Report
        {
            get { return this.mOPMReport; }
            set { this.mOPMReport = value; }
        }

        ///<summary>Gets or sets whether the Job/Route/Cable identifier information is displayed.</summary>
        public bool ShowJobRouteCable
        {
            get { return this.mbShowJobRouteCable; }
            set { this.mbShowJobRouteCable = value; }
        }

        #endregion // Public Properties

        #region Public Methods

        ///<summary>Clears the contents of this control, but does not set it to read-only.</summary>
        public void Clear()
        {
            this.GridContainer.Clear();
            this.jrcDisplay.Clear();
            this.mOPMReport = null;
            
            this.LoadFileInfo(string.Empty, this.mbShowJobRouteCable);
            this.DataChanged = false;
            this.ReadOnly = false;
        }

        ///<summary>Clears the grid of it's loaded file and data.</summary>
        public void ClearGrid()
        {
            this.GridContainer.Clear();
            this.DataChanged = false;
        }

        ///<summary>Gets the file name for this data (loaded, unsaved... whatever).</summary>
        public string GetFileName()
        {
            if (this.mOPMReport != null)
            {
                if (this.mOPMReport.FileName.Length == 0)
                    this.mOPMReport.FileName = Jalvinor.CF.TestData.JobClass.CreateFileNameFromJob(this.mOPMReport.Job);

                return this.mOPMReport.FileName;
            }
            return "";
        }

        ///<summary>Loads a new file.</summary>
        /// <param name="fileItem">The <see cref="FileItem"/> to load.</param>
        public void LoadFile(FileItem fileItem)
        {
            this.GridContainer.LoadFile(fileItem.FileName);
            this.LoadFileInfo(fileItem.FileName, this.ShowJobRouteCable);
            this.msOriginalFileName = fileItem.FileName;
        }   

        ///<summary>Loads the OPM header data from a specified fiel.</summary>
        /// <param name="sFileName">the file name to load data from.</param>
        /// <param name="bAddJobRouteCable">Whether to add the Job/Route/Cable identification boxes above the edit box.</param>
        public void LoadFileInfo(string sFileName, bool bAddJobRouteCable)
        {
            this.jrcDisplay.Clear();

            mDataset.Tables[FILEINFO_TABLE].Rows.Clear();
            mOpmInfoRowCollection.Clear();

            if (sFileName.Length > 0)
                mOPMReport = new OPMReport(sFileName);

            if (mOPMReport == null) // Don't have a valid file name to work with...
            {
                if (bAddJobRouteCable)
                {
                    AddRow(Resources.Info_JobName, string.Empty, false);
                    AddRow(Resources.Info_End1, string.Empty, false);
                    AddRow(Resources.Info_End2, string.Empty, false);
                    AddRow(Resources.Info_CableID, string.Empty, false);
                }
                mOPMReport = new OPMReport();
            }
            else
            {
                if (bAddJobRouteCable)
                {
                    AddRow(Resources.Info_JobName, mOPMReport.Job.Name, false);
                    AddRow(Resources.Info_End1, mOPMReport.Job.ActiveRoute.End1, false);
                    AddRow(Resources.Info_End2, mOPMReport.Job.ActiveRoute.End2, false);
                    AddRow(Resources.Info_CableID, mOPMReport.Job.ActiveCable.CableID, false);
                }

                this.jrcDisplay.Job = mOPMReport.Job.Name;
                this.jrcDisplay.Route = mOPMReport.Job.ActiveRoute.ToString();
                this.jrcDisplay.Cable = mOPMReport.Job.ActiveCable.CableID;
            }

            AddRow(Resources.Info_Customer, mOPMReport.CustomerName, false);
            AddRow(Resources.Info_Contractor, mOPMReport.ContractorName, false);
            AddRow(Resources.Info_Comment, mOPMReport.Comment, false);
            AddRow(Resources.Info_OperatorOne, mOPMReport.Operator1, false);
            AddRow(Resources.Info_OperatorTwo, mOPMReport.Operator2, false);
            AddRow(Resources.Info_Main_Model, mOPMReport.MainModel, true);
            AddRow(Resources.Info_Main_SoftwareRev, mOPMReport.MainSoftwareRev, mOPMReport.MainSoftwareRev.Length > 0);
            AddRow(Resources.Info_Main_SerialNumber, mOPMReport.MainSerialNumber, mOPMReport.MainSerialNumber.Length > 0);

            this.opmInfoGrid.DataSource = mDataset.Tables[FILEINFO_TABLE];
            this.opmInfoGrid.DisplayLayout.Bands[0].Columns[READONLY_COL].Hidden = true;
            for (int i = 0; i < this.opmInfoGrid.Rows.Count; i++)
            {
                if (this.opmInfoGrid.Rows[i].Cells[READONLY_COL].Value.ToString().ToLower().StartsWith("t"))
                    this.opmInfoGrid.Rows[i].Appearance.BackColor = Color.FromArgb(242, 242, 242);
            }
        }   

        ///<summary>Saves the currently loaded file if there is one.</summary>
        
        public bool SaveFile()
        {
            string sFileName = this.mOPMReport.FileName;

            // End any changes in progress.
            this.opmInfoGrid.PerformAction(UltraGridAction.ExitEditMode);

            ResolveJobRouteCable();
            
            try
            {
                this.GridContainer.SaveFile(this.mOPMReport);
                this.DataChanged = false;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AddToDefLog(ex);
                return false;
            }
            return true;
        }
       
        ///<summary>Converts this <see cref="OPMEdit2"/> into a destination for loading files.</summary>
        public void SetAsDestination()
        {
            this.GridContainer.AllowEdit = true;
            this.GridContainer.BiDirectional = true;
            this.GridContainer.EnforceDataIntegrity = true;
            this.GridContainer.ShowDropLabel();
            this.jrcDisplay.Visible = false;
            this.LoadFileInfo(string.Empty, this.ShowJobRouteCable);
            this.msOriginalFileName = this.mOPMReport.FileName;
        }

        #endregion // Public Methods

        #region Private Methods

        ///<summary>Adds a parameter row to the file info grid, or updates the value of an existing one.</summary>
        /// <param name="sKey">The parameter name.</param>
        /// <param name="sValue">The parameter value.</param>
        /// <param name="bReadOnly">Whether the row may not be edited.</param>
        private void AddRow(string sKey, string sValue, bool bReadOnly)
        {
            if (sValue == null)
                return;

            if (!mOpmInfoRowCollection.ContainsKey(sKey))
            {
                DataRow row = mDataset.Tables[FILEINFO_TABLE].NewRow();
                row[PARAM_COL] = sKey.ToString();
                row[VALUE_COL] = sValue;
                row[READONLY_COL] = bReadOnly;
                mDataset.Tables[FILEINFO_TABLE].Rows.Add(row);
                mOpmInfoRowCollection.Add(sKey, row);
                return;
            }

            if (sValue.Length > 0)
            {
                DataRow existingRow = mOpmInfoRowCollection[sKey];
                existingRow[VALUE_COL] = sValue;
            }
        }

        ///<summary>Resolves the Job/Route/Cable identifiers in the editable file info grid and updates the related report members.</summary>
        private void ResolveJobRouteCable()
        {
            string sJobName = string.Empty;
            string sEnd1 = string.Empty;
            string sEnd2 = string.Empty;
            string sCableId = string.Empty;

            DataView view = new DataView(mDataset.Tables[FILEINFO_TABLE]);

            view.RowFilter = "Parameter LIKE '" + Resources.Info_JobName + "'";
            if (view.Count > 0)
            {
                sJobName = view[0][VALUE_COL].ToString();
            }

            view.RowFilter = "Parameter LIKE '" + Resources.Info_End1 + "'";
            if (view.Count > 0)
            {
                sEnd1 = view[0][VALUE_COL].ToString();
            }

            view.RowFilter = "Parameter LIKE '" + Resources.Info_End2 + "'";
            if (view.Count > 0)
            {
                sEnd2 = view[0][VALUE_COL].ToString();
            }

            view.RowFilter = "Parameter LIKE '" + Resources.Info_CableID + "'";
            if (view.Count > 0)
            {
                sCableId = view[0][VALUE_COL].ToString();
            }

            if (sJobName.Length > 0)
                mOPMReport.Job.Name = sJobName;

            if (sCableId.Length > 0 && sCableId != mOPMReport.Job.ActiveCable.CableID)
            {
                Jalvinor.CF.TestData.Cable cable = new Jalvinor.CF.TestData.Cable(sCableId, mOPMReport.Job.ActiveCable);
                mOPMReport.Job.ActiveRoute.Cables.Remove(mOPMReport.Job.ActiveCable);
                mOPMReport.Job.ActiveRoute.Cables.Add(cable);
            }

            if (sEnd1.Length > 0 && sEnd2.Length > 0)
                if (sEnd1 != mOPMReport.Job.ActiveRoute.End1 || sEnd2 != mOPMReport.Job.ActiveRoute.End2)
                {
                    Jalvinor.CF.TestData.Route route = new Jalvinor.CF.TestData.Route(sEnd1, sEnd2, mOPMReport.Job.ActiveRoute.Cables);
                    mOPMReport.Job.Routes.Remove(mOPMReport.Job.ActiveRoute);
                    mOPMReport.Job.Routes.Add(route);
                }

            mOPMReport.FileName = JobClass.CreateFileNameFromJob(mOPMReport.Job);
        }

        ///<summary>Resets/Creates the dataset with a table for the file info grid.</summary>
        private void SetupFileInfoGrid()
        {
            System.Data.DataTable fileInfoTable = new System.Data.DataTable(FILEINFO_TABLE);
            DataColumn col1 = fileInfoTable.Columns.Add(PARAM_COL);
            col1.ReadOnly = true;
            fileInfoTable.Columns.Add(VALUE_COL);
            fileInfoTable.Columns.Add(READONLY_COL);

            mDataset.Tables.Add(fileInfoTable);
            mOpmInfoRowCollection.Clear();
        }

        void opmInfoGrid_BeforeEnterEditMode(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool readOnly = this.opmInfoGrid.ActiveRow.Cells[READONLY_COL].Value.ToString().ToLower().StartsWith("t");
            e.Cancel = readOnly;
        }

        void opmInfoGrid_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this.opmInfoGrid.ActiveRow.Cells[PARAM_COL].Value.ToString() == Resources.Info_JobName
                || this.opmInfoGrid.ActiveRow.Cells[PARAM_COL].Value.ToString() == Resources.Info_End1
                || this.opmInfoGrid.ActiveRow.Cells[PARAM_COL].Value.ToString() == Resources.Info_End2
                || this.opmInfoGrid.ActiveRow.Cells[PARAM_COL].Value.ToString() == Resources.Info_CableID)
                this.mbKeyHandled = e.Handled = lInvalidChars.Contains(e.KeyChar);
            else
                this.mbKeyHandled = false;
        }

        void opmInfoGrid_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            e.Handled = mbKeyHandled;

            // Tab goes to the next editable row (skip over all the readonly rows).
            if (!mbKeyHandled && e.KeyCode == System.Windows.Forms.Keys.Tab && this.opmInfoGrid.ActiveCell.Column.Key == PARAM_COL)
            {
                this.opmInfoGrid.ActiveCell = this.opmInfoGrid.ActiveRow.Cells[VALUE_COL];
                int i = this.opmInfoGrid.ActiveCell.Row.Index;
                for ( ; i < this.opmInfoGrid.Rows.Count; i++)
                    if (!this.opmInfoGrid.Rows[i].Cells[READONLY_COL].Value.ToString().ToLower().StartsWith("t"))
                        break;
                if (i < this.opmInfoGrid.Rows.Count)
                {
                    this.opmInfoGrid.ActiveCell = this.opmInfoGrid.Rows[i].Cells[VALUE_COL];
                    this.opmInfoGrid.PerformAction(UltraGridAction.EnterEditMode);
                }

            }
        }

        void opmInfoGrid_AfterExitEditMode(object sender, EventArgs e)
        {
            if (this.opmInfoGrid.ActiveRow == null) return;

            this.DataChanged = true;

            string key = this.opmInfoGrid.ActiveRow.Cells[PARAM_COL].Value.ToString();
            string value = this.opmInfoGrid.ActiveRow.Cells[VALUE_COL].Value.ToString();

            if (key == Resources.Info_Customer)
                this.mOPMReport.CustomerName = value;
            else if (key == Resources.Info_Contractor)
                this.mOPMReport.ContractorName = value;
            else if (key == Resources.Info_Comment)
                this.mOPMReport.Comment = value;
            else if (key == Resources.Info_OperatorOne)
                this.mOPMReport.Operator1 = value;
            else if (key == Resources.Info_OperatorTwo)
                this.mOPMReport.Operator2 = value;
            else if (key == Resources.Info_Main_Model)
                this.mOPMReport.MainModel = value;
            else if (key == Resources.Info_Main_SerialNumber)
                this.mOPMReport.MainSerialNumber = value;
            else if (key == Resources.Info_Remote_Model)
                this.mOPMReport.RemoteModel = value;
            else if (key == Resources.Info_Remote_SerialNumber)
                this.mOPMReport.RemoteSerialNumber = value;

            this.ResolveJobRouteCable();
            
            this.OnDataChanged();
        }
        void opmGrid_ItemsDropped(object sender, DroppedItem di)
        {
            this.DataChanged = true;
        }
        #endregion // Private Methods
    }
}
