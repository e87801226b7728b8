/*
 * Checks the fibre-type table built by InstrumentBase.CreateSupportedFTAValues: how many entries
 * it has, that it is keyed by FiberTypeActual names, and the refractive index stored for each
 * wavelength of a type. It also checks that every call builds a fresh table.
 */
using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P028
{
    public class InstrumentBaseTests
    {
        [Fact]
        public void SupportedFiberTypesCarryRefractiveIndexPerWavelength()
        {
            FiberTypeActualList list = InstrumentBase.CreateSupportedFTAValues();

            // The table has twelve entries and no key for None, so adding or dropping a type makes
            // this fail.
            Assert.Equal(12, list.Count);
            Assert.False(list.ContainsKey(FiberTypeActual.None.ToString()));

            // looked up by name as the fibre editor does
            FiberTypeActualInfo os2 = list[FiberTypeActual.OS2.ToString()];
            // OS2's index is read two ways, directly through GIRValues and through GetGIR;
            // OS2_Plus gives the same 1310 nm value.
            Assert.Equal(new[] { 1310, 1550 }, os2.Wavelengths);
            Assert.Equal(1.4677f, os2.GIRValues[1310]);
            Assert.Equal(1.4682f, os2.GIRValues[1550]);
            Assert.Equal(1.4677f, list[FiberTypeActual.OS2_Plus.ToString()].GetGIR(1310));

            FiberTypeActualInfo om1 = list[FiberTypeActual.OM1_62_5_125um.ToString()];
            Assert.Equal(1.496f, om1.GetGIR(850));
            Assert.Equal(1.491f, om1.GetGIR(1300));
            Assert.Equal(1.49f, list[FiberTypeActual.OM3_LaserOptimized_50_125um.ToString()].GetGIR(850));
            Assert.Equal(1.486f, list[FiberTypeActual.MMUser50_125um.ToString()].GetGIR(1300));

            // each call gives its own entries, so editing one list leaves the next untouched
            om1.SetGIR(850, 1.5f);
            Assert.Equal(1.496f, InstrumentBase.CreateSupportedFTAValues()[FiberTypeActual.OM1_62_5_125um.ToString()].GetGIR(850));
        }
    }
}
