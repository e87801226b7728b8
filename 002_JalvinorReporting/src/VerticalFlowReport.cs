/*
 * Collects flow elements into a report and prints them through a PrintDocument, one page per
 * PrintPage event. When printing begins, BeginPrint resets the element cursor and pre-renders
 * everything on a measurement graphics sized to the default page less its margins. That pass fixes
 * each element's height and shares the leftover space among the dynamic elements. Each page then
 * draws the footer at the bottom of the margin area and places elements from mnCurrentElement
 * downward until one after the first would overlap the footer or a page break is reached. The cursor persists
 * between pages, so the next page resumes where the last one stopped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

using PdfSharp.Drawing;


namespace Jalvinor.Reporting
{
	public class VerticalFlowReport
	{
		//--------------------------------
		private int mnCurrentElement = 0;

		private List<VerticalFlowElement> mElements = new List<VerticalFlowElement>();

		/// <summary>
		/// Rebuilt on every pre-render. Holds the elements whose heights come from leftover page
		/// space.
		/// </summary>
		private List<DynamicVerticalFlowElement> dynamicElements = new List<DynamicVerticalFlowElement>();

		private VerticalFlowElement mFooter = null;
		private bool mbUseFooter = true;

		private PrintDocument mPrintVerticalFlowReport;

		private CoverPageInfo mCoverPage;
		//--------------------------------

		public VerticalFlowReport()
		{
			mPrintVerticalFlowReport = new PrintDocument();
			mPrintVerticalFlowReport.PrintPage += new PrintPageEventHandler(PrintPage);

			mPrintVerticalFlowReport.BeginPrint += new PrintEventHandler(mPrintVerticalFlowReport_BeginPrint);
		}

		public VerticalFlowReport(PrinterSettings printerSettings)
			: this()
		{
			mPrintVerticalFlowReport.PrinterSettings = printerSettings;
		}

		private void InitializePDF()
		{
			
		}

		private void InitializePrinting()
		{
			Rectangle rect = new Rectangle();
			// The pre-render area is the page bounds less the margins. For example, a page 850
			// wide with left and right margins of 100 gives a width of 650.
			rect.Width = mPrintVerticalFlowReport.PrinterSettings.DefaultPageSettings.Bounds.Width - mPrintVerticalFlowReport.PrinterSettings.DefaultPageSettings.Margins.Left - mPrintVerticalFlowReport.PrinterSettings.DefaultPageSettings.Margins.Right;
			rect.Height = mPrintVerticalFlowReport.DefaultPageSettings.Bounds.Height - mPrintVerticalFlowReport.DefaultPageSettings.Margins.Top - mPrintVerticalFlowReport.DefaultPageSettings.Margins.Bottom;

			rect.X = mPrintVerticalFlowReport.DefaultPageSettings.Margins.Right;
			rect.Y = mPrintVerticalFlowReport.DefaultPageSettings.Margins.Top;

			XSize size = new XSize(rect.Width, rect.Height);
			using (Graphics measureGraphics = mPrintVerticalFlowReport.PrinterSettings.CreateMeasurementGraphics())
			using (XGraphics g = XGraphics.FromGraphics(measureGraphics, size))
			{
				// Uses a measurement graphics so heights are computed without putting anything on
				// paper.
				PreRender(rect, g);
			}
		}

		public void Print()
		{
			mPrintVerticalFlowReport.Print();
		}

		public void Print(CoverPageInfo coverPage)
		{
			mCoverPage = coverPage;

			Print();
		}

		public void ExportPDF(string sPath)
		{
			
		}

		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			XSize size = new XSize(e.MarginBounds.Width, e.MarginBounds.Height);
			// Wraps the page's GDI+ graphics, so elements draw through the same XGraphics calls
			// that measured them.
			XGraphics g = XGraphics.FromGraphics(e.Graphics, size);

			e.HasMorePages = Render(e.MarginBounds, g);
		}

		private void mPrintVerticalFlowReport_BeginPrint(object sender, PrintEventArgs e)
		{
			// Runs at the start of every print job, so a reprint starts again from the first
			// element.
			mnCurrentElement = 0;

			InitializePrinting();
		}

		private void PrintPageNumber(PrintPageEventArgs e)
		{
		}
		
		private bool Render(Rectangle marginBounds, XGraphics gfx)
		{
			int currentHeight = marginBounds.Top;
			bool isFirstOutput = true;

			// The footer is drawn first, at the bottom of the margins using its pre-rendered
			// height, so it appears on every page however much content fits.
			if (mFooter != null && mbUseFooter)
			{
				Point footerLocation = new Point(marginBounds.X, marginBounds.Bottom - mFooter.RenderedHeight);
				mFooter.Render(footerLocation, marginBounds.Width, marginBounds.Height, gfx, false);
			}

			int FooterHeight = 0;
			if (mbUseFooter && mFooter != null)
			{
				FooterHeight = mFooter.RenderedHeight;
			}

			// The loop has no initializer: it continues from the cursor left by the previous page.
			for (; mnCurrentElement < mElements.Count; mnCurrentElement++)
			{
				// An element taller than the whole margin area is skipped and never drawn on any
				// page.
				if (mElements[mnCurrentElement].RenderedHeight <= marginBounds.Height)
				{
					// The page is full when padding plus height would pass the top of the footer.
					// For example, with the margin bottom at 1000, a footer of 40, the current
					// position at 900 and an element of 5+70+3, the total is 978, which exceeds
					// 960, so the element waits for the next page. The first element on a page is
					// drawn there, as it would fit no better on the next.
					if ((!isFirstOutput && (currentHeight + mElements[mnCurrentElement].TopPadding +
						mElements[mnCurrentElement].RenderedHeight + mElements[mnCurrentElement].BottomPadding) >
						(marginBounds.Bottom - FooterHeight))
						||
						mElements[mnCurrentElement] is PageBreakVerticalFlowElement)
					{
						// The page break is used up here so the next page does not stop on it
						// again. If it was the last element, nothing is left to print.
						if (mElements[mnCurrentElement] is PageBreakVerticalFlowElement)
						{
							++mnCurrentElement;

							if (mnCurrentElement >= mElements.Count)
							{
								return false;
							}
						}

						// The cursor is left on the element that did not fit, so that element
						// prints first on the next page.
						return true;
					}

					// Don't add the top padding to the first item we display
					if (!isFirstOutput)
					{ 
						currentHeight += mElements[mnCurrentElement].TopPadding;
					}

					mElements[mnCurrentElement].Render(new Point(marginBounds.X, currentHeight), marginBounds.Width, marginBounds.Height, gfx, false);
					currentHeight += mElements[mnCurrentElement].RenderedHeight + mElements[mnCurrentElement].BottomPadding;

					isFirstOutput = false;
				}
			}

			return false;
		}

		private void PreRender(Rectangle bounds, XGraphics g)
		{
			// Adds up fixed heights, all paddings and the footer as if the whole report shared one
			// page's height.
			int FooterSpacing = 0;

			dynamicElements.Clear();

			foreach (VerticalFlowElement item in mElements)
			{
                // Each element is pre-rendered first so its RenderedHeight is current before it is
                // summed.
                item.PreRender(g, bounds.Width, bounds.Height);

				if (item is DynamicVerticalFlowElement)
				{
					dynamicElements.Add(item as DynamicVerticalFlowElement);
				}
				else
				{
					// Dynamic heights are left out so they can grow into the leftover space, but
					// their padding still counts.
					FooterSpacing += item.RenderedHeight;
				}

				FooterSpacing += item.TopPadding + item.BottomPadding;
			}

			if (mbUseFooter && mFooter != null)
			{
				mFooter.PreRender(g, bounds.Width, bounds.Height);

				FooterSpacing += mFooter.RenderedHeight;
			}

			int unusedSpace = bounds.Height - FooterSpacing;

			if (dynamicElements.Count > 0)
			{
				// Integer split of the leftover space: 600 spare pixels across 4 dynamic elements
				// gives each 150. If fixed content exceeds the page, the share is negative.
				int MaxHeight = unusedSpace / dynamicElements.Count;

				foreach (DynamicVerticalFlowElement item in dynamicElements)
				{
					item.Resize(MaxHeight);
					// Pre-rendered again after resizing so RenderedHeight reflects the new size.
					item.PreRender(g, bounds.Width, bounds.Height);
				}
			}
		}

		public PrintDocument PrintPreview()
		{
			return mPrintVerticalFlowReport;
		}

		public List<VerticalFlowElement> Elements
		{
			get { return mElements; }
		}

		public VerticalFlowElement FooterElement
		{
			get { return mFooter; }
			set	{ mFooter = value; }
		}
	}
}
