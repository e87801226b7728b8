/*
 * Keeps the latest optical power readings, one OPMWavelengthTest per wavelength in a SortedList,
 * and writes them into report records. Live readings enter through UpdateTest, which drops stale
 * wavelengths according to modulation and group count, then creates or updates a test and raises
 * NewData. LoadReportList instead rebuilds the list from saved measurements. SetRefs copies
 * current powers into a per-wavelength reference table that tests created later pick up.
 * FillReport and ModifyReport turn the held tests into formatted power readings in a
 * COPMDataReport, and IsHolding freezes live updates.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.OPM.Logic
{
    public class COPMTest
    {
        #region Constants

        /// <summary>
        /// Text stored in a report reading in place of a number when a test is under range (LOW) or
        /// over range (HIGH).
        /// </summary>
        private const string CLOW = "LOW";
        private const string CHIGH = "HIGH";

        #endregion

        #region Delegates and Events

        public event EventHandler ModulationChanged;
        private void OnModulationChanged()
        {
            if (ModulationChanged != null)
                ModulationChanged(this, new EventArgs());
        }

        public event NewOPMDataEventHandler NewData;
        /// <summary>
        /// Subscribers get the live moTests list itself, so they see later changes to it and can
        /// alter it.
        /// </summary>
        public void OnNewData()
        {
            if (NewData != null)
                NewData(this, moTests);
        }

        public event EventHandler UnitsChanged;
        public void OnUnitsChanged()
        {
            if (UnitsChanged != null)
                UnitsChanged(this, new EventArgs());
        }

        #endregion

        #region Constructor

        public COPMTest()
        {
            moTests = new SortedList<int,OPMWavelengthTest>();
            // Capacity comes from CurrentTests, which is the moTests list created just above and
            // still empty, so the table starts with capacity zero.
            mReferences = new SortedList<int, double>(CurrentTests.Values.Count);
            moUnits = OPMUnits.dBm;
            // This overrides the field initializer of true, so a new instance accepts live
            // readings at once.
            mbIsHolding = false;
        }

        #endregion

        #region Report Methods

        /// <summary>
        /// Loads the stored report list.
        /// </summary>
        /// <param name="list">The list.</param>
        public void LoadReportList( List<CLinkedMeasurements> list, Settings.DirectionSetting dir)
        {
            // Report data replaces any live tests completely.
            moTests.Clear();
            // Every item is switched to dBm before any value is read below, where the values are
            // stored through PowerInDbm.
            for(int i = 0; i < list.Count; i++)
                list[i].RequestedUnits = OPMUnits.dBm;
            for (int i = 0; i < list.Count; i++)
            {
                OPMWavelengthTest OWT = new OPMWavelengthTest(list[i].Wavelength);
                // A stored reference is applied unless it holds the InvalidReading marker.
                if (mReferences != null && mReferences.ContainsKey(list[i].Wavelength))
                    if (mReferences[list[i].Wavelength] != OPMBase.InvalidReading)
                        OWT.Reference = mReferences[list[i].Wavelength];

                bool invalid = list[i].InvalidAtoZ;
                DisplayMeasurement dm = list[i].AToZValue;
                // A to Z is the default; only ZtoA selects the other direction's value and invalid
                // flag.
                if (dir == Settings.DirectionSetting.ZtoA)
                {
                    invalid = list[i].InvalidZtoA;
                    dm = list[i].ZToAValue;
                }
                string sTemp = dm.Value;
                // An empty value string means there is no measurement in that direction, and such
                // an item adds no test even when it is flagged invalid.
                bool AToZExists = sTemp != string.Empty;

                if (invalid)
                    OWT.PowerInDbm = (dm.IsHigh) ? OPMBase.High : OPMBase.Low;
                else if (AToZExists)
                {
                    // double.Parse uses the current culture and throws FormatException on text it
                    // cannot read.
                    OWT.PowerInDbm = double.Parse(sTemp);
                }

                if (AToZExists)
                {
                    // Add throws ArgumentException if two items share a wavelength, and NewData
                    // fires once for each added test.
                    moTests.Add(OWT.Wavelength, OWT);
                    OnNewData();
                }
            }
        }

        #endregion

        #region Methods

        public void UpdateTest(int wavelength, double powerReading)
        {
            // While holding, readings are dropped and the shown tests stay frozen.
            if (mbIsHolding)
                return;

            // Update test type.
            if (mModulation == ModulationType.WaveID)
            {
                // In WaveID mode the list is trimmed only when GroupCount has changed since the
                // last check; UpdateTestType then clears it if it holds more tests than the new
                // group size.
                if (mnGroupCount != mnLastGroupCount)
                {
                    this.UpdateTestType();
                    mnLastGroupCount = mnGroupCount;
                }
            }
            else
                if (moTests.Values.Count > 0 && moTests.Values[0].Wavelength != wavelength)
                    moTests.Clear();

            // After the CW/Tone clear above, a reading on a new wavelength is never a current
            // test. For example, while 1310 is held, a 1550 reading clears the list and goes to
            // CreateTest.
            if (IsCurrentTest(wavelength))
                UpdateWavelengthTest(wavelength, powerReading);
            else
                this.CreateTest(wavelength, powerReading);
            // NewData fires after every accepted reading, whether it updated a test or created
            // one.
            this.OnNewData();
        }

        #region Report Methods

        /// <summary>
        /// Linear search that returns the first record with this fiber number, or null when none
        /// matches.
        /// </summary>
        public CRecord GetExistingRecord(int FiberNumber, COPMDataReport Report)
        {
            for (int i = 0; i < Report.Records.RecordList.Count; i++)
                if (Report.Records.RecordList[i].FiberNumber == FiberNumber)
                    return Report.Records.RecordList[i];
            return null;
        }

        /// <summary>
        /// A reading matches only when fiber, wavelength and direction all compare equal; the first
        /// match is returned, or null.
        /// </summary>
        public CPowerReading GetExistingPowerReading(List<CPowerReading> List, CPowerReading Current)
        {
            for (int i = 0; i < List.Count; i++)
                if (List[i].FiberNumber == Current.FiberNumber)
                    if ((List[i].Wavelength.CompareTo(Current.Wavelength) == 0) &&
                        (List[i].Direction.CompareTo(Current.Direction) == 0))
                        return List[i];
            return null;
        }

        /// <summary>
        /// Appends one reading per held test. A duplicate throws ReadingExistsException after
        /// earlier readings in the loop were already added, and the sort is then skipped.
        /// </summary>
        public void AddPowerReadings(COPMDataReport Report, CRecord Record)
        {
            CPowerReading TempPowerReading;
            foreach (OPMWavelengthTest OWT in moTests.Values)
            {
                TempPowerReading = CreatePowerReading(OWT, Report);
                // CreatePowerReading leaves the fiber unset, and the duplicate check needs it, so
                // it is set before the lookup.
                TempPowerReading.FiberNumber = Record.FiberNumber;
                if (GetExistingPowerReading(Record.PowerDataList, TempPowerReading) == null)
                    Record.PowerDataList.Add(TempPowerReading);
                else
                    throw new ReadingExistsException();
            }
            Record.PowerDataList.Sort();
        }

        public void ModifyReport(SortedList<int, OPMWavelengthTest> tests, int fiberNumber, COPMDataReport report)
        {
            // Only existing records can be modified; a missing fiber raises
            // InvalidReadingException.
            CRecord TempRecord = GetExistingRecord(fiberNumber, report);
            if (TempRecord == null)
                throw new InvalidReadingException();

            // One instance is the search key for every wavelength. Its fields are rewritten on
            // each pass, and it is never added to the record.
            CPowerReading TempPowerReading = new CPowerReading();
            CPowerReading TempExistPowerReading;
            foreach (int w in tests.Keys)
            {
                TempPowerReading.Wavelength = tests[w].Wavelength;
                // An empty current direction falls back to "A to Z", the same default
                // CreatePowerReading uses, so lookups and new readings agree.
                TempPowerReading.Direction = (report.Records.CurrentDirection.Length > 0) ? report.Records.CurrentDirection : "A to Z";
                TempPowerReading.FiberNumber = TempRecord.FiberNumber;
                TempExistPowerReading = GetExistingPowerReading(TempRecord.PowerDataList, TempPowerReading);
                if (TempExistPowerReading != null)
                {
                    // Only Value is overwritten; the timestamp, reference and units of the
                    // existing reading are kept.
                    if (tests[w].IsLow)
                        TempExistPowerReading.Value = CLOW;
                    else if (tests[w].IsHigh)
                        TempExistPowerReading.Value = CHIGH;
                    else
                        TempExistPowerReading.Value = tests[w].PowerInDbm.ToString("0.00");
                }
                else
                    TempRecord.PowerDataList.Add(CreatePowerReading(tests[w], report));
            }
        }

        public CPowerReading CreatePowerReading(OPMWavelengthTest test, COPMDataReport report)
        {
            string tempDir = (report.Records.CurrentDirection.Length > 0) ? report.Records.CurrentDirection : "A to Z";
            CPowerReading cpr = new CPowerReading();
            // Each reading is stamped with local time when it is created.
            cpr.TimeStamp = DateTime.Now;
            cpr.Wavelength = test.Wavelength;
            cpr.WLUnits = "nm";
            cpr.Direction = tempDir;
            cpr.MeasurementType = "Power";
            cpr.Units = "dBm";
            // Copied from the test, where it was set by SetRefs or taken from the stored reference
            // table.
            cpr.Reference = test.Reference;
            // LOW is checked before HIGH. Otherwise the power is formatted with two decimals in
            // the current culture, so -7.5 becomes "-7.50".
            if(test.IsLow)
                cpr.Value = CLOW;
            else if(test.IsHigh)
                cpr.Value = CHIGH;
            else
                cpr.Value = test.PowerInDbm.ToString("0.00");
            return cpr;
        }

        /// <summary>
        /// Adds the held tests to this fiber's record, creating the record if needed, then sorts
        /// all records.
        /// </summary>
        public void FillReport(COPMDataReport report, int fiberNumber)
        {
            report.TimeStamp = DateTime.Now;

            CRecord TempRecord = null;
            TempRecord = GetExistingRecord(fiberNumber, report);
            if (TempRecord != null)
            {
                TempRecord.FiberNumber = fiberNumber;
                AddPowerReadings(report, TempRecord);
            }
            else
            {
                TempRecord = new CRecord();
                TempRecord.FiberNumber = fiberNumber;
                AddPowerReadings(report, TempRecord);
                // A new record joins the report only after its readings are filled, so if
                // AddPowerReadings throws, the report is left without it.
                report.Records.Add(TempRecord);
            }
            report.Records.RecordList.Sort();
        }

        #endregion
        public void SetRefs()
        {
            // References are taken from live readings, so they are refused while holding.
            if(IsHolding)
                throw new NotSupportedException("Cannot set references while stopped.");
            foreach(OPMWavelengthTest OWT in this.CurrentTests.Values)
            {
                // An out-of-range test throws before its own reference is set, but tests earlier
                // in wavelength order keep the references already assigned.
                if (OWT.IsLow)
                    throw new NotSupportedException("Test measurement is under range. Not a valid Reference.");
                if (OWT.IsHigh)
                    throw new NotSupportedException("Test measurement is over range. Not a valid Reference.");
                OWT.Reference = OWT.PowerInDbm;
                // The table survives clears of moTests, so tests created later for the same
                // wavelength start with this reference.
                if (this.mReferences.ContainsKey(OWT.Wavelength))
                    this.mReferences[OWT.Wavelength] = OWT.Reference;
                else
                    this.mReferences.Add(OWT.Wavelength, OWT.Reference);
            }
        }

        #endregion

        #region Helper Methods

        private void CreateTest(int wavelength, double powerReading)
        {
            OPMWavelengthTest OWT = new OPMWavelengthTest(wavelength);
            OWT.PowerInDbm = powerReading;
            if (mReferences != null && mReferences.ContainsKey(wavelength))
                if (mReferences[wavelength] != OPMBase.InvalidReading)
                    OWT.Reference = mReferences[wavelength];
            if (moTests.ContainsKey(wavelength))
                moTests[wavelength] = OWT;
            else
                moTests.Add(wavelength, OWT);
            this.UpdateTestType();
        }

        private bool UpdateWavelengthTest(int wavelength, double powerReading)
        {
            if (moTests.ContainsKey(wavelength))
            {
                moTests[wavelength].PowerInDbm = powerReading;
                return true;
            }
            return false;
        }

        private bool IsCurrentTest(int wavelength)
        {
            return moTests.ContainsKey(wavelength);
        }

        private void UpdateTestType()
        {
            // Clears the list when it holds more tests than the group size, or when a group larger
            // than one is set outside WaveID mode. For example, WaveID with GroupCount 2 and three
            // tests clears, and CW with GroupCount 2 clears whatever the count.
            if (moTests.Count > mnGroupCount || (mnGroupCount > 1 && mModulation != ModulationType.WaveID))
                moTests.Clear();
        }

        #endregion

        #region Properties

        public bool IsHolding
        {
            get { return mbIsHolding; }
            set { mbIsHolding = value; }
        }
        public WavelengthUnits WLUnits
        {
            get { return moWLUnits; }
            set { moWLUnits = value; }
        }

        public OPMUnits Units
        {
            get { return moUnits; }
            set
            {
                moUnits = value;
                OnUnitsChanged();
            }
        }

        /// <summary>
        /// True only when every test is valid and the test count equals GroupCount. An empty list
        /// with GroupCount 0 counts as valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool valid = true;
                foreach (OPMWavelengthTest OWT in moTests.Values)
                    if (!OWT.IsValid)
                    {
                        valid = false;
                        break;
                    }
                return valid && !this.IsTestStatusChanging;
            }
        }

        public bool IsTestStatusChanging
        {
            get { return moTests.Count != mnGroupCount; }
        }

        public SortedList<int, OPMWavelengthTest> CurrentTests
        {
            get { return moTests; }
        }

        public int GroupCount
        {
            get { return mnGroupCount; }
            set
            {
                mnGroupCount = value;

                // Lowering the group size below the held count clears all tests, unless holding.
                if (!mbIsHolding && moTests.Count > mnGroupCount)
                    moTests.Clear();
            }
        }

        public SortedList<int, double> References
        {
            get { return mReferences; }
            set { mReferences = value; }
        }

        public ModulationType Modulation
        {
            get { return mModulation; }
            set 
            {
                // The event fires only on an actual change.
                if (mModulation != value)
                {
                    mModulation = value;
                    this.OnModulationChanged();
                }
            }
        }

        public int ToneFrequency
        {
            get { return mnToneFrequency; }
            set
            {
                mnToneFrequency = value;
                // A positive frequency switches to Tone; zero or a negative value leaves the
                // modulation unchanged.
                if (value > 0)
                    this.Modulation = ModulationType.Tone;
            }
        }

        public bool IsRefSet
        {
            // Checks only the first test, which is the lowest wavelength in the sorted list;
            // returns false when the list is empty.
            get { return (this.moTests.Count > 0) && this.moTests.Values[0].IsRefSet; }
        }
        #endregion

        #region Fields

        private bool mbIsHolding = true;
        private SortedList<int, OPMWavelengthTest> moTests;
        private ModulationType mModulation;
        private int mnToneFrequency;
        private int mnGroupCount = 0;
        /// <summary>
        /// Group count seen at the last WaveID check in UpdateTest.
        /// </summary>
        private int mnLastGroupCount = 0;
        private OPMUnits moUnits;
        private WavelengthUnits moWLUnits;
        /// <summary>
        /// Reference powers by wavelength, kept across list clears and applied by CreateTest and
        /// LoadReportList.
        /// </summary>
        private SortedList<int, double> mReferences;

        #endregion
    }
}
