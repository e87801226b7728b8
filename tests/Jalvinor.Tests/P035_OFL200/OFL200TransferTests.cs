using System.IO;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Devices.OFL200.Communications;
using Jalvinor.Tests.P008;
using Xunit;

namespace Jalvinor.Tests.P035
{
    public class OFL200TransferTests
    {
        /// <summary>The viewer's "Transfer to OFL200" path: list the traces, fetch them (each with its own fiber number), save one as .sor.</summary>
        [Fact]
        public void ListsTransfersAndSavesTrace()
        {
            string dir = DeviceDownloadTests.Ofl200Folder();
            using (StandInDevice dev = new StandInDevice("ofl200", dir))
            {
                OFL200 ofl = new OFL200();
                bool connected = false;
                ofl.OFL200Connected += delegate { connected = true; };
                ofl.Connect(dev.Pty);
                Assert.True(connected);
                Assert.Equal(new[] { "RISER_012", "RISER_013" }, ofl.GetFileNames());
                CTrace trace = ofl.GetFile("RISER_012");
                Assert.Equal(400, trace.DataPointCount);
                Assert.Equal(1310, trace.Wavelength);
                Assert.Equal(12, trace.FiberID);
                Assert.Equal(13u, ofl.GetFile("RISER_013").FiberNumber);
                ofl.Disconnect();
                string file = Path.Combine(dir, trace.Filename);
                using (Stream s = File.Create(file))
                    new SORFormatProvider().Save(trace, s, true);
                using (Stream s = File.OpenRead(file))
                {
                    CTrace saved = new SORFormatProvider().Load(s, true);
                    Assert.Equal(400, saved.DataPointCount);
                    Assert.Equal(12u, saved.FiberNumber);
                    // the points keep the instrument's spacing: range / points
                    Assert.Equal(400, saved.PWSections[0].DataPointCount);
                    Assert.Equal(saved.Range.RawMillimeters / 400, saved.PWSections[0].DataPointSpacing);
                }
            }
        }
    }
}
