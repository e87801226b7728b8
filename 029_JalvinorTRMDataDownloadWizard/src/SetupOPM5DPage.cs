/*
 * Connects to an OPM5D optical power meter when this wizard page becomes active and checks its
 * firmware before letting the user go on. Activation sets the retry budget, allows only Cancel and
 * starts ConnectDelayTimer, whose tick builds a fresh OPM5DDevice and connects; connection errors
 * are shown in the instruction label and schedule ReconnectTimer. Once connected, the ID text is
 * split and its middle field parsed as a version: major version 9 or higher switches to an
 * OPM5D2Device, anything else reports success and enables Back and Next. ReconnectTimer spends the
 * retry budget on Connect calls and returns to the previous page when it runs out.
 */
using System;
using System.Windows.Forms;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.Devices.Connection;
using Jalvinor.TRM.AppSettings;
using Jalvinor.CF.Settings;

namespace Jalvinor.TRM.DataDownload.Wizard
{
    public class SetupOPM5DPage : BaseInternalPage
    {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraGroupBox gbOPM5Instructions;
        private Infragistics.Win.Misc.UltraLabel lInstructions;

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
        /// Do not change the method contents inside the source code editor. The Forms
        /// designer might not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupOPM5DPage));
            this.gbOPM5Instructions = new Infragistics.Win.Misc.UltraGroupBox();
            this.lInstructions = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gbOPM5Instructions)).BeginInit();
            this.gbOPM5Instructions.SuspendLayout();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = global::Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Setup_OPM5;
            this.Banner.UseWaitCursor = true;
            // 
            // gbOPM5Instructions
            // 
            this.gbOPM5Instructions.Controls.Add(this.lInstructions);
            resources.ApplyResources(this.gbOPM5Instructions, "gbOPM5Instructions");
            this.gbOPM5Instructions.Name = "gbOPM5Instructions";
            // 
            // appearance1
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.lInstructions.Appearance = appearance1;
            resources.ApplyResources(this.lInstructions, "lInstructions");
            this.lInstructions.Name = "lInstructions";
            // 
            // SetupOPM5DPage
            // 
            this.Controls.Add(this.gbOPM5Instructions);
            this.Name = "SetupOPM5DPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.SetupOPM5DPage_SetActive);
            this.Controls.SetChildIndex(this.gbOPM5Instructions, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gbOPM5Instructions)).EndInit();
            this.gbOPM5Instructions.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Raw ID text from the meter, kept for the version check.
        /// </summary>
        string msInfo;

        public SetupOPM5DPage()
        {
            // ModelDisplay fills the connecting message shown on activation.
            this.Model = DeviceModel.OPM5D;
            this.ModelDisplay = Properties.Resources.Model_OPM5DDisplay;
            InitializeComponent();
        }
        #endregion



        #region Connection Functions
        /// <summary>
        /// Set us up the device.
        /// </summary>
        private void ConnectToInstrument()
        {
            if (this.CurrentConnection == null)
            {
                // Every call ends with a new OPM5DDevice, so a connection switched to OPM5D2Device
                // earlier is disconnected and replaced.
                this.CurrentConnection = new OPM5DDevice();
            }
            else
            {
                this.CurrentConnection.Disconnect();
                this.CurrentConnection = new OPM5DDevice();
            }
            try
            {
                this.CurrentConnection.Connect();
            }
            catch (DllNotFoundException)
            {
                // A missing native library is shown and written to the download log; the
                // connection object is kept and a retry is scheduled.
                lInstructions.Text = Properties.Resources.Error_DLLNotFound;
                BaseConnection.DataDownloadLog(lInstructions.Text);
                ReconnectTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                // For any other error the message is shown and the connection is disconnected
                // before the retry is scheduled.
                lInstructions.Text = ex.Message;
                this.CurrentConnection.Disconnect();
                ReconnectTimer.Enabled = true;
            }
        }
        #endregion


        #region Event Handlers



        public override bool DisplayPage(WizardForm pWizard)
        {
            WelcomePage WelcomePg = (WelcomePage)pWizard.FindPage("WelcomePage");
            // Shown only when the Welcome page's selected instrument is OPM5D.
            return (WelcomePg.SelectedInstrument == DeviceModel.OPM5D);
        }


        public override void OnClosing()
        {
            // Disconnecting and clearing here makes the next activation start from a new device.
            if (this.CurrentConnection != null)
            {
                this.CurrentConnection.Disconnect();
                this.CurrentConnection = null;
            }
            base.OnClosing();
        }
        #endregion

        private void SetupOPM5DPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Reset on each activation, which overrides the field's initial 10 before any tick can
            // use it.
            mnRetries = 5;
            this.SetWizardButtons(WizardButtons.Cancel);

            // connect to attached OPM unit
            this.ConnectDelayTimer.Enabled = true;
            lInstructions.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connecting, ModelDisplay);
        }

        public override void CurrentConnection_DeviceConnected(EventArgs e)
        {
            // If this page is not visible, we don't care about the event.
            if (!this.Visible)
                return;

            // A report without a live connection only updates the message; this path schedules no
            // retry.
            if (!CurrentConnection.IsConnected)
            {
                // Set text for retries
                lInstructions.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_DeviceNotFound, this.CurrentConnection.CurrentDevice.Description);
            }
            else
            {
                // Get the version and serial number.
                msInfo = CurrentConnection.GetIDInfo();

                // Now, check the version
                string[] aInfo = msInfo.Split(",".ToCharArray());
                // The ID must split on commas into exactly three fields; any other count, for
                // example four, leaves the page waiting on ReconnectTimer.
                if (aInfo.Length == 3)
                {
                    // The first four characters of the middle field are dropped and the rest
                    // trimmed before being parsed as a data version.
                    VersionInfo vi = new VersionInfo(aInfo[1].Substring(4).Trim(), VersionTypes.DataVersion);
                    // Only the major number decides: 8.x stays on OPM5DDevice, while 9.0 and later
                    // reconnect with OPM5D2Device, and what follows then depends on that new
                    // connection.
                    if (this.CurrentConnection.CurrentDevice.Model == DeviceModel.OPM5D && vi.Major >= 9)
                    {
                        // This is a OPM 5D v9 or greater
                        this.CurrentConnection.Disconnect();
                        this.CurrentConnection = new OPM5D2Device();
                        this.CurrentConnection.Connect();
                    }
                    else
                    {
                        // This is the right instrument - yay!
                        lInstructions.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connected, CurrentConnection.CurrentDevice.Description);

                        //  Set page to auto-advance
                        AutoNextPageTimer.Enabled = OnlyAutoOnce;
                        // OnlyAutoOnce is cleared after first use, so auto-advance happens at most
                        // once.
                        OnlyAutoOnce = false;

                        SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
                    }
                }
                else
                {
                    // Retry it
                    ReconnectTimer.Enabled = true;
                }
            }
        }

        public override void ConnectDelayTimer_Tick(object sender, EventArgs e)
        {
            ConnectDelayTimer.Enabled = false;
            ConnectToInstrument();
        }


        private int mnRetries = 10;
        public override void ReconnectTimer_Tick(object sender, EventArgs e)
        {
            ReconnectTimer.Enabled = false;
            // Pre-decrement trace with the budget of 5: ticks see 4, 3, 2 and 1 and retry, and the
            // fifth tick reaches 0 and gives up, so at most four timer retries follow the first
            // attempt.
            if (--mnRetries > 0)
            {
                try
                {
                    // Retries reuse the existing connection object instead of building a new one
                    // as ConnectToInstrument does.
                    CurrentConnection.Connect();
                }
                catch
                {
                    // A failed retry shows the not-found message with the device description and
                    // schedules the next tick.
                    lInstructions.Text = string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_DeviceNotFound, this.CurrentConnection.CurrentDevice.Description);
                    ReconnectTimer.Enabled = true;
                }
            }
            else
            {
                // With the budget spent, the connection is disconnected and cleared and the wizard
                // moves back a page.
                CurrentConnection.Disconnect();
                CurrentConnection = null;
                GetWizard().PrevPage();
            }
        }

    }
}
