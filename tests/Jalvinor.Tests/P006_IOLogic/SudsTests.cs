/*
 * Tests the restructure and save-as routines that move job and trace files into the
 * Folder\Job.job\Route.rte\Cable.cbl layout. Each test works in its own temporary folder, which
 * the constructor makes and Dispose removes. The job test saves an OPM job, then checks where it
 * lands and that it loads back. The trace tests write a SOR trace and check the move, the backup
 * and the location fields, a failing save reached by reflection, and the refusal of an
 * unregistered extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.Logic;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P006
{
    public class SudsTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "P006_" + Guid.NewGuid().ToString("N"));

        public SudsTests() { Directory.CreateDirectory(mDir); }

        public void Dispose() { Directory.Delete(mDir, true); }

        private string WriteJob(string name)
        {
            JobClass job = new JobClass("North");
            // The active route and cable give the destination: Hub and Pole7 make the route folder
            // Hub_Pole7 and the file prefix Hub-Pole7-C12.
            job.ActiveRoute = new Route("Hub", "Pole7");
            job.ActiveCable = new Cable("C12");
            Fiber fiber = new Fiber(3);
            fiber.Measurements.Add(new PowerMeasurement(1310, -12.5, -10.0));
            job.ActiveCable.Fibers.Add(fiber);
            string file = Path.Combine(mDir, name);
            using (FileStream fs = File.Create(file))
                new FbxJobFormatProvider().Save(job, fs, true);
            return file;
        }

        [Fact]
        public void RestructureDataOpensAndSavesJobByExtension()
        {
            string src = WriteJob("download.fbx");
            LocationData target = new LocationData();
            target.Drive = Path.Combine(mDir, "out");
            target.Folder = "Site";

            SUDSResult result = SUDS.RestructureData(new List<FileItem> { new FileItem(ResultsItemType.OPM, src) }, target, true);

            Assert.Equal(SUDSResult.OK, result);
            string[] saved = Directory.GetFiles(Path.Combine(mDir, "out"), "*", SearchOption.AllDirectories);
            Assert.Single(saved);
            // The downloaded .fbx comes back as a single .atd, named from the route ends and the
            // cable, under Site, North.job, Hub_Pole7.rte and C12.cbl.
            Assert.Equal(Path.Combine(mDir, "out", "Site", "North.job", "Hub_Pole7.rte", "C12.cbl", "Hub-Pole7-C12.atd"), saved[0]);
            JobClass job;
            using (FileStream fs = File.OpenRead(saved[0]))
                job = new FbxJobFormatProvider().Load(fs, true);
            // The saved job's routes and cables can be looked up by name as well as by index; the
            // cable that was only active now sits in the route's list.
            Assert.Equal("C12", job.Routes["Hub_Pole7"].Cables["C12"].CableID);
            Assert.Equal(-12.5, ((PowerMeasurement)job.Routes[0].Cables[0].Fibers[0].Measurements[0]).Power);
        }

        [Fact]
        public void SaveAsMovesTraceToNewLocationAndKeepsBackup()
        {
            string src = Path.Combine(mDir, "in", "North.job", "Hub_Pole7.rte", "C12.cbl", "Hub-Pole7-C12_003_S13.sor");
            Directory.CreateDirectory(Path.GetDirectoryName(src));
            CTrace trace = new CTrace();
            trace.Wavelength = 1310;
            trace.FiberNumber = 3;
            trace.CableID = "C12";
            trace.EndOneSite = "Hub";
            trace.EndTwoSite = "Pole7";
            CPWSection section = new CPWSection();
            section.PulseWidth = 100;
            section.DataPointCount = 30;
            section.DataPointSpacing = 4;
            trace.PWSections.Add(section);
            trace.SetDataPointArray(new ushort[30]);
            trace.FiberType = FiberTypes.Singlemode;
            // A version 2 file, whose fiber type field holds the ITU-T number (652).
            using (FileStream fs = File.Create(src))
                new SORFormatProvider { FileVersion = 200 }.Save(trace, fs, true);
            string target = Path.Combine(mDir, "out", "South.job", "A_B.rte", "K9.cbl", "A-B-K9_003_S13.sor");

            Assert.Equal(SUDSResult.OK, SUDS.SaveAs(src, new LocationData(target), true));

            // The source is kept with "bak" added to its extension, so the trace leaves a .sorbak
            // beside the original.
            Assert.True(File.Exists(src + "bak"));
            Assert.True(File.Exists(target));
            LocationData saved = SUDS.LoadFile(target);
            // Job, both ends and cable are read back from the new path's folders South.job,
            // A_B.rte and K9.cbl, not from the trace's own Hub and Pole7.
            Assert.Equal(new[] { "South", "A", "B", "K9" }, new[] { saved.Job, saved.Loc1, saved.Loc2, saved.CableID });
            Assert.Equal(3, saved.FiberNumber);
        }

        [Fact]
        public void FailedTraceSaveReturnsAbort()
        {
            CTrace trace = new CTrace();
            trace.Wavelength = 1310;
            trace.SetDataPointArray(new ushort[30]);
            // SaveFile is not public, so it is fetched by reflection from the assembly that holds
            // SUDS; its arguments are the trace, the target path and false.
            var save = typeof(SUDS).Assembly.GetType("Jalvinor.CF.IO.Logic.General").GetMethod("SaveFile",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // A save that succeeds returns DialogResult.None.
            Assert.Equal(System.Windows.Forms.DialogResult.None, save.Invoke(null, new object[] { trace, Path.Combine(mDir, "a.sor"), false }));
            // The folder does not exist, so the file cannot be created.
            Assert.Equal(System.Windows.Forms.DialogResult.Abort, save.Invoke(null, new object[] { trace, Path.Combine(mDir, "missing", "a.sor"), false }));
        }

        [Fact]
        public void UnregisteredExtensionIsRefused()
        {
            // .sorbak is the backup extension that SaveAs leaves behind; no provider takes it, so
            // RestructureData throws instead of returning a result.
            string src = Path.Combine(mDir, "Hub-Pole7-C12_003_S13.sorbak");
            File.WriteAllText(src, "backup");

            Assert.Throws<NoValidProviderFoundException>(() =>
                SUDS.RestructureData(new List<FileItem> { new FileItem(ResultsItemType.TraceBackup, src) }, new LocationData(), true));
        }
    }
}
