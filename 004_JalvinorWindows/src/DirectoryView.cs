/*
 * Keeps a bindable list of one folder's subfolders and extension-filtered files, and keeps it
 * current with a FileSystemWatcher pointed at that folder. Fill checks the drive and records
 * history, then FillStructure rebuilds the list and moves the watcher; Activate, Up and Back
 * navigate through these. Watcher callbacks and every list-changed notification are posted
 * through an AsyncOperation captured at construction, so the list is edited, and subscribers
 * receive notifications, on the constructing thread's context. The shared Suspended flag holds
 * notifications back while the list is being replaced.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;

namespace Jalvinor.Windows
{
    /// <summary>
    /// DirectoryView represents a directory list of files that
    /// are filtered and updated as changes take place in the directory itself.
    /// It enables you to simply navigate the directory by specifying the manner
    /// of looking at the directories.
    /// </summary>
    public class DirectoryView : BindingList<FileView>, IDisposable
    {
        /// <summary>
        /// Entry for the folder currently shown; it is null until the first successful rebuild,
        /// which is why Fill pushes nothing to history the first time.
        /// </summary>
        private FileView _directory;
        private FileSystemWatcher fsw;
        private bool _suspend;
        private AsyncOperation _oper;
        /// <summary>
        /// Folders left by Fill, most recent on top; Back pops from it but never pushes, so a
        /// second Back goes further back rather than undoing the first.
        /// </summary>
        private Stack<FileView> stackHistory = new Stack<FileView>();
        /// <summary>
        /// Extensions to keep, compared case-insensitively with FileInfo.Extension, which includes
        /// the leading dot, so entries look like ".txt"; an empty array lists every file.
        /// </summary>
        private string[] extFilters = new string[0];

        /// <summary>
        /// initializes a file view with the personal directory as its current view.
        /// </summary>
        public DirectoryView()
            : this(Environment.GetFolderPath(Environment.SpecialFolder.Personal),new string[]{})
        {
        }

        /// <summary>
        /// Falls back to the Personal folder when dir doesn't exist. It fills the list before
        /// turning the watcher on, so the initial load isn't mixed with change events, and it logs
        /// any failure with the requested folder instead of throwing.
        /// </summary>
        public DirectoryView(string dir, string[] sFilters)
        {
            try
            {
                extFilters = sFilters;
                // Captures the current synchronization context, so the thread that builds the view
                // is the one that later receives list notifications.
                _oper = AsyncOperationManager.CreateOperation(null);
                if (!Directory.Exists(dir))
                {
                    dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                fsw = new FileSystemWatcher(dir);
                fsw.IncludeSubdirectories = false;
                fsw.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
                fsw.Changed += delegate(object s, FileSystemEventArgs e) { _oper.Post(delegate { FileSystem_Changed(s, e); }, null); };
                fsw.Created += delegate(object s, FileSystemEventArgs e) { _oper.Post(delegate { FileSystem_Created(s, e); }, null); };
                fsw.Deleted += delegate(object s, FileSystemEventArgs e) { _oper.Post(delegate { FileSystem_Deleted(s, e); }, null); };
                fsw.Renamed += delegate(object s, RenamedEventArgs e) { _oper.Post(delegate { FileSystem_Renamed(s, e); }, null); };
                Fill(dir);
                fsw.EnableRaisingEvents = true;
            }
            catch (Exception e)
            {
                Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(e, "DirectoryView constructor failed. Invalid Directory: " + dir, true);
            }
        }

        /// <summary>
        /// Runs on the captured context. Setting the field directly keeps OnListChanged from
        /// posting again any change a subscriber makes while the event is being raised.
        /// </summary>
        private void PostCallback(object state)
        {
            try
            {
                ListChangedEventArgs e = state as ListChangedEventArgs;
                _suspend = true;
                base.OnListChanged(e);
                _suspend = false;
            }
            catch { }
        }

        /// <summary>
        /// Posts the event to the captured context instead of raising it on the calling thread.
        /// While suspended the notification is dropped, and the ResetBindings call after a
        /// rebuild announces the whole new list instead.
        /// </summary>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            try
            {
                if (!_suspend)
                {
                    _oper.Post(new SendOrPostCallback(PostCallback), e);
                }
            }
            catch { }
        }

        /// <summary>
        /// Only rooted paths are shown, and the drive is taken from the first character, so for
        /// C:\Data the check is on drive C. When that drive isn't ready, the list becomes the root
        /// of every drive, and neither the history nor the current folder changes. Errors are
        /// swallowed, and the flag is reset in finally.
        /// </summary>
        public void Fill(string dir)
        {
            try
            {
                Suspended = true;
                DirectoryInfo di = new DirectoryInfo(dir);
                if (Path.IsPathRooted(di.FullName))
                {
                    DriveInfo d = new DriveInfo(di.FullName.Substring(0, 1));
                    if (d.IsReady)
                    {
                        if (_directory != null)
                        {
                            // Pushed before the rebuild, even if the rebuild then fails, so Back
                            // returns to the folder shown before this call.
                            stackHistory.Push(_directory);
                        }
                        FillStructure(di.FullName);
                    }
                    else
                    {
                        Suspended = true;
                        Clear();
                        System.Array.ForEach<DriveInfo>(DriveInfo.GetDrives(),
                                                        delegate(DriveInfo dInfo) { Add(new FileView(dInfo.RootDirectory)); }
                        );
                        Suspended = false;
                        ResetBindings();

                    }
                }
            }
            catch { }
            finally
            {
                Suspended = false;
            }
        }

        /// <summary>
        /// Disposes each entry's icon, clears the list, then adds subfolders before files. The
        /// watcher is moved before reading; if reading throws, the error is logged and the watcher
        /// returns to its old path while the list stays partly filled. When the folder doesn't
        /// exist, the list is left empty, and that too is announced.
        /// </summary>
        private void FillStructure(string dir)
        {
            Suspended = true;
            foreach (FileView f in this)
            {
                f.Icon?.Dispose();
            }
            Clear();
            DirectoryInfo di = new DirectoryInfo(dir);
            if (di.Exists)
            {
                string orig = fsw.Path;
                try
                {
                    fsw.Path = dir;
                    // Set only after the watcher has accepted the new path.
                    _directory = new FileView(di);
                    foreach (DirectoryInfo d in di.GetDirectories())
                    {
                        Add(new FileView(d));
                    }
                    foreach (FileInfo f in di.GetFiles())
                    {
                        if (extFilters.Length > 0)
                        {
                            foreach (string filter in extFilters)
                            {
                                // A file that matches two entries of the filter list is added once
                                // per match.
                                if (f.Extension.ToUpper() == filter.ToUpper())
                                {
                                    Add(new FileView(f));
                                }
                            }
                        }
                        else
                        {
                            Add(new FileView(f));
                        }
                    }
                }
                catch (Exception e)
                {
                    Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(e);
                    fsw.Path = orig;
                }
            }
            Suspended = false;
            ResetBindings();
        }

        /// <summary>
        /// Gets the current directory view
        /// </summary>
        public FileView FileView { get { return _directory; } }

        /// <summary>
        /// Activates the specified element in this view
        /// </summary>
        /// <param name="fv">The element to activate</param>
        /// <returns>returns true if the activation requires further action</returns>
        public bool Activate(FileView fv)
        {
            // Files are left to the caller: true tells it to open the file itself, and false means
            // the view has already navigated.
            if (fv.IsDirectory)
            {
                Fill(fv.FullName);
            }
            else return true;
            return false;
        }

        /// <summary>
        /// Move up one directory position
        /// </summary>
        public void Up()
        {
            if (_directory != null)
            {
                DirectoryInfo cd = new DirectoryInfo(_directory.FullName);
                // Parent is null at a drive root, so Up does nothing there.
                DirectoryInfo pd = cd.Parent;
                if (pd != null)
                {
                    Fill(pd.FullName);
                }
            }
        }

        /// <summary>
        /// Finds a file view element with the specified name
        /// </summary>
        /// <param name="name">name of the element to find</param>
        /// <returns>if found, FileView with matching name, else <b>null</b></returns>
        public FileView Find(string name)
        {
            FileView fs = null;
            // Linear search by exact, case-sensitive name; the first match wins.
            foreach (FileView f in Items)
            {
                if (f.Name == name)
                {
                    fs = f;
                    break;
                }
            }
            return fs;
        }

        /// <summary>
        /// Starts from FileInfo because Attributes can be read for either kind of entry, then swaps
        /// in DirectoryInfo when the Directory bit is set.
        /// </summary>
        private FileSystemInfo GetFileSystemInfo(string path)
        {
            FileSystemInfo fsi = new FileInfo(path);
            if ((fsi.Attributes & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
            {
                fsi = new DirectoryInfo(path);
            }
            return fsi;
        }

        #region file system events
        /// <summary>
        /// Watcher handlers run on the captured context (the constructor posts them there) and
        /// swallow every exception, so a failure such as an entry vanishing before it is read
        /// leaves the list as it was. Because subdirectories aren't watched, e.Name is a bare
        /// entry name that Find can match.
        /// </summary>
        private void FileSystem_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                FileView fsi = Find(e.Name);
                if (e.ChangeType == WatcherChangeTypes.Changed)
                {
                    if (fsi != null)
                    {
                        fsi.Update();
                        ResetItem(IndexOf(fsi));
                    }
                    ResetBindings();
                }
            }
            catch { }
        }

        private void FileSystem_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                // New entries are appended without the extension filter, so a new file of any type
                // shows until the next rebuild.
                Add(new FileView(GetFileSystemInfo(e.FullPath)));
                ResetBindings();
            }
            catch { }
        }

        private void FileSystem_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                FileView fsi = Find(e.Name);
                if (fsi != null)
                {
                    Remove(fsi);
                }
                ResetBindings();
            }
            catch { }
        }

        private void FileSystem_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                // The entry is found by its old name and updated in place with info for the new
                // path, so it keeps its position in the list.
                FileView fsi = Find(e.OldName);
                if (fsi != null)
                {
                    fsi.Update(GetFileSystemInfo(e.FullPath));
                    ResetItem(IndexOf(fsi));
                }
                ResetBindings();
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Suspends raising list changed events
        /// </summary>
        public bool Suspended
        {
            get { return _suspend; }
            set
            {
                if (_suspend != value)
                { // if that hasn't changed, lets move along.
                    if (fsw != null)
                    {
                        fsw.EnableRaisingEvents = !value;
                        _suspend = value;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the popped folder directly instead of through Fill, so the drive check and the
        /// history push are skipped. Throws when the history is empty.
        /// </summary>
        public void Back()
        {
            if (stackHistory.Count > 0)
            {
                _directory = stackHistory.Pop();
                FillStructure(_directory.FullName);
            }
            else throw new ApplicationException("Unable to go back, no previous directories exist.");
        }

        /// <summary>
        /// Releases only the entries' icons.
        /// </summary>
        public void Dispose()
        {
            foreach (FileView f in this)
            {
                f.Icon?.Dispose();
            }
        }
    }

}
