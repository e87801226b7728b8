/*
 * The results tree: file-system roots, folders, jobs (.job), routes (.rte), cables (.cbl) and,
 * when ShowFiberItems is on, the result files of each folder, with traces and images of one fiber
 * number grouped under a Fiber node. Folders are read when first expanded. Selecting a node makes
 * its TreeItem the ActiveItem, gathers its files into Files (GetAllFiles) and, when
 * ShowPathDetailWindow is on, lists them below the tree; picking a listed file of a file node
 * highlights it (TreeItem.HighlightedItem) and raises FiberItemSelected. ReloadTree rebuilds the
 * tree and opens it at InitialPath, or else at the "LastPath" the results selector stored; with
 * CreateGhost, the parts of InitialPath that do not exist yet are shown as grey ghost nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.AppSettings;

namespace Jalvinor.Windows.Controls.ResultsManager
{
    /// <summary>
    /// Tree view that tells its listeners when selections come from a reload rather than the user.
    /// </summary>
    public class ResultsTreeView : TreeView
    {
        private bool mbLoading;
        public bool Loading
        {
            get { return mbLoading; }
            set { mbLoading = value; }
        }
    }

    public class ResultsManager2 : UserControl
    {
        private const string DUMMY_NODE = "...";

        private ResultsTreeView tree = new ResultsTreeView();
        private Splitter splitter = new Splitter();
        private ListView lvFiles = new ListView();
        private TreeItem mActiveItem;
        private List<FileItem> mlFiles = new List<FileItem>();
        private List<TreeNode> mlSelectedNodes = new List<TreeNode>();
        private int mnSelectedItemsWithData;
        private bool mbShowPathDetailWindow = true;
        private bool mbShowEditControls;
        private bool mbShowFiberItems = true;
        private bool mbCreateGhost;
        private string msInitialPath = string.Empty;

        public event EventHandler<TreeItemEventArgs> NodeSelected;
        public event EventHandler<TreeItemEventArgs> NodeDoubleClicked;
        public event EventHandler<TreeItemEventArgs> FiberItemSelected;
        public event EventHandler<TreeItemEventArgs> NodeEntered;
        public event EventHandler<EventArgs> TreeLoadCompleted;

        public ResultsManager2()
        {
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.BeforeExpand += new TreeViewCancelEventHandler(tree_BeforeExpand);
            tree.AfterSelect += new TreeViewEventHandler(tree_AfterSelect);
            tree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tree_NodeMouseDoubleClick);
            tree.NodeMouseHover += new TreeNodeMouseHoverEventHandler(tree_NodeMouseHover);
            splitter.Dock = DockStyle.Bottom;
            lvFiles.Dock = DockStyle.Bottom;
            lvFiles.Height = 120;
            lvFiles.View = View.Details;
            lvFiles.FullRowSelect = true;
            lvFiles.MultiSelect = false;
            lvFiles.HideSelection = false;
            lvFiles.HeaderStyle = ColumnHeaderStyle.None;
            lvFiles.Columns.Add("File", 400);
            lvFiles.SelectedIndexChanged += new EventHandler(lvFiles_SelectedIndexChanged);
            lvFiles.DoubleClick += new EventHandler(lvFiles_DoubleClick);
            Controls.Add(tree);
            Controls.Add(splitter);
            Controls.Add(lvFiles);
            Size = new Size(250, 300);
        }

        #region Properties

        public bool ShowPathDetailWindow
        {
            get { return mbShowPathDetailWindow; }
            set { mbShowPathDetailWindow = lvFiles.Visible = splitter.Visible = value; }
        }

        public bool ShowEditControls
        {
            get { return mbShowEditControls; }
            set { mbShowEditControls = value; }
        }

        /// <summary>
        /// Off: only folders, jobs, routes and cables are shown (destination pickers).
        /// </summary>
        public bool ShowFiberItems
        {
            get { return mbShowFiberItems; }
            set { mbShowFiberItems = value; }
        }

        public bool CreateGhost
        {
            get { return mbCreateGhost; }
            set { mbCreateGhost = value; }
        }

        public string InitialPath
        {
            get { return msInitialPath; }
            set { msInitialPath = value ?? string.Empty; }
        }

        public TreeItem ActiveItem
        {
            get { return mActiveItem; }
        }

        public List<FileItem> Files
        {
            get { return mlFiles; }
        }

        public List<TreeNode> SelectedNodes
        {
            get { return mlSelectedNodes; }
        }

        /// <summary>Number of selected nodes.</summary>
        public int SelectedItems
        {
            get { return mlSelectedNodes.Count; }
        }

        /// <summary>Number of selected nodes that hold at least one result file.</summary>
        public int SelectedItemsWithData
        {
            get { return mnSelectedItemsWithData; }
        }

        public ResultsTreeView Tree
        {
            get { return tree; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Result files under a node, sorted by type then name, also kept in Files. Drives and
        /// plain folders give none unless bOverrideFolderFilter is set, so a selected folder does
        /// not read a whole disk.
        /// </summary>
        public List<FileItem> GetAllFiles(TreeNode node, bool bOverrideFolderFilter)
        {
            List<FileItem> list = new List<FileItem>();
            TreeItem item = (node == null) ? null : node.Tag as TreeItem;
            if (item != null && !item.IsGhost)
            {
                if (!item.IsDirectory)
                    list.AddRange(item.Files);
                else if (bOverrideFolderFilter || LocationSettings.IsDirectoryJob(item.Type))
                    AddFiles(item.RootFolder, list);
            }
            list.Sort(FileItem.SortTraces);
            mlFiles = list;
            return list;
        }

        private static void AddFiles(string sFolder, List<FileItem> list)
        {
            if (!Directory.Exists(sFolder)) return;
            foreach (string sFile in Directory.GetFiles(sFolder, "*", SearchOption.AllDirectories))
            {
                ResultsItemType type = TreeItem.GetTypeFromFile(sFile);
                if (type != ResultsItemType.None)
                    list.Add(new FileItem(type, sFile));
            }
        }

        public void ReloadTree(bool bForceReload)
        {
            ReloadTree(bForceReload, true);
        }

        /// <summary>
        /// Rebuilds the tree (or keeps it when it is already filled and bForceReload is off), then
        /// opens it at InitialPath, or at the stored LastPath when bSelectLast is set.
        /// </summary>
        public void ReloadTree(bool bForceReload, bool bSelectLast)
        {
            tree.Loading = true;
            tree.BeginUpdate();
            try
            {
                if (bForceReload || tree.Nodes.Count == 0)
                {
                    tree.Nodes.Clear();
                    mlSelectedNodes.Clear();
                    foreach (string sRoot in Path.DirectorySeparatorChar == '\\' ? Environment.GetLogicalDrives() : new string[] { Path.GetPathRoot("/") })
                    {
                        TreeItem item = new TreeItem(sRoot, string.Empty, sRoot, ResultsItemType.Drive);
                        item.Type = ResultsItemType.Drive;
                        item.RootFolder = sRoot;
                        if (item.Display.Length == 0) item.Display = sRoot;
                        tree.Nodes.Add(CreateNode(item));
                    }
                }
                string sPath = msInitialPath;
                if (sPath.Length == 0 && bSelectLast)
                    sPath = SettingsBase.GetItem("LastPath", string.Empty).ToString();
                if (sPath.Length > 0)
                    SelectPath(sPath.Replace('\\', Path.DirectorySeparatorChar));
            }
            finally
            {
                tree.EndUpdate();
                tree.Loading = false;
            }
            if (tree.SelectedNode != null)
                tree.SelectedNode.EnsureVisible();
            if (TreeLoadCompleted != null)
                TreeLoadCompleted(this, EventArgs.Empty);
        }

        /// <summary>
        /// The open type a double-click gives: the viewer for a trace (by mode and direction), the
        /// OLTS editor for an OPM result, and None for folders. A fiber uses its highlighted file,
        /// or its first one.
        /// </summary>
        public static DDOpenType GetOpenType(TreeItem item)
        {
            ResultsItemType type = item.Type;
            if (item.Files.Count > 0 && (item.IsFiber || item.HighlightedItem > 0))
                type = item.Files[(item.HighlightedItem > 0 && item.HighlightedItem <= item.Files.Count) ? item.HighlightedItem - 1 : 0].Type;
            switch (type)
            {
                case ResultsItemType.Trace:
                case ResultsItemType.TraceM:
                case ResultsItemType.TraceBackup:
                    return DDOpenType.OpenTrace;
                case ResultsItemType.TraceAZ:
                    return DDOpenType.OpenTraceSMAZ;
                case ResultsItemType.TraceZA:
                    return DDOpenType.OpenTraceSMZA;
                case ResultsItemType.TraceAZM:
                    return DDOpenType.OpenTraceMMAZ;
                case ResultsItemType.TraceZAM:
                    return DDOpenType.OpenTraceMMZA;
                case ResultsItemType.OPM:
                case ResultsItemType.AT:
                    return DDOpenType.OLTSEdit;
            }
            return DDOpenType.None;
        }

        private TreeNode CreateNode(TreeItem item)
        {
            TreeNode node = new TreeNode(item.Display);
            node.Tag = item;
            if (item.IsGhost)
                node.ForeColor = SystemColors.GrayText;
            else if (item.IsDirectory)
                node.Nodes.Add(DUMMY_NODE);
            return node;
        }

        /// <summary>
        /// Reads a folder node's children once: sub-folders first, then (with ShowFiberItems) its
        /// result files, grouping files of one fiber number under a Fiber node.
        /// </summary>
        private void Populate(TreeNode node)
        {
            TreeItem item = node.Tag as TreeItem;
            if (item == null || item.IsLoaded || !item.IsDirectory) return;
            item.IsLoaded = true;
            node.Nodes.Clear();
            if (item.IsGhost || !Directory.Exists(item.RootFolder)) return;
            try
            {
                string[] dirs = Directory.GetDirectories(item.RootFolder);
                Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
                foreach (string sDir in dirs)
                {
                    if (Path.GetFileName(sDir).StartsWith(".")) continue;
                    TreeItem child = new TreeItem(sDir, string.Empty, string.Empty, ResultsItemType.Folder);
                    if (!child.IsDirectory) child.Type = ResultsItemType.Folder;
                    node.Nodes.Add(CreateNode(child));
                }
                if (!mbShowFiberItems) return;
                string[] files = Directory.GetFiles(item.RootFolder);
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                SortedDictionary<int, TreeItem> fibers = new SortedDictionary<int, TreeItem>();
                List<TreeItem> others = new List<TreeItem>();
                foreach (string sFile in files)
                {
                    int nFiber;
                    ResultsItemType type = TreeItem.GetTypeFromFile(sFile, out nFiber);
                    if (type == ResultsItemType.None) continue;
                    TreeItem child = new TreeItem(item.RootFolder, sFile, string.Empty, type);
                    if (nFiber > 0 && (LocationSettings.IsFileTrace(type) || LocationSettings.IsImage(type) || type == ResultsItemType.TraceBackup))
                    {
                        if (!fibers.ContainsKey(nFiber))
                        {
                            TreeItem fiber = new TreeItem(item.RootFolder, sFile, nFiber.ToString("000"), ResultsItemType.Fiber);
                            fiber.Type = ResultsItemType.Fiber;
                            fiber.FiberNumber = nFiber;
                            fibers.Add(nFiber, fiber);
                        }
                        else
                            fibers[nFiber].AddItem(child);
                    }
                    else
                        others.Add(child);
                }
                foreach (TreeItem fiber in fibers.Values)
                    node.Nodes.Add(CreateNode(fiber));
                foreach (TreeItem other in others)
                    node.Nodes.Add(CreateNode(other));
            }
            catch (Exception ex)
            {
                Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(ex);
            }
        }

        /// <summary>
        /// Opens the tree along a path and selects its deepest node; a file path selects the node
        /// that holds the file, highlighted. Missing parts become ghost nodes when CreateGhost is on.
        /// </summary>
        private void SelectPath(string sPath)
        {
            string sFull;
            try { sFull = Path.GetFullPath(sPath).TrimEnd(Path.DirectorySeparatorChar); }
            catch (Exception) { return; }
            TreeNode current = null;
            foreach (TreeNode root in tree.Nodes)
            {
                string sRoot = ((TreeItem)root.Tag).RootFolder;
                if (sFull.StartsWith(sRoot.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                    current = root;
            }
            if (current == null) return;
            while (true)
            {
                TreeItem item = (TreeItem)current.Tag;
                if (!item.IsDirectory || IsSamePath(item.RootFolder, sFull)) break;
                Populate(current);
                TreeNode next = null;
                foreach (TreeNode child in current.Nodes)
                {
                    TreeItem ci = child.Tag as TreeItem;
                    if (ci == null) continue;
                    if (ci.IsDirectory ? (IsSamePath(ci.RootFolder, sFull) || sFull.StartsWith(ci.RootFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                                       : ci.Files.Exists(delegate(FileItem f) { return IsSamePath(f.FileName, sFull); }))
                    {
                        next = child;
                        if (!ci.IsDirectory)
                            ci.HighlightedItem = ci.Files.FindIndex(delegate(FileItem f) { return IsSamePath(f.FileName, sFull); }) + 1;
                        break;
                    }
                }
                if (next == null && mbCreateGhost)
                {
                    string sRel = sFull.Substring(item.RootFolder.TrimEnd(Path.DirectorySeparatorChar).Length).TrimStart(Path.DirectorySeparatorChar);
                    if (sRel.Length == 0) break;
                    string sGhost = Path.Combine(item.RootFolder, sRel.Split(Path.DirectorySeparatorChar)[0]);
                    TreeItem ghost = new TreeItem(item.RootFolder, Path.GetFileName(sGhost), string.Empty, ResultsItemType.Folder);
                    ghost.Files.Clear();
                    ghost.RootFolder = sGhost;
                    ghost.Type = TreeItem.GetTypeFromFile(sGhost);
                    if (!ghost.IsDirectory) ghost.Type = ResultsItemType.Folder;
                    ghost.Display = ghost.IsSpecialDirectory ? Path.GetFileNameWithoutExtension(sGhost) : Path.GetFileName(sGhost);
                    ghost.IsGhost = true;
                    ghost.IsLoaded = true;
                    next = CreateNode(ghost);
                    current.Nodes.Add(next);
                }
                if (next == null) break;
                current = next;
            }
            TreeNode parent = current.Parent;
            while (parent != null) { parent.Expand(); parent = parent.Parent; }
            tree.SelectedNode = current;
            // Without a window handle the tree raises no AfterSelect.
            if (!tree.IsHandleCreated)
                tree_AfterSelect(tree, new TreeViewEventArgs(current));
        }

        private static bool IsSamePath(string a, string b)
        {
            return string.Equals(a.TrimEnd(Path.DirectorySeparatorChar), b.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        private void FillFileList()
        {
            lvFiles.BeginUpdate();
            lvFiles.Items.Clear();
            foreach (FileItem f in mlFiles)
                lvFiles.Items.Add(new ListViewItem(Path.GetFileName(f.FileName)));
            lvFiles.EndUpdate();
        }

        #endregion

        #region Event handlers

        private void tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Populate(e.Node);
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Ctrl adds the node to the selection; any other selection starts a new one.
            if ((Control.ModifierKeys & Keys.Control) == 0 || tree.Loading)
            {
                foreach (TreeNode n in mlSelectedNodes) n.BackColor = Color.Empty;
                mlSelectedNodes.Clear();
            }
            if (!mlSelectedNodes.Contains(e.Node))
                mlSelectedNodes.Add(e.Node);
            foreach (TreeNode n in mlSelectedNodes)
                if (n != e.Node) n.BackColor = SystemColors.GradientInactiveCaption;
            mnSelectedItemsWithData = 0;
            foreach (TreeNode n in mlSelectedNodes)
                if (GetAllFiles(n, false).Count > 0) mnSelectedItemsWithData++;
            mActiveItem = (TreeItem)e.Node.Tag;
            GetAllFiles(e.Node, false);
            FillFileList();
            if (NodeSelected != null)
                NodeSelected(this, new TreeItemEventArgs(mActiveItem));
        }

        private void tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (NodeDoubleClicked != null && e.Node.Tag is TreeItem)
                NodeDoubleClicked(this, new TreeItemEventArgs((TreeItem)e.Node.Tag));
        }

        private void tree_NodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            if (NodeEntered != null && e.Node.Tag is TreeItem)
                NodeEntered(this, new TreeItemEventArgs((TreeItem)e.Node.Tag));
        }

        /// <summary>
        /// A file picked in the list is highlighted in a file node; in a folder node it is passed
        /// on as an item of its own.
        /// </summary>
        private void lvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mActiveItem == null || lvFiles.SelectedIndices.Count == 0) return;
            int n = lvFiles.SelectedIndices[0];
            if (n >= mlFiles.Count) return;
            TreeItem item = mActiveItem;
            if (!mActiveItem.IsDirectory)
                mActiveItem.HighlightedItem = n + 1;
            else
                item = new TreeItem(Path.GetDirectoryName(mlFiles[n].FileName), mlFiles[n].FileName, string.Empty, mlFiles[n].Type);
            if (FiberItemSelected != null)
                FiberItemSelected(this, new TreeItemEventArgs(item));
        }

        private void lvFiles_DoubleClick(object sender, EventArgs e)
        {
            if (mActiveItem != null && !mActiveItem.IsDirectory && NodeDoubleClicked != null)
                NodeDoubleClicked(this, new TreeItemEventArgs(mActiveItem));
        }

        #endregion
    }
}
