/*
 * Round-trips AppSettings through an XML file: Open on a missing path, values saved by section and
 * key (a string with quotes, an int, a bool written twice), Save, then a fresh instance reopens
 * the file. The later write of a key replaces the earlier one, and section names come back in the
 * order they were first written.
 */
using System.IO;
using Jalvinor.Windows.Forms;
using Xunit;

namespace Jalvinor.Tests.P022
{
	public class AppSettingsTests
	{
		[Fact]
		public void SettingsSavedToXmlComeBackAfterReopen()
		{
			// A random temp name keeps runs apart, and finally deletes the file.
			string file = Path.Combine(Path.GetTempPath(), "p022_" + Path.GetRandomFileName() + ".xml");
			try
			{
				var s = new AppSettings();
				s.Open(file);                          // missing file: starts empty
				s.SaveSetting("Main Window", "Title", "it's \"quoted\"");
				s.SaveSetting("Main Window", "Width", 640);
				s.SaveSetting("Options", "Beep", true);
				// The second write overwrites the first, so the reload returns false even though
				// the caller's default is true.
				s.SaveSetting("Options", "Beep", false);
				s.Save();

				var r = new AppSettings();
				r.Open(file);
				Assert.Equal("it's \"quoted\"", r.GetSetting("Main Window", "Title", ""));
				Assert.Equal(640, r.GetSetting("Main Window", "Width", 0));
				Assert.False(r.GetSetting("Options", "Beep", true));
				Assert.Equal(7, r.GetSetting("Options", "Missing", 7));
				Assert.Equal(new[] { "Main Window", "Options" }, r.GetSectionNames());
			}
			finally { File.Delete(file); }
		}
	}
}
