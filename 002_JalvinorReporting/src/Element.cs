/*
 * Defines the elements a report stacks down the page. Each element renders itself at a point,
 * within a given width and height, and stores the height it took in mnRenderedHeight. PreRender
 * calls the same Render at the origin with drawing turned off, so the report learns every
 * element's height before any page prints. The caller adds the padding between elements; the
 * element does not. TextBlockFlowElement either wraps or truncates its text to fit the width,
 * measures the result, and draws it in black in a shared 9-point Arial font.
 */
using System.Drawing;

using PdfSharp.Drawing;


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

        /// <summary>
        /// Height in pixels from the most recent Render call. It is zero until the element has been
        /// rendered or pre-rendered.
        /// </summary>
        protected int mnRenderedHeight = 0;

        /// <summary>
        /// Implementations must set mnRenderedHeight on both passes, because the report reads
        /// RenderedHeight after pre-rendering to place elements and the footer.
        /// </summary>
        public abstract bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender);

        public void PreRender(XGraphics gfx, int MaxWidth, int MaxHeight)
        {
            Render(new Point(0, 0), MaxWidth, MaxHeight, gfx, true);
        }

        public int TopPadding
        {
            get { return mnPaddingTop; }
            set { mnPaddingTop = value; }
        }

        public int BottomPadding
        {
            get { return mnPaddingBottom; }
            set { mnPaddingBottom = value; }
        }

        public int RenderedHeight
        {
            get { return mnRenderedHeight; }
        }
    }

    public abstract class FixedVerticalFlowElement : VerticalFlowElement
    {
        protected FixedVerticalFlowElement() : base()
        {
        }
    }

    public class TextBlockFlowElement : FixedVerticalFlowElement
    {
        //===========================================================
        private static Font mFont = new Font("Arial", 9, FontStyle.Regular);

        bool mbWordWrap = false;
        //------------------
        string msText = string.Empty;
        //------------------

        public TextBlockFlowElement(string text, bool wordWrap) : base()
        {
            msText = text;
            mbWordWrap = wordWrap;
        }

        public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
        {
            // Reset first because the height is added to below and Render runs at least twice:
            // pre-render, then print.
            mnRenderedHeight = 0;
            int currentY = location.Y;

            //-------------------------------
            // Render the text block with word wrapping or a limited width
            string sToBeDrawn;
            if (mbWordWrap)
            {
                sToBeDrawn = Utilities.WordWrapString(msText, MaxWidth, gfx, mFont);
            }
            else
            {
                sToBeDrawn = Utilities.LimitStringLength(msText, MaxWidth, gfx, mFont);
            }
            //-------------------------------
            SizeF textBlockHeight = gfx.MeasureString(sToBeDrawn, mFont);

            if (!preRender)
            {
                gfx.DrawString(sToBeDrawn, mFont, Brushes.Black, location.X, location.Y);
            }
            int returnHeight = location.Y;

            int boxHeight = (int)textBlockHeight.Height;
            // The height comes from measuring the wrapped or truncated text, so it covers every
            // wrapped line. The cast to int drops the fractional part.
            mnRenderedHeight += (int)(textBlockHeight.Height);

            return true;
        }
    }
}
