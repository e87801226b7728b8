/*
 * Two ints marshalled in declared order, X first, then Y.
 */
using System.Runtime.InteropServices;


namespace ExtensibleDialogs
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct POINT
    {
        public int X;
        public int Y;
    }
}
