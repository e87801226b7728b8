/*
 * Holds one fiber's test record and derives values from the measurements it holds. Every reading
 * (power, ORL, length, mandrel, marginal) lives in a single MeasurementList. The typed getters
 * scan that list, and the grouping helpers sort it into wavelength-keyed buckets. Length is
 * corrected at read time according to the TestMethod's jumper type, so both the method and its
 * cords must be set before Length or OriginalLength is read. The static mated-number helpers pair
 * each fiber number with its neighbour, so that odd and even numbers form one pair.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData {
    /// <summary>
    /// Contains all the data related to a single fiber.
    /// </summary>
    public class Fiber : TestDataBase {
        private List<string> msContainedFileList = new List<string>();
        /// <summary>
        /// Stamped when the object is built. The copy constructor overwrites it with the source's
        /// test time.
        /// </summary>
        private DateTime mDateOfTest =  DateTime.Now;
        private bool mbIsLoopBack;
        private int mnFiberNumber;
        private int mnNumberOfConnections;
        private int mnNumberOfSplices;
        private string msInstrumentLocation = string.Empty;
        /// <summary>
        /// Both connector defaults come from the "ConType_SC" resource key through Localizer.
        /// Init does not reassign them; the copy constructor takes them from the source.
        /// </summary>
        private string msFiberConnector1 = Localizer.GetString("ConType_SC");
        private string msFiberConnector2 = Localizer.GetString("ConType_SC");
        /// <summary>
        /// Holds every measurement kind. The mandrel and marginal objects below are also added to
        /// this list by their setters, so they appear in GetMeasurements results.
        /// </summary>
        private MeasurementList mMeasurements;
        private MandrelMeasurement mMandrelMeasurement;
        private MarginalMeasurement mMarginalMeasurement;
        private string msOperator1 = string.Empty;
        private string msOperator2 = string.Empty;
        private TestInDirections mTestDirection;
        private TestMethod mTestMethod;
        /// <summary>
        /// Backs the public FiberType property despite its name.
        /// </summary>
        private FiberTypes mTestPort;
        private FiberTypeActualInfo mFiberTypeActual;
        private ThresholdStates mThresholdState;
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Fiber() : this(1) {}
        /// <summary>
        /// Normal constructor.
        /// </summary>
        /// <param name="fiberNumber">The fibernumber to use for this instance.</param>
        public Fiber(int fiberNumber) {
            // Init sets the fiber number and creates the empty MeasurementList, TestMethod and
            // FiberTypeActualInfo that the getters rely on.
            Init(fiberNumber);
        }
        /// <summary>
        /// Normal constructor.
        /// </summary>
        /// <param name="fiber">The fibernumber to use for this instance.</param>
        /// <param name="fibernumber">The fiber numebr to use.</param>
        public Fiber(Fiber fiber, int fibernumber) : this(fiber) {
            // A null source has already gone through Init(1) in the copy constructor, so the fiber
            // keeps number 1 and the requested number is ignored.
            if(fiber != null) {
                if(fibernumber != fiber.FiberNumber) {
                    // The field is written directly, which bypasses the read-only check in the
                    // FiberNumber setter.
                    mnFiberNumber = fibernumber;
                    // Measurements belong to the source fiber's number, so they are dropped when
                    // the number changes. With an unchanged number the copied measurements are
                    // kept.
                    mMeasurements.Clear();
                    mMandrelMeasurement = null;
                    mMarginalMeasurement = null;
                }
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="fiber">The fiber object on which to base this new instance.</param>
        public Fiber(Fiber fiber) : base((TestDataBase)fiber) {
            // A null source produces a default fiber numbered 1 instead of throwing.
            if(fiber == null) {
                Init(1);
                return;
            }
            mTestPort = fiber.mTestPort;
            mTestDirection = fiber.mTestDirection;
            mbIsLoopBack = fiber.mbIsLoopBack;
            mDateOfTest = fiber.mDateOfTest;
            mnFiberNumber = fiber.mnFiberNumber;
            mnNumberOfConnections = fiber.mnNumberOfConnections;
            mnNumberOfSplices = fiber.mnNumberOfSplices;
            msInstrumentLocation = fiber.msInstrumentLocation;
            msFiberConnector1 = fiber.msFiberConnector1;
            msFiberConnector2 = fiber.msFiberConnector2;
            mThresholdState = fiber.mThresholdState;
            msOperator1 = fiber.Operator1;
            msOperator2 = fiber.Operator2;
            // Lists and measurement objects are rebuilt through their own copy constructors, so
            // adding to or removing from this fiber's lists leaves the source's lists unchanged.
            if(fiber.msContainedFileList != null) {
                msContainedFileList = new List<string>(fiber.msContainedFileList);
            }
            if(fiber.mMeasurements != null) {
                mMeasurements = new MeasurementList(fiber.mMeasurements);
            }
            if(fiber.MandrelMeasurement != null) {
                mMandrelMeasurement = new MandrelMeasurement(fiber.MandrelMeasurement);
                if(fiber.mMeasurements != null && mMeasurements != null) {
                    for(int nIndex = 0; nIndex < fiber.mMeasurements.Count && nIndex < mMeasurements.Count; nIndex++) {
                        if(ReferenceEquals(fiber.mMeasurements[nIndex], fiber.mMandrelMeasurement)) {
                            MandrelMeasurement listed = mMeasurements[nIndex] as MandrelMeasurement;
                            if(listed != null) {
                                mMandrelMeasurement = listed;
                            }
                            break;
                        }
                    }
                }
            }
            if(fiber.mMarginalMeasurement != null) {
                mMarginalMeasurement = new MarginalMeasurement(fiber.MarginalMeasurement);
                MarginalMeasurement listedMarginal = mMeasurements == null ? null : mMeasurements.GetItem(mMarginalMeasurement.Key) as MarginalMeasurement;
                if(listedMarginal != null) {
                    mMarginalMeasurement = listedMarginal;
                }
            }
            if(fiber.mTestMethod != null) {
                mTestMethod = new TestMethod(fiber.mTestMethod);
            }
            if(fiber.mFiberTypeActual != null) {
                mFiberTypeActual = new FiberTypeActualInfo(fiber.mFiberTypeActual);
            }
        }
        /// <summary>
        /// The list of files contained in the fiber.
        /// </summary>
        public List<string> ContainedFileList {
            // Returns the list itself, not a copy, so callers can modify it in place.
            get {
                return msContainedFileList;
            }
            set {
                msContainedFileList = value;
            }
        }
        /// <summary>
        /// Date and time when the test was done.
        /// </summary>
        public DateTime DateOfTest {
            get {
                return mDateOfTest;
            }
            set {
                mDateOfTest = value;
            }
        }
        /// <summary>
        /// Specifies the connector type at one end of the link.
        /// </summary>
        public string FiberConnector1 {
            get {
                return msFiberConnector1;
            }
            set {
                msFiberConnector1 = value;
            }
        }
        /// <summary>
        /// Specifies the connector type at the other end of the link.
        /// </summary>
        public string FiberConnector2 {
            get {
                return msFiberConnector2;
            }
            set {
                msFiberConnector2 = value;
            }
        }
        /// <summary>
        /// Fiber number to identify this fiber.
        /// </summary>
        public int FiberNumber {
            get {
                return mnFiberNumber;
            }
            // The key and ToString are both derived from this number, so the number cannot change
            // while the fiber is read-only.
            set {
                if(IsReadOnly) {
                    throw new NotSupportedException("Fiber Number cannot be changed while in a FiberList");
                }
                mnFiberNumber = value;
            }
        }
        /// <summary>
        /// List of measurements taken at various wavelengths for this fiber.
        /// </summary>
        public MeasurementList Measurements {
            get {
                return mMeasurements;
            }
        }
        /// <summary>
        /// An instrument owner defined string usually containing mac id and other details.
        /// </summary>
        public string InstrumentLocation {
            get {
                return msInstrumentLocation;
            }
            set {
                msInstrumentLocation = value;
            }
        }
        /// <summary>
        /// The length of the fiber.
        /// </summary>
        public Distance Length {
            // Corrects the raw measured length for the reference cords of the test method. A null
            // or TwoJumper method returns the raw reading.
            get {
                if(LengthMeasurement == null) {
                    return null;
                }      
                else if(mTestMethod == null || mTestMethod.TestJumperType == TestJumperTypes.TwoJumper) {
                    return LengthMeasurement.Length;
                }
                else if(mTestMethod.TestJumperType == TestJumperTypes.OneJumper) {
                    // One-jumper readings include the receive cord, which is subtracted: 105.0 m
                    // measured minus a 5.0 m receive cord gives 100.0 m. ReceiveCord and its
                    // LengthMeasurement must be non-null.
                    return ((Distance)LengthMeasurement.Length) - (Distance)(mTestMethod.ReceiveCord.LengthMeasurement.Length);
                }
                else if(mTestMethod.TestJumperType == TestJumperTypes.ThreeJumper) {
                    // Three-jumper readings leave out the calibration cord, which is added back:
                    // 98.0 m plus a 2.0 m calibration cord gives 100.0 m. CalibrationCord and its
                    // LengthMeasurement must be non-null.
                    return ((Distance)LengthMeasurement.Length) + (Distance)(mTestMethod.CalibrationCord.LengthMeasurement.Length);
                }
                else {
                    // Any other jumper type falls back to the uncorrected reading.
                    return LengthMeasurement.Length;
                }
            }
        }
        /// <summary>
        /// The length measurement for this fiber.
        /// </summary>
        public LengthMeasurement LengthMeasurement {
            get {
                // Linear scan that returns the first length measurement in list order, or null
                // when there is none. Each access rescans the list.
                foreach(MeasurementBase meas in Measurements) {
                    if(meas.MeasurementType == MeasurementType.LengthMeasurement) {
                        return meas as LengthMeasurement;
                    }
                }
                return null;
            }
            set {
                // Only the first length measurement is removed before the new one is added, so the
                // list holds one at most if it held one at most before.
                if(LengthMeasurement != null) {
                    Measurements.Remove(LengthMeasurement);
                }
                Measurements.Add(value);
            }
        }
        /// <summary>
        /// The length of the fiber.
        /// </summary>
        public Distance OriginalLength {
            // Applies the same jumper correction as Length, but to the measurement's
            // OriginalLength. The cord's current Length is used for the correction, not its
            // original length. Returns null when either the measurement or its OriginalLength is
            // missing.
            get {
                if( LengthMeasurement == null) return null;
                if( LengthMeasurement.OriginalLength == null) return null;
                if( mTestMethod == null ) { return LengthMeasurement.OriginalLength; }
                if( mTestMethod.TestJumperType == TestJumperTypes.TwoJumper ) { return LengthMeasurement.OriginalLength; }
                if( mTestMethod.TestJumperType == TestJumperTypes.OneJumper ) { return ((Distance)LengthMeasurement.OriginalLength) - (Distance)(mTestMethod.ReceiveCord.LengthMeasurement.Length); }
                if( mTestMethod.TestJumperType == TestJumperTypes.ThreeJumper) { return ((Distance)LengthMeasurement.OriginalLength) + (Distance)(mTestMethod.CalibrationCord.LengthMeasurement.Length); }
                return LengthMeasurement.OriginalLength;
            }
        }
        /// <summary>
        /// The name and phone number of the primary operator.
        /// </summary>
        public string Operator1 {
            get {
                return msOperator1;
            }
            set {
                msOperator1 = value;
            }
        }
        /// <summary>
        /// The name and phone number of the remote operator.
        /// </summary>
        public string Operator2 {
            get {
                return msOperator2;
            }
            set {
                msOperator2 = value;
            }
        }
        /// <summary>
        /// Fiber information.
        /// </summary>
        public FiberTypeActualInfo FiberTypeActualInfo {
            get {
                return mFiberTypeActual;
            }
            set {
                mFiberTypeActual = value;
            }
        }
        /// <summary>
        /// Multimode or Singlemode, and if multimode what is the mode field diameter of the multimode fiber.
        /// </summary>
        public FiberTypes FiberType {
            get {
                return mTestPort;
            }
            set {
                mTestPort = value;
            }
        }
        /// <summary>
        /// Describes the standard used for testing this fiber.
        /// </summary>
        public TestMethod TestMethod {
            get {
                return mTestMethod;
            }
            set {
                mTestMethod = value;
            }
        }
        /// <summary>
        /// Size of the mandrel measurement, reported as 0 when no mandrel measurement exists.
        /// </summary>
        public float MandrelSize {
            get {
                if(MandrelMeasurement != null) {
                    return MandrelMeasurement.Size;
                }
                return 0.0F;
            }
            set {
                // Both branches build a fresh MandrelMeasurement. Assigning it through the
                // MandrelMeasurement property swaps the old one out of Measurements.
                if(MandrelMeasurement == null) {
                    MandrelMeasurement = new MandrelMeasurement(value);
                }
                else {
                    MandrelMeasurement = new MandrelMeasurement(value);
                }
            }
        }

        public MandrelMeasurement MandrelMeasurement {
            get {
                return mMandrelMeasurement;
            }
            set {
                // Removal uses the previously held reference, which keeps the field and the list
                // in step: after assignment the list contains the new object in place of the old
                // one.
                if(mMandrelMeasurement != null) {
                    Measurements.Remove(mMandrelMeasurement);
                }
                mMandrelMeasurement = value;
                Measurements.Add(mMandrelMeasurement);
                mMandrelMeasurement.IsReadOnly = false;
            }
        }

        public MarginalMeasurement MarginalMeasurement {
            get {
                return mMarginalMeasurement;
            }
            set {
                // Same swap as for the mandrel measurement: the old object leaves Measurements and
                // the new one is appended.
                if(mMarginalMeasurement != null) {
                    Measurements.Remove(mMarginalMeasurement);
                }
                mMarginalMeasurement = value;
                Measurements.Add(mMarginalMeasurement);
            }
        }
        /// <summary>
        /// Direction to be tested on the fiber.
        /// </summary>
        public TestInDirections TestInDirection {
            get {
                return mTestDirection;
            }
            set {
                mTestDirection = value;
            }
        }
        /// <summary>
        /// The number of connections in the fiber.
        /// </summary>
        public int NumberOfConnections {
            get {
                return mnNumberOfConnections;
            }
            set {
                mnNumberOfConnections = value;
            }
        }
        /// <summary>
        /// The number of splices in the fiber.
        /// </summary>
        public int NumberOfSplices {
            get {
                return mnNumberOfSplices;
            }
            set {
                mnNumberOfSplices = value;
            }
        }

        public ThresholdStates ThresholdState {
            get { return mThresholdState; }
            set { mThresholdState = value; }
        }

        /// <summary>
        /// Indicates if this is a loopback fiber test.
        /// </summary>
        public bool IsLoopBack {
            get {
                return mbIsLoopBack;
            }
            set {
                mbIsLoopBack = value;
            }
        }
        /// <summary>
        /// Returns true if the fiber has contains at least one ORL measurement with a non empty list, false otherwise.
        /// </summary>
        public bool HasORLMeasurements {
            get {
                // Builds the whole wavelength grouping just to test whether at least one ORL
                // measurement exists at any wavelength.
                SortedList<int, MeasurementList> measureORL = GetORLMeasurements();
                return measureORL.Count > 0;
            }
        }
        /// <summary>
        /// Returns true if the fiber has contains at least one power measurement with a non empty list, false otherwise.
        /// </summary>
        public bool HasPowerMeasurements {
            get {
                // True when at least one power measurement exists at any wavelength.
                SortedList<int, MeasurementList> measurePower = GetPowerMeasurements();
                return measurePower.Count > 0;
            }
        }
        /// <summary>
        /// Get all the power measurements taken in the specified direction, at all wavelengths.
        /// </summary>
        /// <param name="direction">The direction of the power measurement</param>
        /// <returns>A list of power measurements in that direction, or null if there are none.</returns>
        public List<PowerMeasurement> GetPowerMeasurements(TestDirections direction) {
            // Groups are visited in ascending wavelength order, so the result is ordered by
            // wavelength and then by original list order within each wavelength.
            List<PowerMeasurement> measurements = new List<PowerMeasurement>();
            SortedList<int, MeasurementList> measurePower = GetPowerMeasurements();
            foreach(KeyValuePair<int, MeasurementList> preList in measurePower) {
                foreach(MeasurementBase measurement in preList.Value) {
                    PowerMeasurement power = measurement as PowerMeasurement;
                    if((power != null) && (power.Direction == direction)) {
                        measurements.Add(power);
                    }
                }

            }
            // Returns null instead of an empty list, so callers must null-check the result.
            if(measurements.Count == 0) {
                return null;
            }
            return measurements;
        }
        /// <summary>
        /// Get all the ORL measurements (ORL1<->2, ORL2<->3, and ORL1<->3) for this hardware connector to splice at 
        /// all wavelengths that were taken.
        /// </summary>
        /// <returns>A SortedList where the key is the wavelength in nanometers, and the data is a lifst of MeasurementBase objects.
        /// All measurements will have a wavelength that is the same as the key for that list.</returns>
        public SortedList<int, MeasurementList> GetORLMeasurements() {
            // The result is keyed by wavelength in nm and is empty, never null, when there are no
            // ORL readings.
            SortedList<int, MeasurementList> measureORL = GetMeasurements(MeasurementType.ORLMeasurement);
            return measureORL;
        }
        public SortedList<int, MeasurementList> GetPowerMeasurements() {
            SortedList<int, MeasurementList> measurePower = GetMeasurements(MeasurementType.PowerMeasurement);
            return measurePower;
        }
        public SortedList<int, MeasurementList> GetLengthMeasurements() {
            SortedList<int, MeasurementList> measureLength = GetMeasurements(MeasurementType.LengthMeasurement);
            return measureLength;
        }
        public SortedList<int, MeasurementList> GetMarginalMeasurements() {
            SortedList<int, MeasurementList> measureLength = GetMeasurements(MeasurementType.MarginalMeasurement);
            return measureLength;
        }
        /// <summary>
        /// Buckets measurements of one type by wavelength. SortedList keeps the keys ascending, and
        /// each bucket keeps the original list order. Example: power readings a at 1310, b at 850
        /// and c at 1310 give {850: [b], 1310: [a, c]}.
        /// </summary>
        public SortedList<int, MeasurementList> GetMeasurements(MeasurementType measurementType) {
            SortedList<int, MeasurementList> measurements = new SortedList<int, MeasurementList>();
            // Assumes mMeasurements is non-null, which Init and the copy constructor normally
            // ensure.
            int nCount = mMeasurements.Count;
            for(int nIndex = 0; nIndex < nCount; nIndex++) {
                MeasurementBase measure = mMeasurements[nIndex];
                if(measure.MeasurementType != measurementType) {
                    continue;
                }
                // The first measurement seen at a wavelength creates that wavelength's bucket.
                if(!measurements.ContainsKey(measure.Wavelength)) {
                    measurements.Add(measure.Wavelength, new MeasurementList());
                }
                MeasurementList measureWave = (MeasurementList)measurements[measure.Wavelength];
                measureWave.Add(measure);
            }
            return measurements;
        }
        /// <summary>
        /// Get all power measurements taken at the near end of the fiber for a specified wavelength.
        /// </summary>
        /// <param name="wavelength">The wavelength in nm</param>
        /// <returns>A list of an array of PowerMeasurement objects.</returns>
        public MeasurementList GetPowerMeasurements(int wavelength) {
            SortedList<int, MeasurementList> measurePower = GetPowerMeasurements();
            MeasurementList measurements;
            // TryGetValue leaves measurements null for a missing wavelength, so the method returns
            // null in that case.
            measurePower.TryGetValue(wavelength, out measurements);
            return (MeasurementList)measurements;
        }
        /// <summary>
        /// Get the power measurement taken at the way end of a fiber, for the specified wavelength. 
        /// </summary>
        /// <param name="wavelength">The wavelength specified in nanometers.</param>
        /// <param name="testDirection">The direction of the power measurement.</param>
        /// <returns>The measurement taken at the way end for that wavelength.</returns>
        public PowerMeasurement GetPowerMeasurement(int wavelength, TestDirections testDirection) {
            // Returns the first measurement at this wavelength whose direction matches, or null
            // when there is no match or no measurement at this wavelength.
            MeasurementList measurements = GetPowerMeasurements(wavelength);
            if(measurements == null) {
                return null;
            }
            int nCount = measurements.Count;
            for(int nIndex = 0; nIndex < nCount; nIndex++) {
                MeasurementBase measurement = measurements[nIndex];
                if(measurement.Direction == testDirection) {
                    return measurement as PowerMeasurement;
                }
            }
            return null;
        }
        /// <summary>
        /// Get the list of wavelengths that was performed on this fiber.
        /// </summary>
        /// <returns>A list of wavelengths.</returns>
        public List<int> GetWavelengths() {
            // Only wavelengths that have power measurements are reported, in ascending order.
            return GetWavelengths(this);
        }
        /// <summary>
        /// Makes a copy of this Fiber object.
        /// </summary>
        /// <param name="dest">The fiber object whose members will be set by coping the members of this instance.</param>
        [Obsolete("Use the copy constructor instead")]
        public void CopyTo(Fiber dest) {
            // Requires a non-null dest, and that both this instance and dest have a
            // FiberTypeActualInfo for the final CopyTo call.
            dest.mTestPort = mTestPort;
            dest.mTestDirection = mTestDirection;
            dest.mbIsLoopBack = mbIsLoopBack;
            dest.mDateOfTest = mDateOfTest;
            dest.mnFiberNumber = mnFiberNumber;
            dest.mnNumberOfConnections = mnNumberOfConnections;
            dest.mnNumberOfSplices = mnNumberOfSplices;
            dest.msInstrumentLocation = msInstrumentLocation;
            if(msContainedFileList != null) {
                dest.msContainedFileList = new List<string>(msContainedFileList);
            }
            dest.mMeasurements = new MeasurementList(mMeasurements);
            if(mTestMethod != null) {
                // Assigned through the property, with a fresh TestMethod so the two fibers do not
                // share one.
                dest.TestMethod = new TestMethod(mTestMethod);
            }
            else {
                dest.mTestMethod = null;
            }
            mFiberTypeActual.CopyTo(dest.mFiberTypeActual);
        }
        /// <summary>
        /// Get the pass fail thresholds for this fiber for the supplied testing standard.
        /// </summary>
        /// <param name="rule">The rule object containing the rules to use.</param>
        /// <returns>A sorted list of Limit objects, and a single GIR (key == -1) if one or more of the 
        /// measurements was taken with the GIR rule set.</returns>
        public SortedList<int, LossData> GetLossLimits(Rule rule) {
            // Delegates to the rule, which receives this whole fiber. The rule must be non-null.
            return rule.GetLossThresholds(this);
        }
        /// <summary>
        /// Get the connection loss for this fiber for the supplied testing standard.
        /// </summary>
        /// <param name="std">The testing standard object containing the rules to use.</param>
        /// <returns>The connection loss in dB.</returns>
        public float GetConnectionLoss(Rule std) {
            // The rule computes the loss from this fiber, and its count of connections is the
            // value it has to work with.
            return std.GetConnectionLoss(this);
        }
        /// <summary>
        /// Get the splice loss for this fiber for the supplied testing standard.
        /// </summary>
        /// <param name="std">The testing standard object containing the rules to use.</param>
        /// <returns>The splice loss in dB.</returns>
        public float GetSpliceLoss(Rule std) {
            // The rule computes the loss from this fiber, and its count of splices is the value it
            // has to work with.
            return std.GetSpliceLoss(this);
        }
        /// <summary>
        /// Replaces all the measurements in this instance with what is passed in.
        /// </summary>
        /// <param name="newMeasurements">The new measurements to use.</param>
        public void SetMeasurements(MeasurementList newMeasurements) {
            // Stores a copy of the list passed in, so later changes to the caller's list do not
            // reach this fiber.
            mMeasurements = new MeasurementList(newMeasurements);
        }
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="fiberNumber">Fibernumber for this fiber.</param>
        public void Init(int fiberNumber) {
            // Defaults: two connections, no splices, both directions, an empty measurement list
            // and a new TestMethod and FiberTypeActualInfo. Connectors, operators and the date are
            // not reset here.
            mnFiberNumber = fiberNumber;
            mnNumberOfConnections = 2;
            mnNumberOfSplices = 0;
            mMeasurements = new MeasurementList();
            mTestDirection = TestInDirections.Both;
            mTestMethod = new TestMethod();
            mFiberTypeActual = new FiberTypeActualInfo();
        }
        public bool TestInDirectionsAreMixed(Fiber fiber2) {
            // True when the two fibers were set to different test directions, for example Both
            // against OneWay. fiber2 must be non-null.
            return(this.mTestDirection != fiber2.mTestDirection);
        }

        public bool IsEquivalentFiberType(Fiber otherFiber) {
            // Two fibers count as equivalent when neither length measurement is valid, or when
            // their FiberType matches and they are either singlemode or share the same FTA.
            // Example: two multimode fibers with different FTA values are not equivalent, while
            // two singlemode fibers always are. Both fibers need a non-null LengthMeasurement.
            return ((!this.LengthMeasurement.IsValid && !otherFiber.LengthMeasurement.IsValid) || (this.FiberType == otherFiber.FiberType && (this.FiberType == FiberTypes.Singlemode || this.FiberTypeActualInfo.FTA == otherFiber.FiberTypeActualInfo.FTA)));
        }
        /// <summary>
        /// Make a unique key for the object that can be used is dictionaries, hash tables and other searchable lists.
        /// </summary>
        /// <returns>The unique key</returns>
        protected override string MakeKey() {
            // Pads to three digits: 7 gives "007" and 1234 gives "1234". The key is recomputed on
            // every call, so it follows FiberNumber.
            return FiberNumber.ToString("000");
        }
        /// <summary>
        /// A unique key to identify this result.
        /// </summary>
        public override string Key {
            get {
                return MakeKey();
            }
        }
        /// <summary>
        /// Converts this instance to a string.
        /// </summary>
        /// <returns>A string representing this instance.</returns>
        public override string  ToString() {
            // Uses the same "000" format as the key, so the displayed text matches it.
            return mnFiberNumber.ToString("000");
        }
        /// <summary>
        /// Get the list of wavelengths that was performed on this fiber.
        /// </summary>
        /// <param name="fiber">The fiber on which to get the wavelengths for.</param>
        /// <returns>A list of wavelengths.</returns>
        public static List<int> GetWavelengths(Fiber fiber) {
            List<int> wavelengths = new List<int>();
            // A null fiber yields an empty list, not null.
            if(fiber != null) {
                SortedList<int, MeasurementList> measurePower = fiber.GetPowerMeasurements();
                foreach(int key in measurePower.Keys) {
                    wavelengths.Add(key);
                }
            }
            return wavelengths;
        }
        public static int DetermineMatedFibernumber(int fibernumber1) {
            // Pairs are (1,2), (3,4) and so on: odd numbers pair upward and even numbers downward,
            // so 3 gives 4 and 4 gives 3.
            bool bIsEven = ((fibernumber1%2) == 0);
            int fibernumber2 = bIsEven ? fibernumber1 - 1  : fibernumber1 +1;
            bool bNum1IsAlwaysEvenAndMore = false;
            bool bNum2IsAlwaysEvenAndMore = false;
            // Both numbers are checked through Helper.VerifyFiberNumber, which takes them by ref.
            // The returned mate is whatever value the check leaves in fibernumber2.
            bNum1IsAlwaysEvenAndMore = Helper.VerifyFiberNumber(fibernumber1, ref fibernumber1);
            bNum2IsAlwaysEvenAndMore = Helper.VerifyFiberNumber(fibernumber2, ref fibernumber2);

            //if for whatever reason, the numbers were not allowed , can never be (thats mains, or 0) 
            if( bNum1IsAlwaysEvenAndMore == false ||
                bNum2IsAlwaysEvenAndMore == false ) {
                // Only fibernumber2 is returned, so when either check fails the result is always
                // 2.
                fibernumber1 = 1;
                fibernumber2 = (fibernumber1 +1);
            }
            return fibernumber2;
        }

        public static int DetermineMatedFibernumber(Fiber curFiber) {
            // A null fiber yields 1.
            if(curFiber == null)
                return 1;
            return DetermineMatedFibernumber(curFiber.FiberNumber);
        }

        /// <summary>
        /// Returns the pair in ascending order: input 4 has mate 3, so the values swap to give (3,
        /// 4), and input 3 gives (3, 4) unchanged.
        /// </summary>
        public static void DetermineMatedFibernumbers(ref int fibernumber1, out int fibernumber2) {
            fibernumber2 = DetermineMatedFibernumber(fibernumber1);
            if(fibernumber2 < fibernumber1) {
                int swap = fibernumber1;
                fibernumber1 = fibernumber2;
                fibernumber2 = swap;
            }
        }
    }
}
