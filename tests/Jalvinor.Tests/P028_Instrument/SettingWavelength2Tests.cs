/*
 * With two wavelengths and IsMulti set, the combined entry's Value joins them with a slash, while
 * RawValue gives the first one, 1310.
 */
using System.Collections.Generic;
using Jalvinor.CF.Instrument.Logic;
using Xunit;

namespace Jalvinor.Tests.P028
{
    public class SettingWavelength2Tests
    {
        [Fact]
        public void CombinedEntrySelectedReadsFirstWavelength()
        {
            SettingWavelength2 s = new SettingWavelength2(new List<ushort> { 1310, 1550 }, true);
            s.IsMulti = true;

            Assert.Equal("1310/1550", s.Value);
            Assert.Equal(1310, s.RawValue);
        }
    }
}
