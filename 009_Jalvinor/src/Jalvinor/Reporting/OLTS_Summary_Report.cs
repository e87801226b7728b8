/*
 * Provides three pieces of an OTDR summary report. JobInfoSummaryElement draws a five-row job
 * header from the active trace of a trace group. OTDRSummaryElement lays the traces side by side
 * in equal-width columns separated by 12 pixels, and has an OTDRSummaryTable print each trace's
 * measurements. OTDRSummaryTable draws text straight onto Graphics, often pairing a left-aligned
 * and a right-aligned value on one row, and returns the height it used so the element can record
 * it.
 */
using System;
using System.Drawing;
using Jalvinor.CF;
using Jalvinor.Windows.Otdr;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.OPM.Logic;

namespace Jalvinor.Reporting {
	public class JobInfoSummaryElement : FixedVerticalFlowElement {
		private CTraces mTraces;
		/// <summary>
		/// Only the truncation measurements below use this font; OutputFont is not assigned on the
		/// TableEx this element creates.
		/// </summary>
		private Font mNormFont = new Font("Arial", 9.0f);

		public JobInfoSummaryElement(CTraces Traces) {
			mTraces = Traces;
		}

		public Font NormalFont {
			get { return mNormFont; }
			set { mNormFont = value; }
		}//property NormalFont

		public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender) {
			//Create the table for display site info
			if(mTraces != null && mTraces.Count > 0) {
				// The last row fills only its first two cells, so cells [4, 2] and [4, 3] stay
				// null.
				string[,] sHeaderData = new string[5, 4];	//5 rows of 4 columns
				CTrace oTrace = mTraces.ActiveTrace;

				//Fill each cell with the appropriate text information
				sHeaderData[0, 0] = FiberOpticSummary.Properties.Resources.Print_CableID;
				sHeaderData[0, 1] = Utilities.LimitStringLength(oTrace.CableID, (int)(MaxWidth * 0.4), gfx, NormalFont);
				sHeaderData[0, 2] = FiberOpticSummary.Properties.Resources.Print_TestSite;
				sHeaderData[0, 3] = Utilities.LimitStringLength(oTrace.EndOneSite, (int)(MaxWidth * 0.4), gfx, NormalFont);
				sHeaderData[1, 0] = FiberOpticSummary.Properties.Resources.Print_FiberNum;
				sHeaderData[1, 1] = oTrace.FiberNumber.ToString();
				sHeaderData[1, 2] = FiberOpticSummary.Properties.Resources.Print_FarSite;
				sHeaderData[1, 3] = Utilities.LimitStringLength(oTrace.EndTwoSite, (int)(MaxWidth * 0.4), gfx, NormalFont);
				sHeaderData[2, 0] = FiberOpticSummary.Properties.Resources.Print_TestDate;
				sHeaderData[2, 1] = oTrace.TimeStamp.ToString();
				sHeaderData[2, 2] = FiberOpticSummary.Properties.Resources.Print_OTDRLoc;
				sHeaderData[2, 3] = oTrace.OTDRLocation;
				sHeaderData[3, 0] = FiberOpticSummary.Properties.Resources.Print_TestedBy;
				sHeaderData[3, 1] = oTrace.Operator;
				sHeaderData[3, 2] = FiberOpticSummary.Properties.Resources.Print_Company;
				sHeaderData[3, 3] = oTrace.CompanyName;
				sHeaderData[4, 0] = FiberOpticSummary.Properties.Resources.Print_Operator2;
				sHeaderData[4, 1] = oTrace.Operator2;

				//Create the TableEx object
				TableEx tblEx = new TableEx(sHeaderData);
				Rectangle rcBounds = new Rectangle(location.X, location.Y, MaxWidth, mnRenderedHeight);
				mnRenderedHeight = tblEx.DrawTable(rcBounds, gfx, TableEx.Modes.PrintColumns);
			}//if
			return true;
		}//Render()

	}//JobInfoSummaryElement class

	public class OTDRSummaryElement : FixedVerticalFlowElement {
		private static Font BigFont = new Font("Arial", 16.0f, FontStyle.Bold);

		private CDrawnTrace[] mTraces;

		public OTDRSummaryElement(CDrawnTrace[] Traces) {
			mTraces = Traces;
		}

		public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender) {
			// The array must be non-empty, because a length of zero makes the integer division
			// throw. For example, with a MaxWidth of 800 and 3 traces, the width is 800/3 = 266
			// minus 12*2/3 = 8, which gives 258; three columns plus two 12-pixel gaps then take
			// 798 pixels.
			int tableWidth = (MaxWidth / mTraces.Length) - 12 * (mTraces.Length - 1) / mTraces.Length;
			//The Rectangle used to locate the table.
			Rectangle rcBounds = new Rectangle(location.X, location.Y, tableWidth, mnRenderedHeight);
			foreach(CDrawnTrace Trace in mTraces) {
				OTDRSummaryTable tblSummary = new OTDRSummaryTable(Trace);
				// Each table overwrites mnRenderedHeight, so after the loop it holds the height of
				// the last trace's table.
				mnRenderedHeight = tblSummary.Print(gfx, rcBounds.X, location.Y, rcBounds.Width);

				//Advance to the next column
				rcBounds.X += rcBounds.Width + 12;
			}
			return true;
		}//Render()
	}//OTDRSummaryElement class

	public class OTDRSummaryTable {
		private readonly CTrace mTrace;

		public OTDRSummaryTable(CTrace oTrace) {
			mTrace = oTrace;
		}//OTDRSummaryTable constructor

		/// <summary>
		/// Draws rows downward starting at (X, nOffsetY) within nMaxWidth and returns the total
		/// height consumed.
		/// </summary>
		public int Print(Graphics gfx, int X, int nOffsetY, int nMaxWidth) {
			Font fntNormal = new Font("Arial", 9.0f, FontStyle.Regular);
			int nInitialOffsetY = nOffsetY;

			SizeF szBlank = gfx.MeasureString(mTrace.ToString(), fntNormal);
			gfx.DrawString(mTrace.ToString(), fntNormal, Brushes.Black, X, nOffsetY);
			// Each row advances by its measured height rounded up, so a height of 14.2 moves 15
			// pixels and rows do not overlap.
			nOffsetY += (int)(Math.Ceiling(szBlank.Height));

			// Converts to Distance to print the value in the current display units; "#0.0#" turns
			// 2 into "2.0" and 1.234 into "1.23".
			string sRange1 = string.Format(FiberOpticSummary.Properties.Resources.Print_Range1, ((Distance)mTrace.Range).InCurrentUnits.ToString("#0.0#"), ((Distance)mTrace.Range).DistanceUnitsAbbrev);
			SizeF szRange1 = gfx.MeasureString(sRange1, fntNormal);
			// The offset is not advanced here, because the link length is drawn on this same row,
			// right-aligned.
			gfx.DrawString(sRange1, fntNormal, Brushes.Black, X, nOffsetY);

			string sLinkLength = string.Format(FiberOpticSummary.Properties.Resources.Print_LinkLength, ((Distance)mTrace.LinkLength).InCurrentUnits.ToString("#0.0#"), ((Distance)mTrace.LinkLength).DistanceUnitsAbbrev);
			SizeF szLinkLen = gfx.MeasureString(sLinkLength, fntNormal);
			// Right-aligns the text by starting it at the column's right edge minus the text's
			// measured width.
			gfx.DrawString(sLinkLength, fntNormal, Brushes.Black, X + nMaxWidth - szLinkLen.Width, nOffsetY);
			nOffsetY += (int)Math.Ceiling(szLinkLen.Height);

			string sPulseWidth1 = string.Format(FiberOpticSummary.Properties.Resources.Print_PulseWidth1, mTrace.PulseWidth, FiberOpticSummary.Properties.Resources.Unit_Nanosecond);
			gfx.DrawString(sPulseWidth1, fntNormal, Brushes.Black, X, nOffsetY);

			// The stored loss is divided by 1000 for display, so a stored 2350 prints as 2.35.
			string sLinkLoss = string.Format(FiberOpticSummary.Properties.Resources.Print_LinkLoss, mTrace.LinkLoss / 1000.0f, FiberOpticSummary.Properties.Resources.Unit_dB);
			SizeF szLinkLoss = gfx.MeasureString(sLinkLoss, fntNormal);
			// A failing loss is highlighted only when the pass threshold is in use, by shading the
			// right half of the column behind the text.
			if(mTrace.UsePassLinkThreshold && mTrace.IsLinkLossFail) {
				RectangleF rcLinkLoss = new RectangleF(X + nMaxWidth / 2.0f, nOffsetY, nMaxWidth / 2.0f, szLinkLoss.Height);
				gfx.FillRectangle(Brushes.LightPink, rcLinkLoss);
			}
			gfx.DrawString(sLinkLoss, fntNormal, Brushes.Black, X + nMaxWidth - szLinkLoss.Width, nOffsetY);
			nOffsetY += (int)Math.Ceiling(szLinkLoss.Height);

			// The averages count shares its row with the ORL value that is right-aligned below.
			string sAverages = String.Format("Averages: {0}", mTrace.NumberOfAverages);
			gfx.DrawString(sAverages, fntNormal, Brushes.Black, X, nOffsetY);

			//Add ORL only if measured
			string sLinkORL = "--";
			bool bORLPassed = false;
			// ORL counts as measured only when its two marks differ; otherwise "--" is printed and
			// is never highlighted.
			if(mTrace.LinkORLMark1 != mTrace.LinkORLMark2) {
				bORLPassed = true;
				sLinkORL = string.Format(FiberOpticSummary.Properties.Resources.Print_LinkORL, (mTrace.LinkORL / 1000.0f).ToString("0.00"), FiberOpticSummary.Properties.Resources.Unit_dB);
			}
			SizeF szLinkORL = gfx.MeasureString(sLinkORL, fntNormal);
			if(bORLPassed && mTrace.UsePassLinkThreshold && mTrace.IsLinkORLFail) {
				// The shaded rectangle's height comes from the link-loss text measurement.
				RectangleF rcLinkORL = new RectangleF(X + nMaxWidth / 2.0f, nOffsetY, nMaxWidth / 2.0f, szLinkLoss.Height);
				gfx.FillRectangle(Brushes.LightPink, rcLinkORL);
			}
			gfx.DrawString(sLinkORL, fntNormal, Brushes.Black, X + nMaxWidth - szLinkORL.Width, nOffsetY);
			nOffsetY += (int)Math.Ceiling(szLinkORL.Height);

			string sGroupIndex = string.Format(FiberOpticSummary.Properties.Resources.Print_GroupIndex, mTrace.IOR.ToString());
			SizeF szGroupIndex = gfx.MeasureString(sGroupIndex, fntNormal);
			gfx.DrawString(sGroupIndex, fntNormal, Brushes.Black, X, nOffsetY);
			nOffsetY += (int)Math.Ceiling(szGroupIndex.Height);

			string sBackscatter = string.Format(FiberOpticSummary.Properties.Resources.Print_Backscatter, mTrace.BackscatterCoef, FiberOpticSummary.Properties.Resources.Unit_dB);
			SizeF szBackscatter = gfx.MeasureString(sBackscatter, fntNormal);
			gfx.DrawString(sBackscatter, fntNormal, Brushes.Black, X, nOffsetY);
			nOffsetY += (int)Math.Ceiling(szBackscatter.Height);
			// A new font is created on each call and disposed before returning.
			fntNormal.Dispose();
			return nOffsetY - nInitialOffsetY;
		}//Print

	}//class OTDRSummaryTable
}//namespace
