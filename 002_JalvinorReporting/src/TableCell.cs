/*
 * One table cell: the text to draw and the font used to measure and draw it, by default
 * Table.NormalFont.
 */
using System.Drawing;

namespace Jalvinor.Reporting
{
    public class TableCell
    {
        private string msText = string.Empty;
        private Font mFont = Table.NormalFont;

        public TableCell(string sText)
        {
            msText = sText;
        }

        /// <summary>
        /// Runs the text-only constructor first, then replaces the default font.
        /// </summary>
        public TableCell(string sText, Font f)
            : this(sText)
        {
            mFont = f;
        }

        public string Text
        {
            get { return msText; }
            set { msText = value; }
        }
        public Font Font
        {
            get { return mFont; }
            set { mFont = value; }
        }
    }
}
