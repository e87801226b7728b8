/*
 * Registers this assembly's embedded string resource with the shared settings localizer on first
 * use of the class, then forwards key lookups to it under the same name.
 */
using System.Reflection;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Class to support multi-lingual resources file.
	/// </summary>
	public abstract class Localizer : Jalvinor.CF.Settings.Localizer
	{
		private static string msResFilename = "Jalvinor.CF.OTDR.Logic.LocalizationFiles.localString";
		/// <summary>
		/// Static initializers run in textual order, so msResFilename is already set; placed above
		/// it, Init would receive null.
		/// </summary>
		private static bool mbInitialized = Init(msResFilename);
		/// <summary>
		/// Multilanguage resources file name.
		/// </summary>
		public static string ResourceFilename
		{
			get{return msResFilename;}
		}

		/// <summary>
		/// Initializies LocalContress (ResourceManager).
		/// </summary>
		/// <param name="resFilename">Resource file name.</param>
		/// <returns>True</returns>
		public static bool Init(
			string resFilename
			)
		{
			msResFilename = resFilename;
			// GetExecutingAssembly yields this logic assembly, where the embedded resource lives.
			Jalvinor.CF.Settings.Localizer.SetResManager(msResFilename, Assembly.GetExecutingAssembly());
			return true;
		}

		/// <summary>
		/// Gets a localized resource string for the given string key.
		/// </summary>
		/// <param name="str">Resource string key.</param>
		/// <returns>Appropriate localized string.</returns>
		public static string GetString(string str)
		{
			// The stored name selects the registered resource; a later Init call switches it.
			return Jalvinor.CF.Settings.Localizer.GetString(msResFilename, str);
		}

	}
}
