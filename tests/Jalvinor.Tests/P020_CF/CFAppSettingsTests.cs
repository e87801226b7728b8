/*
 * Checks that CFAppSettings writes values by section and key in both INI and XML form: after
 * Serialize, a new instance on the same path reads them back with their types and list order.
 * Further tests parse hand-written INI text and read typed defaults for missing keys under a
 * comma-decimal culture. Each test instance makes its own temp folder in the constructor and
 * deletes it in Dispose.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Jalvinor.CF;
using Xunit;

namespace Jalvinor.Tests.P020
{
    public class CFAppSettingsTests : IDisposable
    {
        /// <summary>
        /// A Guid in the name gives every test instance a separate folder, so runs never share
        /// files.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "P020_" + Guid.NewGuid().ToString("N"));

        public CFAppSettingsTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        [Theory]
        [InlineData(CFAppSettings.FileTypes.INI, "settings.ini")]
        [InlineData(CFAppSettings.FileTypes.XML, "settings.xml")]
        public void SavedSettingsReloadWithSectionsKeysAndOrder(CFAppSettings.FileTypes type, string name)
        {
            string file = Path.Combine(mDir, name);
            // The Theory runs the same body once for the INI file and once for the XML file.
            CFAppSettings settings = new CFAppSettings(type, file);
            settings.SetSetting("General", "Operator", "Ann Smith");
            settings.SetSetting("General", "Count", 42);
            settings.SetSetting("General", "Gain", 1.25);
            // A whole list is stored under one section; the reload below must return the same
            // order and keep the trailing empty string.
            settings.SetAllSettings("Folders", new string[] { "Job B", "Job A", "" });
            settings.Serialize();
            // Serialize writes the file and clears IsDirty.
            Assert.False(settings.IsDirty);

            // A second instance on the same path loads the file. The typed GetSetting overloads
            // parse back the int and the double, and a key that was never written returns the
            // default passed in.
            CFAppSettings reloaded = new CFAppSettings(type, file);
            Assert.Equal("Ann Smith", reloaded.GetSetting("General", "Operator", ""));
            Assert.Equal(42, reloaded.GetSetting("General", "Count", 0));
            Assert.Equal(1.25, reloaded.GetSetting("General", "Gain", 0.0));
            Assert.Equal("fallback", reloaded.GetSetting("General", "Missing", "fallback"));
            Assert.Equal(new string[] { "Job B", "Job A", "" }, reloaded.GetAllSettings("Folders"));
            Assert.NotNull(reloaded.Sections.FindSection("Folders"));
        }

        [Fact]
        public void IniFileIsPlainSectionKeyValueText()
        {
            string file = Path.Combine(mDir, "plain.ini");
            // The text holds a ';' comment line, spaces around '=' and a line with no '='; Units
            // must still read as "Meters".
            File.WriteAllText(file, "; comment\n[Display]\nUnits = Meters\nbad line\n");
            CFAppSettings settings = new CFAppSettings(CFAppSettings.FileTypes.INI, file);
            Assert.Equal("Meters", settings.GetSetting("Display", "Units", ""));
            // After RemoveSetting the key is gone, so the caller's default comes back.
            settings.RemoveSetting("Display", "Units");
            Assert.Equal("none", settings.GetSetting("Display", "Units", "none"));

            // Brackets inside a value start no section.
            File.WriteAllText(file, "[Display]\nTitle = Route [A]\nUnits = Feet\n");
            settings = new CFAppSettings(CFAppSettings.FileTypes.INI, file);
            Assert.Equal("Route [A]", settings.GetSetting("Display", "Title", ""));
            Assert.Equal("Feet", settings.GetSetting("Display", "Units", ""));
        }

        [Fact]
        public void MissingNumberGivesTheDefaultInACommaDecimalCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma. none.ini does not exist, so both numeric reads
            // must return their defaults unchanged.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                CFAppSettings settings = new CFAppSettings(CFAppSettings.FileTypes.INI, Path.Combine(mDir, "none.ini"));
                Assert.Equal(1.5, settings.GetSetting("General", "Gain", 1.5));
                Assert.Equal(2.5f, settings.GetSetting("General", "Level", 2.5f));
            }
            finally
            {
                // The thread culture is restored in finally so later tests on this thread see the
                // original one.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
