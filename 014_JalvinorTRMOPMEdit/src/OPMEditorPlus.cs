/*
 * Wraps an OPMEditor together with a ResultsSelector docked in the first control pane, and
 * forwards load, save, close and changed-file calls to the editor. The pane starts closed.
 * HideResultsSelector opens or closes it, restores its pinned state from the
 * "OPMEditor_Results_Pinned" setting and reloads the tree. The dock manager's PropertyChanged
 * handler writes that setting back whenever the pane is pinned or unpinned. Tree selections are
 * passed on as TabChangeRequest events, and detail requests fill the selector's help text with a
 * resource string chosen by item type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO;
using Jalvinor.Windows.Controls;

using Jalvinor.TRM.RulesSelection;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM;
using Jalvinor.TRM.OPMEdit.Properties;
namespace Jalvinor.TRM.OPMEdit
{
    public partial class OPMEditorPlus : UserControl
    {
        // Display the data being edited
        public OPMEditor Editor { get { return opmEditor1; } }

        public bool DataChanged { get { return opmEditor1.DataChanged; } }

        public ResultsSelector Results { get { return resultsSelector1; } }

        public OPMEditorPlus()
        {
            InitializeComponent();
            // Closed at start, so the results browser only appears once HideResultsSelector(false)
            // is called; this line relies on the designer having created at least one control
            // pane.
            ultraDockManager1.ControlPanes[0].Closed = true;
        }

        // Close all
        public void Close()
        {
            opmEditor1.Close();
        }

        // Return list of files which have changed since last save
        public List<FileItem> GetChangedFiles()
        {
            return opmEditor1.GetChangedFiles();
        }

        public void HideResultsSelector(bool mbHideResultsSelectors)
        {
            // Guards the ControlPanes[0] accesses below against an empty pane collection.
            if (ultraDockManager1.ControlPanes.Count <= 0)
                return;

            ultraDockManager1.ControlPanes[0].Closed = mbHideResultsSelectors;
            if (!mbHideResultsSelectors)
            {
                // The setting is stored as text. When it is missing the default "True" applies, so
                // the pane first shows pinned, and any stored value other than "True" means
                // unpinned. It pairs with the "True"/"False" strings written by
                // ultraDockManager1_PropertyChanged.
                ultraDockManager1.ControlPanes[0].Pinned = SettingsBase.GetItem("OPMEditor_Results_Pinned", "True").ToString() == "True" ? true : false;
                // Called every time the pane is shown, so opening it always refreshes the tree,
                // subject to the Enabled check in UpdateTree.
                UpdateTree();
            }
        }

        public void LoadFiles(List<FileItem> list)
        {
            opmEditor1.LoadFiles(list);
        }

        public void SaveFile(string sFileName)
        {
            opmEditor1.SaveFile(sFileName);
        }

        public void SaveFiles()
        {
            opmEditor1.SaveFiles();
        }

        public void UpdateTree()
        {
            // A disabled selector keeps its current tree untouched.
            if (resultsSelector1.Enabled)
                resultsSelector1.ResultsTree.ReloadTree(true);
        }



        #region Events
        /// <summary>
        /// Change the avtive tab
        /// </summary>
        public event TabChangeRequestHandler TabChangeRequest;
        private void OnTabChangeRequest(object sender, TreeItem item, DDOpenType openType)
        {
            // The event is null when no handler is attached, so with no subscriber nothing is
            // raised.
            if (TabChangeRequest != null)
                TabChangeRequest(sender, item, openType);
        }
        #endregion

        #region Event Handlers

        private void resultsSelector1_ItemSelected(object sender, TreeItem item, DDOpenType openType)
        {
            OnTabChangeRequest(sender, item, openType);
        }

        private void resultsSelector1_LoadDetailsRequest(object sender, TreeItem item)
        {
            // Cleared first, so a type that no case below matches leaves the detail text empty
            // rather than showing the previous item's text.
            resultsSelector1.DetailText.Text = string.Empty;

            ResultsItemType type = item.Type;
            // HighlightedItem is one-based, with 0 meaning nothing is highlighted. A highlighted
            // file in a Fiber therefore uses that file's own type; for example,
            // HighlightedItem 3 needs at least 3 files and reads Files[2]. The count check keeps
            // that index in range.
            if (type == ResultsItemType.Fiber && item.HighlightedItem > 0 && item.Files.Count > item.HighlightedItem - 1)
            {
                FileItem fi = item.Files[item.HighlightedItem - 1];
                type = fi.Type;
            }
            // Cases that share a resource fall through to one assignment, and each string goes
            // through GetFormattedString before it is shown.
            switch (type)
            {
                case
                    ResultsItemType.Drive:
                case
                    ResultsItemType.Card:
                case
                    ResultsItemType.Folder:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_NonJobStruct);
                    break;
                case ResultsItemType.Job:
                case ResultsItemType.Route:
                case ResultsItemType.Cable:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_JobStruct);
                    break;
                case ResultsItemType.Fiber:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_Select);
                    break;
                case
                    ResultsItemType.Trace:
                case
                    ResultsItemType.TraceAZ:
                case
                    ResultsItemType.TraceZA:
                case ResultsItemType.TraceBackup:
                case ResultsItemType.TraceM:
                case ResultsItemType.TraceAZM:
                case ResultsItemType.TraceZAM:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_Trace);
                    break;
                case ResultsItemType.OPM:
                    resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_Open);
                    break;

            }
        }
        private void ultraDockManager1_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e)
        {

            if (ultraDockManager1.ControlPanes.Count > 0)
            {
                // FindTrigger returns null unless the change came from the results pane. Changes
                // to other dock objects are therefore ignored, and of this pane's properties only
                // Pinned is saved.
                Infragistics.Shared.PropChangeInfo Pci = e.ChangeInfo.FindTrigger(ultraDockManager1.ControlPanes[0]);
                if (Pci != null && Pci.PropId.Equals(Infragistics.Win.UltraWinDock.PropertyIds.Pinned))
                {
                    SettingsBase.SetItem("OPMEditor_Results_Pinned", ultraDockManager1.ControlPanes[0].Pinned.ToString());
                }
            }
        }
        #endregion
    }
}
