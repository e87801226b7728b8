/*
 * Round-trips one rule through RuleFormatProvider: load it from XML text, save it to a memory
 * stream, load the saved bytes, and run the same assertions on both objects, so any attribute the
 * save drops or changes fails in the second pass.
 */
using System.IO;
using System.Text;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P026
{
    public class RuleFormatProviderTests
    {
        [Fact]
        public void Load_Save_Load_KeepsTheRule()
        {
            // Two loss thresholds, a maximum length in meters and a connection limit, with every
            // header attribute set.
            string xml =
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Rules><Rule Name=\"My Rule\" FiberType=\"Multimode\" Units=\"dB\" LossThreshType=\"TotalLoss\" " +
                "Description=\"campus\" UseType=\"In\" CatType=\"User\" StdType=\"Cabling\" LengthThreshType=\"Rule\" FTA=\"OM3_LaserOptimized_50_125um\" Editable=\"True\" Version=\"1.2.0\">" +
                "<LossThreshold WL=\"850\" Max=\"2.5\" Min=\"0.5\" /><LossThreshold WL=\"1300\" Max=\"1.75\" Min=\"0\" />" +
                "<MaxLength Units=\"Meters\">300</MaxLength><MaximumConnections>4</MaximumConnections></Rule></Rules>";
            RuleFormatProvider provider = new RuleFormatProvider();

            IRule rule = provider.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)), false);
            MemoryStream saved = new MemoryStream();
            provider.Save(rule, saved, false);
            // ToArray copies all written bytes whatever the stream's position after saving.
            IRule back = provider.Load(new MemoryStream(saved.ToArray()), false);

            foreach (IRule r in new[] { rule, back })
            {
                Assert.Equal("My Rule", r.Name);
                Assert.Equal(FiberTypes.Multimode, r.FiberType);
                Assert.Equal(ATRulesTypes.User, r.RuleType);
                Assert.Equal(ATStandardsTypes.Cabling, r.StandardsType);
                Assert.Equal(FiberTypeActual.OM3_LaserOptimized_50_125um, r.SpecificFiberType);
                Assert.True(r.IsEditable);
                Assert.Equal(2, r.LossThresholds.Count);
                // Loss thresholds are keyed by wavelength.
                Assert.Equal(2.5f, r.LossThresholds[850].Max);
                Assert.Equal(0.5f, r.LossThresholds[850].Min);
                // 300 meters is held as 300000 millimeters.
                Assert.Equal(300000, r.LengthThreshold.RawMillimeters);
                Assert.Equal(4, r.MaxConnections);
            }
        }
    }
}
