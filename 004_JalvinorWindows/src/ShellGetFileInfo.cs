/*
 * Wraps the shell's SHGetFileInfo to fetch the small icon and type description of a file or
 * folder, and DestroyIcon to release the icon handle the shell hands back.
 */
using System;
using System.Runtime.InteropServices;

namespace Jalvinor.Windows
{
    /// <summary>
    /// Exposes the GetFileInfo from the shell.
    /// </summary>
    public class ShellGetFileInfo
    {
        /// <summary>
        /// Fills the SHFILEINFO passed by reference. The bits in uFlags decide which of its fields
        /// are set.
        /// </summary>
        [DllImport("shell32.dll")]
        internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        /// <summary>
        /// Releases icon handles. An icon obtained from SHGetFileInfo with SHGFI_ICON belongs to
        /// the caller and has to be freed this way.
        /// </summary>
        [DllImport("User32.dll")]
        internal static extern int DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Gets the file attributes for a file or folder and fills a SHFILEINFO.
        /// </summary>
        /// <remarks>http://msdn2.microsoft.com/en-us/library/bb762179.aspx</remarks>
        /// <param name="path">Required. Specifies the path of the mocurn as a file or directory.</param>
        /// <returns>Returns a SHFILEINFO structure.</returns>
        public static SHFILEINFO GetFileInfo(string path)
        {
            SHFILEINFO fi = new SHFILEINFO();
            // SHGFI_ICON with SHGFI_SMALLICON puts a small icon handle in hIcon, and
            // SHGFI_TYPENAME fills szTypeName. If the call fails, the fields keep their defaults,
            // which FileView recognizes by a zero hIcon.
            try { SHGetFileInfo(path, 0, ref fi, (uint)System.Runtime.InteropServices.Marshal.SizeOf(fi), SHGFI_ICON | SHGFI_TYPENAME | SHGFI_SMALLICON); }
            catch (DllNotFoundException) { } // no shell32 (Mono on Linux): no icon or type name
            return fi;
        }

        /// <summary>Retrieves the icon associated with the file type of a file into the large icon or the small icon.</summary>
        public const uint SHGFI_ICON = 0x000000100;
        /// <summary>Retrieves the display name for the file. It is the name displayed in Windows Explorer.</summary>
        public const uint SHGFI_DISPLAYNAME = 0x000000200;
        /// <summary>Retrieves the string that describes the file's type. The nature of this string is highly dependent upon the register's current state.</summary>
        /// <remarks>This is more of a display name and may have "File" in it. Don't use this for UI actions!</remarks>
        public const uint SHGFI_TYPENAME = 0x000000400;
        /// <summary>Retrieves the large-icon. The size of a large-icon is 32 by 32.</summary>
        public const uint SHGFI_LARGEICON = 0x000000000;
        /// <summary>Retrieves the small-icon. The size of a small-icon is 16 by 16.</summary>
        public const uint SHGFI_SMALLICON = 0x000000001;
    }
}
