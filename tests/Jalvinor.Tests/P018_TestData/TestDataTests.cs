/*
 * Exercises the test-data model: grading power readings against a rule, copying jobs and rules,
 * updating the calibration list, ordering rules by result, and exporting a job to CSV. Two static
 * helpers build the shared fixture. MakeRule gives a single-mode cabling rule with a 2.0 dB
 * total-loss limit at 1310 nm. MakeFiber gives fibre 1 with an A-to-Z and a Z-to-A reading at 1310
 * nm, each with the loss the caller asks for. Every test builds its own objects, and only the CSV
 * test writes to disk, in a fresh temp folder that it removes afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvinor.CF;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P018
{
    public class TestDataTests
    {
        // Single-mode cabling rule: at 1310 nm a total loss above 2.0 dB fails.
        private static Rule MakeRule()
        {
            // The threshold list starts empty, so the single 1310 nm entry added below is the only
            // wavelength this rule has a limit for.
            Rule rule = new Rule("R1", "test rule", new SortedList<int, LossData>(), 0f);
            rule.FiberType = FiberTypes.Singlemode;
            rule.StandardsType = ATStandardsTypes.Cabling;
            rule.RuleType = ATRulesTypes.User;
            rule.RuleLossType = RuleLossTypes.TotalLoss;
            // The first LossData value is the one read back as Max elsewhere, so 2.0 dB is the
            // most loss a 1310 nm reading may have.
            rule.LossThresholds.Add(1310, new LossData(2.0f, 0f));
            return rule;
        }

        /// <summary>
        /// Both readings use a -10 dBm reference and a power equal to the reference minus the
        /// wanted loss, so a loss of 1.2 gives -11.2 dBm, which the CSV rows below print as
        /// "-11.2,-10,1.2".
        /// </summary>
        private static Fiber MakeFiber(double lossAZ, double lossZA)
        {
            Fiber fiber = new Fiber(1);
            fiber.FiberType = FiberTypes.Singlemode;
            fiber.LengthMeasurement = new LengthMeasurement(1310, DistanceUnitTypes.Kilometers, 1.0);
            PowerMeasurement az = new PowerMeasurement(1310, -10.0 - lossAZ, -10.0);
            // Only the return reading needs its direction set; the first reading sets none and is
            // still graded under the A-to-Z key.
            PowerMeasurement za = new PowerMeasurement(1310, -10.0 - lossZA, -10.0) { Direction = TestDirections.ZToA };
            fiber.Measurements.Add(az);
            fiber.Measurements.Add(za);
            return fiber;
        }

        [Fact]
        public void MarginalLimitGradesReadingsNearTheMaximum()
        {
            Fiber fiber = MakeFiber(1.2, 1.7);
            // A 0.5 dB marginal band below the 2.0 dB limit makes losses between 1.5 and 2.0 dB
            // marginal, so 1.2 passes and 1.7 grades Marginal.
            fiber.MarginalMeasurement = new MarginalMeasurement(1310, 0.5);

            // The result holds one state per reading, keyed by PowerMeasurement.MakeKey from
            // wavelength and direction.
            Dictionary<string, ThresholdStates> states = MakeRule().CheckAllPowerMeasurements(fiber);

            Assert.Equal(ThresholdStates.Pass, states[PowerMeasurement.MakeKey(1310, TestDirections.AToZ)]);
            Assert.Equal(ThresholdStates.Marginal, states[PowerMeasurement.MakeKey(1310, TestDirections.ZToA)]);
            // CheckStatus gives one state for the whole fibre; here the 2.1 dB return loss is over
            // 2.0, so the fibre fails.
            Assert.Equal(ThresholdStates.Fail, MakeRule().CheckStatus(MakeFiber(1.2, 2.1)));
        }

        [Fact]
        public void CopiedJobKeepsFiberConnectors()
        {
            // The fibre hangs off job, then route, then cable; the copy must reach it through the
            // same chain with both connector names intact.
            JobClass job = new JobClass("North");
            job.ActiveRoute = new Route("Hub", "Pole7");
            job.ActiveCable = new Cable("C12");
            Fiber fiber = MakeFiber(1.2, 1.7);
            fiber.FiberConnector1 = "LC";
            fiber.FiberConnector2 = "ST";
            job.ActiveCable.Fibers.Add(fiber);

            // CopyTo fills a blank JobClass, and the copied fibre is looked up by its number, 1.
            JobClass copy = new JobClass();
            job.CopyTo(copy);

            Fiber copied = copy.ActiveCable.Fibers.GetFiber(1);
            Assert.Equal("LC", copied.FiberConnector1);
            Assert.Equal("ST", copied.FiberConnector2);
        }

        [Fact]
        public void AddOrUpdateStoresANewCalDateForAListedModel()
        {
            // The second entry has the same model and serial as the listed one, so AddOrUpdate
            // updates the entry under that key: it takes the new CalDate and moves ModifiedTime
            // off DateTime.MinValue.
            CModelInfoList models = new CModelInfoList();
            models.Add(new CModelInfo("OPM5", "SN1", null));
            CModelInfo recalibrated = new CModelInfo("OPM5", "SN1", null) { CalDate = new DateTime(2021, 3, 1) };

            models.AddOrUpdate(recalibrated);

            Assert.Equal(new DateTime(2021, 3, 1), models[recalibrated.Key].CalDate);
            Assert.NotEqual(DateTime.MinValue, models[recalibrated.Key].ModifiedTime);
        }

        [Fact]
        public void CompareToByRuleResultPutsNoneAfterGradedResults()
        {
            // NotApplicable is the ungraded result; the comparer returns -1 for graded versus
            // ungraded, so a sort places ungraded rules last.
            RuleInfo none = new RuleInfo("N", FiberTypes.Singlemode, ThresholdStates.NotApplicable);
            RuleInfo pass = new RuleInfo("P", FiberTypes.Singlemode, ThresholdStates.Pass);

            Assert.Equal(-1, RuleList.CompareToByRuleResult(pass, none));
            Assert.Equal(1, RuleList.CompareToByRuleResult(none, pass));
        }

        [Fact]
        public void CopyToCopiesFieldsToStringLeavesOut()
        {
            // Rev and MaxConnections are set only on the source, so their values turning up on a
            // freshly made destination shows that CopyTo carries them.
            Rule src = MakeRule();
            src.Rev = "C";
            src.MaxConnections = 4;
            Rule dest = MakeRule();
            src.CopyTo(dest);
            Assert.Equal("C", dest.Rev);
            Assert.Equal(4, dest.MaxConnections);
        }

        [Fact]
        public void ExportToCSVWritesJobToGivenPath()
        {
            // The rule sits in the job's rule list and, as a RuleInfo, on the cable. The fibre's
            // losses are 1.2 and 2.5 dB, so the export holds one Pass row and one Fail row.
            Rule rule = MakeRule();
            JobClass job = new JobClass("North");
            job.Rules.Add(rule);
            job.ActiveRoute = new Route("Hub", "Pole7");
            job.ActiveCable = new Cable("C12");
            job.ActiveCable.Rules.Add(new RuleInfo(rule));
            job.ActiveCable.Fibers.Add(MakeFiber(1.2, 2.5));

            string dir = Path.Combine(Path.GetTempPath(), "P018_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "job.csv");
                // Each line starts with a three-digit field and then a section code: 1.0 for the
                // job, 2.1 for the route ("Hub_Pole7"), 3.1 for the cable, 4.1 for the fibre, 5.0
                // for the reading header ending in the rule name, and 5.1 for the readings.
                job.ExportToCSV(file);

                string[] lines = File.ReadAllLines(file);
                Assert.Equal("001,1.0,Job Name:North", lines[0]);
                Assert.Equal("005,2.1,Hub_Pole7", lines[4]);
                Assert.Equal("007,3.1,C12", lines[6]);
                // The fibre row prints the 1.0 km LengthMeasurement as "1km".
                Assert.Equal("009,4.1,1,1km,Singlemode,None,2,SC,SC,0,Both,,", lines[8]);
                Assert.Contains(lines, l => l.Contains(",5.0,") && l.EndsWith(",R1"));
                // Reading rows give wavelength, power, reference, loss and direction, with the
                // grade in the last cell: 1.2 dB passes and 2.5 dB fails against 2.0.
                Assert.Contains(lines, l => l.Contains(",5.1,1,1310nm,-11.2,-10,1.2,AToZ,") && l.EndsWith(",Pass"));
                Assert.Contains(lines, l => l.Contains(",5.1,1,1310nm,-12.5,-10,2.5,ZToA,") && l.EndsWith(",Fail"));
                // Without instruments or models, each reading row still has the header's cells (empty Main and Remote).
                int cells = Array.Find(lines, l => l.Contains(",5.0,")).Split(',').Length;
                Assert.All(Array.FindAll(lines, l => l.Contains(",5.1,")), l => Assert.Equal(cells, l.Split(',').Length));
            }
            finally
            {
                // Cleanup runs in finally, so the temp folder is removed even when an assertion
                // throws.
                Directory.Delete(dir, true);
            }
        }
    }
}
