/*
 * Draws a multi-column block around one shared trace graph, with one column per trace collection.
 * Above the graph are a header row with fiber number, sites and cable ID, and a row of wavelength
 * swatches; below it are rows for fiber type with step sizes, and for pulse width, averages and
 * range. An inner OTDRGraphElement built in the constructor draws the graph, and MINIMUM_HEIGHT
 * covers the four text rows. Resize sets the total height, and Render passes what remains after
 * the text rows to the graph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

using Jalvinor.Windows.Otdr;

namespace Trace_Net
{
	public class OTDRExpandedGraphElement : DynamicVerticalFlowElement
	{
		private static readonly Font BigFont = new Font("Arial", 18.0F);
		private static readonly Font NormalFont = new Font("Arial", 9.0F);
		/// <summary>
		/// Four NormalFont rows: the header and legend rows above the graph, and the two detail
		/// rows below it.
		/// </summary>
		private readonly int MINIMUM_HEIGHT = OTDRExpandedGraphElement.NormalFont.Height * 4;

		/// <summary>
		/// The Trace(s) that this element should represent.
		/// </summary>
		private CTraces[] mTraceCollections;

		/// <summary>
		/// The internal OTDRGraphElement that renders a graph of the trace data.
		/// </summary>
		private OTDRGraphElement mGraphElement;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="traceCollections"></param>
		public OTDRExpandedGraphElement(CTraces[] traceCollections, CDrawnTrace activeTrace)
		{
			mTraceCollections = traceCollections;
			mGraphElement = new OTDRGraphElement(traceCollections, activeTrace);
			// The wavelength layer and range indicator are switched off; this element draws its
			// own wavelength legend and range row instead.
			mGraphElement.DrawWavelengthLayer = false;	// Do not draw the wavelength layer
			mGraphElement.DrawRange = false;			// Do not draw the 'range' indicator
			
			this.mnRenderedHeight = MINIMUM_HEIGHT + mGraphElement.RenderedHeight;
		}

		public override int MinimumHeight
		{
			// Both bounds add the text rows to the graph's own bounds, so a graph minimum of 200
			// with a font height of 14 gives 256.
			get { return this.mGraphElement.MinimumHeight + this.MINIMUM_HEIGHT; }
		}

		public override int MaximumHeight
		{
			get { return this.mGraphElement.MaximumHeight + this.MINIMUM_HEIGHT; }
		}

		public override void Resize(int NewHeight)
		{
			// A request at or below the minimum keeps the current height, and one at or above the
			// maximum is clamped to it. Anything in between is used as is, and Render later gives
			// the graph this height minus MINIMUM_HEIGHT.
			if (NewHeight <= this.MinimumHeight)
			{
				//	DO NOT GO BELOW NORMAL
			}
			else if (NewHeight >= this.MaximumHeight)
			{
				//	DO NOT GO ABOVE NORMAL
				this.mnRenderedHeight = this.MaximumHeight;
			}
			else
				this.mnRenderedHeight = NewHeight;
		}

		/// <summary>
		/// Overrides Render so that it renders the information from the object
		/// </summary>
		public override bool Render(Point location, int MaxWidth, int MaxHeight, PdfSharp.Drawing.XGraphics gfx, bool preRender)
		{
			// Columns share the width with 12-unit gaps: 600 across 3 collections gives 200 - 24/3
			// = 192, and 3 × 192 + 2 × 12 = 600. Integer division can leave a unit or two over.
			int eachcellwidth = (MaxWidth / mTraceCollections.Length) - ((mTraceCollections.Length - 1) * 12 / mTraceCollections.Length);
			int bitmapwidth = 9;
			int bitmapheight = 9;

			Point ulpos = location;

			foreach (CTraces Traces in mTraceCollections)
			{
				// A null collection, or one without an active trace, ends the row so later columns
				// stay blank. Every row loop uses this same test, which keeps the columns aligned.
				if ((Traces == null) || (Traces.ActiveTrace == null))
					break;

				CTrace activeTrace = Traces.ActiveTrace;

				// Fiber 7 reads like "#007 <site one> -> <site two> - <cable ID>" and is then
				// shortened to fit the cell.
				string fiberInformation = string.Format("#{0} {1} -> {2} - {3}",
					activeTrace.FiberNumber.ToString("000"),
					activeTrace.EndOneSite,
					activeTrace.EndTwoSite,
					activeTrace.CableID);
				fiberInformation = Jalvinor.Reporting.Utilities.LimitStringLength(fiberInformation, eachcellwidth, gfx, OTDRExpandedGraphElement.NormalFont);
				SizeF fiberInfoSize = gfx.MeasureString(fiberInformation, OTDRExpandedGraphElement.NormalFont);
				
				gfx.DrawString(fiberInformation, OTDRExpandedGraphElement.NormalFont, Brushes.Black, ulpos.X, ulpos.Y);
				gfx.DrawRectangle(Pens.Black, ulpos.X, ulpos.Y, eachcellwidth, OTDRExpandedGraphElement.NormalFont.Height);

				ulpos.X += eachcellwidth + 12;
			}

			ulpos.X = location.X;
			ulpos.Y += OTDRExpandedGraphElement.NormalFont.Height;

			foreach (CTraces Traces in this.mTraceCollections)
			{
				if ((Traces == null) || (Traces.ActiveTrace == null))
					break;

				short[] wavelengths = OTDRExpandedGraphElement.SortWavelengths(Traces);

				// The legend is placed right to left, starting from the cell's right edge.
				int rightmost = ulpos.X + eachcellwidth;

				// Walking from the longest wavelength down while moving left leaves them ascending
				// from left to right; for 850 and 1300, 1300 lands at the far right.
				for (int index = wavelengths.Length - 1; index >= 0; index--)
				{
					Bitmap wavelengthBitmap = new Bitmap(bitmapwidth, bitmapheight);
					using (Graphics wavelengthGraph = Graphics.FromImage(wavelengthBitmap))
					{
						Color waveColor = System.Drawing.Color.Black;
						if (!Jalvinor.Reporting.FiberOpticSummary.ColorHelper.primaryWavelengthColors.TryGetValue(
							wavelengths[index], out waveColor))
							waveColor = System.Drawing.Color.Black;

						using (Brush waveBrush = new SolidBrush(waveColor))
						{
							wavelengthGraph.FillRectangle(waveBrush, 0, 0, bitmapwidth, bitmapheight);
							// The outline is drawn at size minus one so its one-pixel line stays
							// inside the 9 × 9 bitmap.
							wavelengthGraph.DrawRectangle(Pens.Black, 0, 0, bitmapwidth - 1, bitmapheight - 1);
						}
					}

					string strWavelength = wavelengths[index] + " " + Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Unit_Nanometer;
					SizeF szWavelength = gfx.MeasureString(strWavelength, OTDRExpandedGraphElement.NormalFont);
					rightmost -= (int)Math.Ceiling(szWavelength.Width);

					gfx.DrawString(strWavelength, OTDRExpandedGraphElement.NormalFont, Brushes.Black, rightmost, ulpos.Y);

					rightmost -= bitmapwidth;
					gfx.DrawImage(wavelengthBitmap, rightmost, ulpos.Y + szWavelength.Height / 2 - bitmapheight / 2);
					wavelengthBitmap.Dispose();
				}

				gfx.DrawRectangle(Pens.Black, ulpos.X, ulpos.Y, eachcellwidth, OTDRExpandedGraphElement.NormalFont.Height);

				ulpos.X += eachcellwidth + 12;
			}

			ulpos.X = location.X;
			ulpos.Y += OTDRExpandedGraphElement.NormalFont.Height;

			// The graph spans the full width rather than one column, and gets the height left
			// after the four text rows.
			mGraphElement.Render(ulpos, MaxWidth, this.mnRenderedHeight - MINIMUM_HEIGHT, gfx, preRender);

			ulpos.X = location.X;
			ulpos.Y += mGraphElement.RenderedHeight;

			// Fiber Type, Steps
			foreach (CTraces Traces in mTraceCollections)
			{
				if ((Traces == null) || (Traces.ActiveTrace == null))
					break;

				CTrace activeTrace = Traces.ActiveTrace;
				string fiberType = string.Empty;
				switch (activeTrace.FiberType)
				{
					case FiberTypes.Multimode:
						fiberType = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_MM;
						break;
					case FiberTypes.Singlemode:
						fiberType = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_SM;
						break;
				}
				SizeF fiberTypeSize = gfx.MeasureString(fiberType, OTDRExpandedGraphElement.NormalFont);
				
				gfx.DrawString(fiberType, OTDRExpandedGraphElement.NormalFont, Brushes.Black, ulpos.X, ulpos.Y);

				// Step sizes come from the shared graph, so every column shows the same scale
				// text, in the form "<distance> <unit>, <dB> dB/div" with up to two decimals for
				// dB.
				SmartDistanceFormat Spacing = new SmartDistanceFormat(mGraphElement.HorizontalStepSize, 3);
				string stepSize = string.Format("{1} {2}, {0} dB/div", mGraphElement.VerticalStepSize.ToString("0.##"), Spacing.Value, Spacing.Abbreviation);
				SizeF szStepSize = gfx.MeasureString(stepSize, OTDRExpandedGraphElement.NormalFont);

				gfx.DrawString(stepSize, OTDRExpandedGraphElement.NormalFont, Brushes.Black, ulpos.X + eachcellwidth - szStepSize.Width, ulpos.Y);
				ulpos.X += eachcellwidth + 12;
			}

			ulpos.X = location.X;
			ulpos.Y += OTDRExpandedGraphElement.NormalFont.Height;

			// Pulse Width, Range, Averages
			foreach (CTraces Traces in mTraceCollections)
			{
				if ((Traces == null) || (Traces.ActiveTrace == null))
	  				break;

				CTrace activeTrace = Traces.ActiveTrace;

				string pulseWidth = string.Format(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Format_DistAndUnit,
					Traces.ActiveTrace.PulseWidth, Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Unit_Nanosecond);
				
				SizeF szPulseWidth = gfx.MeasureString(pulseWidth, OTDRExpandedGraphElement.NormalFont);

				gfx.DrawImage(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.PulseWidth, ulpos.X, ulpos.Y);
				gfx.DrawString(pulseWidth, OTDRExpandedGraphElement.NormalFont, Brushes.Black,
					Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.PulseWidth.Width + ulpos.X, ulpos.Y);

				// Averages get thousands separators, so 16384 prints as 16,384.
				string averages = Traces.ActiveTrace.NumberOfAverages.ToString("#,##0");
				int averagesAdjust = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Averages.Width / 2;
				SizeF szAverages = gfx.MeasureString(averages, OTDRExpandedGraphElement.NormalFont);

				// The icon and number are centered as one pair: with cell 192, text 30 and icon
				// 16, the icon starts at 73 and the text runs 89–119, so the pair is centered on
				// 96.
				gfx.DrawImage(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Averages, ulpos.X + eachcellwidth / 2 - szAverages.Width / 2 - averagesAdjust, ulpos.Y);
				gfx.DrawString(averages, OTDRExpandedGraphElement.NormalFont, Brushes.Black,
					ulpos.X + eachcellwidth / 2 - szAverages.Width / 2 + averagesAdjust, ulpos.Y);

				SmartDistanceFormat Range = new SmartDistanceFormat(Traces.ActiveTrace.Range, 3);
				string range = string.Format(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Format_DistAndUnit, Range.Value, Range.Abbreviation);
				SizeF szRange = gfx.MeasureString(range, OTDRExpandedGraphElement.NormalFont);

				gfx.DrawImage(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Range, ulpos.X + eachcellwidth - szRange.Width - Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Range.Width, ulpos.Y);
				gfx.DrawString(range, OTDRExpandedGraphElement.NormalFont, Brushes.Black,
					ulpos.X + eachcellwidth - szRange.Width, ulpos.Y);
				ulpos.X += eachcellwidth + 12;
			}

			ulpos.X = location.X;
			ulpos.Y += OTDRExpandedGraphElement.NormalFont.Height;

			// The height is recomputed from the graph's actual height so that later layout sees
			// what was drawn.
			this.mnRenderedHeight = mGraphElement.RenderedHeight + this.MINIMUM_HEIGHT;

			return true;
		}

		/// <summary>
		/// Returns each distinct wavelength in the collection once, in ascending order: traces at
		/// 1550, 1310 and 1550 give {1310, 1550}.
		/// </summary>
		private static short[] SortWavelengths(CTraces oTraces)
		{
			List<short> waves = new List<short>();
			foreach (CTrace trace in oTraces)
			{
				if (waves.Contains(trace.Wavelength))
					continue;
				waves.Add(trace.Wavelength);
			}
			waves.Sort();

			return waves.ToArray();
		}
	}
}
