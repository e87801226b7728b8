/*
 * Keeps a most-recently-used list of file paths and shows it as numbered menu items. The list is
 * saved per user in isolated storage, in an XML file under the user's application data folder, or
 * under the application's user registry key. GetMRUList loads the list lazily on first use and
 * AddRecentlyUsedFile changes it, but the list is written back only from Dispose, and only after a
 * change. Items are built either in the anchor MruItem's drop-down (Popup) or inserted after the
 * anchor on its own strip (inline). A Hashtable maps each item back to its path so clicks raise
 * MRUItemClicked with the file. Design properties can be set at run time only between BeginInit
 * and EndInit, and EndInit builds the first menu.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Data;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;

using Jalvinor.Windows.MRUFiles;

namespace Jalvinor.Windows
{
    /// <summary>
    /// Carries the path of the chosen entry to MRUItemClicked handlers.
    /// </summary>
    public class MRUItemClickedEventArgs : System.EventArgs
    {
        public MRUItemClickedEventArgs(string file)
        {
            _file = file;
        }

        /// <summary>
        /// Property used when the MRU file has been selected to provide the file path selected.
        /// </summary>
        public string File { get { return _file; } }
        private string _file;
    }

    /// <summary>
    /// Component used to maintain an MRU for a menu.
    /// </summary>
    public class MRUToolStripItem : 
        System.ComponentModel.Component, 
        System.ComponentModel.ISupportInitialize
    {
        public MRUToolStripItem(System.ComponentModel.IContainer container)
       : this()
        {
           container.Add(this);
        }

        public MRUToolStripItem()
        {
        }

        protected void onMenuItemClick(object sender, EventArgs e)
        {
            // The path comes from _itemMap, which is filled by whichever rebuild created this
            // item, so the item's display text is never parsed back into a path.
            ToolStripMenuItem mnu = (ToolStripMenuItem)sender;
            if (MRUItemClicked != null)
            {
                string file = (string)_itemMap[mnu]; 
                MRUItemClicked(this, new MRUItemClickedEventArgs(file));
            }
        }

        #region Custom MRU Functions
        /// <summary>
        /// Adds a new entry to the MRU menu.
        /// </summary>
        /// <param name="fileName"></param>
        public void AddRecentlyUsedFile(string fileName)
        {
            // LoadFromFile returns null when no history file exists, so a fresh list is created
            // here. The later GetMRUList calls then return that same list.
            ArrayList mru = GetMRUList();
            if (mru == null) _mru = new ArrayList();

            // Removing first means a path already in the list moves to the top instead of
            // appearing twice. ArrayList compares with Equals, so paths that differ only in letter
            // case count as different entries.
            GetMRUList().Remove(fileName);

            GetMRUList().Insert(0, fileName );

            int k;
            // Trims from the end down to _maxFiles. With [a, b, c], a limit of 3 and d added, the
            // list becomes [d, a, b, c] and then [d, a, b].
            for (k = _mru.Count; k > _maxFiles; k--) 
                _mru.RemoveAt(k - 1);

            // Only a list marked dirty is written back when the component is disposed.
            _mruIsDirty = true;
            RebuildMenu();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Property that is user to set the selection menu item 
        /// that behaves as the parent to the MRU History;
        /// for example, a menu item containing a list of files.
        /// If he style is popup, additional items are placed under this menu item.
        /// If he style is inline, the additional items are inserted after this menu item.
        /// </summary>
        [Description( "Specifies the menu item that is used as the MRU list parent.")]
        public ToolStripItem MruItem
        {
            get { return _mruItem; }
            set
            {
                // Outside the designer, this and the other design-only setters work only while
                // _isInitializing is set, that is, between BeginInit and EndInit.
                if ( !this.DesignMode && !_isInitializing ) 
                {
                     throw new System.ApplicationException(
                         "The 'MruItem' can be only set in Design Mode");
                }
                _mruItem = value;
            }
        }

        /// <summary>
        /// Property that allows the user to specify the name of the MRU History;
        /// this is used to determint the name of the file used to store the history.
        /// </summary>
        [Description("Specifies the name to be used to generate the file name for persistence.")]
        public string StorageName
        {
            get { return _fileName; }
            set
            {
                if (!this.DesignMode && !_isInitializing) 
                {
                     throw new System.ApplicationException(
                         "The 'StorageName' can be only set in Design Mode");
                }
                _fileName = value;
                // Discarding the loaded list makes the next GetMRUList read the history stored
                // under the new name.
                _mru = null;
            }
        }

        /// <summary>
        /// Property that indicates if the MRU list should display above or inside 
        /// the MRU menu item.
        /// </summary>
        [Description("Specifies the style of the MRU list.")]
        [DefaultValue(MRUFiles.MRUStyle.InlineWithSeparator)]
        public MRUStyle MRUStyle
        {
            get { return _style; }
            set
            {
                if (!this.DesignMode && !_isInitializing) 
                {
                     throw new System.ApplicationException(
                         "The 'MRUStyle' can be only set in Design Mode");
                }
                _style = value;
            }
        }

        /// <summary>
        /// Property that determines whether to show the shortened or long form 
        /// of the file name in the MRU entry.
        /// </summary>
        [Description("Specifies whether the file name in the MRU entry should be truncated.")]
        [DefaultValue(false)]
        public bool ShowShortItem
        {
            get { return _showShortItem; }
            set
            {
                if (!this.DesignMode && !_isInitializing) 
                {
                     throw new System.ApplicationException(
                         "The 'ShowShortItem' can be only set in Design Mode");
                }
                _showShortItem = value;
            }
        }

        /// <summary>
        /// Property that determines the type of writable storage provider used
        /// to persist the MRU list.
        /// </summary>
        [Description("Specifies the type of persistent storage to use to store the MRU history.")]
        [DefaultValue(StorageStyle.IsolatedStorage)]
        public StorageStyle StorageStyle
        {
            get { return _storageStyle; }
            set
            {
                if (!this.DesignMode && !_isInitializing) 
                {
                     throw new System.ApplicationException(
                         "The 'StorageStyle' can be only set in Design Mode");
                }
                _storageStyle = value;
                // Discarding the loaded list makes the next GetMRUList read the history from the
                // new store.
                _mru = null;
            }
        }

        /// <summary>
        /// Property that determines the maximum number of items that will be kept in the
        /// MRU history list.  When a new item is added and the list is full, the last
        /// element in the list is dropped.
        /// </summary>
        [Description("Specifies the length of the MRU history file.")]
        [DefaultValue(10)]
        public int MaxFiles
        {
            get { return _maxFiles; }
            set
            {
                // Unlike the other properties this one can be set at any time. Assigning it loads
                // the list if it has not been loaded yet.
                _maxFiles = value;
                ArrayList _MRUList = GetMRUList();
                if (_MRUList != null)
                {
                    // Capacity cannot be set below Count, so a longer list is shrunk first. With 6
                    // entries and a limit of 4, indices 5 and 4 are removed and the menu is
                    // rebuilt.
                    if (_MRUList.Count <= _maxFiles)
                    {
                        _MRUList.Capacity = _maxFiles;
                        return;
                    }
                    for (int k = _MRUList.Count - 1; k >= _maxFiles; k--)
                            _MRUList.RemoveAt(k);
                    _MRUList.Capacity = _maxFiles;
                    RebuildMenu();
                }
            }
        }

        /// <summary>
        /// Property that determines the maximum number of characters that can be shown in
        /// the ShortItem.
        /// </summary>
        [Description("Specifies the length of the MRU menu text when the ShowShortItem property is true.")]
        [DefaultValue(40)]
        public int DisplayLength
        {
            get { return _displayLength; }
            set
            {
                if (!this.DesignMode && !_isInitializing) 
                {
                     throw new System.ApplicationException(
                         "The 'DisplayLength' can be only set in Design Mode");
                }
                _displayLength = value;
            }
        }
        /// <summary>
        /// Exposes the ArrayList containing the MRU file's path.
        /// </summary>
        [Description("Gets MRU File ArrayList")]
        [DefaultValue(40)]
        public ArrayList MRUList { get { return GetMRUList(); } }
        #endregion

        #region Event Handler
        public event MRUItemClickedHandler MRUItemClicked;
        #endregion

        #region Private Members
        private ToolStripItem _mruItem;
        private StorageStyle _storageStyle;
        private bool _showShortItem;
        private MRUStyle _style = MRUFiles.MRUStyle.InlineWithSeparator;
        private int _maxFiles = 10;
        private int _displayLength = 40;
        /// <summary>
        /// Base name for persistence: it becomes part of the file name built by MRUFile and is the
        /// registry subkey name.
        /// </summary>
        private string _fileName = "mru";
        /// <summary>
        /// Maps each generated menu item to the full path it stands for.
        /// </summary>
        private Hashtable _itemMap = new Hashtable();
        private static readonly string MRU_EXTENSION = ".xml";
        /// <summary>
        /// Registry values are named mru_entry_0, mru_entry_1 and so on, by list position.
        /// </summary>
        private static readonly string REGISTRY_VALUE_NAME_BASE = "mru_entry_";


        
        
        /// <summary>
        /// Shell function that shortens a path to a given character count by inserting an ellipsis.
        /// GetShortDisplayName calls it.
        /// </summary>
        [ DllImport( "shlwapi.dll", CharSet = CharSet.Auto ) ]
        private static extern bool PathCompactPathEx(StringBuilder pszOut, string pszPath, int cchMax, int reserved);

        #endregion

        #region IDispose
        /// <summary>
        /// Disposing of the MRUMenu; if the mru has been updated the mru will be
        /// persisted to the chosen storage device.
        /// </summary>
        /// <param name="disposing">True if the object is being disposed of.
        /// False if the object is being finalized.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Saving happens only here, at disposal. Until then changes live only in memory.
            if (_mruIsDirty)
            {
                // Uses the same storage choice as GetMRUList, so the list is written where it was
                // read from. Any style other than File or Registry uses isolated storage.
                switch (_storageStyle)
                {
                    case StorageStyle.File:
                        SaveToFile();
                        break;
                    case StorageStyle.Registry:
                        SaveToRegistry();
                        break;
                    default:
                        SaveToStorage();
                        break;
                }
                _mruIsDirty = false;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region File Isolated Storage - Load/Save
        private ArrayList LoadFromStorage()
        {
            // The store is scoped to the user and the assembly, so each user keeps a separate
            // history.
            using (IsolatedStorageFile isoStorage = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null))
            {
            // GetFileNames with the exact file name serves as an existence test. No stored file
            // gives an empty list.
            if (isoStorage.GetFileNames(MRUFile()).Length == 0) return new ArrayList();
            Stream isoStream = new IsolatedStorageFileStream(MRUFile(),FileMode.OpenOrCreate, isoStorage);
            if (isoStream != null)
            {
                using (isoStream)
                {
                    try
                    {
                        using (XmlReader reader = XmlReader.Create(isoStream))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(string[]));
                            string[] storedMRU = (string[])serializer.Deserialize(reader);
                            return storedMRU != null ? new ArrayList(storedMRU) : new ArrayList();
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // XmlSerializer reports unreadable or malformed content as
                        // InvalidOperationException. The history then starts empty instead of
                        // failing.
                        return new ArrayList();
                    }
                }
            }
            return new ArrayList();
            }
        }

        /// <summary>
        /// Saves the mru arraylist to the file based on the MRU type
        /// used internally in this module to specify where to store entries
        /// </summary>
        private void SaveToStorage()
        {
            using (IsolatedStorageFile isoStorage = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null))
            {
            // FileMode.Create replaces any earlier history file completely.
            Stream isoStream = new IsolatedStorageFileStream(MRUFile(), FileMode.Create, isoStorage);
            if (isoStream != null)
            {
                using (isoStream)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(string[]));
                    // The list is copied to a string array, matching the string[] type that
                    // LoadFromStorage deserializes.
                    serializer.Serialize(isoStream, (string[])GetMRUList().ToArray(typeof(string)));
                }
            }
            }
        }

        #endregion
        #region MRU Xml File Storage
        private ArrayList LoadFromFile()
        {
            ArrayList MRUList = null;
            _mruIsDirty = false;
            MRUListFile mruFile = new MRUListFile();
            // Application.UserAppDataPath is the per-user application data folder for this
            // application.
            DirectoryInfo appWorkingDirectory = new DirectoryInfo(Application.UserAppDataPath);
            try
            {
                string sPath = Path.Combine(appWorkingDirectory.FullName, MRUFile());
                // With no file on disk MRUList stays null, so null is returned rather than an
                // empty list.
                if (File.Exists(sPath))
                {
                    using (XmlReader reader = XmlReader.Create(sPath))
                        mruFile.ReadXml(reader, XmlReadMode.IgnoreSchema);
                    MRUList = new ArrayList(mruFile.MRUList.Rows.Count);
                    foreach (MRUListFile.MRUListRow row in mruFile.MRUList.Rows)
                    {
                        MRUList.Add(row.mruentry);
                    }
                }
            }
            catch
            {
                // Any failure while reading or converting the file gives an empty history.
                MRUList = new ArrayList();
            }
            return MRUList;
        }

        private void SaveToFile()
        {
            MRUListFile mruFile = new MRUListFile();
            foreach (string fileEntry in GetMRUList())
            {
                // One row per entry in list order, so the saved order is the menu order.
                mruFile.MRUList.AddMRUListRow(fileEntry);
            }
            DirectoryInfo appWorkingDirectory = new DirectoryInfo(Application.UserAppDataPath);
            // WriteXml overwrites the same path that LoadFromFile reads, and writes no schema.
            mruFile.WriteXml(Path.Combine(appWorkingDirectory.FullName, MRUFile()),XmlWriteMode.IgnoreSchema);
        }
        #endregion

        #region Registry Persistence Related
        private ArrayList LoadFromRegistry()
        {
            RegistryKey key = Application.UserAppDataRegistry;
            // The subkey is named after StorageName, so each history has its own key under the
            // application's per-user registry key.
            RegistryKey mruKey = key.OpenSubKey(_fileName, true);
            if (mruKey != null)
            using (mruKey)
            {
                object valCount = mruKey.GetValue("mru_count");
                // mru_count says how many numbered values to read. A count of 3 reads mru_entry_0
                // to mru_entry_2 in that order.
                int count = (int)valCount;
                ArrayList storedMRU = new ArrayList(count);
                for (int k = 0; k < count; k++)
                {
                    StringBuilder buffer = new StringBuilder(REGISTRY_VALUE_NAME_BASE.Length + 10);
                    buffer.Append(REGISTRY_VALUE_NAME_BASE).Append(k);
                    storedMRU.Add(mruKey.GetValue(buffer.ToString()));
                }
                return storedMRU;
            }
            return new ArrayList();
        }

        private void SaveToRegistry()
        {
            RegistryKey key = Application.UserAppDataRegistry;
            RegistryKey mruKey = key.OpenSubKey(_fileName, true);
            // The old subkey is deleted before writing so that entries beyond the new count cannot
            // linger. Saving a list of 5 and then a list of 3 would otherwise leave mru_entry_3
            // and mru_entry_4 behind.
            if (mruKey != null)
            {
                mruKey.Close();
                // delete whatever was there before.
                key.DeleteSubKeyTree(_fileName);
            }
            mruKey = key.CreateSubKey(_fileName);

            int k = 0;
            // The count is written first, matching what LoadFromRegistry reads before the numbered
            // values.
            mruKey.SetValue("mru_count", GetMRUList().Count);
            foreach (string item in GetMRUList())
            {

                StringBuilder buffer = new StringBuilder(REGISTRY_VALUE_NAME_BASE.Length + 10);
                buffer.Append(REGISTRY_VALUE_NAME_BASE).Append(k++);
                mruKey.SetValue(buffer.ToString(), item);
            }
            mruKey.Close();

        }
        #endregion
        #region MRU Tool strip Related
        private void RebuildMenu()
        {
            // In Popup style the anchor must be a ToolStripMenuItem, since its drop-down holds the
            // entries. Every other style is built inline.
            if (_style == MRUStyle.Popup)
            {
                ((ToolStripMenuItem)_mruItem).DropDown.Items.Clear();
                _itemMap.Clear();
                // The anchor is enabled only when there is something to open.
                _mruItem.Enabled = GetMRUList().Count > 0;
                int k = 1;
                foreach (string item in GetMRUList())
                {
                    ToolStripMenuItem mnu = BuildMenuItem(k++, item);
                    _itemMap.Add(mnu, item);
                    (_mruItem as ToolStripMenuItem).DropDown.Items.Add(mnu);
                }
                return;
            }
            RebuildInlineMenu();
        }

        private void RebuildInlineMenu()
        {
            // Items from the previous inline build are disposed before the map is cleared, because
            // the map is the only record of which strip items this component inserted.
            foreach (ToolStripItem item in _itemMap.Keys)
                item.Dispose();
            _itemMap.Clear();

            ArrayList mru = GetMRUList();
            if (mru == null) return;

            if (mru.Count > 0)
                _mruItem.Visible = false;
            _mruItem.Enabled = false;

            int k = 1;
            ToolStrip parent = _mruItem.Owner;
            int index = parent.Items.IndexOf(_mruItem);
            // Inline, the anchor stays disabled. It is visible only for InlineWithSeparator with
            // at least one entry, where it shows directly above the entries.
            if (_style == MRUStyle.InlineWithSeparator && mru.Count > 0)
                _mruItem.Visible = true;
            else
                _mruItem.Visible = false;
            foreach (string item in mru)
            {
                ToolStripMenuItem mnu = BuildMenuItem(k, item);
                _itemMap.Add(mnu, item);
                // Entries go at index + 1, index + 2 and so on. With the anchor at index 5 and
                // three files, the entries occupy 6, 7 and 8, newest first.
                parent.Items.Insert(index + k, mnu);
                k++;
            }
        }

        /// <summary>
        /// Constructs an MRU item complete with the text to use.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private ToolStripMenuItem BuildMenuItem(int position, string text)
        {
            StringBuilder buffer = new StringBuilder(text.Length + 10);
            // Positions 1 to 9 get an ampersand so that the digit becomes the item's keyboard
            // access key. Position 3 gives &3 before the path, shown with an underlined 3. From 10
            // on the number is plain.
            if (position < 10)
                buffer.Append('&');
            buffer.Append(position).Append(' ');

            AutoEllipsis.EllipsisFormat formatStyle = AutoEllipsis.EllipsisFormat.None;
            formatStyle |= AutoEllipsis.EllipsisFormat.Start;
            formatStyle |= AutoEllipsis.EllipsisFormat.Path;

            // The menu text shows the path shortened to DisplayLength when ShowShortItem is set,
            // otherwise as returned by AutoEllipsis.Ellipsis.Compact, while
            // _itemMap keeps the full path for the click handler.
            buffer.Append(_showShortItem ? GetShortDisplayName(text, _displayLength) : AutoEllipsis.Ellipsis.Compact(text, 250, formatStyle));
            ToolStripMenuItem item = new ToolStripMenuItem(buffer.ToString());
            item.Click += new EventHandler(this.onMenuItemClick);
            return item;
        }

        /// <summary>
        /// Converts a long file name to a file compacted to no more than maxLen
        /// </summary>
        /// <param name="longName"></param>
        /// <param name="maxLen"></param>
        /// <returns></returns>
        private static string GetShortDisplayName(string longName, int maxLen)
        {
            // shlwapi.dll exists only on Windows. Elsewhere (Mono) the folder part is cut to fit
            // the same maxLen - 1 characters, keeping the file name whole.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                if (longName.Length < maxLen) return longName;
                string name = Path.GetFileName(longName);
                return longName.Substring(0, Math.Max(0, maxLen - 4 - name.Length)) + "..." + name;
            }
            // PathCompactPathEx counts maxLen including the terminating null, and the buffer
            // leaves room beyond that. On failure the original path is returned unchanged.
            StringBuilder buffer = new StringBuilder(maxLen + maxLen + 2);
            if (PathCompactPathEx(buffer, longName, maxLen, 0))
                return buffer.ToString();
            return longName;
        }
        #endregion

        #region Utility
        /// <summary>
        /// Creates a file name for the MRU file in the form "MRUName_mru.ext".
        /// </summary>
        /// <returns></returns>
        private string MRUFile()
        {
            StringBuilder buffer = new StringBuilder(256);
            // With the default StorageName mru this gives mru_mru.xml. The same name is used for
            // isolated storage and for the application data folder.
            buffer.Append(_fileName).Append("_mru").Append(MRU_EXTENSION);
            return buffer.ToString();
        }
        #endregion

        #region Member Variables / Properties

        /// <summary>
        /// Set when AddRecentlyUsedFile changes the list, and cleared on load and after saving.
        /// Dispose saves only while it is set.
        /// </summary>
        private bool _mruIsDirty;
        private ArrayList _mru;

        /// <summary>
        /// Returns the ArrayList with the list of recently used files. The method starts by
        /// loading the ArrayList from whatever persistence store was selected.
        /// </summary>
        private ArrayList GetMRUList()
        {
            if (_mru == null)
            {
                // Loading happens on first access only. StorageName and StorageStyle clear _mru to
                // force a reload.
                switch (_storageStyle)
                {
                    case StorageStyle.File:
                        _mru = LoadFromFile();
                        break;
                    case StorageStyle.Registry:
                        _mru = LoadFromRegistry();
                        break;
                    default:
                        _mru = LoadFromStorage();
                        break;
                }
                _mruIsDirty = false;
                if (_mru != null)
                {
                    // A stored history longer than the current limit is cut at load, so 12 stored
                    // entries with a limit of 10 keep the first 10. The cut does not mark the list
                    // dirty, so storage is rewritten only after a later change.
                    for (int k = _mru.Count; k > _maxFiles; k--)
                        _mru.RemoveAt(k - 1);
                }
            }
            return _mru;
        }


        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Set by BeginInit and cleared by EndInit. It lets the design-only setters run during
        /// designer-generated initialization.
        /// </summary>
        private bool _isInitializing;

        public void BeginInit()
        {
            _isInitializing = true;
        }

        public void EndInit()
        {
            _isInitializing = false;
            // No menu is built in the designer. At run time the anchor must have been assigned
            // during initialization.
            if (this.DesignMode)
                return;
            if (_mruItem == null)
                throw new System.ApplicationException(
                         "The property 'MruItem' item cannot be set to null");
            // This first menu build also triggers the first load of the history.
            RebuildMenu();
        }

        #endregion

    }
}
