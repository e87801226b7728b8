/*
 * Prepares an OLTS5 connection whenever its wizard page becomes active and reports whether the
 * instrument answered. Activation builds a fresh OLTS5Device, restores the last port and the
 * show-details preference from AppSettings, then connects. The DeviceConnected override runs
 * TestConnection, and its outcome comes back through one-shot device callbacks that are marshalled
 * onto the UI thread. Success hides the instructions, shows the connected message, enables Next
 * and allows auto-advance once; any failure steps the wizard back one page. DisplayPage limits the
 * page to the OLTS5 selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvinor.CF.TestData;
using Jalvinor.Devices.Connection;
using Jalvinor.TRM.AppSettings;
using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.DataDownload.Wizard
{
    public class SetupOLTS5Page : BaseInternalPage
    {
        #region fields

        /// <summary>
        /// Created on the first activation and kept for later ones.
        /// </summary>
        private JobClass moJob;
        /// <summary>
        /// Typed reference to the current OLTS5Device, used to attach and detach its
        /// test-connection callbacks.
        /// </summary>
        private OLTS5Device moThisDevice;

        #endregion

        #region component designer generated code

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor cbDisplayDetails;
        private Infragistics.Win.Misc.UltraGroupBox T400GroupBox;
        private Infragistics.Win.Misc.UltraLabel lConnectToPCMsg;
        private Infragistics.Win.Misc.UltraGroupBox gbInstructions;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox pbOLTS5;
        private Infragistics.Win.Misc.UltraLabel lInstructions1;
        private ProgressControls.ProgressIndicator progressOLTS5;
        private Infragistics.Win.Misc.UltraLabel lConnectionStatusMsg;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupOLTS5Page));
            this.cbDisplayDetails = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.T400GroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.lConnectionStatusMsg = new Infragistics.Win.Misc.UltraLabel();
            this.progressOLTS5 = new ProgressControls.ProgressIndicator();
            this.gbInstructions = new Infragistics.Win.Misc.UltraGroupBox();
            this.pbOLTS5 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.lInstructions1 = new Infragistics.Win.Misc.UltraLabel();
            this.lConnectToPCMsg = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.T400GroupBox)).BeginInit();
            this.T400GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).BeginInit();
            this.gbInstructions.SuspendLayout();
            this.SuspendLayout();
            // 
            // banner
            // 
            this.Banner.Subtitle = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Setup_OLTS5;
            // 
            // cbDisplayDetails
            // 
            resources.ApplyResources(this.cbDisplayDetails, "cbDisplayDetails");
            this.cbDisplayDetails.Name = "cbDisplayDetails";
            this.cbDisplayDetails.CheckedChanged += new System.EventHandler(this.cbDisplayDetails_CheckedChanged);
            // 
            // T400GroupBox
            // 
            this.T400GroupBox.Controls.Add(this.lConnectionStatusMsg);
            this.T400GroupBox.Controls.Add(this.progressOLTS5);
            this.T400GroupBox.Controls.Add(this.gbInstructions);
            this.T400GroupBox.Controls.Add(this.cbDisplayDetails);
            this.T400GroupBox.Controls.Add(this.lConnectToPCMsg);
            resources.ApplyResources(this.T400GroupBox, "T400GroupBox");
            this.T400GroupBox.Name = "T400GroupBox";
            // 
            // lConnectionStatusMsg
            // 
            resources.ApplyResources(this.lConnectionStatusMsg, "lConnectionStatusMsg");
            this.lConnectionStatusMsg.Name = "lConnectionStatusMsg";
            // 
            // progressOLTS5
            // 
            this.progressOLTS5.AutoStart = true;
            this.progressOLTS5.CircleColor = System.Drawing.Color.CornflowerBlue;
            resources.ApplyResources(this.progressOLTS5, "progressOLTS5");
            this.progressOLTS5.Name = "progressOLTS5";
            // 
            // gbInstructions
            // 
            this.gbInstructions.Controls.Add(this.pbOLTS5);
            this.gbInstructions.Controls.Add(this.lInstructions1);
            resources.ApplyResources(this.gbInstructions, "gbInstructions");
            this.gbInstructions.Name = "gbInstructions";
            // 
            // pbOLTS5
            // 
            this.pbOLTS5.BorderShadowColor = System.Drawing.Color.Empty;
            this.pbOLTS5.Image = resources.GetObject("pbOLTS5.Image");
            resources.ApplyResources(this.pbOLTS5, "pbOLTS5");
            this.pbOLTS5.Name = "pbOLTS5";
            // 
            // lInstructions1
            // 
            resources.ApplyResources(this.lInstructions1, "lInstructions1");
            this.lInstructions1.Name = "lInstructions1";
            // 
            // lConnectToPCMsg
            // 
            resources.ApplyResources(this.lConnectToPCMsg, "lConnectToPCMsg");
            this.lConnectToPCMsg.Name = "lConnectToPCMsg";
            // 
            // $this
            // 
            this.Controls.Add(this.T400GroupBox);
            this.Name = "SetupOLTS5Page";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.SetupOLTS5Page_SetActive);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.T400GroupBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.T400GroupBox)).EndInit();
            this.T400GroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).EndInit();
            this.gbInstructions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public SetupOLTS5Page() : base()
        {
            
            InitializeComponent();
            // ModelDisplay fills the placeholder in the Waiting, Waiting_For_Connection and
            // Connected messages.
            Model = DeviceModel.OLTS5;
            ModelDisplay = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Model_OLTS5Display;
        }

        /// <summary>
        /// Callback method to handle device test connection success from device test 
        /// </summary>
        /// <param name="result"></param>
        public void TestConnectionCallback(bool result)
        {
            // Always reached on the UI thread, because both device callback handlers marshal
            // through Invoke.
            if (result)
            {
                // Hides the instructions, the details checkbox and the progress indicator
                // together.
                DisplayInstructions(false); //hides the instrument message and instructions to users
                //visual changes for screen successful connection - for all native thread like this one
                //need to use MethodInvoker
                lConnectionStatusMsg.Text = String.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connected, ModelDisplay);
                lConnectionStatusMsg.Visible = true;
                progressOLTS5.Visible = false;
                SetWizardButtons(WizardButtons.Next | WizardButtons.Cancel);
                // Refresh repaints at once, before the auto-advance timer can fire.
                this.Refresh();

                // OnlyAutoOnce lets auto-advance happen only on the first successful connection.
                // It is cleared straight away, so later reconnects wait for the user to press
                // Next.
                AutoNextPageTimer.Enabled = OnlyAutoOnce;
                OnlyAutoOnce = false;

            }
            else //connection = 0
            {
                //visual changes for screen unsuccesful connection - for all native thread like this one
                //need to use MethodInvoker
                lConnectionStatusMsg.Visible = true;
                progressOLTS5.Visible = false;
                // A failed test sends the wizard back one page.
                OnError();
            }


        }

        /// <summary>
        /// Callback method to handle device test connection error from device
        /// </summary>
        /// <param name="except"></param>
        public void TestConnectionErrorCallback(Exception except)
        {
            // With flag false the error text is stored but the label and indicator are hidden, and
            // OnError then steps back.
            DisplayConnectionStatus(false, Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Connecting_OLTS5);
            OnError();
        }

        #region utility methods

        /// <summary>
        /// Do the initial settings
        /// </summary>
        private void InitializeSettings()
        {           
            
            //set up job if its not already
            if(moJob ==null)
                moJob = new JobClass();
            
            //work with a connection
            if(CurrentConnection != null)
                CurrentConnection.Disconnect();
            
            // Each activation disconnects and replaces the device, so the one-shot callbacks are
            // attached to a fresh object every time.
            CurrentConnection = new OLTS5Device();
            moThisDevice = ((OLTS5Device)(CurrentConnection));
            moThisDevice.TestConnectionCallback +=  new TestConnectionHandler(OLTS5Device_TestConnectionCallbackHandler);
            moThisDevice.TestConnectionErrorCallback += new TestConnectionErrorHandler(OLTS5Device_TestConnectionErrorCallbackHandler);  
            
            // Only Cancel stays enabled until the test succeeds. The port is restored from the
            // LastPort setting, or an empty string if none was saved.
            SetWizardButtons(WizardButtons.Cancel);

            //inherit port
            CurrentConnection.CurrentDevice.PortName = ((AppSettings.SettingsBase.GetItem("LastPort", "")).ToString());

            // Any stored value that starts with "t" after lowercasing counts as checked, and the
            // default "false" leaves the instructions hidden.
            cbDisplayDetails.Checked = (AppSettings.SettingsBase.GetItem("OLTS5DisplayDetails", "false")).ToString().ToLower().StartsWith("t");
            DisplayInstructions(cbDisplayDetails.Checked);

            //*** be sure to set the appropriate visual elements up for the connecting so they are all set
            //and to reset from any connections and retries done

            lConnectToPCMsg.Visible = true;
            // Restores controls that an earlier DisplayInstructions(false) or ClearScreen may have
            // hidden or disabled.
            cbDisplayDetails.Visible = true;
            cbDisplayDetails.Enabled = true;
            gbInstructions.Visible = cbDisplayDetails.Checked;

            //set progress message and visible
            progressOLTS5.Visible = true;
            gbInstructions.Refresh();

            //always want to disable these until we actually connect
            ConnectDelayTimer.Enabled = false;
            // All three timers stay off until a connection succeeds, and TestConnectionCallback is
            // what re-arms auto-advance.
            ReconnectTimer.Enabled = false;
            AutoNextPageTimer.Enabled = false;
        }

        /// <summary>
        /// Clear the screen and preparing for error re-connect
        /// </summary>
        private void ClearScreen()
        {
            // Hides every connection-related control at once.
            cbDisplayDetails.Visible = false;
            gbInstructions.Visible = false;
            lConnectToPCMsg.Visible = false;
            lConnectionStatusMsg.Visible = false;
            progressOLTS5.Visible = false;
        }

        /// <summary>
        /// Display instructions
        /// </summary>
        /// <param name="flag"></param>
        private void DisplayInstructions(Boolean flag)
        {
            // Shows or hides the instructions, checkbox and progress indicator as one group.
            lConnectToPCMsg.Visible = flag;
            cbDisplayDetails.Visible = flag;
            cbDisplayDetails.Enabled = flag;
            gbInstructions.Visible = flag;
            progressOLTS5.Visible = flag;
            gbInstructions.Refresh();
        }

        /// <summary>
        /// Display Connection status messages
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="stext"></param>
        private void DisplayConnectionStatus(Boolean flag, String stext)
        {
            // The text is always replaced, and a false flag hides both the label and the progress
            // indicator.
            lConnectionStatusMsg.Text = stext;
            lConnectionStatusMsg.Visible = flag;

            if (flag)
            {
                // show connection progress indicator when we are attempting to connect
                if (!stext.Equals(string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Waiting, ModelDisplay)) || 
                    !stext.Equals(string.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connected, ModelDisplay)))
                {
                    progressOLTS5.Visible = true;
                }
                else
                {
                    progressOLTS5.Visible = false;
                }
            }
            else
            {
                progressOLTS5.Visible = false;
            }

            //this is a function primarily used to display the connection result or in progress - bring focus
            this.BringToFront();
        }

        /// <summary>
        /// Connects to instrument or bring focus
        /// </summary>
        private void ConnectToInstrument()
        {

            // Shows the waiting message before Connect. Connect is skipped when already connected,
            // and a throw gives a warning box and steps back.
            DisplayConnectionStatus(true, String.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Waiting_For_Connection, ModelDisplay));
            
            try
            {
                if (!CurrentConnection.IsConnected)
                    CurrentConnection.Connect();
            }
            catch 
            {
                MessageBox.Show(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Connecting_OLTS5, Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Warning, 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                OnError();
            }

        }

        /// <summary>
        /// When our connection gets into trouble...
        /// </summary>
        private void OnError()
        {
            // Auto-advance is turned off first so a pending tick cannot move forward after the
            // wizard goes back.
            AutoNextPageTimer.Enabled = false;
            // go back one page...
            GetWizard().PrevPage();
            
        }

        /// <summary>
        /// Save Settings
        /// </summary>
        private void SaveSettings()
        {
            // Writes the lowercase strings that the "t" test in InitializeSettings reads back.
            AppSettings.SettingsBase.SetItem("OLTS5DisplayDetails", cbDisplayDetails.Checked ? "true" : "false");
        }

        #endregion

        #region device event handlers

        /// <summary>
        /// Device Connected Event Handler
        /// </summary>
        /// <param name="eventargs"></param>

        public override void CurrentConnection_DeviceConnected(EventArgs eventargs)
        {
            //Insure that we are connected
            //Be sure that we test that connection gets established
            if (!CurrentConnection.TestConnection())
            {
                // A false TestConnection result gives a warning and steps back, otherwise this
                // handler does nothing more.
                MessageBox.Show(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Connecting_OLTS5, Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Warning, 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                OnError();
            }
        }

        /// <summary>
        /// Device test connection callback - passes the result on to the UI thread
        /// </summary>
        /// <param name="result"></param>
        public void OLTS5Device_TestConnectionCallbackHandler(bool result)
        {
            // we only need this once
            moThisDevice.TestConnectionCallback -= new TestConnectionHandler(OLTS5Device_TestConnectionCallbackHandler);

            // invoke if needed
            if (this.InvokeRequired)
            {
                // The handler has already detached itself, which works because delegates with the
                // same target and method compare equal. Invoke then runs TestConnectionCallback on
                // the UI thread and blocks until it finishes.
                MethodInvoker BeginDelegate = delegate()
                {
                    this.TestConnectionCallback(result);
                };
                this.Invoke(BeginDelegate);
            }
            else
            {
                this.TestConnectionCallback(result);
            }
        }

        /// <summary>
        /// Device test connection error callback - passes the error on to the UI thread
        /// </summary>
        /// <param name="except"></param>
        public void OLTS5Device_TestConnectionErrorCallbackHandler(Exception except)
        {
            // we only need this once
            moThisDevice.TestConnectionErrorCallback -= new TestConnectionErrorHandler(OLTS5Device_TestConnectionErrorCallbackHandler);

            // invoke if needed
            if (this.InvokeRequired)
            {
                // Same one-shot detach and marshalling as the success handler, for the error path.
                MethodInvoker BeginDelegate = delegate()
                {
                    this.TestConnectionErrorCallback(except);
                };
                this.Invoke(BeginDelegate);
            }
            else
            {
                this.TestConnectionErrorCallback(except);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// DisplayPage
        /// </summary>
        /// <param name="pWizard"></param>
        /// <returns></returns>
        public override bool DisplayPage(WizardForm pWizard)
        {
            WelcomePage m = (WelcomePage)pWizard.FindPage("WelcomePage");
            // The page is shown only when the WelcomePage selection is OLTS5.
            return m.SelectedInstrument == DeviceModel.OLTS5;
        }

        /// <summary>
        /// OnWizardBack
        /// </summary>
        /// <param name="eventargs"></param>
        /// 
        public override void OnWizardBack(WizardPageEventArgs eventargs) 
        {
            // Disconnects only a connection that exists and reports itself connected.
            if (CurrentConnection != null)
            {
                if (CurrentConnection.IsConnected)
                    CurrentConnection.Disconnect();
            }
            base.OnWizardBack(eventargs);
        }
        #endregion

        #region event handlers

        /// <summary>
        /// OnSetActive
        /// </summary>
        /// <param name="e"></param>
        private void SetupOLTS5Page_SetActive(object sender, CancelEventArgs e)
        {
            // Order matters, because InitializeSettings creates the device that
            // ConnectToInstrument then connects.
            InitializeSettings();
            ConnectToInstrument();

        }

        /// <summary>
        /// OnDisplayDetailsCheckChanged
        /// </summary>
        private void cbDisplayDetails_CheckedChanged(object sender, EventArgs e)
        {
            // The group box simply follows the checkbox, and the preference is saved here.
            SaveSettings();
            if (cbDisplayDetails.Checked)
            {
                gbInstructions.Visible = true;
            }
            else
            {
                gbInstructions.Visible = false;
            }
            //ensure refresh
            gbInstructions.Refresh();
        }

        #endregion




        public override void OnClosing()
        {
            // Unlike OnWizardBack, this disconnects without checking IsConnected and then drops
            // the reference.
            if (CurrentConnection != null)
            {
                CurrentConnection.Disconnect();
                CurrentConnection = null;
            }
            base.OnClosing();
        }
    }
}
