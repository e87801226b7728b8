/*
 * Edits the pass and marginal thresholds of the active trace and, on OK, writes them back and
 * re-evaluates the pass/fail state of the trace's link and events.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;
using Trace_Net.Properties;

namespace Trace_Net.Forms
{
    /// <summary>
    /// Dialog for the event and link thresholds of the active trace. Ten value rows and four enable
    /// boxes are built from parallel arrays, and the values and flags are loaded from
    /// mTraces.ActiveTrace. On OK the active trace is looked up again, every value is parsed before
    /// anything is written, the flags and values are stored, and EvaluateThresholds recomputes the
    /// pass/fail state. A parse error or an exception keeps the dialog open.
    /// </summary>
    public class ReCalcForm : BaseForm
    {
        /// <summary>
        /// asLabels, mGetters, mSetters and txtValues share indexes. Rows 0–2 are the pass event
        /// thresholds, 3–5 the marginal event thresholds, 6–7 the pass link thresholds and 8–9 the
        /// marginal link thresholds.
        /// </summary>
        private delegate float ThresholdGetter(CTrace t);
        private delegate void ThresholdSetter(CTrace t, float f);

        /// <summary>
        /// ActiveTrace is read once when the form is built and again on OK. If the active trace
        /// changes in between, OK writes to the trace that is active at that moment.
        /// </summary>
        private readonly CTraces mTraces;
        private readonly CheckBox chkPassEvent = new CheckBox();
        private readonly CheckBox chkMarginalEvent = new CheckBox();
        private readonly CheckBox chkPassLink = new CheckBox();
        private readonly CheckBox chkMarginalLink = new CheckBox();
        private readonly TextBox[] txtValues;
        private readonly ThresholdGetter[] mGetters;
        private readonly ThresholdSetter[] mSetters;
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public ReCalcForm(CTraces traces)
        {
            mTraces = traces;
            Text = Resources.Message_Thresholds_Event;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // This is a provisional size; the final height is set from the layout below.
            ClientSize = new Size(420, 420);

            string[] asLabels = new string[] {
                Resources.Warn_Threshold_PassEventLoss, Resources.Warn_Threshold_PassEventNonReflLoss, Resources.Warn_Threshold_PassEventReflectance,
                Resources.Warn_Threshold_MarginalEventLoss, Resources.Warn_Threshold_MarginalEventNonReflLoss, Resources.Warn_Threshold_MarginalEventReflectance,
                Resources.Warn_Threshold_PassLinkLoss, Resources.Warn_Threshold_PassLinkORL,
                Resources.Warn_Threshold_MarginalLinkLoss, Resources.Warn_Threshold_MarginalLinkORL };
            mGetters = new ThresholdGetter[] {
                t => t.PassLossThreshold, t => t.PassLossThresholdNonRefl, t => t.PassReflThreshold,
                t => t.MarginalLossThreshold, t => t.MarginalLossThresholdNonRefl, t => t.MarginalReflThreshold,
                t => t.PassLinkLossThreshold, t => t.PassLinkORLThreshold,
                t => t.MarginalLinkLossThreshold, t => t.MarginalLinkORLThreshold };
            mSetters = new ThresholdSetter[] {
                (t, f) => t.PassLossThreshold = f, (t, f) => t.PassLossThresholdNonRefl = f, (t, f) => t.PassReflThreshold = f,
                (t, f) => t.MarginalLossThreshold = f, (t, f) => t.MarginalLossThresholdNonRefl = f, (t, f) => t.MarginalReflThreshold = f,
                (t, f) => t.PassLinkLossThreshold = f, (t, f) => t.PassLinkORLThreshold = f,
                (t, f) => t.MarginalLinkLossThreshold = f, (t, f) => t.MarginalLinkORLThreshold = f };

            int y = 10;
            AddCheck(chkPassEvent, "Pass/Fail - " + Resources.Message_Thresholds_Event, ref y);
            AddCheck(chkMarginalEvent, "Marginal - " + Resources.Message_Thresholds_Event, ref y);
            txtValues = new TextBox[asLabels.Length];
            for (int i = 0; i < asLabels.Length; i++)
            {
                // The two link check boxes are placed just before row 6. The form therefore shows
                // two event boxes, six event rows, a gap of 8, two link boxes and four link rows.
                if (i == 6)
                {
                    y += 8;
                    AddCheck(chkPassLink, "Pass/Fail - " + Resources.Message_Thresholds_Link, ref y);
                    AddCheck(chkMarginalLink, "Marginal - " + Resources.Message_Thresholds_Link, ref y);
                }
                Label lbl = new Label();
                lbl.Text = asLabels[i];
                lbl.SetBounds(30, y + 3, 240, 20);
                Controls.Add(lbl);
                txtValues[i] = new TextBox();
                txtValues[i].Name = "txtThreshold" + i;
                txtValues[i].SetBounds(280, y, 120, 22);
                Controls.Add(txtValues[i]);
                y += 26;
            }

            btnOK.Text = "OK";
            btnOK.SetBounds(230, y + 10, 80, 28);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(320, y + 10, 80, 28);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // The height follows the last row: the buttons sit 10 below y, and 40 more leaves room
            // for them.
            ClientSize = new Size(420, y + 50);

            // Without an active trace the fields stay empty and unticked, and OK then reports the
            // error.
            CTrace trace = mTraces.ActiveTrace;
            if (trace != null)
            {
                chkPassEvent.Checked = trace.UsePassEventThreshold;
                chkMarginalEvent.Checked = trace.UseMarginalEventThreshold;
                chkPassLink.Checked = trace.UsePassLinkThreshold;
                chkMarginalLink.Checked = trace.UseMarginalLinkThreshold;
                for (int i = 0; i < txtValues.Length; i++)
                {
                    // Values are formatted and later parsed with the current culture, so text such
                    // as "0,5" in a comma-decimal culture loads and saves the same number.
                    txtValues[i].Text = mGetters[i](trace).ToString(CultureInfo.CurrentCulture);
                }
            }
        }

        private void AddCheck(CheckBox chk, string sText, ref int y)
        {
            chk.Text = sText;
            chk.SetBounds(10, y, 400, 22);
            Controls.Add(chk);
            y += 26;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            CTrace trace = mTraces.ActiveTrace;
            // Pressing OK with no active trace closes the dialog as cancelled.
            if (trace == null)
            {
                MessageBox.Show(Resources.Error_InvalidTraces_Threshold);
                DialogResult = DialogResult.Cancel;
                return;
            }
            // Every box is parsed before any value is written, so one bad entry leaves the trace
            // untouched. Focus moves to the first bad box.
            float[] afValues = new float[txtValues.Length];
            for (int i = 0; i < txtValues.Length; i++)
            {
                if (!float.TryParse(txtValues[i].Text, NumberStyles.Float, CultureInfo.CurrentCulture, out afValues[i]))
                {
                    MessageBox.Show(Resources.Error_InvalidInput);
                    txtValues[i].Focus();
                    return;
                }
            }
            try
            {
                // The flags and values are stored before EvaluateThresholds, so the evaluation
                // uses the new settings. If a setter or the evaluation throws, values already
                // written stay on the trace and the dialog stays open.
                trace.UsePassEventThreshold = chkPassEvent.Checked;
                trace.UseMarginalEventThreshold = chkMarginalEvent.Checked;
                trace.UsePassLinkThreshold = chkPassLink.Checked;
                trace.UseMarginalLinkThreshold = chkMarginalLink.Checked;
                for (int i = 0; i < afValues.Length; i++)
                {
                    mSetters[i](trace, afValues[i]);
                }
                trace.EvaluateThresholds();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
                MessageBox.Show(ex.Message, Resources.Error_InvalidInput);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
