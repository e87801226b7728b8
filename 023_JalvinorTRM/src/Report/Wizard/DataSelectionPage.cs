/*
 * Hosts the data selection control as a wizard page. On load it fills the results tree, loads the
 * results template into the control's preview and records the wizard size. Each time the page is
 * shown it empties the previous trace and file selection and enables Cancel and Next. Other code
 * reaches the chosen data through Selection: PreviewChoiceBox.AddTemplate reads its Files, Results
 * and Preview when building template thumbnails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.OTDR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.DataSelection;
using Jalvinor.TRM.TRMPreview;

using Jalvinor.Windows.Forms.Wizard;
using System.IO;
using Jalvinor.TRM.AppSettings;

namespace Jalvinor.TRM.Report.Wizard
{
	#region DataSelectionPage

	/// <summary>
	/// A page that manages the Data Selection control.
	/// </summary>
	public class DataSelectionPage : BaseInternalPage
	{
        private ResultsItemType nodeType = ResultsItemType.None;
		/// <summary>
		/// Keeps its default empty size until Load runs, so InitialSize read before the page has
		/// loaded returns 0 by 0.
		/// </summary>
		private Size mInitialSize;
		private IContainer components;
		private DataSelectionControl dataSelection1;

		/// <summary>
		/// Construct an empty data selection page.
		/// </summary>
		public DataSelectionPage() : base()
		{
            this.InitializeComponent();
		}

		/// <summary>
		/// The size of the wizard form when this page is initially loaded.
		/// </summary>
		public Size InitialSize
		{
			get { return mInitialSize; }
		}
		
		/// <summary>
		/// Override the wizard next function.
		/// </summary>
		/// <param name="e"></param>
		public override void OnWizardNext(WizardPageEventArgs e)
		{
			base.OnWizardNext(e);
		}

        /// <summary>
        /// Gets a reference to the DataSelectionControl.
        /// </summary>
        public DataSelectionControl Selection
		{
			get { return dataSelection1; }
		}

		private void DataSelectionPage_Load(object sender, EventArgs e)
		{
            // Fills the results tree first, because AddTemplate later takes Results.ActiveItem and
            // Results.Files from it when choosing which jobs to preview.
            this.Selection.Results.ReloadTree(false, true);
            // Gives the control's preview document a single template, Results.xml, resolved
            // against the localization culture path.
            this.Selection.Preview.Document.LoadTemplates(new string[] { "Results.xml" }, Document.CulturePath.Localization);
            // Read after the tree and preview are loaded. Load runs once per control, so this
            // first wizard size is what InitialSize reports from then on.
            this.mInitialSize = this.GetWizard().Size;
		}

		//
		//  Description:
		//		Clear out the the file collections.  We remove the bindings (This is to avoid having to load the binding list every time we go to this page).  Then set the buttons
		//	and finally set the treeview focus (To make sure the keyboard events are handled correctly).
		//
		private void DataSelectionPage_SetActive(object sender, CancelEventArgs e)
		{
            this.Selection.Traces = null;
            this.Selection.Files.Clear();
			SetWizardButtons(WizardButtons.Cancel | WizardButtons.Next);
            this.Selection.Results.Focus();
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSelectionPage));
            this.dataSelection1 = new Jalvinor.TRM.DataSelection.DataSelectionControl();
            this.SuspendLayout();
            // 
            // Banner
            // 
            resources.ApplyResources(this.Banner, "Banner");
            this.Banner.Subtitle = Properties.Resources.Browse_the_File_System;
            this.Banner.Title = Properties.Resources.Data_Selection;
            // 
            // dataSelection1
            // 
            resources.ApplyResources(this.dataSelection1, "dataSelection1");
            this.dataSelection1.Name = "dataSelection1";
            // 
            // DataSelectionPage
            // 
            this.Controls.Add(this.dataSelection1);
            this.Name = "DataSelectionPage";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.DataSelectionPage_Load);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.DataSelectionPage_SetActive);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.dataSelection1, 0);
            this.ResumeLayout(false);
		}
		#endregion
    }
    #endregion
}
