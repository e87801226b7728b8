// STAND-IN for the outside "Infragistics" WinForms control library (not the vendor's code).
// Written from this project's callers only: a docked pane area with a caption bar whose pin button
// collapses it to the caption (unpinned) and restores it (pinned); a closed pane is hidden.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinDock
{
    public enum DockedLocation { Floating, DockedLeft, DockedRight, DockedTop, DockedBottom }
    public enum PropertyIds { Closed, Pinned, Size, Text, Key, Control }

    public class PaneSettings
    {
        public DefaultableBoolean AllowClose { get; set; }
        public DefaultableBoolean AllowPin { get; set; }
    }

    public abstract class DockablePaneBase
    {
        protected DockablePaneBase(Guid id) { Id = id; }
        public Guid Id { get; private set; }
        public string Key { get; set; }
        public string Text { get; set; }
        public Size Size { get; set; }
        internal UltraDockManager Manager;
    }

    public class DockablePanesCollection : ListCollectionBase<DockablePaneBase>
    {
        public void AddRange(DockablePaneBase[] panes) { mList.AddRange(panes); }
        public void Add(DockablePaneBase pane) { mList.Add(pane); }
    }

    public class DockAreaPane : DockablePaneBase
    {
        public DockAreaPane(DockedLocation location, Guid id) : base(id) { DockedLocation = location; Panes = new DockablePanesCollection(); }
        public DockedLocation DockedLocation { get; set; }
        public DockablePanesCollection Panes { get; private set; }
    }

    public class DockableControlPane : DockablePaneBase
    {
        bool mClosed, mPinned = true;
        /// <summary>
        /// The floating and docked parent ids and indexes are ignored in this stub; a pane's place
        /// comes only from the DockAreaPane whose Panes list holds it.
        /// </summary>
        public DockableControlPane(Guid id, Guid floatingParentId, int floatingIndex, Guid dockedParentId, int dockedIndex) : base(id) { }
        public Control Control { get; set; }
        public Rectangle OriginalControlBounds { get; set; }
        /// <summary>
        /// Closing hides the pane's whole WindowDockingArea here, so any other pane in that area
        /// disappears with it, unlike Infragistics, which hides only the closed pane.
        /// </summary>
        public bool Closed
        {
            get { return mClosed; }
            set { if (mClosed == value) return; mClosed = value; Apply(); Raise(PropertyIds.Closed); }
        }
        /// <summary>
        /// Unpinning here shrinks the area to its caption bar in place, unlike Infragistics, which
        /// moves the pane to a tab on the edge that slides out on hover.
        /// </summary>
        public bool Pinned
        {
            get { return mPinned; }
            set { if (mPinned == value) return; mPinned = value; Apply(); Raise(PropertyIds.Pinned); }
        }
        internal DockAreaPane Area;
        internal DockableWindow Window { get { for (Control c = Control == null ? null : Control.Parent; c != null; c = c.Parent) if (c is DockableWindow) return (DockableWindow)c; return null; } }
        internal void Apply()
        {
            DockableWindow w = Window;
            if (w == null) return;
            w.Pane = this;
            Control area = w.Parent is WindowDockingArea ? w.Parent : w;
            area.Visible = !mClosed;
            w.SetCollapsed(!mPinned);
        }
        void Raise(PropertyIds id) { if (Manager != null) Manager.RaisePropertyChanged(new PropChangeInfo(this, id, null)); }
    }

    public class DockAreasCollection : ListCollectionBase<DockAreaPane>
    {
        public void AddRange(DockAreaPane[] areas) { mList.AddRange(areas); }
    }

    public class ControlPanesCollection : ListCollectionBase<DockableControlPane>
    {
        internal ControlPanesCollection(List<DockableControlPane> list) : base(list) { }
        public DockableControlPane this[string key] { get { foreach (DockableControlPane p in mList) if (p.Key == key) return p; return null; } }
    }

    public class UltraDockManager : Component, ISupportInitialize
    {
        public UltraDockManager() { DockAreas = new DockAreasCollection(); DefaultPaneSettings = new PaneSettings(); }
        public UltraDockManager(IContainer container) : this() { if (container != null) container.Add(this); }
        public event PropertyChangedEventHandler PropertyChanged;
        public DockAreasCollection DockAreas { get; private set; }
        public PaneSettings DefaultPaneSettings { get; private set; }
        /// <summary>
        /// ShowCloseButton, ShowPinButton and DefaultPaneSettings are stored but never read in this
        /// stub, so no close button is drawn and the pin button is always shown.
        /// </summary>
        public bool ShowCloseButton { get; set; }
        public bool ShowPinButton { get; set; }
        Control mHost;
        public Control HostControl { get { return mHost; } set { mHost = value; if (value != null) value.HandleCreated += (s, e) => Setup(); } }

        public ControlPanesCollection ControlPanes
        {
            get
            {
                List<DockableControlPane> l = new List<DockableControlPane>();
                foreach (DockAreaPane a in DockAreas)
                    foreach (DockablePaneBase p in a.Panes)
                        if (p is DockableControlPane) { ((DockableControlPane)p).Manager = this; ((DockableControlPane)p).Area = a; l.Add((DockableControlPane)p); }
                return new ControlPanesCollection(l);
            }
        }

        /// <summary>Docks each pane's window area on the side its area names, at the area's size.</summary>
        void Setup()
        {
            foreach (DockableControlPane p in ControlPanes)
            {
                DockableWindow w = p.Window;
                if (w == null) continue;
                if (p.Control != null) p.Control.Dock = DockStyle.Fill;
                Control area = w.Parent is WindowDockingArea ? w.Parent : w;
                w.Dock = DockStyle.Fill;
                w.Caption = string.IsNullOrEmpty(p.Text) ? p.Key : p.Text;
                if (area.Dock == DockStyle.None)
                {
                    switch (p.Area.DockedLocation)
                    {
                        case DockedLocation.DockedLeft: area.Dock = DockStyle.Left; break;
                        case DockedLocation.DockedRight: area.Dock = DockStyle.Right; break;
                        case DockedLocation.DockedTop: area.Dock = DockStyle.Top; break;
                        // Floating falls to this default and docks at the bottom, unlike
                        // Infragistics, which shows a floating pane in its own window.
                        default: area.Dock = DockStyle.Bottom; break;
                    }
                    if (!p.Area.Size.IsEmpty) area.Size = p.Area.Size;
                }
                p.Apply();
            }
        }

        internal void RaisePropertyChanged(PropChangeInfo info) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(info)); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { if (mHost != null && mHost.IsHandleCreated) Setup(); }
    }

    /// <summary>Area on the host's edge that holds docked windows.</summary>
    public class WindowDockingArea : Panel
    {
        public UltraDockManager Owner { get; set; }
        internal int ExpandedSize;
    }

    /// <summary>A docked window: a caption bar with a pin button over the pane's control.</summary>
    public class DockableWindow : Panel
    {
        readonly Panel mCaption = new Panel();
        readonly Label mTitle = new Label();
        readonly CheckBox mPin = new CheckBox();
        bool mCollapsed, mPeek;
        internal DockableControlPane Pane;
        public DockableWindow()
        {
            mCaption.Dock = DockStyle.Top; mCaption.Height = 20; mCaption.BackColor = SystemColors.ActiveCaption;
            mTitle.Dock = DockStyle.Fill; mTitle.ForeColor = SystemColors.ActiveCaptionText; mTitle.TextAlign = ContentAlignment.MiddleLeft;
            mPin.Appearance = System.Windows.Forms.Appearance.Button; mPin.Dock = DockStyle.Right; mPin.Width = 22; mPin.Text = "\u25CF"; mPin.Checked = true;
            mPin.CheckedChanged += (s, e) => { if (Pane != null) Pane.Pinned = mPin.Checked; };
            mTitle.Click += (s, e) => { if (mCollapsed) { mPeek = !mPeek; ApplySize(); } };
            mCaption.Controls.Add(mTitle); mCaption.Controls.Add(mPin);
            Controls.Add(mCaption);
        }
        public UltraDockManager Owner { get; set; }
        internal string Caption { get { return mTitle.Text; } set { mTitle.Text = value; } }
        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); if (e.Control != mCaption) { e.Control.Dock = DockStyle.Fill; e.Control.BringToFront(); } }

        internal void SetCollapsed(bool collapsed)
        {
            if (mPin.Checked != !collapsed) mPin.Checked = !collapsed;
            if (mCollapsed == collapsed) return;
            Control area = Parent is WindowDockingArea ? Parent : this;
            if (collapsed && area is WindowDockingArea) ((WindowDockingArea)area).ExpandedSize = area.Dock == DockStyle.Left || area.Dock == DockStyle.Right ? area.Width : area.Height;
            mCollapsed = collapsed; mPeek = false;
            ApplySize();
        }

        void ApplySize()
        {
            Control area = Parent is WindowDockingArea ? Parent : this;
            int full = area is WindowDockingArea && ((WindowDockingArea)area).ExpandedSize > 0 ? ((WindowDockingArea)area).ExpandedSize : 150;
            bool small = mCollapsed && !mPeek;
            foreach (Control c in Controls) if (c != mCaption) c.Visible = !small;
            if (area.Dock == DockStyle.Left || area.Dock == DockStyle.Right) area.Width = small ? mCaption.Height + 2 : full;
            else area.Height = small ? mCaption.Height + 2 : full;
        }
    }

    /// <summary>Holds the tabs of unpinned panes (the collapsed caption bar stands in for them).</summary>
    public class UnpinnedTabArea : Panel
    {
        /// <summary>
        /// This is an empty panel of zero size in this stub, and so is AutoHideControl.
        /// </summary>
        public UnpinnedTabArea() { Size = Size.Empty; }
        public UltraDockManager Owner { get; set; }
    }

    /// <summary>Shows an unpinned pane when it slides out (the caption bar click stands in for it).</summary>
    public class AutoHideControl : Panel
    {
        public AutoHideControl() { Size = Size.Empty; Visible = false; }
        public UltraDockManager Owner { get; set; }
    }
}
