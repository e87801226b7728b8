/*
 * Captures the display details of a file or folder: name, size, timestamps, shell type name and
 * icon. These are read when the object is constructed or updated. SetState does all the work: it
 * reads the FileSystemInfo, asks the shell for the type name and small icon, and substitutes
 * built-in bitmaps for the product's own file extensions. A size of -1 marks a folder, which
 * IsDirectory and FormattedSize rely on. The icon is a clone that this object owns and disposes in
 * its finalizer.
 */
namespace Jalvinor.Windows
{
    using System;

    using System.IO;
    using System.Windows.Forms;
    using System.Drawing;

    public class FileView
    {
        #region Member Variables
        private string _path;
        private string _name;
        /// <summary>
        /// Stays 0 for a file that does not exist. Folders get -1.
        /// </summary>
        private long _size = 0;
        private DateTime _modified;
        private DateTime _created;
        private string _type;
        private Icon _icon;

        /// <summary>
        /// The object given to the constructor. Update(FileSystemInfo) refreshes the other fields
        /// but leaves this one, so Info keeps returning the original.
        /// </summary>
        private FileSystemInfo mFileInfo;
        #endregion

        #region Initialization/Shutdown
        public FileView(FileSystemInfo fileInfo)
        {
            mFileInfo = fileInfo;
            SetState(fileInfo);
        }

        /// <summary>
        /// Clean up native resources
        /// </summary>
        ~FileView()
        {
            // The finalizer releases the cloned icon's native handle, since this class has no
            // Dispose of its own.
            if (_icon != null)
            {
                _icon.Dispose();
                _icon = null;
            }
        }
        #endregion

        #region Properties
        public FileSystemInfo Info { get { return mFileInfo; } }
        /// <summary>
        /// Relies on SetState storing -1 for folders. A missing file has size 0 and is not a
        /// directory.
        /// </summary>
        public bool IsDirectory { get { return _size == -1; } }
        #endregion

        #region Private Methods
        private void SetState(FileSystemInfo fileInfo)
        {
            _path = fileInfo.FullName;
            _name = fileInfo.Name;

            // A missing file keeps only its path and name. Folders are described even if they do
            // not exist.
            if ((fileInfo.Exists || (fileInfo is DirectoryInfo)))
            {
                if (fileInfo is FileInfo)
                    _size = (fileInfo as FileInfo).Length;
                else
                    _size = -1;
                
                // Timestamp reads that throw are ignored, leaving the earlier value, or DateTime's
                // default on first use.
                try { _modified = fileInfo.LastWriteTime; }
                catch { }
                
                try { _created = fileInfo.CreationTime; }
                catch { }
                SHFILEINFO fi = ShellGetFileInfo.GetFileInfo(fileInfo.FullName);
                _type = fi.szTypeName;
                // A zero handle means the shell supplied no icon, and _icon then keeps whatever it
                // held before.
                if (fi.hIcon != IntPtr.Zero)
                {
                    Icon newIcon;
                    // The name is lower-cased before the checks, so Site.JOB matches too. A
                    // .sorbak name does not end with .sor, so the order of these checks does not
                    // matter.
                    if (_name.ToLower().EndsWith(".job"))
                    {
                        // The icon is cloned from the resource bitmap's handle so that this object
                        // holds its own copy, and that handle is then released. The shell's icon is
                        // not used for this type but is still released.
                        newIcon = IconFromBitmap(Jalvinor.Windows.Properties.Resources.Job);
                        ShellGetFileInfo.DestroyIcon(fi.iIcon);
                        ShellGetFileInfo.DestroyIcon(fi.hIcon);
                        _icon = newIcon;
                        return;
                    }
                    if (_name.ToLower().EndsWith(".rte"))
                    {
                        newIcon = IconFromBitmap(Jalvinor.Windows.Properties.Resources.Route);
                        ShellGetFileInfo.DestroyIcon(fi.iIcon);
                        ShellGetFileInfo.DestroyIcon(fi.hIcon);
                        _icon = newIcon;
                        return;
                    }
                    if (_name.ToLower().EndsWith(".cbl"))
                    {
                        newIcon = IconFromBitmap(Jalvinor.Windows.Properties.Resources.Cables);
                        ShellGetFileInfo.DestroyIcon(fi.iIcon);
                        ShellGetFileInfo.DestroyIcon(fi.hIcon);
                        _icon = newIcon;
                        return;
                    }
                    if (_name.ToLower().EndsWith(".sor"))
                    {
                        newIcon = IconFromBitmap(Jalvinor.Windows.Properties.Resources.SmallTrace);
                        ShellGetFileInfo.DestroyIcon(fi.iIcon);
                        ShellGetFileInfo.DestroyIcon(fi.hIcon);
                        _icon = newIcon;
                        return;
                    }
                    if (_name.ToLower().EndsWith(".sorbak"))
                    {
                        newIcon = IconFromBitmap(Jalvinor.Windows.Properties.Resources.SmallTraceBak);
                        ShellGetFileInfo.DestroyIcon(fi.iIcon);
                        ShellGetFileInfo.DestroyIcon(fi.hIcon);
                        _icon = newIcon;
                        return;
                    }
                    // Other types use the shell icon. The clone is taken before DestroyIcon runs,
                    // so _icon does not rely on the released handle.
                    newIcon = (Icon)Icon.FromHandle(fi.hIcon).Clone();
                    ShellGetFileInfo.DestroyIcon(fi.iIcon);
                    ShellGetFileInfo.DestroyIcon(fi.hIcon);
                    _icon = newIcon;
                }
            }
        }

        /// <summary>
        /// Clones an icon from the bitmap's icon handle, so the icon holds its own copy, then
        /// releases that handle.
        /// </summary>
        private static Icon IconFromBitmap(System.Drawing.Bitmap bitmap)
        {
            IntPtr hIcon = bitmap.GetHicon();
            Icon icon = (Icon)Icon.FromHandle(hIcon).Clone();
            ShellGetFileInfo.DestroyIcon(hIcon);
            return icon;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// File name
        /// </summary>
        /// <value>string</value>
        /// <returns></returns>
        public string Name 
        { 
            get 
            {
                // Known product extensions are hidden in the displayed name, so Site.job reads as
                // Site. Each is four characters including the dot, which is the length removed.
                // Names ending in .sor keep their extension.
                if (_name.ToLower().EndsWith(".cbl") ||
                    _name.ToLower().EndsWith(".job") ||
                    _name.ToLower().EndsWith(".rte"))
                {
                    return _name.Substring(0, _name.Length - 4);
                }
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Size of file
        /// </summary>
        public long Size { get { return _size; } }

        /// <summary>
        /// Formatted for display
        /// </summary>
        /// <value>string</value>
        /// <returns></returns>
        public string FormattedSize
        {
            get
            {
                string result = string.Empty;
                // Folders, with size -1, show no size.
                if (_size < 0)
                    result = string.Empty;
                else //formats kbytes
                    result = ((_size + 999) / 1000).ToString() + " KB";
                return result;
            }
        }

        /// <summary>
        /// Date file last modified
        /// </summary>
        public DateTime DateModified { get { return _modified; } }

        /// <summary>
        /// Date file created
        /// </summary>
        public DateTime DateCreated { get { return _created; } }

        /// <summary>
        /// File type as defined by the OS
        /// </summary>
        public string Type { get { return _type; } }

        /// <summary>
        /// Icon associated with type of file for the OS
        /// </summary>
        public Icon Icon { get { return _icon; } }

        /// <summary>
        /// Icon Bitmap
        /// </summary>
        public Bitmap DisplayIcon { get { return _icon?.ToBitmap(); } }

        /// <summary>
        /// Refreshes from disk by building a new FileInfo for the stored path and running SetState
        /// on it.
        /// </summary>
        public void Update()
        {
            SetState(new FileInfo(_path));
        }
        /// <summary>
        /// Fetch full path
        /// </summary>
        public string FullName { get { return _path; } }

        /// <summary>
        /// Update file attributes
        /// </summary>
        /// <param name="fsi"></param>
        public void Update(FileSystemInfo fsi)
        {
            SetState(fsi); 
        }
        #endregion
    }
}
