/*
 * Renders OTDR event tables side by side, one column per trace, after preparing one chosen trace's
 * scaling against the column rectangle. Render sizes the columns, asks CalcHorizRange for the
 * visible horizontal window, and sets the chosen trace's vertical offset and meters-per-pixel from
 * the column bounds. It then prints an EventTableEx for every trace that has events and keeps the
 * tallest table's height.
 */
using System;
using System.Drawing;
using Jalvinor.Reporting;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;

namespace Trace_Net {
	public class OTDREventTableElement : FixedVerticalFlowElement {
		private readonly Font BigFont = new Font("Arial", 18.0f);

		private readonly Font NormalFont = new Font("Arial", 9.0f);

		private CDrawnTrace[] mTraces;
		private CDrawnTrace moTraceToPrint;

		public OTDREventTableElement(CDrawnTrace[] Traces, CDrawnTrace activeTrace) {		
			mTraces = Traces;
			moTraceToPrint = activeTrace;
		}

		public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender) {
			// Uses the same column arithmetic as the summary element: the width is the share of
			// MaxWidth minus the share of the 12-pixel gaps, so the array must be non-empty.
			int tableWidth = (MaxWidth / mTraces.Length) - 12 * (mTraces.Length - 1) / mTraces.Length;
			//The Rectangle used to locate the table.
			Rectangle rcBounds = new Rectangle(location.X, location.Y, tableWidth, mnRenderedHeight);
			
			//Calculate left and right bounds
			TraceDistance oLeft, oRight;
			CalcHorizRange(out oLeft, out oRight);

			//Find max power level for the trace to print
			float fMaxPower = moTraceToPrint.FindMaximumPowerLevel(moTraceToPrint.GetDataPointArray())
				/ rcBounds.Height / moTraceToPrint.VZoomFactor;
			// The vertical offset is set before the horizontal scale, and both come from the same
			// column rectangle.
			moTraceToPrint.CalcVertOffset(rcBounds, fMaxPower);
			moTraceToPrint.MetersPerPixel(rcBounds);
			fMaxPower = moTraceToPrint.FindMaximumPowerLevel(moTraceToPrint.GetDataPointArray())
				/ rcBounds.Height / moTraceToPrint.VZoomFactor;

			foreach(CDrawnTrace Trace in mTraces) {
				// A trace without events draws nothing but still takes its column, so the traces
				// after it keep their positions.
				if(Trace.Events.Count > 0) {
					EventTableEx tblEvents = new EventTableEx(Trace);
					int nNewHeight = tblEvents.Print(gfx, rcBounds.X, location.Y, tableWidth);
					// Keeps the tallest table's height, so the element is as high as its longest
					// column.
					if(nNewHeight > mnRenderedHeight)
						mnRenderedHeight = nNewHeight;					
				}

				//Advance to the next column
				rcBounds.X += rcBounds.Width + 12;
			}
			return true;
		}

		/// <summary>
		/// At a zoom of 1 or less the window is the whole trace. Otherwise its width is Range /
		/// HZoomFactor, and it is centered on the midpoint between the cursors when their span
		/// fits, or else on the active cursor. It is then clamped to the trace's start and end. For
		/// example, with a range of 10000, a zoom of 4 and cursors at 3000 and 4000, the window is
		/// 2500 wide and runs from 2250 to 4750.
		/// </summary>
		private void CalcHorizRange(out TraceDistance oLeft, out TraceDistance oRight) {
			CDrawnTrace oTrace = moTraceToPrint;
			oLeft = new TraceDistance(oTrace);
			TraceDistance traceStart = new TraceDistance(oTrace);
			TraceDistance traceEnd = new TraceDistance(oTrace) { RawMillimeters = oTrace.Range.RawMillimeters };
			if(moTraceToPrint.HZoomFactor <= 1) {
				oLeft = traceStart;
				oRight = traceEnd;
			}
			else {
				TraceSpan spnZoom = new TraceSpan(oTrace) { RawMillimeters = moTraceToPrint.Range.RawMillimeters / moTraceToPrint.HZoomFactor };
				// Requires at least two cursors.
				TraceSpan spnCursors = moTraceToPrint.Cursors[1].Location - moTraceToPrint.Cursors[0].Location;
				if(spnCursors <= spnZoom) {
					oLeft.RawMillimeters = moTraceToPrint.Cursors[0].Location.RawMillimeters + spnCursors.RawMillimeters / 2 - spnZoom.RawMillimeters / 2;
				}
				else {
					oLeft.RawMillimeters = moTraceToPrint.Cursors.ActiveCursor.Location.RawMillimeters - spnZoom.RawMillimeters / 2;
				}
				if(oLeft < traceStart)
					oLeft = traceStart;
				oRight = oLeft + spnZoom;
				// If the window runs past the end, it is shifted back rather than shrunk: a window
				// from 8800 to 11300 on a 10000 range becomes 7500 to 10000.
				if(oRight > traceEnd) {
					oRight = traceEnd;
					oLeft = oRight - spnZoom;
				}
			}
		}//CalcHorizRange method
	}//OTDREventTableElement class
}
