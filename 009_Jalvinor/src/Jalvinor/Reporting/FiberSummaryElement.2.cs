/*
 * Draws a three-row settings table for the active trace of a trace collection: the loss,
 * reflectance and end thresholds, module, cable type, fiber type, and launch and receive cable
 * lengths.
 */
using System.Drawing;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Reporting
{
    public class FiberSummaryElement : FixedVerticalFlowElement
    {
        CTraces mTraces;

        static Font BigFont = new Font("Arial", 16, FontStyle.Bold);
        readonly Font NormalFont = new Font("Arial", 9);

        public FiberSummaryElement(CTraces Traces)
        {
            mTraces = Traces;
        }

        /// <summary>
        /// Draws only when the collection holds traces. With none it draws nothing, leaves the
        /// rendered height unchanged and still returns true.
        /// </summary>
        public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
        {
            if (mTraces.Count > 0)
            {
                #region Header
                // Three rows of three label/value pairs: columns 0–1 hold thresholds, 2–3
                // equipment and cable, and 4–5 launch and receive lengths. Row 2, columns 4 and 5,
                // are never filled and stay null.
                string[,] Header = new string[3, 6];
                CTrace Active = mTraces.ActiveTrace;
                Header[0, 0] = FiberOpticSummary.Properties.Resources.Print_LossThresh;
                // Thresholds use "#0.00", so 0.5 becomes "0.50" before it is combined with the dB
                // unit.
                Header[0, 1] = string.Format(FiberOpticSummary.Properties.Resources.Format_DistAndUnit,Active.LossThreshold.ToString("#0.00"), FiberOpticSummary.Properties.Resources.Unit_dB);
                Header[0, 2] = FiberOpticSummary.Properties.Resources.Print_Module;
                Header[0, 3] = Active.MainFrameID;
                Header[0, 4] = FiberOpticSummary.Properties.Resources.Print_LaunchCable;
                Header[0, 5] = string.Format("{0} {1}", Active.UserOffset.InCurrentUnits, Active.UserOffset.DistanceUnitsAbbrev);

                Header[1, 0] = FiberOpticSummary.Properties.Resources.Print_ReflThresh;
                Header[1, 1] = string.Format(FiberOpticSummary.Properties.Resources.Format_DistAndUnit, Active.ReflThreshold.ToString("#0.00"), FiberOpticSummary.Properties.Resources.Unit_dB);
                Header[1, 2] = FiberOpticSummary.Properties.Resources.Print_CableType;
                Header[1, 3] = Active.CableType;
                Header[1, 4] = FiberOpticSummary.Properties.Resources.Print_RecieveCable;
                Header[1, 5] = string.Format("{0} {1}", Active.ReceiveCableLength.InCurrentUnits, Active.ReceiveCableLength.DistanceUnitsAbbrev);

                Header[2, 0] = FiberOpticSummary.Properties.Resources.Print_EndThresh;
                Header[2, 1] = string.Format(FiberOpticSummary.Properties.Resources.Format_DistAndUnit, Active.EndThreshold.ToString("#0.00"), FiberOpticSummary.Properties.Resources.Unit_dB);
                Header[2, 2] = FiberOpticSummary.Properties.Resources.Print_Port;

                // Fiber types other than multimode and singlemode leave this cell null.
                switch (Active.FiberType)
                {
                    case Jalvinor.CF.TestData.FiberTypes.Multimode:
                        Header[2, 3] = FiberOpticSummary.Properties.Resources.Print_MM;
                        break;
                    case Jalvinor.CF.TestData.FiberTypes.Singlemode:
                        Header[2, 3] = FiberOpticSummary.Properties.Resources.Print_SM;
                        break;
                }

                TableEx summary = new TableEx(Header);
                // The height passed in is the previously rendered height. DrawTable in BestFit
                // mode returns the height actually used, and that value is stored for the layout.
                Rectangle Location = new Rectangle(location.X, location.Y, MaxWidth, mnRenderedHeight);
                mnRenderedHeight = summary.DrawTable(Location, gfx,TableEx.Modes.BestFit);
                #endregion
            }
            return true;
        }
    }
}
