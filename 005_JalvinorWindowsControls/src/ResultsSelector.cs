/*
 * Hosts a results tree beside a details area and an open button, and turns tree and button actions
 * into two outgoing events. Selecting a node rebuilds the drop-down open button from the tree's
 * file list and raises LoadDetailsRequest with the active item, leaving subscribers to fill in the
 * details. Double-clicking a file node, or pressing the button, first writes LastPath and LastItem
 * through SettingsBase and then raises ItemSelected with an item and an open type. SelectTypeItem
 * pairs an open type with the text a list shows for it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;

using Jalvinor.Windows.Controls.ResultsManager;
using Jalvinor.TRM.AppSettings;
using Infragistics.Win;

namespace Jalvinor.Windows.Controls
{
    /// <summary>
    /// Summary description for ResultsSelector.
    /// </summary>
    public class ResultsSelector : System.Windows.Forms.UserControl
    {
        #region Vars


        private const string UP_ARROW = "\x00e1";
        private const string DOWN_ARROW = "\x00e2";
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel resultsPanel;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.Panel detailsPanel;
        private System.Windows.Forms.Label resultsDetails;
        private TRMDropdownButton btnOpenEdit;
        private Jalvinor.Windows.Controls.ResultsManager.ResultsManager2 resultsManager21;
        private System.Windows.Forms.Splitter splitter2;
        private Infragistics.Win.Misc.UltraGroupBox gbResultIconPanels;
        private System.Windows.Forms.Label lblAutoTest;
        private System.Windows.Forms.PictureBox pbAutoTestIcon;
        private System.Windows.Forms.Panel ATPanel;
        private System.Windows.Forms.Label lblSMTrace;
        private System.Windows.Forms.PictureBox pbSingleModeIcon;
        private System.Windows.Forms.Panel SMPanel;
        private System.Windows.Forms.PictureBox pbMultiModeIcon;
        private System.Windows.Forms.Label lblMMTrace;
        private System.Windows.Forms.Panel MMPanel;
        private System.Windows.Forms.Label lblOPM;
        private System.Windows.Forms.PictureBox pbOPMIcon;
        private System.Windows.Forms.Panel OPMPanel;
        /// <summary>
        /// Height right after InitializeComponent, so it already includes the size applied from
        /// resources.
        /// </summary>
        private int mnInitialHeight;
        #endregion
        #region Event Handlers
        /// <summary>
        /// Raised with the chosen item and the way to open it, and only from a file double-click or
        /// the open button.
        /// </summary>
        public event ItemSelectedHandler ItemSelected;
        /// <summary>
        /// Raised with the tree's active item whenever a node or fiber item is selected; this
        /// control fills no details itself.
        /// </summary>
        public event LoadDetailsRequestHandler LoadDetailsRequest;
        
        #endregion

        #region Construction/Destruction
        /// <summary>
        /// Starts as None and is read only by the OpenType property, so it holds whatever callers
        /// set.
        /// </summary>
        private ResultsItemType tOpenType = ResultsItemType.None;
        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultsSelector()
        {
            // Controls must exist and resources must be applied before Height is read on the next
            // line.
            InitializeComponent();
            mnInitialHeight = this.Height;
        }
        /// <summary>
        /// Dispose of everything
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Container-owned components such as the tooltip manager are released only on an
            // explicit Dispose; the finalizer path skips them.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultsSelector));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.resultsPanel = new System.Windows.Forms.Panel();
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.gbResultIconPanels = new Infragistics.Win.Misc.UltraGroupBox();
            this.ATPanel = new System.Windows.Forms.Panel();
            this.lblAutoTest = new System.Windows.Forms.Label();
            this.pbAutoTestIcon = new System.Windows.Forms.PictureBox();
            this.SMPanel = new System.Windows.Forms.Panel();
            this.lblSMTrace = new System.Windows.Forms.Label();
            this.pbSingleModeIcon = new System.Windows.Forms.PictureBox();
            this.MMPanel = new System.Windows.Forms.Panel();
            this.pbMultiModeIcon = new System.Windows.Forms.PictureBox();
            this.lblMMTrace = new System.Windows.Forms.Label();
            this.OPMPanel = new System.Windows.Forms.Panel();
            this.lblOPM = new System.Windows.Forms.Label();
            this.pbOPMIcon = new System.Windows.Forms.PictureBox();
            this.resultsDetails = new System.Windows.Forms.Label();
            this.btnOpenEdit = new TRMDropdownButton();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.resultsManager21 = new Jalvinor.Windows.Controls.ResultsManager.ResultsManager2();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.resultsPanel.SuspendLayout();
            this.detailsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbResultIconPanels)).BeginInit();
            this.gbResultIconPanels.SuspendLayout();
            this.ATPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAutoTestIcon)).BeginInit();
            this.SMPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSingleModeIcon)).BeginInit();
            this.MMPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultiModeIcon)).BeginInit();
            this.OPMPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbOPMIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // resultsPanel
            // 
            this.resultsPanel.Controls.Add(this.detailsPanel);
            this.resultsPanel.Controls.Add(this.splitter2);
            this.resultsPanel.Controls.Add(this.resultsManager21);
            resources.ApplyResources(this.resultsPanel, "resultsPanel");
            this.resultsPanel.Name = "resultsPanel";
            // 
            // detailsPanel
            // 
            this.detailsPanel.Controls.Add(this.gbResultIconPanels);
            this.detailsPanel.Controls.Add(this.resultsDetails);
            this.detailsPanel.Controls.Add(this.btnOpenEdit);
            resources.ApplyResources(this.detailsPanel, "detailsPanel");
            this.detailsPanel.Name = "detailsPanel";
            // 
            // gbResultIconPanels
            // 
            resources.ApplyResources(this.gbResultIconPanels, "gbResultIconPanels");
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.gbResultIconPanels.Appearance = appearance1;
            this.gbResultIconPanels.CaptionAlignment = Infragistics.Win.Misc.GroupBoxCaptionAlignment.Near;
            this.gbResultIconPanels.Controls.Add(this.ATPanel);
            this.gbResultIconPanels.Controls.Add(this.SMPanel);
            this.gbResultIconPanels.Controls.Add(this.MMPanel);
            this.gbResultIconPanels.Controls.Add(this.OPMPanel);
            resources.ApplyResources(appearance2, "appearance2");
            this.gbResultIconPanels.HeaderAppearance = appearance2;
            this.gbResultIconPanels.Name = "gbResultIconPanels";
            // 
            // ATPanel
            // 
            resources.ApplyResources(this.ATPanel, "ATPanel");
            this.ATPanel.Controls.Add(this.lblAutoTest);
            this.ATPanel.Controls.Add(this.pbAutoTestIcon);
            this.ATPanel.Name = "ATPanel";
            // 
            // lblAutoTest
            // 
            resources.ApplyResources(this.lblAutoTest, "lblAutoTest");
            this.lblAutoTest.Name = "lblAutoTest";
            // 
            // pbAutoTestIcon
            // 
            this.pbAutoTestIcon.Image = Jalvinor.Windows.Controls.ResultsManager.Properties.Resources.AT_Button;
            resources.ApplyResources(this.pbAutoTestIcon, "pbAutoTestIcon");
            this.pbAutoTestIcon.Name = "pbAutoTestIcon";
            this.pbAutoTestIcon.TabStop = false;
            // 
            // SMPanel
            // 
            resources.ApplyResources(this.SMPanel, "SMPanel");
            this.SMPanel.Controls.Add(this.lblSMTrace);
            this.SMPanel.Controls.Add(this.pbSingleModeIcon);
            this.SMPanel.Name = "SMPanel";
            // 
            // lblSMTrace
            // 
            resources.ApplyResources(this.lblSMTrace, "lblSMTrace");
            this.lblSMTrace.Name = "lblSMTrace";
            // 
            // pbSingleModeIcon
            // 
            this.pbSingleModeIcon.Image = Jalvinor.Windows.Controls.ResultsManager.Properties.Resources.SM;
            resources.ApplyResources(this.pbSingleModeIcon, "pbSingleModeIcon");
            this.pbSingleModeIcon.Name = "pbSingleModeIcon";
            this.pbSingleModeIcon.TabStop = false;
            // 
            // MMPanel
            // 
            resources.ApplyResources(this.MMPanel, "MMPanel");
            this.MMPanel.Controls.Add(this.pbMultiModeIcon);
            this.MMPanel.Controls.Add(this.lblMMTrace);
            this.MMPanel.Name = "MMPanel";
            // 
            // pbMultiModeIcon
            // 
            this.pbMultiModeIcon.Image = Jalvinor.Windows.Controls.ResultsManager.Properties.Resources.MM;
            resources.ApplyResources(this.pbMultiModeIcon, "pbMultiModeIcon");
            this.pbMultiModeIcon.Name = "pbMultiModeIcon";
            this.pbMultiModeIcon.TabStop = false;
            // 
            // lblMMTrace
            // 
            resources.ApplyResources(this.lblMMTrace, "lblMMTrace");
            this.lblMMTrace.Name = "lblMMTrace";
            // 
            // OPMPanel
            // 
            resources.ApplyResources(this.OPMPanel, "OPMPanel");
            this.OPMPanel.Controls.Add(this.lblOPM);
            this.OPMPanel.Controls.Add(this.pbOPMIcon);
            this.OPMPanel.Name = "OPMPanel";
            // 
            // lblOPM
            // 
            resources.ApplyResources(this.lblOPM, "lblOPM");
            this.lblOPM.Name = "lblOPM";
            // 
            // pbOPMIcon
            // 
            this.pbOPMIcon.Image = Jalvinor.Windows.Controls.ResultsManager.Properties.Resources.OPM;
            resources.ApplyResources(this.pbOPMIcon, "pbOPMIcon");
            this.pbOPMIcon.Name = "pbOPMIcon";
            this.pbOPMIcon.TabStop = false;
            // 
            // resultsDetails
            // 
            resources.ApplyResources(this.resultsDetails, "resultsDetails");
            this.resultsDetails.Name = "resultsDetails";
            // 
            // btnOpenEdit
            // 
            resources.ApplyResources(this.btnOpenEdit, "btnOpenEdit");
            this.btnOpenEdit.Name = "btnOpenEdit";
            this.btnOpenEdit.OpenButtonOverrideText = string.Empty;
            this.btnOpenEdit.OpenButtonOverrideType = DDOpenType.None;
            this.btnOpenEdit.SelectedType = DDOpenType.None;
            this.btnOpenEdit.UseVisualStyleBackColor = true;
            this.btnOpenEdit.Click += new System.EventHandler(this.btnOpenEdit_Click);
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // resultsManager21
            // 
            resources.ApplyResources(this.resultsManager21, "resultsManager21");
            this.resultsManager21.ShowPathDetailWindow = false;
            this.resultsManager21.NodeSelected += new System.EventHandler<Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs>(this.resultsManager21_NodeSelected);
            this.resultsManager21.NodeDoubleClicked += new System.EventHandler<Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs>(this.resultsManager21_NodeDoubleClicked);
            this.resultsManager21.FiberItemSelected += new System.EventHandler<Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs>(this.resultsManager21_FiberItemSelected);
            this.resultsManager21.NodeEntered += new System.EventHandler<Jalvinor.Windows.Controls.ResultsManager.TreeItemEventArgs>(this.resultsManager21_NodeEntered);
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ResultsSelector
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.resultsPanel);
            this.Name = "ResultsSelector";
            resources.ApplyResources(this, "$this");
            this.resultsPanel.ResumeLayout(false);
            this.detailsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbResultIconPanels)).EndInit();
            this.gbResultIconPanels.ResumeLayout(false);
            this.ATPanel.ResumeLayout(false);
            this.ATPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAutoTestIcon)).EndInit();
            this.SMPanel.ResumeLayout(false);
            this.SMPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSingleModeIcon)).EndInit();
            this.MMPanel.ResumeLayout(false);
            this.MMPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultiModeIcon)).EndInit();
            this.OPMPanel.ResumeLayout(false);
            this.OPMPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbOPMIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the picturebox used showing whether or not the current selection is in single
        /// mode.  Other controls may frequently require updating of this item, so it is public accessible.
        /// </summary>
        public PictureBox SingleModeIcon
        {
            // Hands out the PictureBox itself, so callers change the shown image in place.
            get { return pbSingleModeIcon; }
        }
        /// <summary>
        /// Exposes the picturebox used showing whether or not the current selection is in multi-
        /// mode.  Other controls may frequently require updating of this item, so it is public accessible.
        /// </summary>
        public PictureBox MultiModeIcon
        {
            get { return pbMultiModeIcon; }
        }
        /// <summary>
        /// Text to use for displaying information about the test above the resultsTree control
        /// </summary>
        public Label DetailText
        {
            get { return resultsDetails; }
        }
        /// <summary>
        /// Expose the trace tree control via readonly property.
        /// </summary>
        public ResultsManager2 ResultsTree
        {
            // Gives callers direct access to the tree, including its selection, files and events.
            get { return resultsManager21; }
        }
        /// <summary>
        /// Exposes the currently selected type of default open available on the application.
        /// </summary>
        public ResultsItemType OpenType
        {
            get { return tOpenType; }
            set { tOpenType = value; }
        }
        #endregion

        #region Form & Control Event Handlers

        /// <summary>
        /// Does the same refresh as a node selection, but without calling GetAllFiles first, so the
        /// drop button uses the tree's Files as they stand.
        /// </summary>
        private void resultsManager21_FiberItemSelected(object sender, TreeItemEventArgs e)
        {
            btnOpenEdit.SetDropButton(e.TreeItem, resultsManager21.Files);
            LoadDetailsPanel();
        }

        private void resultsManager21_NodeDoubleClicked(object sender, TreeItemEventArgs e)
        {
            // Folder and other non-file nodes are ignored, so nothing is saved and no event is
            // raised.
            if (e.TreeItem.IsFile)
            {
                #region Last Selection Saving
                // HighlightedItem is a one-based position in Files; for example, 3 saves
                // Files[2].FileName as LastPath and "3" as LastItem.
                if (e.TreeItem.HighlightedItem > 0)
                {
                    SettingsBase.SetItem("LastPath", e.TreeItem.Files[e.TreeItem.HighlightedItem - 1].FileName);
                    SettingsBase.SetItem("LastItem", e.TreeItem.HighlightedItem.ToString());
                }
                else
                {
                    // With no highlighted file, LastPath comes from the item type: the bare root
                    // folder with a trailing backslash for trace-style types, or the root folder
                    // plus the display name for fibers and for OPM, image and backup files; None
                    // and other types leave LastPath unchanged.
                    switch (e.TreeItem.Type)
                    {
                        case ResultsItemType.Trace:
                        case ResultsItemType.TraceAZ:
                        case ResultsItemType.TraceZA:
                        case ResultsItemType.TraceM:
                        case ResultsItemType.TraceAZM:
                        case ResultsItemType.TraceZAM:
                            SettingsBase.SetItem("LastPath", e.TreeItem.RootFolder + "\\");
                            break;
                        case ResultsItemType.Fiber:
                            SettingsBase.SetItem("LastPath", e.TreeItem.RootFolder + "\\" + e.TreeItem.Display);
                            break;
                        case ResultsItemType.TraceBackup:
                        case ResultsItemType.OPM:
                        case ResultsItemType.AT:
                        case ResultsItemType.Image:
                        case ResultsItemType.ImageAZ:
                        case ResultsItemType.ImageZA:
                            SettingsBase.SetItem("LastPath", e.TreeItem.RootFolder + "\\" + e.TreeItem.Display);
                            break;
                        case ResultsItemType.None:
                        default:
                            break;
                    }
                    // -1 records that no single file in the item was highlighted.
                    SettingsBase.SetItem("LastItem", "-1");
                }
                #endregion

                // On a double-click the open type always comes from ResultsManager2.GetOpenType,
                // and any choice held by the button plays no part.
                DDOpenType eType = ResultsManager2.GetOpenType(e.TreeItem);
                OnItemSelected(sender, e.TreeItem, eType);
            }
        }
        private void resultsManager21_NodeEntered(object sender, TreeItemEventArgs e)
        {
        }
        private void resultsManager21_NodeSelected(object sender, TreeItemEventArgs e)
        {
            // Assumes at least one node is selected; GetAllFiles runs on it before the drop button
            // is rebuilt from resultsManager21.Files.
            resultsManager21.GetAllFiles(resultsManager21.SelectedNodes[0], false);
            btnOpenEdit.SetDropButton(e.TreeItem, resultsManager21.Files);
            LoadDetailsPanel();
        }
        private void LoadDetailsPanel()
        {
            // Passes the tree's ActiveItem rather than the event's TreeItem, so subscribers always
            // see what the tree reports as active.
            OnLoadDetailsRequest(this, resultsManager21.ActiveItem);
        }

        /// <summary>
        /// Turns escaped two-character sequences from text resources into real control characters:
        /// a backslash followed by r becomes a carriage return, and then a backslash followed by n
        /// becomes a line feed. A null source throws.
        /// </summary>
        public string GetFormattedString(string sSource)
        {
            string s = sSource.Replace("\\r", "\r");
            s = s.Replace("\\n", "\n");
            return s;
        }
        private void btnOpenEdit_Click(object sender, System.EventArgs e)
        {
            // None means the user made no explicit choice in the drop-down, and it is resolved
            // further down.
            DDOpenType eType = btnOpenEdit.SelectedType;
            // Builds a fresh TreeItem from the active item's folder, file name, display text and
            // type, so the item handed to subscribers is separate from the tree's own.
            TreeItem tiSelected = new TreeItem(resultsManager21.ActiveItem.RootFolder, resultsManager21.ActiveItem.FileName, resultsManager21.ActiveItem.Display, resultsManager21.ActiveItem.Type);

            // The file list is rebuilt from the tree's currently selected node rather than copied
            // from ActiveItem.
            tiSelected.Files.Clear();
            List<FileItem> items = resultsManager21.GetAllFiles(resultsManager21.Tree.SelectedNode, false);
            for (int i = 0; i < items.Count; i++)
            {
                tiSelected.Files.Add(items[i]);
            }


            #region Last Selection Saving
            // Copies the one-based highlighted position so the saving below can index this item's
            // own Files.
            tiSelected.HighlightedItem = resultsManager21.ActiveItem.HighlightedItem;
            // Applies the same type-based LastPath rule as the double-click path.
            switch (tiSelected.Type)
            {
                case ResultsItemType.Trace:
                case ResultsItemType.TraceAZ:
                case ResultsItemType.TraceZA:
                case ResultsItemType.TraceM:
                case ResultsItemType.TraceAZM:
                case ResultsItemType.TraceZAM:
                    SettingsBase.SetItem("LastPath", tiSelected.RootFolder + "\\");
                    break;
                case ResultsItemType.Fiber:
                    SettingsBase.SetItem("LastPath", tiSelected.RootFolder + "\\" + tiSelected.Display);
                    break;
                case ResultsItemType.TraceBackup:
                case ResultsItemType.OPM:
                case ResultsItemType.AT:
                case ResultsItemType.Image:
                case ResultsItemType.ImageAZ:
                case ResultsItemType.ImageZA:
                    SettingsBase.SetItem("LastPath", tiSelected.RootFolder + "\\" + tiSelected.Display);
                    break;
                case ResultsItemType.None:
                default:
                    break;
            }
            // Runs after the switch, so a highlighted file overrides the type-based LastPath; for
            // example, position 2 stores Files[1].FileName. As in the double-click path, LastItem
            // is set to -1 when nothing is highlighted.
            if (tiSelected.HighlightedItem > 0)
            {
                SettingsBase.SetItem("LastPath", tiSelected.Files[tiSelected.HighlightedItem - 1].FileName);
                SettingsBase.SetItem("LastItem", tiSelected.HighlightedItem.ToString());
            }
            else
            {
                SettingsBase.SetItem("LastItem", "-1");
            }
            #endregion

            // Falls back to the type the tree derives for the item when the button holds no
            // choice.
            if (eType == DDOpenType.None)
            {
                eType = ResultsManager2.GetOpenType(tiSelected);
            }
            OnItemSelected(sender, tiSelected, eType);
        }

        #endregion

        #region Methods
        private void OnItemSelected(object sender, TreeItem item, DDOpenType openType)
        {
            // With no subscribers the call does nothing.
            if (ItemSelected != null)
            {
                ItemSelected(sender, item, openType);
            }
        }
        private void OnLoadDetailsRequest(object sender, TreeItem item)
        {
            if (LoadDetailsRequest != null)
            {
                LoadDetailsRequest(sender, item);
            }
        }
        #endregion

    }
}

namespace Jalvinor.Windows.Controls.ResultsManager
{
    /// <summary>
    /// An Item that may be selected allowing for properties to be returned.
    /// </summary>
    public class SelectTypeItem
    {
        private DDOpenType openType;
        private string sDescription = string.Empty;
        /// <summary>
        /// The arguments are not checked, so a null description makes ToString return null.
        /// </summary>
        public SelectTypeItem(DDOpenType type, string description)
        {
            this.sDescription = description;
            this.openType = type;
        }
        public DDOpenType OpenType
        {
            get { return this.openType; }
        }
        /// <summary>
        /// A ListBox shows its items by ToString, so the description is the visible text while
        /// OpenType stays attached to the entry.
        /// </summary>
        public override string ToString()
        {
            return this.sDescription;
        }
    }
}
