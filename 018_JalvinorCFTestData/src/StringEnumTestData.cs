/*
 * Binds StringEnum's enum-to-text lookups to the localizer's resource file, and Init also passes
 * "_" as its separator.
 */
using System;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData
{
  public class StringEnumTestData : StringEnum
  {
    #region Constructors
    public StringEnumTestData() { }
    #endregion

    public override void Init(Type enumType)
    {
      base.Init(enumType, Localizer.ResourceFilename, "_");
    }

    public static new string GetStringValue(Enum value)
    {
      return StringEnum.GetStringValue(Localizer.ResourceFilename, value);
    }
  }
}
