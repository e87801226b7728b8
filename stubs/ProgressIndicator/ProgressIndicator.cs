// STAND-IN for the outside "ProgressControls" spinner control (not the vendor's code).
// Written from this project's callers only: a ring of circles whose highlight turns while visible.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ProgressControls
{
    /// <summary>
    /// Draws a ring of circles whose highlight moves one circle each timer tick, with the circles
    /// behind it fading. The timer runs while the control is visible with AutoStart set, or after
    /// Start, and stops when the control is hidden.
    /// </summary>
    public class ProgressIndicator : Control
    {
        readonly Timer mTimer = new Timer();
        int mStep;
        Color mCircleColor = Color.DarkGray;

        public ProgressIndicator()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Size = new Size(48, 48);
            NumberOfCircles = 8;
            mTimer.Interval = 100;
            mTimer.Tick += (s, e) => { mStep = (mStep + 1) % NumberOfCircles; Invalidate(); };
        }

        /// <summary>Starts turning as soon as the control is shown.</summary>
        public bool AutoStart { get; set; }
        public Color CircleColor { get { return mCircleColor; } set { mCircleColor = value; Invalidate(); } }
        public int NumberOfCircles { get; set; }
        public int AnimationSpeed { get { return mTimer.Interval; } set { mTimer.Interval = Math.Max(10, value); } }

        public void Start() { mTimer.Start(); }
        public void Stop() { mTimer.Stop(); }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && AutoStart) mTimer.Start(); else if (!Visible) mTimer.Stop();
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); if (Visible && AutoStart) mTimer.Start(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int n = Math.Max(3, NumberOfCircles);
            float size = Math.Min(Width, Height);
            float dot = size / 6f, radius = size / 2f - dot / 2f - 1;
            PointF c = new PointF(Width / 2f, Height / 2f);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < n; i++)
            {
                double a = 2 * Math.PI * i / n - Math.PI / 2;
                int age = (mStep - i + n) % n;
                int alpha = Math.Max(40, 255 - age * 200 / n);
                using (SolidBrush b = new SolidBrush(Color.FromArgb(alpha, mCircleColor)))
                    e.Graphics.FillEllipse(b, c.X + (float)(radius * Math.Cos(a)) - dot / 2, c.Y + (float)(radius * Math.Sin(a)) - dot / 2, dot, dot);
            }
        }

        protected override void Dispose(bool disposing) { if (disposing) mTimer.Dispose(); base.Dispose(disposing); }
    }
}
