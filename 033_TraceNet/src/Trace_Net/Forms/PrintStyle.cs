/*
 * Output targets that a print action can choose between: preview, PDF, printer or debug.
 */
namespace Trace_Net.Forms
{
    #region Other Data Types used with Dialogs
    internal enum PrintStyle
    {
        Preview,
        PDF,
        Printer,
        Debug
    }
    #endregion
}
