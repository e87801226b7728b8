/*
 * Open-file dialog with a preview area: a folder list on the left, the caller's preview panel on
 * the right. Each file the user highlights is reported through SelectionChanged so the caller can
 * show it. Written in managed code so that it runs where the common dialog hook does not.
 * The filter is given the common-dialog way: "Name\0*.a;*.b\0Name2\0*.c\0\0".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Trace_Net.Forms
{
    /// <summary>
    /// Holds the settings given to its constructor and, on each Show, builds a new modal Form,
    /// fills it and runs it. Navigation through the Up button, Enter in the folder box, activating
    /// a folder entry, or typing a folder name changes msDirectory and calls FillList to rebuild
    /// the list. Accept turns the typed or selected name into a path, then either navigates, warns,
    /// or stores SelectedPath and closes the form with OK. The caller's preview panel is docked
    /// into the form while it runs and removed before the form is disposed.
    /// </summary>
    public class OpenFileDialogBase
    {
        /// <summary>
        /// Receives the Tag of the highlighted entry, which is the full path of either a file or a
        /// folder.
        /// </summary>
        public delegate void SelectionChangedHandler(string path);

        public event SelectionChangedHandler SelectionChanged;

        private readonly IntPtr mOwner;
        private readonly string msTitle;
        private readonly string msDefExt;
        private readonly string msFileName;
        private readonly Control mPreview;
        private readonly List<KeyValuePair<string, string>> mFilters = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// The current folder. It persists across calls to Show, so a second Show opens where the
        /// last one stopped.
        /// </summary>
        private string msDirectory;
        /// <summary>
        /// Stays null until Accept finds an existing file.
        /// </summary>
        private string msSelectedPath;

        private Form mForm;
        private TextBox txtFolder;
        private ListView listFiles;
        private TextBox txtFileName;
        private ComboBox cmbFilter;

        public OpenFileDialogBase(IntPtr owner, string title, string initialDir, string defExt, string fileName, string filter, Control previewPanel)
        {
            mOwner = owner;
            msTitle = title;
            // A missing or null start folder falls back to the user's Personal folder.
            msDirectory = Directory.Exists(initialDir) ? initialDir : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            msDefExt = defExt;
            msFileName = fileName;
            mPreview = previewPanel;
            // Entries are read as name/pattern pairs. For example, "A\0*.x;*.y\0B\0*.z\0\0" splits
            // into A, *.x;*.y, B, *.z, "", "". Pairs start at i = 0 and i = 2, and at i = 4 the
            // name is empty, so that entry is skipped.
            string[] asParts = (filter ?? string.Empty).Split('\0');
            for (int i = 0; i + 1 < asParts.Length; i += 2)
            {
                if (asParts[i].Length > 0)
                    mFilters.Add(new KeyValuePair<string, string>(asParts[i], asParts[i + 1]));
            }
            // With no usable filter, every file is listed.
            if (mFilters.Count == 0)
                mFilters.Add(new KeyValuePair<string, string>("*.*", "*.*"));
        }

        /// <summary>Full path of the file chosen; set when Show returns true.</summary>
        public string SelectedPath
        {
            get { return msSelectedPath; }
        }

        /// <summary>Shows the dialog modally; true when the user opened a file.</summary>
        public bool Show()
        {
            // The using block disposes the form, and every control still on it, when Show returns.
            using (mForm = new Form())
            {
                BuildForm();
                FillList();
                // If the handle does not belong to a Windows Forms control, FromHandle yields null
                // and the dialog is shown without an owner.
                Control owner = mOwner == IntPtr.Zero ? null : Control.FromHandle(mOwner);
                bool bOK = (owner != null ? mForm.ShowDialog(owner) : mForm.ShowDialog()) == DialogResult.OK;
                // The preview panel belongs to the caller. Removing it here keeps it out of the
                // form's disposal so it can be used again.
                if (mPreview != null)
                    mForm.Controls.Remove(mPreview);
                return bOK;
            }
        }

        private void BuildForm()
        {
            mForm.Text = msTitle;
            mForm.StartPosition = FormStartPosition.CenterParent;
            mForm.ShowInTaskbar = false;
            mForm.MinimizeBox = false;
            mForm.ClientSize = new Size(820, 460);

            Panel pnlTop = new Panel();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 34;
            Button btnUp = new Button();
            btnUp.Text = "Up";
            btnUp.SetBounds(6, 5, 50, 24);
            // At a root folder GetParent returns null and the folder does not change.
            btnUp.Click += delegate { DirectoryInfo parent = Directory.GetParent(msDirectory); if (parent != null) { msDirectory = parent.FullName; FillList(); } };
            txtFolder = new TextBox();
            txtFolder.Name = "txtFolder";
            txtFolder.SetBounds(62, 6, 740, 22);
            txtFolder.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            // Only a path that exists as a folder is taken; any other text in the box is ignored.
            txtFolder.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter && Directory.Exists(txtFolder.Text)) { msDirectory = txtFolder.Text; FillList(); e.SuppressKeyPress = true; } };
            pnlTop.Controls.Add(btnUp);
            pnlTop.Controls.Add(txtFolder);

            Panel pnlBottom = new Panel();
            pnlBottom.Dock = DockStyle.Bottom;
            pnlBottom.Height = 70;
            Label lblName = new Label();
            lblName.Text = "File name:";
            lblName.SetBounds(6, 9, 80, 20);
            txtFileName = new TextBox();
            txtFileName.Name = "txtFileName";
            txtFileName.SetBounds(90, 6, 520, 22);
            txtFileName.Text = msFileName;
            Label lblType = new Label();
            lblType.Text = "Files of type:";
            lblType.SetBounds(6, 39, 80, 20);
            cmbFilter = new ComboBox();
            cmbFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFilter.SetBounds(90, 36, 520, 22);
            foreach (KeyValuePair<string, string> filter in mFilters)
                cmbFilter.Items.Add(filter.Key);
            // The first filter is active at start. Changing the filter refills the list in the
            // same folder.
            cmbFilter.SelectedIndex = 0;
            cmbFilter.SelectedIndexChanged += delegate { FillList(); };
            Button btnOpen = new Button();
            btnOpen.Text = "Open";
            btnOpen.SetBounds(640, 5, 80, 26);
            btnOpen.Click += delegate { Accept(); };
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(640, 36, 80, 26);
            pnlBottom.Controls.AddRange(new Control[] { lblName, txtFileName, lblType, cmbFilter, btnOpen, btnCancel });
            mForm.AcceptButton = btnOpen;
            mForm.CancelButton = btnCancel;

            listFiles = new ListView();
            listFiles.Dock = DockStyle.Fill;
            listFiles.View = View.Details;
            listFiles.FullRowSelect = true;
            listFiles.MultiSelect = false;
            listFiles.HideSelection = false;
            listFiles.Columns.Add("Name", 260);
            listFiles.Columns.Add("Modified", 140);
            listFiles.SelectedIndexChanged += new EventHandler(listFiles_SelectedIndexChanged);
            // Double-clicking an entry, or pressing Enter on it, behaves like the Open button.
            listFiles.ItemActivate += delegate { Accept(); };

            // The fill list is added first and the panels last. Docking lays out later-added
            // controls first, so the top bar, bottom bar and preview claim their edges and the
            // list fills the rest.
            mForm.Controls.Add(listFiles);
            if (mPreview != null)
            {
                mPreview.Dock = DockStyle.Right;
                mPreview.Width = 300;
                mForm.Controls.Add(mPreview);
            }
            mForm.Controls.Add(pnlTop);
            mForm.Controls.Add(pnlBottom);
        }

        private void FillList()
        {
            // The folder box always shows the folder being listed, including after navigation.
            txtFolder.Text = msDirectory;
            listFiles.BeginUpdate();
            listFiles.Items.Clear();
            try
            {
                DirectoryInfo dir = new DirectoryInfo(msDirectory);
                // Folders are listed before files, with their names in brackets. Their Tag holds
                // the full path, which Accept uses to tell a folder from a file.
                foreach (DirectoryInfo sub in dir.GetDirectories())
                {
                    ListViewItem item = new ListViewItem("[" + sub.Name + "]");
                    item.Tag = sub.FullName;
                    item.SubItems.Add(sub.LastWriteTime.ToString("g"));
                    listFiles.Items.Add(item);
                }
                List<FileInfo> lstFiles = new List<FileInfo>();
                // Math.Max guards against a selected index of -1. Each ';'-separated pattern is
                // searched in turn, and a file matched by two patterns is added only once.
                foreach (string sPattern in mFilters[Math.Max(0, cmbFilter.SelectedIndex)].Value.Split(';'))
                {
                    foreach (FileInfo file in dir.GetFiles(sPattern.Trim()))
                    {
                        if (!lstFiles.Exists(f => f.FullName == file.FullName))
                            lstFiles.Add(file);
                    }
                }
                // Only the files are sorted, case-insensitively; folders keep the order
                // GetDirectories returned.
                lstFiles.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
                foreach (FileInfo file in lstFiles)
                {
                    ListViewItem item = new ListViewItem(file.Name);
                    item.Tag = file.FullName;
                    item.SubItems.Add(file.LastWriteTime.ToString("g"));
                    listFiles.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // If listing throws (for example on an unreadable folder), entries added before
                // the exception stay, and EndUpdate below still runs.
                ExceptionHandler.Log(ex);
            }
            listFiles.EndUpdate();
        }

        private void listFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listFiles.SelectedItems.Count == 0)
                return;
            string sPath = (string)listFiles.SelectedItems[0].Tag;
            // The name box is filled only for files, but SelectionChanged is raised for folders
            // too.
            if (File.Exists(sPath))
                txtFileName.Text = Path.GetFileName(sPath);
            if (SelectionChanged != null)
                SelectionChanged(sPath);
        }

        private void Accept()
        {
            // Opening a selected folder entry navigates into it instead of accepting.
            if (listFiles.SelectedItems.Count > 0 && Directory.Exists((string)listFiles.SelectedItems[0].Tag))
            {
                msDirectory = (string)listFiles.SelectedItems[0].Tag;
                FillList();
                return;
            }
            string sName = txtFileName.Text.Trim();
            if (sName.Length == 0)
                return;
            // A relative name is resolved against the current folder.
            string sPath = Path.IsPathRooted(sName) ? sName : Path.Combine(msDirectory, sName);
            // The default extension is added only if the name as typed does not exist and has no
            // extension. For example, "trace1" with defExt "sor" becomes "trace1.sor".
            if (!File.Exists(sPath) && !Path.HasExtension(sPath) && !string.IsNullOrEmpty(msDefExt))
                sPath += "." + msDefExt;
            // A typed folder name navigates into that folder.
            if (Directory.Exists(sPath))
            {
                msDirectory = sPath;
                FillList();
                return;
            }
            if (!File.Exists(sPath))
            {
                // For a missing file the full path is shown and the dialog stays open.
                MessageBox.Show(mForm, sPath, msTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            msSelectedPath = sPath;
            // Setting DialogResult ends ShowDialog, so Show returns true with SelectedPath set.
            mForm.DialogResult = DialogResult.OK;
        }
    }
}
