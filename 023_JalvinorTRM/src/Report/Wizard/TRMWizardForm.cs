/*
 * Builds the eight-page report wizard, shows it as a modal dialog and cleans up after it. Each
 * static ShowWizard overload creates the form, adds the pages in a fixed order, stores a start
 * page and optional start data (files or traces) on the instance, then calls ShowDialog. The Load
 * handler consumes that stored state once: it hands the data to the data-selection page, jumps to
 * the start page and clears the data. When the dialog ends, each overload disposes the
 * data-selection page's results first and then the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

namespace Jalvinor.TRM.Report.Wizard
{
	public class TRMWizardForm : Jalvinor.Windows.Forms.Wizard.WizardForm
	{
		#region Fields (10) 

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Filled and emptied only through AddTemplate and ClearTemplates.
		/// </summary>
		private List<string> mSelectedTemplates = new List<string>();
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager wizardFormToolTipManager;
		/// <summary>
		/// Template paths passed to the list-based ShowWizard overloads, keeping only those that
		/// exist on disk.
		/// </summary>
		private List<string> mlReportTemplates = new List<string>();
		/// <summary>
		/// Empty means Load leaves the wizard on its default page and ignores InitialFiles and
		/// InitialTraces.
		/// </summary>
		private string msInitialPage = string.Empty;
		private List<FileItem> msInitialFiles = new List<FileItem>();
		private CTraces mInitialTraces = null;
		#endregion Fields 

		#region Constructors (1) 

		public TRMWizardForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion Constructors 

		#region Properties (4) 

		/// <summary>
		/// Read-only reference; ShowWizard and Load fill and clear this list in place.
		/// </summary>
		public List<FileItem> InitialFiles
		{
			get { return msInitialFiles; }
		}

		public string InitialPage
		{
			get { return msInitialPage; }
			set { msInitialPage = value; }
		}

		public CTraces InitialTraces 
		{
			get { return mInitialTraces; }
			set { mInitialTraces = value; }
		}

		public List<string> ReportTemplates
		{
			get { return mlReportTemplates; }
		}

		#endregion Properties 

		#region Methods (11) 


		// Public Methods (6) 

		public void AddTemplate(string item)
		{
			mSelectedTemplates.Add(item);
		}

		public void ClearTemplates()
		{
			mSelectedTemplates.Clear();
		}

		public static void ShowWizard(string sPage, bool showInTaskBar)
		{
			// Exact, case-sensitive match against the eight page names; any other value falls back
			// to the welcome page.
			bool bValidPage = sPage == "WelcomePage" ||
				sPage == "DataSelectionPage" ||
				sPage == "PreparerInformationPage" ||
				sPage == "CustomerInformationPage" ||
				sPage == "ConsultantInformationPage" ||
				sPage == "ProjectInformationPage" ||
				sPage == "ReportDefinitionPage" ||
				sPage == "CompletePage";
			if ( !bValidPage ) { sPage = "WelcomePage" ; }
			TRMWizardForm trmWizard = new TRMWizardForm();
			Cursor saveCursor = trmWizard.Cursor;
			trmWizard.Cursor = Cursors.WaitCursor;
			try
			{
				trmWizard.ShowInTaskbar = showInTaskBar;
				trmWizard.Pages.Add(new WelcomePage());
				trmWizard.Pages.Add(new DataSelectionPage());
				trmWizard.Pages.Add(new PreparerInformationPage());
				trmWizard.Pages.Add(new CustomerInformationPage());
				trmWizard.Pages.Add(new ConsultantInformationPage());
				trmWizard.Pages.Add(new ProjectInformationPage());
				trmWizard.Pages.Add(new ReportDefinitionPage());
				trmWizard.Pages.Add(new CompletePage());
			
				string sTemplate = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("CoverPageTemplate");
				string sReport = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("ReportSummaryTemplate");
				string sRoute = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("RouteSummaryTemplate");
				string sCable = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("CableSummaryTemplate");
				string sDetail = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("DetailResultsTemplate");

				// The start page is used only if at least one of the five template settings is
				// non-empty; otherwise InitialPage stays empty and Load does not jump.
				if ( sTemplate.Length > 0 || sReport.Length > 0 || sRoute.Length > 0 || sCable.Length > 0 || sDetail.Length > 0 )
				{
					trmWizard.InitialPage = sPage;
				}
			}
			finally
			{
				// The wait cursor covers only the page setup and is restored before the dialog is
				// shown.
				trmWizard.Cursor = saveCursor;
			}

			try
			{
				trmWizard.ShowDialog();
			}
			catch
			{
				// Any exception from the dialog is reported in a message box and does not reach
				// the caller.
				MessageBox.Show(Jalvinor.TRM.Report.Wizard.Properties.Resources.Error_ShowDialog, Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			finally
			{
				// The data-selection page's results are disposed before the form itself, whether
				// the dialog ended normally or failed; the page is found by its Name.
				foreach ( Jalvinor.Windows.Forms.Wizard.WizardPage page in trmWizard.Pages )
				{
					if ( page.Name == "DataSelectionPage" )
					{
						DataSelectionPage dsp = (DataSelectionPage)page;
						dsp.Selection.Results.Dispose();
						break;
					}
				}
				trmWizard.Dispose();
			}
			return;
		}

		public static void ShowWizard(string sPage, List<string> sTemplates, List<FileItem> sFiles)
		{
			// Unlike the first overload, sPage is not checked against the page names, and the form
			// never shows in the taskbar.
			TRMWizardForm trmWizard = new TRMWizardForm();
			
			trmWizard.ShowInTaskbar = false;
			trmWizard.Pages.Add(new WelcomePage());
			trmWizard.Pages.Add(new DataSelectionPage());
			trmWizard.Pages.Add(new PreparerInformationPage());
			trmWizard.Pages.Add(new CustomerInformationPage());
			trmWizard.Pages.Add(new ConsultantInformationPage());
			trmWizard.Pages.Add(new ProjectInformationPage());
			trmWizard.Pages.Add(new ReportDefinitionPage());
			trmWizard.Pages.Add(new CompletePage());
			
			trmWizard.ReportTemplates.Clear();
			for(int index = 0; index < sTemplates.Count; index++)
			{
				// Paths that don't exist are dropped without notice; if none of them exist, no
				// dialog is shown at all.
				if(File.Exists(sTemplates[index]))
				{
					trmWizard.ReportTemplates.Add(sTemplates[index]);
				}
			}

			if ( trmWizard.ReportTemplates.Count > 0 )
			{
				trmWizard.InitialPage = sPage ;
				trmWizard.InitialFiles.Clear();
				// Copied into the form's own list, which Load clears after use, so the caller's
				// list is left as it was.
				for ( int index = 0; index < sFiles.Count; index++ )
				{
					trmWizard.InitialFiles.Add(sFiles[index]);
				}
				try
				{
					trmWizard.ShowDialog();
				}
				catch
				{
					MessageBox.Show(Jalvinor.TRM.Report.Wizard.Properties.Resources.Error_ShowDialog, Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				finally
				{
					foreach ( Jalvinor.Windows.Forms.Wizard.WizardPage page in trmWizard.Pages )
					{
						if ( page.Name == "DataSelectionPage" )
						{
							DataSelectionPage dsp = (DataSelectionPage)page;
							dsp.Selection.Results.Dispose();
							break;
						}
					}
					trmWizard.Dispose();
				}
			}
			else
			{
				trmWizard.Dispose();
			}
			return;
		}

		public static void ShowWizard(string sPage, List<string> sTemplates, CTraces traces)
		{
			// Same flow as the file-list overload, but the start data is handed over as traces
			// instead of files.
			TRMWizardForm trmWizard = new TRMWizardForm();
			
			trmWizard.ShowInTaskbar = false;
			trmWizard.Pages.Add(new WelcomePage());
			trmWizard.Pages.Add(new DataSelectionPage());
			trmWizard.Pages.Add(new PreparerInformationPage());
			trmWizard.Pages.Add(new CustomerInformationPage());
			trmWizard.Pages.Add(new ConsultantInformationPage());
			trmWizard.Pages.Add(new ProjectInformationPage());
			trmWizard.Pages.Add(new ReportDefinitionPage());
			trmWizard.Pages.Add(new CompletePage());
			
			trmWizard.ReportTemplates.Clear();
			for(int index = 0; index < sTemplates.Count; index++)
			{
				if(File.Exists(sTemplates[index]))
				{
					trmWizard.ReportTemplates.Add(sTemplates[index]);
				}
			}

			if ( trmWizard.ReportTemplates.Count > 0 )
			{
				trmWizard.InitialPage = sPage ;
				// Stored by reference and dropped again in Load once the data-selection page has
				// it.
				trmWizard.InitialTraces = traces;
				try
				{
					trmWizard.ShowDialog();
				}
				catch
				{
					MessageBox.Show(Jalvinor.TRM.Report.Wizard.Properties.Resources.Error_ShowDialog, Jalvinor.TRM.Report.Wizard.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				finally
				{
					foreach ( Jalvinor.Windows.Forms.Wizard.WizardPage page in trmWizard.Pages )
					{
						if ( page.Name == "DataSelectionPage" )
						{
							DataSelectionPage dsp = (DataSelectionPage)page;
							dsp.Selection.Results.Dispose();
							break;
						}
					}
					trmWizard.Dispose();
				}
			}
			else
			{
				trmWizard.Dispose();
			}
			return;
		}

		// Private Methods (2) 

		private void TRMWizardForm_Load(object sender, EventArgs e)
		{
			// For example, ShowWizard("ReportDefinitionPage", templates, files) activates
			// DataSelectionPage, gives it the files, then moves on to ReportDefinitionPage.
			if(this.InitialPage.Length > 0)
			{
				//	NOTE: Make sure the page is loaded before activating it
				//	since a file list is passed in.
				this.SetActivePage("DataSelectionPage");
				if(this.InitialFiles.Count > 0)
				{
					DataSelectionPage Page = (DataSelectionPage)this.FindPage("DataSelectionPage");
					// Files take precedence over traces: clearing Traces leaves the page with the
					// file list alone.
					Page.Selection.Traces = null ;
					Page.Selection.Files.Clear() ;
					for ( int index = 0; index < this.InitialFiles.Count; index++ )
					{
						Page.Selection.Files.Add(this.InitialFiles[index]);
					}
				}
				else if(this.InitialTraces != null && this.InitialTraces.Count > 0)
				{
					DataSelectionPage Page = (DataSelectionPage)this.FindPage("DataSelectionPage");
					Page.Selection.Traces = this.InitialTraces ;
					// Traces replace any files the page already held.
					Page.Selection.Files.Clear() ;
				}
				this.SetActivePage(this.InitialPage);
				// The start data is used once; clearing it stops a later Load from applying it
				// again.
				this.InitialFiles.Clear();
				this.InitialTraces = null;
			}
			return;
		}

		#endregion Methods 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TRMWizardForm));
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to go to the next page.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to cancel out of the wizard. Changes made since the last preview will be" +
        " lost.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to return to the previous page.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo4 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("Click to exit the wizard. Any selections made in this session will be saved f" +
        "or the next time.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            this.wizardFormToolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();            
            // 
            // nextButton
            // 
            resources.ApplyResources(this.nextButton, "nextButton");
            resources.ApplyResources(ultraToolTipInfo1, "ultraToolTipInfo1");
            this.wizardFormToolTipManager.SetUltraToolTip(this.nextButton, ultraToolTipInfo1);
            // 
            // etchedLine
            // 
            resources.ApplyResources(this.etchedLine, "etchedLine");
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            resources.ApplyResources(ultraToolTipInfo2, "ultraToolTipInfo2");
            this.wizardFormToolTipManager.SetUltraToolTip(this.cancelButton, ultraToolTipInfo2);
            // 
            // backButton
            // 
            resources.ApplyResources(this.backButton, "backButton");
            resources.ApplyResources(ultraToolTipInfo3, "ultraToolTipInfo3");
            this.wizardFormToolTipManager.SetUltraToolTip(this.backButton, ultraToolTipInfo3);
            // 
            // finishButton
            // 
            resources.ApplyResources(this.finishButton, "finishButton");
            resources.ApplyResources(ultraToolTipInfo4, "ultraToolTipInfo4");
            this.wizardFormToolTipManager.SetUltraToolTip(this.finishButton, ultraToolTipInfo4);
            // 
            // buttonPanel
            // 
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            // 
            // pagePanel
            // 
            resources.ApplyResources(this.pagePanel, "pagePanel");
            // 
            // wizardFormToolTipManager
            // 
            this.wizardFormToolTipManager.ContainingControl = this;
            // 
            // TRMWizardForm
            // 
            this.AcceptButton = this.nextButton;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.MaximizeBox = false;
            this.Name = "TRMWizardForm";
            this.Load += new System.EventHandler(this.TRMWizardForm_Load);
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion
	}
}
