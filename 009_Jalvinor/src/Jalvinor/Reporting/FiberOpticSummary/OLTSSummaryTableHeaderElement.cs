/*
 * Renders a four-row, four-column header table for an OLTS summary page from the active trace of
 * an OTDR trace group. Label cells come from resources and value cells from the trace. Long
 * free-text values (cable ID, near site and far site) are truncated to fit before TableEx draws
 * the table. When the trace group is null or empty, nothing is drawn and the previous rendered
 * height is kept, yet Render still returns true.
 */
using System.Drawing;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;

namespace Jalvinor.Reporting.FiberOpticSummary {
	public class OLTSSummaryTableHeaderElement : FixedVerticalFlowElement {
		private static Font BigFont = new Font("Arial", 16.0f, FontStyle.Bold);

		private COPMDataReport mOLTSData;

		private CTraces mTraces;

		public OLTSSummaryTableHeaderElement(COPMDataReport oltsData, CTraces otdrData) {
			mOLTSData = oltsData;
			mTraces = otdrData;
		}

		public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender) {
			//Create the table for display site info
			if(mTraces != null && mTraces.Count > 0) {
				// Cells are indexed [row, column], and the columns alternate label, value, label,
				// value.
				string[,] sHeaderData = new string[4, 4];	//4 rows of 4 columns
				CTrace oTrace = mTraces.ActiveTrace;

				//Fill each cell with the appropriate text information
				sHeaderData[0, 0] = Properties.Resources.Print_CableID;
				// Truncates to 40% of the available width, measured in the table's font; for
				// example, a MaxWidth of 500 allows 200 pixels.
				sHeaderData[0, 1] = Utilities.LimitStringLength(oTrace.CableID, (int)(MaxWidth * 0.4), gfx, Constants.NormalFont);
				sHeaderData[0, 2] = Properties.Resources.Print_TestSite;
				sHeaderData[0, 3] = Utilities.LimitStringLength(oTrace.EndOneSite, (int)(MaxWidth * 0.4), gfx, Constants.NormalFont);
				sHeaderData[1, 0] = Properties.Resources.Print_TestDate;
				sHeaderData[1, 1] = oTrace.TimeStamp.ToString();
				sHeaderData[1, 2] = Properties.Resources.Print_FarSite;
				sHeaderData[1, 3] = Utilities.LimitStringLength(oTrace.EndTwoSite, (int)(MaxWidth * 0.4), gfx, Constants.NormalFont);
				sHeaderData[2, 0] = Properties.Resources.Print_TestedBy;
				sHeaderData[2, 1] = oTrace.Operator;
				// The label is a format string filled with the module ID, not a fixed resource.
				sHeaderData[2, 2] = string.Format(Properties.Resources.Print_Device_Location, oTrace.ModuleID);
				sHeaderData[2, 3] = oTrace.OTDRLocation;
				sHeaderData[3, 0] = Properties.Resources.Print_Operator2;
				sHeaderData[3, 1] = oTrace.Operator2;
				sHeaderData[3, 2] = Properties.Resources.Print_Company;
				sHeaderData[3, 3] = oTrace.CompanyName;

				//Create the TableEx object
				TableEx tblEx = new TableEx(sHeaderData);
				tblEx.OutputFont = Constants.NormalFont;
				// The height passed in is the previously rendered height; DrawTable's return value
				// then replaces it with the height actually drawn.
				Rectangle rcBounds = new Rectangle(location.X, location.Y, MaxWidth, mnRenderedHeight);
				mnRenderedHeight = tblEx.DrawTable(rcBounds, gfx, TableEx.Modes.PrintColumns);
			}//if
			return true;
		}//Render()

	}//class
}//namespace
