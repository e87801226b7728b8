/*
 * Draws a footer of two logos on one row, the first at the area's left edge and the second shifted
 * so its right edge meets the area's right edge.
 */
namespace Jalvinor.Reporting.FiberOpticSummary
{
	public class JalvinorFooterElement : FixedVerticalFlowElement
	{
		/// <see cref="VerticalFlowElement.Render"/>
		public override bool Render(System.Drawing.Point location, int MaxWidth, int MaxHeight, PdfSharp.Drawing.XGraphics gfx, bool preRender)
		{
			System.Drawing.Point afe_pos = new System.Drawing.Point(location.X, location.Y);
			// For example, x 36, width 500 and a logo width of 120 give x 416.
			System.Drawing.Point jalvinor_pos = new System.Drawing.Point(MaxWidth + location.X - Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Jalvinor_Logo_0_3.Width, location.Y);

			if (!preRender)
				gfx.DrawImage(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.TalroVel_Logo, afe_pos);
			if (!preRender)
				gfx.DrawImage(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Jalvinor_Logo_0_3, jalvinor_pos);

			// The height is set even in a pre-render pass so that layout can measure the footer.
			mnRenderedHeight = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.TalroVel_Logo.Height;
			return true;
		}
	}
}
