/*
 * Builds a trace path and file name with the LocationSettings helpers, then parses them back,
 * including the direction read from a reversed file name. It also checks several settings: help
 * texts, the route rebuilt when a location changes, the job taken from a results folder, distance
 * stepping, the text length limit and localized labels. Tests that build a LocationSettings first
 * construct a SettingDrive, so the shared drive list is filled beforehand.
 */
using System.IO;
using Jalvinor.CF;
using Jalvinor.CF.Settings;
using Xunit;

namespace Jalvinor.Tests.P001
{
    public class LocationSettingsTests
    {
        // <drive>\<folder>\<job>.job\<route>.rte\<cable>.cbl\<locA>-<locB>-<cable>_NNN_<type><wl>.sor
        private static string BuildTraceFile(string drive, TestDirections direction)
        {
            // Gives "Hub_Pole7", which becomes the route folder name; direction only changes the
            // order of the ends in the file name.
            string route = LocationSettings.GetRouteFromLocation("Hub", "Pole7", false, true);
            string path = LocationSettings.CreateResultsPath(drive, "Site", "North", route, "C12");
            string nameBase = LocationSettings.CreateFilenameBase("Hub", "Pole7", "C12", direction);
            // Fiber number 7 and wavelength "15" give "_007_S15" in the name, as the first test
            // asserts.
            return LocationSettings.CreateFilename(path, nameBase, ResultsItemType.Trace, 7, "S", "15");
        }

        [Fact]
        public void ResultsPathAndFilenameParseBack()
        {
            string drive = Path.Combine(Path.GetTempPath(), "P001_results");
            string file = BuildTraceFile(drive, TestDirections.AToZ);

            // Job, route and cable folders get the suffixes ".job", ".rte" and ".cbl", while the
            // drive and the "Site" folder are used as given.
            Assert.Equal(Path.Combine(drive, "Site", "North.job", "Hub_Pole7.rte", "C12.cbl", "Hub-Pole7-C12_007_S15.sor"), file);

            string d = "", folder = "", job = "", route = "", loc1 = "", loc2 = "", cable = "";
            LocationSettings.GetResultsPathFromFile(file, ref d, ref folder, ref job, ref route, ref loc1, ref loc2, ref cable);
            // Job comes back without its ".job" suffix, and both locations are split out of the
            // route folder name "Hub_Pole7".
            Assert.Equal(new[] { "North", "Hub_Pole7", "Hub", "Pole7", "C12" }, new[] { job, route, loc1, loc2, cable });

            string fRoute, fCable, fiberNumber, fiberType, wavelength, ext;
            TestDirections dir;
            LocationSettings.ParseFilename(file, "", out loc1, out loc2, out fRoute, out fCable, out fiberNumber, out fiberType, out wavelength, out ext, out dir);
            // Parsed from the file name alone, the route uses a dash ("Hub-Pole7"), unlike the
            // underscore in the folder name, and the fiber number stays padded as "007".
            Assert.Equal(new[] { "Hub", "Pole7", "Hub-Pole7", "C12", "007", "S", "15", ".sor" },
                         new[] { loc1, loc2, fRoute, fCable, fiberNumber, fiberType, wavelength, ext });
            Assert.Equal(TestDirections.AToZ, dir);
        }

        [Fact]
        public void ReversedFilenameInRouteFolderIsZtoA()
        {
            string file = BuildTraceFile(Path.Combine(Path.GetTempPath(), "P001_results"), TestDirections.ZToA);
            Assert.StartsWith("Pole7-Hub-C12_", Path.GetFileName(file));

            string loc1 = "", loc2 = "", route = "", cable = "";
            // The file name starts with Pole7 while the route folder starts with Hub, which is
            // what makes this Z to A.
            TestDirections dir = LocationSettings.GetRouteCableDirectionFromFile(file, "", ref loc1, ref loc2, ref route, ref cable);
            Assert.Equal(TestDirections.ZToA, dir);
            // The route comes back in the folder's A-to-Z order even though the file name is
            // reversed.
            Assert.Equal("Hub-Pole7", route);

            // A far end that only shares the A end of the folder's route is still Z to A.
            string other = Path.Combine(Path.GetDirectoryName(file), "Vault-Hub-C12_001_S13.sor");
            Assert.Equal(TestDirections.ZToA, LocationSettings.GetRouteCableDirectionFromFile(other, "", ref loc1, ref loc2, ref route, ref cable));
        }

        [Fact]
        public void IndexedSettingKeepsTheHelpGivenWithItsLabel()
        {
            var setting = new IndexedSettingBase<int, int>(new[] { 1, 2 }, "Range", "Pick a range", "Range help");
            // The third constructor argument is expected back as Help and the fourth as HelpTitle.
            Assert.Equal(new[] { "Pick a range", "Range help" }, new[] { setting.Help, setting.HelpTitle });
        }

        [Fact]
        public void SettingLoc1RebuildsTheRouteFromTheNewLocation()
        {
            new SettingDrive(new[] { "Internal" }, true);   // fills the shared drive list, so no storage-card scan of the device root
            var settings = new LocationSettings();
            settings.Loc1 = "Vault";
            Assert.Equal("Vault", settings.Loc1);
            // The route is rebuilt from the new Loc1 and the unchanged Loc2.
            Assert.Equal(LocationSettings.GetRouteFromLocation("Vault", settings.Loc2), settings.Route);
        }

        [Fact]
        public void CheckingAMissingPathOfALocationAloneGivesFalse()
        {
            new SettingDrive(new[] { "Internal" }, true);
            var settings = new LocationSettings();
            settings.CableID = "Absent";
            // No results folder exists for the cable "Absent", so the check is expected to report
            // false rather than throw.
            Assert.False(LocationSettings.CheckResultsPath((IInstrumentLocation)settings, false));
        }

        [Fact]
        public void SettingResultsFolderTakesItsJob()
        {
            new SettingDrive(new[] { "Internal" }, true);
            var settings = new LocationSettings();
            string path = LocationSettings.CreateResultsPath(Path.Combine(Path.GetTempPath(), "P001_results"), "", "South", "Hub_Pole7", "C12");
            // The setter reads the job from the ".job" folder in the path; an empty folder
            // argument adds no level to the path.
            settings.ResultsFolder = path;
            Assert.Equal("South", settings.Job);
        }

        [Fact]
        public void DistanceSettingWithoutRangeKeepsItsValueAndSteps()
        {
            var setting = new DistanceSettingBaseGen(DistanceUnitTypes.Meters, 5f, "Length");
            Assert.Equal(5f, setting.RawValue.InCurrentUnits);
            // With no range set, Inc still succeeds and steps by one meter, from 5 to 6.
            Assert.True(setting.Inc());
            Assert.Equal(6f, setting.RawValue.InCurrentUnits);
        }

        [Fact]
        public void AddingTextLongerThanMaxLengthThrows()
        {
            var job = new SettingJob(false);
            int count = job.Count;
            Assert.Throws<System.ArgumentException>(() => job.Add(new string('J', job.MaxLength + 1)));
            // A rejected entry leaves the list unchanged, so Count is the same after the throw.
            Assert.Equal(count, job.Count);
        }

        [Fact]
        public void SettingLabelsComeFromTheLocalizationResource()
        {
            Assert.Equal("Job1", Localizer.GetString("strJob1"));
            Assert.Equal("A to Z", StringEnum.GetStringValue(Localizer.ResourceFilename, TestDirections.AToZ));
            // An unknown key gives NOT_FOUND_VALUE instead of throwing.
            Assert.Equal(Localizer.NOT_FOUND_VALUE, Localizer.GetString("NoSuchKey"));
        }
    }
}
