/*
 * Lays out a notification block: the header at offset zero, then two native pointers at fixed
 * offsets.
 */
using System;
using System.Runtime.InteropServices;


namespace ExtensibleDialogs
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct OfNotify
    {
        [FieldOffset(0)]
        public NMHDR hdr;
        [FieldOffset(12)]
        public IntPtr ipOfn;
        [FieldOffset(16)]
        public IntPtr ipFile;
    }
}
