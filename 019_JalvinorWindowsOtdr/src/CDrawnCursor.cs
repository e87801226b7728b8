/*
 * Draws one numbered cursor on a trace view as a labeled box above the plotting area, with a blue
 * vertical line down through the area, and tests whether a mouse point hits it. Draw and Contains
 * both find the x pixel the same way: the location of the trace cursor at Index, minus the left
 * offset, in meters, divided by a meters-per-pixel scale, plus oBounds.X.
 */
namespace Jalvinor.Windows.Otdr
{
    using System.Drawing;
    using Jalvinor.CF.OTDR.Logic;

    /// <summary>
    /// Handles all the drawing and logic of a Cursor that is displayed on a CtrlTrace.
    /// </summary>
    public class CDrawnCursor
    {
        #region Fields

        Font oFont;
        Orientation meOrientation;
        bool mMoving;
        string msText = string.Empty;
        int mnIndex;

        #endregion

        #region Properties

        public bool Moving
        {
            get { return mMoving; }
            set { mMoving = value; }
        }

        public Orientation CursorOrientation
        {
            get { return meOrientation; }
            set { meOrientation = value; }
        }

        public string Text
        {
            get { return msText; }
            set { msText = value; }
        }

        public int Index
        {
            get { return mnIndex; }
            set { mnIndex = value; }
        }     
   
        #endregion

        #region Methods

        /// <summary>
        /// Starts at 30-point Arial and shrinks it 2 points at a time until "A" measures at most 26
        /// pixels high; the chosen font is kept for every later Draw call.
        /// </summary>
        public CDrawnCursor(int nIndex, System.Drawing.Graphics oGraphics)
        {
            mnIndex = nIndex;
            oFont = new System.Drawing.Font("Arial", 30);
            // Decrease the font size until it is properly sized, so the cursors won't overlap
            SizeF oSize = oGraphics.MeasureString("A", oFont);
            while (oSize.Height > 26)
            {
                oFont = new System.Drawing.Font("Arial",oFont.Size-2);
                oSize = oGraphics.MeasureString("A", oFont);
            }
        }

        public void Draw(CDrawnTrace Trace, float fMetersToPixel, Graphics oGraphics, Rectangle oBounds, TraceDistance oLeft, int nActive)
        {
            // A zero or negative scale returns before any division, so nothing is drawn.
            if (fMetersToPixel <= 0) return;
            // The MetersToPixel value has to be corrected to account for the HZoomFactor
            fMetersToPixel /= Trace.HZoomFactor;

            // Example: cursor at 500 m, left edge at 100 m, scale 4 m/pixel and HZoomFactor 2 give
            // 2 m/pixel, so x = 200 + oBounds.X, with the label top 25 pixels above the area.
            PointF oPosition = new PointF((float)((Trace.Cursors[mnIndex].Location - oLeft).GetInUnits(Jalvinor.CF.DistanceUnitTypes.Meters) / fMetersToPixel) + oBounds.X, oBounds.Y - 25);
            RectangleF oRect = new RectangleF(oPosition.X, oPosition.Y, 20, 20);
            // With Left orientation the 20-pixel box ends at the cursor line instead of starting
            // there.
            if (meOrientation == Orientation.Left)
                oRect.X -= 20;
            // Only the cursor whose Index equals nActive gets a filled blue box with white text.
            if (Index == nActive)
            {
                oGraphics.FillRectangle(Brushes.Blue, oRect);
                oGraphics.DrawString(Text, oFont, Brushes.White, oRect.X, oRect.Y);
            }
            else
            {
                oGraphics.DrawRectangle(Pens.Blue, oRect.X, oRect.Y, oRect.Width, oRect.Height);
                oGraphics.DrawString(Text, oFont, Brushes.Black, oRect.X, oRect.Y);
            }
            // The line ends at oBounds.Y + oBounds.Height, because adding 25 to oPosition.Y
            // cancels its 25-pixel lift.
            oGraphics.DrawLine(Pens.Blue, oPosition.X, oBounds.Y - 25, oPosition.X, oPosition.Y + oBounds.Height + 25);
        }

        /// <summary>
        /// Hits either a 30x30 box over the label, moved 30 pixels left for Left orientation, or a
        /// 10-pixel-wide strip centered on the cursor line that is as tall as the bounds.
        /// </summary>
        public bool Contains(CDrawnTrace Trace, TraceDistance distHOffset, float fMeterToPixel, Rectangle oBounds, Point ptlocation)
        {
            int nXPos = (int)(((Trace.Cursors[mnIndex].Location - distHOffset).GetInUnits(Jalvinor.CF.DistanceUnitTypes.Meters) / fMeterToPixel)) + oBounds.X;

            int nYPos = oBounds.Y - 30;
            Rectangle bounds = new Rectangle(nXPos, nYPos, 30, 30);
            Rectangle boundsCursor = new Rectangle(nXPos - 5, nYPos, 10, oBounds.Height);
            
            if (meOrientation == Orientation.Left)
                bounds.X -= 30;
            if (bounds.Contains(ptlocation))
                return true;
            if (boundsCursor.Contains(ptlocation))
                return true;
            return false;
        }

        #endregion
    }
}
