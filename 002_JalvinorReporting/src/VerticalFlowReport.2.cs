using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Report;
using Infragistics.Documents.Report.Section;

namespace Jalvinor.Reporting
{
    //This object intelligently prints any number of VerticalFlowElements
    //This report can be dumped to a PDF file or printed at full-scale
    public class VerticalFlowReport
    {
        private int mnCurrentElement;
        private List<VerticalFlowElement> mElements = new List<VerticalFlowElement>();
        private List<DynamicVerticalFlowElement> dynamicElements = new List<DynamicVerticalFlowElement>();
        private VerticalFlowElement mFooter;
        private PrintDocument mPrintVerticalFlowReport;
        private bool mbUseFooter = true;
        private bool mbPrintCoverPage = true;
        private CoverPageInfo mCoverPage;
        private int mnPageNumber = 1;

        public VerticalFlowReport()
        {
            mPrintVerticalFlowReport = new PrintDocument();
            mPrintVerticalFlowReport.PrintPage += new PrintPageEventHandler(PrintPage);
            mPrintVerticalFlowReport.BeginPrint += new PrintEventHandler(mPrintVerticalFlowReport_BeginPrint);
        }

        public VerticalFlowReport(PrinterSettings printerSettings) : this()
        {
            mPrintVerticalFlowReport.PrinterSettings = printerSettings;
        }

        /// <summary>
        /// Initializes the object for a PDF export operation 
        /// This is currently using the default PDF page size
        /// </summary>
        private void InitializePDF()
        {
            Report reportPDF = new Report();
            ISectionPage sectionPage = reportPDF.AddSection().AddPage();
            sectionPage.Margins.All = 20;
            
            ICanvas mCanvasPDF = sectionPage.AddCanvas(0, 0);
            Rectangle r = new Rectangle();
            r.Height = (int)Math.Ceiling(sectionPage.Height - sectionPage.Margins.Top - sectionPage.Margins.Bottom);
            r.Width = (int)Math.Ceiling(sectionPage.Width - sectionPage.Margins.Left - sectionPage.Margins.Right);
            
            Graphics g = mCanvasPDF.CreateGraphics();
            this.PreRender(r, g);
        }

        /// <summary>
        /// Initializes the report for print rendering by shrinking the actual size of the object to 
        /// match the paper size.
        /// </summary>
        private void InitializePrinting()
        {
            Rectangle rectToBePrinted = new Rectangle();

            //This section is very counter-intuitive but is correct. The best way to understand it 
            //is to visualize the Printer Settings of Adobe Acrobat 8
            Rectangle printerSize = mPrintVerticalFlowReport.PrinterSettings.DefaultPageSettings.Bounds;
            rectToBePrinted.Width = printerSize.Width
                - mPrintVerticalFlowReport.PrinterSettings.DefaultPageSettings.Margins.Left
                - mPrintVerticalFlowReport.PrinterSettings.DefaultPageSettings.Margins.Right;
            
            rectToBePrinted.Height = mPrintVerticalFlowReport.DefaultPageSettings.Bounds.Height
                - mPrintVerticalFlowReport.DefaultPageSettings.Margins.Top
                - mPrintVerticalFlowReport.DefaultPageSettings.Margins.Bottom;
            
            rectToBePrinted.X = mPrintVerticalFlowReport.DefaultPageSettings.Margins.Right;
            rectToBePrinted.Y = mPrintVerticalFlowReport.DefaultPageSettings.Margins.Top;
            
            Graphics measureGraphics;
            try { measureGraphics = mPrintVerticalFlowReport.PrinterSettings.CreateMeasurementGraphics(); }
            catch (NotImplementedException) { measureGraphics = Graphics.FromImage(new Bitmap(1, 1)); } // Mono lacks it; a bitmap measures text the same way
            using (measureGraphics)
                this.PreRender(rectToBePrinted, measureGraphics);
        }

        /// <summary>
        /// Opens the standard print dialog and prints out the report
        /// </summary>
        public void Print()
        {
            this.mPrintVerticalFlowReport.Print();
        }
        
        public void Print(CoverPageInfo coverPage)
        {
        	this.mCoverPage = coverPage;
        	this.Print();
        }
        
        /// <summary>
        /// Exports the report to a PDF file
        /// </summary>
        /// <param name="sPath">The full path to the file</param>
        public void ExportPDF(string sPath)
        {
            this.mnCurrentElement = 0;
            this.InitializePDF();

            Report reportPDF = new Report();
            ISection section = reportPDF.AddSection();
            bool bMorePages = true;
            while (bMorePages) //one PDF page for each page the report fills
            {
            ISectionPage sectionPage = section.AddPage();
            sectionPage.Margins.All = 20;
            
            ICanvas mCanvasPDF = sectionPage.AddCanvas(0, 0);
            Rectangle r = new Rectangle();
            r.Height = (int)Math.Ceiling(sectionPage.Height - sectionPage.Margins.Top - sectionPage.Margins.Bottom);
            r.Width = (int)Math.Ceiling(sectionPage.Width - sectionPage.Margins.Left - sectionPage.Margins.Right);
            
            Graphics g = mCanvasPDF.CreateGraphics();
            bMorePages = this.Render(r, g);
            }
            reportPDF.Publish(sPath, FileFormat.PDF);
        }

        //Handles the print dialog calling back for the next page
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Utilities.UsePrinterUnits(mPrintVerticalFlowReport, e.Graphics);
        	if (mbPrintCoverPage && this.mCoverPage != null)
        	{
        		mCoverPage.PrintCoverPage(e);
        		e.HasMorePages = true;
            	this.mbPrintCoverPage = false;
        	}
        	else
        		e.HasMorePages = this.Render(e.MarginBounds, e.Graphics);
        	
        	//Prints the page number at the bottom right corner of the page 
        	this.PrintPageNumber(e);
        }
        
        private void mPrintVerticalFlowReport_BeginPrint(object sender, PrintEventArgs e)
        {
            this.mnCurrentElement = 0;
            this.mnPageNumber = 1;
            this.mbPrintCoverPage = true;
            this.InitializePrinting();
        }
        
        private void PrintPageNumber(PrintPageEventArgs e)
        {
        	string pageNumbString = string.Format(Properties.Resources.Print_PageNumber, mnPageNumber++);
			SizeF pageNumWidth = e.Graphics.MeasureString(pageNumbString, Constants.NormalFont);
			PointF pageNumberDisplayLocation = new PointF (e.MarginBounds.Right - pageNumWidth.Width, e.MarginBounds.Bottom + 5);
			e.Graphics.DrawString(pageNumbString, Constants.NormalFont, Brushes.Black, pageNumberDisplayLocation);
		}

		//mnCurrentElement maintains which element is displayed and is incremented unless
		//additional formatting is required to finish the display of a certain element
		private bool Render(Rectangle marginBounds, Graphics gfx)
        {
            int nYCoord = marginBounds.Top;
            bool bFirstElement = true;
            
            if (mFooter != null && mbUseFooter)
            { 
                Point pt = new Point(marginBounds.X, marginBounds.Bottom - mFooter.RenderedHeight);
                mFooter.Render(pt, marginBounds.Width, marginBounds.Height, gfx, false);
            }
            
            int nFooterHeight = 0;
            if (mbUseFooter && (mFooter != null)) nFooterHeight = mFooter.RenderedHeight;
            
            while (mnCurrentElement < mElements.Count)
            {
                if (mElements[mnCurrentElement].RenderedHeight <= marginBounds.Height)
                {
                    //The element doesn't fit on the rest of the page (the first one on a page is drawn there, as it fits no better on the next) or is a page break
                    if ((!bFirstElement && (nYCoord + mElements[mnCurrentElement].TopPadding
                        + mElements[mnCurrentElement].RenderedHeight
                        + mElements[mnCurrentElement].BottomPadding) > (marginBounds.Bottom - nFooterHeight))
                        || (mElements[mnCurrentElement] is PageBreakVerticalFlowElement))
                    {
                        // output for next page.
                        if (mElements[mnCurrentElement] is PageBreakVerticalFlowElement)
                        {
                            mnCurrentElement++;
                            if (mnCurrentElement >= mElements.Count)
                                return false;
                        }
                        
                        return true;
                    }
                    else
                    {
                        //because vertical flow elements don't know what they're following after them we need to 
                        //make sure the padding is only used once for continuous vertical flow elements
                        if (!bFirstElement)
                            nYCoord += mElements[mnCurrentElement].TopPadding;
                        mElements[mnCurrentElement].Render(new Point(marginBounds.X, nYCoord), marginBounds.Width, marginBounds.Height, gfx, false);
                        nYCoord += mElements[mnCurrentElement].RenderedHeight + mElements[mnCurrentElement].BottomPadding;
                        bFirstElement = false;
                    }
                }
                mnCurrentElement += 1;
            }
            return false;
        }

		//responsible for setting up the dynamic element sizes and checking for fixed element sizes
		//that do not fit within the page boundaries
        private void PreRender(Rectangle bounds, Graphics g)
        {
            int HeightFixedTotal = 0;
            dynamicElements.Clear();
            foreach (VerticalFlowElement element in mElements)
            {
                element.PreRender(g, bounds.Width, bounds.Height);
                if (element is DynamicVerticalFlowElement)
                    dynamicElements.Add(element as DynamicVerticalFlowElement);
                else
                    HeightFixedTotal += element.RenderedHeight;
                HeightFixedTotal += element.TopPadding + element.BottomPadding;
            }

            if (mbUseFooter && mFooter != null)
            {
                this.mFooter.PreRender(g, bounds.Width, bounds.Height);
                HeightFixedTotal += mFooter.RenderedHeight;
            }

            int HeightLeft = bounds.Height - HeightFixedTotal;

            if (dynamicElements.Count > 0)
            {
                int CompressedHeight = HeightLeft / dynamicElements.Count;
                foreach (DynamicVerticalFlowElement element in this.dynamicElements)
                {
                    element.Resize(CompressedHeight);
                    element.PreRender(g, bounds.Width, bounds.Height);
                }
            }
        }
        
        public PrintDocument PrintPreview()
        {
        	return this.mPrintVerticalFlowReport;
        }

        //returns a container of VFE objects, which represents the current state of the document
        public List<VerticalFlowElement> Elements
        {
            get { return mElements; }
        }

		//gets/sets the elements to render at the bottom of each page
        public VerticalFlowElement FooterElement
        {
            get { return this.mFooter; }
            set { this.mFooter = value; }
        }
    }
}
