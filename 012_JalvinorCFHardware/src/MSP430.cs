/*
 * Wraps the native power-controller DLL and the Windows CE event API in static members. Initialize
 * must run first: it gets the two shutdown event handles from MSP430_Init, sets mbInitialized,
 * probes the battery level and version, then switches on the charger, backlight and beeper. Most
 * members send one command code with a 16-bit value through MSP430Access, and return a default or
 * do nothing until initialized. Some setters cache their value in static fields, and the matching
 * getters return that cache instead of querying the controller.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Jalvinor.CF.Hardware
{
	/// <summary>
	/// Summary description for MSP430.
	/// </summary>
	public abstract class MSP430
	{
		/// <summary>
		/// Shared by every DllImport of the controller library, so a rename only needs changing
		/// here.
		/// </summary>
		public const string PwrMgrDllFilename = "PWR_MSP430Interface.dll";

		[DllImport(PwrMgrDllFilename)]
		private static extern UInt32 MSP430_Init(ref IntPtr hShutDownEvent,ref IntPtr hShutDownAckEvent);
		/// <summary>
		/// Takes one command code and one UInt16 passed by reference, used both to pass a parameter
		/// and to receive a reading.
		/// </summary>
		[DllImport(PwrMgrDllFilename)]
		private static extern UInt32 MSP430Access(MSP430Commands UICommand,ref UInt16 Data);
		[DllImport("coredll.dll", EntryPoint="EventModify", SetLastError=true)]
		private static extern Int32 CEEventModify(IntPtr hEvent,UInt32 function);

        [DllImport("coredll.dll")]
        public extern static UInt32 SetSystemTime(ref SYSTEMTIME lpSystemTime);

        [DllImport("coredll.dll", SetLastError=true)]
		public extern static bool SetLocalTime(ref  SYSTEMTIME lpSystemTime);

		/// <summary>
		/// Gates almost every call; Initialize sets it and clears it again when the version check
		/// fails.
		/// </summary>
		private static bool mbInitialized = false;

        [DllImport(PwrMgrDllFilename)]
        private static extern UInt32 MSP430GetVersion(byte[] Data);

		#region PowerManager Members
		public static bool IsACAdapterConnected
		{
			get
			{
				if( !mbInitialized )
					return false;
				// Starts at 0xffff so that a call which leaves Data unwritten reads as
				// disconnected; only exactly 1 counts as connected.
				UInt16 Data = 0xffff;
				MSP430Access(MSP430Commands.ACPowerConnected,ref Data);
				return Data == 1;
			}
		}

		public static bool PowerButtonEnabled
		{
			set
			{
				// This setter sends its command even before Initialize has run.
				UInt16 Data = 0;
				if( value )
					MSP430Access(MSP430Commands.PowerButtonOn,ref Data);
				else
					MSP430Access(MSP430Commands.PowerButtonOff,ref Data);
			}
		}

		public static int BatteryLevel
		{
			get
			{
				if( !mbInitialized )
					return 0;
				UInt16 nLevel = 0;
				MSP430Access(MSP430Commands.GetVoltageLevels,ref nLevel);
				return nLevel;
			}
		}

		private static bool mbIsBatteryChargerEnabled = false;
		/// <summary>
		/// The getter returns the last value written, not a controller reading; a write before
		/// Initialize leaves the cache unchanged.
		/// </summary>
		public static bool IsBatteryChargerEnabled
		{
			get
			{
				return mbIsBatteryChargerEnabled;
			}
			set
			{
				if( !mbInitialized )
					return;
				UInt16 nParam = 0;
				mbIsBatteryChargerEnabled = value;
				if( mbIsBatteryChargerEnabled )
					MSP430Access(MSP430Commands.BatteryChargerOn,ref nParam);
				else
					MSP430Access(MSP430Commands.BatteryChargerOff,ref nParam);
			}
		}

		public static bool IsBatteryCharging
		{
			get
			{
				if( !mbInitialized )
					return false;
				UInt16 nParam = 0;
				MSP430Access(MSP430Commands.BatteryCharging,ref nParam);
				return nParam == 1;
			}
		}

        /// <summary>
        /// The level goes to the controller unchanged as the Backlight command parameter.
        /// </summary>
        public static void BacklightLevel(UInt16 nLevel)
        {
            if (!mbInitialized)
                return;
            MSP430Access(MSP430Commands.Backlight, ref nLevel);
        }

		private static bool mbIsBacklightOn = false;
		public static bool IsBacklightOn
		{
			get
			{
				return mbIsBacklightOn;
			}
			set
			{
				if( !mbInitialized )
					return;
				UInt16 nParam = 0;
				mbIsBacklightOn = value;
				if( mbIsBacklightOn )
					MSP430Access(MSP430Commands.BacklightOn,ref nParam);
				else
					MSP430Access(MSP430Commands.BacklightOff,ref nParam);
			}
		}

		/// <summary>
		/// Only flips the flag that Beep checks; no command is sent to the controller.
		/// </summary>
		public static bool BeeperOn
		{
			get{return mbIsBeeperOn;}
			set{mbIsBeeperOn = value;}
		}
		
		private static bool mbFanOn = false;
		public static bool IsFanOn
		{
			get {return mbFanOn;}
			set
			{
				if( !mbInitialized )
					return;
				mbFanOn = value;
				// On sends 0xff as the Fan parameter and off sends 0.
				UInt16 Data = (UInt16)(mbFanOn ? 0xff : 0);
				MSP430Access(MSP430Commands.Fan,ref Data);
			}
		}

		public static UInt16 BatteryTemp
		{
			get
			{
				if( !mbInitialized )
					return 0;
				UInt16 nTemp = 0;
				MSP430Access(MSP430Commands.GetBatteryTemperature,ref nTemp);
				return nTemp;
			}
		}

		[Obsolete("Use Version.Major")]
		public static int MajorVersion {get {return Version.Major;}}
		[Obsolete("Use Version.Minor")]
		public static int MinorVersion {get {return Version.Minor;}}
		[Obsolete("Use Version.Build")]
		public static int BuildVersion {get {return Version.Build;}}
        /// <summary>
        /// Stays 0.0.0 until GetVersionInfo reads the controller.
        /// </summary>
        private static Version mVersion = new Version("0.0.0");
        public static Version Version { get { return mVersion; } }
		#endregion

		#region Support functions

		/// <summary>
		/// Values are passed as the first MSP430Access argument and must match the codes the DLL
		/// expects.
		/// </summary>
		private enum MSP430Commands : byte
		{
			None = 0,
			BatteryChargerOn=1,
			BatteryChargerOff=2,
			BacklightOn=3,
			BacklightOff=4,
			WatchDogOn=6,
			WatchDogOff=7,
			PowerButtonOn=8,
			PowerButtonOff=9,
            SetTime = 10,
            GetTime = 11,
            TimeData = 12,
			PowerDownRequest=13,
			PowerDownOK=14,
			GetVoltageLevels=15,
			VoltageData=16,
			BatteryCharger=17,
			Backlight=19,
			Beeper=20,
			RestartRequest=25,
			Fan=28,
			GetRawVoltageData=250,
			GetBatteryTemperature=251,
			GetVersion=252,
			BatteryCharging=253,
			ACPowerConnected=254,
			SerialPortClose=247,
			SerialPortOpen=246
		}

		/// <summary>
		/// Function codes for the CE EventModify call; only EVENT_SET is used here.
		/// </summary>
		enum EventFlags : int
		{
			EVENT_PULSE	= 1,
			EVENT_RESET	= 2,
			EVENT_SET	= 3
		}


		static IntPtr mhShutdownEvent     = IntPtr.Zero;
		static IntPtr mhShutdownAckEvent  = IntPtr.Zero;
		private static bool SetEvent(IntPtr hEvent)
		{
			// A nonzero EventModify result becomes true.
			return Convert.ToBoolean(CEEventModify(hEvent,(uint)EventFlags.EVENT_SET));
		}

        private static void GetVersionInfo()
        {
            byte[] Info = new byte[3];
            MSP430GetVersion(Info);
            // The three bytes become major, minor and build in that order.
            mVersion = new Version(Info[0], Info[1], Info[2]);
            // An all-zero version raises MSP430Exception, while 255.255.255 raises
            // MSP430CommException.
            if (mVersion == new Version("0.0.0"))
                throw new MSP430Exception( "MSP430 is reporting a version of zero");
            if( mVersion == new Version("255.255.255"))
                throw new MSP430CommException( "MSP430 communication has not started");
        }

        public static void Initialize()
		{
			if( mbInitialized )
				return;
			IntPtr hShutdownEvent = IntPtr.Zero;
			IntPtr hShutdownAckEvent = IntPtr.Zero;
			// A nonzero status or a zero handle throws before any static state is assigned, so
			// mbInitialized stays false and Initialize can be called again.
			uint nStatus = MSP430_Init(ref hShutdownEvent,ref hShutdownAckEvent);

			if( nStatus != 0 )
				throw new MSP430CommException(
					String.Format("Could not initialize Power Controller\nIt may be use by another application\nStatus={0}",nStatus));
			if( hShutdownEvent == IntPtr.Zero || hShutdownAckEvent == IntPtr.Zero )
				throw new MSP430Exception("Could not initialize Shutdown events");
			mhShutdownAckEvent = hShutdownAckEvent;
			mhShutdownEvent = hShutdownEvent;
			// Must be set before the probe below, because BatteryLevel returns 0 without
			// contacting the controller while the flag is false. The probe result is discarded,
			// and each 100 ms sleep spaces out the commands.
			mbInitialized = true;
			// Test if MSP430 is functional
			int nTest = BatteryLevel;
			Thread.Sleep(100);
			try
			{
				GetVersionInfo();
				Thread.Sleep(100);
			}
			catch(Exception e)
			{
				// Allows a retry, but the stored event handles are kept. Either exception from
				// GetVersionInfo arrives as the inner exception of an MSP430Exception.
				mbInitialized = false;
				throw new MSP430Exception("GetVersionInfo failed", e);
			}
			// These run after the flag is true, so the charger and backlight setters really send
			// their On commands and Beep becomes active.
			IsBatteryChargerEnabled = true;
			IsBacklightOn = true;
			BeeperOn = true;
		}

		public static void Beep()
		{
			Beep(100);
		}

		private static bool mbIsBeeperOn = false;
		public static void Beep(int nMilliseconds)
		{
			if( mbInitialized && mbIsBeeperOn )
			{
				// The cast keeps only 16 bits: 70000 becomes 4464 (70000 - 65536), and -1 becomes
				// 65535.
				UInt16 nParam = (UInt16)nMilliseconds;
				MSP430Access(MSP430Commands.Beeper,ref nParam);
			}	
		}

		public static void UpdateTimeToMSP430()
		{
			if( !mbInitialized )
				return;
			UInt16 nParam = 0;
			// SetTime is sent with parameter 0, so no time value travels in this call.
			MSP430Access(MSP430Commands.SetTime,ref nParam);
		}

        public static void UpdateTimeToMSP430(System.DateTime time)
        {
            SYSTEMTIME systemTime = new SYSTEMTIME();
            systemTime.month = (short)time.Month;
            systemTime.day = (short)time.Day;
            systemTime.year = (short)time.Year;
            systemTime.hour = (short)time.Hour;
            systemTime.minute = (short)time.Minute;
            systemTime.second = (short)time.Second;
            // The local clock is set even before Initialize; dayOfWeek and milliseconds stay 0.
            SetLocalTime(ref systemTime);
            
            if (!mbInitialized)
                return;
            UInt16 nParam = 0;
            MSP430Access(MSP430Commands.SetTime, ref nParam);
        }

		public static void UpdateTimeFromMSP430()
		{
			if( !mbInitialized )
				return;
			UInt16 nParam = 0;
			// The value written back into nParam is not read.
			MSP430Access(MSP430Commands.GetTime,ref nParam);
		}

		public static void SendRestartRequest()
		{
			if( !mbInitialized )
				return;
			UInt16 nParam = 0;
			MSP430Access(MSP430Commands.RestartRequest,ref nParam);
		}

		public static void SendPowerDownRequest()
		{
			if( !mbInitialized )
				return;
			UInt16 nParam = 0;
			MSP430Access(MSP430Commands.PowerDownRequest,ref nParam);
		}

		public static void SendPowerDownOK()
		{
			if( !mbInitialized )
				return;
			UInt16 nParam = 0;
			MSP430Access(MSP430Commands.PowerDownOK,ref nParam);
		}

		public static void SetPowerDownOKEvent()
		{
			if( !mbInitialized )
				return;
			// Signals the acknowledge event handle received from MSP430_Init.
			SetEvent(mhShutdownAckEvent);
		}

		public static void SetPowerDownAckEvent()
		{
			if( !mbInitialized )
				return;
			SetEvent(mhShutdownAckEvent);
		}

		public static void WatchDogOff()
		{
			// The watchdog and serial-port commands below are sent without checking mbInitialized.
			UInt16 nParam = 0;
			MSP430Access(MSP430Commands.WatchDogOff,ref nParam);
		}
	
		public static void WatchDogOn()
		{
			UInt16 nParam = 0;
			MSP430Access(MSP430Commands.WatchDogOn,ref nParam);
		}

		public static void CloseSerialPort()
		{
			UInt16 nParam = 0;
			MSP430Access(MSP430Commands.SerialPortClose,ref nParam);
		}

		public static bool OpenSerialPort()
		{
			UInt16 nParam = 0;
			uint nStatus = MSP430Access(MSP430Commands.SerialPortOpen,ref nParam);
			// Reports true when the DLL call returns a nonzero status.
			return nStatus != 0;
		}

		public static bool Initialized
		{
			get{return mbInitialized;}
		}

		#endregion
	}

	/// <summary>
	/// Raised by Initialize for missing event handles and for any version-check failure.
	/// </summary>
	public class MSP430Exception : ApplicationException
	{
		public MSP430Exception()
		{
		}
		
		public MSP430Exception(string message) : base(message) 
		{
		}
		
		public MSP430Exception(string message, Exception innerException) : base(message, innerException) 
		{
		}
	}

	/// <summary>
	/// Raised directly by Initialize when MSP430_Init returns a nonzero status.
	/// </summary>
	public class MSP430CommException : ApplicationException
	{
		public MSP430CommException()
		{
		}
		
		public MSP430CommException(string message) : base(message) 
		{
		}
		
		public MSP430CommException(string message, Exception innerException) : base(message, innerException) 
		{
		}
	}


    /// <summary>
    /// Read-only battery view that PowerManager implements for its consumers.
    /// </summary>
    public interface IBatteryNotify
    {
        event EventHandler ChargerChanged;
        event EventHandler VoltageUpdate;
        event EventHandler CriticalBatteryLevel;

        bool ChargerEnabled { get; }

        bool ChargerOn { get; }

        bool ACAdapterConnected { get; }

        int BatteryPercent { get; }

        int AlarmThreshold { get; }
        int LowBatThreshold { get; }
    }

    /// <summary>
    /// http://msdn2.microsoft.com/en-us/library/ms724950.aspx
    /// </summary>
    public struct SYSTEMTIME {
        /// <summary>
        /// Field order and short widths match the Win32 SYSTEMTIME layout that SetLocalTime reads
        /// by reference, so fields must not be reordered.
        /// </summary>
        public short year;
        public short month;
        public short dayOfWeek;
        public short day;
        public short hour;
        public short minute;
        public short second;
        public short milliseconds;
    }
}
