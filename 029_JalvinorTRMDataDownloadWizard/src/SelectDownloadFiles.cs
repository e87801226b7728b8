/*
 * Lists the files held by the connected instrument as check boxes, so the user can pick which ones
 * to download, and passes the picks to the shared connection on the welcome page. Each time the
 * page becomes active, it asks the connection for its file list, refills the list and ticks every
 * entry. Each change to a tick then decides whether Next is enabled. On Next, the keys of the
 * ticked entries replace the connection's selected keys.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;

using Jalvinor.Devices.Connection;
using Jalvinor.TRM.DataDownload.Wizard.Properties;
using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.DataDownload.Wizard
{
	public class SelectDownloadFiles : BaseInternalPage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDownloadFiles));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			this.lInstructions = new Infragistics.Win.Misc.UltraLabel();
			this.lvFileSelector = new Infragistics.Win.UltraWinListView.UltraListView();
			this.gbDownload = new Infragistics.Win.Misc.UltraGroupBox();
			this.lTransfer = new Infragistics.Win.Misc.UltraLabel();
			this.btnClearAll = new Infragistics.Win.Misc.UltraButton();
			this.btnSelectAll = new Infragistics.Win.Misc.UltraButton();
			((System.ComponentModel.ISupportInitialize)(this.lvFileSelector)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gbDownload)).BeginInit();
			this.gbDownload.SuspendLayout();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Subtitle = Resources.Select_Files;
			// 
			// lInstructions
			// 
			resources.ApplyResources(this.lInstructions, "lInstructions");
			resources.ApplyResources(appearance1, "appearance1");
			this.lInstructions.Appearance = appearance1;
			this.lInstructions.Name = "lInstructions";
			// 
			// lvFileSelector
			// 
			this.lvFileSelector.AutoKeyboardSearch = false;
			this.lvFileSelector.GroupHeadersVisible = Infragistics.Win.DefaultableBoolean.False;
			this.lvFileSelector.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
			this.lvFileSelector.ItemSettings.HideSelection = false;
			this.lvFileSelector.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Multiple;
			resources.ApplyResources(this.lvFileSelector, "lvFileSelector");
			// 
			// lvFileSelector.MainColumn
			// 
			this.lvFileSelector.MainColumn.AllowMoving = Infragistics.Win.DefaultableBoolean.False;
			this.lvFileSelector.MainColumn.AllowSizing = Infragistics.Win.DefaultableBoolean.False;
			this.lvFileSelector.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.False;
			this.lvFileSelector.Name = "lvFileSelector";
			this.lvFileSelector.ShowGroups = false;
			// 
			// lvFileSelector.ViewSettingsDetails
			// 
			this.lvFileSelector.ViewSettingsDetails.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
			this.lvFileSelector.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
			// 
			// lvFileSelector.ViewSettingsList
			// 
			this.lvFileSelector.ViewSettingsList.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
			this.lvFileSelector.ViewSettingsList.MultiColumn = false;
			this.lvFileSelector.ItemCheckStateChanged += new Infragistics.Win.UltraWinListView.ItemCheckStateChangedEventHandler(this.lvFileSelector_ItemCheckStateChanged);
			// 
			// gbDownload
			// 
			this.gbDownload.Controls.Add(this.lTransfer);
			this.gbDownload.Controls.Add(this.btnClearAll);
			this.gbDownload.Controls.Add(this.btnSelectAll);
			this.gbDownload.Controls.Add(this.lInstructions);
			this.gbDownload.Controls.Add(this.lvFileSelector);
			resources.ApplyResources(this.gbDownload, "gbDownload");
			this.gbDownload.Name = "gbDownload";
			// 
			// lTransfer
			// 
			resources.ApplyResources(this.lTransfer, "lTransfer");
			this.lTransfer.Name = "lTransfer";
			// 
			// btnClearAll
			// 
			resources.ApplyResources(this.btnClearAll, "btnClearAll");
			this.btnClearAll.Name = "btnClearAll";
			this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// SelectDownloadFiles
			// 
			this.Controls.Add(this.gbDownload);
			this.Name = "SelectDownloadFiles";
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.SelectDownloadFiles_SetActive);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.Controls.SetChildIndex(this.gbDownload, 0);
			((System.ComponentModel.ISupportInitialize)(this.lvFileSelector)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gbDownload)).EndInit();
			this.gbDownload.ResumeLayout(false);
			this.gbDownload.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private IContainer components;
		private Infragistics.Win.Misc.UltraLabel lInstructions;
		private UltraListView lvFileSelector;
		private Infragistics.Win.Misc.UltraGroupBox gbDownload;
		private Infragistics.Win.Misc.UltraButton btnClearAll;
		private Infragistics.Win.Misc.UltraButton btnSelectAll;
		private Infragistics.Win.Misc.UltraLabel lTransfer;

		public SelectDownloadFiles()
		{
			InitializeComponent();
		}
		/// <summary>
		/// The page is shown only when the welcome page holds a live connection that reports files;
		/// otherwise the wizard skips it.
		/// </summary>
		public override bool DisplayPage(WizardForm pWizard)
		{
			var welcomePage = (WelcomePage)pWizard.FindPage("WelcomePage");
			return welcomePage.CurrentConnection != null && welcomePage.CurrentConnection.IsConnected && welcomePage.HasFiles;
		}
		public override void OnWizardNext(WizardPageEventArgs e)
		{
			var welcomePage = (WelcomePage)GetWizard().FindPage("WelcomePage");
			// The list is cleared first so keys from an earlier visit don't stay selected. Each
			// item key is the file's integer key stored as text, so it converts back: "7" becomes
			// 7.
			welcomePage.CurrentConnection.SelectedKeys.Clear();
			for (int i = 0; i < lvFileSelector.Items.Count; i++)
			{
				if (lvFileSelector.Items[i].CheckState == CheckState.Checked)
					welcomePage.CurrentConnection.SelectedKeys.Add(Convert.ToInt32(lvFileSelector.Items[i].Key));
			}

			base.OnWizardNext(e);
		}

		private void btnClearAll_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < lvFileSelector.Items.Count; i++)
				lvFileSelector.Items[i].CheckState = CheckState.Unchecked;
		}

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < lvFileSelector.Items.Count; i++)
				lvFileSelector.Items[i].CheckState = CheckState.Checked;
		}

		private void lvFileSelector_ItemCheckStateChanged(object sender, ItemCheckStateChangedEventArgs e)
		{
			bool bHasChecked = false;
			// The loop stops at the first checked item. The increment clause reads item i before i
			// moves on, and the condition ends the loop once a checked item is found. An empty
			// list leaves the flag false, so only Back is offered.
			for (int i = 0; !bHasChecked && i < lvFileSelector.Items.Count; bHasChecked = lvFileSelector.Items[i].CheckState == CheckState.Checked, i++) { }
			var welcomePage = (WelcomePage)GetWizard().FindPage("WelcomePage");
			if (bHasChecked && welcomePage.CurrentConnection != null)
				SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
			else
				SetWizardButtons(WizardButtons.Back);
		}

		private void SelectDownloadFiles_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetWizardButtons(WizardButtons.Back);
			var welcomePage = (WelcomePage)GetWizard().FindPage("WelcomePage");
			DeviceModel model = welcomePage.SelectedInstrument;
			if (welcomePage.CurrentConnection != null && welcomePage.CurrentConnection.IsConnected)
			{
				welcomePage.CurrentConnection.GetFiles();
				lvFileSelector.Items.Clear();
				foreach (int key in welcomePage.CurrentConnection.Files.Keys)
				{
					// Only the OFL200, ACLPlus and T400 models add entries here. The other listed
					// models add none, which leaves the list empty and Next disabled.
					switch (model)
					{
						case DeviceModel.OFL200:
						case DeviceModel.ACLPlus:
							lvFileSelector.Items.Add(key.ToString(), welcomePage.CurrentConnection.Files[key].ToString());
							break;
						case DeviceModel.T400:
							lvFileSelector.Items.Add(key.ToString(), ((T400File)welcomePage.CurrentConnection.Files[key]).FileName);
							break;
						case DeviceModel.OTDR:
						case DeviceModel.T310:
						case DeviceModel.T340 :
						case DeviceModel.T380:
						case DeviceModel.T3TDR:
							break;
					}
				}
			}
			// Ticks every entry. Each change raises ItemCheckStateChanged, which enables Next as
			// soon as any entry is checked.
			btnSelectAll_Click(null, null);
		}
	}
}
