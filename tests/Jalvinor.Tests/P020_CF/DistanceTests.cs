/*
 * Checks that Distance stores its value as raw millimetres and converts it to other units and to
 * formatted strings, that it tracks dirty state and raises its event, that IORDistance scales with
 * the refractive index, and that ByteArrayUtil computes a CRC and packs little-endian numbers.
 */
using System.Globalization;
using Jalvinor.CF;
using Xunit;

namespace Jalvinor.Tests.P020
{
    public class DistanceTests
    {
        [Fact]
        public void ConvertsRawMillimetersBetweenUnitsAndFormats()
        {
            // 1.5 km is 1,500,000 mm, which is 1500 m, or 1,500,000 / 304.8 ≈ 4921.26 ft.
            Distance d = new Distance(DistanceUnitTypes.Kilometers, 1.5f);
            Assert.Equal(1500000, d.RawMillimeters);
            Assert.Equal(1500f, d.GetInUnits(DistanceUnitTypes.Meters), 3);
            Assert.Equal(4921.26f, d.GetInUnits(DistanceUnitTypes.Feet), 1);

            d.DistanceUnits = DistanceUnitTypes.Meters;
            // Under the invariant culture the two flag pairs give grouped one-decimal metres
            // ("1,500.0 m") and ungrouped three-decimal kilofeet, since 1,500,000 / 304,800 ≈
            // 4.921.
            Assert.Equal("1,500.0 m", d.ToString(true, true, CultureInfo.InvariantCulture));
            d.DistanceUnits = DistanceUnitTypes.Kilofeet;
            Assert.Equal("4.921 kft", d.ToString(false, true, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ChangingValueMarksDirtyAndRaisesDirtyEvent()
        {
            Distance d = new Distance(1000);
            d.IsDirty = false;
            int raised = 0;
            d.Dirty += (s, e) => raised++;

            // Writing the value it already holds leaves IsDirty false; only the change to 2 m
            // below sets it and raises Dirty.
            d.RawMillimeters = 1000;
            Assert.False(d.IsDirty);
            d.SetInUnits(DistanceUnitTypes.Meters, 2f);
            Assert.True(d.IsDirty);
            Assert.Equal(2000, d.RawMillimeters);
            Assert.True(raised > 0);
        }

        [Fact]
        public void IORDistanceScalesByIndexOfRefraction()
        {
            // At DEFAULT_IOR, 1,000,000 mm reads as 1000 m. A 1% higher index gives 1000 / 1.01 ≈
            // 990.1 m, so the shown length divides by the ratio of the new index to the default.
            IORDistance d = new IORDistance(1000000, IORDistance.DEFAULT_IOR);
            d.DistanceUnits = DistanceUnitTypes.Meters;
            Assert.Equal(1000f, d.InCurrentUnits, 2);
            d.IndexOfRefraction = IORDistance.DEFAULT_IOR * 1.01f;
            Assert.Equal(1000f / 1.01f, d.InCurrentUnits, 1);
        }

        [Fact]
        public void CrcIsCcitt()
        {
            // CRC-16/CCITT check value of "123456789" with seed 0xFFFF
            Assert.Equal(0x29B1, ByteArrayUtil.CRCUpdate(0xFFFF, "123456789"));
            byte[] buf = new byte[4];
            // -2 is written from offset 1 with the low byte first; reading the same two bytes
            // gives -2 when signed and 0xFFFE when unsigned.
            ByteArrayUtil.NumToByteArrayLSB((short)-2, buf, 1);
            Assert.Equal(-2, ByteArrayUtil.ByteArrayToNumLSB(buf, 1, 2, true));
            Assert.Equal(0xFFFE, ByteArrayUtil.ByteArrayToNumLSB(buf, 1, 2, false));
        }
    }
}
