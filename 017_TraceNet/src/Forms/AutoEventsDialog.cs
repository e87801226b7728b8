/*
 * Builds a dialog that lets the user review and change event-detection settings for a set of
 * traces, one editor control per normal-mode trace plus shared threshold and test-cable fields.
 * The constructor fills sortedList, keyed by wavelength, and every later step uses it to get from
 * an editor control back to its trace. LoadDefaults and the checkbox handler fill and lock the
 * fields, and the two combo handlers turn a cable type into a length in metres. btnOK_Click parses
 * everything, writes it to the traces and saves it to settings. It sets bDoNotClose on any
 * failure, and OnClosing reads that flag to keep the form open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvinor.CF;
using Jalvinor.CF.TestData;
using Jalvinor.CF.OTDR.Logic;

using Jalvinor.Windows.ConversionExtensions;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows;

namespace Trace_Net.Forms {
    public partial class AutoEventsDialog : BaseForm {

        /// <summary>
        /// Trace collection passed to the constructor; btnOK_Click writes thresholds and cable
        /// settings to every trace in it, not only to those that got an editor control.
        /// </summary>
        CTraces mTraces;
        /// <summary>
        /// Set to true by any failed parse or assignment in btnOK_Click, and read by OnClosing to
        /// cancel the close that the OK button's DialogResult would otherwise cause; OK and Cancel
        /// both reset it to false first, and OnClosing once it has refused a close.
        /// </summary>
        bool bDoNotClose;

        /// <summary>
        /// Maps a distance unit to its short localized label from resources; a unit not listed in
        /// the switch gives an empty string.
        /// </summary>
        private static string GetLocalizedShortDistanceUnit(DistanceUnitTypes dUnit) {

            string sUnit = string.Empty;
            switch (dUnit) {

                case DistanceUnitTypes.KILOMETERS:
                    sUnit = Jalvinor.TRM.TraceView.Properties.Resources.DistaceUnit_KilometerShort;
                    break;

                case DistanceUnitTypes.MILES:
                    sUnit = Jalvinor.TRM.TraceView.Properties.Resources.DistanceUnit_Miles_Short;
                    break;

                case DistanceUnitTypes.KILOFEET:
                    sUnit = Jalvinor.TRM.TraceView.Properties.Resources.DistanceUnit_Kilofeet_Short;
                    break;

                case DistanceUnitTypes.METERS:
                    sUnit = Jalvinor.TRM.TraceView.Properties.Resources.DistanceUnit_Meter_Short;
                    break;

                case DistanceUnitTypes.MILLIMETERS:
                    sUnit = Jalvinor.TRM.TraceView.Properties.Resources.DistanceUnit_Millimeter_Short;
                    break;

                case DistanceUnitTypes.FEET:
                    sUnit = Jalvinor.TRM.TraceView.Properties.Resources.DistanceUnit_Feet_Short;
                    break;
            }
            return sUnit;
        }

        /// <summary>
        /// Traces keyed by wavelength; SortedList keeps keys in ascending order, so editor controls
        /// are laid out by increasing wavelength, and Add throws ArgumentException when two traces
        /// share a wavelength.
        /// </summary>
        SortedList<short, CDrawnTrace> sortedList = new SortedList<short, CDrawnTrace>();
        public AutoEventsDialog(CTraces Traces) {

            this.bDoNotClose = false;

            this.mTraces = Traces;

            // Must run before any control is touched, since every field used below is created
            // here.
            this.InitializeComponent();

            // Removes the designer's placeholder autoEventsTrace1 so the panel holds only controls
            // built below; without this the empty check further down would always pass.
            this.pnlAEControls.Controls.Clear();
            int nCount = 0;

            this.sortedList.Clear();
            // A null collection leaves the list and panel empty, so the constructor throws at the
            // empty check before mTraces is dereferenced for the active trace.
            if (this.mTraces != null) {

                for (int i = 0; i < this.mTraces.Count; i++) {
                    this.sortedList.Add(this.mTraces[i].Wavelength, this.mTraces[i] as CDrawnTrace);
                }
            }

            // j counts every sorted trace, normal or not, while nCount sets the X position; with
            // traces at 1310, 1550 and 1625 where 1550 is not normal, the 1625 control sits at 1 ×
            // Width.
            for (int j = 0; j < this.sortedList.Keys.Count; j++) {

                CDrawnTrace t = this.sortedList[this.sortedList.Keys[j]];

                // Only NORMAL traces get an editor; traces in other modes still receive thresholds
                // and cable settings on OK.
                if (t.TraceMode == TraceModes.NORMAL) {

                    nCount++;

                    Trace_Net.Controls.AutoEventsTrace ach = new Trace_Net.Controls.AutoEventsTrace();
                    ach.Index = j;
                    // The wavelength on the control is the key LoadDefaults and btnOK_Click use to
                    // find this trace in sortedList.
                    ach.Wavelength = t.Wavelength;
                    ach.Pulse.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, t.PulseWidth, Jalvinor.TRM.TraceView.Properties.Resources.Unit_Nanosecond);
                    // Shows the trace's ToString() value as a file name with the path and
                    // extension removed.
                    ach.FileName.Text = System.IO.Path.GetFileNameWithoutExtension(t.ToString());
                    ach.Location = new System.Drawing.Point(ach.Width * (nCount - 1), 0);

                    this.pnlAEControls.Controls.Add(ach);
                }
            }

            // When more controls exist than the setting allows to be visible, every control is
            // made 30 pixels shorter.
            if (nCount > Jalvinor.TRM.TraceView.Properties.Settings.Default.MaxVisibleWavelengthControls) {

                foreach (Trace_Net.Controls.AutoEventsTrace arg in this.pnlAEControls.Controls) {
                    arg.Height -= 30;
                }
            }
            // Callers must be ready for this exception; it fires when no trace was in NORMAL mode,
            // including an empty or null collection.
            if (this.pnlAEControls.Controls.Count == 0) {
                throw new ArgumentException("No Primary traces found, assuming only baseline traces provided.");
            }

            // Sizes the form to show at most MaxVisibleWavelengthControls editors: with the panel
            // at left 12, control width 100, a limit of 4 and 6 controls, Width = 12 + 100 × 4 +
            // 15 = 427.
            this.Width = this.pnlAEControls.Left + this.pnlAEControls.Controls[0].Width * Math.Min(Jalvinor.TRM.TraceView.Properties.Settings.Default.MaxVisibleWavelengthControls, nCount) + 15;

            // Masks are set before LoadDefaults writes text, so the text is applied against the
            // final mask.
            this.txtEventLoss.Mask = Jalvinor.TRM.TraceView.Properties.Resources.Mask_Event_Loss;
            this.txtEventEnd.Mask = Jalvinor.TRM.TraceView.Properties.Resources.Mask_Event_End;
            this.txtEventReflectance.Mask = Jalvinor.TRM.TraceView.Properties.Resources.Mask_Event_Reflectance;

            // The designer starts the box checked, so CheckStateChanged only fires here when the
            // saved setting is false; its handler then loads values and unlocks the fields.
            this.chkDefaults.Checked = Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_UsingDefaults;
            // Called explicitly because the checkbox handler does not run when the saved setting
            // matches the designer's checked state.
            this.LoadDefaults();


            // Launch choices in fixed order; index 0 is NONE, which
            // comboReceive_SelectedIndexChanged relies on.
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.NONE));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.MANDREL_WRAP));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.FULL_INTERCONNECTION));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.FIBER_TEST_SETUP));
            this.comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.BLIND_INTERCONNECTION));

            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.NONE));
            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.MANDREL_WRAP));
            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.FULL_INTERCONNECTION));
            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.FIBER_TEST_SETUP));

            // HALF_INTERCONNECTION is offered only for receive and only when the active trace is
            // multi-mode, placed before BLIND_INTERCONNECTION, so receive list positions differ by
            // fiber type.
            if (this.mTraces.ActiveTrace.FiberType == FiberTypes.Multi_Mode) {
                this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.HALF_INTERCONNECTION));
            }

            this.comboReceive.Items.Add(new FiberTestCableDisplayType(TestCableTypes.BLIND_INTERCONNECTION));

            // Always true at this point because the empty case already threw; both selections come
            // from mTraces[0], which is not necessarily the lowest wavelength.
            if (this.pnlAEControls.Controls.Count > 0) {

                // Setting SelectedIndex raises the combo's change handler, which fills and locks
                // or unlocks the length box; IndexOf returns -1 when nothing matches, which leaves
                // the combo with no selection.
                this.comboLaunch.SelectedIndex = this.comboLaunch.Items.IndexOf(this.mTraces[0].LaunchCableType);
                this.comboReceive.SelectedIndex = this.comboReceive.Items.IndexOf(this.mTraces[0].ReceiveCableType);
            }
        }

        /// <summary>
        /// Cancels the close that follows a failed OK, then clears the flag so that the next close
        /// (Cancel or the window's close box) goes through.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            e.Cancel = this.bDoNotClose;
            this.bDoNotClose = false;
            base.OnClosing(e);
        }

        /// <summary>
        /// Writes the checkbox to settings before calling LoadDefaults, because LoadDefaults reads
        /// the setting, not the checkbox; the setting is persisted only when OK succeeds.
        /// </summary>
        private void chkDefaults_CheckStateChanged(object sender, EventArgs e) {

            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_UsingDefaults = this.chkDefaults.Checked;

            this.LoadDefaults();

            foreach (Trace_Net.Controls.AutoEventsTrace occ in this.pnlAEControls.Controls) {
                // IOR and backscatter fields are locked together with the three threshold boxes
                // while defaults are in use.
                occ.GIR.ReadOnly = this.chkDefaults.Checked;
                occ.Backscatter.ReadOnly = this.chkDefaults.Checked;
            }

            this.txtEventEnd.ReadOnly = this.chkDefaults.Checked;
            this.txtEventLoss.ReadOnly = this.chkDefaults.Checked;
            this.txtEventReflectance.ReadOnly = this.chkDefaults.Checked;
        }

        /// <summary>
        /// Fills the three threshold boxes from fixed literals or from saved settings, then
        /// refreshes each editor control from its trace. For example, a saved reflectance of -65
        /// formats with "00.0" as "-65.0", and a loss of 0.5 formats with "0.00" as "0.50", both in
        /// the current culture.
        /// </summary>
        private void LoadDefaults() {
            if (Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_UsingDefaults) {
                this.txtEventLoss.Text = "0.20 dB";
                this.txtEventEnd.Text = "6.0 dB";
                this.txtEventReflectance.Text = "-65.0 dB";
            }
            else {
                this.txtEventLoss.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_EventThresh.ToString("0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
                this.txtEventEnd.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_EventEnd.ToString("0.0"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
                this.txtEventReflectance.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_EventRefl.ToString("00.0"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
            }

            // IOR and backscatter always come from the traces, in both branches, so toggling
            // defaults never resets them to fixed values.
            foreach (Trace_Net.Controls.AutoEventsTrace oee in this.pnlAEControls.Controls) {

                oee.GIR.Text = this.sortedList[oee.Wavelength].IOR.ToString();
                oee.Backscatter.Text = this.sortedList[oee.Wavelength].BackscatterCoef.ToString();
            }
        }

        /// <summary>
        /// Turns the chosen launch cable type into a length in metres. MANDREL_WRAP gives 150,
        /// FULL_INTERCONNECTION 500 and FIBER_TEST_SETUP 1000, each read-only.
        /// BLIND_INTERCONNECTION is editable and prefilled. NONE and any other type disable the box
        /// and set it to 0.0.
        /// </summary>
        private void comboLaunch_SelectedIndexChanged(object sender, EventArgs e) {

            FiberTestCableDisplayType cable = this.comboLaunch.SelectedItem as FiberTestCableDisplayType;

            float nLength = 0.0F;

            switch (cable.FiberType) {

                case TestCableTypes.NONE:
                    // The box is disabled but still holds "0.0", so btnOK_Click parses a zero
                    // launch length.
                    this.txtLaunch.Enabled = false;
                    this.txtLaunch.ReadOnly = false;
                    this.txtLaunch.Text = nLength.ToString("0.0");

                    break;

                case TestCableTypes.BLIND_INTERCONNECTION:

                    this.txtLaunch.Enabled = true;
                    this.txtLaunch.ReadOnly = false;

                    if (this.mTraces.Count > 0) {
                        // Prefills from the first trace's UserOffset, the same property
                        // btnOK_Click writes the launch length to; "###0.0" turns 1234.56 into
                        // "1234.6" and 0.4 into "0.4".
                        this.txtLaunch.Text = this.mTraces[0].UserOffset.GetInUnits(DistanceUnitTypes.METERS).ToString("###0.0");
                    }
                    break;

                case TestCableTypes.MANDREL_WRAP:

                    this.txtLaunch.Enabled = true;
                    this.txtLaunch.ReadOnly = true;
                    nLength = 150.0F;
                    this.txtLaunch.Text = nLength.ToString("0.0");

                    break;

                case TestCableTypes.FULL_INTERCONNECTION:

                    this.txtLaunch.Enabled = true;
                    this.txtLaunch.ReadOnly = true;
                    nLength = 500.0F;
                    this.txtLaunch.Text = nLength.ToString("0.0");
                    break;

                case TestCableTypes.FIBER_TEST_SETUP:

                    this.txtLaunch.Enabled = true;
                    this.txtLaunch.ReadOnly = true;
                    nLength = 1000.0F;
                    this.txtLaunch.Text = nLength.ToString("0.0");

                    break;

                default:
                    this.txtLaunch.Enabled = false;
                    this.txtLaunch.ReadOnly = false;
                    this.txtLaunch.Text = nLength.ToString("0.0");
                    break;
            }


        }

        /// <summary>
        /// Same mapping as the launch handler, for the receive cable, plus HALF_INTERCONNECTION.
        /// </summary>
        private void comboReceive_SelectedIndexChanged(object sender, EventArgs e) {

            FiberTestCableDisplayType cable = this.comboReceive.SelectedItem as FiberTestCableDisplayType;

            float nLength = 0.0F;

            switch (cable.FiberType) {

                case TestCableTypes.NONE:
                    this.txtReceive.Enabled = false;
                    this.txtReceive.ReadOnly = false;
                    this.txtReceive.Text = nLength.ToString("0.0");
                    break;

                case TestCableTypes.HALF_INTERCONNECTION:

                    // Index 0 of comboLaunch is NONE; changing it raises the launch handler, which
                    // disables the launch box and sets it to 0.0 before the next line sets it
                    // again.
                    this.comboLaunch.SelectedIndex = 0;
                    this.txtLaunch.Text = nLength.ToString("0.0");

                    this.txtReceive.ReadOnly = false;
                    this.txtReceive.Enabled = false;
                    this.txtReceive.Text = nLength.ToString("0.0");
                    break;

                case TestCableTypes.BLIND_INTERCONNECTION:

                    this.txtReceive.Enabled = true;
                    this.txtReceive.ReadOnly = false;

                    if (this.mTraces.Count > 0) {
                        // Prefills from the first trace's ReceiveCableLength in metres, which
                        // btnOK_Click writes back.
                        this.txtReceive.Text = this.mTraces[0].ReceiveCableLength.GetInUnits(DistanceUnitTypes.METERS).ToString("###0.0");
                    }
                    break;

                case TestCableTypes.MANDREL_WRAP:

                    this.txtReceive.Enabled = true;
                    this.txtReceive.ReadOnly = true;
                    nLength = 150.0F;
                    this.txtReceive.Text = nLength.ToString("0.0");

                    break;

                case TestCableTypes.FULL_INTERCONNECTION:

                    this.txtReceive.Enabled = true;
                    this.txtReceive.ReadOnly = true;
                    nLength = 500.0F;
                    this.txtReceive.Text = nLength.ToString("0.0");
                    break;

                case TestCableTypes.FIBER_TEST_SETUP:

                    this.txtReceive.Enabled = true;
                    this.txtReceive.ReadOnly = true;
                    nLength = 1000.0F;
                    this.txtReceive.Text = nLength.ToString("0.0");
                    break;

                default:
                    this.txtReceive.Enabled = false;
                    this.txtReceive.ReadOnly = false;
                    this.txtReceive.Text = nLength.ToString("0.0");
                    break;
            }
        }

        /// <summary>
        /// Validates and applies everything in a fixed order: per-wavelength IOR and backscatter,
        /// then the five shared numbers, then each trace, then settings. The first failure shows a
        /// message, sets bDoNotClose and returns. Values already assigned to traces at that point
        /// stay assigned.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {

            this.bDoNotClose = false;

            foreach (Trace_Net.Controls.AutoEventsTrace ach in this.pnlAEControls.Controls) {

                try {
                    // IOR text is read with the mask's literal characters included, while
                    // backscatter below uses the raw entered characters; the parsed value goes
                    // straight onto the trace.
                    this.sortedList[ach.Wavelength].IOR = float.Parse(ach.GIR.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals));
                }
                catch (ArgumentException ex) {

                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput + "\n\n" + ex.Message, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_IOR), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }
                catch (FormatException) {

                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_IOR), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }
                catch (OverflowException) {

                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_IOR), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }

                try {
                    this.sortedList[ach.Wavelength].BackscatterCoef = float.Parse(ach.Backscatter.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
                }
                catch (ArgumentException ex) {

                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput + "\n\n" + ex.Message, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_Backscatter), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }
                catch (FormatException) {

                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_Backscatter), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }
                catch (OverflowException) {

                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_Backscatter), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }
            }

            // All five values are parsed before any trace is changed, so a bad threshold or length
            // leaves every trace's thresholds and cables unchanged.
            float nThresh, nRefl, nEnd, nLaunch, nReceive;

            try {
                // Reads only the first four positions of the mask, so characters after them are
                // not parsed; the end threshold below reads three.
                nThresh = float.Parse(this.txtEventLoss.MaskedTextProvider.ToString(0, 4));
            }
            catch (FormatException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventLossThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentNullException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventLossThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentException ex) {
                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventLossThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }

            try {
                nRefl = float.Parse(this.txtEventReflectance.MaskedTextProvider.ToString(0, 5));
            }
            catch (FormatException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_ReflThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentNullException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_ReflThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_ReflThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }

            try {
                nEnd = float.Parse(this.txtEventEnd.MaskedTextProvider.ToString(0, 3));
            }
            catch (FormatException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventEndThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentNullException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventEndThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentException ex) {
                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventEndThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }

            try {
                // Launch and receive lengths are parsed from the whole plain TextBox text in the
                // current culture.
                nLaunch = float.Parse(this.txtLaunch.Text);
            }
            catch (FormatException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_LaunchCable), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentNullException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_LaunchCable), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentException ex) {
                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_LaunchCable), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }

            try {
                nReceive = float.Parse(this.txtReceive.Text);
            }
            catch (FormatException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_ReceiveCable), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentNullException ex) {

                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_ReceiveCable), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }
            catch (ArgumentException ex) {
                this.bDoNotClose = true;
                MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_ReceiveCable), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(ex);
                return;
            }

            // Applies to every trace in the collection, in the order reflectance, end, loss; a
            // setter that throws ArgumentException stops the loop, and earlier traces keep their
            // new values.
            foreach (CDrawnTrace dt in this.mTraces) {

                try {
                    dt.ReflThreshold = nRefl;
                }
                catch (ArgumentException) {

                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_ReflThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }

                try {
                    dt.EndThreshold = nEnd;
                }
                catch (ArgumentException) {
                    
                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventEndThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }

                try {
                    dt.LossThreshold = nThresh;
                }
                catch (ArgumentException) {
                    this.bDoNotClose = true;
                    MessageBox.Show(string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput, Jalvinor.TRM.TraceView.Properties.Resources.Error_BadInput_EventLossThresh), Jalvinor.TRM.TraceView.Properties.Resources.Error_InvalidInput);
                    return;
                }

                // Lengths are stored in metres; the launch length goes to UserOffset, matching
                // where the BLIND_INTERCONNECTION prefill reads it from.
                dt.UserOffset.SetInUnits(DistanceUnitTypes.METERS, nLaunch);
                dt.ReceiveCableLength.SetInUnits(DistanceUnitTypes.METERS, nReceive);

                dt.LaunchCableType = (this.comboLaunch.SelectedItem as FiberTestCableDisplayType).FiberType;
                dt.ReceiveCableType = (this.comboReceive.SelectedItem as FiberTestCableDisplayType).FiberType;

            }

            // Settings are written only after every trace accepted the values; Save also persists
            // AutoEvents_UsingDefaults, which the checkbox handler changed.
            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_LaunchCableLength = nLaunch;
            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_ReceiveCableLength = nReceive;

            // Cable types are saved as the integer value of TestCableTypes.
            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_LaunchCableState = (int)(this.comboLaunch.SelectedItem as FiberTestCableDisplayType).FiberType;

            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_ReceiveCableState = (int)(this.comboReceive.SelectedItem as FiberTestCableDisplayType).FiberType;

            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_EventEnd = nEnd;
            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_EventRefl = nRefl;
            Jalvinor.TRM.TraceView.Properties.Settings.Default.AutoEvents_EventThresh = nThresh;
            Jalvinor.TRM.TraceView.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Clears any flag left by a failed OK so the Cancel button or Escape key can close the
        /// form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            this.bDoNotClose = false;
        }

        /// <summary>
        /// Suppresses a keystroke when KeyHelp.ValidateKey rejects it, given the current text, the
        /// NumberDistance_Unit style and 3.
        /// </summary>
        private void txtLaunch_KeyPress(object sender, KeyPressEventArgs e) {
            e.Handled = !KeyHelp.ValidateKey(Jalvinor.Windows.ValidateKeyStyle.NumberDistance_Unit, e.KeyChar, this.txtLaunch.Text, 3);
        }

        /// <summary>
        /// Same keystroke filter as the launch box, applied to the receive length.
        /// </summary>
        private void txtReceive_KeyPress(object sender, KeyPressEventArgs e) {
            e.Handled = !KeyHelp.ValidateKey(ValidateKeyStyle.NumberDistance_Unit, e.KeyChar, this.txtReceive.Text, 3);
        }
    }
}
