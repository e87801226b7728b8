/*
 * Structure that shell32's SHGetFileInfo fills (see ShellGetFileInfo).
 */
using System;
using System.Runtime.InteropServices;

namespace Jalvinor.Windows
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public IntPtr iIcon;
        public uint dwAttributes;
        /// <summary>
        /// ByValTStr with SizeConst embeds fixed arrays of 260 and 80 characters inline, so the
        /// sequential layout matches the native structure SHGetFileInfo fills.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
