using System.Drawing;
using System.Drawing.Printing;

namespace Jalvinor.Reporting
{
    /// <summary>
    /// The heart of the Report building class library—it draws a table
    /// </summary>
    /// <rsesummary>
    /// <para>
    /// This class is fed a multidemensional array and then this draws it 
    /// with specific characteristics.
    /// </para>
    /// <para>
    /// This is part of the core building classes to build reports, 
    /// it is an elemental class and should be used in conjunction with more
    /// complex classes.
    /// </para>
    /// <para>
    /// The table is drawn relative to the upper left hand corner of its container.
    /// This class also has a float to unite measurements so make sure you are in 
    /// the unit context that you want (px, in, etc).
    /// </para>
    /// </rsesummary>
    public class Table
    {
        public static Font NormalFont = new Font("Arial", 11);
        public static Font NormalBoldFont = new Font("Arial", 11, FontStyle.Bold);
        public enum Modes { Lines, NoLines };
        /// <summary>
        /// Determines if we should space all columns
        /// </summary>
        private bool bSpaceAll = false;
        private int numCol;
        private int numRow;
        private int[] colWidth;
        private TableCell[,] data;

        /// <summary>
        /// Determines if we should space all columns
        /// </summary>
        public bool SpaceEvently
        {
            get { return bSpaceAll; }
            set { bSpaceAll = value; }
        }

        /// <summary>
        /// Initializes the table class with cell data
        /// </summary>
        /// <param name="data">A multidimensional array of data</param>
        public Table(TableCell[,] data)
        {
            numCol = data.GetLength(1);
            colWidth = new int[numCol];
            numRow = data.GetLength(0);
            this.data = data;
            for (int i = 0; i < numCol; i++)
            {
                colWidth[i] = 0;
            }
        }
        /// <summary>
        /// Determines the sizes of the columns based on the contents and property settings.
        /// </summary>
        /// <param name="data">Cell contents</param>
        /// <param name="colWidth">Column widths to fit all the data in</param>
        /// <param name="areaWidth">Total width of the area we are drawing in</param>
        /// <param name="g">The target graphics object</param>
        void CreateWidths(int[] colWidth, int areaWidth, TableCell[,] data, Graphics g)
        {
            // set width of each column
            for (int r = 0; r < data.GetLength(0); r++)
            {
                for (int i = 0; i < data.GetLength(1); i++)
                {
                    if (data[r,i] != null)
                    {
                    SizeF fVal = g.MeasureString(data[r, i].Text, data[r,i].Font);
                    if (fVal.Width > colWidth[i])
                    {
                        int nt = (int)g.MeasureString(data[r, i].Text, data[r,i].Font).Width;
                        if (colWidth[i] < nt)
                        {
                            colWidth[i] = nt;
                        }
                    }
                    }
                }
            }

            // now start drawing
            // first get total width of table
            int ttlWidth = 0;
            foreach (int w in colWidth)
            {
                ttlWidth += w;
            }

            if (bSpaceAll) // fit to page width
            {
                // first figure out the percentage
                if (areaWidth > ttlWidth)
                {
                    float addwidth = ((float)areaWidth - (float)ttlWidth) / (float)numCol;
                    for (int h = 0; h < numCol; h++)
                    {
                        colWidth[h] = colWidth[h] + (int)addwidth;
                    }
                }
            }
        }
        /// <summary>
        /// Draws the table on the printed page
        /// </summary>
        /// <param name="printPos">Upper left corner of the table</param>
        /// <param name="e">The page being printed</param>
        /// <param name="Mode">Determines whether lines are drawn around the cells</param>
        public void DrawTable(PointF printPos, PrintPageEventArgs e, Modes Mode)
        {
            CreateWidths(colWidth, e.MarginBounds.Width, data, e.Graphics);
            // next get total width
            int ttlWidth = 0;
            for (int a = 0; a < colWidth.Length; a++)
            {
                ttlWidth += colWidth[a];
            }
            // Now draw each cell
            // start with line above row
            PointF pt = new PointF(printPos.X, printPos.Y);
            if (Mode == Modes.Lines)
                e.Graphics.DrawLine(Pens.Black, pt.X, pt.Y, pt.X + ttlWidth, pt.Y);

            for (int r = 0; r < data.GetLength(0); r++)
            {

                int row_max_height = 0;
                for (int c = 0; c < data.GetLength(1); c++)
                {
                    if (data[r, c] != null && data[r, c].Font.Height > row_max_height)
                        row_max_height = data[r, c].Font.Height;
                }
                if (Mode == Modes.Lines)
                    e.Graphics.DrawLine(Pens.Black, pt.X, pt.Y, pt.X + ttlWidth, pt.Y);

                for (int c = 0; c < data.GetLength(1); c++)
                {
                    if (data[r, c] != null)
                    {
                        // draw cell string
                        e.Graphics.DrawString(data[r, c].Text, data[r, c].Font, Brushes.Black, pt);
                        if (Mode == Modes.Lines)
                            e.Graphics.DrawLine(Pens.Black, pt.X, pt.Y, pt.X, pt.Y + row_max_height); // vertical line at left end of cell
                    }
                    pt.X += colWidth[c];
                }
                if (Mode == Modes.Lines)
                    // cap off table with vert line
                    e.Graphics.DrawLine(Pens.Black, pt.X, pt.Y, pt.X, pt.Y + row_max_height);

                //otherwise draw the next row by increasing the y position of the next line
                pt.Y += row_max_height;
                pt.X = printPos.X;
                if (Mode == Modes.Lines)
                    // colose this next row with a line above it
                    e.Graphics.DrawLine(Pens.Black, pt.X, pt.Y, pt.X + ttlWidth, pt.Y);

            }
        }
        /// <summary>
        /// Calculates the height of the whole table
        /// </summary>
        public int Height
        {
            get
            {
                int iTTLHgt = 0;
                for (int r = 0; r < data.GetLength(0); r++)
                {

                    int iMaxHgt = 0;

                    for (int c = 0; c < data.GetLength(1); c++)
                    {
                        if (data[r, c] != null)
                        {
                            if (data[r, c].Font.Height > iMaxHgt)
                                iMaxHgt = data[r, c].Font.Height;
                        }
                    }
                    iTTLHgt += iMaxHgt;
                }
                return iTTLHgt;
            }
        }
        /// <summary>
        /// Returns the width of the Table as it is sized to fit its columns
        /// </summary>
        /// <param name="graphics">Used to measure the string extent required</param>
        public int Width(Graphics graphics)
        {
            CreateWidths(colWidth, 0, data, graphics);
            int iTTLWdth = 0;
            for (int i = 0; i < colWidth.Length; i++)
            {
                iTTLWdth += colWidth[i];
            }
            return iTTLWdth;
        }
    }
}
