/*
 * Renders a three-row, six-column table of the active trace's test settings, each row holding
 * label/value pairs: the three thresholds in dB, the module, cable type and port, and the launch
 * and receive cable lengths. An empty collection draws nothing; otherwise the height the table
 * reports becomes the element's rendered height.
 */
using System.Drawing;

namespace Jalvinor.Reporting
{
	public class FiberSummaryElement : FixedVerticalFlowElement
	{
		/// <summary>
		/// The Traces that this element should represent.
		/// </summary>
		private Jalvinor.CF.OTDR.Logic.CTraces mTraces;
		private readonly Font NormalFont = new Font("Arial", 9.0F);

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Traces"></param>
		public FiberSummaryElement(Jalvinor.CF.OTDR.Logic.CTraces Traces)
		{
			mTraces = Traces;
		}

		/// <summary>
		/// Overrides Render so that it renders the information from the object
		/// </summary>
		public override bool Render(Point location, int MaxWidth, int MaxHeight, PdfSharp.Drawing.XGraphics gfx, bool preRender)
		{
			// With no traces nothing is drawn, mnRenderedHeight keeps its earlier value, and
			// Render still returns true.
			if (mTraces.Count > 0)
			{
				// Even columns hold resource labels, and the odd column to the right of each holds
				// its value.
				string[,] TableStrings = new string[3, 6];	// 3x6

				Jalvinor.CF.OTDR.Logic.CTrace Trace = mTraces.ActiveTrace;

				TableStrings[0, 0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_LossThresh;
				// Thresholds get two decimals, so 0.2 becomes "0.20", before the shared format
				// string adds the dB unit.
				TableStrings[0, 1] = string.Format(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Format_DistAndUnit,
					Trace.LossThreshold.ToString("#0.00"), Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Unit_dB);
				TableStrings[0, 2] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Module;
				TableStrings[0, 3] = Trace.MainFrameID;
				TableStrings[0, 4] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_LaunchCable;
				// Cable lengths are shown in the current distance unit, followed by that unit's
				// abbreviation.
				TableStrings[0, 5] = string.Format("{0} {1}", Trace.UserOffset.InCurrentUnits, Trace.UserOffset.DistanceUnitsAbbrev);
				
				TableStrings[1, 0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_ReflThresh;
				TableStrings[1, 1] = string.Format(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Format_DistAndUnit,
					Trace.ReflThreshold.ToString("#0.00"), Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Unit_dB);
				TableStrings[1, 2] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_CableType;
				TableStrings[1, 3] = Trace.CableType;
				TableStrings[1, 4] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_ReceiveCable;
				TableStrings[1, 5] = string.Format("{0} {1}", Trace.ReceiveCableLength.InCurrentUnits, Trace.ReceiveCableLength.DistanceUnitsAbbrev);

				TableStrings[2, 0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_EndThresh;
				TableStrings[2, 1] = string.Format(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Format_DistAndUnit,
					Trace.EndThreshold.ToString("#0.00"), Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Unit_dB);
				TableStrings[2, 2] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Port;
				// Only multimode and singlemode fill the port cell; any other fiber type leaves it
				// null, and the last row has no third pair.
				switch (Trace.FiberType)
				{
					case Jalvinor.CF.TestData.FiberTypes.Multimode:
						TableStrings[2,3] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_MM;
						break;
					case Jalvinor.CF.TestData.FiberTypes.Singlemode:
						TableStrings[2,3] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_SM;
						break;
				}

				TableEx table = new TableEx(TableStrings);
				// The rectangle is built from the previous rendered height, and the value
				// DrawTable returns then replaces it.
				Rectangle tableLocation = new Rectangle(location.X, location.Y, MaxWidth, this.mnRenderedHeight);
				this.mnRenderedHeight = table.DrawTable(tableLocation, gfx, TableEx.Modes.Render);
			}

			return true;
		}

		private static Font BigFont = new Font("Arial", 16.0F, FontStyle.Bold);
	}
}
