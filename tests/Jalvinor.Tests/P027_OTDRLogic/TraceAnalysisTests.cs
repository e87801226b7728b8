/*
 * Exercises OTDR trace analysis on synthetic traces from TraceMaker: automatic event detection per
 * module family, the link start at a user offset, refusal of a pulse too short for the range,
 * threshold rating of events and of the link, link loss and ORL between marked events, loss
 * rollup, and the mapping of file extensions to OTDR formats. AutoEvents.CurrentOverrideAlgorithm
 * is static, so the detection tests set it to None before a run and reset it afterwards to keep
 * one test's choice out of the next.
 */
using System;
using Jalvinor.CF.IO;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P027
{
	public class TraceAnalysisTests
	{
		[Theory]
		[InlineData("M200", AutoEventsAlgorithm.M200AutoEvents)]
		[InlineData("M700_24", AutoEventsAlgorithm.M700_24AutoEvents)]
		[InlineData("M710", AutoEventsAlgorithm.M710AutoEvents)]
		[InlineData("M700", AutoEventsAlgorithm.M700AutoEvents)]
		public void AutoEventsFindsConnectorSpliceAndEndForEachModuleFamily(string moduleId, AutoEventsAlgorithm expected)
		{
			// The trace has a connector, a splice and the fibre end at the positions
			// TraceMaker.Connector, Splice and FiberEnd.
			CTrace t = TraceMaker.Make(moduleId);
			AutoEvents.CurrentOverrideAlgorithm = AutoEventsAlgorithm.None;
			try
			{
				// Four events: the start, the connector, the splice and the end.
				Assert.Equal(4, t.AutoEvents());
				// After the run the static override holds the algorithm chosen for the module id.
				Assert.Equal(expected, AutoEvents.CurrentOverrideAlgorithm);
			}
			finally
			{
				AutoEvents.CurrentOverrideAlgorithm = AutoEventsAlgorithm.None;
			}

			int[] at = { 0, TraceMaker.Connector, TraceMaker.Splice, TraceMaker.FiberEnd };
			for (int i = 0; i < 4; i++)
				Assert.InRange(t.Events[i].Location.Points, at[i] - 3, at[i] + 3);
			Assert.Equal(EventTypes.Start, t.Events[0].Type);
			Assert.Equal(EventTypes.End, t.Events[3].Type);
			// The loss windows sit around 0.7 dB for the connector and 0.5 dB for the splice.
			Assert.InRange(t.Events[1].Loss, 0.65, 0.75);
			Assert.InRange(t.Events[2].Loss, 0.45, 0.55);
			// The connector is one reflective event with its reflectance (-55 dB)
			Assert.Equal(EventTypes.Single, t.Events[1].Type);
			Assert.InRange(t.Events[1].Reflectance, -60, -50);
			// Changed after the run: link loss from the launch level to the end (2.4 dB fibre + 1.2 dB events)
			Assert.InRange(t.LinkLoss, 3500, 3700);
		}

		[Theory]
		[InlineData("M200")]
		[InlineData("M710")]
		public void AutoEventsMarksLinkStartAtUserOffset(string moduleId)
		{
			CTrace t = TraceMaker.Make(moduleId);
			// Placing the offset on the connector makes the link start there instead of at the
			// trace start.
			t.UserOffset.Points = TraceMaker.Connector;
			AutoEvents.CurrentOverrideAlgorithm = AutoEventsAlgorithm.None;
			try { t.AutoEvents(); }
			finally { AutoEvents.CurrentOverrideAlgorithm = AutoEventsAlgorithm.None; }

			CEvent start = t.Events[0];
			Assert.True(start.IsLinkStart);
			Assert.InRange(start.Location.Points, TraceMaker.Connector - 3, TraceMaker.Connector + 3);
		}

		[Fact]
		public void AutoEventsWithPulseTooShortForRangeFails()
		{
			CTrace t = TraceMaker.Make("M200");
			// With a pulse width of 5, the run must refuse the trace's range.
			t.PulseWidth = 5;
			AutoEvents.CurrentOverrideAlgorithm = AutoEventsAlgorithm.None;
			ApplicationException ex = Assert.Throws<ApplicationException>(() => t.AutoEvents());
			AutoEvents.CurrentOverrideAlgorithm = AutoEventsAlgorithm.None;
			Assert.Contains("too short for range", ex.Message);
		}

		[Fact]
		public void ThresholdsRateEventsAndLinkAndFollowEventChanges()
		{
			CTrace t = TraceMaker.WithEvents();
			t.UsePassEventThreshold = t.UseMarginalEventThreshold = true;
			t.UsePassLinkThreshold = t.UseMarginalLinkThreshold = true;
			// The marginal band sits just below the pass value: 0.75 - 0.1 gives 0.65 to 0.75, so
			// a 0.7 dB connector rates marginal.
			t.PassLossThreshold = 0.75f; t.MarginalLossThreshold = 0.1f;              // reflective loss
			t.PassLossThresholdNonRefl = 0.3f; t.MarginalLossThresholdNonRefl = 0.1f;
			t.PassReflThreshold = -45f; t.MarginalReflThreshold = -5f;
			// A link loss of 3.6 dB falls in the band from 4 - 0.5 = 3.5 to 4, so the link rates
			// marginal.
			t.PassLinkLossThreshold = 4f; t.MarginalLinkLossThreshold = 0.5f;
			t.PassLinkORLThreshold = 20f; t.MarginalLinkORLThreshold = 5f;
			t.EvaluateThresholds();

			CEvent connector = t.Events[1], splice = t.Events[2];
			Assert.True(connector.IsLossMarginal);         // 0.7 between 0.65 and 0.75
			Assert.True(connector.IsReflPass);             // -55 below -50
			Assert.True(splice.IsLossFail);                // 0.5 above 0.3
			Assert.False(splice.IsReflApplicable);         // not reflective
			Assert.Equal(ThresholdStates.NotApplicable, t.Events[3].LossThresholdState); // end is not the link end
			// LinkLoss is held in thousandths of a dB, so 3.6 dB reads as about 3600.
			Assert.InRange(t.LinkLoss, 3599, 3600);                // 8.6 - 5.0
			Assert.Equal(ThresholdStates.Marginal, t.LinkLossThresholdState);
			Assert.Equal(ThresholdStates.Pass, t.LinkORLThresholdState);
			// The failing splice keeps the whole trace from passing.
			Assert.False(t.IsTracePass);

			// Editing an event re-rates it through Events.Changed
			splice.Loss = 0.1;
			// 0.1 dB is under the 0.3 dB non-reflective pass threshold.
			Assert.True(splice.IsLossPass);

			// Out of range thresholds are refused and name the threshold
			InvalidThresholdsException<float> ex = Assert.Throws<InvalidThresholdsException<float>>(() => t.PassReflThreshold = -10f);
			Assert.Equal(ThresholdTypes.PassEventRefl, ex.ThreshType);
			Assert.Equal(OutOfBoundsType.GreaterThanMax, ex.BoundryType);
			// A zero loss threshold is below the allowed minimum.
			ex = Assert.Throws<InvalidThresholdsException<float>>(() => t.LossThreshold = 0f);
			Assert.Equal(ThresholdTypes.LossThresh, ex.ThreshType);
			Assert.Equal(OutOfBoundsType.LessThanMin, ex.BoundryType);
		}

		[Fact]
		public void LinkLossOrlAndRollupFollowLinkMarksAndEventRemoval()
		{
			CTrace t = TraceMaker.WithEvents();
			// These comments mark the connector and the splice as link start and link end.
			t.Events[1].Comment = CTrace.LinkStartComment;
			t.Events[2].Comment = CTrace.LinkEndComment;

			int start, end;
			// Returns true and the indices of the two marked events.
			Assert.True(AutoEvents.CalcLinkLossAndORL(t, out start, out end));
			Assert.Equal(1, start);
			Assert.Equal(2, end);
			Assert.InRange(t.LinkLoss, 1999, 2000);                // 7.3 - 5.8 + 0.5
			Assert.Equal(t.Events[1].Location.Time, t.LinkLossMark1.Time);
			Assert.Equal(t.Events[2].Location.Time, t.LinkLossMark2.Time);
			// ORL between the marks, also in thousandths of a dB.
			Assert.InRange(t.LinkORL, 30000, 40000);

			t.RollupLosses();                              // 0.8 dB over 2 km between connector and splice
			// 0.8 dB over 2 km is 0.4 dB/km, held as about 400.
			Assert.InRange(t.Events[2].AttenuationCoef, 380, 420);

			// Without marks the link runs to the last event; removing it moves the link end (Changed)
			t.Events[1].Comment = "";
			t.Events[2].Comment = "";
			// With the marks cleared, the link runs to the last event again and reads 3.6 dB.
			Assert.InRange(t.LinkLoss, 3599, 3600);
			t.Events.ActiveEventIndex = 3;
			t.Events.Remove(t.Events[3]);
			// Removing the active last event moves the active index to the new last event.
			Assert.Equal(2, t.Events.ActiveEventIndex);
			Assert.InRange(t.LinkLoss, 2799, 2800);                // 7.3 - 5.0 + 0.5

			// Removing an event before the active one keeps the same event active
			t = TraceMaker.WithEvents();
			CEvent splice = t.Events[2];
			t.Events.ActiveEventIndex = 2;
			t.Events.Remove(t.Events[1]);
			// The index shifts down by one, so the splice object stays active.
			Assert.Same(splice, t.Events.ActiveEvent);
		}

		[Fact]
		public void FileFormatFollowsExtension()
		{
			Assert.Equal(OTDRFileFormat.SOR, OTDRUtil.GetOTDRFileFormat("a/TRACE.SOR"));
			// The extension is matched case-insensitively, and ".sorbak" still counts as SOR.
			Assert.Equal(OTDRFileFormat.SOR, OTDRUtil.GetOTDRFileFormat("b.sorbak"));
			foreach (string ext in new[] { ".m13", ".m85", ".s13", ".S15" })
				Assert.Equal(OTDRFileFormat.M600, OTDRUtil.GetOTDRFileFormat("trace" + ext));
			// An unknown extension throws instead of returning a default format.
			Assert.Throws<UnrecognizedFormatException>(() => OTDRUtil.GetOTDRFileFormat("trace.txt"));
		}
	}
}
