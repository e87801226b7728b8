namespace Jalvinor.Windows.Otdr
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Contains all the logic and methods needed to draw all necessary items.
    /// </summary>
    public class CDrawing
    {
        #region Methods

        //Private Methods
        private static float FindMaximumPowerLevel(ushort[] nPoints)
        {	// This is basically the same code from CTrace, with the object instance removed.
            float max = 0;
            for (int i = 0; i < nPoints.Length - 1; ++i)
            {
                if (nPoints[i] > max)
                    max = nPoints[i];
            }
            return max;
        }

        private static void DrawTriangle(Point position, int height, int baseWidth, Graphics graphics)
        {
            Point[] points = new Point[4];
            points[0] = position;
            points[1] = new Point(position.X + baseWidth / 2, position.Y + height);
            points[2] = new Point(position.X - baseWidth / 2, position.Y + height);
            points[3] = position;
            GraphicsPath oPath = new GraphicsPath();
            for (int i = 0; i < points.Length - 1; i++)
            {
                oPath.AddLine(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y);
            }

            graphics.FillPath(Brushes.LightGray, oPath);
            graphics.DrawPath(Pens.Black, oPath);
        }

        /// <summary>
        /// Controls what gets drawn on the control.
        /// </summary>
        [FlagsAttribute()]
        public enum DrawMode
        {
            /// <summary>
            /// Give the BitmapGraphics a border by drawing one.
            /// </summary>
            Border = 0,
            Cursors = 1,
            Events = 2
        }


        /// <summary>
        /// Draws a thin black border around the drawing area.
        /// </summary>
        /// <param name="oGraphics">Graphics to draw on.</param>
        /// <param name="oBounds">Area in which to draw the border.</param>
        public static void DrawBorder(Graphics oGraphics, Rectangle oBounds)
        {
            oGraphics.DrawRectangle(Pens.Black, oBounds);
        }
        #endregion
    }
}
