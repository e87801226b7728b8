/*
 * Draws nothing and leaves RenderedHeight at 0. The report's layout recognises this type and
 * starts a new page when it reaches it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Jalvinor.Reporting
{
    public sealed class PageBreakVerticalFlowElement: FixedVerticalFlowElement
    {
		public PageBreakVerticalFlowElement()
		{
        }

		public override bool Render(Point location,
			int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			return true;
		}
	}
}
