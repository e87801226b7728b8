/*
 * Draws one trace's OTDR event table onto a Graphics: a 40-pixel header, then one row per event
 * from CurrentEvent onward with index, location, threshold and type icons, reflectance and loss.
 * Print first calls CreateWidths, which turns the fixed width fractions into the pixel column
 * widths that CreateHeader and both PrintEventRow overloads read; a row drawn before any Print
 * call sees them all as zero. Events with a comment get a 40-pixel row whose lower half shows the
 * comment, cut to fit; the others get 20 pixels. A reflectance or loss cell gets a pink background
 * when that threshold state is Fail. Print returns the total height it used.
 */
namespace Trace_Net
{
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Text;
  using Jalvinor.CF.OTDR.Logic;
  using Jalvinor.Reporting.FiberOpticSummary.Properties;

  public class EventTableEx
  {
    const char WARN_MARGINAL = (char)179;
    const char WARN_FAIL = (char)108;

    //Define column widths
    const float EventIndexColWidth = 0.125F;
    /// <summary>
    /// Fractions of the table width; the five add up to 1.0, so with an 800-pixel width the columns
    /// are 100, 200, 100, 200 and 200 pixels.
    /// </summary>
    const float EventLocationWidth = 0.25F;
    const float EventIconLocationWidth = 0.125F;
    const float EventReflWidth = 0.25F;
    const float EventLossWidth = 0.25F;

    //These will be determined by the other proportiones
    private int mnEventIndexColWidth;
    /// <summary>
    /// Pixel widths written by CreateWidths on every Print call; they remain zero until the first
    /// call.
    /// </summary>
    private int mnEventLocationWidth;
    private int mnEventIconColWidth;
    private int mnEventEventReflWidth;
    private int mnEventLossWidth;

    const int SPACER = 6;
    const int SuperScript_Offset = 2;

    readonly Font SuperScriptFont = new Font("Arial", 5);

    #region Fields

    private readonly Jalvinor.CF.OTDR.Logic.CTrace mTrace;
    /// <summary>
    /// Index of the first event the next Print call draws; Print overwrites it with each index as
    /// it prints.
    /// </summary>
    private int mnCurrentEvent;

    /// <summary>
    /// Print sets the backing field to false on every call that has events, whatever value was set
    /// here.
    /// </summary>
    public bool DrawEventLeadin { get { return mbDrawEventLeadin; } set { mbDrawEventLeadin = value; } }

    public int CurrentEvent
    {
      get { return mnCurrentEvent; }
      set { mnCurrentEvent = value; }
    }
    
    bool mbDrawEventLeadin = true;

    /// <summary>
    /// The constructor sets this from the trace's marginal event or link threshold flags,
    /// overriding the field initializer.
    /// </summary>
    public bool PrintWarningMarginal
    {
      get { return mbMarginalWarning; }
      set { mbMarginalWarning = value; }
    }
    bool mbMarginalWarning = true;

    public bool PrintWarningFail
    {
      get { return mbFailWarning; }
      set { mbFailWarning = value; }
    }
    bool mbFailWarning = true;

    #endregion Fields

    public EventTableEx(Jalvinor.CF.OTDR.Logic.CTrace oTrace)
    {
      this.mTrace = oTrace;
      // Reading properties of oTrace here means a null trace throws NullReferenceException at
      // construction.
      mbFailWarning = oTrace.UsePassEventThreshold || oTrace.UsePassLinkThreshold;
      mbMarginalWarning = oTrace.UseMarginalEventThreshold || oTrace.UseMarginalLinkThreshold;

    }

    /// <summary>
    /// Returns pixels used vertically, or 0 with no events. Example: three events, one commented,
    /// gives 40 header + 40 + 20 + 20 + 5 gap = 125.
    /// </summary>
    public int Print(Graphics gfx, int X, int nOffsetY, int nMaxWidth)
    {
      int nStartYPos = nOffsetY;

      if (mTrace.Events.Count > 0)
      {
        // The zero-height rectangle only carries the table width into CreateWidths.
        Rectangle rectangle = new Rectangle(X, nOffsetY, nMaxWidth, 0);

        CreateWidths(rectangle);

        CreateHeader(gfx, X, nOffsetY, nMaxWidth);

        // Skips past the header, which CreateHeader draws 2 × 20 = 40 pixels tall.
        nOffsetY += 40;

        // We are coming back to this point after a page change
        mbDrawEventLeadin = false;

        // Print the events
        for (int i = mnCurrentEvent; i < mTrace.Events.Count; i++)
        {
          Jalvinor.CF.OTDR.Logic.CEvent oEvent = mTrace.Events[i];
          // After a full pass this holds the last index (Count − 1), so a later call starts from
          // that event rather than from 0.
          mnCurrentEvent = i;
          // A null Comment is not equal to string.Empty, so it takes the taller commented-row
          // path.
          if (oEvent.Comment != string.Empty)
          {
            Rectangle rectangle2 = new Rectangle(X, nOffsetY, nMaxWidth, 40);
            PrintEventRow(gfx, rectangle2, (i + 1), oEvent, true);
            nOffsetY += 40;
          }
          else
          {
            Rectangle rectangle2 = new Rectangle(X, nOffsetY, nMaxWidth, 20);
            PrintEventRow(gfx, rectangle2, (i + 1), oEvent);
            nOffsetY += 20;
          }
        }

        // The 5-pixel gap after the last row is included in the returned height.
        nOffsetY += 5;

        Font oFont = new Font("Arial", 9, FontStyle.Regular);
        int nNumWarnings = 0;
        nNumWarnings += (mbFailWarning) ? 1 : 0;
        nNumWarnings += (mbMarginalWarning) ? 1 : 0;

        oFont.Dispose();
      }

      return (nOffsetY - nStartYPos);

    }

    /// <summary>
    /// Uses the column widths from CreateWidths, so it must run after it; all header text is
    /// centred in a 40-pixel box spanning two 20-pixel row heights.
    /// </summary>
    private void CreateHeader(Graphics gfx, int X, int nOffsetY, int nMaxWidth)
    {

      Font arial9 = new Font("Arial", 9, FontStyle.Regular);
      //Print the table
      int nHeaderHeight = 20;
      Point topLeft = new Point(X, nOffsetY);
      Size headerSize = new Size(nMaxWidth, nHeaderHeight);
      Rectangle headerOutlineArea = new Rectangle(topLeft, headerSize);

      //Print the divider line
      gfx.DrawLine(Pens.Black, new PointF(X + mnEventIndexColWidth, nOffsetY), new Point(X + mnEventIndexColWidth, nOffsetY + nHeaderHeight * 2));

      //Print the outline for the header
      Rectangle dataOutlineArea = new Rectangle(new Point(X, nOffsetY), new Size(nMaxWidth, nHeaderHeight * 2));
      gfx.DrawRectangle(Pens.Black, dataOutlineArea);

      //Print the Num
      var nPos = headerOutlineArea.X;
      SizeF num = gfx.MeasureString(Resources.Print_Num, arial9);
      // Centring uses column start + width/2 − text width/2; with a 100-pixel index column and
      // 30-pixel text, x = X + 35. The integer halving drops half a pixel on odd widths.
      gfx.DrawString(Resources.Print_Num, arial9, Brushes.Black, new PointF(dataOutlineArea.X + mnEventIndexColWidth / 2 - num.Width / 2, nOffsetY + dataOutlineArea.Height / 2 - num.Height / 2));

      //Print the Location
      nPos += mnEventIndexColWidth;
      // Print_Location is a format string; the trace's DistanceUnits fills its first placeholder.
      SizeF location = gfx.MeasureString(string.Format(Resources.Print_Location, mTrace.DistanceUnits), arial9);
      gfx.DrawString(string.Format(Resources.Print_Location, mTrace.DistanceUnits), arial9, Brushes.Black, new PointF(nPos + mnEventLocationWidth / 2 - location.Width / 2, nOffsetY + dataOutlineArea.Height / 2 - location.Height / 2));

      //Print the CurrentEvent Type
      nPos += mnEventLocationWidth;
      SizeF type = gfx.MeasureString(Resources.Print_Type, arial9);
      gfx.DrawString(Resources.Print_Type, arial9, Brushes.Black, new PointF(nPos + mnEventIconColWidth / 2 - type.Width / 2, nOffsetY + dataOutlineArea.Height / 2 - type.Height / 2));

      //Print the Reflectance
      nPos += mnEventIconColWidth;
      SizeF refl = gfx.MeasureString(Resources.Print_Reflectance, arial9);
      gfx.DrawString(Resources.Print_Reflectance, arial9, Brushes.Black, new PointF(nPos + mnEventEventReflWidth / 2 - refl.Width / 2, nOffsetY + dataOutlineArea.Height / 2 - refl.Height / 2));

      //Print the Loss
      nPos += mnEventEventReflWidth;
      SizeF loss = gfx.MeasureString(Resources.Print_Loss, arial9);
      gfx.DrawString(Resources.Print_Loss, arial9, Brushes.Black, new PointF(nPos + mnEventLossWidth / 2 - loss.Width / 2, nOffsetY + dataOutlineArea.Height / 2 - loss.Height / 2));
      arial9.Dispose();

    }

    /// <summary>
    /// The int cast truncates each width: for 801 pixels, 0.125 × 801 = 100.125 becomes 100 and
    /// 0.25 × 801 = 200.25 becomes 200, totalling 800 and leaving the last pixel in no column.
    /// </summary>
    private void CreateWidths(Rectangle rectangle)
    {
      //Define the event colum widths
      mnEventIndexColWidth = (int)(EventIndexColWidth * rectangle.Width);
      mnEventLocationWidth = (int)(EventLocationWidth * rectangle.Width);
      mnEventIconColWidth = (int)(EventIconLocationWidth * rectangle.Width);
      mnEventEventReflWidth = (int)(EventReflWidth * rectangle.Width);
      mnEventLossWidth = (int)(EventLossWidth * rectangle.Width);
    }

    #region Print Methods

    /// <summary>
    /// Only event thresholds count; link thresholds alone give null. Fail in either loss or
    /// reflectance wins, then Pass in either, then Marginal in either, which returns the same Pass
    /// image. NotApplicable in both also gives null, so callers test for null before drawing.
    /// </summary>
    private static Bitmap FindThresholdBitmap(Jalvinor.CF.OTDR.Logic.CEvent oEvent)
    {
      if (oEvent.Trace.UsePassEventThreshold || oEvent.Trace.UseMarginalEventThreshold)
      {
        if (oEvent.LossThresholdState == Jalvinor.CF.TestData.ThresholdStates.Fail ||
          oEvent.ReflThresholdState == Jalvinor.CF.TestData.ThresholdStates.Fail)
          return Resources.Trace_Print_Fail;

        if (oEvent.LossThresholdState == Jalvinor.CF.TestData.ThresholdStates.Pass ||
          oEvent.ReflThresholdState == Jalvinor.CF.TestData.ThresholdStates.Pass)
          return Resources.Trace_Print_Pass;

        if (oEvent.LossThresholdState == Jalvinor.CF.TestData.ThresholdStates.Marginal ||
          oEvent.ReflThresholdState == Jalvinor.CF.TestData.ThresholdStates.Marginal)
          return Resources.Trace_Print_Pass;

        return null;
      }
      return null;
    }

    /// <summary>
    /// The first matching test wins, so order matters: a span beats the TR types, and a reflective
    /// Single event that is also a gainer gets EISingleRef. The comment texts "Link End" and "Link
    /// Start" count as End and Start; anything unmatched gets EINonRef.
    /// </summary>
    static Bitmap FindEventIcon(Jalvinor.CF.OTDR.Logic.CEvent oEvent)
    {
      if (oEvent.IsSpan)
        return Resources.EISpan;
      if (oEvent.TRType == Jalvinor.CF.OTDR.Logic.TREventType.TRend)
        return Resources.EITRend;
      if (oEvent.TRType == Jalvinor.CF.OTDR.Logic.TREventType.TRmarker)
        return Resources.EITRmarker;
      if (oEvent.Type == Jalvinor.CF.OTDR.Logic.EventTypes.End ||
          oEvent.Comment == "Link End")
        return Resources.EIEnd;

      if (oEvent.Type == Jalvinor.CF.OTDR.Logic.EventTypes.Start ||
          oEvent.Comment == "Link Start")
        return Resources.EIStart;

      if (oEvent.Type == Jalvinor.CF.OTDR.Logic.EventTypes.Multiple)
        return Resources.EIMultiple;

      if (oEvent.Type == Jalvinor.CF.OTDR.Logic.EventTypes.Single && oEvent.IsReflective)
        return Resources.EISingleRef;

      if (oEvent.IsGainer)
        return Resources.EIGainer;

      return Resources.EINonRef;

    }

    /// <summary>
    /// Draws a two-part row: data is centred at a quarter of the height in the upper half and the
    /// comment sits in the lower half. With a 40-pixel row, data is centred at Y + 10 and the
    /// comment area starts at Y + 20 with height 20.
    /// </summary>
    public void PrintEventRow(Graphics gfx, Rectangle oBoundries, int nIndex, Jalvinor.CF.OTDR.Logic.CEvent oEvent, bool bComment)
    {
      Font arial9 = new Font("Arial", 9, FontStyle.Regular);

      //Set up for the index
      var nPosX = oBoundries.X;
      string strIndex = nIndex.ToString();

      //Get the images
      Image thresholdBitmap = FindThresholdBitmap(oEvent);
      Image eventIcon = FindEventIcon(oEvent);

      //Set up for the distance
      string sDistance = ((Jalvinor.CF.Distance)oEvent.Location).InCurrentUnits.ToString("0.00");

      //Set up for the Reflectance
      string sReflectance;
      // Non-reflective events show "--" in place of a reflectance value.
      sReflectance = oEvent.IsReflective ? (oEvent.Reflectance).ToString("0.00") : "--";

      //Set up for the loss
      string strLoss;
      // End events show "--" for loss; every other type prints Loss to two decimals.
      strLoss = (oEvent.Type != Jalvinor.CF.OTDR.Logic.EventTypes.End) ? oEvent.Loss.ToString("0.00") : "--";

      //Print the outline for the row
      {
        Point topLeft = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
        Point bottomLeft = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);

        gfx.DrawLine(Pens.Black, topLeft, bottomLeft);
      }

      //Print the comment area
      Rectangle rectangleComment = new Rectangle(new Point(nPosX + mnEventIndexColWidth + 5, oBoundries.Y + oBoundries.Height / 2), new Size(oBoundries.Width - mnEventIndexColWidth, oBoundries.Height / 2));
      //Print the Comment
      StringBuilder commentString = new StringBuilder();
      // The comment is trimmed one character at a time, measuring after each removal, until it is
      // at most 10 pixels narrower than the comment area; "..." is added only when something was
      // removed.
      commentString.Append(oEvent.Comment);
      bool bShortened = false;
      SizeF comment = gfx.MeasureString(commentString.ToString(), arial9);
      while (comment.Width > rectangleComment.Width - 10)
      {
        commentString.Remove(commentString.Length - 1, 1);
        comment = gfx.MeasureString(commentString.ToString(), arial9);
        bShortened = true;
      }

      if (bShortened)
        commentString.Append("...");

      string output = commentString.ToString();
      comment = gfx.MeasureString(output, arial9);
      gfx.DrawString(output, arial9, Brushes.Black, new PointF(rectangleComment.X, rectangleComment.Y + rectangleComment.Height / 2 - comment.Height / 2));

      //Print the event index
      SizeF index = gfx.MeasureString(strIndex, arial9);
      // The index is centred over the full row height, so it spans both the data and comment
      // halves.
      gfx.DrawString(strIndex, arial9, Brushes.Black, new PointF(nPosX + mnEventIndexColWidth / 2 - index.Width / 2, (oBoundries.Y + oBoundries.Height / 2 - index.Height / 2)));

      //Print the distance
      nPosX += mnEventIndexColWidth;
      SizeF distance = gfx.MeasureString(sDistance, arial9);
      gfx.DrawString(sDistance, arial9, Brushes.Black, new PointF(nPosX + mnEventLocationWidth / 2 - distance.Width / 2, (oBoundries.Y + oBoundries.Height * .25F) - distance.Height / 2));

      //Print the event actual type
      nPosX += mnEventLocationWidth;

      //Print the threshold checkmark
      if (thresholdBitmap != null)
        gfx.DrawImage(thresholdBitmap, new PointF(nPosX - 3 + mnEventIconColWidth / 2 - thresholdBitmap.Width / 2, (oBoundries.Y + oBoundries.Height * .25F) - thresholdBitmap.Height / 2));

      //Print the event icon
      gfx.DrawImage(eventIcon, new PointF(nPosX + 3 + mnEventIconColWidth / 2 + eventIcon.Width / 2, (oBoundries.Y + oBoundries.Height * .25F) - eventIcon.Height / 2));

      // The threshold image is drawn 3 pixels left of the column centre and the event icon starts
      // 3 pixels right of it plus its own half width, placing the two side by side.
      nPosX += mnEventIconColWidth;

      //Print the reflectance
      SizeF reflectance;
      reflectance = gfx.MeasureString(sReflectance, arial9);

      // Only Fail changes the background; Marginal, NotApplicable and Pass all keep it white.
      Brush reflBackground = Brushes.White;
      switch (oEvent.ReflThresholdState)
      {
        case Jalvinor.CF.TestData.ThresholdStates.Fail:
          reflBackground = Brushes.Pink;
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Marginal:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.NotApplicable:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Pass:
          break;
      }

      // The fill starts 10 pixels into the reflectance column and stops 1 pixel before the loss
      // column when the columns fill the row: with X = 0 and width 800, it runs from 410 with
      // width 800 − 200 − 400 − 11 = 189. Its fixed 20-pixel height covers only the upper half of
      // a commented row.
      gfx.FillRectangle(reflBackground, nPosX + 10, oBoundries.Y + 1, oBoundries.Right - mnEventEventReflWidth - nPosX - 11, 20);
      gfx.DrawString(sReflectance, arial9, Brushes.Black, new PointF(nPosX + mnEventEventReflWidth / 2 - reflectance.Width / 2, (oBoundries.Y + oBoundries.Height * .25F) - reflectance.Height / 2));

      //Print the loss
      nPosX += mnEventEventReflWidth;
      SizeF loss;
      loss = gfx.MeasureString(strLoss, arial9);

      Brush lossBackground = Brushes.White;
      switch (oEvent.LossThresholdState)
      {
        case Jalvinor.CF.TestData.ThresholdStates.Fail:
          lossBackground = Brushes.Pink;
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Marginal:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.NotApplicable:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Pass:
          break;
      }

      // The loss fill runs from 16 pixels into the loss column to the row's right edge; with nPosX
      // = 600 and Right = 800 it starts at 616 and is 184 wide.
      gfx.FillRectangle(lossBackground, nPosX + 16, oBoundries.Y + 1, oBoundries.Right - nPosX - 16, 20);
      // Loss text is right-aligned with its right edge 20 pixels inside the column end: x = 600 +
      // 200 − text width − 20.
      gfx.DrawString(strLoss, arial9, Brushes.Black, new PointF(nPosX + mnEventLossWidth - loss.Width - 20, (oBoundries.Y + oBoundries.Height * .25F) - loss.Height / 2));

      // This horizontal line at mid-height separates data from comment, running from the index
      // divider to the right edge and leaving the index cell undivided.
      Point upper = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height / 2);
      Point lower = new Point(oBoundries.Right, oBoundries.Y + oBoundries.Height / 2);
      gfx.DrawLine(Pens.Black, upper, lower);

      gfx.DrawRectangle(Pens.Black, oBoundries);
      arial9.Dispose();
    }

    /// <summary>
    /// Same columns and backgrounds as the commented overload, but with no comment area every value
    /// is centred at half the row height.
    /// </summary>
    public void PrintEventRow(Graphics gfx, Rectangle oBoundries, int nIndex, Jalvinor.CF.OTDR.Logic.CEvent oEvent)
    {
      Font arial9 = new Font("Arial", 9, FontStyle.Regular);
      Font wingdings = new Font("Wingdings", 9);

      int nPosX = oBoundries.X;

      //Set up for the index
      string strIndex = nIndex.ToString();

      //Get the images
      Image thresholdBitmap = FindThresholdBitmap(oEvent);
      Image eventIcon = FindEventIcon(oEvent);

      //Set up for the distance
      string sDistance = ((Jalvinor.CF.Distance)oEvent.Location).InCurrentUnits.ToString("0.00");

      //Set up for the Reflectance
      string sReflectance = string.Empty;
      {
        if (oEvent.IsReflective)
        {
          sReflectance = (oEvent.Reflectance).ToString("0.00");
        }
        else
        {
          sReflectance = "--";
        }
      }
      //Set up for the loss
      string strLoss = string.Empty;
      {
        if (oEvent.Type != Jalvinor.CF.OTDR.Logic.EventTypes.End)
        {
          strLoss = oEvent.Loss.ToString("0.00");
        }
        else
        {
          strLoss = "--";
        }
      }

      //Print the divider line
      {
        Point topLeft = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y);
        Point bottomLeft = new Point(oBoundries.X + mnEventIndexColWidth, oBoundries.Y + oBoundries.Height);

        gfx.DrawLine(Pens.Black, topLeft, bottomLeft);
      }

      //Print the index
      {
        SizeF index;
        index = gfx.MeasureString(strIndex, arial9);
        gfx.DrawString(strIndex, arial9, Brushes.Black, new PointF(nPosX + mnEventIndexColWidth / 2 - index.Width / 2, (oBoundries.Y + oBoundries.Height / 2 - index.Height / 2)));
      }
      // Each column's left edge is the running sum of the preceding widths, so drawing order must
      // follow column order.
      nPosX += mnEventIndexColWidth;

      //Print the distance
      {
        SizeF distance;
        distance = gfx.MeasureString(sDistance, arial9);
        gfx.DrawString(sDistance, arial9, Brushes.Black, new PointF(nPosX + mnEventLocationWidth / 2 - distance.Width / 2, (oBoundries.Y + oBoundries.Height / 2 - distance.Height / 2)));
      }
      nPosX += mnEventLocationWidth;

      //Print the threshold checkmark
      if (thresholdBitmap != null)
        gfx.DrawImage(thresholdBitmap, new PointF(nPosX - 3 + mnEventIconColWidth / 2 - thresholdBitmap.Width / 2, (oBoundries.Y + oBoundries.Height / 2 - thresholdBitmap.Height / 2)));

      //Print the event icon
      gfx.DrawImage(eventIcon, new PointF(nPosX + 3 + mnEventIconColWidth / 2 + eventIcon.Width / 2, (oBoundries.Y + oBoundries.Height / 2 - eventIcon.Height / 2)));

      nPosX += mnEventIconColWidth;

      //Print the reflectance
      SizeF reflectance;
      reflectance = gfx.MeasureString(sReflectance, arial9);

      Brush reflBackground = Brushes.White;
      switch (oEvent.ReflThresholdState)
      {
        case Jalvinor.CF.TestData.ThresholdStates.Fail:
          reflBackground = Brushes.Pink;
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Marginal:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.NotApplicable:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Pass:
          break;
      }

      // Same reflectance fill as the commented row; with a 20-pixel row its height covers the row
      // apart from the top pixel.
      gfx.FillRectangle(reflBackground, nPosX + 10, oBoundries.Y + 1, oBoundries.Right - mnEventEventReflWidth - nPosX - 11, 20);
      gfx.DrawString(sReflectance, arial9, Brushes.Black, new PointF(nPosX + mnEventEventReflWidth / 2 - reflectance.Width / 2, (oBoundries.Y + oBoundries.Height / 2 - reflectance.Height / 2)));

      //Print the loss
      nPosX += mnEventEventReflWidth;
      SizeF loss;
      loss = gfx.MeasureString(strLoss, arial9);

      Brush lossBackground = Brushes.White;
      switch (oEvent.LossThresholdState)
      {
        case Jalvinor.CF.TestData.ThresholdStates.Fail:
          lossBackground = Brushes.Pink;
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Marginal:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.NotApplicable:
          break;
        case Jalvinor.CF.TestData.ThresholdStates.Pass:
          break;
      }

      // The loss cell background runs to the row's right edge, matching the commented overload.
      gfx.FillRectangle(lossBackground, nPosX + 16, oBoundries.Y + 1, oBoundries.Right - nPosX - 16, 20);
      gfx.DrawString(strLoss, arial9, Brushes.Black, new PointF(nPosX + mnEventLossWidth - loss.Width - 20, (oBoundries.Y + oBoundries.Height / 2 - loss.Height / 2)));

      // The outer border is drawn last so it lies over the cell fills.
      gfx.DrawRectangle(Pens.Black, oBoundries);
      arial9.Dispose();
      wingdings.Dispose();
    }


    #endregion Print Methods
  }

}
