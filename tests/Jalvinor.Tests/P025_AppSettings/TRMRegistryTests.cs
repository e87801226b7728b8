/*
 * Checks that TRMRegistry properties and SettingsBase items persist to a Settings.xml in a temp
 * folder and come back once the in-memory table is dropped. The constructor redirects the static
 * SettingsFileName, and Reload clears SettingsBase.Data.Tables so the next read loads the file
 * again. Dispose restores the old name and reloads before deleting the folder.
 */
using System;
using System.Data;
using System.IO;
using Jalvinor.CF;
using Jalvinor.TRM.AppSettings;
using Xunit;

namespace Jalvinor.Tests.P025
{
    public class TRMRegistryTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "P025_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor overwrites the static name, so Dispose can restore it.
        /// </summary>
        private readonly string mOldName = SettingsBase.SettingsFileName;

        public TRMRegistryTests()
        {
            // An absolute name puts Settings.xml in the test folder instead of the user's data folder.
            SettingsBase.SettingsFileName = Path.Combine(mDir, "Settings.xml");
            Reload();
        }

        public void Dispose()
        {
            SettingsBase.SettingsFileName = mOldName;
            // Clearing again makes later readers load the restored file instead of keeping this
            // test's table.
            Reload();
            // The constructor creates no folder, so it exists only if a settings write created it.
            if (Directory.Exists(mDir))
                Directory.Delete(mDir, true);
        }

        // Forget the in-memory table, so the next read loads the file again.
        private static void Reload()
        {
            SettingsBase.Data.Tables.Clear();
        }

        [Fact]
        public void RegistryValuesAreSavedToSettingsXmlAndReadBack()
        {
            TRMRegistry.NumberCoverPages = 2;
            TRMRegistry.DetailTemplateOpt = true;
            TRMRegistry.DetailResultsTemplate = Path.Combine("Reports", "detail.dot");
            TRMRegistry.DistanceUnits = DistanceUnitTypes.Meters;
            // Setting the distance units also changes the global units used by Distance.
            Assert.Equal(DistanceUnitTypes.Meters, Distance.GlobalDistanceUnits);
            // The file exists without any explicit save call, so setting a registry value writes
            // it.
            Assert.True(File.Exists(SettingsBase.SettingsFileName));

            Reload();
            Assert.Equal(2, TRMRegistry.NumberCoverPages);
            Assert.True(TRMRegistry.DetailTemplateOpt);
            Assert.Equal(Path.Combine("Reports", "detail.dot"), TRMRegistry.DetailResultsTemplate);
            // The units are stored under their enum name.
            Assert.Equal("Meters", SettingsBase.GetItem("DistanceUnits"));
        }

        [Fact]
        public void ClearItemAndBlankSetItemRemoveTheKey()
        {
            SettingsBase.SetItem("Theme", "Dark");
            DataTable table = SettingsBase.Data.Tables[SettingsBase.SettingsTableName];
            table.Rows.Add("Theme", "Light");   // the duplicate row a second ReadXml leaves
            // ClearItem removes every row with the key, including the duplicate just added.
            SettingsBase.ClearItem("Theme");
            Assert.Equal("", SettingsBase.GetItem("Theme"));

            SettingsBase.SetItem("Operator", "Kim");
            // A value of only whitespace removes the key, so after the reload the given default
            // comes back.
            SettingsBase.SetItem("Operator", "  ");
            Reload();
            Assert.Equal("fallback", SettingsBase.GetItem("Operator", "fallback"));
            Assert.Equal("", SettingsBase.GetItem("Theme"));
        }
    }
}
