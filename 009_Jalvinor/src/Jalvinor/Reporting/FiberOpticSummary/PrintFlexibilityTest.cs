/*
 * Gives an OTDR trace group and an OLTS report three outputs: a printed report, a PDF file and a
 * preview document. Each output builds a fresh VerticalFlowReport from the given printer settings,
 * passes it through GenerateBaseReport and then produces its output, so the three share no report
 * state between calls.
 */
using System.Drawing.Printing;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.OPM.Logic;

namespace Jalvinor.Reporting.FiberOpticSummary {
	public class PrintFlexibilityTest {
		private CTraces mTraces;

		private COPMDataReport mOltsData;

		public PrintFlexibilityTest(CTraces otdrData, COPMDataReport oltsData) {
			mTraces = otdrData;
			mOltsData = oltsData;
		}

		public void Print(PrinterSettings printerSettings) {
			VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);
			GenerateBaseReport(vertReport);
			vertReport.Print();
		}

		public void ExportPDF(string sPath, PrinterSettings printerSettings) {
			VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);
			GenerateBaseReport(vertReport);
			vertReport.ExportPDF(sPath);
		}

		public PrintDocument PrintPreview(PrinterSettings printerSettings) {
			VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);
			GenerateBaseReport(vertReport);
			// The preview document is handed back to the caller rather than shown here.
			return vertReport.PrintPreview();
		}

		private void GenerateBaseReport(VerticalFlowReport vertReport) {
		}
	}//class
}
