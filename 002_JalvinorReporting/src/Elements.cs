/*
 * Base types for elements stacked top to bottom on a page. Each subclass's Render either draws at
 * a location or, when preRender is true, only measures, and stores the height it used in
 * mnRenderedHeight. Layout code reads that height back through RenderedHeight.
 */
using System.Drawing;

namespace Jalvinor.Reporting
{
    public abstract class Element
    {
        protected Element()
        {
        }
    }

    public abstract class VerticalFlowElement : Element
	{
		private int mnPaddingTop = 5;
		private int mnPaddingBottom = 3;
		protected int mnRenderedHeight;

		public abstract bool Render(Point location, 
			int MaxWidth, int MaxHeight, Graphics gfx, bool preRender);

		public void PreRender(Graphics gfx, int MaxWidth, int MaxHeight)
		{
			// Measures at the origin without drawing, so RenderedHeight is known before the
			// element is placed.
			this.Render(new Point(0, 0), MaxWidth, MaxHeight, gfx, true);
		}

		public int TopPadding
		{
			get
			{
				return mnPaddingTop;
			}
			set
			{
				mnPaddingTop = value;
			}
		}
		
		public int BottomPadding
		{
			get
			{
				return mnPaddingBottom;
			}
			set
			{
				mnPaddingBottom = value;
			}
		}
		
		public int RenderedHeight
		{
			get
			{
				return mnRenderedHeight;
			}
		}

	}
}
