/*
 * Hosts a trace control beside a docked results-selector pane and relays events between them. When
 * the trace control raises UpdateResultsTree, the tree is reloaded, but only while the pane is
 * open. When the selector reports a chosen item, the item is passed on unchanged through
 * TabChangeRequest. The pane's pinned state is saved to the settings store whenever it changes,
 * and restored whenever the pane is reopened.
 */
using System;
using System.Windows.Forms;
using Jalvinor.Windows.Controls;
using Jalvinor.TRM.TraceView.Properties;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Trace_Net.Forms
{
    public partial class TraceNetControlPlus : UserControl
    {
        public TraceNetControlPlus()
        {
            InitializeComponent();
        }

        public TraceNetControl TraceNet
        {
            get
            {
                return this.traceNetControl1;
            }
        }
       
        public ResultsSelector Results
        {
            get
            {
                return this.resultsSelector1;
            }
        }

        /// <summary>
        /// The selector's sender, item and open type are forwarded as received; nothing is raised
        /// when no handler is attached.
        /// </summary>
        public event Jalvinor.Windows.Controls.TabChangeRequestHandler TabChangeRequest;

        private void OnTabChangeRequest(object sender, Jalvinor.CF.TestData.TreeItem item, Jalvinor.Windows.Controls.DDOpenType openType)
        {
            if (TabChangeRequest != null)
            {
                TabChangeRequest(sender, item, openType);
            }
        }
        
        /// <summary>
        /// True closes the first dock pane and false opens it; with no panes the call does nothing.
        /// On reopening, the stored pinned state is applied, with "True" passed as the fallback
        /// value. The tree is then reloaded, since reloads are skipped while the pane is closed.
        /// </summary>
        public void HideResultsSelector(bool mbHideResultsSelectors)
        {
            if (this.ultraDockManager1.ControlPanes.Count > 0)
            {
                this.ultraDockManager1.ControlPanes[0].Closed = mbHideResultsSelectors;
                if (mbHideResultsSelectors == false)
                {
                    // Only the exact text "True" pins the pane, so "true" or "False" both leave it
                    // unpinned.
                    this.ultraDockManager1.ControlPanes[0].Pinned = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("TraceNet_Results_Pinned", "True").ToString() == "True" ? true : false;
                    UpdateTree();
                }
            }
        }

        /// <summary>
        /// Skipping the reload while the pane is closed means trace changes cost nothing when the
        /// browser is hidden; HideResultsSelector reloads the tree when the pane is reopened.
        /// </summary>
        public void UpdateTree()
        {
            if (!this.ultraDockManager1.ControlPanes[0].Closed)
            {
                this.resultsSelector1.ResultsTree.ReloadTree(true);
            }
            return;
        }
        private void resultsSelector1_ItemSelected(object sender, Jalvinor.CF.TestData.TreeItem item, Jalvinor.Windows.Controls.DDOpenType openType)
        {
            OnTabChangeRequest(sender, item, openType);
        }

        /// <summary>
        /// Clearing the text first means kinds with no matching case leave the detail area empty.
        /// </summary>
        private void resultsSelector1_LoadDetailsRequest(object sender, Jalvinor.CF.TestData.TreeItem item)
        {
            resultsSelector1.DetailText.Text = String.Empty;
            ResultsItemType type = item.Type;
            // HighlightedItem is a one-based index into Files: with a value of 2 and three files,
            // Files[1] is read, and its type replaces Select. A value of zero, or one past the
            // end, keeps Select.
            if (type == ResultsItemType.Select)
            {
                //hightlighted item can only be a plot
                if ((item.HighlightedItem > 0) && (item.Files.Count > (item.HighlightedItem - 1)))
                {
                    FileItem fileItem = (FileItem)item.Files[item.HighlightedItem -1];
                    type = fileItem.Type;
                }
            }
            // Analysis, Folder, the listed external trace kinds and any unlisted kind fall
            // through, leaving the text empty.
            switch (type)
            {
                //non job item
                case ResultsItemType.Reference:
                case ResultsItemType.ManualReference:
                case ResultsItemType.Component:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_NonJobStruct);
                    break;

                //Job item
                case ResultsItemType.Job:
                case ResultsItemType.Span:
                case ResultsItemType.Leg:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_JobStruct);
                    break;

                //plot
                case ResultsItemType.Select:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_Select);
                    break;

                //external files
                case ResultsItemType.ExternalFolder:
                case ResultsItemType.ExternalSorFile:
                case ResultsItemType.ExternalExFile:
                case ResultsItemType.ExternalMSORFile:
                case ResultsItemType.ExternalRawFile:
                case ResultsItemType.ExternalSorChFile:
                case ResultsItemType.ExternalTmxFile:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString( Resources.RE_Open);
                    break;

                case ResultsItemType.OpmTest:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_OPM);
                    break;

                case ResultsItemType.Analysis:
                case ResultsItemType.ExternalOtdrFile:
                case ResultsItemType.ExternalOlmFile:
                case ResultsItemType.ExternalOSAFile:
                case ResultsItemType.Folder:
                    break;
            }
        }

        /// <summary>
        /// Only changes triggered by the first pane's Pinned property are saved, and they are
        /// stored as "True" or "False" from bool.ToString. This is the exact text that
        /// HideResultsSelector compares against.
        /// </summary>
        private void ultraDockManager1_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e)
        {
            if (this.ultraDockManager1.ControlPanes.Count > 0)
            {
                Infragistics.Shared.PropChangeInfo propChange = e.ChangeInfo.FindTrigger(this.ultraDockManager1.ControlPanes[0]);
                
                if (propChange != null)
                {
                    if (propChange.PropId.Equals(Infragistics.Win.UltraWinDock.PropertyIds.Pinned))
                    {
                        Jalvinor.TRM.AppSettings.SettingsBase.SetItem("TraceNet_Results_Pinned", this.ultraDockManager1.ControlPanes[0].Pinned.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Routing through UpdateTree keeps a closed pane from being reloaded.
        /// </summary>
        private void traceNetControl1_UpdateResultsTree(object sender, EventArgs e)
        {
            UpdateTree();
        }
    }
}
