using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using Xunit;

namespace Jalvinor.Tests.P019
{
    public class TraceGraphLSATests
    {
        // 10 km, 1001 points (10 m a point), 100 ns pulse; the fiber loses 4 mdB a point (0.4 dB/km)
        private static CTraces MakeTraces()
        {
            CDrawnTrace trace = new CDrawnTrace();
            CPWSection section = new CPWSection();
            section.PulseWidth = 100;
            section.DataPointCount = 1001;
            trace.PWSections.Add(section);
            ushort[] points = new ushort[1001];
            for (int i = 0; i < points.Length; i++)
                points[i] = (ushort)(5000 + 4 * i);
            trace.SetDataPointArray(points);
            trace.Range.RawMillimeters = 10000000;
            trace.Cursors.Clear();
            trace.Cursors.Add(new CCursor(trace, 2000000));   // A at 2 km = point 200
            trace.Cursors.Add(new CCursor(trace, 6000000));   // B at 6 km = point 600
            CTraces traces = new CTraces();
            traces.Add(trace);
            traces.ActiveTraceIndex = 0;
            return traces;
        }

        [Theory]
        [InlineData(LSAModes.TwoPoint, 1.6f, EventTypes.TwoPoint)]      // level at B minus level at A
        [InlineData(LSAModes.Attenuation, 0.4f, EventTypes.UnknownSplice)] // dB/km fitted from A to B
        [InlineData(LSAModes.Start, 5.8f, EventTypes.Start)]            // fit right of A, level at A
        [InlineData(LSAModes.End, 7.4f, EventTypes.End)]                // fit left of B, level at B
        public void LSALineComputesLossOnTrace(LSAModes mode, float expected, EventTypes type)
        {
            using (CTraceGraph graph = new CTraceGraph(MakeTraces()))
            {
                graph.SetLSAMode(mode);
                Assert.Equal(expected, graph.LSALine.CalculateLSALoss(), 3);
                Assert.Equal(type, graph.LSALine.LSAType);
            }
        }

        [Fact]
        public void MiniGraphDrawsTracesAssignedAfterSizing()
        {
            using (CTraceMiniGraph mini = new CTraceMiniGraph())
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(200, 100))
            {
                mini.Size = new System.Drawing.Size(200, 100);
                mini.Traces = MakeTraces();
                mini.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, 200, 100));
                bool drawn = false;
                for (int x = 0; x < 200 && !drawn; x++)
                    drawn = bmp.GetPixel(x, 50).ToArgb() != System.Drawing.Color.White.ToArgb();
                Assert.True(drawn);
            }
        }
    }
}
