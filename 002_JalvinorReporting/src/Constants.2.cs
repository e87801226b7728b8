/*
 * Holds static drawing values shared by all callers: a color, two Arial fonts and a graph spacing.
 */
namespace Jalvinor.Reporting
{
    using System.Drawing;

    public abstract class Constants
    {
        public readonly static Color JalvinorBlue = Color.FromArgb(0, 180, 247);
        public readonly static Font BigFont = new Font("Arial", 18, FontStyle.Bold);
        public const int GRAPH_SPACING = 12;
        /// <summary>
        /// Exposes the single 9-point font without a setter.
        /// </summary>
        public static Font NormalFont
        {
            get { return Constants.mNormFont; }
        }
        private static Font mNormFont = new Font("Arial", 9);
    }
}
