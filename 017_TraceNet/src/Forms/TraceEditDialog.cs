/*
 * Shows the header values of the active trace of a CTraces object in a modal form and writes the
 * editable ones back when OK is pressed. The constructor fills the masks and boxes from
 * mTraces.ActiveTrace. Pressing OK runs UpdateTrace, which parses each field on its own, stores
 * every value that parses and shows a message for each one that does not. UpdateTrace records any
 * failure in bCancelClose, and the FormClosing handler reads that flag to keep the dialog open;
 * the Cancel button clears it so that button closes the form. The OTDR location combo is rebuilt
 * from the near and far site boxes whenever either one loses focus, and Shift+F12 in the comment
 * box toggles the three cable offset boxes between read-only and editable.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinMaskedEdit;
using Jalvinor.CF;
using Jalvinor.CF.OTDR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.Settings.Constants;
using Jalvinor.CF.Settings.Results;
using Jalvinor.CF.Settings.Settings;
using Jalvinor.CF.SettingsManager;
using Jalvinor.Windows.BatchEditor;
using Jalvinor.Windows.BatchEditor.AutoEvents.Editor.User_Controls;
using Jalvinor.Windows.BatchEditor.Batch;
using Jalvinor.Windows.BatchEditor.LinkLogic;
using Jalvinor.Windows.BatchEditor.TestData;
using Jalvinor.Windows.BatchEditor.Utilities;
using Jalvinor.Reporting;
using Jalvinor.Windows;
using Jalvinor.Windows.Configuration;
using Jalvinor.Windows.Controls;
using Jalvinor.Windows.Controls.ResultsManager;
using Jalvinor.Windows.Controls.SettingsManager;
using Jalvinor.Windows.Controls.WavelengthManager;
using Jalvinor.Windows.Localization;
using Jalvinor.Windows.Comm;
using Jalvinor.Windows.Otdr;
using Jalvinor.Devices.OFL200.Communications;
using Properties = Jalvinor.TRM.TraceView.Properties;

namespace Trace_Net.Forms
{
    /// <summary>
    /// Modal dialog to edit the SOR fields
    /// </summary>
    public class TraceEditDialog : BaseForm
    {
        #region Data
        /// <summary>
        /// Reference to active CTraces object
        /// </summary>
        private CTraces mTraces;

        /// <summary>
        /// source of the cancel
        /// </summary>
        private bool bCancelClose = false;

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor, takes the traces whose active trace is edited
        /// </summary>
        public TraceEditDialog(CTraces mTraces)
        {
            //
            // Required for Windows Form Designer support
            //
            this.mTraces = mTraces;
            // mTraces is set before InitializeComponent, and InitMasks and UpdateFields must
            // follow it because both use the controls it creates.
            InitializeComponent();

            // The designer gives the three offset boxes a mask with a {0} slot; InitMasks replaces
            // it with resource masks that carry a distance unit abbreviation, and this has to
            // happen before UpdateFields puts text into those boxes.
            InitMasks();
            UpdateFields();
        }

        /// <summary>
        /// do custom masks here instead of editor
        /// </summary>
        private void InitMasks()
        {

            // Fix BZ#2285  27-Jul-2007
            txtLaunchCable.InputMask = string.Format(Properties.Resources.Mask_LaunchCable, mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
            txtReceiveCable.InputMask = string.Format(Properties.Resources.Mask_ReceiveCable, mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
            txtFrontPanelOffset.InputMask = string.Format(Properties.Resources.Mask_FrontPanelOffset, mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
        }

        #endregion

        #region Events
        /// <summary>
        /// Update the fields of the SOR
        /// </summary>
        void UpdateFields()
        {
            // Several of these boxes are read-only in the designer (averages, data point spacing,
            // range, pulse width, wavelength, event count), and UpdateTrace never parses them
            // back, so their formats only affect what is shown.
            txtAverage.Text = mTraces.ActiveTrace.NumberOfAverages.ToString();
            // The "00.00" format pads to two integer digits and two decimals, for example 5.5
            // becomes "05.50", which fits the nn.nn part of the backscatter mask.
            txtBackScatter.Text = mTraces.ActiveTrace.BackscatterCoef.ToString("00.00");
            txtCableID.Text = mTraces.ActiveTrace.CableID;
            txtCableType.Text = mTraces.ActiveTrace.CableType;

            // Spacing is taken from the first pulse-width section, so the trace must hold at least
            // one entry in PWSections.
            Distance mDist = new Distance( mTraces.ActiveTrace.PWSections[0].DataPointSpacing );  // current data point spacing

            // Spacing is shown in meters when the trace's stored unit is Kilometers, Kilofeet or
            // Meters, and in feet for Feet, Miles or any other value.
            switch (mTraces.ActiveTrace.DistanceUnits)  // unit data is stored in
            {
                case DistanceUnitTypes.Kilometers:
                case DistanceUnitTypes.Kilofeet:
                case DistanceUnitTypes.Meters:
                    mDist.DistanceUnits = DistanceUnitTypes.Meters;
                    break;

                case DistanceUnitTypes.Feet:
                case DistanceUnitTypes.Miles:
                default:
                    mDist.DistanceUnits = DistanceUnitTypes.Feet;
                    break;
            }

            txtDataPoint.Text = string.Format(Properties.Resources.Message_DistanceAndUnit, mDist.InCurrentUnits.ToString(), mDist.DistanceUnitsAbbrev);
            dateTimePickerTrace.Value = mTraces.ActiveTrace.TimeStamp;
            txtFarSite.Text = mTraces.ActiveTrace.FarSite;
            txtFiber.Text = mTraces.ActiveTrace.FiberNumber.ToString();
            // Four decimals, for example 1.46823 shows as "1.4682"; the mask "1.nnnnnn" keeps the
            // leading digit fixed at 1.
            txtIndex.Text = mTraces.ActiveTrace.IOR.ToString("0.0000");
            txtNumEvents.Text = mTraces.ActiveTrace.Events.Count.ToString();
            txtPulsewidth.Text = string.Format(Properties.Resources.Format_DistAndUnit, mTraces.ActiveTrace.PulseWidth.ToString(), Properties.Resources.Unit_Nanosecond);
            txtRange.Text = string.Format(Properties.Resources.Format_DistAndUnit, mTraces.ActiveTrace.Range.InCurrentUnits.ToString(), mTraces.ActiveTrace.Range.DistanceUnitsAbbrev);
            txtReflThresh.Text = mTraces.ActiveTrace.ReflThreshold.ToString("00.00");
            txtTestedBy.Text = mTraces.ActiveTrace.Operator;
            txtOperator2.Text = mTraces.ActiveTrace.Operator2;
            txtCompany.Text = mTraces.ActiveTrace.CompanyName;
            txtTestSite.Text = mTraces.ActiveTrace.NearSite;
            txtTraceComment.Text = mTraces.ActiveTrace.Comment;
            txtWavelength.Text = string.Format(Properties.Resources.Format_DistAndUnit, mTraces.ActiveTrace.Wavelength.ToString(), Properties.Resources.Unit_Nanometer);

            // Fix BZ#2285
            txtLaunchCable.Text = string.Format(Properties.Resources.Format_DistAndUnit, 
                mTraces.ActiveTrace.UserOffset.InCurrentUnits.ToString("0000.0"),
                mTraces.ActiveTrace.UserOffset.DistanceUnitsAbbrev);
            // Each offset is shown with four integer digits and one decimal, for example 12.34
            // becomes "0012.3", followed by its own unit abbreviation, so the text lines up with
            // the nnnn.n mask.
            txtReceiveCable.Text = string.Format(Properties.Resources.Format_DistAndUnit, 
                mTraces.ActiveTrace.ReceiveCableLength.InCurrentUnits.ToString("0000.0"),
                mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
            txtFrontPanelOffset.Text = string.Format(Properties.Resources.Format_DistAndUnit,
                mTraces.ActiveTrace.FrontPanelOffset.InCurrentUnits.ToString("0000.0"),
                mTraces.ActiveTrace.FrontPanelOffset.DistanceUnitsAbbrev);

            // Must run after the near and far site boxes are filled, because the combo items are
            // copied from them; on this first call nothing is selected yet, so the stored
            // ResultsDirectionIdx is used.
            UpdateOTDRLocAt();
        }

        /// <summary>
        /// Update the Trace items
        /// </summary>
        void UpdateTrace()
        {
            // Reset on every OK press so a failure from an earlier attempt does not keep blocking
            // the close once the values are corrected; each block below sets it again on its own
            // failure.
            bCancelClose = false;

            // Each field is parsed in its own try block, so one bad value shows its message but
            // does not stop later fields being stored, and values stored before a failure stay in
            // the trace even when the dialog stays open. uint.Parse throws FormatException for
            // empty or non-numeric text and OverflowException for text such as "-1" or anything
            // above 4294967295.
            try
            {
                mTraces.ActiveTrace.FiberNumber = uint.Parse(txtFiber.Text);
            }
            catch (FormatException)
            {
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_FiberID), Properties.Resources.Error_InvalidInput);
                bCancelClose = true;
            }
            catch (OverflowException)
            {
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_FiberID), Properties.Resources.Error_InvalidInput);
                bCancelClose = true;
            }
            catch (ArgumentException argEx)
            {
                // The ArgumentException branches are the only ones that append the exception
                // message to the error text shown.
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput + "\n\n" + argEx.Message, Properties.Resources.Error_BadInput_FiberID), Properties.Resources.Error_InvalidInput);

                bCancelClose = true;
            }

            try
            {
                // The index is read with literals included so the fixed leading "1." is part of
                // the parsed text, for example "1.468200" parses to 1.4682.
                mTraces.ActiveTrace.IOR = float.Parse(txtIndex.GetText(MaskMode.IncludeLiterals));
            }
            catch (ArgumentException ex)
            {
                bCancelClose = true;

                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput + "\n\n" + ex.Message, Properties.Resources.Error_BadInput_IOR), Properties.Resources.Error_InvalidInput);

            }
            catch (FormatException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_IOR), Properties.Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_IOR), Properties.Resources.Error_InvalidInput);
            }
            try
            {
                // This box and the reflectance threshold box share the mask "-nn.nn dB" and are
                // read in raw mode; a failure of any of the three caught kinds shows a message and
                // keeps the dialog open.
                mTraces.ActiveTrace.BackscatterCoef = float.Parse(txtBackScatter.GetText(MaskMode.Raw));
            }
            catch (FormatException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_Backscatter), Properties.Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_Backscatter), Properties.Resources.Error_InvalidInput);
            }
            catch (ArgumentException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_Backscatter), Properties.Resources.Error_InvalidInput);
            }
            try
            {
                mTraces.ActiveTrace.ReflThreshold = float.Parse(txtReflThresh.GetText(MaskMode.Raw));
            }
            catch (FormatException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_ReflThresh), Properties.Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_ReflThresh), Properties.Resources.Error_InvalidInput);
            }
            catch (ArgumentException argEx)
            {
                bCancelClose = true;

                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput + "\n\n" + argEx.Message, Properties.Resources.Error_BadInput_ReflThresh), Properties.Resources.Error_InvalidInput);
            }

            // Free-text fields are copied without checks, so any text, including an empty string,
            // is accepted.
            mTraces.ActiveTrace.CableID = txtCableID.Text;
            mTraces.ActiveTrace.CableType = txtCableType.Text;
            mTraces.ActiveTrace.Operator = txtTestedBy.Text;
            mTraces.ActiveTrace.CompanyName = txtCompany.Text;
            mTraces.ActiveTrace.Operator2 = txtOperator2.Text;
            mTraces.ActiveTrace.NearSite = txtTestSite.Text;
            mTraces.ActiveTrace.FarSite = txtFarSite.Text;
            mTraces.ActiveTrace.Comment = txtTraceComment.Text;
            // Index 0 is the near (test) site and 1 the far site, matching the item order that
            // UpdateOTDRLocAt builds.
            mTraces.ActiveTrace.ResultsDirectionIdx = cmbOTDRLocation.SelectedIndex;

            // The picker value must lie on or after the lower bound and strictly before the upper
            // bound; outside that range the old time stamp is kept, a message is shown and the
            // close is blocked.
            if ((dateTimePickerTrace.Value.CompareTo(new DateTime(2106, 2, 1))
                 < 0) &&
                (dateTimePickerTrace.Value.CompareTo(new DateTime(1970, 1, 1))
                 >= 0))
            {
                mTraces.ActiveTrace.TimeStamp = dateTimePickerTrace.Value;
            }
            else
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_DateTime), Properties.Resources.Error_InvalidInput);
            }

            try
            {
                // The offsets are written only while their boxes are editable; in the default
                // read-only state their text is ignored, so these boxes cannot block closing until
                // they are unlocked.
                if( !txtLaunchCable.ReadOnly )
                    mTraces.ActiveTrace.UserOffset.InCurrentUnits = float.Parse(txtLaunchCable.GetText(MaskMode.Raw));
            }
            catch (FormatException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_UO)
                    , Properties.Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_UO)
                    , Properties.Resources.Error_InvalidInput);
            }

            try
            {
                if (!txtReceiveCable.ReadOnly)
                    mTraces.ActiveTrace.ReceiveCableLength.InCurrentUnits = float.Parse(txtReceiveCable.GetText(MaskMode.Raw));
            }
            catch (FormatException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_RC)
                    , Properties.Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_RC)
                    , Properties.Resources.Error_InvalidInput);
            }

            try
            {
                if (!txtFrontPanelOffset.ReadOnly)
                    mTraces.ActiveTrace.FrontPanelOffset.InCurrentUnits = float.Parse(txtFrontPanelOffset.GetText(MaskMode.Raw));
            }
            catch (FormatException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_FPO)
                    , Properties.Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
                bCancelClose = true;
                MessageBox.Show(string.Format(Properties.Resources.Error_BadInput, Properties.Resources.Error_BadInput_FPO)
                    , Properties.Resources.Error_InvalidInput);
            }

        }

        /// <summary>
        /// updates the OTDR Location At: combo and text box with the current values
        /// </summary>
        private void UpdateOTDRLocAt()
        {
            // The current selection is saved first because clearing the items resets it; -1 means
            // nothing is selected yet, which is the case on the constructor's call.
            int iIdx = cmbOTDRLocation.SelectedIndex;

            if( iIdx == -1 )  // if none of it is selected use the existing 
                iIdx = mTraces.ActiveTrace.ResultsDirectionIdx;

            // Item 0 is always the near site text and item 1 the far site text, so the saved index
            // keeps pointing at the same end after a site name changes. The index set back must be
            // -1, 0 or 1, since the list holds only two items.
            cmbOTDRLocation.Items.Clear();
            cmbOTDRLocation.Items.Add(txtTestSite.Text);
            cmbOTDRLocation.Items.Add(txtFarSite.Text);
            cmbOTDRLocation.SelectedIndex = iIdx;

            // The read-only box mirrors the chosen item so the location also shows as plain text.
            txtOTDRLocation.Text = cmbOTDRLocation.Text;
        }


        #endregion

        #region Controls

        #region Buttons

        /// <summary>
        /// Update all of the SOR fields
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Runs before the form closes: btnOk has DialogResult OK, so after this handler the
            // form starts closing and FormClosing decides from bCancelClose whether it may.
            UpdateTrace();
        }

        #endregion

        #endregion

        #region Keyboard Processing
        /// <summary>
        /// Handle Keydown event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Cheat code.  
            // Allows editing of the Cable OffSets, this is truly the Secret Spot 
            if (e.KeyCode == Keys.F12 && e.Shift && txtTraceComment.Focused)
            {
                // KeyPreview is set in the designer, so the form sees this key before the focused
                // control. Each press toggles all three boxes together; once editable, UpdateTrace
                // parses and stores their values, and a second press locks them again.
                txtFrontPanelOffset.ReadOnly = !txtFrontPanelOffset.ReadOnly;
                txtLaunchCable.ReadOnly = !txtLaunchCable.ReadOnly;
                txtReceiveCable.ReadOnly = !txtReceiveCable.ReadOnly;
            }

            // Continue being a good little OnKey event handler
            base.OnKeyDown(e);
        }
        #endregion

        private void TraceEditDialog_FormClosing( object sender, FormClosingEventArgs e )
        {
            // Cancels the close when the last UpdateTrace run found a bad value, leaving the form
            // open for correction.
            e.Cancel = bCancelClose;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clears the flag left by a failed OK so the Cancel button, which is also the form's
            // CancelButton for the Escape key, can close the dialog; this handler writes nothing
            // to the trace.
            bCancelClose = false;
        }

        private void txtFarSite_Leave(object sender, EventArgs e)
        {
            // Rebuilds the location combo so its items follow the current far site text.
            UpdateOTDRLocAt();
        }

        private void txtTestSite_Leave(object sender, EventArgs e)
        {
            // Rebuilds the location combo so its items follow the current near site text.
            UpdateOTDRLocAt();
        }

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // InitializeComponent never assigns components, so it can be null here and the check
            // skips disposing it.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TextBox txtTraceComment;
        private System.Windows.Forms.TextBox txtFarSite;
        private System.Windows.Forms.TextBox txtTestSite;
        private System.Windows.Forms.TextBox txtTestedBy;
        private System.Windows.Forms.TextBox txtCableType;
        private System.Windows.Forms.TextBox txtCableID;
        private System.Windows.Forms.TextBox txtAverage;
        private System.Windows.Forms.TextBox txtDataPoint;
        private System.Windows.Forms.TextBox txtRange;
        private System.Windows.Forms.TextBox txtPulsewidth;
        private System.Windows.Forms.TextBox txtWavelength;
        private System.Windows.Forms.TextBox txtNumEvents;
        private System.Windows.Forms.Label lblTraceComment;
        private System.Windows.Forms.Label lblFarSite;
        private System.Windows.Forms.Label lblTestSite;
        private System.Windows.Forms.Label lblOperator1;
        private System.Windows.Forms.Label lblCableType;
        private System.Windows.Forms.Label lblCableID;
        private System.Windows.Forms.Label lblReflThresh;
        private System.Windows.Forms.Label lblNumEvents;
        private System.Windows.Forms.Label lblBackscatter;
        private System.Windows.Forms.Label lblIndex;
        private System.Windows.Forms.Label lblAverage;
        private System.Windows.Forms.Label lblDatapoint;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.Label lblPulsewidth;
        private System.Windows.Forms.Label lblWavelength;
        private System.Windows.Forms.Label lblFiber;
        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerTrace;
        private System.Windows.Forms.Label lblFrontPanel;
        private System.Windows.Forms.Label lblLaunchCable;
        private System.Windows.Forms.Label lblReceiveCable;
        /// <summary>
        /// These masked boxes are read back through GetText with a MaskMode rather than Text, so
        /// the mask decides which characters reach float.Parse.
        /// </summary>
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtBackScatter;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtReflThresh;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtLaunchCable;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtReceiveCable;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtFrontPanelOffset;
        private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtIndex;
        private System.Windows.Forms.TextBox txtFiber;
        private System.Windows.Forms.TextBox txtOperator2;
        private System.Windows.Forms.Label lblOperator2;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblOtdrLoc;
        /// <summary>
        /// A drop-down list, so the user can only choose one of the two site items, never type a
        /// new one.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbOTDRLocation;
        private System.Windows.Forms.TextBox txtOTDRLocation;

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceEditDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.txtTraceComment = new System.Windows.Forms.TextBox();
            this.txtFarSite = new System.Windows.Forms.TextBox();
            this.txtTestSite = new System.Windows.Forms.TextBox();
            this.txtTestedBy = new System.Windows.Forms.TextBox();
            this.txtCableType = new System.Windows.Forms.TextBox();
            this.txtCableID = new System.Windows.Forms.TextBox();
            this.txtAverage = new System.Windows.Forms.TextBox();
            this.txtDataPoint = new System.Windows.Forms.TextBox();
            this.txtRange = new System.Windows.Forms.TextBox();
            this.txtPulsewidth = new System.Windows.Forms.TextBox();
            this.txtWavelength = new System.Windows.Forms.TextBox();
            this.txtNumEvents = new System.Windows.Forms.TextBox();
            this.lblTraceComment = new System.Windows.Forms.Label();
            this.lblFarSite = new System.Windows.Forms.Label();
            this.lblTestSite = new System.Windows.Forms.Label();
            this.lblOperator1 = new System.Windows.Forms.Label();
            this.lblCableType = new System.Windows.Forms.Label();
            this.lblCableID = new System.Windows.Forms.Label();
            this.lblReflThresh = new System.Windows.Forms.Label();
            this.lblNumEvents = new System.Windows.Forms.Label();
            this.lblBackscatter = new System.Windows.Forms.Label();
            this.lblIndex = new System.Windows.Forms.Label();
            this.lblAverage = new System.Windows.Forms.Label();
            this.lblDatapoint = new System.Windows.Forms.Label();
            this.lblRange = new System.Windows.Forms.Label();
            this.lblPulsewidth = new System.Windows.Forms.Label();
            this.lblWavelength = new System.Windows.Forms.Label();
            this.lblFiber = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.dateTimePickerTrace = new System.Windows.Forms.DateTimePicker();
            this.lblFrontPanel = new System.Windows.Forms.Label();
            this.lblLaunchCable = new System.Windows.Forms.Label();
            this.lblReceiveCable = new System.Windows.Forms.Label();
            this.txtBackScatter = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtReflThresh = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtLaunchCable = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtReceiveCable = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtFrontPanelOffset = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtIndex = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtFiber = new System.Windows.Forms.TextBox();
            this.txtOperator2 = new System.Windows.Forms.TextBox();
            this.lblOperator2 = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblOtdrLoc = new System.Windows.Forms.Label();
            this.cmbOTDRLocation = new System.Windows.Forms.ComboBox();
            this.txtOTDRLocation = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // txtTraceComment
            // 
            resources.ApplyResources(this.txtTraceComment, "txtTraceComment");
            this.txtTraceComment.Name = "txtTraceComment";
            // 
            // txtFarSite
            // 
            resources.ApplyResources(this.txtFarSite, "txtFarSite");
            this.txtFarSite.Name = "txtFarSite";
            this.txtFarSite.ReadOnly = true;
            this.txtFarSite.Leave += new System.EventHandler(this.txtFarSite_Leave);
            // 
            // txtTestSite
            // 
            resources.ApplyResources(this.txtTestSite, "txtTestSite");
            this.txtTestSite.Name = "txtTestSite";
            this.txtTestSite.ReadOnly = true;
            this.txtTestSite.Leave += new System.EventHandler(this.txtTestSite_Leave);
            // 
            // txtTestedBy
            // 
            resources.ApplyResources(this.txtTestedBy, "txtTestedBy");
            this.txtTestedBy.Name = "txtTestedBy";
            // 
            // txtCableType
            // 
            resources.ApplyResources(this.txtCableType, "txtCableType");
            this.txtCableType.Name = "txtCableType";
            // 
            // txtCableID
            // 
            resources.ApplyResources(this.txtCableID, "txtCableID");
            this.txtCableID.Name = "txtCableID";
            this.txtCableID.ReadOnly = true;
            // 
            // txtAverage
            // 
            resources.ApplyResources(this.txtAverage, "txtAverage");
            this.txtAverage.Name = "txtAverage";
            this.txtAverage.ReadOnly = true;
            // 
            // txtDataPoint
            // 
            resources.ApplyResources(this.txtDataPoint, "txtDataPoint");
            this.txtDataPoint.Name = "txtDataPoint";
            this.txtDataPoint.ReadOnly = true;
            // 
            // txtRange
            // 
            resources.ApplyResources(this.txtRange, "txtRange");
            this.txtRange.Name = "txtRange";
            this.txtRange.ReadOnly = true;
            // 
            // txtPulsewidth
            // 
            resources.ApplyResources(this.txtPulsewidth, "txtPulsewidth");
            this.txtPulsewidth.Name = "txtPulsewidth";
            this.txtPulsewidth.ReadOnly = true;
            // 
            // txtWavelength
            // 
            resources.ApplyResources(this.txtWavelength, "txtWavelength");
            this.txtWavelength.Name = "txtWavelength";
            this.txtWavelength.ReadOnly = true;
            // 
            // txtNumEvents
            // 
            resources.ApplyResources(this.txtNumEvents, "txtNumEvents");
            this.txtNumEvents.Name = "txtNumEvents";
            this.txtNumEvents.ReadOnly = true;
            // 
            // lblTraceComment
            // 
            resources.ApplyResources(this.lblTraceComment, "lblTraceComment");
            this.lblTraceComment.Name = "lblTraceComment";
            // 
            // lblFarSite
            // 
            resources.ApplyResources(this.lblFarSite, "lblFarSite");
            this.lblFarSite.Name = "lblFarSite";
            // 
            // lblTestSite
            // 
            resources.ApplyResources(this.lblTestSite, "lblTestSite");
            this.lblTestSite.Name = "lblTestSite";
            // 
            // lblOperator1
            // 
            resources.ApplyResources(this.lblOperator1, "lblOperator1");
            this.lblOperator1.Name = "lblOperator1";
            // 
            // lblCableType
            // 
            resources.ApplyResources(this.lblCableType, "lblCableType");
            this.lblCableType.Name = "lblCableType";
            // 
            // lblCableID
            // 
            resources.ApplyResources(this.lblCableID, "lblCableID");
            this.lblCableID.Name = "lblCableID";
            // 
            // lblReflThresh
            // 
            resources.ApplyResources(this.lblReflThresh, "lblReflThresh");
            this.lblReflThresh.Name = "lblReflThresh";
            // 
            // lblNumEvents
            // 
            resources.ApplyResources(this.lblNumEvents, "lblNumEvents");
            this.lblNumEvents.Name = "lblNumEvents";
            // 
            // lblBackscatter
            // 
            resources.ApplyResources(this.lblBackscatter, "lblBackscatter");
            this.lblBackscatter.Name = "lblBackscatter";
            // 
            // lblIndex
            // 
            resources.ApplyResources(this.lblIndex, "lblIndex");
            this.lblIndex.Name = "lblIndex";
            // 
            // lblAverage
            // 
            resources.ApplyResources(this.lblAverage, "lblAverage");
            this.lblAverage.Name = "lblAverage";
            // 
            // lblDatapoint
            // 
            resources.ApplyResources(this.lblDatapoint, "lblDatapoint");
            this.lblDatapoint.Name = "lblDatapoint";
            // 
            // lblRange
            // 
            resources.ApplyResources(this.lblRange, "lblRange");
            this.lblRange.Name = "lblRange";
            // 
            // lblPulsewidth
            // 
            resources.ApplyResources(this.lblPulsewidth, "lblPulsewidth");
            this.lblPulsewidth.Name = "lblPulsewidth";
            // 
            // lblWavelength
            // 
            resources.ApplyResources(this.lblWavelength, "lblWavelength");
            this.lblWavelength.Name = "lblWavelength";
            // 
            // lblFiber
            // 
            resources.ApplyResources(this.lblFiber, "lblFiber");
            this.lblFiber.Name = "lblFiber";
            // 
            // lblDate
            // 
            resources.ApplyResources(this.lblDate, "lblDate");
            this.lblDate.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.lblDate.Name = "lblDate";
            // 
            // dateTimePickerTrace
            // 
            resources.ApplyResources(this.dateTimePickerTrace, "dateTimePickerTrace");
            this.dateTimePickerTrace.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerTrace.Name = "dateTimePickerTrace";
            // 
            // lblFrontPanel
            // 
            resources.ApplyResources(this.lblFrontPanel, "lblFrontPanel");
            this.lblFrontPanel.Name = "lblFrontPanel";
            // 
            // lblLaunchCable
            // 
            resources.ApplyResources(this.lblLaunchCable, "lblLaunchCable");
            this.lblLaunchCable.Name = "lblLaunchCable";
            // 
            // lblReceiveCable
            // 
            resources.ApplyResources(this.lblReceiveCable, "lblReceiveCable");
            this.lblReceiveCable.Name = "lblReceiveCable";
            // 
            // txtBackScatter
            // 
            this.txtBackScatter.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.UseSpecifiedMask;
            this.txtBackScatter.InputMask = "-nn.nn dB";
            resources.ApplyResources(this.txtBackScatter, "txtBackScatter");
            this.txtBackScatter.Name = "txtBackScatter";
            // 
            // txtReflThresh
            // 
            this.txtReflThresh.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.UseSpecifiedMask;
            this.txtReflThresh.InputMask = "-nn.nn dB";
            resources.ApplyResources(this.txtReflThresh, "txtReflThresh");
            this.txtReflThresh.Name = "txtReflThresh";
            // 
            // txtLaunchCable
            // 
            this.txtLaunchCable.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.UseSpecifiedMask;
            this.txtLaunchCable.InputMask = "nnnn.n {0}";
            resources.ApplyResources(this.txtLaunchCable, "txtLaunchCable");
            this.txtLaunchCable.Name = "txtLaunchCable";
            this.txtLaunchCable.ReadOnly = true;
            // 
            // txtReceiveCable
            // 
            this.txtReceiveCable.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.UseSpecifiedMask;
            this.txtReceiveCable.InputMask = "nnnn.n {0}";
            resources.ApplyResources(this.txtReceiveCable, "txtReceiveCable");
            this.txtReceiveCable.Name = "txtReceiveCable";
            this.txtReceiveCable.ReadOnly = true;
            // 
            // txtFrontPanelOffset
            // 
            this.txtFrontPanelOffset.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.UseSpecifiedMask;
            this.txtFrontPanelOffset.InputMask = "nnnn.n {0}";
            resources.ApplyResources(this.txtFrontPanelOffset, "txtFrontPanelOffset");
            this.txtFrontPanelOffset.Name = "txtFrontPanelOffset";
            this.txtFrontPanelOffset.ReadOnly = true;
            // 
            // txtIndex
            // 
            this.txtIndex.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.UseSpecifiedMask;
            this.txtIndex.InputMask = "1.nnnnnn";
            resources.ApplyResources(this.txtIndex, "txtIndex");
            this.txtIndex.Name = "txtIndex";
            // 
            // txtFiber
            // 
            resources.ApplyResources(this.txtFiber, "txtFiber");
            this.txtFiber.Name = "txtFiber";
            this.txtFiber.ReadOnly = true;
            // 
            // txtOperator2
            // 
            resources.ApplyResources(this.txtOperator2, "txtOperator2");
            this.txtOperator2.Name = "txtOperator2";
            // 
            // lblOperator2
            // 
            resources.ApplyResources(this.lblOperator2, "lblOperator2");
            this.lblOperator2.Name = "lblOperator2";
            // 
            // txtCompany
            // 
            resources.ApplyResources(this.txtCompany, "txtCompany");
            this.txtCompany.Name = "txtCompany";
            // 
            // lblCompany
            // 
            resources.ApplyResources(this.lblCompany, "lblCompany");
            this.lblCompany.Name = "lblCompany";
            // 
            // lblOtdrLoc
            // 
            resources.ApplyResources(this.lblOtdrLoc, "lblOtdrLoc");
            this.lblOtdrLoc.Name = "lblOtdrLoc";
            // 
            // cmbOTDRLocation
            // 
            this.cmbOTDRLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbOTDRLocation, "cmbOTDRLocation");
            this.cmbOTDRLocation.FormattingEnabled = true;
            this.cmbOTDRLocation.Name = "cmbOTDRLocation";
            // 
            // txtOTDRLocation
            // 
            resources.ApplyResources(this.txtOTDRLocation, "txtOTDRLocation");
            this.txtOTDRLocation.Name = "txtOTDRLocation";
            this.txtOTDRLocation.ReadOnly = true;
            // 
            // TraceEditDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.txtOTDRLocation);
            this.Controls.Add(this.cmbOTDRLocation);
            this.Controls.Add(this.lblOtdrLoc);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.txtOperator2);
            this.Controls.Add(this.lblOperator2);
            this.Controls.Add(this.txtFiber);
            this.Controls.Add(this.txtIndex);
            this.Controls.Add(this.txtFrontPanelOffset);
            this.Controls.Add(this.txtReceiveCable);
            this.Controls.Add(this.txtLaunchCable);
            this.Controls.Add(this.txtReflThresh);
            this.Controls.Add(this.txtBackScatter);
            this.Controls.Add(this.lblReceiveCable);
            this.Controls.Add(this.lblLaunchCable);
            this.Controls.Add(this.lblFrontPanel);
            this.Controls.Add(this.dateTimePickerTrace);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtTraceComment);
            this.Controls.Add(this.txtFarSite);
            this.Controls.Add(this.txtTestSite);
            this.Controls.Add(this.txtTestedBy);
            this.Controls.Add(this.txtCableType);
            this.Controls.Add(this.txtCableID);
            this.Controls.Add(this.txtAverage);
            this.Controls.Add(this.txtDataPoint);
            this.Controls.Add(this.txtRange);
            this.Controls.Add(this.txtPulsewidth);
            this.Controls.Add(this.txtWavelength);
            this.Controls.Add(this.txtNumEvents);
            this.Controls.Add(this.lblTraceComment);
            this.Controls.Add(this.lblFarSite);
            this.Controls.Add(this.lblTestSite);
            this.Controls.Add(this.lblOperator1);
            this.Controls.Add(this.lblCableType);
            this.Controls.Add(this.lblCableID);
            this.Controls.Add(this.lblReflThresh);
            this.Controls.Add(this.lblNumEvents);
            this.Controls.Add(this.lblBackscatter);
            this.Controls.Add(this.lblIndex);
            this.Controls.Add(this.lblAverage);
            this.Controls.Add(this.lblDatapoint);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.lblPulsewidth);
            this.Controls.Add(this.lblWavelength);
            this.Controls.Add(this.lblFiber);
            this.Controls.Add(this.lblDate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TraceEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TraceEditDialog_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
