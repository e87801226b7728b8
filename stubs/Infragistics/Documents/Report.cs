// STAND-IN for the outside "Infragistics" document library (not the vendor's code).
// Written from this project's callers only: a report of sections and pages; each page's canvas is
// a GDI+ Graphics over a white bitmap, and Publish places each page bitmap on a PDF page with the
// NuGet package PDFsharp.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Infragistics.Documents.Report.Section;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Infragistics.Documents.Report
{
    public enum FileFormat { PDF, XPS }

    /// <summary>Page margins in points.</summary>
    public class Margins
    {
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        /// <summary>Sets all four margins.</summary>
        public float All { get { return Left; } set { Left = Right = Top = Bottom = value; } }
    }

    /// <summary>A drawing area on a page.</summary>
    public interface ICanvas
    {
        /// <summary>GDI+ graphics whose units are points from the canvas's top-left corner.</summary>
        Graphics CreateGraphics();
    }
}

namespace Infragistics.Documents.Report.Section
{
    public interface ISection
    {
        ISectionPage AddPage();
    }

    public interface ISectionPage
    {
        float Width { get; set; }
        float Height { get; set; }
        Infragistics.Documents.Report.Margins Margins { get; }
        Infragistics.Documents.Report.ICanvas AddCanvas(float x, float y);
    }
}

namespace Infragistics.Documents.Report.Report
{
    using Infragistics.Documents.Report;

    public class Report
    {
        internal const float Dpi = 150f;
        readonly List<SectionImpl> mSections = new List<SectionImpl>();

        public ISection AddSection() { SectionImpl s = new SectionImpl(); mSections.Add(s); return s; }

        /// <summary>Writes every page to a PDF file (each page as one image).</summary>
        public void Publish(string path, FileFormat format)
        {
            // Only PDF is written in this stub, and XPS throws NotSupportedException, whereas the
            // Infragistics report can publish to both PDF and XPS.
            if (format != FileFormat.PDF) throw new NotSupportedException("Only PDF is written.");
            using (PdfDocument doc = new PdfDocument())
            {
                foreach (SectionImpl s in mSections)
                    foreach (PageImpl p in s.Pages)
                    {
                        PdfPage page = doc.AddPage();
                        page.Width = XUnit.FromPoint(p.Width);
                        page.Height = XUnit.FromPoint(p.Height);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // Each page becomes a single PNG raster at Dpi (150 pixels per inch)
                            // stretched over the whole PDF page, so the PDF holds pixels rather
                            // than the text and drawn shapes the Infragistics report would place
                            // there.
                            p.Finish().Save(ms, ImageFormat.Png);
                            ms.Position = 0;
                            using (XGraphics gfx = XGraphics.FromPdfPage(page))
                            using (XImage img = XImage.FromStream(ms))
                                gfx.DrawImage(img, 0, 0, p.Width, p.Height);
                        }
                    }
                if (doc.PageCount == 0) doc.AddPage();
                doc.Save(path);
            }
        }

        class SectionImpl : ISection
        {
            public readonly List<PageImpl> Pages = new List<PageImpl>();
            public ISectionPage AddPage() { PageImpl p = new PageImpl(); Pages.Add(p); return p; }
        }

        class PageImpl : ISectionPage
        {
            readonly List<CanvasImpl> mCanvases = new List<CanvasImpl>();
            Bitmap mBitmap;
            public PageImpl() { Width = 612; Height = 792; Margins = new Margins(); }
            public float Width { get; set; }
            public float Height { get; set; }
            public Margins Margins { get; private set; }
            public ICanvas AddCanvas(float x, float y) { CanvasImpl c = new CanvasImpl(this, x, y); mCanvases.Add(c); return c; }

            internal Bitmap Bitmap
            {
                get
                {
                    if (mBitmap == null)
                    {
                        mBitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(Width / 72f * Dpi)), Math.Max(1, (int)Math.Ceiling(Height / 72f * Dpi)));
                        mBitmap.SetResolution(72f, 72f); // one pixel a point; CreateGraphics scales up (Mono places text in pixels whatever the page unit)
                        using (Graphics g = Graphics.FromImage(mBitmap)) g.Clear(Color.White);
                    }
                    return mBitmap;
                }
            }

            internal Bitmap Finish()
            {
                foreach (CanvasImpl c in mCanvases) c.Flush();
                return Bitmap;
            }
        }

        class CanvasImpl : ICanvas
        {
            readonly PageImpl mPage; readonly float mX, mY;
            readonly List<Graphics> mGraphics = new List<Graphics>();
            public CanvasImpl(PageImpl page, float x, float y) { mPage = page; mX = x; mY = y; }
            public Graphics CreateGraphics()
            {
                Graphics g = Graphics.FromImage(mPage.Bitmap);
                g.PageUnit = GraphicsUnit.Pixel;
                g.ScaleTransform(Dpi / 72f, Dpi / 72f);
                g.TranslateTransform(mPage.Margins.Left + mX, mPage.Margins.Top + mY);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                mGraphics.Add(g);
                return g;
            }
            internal void Flush() { foreach (Graphics g in mGraphics) { try { g.Flush(); } catch (ArgumentException) { } } }
        }
    }
}
