// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: a drop-down list over a Windows Forms ComboBox whose
// items are the rows of its DataSource, shown by DisplayMember (else the first visible column).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Builds a single band of rows from the DataSource, rebuilding it when the DataSource is
    /// replaced, when an UltraDataSource raises Changed or when a DataTable raises RowChanged; it
    /// then refills the ComboBox items, one per row, and tries to reselect the row that was
    /// selected before. Each item shows the row's DisplayMember cell, else its first visible
    /// column. Value reads the ValueMember cell of the selected row, and setting it selects the
    /// first row whose cell equals the value. RowSelected and ValueChanged are not raised while the
    /// items are being refilled.
    /// </summary>
    public class UltraCombo : ComboBox, IGridHost, ISupportInitialize
    {
        readonly UltraGridLayout mLayout;
        object mDataSource;
        UltraGridRowsCollection mRows;
        bool mFilling;

        public UltraCombo()
        {
            mLayout = new UltraGridLayout(this);
            base.DropDownStyle = ComboBoxStyle.DropDown;
        }

        public event EventHandler ValueChanged;
        public event EventHandler RowSelected;

        public UltraGridLayout DisplayLayout { get { return mLayout; } }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public CharacterCasing CharacterCasing { get; set; }
        public new string DisplayMember { get { return mDisplayMember; } set { mDisplayMember = value; Fill(); } }
        public new string ValueMember { get { return mValueMember; } set { mValueMember = value; } }
        string mDisplayMember, mValueMember;

        public new UltraComboStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? UltraComboStyle.DropDownList : UltraComboStyle.DropDown; }
            set { base.DropDownStyle = value == UltraComboStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public new object DataSource
        {
            get { return mDataSource; }
            set
            {
                if (mDataSource is UltraDataSource) ((UltraDataSource)mDataSource).Changed -= Source_Changed;
                if (mDataSource is System.Data.DataTable) ((System.Data.DataTable)mDataSource).RowChanged -= Table_Changed;
                mDataSource = value;
                if (mDataSource is UltraDataSource) ((UltraDataSource)mDataSource).Changed += Source_Changed;
                if (mDataSource is System.Data.DataTable) ((System.Data.DataTable)mDataSource).RowChanged += Table_Changed;
                Rebuild();
            }
        }
        void Source_Changed(object sender, EventArgs e) { Rebuild(); }
        void Table_Changed(object sender, System.Data.DataRowChangeEventArgs e) { Rebuild(); }

        public UltraGridRowsCollection Rows { get { return mRows ?? (mRows = new UltraGridRowsCollection(null)); } }

        public UltraGridRow SelectedRow
        {
            get { Item it = SelectedItem as Item; return it == null ? null : it.Row; }
            set
            {
                if (value == null) { SelectedIndex = -1; return; }
                for (int i = 0; i < Items.Count; i++) if (((Item)Items[i]).Row == value) { SelectedIndex = i; return; }
            }
        }

        /// <summary>The ValueMember cell of the selected row (else the selected row's display text).</summary>
        public object Value
        {
            get
            {
                UltraGridRow r = SelectedRow;
                if (r == null) return Text;
                return !string.IsNullOrEmpty(mValueMember) && r.Band.Columns.Exists(mValueMember) ? r.Cells[mValueMember].Value : (object)r.ToString();
            }
            set
            {
                foreach (UltraGridRow r in Rows)
                {
                    object v = !string.IsNullOrEmpty(mValueMember) && r.Band.Columns.Exists(mValueMember) ? r.Cells[mValueMember].Value : null;
                    if (Equals(v, value)) { SelectedRow = r; return; }
                }
                SelectedIndex = -1;
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (base.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    for (int i = 0; i < Items.Count; i++) if (Items[i].ToString() == value) { SelectedIndex = i; return; }
                    SelectedIndex = -1;
                }
                else base.Text = value;
            }
        }

        void Rebuild()
        {
            UltraGridRow selected = SelectedRow;
            BandData d = BandData.From(mDataSource);
            mLayout.Bands.List.Clear();
            mRows = new UltraGridRowsCollection(null);
            if (d != null)
            {
                UltraGridBand band = new UltraGridBand(d.Key, -1);
                band.Layout = mLayout; band.Data = d;
                foreach (ColInfo ci in d.Columns) { UltraGridColumn c = new UltraGridColumn(ci.Key); c.DataType = ci.DataType; band.Columns.Add(c); }
                mLayout.Bands.List.Add(band);
                mRows.Band = band;
                int n = 0;
                foreach (object o in d.GetItems(null))
                {
                    object key = o;
                    UltraGridRow r = new UltraGridRow(band, o, null); r.Siblings = mRows; r.ListIndex = n++; mRows.List.Add(r);
                }
            }
            Fill();
            if (selected != null)
                foreach (UltraGridRow r in mRows) if (ReferenceEquals(r.ListObject, selected.ListObject)) { SelectedRow = r; break; }
        }

        void Fill()
        {
            mFilling = true;
            try
            {
                BeginUpdate();
                Items.Clear();
                if (mRows != null) foreach (UltraGridRow r in mRows) Items.Add(new Item(this, r));
                EndUpdate();
            }
            finally { mFilling = false; }
        }

        internal string TextOf(UltraGridRow r)
        {
            if (!string.IsNullOrEmpty(mDisplayMember) && r.Band.Columns.Exists(mDisplayMember)) return r.Cells[mDisplayMember].Text;
            foreach (UltraGridColumn c in r.Band.Columns) if (!c.Hidden) return r.Cells[c].Text;
            return r.Band.Columns.Count > 0 ? r.Cells[0].Text : string.Empty;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (mFilling) return;
            if (RowSelected != null) RowSelected(this, e);
            if (ValueChanged != null) ValueChanged(this, e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!mFilling && base.DropDownStyle != ComboBoxStyle.DropDownList && SelectedIndex < 0 && ValueChanged != null) ValueChanged(this, e);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        sealed class Item
        {
            readonly UltraCombo mOwner;
            public readonly UltraGridRow Row;
            public Item(UltraCombo owner, UltraGridRow row) { mOwner = owner; Row = row; }
            public override string ToString() { return mOwner.TextOf(Row); }
        }

        // IGridHost: the combo keeps no cell selection or edit state of its own.
        UltraGridRowsCollection IGridHost.GetRows() { return Rows; }
        void IGridHost.OnLayoutChanged() { }
        void IGridHost.OnDesignChanged() { }
        void IGridHost.OnColumnChanged(UltraGridColumn column) { if (column.Band != null && mLayout.Bands.List.Contains(column.Band)) Fill(); }
        void IGridHost.OnRowChanged(UltraGridRow row) { if (row == null && mRows != null) GridSort.Sort(mRows); }
        UIElement IGridHost.HitTest(Point clientPoint) { return new UIElement(); }
        void IGridHost.Repaint() { Invalidate(); }
        int IGridHost.GetColumnWidth(UltraGridColumn column, int stored) { return stored; }
        void IGridHost.SetRowSelected(UltraGridRow row, bool selected) { if (selected) SelectedRow = row; else if (SelectedRow == row) SelectedIndex = -1; }
        bool IGridHost.GetRowSelected(UltraGridRow row) { return SelectedRow == row; }
        void IGridHost.SetCellSelected(UltraGridCell cell, bool selected) { }
        bool IGridHost.GetCellSelected(UltraGridCell cell) { return false; }
        void IGridHost.ActivateRow(UltraGridRow row) { SelectedRow = row; }
        bool IGridHost.IsInEditMode(UltraGridCell cell) { return false; }
        void IGridHost.AutoResize(UltraGridColumn column) { }
        void IGridHost.ScrollRows(RowScrollAction action) { }
    }
}
