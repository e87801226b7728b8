/*
 * Base page for the wizard's instrument steps, holding the page's connection, device model,
 * display name and three one-shot timers that derived pages override to delay a connect, retry it,
 * or step forward automatically. Assigning CurrentConnection unhooks and rehooks events, but they
 * are taken from the WelcomePage's connection and routed to the page for the selected instrument
 * and to the InstrumentDownloadPage, so both pages must already be in the wizard. Every navigation
 * step stops all three timers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.Devices.Connection;

namespace Jalvinor.TRM.DataDownload.Wizard
{
	public class BaseInternalPage : InternalWizardPage
	{
		private BaseConnection moCurrentConnection = null;
		private DeviceModel mModel = DeviceModel.None;
		private string msModelDisplay = string.Empty;
		/// <summary>
		/// Starts true; derived pages read it to allow the automatic move to the next page only
		/// once and then clear it.
		/// </summary>
		private bool bOnlyAutoOnce = true;

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Timer AutoNextPageTimer;
		public System.Windows.Forms.Timer ConnectDelayTimer;
		public System.Windows.Forms.Timer ReconnectTimer;

		public BaseInternalPage()
			: base()
		{
			InitializeComponent();
			Banner.BackColor = Jalvinor.TRM.AppSettings.TRMRegistry.DEFAULT_BANNER_BACKGROUND;
			Banner.ForeColor = Jalvinor.TRM.AppSettings.TRMRegistry.DEFAULT_BANNER_FOREGROUND;
		}
		#region Properties
		
		/// <summary>
		/// The old connection's handlers are removed before the new value is stored, and handlers
		/// are hooked only for a non-null value, so setting null just detaches.
		/// </summary>
		public BaseConnection CurrentConnection
		{
			get { return moCurrentConnection; }
			set 
			{
				if (moCurrentConnection != null)
				{
					//de-reference our events
					RemoveConnectionEvents();
					RemoveProgressEvents();
				}
				moCurrentConnection = value;
				if (value != null)
				{
					//Set our events
					SetConnectEvents();
					SetProgressEvents();
				}
			}
		}

		public DeviceModel Model
		{
			get { return mModel; }
			set { mModel = value; }
		}
		public string ModelDisplay
		{
			get { return msModelDisplay; }
			set { msModelDisplay = value; }
		}
		public bool OnlyAutoOnce
		{
			get { return this.bOnlyAutoOnce; }
			set { this.bOnlyAutoOnce = value; }
		}

		#endregion
		#region Events for Connecting & Downloading Data

		/// <summary>
		/// Detaches using fresh delegates with the same target and method, which C# delegate
		/// equality matches to the ones added in SetConnectEvents.
		/// </summary>
		public void RemoveConnectionEvents()
		{
			WelcomePage Welcome = (WelcomePage)GetWizard().FindPage("WelcomePage");

			if (Welcome.CurrentConnection != null)
			{
				// Handlers belong to the page for the instrument chosen on the WelcomePage, not
				// necessarily to this page.
				Welcome.CurrentConnection.DeviceConnected -= new DeviceConnectedEvent(Welcome.GetSelectedInstrumentPage.CurrentConnection_DeviceConnected);
				Welcome.CurrentConnection.DeviceDisconnected -= new DeviceConnectedEvent(Welcome.GetSelectedInstrumentPage.CurrentConnection_DeviceDisconnected);
			}
		}
		public void RemoveProgressEvents()
		{
			InstrumentDownloadPage InstrumentPage = (InstrumentDownloadPage)GetWizard().FindPage("InstrumentDownloadPage");
			WelcomePage Welcome = (WelcomePage)GetWizard().FindPage("WelcomePage");

			if (Welcome.CurrentConnection != null)
			{
				Welcome.CurrentConnection.DeviceProgress -= new DeviceProgressEvent(InstrumentPage.CurrentConnection_DeviceProgress);
				Welcome.CurrentConnection.DownloadComplete -= new DownloadCompleteEvent(InstrumentPage.CurrentConnection_DownloadComplete);
				Welcome.CurrentConnection.DownloadError -= new DownloadErrorEvent(InstrumentPage.CurrentConnection_DownloadError);
				Welcome.CurrentConnection.DeviceDisconnected -= new DeviceConnectedEvent(InstrumentPage.CurrentConnection_DeviceDisconnected);
			}
		}
		public void SetConnectEvents()
		{
			WelcomePage Welcome = (WelcomePage)GetWizard().FindPage("WelcomePage");

			if (Welcome.CurrentConnection != null)
			{
				Welcome.CurrentConnection.DeviceConnected += new DeviceConnectedEvent(Welcome.GetSelectedInstrumentPage.CurrentConnection_DeviceConnected);
				Welcome.CurrentConnection.DeviceDisconnected += new DeviceConnectedEvent(Welcome.GetSelectedInstrumentPage.CurrentConnection_DeviceDisconnected);
			}
		}
		/// <summary>
		/// Hooks download progress, completion and errors to the InstrumentDownloadPage, so it
		/// receives them whichever page assigned the connection.
		/// </summary>
		public void SetProgressEvents()
		{
			InstrumentDownloadPage InstrumentPage = (InstrumentDownloadPage)GetWizard().FindPage("InstrumentDownloadPage");
			WelcomePage Welcome = (WelcomePage)GetWizard().FindPage("WelcomePage");

			if (Welcome.CurrentConnection != null)
			{
				Welcome.CurrentConnection.DeviceProgress += new DeviceProgressEvent(InstrumentPage.CurrentConnection_DeviceProgress);
				Welcome.CurrentConnection.DownloadComplete += new DownloadCompleteEvent(InstrumentPage.CurrentConnection_DownloadComplete);
				Welcome.CurrentConnection.DownloadError += new DownloadErrorEvent(InstrumentPage.CurrentConnection_DownloadError);
			}
		}
		#endregion
		#region Overrides
		public override void OnWizardBack(WizardPageEventArgs e)
		{
			// Stops every timer so a pending tick cannot reconnect or advance after the user has
			// left this page.
			AutoNextPageTimer.Enabled = false;
			ReconnectTimer.Enabled = false;
			ConnectDelayTimer.Enabled = false;

			base.OnWizardBack(e);
		}
		public override void OnWizardNext(WizardPageEventArgs e)
		{
			AutoNextPageTimer.Enabled = false;
			ReconnectTimer.Enabled = false;
			ConnectDelayTimer.Enabled = false;
			
			base.OnWizardNext(e);
		}
		public override void OnWizardFinish(CancelEventArgs e)
		{
			AutoNextPageTimer.Enabled = false;
			ReconnectTimer.Enabled = false;
			ConnectDelayTimer.Enabled = false;
			
			base.OnWizardFinish(e);
		}
		/// <summary>
		/// Called by the wizard form before it closes; derived pages override it to disconnect.
		/// </summary>
		public virtual void OnClosing()
		{
		}
		#endregion
		#region Events for Connecting & Downloading Data as virtual functions
		public virtual void CurrentConnection_DeviceConnected(System.EventArgs e)
		{
		}
		public virtual void CurrentConnection_DeviceDisconnected(System.EventArgs e)
		{
		}
		public virtual void CurrentConnection_DeviceProgress(ProgressEventArgs e)
		{
		}
		public virtual void CurrentConnection_DownloadComplete(System.EventArgs e, object data)
		{
		}
		public virtual void CurrentConnection_DownloadError(System.EventArgs e, object data)
		{
		}
		#endregion
		#region Timer events as virtual functions
		/// <summary>
		/// Fires 2000 ms after being enabled, then moves the wizard forward; disabling first keeps
		/// it from firing again on the next page.
		/// </summary>
		public virtual void AutoNextPageTimer_Tick(object sender, System.EventArgs e)
		{
			AutoNextPageTimer.Enabled = false;
			GetWizard().NextPage();
		}
		/// <summary>
		/// Default one-shot handler on a 1000 ms interval; derived pages override it to start
		/// connecting.
		/// </summary>
		public virtual void ConnectDelayTimer_Tick(object sender, System.EventArgs e)
		{
			ConnectDelayTimer.Enabled = false;
		}
		/// <summary>
		/// Default one-shot handler on a 3000 ms interval; derived pages override it to run a
		/// retry.
		/// </summary>
		public virtual void ReconnectTimer_Tick(object sender, System.EventArgs e)
		{
			ReconnectTimer.Enabled = false;
		}
		#endregion





		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseInternalPage));
			this.AutoNextPageTimer = new System.Windows.Forms.Timer(this.components);
			this.ConnectDelayTimer = new System.Windows.Forms.Timer(this.components);
			this.ReconnectTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
			this.Banner.BackgroundColor = System.Drawing.SystemColors.GradientActiveCaption;
			this.Banner.BackgroundImage = global::Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.TRM_Wizard_Bar;
			resources.ApplyResources(this.Banner, "Banner");
			this.Banner.Subtitle = "";
			this.Banner.Title = "TRM Import Data Wizard";
			// 
			// AutoNextPageTimer
			// 
			this.AutoNextPageTimer.Interval = 2000;
			this.AutoNextPageTimer.Tick += new System.EventHandler(this.AutoNextPageTimer_Tick);
			// 
			// ConnectDelayTimer
			// 
			this.ConnectDelayTimer.Interval = 1000;
			this.ConnectDelayTimer.Tick += new System.EventHandler(this.ConnectDelayTimer_Tick);
			// 
			// ReconnectTimer
			// 
			this.ReconnectTimer.Interval = 3000;
			this.ReconnectTimer.Tick += new System.EventHandler(this.ReconnectTimer_Tick);
			// 
			// BaseInternalPage
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "BaseInternalPage";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion
	}
}
