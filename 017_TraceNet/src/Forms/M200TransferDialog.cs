/*
 * Shows the PC's file system and a connected tester's file system side by side, and copies .sor
 * trace files between them over the RAPI link. Each side stores its location as a root (a drive or
 * a device storage root) plus a list of folder names. Every navigation action edits that list and
 * then calls the matching Navigate method, which rebuilds the list view from the path that
 * DesktopFolder or M200Folder composes. Device work follows one pattern: check DevicePresent,
 * Connect, transfer, Disconnect, then refresh the affected pane. Both locations are read from user
 * settings in the constructor and written back when the dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Jalvinor.CF;
using Jalvinor.CF.OTDR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR;

using OpenNETCF.Desktop.Communication;


namespace Trace_Net.Forms
{
    /// <summary>
    /// Drag data between the panes is always a full file path carried as text, taken from the
    /// dragged item's Tag. Each drop handler therefore needs only the source path and the
    /// destination folder.
    /// </summary>
    public class M200TransferDialog : BaseForm
    {
        #region Fields
        /// <summary>
        /// The single device link shared by every handler. Each operation opens and closes its own
        /// connection instead of holding one open.
        /// </summary>
        private RAPI moRapi = new RAPI();
        /// <summary>
        /// The device storage root that the current folder hangs from. It always begins and ends
        /// with a backslash, so folder names can be appended to it directly.
        /// </summary>
        string msM200RootDir = @"\File Storage\Internal\";
        /// <summary>
        /// Folder names below msM200RootDir, outermost first, with no separators. An empty
        /// collection means the root itself.
        /// </summary>
        System.Collections.Specialized.StringCollection moM200SubDir = new StringCollection();
        System.Collections.Specialized.StringCollection moM200History = new StringCollection();

        /// <summary>
        /// The desktop drive, including its trailing backslash, for example "C:\".
        /// </summary>
        string msDesktopCurrentDrive = @"C:\";
        /// <summary>
        /// Folder names below msDesktopCurrentDrive, outermost first. An empty collection means the
        /// drive root.
        /// </summary>
        System.Collections.Specialized.StringCollection moDesktopSubDir = new StringCollection();
        System.Collections.Specialized.StringCollection moDesktopHistory = new StringCollection();
        #endregion
        #region Constructor
        /// <summary>
        /// Wires the connection events, lists the local drives and restores both last locations
        /// from settings. Neither folder is listed until OnLoad runs.
        /// </summary>
        public M200TransferDialog()
        {
            InitializeComponent();
            //Connect to ActiveSync and create event handler for active sync event and add drive letters for M200
            try
            {
                moRapi = new RAPI();
            }
            catch (Exception ex)
            {
                throw new RAPIException(ex);
            }
            moRapi.ActiveSync.Active += new ActiveHandler(ActiveSync_Active);
            moRapi.RAPIConnected += new RAPIConnectedHandler(moRapi_RAPIConnected);
            moRapi.RAPIDisconnected += new RAPIConnectedHandler(moRapi_RAPIDisconnected);
            ListViewItem lvitem;
            foreach (DriveInfo dr in DriveInfo.GetDrives())
            {
                lvitem = new ListViewItem(dr.Name, 2);
                listViewDesktopDrives.Items.Add(lvitem);
            }

            // Saved device paths end in a backslash, so splitting leaves an empty first and last
            // element. Example: "\File Storage\Internal\Traces\Site\" gives ["", "File Storage",
            // "Internal", "Traces", "Site", ""]. Element 1 is neither CF nor USB, so the internal
            // root is used, and elements 3 to Length-2 ("Traces", "Site") become the subfolders.
            string[] lasts = Trace_Net.Properties.Settings.Default.LastM200Directory.Split('\\');
            if (lasts[1] != "CF" && lasts[1] != "USB")
            {
                msM200RootDir = @"\File Storage\Internal\";
                for (int i = 3; i < lasts.Length - 1; i++)
                {
                    moM200SubDir.Add(lasts[i]);
                }
            }
            else
            {
                // Example: "\CF\Jobs\" gives ["", "CF", "Jobs", ""], so the root becomes "\CF\"
                // and only "Jobs" is added, counting from element 2.
                msM200RootDir = @"\" + lasts[1] + @"\";
                for (int i = 2; i < lasts.Length - 1; i++)
                {
                    moM200SubDir.Add(lasts[i]);
                }
            }

            // Example: "C:\Data\Traces\" gives ["C:", "Data", "Traces", ""]. The drive becomes
            // "C:\", and the loop stops before the empty last element.
            string[] lastd = Trace_Net.Properties.Settings.Default.LastDesktopDirectory.Split('\\');
            msDesktopCurrentDrive = lastd[0] + '\\';
            for (int i = 1; i < lastd.Length - 1; i++)
            {
                moDesktopSubDir.Add(lastd[i]);
            }

        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Lists both folders once the controls exist. The device pane stays empty while no device
        /// is present.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            NaviagteToM200Directory();
            NavigateToDesktopDirectory();
        }
        /// <summary>
        /// Saves each location in the backslash-terminated form that the constructor's Length-1
        /// loops expect, so the next opening returns to the same folders. It then drops the device
        /// connection.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            string m200FilePath = msM200RootDir;
            foreach (string dir in moM200SubDir)
            {
                m200FilePath += dir + @"\";
            }
            string desktopFilePath = msDesktopCurrentDrive;
            foreach (string dir in moDesktopSubDir)
            {
                desktopFilePath += dir + @"\";
            }
            Trace_Net.Properties.Settings.Default.LastDesktopDirectory = desktopFilePath;
            Trace_Net.Properties.Settings.Default.LastM200Directory = m200FilePath;
            Trace_Net.Properties.Settings.Default.Save();
			moRapi.Disconnect();
        }

        /// <summary>
        /// Relists the device pane when a sync session becomes active, because listing does nothing
        /// while no device is present.
        /// </summary>
        void ActiveSync_Active()
        {
            if (moRapi.DevicePresent)
            {
                lblStatus.Text = Trace_Net.Properties.Resources.Msg_M200Transfer_DeviceConnected;
                NaviagteToM200Directory();
            }
        }
        /// <summary>
        /// Connection events can arrive off the UI thread, so the control change is marshalled
        /// through Invoke when required. The device drive list is enabled only while connected, and
        /// moRapi_RAPIDisconnected reverses this the same way.
        /// </summary>
        void moRapi_RAPIConnected()
        {
            if (InvokeRequired)
            {
                MethodInvoker del = new MethodInvoker(
                    delegate()
                    {
                        listViewM200Drives.Enabled = true;
                    });
                Invoke(del);
            }
            else
            {
                listViewM200Drives.Enabled = true;
            }
        }
        void moRapi_RAPIDisconnected()
        {
            if (InvokeRequired)
            {
                MethodInvoker del = new MethodInvoker(
                    delegate()
                    {
                        listViewM200Drives.Enabled = false;
                    });
                Invoke(del);
            }
            else
            {
                listViewM200Drives.Enabled = false;
            }
        }
        /// <summary>
        /// Copies a dragged desktop trace, whose full path arrives as text, into the current device
        /// folder or into the item under the drop point, then relists the device pane.
        /// </summary>
        private void listViewM200_DragDrop(object sender, DragEventArgs e)
        {
            progressStatus.Visible = true;
            if (moRapi.DevicePresent)
            {
                moRapi.Connect(false);
                // RectangleToScreen of an empty rectangle gives the control's screen origin.
                // Subtracting it turns the screen-based drop coordinates into client coordinates
                // for GetItemAt.
                Rectangle lvr = listViewM200.RectangleToScreen(new Rectangle());
                ListViewItem target = listViewM200.GetItemAt(e.X - lvr.X, e.Y - lvr.Y);
                try
                {
                    FileInfo fi = new FileInfo(e.Data.GetData(DataFormats.Text) as string);
                    lblStatus.Text = string.Format(Trace_Net.Properties.Resources.Message_ProcessingFile, fi.Name);
                    // When the hit test finds no item, target is null and target.Text throws. The
                    // catch below then copies into the current folder, but only if no file of that
                    // name already exists there; the branch above has no such check.
                    moRapi.CopyFileToDevice(fi.FullName, M200Folder + target.Text + "\\" + fi.Name);
                }
                catch (NullReferenceException)
                {
                    //File was not dragged into a folder
                    FileInfo fi = new FileInfo(e.Data.GetData(DataFormats.Text) as string);
                    //Confirm file doesn't exist
                    if (moRapi.DeviceFileExists(M200Folder + fi.Name) == false)
                    {
                        moRapi.CopyFileToDevice(fi.FullName, M200Folder + fi.Name);
                    }
                }
                // Closes this connection before relisting, because NaviagteToM200Directory opens
                // and closes its own.
                moRapi.Disconnect();
                NaviagteToM200Directory();
                lblStatus.Text = Trace_Net.Properties.Resources.Message_Ready;
                progressStatus.Visible = false;
            }
        }
        /// <summary>
        /// Copies a dragged device trace to the desktop, into the subfolder under the drop point if
        /// there is one, otherwise into the current folder. The device file name is kept, and the
        /// true argument overwrites an existing local file.
        /// </summary>
        private void listViewDesktop_DragDrop(object sender, DragEventArgs e)
        {
            if (moRapi.DevicePresent)
            {
                Rectangle lvr = listViewDesktop.RectangleToScreen(new Rectangle());
                ListViewItem target = listViewDesktop.GetItemAt(e.X - lvr.X, e.Y - lvr.Y);

                string srcfile = (string)e.Data.GetData(DataFormats.Text);
                // Example: "\CF\Jobs\a.sor" splits into ["", "CF", "Jobs", "a.sor"], so filename
                // is "a.sor".
                string[] paths = srcfile.Split('\\');
                string filename = paths[paths.Length - 1];
                moRapi.Connect(false);
                if (target != null)
                {
                    moRapi.CopyFileFromDevice(DesktopFolder + target.Text + "\\" + filename, srcfile, true);
                }
                else
                {
                    moRapi.CopyFileFromDevice(DesktopFolder + filename, srcfile, true);
                }
                moRapi.Disconnect();
                NavigateToDesktopDirectory();
            }
        }
        /// <summary>
        /// Accepts only text data, which is how both panes carry a file path. Any other drag gets
        /// no drop effect.
        /// </summary>
        private void listViewM200_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        private void listViewDesktop_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Starts a copy drag carrying the item's device path. Folders never qualify, because only
        /// trace items are placed in grpTraces and given a string Tag.
        /// </summary>
        private void listViewM200_ItemDrag(object sender, ItemDragEventArgs e)
        {
            foreach (ListViewItem item in listViewM200.SelectedItems)
            {
                if (item.Group.Name == "grpTraces" && item.Tag is string)
                {
                    listViewM200.DoDragDrop(item.Tag as string, DragDropEffects.Copy);
                }
            }
        }
        /// <summary>
        /// Opening a folder item appends its name and relists. Items with no group are ignored.
        /// </summary>
        private void listViewDesktop_DoubleClick(object sender, EventArgs e)
        {
            foreach (ListViewItem lvItem in listViewDesktop.SelectedItems)
            {
                if (lvItem.Group != null && lvItem.Group.Name == "grpFolders")
                {
                    moDesktopSubDir.Add(lvItem.Text);
                    NavigateToDesktopDirectory();
                }
            }
        }
        private void listViewDesktop_ItemDrag(object sender, ItemDragEventArgs e)
        {
            foreach (ListViewItem lvitem in listViewDesktop.SelectedItems)
            {
                if (lvitem.Group.Name == "grpTraces" && lvitem.Tag is string)
                {
                    listViewDesktop.DoDragDrop(lvitem.Tag as string, DragDropEffects.Copy);
                }
            }
        }
        /// <summary>
        /// Moves one level up on the device by dropping the last folder name. At the root nothing
        /// changes.
        /// </summary>
        private void upToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (moM200SubDir.Count > 0)
            {
                moM200SubDir.RemoveAt(moM200SubDir.Count - 1);
                NaviagteToM200Directory();
            }
        }
        private void upToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (moDesktopSubDir.Count > 0)
            {
                moDesktopSubDir.RemoveAt(moDesktopSubDir.Count - 1);
                NavigateToDesktopDirectory();
            }
        }
        private void listViewDesktop_ItemActivate(object sender, EventArgs e)
        {

            foreach (ListViewItem item in listViewDesktop.SelectedItems)
            {
                if (item.Group.Name == "grpFolders")
                {
                    moDesktopSubDir.Add(item.Text);
                    NavigateToDesktopDirectory();
                }
            }
        }
        /// <summary>
        /// Switching device storage always resets to that storage's root. "CF" and "USB" map to
        /// their own roots, and any other text maps to internal storage. On deselection
        /// SelectedItems is empty, so nothing changes.
        /// </summary>
        private void listViewM200Drives_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem lvitem in listViewM200Drives.SelectedItems)
            {
                moM200SubDir.Clear();
                if (lvitem.Text == "CF")
                {
                    msM200RootDir = @"\CF\";
                }
                else if (lvitem.Text == "USB")
                {
                    msM200RootDir = @"\USB\";
                }
                else
                {
                    msM200RootDir = @"\File Storage\Internal\";
                }
                NaviagteToM200Directory();
            }
        }
        /// <summary>
        /// Unlike the device side, this clears the subfolders and relists even on a deselection,
        /// keeping the previous drive. DriveInfo names end in a backslash, so the item text works
        /// directly as the path root.
        /// </summary>
        private void listViewDesktopDrives_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewDesktopDrives.Items.Count > 0)
            {
                moDesktopSubDir.Clear();
                foreach (ListViewItem lvitem in listViewDesktopDrives.SelectedItems)
                {
                    msDesktopCurrentDrive = lvitem.Text;
                }
                NavigateToDesktopDirectory();
            }
        }
        private void listViewM200_DoubleClick(object sender, EventArgs e)
        {
            
            foreach (ListViewItem lvItem in listViewM200.SelectedItems)
            {
                if (lvItem.Group != null && lvItem.Group.Name == "grpFolders")
                {
                    moM200SubDir.Add(lvItem.Text);
                    NaviagteToM200Directory();
                }
            }
        }

        
        private void listViewDesktop_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                foreach (ListViewItem lvitem in listViewDesktop.SelectedItems)
                {
                    if (lvitem.Group.Name == "grpTraces" && lvitem.Tag is string)
                    {
                        listViewDesktop.DoDragDrop(lvitem.Tag as string, DragDropEffects.Copy);
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                //Query what was right clicked
                ListViewItem selectedItem = listViewDesktop.GetItemAt(e.X, e.Y);

            }
        }
        private void toolStripDesktopUp_Click(object sender, EventArgs e)
        {
            if (moDesktopSubDir.Count > 0)
            {
                moDesktopSubDir.RemoveAt(moDesktopSubDir.Count - 1);
            }
        }
        #endregion

        /// <summary>
        /// Composes the current desktop folder as the drive followed by each subfolder and a
        /// backslash. For example, "C:\" with ["Data", "Traces"] gives "C:\Data\Traces\", so
        /// callers can append a file name directly.
        /// </summary>
        internal string DesktopFolder
        {
            get
            {
                string path = msDesktopCurrentDrive;
                foreach (string p in moDesktopSubDir)
                {
                    path += p + @"\";
                }
                return path;
            }
        }
        /// <summary>
        /// Composes the device folder the same way. For example, "\CF\" with ["Jobs"] gives
        /// "\CF\Jobs\". It is used for listing, for drops and for each trace item's Tag.
        /// </summary>
        internal string M200Folder
        {

            get
            {
                string path = msM200RootDir;
                foreach (string p in moM200SubDir)
                {
                    path = path + p + @"\";
                }
                return path;
            }
        }

        /// <summary>
        /// Relists the device pane: folders first into Groups[0], then *.sor files into Groups[1],
        /// with each trace tagged with its full device path. Other handlers test group names, so
        /// Groups[0] and Groups[1] must be the folder and trace groups, in that order. With no
        /// device present, the old list stays in place.
        /// </summary>
        private void NaviagteToM200Directory()
        {
            if (moRapi.DevicePresent)
            {
                moRapi.Connect(false);
                if (moM200SubDir.Count == 0)
                {
                    toolStripM200Up.Enabled = false;
                }
                else
                {
                    toolStripM200Up.Enabled = true;
                }

                moM200History.Add(moM200SubDir.ToString());

                string TempFolder = System.IO.Path.GetTempPath();

                listViewM200.Items.Clear();
                ArrayList rapiflsd = moRapi.GetSubDirectories(M200Folder + "*.*");
                ListViewItem lvItem;
                foreach (FileInformation fi in rapiflsd)
                {
                    lvItem = new ListViewItem(fi.FileName, 0, listViewM200.Groups[0]);
                    lvItem.Name = fi.FileName;
                    listViewM200.Items.Add(lvItem);
                }

                // Only trace files are listed. The progress bar advances once per file and is
                // reset afterwards.
                ArrayList flist = moRapi.GetFiles(M200Folder + @"*.sor");

                lblStatus.Text = Trace_Net.Properties.Resources.M200Transfer_Status_Downloading;
                progressStatus.Maximum = flist.Count;
                foreach (FileInformation fi in flist)
                {
                    lvItem = new ListViewItem(fi.FileName, 1, listViewM200.Groups[1]);
                    // Name keeps the on-device file name, so a rename can still find the old name
                    // after the label text has changed.
                    lvItem.Name = fi.FileName;
                    lvItem.Tag = M200Folder + fi.FileName;


                    listViewM200.Items.Add(lvItem);
                    progressStatus.PerformStep();
                }
                lblStatus.Text = Trace_Net.Properties.Resources.M200Transfer_Status_Complete;
                progressStatus.Value = progressStatus.Minimum;
                moRapi.Disconnect();
            }
        }

        /// <summary>
        /// Relists the desktop pane from DesktopFolder: subfolders, then *.sor files tagged with
        /// their full path, with groups looked up by name. A missing folder leaves the list empty.
        /// </summary>
        private void NavigateToDesktopDirectory()
        {
            if (moDesktopSubDir.Count == 0)
            {
                toolStripDesktopUp.Enabled = false;
            }
            else
            {
                toolStripDesktopUp.Enabled = true;
            }

            listViewDesktop.Items.Clear();
            DirectoryInfo di = new DirectoryInfo(DesktopFolder);

            if (di.Exists)
            {
                ListViewItem lvItem;
                foreach (DirectoryInfo diChild in di.GetDirectories())
                {
                    lvItem = new ListViewItem(diChild.Name, 0, listViewDesktop.Groups["grpFolders"]);
                    listViewDesktop.Items.Add(lvItem);
                }

                foreach (FileInfo fi in di.GetFiles("*.sor"))
                {
                    lvItem = new ListViewItem(fi.Name, 1, listViewDesktop.Groups["grpTraces"]);
                    lvItem.Tag = fi.FullName;
                    listViewDesktop.Items.Add(lvItem);
                }
            }
        }

        private void toolStripDesktopUp_Click_1(object sender, EventArgs e)
        {
            if (moDesktopSubDir.Count > 0)
            {
                moDesktopSubDir.RemoveAt(moDesktopSubDir.Count - 1);
                NavigateToDesktopDirectory();
            }
        }

        private void toolStripM200Up_Click(object sender, EventArgs e)
        {
            if (moM200SubDir.Count > 0)
            {
                moM200SubDir.RemoveAt(moM200SubDir.Count - 1);
                NaviagteToM200Directory();
            }
        }

        /// <summary>
        /// Renames a device file or folder after an in-place label edit. The old name comes from
        /// the item's Name, because the item text already holds the new label. e.Label is null when
        /// the edit is cancelled, and then only the relist happens. The relist also gives the
        /// renamed item its new Name and Tag.
        /// </summary>
        private void listViewM200_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            //Get path to file
            moRapi.Connect(false);
            string m200FilePath = msM200RootDir;
            foreach (string dir in moM200SubDir)
            {
                m200FilePath += dir + @"\";
            }
            if (e.Label != null)
            {
                moRapi.MoveDeviceFile(m200FilePath + listViewM200.Items[e.Item].Name, m200FilePath + e.Label);
            }
            moRapi.Disconnect();
            NaviagteToM200Directory();
        }

        /// <summary>
        /// Puts each selected device item into label-edit mode; listViewM200_AfterLabelEdit
        /// performs the actual rename.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewM200.SelectedItems)
            {
                item.BeginEdit();
            }
        }

        /// <summary>
        /// Previews a single selected device trace: it copies the file to the temp folder under its
        /// own name, opens it into previewM200, then deletes the temp copy. With several items
        /// selected, the previous preview is left as it is. Any exception, for example from a
        /// folder item whose Tag is null, is logged instead of leaving the event.
        /// </summary>
        private void listViewM200_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                if (listViewM200.SelectedItems.Count == 1)
                {
                    previewM200.Traces.Clear();
                    
                    foreach (ListViewItem item in listViewM200.SelectedItems)
                    {
                        string[] parts = (item.Tag as string).Split('\\');
                        string destfile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), parts[parts.Length - 1]);
                        moRapi.Connect(false, 2000);
                        moRapi.CopyFileFromDevice(destfile, item.Tag as string, true);
                        if (System.IO.File.Exists(destfile))
                        {
                            // Add returns the new trace's index, which is made active so that the
                            // pane shows it.
                            previewM200.Traces.ActiveTraceIndex = previewM200.Traces.Add(General.OpenFile(destfile, true));
                        }

                        moRapi.Disconnect();

                        System.IO.File.Delete(destfile);

                    }
                    previewM200.UpdateData();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
            }
        }

        /// <summary>
        /// Previews a single selected desktop trace straight from its path. Folder items have no
        /// Tag, and File.Exists returns false for null, so selecting a folder just clears the
        /// preview.
        /// </summary>
        private void listViewDesktop_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (listViewDesktop.SelectedItems.Count == 1)
                {
                    previewDesktop.Traces.Clear();
                    foreach (ListViewItem item in listViewDesktop.SelectedItems)
                    {
                        if (System.IO.File.Exists(item.Tag as string))
                        {
                            previewDesktop.Traces.ActiveTraceIndex = previewDesktop.Traces.Add(General.OpenFile(item.Tag as string, true));
                        }
                    }
                    previewDesktop.UpdateData();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Log(ex);
            }

        }

        #region Designer
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imgMainList;
        private System.Windows.Forms.Panel pnlDesktop;
        private System.Windows.Forms.ToolStrip toolStripDektop;
        private System.Windows.Forms.ToolStripButton toolStripDesktopUp;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Panel pnlDesktopFileSystem;
        private System.Windows.Forms.ListView listViewDesktopDrives;
        private System.Windows.Forms.Label lblDesktop;
        private System.Windows.Forms.ListView listViewDesktop;
        private System.Windows.Forms.Panel pnlDesktopPreview;
        private System.Windows.Forms.ToolStrip toolStripM200;
        private System.Windows.Forms.ToolStripButton toolStripM200Up;
        private System.Windows.Forms.Panel pnlM200Preview;
        private System.Windows.Forms.Panel pnlM200FileSystem;
        private System.Windows.Forms.ListView listViewM200;
        private System.Windows.Forms.Label lblM200;
        private System.Windows.Forms.ListView listViewM200Drives;
        private System.Windows.Forms.Panel pnlM200;
        private System.Windows.Forms.ImageList imgSmallList;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripProgressBar progressStatus;
        private CMiniInfoPane previewDesktop;
        private CMiniInfoPane previewM200;

        /// <summary>
        /// components owns the two image lists, so disposing it frees them along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both panes. The three device drive items come from the form's resources, so the
        /// "CF" and "USB" texts that the handlers compare against are defined there. The list groups
        /// take their "grpFolders" and "grpTraces" names here and only their headers from the
        /// resources (Mono 6.8 gives a deserialized empty group no Items). The up buttons are wired to
        /// toolStripDesktopUp_Click_1 and toolStripM200Up_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(M200TransferDialog));
            this.imgMainList = new System.Windows.Forms.ImageList(this.components);
            this.pnlDesktop = new System.Windows.Forms.Panel();
            this.pnlDesktopFileSystem = new System.Windows.Forms.Panel();
            this.listViewDesktopDrives = new System.Windows.Forms.ListView();
            this.lblDesktop = new System.Windows.Forms.Label();
            this.listViewDesktop = new System.Windows.Forms.ListView();
            this.pnlDesktopPreview = new System.Windows.Forms.Panel();
            this.previewDesktop = new CMiniInfoPane();
            this.toolStripDektop = new System.Windows.Forms.ToolStrip();
            this.toolStripDesktopUp = new System.Windows.Forms.ToolStripButton();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.toolStripM200 = new System.Windows.Forms.ToolStrip();
            this.toolStripM200Up = new System.Windows.Forms.ToolStripButton();
            this.pnlM200Preview = new System.Windows.Forms.Panel();
            this.previewM200 = new CMiniInfoPane();
            this.pnlM200FileSystem = new System.Windows.Forms.Panel();
            this.listViewM200 = new System.Windows.Forms.ListView();
            this.imgSmallList = new System.Windows.Forms.ImageList(this.components);
            this.lblM200 = new System.Windows.Forms.Label();
            this.listViewM200Drives = new System.Windows.Forms.ListView();
            this.pnlM200 = new System.Windows.Forms.Panel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressStatus = new System.Windows.Forms.ToolStripProgressBar();
            this.pnlDesktop.SuspendLayout();
            this.pnlDesktopFileSystem.SuspendLayout();
            this.pnlDesktopPreview.SuspendLayout();
            this.toolStripDektop.SuspendLayout();
            this.toolStripM200.SuspendLayout();
            this.pnlM200Preview.SuspendLayout();
            this.pnlM200FileSystem.SuspendLayout();
            this.pnlM200.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgMainList
            // 
            this.imgMainList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgMainList.ImageStream")));
            this.imgMainList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgMainList.Images.SetKeyName(0, "");
            this.imgMainList.Images.SetKeyName(1, "Trace.gif");
            this.imgMainList.Images.SetKeyName(2, "DriveIcon.gif");
            // 
            // pnlDesktop
            // 
            this.pnlDesktop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlDesktop.Controls.Add(this.pnlDesktopFileSystem);
            this.pnlDesktop.Controls.Add(this.pnlDesktopPreview);
            this.pnlDesktop.Controls.Add(this.toolStripDektop);
            resources.ApplyResources(this.pnlDesktop, "pnlDesktop");
            this.pnlDesktop.Name = "pnlDesktop";
            // 
            // pnlDesktopFileSystem
            // 
            this.pnlDesktopFileSystem.Controls.Add(this.listViewDesktopDrives);
            this.pnlDesktopFileSystem.Controls.Add(this.lblDesktop);
            this.pnlDesktopFileSystem.Controls.Add(this.listViewDesktop);
            resources.ApplyResources(this.pnlDesktopFileSystem, "pnlDesktopFileSystem");
            this.pnlDesktopFileSystem.Name = "pnlDesktopFileSystem";
            // 
            // listViewDesktopDrives
            // 
            resources.ApplyResources(this.listViewDesktopDrives, "listViewDesktopDrives");
            this.listViewDesktopDrives.LargeImageList = this.imgMainList;
            this.listViewDesktopDrives.MultiSelect = false;
            this.listViewDesktopDrives.Name = "listViewDesktopDrives";
            this.listViewDesktopDrives.UseCompatibleStateImageBehavior = false;
            this.listViewDesktopDrives.SelectedIndexChanged += new System.EventHandler(this.listViewDesktopDrives_SelectedIndexChanged);
            // 
            // lblDesktop
            // 
            resources.ApplyResources(this.lblDesktop, "lblDesktop");
            this.lblDesktop.Name = "lblDesktop";
            // 
            // listViewDesktop
            // 
            this.listViewDesktop.AllowDrop = true;
            resources.ApplyResources(this.listViewDesktop, "listViewDesktop");
            this.listViewDesktop.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("grpFolders", resources.GetString("listViewDesktop.Groups")),
            new System.Windows.Forms.ListViewGroup("grpTraces", resources.GetString("listViewDesktop.Groups1")),
            new System.Windows.Forms.ListViewGroup("grpOther", resources.GetString("listViewDesktop.Groups2"))});
            this.listViewDesktop.LargeImageList = this.imgMainList;
            this.listViewDesktop.Name = "listViewDesktop";
            this.listViewDesktop.UseCompatibleStateImageBehavior = false;
            this.listViewDesktop.SelectedIndexChanged += new System.EventHandler(this.listViewDesktop_SelectedIndexChanged);
            this.listViewDesktop.DoubleClick += new System.EventHandler(this.listViewDesktop_DoubleClick);
            this.listViewDesktop.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewDesktop_DragDrop);
            this.listViewDesktop.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewDesktop_DragEnter);
            this.listViewDesktop.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewDesktop_ItemDrag);
            // 
            // pnlDesktopPreview
            // 
            this.pnlDesktopPreview.Controls.Add(this.previewDesktop);
            resources.ApplyResources(this.pnlDesktopPreview, "pnlDesktopPreview");
            this.pnlDesktopPreview.Name = "pnlDesktopPreview";
            // 
            // previewDesktop
            // 
            resources.ApplyResources(this.previewDesktop, "previewDesktop");
            this.previewDesktop.Name = "previewDesktop";
            // 
            // toolStripDektop
            // 
            this.toolStripDektop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripDektop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDesktopUp});
            resources.ApplyResources(this.toolStripDektop, "toolStripDektop");
            this.toolStripDektop.Name = "toolStripDektop";
            this.toolStripDektop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripDesktopUp
            // 
            this.toolStripDesktopUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripDesktopUp, "toolStripDesktopUp");
            this.toolStripDesktopUp.Image = Trace_Net.Properties.Resources.GoToParentFolderHS;
            this.toolStripDesktopUp.Name = "toolStripDesktopUp";
            this.toolStripDesktopUp.Click += new System.EventHandler(this.toolStripDesktopUp_Click_1);
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // toolStripM200
            // 
            this.toolStripM200.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripM200.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripM200Up});
            resources.ApplyResources(this.toolStripM200, "toolStripM200");
            this.toolStripM200.Name = "toolStripM200";
            this.toolStripM200.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripM200Up
            // 
            this.toolStripM200Up.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripM200Up, "toolStripM200Up");
            this.toolStripM200Up.Image = Trace_Net.Properties.Resources.GoToParentFolderHS;
            this.toolStripM200Up.Name = "toolStripM200Up";
            this.toolStripM200Up.Click += new System.EventHandler(this.toolStripM200Up_Click);
            // 
            // pnlM200Preview
            // 
            this.pnlM200Preview.Controls.Add(this.previewM200);
            resources.ApplyResources(this.pnlM200Preview, "pnlM200Preview");
            this.pnlM200Preview.Name = "pnlM200Preview";
            // 
            // previewM200
            // 
            resources.ApplyResources(this.previewM200, "previewM200");
            this.previewM200.Name = "previewM200";
            // 
            // pnlM200FileSystem
            // 
            this.pnlM200FileSystem.Controls.Add(this.listViewM200);
            this.pnlM200FileSystem.Controls.Add(this.lblM200);
            this.pnlM200FileSystem.Controls.Add(this.listViewM200Drives);
            resources.ApplyResources(this.pnlM200FileSystem, "pnlM200FileSystem");
            this.pnlM200FileSystem.Name = "pnlM200FileSystem";
            // 
            // listViewM200
            // 
            this.listViewM200.AllowDrop = true;
            resources.ApplyResources(this.listViewM200, "listViewM200");
            this.listViewM200.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("grpFolders", resources.GetString("listViewM200.Groups")),
            new System.Windows.Forms.ListViewGroup("grpTraces", resources.GetString("listViewM200.Groups1"))});
            this.listViewM200.LabelEdit = true;
            this.listViewM200.LargeImageList = this.imgMainList;
            this.listViewM200.Name = "listViewM200";
            this.listViewM200.SmallImageList = this.imgSmallList;
            this.listViewM200.UseCompatibleStateImageBehavior = false;
            this.listViewM200.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewM200_AfterLabelEdit);
            this.listViewM200.SelectedIndexChanged += new System.EventHandler(this.listViewM200_SelectedIndexChanged);
            this.listViewM200.DoubleClick += new System.EventHandler(this.listViewM200_DoubleClick);
            this.listViewM200.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewM200_DragDrop);
            this.listViewM200.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewM200_DragEnter);
            this.listViewM200.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewM200_ItemDrag);
            // 
            // imgSmallList
            // 
            this.imgSmallList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgSmallList.ImageStream")));
            this.imgSmallList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgSmallList.Images.SetKeyName(0, "App.ico");
            this.imgSmallList.Images.SetKeyName(1, "folderopen.ico");
            // 
            // lblM200
            // 
            resources.ApplyResources(this.lblM200, "lblM200");
            this.lblM200.Name = "lblM200";
            // 
            // listViewM200Drives
            // 
            resources.ApplyResources(this.listViewM200Drives, "listViewM200Drives");
            this.listViewM200Drives.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewM200Drives.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewM200Drives.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewM200Drives.Items2")))});
            this.listViewM200Drives.LargeImageList = this.imgMainList;
            this.listViewM200Drives.Name = "listViewM200Drives";
            this.listViewM200Drives.UseCompatibleStateImageBehavior = false;
            this.listViewM200Drives.SelectedIndexChanged += new System.EventHandler(this.listViewM200Drives_SelectedIndexChanged);
            // 
            // pnlM200
            // 
            this.pnlM200.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlM200.Controls.Add(this.pnlM200FileSystem);
            this.pnlM200.Controls.Add(this.pnlM200Preview);
            this.pnlM200.Controls.Add(this.toolStripM200);
            resources.ApplyResources(this.pnlM200, "pnlM200");
            this.pnlM200.Name = "pnlM200";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.progressStatus});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Spring = true;
            // 
            // progressStatus
            // 
            this.progressStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.progressStatus.Name = "progressStatus";
            resources.ApplyResources(this.progressStatus, "progressStatus");
            // 
            // M200TransferDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlM200);
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.pnlDesktop);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.Name = "M200TransferDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.pnlDesktop.ResumeLayout(false);
            this.pnlDesktop.PerformLayout();
            this.pnlDesktopFileSystem.ResumeLayout(false);
            this.pnlDesktopFileSystem.PerformLayout();
            this.pnlDesktopPreview.ResumeLayout(false);
            this.toolStripDektop.ResumeLayout(false);
            this.toolStripDektop.PerformLayout();
            this.toolStripM200.ResumeLayout(false);
            this.toolStripM200.PerformLayout();
            this.pnlM200Preview.ResumeLayout(false);
            this.pnlM200FileSystem.ResumeLayout(false);
            this.pnlM200FileSystem.PerformLayout();
            this.pnlM200.ResumeLayout(false);
            this.pnlM200.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
