/*
 * Builds a multi-page fiber optic report from OTDR traces and optional OLTS loss reports keyed by
 * cable ID, then prints it, exports it to PDF or returns a preview document. Each public entry
 * point creates a fresh VerticalFlowReport and fills it through GenerateBaseReport. That method
 * groups the traces into cables with SortCables, then either lays out compact per-cable thumbnail
 * pages or hands each fiber to FiberOpticTestReport.GenerateBaseReport. Only Print passes the
 * cover page. PDF export always uses the summary layout and preview always uses the per-fiber
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using Jalvinor.CF.OPM;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.Reporting;
using Jalvinor.Reporting.FiberOpticSummary;
using Jalvinor.Windows.Otdr;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Reporting.FiberOpticSummary
{
    public class FiberOpticThumbnailReport
    {
        private CDrawnTrace[] mTraces;
        private Dictionary<string, COPMDataReport> mOltsData;
        private CoverPageInfo mCover;

        /// <summary>
        /// Write-only, and read only by Print, so PDF export and preview carry no cover page.
        /// </summary>
        public CoverPageInfo CoverPage { set { mCover = value; } }

        public FiberOpticThumbnailReport(CDrawnTrace[] otdrData, Dictionary<string, COPMDataReport> oltsData)
        {
            mTraces = otdrData;
            mOltsData = oltsData;
        }

        public void Print(PrinterSettings printerSettings, bool bUseSummary)
        {
            VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);

            GenerateBaseReport(vertReport, bUseSummary);

            vertReport.Print(mCover);
        }

        public void ExportPDF(string sPath, PrinterSettings printerSettings)
        {
            VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);

            GenerateBaseReport(vertReport, true);

            vertReport.ExportPDF(sPath);
        }

        public PrintDocument PrintPreview(PrinterSettings printerSettings)
        {
            VerticalFlowReport vertReport = new VerticalFlowReport(printerSettings);

            GenerateBaseReport(vertReport, false);

            return vertReport.PrintPreview();
        }

        private void GenerateBaseReport(VerticalFlowReport vertReport, bool bUseSummary)
        {
            // Grouping depends on the layout: the per-fiber layout passes true and groups by file
            // name, while the summary layout groups by cable ID and OTDR location.
            CableData[] cables = SortCables(mTraces, mOltsData, !bUseSummary);
            for (int i = 0; i < cables.Length; i++)
            {
                if (bUseSummary)
                {
                    GenerateCableReport(vertReport, cables[i]);
                    // Page breaks separate cables but none follows the last one, so the summary
                    // ends without a trailing blank page.
                    if (i < cables.Length - 1)
                        vertReport.Elements.Add(new PageBreakVerticalFlowElement());//force page break
                }
                else
                {
                    foreach (CTraces traces in cables[i].Fibers)
                    {
                        Trace_Net.FiberOpticTestReport.GenerateBaseReport(vertReport, traces, cables[i].OLTSResults);
                        // In the per-fiber layout every fiber, the last included, is followed by a
                        // page break.
                        vertReport.Elements.Add(new PageBreakVerticalFlowElement());//force page break
                    }
                }
            }
            // Set after all content. FiberOpticTestReport.GenerateBaseReport also assigns this
            // footer, and this later assignment is the one that remains.
            vertReport.FooterElement = new JalvinorFooterElement();
        }

        /// <summary>
        /// Lays out one cable: an info block from the first fiber, OTDR thumbnails three per row,
        /// then OLTS tables in chunks. Fibers must hold at least one entry, since index 0 is read
        /// unconditionally.
        /// </summary>
        private static void GenerateCableReport(VerticalFlowReport vertReport, CableData cblData)
        {
            int nFiberIndex = 0;
            CTraces[] cblTraces = cblData.Fibers;
            if (cblTraces[nFiberIndex] != null)
                vertReport.Elements.Add(new SummaryThumbnailInfoElement(cblTraces[nFiberIndex]));

            while (nFiberIndex < cblTraces.Length)
            {
                // Chunks of three: with 7 fibers the rows hold [0,1,2], [3,4,5] and [6,null,null].
                // The trailing nulls end OTDRExpandedGraphElement's column loops, which leaves
                // those columns blank.
                CTraces[] PageSubset = new CTraces[3];
                for (int i = 0; i < PageSubset.Length && nFiberIndex < cblTraces.Length; i++, nFiberIndex++)
                {
                    PageSubset[i] = cblTraces[nFiberIndex];
                }
                vertReport.Elements.Add(new Trace_Net.OTDRExpandedGraphElement(PageSubset, cblTraces[0].ActiveTrace as CDrawnTrace));
            }

            if (cblData.OLTSResults != null)
            {
                bool bContinued = false;
                // The loop advances nFiberNumber itself, and the ranges are inclusive to match
                // OLTSSummaryTableElement. With 30 records the pages cover 0–12, 13–25 and 26–30,
                // and the table's own i < Count check stops the last page at 29.
                for (int nFiberNumber = 0; nFiberNumber < cblData.OLTSResults.Records.Count; )
                {
                    vertReport.Elements.Add(new PageBreakVerticalFlowElement());//force page break

                    // The first page gets the plain title and later pages get the continued
                    // marker, through bContinued.
                    string strFiberTest = string.Format(Properties.Resources.Print_LossTestSetResults, cblData.Fibers[0].ActiveTrace.CableID, bContinued ? Properties.Resources.Print_LossTestSet_Continued : string.Empty);
                    vertReport.Elements.Add(new SectionHeaderFlowElement(strFiberTest, Constants.BigFont));
                    vertReport.Elements.Add(new OLTSSummaryTableHeaderElement(cblData.OLTSResults, cblData.Fibers[0]));

                    int nEndFiber = nFiberNumber + 12;
                    if (nEndFiber > cblData.OLTSResults.Records.Count)
                        nEndFiber = cblData.OLTSResults.Records.Count;

                    vertReport.Elements.Add(new Trace_Net.OLTSSummaryTableElement(cblData.OLTSResults, nFiberNumber, nEndFiber));

                    nFiberNumber = nEndFiber + 1;
                    bContinued = true;
                }
            }
        }

        /// <summary>
        /// Groups traces by a string key into CableData entries, then attaches the OLTS report
        /// whose key matches each cable's CableID. The output follows the dictionary's enumeration
        /// order.
        /// </summary>
        private static CableData[] SortCables(CDrawnTrace[] otdrResults, Dictionary<string, COPMDataReport> oltsResults, bool bFilterResultsByDirection)
        {
            Dictionary<string, CableData> cables = new Dictionary<string, CableData>();

            foreach (CDrawnTrace trace in otdrResults)
            {
                string name = string.Empty;

                if (bFilterResultsByDirection)
                {
                    name = Path.GetFileNameWithoutExtension(trace.Filename);
                    // Dropping the last two characters of the file name forms the key, so fibers
                    // whose names differ only there share a cable. The name must have at least two
                    // characters.
                    name = name.Remove(name.Length - 2, 2);//Use the cable ID
                }
                else
                    name = trace.CableID + "_" + trace.OTDRLocation;

                CableData currentList;
                if (!cables.TryGetValue(name, out currentList))
                {
                    currentList = new CableData();
                    cables.Add(name, currentList);
                }

                currentList.AddFiber(trace);
            }

            List<CableData> outvalue = new List<CableData>();
            foreach (KeyValuePair<string, CableData> pair in cables)
            {
                // A cable with an empty CableID or no matching key keeps OLTSResults unset, and
                // GenerateCableReport then skips its loss tables.
                if (oltsResults != null && pair.Value.CableID != string.Empty && oltsResults.ContainsKey(pair.Value.CableID))
                    pair.Value.OLTSResults = oltsResults[pair.Value.CableID];

                outvalue.Add(pair.Value);
            }
            return outvalue.ToArray();
        }
    }
}
