/*
 * Contract for battery and charger status: two change events plus read-only charger, AC adapter,
 * charge level and alarm threshold values.
 */
using System;


namespace Jalvinor.CF.Hardware
{
    public interface IBatteryNotify
    {
        event EventHandler ChargerChanged;
        event EventHandler VoltageUpdate;
        bool ChargerEnabled { get; }
        bool ChargerOn { get; }
        bool ACAdapterConnected { get; }
        int BatteryPercent { get; }
        int AlarmThreshold { get; }
        int LowBatThreshold { get; }
    }
}
