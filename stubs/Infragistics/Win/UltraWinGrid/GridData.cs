// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: reads a grid's DataSource (UltraDataSource, DataTable,
// DataSet, DataView or any list) as bands of keyed columns and rows of values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    internal class ColInfo
    {
        public string Key; public Type DataType = typeof(string); public string Caption; public bool ReadOnly;
    }

    /// <summary>One band of a data source: its columns, its rows, and the band below it.</summary>
    internal abstract class BandData
    {
        public string Key;
        public List<ColInfo> Columns = new List<ColInfo>();
        public BandData Child;
        public abstract IList GetItems(object parentItem);
        public abstract object GetValue(object item, string key);
        public abstract void SetValue(object item, string key, object value);

        /// <summary>Reads the band structure of a data source; null when the source is not supported.</summary>
        public static BandData From(object source)
        {
            if (source == null) return null;
            if (source is UltraDataSource) return new UdsBand((UltraDataSource)source, ((UltraDataSource)source).Band, true);
            if (source is DataSet) return ((DataSet)source).Tables.Count > 0 ? new TableBand(((DataSet)source).Tables[0], null) : null;
            if (source is DataTable) return new TableBand((DataTable)source, null);
            if (source is DataView) return new TableBand(((DataView)source).Table, null, (DataView)source);
            if (source is BindingSource && ((BindingSource)source).List is DataView)
                return new TableBand(((DataView)((BindingSource)source).List).Table, null, (DataView)((BindingSource)source).List);
            IList list = source as IList;
            if (list == null && source is IListSource) list = ((IListSource)source).GetList();
            if (list == null && source is Type) return new ListBand(null, (Type)source);
            return list == null ? null : new ListBand(list, null);
        }
    }

    internal class UdsBand : BandData
    {
        readonly UltraDataSource mSource; readonly bool mRoot;
        public UdsBand(UltraDataSource source, UltraDataBand band, bool root)
        {
            mSource = source; mRoot = root; Key = band.Key;
            foreach (UltraDataColumn c in band.Columns)
                Columns.Add(new ColInfo { Key = c.Key, DataType = c.DataType ?? typeof(string), Caption = c.Key, ReadOnly = c.ReadOnly == DefaultableBoolean.True });
            if (band.ChildBands.Count > 0) Child = new UdsBand(source, band.ChildBands[0], false);
        }
        public override IList GetItems(object parentItem)
        {
            List<object> l = new List<object>();
            if (mRoot && parentItem == null) foreach (UltraDataRow r in mSource.Rows) l.Add(r);
            return l;
        }
        public override object GetValue(object item, string key) { return ((UltraDataRow)item)[key]; }
        public override void SetValue(object item, string key, object value) { ((UltraDataRow)item)[key] = value; }
    }

    internal class TableBand : BandData
    {
        readonly DataTable mTable; readonly DataRelation mRelation; readonly DataView mView;
        public TableBand(DataTable table, DataRelation relation, DataView view = null)
        {
            mTable = table; mRelation = relation; mView = view; Key = relation != null ? relation.RelationName : table.TableName;
            foreach (DataColumn c in table.Columns)
                Columns.Add(new ColInfo { Key = c.ColumnName, DataType = c.DataType, Caption = c.Caption, ReadOnly = c.ReadOnly });
            // Only the first child relation becomes a child band. UltraGrid shows one child band
            // for each relation of the table.
            if (table.ChildRelations.Count > 0) Child = new TableBand(table.ChildRelations[0].ChildTable, table.ChildRelations[0]);
        }
        public DataTable Table { get { return mTable; } }
        public override IList GetItems(object parentItem)
        {
            List<object> l = new List<object>();
            if (parentItem == null && mRelation == null)
            {
                if (mView != null) { foreach (DataRowView v in mView) l.Add(v.Row); }
                else foreach (DataRow r in mTable.Rows) if (r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached) l.Add(r);
            }
            else if (parentItem is DataRow && mRelation != null)
                foreach (DataRow r in ((DataRow)parentItem).GetChildRows(mRelation)) l.Add(r);
            return l;
        }
        public override object GetValue(object item, string key)
        {
            DataRow r = (DataRow)item;
            return r.Table.Columns.Contains(key) && r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached ? r[key] : DBNull.Value;
        }
        public override void SetValue(object item, string key, object value)
        {
            DataRow r = (DataRow)item;
            DataColumn c = r.Table.Columns[key];
            if (c == null) return;
            if (value == null) value = DBNull.Value;
            if (value != DBNull.Value && !c.DataType.IsInstanceOfType(value) && value is IConvertible)
                value = Convert.ChangeType(value, c.DataType, System.Globalization.CultureInfo.CurrentCulture);
            r[key] = value;
        }
    }

    internal class ListBand : BandData
    {
        readonly IList mList; readonly PropertyDescriptorCollection mProps;
        public ListBand(IList list, Type itemType)
        {
            mList = list;
            mProps = list != null ? ListBindingHelper.GetListItemProperties(list) : TypeDescriptor.GetProperties(itemType);
            // No child band is ever set for list items, so properties that hold lists stay plain
            // columns. UltraGrid shows such properties as child bands.
            Key = itemType != null ? itemType.Name : "Band 0";
            foreach (PropertyDescriptor p in mProps)
                Columns.Add(new ColInfo { Key = p.Name, DataType = p.PropertyType, Caption = p.DisplayName, ReadOnly = p.IsReadOnly });
        }
        public override IList GetItems(object parentItem)
        {
            List<object> l = new List<object>();
            if (parentItem == null && mList != null) foreach (object o in mList) l.Add(o);
            return l;
        }
        public override object GetValue(object item, string key)
        {
            PropertyDescriptor p = mProps.Find(key, true);
            return p == null || item == null ? DBNull.Value : (p.GetValue(item) ?? DBNull.Value);
        }
        public override void SetValue(object item, string key, object value)
        {
            PropertyDescriptor p = mProps.Find(key, true);
            if (p == null || p.IsReadOnly) return;
            if (value == DBNull.Value) value = null;
            if (value != null && !p.PropertyType.IsInstanceOfType(value) && value is IConvertible)
                value = Convert.ChangeType(value, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            p.SetValue(item, value);
        }
    }
}
