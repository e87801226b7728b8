using System.Drawing;

namespace Jalvinor.Reporting
{
    /// <summary>
    /// Defines a cell in a table it holds the rext and a font
    /// </summary>
    /// <rsesummary>
    /// <para>
    /// This is a _simple_ class that _only_ supports the building of the table.
    /// By that I mean that is not intended to be databound. This is part of an
    /// early class that should probably be depricated.
    /// </para>
    /// </rsesummary>
    public class TableCell
    {
        string msText = string.Empty;
        Font mFont = Table.NormalFont;
        public TableCell(string sText)
        {
            msText = sText;
        }
        public TableCell(string sText, System.Drawing.Font f) : this(sText)
        {
            mFont = f;
        }
        /// <summary>
        /// Get/Set the text to be outpt in the cell
        /// </summary>
        public string Text
        {
            get { return msText; }
            set { msText = value; }
        }
        /// <summary>
        /// Get/Set the font used
        /// </summary>
        public Font Font
        {
            get { return mFont; }
            set { mFont = value; }
        }
    }
}
