/*
 * Typed DataSet behind the File storage style of MRUToolStripItem: one table MRUList whose rows
 * hold one recent-file path each (column mruentry), written and read as plain XML.
 */
using System;
using System.Data;

namespace Jalvinor.Windows.MRUFiles
{
    public class MRUListFile : DataSet
    {
        private MRUListDataTable mMRUList;

        public MRUListFile()
        {
            DataSetName = "MRUListFile";
            mMRUList = new MRUListDataTable();
            // Adding the table here makes MRUList and the DataSet's Tables collection share one
            // instance.
            Tables.Add(mMRUList);
        }

        public MRUListDataTable MRUList { get { return mMRUList; } }

        public class MRUListDataTable : DataTable
        {
            public MRUListDataTable() : base("MRUList")
            {
                Columns.Add("mruentry", typeof(string));
            }

            public MRUListRow AddMRUListRow(string mruentry)
            {
                // The cast holds because NewRowFromBuilder below builds every row of this table as
                // an MRUListRow.
                MRUListRow row = (MRUListRow)NewRow();
                row.mruentry = mruentry;
                // Until Rows.Add, the row is detached and is not written out with the DataSet.
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType() { return typeof(MRUListRow); }

            /// <summary>
            /// NewRow creates its rows through this override, which together with GetRowType gives
            /// the table typed rows.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MRUListRow(builder); }
        }

        public class MRUListRow : DataRow
        {
            internal MRUListRow(DataRowBuilder rb) : base(rb) { }

            public string mruentry
            {
                // A row whose mruentry was never set holds DBNull, and this cast then throws
                // InvalidCastException.
                get { return (string)this["mruentry"]; }
                set { this["mruentry"] = value; }
            }
        }
    }
}
