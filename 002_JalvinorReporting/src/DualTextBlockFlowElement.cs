/*
 * Renders a label followed on the same line by a value, fitting the value into the width left
 * after the label by wrapping or shortening it through Utilities.
 */
using System.Drawing;
using PdfSharp.Drawing;
namespace Jalvinor.Reporting
{
    public class DualTextBlockFlowElement : FixedVerticalFlowElement
    {
        private static Font mFont = new Font("Arial", 9, FontStyle.Regular);
        private string msText1 = string.Empty;
        private string msText2 = string.Empty;
        private bool mbWordWrap;

        public DualTextBlockFlowElement(string text1, string text2, bool wordWrap)
        {
            msText1 = text1;
            msText2 = text2;
            mbWordWrap = wordWrap;
        }

        /// <summary>
        /// With preRender set, nothing is drawn but the height is still measured, so a caller can
        /// size the element first. For example, MaxWidth 300 and a label 80.6 wide leave (int)219.4
        /// = 219 for the value.
        /// </summary>
        public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
        {
            mnRenderedHeight = 0;
            //horizontal padding
            SizeF leftSize = gfx.MeasureString(msText1, mFont);
            string finalStr;
            if (mbWordWrap)
            {
                finalStr = Utilities.WordWrapString(msText2,
                    (int)(MaxWidth - leftSize.Width), gfx, mFont);
            }
            else
            {
                finalStr = Utilities.LimitStringLength(msText2, (int)(MaxWidth - leftSize.Width), gfx, mFont);
            }

            SizeF rightSize = gfx.MeasureString(finalStr, mFont);

            if (!preRender)
            {
                gfx.DrawString(msText1, mFont, Brushes.Black, location.X, location.Y);
                gfx.DrawString(finalStr, mFont, Brushes.Black, location.X + leftSize.Width, location.Y);
            }
            // The height comes from the value text only, truncated to whole units.
            int height = (int)rightSize.Height;

            mnRenderedHeight += height;
            return true;
        }
    }
}
