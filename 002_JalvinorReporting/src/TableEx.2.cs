using System.Drawing;

namespace Jalvinor.Reporting
{
    /// <summary>
    /// Draws a table on a page with many options to configure the appearance
    /// </summary>
    /// <rsesummary>
    /// <para>
    /// This is an alternate class for creating tables. It is more useful because of 
    /// the user control over its specifics. It is a little bit focused on the drawing 
    /// of test data report, but would be easy to refine for other uses. 
    /// This uses simple fonts, most things are simple in this class!
    /// </para>
    /// </rsesummary>
    public class TableEx 
    {
        /// <summary>
        /// Determines whether lines are drawn around the cells of the table
        /// </summary>
        public enum Modes { Lines, NoLines, BestFit, FixedWidth, Normal, PrintColumns, Render };

        /// <summary>
        /// This size determines the number columns in the delimited array
        /// </summary>
        readonly int numCol;
        /// <summary>
        /// the sizes of each column in the table
        /// </summary>
        int[] colWidth;
        /// <summary>
        /// Determines if the numbers are right aligned 
        /// when the DrawTable function is called
        /// </summary>
        bool mbRightAlignValues = false;

        #region Properties

        /// <summary>
        /// Determines if the numbers are right aligned 
        /// when the report is printed.
        /// By default numbers are left aligned.
        /// </summary>
        public bool RightAlignValues
        {
            get
            {
                return this.mbRightAlignValues;
            }
            set
            {
                this.mbRightAlignValues = value;
            }
        }

        bool mbCenterAlign = false;
        /// <summary>
        /// Gets and sets the setting that determines whether
        /// the values in the report are centered
        /// </summary>
        public bool CenterAlignValues
        {
            get
            {
                return this.mbCenterAlign;
            }
            set
            {
                this.mbCenterAlign = value;
            }
        }

        Font mNormalFont = new System.Drawing.Font("Arial", 9);
        /// <summary>
        /// Gets and sets the output font for a table object
        /// Defaults to Arial 9 point font
        /// </summary>
        public Font OutputFont
        {
            get
            {
                return this.mNormalFont;
            }
            set
            {
                this.mNormalFont = value;
            }
        }
        /// <summary>
        /// Gets and sets the array of header strings to be printed
        /// above each column
        /// </summary>
        string[] header = null;
        public string[] Header
        {
            get { return header; }
            set { header = value; }
        }


        #endregion

        readonly string[,] data;

        public TableEx(string[,] data)
        {
            numCol = data.GetLength(1);
            colWidth = new int[numCol];
            this.data = data;
            for (int i = 0; i < numCol; i++)
            {
                colWidth[i] = 0;
            }
        }
        void CreateWidths(int areaWidth, string[,] data, Graphics g)
        {
            // set width of each column
            for (int r = 0; r < data.GetLength(0); r++)
            {
                for (int i = 0; i < data.GetLength(1); i++)
                {

                    SizeF fVal = g.MeasureString(data[r, i], mNormalFont);
                    if (fVal.Width > colWidth[i])
                    {
                        int nt = (int)g.MeasureString(data[r, i], mNormalFont).Width;
                        if (colWidth[i] < nt)
                        {
                            colWidth[i] = nt;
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

            // the table will be resized to fit the areaWidth
            if (areaWidth > ttlWidth) // fit to page width
            {
                // first figure out the percentage
                float addwidth = ((float)areaWidth - (float)ttlWidth) / (float)numCol;
                for (int h = 0; h < numCol; h++)
                {
                    colWidth[h] = colWidth[h] + (int)addwidth;
                }
            }
        }
        /// <summary>
        /// Renders the table
        /// </summary>
        /// <param name="boundries">The coordinates of the table to be drawn</param>
        /// <param name="gfx">The graphics object on which the table is drawn</param>
        /// <param name="Mode">The rendering mode of the table</param>
        /// <returns>The height of the table as rendered if shrunk to Rectangle boundries</returns>
        public int DrawTable(Rectangle boundries, Graphics gfx, Modes Mode)
        {
            CreateWidths(boundries.Width, data, gfx);

            // next get total width
            int ttlWidth = 0;
            for (int a = 0; a < colWidth.Length; a++)
            {
                ttlWidth += colWidth[a];
            }

            // Now draw each cell
            // start with line above row
            Point pt = boundries.Location;

            // draw header
            if (header != null)
            {
                for (int i = 0; i < header.Length; i++)
                {
                    SizeF size = gfx.MeasureString(header[i], mNormalFont);
                    gfx.DrawString(header[i], mNormalFont, Brushes.Black, pt.X + colWidth[i] / 2 - (int)(size.Width / 2), pt.Y);

                    pt.X += colWidth[i];
                }
                Point org = boundries.Location;
                pt.X = org.X;
                pt.Y += mNormalFont.Height;
            }
            for (int r = 0; r < data.GetLength(0); r++)
            {
                if (Mode == Modes.Lines)
                    gfx.DrawLine(Pens.Black, pt.X, pt.Y, pt.X + ttlWidth, pt.Y);

                for (int c = 0; c < data.GetLength(1); c++)
                {
                    if (data[r, c] != null)
                    {
                        Point ptNew = pt;
                        // NOTE: if the string is longer than the rest then
                        // it can overlap the left or right side ends of the
                        // column cell
                        SizeF size = gfx.MeasureString(data[r, c], mNormalFont);
                        if (mbRightAlignValues == true)
                            ptNew.X = pt.X + colWidth[c] - (int)size.Width;
                        else if (mbCenterAlign == true)
                            ptNew.X = pt.X + colWidth[c] / 2 - (int)(size.Width / 2);

                        // draw cell string
                        gfx.DrawString(data[r, c], mNormalFont, Brushes.Black, ptNew);
                    }
                    if (Mode == Modes.Lines)
                        gfx.DrawLine(Pens.Black, pt.X, pt.Y, pt.X, pt.Y + mNormalFont.Height); // vertical line at left end of cell
                    pt.X += colWidth[c];
                }

                if (Mode == Modes.Lines)
                    // cap off table with vert line
                    gfx.DrawLine(Pens.Black, pt.X, pt.Y, pt.X, pt.Y + mNormalFont.Height);

                // otherwise draw the next row
                pt.Y += mNormalFont.Height;
                pt.X = boundries.X;

                if (Mode == Modes.Lines)
                    // colose this next row with a line above it
                    gfx.DrawLine(Pens.Black, pt.X, pt.Y, pt.X + ttlWidth, pt.Y);
            }
            // return height of area drawn
            return pt.Y - boundries.Location.Y;
        }



    }
}
