/*
 * Edits one fibre, or every fibre, of the OPMReport set through Report. Load finds the item for
 * CurrentFiberNumber, fills the combos with the test methods, actual fibre types and connector
 * types allowed for its fibre type, and shows its current values. The text handlers keep the count
 * boxes to digits and track an edited length in mfLength. On OK the counts, connectors, actual
 * fibre type, refractive index, test method and, if changed, the length are written into every
 * chosen item, and DialogResult becomes OK. Report and CurrentFiberNumber must be set before the
 * form loads.
 */
using System;
using System.Windows.Forms;
using Jalvinor.TRM.AppSettings;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;
using Jalvinor.CF.TestData;
using Jalvinor.CF.AutoTest;
using Jalvinor.CF.AutoTest.Logic;
using Jalvinor.CF.Instrument;
using Jalvinor.CF.Instrument.Logic;

namespace Jalvinor.TRM.RulesSelection
{
    public partial class EditFiberDialog : Form
    {
        OPMReport report;
        public OPMReport Report
        {
            get { return report; }
            set { report = value; }
        }
        /// <summary>
        /// Test method to apply on OK: taken from the fibre at load, and replaced by the combo's
        /// selection if the user picks one.
        /// </summary>
        TestMethod mSelectedTestMethod;
        /// <summary>
        /// Length shown at load, in TRMRegistry.DistanceUnits; OK writes a length only when
        /// mfLength differs from it. Both stay 0 when the fibre has no valid length, so any nonzero
        /// entry counts as a change.
        /// </summary>
        float mfOriginalLength;
        float mfLength;

        /// <summary>
        /// Actual fibre types offered in cmbFTA: ftaMM for multimode fibres, ftaSM for all others.
        /// </summary>
        FiberTypeActual[] ftaSM = new FiberTypeActual[] { FiberTypeActual.OS1, FiberTypeActual.OS2, FiberTypeActual.SMUser };
        FiberTypeActual[] ftaMM = new FiberTypeActual[] { FiberTypeActual.OM1_62_5_125um, FiberTypeActual.OM2_50_125um, FiberTypeActual.OM3_LaserOptimized_50_125um, FiberTypeActual.OM4_LaserOptimized_50_125um, FiberTypeActual.MMUser50_125um };

        FiberConnectors mConnectors = new FiberConnectors();
        FiberTypeActualList mFTAList = new FiberTypeActualList();

        /// <summary>
        /// Set while Load writes txtLength, so txtLength_TextChanged skips that programmatic
        /// change.
        /// </summary>
        bool IgnoreEvents;
        public EditFiberDialog()
        {
            InitializeComponent();
        }


        int mnCurrentFiberNumber;
        /// <summary>
        /// Setting this shows the apply-to-all box and unchecks it, so OK edits only the matching
        /// fibre unless the user checks it; if it is never set, the box keeps its designer default
        /// of checked.
        /// </summary>
        public int CurrentFiberNumber
        {
            get { return mnCurrentFiberNumber; }
            set { mnCurrentFiberNumber = value; chkApplyToAll.Visible = true; chkApplyToAll.Checked = false; }
        }
        /// <summary>
        /// Strips every character except digits, '-' and the current culture's decimal separator,
        /// then keeps only the first separator, so "1.2.3" becomes "1.23", and restores the caret
        /// position saved beforehand.
        /// </summary>
        private void CleanText(TextBox txtBox)
        {
            int i = txtBox.SelectionStart;
            char sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];
            for (int x = 0; x < txtBox.Text.Length; x++)
            {
                if (!Char.IsDigit(txtBox.Text[x]) && txtBox.Text[x] != '-' && txtBox.Text[x] != sep)
                {
                    if (x < txtBox.Text.Length + 1)
                    {
                        txtBox.Text = txtBox.Text.Substring(0, x) + txtBox.Text.Substring(x + 1);
                    }
                    else
                    {
                        txtBox.Text = txtBox.Text.Substring(0, x);
                    }
                }
            }
            int count = 0;
            int pos = txtBox.Text.IndexOf(sep);

            while (pos >= 0)
            {
                count++;
                pos++;
                pos = txtBox.Text.IndexOf(sep, pos);
            }
            if (count > 1)
            {
                pos = txtBox.Text.IndexOf(sep) +1;
                txtBox.Text = txtBox.Text.Substring(0, pos) + txtBox.Text.Substring(pos).Replace(sep.ToString(), "");
            }
            txtBox.SelectionStart = i;
        }

        /// <summary>
        /// Returns the index in Report.Items of the item with that fibre number. A number of 0 or
        /// less gives 0, the first item. A number not found gives Items.Count: with fibres 3 and 5,
        /// asking for 5 gives 1 and asking for 7 gives 2, which Load treats as no item and leaves
        /// the fields blank.
        /// </summary>
        private int GetCurrentItem(int CurrentFiberNumber)
        {
            int ret = 0;
            if(CurrentFiberNumber>0)
            for(ret=0; ret< Report.Items.Count; ret++)
            {
                if(Report.Items[ret].FiberNumber == CurrentFiberNumber)
                {
                    return ret;
                }
            }
            return ret;
        }
        private void EditFiberDialog_Load(object sender, EventArgs e)
        {
            int item = GetCurrentItem(CurrentFiberNumber);
            lblUnits.Text = TRMRegistry.DistanceUnits.ToString();

            cmbTestMethod.Items.Clear();
            if (this.Report != null && Report.Items.Count>item)
            {
                OPMItem oi= Report.Items[item];
                TestMethodList ar = TestMethodList.GetSupportedTestMethodList(oi.FiberItem.FiberType);
                foreach(TestMethod t in ar)
                {
                    cmbTestMethod.Items.Add(t);
                }
                txtConnectors.Text = oi.FiberItem.NumberOfConnections.ToString();

                txtSplices.Text = oi.FiberItem.NumberOfSplices.ToString();

                // Without a valid length measurement the box stays empty and both length fields
                // stay 0.
                if(oi.FiberItem.LengthMeasurement != null && oi.FiberItem.LengthMeasurement.IsValid)
                {
                    mfOriginalLength = mfLength = oi.FiberItem.Length.GetInUnits(TRMRegistry.DistanceUnits);
                    IgnoreEvents = true;
                    txtLength.Text = mfLength.ToString("0.0");
                    IgnoreEvents = false;
                }
                cmbFTA.Items.Clear();

                if (oi.FiberItem.FiberType == FiberTypes.Multimode)
                {
                    foreach (FiberTypeActual fta in ftaMM)
                    {
                        cmbFTA.Items.Add(fta);
                    }
                }
                else
                {
                    foreach (FiberTypeActual fta in ftaSM)
                    {
                        cmbFTA.Items.Add(fta);
                    }
                }
                cmbFTA.Text = oi.FiberItem.FiberTypeActualInfo.FTA.ToString();
                // Lookup of actual-fibre-type entries by name; OK reads refractive indexes and
                // FiberTypeActualInfo from it.
                mFTAList = InstrumentBase.CreateSupportedFTAValues();
                
                cmbConnectorType1.Items.Clear();
                cmbConnectorType2.Items.Clear();

                // Entries 0 and 1 of mConnectors are never offered; both combos get the same list
                // starting at index 2.
                for (int x = 2; x < mConnectors.Count; x++)
                {
                    cmbConnectorType1.Items.Add(mConnectors.Values[x]);
                    cmbConnectorType2.Items.Add(mConnectors.Values[x]);
                }
                cmbConnectorType1.Text = oi.FiberItem.FiberConnector1;
                cmbConnectorType2.Text = oi.FiberItem.FiberConnector2;

                // Cleared first, so for a fibre without a test method OK can only use a combo
                // selection.
                cmbTestMethod.Text = String.Empty;
                mSelectedTestMethod = null;
                if (oi.FiberItem.TestMethod != null)
                {
                    cmbTestMethod.Text = oi.FiberItem.TestMethod.ToString();
                    mSelectedTestMethod = oi.FiberItem.TestMethod;
                }
            }
            
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty connections box makes OK do nothing and keeps the dialog open.
            if (txtConnectors.Text.Length == 0)
            {
                return;
            }

            try
            {
                Int32 nconnections = Convert.ToInt32(txtConnectors.Text);
                if (nconnections < 2)
                {
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.Must_have_at_least_2_connections);
                    return;
                }

                Int32 nsplices = 0;
                if (txtSplices.Text.Length > 0)
                {
                    nsplices = Convert.ToInt32(txtSplices.Text);
                }
                // INVALID_READING marks the length as not edited, so the length branch below is
                // skipped for every item.
                double length = MeasurementBase.INVALID_READING;
                if (mfOriginalLength != mfLength)
                {
                    length = mfLength;
                }

                // With apply-to-all checked every item is updated; otherwise every item whose
                // FiberNumber equals CurrentFiberNumber is updated.
                for (int x = 0; x < Report.Items.Count; x++)
                {
                    if (chkApplyToAll.Checked || Report.Items[x].FiberNumber == CurrentFiberNumber)
                    {
                        if (length != MeasurementBase.INVALID_READING)
                        {
                            // A fibre with no length gets a new length measurement at the item's
                            // wavelength, with a zero original length. It also gets a new default
                            // test method whose Launch and Receive cords are set to zero length. A
                            // new OPMItem is then added to the report, taking CableID, key,
                            // record, ends, direction, time stamp and wavelength from the existing
                            // item.
                            if (Report.Items[x].FiberItem.Length == null)
                            {
                                LengthMeasurement lm = new LengthMeasurement(Report.Items[x].WaveLength, TRMRegistry.DistanceUnits, length);
                                lm.OriginalLength = new ATDistance(0);
                                Report.Items[x].FiberItem.Measurements.Add(lm);
                                Report.Items[x].FiberItem.LengthMeasurement = lm;
                                Report.Items[x].FiberItem.TestMethod = new TestMethod();
                                Report.Items[x].FiberItem.TestMethod.Cords["Launch"].LengthMeasurement.Length.RawMillimeters = 0;
                                Report.Items[x].FiberItem.TestMethod.Cords["Receive"].LengthMeasurement.Length.RawMillimeters = 0;
                                OPMItem oi = new OPMItem(lm, Report.FileName);
                                oi.CableID = Report.Items[x].CableID;
                                oi.FiberItem = Report.Items[x].FiberItem;
                                oi.FiberNumber = oi.FiberItem.FiberNumber;
                                oi.End1 = Report.Items[x].End1;
                                oi.IsAZ = Report.Items[x].IsAZ;
                                oi.Key = Report.Items[x].Key;
                                oi.Record = Report.Items[x].Record;
                                oi.TimeStamp = Report.Items[x].TimeStamp;
                                oi.WaveLength = Report.Items[x].WaveLength;
                                oi.WaveLengthUnits = Report.Items[x].WaveLengthUnits;
                                Report.Items.Add(oi);

                            }
                            else
                            {
                                if (Report.Items[x].MeasurementType == MeasurementType.LengthMeasurement)
                                {
                                    // The first edit saves the measured length as OriginalLength;
                                    // later edits keep it because it is then valid.
                                    if (Report.Items[x].FiberItem.LengthMeasurement.OriginalLength == null || !Report.Items[x].FiberItem.LengthMeasurement.OriginalLength.IsValid)
                                    {
                                        Report.Items[x].FiberItem.LengthMeasurement.OriginalLength = new ATDistance(Report.Items[x].FiberItem.LengthMeasurement.Length);
                                    }
                                    // The entered length is the fibre alone. For Extended jumpers
                                    // the Receive cord length is added, and for CO jumpers the
                                    // Calibration cord length, so the stored length includes that
                                    // cord.
                                    Report.Items[x].FiberItem.LengthMeasurement.Length.SetInUnits(TRMRegistry.DistanceUnits, (float)length);
                                    if (Report.Items[x].FiberItem.TestMethod.TestJumperType == TestJumperTypes.OneJumper)
                                    {
                                        Report.Items[x].FiberItem.LengthMeasurement.Length.Add(Report.Items[x].FiberItem.TestMethod.Cords["Receive"].LengthMeasurement.Length);
                                    }
                                    if (Report.Items[x].FiberItem.TestMethod.TestJumperType == TestJumperTypes.ThreeJumper)
                                    {
                                        Report.Items[x].FiberItem.LengthMeasurement.Length.Add(Report.Items[x].FiberItem.TestMethod.Cords["Calibration"].LengthMeasurement.Length);
                                    }
                                }
                            }
                        }

                        Report.Items[x].FiberItem.NumberOfConnections = nconnections;
                        Report.Items[x].FiberItem.NumberOfSplices = nsplices;
                        Report.Items[x].FiberItem.FiberConnector1 = cmbConnectorType1.Text;
                        Report.Items[x].FiberItem.FiberConnector2 = cmbConnectorType2.Text;

                        // Text that maps to None leaves the actual fibre type and refractive index
                        // unchanged.
                        FiberTypeActual fta = StringEnum.GetEnum<FiberTypeActual>(cmbFTA.Text);
                        if (fta != FiberTypeActual.None)
                        {
                            // When the type changes, the new type's index of refraction at this
                            // item's wavelength replaces that of the length and of the saved
                            // original length; wavelengths missing from GIRValues keep their
                            // index.
                            if (Report.Items[x].FiberItem.FiberTypeActualInfo != mFTAList[fta.ToString()])
                            {
                                if (Report.Items[x].FiberItem.LengthMeasurement != null && mFTAList[fta.ToString()].GIRValues.ContainsKey(Report.Items[x].WaveLength))
                                {
                                    Report.Items[x].FiberItem.LengthMeasurement.Length.IndexOfRefraction = mFTAList[fta.ToString()].GIRValues[Report.Items[x].WaveLength];
                                    if (Report.Items[x].FiberItem.LengthMeasurement.OriginalLength != null)
                                    {
                                        Report.Items[x].FiberItem.LengthMeasurement.OriginalLength.IndexOfRefraction = mFTAList[fta.ToString()].GIRValues[Report.Items[x].WaveLength];
                                    }

                                }

                            }
                            Report.Items[x].FiberItem.FiberTypeActualInfo = mFTAList[fta.ToString()];
                        }
                        // Without a combo selection the method loaded from the fibre is used; if
                        // neither exists, the items' test methods are left untouched.
                        if (cmbTestMethod.SelectedItem != null)
                        {
                            mSelectedTestMethod = (TestMethod)cmbTestMethod.SelectedItem;
                        }
                        if (mSelectedTestMethod != null)
                        {
                            // The chosen method's cords are brought to the chosen actual type
                            // before each item gets a new TestMethod built from it.
                            if (fta != mSelectedTestMethod.LaunchCord.FiberTypeActual)
                            {
                                mSelectedTestMethod.UpdateFTA(fta);
                            }

                            Report.Items[x].FiberItem.TestMethod = new TestMethod(mSelectedTestMethod);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a count too large for Int32, is shown and ends OK without
                // setting DialogResult. The dialog stays open, and items already changed keep
                // their changes.
                System.Windows.Forms.MessageBox.Show(ex.Message, Properties.Resources.Fiber_Cant_Be_Edited);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Shared TextChanged handler for the connection and splice boxes. It removes '-' and the
        /// decimal separator because counts are whole and not negative, then CleanText drops other
        /// characters.
        /// </summary>
        private void txtChanged(object sender, EventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (txtBox.Name == "txtConnectors" || txtBox.Name == "txtSplices")
            {
                txtBox.Text = txtBox.Text.Replace("-", "");
                txtBox.Text = txtBox.Text.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "");
            }
            this.CleanText(txtBox);
        }
        /// <summary>
        /// Keeps the length box free of minus signs and copies a parsable value into mfLength.
        /// Empty or unparsable text leaves the last value, so clearing the box does not clear the
        /// length.
        /// </summary>
        private void txtLength_TextChanged(object sender, EventArgs e)
        {
            if (IgnoreEvents)
                return;
            CleanText(txtLength);
            txtLength.Text = txtLength.Text.Replace("-", "");
            float parsedLength;
            if (txtLength.Text.Length > 0 && txtLength.Text!="-" && Single.TryParse(txtLength.Text, out parsedLength))
            {
                mfLength = parsedLength;
            }
        }
    }
}
