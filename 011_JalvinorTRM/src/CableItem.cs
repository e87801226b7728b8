/*
 * A cable of a loaded result file as the ATD editor lists it: the cable, the report it belongs to
 * and the file entry it was read from. The list shows the cable ID.
 */
using Jalvinor.CF.TestData;

namespace Jalvinor.TRM
{
    public class CableItem
    {
        public CableItem(Cable cable, OPMReport report, FileItem item)
        {
            Cable = cable;
            Report = report;
            Item = item;
        }

        public Cable Cable { get; private set; }
        public OPMReport Report { get; private set; }
        public FileItem Item { get; private set; }

        public override string ToString()
        {
            return Cable.CableID;
        }
    }
}
