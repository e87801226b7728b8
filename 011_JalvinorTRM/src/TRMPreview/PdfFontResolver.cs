/*
 * Gives PDFsharp (core build) the font files for the PDF text layer. The core build finds no fonts
 * by itself, so every family resolves to DejaVu Sans (regular or bold) from the system font
 * folder. Install returns false when those files are not there; the PDF is then written without
 * its text layer.
 */
using System.IO;
using PdfSharp.Fonts;

namespace Jalvinor.TRM.TRMPreview
{
    internal class PdfFontResolver : IFontResolver
    {
        private static readonly string[] FontFolders = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts/TTF", @"C:\Windows\Fonts" };

        internal static bool Install()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                if (FindFont("DejaVuSans.ttf") == null)
                    return false;
                GlobalFontSettings.FontResolver = new PdfFontResolver();
            }
            return GlobalFontSettings.FontResolver is PdfFontResolver;
        }

        private static string FindFont(string sFile)
        {
            foreach (string sFolder in FontFolders)
            {
                string sPath = Path.Combine(sFolder, sFile);
                if (File.Exists(sPath))
                    return sPath;
            }
            return null;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
        }

        public byte[] GetFont(string faceName)
        {
            string sPath = FindFont(faceName + ".ttf");
            return sPath != null ? File.ReadAllBytes(sPath) : null;
        }
    }
}
