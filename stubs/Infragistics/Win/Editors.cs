// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: labels, buttons, group boxes, text/number/check
// editors, picture box and masked edit, each over the Windows Forms control that does the same work.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.Misc
{
    public enum GroupBoxBorderStyle { Default, None, Rectangular3D, RectangularInset, RectangularRaised, RectangularSolid, Header, HeaderDouble, HeaderSolid, Rounded, Raised, LabeledButtonBorder }
    public enum GroupBoxCaptionAlignment { Default, Near, Center, Far }

    public class UltraLabel : Label
    {
        Appearance mAppearance;
        public UltraLabel() { AutoSize = false; }
        public Appearance Appearance { get { if (mAppearance == null) Appearance = new Appearance(); return mAppearance; } set { mAppearance = value; if (value != null) value.Changed += (s, e) => ApplyAppearance(); ApplyAppearance(); } }
        public UIElementBorderStyle BorderStyleOuter
        {
            get { return mBorder; }
            set { mBorder = value; BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? BorderStyle.None : BorderStyle.FixedSingle; }
        }
        UIElementBorderStyle mBorder;
        /// <summary>
        /// UseAppStyling is stored but never read here, as in every class in this file, unlike
        /// Infragistics, which styles the control from the application style library when it is
        /// set.
        /// </summary>
        public bool UseAppStyling { get; set; }
        public bool WrapText { get; set; }
        protected override void OnCreateControl() { base.OnCreateControl(); ApplyAppearance(); }
        void ApplyAppearance()
        {
            if (mAppearance == null) return;
            mAppearance.ApplyTo(this);
            TextAlign = Appearance.ToContentAlignment(mAppearance.TextHAlign, mAppearance.TextVAlign, TextAlign);
            if (mAppearance.ImageObject != null) { Image = mAppearance.ImageObject; ImageAlign = Appearance.ToContentAlignment(mAppearance.ImageHAlign, mAppearance.ImageVAlign, ImageAlign); }
        }
    }

    public class UltraButton : Button
    {
        Appearance mAppearance;
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        public bool UseAppStyling { get; set; }
        /// <summary>
        /// ShowFocusRect, ShowOutline and ButtonStyle are stored but do not change how the button
        /// is drawn in this stub.
        /// </summary>
        public bool ShowFocusRect { get; set; }
        public bool ShowOutline { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (mAppearance != null)
            {
                mAppearance.ApplyTo(this);
                if (mAppearance.ImageObject != null) { Image = mAppearance.ImageObject; ImageAlign = Appearance.ToContentAlignment(mAppearance.ImageHAlign, mAppearance.ImageVAlign, ImageAlign); }
            }
        }
    }

    public enum UIElementButtonStyle { Default, Button, Button3D, Flat, Office2007ScrollbarButton, WindowsVistaButton }

    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        Appearance mAppearance, mHeader, mContent;
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        public Appearance HeaderAppearance { get { return mHeader ?? (mHeader = new Appearance()); } set { mHeader = value; } }
        public Appearance ContentAreaAppearance { get { return mContent ?? (mContent = new Appearance()); } set { mContent = value; } }
        /// <summary>
        /// BorderStyle, CaptionAlignment and HeaderAppearance are kept but never applied, so the
        /// group box always draws the standard WinForms frame and caption.
        /// </summary>
        public GroupBoxBorderStyle BorderStyle { get; set; }
        public GroupBoxCaptionAlignment CaptionAlignment { get; set; }
        public bool UseAppStyling { get; set; }
        public bool SupportThemes { get; set; }
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (mAppearance != null) mAppearance.ApplyTo(this);
            if (mContent != null && !mContent.BackColor.IsEmpty) BackColor = mContent.BackColor;
        }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace Infragistics.Win.FormattedLinkLabel
{
    /// <summary>Read-only formatted text (shown as plain text) with optional editor buttons on its right.</summary>
    public class UltraFormattedLinkLabel : Panel
    {
        readonly Label mLabel = new Label();
        Appearance mAppearance;
        public UltraFormattedLinkLabel()
        {
            mLabel.Dock = DockStyle.Fill; mLabel.AutoEllipsis = true; Controls.Add(mLabel);
            ButtonsRight = new Infragistics.Win.UltraWinEditors.EditorButtonsCollection(this);
        }
        public event Infragistics.Win.UltraWinEditors.EditorButtonEventHandler EditorButtonClick;
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; if (value != null) value.ApplyTo(mLabel); } }
        public Infragistics.Win.UltraWinEditors.EditorButtonsCollection ButtonsRight { get; private set; }
        /// <summary>
        /// Reading Value back gives the stripped text, not the markup that was set.
        /// </summary>
        public object Value { get { return mLabel.Text; } set { mLabel.Text = StripTags(Convert.ToString(value)); } }
        public bool WrapText { get; set; }
        internal void RaiseButtonClick(Infragistics.Win.UltraWinEditors.EditorButton b)
        {
            if (EditorButtonClick != null) EditorButtonClick(this, new Infragistics.Win.UltraWinEditors.EditorButtonEventArgs(b, this));
        }
        static string StripTags(string s)
        {
            if (s == null) return string.Empty;
            StringBuilder sb = new StringBuilder(); bool inTag = false;
            foreach (char c in s) { if (c == '<') inTag = true; else if (c == '>') inTag = false; else if (!inTag) sb.Append(c); }
            return System.Net.WebUtility.HtmlDecode(sb.ToString());
        }
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    public enum NumericType { Integer, Double, Decimal }

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(string key) { Key = key; }
        public string Key { get; set; }
        public string Text { get; set; }
        public Appearance Appearance { get; set; }
        public object Tag { get; set; }
    }

    public class EditorButtonEventArgs : EventArgs
    {
        public EditorButtonEventArgs(EditorButton button, object context) { Button = button; Context = context; }
        public EditorButton Button { get; private set; }
        public object Context { get; private set; }
    }
    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);

    public class EditorButtonsCollection : ListCollectionBase<EditorButton>
    {
        readonly Control mOwner;
        internal EditorButtonsCollection(Control owner) { mOwner = owner; }
        public int Add(EditorButton b)
        {
            mList.Add(b);
            Button btn = new Button(); btn.Text = string.IsNullOrEmpty(b.Text) ? "..." : b.Text; btn.Width = 24; btn.Dock = DockStyle.Right;
            if (b.Appearance != null && b.Appearance.ImageObject != null) { btn.Image = b.Appearance.ImageObject; btn.Text = string.Empty; }
            btn.Click += (s, e) =>
            {
                if (mOwner is Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel) ((Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel)mOwner).RaiseButtonClick(b);
            };
            mOwner.Controls.Add(btn);
            return mList.Count - 1;
        }
    }

    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        Appearance mAppearance;
        public event EventHandler ValueChanged;
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        public new ScrollBars Scrollbars { get { return ScrollBars; } set { ScrollBars = value; if (value != ScrollBars.None) Multiline = true; } }
        public new bool AcceptsReturn { get { return base.AcceptsReturn; } set { base.AcceptsReturn = value; if (value) Multiline = true; } }
        public object Value { get { return Text; } set { Text = Convert.ToString(value); } }
        public bool UseAppStyling { get; set; }
        /// <summary>
        /// AlwaysInEditMode and DisplayStyle are ignored here, so the TextBox always looks the same
        /// and can always be edited.
        /// </summary>
        public bool AlwaysInEditMode { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (ValueChanged != null) ValueChanged(this, e); }
        protected override void OnCreateControl() { base.OnCreateControl(); if (mAppearance != null) mAppearance.ApplyTo(this); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A text box that holds a number within MinValue..MaxValue.</summary>
    public class UltraNumericEditor : TextBox, ISupportInitialize
    {
        object mValue = 0;
        bool mSetting;
        public event EventHandler ValueChanged;
        public NumericType NumericType { get; set; }
        public string FormatString { get; set; }
        /// <summary>
        /// MaskInput and PromptChar are not used in this stub; only FormatString shapes the shown
        /// text, and typing is filtered key by key rather than by a mask.
        /// </summary>
        public string MaskInput { get; set; }
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public char PromptChar { get; set; }
        public object Value
        {
            get { return mValue; }
            set
            {
                object v = Coerce(value);
                bool changed = !Equals(v, mValue);
                mValue = v;
                mSetting = true;
                try { Text = Format(v); } finally { mSetting = false; }
                if (changed && ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }
        public void ResetValue() { Value = 0; }

        object Coerce(object v)
        {
            if (v == null || v == DBNull.Value) return v;
            double d;
            try { d = Convert.ToDouble(v, CultureInfo.CurrentCulture); } catch (FormatException) { return mValue; } catch (InvalidCastException) { return mValue; }
            if (MinValue != null) d = Math.Max(d, Convert.ToDouble(MinValue));
            if (MaxValue != null) d = Math.Min(d, Convert.ToDouble(MaxValue));
            switch (NumericType)
            {
                case NumericType.Double: return d;
                case NumericType.Decimal: return (decimal)d;
                default: return (int)Math.Round(d);
            }
        }

        string Format(object v)
        {
            if (v == null || v == DBNull.Value) return string.Empty;
            if (!string.IsNullOrEmpty(FormatString) && v is IFormattable) return ((IFormattable)v).ToString(FormatString, CultureInfo.CurrentCulture);
            return Convert.ToString(v, CultureInfo.CurrentCulture);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '-' && !(NumericType != NumericType.Integer && sep.IndexOf(e.KeyChar) >= 0))
                e.Handled = true;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (mSetting) return;
            string t = Text.Trim();
            for (int i = t.Length; i > 0; i--)
            {
                double d;
                if (double.TryParse(t.Substring(0, i), NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                {
                    object v = NumericType == NumericType.Double ? (object)d : NumericType == NumericType.Decimal ? (object)(decimal)d : (int)Math.Round(d);
                    if (!Equals(v, mValue)) { mValue = v; if (ValueChanged != null) ValueChanged(this, e); }
                    return;
                }
            }
        }

        protected override void OnLeave(EventArgs e) { base.OnLeave(e); Value = mValue; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class UltraCheckEditor : CheckBox, ISupportInitialize
    {
        Appearance mAppearance;
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        public bool UseAppStyling { get; set; }
        protected override void OnCreateControl() { base.OnCreateControl(); if (mAppearance != null) mAppearance.ApplyTo(this); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class UltraPictureBox : PictureBox
    {
        public UltraPictureBox() { SizeMode = PictureBoxSizeMode.Zoom; }
        public new object Image { get { return base.Image; } set { base.Image = value as Image; } }
        /// <summary>
        /// BorderShadowColor, ImageTransparentColor and BorderStyleOuter are stored but not used
        /// when painting in this stub.
        /// </summary>
        public Color BorderShadowColor { get; set; }
        public Color ImageTransparentColor { get; set; }
        public UIElementBorderStyle BorderStyleOuter { get; set; }
    }
}

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum EditAsType { UseSpecifiedMask, String, Integer, Double, Decimal, Currency, Date, Time, DateTime }
    public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth }

    /// <summary>
    /// A text box for masked input. Numeric masks ("nn.nn dB", "{double:2.2} m", EditAs Double/Decimal/Integer)
    /// accept only number characters; literal text after the number (a unit) is shown and left out of GetText(Raw).
    /// </summary>
    public class UltraMaskedEdit : TextBox
    {
        string mMask = string.Empty;
        public EditAsType EditAs { get; set; }
        public string FormatString { get; set; }
        /// <summary>
        /// PromptChar is ignored, so empty mask places show no prompt characters, unlike
        /// Infragistics.
        /// </summary>
        public char PromptChar { get; set; }
        public bool UseAppStyling { get; set; }
        /// <summary>
        /// The mask is not enforced on the typed text in this stub: only numeric masks filter keys,
        /// and any other mask accepts any text.
        /// </summary>
        public string InputMask { get { return mMask; } set { mMask = value ?? string.Empty; } }

        bool Numeric
        {
            get
            {
                return EditAs == EditAsType.Double || EditAs == EditAsType.Decimal || EditAs == EditAsType.Integer || EditAs == EditAsType.Currency
                    || mMask.IndexOf("{double", StringComparison.OrdinalIgnoreCase) >= 0 || mMask.IndexOf("{number", StringComparison.OrdinalIgnoreCase) >= 0
                    || (mMask.IndexOf('n') >= 0 && EditAs != EditAsType.String);
            }
        }

        /// <summary>The literal text that follows the last input place of the mask (e.g. " dB").</summary>
        string Suffix
        {
            get
            {
                int end = mMask.LastIndexOf('}');
                int last = Math.Max(end, Math.Max(mMask.LastIndexOfAny(new[] { 'n', '#', '9' }), -1));
                if (end >= 0 && mMask.IndexOf("{0}", StringComparison.Ordinal) == end - 2 && mMask.LastIndexOfAny(new[] { 'n', '#', '9' }) < end - 2)
                    last = mMask.LastIndexOfAny(new[] { 'n', '#', '9' });
                return last < 0 || last + 1 >= mMask.Length ? string.Empty : mMask.Substring(last + 1);
            }
        }

        public object Value
        {
            get
            {
                string raw = GetText(MaskMode.Raw);
                double d;
                switch (EditAs)
                {
                    case EditAsType.Double: return double.TryParse(raw, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? (object)d : DBNull.Value;
                    case EditAsType.Decimal: case EditAsType.Currency: return double.TryParse(raw, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? (object)(decimal)d : DBNull.Value;
                    case EditAsType.Integer: return double.TryParse(raw, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? (object)(int)Math.Round(d) : DBNull.Value;
                    default: return Text;
                }
            }
            set { Text = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture); }
        }

        /// <summary>Raw: the typed value without the mask's literal text; otherwise the text as shown.</summary>
        public string GetText(MaskMode mode)
        {
            string t = Text ?? string.Empty;
            if (mode == MaskMode.IncludeLiterals || mode == MaskMode.IncludeBoth) return t.Trim();
            string suffix = Suffix.Trim();
            if (suffix.Length > 0 && t.TrimEnd().EndsWith(suffix, StringComparison.Ordinal)) t = t.TrimEnd().Substring(0, t.TrimEnd().Length - suffix.Length);
            if (Numeric)
            {
                StringBuilder sb = new StringBuilder();
                string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                foreach (char c in t) if (char.IsDigit(c) || c == '-' || c == '+' || sep.IndexOf(c) >= 0 || c == 'E' || c == 'e') sb.Append(c);
                return sb.ToString();
            }
            return t.Trim();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!Numeric || char.IsControl(e.KeyChar) || ReadOnly) return;
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != '-' && !(EditAs != EditAsType.Integer && sep.IndexOf(e.KeyChar) >= 0)) e.Handled = true;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            string suffix = Suffix;
            if (Numeric && suffix.Trim().Length > 0 && suffix.IndexOf('{') < 0 && Text.Trim().Length > 0 && !Text.TrimEnd().EndsWith(suffix.Trim(), StringComparison.Ordinal))
                Text = Text.TrimEnd() + suffix;
        }
    }
}
