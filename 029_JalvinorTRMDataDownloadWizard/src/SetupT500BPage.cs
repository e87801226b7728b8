/*
 * Connects to a T500B tester, retries when that fails, shows setup hints and displays the device's
 * identity reply before the user moves on. Activation resets the page and starts
 * ConnectDelayTimer, whose tick makes the first connection attempt; failed attempts are retried
 * through ReconnectTimer up to a limit, after which the page returns to the previous one. When the
 * connection reports the device, a background thread polls its ID info and hands the result to a
 * DataReady handler, which marshals back to the UI thread to show the result or give up. The
 * attempt count nAttempts is shared by both retry paths.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Jalvinor.Devices.Connection;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.DataDownload.Wizard.Properties;
using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.DataDownload.Wizard
{
    public class SetupT500BPage : BaseInternalPage
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupT500BPage));
            this.lConnectToPC = new Infragistics.Win.Misc.UltraLabel();
            this.cbDisplayDetails = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.progressT500B = new ProgressControls.ProgressIndicator();
            this.lConnectMessage = new Infragistics.Win.Misc.UltraLabel();
            this.gbInstructions = new Infragistics.Win.Misc.UltraGroupBox();
            this.lInstructions1 = new Infragistics.Win.Misc.UltraLabel();
            this.T500BGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).BeginInit();
            this.gbInstructions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.T500BGroupBox)).BeginInit();
            this.T500BGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = Resources.Setup_TurboTest500B;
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
            this.cbDisplayDetails.CheckedChanged += new System.EventHandler(this.cbDisplayDetails_CheckedChanged);
            // 
            // progressT500B
            // 
            this.progressT500B.AutoStart = true;
            this.progressT500B.CircleColor = System.Drawing.Color.CornflowerBlue;
            resources.ApplyResources(this.progressT500B, "progressT500B");
            this.progressT500B.Name = "progressT500B";
            // 
            // lConnectMessage
            // 
            resources.ApplyResources(this.lConnectMessage, "lConnectMessage");
            this.lConnectMessage.Name = "lConnectMessage";
            // 
            // gbInstructions
            // 
            this.gbInstructions.Controls.Add(this.lInstructions1);
            resources.ApplyResources(this.gbInstructions, "gbInstructions");
            this.gbInstructions.Name = "gbInstructions";
            // 
            // lInstructions1
            // 
            resources.ApplyResources(this.lInstructions1, "lInstructions1");
            this.lInstructions1.Name = "lInstructions1";
            // 
            // T500BGroupBox
            // 
            this.T500BGroupBox.Controls.Add(this.progressT500B);
            this.T500BGroupBox.Controls.Add(this.gbInstructions);
            this.T500BGroupBox.Controls.Add(this.lConnectMessage);
            this.T500BGroupBox.Controls.Add(this.cbDisplayDetails);
            this.T500BGroupBox.Controls.Add(this.lConnectToPC);
            resources.ApplyResources(this.T500BGroupBox, "T500BGroupBox");
            this.T500BGroupBox.Name = "T500BGroupBox";
            // 
            // SetupT500BPage
            // 
            this.Controls.Add(this.T500BGroupBox);
            this.Name = "SetupT500BPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.SetupT500BPage_SetActive);
            this.Controls.SetChildIndex(this.T500BGroupBox, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).EndInit();
            this.gbInstructions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.T500BGroupBox)).EndInit();
            this.T500BGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Holds the trimmed ID reply last received from the device.
        /// </summary>
        private string msInfo;
        /// <summary>
        /// Keeps the watcher thread looping while it is above zero. It is set to 1 before the
        /// thread starts and to 0 when GetIDInfo fails with anything other than a timeout.
        /// </summary>
        private int mnTryToConnect;
        private IContainer components;
        private Infragistics.Win.Misc.UltraLabel lConnectToPC;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor cbDisplayDetails;
        private Infragistics.Win.Misc.UltraGroupBox T500BGroupBox;
        private ProgressControls.ProgressIndicator progressT500B;
        private Infragistics.Win.Misc.UltraLabel lConnectMessage;
        private Infragistics.Win.Misc.UltraGroupBox gbInstructions;
        private Infragistics.Win.Misc.UltraLabel lInstructions1;

		public event DataReadyEventHandler DataReady;

        /// <summary>
        /// Counts attempts for both the timer retries and the watcher's timeout handling; it is
        /// reset to 1 on every activation.
        /// </summary>
        private int nAttempts = 1;
        /// <summary>
        /// Holds the label's designed text so that each activation can restore it after attempt
        /// messages have replaced it.
        /// </summary>
        private string sConnectMessage = String.Empty;

        public SetupT500BPage()
        {
            this.Model = DeviceModel.T500B;
            this.ModelDisplay = Resources.Model_T500BDisplay;
            InitializeComponent();
            // Must run after InitializeComponent, which creates the label and loads its text from
            // resources.
            sConnectMessage = this.lConnectMessage.Text;
        }
        private void ConnectToInstrument()
        {
            // An existing connection is reused; a new T500BDevice is created only when none is
            // held.
            if (CurrentConnection == null) CurrentConnection = new T500BDevice();

            if (CurrentConnection != null && !CurrentConnection.TestConnection())
            {
                // The port comes from the saved LastPort setting, or is an empty name when none is
                // stored.
                CurrentConnection.CurrentDevice.PortName = SettingsBase.GetItem("LastPort", "").ToString();
                CurrentConnection.Connect();
                if (!CurrentConnection.IsConnected)
                {
                    if (nAttempts == 1)
                    {
                        this.lConnectMessage.Text = String.Format(Resources.Waiting, ModelDisplay);
                        this.progressT500B.Visible = false;
                    }
                    else if (nAttempts == 2)
                    {
                        this.gbInstructions.Visible = true;
                    }
                    // Retries through ReconnectTimer are scheduled only when nAttempts is above 1.
                    ReconnectTimer.Enabled = (nAttempts > 1);
                }
            }
        }
        private void InitializeSettings()
        {
            SetWizardButtons(WizardButtons.Back);
            // Any stored value beginning with t in either case counts as checked, such as "True".
            // A missing setting defaults to "false".
            cbDisplayDetails.Checked = SettingsBase.GetItem("T500BDisplayDetails", "false").ToString().ToLower().StartsWith("t");
            gbInstructions.Visible = false;
            if (cbDisplayDetails.Checked) gbInstructions.Visible = true;

            lConnectMessage.Text = sConnectMessage;
            progressT500B.Visible = true;
            nAttempts = 1;
            // The first connection attempt runs from this timer's tick rather than directly here.
            ConnectDelayTimer.Enabled = true;
        }
        private void SaveSettings()
        {
            // The setting is stored only when the user moves on with Next; going back or closing
            // leaves it unchanged.
            SettingsBase.SetItem("T500BDisplayDetails", cbDisplayDetails.Checked ? "true" : "false");
        }
        #region Internal Page Overrides
        public override bool DisplayPage(WizardForm pWizard)
        {
            var welcomePage = (WelcomePage)pWizard.FindPage("WelcomePage");
            return (welcomePage.SelectedInstrument == DeviceModel.T500B);
        }
        public override void OnClosing()
        {
            // Closing also drops the connection object, so a later activation creates a new
            // device. Going back only disconnects and keeps the object.
            if (CurrentConnection != null && CurrentConnection.IsConnected)
            {
                CurrentConnection.CancelTransfer();
                CurrentConnection.Disconnect();
                CurrentConnection = null;
            }
            base.OnClosing();
        }
        public override void OnWizardBack(WizardPageEventArgs e)
        {
            if (CurrentConnection != null && CurrentConnection.IsConnected)
            {
                CurrentConnection.CancelTransfer();
                CurrentConnection.Disconnect();
            }
            base.OnWizardBack(e);
        }
        public override void OnWizardNext(WizardPageEventArgs e)
        {
           SaveSettings();
           base.OnWizardNext(e);
        }
        private void cbDisplayDetails_CheckedChanged(object sender, EventArgs e)
        {
            if (cbDisplayDetails.Checked)
            {
                gbInstructions.Visible = true;
            }
            else
            {
                gbInstructions.Visible = false;
            }
            gbInstructions.Refresh();
        }

        private void SetupT500BPage_SetActive(object sender, CancelEventArgs e)
        {
            InitializeSettings();
        }

        public override void CurrentConnection_DeviceConnected(EventArgs e)
        {
            if (this.Visible)
            {
                this.mnTryToConnect = 1;
                // The handler is added on each detection and removes itself once it runs, in
                // either branch.
                DataReady += new DataReadyEventHandler(SetupT500BPage_DataReady);
                ParameterizedThreadStart starter = new ParameterizedThreadStart(ConnectToDeviceWatcher);
                Thread thread = new Thread(starter);
                // The DataReady delegate is passed as the thread argument, and the watcher calls
                // it directly rather than raising the event.
                thread.Start(DataReady); //Pass enent object to thread.
            }
        }
        private void SetupT500BPage_DataReady(object sender, Jalvinor.Devices.Connection.DeviceModel model, string sPage, object data)
        {
            if (data != null)
            {
                msInfo = data.ToString().Trim();
                this.Invoke(new MethodInvoker(delegate()
                {
                    this.DataReady -= new DataReadyEventHandler(SetupT500BPage_DataReady);
                    progressT500B.Visible = false;
                    lConnectMessage.Text = String.Format(Resources.Connected, ModelDisplay);
                    // These two replies are treated as having no records. The page reports that,
                    // ends the transfer and disconnects, leaving Next disabled.
                    if (msInfo == "===" || msInfo == "###")
                    {
                        this.lConnectToPC.Text = Resources.NoRecordsToDownload;
                        CurrentConnection.TransferInProgress = false;
                        CurrentConnection.Disconnect();
                    }
                    else
                    {
                        this.lConnectToPC.Text = msInfo;
                        // OnlyAutoOnce lets the automatic advance fire only the first time data
                        // arrives; it is cleared right after use.
                        this.AutoNextPageTimer.Enabled = OnlyAutoOnce;
                        OnlyAutoOnce = false;
                        this.SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
                    }
                }));  // Must use invoke because UI and calls from thread.
            }
            else
            {
                // A null result means the watcher gave up, so the connection is dropped and the
                // wizard returns to the previous page, unless the user has left this page already
                // (Back and closing end the watcher with a port error).
                this.Invoke(new MethodInvoker(delegate()
                {
                    this.DataReady -= new DataReadyEventHandler(SetupT500BPage_DataReady);
                    if (!this.Visible) return;
                    if (CurrentConnection != null)
                    {
                        CurrentConnection.Disconnect();
                        CurrentConnection = null;
                    }
                    // previous page
                    GetWizard().PrevPage();
                }));  // Must use invoke because UI and calls from thread.
            }
        }
        private void ConnectToDeviceWatcher(Object EventHandler)
        {
            string sInfo;
            // Every path except a TimeoutException leaves the loop. A success or an empty reply
            // breaks out, and other exceptions clear mnTryToConnect; an empty reply or another
            // exception hands the handler null.
            while (mnTryToConnect > 0)
            {
                try
                {
                    sInfo = CurrentConnection.GetIDInfo();
                    if (EventHandler != null)
                    {
                        ((DataReadyEventHandler)EventHandler)(this, DeviceModel.T500B, "SetupT500BPage", sInfo.Length > 0 ? sInfo : null);
                    }
                    break;
                }
                catch (TimeoutException)
                {
                    // UI changes go through Invoke because this runs on the watcher thread. The
                    // first timeout shows the instructions; from the tenth attempt on, the handler
                    // gets null and the page goes back. The counter then increments, so nAttempts
                    // at 1 shows attempt 2.
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        if (nAttempts == 1)
                        {
                            this.gbInstructions.Visible = true;
                        }
                        else if (nAttempts >= 10)
                        {
                            ((DataReadyEventHandler)EventHandler)(this, DeviceModel.T500B, "SetupT500BPage", null);
                        }
                        this.lConnectMessage.Text = String.Format(Resources.Connection_Attempt, ++nAttempts);
                    }));
                }
                catch
                {
                    mnTryToConnect = 0;
                    if (EventHandler != null)
                    {
                        ((DataReadyEventHandler)EventHandler)(this, DeviceModel.T500B, "SetupT500BPage", null);
                    }
                }
            }
        }

        public override void ConnectDelayTimer_Tick(object sender, EventArgs e)
        {
            ConnectDelayTimer.Enabled = false;
            ConnectToInstrument();
        }

        public override void ReconnectTimer_Tick(object sender, EventArgs e)
        {
            ReconnectTimer.Enabled = false;
            // A page that is no longer visible makes no further attempt and leaves the timer off.
            if (this.Visible)
            {
                lConnectMessage.Text = String.Format(Resources.Connection_Attempt, nAttempts);
                nAttempts++;
                // The counter goes up after the current number is shown. With nAttempts at 6, the
                // label shows 6, the counter becomes 7, and the page disconnects and goes back
                // instead of retrying.
                if (nAttempts <= 6)
                {
                    ConnectToInstrument();
                }
                else
                {
                    if (CurrentConnection != null)
                    {
                        CurrentConnection.Disconnect();
                        CurrentConnection = null;
                    }
                    // previous page
                    GetWizard().PrevPage();
                }
            }
        }

        #endregion

    }
}
