/*
 * Wraps a native power-controller library in static members. Each query or command sends a
 * one-byte command code and a 16-bit in/out value through MSP430Access. Most members skip that
 * call and return a default until Initialize has stored the two shutdown event handles and set
 * mbInitialized, so Initialize must run first; it is the only place that sets that flag. Charger
 * and backlight state are cached in static fields written by their setters, while AC, charging,
 * voltage and temperature are read from the controller on each get. Time and power-down members
 * forward requests to the controller or signal the shutdown events through the Windows CE event
 * API.
 */
using System;
using System.Runtime.InteropServices;

namespace Jalvinor.CF.Hardware
{
    /// <summary>
    /// Class to handle communication with the MSP430.
    /// </summary>
    public abstract class MSP430
    {
        #region P/Invoke signature extracted from "PWR_MSP430Interface.dll"
        /// <summary>
        /// Fills in the shutdown and shutdown-acknowledge event handles through its ref parameters;
        /// Initialize judges success only by whether both handles come back non-zero.
        /// </summary>
        [DllImport("PWR_MSP430Interface.dll")]
        private static extern UInt32 MSP430_Init(ref IntPtr hShutDownEvent, ref IntPtr hShutDownAckEvent);
        /// <summary>
        /// Single command channel: the enum is marshalled as one byte, and Data carries a 16-bit
        /// argument in and a result out. Callers preset Data, and that preset is what a getter sees
        /// if the call writes nothing back.
        /// </summary>
        [DllImport("PWR_MSP430Interface.dll")]
        private static extern uint MSP430Access(MSP430Commands UICommand, ref UInt16 Data);
        /// <summary>
        /// On Windows CE, SetEvent, ResetEvent and PulseEvent are exposed through EventModify in
        /// coredll; the uint selects the operation from EventFlags.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "EventModify", SetLastError = true)]
        private static extern int CEEventModify(
            IntPtr hEvent,
            uint function);
        [DllImport("coredll.dll")]
        public static extern uint SetSystemTime(ref SYSTEMTIME lpSystemTime);
        /// <summary>
        /// Used by UpdateTimeToMSP430(DateTime) to set the device clock from a local time before
        /// the controller command is sent.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool SetLocalTime(ref SYSTEMTIME lpSystemTime);
        /// <summary>
        /// Writes the version into the caller's buffer; GetVersionInfo passes three bytes and reads
        /// indices 0 to 2.
        /// </summary>
        [DllImport("PWR_MSP430Interface.dll")]
        private static extern uint MSP430GetVersion(byte[] Data);
        #endregion
        #region MSP430 Specific enumerations
        /// <summary>Various MSP430 commands</summary>
        private enum MSP430Commands : byte
        {
            /// <summary>
            /// The byte backing lets the codes from 250 upward fit. Members without a value count
            /// on from the previous one, so BatteryChargerOff is 2, GetTime 11, PowerDownRequest
            /// 13, GetVoltageLevels 15, Beeper 20 and ACPowerConnected 254.
            /// </summary>
            None = 0x00,
            BatteryChargerOn = 1,
            BatteryChargerOff,
            BacklightOn,
            BacklightOff,
            WatchDogOn = 6,
            WatchDogOff,
            SetTime = 10,
            GetTime,
            TimeData,
            PowerDownRequest,
            PowerDownOK,
            GetVoltageLevels,
            VoltageData,
            BatteryCharger,
            Backlight = 19,
            Beeper,
            RestartRequest = 25,
            GetRawVoltageData = 250,
            GetBatteryTemperature,
            GetVersion,
            BatteryCharging,
            ACPowerConnected,
        }
        /// <summary>Various events that can be posted</summary>
        private enum EventFlags : int
        {
            /// <summary>
            /// Operation codes for EventModify; of these, only EVENT_SET is used, by SetEvent.
            /// </summary>
            EVENT_PULSE = 0x00000001,
            EVENT_RESET = 0x00000002,
            EVENT_SET = 0x00000003
        }
        #endregion
        /// <summary>
        /// Queries the controller on every get. Data starts at 0xffff, so only an explicit 1 reads
        /// as connected. Before Initialize the answer is false and no call is made.
        /// </summary>
        public static bool ACAdapterConnected
        {
            get
            {
                if (!mbInitialized)
                {
                    return false;
                }
                UInt16 Data = 0xffff;
                MSP430Access(MSP430Commands.ACPowerConnected, ref Data);
                return (Data == 1);
            }
        }
        /// <summary>
        /// Software mute consulted only by Beep; it starts true and needs no initialisation.
        /// </summary>
        public static bool BeeperOn { get { return mbBeeperOn; } set { mbBeeperOn = value; } }
        /// <summary>
        /// Returns the raw 16-bit value the controller writes for GetVoltageLevels, widened to int
        /// (0 to 65535), or 0 before Initialize. PowerManager reports this value as BatteryPercent.
        /// </summary>
        public static int BatteryLevel
        {
            get
            {
                if (!mbInitialized)
                {
                    return 0;
                }
                UInt16 Data = 0x00;
                MSP430Access(MSP430Commands.GetVoltageLevels, ref Data);
                return Data;
            }
        }
        /// <summary>
        /// The getter returns the last value stored here, not a controller reading. Before
        /// Initialize the setter returns without updating the cache or sending a command.
        /// </summary>
        public static bool BatteryChargerEnable
        {
            get { return mbBatteryChargerEnable; }
            set
            {
                if (!mbInitialized)
                {
                    return;
                }
                UInt16 Data = 0x00;
                mbBatteryChargerEnable = value;
                if (mbBatteryChargerEnable)
                {
                    MSP430Access(MSP430Commands.BatteryChargerOn, ref Data);
                }
                else
                {
                    MSP430Access(MSP430Commands.BatteryChargerOff, ref Data);
                }
            }
        }
        /// <summary>
        /// Asks the controller whether charging is in progress. Only a result of 1 counts; the
        /// preset 0 reads as false if nothing is written.
        /// </summary>
        public static bool BatteryCharging
        {
            get
            {
                if (!mbInitialized)
                {
                    return false;
                }
                UInt16 Data = 0x00;
                MSP430Access(MSP430Commands.BatteryCharging, ref Data);
                return (Data == 1);
            }
        }
        /// <summary>Set the backlight level</summary>
        public static void BacklightLevel(UInt16 nLevel)
        {
            // Sends nLevel as the command argument, whether or not Initialize has run.
            MSP430Access(MSP430Commands.Backlight, ref nLevel);
        }
        /// <summary>
        /// Follows the same caching rule as BatteryChargerEnable: the getter echoes the last
        /// accepted set, and sets made before Initialize are dropped.
        /// </summary>
        public static bool BacklightEnable
        {
            get { return mbBacklightEnable; }
            set
            {
                if (!mbInitialized)
                {
                    return;
                }
                UInt16 Data = 0x00;
                mbBacklightEnable = value;
                if (mbBacklightEnable)
                {
                    MSP430Access(MSP430Commands.BacklightOn, ref Data);
                }
                else
                {
                    MSP430Access(MSP430Commands.BacklightOff, ref Data);
                }
            }
        }
        public static UInt16 BatteryTemp
        {
            get
            {
                // Returns 0 before Initialize. Afterwards it returns whatever the controller
                // writes for GetBatteryTemperature, with no conversion.
                UInt16 data = 0x00;
                if (mbInitialized)
                {
                    MSP430Access(MSP430Commands.GetBatteryTemperature, ref data);
                }
                return data;
            }
        }
        public static int MajorVersion { get { return mnMajorVersion; } }
        public static int MinorVersion { get { return mnMinorVersion; } }
        public static int BuildVersion { get { return mnBuildVersion; } }
        /// <summary>
        /// Joins the numbers cached by GetVersionInfo; for example, bytes 2, 1, 7 give "2.1.7".
        /// Before that call it reads "0.0.0".
        /// </summary>
        public static string Version
        {
            get
            {
                return MajorVersion.ToString() + "." + MinorVersion.ToString() + "." + BuildVersion.ToString();
            }
        }
        #region Methods
        /// <summary>
        /// Signals a CE event handle with EVENT_SET; a non-zero EventModify result becomes true.
        /// </summary>
        private static bool SetEvent(IntPtr hEvent)
        {
            return Convert.ToBoolean(CEEventModify(hEvent, (uint)EventFlags.EVENT_SET));
        }
        // Version table global variables.
        private static int mnMajorVersion = 0;
        private static int mnMinorVersion = 0;
        private static int mnBuildVersion = 0;
        // MSP430 class global variables.
        private static bool mbInitialized = false;
        /// <summary>
        /// Initialize sets these two flags to true without sending any commands, so they hold that
        /// value until a setter runs.
        /// </summary>
        private static bool mbBatteryChargerEnable = false;
        private static bool mbBacklightEnable = false;
        private static bool mbBeeperOn = true;
        /// <summary>
        /// Event handles from MSP430_Init, stored only once both are non-zero; they are signalled
        /// by SetPowerDownOKEvent and SetPowerDownAckEvent.
        /// </summary>
        private static IntPtr mhShutdownEvent = IntPtr.Zero;
        private static IntPtr mhShutdownAckEvent = IntPtr.Zero;
        /// <summary>Initialize the MSP430 functions</summary>
        public static void Initialize(string errMsg)
        {

            IntPtr hShutdownEvent = IntPtr.Zero;
            IntPtr hShutdownAckEvent = IntPtr.Zero;
            MSP430_Init(ref hShutdownEvent, ref hShutdownAckEvent);
            // If either handle is zero, the exception carries the caller's errMsg and no static
            // state changes, so the class stays uninitialised.
            if (hShutdownEvent == IntPtr.Zero || hShutdownAckEvent == IntPtr.Zero)
            {
                throw new ApplicationException(errMsg);
            }
            mhShutdownAckEvent = hShutdownAckEvent;
            mhShutdownEvent = hShutdownEvent;
            mbBatteryChargerEnable = true;
            mbBacklightEnable = true;
            mbInitialized = true;
            // This read must follow the flag assignment, because BatteryLevel returns 0 without a
            // controller call while mbInitialized is false.
            Int32 battVal = BatteryLevel;
        }
        /// <summary>Get the MSP430 version info</summary>
        public static void GetVersionInfo(string errMsg)
        {
            // Runs without the initialisation check; the three returned bytes become major, minor
            // and build in that order.
            byte[] Data = new byte[3];
            MSP430GetVersion(Data);
            mnMajorVersion = Data[0];
            mnMinorVersion = Data[1];
            mnBuildVersion = Data[2];
        }
        public static void Beep()
        {
            Beep(100);
        }
        /// <summary>Make the machine beep</summary>
        public static void Beep(int nMilliseconds)
        {
            // Silent when uninitialised or when BeeperOn is false.
            if (mbInitialized && mbBeeperOn)
            {
                // Narrows the int to 16 bits: durations from 0 to 65535 pass unchanged, and larger
                // ones keep only their low 16 bits in the default unchecked context.
                UInt16 Duration = (UInt16)nMilliseconds;
                MSP430Access(MSP430Commands.Beeper, ref Duration);
            }
        }
        /// <summary>Update the time on the MSP430</summary>
        public static void UpdateTimeToMSP430()
        {
            if (!mbInitialized)
            {
                return;
            }
            UInt16 Data = 0x00;
            // Data carries no time value here; only the SetTime command code is meaningful.
            MSP430Access(MSP430Commands.SetTime, ref Data);
        }
        public static void UpdateTimeToMSP430(DateTime time)
        {
            // The fields not assigned below, dayOfWeek and milliseconds, stay 0.
            SYSTEMTIME stTime = new SYSTEMTIME();
            stTime.month = (short)time.Month;
            stTime.day = (short)time.Day;
            stTime.year = (short)time.Year;
            stTime.hour = (short)time.Hour;
            stTime.minute = (short)time.Minute;
            stTime.second = (short)time.Second;
            // The device clock is set before the initialisation check, so it changes even when the
            // controller is not ready; only the SetTime command is skipped in that case.
            SetLocalTime(ref stTime);
            if (!mbInitialized)
            {
                return;
            }
            UInt16 Data = 0x00;
            MSP430Access(MSP430Commands.SetTime, ref Data);
        }
        /// <summary>Update the time from the MSP430 to the Handheld PC</summary>
        public static void UpdateTimeFromMSP430()
        {
            if (mbInitialized)
            {
                UInt16 Data = 0x00;
                // Sends GetTime with a zero argument; Data is not read back afterwards.
                MSP430Access(MSP430Commands.GetTime, ref Data);
            }
        }
        /// <summary>Send a signal to MSP430 that a restart is necessary</summary>
        public static void SendRestartRequest()
        {
            if (mbInitialized)
            {
                UInt16 Data = 0x00;
                MSP430Access(MSP430Commands.RestartRequest, ref Data);
            }
        }
        /// <summary>Send a signal to MSP430 that a power down is requested</summary>
        public static void SendPowerDownRequest()
        {
            if (mbInitialized)
            {
                UInt16 Data = 0x00;
                MSP430Access(MSP430Commands.PowerDownRequest, ref Data);
            }
        }
        /// <summary>Send a signal to MSP430 that power has been stabilized</summary>
        public static void SendPowerDownOK()
        {
            if (mbInitialized)
            {
                UInt16 Data = 0x00;
                MSP430Access(MSP430Commands.PowerDownOK, ref Data);
            }
        }
        /// <summary>
        /// Sets the shutdown event obtained from the MSP430 interface.
        /// </summary>
        public static void SetPowerDownOKEvent()
        {
            if (mbInitialized)
            {
                // Signals the handle saved by Initialize; the flag check keeps a zero handle from
                // being passed.
                SetEvent(mhShutdownEvent);
            }
        }
        /// <summary>
        /// Sets the shutdown acknowledgement event obtained from the MSP430 interface.
        /// </summary>
        public static void SetPowerDownAckEvent()
        {
            if (mbInitialized)
            {
                SetEvent(mhShutdownAckEvent);
            }
        }
        /// <summary>
        /// Turn off the MSP430 watchdog timer
        /// </summary>
        public static void WatchDogOff()
        {
            UInt16 Data = 0x00;
            // Both watchdog commands are sent without the mbInitialized check.
            MSP430Access(MSP430Commands.WatchDogOff, ref Data);
        }
        /// <summary>
        /// Turn on the MSP430 watchdog timer
        /// </summary>
        public static void WatchDogOn()
        {
            UInt16 Data = 0x00;
            MSP430Access(MSP430Commands.WatchDogOn, ref Data);
        }
        #endregion
    }
    public class MSP430Exception : Exception
    {
        public MSP430Exception() : base() { }
        public MSP430Exception(string message) : base(message) { }
        public MSP430Exception(string message, Exception innerException) : base(message, innerException) { }
    }
}
