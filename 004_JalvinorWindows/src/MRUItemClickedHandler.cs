/*
 * Handler for MRUToolStripItem.MRUItemClicked; e.File is the full path of the chosen entry.
 */
namespace Jalvinor.Windows
{
    public delegate void MRUItemClickedHandler(object sender, MRUItemClickedEventArgs e);
}
