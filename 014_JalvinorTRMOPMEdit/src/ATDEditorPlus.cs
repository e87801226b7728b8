/*
 * Hosts an ATDEditor beside a ResultsSelector docked in the dock manager's first control pane, and
 * forwards the selector's item choices as TabChangeRequest events. HideResultsSelector closes or
 * reopens that pane, restoring its pin state from the ATDEditor_Results_Pinned setting and
 * reloading the tree, while the PropertyChanged handler saves the pin state whenever it changes.
 * Detail requests fill the selector's detail text with a formatted resource message chosen by item
 * type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Jalvinor.Windows.Controls;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.OPMEdit.Properties;

namespace Jalvinor.TRM.OPMEdit
{
  public partial class ATDEditorPlus : System.Windows.Forms.UserControl
  {
    public event TabChangeRequestHandler TabChangeRequest;
    /// <summary>
    /// With no handler attached, a selection is dropped without effect.
    /// </summary>
    private void OnTabChangeRequest(object sender, TreeItem item, DDOpenType openType)
    {
      if (TabChangeRequest != null) TabChangeRequest(sender, item, openType);
    }


    public ATDEditorPlus()
    {
      InitializeComponent();
    }

    public ATDEditor ATDEd
    {
      get { return atdEditor1; }
    }

    public ResultsSelector Results
    {
      get { return resultsSelector1; }
    }

    public void HideResultsSelector(bool mbHideResultsSelectors)
    {
      // An empty pane collection makes the call do nothing.
      if (ultraDockManager1.ControlPanes.Count > 0)
      {
        ultraDockManager1.ControlPanes[0].Closed = mbHideResultsSelectors;
        if (mbHideResultsSelectors == false)
        {
          // Reapplied on every reopen, defaulting to pinned when nothing is stored; any stored
          // value other than True unpins the pane.
          ultraDockManager1.ControlPanes[0].Pinned = SettingsBase.GetItem("ATDEditor_Results_Pinned", "True").ToString() == "True";
          UpdateTree();
        }
      }
    }

    public void UpdateTree()
    {
      // A closed pane skips the reload, so a hidden selector does no tree work.
      if (ultraDockManager1.ControlPanes[0].Closed == false)
      {
        resultsSelector1.ResultsTree.ReloadTree(true);
      }
    }

    private void resultsSelector1_ItemSelected(object sender, TreeItem item, DDOpenType openType)
    {
      OnTabChangeRequest(sender, item, openType);
    }

    private void resultsSelector1_LoadDetailsRequest(object sender, TreeItem item)
    {
      // Cleared first so that types with no case below leave the detail text empty.
      resultsSelector1.DetailText.Text = string.Empty;
      //Use the file type for the highlighted item (we only show details on the single highlighted item)
      //But if item type is jobstruct, the highlighted item is often Results (2)
      ResultsItemType type = item.Type;
      // HighlightedItem counts from 1: a Fiber with HighlightedItem 2 and three files uses
      // Files[1]'s type, while 0 or an index past the list keeps Fiber.
      if (type == ResultsItemType.Fiber && item.HighlightedItem > 0 && item.Files.Count > item.HighlightedItem - 1)
      {
        FileItem fileItem = item.Files[item.HighlightedItem - 1];
        type = fileItem.Type;
      }

      switch (type)
      {
        case ResultsItemType.Drive:
        case ResultsItemType.Card:
        case ResultsItemType.Folder:
          resultsSelector1.DetailText.Text =resultsSelector1.GetFormattedString( Resources.RE_NonJobStruct);
          break;
        case ResultsItemType.Job:
        case ResultsItemType.Route:
        case ResultsItemType.Cable:
          resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_JobStruct);
          break;
        case ResultsItemType.Fiber:
          resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_Select);
          break;
        case ResultsItemType.Trace:
        case ResultsItemType.TraceAZ:
        case ResultsItemType.TraceZA:
        case ResultsItemType.TraceBackup:
        case ResultsItemType.TraceM:
        case ResultsItemType.TraceAZM:
        case ResultsItemType.TraceZAM:
          resultsSelector1.DetailText.Text = resultsSelector1.GetFormattedString(Resources.RE_Trace );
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
        // Only changes traced to the selector pane pass this filter; a null result means another
        // object triggered the event.
        PropChangeInfo pci = e.ChangeInfo.FindTrigger(ultraDockManager1.ControlPanes[0]);
        if (pci != null)
        {
          if (pci.PropId.Equals(PropertyIds.Pinned))
          {
            // Stored as True or False from bool.ToString, which is the exact text
            // HideResultsSelector compares against.
            SettingsBase.SetItem("ATDEditor_Results_Pinned", ultraDockManager1.ControlPanes[0].Pinned.ToString());
          }
        }
      }
    }
  }
}
