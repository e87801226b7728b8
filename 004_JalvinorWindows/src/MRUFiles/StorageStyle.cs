/*
 * Where MRUToolStripItem keeps its list: isolated storage, an XML file in the user's application
 * data folder (File, also called XMLFile), or the application's user registry key.
 */
namespace Jalvinor.Windows.MRUFiles
{
    public enum StorageStyle
    {
        IsolatedStorage,
        File,
        Registry,
        XMLFile = File
    }
}
