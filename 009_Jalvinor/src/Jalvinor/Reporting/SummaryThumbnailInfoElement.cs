/*
 * Renders a four-row, six-column table identifying the active trace: cable ID, module, test sites,
 * date, port, operators, device location, and launch and receive cable lengths, each as a label
 * beside its value. A null or empty collection draws nothing; otherwise the height the table
 * returns becomes the rendered height.
 */
using System.Drawing;

namespace Jalvinor.Reporting
{
	public class SummaryThumbnailInfoElement : FixedVerticalFlowElement
	{
		private Jalvinor.CF.OTDR.Logic.CTraces mTraces;
		private Font mNormFont = new Font("Arial", 9.0F);

		public SummaryThumbnailInfoElement(Jalvinor.CF.OTDR.Logic.CTraces Traces)
		{
			mTraces = Traces;
		}

		public Font NormalFont
		{
			get { return mNormFont; }
			set { mNormFont = value; }
		}

		/// <summary>
		/// Overrides Render so that it renders the information from the object
		/// </summary>
		public override bool Render(Point location, int MaxWidth, int MaxHeight, PdfSharp.Drawing.XGraphics gfx, bool preRender)
		{
			// Unlike the settings table, a null collection is also tolerated here; in both of
			// these cases the old rendered height is kept.
			if ((mTraces != null) && (mTraces.Count > 0))
			{
				string[,] TableStrings = new string[4, 6];	// 4x6

				Jalvinor.CF.OTDR.Logic.CTrace activeTrace = mTraces.ActiveTrace;

				TableStrings[0, 0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_CableID;
				TableStrings[0, 1] = activeTrace.CableID;
				TableStrings[0, 2] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Module;
				TableStrings[0, 3] = activeTrace.MainFrameID;
				TableStrings[0, 4] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_TestSite;
				TableStrings[0, 5] = activeTrace.EndOneSite;

				TableStrings[1, 0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_TestDate;
				TableStrings[1, 1] = activeTrace.TimeStamp.ToString();
				TableStrings[1, 2] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Port;
				// The port text depends on fiber type; any type other than multimode or singlemode
				// leaves this cell null.
				switch (activeTrace.FiberType)
				{
					case Jalvinor.CF.TestData.FiberTypes.Multimode:
						TableStrings[1, 3] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Port_MM;
						break;
					case Jalvinor.CF.TestData.FiberTypes.Singlemode:
						TableStrings[1, 3] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Port_SM;
						break;
				}
				TableStrings[1, 4] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_FarSite;
				TableStrings[1, 5] = activeTrace.EndTwoSite;

				TableStrings[2, 0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_TestedBy;
				TableStrings[2, 1] = activeTrace.Operator;
				TableStrings[2, 2] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_LaunchCable;
				// Lengths use the trace's own formatting, with a pattern asking for thousands
				// separators and at most one decimal.
				TableStrings[2, 3] = activeTrace.UserOffset.ToString("#,##0.#", true);
				// The location label comes from a format string that takes the module ID.
				TableStrings[2, 4] = string.Format(Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Device_Location, activeTrace.MainFrameID);
				TableStrings[2, 5] = activeTrace.OTDRLocation;

				// The last row holds only two pairs, so cells [3,4] and [3,5] stay null.
				TableStrings[3, 0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_Operator2;
				TableStrings[3, 1] = activeTrace.Operator2;
				TableStrings[3, 2] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_ReceiveCable;
				TableStrings[3, 3] = activeTrace.ReceiveCableLength.ToString("#,##0.#", true);

				TableEx table = new TableEx(TableStrings);
				// The rectangle height is the previous rendered height, and the height DrawTable
				// returns replaces it.
				Rectangle tableLocation = new Rectangle(location.X, location.Y, MaxWidth, this.mnRenderedHeight);
				this.mnRenderedHeight = table.DrawTable(tableLocation, gfx, TableEx.Modes.Render);
			}

			return true;
		}
	}
}
