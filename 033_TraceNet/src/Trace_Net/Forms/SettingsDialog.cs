/*
 * Shows the stored application settings in a modal dialog and writes the edited values back. The
 * constructor builds the controls, then UpdateForm copies each Settings.Default value into them.
 * Edits stay only in the controls until OK, and colours are held as label background colours. On
 * OK, UpdateSettings checks the recent-files count, copies every control back into
 * Settings.Default and saves. A rejected count sets mbCancel, which OnClosing uses to keep the
 * dialog open. Reset restores the defaults and reloads the controls through the same UpdateForm
 * path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.Windows;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using Trace_Net.Properties;
using Infragistics.Win.UltraWinMaskedEdit;

namespace Trace_Net.Forms
{
	public class SettingsDialog : BaseForm
	{
        /// <summary>
        /// Veto flag shared by UpdateSettings, cancelBtn_Click and OnClosing: true only after an
        /// out-of-range or unparsable recent-files count, so the OK-triggered close is refused and
        /// the user can correct the value.
        /// </summary>
        private bool mbCancel = false;

        private System.ComponentModel.IContainer components;

        private Label recentFilesLabel;
        private Button cancelBtn;
        private Button okBtn;
        private GroupBox distanceOptn;
        private RadioButton distFeetOptn;
        private RadioButton distKiloftOptn;
        private RadioButton distMilesOptn;
        private RadioButton distMeterOptn;
        private RadioButton distKmOptn;
        private GroupBox savingOptnGroup;
        private RadioButton askOptn;
        private RadioButton saveAutoOptn;
        private GroupBox saveOptionsGroup;
        private RadioButton snglWavelengthOptn;
        private RadioButton doubleWavelengthOptn;
        private GroupBox openTraceGroup;
        private CheckBox dispSplashOptn;
        private GroupBox visualSettingsGroup;
        private CheckBox chkAdvancedVisual;
        private GroupBox numRecentFilesGroup;
        private GroupBox grpSingleModeColors;
        private Label lblColorBaseline1550;
        private Label lblBaseline1550;
        private Label lblBaseline1310;
        private Label lblColorBaseline1310;
        private Label lblTrace1310;
        private Label lblColor1310;
        private Label lblColor1550;
        private Label lblTrace1550;
        private GroupBox grpMultiModeColors;
        private Label lblColorBaseline1300;
        private Label lblBaseline1300;
        private Label lblBaseline850;
        private Label lblColorBaseline850;
        private Label lblTrace850;
        private Label lblColor850;
        private Label lblColor1300;
        private Label lblTrace1300;
        private GroupBox grpGridLines;
        private Label lblColorGridLines;
        private Label lblGridLineColor;
        private ComboBox cmbGridlines;
        /// <summary>
        /// Masked integer editor whose "nn" mask allows two digit positions; UpdateSettings still
        /// parses its text and enforces the 1 to 20 range itself.
        /// </summary>
        private UltraMaskedEdit recentFilesBox;
        private RadioButton updateAuto;
        private RadioButton updatePrompt;
        private RadioButton updateNever;
        private GroupBox grpUpdateSettings;
        private GroupBox grpPrintSettings;
        private RadioButton radUseOLTS;
        private RadioButton radLegacyPrinting;
        private Button btnReset;

		#region Public

        /// <summary>
        /// InitializeComponent must run first because UpdateForm writes into the controls it
        /// creates; this also overwrites the designer's red placeholder colours with the stored
        /// ones.
        /// </summary>
        public SettingsDialog()
        {
            this.InitializeComponent();
            this.UpdateForm();
        }

		#endregion Public

		#region Protected

        /// <summary>
        /// Both OK and Cancel carry a DialogResult, so either starts a close; copying mbCancel into
        /// e.Cancel stops the close only when UpdateSettings rejected the count.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = this.mbCancel;
            this.mbCancel = false;
            base.OnClosing(e);
        }

		#endregion Protected

		#region Private

        /// <summary>
        /// Loads every control from Settings.Default; used both at construction and after a reset,
        /// so each step must fully overwrite what an earlier call left behind.
        /// </summary>
        private void UpdateForm()
        {
            dispSplashOptn.Checked = Settings.Default.UseSplash;

            this.recentFilesBox.Text = Settings.Default.NumRecentFiles.ToString();

            this.chkAdvancedVisual.Checked = Settings.Default.AdvancedVisuals;

            if (Settings.Default.AutoSaveChanges)
            {
                saveAutoOptn.Checked = true;
            }
            else
            {
                askOptn.Checked = true;
            }

            // Any stored value that is not Single or Dual falls back to the single-wavelength
            // option, so exactly one radio button in the group ends up checked.
            switch (Settings.Default.Wavelengths)
            {
                case (int)Wavelengths.Single:
                    snglWavelengthOptn.Checked = true;
                    break;
                case (int)Wavelengths.Dual:
                    doubleWavelengthOptn.Checked = true;
                    break;
                default:
                    snglWavelengthOptn.Checked = true;
                    break;
            }

            // Unknown stored units fall back to kilometres here, while UpdateSettings falls back
            // to feet when no unit radio is checked.
            switch (Settings.Default.DistanceUnit)
            {
                case (int)SettingsDistanceUnits.Feet:
                    distFeetOptn.Checked = true;
                    break;
                case (int)SettingsDistanceUnits.KiloFeet:
                    distKiloftOptn.Checked = true;
                    break;
                case (int)SettingsDistanceUnits.Kilometer:
                    distKmOptn.Checked = true;
                    break;
                case (int)SettingsDistanceUnits.Meter:
                    distMeterOptn.Checked = true;
                    break;
                case (int)SettingsDistanceUnits.Mile:
                    distMilesOptn.Checked = true;
                    break;
                default:
                    distKmOptn.Checked = true;
                    break;
            }

            //Colors by Wavelength
            this.lblColor850.BackColor = Settings.Default.Color850;
            this.lblColor1300.BackColor = Settings.Default.Color1300;
            this.lblColor1310.BackColor = Settings.Default.Color1310;
            this.lblColor1550.BackColor = Settings.Default.Color1550;
            this.lblColorBaseline850.BackColor = Settings.Default.ColorBaseline850;
            this.lblColorBaseline1300.BackColor = Settings.Default.ColorBaseline1300;
            this.lblColorBaseline1310.BackColor = Settings.Default.ColorBaseline1310;
            this.lblColorBaseline1550.BackColor = Settings.Default.ColorBaseline1550;
            this.lblColorGridLines.BackColor = Settings.Default.ColorGridLines;
            // Exactly one of the two report radios is checked, so the dialog always opens with a
            // report style selected.
            if (Settings.Default.Print_UseFiberOpticReport)
            {
                radUseOLTS.Checked = true;
            }
            else
            {
                radLegacyPrinting.Checked = true;
            }

            //Set combobox items for Gridline styles
            cmbGridlines.Items.Clear();
            // Items are cleared first so a second call from btnReset_Click does not duplicate
            // them; Enum.GetValues returns the members sorted by underlying value, which sets the
            // item order.
            foreach (GridLineStyles g in Enum.GetValues(typeof(GridLineStyles)))
            {
                cmbGridlines.Items.Add(this.GetTranslatedGridLineType(g));
            }
            // The stored integer is cast to the enum, turned into its display text, and that text
            // is looked up in the list. Example: a stored 2 names whichever member has value 2,
            // and its text gives the index. A value with no named member maps to an empty string,
            // IndexOf returns -1 and the combo shows no selection.
            GridLineStyles gridStyle = (GridLineStyles)Settings.Default.StyleGridLines;
            cmbGridlines.SelectedIndex = cmbGridlines.Items.IndexOf(GetTranslatedGridLineType(gridStyle));
        }

        /// <summary>
        /// Maps each grid style to its localized display text; the same text is used both to fill
        /// the combo and to find the selected item, so the two must stay in step.
        /// </summary>
        private string GetTranslatedGridLineType(GridLineStyles gridStyle)
        {
            switch (gridStyle)
            {
                case GridLineStyles.Solid:
                    return Resources.Settings_GridType_Solid;
                case GridLineStyles.Dotted:
                    return Resources.Settings_GridType_Dotted;
                case GridLineStyles.Dashed:
                    return Resources.Settings_GridType_Dashed;
                case GridLineStyles.Grid:
                    return Resources.Settings_GridType_Grid;
                case GridLineStyles.None:
                    return Resources.Settings_GridType_None;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Clears the veto first so a previously rejected count does not block a now-valid OK.
        /// </summary>
        private void UpdateSettings()
        {
            mbCancel = false;

            Settings.Default.UseSplash = dispSplashOptn.Checked;

            try
            {
                // uint.Parse throws FormatException for empty or non-numeric text and
                // OverflowException for values beyond uint. Parsed values outside 1 to 20 are
                // rejected without an exception. Example: "25" parses, fails the range test, sets
                // mbCancel and shows the error, while "0" is rejected the same way.
                uint tempRecentFiles = uint.Parse(this.recentFilesBox.Text);
                if ((tempRecentFiles <= 20u) && (tempRecentFiles >= 1))
                {
                    Settings.Default.NumRecentFiles = tempRecentFiles;
                }
                else
                {
                    mbCancel = true;
                    MessageBox.Show(Resources.Error_NumRecentFiles_GreaterThanTwenty, Resources.Error_InvalidInput, MessageBoxButtons.OK);
                }

            }
            catch (System.OverflowException)
            {
                mbCancel = true;
                MessageBox.Show(Resources.Error_NumberFiles, Resources.Error_InvalidInput, MessageBoxButtons.OK);
            }
            catch (System.FormatException)
            {
                mbCancel = true;
                MessageBox.Show(Resources.Error_NumberFiles, Resources.Error_InvalidInput, MessageBoxButtons.OK);
            }

            // A rejected count leaves NumRecentFiles unchanged, but these steps still run and are
            // saved.
            Settings.Default.AutoSaveChanges = saveAutoOptn.Checked;

            if (snglWavelengthOptn.Checked)
            {
                Settings.Default.Wavelengths = (int)Wavelengths.Single;
            }
            else if (doubleWavelengthOptn.Checked)
            {
                Settings.Default.Wavelengths = (int)Wavelengths.Dual;
            }
            else
            {
                Settings.Default.Wavelengths = (int)Wavelengths.Single;
            }

            // The first checked radio wins; feet is the value written if none of the five is
            // checked.
            if (distFeetOptn.Checked)
            {
                Settings.Default.DistanceUnit = (int)SettingsDistanceUnits.Feet;
            }
            else if (distKiloftOptn.Checked)
            {
                Settings.Default.DistanceUnit = (int)SettingsDistanceUnits.KiloFeet;
            }
            else if (distKmOptn.Checked)
            {
                Settings.Default.DistanceUnit = (int)SettingsDistanceUnits.Kilometer;
            }
            else if (distMeterOptn.Checked)
            {
                Settings.Default.DistanceUnit = (int)SettingsDistanceUnits.Meter;
            }
            else if (distMilesOptn.Checked)
            {
                Settings.Default.DistanceUnit = (int)SettingsDistanceUnits.Mile;
            }
            else
            {
                Settings.Default.DistanceUnit = (int)SettingsDistanceUnits.Feet;
            }

            Settings.Default.Color850 = lblColor850.BackColor;
            Settings.Default.Color1300 = lblColor1300.BackColor;
            Settings.Default.Color1310 = lblColor1310.BackColor;
            Settings.Default.Color1550 = lblColor1550.BackColor;
            Settings.Default.ColorBaseline850 = lblColorBaseline850.BackColor;
            Settings.Default.ColorBaseline1300 = lblColorBaseline1300.BackColor;
            Settings.Default.ColorBaseline1310 = lblColorBaseline1310.BackColor;
            Settings.Default.ColorBaseline1550 = lblColorBaseline1550.BackColor;
            Settings.Default.ColorGridLines = lblColorGridLines.BackColor;
            // Called only after all nine colour settings above have been assigned, so it runs with
            // the new values in Settings.Default.
            Program.InitializeColors();

            // Stores the combo position, not the enum value; UpdateForm casts the stored number
            // back to GridLineStyles, so the two agree only while enum values match list
            // positions. Example: the third item is saved as 2 and read back as the member whose
            // value is 2. With no selection, -1 is stored.
            Settings.Default.StyleGridLines = cmbGridlines.SelectedIndex;

            Settings.Default.AdvancedVisuals = chkAdvancedVisual.Checked;

            //Radio Group: Report Template selections
            bool bUsingFiberOpticReport = Settings.Default.Print_UseFiberOpticReport;
            // Starts from the stored choice so that, if neither report radio is checked, the
            // previous setting is kept.
            if (radLegacyPrinting.Checked)
                bUsingFiberOpticReport = false;
            else if (radUseOLTS.Checked)
                bUsingFiberOpticReport = true;
            Settings.Default.Print_UseFiberOpticReport = bUsingFiberOpticReport;

            // Persists everything assigned above in one call; nothing is written to storage before
            // this point.
            Settings.Default.Save();
        }

        /// <summary>
        /// Runs before the OK-triggered close reaches OnClosing, so mbCancel is already decided
        /// when the close is checked.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            UpdateSettings();
        }

        /// <summary>
        /// Opens the colour picker seeded with the label's current colour; only OK replaces it, and
        /// the new colour stays in the label until UpdateSettings copies it into Settings.Default.
        /// </summary>
        private void lblColor850_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColor850.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColor850.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow as lblColor850_Click, applied to the 1300 trace colour label.
        /// </summary>
        private void lblColor1300_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColor1300.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColor1300.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow, applied to the 850 baseline colour label.
        /// </summary>
        private void lblColorBaseline850_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColorBaseline850.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColorBaseline850.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow, applied to the 1300 baseline colour label.
        /// </summary>
        private void lblColorBaseline1300_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColorBaseline1300.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColorBaseline1300.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow, applied to the 1310 trace colour label.
        /// </summary>
        private void lblColor1310_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColor1310.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColor1310.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow, applied to the 1550 trace colour label.
        /// </summary>
        private void lblColor1550_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColor1550.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColor1550.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow, applied to the 1310 baseline colour label.
        /// </summary>
        private void lblColorBaseline1310_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColorBaseline1310.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColorBaseline1310.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow, applied to the 1550 baseline colour label.
        /// </summary>
        private void lblColorBaseline1550_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColorBaseline1550.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColorBaseline1550.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Same picker flow, applied to the grid-line colour label.
        /// </summary>
        private void lblColorGridLines_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColorGridLines.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lblColorGridLines.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Clears any veto left by an earlier failed OK so Cancel can always close the dialog
        /// without saving.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            mbCancel = false;
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Settings.Default.Reset() restores the default values. UpdateForm then reloads every
            // control from them, including rebuilding the grid-style list, so the dialog reflects
            // the defaults right away.
            Settings.Default.Reset();
            UpdateForm();
            MessageBox.Show(
                Resources.Settings_Message_DefaultValues,
                Resources.Settings_Caption_SettingsReset,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
		#endregion Private

		#region Windows Forms Designer

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container only on an explicit dispose, then lets the
            // base form release its own resources.
            if (disposing && ( components != null ) )
                components.Dispose();

            base.Dispose( disposing );
        }

        // Required method for Designer support - do not modify the contents 
        // of this method with the code editor.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
            this.recentFilesLabel = new System.Windows.Forms.Label();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.distanceOptn = new System.Windows.Forms.GroupBox();
            this.distFeetOptn = new System.Windows.Forms.RadioButton();
            this.distKiloftOptn = new System.Windows.Forms.RadioButton();
            this.distMilesOptn = new System.Windows.Forms.RadioButton();
            this.distMeterOptn = new System.Windows.Forms.RadioButton();
            this.distKmOptn = new System.Windows.Forms.RadioButton();
            this.savingOptnGroup = new System.Windows.Forms.GroupBox();
            this.askOptn = new System.Windows.Forms.RadioButton();
            this.saveAutoOptn = new System.Windows.Forms.RadioButton();
            this.saveOptionsGroup = new System.Windows.Forms.GroupBox();
            this.snglWavelengthOptn = new System.Windows.Forms.RadioButton();
            this.doubleWavelengthOptn = new System.Windows.Forms.RadioButton();
            this.openTraceGroup = new System.Windows.Forms.GroupBox();
            this.dispSplashOptn = new System.Windows.Forms.CheckBox();
            this.visualSettingsGroup = new System.Windows.Forms.GroupBox();
            this.chkAdvancedVisual = new System.Windows.Forms.CheckBox();
            this.numRecentFilesGroup = new System.Windows.Forms.GroupBox();
            this.recentFilesBox = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.grpSingleModeColors = new System.Windows.Forms.GroupBox();
            this.lblColorBaseline1550 = new System.Windows.Forms.Label();
            this.lblBaseline1550 = new System.Windows.Forms.Label();
            this.lblBaseline1310 = new System.Windows.Forms.Label();
            this.lblColorBaseline1310 = new System.Windows.Forms.Label();
            this.lblTrace1310 = new System.Windows.Forms.Label();
            this.lblColor1310 = new System.Windows.Forms.Label();
            this.lblColor1550 = new System.Windows.Forms.Label();
            this.lblTrace1550 = new System.Windows.Forms.Label();
            this.grpMultiModeColors = new System.Windows.Forms.GroupBox();
            this.lblColorBaseline1300 = new System.Windows.Forms.Label();
            this.lblBaseline1300 = new System.Windows.Forms.Label();
            this.lblBaseline850 = new System.Windows.Forms.Label();
            this.lblColorBaseline850 = new System.Windows.Forms.Label();
            this.lblTrace850 = new System.Windows.Forms.Label();
            this.lblColor850 = new System.Windows.Forms.Label();
            this.lblColor1300 = new System.Windows.Forms.Label();
            this.lblTrace1300 = new System.Windows.Forms.Label();
            this.grpGridLines = new System.Windows.Forms.GroupBox();
            this.lblColorGridLines = new System.Windows.Forms.Label();
            this.lblGridLineColor = new System.Windows.Forms.Label();
            this.cmbGridlines = new System.Windows.Forms.ComboBox();
            this.updateAuto = new System.Windows.Forms.RadioButton();
            this.updatePrompt = new System.Windows.Forms.RadioButton();
            this.updateNever = new System.Windows.Forms.RadioButton();
            this.grpUpdateSettings = new System.Windows.Forms.GroupBox();
            this.grpPrintSettings = new System.Windows.Forms.GroupBox();
            this.radLegacyPrinting = new System.Windows.Forms.RadioButton();
            this.radUseOLTS = new System.Windows.Forms.RadioButton();
            this.btnReset = new System.Windows.Forms.Button();
            this.distanceOptn.SuspendLayout();
            this.savingOptnGroup.SuspendLayout();
            this.saveOptionsGroup.SuspendLayout();
            this.openTraceGroup.SuspendLayout();
            this.visualSettingsGroup.SuspendLayout();
            this.numRecentFilesGroup.SuspendLayout();
            this.grpSingleModeColors.SuspendLayout();
            this.grpMultiModeColors.SuspendLayout();
            this.grpGridLines.SuspendLayout();
            this.grpUpdateSettings.SuspendLayout();
            this.grpPrintSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // recentFilesLabel
            // 
            resources.ApplyResources(this.recentFilesLabel, "recentFilesLabel");
            this.recentFilesLabel.Name = "recentFilesLabel";
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okBtn, "okBtn");
            this.okBtn.Name = "okBtn";
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // distanceOptn
            // 
            this.distanceOptn.Controls.Add(this.distFeetOptn);
            this.distanceOptn.Controls.Add(this.distKiloftOptn);
            this.distanceOptn.Controls.Add(this.distMilesOptn);
            this.distanceOptn.Controls.Add(this.distMeterOptn);
            this.distanceOptn.Controls.Add(this.distKmOptn);
            resources.ApplyResources(this.distanceOptn, "distanceOptn");
            this.distanceOptn.Name = "distanceOptn";
            this.distanceOptn.TabStop = false;
            // 
            // distFeetOptn
            // 
            resources.ApplyResources(this.distFeetOptn, "distFeetOptn");
            this.distFeetOptn.Name = "distFeetOptn";
            // 
            // distKiloftOptn
            // 
            resources.ApplyResources(this.distKiloftOptn, "distKiloftOptn");
            this.distKiloftOptn.Name = "distKiloftOptn";
            // 
            // distMilesOptn
            // 
            resources.ApplyResources(this.distMilesOptn, "distMilesOptn");
            this.distMilesOptn.Name = "distMilesOptn";
            // 
            // distMeterOptn
            // 
            resources.ApplyResources(this.distMeterOptn, "distMeterOptn");
            this.distMeterOptn.Name = "distMeterOptn";
            // 
            // distKmOptn
            // 
            resources.ApplyResources(this.distKmOptn, "distKmOptn");
            this.distKmOptn.Name = "distKmOptn";
            // 
            // savingOptnGroup
            // 
            this.savingOptnGroup.Controls.Add(this.askOptn);
            this.savingOptnGroup.Controls.Add(this.saveAutoOptn);
            resources.ApplyResources(this.savingOptnGroup, "savingOptnGroup");
            this.savingOptnGroup.Name = "savingOptnGroup";
            this.savingOptnGroup.TabStop = false;
            // 
            // askOptn
            // 
            resources.ApplyResources(this.askOptn, "askOptn");
            this.askOptn.Name = "askOptn";
            // 
            // saveAutoOptn
            // 
            resources.ApplyResources(this.saveAutoOptn, "saveAutoOptn");
            this.saveAutoOptn.Name = "saveAutoOptn";
            // 
            // saveOptionsGroup
            // 
            this.saveOptionsGroup.Controls.Add(this.snglWavelengthOptn);
            this.saveOptionsGroup.Controls.Add(this.doubleWavelengthOptn);
            resources.ApplyResources(this.saveOptionsGroup, "saveOptionsGroup");
            this.saveOptionsGroup.Name = "saveOptionsGroup";
            this.saveOptionsGroup.TabStop = false;
            // 
            // snglWavelengthOptn
            // 
            resources.ApplyResources(this.snglWavelengthOptn, "snglWavelengthOptn");
            this.snglWavelengthOptn.Name = "snglWavelengthOptn";
            // 
            // doubleWavelengthOptn
            // 
            resources.ApplyResources(this.doubleWavelengthOptn, "doubleWavelengthOptn");
            this.doubleWavelengthOptn.Name = "doubleWavelengthOptn";
            // 
            // openTraceGroup
            // 
            this.openTraceGroup.Controls.Add(this.dispSplashOptn);
            resources.ApplyResources(this.openTraceGroup, "openTraceGroup");
            this.openTraceGroup.Name = "openTraceGroup";
            this.openTraceGroup.TabStop = false;
            // 
            // dispSplashOptn
            // 
            resources.ApplyResources(this.dispSplashOptn, "dispSplashOptn");
            this.dispSplashOptn.Name = "dispSplashOptn";
            // 
            // visualSettingsGroup
            // 
            this.visualSettingsGroup.Controls.Add(this.chkAdvancedVisual);
            resources.ApplyResources(this.visualSettingsGroup, "visualSettingsGroup");
            this.visualSettingsGroup.Name = "visualSettingsGroup";
            this.visualSettingsGroup.TabStop = false;
            // 
            // chkAdvancedVisual
            // 
            resources.ApplyResources(this.chkAdvancedVisual, "chkAdvancedVisual");
            this.chkAdvancedVisual.Name = "chkAdvancedVisual";
            this.chkAdvancedVisual.UseVisualStyleBackColor = true;
            // 
            // numRecentFilesGroup
            // 
            this.numRecentFilesGroup.Controls.Add(this.recentFilesBox);
            this.numRecentFilesGroup.Controls.Add(this.recentFilesLabel);
            resources.ApplyResources(this.numRecentFilesGroup, "numRecentFilesGroup");
            this.numRecentFilesGroup.Name = "numRecentFilesGroup";
            this.numRecentFilesGroup.TabStop = false;
            // 
            // recentFilesBox
            // 
            this.recentFilesBox.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Integer;
            this.recentFilesBox.InputMask = "nn";
            resources.ApplyResources(this.recentFilesBox, "recentFilesBox");
            this.recentFilesBox.Name = "recentFilesBox";
            // 
            // grpSingleModeColors
            // 
            this.grpSingleModeColors.Controls.Add(this.lblColorBaseline1550);
            this.grpSingleModeColors.Controls.Add(this.lblBaseline1550);
            this.grpSingleModeColors.Controls.Add(this.lblBaseline1310);
            this.grpSingleModeColors.Controls.Add(this.lblColorBaseline1310);
            this.grpSingleModeColors.Controls.Add(this.lblTrace1310);
            this.grpSingleModeColors.Controls.Add(this.lblColor1310);
            this.grpSingleModeColors.Controls.Add(this.lblColor1550);
            this.grpSingleModeColors.Controls.Add(this.lblTrace1550);
            resources.ApplyResources(this.grpSingleModeColors, "grpSingleModeColors");
            this.grpSingleModeColors.Name = "grpSingleModeColors";
            this.grpSingleModeColors.TabStop = false;
            // 
            // lblColorBaseline1550
            // 
            this.lblColorBaseline1550.BackColor = System.Drawing.Color.Red;
            this.lblColorBaseline1550.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColorBaseline1550, "lblColorBaseline1550");
            this.lblColorBaseline1550.Name = "lblColorBaseline1550";
            this.lblColorBaseline1550.Click += new System.EventHandler(this.lblColorBaseline1550_Click);
            // 
            // lblBaseline1550
            // 
            resources.ApplyResources(this.lblBaseline1550, "lblBaseline1550");
            this.lblBaseline1550.Name = "lblBaseline1550";
            // 
            // lblBaseline1310
            // 
            resources.ApplyResources(this.lblBaseline1310, "lblBaseline1310");
            this.lblBaseline1310.Name = "lblBaseline1310";
            // 
            // lblColorBaseline1310
            // 
            this.lblColorBaseline1310.BackColor = System.Drawing.Color.Red;
            this.lblColorBaseline1310.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColorBaseline1310, "lblColorBaseline1310");
            this.lblColorBaseline1310.Name = "lblColorBaseline1310";
            this.lblColorBaseline1310.Click += new System.EventHandler(this.lblColorBaseline1310_Click);
            // 
            // lblTrace1310
            // 
            resources.ApplyResources(this.lblTrace1310, "lblTrace1310");
            this.lblTrace1310.Name = "lblTrace1310";
            // 
            // lblColor1310
            // 
            this.lblColor1310.BackColor = System.Drawing.Color.Red;
            this.lblColor1310.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColor1310, "lblColor1310");
            this.lblColor1310.Name = "lblColor1310";
            this.lblColor1310.Click += new System.EventHandler(this.lblColor1310_Click);
            // 
            // lblColor1550
            // 
            this.lblColor1550.BackColor = System.Drawing.Color.Red;
            this.lblColor1550.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColor1550, "lblColor1550");
            this.lblColor1550.Name = "lblColor1550";
            this.lblColor1550.Click += new System.EventHandler(this.lblColor1550_Click);
            // 
            // lblTrace1550
            // 
            resources.ApplyResources(this.lblTrace1550, "lblTrace1550");
            this.lblTrace1550.Name = "lblTrace1550";
            // 
            // grpMultiModeColors
            // 
            this.grpMultiModeColors.Controls.Add(this.lblColorBaseline1300);
            this.grpMultiModeColors.Controls.Add(this.lblBaseline1300);
            this.grpMultiModeColors.Controls.Add(this.lblBaseline850);
            this.grpMultiModeColors.Controls.Add(this.lblColorBaseline850);
            this.grpMultiModeColors.Controls.Add(this.lblTrace850);
            this.grpMultiModeColors.Controls.Add(this.lblColor850);
            this.grpMultiModeColors.Controls.Add(this.lblColor1300);
            this.grpMultiModeColors.Controls.Add(this.lblTrace1300);
            resources.ApplyResources(this.grpMultiModeColors, "grpMultiModeColors");
            this.grpMultiModeColors.Name = "grpMultiModeColors";
            this.grpMultiModeColors.TabStop = false;
            // 
            // lblColorBaseline1300
            // 
            this.lblColorBaseline1300.BackColor = System.Drawing.Color.Red;
            this.lblColorBaseline1300.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColorBaseline1300, "lblColorBaseline1300");
            this.lblColorBaseline1300.Name = "lblColorBaseline1300";
            this.lblColorBaseline1300.Click += new System.EventHandler(this.lblColorBaseline1300_Click);
            // 
            // lblBaseline1300
            // 
            resources.ApplyResources(this.lblBaseline1300, "lblBaseline1300");
            this.lblBaseline1300.Name = "lblBaseline1300";
            // 
            // lblBaseline850
            // 
            resources.ApplyResources(this.lblBaseline850, "lblBaseline850");
            this.lblBaseline850.Name = "lblBaseline850";
            // 
            // lblColorBaseline850
            // 
            this.lblColorBaseline850.BackColor = System.Drawing.Color.Red;
            this.lblColorBaseline850.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColorBaseline850, "lblColorBaseline850");
            this.lblColorBaseline850.Name = "lblColorBaseline850";
            this.lblColorBaseline850.Click += new System.EventHandler(this.lblColorBaseline850_Click);
            // 
            // lblTrace850
            // 
            resources.ApplyResources(this.lblTrace850, "lblTrace850");
            this.lblTrace850.Name = "lblTrace850";
            // 
            // lblColor850
            // 
            this.lblColor850.BackColor = System.Drawing.Color.Red;
            this.lblColor850.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColor850, "lblColor850");
            this.lblColor850.Name = "lblColor850";
            this.lblColor850.Click += new System.EventHandler(this.lblColor850_Click);
            // 
            // lblColor1300
            // 
            this.lblColor1300.BackColor = System.Drawing.Color.Red;
            this.lblColor1300.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColor1300, "lblColor1300");
            this.lblColor1300.Name = "lblColor1300";
            this.lblColor1300.Click += new System.EventHandler(this.lblColor1300_Click);
            // 
            // lblTrace1300
            // 
            resources.ApplyResources(this.lblTrace1300, "lblTrace1300");
            this.lblTrace1300.Name = "lblTrace1300";
            // 
            // grpGridLines
            // 
            this.grpGridLines.Controls.Add(this.lblColorGridLines);
            this.grpGridLines.Controls.Add(this.lblGridLineColor);
            this.grpGridLines.Controls.Add(this.cmbGridlines);
            resources.ApplyResources(this.grpGridLines, "grpGridLines");
            this.grpGridLines.Name = "grpGridLines";
            this.grpGridLines.TabStop = false;
            // 
            // lblColorGridLines
            // 
            this.lblColorGridLines.BackColor = System.Drawing.Color.Red;
            this.lblColorGridLines.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblColorGridLines, "lblColorGridLines");
            this.lblColorGridLines.Name = "lblColorGridLines";
            this.lblColorGridLines.Click += new System.EventHandler(this.lblColorGridLines_Click);
            // 
            // lblGridLineColor
            // 
            resources.ApplyResources(this.lblGridLineColor, "lblGridLineColor");
            this.lblGridLineColor.Name = "lblGridLineColor";
            // 
            // cmbGridlines
            // 
            this.cmbGridlines.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGridlines.FormattingEnabled = true;
            resources.ApplyResources(this.cmbGridlines, "cmbGridlines");
            this.cmbGridlines.Name = "cmbGridlines";
            // 
            // updateAuto
            // 
            resources.ApplyResources(this.updateAuto, "updateAuto");
            this.updateAuto.Name = "updateAuto";
            this.updateAuto.TabStop = true;
            this.updateAuto.UseVisualStyleBackColor = true;
            // 
            // updatePrompt
            // 
            resources.ApplyResources(this.updatePrompt, "updatePrompt");
            this.updatePrompt.Name = "updatePrompt";
            this.updatePrompt.TabStop = true;
            this.updatePrompt.UseVisualStyleBackColor = true;
            // 
            // updateNever
            // 
            resources.ApplyResources(this.updateNever, "updateNever");
            this.updateNever.Name = "updateNever";
            this.updateNever.TabStop = true;
            this.updateNever.UseVisualStyleBackColor = true;
            // 
            // grpUpdateSettings
            // 
            this.grpUpdateSettings.Controls.Add(this.updateNever);
            this.grpUpdateSettings.Controls.Add(this.updatePrompt);
            this.grpUpdateSettings.Controls.Add(this.updateAuto);
            resources.ApplyResources(this.grpUpdateSettings, "grpUpdateSettings");
            this.grpUpdateSettings.Name = "grpUpdateSettings";
            this.grpUpdateSettings.TabStop = false;
            // 
            // grpPrintSettings
            // 
            this.grpPrintSettings.Controls.Add(this.radLegacyPrinting);
            this.grpPrintSettings.Controls.Add(this.radUseOLTS);
            resources.ApplyResources(this.grpPrintSettings, "grpPrintSettings");
            this.grpPrintSettings.Name = "grpPrintSettings";
            this.grpPrintSettings.TabStop = false;
            // 
            // radLegacyPrinting
            // 
            resources.ApplyResources(this.radLegacyPrinting, "radLegacyPrinting");
            this.radLegacyPrinting.Name = "radLegacyPrinting";
            this.radLegacyPrinting.TabStop = true;
            this.radLegacyPrinting.UseVisualStyleBackColor = true;
            // 
            // radUseOLTS
            // 
            resources.ApplyResources(this.radUseOLTS, "radUseOLTS");
            this.radUseOLTS.Name = "radUseOLTS";
            this.radUseOLTS.TabStop = true;
            this.radUseOLTS.UseVisualStyleBackColor = true;
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // SettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.grpPrintSettings);
            this.Controls.Add(this.grpGridLines);
            this.Controls.Add(this.grpUpdateSettings);
            this.Controls.Add(this.grpMultiModeColors);
            this.Controls.Add(this.grpSingleModeColors);
            this.Controls.Add(this.numRecentFilesGroup);
            this.Controls.Add(this.visualSettingsGroup);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.distanceOptn);
            this.Controls.Add(this.savingOptnGroup);
            this.Controls.Add(this.saveOptionsGroup);
            this.Controls.Add(this.openTraceGroup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.distanceOptn.ResumeLayout(false);
            this.savingOptnGroup.ResumeLayout(false);
            this.saveOptionsGroup.ResumeLayout(false);
            this.openTraceGroup.ResumeLayout(false);
            this.visualSettingsGroup.ResumeLayout(false);
            this.numRecentFilesGroup.ResumeLayout(false);
            this.numRecentFilesGroup.PerformLayout();
            this.grpSingleModeColors.ResumeLayout(false);
            this.grpSingleModeColors.PerformLayout();
            this.grpMultiModeColors.ResumeLayout(false);
            this.grpMultiModeColors.PerformLayout();
            this.grpGridLines.ResumeLayout(false);
            this.grpGridLines.PerformLayout();
            this.grpUpdateSettings.ResumeLayout(false);
            this.grpUpdateSettings.PerformLayout();
            this.grpPrintSettings.ResumeLayout(false);
            this.grpPrintSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Windows Forms Designer
    }
}
