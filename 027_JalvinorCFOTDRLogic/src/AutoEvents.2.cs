/*
 * Detects events in a trace whose samples are integers in thousandths of a dB, stores them as
 * CEvent entries on the trace, and offers static helpers for reflectance, end of saturation, end
 * of usable data, and link loss and ORL. CreateEvents drives the main path. FindEnd copies the
 * samples into mTraceData and sets the pulse width in points, mnLowestData and mnLimitPoint.
 * FeatureScan builds a Location-sorted FeatureCollection from edges, reflective matches, end
 * candidates and non-reflective slope changes, and ProcessEvents turns each feature into an event
 * through SetLSALocations, AddEvent and ComputeLoss. Later passes trim events by link markers, end
 * threshold, fiber ID checks and loss/reflectance thresholds. These fields are shared instance
 * state, so FindEnd must run before FeatureScan on the same instance; logging threads an indent
 * counter through the methods and writes text and CSV dumps into a folder beside the trace file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.OTDR.Logic
{
    #region AutoEvents Class Definition

    /// <summary>
    /// Each static entry point builds a fresh instance for one call, so the analysis state in the
    /// fields below never carries from one trace to the next. An instance built directly must run
    /// FindEnd, or CreateEvents, which calls it, before any method that reads mTraceData,
    /// mnLimitPoint or mnLowestData, because those fields start at their defaults.
    /// </summary>
    public class AutoEvents
    {
        #region Message Const definitions

        /// <summary>
        /// FindEnd appends the trace file name to this text and throws it in an
        /// ApplicationException when the computed pulse width in points is below the requested
        /// minimum and throwing was asked for. The trailing newline puts the file name on its own
        /// line.
        /// </summary>
        public const string PW_TOO_SHORT_MESSAGE = "Pulse Width is too short for range. Cannot perform Auto Analysis.\n";

        #endregion

        #region Constant Defintions

        /// <summary>
        /// Reflectance band used by ValidateFiberIDEvents and FindFiberID: an event counts when its
        /// reflectance is below 0 and at or above this value, so -40 qualifies while -60 and +1 do
        /// not.
        /// </summary>
        private const double TR_REFL_THRESH = -57.0;
        private const int THRESH_Offset_0850 = 1440;
        private const int THRESH_Offset_1300 = 265;
        private const int THRESH_Offset_1310 = 160;
        private const int THRESH_Offset_1550 = 85;
        /// <summary>
        /// FeatureScan's end search starts its back-seek at the first point after a flat stretch
        /// whose least-squares slope magnitude exceeds this value.
        /// </summary>
        private const int THRESH_DETECT = 4000;
        private const int THRESH_RELEASE = 400;
        
        private const int THRESH_Rising = -1500;
        /// <summary>
        /// Evaluates to -4500. After a flat stretch, FeatureScan drops the features that follow a
        /// feature when the derivative two points into the next feature is at or above this, that
        /// is, not steeply negative.
        /// </summary>
        private const int THRESH_RisingX3 = (int)(THRESH_Rising * 3);
        /// <summary>
        /// Used three ways: as the floor for FeatureScan's flat-slope threshold, as the cap on how
        /// many leading samples ZeroRestore averages, and as the fixed-point scale in FindLoss,
        /// where indexes are carried multiplied by 1000.
        /// </summary>
        private const int THRESH_Falling = 1000;

        /// <summary>
        /// Derivative level that EstablishScanNoiseLimit counts as a spike. RefFeatureScan also
        /// uses it as the largest level rise, in thousandths of a dB, allowed between a first
        /// rising edge and the last falling edge folded into one multiple event, so 6000 is 6 dB.
        /// </summary>
        private const int THRESHOLD_ScanNoiseLimit = 6000;
        private const int THRESHOLD_InProbeCount = 4;   // mnPulseWidthInPoints/4 -> Max 4

        private const int THRESHOLD_RefEventStartDet = -900;
        private const int THRESHOLD_RefEventRel = -400;

        private const int THRESHOLD_NonRefEventDet = 50;
        private const int THRESHOLD_NonRefEventRel = THRESHOLD_NonRefEventDet;
       
        /// <summary>
        /// SetLSALocations sets the near left marker to the event index - 10 + 9, one point before
        /// the event, then pulls it back to two before. An event at 600 ends with its near left
        /// marker at 598.
        /// </summary>
        private const int FAR_LEFT_LSA_OFFSET = 10;     // integer in points
        private const int LEFT_LSA_LENGTH = 9;           // integer in points

        /// <summary>
        /// SetLSALocations computes the near right marker as end + 10 - 9 and then raises it to end
        /// + 10, so an event ending at 500 gets a right window starting at 510.
        /// </summary>
        private const int FAR_RIGHT_LSA_OFFSET = 10;    // integer in points
        private const int RIGHT_LSA_LENGTH = 9;          // integer in points

        /// <summary>
        /// Fraction of mnLimitPoint past which a long reflective tail in RefFeatureScan, or a
        /// probable-end result from ComputeLoss in AddEvent, turns the event into the fiber end.
        /// With a limit point of 10000 the cut is at 6000.
        /// </summary>
        private const double LONG_TAIL_FRACTION = 0.6;

        /// <summary>
        /// Dumps and logs go into a folder named after the trace file without its extension plus
        /// this suffix, placed under LogSubFolder inside the trace's own folder.
        /// </summary>
        private const string DIR_SUFFIX = "_AEDump";
        /// <summary>
        /// Passed to GenericValue.FindMax by CalcNoiseFloor and FindEnd when they derive the noise
        /// floor and mnLowestData from the samples.
        /// </summary>
        private const int MIN_NOISE_FLOOR = 29000;

        /// <summary>
        /// Labels carried by EventMarker. DumpPoints with bFlags set also casts each positive
        /// sample to this enum and prints its name next to the number.
        /// </summary>
        private enum EventScanFlags
        {
            Null = 0,
            StartOfScan = 1,
            EndOfScan = 2,
            NonRefEventStart = 3,
            NonRefEventEnd = 4,
            RefEventStart = 5,
            RefEventMark = 6,
            RefEventPeak = 7,
            RefEventEnd = 8,
            RefEventTail = 9,
            RefEndStart = 10,
            NonRefEndStart = 11,
            MultRefEventStart = 12,
            MultNonRefEventStart = 13,
            GainerEventStart = 14,
            GainerEventEnd = 15
        }

        /// <summary>
        /// Life cycle of a Feature: RefFeatureScan creates Rising and Falling edges, folds matched
        /// groups into Reflective or MultipleReflective, re-marks one feature as NoiseEnd and
        /// deletes leftover edges. FeatureScan adds End, NoiseEnd and Start and merges close pairs
        /// into the Multiple types. NonRefFeatureScan adds the NonReflective types, and
        /// CreateEvents sets None on features before the link start so ProcessEvents skips them.
        /// </summary>
        private enum FeatureTypes
        {
            None,
            Start,
            MultipleReflective,
            MultipleNonReflective,
            Reflective,
            NonReflectiveLoss,
            NonReflectiveGain,
            Rising,
            Falling,
            End,
            NoiseEnd
        }
        
        private enum ScanStatusTypes
        {
            None,
            StoppedNoEvents,
            StoppedMidEvent,
            StoppedAfterEvent
        }

        /// <summary>
        /// ComputeLoss ORs these flags together and maps them to its integer result in priority
        /// order: ProbableEnd gives 3, Invalid or RightLSAInvalid gives 1, either two-point change
        /// gives 2, otherwise 0. Invalid and LeftLSAInvalid share the value 256, so setting or
        /// testing one is the same as the other.
        /// </summary>
        [Flags]
        private enum ComputeLossReturns
        {
            Ok = 0,
            ChangedLeftTwoPoint = 1,
            ChangedRightTwoPoint = 2,
            ProbableEnd = 4,
            Invalid = 256,
            LeftLSAInvalid = 256,
            RightLSAInvalid = 512
        }

        /// <summary>
        /// Thrown by FeatureCollection once it already holds more than MAX_COUNT items.
        /// RefFeatureScan catches it to pull in its end point near the tail, and NonRefFeatureScan
        /// catches it to return 2.
        /// </summary>
        class MaxCountExceededException : ApplicationException
        {
            public MaxCountExceededException(string message) : base(message) { }
        }

        #endregion

        /// <summary>
        /// Pairs a point index with an EventScanFlags label; ToString formats both for log output.
        /// </summary>
        class EventMarker
        {
            #region Constructors

            public EventMarker(int nIndex, EventScanFlags eFlag)
            {
                mnIndex = nIndex;
                meFlag = eFlag;
            }

            #endregion

            #region Class Properties

            public int Index
            {
                get { return mnIndex; }
                set { mnIndex = value; }
            }

            public EventScanFlags Flag
            {
                get { return meFlag; }
                set { meFlag = value; }
            }

            #endregion

            #region Class Variables

            private int mnIndex;

            private EventScanFlags meFlag;

            #endregion

            public override string ToString()
            {
                return "Index: " + mnIndex.ToString()
                        + " Flag: " + meFlag.ToString();
            }
        }

        /// <summary>
        /// A candidate event expressed as point indexes into the trace samples. Start and End bound
        /// the detected span. Location and EndLocation default to Start and End until set, which
        /// lets a scan move the reported position without losing the span; -1 means unset for all
        /// four.
        /// </summary>
        class Feature
        {
            private FeatureTypes mFeatureType;
            private int mnStart = -1;
            private int mnEnd = -1;
            private int mnStartLocation = -1;
            private int mnEndLocation = -1;
            /// <summary>
            /// RefFeatureScan stores the most negative derivative inside a Rising edge and the
            /// largest positive one inside a Falling edge. The rise-fall-fall match compares the
            /// two to choose between a single and a multiple reflective event.
            /// </summary>
            private int mnMax;
            /// <summary>
            /// Holds the string "Link Start" or "Link End" set by MatchOrAddFeature; ProcessEvents
            /// copies a string tag into the event comment.
            /// </summary>
            private object mTag;

            #region Constructors

            public Feature()
            {
            }

            #endregion  Constructors

            #region Class Properties

            public FeatureTypes FeatureType
            {
                get { return mFeatureType; }
                set { mFeatureType = value; }
            }

            public int Start
            {
                get { return mnStart; }
                set { mnStart = value; }
            }

            public int End 
            {
                get { return mnEnd; }
                set { mnEnd = value; }
            }
            
            /// <summary>
            /// Falls back to Start while no location has been set, so with Start 120 and nothing
            /// assigned this returns 120. After Location = 130 it returns 130 even if Start later
            /// changes, and assigning -1 restores the fallback.
            /// </summary>
            public int Location
            {
                get
                {
                    if (mnStartLocation == -1) return mnStart;
                    return mnStartLocation;
                }
                set { mnStartLocation = value; }
            } 

            /// <summary>
            /// Same fallback as Location, using End while mnEndLocation is -1.
            /// </summary>
            public int EndLocation
            {
                get
                {
                    if (mnEndLocation == -1) return mnEnd;
                    return mnEndLocation;
                }
                set { mnEndLocation = value; }
            }

            public int Max
            {
                get { return mnMax; }
                set { mnMax = value; }
            }

            public object Tag
            {
                get { return mTag; }
                set { mTag = value; }
            }

            public bool IsFalling
            {
                get { return FeatureType == FeatureTypes.Falling; }
            }

            public bool IsRising
            {
                get { return FeatureType == FeatureTypes.Rising; }
            }

            /// <summary>
            /// Exact, case-sensitive match on the tag text; a non-string tag is compared through
            /// its ToString.
            /// </summary>
            public bool IsLinkStart
            {
                get
                {
                    if(Tag == null) return false;
                    return Tag.ToString() == "Link Start";
                }
            }

            public bool IsLinkEnd
            {
                get
                {
                    if(Tag == null) return false;
                    return Tag.ToString() == "Link End";
                }
            }

            public bool IsReflective
            {
                get { return IsSingleReflective || IsMultipleReflective; }
            }

            public bool IsSingleReflective
            {
                get { return mFeatureType == FeatureTypes.Reflective; }
            }

            public bool IsMultipleReflective
            {
                get { return mFeatureType == FeatureTypes.MultipleReflective; }
            }

            #endregion  Class Properties

            /// <summary>
            /// Resets everything except Max, which keeps its previous value.
            /// </summary>
            internal void Clear()
            {
                FeatureType = FeatureTypes.None;
                Start = -1;
                End = -1;
                Location = -1;
                EndLocation = -1;
                mTag = null;
            }

            public override string ToString()
            {
                return base.ToString();
            }

            /// <summary>
            /// Log form that shows each index both as a point and as a distance in the trace's own
            /// distance units.
            /// </summary>
            public string ToString(CTrace trace)
            {
                StringBuilder sb = new StringBuilder(
                    "Feature - Type: " + FeatureType.ToString()
                    + ", Start: " + Start.ToString() + " (" + TraceSpan.PointsToUnits(trace, Start, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")"
                    + ", End: " + End.ToString() + " (" + TraceSpan.PointsToUnits(trace, End, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")"
                    + ", Location: " + Location.ToString() + " (" + TraceSpan.PointsToUnits(trace, Location, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")"
                    + ", End Location: " + EndLocation.ToString() + " (" + TraceSpan.PointsToUnits(trace, EndLocation, trace.DistanceUnits).ToString() + " " + Distance.UnitsAbbrev(trace.DistanceUnits) + ")"
                );
                if(Tag != null) sb.Append(", Tag: " + Tag.ToString());
                return sb.ToString();
            }
        }

        /// <summary>
        /// Feature list that Add keeps in ascending Location order. Insert and RemoveAt go straight
        /// to the list, so a caller using Insert is responsible for keeping the order.
        /// </summary>
        class FeatureCollection : CollectionBase
        {
            #region Class Properties

            /// <summary>
            /// Add and Insert compare against this before storing, so they throw only once the list
            /// already holds more than 300 items.
            /// </summary>
            static readonly int MAX_COUNT = 300;
            static readonly string EXCEPTION_MSG = "Feature count should not exceed " + MAX_COUNT + ".";

            #endregion

            #region Constructors

            public FeatureCollection()
            {
            }
            
            #endregion		
                        
            #region Public methods

            public Feature this[int index] { get { return (Feature)List[index]; } }

            /// <summary>
            /// Inserts before the first feature with a strictly larger Location and returns that
            /// index, otherwise appends. With Locations 10 and 50, adding 30 returns 1 and adding
            /// another 50 returns 2, so equal Locations keep arrival order. The order follows
            /// Location, so a feature whose Location was moved can sit out of Start order.
            /// </summary>
            public int Add(Feature oFeature)
            {
                if(List.Count > MAX_COUNT) throw new MaxCountExceededException(EXCEPTION_MSG);
                for(int i = 0; i < List.Count; i++)
                {
                    if(oFeature.Location < this[i].Location)
                    {
                        Insert(i, oFeature);
                        return i;
                    }
                }
                return List.Add(oFeature);
            }

            public void Insert(int index, Feature oFeature)
            {
                if (List.Count > MAX_COUNT) throw new MaxCountExceededException(EXCEPTION_MSG);
                List.Insert(index, oFeature);
            }

            public void Remove(Feature oFeature)
            {
                List.Remove(oFeature);
            }

            /// <summary>
            /// Returns the highest index whose EndLocation lies before nPointIndex, or -1 when none
            /// does; scanning from the end makes the nearest such feature win.
            /// </summary>
            public int FindPrevious(int nPointIndex)
            {
                for(int i = List.Count - 1; i >= 0; i--)
                {
                    if(this[i].EndLocation < nPointIndex) return i;
                }
                return -1;
            }

            /// <summary>
            /// Returns the lowest index whose Location lies after nPointIndex, or -1 when none
            /// does.
            /// </summary>
            public int FindNext(int nPointIndex)
            {
                for(int i = 0; i < List.Count; i++)
                {
                    if(this[i].Location > nPointIndex) return i;
                }
                return -1;
            }

            public override string ToString()
            {
                return base.ToString();
            }

            public string ToString(CTrace trace)
            {
                StringBuilder sb = new StringBuilder();
                foreach(Feature f in List)
                {
                    sb.Append("\n    " + f.ToString(trace));
                }
                return sb.ToString();
            }

            #endregion
        }

        /// <summary>
        /// The trace being analysed. CreateEvents rewrites its event list, noise floor and user
        /// offset.
        /// </summary>
        private CTrace mTrace;
        /// <summary>
        /// Working copy of the samples made by FindEnd. CleanDropouts edits this copy in place, so
        /// the trace's own data array is not changed.
        /// </summary>
        private int[] mTraceData;
        /// <summary>
        /// 95% of the FindMax result over the samples. EstablishScanNoiseLimit counts samples at or
        /// above it as low-level, CleanDropouts replaces them, and RefFeatureScan halves and
        /// negates it for its start search.
        /// </summary>
        private int mnLowestData;
        /// <summary>
        /// Text logger for the current run, created by SetupLogging only when the log level is
        /// above 0. Most logging blocks test mnLogLevel rather than the logger, so the two must
        /// stay in step.
        /// </summary>
        private FileLogger mFileLogger;
        private ArrayList mErrors;
        /// <summary>
        /// Indent depth for log lines; methods raise it around nested output and lower it when done
        /// so nested calls line up.
        /// </summary>
        private int mnTabLevel;
        /// <summary>
        /// Counts FindNoiseFactor calls since FeatureScan reset it, giving each noise dump its own
        /// file name.
        /// </summary>
        private int mnNoisePass;

        #region Class Object Properties

        /// <summary>
        /// Folder name inserted between the trace's folder and the dump folder. Path.Combine
        /// ignores an empty name, which keeps dumps next to the trace.
        /// </summary>
        private string msLogFolder = string.Empty;
        public string LogSubFolder 
        {
            get { return msLogFolder; }
            set { msLogFolder = value; }
        }

        /// <summary>
        /// Warnings for the caller; CreateEvents adds one when the user offset is shorter than a
        /// pulse width.
        /// </summary>
        public ArrayList Errors 
        {
            get { return mErrors;  }
        }

        #endregion

        #region Database Properties
        
        /// <summary>
        /// Pulse width in points from CalcPulseWidthInPoints. It sizes the scan windows, the LSA
        /// reach and the feature width limits throughout the analysis.
        /// </summary>
        private int mnPulseWidthInPoints;
        /// <summary>
        /// Last point worth scanning, from EstablishScanNoiseLimit. FeatureScan and RefFeatureScan
        /// can move it in through their ref parameter.
        /// </summary>
        private int mnLimitPoint;
        /// <summary>
        /// 0 disables logging, above 0 writes the text log, and above 1 also writes CSV dumps.
        /// CloseLogger sets it back to 0.
        /// </summary>
        private int mnLogLevel;
        /// <summary>
        /// When true FeatureScan feeds least-squares slopes to the scanners; otherwise it feeds a
        /// plain copy of the samples.
        /// </summary>
        private bool mbUseSlope = true;

        #endregion // Database Properties
        
        #region Public methods

        public static int CreateEvents(CTrace trace, int nLogLevel)
        {
            return CreateEvents(trace, nLogLevel, true);
        }

        public static int CreateEvents(CTrace trace, int nLogLevel, string logFolder)
        {
            return CreateEvents(trace, nLogLevel, true, logFolder);
        }

        public static int CreateEvents(CTrace trace, int nLogLevel, bool useSlope)
        {
            return CreateEvents(trace, nLogLevel, useSlope, string.Empty);
        }

        /// <summary>
        /// Builds a fresh instance, stores the log folder for dumps and runs the full analysis,
        /// returning the number of events left on the trace.
        /// </summary>
        public static int CreateEvents(CTrace trace, int logLevel, bool useSlope, string logFolder)
        {
            AutoEvents ae = new AutoEvents(trace, logLevel);
            ae.LogSubFolder = logFolder;
            return ae.CreateEvents(useSlope);
        }

        /// <summary>
        /// The constructor used here leaves the log level at 0, so this path writes no logs.
        /// </summary>
        public static bool CalcLinkLossAndORL(CTrace trace, out int nLinkStartEvent, out int nLinkEndEvent)
        {
            AutoEvents ae = new AutoEvents(trace);
            return ae.CalcLinkLossAndORL(out nLinkStartEvent, out nLinkEndEvent);
        }

        /// <summary>
        /// Integer arithmetic with truncation: PulseWidth 100, 16000 points and a Range.Time of
        /// 80000 give 100 * 5 * 16000 / 80000 = 100 points. A Range.Time of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public static int CalcPulseWidthInPoints(CTrace trace)
        {
            return (trace.PulseWidth * 5 * trace.DataPointCount) / trace.Range.Time;
        }

        public static int FindEndOfSaturation(CTrace trace)
        {
            return FindEndOfSaturation(trace, 0);
        }

        public static int FindEndOfSaturation(CTrace trace, int nLogLevel)
        {
            bool bUsedAltMethod;
            return FindEndOfSaturation(trace, nLogLevel, out bUsedAltMethod);
        }

        /// <summary>
        /// Runs the saturation search on a new instance; usedAltMethod reports which search
        /// produced the point.
        /// </summary>
        public static int FindEndOfSaturation(CTrace trace, int logLevel, out bool usedAltMethod)
        {
            AutoEvents ae = new AutoEvents(trace, logLevel);
            return ae.FindEndOfSaturation(out usedAltMethod);
        }

        public static TraceDistance FindEnd(CTrace trace)
        {
            return FindEnd(trace, 0, 1, false, false);
        }

        public static TraceDistance FindEnd(CTrace trace, int logLevel)
        { 
            return FindEnd(trace, logLevel, 1, false, false);
        }

        /// <summary>
        /// Runs FindEnd on a new instance. minPWiP is the smallest pulse width in points allowed,
        /// throwExc turns a shorter width into an exception, and cleanDropouts smooths noise-level
        /// samples in the instance's copy of the data.
        /// </summary>
        public static TraceDistance FindEnd(CTrace trace, int logLevel, int minPWiP, bool throwExc, bool cleanDropouts)
        {
            AutoEvents ae = new AutoEvents(trace, logLevel);
            return ae.FindEnd(minPWiP, throwExc, cleanDropouts);
        }

        /// <summary>
        /// Finds the smallest sample between the two locations, converts it to dB and takes dBack
        /// as how far StartLevel sits above it. With dBack 2 dB, PulseWidth 100 and a coefficient
        /// of 80, (10^0.4 - 1) * 100 is about 151.2, ten times its log10 is about 21.8, and the
        /// result is -(80 - 21.8) = -58.2. A dBack of 0 or less returns 0.
        /// </summary>
        public static double GetReflectance(int[] TraceData, Distance StartLocation, Distance EndLocation, double StartLevel, 
                                            float BackscatterCoef, int PulseWidth, Distance Range)
        {
            int nMinValue = int.MaxValue;
            int nLen = TraceData.Length;

            // Convert FL and EP to data offset
            int sp = (int)((long)nLen * (long)EndLocation.RawMillimeters / (long)Range.RawMillimeters);
            // Locations map to indexes by their share of the range, multiplied in 64 bits so large
            // millimetre counts do not overflow: 10000 samples over 20,000,000 mm put 1,200,000 mm
            // at index 600.
            int spLim = (int)((long)nLen * (long)StartLocation.RawMillimeters / (long)Range.RawMillimeters);

            // Locate minimum value in range
            for (int i = spLim; i <= sp && i < nLen; i++)
                if(TraceData[i] < nMinValue)
                    nMinValue = TraceData[i];

            // Samples are thousandths of a dB, hence the division by 1000 to match StartLevel. If
            // the start maps past the end, the loop above never runs, nMinValue stays
            // int.MaxValue, dBack goes strongly negative and the method returns 0.
            double dBack = StartLevel - (double)((double)nMinValue / 1000);

            // Calculate Reflectance
            double dReflectance = 0;
            // A StartLevel at or below the found level means no reflection above the line, so 0 is
            // returned.
            if (dBack > 0)
            {
                dReflectance = (double)(-(Math.Abs(BackscatterCoef) - 10 * Math.Log10((Math.Pow(10, dBack / 5) - 1) * PulseWidth)));
            }
            return dReflectance;
        }

        #endregion // Public methods

        /// <summary>
        /// Leaves the log level at 0; the static link loss entry point uses this constructor.
        /// </summary>
        public AutoEvents(CTrace trace)
        {
            mTrace = trace;
            mErrors = new ArrayList();
        }

        public AutoEvents(CTrace trace, int logLevel)
        {
            mTrace = trace;
            mnLogLevel = logLevel;
            mErrors = new ArrayList();
        }

        #region Logging Initialization and Dump Methods

        /// <summary>
        /// Opens the shared mFileLogger.
        /// </summary>
        private void SetupLogging(string filename, int logLevel, bool bDeleteFile)
        {
            SetupLogging(filename, logLevel, bDeleteFile, ref mFileLogger);
        }

        /// <summary>
        /// Also sets mnLogLevel from logLevel, then returns without creating anything when it is 0
        /// or less. The ref form lets RefFeatureScan open separate CSV loggers without replacing
        /// mFileLogger. The file sits in the dump folder described at DIR_SUFFIX, and bDeleteFile
        /// is passed through to FileLogger.
        /// </summary>
        private void SetupLogging(string filename, int logLevel, bool bDeleteFile, ref FileLogger logger)
        {
            mnLogLevel = logLevel;
            if (mnLogLevel <= 0) return;
            string sDirectoryName = Path.GetDirectoryName(mTrace.Filename);
            string dir = Path.Combine(sDirectoryName, msLogFolder);
            dir = Path.Combine(dir, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            string path = Path.Combine(dir, filename);
            logger = new FileLogger(path, bDeleteFile);
            logger.WriteLine("New File: " + DateTime.Now.ToString(), 0);
            logger.WriteLine("Using LeastSquareFilter: " + mbUseSlope.ToString(), 0);
        }

        /// <summary>
        /// Writes a closing line, closes the shared logger and zeroes mnLogLevel, so later logging
        /// checks in the same instance are off. Does nothing when there is no logger or logging is
        /// already off.
        /// </summary>
        private void CloseLogger(string msg)
        {
            if (mFileLogger == null || mnLogLevel <= 0) return;
            mFileLogger.WriteLine(msg, 0);
            if(mTrace != null) mFileLogger.WriteLine("Done processing Trace file: " + mTrace.Filename, 0);
            mFileLogger.Close();
            mFileLogger = null;
            mnLogLevel = 0;
        }

        private void DumpPointsToLogger(List<KeyValuePair<string, int[]>> logItems)
        {
            DumpPointsToLogger(logItems, mFileLogger);
        }

        /// <summary>
        /// Writes one CSV row per point with the point, its distance in miles and each array's
        /// value. The row count comes from the first array, so every array must be at least that
        /// long and the list must not be empty.
        /// </summary>
        private void DumpPointsToLogger(List<KeyValuePair<string, int[]>> logItems, FileLogger logger)
        {
            if(logger == null) return;

            logger.WriteLine("Filename: " + mTrace.Filename, 0);
            StringBuilder sb = new StringBuilder("Point, Dist");
            foreach(KeyValuePair<string, int[]> kvp in logItems)
            {
                sb.Append(", ");
                sb.Append(kvp.Key);
            }
            int nCount = logItems[0].Value.Length;
            logger.WriteLine("Number of Data Points: " + nCount.ToString(), 0);
            logger.WriteLine(sb.ToString(), 0);
            TraceDistance dist = new TraceDistance(mTrace);
            dist.DistanceUnits = DistanceUnitTypes.Miles;

            for(int pt = 0; pt < nCount; pt++)
            {
                sb = new StringBuilder(pt.ToString());
                sb.Append(", ");
                dist.Points = pt;
                sb.Append(dist.InCurrentUnits.ToString("######.00"));
                foreach(KeyValuePair<string, int[]> kvp in logItems)
                {
                    sb.Append(", ");
                    sb.Append(kvp.Value[pt].ToString());
                }   
                logger.WriteLine(sb.ToString(), 0);
            }
        }

        /// <summary>
        /// Replaces any existing file, creates the dump folder if needed and writes one row per
        /// element of output1. output2 must be as long, and output3 may be null to leave its column
        /// blank. Folder or file creation failures go to the console and the dump is skipped.
        /// </summary>
        private void DumpPoints(string sFilename, string sComment1, int[] output1,
                            string sComment2, int[] output2, string sComment3, int[] output3)
        {
            string dir = Path.Combine(Path.GetDirectoryName(mTrace.Filename), msLogFolder);
            dir = Path.Combine(dir, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            string path = Path.Combine(dir, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment1, path);
            if (File.Exists(path))
            {
                try { File.Delete(path); }
                catch { }
            }
            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                    return;
                }
            }
            StreamWriter sw;
            try
            {
                sw = File.CreateText(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                return;
            }
            try
            {
                sw.WriteLine("Filename: " + mTrace.Filename);
                sw.WriteLine("Point, Dist, {0}, {1}, {2}", sComment1, sComment2, sComment3);

                TraceDistance dist = new TraceDistance(mTrace);

                for (int i = 0; i < output1.Length; i++)
                {
                    dist.Points = i;
                    sw.WriteLine("{0}, {1}, {2}, {3}, {4}", i, dist.InCurrentUnits, output1[i], output2[i], output3 == null ? "" : output3[i].ToString());
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception thrown writing to file {0}\r\n{1}", path, e.Message);
            }
            finally
            {
                sw.Close();
            }
        }

        /// <summary>
        /// Five-column form; all arrays must be at least as long as output1. When the trace has no
        /// file name, the dump goes to a fixed storage folder instead of beside the trace.
        /// </summary>
        private void DumpPoints(string sFilename, string sComment1, int[] output1,
                            string sComment2, int[] output2, string sComment3, int[] output3,
                            string sComment4, int[] output4, string sComment5, int[] output5)
        {
            string dir;
            if (mTrace.Filename.Length > 0)
            {
                dir = Path.Combine(Path.GetDirectoryName(mTrace.Filename), msLogFolder);
                dir = Path.Combine(dir, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            }
            else dir = Path.Combine("\\File Storage\\Internal", msLogFolder);
            string path = Path.Combine(dir, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment1, path);
            if (File.Exists(path))
            {
                try { File.Delete(path); }
                catch { }
            }
            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                    return;
                }
            }
            StreamWriter sw;
            try
            {
                sw = File.CreateText(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                return;
            }
            sw.WriteLine("Filename: " + mTrace.Filename);
            sw.WriteLine("Point, Dist, {0}, {1}, {2}, {3}, {4}", sComment1, sComment2, sComment3, sComment4, sComment5);

            TraceDistance dist = new TraceDistance(mTrace);

            for (int i = 0; i < output1.Length; i++)
            {
                dist.Points = i;
                sw.WriteLine("{0}, {1}, {2}, {3}, {4}, {5}, {6}", i, dist.InCurrentUnits, output1[i], output2[i], output3[i], output4[i], output5[i]);
            }
            sw.Close();
        }

        /// <summary>
        /// Six-column form used by FeatureScan's main dump; all six arrays must be at least as long
        /// as output1.
        /// </summary>
        private void DumpPoints(string sFilename, string sComment1, int[] output1,
                            string sComment2, int[] output2, string sComment3, int[] output3,
                            string sComment4, int[] output4, string sComment5, int[] output5,
                            string sComment6, int[] output6)
        {
            string dir;
            if (mTrace.Filename.Length > 0)
            {
                dir = Path.Combine(Path.GetDirectoryName(mTrace.Filename), msLogFolder);
                dir = Path.Combine(dir, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            }
            else dir = Path.Combine("\\File Storage\\Internal", msLogFolder);
            string path = Path.Combine(dir, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment1, path);
            if (File.Exists(path))
            {
                try { File.Delete(path); }
                catch { }
            }
            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                    return;
                }
            }
            StreamWriter sw;
            try
            {
                sw = File.CreateText(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                return;
            }
            sw.WriteLine("Filename: " + mTrace.Filename);
            sw.WriteLine("Point, Dist, {0}, {1}, {2}, {3}, {4}, {5}", sComment1, sComment2, sComment3, sComment4, sComment5, sComment6);

            TraceDistance dist = new TraceDistance(mTrace);

            for (int i = 0; i < output1.Length; i++)
            {
                dist.Points = i;
                sw.WriteLine("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", i, dist.InCurrentUnits, output1[i], output2[i], output3[i], output4[i], output5[i], output6[i]);
            }
            sw.Close();
        }

        private void DumpPoints(int[] output, string sFilename, string sComment)
        {
            DumpPoints(output, sFilename, sComment, false);
        }

        /// <summary>
        /// Single-column form; with bFlags set, positive values also get their EventScanFlags name.
        /// </summary>
        private void DumpPoints(int[] output, string sFilename, string sComment, bool bFlags)
        {
            string dir;
            if (mTrace.Filename.Length > 0)
            {
                dir = Path.Combine(Path.GetDirectoryName(mTrace.Filename), msLogFolder);
                dir = Path.Combine(dir, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            }
            else dir = Path.Combine("\\File Storage\\Internal", msLogFolder);
            string path = Path.Combine(dir, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment, path);
            if (File.Exists(path))
            {
                try { File.Delete(path); }
                catch { }
            }
            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                    return;
                }
            }
            StreamWriter sw;
            try
            {
                sw = File.CreateText(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", path, e.Message);
                return;
            }
            sw.WriteLine("Filename: " + mTrace.Filename);
            sw.WriteLine("Point, Dist, {0}", sComment);

            TraceDistance dist = new TraceDistance(mTrace);

            for (int i = 0; i < output.Length; i++)
            {
                dist.Points = i;
                if (bFlags && output[i] > 0)
                    sw.WriteLine("{0}, {1}, {2}, {3}", i, dist.InCurrentUnits, output[i], (EventScanFlags)output[i]);
                else sw.WriteLine("{0}, {1}, {2}", i, dist.InCurrentUnits, output[i]);
            }
            sw.Close();
        }

        private string FormatStr(int val)
        {
            return val.ToString().PadLeft(PADLEFT);
        }

        /// <summary>
        /// Builds a grouped numeric format with the requested decimals and widens the padding to
        /// match, so 1234.5 with two decimals becomes "1,234.50" padded to 10 characters.
        /// </summary>
        private string FormatStr(double val, int decPlaces)
        {
            int width = PADLEFT;
            StringBuilder sb = new StringBuilder("#,##0");
            if(decPlaces > 0)
            {
                sb.Append(".");
                sb.Append('0', decPlaces);
                width += decPlaces + 1;
            }
            return val.ToString(sb.ToString()).PadLeft(width); 
        }

        const int PADLEFT = 7;

        /// <summary>
        /// Converts thousandths of a dB to dB, so 12340 prints as 12.34 dB.
        /// </summary>
        private string DbStr(int dbVal)
        {
            float f = dbVal / 1000.0F;
            return DbStr(f);
        }

        private string DbStr(double dbVal)
        {
            return FormatStr(dbVal, 2) + " dB";
        }

        private string PointStr(TraceSpan span)
        {
            return PointStr(span.Points);
        }

        private string PointStr(double points, int decPlaces)
        {
            return FormatStr(points, decPlaces) + " points";
        }

        private string PointStr(int points)
        {
            return FormatStr(points) + " points";
        }

        
        private string LocStr(TraceSpan span)
        {
            return FormatStr((double)span.InCurrentUnits, 2) + " " + span.DistanceUnitsAbbrev;
        }

        /// <summary>
        /// Always shows the point index as a distance in miles, whatever the trace's units.
        /// </summary>
        private string LocStr(int points)
        {
            TraceDistance d = new TraceDistance(mTrace);
            d.DistanceUnits = DistanceUnitTypes.Miles;
            d.Points = points;
            return LocStr(d);
        }

        /// <summary>
        /// Location and EndLocation are printed only when they differ from Start and End, which
        /// keeps unmoved features to two lines.
        /// </summary>
        private void FeatureToFileLogger(Feature feature)
        {
            if(mFileLogger == null) return;
            mFileLogger.WriteLine("Feature - Type: " + feature.FeatureType.ToString(), mnTabLevel); 
            mnTabLevel++;
            mFileLogger.WriteLine("Start:        " + FormatStr(feature.Start) + " (" + LocStr(feature.Start) + ")", mnTabLevel);
            mFileLogger.WriteLine("End:          " + FormatStr(feature.End) + " (" + LocStr(feature.End) + ")", mnTabLevel);
            if(feature.Start != feature.Location) mFileLogger.WriteLine("Location:     " + FormatStr(feature.Location) + " (" + LocStr(feature.Location) + ")", mnTabLevel);
            if(feature.End != feature.EndLocation) mFileLogger.WriteLine("End Location: " + FormatStr(feature.EndLocation) + " (" + LocStr(feature.EndLocation) + ")", mnTabLevel);
            string tag = feature.Tag as string;
            if(tag != null && tag.Length > 0) mFileLogger.WriteLine("Tag: " + tag, mnTabLevel);
            mnTabLevel--;
        }

        #endregion

        #region Methods used to process events

        /// <summary>
        /// Walks the events from last to first so RemoveAt never shifts an event still to be
        /// visited. An event goes when it is neither Start, End, link start nor link end, its loss
        /// magnitude is below LossThreshold, and its reflectance is 0 or above or is below
        /// ReflThreshold. With LossThreshold 0.05 and ReflThreshold -65, a 0.02 dB event at -40
        /// stays; the same event at 0 is removed.
        /// </summary>
        private void ApplyEventThresholds()
        {
            if(mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Applying Event Thresholds", 1);
                mFileLogger.WriteLine("Loss Threshold:        " + DbStr((double)mTrace.LossThreshold), 2);
                mFileLogger.WriteLine("Reflectance Threshold: " + DbStr((double)mTrace.ReflThreshold), 2);
            }
            CEvent oEvent;
            int nEvent;

            for (nEvent = mTrace.Events.Count - 1; nEvent >= 0; nEvent--)
            {
                oEvent = mTrace.Events[nEvent];

                if(mnLogLevel > 0)
                {
                    int count = mTrace.Events.Count;

                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Event " + (nEvent + 1).ToString() + " of " + count.ToString(), 2);

                    mFileLogger.WriteLine("Loss:                 " + DbStr((double)(float)oEvent.Loss), 3);
                    mFileLogger.WriteLine("Reflectance:          " + DbStr((double)(float)oEvent.Reflectance), 3);
                    mFileLogger.WriteLine("Event Start Point:    " + FormatStr(oEvent.Location.Points), 2);
                    mFileLogger.WriteLine("Event End Point:      " + FormatStr(oEvent.EndLocation.Points), 2);
                    mFileLogger.WriteLine("Event Start Location: " + LocStr(oEvent.Location), 2);
                    mFileLogger.WriteLine("Event End Location:   " + LocStr(oEvent.EndLocation), 2);

                }
                
                if (oEvent.Type != EventTypes.Start
                    && oEvent.Type != EventTypes.End
                    && Math.Abs(oEvent.Loss) < mTrace.LossThreshold
                    && !oEvent.IsLinkStart
                    && !oEvent.IsLinkEnd)
                {
                    if (oEvent.Reflectance >= 0 || oEvent.Reflectance < mTrace.ReflThreshold)
                    {
                        if(mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Deleting event (< Loss Threshold): " + oEvent.ToString(), 2);
                        }
                        mTrace.Events.RemoveAt(nEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Walks backwards; each event whose loss exceeds EndThreshold becomes End with loss 0, and
        /// everything after it is deleted. Earlier hits repeat this, so the earliest qualifying
        /// event wins: with Start, 0.2, 5, 0.1, 6, End and a threshold of 3, the 6 dB event first
        /// becomes End, then the 5 dB event does and the rest go.
        /// </summary>
        private void ApplyEndThreshold()
        {
            if(mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Applying End Threshold", 1);
                mFileLogger.WriteLine("End Threshold: " + DbStr((double)mTrace.EndThreshold), 2);
            }
            CEvent oEvent;
            int nEvent;

            for (nEvent = mTrace.Events.Count - 1; nEvent >= 0; nEvent--)
            {
                oEvent = mTrace.Events[nEvent];

                if(mnLogLevel > 0)
                {
                    int count = mTrace.Events.Count;
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Event " + (nEvent + 1).ToString() + " of " + count.ToString(), 2);
                    mFileLogger.WriteLine("Loss:                 " + DbStr((double)(float)oEvent.Loss), 3);
                    mFileLogger.WriteLine("Event Start Point:    " + FormatStr(oEvent.Location.Points), 3);
                    mFileLogger.WriteLine("Event End Point:      " + FormatStr(oEvent.EndLocation.Points), 3);
                    mFileLogger.WriteLine("Event Start Location: " + LocStr(oEvent.Location), 3);
                    mFileLogger.WriteLine("Event End Location:   " + LocStr(oEvent.EndLocation), 3);
                }
                
                if (oEvent.Type != EventTypes.Start
                    && oEvent.Type != EventTypes.End
                    && oEvent.Loss > mTrace.EndThreshold)
                {
                    if(mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Changing event to end: " + oEvent.ToString(), 2);
                    }
                    for (int i = mTrace.Events.Count - 1; i > nEvent; i--)
                    {
                        if(mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Deleted event: " + mTrace.Events[i].ToString(), 2);
                        }
                        mTrace.Events.RemoveAt(i);
                    }
                    oEvent.Loss = 0;
                    oEvent.Type = EventTypes.End;
                }
            }
        }

        /// <summary>
        /// Stores the FindMax result on the trace, capped at 55000, and returns the stored value.
        /// </summary>
        private ushort CalcNoiseFloor(int[] data)
        {
            int nFloor = GenericValue<int, GenericInt>.FindMax(data, MIN_NOISE_FLOOR, 0, data.Length);
            mTrace.NoiseFloorLevel = (ushort)(nFloor > 55000 ? 55000 : nFloor);
            return mTrace.NoiseFloorLevel;
        }

        /// <summary>
        /// Produces the feature list for ProcessEvents. It builds a zero-restored 3-point block
        /// derivative and a least-squares slope and shifts the slope by its lower-third value.
        /// RefFeatureScan then finds reflective features, this method looks for the fiber end in
        /// flat slope and adds a Start feature when nothing sits near the front, NonRefFeatureScan
        /// adds slope changes, and close pairs are merged. nLimitPoint can come back smaller.
        /// </summary>
        private FeatureCollection FeatureScan(int[] traceData, int nStartPoint, ref int nLimitPoint)
        {
            mnNoisePass = 0;
            // nPWdiv2 holds the full pulse width in points, raised to at least 40. It serves as
            // the least-squares window and as the pad placed around features.
            int nPWdiv2 = mnPulseWidthInPoints;
            if(nPWdiv2 < 40) nPWdiv2 = 40;

            int nCount = traceData.Length;

            int pw2 = mnPulseWidthInPoints * 2;

            //  Acquire Slope data using the filtered absolute value derivative method
            int[] tDerivative = new int[nCount];
            // The block derivative runs from the start point to the limit. ZeroRestore then
            // subtracts the average offset measured at the front of the trace.
            BlockDerivative(traceData, tDerivative, nStartPoint, nLimitPoint, 3);
            ZeroRestore(tDerivative, tDerivative);

            int[] tLSDerivative = new int[nCount];
            int[] yIntArray = new int[nCount];
            int[] GOFArray = new int[nCount];
            // The slope fit may run up to one window past the limit point so the last features
            // still get slopes, but it never runs past the array.
            int nEnd = Math.Min(traceData.GetUpperBound(0), nLimitPoint + nPWdiv2);

            // Without slope mode the raw samples stand in for slopes, so every slope threshold
            // below then compares levels.
            if(mbUseSlope) LeastSquaresFilter(traceData, tLSDerivative, yIntArray, GOFArray, nStartPoint, nEnd, nPWdiv2);
            else traceData.CopyTo(tLSDerivative, 0);

            // Only the first nEnd - nStartPoint + 1 entries are copied and sorted; the rest stay 0
            // and appear only in the dump.
            int[] LSD_Sort = new int[tLSDerivative.Length]; // Temporary sorted arrays
            Array.Copy (tLSDerivative, nStartPoint, LSD_Sort, 0, nEnd - nStartPoint + 1);  
            MathEx.QuickSort(LSD_Sort, 0, nEnd - nStartPoint);
            // The value one third of the way up the sorted slopes is taken as the baseline and
            // subtracted from every slope in range. With 301 points between start and end the
            // baseline is sorted entry 100.
            int Noise_Floor = LSD_Sort[(nEnd - nStartPoint) / 3];
            for(int ii = nStartPoint; ii <= nEnd; ii++) tLSDerivative[ii] -= Noise_Floor;

            FeatureCollection features;
            int i;
            
            if(mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("FeatureScan started", mnTabLevel++);
                mFileLogger.WriteLine("Start Pt:  " + FormatStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("Limit Pt:  " + FormatStr(nLimitPoint), mnTabLevel);
                mFileLogger.WriteLine("Start Loc: " + LocStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("Limit Loc: " + LocStr(nLimitPoint), mnTabLevel);
            }
            features = new FeatureCollection();
            RefFeatureScan(features, traceData, tDerivative, tLSDerivative, nPWdiv2, nStartPoint, ref nLimitPoint);
            // A trailing End from RefFeatureScan means the end is settled; otherwise the method
            // looks for the point where the slope goes flat.
            if(features.Count > 0 && features[features.Count - 1].FeatureType != FeatureTypes.End)
            {
                int threshold = THRESH_Falling;
                // With at least two features the threshold follows the noise in the gap before the
                // last one, at 2.25 times FindNoiseFactor but never under 1000, so a noise factor
                // of 600 gives 1350. The gap is cut to a quarter of the trace's point count ending
                // at the last feature's pad, so a long quiet span does not dilute it.
                if(features.Count > 1)
                {
                    int start = features[features.Count - 2].End;
                    int end = features[features.Count - 1].Start - 1 - nPWdiv2;
                    if(end - start > mTrace.DataPointCount / 4) start = end - mTrace.DataPointCount / 4;
                    int noiseFactor = FindNoiseFactor(tLSDerivative, start, end);
                    threshold = Math.Max(THRESH_Falling, noiseFactor * 2 + noiseFactor / 4);
                }
                if(mnLogLevel > 0) mFileLogger.WriteLine("Checking for end based on flat slope. Threshold: " + threshold.ToString(), mnTabLevel);
                int nRisingFallingMaxFeatureWidth = nPWdiv2 * 3;
                int nFlatCnt = 0;
                // Scanning back from the limit, five points in a row with slope magnitude below
                // the threshold make a flat stretch at i.
                for(i = nLimitPoint; i > nStartPoint; i--)
                {
                    if(Math.Abs(tLSDerivative[i]) >= threshold) nFlatCnt = 0;
                    else if(++nFlatCnt > 4)
                    {
                        bool bFoundEventWithEnd = false;
                        // A flat stretch inside a feature resets the count. If features start
                        // after it, each is tested in turn: the first that is the last feature, is
                        // followed by a gap of three windows or more, or whose next feature's
                        // derivative two points in is at or above -4500 keeps itself and drops
                        // every feature after it. Any feature after i ends the outer search even
                        // when none is dropped.
                        for(int nFeatureIndex = 0; nFeatureIndex < features.Count; nFeatureIndex++)
                        {
                            if(i >= features[nFeatureIndex].Start && i <= features[nFeatureIndex].End)
                            {
                                nFlatCnt = 0;
                                break;
                            }
                            else if(features[nFeatureIndex].Start > i)
                            {
                                bFoundEventWithEnd = true;
                                if(nFeatureIndex >= features.Count - 1 || features[nFeatureIndex + 1].Start - features[nFeatureIndex].End >= nRisingFallingMaxFeatureWidth
                                                                            || tDerivative[features[nFeatureIndex + 1].Location + 2] >= THRESH_RisingX3)
                                {
                                    for(int j = features.Count - 1; j > nFeatureIndex; j--)
                                    {
                                        if (mnLogLevel > 0)
                                        {
                                            mFileLogger.WriteLine("Removing feature - After last event with flat slope preceding it.", mnTabLevel++);
                                            FeatureToFileLogger(features[j]);
                                            mnTabLevel--;
                                        }
                                        features.RemoveAt(j);
                                    }
                                    break;
                                }
                            }
                        }

                        // No feature follows the flat stretch, so the end lies after it: search
                        // forward for the first steep point, then back from there for where the
                        // slope drops under the threshold.
                        if(bFoundEventWithEnd) break;
                        int nStartLoop = i;
                        int nEndLoop = nLimitPoint;

                        // Check to see if end is obscured by the Noise Floor then set end 
                        if(mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Scanning for non Reflective End features.", mnTabLevel);
                            mnTabLevel++;
                            mFileLogger.WriteLine("Start Point:    " + FormatStr(nStartLoop), mnTabLevel);
                            mFileLogger.WriteLine("End Point:      " + FormatStr(nEndLoop), mnTabLevel);
                            mFileLogger.WriteLine("Start Location: " + LocStr(nStartLoop), mnTabLevel);
                            mFileLogger.WriteLine("End Location:   " + LocStr(nEndLoop), mnTabLevel);
                            mnTabLevel--;
                        }
                        for(int j = nStartLoop; j < nEndLoop; j++)
                        {
                            if(Math.Abs(tLSDerivative[j]) > THRESH_DETECT)
                            {
                                int nSeek;
                                for(nSeek = j; nSeek > nStartLoop; nSeek--)
                                {
                                    if(Math.Abs(tLSDerivative[nSeek]) < threshold)
                                    {
                                        // The End feature runs from halfway between the quiet
                                        // point and the steep point to the steep point, both
                                        // shifted one window right. Quiet 900, steep 1000 and a
                                        // window of 40 give 990 to 1040, and both must lie before
                                        // the limit.
                                        int start = (nSeek + j) / 2 + nPWdiv2;
                                        int end = j + nPWdiv2;
                                        if(start < nLimitPoint && end < nLimitPoint)
                                        {
                                            Feature feature = new Feature();
                                            feature.FeatureType = FeatureTypes.End;
                                            feature.Start = start;
                                            feature.End = end;
                                            features.Add(feature);
                                            bFoundEventWithEnd = true;
                                            if (mnLogLevel > 0)
                                            {
                                                mFileLogger.WriteLine();
                                                mFileLogger.WriteLine("Added feature: " + (features.Count - 1), mnTabLevel);
                                                mnTabLevel++;
                                                mFileLogger.WriteLine("start < nLimitPoint && end < nLimitPoint", mnTabLevel);
                                                mFileLogger.WriteLine(start + " < " + nLimitPoint + " && " + end + " < " + nLimitPoint, mnTabLevel);
                                                FeatureToFileLogger(feature);
                                                mnTabLevel--;
                                            }
                                            break;
                                        }
                                        else if(mnLogLevel > 0)
                                        {
                                            mFileLogger.WriteLine("Non reflective end not found at end of trace. Most likely range is too short.", mnTabLevel);
                                        }
                                    }
                                }
                                // Only the first steep point is tried, whether or not it produced
                                // an End.
                                break;
                            }
                        }
                        if(bFoundEventWithEnd) break;
                        
                        // Fallback when no usable steep rise is found: a zero-width NoiseEnd at
                        // the flat stretch.
                        Feature feature2 = new Feature();
                        feature2.FeatureType = FeatureTypes.NoiseEnd;
                        feature2.Start = i;
                        feature2.End = i;
                        features.Add(feature2);
                        break;
                    }
                }
            }
            if(mnLogLevel > 0) mFileLogger.WriteLine("Feature Scan - Done Scanning for non Reflective end features", --mnTabLevel);

            // Adds a Start spanning the first five pulse widths when there are no features or the
            // first begins beyond two pulse widths. A full collection is logged rather than
            // thrown.
            if(features.Count == 0 || (features.Count >= 1 && features[0].Start > pw2))
            {
                bool bAdded = false;
                Feature f0 = new Feature();
                f0.FeatureType = FeatureTypes.Start;
                f0.Start = 0;
                f0.End = mnPulseWidthInPoints * 5;
                try
                {
                    features.Add(f0);
                    bAdded = true;
                }
                catch(Exception ex)
                { 
                    ExceptionLogger.AddToDefLog(ex);
                }
                if(mnLogLevel > 0)
                {
                    bool bIsFgtrPWiP2 = features.Count >= 1 && features[0].Start > pw2;
                    mFileLogger.WriteLine("No Features found:   " + (features.Count == 0).ToString(), mnTabLevel);
                    mFileLogger.WriteLine("1st feature > 2PWiP: " + bIsFgtrPWiP2.ToString(), mnTabLevel);
                    mFileLogger.WriteLine("Added Feature: " + bAdded, mnTabLevel);
                    mnTabLevel++;
                    FeatureToFileLogger(f0);
                    mnTabLevel--;
                }
            }
            // Runs after the Start is in place, so the first gap it scans begins at the front.
            NonRefFeatureScan(features, tDerivative, tLSDerivative, nPWdiv2, nStartPoint, nLimitPoint);

            if(mnLogLevel > 0)
            {
                if(mnLogLevel > 1)
                {
                    DumpPoints("AutoEventsData.csv", "Raw Data", traceData, "TraceDx", tDerivative, "Slope", tLSDerivative, "Trace YInt", yIntArray, "Sort Slope", LSD_Sort, "Goodness of Fit", GOFArray);
                }
                mFileLogger.WriteLine("Checking for multiple events from features: " + (features.Count).ToString(), mnTabLevel++);
                mFileLogger.WriteLine("2PWiP pt:  " + FormatStr(pw2), mnTabLevel);
                mFileLogger.WriteLine("2PWiP Loc: " + LocStr(pw2), mnTabLevel);
            }
            System.Text.StringBuilder comment = new System.Text.StringBuilder();
            // Merges each feature with the next when they overlap. Pairs that do not overlap merge
            // only when they sit within two pulse widths, the first starts past one pulse width,
            // and its start level exceeds the MathEx.Maximum value of the gap by more than 50,
            // that is 0.05 dB. With pulse width 20, an end at 500 and a next start at 530 are
            // within 40.
            for(i = 0; i < features.Count - 1; i++)
            {
                Feature f0 = features[i];
                Feature f1 = features[i + 1];
                comment.Length = 0;
                if(f0.End > f1.Start)
                {
                    if(mnLogLevel > 0) comment.Append("Features Overlap - feature.end (" + f0.End + ") > feature.Start (" + f1.Start + ")");
                }
                else
                {
                    // Pairs further apart, or a first feature starting within one pulse width of
                    // the front, are never merged on level grounds.
                    if(f0.End + pw2 <= f1.Start || f0.Start <= mnPulseWidthInPoints) continue;
                    int minVal = MathEx.Maximum(traceData, f0.End + 1, f1.Start - 1);
                    int maxLevelDiff = 50;
                    int curLevelDiff = (traceData[f0.Start] - minVal);
                    if(curLevelDiff <= maxLevelDiff) continue;
                    if(mnLogLevel > 0)
                    {
                        comment.Append("Feature(" + i + ") within 2 PWs and Gain between next feature(" + (i + 1) + ")");
                        comment.Append(" start is greater than maximum allowed difference.");
                        mFileLogger.WriteLine("feature.End (" + f0.End + ") + mnPulseWidthInPointsX2 (" + pw2 + ") > feature.Start (" + f0.Start + ")", mnTabLevel);
                        mFileLogger.WriteLine("feature.Start (" + f0.Start + ") > mnPulseWidthInPoints (" + mnPulseWidthInPoints + ")", mnTabLevel);
                        mFileLogger.WriteLine("nCurLevelDiff (" + curLevelDiff + ") > nMaxLevelDiff (" + maxLevelDiff + ")", mnTabLevel);
                    }
                }
                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Combining the following features into Mulitple", mnTabLevel);
                    mFileLogger.WriteLine(comment.ToString(), mnTabLevel);
                    mnTabLevel++;
                    FeatureToFileLogger(f0);
                    FeatureToFileLogger(f1);
                    mnTabLevel--;
                }
                // The merge keeps f0 and gives it f1's end. It becomes MultipleReflective if
                // either was a single reflective event. i still advances, so the merged feature is
                // not compared with the one that now follows.
                f0.End = f1.End;
                f0.EndLocation = f1.EndLocation;
                if(f0.IsSingleReflective || f1.IsSingleReflective) f0.FeatureType = FeatureTypes.MultipleReflective;
                else f0.FeatureType = FeatureTypes.MultipleNonReflective;
                features.RemoveAt(i + 1);
                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Combined features - current count: " + features.Count, mnTabLevel);
                    mnTabLevel++;
                    FeatureToFileLogger(f0);
                    mnTabLevel--;
                }
            }
            if(mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Done Checking for multiple events from features: " + features.Count, --mnTabLevel);
            }
            if(mnLogLevel > 0) mFileLogger.WriteLine("Done FeatureScan - current count: " + features.Count, --mnTabLevel);
            return features;
        }

        /// <summary>
        /// Turns each feature into a trace event in order. The first feature and the link start
        /// become Start; the last feature, when there is more than one, or the link end becomes
        /// End, and only once. Reflectance is measured for reflective and End features. Each
        /// feature gets two tries with wider LSA windows. An event that comes back as End stops
        /// processing, and loss events showing gain or gain events showing loss are deleted
        /// together with their feature.
        /// </summary>
        private void ProcessEvents(FeatureCollection features, int[] traceData)
        {
            FeatureTypes featureType;
            Feature feature;
            bool bEndFound = false;

            for (int nCurrentFeature = 0; nCurrentFeature < features.Count; nCurrentFeature++)
            {
                feature = features[nCurrentFeature];
                featureType = feature.FeatureType;
                // None marks features that CreateEvents placed before the link start.
                if (featureType == FeatureTypes.None) continue;
                bool bMeasureReflectance = (featureType == FeatureTypes.Reflective)
                    || (featureType == FeatureTypes.MultipleReflective) || (featureType == FeatureTypes.End);
                EventTypes eEventType = EventTypes.Single;
                if ((featureType == FeatureTypes.MultipleReflective) || (featureType == FeatureTypes.MultipleNonReflective))
                    eEventType = EventTypes.Multiple;

                if(nCurrentFeature == 0 || feature.IsLinkStart) eEventType = EventTypes.Start;
                if(!bEndFound && ((features.Count > 1 && nCurrentFeature == features.Count - 1) || feature.IsLinkEnd))
                {   
                    eEventType = EventTypes.End;
                    bEndFound = true;
                }

                string comment = string.Empty;
                // A string tag becomes the event comment, which later code searches for the link
                // labels.
                if(feature.Tag != null && feature.Tag is string) comment = (string)feature.Tag;

                string strEventCode = eEventType == EventTypes.End ? "E" : "F";
                int nFarLeft, nNearLeft, nNearRight, nFarRight;
                // Neighbour bounds for the LSA windows, -1 meaning none; the previous feature's
                // EndLocation and the next one's Location keep the windows clear of both.
                int nPrev = nCurrentFeature > 0 ? features[nCurrentFeature - 1].EndLocation : -1;
                int nNext = nCurrentFeature < features.Count - 1 ? features[nCurrentFeature + 1].Location : -1;
                int nNew = -1;
                // The second try passes nTry 2, doubling the far markers' reach, and runs only
                // when the first AddEvent was rejected.
                for (int ii = 0; nNew < 0 && ii < 2; ii++)
                {
                    SetLSALocations(feature.Start, feature.End, nPrev, nNext, ii + 1, 
                                    out nFarLeft, out nNearLeft, out nNearRight, out nFarRight);
                    nNew = AddEvent(eEventType, traceData,
                                    nFarLeft, nNearLeft,                     // nLSALeftStart, nLSALeftEnd,
                                    feature.Location,                             // nStartPoint,
                                    nNearRight, nFarRight,                   // nLSARightStart, nLSARightEnd,
                                    feature.EndLocation,                        // nEndPoint,
                                    bMeasureReflectance, strEventCode,
                                    comment);
                }
                if(nNew >= 0)
                {
                    // AddEvent can turn an event into End when ComputeLoss reports a probable end;
                    // nothing after the end is processed.
                    if(mTrace.Events[nNew].Type == EventTypes.End)
                    {
                        return;
                    }
                    else if(feature.FeatureType == FeatureTypes.NonReflectiveGain && mTrace.Events[nNew].Loss > 0)
                    {
                        if(mnLogLevel > 0) mFileLogger.WriteLine("Deleted event. Non reflective Gainer with loss. " + mTrace.Events[nNew].ToString(), 1);
                        mTrace.Events.RemoveAt(nNew);
                        features.Remove(feature);
                        // Steps back so the loop revisits the same index, which now holds the next
                        // feature.
                        nCurrentFeature--;
                    }
                    else if(feature.FeatureType == FeatureTypes.NonReflectiveLoss && mTrace.Events[nNew].Loss < 0)
                    {
                        CEvent e = mTrace.Events[nNew];
                        // Link events keep their place with their loss set to 0 instead of being
                        // deleted.
                        if(e.IsLinkStart || e.IsLinkEnd)
                        {
                            mTrace.Events[nNew].Loss = 0;
                            e.Loss = 15;
                            e.Loss = 0;
                        }
                        else
                        {
                            if(mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine("Deleted event. Non reflective Loss event with gain. " + mTrace.Events[nNew].ToString(), 1);
                            }
                            mTrace.Events.RemoveAt(nNew);
                            features.Remove(feature);
                            nCurrentFeature--;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Finds the first feature whose Location is within the window of the target point, or
        /// whose span contains it, in which case Start and Location move to the target; the match
        /// gets the tag. With a 25-point window a target of 800 matches a feature at 790. With no
        /// match, a NonReflectiveLoss one pulse width long is added in order. Returns the feature's
        /// index, which CreateEvents uses as the count of features in front of it.
        /// </summary>
        private int MatchOrAddFeature(FeatureCollection features, TraceSpan dist, TraceDistance window, object tag)
        {
            if (mnLogLevel > 0) mFileLogger.WriteLine("MatchOrAddFeature", mnTabLevel++);
            int nPoint = dist.Points;
            int nWindow = window.Points;
            int index = -1;
            Feature feature = null;

            int i;
            for(i = 0; i < features.Count; i++)
            {
                feature = features[i];
                if(Math.Abs(nPoint - feature.Location) < nWindow)
                {
                    index = i;
                    break;
                }
                else if(nPoint >= feature.Location && nPoint <= feature.EndLocation)
                {
                    feature.Start = feature.Location = nPoint;
                    index = i;
                    break;
                }
            }

            if(index >= 0)
            {
                feature.Tag = tag;
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine(tag.ToString() + " Feature found at index " + nPoint, mnTabLevel);
                    mFileLogger.WriteLine("Done MatchOrAddFeature", --mnTabLevel);
                }
                return index;
            }
            Feature f = new Feature();
            f.FeatureType = FeatureTypes.NonReflectiveLoss;
            f.Start = dist.Points;
            f.Location = dist.Points;
            f.EndLocation = dist.Points + mnPulseWidthInPoints;
            f.End = f.EndLocation;
            f.Tag = tag;
            index = features.Add(f);
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine(tag.ToString() + " Feature not found at index " + nPoint + ". Added: " + f.ToString(mTrace), mnTabLevel);
                mnTabLevel++;
                FeatureToFileLogger(f);
                mnTabLevel--;
                mFileLogger.WriteLine("Done MatchOrAddFeature", --mnTabLevel);
            }
            return index;
        }

        /// <summary>
        /// Event counterpart of MatchOrAddFeature, compared in raw millimetres. The first event
        /// within the window, or whose span holds the target, gets the comment appended after "; ",
        /// or set when it had none. Otherwise a Single event with no LSA windows and no reflectance
        /// is added at the target. Returns the event index, or -1 when AddEvent refuses.
        /// </summary>
        private int MatchOrAddEvent(int[] TraceData, CEvents events, TraceDistance dist, TraceDistance window, string comment)
        {
            int count = events.Count;

            if (mnTabLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("MatchOrAddEvent - event count: " + count, mnTabLevel++);
                mFileLogger.WriteLine("Search for comment: " + comment, mnTabLevel);
            }

            CEvent oNewEvent = null;
            int nEvent;

            int index = -1;

            int nClosestEvent = -1;
            int nShortestDist = int.MaxValue;
            for (int i = 0; i < count; i++)
            {
                CEvent oTempEvent = events[i];
                // Tracks the nearest event at or after the target so a new event can be kept from
                // running into it.
                if (oTempEvent.Location.Points - dist.Points < nShortestDist && oTempEvent.Location.Points - dist.Points >= 0)
                {
                    nClosestEvent = i;
                    nShortestDist = oTempEvent.Location.Points - dist.Points;
                }
                if (Math.Abs(dist.RawMillimeters - oTempEvent.Location.RawMillimeters) < window.RawMillimeters)
                {
                    nEvent = i;
                    oNewEvent = oTempEvent;
                    index = nEvent;
                    break;
                }
                else if (dist.RawMillimeters >= oTempEvent.Location.RawMillimeters && dist.RawMillimeters <= oTempEvent.EndLocation.RawMillimeters)
                {
                    // A target inside an event's span moves that event's start to the target.
                    oTempEvent.Location.RawMillimeters = dist.RawMillimeters;
                    nEvent = i;
                    oNewEvent = oTempEvent;
                    index = nEvent;
                    break;
                }
            }
            if (index >= 0)
            {
                if (oNewEvent.Comment.Length > 0) oNewEvent.Comment = oNewEvent.Comment + "; " + comment;
                else events[index].Comment = comment;
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Found '" + comment + "' in event: " + oNewEvent.ToString(), mnTabLevel);
                    mFileLogger.WriteLine("New Comment: " + oNewEvent.Comment, mnTabLevel);
                    mFileLogger.WriteLine("Done MatchOrAddEvent - event count: " + count, --mnTabLevel);
                }
                return index;
            }
            // A new event is one pulse width long unless the next event starts sooner: target
            // 1000, pulse 30 and an event at 1020 give an end point of 1019.
            int endPt = dist.Points + mnPulseWidthInPoints;
            if (nClosestEvent != -1 && dist.Points + mnPulseWidthInPoints > events[nClosestEvent].Location.Points)
                endPt = events[nClosestEvent].Location.Points-1;

            
            // Zero LSA markers send AddEvent down its branch with no windows, which takes the
            // level from the sample after the end point and leaves the loss at 0.
            index = AddEvent(
                        EventTypes.Single, TraceData,
                        0, 0,                                            // nLSALeftStart, nLSALeftEnd,
                        dist.Points,                                    // nStartPoint,
                        0, 0,                                            // nLSARightStart, nLSARightEnd,
                        endPt,            // nEndPoint,
                        false, "F", comment
                        );

            if (mnLogLevel > 0)
            {
                if (index == -1) mFileLogger.WriteLine("Could not add '" + comment + "' Event", mnTabLevel);
                else mFileLogger.WriteLine("'" + comment + "' Event not found at data index " + dist.Points + ". Added: " + events[index].ToString(), mnTabLevel);
                mFileLogger.WriteLine("Done MatchOrAddEvent - event count: " + count, --mnTabLevel);
            }
            return index;
        }

        /// <summary>
        /// Places the right LSA window after the event end. The reach is 10 pulse widths, times 4
        /// when the pulse is under 10 points, times nTry, then clipped to two points before the
        /// next feature and to the limit point. The near marker sits 10 points past the end, and if
        /// that passes the far marker both collapse onto it. Pulse 20, end 500, next 900: try 1
        /// gives 510 to 700, try 2 gives 510 to 898.
        /// </summary>
        private void SetLSALocations(int nEventIndex, int nEndIndex,
                                     int nPrevious, int nNext, int nTry,
                                     out int nFarLeft, out int nNearLeft,
                                     out int nNearRight, out int nFarRight)
        {   
            SetLSALocations(nEventIndex, nPrevious, nTry, out nFarLeft, out nNearLeft);
            nFarRight = 0;
            nNearRight = 0;
            // No next feature leaves both right markers at 0, which AddEvent reads as having no
            // right window.
            if (nNext != -1)
            {
                //  Setup Right LSA markers sufficiently distant from next event(s)
                int shift = 1;
                if (mnPulseWidthInPoints < 10) shift += 3;
                shift *= nTry;
                nFarRight = nEndIndex + shift * mnPulseWidthInPoints * 10;

                //  Right sizing check and correction
                if(nFarRight > (nNext - 2)) nFarRight = nNext - 2;
                if(nFarRight > mnLimitPoint) nFarRight = mnLimitPoint;

                nNearRight = nEndIndex + FAR_RIGHT_LSA_OFFSET - RIGHT_LSA_LENGTH;
                if(nNearRight < nEndIndex + FAR_RIGHT_LSA_OFFSET) nNearRight = nEndIndex + FAR_RIGHT_LSA_OFFSET;
                if(nNearRight > nFarRight) nNearRight = nFarRight = nEndIndex + FAR_RIGHT_LSA_OFFSET;
            }
        }

        /// <summary>
        /// Mirror of the right window: the far marker reaches the same distance back but not onto
        /// the previous feature, and the near marker ends two points before the event. Pulse 20,
        /// event 600, previous end 450: far 400 becomes 451 and near is 598. Without a previous
        /// feature both markers stay 0.
        /// </summary>
        private void SetLSALocations(int nEventIndex, int nPrevious, int nTry, out int nFarLeft, out int nNearLeft)
        {
            nFarLeft = 0;
            nNearLeft = 0;
            if (nPrevious != -1)
            {
                //  Setup initial Left LSA markers sufficiently distant from previous event(s)
                int shift = 1;
                if (mnPulseWidthInPoints < 10) shift += 3;
                shift *= nTry;
                nFarLeft = nEventIndex - shift * mnPulseWidthInPoints * 10;
                if(nFarLeft < nPrevious + 1) nFarLeft = nPrevious + 1;

                // Left Sizing check and correction
                nNearLeft = nEventIndex - FAR_LEFT_LSA_OFFSET + LEFT_LSA_LENGTH;  
                if(nNearLeft > nEventIndex - 2) nNearLeft = nEventIndex - 2;       
                // If the window would be inverted, both markers collapse to two points before the
                // event.
                if(nNearLeft < nFarLeft) nNearLeft = nFarLeft = nEventIndex - 2;
            }
        }

        /// <summary>
        /// Replaces each sample at or above lowValue with the mean of its neighbours, working
        /// upward in place so a repaired sample feeds the next repair: 20000, 30000, 21000 with
        /// lowValue 29000 turns the middle into 20500. The range is pulled in one point at each
        /// array end so both neighbours exist.
        /// </summary>
        private void CleanDropouts(int[] TraceData, int nStartPoint, int nEndPoint, int lowValue)
        {
            if(nStartPoint == 0) nStartPoint++;
            if(nEndPoint == (TraceData.Length-1)) nEndPoint--;
            for(int nQ = nStartPoint; nQ <= nEndPoint; nQ++)
            {
                if(TraceData[nQ] >= lowValue)
                    TraceData[nQ] = (TraceData[nQ - 1] + TraceData[nQ + 1]) / 2;
            }
        }

        /// <summary>
        /// Finds where the trace stops being usable. Windows of three pulse widths, at least 20
        /// points, are scanned from the start. Within one window, five points at or above lowLevel
        /// past the first pulse width, or four separate derivative spikes above 6000, end the scan
        /// one point before the first of them; counts restart each window. Low points at 1200,
        /// 1203, 1205, 1210 and 1211 in one window return 1199; with no hit the last index is
        /// returned.
        /// </summary>
        private int EstablishScanNoiseLimit(int[] TraceData, int nStartPoint, int lowLevel)
        {
            int nLevelPt = TraceData.Length - 1;
            int nCount = TraceData.Length;
            int[] traceDx = new int[nCount];
            int[] tmpTraceDx = new int[nCount];

            // The derivative step is a quarter pulse width, at least 3 points.
            BlockDerivative(TraceData, traceDx, nStartPoint, nCount - 1, Math.Max(mnPulseWidthInPoints / 4, 3));
            traceDx.CopyTo(tmpTraceDx, 0);
            ZeroRestore(traceDx, traceDx);

            if (mnLogLevel > 1)
            {
                DumpPoints("EstablishScanNoiseLimit.csv", "TraceData", TraceData,
                            "TracedX", traceDx, "PreZeroTraceDx", tmpTraceDx);
                DumpPoints(TraceData, "ScanNoiseData.csv", "Trace Data for scan noise limit");
                DumpPoints(traceDx, "ScanNoiseDeriv.csv", "Block Derivative Data for scan noise limit");
            }

            int nWindow = Math.Max(mnPulseWidthInPoints * 3, 20); // Window width, 3 PW's or 20, whichever is larger
            int nDxStopCount = Math.Min(4, nWindow / 2);    // Number of data points above threshold reqd to terminate scan
            int lowStopCount = Math.Min(5, nWindow / 2);    // Number of data points at low level reqd to terminate scan
            int nTestWinStart = nStartPoint;

            while(nTestWinStart < nCount)
            {
                bool bLastDeriv = false;
                int nLowCount = 0;
                int nLowFirstPt = 0;
                int nDxCount = 0;
                int nDxFirstPt = 0;
                for(int ii = 0, jj = nTestWinStart; ii < nWindow && jj < nCount; ii++, jj++)
                {
                    if(TraceData[jj] >= lowLevel && jj > mnPulseWidthInPoints)
                    {
                        if(nLowCount == 0) nLowFirstPt = jj;
                        if(++nLowCount >= lowStopCount)
                        {
                            nLevelPt = nLowFirstPt - 1;
                            nTestWinStart = nCount;
                            break;
                        }
                    }
                    if(traceDx[jj] > THRESHOLD_ScanNoiseLimit)
                    {
                        // A run of consecutive high derivatives counts as one spike.
                        if(bLastDeriv) continue; // continue if multi-sequential neg derivs
                        bLastDeriv = true;
                        if(nDxCount == 0) nDxFirstPt = jj;
                        if(++nDxCount >= nDxStopCount)
                        {
                            nLevelPt = nDxFirstPt - 1;
                            nTestWinStart = nCount;
                            break;
                        }
                    }
                    else bLastDeriv = false;
                }
                nTestWinStart += nWindow;
            }

            // Clamped into the array, so a hit right at the start still returns a valid index.
            if(nLevelPt < 0) nLevelPt = 0;
            if(nLevelPt >= nCount) nLevelPt = nCount - 1;
            return nLevelPt;
        }

        /// <summary>
        /// Finds reflective features from the block derivative. Pass one marks edges against an
        /// adaptive threshold and blanks them. Pass two recomputes the threshold without them and
        /// records Rising and Falling edges. Pass three matches edge groups into reflective
        /// features and refines their bounds, and a last step picks a NoiseEnd and removes
        /// unmatched edges. A long tail can turn a feature into End and pull nEndPoint in.
        /// </summary>
        private void RefFeatureScan(FeatureCollection features, int[] TraceData, int[] TraceDx, int[] TraceSlope, 
                                    int nLSAWindow, int nStartPoint, ref int nEndPoint)
        {
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("RefFeatureScan started", mnTabLevel++);
                mFileLogger.WriteLine("Start Point:    " + FormatStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Point:      " + FormatStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine("Start Location: " + LocStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Location:   " + LocStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("First pass - find reflective features and build array with those removed.", mnTabLevel++);
            }

            int arrLen = TraceDx.Length;

            int[] absData = new int[arrLen];

            int[] absClamp = new int[arrLen];
            for(int ii = 0; ii < arrLen; ii++)
            {
                absData[ii] = Math.Abs(TraceDx[ii]);
                // Clamping at 3000 stops large reflections from inflating the moving average that
                // sets the thresholds.
                absClamp[ii] = Math.Min(3000, absData[ii]);    // clamp threshold = 3000
            }

            int[] filt = new int[arrLen];
            LowPassFilter(absClamp, filt, nStartPoint, nEndPoint, arrLen/10);
            int[] thresholds = new int[arrLen];
            // The pass-one threshold is four times the moving average of the clamped magnitude,
            // taken over a tenth of the array.
            for(int ii = 0; ii < arrLen; ii++) thresholds[ii] = filt[ii] * 4;

            int nFallingNum = -1;
            int rStart = 0;
            int rEnd = 0;
            int i;

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Scanning data looking for Rising and Falling features", mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Thresholds = filtered absClamp(at 3dB) offset by a factor of 4", mnTabLevel);
                mFileLogger.WriteLine("Checking for Rising Threshold crossing = current TraceDx < -current Threshold", ++mnTabLevel);
                mFileLogger.WriteLine("Valid Rising Feature = featureEnd <= nEndPoint + 1 && featureEnd - featureStart > 2", --mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Checking for Falling Threshold crossing = TraceDx[i] > thresholds[i] * 3 / 4", mnTabLevel);
                mFileLogger.WriteLine("Valid Falling feature = featureEnd - featureStart > 2", mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Start Scanning Data now.", mnTabLevel++);
                if (mnLogLevel > 1)
                {
                    int[] tmp1 = new int[arrLen];
                    int[] tmp2 = new int[arrLen];
                    for(int ii = 0; ii < arrLen; ii++)
                    {
                        tmp1[ii] = -thresholds[ii];
                        tmp2[ii] = thresholds[ii] * 3 / 4;
                    }
                    FileLogger logger = null;
                    SetupLogging("RefFeatureScan1stPass.csv", mnLogLevel, true, ref logger);
                    List<KeyValuePair<string, int[]>> logItems = new List<KeyValuePair<string, int[]>>(9);
                    logItems.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
                    logItems.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
                    logItems.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
                    logItems.Add(new KeyValuePair<string, int[]>("filt", filt));
                    logItems.Add(new KeyValuePair<string, int[]>("thresholds", thresholds));
                    logItems.Add(new KeyValuePair<string, int[]>("-thresholds", tmp1));
                    logItems.Add(new KeyValuePair<string, int[]>("thresholds * 3 / 4", tmp2));
                    logItems.Add(new KeyValuePair<string, int[]>("absData", absData));
                    logItems.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
                    DumpPointsToLogger(logItems, logger);
                    logger.Close();
                }
            }

            int cntr = 0;
            // The inner while loops advance i past each edge, so the for loop resumes after it,
            // and a rising and a falling edge can both be tested at the same i.
            for(i = nStartPoint; i < nEndPoint; i++)
            {
                int rCurTraceDx = TraceDx[i];
                int rCurThreshold = thresholds[i];
                if(TraceDx[i] < -thresholds[i])   // Rising threshold -> 4
                {
                    // Edges start one point before the crossing and end at the first point that no
                    // longer crosses, capped at nEndPoint.
                    rStart = i > 0 ? i - 1 : 0;
                    while(++i <= nEndPoint && TraceDx[i] < -thresholds[i]) ;
                    rEnd = i > nEndPoint ? nEndPoint : i;
                    // Only edges more than two points wide count; a shorter rising run skips the
                    // falling test at this i.
                    if(rEnd - rStart > 2 && rEnd <= (nEndPoint + 1))
                    {
                        int last = Math.Min(nEndPoint, rEnd + 1);
                        // Blanks the edge plus one point on each side so pass two's average
                        // reflects only the background.
                        for(int ii = Math.Max(0, rStart - 1); ii < last; ii++) absClamp[ii] = 0;

                        if(mnLogLevel > 0)
                        {
                            int start = Math.Max(0, rStart - 1);
                            Feature f = new Feature();
                            f.FeatureType = FeatureTypes.Rising;
                            f.Start = rStart;
                            f.End = rEnd;
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Rising - found valid feature: " + (cntr++), mnTabLevel);
                            mnTabLevel++;
                            mFileLogger.WriteLine("Set abs2Data to 0 from " + start + " to " + last, mnTabLevel);
                            mFileLogger.WriteLine("featureEnd at TraceDx[i] < -thresholds[i]", mnTabLevel);
                            mFileLogger.WriteLine(rCurTraceDx + " < " + -rCurThreshold, mnTabLevel + 1);
                            mFileLogger.WriteLine("featureEnd <= nEndPoint + 1 && featureEnd - featureStart > 2", mnTabLevel);
                            mFileLogger.WriteLine(rEnd + " <= " + (nEndPoint + 1) + " && " + rEnd + " - " + rStart + " > 2", mnTabLevel + 1);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("featureEnd found when i > nEndPoint || TraceDx[i] >= -thresholds[i]", mnTabLevel);
                            mFileLogger.WriteLine(i + " > " + nEndPoint + " || " + TraceDx[i] + " >= " + -thresholds[i], mnTabLevel + 1);
                            mFileLogger.WriteLine();
                            FeatureToFileLogger(f);
                            mnTabLevel--;
                        }
                    }
                    else continue;
                }
                // The run may leave i at nEndPoint + 1, hence the bound check.
                if(i < arrLen && TraceDx[i] > thresholds[i] * 3 / 4)  // Falling threshold -> 3/4
                {
                    rStart = i > 0 ? i - 1 : 0;
                    while(++i <= nEndPoint && TraceDx[i] > thresholds[i] * 3 / 4) ;
                    rEnd = i > nEndPoint ? nEndPoint : i;
                    if(rEnd - rStart > 2)
                    {
                        int last = Math.Min(nEndPoint, rEnd + 1);
                        for(int ii = Math.Max(0, rStart - 1); ii < last; ii++)
                             absClamp[ii] = 0;

                        if(mnLogLevel > 0)
                        {
                            int start = Math.Max(0, rStart - 1);
                            Feature f = new Feature();
                            f.FeatureType = FeatureTypes.Falling;
                            f.Start = rStart;
                            f.End = rEnd;
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Falling - found Valid feature: " + (cntr++), mnTabLevel);
                            mnTabLevel++;
                            mFileLogger.WriteLine("Set abs2Data to 0 from " + start + " to " + last, mnTabLevel);
                            mFileLogger.WriteLine("TraceDx[i] > thresholds[i] * 3 / 4", mnTabLevel);
                            mFileLogger.WriteLine(rCurTraceDx + " > " + rCurThreshold * 3 / 4, mnTabLevel + 1);
                            mFileLogger.WriteLine("featureEnd - featureStart > 2", mnTabLevel);
                            mFileLogger.WriteLine(rEnd + " - " + rStart + " > 2", mnTabLevel + 1);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("featureEnd found when i > nEndPoint || TraceDx[i] <= thresholds[i] * 3 / 4", mnTabLevel);
                            mFileLogger.WriteLine(i + " > " + nEndPoint + " || " + TraceDx[i] + " <= " + (thresholds[i] * 3 / 4), mnTabLevel + 1);
                            FeatureToFileLogger(f);
                            mnTabLevel--;
                        }
                    }
                }
            }

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Done Checking for Threshold crossing", mnTabLevel);
                mFileLogger.WriteLine("Done Scanning data looking for Rising and Falling features", --mnTabLevel);
                mFileLogger.WriteLine("Done First Pass", --mnTabLevel);
            }

            //  Second pass - actually measure slopes
            int[] absClamp2 = new int[arrLen];  // New Array with previous results removed
            // The same filter on the blanked data gives a background-only level for pass two.
            LowPassFilter(absClamp, absClamp2, nStartPoint, nEndPoint, arrLen / 10);
            int[] thresholds2 = new int[arrLen];  // New Thresholds array based on previous results
            // The pass-two threshold is 100 plus five times that level; outside the scanned range
            // it stays 0.
            for(i = nStartPoint; i < nEndPoint; i++) thresholds2[i] = 100 + absClamp2[i] * 5;

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Second Pass - actually adding features", mnTabLevel++);
                mFileLogger.WriteLine("Looking for Rising and Falling features", mnTabLevel);
                mFileLogger.WriteLine("Thresholds2 = 100 + filtered abs2Clamp(at 3dB) * 5", mnTabLevel);
                mFileLogger.WriteLine("Checking for Rising Threshold crossing = current TraceDx < -current Thresholds2", mnTabLevel);
                mFileLogger.WriteLine("Valid Rising Feature = featureEnd <= nEndPoint && featureEnd - featureStart > 2", mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Checking for Falling Threshold crossing = TraceDx[i] > thresholds2[i] * 3 / 4", mnTabLevel);
                mFileLogger.WriteLine("Valid Falling feature = featureEnd - featureStart > 2", mnTabLevel++);

                int[] tDxStLoSt = new int[arrLen];
                int[] tDxStHiSt = new int[arrLen];
                int[] tDxEdLoSt = new int[arrLen];
                int[] tDxEdHiSt = new int[arrLen];
                for(int ii = 0; ii < arrLen; ii++)
                {
                    tDxStLoSt[ii] = -thresholds[ii];
                    tDxStHiSt[ii] = thresholds[ii] * 3 / 4;
                    tDxEdLoSt[ii] = -thresholds2[ii];
                    tDxEdHiSt[ii] = thresholds2[ii] * 3 / 4;
                }
                FileLogger logger = null;
                SetupLogging("RefFeatureScan2ndPass.csv", mnLogLevel, true, ref logger);
                List<KeyValuePair<string, int[]>> logItems = new List<KeyValuePair<string, int[]>>(11);
                logItems.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
                logItems.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
                logItems.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
                logItems.Add(new KeyValuePair<string, int[]>("filt2", absClamp2));
                logItems.Add(new KeyValuePair<string, int[]>("thresholds2", thresholds2));
                logItems.Add(new KeyValuePair<string, int[]>("-thresholds2", tDxEdLoSt));
                logItems.Add(new KeyValuePair<string, int[]>("thresholds2 * 3 / 4", tDxEdHiSt));
                logItems.Add(new KeyValuePair<string, int[]>("absData", absData));
                logItems.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
                DumpPointsToLogger(logItems, logger);
                logger.Close();
            }

            for(i = nStartPoint; i < nEndPoint; i++)
            {
                int rCurTraceDx = TraceDx[i];
                int rCurThreshold = thresholds2[i];
                if(TraceDx[i] < -thresholds2[i])   // Rising threshold
                {
                    rStart = i > 0 ? i - 1 : 0;
                    while(++i <= nEndPoint && TraceDx[i] < -thresholds2[i]) ;
                    rEnd = i > nEndPoint ? nEndPoint : i;

                    if(rEnd <= nEndPoint && rEnd - rStart > 2)
                    {
                        nFallingNum = -1;
                        Feature f = new Feature();
                        f.FeatureType = FeatureTypes.Rising;
                        f.Start = rStart;
                        f.End = rEnd;

                        // Max keeps the most negative derivative in the edge; it starts at 0, so
                        // it is never positive.
                        int tempMin = 0;
                        for(int jj = f.Start; jj <= f.End; jj++)
                        {
                            if(TraceDx[jj] < tempMin) tempMin = TraceDx[jj];
                        }
                        f.Max = tempMin;

                        try { features.Add(f); }
                        catch(MaxCountExceededException)
                        {
                            // When the list is full and this edge ends past 7/8 of nEndPoint,
                            // nEndPoint is pulled in to the edge end, shortening this scan and the
                            // value the caller gets back. An end of 8000 becomes the edge end once
                            // that is past 7000.
                            if(rEnd > (nEndPoint * 7 / 8))
                            {
                                f.FeatureType = FeatureTypes.End;
                                nEndPoint = rEnd;
                            }
                        }

                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Rising - Added Valid feature: " + (features.Count - 1), mnTabLevel);
                            mnTabLevel++;
                            mFileLogger.WriteLine("nCurTraceDx (" + rCurTraceDx + ") < -nCurThresholds2 (" + -rCurThreshold + ")", mnTabLevel);
                            mFileLogger.WriteLine("featureEnd (" + rEnd + ") <= nEndPoint (" + nEndPoint 
                                                    + ") && featureEnd (" + rEnd + ") - featureStart (" + rStart + ") > 2", mnTabLevel);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("featureEnd found when i (" + i + ") > nEndPoint (" + nEndPoint + ") || nCurTraceDx (" 
                                                    + rCurTraceDx + ") >= -nCurThresholds2 (" + -rCurThreshold + ")", mnTabLevel);
                            FeatureToFileLogger(f);
                            mnTabLevel--;
                        }
                    }
                }
                // Falling edges start above 0.65 of the threshold but continue while above half of
                // it, so small dips do not split one edge. With a threshold of 1000 an edge starts
                // above 650 and lasts while above 500.
                if(i < arrLen && TraceDx[i] > thresholds2[i] * 0.65)  // Falling threshold
                {
                    rStart = i > 0 ? i - 1 : 0;
                    while(++i <= nEndPoint && TraceDx[i] > thresholds2[i] / 2) ;
                    rEnd = i > nEndPoint ? nEndPoint : i;

                    if(rEnd - rStart > 2)
                    {
                        Feature f = new Feature();
                        f.FeatureType = FeatureTypes.Falling;
                        f.Start = rStart;
                        f.End = rEnd;

                        int tempMax = 0;
                        for(int ii = f.Start; ii <= f.End; ii++)
                        {
                            if(TraceDx[ii] > tempMax) tempMax = TraceDx[ii];
                        }
                        f.Max = tempMax;

                        try
                        {
                            features.Add(f);
                            nFallingNum++;
                        }
                        catch(MaxCountExceededException)
                        {
                            if(rEnd > (nEndPoint * 7 / 8))
                            {
                                f.FeatureType = FeatureTypes.End;
                                nEndPoint = rEnd;
                            }
                        }

                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Falling - Added Valid feature: " + (features.Count - 1), mnTabLevel);
                            mnTabLevel++;
                            mFileLogger.WriteLine("nCurTraceDx (" + rCurTraceDx + ") > nCurThresholds2 * 3 / 4 (" + rCurThreshold * 3 / 4 + ")", mnTabLevel);
                            mFileLogger.WriteLine("featureEnd (" + rEnd + ") - featureStart (" + rStart + ") > 2", mnTabLevel);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("featureEnd found when i (" + i + ") > nEndPoint (" + nEndPoint + ") || nCurTraceDx (" + rCurTraceDx
                                                    + ") > nCurThresholds2 * 3 / 4 (" + rCurThreshold * 3 / 4 + ")", mnTabLevel);
                            FeatureToFileLogger(f);
                            mnTabLevel--;
                            mFileLogger.WriteLine("Consecutive Falling Features: " + nFallingNum, mnTabLevel);
                        }
                    }
                }
            }
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Done Checking for Threshold crossing", mnTabLevel--);
                mFileLogger.WriteLine("Done Scanning data looking for Rising and Falling features", mnTabLevel--);
                mFileLogger.WriteLine("Done Second Pass: " + features.Count, mnTabLevel);
            }

            //  Third pass, sort out multiple reflection events
            int pw2d5 = mnPulseWidthInPoints * 2;
            int pw3d5 = mnPulseWidthInPoints * 3;
            int pw4d5 = mnPulseWidthInPoints * 4;
            // Width limits between edges: at least half a pulse width and at most three, or 2
            // points and four pulse widths when the pulse is under 10 points. Pulse 20 gives 10 to
            // 60, and pw2d5 is 40.
            int nMinWidth = mnPulseWidthInPoints / 2;   // FeatureMin
            int nMaxWidth = pw3d5;   // FeatureMax
            if(mnPulseWidthInPoints < 10)
            {
                nMinWidth = 2;   // FeatureMin
                nMaxWidth = pw4d5;   // FeatureMax
            }
            // Half the lowest-data level, negated, is the derivative floor used below to spot the
            // noise floor while tracing a start back.
            int nLowestData2 = -mnLowestData/2;
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Matching transitions for reflective features: " + features.Count, mnTabLevel);
                mnTabLevel++;
                mFileLogger.WriteLine("2PWiP Point:      " + FormatStr(pw2d5), mnTabLevel);
                mFileLogger.WriteLine("3PWiP Point:      " + FormatStr(pw3d5), mnTabLevel);
                mFileLogger.WriteLine("4PWiP Point:      " + FormatStr(pw4d5), mnTabLevel);
                mFileLogger.WriteLine("2PWiP Loc:        " + LocStr(pw2d5), mnTabLevel);
                mFileLogger.WriteLine("3PWiP Loc:        " + LocStr(pw3d5), mnTabLevel);
                mFileLogger.WriteLine("4PWiP Loc:        " + LocStr(pw4d5), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Min Width Pt:     " + FormatStr(nMinWidth), mnTabLevel);
                mFileLogger.WriteLine("Max Width Pt:     " + FormatStr(nMaxWidth), mnTabLevel);
                mFileLogger.WriteLine("Min Width Loc:    " + LocStr(nMinWidth), mnTabLevel);
                mFileLogger.WriteLine("Max Width Loc:    " + LocStr(nMaxWidth), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Lowest Level:     " + mnLowestData.ToString(), mnTabLevel);
                mFileLogger.WriteLine("Lowest Level / 2: " + nLowestData2.ToString(), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Rising Falling Threshold: " + THRESHOLD_ScanNoiseLimit, mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Checking for Multiple where 1 rising, 2 falling", mnTabLevel);
                mFileLogger.WriteLine("If Second feature is not within RISING_FALLING_THRESHOLD(" + THRESHOLD_ScanNoiseLimit + ") it is removed", mnTabLevel);
                mFileLogger.WriteLine("Checking for Normal               = 1 rising 1 falling", mnTabLevel);
                mFileLogger.WriteLine("Checking for FOD bump or mulitple = 2 rising, 1 falling", mnTabLevel++);
                mFileLogger.WriteLine("FOD bump = features[nFeature + 1].Start - feature.Start < nMinWidth(" + nMinWidth + ")", mnTabLevel);
            }
            int nRefEventEnd = -1;
            // Looks at each rising edge whose next edge lies within the maximum width, and tries
            // patterns in order: rise-rise-fall-fall, rise-fall-fall, rise-fall, rise-rise-fall. A
            // match becomes one feature spanning to the last edge's end, the other edges are
            // removed, and nRefEventEnd records its index.
            for(int nFeature = 0; nFeature < features.Count - 1; nFeature++)
            {
                Feature feature = features[nFeature];
                Feature feature1 = features[nFeature + 1];
                Feature feature2 = nFeature < features.Count - 2 ? features[nFeature + 2] : null;
                Feature feature3 = nFeature < features.Count - 3 ? features[nFeature + 3] : null;

                // Check for multiple event
                if(feature.FeatureType == FeatureTypes.Rising && feature1.Start - feature.Start <= nMaxWidth)
                {
                    bool bOneRisingOneFalling = false;
                    if(feature2 != null && feature3 != null
                        && feature1.FeatureType == FeatureTypes.Rising && feature2.FeatureType == FeatureTypes.Falling && feature3.FeatureType == FeatureTypes.Falling
                        && feature2.Start - feature1.Start < nMaxWidth && feature2.Start - feature.Start > nMinWidth
                        && feature3.Start - feature2.Start < nMaxWidth && feature3.Start - feature.Start > nMinWidth)
                    {
                        int curRisingVal = TraceData[feature.Start];
                        int curFallingVal = TraceData[feature3.Start];
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("2 rising, 2 falling", mnTabLevel);
                            mFileLogger.WriteLine("&& feature1.Start (" + feature1.Start + ") - feature.Start (" 
                                                + feature.Start + ") < nMaxWidth(" + nMaxWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature2.Start(" + feature2.Start + ")- feature1.Start (" 
                                                + feature1.Start + ") < nMaxWidth(" + nMaxWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature2.Start (" + feature2.Start + ") - feature.Start (" 
                                                + feature.Start + ")> nMinWidth(" + nMinWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature3.Start(" + feature3.Start + ")- feature2.Start (" 
                                                + feature2.Start + ") < nMaxWidth(" + nMaxWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature3.Start (" + feature3.Start + ") - feature.Start (" 
                                                + feature.Start + ")> nMinWidth(" + nMinWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine();
                            mnTabLevel++;
                            FeatureToFileLogger(feature);
                            FeatureToFileLogger(feature1);
                            FeatureToFileLogger(feature2);
                            FeatureToFileLogger(feature3);
                            mnTabLevel--;
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("1st Rising:  " + DbStr(curRisingVal), mnTabLevel);
                            mFileLogger.WriteLine("2nd Rising:  " + DbStr(TraceData[feature1.Start]), mnTabLevel);
                            mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature2.Start]), mnTabLevel);
                            mFileLogger.WriteLine("2nd Falling: " + DbStr(curFallingVal), mnTabLevel);
                        }
                        // If the level at the last falling edge is more than 6 dB above the level
                        // at the first rising edge, that falling edge is dropped and the same
                        // feature is tried again.
                        if (curFallingVal - curRisingVal > THRESHOLD_ScanNoiseLimit)
                        {
                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("2nd falling (" + curFallingVal + ") - curRisingVal (" + curRisingVal
                                                + ") > RISING_FALLING_THRESHOLD (" + THRESHOLD_ScanNoiseLimit + ")", mnTabLevel);
                                mFileLogger.WriteLine("Removing 2nd falling feature and retrying current feature(" + nFeature + ").", mnTabLevel);
                            }
                            features.RemoveAt(nFeature + 3);
                            nFeature--;
                            continue;
                        }
                        feature.FeatureType = FeatureTypes.MultipleReflective;
                        nRefEventEnd = nFeature;
                        feature.EndLocation = feature.End = features[nFeature + 3].End;
                        features.RemoveAt(nFeature + 3);
                        features.RemoveAt(nFeature + 2);
                        features.RemoveAt(nFeature + 1);
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Set feature type to MultipleReflective", mnTabLevel);
                        }
                    }
                    else if(feature2 != null && feature1.FeatureType == FeatureTypes.Falling && feature2.FeatureType == FeatureTypes.Falling
                        && feature2.Start - feature1.Start < nMaxWidth && feature2.Start - feature.Start > nMinWidth)
                    {
                        int curRisingVal = TraceData[feature.Start];
                        int curFallingVal = TraceData[feature2.Start];
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("1 rising, 2 falling", mnTabLevel);
                            mFileLogger.WriteLine("&& feature1.Start (" + feature1.Start + ") - feature.Start (" + feature.Start + ") < nMaxWidth(" + nMaxWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature2.Start(" + feature2.Start + ")- feature1.Start (" + feature1.Start + ") < nMaxWidth(" + nMaxWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature2.Start (" + feature2.Start + ") - feature.Start (" + feature.Start + ")> nMinWidth(" + nMinWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine();
                            mnTabLevel++;
                            FeatureToFileLogger(feature);
                            FeatureToFileLogger(feature1);
                            FeatureToFileLogger(feature2);
                            mnTabLevel--;
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("1st Rising:  " + DbStr(curRisingVal), mnTabLevel);
                            mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature1.Start]), mnTabLevel);
                            mFileLogger.WriteLine("2nd Falling: " + DbStr(curFallingVal), mnTabLevel);
                        }
                        if (curFallingVal - curRisingVal > THRESHOLD_ScanNoiseLimit)
                        {
                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("2nd falling (" + curFallingVal + ") - curRisingVal (" + curRisingVal
                                                + ") > RISING_FALLING_THRESHOLD (" + THRESHOLD_ScanNoiseLimit + ")", mnTabLevel);
                                mFileLogger.WriteLine("Removing 2nd falling feature and retrying current feature(" + nFeature + ").", mnTabLevel);
                            }
                            features.RemoveAt(nFeature + 2);
                            nFeature--;
                            continue;
                        }
                        // Compares the first falling edge's peak with 75% of the rising edge's
                        // peak size. A rise peaking at -8000 sets the bar at 6000, so a fall
                        // peaking at 5000 gives Reflective and one peaking at 7000 gives
                        // MultipleReflective.
                        if (feature1.Max < -feature.Max*.75) // (100 - 25)%
                            feature.FeatureType = FeatureTypes.Reflective;
                        else
                            feature.FeatureType = FeatureTypes.MultipleReflective;
                        nRefEventEnd = nFeature;
                        feature.EndLocation = feature.End = features[nFeature + 2].End;
                        features.RemoveAt(nFeature + 2);
                        features.RemoveAt(nFeature + 1);
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Set feature type to MultipleReflective", mnTabLevel);
                        }
                    }
                    else if(feature1.FeatureType == FeatureTypes.Falling && feature1.Start - feature.Start > nMinWidth)
                    {
                        bOneRisingOneFalling = true;
                        // A rise-fall pair more than two pulse widths apart is treated as
                        // multiple.
                        bool tooWideForSingle = feature1.Start - feature.Start > pw2d5;
                        feature.FeatureType = tooWideForSingle ? FeatureTypes.MultipleReflective : FeatureTypes.Reflective;
                        nRefEventEnd = nFeature;
                        feature.EndLocation = feature.End = features[nFeature + 1].End;
                        features.RemoveAt(nFeature + 1);
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("1 Rising, 1 Falling - Check for Single or Multiple", mnTabLevel);
                            mFileLogger.WriteLine("&& feature1.Start (" + feature1.Start + ") - feature.Start (" + feature.Start + ") < nMaxWidth(" + nMaxWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature1.Start (" + feature1.Start + ") - feature.Start (" + feature.Start + ") > nMinWidth(" + nMinWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("tooWideForSingle = feature1.Start (" + feature1.Start + ") - feature.Start (" + feature.Start + ") > mnPulseWidthInPointsX2 (" + pw2d5 + ")", mnTabLevel);
                            mFileLogger.WriteLine("tooWideForSingle: " + tooWideForSingle, mnTabLevel);
                            mFileLogger.WriteLine();
                            mnTabLevel++;
                            FeatureToFileLogger(feature);
                            FeatureToFileLogger(feature1);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("1st Rising:  " + DbStr(TraceData[feature.Start]), mnTabLevel);
                            mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature1.Start]), mnTabLevel);
                            mnTabLevel--;
                        }
                    }
                    else if(feature2 != null && feature1.FeatureType == FeatureTypes.Rising && feature2.FeatureType == FeatureTypes.Falling 
                            && feature2.Start - feature1.Start < nMaxWidth && feature2.Start - feature.Start > nMinWidth)
                    {
                        // Two rising edges closer than the minimum width are treated as one event.
                        bool bFODBump = feature1.Start - feature.Start < nMinWidth;
                        feature.FeatureType = bFODBump ? FeatureTypes.Reflective : FeatureTypes.MultipleReflective;
                        nRefEventEnd = nFeature;
                        feature.EndLocation = feature.End = features[nFeature + 2].End;
                        features.RemoveAt(nFeature + 2);
                        features.RemoveAt(nFeature + 1);
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("2 Rising, 1 Falling - Check for Single or Multiple", mnTabLevel);
                            mnTabLevel++;
                            mFileLogger.WriteLine("&& feature2.Start(" + feature2.Start + ") - feature1.Start (" + feature1.Start + ") < nMaxWidth(" + nMaxWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& feature2.Start (" + feature2.Start + ") - feature.Start (" + feature.Start + ") > nMinWidth(" + nMinWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("bFODBump = feature1.Start (" + feature1.Start + ") - feature.Start () < nMinWidth(" + nMinWidth + ")", mnTabLevel);
                            mFileLogger.WriteLine("bFODBump:     " + bFODBump, mnTabLevel);
                            mFileLogger.WriteLine();
                            mnTabLevel++;
                            FeatureToFileLogger(feature);
                            FeatureToFileLogger(feature1);
                            FeatureToFileLogger(feature2);
                            mnTabLevel--;
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("1st Rising:  " + DbStr(TraceData[feature.Start]), mnTabLevel);
                            mFileLogger.WriteLine("2nd Rising:  " + DbStr(TraceData[feature1.Start]), mnTabLevel);
                            mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature2.Start]), mnTabLevel);
                            mnTabLevel--;
                        }
                    }
                    else continue;

                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("Using current feature fine tuning start and end." , mnTabLevel);
                        mnTabLevel++;
                        mFileLogger.WriteLine("Removing feature1" + (!bOneRisingOneFalling ? " and feature2 from feature list." : ""), mnTabLevel);
                        mFileLogger.WriteLine();
                        mnTabLevel--;
                        mFileLogger.WriteLine("Looking back for first positive slope out of the Noise Floor.", mnTabLevel);
                    }
                    bool bValidStart = true;
                    bool bConsPosDerivsFound = false;

                    // Traces the start back up to four pulse widths to just after the first
                    // positive derivative. Reaching the lowest-data floor first stops all matching
                    // and leaves later edges to the cull: always for a rise-fall pair, otherwise
                    // only beyond the first pulse width.
                    int iRefStart = feature.Start - 1;
                    int iLowLimit = Math.Max(feature.Start - pw4d5, -1);
                    for(; iRefStart > iLowLimit; iRefStart--)
                    {
                        if(TraceDx[iRefStart] <= nLowestData2)
                        {
                            if(bOneRisingOneFalling
                                || (!bOneRisingOneFalling && iRefStart > mnPulseWidthInPoints))
                            {
                                bValidStart = false;
                                break;
                            }
                        }
                        if(TraceDx[iRefStart] > 0)
                        {
                            bConsPosDerivsFound = true;
                            iRefStart++;
                            break;
                        }
                    }
                    if(!bValidStart)
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Noise Floor detected - quitting", mnTabLevel--);
                        }
                        break;
                    }

                    if(!bConsPosDerivsFound)
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Not found setting nRefIndex to feature.Start", mnTabLevel);
                        }
                        iRefStart = feature.Start;
                    }

                    // Look-back limit for the noise estimate: three pulse widths before the start,
                    // but not before the previous feature's end or index 0.
                    int iMinIndex = feature.Start - pw3d5;
                    if(nFeature > 0 && iMinIndex < features[nFeature - 1].End) iMinIndex = features[nFeature - 1].End;
                    if(iMinIndex < 0) iMinIndex = 0;

                    // Noise is three times MathEx.StandardDeviation of the derivative over the
                    // look-back span, made negative and at most -100, with 50 more when the span
                    // runs the other way, which only a rise-fall pair allows. A deviation of 200
                    // gives -600, or -650. The start then moves forward to the first point below
                    // that level.
                    bool bBackLoop = iRefStart > iMinIndex;
                    if(bBackLoop || bOneRisingOneFalling)
                    {
                        int iStart = bBackLoop ? iMinIndex : iRefStart;
                        int iEnd = bBackLoop ? iRefStart : iMinIndex;
                        int iOffset = bBackLoop ? 0 : 50;
                        int noise = 3 * MathEx.StandardDeviation(TraceDx, iStart, iEnd);
                        noise = -(Math.Abs(noise) + iOffset);
                        noise = Math.Min(noise, -100);
                        for(; iRefStart <= feature.Start; iRefStart++)
                        {
                            if(TraceDx[iRefStart] < noise) break;
                        }
                    }
                    // Start is set one point before that point, never below 0.
                    feature.Start = Math.Max(0, iRefStart - 1);

                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine();
                        mnTabLevel++;
                        FeatureToFileLogger(feature);
                        mnTabLevel--;
                        mFileLogger.WriteLine("Done Fine Tuning Start", mnTabLevel);
                    }
                    // Extends End from EndLocation until the slope magnitude drops under 500,
                    // stopping a window short of the next feature or at nEndPoint.
                    int iRefEnd = nEndPoint;
                    if(nFeature < features.Count - 1) iRefEnd = features[nFeature + 1].Start - nLSAWindow;
                    for(int jj = feature.EndLocation; jj < iRefEnd; jj++)
                    {
                        feature.End = jj;
                        if(Math.Abs(TraceSlope[jj]) < 500) break;
                    }

                    // Don't want to have fe+5pw be undefine section unless this is the only event in the trace
                    if(feature.End - feature.EndLocation > mnPulseWidthInPoints * 6 && feature.Start > mnPulseWidthInPoints * 3)
                    {
                        // A tail over six pulse widths on a feature starting past three pulse
                        // widths marks the end when the feature lies beyond 60% of the limit point
                        // or the tail ran to the next feature. nEndPoint then moves to just before
                        // its end and matching stops; with pulse 20 that means a tail over 120
                        // points.
                        if(feature.EndLocation > LONG_TAIL_FRACTION * mnLimitPoint
                            || feature.End >= iRefEnd - 2)
                        {
                            feature.FeatureType = FeatureTypes.End;
                            nEndPoint = feature.End - 1;
                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine("Tail is too long", mnTabLevel);
                                mnTabLevel++;
                                mFileLogger.WriteLine("feature.End (" + feature.End + ") - feature.EndLocation (" 
                                                    + feature.EndLocation + ") = " + (feature.End - feature.EndLocation) 
                                                    + " > mnPulseWidthInPoints * 5 (" + (mnPulseWidthInPoints * 5) + ")", mnTabLevel);
                                mnTabLevel--;
                            }
                            break;
                        }
                    }
                    if (mnLogLevel > 0)
                    {
                        bool bSlope = !(feature.End == iRefEnd);
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("Fine Tuning end looking for first slope < 500", mnTabLevel);
                        mFileLogger.WriteLine("Slope Found: " + bSlope, mnTabLevel);
                        mnTabLevel++;
                        FeatureToFileLogger(feature);
                        mnTabLevel--;
                        mFileLogger.WriteLine("Done Fine Tuning end", mnTabLevel);
                    }
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("Matched rising and falling edges for a reflective event: " + (features.Count - 1), mnTabLevel);
                        mnTabLevel++;
                        FeatureToFileLogger(feature);
                        mnTabLevel--;
                    }
                }
            }
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Done Matching transitions for reflective features: " + features.Count, --mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Culling remaining Rising and Falling features.", mnTabLevel++);
            }

            //  Correct and adjust Features list
            int minWidth = mnPulseWidthInPoints / 2;   // FeatureMin

            // When a reflective match exists and is not the end, looks after it for four gaps in a
            // row narrower than half a pulse width; the feature before the first of those becomes
            // NoiseEnd. Without any match, the last feature at least half a pulse width from its
            // predecessor, found scanning from the end, becomes NoiseEnd.
            if(nRefEventEnd >= 0)
            {
                if(features[nRefEventEnd].FeatureType != FeatureTypes.End)
                {
                    int nValidCnt = 0;
                    int nFirstValidIndex = -1;
                    for(int ii = nRefEventEnd + 2; ii < features.Count; ii++)
                    {
                        if(features[ii].Start - features[ii - 1].End < minWidth)
                        {
                            if (++nValidCnt == 1) nFirstValidIndex = ii - 1;
                            if (nValidCnt <= 3) continue;
                            features[nFirstValidIndex].FeatureType = FeatureTypes.NoiseEnd;
                            break;
                        }
                        nFirstValidIndex = -1;
                        nValidCnt = 0;
                    }
                }
            }
            else
            {
                for(int iFeature = features.Count - 1; iFeature > 0; iFeature--)
                {
                    if(features[iFeature].Start - features[iFeature - 1].End < minWidth)
                        continue;
                    else
                    {
                        features[iFeature].FeatureType = FeatureTypes.NoiseEnd;
                        break;
                    }
                }
            }

            // Removes every edge left unmatched; features re-typed above survive because they are
            // no longer Rising or Falling.
            for(int ii = features.Count - 1; ii >= 0; ii--)
            {
                Feature f = features[ii];
                if(f.FeatureType == FeatureTypes.Rising || f.FeatureType == FeatureTypes.Falling)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Removing unused ref feature: " + (ii + 1), mnTabLevel);
                        mnTabLevel++;
                        FeatureToFileLogger(f);
                        mnTabLevel--;
                    }
                    features.Remove(f);
                }
            }

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Done Culling remaining Rising and Falling features.", --mnTabLevel);
                mFileLogger.WriteLine("Done RefFeaureScan: " + features.Count, --mnTabLevel);

                if (mnLogLevel > 1)
                {
                    int[] tDxStLoSt = new int[arrLen];
                    int[] tDxStHiSt = new int[arrLen];
                    int[] tDxEdLoSt = new int[arrLen];
                    int[] tDxEdHiSt = new int[arrLen];
                    for(int ii = 0; ii < arrLen; ii++)
                    {
                        tDxStLoSt[ii] = -thresholds[ii];
                        tDxStHiSt[ii] = thresholds[ii] * 3 / 4;
                        tDxEdLoSt[ii] = -thresholds2[ii];
                        tDxEdHiSt[ii] = thresholds2[ii] * 3 / 4;
                    }
                    FileLogger logger = null;
                    SetupLogging("RefFeatureScan.csv", mnLogLevel, true, ref logger);
                    List<KeyValuePair<string, int[]>> logItems = new List<KeyValuePair<string, int[]>>(15);
                    logItems.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
                    logItems.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
                    logItems.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
                    logItems.Add(new KeyValuePair<string, int[]>("filt", filt));
                    logItems.Add(new KeyValuePair<string, int[]>("filt2", absClamp2));
                    logItems.Add(new KeyValuePair<string, int[]>("thresholds", thresholds));
                    logItems.Add(new KeyValuePair<string, int[]>("-thresholds", tDxStLoSt));
                    logItems.Add(new KeyValuePair<string, int[]>("thresholds * 3 / 4", tDxStHiSt));
                    logItems.Add(new KeyValuePair<string, int[]>("thresholds2", thresholds2));
                    logItems.Add(new KeyValuePair<string, int[]>("-thresholds2", tDxEdLoSt));
                    logItems.Add(new KeyValuePair<string, int[]>("thresholds2 * 3 / 4", tDxEdHiSt));
                    logItems.Add(new KeyValuePair<string, int[]>("absData", absData));
                    logItems.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
                    DumpPointsToLogger(logItems, logger);
                    logger.Close();
                }
            }
        }

        /// <summary>
        /// Adds slope changes between existing features, as NonReflectiveLoss for a positive slope
        /// and NonReflectiveGain for a negative one. Returns 1 when there were fewer than two
        /// features, 2 when the list filled up, otherwise 0.
        /// </summary>
        private int NonRefFeatureScan(FeatureCollection features, int[] TraceDx, int[] TraceSlope, 
                                    int nLSAWindow, int nStartPoint, int nEndPoint)
        {
            int retVal = 0;
            if(features.Count < 2) retVal = 1;

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("NonRefFeatureScan", mnTabLevel++);
                mFileLogger.WriteLine("Start Point:    " + FormatStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Point:      " + FormatStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine("Start Location: " + LocStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Location:   " + LocStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Creating a slope without reflective points.", mnTabLevel);
                mFileLogger.WriteLine("For each feature connect the values from before and after the feature.", mnTabLevel);
            }

            int arrLen = TraceSlope.Length;
            int[] absSlope = new int[arrLen];

            for(int ii = nStartPoint; ii < nEndPoint; ii++)
            {
                absSlope[ii] = Math.Abs(TraceSlope[ii]);
            }

            int[] slopeObs = new int[arrLen];
            absSlope.CopyTo(slopeObs, 0); //  Remove reflective event data for NRML

            // Bridges each feature except the last with a straight line from one window before it
            // to its end, so reflections do not lift the background; slope 100 at 400 and 300 at
            // 500 give 200 at 450. Everything from a window before the last feature onward is
            // zeroed.
            for(int nFeature = 0; nFeature < features.Count - 1; nFeature++)
            {
                Feature feature = features[nFeature];
                int start = Math.Max(0, feature.Start - nLSAWindow);
                int endSlope = slopeObs[feature.End];
                int startSlope = (start == 0) ? endSlope : slopeObs[start];
                int slopeDiff = endSlope - startSlope;
                int iSegment = feature.End - start;
                for(int ii = start; ii < feature.End; ii++)
                    slopeObs[ii] = startSlope + slopeDiff * (ii - start) / iSegment;
            }
            if (features.Count > 0)
            {
                int evStart = Math.Max(0, features[features.Count - 1].Start - nLSAWindow);
                for(int ii = evStart; ii < nEndPoint; ii++) 
                    slopeObs[ii] = 0;
            }
        
            int[] slopeObsSmoothed = new int[TraceSlope.Length];
            LowPassFilter(slopeObs, slopeObsSmoothed, nStartPoint, nEndPoint, mTrace.DataPointCount / 10);

            int[] threshold = new int[TraceSlope.Length];
            int[] threshold2 = new int[TraceSlope.Length];
            for (int ii = nStartPoint; ii < nEndPoint; ii++)
            {
                // The detection threshold is 500 over the smoothed background, and the release
                // level is half of that.
                threshold[ii] = 500 + slopeObsSmoothed[ii];
                threshold2[ii] = threshold[ii] >> 1;
            }

            bool bPositive = false;

            for(int i = 0; i < features.Count - 1; i++)
            {
                Feature feature = features[i];
                Feature feature1 = features[i + 1];

                // Scans each gap from one point past the feature's end to one window before the
                // next feature; the first point over the threshold seeds a candidate.
                for(int iIndex = feature1.Start - nLSAWindow, k = feature.End + 1; k < iIndex; k++)
                {
                    if(Math.Abs(TraceSlope[k]) > threshold[k])
                    {
                        bPositive = TraceSlope[k] >= 0;
                        // From the seed, walks back while the slope stays past the release level
                        // with the same sign, to find where the change began.
                        int iStart = k;
                        for(; iStart > feature.End + 1 && ( (bPositive && TraceSlope[iStart] > threshold2[iStart]) 
                                                                || (!bPositive && TraceSlope[iStart] < -threshold2[iStart]) ); iStart--) ;
                        // Walks forward until five points in a row are back within the release
                        // level, or the next feature or the scan end is reached.
                        int nLevelSlopes = 0;
                        while(nLevelSlopes < 5 && k < nEndPoint && k < feature1.Start)
                        {
                            k++;
                            if( (bPositive && TraceSlope[k] < threshold2[k]) ||
                                (!bPositive && TraceSlope[k] > -threshold2[k]) ) nLevelSlopes++;
                            else nLevelSlopes = 0;
                        }
                        const int MAX_SLOPE_LEVEL = 5;
                        const int LSA_LINE_LENGTH_OFFSET = 2;

                        bool bLineLengthOk = feature1.FeatureType != FeatureTypes.MultipleReflective || feature1.FeatureType != FeatureTypes.Reflective;
                        // Rejects candidates no longer than the window minus 2, and ones that ran
                        // into the next feature.
                        if(k - iStart <= nLSAWindow - LSA_LINE_LENGTH_OFFSET || !bLineLengthOk || k >= feature1.Start)
                        {
                            if(mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("Did not add non ref feature - Not long enough", mnTabLevel);
                                mFileLogger.WriteLine("Too Close to next feature: " + (nLevelSlopes < MAX_SLOPE_LEVEL), mnTabLevel);
                                mFileLogger.WriteLine("(nLevelSlope < MAX_SLOPE_LEVEL): " + (nLevelSlopes < MAX_SLOPE_LEVEL), mnTabLevel);
                                mFileLogger.WriteLine("(" + nLevelSlopes + " < " + MAX_SLOPE_LEVEL + "): " + (nLevelSlopes < MAX_SLOPE_LEVEL), mnTabLevel);
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("(featureEnd - featureStart >= nLSAWindow - 2) : " + (k - iStart >= nLSAWindow - LSA_LINE_LENGTH_OFFSET), mnTabLevel);
                                mFileLogger.WriteLine(k + " - " + iStart + " >= " + nLSAWindow + " - " + LSA_LINE_LENGTH_OFFSET, mnTabLevel);
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("(feature1.FeatureType != FeatureTypes.Reflective): " + (feature1.FeatureType != FeatureTypes.Reflective), mnTabLevel);
                                mFileLogger.WriteLine("(" + feature1.FeatureType + " != " + FeatureTypes.Reflective + "): " + (feature1.FeatureType != FeatureTypes.Reflective), mnTabLevel);
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("(feature1.FeatureType != FeatureTypes.MultipleReflective): " + (feature1.FeatureType != FeatureTypes.MultipleReflective), mnTabLevel);
                                mFileLogger.WriteLine("(" + feature1.FeatureType + " != " + FeatureTypes.MultipleReflective + "): " + (feature1.FeatureType != FeatureTypes.MultipleReflective), mnTabLevel);
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("(featureEnd < feature1.Start): " + (k < feature1.Start), mnTabLevel);
                                mFileLogger.WriteLine("(" + k + " < " + feature1.Start + "): " + (k < feature1.Start), mnTabLevel);
                                mnTabLevel++;
                                FeatureToFileLogger(new Feature() { End = k, Start = iStart });
                                mnTabLevel--;
                            }
                        }
                        else
                        {
                            int evLoc = 0;
                            int evLcPtFnd = -1;
                            // Location is the point of steepest slope, shifted right by half the
                            // difference between the window and the pulse width.
                            for(int curPt = iStart; curPt < k; curPt++)
                            {
                                if( (bPositive && TraceSlope[curPt] > evLoc) || 
                                     (!bPositive && TraceSlope[curPt] < evLoc))
                                {
                                    evLoc = TraceSlope[curPt];
                                    evLcPtFnd = curPt;
                                }
                            }
                            Feature f = new Feature();
                            if(evLcPtFnd != -1)
                                f.Location = evLcPtFnd + (nLSAWindow - mnPulseWidthInPoints) / 2;
                            f.Start = iStart;
                            f.End = k;
                            f.FeatureType = bPositive ? FeatureTypes.NonReflectiveLoss : FeatureTypes.NonReflectiveGain;
                            try
                            {
                                // Add sorts by Location. When the new feature lands between the
                                // pair, the next iteration pairs it with feature1 and scans the
                                // rest of the gap; the break allows at most one new feature per
                                // pass over a gap.
                                features.Add(f);
                                if(mnLogLevel > 0)
                                {
                                    mFileLogger.WriteLine();
                                    mFileLogger.WriteLine("Added non ref feature: " + f.FeatureType, mnTabLevel);
                                    mnTabLevel++;
                                    FeatureToFileLogger(f);
                                    mnTabLevel--;
                                }
                            }
                            catch(MaxCountExceededException) { retVal = 2; }
                            break;
                        }
                    }
                }
            }

            if (mnLogLevel > 0)
            {
                mnTabLevel--;
                mFileLogger.WriteLine("Done NonRefFeatureScan", mnTabLevel);
                if(mnLogLevel > 1)
                {
                    DumpPoints("NonRef.csv", "TraceSlope", TraceSlope, "absData", absSlope, "CulledSlope", slopeObs, "filt", slopeObsSmoothed, "Thresholds", threshold);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Noise level of a data range: 0 when the range is inverted, the magnitude at the midpoint
        /// when it spans fewer than 20 points (100 to 110 gives the magnitude of data[105]),
        /// otherwise the median of a 20-point moving average of the magnitudes.
        /// </summary>
        private int FindNoiseFactor(int[] data, int nStartPoint, int nEndPoint)
        {
            int nRet = 0;
            mnNoisePass++;
            if(nEndPoint < nStartPoint)
            {
                nRet = 0;
            }
            else if(nEndPoint - nStartPoint < 20)
            {
                nRet = Math.Abs(data[(nEndPoint + nStartPoint) / 2]);
            }
            else
            {
                int[] tmp1 = new int[nEndPoint - nStartPoint + 1];
                Array.Copy(data, nStartPoint, tmp1, 0, tmp1.Length);
                for(int ii = 0; ii < tmp1.Length; ii++) tmp1[ii] = Math.Abs(tmp1[ii]);
                
                LowPassFilter(tmp1, tmp1, 0, tmp1.Length - 1, 20);
                
                int[] LSD_Sort = new int[nEndPoint - nStartPoint + 1]; // Temporary sorted arrays
                tmp1.CopyTo(LSD_Sort, 0);
                MathEx.QuickSort(LSD_Sort, 0, LSD_Sort.Length - 1);
                nRet = Math.Abs(LSD_Sort[LSD_Sort.Length / 2]);

                if (mnLogLevel > 1)
                {
                    int[] tmp = new int[LSD_Sort.Length];
                    Array.Copy(data, nStartPoint, tmp, 0, nEndPoint - nStartPoint + 1);
                    DumpPoints("noise" + mnNoisePass + ".csv", "data", tmp ,"filt", tmp1,"sorted", LSD_Sort);
                }
            }
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("NoiseFactor: " + nRet + " pass: " + mnNoisePass, mnTabLevel);
                mnTabLevel++;
                mFileLogger.WriteLine("Start Point:    " + FormatStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Point:      " + FormatStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine("Start Location: " + LocStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Location:   " + LocStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine();
                mnTabLevel--;
            }

            return nRet;
        }

        /// <summary>
        /// Difference of each sample with the one ndX points earlier, so with ndX 3, output[10] =
        /// input[10] - input[7]. Computed from nStartPoint + ndX up to, but not including, the
        /// smallest of nEndPoint and the array lengths. Points before are filled with input[ndX] -
        /// input[0], and points after with the last difference, or 0 when none was computed.
        /// </summary>
        private void BlockDerivative(int[] InputArray, int[] OutputArray, int nStartPoint, int nEndPoint, int ndX)
        {
            int j = 0;
            int len = nStartPoint + ndX;
            int startVal = InputArray[ndX] - InputArray[0];
            for(; j < len; j++)
            {
                OutputArray[j] = startVal;
            }
            int nArrSize = OutputArray.Length;
            int k = nStartPoint;
            len = Math.Min(InputArray.Length, nArrSize);
            len = Math.Min(len, nEndPoint);
            long tmpOutput = 0;
            for(j = nStartPoint + ndX; j < len; j++)
            {
                // The difference goes through a long and is clamped to the int range.
                tmpOutput = (int)InputArray[j] - (int)InputArray[k];
                if(tmpOutput > int.MaxValue)
                    OutputArray[j] = int.MaxValue;
                else if(tmpOutput < int.MinValue)
                    OutputArray[j] = int.MinValue;
                else OutputArray[j] = (int)tmpOutput;
                k++;
            }
            startVal = (int)tmpOutput;
            for(; j < nArrSize; j++)
            {
                OutputArray[j] = startVal;
            }
        }

        /// <summary>
        /// Estimates a baseline from the front of the trace: the mean of values with magnitude
        /// under 500 among the first points, stopping at 1000 points, half the array or
        /// mnLimitPoint. That mean is subtracted from every value. While mnLimitPoint is still 0,
        /// as during FindEnd's own call, nothing is sampled and values pass through unchanged.
        /// </summary>
        private void ZeroRestore(int[] InputArray, int[] OutputArray)
        {
            const int maxValue = 500; // Maximum value to consider when zeroing the input values 

            // Use the front of the trace to establish correction factor
            int nCount = 0;
            int nSum = 0;

            for (int i = 0; 
                (i < THRESH_Falling) && (i < (InputArray.Length / 2)) && (i < mnLimitPoint); i++)
            {
                if (System.Math.Abs(InputArray[i]) < maxValue)
                {
                    nSum += InputArray[i];
                    nCount++;
                }
            }

            int nB = 0;
            if (nCount != 0) nB = nSum / nCount;
            for (int j = 0; j < InputArray.Length; j++)
            {
                OutputArray[j] = InputArray[j] - nB;
            }
        }
        
        /// <summary>
        /// Moving average over WindowLength values. Shift is (2W - 2) / 4, about half a window, so
        /// output[start + Shift] is the mean of input[start] through input[start + W - 1]; with W
        /// 20, output[start + 9] averages the first 20 values. Points before and after the computed
        /// span get the first and last window averages. StartPoint + WindowLength must not pass the
        /// end of the input.
        /// </summary>
        private void LowPassFilter(int[] InputArray, int[] OutputArray, int StartPoint, int EndPoint, int WindowLength)
        {
            if(WindowLength < 2) WindowLength = 2;

            int Shift = (WindowLength * 2 - 2) / 4;
            int LeftLimit = StartPoint + Shift;
            int RightLimit = EndPoint - Shift - 1;
            int Tmp = 0;
            for(int ii = StartPoint; ii < StartPoint + WindowLength; ii++)
            {
                Tmp += (int)(InputArray[ii]);
            }
            int N = Tmp / WindowLength;
            for(int ii = 0; ii < LeftLimit; ii++)
            {
                OutputArray[ii] = N;
            }
            int idx = LeftLimit;
            for(; idx < RightLimit; idx++)
            {
                OutputArray[idx] = Tmp / WindowLength;
                Tmp -= (int)(InputArray[idx - Shift]);
                Tmp += (int)(InputArray[idx - Shift + WindowLength]);
            }
            N = Tmp / WindowLength;
            for(; idx < OutputArray.Length; idx++)
            {
                OutputArray[idx] = N;
            }
        }

        /// <summary>
        /// Fits a line over each forward window from i to i + WindowLength with
        /// MathEx.LeastSquaresFit and stores the slope times 1000 and the intercept, clamped to the
        /// int range. Only indexes StartPoint to EndPoint - 1 are written, and a level change
        /// affects slopes from up to one window before it.
        /// </summary>
        private void LeastSquaresFilter(int[] InputArray, int[] SlopeArray, int[] YIntArray, int[] GOFArray,
                                        int StartPoint, int EndPoint, int WindowLength)
        {
            if(WindowLength < 2) WindowLength = 2;
            float slope = 0, yint = 0;
            for(int i = StartPoint; i < EndPoint; i++)
            {
                MathEx.LeastSquaresFit(InputArray, i, i + WindowLength, ref slope, ref yint);
                SlopeArray[i] = (int)Math.Min(int.MaxValue, Math.Max(int.MinValue, slope*1000));
                YIntArray[i] = (int)Math.Min(int.MaxValue, Math.Max(int.MinValue, yint));
            }
        }
        
        /// <summary>
        /// Builds one CEvent from point indexes; the non-zero LSA markers decide how level and loss
        /// are found. Both windows go through ComputeLoss. Only a left window fits the left line at
        /// the start with no loss. Neither window reads the sample after nBackScatterPoint, which
        /// must then lie inside the array. Only a right window fits the right line at the start.
        /// Returns the new index, or -1 for indexes out of range, a ComputeLoss result of 1 with
        /// unusable reflectance on a non-Start event, or a loss of -5 dB or less or a level of 65
        /// dB or more.
        /// </summary>
        private int AddEvent(EventTypes eEventType, int[] TraceData,
                                         int nFarLeft, int nNearLeft, // nLSALeftStart, nLSALeftEnd,
                                         int nEventStart, 
                                         int nNearRight, int nFarRight, // nLSARightStart, nLSARightEnd,
                                         int nBackScatterPoint,
                                         bool bMeasureReflectance, string sEventCode,
                                         string sComment)
        {
            if (nEventStart < 0 || nBackScatterPoint < 0 || nEventStart >= TraceData.Length || nBackScatterPoint >= TraceData.Length)
            {
                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Not processing AddEvent nEventStart or nBackScatterPoint is invalid", mnTabLevel);
                }
                return -1;
            }

            int nLossValue = 0;
            int nStartLevel = 0;
            int nRet = -1;

            float slopeLeft = 0, yInterceptLeft = 0, slopeRight = 0, yInterceptRight = 0;

            if (nNearLeft != 0)
            {
                if (nNearRight != 0)
                {
                    // Right sizing check and correction
                    if (nFarRight <= nNearRight)
                       nFarRight = nNearRight = nBackScatterPoint;

                    // An empty right window first collapses both right markers onto the end point,
                    // so ComputeLoss then uses the end sample as the right level.
                    nRet = ComputeLoss(TraceData, nEventStart, nBackScatterPoint,
                                nFarLeft, nNearLeft, nNearRight, nFarRight, // nLSALeftStart, nLSALeftEnd, nLSARightStart, nLSARightEnd,
                                LossMethods.SingleEvent,
                                out nStartLevel,
                                out nLossValue);

                    // A probable end beyond 60% of the limit point turns the event into the End,
                    // with code E.
                    if(nRet == 3 && nEventStart > LONG_TAIL_FRACTION * mnLimitPoint)
                    {
                       eEventType = EventTypes.End;
                       sEventCode = "E";
                    }
                }
                else
                {
                    // Only a left window: an inverted window collapses onto the start; otherwise
                    // the fitted line's value at the start replaces the start sample when the fit
                    // returns 0.
                    nStartLevel = TraceData[nEventStart];

                    // Right sizing check and correction
                    if (nNearLeft <= nFarLeft)
                        nFarLeft = nNearLeft = nEventStart;
                    else if (MathEx.LeastSquaresFit(TraceData, nFarLeft, nNearLeft, ref slopeLeft, ref yInterceptLeft) == 0)
                        nStartLevel = (int)(slopeLeft * nEventStart + yInterceptLeft);
                }
            }
            else if (nNearRight == 0)
            {
                // This is first event; don't bother with least squares
                nStartLevel = TraceData[nBackScatterPoint + 1];
            }
            else
            {
                // Only a right window: the right line's value at the start replaces the start
                // sample when the fit returns 0.
                nStartLevel = TraceData[nEventStart];

                // Left sizing check and correction 
                if (nFarRight <= nNearRight)
                    nFarRight = nNearRight = nBackScatterPoint;
                else if (MathEx.LeastSquaresFit(TraceData, nNearRight, nFarRight, ref slopeRight, ref yInterceptRight) == 0)
                    nStartLevel = (int)(slopeRight * nEventStart + yInterceptRight);

            }
            double dReflectance = 2;	// 2 so Events can be added to Non-Reflective Section

            if(bMeasureReflectance)
            {
                TraceDistance start = new TraceDistance(mTrace);
                TraceDistance end = new TraceDistance(mTrace);
                start.Points = nEventStart;
                end.Points = nBackScatterPoint;
                // Reflectance uses the start level in dB together with the trace's backscatter
                // coefficient, pulse width and range.
                dReflectance = AutoEvents.GetReflectance(TraceData, start, end, nStartLevel / 1000.0, mTrace.BackscatterCoef, mTrace.PulseWidth, mTrace.Range);
            }
            if(mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Add Event - bMeasureReflectance: " + bMeasureReflectance, mnTabLevel++);
                mFileLogger.WriteLine("nStartLevel: " + (nStartLevel / 1000.0), mnTabLevel);
                mFileLogger.WriteLine("nRetVal:     " + nRet, mnTabLevel);
            }
            // The placeholder 2 counts as non-reflective here, so an unmeasured event whose loss
            // computation came back invalid is dropped; Start events are kept regardless.
            if ((nRet == 1) && ( ((dReflectance >= 0) || (dReflectance < mTrace.ReflThreshold)) && (eEventType != EventTypes.Start))) 
            {
                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Not Adding event - slopes are wrong", mnTabLevel);
                    mFileLogger.WriteLine("nRet (" + nRet + ") == 1", mnTabLevel);
                    mFileLogger.WriteLine("&& dReflectance (" + dReflectance + ") >= 0 || < mTrace.ReflThreshold (" + mTrace.ReflThreshold + ")", mnTabLevel);
                    mFileLogger.WriteLine("&& eEventType (" + eEventType + ") != " + EventTypes.Start, mnTabLevel);
                    mFileLogger.WriteLine("Done AddEvent - count: " + mTrace.Events.Count, --mnTabLevel);
                }
                return -1;
            }
            CEvent oEvent = new CEvent(mTrace);
            oEvent.Loss = nLossValue / 1000.0;
            oEvent.Type =  eEventType;
            oEvent.Level = nStartLevel / 1000.0;
            oEvent.Location.Points = (int)nEventStart;
            oEvent.EndLocation.Points = (int)nBackScatterPoint;
            oEvent.Reflectance = bMeasureReflectance ? dReflectance : 0;
            oEvent.SoftwareCreated = true;
            oEvent.UserEdited = false;
            oEvent.LossMeasurementTech = LossMethodTechnique.LSA;

            if (nNearLeft != 0)
            {
                // Markers 0 and 1 carry the left window, 2 and 3 the right window, and 4 the
                // reflectance point.
                oEvent.Markers[0].Location.Points = (int)nFarLeft;
                oEvent.Markers[1].Location.Points = (int)nNearLeft;
            }
            if (nNearRight != 0)
            {
                oEvent.Markers[2].Location.Points = (int)nNearRight;
                oEvent.Markers[3].Location.Points = (int)nFarRight;
            }
            if (bMeasureReflectance)
            {
                oEvent.Markers[4].Location.Points = nEventStart;
            }

            oEvent.Comment = sComment;
            
            int retVal = -1;
            // Loss and Level are already in dB here, after the divisions by 1000 above.
            if(oEvent.Loss > -5 && oEvent.Level < 65) retVal = mTrace.Events.Add(oEvent);
            if(mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine((retVal != -1 ? "Added event: " : "Did Not Add event (Loss <= -5 or Level >= 65): ") 
                                        + oEvent.Location.ToString() + " " + oEvent.Location.DistanceUnitsAbbrev + " Index: " + nEventStart, mnTabLevel);
                mFileLogger.WriteLine((retVal != -1) + " => oEvent.Loss (" + oEvent.Loss.ToString() + ") > -5 && oEvent.Level (" + oEvent.Level.ToString() + ") < 65", mnTabLevel);
                mFileLogger.WriteLine("Done AddEvent - count: " + mTrace.Events.Count, --mnTabLevel);
            }
            return retVal;
        }

        /// <summary>
        /// Measures an event's loss as the gap between a line fitted before it and one fitted after
        /// it. For SingleEvent both lines are evaluated at the event start; MultipleEvents
        /// evaluates the right line at the end point. Lines steeper than a wavelength-based
        /// threshold, or with negative slope, which the log calls upward, are replaced by the
        /// nearest window sample. A start level of 12000 and a right level of 12350 give a loss of
        /// 350, which AddEvent shows as 0.35 dB.
        /// </summary>
        private int ComputeLoss( int[] TraceData,
                                  int EventStartPoint,
                                  int EventEndPoint,
                                  int FarLeftLSAPoint,
                                  int NearLeftLSAPoint,
                                  int NearRightLSAPoint,
                                  int FarRightLSAPoint,
                                  LossMethods eLossMethod,
                                  out int EventStartLevel,
                                  out int EventLoss)
        {
            const float LEFT_UPSLOPE_THRESH = 0.6f;
            const float LEFT_VERY_STEEP_MULT = 3f;
            const float RIGHT_UPSLOPE_THRESH = 0.8f;
            const float RIGHT_VERY_STEEP_MULT = 20f;

            float fLeftSlope = 0.0f;
            float fRightSlope = 0.0f;
            // Defaults before any fit: the start sample and the end sample.
            EventStartLevel = TraceData[EventStartPoint];
            float fLeftIntercept = 0, fRightIntercept = 0;
            int nRightLevel = TraceData[EventEndPoint];

            if(mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("ComputeLoss for current event - " + eLossMethod.ToString(), mnTabLevel);
                mnTabLevel++;
                mFileLogger.WriteLine("Event Start Point:    " + FormatStr(EventStartPoint), mnTabLevel);
                mFileLogger.WriteLine("Event End Point:      " + FormatStr(EventEndPoint), mnTabLevel);
                mFileLogger.WriteLine("Event Start Location: " + LocStr(EventStartPoint), mnTabLevel);
                mFileLogger.WriteLine("Event End Location:   " + LocStr(EventEndPoint), mnTabLevel);
                mFileLogger.WriteLine("Event Start Level:    " + DbStr(EventStartLevel), mnTabLevel);
                mFileLogger.WriteLine("Event End Level:      " + DbStr(nRightLevel), mnTabLevel);
                mFileLogger.WriteLine("2 Point Loss:         " + DbStr(nRightLevel - EventStartLevel), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Determining Event Start and End Levels", mnTabLevel);
            }
            string str;
            switch (eLossMethod)
            {
                case LossMethods.MultipleEvents:
                case LossMethods.SingleEvent:
                    // A left fit returning 0 replaces the start level with the line's value at the
                    // start.
                    if(MathEx.LeastSquaresFit(TraceData, FarLeftLSAPoint, NearLeftLSAPoint, ref fLeftSlope, ref fLeftIntercept) == 0)
                    {
                        EventStartLevel = (int)(EventStartPoint * fLeftSlope + fLeftIntercept);
                        if(mnLogLevel > 0)
                        {
                            str = string.Format("EventStartLevel ({0}) = EventStartPoint ({1}) * fLeftSlope ({2}) + fLeftIntercept ({3})", 
                                        EventStartLevel, EventStartPoint, fLeftSlope, fLeftIntercept);
                            mFileLogger.WriteLine(str, mnTabLevel);

                            str = string.Format("LeastSquares (Left) FL={0} NL={1} Slope={2} Int={3} Lev={4}", FarLeftLSAPoint, 
                                                NearLeftLSAPoint, fLeftSlope, fLeftIntercept, EventStartLevel);
                            mFileLogger.WriteLine(str, mnTabLevel);  
                        }
                    }

                    // The right fit runs only when the window has length; otherwise the end sample
                    // stays as the right level.
                    if (FarRightLSAPoint > NearRightLSAPoint 
                        && MathEx.LeastSquaresFit(TraceData, NearRightLSAPoint, FarRightLSAPoint, ref fRightSlope, ref fRightIntercept) == 0)
                    {
                        if (eLossMethod == LossMethods.SingleEvent) 
                            nRightLevel = (int)(EventStartPoint * fRightSlope + fRightIntercept);
                        else
                            nRightLevel = (int)(EventEndPoint * fRightSlope + fRightIntercept);
                        if(mnLogLevel > 0)
                        {
                            bool start = eLossMethod == LossMethods.SingleEvent;
                            str = string.Format("nRightLevel ({0}) = {1} ({2}) * fRightSlope ({3}) + fRightIntercept ({4})",
                                                nRightLevel, start ? "EventStartPoint" : "EventEndPoint", 
                                                start ? EventStartPoint : EventEndPoint,
                                                fRightSlope, fRightIntercept);
                            mFileLogger.WriteLine(str, mnTabLevel);
                            str = string.Format("LeastSquares (Right) NR={0} FR={1} Slope={2} Int={3} Lev={4}", 
                                                NearRightLSAPoint, FarRightLSAPoint, fRightSlope, fRightIntercept, nRightLevel);
                            mFileLogger.WriteLine(str, mnTabLevel);                              
                        }
                    }
                    break;

                case LossMethods.TwoPoint:
                    break;
            }

            // Slope threshold scaled by point spacing and wavelength: 20 km over 20000 points is
            // 0.001 km per point, giving 4, and at 1550 that becomes 4 * 0.2 = 0.8.
            float kmPerPoint = mTrace.Range.GetInUnits(DistanceUnitTypes.Kilometers) / mTrace.DataPointCount;
            float Thresh = 1000f * kmPerPoint * 4f;

            switch(mTrace.Wavelength)
            {
                case 850 : Thresh *= 3; break;
                case 1300: Thresh *= 0.5F; break;
                case 1310 : Thresh *= 0.33F; break; 
                case 1490: Thresh *= 0.25F; break;
                case 1550: Thresh *= 0.2F; break;
                case 1625: Thresh *= 0.2F; break;
                default: Thresh *= 0.3F; break;
            }

            if (mnLogLevel > 1)
            {
                mFileLogger.WriteLine("LSA Line Checks",mnTabLevel);
                mnTabLevel++;

                int nNumOfPoints = NearLeftLSAPoint - FarLeftLSAPoint;
                str = string.Format("Left LSA ({0}):  Far Left = {1} pts, Near Left = {2} pts, Slope = {3}, Length = {4} pts", nNumOfPoints < 20 ? "short" : "long", 
                                    FarLeftLSAPoint, NearLeftLSAPoint, fLeftSlope, nNumOfPoints);
                mFileLogger.WriteLine(str, mnTabLevel);

                nNumOfPoints = FarRightLSAPoint - NearRightLSAPoint;
                str = string.Format("Right LSA ({0}): Near Right = {1} pts, Far Right = {2} pts, Slope = {3}, Length = {4} pts", nNumOfPoints < 20 ? "short" : "long", 
                                    NearRightLSAPoint, FarRightLSAPoint, fRightSlope, nNumOfPoints);
                mFileLogger.WriteLine(str, mnTabLevel);
            }

            ComputeLossReturns retVal = ComputeLossReturns.Ok;
            // A left slope below -0.6 switches to the near-left sample; a window of 20 points or
            // more also sets Invalid.
            if(fLeftSlope < -LEFT_UPSLOPE_THRESH)
            {
                int oldStartLevel = EventStartLevel;
                if (NearLeftLSAPoint - FarLeftLSAPoint >= 20) retVal |= ComputeLossReturns.Invalid;
                EventStartLevel = TraceData[NearLeftLSAPoint];
                retVal |= ComputeLossReturns.ChangedLeftTwoPoint;
                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Left LSA is upward sloping.", mnTabLevel);
                    mnTabLevel++;
                    int LSALength = NearLeftLSAPoint - FarLeftLSAPoint;
                    
                    str = string.Format("fLeftSlope ({0}) < Left Up Slope Thresh ({1}) at index: {2}", fLeftSlope, 
                                                -LEFT_UPSLOPE_THRESH, FormatStr(EventStartPoint));
                    mFileLogger.WriteLine(str, mnTabLevel);

                    str = string.Format("-> Converting to Two Point - Changing EventStartLevel ({0}) to {1}", oldStartLevel, EventStartLevel);
                    mFileLogger.WriteLine(str, mnTabLevel);
                    mFileLogger.WriteLine("retVal: " + retVal.ToString(), mnTabLevel);
                    mnTabLevel--;
                }
            }
            else if (Math.Abs(fLeftSlope) > Thresh)
            {
                // A steep left line also switches to the near-left sample; it is Invalid only when
                // over three times the threshold on a window of 20 points or more.
                int oldStartLevel = EventStartLevel;
                EventStartLevel = TraceData[NearLeftLSAPoint];
                retVal |= ComputeLossReturns.ChangedLeftTwoPoint;
                if(Math.Abs(fLeftSlope) > Thresh * LEFT_VERY_STEEP_MULT && NearLeftLSAPoint - FarLeftLSAPoint >= 20)
                {
                    retVal |= ComputeLossReturns.Invalid;
                }
                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine();
                    bool valid = (retVal & ComputeLossReturns.Invalid) == ComputeLossReturns.Invalid;
                    if(valid)
                    {
                        mFileLogger.WriteLine("Left LSA line is long enough but very steep.", mnTabLevel);
                        mnTabLevel++;
                        str = string.Format("abs(fLeftSlope) ({0}) > fThresh * LEFT_VERY_STEEP_MULT  ({1})", System.Math.Abs(fLeftSlope), (float)(Thresh * LEFT_VERY_STEEP_MULT));
                        mFileLogger.WriteLine(str, mnTabLevel);
                    }
                    else
                    {
                        mFileLogger.WriteLine("Left LSA line is steep.", mnTabLevel);
                        mnTabLevel++;
                        str = string.Format("abs(fLeftSlope) ({0}) > fThresh ({1})", System.Math.Abs(fLeftSlope), Thresh);
                        mFileLogger.WriteLine(str, mnTabLevel);
                    }
                    str = string.Format("-> Converting to Two Point - changing EventStartLevel ({0}) to {1}", oldStartLevel, EventStartLevel);
                    mFileLogger.WriteLine(str, mnTabLevel);
                    mFileLogger.WriteLine("retVal: " + retVal.ToString(), mnTabLevel);
                    mnTabLevel--;
                }
            }
            float fTempSlopeValue = Math.Abs(fRightSlope);
            // The right side uses -0.8 for its negative-slope test and flags RightLSAInvalid on
            // windows of 20 points or more.
            if(fRightSlope < -RIGHT_UPSLOPE_THRESH)
            {
                int oldRightLevel = nRightLevel;
                if(FarRightLSAPoint - NearRightLSAPoint >= 20) retVal |= ComputeLossReturns.RightLSAInvalid;
                nRightLevel = TraceData[NearRightLSAPoint];
                retVal |= ComputeLossReturns.ChangedRightTwoPoint;
                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Right LSA is upward sloping.", mnTabLevel);
                    mnTabLevel++;
                    int LSALength = FarRightLSAPoint - NearRightLSAPoint;
                    str = string.Format("fRightSlope ({0}) < Right Up Slope Thresh ({1}) at index: {2}",
                                                fRightSlope, -RIGHT_UPSLOPE_THRESH, FormatStr(EventStartPoint));
                    mFileLogger.WriteLine(str, mnTabLevel);
                    str = string.Format("-> Converting to Two Point - Changing nRightLevel ({0}) to {1}", oldRightLevel, nRightLevel);
                    mFileLogger.WriteLine(str, mnTabLevel);
                    mFileLogger.WriteLine("retVal: " + retVal.ToString(), mnTabLevel);
                    mnTabLevel--;
                }
            }
            else if (fTempSlopeValue > Thresh)
            {
                int oldRightLevel = nRightLevel;
                nRightLevel = TraceData[NearRightLSAPoint];
                retVal |= ComputeLossReturns.ChangedRightTwoPoint;

                // An extreme right slope on a long window, or one above 1 and more than 25 times
                // the left slope on a long window, sets the right level equal to the start level,
                // giving zero loss and ProbableEnd.
                if (fTempSlopeValue > Thresh * RIGHT_VERY_STEEP_MULT)
                {
                    if( FarRightLSAPoint - NearRightLSAPoint >= 20)
                    {
                        nRightLevel = EventStartLevel;
                        retVal |= ComputeLossReturns.ProbableEnd;
                    }
                }
                else if(fTempSlopeValue > 1.0 && fTempSlopeValue > Math.Abs(fLeftSlope) * 25 && FarRightLSAPoint - NearRightLSAPoint >= 20)
                {
                    nRightLevel = EventStartLevel;
                    retVal |= ComputeLossReturns.ProbableEnd;
                }

                if(mnLogLevel > 0)
                {
                    mFileLogger.WriteLine();
                    if(fTempSlopeValue > 1.0 && fTempSlopeValue > Math.Abs(fLeftSlope) * 25 && FarRightLSAPoint - NearRightLSAPoint >= 20)
                    {
                        mFileLogger.WriteLine("Right LSA slope is very different than Left LSA slope; Probable End", mnTabLevel);
                        mnTabLevel++;
                        str = string.Format("abs(fRightSlope) ({0}) > abs(LeftSlope) * {1} ({2} * {3} = {4})", Math.Abs(fRightSlope), 
                                 25, Math.Abs(fLeftSlope), 25, Math.Abs(fLeftSlope) * 25);
                        mFileLogger.WriteLine(str, mnTabLevel);
                    }
                    else if((retVal & ComputeLossReturns.ProbableEnd) == ComputeLossReturns.ProbableEnd)
                    {
                        mFileLogger.WriteLine("Right LSA line is long enough but very steep; Probable End", mnTabLevel);
                        mnTabLevel++;
                        str = string.Format("abs(fRightSlope) ({0}) > fThresh * RIGHT_VERY_STEEP_MULT ({1})", Math.Abs(fRightSlope), Thresh * RIGHT_VERY_STEEP_MULT);
                        mFileLogger.WriteLine(str, mnTabLevel);
                    }
                    else
                    {
                        mFileLogger.WriteLine("Right LSA line is steep.", mnTabLevel);
                        mnTabLevel++;
                        str = string.Format("abs(fRightSlope) ({0}) > fThresh ({1})", Math.Abs(fRightSlope), Thresh);
                        mFileLogger.WriteLine(str, mnTabLevel);
                    }
                    str = string.Format("-> Converting to Two Point - changing nRightLevel ({0}) to {1}", oldRightLevel, nRightLevel);
                    mFileLogger.WriteLine(str, mnTabLevel);
                    mFileLogger.WriteLine("retVal: " + retVal.ToString(), mnTabLevel);
                    mnTabLevel--;
                }
            }
            // Loss is the right level minus the start level, in thousandths of a dB.
            EventLoss = nRightLevel - EventStartLevel;
            if (mnLogLevel > 0)
            {
                mnTabLevel--;
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Event Start Level:    " + DbStr(EventStartLevel), mnTabLevel);
                mFileLogger.WriteLine("Event End Level:      " + DbStr(nRightLevel), mnTabLevel);
                mFileLogger.WriteLine("Event Loss:           " + DbStr(EventLoss), mnTabLevel);
                mFileLogger.WriteLine("Done ComputeLoss - return value: " + retVal.ToString(),--mnTabLevel);
            }
            if((retVal & ComputeLossReturns.ProbableEnd) == ComputeLossReturns.ProbableEnd) return 3;
            if((retVal & (ComputeLossReturns.Invalid | ComputeLossReturns.RightLSAInvalid)) != 0) return 1;
            if((retVal & (ComputeLossReturns.ChangedLeftTwoPoint | ComputeLossReturns.ChangedRightTwoPoint)) != 0) return 2;
            return 0;
        }

        /// <summary>
        /// Checks the link end and fiber ID against the events when trace.TR is set, then stores
        /// the fiber ID, 0 meaning none. Type1 needs the last two events in the reflectance band.
        /// Type3 truncates the list at the last band event and makes it the End, removes events
        /// between the previous band event and it, and adds a Link End the lead-in length before
        /// that previous event. A Link End found before the Link Start voids the ID and loses its
        /// label.
        /// </summary>
        private void ValidateFiberIDEvents(CTrace trace, int[] TraceData)
        {
            int nFiberID = 0;
            trace.FiberID = nFiberID;
            // No trace.TR setting leaves the fiber ID at 0.
            if (trace.TR == null) return;
            int nFirstTREvent;
            TraceDistance startDist;
            TraceDistance traceEventDistThreshold;

            switch (trace.TR.Type)
            {
                case TRTypes.Type1:
                    if (trace.Events.Count >= 2 && trace.Events[trace.Events.Count - 1].Reflectance < 0
                        && trace.Events[trace.Events.Count - 1].Reflectance >= TR_REFL_THRESH
                        && trace.Events[trace.Events.Count - 2].Reflectance < 0
                        && trace.Events[trace.Events.Count - 2].Reflectance >= TR_REFL_THRESH)
                    {
                        nFiberID = FindFiberID(trace);
                    }
                    break;
                case TRTypes.Type3:
                    if (trace.Events.Count >= 2)
                    {
                        nFirstTREvent = -1;

                        // Remove any events after last TR event.
                        // Remark the former Last Event to an End Event
                        for (int i = trace.Events.Count - 1; i >= 0; i--)
                        {
                            if (trace.Events[i].Reflectance < 0 && trace.Events[i].Reflectance >= TR_REFL_THRESH)
                            {
                                if(mnLogLevel > 0) mFileLogger.WriteLine("Last reflective event found at " + i + ". Deleting subsequent events.", 2);
                                for (int j = trace.Events.Count - 1; j > i; j--)
                                {
                                    trace.Events.RemoveAt(j);
                                }
                                // The new End keeps no loss and no right window markers.
                                trace.Events[i].Type = EventTypes.End;
                                trace.Events[i].Loss = 0;
                                trace.Events[i].Markers[2].Location.RawMillimeters = 0;
                                trace.Events[i].Markers[3].Location.RawMillimeters = 0;
                                if(mnLogLevel > 0) mFileLogger.WriteLine("Remarked End event: " + trace.Events[i].ToString(), 2);
                                break;
                            }
                        }

                        //  Find FiberID Valid flag for link
                        for (int i = trace.Events.Count - 2; i >= 0; i--)
                        {
                            if (trace.Events[i].Reflectance < 0 && trace.Events[i].Reflectance >= TR_REFL_THRESH)
                            {
                                nFirstTREvent = i;
                                break;
                            }
                        }

                        if (nFirstTREvent == -1)
                        {
                            if (mnLogLevel > 0) mFileLogger.WriteLine("TR Box not found. Must have two reflective events at the end.", 1);
                        }
                        else
                        {
                            // Removes everything strictly between the two band events; i-- stays
                            // on the same index as the list shrinks.
                            for (int i = nFirstTREvent + 1; i < trace.Events.Count - 1; i++) 
                            {
                                if (mnLogLevel > 0) mFileLogger.WriteLine("Removing event between TR events (" + i + "): " + trace.Events[i].ToString(), 2);
                                trace.Events.RemoveAt(i);
                                i--;
                            }
                            nFiberID = FindFiberID(trace);
                            if(nFiberID != 0)
                            {
                                // The link end is placed the lead-in length before the first band
                                // event and matched within one pulse width.
                                startDist = new TraceDistance(trace, trace.Events[nFirstTREvent].Location.RawMillimeters - trace.TR.LeadInLength.RawMillimeters);
                                traceEventDistThreshold = new TraceDistance(trace);
                                traceEventDistThreshold.Points = mnPulseWidthInPoints;
                                MatchOrAddEvent(TraceData, trace.Events, startDist, traceEventDistThreshold, "Link End");
                            }
                        }
                    } else if (mnLogLevel > 0)
                        mFileLogger.WriteLine("TR Box not found. Not enough events. Must have at least 2.", 1);
                    break;
                case TRTypes.Type4:
                    break;
            }
            
            int linkStart = -1;
            int linkEnd = -1;
            // Found by substring, so the last event mentioning each label wins.
            for(int ii = 0; ii < trace.Events.Count; ii++)
            {
                if(trace.Events[ii].Comment.IndexOf("Link Start") >= 0)
                    linkStart = ii;
                if(trace.Events[ii].Comment.IndexOf("Link End") >= 0)
                    linkEnd = ii;
            }
            if(linkStart != -1 && linkEnd != -1 && linkEnd < linkStart)
            {
                nFiberID = 0;
                trace.Events[linkEnd].Comment = trace.Events[linkEnd].Comment.Replace("Link End", string.Empty);
                if (mnLogLevel > 0) mFileLogger.WriteLine("Link End Event (" + linkEnd + ") before start (" + linkStart + "). Fiber ID Invalid.", 2);
            }
            trace.FiberID = nFiberID;
        }

        /// <summary>
        /// Counts fibers from the distance between two reflective events, in miles: the distance
        /// less (first fiber length - interval), rounded to the nearest whole number of intervals.
        /// Interval 0.1, first fiber 0.3 and a distance of 0.57 give 0.37, then (0.37 + 0.05) / 0.1
        /// = 4.2, so 4. Results outside 1 to FiberCount become 0. Type3 and Type4 measure from the
        /// latest band event before the last event; other types use the last two events.
        /// </summary>
        private int FindFiberID(CTrace trace)
        {
            int nFiberID = 0;
            float fiberIntervalDist;
            if (trace.TR != null)
            {
                switch (trace.TR.Type)
                {
                    case TRTypes.Type4:
                    case TRTypes.Type3:
                        if (trace.Events.Count < 2) return nFiberID;
                        int nIndex = -1;
                        for (int i = trace.Events.Count - 2; i >= 0; i--) 
                        {   // Find reflective even before last event
                            if (trace.Events[i].Reflectance < 0 && trace.Events[i].Reflectance >= TR_REFL_THRESH)
                            {
                                nIndex = i;
                                break;
                            }
                        }
                        if (nIndex == -1) return nFiberID;

                        fiberIntervalDist = trace.Events[trace.Events.Count - 1].Location.GetInUnits(DistanceUnitTypes.Miles)
                                            - trace.Events[nIndex].Location.GetInUnits(DistanceUnitTypes.Miles)
                                            - (trace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Miles)
                                            - trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Miles));

                        nFiberID = (int)((fiberIntervalDist
                                        + trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Miles) / 2)
                                        / trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Miles));
                        if(nFiberID <= 0 || nFiberID > trace.TR.FiberCount) nFiberID = 0;

                        return nFiberID;
                }
                // TR Types 1, 5, 6
                if(trace.Events.Count >= 2)
                {
                    fiberIntervalDist = trace.Events[trace.Events.Count - 1].Location.GetInUnits(DistanceUnitTypes.Miles)
                                    - trace.Events[trace.Events.Count - 2].Location.GetInUnits(DistanceUnitTypes.Miles)
                                    - (trace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Miles)
                                    - trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Miles));
                    nFiberID = (int)((fiberIntervalDist
                                    + trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Miles) / 2)
                                    / trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Miles));
                    if(nFiberID <= 0 || nFiberID > trace.TR.FiberCount) nFiberID = 0;
                }            
            }
            return nFiberID;
        }

        /// <summary>
        /// Level difference, trace2 minus trace1, at point dataPtIdx. The point becomes meters in
        /// each trace and then that trace's index carried times 1000. A scaled index of 12345 reads
        /// samples 12 and 13 and interpolates 345/1000 of the way. Returns 0 when either trace is
        /// empty and 55000 when the index falls outside either array.
        /// </summary>
        public int FindLoss(CTrace trace1, CTrace trace2, int dataPtIdx)
        {
            if(trace1.DataPointCount <= 0 || trace2.DataPointCount <= 0) return 0;
            
            // Use extra value in scale to easily do interpolation without going off end of array
            ushort[] trace1Data = trace1.GetDataPointArray();
            ushort[] trace2Data = trace2.GetDataPointArray();
            int maxIndex1 = trace1Data.Length - 1;
            int maxIndex2 = trace2Data.Length - 1;

            // Scale is points per Kilometer
            float scale1 = 1000.0f * maxIndex1 / trace1.Range.GetInUnits(DistanceUnitTypes.Meters);
            float scale2 = 1000.0f * maxIndex2 / trace2.Range.GetInUnits(DistanceUnitTypes.Meters);
            TraceDistance pos1 = new TraceDistance(trace1);
            TraceDistance pos2 = new TraceDistance(trace2);
            pos1.Points = dataPtIdx;
            pos2.Points = dataPtIdx;

            // Convert to range index
            int scaleIdx1 = (int)(pos1.GetInUnits(DistanceUnitTypes.Meters) * scale1);
            int scaleIdx2 = (int)(pos2.GetInUnits(DistanceUnitTypes.Meters) * scale2);
           
            // Convert to index into data
            int idx1 =  scaleIdx1 / THRESH_Falling;
            int idx2 =  scaleIdx2 / THRESH_Falling;
           
            if(idx1 >= 0 && idx1 < maxIndex1 && idx2 >= 0 && idx2 < maxIndex2)
            {
                int level1 = trace1Data[idx1] + (trace1Data[idx1 + 1] - trace1Data[idx1]) * (scaleIdx1 - idx1 * THRESH_Falling) / THRESH_Falling;
                int level2 = trace2Data[idx2] + (trace2Data[idx2 + 1] - trace2Data[idx2]) * (scaleIdx2 - idx2 * THRESH_Falling) / THRESH_Falling;
             
                return level2 - level1;
            }
            return 55000;
        }

        /// <summary>
        /// Prepares instance state for analysis. It copies the samples and sets the trace's noise
        /// floor, mnLowestData, the pulse width in points (raised to minPWiP, or throwing when
        /// asked) and mnLimitPoint from the front panel offset, then optionally cleans dropouts up
        /// to the limit. Returns the limit as a distance; an empty trace returns a default distance
        /// and leaves the state unset.
        /// </summary>
        public TraceDistance FindEnd(int minPWiP, bool throwExc, bool cleanDropouts)
        {
            int nCount = mTrace.DataPointCount;
            TraceDistance endDist = new TraceDistance(mTrace);

            if (nCount == 0) return endDist;

            mTraceData = new int[nCount];
            mTrace.GetDataPointArray().CopyTo(mTraceData, 0);
            // CalcNoiseFloor also writes the value to the trace.
            mTrace.NoiseFloorLevel = CalcNoiseFloor(mTraceData);
            mnLowestData = GenericValue<int, GenericInt>.FindMax(mTraceData, MIN_NOISE_FLOOR, 0, mTraceData.Length - 1);  
            mnLowestData = (int)((float)mnLowestData * .95); //Slight offset to account for granularity of the data during the lateral noise floor slope

            mnPulseWidthInPoints = CalcPulseWidthInPoints(mTrace);
            if(mnPulseWidthInPoints < minPWiP)
            {
                mnPulseWidthInPoints = minPWiP;
                if(throwExc) throw new ApplicationException(PW_TOO_SHORT_MESSAGE + mTrace.Filename);
            }

            int nFrontPanelOffset = mTrace.FrontPanelOffset.Points;
            // The scan starts at the front panel offset, so nothing before it can set the limit.
            mnLimitPoint = EstablishScanNoiseLimit(mTraceData, nFrontPanelOffset, mnLowestData);
            endDist.Points = mnLimitPoint;

            // Dropout cleaning runs only up to the limit and only on the copy.
            if(cleanDropouts) CleanDropouts(mTraceData, nFrontPanelOffset, mnLimitPoint, mnLowestData);
            return endDist;
        }

        /// <summary>
        /// Returns true when the level at endIdx exceeds the level at startIdx by more than 750,
        /// that is 0.75 dB; FindEndOfSaturation stops at the first such point.
        /// </summary>
        private bool CheckValue(int[] tData, int startIdx, int endIdx)
        {
            int diff = tData[endIdx] - tData[startIdx];
            bool bEnd1 = diff > 750;
            if(bEnd1) return true;

            float m = 0, b = 0;
            int ret = MathEx.LeastSquaresFit(tData, startIdx, endIdx, ref m, ref b);
            bool bEnd2 = ret == 0 && m >= .14f;
            if(bEnd2) if(bEnd1) return true;

            return false;
        }

        /// <summary>
        /// Smooths the samples with a 20-point average, takes a 4-point derivative and finds the
        /// first point whose derivative is at least 1. From there it returns the first point whose
        /// level is more than 0.75 dB above that point's level, or -1 when none is. A level of
        /// 15000 at the first sloped point and 15751 at index 300 returns 300. usedAltMethod is
        /// always true on return.
        /// </summary>
        private int FindEndOfSaturation(out bool usedAltMethod)
        {
            // In 1550 nanometer traces, it's very possible to see no events 
            // in the first 125 meters on long pulsewidth.
            int sosThresh = mTrace.Wavelength == 1550 ? 9 : 25;

            usedAltMethod = false;
            mnPulseWidthInPoints = CalcPulseWidthInPoints(mTrace);
            int nCount = mTrace.DataPointCount;

            int[] tData = new int[nCount];
            int[] tScaledAbsSlope = new int[nCount];
            int[] tAbsSlope = new int[nCount];
            
            mTrace.GetDataPointArray().CopyTo(tData, 0);
            
            // The smoothed copy feeds the derivative.
            LowPassFilter(tData, tScaledAbsSlope, 0, nCount - 1, 20);
            BlockDerivative(tScaledAbsSlope, tAbsSlope, 0, nCount - 1, 4);

            // Determine location where the derivative first reaches the minimum slope
            int minSlope = 1;
            int minSlopeIDx = 0;
            int i;
            // First point where the smoothed level changes by at least 1 over 4 points; the
            // saturation scan starts there.
            for(i = 0; i < nCount; i++)
            {
                if(tAbsSlope[i] >= minSlope)
                {
                    minSlopeIDx = i;
                    break;
                }
            }
            
            if(mnLogLevel > 1)
            {
                DumpPoints("EndOfSat1.csv", "Data", tData, "LowPass", tScaledAbsSlope, "TraceDx", tAbsSlope);
            }

            int pw2 = mnPulseWidthInPoints * 2;

            int cnt = 0;
            int EOSpoint = -1;
            bool bFoundEOS = false;
            int maxCnt = 0;
            int maxRangeValue = sosThresh;
            int rangeIncreases = 0;

            int endSaturationIndex = bFoundEOS ? EOSpoint : -1;
            usedAltMethod = !bFoundEOS;
            int alternateEOS = endSaturationIndex;   // this is the alternate method

            int evtThresh = 4;
            int maxValue = 20;
            int minValue = 3;
            int consecutiveNumbers = 3;
            int consecutiveCount = 0;
            int startIdx = 0;
            int minimum = int.MaxValue;
            int minPtr = 0;

            if(!bFoundEOS)
            {
                for(int ii = 0; ii < nCount; ii++)
                {
                    if(tData[ii] <= minimum)
                    {
                        minimum = tData[ii];
                        minPtr = ii + 1;
                    }
                }

                // A little bit of sanity here since we'll want to use the first occurrance.
                int smllIDx = 0;
                GenericValue<int, GenericInt>.FindMin(tData, int.MaxValue, 0, nCount, ref smllIDx);
                if(minPtr != smllIDx) smllIDx = minPtr;

                evtThresh = 4;
                consecutiveCount = 0;
                consecutiveNumbers = 3;
                startIdx = minSlopeIDx;

                // Each point from the first sloped one is tested with CheckValue, and the first
                // success ends the scan.
                for(i = startIdx; i < nCount; i++)
                {
                    int data = tAbsSlope[i];
                    if(CheckValue(tData, minSlopeIDx, i))
                    {
                        alternateEOS = i;
                        break;
                    }
                    if(data < maxValue && data > minValue && data != evtThresh)
                    {
                        evtThresh = data;
                        consecutiveCount = 0;
                    }
                    if(data == evtThresh) consecutiveCount++;
                    else consecutiveCount = 0;
                }
            }

            if (mnLogLevel > 0)
            {
                int tabLevel = 2;
                // Logging here forces level 2 into its own file, and CloseLogger then turns
                // logging off for the rest of this instance.
                SetupLogging("EndOfSat.csv", 2, true);

                mFileLogger.WriteLine("SOS Point:                  " + FormatStr(minSlopeIDx), tabLevel);
                mFileLogger.WriteLine("SOS Location:               " + LocStr(minSlopeIDx), tabLevel);
                mFileLogger.WriteLine("End of Saturation found:    " + bFoundEOS.ToString(), 1);
                mFileLogger.WriteLine("Initial EOS point:          " + FormatStr(endSaturationIndex), tabLevel);
                mFileLogger.WriteLine("Initial EOS Location:       " + LocStr(endSaturationIndex), tabLevel);
                mFileLogger.WriteLine("EOS point:                  " + FormatStr(alternateEOS), tabLevel);
                mFileLogger.WriteLine("EOS Location:               " + LocStr(alternateEOS), tabLevel);
                mFileLogger.WriteLine("Start Index for new end:    " + FormatStr(startIdx), tabLevel);
                mFileLogger.WriteLine("Start Location for new end: " + LocStr(startIdx), tabLevel);
                mFileLogger.WriteLine("Lowest dB Point for all:    " + FormatStr(minPtr), tabLevel);
                mFileLogger.WriteLine("Lowest dB Location:         " + LocStr(minPtr), tabLevel);
                mFileLogger.WriteLine("Lowest dB Value:            " + DbStr(minimum), tabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("BackScatter consecutive values found:                   " + cnt.ToString(), tabLevel);
                mFileLogger.WriteLine("Maximum number of consecutive BackScatter values found: " + maxCnt.ToString(), tabLevel);
                mFileLogger.WriteLine("Number of increases of Backscatter range values:        " + (rangeIncreases + 1).ToString(), tabLevel);
                mFileLogger.WriteLine("Current Maximum Backscatter range value:                " + maxRangeValue.ToString(), tabLevel);
                mFileLogger.WriteLine("Current Minimum Backscatter range value:                " + 0.ToString(), tabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Using Alternate Method: " + usedAltMethod.ToString(), tabLevel);
                mFileLogger.WriteLine("Maximum Value:          " + maxValue.ToString(), tabLevel);
                mFileLogger.WriteLine("Minimum Value:          " + minValue.ToString(), tabLevel);
                mFileLogger.WriteLine("Consecutive Numbers:    " + consecutiveNumbers.ToString(), tabLevel);
                mFileLogger.WriteLine("Consecutive Count:      " + consecutiveCount.ToString(), tabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Search Value utilized:  " + evtThresh.ToString(), tabLevel);
                mFileLogger.WriteLine();
                tabLevel++;
                mFileLogger.WriteLine("PulseWidth Points:       " + FormatStr(mnPulseWidthInPoints), tabLevel);
                mFileLogger.WriteLine("PulseWidth Points X 2:   " + FormatStr(pw2), tabLevel);
                mFileLogger.WriteLine("PulseWidth Distance:     " + DbStr(mnPulseWidthInPoints), tabLevel);
                mFileLogger.WriteLine("PulseWidth Distance X 2: " + DbStr(pw2), tabLevel);
                mFileLogger.WriteLine();
                if (mnLogLevel > 1)
                {
                    List<KeyValuePair<string, int[]>> logItems = new List<KeyValuePair<string, int[]>>(3);
                    logItems.Add(new KeyValuePair<string, int[]>("Data", tData));
                    logItems.Add(new KeyValuePair<string, int[]>("LowPass", tScaledAbsSlope));
                    logItems.Add(new KeyValuePair<string, int[]>("TraceDx", tAbsSlope));
                    DumpPointsToLogger(logItems);
                }
                CloseLogger("Done Finding End of Saturation");
            }
            return bFoundEOS ? EOSpoint : alternateEOS;
        }

        /// <summary>
        /// Runs the whole analysis on this trace with change notifications suspended until the
        /// finally block. It prepares state through FindEnd with a minimum of 4 points per pulse,
        /// throwing on fewer, then clears the events, scans features, marks the link start and
        /// builds events. Events are trimmed to the link markers, and the end, fiber and event
        /// thresholds are applied. Returns the event count, or 0 for an empty trace.
        /// </summary>
        public int CreateEvents(bool useSlope)
        {
            try
            {
                mTrace.SuspendChangedEvent();
                mbUseSlope = useSlope;
                mnTabLevel = 0;
                SetupLogging("AutoEvents.log", mnLogLevel, true);
                int nCount = mTrace.DataPointCount;
                if (nCount == 0)
                {
                    CloseLogger("No Data Points to process!");
                    return 0;
                }
                mnPulseWidthInPoints = CalcPulseWidthInPoints(mTrace);
                // A user offset shorter than one pulse width only adds a warning; the analysis
                // continues.
                if (mTrace.UserOffset.Points > 0 && mTrace.UserOffset.Points < mnPulseWidthInPoints)
                {
                    Errors.Add("Pulse width is greater than launch cable length. Start of fiber cannot be seen. For best results, use a launch cable > " + LocStr(mnPulseWidthInPoints * 3) + ".");
                }
                FindEnd(4, true, true);

                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Creating Events for Trace: " + mTrace.Filename, mnTabLevel);
                    mnTabLevel++;
                    mFileLogger.WriteLine("FiberType:  " + mTrace.FiberType.ToString().PadLeft(7), mnTabLevel);
                    mFileLogger.WriteLine("Wavelength: " + FormatStr((int)mTrace.Wavelength), mnTabLevel);
                    mFileLogger.WriteLine("Range Pt:   " + FormatStr(mTrace.Range.Points), mnTabLevel);
                    mFileLogger.WriteLine("Range:      " + LocStr(mTrace.Range), mnTabLevel);
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("PulseWidth (ns):        " + FormatStr(mTrace.PulseWidth), mnTabLevel);
                    mFileLogger.WriteLine("PulseWidth:             " + PointStr(mnPulseWidthInPoints), mnTabLevel);
                    mFileLogger.WriteLine("PulseWidth:             " + LocStr(mnPulseWidthInPoints), mnTabLevel);
                    mFileLogger.WriteLine("Number of Points:       " + FormatStr(mTrace.DataPointCount), mnTabLevel);
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Front Panel Offset:     " + PointStr(mTrace.FrontPanelOffset.Points), mnTabLevel);
                    mFileLogger.WriteLine("Front Panel Offset:     " + LocStr(mTrace.FrontPanelOffset), mnTabLevel);
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("UserOffset:             " + PointStr(mTrace.UserOffset.Points), mnTabLevel);
                    mFileLogger.WriteLine("UserOffset:             " + LocStr(mTrace.UserOffset), mnTabLevel);
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Lowest Data:            " + DbStr(mnLowestData), mnTabLevel);
                    mFileLogger.WriteLine("Data Point Spacing:     " + FormatStr((double)(mTrace.Range.InCurrentUnits / mTrace.DataPointCount), 2) 
                                                                    + " " + mTrace.Range.DistanceUnitsAbbrev, mnTabLevel);
                    mFileLogger.WriteLine("Points per " + mTrace.Range.DistanceUnitsAbbrev.PadRight(4) + ":        " 
                                            + PointStr((double)(mTrace.DataPointCount / mTrace.Range.InCurrentUnits), 2), mnTabLevel);
                    mFileLogger.WriteLine("ScanNoiseLimitIndex:    " + PointStr(mnLimitPoint), mnTabLevel);
                    mFileLogger.WriteLine("ScanNoiseLimitIndex:    " + LocStr(mnLimitPoint), mnTabLevel);
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Starting analysis", mnTabLevel);
                    mFileLogger.WriteLine("Clearing all events", mnTabLevel);
                }
                // Events are rebuilt from scratch.
                mTrace.Events.Clear();
                // The scan starts at the front panel offset and may pull mnLimitPoint in.
                FeatureCollection features = FeatureScan(mTraceData, mTrace.FrontPanelOffset.Points, ref mnLimitPoint);

                const int PULSE_WIDTH_PAD_DIST = 5000;
                TraceDistance traceEventDistThreshold = new TraceDistance(mTrace, PULSE_WIDTH_PAD_DIST);
                // Features before the link start are set to None, so ProcessEvents skips them and
                // the link start becomes the Start event.
                if (mTrace.UserOffset.Points > 0)
                {
                    int featureCount = MatchOrAddFeature(features, mTrace.UserOffset, traceEventDistThreshold, "Link Start");
                    for (int i = 0; i < featureCount; i++)
                    {
                        features[i].FeatureType = FeatureTypes.None;
                    }
                }

                ProcessEvents(features, mTraceData);

                // The user offset moves to the link start event, and every event before it is
                // removed from the front.
                if (mTrace.UserOffset.Points > 0)
                {
                    int j = -1;
                    for (int i = 0; i < mTrace.Events.Count; i++)
                    {
                        // Exact comparison: an event whose comment was extended with "; " does not
                        // match here.
                        if (mTrace.Events[i].Comment == "Link Start")
                        {
                            j = i;
                            mTrace.UserOffset.Points = mTrace.Events[j].Location.Points;
                            break;
                        }
                    }
                    while (j > 0)
                    {
                        mTrace.Events.RemoveAt(0);
                        j--;
                    }
                }

                ApplyEndThreshold();
                if (mTrace.IsTRType)
                    ValidateFiberIDEvents(mTrace, mTraceData);
                else if (mTrace.ReceiveCableLength.RawMillimeters > 0 && mTrace.Events.Count > 0)
                {
                    CEvent lastEvent = mTrace.Events[mTrace.Events.Count - 1];
                    TraceDistance startDist = new TraceDistance(mTrace);
                    startDist.DistanceUnits = mTrace.DistanceUnits;
                    // The link end is placed the receive cable length back from the last event,
                    // measured in miles.
                    startDist.SetInUnits(DistanceUnitTypes.Miles, lastEvent.Location.GetInUnits(DistanceUnitTypes.Miles) - mTrace.ReceiveCableLength.GetInUnits(DistanceUnitTypes.Miles));
                    // Only a link end at or after the user offset is used; events after a matched
                    // link end are removed.
                    if (startDist.Points >= mTrace.UserOffset.Points)
                    {
                        int index = MatchOrAddEvent(mTraceData, mTrace.Events, startDist, traceEventDistThreshold, "Link End");
                        if (index >= 0)
                        {
                            while (index < mTrace.Events.Count - 1)
                                mTrace.Events.RemoveAt(mTrace.Events.Count - 1);
                        }
                    }
                }
                
                ApplyEventThresholds();
                // Thresholds run last, so link and end events are already marked and protected
                // from deletion.
                if (mTrace.Events.Count > 0) mTrace.Events.ActiveEventIndex = 0;
                mTrace.EvaluateThresholds();
                if (mnLogLevel > 0)
                {
                    int tabDepth = 3;
                    mFileLogger.WriteLine(mTrace.Events.Count.ToString() + " Events at the end of CreateEvents", 1);
                    for (int i = 0; i < mTrace.Events.Count; i++)
                    {
                        if (i > 0)
                        {
                            mFileLogger.WriteLine("Distance Between: " + LocStr(mTrace.Events[i].Location - mTrace.Events[i - 1].EndLocation), mnTabLevel - 1);
                            mFileLogger.WriteLine();
                        }
                        CEvent evt = mTrace.Events[i];
                        mFileLogger.WriteLine("Event " + (i + 1).ToString() + " of " + mTrace.Events.Count.ToString(), tabDepth - 1);
                        mFileLogger.WriteLine("Start Point:      " + PointStr(evt.Location), tabDepth);
                        mFileLogger.WriteLine("End Point:        " + PointStr(evt.EndLocation), tabDepth);
                        mFileLogger.WriteLine("Start Location:   " + LocStr(evt.Location), tabDepth);
                        mFileLogger.WriteLine("End Location:     " + LocStr(evt.EndLocation), tabDepth);
                        mFileLogger.WriteLine();
                        CCursors markers = evt.Markers;
                        for (int ii = 0; ii < markers.Count; ii++)
                        {
                            mFileLogger.WriteLine("Marker " + (ii + 1).ToString() + " of " + markers.Count.ToString(), tabDepth);
                            mFileLogger.WriteLine("Point:    " + PointStr(markers[ii].Location), tabDepth + 1);
                            mFileLogger.WriteLine("Location: " + LocStr(markers[ii].Location), tabDepth + 1);
                        }
                        mFileLogger.WriteLine("Comment: " + evt.Comment, tabDepth);
                        mFileLogger.WriteLine();
                    }
                    if (mTrace.TR != null) mFileLogger.WriteLine("Fiber ID: " + mTrace.FiberID, 2);
                }
            }
            finally
            {
                CloseLogger("Done Creating Events");
                mTrace.ResumeChangeEvent();
            }
            return mTrace.Events.Count;
        }
        #endregion 

        /// <summary>
        /// Finds the link start and end events and stores link loss and ORL with their marker times
        /// on the trace. Returns false when there is no data or no events, or when the link loss
        /// differs from a two-point loss by more than 0.5 dB; the values are still stored in that
        /// last case.
        /// </summary>
        public bool CalcLinkLossAndORL(out int nLinkStartEvent, out int nLinkEndEvent)
        {
            nLinkStartEvent = -1;
            nLinkEndEvent = -1;
            int count = mTrace.Events.Count;
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("CalcLinkLossAndORL - event count: " + count, mnTabLevel++);
                if(mTrace.Analyzing) mFileLogger.WriteLine("Analyzing - nothing Done CalcLinkLossAndORL - event count: " + count, mnTabLevel);
            }
            if (mTrace.DataPointCount == 0 || count <= 0)
            {
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Link Start not found.", mnTabLevel);
                    mFileLogger.WriteLine("Link End not found.", mnTabLevel);
                    mFileLogger.WriteLine("mTrace.DataPointCount: " + FormatStr(mTrace.DataPointCount), mnTabLevel);
                    mFileLogger.WriteLine("mTrace.Events.Count:   " + FormatStr(count), mnTabLevel);
                    mFileLogger.WriteLine("CalcLinkLossAndORL not done", --mnTabLevel);
                }
                return false;
            }
            mTrace.ClearEventValues();

            for (int i = 0; i < count; i++)
            {
                CEvent evt = mTrace.Events[i];

                if (evt.IsLinkStart) nLinkStartEvent = i;
                if (evt.IsLinkEnd) nLinkEndEvent = i;
                // A span event stands for both ends and ends the search.
                if (evt.IsSpan)
                {
                    nLinkStartEvent = i;
                    nLinkEndEvent = i;
                    break;
                }
            }

            if (nLinkStartEvent == -1)
            {
                nLinkStartEvent = 0;
                string msg = "Link Start not found - setting to " + nLinkStartEvent + ".";
                if (mnLogLevel > 0) mFileLogger.WriteLine(msg, mnTabLevel);
            }
            // Without a marked end, the second-to-last event is used when a receive cable is set
            // and there are at least two events, otherwise the last event.
            if (nLinkEndEvent == -1)
            {
                if (mTrace.ReceiveCable && count >= 2) nLinkEndEvent = mTrace.Events.Count - 2;
                else nLinkEndEvent = mTrace.Events.Count - 1;
            }

            // Link loss is the level difference plus the end event's own loss, in thousandths:
            // start 10.0 dB, end 12.5 dB and an end loss of 0.3 give 2800.
            bool bRetVal = true;

            // Calculate Link Loss
            mTrace.LinkLoss = (int)((mTrace.Events[nLinkEndEvent].Level-mTrace.Events[nLinkStartEvent].Level + mTrace.Events[nLinkEndEvent].Loss)*1000);
            mTrace.LinkLossMark1.Time = mTrace.Events[nLinkStartEvent].Location.Time;
            mTrace.LinkLossMark2.Time = mTrace.Events[nLinkEndEvent].Location.Time;

            //  Check LinkLoss against 2-Point Loss  //
            int ptStart = mTrace.Events[nLinkStartEvent].Location.Points;
            // Compares against the raw sample 5 points before the start and 10 points after the
            // end event, clamped to the array; starts at 5 points or less skip the check.
            if (ptStart > 5)
            {
                ushort[] traceData = mTrace.GetDataPointArray();
                int val1 = traceData[ptStart - 5];
                int ptEnd = mTrace.Events[nLinkEndEvent].EndLocation.Points + 10;
                if (ptEnd >= traceData.Length) ptEnd = traceData.Length - 1;
                int val2 = traceData[ptEnd];
                int loss = val2 - val1;

                if (Math.Abs(loss - mTrace.LinkLoss) > 500)	// Differ by more than 0.5 dB
                {
                    bRetVal = false;	// Neither link loss or link orl were found because it probably wasn't a valid loss section (no TR?)
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Link Loss differs from 2 point loss by more than 0.5 dB", mnTabLevel);
                        mnTabLevel++;
                        mFileLogger.WriteLine("Link Loss: " + DbStr(mTrace.LinkLoss), mnTabLevel);
                        mFileLogger.WriteLine("2 Point:   " + DbStr(loss), mnTabLevel);
                        mnTabLevel--;
                    }
                }
            }

            //  Calculate Link ORL
            double distKm = mTrace.Events[nLinkEndEvent].Location.GetInUnits(DistanceUnitTypes.Kilometers) - mTrace.Events[nLinkStartEvent].Location.GetInUnits(DistanceUnitTypes.Kilometers);
            
            // Loss computation
            double reflTerms = 0, otherTerms = 0;
            // Each negative reflectance adds 10^((R - level rise since the start) / 10), so -50 dB
            // one dB further down adds about 7.9e-6. Every event's loss except the end event's is
            // summed.
            for (int i = nLinkStartEvent; i <= nLinkEndEvent; i++)
            {
                CEvent evt = mTrace.Events[i];
                // Fold in the reflectance
                if (evt.Reflectance < 0)
                    reflTerms += Math.Pow(10.0, (evt.Reflectance - (evt.Level - mTrace.Events[nLinkStartEvent].Level)) / 10.0);

                // If not the last find, fold in the loss
                if (i != nLinkEndEvent)
                {
                    otherTerms += evt.Loss;
                }
            }
            // Multiplier calculation depend on fiber type
            double multiplierFactor0, multiplierFactor1;
            if (mTrace.FiberType == FiberTypes.Singlemode)
            {
                if (mTrace.Wavelength == 1550)
                {
                    multiplierFactor0 = 0.0015;
                    multiplierFactor1 = 0.19;
                }
                else
                {
                    multiplierFactor0 = 0.0025;
                    multiplierFactor1 = 0.33;
                }
            }
            else
            {
                multiplierFactor0 = 0.01;
                if (mTrace.Wavelength == 1300)
                    multiplierFactor1 = 0.52;
                else
                    multiplierFactor1 = 2.72;
            }

            // Backscatter term from the fiber-type factors and the length: singlemode at 1550 over
            // 10 km gives 0.00075 * (1 - e^-0.876), about 0.000438. With no losses or reflections
            // the ORL is the magnitude of 10 log10 0.000438, about 33.59 dB, stored as 33590.
            double orlBase = multiplierFactor0 / 2.0 * (1 - Math.Exp(-2.0 * multiplierFactor1 * distKm / 4.34));

            // Subtracting twice the summed losses in dB scales the backscatter term by 10^(-0.2 *
            // loss).
            double orlTotal = Math.Pow(10.0, (10.0 * Math.Log10(orlBase) - 2.0 * otherTerms) / 10.0);
            double ORLCalc = Math.Abs(10.0 * Math.Log10(orlTotal + reflTerms));
            mTrace.LinkORL = (ushort)(ORLCalc * 1000);
            mTrace.LinkORLMark1.Time = mTrace.Events[nLinkStartEvent].Location.Time;
            mTrace.LinkORLMark2.Time = mTrace.Events[nLinkEndEvent].Location.Time;
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Link Loss: " + mTrace.LinkLoss, mnTabLevel);
                mFileLogger.WriteLine("Link ORL:  " + mTrace.LinkORL, mnTabLevel);
                mFileLogger.WriteLine("Done CalcLinkLossAndORL - event count: " + count, --mnTabLevel);
            }
            return bRetVal;
        }
    }
    #endregion
}
