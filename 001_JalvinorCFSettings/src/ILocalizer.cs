/*
 * Contract for a localizer: initialised from a resource file name, it maps a key to text and
 * exposes an editable culture.
 */
using System.Globalization;

namespace Jalvinor.CF.Settings
{
	// Interface for localizer
	public interface ILocalizer
	{
		
        string ResourceFilename { get; }
        CultureInfo EditCulture { get; set; }

		bool Init(string resFilename);
		string GetString(string str);
	}
}
