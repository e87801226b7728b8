/*
 * Stacks child flow elements vertically, rendering each in order at the running point and moving
 * the next one down by that child's RenderedHeight.
 */
using System.Drawing;
using PdfSharp.Drawing;
namespace Jalvinor.Reporting
{
    public class VerticalGroupElement : FixedVerticalFlowElement
    {
        private FixedVerticalFlowElement[] mElements;

        public VerticalGroupElement(FixedVerticalFlowElement[] elements)
        {
            mElements = elements;
        }

        /// <summary>
        /// Each child gets the full MaxWidth and MaxHeight; the group's height is the sum of the
        /// children's heights, and it always returns false whatever they return.
        /// </summary>
        public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
        {
            Point point = location;
            mnRenderedHeight = 0;
            foreach (FixedVerticalFlowElement element in mElements)
            {
                element.Render(point, MaxWidth, MaxHeight, gfx, preRender);

                //Add a newline after the rendered element
                point.Y += element.RenderedHeight;
                mnRenderedHeight += element.RenderedHeight;
            }
            return false;
        }
    }
}
