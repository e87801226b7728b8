/*
 * Decides which editors and viewers fit a selected results tree item and its files, and shapes the
 * button to match. SetDropButton must run whenever the selection changes. It disables every menu
 * entry, enables entries by item or highlighted-file type, collects the enabled ones into
 * VisibleItems, and sets the caption, split arrow and Enabled from how many there are. OnClick and
 * the menu handler read VisibleItems to fix SelectedType just before raising the base Click, so
 * Click listeners learn which action to open from SelectedType. An override type of ResultsBrowser
 * skips all of this and turns the control into a plain OK button.
 */
#region Using directives

using System;
using System.Collections.Generic;

using System.Windows.Forms;

using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

using Jalvinor.TRM;

using Jalvinor.Windows.Controls.ResultsManager;

#endregion

namespace Jalvinor.Windows.Controls
{
    public partial class TRMDropdownButton : DropdownButton
    {
        public TRMDropdownButton()
        {
            InitializeComponent();
            // SetDropButton builds VisibleItems by casting each enabled entry's Tag, so these
            // SelectTypeItem tags pair each entry's open type with its designer-supplied text.
            batchEditToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.BatchEdit, batchEditToolStripMenuItem.Text);
            traceEditorToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.OpenTrace, traceEditorToolStripMenuItem.Text);
            oLTSEditorToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.OLTSEdit, oLTSEditorToolStripMenuItem.Text);
            oPMEditorToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.OPMEdit, oPMEditorToolStripMenuItem.Text);
            reportWizardToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.ReportWizard, reportWizardToolStripMenuItem.Text);
            traceViewerSMAZToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.OpenTraceSMAZ, traceViewerSMAZToolStripMenuItem.Text);
            traceViewerSMZAToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.OpenTraceSMZA, traceViewerSMZAToolStripMenuItem.Text);
            traceViewerMMAZToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.OpenTraceMMAZ, traceViewerMMAZToolStripMenuItem.Text);
            traceViewerMMZAToolStripMenuItem.Tag = new SelectTypeItem(DDOpenType.OpenTraceMMZA, traceViewerMMZAToolStripMenuItem.Text);
        }

        /// <summary>
        /// Filled by SetDropButton in menu order and cut down to one entry by a menu click; OnClick
        /// uses its Count to choose between the picker and a direct open. The getter hands out the
        /// live list, so outside changes reach OnClick.
        /// </summary>
        private List<SelectTypeItem> lVisibleTypes = new List<SelectTypeItem>();
        public List<SelectTypeItem> VisibleItems
        {
            get { return lVisibleTypes; }
        }

        /// <summary>
        /// Assigned only just before base.OnClick raises Click, so it holds the action of the
        /// latest click until the next one.
        /// </summary>
        DDOpenType mtSelectedType;
        public DDOpenType SelectedType
        {
            get { return mtSelectedType; }
            set
            {
                mtSelectedType = value;
            }
        }

        /// <summary>
        /// Replaces the caption only when exactly one entry is visible and TypesMatch agrees; an
        /// empty string never does.
        /// </summary>
        private string sOpenButtonOverrideText = string.Empty;
        public string OpenButtonOverrideText
        {
            get { return sOpenButtonOverrideText; }
            set { sOpenButtonOverrideText = value; }
        }

        /// <summary>
        /// ResultsBrowser here short-circuits both SetDropButton and OnClick; other values only
        /// feed TypesMatch.
        /// </summary>
        private DDOpenType reOpenButtonOverrideType;
        public DDOpenType OpenButtonOverrideType
        {
            get { return reOpenButtonOverrideType; }
            set { reOpenButtonOverrideType = value; }
        }

        /// <summary>
        /// Tells SetDropButton whether the override caption may stand in for the single visible
        /// entry's text. Trace types accept any trace-family override whatever ddOpenType is, OPM
        /// needs the two types to be equal, and every other type gets false.
        /// </summary>
        private bool TypesMatch(DDOpenType ddOpenType, DDOpenType ddOpenButtonOverrideType, TreeItem item)
        {
            ResultsItemType tItemType = item.Type;
            // HighlightedItem is a 1-based index into Files, and zero or less means the item
            // itself. With HighlightedItem 3 and two files, 2 > 2 fails and item.Type is used.
            if (item.HighlightedItem > 0 && item.Files.Count > item.HighlightedItem - 1)
            {
                FileItem fi = item.Files[item.HighlightedItem - 1];
                tItemType = fi.Type;
            }
            switch (tItemType)
            {
                case ResultsItemType.Trace:
                case ResultsItemType.TraceAZ:
                case ResultsItemType.TraceZA:
                case ResultsItemType.TraceBackup:
                case ResultsItemType.TraceM:
                case ResultsItemType.TraceAZM:
                case ResultsItemType.TraceZAM:
                    switch (ddOpenButtonOverrideType)
                    {
                        case DDOpenType.OpenTrace:
                        case DDOpenType.OpenTraceMMAZ:
                        case DDOpenType.OpenTraceMMZA:
                        case DDOpenType.OpenTraceSMAZ:
                        case DDOpenType.OpenTraceSMZA:
                        case DDOpenType.TraceEdit:
                            return true;
                    }
                    break;
                case ResultsItemType.OPM:
                    return (ddOpenType == ddOpenButtonOverrideType);
            }
            return false;
        }

        /// <summary>
        /// Walks every file in the item, enabling the viewer or editor for each file type found, so
        /// a mix of file types can enable several entries. Nothing here re-disables an entry,
        /// because HideAllContentMenuItems has already cleared them all.
        /// </summary>
        private void ActivateFiberMenuItems(ResultsItemType iType, TreeItem item, bool bHasOldOPM)
        {
            foreach (FileItem f in item.Files)
            {
                switch (f.Type)
                {
                    case ResultsItemType.Job:
                    case ResultsItemType.Route:
                    case ResultsItemType.Cable:
                    case ResultsItemType.Fiber:
                    case ResultsItemType.Card:
                    case ResultsItemType.Drive:
                    case ResultsItemType.Folder:
                    case ResultsItemType.Trace:
                    case ResultsItemType.Image:
                    case ResultsItemType.ImageAZ:
                    case ResultsItemType.ImageZA:
                    case ResultsItemType.None:
                        // These types contribute no menu entry.
                        break;
                    case ResultsItemType.TraceM:
                        traceEditorToolStripMenuItem.Enabled = true;
                        break;
                    case ResultsItemType.TraceAZ:
                        traceViewerSMAZToolStripMenuItem.Enabled = true;
                        break;
                    case ResultsItemType.TraceZA:
                        traceViewerSMZAToolStripMenuItem.Enabled = true;
                        break;
                    case ResultsItemType.TraceAZM:
                        traceViewerMMAZToolStripMenuItem.Enabled = true;
                        break;
                    case ResultsItemType.TraceZAM:
                        traceViewerMMZAToolStripMenuItem.Enabled = true;
                        break;
                    case ResultsItemType.OPM:
                        oLTSEditorToolStripMenuItem.Enabled = true;
                        oPMEditorToolStripMenuItem.Enabled = bHasOldOPM;
                        break;
                }
            }
        }

        /// <summary>
        /// Every entry, including ones with no matching case, must start disabled, because
        /// SetDropButton collects exactly the entries that are enabled afterwards.
        /// </summary>
        private void HideAllContentMenuItems()
        {
            for (int i = 0; i < contextMenuStrip1.Items.Count; i++)
                contextMenuStrip1.Items[i].Enabled = false;
        }

        /// <summary>
        /// Parses the report at the path and reports true only when its MainModel begins with
        /// "OPM"; this alone decides whether the OPM editor entry is offered.
        /// </summary>
        private bool VerifyOPMVersion(string sFile)
        {
            OPMReport rOld = null;

            rOld = new OPMReport(sFile);

            if (rOld.Job != null && rOld.MainModel.StartsWith("OPM"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same test for a tree item: it reads the highlighted file when HighlightedItem is
        /// positive, else the item's own file.
        /// </summary>
        private bool VerifyOPMVersion(TreeItem item)
        {
            OPMReport rOld = null;
            if (item.HighlightedItem > 0)
                rOld = new OPMReport(item.Files[item.HighlightedItem - 1].FileName);
            else
                rOld = new OPMReport(item.FileName);
            if (rOld.Job != null && rOld.MainModel.StartsWith("OPM"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Call order matters: reset the split and menu, disable every entry, scan the files,
        /// enable entries by type, collect the enabled ones, then pick the caption.
        /// </summary>
        public void SetDropButton(TreeItem item, List<FileItem> allFiles)
        {
            this.ShowSplit = false;
            this.ContextMenuStrip = null;
            HideAllContentMenuItems();

            // The caption comes from the OK resource, and the button is enabled only if that text
            // is non-empty; the menu stays detached.
            if (OpenButtonOverrideType == DDOpenType.ResultsBrowser)
            {
                Text = ResultsManager.Properties.Resources.btnText_OK;
                Enabled = (Text.Length > 0);
                return;
            }
            // The flags are ORed over all files: any OPM file sets bOLTS and any trace sets bTRC.
            // bOldOPM is tested only for items at or past Bundle in enum order, and once it is
            // true the short-circuit skips parsing further reports.
            bool bOLTS = false;
            bool bTRC = false;
            bool bOldOPM = false;
            for (int i = 0; i < allFiles.Count; i++)
            {
                bOLTS = (bOLTS || allFiles[i].IsOPM);
                bTRC = (bTRC || allFiles[i].IsTrace);
                if (item.Type >= ResultsItemType.Cable && allFiles[i].IsOPM)
                    bOldOPM = (bOldOPM || VerifyOPMVersion(allFiles[i].FileName));
            }
            // With no files passed in, the item's own report is checked instead, but only if its
            // first file is OPM.
            if (allFiles.Count == 0 && item.Files.Count > 0 && item.Type >= ResultsItemType.Cable && item.Files[0].IsOPM)
                bOldOPM = (bOldOPM || VerifyOPMVersion(item.FileName));

            // The same 1-based highlighted-file rule as TypesMatch picks the type that drives the
            // switch.
            ResultsItemType itItemType = item.Type;
            if (item.HighlightedItem > 0 && item.Files.Count > item.HighlightedItem - 1)
            {
                FileItem fi = item.Files[item.HighlightedItem - 1];
                itItemType = fi.Type;
            }
            // A caption set in this switch lasts only when two or more entries end up enabled;
            // with one, that entry's text or the override replaces it, and with none it is
            // cleared.
            switch (itItemType)
            {
                case ResultsItemType.Drive:
                case ResultsItemType.Card:
                case ResultsItemType.Folder:
                    Text = ResultsManager.Properties.Resources.btnText_Edit;
                    break;
                case ResultsItemType.Job:
                case ResultsItemType.Route:
                    // Batch edit needs at least one trace and the OLTS editor at least one OPM
                    // file, both counted over allFiles.
                    batchEditToolStripMenuItem.Enabled = bTRC;
                    oLTSEditorToolStripMenuItem.Enabled = bOLTS;
                    Text = ResultsManager.Properties.Resources.btnText_Edit;
                    break;
                case ResultsItemType.Cable:
                    batchEditToolStripMenuItem.Enabled = bTRC;
                    oLTSEditorToolStripMenuItem.Enabled = bOLTS;
                    oPMEditorToolStripMenuItem.Enabled = bOldOPM;
                    Text = ResultsManager.Properties.Resources.btnText_Edit;
                    break;
                // The per-file scan lets each contained file type add its own viewer.
                case ResultsItemType.Fiber:
                    Text = ResultsManager.Properties.Resources.btnText_OpenViewer;
                    ActivateFiberMenuItems(itItemType, item, bOldOPM);
                    break;
                case ResultsItemType.Trace:
                case ResultsItemType.TraceBackup:
                case ResultsItemType.TraceM:
                    traceEditorToolStripMenuItem.Enabled = true;
                    break;
                case ResultsItemType.TraceAZ:
                    traceViewerSMAZToolStripMenuItem.Enabled = true;
                    break;
                case ResultsItemType.TraceZA:
                    traceViewerSMZAToolStripMenuItem.Enabled = true;
                    break;
                case ResultsItemType.TraceAZM:
                    traceViewerMMAZToolStripMenuItem.Enabled = true;
                    break;
                case ResultsItemType.TraceZAM:
                    traceViewerMMZAToolStripMenuItem.Enabled = true;
                    break;
                case ResultsItemType.OPM:
                    oLTSEditorToolStripMenuItem.Enabled = true;
                    oPMEditorToolStripMenuItem.Enabled = bOldOPM;
                    break;
                case ResultsItemType.Image:
                case ResultsItemType.ImageAZ:
                case ResultsItemType.ImageZA:
                case ResultsItemType.None:
                    break;
            }

            // sVisibleText ends as the text of the last enabled entry, which is the only one when
            // the count is 1. Visible mirrors Enabled so the split menu lists only applicable
            // entries.
            VisibleItems.Clear();
            string sVisibleText = string.Empty;
            for (int i = 0; i < contextMenuStrip1.Items.Count; i++)
            {
                if (contextMenuStrip1.Items[i].Enabled)
                {
                    VisibleItems.Add((SelectTypeItem)contextMenuStrip1.Items[i].Tag);
                    sVisibleText = contextMenuStrip1.Items[i].Text;
                }
                contextMenuStrip1.Items[i].Visible = contextMenuStrip1.Items[i].Enabled;
            }

            // Example: an OPM item with override type OPMEdit, no old-model report and only OLTS
            // enabled gives OLTSEdit ≠ OPMEdit, so the entry's own text is used.
            if (VisibleItems.Count == 1)
            {
                if (TypesMatch(VisibleItems[0].OpenType, OpenButtonOverrideType, item) && OpenButtonOverrideText.Length > 0)
                    this.Text = OpenButtonOverrideText;
                else
                    Text = sVisibleText;
            }
            else if (VisibleItems.Count == 0)
                Text = string.Empty;
            else
            {
                // Attaching the menu and showing the split lets the user pick among two or more
                // entries.
                ContextMenuStrip = contextMenuStrip1;
                ShowSplit = true;
            }

            // Tying Enabled to the caption disables the button whenever no entry applies.
            Enabled = (Text.Length > 0);
        }

        /// <summary>
        /// When MouseInSplit is false and several entries are visible, the picker asks the user and
        /// Click is raised only if it returns something other than None. Otherwise the first entry
        /// is taken. With no entries nothing is raised.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (OpenButtonOverrideType == DDOpenType.ResultsBrowser)
            {
                base.OnClick(e);
                return;
            }
            if (!MouseInSplit() && VisibleItems.Count > 1)
            {
                SelectedType = SelectAvailableType.ShowTypes(VisibleItems);
                if (SelectedType != DDOpenType.None)
                    base.OnClick(e);
            }
            else if (VisibleItems.Count > 0)
            {
                SelectedType = VisibleItems[0].OpenType;
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Narrowing VisibleItems to the chosen entry makes OnClick take its single-entry branch,
        /// and it also keeps that action for later main-button clicks until SetDropButton runs
        /// again.
        /// </summary>
        private void ToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SelectedType = ((SelectTypeItem)((ToolStripMenuItem)sender).Tag).OpenType;
            VisibleItems.Clear();
            VisibleItems.Add((SelectTypeItem)((ToolStripMenuItem)sender).Tag);
            OnClick(e);
        }
    }
}
