/*
 * Hosts the download wizard: when the form loads it builds every page, opens on the welcome page,
 * and later lets pages hand downloaded data to the host through the DataReady event. Page adds and
 * removes run inside suspended layout. On closing, each BaseInternalPage is told first so it can
 * drop its instrument connection before the form goes away.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Win32;
using CFData=Jalvinor.CF.TestData;
using Jalvinor.Windows.Forms.Wizard;
using Jalvinor.Devices.Connection;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.TRM.DataDownload.Wizard
{
	public class DataDownloadWizardForm : WizardForm
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataDownloadWizardForm));
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// nextButton
			// 
			resources.ApplyResources(this.nextButton, "nextButton");
			// 
			// etchedLine
			// 
			resources.ApplyResources(this.etchedLine, "etchedLine");
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			// 
			// backButton
			// 
			resources.ApplyResources(this.backButton, "backButton");
			// 
			// finishButton
			// 
			resources.ApplyResources(this.finishButton, "finishButton");
			// 
			// buttonPanel
			// 
			resources.ApplyResources(this.buttonPanel, "buttonPanel");
			// 
			// pagePanel
			// 
			resources.ApplyResources(this.pagePanel, "pagePanel");
			// 
			// DataDownloadWizardForm
			// 
			this.AcceptButton = this.nextButton;
			resources.ApplyResources(this, "$this");
			this.Name = "DataDownloadWizardForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DataDownloadWizardForm_Load);
			this.buttonPanel.ResumeLayout(false);
			this.buttonPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region private and protected variables and properties

		string msInitialPage = string.Empty;
		string msPrevPage = string.Empty;
		string msNextPage = string.Empty;
		string msThisPage = string.Empty;

		#endregion

		public DataDownloadWizardForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Any exception from Pages.Add is swallowed, so layout is always resumed even when the
		/// page cannot be added.
		/// </summary>
		public void AddPage(WizardPage newPage)
		{
			this.SuspendLayout();
			try
			{
				this.Pages.Add(newPage);
			}
			catch { }
			this.ResumeLayout(false);
		}
		public void RemovePage(WizardPage existingPage)
		{
			this.SuspendLayout();
			try
			{
				this.Pages.Remove(existingPage);
			}
			catch { }
			this.ResumeLayout(false);
		}
		public void ClearPages()
		{
			this.SuspendLayout();
			this.Pages.Clear();
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Runs from the Load handler rather than the constructor, so the pages exist only once the
		/// form loads; the order of the AddPage calls is the wizard's page order.
		/// </summary>
		private void InitializeSettings()
		{
			Text = Properties.Resources.Wizard_Name.ToString();

			//Create and add all pages to the wizard
			AddPage(new WelcomePage());
			AddPage(new SelectPortPage());
			AddPage(new SetupOPM5DPage());
			AddPage(new SetupOLTS5Page());
			AddPage(new SetupT400Page());
			AddPage(new SetupT500BPage());
			AddPage(new SetupOFL200Page());
			AddPage(new SelectDownloadFiles());
			AddPage(new InstrumentDownloadPage());
			AddPage(new JobInfoPage());
			AddPage(new CompletePage(this));

			//Set the first page to display (Important, otherwise it defaults to first page added)
			SetActivePage("WelcomePage");
		}
		//Event handlers
		private void DataDownloadWizardForm_Load(object sender, System.EventArgs e)
		{
			InitializeSettings();
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			// Gives every BaseInternalPage a chance to disconnect and release its connection
			// before the base closing logic runs; other page types are skipped.
			for (int i = 0; i < this.Pages.Count; i++)
			{
				if (this.Pages[i] is BaseInternalPage)
				{
					((BaseInternalPage)this.Pages[i]).OnClosing();
				}
			}
			base.OnClosing(e);
		}

		private void cancelButton_Click(object sender, CancelEventArgs e)
		{
			OnClosing(e);
		}

		#region Data Ready Event
		public delegate void DataReadyEventHandler(object sender, Jalvinor.Devices.Connection.DeviceModel model, string sPage, object data);
		public event DataReadyEventHandler DataReady;

		/// <summary>
		/// Raises DataReady with this form as sender; with no subscribers nothing happens.
		/// </summary>
		public void OnDataReady(Jalvinor.Devices.Connection.DeviceModel model, string sPage, object data)
		{
			if (DataReady != null)
			{
				// Invokes the delegates. 
				DataReady(this, model, sPage, data);
			}
		}
		#endregion
	}
}
