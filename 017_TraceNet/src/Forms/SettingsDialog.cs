/*
 * Loads the stored application settings into the dialog's controls when it is built and writes
 * them back, checked and converted, when OK is pressed. UpdateForm copies Settings.Default into
 * the controls. UpdateSettings reads the controls back, turns choices into the stored integer
 * codes, rebuilds the wavelength color strings and saves. The mbCancel flag is set by
 * UpdateSettings on bad input and cleared by Cancel, and OnClosing reads it to keep the dialog
 * open, clearing it once it has refused a close. Reset restores the defaults and refills the
 * controls through UpdateForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.CF;
using Jalvinor.Windows.Otdr.ServiceClasses;
using Jalvinor.TRM.TraceView;
using Jalvinor.TRM.TraceView.Properties;
using Jalvinor.TRM.AppSettings;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr.Controls;

namespace Trace_Net.Forms
{
	/// <summary>
	/// This is the surface for the settings dialog form.
	/// </summary>
	public partial class SettingsDialog : BaseForm
	{
		/// <summary>
		/// True only after UpdateSettings rejected the recent-file count; OnClosing copies it into
		/// e.Cancel and clears it, so the close after the rejected OK is refused and the next one is not.
		/// </summary>
		private bool mbCancel;
		/// <summary>
		/// Constructor for the settings dialog.
		/// </summary>
		public SettingsDialog()
		{
			this.InitializeComponent();

			// Must follow InitializeComponent, because it writes into the controls created there.
			this.UpdateForm();
		}

		/// <summary>
		/// Overridden so the dialog stays open while the entered settings are invalid.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosing(CancelEventArgs e)
		{
			e.Cancel = this.mbCancel;
			this.mbCancel = false;
			base.OnClosing(e);
		}

		private void UpdateForm()
		{
			this.recentFilesBox.Text = Settings.Default.NumRecentFiles.ToString();
			this.chkAdvancedVisual.Checked = Settings.Default.AdvancedVisuals;

			if( Settings.Default.AutoSaveChanges )
			{
				this.saveAutoOptn.Checked = true;
			}
			else
			{
				this.askOptn.Checked = true;
			}

			switch( Settings.Default.Wavelengths )
			{
				case 1:
					this.snglWavelengthOptn.Checked = true;
					break;
				case 2:
					this.doubleWavelengthOptn.Checked = true;
					break;
				default:
					this.snglWavelengthOptn.Checked = true;
					break;
			}

			// The registry value overwrites the stored unit before display, so it decides which
			// radio is checked. Codes: 0 km, 1 miles, 2 kilofeet, 3 meters, 5 feet, the same ones
			// UpdateSettings writes back.
			Settings.Default.DistanceUnit = (int)TRMRegistry.DistanceUnits;

			switch( Settings.Default.DistanceUnit )
			{
				case 5:
					this.distFeetOptn.Checked = true;
					break;
				case 2:
					this.distKiloftOptn.Checked = true;
					break;
				case 0:
					this.distKmOptn.Checked = true;
					break;
				case 3:
					this.distMeterOptn.Checked = true;
					break;
				case 1:
					this.distMilesOptn.Checked = true;
					break;
				default:
					this.distKmOptn.Checked = true;
					break;
			}

			// An empty list gets five defaults in the "wavelength (base) trace" form that the
			// parser below and UpdateSettings share. 850 and 1310 use color set 1, 1300 and 1550
			// use set 2, and 1625 uses set 3.
			if (Settings.Default.WavelengthColors.Count == 0)
			{
				Settings.Default.WavelengthColors.Add("850 (" + Settings.Default.BaseColor1.ToString() + ") " + Settings.Default.TraceColor1.ToString());
				Settings.Default.WavelengthColors.Add("1300 (" + Settings.Default.BaseColor2.ToString() + ") " + Settings.Default.TraceColor2.ToString());
				Settings.Default.WavelengthColors.Add("1310 (" + Settings.Default.BaseColor1.ToString() + ") " + Settings.Default.TraceColor1.ToString());
				Settings.Default.WavelengthColors.Add("1550 (" + Settings.Default.BaseColor2.ToString() + ") " + Settings.Default.TraceColor2.ToString());
				Settings.Default.WavelengthColors.Add("1625 (" + Settings.Default.BaseColor3.ToString() + ") " + Settings.Default.TraceColor3.ToString());
			}

			this.dgvColorGrid.Rows.Clear();

			foreach (String line in Settings.Default.WavelengthColors)
			{
				// Splitting on both parentheses turns "1310 (B) T" into "1310 ", "B" and " T", so
				// data[1] is the base color and data[2] the trace color. A line without
				// parentheses gives fewer than three parts and is skipped.
				String[] data = line.Split("()".ToCharArray());
				if (data.Length > 2)
				{
					this.dgvColorGrid.Rows.Add(data[0].Trim(), Program.GetColor(data[2].Trim()), Program.GetColor(data[1].Trim()));
				}
			}

			this.lblColorGridLines.BackColor = Settings.Default.ColorGridLines;

            if (Settings.Default.Print_UseFiberOpticReport)
            {
                this.radUseOLTS.Checked = true;
            }
            else
            {
                this.radLegacyPrinting.Checked = true;
            }

			this.cmbGridlines.Items.Clear();

			foreach (GridLineStyles gridLine in Enum.GetValues(typeof(GridLineStyles)))
			{
				this.cmbGridlines.Items.Add(GetTranslatedGridLineType(gridLine));
			}

			// A stored style with no translation gives an empty string, so IndexOf returns -1 and
			// nothing is selected. The catch leaves the selection unchanged on any exception.
			try
			{
                GridLineStyles gridStyle = (GridLineStyles)Settings.Default.StyleGridLines;
				this.cmbGridlines.SelectedIndex = this.cmbGridlines.Items.IndexOf(GetTranslatedGridLineType(gridStyle));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Translates the GridLineStyle to a string for display on the settings form.
		/// </summary>
		/// <param name="gridStyle">The GridLineType.</param>
		/// <returns>A string matching the GridLineStyle.</returns>
		private string GetTranslatedGridLineType(GridLineStyles gridStyle)
		{
			switch (gridStyle)
			{
				case GridLineStyles.Solid:
					return Resources.Settings_GridType_Solid;
				case GridLineStyles.Dotted:
					return Resources.Settings_GridType_Dotted;
				case GridLineStyles.Grid:
					return Resources.Settings_GridType_Grid;
				case GridLineStyles.None:
					return Resources.Settings_GridType_None;
				default:
					return String.Empty;
			}
		}

		private void UpdateSettings()
		{
			// Cleared first so that a failure on an earlier OK does not block this close.
			this.mbCancel = false;

			try
			{
				//make sure it is an unsigned integer
				uint number = uint.Parse(this.recentFilesBox.Text);

				// Accepts 1 to 20. uint.Parse throws OverflowException for negative or huge text
				// and FormatException for blank or non-digit text. After any rejection the
				// remaining settings are still written and saved.
				if( number <= 20 && number >= 1 )
				{
					Settings.Default.NumRecentFiles = number;
				}
				else
				{
					//mark this event as a cancel event to prevent application from exiting
					this.mbCancel = true;
					MessageBox.Show( Resources.Error_NumRecentFiles_GreaterThanTwenty, Resources.Error_InvalidInput, MessageBoxButtons.OK );
				}
			}
			catch( OverflowException )
			{
				//mark this event as a cancel event to prevent application from exiting
				this.mbCancel = true;
				MessageBox.Show( Resources.Error_NumberFiles, Resources.Error_InvalidInput, MessageBoxButtons.OK );
			}
			catch( FormatException )
			{
				//mark this event as a cancel event to prevent application from exiting
				this.mbCancel = true;
				MessageBox.Show( Resources.Error_NumberFiles, Resources.Error_InvalidInput, MessageBoxButtons.OK );
			}

			Settings.Default.AutoSaveChanges = this.saveAutoOptn.Checked;

			if( this.snglWavelengthOptn.Checked )
			{
				Settings.Default.Wavelengths = 1;
			}
			else if( this.doubleWavelengthOptn.Checked )
			{
				Settings.Default.Wavelengths = 2;
			}
			else
			{
				//default to single wavelength option
				Settings.Default.Wavelengths = 1;
			}



			if( this.distFeetOptn.Checked )
			{
				Settings.Default.DistanceUnit = 5;
			}
			else if( this.distKiloftOptn.Checked )
			{
				Settings.Default.DistanceUnit = 2;
			}
			else if( this.distKmOptn.Checked )
			{
				Settings.Default.DistanceUnit = 0;
			}
			else if( this.distMeterOptn.Checked )
			{
				Settings.Default.DistanceUnit = 3;
			}
			else if( this.distMilesOptn.Checked )
			{
				Settings.Default.DistanceUnit = 1;
			}
			else
			{
				//default to meters
				Settings.Default.DistanceUnit = 3;
			}

			// Stored in the registry as well, so the next UpdateForm, which reads the registry,
			// shows this choice.
			TRMRegistry.DistanceUnits = (DistanceUnitTypes)Settings.Default.DistanceUnit;

			Settings.Default.WavelengthColors.Clear();
			foreach (DataGridViewRow row in this.dgvColorGrid.Rows)
			{
				// Writes cells 0, 2 and 1 in that order, the reverse of the parse in UpdateForm,
				// so each color returns to its own column on the next load, e.g. trace Red and
				// base Blue at 1550 become "1550 (Blue) Red".
				Settings.Default.WavelengthColors.Add(row.Cells[0].Value.ToString() + " (" + row.Cells[2].Value.ToString() + ") " + row.Cells[1].Value.ToString());
			}

			Settings.Default.ColorGridLines = this.lblColorGridLines.BackColor;
			Program.InitializeColors();

			// The combo position is stored and UpdateForm casts it straight to GridLineStyles, so
			// the two agree only while the enum values run 0, 1, 2… in the order Enum.GetValues
			// lists them.
			Settings.Default.StyleGridLines = this.cmbGridlines.SelectedIndex;
			Settings.Default.AdvancedVisuals = this.chkAdvancedVisual.Checked;

            // Starts from the stored value, so it is kept if neither radio is checked.
            bool printUsingFiberOpticReport = Settings.Default.Print_UseFiberOpticReport;
            if (this.radLegacyPrinting.Checked)
            {
                printUsingFiberOpticReport = false;
            }
            else if (this.radUseOLTS.Checked)
            {
                printUsingFiberOpticReport = true;
            }
            Settings.Default.Print_UseFiberOpticReport = printUsingFiberOpticReport;

			Settings.Default.Save();
		}

		private void okBtn_Click( object sender, EventArgs e )
		{
			this.UpdateSettings();
		}

		private void lblColorGridLines_Click(object sender, EventArgs e)
		{
			ColorDialog colorDialog = new ColorDialog();
			colorDialog.Color = this.lblColorGridLines.BackColor;

			// If the user cancels, the gridline color stays as it was.
			if (colorDialog.ShowDialog() == DialogResult.OK)
				this.lblColorGridLines.BackColor = colorDialog.Color;

			colorDialog.Dispose();
		}

		private void cancelBtn_Click(object sender, EventArgs e)
		{
			// This lets Cancel close the dialog even after OK has failed validation.
			mbCancel = false;  //Fixes SB00061037... get rid of main form only if user click main exit button.
		}

		private void btnReset_Click(object sender, EventArgs e)
		{
			// The list is emptied before Reset, so UpdateForm rebuilds the five default wavelength
			// entries.
			Settings.Default.WavelengthColors.Clear();
			Settings.Default.Reset();

            this.UpdateForm();

			MessageBox.Show(Resources.Settings_Message_DefaultValues, Resources.Settings_Caption_SettingsReset, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
