/*
 * Holds one receiver gain test: an on/off choice, a test type, a test wavelength, an averaging
 * time, a block count and four receiver sub-settings. The on/off choice is the selectable index of
 * the base indexed setting, with index 0 meaning On and 1 meaning Off; Status, Count and GetValue
 * all rely on this. The sub-settings live in a fixed array whose slots match the first four
 * GainTestSubSettings values, which the Rcv properties use to index and cast.
 */
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
    public class SettingGainTest : IndexedSettingBase
	{
		#region attributes
		public const ushort RcvCtlDefValue1 = 13000;
		public const ushort RcvCtlDefValue2 = 100;
		public const ushort RcvCtlDefValue3 = 0;
		GainTestType moGainType;
		GainTestStatus[] moCurrentGainTestStatus;
		SettingValuesBase[] moTestSettingList;
		int moWave;
		int mAvgTime;
        int mNumBlocks = 0;
		ushort mAPDGain;

		#endregion attributes

		#region operations
		public SettingGainTest(GainTestType oType)
			: base()
		{
			// Assigning the type first runs SetLabels, because the field still holds zero. It also
			// fixes the value passed to the gain control sub-setting below; for example, Low
			// passes 2.
			TestType = oType;
			moCurrentGainTestStatus = new GainTestStatus[2] { GainTestStatus.On,GainTestStatus.Off };
			// Index 1 is Off, so a new test starts switched off.
			SelectedIndex = 1;
			moTestSettingList = new SettingValuesBase[4];
			SettingValuesBase oGainCtrl = new SettingRcvGainControl((ushort)moGainType);//coarse APD gain(1-50)
			SettingValuesBase oCtrl1 = new SettingRcvControl(RcvCtlDefValue1,1);//processing Time
			SettingValuesBase oCtrl2 = new SettingRcvControl(RcvCtlDefValue2,2);//pulse width correction factor
			SettingValuesBase oCtrl3 = new SettingRcvControl(RcvCtlDefValue3,3);				
			moTestSettingList[0]=oGainCtrl;
			moTestSettingList[1]=oCtrl1;
			moTestSettingList[2]=oCtrl2;
			moTestSettingList[3]=oCtrl3;
			mAvgTime = 0;
		}
		protected override void SetLabels()
		{
			this.Label = moGainType.ToString()+" Gain Test";
		}
		#endregion

		#region Properties
		public ushort APDGain
		{
			get { return mAPDGain; }
			set { mAPDGain = value; }
		}
		public bool IsOn
		{
			get { return Status == GainTestStatus.On; }
		}

		public bool IsVeryLow
		{
			get { return moGainType == GainTestType.VeryLow; }
		}

		public bool IsLow
		{
			get { return moGainType == GainTestType.Low; }
		}

		public bool IsHigh
		{
			get { return moGainType == GainTestType.High; }
		}

		public bool IsFast
		{
			get { return moGainType == GainTestType.Fast; }
		}
        public bool UseBlocks
        {
            // Any positive count turns block use on; zero or a negative count leaves it off.
            get { return mNumBlocks > 0; }
        }

        public int NumBlocks
        {
            get { return mNumBlocks; }
            set { mNumBlocks = value; }
        }

		public GainTestStatus Status
		{
			get { return moCurrentGainTestStatus[SelectedIndex]; }
			set
			{
				// Any value other than On selects index 1, so the test reads back as Off.
				if (value == GainTestStatus.On)
					SelectedIndex = 0;
				else if (value == GainTestStatus.Off)
					SelectedIndex = 1;
				else
					SelectedIndex = 1;
			}
		}

		public SettingValuesBase[] SubSettings
		{
			get { return moTestSettingList; }
		}

		public SettingRcvGainControl RcvGainCtlSetting
		{
			get { return (SettingRcvGainControl)SubSettings[(int)GainTestSubSettings.RcvGainControl]; }
		}

		public SettingRcvControl RcvCtlSetting
		{
			get { return (SettingRcvControl)SubSettings[(int)GainTestSubSettings.RcvControl]; }
		}

		public SettingRcvControl RcvCtl2Setting
		{
			get { return(SettingRcvControl) SubSettings[(int)GainTestSubSettings.RcvControlTwo]; }
		}

		public SettingRcvControl RcvCtl3Setting
		{
			get { return (SettingRcvControl)SubSettings[(int)GainTestSubSettings.RcvControlThree]; }
		}

		public ushort RcvGainCtl
		{
			get { return (ushort)RcvGainCtlSetting.RawValue; }
			set { RcvGainCtlSetting.RawValue = value; }
		}
		
		public ushort RcvCtl
		{
			get { return (ushort )RcvCtlSetting.RawValue; }
			set { RcvCtlSetting.RawValue = value; }
		}

		public ushort RcvCtl2
		{
			get { return (ushort)RcvCtl2Setting.RawValue; }
			set { RcvCtl2Setting.RawValue = value; }
		}

		public ushort RcvCtl3
		{
			get { return (ushort)RcvCtl3Setting.RawValue; }
			set { RcvCtl3Setting.RawValue = value; }
		}

		public int AvgTime
		{
			// Stored after integer division by 1000, so setting 2500 stores 2 and reads back 2000.
			// Values under 1000 read back as 0.
			get { return mAvgTime * 1000; }
			set { mAvgTime = value / 1000; }
		}

		public int TestWave
		{
			get { return moWave; }
			set { moWave = value; }
		}

		public GainTestType TestType
		{
			get { return moGainType; }
			set 
			{
				if (moGainType != value)
				{
					moGainType = value;
					SetLabels();
				}
			}
		}

		/// <summary>
		/// Two entries, On and Off, matching the status array rather than the sub-settings.
		/// </summary>
		public override int Count
		{
			get { return moCurrentGainTestStatus.Length; }
		}
		#endregion

		#region helpers (core)
		protected override string GetValue(int index)
		{
			switch (moCurrentGainTestStatus[index])
			{
				case GainTestStatus.On:
					return "ON";
				case GainTestStatus.Off:
					return "OFF";
				default:
					return "";
			}
		}

		/// <summary>
		/// Sub-setting values are copied into the target's own setting objects. APDGain, AvgTime
		/// and NumBlocks keep the target's own values.
		/// </summary>
		public void CopyTo(SettingGainTest oTest)
		{
			oTest.Status = this.Status;
			oTest.TestWave = this.TestWave;
			oTest.TestType = this.TestType;
			oTest.RcvGainCtl = this.RcvGainCtl;
			oTest.RcvCtl = this.RcvCtl;
			oTest.RcvCtl2 = this.RcvCtl2;
			oTest.RcvCtl3 = this.RcvCtl3;
		}
		#endregion
	}

	#region enumerators

	/// <summary>
	/// The numeric value is cast to ushort and handed to the receiver gain control setting in the
	/// constructor, so renumbering a member changes what that setting receives.
	/// </summary>
	public enum GainTestType
	{
		VeryLow = 1,
		Low = 2,
		HighLow = 3,
		High = 4,
		Fast = 9
	}

	public enum GainTestStatus
	{
		On,
		Off
	}

	public enum GainTestSubSettings
	{
		RcvGainControl,
		RcvControl,
		RcvControlTwo,
		RcvControlThree,
		AvgTime
	}
	#endregion
}
