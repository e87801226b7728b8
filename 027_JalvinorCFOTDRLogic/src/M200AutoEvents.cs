/*
 * Turns the raw data points of an optical fibre trace into trace events. FindEnd copies the trace
 * into mTraceData, sets mnLowestData, and uses EstablishScanNoiseLimit to set mnLimitPoint, the
 * index past which data is treated as noise. CreateEvents calls FindEnd, then FeatureScan.
 * FeatureScan differentiates the data and runs RefFeatureScan, which does two threshold passes and
 * merges the saturation-based DetermineEnhancedFeatures results. It then runs NonRefFeatureScan,
 * and ProcessEvents turns the surviving features into events through AddEvent. Log indentation
 * (mnTabLevel), mnPulseWidthInPoints, mnLimitPoint and RisingFallingRatio are shared state, so the
 * call order inside CreateEvents matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvinor.CF.IO;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Event linking
    /// 
    /// Detecting events of interest and calculating reflectance/loss
    /// </summary>
    public class M200AutoEvents : AutoEventsBase, IAutoEvents
    {
        /// <summary>
        /// Chains to the main constructor with log level 0, so no log file or CSV dump is written
        /// for traces analysed through this overload.
        /// </summary>
        public M200AutoEvents(CTrace trace)
            : this(trace, 0)
        {
        }

        /// <summary>
        /// Reflectance band lower bound. An event counts as a test-box reflection when its
        /// reflectance is below 0 and at or above this value; with -57, a reflectance of -40
        /// qualifies and -60 does not. The constructor replaces this initial value with the stored
        /// threshold.
        /// </summary>
        private double TR_REFL_THRESH = -57;
        /// <summary>
        /// Block-derivative level that EstablishScanNoiseLimit treats as a scan-noise hit.
        /// THRESHOLD_InProbeCount below is how many separate hits one probe window must contain;
        /// that count is also capped at half the probe width.
        /// </summary>
        private int THRESHOLD_ScanNoiseLimit = 6000;
        private int THRESHOLD_InProbeCount = 4;

        /// <summary>
        /// Left marker placement for SetLSALocations. The far left marker sits factor × pulse width
        /// × FAR_LEFT_LSA_OFFSET points before the event. The near left marker sits at event -
        /// FAR_LEFT_LSA_OFFSET + LEFT_LSA_LENGTH, which with 10 and 9 is event - 1, later pulled
        /// back to event - 2.
        /// </summary>
        private int FAR_LEFT_LSA_OFFSET = 10;
        private int LEFT_LSA_LENGTH = 9;

        /// <summary>
        /// Right-hand counterparts of the left offsets. With 10 and 9, the near right marker starts
        /// at end + 1 and is then pushed out to at least end + 10 by SetLSALocations.
        /// </summary>
        private int FAR_RIGHT_LSA_OFFSET = 10;
        private int RIGHT_LSA_LENGTH = 9;

        // Constructor
        public M200AutoEvents(CTrace trace, int logLevel)
        {
            // Strips as many leading characters from ToString() as the namespace prefix holds.
            // ToString() must therefore return at least that many characters, or Substring throws.
            Instrument = ToString().Substring("Jalvinor.CF.OTDR.Logic.".Length);
            // The first FeatureScan runs with the default thresholds. CreateEvents switches
            // UseAltMethod on only when the rising/falling ratio comes out below 30.
            UseAltMethod = false;
            // Setting this flag to true does three things: FindEndOfSaturation takes its first
            // search branch, RefFeatureScan skips the NoiseEnd culling, and CreateEvents retypes a
            // receive-cable "Link End" event as an End event.
            mUseOrigAutoEvents = true;

            // Init runs before any RetrieveThreshold call. Every field read below replaces its
            // initializer, so the initial values above only matter if RetrieveThreshold hands them
            // back.
            Init(trace, logLevel);

            THRESHOLD_InProbeCount = RetrieveThreshold<int>("THRESHOLD_InProbeCount");
            THRESHOLD_ScanNoiseLimit = RetrieveThreshold<int>("THRESHOLD_ScanNoiseLimit");
            TR_REFL_THRESH = RetrieveThreshold<double>("TR_REFL_THRESH");

            // These four values feed only SetLSALocations. They decide how far to each side of a
            // feature the least-squares marker windows reach when ProcessEvents builds events.
            FAR_RIGHT_LSA_OFFSET = RetrieveThreshold<int>("FAR_RIGHT_LSA_OFFSET");
            RIGHT_LSA_LENGTH = RetrieveThreshold<int>("RIGHT_LSA_LENGTH");
            FAR_LEFT_LSA_OFFSET = RetrieveThreshold<int>("FAR_LEFT_LSA_OFFSET");
            LEFT_LSA_LENGTH = RetrieveThreshold<int>("LEFT_LSA_LENGTH");
        }

        #region Block Derivative
        /// <summary>
        /// For each output data point, take the difference between an input 
        /// data point and the input data point ndX data points earlier.
        /// </summary>
        /// <param name="InputArray">Data points to analyze.</param>
        /// <param name="OutputArray">Results of difference calculation.</param>
        /// <param name="nStartPoint">Starting index within input data.</param>
        /// <param name="nEndPoint">Ending index within input data.</param>
        /// <param name="ndX">Offset between pulses.</param>
        private void BlockDerivative(int[] InputArray, int[] OutputArray, int nStartPoint, int nEndPoint, int ndX)
        {
            // The difference covers i from nStartPoint + ndX up to the smallest of the input
            // length, the output length and nEndPoint, with the end exclusive. Example: input
            // {0,2,5,9,14}, start 0, end 5, ndX 2. Indices 0 and 1 get the lead value 5 - 0 = 5,
            // then 5-0=5, 9-2=7 and 14-5=9, giving {5,5,5,7,9}.
            int i = 0;

            int curInt = nStartPoint + ndX;
            // The lead fill always uses InputArray[ndX] - InputArray[0], whatever nStartPoint is,
            // so the input must hold more than ndX points. Every index before nStartPoint + ndX
            // receives this same value.
            int curDiff = InputArray[ndX] - InputArray[0];
            for (; i < curInt; i++)
            {
                OutputArray[i] = curDiff;
            }
            int outputLength = OutputArray.Length;
            // j trails i by exactly ndX, so each output point is the input at i minus the input
            // ndX points earlier.
            int j = nStartPoint;
            curInt = Math.Min(InputArray.Length, outputLength);
            curInt = Math.Min(curInt, nEndPoint);
            long curCalc = 0;
            for (i = nStartPoint + ndX; i < curInt; i++)
            {
                curCalc = InputArray[i] - InputArray[j];
                if (curCalc > Int32.MaxValue)
                {
                    OutputArray[i] = Int32.MaxValue;
                }
                else if (curCalc < Int32.MinValue)
                {
                    OutputArray[i] = Int32.MinValue;
                }
                else
                {
                    OutputArray[i] = (int)curCalc;
                }
                j++;
            }

            // The tail past the computed range repeats the last difference. If the middle loop
            // never ran, curCalc is still 0 and the tail is filled with zeros.
            curDiff = (int)curCalc;
            for (; i < outputLength; i++)
            {
                OutputArray[i] = curDiff;
            }
        }
        #endregion // Block Derivative

        /// <summary>
        /// Finds downward dips below a line fitted to flat backscatter just after the end of
        /// saturation. The first run of at least one pulse width of derivative values between -2
        /// and 7 is least-squares fitted, and a copy of that line lowered by 500 becomes the
        /// reference. Each stretch of data under the reference whose width lies strictly between
        /// one and five pulse widths becomes a Falling feature. Its start is found by walking back,
        /// and its end by walking forward, while the derivative stays positive. RefFeatureScan
        /// merges these features with its own afterwards.
        /// </summary>
        private FeatureCollection DetermineEnhancedFeatures(int[] traceData, int[] traceDx, int saturationOffsetWidth, int minRegionWidth)
        {
            int dataCount = traceData.Length;
            FeatureCollection ret = new FeatureCollection();
            bool doneFindingGoodFit = false;
            // FindEndOfSaturation may return -1. It also recomputes mnPulseWidthInPoints as a side
            // effect, which the run search below relies on.
            int endOfSaturation = FindEndOfSaturation(out doneFindingGoodFit);
            int originalEOS = endOfSaturation;
            // The end of saturation is capped at saturationOffsetWidth, which RefFeatureScan
            // passes as five pulse widths. With a 50-point pulse, a found end of 400 becomes 250.
            if (endOfSaturation > saturationOffsetWidth)
            {
                endOfSaturation = saturationOffsetWidth;
            }
            // Only the -1 "not found" result can be negative here. In that case no enhanced
            // features are produced at all.
            if (endOfSaturation < 0)
            {
                return ret;
            }
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("DetermineEnhancedFeatures", mnTabLevel++);
                string msg = string.Format("Original End of Saturation: {0}", PointStr(originalEOS));
                mFileLogger.WriteLine(msg, mnTabLevel);
                msg = string.Format("saturationOffsetWidth: {0}", PointStr(saturationOffsetWidth));
                mFileLogger.WriteLine(msg, mnTabLevel);
                msg = string.Format("Adjusted End of Saturation: {0}", PointStr(endOfSaturation));
                mFileLogger.WriteLine(msg, mnTabLevel);
            }
            int consecutiveCount = 0;
            int consecutiveStart = 0;
            int regionStart = 0;
            // regionEnd and regionEnd1 are the exclusive lower and upper bounds a derivative value
            // must fall between to count as flat. Only -2 through 7 qualify.
            int regionEnd = -3;
            // The run search starts after the user offset plus the capped end of saturation. If
            // that is already at or past mnLimitPoint, the loop does nothing and the method
            // returns an empty collection.
            int regionStart1 = mTrace.UserOffset.Points + endOfSaturation;
            int regionEnd1 = 8;
            // The incoming minRegionWidth is replaced, so the required run length is always
            // exactly one pulse width.
            minRegionWidth = mnPulseWidthInPoints;
            bool foundRegionWidth = false;
            int i;
            // Any out-of-band value resets the run until the run reaches the required width. From
            // then on regionStart follows the newest index, and the first out-of-band value ends
            // the scan. The fitted run is therefore consecutiveStart through regionStart.
            for (i = regionStart1; i < mnLimitPoint; i++)
            {
                int curDx = traceDx[i];
                if (curDx > regionEnd && curDx < regionEnd1)
                {
                    consecutiveCount++;
                    if (consecutiveCount == 1)
                    {
                        consecutiveStart = i;
                    }
                    if (consecutiveCount >= minRegionWidth)
                    {
                        regionStart = i;
                        foundRegionWidth = true;
                    }
                }
                else
                {
                    if (foundRegionWidth)
                    {
                        break;
                    }
                    consecutiveCount = 0;
                    consecutiveStart = 0;
                    regionStart = 0;
                }
            }
            if (mnLogLevel > 0)
            {
                string msg = "Searched for enhanced Region from {0} ({1}) to {2} ({3})";
                msg = string.Format(msg, PointStr(regionStart1), LocStr(regionStart1), PointStr(mnLimitPoint), LocStr(mnLimitPoint));
                mFileLogger.WriteLine(msg, mnTabLevel);
                msg = string.Format("Found {0} data points with at least {1} ({2}) consecutive points", consecutiveCount, PointStr(minRegionWidth), LocStr(minRegionWidth));
                mFileLogger.WriteLine(msg, mnTabLevel);
            }
            // If the limit point is reached before a full run exists, no fit is possible, so the
            // method returns empty. The decrement in this log call balances the one increment made
            // on entry.
            if (consecutiveCount < minRegionWidth)
            {
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Done DetermineEnhancedFeatures - no features found, insufficient region", mnTabLevel--);
                }
                return ret;
            }
            float slope = 0.0f;
            float yInt = 0.0f;
            int[] yArray = new int[dataCount];
            Feature curFeature = null;
            int curStart = 0;
            int curEnd = 0;

            // Determine the least squares fit of the trace from regionstart to regionEnd.
            MathEx.LeastSquaresFit(traceData, consecutiveStart, regionStart, ref slope, ref yInt);
            // The reference line spans the whole array, extrapolating the fit. Example: yInt 20000
            // and slope 3 give 20000 + 300 - 500 = 19800 at point 100. A point counts as a dip
            // only when its data is below that value.
            for (i = 0; i < dataCount; i++)
            {
                yArray[i] = (int)(yInt + slope * i - 500f);
            }
            if (mnLogLevel > 0)
            {
                string msg = "Searching for enhanced features from {0} ({1}) to {2} ({3})";
                msg = string.Format(msg, PointStr(saturationOffsetWidth), LocStr(saturationOffsetWidth), PointStr(mnLimitPoint), LocStr(mnLimitPoint));
                mFileLogger.WriteLine(msg, mnTabLevel++);
                msg = string.Format("fYInt ({0}) + (fSlope ({1}) * i) - fOffset ({2})", yInt.ToString("#.##"), slope.ToString("#.##"), 500f);
                mFileLogger.WriteLine(msg, mnTabLevel);
            }
            // Scan the block derivative from the end of saturation for the end of the trace looking for downward
            //  moving pulses that are between the minimum and maximum pulse width.
            for (i = saturationOffsetWidth; i < mnLimitPoint; i++)
            {
                // The inner while moves i to the first point back at or above the line, so
                // curWidth is the dip length. With a 10-point pulse only widths 11 through 49 are
                // accepted.
                if (traceData[i] < yArray[i])
                {
                    curStart = i;
                    while (i < mnLimitPoint && traceData[i] < yArray[i])
                    {
                        i++;
                    }
                    curEnd = i;
                    int curWidth = curEnd - curStart;
                    if (curWidth > mnPulseWidthInPoints && curWidth < mnPulseWidthInPointsX5)
                    {
                        // The start walk begins at curEnd, not at curStart, and moves left while
                        // the derivative is positive. The end walk then restarts from curEnd and
                        // moves right under the same rule.
                        while (i > 0 && traceDx[i] > 0)
                        {
                            i--;
                        }
                        curFeature = new Feature();
                        curFeature.Start = curFeature.Location = i;

                        // After a feature is accepted, i is left at the feature's end, so the
                        // outer loop resumes past it and enhanced features never overlap. A
                        // rejected dip resumes just after curEnd.
                        i = curEnd;
                        while (i < mnLimitPoint && traceDx[i] > 0)
                        {
                            i++;
                        }
                        curFeature.End = curFeature.EndLocation = i;
                        curFeature.FeatureType = FeatureTypes.Falling;
                        // When Add throws MaxCountExceededException the feature is dropped, but
                        // the scan goes on. Later dips reach the same full collection and are also
                        // dropped.
                        try
                        {
                            ret.Add(curFeature);
                            if (mnLogLevel > 0)
                            {
                                FeatureToFileLogger(curFeature);
                            }
                        }
                        catch (MaxCountExceededException)
                        {
                            // do nothing since we let this just not add the feature.
                        }
                    }
                }
            }
            if (mnLogLevel > 0)
            {
                // Two decrements are needed because the log path entered with two increments, one
                // at the start and one before the dip search.
                mFileLogger.WriteLine("Done DetermineEnhancedFeature: " + ret.Count, --mnTabLevel);
                mnTabLevel--;

                // At log level 2 and above, the data, derivative and reference line are written
                // side by side to a CSV named after the wavelength, so the dips can be plotted.
                if (mnLogLevel > 1)
                {
                    FileLogger logger = null;
                    string fn = string.Format("EnhancedFeatures{0}.csv", mTrace.Wavelength);
                    SetupLogging(fn, mnLogLevel, true, ref logger);
                    List<KeyValuePair<string, int[]>> dataToWrite = new List<KeyValuePair<string, int[]>>(15);
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceData", traceData));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceDx", traceDx));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("nYArray", yArray));
                    DumpPointsToLogger(dataToWrite, logger);
                    logger.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Walks forward from nStartPoint in non-overlapping windows of the probe width and returns
        /// the index just before the trace is judged to turn to noise. One stop condition is enough
        /// data samples at or above lowLevel within one window, past the first pulse width. The
        /// other is enough separate derivative spikes above THRESHOLD_ScanNoiseLimit. The default
        /// is the last index, and the result is always clamped into 0 to length - 1.
        /// </summary>
        private int EstablishScanNoiseLimit(int[] TraceData, int nStartPoint, int lowLevel)
        {
            int nLimitPoint = TraceData.Length - 1;
            int dataLength = TraceData.Length;
            int[] derivativeArray = new int[dataLength];
            int[] unclampedBlockDerivative = new int[dataLength];

            ArrayList parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(mnPulseWidthInPoints);
            // The probe width comes from DetermineProbeWidthInPoints, and both counts are capped
            // at half of it. With a probe width of 6 and THRESHOLD_InProbeCount 4, inProbeCount
            // becomes 3 and inDataCount becomes min(5, 3) = 3.
            int pulseSearchWidth = DetermineProbeWidthInPoints(parms, mnPulseWidthInPoints);
            int inProbeCount = Math.Min(THRESHOLD_InProbeCount, pulseSearchWidth / 2);
            int inDataCount = Math.Min(5, pulseSearchWidth / 2);
            // The derivative spans a quarter pulse width. With a 40-point pulse, each value is the
            // difference from the point 10 earlier, taken from nStartPoint to the last index.
            BlockDerivative(TraceData, derivativeArray, nStartPoint, dataLength - 1, mnPulseWidthInPoints / 4);
            // The copy taken before zero restoring is kept only so the log dump can show both
            // versions.
            derivativeArray.CopyTo(unclampedBlockDerivative, 0);
            ZeroRestore(derivativeArray, derivativeArray);
            if (mnLogLevel > 1)
            {
                DumpPoints("EstablishScanNoiseLimit.csv", "TraceData", TraceData, "TracedX", derivativeArray, "PreZeroTraceDx", unclampedBlockDerivative);
                DumpPoints(TraceData, "ScanNoiseData.csv", "Trace Data for scan noise limit");
                DumpPoints(derivativeArray, "ScanNoiseDeriv.csv", "Block Derivative Data for scan noise limit");
            }
            // Scan forward from the start point in steps of the probe width looking for a run of 
            // something greater than THRESHOLD_ScanNoiseLimit.
            int i;
            for (i = nStartPoint; i < dataLength; )
            {
                // All counters reset per window, so the required hits must fall inside the same
                // pulseSearchWidth span. A run that straddles two windows is split between them.
                bool alreadyInScanNoise = false;
                int countInProbeOuter = 0;
                int valOuterConsecStart = 0;
                int countInDataOuter = 0;
                int valInDataStart = 0;
                for (int j = 0, k = i; j < pulseSearchWidth && k < dataLength; j++, k++)
                {
                    int sample = TraceData[k];
                    // Qualifying samples need not be consecutive, because countInDataOuter never
                    // resets inside the window. Skipping the first pulse width keeps the launch
                    // region from ending the scan.
                    if (sample >= lowLevel
                        && k > mnPulseWidthInPoints) // if there is data within the pulse width +/- pulse width we done.
                    {
                        if (countInDataOuter == 0)
                        {
                            valInDataStart = k;
                        }
                        if (++countInDataOuter >= inDataCount)
                        {
                            // The limit becomes one point before the first qualifying sample.
                            // countInProbeOuter is zeroed so the block after the window loop does
                            // not overwrite this limit.
                            nLimitPoint = valInDataStart - 1;
                            countInProbeOuter = 0;
                            i = dataLength; // triggers break out of loop
                            break;
                        }
                    }
                    // alreadyInScanNoise makes a contiguous stretch above the threshold count
                    // once, on its upward crossing. With threshold 6000, the values 7000, 7000,
                    // 100, 7000 give two hits, not three.
                    if (derivativeArray[k] > THRESHOLD_ScanNoiseLimit)
                    {
                        if (alreadyInScanNoise)
                        {
                            continue;
                        }
                        alreadyInScanNoise = true;
                        if (countInProbeOuter == 0)
                        {
                            valOuterConsecStart = k;
                        }
                        if (++countInProbeOuter >= inProbeCount)
                        {
                            nLimitPoint = valOuterConsecStart - 1;
                            countInProbeOuter = 0;
                            i = dataLength; // triggers break out of loop
                            break;
                        }
                    }
                    else
                    {
                        alreadyInScanNoise = false;
                    }
                }
                if (countInProbeOuter >= inProbeCount)
                {
                    nLimitPoint = i + pulseSearchWidth;
                    if (nLimitPoint >= dataLength)
                    {
                        nLimitPoint = dataLength - 1;
                    }
                    i = nLimitPoint;

                    while (i > nLimitPoint - pulseSearchWidth && i > 0)
                    {
                        if (TraceData[i] >= lowLevel)
                        {
                            nLimitPoint = i - 1;
                        }
                        i--;
                    }
                    break;
                }

                // The windows are stepped end to end, so each sample is examined in exactly one
                // window.
                i += pulseSearchWidth;
            }
            // The final clamp guarantees a usable index for callers that index arrays with
            // mnLimitPoint.
            if (nLimitPoint < 0)
            {
                nLimitPoint = 0;
            }
            if (nLimitPoint >= dataLength)
            {
                nLimitPoint = dataLength - 1;
            }

            return nLimitPoint;
        }

        /// <summary>
        /// DIAG_RemRout
        /// 
        /// Scans the trace data for reflective and non-reflective features.
        /// </summary>
        /// <param name="traceData">The array of data points for the measurement.</param>
        /// <param name="nStartPoint">The index to start searching from.</param>
        /// <param name="nLimitPoint">The index to search to.</param>
        private FeatureCollection FeatureScan(int[] traceData, int nStartPoint, ref int nLimitPoint)
        {
            // mnNoisePass is zeroed at the start of each scan. NonRefFeatureScan raises it before
            // its dump, so the count starts fresh for every scan.
            mnNoisePass = 0;
            // The least-squares window is the pulse width, but never shorter than MIN_LSA_WINDOW.
            int nLSAWindow = mnPulseWidthInPoints;
            if (nLSAWindow < MIN_LSA_WINDOW)
            {
                nLSAWindow = MIN_LSA_WINDOW;
            }

            int dataLength = traceData.Length;
            int[] tracedX = new int[dataLength];

            // A fixed 3-point derivative is used here, unlike the quarter-pulse one in
            // EstablishScanNoiseLimit. It is then zero restored in place, so flat backscatter sits
            // near 0 and the signed threshold tests in RefFeatureScan work on both sides.
            BlockDerivative(traceData, tracedX, nStartPoint, nLimitPoint, 3);

            ZeroRestore(tracedX, tracedX);

            int[] TraceSlope = new int[dataLength];
            int[] TraceYInt = new int[dataLength];
            int[] TraceGoF = new int[dataLength];
            // The slope range runs one window past the limit point so features near the limit
            // still get slope values. GetUpperBound(0) is Length - 1, which keeps it inside the
            // array.
            int endPoint = Math.Min(traceData.GetUpperBound(0), nLimitPoint + nLSAWindow);
            // In slope mode TraceSlope holds each point's forward least-squares slope times 1000.
            // Otherwise it is a plain copy of the data, and the later slope tests act on data
            // levels.
            if (mbUseSlope)
            {
                LeastSquaresFilter(traceData, TraceSlope, TraceYInt, TraceGoF, nStartPoint, endPoint, nLSAWindow);
            }
            else
            {
                traceData.CopyTo(TraceSlope, 0);
            }
            int[] sortSlope = new int[TraceSlope.Length];
            Array.Copy(TraceSlope, nStartPoint, sortSlope, 0, endPoint - nStartPoint + 1);
            MathEx.QuickSort(sortSlope, 0, endPoint - nStartPoint);

            ArrayList parms = new ArrayList();
            parms.Add(UseAltMethod);
            int offsetDenom = DetermineOffsetDenominator(parms);
            // The baseline is the value at index (endPoint - nStartPoint) / offsetDenom in
            // sortSlope. Example: a 1000-point range with denominator 4 reads index 250. That
            // value is subtracted from every TraceSlope point in the range.
            int offset = sortSlope[(endPoint - nStartPoint) / offsetDenom];

            for (int i = nStartPoint; i <= endPoint; i++)
            {
                TraceSlope[i] -= offset;
            }

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("FeatureScan started", mnTabLevel++);
                mFileLogger.WriteLine("Start Pt:  " + FormatStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("Limit Pt:  " + FormatStr(nLimitPoint), mnTabLevel);
                mFileLogger.WriteLine("Start Loc: " + LocStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("Limit Loc: " + LocStr(nLimitPoint), mnTabLevel);
            }

            FeatureCollection ret = new FeatureCollection();
            // RefFeatureScan may pull nLimitPoint in through ref when it finds an end. Every later
            // step, and CreateEvents through mnLimitPoint, sees the shortened limit.
            RefFeatureScan(ret, traceData, tracedX, TraceSlope, nLSAWindow, nStartPoint, ref nLimitPoint);

            // CheckFeatureEnd starts from the last reflective feature's EndLocation, or from the
            // start point when none was found.
            int curFeatureEnd = nStartPoint;
            if (ret.Count > 0)
            {
                curFeatureEnd = ret[ret.Count - 1].EndLocation;
            }

            CheckFeatureEnd(ret, tracedX, TraceSlope, curFeatureEnd, nLSAWindow, ref nLimitPoint);

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Feature Scan - Done Scanning for non Reflective end features", --mnTabLevel);
            }

            // The non-reflective scan must come after the reflective one. It smooths over existing
            // features and searches only the gaps between consecutive features.
            NonRefFeatureScan(ret, tracedX, TraceSlope, nLSAWindow, nStartPoint, nLimitPoint);

            if (mnLogLevel > 0)
            {
                if (mnLogLevel > 1)
                {
                    DumpPoints("AutoEventsData.csv", "Raw Data", traceData, "TraceDx", tracedX,
                        "Slope", TraceSlope, "Trace YInt", TraceYInt, "Sort Slope", sortSlope, "Goodness of Fit", TraceGoF);
                }
                mFileLogger.WriteLine("Checking for multiple events from features: " + ret.Count, mnTabLevel++);
                mFileLogger.WriteLine("2PWiP pt:  " + FormatStr(mnPulseWidthInPointsX2), mnTabLevel);
                mFileLogger.WriteLine("2PWiP Loc: " + LocStr(mnPulseWidthInPointsX2), mnTabLevel);
            }
            // Overlap and start checks run last so they see reflective and non-reflective features
            // together. CheckFeatureStart gets the two- and three-pulse-width spans.
            CheckFeatureOverlap(ret, traceData, nStartPoint);
            CheckFeatureStart(ret, mnPulseWidthInPointsX2, mnPulseWidthInPointsX3);
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Done Checking for multiple events from features: " + ret.Count, --mnTabLevel);
                mFileLogger.WriteLine("Done FeatureScan - current count: " + ret.Count, --mnTabLevel);
            }

            return ret;
        }

        /// <summary>
        /// Returns the fibre number from the distance between the last event and a reference
        /// reflection, or 0. Example: last event at 1500 m, reference at 1000 m, FirstFiberLength
        /// 150 m, FiberInterval 100 m. Then tempTR = 500 - (150 - 100) = 450, and fiber =
        /// (int)((450 + 50) / 100) = 5. Adding half an interval before the division rounds to the
        /// nearest interval.
        /// </summary>
        private int FindFiberID(CTrace trace)
        {
            int fiber = 0;
            if (trace.TR != null)
            {
                switch (trace.TR.Type)
                {
                    case TRTypes.Type3:
                    case TRTypes.Type4:
                        if (trace.Events.Count >= 2)
                        {
                            int endTR = -1;
                            // The search starts at the second-to-last event, because the last
                            // event is the far reflection being measured from. The first in-band
                            // reflectance met going backwards is the reference.
                            for (int iEvnt = trace.Events.Count - 2; iEvnt >= 0; iEvnt--)
                            {
                                if (trace.Events[iEvnt].Reflectance < 0 &&
                                    trace.Events[iEvnt].Reflectance >= TR_REFL_THRESH)
                                {
                                    endTR = iEvnt;
                                    break;
                                }
                            }
                            if (endTR != -1)
                            {
                                // Use the distance between the last reflectance and the last preceding reflective event.
                                float tempTR = trace.Events[trace.Events.Count - 1].Location.GetInUnits(DistanceUnitTypes.Meters) -
                                    trace.Events[endTR].Location.GetInUnits(DistanceUnitTypes.Meters) -
                                    (trace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Meters) - trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
                                fiber = (int)((tempTR + trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters) / 2) / trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
                                // A result of 0 or below, or above FiberCount, is reported as 0,
                                // which callers treat as no fibre identified.
                                if (fiber <= 0 || fiber > trace.TR.FiberCount)
                                {
                                    fiber = 0;
                                }
                            }
                        }
                        break;
                    default:
                        // This branch does not check reflectances. ValidateFiberIDEvents calls it
                        // for Type1 only after confirming both final events fall inside the
                        // reflectance band.
                        if (trace.Events.Count >= 2)
                        {
                            // For a type 1, we just need the distance between the two end reflectances.
                            float tempTR = trace.Events[trace.Events.Count - 1].Location.GetInUnits(DistanceUnitTypes.Meters) -
                                trace.Events[trace.Events.Count - 2].Location.GetInUnits(DistanceUnitTypes.Meters) -
                                (trace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Meters) - trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
                            fiber = (int)((tempTR + trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters) / 2) / trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
                            if (fiber <= 0 || fiber > trace.TR.FiberCount)
                            {
                                fiber = 0;
                            }
                        }
                        break;
                }
            }
            return fiber;
        }

        /// <summary>
        /// LSA_FILTER.C
        /// </summary>
        private void LeastSquaresFilter(int[] InputArray, int[] SlopeArray, int[] YIntArray, int[] GOFArray,
            int StartPoint, int EndPoint, int WindowLength)
        {
            // A fitted line needs at least two points, so shorter windows are widened to 2.
            if (WindowLength < 2)
            {
                WindowLength = 2;
            }

            float slope = 0.0f;
            float yInt = 0.0f;
            // Each fit reaches forward over i to i + WindowLength. The caller must provide data
            // that far past EndPoint. Points outside StartPoint to EndPoint keep their previous
            // values.
            for (int i = StartPoint; i < EndPoint; i++)
            {
                MathEx.LeastSquaresFit(InputArray, i, i + WindowLength, ref slope, ref yInt);
                // The slope is scaled by 1000 before truncation to keep precision in an int array;
                // a slope of 2.5 is stored as 2500. Both values are clamped to the int range
                // first.
                SlopeArray[i] = (int)Math.Min(Int32.MaxValue, Math.Max(Int32.MinValue, slope * 1000));
                YIntArray[i] = (int)Math.Min(Int32.MaxValue, Math.Max(Int32.MinValue, yInt));
            }
        }

        /// <summary>
        /// LPASS_ND.C
        /// </summary>
        protected override void LowPassFilter(int[] InputArray, int[] OutputArray, int StartPoint, int EndPoint, int WindowLength)
        {
            // Moving average with a window of at least 20 points. Each output point in the middle
            // is the mean of the WindowLength inputs starting halfCount points before it. With W =
            // 20, halfCount = 38 / 4 = 9, so output 50 averages inputs 41 through 60. Integer
            // division truncates each mean.
            if (WindowLength < 20)
            {
                WindowLength = 20;
            }
            // Work from a copy so that OutputArray may be the same array as InputArray.
            InputArray = (int[])InputArray.Clone();

            int halfCount = (WindowLength * 2 - 2) / 4;
            int adjStart = StartPoint + halfCount;
            int adjEnd = EndPoint - halfCount - 1;

            int startSum = 0;
            int points = 0;
            // The first window's sum seeds the running total. Its mean fills every point before
            // adjStart, including any before StartPoint.
            for (points = StartPoint; points < StartPoint + WindowLength; points++)
            {
                startSum += InputArray[points];
            }
            int avgVal = startSum / WindowLength;
            for (points = 0; points < adjStart; points++)
            {
                OutputArray[points] = avgVal;
            }

            // After writing each point, the sum drops the oldest input and adds the next. With W =
            // 20 the last input read is EndPoint, so the caller's EndPoint must be a valid index.
            for (points = adjStart; points < adjEnd; points++)
            {
                OutputArray[points] = startSum / WindowLength;
                startSum -= InputArray[points - halfCount];
                startSum += InputArray[points - halfCount + WindowLength];
            }
            // The mean left after the final slide fills everything from adjEnd to the end of the
            // output.
            avgVal = startSum / WindowLength;

            for (; points < OutputArray.Length; points++)
            {
                OutputArray[points] = avgVal;
            }
        }

        /// <summary>
        /// NON_REF.C
        /// function NonRefFeatScan
        /// 
        /// This function will create non-reflective features by the following methodology:
        /// - Build a new array based on the data in the current slope array, but replacing 
        ///     data points that are part of existing features with a connecting line between
        ///     on either side of the feature.
        /// - Low pass filter data to reduce noise.
        /// - Scan data from the start point of the trace until the limit point looking for new features.
        /// </summary>
        /// <param name="features">Collection of observed features so far.</param>
        /// <param name="TraceDx">Data point differentiation.</param>
        /// <param name="TraceSlope">Slope for data points. This array is used and built upon.</param>
        /// <param name="nStartPoint">Index to start search for features.</param>
        /// <param name="nEndPoint">Index to end search for features.</param>
        private void NonRefFeatureScan(FeatureCollection features, int[] TraceDx, int[] TraceSlope, int nLSAWindow, int nStartPoint, int nEndPoint)
        {
            // Fewer than two features only produces a log message. The scan still runs, but the
            // loops that need a following feature do nothing.
            string msg = string.Empty;
            if (features.Count < 2)
            {
                msg = "Error: Less than 2 features found, We must have at least 2 features to search for non-reflective events";
            }
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("NonRefFeatureScan", mnTabLevel);
                mFileLogger.WriteLine(msg, mnTabLevel++);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Start Point:    " + FormatStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Point:      " + FormatStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine("Start Location: " + LocStr(nStartPoint), mnTabLevel);
                mFileLogger.WriteLine("End Location:   " + LocStr(nEndPoint), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Creating a slope without reflective points.", mnTabLevel);
                mFileLogger.WriteLine("For each feature connect the values from before and after the feature.", mnTabLevel);
            }
            // absData holds slope magnitudes inside the search range and zeros elsewhere. absClamp
            // starts as a copy and is then reshaped.
            int[] absData = new int[TraceSlope.Length];
            for (int i = nStartPoint; i < nEndPoint; i++)
            {
                absData[i] = Math.Abs(TraceSlope[i]);
            }
            int[] absClamp = new int[TraceSlope.Length];
            absData.CopyTo(absClamp, 0);
            // Each feature except the last is bridged by a straight line, from one LSA window
            // before its Start up to its End, so reflective spikes do not raise the noise
            // estimate. Example: values 200 at 100 and 400 at 150 give 300 at 125. When the window
            // reaches index 0, the line is flat at the End value.
            for (int iFeature = 0; iFeature < features.Count - 1; iFeature++)
            {
                Feature curFeature = features[iFeature];
                int virtualStart = Math.Max(0, curFeature.Start - nLSAWindow);
                int flatValue = absClamp[virtualStart];
                if (virtualStart == 0)
                {
                    flatValue = absClamp[curFeature.End];
                }
                int endVal = absClamp[curFeature.End];
                for (int i = virtualStart; i < curFeature.End; i++)
                {
                    absClamp[i] = flatValue + ((endVal - flatValue) * (i - virtualStart)) / (curFeature.End - virtualStart);
                }
            }
            // Everything from one window before the last feature to the end point is zeroed, so
            // the region after the last feature adds nothing to the filtered noise level.
            if (features.Count > 0)
            {
                int virtualStart = Math.Max(0, features[features.Count - 1].Start - nLSAWindow);
                for (int i = virtualStart; i < nEndPoint; i++)
                {
                    absClamp[i] = 0;
                }
            }
            int[] filt2 = new int[TraceSlope.Length];
            // The smoothing window is a tenth of the trace. 16000 points gives a 1600-point
            // average, and LowPassFilter raises anything under 20 to 20.
            LowPassFilter(absClamp, filt2, nStartPoint, nEndPoint, mTrace.DataPointCount / 10);
            int[] thresholds2 = new int[TraceSlope.Length];
            for (int i = nStartPoint; i < nEndPoint; i++)
            {
                // The detection threshold is 2000 plus twice the local filtered slope magnitude; a
                // filtered level of 300 gives 2600. Half this threshold is the level a slope must
                // return under to end a feature.
                thresholds2[i] = 2000 + filt2[i] * 2;
            }

            // Features are arranged as Reflective, Non-Reflective, ... Reflective, so there are never two 
            // non reflective features together, but there can be a non reflective feature last.
            for (int iFeature = 0; iFeature < features.Count - 1; iFeature++)
            {
                Feature curFeature = features[iFeature];
                // The search is confined to the gap between the current feature's End and one LSA
                // window before the next feature's Start.
                for (int i = curFeature.End + 1; i < features[iFeature + 1].Start - nLSAWindow; i++)
                {
                    bool isGain = true;
                    if (Math.Abs(TraceSlope[i]) > thresholds2[i])
                    {
                        Feature newFeature = new Feature();
                        // negative if loss increasing. positive loss decreasing.
                        if (TraceSlope[i] < 0)
                        {
                            isGain = false;
                        }
                        // The start walks left while the slope stays beyond half the threshold in
                        // the same direction, stopping at the current feature's End. With a
                        // threshold of 2600, a positive feature extends left while the slope
                        // exceeds 1300.
                        int newStart = i;
                        // We must verify that all of the data to the left is greater than the threshold, since it is decreasing.
                        while (newStart > curFeature.End && ((isGain && TraceSlope[newStart] > thresholds2[newStart] / 2)
                            || (!isGain && TraceSlope[newStart] < -thresholds2[newStart] / 2)))
                        {
                            newStart--;
                        }
                        newFeature.Start = newStart;
                        int count = 0;
                        // The end needs five consecutive points back inside half the threshold. It
                        // is also cut off at nEndPoint or at the next feature's Start, leaving
                        // count below 5.
                        while (count < 5 && i < nEndPoint && i < features[iFeature + 1].Start)
                        {
                            i++;
                            if ((isGain && TraceSlope[i] < thresholds2[i] / 2)
                                || (!isGain && TraceSlope[i] > -thresholds2[i] / 2))
                            {
                                count++;
                            }
                            else
                            {
                                count = 0;
                            }
                        }
                        newFeature.End = i;
                        // A candidate is kept if it spans at least nLSAWindow - 2 points; a
                        // 12-point window accepts 10. It is also kept if it was cut off before
                        // five quiet points, provided the next feature is not reflective or the
                        // candidate ends before that feature's Start.
                        if (newFeature.End - newFeature.Start >= nLSAWindow - 2
                            || count < 5 && ((features[iFeature + 1].FeatureType != FeatureTypes.Reflective
                            && features[iFeature + 1].FeatureType != FeatureTypes.MultipleReflective)
                            || newFeature.End < features[iFeature + 1].Start))
                        {
                            // Positive slope runs are typed NonReflectiveLoss and negative ones
                            // NonReflectiveGain.
                            if (isGain)
                            {
                                newFeature.FeatureType = FeatureTypes.NonReflectiveLoss;
                            }
                            else
                            {
                                newFeature.FeatureType = FeatureTypes.NonReflectiveGain;
                            }
                            // Location is the point of strongest slope in the run, shifted right
                            // by half of (LSA window - pulse width). The shift is zero when the
                            // window equals the pulse width. If no point beats 0 in the run's
                            // direction, Location keeps its default.
                            int maxVal = 0;
                            int maxLoc = -1;
                            for (int bLoc = newFeature.Start; bLoc < newFeature.End; bLoc++)
                            {
                                if (isGain && TraceSlope[bLoc] > maxVal ||
                                    !isGain && TraceSlope[bLoc] < maxVal)
                                {
                                    maxVal = TraceSlope[bLoc];
                                    maxLoc = bLoc;
                                }
                            }
                            if (maxLoc != -1)
                            {
                                newFeature.Location = maxLoc + (nLSAWindow - mnPulseWidthInPoints) / 2;
                            }
                            features.Add(newFeature);
                            iFeature++;
                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine("Added non ref feature: " + newFeature.ToString(), 2);
                            }
                        }
                        else
                        {
                            if (mnLogLevel > 0)
                            {
                                if (count >= 5)
                                {
                                    mFileLogger.WriteLine("Did not add non ref feature: " + newFeature.ToString() + ". Not long enough.", 2);
                                }
                                else
                                {
                                    mFileLogger.WriteLine("Did not add non ref feature: " + newFeature.ToString() + ". Not long enough (Too close to next feature).", 2);
                                }
                            }
                        }
                    }
                }
            }

            if (mnLogLevel > 1)
            {
                ++mnNoisePass;
                DumpPoints("NonRef.csv", "TraceSlope", TraceSlope, "absData", absData, "CulledSlope", absClamp, "filt", filt2, "Thresholds", thresholds2);
            }
        }

        /// <summary>
        /// Converts features into trace events in order. Reflectance is requested only for
        /// reflective, multiple-reflective and End features. The first feature or a link start
        /// becomes a Start event. The last feature (when there are at least two) or a link end
        /// becomes the End event, but only once.
        /// </summary>
        private void ProcessEvents(FeatureCollection features, int[] traceData)
        {
            FeatureTypes type;
            Feature feature;
            bool foundEndOfTrace = false;
            for (int iFeature = 0; iFeature < features.Count; iFeature++)
            {
                feature = features[iFeature];
                type = feature.FeatureType;

                if (type == FeatureTypes.None)
                {
                    continue;
                }
                bool addReflectivity = (type == FeatureTypes.Reflective
                    || type == FeatureTypes.MultipleReflective
                    || type == FeatureTypes.End);
                EventTypes evntType = EventTypes.Single;
                if (type == FeatureTypes.MultipleReflective || type == FeatureTypes.MultipleNonReflective)
                {
                    evntType = EventTypes.Multiple;
                }
                // A later check for End overrides this, so a single feature that is both first and
                // a link end becomes an End event.
                if (iFeature == 0 || feature.IsLinkStart)
                {
                    evntType = EventTypes.Start;
                }
                if (!foundEndOfTrace)
                {
                    if ((features.Count > 1 && iFeature == features.Count - 1) || feature.IsLinkEnd)
                    {
                        evntType = EventTypes.End;
                        foundEndOfTrace = true;
                    }
                }
                string comment = string.Empty;
                if (feature.Tag != null && feature.Tag is string)
                {
                    comment = (string)feature.Tag;
                }
                // The neighbouring features' bounds limit how far the marker windows may reach. -1
                // means no neighbour, which leaves that side's markers at 0.
                int prevEnd = iFeature > 0 ? features[iFeature - 1].EndLocation : -1;
                int nextStart = iFeature < features.Count - 1 ? features[iFeature + 1].Location : -1;
                int eventLoc = -1;
                // AddEvent is retried at most once, and only when it returns a negative index. The
                // second try passes nTry = 2, doubling the factor that sets the far marker
                // distances.
                for (int gainWindow = 0; eventLoc < 0 && gainWindow < 2; gainWindow++)
                {
                    int nFarLeft;
                    int nNearLeft;
                    int nNearRight;
                    int nFarRight;
                    SetLSALocations(feature.Start, feature.End, prevEnd, nextStart, gainWindow + 1, out nFarLeft, out nNearLeft, out nNearRight, out nFarRight);
                    eventLoc = AddEvent(evntType, traceData,
                        nFarLeft, nNearLeft, feature.Location,
                        nNearRight, nFarRight, feature.EndLocation,
                        addReflectivity, comment);
                }
                // The first End event stops processing, so features after the fibre end never
                // become events.
                if (eventLoc >= 0)
                {
                    if (mTrace.Events[eventLoc].Type == EventTypes.End)
                    {
                        // No further features are processed after the end event.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// REF_REFL.C
        /// function RefFeatureScan
        /// 
        /// This function will create features (single or multiple) based on the slope infomation provided as parameters.
        /// - Build the thresholds and sloep limits for looking for significant transitions that should be
        ///     identified as possible reflective features.
        /// - On the first pass, scan the data looking for a large slope increase or decrease. When
        ///     found follow those changes to determine entire feature. Take note of the channel
        ///     wide threshold which identify storngly reflective areas within the trace. It is
        ///     possible (Q6 configured for id-blocks in the test setups) that these reflective regions
        ///     will not accurately identify the beginning of reflectivity, but the falling edge will
        ///     definitely indicate the finishing point of the strongly reflective region.
        /// - For the second pass, build the feature thresholds from the absolute clamp array rather than
        ///     as the absolute differentiation of the data.
        /// - Scan the differentiation looking for the large transitions, add those features as required.
        /// - Incorporate reflective features from the first pass, but remove the low level (rising/falling)
        ///     features.
        /// - Determine if the next nonreflective feature should be added.
        /// </summary>
        /// <param name="features">Collection of observed features so far.</param>
        /// <param name="TraceData">Array of data points to analyze.</param>
        /// <param name="TraceDx">Differentiation of data points.</param>
        /// <param name="TraceSlope">Slope of differentiated data points.</param>
        /// <param name="nLSAWindow">Expected width of a pulse.</param>
        /// <param name="nStartPoint">Index to start searching on.</param>
        /// <param name="nEndPoint">Index to stop searching on.</param>
        private void RefFeatureScan(FeatureCollection features, int[] TraceData, int[] TraceDx,
            int[] TraceSlope, int nLSAWindow, int nStartPoint, ref int nEndPoint)
        {
            // dataLength comes from TraceDx, and all working arrays match it. TraceData and
            // TraceSlope must be at least as long.
            int dataLength = TraceDx.Length;
            string s;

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
            // Enhanced features are computed before any thresholds and held aside. They are merged
            // only after the second pass, and only where they do not overlap second-pass features.
            FeatureCollection enhancedFeatures = DetermineEnhancedFeatures(TraceData, TraceDx, mnPulseWidthInPointsX5, mnPulseWidthInPointsX3);

            // determine scaling factors for calculating thresholds.
            ArrayList parms = new ArrayList();
            parms.Add(UseAltMethod);
            DetermineSlopeThreshold(parms);
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(dataLength);
            // The threshold smoothing window and the rising and falling minimum widths below
            // depend on UseAltMethod. That is why the same trace can yield different features on
            // the alternative scan in CreateEvents.
            int maWindow = DetermineMAWindow(parms, dataLength);

            // determine feature counts and limits 
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(dataLength);
            int limitedFeatureWidth = DetermineFeatureWidthLimit(parms, mnPulseWidthInPoints);
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(mnPulseWidthInPoints);
            int risingWidthLimit = DetermineWidthLimitRising(parms, limitedFeatureWidth);
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(mnPulseWidthInPoints);
            int fallingWidthLimit = DetermineWidthLimitFalling(parms, limitedFeatureWidth);
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Determine Feature Width Limits", mnTabLevel++);
                int fwlDenom = mnPulseWidthInPoints / (limitedFeatureWidth - 1);
                s = string.Format("FeatureWidthLimit ({0}) = 1 + PWiP ({1}) / FeatureWidthLimitDenom ({2})", PointStr(limitedFeatureWidth), PointStr(mnPulseWidthInPoints), PointStr(fwlDenom));
                mFileLogger.WriteLine(s, mnTabLevel);
                s = string.Format("Rising Width Limit:\t{0}", PointStr(risingWidthLimit));
                mFileLogger.WriteLine(s, mnTabLevel);
                s = string.Format("Falling Width Limit:\t{0}", PointStr(fallingWidthLimit));
                mFileLogger.WriteLine(s, mnTabLevel);
                s = string.Format("Done Determine Feature Width Limits", --mnTabLevel);
                mFileLogger.WriteLine(s, mnTabLevel);
            }

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("First pass - find reflective features and build array with those removed.", mnTabLevel++);
            }
            // Derivative magnitudes are capped at 3000 before smoothing, so a few very large
            // reflections cannot dominate the moving average that sets the local threshold.
            int[] absData = new int[dataLength];
            int[] absClamp = new int[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                absData[i] = Math.Abs(TraceDx[i]);
                absClamp[i] = Math.Min(3000, absData[i]);
            }
            int[] filt = new int[dataLength];
            LowPassFilter(absClamp, filt, nStartPoint, nEndPoint, maWindow);
            int[] thresholds = new int[dataLength];
            int pulseWidthInTraceDistance = mTrace.PulseWidth;
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(pulseWidthInTraceDistance);
            int filterOffset = DetermineFilterOffset(parms);
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(pulseWidthInTraceDistance);
            int filterFactor = DetermineFilterFactor(parms);
            // filt is floored at 1 so the threshold never drops to the bare offset. Example:
            // offset 100, filtered 200 and factor 5 give 1100.
            for (int i = 0; i < dataLength; i++)
            {
                filt[i] = Math.Max(1, filt[i]);

                if (filterFactor != 1)
                {
                    thresholds[i] = filterOffset + filt[i] * filterFactor;
                }
                else
                {
                    thresholds[i] = filterOffset + filt[i];
                }
            }
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Scanning data looking for Rising and Falling features", mnTabLevel);
                mFileLogger.WriteLine();
                s = string.Format("thresholds[i] = {0} + filtered absClamp (at {1})) * {2}", filterOffset, 3000, filterFactor);
                mFileLogger.WriteLine(s, mnTabLevel);
                mFileLogger.WriteLine("Checking for Rising Threshold crossing = current TraceDx < -current Threshold", ++mnTabLevel);
                s = string.Format("Valid Rising Feature = featureEnd <= nEndPoint + 1 && featureEnd - featureStart > {0}", risingWidthLimit);
                mFileLogger.WriteLine(s, --mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Checking for Falling Threshold crossing = TraceDx[i] > thresholds[i] * 3 / 4", mnTabLevel);
                s = string.Format("Valid Falling feature = featureEnd - featureStart > {0}", fallingWidthLimit);
                mFileLogger.WriteLine(s, mnTabLevel);

                mFileLogger.WriteLine(); mFileLogger.WriteLine("Start Scanning Data now.", mnTabLevel++);
                if (mnLogLevel > 1)
                {
                    int[] featThresh = new int[dataLength];
                    int[] featThreshPos = new int[dataLength];
                    for (int i = 0; i < dataLength; i++)
                    {
                        featThresh[i] = -thresholds[i];
                        featThreshPos[i] = thresholds[i] * 3 / 4;
                    }
                    FileLogger logger = null;
                    SetupLogging("RefFeatureScan1stPass.csv", mnLogLevel, true, ref logger);
                    List<KeyValuePair<string, int[]>> dataToWrite = new List<KeyValuePair<string, int[]>>(9);
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("filt", filt));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds", thresholds));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("-thresholds", featThresh));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds * 3 / 4", featThreshPos));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("absData", absData));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
                    DumpPointsToLogger(dataToWrite, logger);
                    logger.Close();
                }
            }
            int featureCount = -1;
            int featureStart = 0;
            int featureEnd = 0;
            int count = 0;
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            double thresholdMult = DetermineThresholdLimitMultiplier(parms);
            // The first pass only finds threshold crossings. Negative runs count as rising,
            // positive runs above threshold × thresholdMult count as falling. Runs wider than
            // their width limit have absClamp set to 1 across them, so the second pass's
            // thresholds are not inflated by the event itself. Features built here exist only for
            // the log.
            for (int i = nStartPoint; i < nEndPoint; i++)
            {
                int nCurTraceDx = TraceDx[i];
                int nCurThresholds = thresholds[i];
                if (TraceDx[i] < -thresholds[i])
                {
                    // Features start one point before the first crossing.
                    featureStart = i > 0 ? i - 1 : i;
                    while (i < nEndPoint && TraceDx[i] < -thresholds[i])
                    {
                        i++;
                    }
                    // featureEnd is the first point no longer past the threshold. Example: start
                    // 99, end 110 and a limit of 5 give width 11, so absClamp indices 98 through
                    // 110 become 1. setEnd is exclusive.
                    featureEnd = i > nEndPoint ? nEndPoint : i;
                    if (featureEnd - featureStart > risingWidthLimit)
                    {
                        int setOff = Math.Max(0, featureStart - 1);
                        int setEnd = Math.Min(nEndPoint, featureEnd + 1);
                        for (int iSet = setOff; iSet < setEnd; iSet++)
                        {
                            absClamp[iSet] = 1;
                        }
                        if (mnLogLevel > 0)
                        {
                            Feature newFeat = new Feature();
                            newFeat.FeatureType = FeatureTypes.Rising;
                            newFeat.Location = newFeat.Start = featureStart;
                            newFeat.EndLocation = newFeat.End = featureEnd;
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Rising - found valid feature: " + count++, mnTabLevel);
                            ++mnTabLevel;
                            s = string.Format("Set {0} to {1} from {2} to {3}", "absClamp", "1", setOff, setEnd);
                            mFileLogger.WriteLine(s, mnTabLevel);
                            mFileLogger.WriteLine("featureEnd at TraceDx[i] < -thresholds[i]", mnTabLevel);
                            mFileLogger.WriteLine(nCurTraceDx + " < " + -nCurThresholds, mnTabLevel + 1);
                            mFileLogger.WriteLine("featureEnd <= nEndPoint + 1 && featureEnd - featureStart > widthLimit", mnTabLevel);
                            mFileLogger.WriteLine(featureEnd + " <= " + (nEndPoint + 1) + " && " + featureEnd + " - " + featureStart + " > " + risingWidthLimit, mnTabLevel + 1);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("featureEnd found when i > nEndPoint || TraceDx[i] >= -thresholds[i]", mnTabLevel);
                            s = string.Format("{0} > {1}{2}", i, nEndPoint, i < dataLength ? " || " + TraceDx[i] + " >= " + -thresholds[i] : "");
                            mFileLogger.WriteLine(s, mnTabLevel + 1);
                            mFileLogger.WriteLine();
                            FeatureToFileLogger(newFeat);
                            mnTabLevel--;
                        }
                    }
                }
                // A run can push i to the end of the data, and the falling check below indexes
                // TraceDx[i].
                if (i >= dataLength)
                {
                    break;
                }
                // i is not advanced after a rising run, so a falling run that starts exactly where
                // the rising one stopped is still caught.
                if (i < dataLength && TraceDx[i] > thresholds[i] * thresholdMult)
                {
                    featureStart = i > 0 ? i - 1 : i;
                    while (i < nEndPoint && TraceDx[i] > thresholds[i] * thresholdMult)
                    {
                        i++;
                    }
                    featureEnd = i > nEndPoint ? nEndPoint : i;
                    if (featureEnd - featureStart > fallingWidthLimit)
                    {
                        int setOff = Math.Max(0, featureStart - 1);
                        int setEnd = Math.Min(nEndPoint, featureEnd + 1);
                        for (int iSet = setOff; iSet < setEnd; iSet++)
                        {
                            absClamp[iSet] = 1;
                        }
                        if (mnLogLevel > 0)
                        {
                            Feature newFeat = new Feature();
                            newFeat.FeatureType = FeatureTypes.Falling;
                            newFeat.Location = newFeat.Start = featureStart;
                            newFeat.EndLocation = newFeat.End = featureEnd;
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Falling - found Valid feature: " + count++, mnTabLevel);
                            ++mnTabLevel;
                            s = string.Format("Set {0} to {1} from {2} to {3}", "absClamp", "1", setOff, setEnd);
                            mFileLogger.WriteLine(s, mnTabLevel);
                            bool mult = true;
                            s = string.Format("TraceDx[i] > thresholds[i]{0}", mult ? " * 3 / 4":"");
                            mFileLogger.WriteLine(s, mnTabLevel);
                            int threshMulVal = nCurThresholds;
                            if (mult)
                            {
                                threshMulVal = nCurThresholds * 3 / 4;
                            }
                            s = string.Format("{0} > {1}", nCurTraceDx, threshMulVal);
                            mFileLogger.WriteLine(s, mnTabLevel + 1);
                            mFileLogger.WriteLine("featureEnd - featureStart > widthLimit", mnTabLevel);
                            s = string.Format("{0} - {1} > {2}", featureEnd, featureStart, fallingWidthLimit);
                            mFileLogger.WriteLine(s, mnTabLevel + 1);
                            mFileLogger.WriteLine();
                            s = string.Format("featureEnd found when i > nEndPoint || TraceDx[i] <= thresholds[i]{0}", mult ? " * 3 / 4" : "");
                            mFileLogger.WriteLine(s, mnTabLevel);
                            threshMulVal = (i < dataLength ? thresholds[i] : int.MinValue);
                            if (mult && i < dataLength)
                            {
                                threshMulVal = thresholds[i] * 3 / 4;
                            }
                            s = string.Format("{0} > {1}{2}", i, nEndPoint, i < dataLength ? " || " + TraceDx[i] + " <= " + -threshMulVal : "");
                            mFileLogger.WriteLine(s, mnTabLevel + 1);
                            FeatureToFileLogger(newFeat);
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

            int[] filt2 = new int[dataLength];
            int[] thresholds2 = new int[dataLength];
            // The second-pass thresholds come from absClamp with first-pass runs flattened to 1.
            // Around detected events the threshold therefore tracks the backscatter noise, not the
            // event. Only indices in the search range are filled, so the rest stay 0.
            LowPassFilter(absClamp, filt2, nStartPoint, nEndPoint, maWindow);
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(pulseWidthInTraceDistance);
            filterOffset = DetermineFilterOffset2ndPass(parms);
            parms = new ArrayList();
            parms.Add(UseAltMethod);
            parms.Add(pulseWidthInTraceDistance);
            filterFactor = DetermineFilterFactor2ndPass(parms);
            for (int i = nStartPoint; i < nEndPoint; i++)
            {
                thresholds2[i] = filterOffset + filt2[i] * filterFactor;
            }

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
                int[] featThresh = new int[dataLength];
                int[] featThreshPos = new int[dataLength];
                int[] featThresh2 = new int[dataLength];
                int[] featThreshPos2 = new int[dataLength];
                for (int i = 0; i < dataLength; i++)
                {
                    featThresh[i] = -thresholds[i];
                    featThreshPos[i] = thresholds[i] * 3 / 4;
                    featThresh2[i] = -thresholds2[i];
                    featThreshPos2[i] = thresholds2[i] * 3 / 4;
                }
                FileLogger logger = null;
                SetupLogging("RefFeatureScan2ndPass.csv", mnLogLevel, true, ref logger);
                List<KeyValuePair<string, int[]>> dataToWrite = new List<KeyValuePair<string, int[]>>(11);
                dataToWrite.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
                dataToWrite.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
                dataToWrite.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
                dataToWrite.Add(new KeyValuePair<string, int[]>("filt2", filt2));
                dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds2", thresholds2));
                dataToWrite.Add(new KeyValuePair<string, int[]>("-thresholds2", featThresh2));
                dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds2 * 3 / 4", featThreshPos2));
                dataToWrite.Add(new KeyValuePair<string, int[]>("absData", absData));
                dataToWrite.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
                DumpPointsToLogger(dataToWrite, logger);
                logger.Close();
            }

            // Half a pulse width is the overlap tolerance used when deciding whether an enhanced
            // feature duplicates a second-pass feature.
            int halfWindow = mnPulseWidthInPoints >> 1;

            parms = new ArrayList();
            parms.Add(UseAltMethod);
            thresholdMult = DetermineThresholdLimitMultiplier2ndPass(parms);
            // The second pass repeats the crossing search with thresholds2 and adds the features.
            // Each one records the maximum and minimum data values, and their positions, over
            // Start to End inclusive. The matching stage uses those values.
            for (int i = nStartPoint; i < nEndPoint; i++)
            {
                int nCurTraceDx = TraceDx[i];
                int nCurThresholds = thresholds2[i];
                if (TraceDx[i] < -thresholds2[i])
                {
                    featureStart = i > 0 ? i - 1 : 0;
                    while (i < nEndPoint && TraceDx[i] < -thresholds2[i])
                    {
                        i++;
                    }
                    featureEnd = i > nEndPoint ? nEndPoint : i;
                    if (featureEnd <= nEndPoint && featureEnd - featureStart > risingWidthLimit)
                    {
                        // featureCount restarts at each rising feature and goes up per falling
                        // feature, so the log shows how many falling features followed the last
                        // rising one.
                        featureCount = -1;
                        Feature newFeat = new Feature();
                        newFeat.FeatureType = FeatureTypes.Rising;
                        newFeat.Location = newFeat.Start = featureStart;
                        newFeat.EndLocation = newFeat.End = featureEnd;

                        // Max starts at 0, so a span of all-negative data reports Max 0 at
                        // position 0. Min starts at int.MaxValue, so any data lowers it.
                        int maxVal = 0;
                        int maxPt = 0;
                        int minVal = int.MaxValue;
                        int minPt = 0;
                        for (int bLoc = newFeat.Start; bLoc <= newFeat.End; bLoc++)
                        {
                            if (TraceData[bLoc] > maxVal)
                            {
                                maxVal = TraceData[bLoc];
                                maxPt = bLoc;
                            }
                            if (TraceData[bLoc] < minVal)
                            {
                                minVal = TraceData[bLoc];
                                minPt = bLoc;
                            }
                        }
                        newFeat.Max = maxVal;
                        newFeat.MaxLocation = maxPt;
                        newFeat.Min = minVal;
                        newFeat.MinLocation = minPt;

                        try
                        {
                            features.Add(newFeat);
                        }
                        catch (MaxCountExceededException)
                        {
                            if (featureEnd > nEndPoint * 7 / 8)
                            {
                                newFeat.FeatureType = FeatureTypes.End;
                                nEndPoint = featureEnd;
                            }
                            break;
                        }
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Rising - Added Valid feature: " + (features.Count - 1), mnTabLevel);
                            ++mnTabLevel;
                            mFileLogger.WriteLine("nCurTraceDx (" + nCurTraceDx + ") < -nCurThresholds2 (" + -nCurThresholds + ")", mnTabLevel);
                            mFileLogger.WriteLine("featureEnd (" + featureEnd + ") <= nEndPoint (" + nEndPoint + ") && featureEnd (" + featureEnd + ") - featureStart (" + featureStart + ") > 2", mnTabLevel);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("featureEnd found when i (" + i + ") > nEndPoint (" + nEndPoint + ") || nCurTraceDx (" + nCurTraceDx + ") >= -nCurThresholds2 (" + -nCurThresholds + ")", mnTabLevel);
                            FeatureToFileLogger(newFeat);
                            mnTabLevel--;
                        }
                    }
                }
                if (TraceDx[i] > thresholds2[i] * thresholdMult)
                {
                    featureStart = i > 0 ? i - 1 : 0;
                    while (i < nEndPoint && TraceDx[i] > thresholds2[i] * thresholdMult)
                    {
                        i++;
                    }
                    featureEnd = i > nEndPoint ? nEndPoint : i;
                    if (featureEnd - featureStart > fallingWidthLimit)
                    {
                        Feature newFeat = new Feature();
                        newFeat.FeatureType = FeatureTypes.Falling;
                        newFeat.Location = newFeat.Start = featureStart;
                        newFeat.EndLocation = newFeat.End = featureEnd;

                        int maxVal = 0;
                        int maxPt = 0;
                        int minVal = int.MaxValue;
                        int minPt = 0;
                        for (int bLoc = newFeat.Start; bLoc <= newFeat.End; bLoc++)
                        {
                            if (TraceData[bLoc] > maxVal)
                            {
                                maxVal = TraceData[bLoc];
                                maxPt = bLoc;
                            }
                            if (TraceData[bLoc] < minVal)
                            {
                                minVal = TraceData[bLoc];
                                minPt = bLoc;
                            }
                        }
                        newFeat.Max = maxVal;
                        newFeat.MaxLocation = maxPt;
                        newFeat.Min = minVal;
                        newFeat.MinLocation = minPt;

                        try
                        {
                            features.Add(newFeat);
                            ++featureCount;
                        }
                        catch (MaxCountExceededException)
                        {
                            if (featureEnd > nEndPoint * 7 / 8)
                            {
                                newFeat.FeatureType = FeatureTypes.End;
                                nEndPoint = featureEnd;
                            }
                            break;
                        }
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Falling - Added Valid feature: " + (features.Count - 1), mnTabLevel);
                            ++mnTabLevel;
                            mFileLogger.WriteLine("nCurTraceDx (" + nCurTraceDx + ") > nCurThresholds2 * 3 / 4 (" + (nCurThresholds * 3 / 4) + ")", mnTabLevel);
                            mFileLogger.WriteLine("featureEnd (" + featureEnd + ") - featureStart (" + featureStart + ") > 2", mnTabLevel);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("featureEnd found when i (" + i + ") > nEndPoint (" + nEndPoint + ") || nCurTraceDx (" + nCurTraceDx + ") > nCurThresholds2 * 3 / 4 (" + (nCurThresholds * 3 / 4) + ")", mnTabLevel);
                            FeatureToFileLogger(newFeat);
                            mnTabLevel--;
                            mFileLogger.WriteLine("Consecutive Falling Features: " + featureCount, mnTabLevel);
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

            // add to feature list
            if (enhancedFeatures.Count > 0)
            {
                for (int i = 0; i < enhancedFeatures.Count; i++)
                {
                    Feature curFeature = enhancedFeatures[i];
                    int nextFeatureIndex = features.FindNext(curFeature.Start);
                    int prevFeatureIndex = features.FindPrevious(curFeature.Start);
                    Feature nextFeature = nextFeatureIndex != -1 ? features[nextFeatureIndex] : null;
                    Feature prevFeature = prevFeatureIndex != -1 ? features[prevFeatureIndex] : null;
                    bool overlapNext = FeatureCollection.IsOverlapped(nextFeature, curFeature, halfWindow);
                    bool overlapPrev = FeatureCollection.IsOverlapped(prevFeature, curFeature, halfWindow);
                    if (!overlapNext && !overlapPrev)
                    {
                        try
                        {
                            features.Add(curFeature);
                        }
                        catch (MaxCountExceededException)
                        {
                            // just do not add the feature if we will exceed feature limit.
                        }
                    }
                }
            }

            // determine event match windows.
            parms = new ArrayList();
            parms.Add(mnPulseWidthInPoints);
            DetermineMaxFeatureGapInPoints(parms, mnPulseWidthInPoints);
            parms = new ArrayList();
            parms.Add(mnPulseWidthInPoints);
            int maxWidth = DetermineMaxPulseWidthInPoints(parms, mnPulseWidthInPoints);
            parms = new ArrayList();
            parms.Add(mnPulseWidthInPoints);
            int minWidth = DetermineMinPulseWidthInPoints(parms, mnPulseWidthInPoints);
            // Short pulses of under 10 points use a minimum width of 2.
            if (mnPulseWidthInPoints < 10)
            {
                minWidth = 2;
            }

            // Half the negated lowest data level is the noise-floor test. With mnLowestData 8000,
            // a derivative of -4000 or lower before a reflection is taken as leaving the noise
            // floor.
            int minNoise = -mnLowestData / 2;

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Matching transitions for reflective features: " + features.Count, mnTabLevel);
                ++mnTabLevel;
                mFileLogger.WriteLine("2PWiP Point:      " + FormatStr(mnPulseWidthInPointsX2), mnTabLevel);
                mFileLogger.WriteLine("3PWiP Point:      " + FormatStr(mnPulseWidthInPointsX3), mnTabLevel);
                mFileLogger.WriteLine("4PWiP Point:      " + FormatStr(mnPulseWidthInPointsX4), mnTabLevel);
                mFileLogger.WriteLine("2PWiP Loc:        " + LocStr(mnPulseWidthInPointsX2), mnTabLevel);
                mFileLogger.WriteLine("3PWiP Loc:        " + LocStr(mnPulseWidthInPointsX3), mnTabLevel);
                mFileLogger.WriteLine("4PWiP Loc:        " + LocStr(mnPulseWidthInPointsX4), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Min Width Pt:     " + FormatStr(minWidth), mnTabLevel);
                mFileLogger.WriteLine("Max Width Pt:     " + FormatStr(maxWidth), mnTabLevel);
                mFileLogger.WriteLine("Min Width Loc:    " + LocStr(minWidth), mnTabLevel);
                mFileLogger.WriteLine("Max Width Loc:    " + LocStr(maxWidth), mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Lowest Level:     " + mnLowestData, mnTabLevel);
                mFileLogger.WriteLine("Lowest Level / 2: " + minNoise, mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Rising Falling Threshold: " + 6000, mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Checking for Multiple where 1 rising, 2 falling", mnTabLevel);
                mFileLogger.WriteLine("If Second feature is not within RISING_FALLING_THRESHOLD(" + 6000 + ") it is removed", mnTabLevel);
                mFileLogger.WriteLine("Checking for Normal               = 1 rising 1 falling", mnTabLevel);
                mFileLogger.WriteLine("Checking for FOD bump or mulitple = 2 rising, 1 falling", mnTabLevel);
                ++mnTabLevel;
                mFileLogger.WriteLine("FOD bump = features[nFeature + 1].Start - feature.Start < nMinWidth(" + minWidth + ")", mnTabLevel);
                --mnTabLevel;
                ++mnTabLevel;
            }
            // Pairs each Rising feature with the following features that lie close together. It
            // merges them into one Reflective or MultipleReflective feature ending where the
            // chain's last Falling feature ends. It then fine-tunes the start from the noise floor
            // and the end from the slope. lastRefl makes every rising feature after the first
            // reflection pass stricter tests.
            bool lastRefl = false;
            int maxFallingPreceedsFirstRisingIndex = -1;
            int fallingTotal = 0, fallingPreceeding = 0;
            for (int i = 0; i < features.Count - 1; )
            {
                // The loop stops at the second-to-last feature, so the final feature is never used
                // to start a match.
                while (i < features.Count - 1 && features[i].FeatureType != FeatureTypes.Rising)
                {
                    ++i;
                }
                // If this was a rising feature... 
                if (i < features.Count - 1)
                {
                    // fallingTotal counts every rising feature examined, and fallingPreceeding
                    // counts those whose chain ends in a Falling feature. Their percentage becomes
                    // RisingFallingRatio, which CreateEvents compares with 30.
                    fallingTotal++;
                    Feature curFeature = features[i];
                    // After a reflection has been found, a rising feature whose data is lower at
                    // its Start than at its End is skipped.
                    if (lastRefl && TraceData[curFeature.Start] < TraceData[curFeature.End])
                    {
                        ++i;
                        continue;
                    }
                    // The allowed gap between chained features is two pulse widths, or three when
                    // the feature's minimum is under 1000. With a 20-point pulse that is 40 or 60
                    // points.
                    int levelConsecutiveMult = 2;
                    if (features[i].Min < 1000)
                    {
                        levelConsecutiveMult = 3;
                    }

                    // look for the next feature within pulse width
                    int nextEventIndex = i;
                    int nextEventEval = curFeature.End;
                    // The walk starts at i itself, whose Start lies before its own End, so the
                    // current feature is always in the chain. Each next feature joins while its
                    // Start is within the gap of the previous member's End.
                    while (nextEventIndex < features.Count
                        && features[nextEventIndex].Start - nextEventEval < mnPulseWidthInPoints * levelConsecutiveMult)
                    {
                        nextEventEval = features[nextEventIndex].End;
                        nextEventIndex++;
                    }
                    bool isAtEnd = false;
                    // Running off the list means every remaining feature joined, so the index
                    // steps back to the last one.
                    if (nextEventIndex >= features.Count)
                    {
                        isAtEnd = true;
                        nextEventIndex--;
                    }
                    // Otherwise the index stopped on the first feature outside the gap and steps
                    // back to the last member. A gap exactly equal to the limit stays in the
                    // chain.
                    if (features[nextEventIndex].Start - nextEventEval > mnPulseWidthInPoints * levelConsecutiveMult)
                    {
                        nextEventIndex--;
                    }
                    // find the last falling feature in the chain.
                    int lastIncludedEventIndex = nextEventIndex;
                    // The chain is trimmed back to its last Falling member. With none, a single
                    // non-falling successor is dropped when both features span under 500 in data.
                    // That leaves the rising feature standing alone.
                    while (lastIncludedEventIndex > i)
                    {
                        if (features[lastIncludedEventIndex].FeatureType == FeatureTypes.Falling)
                        {
                            break;
                        }
                        lastIncludedEventIndex--;
                    }
                    if (lastIncludedEventIndex > i)
                    {
                        nextEventIndex = lastIncludedEventIndex;
                    }
                    else if (nextEventIndex == i + 1 && !features[nextEventIndex].IsFalling
                        && features[i].Max - features[i].Min < 500 && features[nextEventIndex].Max - features[nextEventIndex].Min < 500)
                    {
                        nextEventIndex = i;
                    }

                    if (nextEventIndex > i && features[nextEventIndex].IsFalling)
                    {
                        fallingPreceeding++;
                    }

                    // A lone rising feature becomes Reflective if it is the first reflection.
                    // After that it needs a minimum under 1000 and a span over 15000, or it is
                    // skipped.
                    if (nextEventIndex == i)
                    {
                        if (!lastRefl)
                        {
                            curFeature.FeatureType = FeatureTypes.Reflective;
                        }
                        else if (features[i].Min < 1000 && curFeature.Max - curFeature.Min > 15000)
                        {
                            curFeature.FeatureType = FeatureTypes.Reflective;
                        }
                        else
                        {
                            i++;
                            continue;
                        }
                    }
                    lastRefl = true;
                    Feature curEvtEnd = features[nextEventIndex];

                    // A chain of three or more that reaches the list's end is skipped whole when
                    // its rising feature sits above 5000 with a span under 5000. i jumps to the
                    // chain's end.
                    if (isAtEnd && nextEventIndex > i + 1 && curFeature.Min > 5000 && curFeature.Max - curFeature.Min < 5000)
                    {
                        if (nextEventIndex > i)
                        {
                            i = nextEventIndex;
                        }
                        else
                        {
                            i++;
                        }
                        continue;
                    }

                    // Two members make a Reflective feature; longer chains make a
                    // MultipleReflective one. The merged feature takes the chain end's End.
                    curFeature.FeatureType = nextEventIndex - i > 1 ? FeatureTypes.MultipleReflective : FeatureTypes.Reflective;
                    bool isRisingFallingOnly = (nextEventIndex - i == 1);
                    // The most recent merged feature's index is kept for the NoiseEnd culling that
                    // runs only when mUseOrigAutoEvents is false.
                    maxFallingPreceedsFirstRisingIndex = i;
                    curFeature.EndLocation = curFeature.End = curEvtEnd.End;

                    // Chain members are removed from the highest index down, so the indices still
                    // to be removed stay valid.
                    while (nextEventIndex > i)
                    {
                        features.RemoveAt(nextEventIndex--);
                    }

                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("1 Rising, 1 Falling - Check for Single or Multiple", mnTabLevel);
                        mFileLogger.WriteLine("&& feature1.Start (" + curEvtEnd.Start + ") - feature.Start (" + curFeature.Start + ") < nMaxWidth(" + maxWidth + ")", mnTabLevel);
                        mFileLogger.WriteLine("&& feature1.Start (" + curEvtEnd.Start + ") - feature.Start (" + curFeature.Start + ") > nMinWidth(" + minWidth + ")", mnTabLevel);
                        mFileLogger.WriteLine("tooWideForSingle = feature1.Start (" + curEvtEnd.Start + ") - feature.Start (" + curFeature.Start + ") > mnPulseWidthInPointsX2 (" + mnPulseWidthInPointsX2 + ")", mnTabLevel);
                        mFileLogger.WriteLine();
                        ++mnTabLevel;
                        FeatureToFileLogger(curFeature);
                        FeatureToFileLogger(curEvtEnd);
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("1st Rising:  " + DbStr(TraceData[curFeature.Start]), mnTabLevel);
                        mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[curEvtEnd.Start]), mnTabLevel);
                        mnTabLevel--;
                    }

					// New Matching Algorithm using Reflective regions (if Rising and Falling initial features
					//  are used for the start and end, then they must be too short to reach saturation, so 
					//  this means that not have a valid feature header, so use the reflective feature since it
					//  will identify where the high level reflectivity is originating from).

                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("Using current feature fine tuning start and end.", mnTabLevel);
                        mnTabLevel++;
                        mFileLogger.WriteLine("Removing feature1" + (!isRisingFallingOnly ? " and feature2 from feature list." : ""), mnTabLevel);
                        mFileLogger.WriteLine();
                        mnTabLevel--;
                        mFileLogger.WriteLine("Looking back for first positive slope out of the Noise Floor.", mnTabLevel);
                    }
                    // The look-back covers up to four pulse widths left of Start. A derivative at
                    // or below minNoise stops all further matching; for multiple chains it must
                    // also lie past the first pulse width. The first positive derivative marks the
                    // noise-floor edge, and offset is set just after it.
                    bool inNoiseFloor = true;
                    bool foundNoiseFloor = false;
                    int offset;
                    for (offset = curFeature.Start - 1; offset > Math.Max(curFeature.Start - mnPulseWidthInPointsX4, -1); offset--)
                    {
                        if (TraceDx[offset] <= minNoise && (isRisingFallingOnly
                            || (!isRisingFallingOnly && offset > mnPulseWidthInPoints)))
                        {
                            inNoiseFloor = false;
                            break;
                        }
                        if (TraceDx[offset] > 0)
                        {
                            foundNoiseFloor = true;
                            offset++;
                            break;
                        }
                    }

                    if (!inNoiseFloor)
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine("Noise Floor detected - quitting", mnTabLevel--);
                        }
                        // This break leaves the whole matching loop, so every later rising feature
                        // stays unmatched and is removed in the culling step.
                        break;
                    }
                    else if (!foundNoiseFloor)
                    {
                        if (mnLogLevel > 0)
                        {
                            string msg = string.Format("Not found changing reflective feature point from {0} to {1}", offset, curFeature.Start);
                            mFileLogger.WriteLine();
                            mFileLogger.WriteLine(msg, mnTabLevel);
                        }
                        // When neither condition was met in the look-back, the search restarts
                        // from the feature's own Start.
                        offset = curFeature.Start;
                    }
					// Now look for the edge of the "Noise Floor" by:
					// 1. Start at the beginning of the reflective event.
					// 2. Keep going left until crossing epsilon (end point?) in the rising falling threshold direction.
					// 3. Keep going left until the edge of the noise floor is found.

                    int leftLimit = curFeature.Start - mnPulseWidthInPointsX3;
                    if (i > 0 && leftLimit < features[i - 1].End)
                    {
                        leftLimit = features[i - 1].End;
                    }
                    if (leftLimit < 0)
                    {
                        leftLimit = 0;
                    }
                    // The noise band is three standard deviations of the derivative between offset
                    // and leftLimit, taken in whichever order is ascending. A 50 margin is added
                    // only in the outer case. The band is at least 100, so σ = 40 gives -120 and σ
                    // = 20 gives -100. Start moves to one point before the first derivative below
                    // the band. Without such a point, Start stays where it was.
                    bool preferInner = offset > leftLimit;  
                    if (preferInner || isRisingFallingOnly)
                    {
						int leftStart = preferInner ? leftLimit : offset;
						int leftEnd = preferInner ? offset : leftLimit;

                        int marginOfError = preferInner ? 0 : 50;
                        // compute the standard deviation of the first pulsewidth to determine how significant the reflective bump is.
                        int dxThreshold = 3 * MathEx.StandardDeviation(TraceDx, leftStart, leftEnd);
                        dxThreshold = -(Math.Abs(dxThreshold) + marginOfError);
                        dxThreshold = Math.Min(dxThreshold, -100);
						// Look back for the noise floor.
                        for (; offset <= curFeature.Start; offset++)
                        {
                            if (TraceDx[offset] < dxThreshold)
                            {
                                break;
                            }
                        }
                    }
                    curFeature.Start = Math.Max(0, offset - 1);

                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine();
                        mnTabLevel++;
                        FeatureToFileLogger(curFeature);
                        mnTabLevel--;
                        mFileLogger.WriteLine("Done Fine Tuning Start", mnTabLevel);
                    }

                    // The end may grow to one LSA window before the next feature, or to
                    // mnLimitPoint for the last feature.
                    int maxEnd = mnLimitPoint;
                    if (i < features.Count - 1)
                    {
                        maxEnd = features[i + 1].Start - nLSAWindow;
                    }

					// Fine tune the reflective end by:
					// 1. Starting at the end of the reflective event keep moving right until the
					//      slope is less than 500.
					// 2. Add the end offset for the pulse width, limited by the next feature and the end point.
					// 3. If the tail is too long, mark the feature as the end and set the new end point.
					int iPulse;
                    // End follows the walk until the absolute slope drops under 500. If it never
                    // does, End stops at maxEnd - 1. If EndLocation is already at or past maxEnd,
                    // End is unchanged.
                    for (iPulse = curFeature.EndLocation; iPulse < maxEnd; iPulse++)
                    {
                        curFeature.End = iPulse;
                        if (Math.Abs(TraceSlope[iPulse]) < 500)
                        {
                            break;
                        }
                    }

                    ArrayList endParms = new ArrayList();
                    endParms.Add(pulseWidthInTraceDistance);
                    // A pulse-width-dependent tail is added to End. The result is capped at the
                    // next feature's Start and at nEndPoint, and End and EndLocation are both set
                    // to it.
                    int pWidthEndOffset = DetermineEndOffset(endParms, mnPulseWidthInPoints);
                    int end = curFeature.End + pWidthEndOffset;
                    Feature nextFeat = i < features.Count - 1 ? features[i + 1] : null;
                    if (nextFeat != null)
                    {
                        end = Math.Min(nextFeat.Start, end);
                    }
                    int priorEndLocation = curFeature.EndLocation;
                    curFeature.EndLocation = curFeature.End = Math.Min(nEndPoint, end);

                    if (curFeature.End - priorEndLocation > mnPulseWidthInPointsX6 && curFeature.Start > mnPulseWidthInPointsX3)
                    {
                        if (curFeature.EndLocation > LONG_TAIL_FRACTION * mnLimitPoint || curFeature.End >= maxEnd - 2)
                        {
                            curFeature.FeatureType = FeatureTypes.End;
                            nEndPoint = curFeature.End - 1;
                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine("Tail is too long", mnTabLevel);
                                ++mnTabLevel;
                                mFileLogger.WriteLine("feature.End (" + curFeature.End + ") - feature.EndLocation (" + curFeature.EndLocation + ") = " + (curFeature.End - curFeature.EndLocation) + " > mnPulseWidthInPoints * 5 (" + mnPulseWidthInPointsX5 + ")", mnTabLevel);
                                mnTabLevel--;
                            }
                            break;
                        }
                    }
                    if (mnLogLevel > 0)
                    {
                        bool slopeFound = curFeature.End != maxEnd;
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("Fine Tuning end looking for first slope < 500", mnTabLevel);
                        mFileLogger.WriteLine("Slope Found: " + slopeFound, mnTabLevel);
                        mnTabLevel++;
                        FeatureToFileLogger(curFeature);
                        mnTabLevel--;
                        mFileLogger.WriteLine("Done Fine Tuning end", mnTabLevel);
                    }
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine();
                        mFileLogger.WriteLine("Matched rising and falling edges for a reflective event: " + (features.Count - 1), mnTabLevel);
                        mnTabLevel++;
                        FeatureToFileLogger(curFeature);
                        mnTabLevel--;
                    }
                }
            }
            // Example: 3 falling-terminated chains out of 4 rising features gives a ratio of 75.
            // With no rising features the ratio is 0, which makes CreateEvents try the alternative
            // scan.
            if (fallingTotal > 0)
            {
                RisingFallingRatio = (fallingPreceeding * 100) / fallingTotal;
            }
            else
            {
                RisingFallingRatio = 0;
            }
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Done Matching transitions for reflective features: " + features.Count, --mnTabLevel);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Culling remaining Rising and Falling features.", mnTabLevel++);
            }
            // Remove any false junctions after the end of the fiber.
            if (!mUseOrigAutoEvents)
            {
                int pwDist = mnPulseWidthInPoints / 2;
                if (maxFallingPreceedsFirstRisingIndex >= 0)
                {
                    if (features[maxFallingPreceedsFirstRisingIndex].FeatureType != FeatureTypes.End)
                    {
                        int closeCount = 0;
                        int countStart = -1;
                        for (int i = maxFallingPreceedsFirstRisingIndex + 2; i < features.Count; i++)
                        {
                            if (features[i].Start - features[i - 1].End < pwDist)
                            {
                                if (++closeCount == 1)
                                {
                                    countStart = i - 1;
                                }
                                else if (closeCount > 3)
                                {
                                    features[countStart].FeatureType = FeatureTypes.NoiseEnd;
                                    break;
                                }
                            }
                            else
                            {
                                countStart = -1;
                                closeCount = 0;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = features.Count - 1; i > 0; i--)
                    {
                        if (features[i].Start - features[i - 1].End < pwDist)
                        {
                            continue;
                        }
                        features[i].FeatureType = FeatureTypes.NoiseEnd;
                        break;
                    }
                }
            }

            // Remove unused rising and falling low level features.
            int next = 0;
            int risingCount = 0;
            int fallingCount = 0;
            for (int i = features.Count - 1; i >= 0; i--)
            {
                Feature curFeature = features[i];
                if (curFeature.IsRising || curFeature.IsFalling)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Removing unused ref feature: " + (i + 1), mnTabLevel);
                        ++mnTabLevel;
                        FeatureToFileLogger(curFeature);
                        mnTabLevel--;
                        next++;
                        if (curFeature.IsRising)
                        {
                            risingCount++;
                        }
                        else if (curFeature.IsFalling)
                        {
                            fallingCount++;
                        }
                    }
                    features.Remove(curFeature);
                }
            }
            if (mnLogLevel > 0)
            {
                string msg = "Removed {0} features: {1} Rising and {2} Falling leaving {3}";
                msg = string.Format(msg, next, risingCount, fallingCount, features.Count);
                mFileLogger.WriteLine(msg, mnTabLevel + 1);
                mFileLogger.WriteLine("Done Culling remaining Rising and Falling features.", --mnTabLevel);
                mFileLogger.WriteLine("Done RefFeaureScan: " + features.Count, --mnTabLevel);

                if (mnLogLevel > 1)
                {
                    int[] featThresh = new int[dataLength];
                    int[] featThreshPos = new int[dataLength];
                    int[] featThresh2 = new int[dataLength];
                    int[] featThreshPos2 = new int[dataLength];
                    int[] thresh2 = new int[dataLength];
                    for (int i = 0; i < dataLength; i++)
                    {
                        featThresh[i] = -thresholds[i];
                        featThreshPos[i] = thresholds[i] * 3 / 4;
                        featThresh2[i] = -thresholds2[i];
                        featThreshPos2[i] = thresholds2[i] * 3 / 4;
                        thresh2[i] = thresholds2[i] * 4 / 5;
                    }
                    FileLogger logger = null;
                    SetupLogging("RefFeatureScan" + mTrace.Wavelength + ".csv", mnLogLevel, true, ref logger);
                    List<KeyValuePair<string, int[]>> dataToWrite = new List<KeyValuePair<string, int[]>>(15);
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("filt", filt));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("filt2", filt2));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds", thresholds));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("-thresholds", featThresh));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds * 3 / 4", featThreshPos));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds2", thresholds2));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("-thresholds2", featThresh2));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds2 * 3 / 4", featThreshPos2));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("thresholds2 * 4 / 5", thresh2));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("absData", absData));
                    dataToWrite.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
                    DumpPointsToLogger(dataToWrite, logger);
                    logger.Close();
                }
            }
        }

        // Sets the RIGHT side now...
        private void SetLSALocations(int nEventIndex, int nEndIndex, int nPrevious, int nNext, int nTry,
            out int nFarLeft, out int nNearLeft, out int nNearRight, out int nFarRight)
        {
            // The left pair is set first. The right factor is 1, or 4 for pulses under 10 points,
            // multiplied by nTry. Example: 20-point pulse, nTry 1, offset 10: FarRight = End +
            // 200, capped at next - 2 and at mnLimitPoint. NearRight comes out as End + 1 and is
            // pushed to End + 10. If that passes FarRight, both become End + 10, even when that
            // lies beyond the next feature.
            SetLSALocations(nEventIndex, nPrevious, nTry, out nFarLeft, out nNearLeft);

            nFarRight = 0;
            nNearRight = 0;
            if (nNext != -1)
            {
                int factor = 1;
                if (mnPulseWidthInPoints < 10)
                {
                    factor += 3;
                }
                factor *= nTry;
                nFarRight = nEndIndex + factor * mnPulseWidthInPoints * FAR_RIGHT_LSA_OFFSET;
                if (nFarRight > nNext - 2)
                {
                    nFarRight = nNext - 2;
                }
                if (nFarRight > mnLimitPoint)
                {
                    nFarRight = mnLimitPoint;
                }
                nNearRight = nEndIndex + FAR_RIGHT_LSA_OFFSET - RIGHT_LSA_LENGTH;
                if (nNearRight < nEndIndex + 10)
                {
                    nNearRight = nEndIndex + 10;
                }
                if (nNearRight > nFarRight)
                {
                    nNearRight = nFarRight = nEndIndex + 10;
                }
            }
        }

        // Sets the left side.
        private void SetLSALocations(int nEventIndex, int nPrevious, int nTry,
            out int nFarLeft, out int nNearLeft)
        {
            // Without a previous feature both left markers stay 0.
            nFarLeft = 0;
            nNearLeft = 0;
            if (nPrevious != -1)
            {
                int factor = 1;
                if (mnPulseWidthInPoints < 10)
                {
                    factor += 3;
                }
                factor *= nTry;
                // Example: a 5-point pulse on the second try gives factor (1 + 3) × 2 = 8, so
                // FarLeft = Event - 400, raised to one past the previous feature's end if needed.
                // NearLeft is Event - 1, pulled to Event - 2. If that falls before FarLeft, both
                // become Event - 2.
                nFarLeft = nEventIndex - factor * mnPulseWidthInPoints * FAR_LEFT_LSA_OFFSET;
                if (nFarLeft < nPrevious + 1)
                {
                    nFarLeft = nPrevious + 1;
                }
                nNearLeft = nEventIndex - FAR_LEFT_LSA_OFFSET + LEFT_LSA_LENGTH;
                if (nNearLeft > nEventIndex - 2)
                {
                    nNearLeft = nEventIndex - 2;
                }
                if (nNearLeft < nFarLeft)
                {
                    nNearLeft = nFarLeft = nEventIndex - 2;
                }
            }
        }

        private void ValidateFiberIDEvents(CTrace trace, int[] TraceData)
        {
            // FiberID is cleared first, so every early return and every unhandled box type leaves
            // it at 0.
            int fiberID = 0;
            trace.FiberID = fiberID;
            if (trace.TR == null)
            {
                return;
            }

            int endTR;
            double threshold;
            switch (trace.TR.Type)
            {
                case TRTypes.Type1:
                    // Type1 needs both final events inside the reflectance band before FindFiberID
                    // is trusted with them.
                    if (trace.Events.Count >= 2 && trace.Events[trace.Events.Count - 1].Reflectance < 0 &&
                        trace.Events[trace.Events.Count - 1].Reflectance >= TR_REFL_THRESH &&
                        trace.Events[trace.Events.Count - 2].Reflectance < 0 &&
                        trace.Events[trace.Events.Count - 2].Reflectance >= TR_REFL_THRESH)
                    {
                        fiberID = FindFiberID(trace);
                    }
                    break;
                case TRTypes.Type2:
                    // trace contains driver TR units. No validation needed.
                    break;
                case TRTypes.Type3:
                    if (trace.Events.Count >= 2)
                    {
                        endTR = -1;
                        threshold = TR_REFL_THRESH;
                        // The last in-band reflection from the back is kept, and every event after
                        // it is deleted. The kept event becomes the End event with zero loss and
                        // zeroed markers 2 and 3, so it must have at least four markers.
                        for (int i = trace.Events.Count - 1; i >= 0; i--)
                        {
                            if (trace.Events[i].Reflectance < 0 &&
                                trace.Events[i].Reflectance >= threshold)
                            {
                                if (mnLogLevel > 0)
                                {
                                    mFileLogger.WriteLine("Last reflective event found at " + i + ". Deleting subsequent events.", 2);
                                }
                                while (i < trace.Events.Count - 1)
                                {
                                    trace.Events.RemoveAt(i + 1);
                                }

                                trace.Events[i].Type = EventTypes.End;
                                trace.Events[i].Loss = 0;
                                trace.Events[i].Markers[2].Location.RawMillimeters = 0;
                                trace.Events[i].Markers[3].Location.RawMillimeters = 0;
                                if (mnLogLevel > 0)
                                {
                                    mFileLogger.WriteLine("Remarked End event: " + trace.Events[i].ToString(), 2);
                                }
                                break;
                            }
                        }
                        // The reference reflection is the next in-band event before the new last
                        // event.
                        for (int i = trace.Events.Count - 2; i >= 0; i--)
                        {
                            if (trace.Events[i].Reflectance < 0 &&
                                trace.Events[i].Reflectance >= threshold)
                            {
                                endTR = i;
                                break;
                            }
                        }
                        if (endTR == -1)
                        {
                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine("TR Box not found. Must have two reflective events at the end.", 1);
                            }
                        }
                        else
                        {
                            // Removing at i without advancing deletes every event strictly between
                            // the reference and the last event, so FindFiberID measures between
                            // exactly those two.
                            for (int i = endTR + 1; i < trace.Events.Count - 1; )
                            {
                                if (mnLogLevel > 0)
                                {
                                    mFileLogger.WriteLine("Removing event between TR events (" + i + "): " + trace.Events[i], 2);
                                }
                                trace.Events.RemoveAt(i);
                            }
                            fiberID = FindFiberID(trace);
                            if (fiberID != 0)
                            {
                                // With a valid fibre number, the "Link End" event is matched or
                                // added at the reference location minus the lead-in length, within
                                // a match span of one pulse width.
                                TraceDistance matchDist = new TraceDistance(trace, trace.Events[endTR].Location.RawMillimeters - trace.TR.LeadInLength.RawMillimeters);
                                TraceDistance addDist = new TraceDistance(trace);
                                addDist.Points = mnPulseWidthInPoints;
                                MatchOrAddEvent(TraceData, trace.Events, matchDist, addDist, "Link End");
                            }
                        }
                    }
                    else
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("TR Box not found. Not enough events. Must have at least 2.", 1);
                        }
                    }
                    break;
                case TRTypes.Type4:
                    // trace contains driver TR units. No validation needed.
                    break;
                case TRTypes.None:
                default:
                    break;
            }
            int linkStart = -1;
            int linkEnd = -1;
            // The last event whose comment contains each marker text wins. Every event must have a
            // non-null Comment.
            for (int i = 0; i < trace.Events.Count; i++)
            {
                if (trace.Events[i].Comment.IndexOf("Link Start") >= 0)
                {
                    linkStart = i;
                }
                if (trace.Events[i].Comment.IndexOf("Link End") >= 0)
                {
                    linkEnd = i;
                }
            }
            if (linkStart != -1 && linkEnd != -1)
            {
                // A link end before the link start invalidates the fibre number and removes the
                // "Link End" text from that event's comment.
                if (linkEnd < linkStart)
                {
                    // fix goofed up events.
                    fiberID = 0;
                    trace.Events[linkEnd].Comment = trace.Events[linkEnd].Comment.Replace("Link End", string.Empty);
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Link End Event (" + linkEnd + ") before start (" + linkStart + "). Fiber ID Invalid.", 2);
                    }
                }
            }
            trace.FiberID = fiberID;
        }
        #region Zero Restore
        /// <summary>
        /// Zero Restore balances the reference level to "0" by taking the average value of the
        /// small differentials among the first data points (up to 1000) and
        /// subtracting it from every point of the output array.
        /// </summary>
        /// <param name="InputArray">Input array of slope differentials.</param>
        /// <param name="OutputArray">Scaled array of results.</param>
        private void ZeroRestore(int[] InputArray, int[] OutputArray)
        {
            // Averages the values with magnitude under the zero-clamp threshold among the first
            // points, up to 1000, half the array and mnLimitPoint. It then subtracts that average
            // from every point. Example: 3, -1, 4, 900 with threshold 100 give (3 - 1 + 4) / 3 =
            // 2. With no qualifying points nothing changes. In-place use works because each point
            // is read before it is written.
            int i;
            int num = 0;
            int nSum = 0;
            int avgVal = 0;

            ArrayList parms = new ArrayList();
            parms.Add(UseAltMethod);
            int nZeroClampThreshold = DetermineZeroClampThreshold(parms);

            // During FindEnd, mnLimitPoint still holds its value from before the new limit is
            // computed, and that bounds this averaging.
            for (i = 0; i < 1000 && i < InputArray.Length / 2 && i < mnLimitPoint; i++)
            {
                if (Math.Abs(InputArray[i]) < nZeroClampThreshold)
                {
                    nSum += InputArray[i];
                    num++;
                }
            }
            if (num != 0)
            {
                avgVal = nSum / num;
            }
            for (i = 0; i < InputArray.Length; i++)
            {
                OutputArray[i] = InputArray[i] - avgVal;
            }
        }
        #endregion // Zero Restore

        #region Create Events

        /// <summary>
        /// CreateEvents
        /// This is based on DIAG_AutoEvent()
        /// </summary>
        public override int CreateEvents(bool useSlope)
        {
            try
            {
                // Change notifications are suspended for the whole rebuild. The finally block
                // resumes them and closes the log even when analysis throws.
                mTrace.SuspendChangedEvent();
                mbUseSlope = useSlope;
                mnTabLevel = 0;
                SetupLogging(string.Format("AutoEvents{0}.log", mTrace.Wavelength), mnLogLevel, true);
                int dataLength = mTrace.DataPointCount;
                if (dataLength == 0)
                {
                    CloseLogger("No Data Points to process!");
                    return 0;
                }
                string strMsg = string.Empty;
                // Order matters: pulse-width points come first, then the launch cable check.
                // FindEnd then sets mTraceData, mnLowestData and mnLimitPoint, which FeatureScan
                // uses below.
                CalcPWPts(true, out strMsg);
                CheckLaunchCable(out strMsg);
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
                    mFileLogger.WriteLine("Data Point Spacing:     " + FormatStr(mTrace.Range.InCurrentUnits / mTrace.DataPointCount, 2) + " " + mTrace.Range.DistanceUnitsAbbrev, mnTabLevel);
                    mFileLogger.WriteLine("Points per " + mTrace.Range.DistanceUnitsAbbrev.PadRight(4) + ":        " + PointStr(mTrace.DataPointCount / mTrace.Range.InCurrentUnits, 2), mnTabLevel);
                    mFileLogger.WriteLine("ScanNoiseLimitIndex:    " + PointStr(mnLimitPoint), mnTabLevel);
                    mFileLogger.WriteLine("ScanNoiseLimitIndex:    " + LocStr(mnLimitPoint), mnTabLevel);
                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Starting analysis", mnTabLevel);
                    mFileLogger.WriteLine("Clearing all events", mnTabLevel);
                }
                // Events are cleared before scanning because ProcessEvents appends through
                // AddEvent.
                mTrace.Events.Clear();

                // The scan begins at the front panel offset. mnLimitPoint is passed by ref and may
                // come back shortened.
                FeatureCollection features = FeatureScan(mTraceData, mTrace.FrontPanelOffset.Points, ref mnLimitPoint);
                // A ratio under 30 triggers a second scan with the alternative thresholds. Its
                // features replace the first set only if its ratio is higher and it found more
                // than one feature; with first 20 and alternative 45 over 5 features, the
                // alternative wins. UseAltMethod stays on, and the second scan starts from the
                // limit left by the first.
                if (RisingFallingRatio < 30)
                {
                    int maxRisingFalling = RisingFallingRatio;
                    UseAltMethod = true;
                    FeatureCollection altFeatures = FeatureScan(mTraceData, mTrace.FrontPanelOffset.Points, ref mnLimitPoint);
                    if (RisingFallingRatio > maxRisingFalling && altFeatures.Count > 1)
                    {
                        features = altFeatures;
                    }
                }

                TraceSpan traceMatchSpan = new TraceSpan(mTrace);
                // The match span is set in metres from the pulse width, and marker matching below
                // uses it.
                traceMatchSpan.SetInUnits(DistanceUnitTypes.Meters, DistWindowForPW(mTrace.PulseWidth));
                // mark links
                if (mTrace.UserOffset.Points > 0)
                {
                    TraceSpan userAndFrontPanelOffset = mTrace.UserOffset + mTrace.FrontPanelOffset;
                    int eventLoc = MatchOrAddFeature(features, userAndFrontPanelOffset, traceMatchSpan, "Link Start");
                    for (int i = 0; i < eventLoc; i++)
                    {
                        features[i].FeatureType = FeatureTypes.None;
                    }
                }
                ProcessEvents(features, mTraceData);

                // The user offset is recomputed from where the link start event actually landed.
                // Example: event at point 520 with a 20-point front panel offset gives 500. Events
                // before the link start are then dropped from the front.
                if (mTrace.UserOffset.Points > 0 && mTrace.Events.Count > 0)
                {
                    int linkStart = -1;
                    int move = mTrace.FrontPanelOffset.Points;
                    for (int i = 0; i < mTrace.Events.Count; i++)
                    {
                        if (mTrace.Events[i].IsLinkStart)
                        {
                            linkStart = i;
                            mTrace.UserOffset.Points = mTrace.Events[linkStart].Location.Points - move;
                            break;
                        }
                    }
                    while (linkStart > 0)
                    {
                        mTrace.Events.RemoveAt(0);
                        linkStart--;
                    }
                }
                ApplyEndThreshold();

                if (mTrace.IsTRType)
                {
                    ValidateFiberIDEvents(mTrace, mTraceData);
                }
                else if (mTrace.ReceiveCableLength.RawMillimeters > 0 && mTrace.Events.Count > 0)
                {
                    CEvent lastEvent = mTrace.Events[mTrace.Events.Count - 1];
                    TraceDistance matchDist = new TraceDistance(mTrace);
                    matchDist.DistanceUnits = mTrace.DistanceUnits;
                    matchDist.SetInUnits(DistanceUnitTypes.Meters, lastEvent.Location.GetInUnits(DistanceUnitTypes.Meters) - mTrace.ReceiveCableLength.GetInUnits(DistanceUnitTypes.Meters));
                    if (matchDist.Points >= mTrace.UserOffset.Points)
                    {
                        int linkEndEvent = MatchOrAddEvent(mTraceData, mTrace.Events, matchDist, traceMatchSpan, "Link End");
                        if (linkEndEvent >= 0)
                        {
                            while (linkEndEvent < mTrace.Events.Count - 1)
                            {
                                mTrace.Events.RemoveAt(mTrace.Events.Count - 1);
                            }
                            if (mUseOrigAutoEvents)
                            {
                                mTrace.Events[linkEndEvent].Type = EventTypes.End;
                            }
                        }
                    }
                }
                ApplyEventThresholds();

                // The first event becomes the active one whenever any exist.
                if (mTrace.Events.Count > 0)
                {
                    mTrace.Events.ActiveEventIndex = 0;
                }
                mTrace.EvaluateThresholds();

                if (mnLogLevel > 0)
                {
                    int loop = 3;
                    mFileLogger.WriteLine(mTrace.Events.Count + " Events at the end of CreateEvents", 1);
                    for (int j = 0; j < mTrace.Events.Count; j++)
                    {
                        if (j > 0)
                        {
                            mFileLogger.WriteLine("Distance Between: " + LocStr(mTrace.Events[j].Location - mTrace.Events[j - 1].EndLocation), mnTabLevel - 1);
                            mFileLogger.WriteLine();
                        }
                        CEvent evt = mTrace.Events[j];
                        mFileLogger.WriteLine("Event " + (j + 1) + " of " + mTrace.Events.Count, loop - 1);
                        mFileLogger.WriteLine("Start Point:      " + PointStr(evt.Location), loop);
                        mFileLogger.WriteLine("End Point:        " + PointStr(evt.EndLocation), loop);
                        mFileLogger.WriteLine("Start Location:   " + LocStr(evt.Location), loop);
                        mFileLogger.WriteLine("End Location:     " + LocStr(evt.EndLocation), loop);
                        mFileLogger.WriteLine();
                        CCursors markers = evt.Markers;
                        for (int itr = 0; itr < markers.Count; itr++)
                        {
                            mFileLogger.WriteLine("Marker " + (itr + 1) + " of " + markers.Count, loop);
                            mFileLogger.WriteLine("Point:    " + PointStr(markers[itr].Location), loop + 1);
                            mFileLogger.WriteLine("Location: " + LocStr(markers[itr].Location), loop + 1);
                        }
                        mFileLogger.WriteLine("Comment: " + evt.Comment, loop);
                        mFileLogger.WriteLine();
                    }
                    if (mTrace.TR != null)
                    {
                        mFileLogger.WriteLine("Fiber ID: " + mTrace.FiberID, 2);
                    }
                }
            }
            finally
            {
                CloseLogger("Done Creating Events");
                mTrace.ResumeChangeEvent();
            }
            return mTrace.Events.Count;
        }

        #endregion // Create Events

        #region Find End

        /// <summary>
        /// This function was based on TRACE_ScanNoiseLimit from OTDRA
        /// </summary>
        public override TraceDistance FindEnd(int minPWiP, bool throwExc, bool cleanDropouts)
        {
            // Also sets mTraceData, NoiseFloorLevel, mnLowestData and mnLimitPoint, which
            // CreateEvents and FeatureScan rely on. An empty trace returns a default distance and
            // leaves that state unchanged.
            int dataLength = mTrace.DataPointCount;
            TraceDistance retEnd = new TraceDistance(mTrace);
            if (dataLength == 0)
            {
                return retEnd;
            }
            mTraceData = new int[dataLength];
            mTrace.GetDataPointArray().CopyTo(mTraceData, 0);

            mTrace.NoiseFloorLevel = CalcNoiseFloor(mTraceData);

            // determine the low point in the data array
            mnLowestData = GenericValue<int, GenericInt>.FindMax(mTraceData, MIN_NOISE_FLOOR, 0, mTraceData.Length - 1);
            // The value from FindMax with MIN_NOISE_FLOOR is scaled to 95% and truncated; 20000
            // becomes 19000. EstablishScanNoiseLimit uses this level to spot samples that end the
            // usable data.
            mnLowestData = (int)((float)mnLowestData * 0.95);

            string strMsg = string.Empty;
            CalcPWPts(true, out strMsg);

            int pointOffset = mTrace.FrontPanelOffset.Points;
            // The limit search starts at the front panel offset. Dropout cleaning, when requested,
            // works only up to the new limit.
            mnLimitPoint = EstablishScanNoiseLimit(mTraceData, pointOffset, mnLowestData);
            retEnd.Points = mnLimitPoint;
            if (cleanDropouts)
            {
                CleanDropouts(mTraceData, pointOffset, mnLimitPoint, mnLowestData);
            }
            return retEnd;
        }

        #endregion // Find End

        #region Find End Of Saturation

        /// <summary>
        /// FindEndOfSaturation
        /// 
        /// Looks for the end of saturation using the block derivative of the low pass filtered trace data.
        /// </summary>
        /// <returns>Returns the point at which the Back Reflectance in the normal
        /// range is exhibited because of acceptable consequitive data points.</returns>
        public override int FindEndOfSaturation(out bool usedAltMethod)
        {
            // The derivative span is 9 points for the 1550 wavelength and 25 otherwise.
            // mnPulseWidthInPoints is also set here, and DetermineEnhancedFeatures relies on it.
            int PULSE_WIDTH_NBLOCK_JUMP = (mTrace.Wavelength == 1550) ? 9 : 25;

            usedAltMethod = false;
            mnPulseWidthInPoints = AutoEvents.CalcPulseWidthInPoints(mTrace);

            int length = mTrace.DataPointCount;
            int[] data = new int[length];
            int[] lpData = new int[length];
            int[] BlockDx = new int[length];

            mTrace.GetDataPointArray().CopyTo(data, 0);
            // The data are smoothed over 20 points before differentiating, so single-point noise
            // does not produce zero or non-zero derivative values on its own.
            LowPassFilter(data, lpData, 0, length - 1, 20);
            BlockDerivative(lpData, BlockDx, 0, length - 1, PULSE_WIDTH_NBLOCK_JUMP);

            if (mnLogLevel > 1)
            {
                DumpPoints("EndOfSat1.csv", "Data", data, "LowPass", lpData, "TraceDx", BlockDx);
            }

            int EndOfSaturation = -1;

            if (mUseOrigAutoEvents)
            {
                // Scans from one span in for 30 zero derivative values; the count is never reset,
                // so they need not be consecutive. It then takes the first later point whose
                // derivative reaches Range.RawMillimeters / 12800000 in integer division. A range
                // of 25,600,000 gives a threshold of 2. If either step fails, the result is -1.
                int lastBlocks = 0;
                int consCount = 0;

                lastBlocks = PULSE_WIDTH_NBLOCK_JUMP - 1;

                for (; lastBlocks < BlockDx.Length; lastBlocks++)
                {
                    if (BlockDx[lastBlocks] == 0)
                    {
                        if (++consCount >= 30)
                        {
                            break;
                        }
                    }
                }
                if (consCount >= 30)
                {
                    for (; lastBlocks < BlockDx.Length; lastBlocks++)
                    {
                        if (BlockDx[lastBlocks] >= mTrace.Range.RawMillimeters / 12800000)
                        {
                            EndOfSaturation = lastBlocks;
                            break;
                        }
                    }
                }

                if (mnLogLevel > 0)
                {
                    if (EndOfSaturation != -1)
                    {
                        mFileLogger.WriteLine("End Of Saturation Found: " + EndOfSaturation, 1);
                    }
                    else
                    {
                        mFileLogger.WriteLine("End Of Saturation NOT Found", 1);
                    }
                }
                return EndOfSaturation;
            }

            // The alternative search first finds the earliest point with a derivative of at least
            // 1, or 0 if none. It then walks forward from there, and the first point where
            // CheckValue accepts the data is the end of saturation. Without such a point the
            // result stays -1.
            int rangeDerivative2increMinimum = 1;
            int rangeDerivative2increBGmin = 0;
            for (int endOfSat = 0; endOfSat < length; endOfSat++)
            {
                if (BlockDx[endOfSat] >= rangeDerivative2increMinimum)
                {
                    rangeDerivative2increBGmin = endOfSat;
                    break;
                }
            }
            int rangeDerivative2increBGincre = mnPulseWidthInPointsX2;
            int rangeDerivative2increBGconsec = 0;
            int rangeDerivative2increBGalone = -1;
            bool rangeDerivative2increBGfound = false;
            int rangeDerivative2increBGconsecmax = 0;
            int rangeDerivative2increBGdataMaximum = PULSE_WIDTH_NBLOCK_JUMP;
            int rangeDerivative2increBGalonecount = 0;

            EndOfSaturation = rangeDerivative2increBGfound ? rangeDerivative2increBGalone : -1;
            usedAltMethod = !rangeDerivative2increBGfound;
            int rangeDerivative2increBG = EndOfSaturation;

            int alternativeSearch = 4;
            int rangeDerivative2increBGmaxcons = 20;
            int rangeDerivative2increBGmincons = 3;
            int count = 3;
            int consecCurCount = 0;
            int offsetDataIndex = 0;
            int lowPointRef = int.MaxValue;
            int lowPointRefLoc = 0;
            if (!rangeDerivative2increBGfound)
            {
                // Determine the lowest data value (closest to the end of fiber).
                for (int iPoint = 0; iPoint < length; iPoint++)
                {
                    if (data[iPoint] <= lowPointRef)
                    {
                        lowPointRef = data[iPoint];
                        lowPointRefLoc = iPoint + 1;
                    }
                }

                alternativeSearch = 4;
                consecCurCount = 0;
                count = 3;
                offsetDataIndex = rangeDerivative2increBGmin;
                for (int ii = offsetDataIndex; ii < length; ii++)
                {
                    int currentVal = BlockDx[ii];
                    if (CheckValue(data, rangeDerivative2increBGmin, ii))
                    {
                        rangeDerivative2increBG = ii;
                        break;
                    }
                    if (currentVal < rangeDerivative2increBGmaxcons &&
                        currentVal > rangeDerivative2increBGmincons &&
                        currentVal != alternativeSearch)
                    {
                        alternativeSearch = currentVal;
                        consecCurCount = 0;
                    }
                    // How many consecutive values of a difference value is found.
                    if (currentVal == alternativeSearch)
                    {
                        consecCurCount++;
                    }
                    // reset count
                    else
                    {
                        consecCurCount = 0;
                    }
                }
            }

            // Above log level 10 a separate EndOfSat.csv logger is opened and the previous logger
            // is restored afterwards, so the main log stays open for the caller.
            if (mnLogLevel > 10)
            {
                FileLogger old = mFileLogger;
                int loop = 2;
                SetupLogging("EndOfSat.csv", loop, true);
                mFileLogger.WriteLine("SOS Point:                  " + FormatStr(rangeDerivative2increBGmin), loop);
                mFileLogger.WriteLine("SOS Location:               " + LocStr(rangeDerivative2increBGmin), loop);
                mFileLogger.WriteLine("End of Saturation found:    " + rangeDerivative2increBGfound, 1);
                mFileLogger.WriteLine("Initial EOS point:          " + FormatStr(EndOfSaturation), loop);
                mFileLogger.WriteLine("Initial EOS Location:       " + LocStr(EndOfSaturation), loop);
                mFileLogger.WriteLine("EOS point:                  " + FormatStr(rangeDerivative2increBG), loop);
                mFileLogger.WriteLine("EOS Location:               " + LocStr(rangeDerivative2increBG), loop);
                mFileLogger.WriteLine("Start Index for new end:    " + FormatStr(offsetDataIndex), loop);
                mFileLogger.WriteLine("Start Location for new end: " + LocStr(offsetDataIndex), loop);
                mFileLogger.WriteLine("Lowest dB Point for all:    " + FormatStr(lowPointRefLoc), loop);
                mFileLogger.WriteLine("Lowest dB Location:         " + LocStr(lowPointRefLoc), loop);
                mFileLogger.WriteLine("Lowest dB Value:            " + DbStr(lowPointRef), loop);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("BackScatter consecutive values found:                   " + rangeDerivative2increBGconsec, loop);
                mFileLogger.WriteLine("Maximum number of consecutive BackScatter values found: " + rangeDerivative2increBGconsecmax, loop);
                mFileLogger.WriteLine("Number of increases of Backscatter range values:        " + (rangeDerivative2increBGalonecount + 1), loop);
                mFileLogger.WriteLine("Current Maximum Backscatter range value:                " + rangeDerivative2increBGdataMaximum, loop);
                mFileLogger.WriteLine("Current Minimum Backscatter range value:                " + 0, loop);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Using Alternate Method: " + usedAltMethod, loop);
                mFileLogger.WriteLine("Maximum Value:          " + rangeDerivative2increBGmaxcons, loop);
                mFileLogger.WriteLine("Minimum Value:          " + rangeDerivative2increBGmincons, loop);
                mFileLogger.WriteLine("Consecutive Numbers:    " + count, loop);
                mFileLogger.WriteLine("Consecutive Count:      " + consecCurCount, loop);
                mFileLogger.WriteLine();
                mFileLogger.WriteLine("Search Value utilized:  " + alternativeSearch, loop);
                mFileLogger.WriteLine();
                loop++;
                mFileLogger.WriteLine("PulseWidth Points:       " + FormatStr(mnPulseWidthInPoints), loop);
                mFileLogger.WriteLine("PulseWidth Points X 2:   " + FormatStr(rangeDerivative2increBGincre), loop);
                mFileLogger.WriteLine("PulseWidth Distance:     " + DbStr(mnPulseWidthInPoints), loop);
                mFileLogger.WriteLine("PulseWidth Distance X 2: " + DbStr(rangeDerivative2increBGincre), loop);
                mFileLogger.WriteLine();
                if (mnLogLevel > 1)
                {
                    List<KeyValuePair<string, int[]>> xdata = new List<KeyValuePair<string, int[]>>(3);
                    xdata.Add(new KeyValuePair<string, int[]>("Data", data));
                    xdata.Add(new KeyValuePair<string, int[]>("LowPass", lpData));
                    xdata.Add(new KeyValuePair<string, int[]>("TraceDx", BlockDx));
                    DumpPointsToLogger(xdata);
                }

                CloseLogger("Done Finding End of Saturation");
                mFileLogger = old;
            }
            if (!rangeDerivative2increBGfound)
            {
                return rangeDerivative2increBG;
            }
            return EndOfSaturation;
        }

        #endregion // Find End Of Saturation
    }
}
