/*
 * Loads the header fields of the active trace in a CTraces collection into the dialog's controls,
 * lets the user edit them, and writes them back to that same trace object when OK is pressed. The
 * constructor sets the masks for the offset boxes, then fills every control from the trace.
 * UpdateTrace parses and writes each field on its own, so fields that parse are stored even when
 * another field fails. Any failure sets bCancelClose, which the FormClosing handler uses to keep
 * the dialog open. The OTDR location combo is rebuilt from the two site boxes whenever either box
 * loses focus.
 */
using System;
using System.Windows.Forms;

using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF;
using Jalvinor.Windows.Forms;
using Jalvinor.CF.IO.OTDR;
using Trace_Net.Properties;

namespace Trace_Net.Forms
{
	public partial class TraceEditDialog : BaseForm
	{
        /// <summary>
        /// Source and target of every value shown. Edits are written straight into ActiveTrace, so
        /// nothing is undone if the dialog is later cancelled.
        /// </summary>
        private CTraces mTraces;
		public TraceEditDialog(CTraces mTraces)
		{
			this.mTraces = mTraces;
			InitializeComponent();
			// Masks are set before UpdateFields so the offset texts it writes are laid out against
			// masks that already carry the unit abbreviation.
			InitMasks();
			UpdateFields();
		}

		private void InitMasks()
		{
			// All three masks take the unit abbreviation from ReceiveCableLength, for the launch
			// cable and front panel boxes as well.
			this.txtLaunchCable.InputMask = Resources.Mask_LaunchCable.F(this.mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
			this.txtReceiveCable.InputMask = Resources.Mask_ReceiveCable.F(this.mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
			this.txtFrontPanelOffset.InputMask = Resources.Mask_FrontPanelOffset.F(this.mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
		}

		/// <summary>
		/// Copies the active trace into the controls; it reads PWSections[0], so the trace needs at
		/// least one section.
		/// </summary>
		private void UpdateFields()
		{
			this.txtAverage.Text = this.mTraces.ActiveTrace.NumberOfAverages.ToString();
			// "00.00" pads to the nn.nn part of the mask, e.g. 5.5 becomes "05.50".
			this.txtBackScatter.Text = this.mTraces.ActiveTrace.BackscatterCoef.ToString("00.00");
			this.txtCableID.Text = this.mTraces.ActiveTrace.CableID;
			this.txtCableType.Text = this.mTraces.ActiveTrace.CableType;
			// Data point spacing is shown in feet when the trace uses feet, kilofeet or miles, and
			// in meters for km, meters or any other unit.
			Distance d = new Distance(this.mTraces.ActiveTrace.PWSections[0].DataPointSpacing);
			switch (this.mTraces.ActiveTrace.DistanceUnits)
			{
				case DistanceUnitTypes.Feet:
				case DistanceUnitTypes.Kilofeet:
				case DistanceUnitTypes.Miles:
					d.DistanceUnits = DistanceUnitTypes.Feet;
					break;
				case DistanceUnitTypes.Kilometers:
				case DistanceUnitTypes.Meters:
				default:
					d.DistanceUnits = DistanceUnitTypes.Meters;
					break;
			}
			this.txtDataPoint.Text = Resources.Message_DistanceAndUnit.F(d.InCurrentUnits.ToString(),d.DistanceUnitsAbbrev);
			this.dateTimePickerTrace.Value = this.mTraces.ActiveTrace.TimeStamp;
			this.txtFarSite.Text = this.mTraces.ActiveTrace.FarSite;
			this.txtFiber.Text = this.mTraces.ActiveTrace.FiberNumber.ToString();
			// Four decimals, e.g. 1.4682 stays "1.4682", to fit the "1.nnnnnn" mask.
			this.txtIndex.Text = this.mTraces.ActiveTrace.IOR.ToString("0.0000");
			this.txtNumEvents.Text = this.mTraces.ActiveTrace.Events.Count.ToString();
			this.txtPulsewidth.Text = Resources.Format_DistAndUnit.F(this.mTraces.ActiveTrace.PulseWidth.ToString(), Resources.Unit_Nanosecond);
			this.txtRange.Text = Resources.Format_DistAndUnit.F(this.mTraces.ActiveTrace.Range.InCurrentUnits.ToString(), this.mTraces.ActiveTrace.Range.DistanceUnitsAbbrev);
			this.txtReflThresh.Text = this.mTraces.ActiveTrace.ReflThreshold.ToString("00.00"); 
			this.txtTestedBy.Text = this.mTraces.ActiveTrace.Operator;
			this.txtOperator2.Text = this.mTraces.ActiveTrace.Operator2;
			this.txtCompany.Text = this.mTraces.ActiveTrace.CompanyName;
			this.txtTestSite.Text = this.mTraces.ActiveTrace.NearSite;
			this.txtTraceComment.Text = this.mTraces.ActiveTrace.Comment;
			this.txtWavelength.Text = Resources.Format_DistAndUnit.F(this.mTraces.ActiveTrace.Wavelength.ToString(), Resources.Unit_Nanometer);
			// "0000.0" fills the nnnn.n mask, e.g. 12.3 becomes "0012.3".
			this.txtLaunchCable.Text = Resources.Format_DistAndUnit.F(this.mTraces.ActiveTrace.UserOffset.InCurrentUnits.ToString("0000.0"), this.mTraces.ActiveTrace.UserOffset.DistanceUnitsAbbrev);
			this.txtReceiveCable.Text = Resources.Format_DistAndUnit.F(this.mTraces.ActiveTrace.ReceiveCableLength.InCurrentUnits.ToString("0000.0"), this.mTraces.ActiveTrace.ReceiveCableLength.DistanceUnitsAbbrev);
			this.txtFrontPanelOffset.Text = Resources.Format_DistAndUnit.F(this.mTraces.ActiveTrace.FrontPanelOffset.InCurrentUnits.ToString("0000.0"), this.mTraces.ActiveTrace.FrontPanelOffset.DistanceUnitsAbbrev);
			// Must come last because it builds the combo items from the site text boxes filled
			// just above.
			UpdateOTDRLocAt();
		}

        private void UpdateTrace()
        {
            // Cleared first so only failures in this pass keep the dialog open; each failing field
            // below sets it again and shows its own message.
            bCancelClose = false;
            try
            {
                // Raw mode leaves the mask's literal text out of the string. An empty box gives a
                // FormatException and a number too large for uint gives an OverflowException.
                this.mTraces.ActiveTrace.FiberNumber = uint.Parse(this.txtFiber.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
            }
            catch (FormatException)
            {
                MessageBox.Show(Resources.Error_BadInput.F(Resources.Error_BadInput_FiberID), Resources.Error_InvalidInput);
                this.bCancelClose = true;
            }
            catch (OverflowException)
            {
                MessageBox.Show(Resources.Error_BadInput.F(Resources.Error_BadInput_FiberID), Resources.Error_InvalidInput);
                this.bCancelClose = true;
            }
            catch (ArgumentException x)
            {
                // ArgumentException is taken to come from the trace's setter, so its message is
                // appended to the warning.
                MessageBox.Show((Resources.Error_BadInput + "\n\n" + x.Message).F(Resources.Error_BadInput_FiberID), Resources.Error_InvalidInput);
                this.bCancelClose = true;
            }
            try
            {
                // IncludeLiterals keeps the fixed leading "1" of the "1.nnnnnn" mask in the text,
                // so the parsed value is the full index.
                this.mTraces.ActiveTrace.IOR = float.Parse(this.txtIndex.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals));
            }
            catch (ArgumentException ax)
            {
                this.bCancelClose = true;
                MessageBox.Show((Resources.Error_BadInput + "\n\n" + ax.Message).F(Resources.Error_BadInput_IOR), Resources.Error_InvalidInput);
            }
            catch (FormatException)
            {
                this.bCancelClose = true;
                MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_IOR), Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_IOR), Resources.Error_InvalidInput);
            }

            try
            {
                this.mTraces.ActiveTrace.BackscatterCoef = float.Parse(this.txtBackScatter.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
            }
            catch (FormatException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_Backscatter), Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_Backscatter), Resources.Error_InvalidInput);
            }
            catch (ArgumentException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_Backscatter), Resources.Error_InvalidInput);
            }

            try
            {
                this.mTraces.ActiveTrace.ReflThreshold = float.Parse(this.txtReflThresh.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
            }
            catch (FormatException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_ReflThresh), Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_ReflThresh), Resources.Error_InvalidInput);
            }
            catch (ArgumentException ax)
            {
            	this.bCancelClose = true;
				MessageBox.Show((Resources.Error_BadInput + "\n\n" + ax.Message).F(Resources.Error_BadInput_ReflThresh), Resources.Error_InvalidInput);
            }

			// Free text fields and the location index are written without checks and are stored
			// even when a numeric field above failed.
			this.mTraces.ActiveTrace.CableID = this.txtCableID.Text;
            this.mTraces.ActiveTrace.CableType = this.txtCableType.Text;
            this.mTraces.ActiveTrace.Operator = this.txtTestedBy.Text;
			this.mTraces.ActiveTrace.CompanyName = this.txtCompany.Text;
			this.mTraces.ActiveTrace.Operator2 = this.txtOperator2.Text;
            this.mTraces.ActiveTrace.NearSite = this.txtTestSite.Text;
            this.mTraces.ActiveTrace.FarSite = this.txtFarSite.Text;
            this.mTraces.ActiveTrace.Comment = this.txtTraceComment.Text;
            mTraces.ActiveTrace.ResultsDirectionIdx = cmbOTDRLocation.SelectedIndex;
			// Accepts dates from 1970-01-01 inclusive up to, but not including, 2106-02-01; for
			// example, 1969-12-31 is rejected, shown as an error, and keeps the dialog open.
			DateTime adtNew = dateTimePickerTrace.Value;
			if ( ( adtNew.CompareTo( new DateTime( 2106, 2, 1 ) ) < 0 ) &&
				( dateTimePickerTrace.Value.CompareTo ( new DateTime( 1970, 1, 1 ) ) >= 0 ) ) {
                this.mTraces.ActiveTrace.TimeStamp = dateTimePickerTrace.Value;
			} else {
                this.bCancelClose = true;
				MessageBox.Show( Resources.Error_BadInput.F( Resources.Error_BadInput_DateTime ), Resources.Error_InvalidInput );
			}


            // The offset boxes start ReadOnly, so by default these three values are not written
            // back; they are written only after Shift+F12 has made the boxes editable.
            try
            {
				if ( !txtLaunchCable.ReadOnly ) {
					this.mTraces.ActiveTrace.UserOffset.InCurrentUnits = float.Parse(this.txtLaunchCable.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
				}
            }
            catch (FormatException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_UO), Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_UO), Resources.Error_InvalidInput);
            }

            try
            {
				if ( !txtReceiveCable.ReadOnly ) {
					this.mTraces.ActiveTrace.ReceiveCableLength.InCurrentUnits = float.Parse(this.txtReceiveCable.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
				}
            }
            catch (FormatException)
            {
            	this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_RC), Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
            	this.bCancelClose = true;
                MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_RC), Resources.Error_InvalidInput);
            }

            try
            {
				if ( !txtFrontPanelOffset.ReadOnly ) {
					this.mTraces.ActiveTrace.FrontPanelOffset.InCurrentUnits = float.Parse(this.txtFrontPanelOffset.GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw));
				}
            }
            catch (FormatException)
            {
                this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_FPO), Resources.Error_InvalidInput);
            }
            catch (OverflowException)
            {
                this.bCancelClose = true;
				MessageBox.Show(Resources.Error_BadInput.F (Resources.Error_BadInput_FPO), Resources.Error_InvalidInput);
			}
		
        }

		/// <summary>
		/// Rebuilds the two combo items, test site at index 0 and far site at index 1, so their
		/// text follows edits to the site boxes.
		/// </summary>
		private void UpdateOTDRLocAt() {
			// Keeps the user's current choice across the rebuild. On the first call nothing is
			// selected yet (-1), so the index stored on the trace is used; an index outside -1 to
			// 1 makes the ComboBox setter throw.
			int tmp = this.cmbOTDRLocation.SelectedIndex;
			if (tmp == -1)
				tmp = this.mTraces.ActiveTrace.ResultsDirectionIdx;
			this.cmbOTDRLocation.Items.Clear();
			this.cmbOTDRLocation.Items.Add(this.txtTestSite.Text);
			this.cmbOTDRLocation.Items.Add(this.txtFarSite.Text);
			this.cmbOTDRLocation.SelectedIndex = tmp;
		}

        /// <summary>
        /// The OK button's DialogResult closes the form after this handler returns, and FormClosing
        /// cancels that close if UpdateTrace set the flag.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            this.UpdateTrace();
        }

        /// <summary>
        /// KeyPreview is on, so the form sees Shift+F12 even while the comment box has focus; that
        /// key toggles the ReadOnly state of the three offset boxes together.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
		{
            if (e.KeyCode == Keys.F12 && e.Shift && this.txtTraceComment.Focused)
            {
                this.txtFrontPanelOffset.ReadOnly = !this.txtFrontPanelOffset.ReadOnly;
                this.txtLaunchCable.ReadOnly = !this.txtLaunchCable.ReadOnly;
                this.txtReceiveCable.ReadOnly = !this.txtReceiveCable.ReadOnly;
            }
			base.OnKeyDown(e);
		}

		/// <summary>
		/// True after a failed OK pass. Cancel clears it, but closing from the title bar keeps
		/// whatever value the last OK left.
		/// </summary>
		private bool bCancelClose = false;
		private void TraceEditDialog_FormClosing( object sender, FormClosingEventArgs e ) {
			e.Cancel = bCancelClose;
		}

		private void btnCancel_Click( object sender, EventArgs e ) {
			// Clears the flag so Cancel can close the dialog even after a failed OK; values
			// already written by that OK pass stay on the trace.
			bCancelClose = false;
		}

		private void txtFarSite_Leave(object sender, EventArgs e) {
			// Refreshes the far site item so the location choice shows the name just typed.
			UpdateOTDRLocAt();
		}

		/// <summary>
		/// Same refresh for the test site item at index 0.
		/// </summary>
		private void txtTestSite_Leave(object sender, EventArgs e) {
			UpdateOTDRLocAt();
		}
	}
}
