/*
 * Runs the download step of the wizard. On activation a half-second timer starts a background
 * thread that downloads over the connection held by the WelcomePage. Progress, completion and
 * error arrive through the overridden connection callbacks, which may run off the UI thread, so
 * every control update goes through Invoke. All progress text builds up in one shared
 * StringBuilder: SetProgress appends to it and ClearProgress replaces it. A finished download with
 * data enables Next and arms auto-advance, while no data or an error tears the connection down and
 * leaves only Cancel.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Data.SqlClient;
using Jalvinor.TRM.AppSettings;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.CF.IO;
using Jalvinor.Devices.Connection;
using System.Threading;

namespace Jalvinor.TRM.DataDownload.Wizard
{
    #region InstrumentDownloadPage class
    /// <summary>
    /// InstrumentDownloadPage class
    /// </summary>
    public class InstrumentDownloadPage : BaseInternalPage
    {
        #region fields
        
        /// <summary>
        /// Starts true so the first activation downloads automatically. BeginDownload clears it and
        /// OnWizardBack sets it again, so the timer starts another download only after the user has
        /// gone back from this page.
        /// </summary>
        private bool mbAutoDownload = true;
        /// <summary>
        /// Holds every progress line shown so far, and the text box is rebuilt from it in full on
        /// each SetProgress call. ClearProgress swaps in a new instance, so ProgressText returns
        /// whichever instance is current when it is read.
        /// </summary>
        private StringBuilder mSB = new StringBuilder();

        /// <summary>
        /// Set by BeginDownload. EndDownload acts only while it is non-null, and
        /// KillDownloadProcess joins and aborts it.
        /// </summary>
        private Thread downloadThread;

        #endregion

        #region constructor / dispose / initializecomponent

        // constructor

        public InstrumentDownloadPage ()
            : base()
        {
            // Required for Windows Form Designer support
            InitializeComponent ();
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        #endregion

        #region component designer generated code

        private ProgressControls.ProgressIndicator progressIndicator;
        private Infragistics.Win.Misc.UltraGroupBox gbProgress;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Fires every 500 ms while enabled, but its Tick handler disables it first, so it starts
        /// the download once per activation.
        /// </summary>
        private System.Windows.Forms.Timer BeginDownloadTimer;
        private System.Windows.Forms.TextBox txtProgressText;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstrumentDownloadPage));
            this.progressIndicator = new ProgressControls.ProgressIndicator();
            this.gbProgress = new Infragistics.Win.Misc.UltraGroupBox();
            this.txtProgressText = new System.Windows.Forms.TextBox();
            this.BeginDownloadTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gbProgress)).BeginInit();
            this.gbProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // banner
            // 
            this.Banner.Subtitle = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Download_Progress;
            // 
            // progressIndicator
            // 
            this.progressIndicator.AutoStart = true;
            this.progressIndicator.CircleColor = System.Drawing.Color.CornflowerBlue;
            resources.ApplyResources(this.progressIndicator, "progressIndicator");
            this.progressIndicator.Name = "progressIndicator";
            // 
            // gbProgress
            // 
            this.gbProgress.Controls.Add(this.txtProgressText);
            this.gbProgress.Controls.Add(this.progressIndicator);
            resources.ApplyResources(this.gbProgress, "gbProgress");
            this.gbProgress.Name = "gbProgress";
            // 
            // txtProgressText
            // 
            resources.ApplyResources(this.txtProgressText, "txtProgressText");
            this.txtProgressText.Name = "txtProgressText";
            this.txtProgressText.ReadOnly = true;
            // 
            // BeginDownloadTimer
            // 
            this.BeginDownloadTimer.Interval = 500;
            this.BeginDownloadTimer.Tick += new System.EventHandler(this.BeginDownloadTimer_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.gbProgress);
            this.Name = "InstrumentDownloadPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.InstrumentConnectPage_SetActive);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.gbProgress, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gbProgress)).EndInit();
            this.gbProgress.ResumeLayout(false);
            this.gbProgress.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region public properties
        /// <summary>
        /// AutoDownload
        /// </summary>
        public bool AutoDownload
        {
            get { return mbAutoDownload; }
            set { mbAutoDownload = value; }
        }

        /// <summary>
        /// ProgressText
        /// </summary>
        public StringBuilder ProgressText
        {
            // Returns the live builder that SetProgress keeps appending to.
            get { return mSB; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// BeginDownload
        /// </summary>
        private void BeginDownload()
        {
            // we are not visible
            if (!Visible) return;

            // Cleared before starting so a later SetActive leaves the timer off instead of
            // launching a second download.
            AutoDownload = false;

            // show our progress indicator
            progressIndicator.Visible = true;

            // get our connection
            WelcomePage m = (WelcomePage)GetWizard().FindPage("WelcomePage");
            // The connection belongs to the WelcomePage. When it is null no thread starts, the
            // indicator stays visible and only Cancel is enabled.
            BaseConnection currentConnection = m.CurrentConnection;

            // Start connecting
            if (currentConnection != null)
            {
                // The connection is handed to the thread as its argument, so the thread works on
                // the instance captured here.
                ParameterizedThreadStart pts = new ParameterizedThreadStart(DownloadDataThread);
                downloadThread = new Thread(pts);
                downloadThread.Name = "Data Download Thread";
                downloadThread.Start(currentConnection);
            }

        }

        /// <summary>
        /// Download data from the instrument
        /// </summary>
        /// <param name="connection"></param>
        private void DownloadDataThread(Object connection)
        {
            // we are not visible
            if (!Visible) return;

            // Connect is called only when the connection is not yet connected. The progress text
            // is reset before the Downloading line. The page learns the result through
            // CurrentConnection_DownloadComplete or CurrentConnection_DownloadError, not from this
            // method returning, except for an exception thrown here, which stops the download.
            try
            {
                // get our connection
                WelcomePage m = (WelcomePage)GetWizard().FindPage("WelcomePage");

                BaseConnection c = (BaseConnection)connection;

                // do we need to connect yet?
                if (!c.IsConnected)
                    c.Connect();

                // clear the progress bar
                ClearProgress();
                // The percent argument is not read by SetProgress; only the text counts.
                SetProgress(0, Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Downloading + "\r\n");
                
                // download the data
                ((BaseConnection)connection).DownloadData();
            }
            catch (TimeoutException te)
            {
                // An exception ends the thread and, unless the download was killed meanwhile (Back,
                // Finish), it is stopped on the UI thread with a resource message as the last line
                // of progress text.
                string msg = te.Message;
                // log our error...
                this.BeginInvoke((MethodInvoker)delegate() { if (downloadThread != null) this.StopDownload(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Download_Timeout); });
            }
            catch (Exception e)
            {
                // we have some kind of error...
                string msg = e.Message;
                // log our error...
                this.BeginInvoke((MethodInvoker)delegate() { if (downloadThread != null) this.StopDownload(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Downloading_Data + "\r\n"); });
            }

        }

        /// <summary>
        /// EndDownload
        /// </summary>
        private void EndDownload()
        {
            // if we're stil here, clear the download thread
            if (downloadThread != null)
            {
                // Nulling the field first makes the rest of EndDownload run once, even if
                // completion is reported more than once.
                downloadThread = null;

                // hide our progress...
                HideProgressIndicator();
                // Auto-advance is armed only while the page is still on screen.
                AutoNextPageTimer.Enabled = this.Visible;

                // enable our wizards
                SetWizardButtons(WizardButtons.Next | WizardButtons.Cancel);

                // download is complete...
                SetProgress(100, Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Download_Complete + "\r\n");

            }

        }

        /// <summary>
        /// StopDownload
        /// </summary>
        private void StopDownload(string sReason)
        {
            // Kill it...
            this.KillDownloadProcess();

            // After the connection and thread are torn down only Cancel stays enabled, and the
            // reason becomes the last line of progress text.
            HideProgressIndicator();

            // enable our wizards
            SetWizardButtons(WizardButtons.Cancel);

            // display the reason...
            SetProgress(100, sReason);

        }

        /// <summary>
        /// HideProgressIndicator
        /// </summary>
        private void HideProgressIndicator()
        {

            // invoke if needed
            if (progressIndicator.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has hidden the indicator.
                MethodInvoker BeginDelegate = delegate() { this.progressIndicator.Visible = false; };
                this.Invoke(BeginDelegate);
            }
            else
            {
                this.progressIndicator.Visible = false;
            }
        }

        #endregion

        #region event handlers
        /// <summary>
        /// Runs on every activation. It clears the visible text but not the builder, leaves only
        /// Cancel, and starts the timer only while AutoDownload is still true, so the download
        /// begins half a second after activation rather than inside this handler.
        /// </summary>
        private void InstrumentConnectPage_SetActive(object sender, CancelEventArgs e)
        {

            // clear out text and such...
            this.txtProgressText.Text = String.Empty;

            // disable our wizards
            SetWizardButtons(WizardButtons.Cancel);

            // setup our auto download
            BeginDownloadTimer.Enabled = this.AutoDownload;

        }

        #endregion

        #region other methods
        /// <summary>
        /// kill the download process if possible
        /// </summary>
        private void KillDownloadProcess()
        {
            // Nothing is torn down when the WelcomePage holds no connection, and in that case the
            // thread is not touched either.
            WelcomePage m = (WelcomePage)GetWizard().FindPage("WelcomePage");

            // we obviously are still connected
            if (m.CurrentConnection != null)
            {
                // remove our events...
                this.RemoveConnectionEvents();
                // Handlers are detached before CancelTransfer and Disconnect, so events raised
                // during teardown are not handled by this page.
                this.RemoveProgressEvents();

                // cancel any current operations and disconnect
                m.CurrentConnection.CancelTransfer();
                // After disconnecting, the connection reference is cleared on the page returned by
                // GetSelectedInstrumentPage.
                m.CurrentConnection.Disconnect();


                // and force our current connection to null
                m.GetSelectedInstrumentPage.CurrentConnection = null;

                if (downloadThread != null)
                {
                    try
                    {
                        // The thread gets up to one second to finish after the cancel and is then
                        // aborted. Any exception from Join or Abort is swallowed, which can leave
                        // downloadThread set.
                        downloadThread.Join(1000);
                        downloadThread.Abort();
                        downloadThread = null;
                    }
                    catch { }
                }

            }

        }
        #endregion

        #region progress handling
        /// <summary>
        /// ClearProgress
        /// </summary>
        internal void ClearProgress()
        {
            // A fresh builder is created rather than the old one cleared, so a reference obtained
            // earlier from ProgressText no longer receives new text.
            mSB = new  StringBuilder();
            // invoke if needed
            if (txtProgressText.InvokeRequired)
            {                
                MethodInvoker BeginDelegate = delegate() 
                { 
                    // erase our progress...
                    this.txtProgressText.Text = String.Empty; 
                };
                this.Invoke(BeginDelegate);
            }
            else
            {
                // erase our progress...
                this.txtProgressText.Text = String.Empty; 
            }

        }

        /// <summary>
        /// SetProgress
        /// </summary>
        /// <param name="nPercent"></param>
        internal void SetProgress(int nPercent, string sText)
        {
            // report our progress
            mSB.Append(sText);

            // invoke if needed
            if (txtProgressText.InvokeRequired)
            {                
                // Runs on the UI thread and reads mSB when it executes, so it shows everything
                // appended up to that moment.
                MethodInvoker BeginDelegate = delegate() 
                { 
                    // show our progress...
                    this.txtProgressText.Text = mSB.ToString();
                    // Putting the caret at the end and scrolling to it keeps the newest line in
                    // view.
                    this.txtProgressText.SelectionStart = this.txtProgressText.Text.Length;
                    this.txtProgressText.ScrollToCaret();
                };
                this.Invoke(BeginDelegate);
            }
            else
            {
                // show our progress...
                this.txtProgressText.Text = mSB.ToString();
                // Same steps as the invoked branch, used when already on the UI thread.
                this.txtProgressText.SelectionStart = this.txtProgressText.Text.Length;
                this.txtProgressText.ScrollToCaret();
            }


        }
        #endregion

        #region wizard handling

        /// <summary>
        /// OnWizardBack
        /// </summary>
        /// <param name="e"></param>
        public override void OnWizardBack(WizardPageEventArgs e)
        {
            // download automatically again next time...
            InstrumentDownloadPage m = (InstrumentDownloadPage)GetWizard().FindPage("InstrumentDownloadPage");
            // The page is looked up by name and AutoDownload is re-armed, so coming forward again
            // starts a new download. The transfer is then killed before the base handler moves the
            // wizard back.
            if (m != null) m.AutoDownload = true;
            
            // we obviously need to kill this...
            this.KillDownloadProcess();

            // call the base...
            base.OnWizardBack(e);

        }

        /// <summary>
        /// OnWizardNext
        /// </summary>
        /// <param name="e"></param>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            // get our connection
            WelcomePage m = (WelcomePage)GetWizard().FindPage("WelcomePage");
            // On this page Next is enabled only by EndDownload, so the download has already
            // reported completion, and only the connection is closed here.
            if (m.CurrentConnection != null)
            {
                // we obviously are still connected
                m.CurrentConnection.Disconnect();
            }

            // call the base...
            base.OnWizardNext(e);
        }

        /// <summary>
        /// OnWizardFinish
        /// </summary>
        /// <param name="e"></param>
        public override void OnWizardFinish(CancelEventArgs e)
        {
            // call the base
            base.OnWizardFinish(e);

            // we obviously need to kill this...
            this.KillDownloadProcess();
        }
    
        #endregion

        #region timer handling

        /// <summary>
        /// The timer is disabled before BeginDownload so the tick cannot fire again while the
        /// download starts.
        /// </summary>
        private void BeginDownloadTimer_Tick(object sender, EventArgs e)
        {
            // disable this timer...
            this.BeginDownloadTimer.Enabled = false;
            // BeginDownload does nothing if the page is no longer visible by the time the tick
            // fires.
            this.BeginDownload();
        }

        #endregion

        #region IBaseInternalPage members

        /// <summary>
        /// CurrentConnection_DeviceProgress
        /// </summary>
        /// <param name="eventargs"></param>
        public override void CurrentConnection_DeviceProgress(ProgressEventArgs e)
        {
            // was there an error?
            if (e.Percent < 0)
            {
                // report our progress
                SetProgress(0, Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Downloading_Data + "\r\n");
                // A negative Percent counts as an error. The text box gets the generic error line
                // and the device message goes to the default log instead.
                ExceptionLogger.AddToDefLog(new Exception(e.Message));
            }
            else
            {
                // report our progress
                SetProgress(e.Percent, e.Message);
            }


            // The base handler runs after the text box is updated, for both errors and normal
            // progress.
            base.CurrentConnection_DeviceProgress(e);

        }

        /// <summary>
        /// CurrentConnection_DownloadComplete
        /// </summary>
        /// <param name="eventargs"></param>
        public override void CurrentConnection_DownloadComplete(EventArgs e, Object data)
        {
            // no data?
            if (data == null)
            {


                // invoke if needed
                if (this.InvokeRequired)
                {
                    // Null data means the transfer ended with nothing to import. StopDownload then
                    // runs on the UI thread, kills the connection and leaves only Cancel.
                    MethodInvoker BeginDelegate = delegate()
                    {
                        this.StopDownload(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Download_NoDataFound + "\r\n");

                    };
                    
                    this.Invoke(BeginDelegate);
                }
                else
                {
                    this.StopDownload(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Download_NoDataFound + "\r\n");

                }




                // Returning here keeps EndDownload from enabling Next when there is no data.
                return;
            }

            // invoke if needed
            if (this.InvokeRequired)
            {
                // EndDownload changes controls and wizard buttons, so it is marshalled to the UI
                // thread.
                MethodInvoker BeginDelegate = delegate()
                {
                    this.EndDownload();

                };
                this.Invoke(BeginDelegate);
            }
            else
            {
                // download is complete and we got data!
                this.EndDownload();

            }


        }

        /// <summary>
        /// CurrentConnection_DownloadError
        /// </summary>
        /// <param name="eventargs"></param>
        public override void CurrentConnection_DownloadError(EventArgs e, Object data)
        {
            // The connection belongs to the WelcomePage's selected instrument; with none the error
            // is ignored.
            if (((WelcomePage)GetWizard().FindPage("WelcomePage")).CurrentConnection != null)
            {

                // invoke if needed
                if (this.InvokeRequired)
                {
                    MethodInvoker BeginDelegate = delegate()
                    {
                        // download failed...
                        this.StopDownload(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Downloading_Data + "\r\n"); ;

                    };
                    this.Invoke(BeginDelegate);
                }
                else
                {
                    // download failed...
                    this.StopDownload(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Error_Downloading_Data + "\r\n"); ;
                }


            }
        }

        #endregion
    }

    #endregion

}
