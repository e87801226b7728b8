/*
 * The ways a results tree item can be opened (editor or viewer), and the delegates the results
 * selector and the editors that host it use to pass an item on with the way to open it.
 */
using Jalvinor.CF.TestData;

namespace Jalvinor.Windows.Controls
{
    public enum DDOpenType
    {
        None, BatchEdit, OpenTrace, OLTSEdit, OPMEdit, ReportWizard,
        OpenTraceSMAZ, OpenTraceSMZA, OpenTraceMMAZ, OpenTraceMMZA, TraceEdit, ResultsBrowser, Select, Insert
    }

    public delegate void ItemSelectedHandler(object sender, TreeItem item, DDOpenType openType);
    public delegate void LoadDetailsRequestHandler(object sender, TreeItem item);
    public delegate void TabChangeRequestHandler(object sender, TreeItem item, DDOpenType openType);
}
