/*
 * Where MRUToolStripItem shows its entries: in the anchor item's drop-down (Popup), or inserted
 * after the anchor on its strip, with the anchor shown above them (InlineWithSeparator) or hidden
 * (FilePathOnly).
 */
namespace Jalvinor.Windows.MRUFiles
{
    public enum MRUStyle
    {
        Popup,
        InlineWithSeparator,
        FilePathOnly
    }
}
