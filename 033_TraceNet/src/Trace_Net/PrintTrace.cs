/*
 * Prints one or more OTDR traces through a single PrintDocument. BeginPrint resets the run state,
 * and each PrintPage callback either prints the optional cover page or calls DoPrintActiveTrace to
 * draw one page for the trace at nCurrentTrace. A trace's first page has two header tables, a
 * scaled graph drawn by CalcHorizRange and DrawRange, and the start of its event table. If the
 * table overflows, the resume index and flags are kept in fields and finished on later pages.
 * Print and PrintPreview drive the same document, so state is rebuilt at the start of every run.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Jalvinor;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.Reporting;
using Jalvinor.Windows.Otdr;
using Trace_Net.Properties;
using Orientation = Jalvinor.Windows.Otdr.Orientation;

namespace Trace_Net
{
    public class PrintTrace
    {

        #region Fields (20)

        /// <summary>
        /// Both cable brushes are black at alpha 25 of 255, so the launch and receive regions show
        /// as faint grey shading under the trace.
        /// </summary>
        readonly Brush brushLaunch;
        readonly Brush brushRecieve;
        /// <summary>
        /// BigFont is used only for the title; NormalFont.Height is also the row pitch used to step
        /// past the header tables.
        /// </summary>
        private readonly Font BigFont = new Font("Arial", 18);
        private readonly Font NormalFont = new Font("Arial", 9);
        /// <summary>
        /// Traces in print order, indexed by nCurrentTrace; in group or overlay mode all of them
        /// are drawn on one graph.
        /// </summary>
        readonly CDrawnTrace[] mTraces;
        private readonly PrintDocument moPrintDocument;
        /// <summary>
        /// Index of the trace whose pages are being produced; it advances only after that trace's
        /// event table has finished.
        /// </summary>
        private int nCurrentTrace;

        /// <summary>
        /// Makes the cover print only once per run, as the first page.
        /// </summary>
        private bool mbCoverPrinted;
        /// <summary>
        /// Together with mbMarginalWarning, this is copied out of the EventTable whenever a table
        /// breaks across pages.
        /// </summary>
        private bool mbFailWarning;
        /// <summary>
        /// True while the current trace's event table still has rows left, so the next page prints
        /// only the continuation and not the header and graph.
        /// </summary>
        private bool mbHasToFinishEvents;
        private bool mbMarginalWarning;
        /// <summary>
        /// Passed back into the continuation EventTable; it starts true and is reset to true for
        /// each new trace.
        /// </summary>
        private bool mbRequireEventLeadin = true;
        private bool mbRequiresAttenuationWarning;
        private bool mbRequiresConnectorWarning;
        /// <summary>
        /// When this is null, no cover page is printed and the first page is the first trace.
        /// </summary>
        private CoverPageInfo mCover;
        /// <summary>
        /// Index of the event where the next page's table resumes; 0 means start from the first
        /// event.
        /// </summary>
        private int mnNextEventToPrint;
        /// <summary>
        /// One-based page counter, post-incremented each time a footer is drawn, including on the
        /// cover page.
        /// </summary>
        private int mnPageNumber = 1;
        private bool mbOverlay;
        /// <summary>
        /// When set, every trace is drawn on one graph scaled to the longest range. Only the first
        /// trace's header and event pages are produced, because the page loop stops after it.
        /// </summary>
        private bool mbPrintAsGroup;
        private bool mbSkipEventTables;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// The traces array must hold at least one element, because its first element names the
        /// document.
        /// </summary>
        public PrintTrace(CDrawnTrace[] traces)
        {
            // Both colours are built identically; they are kept separate so each shading can be
            // changed on its own.
            Color c = Color.FromArgb(25, Color.Black);
            Color d = Color.FromArgb(25, Color.Black);
            brushRecieve = new SolidBrush(c);
            brushLaunch = new SolidBrush(d);

            mTraces = traces;
            moPrintDocument = new PrintDocument();
            // The document name, taken from the first trace's ToString, is what the print queue
            // shows.
            moPrintDocument.DocumentName = traces[0].ToString();
            // Both handlers are needed: BeginPrint resets the state and PrintPage draws each page.
            moPrintDocument.PrintPage += document_PrintPage;
            moPrintDocument.BeginPrint += document_BeginPrint;
        }

        /// <summary>
        /// Releases the brushes and detaches the page handler when the object is finalized.
        /// </summary>
        ~PrintTrace()
        {
            brushLaunch.Dispose();
            brushRecieve.Dispose();
            moPrintDocument.PrintPage -= document_PrintPage;
        }

        #endregion Constructors

        #region Properties (5)

        /// <summary>
        /// Current trace for all drawing. It is only valid while nCurrentTrace is below
        /// mTraces.Length.
        /// </summary>
        private CDrawnTrace moTraceToPrint
        {
            get { return mTraces[nCurrentTrace]; }
        }

        /// <summary>
        /// Write-only; setting it makes the next run start with a cover page.
        /// </summary>
        public CoverPageInfo CoverPage
        {
            set { mCover = value; }
        }

        public bool PrintAsGroup
        {
            get { return mbPrintAsGroup; }
            set { mbPrintAsGroup = value; }
        }

        public bool SkipEventTables
        {
            get { return mbSkipEventTables; }
            set { mbSkipEventTables = value; }
        }

        public bool UseOverlay
        {
            get { return mbOverlay; }
            set { mbOverlay = value; }
        }

        #endregion Properties

        #region Methods (8)

        // Public Methods (2) 

        public void Print(PrinterSettings prntSettings)
        {
            // Print raises BeginPrint and then PrintPage until HasMorePages is false. Any failure
            // is shown as a warning and logged instead of being rethrown to the caller.
            try
            {
                moPrintDocument.PrinterSettings = prntSettings;
                moPrintDocument.Print();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.Error_BatchPrint, Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ExceptionHandler.Log(ex);
            }
        }

        public void PrintPreview()
        {
            // The preview dialog renders by running the same document, so BeginPrint resets state
            // just as a real print does.
            var modialPrintPreview = new PrintPreviewDialog { ShowIcon = false, Document = moPrintDocument };
            modialPrintPreview.ShowDialog();
            modialPrintPreview.Dispose();
        }

        // Private Methods (6) 

        private void DoPrintActiveTrace(PrintPageEventArgs e)
        {
            PointF loTop;
            SizeF loMessageSize;

            // The first page of a trace draws the header, settings, graph and the start of the
            // events. A continuation page draws only the filename and the rest of the event table.
            if (!mbHasToFinishEvents)
            {
                // The title goes at the top-left margin and the date is right-aligned: x =
                // MarginBounds.X + Width - text width. For example, X 100, width 650 and text
                // width 150 give x 600, so the date ends at 750.
                loTop = new PointF(e.MarginBounds.X, e.MarginBounds.Y);
                e.Graphics.DrawString(Resources.Print_Title, BigFont, Brushes.Black, loTop);
                loMessageSize = e.Graphics.MeasureString(DateTime.Today.ToLongDateString(), NormalFont);
                e.Graphics.DrawString(DateTime.Today.ToLongDateString(), NormalFont, Brushes.Black,
                    e.MarginBounds.X + (e.MarginBounds.Width - loMessageSize.Width),
                    e.MarginBounds.Y);
                e.Graphics.DrawLine(Pens.Black, e.MarginBounds.X, (e.MarginBounds.Y + BigFont.Height),
                    e.MarginBounds.X + e.MarginBounds.Width, (e.MarginBounds.Y + BigFont.Height));
                // The header table starts one unit below the rule that sits under the title.
                PointF loTableTop = new PointF(e.MarginBounds.X, (e.MarginBounds.Y + BigFont.Height + 1));

                // Six rows of label/value pairs in two column pairs; row 5 fills only its first
                // pair.
                string[,] loHeaderData = new string[6, 4];
                loHeaderData[0, 0] = Resources.Print_FiberNum;
                loHeaderData[0, 1] = moTraceToPrint.FiberNumber.ToString();
                loHeaderData[0, 2] = Resources.Print_TestSite;
                // Free-text values are cut to 40 percent of the printable width, so a 650-wide
                // margin allows 260 units for each value.
                loHeaderData[0, 3] = Utilities.LimitStringLength(moTraceToPrint.NearSite, (int)(e.MarginBounds.Width * 0.4), e.Graphics,
                    NormalFont);
                loHeaderData[1, 0] = Resources.Print_Wavelength;
                loHeaderData[1, 1] = string.Format("{0} {1}", moTraceToPrint.Wavelength, " nm");
                loHeaderData[1, 2] = Resources.Print_FarSite;
                loHeaderData[1, 3] = Utilities.LimitStringLength(moTraceToPrint.FarSite, (int)(e.MarginBounds.Width * 0.4), e.Graphics,
                    NormalFont);
                loHeaderData[2, 0] = Resources.Print_CableID;
                loHeaderData[2, 1] = Utilities.LimitStringLength(moTraceToPrint.CableID, (int)(e.MarginBounds.Width * 0.4), e.Graphics,
                    NormalFont);
                loHeaderData[2, 2] = Resources.Print_OTDRLoc;
                loHeaderData[2, 3] = moTraceToPrint.OTDRLocation;
                loHeaderData[3, 0] = Resources.Print_CableType;
                loHeaderData[3, 1] = Utilities.LimitStringLength(moTraceToPrint.CableType, (int)(e.MarginBounds.Width * 0.4), e.Graphics,
                    NormalFont);
                loHeaderData[3, 2] = Resources.Print_TestedBy;
                loHeaderData[3, 3] = Utilities.LimitStringLength(moTraceToPrint.Operator, (int)(e.MarginBounds.Width * 0.4), e.Graphics,
                    NormalFont);
                loHeaderData[4, 0] = Resources.Print_Company;
                loHeaderData[4, 1] = moTraceToPrint.CompanyName;
                loHeaderData[4, 2] = Resources.Print_Operator2;
                loHeaderData[4, 3] = moTraceToPrint.Operator2;
                loHeaderData[5, 0] = Resources.Print_TestDate;
                loHeaderData[5, 1] = moTraceToPrint.TimeStamp.ToString();

                Table loTable = new Table(loHeaderData);
                loTable.DrawTable(loTableTop, e, Table.Modes.NoLines);

                // The rule below the header table assumes every table row is NormalFont.Height
                // tall: title height + 1 + 6 rows.
                PointF loLineStart = new PointF(e.MarginBounds.X, e.MarginBounds.Y + BigFont.Height + 1 + NormalFont.Height*loHeaderData.GetLength(0));
                PointF loLineEnd = new PointF(e.MarginBounds.X + e.MarginBounds.Width, e.MarginBounds.Y + BigFont.Height + 1 + NormalFont.Height * loHeaderData.GetLength(0));
                e.Graphics.DrawLine(Pens.Black, loLineStart, loLineEnd);

                loLineStart.Y += 1;
                // Print_Filename is a format string. Its own measured width is removed from the
                // space available to the filename before the name is shortened to fit.
                SizeF loFilenameLabelSize = e.Graphics.MeasureString(Resources.Print_Filename, NormalFont);
                string loFilename = Utilities.LimitFilename(moTraceToPrint.Filename, (int)(e.MarginBounds.Width - loFilenameLabelSize.Width), e.Graphics, NormalFont);
                string loFilenameDisplay = string.Format(Resources.Print_Filename, loFilename);
                e.Graphics.DrawString(loFilenameDisplay, NormalFont, Brushes.Black, loLineStart);

                loLineStart.Y += NormalFont.Height;
                // The comment line is formatted first and then trimmed to the full printable
                // width.
                e.Graphics.DrawString(Utilities.LimitStringLength(string.Format(Resources.Print_Comment, moTraceToPrint.Comment),
                    e.MarginBounds.Width, e.Graphics, NormalFont), NormalFont, Brushes.Black, loLineStart);
                loLineStart.Y += NormalFont.Height;
                loLineEnd = loLineStart;
                loLineEnd.X += e.MarginBounds.Width;
                e.Graphics.DrawLine(Pens.Black, loLineStart, loLineEnd);

                // Five rows of three label/value pairs: trace settings, thresholds, then cursor
                // values and losses.
                string[,] loSettingsData = new string[5, 6];
                float loTemp;
                loSettingsData[0, 0] = Resources.Print_Module;
                loSettingsData[0, 1] = moTraceToPrint.MainFrameID;
                loSettingsData[0, 2] = Resources.Print_BackScat;
                loSettingsData[0, 3] = string.Format(Resources.Format_DistAndUnit,
                    moTraceToPrint.BackscatterCoef.ToString("#0.00"), Resources.Unit_dB);
                loSettingsData[0, 4] = Resources.Print_CursorA;
                // Cursor 0 is A and cursor 1 is B; each location is shown with two decimals and
                // the unit abbreviation.
                loTemp = moTraceToPrint.Cursors[0].Location.InCurrentUnits;
                loSettingsData[0, 5] = loTemp.ToString("0.00 ") + moTraceToPrint.Cursors[0].Location.DistanceUnitsAbbrev;

                loSettingsData[1, 0] = Resources.Print_Port;
                // A fiber type other than multimode or singlemode leaves this cell null.
                switch (moTraceToPrint.FiberType)
                {
                    case FiberTypes.Multimode:
                        loSettingsData[1, 1] = Resources.Print_MM;
                        break;
                    case FiberTypes.Singlemode:
                        loSettingsData[1, 1] = Resources.Print_SM;
                        break;
                }
                loSettingsData[1, 2] = Resources.Print_LossThresh;
                loSettingsData[1, 3] = string.Format(Resources.Format_DistAndUnit,
                    moTraceToPrint.LossThreshold.ToString("#0.00"), Resources.Unit_dB);
                loSettingsData[1, 4] = Resources.Print_CursorB;
                loTemp = moTraceToPrint.Cursors[1].Location.InCurrentUnits;
                loSettingsData[1, 5] = loTemp.ToString("0.00 ") + moTraceToPrint.Cursors[1].Location.DistanceUnitsAbbrev;
                // B minus A, so the span is negative when cursor B lies before cursor A.
                TraceSpan loCursorDistanceApart = moTraceToPrint.Cursors[1].Location - moTraceToPrint.Cursors[0].Location;

                loSettingsData[2, 0] = Resources.Print_Range;
                loTemp = moTraceToPrint.Range.InCurrentUnits;
                loSettingsData[2, 1] = loTemp.ToString("0.00 ") + moTraceToPrint.Range.DistanceUnitsAbbrev;
                loSettingsData[2, 2] = Resources.Print_ReflThresh;
                loSettingsData[2, 3] = string.Format(Resources.Format_DistAndUnit,
                    moTraceToPrint.ReflThreshold.ToString("#0.00"), Resources.Unit_dB);
                loSettingsData[2, 4] = Resources.Print_ABDistance;
                // The decimals depend on the span's units. Feet use "#,##0.0##", so 1234.5 ft
                // prints as 1,234.5. Kilofeet and miles allow up to four decimals, metres and
                // kilometres up to two, and any other unit keeps whole numbers.
                string loFormat = "#,##0";
                switch (loCursorDistanceApart.DistanceUnits)
                {
                    case DistanceUnitTypes.Feet:
                        loFormat += ".0##";
                        break;
                    case DistanceUnitTypes.Kilofeet:
                    case DistanceUnitTypes.Miles:
                        loFormat += ".0###";
                        break;
                    case DistanceUnitTypes.Meters:
                    case DistanceUnitTypes.Kilometers:
                        loFormat += ".0#";
                        break;
                }
                loSettingsData[2, 5] = loCursorDistanceApart.ToString(loFormat, true);

                // Both loss calculations receive a CTraces holding every trace, with
                // ActiveTraceIndex pointing at the trace on this page.
                CLSATwoPoint loTest = new CLSATwoPoint();
                CTraces loResults = new CTraces();
                foreach (CDrawnTrace trace in mTraces)
                {
                    int lnIndex = loResults.Add(trace);
                    if (trace == moTraceToPrint)
                    {
                        loResults.ActiveTraceIndex = lnIndex;
                    }
                }
                loTest.Traces = loResults;

                loSettingsData[3, 0] = Resources.Print_PulseWidth;
                loSettingsData[3, 1] = string.Format(Resources.Format_DistAndUnit,
                    moTraceToPrint.PulseWidth, Resources.Unit_Nanosecond);
                loSettingsData[3, 2] = Resources.Print_EndThresh;
                loSettingsData[3, 3] = string.Format(Resources.Format_DistAndUnit,
                    moTraceToPrint.EndThreshold.ToString("#0.00"), Resources.Unit_dB);
                loSettingsData[3, 4] = Resources.Print_ABLoss;
                // A-B loss comes from CLSATwoPoint.CalculateLSALoss over that collection.
                loSettingsData[3, 5] = loTest.CalculateLSALoss().ToString("0.00 dB");

                loSettingsData[4, 0] = Resources.Print_Averages;
                loSettingsData[4, 1] = moTraceToPrint.NumberOfAverages.ToString();
                loSettingsData[4, 2] = Resources.Print_GroupIndex;
                loSettingsData[4, 3] = moTraceToPrint.IOR.ToString("0.0000");

                CLSAFiberAtten loFiberAttenTest = new CLSAFiberAtten
                {
                    Traces = loResults,
                };
                loSettingsData[4, 4] = Resources.Print_ABLossKM;
                var loResult = loFiberAttenTest.CalculateLSALoss();
                // float.CompareTo treats NaN as equal to NaN, so this test finds a NaN result,
                // which a plain == NaN test never would. A NaN result prints as "---".
                if (loResult.CompareTo(float.NaN) == 0)
                    loSettingsData[4, 5] = "---";
                else
                    loSettingsData[4, 5] = loResult.ToString("0.00 dB/km");

                loTable = new Table(loSettingsData);
                loTable.DrawTable(loLineStart, e, Table.Modes.NoLines);

                // The settings table has five rows, but the pointer moves six rows down, leaving
                // one blank row above the graph.
                loLineStart.Y += 6 * NormalFont.Height;
                // The graph is inset 50 units for the dB labels and 20 units down, with a fixed
                // height of 380 printer units. Its right edge lands on the right margin.
                int lnLeft = (int)loLineStart.X + 50;
                int lnTop = (int)loLineStart.Y + 20;
                Rectangle loGraphBounds = new Rectangle(lnLeft, lnTop, e.MarginBounds.Width - 50, 380);

                //Find longest trace length of all traces.
                CDrawnTrace loLongestTrace = moTraceToPrint;
                // In group mode the horizontal scale and vertical offset come from the trace with
                // the largest Range, so every trace fits the same axis.
                if (mbPrintAsGroup)
                {
                    foreach (CDrawnTrace foCurTrace in mTraces)
                    {
                        if (foCurTrace.Range > loLongestTrace.Range)
                            loLongestTrace = foCurTrace;
                    }
                }

                float lfMaxPower = loLongestTrace.FindMaximumPowerLevel(loLongestTrace.GetDataPointArray());
                // This is the maximum power level divided by graph height and then by VZoomFactor.
                // For example, 38000 over 380 with zoom 1 gives 100 per unit.
                float lfMetersPerVertPixel = lfMaxPower / loGraphBounds.Height / loLongestTrace.VZoomFactor;
                // The left edge moves one unit right before the horizontal scale and border are
                // computed.
                loGraphBounds.X += 1;

                float lfMetersPerHorizPixel = loLongestTrace.MetersPerPixel(loGraphBounds);
                TraceDistance loLeft;
                TraceDistance loRight;
                CalcHorizRange(out loLeft, out loRight);
                CDrawing.DrawBorder(e.Graphics, loGraphBounds);

                // The vertical offset comes from the longest trace. The scale is then recomputed
                // from the active trace, and all traces are drawn with that scale and offset.
                int lnOffset = loLongestTrace.CalcVertOffset(loGraphBounds, lfMetersPerVertPixel);
                lfMetersPerVertPixel = moTraceToPrint.FindMaximumPowerLevel(moTraceToPrint.GetDataPointArray()) / loGraphBounds.Height / moTraceToPrint.VZoomFactor;

                // The grid and labels are drawn before any trace so that the traces sit on top of
                // them.
                DrawRange(loGraphBounds, e.Graphics, lfMetersPerHorizPixel, loLeft, loRight, moTraceToPrint);

                // Other traces are drawn first so the active trace and its events are painted over
                // them.
                if (mbPrintAsGroup || mbOverlay)
                {
                    foreach (CDrawnTrace trace in mTraces)
                    {
                        if (trace != moTraceToPrint)
                            trace.Draw(e.Graphics, loGraphBounds, lfMetersPerVertPixel,lfMetersPerHorizPixel, loLeft, lnOffset);
                    }
                }

                moTraceToPrint.Draw(e.Graphics, loGraphBounds, lfMetersPerVertPixel, lfMetersPerHorizPixel, loLeft, lnOffset);
                moTraceToPrint.DrawEvents(e.Graphics, loLeft, loGraphBounds, lfMetersPerHorizPixel);

                // The cursor objects take indices 0 and 1 to match Cursors[0] and Cursors[1]; A is
                // labelled on the left side and B on the right.
                CDrawnCursor loA = new CDrawnCursor(0, e.Graphics);
                loA.Text = "A";
                loA.CursorOrientation = Orientation.Left;
                CDrawnCursor loB = new CDrawnCursor(1, e.Graphics);
                loB.Text = "B";
                loB.CursorOrientation = Orientation.Right;

                // ActiveCursorIndex is passed to both cursors so each can tell whether it is the
                // active one.
                loA.Draw(moTraceToPrint, lfMetersPerHorizPixel, e.Graphics, loGraphBounds, loLeft, moTraceToPrint.Cursors.ActiveCursorIndex);
                loB.Draw(moTraceToPrint, lfMetersPerHorizPixel, e.Graphics, loGraphBounds, loLeft, moTraceToPrint.Cursors.ActiveCursorIndex);

                loLineStart.Y += loGraphBounds.Height;
                // The event table starts 40 units below the graph. It is skipped when there are no
                // events or SkipEventTables is set.
                if ((moTraceToPrint.Events.Count > 0) && (!mbSkipEventTables))
                {
                    EventTable loEventTable = new EventTable(moTraceToPrint) {CurrentEvent = mnNextEventToPrint};
                    // Print returns true when rows remain. The resume index and warning flags are
                    // then saved and the method returns early, so the same trace gets another page
                    // and nCurrentTrace is not advanced.
                    if (loEventTable.Print(e, (int)loLineStart.Y + 40))
                    {
                        mbRequireEventLeadin = loEventTable.DrawEventLeadin;
                        mbRequiresAttenuationWarning = loEventTable.PrintLossBeforeWarning;
                        mbRequiresConnectorWarning = loEventTable.PrintMissingConnector;
                        mbMarginalWarning = loEventTable.PrintWarningMarginal;
                        mbFailWarning = loEventTable.PrintWarningFail;

                        e.HasMorePages = true;
                        mbHasToFinishEvents = true;
                        mnNextEventToPrint = loEventTable.CurrentEvent;
                        return;
                    }
                }
            }
            else
            {
                // A continuation page prints the filename on the top margin, then the table 8
                // units below that text.
                int lnTop = e.MarginBounds.Y;
                loMessageSize = e.Graphics.MeasureString(Resources.Print_Filename, NormalFont);
                string loFilename = Utilities.LimitFilename(moTraceToPrint.Filename,
                    (int)(e.MarginBounds.Width - loMessageSize.Width), e.Graphics, NormalFont);
                string loFilenameDisplay = string.Format(Resources.Print_Filename, loFilename);
                e.Graphics.DrawString(loFilenameDisplay, NormalFont, Brushes.Black, e.MarginBounds.Location);
                lnTop += (int)Math.Ceiling(loMessageSize.Height) + 8;

                // The table restores the saved resume index, the lead-in flag and the attenuation
                // and connector warnings before it prints.
                EventTable loEventTable = new EventTable(moTraceToPrint);
                loEventTable.CurrentEvent = mnNextEventToPrint;
                loEventTable.DrawEventLeadin = mbRequireEventLeadin;
                loEventTable.PrintLossBeforeWarning = mbRequiresAttenuationWarning;
                loEventTable.PrintMissingConnector = mbRequiresConnectorWarning;

                // This is the same overflow handling as on the first page: progress is kept and
                // the next page resumes this trace.
                if (loEventTable.Print(e, lnTop))
                {
                    mbRequireEventLeadin = loEventTable.DrawEventLeadin;
                    e.HasMorePages = true;
                    mbHasToFinishEvents = true;
                    mbRequiresAttenuationWarning = loEventTable.PrintLossBeforeWarning;
                    mbRequiresConnectorWarning = loEventTable.PrintMissingConnector;
                    mbMarginalWarning = loEventTable.PrintWarningMarginal;
                    mbFailWarning = loEventTable.PrintWarningFail;
                    mnNextEventToPrint = loEventTable.CurrentEvent;
                    return;
                }
            }

            // The trace is finished. In group mode no further pages follow, because all traces
            // were already drawn on one graph. Once the index reaches mTraces.Length, HasMorePages
            // stays false and the job ends.
            nCurrentTrace++;
            if ((nCurrentTrace < mTraces.Length) && (!mbPrintAsGroup))
            {
                e.HasMorePages = true;
                // The next trace's event table must start from its first event with fresh flags.
                ResetEventProgress();
            }
        }

        private void PrintPageNumber(PrintPageEventArgs e)
        {
            // Post-increment, so the first page is labelled 1 and the counter is ready for the
            // next page.
            string loPageMessage = string.Format(Resources.Print_PageNumber, mnPageNumber++);
            var loMessageSize = e.Graphics.MeasureString(loPageMessage, NormalFont);
            // The page number is right-aligned 5 units below the bottom margin, in the footer
            // area.
            PointF loPoint = new PointF(e.MarginBounds.Right - loMessageSize.Width, e.MarginBounds.Bottom + 5);

            e.Graphics.DrawString(loPageMessage, NormalFont, Brushes.Black, loPoint);
        }

        private void document_BeginPrint(object sender, PrintEventArgs e)
        {
            // Resetting here lets repeated Print or preview runs start again from the cover and
            // the first trace.
            mnPageNumber = 1;
            mbCoverPrinted = false;
            nCurrentTrace = 0;
            ResetEventProgress();
        }

        /// <summary>A trace's event table starts again from its first event, with the lead-in and no warnings.</summary>
        private void ResetEventProgress()
        {
            mbRequiresAttenuationWarning = false;
            mbRequiresConnectorWarning = false;
            mbHasToFinishEvents = false;
            mnNextEventToPrint = 0;
            mbRequireEventLeadin = true;
        }

        private void document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Printer units are set before anything is drawn, so every coordinate and the fixed
            // 380 graph height are in those units.
            Utilities.UsePrinterUnits(moPrintDocument, e.Graphics);
            if ((mCover != null) && (!mbCoverPrinted))
            {
                // The cover takes a whole page; HasMorePages forces the first trace onto the next
                // page. That page still gets a footer number.
                mCover.PrintCoverPage(e);
                mbCoverPrinted = true;
                e.HasMorePages = true;
            }
            else
                DoPrintActiveTrace(e);

            PrintPageNumber(e);
        }

        private void CalcHorizRange(out TraceDistance oLeft, out TraceDistance oRight)
        {
            // This uses the same longest-trace choice as DoPrintActiveTrace, so the window matches
            // the scale computed there.
            CDrawnTrace loLongestTrace = moTraceToPrint; //if not printAsGroup, then this is the trace that determines
            //what the graph view is.
            if (mbPrintAsGroup)
            {
                foreach (CDrawnTrace foCurTrace in mTraces)
                {
                    if (foCurTrace.Range > loLongestTrace.Range)
                        loLongestTrace = foCurTrace;
                }
            }

            oLeft = new TraceDistance(loLongestTrace);
            // loMinimum is a freshly constructed distance that clamps the left edge; loEnd is the
            // longest trace's range and clamps the right edge.
            TraceDistance loMinimum = new TraceDistance(loLongestTrace);

            TraceDistance loEnd = new TraceDistance(loLongestTrace);
            loEnd.RawMillimeters = loLongestTrace.Range.RawMillimeters;

            /*
            * Horizontal Range Determination
            * . Print zoom is the same as display zoom... determined by cursor/active trace range distance and display
            *   zoom factor. If negative or larger then trace length, then use min/max.
            * . The distance is determined by the active trace, not the first trace in the batch.
            */
            {
                // A horizontal zoom above 1 shows a window of the active range divided by
                // HZoomFactor. For example, 10,000,000 mm at zoom 4 gives a 2,500,000 mm window.
                if (this.moTraceToPrint.HZoomFactor > 1)
                {
                    TraceSpan loDistanceApart = new TraceSpan(loLongestTrace);
                    loDistanceApart.RawMillimeters = moTraceToPrint.Range.RawMillimeters / this.moTraceToPrint.HZoomFactor;
                    TraceSpan loCursorDistanceApart = moTraceToPrint.Cursors[1].Location - moTraceToPrint.Cursors[0].Location;

                    // If the cursors fit, the window is centred between them. With A at 3,000,000
                    // and B at 4,000,000 mm, left = 3,000,000 + 500,000 - 1,250,000 = 2,250,000.
                    // Otherwise the window is centred on the active cursor.
                    if (loCursorDistanceApart <= loDistanceApart)
                        oLeft.RawMillimeters = this.moTraceToPrint.Cursors[0].Location.RawMillimeters +
                                          loCursorDistanceApart.RawMillimeters / 2 - loDistanceApart.RawMillimeters / 2;
                    else
                        oLeft.RawMillimeters = this.moTraceToPrint.Cursors.ActiveCursor.Location.RawMillimeters -
                                          loDistanceApart.RawMillimeters / 2;

                    // The left edge may not start before the minimum.
                    if (oLeft < loMinimum)
                        oLeft = loMinimum;

                    oRight = oLeft + loDistanceApart;

                    // If the window runs past the end, it is shifted left so it ends exactly at
                    // the range end, keeping its width.
                    if (oRight > loEnd)
                    {
                        oRight = loEnd;
                        oLeft = oRight - loDistanceApart;
                    }
                }
                else
                {
                    // Without zoom the whole range of the governing trace is shown.
                    oLeft = loMinimum;
                    oRight = loEnd;
                }
            }
        }

        /// <summary>
        /// Draws the shading, grid lines and axis labels; oTrace is used only to measure the widest
        /// distance label from its Range.
        /// </summary>
        private void DrawRange(Rectangle oBounds, Graphics oGraphics, float fMetersPerPixel, TraceDistance oLeft, TraceDistance oRight, CTrace oTrace)
        {
            // The vertical axis extent is the active trace's maximum power level divided by 1000,
            // and this is the value the dB labels count up to.
            double lfMaxPower = moTraceToPrint.FindMaximumPowerLevel(moTraceToPrint.GetDataPointArray()) / 1000;
            // Points per pixel converts sample offsets, such as the launch offset and event
            // positions, into horizontal units.
            float lfPPP = moTraceToPrint.PointsPerPixel(fMetersPerPixel, oBounds);
            Pen loFaintPen = new Pen(Color.LightGray);
            Pen loFaintDashed = new Pen(Color.LightGray);
            /*
             * Calculating horizontal centimemters per meters, vertical decibels per pixel, and then bestFit values for them.
             */
            float lfCPM = oBounds.Width / (oRight - oLeft).GetInUnits(moTraceToPrint.DistanceUnits);
            double lfDPP = oBounds.Height / lfMaxPower;
            int lnInc = 20;

            // Grid step sizes come from MathEx.CalcStepSize, each for the visible span or the
            // power extent with lnInc 20.
            double lfStepMeter = MathEx.CalcStepSize((oRight - oLeft).GetInUnits(moTraceToPrint.DistanceUnits), lnInc);
            double lfStepDB = MathEx.CalcStepSize(lfMaxPower, lnInc);

            // These are the grid spacings in drawing units: horizontally between distance lines
            // and vertically between dB lines.
            double lfLengthMM = lfStepMeter * lfCPM;
            double lfHeightPixels = lfDPP * lfStepDB;
            Font loFont = new Font("Arial", 8);
            // With vertical zoom the labels and grid lines run symmetrically up and down from the
            // graph's middle.
            bool lbShowLabelsForOffset = moTraceToPrint.VZoomFactor > 1;

            int lnCPM;
            //Draw Launch Cable!

            // Determine mSize of launch cable and draw it if there is one.
            if (moTraceToPrint.UserOffset.Points > 0)
            {
                // Draw the Launch Cable area...
                lnCPM = (int)((moTraceToPrint.UserOffset.Points - oLeft.Points) / lfPPP);

                if (lnCPM > oBounds.Width)
                    lnCPM = oBounds.Width;

                if (lnCPM > 0)
                    oGraphics.FillRectangle(brushLaunch, new Rectangle(oBounds.X, oBounds.Y, lnCPM, oBounds.Height));
            }

            // Draw receive cable...
            if (moTraceToPrint.ReceiveCableLength.InCurrentUnits > 0)
            {
                // Determine receive cable mSize
                CEvent loLastEvent = null;
                int lnEvent;
                if (moTraceToPrint.Events.Count > 0)
                {
                    loLastEvent = moTraceToPrint.Events[moTraceToPrint.Events.Count - 1];
                }
                if (loLastEvent != null)
                {
                    // Determine mLength of cable and locatin to start drawing.
                    lnCPM = (int)(moTraceToPrint.ReceiveCableLength.Points / lfPPP);
                    lnEvent = (int)((loLastEvent.Location.Points - oLeft.Points) / lfPPP) + oBounds.X;

                    if (lnCPM > oBounds.Width)
                        lnCPM = oBounds.Width;

                    // This trims the shading at the right edge; if the start is already past the
                    // right edge, the width goes negative and nothing is drawn.
                    if (lnEvent + lnCPM > oBounds.Right)
                        lnCPM = oBounds.Right - lnEvent;

                    // If the shading starts left of the graph but reaches into it, it is trimmed
                    // to begin at the left edge. A start of X-30 with width 100 becomes start X
                    // with width 70.
                    if ((lnEvent < oBounds.X) && (lnEvent + lnCPM > oBounds.X))
                    {
                        lnCPM -= oBounds.X - lnEvent;
                        lnEvent = oBounds.X;
                    }

                    if (lnCPM > 0)
                        oGraphics.FillRectangle(brushRecieve, new Rectangle(lnEvent, oBounds.Y, lnCPM, oBounds.Height));
                }
            }

            if (moTraceToPrint.VZoomFactor > 1)
            {
                // i = 0 labels the middle line once, and each step adds a label above and a
                // negated label below. With a step of 5 and zoom 2, i = 1 gives "2.50 dB" and
                // "-2.50 dB".
                for (int i = 0; i * lfHeightPixels < (oBounds.Height / 2); i++)
                {
                    float ll = (float)((oBounds.Height / 2) - (i * lfHeightPixels));
                    float lx = (float)(oBounds.Height / 2 + (i * lfHeightPixels));
                    string lDb = ((lfStepDB * i) / moTraceToPrint.VZoomFactor).ToString("0.00") + " dB";
                    SizeF lnn = oGraphics.MeasureString(lDb, loFont);
                    oGraphics.DrawString(lDb, loFont, Brushes.Black,
                        new PointF(oBounds.X - lnn.Width - 4, oBounds.Y + ll - lnn.Height / 2));

                    if (i != 0)
                    {
                        lDb = "-" + lDb;
                        lnn = oGraphics.MeasureString(lDb, loFont);
                        oGraphics.DrawString(lDb, loFont, Brushes.Black,
                            new PointF(oBounds.X - lnn.Width - 4, oBounds.Y + lx - lnn.Height / 2));
                    }
                }
            }
            else
            {
                // Determine all of the vertical lines to draw.
                for (int i = 0; i <= oBounds.Height / lfHeightPixels; i++)
                {
                    string lDb = (lfStepDB * i) + " dB";
                    SizeF lnn = oGraphics.MeasureString(lDb, loFont);
                    oGraphics.DrawString(lDb, loFont, Brushes.Black,
                      new PointF(oBounds.X - lnn.Width, oBounds.Y + (float)(i * lfHeightPixels) - lnn.Height / 2));
                }
            }
            if (lbShowLabelsForOffset)
            {
                // Dashed lines mirror the zoomed labels around the middle, including the middle
                // line itself.
                for (int j = 0; j * lfHeightPixels < (oBounds.Height / 2); j++)
                {
                    float lx = (float)((oBounds.Height / 2) - (j * lfHeightPixels));
                    float ll = (float)(oBounds.Height / 2 + (j * lfHeightPixels));
                    oGraphics.DrawLine(loFaintDashed, (float)oBounds.X, oBounds.Y + lx,
                        oBounds.X + oBounds.Width, oBounds.Y + lx);
                    oGraphics.DrawLine(loFaintDashed, (float)oBounds.X, oBounds.Y + ll,
                       oBounds.X + oBounds.Width, oBounds.Y + ll);
                }
            }
            else
            {
                // Starting at 1 skips the top line, which the border already draws.
                for (int i = 1; i < (oBounds.Height / lfHeightPixels); i++)
                {
                    oGraphics.DrawLine(loFaintDashed, (float)oBounds.X, (float)oBounds.Y + (float)(i * lfHeightPixels),
                        (float)oBounds.X + oBounds.Width, (float)oBounds.Y + (float)(i * lfHeightPixels));
                }
            }
            // Handle Horizontal Lines

            #region Label Meters
            string lnFormat;
            // Smaller distance steps get more decimals; a step of 0.005 uses "0.000" so adjacent
            // labels stay distinct.
            if (lfStepMeter < 0.001)
                lnFormat = "0.0000";
            else if (lfStepMeter < 0.01)
                lnFormat = "0.000";
            else if (lfStepMeter < 0.1)
                lnFormat = "0.00";
            else if (lfStepMeter < 1)
                lnFormat = ",0.0";
            else
                lnFormat = ",0";

            TraceDistance loZeroMeters = new TraceDistance(moTraceToPrint);
            loZeroMeters.SetInUnits(DistanceUnitTypes.Meters, 0);

            // The window's start relative to zero converts a distance into x = X + (value - left)
            // * lfCPM. For example, left 2.25 km, lfCPM 240 and a 3 km tick give X + 180.
            TraceSpan loMetersDiffVertLine = oLeft - loZeroMeters;
            TraceDistance loCenter = new TraceDistance(moTraceToPrint);
            loCenter.SetInUnits(DistanceUnitTypes.Meters, 0);

            // Ticks are anchored at zero when zero is visible; otherwise they start at the
            // window's left edge.
            if (loCenter < oLeft || loCenter > oRight)
            {
                loCenter.InCurrentUnits = oLeft.InCurrentUnits;
            }


            SizeF loLabelWidth;
            loLabelWidth = oGraphics.MeasureString(oTrace.Range.InCurrentUnits.ToString(lnFormat), NormalFont);
            bool lbLabelOffset = false;
            bool lbLabelBad = false;
            // If the widest label is wider than one grid step, the upward loop draws every other
            // label so that labels do not overlap.
            if (loLabelWidth.Width > lfLengthMM)
            {
                lbLabelBad = true;
            }

            // Positive direction
            for (double lfCount = Math.Round(loCenter.InCurrentUnits, 3);
                lfCount >= Math.Round(oLeft.InCurrentUnits, 3) && lfCount <= Math.Round(oRight.InCurrentUnits, 3);
                lfCount += lfStepMeter)
            {
                // The upward loop steps from the anchor to the right edge. Bounds are rounded to
                // three decimals so float drift does not drop the last tick.
                TraceDistance loTemp = new TraceDistance(moTraceToPrint);
                loTemp.SetInUnits(moTraceToPrint.DistanceUnits, (float)lfCount);

                float lfTemp = loTemp.InCurrentUnits;

                string lsMeter = lfTemp.ToString(lnFormat);
                var foLabelSize = oGraphics.MeasureString(lsMeter, NormalFont);
                var loLabelPos = new PointF(
                    oBounds.X - (foLabelSize.Width) / 2 + loTemp.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM -
                    loMetersDiffVertLine.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM,
                    oBounds.Bottom + 5);

                var loLineTop = new PointF(
                    oBounds.X + loTemp.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM -
                    loMetersDiffVertLine.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM,
                    oBounds.Top);

                var loLineBottom = new PointF(
                    oBounds.X + loTemp.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM -
                    loMetersDiffVertLine.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM,
                    oBounds.Bottom);

                // Grid lines must lie strictly inside the graph so they do not overdraw the
                // border; labels may sit on the edges.
                if (loLineTop.X > oBounds.Left && loLineTop.X < oBounds.Right)
                    oGraphics.DrawLine(loFaintPen, loLineTop, loLineBottom);

                if ((loLineTop.X >= oBounds.Left) && (loLineTop.X <= oBounds.Right) && (!lbLabelOffset))
                {
                    oGraphics.DrawString(lsMeter, NormalFont, Brushes.Black, loLabelPos);
                }

                if (lbLabelBad)
                {
                    // The flag flips on every tick only when thinning is needed, so the label on
                    // every second tick is suppressed.
                    lbLabelOffset = !lbLabelOffset;
                }
            }
            // Negative direction
            for (double lfCount = Math.Round(loCenter.InCurrentUnits, 3);
                lfCount >= -Math.Round(moTraceToPrint.UserOffset.InCurrentUnits,3); lfCount -= lfStepMeter)
            {
                // The downward loop runs from the anchor to minus the user offset, so distances
                // inside the launch cable get ticks. The labels here are never thinned.
                TraceDistance loTemp = new TraceDistance(moTraceToPrint);
                loTemp.SetInUnits(moTraceToPrint.DistanceUnits, (float)lfCount);
                // The anchor tick was already drawn by the upward loop and is skipped here.
                if (loTemp != loCenter)
                {
                    string lsMeter = loTemp.InCurrentUnits.ToString(lnFormat);
                    var foLabelSize = oGraphics.MeasureString(lsMeter, NormalFont);
                    var loLabelPos = new PointF(
                        oBounds.X - (foLabelSize.Width) / 2 +
                        loTemp.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM -
                        loMetersDiffVertLine.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM,
                        oBounds.Bottom + 5);

                    var loLineTop = new PointF(
                        oBounds.X + loTemp.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM -
                        loMetersDiffVertLine.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM,
                        oBounds.Top);

                    var loLineBottom = new PointF(
                        oBounds.X + loTemp.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM -
                        loMetersDiffVertLine.GetInUnits(moTraceToPrint.DistanceUnits) * lfCPM,
                        oBounds.Bottom);

                    if (loLineTop.X > oBounds.Left && loLineTop.X < oBounds.Right)
                        oGraphics.DrawLine(loFaintPen, loLineTop, loLineBottom);

                    if ((loLineTop.X >= oBounds.Left) && (loLineTop.X <= oBounds.Right))
                    {
                        oGraphics.DrawString(lsMeter, NormalFont, Brushes.Black, loLabelPos);
                    }
                }
            }
            #endregion
            // Active Range
            oGraphics.DrawString(moTraceToPrint.Range.DistanceUnitsAbbrev, NormalFont, Brushes.Black,
                        new PointF(oBounds.Right + 10, oBounds.Bottom + 5));

            // Only the pens and font created in this method are disposed here; NormalFont and the
            // brushes are fields that outlive the call.
            loFaintPen.Dispose();
            loFaintDashed.Dispose();
            loFont.Dispose();
        }

        #endregion Methods
    }
}
