using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace Jalvinor.Tests.P002
{
    /// <summary>Reads back what a print job left with the default printer, a CUPS "PDF" printer (cups-pdf, writing to ~/PDF).</summary>
    internal static class PdfPrinterOutput
    {
        public static string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF"); }
        }

        /// <summary>Runs print and returns the text of each page of the new PDF that holds marker (the file is then removed).</summary>
        public static string[] Print(Action print, string marker)
        {
            HashSet<string> before = new HashSet<string>(Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.pdf") : new string[0]);
            print();
            for (int i = 0; i < 120; i++)
            {
                Thread.Sleep(500);
                if (!Directory.Exists(Folder))
                    continue;
                foreach (string file in Directory.GetFiles(Folder, "*.pdf"))
                {
                    if (before.Contains(file))
                        continue;
                    string[] pages = Pages(file);
                    if (pages != null && string.Concat(pages).Contains(marker))
                    {
                        File.Delete(file);
                        return pages;
                    }
                }
            }
            throw new TimeoutException("no PDF with " + marker + " in " + Folder);
        }

        /// <summary>The text of each page (pdftotext, with the font's ligatures such as "ff" spelled out), or null while the file is incomplete.</summary>
        public static string[] Pages(string pdf)
        {
            Match m = Regex.Match(Run("pdfinfo", "\"" + pdf + "\""), @"Pages:\s+(\d+)");
            if (!m.Success)
                return null;
            string[] pages = new string[int.Parse(m.Groups[1].Value)];
            for (int p = 1; p <= pages.Length; p++)
                pages[p - 1] = Run("pdftotext", string.Format("-layout -f {0} -l {0} \"{1}\" -", p, pdf))
                    .Replace("\uFB00", "ff").Replace("\uFB01", "fi").Replace("\uFB02", "fl").Replace("\uFB03", "ffi").Replace("\uFB04", "ffl");
            return pages;
        }

        private static string Run(string tool, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
