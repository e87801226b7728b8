/*
 * Shows automatic event-detection settings in a two-row grid, with backscatter in one row and
 * group index in the other and one column per wavelength, next to threshold and test-cable
 * editors, and reads the edited values back. A caller first loads values with SetWavelengths, then
 * reads them with GetWaveParameterValues and GetGeneralParamValues. Each cable-type combo box and
 * its length editor update each other through their change handlers. The mbInInitialization flag
 * keeps StateChanged silent while values are being loaded. The defaults check box locks the
 * wavelength columns and the three threshold editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.BatchEditor.AutoEvents.Editor.Properties;

namespace Jalvinor.Windows.BatchEditor.AutoEvents.Editor
{
    public partial class BatchAutoEventParamEditor : UserControl
    {
        private AutoEventWaveParams[] mParamDefaults;
        /// <summary>
        /// Created again by every SetWavelengths call, so they are only valid when at least one
        /// wavelength was loaded.
        /// </summary>
        private UltraDataRow mBcRow;
        private UltraDataRow mGirRow;
        /// <summary>
        /// True only inside SetWavelengths, so that the change handlers fired by loading values do
        /// not raise StateChanged.
        /// </summary>
        private Boolean mbInInitialization;
        private UltraDataSource dataSourceBcGIR = new UltraDataSource();
        /// <summary>
        /// Keys of the wavelength columns in the order they were added, not including the Info
        /// label column; both read-back and locking loop over this list.
        /// </summary>
        private List<String> wavelengthColumns = new List<String>();

        /// <summary>
        /// Raised for user edits, including every length typed while the combo shows the user type,
        /// but not during SetWavelengths.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BatchAutoEventParamEditor()
        {
            this.InitializeComponent();

            // Add items to comboLaunch and comboReceive boxes
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.None));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing150m));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing500m));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing1km));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.User));

            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.None));
            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing150m));
            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing500m));
            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing1km));
            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.User));

            // Finding an item by an enum value works because FiberTestCableDisplayType.Equals
            // accepts a TestCableTypes. Selecting None here fires the combo handler, which writes
            // 0 into the length editor; that value equals None's length, so the editor handler
            // does nothing more.
            this.comboLaunch.SelectedIndex = this.comboLaunch.Items.IndexOf(TestCableTypes.None);
            this.comboReceive.SelectedIndex = this.comboReceive.Items.IndexOf(TestCableTypes.None);
        }

        protected void OnStateChanged()
        {
            if (this.mbInInitialization)
                return;

            if (this.StateChanged != null)
                this.StateChanged(this, new EventArgs());
        }

        public void ResetWavelengths()
        {
            // A new data source drops every column and row of the previous load at once.
            this.dataSourceBcGIR = new UltraDataSource();
            this.ultraGrid1.DataSource = this.dataSourceBcGIR;
            this.wavelengthColumns.Clear();

            this.txtEventEnd.ResetValue();
            this.txtEventLoss.ResetValue();
            this.txtEventReflectance.ResetValue();
            this.txtLaunchCable.ResetValue();
            this.txtReceiveCable.ResetValue();
        }

        public void SetWavelengths(AutoEventWaveParams[] aeWlParams, AutoEventParams aeGenParams)
        {
            // Set before any value is written, because each editor and combo assignment below runs
            // its change handler.
            this.mbInInitialization = true;
            this.mParamDefaults = aeWlParams;
            this.ResetWavelengths();

            if (aeWlParams.Length > 0)
            {
                // The label column is disabled so that only the wavelength cells can be edited.
                UltraDataColumn info = this.dataSourceBcGIR.Band.Columns.Add("Info");
                
                this.ultraGrid1.DisplayLayout.Bands[0].Columns[info.Key].AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
                this.ultraGrid1.DisplayLayout.Bands[0].Columns[info.Key].AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
                this.ultraGrid1.DisplayLayout.Bands[0].Columns[info.Key].CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
                this.ultraGrid1.DisplayLayout.Bands[0].Columns[info.Key].Width = 160;

                this.mBcRow = this.dataSourceBcGIR.Rows.Add();
                this.mGirRow = this.dataSourceBcGIR.Rows.Add();
                this.mBcRow.SetCellValue(info.Key, Resources.BatchEdit_BackscatterCoef);
                this.mGirRow.SetCellValue(info.Key, Resources.BatchEdit_GroupIndex);

                foreach (AutoEventWaveParams param in aeWlParams)
                {
                    // The column key is the wavelength's text, and GetWaveParameterValues parses
                    // it back with Int32.Parse, so it must be an integer string.
                    UltraDataColumn col = this.dataSourceBcGIR.Band.Columns.Add(param.Wavelength.ToString(), typeof(Single));
                    this.wavelengthColumns.Add(col.Key);
                    this.mBcRow.SetCellValue(col.Key, param.BackscatterCoef);
                    this.mGirRow.SetCellValue(col.Key, param.GroupIndex);
                }
            }

            // The cable lengths are written before the combo types. For example, launch length 200
            // with type Jalvinor500m: the length handler first switches the combo to User, then
            // the line below selects Jalvinor500m, whose handler overwrites the length with 500. A
            // fixed cable type therefore overrides a stored length, while the user type keeps it.
            this.txtEventEnd.Value = aeGenParams.EndThreshold;
            this.txtEventLoss.Value = aeGenParams.LossThreshold;
            this.txtEventReflectance.Value = aeGenParams.ReflThresh;
            this.txtLaunchCable.Value = aeGenParams.LaunchCableLen;
            this.txtReceiveCable.Value = aeGenParams.ReceiveCableLen;

            if (this.comboLaunch.Items.IndexOf(aeGenParams.LaunchCableType) < 0)
                this.comboLaunch.Items.Add(new FiberTestCableDisplayType(aeGenParams.LaunchCableType));
            if (this.comboReceive.Items.IndexOf(aeGenParams.ReceiveCableType) < 0)
                this.comboReceive.Items.Add(new FiberTestCableDisplayType(aeGenParams.ReceiveCableType));

            this.comboLaunch.SelectedIndex = this.comboLaunch.Items.IndexOf(aeGenParams.LaunchCableType);
            this.comboReceive.SelectedIndex = this.comboReceive.Items.IndexOf(aeGenParams.ReceiveCableType);

            // Applies the current check box state to the columns created above; any StateChanged
            // raised inside it is still suppressed.
            this.SetReadonlyState(this.chkUseDefaults.Checked);
            this.mbInInitialization = false;
        }

        /// <summary>
        /// Builds one entry per wavelength column from the current grid cells, keyed by the integer
        /// wavelength.
        /// </summary>
        public Dictionary<int, AutoEventWaveParams> GetWaveParameterValues()
        {
            Dictionary<int, AutoEventWaveParams> dict = new Dictionary<int, AutoEventWaveParams>();
            AutoEventWaveParams value;

            foreach (String wlCol in this.wavelengthColumns)
            {
                value = new AutoEventWaveParams();
                value.BackscatterCoef = Convert.ToSingle(this.mBcRow[wlCol]);
                value.GroupIndex = Convert.ToSingle(this.mGirRow[wlCol]);

                dict.Add(Int32.Parse(wlCol), value);
            }

            return dict;
        }

        /// <summary>
        /// An editor left empty converts to 0, because Convert.ToSingle turns null into 0.
        /// </summary>
        public AutoEventParams GetGeneralParamValues()
        {
            return new AutoEventParams()
            {
                EndThreshold = Convert.ToSingle(this.txtEventEnd.Value),
                LossThreshold = Convert.ToSingle(this.txtEventLoss.Value),
                ReflThresh = Convert.ToSingle(this.txtEventReflectance.Value),
                LaunchCableLen = Convert.ToSingle(this.txtLaunchCable.Value),
                ReceiveCableLen = Convert.ToSingle(this.txtReceiveCable.Value),
                LaunchCableType = (this.comboLaunch.SelectedItem as FiberTestCableDisplayType).FiberType,
                ReceiveCableType = (this.comboReceive.SelectedItem as FiberTestCableDisplayType).FiberType
            };
        }

        /// <summary>
        /// Only the wavelength columns and the three threshold editors are locked; the cable
        /// controls stay editable in both states. Unlocking counts as a state change, locking does
        /// not.
        /// </summary>
        private void SetReadonlyState(Boolean readOnly)
        {
            if (!readOnly)
                this.OnStateChanged();

            Infragistics.Win.UltraWinGrid.Activation act = readOnly ? Infragistics.Win.UltraWinGrid.Activation.Disabled : Infragistics.Win.UltraWinGrid.Activation.AllowEdit;

            foreach (String wlCol in this.wavelengthColumns)
            {
                this.ultraGrid1.DisplayLayout.Bands[0].Columns[wlCol].CellActivation = act;
            }

            this.txtEventEnd.ReadOnly = readOnly;
            this.txtEventLoss.ReadOnly = readOnly;
            this.txtEventReflectance.ReadOnly = readOnly;
        }

        /// <summary>
        /// Gives the fixed length in metres for a cable type: 0 for None and both test-reel types,
        /// and NaN for User and any other type, meaning the length is left to the user.
        /// </summary>
        private Single GetNumValue(TestCableTypes cableType)
        {
            switch (cableType)
            {
                case TestCableTypes.None: return 0;
                case TestCableTypes.TRType1: return 0;
                case TestCableTypes.TRType2: return 0;

                case TestCableTypes.JalvinorRing150m: return 150;
                case TestCableTypes.JalvinorRing500m: return 500;
                case TestCableTypes.JalvinorRing1km: return 1000;
            }

            return Single.NaN;
        }

        /// <summary>
        /// Picking a fixed type writes its length into the editor; that editor's handler then finds
        /// the length equal to the type's length and leaves the combo as it is.
        /// </summary>
        private void comboLaunch_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnStateChanged();

            Single value = GetNumValue((this.comboLaunch.SelectedItem as FiberTestCableDisplayType).FiberType);

            // A comparison with == against NaN is always false, so CompareTo is used, which treats
            // NaN as equal to NaN; the length is written only when the type has a fixed length.
            if (value.CompareTo(Single.NaN) != 0)
            {
                this.txtLaunchCable.Value = value;
            }
        }

        private void comboReceive_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnStateChanged();

            Single value = GetNumValue((this.comboReceive.SelectedItem as FiberTestCableDisplayType).FiberType);

            if (value.CompareTo(Single.NaN) != 0)
            {
                this.txtReceiveCable.Value = value;
            }        
        }

        /// <summary>
        /// Keeps the combo consistent with a typed length. For example, with the combo on
        /// Jalvinor500m, typing 320 differs from 500, so the combo switches to User and its handler
        /// keeps 320. Typing 0 selects None.
        /// </summary>
        private void txtLaunchCable_ValueChanged(object sender, EventArgs e)
        {
            if (this.txtLaunchCable.Value != null)
            {
                Single currVal = Convert.ToSingle(this.txtLaunchCable.Value);

                // Under the user type the comparison is against NaN, which never compares as
                // equal, so every typed length raises StateChanged. Values below zero match
                // neither branch.
                if (currVal.CompareTo(GetNumValue((this.comboLaunch.SelectedItem as FiberTestCableDisplayType).FiberType)) != 0)
                {
                    this.OnStateChanged();

                    if (currVal > 0)
                    {
                        this.comboLaunch.SelectedIndex = this.comboLaunch.Items.IndexOf(TestCableTypes.User);
                    }
                    else if (currVal == 0)
                    {
                        this.comboLaunch.SelectedIndex = this.comboLaunch.Items.IndexOf(TestCableTypes.None);
                    }
                }
            }
        }

        /// <summary>
        /// Works like the launch handler, but for the receive cable combo and length.
        /// </summary>
        private void txtReceiveCable_ValueChanged(object sender, EventArgs e)
        {
            if (this.txtReceiveCable.Value != null)
            {
                Single currVal = Convert.ToSingle(this.txtReceiveCable.Value);

                if (currVal.CompareTo(GetNumValue((this.comboReceive.SelectedItem as FiberTestCableDisplayType).FiberType)) != 0)
                {
                    this.OnStateChanged();

                    if (currVal > 0)
                    {
                        this.comboReceive.SelectedIndex = this.comboReceive.Items.IndexOf(TestCableTypes.User);
                    }
                    else if (currVal == 0)
                    {
                        this.comboReceive.SelectedIndex = this.comboReceive.Items.IndexOf(TestCableTypes.None);
                    }
                }
            }
        }
        private void chkUseDefaults_CheckedChanged(object sender, EventArgs e)
        {
            this.SetReadonlyState(this.chkUseDefaults.Checked);
        }
    }

    /// <summary>
    /// Wraps a TestCableTypes so that the combo boxes show its resource text and can be searched by
    /// the bare enum value.
    /// </summary>
    public class FiberTestCableDisplayType
    {
        private TestCableTypes meType;

        public TestCableTypes FiberType
        {
            get { return this.meType; }
            set { this.meType = value; }
        }

        public FiberTestCableDisplayType(TestCableTypes eType)
        {
            this.meType = eType;
        }

        /// <summary>
        /// Types without a case here, such as TRType2 (test reel without connector), show as an empty string.
        /// </summary>
        public override string ToString()
        {
            string sVal = string.Empty;

            switch (this.meType)
            {
                case TestCableTypes.None:
                    sVal = Resources.FiberType_None;
                    break;
                case TestCableTypes.TRType1:
                    sVal = Resources.FiberType_TR;
                    break;
                case TestCableTypes.User:
                    sVal = Resources.FiberType_User;
                    break;
                case TestCableTypes.JalvinorRing150m:
                    sVal = Resources.FiberType_Jalvinor150m;
                    break;
                case TestCableTypes.JalvinorRing500m:
                    sVal = Resources.FiberType_Jalvinor500m;
                    break;
                case TestCableTypes.JalvinorRing1km:
                    sVal = Resources.FiberType_Jalvinor1km;
                    break;
            }

            return sVal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Equal to a bare TestCableTypes with the same value; otherwise only to the same instance,
        /// through object reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TestCableTypes)
            {
                return this.meType.Equals(obj);
            }

            return base.Equals(obj);
        }
    }
}
