/*
 * Static helpers that make a string fit a pixel width before it is drawn. LimitStringLength trims
 * characters from the end and appends an ellipsis. WordWrapString rebuilds the text as
 * newline-separated lines that each fit. LimitFilename shortens a path by dropping middle folders,
 * then characters. All of them measure with the graphics object passed in, so results follow that
 * device's font metrics.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;

using System.Drawing;
using System.Drawing.Drawing2D;

using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;


namespace Jalvinor.Reporting
{
	public abstract class Utilities
	{
		public static string LimitStringLength(string sToBeShortened, int nWidthLimit, XGraphics g, Font oFont)
		{
			StringBuilder sb = new StringBuilder();
			bool stringTruncated = false;
			sb.Append(sToBeShortened);

			SizeF textBlockHeight = g.MeasureString(sb.ToString(), oFont);
			// Keeps a 10-pixel margin: with a limit of 200, the text must measure 190 or less.
			while (textBlockHeight.Width > nWidthLimit - 10)
			{
				sb.Remove(sb.Length - 1, 1);
				textBlockHeight = g.MeasureString(sb.ToString(), oFont);
				stringTruncated = true;
			}

			if (stringTruncated)
			{
				sb.Append("...");
			}

			return sb.ToString();
		}

		public static string WordWrapString(string text, int widthLimit, XGraphics g, Font font)
		{
			StringBuilder sSubString = new StringBuilder();
			StringBuilder sSpace = new StringBuilder();
			// Tabs become spaces so they also split words.
			text = text.Replace("\t", " ");
			List<string> sLines = new List<string>();

			string[] splits = text.Split(' ');
			int linesOut = splits.Length;

			string sTemp = text;
			foreach (string split in splits)
			{
				// Each candidate is the current line plus a space and the next word. If the
				// candidate is too wide, the current line is closed and the word starts a new one.
				// A single word wider than the limit still gets its own line, unbroken.
				sTemp = string.Format("{0} {1}", sSubString.ToString(), split);
				SizeF sizeNeeded = g.MeasureString(sTemp, font);

				if (sizeNeeded.Width > widthLimit)
				{
					sLines.Add(sSubString.ToString());
					sSubString = new StringBuilder(split);
					sSubString.Append(' ');
				}
				else
				{
					sSubString.Append(split);
					sSubString.Append(' ');
				}
			}

			// The last partial line is always added, so the output always ends with a newline.
			sLines.Add(sSubString.ToString());

			foreach (string sOutString in sLines)
			{
				sSpace.Append(sOutString);
				sSpace.Append('\n');
			}

			return sSpace.ToString();
		}

		public static string LimitFilename(string sFilename, int nWidth, Graphics oGraphics, Font oFont)
		{
			Graphics g = oGraphics;
			SizeF tempHeight = g.MeasureString(sFilename, oFont);

			if (tempHeight.Width >= nWidth)
			{
				ArrayList directories = new ArrayList();
				string pathName = sFilename;

				// Collects path parts from last to first: the file name at index 0 and the root
				// last, because GetDirectoryName returns null once it passes the root.
				while (pathName != null)
				{
					directories.Add(Path.GetFileName(pathName));
					pathName = Path.GetDirectoryName(pathName);
				}

				int folderNeeded = directories.Count - 2;
				int firstFolder = 0;
				// Each pass drops one more folder next to the root, then rebuilds the path as the
				// root, an ellipsis folder, and the remaining folders down to the file name.
				while ((tempHeight.Width >= nWidth) && (folderNeeded > 0))
				{
					--folderNeeded;
					sFilename = Path.Combine("\\", (string)directories[directories.Count - 1]);
					sFilename = Path.Combine(sFilename, "...");

					for (int i = folderNeeded; i >= firstFolder; i--)
					{
						sFilename = Path.Combine(sFilename, (string)directories[i]);
					}

					tempHeight = g.MeasureString(sFilename, oFont);
				}

				// If no choice of folders fits, falls back to the file name alone, cut one
				// character at a time and wrapped in ellipses.
				if (tempHeight.Width >= nWidth)
				{
					pathName = (string)directories[0];
					do
					{
						sFilename = Path.Combine("...", pathName + "...");
						tempHeight = g.MeasureString(sFilename, oFont);
						pathName = pathName.Substring(0, pathName.Length - 1);
					} while (tempHeight.Width >= nWidth);
				}
			}

			return sFilename;
		}
	}
}
