/*
 * Points the shared localizer base at this library's embedded string resources and looks strings
 * up there.
 */
namespace Jalvinor.CF.Instrument.Logic
{
  using Jalvinor.CF.Settings;
  using System.Reflection;

  /// <summary>
  /// Maintains all the translatable string values used in this project.
  /// </summary>
  public abstract class Localizer : Jalvinor.CF.Settings.Localizer
  {
    #region Member Variables 

    private static string msResFilename = @"Jalvinor.CF.Instrument.Logic.LocalizationFiles.localString";
    /// <summary>
    /// Static initializers run in text order, so msResFilename is already set when Init runs here,
    /// as the class is first used.
    /// </summary>
    private static bool mbInitialized = Init(msResFilename);

    #endregion Member Variables 

    #region Properties 

    public static string ResourceFilename
    {
      get
      {
        return msResFilename;
      }
    }

    #endregion 

    #region Methods (3) 

    // Public Methods (2) 

    public static bool Init(string resFilename)
    {
      // A new name replaces the stored one, so later GetString calls and ResourceFilename use it.
      // The resources are looked up in this assembly.
      msResFilename = resFilename;
      SetResManager(msResFilename, Assembly.GetExecutingAssembly());

      return true;
    }

    public static string GetString(string str)
    {
      return GetString(msResFilename, str);
    }

    #endregion Methods 
  }
}
