/*
 * Checks, in a fresh temporary folder that is deleted afterwards, that DiskUtil reports subfolders
 * as directories and filters files by pattern.
 */
using System;
using System.IO;
using Jalvinor.CF.IO;
using Xunit;

namespace Jalvinor.Tests.P010
{
    public class DiskUtilTests
    {
        [Fact]
        public void ListsFoldersAndFilesOfResultsDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "P010_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Route1.rte"));
            File.WriteAllText(Path.Combine(dir, "a.sor"), "x");
            File.WriteAllText(Path.Combine(dir, "b.txt"), "x");
            try
            {
                // Results are full paths. The .rte folder is not listed as a file, and *.sor
                // leaves out b.txt.
                Assert.Equal(new[] { Path.Combine(dir, "Route1.rte") }, DiskUtil.GetDirectoryList(dir));
                Assert.Equal(new[] { Path.Combine(dir, "a.sor") }, DiskUtil.GetFileList(dir, "*.sor"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
