/*
 * Mirrors the native notification header using fixed byte offsets so it can be marshalled
 * directly.
 */
using System;
using System.Runtime.InteropServices;

namespace ExtensibleDialogs
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct NMHDR
    {
        [FieldOffset(0)]
        public System.IntPtr hWndFrom;
        /// <summary>
        /// Offset 4 assumes hWndFrom occupies four bytes.
        /// </summary>
        [FieldOffset(4)]
        public System.UInt16 idFrom;
        [FieldOffset(8)]
        public System.UInt16 code;
    }
}
