// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: it holds just the types and members the project uses,
// built on the plain Windows Forms controls that do the same work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }
    public enum GradientStyle { Default, None, Vertical, Horizontal }
    public enum GradientAlignment { Default, Element, Client, Container, Form }
    public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }
    public enum UIElementBorderStyle { Default, None, Solid, Dotted, Dashed, Inset, Raised, InsetSoft, RaisedSoft, Rounded1, Rounded4, WindowsVista }
    public enum HeaderStyle { Default, Standard, WindowsXPCommand, XPThemed }
    public enum AutoCompleteMode { Default, None, Suggest, Append, SuggestAppend }
    public enum EmbeddableElementDisplayStyle { Default, Standard, Office2000, Office2003, VisualStudio2005, WindowsVista }
    public enum ToolTipDisplayStyle { Default, Standard, BalloonTip, Office2007, BeveledWithIcon }
    public enum ToolTipImage { Default, None, Error, Info, Information, Warning, Custom }

    /// <summary>The part every collection here shares: a count, an index and foreach over its list.</summary>
    public abstract class ListCollectionBase<T> : IEnumerable
    {
        protected readonly List<T> mList;
        protected ListCollectionBase() : this(new List<T>()) { }
        protected ListCollectionBase(List<T> list) { mList = list; }
        public int Count { get { return mList.Count; } }
        public T this[int index] { get { return mList[index]; } }
        public IEnumerator GetEnumerator() { return mList.GetEnumerator(); }
    }

    /// <summary>Font settings an Appearance carries (resources may set them).</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FontData
    {
        public string Name { get; set; }
        public float SizeInPoints { get; set; }
        public DefaultableBoolean Bold { get; set; }
        public DefaultableBoolean Italic { get; set; }
        public DefaultableBoolean Underline { get; set; }

        /// <summary>The given font changed by what is set here.</summary>
        internal Font Apply(Font baseFont)
        {
            if (baseFont == null) return null;
            if (string.IsNullOrEmpty(Name) && SizeInPoints <= 0 && Bold == DefaultableBoolean.Default
                && Italic == DefaultableBoolean.Default && Underline == DefaultableBoolean.Default)
                return baseFont;
            FontStyle style = baseFont.Style;
            if (Bold != DefaultableBoolean.Default) style = Bold == DefaultableBoolean.True ? style | FontStyle.Bold : style & ~FontStyle.Bold;
            if (Italic != DefaultableBoolean.Default) style = Italic == DefaultableBoolean.True ? style | FontStyle.Italic : style & ~FontStyle.Italic;
            if (Underline != DefaultableBoolean.Default) style = Underline == DefaultableBoolean.True ? style | FontStyle.Underline : style & ~FontStyle.Underline;
            return new Font(string.IsNullOrEmpty(Name) ? baseFont.FontFamily.Name : Name,
                SizeInPoints > 0 ? SizeInPoints : baseFont.SizeInPoints, style);
        }
    }

    /// <summary>Colours, font and alignment a control or a grid part is drawn with.</summary>
    public class Appearance
    {
        public Appearance() { BackColor2 = Color.Empty; BorderColor = Color.Empty; FontData = new FontData(); }
        public Appearance(string key) : this() { Key = key; }
        public string Key { get; set; }
        Color mBackColor, mForeColor; object mImage; HAlign mTextHAlign;
        /// <summary>Raised when a colour, the image or the text alignment changes.</summary>
        internal event EventHandler Changed;
        void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
        public Color BackColor { get { return mBackColor; } set { mBackColor = value; OnChanged(); } }
        public Color BackColor2 { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get { return mForeColor; } set { mForeColor = value; OnChanged(); } }
        public FontData FontData { get; private set; }
        public object Image { get { return mImage; } set { mImage = value; OnChanged(); } }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public HAlign TextHAlign { get { return mTextHAlign; } set { mTextHAlign = value; OnChanged(); } }
        public VAlign TextVAlign { get; set; }
        public TextTrimming TextTrimming { get; set; }
        /// <summary>Designer marker only.</summary>
        public string ForceApplyResources { get; set; }

        /// <summary>Image as a System.Drawing.Image (the Image property may hold one).</summary>
        internal Image ImageObject { get { return Image as System.Drawing.Image; } }

        internal static ContentAlignment ToContentAlignment(HAlign h, VAlign v, ContentAlignment dflt)
        {
            if (h == HAlign.Default && v == VAlign.Default) return dflt;
            int col = h == HAlign.Left ? 0 : h == HAlign.Center ? 1 : h == HAlign.Right ? 2 : AlignCol(dflt);
            int row = v == VAlign.Top ? 0 : v == VAlign.Middle ? 1 : v == VAlign.Bottom ? 2 : AlignRow(dflt);
            return (ContentAlignment)(1 << (row * 4 + col));
        }
        static int AlignCol(ContentAlignment a) { int n = (int)a; while (n > 4) n >>= 4; return n == 1 ? 0 : n == 2 ? 1 : 2; }
        static int AlignRow(ContentAlignment a) { int n = (int)a; return n < 16 ? 0 : n < 256 ? 1 : 2; }

        /// <summary>Applies the colours and font that are set to a control.</summary>
        internal void ApplyTo(Control c)
        {
            if (c == null) return;
            if (!BackColor.IsEmpty) c.BackColor = BackColor;
            if (!ForeColor.IsEmpty) c.ForeColor = ForeColor;
            Font f = FontData.Apply(c.Font);
            if (f != c.Font) c.Font = f;
        }
    }

    /// <summary>One drawn part of a control found at a point; GetContext gives the object it shows.</summary>
    public class UIElement
    {
        readonly Dictionary<Type, object> mContext = new Dictionary<Type, object>();
        public UIElement() { }
        public UIElement(Rectangle rect, params object[] context)
        {
            Rect = rect;
            foreach (object o in context) if (o != null) mContext[o.GetType()] = o;
        }
        public Rectangle Rect { get; private set; }
        public virtual UIElement ElementFromPoint(Point point) { return null; }
        public object GetContext(Type type) { return GetContext(type, false); }
        public object GetContext(Type type, bool checkParentElementContexts)
        {
            if (type == null) return null;
            foreach (KeyValuePair<Type, object> kv in mContext)
                if (type.IsAssignableFrom(kv.Key)) return kv.Value;
            return null;
        }
    }

    public class UIElementEventArgs : EventArgs
    {
        public UIElementEventArgs(UIElement element) { Element = element; }
        public UIElement Element { get; private set; }
    }
    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);

    /// <summary>A property change: which object's property (PropId) changed, and the change that led to it.</summary>
    public class PropChangeInfo : Infragistics.Shared.PropChangeInfo
    {
        public PropChangeInfo(object source, object propId, PropChangeInfo trigger) : base(source, propId, trigger) { }
        public new PropChangeInfo Trigger { get { return (PropChangeInfo)base.Trigger; } }
        /// <summary>The change in this chain whose source is the given object, or null.</summary>
        public PropChangeInfo FindTrigger(object source)
        {
            for (PropChangeInfo p = this; p != null; p = p.Trigger)
                if (ReferenceEquals(p.Source, source) || source == null) return p;
            return null;
        }
    }

    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(PropChangeInfo changeInfo) { ChangeInfo = changeInfo; }
        public PropChangeInfo ChangeInfo { get; private set; }
    }
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}

namespace Infragistics.Win.Layout
{
    public enum GridBagLayoutAllowMoving { Default, None, AllowAll, AllowSameOriginX, AllowSameOriginY }
    public enum GridBagLayoutAllowSpanSizing { Default, None, Horizontal, Vertical, Width, Height, Both }
}

namespace Infragistics.Shared
{
    /// <summary>Which property of which object changed, and the change that triggered it.</summary>
    public class PropChangeInfo
    {
        public PropChangeInfo(object source, object propId, PropChangeInfo trigger) { Source = source; PropId = propId; Trigger = trigger; }
        public object Source { get; private set; }
        public object PropId { get; private set; }
        public PropChangeInfo Trigger { get; private set; }
    }
}
