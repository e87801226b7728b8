/*
 * Stateless static helpers for trace drawing: one finds the largest sample value, one fills and
 * outlines a triangle marker on a screen Graphics, and one outlines a rectangle on a PdfSharp
 * XGraphics surface. They share no data, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using PdfSharp.Drawing;

using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Windows.Otdr
{
	public class CDrawing
	{
		[Flags]
			public enum DrawMode
		{
			Border=0,
            
			Cursors=1,
            
			Events=2
		}

        #region Private Methods

        /// <summary>
        /// Scans for the largest sample, starting from 0; an empty array skips the loop and returns
        /// 0.
        /// </summary>
        private static float FindMaximumPowerLevel(ushort[] nPoints)
        {
            float fMaxPowerLevel = 0;

            for (int nIndex = 0; nIndex < nPoints.Length; nIndex++)
            {
                if (nPoints[nIndex] > fMaxPowerLevel)
                {
                    fMaxPowerLevel = nPoints[nIndex];
                }
            }

            return fMaxPowerLevel;
        }

        /// <summary>
        /// The apex is at oPosition and the base lies nHeight below it, split evenly left and
        /// right. The fourth point repeats the apex, so the loop adds three edges that close the
        /// shape before it is filled light grey and outlined black.
        /// </summary>
        private static void DrawTriangle(Point oPosition, int nHeight, int nBaseWidth, Graphics oGraphics)
        {
            Point[] pPoints = new Point[4];

            pPoints[0] = oPosition;
            pPoints[1] = new Point(oPosition.X + nBaseWidth / 2, oPosition.Y + nHeight);
            pPoints[2] = new Point(oPosition.X - nBaseWidth / 2, oPosition.Y + nHeight);
            pPoints[3] = oPosition;

            GraphicsPath oPath = new GraphicsPath();

            for (int n = 0; n < pPoints.Length - 1; n++)
            {
                oPath.AddLine(pPoints[n].X, pPoints[n].Y, pPoints[n + 1].X, pPoints[n + 1].Y);
            }

            oGraphics.FillPath(Brushes.LightGray, oPath);
            oGraphics.DrawPath(Pens.Black, oPath);
            oPath.Dispose();
        }

        #endregion

        /// <summary>
        /// Outlines the bounds in black on a PDF drawing surface.
        /// </summary>
        public static void DrawBorder(XGraphics oGraphics, Rectangle oBounds) 
        {
            oGraphics.DrawRectangle( Pens.Black, oBounds);
        }
    }
}
