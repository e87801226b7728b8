/*
 * Edits the automatic event detection settings for a trace collection and applies them on OK. The
 * constructor finds the first Primary trace and the last Primary trace after it. It fills their
 * read-only info and fiber constants, then fills the launch and receive cable lists, whose
 * selection handlers set the length boxes. The defaults checkbox switches the threshold boxes
 * between fixed values and stored settings and turns editing off or on. On OK every value is
 * parsed in a fixed order, then written to all traces and to the application settings; any failure
 * sets bDoNotClose so that OnClosing keeps the dialog open.
 */
using System;
using System.Windows.Forms;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

namespace Trace_Net.Forms
{
    /// <summary>
    /// Dialog box for configuring the parameters for automatic event recognition
    /// </summary>
    public partial class AutoEventsDialog : BaseForm
    {
        /// <summary>
        /// Maps a distance unit to its localized short label from the resources; any unit not
        /// listed in the switch yields string.Empty.
        /// </summary>
        private static string GetLocalizedShortDistanceUnit(Jalvinor.CF.DistanceUnitTypes dUnit)
        {
            string strRetVal = string.Empty;
            switch (dUnit)
            {
                case Jalvinor.CF.DistanceUnitTypes.Kilometers:
                    strRetVal = Trace_Net.Properties.Resources.DistaceUnit_KilometerShort;
                    break;
                case Jalvinor.CF.DistanceUnitTypes.Miles:
                    strRetVal = Trace_Net.Properties.Resources.DistanceUnit_Miles_Short;
                    break;
                case Jalvinor.CF.DistanceUnitTypes.Kilofeet:
                    strRetVal = Trace_Net.Properties.Resources.DistanceUnit_Kilofeet_Short;
                    break;
                case Jalvinor.CF.DistanceUnitTypes.Meters:
                    strRetVal = Trace_Net.Properties.Resources.DistanceUnit_Meter_Short;
                    break;
                case Jalvinor.CF.DistanceUnitTypes.Millimeters:
                    strRetVal = Trace_Net.Properties.Resources.DistanceUnit_Millimeter_Short;
                    break;
                case Jalvinor.CF.DistanceUnitTypes.Feet:
                    strRetVal = Trace_Net.Properties.Resources.DistanceUnit_Feet_Short;
                    break;
            }
            return strRetVal;
        }

        /// <summary>
        /// Trace collection supplied by the caller; the dialog reads from, and on OK writes into,
        /// the traces reached through it.
        /// </summary>
        private CTraces mTraces;
        /// <summary>
        /// Index of the first Primary trace; after the constructor returns it is always 0 or more,
        /// because index2 is only assigned once index1 is set.
        /// </summary>
        private int index1 = -1;
        /// <summary>
        /// Index of the trace shown in the second group; with three or more Primary traces each
        /// later one overwrites it, so it ends up as the last Primary after the first, and it stays
        /// -1 when there is only one.
        /// </summary>
        private int index2 = -1;
        /// <summary>
        /// Set when OK validation fails so that OnClosing cancels the close that btnOK's
        /// DialogResult triggers; cleared at the start of OK, by Cancel and once a close is refused.
        /// </summary>
        private bool bDoNotClose;

        public AutoEventsDialog(CTraces Traces)
        {
            bDoNotClose = false;
            mTraces = Traces;
            InitializeComponent();

            // Scans every trace and casts it to CDrawnTrace to read its TraceMode; only Primary
            // traces fill the two slots shown in the first and second trace groups.
            for (int i = 0; i < mTraces.Count; i++)
            {
                if (mTraces != null)
                {
                   if ((mTraces[i] as Jalvinor.Windows.Otdr.CDrawnTrace).TraceMode == Jalvinor.Windows.Otdr.TraceModes.Primary)
                    {
                        if (index1 == -1)
                        {
                            index1 = i;
                        }
                        else
                        {
                            index2 = i;
                        }
                    }
                }
            }

            // Because index2 is only assigned after index1, this throws exactly when no Primary
            // trace exists, for example when the collection holds only baseline traces.
            if (index1 < 0 && index2 < 0)
            {
                throw new ArgumentException("No Primary traces found, assuming only baseline traces provided.");
            }

            if (index1 > -1)
            {
                // Wavelength and pulse width are shown with their units through the shared
                // resource format; these boxes are read-only and are never read back.
                txtWavelength1.Text = string.Format(
                    Properties.Resources.Message_DistanceAndUnit,
                    mTraces[index1].Wavelength,
                    Properties.Resources.Unit_Nanometer);
                txtPulse1.Text = string.Format(
                    Properties.Resources.Message_DistanceAndUnit,
                    mTraces[index1].PulseWidth,
                    Properties.Resources.Unit_Nanosecond);
                txtFilename1.Text = mTraces[index1].ToString();
            }

            if (index2 > -1)
            {
                txtWavelength2.Text = string.Format(
                    Trace_Net.Properties.Resources.Message_DistanceAndUnit,
                    mTraces[index2].Wavelength,
                    Trace_Net.Properties.Resources.Unit_Nanometer);
                txtPulse2.Text = string.Format(
                    Trace_Net.Properties.Resources.Message_DistanceAndUnit,
                    mTraces[index2].PulseWidth,
                    Trace_Net.Properties.Resources.Unit_Nanosecond);
                txtFilename2.Text = mTraces[index2].ToString();
            }

            // Masks for the threshold boxes come from the resources; the OK handler parses
            // fixed-length prefixes of these masked texts, so the masks and those lengths must
            // stay in step.
            txtEventLoss.Mask = Trace_Net.Properties.Resources.Mask_Event_Loss;
            txtEventEnd.Mask = Trace_Net.Properties.Resources.Mask_Event_End;
            txtEventReflectance.Mask = Trace_Net.Properties.Resources.Mask_Event_Reflectance;

            // The designer starts chkDefaults checked with the threshold and constant boxes
            // read-only, so CheckStateChanged only fires here when the saved setting is false;
            // that handler then unlocks the boxes and loads the stored values, relying on index1
            // and index2 already being set.
            chkDefaults.Checked = Properties.Settings.Default.AutoEvents_UsingDefaults;

            // Called unconditionally so the boxes are filled even when the checkbox state did not
            // change and its handler did not run.
            LoadDefaults();

            // Launch options are added in a fixed order with Barrier first; the receive Loop case
            // depends on Barrier sitting at index 0.
            comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.None));
            comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing150m));
            comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing500m));
            comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing1km));
            comboLaunch.Items.Add(new FiberTestCableDisplayType(TestCableTypes.User));

            comboRecieve.Items.Add(new FiberTestCableDisplayType(TestCableTypes.None));
            comboRecieve.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing150m));
            comboRecieve.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing500m));
            comboRecieve.Items.Add(new FiberTestCableDisplayType(TestCableTypes.JalvinorRing1km));
            // Loop is offered as a receive option only when the active trace is multimode, and it
            // is added before Specify, so Specify's position in comboRecieve differs between fiber
            // types.
            if (mTraces.ActiveTrace.FiberType == FiberTypes.Multimode)
            {
                comboRecieve.Items.Add(new FiberTestCableDisplayType(TestCableTypes.TRType1));
            }
            comboRecieve.Items.Add(new FiberTestCableDisplayType(TestCableTypes.User));

            // Selections are found with IndexOf, which compares the trace's stored cable type
            // against the display wrappers by their equality; assigning a new index raises the
            // SelectedIndexChanged handlers that fill txtLaunch and txtReceive.
            if (index1 >= 0)
            {
                comboLaunch.SelectedIndex = comboLaunch.Items.IndexOf(mTraces[index1].LaunchCableType);
                comboRecieve.SelectedIndex = comboRecieve.Items.IndexOf(mTraces[index1].ReceiveCableType);
            }
        }

        /// <summary>
        /// Cancels any close while bDoNotClose is set; because btnOK has DialogResult.OK the form
        /// tries to close after every OK click, and this is what keeps it open after a validation
        /// error.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = bDoNotClose;
            bDoNotClose = false;
            base.OnClosing(e);
        }

        /// <summary>
        /// The setting is written before LoadDefaults because LoadDefaults reads it to choose
        /// between the fixed values and the stored ones; the same checked state then makes the
        /// fiber constant and threshold boxes read-only while defaults are in use.
        /// </summary>
        private void chkDefaults_CheckStateChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.AutoEvents_UsingDefaults = chkDefaults.Checked;
            LoadDefaults();
            
            txtGIR1.ReadOnly = chkDefaults.Checked;
            txtBackscatter1.ReadOnly = chkDefaults.Checked;
            txtGIR2.ReadOnly = chkDefaults.Checked;
            txtBackscatter2.ReadOnly = chkDefaults.Checked;
            txtEventEnd.ReadOnly = chkDefaults.Checked;
            txtEventLoss.ReadOnly = chkDefaults.Checked;
            txtEventReflectance.ReadOnly = chkDefaults.Checked;

        }

        /// <summary>
        /// Loads default values for the display based on selected trace or default settings.
        /// </summary>
        private void LoadDefaults()
        {
            // With defaults on, fixed literal strings are shown; otherwise the stored thresholds
            // are formatted and combined with the dB unit, so a loss of 0.2 gives 0.20, an end of
            // 6 gives 6.0 and a reflectance of -65 gives -65.0.
            if (Properties.Settings.Default.AutoEvents_UsingDefaults)
            {
                txtEventLoss.Text = "0.20 dB";
                txtEventEnd.Text = "6.0 dB";
                txtEventReflectance.Text = "-65.0 dB";
            }
            else
            {
                txtEventLoss.Text = string.Format(Properties.Resources.Format_DistAndUnit,
                        Properties.Settings.Default.AutoEvents_EventThresh.ToString("0.00"),
                         Properties.Resources.Unit_dB);
                txtEventEnd.Text = string.Format(Properties.Resources.Format_DistAndUnit,
                    Properties.Settings.Default.AutoEvents_EventEnd.ToString("0.0"),
                    Properties.Resources.Unit_dB);
                txtEventReflectance.Text = string.Format(Properties.Resources.Format_DistAndUnit,
                    Properties.Settings.Default.AutoEvents_EventRefl.ToString("00.0"),
                    Properties.Resources.Unit_dB);
            }

            // The fiber constants are always reloaded from the traces themselves, whatever the
            // defaults flag says, so toggling the checkbox discards any unsaved edits in those
            // boxes.
            if (index1 > -1)
            {
                txtGIR1.Text = mTraces[index1].IOR.ToString();
                txtBackscatter1.Text = mTraces[index1].BackscatterCoef.ToString();
            }

            if (index2 > -1)
            {
                txtGIR2.Text = mTraces[index2].IOR.ToString();
                txtBackscatter2.Text = mTraces[index2].BackscatterCoef.ToString();
            }
        }

        /// <summary>
        /// Sets txtLaunch from the chosen cable type: Barrier disables it at 0.0, the fixed lengths
        /// show 150.0, 500.0 or 1000.0 read-only, and Specify unlocks it prefilled from the first
        /// Primary trace.
        /// </summary>
        private void comboLaunch_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch ((comboLaunch.SelectedItem as FiberTestCableDisplayType).FiberType)
            {
                case TestCableTypes.None:
                    // Disabled rather than cleared, so the 0.0 text still parses as a zero length
                    // on OK.
                    txtLaunch.Enabled = false;
                    txtLaunch.ReadOnly = false;
                    txtLaunch.Text = "0.0";
                    break;
                case TestCableTypes.User:
                    txtLaunch.Enabled = true;
                    txtLaunch.ReadOnly = false;
                    // Prefills from UserOffset in meters; the ###0.0 format keeps one decimal and
                    // at least one integer digit, so 12.34 shows as 12.3 and 0 shows as 0.0.
                    txtLaunch.Text = mTraces[index1].UserOffset.GetInUnits(DistanceUnitTypes.Meters).ToString("###0.0");
                    break;
                case TestCableTypes.JalvinorRing150m:
                    txtLaunch.Enabled = true;
                    txtLaunch.ReadOnly = true;
                    txtLaunch.Text = "150.0";
                    break;
                case TestCableTypes.JalvinorRing500m:
                    txtLaunch.Enabled = true;
                    txtLaunch.ReadOnly = true;
                    txtLaunch.Text = "500.0";
                    break;
                case TestCableTypes.JalvinorRing1km:
                    txtLaunch.Enabled = true;
                    txtLaunch.ReadOnly = true;
                    txtLaunch.Text = "1000.0";
                    break;
                // Any cable type without its own case is handled like Barrier.
                default:
                    txtLaunch.Enabled = false;
                    txtLaunch.ReadOnly = false;
                    txtLaunch.Text = "0.0";
                    break;
            }
        }

        /// <summary>
        /// Mirrors the launch handler for txtReceive, with Specify prefilled from the first Primary
        /// trace's ReceiveCableLength in meters.
        /// </summary>
        private void comboRecieve_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch ((comboRecieve.SelectedItem as FiberTestCableDisplayType).FiberType)
            {
                case TestCableTypes.None:
                    txtReceive.Enabled = false;
                    txtReceive.ReadOnly = false;
                    txtReceive.Text = "0.0";
                    break;
                case TestCableTypes.TRType1:
                    // Loop also forces the launch selection to index 0, the Barrier entry, which
                    // runs the launch handler; both lengths end at 0.0 with txtReceive disabled.
                    comboLaunch.SelectedIndex = 0;
                    txtLaunch.Text = "0.0";
                    txtReceive.ReadOnly = false;
                    txtReceive.Enabled = false;
                    txtReceive.Text = "0.0";
                    break;
                case TestCableTypes.User:
                    txtReceive.Enabled = true;
                    txtReceive.ReadOnly = false;
                    txtReceive.Text = mTraces[index1].ReceiveCableLength.GetInUnits(DistanceUnitTypes.Meters).ToString("###0.0");
                    break;
                case TestCableTypes.JalvinorRing150m:
                    txtReceive.Enabled = true;
                    txtReceive.ReadOnly = true;
                    txtReceive.Text = "150.0";
                    break;
                case TestCableTypes.JalvinorRing500m:
                    txtReceive.Enabled = true;
                    txtReceive.ReadOnly = true;
                    txtReceive.Text = "500.0";
                    break;
                case TestCableTypes.JalvinorRing1km:
                    txtReceive.Enabled = true;
                    txtReceive.ReadOnly = true;
                    txtReceive.Text = "1000.0";
                    break;
                default:
                    txtReceive.Enabled = false;
                    txtReceive.ReadOnly = false;
                    txtReceive.Text = "0.0";
                    break;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Validation order is fixed: fiber constants for the first then second Primary trace,
            // then the loss, reflectance and end thresholds, then the launch and receive lengths,
            // and only then every trace and the settings. Each failure sets the flag, shows a
            // message and returns, so any trace value assigned before that failure stays assigned.
            bDoNotClose = false;

            if (index1 > -1)
            {
                try
                {
                    // The IOR text is taken with the mask literals included, so the fixed
                    // characters of the 1.nnnnnn mask become part of the parsed number; an
                    // ArgumentException, whether from parsing or from the IOR setter, has its
                    // message appended to the error text.
                    mTraces[index1].IOR = float.Parse(txtGIR1.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals));
                }
                catch (ArgumentException a)
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput + "\n\n" + a.Message,
                            Properties.Resources.Error_BadInput_IOR),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (FormatException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_IOR),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (OverflowException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_IOR),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }

                try
                {
                    // Backscatter is read in Raw mask mode, unlike the IOR above.
                    mTraces[index1].BackscatterCoef = float.Parse(txtBackscatter1.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
                }
                catch (ArgumentException aa)
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput + "\n\n" + aa.Message,
                            Properties.Resources.Error_BadInput_Backscatter),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (FormatException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_Backscatter),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (OverflowException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_Backscatter),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
            }

            // Same checks for the second Primary trace, skipped when only one Primary trace was
            // found.
            if (index2 > -1)
            {
                try
                {
                    mTraces[index2].IOR = float.Parse(txtGIR2.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals));
                }
                catch (ArgumentException a)
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput + "\n\n" + a.Message,
                            Properties.Resources.Error_BadInput_IOR),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (FormatException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_IOR),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (OverflowException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_IOR),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }

                try
                {
                    mTraces[index2].BackscatterCoef = float.Parse(txtBackscatter2.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
                }
                catch (ArgumentException aa)
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput + "\n\n" + aa.Message,
                            Properties.Resources.Error_BadInput_Backscatter),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (FormatException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_Backscatter),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
                catch (OverflowException )
                {
                    bDoNotClose = true;
                    MessageBox.Show(
                        string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_Backscatter),
                        Properties.Resources.Error_InvalidInput);

                    return;
                }
            }
            float loss;
            try
            {
                // Only the first four characters of the masked text are parsed, leaving out the
                // unit suffix; with text such as 0.20 dB written by LoadDefaults this gives 0.20.
                loss = float.Parse(txtEventLoss.MaskedTextProvider.ToString(0, 4));
            }
            catch (FormatException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_EventLossThresh),
                    Properties.Resources.Error_InvalidInput);
                // Threshold parse failures are also passed to ExceptionHandler.Log in addition to
                // the message box.
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentNullException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_EventLossThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_EventLossThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }

            float refl;
            try
            {
                // Reflectance takes all five characters of its mask, so -65.5 dB gives -65.5.
                refl = float.Parse(txtEventReflectance.MaskedTextProvider.ToString(0, 5));
            }
            catch (FormatException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_ReflThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentNullException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_ReflThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_ReflThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }

            float end;
            try
            {
                // The end threshold takes only three characters, so 6.0 dB from LoadDefaults gives
                // 6.0.
                end = float.Parse(txtEventEnd.MaskedTextProvider.ToString(0, 3));
            }
            catch (FormatException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_EventEndThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentNullException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_EventEndThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_EventEndThresh),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }

            float launch;
            try
            {
                // Cable lengths are parsed from the plain text boxes, whose keystrokes are
                // filtered by the KeyPress handlers below, and they are treated as meters when
                // applied.
                launch = float.Parse(txtLaunch.Text);
            }
            catch (FormatException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_LaunchCable),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentNullException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_LaunchCable),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_LaunchCable),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }

            float receive;
            try
            {
                receive = float.Parse(txtReceive.Text);
            }
            catch (FormatException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_ReceiveCable),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentNullException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_ReceiveCable),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }
            catch (ArgumentException f)
            {
                bDoNotClose = true;
                MessageBox.Show(
                    string.Format(Properties.Resources.Error_BadInput,
                        Properties.Resources.Error_BadInput_ReceiveCable),
                    Properties.Resources.Error_InvalidInput);
                ExceptionHandler.Log(f);

                return;
            }

            // Thresholds, lengths and cable types go to every trace in the collection, not only
            // the Primary ones; if a setter rejects a threshold with ArgumentException the loop
            // stops, leaving earlier traces updated and later ones untouched.
            foreach (Jalvinor.CF.OTDR.Logic.CTrace t in mTraces)
            {
                    try
                    {
                        t.ReflThreshold = refl;
                    }
                    catch (ArgumentException )
                    {
                        bDoNotClose = true;
                        MessageBox.Show(string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_ReflThresh),
                            Properties.Resources.Error_InvalidInput);
                        return;
                    }

                    try
                    {
                        t.EndThreshold = end;
                    }
                    catch (ArgumentException )
                    {
                        bDoNotClose = true;
                        MessageBox.Show(string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_EventEndThresh),
                            Properties.Resources.Error_InvalidInput);
                        return;
                    }

                    try
                    {
                        t.LossThreshold = loss;
                    }
                    catch (ArgumentException )
                    {
                        bDoNotClose = true;
                        MessageBox.Show(string.Format(Properties.Resources.Error_BadInput,
                            Properties.Resources.Error_BadInput_EventLossThresh),
                            Properties.Resources.Error_InvalidInput);
                        return;
                    }


                    // The launch length is stored as the trace's UserOffset and the receive length
                    // as ReceiveCableLength, both in meters, matching how the Specify cases
                    // prefill the boxes.
                    t.UserOffset.SetInUnits(
                        DistanceUnitTypes.Meters,
                        launch);
                    t.ReceiveCableLength.SetInUnits(
                        DistanceUnitTypes.Meters,
                        receive);

                    t.LaunchCableType = (comboLaunch.SelectedItem as FiberTestCableDisplayType).FiberType;
                    t.ReceiveCableType = (comboRecieve.SelectedItem as FiberTestCableDisplayType).FiberType;
            }

            // Now save the results as the defaults
            Properties.Settings.Default.AutoEvents_LaunchCableLength = launch;
            Properties.Settings.Default.AutoEvents_ReceiveCableLength = receive;

            // Cable states are persisted as the integer values of their TestCableTypes.
            Properties.Settings.Default.AutoEvents_LaunchCableState =
                (int)((FiberTestCableDisplayType)comboLaunch.SelectedItem).FiberType;
            Properties.Settings.Default.AutoEvents_ReceiveCableState =
                (int)((FiberTestCableDisplayType)comboRecieve.SelectedItem).FiberType;

            // LoadDefaults reads these three back when chkDefaults is off, so they are what the
            // next dialog shows.
            Properties.Settings.Default.AutoEvents_EventEnd = end;
            Properties.Settings.Default.AutoEvents_EventRefl = refl;
            Properties.Settings.Default.AutoEvents_EventThresh = loss;

            // Persists every setting changed in memory, which includes the
            // AutoEvents_UsingDefaults flag already set by the checkbox handler.
            Properties.Settings.Default.Save();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clears the flag so that a Cancel click closes the dialog even after a failed OK left
            // it set.
            bDoNotClose = false;
        }

        private void txtLaunch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys that KeyHelp.ValidateKey rejects for the current text are marked handled, so
            // they never reach txtLaunch.
            e.Handled = !(Jalvinor.Windows.KeyHelp.ValidateKey(Jalvinor.Windows.ValidateKeyStyle.Numdot, e.KeyChar, txtLaunch.Text, 3));
        }

        private void txtReceive_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as txtLaunch, applied to the receive length.
            e.Handled = !(Jalvinor.Windows.KeyHelp.ValidateKey(Jalvinor.Windows.ValidateKeyStyle.Numdot, e.KeyChar, txtReceive.Text, 3));
        }
    }
}
