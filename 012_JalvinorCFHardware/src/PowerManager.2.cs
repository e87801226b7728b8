/*
 * Implements IBatteryNotify on top of the static MSP430 class, using Windows Forms timers so its
 * events fire on the thread running the message loop. A one-second timer raises ChargerChanged and
 * a ten-second timer raises VoltageUpdate. Each voltage update also decides whether a third,
 * two-minute timer should run to beep a low-battery warning. Properties read the controller on
 * each access, or return fixed values while VSHost.DesignMode is true, and Dispose releases all
 * three timers.
 */
using System;
using System.Windows.Forms;


namespace Jalvinor.CF.Hardware
{
    public class PowerManager : IBatteryNotify
    {
        /// <summary>
        /// mtmrLowBatBeep is null whenever no low-battery alarm is active; OnVoltageUpdate both
        /// creates and disposes it.
        /// </summary>
        private System.Windows.Forms.Timer mtmrCharger, mtmrVoltage, mtmrLowBatBeep;
        private int mnAlarmThreshold;
        private int mnLowBatThreshold;
        /// <summary>
        /// Counts voltage updates up to 10; the alarm cannot start until this count exceeds 6.
        /// </summary>
        private int mnVoltageUpdateCount;
        #region Constructor
        public PowerManager()
        {
            mtmrCharger = new System.Windows.Forms.Timer();
            mtmrCharger.Interval = 1000;
            mtmrCharger.Tick += new EventHandler(mtmrCharger_Tick);
            mtmrCharger.Enabled = true;

            mtmrVoltage = new System.Windows.Forms.Timer();
            // At 10 seconds per tick, the alarm can first start on the seventh tick, about 70
            // seconds after construction.
            mtmrVoltage.Interval = 10000;
            mtmrVoltage.Tick += new EventHandler(mtmrVoltage_Tick);
            mtmrVoltage.Enabled = true;
            // Both thresholds default to 6; in this class, only AlarmThreshold is compared in
            // OnVoltageUpdate.
            mnAlarmThreshold = 6;
            mnLowBatThreshold = 6;
        }
        #endregion
        #region IDisposable Pattern Implementation
        public void Dispose()
        {
            if (mtmrCharger != null)
            {
                mtmrCharger.Dispose();
                mtmrCharger = null;
            }
            if (mtmrVoltage != null)
            {
                mtmrVoltage.Dispose();
                mtmrVoltage = null;
            }
            if (mtmrLowBatBeep != null)
            {
                mtmrLowBatBeep.Dispose();
                mtmrLowBatBeep = null;
            }
        }
        #endregion
        private void mtmrCharger_Tick(object state, EventArgs e)
        {
            OnChargerChanged(this, e);
        }
        private void mtmrVoltage_Tick(object state, EventArgs e)
        {
            OnVoltageUpdate(this, e);
        }
        private void mtmrLowBatBeep_Tick(object state, EventArgs e)
        {
            // No beeps on AC power or in design mode. The three 100 ms beeps are separated by 200
            // ms sleeps, which block this thread for at least 400 ms.
            if (!VSHost.DesignMode && !ACAdapterConnected)
            {
                MSP430.Beep(100);
                System.Threading.Thread.Sleep(200);
                MSP430.Beep(100);
                System.Threading.Thread.Sleep(200);
                MSP430.Beep(100);
            }
        }
        #region Event Wrappers
        public event System.EventHandler ChargerChanged;
        protected void OnChargerChanged(object sender, EventArgs Args)
        {
            if (ChargerChanged != null)
            {
                ChargerChanged(sender, Args);
            }
        }
        public event System.EventHandler VoltageUpdate;
        protected void OnVoltageUpdate(object sender, EventArgs Args)
        {
            if (VoltageUpdate != null)
            {
                VoltageUpdate(sender, Args);
            }
            // Saturating at 10 keeps the counter bounded while keeping the greater-than-6 test
            // satisfied.
            if (mnVoltageUpdateCount < 10)
            {
                mnVoltageUpdateCount++;
            }
            // For example, with BatteryPercent 5, AlarmThreshold 6, the charger off and an eighth
            // update, the alarm timer is created; it beeps two minutes later and every two minutes
            // after that. If any condition fails, such as the charger turning on, the timer is
            // disposed.
            if (this.BatteryPercent <= this.AlarmThreshold
                && !this.ChargerOn && mnVoltageUpdateCount > 6)
            {
                // The null check keeps repeated low readings from recreating the timer and
                // restarting its two-minute interval.
                if (mtmrLowBatBeep == null)
                {
                    mtmrLowBatBeep = new System.Windows.Forms.Timer();
                    mtmrLowBatBeep.Interval = 2 * 60 * 1000;
                    mtmrLowBatBeep.Tick += new EventHandler(mtmrLowBatBeep_Tick);
                    mtmrLowBatBeep.Enabled = true;
                }
            }
            else
            {
                if (mtmrLowBatBeep != null)
                {
                    mtmrLowBatBeep.Enabled = false;
                    mtmrLowBatBeep.Dispose();
                }
                mtmrLowBatBeep = null;
            }
        }
        #endregion
        #region Properties
        public bool ChargerEnabled { get { return !VSHost.DesignMode && MSP430.BatteryChargerEnable; } }
        public bool ACAdapterConnected { get { return !VSHost.DesignMode && MSP430.ACAdapterConnected; } }
        public bool ChargerOn { get { return !VSHost.DesignMode && MSP430.BatteryCharging; } }
        /// <summary>
        /// Design mode reports a fixed 50, which is above the default threshold of 6, so no alarm
        /// starts.
        /// </summary>
        public int BatteryPercent { get { return VSHost.DesignMode ? 50 : MSP430.BatteryLevel; } }
        public int AlarmThreshold { get { return mnAlarmThreshold; } set { mnAlarmThreshold = value; } }
        public int LowBatThreshold { get { return mnLowBatThreshold; } set { mnLowBatThreshold = value; } }
        #endregion
    }
}
