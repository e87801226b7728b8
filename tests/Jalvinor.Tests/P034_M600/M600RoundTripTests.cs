/*
 * Round-trips a trace through M600FormatProvider. The trace is saved to a .s15 file and loaded
 * back through a ProviderController that chooses the provider by file extension. The test then
 * compares points, header text, thresholds, cursors and events. Positions may drift by a few
 * points, because the file stores distances in mile fractions, while text, flags and losses must
 * match. A second save with the same provider checks that the provider writes the trace it is
 * given, not one held from the first save.
 */
using System;
using System.IO;
using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Tests.P027;
using Xunit;

namespace Jalvinor.Tests.P034
{
	public class M600RoundTripTests
	{
		/// <summary>
		/// prePopulate runs PrePopulateSave before Save; the second round trip skips it.
		/// </summary>
		static CTrace SaveAndLoad(M600FormatProvider provider, CTrace trace, string file, bool prePopulate)
		{
			if (prePopulate)
				provider.PrePopulateSave(trace, false);
			using (FileStream fs = File.Create(file))
				provider.Save(trace, fs, false);
			// A new controller with its own provider does the load, so nothing held by the saving
			// provider affects what is read.
			ProviderController<FormatProvider<CTrace>, CTrace> controller = new ProviderController<FormatProvider<CTrace>, CTrace>();
			controller.FormatProviders.Add(new M600FormatProvider());
			using (FileStream fs = File.OpenRead(file))
				return controller.GetProvider(Path.GetExtension(file)).Load(fs, false);
		}

		[Fact]
		public void SavedTraceOpensWithSamePointsEventsCursorsThresholdsAndText()
		{
			CTrace t = TraceMaker.WithEvents();
			t.Range.SetInUnits(DistanceUnitTypes.Miles, 5f);   // the file keeps the range in whole miles
			t.DistanceUnits = DistanceUnitTypes.Meters;
			t.CableID = "C12"; t.CableType = "Loose tube"; t.Comment = "after repair";
			t.EndOneSite = "Hub"; t.EndTwoSite = "Pole7"; t.Operator = "Kim"; t.FiberNumber = 7;
			t.SoftwareRev = "2.3.1";
			t.TimeStamp = new DateTime(2026, 3, 4, 5, 6, 7);
			t.LossThreshold = 0.3f; t.ReflThreshold = -50f; t.EndThreshold = 5f;
			t.Cursors[0].Location.Points = 1000;
			t.Cursors[1].Location.Points = 9000;
			t.Events[1].UserEdited = true;                        // software found, user edited
			t.Events[2].SoftwareCreated = false; t.Events[2].UserEdited = true;   // user added
			t.Events[1].Comment = CTrace.LinkStartComment;

			string file = Path.Combine(Path.GetTempPath(), "P034_roundtrip.s15");
			M600FormatProvider provider = new M600FormatProvider();
			CTrace back = SaveAndLoad(provider, t, file, true);

			Assert.Equal(t.GetDataPointArray(), back.GetDataPointArray());
			Assert.Equal(new[] { "C12", "Loose tube", "after repair", "Hub", "Pole7", "Kim" },
				new[] { back.CableID, back.CableType, back.Comment, back.EndOneSite, back.EndTwoSite, back.Operator });
			Assert.Equal(7u, back.FiberNumber);
			Assert.Equal(t.TimeStamp, back.TimeStamp);
			Assert.Equal(t.FiberType, back.FiberType);
			Assert.Equal(DistanceUnitTypes.Meters, back.DistanceUnits);
			Assert.Equal(new[] { 0.3f, -50f, 5f }, new[] { back.LossThreshold, back.ReflThreshold, back.EndThreshold });
			Assert.InRange(back.Cursors[0].Location.Points, 997, 1003);   // distances are kept in thousandths of a mile
			Assert.InRange(back.Cursors[1].Location.Points, 8997, 9003);

			Assert.Equal(t.Events.Count, back.Events.Count);
			for (int i = 0; i < t.Events.Count; i++)
			{
				CEvent a = t.Events[i], b = back.Events[i];
				// The same ±3 point tolerance as the cursors, for positions rounded on saving.
				Assert.InRange(b.Location.Points, a.Location.Points - 3, a.Location.Points + 3);
				// Loss, level and reflectance must agree to three decimal places.
				Assert.Equal(a.Loss, b.Loss, 3);
				Assert.Equal(a.Level, b.Level, 3);
				Assert.Equal(a.Reflectance, b.Reflectance, 3);
				Assert.Equal(a.Comment, b.Comment);
				Assert.Equal(new[] { a.SoftwareCreated, a.UserEdited }, new[] { b.SoftwareCreated, b.UserEdited });
			}
			// Events 1 to 3 must come back as two single events and an end event; event 0's type
			// is not checked here.
			Assert.Equal(new[] { EventTypes.Single, EventTypes.Single, EventTypes.End },
				new[] { back.Events[1].Type, back.Events[2].Type, back.Events[3].Type });
			Assert.Equal(t.LinkLoss, back.LinkLoss);
			Assert.Equal(t.LinkORL, back.LinkORL);

			// A second Save with the same provider writes the trace as it is now
			back.Comment = "second save";
			Assert.Equal("second save", SaveAndLoad(provider, back, file, false).Comment);
			// The temp file has a fixed name, so it is removed once the test is done.
			File.Delete(file);
		}
	}
}
