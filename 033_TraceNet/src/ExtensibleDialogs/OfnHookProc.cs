/*
 * Delegate shaped like a window-procedure hook: handle, message, two parameters.
 */
using System;


namespace ExtensibleDialogs
{
    internal delegate IntPtr OfnHookProc(IntPtr hWnd, UInt16 msg, IntPtr wParam, IntPtr lParam);
}
