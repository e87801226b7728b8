// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: an in-memory table (band of typed columns and rows of
// values) that an UltraGrid or UltraCombo shows. It raises Changed so bound grids refresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinDataSource
{
    public class UltraDataSource : Component, ISupportInitialize
    {
        public UltraDataSource() { Band = new UltraDataBand(this, "Band 0"); Rows = new UltraDataRowsCollection(this); }
        public UltraDataSource(IContainer container) : this() { if (container != null) container.Add(this); }
        public UltraDataBand Band { get; private set; }
        public UltraDataRowsCollection Rows { get; private set; }

        /// <summary>Raised when columns, rows or values change.</summary>
        public event EventHandler Changed;
        int mSuspend;
        internal void OnChanged() { if (mSuspend == 0 && Changed != null) Changed(this, EventArgs.Empty); }
        public void BeginInit() { mSuspend++; }
        public void EndInit() { if (mSuspend > 0) mSuspend--; OnChanged(); }
    }

    public class UltraDataBand
    {
        internal UltraDataBand(UltraDataSource owner, string key)
        {
            Owner = owner; Key = key;
            Columns = new UltraDataColumnsCollection(this);
            ChildBands = new UltraDataBandsCollection(owner, this);
        }
        internal UltraDataSource Owner { get; private set; }
        public string Key { get; set; }
        public DefaultableBoolean AllowAdd { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public UltraDataColumnsCollection Columns { get; private set; }
        public UltraDataBandsCollection ChildBands { get; private set; }
        public UltraDataBand ParentBand { get; internal set; }
        public override string ToString() { return Key; }
    }

    public class UltraDataBandsCollection : ListCollectionBase<UltraDataBand>
    {
        readonly UltraDataSource mOwner; readonly UltraDataBand mParent;
        internal UltraDataBandsCollection(UltraDataSource owner, UltraDataBand parent) { mOwner = owner; mParent = parent; }
        public UltraDataBand this[string key]
        {
            get
            {
                foreach (UltraDataBand b in mList) if (string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase)) return b;
                throw new ArgumentException("Key not found: " + key);
            }
        }
        public bool Exists(string key) { foreach (UltraDataBand b in mList) if (string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase)) return true; return false; }
        public UltraDataBand Add(string key)
        {
            UltraDataBand b = new UltraDataBand(mOwner, key); b.ParentBand = mParent; mList.Add(b); mOwner.OnChanged(); return b;
        }
        public void Clear() { mList.Clear(); mOwner.OnChanged(); }
    }

    public class UltraDataColumn
    {
        public UltraDataColumn() : this(string.Empty) { }
        public UltraDataColumn(string key) { Key = key; DataType = typeof(string); }
        public string Key { get; set; }
        public Type DataType { get; set; }
        public object Tag { get; set; }
        public DefaultableBoolean ReadOnly { get; set; }
        public object DefaultValue { get; set; }
        public UltraDataBand Band { get; internal set; }
        public int Index { get { return Band == null ? -1 : Band.Columns.IndexOf(this); } }
        public override string ToString() { return Key; }
    }

    public class UltraDataColumnsCollection : ListCollectionBase<UltraDataColumn>
    {
        readonly UltraDataBand mBand;
        internal UltraDataColumnsCollection(UltraDataBand band) { mBand = band; }
        public UltraDataColumn this[string key]
        {
            get
            {
                int i = IndexOf(key);
                if (i < 0) throw new ArgumentException("Key not found: " + key);
                return mList[i];
            }
        }
        public int IndexOf(UltraDataColumn col) { return mList.IndexOf(col); }
        public int IndexOf(string key)
        {
            for (int i = 0; i < mList.Count; i++) if (string.Equals(mList[i].Key, key, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        public bool Exists(string key) { return IndexOf(key) >= 0; }
        public UltraDataColumn Add(string key) { return Add(key, typeof(string)); }
        public UltraDataColumn Add(string key, Type dataType)
        {
            if (Exists(key)) throw new ArgumentException("Key already exists: " + key);
            UltraDataColumn c = new UltraDataColumn(key); c.DataType = dataType ?? typeof(string);
            Add(c);
            return c;
        }
        public int Add(UltraDataColumn column)
        {
            column.Band = mBand; mList.Add(column); mBand.Owner.OnChanged(); return mList.Count - 1;
        }
        public void AddRange(object[] columns) { foreach (object o in columns) { UltraDataColumn c = (UltraDataColumn)o; c.Band = mBand; mList.Add(c); } mBand.Owner.OnChanged(); }
        public void Remove(string key) { int i = IndexOf(key); if (i >= 0) { mList.RemoveAt(i); mBand.Owner.OnChanged(); } }
        public void Clear() { mList.Clear(); mBand.Owner.OnChanged(); }
    }

    /// <summary>One row; values are kept by column key (unset values read as DBNull).</summary>
    public class UltraDataRow
    {
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly UltraDataSource mOwner;
        internal UltraDataRow(UltraDataSource owner) { mOwner = owner; }
        /// <summary>
        /// Band is always the owner's root band, and this row keeps only the values of its cells.
        /// It has no rows of the child bands, whereas in Infragistics each row can carry child rows
        /// under every child band.
        /// </summary>
        public UltraDataBand Band { get { return mOwner.Band; } }
        public int Index { get { return mOwner.Rows.IndexOf(this); } }
        public object Tag { get; set; }
        public object this[string key]
        {
            get { object v; return mValues.TryGetValue(key, out v) ? v : DBNull.Value; }
            set { SetCellValue(key, value); }
        }
        public object this[int columnIndex]
        {
            get { return this[Band.Columns[columnIndex].Key]; }
            set { SetCellValue(Band.Columns[columnIndex].Key, value); }
        }
        public object this[UltraDataColumn column]
        {
            get { return this[column.Key]; }
            set { SetCellValue(column.Key, value); }
        }
        public object GetCellValue(string key) { return this[key]; }
        public object GetCellValue(int index) { return this[Band.Columns[index].Key]; }
        public void SetCellValue(string key, object value)
        {
            int i = Band.Columns.IndexOf(key);
            if (i >= 0 && value != null && value != DBNull.Value)
            {
                Type t = Band.Columns[i].DataType;
                if (t != null && t != typeof(object) && !t.IsInstanceOfType(value) && value is IConvertible)
                {
                    try { value = Convert.ChangeType(value, t, System.Globalization.CultureInfo.CurrentCulture); } catch { }
                }
            }
            mValues[key] = value;
            mOwner.OnChanged();
        }
    }

    public class UltraDataRowsCollection : ListCollectionBase<UltraDataRow>
    {
        readonly UltraDataSource mOwner;
        internal UltraDataRowsCollection(UltraDataSource owner) { mOwner = owner; }
        public int IndexOf(UltraDataRow row) { return mList.IndexOf(row); }
        public UltraDataRow Add() { UltraDataRow r = new UltraDataRow(mOwner); mList.Add(r); mOwner.OnChanged(); return r; }
        /// <summary>Adds a row whose values are given in column order.</summary>
        public UltraDataRow Add(object[] cellValues)
        {
            UltraDataRow r = new UltraDataRow(mOwner);
            mList.Add(r);
            if (cellValues != null)
                for (int i = 0; i < cellValues.Length && i < mOwner.Band.Columns.Count; i++)
                    r.SetCellValue(mOwner.Band.Columns[i].Key, cellValues[i]);
            mOwner.OnChanged();
            return r;
        }
        public void Remove(UltraDataRow row) { if (mList.Remove(row)) mOwner.OnChanged(); }
        public void RemoveAt(int index) { mList.RemoveAt(index); mOwner.OnChanged(); }
        public void Clear() { mList.Clear(); mOwner.OnChanged(); }
    }
}
