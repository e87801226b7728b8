namespace Trace_Net.Forms
{
    /// <summary>
    /// Print styles for reports
    /// </summary>
    public enum PrintStyle
    {
        /// <summary>
        /// Display a preview of report
        /// </summary>
        Preview,
        /// <summary>
        /// Display the report as a PDF file
        /// </summary>
        PDF,
        /// <summary>
        /// Print the report to the default printer
        /// </summary>
        Printer,
        /// <summary>
        /// Debug output of the report
        /// </summary>
        Debug,
    }
}
