/*
 * Supplies battery and charger state to IBatteryNotify consumers by reading the static MSP430
 * members, or fixed values when VSHost.DesignMode is true. It also holds the alarm and low-battery
 * thresholds. Charger, voltage and critical-battery events are raised only through the protected
 * On methods, which subclasses call.
 */
using System;

namespace Jalvinor.CF.Hardware
{
	/// <summary>
	/// Summary description for PowerManager.
	/// </summary>
	public class PowerManager : IBatteryNotify
	{
        protected int mnAlarmThreshold;
        protected int mnLowBatThreshold;
        /// <summary>
        /// Counts raised voltage updates; OnVoltageUpdate stops it at 10, so after 15 updates it
        /// still reads 10.
        /// </summary>
        protected int mnVoltageUpdateCount = 0;
        public event EventHandler CriticalBatteryLevel;

		public PowerManager()
		{
			// Defaults: alarm at 6 and low battery at 2. The setters below accept any value
			// without a range check.
			mnAlarmThreshold = 6;
			mnLowBatThreshold = 2;
		}
		#region IBatteryNotify Members

		public virtual void Dispose()
		{
		}

        /// <summary>
        /// Raises CriticalBatteryLevel with fresh empty EventArgs; the null check skips the call
        /// when nobody has subscribed.
        /// </summary>
        protected virtual void OnCriticalVoltage(object sender)
        {
            if( this.CriticalBatteryLevel != null )
                this.CriticalBatteryLevel(sender, new System.EventArgs());
        }

        public event EventHandler ChargerChanged;

        protected void OnChargerChanged(object sender, EventArgs Args)
        {
            if( this.ChargerChanged != null )
                this.ChargerChanged(sender, Args);
        }

        public event EventHandler VoltageUpdate;

        protected virtual void OnVoltageUpdate(object sender, EventArgs Args)
        {
            if( this.VoltageUpdate != null )
                this.VoltageUpdate(sender, Args);
            // The count is increased even when no handler is attached, so it reflects calls rather
            // than deliveries.
            if( mnVoltageUpdateCount < 10 )
                mnVoltageUpdateCount++;
        }


        public bool ChargerEnabled
        {
            get 
            {
                // Reads MSP430's cached charger flag rather than asking the controller.
                return VSHost.DesignMode ? false : MSP430.IsBatteryChargerEnabled;
            }
        }

        public bool ACAdapterConnected
        {
            get 
            {
                return VSHost.DesignMode ? false : MSP430.IsACAdapterConnected;
            }
        }



        public bool ChargerOn
        {
            get 
            {
                return VSHost.DesignMode ? false : MSP430.IsBatteryCharging;
            }
        }


        public int BatteryPercent
        {
            get
            {
                // Outside design mode this is the unscaled GetVoltageLevels value, which is 0
                // until MSP430.Initialize has succeeded.
                return VSHost.DesignMode ? 50 : MSP430.BatteryLevel;
            }
        }

        public int AlarmThreshold
        {
            get { return mnAlarmThreshold; }
            set { mnAlarmThreshold = value; }
        }

        public int LowBatThreshold
        {
            get { return mnLowBatThreshold; }
            set { mnLowBatThreshold = value; }
        }

		#endregion
	}
}
