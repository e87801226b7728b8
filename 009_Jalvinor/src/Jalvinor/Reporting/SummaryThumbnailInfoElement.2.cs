/*
 * Fills a 4×6 grid of label/value text from the active trace of the given trace collection and
 * hands it to TableEx to draw within the allowed width. The height DrawTable reports is stored in
 * mnRenderedHeight, so it reflects the last drawing. With no traces nothing is drawn or measured.
 */
using System.Drawing;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Reporting.FiberOpticSummary.Properties;

namespace Jalvinor.Reporting
{
  public class SummaryThumbnailInfoElement : FixedVerticalFlowElement
  {

    /// <summary>
    /// Trace collection given to the constructor; Render reads only its ActiveTrace and draws
    /// nothing when it is null or empty.
    /// </summary>
    private CTraces mTraces = null;

    private Font mNormFont = new Font("Arial", 9);
    /// <summary>
    /// The setter only swaps the reference; the Font it replaces is not disposed here.
    /// </summary>
    public Font NormalFont
    {
      get
      {
        return mNormFont;
      }
      set
      {
        mNormFont = value;
      }
    }

    #region Constractors

    public SummaryThumbnailInfoElement(CTraces Traces)
    {
      this.mTraces = Traces;
    }
    #endregion


    public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
    {
      // With a null or empty collection Render skips all drawing and still reports success.
      if (mTraces != null && mTraces.Count > 0)
      {
        // Each row holds three label/value pairs in columns 0–1, 2–3 and 4–5; the last row fills
        // only columns 0–3, so columns 4 and 5 there stay null.
        string[,] table = new string[4, 6];
        CTrace trace = mTraces.ActiveTrace;
        // INFO RECT
        table[0, 0] = Resources.Print_CableID;
        table[0, 1] = trace.CableID;
        table[0, 2] = Resources.Print_Module;
        table[0, 3] = trace.MainFrameID;
        table[0, 4] = Resources.Print_TestSite;
        table[0, 5] = trace.EndOneSite;

        table[1, 0] = Resources.Print_TestDate;
        table[1, 1] = trace.TimeStamp.ToString();
        table[1, 2] = Resources.Print_Port;
        // Fiber types other than these two leave table[1, 3] null.
        switch (trace.FiberType)
        {
          case Jalvinor.CF.TestData.FiberTypes.Multimode:
            table[1, 3] = Resources.Print_Port_MM;
            break;
          case Jalvinor.CF.TestData.FiberTypes.Singlemode:
            table[1, 3] = Resources.Print_Port_SM;
            break;
        }
        table[1, 4] = Resources.Print_FarSite;
        table[1, 5] = trace.EndTwoSite;

        table[2, 0] = Resources.Print_TestedBy;
        table[2, 1] = trace.Operator;
        table[2, 2] = Resources.Print_LaunchCable;
        table[2, 3] = ((Jalvinor.CF.Distance)trace.UserOffset).ToString("#,##0.#", true);
        // Print_Device_Location is a format string; MainFrameID fills its first placeholder.
        table[2, 4] = string.Format(Resources.Print_Device_Location, trace.MainFrameID);
        table[2, 5] = trace.OTDRLocation;

        table[3, 0] = Resources.Print_Operator2;
        table[3, 1] = trace.Operator2;
        table[3, 2] = Resources.Print_RecieveCable;
        table[3, 3] = ((Jalvinor.CF.Distance)trace.ReceiveCableLength).ToString("#,##0.#", true);

        TableEx table_info = new TableEx(table);

        Rectangle outline = new Rectangle();
        outline.Location = new Point(location.X, location.Y);
        outline.Width = MaxWidth;
        outline.Height = this.mnRenderedHeight;

        // DrawTable's return value replaces mnRenderedHeight, so the rendered height matches this
        // drawing.
        mnRenderedHeight = table_info.DrawTable(outline, gfx, TableEx.Modes.Normal);
      }
      // Returns true on both paths, whether or not a table was drawn.
      return true;
    }

  }
}
