/*
 * Static helpers that fit text to a pixel width by measuring with Graphics.MeasureString: cutting
 * a string, wrapping it into lines, or shortening a file path. A further helper adjusts printer
 * units when running on Mono.
 */
using Infragistics.Documents.Report;
using System;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.IO;

namespace Jalvinor.Reporting
{
	public abstract class Utilities
	{
		public static string LimitStringLength(string sToBeShortened, int nWidthLimit, Graphics g, Font oFont)
		{
			StringBuilder sbLine = new StringBuilder();
			bool bShortened = false;
			sbLine.Append(sToBeShortened);
			SizeF size = g.MeasureString(sbLine.ToString(), oFont);
			// Characters are removed one at a time until the text fits within 10 less than the
			// limit, leaving room for the "..." added after. With a limit of 100, the text must
			// measure 90 or less. An empty string ends the loop.
			while (sbLine.Length > 0 && size.Width > nWidthLimit - 10)
			{
				//This character removal could be made more efficient with a two-pass procedure, but
				//many strings are only shorted by 1 or 2 characters
				sbLine.Remove(sbLine.Length - 1, 1);
				
				size = g.MeasureString(sbLine.ToString(), oFont);
				bShortened = true;
			}
			if (bShortened) sbLine.Append("...");
			return sbLine.ToString();
		}

		public static string WordWrapString(string text, int widthLimit, Graphics g, Font font)
		{
			StringBuilder sb = new StringBuilder();
			StringBuilder sbLine = new StringBuilder();
			// Tabs become spaces so that they split words too.
			text = text.Replace("\t", " ");
			List<string> lines = new List<string>();

			string[] words = text.Split(' ');
			string lastLine = text;
			foreach (string word in words)
            {
				// Each candidate is the current line plus a space plus the next word. If it is too
				// wide, the current line is closed and the word starts the next one. A single word
				// wider than the limit is never broken, and if the first word is too wide an empty
				// first line is added.
				lastLine = string.Format("{0} {1}", sbLine.ToString (), word);
				SizeF size = g.MeasureString(lastLine, font);
				if (size.Width > widthLimit)
				{
					lines.Add(sbLine.ToString());
					sbLine = new StringBuilder (word + " ");
				}
				else
				{
					sbLine.Append(word);
					sbLine.Append(' ');
				}
			}
			lines.Add(sbLine.ToString());
			
			//Puts all the lines together in the built return string
			foreach (string line in lines)
			{
				sb.Append(line);
				// Every line ends with '\n', including the last one, and keeps its trailing space.
				sb.Append('\n');
			}
			return sb.ToString();
		}

		public static string LimitFilename(string sFilename, int nWidth, Graphics oGraphics, Font oFont)
		{
			Graphics oBitmapGraphics = oGraphics;
			SizeF msrFullWindowTitleMeasure = oBitmapGraphics.MeasureString(sFilename, oFont);
			
			if (msrFullWindowTitleMeasure.Width >= nWidth)
			{
				ArrayList arrFilesAndDirs = new ArrayList();
				
				string sMoveAlong = sFilename;
				// Collects the path's components, from the file name upward; GetDirectoryName
				// returns null once the root is reached.
				while (sMoveAlong != null)
				{
					arrFilesAndDirs.Add(Path.GetFileName(sMoveAlong));
					sMoveAlong = Path.GetDirectoryName(sMoveAlong);
				}
			
				int nFilesStartPos = arrFilesAndDirs.Count-2;
				int nFilesEndPos = 0;

				// Each pass keeps one fewer directory near the file. It builds "\", the last
				// collected component, "...", and the remaining lower components down to the file
				// name, until the result fits or no directories are left.
				while ((msrFullWindowTitleMeasure.Width >= nWidth) && (nFilesStartPos > 0))
				{
					nFilesStartPos--;

					sFilename = Path.Combine("\\", (string) arrFilesAndDirs[arrFilesAndDirs.Count - 1]);
					sFilename = Path.Combine(sFilename, "...");
					for (int i = nFilesStartPos; i >= nFilesEndPos; i--)
					{
						sFilename = Path.Combine(sFilename, (string) arrFilesAndDirs[i]);
					}

					msrFullWindowTitleMeasure = oBitmapGraphics.MeasureString(sFilename, oFont);
				}
				
				// If the path still does not fit, the directories are dropped. The file name loses
				// one character per pass and is wrapped in "..." on both sides.
				if (msrFullWindowTitleMeasure.Width >= nWidth)
				{
					sMoveAlong = (string)arrFilesAndDirs[0];
					do
					{
						sFilename = Path.Combine("...", sMoveAlong + "...");
						msrFullWindowTitleMeasure = oBitmapGraphics.MeasureString(sFilename, oFont);
						sMoveAlong = sMoveAlong.Substring(0, sMoveAlong.Length - 1);
					} while (msrFullWindowTitleMeasure.Width >= nWidth);
				}
			}
			
			return sFilename;
		}

		// Mono's PostScript printing places text in points but shapes in page units: draw in points, scaled to page units
		public static void UsePrinterUnits(System.Drawing.Printing.PrintDocument document, Graphics g)
		{
			// The Mono.Runtime type exists only under Mono. The factor 0.72 is 72 points per inch
			// divided by 100 hundredths of an inch. Preview output is left unchanged.
			if (Type.GetType("Mono.Runtime") != null && !document.PrintController.IsPreview) { g.PageUnit = GraphicsUnit.Point; g.Transform = new System.Drawing.Drawing2D.Matrix(0.72f, 0, 0, 0.72f, 0, 0); }
		}
	}

}
