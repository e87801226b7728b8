/*
 * Runs the wizard's final page, with the welcome page's current connection as the shared state. On
 * activation the page saves and disconnects; its buttons either go back to restart the download or
 * pass the data to the parent form for a named tab and close the wizard.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvinor.Windows.Forms.Wizard;

using Infragistics.Win;
using Infragistics.Win.Misc;

namespace Jalvinor.TRM.DataDownload.Wizard
{
	public class CompletePage : BaseExternalPage
	{
		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Infragistics.Win.Misc.UltraGroupBox gbComplete;
		private Infragistics.Win.Misc.UltraLabel txtSaveFiles;
		private Infragistics.Win.Misc.UltraButton btnCreateReport;
		private Infragistics.Win.Misc.UltraButton btnViewData;
		private Infragistics.Win.Misc.UltraButton btnRestart;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompletePage));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			this.gbComplete = new Infragistics.Win.Misc.UltraGroupBox();
			this.btnCreateReport = new Infragistics.Win.Misc.UltraButton();
			this.btnViewData = new Infragistics.Win.Misc.UltraButton();
			this.btnRestart = new Infragistics.Win.Misc.UltraButton();
			this.txtSaveFiles = new Infragistics.Win.Misc.UltraLabel();
			this.rightPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbComplete)).BeginInit();
			this.gbComplete.SuspendLayout();
			this.SuspendLayout();
			// 
			// rightPanel
			// 
			this.rightPanel.Controls.Add(this.gbComplete);
			// 
			// gbComplete
			// 
			resources.ApplyResources(this.gbComplete, "gbComplete");
			this.gbComplete.Controls.Add(this.btnCreateReport);
			this.gbComplete.Controls.Add(this.btnViewData);
			this.gbComplete.Controls.Add(this.btnRestart);
			this.gbComplete.Controls.Add(this.txtSaveFiles);
			this.gbComplete.Name = "gbComplete";
			// 
			// btnCreateReport
			// 
			resources.ApplyResources(this.btnCreateReport, "btnCreateReport");
			this.btnCreateReport.Name = "btnCreateReport";
			this.btnCreateReport.Click += new System.EventHandler(this.btnCreateReport_Click);
			// 
			// btnViewData
			// 
			resources.ApplyResources(this.btnViewData, "btnViewData");
			this.btnViewData.Name = "btnViewData";
			this.btnViewData.Click += new System.EventHandler(this.btnViewData_Click);
			// 
			// btnRestart
			// 
			resources.ApplyResources(this.btnRestart, "btnRestart");
			this.btnRestart.Name = "btnRestart";
			this.btnRestart.Click += new System.EventHandler(this.btnRestart_Click);
			// 
			// txtSaveFiles
			// 
			resources.ApplyResources(this.txtSaveFiles, "txtSaveFiles");
			resources.ApplyResources(appearance1, "appearance1");
			this.txtSaveFiles.Appearance = appearance1;
			this.txtSaveFiles.Name = "txtSaveFiles";
			// 
			// CompletePage
			// 
			this.Name = "CompletePage";
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.CompletePage_SetActive);
			this.rightPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbComplete)).EndInit();
			this.gbComplete.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// The host form that receives the downloaded data when the user chooses to view it or make
		/// a report.
		/// </summary>
		private DataDownloadWizardForm pParent;

		public CompletePage(DataDownloadWizardForm pParentIn)
		{
			pParent = pParentIn;

			InitializeComponent();
		}

		public override void OnWizardFinish(System.ComponentModel.CancelEventArgs e)
		{
			base.OnWizardFinish(e);
		}

		/// <summary>
		/// All wizard buttons are off while saving and Finish comes on afterwards, even if the save
		/// fails. On failure the connection stays open and the label keeps its designer text.
		/// </summary>
		private void CompletePage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetWizardButtons(WizardButtons.None);

			WelcomePage pPage = (WelcomePage)GetWizard().FindPage("WelcomePage");
			if (pPage.CurrentConnection.SaveData() == true)
			{
				txtSaveFiles.Text = Properties.Resources.DataSaveSuccessful;
				pPage.CurrentConnection.Disconnect();
			}
			SetWizardButtons(WizardButtons.Finish);
		}

		/// <summary>
		/// Sets AutoDownload on the download page, then jumps back to the welcome page instead of
		/// closing.
		/// </summary>
		private void btnRestart_Click(object sender, EventArgs e)
		{
			InstrumentDownloadPage pPage = (InstrumentDownloadPage)GetWizard().FindPage("InstrumentDownloadPage");
			pPage.AutoDownload = true;
			this.SetActivePage("WelcomePage");
		}

		/// <summary>
		/// The tab name tells the parent where to show the data. With no data the wizard still
		/// closes.
		/// </summary>
		private void btnViewData_Click(object sender, EventArgs e)
		{
			WelcomePage pPage = (WelcomePage)GetWizard().FindPage("WelcomePage");
			if (pPage.CurrentConnection.Data != null)
			{
				pParent.OnDataReady(pPage.SelectedInstrument, "tabResultsExplorer", pPage.CurrentConnection.Data);
			}

			GetWizard().CloseWizard();
		}

		/// <summary>
		/// Works like viewing data, but targets the report tab.
		/// </summary>
		private void btnCreateReport_Click(object sender, EventArgs e)
		{
			WelcomePage pPage = (WelcomePage)GetWizard().FindPage("WelcomePage");
			if (pPage.CurrentConnection.Data != null)
			{
				pParent.OnDataReady(pPage.SelectedInstrument, "tabReportWizard", pPage.CurrentConnection.Data);
			}

			GetWizard().CloseWizard();
		}
	}
}
