/*
 * Draws a footer with one logo at the left edge and another flush right, and records its height; a
 * pre-render pass only measures.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Jalvinor.Reporting.FiberOpticSummary
{
	public class JalvinorFooterElement : FixedVerticalFlowElement
	{
		public override bool Render(System.Drawing.Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			Point rightPoint = new Point(location.X, location.Y);

			// Right-aligns the second logo: for X=10, MaxWidth=500 and a logo width of 120, X is
			// 390, so the logo ends at 510.
			Point leftPoint = new Point(MaxWidth + location.X - Properties.Resources.Jalvinor_Logo_0_3.Width, location.Y);
			if (!preRender)
			{
				gfx.DrawImageUnscaled(Properties.Resources.AFLtele_Logo, rightPoint);
				gfx.DrawImageUnscaled(Properties.Resources.Jalvinor_Logo_0_3, leftPoint);
			}
			// The height comes from the first logo only and is set in both passes.
			this.mnRenderedHeight = Properties.Resources.AFLtele_Logo.Height;
			return true;
		}
	}
}
