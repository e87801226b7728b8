/*
 * Draws a grid of strings as a table onto an XGraphics and returns the height used. DrawTable
 * first computes the column widths, then draws the optional header centred in each column, then
 * one row per data row, each one font-height tall, with optional ruling lines. The widths are kept
 * in a field and only ever grow, so a later DrawTable call starts from the earlier widths, spare
 * share included.
 */
using PdfSharp.Drawing;
using System.Drawing;
using PdfSharp.Pdf;

namespace Jalvinor.Reporting
{
	/// <summary>
	/// Provides a class for creating table output in an XGraphics object. The object works
	/// on a string array that is provided as the source of data arranged into columns. 2 
	/// properties provide support for column justification: RightAlignValues and CenterAlignValues. 
	/// When both are set, right alignment wins. In constructing the 
	/// table, each column is made as wide as its widest value in XGraphics.MeasureString, and
	/// any remaining width is shared evenly between the columns.
	/// In the drawTable command, two data passes are performed. This was done to allow
	/// comprehensive creation of the table regardless of boundry limitations. Because the
	/// Measurestring value is evaluated for the maximum value of each object in a column
	/// no wrapping occurs for the currently defined system. The drawing of the table will
	/// begin at the upper left corner of the bounding box.
	/// </summary>
	public class TableEx
	{
		public TableEx(string[,] data)
		{
			// Increased the font size from 8 to 9 because the Arial font looks like jiberish at 8 sometimes
			// when printed to the PDF.
			XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode);
			// Replaces the field initializer's font with one that uses Unicode encoding.
			mNormalFont = new XFont("Arial", 9.0, XFontStyle.Regular, options);

			// The column count comes from the second dimension: a [5,3] array is 5 rows of 3
			// columns.
			numCol = data.GetLength(1);
			colWidth = new int[numCol];
			this.data = data;

			for (int i = 0; i < numCol; i++)
			{
				colWidth[i] = 0;
			}
		}

		private XFont mNormalFont = new XFont("Arial", 9.0);
		private int numCol;
		/// <summary>
		/// Pixel width of each column, set by CreateWidths. Used to place the header, the cells and
		/// the lines.
		/// </summary>
		private int[] colWidth;

		public bool RightAlignValues
		{
			get { return mbRightAlignValues; }
			set { mbRightAlignValues = value; }
		}

		public bool CenterAlignValues
		{
			get { return mbCenterAlign; }
			set { mbCenterAlign = value; }
		}

		private bool mbRightAlignValues;
		private bool mbCenterAlign;

		// Added so we can create our tables with a different font. Needed so we can use 
		// our 9pt font when drawing our bottom two tables
		public XFont OutputFont
		{
			get { return mNormalFont; }
			set { mNormalFont = value; }
		}
		
		//----------------------------------------------------
		private void CreateWidths(int areaWidth, string[,] data, XGraphics g)
		{ // the two dimensional array for the column dimensions
			int i, j;
			for (i = 0; i < data.GetLength(0); i++)
			{
				for (j = 0; j < data.GetLength(1); j++)
				{
					string currentString = data[i, j];
					// Null cells are measured as empty, so they add no width.
					if (currentString == null)
					{
						currentString = "";
					}

					SizeF size = g.MeasureString(currentString, mNormalFont);

					if (size.Width > colWidth[j])
					{
						int width = (int)g.MeasureString(data[i, j], mNormalFont).Width;
						if (colWidth[j] < width)
						{
							colWidth[j] = width;
						}
					}
				}
			}
			int val = 0;
			foreach (int x in colWidth)
				val += x;
			// Spare width is split by integer division. Bounds 500 wide with columns of
			// 100+150+120=370 leave 130 spare, so each column gets 43 and 1 pixel goes unused.
			// Columns wider than the bounds are never shrunk.
			if (areaWidth > val)
			{
				int diff = (areaWidth - val) / numCol;
				for (int i2 = 0; i2 < numCol; i2++)
					colWidth[i2] = colWidth[i2] + diff;
			}
		}

		//----------------------------------------------------
		private string[,] data;

		private string[] header = null;
		public string[] Header
		{
			get { return header; }
			set { header = value; }
		}
		//----------------------------------------------------
		public enum Modes
		{
			Lines,
			NoLines,
		}

		#region Public Methods

		public int DrawTable(Rectangle boundries, XGraphics gfx, TableEx.Modes Mode)
		{
			CreateWidths(boundries.Width, data, gfx);
			int fullWidth = 0;
			for (int i = 0; i < colWidth.Length; i++)
				fullWidth += colWidth[i];

			Point drawPoint = boundries.Location;
			//-------------------------------
			// Print the Header of the table
			if (header != null)
			{
				// Header entries are indexed into colWidth, so the header must not have more
				// entries than the data has columns.
				for (int i = 0; i < header.Length; ++i)
				{
					SizeF textHeight = gfx.MeasureString(header[i], mNormalFont);
					gfx.DrawString(header[i], mNormalFont, Brushes.Black, drawPoint.X + (colWidth[i] / 2) - (int)(textHeight.Width / 2), drawPoint.Y);
					drawPoint.X += colWidth[i];
				}

				Point nextLine = boundries.Location;

				drawPoint.X = nextLine.X;
				// Rows move down by the font height cast to int, both after the header and after
				// each data row.
				drawPoint.Y += (int)mNormalFont.Height;
			}
			//-------------------------------

			for (int i = 0; i < data.GetLength(0); i++)
			{
				if (Mode == Modes.Lines)
				{
					gfx.DrawLine(Pens.Black, drawPoint.X, drawPoint.Y, drawPoint.X + fullWidth, drawPoint.Y);
				}
				for (int j = 0; j < data.GetLength(1); j++)
				{
					if (data[i, j] != null)
					{
						Point temp = drawPoint;
						SizeF textHeight = gfx.MeasureString(data[i, j], mNormalFont);
						// With neither alignment set, text starts at the column's left edge.
						if (mbRightAlignValues)
						{
							temp.X = drawPoint.X + (int)colWidth[j] - (int)textHeight.Width;
						}
						else if (mbCenterAlign)
						{
							temp.X = drawPoint.X + (colWidth[j] / 2) - (int)(textHeight.Width / 2);
						}
						gfx.DrawString(data[i, j], mNormalFont, Brushes.Black, temp);
					}

					if (Mode == Modes.Lines)
					{
						// Draws the left edge of each cell, one font height tall.
						gfx.DrawLine(Pens.Black, drawPoint.X, drawPoint.Y, drawPoint.X, drawPoint.Y + mNormalFont.Height);
					}
					drawPoint.X += colWidth[j];

				}
				if (Mode == Modes.Lines)
				{
					// Closes the row with a line at the right edge of the last column.
					gfx.DrawLine(Pens.Black, drawPoint.X, drawPoint.Y, drawPoint.X, drawPoint.Y + mNormalFont.Height);
				}
				drawPoint.Y += (int)mNormalFont.Height;
				drawPoint.X = boundries.X;
				if (Mode == Modes.Lines)
					gfx.DrawLine(Pens.Black, drawPoint.X, drawPoint.Y, drawPoint.X + fullWidth, drawPoint.Y);

			}
			// The height used covers the header line plus every data row. For example, a header
			// and 3 rows in a font 12 high gives 48.
			return drawPoint.Y - boundries.Location.Y;
		}
		#endregion
	}
}
