/*
 * Saves a small synthetic OTDR trace with SORFormatProvider and loads it back, checking that its
 * points, event, cursors, thresholds and text fields survive in both file layouts. It also checks
 * that positions are corrected for files from an older writer revision. It checks how Load treats
 * a file whose level data or checksum is off: with its second argument false it throws
 * FileWarningsException, and with true it still returns the trace.
 */
using System;
using System.IO;
using Jalvinor.CF.IO.OTDR;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Xunit;

namespace Jalvinor.Tests.P030
{
    public class SORFormatProviderTests
    {
        /// <summary>
        /// Builds 300 points rising by 20 a point from 5000, with a one-point jump of 3000 at index
        /// 150; the highest value, 10980, fits a ushort. It adds one Single event at time 1200
        /// measured by LSA, and clears the default cursors before adding two at times 400 and 900.
        /// </summary>
        private static CTrace MakeTrace()
        {
            CTrace trace = new CTrace();
            trace.Wavelength = 1310;
            trace.IOR = 1.4682f;
            trace.CableID = "Cable-7";
            trace.Comment = "Span under test";
            trace.Operator = "Pat";
            trace.EndOneSite = "Hub";
            trace.EndTwoSite = "Pole 9";
            trace.LossThreshold = 0.2f;
            trace.ReflThreshold = -55f;
            trace.EndThreshold = 3f;
            trace.PassLossThreshold = 0.5f;
            CPWSection section = new CPWSection();
            section.PulseWidth = 100;
            section.DataPointCount = 300;
            section.DataPointSpacing = 4;
            trace.PWSections.Add(section);
            ushort[] points = new ushort[300];
            for (int i = 0; i < points.Length; i++)
                points[i] = (ushort)(5000 + i * 20 + (i == 150 ? 3000 : 0));
            trace.SetDataPointArray(points);
            CEvent ev = new CEvent(trace);
            ev.Location.Time = 1200;
            ev.Loss = 0.35;
            ev.Reflectance = -45;
            ev.Type = EventTypes.Single;
            ev.LossMeasurementTech = LossMethodTechnique.LSA;
            trace.Events.Add(ev);
            trace.Cursors.Clear();
            foreach (int time in new[] { 400, 900 })
            {
                CCursor cursor = new CCursor(trace);
                cursor.Location.Time = time;
                trace.Cursors.Add(cursor);
            }
            return trace;
        }

        /// <summary>
        /// Writes with the given FileVersion and returns the raw bytes, so tests can inspect or
        /// damage them before loading.
        /// </summary>
        private static byte[] Save(CTrace trace, int fileVersion)
        {
            SORFormatProvider provider = new SORFormatProvider();
            provider.FileVersion = fileVersion;
            MemoryStream stream = new MemoryStream();
            provider.Save(trace, stream, false);
            return stream.ToArray();
        }

        [Theory]
        [InlineData(0)]     // v1 layout: the map starts with its revision
        [InlineData(200)]   // v2 layout: the map starts with "Map\0"
        public void SavedTraceReopensWithSameData(int fileVersion)
        {
            CTrace original = MakeTrace();
            original.ETGroupIdx = 1;
            original.PTGroupIdx = 1;
            original.MarginalLinkORLThreshold = 3f;
            byte[] file = Save(original, fileVersion);
            // With version 200 the file begins with "Map\0", so byte 0 is 'M' and byte 3 is zero;
            // with version 0 that pair must not match.
            Assert.Equal(fileVersion == 200, file[0] == 'M' && file[3] == 0);

            CTrace trace = new SORFormatProvider().Load(new MemoryStream(file), false);

            Assert.Equal(original.GetDataPointArray(), trace.GetDataPointArray());
            Assert.Single(trace.Events);
            Assert.Equal(1200, trace.Events[0].Location.Time);
            Assert.Equal(0.35, trace.Events[0].Loss, 3);
            Assert.Equal(-45.0, trace.Events[0].Reflectance, 3);
            Assert.Equal(EventTypes.Single, trace.Events[0].Type);
            Assert.Equal(LossMethodTechnique.LSA, trace.Events[0].LossMeasurementTech);
            Assert.Equal(new[] { 400, 900 }, new[] { trace.Cursors[0].Location.Time, trace.Cursors[1].Location.Time });
            // The first cursor reads back labelled "A", although no text was set on the saved
            // cursors.
            Assert.Equal("A", trace.Cursors[0].Text);
            Assert.Equal(new[] { 0.2f, -55f, 3f, 0.5f }, new[] { trace.LossThreshold, trace.ReflThreshold, trace.EndThreshold, trace.PassLossThreshold });
            Assert.Equal(new[] { "Cable-7", "Span under test", "Pat", "Hub", "Pole 9" },
                         new[] { trace.CableID, trace.Comment, trace.Operator, trace.EndOneSite, trace.EndTwoSite });
            Assert.Equal((short)1310, trace.Wavelength);
            Assert.Equal(1.4682f, trace.IOR, 4);
            Assert.Equal(4, trace.PWSections[0].DataPointSpacing);
            Assert.Equal(new[] { 1, 1 }, new[] { trace.ETGroupIdx, trace.PTGroupIdx });
            if (fileVersion == 0)   // v2 writes the Jalvinor3 block at revision 202, which has no marginal thresholds
                Assert.Equal(3f, trace.MarginalLinkORLThreshold);
        }

        [Theory]
        [InlineData("2.3.18", 150)]   // written by an old version of writer 2: positions lose FPO + user offset
        [InlineData("2.4.0", 0)]      // newer writer: positions are kept
        public void OldWriterPositionsAreShiftedByOffsets(string softwareRev, int shift)
        {
            CTrace original = MakeTrace();
            original.SoftwareRev = softwareRev;
            original.LastChangedBy = 2;
            original.FrontPanelOffset.Time = 100;
            original.UserOffset.Time = 50;
            // In the made trace, cursor A sits at 400 and the event at 1200.
            int cursorA = original.Cursors[0].Location.Time, eventAt = original.Events[0].Location.Time;

            CTrace trace = new SORFormatProvider().Load(new MemoryStream(Save(original, 0)), false);

            // For revision 2.3.18, written by writer 2, the shift is the front-panel offset plus
            // the user offset, 100 + 50 = 150. Cursor A then reads 400 - 150 = 250 and the event
            // 1200 - 150 = 1050. For 2.4.0 both positions stay as saved.
            Assert.Equal(cursorA - shift, trace.Cursors[0].Location.Time);
            Assert.Equal(eventAt - shift, trace.Events[0].Location.Time);
        }

        [Fact]
        public void EventLevelCountMismatchOnlyDropsLevels()
        {
            // An older writer's file: a Jalvinor block without a level for the key event.
            SORFormatWrapper sor = new SORFormatWrapper();
            // Starts from a normal version-0 save and replaces its Jalvinor2 and Jalvinor3 blocks
            // with a single block from AddJalvinorBlock(0).
            sor.LoadFromFile(new MemoryStream(Save(MakeTrace(), 0)));
            sor.DeleteJalvinor2Block();
            sor.DeleteJalvinor3Block();
            sor.AddJalvinorBlock(0);
            MemoryStream file = new MemoryStream();
            sor.SaveToFile(file);

            Assert.Throws<FileWarningsException>(() => new SORFormatProvider().Load(new MemoryStream(file.ToArray()), false));
            // With warnings allowed, the event still loads; only its level information is dropped.
            CTrace trace = new SORFormatProvider().Load(new MemoryStream(file.ToArray()), true);
            Assert.Single(trace.Events);
            Assert.False(trace.Events.HasLevelInfo);
        }

        [Fact]
        public void BadChecksumGivesFileWarnings()
        {
            byte[] file = Save(MakeTrace(), 0);
            // XOR with 0x5A always changes the byte, so the stored CRC no longer matches the data.
            file[file.Length - 1] ^= 0x5A;   // the checksum block's value is the file's last two bytes

            FileWarningsException ex = Assert.Throws<FileWarningsException>(
                () => new SORFormatProvider().Load(new MemoryStream(file), false));
            Assert.Contains("CRC", ex.Message);

            // With warnings allowed, the same damaged file still gives all 300 points.
            CTrace trace = new SORFormatProvider().Load(new MemoryStream(file), true);
            Assert.Equal(300, trace.GetDataPointArray().Length);
        }
    }
}
