/*
 * Wraps Windows CE file functions from coredll and System.IO as static helpers for listing,
 * copying, moving, deleting and checking paths, plus a DiskInfo class that takes a snapshot of
 * free and total space. Listing walks a native FindFirstFile/FindNextFile handle, filling
 * WIN32_FIND_DATA records and keeping the full paths of either files or directories.
 * MoveOrCopyFile and CopyDirectory call each other: copying a directory copies each file through
 * MoveOrCopyFile and recurses into subfolders, while moving a directory copies it and then deletes
 * the source. Failures are logged through ExceptionLogger and not thrown, except in DiskInfo's
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvinor.CF;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Collections;
using System.Xml.Serialization;

namespace Jalvinor.CF.IO
{
    /// <summary>
    /// An API page for Disk functions not supported in the .NET compact framework. Many of these functions are "ported" from the OpenNetCF SDF
    /// since this framework is not Open Source.
    /// </summary>
    public abstract class DiskUtil
    {
        #region Constructors
        /// <summary>
        /// Protected constructor on an abstract class: every member is static, so no instance is
        /// ever needed.
        /// </summary>
        protected DiskUtil() { }
        #endregion
        #region Private Constant Declarations
        /// <summary>
        /// Character length of the inline file-name buffer in WIN32_FIND_DATA; it must match the
        /// native record or the marshalled fields after it are read at the wrong offsets.
        /// </summary>
        const int MAX_PATH = 260;
        /// <summary>
        /// Character length of the inline short (alternate) name buffer that ends the same record.
        /// </summary>
        const int MAX_ALTERNATE = 14;
        #endregion
        #region DLL Calls
        /// <summary>
        /// Starts a search for entries matching a wildcard pattern; a returned handle of -1 means
        /// nothing matched or the call failed, which both listing methods check before looping.
        /// </summary>
        [DllImport("coredll", CharSet = CharSet.Auto)]
        static extern IntPtr FindFirstFile(string lpFileName,
                                            out WIN32_FIND_DATA lpFindFileData);
        /// <summary>
        /// Advances the search handle to the next match and returns false once the entries run out.
        /// </summary>
        [DllImport("coredll", CharSet = CharSet.Auto)]
        static extern bool FindNextFile(IntPtr hFindFile,
                                        out WIN32_FIND_DATA lpFindFileData);
        [DllImport("coredll", CharSet = CharSet.Auto)]
        static extern bool FindClose(IntPtr hFindFile);
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a query failed; the first output
        /// is the bytes available to the caller, the third is all free bytes on the volume.
        /// </summary>
        [DllImport("coredll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool GetDiskFreeSpaceEx(string lpDirectoryName,
                                               out UInt64 lpFreeBytesAvailable,
                                               out UInt64 lpTotalNumberOfBytes,
                                               out UInt64 lpTotalNumberOfFreeBytes);
        #endregion
        #region Private Structures
        /// <summary>
        /// Sequential layout mirrors the native record field for field, so fields cannot be
        /// reordered, removed or resized without breaking the marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct WIN32_FIND_DATA
        {
            internal FileAttributes dwFileAttributes;
            internal FILETIME ftCreationTime;
            internal FILETIME ftLastAccessTime;
            internal FILETIME ftLastWriteTime;
            /// <summary>
            /// The file size is split into 32-bit halves: full size = high × 2^32 + low.
            /// </summary>
            internal int nFileSizeHigh;
            internal int nFileSizeLow;
            internal int dwReserved0;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            internal string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ALTERNATE)]
            internal string cAlternate;
        }

        /// <summary>
        /// Gives each of the three time fields in WIN32_FIND_DATA its native 64-bit width as two
        /// 32-bit halves.
        /// </summary>
        struct FILETIME
        {
            uint dwLowDateTime;
            uint dwHighDateTime;
        }
        #endregion
        /// <summary>
        /// Gets free disk space.
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="freeBytes"></param>
        /// <param name="totalNumberOfBytes"></param>
        /// <param name="totalNumberOfFreeBytes"></param>
        /// <returns></returns>
        public static bool GetDiskFreeSpace(string folder, out ulong freeBytes, out ulong totalNumberOfBytes, out ulong totalNumberOfFreeBytes)
        {
            // Returns the native result unchanged, so false means the query failed and the out
            // values should not be relied on.
            return GetDiskFreeSpaceEx(folder, out freeBytes, out totalNumberOfBytes, out totalNumberOfFreeBytes);
        }

        /// <summary>
        /// Get the directory that the app is running from.
        /// </summary>
        /// <returns></returns>
        public static string GetAppPath()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            // CodeBase is the location the executing assembly was loaded from, so this is the
            // folder holding the file that contains DiskUtil.
            return Path.GetDirectoryName(name.CodeBase);
        }
        /// <summary>
        /// Cleans the provided file name of invalid characters, and nil's non-ascii values.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CleanFileName(string path)
        {
            // First pass turns invalid path characters into spaces, without the underscore, hyphen
            // and question-mark replacement that the public RemoveInvalidChars adds.
            path = RemoveInvalidChars(path, false);
            for (int i = 0; i < path.Length; i++)
            {
                int c = Convert.ToInt32(path[i]);
                // Keeps printable ASCII only, codes 32 (space) through 126; control codes and
                // anything from 127 upward become spaces.
                if (c < 32 || c >= 127)
                {
                    // Replace changes every occurrence of this character in the whole string, not
                    // only position i; because each becomes a single space, the length stays the
                    // same and i stays valid.
                    path = path.Replace(path[i], ' ');
                }
            }
            return path;
        }

        /// <summary>
        /// Remove invalid characters from a file path or name.
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static string RemoveInvalidChars(string sText)
        {
            // The public form also turns underscores, hyphens and question marks into spaces
            // before the invalid-character pass.
            return RemoveInvalidChars(sText, true);
        }
        private static string RemoveInvalidChars(string sText, bool bRemoveExtras)
        {
            if (bRemoveExtras)
            {
                sText = sText.Replace("_", " ");
                sText = sText.Replace("-", " ");
                sText = sText.Replace("?", " ");
            }
            char[] chars = Path.GetInvalidPathChars();
            int nIndex = sText.IndexOfAny(chars);
            while (nIndex >= 0)
            {
                // An invalid character inside the string becomes a space, but one in the last
                // position is dropped. Example: in a 5-character string, an invalid character at
                // index 2 leaves length 5, while one at index 4 shrinks it to 4.
                if (nIndex < sText.Length - 1)
                    sText = sText.Substring(0, nIndex) + " " + sText.Substring(nIndex + 1);
                else
                    sText = sText.Substring(0, nIndex);
                // Rescans from the start after each change until no invalid character remains.
                nIndex = sText.IndexOfAny(chars);
            }
            return sText;
        }
        /// <summary>
        /// Get a list of files from a path using wildcards.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static List<string> GetFileList(string path, string filter)
        {
            List<string> files = new List<string>();
            WIN32_FIND_DATA findData;
            IntPtr invalid = new IntPtr(-1);

            // Any exception is swallowed, so the caller gets whatever paths were collected before
            // it, possibly an empty list.
            try
            {
                // The filter is appended to the folder as a wildcard pattern; for example, "*.txt"
                // under \Data searches \Data\*.txt.
                IntPtr findHandle = FindFirstFile(Path.Combine(path, filter), out findData);

                if (findHandle != invalid)
                {
                    do
                    {
                        // Entries with the directory attribute are skipped, so only files are
                        // returned, each as a full path joined to the given folder.
                        if ((findData.dwFileAttributes & FileAttributes.Directory) == 0)
                        {
                            files.Add(Path.Combine(path, findData.cFileName));
                        }
                    } while (FindNextFile(findHandle, out findData));
                }
                FindClose(findHandle);
            }
            catch (DllNotFoundException)
            {
                // Desktop (no coredll): the managed listing gives the same files.
                if (Directory.Exists(path))
                    files.AddRange(Directory.GetFiles(path, filter));
            }
            catch
            {
            }
            return files;
        }

        /// <summary>
        /// Returns an ArrayList of files given the provided path and filter. This function is being pulled
        /// due to performance isues. Use GetFileList() instead for generic use.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static ArrayList GetFiles(string path, string filter)
        {
            // Copies the generic list into a non-generic ArrayList for callers that expect one.
            return new ArrayList(GetFileList(path, filter));
        }

        /// <summary>
        /// Returns a list of directories given the provided path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static List<string> GetDirectoryList(string path)
        {
            List<string> dirs = new List<string>();
            WIN32_FIND_DATA findData;
            IntPtr invalid = new IntPtr(-1);

            try
            {
                // Matches every entry with *.* and then keeps only those carrying the directory
                // attribute, each joined to the given folder.
                IntPtr findHandle = FindFirstFile(Path.Combine(path, "*.*"), out findData);
                if (findHandle != invalid)
                {
                    do
                    {
                        if ((findData.dwFileAttributes & FileAttributes.Directory) != 0)
                        {
                            dirs.Add(Path.Combine(path, findData.cFileName));
                        }
                    } while (FindNextFile(findHandle, out findData));
                }
                FindClose(findHandle);
            }
            catch (DllNotFoundException)
            {
                // Desktop (no coredll): the managed listing gives the same folders.
                if (Directory.Exists(path))
                    dirs.AddRange(Directory.GetDirectories(path));
            }
            catch
            {
                //do nothing here
            }
            return dirs;
        }

        /// <summary>
        /// This function is being pulled for performance issues.  Use GetDirectoryList() instead for generic use.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static ArrayList GetDirectories(string path)
        {
            return new ArrayList(GetDirectoryList(path));
        }

        /// <summary>
        /// Moves a file or directory to a new location. Provides a means of checking the existance of paths
        /// and creating them where they are missing and the file or directory will be staged there.
        /// </summary>
        /// <param name="origName"></param>
        /// <param name="newName"></param>
        public static void MoveOrCopyFile(bool move, string origName, string newName)
        {
            // The destination is removed first, recursively if it is a directory; if that delete
            // fails, it logs and returns false and nothing is moved or copied. A destination that
            // does not exist counts as a successful delete.
            if ((!Directory.Exists(origName) && !File.Exists(origName)) || !Delete(newName, true))
                return;
            try
            {
                bool isDir = Directory.Exists(origName);
                bool isFile = File.Exists(origName);
                // A path that exists as a directory takes the directory branch below, even if
                // File.Exists were also true.
                if (!isDir && isFile)
                {
                    try
                    {
                        // Copy overwrites; Move relies on the delete above having cleared the
                        // target.
                        if (move)
                            File.Move(origName, newName);
                        else
                            File.Copy(origName, newName, true);
                        return;
                    }
                    catch (DirectoryNotFoundException exp)
                    {
                        // A missing target folder is the only failure that is retried: the parent
                        // of newName is created and the operation runs once more, and a second
                        // failure falls to the outer handler.
                        ExceptionLogger.AddToDefLog(exp);
                        string s = Path.GetDirectoryName(newName);
                        Directory.CreateDirectory(s);
                        if (move)
                            File.Move(origName, newName);
                        else
                            File.Copy(origName, newName, true);
                        return;
                    }
                }
                // If origName is neither a file nor a directory, the call has already returned
                // silently above without deleting the destination.
                if (isDir)
                {
                    // A directory move is a full recursive copy followed by a recursive delete of
                    // the source once every file is found in the target.
                    if (move)
                    {
                        CopyDirectory(origName, newName);
                        if (AllFilesCopied(origName, newName))
                            Delete(origName, true);
                    }
                    else
                        CopyDirectory(origName, newName);
                }
            }
            catch (Exception exp)
            {
                // The message names the operation, source and destination; the exception is logged
                // and not rethrown.
                string s = string.Format("Could not {0} from {1} to {2}", move ? "move" : "copy", origName, newName);
                ExceptionLogger.AddToDefLog(exp, s, true);
            }
        }

        /// <summary>
        /// Attempts the delete a file or directory given the full path to the file or directory. Returns false upon an exception.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool Delete(string name)
        {
            // Defaults to a recursive delete, so a non-empty directory is removed with its
            // contents.
            return Delete(name, true);
        }
        /// <summary>
        /// Attempts the delete a file or directory given the full path to the file or directory. Returns false upon an exception.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool Delete(string name, bool recursive)
        {
            bool isDir = false, isFile = false;
            try
            {
                // The assignments inside the conditions record which kind of path was found, so
                // the catch can name it. A path that exists as neither still returns true.
                if (isDir = Directory.Exists(name))
                {
                    Directory.Delete(name, recursive);
                }
                else if (isFile = File.Exists(name))
                {
                    File.Delete(name);
                }
                return true;
            }
            catch (Exception exp)
            {
                // The type text reads Directory, File or Undetermined type, depending on how far
                // the checks got before the exception.
                string s = string.Format("DiskUtil.Delete error for {0} ({1})",
                    isDir ? "Directory" : isFile ? "File" : "Undetermined type", name);
                ExceptionLogger.AddToDefLog(exp, s, true);
                return false;
            }
        }

        /// <summary>
        /// Copies all contents of one directory to another.
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="targetDir"></param>
        public static void CopyDirectory(string sourceDir, string targetDir)
        {
            DirectoryInfo source = new DirectoryInfo(sourceDir);
            DirectoryInfo target = new DirectoryInfo(targetDir);

            // A missing source copies nothing and returns without logging.
            if (!source.Exists)
            {
                return;
            }
            if (!target.Exists)
            {
                target.Create();
            }
            string s;
            string t = target.FullName;
            //Copy files
            FileInfo[] files = source.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                s = Path.Combine(t, files[i].Name);
                // Each file goes through MoveOrCopyFile as a copy, which first deletes any
                // same-named entry in the target and logs errors instead of throwing.
                MoveOrCopyFile(false, files[i].FullName, s);
            }
            //Copy sub-directories
            DirectoryInfo[] dirs = source.GetDirectories();
            for (int i = 0; i < dirs.Length; i++)
            {
                s = Path.Combine(t, dirs[i].Name);
                // Recursing into each subfolder rebuilds the same tree under the target, with
                // files copied before subfolders at every level.
                CopyDirectory(dirs[i].FullName, s);
            }
        }
        private static bool AllFilesCopied(string sourceDir, string targetDir)
        {
            DirectoryInfo source = new DirectoryInfo(sourceDir);
            foreach (FileInfo f in source.GetFiles())
            {
                FileInfo copy = new FileInfo(Path.Combine(targetDir, f.Name));
                if (!copy.Exists || copy.Length != f.Length)
                    return false;
            }
            foreach (DirectoryInfo d in source.GetDirectories())
            {
                if (!AllFilesCopied(d.FullName, Path.Combine(targetDir, d.Name)))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Checks a directory to see if it exists, and if not and if requested, it creates it.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="create">true to create the path structure</param>
        /// <returns>result of creation, return of file exists</returns>
        public static bool CheckDirectory(string path, bool create)
        {
            // Returns false only when the path is missing and create is false; otherwise it
            // returns true, including after a creation attempt.
            if (!Directory.Exists(path))
                if (create)
                {
                    // Parents are created first by recursion, walking up until GetDirectoryName
                    // gives an empty string at the root.
                    string s = Path.GetDirectoryName(path);
                    if (s.Length > 0)
                    {
                        // Example: for \A\B\C with only \A present, the call recurses to \A\B,
                        // which recurses to \A (exists, returns true), then creates \A\B and
                        // finally \A\B\C.
                        CheckDirectory(s, true);
                        Directory.CreateDirectory(path);
                    }
                }
                else
                    return false;
            return true;
        }

        /// <summary>
        /// This just returns the root of the given path. It assumes no drive mappings.
        /// Does not work with UNC paths.
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        public static string GetRootDrive(string sPath)
        {
            // Example: \Card\Data\a.txt splits into an empty first part, Card, Data and a.txt; the
            // root \ joined with the second part gives \Card.
            string[] sParts = sPath.Split('\\');
            // A path with no backslash yields a single part, so an empty string is returned.
            if (sParts.Length < 2)
            {
                return string.Empty;
            }
            else
            {
                return Path.Combine(Path.GetPathRoot(sPath), sParts[1]);
            }
        }

        /// <summary>
        /// Evaluates if the root of a path exists and returns false if it doesn't.
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        public static bool CheckDriveRoot(string sPath)
        {
            string sRoot = GetRootDrive(sPath);
            // An empty root, from a path without any backslash, counts as missing.
            if (sRoot == string.Empty) return false;
            return Directory.Exists(sRoot);
        }
    }

    /// <summary>
    /// Queries the volume once, in the constructor; the three properties return that snapshot and
    /// are never refreshed.
    /// </summary>
    public class DiskInfo
    {
        string msDiskPath;
        UInt64 mlpFreeBytes;
        UInt64 mlpTotalNumberOfBytes;
        UInt64 mlpTotalNumberOfFreeBytes;

        public DiskInfo(string sDiskPath)
        {
            // Throws ArgumentException for a missing folder, and a general Exception if the native
            // query returns false.
            if (!Directory.Exists(sDiskPath))
                throw new ArgumentException("Specified disk does not exist.");
            msDiskPath = sDiskPath;
            if (!DiskUtil.GetDiskFreeSpace(sDiskPath, out mlpFreeBytes, out mlpTotalNumberOfBytes, out mlpTotalNumberOfFreeBytes))
                throw new Exception("Size retrieval failed.");
        }

        /// <summary>
        /// Bytes available to the calling user, which can be less than TotalFreeSpace.
        /// </summary>
        public UInt64 AvailableFreeSpace
        {
            get { return mlpFreeBytes; }
        }
        public UInt64 TotalSize
        {
            get { return mlpTotalNumberOfBytes; }
        }
        public UInt64 TotalFreeSpace
        {
            get { return mlpTotalNumberOfFreeBytes; }
        }
    }
}
