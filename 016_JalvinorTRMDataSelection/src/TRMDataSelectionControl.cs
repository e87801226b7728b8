/*
 * Delegate types for the tree events DataSelectionControl raises and ResultsExplorer handles, each
 * passing the sender and the TreeItem involved.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Jalvinor.TRM.DataSelection
{
    public delegate void NodeDoubleClickedHandler(object sender, Jalvinor.CF.TestData.TreeItem item);
    public delegate void NodeSelectedHandler(object sender, Jalvinor.CF.TestData.TreeItem item);
    public delegate void FiberItemSelectedHandler(object sender, Jalvinor.CF.TestData.TreeItem item);
}
