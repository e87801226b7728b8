// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: the grid's layout (bands, columns, override settings),
// rows and cells. The owning UltraGrid/UltraCombo shows them through a Windows Forms control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>What the layout needs from the control that shows it.</summary>
    internal interface IGridHost
    {
        UltraGridRowsCollection GetRows();
        void OnLayoutChanged();
        void OnDesignChanged();
        void OnColumnChanged(UltraGridColumn column);
        void OnRowChanged(UltraGridRow row);
        void Repaint();
        UIElement HitTest(Point clientPoint);
        int GetColumnWidth(UltraGridColumn column, int stored);
        void SetRowSelected(UltraGridRow row, bool selected);
        bool GetRowSelected(UltraGridRow row);
        void SetCellSelected(UltraGridCell cell, bool selected);
        bool GetCellSelected(UltraGridCell cell);
        void ActivateRow(UltraGridRow row);
        bool IsInEditMode(UltraGridCell cell);
        void AutoResize(UltraGridColumn column);
        void ScrollRows(RowScrollAction action);
    }

    public class UltraGridOverride
    {
        public Appearance ActiveCellAppearance { get; set; }
        public Appearance ActiveRowAppearance { get; set; }
        public Appearance CardAreaAppearance { get; set; }
        public Appearance CellAppearance { get; set; }
        public Appearance GroupByRowAppearance { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public Appearance RowAppearance { get; set; }
        public Appearance ReadOnlyCellAppearance { get; set; }
        public Appearance TemplateAddRowAppearance { get; set; }
        public Appearance SelectedRowAppearance { get; set; }
        public Appearance SelectedCellAppearance { get; set; }
        public AllowAddNew AllowAddNew { get; set; }
        public AllowColMoving AllowColMoving { get; set; }
        public AllowColSizing AllowColSizing { get; set; }
        public AllowColSwapping AllowColSwapping { get; set; }
        public AllowGroupMoving AllowGroupMoving { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public AllowRowSummaries AllowRowSummaries { get; set; }
        public Infragistics.Win.Layout.GridBagLayoutAllowMoving AllowRowLayoutColMoving { get; set; }
        public RowLayoutSizing AllowRowLayoutLabelSizing { get; set; }
        public Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing AllowRowLayoutLabelSpanSizing { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public int CellPadding { get; set; }
        public FixedHeaderIndicator FixedHeaderIndicator { get; set; }
        public FixedRowIndicator FixedRowIndicator { get; set; }
        public FixedRowSortOrder FixedRowSortOrder { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public int MaxSelectedRows { get; set; }
        public MultiCellSelectionMode MultiCellSelectionMode { get; set; }
        public string NullText { get; set; }
        public RowFilterAction RowFilterAction { get; set; }
        public RowSelectorHeaderStyle RowSelectorHeaderStyle { get; set; }
        public RowSelectorNumberStyle RowSelectorNumberStyle { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public RowSizing RowSizing { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeGroupByRow { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }
        public DefaultableBoolean WrapHeaderText { get; set; }
    }

    public class GroupByBox
    {
        public Appearance Appearance { get; set; }
        public Appearance BandLabelAppearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance PromptAppearance { get; set; }
        public bool Hidden { get; set; }
    }

    public class ColScrollRegion
    {
        public ColScrollRegion(int width) { Width = width; }
        public int Width { get; set; }
    }
    public class ColScrollRegionsCollection : List<ColScrollRegion> { }

    public class RowScrollRegion
    {
        readonly IGridHost mHost;
        internal RowScrollRegion(IGridHost host) { mHost = host; }
        public void Scroll(RowScrollAction action) { if (mHost != null) mHost.ScrollRows(action); }
    }

    /// <summary>The part of the grid's drawing used for hit tests.</summary>
    public class GridUIElement : UIElement
    {
        readonly IGridHost mHost;
        internal GridUIElement(IGridHost host) { mHost = host; }
        public override UIElement ElementFromPoint(Point point) { return mHost == null ? new UIElement() : (mHost.HitTest(point) ?? new UIElement()); }
    }

    /// <summary>The part of the grid's drawing that shows one cell (contexts: the cell, its row and column).</summary>
    public class CellUIElement : UIElement
    {
        internal CellUIElement(Rectangle rect, params object[] context) : base(rect, context) { }
    }

    public class UltraGridLayout
    {
        internal IGridHost Host;
        internal UltraGridLayout(IGridHost host)
        {
            Host = host; Override = new UltraGridOverride(); GroupByBox = new GroupByBox();
            Bands = new BandsCollection(this); BandsSerializer = new BandsCollection(this);
            ColScrollRegions = new ColScrollRegionsCollection(); UIElement = new GridUIElement(host);
            ScrollBounds = ScrollBounds.ScrollToLastItem;
        }
        Appearance mAppearance;
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; Changed(); } }
        AutoFitStyle mAutoFit;
        public AutoFitStyle AutoFitStyle { get { return mAutoFit; } set { mAutoFit = value; Changed(); } }
        public UIElementBorderStyle BorderStyle { get; set; }
        public DefaultableBoolean CaptionVisible { get; set; }
        public DefaultableBoolean ColumnChooserEnabled { get; set; }
        public int MaxBandDepth { get; set; }
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        Scrollbars mScrollbars;
        public Scrollbars Scrollbars { get { return mScrollbars; } set { mScrollbars = value; Changed(); } }
        public TabNavigation TabNavigation { get; set; }
        public bool UseFixedHeaders { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
        public GroupByBox GroupByBox { get; private set; }
        public UltraGridOverride Override { get; private set; }
        public BandsCollection Bands { get; private set; }
        /// <summary>Bands written by a form designer; their column settings apply to the bound bands of the same key or index.</summary>
        public BandsCollection BandsSerializer { get; private set; }
        public ColScrollRegionsCollection ColScrollRegions { get; private set; }
        public UIElement UIElement { get; private set; }
        public UltraGridRowsCollection Rows { get { return Host == null ? null : Host.GetRows(); } }
        internal void Changed() { if (Host != null) Host.OnLayoutChanged(); }
        internal void DesignChanged() { if (Host != null) Host.OnDesignChanged(); }
        internal void Sync() { if (Host != null) Host.GetRows(); }
    }

    public class BandsCollection : IEnumerable
    {
        readonly List<UltraGridBand> mList = new List<UltraGridBand>();
        readonly UltraGridLayout mLayout;
        internal BandsCollection(UltraGridLayout layout) { mLayout = layout; }
        public int Count { get { mLayout.Sync(); return mList.Count; } }
        public UltraGridBand this[int index] { get { mLayout.Sync(); return mList[index]; } }
        public UltraGridBand this[string key]
        {
            get { mLayout.Sync(); foreach (UltraGridBand b in mList) if (string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase)) return b; throw new ArgumentException("Key not found: " + key); }
        }
        public bool Exists(string key) { foreach (UltraGridBand b in mList) if (string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase)) return true; return false; }
        public void Add(UltraGridBand band) { band.Layout = mLayout; mList.Add(band); if (ReferenceEquals(this, mLayout.BandsSerializer)) mLayout.DesignChanged(); else mLayout.Changed(); }
        internal List<UltraGridBand> List { get { return mList; } }
        public IEnumerator GetEnumerator() { mLayout.Sync(); return mList.GetEnumerator(); }
    }

    public class BandHeader
    {
        public string Caption { get; set; }
        public Appearance Appearance { get; set; }
    }

    public class UltraGridBand
    {
        public UltraGridBand(string key, int parentIndex)
        {
            Key = key; ParentIndex = parentIndex; Columns = new ColumnsCollection(this);
            SortedColumns = new SortedColumnsCollection(this); Override = new UltraGridOverride(); Header = new BandHeader();
        }
        internal BandData Data;
        internal int ParentIndex;
        public UltraGridLayout Layout { get; internal set; }
        public string Key { get; set; }
        public int Index { get { return Layout == null ? 0 : Layout.Bands.List.IndexOf(this); } }
        public UltraGridBand ParentBand { get; internal set; }
        public ColumnsCollection Columns { get; private set; }
        public SortedColumnsCollection SortedColumns { get; private set; }
        public UltraGridOverride Override { get; private set; }
        public BandHeader Header { get; private set; }
        public bool Hidden { get; set; }
        public bool ColHeadersVisible { get { return mColHeaders; } set { mColHeaders = value; if (Layout != null) Layout.Changed(); } }
        bool mColHeaders = true;
        public bool GroupHeadersVisible { get; set; }
        public LabelPosition RowLayoutLabelPosition { get; set; }
        public RowLayoutStyle RowLayoutStyle { get; set; }
        public bool UseRowLayout { get; set; }
        /// <summary>Indent of this band's rows under their parent row.</summary>
        public int IndentationGroupByRowResolved { get { return ParentBand == null ? 0 : 16; } }
        public override string ToString() { return Key; }
    }

    public class ColumnsCollection : ListCollectionBase<UltraGridColumn>
    {
        readonly UltraGridBand mBand;
        internal ColumnsCollection(UltraGridBand band) { mBand = band; }
        public UltraGridColumn this[string key]
        {
            get { int i = IndexOf(key); if (i < 0) throw new ArgumentException("Key not found: " + key); return mList[i]; }
        }
        public int IndexOf(string key)
        {
            for (int i = 0; i < mList.Count; i++) if (string.Equals(mList[i].Key, key, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        public int IndexOf(UltraGridColumn column) { return mList.IndexOf(column); }
        public bool Exists(string key) { return IndexOf(key) >= 0; }
        public UltraGridColumn Add(string key) { UltraGridColumn c = new UltraGridColumn(key); Add(c); return c; }
        internal void Add(UltraGridColumn c) { c.Band = mBand; mList.Add(c); }
        public void AddRange(object[] columns) { foreach (object o in columns) Add((UltraGridColumn)o); }
        internal void Clear() { mList.Clear(); }
        internal List<UltraGridColumn> List { get { return mList; } }
    }

    public class SortedColumnsCollection : ListCollectionBase<UltraGridColumn>
    {
        readonly UltraGridBand mBand;
        internal SortedColumnsCollection(UltraGridBand band) { mBand = band; }
        public int Add(UltraGridColumn column, bool descending) { return Add(column, descending, false); }
        /// <summary>
        /// groupBy is ignored, so the column only becomes a sort key. In Infragistics, passing true
        /// also groups the band's rows by that column.
        /// </summary>
        public int Add(UltraGridColumn column, bool descending, bool groupBy)
        {
            if (column == null) return -1;
            mList.Remove(column); mList.Add(column);
            column.mSortIndicator = descending ? SortIndicator.Descending : SortIndicator.Ascending;
            Changed();
            return mList.Count - 1;
        }
        public void Remove(UltraGridColumn column) { if (mList.Remove(column)) { column.mSortIndicator = SortIndicator.None; Changed(); } }
        public void Clear() { foreach (UltraGridColumn c in mList) c.mSortIndicator = SortIndicator.None; mList.Clear(); Changed(); }
        void Changed() { if (mBand.Layout != null && mBand.Layout.Host != null) mBand.Layout.Host.OnRowChanged(null); }
        internal List<UltraGridColumn> List { get { return mList; } }
    }

    public class ColumnHeader
    {
        readonly UltraGridColumn mColumn;
        internal ColumnHeader(UltraGridColumn column) { mColumn = column; mVisiblePosition = -1; }
        public UltraGridColumn Column { get { return mColumn; } }
        string mCaption; int mVisiblePosition; bool mFixed;
        public string Caption { get { return mCaption ?? mColumn.Key; } set { mCaption = value; mColumn.Changed(); } }
        internal bool HasCaption { get { return mCaption != null; } }
        public int VisiblePosition { get { return mVisiblePosition < 0 ? mColumn.Index : mVisiblePosition; } set { mVisiblePosition = value; mColumn.Changed(); } }
        internal bool HasVisiblePosition { get { return mVisiblePosition >= 0; } }
        public bool Fixed { get { return mFixed; } set { mFixed = value; mColumn.Changed(); } }
        public Appearance Appearance { get; set; }
    }

    public class RowLayoutColumnInfo
    {
        public RowLayoutSizing AllowCellSizing { get; set; }
        public RowLayoutSizing AllowLabelSizing { get; set; }
        public LabelPosition LabelPosition { get; set; }
        public int LabelSpan { get; set; }
        public int OriginX { get; set; }
        public int OriginY { get; set; }
        public int SpanX { get; set; }
        public int SpanY { get; set; }
        public Size PreferredCellSize { get; set; }
        public Size PreferredLabelSize { get; set; }
    }

    public class UltraGridColumn
    {
        public UltraGridColumn(string key) { Key = key; Header = new ColumnHeader(this); RowLayoutColumnInfo = new RowLayoutColumnInfo(); mWidth = 100; DataType = typeof(string); }
        public UltraGridColumn(string key, int visiblePosition) : this(key) { if (visiblePosition >= 0) Header.VisiblePosition = visiblePosition; }
        /// <summary>
        /// valueList and sortIndex are dropped, whereas Infragistics keeps the value list for the
        /// column. sortIndicator only sets the arrow and does not add the column to SortedColumns,
        /// so GridSort never orders rows by it.
        /// </summary>
        public UltraGridColumn(string key, int visiblePosition, object valueList, int sortIndex, SortIndicator sortIndicator, bool hidden)
            : this(key, visiblePosition) { mSortIndicator = sortIndicator; mHidden = hidden; }

        internal bool mHidden; internal int mWidth; internal bool mWidthSet; internal SortIndicator mSortIndicator;
        internal Activation mActivation; internal CellClickAction mClickAction;
        internal bool SourceReadOnly;
        public string Key { get; set; }
        public UltraGridBand Band { get; internal set; }
        public int Index { get { return Band == null ? -1 : Band.Columns.IndexOf(this); } }
        public ColumnHeader Header { get; private set; }
        public Type DataType { get; internal set; }
        public object Tag { get; set; }
        public bool Hidden { get { return mHidden; } set { mHidden = value; Changed(); } }
        public int Width
        {
            get { IGridHost h = Host; return h == null ? mWidth : h.GetColumnWidth(this, mWidth); }
            set { mWidth = value; mWidthSet = true; Changed(); }
        }
        public Activation CellActivation { get { return mActivation; } set { mActivation = value; Changed(); } }
        public CellClickAction CellClickAction { get { return mClickAction; } set { mClickAction = value; Changed(); } }
        public Appearance CellAppearance { get; set; }
        /// <summary>
        /// The setter only stores the arrow. It neither adds the column to SortedColumns nor
        /// re-sorts the rows, whereas setting SortIndicator in Infragistics sorts the band by this
        /// column.
        /// </summary>
        public SortIndicator SortIndicator { get { return mSortIndicator; } set { mSortIndicator = value; } }
        public DefaultableBoolean AllowGroupBy { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public AllowRowSummaries AllowRowSummaries { get; set; }
        public Infragistics.Win.AutoCompleteMode AutoCompleteMode { get; set; }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public bool AutoEdit { get; set; }
        public DefaultableBoolean CellMultiLine { get; set; }
        public bool LockedWidth { get; set; }
        public Nullable Nullable { get; set; }
        public bool ProportionalResize { get; set; }
        public string Format { get; set; }
        public string NullText { get; set; }
        public RowLayoutColumnInfo RowLayoutColumnInfo { get; private set; }
        /// <summary>Designer marker only.</summary>
        public string ForceApplyResources { get; set; }
        /// <summary>Sizes the column to its content.</summary>
        public void PerformAutoResize() { IGridHost h = Host; if (h != null) h.AutoResize(this); }
        internal IGridHost Host { get { return Band == null || Band.Layout == null ? null : Band.Layout.Host; } }
        internal void Changed() { IGridHost h = Host; if (h != null) h.OnColumnChanged(this); }
        /// <summary>Takes the settings a designer wrote for a column of the same key.</summary>
        internal void CopySettings(UltraGridColumn d)
        {
            mHidden = d.mHidden; if (d.mWidthSet) { mWidth = d.mWidth; mWidthSet = true; }
            mActivation = d.mActivation; mClickAction = d.mClickAction; CellAppearance = d.CellAppearance; Tag = d.Tag;
            if (d.Header.HasCaption) Header.Caption = d.Header.Caption;
            if (d.Header.HasVisiblePosition) Header.VisiblePosition = d.Header.VisiblePosition;
            Header.Fixed = d.Header.Fixed; Header.Appearance = d.Header.Appearance; Format = d.Format; NullText = d.NullText;
        }
        public override string ToString() { return Key; }
    }

    public class UltraGridRowsCollection : IEnumerable
    {
        internal readonly List<UltraGridRow> List = new List<UltraGridRow>();
        internal UltraGridRowsCollection(UltraGridBand band) { Band = band; }
        public UltraGridBand Band { get; internal set; }
        public int Count { get { return List.Count; } }
        public UltraGridRow this[int index] { get { return List[index]; } }
        public int IndexOf(UltraGridRow row) { return List.IndexOf(row); }
        /// <summary>
        /// recursive is ignored in both ExpandAll and CollapseAll. Each row walks its whole
        /// subtree, whereas Infragistics with false acts only on the rows of this collection.
        /// </summary>
        public void ExpandAll(bool recursive) { foreach (UltraGridRow r in List) r.ExpandAll(); }
        public void CollapseAll(bool recursive) { foreach (UltraGridRow r in List) r.CollapseAll(); }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    public class UltraGridRow
    {
        internal UltraGridRow(UltraGridBand band, object item, UltraGridRow parent) { Band = band; ListObject = item; ParentRow = parent; Cells = new CellsCollection(this); }
        public UltraGridBand Band { get; internal set; }
        public object ListObject { get; private set; }
        public UltraGridRow ParentRow { get; private set; }
        internal UltraGridRowsCollection Siblings;
        internal UltraGridRowsCollection mChildren;
        internal bool mExpanded;
        public int Index { get { return Siblings == null ? -1 : Siblings.IndexOf(this); } }
        public int ListIndex { get; internal set; }
        public CellsCollection Cells { get; private set; }
        Appearance mAppearance, mSelectedAppearance;
        public Appearance Appearance { get { if (mAppearance == null) Appearance = new Appearance(); return mAppearance; } set { mAppearance = value; Watch(value); } }
        public Appearance SelectedAppearance { get { if (mSelectedAppearance == null) SelectedAppearance = new Appearance(); return mSelectedAppearance; } set { mSelectedAppearance = value; Watch(value); } }
        internal Appearance AppearanceIfSet { get { return mAppearance; } }
        internal Appearance SelectedAppearanceIfSet { get { return mSelectedAppearance; } }
        internal void Watch(Appearance a) { if (a != null) a.Changed += (s, e) => { IGridHost h = Host; if (h != null) h.Repaint(); }; IGridHost g = Host; if (g != null) g.Repaint(); }
        public object Tag { get; set; }
        public bool Hidden { get; set; }
        internal IGridHost Host { get { return Band == null || Band.Layout == null ? null : Band.Layout.Host; } }
        public bool Selected
        {
            get { IGridHost h = Host; return h != null && h.GetRowSelected(this); }
            set { IGridHost h = Host; if (h != null) h.SetRowSelected(this, value); }
        }
        public bool IsActiveRow { get; internal set; }
        public bool Expanded { get { return mExpanded; } set { mExpanded = value; Changed(); } }
        public bool HasChild() { return ChildRows != null && ChildRows.Count > 0; }
        /// <summary>Rows of the band below, for this row.</summary>
        public UltraGridRowsCollection ChildRows
        {
            get
            {
                if (mChildren == null && Band != null && Band.Layout != null)
                {
                    UltraGridBand child = null;
                    foreach (UltraGridBand b in Band.Layout.Bands.List) if (b.ParentBand == Band) { child = b; break; }
                    if (child != null && child.Data != null)
                    {
                        mChildren = new UltraGridRowsCollection(child);
                        int n = 0;
                        foreach (object o in child.Data.GetItems(ListObject))
                        {
                            UltraGridRow r = new UltraGridRow(child, o, this); r.Siblings = mChildren; r.ListIndex = n++; mChildren.List.Add(r);
                        }
                        GridSort.Sort(mChildren);
                    }
                }
                return mChildren;
            }
        }
        public void Activate() { IGridHost h = Host; if (h != null) h.ActivateRow(this); }
        public void ExpandAll() { mExpanded = true; if (ChildRows != null) foreach (UltraGridRow r in ChildRows) r.ExpandAll(); Changed(); }
        public void CollapseAll() { mExpanded = false; if (mChildren != null) foreach (UltraGridRow r in mChildren) r.CollapseAll(); Changed(); }
        public object GetCellValue(UltraGridColumn column) { return Cells[column].Value; }
        public object GetCellValue(string key) { return Cells[key].Value; }
        public void Refresh() { Changed(); }
        /// <summary>
        /// Always returns true and commits nothing, because Cell.Value already writes straight into
        /// the list object. In Infragistics, Update writes the row's pending edits to the data
        /// source and reports whether that worked.
        /// </summary>
        public bool Update() { return true; }
        internal void Changed() { IGridHost h = Host; if (h != null) h.OnRowChanged(this); }
        public override string ToString()
        {
            return Band != null && Band.Columns.Count > 0 ? Convert.ToString(Cells[0].Value) : base.ToString();
        }
    }

    public class CellsCollection : IEnumerable
    {
        readonly UltraGridRow mRow;
        readonly Dictionary<UltraGridColumn, UltraGridCell> mCells = new Dictionary<UltraGridColumn, UltraGridCell>();
        internal CellsCollection(UltraGridRow row) { mRow = row; }
        public int Count { get { return mRow.Band == null ? 0 : mRow.Band.Columns.Count; } }
        public UltraGridCell this[UltraGridColumn column]
        {
            get
            {
                UltraGridCell c;
                if (!mCells.TryGetValue(column, out c)) { c = new UltraGridCell(mRow, column); mCells[column] = c; }
                return c;
            }
        }
        public UltraGridCell this[int index] { get { return this[mRow.Band.Columns[index]]; } }
        public UltraGridCell this[string key] { get { return this[mRow.Band.Columns[key]]; } }
        public bool Exists(string key) { return mRow.Band != null && mRow.Band.Columns.Exists(key); }
        public IEnumerator GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
    }

    public class UltraGridCell
    {
        internal UltraGridCell(UltraGridRow row, UltraGridColumn column) { Row = row; Column = column; }
        public UltraGridRow Row { get; private set; }
        public UltraGridColumn Column { get; private set; }
        public UltraGridBand Band { get { return Row.Band; } }
        public object Tag { get; set; }
        Appearance mAppearance, mSelectedAppearance;
        public Appearance Appearance { get { if (mAppearance == null) Appearance = new Appearance(); return mAppearance; } set { mAppearance = value; Row.Watch(value); } }
        public Appearance SelectedAppearance { get { if (mSelectedAppearance == null) SelectedAppearance = new Appearance(); return mSelectedAppearance; } set { mSelectedAppearance = value; Row.Watch(value); } }
        internal Appearance AppearanceIfSet { get { return mAppearance; } }
        internal Appearance SelectedAppearanceIfSet { get { return mSelectedAppearance; } }
        public Activation Activation { get; set; }
        public object Value
        {
            get { BandData d = Row.Band.Data; return d == null || Row.ListObject == null ? DBNull.Value : d.GetValue(Row.ListObject, Column.Key); }
            // A column added through Columns.Add with no matching field or property keeps no
            // values of its own here. TableBand and ListBand drop the write and reads give DBNull;
            // only an UltraDataRow keeps the value by key. An Infragistics unbound column holds
            // its cell values itself.
            set { BandData d = Row.Band.Data; if (d != null && Row.ListObject != null) { d.SetValue(Row.ListObject, Column.Key, value); Row.Changed(); } }
        }
        public string Text
        {
            get
            {
                IGridHost h = Row.Host;
                if (h is UltraGrid && h.IsInEditMode(this) && ((UltraGrid)h).EditText != null) return ((UltraGrid)h).EditText;
                return ValueText;
            }
        }
        /// <summary>The value's text, whatever is being typed in the cell.</summary>
        internal string ValueText
        {
            get
            {
                object v = Value;
                if (v == null || v == DBNull.Value) return string.Empty;
                if (!string.IsNullOrEmpty(Column.Format) && v is IFormattable) return ((IFormattable)v).ToString(Column.Format, null);
                return Convert.ToString(v);
            }
        }
        public bool Selected
        {
            get { IGridHost h = Row.Host; return h != null && h.GetCellSelected(this); }
            set { IGridHost h = Row.Host; if (h != null) h.SetCellSelected(this, value); }
        }
        public bool IsInEditMode { get { IGridHost h = Row.Host; return h != null && h.IsInEditMode(this); } }
        public void Activate() { IGridHost h = Row.Host; if (h != null && h is UltraGrid) ((UltraGrid)h).ActiveCell = this; }
        public override string ToString() { return Text; }
    }

    internal static class GridSort
    {
        /// <summary>Orders a rows collection by its band's sorted columns (stable; data order otherwise).</summary>
        public static void Sort(UltraGridRowsCollection rows)
        {
            UltraGridBand band = rows.Band;
            List<UltraGridRow> l = rows.List;
            l.Sort((a, b) => a.ListIndex.CompareTo(b.ListIndex));
            if (band == null || band.SortedColumns.Count == 0) return;
            List<UltraGridColumn> cols = new List<UltraGridColumn>(band.SortedColumns.List);
            UltraGridRow[] arr = l.ToArray();
            Array.Sort(arr, (a, b) =>
            {
                foreach (UltraGridColumn c in cols)
                {
                    int r = CompareValues(a.Cells[c].Value, b.Cells[c].Value);
                    if (c.SortIndicator == SortIndicator.Descending) r = -r;
                    if (r != 0) return r;
                }
                return a.ListIndex.CompareTo(b.ListIndex);
            });
            l.Clear(); l.AddRange(arr);
        }
        static int CompareValues(object a, object b)
        {
            bool na = a == null || a == DBNull.Value, nb = b == null || b == DBNull.Value;
            if (na || nb) return na == nb ? 0 : na ? -1 : 1;
            if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
            double da, db;
            if (double.TryParse(Convert.ToString(a), out da) && double.TryParse(Convert.ToString(b), out db)) return da.CompareTo(db);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }
    }
}
