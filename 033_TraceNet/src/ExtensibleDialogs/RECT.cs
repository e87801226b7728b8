/*
 * Four ints marshalled in left, top, right, bottom order.
 */
using System.Runtime.InteropServices;


namespace ExtensibleDialogs
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
