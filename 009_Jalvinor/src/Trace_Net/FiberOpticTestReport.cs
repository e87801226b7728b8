/*
 * Builds the full single-fiber test report: a pass/fail header, job and comment blocks, fiber
 * settings, an OTDR summary, graph and event table for the primary traces, and an OLTS table when
 * a loss record exists for the fiber. The instance methods render one collection to a printer, a
 * PDF or a preview. The static GenerateBaseReport is also called by FiberOpticThumbnailReport to
 * append one fiber's content to a shared report, so it only adds elements and inserts no page
 * breaks.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR;
using Jalvinor.CF.OPM;
using System.Drawing.Printing;
using Jalvinor.Windows.Otdr;
using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;
using Properties = Jalvinor.Reporting.FiberOpticSummary.Properties;

namespace Trace_Net
{
    public class FiberOpticTestReport
    {
        CTraces mTraces;
        COPMDataReport mOltsData;

        public FiberOpticTestReport(CTraces otdrData, COPMDataReport oltsData)
        {
            mTraces = otdrData;
            mOltsData = oltsData;
        }

        public void Print(PrinterSettings printerSettings)
        {
            VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);

            FiberOpticTestReport.GenerateBaseReport(vertReport, mTraces, mOltsData);

            // Printed without a cover page.
            vertReport.Print();
        }

        public void ExportPDF(string sPath, PrinterSettings printerSettings)
        {
            VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);

            FiberOpticTestReport.GenerateBaseReport(vertReport, mTraces, mOltsData);

            vertReport.ExportPDF(sPath);
        }

        public PrintDocument PrintPreview(PrinterSettings printerSettings)
        {
            VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);

            FiberOpticTestReport.GenerateBaseReport(vertReport, mTraces, mOltsData);

            return vertReport.PrintPreview();
        }

        public static void GenerateBaseReport(VerticalFlowReport vertReport, CTraces traces, COPMDataReport oltsData)
        {
            vertReport.FooterElement = new JalvinorFooterElement();

            List<CDrawnTrace> TraceList = new List<CDrawnTrace>();
            // Starts true and is ANDed with each primary trace's result. The header shows pass
            // only when every primary trace passes, and also when there are none.
            bool bPassFail = true;
            foreach (CDrawnTrace trace in traces)
            {
                // Only primary traces feed the pass/fail result, the OTDR tables and the graph.
                // Traces in other modes are skipped.
                if (trace.TraceMode == TraceModes.Primary)
                {
                    bPassFail &= trace.IsTracePass;
                    TraceList.Add(trace);
                }
            }
            TraceList.Sort(new TraceWavelengthComparer());

            SectionHeaderFlowElement sectionFOTest = new PassFailSectionHeaderElement(Properties.Resources.Print_OpticReport_Header, Constants.BigFont, bPassFail);
            sectionFOTest.FillMode = BackgroundFillMode.SingleColor;
            vertReport.Elements.Add(sectionFOTest);

            vertReport.Elements.Add(new JobInfoSummaryElement(traces));
            // Empty section headers act as spacers around the comment block.
            vertReport.Elements.Add(new SectionHeaderFlowElement(string.Empty, Constants.BigFont));
            vertReport.Elements.Add(new DualTextBlockFlowElement(Properties.Resources.Print_Comment, traces.ActiveTrace.Comment, true));
            vertReport.Elements.Add(new SectionHeaderFlowElement(string.Empty, Constants.BigFont));

            vertReport.Elements.Add(new FiberSummaryElement(traces));

            vertReport.Elements.Add(new SectionHeaderFlowElement(Properties.Resources.Print_OTDR_Header, Constants.BigFont));
            vertReport.Elements.Add(new OTDRSummaryElement(TraceList.ToArray()));

            // Each primary trace is wrapped in its own single-trace collection with index 0
            // active, so the graph gets one collection per trace, in wavelength order.
            CTraces[] tracelist = new CTraces[TraceList.Count];
            for (int i = 0; i < TraceList.Count; i++)
            {
                tracelist[i] = new CTraces();
                tracelist[i].Add(TraceList[i]);
                tracelist[i].ActiveTraceIndex = 0;
            }

            // The active trace must be a CDrawnTrace, or the cast throws.
            vertReport.Elements.Add(new OTDRGraphElement(tracelist, (CDrawnTrace)traces.ActiveTrace));
            vertReport.Elements.Add(new OTDREventTableElement(TraceList.ToArray(), (CDrawnTrace)traces.ActiveTrace));

            try
            {
                int nRecordNumber = 0;
                // The OLTS section is added only when there are records and one matches the active
                // trace's fiber number. If an exception occurs here, the section is left out and
                // the elements already added stay.
                if (oltsData != null && oltsData.Records.Count > 0 && oltsData.Records.GetRecord((int)traces.ActiveTrace.FiberNumber, out nRecordNumber) != null)
                {
                    SectionHeaderFlowElement sectionOLTSTest = new SectionHeaderFlowElement(Properties.Resources.Print_OLTS_Header, Constants.BigFont);
                    OLTSDataTableElement tableDisplay = new OLTSDataTableElement(traces.ActiveTrace, oltsData);
                    VerticalGroupElement group = new VerticalGroupElement(sectionOLTSTest, tableDisplay);
                    vertReport.Elements.Add(group);
                }
            }
            catch { }
        }
    }
}
