/*
 * Defines the two end settings used by a route: free-text values of up to 20 characters, forced to
 * upper case, that may be left blank and show nothing when blank. The two classes are identical
 * apart from the localized label key, strTo for the first end and strFrom for the second, and
 * SetLabels reapplies that same label.
 */
using System;

using Jalvinor.CF.IO.Locations;


namespace Jalvinor.CF.Settings
{
    public class SettingLocationEndOne : StringSettingBase
    {
        public SettingLocationEndOne()
            : base(StringTypes.String)
        {
            MaxLength = 20;
            CharacterCasing = CharacterCasing.Upper;
            AcceptsReturn = true;
            Label = Localizer.GetString("strTo");
            StartSetting = SettingTypes.Beginning;
            ShowOnBlank = string.Empty;
            AllowBlank = true;
        }
        protected override void SetLabels()
        {
            Label = Localizer.GetString("strTo");
        }
    }
    public class SettingLocationEndTwo : StringSettingBase
    {
        public SettingLocationEndTwo()
            : base(StringTypes.String)
        {
            MaxLength = 20;
            CharacterCasing = CharacterCasing.Upper;
            AcceptsReturn = true;
            Label = Localizer.GetString("strFrom");
            StartSetting = SettingTypes.Beginning;
            ShowOnBlank = string.Empty;
            AllowBlank = true;
        }
        protected override void SetLabels()
        {
            Label = Localizer.GetString("strFrom");
        }
    }
}
