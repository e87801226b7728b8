/*
 * Setup step for the OFL200 instrument: on activation it creates or resets an OFL200Device
 * connection, restores the last port and display preference, and tries to connect after a 1 s
 * delay. If that first try fails, a connect button starts a retry loop on the 3 s reconnect timer.
 * A confirmed connection enables Next and, the first time, advances automatically, while too many
 * failures drop the connection and go back a page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Microsoft.Win32;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.Devices.Connection;
using CFData=Jalvinor.CF.TestData;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.TRM.AppSettings;

namespace Jalvinor.TRM.DataDownload.Wizard
{
	public class SetupOFL200Page : BaseInternalPage
	{
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.Misc.UltraGroupBox gbOFL200;
		private ProgressControls.ProgressIndicator progressOFL200;
		private Infragistics.Win.Misc.UltraLabel lConnectionStatusMsg;
		private Infragistics.Win.Misc.UltraGroupBox gbInstructions;
		private Infragistics.Win.UltraWinEditors.UltraPictureBox pbOFL200;
		private Infragistics.Win.Misc.UltraLabel lInstructions1;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor cbDisplayDetails;
		private Infragistics.Win.Misc.UltraLabel lConnectToPCMsg;
		private Infragistics.Win.Misc.UltraButton btnConnectToInstrument;

		private int nAttempts = 1;
		private List<CTrace> mlFiles = new List<CTrace>();
		private string msJobName = string.Empty;
		private string msCompanyName = string.Empty;

		public SetupOFL200Page()
		{
			Model = DeviceModel.OFL200;
			ModelDisplay = Properties.Resources.Model_OFL200Display;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupOFL200Page));
			this.gbOFL200 = new Infragistics.Win.Misc.UltraGroupBox();
			this.cbDisplayDetails = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.lConnectToPCMsg = new Infragistics.Win.Misc.UltraLabel();
			this.btnConnectToInstrument = new Infragistics.Win.Misc.UltraButton();
			this.gbInstructions = new Infragistics.Win.Misc.UltraGroupBox();
			this.pbOFL200 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.lInstructions1 = new Infragistics.Win.Misc.UltraLabel();
			this.progressOFL200 = new ProgressControls.ProgressIndicator();
			this.lConnectionStatusMsg = new Infragistics.Win.Misc.UltraLabel();
			((System.ComponentModel.ISupportInitialize)(this.gbOFL200)).BeginInit();
			this.gbOFL200.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).BeginInit();
			this.gbInstructions.SuspendLayout();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Subtitle = global::Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Setup_OFL200;
			// 
			// gbOFL200
			// 
			this.gbOFL200.Controls.Add(this.cbDisplayDetails);
			this.gbOFL200.Controls.Add(this.lConnectToPCMsg);
			this.gbOFL200.Controls.Add(this.btnConnectToInstrument);
			this.gbOFL200.Controls.Add(this.gbInstructions);
			this.gbOFL200.Controls.Add(this.progressOFL200);
			this.gbOFL200.Controls.Add(this.lConnectionStatusMsg);
			resources.ApplyResources(this.gbOFL200, "gbOFL200");
			this.gbOFL200.Name = "gbOFL200";
			// 
			// cbDisplayDetails
			// 
			resources.ApplyResources(this.cbDisplayDetails, "cbDisplayDetails");
			this.cbDisplayDetails.Name = "cbDisplayDetails";
			this.cbDisplayDetails.CheckedChanged += new System.EventHandler(this.cbDisplayDetails_CheckedChanged);
			// 
			// lConnectToPCMsg
			// 
			resources.ApplyResources(this.lConnectToPCMsg, "lConnectToPCMsg");
			this.lConnectToPCMsg.Name = "lConnectToPCMsg";
			// 
			// btnConnectToInstrument
			// 
			resources.ApplyResources(this.btnConnectToInstrument, "btnConnectToInstrument");
			this.btnConnectToInstrument.Name = "btnConnectToInstrument";
			this.btnConnectToInstrument.Click += new System.EventHandler(this.btnConnectToInstrument_Click);
			// 
			// gbInstructions
			// 
			this.gbInstructions.Controls.Add(this.pbOFL200);
			this.gbInstructions.Controls.Add(this.lInstructions1);
			resources.ApplyResources(this.gbInstructions, "gbInstructions");
			this.gbInstructions.Name = "gbInstructions";
			// 
			// pbOFL200
			// 
			this.pbOFL200.BorderShadowColor = System.Drawing.Color.Empty;
			this.pbOFL200.Image = resources.GetObject("pbOFL200.Image");
			this.pbOFL200.ImageTransparentColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.pbOFL200, "pbOFL200");
			this.pbOFL200.Name = "pbOFL200";
			// 
			// lInstructions1
			// 
			resources.ApplyResources(this.lInstructions1, "lInstructions1");
			this.lInstructions1.Name = "lInstructions1";
			// 
			// progressOFL200
			// 
			this.progressOFL200.AutoStart = true;
			this.progressOFL200.CircleColor = System.Drawing.Color.CornflowerBlue;
			resources.ApplyResources(this.progressOFL200, "progressOFL200");
			this.progressOFL200.Name = "progressOFL200";
			// 
			// lConnectionStatusMsg
			// 
			resources.ApplyResources(this.lConnectionStatusMsg, "lConnectionStatusMsg");
			this.lConnectionStatusMsg.Name = "lConnectionStatusMsg";
			// 
			// SetupOFL200Page
			// 
			this.Controls.Add(this.gbOFL200);
			this.Name = "SetupOFL200Page";
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.SetupOFL200Page_SetActive);
			this.Controls.SetChildIndex(this.gbOFL200, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			((System.ComponentModel.ISupportInitialize)(this.gbOFL200)).EndInit();
			this.gbOFL200.ResumeLayout(false);
			this.gbOFL200.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbInstructions)).EndInit();
			this.gbInstructions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties

		public List<CTrace> Files
		{
			get { return mlFiles; }
		}
		private void InitializeSettings()
		{
			// Starts in a connecting state with only Back enabled, so Next stays off until a
			// connection is confirmed.
			DisplayConnectionStatus(true, String.Format(Properties.Resources.Connecting, ModelDisplay));
			SetWizardButtons(WizardButtons.Back);
			// Stored as "true"/"false"; any value starting with "t" in any case counts as checked,
			// and a missing value defaults to unchecked.
			cbDisplayDetails.Checked = SettingsBase.GetItem("OFL200DisplayDetails", "false").ToString().ToLower().StartsWith("t");
			CurrentConnection.CurrentDevice.PortName = SettingsBase.GetItem("LastPort", "").ToString();
			nAttempts = 1;
			btnConnectToInstrument.Visible = false;
			// The actual connect happens in ConnectDelayTimer_Tick one second later, not here.
			ConnectDelayTimer.Enabled = true;
		}
		private void ClearScreen()
		{
			btnConnectToInstrument.Visible = false;
			gbInstructions.Visible = false;
			lConnectToPCMsg.Visible = false;
			lConnectionStatusMsg.Text = string.Empty;
			progressOFL200.Visible = false;
		}
		private void DisplayInstructions(bool flag)
		{
			lConnectToPCMsg.Visible = flag;
			// Only showing sets Checked, which also raises cbDisplayDetails_CheckedChanged to show
			// the instructions again; hiding keeps the user's display preference.
			if (flag) cbDisplayDetails.Checked = true;
			gbInstructions.Visible = flag;
			btnConnectToInstrument.Visible = flag;
			progressOFL200.Visible = false;
			this.gbInstructions.Refresh();
		}
		private void DisplayConnectionStatus(bool bShowProgress, string stext)
		{
			lConnectionStatusMsg.Text = stext;
			progressOFL200.Visible = bShowProgress;
		}
		private void ConnectToInstrument()
		{
			CurrentConnection.Connect();
			// nAttempts below 2 holds only for the first try, so the connect button and waiting
			// text appear just after the initial failed attempt, not during the retry loop.
			if (!CurrentConnection.IsConnected && nAttempts < 2)
			{
				btnConnectToInstrument.Visible = true;
				DisplayConnectionStatus(false, String.Format(TRM.DataDownload.Wizard.Properties.Resources.Waiting, ModelDisplay));
			}
		}
		private void SaveSettings()
		{
			SettingsBase.SetItem("OFL200DisplayDetails", cbDisplayDetails.Checked ? "true" : "false");
		}
		#endregion

		#region Overrides
		public override void OnWizardNext(WizardPageEventArgs e)
		{
			SaveSettings();
			
			base.OnWizardNext(e);
		}
		public override void OnWizardBack(WizardPageEventArgs e)
		{
			nAttempts = 1;
			SaveSettings();

			base.OnWizardBack(e);
		}
		public override bool DisplayPage(WizardForm pWizard)
		{
			WelcomePage welcome = (WelcomePage)pWizard.FindPage("WelcomePage");

			// Returns true only when the WelcomePage's selected instrument is OFL200.
			return (welcome.SelectedInstrument == DeviceModel.OFL200);
		}
		public override void OnClosing()
		{
			if (CurrentConnection != null)
			{
				CurrentConnection.Disconnect();
				CurrentConnection = null;
			}
			base.OnClosing();
		}
		#endregion
		/// <summary>
		/// An existing connection is reused but disconnected first, so each visit starts
		/// disconnected; a new one is created only after closing or a failed retry loop set it to
		/// null.
		/// </summary>
		private void SetupOFL200Page_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (CurrentConnection == null)
			{
                CurrentConnection = new OFL200Device();
				CurrentConnection.FileSavePath = SettingsBase.GetItem("FileSavePath").ToString();
			}
			else
			{
				CurrentConnection.Disconnect();
			}

			InitializeSettings();
		}
		private void btnConnectToInstrument_Click(object sender, System.EventArgs e)
		{
			DisplayConnectionStatus(true, String.Format(Properties.Resources.Waiting, ModelDisplay));
			// Calls the retry handler directly so the first retry happens immediately instead of
			// after three seconds.
			ReconnectTimer_Tick(null, null);
		}
		private void cbDisplayDetails_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbDisplayDetails.Checked)
			{
				gbInstructions.Visible = true;
				btnConnectToInstrument.Visible = true;
			}
			else
			{
				gbInstructions.Visible = false;
			}
			this.gbInstructions.Refresh();
		}

		public override void CurrentConnection_DeviceConnected(EventArgs e)
		{
			// Ignored when the page is hidden, so events arriving after navigation do not change
			// buttons or timers.
			if (this.Visible)
			{
				if (CurrentConnection.TestConnection())
				{
					CurrentConnection.IsConnected = true;

					this.SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
					//Now determine if we're automagically going to transition or otherwise.
					AutoNextPageTimer.Enabled = this.OnlyAutoOnce;
					this.OnlyAutoOnce = false;
					DisplayConnectionStatus(true, String.Format(Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Connected, ModelDisplay));
					// Runs after the status update so the progress indicator it just showed ends
					// hidden.
					DisplayInstructions(false);
				}
			}
		}

		public override void ConnectDelayTimer_Tick(object sender, System.EventArgs e)
		{
			ConnectDelayTimer.Enabled = false;
			ConnectToInstrument();
		}
		public override void ReconnectTimer_Tick(object sender, System.EventArgs e)
		{
			ReconnectTimer.Enabled = false;
			if (this.Visible)
			{
				DisplayConnectionStatus(true, String.Format(TRM.DataDownload.Wizard.Properties.Resources.Connection_Attempt, nAttempts));
				// Starting at 1, ticks show attempts 1 to 5 and each connects, raising nAttempts
				// to 6; the sixth tick shows 6, raises it to 7 and gives up.
				nAttempts++;
				if (nAttempts <= 6)
				{
					ConnectToInstrument();
					if (!CurrentConnection.TestConnection())
					{
						gbInstructions.Visible = true;
						// Rearms the 3 s timer only while the connection test fails, so the loop
						// stops once the instrument answers.
						ReconnectTimer.Enabled = true;
					}
				}
				else
				{
                    CurrentConnection.Disconnect();
					// Setting null runs the property setter, which detaches the wired event
					// handlers before returning to the previous page.
					CurrentConnection = null;
					GetWizard().PrevPage();
				}
			}
		}
	}
}
