// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: tab controls over a Windows Forms TabControl used as
// the tab strip; each tab's page (and the shared-controls page) is shown below it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinTabControl
{
    public enum UltraTabControlStyle { Default, Flat, Wizard, PropertyPage, Excel, VisualStudio, VisualStudio2005, Office2007Ribbon }
    public enum ViewStyle { Default, Standard, Office2003, VisualStudio2005, Office2007 }

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab, UltraTab previous) { Tab = tab; PreviousSelectedTab = previous; }
        public UltraTab Tab { get; private set; }
        public UltraTab PreviousSelectedTab { get; private set; }
    }
    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

    /// <summary>The page that holds one tab's controls.</summary>
    public class UltraTabPageControl : Panel
    {
        public UltraTab Tab { get; internal set; }
    }

    /// <summary>Controls shown whichever tab is selected.</summary>
    public class UltraTabSharedControlsPage : Panel { }

    public class UltraTab
    {
        string mText = string.Empty, mKey = string.Empty; bool mVisible = true;
        Appearance mAppearance;
        UltraTabPageControl mPage;
        public UltraTab() { }
        public UltraTab(string key, string text) { mKey = key ?? string.Empty; mText = text ?? string.Empty; }
        internal UltraTabControlBase Owner;
        public string Key { get { return mKey; } set { mKey = value ?? string.Empty; } }
        public string Text { get { return mText; } set { mText = value ?? string.Empty; Changed(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; Changed(); } }
        public object Tag { get; set; }
        public string ToolTipText { get; set; }
        public int Index { get { return Owner == null ? -1 : Owner.Tabs.IndexOf(this); } }
        public bool Selected { get { return Owner != null && Owner.SelectedTab == this; } }
        public Appearance Appearance { get { if (mAppearance == null) Appearance = new Appearance(); return mAppearance; } set { mAppearance = value; if (value != null) value.Changed += (s, e) => Changed(); Changed(); } }
        internal Appearance AppearanceIfSet { get { return mAppearance; } }
        public UltraTabPageControl TabPage
        {
            get { return mPage; }
            set { mPage = value; if (value != null) value.Tab = this; if (Owner != null) Owner.AdoptPage(this); }
        }
        internal void Changed() { if (Owner != null) Owner.RefreshStrip(); }
        public override string ToString() { return mText; }
    }

    public class UltraTabsCollection : ListCollectionBase<UltraTab>
    {
        readonly UltraTabControlBase mOwner;
        internal UltraTabsCollection(UltraTabControlBase owner) { mOwner = owner; }
        public UltraTab this[string key]
        {
            get { int i = IndexOf(key); if (i < 0) throw new ArgumentException("Key not found: " + key); return mList[i]; }
        }
        public int IndexOf(string key)
        {
            for (int i = 0; i < mList.Count; i++) if (string.Equals(mList[i].Key, key, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        public int IndexOf(UltraTab tab) { return mList.IndexOf(tab); }
        public bool Exists(string key) { return IndexOf(key) >= 0; }
        public UltraTab Add() { return Insert(mList.Count); }
        public UltraTab Add(string key) { return Add(key, key); }
        public UltraTab Add(string key, string text) { UltraTab t = Insert(mList.Count); t.Key = key; t.Text = text; return t; }
        /// <summary>Inserts a new tab (with its own page) at the given place.</summary>
        public UltraTab Insert(int index)
        {
            UltraTab t = new UltraTab();
            if (mOwner.CreatesPages) { UltraTabPageControl p = new UltraTabPageControl(); t.TabPage = p; }
            Insert(index, t);
            return t;
        }
        internal void Insert(int index, UltraTab t)
        {
            t.Owner = mOwner; mList.Insert(Math.Max(0, Math.Min(index, mList.Count)), t);
            mOwner.AdoptPage(t); mOwner.RefreshStrip();
        }
        public void AddRange(UltraTab[] tabs) { foreach (UltraTab t in tabs) Insert(mList.Count, t); }
        public void Remove(UltraTab tab) { int i = mList.IndexOf(tab); if (i >= 0) RemoveAt(i); }
        public void RemoveAt(int index)
        {
            UltraTab t = mList[index];
            mList.RemoveAt(index);
            mOwner.TabRemoved(t);
        }
        public void Clear() { while (mList.Count > 0) RemoveAt(mList.Count - 1); }
    }

    /// <summary>Tab strip (a TabControl with empty pages) over a content area showing the selected tab's page.</summary>
    public abstract class UltraTabControlBase : Panel, ISupportInitialize
    {
        readonly TabControl mStrip = new TabControl();
        readonly ImageList mImages = new ImageList();
        UltraTabSharedControlsPage mShared;
        UltraTab mSelected;
        int mUpdating;
        Appearance mAppearance;

        protected UltraTabControlBase()
        {
            Tabs = new UltraTabsCollection(this);
            mStrip.Dock = DockStyle.Top;
            mStrip.Height = 24;
            mStrip.ImageList = mImages;
            mImages.ColorDepth = ColorDepth.Depth32Bit;
            mStrip.SelectedIndexChanged += Strip_SelectedIndexChanged;
            mStrip.MouseDown += (s, e) => OnMouseDown(e);
            mStrip.KeyDown += (s, e) => OnKeyDown(e);
            Controls.Add(mStrip);
        }

        internal abstract bool CreatesPages { get; }
        public event SelectedTabChangedEventHandler SelectedTabChanged;
        public UltraTabsCollection Tabs { get; private set; }
        /// <summary>
        /// Style and ViewStyle are stored only in this stub, so the strip always looks like a plain
        /// TabControl; the library draws the tabs in the chosen style.
        /// </summary>
        public UltraTabControlStyle Style { get; set; }
        public ViewStyle ViewStyle { get; set; }
        /// <summary>
        /// Stored only in this stub; the control's own appearance is never applied, unlike the
        /// library's.
        /// </summary>
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        public bool UseAppStyling { get; set; }

        public UltraTabSharedControlsPage SharedControlsPage
        {
            get { return mShared; }
            set { mShared = value; if (value != null) { value.Dock = DockStyle.Fill; if (!Controls.Contains(value)) Controls.Add(value); } ShowSelected(); }
        }

        public UltraTab SelectedTab
        {
            get { return mSelected; }
            set
            {
                if (value == mSelected) return;
                UltraTab prev = mSelected;
                mSelected = value;
                if (value != null && value.Visible)
                {
                    int i = VisibleTabs().IndexOf(value);
                    mUpdating++;
                    try { if (i >= 0 && i < mStrip.TabPages.Count) mStrip.SelectedIndex = i; } finally { mUpdating--; }
                }
                ShowSelected();
                if (SelectedTabChanged != null) SelectedTabChanged(this, new SelectedTabChangedEventArgs(value, prev));
            }
        }

        public UltraTab ActiveTab { get { return SelectedTab; } set { SelectedTab = value; } }

        List<UltraTab> VisibleTabs()
        {
            List<UltraTab> l = new List<UltraTab>();
            foreach (UltraTab t in Tabs) if (t.Visible) l.Add(t);
            return l;
        }

        void Strip_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mUpdating > 0) return;
            List<UltraTab> l = VisibleTabs();
            int i = mStrip.SelectedIndex;
            SelectedTab = i >= 0 && i < l.Count ? l[i] : null;
        }

        internal void AdoptPage(UltraTab t)
        {
            if (t.TabPage == null) return;
            t.TabPage.Dock = DockStyle.Fill;
            if (!Controls.Contains(t.TabPage)) Controls.Add(t.TabPage);
            t.TabPage.Visible = t == mSelected;
        }

        internal void TabRemoved(UltraTab t)
        {
            if (t.TabPage != null && Controls.Contains(t.TabPage)) Controls.Remove(t.TabPage);
            t.Owner = null;
            if (mSelected == t)
            {
                List<UltraTab> l = VisibleTabs();
                mSelected = null;
                RefreshStrip();
                SelectedTab = l.Count > 0 ? l[0] : null;
            }
            else RefreshStrip();
        }

        /// <summary>Rebuilds the strip's tabs from the visible tabs (text, image, colour).</summary>
        internal void RefreshStrip()
        {
            mUpdating++;
            try
            {
                List<UltraTab> l = VisibleTabs();
                while (mStrip.TabPages.Count > l.Count) mStrip.TabPages.RemoveAt(mStrip.TabPages.Count - 1);
                while (mStrip.TabPages.Count < l.Count) mStrip.TabPages.Add(new TabPage());
                mImages.Images.Clear();
                for (int i = 0; i < l.Count; i++)
                {
                    TabPage p = mStrip.TabPages[i];
                    if (p.Text != l[i].Text) p.Text = l[i].Text;
                    p.ToolTipText = l[i].ToolTipText ?? string.Empty;
                    // Only the appearance's image and back colour reach the strip in this stub.
                    // The library applies a tab's other appearance settings as well.
                    Appearance a = l[i].AppearanceIfSet;
                    Image img = a == null ? null : a.ImageObject;
                    if (img != null) { mImages.Images.Add(img); p.ImageIndex = mImages.Images.Count - 1; } else p.ImageIndex = -1;
                    if (a != null && !a.BackColor.IsEmpty) p.BackColor = a.BackColor;
                }
                if (mSelected != null && !mSelected.Visible) mSelected = null;
                if (mSelected == null && l.Count > 0 && !DesignMode) mSelected = l[0];
                int sel = mSelected == null ? -1 : l.IndexOf(mSelected);
                if (sel >= 0 && mStrip.SelectedIndex != sel) mStrip.SelectedIndex = sel;
                mStrip.Height = l.Count > 0 ? Math.Max(22, mStrip.GetTabRect(0).Bottom + 3) : 22;
            }
            catch (ArgumentOutOfRangeException) { }
            finally { mUpdating--; }
            ShowSelected();
        }

        void ShowSelected()
        {
            foreach (UltraTab t in Tabs) if (t.TabPage != null && t != mSelected) t.TabPage.Visible = false;
            UltraTabPageControl page = mSelected == null ? null : mSelected.TabPage;
            if (mShared != null && mSharedList == null && (page != null || mShared.Controls.Count > 0))
            {
                mSharedList = new List<Control>();
                foreach (Control c in mShared.Controls) mSharedList.Add(c);
            }
            Control host = page != null ? (Control)page : mShared;
            if (mSharedList != null && host != null)
                foreach (Control c in mSharedList) if (c.Parent != host) { host.Controls.Add(c); c.BringToFront(); }
            if (page != null)
            {
                if (mShared != null) mShared.Visible = false;
                page.Visible = true; page.BringToFront();
            }
            else if (mShared != null) { mShared.Visible = true; mShared.BringToFront(); }
        }
        List<Control> mSharedList;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { RefreshStrip(); }
    }

    public class UltraTabControl : UltraTabControlBase
    {
        internal override bool CreatesPages { get { return true; } }
    }

    public class UltraTabStripControl : UltraTabControlBase
    {
        internal override bool CreatesPages { get { return false; } }
    }
}
