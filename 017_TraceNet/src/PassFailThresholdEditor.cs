/*
 * Shows the event and link pass/marginal limits for one wavelength and hands them back to the
 * caller. The constructor stores the wavelength and puts it into the two group captions.
 * SetInitialFieldValues copies a trace's flags and limits into the checkboxes and masked edits,
 * and the float properties parse the edited text back out. The checkbox handlers enable each panel
 * of limit fields, keep a marginal box from staying checked or usable while its pass box is off,
 * and raise StateChanged through OnStateChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinMaskedEdit;
using Jalvinor.CF.OTDR.Logic;

namespace Trace_Net
{
    /// <summary>
    /// This is a composed UserControl that allows the user to
    /// edit the threshold values used for the Pass/Fail testing.
    /// </summary>
    public partial class PassFailThresholdEditor : UserControl
    {
        //Wavelength - needed to determine dialog text
        private short mnWavelength;

        public PassFailThresholdEditor(short nWavelength)
        {
            // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();

            // Must be stored before the captions below, which read it back through Wavelength.
            mnWavelength = nWavelength;
            grpEventThresholds.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_Thresholds_Event, Wavelength);
            grpLinkThresholds.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_Thresholds_Link, Wavelength);
        }

        /// <summary>
        /// Copy the CTrace properties that determine pass/fail thesholds, to the UI.
        /// </summary>
        public void SetInitialFieldValues(CTrace trace)
        {
            // Setting Checked runs the CheckedChanged handlers only when the value actually
            // changes. Marginal boxes are set before pass boxes, so a pass box that turns off here
            // clears its marginal box again. Any handler that runs can raise StateChanged while
            // the fields are still being loaded.
            chkUseMarginalEvent.Checked = trace.UseMarginalEventThreshold;
            chkUseMarginalLink.Checked = trace.UseMarginalLinkThreshold;
            chkUsePassFailEvent.Checked = trace.UsePassEventThreshold;
            chkUsePassFailLink.Checked = trace.UsePassLinkThreshold;
            if (!chkUsePassFailEvent.Checked)
                chkUseMarginalEvent.Checked = false;
            if (!chkUsePassFailLink.Checked)
                chkUseMarginalLink.Checked = false;
            // Values go in as current-culture text, and the masked edits then apply their own
            // masks to them.
            txtPassEventRefl.Text = trace.PassReflThreshold.ToString();
            txtPassEventLossRefl.Text = trace.PassLossThreshold.ToString();
            txtPassEventLossNonRefl.Text = trace.PassLossThresholdNonRefl.ToString();
            txtPassLinkLoss.Text = trace.PassLinkLossThreshold.ToString();
            txtPassLinkORL.Text = trace.PassLinkORLThreshold.ToString();
            txtMarginalEventLossRefl.Text = trace.MarginalLossThreshold.ToString();
            txtMarginalEventRefl.Text = trace.MarginalReflThreshold.ToString();
            txtMarginalLinkLoss.Text = trace.MarginalLinkLossThreshold.ToString();
            txtMarginalLinkORL.Text = trace.MarginalLinkORLThreshold.ToString();

        }

        #region Public Members
        public bool UsePassLinkThresholds
        {
            get { return chkUsePassFailLink.Checked; }
        }
        public bool UseMarginalLinkThresholds
        {
            get { return chkUseMarginalLink.Checked; }
        }
        public bool UsePassEventThresholds
        {
            get { return chkUsePassFailEvent.Checked; }
        }
        public bool UseMarginalEventThresholds
        {
            get { return chkUseMarginalEvent.Checked; }
        }
        public short Wavelength
        {
            get { return mnWavelength; }
        }
        [Browsable(false)]
        public float PassEventReflThreshold
        {
            // Raw mode leaves out mask literals such as the dB suffix, so only the number reaches
            // float.Parse. An empty or unparsable field throws FormatException here and in the
            // getters below.
            get { return float.Parse(txtPassEventRefl.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float PassReflEventLossThreshold
        {
            get { return float.Parse(txtPassEventLossRefl.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float PassNonReflEventLossThreshold
        {
            get { return float.Parse(txtPassEventLossNonRefl.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float PassLinkLossThreshold
        {
            get { return float.Parse(txtPassLinkLoss.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float PassLinkORLThreshold
        {
            get { return float.Parse(txtPassLinkORL.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float MarginalReflEventLossThreshold
        {
            get { return float.Parse(txtMarginalEventLossRefl.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float MarginalEventReflThresh
        {
            get { return float.Parse(txtMarginalEventRefl.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float MarginalLinkLossThreshold
        {
            get { return float.Parse(txtMarginalLinkLoss.GetText(MaskMode.Raw)); }
        }
        [Browsable(false)]
        public float MarginalLinkORLThreshold
        {
            get { return float.Parse(txtMarginalLinkORL.GetText(MaskMode.Raw)); }
        }
        #endregion

        #region Events
        private void chkUsePassFailLink_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking pass also clears and disables the marginal box, so marginal link limits
            // are only used while pass link limits are on. If the marginal box was checked,
            // clearing it runs its own handler first, which disables its panel and calls
            // OnStateChanged before the call below.
            pnlLinkPassFailParam.Enabled = chkUsePassFailLink.Checked;
            chkUseMarginalLink.Enabled = chkUsePassFailLink.Checked;
            if (!chkUsePassFailLink.Checked)
                chkUseMarginalLink.Checked = false;
            OnStateChanged();
        }
        private void chkUseMarginalLink_CheckedChanged(object sender, EventArgs e)
        {
            // Marginal boxes only toggle their own field panel and do not affect any other box.
            pnlMarginalLinkParams.Enabled = chkUseMarginalLink.Checked;

            OnStateChanged();
        }
        private void chkUsePassFailEvent_CheckedChanged(object sender, EventArgs e)
        {
            // Event counterpart of the link rule: marginal event limits depend on pass event
            // limits being on.
            pnlPassEventParams.Enabled = chkUsePassFailEvent.Checked;
            chkUseMarginalEvent.Enabled = chkUsePassFailEvent.Checked;
            if (!chkUsePassFailEvent.Checked)
                chkUseMarginalEvent.Checked = false;
            OnStateChanged();
        }
        private void chkUseMarginalEvent_CheckedChanged(object sender, EventArgs e)
        {
            pnlMarginalEventParams.Enabled = chkUseMarginalEvent.Checked;
            OnStateChanged();
        }

        public event EventHandler StateChanged;
        protected void OnStateChanged()
        {
            // Raised for every box change, including the one that turns the last box off.
            // Skips raising when no handler is attached.
            if (StateChanged != null)
                StateChanged(this, new EventArgs());
        }

        #endregion
    }
}
