/*
 * Checks the ATStandards rule catalogue. Rules are saved as XML through RuleFormatProvider into a
 * Rules folder, loaded, found by fibre type and name, filed under category keys and deleted. Other
 * tests grade a power reading against a loaded rule, list keys after SetRule, and round-trip the
 * version in Set_AT_RemoteContext through bytes. ATStandards is reached only through static
 * members, so its catalogue outlives each test; a random tag on every rule name keeps names from
 * colliding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvinor.CF.AutoTest.Logic;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P021
{
    public class ATStandardsTests : IDisposable
    {
        /// <summary>
        /// The Rules folder sits inside a unique temp parent, and Dispose deletes that parent.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "P021_" + Guid.NewGuid().ToString("N"), "Rules");
        /// <summary>
        /// Six hex characters from a Guid make each instance's rule names distinct within the
        /// static catalogue.
        /// </summary>
        private readonly string mTag = Guid.NewGuid().ToString("N").Substring(0, 6);

        public ATStandardsTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(mDir), true);
        }

        /// <summary>
        /// Builds a single-mode rule with limits of 2.0 dB at 1310 nm and 1.8 dB at 1550 nm. It
        /// saves the rule under the file name CreateFilename gives, which is the name LoadRules and
        /// DeleteRule expect.
        /// </summary>
        private Rule WriteRule(string name, bool editable, ATStandardsTypes std, ATRulesTypes type)
        {
            SortedList<int, LossData> limits = new SortedList<int, LossData>();
            limits.Add(1310, new LossData(2.0f, 0f));
            limits.Add(1550, new LossData(1.8f, 0f));
            Rule rule = new Rule(name, "test rule", limits, 3.0f);
            rule.FiberType = FiberTypes.Singlemode;
            rule.StandardsType = std;
            rule.RuleType = type;
            rule.IsEditable = editable;
            using (FileStream fs = File.Create(Path.Combine(mDir, ATStandards.CreateFilename(rule))))
                new RuleFormatProvider().Save(rule, fs, false);
            return rule;
        }

        [Fact]
        public void LoadsRuleCatalogueFromRulesFolderAndNamesRuleFiles()
        {
            string cabling = "CAB" + mTag, user = "USR" + mTag;
            WriteRule(cabling, false, ATStandardsTypes.Cabling, ATRulesTypes.TIA);
            WriteRule(user, true, ATStandardsTypes.Application, ATRulesTypes.User);
            // A stray text file sits beside the rule files, and loading still succeeds.
            File.WriteAllText(Path.Combine(mDir, "notes.txt"), "not a rule");

            ATStandards.LoadRules(mDir);

            Rule loaded = ATStandards.GetRule(FiberTypes.Singlemode, cabling);
            Assert.NotNull(loaded);
            Assert.Equal(2.0f, loaded.LossThresholds[1310].Max, 3);
            Assert.Equal(1.8f, loaded.LossThresholds[1550].Max, 3);
            // GetCablingStandard finds the Cabling rule and returns null for the Application rule
            // of the same fibre type.
            Assert.NotNull(ATStandards.GetCablingStandard(FiberTypes.Singlemode, cabling));
            Assert.Null(ATStandards.GetCablingStandard(FiberTypes.Singlemode, user));
            // The file name prefix follows the rule type: "Rule_" for the TIA rule and "User_" for
            // the user rule, then the name, the fibre type and ".xml".
            Assert.Equal("Rule_" + cabling + "_Singlemode.xml", ATStandards.CreateFilename(loaded));
            Assert.Equal("User_" + user + "_Singlemode.xml", ATStandards.CreateFilename(ATStandards.GetRule(FiberTypes.Singlemode, user)));
            // RuleCatKeys2 maps a category key made from the rule to the keys of the rules in that
            // category.
            Assert.Contains(loaded.Key, ATStandards.RuleCatKeys2[ATStandards.CreateRuleCatKey(loaded)]);

            // DeleteRule removes both the file and the catalogue entry.
            Assert.True(ATStandards.DeleteRule(FiberTypes.Singlemode, user, mDir));
            Assert.False(File.Exists(Path.Combine(mDir, "User_" + user + "_Singlemode.xml")));
            Assert.Null(ATStandards.GetRule(FiberTypes.Singlemode, user));
        }

        [Theory]
        [InlineData(1310, -11.2, ThresholdStates.Pass)]
        [InlineData(1310, -11.7, ThresholdStates.Marginal)]
        [InlineData(1310, -12.1, ThresholdStates.Fail)]
        [InlineData(850, -11.2, ThresholdStates.NotApplicable)]
        public void PowerReadingIsGradedAgainstLoadedRule(int wavelength, double power, ThresholdStates expected)
        {
            string name = "GRD" + mTag;
            WriteRule(name, false, ATStandardsTypes.Cabling, ATRulesTypes.ISO);
            ATStandards.LoadRules(mDir);
            Rule rule = ATStandards.GetRule(FiberTypes.Singlemode, name);

            // reference -10 dBm: loss = reference - power; marginal band 0.5 dB below the 2.0 dB limit
            PowerMeasurement reading = new PowerMeasurement(wavelength, power, -10.0);
            // With a -10 dBm reference, -11.2 is a 1.2 dB loss (Pass), -11.7 is 1.7 dB (Marginal,
            // inside the 0.5 dB band) and -12.1 is 2.1 dB (Fail). At 850 nm the rule has no limit,
            // so a zero LossData is passed and the grade is NotApplicable.
            LossData limit = rule.LossThresholds.ContainsKey(wavelength) ? rule.LossThresholds[wavelength] : new LossData(0f, 0f);
            Assert.Equal(expected, rule.EvaluateThreshold(reading, new LossData(0.5f, 0f), limit));
        }

        [Fact]
        public void GetKeysListsLoadedRulesOfCategory()
        {
            // This rule is never written to disk: SetRule puts it straight into the catalogue, and
            // GetKeys finds it by fibre type, standard, rule type and specific fibre.
            Rule rule = new Rule();
            rule.Name = "KEY" + mTag;
            rule.FiberType = FiberTypes.Multimode;
            rule.StandardsType = ATStandardsTypes.Application;
            rule.RuleType = ATRulesTypes.Ethernet;
            rule.SpecificFiberType = FiberTypeActual.OM3_LaserOptimized_50_125um;
            ATStandards.SetRule(rule);

            List<string> keys = ATStandards.GetKeys(FiberTypes.Multimode, ATStandardsTypes.Application, ATRulesTypes.Ethernet, FiberTypeActual.OM3_LaserOptimized_50_125um);
            Assert.NotNull(keys);
            Assert.Contains(rule.Key, keys);
        }

        [Fact]
        public void RemoteContextKeepsTwoPartVersionThroughByteBlock()
        {
            Set_AT_RemoteContext sent = new Set_AT_RemoteContext();
            sent.RemoteVersionString = "2.3";
            byte[] block = new byte[sent.MySizeInBytes];
            // The block is sized by MySizeInBytes and written and read with the same false flag.
            // "2.3" comes back as Version(2, 3, 0, 0), so the missing parts read as zero.
            sent.LoadToByteArray(0, ref block, false);

            Set_AT_RemoteContext read = new Set_AT_RemoteContext();
            read.LoadFromByteArray(0, ref block, false);
            Assert.Equal(new Version(2, 3, 0, 0), read.RemoteVersion);
        }
    }
}
