/*
 * A button with an optional split arrow on its right edge. While ShowSplit is on, pressing the
 * mouse over the arrow drops down the button's ContextMenuStrip instead of clicking, and
 * MouseInSplit tells a Click override whether the last press was over the arrow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvinor.Windows.Controls
{
    public class DropdownButton : Button
    {
        private const int SPLIT_WIDTH = 16;
        private bool mbShowSplit;
        private Point mLastMouse = new Point(-1, -1);

        public bool ShowSplit
        {
            get { return mbShowSplit; }
            set { mbShowSplit = value; Invalidate(); }
        }

        private Rectangle SplitRectangle
        {
            get { return new Rectangle(Width - SPLIT_WIDTH, 0, SPLIT_WIDTH, Height); }
        }

        protected bool MouseInSplit()
        {
            return mbShowSplit && SplitRectangle.Contains(mLastMouse);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mLastMouse = e.Location;
            if (e.Button == MouseButtons.Left && MouseInSplit() && ContextMenuStrip != null)
            {
                ContextMenuStrip.Show(this, new Point(0, Height));
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (!mbShowSplit) return;
            Rectangle r = SplitRectangle;
            using (Pen pen = new Pen(SystemColors.ControlDark))
                pevent.Graphics.DrawLine(pen, r.Left, r.Top + 4, r.Left, r.Bottom - 4);
            int x = r.Left + r.Width / 2, y = r.Top + r.Height / 2;
            Point[] arrow = { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) };
            using (Brush brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                pevent.Graphics.FillPolygon(brush, arrow);
        }
    }
}
