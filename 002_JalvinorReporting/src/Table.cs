/*
 * Lays out and prints a grid of TableCell objects on a GDI+ print page. Each column's width is the
 * widest cell text measured in that column, stored in colWidth. When SpaceEvently is set, the
 * columns are padded so the table spans the page's margin width. DrawTable measures before drawing
 * because it moves each cell's X position by those widths. Height and Width report the same sizes
 * without drawing. The widths array persists between calls, so each measurement can only raise its
 * entries.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace Jalvinor.Reporting
{
    public class Table
    {
        #region	Constructor & Initialization

        /// <summary>
        /// When true, CreateWidths shares any spare area width equally among the columns.
        /// </summary>
        public bool SpaceEvently
        {
            get { return bSpaceAll; }
            set { bSpaceAll = value; }
        }
        private bool bSpaceAll;
        private int numCol;
        private int numRow;
        /// <summary>
        /// Width of each column in pixels, kept across measurements; after construction entries are
        /// only ever raised.
        /// </summary>
        private int[] colWidth;

        /// <summary>
        /// Indexed [row, column]; null entries are skipped when measuring and drawing, but they
        /// still take up their column's width.
        /// </summary>
        private TableCell[,] data;

        public Table(TableCell[,] data)
        {
            numCol = data.GetLength(1);
            colWidth = new int[numCol];
            numRow = data.GetLength(0);
            this.data = data;

            for (int i = 0; i < numCol; i++)
                colWidth[i] = 0;
        }

        #endregion

        #region	Private Methods

        /// <summary>
        /// Fills the passed widths array in place with the widest text measured in each column; an
        /// areaWidth of zero, or one not above the content total, adds nothing.
        /// </summary>
        private void CreateWidths(int[] colWidth, int areaWidth, TableCell[,] data, Graphics g)
        {
            int a, b, w, extra, i;
            int num = 0;

            for (a = 0; a < data.GetLength(0); a++)
            {
                for (b = 0; b < data.GetLength(1); b++)
                {
                    if (data[a, b] != null)
                    {

                        SizeF size = g.MeasureString(data[a, b].Text, data[a, b].Font);
                        if (size.Width > colWidth[b])
                        {

                            w = (int)g.MeasureString(data[a, b].Text, data[a, b].Font).Width;
                            if (colWidth[b] < w)
                                colWidth[b] = w;
                        }
                    }
                }
            }

            // num is the natural table width before any padding.
            foreach (int wid in colWidth)
            {
                num += wid;
            }

            if (bSpaceAll)
            {
                if (areaWidth > num)
                { //give these cells a chance to grow to fit the screen
                    // Integer division drops the remainder: with areaWidth 600, content 450 and 4
                    // columns, each column gains 37 and the table ends 2 pixels short.
                    extra = (areaWidth - num) / numCol;
                    for (i = 0; i < numCol; i++)
                    {
                        colWidth[i] += extra;
                    }

                    
                }
            }
        }

        #endregion

        #region	Public Methods

        /*	Function:			DrawTable
         * 
         * 	Description:		This is the primary method of the object
         * 
         *	Parameters:			PointF printPos - location to start printing table on page
         *						PrintPageEventArgs	e - page event arguments
         *						mode Mode			- Lines or NoLines
         * 
         *	Return Value:		None
         * 
         */
        public void DrawTable(PointF printPos, PrintPageEventArgs e, Modes Mode)
        {
            //create column widths
            CreateWidths(colWidth, e.MarginBounds.Width, data, e.Graphics);
            int totalWidth = 0;
            
            for (int a = 0; a < colWidth.Length; a++)
            {
                totalWidth += colWidth[a];
            }


            // point walks across each row and down the page; printPos keeps the left edge to
            // return to.
            PointF point = printPos;
            if (Mode == Modes.Lines)
                e.Graphics.DrawLine(Pens.Black, point.X, point.Y, point.X + totalWidth, point.Y);

            for (int nRows = 0; nRows < data.GetLength(0); nRows++)
            {
                // A row is as tall as its largest cell font; a row of only null cells has height 0
                // and adds no vertical space.
                int nRowHeight = 0;
                for (int c = 0; c < data.GetLength(1); c++)
                    if (data[nRows, c] != null && data[nRows, c].Font.Height > nRowHeight)
                        nRowHeight = data[nRows, c].Font.Height;
                if (Mode == Modes.Lines)
                    e.Graphics.DrawLine(Pens.Black, point.X, point.Y, point.X + totalWidth, point.Y);
                for (int nCols = 0; nCols < data.GetLength(1); nCols++)
                {
                    if (data[nRows, nCols] != null)
                    {
                        e.Graphics.DrawString(data[nRows, nCols].Text, data[nRows, nCols].Font, Brushes.Black,
                                              point);
                        if (Mode == Modes.Lines)
                            e.Graphics.DrawLine(Pens.Black, point.X, point.Y, point.X, point.Y + nRowHeight);
                    }
                    // Advances even for null cells so that later cells stay in their columns.
                    point.X += colWidth[nCols];
                }
                if (Mode == Modes.Lines)
                    e.Graphics.DrawLine(Pens.Black, point.X, point.Y, point.X, point.Y + nRowHeight);

                point.Y += nRowHeight;

                //reset print position to original in the x axis
                point.X = printPos.X;
                if (Mode == Modes.Lines)
                    e.Graphics.DrawLine(Pens.Black, point.X, point.Y, point.X + totalWidth, point.Y);

            }
        }

        public enum Modes
        {
            Lines,
            NoLines
        };

        #endregion

        #region	Accessor Methods/Properties
        /// <summary>
        /// Shared by TableCell as the default cell font.
        /// </summary>
        public static Font NormalFont = new Font("Arial", 11);
        public static Font NormalBoldFont = new Font("Arial", 11, FontStyle.Bold);

        /// <summary>
        /// Sums the same per-row heights that DrawTable advances by, so a caller can check the room
        /// left on the page before printing.
        /// </summary>
        public int Height
        {
            get
            {
                int totalHeight = 0;
                for (int nRows = 0; nRows < data.GetLength(0); nRows++)
                {
                    int nRowHeight = 0;
                    for (int nCols = 0; nCols < data.GetLength(1); nCols++)
                    {
                        if (data[nRows, nCols] != null)
                            if (data[nRows, nCols].Font.Height > nRowHeight)
                                nRowHeight = data[nRows, nCols].Font.Height;
                    }
                    totalHeight += nRowHeight;
                }
                return totalHeight;
            }

        }

        /// <summary>
        /// Measures with an area width of zero so no even spacing is added; the result is the
        /// content width, and the stored widths are updated as well.
        /// </summary>
        public int Width(Graphics graphics)
        {
            CreateWidths(colWidth, 0, data, graphics);
            int totalWidth = 0;
            for (int a = 0; a < colWidth.Length; a++)
            {
                totalWidth += colWidth[a];
            }
            return totalWidth;
        }
        #endregion
    }
}
