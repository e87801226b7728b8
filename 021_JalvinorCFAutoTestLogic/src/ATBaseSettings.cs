/*
 * Members ATBase and ATLogic use that the autotest logic did not hold: the main/remote unit
 * setting, the actual fibre type setting per test port, the instruments (main and remote) that
 * took part in a test, the reference age limit and whether the current job is a test acquisition.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.AutoTest.Logic
{
	public partial class ATBase
	{
		private IndexedSettingBase<StringEnum, UnitModes, int> mUnitModeSetting;

		/// <summary>
		/// The actual fibre type setting of each test port.
		/// </summary>
		protected Dictionary<FiberTypes, IndexedSettingBase<StringEnumTestData, FiberTypeActual, int>> mSFiberTypeActual = CreateFiberTypeActualSettings();

		/// <summary>
		/// The instrument information of the main and the remote unit, as SetInstrumentInfo last set it.
		/// </summary>
		protected Dictionary<UnitModes, CInstrumentInfo> mUnitInstrumentInfo = new Dictionary<UnitModes, CInstrumentInfo>(2);

		/// <summary>
		/// A reference older than this is out of date (ReferenceIsOutDate).
		/// </summary>
		protected TimeSpan mRefTimeLimit = TimeSpan.FromHours(24);

		/// <summary>
		/// Whether this unit works as the main or the remote unit.
		/// </summary>
		public IndexedSettingBase<StringEnum, UnitModes, int> UnitModeSetting
		{
			get
			{
				if (mUnitModeSetting == null)
				{
					UnitModes[] modes = { UnitModes.Main, UnitModes.Remote };
					mUnitModeSetting = new IndexedSettingBase<StringEnum, UnitModes, int>(modes, Localizer.GetString("lblUnitMode"));
				}
				return mUnitModeSetting;
			}
		}

		/// <summary>
		/// The actual fibre type setting of the current test port.
		/// </summary>
		public IndexedSettingBase<StringEnumTestData, FiberTypeActual, int> FiberTypeActualSetting
		{
			get { return mSFiberTypeActual[this.FiberType]; }
		}

		/// <summary>
		/// The fibre type of the current test port.
		/// </summary>
		public FiberTypes FiberType
		{
			get { return this.TestPortSetting.RawValue; }
		}

		public bool IsTestAcquisition
		{
			get { return this.AcquisitionState == DataAcquisitionStates.Test; }
		}

		/// <summary>
		/// Records this unit (ModelInfo) as the main unit and remoteModelInfo as the remote unit, and
		/// adds both models to the test job.
		/// </summary>
		protected void SetInstrumentInfo(CreateModify createModify, CModelInfo remoteModelInfo)
		{
			mUnitInstrumentInfo[UnitModes.Main] = CreateInstrumentInfo(MainOrRemote.Main, createModify, this.ModelInfo);
			mUnitInstrumentInfo[UnitModes.Remote] = CreateInstrumentInfo(MainOrRemote.Remote, createModify, remoteModelInfo);
		}

		private CInstrumentInfo CreateInstrumentInfo(MainOrRemote unit, CreateModify createModify, CModelInfo model)
		{
			CInstrumentInfo info = new CInstrumentInfo(unit, createModify, this.Key);
			info.InstrumentType = this.InstrType;
			info.ModelKey = (model == null) ? string.Empty : model.Key;
			if (info.ModelKey != string.Empty && this.TestJob != null)
				this.TestJob.Models.AddOrUpdate(model);
			return info;
		}

		private static Dictionary<FiberTypes, IndexedSettingBase<StringEnumTestData, FiberTypeActual, int>> CreateFiberTypeActualSettings()
		{
			string label = Localizer.GetString("lblFiberTypeActual");
			FiberTypeActual[] sm = { FiberTypeActual.OS1, FiberTypeActual.OS2, FiberTypeActual.OS2_Plus, FiberTypeActual.SMUser };
			FiberTypeActual[] mm = { FiberTypeActual.OM1_62_5_125um, FiberTypeActual.OM2_50_125um, FiberTypeActual.OM3_LaserOptimized_50_125um,
				FiberTypeActual.OM3_Plus, FiberTypeActual.OM4_LaserOptimized_50_125um, FiberTypeActual.MMUser50_125um, FiberTypeActual.MMUser62_5_125um };
			var settings = new Dictionary<FiberTypes, IndexedSettingBase<StringEnumTestData, FiberTypeActual, int>>(2);
			settings.Add(FiberTypes.Singlemode, new IndexedSettingBase<StringEnumTestData, FiberTypeActual, int>(sm, label));
			settings.Add(FiberTypes.Multimode, new IndexedSettingBase<StringEnumTestData, FiberTypeActual, int>(mm, label));
			return settings;
		}
	}
}
