/*
 * Prints the event table of an OTDR trace across as many printed pages as needed. A print-page
 * handler calls Print once per page with the vertical offset where the table should start, and
 * Print returns true while more pages are needed. Each call recomputes the column widths from the
 * margin width, draws the header rows, then draws event rows from the remembered event index until
 * the page bottom is reached. State carries over between calls: the resume index, the flag that
 * limits the title and summary rows to the first page, and footnote flags. The header and rows set
 * those footnote flags, and DrawWarningSection reads them to print the asterisk notes under the
 * last row.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Text;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

using Jalvinor.TRM.TraceView.Properties;

namespace Trace_Net {
    public class EventTable {
        /// <summary>
        /// Drawn with a Wingdings font as the failure marker, both beside failing cell values and
        /// at the start of the footer's failing-value note.
        /// </summary>
        private const char WARN_MARGINAL = (char)'³';
        private const char WARN_FAIL = (char)'l';
        /// <summary>
        /// Column widths as fractions of the printable width, in table order: index,
        /// attenuation/loss-before, source, type, location, reflectance, loss; they add up to 1.0,
        /// so for a 700-pixel margin width the columns are 35, 140, 140, 175, 70, 70 and 70 pixels.
        /// </summary>
        private const float EventIndexColWidth = 0.05f;
        private const float EventBeforeWidth = 0.2f;
        private const float EventSourceWidth = 0.2f;
        /// <summary>
        /// Besides sizing the type column, this 0.25 is reused as a positioning factor: it puts
        /// text at a quarter of the before-column width, and in comment rows at a quarter of the
        /// 40-pixel row height, which is the middle of the upper 20-pixel half.
        /// </summary>
        private const float EventTypeWidth = 0.25f;
        private const float EventLocationWidth = .10f;
        private const float EventReflWidth = .10f;
        private const float EventLossWidth = .10f;

        /// <summary>
        /// Event-type icons are drawn this many pixels to the left of the type column's start, so
        /// they overlap the end of the source column.
        /// </summary>
        private const int mnEventIconOffset = 15;
        /// <summary>
        /// Gap between the pass/marginal/fail icon and the event-type icon to its right.
        /// </summary>
        private const int SPACER = 6;

        private const int SuperScript_Offset = 2;

        private readonly System.Drawing.Font SuperScriptFont = new Font("Arial", 5);

        /// <summary>
        /// When true, the next Print draws the title and link-summary rows and reserves 40 extra
        /// pixels for them; Print clears it after its first page, so it must be set again before
        /// the table is reprinted from the start.
        /// </summary>
        public bool DrawEventLeadin {
            get {
                return mbDrawEventLeadin;
            }
            set {
                mbDrawEventLeadin = value;
            }//set
        }//DrawEventLeadin	

        /// <summary>
        /// Pixel widths derived from the constants above by CreateWidths at the start of every
        /// Print call; both row overloads and CreateHeader read them, so they are only valid after
        /// a Print call has begun.
        /// </summary>
        int mnEventIndexColWidth;
        int mnBeforeAttenWidth;
        int mnEventTypeWidth;
        int mnEventSourceWidth;
        int mnEventLocationWidth;
        int mnEventEventReflWidth;
        int mnEventLossWidth;

        private readonly CTrace mTrace;
        private bool mbDrawEventLeadin = true;

        /// <summary>
        /// Zero-based index of the event that the next Print call starts from; Print moves it
        /// forward as rows are drawn and leaves it on the row that did not fit.
        /// </summary>
        public int CurrentEvent {
            get {
                return mnCurrentEvent;
            }
            set {
                mnCurrentEvent = value;
            }
        }

        /// <summary>
        /// Also forced on by CreateHeader when the trace lacks a launch or receive cable; while on,
        /// header loss values get a "* " prefix and short-spacing values in rows get "**" instead
        /// of "*", matching the footnote order.
        /// </summary>
        public bool PrintMissingConnector {
            get {
                return mbPrintMissingConnectorWarning;
            }
            set {
                mbPrintMissingConnectorWarning = value;
            }
        }

        public bool PrintWarningMarginal {
            get {
                return mbMarginalWarning;
            }
            set {
                mbMarginalWarning = value;
            }
        }

        /// <summary>
        /// Enables the failing-value footnote; the constructor sets it from the trace's pass
        /// thresholds.
        /// </summary>
        public bool PrintWarningFail {
            get {
                return mbFailWarning;
            }
            set {
                mbFailWarning = value;
            }
        }

        /// <summary>
        /// Set to true by the row methods whenever an event lies too close to the one before it;
        /// Print counts it when checking whether the footnotes fit.
        /// </summary>
        public bool PrintLossBeforeWarning {
            get {
                return mbPrintLossBeforeWarning;
            }
            set {
                mbPrintLossBeforeWarning = value;
            }
        }

        bool mbMarginalWarning = true;
        bool mbFailWarning = true;
        int mnCurrentEvent = 0;
        bool mbPrintMissingConnectorWarning = false;
        bool mbPrintLossBeforeWarning = false;

        /// <summary>
        /// Keeps the trace for the whole print job; the same instance must be reused for every
        /// page, because the resume index and flags live here.
        /// </summary>
        public EventTable(CTrace oTrace) {
            this.mTrace = oTrace;
            // The failing-value footnote is shown only when a pass threshold for events or for the
            // link is in use, replacing the field's default of true.
            mbFailWarning = (oTrace.UsePassEventThreshold || oTrace.UsePassLinkThreshold);
        }//constructor

        /// <param name="nOffsetY">Offset of the pre-printed table header</param>
        public bool Print(PrintPageEventArgs e, int nOffsetY) {
            // Only the width of this rectangle matters, because CreateWidths reads nothing else;
            // the columns therefore always span the full margin width.
            Rectangle rectangle = new Rectangle(e.MarginBounds.X, nOffsetY,
                e.MarginBounds.Width, e.MarginBounds.Height - nOffsetY);
            CreateWidths(rectangle);

            // When the requested start already lies below the printable area, nothing is drawn,
            // the event index goes back to zero and another page is requested.
            if (nOffsetY > e.MarginBounds.Bottom) {
                mnCurrentEvent = 0;
                return true;
            }

            // Called while mbDrawEventLeadin still holds its value for this page, so the title and
            // summary rows appear only on the page where the flag is still true.
            CreateHeader(e, nOffsetY);

            // The link-event row (20 pixels) plus the two-row column heading (40 pixels) always
            // take 60 pixels; with the lead-in, the title and summary rows add 40 more. For a
            // start at 100, rows therefore begin at 200 with the lead-in and at 160 without it.
            nOffsetY += 60;

            if (mbDrawEventLeadin) {
                nOffsetY += 40;
            }

            // Cleared after the first drawn header, so continuation pages repeat only the
            // link-event row and the column headings.
            mbDrawEventLeadin = false;

            for (int nIndex = mnCurrentEvent; nIndex < mTrace.Events.Count; nIndex++) {
                CEvent oEvent = mTrace.Events[nIndex];
                // Stored before the fit test so that, when the row does not fit, the next page
                // resumes with this same event rather than skipping it.
                mnCurrentEvent = nIndex;
                // A row with a comment needs 40 pixels and a plain row needs 20. With the bottom
                // at 1000 and the offset at 970, a commented row (1010) forces a new page, while a
                // plain row (990) still fits.
                if (nOffsetY 
                    + (oEvent.Comment == string.Empty ? 20 : 40) > e.MarginBounds.Bottom) {
                        return true;
                }
                // An event with a non-empty comment gets a double-height row; the upper half holds
                // the values and the lower half holds the comment.
                if (oEvent.Comment != string.Empty) {
                    // print a standard line of data, plus a line for the comment
                    Rectangle comRect = new Rectangle(e.MarginBounds.X, nOffsetY, e.MarginBounds.Width, 40);
                    // The display number passed here is one-based; the row methods subtract 1 and
                    // 2 from it to reach the current and previous events in mTrace.Events.
                    PrintEventRow(e, comRect, nIndex + 1, oEvent, true);
                    nOffsetY += 40;
                } else {
                    // print a standard line of data
                    Rectangle oBoundries = new Rectangle(e.MarginBounds.X, nOffsetY, e.MarginBounds.Width, 20);
                    PrintEventRow(e, oBoundries, nIndex + 1, oEvent);
                    nOffsetY += 20;
                }//if/else
            }//for
            // Small gap between the last row and the footnotes.
            nOffsetY += 5;

            Font footerFont = new Font("Arial", 9, FontStyle.Regular);
            // One footer line per enabled footnote. The loss-before flag may have been set by rows
            // on this or an earlier page, so the count reflects every row drawn so far.
            int nLines = 0;
            nLines += mbFailWarning ? 1 : 0;
            nLines += mbPrintLossBeforeWarning ? 1 : 0;
            nLines += mbPrintMissingConnectorWarning ? 1 : 0;
            // If the footnotes would overrun the bottom margin, another page is requested and the
            // footnotes are left for a later call.
            if (nOffsetY + nLines * footerFont.Height > e.MarginBounds.Bottom) {
                mnCurrentEvent = mTrace.Events.Count;
                footerFont.Dispose();
                return true;
            }

            DrawWarningSection(e, footerFont, nOffsetY);
            footerFont.Dispose();

            return false;
        }//Print

        /// <summary>
        /// Draws the footnotes top to bottom in a fixed order: failing-value marker, missing cable
        /// note, short-spacing attenuation note. The star prefix grows by one for each note after
        /// the missing cable note, so the star count of each note matches the prefix that
        /// CreateHeader and the row methods put on the affected values.
        /// </summary>
        private void DrawWarningSection(PrintPageEventArgs e, Font oFont, int nOffsetY) {
            Font oWingdingsFont = new Font("Wingdings", 9);
            try {
                // Star prefix for the first starred note; it becomes "**" once the missing cable
                // note has used "*".
                string strToPrint = "*";
                if (mbFailWarning) {
                    string strFailing = " : Failing value.";
                    // The marker glyph comes from the Wingdings font, and the explanatory text is
                    // drawn in the regular footer font immediately to its right, using the
                    // measured width of the glyph.
                    string strToPrintWFund = ((char)WARN_FAIL).ToString();
                    SizeF sizeWarning = e.Graphics.MeasureString(strToPrintWFund, oWingdingsFont);

                    e.Graphics.DrawString(strToPrintWFund, oWingdingsFont, Brushes.Black,
                        new PointF(e.MarginBounds.X, nOffsetY));
                    e.Graphics.DrawString(strFailing, oFont, Brushes.Black,
                        new PointF(e.MarginBounds.X + sizeWarning.Width, nOffsetY));

                    // Advances by the glyph's measured height so the next note starts on its own
                    // line.
                    nOffsetY += (int)sizeWarning.Height;
                }

                if (mbPrintMissingConnectorWarning) {
                    string strMissing = string.Empty;
                    // Selects the message by which cables are absent: both, launch only, or
                    // receive only. If the flag was turned on from outside while both cables are
                    // present, strMissing stays empty and only the star is printed.
                    if(!mTrace.ReceiveCable && !mTrace.LaunchCable) {
                        strMissing = Resources.Error_Calc_NoLaunchReceive;
                    } else if(!mTrace.LaunchCable) {
                        strMissing = Resources.Error_Calc_NoLaunch;
                    }else if (!mTrace.ReceiveCable) {
                        strMissing = Resources.Error_Calc_NoReceive;
                    }
                    string strAttError = string.Format("{0} {1}", strToPrint, strMissing);
                    SizeF strSize = e.Graphics.MeasureString(strAttError, oFont);
                    e.Graphics.DrawString(strAttError, oFont,
                        Brushes.Black, new PointF(e.MarginBounds.X, nOffsetY));
                    nOffsetY += (int)strSize.Height;
                    // Later notes use one more star, matching the "**" that rows print for short
                    // spacing when the missing cable flag is set.
                    strToPrint += "*";
                }

                // This is the last note, so the offset is not advanced after it.
                if (mbPrintLossBeforeWarning) {
                    string strLossBefore = string.Format("{0} {1}", strToPrint, Resources.Error_AttenuationCalc);
                    SizeF strSize = e.Graphics.MeasureString(strLossBefore, oFont);
                    e.Graphics.DrawString(strLossBefore, oFont,
                        Brushes.Black, new PointF(e.MarginBounds.X, nOffsetY));
                }
            } finally {
                oWingdingsFont.Dispose();
            }
        }

        /// <summary>
        /// Draws the table header starting at nOffsetY. With the lead-in it draws a title row, a
        /// four-part summary row, and a row that combines the "fiber before event" label with the
        /// link-event label; without the lead-in it draws only the link-event row. The two-row
        /// column heading follows in both cases, so the header takes 100 or 60 pixels, matching the
        /// advance made in Print.
        /// </summary>
        private void CreateHeader(PrintPageEventArgs e, int nOffsetY) {
            Font oHeaderFont = new Font("Arial", 9, FontStyle.Regular);
            // Every header row is 20 pixels high, and the column heading box is two rows high.
            int nHeight = 20;

            if (mbDrawEventLeadin) {
                // The title is centered horizontally in the first row; its box is drawn after the
                // offset moves, using the rectangle captured here.
                SizeF sizeTitle = e.Graphics.MeasureString(Resources.Print_EventTable, oHeaderFont);
                e.Graphics.DrawString(Resources.Print_EventTable, oHeaderFont, Brushes.Black,
                    new PointF(e.MarginBounds.X + e.MarginBounds.Width / 2 - sizeTitle.Width / 2,
                    nOffsetY + nHeight / 2 - sizeTitle.Height / 2));

                Rectangle rectFirstLine = new Rectangle(
                    new Point(e.MarginBounds.X, nOffsetY),
                    new Size(e.MarginBounds.Width, nHeight));
                nOffsetY += nHeight;


                e.Graphics.DrawRectangle(Pens.Black, rectFirstLine);

                // The summary row is split into quarters, and each value is centered in its
                // quarter at 0.125, 0.375, 0.625 and 0.875 of the width. For a 700-pixel width,
                // the centers are 87.5, 262.5, 437.5 and 612.5 pixels from the left margin.
                string strNumEvents = string.Format(Resources.Print_NumEvents, mTrace.Events.Count);
                SizeF sizeNumEvents = e.Graphics.MeasureString(strNumEvents, oHeaderFont);
                e.Graphics.DrawString(strNumEvents, oHeaderFont, Brushes.Black,
                    new PointF(
                        e.MarginBounds.X + e.MarginBounds.Width * 0.125f - sizeNumEvents.Width / 2,
                        nOffsetY + nHeight / 2 - sizeNumEvents.Height / 2));

                // Turns the missing cable footnote on for the rest of the job; this runs before
                // any row is drawn, so rows already know whether to use "**".
                if (!mTrace.LaunchCable || !mTrace.ReceiveCable) {
                    mbPrintMissingConnectorWarning = true;
                }


                string strLinkLoss = "--";
                // Equal markers mean no link-loss span is set, so "--" is shown instead of a
                // value.
                if (mTrace.LinkLossMark1 != mTrace.LinkLossMark2) {
                    // The value is stored in thousandths of a dB and is shown with two decimals,
                    // so 3456 prints as "3.46 dB". It is starred when the cable warning applies.
                    strLinkLoss = string.Format(Resources.Print_LossHeader,
                        ((mbPrintMissingConnectorWarning ? "* " : string.Empty) + (mTrace.LinkLoss / 1000f).ToString("0.00 dB")));
                }

                SizeF sizeLinkLoss = e.Graphics.MeasureString(strLinkLoss, oHeaderFont);
                e.Graphics.DrawString(strLinkLoss, oHeaderFont, Brushes.Black,
                    new PointF(
                        e.MarginBounds.X + e.MarginBounds.Width * 0.375f - sizeLinkLoss.Width / 2,
                        nOffsetY + nHeight / 2 - sizeLinkLoss.Height / 2));

                string strLinkORL = "--";
                // Uses the same rule as the link loss: "--" when the two ORL markers coincide,
                // otherwise the value divided by 1000, starred when a cable is missing.
                if (mTrace.LinkORLMark1 != mTrace.LinkORLMark2) {
                    strLinkORL = string.Format(Resources.Print_LinkORL, ((mbPrintMissingConnectorWarning ? "* " : string.Empty) + (mTrace.LinkORL / 1000f).ToString("0.00 dB")));
                }
                SizeF sizeLinkORL = e.Graphics.MeasureString(strLinkORL, oHeaderFont);
                e.Graphics.DrawString(strLinkORL, oHeaderFont, Brushes.Black,
                    new PointF(
                        e.MarginBounds.X + e.MarginBounds.Width * 0.625f - sizeLinkORL.Width / 2,
                        nOffsetY + nHeight / 2 - sizeLinkORL.Height / 2));

                // The link length is converted to the current distance units and printed with one
                // or two decimals, followed by the unit abbreviation.
                string strLinkLength = string.Format(Resources.Print_LinkLength, ((Distance)mTrace.LinkLength).InCurrentUnits.ToString("#0.0#"), ((Distance)mTrace.LinkLength).DistanceUnitsAbbrev);
                SizeF sizeLinkLength = e.Graphics.MeasureString(strLinkLength, oHeaderFont);
                e.Graphics.DrawString(strLinkLength, oHeaderFont, Brushes.Black,
                    new PointF(
                        e.MarginBounds.X + e.MarginBounds.Width * 0.875f - sizeLinkLength.Width / 2,
                        nOffsetY + nHeight / 2 - sizeLinkLength.Height / 2));

                Rectangle rectSecondLine = new Rectangle(
                    new Point(e.MarginBounds.X, nOffsetY),
                    new Size(e.MarginBounds.Width, nHeight));
                e.Graphics.DrawRectangle(Pens.Black, rectSecondLine);
                nOffsetY += nHeight;

                // This label is centered over the attenuation/loss-before column and shares its
                // row with the link-event label drawn after the if block, because the offset is
                // not advanced here.
                string strIDLoss = Resources.Print_FiberBeforeEvent;
                SizeF sizeIDLoss = e.Graphics.MeasureString(strIDLoss, oHeaderFont);
                e.Graphics.DrawString(strIDLoss, oHeaderFont, Brushes.Black,
                    new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth * 0.5f - sizeIDLoss.Width / 2,
                        nOffsetY + nHeight / 2 - sizeIDLoss.Height / 2));

                // Vertical lines bound the before column on this shared row, separating it from
                // the index column and from the link-event span.
                e.Graphics.DrawLine(Pens.Black,
                    new PointF(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY),
                    new Point(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY + nHeight));
                e.Graphics.DrawLine(Pens.Black,
                    new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY),
                    new Point(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY + nHeight));

            }//if
            string strLinkEvent = Resources.Print_LinkEvent;
            SizeF sizeLinkEvent = e.Graphics.MeasureString(strLinkEvent, oHeaderFont);
            // The link-event label is centered over a span as wide as the source, type, location,
            // reflectance and loss columns together, measured from the end of the before column.
            int nOffset = (int)((mnEventSourceWidth + mnEventTypeWidth + mnEventLocationWidth + mnEventEventReflWidth + mnEventLossWidth) / 2 - sizeLinkEvent.Width / 2);
            e.Graphics.DrawString(strLinkEvent, oHeaderFont, Brushes.Black,
                new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth + nOffset,
                    nOffsetY + nHeight / 2 - sizeLinkEvent.Height / 2));

            // On continuation pages this is the first header row.
            Rectangle rectThirdLine = new Rectangle(
               new Point(e.MarginBounds.X, nOffsetY),
               new Size(e.MarginBounds.Width, nHeight));
            e.Graphics.DrawRectangle(Pens.Black, rectThirdLine);
            nOffsetY += nHeight;

            // These separators run down through both rows of the column heading box drawn next.
            e.Graphics.DrawLine(Pens.Black,
                new PointF(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY),
                new Point(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY + nHeight * 2));
            e.Graphics.DrawLine(Pens.Black,
                new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY),
                new Point(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY + nHeight * 2));

            Rectangle rectHeader = new Rectangle(
                new Point(e.MarginBounds.X, nOffsetY),
                new Size(e.MarginBounds.Width, nHeight * 2));
            e.Graphics.DrawRectangle(Pens.Black, rectHeader);

            // nOriginalLeft walks left to right across the columns; each heading is centered in
            // its column before the walker moves past that column.
            int nOriginalLeft = rectThirdLine.X;
            SizeF sizeIndex = e.Graphics.MeasureString(Resources.Print_Num, oHeaderFont);
            e.Graphics.DrawString(Resources.Print_Num, oHeaderFont, Brushes.Black,
                new PointF(
                    (rectHeader.X + mnEventIndexColWidth / 2 - sizeIndex.Width / 2),
                    nOffsetY + rectHeader.Height / 2 - sizeIndex.Height / 2));
            nOriginalLeft += mnEventIndexColWidth;

            SizeF sizeAttenuation = e.Graphics.MeasureString(Resources.Print_Attenuation, oHeaderFont);
            // The before column holds two headings: attenuation centered at a quarter of its
            // width, and loss-before at three quarters. For a 140-pixel column starting at 35,
            // they land at 70 and 140, where the rows put the attenuation coefficient and the
            // lead-in loss.
            e.Graphics.DrawString(Resources.Print_Attenuation, oHeaderFont, Brushes.Black,
                new PointF(nOriginalLeft + mnBeforeAttenWidth * EventTypeWidth - sizeAttenuation.Width / 2,
                    nOffsetY + rectHeader.Height / 2 - sizeAttenuation.Height / 2));
            // Moves only half the before column, so the next heading, placed at another quarter,
            // lands at the three-quarter point.
            nOriginalLeft += (int)(mnBeforeAttenWidth * 0.5f);

            SizeF sizeLossBefore = e.Graphics.MeasureString(Resources.Print_LossBefore, oHeaderFont);
            e.Graphics.DrawString(Resources.Print_LossBefore, oHeaderFont, Brushes.Black,
                new PointF(nOriginalLeft + mnBeforeAttenWidth * EventTypeWidth - sizeLossBefore.Width / 2,
                    nOffsetY + rectHeader.Height / 2 - sizeLossBefore.Height / 2));
            nOriginalLeft += (int)(mnBeforeAttenWidth * 0.5f);

            SizeF sizeSource = e.Graphics.MeasureString(Resources.Print_Source, oHeaderFont);
            e.Graphics.DrawString(Resources.Print_Source, oHeaderFont, Brushes.Black,
                new PointF(nOriginalLeft + mnEventSourceWidth / 2 - sizeSource.Width / 2,
                    nOffsetY + rectHeader.Height / 2 - sizeSource.Height / 2));
            nOriginalLeft += mnEventSourceWidth;

            SizeF sizeType = e.Graphics.MeasureString(Resources.Print_Type, oHeaderFont);
            e.Graphics.DrawString(Resources.Print_Type, oHeaderFont, Brushes.Black,
                new PointF(nOriginalLeft + mnEventTypeWidth / 2 - sizeType.Width / 2,
                    nOffsetY + rectHeader.Height / 2 - sizeType.Height / 2));
            nOriginalLeft += mnEventTypeWidth;
            
            // The location heading is formatted with the trace's distance units, and the same
            // formatted string is both measured and drawn.
            SizeF sizeLocation = e.Graphics.MeasureString(
                string.Format(Resources.Print_Location, mTrace.DistanceUnits),
                oHeaderFont);
            e.Graphics.DrawString(string.Format(Resources.Print_Location, mTrace.DistanceUnits),
                oHeaderFont, Brushes.Black,
                new PointF(nOriginalLeft + mnEventLocationWidth / 2 - sizeLocation.Width / 2,
                    nOffsetY + rectHeader.Height / 2 - sizeLocation.Height / 2));
            nOriginalLeft += mnEventLocationWidth;

            SizeF sizeRefl = e.Graphics.MeasureString(Resources.Print_Reflectance, oHeaderFont);
            e.Graphics.DrawString(Resources.Print_Reflectance, oHeaderFont, Brushes.Black,
                new PointF(nOriginalLeft + mnEventEventReflWidth / 2 - sizeRefl.Width / 2,
                    nOffsetY + rectHeader.Height / 2 - sizeRefl.Height / 2));
            nOriginalLeft += mnEventEventReflWidth;

            SizeF sizeLoss = e.Graphics.MeasureString(Resources.Print_Loss, oHeaderFont);
            e.Graphics.DrawString(Resources.Print_Loss, oHeaderFont, Brushes.Black,
                new PointF(nOriginalLeft + mnEventLossWidth / 2 - sizeLoss.Width / 2,
                    nOffsetY + rectHeader.Height / 2 - sizeLoss.Height / 2));
            nOriginalLeft += mnEventLossWidth;
            oHeaderFont.Dispose();
        }

 

        /// <summary>
        /// Truncating each width to an int can leave a few pixels unused at the right edge; the
        /// loss column and the row borders still end at the margin, because rows use
        /// oBoundries.Right for their outer edges.
        /// </summary>
        private void CreateWidths(Rectangle rectangle) {
            mnEventIndexColWidth = (int)(EventIndexColWidth * rectangle.Width);
            mnBeforeAttenWidth = (int)(EventBeforeWidth * rectangle.Width);
            mnEventTypeWidth = (int)(EventTypeWidth * rectangle.Width);
            mnEventSourceWidth = (int)(EventSourceWidth * rectangle.Width);
            mnEventLocationWidth = (int)(EventLocationWidth * rectangle.Width);
            mnEventEventReflWidth = (int)(EventReflWidth * rectangle.Width);
            mnEventLossWidth = (int)(EventLossWidth * rectangle.Width);
        }//CreateWidths

        /// <summary>
        /// Returns an icon only when pass or marginal event thresholds are enabled on the event's
        /// trace. Fail in either loss or reflectance outranks marginal, and marginal outranks pass;
        /// null means no icon, and the rows skip drawing it.
        /// </summary>
        private static Bitmap FindThresholdBitmap(Jalvinor.CF.OTDR.Logic.CEvent oEvent) {
            if (oEvent.Trace.UsePassEventThreshold || oEvent.Trace.UseMarginalEventThreshold) {
                if (oEvent.LossThresholdState == ThresholdStates.Fail || oEvent.ReflThresholdState == ThresholdStates.Fail) {
                    return Jalvinor.TRM.TraceView.Properties.Resources.Trace_Print_Fail;
                } else if (oEvent.LossThresholdState == ThresholdStates.Marginal || oEvent.ReflThresholdState == ThresholdStates.Marginal) {
                    return Jalvinor.TRM.TraceView.Properties.Resources.Trace_Print_Marginal;
                } else if (oEvent.LossThresholdState == ThresholdStates.Pass || oEvent.ReflThresholdState == ThresholdStates.Pass) {
                    return Jalvinor.TRM.TraceView.Properties.Resources.Trace_Print_Pass;
                } else {
                    return null;
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// The order of the tests decides the icon. Span and the TR types come first; then start
        /// and end, matched by type or by the exact comment "Link End" or "Link Start"; then
        /// multiple, reflective single, gainer, and non-reflective as the fallback. This method
        /// never returns null.
        /// </summary>
        private static Bitmap FindEventIcon(Jalvinor.CF.OTDR.Logic.CEvent oEvent) {

            if (oEvent.IsSpan) {
                return Jalvinor.TRM.TraceView.Properties.Resources.EISpan;
            } else if (oEvent.TRType == TREventType.RLightOff) {
                return Jalvinor.TRM.TraceView.Properties.Resources.EITRend;
            } else if (oEvent.TRType == TREventType.RMarker) {
                return Jalvinor.TRM.TraceView.Properties.Resources.EITRmarker;
            } else if (oEvent.Type == EventTypes.PointEnd || oEvent.Comment == "Link End") {
                return Jalvinor.TRM.TraceView.Properties.Resources.EIEnd;
            } else if (oEvent.Type == EventTypes.PointStart || oEvent.Comment == "Link Start") {
                return Jalvinor.TRM.TraceView.Properties.Resources.EIStart;
            } else if (oEvent.Type == EventTypes.Multiple) {
                return Jalvinor.TRM.TraceView.Properties.Resources.EIMultiple;
            } else if (oEvent.Type == EventTypes.Single && oEvent.IsReflective) {
                return Jalvinor.TRM.TraceView.Properties.Resources.EISingleRef;
            } else if (oEvent.IsGainer) {
                return Jalvinor.TRM.TraceView.Properties.Resources.EIGainer;
            } else {
                return Jalvinor.TRM.TraceView.Properties.Resources.EINonRef;
            }
        }

        /// <summary>
        /// Draws a 40-pixel row for an event with a comment. The values sit in the upper half,
        /// centered at a quarter of the height, and the comment, truncated to fit, sits in the
        /// lower half. A horizontal line separates the two halves from the index column to the
        /// right edge. Unlike the plain overload, this one always prints the reflectance and loss
        /// numbers.
        /// </summary>
        public void PrintEventRow(PrintPageEventArgs e, Rectangle oBoundries, int nIndex, CEvent oEvent, bool bComment) {
            Font oFont = new Font("Arial", 9, FontStyle.Regular);
            //ID
            string strIndex = nIndex.ToString();
            //Loss Before
            string strLossBefore = string.Empty;

            string strLeadInLoss = "--";
            // A positive attenuation coefficient is shown in dB with two decimals (350 prints as
            // "0.35"); zero or negative shows "--".
            if (oEvent.AttenuationCoef > 0) {
                // nIndex is one-based, so Events[nIndex - 1] is this event and Events[nIndex - 2]
                // is the one before it; for display number 3, the spacing between events 2 and 3
                // is tested against the minimum distance for the trace's wavelength and fiber
                // type.
                if (nIndex > 1) {
                    if ((Distance)(mTrace.Events[nIndex - 1].Location - mTrace.Events[nIndex - 2].Location) <
                        General.GetMinimumDistance(mTrace.Wavelength, mTrace.FiberType)) {
                        mbPrintLossBeforeWarning = true;
                        strLossBefore = (mbPrintMissingConnectorWarning ? "**" : "*");
                    }//if
                } else {
                    // The first event has no predecessor, so its own location, measured from the
                    // trace start, is tested instead.
                    if ((Distance)mTrace.Events[nIndex - 1].Location <
                    General.GetMinimumDistance(mTrace.Wavelength, mTrace.FiberType)) {
                        // Too short a span gets a star prefix ("*0.35", or "**0.35" when the cable
                        // footnote takes the first star) and turns on the matching footnote.
                        mbPrintLossBeforeWarning = true;
                        strLossBefore = (mbPrintMissingConnectorWarning ? "**" : "*");
                    }//if
                }
                strLossBefore += (oEvent.AttenuationCoef / 1000f).ToString("0.00");
            } else {
                strLossBefore = "--";
            }
            // A lead-in loss of exactly zero keeps the "--" placeholder.
            if (oEvent.LeadinLoss != 0) {
                strLeadInLoss = oEvent.LeadinLoss.ToString("0.00");
            }

            int nOffsetX = oBoundries.X;
            string strTypeTR = string.Empty;
            Bitmap bitmapTestResults = FindThresholdBitmap(oEvent);
            Bitmap bitmapType = FindEventIcon(oEvent);
            // The chosen resource is later used as a composite format string, with the reflective
            // or non-reflective text as argument {0}; an unlisted type leaves it empty, so no type
            // text is printed.
            switch (oEvent.Type) {
                case EventTypes.TwoPoint:
                    strTypeTR = Resources.Event_TwoPoint;
                    break;
                case EventTypes.Single:
                    strTypeTR = Resources.Event_Single;
                    break;
                case EventTypes.Multiple:
                    strTypeTR = Resources.Event_Multiple;
                    break;
                case EventTypes.PointStart:
                    strTypeTR = Resources.Event_Start;
                    break;
                case EventTypes.PointEnd:
                    strTypeTR = Resources.Event_End;
                    break;
                default:
                    break;
            }

            string strType;
            if (oEvent.IsReflective) {
                strType = Resources.Event_Reflective;
            } else {
                strType = Resources.Event_NonReflective;
            }

            // The location is converted to the current distance units and shown with two decimals.
            string strLocation = ((Distance)oEvent.Location).InCurrentUnits.ToString("0.00");
            string strRefl = oEvent.Reflectance.ToString("0.00");
            string strLoss = oEvent.Loss.ToString("0.00");

            string strSource;
            if (oEvent.SoftwareCreated) {
                strSource = Resources.Print_SourceAuto;
            } else {
                strSource = Resources.Print_SourceManual;
            }


            //Columns
            Point ptTop = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
            // The index separator runs the full row height, so the number cell spans both the
            // value and comment halves.
            Point ptBottom = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);
            e.Graphics.DrawLine(Pens.Black, ptTop, ptBottom);

            //draw the comment string in the lower half of the row
            Rectangle rectComment = new Rectangle(new Point(nOffsetX + mnEventIndexColWidth + 5, oBoundries.Y + oBoundries.Height / 2),
                new Size(oBoundries.Width - mnEventIndexColWidth, oBoundries.Height / 2));
            //truncate the comment to make it fit in the allowed field
            StringBuilder strCommentToPrint = new StringBuilder();
            strCommentToPrint.Append(oEvent.Comment);
            bool bTruncated = false;
            SizeF sizeComment = e.Graphics.MeasureString(strCommentToPrint.ToString(), oFont);
            // Drops one character at a time until the comment, as measured, fits in the comment
            // cell less 10 pixels; an ellipsis is then appended, which may extend slightly past
            // that limit.
            while (sizeComment.Width > rectComment.Width - 10) {
                //remove the last character
                strCommentToPrint.Remove(strCommentToPrint.Length - 1, 1);
                sizeComment = e.Graphics.MeasureString(strCommentToPrint.ToString(), oFont);
                bTruncated = true;
            }
            if (bTruncated) {
                strCommentToPrint.Append("...");
            }//if
            string strFinalCommentToPrint = strCommentToPrint.ToString();
            sizeComment = e.Graphics.MeasureString(strFinalCommentToPrint, oFont);
            e.Graphics.DrawString(strFinalCommentToPrint, oFont, Brushes.Black,
                new PointF(rectComment.X,
                    rectComment.Y + rectComment.Height / 2 - sizeComment.Height / 2));

            SizeF sizeIndex = e.Graphics.MeasureString(strIndex, oFont);
            e.Graphics.DrawString(strIndex, oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventIndexColWidth / 2 - sizeIndex.Width / 2,
                    oBoundries.Y + oBoundries.Height / 2 - sizeIndex.Height / 2));
            nOffsetX += mnEventIndexColWidth;

            // The before cell covers only the upper half, so its right border stops at the middle
            // of the row and the comment runs across beneath it.
            Rectangle rectBefore = new Rectangle(
                oBoundries.X + mnEventIndexColWidth, oBoundries.Y,
                mnBeforeAttenWidth, oBoundries.Height / 2);
            e.Graphics.DrawLine(Pens.Black,
                new Point(rectBefore.Right, rectBefore.Y),
                new Point(rectBefore.Right, rectBefore.Bottom));

            SizeF sizeBefore = e.Graphics.MeasureString(strLossBefore, oFont);
            // The attenuation coefficient sits at a quarter of the before cell and the lead-in
            // loss at three quarters, under the two headings drawn by CreateHeader.
            e.Graphics.DrawString(strLossBefore, oFont, Brushes.Black,
                new PointF(rectBefore.X + rectBefore.Width * EventTypeWidth - sizeBefore.Width / 2,
                    rectBefore.Y + rectBefore.Height / 2 - sizeBefore.Height / 2));

            SizeF sizeLeadIn = e.Graphics.MeasureString(strLeadInLoss, oFont);
            e.Graphics.DrawString(strLeadInLoss, oFont, Brushes.Black,
                new PointF(rectBefore.X + rectBefore.Width * 0.75f - sizeLeadIn.Width / 2,
                    rectBefore.Y + rectBefore.Height / 2 - sizeLeadIn.Height / 2));
            nOffsetX += mnBeforeAttenWidth;

            SizeF sizeSource = e.Graphics.MeasureString(strSource, oFont);
            // In a 40-pixel row, Height * 0.25 gives 10, which centers text vertically in the
            // upper 20-pixel half.
            e.Graphics.DrawString(strSource, oFont, Brushes.Black,
                new PointF(
                    nOffsetX + mnEventSourceWidth / 2 - sizeSource.Width / 2,
                    oBoundries.Y + oBoundries.Height * EventTypeWidth - sizeSource.Height / 2));
            nOffsetX += mnEventSourceWidth;

            SizeF sizeType = e.Graphics.MeasureString(string.Format(strTypeTR, strType), oFont);
            //Draw image first so we can tell how wide it is for shifting over
            if (bitmapTestResults != null) {
                // The threshold icon is placed left of the event icon, with its right edge SPACER
                // pixels before the event icon's left edge.
                e.Graphics.DrawImage(bitmapTestResults,
                new PointF(nOffsetX - SPACER - mnEventIconOffset - bitmapTestResults.Width,
                    oBoundries.Y + oBoundries.Height * EventTypeWidth - (bitmapTestResults.Height / 2)));
            }
            // The event icon starts mnEventIconOffset pixels before the type column, so it
            // overlaps the end of the source column.
            e.Graphics.DrawImage(bitmapType,
                new PointF(nOffsetX - mnEventIconOffset,
                    oBoundries.Y + oBoundries.Height * EventTypeWidth - (bitmapType.Height / 2)));
            e.Graphics.DrawString(string.Format(strTypeTR, strType), oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventTypeWidth / 2 - sizeType.Width / 2,
                    oBoundries.Y + oBoundries.Height * EventTypeWidth - sizeType.Height / 2));
            nOffsetX += mnEventTypeWidth;

            SizeF sizeLocation = e.Graphics.MeasureString(strLocation, oFont);
            e.Graphics.DrawString(strLocation, oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventLocationWidth / 2 - sizeLocation.Width / 2,
                    oBoundries.Y + oBoundries.Height * EventTypeWidth - sizeLocation.Height / 2));
            nOffsetX += mnEventLocationWidth;

            SizeF sizeRefl = e.Graphics.MeasureString(strRefl, oFont);
            // Cell shading is used only on color pages: white by default, pink when reflectance
            // fails. With X at 0 and the widths for a 700-pixel table, the reflectance column
            // starts at 560, and the fill covers x 570 to 629 and the top 20 pixels of the row.
            if (e.PageSettings.Color) {
                Brush brushFont = System.Drawing.Brushes.White;
                switch (oEvent.ReflThresholdState) {
                    case ThresholdStates.Fail:
                        brushFont = System.Drawing.Brushes.Pink;
                        break;
                    case ThresholdStates.Pass:
                        break;
                    case ThresholdStates.Marginal:
                        break;
                    case ThresholdStates.NoThreshold:
                        break;
                }
                e.Graphics.FillRectangle(brushFont, nOffsetX + 10, oBoundries.Y + 1,
                    oBoundries.Right - mnEventEventReflWidth - nOffsetX - 11, 20);
            }

            e.Graphics.DrawString(strRefl, oFont, Brushes.Black,
            new PointF(nOffsetX + mnEventEventReflWidth / 2 - sizeRefl.Width / 2,
                oBoundries.Y + oBoundries.Height * EventTypeWidth - sizeRefl.Height / 2));
            // The failure glyph is drawn right after the centered reflectance text, since its x is
            // the text's left edge plus its measured width.
            if (oEvent.IsReflFail) {
                using (Font oWingdingsFont = new Font("Wingdings", 9)) {
                    e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingsFont, Brushes.Black,
                        new PointF(sizeRefl.Width + nOffsetX + mnEventEventReflWidth / 2 - sizeRefl.Width / 2,
                            oBoundries.Y + oBoundries.Height * EventTypeWidth - sizeRefl.Height / 2));
                }
            }

            nOffsetX += mnEventEventReflWidth;
            SizeF sizeLoss = e.Graphics.MeasureString(strLoss, oFont);
            if (e.PageSettings.Color) {
                Brush brushFont = System.Drawing.Brushes.White;
                switch (oEvent.LossThresholdState) {
                    case ThresholdStates.Fail:
                        brushFont = System.Drawing.Brushes.Pink;
                        break;
                    case ThresholdStates.Pass:
                        break;
                    case ThresholdStates.Marginal:
                        break;
                    case ThresholdStates.NoThreshold:
                        break;
                }
                // Loss shading runs from 16 pixels into the loss column to the row's right edge;
                // with the loss column starting at 630 in a 700-pixel table, that is x 646 to 700.
                e.Graphics.FillRectangle(brushFont, nOffsetX + 16, oBoundries.Y + 1,
                    oBoundries.Right - nOffsetX - 16, 20);
            }
            // Loss text is right-aligned 20 pixels before the end of the loss column; for a
            // 70-pixel column starting at 630, its right edge is at 680.
            e.Graphics.DrawString(strLoss, oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventLossWidth - sizeLoss.Width - 20,
                    oBoundries.Y + oBoundries.Height * EventTypeWidth - sizeLoss.Height / 2));
            if (oEvent.IsLossFail) {
                using (Font oWingdingsFont = new Font("Wingdings", 9)) {
                    e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingsFont, Brushes.Black,
                        new PointF(
                            nOffsetX + mnEventLossWidth - 20,
                            oBoundries.Y + oBoundries.Height * EventTypeWidth - sizeLoss.Height / 2));
                }
            }

            // This line divides the value half from the comment half across every column after the
            // index cell.
            Point ptCommentCellLeft = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height / 2);
            Point ptCommentCellRight = new Point(oBoundries.Right, oBoundries.Y + oBoundries.Height / 2);
            e.Graphics.DrawLine(Pens.Black, ptCommentCellLeft, ptCommentCellRight);
            e.Graphics.DrawRectangle(Pens.Black, oBoundries);
            oFont.Dispose();
        }

        /// <summary>
        /// Draws a plain 20-pixel row with all values centered vertically. The loss-before starring
        /// follows the same rule as the comment overload, including setting the footnote flag, but
        /// here reflectance shows "--" for non-reflective events and loss shows "--" for end
        /// events.
        /// </summary>
        public void PrintEventRow(PrintPageEventArgs e, Rectangle oBoundries, int nIndex, CEvent oEvent) {
            Font oFont = new Font("Arial", 9, FontStyle.Regular);

            int nOffsetX = oBoundries.X;
            string strIndex = nIndex.ToString();
            
            string strLossBefore = string.Empty;

            string strLeadInLoss = "--";
            if (oEvent.AttenuationCoef > 0) {
                if (nIndex > 1) {
                    if ((Distance)(mTrace.Events[nIndex - 1].Location - mTrace.Events[nIndex - 2].Location) <
                        General.GetMinimumDistance(mTrace.Wavelength, mTrace.FiberType)) {
                        mbPrintLossBeforeWarning = true;
                        strLossBefore = (mbPrintMissingConnectorWarning ? "**" : "*");
                    }//if
                } else {
                    if ((Distance)mTrace.Events[nIndex - 1].Location <
                    General.GetMinimumDistance(mTrace.Wavelength, mTrace.FiberType)) {
                        mbPrintLossBeforeWarning = true;
                        strLossBefore = (mbPrintMissingConnectorWarning ? "**" : "*");
                    }//if
                }
                strLossBefore += (oEvent.AttenuationCoef / 1000f).ToString("0.00");
            } else {
                strLossBefore = "--";
            }

            if (oEvent.LeadinLoss != 0) {
                strLeadInLoss = oEvent.LeadinLoss.ToString("0.00");
            }
            string strTypeTR = string.Empty;
            Bitmap bitmapTestResults = FindThresholdBitmap(oEvent);
            Bitmap bitmapType = FindEventIcon(oEvent);
            switch (oEvent.Type) {
                case EventTypes.TwoPoint:
                    strTypeTR = Resources.Event_TwoPoint;
                    break;
                case EventTypes.Single:
                    strTypeTR = Resources.Event_Single;
                    break;
                case EventTypes.Multiple:
                    strTypeTR = Resources.Event_Multiple;
                    break;
                case EventTypes.PointStart:
                    strTypeTR = Resources.Event_Start;
                    break;
                case EventTypes.PointEnd:
                    strTypeTR = Resources.Event_End;
                    break;
                default:
                    break;
            }

            string strType;
            if (oEvent.IsReflective) strType = Resources.Event_Reflective;
            else strType = Resources.Event_NonReflective;

            string strLocation = ((Distance)oEvent.Location).InCurrentUnits.ToString("0.00");
            // Reflectance is meaningful only for reflective events, so others show "--".
            string strRefl = string.Empty;
            if (oEvent.IsReflective) strRefl = oEvent.Reflectance.ToString("0.00");
            else strRefl = "--";
            string strLoss = string.Empty;
            // An end event has no loss after it, so "--" is printed instead of its loss value.
            if (oEvent.Type != EventTypes.PointEnd) strLoss = oEvent.Loss.ToString("0.00");
            else strLoss = "--";

            string strSource;
            if (oEvent.SoftwareCreated) {
                strSource = Resources.Print_SourceAuto;
            } else {
                strSource = Resources.Print_SourceManual;
            }

            Point ptIndexCellTop = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
            Point ptIndexCellBottom = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);
            e.Graphics.DrawLine(Pens.Black, ptIndexCellTop, ptIndexCellBottom);

            SizeF sizeIndex = e.Graphics.MeasureString(strIndex, oFont);
            e.Graphics.DrawString(strIndex, oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventIndexColWidth / 2 - sizeIndex.Width / 2,
                    oBoundries.Y + oBoundries.Height / 2 - sizeIndex.Height / 2));
            nOffsetX += mnEventIndexColWidth;

            // Unlike the comment overload, the before cell here spans the full row height.
            Rectangle rectBefore = new Rectangle(
                oBoundries.X + mnEventIndexColWidth, oBoundries.Y,
                mnBeforeAttenWidth, oBoundries.Height);
            e.Graphics.DrawLine(Pens.Black,
                new Point(rectBefore.Right, rectBefore.Y),
                new Point(rectBefore.Right, rectBefore.Bottom));

            SizeF sizeBefore = e.Graphics.MeasureString(strLossBefore, oFont);
            e.Graphics.DrawString(strLossBefore, oFont, Brushes.Black,
                new PointF(rectBefore.X + rectBefore.Width * EventTypeWidth - sizeBefore.Width / 2,
                    rectBefore.Y + rectBefore.Height / 2 - sizeBefore.Height / 2));

            SizeF sizeLeadIn = e.Graphics.MeasureString(strLeadInLoss, oFont);
            e.Graphics.DrawString(strLeadInLoss, oFont, Brushes.Black,
                new PointF(rectBefore.X + rectBefore.Width * 0.75f - sizeLeadIn.Width / 2,
                    rectBefore.Y + rectBefore.Height / 2 - sizeLeadIn.Height / 2));
            nOffsetX += mnBeforeAttenWidth;

            SizeF sizeSource = e.Graphics.MeasureString(strSource, oFont);
            e.Graphics.DrawString(strSource, oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventSourceWidth / 2 - sizeSource.Width / 2,
                    oBoundries.Y + oBoundries.Height / 2 - sizeSource.Height / 2));
            nOffsetX += mnEventSourceWidth;

            SizeF sizeType = e.Graphics.MeasureString(string.Format(strTypeTR, strType), oFont);
            //Draw image first so we can tell how wide it is for shifting over
            if (bitmapTestResults != null) {
                e.Graphics.DrawImage(bitmapTestResults, 
                    new PointF(nOffsetX - SPACER - mnEventIconOffset - bitmapTestResults.Width, 
                        oBoundries.Y + oBoundries.Height / 2 - bitmapTestResults.Height / 2));
            }
            e.Graphics.DrawImage(bitmapType,
                new PointF(nOffsetX - mnEventIconOffset,
                    oBoundries.Y + oBoundries.Height / 2 - bitmapType.Height / 2));
            e.Graphics.DrawString(string.Format(strTypeTR, strType), oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventTypeWidth / 2 - sizeType.Width / 2,
                    oBoundries.Y + oBoundries.Height / 2 - sizeType.Height / 2));
            nOffsetX += mnEventTypeWidth;

            SizeF sizeLocation = e.Graphics.MeasureString(strLocation, oFont);
            e.Graphics.DrawString(strLocation, oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventLocationWidth / 2 - sizeLocation.Width / 2,
                    oBoundries.Y + oBoundries.Height / 2 - sizeLocation.Height / 2));
            nOffsetX += mnEventLocationWidth;

            SizeF sizeRefl = e.Graphics.MeasureString(strRefl, oFont);
            if (e.PageSettings.Color) {
                Brush brushFont = System.Drawing.Brushes.White;
                switch (oEvent.ReflThresholdState) {
                    case ThresholdStates.Fail:
                        brushFont = System.Drawing.Brushes.Pink;
                        break;
                    case ThresholdStates.Pass:
                        break;
                    case ThresholdStates.Marginal:
                        break;
                    case ThresholdStates.NoThreshold:
                        break;
                }
                // This uses the same shading rule as the comment row; because the fill is 20
                // pixels high, it matches this row's full height.
                e.Graphics.FillRectangle(brushFont, nOffsetX + 10, oBoundries.Y + 1,
                    oBoundries.Right - mnEventEventReflWidth - nOffsetX - 11, 20);
            }

            e.Graphics.DrawString(strRefl, oFont, Brushes.Black,
            new PointF(nOffsetX + mnEventEventReflWidth / 2 - sizeRefl.Width / 2,
                oBoundries.Y + oBoundries.Height / 2 - sizeRefl.Height / 2));
            if (oEvent.IsReflFail) {
                using (Font oWingdingsFont = new Font("Wingdings", 9)) {
                    e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingsFont, Brushes.Black,
                        new PointF(
                            sizeRefl.Width + nOffsetX + mnEventEventReflWidth / 2 - sizeRefl.Width / 2,
                            oBoundries.Y + oBoundries.Height / 2 - sizeRefl.Height / 2));
                }
            }

            nOffsetX += mnEventEventReflWidth;
            SizeF sizeLoss = e.Graphics.MeasureString(strLoss, oFont);
            if (e.PageSettings.Color) {
                Brush brushFont = System.Drawing.Brushes.White;
                switch (oEvent.LossThresholdState) {
                    case ThresholdStates.Fail:
                        brushFont = System.Drawing.Brushes.Pink;
                        break;
                    case ThresholdStates.Pass:
                        break;
                    case ThresholdStates.Marginal:
                        break;
                    case ThresholdStates.NoThreshold:
                        break;
                }
                e.Graphics.FillRectangle(brushFont, nOffsetX + 16, oBoundries.Y + 1,
                    oBoundries.Right - nOffsetX - 16, 20);
            }
            e.Graphics.DrawString(strLoss, oFont, Brushes.Black,
                new PointF(nOffsetX + mnEventLossWidth - sizeLoss.Width - 20,
                    oBoundries.Y + oBoundries.Height / 2 - sizeLoss.Height / 2));
            if (oEvent.IsLossFail) {
                using (Font oWingdingsFont = new Font("Wingdings", 9)) {
                    e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingsFont, Brushes.Black,
                        new PointF(
                            nOffsetX + mnEventLossWidth - 20,
                            oBoundries.Y + oBoundries.Height / 2 - sizeLoss.Height / 2));
                }
            }

            // The outer border is drawn last, over the cell shading, so the fills never cover it.
            e.Graphics.DrawRectangle(Pens.Black, oBoundries);
            oFont.Dispose();
        }
    }//EventDisplay
}
