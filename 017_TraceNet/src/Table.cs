/*
 * Prints a string grid as a table on a print page. DrawTable first calls CreateWidths, which
 * stores in the colWidth field each column's widest measured cell and then shares any spare margin
 * width among the columns. It then draws the cells row by row from the given point. In Lines mode
 * it also draws horizontal rules between rows and vertical rules between cells.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace Trace_Net
{
	/// <summary>
	/// A Simple Table Class written for Visual OTDR Use.
	/// </summary>
	public class Table
	{
		#region Private Members

		private readonly int numCol;
		private int[] colWidth;
		private readonly string[,] data;

		/// <summary>
		/// The same font is used to measure cells in CreateWidths and to draw them in DrawTable, so
		/// the measured widths match the printed text.
		/// </summary>
		readonly Font NormalFont = new Font("Arial", 9);

		#endregion

		#region Public Members

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="data">Data to be Displayed in the Table</param>
		public Table(string[,] data)
		{
			// The column count is the second array dimension, so data is indexed as [row, column].
			numCol = data.GetLength(1);
			this.colWidth = new int[numCol];
			this.data = data;

			for (int i = 0; i < numCol; i++)
				colWidth[i] = 0;

		}

		#endregion

		#region Private Methods

		private void CreateWidths(int[] colWidth, int areaWidth, string[,] data, Graphics g)
		{
			int i, j, width, totalwidth, numextra, sup;

			for (i = 0; i < data.GetLength(0); i++)
			{
				for (j = 0; j < data.GetLength(1); j++)
				{
					SizeF strSize = g.MeasureString(data[i, j], NormalFont);

					if (strSize.Width > colWidth[j])
					{
						width = (int)g.MeasureString(data[i, j], NormalFont).Width;

						if (colWidth[j] < width)
							colWidth[j] = width;
					}
				}
			}

			totalwidth = 0;

			foreach (int cw in colWidth)
				totalwidth += cw;

			// Distribute the extra space across the page
			// evenly over the columns
			{
				{
					// Spare width is added only when the page is wider than the measured columns;
					// wider content keeps its measured widths and can run past the right margin.
					if (areaWidth > totalwidth)
					{
						// Integer division drops the remainder: a margin of 700 with columns 100,
						// 150 and 200 gives (700 - 450) / 3 = 83, so the columns become 183, 233
						// and 283 and 1 unit stays unused.
						numextra = (areaWidth - totalwidth) / numCol;
						for (sup = 0; sup < numCol; sup++)
							colWidth[sup] = colWidth[sup] + numextra;
					}
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Modes for Gridlines
		/// </summary>
		public enum Modes { Lines, NoLines }

		/// <summary>
		/// Draws the Table on the Printer
		/// </summary>
		/// <param name="printPos">Position to Draw the Table</param>
		/// <param name="e">Print Page Event Args</param>
		public void DrawTable(PointF printPos, PrintPageEventArgs e, Modes Mode)
		{
			CreateWidths(colWidth, e.MarginBounds.Width, data, e.Graphics);
			int i, j;
			int tablewidth = 0;
			for (i = 0; i < colWidth.Length; i++)
				tablewidth += colWidth[i]; 
			
			PointF p = printPos;
			
			if (Mode == Modes.Lines)
				e.Graphics.DrawLine(Pens.Black, p.X, p.Y, p.X + tablewidth, p.Y);

			for (i = 0; i < data.GetLength(0); i++)
			{
				if (Mode == Modes.Lines)
					e.Graphics.DrawLine(Pens.Black, p.X, p.Y, p.X + tablewidth, p.Y);

				for (j = 0; j < data.GetLength(1); j++)
				{
					e.Graphics.DrawString(data[i, j], NormalFont, Brushes.Black, p);

					// Each cell gets a rule at its left edge, one font height tall.
					if (Mode == Modes.Lines)
						e.Graphics.DrawLine(Pens.Black, p.X, p.Y, p.X, p.Y + NormalFont.Height);

					p.X += colWidth[j];
				}

				// After the last column, p.X sits at the table's right edge, so this rule closes
				// the row on the right.
				if (Mode == Modes.Lines)
					e.Graphics.DrawLine(Pens.Black, p.X, p.Y, p.X, p.Y + NormalFont.Height);
				
				// Rows are exactly one font height apart, with no padding above or below the text.
				p.Y += NormalFont.Height;
				p.X = printPos.X;

				if (Mode == Modes.Lines)
					e.Graphics.DrawLine(Pens.Black, p.X, p.Y, p.X + tablewidth, p.Y);
			}
		}
		#endregion
	}
}
