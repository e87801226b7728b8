/*
 * Prints one or more measured traces through a single PrintDocument, and Print and PrintPreview
 * both drive that same document. Each PrintPage call draws the cover page once, if one is set, and
 * then stamps the next page number. The instance holds the running state: the page counter, the
 * cover-printed flag and the index of the trace being drawn. CalcHorizRange works out the visible
 * distance window, and DrawRange uses that window to draw the shaded zones, the grid and the axis
 * labels into a given rectangle.
 */
using System;

using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Forms;
using Jalvinor.Windows.Otdr;
using Jalvinor.Reporting;
using Jalvinor.TRM.TraceView.Properties;

namespace Trace_Net
{
	public class PrintTrace
	{
		private readonly CDrawnTrace[] mTraces;
		private readonly PrintDocument moPrintDocument;

		private readonly  Brush brushReceive;
		private readonly  Brush brushLaunch;
		/// <summary>
		/// Index into mTraces used by moTraceToPrint. It starts at 0 and no member of this class
		/// assigns it, so the first trace is the one that is drawn.
		/// </summary>
		private int nCurrentTrace;
		private readonly Font BigFont = new Font("Arial", 18);
		private readonly Font NormalFont = new Font("Arial", 9);
		/// <summary>
		/// The counter starts at 1 and is post-incremented on each page. Like mbCoverPrinted, it is
		/// reset when each print job begins, so Print and PrintPreview calls on one instance each
		/// start afresh.
		/// </summary>
		private int mnPageNumber = 1;
		private CoverPageInfo mCover;
		private bool mbCoverPrinted;
		private bool mbOverlay;
		private bool mbSkipEventTables;
		/// <summary>
		/// When set, CalcHorizRange sizes the window from whichever trace in mTraces has the
		/// longest range.
		/// </summary>
		private bool mbPrintAsGroup;

		private CDrawnTrace moTraceToPrint
		{
			get { return mTraces[nCurrentTrace]; }
		}

		#region Public properties
		public CoverPageInfo CoverPage
		{
			set { mCover = value; }
		}

		public bool PrintAsGroup
		{
            get { return mbPrintAsGroup; }
            set { mbPrintAsGroup = value; }

		}

		public bool SkipEventTables
		{
            get { return mbSkipEventTables; }
            set { mbSkipEventTables = value; }
		}

		public bool UseOverlay
		{
            get { return mbOverlay; }
            set { mbOverlay = value; }
		}
		#endregion Public properties

		public PrintTrace(CDrawnTrace[] traces)
		{
			mTraces = traces;
			moPrintDocument = new PrintDocument();
			// The document is named after the first trace, so an empty or null array throws here.
			moPrintDocument.DocumentName = traces[0].ToString();
			moPrintDocument.PrintPage += document_PrintPage;
			moPrintDocument.BeginPrint += document_BeginPrint;
			// Both zones use the same translucent black (alpha 25 of 255), so the grid and labels
			// stay visible through the shading.
			Color recColor = Color.FromArgb(25, Color.Black);
			Color launchColor = Color.FromArgb(25, Color.Black);
			brushReceive = new SolidBrush(recColor);
			brushLaunch = new SolidBrush(launchColor);
		}

		~PrintTrace()
		{
			brushLaunch.Dispose();
			brushReceive.Dispose();
			moPrintDocument.PrintPage -= document_PrintPage;
		}

		/// <summary>
		/// The label is right-aligned to the right margin and set 5 units below the bottom margin.
		/// The counter advances on every call, including the call that prints the cover.
		/// </summary>
		private void PrintPageNumber(PrintPageEventArgs e)
		{
			string strPageNo = string.Format(Resources.Print_PageNumber, mnPageNumber++);
			SizeF size = e.Graphics.MeasureString(strPageNo, NormalFont);
			PointF loc =
				new PointF(e.MarginBounds.Right - size.Width, (e.MarginBounds.Bottom + 5));
			e.Graphics.DrawString(strPageNo, NormalFont, Brushes.Black, loc);
		}

        private void document_BeginPrint(object sender, PrintEventArgs e)
        {
            mnPageNumber = 1;
            mbCoverPrinted = false;
        }

        private void document_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (mCover != null)
            {
                if (mbCoverPrinted == false)
                {
                    mCover.PrintCoverPage(e);
                    mbCoverPrinted = true;
                    // Requests another page after the cover. On that next call mbCoverPrinted is
                    // already true and HasMorePages keeps its default of false, so the document
                    // ends after that page.
                    e.HasMorePages = true;
                }
            }
            PrintPageNumber(e);
        }

		#region drawing

		/// <summary>
		/// Returns the left and right distances of the visible window. A zoomed trace gets a span
		/// of Range / HZoomFactorEffective, centred on the cursors and clamped to [oZero, oMax]. An
		/// unzoomed trace gets the full range.
		/// </summary>
		private void CalcHorizRange(out TraceDistance oLeft, out TraceDistance oRight)
		{
            CDrawnTrace oMaxTrace = moTraceToPrint;

			if (mbPrintAsGroup)
			{
				foreach (CDrawnTrace oDrawnTrace in mTraces)
				{
					if (oDrawnTrace.Range > oMaxTrace.Range)
						oMaxTrace = oDrawnTrace;
				}
			}

			oLeft = new TraceDistance(oMaxTrace);
			TraceDistance oZero = new TraceDistance(oMaxTrace);
			TraceDistance oMax = new TraceDistance(oMaxTrace);
			oMax.RawMillimeters = oMaxTrace.Range.RawMillimeters;

			if (moTraceToPrint.HZoomFactorEffective > 1)
			{
				TraceSpan oSpan = new TraceSpan(oMaxTrace);
				oSpan.RawMillimeters = moTraceToPrint.Range.RawMillimeters / moTraceToPrint.HZoomFactorEffective;
				TraceSpan tsCursorDistance = moTraceToPrint.Cursors[1].Location - moTraceToPrint.Cursors[0].Location;

				if (tsCursorDistance <= oSpan)
				{
					// Centres the window on the midpoint between the two cursors. For example,
					// with range 10000, zoom 4 (span 2500) and cursors at 3000 and 4000, left =
					// 3000 + 500 - 1250 = 2250 and right = 4750.
					oLeft.RawMillimeters = moTraceToPrint.Cursors[0].Location.RawMillimeters + (tsCursorDistance.RawMillimeters / 2) - (oSpan.RawMillimeters / 2.0);
				}
				else
				{
					// The cursors are farther apart than the span, so the window is centred on the
					// active cursor instead.
					oLeft.RawMillimeters = moTraceToPrint.Cursors.ActiveCursor.Location.RawMillimeters - (oSpan.RawMillimeters / 2.0);
				}

				if (oLeft < oZero)
					oLeft = oZero;

				oRight = oLeft + oSpan;

				// Slides the window back from the far end so it keeps its full span; the left edge
				// is not checked against oZero again.
				if (oRight > oMax)
				{
					oRight = oMax;
					oLeft = oRight - oSpan;
				}
			}
			else
			{
				oLeft = oZero;
				oRight = oMax;
			}
		}

		/// <summary>
		/// Draws the launch and receive shading, the dB labels and lines, and the distance labels
		/// and lines inside oBounds. oLeft and oRight set the visible window, and distances map to
		/// pixels as oBounds.X + (distance - oLeft) * meterGrid.
		/// </summary>
		private void DrawRange(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel,
							TraceDistance oLeft, TraceDistance oRight, CTrace oTrace)
		{
			double powerMax = (moTraceToPrint.FindMaximumPowerLevel(moTraceToPrint.GetDataPointArray())) / 1000.0f;
			float metersPerPoint = moTraceToPrint.PointsPerPixel(fMetersPerPixel, oBounds);
			Pen gridPen = new Pen(Color.LightGray);
			Pen gridDottedPen = new Pen(Color.LightGray);
			// meterGrid is pixels per distance unit across the zoomed span, and dbGrid is pixels
			// per unit of powerMax. The step values below are scaled by them to give pixel
			// spacings.
			float meterGrid = oBounds.Width / (moTraceToPrint.Range.InCurrentUnits / moTraceToPrint.HZoomFactorEffective);
			double dbGrid = oBounds.Height / powerMax;
			int pixelsBetweenGridLines = 20;
			double horizontalStep = MathEx.CalcStepSize(moTraceToPrint.Range.InCurrentUnits / moTraceToPrint.HZoomFactorEffective, pixelsBetweenGridLines);
			double verticalStep = MathEx.CalcStepSize(powerMax, pixelsBetweenGridLines);
			double meterStep = horizontalStep * meterGrid;
			double dbStep = dbGrid * verticalStep;
			Font gridFont = new Font("Arial", 8);
			bool vZoomFactor = (moTraceToPrint.VZoomFactorEffective > 1);

			if (moTraceToPrint.UserOffset.Points > 0)
			{
				// Shades from the left edge up to the user offset. For example, offset 500 points,
				// oLeft 100 points and 2 points per pixel give 200 pixels, clamped to the
				// rectangle width. Nothing is drawn if the offset lies left of the window.
				int iWidth = (int)((moTraceToPrint.UserOffset.Points - oLeft.Points) / metersPerPoint);

				if (iWidth > oBounds.Width)
					iWidth = oBounds.Width;
				if (iWidth > 0)
					oGraphics.FillRectangle(brushLaunch, new Rectangle(oBounds.X, oBounds.Y, iWidth, oBounds.Height));
			}

			if (moTraceToPrint.ReceiveCableLength.InCurrentUnits > 0)
			{
				CEvent eve = null;

				if (moTraceToPrint.Events.Count > 0)
					eve = moTraceToPrint.Events[moTraceToPrint.Events.Count - 1];

				if (eve != null)
				{
					int iWidth = (int)(moTraceToPrint.ReceiveCableLength.Points / metersPerPoint);
					// The receive zone starts at the last event and is as wide as the receive
					// cable. It is clipped at the right edge, and a start left of the rectangle is
					// moved to its left edge when the zone reaches inside.
					int iStart = (int)((eve.Location.Points - oLeft.Points) / metersPerPoint) + oBounds.X;

					if (iWidth > oBounds.Width)
						iWidth = oBounds.Width;
					if (iStart + iWidth > oBounds.Right)
						iWidth = oBounds.Right - iStart;
					if ((iStart < oBounds.X) && (iStart + iWidth > oBounds.X))
					{
						iWidth -= oBounds.X - iStart;
						iStart = oBounds.X;
					}
					if (iWidth > 0)
						oGraphics.FillRectangle(brushReceive, new Rectangle(iStart, oBounds.Y, iWidth, oBounds.Height));
				}
			}

			// Draw dB labels.
			if (moTraceToPrint.VZoomFactorEffective > 1)
			{
				// When zoomed vertically, labels are mirrored about the middle row: 0 dB at the
				// centre, positive values going up and "-" values going down. Each value is
				// divided by the zoom factor.
				for (int iCount = 0; (iCount * dbStep) < (oBounds.Height / 2); iCount++)
				{
					float fZero = (float)(oBounds.Height / 2 - iCount * dbStep);
					float fMax = (float)(oBounds.Height / 2 + iCount * dbStep);
					string dbPoint = (verticalStep * iCount / moTraceToPrint.VZoomFactorEffective).ToString("0.00") + " dB";
					SizeF size = oGraphics.MeasureString(dbPoint, gridFont);
					oGraphics.DrawString(dbPoint, gridFont,
									  Brushes.Black, new PointF(oBounds.X - size.Width - 4, oBounds.Y + fZero - size.Height / 2));
					if (iCount != 0)
					{
						dbPoint = "-" + dbPoint;
						size = oGraphics.MeasureString(dbPoint, gridFont);
						oGraphics.DrawString(dbPoint, gridFont,
										  Brushes.Black, new PointF(oBounds.X - size.Width - 4, oBounds.Y + fMax - size.Height / 2));
					}
				}
			}
			else
			{
				// When not zoomed, labels go down from the top in steps of dbStep. The <= test
				// lets the last label land on the bottom edge.
				for (int iCount = 0; iCount <= oBounds.Height / dbStep; iCount++)
				{
					string dbPoint = (verticalStep * iCount) + " dB";
					SizeF size = oGraphics.MeasureString(dbPoint, gridFont);
					oGraphics.DrawString(dbPoint, gridFont,
									  Brushes.Black, new PointF(oBounds.X - size.Width,
																oBounds.Y + (float)(iCount * dbStep) - size.Height / 2));
				}
			}

			// Draw horizontal lines.
			if (vZoomFactor)
			{
				for (int iCount = 0; (iCount * dbStep) < (oBounds.Height / 2); iCount++)
				{
					float fZero = (float)(oBounds.Height / 2 - iCount * dbStep);
					float fMax = (float)(oBounds.Height / 2 + iCount * dbStep);
					oGraphics.DrawLine(gridDottedPen,
									   oBounds.X, oBounds.Y + fZero,
									   oBounds.X + oBounds.Width, oBounds.Y + fZero);
					oGraphics.DrawLine(gridDottedPen,
									   oBounds.X, oBounds.Y + fMax,
									   oBounds.X + oBounds.Width, oBounds.Y + fMax);
				}
			}
			else
			{
				// Starts at 1 and uses a strict bound, so the top and bottom borders get no dotted
				// lines.
				for (int iCount = 1; iCount < oBounds.Height / dbStep; iCount++)
				{
					oGraphics.DrawLine(gridDottedPen,
									   oBounds.X, (float)(iCount * dbStep) + oBounds.Y,
									   oBounds.X + oBounds.Width, (float)(iCount * dbStep) + oBounds.Y);
				}
			}

			// Calc. format for meters label.
			string strFormat;

			// Picks enough decimals to tell neighbouring labels apart. A step of 0.05 gives
			// "0.00", while a step of 500 gives ",0" with group separators.
			if (horizontalStep < 0.001) strFormat = "0.0000";
			else if (horizontalStep < 0.01) strFormat = "0.000";
			else if (horizontalStep < 0.1) strFormat = "0.00";
			else if (horizontalStep < 1) strFormat = ",0.0";
			else strFormat = ",0";

			TraceDistance oTemp = new TraceDistance(moTraceToPrint);
			oTemp.SetInUnits(DistanceUnitTypes.UNIT_METERS, 0);
			// The offset is oLeft measured from distance zero, so subtracting it makes oLeft map
			// to oBounds.X.
			TraceSpan oOffset = oLeft - oTemp;

			TraceDistance oMid = new TraceDistance(moTraceToPrint);
			oMid.SetInUnits(DistanceUnitTypes.UNIT_METERS, 0);

			// Labels are anchored at distance zero so they fall on whole steps. When zero is
			// outside the window, they are anchored at the left edge instead.
			if (oMid < oLeft || oMid > oRight)
			{
				oMid.InCurrentUnits = oLeft.InCurrentUnits;
			}

			// Measures the widest likely label, the full range. If it is wider than one grid step,
			// findLongLineShift makes the forward loop draw only every other label, starting with
			// the first.
			SizeF MidFont = oGraphics.MeasureString(oTrace.Range.InCurrentUnits.ToString(strFormat), NormalFont);

			bool findLongLine = false;
			bool findLongLineShift = false;

			if (MidFont.Width > meterStep)
			{
				findLongLineShift = true;
			}

			// Walks right from the anchor in steps of horizontalStep until it passes oRight.
			// Values are rounded to 3 decimals so float drift does not drop the last step.
			for (double doubExten = Math.Round(oMid.InCurrentUnits, 3);
				doubExten >= Math.Round(oLeft.InCurrentUnits, 3) &&
				doubExten <= Math.Round(oRight.InCurrentUnits, 3);
				doubExten += horizontalStep)
			{
				TraceDistance oDist = new TraceDistance(moTraceToPrint);
				oDist.SetInUnits(moTraceToPrint.DistanceUnits, (float)doubExten);
				string strPoint = (oDist.InCurrentUnits).ToString(strFormat);
				SizeF size = oGraphics.MeasureString(strPoint, NormalFont);
				PointF loc = new PointF(oBounds.X - size.Width / 2 +
										oDist.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid -
										oOffset.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid,
										oBounds.Bottom + 5);
				PointF p1 = new PointF(oBounds.X + oDist.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid -
										oOffset.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid,
										oBounds.Top);
				PointF p2 = new PointF(oBounds.X + oDist.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid -
										oOffset.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid,
										oBounds.Bottom);

				// Grid lines are drawn only strictly inside the rectangle, so they never cover the
				// border. Labels are also drawn at exactly the border.
				if (p1.X > oBounds.Left && p1.X < oBounds.Right)
				{
					oGraphics.DrawLine(gridPen, p1, p2);
				}

				if (p1.X >= oBounds.Left && p1.X <= oBounds.Right)
				{
					if (findLongLine == false)
					{
						oGraphics.DrawString(strPoint, NormalFont, Brushes.Black, loc);
					}
				}

				if (findLongLineShift)
				{
					findLongLine = !findLongLine;
				}
			}

			// Walks left from the anchor down to minus the user offset. It skips the anchor, which
			// the forward loop already labelled, and relies on the pixel bounds checks to drop
			// points outside the window. Labels here are never thinned.
			for (double myDist = Math.Round(oMid.InCurrentUnits, 3);
				myDist >= Math.Round(0 - moTraceToPrint.UserOffset.InCurrentUnits, 3);
				myDist -= horizontalStep)
			{
				TraceDistance myTempSpan = new TraceDistance(moTraceToPrint);
				myTempSpan.SetInUnits(moTraceToPrint.DistanceUnits, (float)myDist);
				if (myTempSpan != oMid)
				{
					string strPoint = (myTempSpan.InCurrentUnits).ToString(strFormat);
					SizeF oSize = oGraphics.MeasureString(strPoint, NormalFont);
					PointF oLoc = new PointF(oBounds.X - oSize.Width / 2 +
											 myTempSpan.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid -
											 oOffset.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid,
											 oBounds.Bottom + 5);
					PointF p1 = new PointF(oBounds.X + myTempSpan.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid -
										   oOffset.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid,
										   oBounds.Top);
					PointF p2 = new PointF(oBounds.X + myTempSpan.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid -
										   oOffset.GetInUnits(moTraceToPrint.DistanceUnits) * meterGrid,
										   oBounds.Bottom);

					if (p1.X > oBounds.Left && p1.X < oBounds.Right)
					{
						oGraphics.DrawLine(gridPen, p1, p2);
					}

					if (p1.X >= oBounds.Left && p1.X <= oBounds.Right)
					{
						oGraphics.DrawString(strPoint, NormalFont, Brushes.Black, oLoc);
					}
				}
			}

			// Places the distance unit abbreviation just beyond the bottom-right corner, on the
			// same baseline as the distance labels.
			oGraphics.DrawString(moTraceToPrint.Range.DistanceUnitsAbbrev, NormalFont, Brushes.Black, new PointF(oBounds.Right + 10, oBounds.Bottom + 5));
			gridPen.Dispose();
			gridDottedPen.Dispose();
			gridFont.Dispose();
		}

		#endregion drawing

		/// <summary>
		/// Any exception from printing is caught, shown to the user as a warning and logged, so the
		/// caller never sees it.
		/// </summary>
		public void Print(PrinterSettings prntSettings)
		{
			try
			{
				moPrintDocument.PrinterSettings = prntSettings;
				moPrintDocument.Print();
			}
			catch (Exception e)
			{
				MessageBox.Show(Resources.Error_BatchPrint, Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				ExceptionHandler.Log(e);
			}
		}

		public void PrintPreview()
		{
			PrintPreviewDialog oPrintPreviewDlg = new PrintPreviewDialog()
			{
				ShowIcon = false,
				Document = moPrintDocument
			};

			// Shows the preview modally. The preview renders the pages through the same PrintPage
			// handler; BeginPrint resets the page counter and cover flag first.
			oPrintPreviewDlg.ShowDialog();
			oPrintPreviewDlg.Dispose();
		}
	}
}
