/*
 * Event data for the results tree: the TreeItem of the node (or file) the event is about.
 */
using System;
using Jalvinor.CF.TestData;

namespace Jalvinor.Windows.Controls.ResultsManager
{
    public class TreeItemEventArgs : EventArgs
    {
        private TreeItem mItem;

        public TreeItemEventArgs(TreeItem item)
        {
            mItem = item;
        }

        public TreeItem TreeItem
        {
            get { return mItem; }
        }
    }
}
