/*
 * Shows the pages of its Document one at a time, scaled to the control, with a button bar chosen
 * by ButtonStyle (none for thumbnails, page buttons, zoom buttons, or both). Clicks and double
 * clicks on the page are raised as the control's own, so hosts can select or enlarge it. The view
 * follows the document: it repaints whenever the document lays out its pages again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvinor.TRM.TRMPreview
{
    public class TRMPreviewCtl : UserControl
    {
        /// <summary>
        /// UpdateButtons maps these styles to the bar: AllButDeselectZoom shows page and zoom
        /// buttons, AllButPrevCopyNext only zoom buttons, ForFindControl only page buttons, and
        /// Themed no bar at all.
        /// </summary>
        public enum eButtonStyles { AllButDeselectZoom, AllButPrevCopyNext, Themed, ForFindControl }
        public enum eZoomLevel { Fit, FitToPage }

        private Document mDocument = new Document();
        private eButtonStyles meButtonStyle = eButtonStyles.Themed;
        private bool mbAllowZoom = true;
        private bool mbShowScrollbars = true;
        /// <summary>
        /// Multiplier on the fit-to-area scale: 1 shows the whole page, and the zoom buttons keep
        /// it between 1 and 4.
        /// </summary>
        private float mfZoom = 1f;
        /// <summary>
        /// Set by UpdateButtons and read by OnLayout, which reserves the bar's height only while
        /// this is true.
        /// </summary>
        private bool mbShowButtons;

        private Panel mScroll;
        private PageView mView;
        private Panel mButtons;
        private Button btnPrev;
        private Button btnNext;
        private Label lblPage;
        private Button btnZoomIn;
        private Button btnZoomOut;

        public TRMPreviewCtl()
        {
            mScroll = new Panel();
            // The view holds its owner so that, when painting, it can read the current Document.
            mView = new PageView(this);
            mButtons = new Panel();
            btnPrev = new Button();
            btnNext = new Button();
            lblPage = new Label();
            btnZoomIn = new Button();
            btnZoomOut = new Button();
            this.SuspendLayout();
            mScroll.BackColor = SystemColors.ControlDark;
            mScroll.Controls.Add(mView);
            // Any change of the page area's size recomputes the page scale.
            mScroll.Resize += delegate { LayoutView(); };
            mView.Location = new Point(0, 0);
            mView.Click += delegate(object s, EventArgs e) { this.OnClick(e); };
            mView.DoubleClick += delegate(object s, EventArgs e) { this.OnDoubleClick(e); };
            mButtons.Height = 28;
            SetButton(btnPrev, "<", 2, delegate { mDocument.CurrentPage--; });
            SetButton(btnNext, ">", 34, delegate { mDocument.CurrentPage++; });
            lblPage.Location = new Point(68, 7);
            lblPage.AutoSize = true;
            // Each step multiplies by 1.25 (1, 1.25, 1.5625, …) up to a cap of 4; zooming out
            // divides and stops at 1, so the page never gets smaller than the fitted size.
            SetButton(btnZoomIn, "+", 150, delegate { mfZoom = Math.Min(4f, mfZoom * 1.25f); LayoutView(); });
            SetButton(btnZoomOut, "-", 182, delegate { mfZoom = Math.Max(1f, mfZoom / 1.25f); LayoutView(); });
            mButtons.Controls.Add(lblPage);
            // Neither panel is docked; OnLayout sets their bounds.
            this.Controls.Add(mScroll);
            this.Controls.Add(mButtons);
            this.Name = "TRMPreviewCtl";
            this.Size = new Size(255, 330);
            // No layout runs here; OnHandleCreated and OnSizeChanged trigger it later.
            this.ResumeLayout(false);
            // Only the buttons and the paint are refreshed here; the scale is computed by
            // LayoutView alone.
            mDocument.PagesChanged += delegate { UpdateButtons(); mView.Invalidate(); };
            UpdateButtons();
        }

        /// <summary>
        /// Each button is 30x24 at the top of the 28-pixel bar, and nLeft sets its horizontal
        /// position.
        /// </summary>
        private void SetButton(Button button, string sText, int nLeft, EventHandler click)
        {
            button.Text = sText;
            button.Size = new Size(30, 24);
            button.Location = new Point(nLeft, 2);
            button.Click += click;
            mButtons.Controls.Add(button);
        }

        public Document Document
        {
            get { return mDocument; }
        }

        public eButtonStyles ButtonStyle
        {
            get { return meButtonStyle; }
            // The bar may appear or vanish, so the page area's height has to be worked out again.
            set { meButtonStyle = value; UpdateButtons(); this.PerformLayout(); }
        }

        public bool AllowZoom
        {
            get { return mbAllowZoom; }
            // Turning zoom off also drops back to the fitted page.
            set { mbAllowZoom = value; if (!value) mfZoom = 1f; UpdateButtons(); LayoutView(); }
        }

        public bool ShowScrollbars
        {
            get { return mbShowScrollbars; }
            // With AutoScroll off, a zoomed page larger than the panel is clipped instead of
            // scrolled.
            set { mbShowScrollbars = value; mScroll.AutoScroll = value; LayoutView(); }
        }

        /// <summary>Back to the whole page in view.</summary>
        public void SetZoom(eZoomLevel level)
        {
            mfZoom = 1f;
            LayoutView();
        }

        private void UpdateButtons()
        {
            bool bPages = meButtonStyle == eButtonStyles.AllButDeselectZoom || meButtonStyle == eButtonStyles.ForFindControl;
            bool bZoom = mbAllowZoom && (meButtonStyle == eButtonStyles.AllButDeselectZoom || meButtonStyle == eButtonStyles.AllButPrevCopyNext);
            mbShowButtons = bPages || bZoom;
            mButtons.Visible = mbShowButtons;
            btnPrev.Visible = btnNext.Visible = lblPage.Visible = bPages;
            btnZoomIn.Visible = btnZoomOut.Visible = bZoom;
            // With no pages both buttons are disabled: CurrentPage 0 fails the first test, and 0 <
            // -1 fails the second.
            btnPrev.Enabled = mDocument.CurrentPage > 0;
            btnNext.Enabled = mDocument.CurrentPage < mDocument.PageCount - 1;
            // Shown one-based, for example "1 / 3" on the first of three pages.
            lblPage.Text = mDocument.PageCount > 0 ? string.Format("{0} / {1}", mDocument.CurrentPage + 1, mDocument.PageCount) : string.Empty;
        }

        /// <summary>
        /// Places the page area and the button bar from the control's own size: after a host
        /// moves the control between windows, Mono still reports the old client size.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (mButtons == null)
                return;                 // still in the base constructor
            // This removes the border on each side: with FixedSingle, a 255x330 control gives
            // 253x328, the bar at y 300 and a page area 253x300.
            int nBorder = this.BorderStyle == BorderStyle.None ? 0 : (this.BorderStyle == BorderStyle.FixedSingle ? 1 : 2);
            int nWidth = Math.Max(0, this.Width - 2 * nBorder);
            int nHeight = Math.Max(0, this.Height - 2 * nBorder);
            // When the bar is hidden, the page area takes the full height and the invisible bar
            // sits just below it.
            int nButtons = mbShowButtons ? mButtons.Height : 0;
            mButtons.SetBounds(0, nHeight - nButtons, nWidth, mButtons.Height);
            mScroll.SetBounds(0, 0, nWidth, nHeight - nButtons);
            LayoutView();
        }

        /// <summary>
        /// Lays the page out again whenever the control is resized, also when a host moves it
        /// between windows (Mono then skips the layout of its children).
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.PerformLayout();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The constructor resumed layout without running it, so the first layout happens once
            // a handle exists.
            this.PerformLayout();
        }

        private void LayoutView()
        {
            Size client = mScroll.ClientSize;
            // This leaves a 4-pixel margin on each side and takes the tighter axis: a 248x300 area
            // and a 600x800 page give min(0.4, 0.365) = 0.365.
            float fFit = Math.Min((client.Width - 8) / Document.PageWidth, (client.Height - 8) / Document.PageHeight);
            // The floor keeps the scale positive when the area is smaller than its margins, where
            // the fit would be zero or negative.
            float fScale = Math.Max(0.01f, fFit * mfZoom);
            int nWidth = (int)(Document.PageWidth * fScale) + 8;
            int nHeight = (int)(Document.PageHeight * fScale) + 8;
            mView.PageScale = fScale;
            // The view is never smaller than the area, so the page can be centred; when zoomed it
            // grows past the area, and the panel scrolls.
            mView.Size = new Size(Math.Max(client.Width, nWidth), Math.Max(client.Height, nHeight));
            mView.Invalidate();
        }

        /// <summary>The surface the current page is painted on.</summary>
        private class PageView : Control
        {
            private TRMPreviewCtl mOwner;
            /// <summary>
            /// Set by LayoutView; 0.3 applies only until the first layout.
            /// </summary>
            public float PageScale = 0.3f;

            public PageView(TRMPreviewCtl owner)
            {
                mOwner = owner;
                // Double buffering avoids flicker, and ResizeRedraw repaints the whole view after
                // every size change.
                this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
                // Without this style no DoubleClick is raised, and the owner could not pass it on.
                this.SetStyle(ControlStyles.StandardDoubleClick, true);
                this.BackColor = SystemColors.ControlDark;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Document doc = mOwner.Document;
                float fWidth = Document.PageWidth * PageScale;
                float fHeight = Document.PageHeight * PageScale;
                // The page is centred but kept at least 4 pixels from the edge, which is where it
                // lands when zoomed, because the view is then only the page plus 8 pixels.
                float fX = Math.Max(4f, (this.Width - fWidth) / 2f);
                float fY = Math.Max(4f, (this.Height - fHeight) / 2f);
                e.Graphics.FillRectangle(Brushes.White, fX, fY, fWidth, fHeight);
                e.Graphics.DrawRectangle(Pens.Black, fX, fY, fWidth, fHeight);
                // Pixels match the offsets and scale passed on, so the text lines up with the
                // white page drawn above.
                e.Graphics.PageUnit = GraphicsUnit.Pixel;
                doc.DrawPage(e.Graphics, doc.CurrentPage, fX, fY, PageScale);
            }
        }
    }
}
