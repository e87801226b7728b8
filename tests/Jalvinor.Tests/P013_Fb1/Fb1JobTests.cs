/*
 * Tests loading fb1 job text into a JobClass. The text is twelve header lines followed by
 * fixed-width data lines built column by column. The eleventh header line holds the instrument
 * text (T420, V2.1 or T410) and the twelfth holds the job name. One test loads a rule file and a
 * rule map first, so the data line's standard key resolves to a rule and the cable gets a rule
 * result. The other test checks that a bad date in a data line makes Load throw.
 */
using System;
using System.IO;
using System.Text;
using Jalvinor.CF.AutoTest.Logic;
using Jalvinor.CF.IO.OPM.fb1;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P013
{
    public class Fb1JobTests : IDisposable
    {
        readonly string mDir = Path.Combine(Path.GetTempPath(), "P013_" + Guid.NewGuid().ToString("N"));

        public Fb1JobTests() { Directory.CreateDirectory(mDir); }
        public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

        /// <summary>Places each (1-based column, text) pair into one fixed-width T410 data line.</summary>
        static string Columns(params object[] colText)
        {
            // The line is 140 spaces wide and each text lands at index column - 1. So Columns(1,
            // "AB", 5, "C") gives "AB  C" once trailing spaces are trimmed. Arguments must come in
            // (int, string) pairs, and each text must end by column 140, or the cast or CopyTo
            // throws.
            char[] line = new string(' ', 140).ToCharArray();
            for (int i = 0; i < colText.Length; i += 2)
                ((string)colText[i + 1]).CopyTo(0, line, (int)colText[i] - 1, ((string)colText[i + 1]).Length);
            return new string(line).TrimEnd();
        }

        static string DataLine(string side1, string side2, string passFail)
        {
            // Column 32 holds the standard key TIA568 that the rule map resolves. Column 49 holds
            // the date that the bad-date test replaces with text that is not a date.
            return Columns(1, side1, 14, side2, 27, passFail, 32, "TIA568", 49, "2009-03-12",
                63, "1.10", 69, "1.20", 75, "1.30", 81, "1.40", 87, "150", 93, "-10.0", 100, "2", 103, "1",
                111, "2", 113, "1.50", 119, "1.60", 125, "1.70", 131, "1.80");
        }

        [Fact]
        public void Load_T420Report_WithRuleMap_GivesFibersAndRuleResult()
        {
            string rules = Path.Combine(mDir, "Rules");
            Directory.CreateDirectory(rules);
            File.WriteAllText(Path.Combine(rules, "tia.xml"),
                "<Rules><Rule Name=\"TIA-568-C\" FiberType=\"Singlemode\" CatType=\"TIA\" StdType=\"Cabling\" Version=\"1.0\">" +
                "<LossThreshold WL=\"1310\" Max=\"3\" Min=\"0\" /></Rule></Rules>");
            // The map sends key TIA568 to SinglemodeTIA-568-C, which is the rule's FiberType
            // followed by its Name. That same key is what job.Rules must contain below.
            File.WriteAllText(Path.Combine(rules, "RuleMap.xml"),
                "<RuleMap><Map Key=\"TIA568\" MappedTo=\"SinglemodeTIA-568-C\" /></RuleMap>");
            ATStandards.LoadRules(rules);
            fb1JobFormatProvider provider = new fb1JobFormatProvider();
            provider.LoadRuleMap(Path.Combine(rules, "RuleMap.xml"));
            string text = string.Join("\r\n", new[] { "ACME", "1 Main St", "", "", "", "DS", "", "", "", "", "T420, V2.1", "Campus",
                DataLine("PANEL A 1", "PANEL B 2", "PASS") });

            JobClass job = provider.Load(new MemoryStream(Encoding.ASCII.GetBytes(text)), false);

            Assert.True(job.JobFound);
            Assert.Equal("Campus", job.Name);
            Assert.Equal("ACME", job.Customer.CompanyName);
            // Both panel sides of the data line end up under route key Loc1_Loc2, and the one data
            // line yields two fibres.
            Cable cable = job.Routes["Loc1_Loc2"].Cables[0];
            Assert.Equal(2, cable.Fibers.Count);
            Fiber f1 = cable.Fibers.GetFiber(1);
            Assert.Equal(FiberTypes.Singlemode, f1.FiberType);
            Assert.Equal(2, f1.NumberOfConnections);
            int power = 0;
            foreach (MeasurementBase m in f1.Measurements)
                if (m is PowerMeasurement) { power++; Assert.True(m.Wavelength == 1310 || m.Wavelength == 1550); }
            Assert.Equal(4, power);
            Assert.Equal(1, cable.Rules.Count);
            Assert.Equal(ThresholdStates.Pass, cable.Rules[0].RuleResult);
            Assert.True(job.Rules.ContainsKey("SinglemodeTIA-568-C"));
        }

        [Fact]
        public void Load_DataLineWithBadDate_Throws()
        {
            string text = string.Join("\r\n", new[] { "ACME", "", "", "", "", "", "", "", "", "", "T410", "Job",
                Columns(1, "PANEL A 1", 14, "PANEL B 2", 27, "PASS", 49, "not a date") });

            Assert.ThrowsAny<FormatException>(() => new fb1JobFormatProvider().Load(new MemoryStream(Encoding.ASCII.GetBytes(text)), false));
        }
    }
}
