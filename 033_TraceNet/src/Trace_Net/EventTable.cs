using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

namespace Trace_Net
{
	public class EventTable
	{
		#region Constants
		public bool DrawEventLeadin
		{
			get { return mbDrawEventLeadin; }
			set { mbDrawEventLeadin = value; }
		}
		/// <summary>
		/// The warning character that is displayed on the margin if the marginal threshold is crossed
		/// </summary>
		private const char WARN_MARGINAL = '³';
		/// <summary>
		/// The warning character that is displayed on the margin if the fail threshold is crossed
		/// </summary>
		private const char WARN_FAIL = 'l';
		/// <summary>
		/// Percent of the width the index column will be
		/// </summary>
		private const float EventIndexColWidth = 0.05F;
		/// <summary>
		/// Percent of the width the value before attenuation coef column will be
		/// </summary>
		private const float EventBeforeWidth = 0.20F;
		/// <summary>
		/// Percent of the width the event source column will be
		/// </summary>
		private const float EventSourceWidth = 0.20F;
		/// <summary>
		/// Percent of the width the event type column will be
		/// </summary>
		private const float EventTypeWidth = 0.25F;
		/// <summary>
		/// Percent of the width the event location column will be
		/// </summary>
		private const float EventLocationWidth = 0.10F;
		/// <summary>
		/// Percent of the width the reflectance column will be
		/// </summary>
		private const float EventReflWidth = 0.10F;
		/// <summary>
		/// Percent of the width the loss column will be
		/// </summary>
		private const float EventLossWidth = 0.10F;
		/// <summary>
		/// The number of pixels that the event icon is from the edge
		/// This includes the bitmap width
		/// </summary>
		private const int mnEventIconOffset = 15;
		/// <summary>
		/// The numer os pixels to place the warning icon from the event icon
		/// </summary>
		private const int SPACER = 6;
		readonly private Font SuperScriptFont = new Font("Arial", 5.0F);
		private const int SuperScript_Offset = 2;
		#endregion

		#region Privates
		private int mnEventIndexColWidth;
		private int mnBeforeAttenWidth;
		private int mnEventTypeWidth;
		private int mnEventSourceWidth;
		private int mnEventLocationWidth;
		private int mnEventEventReflWidth;
		private int mnEventLossWidth;
		/// <summary>
		/// The trace whose events are printed
		/// </summary>
		private readonly CTrace mTrace;
		/// <summary>
		/// The current row in the table
		/// </summary>
		private int mnCurrentEvent;
		/// <summary>
		/// Flag to trigger the missing connector warning when printing
		/// </summary>
		private bool mbPrintMissingConnectorWarning;
		/// <summary>
		/// Flag to trigger the loss before warning when printing
		/// </summary>
		private bool mbPrintLossBeforeWarning;
		/// <summary>
		/// Flag to calculate whether or not to print the event table leadin, only once on first page
		/// </summary>
		private bool mbDrawEventLeadin = true;
		/// <summary>
		/// Flag to trigger the marginal value warning when printing
		/// </summary>
		private bool mbMarginalWarning = true;
		/// <summary>
		/// Flag to trigger the failing value warning when printing
		/// </summary>
		private bool mbFailWarning = true;
		#endregion

		#region Publics
		public int CurrentEvent
		{
			get { return mnCurrentEvent;}
			set { mnCurrentEvent = value;}
		}

		public bool PrintMissingConnector
		{
			get { return mbPrintMissingConnectorWarning; }
			set { mbPrintMissingConnectorWarning = value; }
		}

		public bool PrintWarningMarginal
		{
			get { return mbMarginalWarning; }
			set { mbMarginalWarning = value; }
		}

		public bool PrintWarningFail
		{
			get { return mbFailWarning; }
			set { mbFailWarning = value; }
		}

		public bool PrintLossBeforeWarning
		{
			get { return mbPrintLossBeforeWarning; }
			set { mbPrintLossBeforeWarning = value; }
		}
		#endregion

		#region EventHandlers & Methods
		public EventTable(CTrace oTrace)
		{
			mTrace = oTrace;
			mbFailWarning = oTrace.UsePassEventThreshold || oTrace.UsePassLinkThreshold;
		}

		#region Event Lists
		/// <summary>
		/// Handles the printing of an event row
		/// </summary>
		/// <param name="e">The print arguments for this page</param>
		/// <param name="nOffsetY">The vertical position to start printing at</param>
		/// <returns>Whether or not there are more pages to print</returns>
		public bool Print(PrintPageEventArgs e, int nOffsetY)
		{
			Rectangle oCostingBox = new Rectangle(e.MarginBounds.X, nOffsetY, e.MarginBounds.Width, e.MarginBounds.Height - nOffsetY);
			CreateWidths(oCostingBox);
			if (nOffsetY > e.MarginBounds.Bottom)
			{
				mnCurrentEvent = 0;
				return true;
			}
			CreateHeader(e, nOffsetY);
			nOffsetY += 60;
			if (mbDrawEventLeadin)
			{
				nOffsetY += 40;
			}
			mbDrawEventLeadin = false;
			for (int i = mnCurrentEvent; i < mTrace.Events.Count; i++)
			{
				CEvent oEvent = mTrace.Events[i];
				mnCurrentEvent = i;
				if (nOffsetY + (oEvent.Comment == string.Empty ? 20 : 40) > e.MarginBounds.Bottom)
				{
					return true;
				}
				if (oEvent.Comment != String.Empty)
				{
					Rectangle drawRectangle = new Rectangle(e.MarginBounds.X, nOffsetY, e.MarginBounds.Width, 40);
					PrintEventRow(e, drawRectangle, i + 1, oEvent, true);
					nOffsetY += 40;
				}
				else
				{
					Rectangle drawRectangle = new Rectangle(e.MarginBounds.X, nOffsetY, e.MarginBounds.Width, 20);
					PrintEventRow(e, drawRectangle, i + 1, oEvent);
					nOffsetY += 20;
				}
			}
			nOffsetY += 5;
			Font oFooterFont = new Font("Arial", 9.0F, FontStyle.Regular);
			int nNumItems = 0;
			nNumItems += mbFailWarning ? 1 : 0;
			nNumItems += mbPrintLossBeforeWarning ? 1 : 0;
			nNumItems += mbPrintMissingConnectorWarning ? 1 : 0;
			if (nOffsetY + (nNumItems) * oFooterFont.Height > e.MarginBounds.Bottom)
			{
				mnCurrentEvent = mTrace.Events.Count;
				oFooterFont.Dispose();
				return true;
			}
			DrawWarningSection(e, oFooterFont, nOffsetY);
			oFooterFont.Dispose();
			return false;
		}

		private void DrawWarningSection(PrintPageEventArgs e, Font oFont, int nOffsetY)
		{
			Font oWingdingFont = new Font("Wingdings", 9.0F);
			try
			{
				string warnString = "*";

				if (mbFailWarning)
				{
					string oString = " : Failing value.";
					string oFailString = WARN_FAIL.ToString();
					SizeF oStringSize = e.Graphics.MeasureString(oFailString, oWingdingFont);
					e.Graphics.DrawString(oFailString, oWingdingFont, Brushes.Black, new PointF(e.MarginBounds.X, nOffsetY));
					e.Graphics.DrawString(oString, oFont, Brushes.Black, new PointF(e.MarginBounds.X + oStringSize.Width, nOffsetY));
					nOffsetY += (int)oStringSize.Height;
				}
				if (mbPrintMissingConnectorWarning)
				{
					string oString = string.Empty;
					if (!(mTrace.ReceiveCable) && !(mTrace.LaunchCable))
						oString = Trace_Net.Properties.Resources.Error_Calc_NoLaunchReceive;
					else if (!(mTrace.LaunchCable))
						oString = Trace_Net.Properties.Resources.Error_Calc_NoLaunch;
					else if (!(mTrace.ReceiveCable))
						oString = Trace_Net.Properties.Resources.Error_Calc_NoReceive;
					string sString = string.Format("{0} {1}",warnString,oString);
					SizeF oStringSize = e.Graphics.MeasureString(sString, oFont);
					e.Graphics.DrawString(sString, oFont, Brushes.Black, new PointF(e.MarginBounds.X, nOffsetY));
					nOffsetY += (int)oStringSize.Height;
					warnString += "*";
				}
				if (mbPrintLossBeforeWarning)
				{
					string oString = string.Format("{0} {1}",warnString, Trace_Net.Properties.Resources.Error_AttenuationCalc);
					e.Graphics.MeasureString(oString, oFont);
					e.Graphics.DrawString(oString, oFont, Brushes.Black, new PointF(e.MarginBounds.X, nOffsetY));
				}
			}
			finally
			{
				oWingdingFont.Dispose();
			}
		}

		/// <summary>
		/// Creates the header in the print document
		/// </summary>
		/// <param name="e">The print arguments for this page</param>
		/// <param name="nOffsetY">The point to start the header drawing</param>
		private void CreateHeader(PrintPageEventArgs e, int nOffsetY)
		{
			Font oPrintFont = new Font("Arial", 9.0F, FontStyle.Regular);
		    int ROW_HEIGHT = 20;
			//Draw the summary information
			if (mbDrawEventLeadin)
			{
				string sWord = Trace_Net.Properties.Resources.Print_EventTable;
				SizeF stringSize = e.Graphics.MeasureString(sWord, oPrintFont);
				e.Graphics.DrawString(sWord, oPrintFont, Brushes.Black, new PointF(e.MarginBounds.X + e.MarginBounds.Width / 2 - stringSize.Width/2, nOffsetY + ROW_HEIGHT/2 - stringSize.Height/2));
				Rectangle oBoundries = new Rectangle(new Point(e.MarginBounds.X, nOffsetY), new Size(e.MarginBounds.Width, ROW_HEIGHT));
				nOffsetY += ROW_HEIGHT;
				e.Graphics.DrawRectangle(Pens.Black, oBoundries);
				string oString = String.Format(Trace_Net.Properties.Resources.Print_NumEvents, mTrace.Events.Count);
				SizeF oStringSize = e.Graphics.MeasureString(oString, oPrintFont);
				e.Graphics.DrawString(oString, oPrintFont, Brushes.Black, new PointF(e.MarginBounds.X + e.MarginBounds.Width*0.125F - oStringSize.Width / 2, nOffsetY + ROW_HEIGHT / 2 - oStringSize.Height / 2));
				//Total Loss
                if (!mTrace.LaunchCable || !mTrace.ReceiveCable)
                {
                    mbPrintMissingConnectorWarning = true;
                }
                    
                string sLoss = "--";
                if (mTrace.LinkLossMark1 != mTrace.LinkLossMark2)
                {
                    sLoss = String.Format(Trace_Net.Properties.Resources.Print_LossHeader,
                        (mbPrintMissingConnectorWarning ? "* " + (mTrace.LinkLoss / 1000.0F).ToString("0.00 dB") : (mTrace.LinkLoss / 1000.0F).ToString("0.00 dB")));
                }
                oStringSize = e.Graphics.MeasureString(sLoss, oPrintFont);
				e.Graphics.DrawString(sLoss, oPrintFont, Brushes.Black, new PointF(e.MarginBounds.X + e.MarginBounds.Width * 0.375F - oStringSize.Width / 2, nOffsetY + ROW_HEIGHT / 2 - oStringSize.Height / 2));
				//Total ORL
                string sORL = "--";
                if (mTrace.LinkORLMark1 != mTrace.LinkORLMark2)
                {
                    sORL = String.Format(Trace_Net.Properties.Resources.Print_LinkORL,
                        (mbPrintMissingConnectorWarning ? "* " + (mTrace.LinkORL / 1000.0F).ToString("0.00 dB") : (mTrace.LinkORL / 1000.0F).ToString("0.00 dB")));
                }
                SizeF oORLSize = e.Graphics.MeasureString(sORL, oPrintFont);
				e.Graphics.DrawString(sORL, oPrintFont, Brushes.Black, new PointF(e.MarginBounds.X + e.MarginBounds.Width * 0.625F - oORLSize.Width / 2, nOffsetY + ROW_HEIGHT / 2 - oORLSize.Height / 2));
				//Total Length
				string sLength = String.Format(Trace_Net.Properties.Resources.Print_LinkLength,
					((Distance)mTrace.LinkLength).InCurrentUnits.ToString("#0.0#"), ((Distance)mTrace.LinkLength).DistanceUnitsAbbrev);
				SizeF oLengthSize = e.Graphics.MeasureString(sLength, oPrintFont);
				e.Graphics.DrawString(sLength, oPrintFont, Brushes.Black, new PointF(e.MarginBounds.X + e.MarginBounds.Width * 0.875F - oLengthSize.Width / 2, nOffsetY + ROW_HEIGHT / 2 - oLengthSize.Height / 2));
				oBoundries = new Rectangle(new Point(e.MarginBounds.X, nOffsetY), new Size(e.MarginBounds.Width, ROW_HEIGHT));
				e.Graphics.DrawRectangle(Pens.Black, oBoundries);
				nOffsetY += ROW_HEIGHT;
				//Draw the first header row
				string sBeforeAtten = Trace_Net.Properties.Resources.Print_FiberBeforeEvent;
				SizeF oBeforeAttenSize = e.Graphics.MeasureString(sBeforeAtten, oPrintFont);
				e.Graphics.DrawString(sBeforeAtten, oPrintFont, Brushes.Black, new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth * 0.5F - oBeforeAttenSize.Width / 2, nOffsetY + ROW_HEIGHT / 2 - oBeforeAttenSize.Height / 2));
				e.Graphics.DrawLine(Pens.Black, new PointF(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY), new Point(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY + ROW_HEIGHT));
				e.Graphics.DrawLine(Pens.Black, new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY), new Point(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY + ROW_HEIGHT));
			}
			string sLinkEvent = Trace_Net.Properties.Resources.Print_LinkEvent;
			SizeF oLinkEventSize = e.Graphics.MeasureString(sLinkEvent, oPrintFont);
			int nX = (int)((mnEventSourceWidth + mnEventTypeWidth + mnEventLocationWidth + mnEventEventReflWidth + mnEventLossWidth) / 2 - oLinkEventSize.Width / 2);
			e.Graphics.DrawString(sLinkEvent, oPrintFont, Brushes.Black, new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth + nX, nOffsetY + ROW_HEIGHT / 2 - oLinkEventSize.Height / 2));
			Rectangle oEventsBounds = new Rectangle(new Point(e.MarginBounds.X, nOffsetY), new Size(e.MarginBounds.Width, ROW_HEIGHT));
			e.Graphics.DrawRectangle(Pens.Black, oEventsBounds);
			nOffsetY += ROW_HEIGHT;
			e.Graphics.DrawLine(Pens.Black, new PointF(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY), new Point(e.MarginBounds.X + mnEventIndexColWidth, nOffsetY + ROW_HEIGHT * 2));
			e.Graphics.DrawLine(Pens.Black, new PointF(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY), new Point(e.MarginBounds.X + mnEventIndexColWidth + mnBeforeAttenWidth, nOffsetY + ROW_HEIGHT * 2));
			//Bottom Header
			Rectangle oHeaders = new Rectangle(new Point(e.MarginBounds.X, nOffsetY), new Size(e.MarginBounds.Width, ROW_HEIGHT * 2));
			e.Graphics.DrawRectangle(Pens.Black, oHeaders);
			int X = oEventsBounds.X;
			// Event Index column header
			SizeF oNumSize = e.Graphics.MeasureString(Trace_Net.Properties.Resources.Print_Num, oPrintFont);
			e.Graphics.DrawString(Trace_Net.Properties.Resources.Print_Num, oPrintFont, Brushes.Black, new PointF(oHeaders.X + mnEventIndexColWidth / 2 - oNumSize.Width / 2, nOffsetY + oHeaders.Height / 2 - oNumSize.Height / 2));
			X += mnEventIndexColWidth;
			// Event Atten column header
            SizeF oEventAtten = e.Graphics.MeasureString(Trace_Net.Properties.Resources.Print_Attenuation, oPrintFont);
			e.Graphics.DrawString(Trace_Net.Properties.Resources.Print_Attenuation, oPrintFont, Brushes.Black, new PointF(X + mnBeforeAttenWidth * EventTypeWidth - oEventAtten.Width / 2, nOffsetY + oHeaders.Height / 2 - oEventAtten.Height / 2));
			X +=  (int) (mnBeforeAttenWidth * 0.5F);
			// Event Before Atten column header
			SizeF oBeforeSize = e.Graphics.MeasureString(Trace_Net.Properties.Resources.Print_LossBefore, oPrintFont);
			e.Graphics.DrawString(Trace_Net.Properties.Resources.Print_LossBefore, oPrintFont, Brushes.Black, new PointF(X + mnBeforeAttenWidth * EventTypeWidth - oBeforeSize.Width / 2, nOffsetY + oHeaders.Height / 2 - oBeforeSize.Height / 2));
			X += (int)(mnBeforeAttenWidth*0.5F);
			// Event Source column header
			SizeF oSourceSize = e.Graphics.MeasureString(Trace_Net.Properties.Resources.Print_Source, oPrintFont);
			e.Graphics.DrawString(Trace_Net.Properties.Resources.Print_Source, oPrintFont, Brushes.Black, new PointF(X + mnEventSourceWidth / 2 - oSourceSize.Width / 2, nOffsetY + oHeaders.Height / 2 - oSourceSize.Height / 2));
			X += mnEventSourceWidth;
			// Event Type column header
			SizeF oTypeSize = e.Graphics.MeasureString(Trace_Net.Properties.Resources.Print_Type, oPrintFont);
			e.Graphics.DrawString(Trace_Net.Properties.Resources.Print_Type, oPrintFont, Brushes.Black, new PointF(X + mnEventTypeWidth / 2 - oTypeSize.Width / 2, nOffsetY + oHeaders.Height / 2 - oTypeSize.Height / 2));
			X += mnEventTypeWidth;
			// Event Location column header
            SizeF oLocationSize = e.Graphics.MeasureString(String.Format(Trace_Net.Properties.Resources.Print_Location, mTrace.DistanceUnits), oPrintFont);
            e.Graphics.DrawString(String.Format(Trace_Net.Properties.Resources.Print_Location, mTrace.DistanceUnits), oPrintFont, Brushes.Black, new PointF(X + mnEventLocationWidth / 2 - oLocationSize.Width / 2, nOffsetY + oHeaders.Height / 2 - oLocationSize.Height / 2));
			X += mnEventLocationWidth;
			// Event Refl column header
			SizeF oEventReflSize = e.Graphics.MeasureString(Trace_Net.Properties.Resources.Print_Reflectance, oPrintFont);
			e.Graphics.DrawString(Trace_Net.Properties.Resources.Print_Reflectance, oPrintFont, Brushes.Black, new PointF(X + mnEventEventReflWidth / 2 - oEventReflSize.Width / 2, nOffsetY + oHeaders.Height / 2 - oEventReflSize.Height / 2));
			X += mnEventEventReflWidth;
			// Event Loss column header
			SizeF oEventLossSize = e.Graphics.MeasureString(Trace_Net.Properties.Resources.Print_Loss, oPrintFont);
			e.Graphics.DrawString(Trace_Net.Properties.Resources.Print_Loss, oPrintFont, Brushes.Black, new PointF(X + mnEventLossWidth / 2 - oEventLossSize.Width / 2, nOffsetY + oHeaders.Height / 2 - oEventLossSize.Height / 2));
			oPrintFont.Dispose();
		}

		private void CreateWidths(Rectangle rectangle)
		{
			mnEventIndexColWidth = (int)(EventIndexColWidth * rectangle.Width);
			mnBeforeAttenWidth = (int)(EventBeforeWidth * rectangle.Width);
            mnEventTypeWidth = (int)(EventTypeWidth * rectangle.Width);
			mnEventSourceWidth = (int)(EventSourceWidth * rectangle.Width);
            mnEventLocationWidth = (int)(EventLocationWidth * rectangle.Width);
			mnEventEventReflWidth = (int)(EventReflWidth * rectangle.Width);
			mnEventLossWidth = (int)(EventLossWidth * rectangle.Width);
		}

		private static Bitmap FindThresholdBitmap(CEvent oEvent)
		{
            if (oEvent.Trace.UsePassEventThreshold || oEvent.Trace.UseMarginalEventThreshold)
			{
				if (oEvent.LossThresholdState == ThresholdStates.Fail || oEvent.ReflThresholdState == ThresholdStates.Fail)
				{
					return Trace_Net.Properties.Resources.Trace_Print_Fail;
				}
				else if (oEvent.LossThresholdState == ThresholdStates.Marginal || oEvent.ReflThresholdState == ThresholdStates.Marginal)
				{
					return Trace_Net.Properties.Resources.Trace_Print_Marginal;
				}
				else if (oEvent.LossThresholdState == ThresholdStates.Pass || oEvent.ReflThresholdState == ThresholdStates.Pass)
				{
					return Trace_Net.Properties.Resources.Trace_Print_Pass;
				}
				else
				{
					return null;
				}
			}
			return null;
		}

		private static Bitmap FindEventIcon(CEvent oEvent)
		{
			if (oEvent.IsSpan)
			{
				return Trace_Net.Properties.Resources.EISpan;
			}
			else if (oEvent.TRType == TREventType.TRend)
			{
				return Trace_Net.Properties.Resources.EITRend;
			}
			else if (oEvent.TRType == TREventType.TRmarker)
			{
				return Trace_Net.Properties.Resources.EITRmarker;
			}
			else if (oEvent.Type == EventTypes.End || oEvent.Comment == "Link End")
			{
				return Trace_Net.Properties.Resources.EIEnd;
			}
			else if (oEvent.Type == EventTypes.Start || oEvent.Comment == "Link Start")
			{
				return Trace_Net.Properties.Resources.EIStart;
			}
			else if (oEvent.Type == EventTypes.Multiple)
			{
				return Trace_Net.Properties.Resources.EIMultiple;
			}
			else if (oEvent.Type == EventTypes.Single && oEvent.IsReflective)
			{
				return Trace_Net.Properties.Resources.EISingleRef;
			}
			else if (oEvent.IsGainer)
			{
				return Trace_Net.Properties.Resources.EIGainer;
			}
			else
			{
				return Trace_Net.Properties.Resources.EINonRef;
			}
		}

		#region PrintEventRow
		/// <summary>
		/// Prints the event row of a comment event
		/// </summary>
		/// <param name="e">The print arguments for this page</param>
		/// <param name="oBoundries">The boundries for the event row</param>
		/// <param name="nIndex">The index of the event row</param>
		/// <param name="oEvent">The event to print the rows from</param>
		/// <param name="bComment">If true, prints it as a comment event</param>
		public void PrintEventRow(PrintPageEventArgs e, Rectangle oBoundries, int nIndex, CEvent oEvent, bool bComment)
		{
			Font oPrintFont = new Font("Arial", 9.0F, FontStyle.Regular);
			Font oWingdingFont = new Font("Wingdings", 9.0F);
            string sIndex = nIndex.ToString();
			int X = oBoundries.X;
			string sBeforeAtten = string.Empty;
            string sLeadinLoss = "--";
			if (oEvent.AttenuationCoef > 0)
			{
				if (nIndex > 1)
				{
					if ((Distance)(mTrace.Events[nIndex - 1].Location - mTrace.Events[nIndex - 2].Location) < General.GetMinimumDistance(mTrace.Wavelength))
					{
						mbPrintLossBeforeWarning = true;
						sBeforeAtten = PrintMissingConnector ? "**" : "*";
					}
				}
				else if ((Distance)mTrace.Events[nIndex - 1].Location < General.GetMinimumDistance(mTrace.Wavelength))
				{
					mbPrintLossBeforeWarning = true;
					sBeforeAtten = PrintMissingConnector ? "**" : "*";
				}
				sBeforeAtten += (oEvent.AttenuationCoef/1000.0F).ToString("0.00");
			}
			else
			{
				sBeforeAtten = "--";
			}

            if (oEvent.LeadinLoss != 0)
            {
                sLeadinLoss = oEvent.LeadinLoss.ToString("0.00");
            }

			// Event Thresholds
			string sType = string.Empty;
			Bitmap oThreshHold = FindThresholdBitmap(oEvent);

			// Draw the event icon
			Image oEventIcon = FindEventIcon(oEvent);

			switch (oEvent.Type)
			{
				case EventTypes.TwoPoint:
				   sType = Trace_Net.Properties.Resources.Event_TwoPoint;
				   break;
				case EventTypes.Single:
				   sType = Trace_Net.Properties.Resources.Event_Single;
				   break;
				case EventTypes.Multiple:
				   sType = Trace_Net.Properties.Resources.Event_Multiple;
				   break;
				case EventTypes.Start:
				   sType = Trace_Net.Properties.Resources.Event_Start;
				   break;
				case EventTypes.End:
				   sType = Trace_Net.Properties.Resources.Event_End;
				   break;
			}
			string sReflective;
			if (oEvent.IsReflective)
			{
				sReflective = Trace_Net.Properties.Resources.Event_Reflective;
			}
			else
			{
				sReflective = Trace_Net.Properties.Resources.Event_NonReflective;
			}

			// Concatenate the strings to the correct format
			// Set the columns to this string
			string sLocation = ((Distance)oEvent.Location).InCurrentUnits.ToString("0.00");

            string sReflection = oEvent.Reflectance.ToString("0.00");

			string sLoss = oEvent.Loss.ToString("0.00");
			string sSource;
			if (oEvent.SoftwareCreated)
			{
				sSource = Trace_Net.Properties.Resources.Print_SourceAuto;
			}
			else
			{
				sSource = Trace_Net.Properties.Resources.Print_SourceManual;
			}
			// Draw the Index Row
			Point oCommentBoundry = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
			Point oCommentBoundry2 = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);
			e.Graphics.DrawLine(Pens.Black, oCommentBoundry, oCommentBoundry2);
			
			// Event Comment column

			// On the bottom half of the first row,
			// if it is a large row, width the comment will still have to be on one line, 
			// else nothing will be printed
			Rectangle oCommentRectangle = new
				Rectangle(new Point(X + mnEventIndexColWidth + 5, oBoundries.Y + oBoundries.Height / 2),
				   new Size(oBoundries.Width - mnEventIndexColWidth, oBoundries.Height / 2));

			// If the comment is too long, resize it to fit the max horizontal width, 
			// but then add in "...", and give it a new string to display
			StringBuilder sComment = new StringBuilder();
			sComment.Append(oEvent.Comment);
			// Assume that the width isn't too long
			bool bIsTooLong = false;
			SizeF oCommentSize = e.Graphics.MeasureString(sComment.ToString(), oPrintFont);
			while (oCommentSize.Width > oCommentRectangle.Width - 10)
			   {// for each character, test to see if it will fit,
				// if it will, break,
				// Else, remove the character and try again
				sComment.Remove(sComment.Length - 1, 1);
				oCommentSize = e.Graphics.MeasureString(sComment.ToString(), oPrintFont);
				bIsTooLong = true;
			}
			if (bIsTooLong)
			{// if it was too long, 
			// indecate it with "..."
				sComment.Append("...");
			}
			string sCommentText = sComment.ToString();
			oCommentSize = e.Graphics.MeasureString(sCommentText, oPrintFont);
			e.Graphics.DrawString(sCommentText, oPrintFont, Brushes.Black, new PointF(oCommentRectangle.X, oCommentRectangle.Y + oCommentRectangle.Height / 2 - oCommentSize.Height / 2));

			// On the top half of the first row under the event index column,
			// print the event index
			SizeF oEventIndexSize = e.Graphics.MeasureString(sIndex, oPrintFont);
			e.Graphics.DrawString(sIndex, oPrintFont, Brushes.Black,
				new PointF(X + mnEventIndexColWidth / 2 - oEventIndexSize.Width / 2, oBoundries.Y + oBoundries.Height / 2 - oEventIndexSize.Height / 2));
			X += mnEventIndexColWidth;

			// in on the top half of the first row under the event atten. column,
			Rectangle oBeforeAttenBoundries = new Rectangle(oBoundries.X + mnEventIndexColWidth, oBoundries.Y, mnBeforeAttenWidth, oBoundries.Height/2);
			e.Graphics.DrawLine(Pens.Black, new Point(oBeforeAttenBoundries.Right,  oBeforeAttenBoundries.Y), new Point(oBeforeAttenBoundries.Right, oBeforeAttenBoundries.Bottom));
			SizeF oAttenCoefSize = e.Graphics.MeasureString(sBeforeAtten, oPrintFont);
			e.Graphics.DrawString(sBeforeAtten, oPrintFont, Brushes.Black, new PointF(oBeforeAttenBoundries.X + oBeforeAttenBoundries.Width * EventTypeWidth - oAttenCoefSize.Width / 2, 
                oBeforeAttenBoundries.Y + oBeforeAttenBoundries.Height / 2 - oAttenCoefSize.Height / 2));
			X += mnBeforeAttenWidth;

            //Leadin Loss Row
            SizeF oLeadinLossSize = e.Graphics.MeasureString(sLeadinLoss, oPrintFont);
            e.Graphics.DrawString(sLeadinLoss, oPrintFont, Brushes.Black, new PointF(oBeforeAttenBoundries.X + oBeforeAttenBoundries.Width * 0.75F - oLeadinLossSize.Width / 2,
                oBeforeAttenBoundries.Y + oBeforeAttenBoundries.Height / 2 - oLeadinLossSize.Height / 2));

			// print event source on the top half of the first row under the event source column,
			SizeF oSourceSize = e.Graphics.MeasureString(sSource, oPrintFont);
			e.Graphics.DrawString(sSource, oPrintFont, Brushes.Black, new PointF(X + mnEventSourceWidth / 2 - oSourceSize.Width / 2, oBoundries.Y + oBoundries.Height * EventTypeWidth - oSourceSize.Height / 2));
			X += mnEventSourceWidth;

			// Print the Event Type symbol, Under the Event Type column
			SizeF oTheEventSize = e.Graphics.MeasureString(string.Format(sType, sReflective), oPrintFont);
			if (oThreshHold != null)
			{
				e.Graphics.DrawImage(oThreshHold, new PointF(X - SPACER - mnEventIconOffset - oThreshHold.Width, oBoundries.Y + oBoundries.Height * EventTypeWidth - oThreshHold.Height / 2));
			}
			e.Graphics.DrawImage(oEventIcon, new PointF(X - mnEventIconOffset, oBoundries.Y + oBoundries.Height * EventTypeWidth - oEventIcon.Height / 2));
			e.Graphics.DrawString(string.Format(sType, sReflective), oPrintFont, Brushes.Black,
				new PointF(X + mnEventTypeWidth / 2 - oTheEventSize.Width / 2, oBoundries.Y + oBoundries.Height * EventTypeWidth - oTheEventSize.Height / 2));
			X += mnEventTypeWidth;

			//PRINT THE EVENT LOCATION
			SizeF oLocationSize2 = e.Graphics.MeasureString(sLocation, oPrintFont);
			e.Graphics.DrawString(sLocation, oPrintFont, Brushes.Black, new PointF(X + mnEventLocationWidth / 2 - oLocationSize2.Width / 2, oBoundries.Y + oBoundries.Height * EventTypeWidth - oLocationSize2.Height / 2));
			X += mnEventLocationWidth;

			// print event refl on the top half of the first row under the event refl column,
			SizeF oReflSize = e.Graphics.MeasureString(sReflection, oPrintFont);
			if (e.PageSettings.Color)
			{
				Brush eqBrush = Brushes.White;
			    switch (oEvent.ReflThresholdState)
			    {
			        case ThresholdStates.Fail:
			           eqBrush = Brushes.Pink;
			           break;
			    }


			    e.Graphics.FillRectangle(eqBrush, X + 10, oBoundries.Y + 1, oBoundries.Right - mnEventEventReflWidth - X - 11, 20);
			}
			e.Graphics.DrawString(sReflection, oPrintFont, Brushes.Black, new PointF(X + mnEventEventReflWidth / 2 - oReflSize.Width / 2, oBoundries.Y + oBoundries.Height * EventTypeWidth - oReflSize.Height / 2));
			if (oEvent.IsReflFail)
			{
				e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingFont, Brushes.Black, new PointF(oReflSize.Width + X + mnEventEventReflWidth / 2 - oReflSize.Width / 2, oBoundries.Y + oBoundries.Height * EventTypeWidth - oReflSize.Height / 2));
			}
			X += mnEventEventReflWidth;


            // print event loss on the top half of the first row under the event loss column
            SizeF oLossSize = e.Graphics.MeasureString(sLoss, oPrintFont);
            
            if (e.PageSettings.Color)
            {
                Brush elBrush = Brushes.White;
                switch (oEvent.LossThresholdState)
                {
                    case ThresholdStates.Fail:
                        elBrush = Brushes.Pink;
                        break;
                }


                e.Graphics.FillRectangle(elBrush, X + 16, oBoundries.Y + 1, oBoundries.Right - X - 16, 20);
            }
			e.Graphics.DrawString(sLoss, oPrintFont, Brushes.Black,
				new PointF(X + mnEventLossWidth - oLossSize.Width - 20, oBoundries.Y + oBoundries.Height * EventTypeWidth - oLossSize.Height / 2));
			if (oEvent.IsLossFail)
			{
				e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingFont, Brushes.Black,
					new PointF(X + mnEventLossWidth - 20,  oBoundries.Y + oBoundries.Height * EventTypeWidth - oLossSize.Height / 2));
			}

			// Draw the line between the event data and the comment
			Point oDashedLineStart = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height / 2);
			Point oDashedLineEnd = new Point(oBoundries.Right, oBoundries.Y + oBoundries.Height / 2);
			e.Graphics.DrawLine(Pens.Black, oDashedLineStart, oDashedLineEnd);
			// Draw the row boundry
			e.Graphics.DrawRectangle(Pens.Black, oBoundries);
			oPrintFont.Dispose();
			oWingdingFont.Dispose();
		}

		/// <summary>
		/// Prints the event row of a single event
		/// </summary>
		/// <param name="e">The print arguments for this page</param>
		/// <param name="oBoundries">The boundries for the event row</param>
		/// <param name="nIndex">The index of the event row</param>
		/// <param name="oEvent">The event to print the rows from</param>
		public void PrintEventRow(PrintPageEventArgs e, Rectangle oBoundries, int nIndex, CEvent oEvent)
		{
			Font oPrintFont = new Font("Arial", 9.0F, FontStyle.Regular);
			Font oWingdingFont = new Font("Wingdings", 9.0F);
			int X = oBoundries.X;
			string sIndex = nIndex.ToString();
			string sBeforeAtten = string.Empty;
            string sLeadinLoss = "--";

			if (oEvent.AttenuationCoef > 0)
			{
                if (nIndex > 1)
                {
					if ((Distance)(mTrace.Events[nIndex - 1].Location - mTrace.Events[nIndex - 2].Location) < General.GetMinimumDistance(mTrace.Wavelength))
					{
						mbPrintLossBeforeWarning = true;
						sBeforeAtten = PrintMissingConnector ? "**" : "*";
					}
				}
				else if ((Distance)mTrace.Events[nIndex - 1].Location < General.GetMinimumDistance(mTrace.Wavelength))
				{
					mbPrintLossBeforeWarning = true;
					sBeforeAtten = PrintMissingConnector ? "**" : "*";
				}
				sBeforeAtten += (oEvent.AttenuationCoef/1000.0F).ToString("0.00");
			}
			else
			{
				sBeforeAtten = "--";
			}

            if (oEvent.LeadinLoss != 0)
            {
                sLeadinLoss = oEvent.LeadinLoss.ToString("0.00");
            }
			
			// Event Thresholds
			string sType = string.Empty;
			Bitmap oThreshHold = FindThresholdBitmap(oEvent);
			// Draw the event icon
			Image oEventIcon = FindEventIcon(oEvent);

			switch (oEvent.Type)
			{
				case EventTypes.TwoPoint:
				   sType = Trace_Net.Properties.Resources.Event_TwoPoint;
				   break;
				case EventTypes.Single:
				   sType = Trace_Net.Properties.Resources.Event_Single;
				   break;
				case EventTypes.Multiple:
				   sType = Trace_Net.Properties.Resources.Event_Multiple;
				   break;
				case EventTypes.Start:
				   sType = Trace_Net.Properties.Resources.Event_Start;
				   break;
				case EventTypes.End:
				   sType = Trace_Net.Properties.Resources.Event_End;
				   break;
			}
			string sReflective;
			if (oEvent.IsReflective)
			{
				sReflective = Trace_Net.Properties.Resources.Event_Reflective;
			}
			else
			{
				sReflective = Trace_Net.Properties.Resources.Event_NonReflective;
			}
			
			// Concatenate the strings to the correct format
			// Set the columns to this string
			string sLocation = ((Distance)oEvent.Location).InCurrentUnits.ToString("0.00");
			string sReflection = string.Empty;
			if (oEvent.IsReflective)
			{
				sReflection = oEvent.Reflectance.ToString("0.00");
			}
			else
			{
				sReflection = "--";
			}
            
			string sLoss = string.Empty;
			if (oEvent.Type != EventTypes.End)
			{
				sLoss = oEvent.Loss.ToString("0.00");
			}
			else
			{
				sLoss = "--";
			}
			string sSource;
			if (oEvent.SoftwareCreated)
			{
				sSource = Trace_Net.Properties.Resources.Print_SourceAuto;
			}
			else
			{
				sSource = Trace_Net.Properties.Resources.Print_SourceManual;
			}
			// Draw the Index Row
			Point oCommentBoundry = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
			Point oCommentBoundry2 = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);
			e.Graphics.DrawLine(Pens.Black, oCommentBoundry, oCommentBoundry2);

			// On the top half of the first row under the event index column,
			// print the event index
			SizeF oEventIndexSize = e.Graphics.MeasureString(sIndex, oPrintFont);
			e.Graphics.DrawString(sIndex, oPrintFont, Brushes.Black, 
				new PointF(X + mnEventIndexColWidth / 2 - oEventIndexSize.Width / 2, oBoundries.Y + oBoundries.Height / 2 - oEventIndexSize.Height / 2));
			X += mnEventIndexColWidth;

			// in on the top half of the first row under the event atten. column,

			Rectangle oBeforeAttenBoundries = new Rectangle(oBoundries.X + mnEventIndexColWidth, oBoundries.Y, mnBeforeAttenWidth, oBoundries.Height);
			e.Graphics.DrawLine(Pens.Black, new Point(oBeforeAttenBoundries.Right, oBeforeAttenBoundries.Y), new Point(oBeforeAttenBoundries.Right, oBeforeAttenBoundries.Bottom));
			SizeF oAttenCoefSize = e.Graphics.MeasureString(sBeforeAtten, oPrintFont);
			e.Graphics.DrawString(sBeforeAtten, oPrintFont, Brushes.Black,
				new PointF(oBeforeAttenBoundries.X + oBeforeAttenBoundries.Width * EventTypeWidth - oAttenCoefSize.Width / 2, oBeforeAttenBoundries.Y + oBeforeAttenBoundries.Height / 2 - oAttenCoefSize.Height / 2));
			
            //Leadin Loss Row
            SizeF oLeadinLossSize = e.Graphics.MeasureString(sLeadinLoss, oPrintFont);
            e.Graphics.DrawString(sLeadinLoss, oPrintFont, Brushes.Black, new PointF(oBeforeAttenBoundries.X + oBeforeAttenBoundries.Width * 0.75F - oLeadinLossSize.Width / 2,
                oBeforeAttenBoundries.Y + oBeforeAttenBoundries.Height / 2 - oLeadinLossSize.Height / 2));

			X += mnBeforeAttenWidth;
			// print event source under the event source column,
			SizeF oSourceSize = e.Graphics.MeasureString(sSource, oPrintFont);
			e.Graphics.DrawString(sSource, oPrintFont, Brushes.Black,
				new PointF(X + mnEventSourceWidth / 2 - oSourceSize.Width / 2, oBoundries.Y + oBoundries.Height / 2 - oSourceSize.Height / 2));
			X += mnEventSourceWidth;

			// Print the Event Type symbol, Under the Event Type column
			SizeF oTheEventSize = e.Graphics.MeasureString(string.Format(sType, sReflective), oPrintFont);
			if (oThreshHold != null)
			{
				e.Graphics.DrawImage(oThreshHold, new PointF(X - SPACER - mnEventIconOffset - oThreshHold.Width, oBoundries.Y + oBoundries.Height / 2 - oThreshHold.Height / 2));
			}
			e.Graphics.DrawImage(oEventIcon, new PointF(X - mnEventIconOffset, oBoundries.Y + oBoundries.Height / 2 - oEventIcon.Height / 2));
			e.Graphics.DrawString(string.Format(sType, sReflective), oPrintFont, Brushes.Black, 
				new PointF(X + mnEventTypeWidth / 2 - oTheEventSize.Width / 2, oBoundries.Y + oBoundries.Height / 2 - oTheEventSize.Height / 2));
			X += mnEventTypeWidth;

			// print the event location under the event location column
			SizeF oLocationSize2 = e.Graphics.MeasureString(sLocation, oPrintFont);
			e.Graphics.DrawString(sLocation, oPrintFont, Brushes.Black, new PointF(X + mnEventLocationWidth / 2 - oLocationSize2.Width / 2, oBoundries.Y + oBoundries.Height / 2 - oLocationSize2.Height / 2));
			X += mnEventLocationWidth;

			SizeF oReflSize = e.Graphics.MeasureString(sReflection, oPrintFont);
			if (e.PageSettings.Color)
			{
				Brush oBrush = Brushes.White;
                switch (oEvent.ReflThresholdState)
                {
                    case ThresholdStates.Fail:
                        oBrush = Brushes.Pink;
                        break;
                }
			
				e.Graphics.FillRectangle(oBrush, X + 10, oBoundries.Y + 1, oBoundries.Right - mnEventEventReflWidth - X - 11, 20);
			}
			e.Graphics.DrawString(sReflection, oPrintFont, Brushes.Black,
				new PointF(X + mnEventEventReflWidth / 2 - oReflSize.Width / 2, oBoundries.Y + oBoundries.Height / 2 - oReflSize.Height / 2));
			if (oEvent.IsReflFail)
			{
				e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingFont, Brushes.Black,
					new PointF(oReflSize.Width + X + mnEventEventReflWidth / 2 - oReflSize.Width / 2, oBoundries.Y + oBoundries.Height / 2 - oReflSize.Height / 2));
			}
			X += mnEventEventReflWidth;

			// print event loss under the event loss column
			SizeF oLossSize = e.Graphics.MeasureString(sLoss, oPrintFont);

			if (e.PageSettings.Color)
			{
				Brush elBrush = Brushes.White;
			    switch (oEvent.LossThresholdState)
			    {
			        case ThresholdStates.Fail:
			           elBrush = Brushes.Pink;
			           break;
			    }


			    e.Graphics.FillRectangle(elBrush, X + 16, oBoundries.Y + 1, oBoundries.Right - X - 16, 20);
			}
			e.Graphics.DrawString(sLoss, oPrintFont, Brushes.Black, 
				new PointF(X + mnEventLossWidth - oLossSize.Width - 20,  oBoundries.Y + oBoundries.Height / 2 - oLossSize.Height / 2));
			if (oEvent.IsLossFail)
			{
                e.Graphics.DrawString(WARN_FAIL.ToString(), oWingdingFont, Brushes.Black,
                    new PointF(X + mnEventLossWidth - 20, oBoundries.Y + oBoundries.Height / 2 - oLossSize.Height / 2));
			}
			// Draw the row boundry
			e.Graphics.DrawRectangle(Pens.Black, oBoundries);
			oPrintFont.Dispose();
			oWingdingFont.Dispose();
		}
		#endregion

		#endregion

		#endregion
	}
}
