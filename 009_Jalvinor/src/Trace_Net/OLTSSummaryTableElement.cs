using System;
using System.Collections.Generic;
using System.Drawing;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.OPM;
using Jalvinor.Reporting;
using Properties = Jalvinor.Reporting.FiberOpticSummary.Properties;

namespace Trace_Net
{
    /// <summary>
    /// A summary table element for viewing the OLTS test summary.
    /// </summary>
    /// <remarks>
    /// This is specifically to be used against the expected size OLTS tests to get a 
    /// more compact visualization of how the test performed.
    /// </remarks>
    /// <intentions>
    /// I intend to make this class as reusable as possible. There seems to be noticable trends 
    /// in the way the fiber optic test results are being shown.
    /// </intentions>
    public class OLTSSummaryTableElement : FixedVerticalFlowElement
    {
        private COPMDataReport mOLTSData;
        int mnStartIndex = 1;
        int mnEndIndex = 1;

        /// <summary>
        /// Constructor for use with a subset of data.
        /// </summary>
        /// <example>
        /// This is useful when there are 144 fiber test results for a 24 fiber test set.
        /// </example>
        /// <param name="oltsData">The OLTS data to display.</param>
        /// <param name="fiberStartIndex">The starting index.</param>
        /// <param name="fiberEndIndex">The ending index.</param>
        public OLTSSummaryTableElement(COPMDataReport oltsData, int fiberStartIndex, int fiberEndIndex)
        {
            mOLTSData = oltsData;
            mnStartIndex = fiberStartIndex;
            mnEndIndex = fiberEndIndex;
        }

        public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
        {
            if (mOLTSData != null)
            {
                string[] Header = new string[4]
                {
                    Properties.Resources.Print_FiberNum,
                    Properties.Resources.Print_OLTS_Header_Wavelength,
                    string.Format(Properties.Resources.Print_OLTS_Header_Loss, mOLTSData.Loc1, mOLTSData.Loc2),
                    string.Format(Properties.Resources.Print_OLTS_Header_Loss, mOLTSData.Loc2, mOLTSData.Loc1)
                };

                List<Array> rows = new List<Array>();
                for (int i = mnStartIndex; i <= mnEndIndex && i < mOLTSData.Records.Count; i++)
                {
                    bool bFirstPass = true;
                    CRecord record = mOLTSData.Records.RecordList[i];
                    
                    if (record != null)
                    {
                        foreach (CLinkedMeasurements linked in record.LinkedMeasurements)
                        {
                            string[] row = new string[4];
                            if (bFirstPass)
                                row[0] = record.FiberNumber.ToString();

                            row[1] = linked.Wavelength.ToString();

                            row[2] = OLTSDataTableElement.FormatDisplayMeasurement(linked.AToZValue);
                            row[3] = OLTSDataTableElement.FormatDisplayMeasurement(linked.ZToAValue);
                            rows.Add(row);
                            bFirstPass = false;
                        }
                    }
                    else//Record was null. (No test was recorded for a specific fiber number)
                    {
                        string[] row = new string[4] { i.ToString(), "---", "---", "---" };
                        rows.Add(row);
                    }
                }

                string[,] resultSet = new string[rows.Count, 4];
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].Length >= 4)
                    {
                        resultSet[i, 0] = ((string[])rows[i])[0];
                        resultSet[i, 1] = ((string[])rows[i])[1];
                        resultSet[i, 2] = ((string[])rows[i])[2];
                        resultSet[i, 3] = ((string[])rows[i])[3];
                    }
                }

                TableEx table = new TableEx(resultSet);
                table.OutputFont = new Font("Arial", 7);
                table.Header = Header;
                table.RightAlignValues = true;

                Rectangle rectPosition = new Rectangle(location.X + 50, location.Y, MaxWidth - 100, 30);
                mnRenderedHeight = table.DrawTable(rectPosition, gfx, TableEx.Modes.FixedWidth);
                if (mnRenderedHeight > MaxHeight && preRender == true)
                    mnRenderedHeight = MaxHeight;
            }
            return true;
        }
    }
}
