/*
 * The strip across the top of an internal wizard page: a bold Title with a Subtitle under it, on
 * a left-to-right gradient from BackColor to BackgroundColor, or on BackgroundImage when one is
 * set, with an etched line along the bottom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms.Wizard
{
	public class WizardBanner : Control
	{
		private string msTitle = string.Empty;
		private string msSubtitle = string.Empty;
		private Color mBackgroundColor = SystemColors.Window;

		public WizardBanner()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			this.BackColor = SystemColors.Window;
			this.ForeColor = SystemColors.WindowText;
			this.Dock = DockStyle.Top;
			this.Height = 64;
			this.Name = "Banner";
		}

		public string Title
		{
			get { return msTitle; }
			set { msTitle = value ?? string.Empty; this.Invalidate(); }
		}

		public string Subtitle
		{
			get { return msSubtitle; }
			set { msSubtitle = value ?? string.Empty; this.Invalidate(); }
		}

		/// <summary>
		/// Colour the gradient runs to at the right-hand end.
		/// </summary>
		public Color BackgroundColor
		{
			get { return mBackgroundColor; }
			set { mBackgroundColor = value; this.Invalidate(); }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (this.BackgroundImage == null && this.Width > 0 && this.Height > 0)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, this.BackColor, mBackgroundColor, LinearGradientMode.Horizontal))
				{
					e.Graphics.FillRectangle(brush, this.ClientRectangle);
				}
				return;
			}
			base.OnPaintBackground(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (Font titleFont = new Font(this.Font, FontStyle.Bold))
			using (Brush brush = new SolidBrush(this.ForeColor))
			{
				e.Graphics.DrawString(msTitle, titleFont, brush, 16, 10);
				e.Graphics.DrawString(msSubtitle, this.Font, brush, new RectangleF(32, 30, this.Width - 40, this.Height - 32));
			}
			int y = this.Height - 2;
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, y, this.Width, y);
			e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, y + 1, this.Width, y + 1);
			base.OnPaint(e);
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			this.Invalidate();
		}
	}
}
