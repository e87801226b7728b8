// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: status bar (over StatusStrip), list view (over
// ListView), tool-tip manager (over ToolTip) and a colour column for DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelStyle { Text, AutoStatusText, Button, StateButton, Progress, ProgressBar, Date, Time, KeyState, Marquee, Link, ControlContainer, MDIList }
    public enum PanelSizingMode { Default, Fixed, Automatic, Adjustable, Spring }

    public class PanelEventArgs : EventArgs
    {
        public PanelEventArgs(UltraStatusPanel panel) { Panel = panel; }
        public UltraStatusPanel Panel { get; private set; }
    }
    public delegate void PanelEventHandler(object sender, PanelEventArgs e);

    public class ProgressBarInfo
    {
        readonly UltraStatusPanel mPanel;
        int mMin, mMax = 100, mValue;
        internal ProgressBarInfo(UltraStatusPanel panel) { mPanel = panel; }
        public int Minimum { get { return mMin; } set { mMin = value; mPanel.Update(); } }
        public int Maximum { get { return mMax; } set { mMax = value; mPanel.Update(); } }
        public int Value { get { return mValue; } set { mValue = value; mPanel.Update(); } }
    }

    public class UltraStatusPanel
    {
        string mText = string.Empty; bool mVisible = true; PanelStyle mStyle; PanelSizingMode mSizing;
        ToolStripItem mItem;
        internal UltraStatusBar Owner;
        public UltraStatusPanel() { ProgressBarInfo = new ProgressBarInfo(this); }
        public string Key { get; set; }
        public string Text { get { return mText; } set { mText = value ?? string.Empty; Update(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; Update(); } }
        public PanelStyle Style { get { return mStyle; } set { mStyle = value; mItem = null; if (Owner != null) Owner.Rebuild(); } }
        public PanelSizingMode SizingMode { get { return mSizing; } set { mSizing = value; Update(); } }
        public int Width { get; set; }
        public object Tag { get; set; }
        public ProgressBarInfo ProgressBarInfo { get; private set; }

        internal ToolStripItem Item
        {
            get
            {
                if (mItem == null)
                {
                    // Only the progress and button styles get their own item; every other style,
                    // Date, Time, KeyState, Marquee and Link included, becomes a plain text label
                    // showing Text. In the library, date, time and key-state panels fill in their
                    // content themselves. StateButton is a plain button in this stub and does not
                    // stay pressed as it does in the library.
                    if (mStyle == PanelStyle.Progress || mStyle == PanelStyle.ProgressBar) mItem = new ToolStripProgressBar();
                    else if (mStyle == PanelStyle.Button || mStyle == PanelStyle.StateButton) { ToolStripButton b = new ToolStripButton(); b.Click += (s, e) => { if (Owner != null) Owner.RaiseButtonClick(this); }; mItem = b; }
                    else mItem = new ToolStripStatusLabel();
                    Update();
                }
                return mItem;
            }
        }

        internal void Update()
        {
            if (mItem == null) return;
            mItem.Visible = mVisible;
            if (mItem is ToolStripProgressBar)
            {
                ToolStripProgressBar p = (ToolStripProgressBar)mItem;
                p.Minimum = ProgressBarInfo.Minimum; p.Maximum = Math.Max(ProgressBarInfo.Minimum, ProgressBarInfo.Maximum);
                p.Value = Math.Max(p.Minimum, Math.Min(p.Maximum, ProgressBarInfo.Value));
            }
            else mItem.Text = mText;
            if (mItem is ToolStripStatusLabel) { ((ToolStripStatusLabel)mItem).Spring = mSizing == PanelSizingMode.Spring; mItem.TextAlign = ContentAlignment.MiddleLeft; }
            if (Width > 0 && mSizing != PanelSizingMode.Spring && mSizing != PanelSizingMode.Automatic) { mItem.AutoSize = false; mItem.Width = Width; }
        }
    }

    public class UltraStatusPanelsCollection : ListCollectionBase<UltraStatusPanel>
    {
        readonly UltraStatusBar mOwner;
        internal UltraStatusPanelsCollection(UltraStatusBar owner) { mOwner = owner; }
        public UltraStatusPanel this[string key]
        {
            get { foreach (UltraStatusPanel p in mList) if (string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)) return p; throw new ArgumentException("Key not found: " + key); }
        }
        public bool Exists(string key) { foreach (UltraStatusPanel p in mList) if (string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)) return true; return false; }
        public UltraStatusPanel Add(string key) { UltraStatusPanel p = new UltraStatusPanel(); p.Key = key; Add(p); return p; }
        public int Add(UltraStatusPanel panel) { panel.Owner = mOwner; mList.Add(panel); mOwner.Rebuild(); return mList.Count - 1; }
        public void AddRange(UltraStatusPanel[] panels) { foreach (UltraStatusPanel p in panels) { p.Owner = mOwner; mList.Add(p); } mOwner.Rebuild(); }
    }

    public class UltraStatusBar : StatusStrip
    {
        public UltraStatusBar() { Panels = new UltraStatusPanelsCollection(this); SizingGrip = false; }
        public event PanelEventHandler ButtonClick;
        public UltraStatusPanelsCollection Panels { get; private set; }
        /// <summary>
        /// Stored only in this stub. In the library it decides whether application styling restyles
        /// the control.
        /// </summary>
        public bool UseAppStyling { get; set; }
        internal void Rebuild()
        {
            Items.Clear();
            foreach (UltraStatusPanel p in Panels) Items.Add(p.Item);
        }
        internal void RaiseButtonClick(UltraStatusPanel p) { if (ButtonClick != null) ButtonClick(this, new PanelEventArgs(p)); }
    }
}

namespace Infragistics.Win.UltraWinListView
{
    public enum UltraListViewStyle { List, Details, Icons, LargeIcons, Thumbnails, Tiles }
    public enum CheckBoxStyle { None, CheckBox, TriStateCheckBox, RadioButton }
    public enum SelectionType { Default, None, Single, Multiple, Extended }

    public class UltraListViewItem
    {
        internal ListViewItem Item;
        CheckState mCheck;
        Appearance mAppearance;
        internal UltraListView Owner;
        public UltraListViewItem() : this(null) { }
        public UltraListViewItem(object value) { Value = value; Item = new ListViewItem(Convert.ToString(value)); Item.Tag = this; }
        /// <summary>
        /// This stub ignores subItemValues, so the item gets no sub-items; the library's
        /// constructor fills the item's sub-item values from it.
        /// </summary>
        public UltraListViewItem(object value, object[] subItemValues) : this(value) { }
        public string Key { get; set; }
        object mValue;
        public object Value { get { return mValue; } set { mValue = value; if (Item != null) Item.Text = Convert.ToString(value); } }
        public string Text { get { return Convert.ToString(mValue); } }
        public object Tag { get; set; }
        public int Index { get { return Item == null ? -1 : Item.Index; } }
        public bool IsSelected { get { return Item != null && Item.Selected; } }
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        /// <summary>
        /// Indeterminate is kept in mCheck, but the box is backed by ListViewItem.Checked and can
        /// show it only as unchecked. The library's tri-state check boxes draw a third state.
        /// </summary>
        public CheckState CheckState
        {
            get { return mCheck; }
            set
            {
                if (mCheck == value) return;
                // The list's ItemChecked records the state and raises ItemCheckStateChanged;
                // an item off a list, or a change the list does not see, raises it here.
                if (Item != null && Item.Checked != (value == CheckState.Checked)) Item.Checked = value == CheckState.Checked;
                SetState(value);
            }
        }
        internal void SetFromList(bool check) { SetState(check ? CheckState.Checked : CheckState.Unchecked); }
        void SetState(CheckState value) { if (mCheck != value) { mCheck = value; if (Owner != null) Owner.RaiseCheck(this); } }
        public override string ToString() { return Text; }
    }

    public class ItemCheckStateChangedEventArgs : EventArgs
    {
        public ItemCheckStateChangedEventArgs(UltraListViewItem item) { Item = item; }
        public UltraListViewItem Item { get; private set; }
    }
    public delegate void ItemCheckStateChangedEventHandler(object sender, ItemCheckStateChangedEventArgs e);

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(UltraListViewSelectedItemsCollection selected) { SelectedItems = selected; }
        public UltraListViewSelectedItemsCollection SelectedItems { get; private set; }
    }
    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);

    public class UltraListViewItemsCollection : ListCollectionBase<UltraListViewItem>
    {
        readonly UltraListView mOwner;
        internal UltraListViewItemsCollection(UltraListView owner) { mOwner = owner; }
        public UltraListViewItem this[string key] { get { foreach (UltraListViewItem i in mList) if (i.Key == key) return i; return null; } }
        public UltraListViewItem Add(string key, object value) { UltraListViewItem i = new UltraListViewItem(value); i.Key = key; Add(i); return i; }
        public UltraListViewItem Add(UltraListViewItem item)
        {
            item.Owner = mOwner; mList.Add(item);
            Image img = item.Appearance.ImageObject;
            if (img != null && mOwner.ViewSettingsList.ImageList != null) { mOwner.ViewSettingsList.ImageList.Images.Add(img); item.Item.ImageIndex = mOwner.ViewSettingsList.ImageList.Images.Count - 1; }
            item.Item.Checked = item.CheckState == CheckState.Checked;
            mOwner.BaseItems.Add(item.Item);
            return item;
        }
        public void Remove(UltraListViewItem item) { if (mList.Remove(item)) mOwner.BaseItems.Remove(item.Item); }
        public void Clear() { mList.Clear(); mOwner.BaseItems.Clear(); }
    }

    public class UltraListViewCheckedItemsCollection : ListCollectionBase<UltraListViewItem>
    {
        internal UltraListViewCheckedItemsCollection(List<UltraListViewItem> list) : base(list) { }
    }

    public class UltraListViewSelectedItemsCollection : ListCollectionBase<UltraListViewItem>
    {
        internal UltraListViewSelectedItemsCollection(List<UltraListViewItem> list) : base(list) { }
    }

    public class ViewSettingsList
    {
        readonly UltraListView mOwner; CheckBoxStyle mStyle;
        internal ViewSettingsList(UltraListView owner) { mOwner = owner; }
        public CheckBoxStyle CheckBoxStyle { get { return mStyle; } set { mStyle = value; mOwner.CheckBoxes = value != CheckBoxStyle.None; } }
        public ImageList ImageList { get { return mOwner.SmallImageList; } set { mOwner.SmallImageList = value; } }
        public bool MultiColumn { get; set; }
    }
    public class ViewSettingsDetails
    {
        readonly UltraListView mOwner;
        internal ViewSettingsDetails(UltraListView owner) { mOwner = owner; }
        public CheckBoxStyle CheckBoxStyle { get { return mOwner.ViewSettingsList.CheckBoxStyle; } set { mOwner.ViewSettingsList.CheckBoxStyle = value; } }
        public ImageList ImageList { get { return mOwner.SmallImageList; } set { mOwner.SmallImageList = value; } }
        public bool FullRowSelect { get { return mOwner.FullRowSelect; } set { mOwner.FullRowSelect = value; } }
        /// <summary>
        /// Stored only in this stub. EnsureColumn shows or hides the header by whether
        /// MainColumn.Text is empty instead, whereas in the library this property shows or hides
        /// the column headers.
        /// </summary>
        public bool ColumnHeadersVisible { get; set; }
    }
    public class ItemSettings
    {
        readonly UltraListView mOwner; SelectionType mSel;
        internal ItemSettings(UltraListView owner) { mOwner = owner; }
        public DefaultableBoolean AllowEdit { get { return mOwner.LabelEdit ? DefaultableBoolean.True : DefaultableBoolean.False; } set { mOwner.LabelEdit = value == DefaultableBoolean.True; } }
        public bool HideSelection { get { return mOwner.HideSelection; } set { mOwner.HideSelection = value; } }
        /// <summary>
        /// None and Single both leave MultiSelect off, so under None items can still be selected
        /// one at a time; in the library None turns selection off.
        /// </summary>
        public SelectionType SelectionType { get { return mSel; } set { mSel = value; mOwner.MultiSelect = value == SelectionType.Multiple || value == SelectionType.Extended; } }
    }
    public class UltraListViewMainColumn
    {
        readonly UltraListView mOwner; string mText = string.Empty;
        internal UltraListViewMainColumn(UltraListView owner) { mOwner = owner; }
        /// <summary>
        /// AllowMoving, AllowSizing and AllowSorting are stored only and never change the column
        /// here, whereas the library applies them to the main column.
        /// </summary>
        public DefaultableBoolean AllowMoving { get; set; }
        public DefaultableBoolean AllowSizing { get; set; }
        public DefaultableBoolean AllowSorting { get; set; }
        public string Text { get { return mText; } set { mText = value ?? string.Empty; mOwner.EnsureColumn(); } }
        public int Width { get; set; }
    }

    /// <summary>A list (one main column) of items with check boxes, over a Windows Forms ListView.</summary>
    public class UltraListView : ListView, ISupportInitialize
    {
        public UltraListView()
        {
            Items = new UltraListViewItemsCollection(this);
            ViewSettingsList = new ViewSettingsList(this); ViewSettingsDetails = new ViewSettingsDetails(this);
            ItemSettings = new ItemSettings(this); MainColumn = new UltraListViewMainColumn(this);
            base.View = System.Windows.Forms.View.List; HideSelection = false; MultiSelect = false;
        }
        public event ItemCheckStateChangedEventHandler ItemCheckStateChanged;
        public new event ItemSelectionChangedEventHandler ItemSelectionChanged;
        public new UltraListViewItemsCollection Items { get; private set; }
        internal ListViewItemCollection BaseItems { get { return base.Items; } }
        public ViewSettingsList ViewSettingsList { get; private set; }
        public ViewSettingsDetails ViewSettingsDetails { get; private set; }
        public ItemSettings ItemSettings { get; private set; }
        public UltraListViewMainColumn MainColumn { get; private set; }
        /// <summary>
        /// Stored only in this stub; in the library AutoKeyboardSearch drives type-ahead search and
        /// GroupHeadersVisible shows group headers.
        /// </summary>
        public bool AutoKeyboardSearch { get; set; }
        public DefaultableBoolean GroupHeadersVisible { get; set; }
        public bool UseAppStyling { get; set; }
        UltraListViewStyle mView;
        public new UltraListViewStyle View
        {
            get { return mView; }
            set
            {
                mView = value;
                base.View = value == UltraListViewStyle.Details ? System.Windows.Forms.View.Details : value == UltraListViewStyle.List ? System.Windows.Forms.View.List
                    : value == UltraListViewStyle.Tiles ? System.Windows.Forms.View.Tile : System.Windows.Forms.View.LargeIcon;
                EnsureColumn();
            }
        }

        internal void EnsureColumn()
        {
            if (base.View != System.Windows.Forms.View.Details) return;
            if (Columns.Count == 0) Columns.Add(MainColumn.Text, Math.Max(60, ClientSize.Width - 4));
            else Columns[0].Text = MainColumn.Text;
            HeaderStyle = string.IsNullOrEmpty(MainColumn.Text) ? ColumnHeaderStyle.None : ColumnHeaderStyle.Nonclickable;
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); if (base.View == System.Windows.Forms.View.Details && Columns.Count > 0) Columns[0].Width = Math.Max(60, ClientSize.Width - 4); }

        public new UltraListViewCheckedItemsCollection CheckedItems
        {
            get { List<UltraListViewItem> l = new List<UltraListViewItem>(); foreach (UltraListViewItem i in Items) if (i.CheckState == CheckState.Checked) l.Add(i); return new UltraListViewCheckedItemsCollection(l); }
        }
        public new UltraListViewSelectedItemsCollection SelectedItems
        {
            get { List<UltraListViewItem> l = new List<UltraListViewItem>(); foreach (UltraListViewItem i in Items) if (i.IsSelected) l.Add(i); return new UltraListViewSelectedItemsCollection(l); }
        }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);
            UltraListViewItem i = e.Item.Tag as UltraListViewItem;
            if (i != null) i.SetFromList(e.Item.Checked);
        }
        internal void RaiseCheck(UltraListViewItem i) { if (ItemCheckStateChanged != null) ItemCheckStateChanged(this, new ItemCheckStateChangedEventArgs(i)); }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ItemSelectionChanged != null) ItemSelectionChanged(this, new ItemSelectionChangedEventArgs(SelectedItems));
        }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { EnsureColumn(); }
    }
}

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipInfo
    {
        string mText, mTitle; DefaultableBoolean mEnabled;
        internal event EventHandler Changed;
        public UltraToolTipInfo() : this(string.Empty, ToolTipImage.Default, null, DefaultableBoolean.Default) { }
        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        { mText = toolTipText; ToolTipImage = toolTipImage; mTitle = toolTipTitle; mEnabled = enabled; }
        public string ToolTipText { get { return mText; } set { mText = value; OnChanged(); } }
        /// <summary>
        /// Shares the plain text field with ToolTipText, so formatting markup appears as literal
        /// text, unlike the library, which renders formatted tip text.
        /// </summary>
        public string ToolTipTextFormatted { get { return mText; } set { mText = value; OnChanged(); } }
        public string ToolTipTitle { get { return mTitle; } set { mTitle = value; OnChanged(); } }
        /// <summary>
        /// Stored only in this stub; Apply never shows an image, while the library draws the chosen
        /// icon in the tip.
        /// </summary>
        public ToolTipImage ToolTipImage { get; set; }
        public DefaultableBoolean Enabled { get { return mEnabled; } set { mEnabled = value; OnChanged(); } }
        void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
    }

    /// <summary>Gives controls tool tips (over a Windows Forms ToolTip).</summary>
    public class UltraToolTipManager : Component
    {
        readonly ToolTip mTip = new ToolTip();
        readonly Dictionary<Control, UltraToolTipInfo> mInfos = new Dictionary<Control, UltraToolTipInfo>();
        Control mShownOn;
        ToolTipDisplayStyle mStyle;
        public UltraToolTipManager() { mTip.ShowAlways = true; }
        public UltraToolTipManager(IContainer container) : this() { if (container != null) container.Add(this); }
        public ContainerControl ContainingControl { get; set; }
        public ToolTipDisplayStyle DisplayStyle { get { return mStyle; } set { mStyle = value; mTip.IsBalloon = value == ToolTipDisplayStyle.BalloonTip; } }
        public int AutoPopDelay { get { return mTip.AutoPopDelay; } set { if (value > 0) mTip.AutoPopDelay = value; } }
        public int InitialDelay { get { return mTip.InitialDelay; } set { if (value > 0) mTip.InitialDelay = value; } }
        public bool Enabled { get { return mTip.Active; } set { mTip.Active = value; } }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            if (control == null) return;
            UltraToolTipInfo old;
            if (mInfos.TryGetValue(control, out old)) old.Changed -= Info_Changed;
            mInfos[control] = info;
            if (info != null) info.Changed += Info_Changed;
            Apply(control);
        }

        public UltraToolTipInfo GetUltraToolTip(Control control)
        {
            UltraToolTipInfo info;
            if (!mInfos.TryGetValue(control, out info) || info == null) { info = new UltraToolTipInfo(); SetUltraToolTip(control, info); }
            return info;
        }

        void Info_Changed(object sender, EventArgs e)
        {
            foreach (KeyValuePair<Control, UltraToolTipInfo> kv in new List<KeyValuePair<Control, UltraToolTipInfo>>(mInfos))
                if (kv.Value == sender) Apply(kv.Key);
        }

        void Apply(Control control)
        {
            UltraToolTipInfo info = mInfos[control];
            bool on = info != null && info.Enabled != DefaultableBoolean.False && !string.IsNullOrEmpty(info.ToolTipText);
            mTip.SetToolTip(control, on ? info.ToolTipText : null);
            if (on && !string.IsNullOrEmpty(info.ToolTipTitle)) mTip.ToolTipTitle = info.ToolTipTitle;
        }

        public void ShowToolTip(Control control) { ShowToolTip(control, false, Point.Empty); }
        /// <summary>Shows the control's tip now, at a screen point when given.</summary>
        public void ShowToolTip(Control control, bool useLocation, Point screenLocation)
        {
            if (control == null) return;
            UltraToolTipInfo info = GetUltraToolTip(control);
            if (string.IsNullOrEmpty(info.ToolTipText)) return;
            Point p = useLocation ? control.PointToClient(screenLocation) : new Point(control.Width / 2, control.Height);
            mTip.ToolTipTitle = info.ToolTipTitle ?? string.Empty;
            mTip.Show(info.ToolTipText, control, p, mTip.AutoPopDelay > 0 ? mTip.AutoPopDelay : 5000);
            mShownOn = control;
        }
        public void HideToolTip() { if (mShownOn != null) { mTip.Hide(mShownOn); mShownOn = null; } }
        protected override void Dispose(bool disposing) { if (disposing) mTip.Dispose(); base.Dispose(disposing); }
    }
}

namespace Infragistics.Win.UltraDataGridView
{
    /// <summary>A DataGridView column of colours: each cell shows its colour; clicking it opens a colour dialog.</summary>
    public class UltraColorPickerColumn : DataGridViewColumn
    {
        public UltraColorPickerColumn() : base(new UltraColorPickerCell()) { ValueType = typeof(Color); }
        public UltraColorPickerColumn(IContainer container) : this() { }
        public bool AllowEmpty { get; set; }
        public Color DefaultColor { get; set; }
        public object DefaultNewRowValue { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public override object Clone()
        {
            UltraColorPickerColumn c = (UltraColorPickerColumn)base.Clone();
            c.AllowEmpty = AllowEmpty; c.DefaultColor = DefaultColor; c.DefaultNewRowValue = DefaultNewRowValue; c.DisplayStyle = DisplayStyle;
            return c;
        }
    }

    public class UltraColorPickerCell : DataGridViewTextBoxCell
    {
        public override Type ValueType { get { return typeof(Color); } }
        public override object DefaultNewRowValue
        {
            get { UltraColorPickerColumn c = OwningColumn as UltraColorPickerColumn; return c != null && c.DefaultNewRowValue != null ? c.DefaultNewRowValue : (object)Color.Empty; }
        }
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return value is Color ? (((Color)value).IsEmpty ? string.Empty : ((Color)value).Name) : Convert.ToString(value);
        }
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if (value is Color && !((Color)value).IsEmpty)
            {
                Rectangle r = new Rectangle(cellBounds.Left + 3, cellBounds.Top + 3, cellBounds.Width - 7, cellBounds.Height - 7);
                using (SolidBrush b = new SolidBrush((Color)value)) graphics.FillRectangle(b, r);
                graphics.DrawRectangle(Pens.Black, r);
            }
        }
        /// <summary>
        /// No editing control in this stub; OnDoubleClick opens a ColorDialog instead, where the
        /// library's column edits through its own colour picker editor.
        /// </summary>
        public override Type EditType { get { return null; } }
        protected override void OnDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnDoubleClick(e);
            if (DataGridView == null || ReadOnly || e.RowIndex < 0) return;
            using (ColorDialog dlg = new ColorDialog())
            {
                object v = GetValue(e.RowIndex);
                if (v is Color) dlg.Color = (Color)v;
                if (dlg.ShowDialog(DataGridView) == DialogResult.OK) { DataGridView.Rows[e.RowIndex].Cells[ColumnIndex].Value = dlg.Color; }
            }
        }
    }
}
