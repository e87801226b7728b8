/*
 * The members of the IInstrumentLogic contract (Enumerations.cs) that the instrument logic classes
 * (021 ATBase, 032 OPMBase) build on: laser state, test port, model and version identity,
 * calibration date, the file and test jobs, and the fibre types the instruments support.
 */
namespace Jalvinor.CF.Instrument.Logic
{
    using System;
    using System.Collections.Generic;
    using Jalvinor.CF.Settings;
    using Jalvinor.CF.TestData;

    public partial class InstrumentBase
    {
        private bool mbLaserOn;
        private IndexedSettingBase<StringEnumTestData, FiberTypes, int> mTestPortSetting;
        private CModelInfo mModelInfo = new CModelInfo();
        private VersionInfo mVersionInfo;
        private Version mMinimumVersion;
        private DateTime mdtCalibrationDate = DateTime.MinValue;
        private DataAcquisitionStates mAcquisitionState = DataAcquisitionStates.File;
        private bool mbRetestInProgress;

        /// <summary>
        /// The jobs kept per acquisition state: the job read from the results file and the job under test.
        /// </summary>
        protected Dictionary<DataAcquisitionStates, JobClass> mJobResults = new Dictionary<DataAcquisitionStates, JobClass>();

        /// <summary>
        /// Raised when IsLaserOn changes.
        /// </summary>
        public event EventHandler<IsLaserOnEventArgs> LaserOnChanged;

        public bool IsInitialized
        {
            get { return Initialized; }
            set { Initialized = value; }
        }

        public bool IsLaserOn
        {
            get { return mbLaserOn; }
            protected set
            {
                if (mbLaserOn == value)
                    return;
                mbLaserOn = value;
                if (LaserOnChanged != null)
                    LaserOnChanged(this, new IsLaserOnEventArgs(value));
            }
        }

        /// <summary>
        /// The fibre type of the test port (multimode or singlemode).
        /// </summary>
        public IndexedSettingBase<StringEnumTestData, FiberTypes, int> TestPortSetting
        {
            get
            {
                if (mTestPortSetting == null)
                {
                    FiberTypes[] ports = { FiberTypes.Multimode, FiberTypes.Singlemode };
                    mTestPortSetting = new IndexedSettingBase<StringEnumTestData, FiberTypes, int>(ports, Localizer.GetString("TestPort"));
                }
                return mTestPortSetting;
            }
        }

        public string Model
        {
            get { return mModelInfo.ModelName; }
        }

        public CModelInfo ModelInfo
        {
            get { return mModelInfo; }
            set { mModelInfo = value; }
        }

        public VersionInfo VersionInfo
        {
            get
            {
                if (mVersionInfo == null)
                    mVersionInfo = new VersionInfo(VersionInfo.DefaultVersion, msInstrType, VersionTypes.Application);
                return mVersionInfo;
            }
        }

        /// <summary>
        /// The lowest version this logic works with; null accepts any version.
        /// </summary>
        public Version MinimumVersion
        {
            get { return mMinimumVersion; }
            set { mMinimumVersion = value; }
        }

        public bool IsVersionValid
        {
            get { return mMinimumVersion == null || VersionInfo.Version >= mMinimumVersion; }
        }

        public virtual DateTime CalibrationDate
        {
            get { return mdtCalibrationDate; }
            set { mdtCalibrationDate = value; }
        }

        public bool IsCalDateValid
        {
            get { return CalibrationDate != DateTime.MinValue; }
        }

        public DataAcquisitionStates AcquisitionState
        {
            get { return mAcquisitionState; }
            set { mAcquisitionState = value; }
        }

        /// <summary>
        /// The job read from the results file.
        /// </summary>
        public JobClass FileJob
        {
            get { return GetJob(DataAcquisitionStates.File); }
            set { mJobResults[DataAcquisitionStates.File] = value; }
        }

        /// <summary>
        /// The job being tested.
        /// </summary>
        public JobClass TestJob
        {
            get { return GetJob(DataAcquisitionStates.Test); }
            set { mJobResults[DataAcquisitionStates.Test] = value; }
        }

        /// <summary>
        /// The job of the current acquisition state.
        /// </summary>
        public JobClass CurJob
        {
            get { return GetJob(mAcquisitionState); }
            set { mJobResults[mAcquisitionState] = value; }
        }

        public bool RetestInProgress
        {
            get { return mbRetestInProgress; }
            set { mbRetestInProgress = value; }
        }

        public virtual bool ReferenceIsOK
        {
            get { return true; }
        }

        public virtual bool ReferenceIsOutDate
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the fibre number to test next, starting from value.
        /// </summary>
        public virtual int FindFiberNumber(int value)
        {
            return value;
        }

        /// <summary>
        /// Returns the job of the results file (FileJob); derived logic reloads it from disk.
        /// </summary>
        public virtual JobClass CheckFileJob(string filename, bool forceUpdate)
        {
            return FileJob;
        }

        public JobClass CheckFileJob(string filename)
        {
            return CheckFileJob(filename, false);
        }

        private JobClass GetJob(DataAcquisitionStates state)
        {
            JobClass job;
            mJobResults.TryGetValue(state, out job);
            return job;
        }

        /// <summary>
        /// The actual fibre types the instruments support, each with its group index of refraction
        /// per wavelength; keyed by the FiberTypeActual name.
        /// </summary>
        public static FiberTypeActualList CreateSupportedFTAValues()
        {
            SortedList<int, float> sm = new SortedList<int, float>();
            sm.Add(1310, FiberTypeActualInfo.GIRDefValue1310);
            sm.Add(1550, FiberTypeActualInfo.GIRDefValue1550);
            SortedList<int, float> mm62 = new SortedList<int, float>();
            mm62.Add(850, FiberTypeActualInfo.GIRDefValue850);
            mm62.Add(1300, FiberTypeActualInfo.GIRDefValue1300);
            SortedList<int, float> mm50 = new SortedList<int, float>();
            mm50.Add(850, FiberTypeActualInfo.GIRValue_850_OM2_50);
            mm50.Add(1300, FiberTypeActualInfo.GIRValue1300_OM2_50);

            FiberTypeActualList list = new FiberTypeActualList();
            foreach (FiberTypeActual fta in Enum.GetValues(typeof(FiberTypeActual)))
            {
                if (fta == FiberTypeActual.None)
                    continue;
                SortedList<int, float> values;
                if (fta == FiberTypeActual.OS1 || fta == FiberTypeActual.OS2 || fta == FiberTypeActual.OS2_Plus || fta == FiberTypeActual.SMUser)
                    values = sm;
                else if (FiberTypeActualInfo.Is62_5_125um(fta) || fta == FiberTypeActual.MMUser)
                    values = mm62;
                else
                    values = mm50;
                list.Add(new FiberTypeActualInfo(fta.ToString(), fta, values));
            }
            return list;
        }
    }
}
