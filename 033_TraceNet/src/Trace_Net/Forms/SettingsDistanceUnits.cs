/*
 * Distance units as the options dialog stores them in Settings.DistanceUnit. MainForm casts the
 * stored number to DistanceUnitTypes, so each member carries that enum's value.
 */
using Jalvinor.CF;

namespace Trace_Net.Forms
{
    internal enum SettingsDistanceUnits
    {
        Kilometer = DistanceUnitTypes.Kilometers,
        Mile = DistanceUnitTypes.Miles,
        KiloFeet = DistanceUnitTypes.Kilofeet,
        Meter = DistanceUnitTypes.Meters,
        Feet = DistanceUnitTypes.Feet
    }
}
