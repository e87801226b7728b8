/*
 * Shared report styling held in static members: a brand colour, a large bold heading font, a
 * 9-point normal font and a graph spacing value.
 */
using System.Drawing;

namespace Jalvinor.Reporting
{
    public abstract class Constants
    {
        public static readonly Color JalvinorBlue = Color.FromArgb(0, 180, 247);
        public static readonly Font BigFont = new Font("Arial", 18, FontStyle.Bold);
        public const int GRAPH_SPACING = 12;

        private static Font mNormFont = new Font("Arial", 9);
        public static Font NormalFont
        {
            get { return mNormFont; }
        }
    }
}
