/*
 * Walks the user through connecting a T400 instrument whenever this wizard page becomes active.
 * Activation resets the attempt counter and starts ConnectDelayTimer, and its tick makes the first
 * connection attempt. After a first failure the page waits for the Connect button. From the second
 * attempt on, ReconnectTimer retries by itself until six attempts have failed, and then the wizard
 * goes back a page. A successful connection shows the instrument's ID text, enables Back and Next
 * and may auto-advance once, while the details checkbox toggles the instruction panel and is saved
 * only when the user moves on with Next.
 */
using System;
using System.Windows.Forms;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.Devices.Connection;
using System.Collections.Generic;

namespace Jalvinor.TRM.DataDownload.Wizard
{
    public class SetupT400Page : Jalvinor.TRM.DataDownload.Wizard.BaseInternalPage
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupT400Page));
            this.lConnectToPC = new Infragistics.Win.Misc.UltraLabel();
            this.cbDisplayDetails = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.progressT400 = new ProgressControls.ProgressIndicator();
            this.lConnectMessage = new Infragistics.Win.Misc.UltraLabel();
            this.gbInstructions = new Infragistics.Win.Misc.UltraGroupBox();
            this.pbT400 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.lInstructions1 = new Infragistics.Win.Misc.UltraLabel();
            this.T400GroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnConnect = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).BeginInit();
            this.gbInstructions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.T400GroupBox)).BeginInit();
            this.T400GroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = global::Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Setup_TurboTest400;
            // 
            // lConnectToPC
            // 
            resources.ApplyResources(this.lConnectToPC, "lConnectToPC");
            this.lConnectToPC.Name = "lConnectToPC";
            // 
            // cbDisplayDetails
            // 
            resources.ApplyResources(this.cbDisplayDetails, "cbDisplayDetails");
            this.cbDisplayDetails.Name = "cbDisplayDetails";
            this.cbDisplayDetails.CheckedChanged += new EventHandler(this.cbDisplayDetails_CheckedChanged);
            // 
            // progressT400
            // 
            this.progressT400.AutoStart = true;
            this.progressT400.CircleColor = System.Drawing.Color.CornflowerBlue;
            resources.ApplyResources(this.progressT400, "progressT400");
            this.progressT400.Name = "progressT400";
            // 
            // lConnectMessage
            // 
            resources.ApplyResources(this.lConnectMessage, "lConnectMessage");
            this.lConnectMessage.Name = "lConnectMessage";
            // 
            // gbInstructions
            // 
            this.gbInstructions.Controls.Add(this.pbT400);
            this.gbInstructions.Controls.Add(this.lInstructions1);
            resources.ApplyResources(this.gbInstructions, "gbInstructions");
            this.gbInstructions.Name = "gbInstructions";
            // 
            // pbT400
            // 
            this.pbT400.BorderShadowColor = System.Drawing.Color.Empty;
            this.pbT400.Image = ((object)(resources.GetObject("pbT400.Image")));
            this.pbT400.ImageTransparentColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.pbT400, "pbT400");
            this.pbT400.Name = "pbT400";
            // 
            // lInstructions1
            // 
            resources.ApplyResources(this.lInstructions1, "lInstructions1");
            this.lInstructions1.Name = "lInstructions1";
            // 
            // T400GroupBox
            // 
            this.T400GroupBox.Controls.Add(this.progressT400);
            this.T400GroupBox.Controls.Add(this.btnConnect);
            this.T400GroupBox.Controls.Add(this.gbInstructions);
            this.T400GroupBox.Controls.Add(this.lConnectMessage);
            this.T400GroupBox.Controls.Add(this.cbDisplayDetails);
            this.T400GroupBox.Controls.Add(this.lConnectToPC);
            resources.ApplyResources(this.T400GroupBox, "T400GroupBox");
            this.T400GroupBox.Name = "T400GroupBox";
            // 
            // btnConnect
            // 
            resources.ApplyResources(this.btnConnect, "btnConnect");
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
            // 
            // SetupT400Page
            // 
            this.Controls.Add(this.T400GroupBox);
            this.Name = "SetupT400Page";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.SetupT400Page_SetActive);
            this.Controls.SetChildIndex(this.T400GroupBox, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).EndInit();
            this.gbInstructions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.T400GroupBox)).EndInit();
            this.T400GroupBox.ResumeLayout(false);
            this.T400GroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion



        #region Private Variables

        private System.ComponentModel.IContainer components;

        Infragistics.Win.Misc.UltraLabel lConnectToPC;
        Infragistics.Win.UltraWinEditors.UltraCheckEditor cbDisplayDetails;
        Infragistics.Win.Misc.UltraGroupBox T400GroupBox;
        ProgressControls.ProgressIndicator progressT400;
        Infragistics.Win.Misc.UltraLabel lConnectMessage;
        Infragistics.Win.Misc.UltraGroupBox gbInstructions;
        Infragistics.Win.UltraWinEditors.UltraPictureBox pbT400;
        Infragistics.Win.Misc.UltraLabel lInstructions1;
        Infragistics.Win.Misc.UltraButton btnConnect;

        /// <summary>
        /// ID text read from the connected instrument and shown in place of the connect-to-PC
        /// label.
        /// </summary>
        string msInfo;
        /// <summary>
        /// Count of connection attempts in the current activation, starting at 1; it picks which
        /// failure feedback is shown and bounds the automatic retries.
        /// </summary>
        private int nAttempts = 1;
        List<T400File> mlFiles = new List<T400File>();

        #endregion

        #region Constructor

        public SetupT400Page()
        {
            // Model and ModelDisplay are set before the controls are built; ModelDisplay fills the
            // connecting, waiting and connected messages.
            this.Model = DeviceModel.T400;
            this.ModelDisplay = Properties.Resources.Model_T400Display;
            InitializeComponent();
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Returns the same list instance held in mlFiles, so callers see and change that list
        /// directly.
        /// </summary>
        public List<T400File> Files { get { return mlFiles; } }
        #endregion


        #region Helper Functions

        private void ConnectToInstrument()
        {
            // A connection object is created only when none exists and is then reused across
            // attempts until OnClosing or the give-up path clears it.
            if (this.CurrentConnection == null)
                this.CurrentConnection = new T400Device();

            // A connection that passes TestConnection is left as it is; only a failed test leads
            // to a new Connect on the port last saved in settings.
            if (CurrentConnection != null && !CurrentConnection.TestConnection())
            {
                CurrentConnection.CurrentDevice.PortName = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("LastPort", "").ToString();
                CurrentConnection.Connect();

                if (!CurrentConnection.IsConnected)
                {
                    // The first failure stops the spinner and waits for the user to press Connect;
                    // the second failure also shows the instructions panel.
                    if (nAttempts == 1)
                    {
                        lConnectMessage.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Waiting, ModelDisplay);
                        progressT400.Visible = false;
                        btnConnect.Visible = true;
                    }
                    else if (nAttempts == 2)
                        gbInstructions.Visible = true;

                    // Automatic retries run only from attempt 2 on, so after the first failure
                    // nothing happens until Connect is pressed.
                    ReconnectTimer.Enabled = nAttempts > 1;
                }
            }
        }


        private void InitializeSettings()
        {
            SetWizardButtons(WizardButtons.Cancel);
            // Any stored value starting with "t" in any case, such as "true" or "True", ticks the
            // box; with no stored value the default "false" leaves it clear.
            cbDisplayDetails.Checked  = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("T400DisplayDetails", "false").ToString().ToLower().StartsWith("t");

            gbInstructions.Visible = false;
            if (cbDisplayDetails.Checked)
                gbInstructions.Visible = true;

            lConnectMessage.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connecting, ModelDisplay);
            // Resetting to 1 on every activation gives each visit to the page a full set of
            // attempts.
            nAttempts = 1;

            btnConnect.Visible = false;

            // The first attempt is made from the delay timer's tick rather than here, so the page
            // is shown before connecting starts.
            ConnectDelayTimer.Enabled = true;
            progressT400.Visible = true;
        }


        private void SaveSettings()
        {
            // Called only from OnWizardNext, so a change made before Back or Cancel is not stored.
            Jalvinor.TRM.AppSettings.SettingsBase.SetItem("T400DisplayDetails", cbDisplayDetails.Checked ? "true" : "false");
        }

        #endregion


        #region Event Handlers

        public override bool DisplayPage(WizardForm pWizard)
        {
            WelcomePage WelcomePg = (WelcomePage)pWizard.FindPage("WelcomePage");
            // The page takes part in the wizard only when the Welcome page's selected instrument
            // is T400.
            return (WelcomePg.SelectedInstrument == DeviceModel.T400);
        }


        public override void OnClosing()
        {
            // Disconnecting and clearing the connection makes the next activation create a fresh
            // device.
            if (this.CurrentConnection != null) 
            {
                CurrentConnection.Disconnect();
                CurrentConnection = null;
            }
            base.OnClosing();
        }


        public override void OnWizardNext(WizardPageEventArgs e)
        {
            SaveSettings();
            base.OnWizardNext(e);
        }


        private void btnConnect_Click(object sender, EventArgs e)
        {
            lConnectMessage.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connecting, ModelDisplay);
            progressT400.Visible = true;
            btnConnect.Visible = false;
            // Pressing Connect after the first failure raises the count to 2, which turns on
            // automatic retries if this attempt fails too.
            nAttempts ++;

            this.ConnectToInstrument();
        }


        private void cbDisplayDetails_CheckedChanged(object sender, EventArgs e)
        {
            if (cbDisplayDetails.Checked)
                gbInstructions.Visible = true;
            else
                gbInstructions.Visible = false;

            gbInstructions.Refresh();
        }


        private void SetupT400Page_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.InitializeSettings();
        }


        public override void CurrentConnection_DeviceConnected(EventArgs e)
        {
            // If this page is not visible, we don't care about the event.
            if (!this.Visible)
                return;

            // Get the version and serial number.
            msInfo = CurrentConnection.GetIDInfo();

            lConnectMessage.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connected, ModelDisplay);
            progressT400.Visible = false;
            lConnectToPC.Text = msInfo;

            //  Set page to auto-advance
            AutoNextPageTimer.Enabled = OnlyAutoOnce;
            // OnlyAutoOnce is consumed here, so the auto-advance timer starts at most once; later
            // connections leave the user to press Next.
            OnlyAutoOnce = false;

            SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
        }


        public override void ConnectDelayTimer_Tick(object sender, EventArgs e)
        {
            // Disabling first makes this timer fire once per activation.
            ConnectDelayTimer.Enabled = false;
            ConnectToInstrument();
        }


        public override void ReconnectTimer_Tick(object sender, EventArgs e)
        {
            // Disabled first so each failed attempt schedules exactly one more tick, which
            // ConnectToInstrument enables again on failure; if the page is hidden the tick does
            // nothing and retries stop.
            ReconnectTimer.Enabled = false;

            if (this.Visible)
            {
                lConnectMessage.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connection_Attempt, nAttempts);
                nAttempts++;
                // Trace: the tick after the failed button attempt shows attempt 2 and raises the
                // count to 3, ticks go on connecting at 3, 4, 5 and 6, and the next tick shows 6,
                // makes the count 7 and gives up, so six connections were tried in all.
                if (nAttempts <= 6)
                {
                    this.ConnectToInstrument();  //  Only try 6 times, then go back...
                }
                else
                {
                    // Giving up drops the connection and returns the wizard to the previous page.
                    this.CurrentConnection.Disconnect();
                    this.CurrentConnection = null;
                    GetWizard().PrevPage();
                }
            }
        }

        #endregion


    }
}
