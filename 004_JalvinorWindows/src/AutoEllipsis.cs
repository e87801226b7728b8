/*
 * Shortens text for display by replacing part of it with "...". Compact keeps the text within a
 * pixel width measured with the menu font; Start drops characters from the front, End from the
 * back, and with Path the file name is kept whole and only the folder part is shortened.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Jalvinor.Windows.AutoEllipsis
{
    [Flags]
    public enum EllipsisFormat
    {
        None = 0,
        Start = 1,
        End = 2,
        Path = 4
    }

    public static class Ellipsis
    {
        public const string EllipsisChars = "...";

        public static string Compact(string text, int width, EllipsisFormat fmt)
        {
            Font font = SystemInformation.MenuFont;
            if (string.IsNullOrEmpty(text) || TextRenderer.MeasureText(text, font).Width <= width)
                return text;
            string keep = string.Empty;
            string part = text;
            if ((fmt & EllipsisFormat.Path) != 0)
            {
                keep = Path.GetFileName(text);
                part = text.Substring(0, text.Length - keep.Length);
            }
            bool fromStart = (fmt & EllipsisFormat.Start) != 0;
            while (part.Length > 0)
            {
                part = fromStart ? part.Substring(1) : part.Substring(0, part.Length - 1);
                string s = fromStart ? EllipsisChars + part + keep : part + EllipsisChars + keep;
                if (TextRenderer.MeasureText(s, font).Width <= width)
                    return s;
            }
            return fromStart ? EllipsisChars + keep : keep + EllipsisChars;
        }
    }
}
