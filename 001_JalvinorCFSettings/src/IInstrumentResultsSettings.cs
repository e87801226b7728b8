/*
 * Extends the location settings with two operator settings.
 */
namespace Jalvinor.CF.Settings
{
    public interface IInstrumentResultsSettings : IInstrumentLocationSettings
    {
        SettingOperator OperatorSetting { get; }
        SettingOperator OperatorSetting2 { get; }
    }
}
