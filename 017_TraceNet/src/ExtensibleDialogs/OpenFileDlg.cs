/*
 * Declares managed copies of Win32 common-dialog structures and the hook callback type, for
 * calling the file dialog through interop. The explicit offsets assume 4-byte pointers, as in a
 * 32-bit process.
 */
using System;
using System.Runtime.InteropServices;

namespace ExtensibleDialogs
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct NMHDR
    {
        [FieldOffset(0)]
        public IntPtr hWndFrom;
        [FieldOffset(4)]
        public ushort idFrom;
        [FieldOffset(8)]
        public ushort code;
    }

    [StructLayout(LayoutKind.Explicit)]
    internal struct OfNotify
    {
        [FieldOffset(0)]
        public NMHDR hdr;
        /// <summary>
        /// This offset follows the 12 bytes that NMHDR takes up at offsets 0 to 11.
        /// </summary>
        [FieldOffset(12)]
        public IntPtr ipOfn;
        [FieldOffset(16)]
        public IntPtr ipFile;
    }

    internal delegate IntPtr OfnHookProc(IntPtr hWnd, ushort msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Fields keep their declared order, so this order must match the native structure. lStructSize
    /// must hold its marshalled size.
    /// </summary>
    internal struct OpenFileName
    {
        public int lStructSize;
        public IntPtr hwndOwner;
        public IntPtr hInstance;
        public IntPtr lpstrFilter;
        public IntPtr lpstrCustomFilter;
        public int nMaxCustFilter;
        public int nFilterIndex;
        public IntPtr lpstrFile;
        public int nMaxFile;
        public IntPtr lpstrFileTitle;
        public int nMaxFileTitle;
        public IntPtr lpstrInitialDir;
        public IntPtr lpstrTitle;
        public int Flags;
        public short nFileOffset;
        public short nFileExtension;
        public IntPtr lpstrDefExt;
        public int lCustData;
        /// <summary>
        /// This is marshalled as a function pointer, so the delegate must stay referenced while the
        /// dialog runs.
        /// </summary>
        public OfnHookProc lpfnHook;
        public IntPtr lpTemplateName;
        public IntPtr pvReserved;
        public int dwReserved;
        public int FlagsEx;
    }

    internal struct POINT
    {
        public int X;
        public int Y;
    }

    internal struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
