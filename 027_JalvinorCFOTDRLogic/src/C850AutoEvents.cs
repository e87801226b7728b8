/*
 * Finds the events along a reflectometer trace and stores them as CEvent objects in the trace's
 * Events collection. CreateEvents drives the run: it copies the raw points, fills in a noise floor
 * if none is set, and finds the scan-noise limit that caps all later work. It then smooths
 * saturated dropouts, builds a FeatureCollection from slopes in FeatureScan, and turns features
 * into events in ProcessEvents through SetLSALocations, AddEvent, ComputeLoss and GetReflectance.
 * Threshold passes and the fiber ID pass then prune or relabel those events. The pulse width in
 * points and the limit point are kept in fields, so FindEnd or CreateEvents must set them before
 * the helpers that read them run. Logging goes to a FileLogger when the log level is above zero,
 * and level 2 also writes CSV dumps into a folder beside the trace file.
 */
namespace Jalvinor.CF.OTDR.Logic
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.IO;
	using Jalvinor.CF.IO;

	/// <summary>
	/// General purpose Auto Event class for all OTDRs
	/// </summary>
    [Obsolete("Use M200AutoEvents")]
    public class C850AutoEvents : IAutoEvents
	{
		/// <summary>
		/// Reflectance floor in dB used by ValidateFiberIDEvents and FindFiberID. An event counts
		/// as a termination-box reflection only when its reflectance is below zero and at or above
		/// this value, so -40 qualifies while -60 and 0 do not.
		/// </summary>
		private const double		TR_REFL_THRESH					= -57f;
		private const int			THRESH_Offset_0850				= 1440;
		private const int			THRESH_Offset_1300				= 265;
		private const int			THRESH_Offset_1310				= 160;
		private const int			THRESH_Offset_1550				= 85;
		/// <summary>
		/// Absolute least-squares slope that FeatureScan's end search treats as the start of a
		/// steep drop after a flat run; slopes are scaled by 1000, so this is a slope of 4 data
		/// units per point.
		/// </summary>
		private const int			THRESH_DETECT					= 4000;
		private const int			THRESH_RELEASE					= 400;
		private const int			THRESH_Rising					= -1500;
		/// <summary>
		/// Lower bound for the flat-slope threshold in FeatureScan; ZeroRestore also uses it as the
		/// maximum number of leading samples it averages.
		/// </summary>
		private const int			THRESH_Falling					= 1000;
		/// <summary>
		/// Block-derivative value a point must exceed to open a new noise cluster in
		/// EstablishScanNoiseLimit.
		/// </summary>
		private const int			THRESHOLD_ScanNoiseLimit		= 6000;
		/// <summary>
		/// A flat run must be longer than this many consecutive points, so at least five, before
		/// FeatureScan accepts it as the place to look for a non-reflective end.
		/// </summary>
		private const int			THRESHOLD_InProbeCount			= 4;
		private const int			THRESHOLD_RefEventStartDet		= -900;
		private const int			THRESHOLD_RefEventRel			= -400;
		private const int			THRESHOLD_NonRefEventDet		= 50;
		private const int			THRESHOLD_NonRefEventRel		= 50;
		/// <summary>
		/// These four values set the near LSA points in SetLSALocations. Near left is event start -
		/// 10 + 9 = start - 1, which the clamp there moves to start - 2. Near right is end + 10 - 9
		/// = end + 1, which is then raised to end + 10.
		/// </summary>
		private const int			FAR_LEFT_LSA_OFFSET				= 10;
		private const int			LEFT_LSA_LENGTH					= 9;
		private const int			FAR_RIGHT_LSA_OFFSET			= 10;
		private const int			RIGHT_LSA_LENGTH				= 9;
		
		/// <summary>
		/// The trace under analysis. Points, pulse width, range and threshold settings are read
		/// from it, and NoiseFloorLevel, Events, UserOffset and FiberID are written back to it.
		/// </summary>
		private CTrace				moTrace;
		/// <summary>
		/// Pulse width expressed in data points. FindEnd and CreateEvents set it, and it sizes the
		/// analysis windows, LSA spans and spacing tests everywhere else, so it must be set before
		/// any helper runs.
		/// </summary>
		private int					mnPulseWidthInPoints;
		/// <summary>
		/// Last index that analysis may use, found by EstablishScanNoiseLimit. It also caps
		/// ZeroRestore's averaging range, the far right LSA point and the reflective feature
		/// extension.
		/// </summary>
		private int					mnLimitPoint;
        private int mnLogLevel;
        /// <summary>
        /// Created by SetLogging or by CreateEvents when the log level is above zero. Every write
        /// is guarded only by mnLogLevel, so a positive level assumes this logger exists.
        /// CreateEvents closes it when it finishes.
        /// </summary>
        private Jalvinor.CF.IO.FileLogger mFileLogger;
        private ArrayList moErrors = new ArrayList();
		/// <summary>
		/// Counter that numbers the noise dump files and tags the noise log lines. FeatureScan
		/// resets it to 0, and the scans and FindNoiseFactor advance it.
		/// </summary>
		private int					mnNoisePass;
		private string				msLogFolder						= string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="trace">The trace to be analyzed.</param>
        public C850AutoEvents(CTrace trace)
        {
            // Only the trace is stored here; nothing is computed until FindEnd,
            // FindEndOfSaturation or CreateEvents runs.
            this.moTrace = trace;
            moErrors = new ArrayList();
        }// JalvinorOTDR.AutoEvents constructor


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="trace">The trace to be analyzed.</param>
        /// <param name="logLevel">Level of Logging. 0 = none; 1 = normal; 2 = verbose</param>
        public C850AutoEvents(CTrace trace, int logLevel)
            : this(trace)
        {
            // Only the level is stored; no logger is opened here, so CreateEvents builds its own
            // when the level is above zero.
            mnLogLevel = logLevel;
        }// JalvinorOTDR.AutoEvents constructor

        /// <summary>
        /// Opens a logger on the given file when logLevel is above zero, and leaves any existing
        /// logger in place for level 0. FindEndOfSaturation writes through whatever logger this
        /// sets. CreateEvents replaces it with a logger of its own whenever its level is positive.
        /// </summary>
        public void SetLogging(string filename, int logLevel, bool bDeleteFile)
        {
            mnLogLevel = logLevel;
            if (logLevel > 0)
            {
                mFileLogger = new FileLogger(filename, bDeleteFile);
            }
        }// SetLogging()

        #region Dump Point Data files
        /// <summary>
        /// Writes a CSV with one row per point: index, distance in the trace's current units, then
        /// one value from each of the three arrays. output2 and output3 must be at least as long as
        /// output1. Files go to a folder named after the trace file plus "_AEDump" in the trace's
        /// directory. Any failure is reported on the console and the dump is abandoned without
        /// throwing.
        /// </summary>
        private void DumpPoints(string sFilename,
                                string sComment1, int[] output1,
                                string sComment2, int[] output2,
                                string sComment3, int[] output3)
        {
            // where to dunp files
            string basePath = Path.GetDirectoryName(moTrace.Filename);
            string baseName = Path.GetFileNameWithoutExtension(moTrace.Filename);
            // full path name to directory that contains the individual dump files
            string dumpFolder = Path.Combine(basePath, baseName + "_AEDump");
            // The separator is appended by hand rather than with Path.Combine, giving
            // "<dir>\<name>_AEDump\<sFilename>".
            string filename = dumpFolder + "\\" + sFilename;
            Console.WriteLine("Dumping {0} to {1}", sComment1, filename);

            // if the output file already exists, delete it
            if ( File.Exists( filename ) )
            {
                // A failed delete is ignored; File.CreateText below overwrites an existing file
                // anyway, so only a locked file stops the dump.
                try
                {
                    File.Delete( filename );
                }
                catch
                {
                }
            }// if

            // create the dump folder if it doesn't exist	
            if (Directory.Exists(dumpFolder) == false)
            {
                // If the folder cannot be created, the dump is skipped; the console message names
                // the target file, not the folder.
                try
                {
                    Directory.CreateDirectory(dumpFolder);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", filename, e.Message);
                    return;
                }
            }// endif

           // create new file
            StreamWriter sw;
            try
            {
                sw = File.CreateText( filename );
            }
            catch ( Exception e )
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", filename, e.Message);
                return;
            }

            try
            {// write data to file
                sw.WriteLine("Filename: " + moTrace.Filename);
                sw.WriteLine("Point, Dist, {0}, {1}, {2}", sComment1, sComment2, sComment3);
                // create TraceDistance object
                TraceDistance traceDist = new TraceDistance(moTrace);
                for ( int i = 0; i < output1.Length; i++ )
                {
                    traceDist.Points = i;
                    sw.WriteLine("{0}, {1}, {2}, {3}, {4}", i, traceDist.InCurrentUnits, output1[i], output2[i], output3[i]);
                }
            }
            catch ( Exception e )
            {
                Console.WriteLine("Exception thrown writing to file {0}\r\n{1}", filename, e.Message);
                return;
            }
            finally
            {
                // The writer is closed even when a write throws, because the return inside the
                // catch still runs this finally block.
                sw.Close();
            }
            return;
        } // DumpPoints()

        /// <summary>
        /// Five-array version of the dump used by FeatureScan and the two feature scans. When the
        /// trace has no file name yet, it writes to a fixed folder on the device's internal storage
        /// instead of beside the trace. Every array must be at least as long as output1.
        /// </summary>
        private void DumpPoints(string sFilename,
                                string sComment1, int[] output1,
                                string sComment2, int[] output2,
                                string sComment3, int[] output3,
                                string sComment4, int[] output4,
                                string sComment5, int[] output5)
        {
			StreamWriter sw;
			string dumpFolder;
			
			// where to dunp files
            if (moTrace.Filename.Length > 0)
            {
                string basePath = Path.GetDirectoryName(moTrace.Filename);
                string baseName = Path.GetFileNameWithoutExtension(moTrace.Filename);
                // full path name to directory that contains the individual dump files
                dumpFolder = Path.Combine(basePath, baseName + "_AEDump");
            }
            else
            {
                // Fallback folder for a trace that has not been saved, so verbose analysis of a
                // live trace still produces dumps.
                dumpFolder = @"\File Storage\Internal";
            }
			string filename = dumpFolder + "\\" + sFilename;
            Console.WriteLine("Dumping {0} to {1}", sComment1, filename);

            // if the output file already exists, delete it
            if ( File.Exists( filename ) )
            {
                try
                {
                    File.Delete( filename );
                }
                catch
                {
                }
            }// if
			// create the dump folder if it doesn't exist	
			if (Directory.Exists(dumpFolder) == false)
			{
				try
				{
					Directory.CreateDirectory(dumpFolder);
				}
                catch (Exception e)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", filename, e.Message);
                    return;
                }
            }// endif

           // create new file
            try
            {
                sw = File.CreateText( filename );
            }
            catch ( Exception e )
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", filename, e.Message);
                return;
            }

            // write data to file
            sw.WriteLine("Filename: " + moTrace.Filename);
            sw.WriteLine("Point, Dist, {0}, {1}, {2}, {3}, {4}", sComment1, sComment2, sComment3, sComment4, sComment5);
            // create TraceDistance object
            TraceDistance traceDist = new TraceDistance(moTrace);
            for ( int i = 0; i < output1.Length; i++ )
            {
                traceDist.Points = i;
                sw.WriteLine("{0}, {1}, {2}, {3}, {4}, {5}, {6}", i, traceDist.InCurrentUnits, output1[i], output2[i], output3[i], output4[i], output5[i]);
            }
            sw.Close();
            return;
        } // DumpPoints()

        /// <summary>
        /// Same as the flag overload with bFlags false, so every row has three columns.
        /// </summary>
        private void DumpPoints(int[] output, string sFilename, string sComment)
        {
            DumpPoints(output, sFilename, sComment, false);
        } // DumpPoints()

        /// <summary>
        /// Single-array dump used by EstablishScanNoiseLimit. Folder selection, delete-then-create
        /// and console error reporting match the five-array version.
        /// </summary>
        private void DumpPoints(int[] output, string sFilename, string sComment, bool bFlags)
        {
			StreamWriter sw;
			string dumpFolder;
			
			// where to dunp files
            if (this.moTrace.Filename.Length > 0)
            {
                // derive the full path name from the parent trace file name
                // 1) from the full path name portion of that file name this gives the parent's parent FOLDER
                string basePath = Path.GetDirectoryName(moTrace.Filename);
                // 2) this gives the name of the parent trace MINUS path and extension
                string baseName = Path.GetFileNameWithoutExtension(moTrace.Filename);
                // 3) textually concatenate the results of 1 & 2 with "_AEDump" and a backslash
                //    appended to the end; this produces the full path name to the directory that 
                //    will contain all of the individual trace dumps
                dumpFolder = Path.Combine(basePath, baseName + "_AEDump");
            }
            else
            {
                dumpFolder = @"\File Storage\Internal";
            }
			string filename = dumpFolder + "\\" + sFilename;
            Console.WriteLine("Dumping {0} to {1}", sComment, filename);

            // if the output file already exists, delete it
            if ( File.Exists( filename ) )
            {
                try
                {
                    File.Delete( filename );
                }
                catch
                {
                }
            }// if
			// create the dump folder if it doesn't exist	
			if (Directory.Exists(dumpFolder) == false)
			{
				try
				{
					Directory.CreateDirectory(dumpFolder);
				}
                catch (Exception e)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", filename, e.Message);
                    return;
                }
            }// endif

           // create new file
            try
            {
                sw = File.CreateText( filename );
            }
            catch ( Exception e )
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", filename, e.Message);
                return;
            }

            // write data to file
            sw.WriteLine("Filename: " + moTrace.Filename);
            sw.WriteLine("Point, Dist, {0}", sComment);
            // create TraceDistance object
            TraceDistance traceDist = new TraceDistance(moTrace);
            for ( int i = 0; i < output.Length; i++ )
            {
                traceDist.Points = i;
                // Only positive values get the extra column, formatted by casting the value to
                // EventScanFlags; zero and negative rows stay at three columns.
                if ( (bFlags == true) && (output[i] > 0) )
                {
                    sw.WriteLine("{0}, {1}, {2}, {3}", i, traceDist.InCurrentUnits, output[i], (EventScanFlags)(output[i]) );
                }
                else
                {
                    sw.WriteLine("{0}, {1}, {2}", i, traceDist.InCurrentUnits, output[i]);
                }
            }
            sw.Close();
            return;
        } // DumpPoints()
        #endregion Dump Point Data

        #region FindEnd
        /// <summary>
        /// Scan for the laser scan noise to find the end of the fiber.
        /// </summary>
        public TraceDistance FindEnd(int minPWiP, bool throwExc, bool cleanDropouts) 
        {
            // For an empty trace the default TraceDistance is returned. Otherwise its Points are
            // set to the scan-noise limit, after the pulse width and noise floor have been set up
            // the same way CreateEvents does it.
            TraceDistance end = new TraceDistance(moTrace);

            if (moTrace.DataPointCount == 0)
            {
                return end;
            }

            // TraceData is a separate array filled by CopyTo, so this method reads the points
            // without changing the array the trace handed out.
            int[] TraceData = new int[moTrace.DataPointCount];
            moTrace.GetDataPointArray().CopyTo(TraceData, 0);

            // When no noise floor is set, the highest point decides it: a peak of 31000 becomes
            // the floor, while a peak of 20000 gives 29000. The value is written back to the
            // trace, so later calls skip this block.
            if (moTrace.NoiseFloorLevel == 0)
            {
                int nMaxPeak = 0;
                for (int i = 0; i < TraceData.Length; i++)
                {
                    if (TraceData[i] > nMaxPeak)
                    {
                        nMaxPeak = TraceData[i];
                    }
                }
                if (nMaxPeak >= 29000)
                    moTrace.NoiseFloorLevel = (ushort)nMaxPeak;
                else
                    moTrace.NoiseFloorLevel = 29000;
            }

            // Pulse width in points is PulseWidth * 5 * points / Range.Time, multiplied before
            // dividing so that integer truncation comes last. For example, 100, 16000 points and
            // 200000 give 100*5*16000/200000 = 40. A zero result is raised to 1 so that windows
            // are never empty.
            mnPulseWidthInPoints = moTrace.PulseWidth * 5 * TraceData.Length / moTrace.Range.Time;
            if (mnPulseWidthInPoints == 0)
            {
                mnPulseWidthInPoints = 1;
            }

            // Analysis starts at the front panel offset, so nothing before the connector affects
            // the noise limit.
            int nOffset = moTrace.FrontPanelOffset.Points;
            // Sets the field as well as the result, so later calls on this object see the same
            // limit.
            mnLimitPoint = EstablishScanNoiseLimit(TraceData, nOffset, moTrace.NoiseFloorLevel);

            end.Points = mnLimitPoint;

            return end;
        } // FindEnd()
        #endregion FindEnd

        /// <summary>
        /// Find the end of the saturation due to pulse.  Analysis should start here if less than 25km.
        /// </summary>
        /// <returns></returns>
        public int FindEndOfSaturation(out bool useAltMethod)
        {
            // useAltMethod is always set to false in this method.
            useAltMethod = false;
            // -1 is returned when no end of saturation is found.
            int nEndOfSaturation = -1;

            int[] TraceData = new int[moTrace.DataPointCount];
            moTrace.GetDataPointArray().CopyTo(TraceData, 0);

            int[] lowpassData = new int[TraceData.Length];
            // Smoothing with a 20-point moving average before taking 4-point differences keeps
            // single-point noise from breaking the zero-slope run counted below.
            LowPassFilter(TraceData, lowpassData, 0, TraceData.Length - 1, 20);

            int[] TraceDx = new int[lowpassData.Length];
            BlockDerivative(lowpassData, TraceDx, 0, lowpassData.Length - 1, 4);

            if (mnLogLevel > 1)
            {
                // With log level 2, the raw, smoothed and derivative arrays are written to
                // EndOfSat.csv.
                DumpPoints("EndOfSat.csv", "Data", TraceData, "LowPass", lowpassData, "TraceDx", TraceDx);
            }

            // Count 30 points of 0 slope,
            // Then go forward until the Dx is large enough for the range.
            int n = 0;
            // stablePoints is never reset, so the 30 zero-slope points counted here need not be
            // consecutive; the loop stops at the 30th one and n keeps that index.
            int stablePoints = 0;
            // Start 24 points in, to take care of the low pass filter values.
            for ( n = 24; n < TraceDx.Length; n++ )
            {
                if ( TraceDx[n] == 0 )
                {
                    stablePoints++;
                    if ( stablePoints >= 30 )
                        break;
                }
            }
            // Found 30 points of 0 slope. Look forward for the slope to ramp up.
            if ( stablePoints >= 30 )
            {
                // The search continues from where the 30th zero slope was found. The first
                // derivative at or above Range.RawMillimeters / 12800000 marks the end of
                // saturation. With integer division, 25,600,000 mm gives a step of 2, and any
                // range under 12,800,000 mm gives 0, so the first non-negative slope qualifies.
                for ( ; n < TraceDx.Length; n++ )
                {
                    if ( TraceDx[n] >= moTrace.Range.RawMillimeters / 12800000 )
                    {
                        nEndOfSaturation = n;
                        break;
                    }
                }
            }

            // A positive log level here assumes a logger has been opened with SetLogging.
            if ( mnLogLevel > 0 )
            {
                if ( nEndOfSaturation != -1 )
                    mFileLogger.WriteLine("End Of Saturation Found: " + nEndOfSaturation.ToString(), 1);
                else
                    mFileLogger.WriteLine("End Of Saturation NOT Found", 1);
            }

            return nEndOfSaturation;
        }// FindEndOfSaturation

        #region CreateEvents
        /// <summary>
        /// Method that will call all of the Auto Event code to add events.
        /// Warning. Events can be added based on previous events.
        /// </summary>
        /// <returns>The number of Events created.</returns>
        public int CreateEvents(bool bUseSlope)
        {
            // The finally block closes the logger on every exit, including the exception thrown
            // for a short pulse and the early return for an empty trace.
            try
            {
                if (moTrace.DataPointCount == 0)
                {
                    return 0;
                }

                // Same formula as FindEnd, but here fewer than 4 points stops the analysis. For
                // example, pulse width 10 with 16000 points over 200000 gives 4 and proceeds,
                // while 5 gives 2 and throws.
                mnPulseWidthInPoints = moTrace.PulseWidth * 5 * moTrace.DataPointCount / moTrace.Range.Time;
                if (mnPulseWidthInPoints < 4)
                    throw new System.ApplicationException("Pulse Width is too short for range. Cannot perform Auto Analysis. \n" + moTrace.Filename);

                // Create file logger if needed.
                if (mnLogLevel > 0)
                {
                    // Build full Path name for log file.
                    string sDirName = System.IO.Path.GetDirectoryName(moTrace.Filename);
                    string sFilenameNoExt = System.IO.Path.GetFileNameWithoutExtension(moTrace.Filename);
                    // The log goes into the same "_AEDump" folder as the CSV dumps. The second
                    // FileLogger argument is the one SetLogging names bDeleteFile, and it is true,
                    // so each run starts a fresh log.
                    string sPath = System.IO.Path.Combine(sDirName, sFilenameNoExt + "_AEDump") + "\\AutoEvents.log";

                    if (mFileLogger != null)
                        mFileLogger.Close();
                    mFileLogger = new FileLogger(sPath, true);
                }

                // Working copy of the points. CleanDropouts edits this copy in place, and every
                // later stage reads the edited values.
                int[] TraceData = new int[moTrace.DataPointCount];
                moTrace.GetDataPointArray().CopyTo(TraceData, 0);

                // Same noise floor default as in FindEnd: the peak value if it is 29000 or more,
                // otherwise 29000.
                if (moTrace.NoiseFloorLevel == 0)
                {
                    int nMaxPeak = 0;
                    for (int i = 0; i < TraceData.Length; i++)
                    {
                        if (TraceData[i] > nMaxPeak)
                        {
                            nMaxPeak = TraceData[i];
                        }
                    }
                    if (nMaxPeak >= 29000)
                        moTrace.NoiseFloorLevel = (ushort)nMaxPeak;
                    else
                        moTrace.NoiseFloorLevel = 29000;
                }

                int nOffset = moTrace.FrontPanelOffset.Points;

                // set initial value to end of trace.
                mnLimitPoint = moTrace.DataPointCount - 1;

                // The limit must be set before CleanDropouts, FeatureScan, ZeroRestore and
                // SetLSALocations run, because they all read mnLimitPoint. The value assigned just
                // above is what ZeroRestore sees while this call computes the real limit.
                mnLimitPoint = EstablishScanNoiseLimit(TraceData, nOffset, moTrace.NoiseFloorLevel);

                // Points at or above the noise floor between the offset and the limit are replaced
                // by the average of their neighbours, so saturated spikes do not produce false
                // slopes.
                CleanDropouts(TraceData, nOffset, mnLimitPoint, moTrace.NoiseFloorLevel);

                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Creating Events for Trace: " + moTrace.Filename, 0);
					mFileLogger.WriteLine("FiberType: "					+ moTrace.FiberType.ToString(), 1);
                    mFileLogger.WriteLine("Wavelength: " + moTrace.Wavelength.ToString(), 1);
					mFileLogger.WriteLine("Range: "						+ moTrace.Range.InCurrentUnits.ToString() + " " + moTrace.DistanceUnits.ToString(), 1);
                    mFileLogger.WriteLine("PulseWidth: " + moTrace.PulseWidth.ToString(), 1);
                    mFileLogger.WriteLine("Number of Points: " + moTrace.DataPointCount.ToString(), 1);
                    mFileLogger.WriteLine("PulseWidth in Points: " + mnPulseWidthInPoints.ToString(), 1);
					mFileLogger.WriteLine("NoiseFloorLevel: " + moTrace.NoiseFloorLevel.ToString(), 1);
                    mFileLogger.WriteLine("Front Panel Offset: " + moTrace.FrontPanelOffset.ToString() +
						" " + moTrace.FrontPanelOffset.DistanceUnitsAbbrev, 1);
					mFileLogger.WriteLine("User Offset: " + moTrace.UserOffset.ToString() +
						" " + moTrace.UserOffset.DistanceUnitsAbbrev, 1);
					// Point spacing is logged as Range.Time * 10000 / points; the 10000L keeps the
					// product in long arithmetic.
					mFileLogger.WriteLine("Data Point Spacing: " + (moTrace.Range.Time * 10000L / moTrace.DataPointCount).ToString(), 1);
					mFileLogger.WriteLine("Points per " + moTrace.Range.DistanceUnitsAbbrev + ": " +
						(moTrace.DataPointCount / moTrace.Range.InCurrentUnits).ToString(), 1);
					mFileLogger.WriteLine("ScanNoiseLimitIndex: " + mnLimitPoint.ToString(), 1);
			        mFileLogger.WriteLine("\nStarting analysis", 0);
                }// if logging

                // clear all events
                moTrace.Events.Clear();
                if ( mnLogLevel > 0 )
                    mFileLogger.WriteLine("Clearing all events", 1);

                // Calculate slopes, and derivatives, then Filter
                FeatureCollection features = FeatureScan(TraceData, nOffset, mnLimitPoint);

                // Stays -1 when there is no user offset, so the blanking loop below does nothing.
                int nUserIndex = -1;
                // Search through all features. Use the user offset as the link start.
                TraceSpan tolerance = new TraceSpan(moTrace);
                // The match window comes from a pulse-width-dependent distance in meters; the same
                // tolerance is reused when placing Link End below.
                tolerance.SetInUnits(DistanceUnitTypes.Meters, AutoEventsBase.DistWindowForPW(moTrace.PulseWidth));

                // A user offset is matched to a feature or added as one, tagged "Link Start".
                // Every earlier feature is set to None, and ProcessEvents skips None features, so
                // no events are created before the link start.
                if (moTrace.UserOffset.Points > 0)
                {
                    nUserIndex = MatchOrAddFeature(features, moTrace.UserOffset, tolerance, "Link Start");
                    // Erase all Features that begin before the link start.
                    for (int i = 0; i < nUserIndex; i++)
                    {
						features[i].FeatureType = FeatureTypes.None;
                    }
                }

                // Modified so that Reflective and Gain features will be added as some type of event.
                // A reflective event with a peak must have a zero or gain LSA.
                ProcessEvents(features, TraceData);

                // After events are made, the first "Link Start" event moves UserOffset onto its
                // exact location, then RemoveAt(0) runs once per earlier event. If it sits at
                // index 2, two removals leave it at index 0. If none is found, nIndexValue stays
                // -1 and nothing is removed.
                if (moTrace.UserOffset.Points > 0)
                {
                    int nIndexValue = -1;
                    for (int i = 0; i < moTrace.Events.Count; i++)
                    {
                        if (moTrace.Events[i].Comment == "Link Start")
                        {
                            nIndexValue = i;
                            moTrace.UserOffset.Points = moTrace.Events[nIndexValue].Location.Points;
                            break;
                        }
                    }
                    // Delete pre-FO events.
                    for (; nIndexValue > 0; nIndexValue--)
                    {
                        moTrace.Events.RemoveAt(0);
                    }
                }

                // The end threshold runs before the Link End and fiber ID steps, so a high-loss
                // event truncates the list first and those steps work on the shortened list.
                ApplyEndThreshold();

                // Traces measured through a termination box get fiber ID validation; other traces
                // may get a Link End placed one receive-cable length before the last event.
                if (moTrace.IsTRType == true)
                {
                    ValidateFiberIDEvents(TraceData);
                }
                else
                {
                    // Link End is placed the receive cable length back from the last event; for
                    // example, a last event at 5000 m with 300 m of cable gives 4700 m. It is only
                    // placed when that point is not before the user offset.
                    if (moTrace.ReceiveCableLength.RawMillimeters > 0 && moTrace.Events.Count > 0)
                    {
                        CEvent lastEvent = moTrace.Events[moTrace.Events.Count - 1];
                        TraceDistance DistStart = new TraceDistance(moTrace);
                        DistStart.DistanceUnits = moTrace.DistanceUnits;
                        DistStart.SetInUnits(DistanceUnitTypes.Meters,
                            lastEvent.Location.GetInUnits(DistanceUnitTypes.Meters) -
                            moTrace.ReceiveCableLength.GetInUnits(DistanceUnitTypes.Meters));
                        if (DistStart.Points >= moTrace.UserOffset.Points)
                        {
                            // The matched or added event becomes the last event: every event after
                            // it is removed and its type is set to End. A -1 result, meaning
                            // AddEvent rejected it, leaves the list untouched.
                            int nIndex = MatchOrAddEvent(TraceData, moTrace.Events, DistStart, tolerance, "Link End");
                            if (nIndex >= 0)
                            {
                                for (; nIndex < moTrace.Events.Count - 1; )
                                {
                                    moTrace.Events.RemoveAt(moTrace.Events.Count - 1);
                                }
                                moTrace.Events[nIndex].Type = EventTypes.End;
                            }
                        }
                    }
                }

                // Loss and reflectance thresholds run last, after Start, End and link comments are
                // settled, because those events are exempt from deletion.
                ApplyEventThresholds();

                if (moTrace.Events.Count > 0)
                {
                    // The first remaining event is made active; an empty list is left without an
                    // active index.
                    moTrace.Events.ActiveEventIndex = 0;
                }
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Events at the end of CreateEvents", 1);
                    foreach (CEvent cevent in moTrace.Events)
                    {
                        // The log line reads markers 0 to 4, so every CEvent is assumed to carry
                        // at least five markers.
                        this.mFileLogger.WriteLine(" Index: " + cevent.Location.Points + " Markers: "
                            + cevent.Markers[0].Location.Points.ToString() + ", "
                            + cevent.Markers[1].Location.Points.ToString() + ", "
                            + cevent.Markers[2].Location.Points.ToString() + ", "
                            + cevent.Markers[3].Location.Points.ToString() + ", "
                            + cevent.Markers[4].Location.Points.ToString() +
                            " Comment:'" + cevent.Comment + "'", 2);
                    }
                    if (moTrace.TR != null)
                        mFileLogger.WriteLine("Fiber ID: " + moTrace.FiberID, 2);
                }
            }
            finally
            {
                // The logger is closed only when logging was on. A logger opened by SetLogging is
                // closed here too, so later logged calls need a new SetLogging.
                if (mnLogLevel > 0 && mFileLogger != null)
                    mFileLogger.Close();
            }
            // The count is read after the finally block has run, so logging is already closed when
            // it is returned.
            return moTrace.Events.Count;
        } // CreateEvents()
        #endregion CreateEvents

        #region Apply Thresholds
        #region ApplyEventThresholds
        /// <summary>
        /// Delete events that have losses and reflectances
        /// less than the Loss and Refl thresholds set in settings.
        /// </summary>
        private void ApplyEventThresholds()
        {
            // Runs last in CreateEvents, after the end and link markers are in place.
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Applying Event Thresholds", 1);
            }
            // Walking backwards lets RemoveAt shift only indices that have already been visited.
            for (int nIndex = moTrace.Events.Count - 1; nIndex >= 0; nIndex--)
            {
                CEvent cEvent = moTrace.Events[nIndex];
                // Start and End events, events whose absolute loss reaches LossThreshold, and
                // events whose comment is exactly "Link Start" or "Link End" are kept. A comment
                // joined with "; " by MatchOrAddEvent no longer equals either string.
                if (cEvent.Type != EventTypes.Start &&
                    cEvent.Type != EventTypes.End &&
                    System.Math.Abs(cEvent.Loss) < moTrace.LossThreshold &&
                    cEvent.Comment != "Link Start" &&
                    cEvent.Comment != "Link End")
                {
                    // A small-loss event survives only as a valid reflection, that is a negative
                    // reflectance at or above ReflThreshold. With a threshold of -65, -40 is kept,
                    // -70 is deleted, and a non-reflective 0 is deleted.
                    if (cEvent.Reflectance >= 0 ||
                        cEvent.Reflectance < moTrace.ReflThreshold)
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Deleting event (< Loss Threshold): " + cEvent.ToString(), 2);
                        }
                        moTrace.Events.RemoveAt(nIndex);
                    }
                }
            }
        } // ApplyEventThresholds()
        #endregion ApplyEventThresholds

        #region ApplyEndThreshold
        /// <summary>
        /// Change events into end events based on the
        /// EndThreshold.
        /// </summary>
        private void ApplyEndThreshold()
        {
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Applying End Threshold", 1);
            }
            // Scanning from the back, each event whose loss exceeds EndThreshold deletes
            // everything after it, gets zero loss and becomes End, so the earliest such event ends
            // the list. For losses 0, 1, 5, 2, 6 with threshold 3, index 4 becomes End first; then
            // index 2 removes indices 3 and 4 and becomes End.
            for (int nIndex = moTrace.Events.Count - 1; nIndex >= 0; nIndex--)
            {
                CEvent cEvent = moTrace.Events[nIndex];
                if (cEvent.Type != EventTypes.Start && cEvent.Type != EventTypes.End &&
                    cEvent.Loss > moTrace.EndThreshold)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Changing event to end: " + cEvent.ToString(), 2);
                    }
                    // Delete events after this one
                    for (int i = moTrace.Events.Count - 1; i > nIndex; i--)
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Deleted event: " + moTrace.Events[i].ToString(), 2);
                        }
                        moTrace.Events.RemoveAt(i);
                    }
                    cEvent.Loss = 0.0;
                    cEvent.Type = EventTypes.End;
                }
            }
        } // ApplyEndThreshold()
        #endregion ApplyEndThreshold
        #endregion Apply Thresholds

        #region Process Data Functions
        #region FeatureScan
        /// <summary>
        /// Builds the feature list in stages. A 3-point derivative is taken for edge detection and
        /// a least-squares slope over at least 40 points is taken with its median removed.
        /// Reflective features come from the derivative, then a flat-slope search near the limit
        /// trims stray features or adds a non-reflective end. Non-reflective features come from the
        /// slope, then features that touch or lie close together are merged, and a Start feature is
        /// added when nothing begins near the trace start.
        /// </summary>
        private FeatureCollection FeatureScan(int[] TraceData, int nStartPoint, int nLimitPoint)
        {
			FeatureCollection		Features					= new FeatureCollection();
			// Reset so that noise dump file numbers restart for each analysis.
			mnNoisePass = 0;

			// The fitting window is the pulse width in points but never under 40, so short pulses
			// still average enough points for a stable slope.
			int nWindowWidth = mnPulseWidthInPoints;
			if (nWindowWidth < 40)
				nWindowWidth = 40;

			// Get Slopes. Uses BlockDerivative function. Data array index range 0 to Trace.Length - 1;
			int[] TraceDx = new int[TraceData.Length];
            // 3-point differences between the start point and the limit; BlockDerivative fills the
            // points outside that range with constants.
            BlockDerivative(TraceData, TraceDx, nStartPoint, nLimitPoint, 3);

			// Removes the average small offset found near the start of the derivative, so a steady
			// fiber reads about zero and only edges stand out.
			ZeroRestore(TraceDx, TraceDx);		// Get rid of offset.

			int[] FilteredTrace = new int[TraceData.Length];
			int[] YInt = new int[TraceData.Length];
			// Slopes are fitted one window past the limit, capped at the last index, so points up
			// to the limit still have slope values.
			int nEndPt = Math.Min(TraceData.GetUpperBound(0), nLimitPoint + nWindowWidth);
            // Slope is found using: y = mx + b.
            LeastSquaresFilter(TraceData, FilteredTrace, YInt, nStartPoint, nEndPt, nWindowWidth);

			// Remove the median slope from the filtered slopes.
			int[] filt = new int[FilteredTrace.Length];
			// Copies the fitted slopes for sorting, so FilteredTrace keeps its point order while
			// the copy is sorted to find the middle value.
			System.Array.Copy(FilteredTrace, nStartPoint, filt, 0, nEndPt - nStartPoint + 1);
			MathEx.QuickSort(filt, 0, nEndPt - nStartPoint);
			// The value at the middle offset of the sorted copy is taken as the reference slope.
			// Subtracting it below makes normal fiber attenuation read near zero, so thresholds
			// measure deviation from it.
			int nRef = filt[(nEndPt - nStartPoint) / 2];
			int i;
			// Only start..nEndPt is shifted; points outside keep their raw fitted values.
			for (i = nStartPoint; i <= nEndPt; i++)
			{
				FilteredTrace[i] -= nRef;
			}
			
			// Find all of the reflective features in a Feature Collection.
            RefFeatureScan(Features, TraceDx, FilteredTrace, nWindowWidth, nStartPoint, nLimitPoint);

            // Default flat threshold, used when fewer than two reflective features exist to
            // measure noise between.
            int threshold = THRESH_Falling;

            // Find the end of the trace by finding two consecutive reflective features.
            if (Features.Count > 1)
            {
                // Noise is measured between the last two features, ending one window before the
                // last one starts, over at most a quarter of the trace: 4000 points for a
                // 16000-point trace. The threshold is the larger of 1000 and 2.25 times that
                // noise, so noise 800 gives 1800 and noise 400 gives 1000.
                int regionStart = Features[Features.Count - 2].End;
                int regionEnd = Features[Features.Count - 1].Start - 1 - nWindowWidth;
                if (regionEnd - regionStart > moTrace.DataPointCount / 4)
                {
                    regionStart = regionEnd - moTrace.DataPointCount / 4;
                }
                int noiseFactor = FindNoiseFactor(FilteredTrace, regionStart, regionEnd);
                threshold = Math.Max(THRESH_Falling, noiseFactor * 2 + noiseFactor / 4);
            }

            if (mnLogLevel > 0)
                mFileLogger.WriteLine("Checking for end based on flat slope. Threshold=" + threshold, 1);

            // Counts consecutive flat points while stepping backwards from the limit; any steep
            // point resets it.
            int count = 0; 
            // Set based on noise floor go get rid of the noisy ends.
            for (i = nLimitPoint; i > nStartPoint; i--)
            {
                if (Math.Abs(FilteredTrace[i]) < threshold)
                {
                    count++;
                    if (count > THRESHOLD_InProbeCount)
                    {
                        bool bSearchBackwards = false;
                        // Need to remove extra events after. This may be from strange ends.
                        for (int j = 0; j < Features.Count; j++)
                        {
                            if (i >= Features[j].Start && i <= Features[j].End)
                            {
                                count = 0;
                                break;
                            }
                            if (Features[j].Start > i)
                            {
                                bSearchBackwards = true;
                                if (j >= Features.Count - 1 || Features[j + 1].Start - Features[j].End >= nWindowWidth * 3 ||
                                    TraceDx[Features[j + 1].Location + 2] >= -4500)
                                {
                                    for (int nRemoveIndex = Features.Count - 1; nRemoveIndex > j; nRemoveIndex--)
                                    {
                                        if (mnLogLevel > 0)
                                        {
                                            mFileLogger.WriteLine("Removed: " + Features[nRemoveIndex].ToString(moTrace) + ". After last event with flat slope preceding it.", 2);
                                        }
                                        Features.RemoveAt(nRemoveIndex);
                                    }
                                    break;
                                }
                            }
                        }
                        // The search ends when the run fell inside a feature or any later feature
                        // was found. Only a flat run with no features after it goes on to the
                        // forward search for a non-reflective end.
                        if (count <= THRESHOLD_InProbeCount || bSearchBackwards)
                            break;

                        int nPos = i;	// { keep track of where we are }
                        int nUserOffset = nLimitPoint;
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Scanning for non Reflective end features. ScanStart=" + nPos + " ScanEnd=" + nUserOffset, 1);
                        }
                        // Forward from the flat run, the first slope steeper than THRESH_DETECT
                        // marks the drop, and a backward step finds where the slope left the flat
                        // threshold. Positions are shifted by one window. For example, k = 900, j
                        // = 1000 and window 40 give Start 990 and End 1040. The feature is kept
                        // only if both lie before the limit.
                        for (int j = nPos; j < nUserOffset; j++)
                        {
                            if (Math.Abs(FilteredTrace[j]) > THRESH_DETECT)
                            {
                                // we found the end. search backwards for threshold level
                                for (int k = j; k > nPos; k--)
                                {
                                    if (Math.Abs(FilteredTrace[k]) < threshold)
                                    {
                                        Feature f = new Feature();
                                        f.FeatureType = FeatureTypes.End;
                                        // The starting point is found when the non-ref feature slope
                                        // begins to deviate from zero, based on this threshold.
                                        // Now search forward for the end of the feature.	This is
                                        // determined the same way the beginning was determined.
                                        // Simply take center of probe window
                                        f.Start = (k + j) / 2 + nWindowWidth;
                                        f.End = j + nWindowWidth;
                                        if (f.Start < nLimitPoint && f.End < nLimitPoint)
                                        {
                                            Features.Add(f);
                                            if (mnLogLevel > 0)
                                            {
                                                mFileLogger.WriteLine("Added: " + f.ToString(moTrace), 2);
                                            }
                                            break;
                                        }
                                        else if (mnLogLevel > 0)
                                        {
                                            this.mFileLogger.WriteLine("Non reflective end not found at end of trace. Most likely range is too short.", 1);
                                        }
                                    }
                                } // for ( k )
                                break;
                            }
                        } // for ( j )
                        // Only the first qualifying flat run, the one nearest the limit, is
                        // examined.
                        break;
                    }
                }
                else
                {
                    // A steep point breaks the run, so flatness must be consecutive.
                    count = 0;
                }
            } // for ( i )

            // Find non-relfective features.
            NonRefFeatureScan(Features, TraceDx, FilteredTrace, nWindowWidth, nStartPoint, nLimitPoint);

			// With log level 2, the raw data, derivative, slopes, intercepts and the sorted copy
			// are written to AutoEventsData.csv.
			if (mnLogLevel > 1)
			{
				DumpPoints("AutoEventsData.csv", "Raw Data", TraceData
                    , "TraceDx", TraceDx
                    , "Slope", FilteredTrace
                    , "Trace YInt", YInt
                    , "Sort Slope", filt);
			}
            // Remove features that are too close together.
            int nWidth = mnPulseWidthInPoints;
            // Merges neighbours. Overlapping features always merge. Features closer than two pulse
            // widths merge when the trace at the first start exceeds the value MathEx.Maximum
            // gives for the gap by more than 50. A merge takes the second's end and becomes
            // MultipleReflective if either was reflective, otherwise MultipleNonReflective.
            // Because i still advances, a merged feature is not compared again with the one that
            // now follows it.
            for (i = 0; i < Features.Count - 1; i++)
            {
                if (Features[i].End > Features[i + 1].Start)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Combining features into Multiple (Overlap). 1.) " + Features[i].ToString(moTrace) + " 2.) " + Features[i + 1].ToString(moTrace), 2);
                    }
                    Features[i].End = Features[i + 1].End;
                    Features[i].EndLocation = Features[i + 1].EndLocation;
                    if (Features[i].FeatureType == FeatureTypes.Reflective ||
                        Features[i + 1].FeatureType == FeatureTypes.Reflective)
                    {
                        Features[i].FeatureType = FeatureTypes.MultipleReflective;
                    }
                    else
                    {
                        Features[i].FeatureType = FeatureTypes.MultipleNonReflective;
                    }

                    Features.RemoveAt(i + 1);
                }
                else if (Features[i].End + 2 * nWidth > Features[i + 1].Start && Features[i].Start > nWidth)
                {
                    int nMinimum = MathEx.Maximum(TraceData, Features[i].End + 1, Features[i + 1].Start - 1);
                    if (TraceData[Features[i].Start] - nMinimum > 50)
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Combining features into Multiple. Gain=" + (TraceData[Features[i].Start] - nMinimum)
                                + ". 1.) " + Features[i].ToString(moTrace) + " 2.) " + Features[i + 1].ToString(moTrace), 2);
                        }
                        Features[i].End = Features[i + 1].End;
                        Features[i].EndLocation = Features[i + 1].EndLocation;
                        if (Features[i].FeatureType == FeatureTypes.Reflective ||
                            Features[i + 1].FeatureType == FeatureTypes.Reflective)
                        {
                            Features[i].FeatureType = FeatureTypes.MultipleReflective;
                        }
                        else
                        {
                            Features[i].FeatureType = FeatureTypes.MultipleNonReflective;
                        }

                        Features.RemoveAt(i + 1);
                    }
                }
            } // removed close together.

            // Make sure first Feature is a start.
            if (Features.Count == 0 || 
                (Features.Count >= 1 && Features[0].Start > 2 * mnPulseWidthInPoints))
            {
                // A Start feature at point 0 is added when there are no features, or when the
                // first begins more than two pulse widths in. For example, with a pulse of 40
                // points, a first feature at 100 lies beyond 80 and triggers it.
                Feature f = new Feature();
                f.FeatureType = FeatureTypes.Start;
                f.Start = 0;
                f.End = 0;
                Features.Add(f);
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Added Feature: " + f.ToString(moTrace), 1);
                }
            }
            return Features;

        } // FeatureScan()
        #endregion FeatureScan

        #region ProcessEvents
        /// <summary>
        /// Next step is to correlate features, and remove duplicates. Once that is done, 
        /// events will be added.
        /// </summary>
        /// <param name="features"></param>
        /// <param name="traceData"></param>
        private void ProcessEvents(FeatureCollection features, int[] traceData)
        {
            // Use features to find events. Find the limited portion of the analysis.
            bool bEndEventFound = false;
            // Each feature becomes at most one event. Removing a rejected event also removes its
            // feature and steps i back, so the next feature is not skipped.
            for (int i = 0; i < features.Count; i++)
            {
                Feature currFeature = features[i];
                // Add all 3 methods of events here.
                // Set Point and Index here.
                // REFLECTANCE EVENT: Single or start only.
                {
                    // None features, meaning those blanked before the link start, produce no
                    // event.
                    if (currFeature.FeatureType != FeatureTypes.None)
                    {
                        // Only reflective features have their reflectance measured in AddEvent.
                        bool bReflective = false;
                        if (currFeature.FeatureType == FeatureTypes.Reflective || 
                            currFeature.FeatureType == FeatureTypes.MultipleReflective)
                        {
                            bReflective = true;
                        }

                        // Merged features become Multiple events. Index 0 or a "Link Start" tag
                        // makes a Start event. The last feature, or a "Link End" tag, makes an End
                        // event, but only the first such feature does. The End test runs last, so
                        // it overrides Start.
                        EventTypes eEventType = EventTypes.Single;	// { anything that is not 1st or last is a single event }
                        if (currFeature.FeatureType == FeatureTypes.MultipleReflective ||
                            currFeature.FeatureType == FeatureTypes.MultipleNonReflective)
                        {
                            eEventType = EventTypes.Multiple;
                        }

                        // The first feature will be marked by the station (with comment "Link Start")
                        if (i == 0 ||
                            (currFeature.Tag != null && currFeature.Tag.ToString() == "Link Start"))
                        {
                            eEventType = EventTypes.Start;
                        }
                        if (!bEndEventFound &&	// Use the first end event only.
                            (
                            (features.Count > 1 && i == features.Count - 1) ||	// Use the last feature as End.
                            (currFeature.Tag != null && currFeature.Tag.ToString() == "Link End")))
                        {
                            eEventType = EventTypes.End;
                            bEndEventFound = true;
                        }

                        // A string tag, "Link Start" or "Link End", is copied into the event
                        // comment, which later steps search for.
                        string sComment = string.Empty;
                        if (currFeature.Tag != null && currFeature.Tag is string)
                        {
                            sComment = (string)currFeature.Tag;
                        }

                        int nFarLeft, nNearLeft, nNearRight, nFarRight;

                        // The previous feature's EndLocation and the next feature's Location bound
                        // the LSA spans. -1 at either end leaves that side's LSA at 0, which
                        // AddEvent reads as absent.
                        int nPrevious = -1;
                        int nNext = -1;
                        if (i > 0)
                        {
                            nPrevious = features[i - 1].EndLocation;
                        }
                        if (i < features.Count - 1)
                        {
                            nNext = features[i + 1].Location;
                        }

                        int nEventIndex = -1;
                        // The first try uses the normal LSA width. If AddEvent rejects the event,
                        // the second try doubles the LSA width and the event is rebuilt.
                        for (int nTryMethod = 0; nEventIndex < 0 && nTryMethod < 2; nTryMethod++)
                        {
                            SetLSALocations(currFeature.Start, currFeature.End, nPrevious, nNext, nTryMethod + 1,
                                out nFarLeft, out nNearLeft, out nNearRight, out nFarRight);

                            nEventIndex = AddEvent(eEventType, traceData,
                                nFarLeft, nNearLeft,
                                currFeature.Location, nNearRight, nFarRight,
                                currFeature.EndLocation,
                                bReflective, sComment);
                        }
                        if (nEventIndex >= 0)
                        {
                            // Once an End event is created, the remaining features are not
                            // processed.
                            if (moTrace.Events[nEventIndex].Type == EventTypes.End)
                            {
                                return;	// Done.
                            }
                            else if (currFeature.FeatureType == FeatureTypes.NonReflectiveGain &&
                                moTrace.Events[nEventIndex].Loss > 0.0)
                            {
                                // A gain feature that measured a positive loss contradicts itself,
                                // so both the event and its feature are removed.
                                if (mnLogLevel > 0)
                                {
                                    mFileLogger.WriteLine("Deleted event. Non reflective Gainer with loss. " + moTrace.Events[nEventIndex].ToString(), 1);
                                }
                                moTrace.Events.RemoveAt(nEventIndex);
                                features.Remove(currFeature);
                                i--;
                            }
                            else if (currFeature.FeatureType == FeatureTypes.NonReflectiveLoss &&
                                moTrace.Events[nEventIndex].Loss < 0.0)
                            {
                                // A loss feature that measured a gain is removed, except for link
                                // markers, which are kept with their loss forced to zero.
                                if (moTrace.Events[nEventIndex].Comment == "Link Start" ||
                                    moTrace.Events[nEventIndex].Comment == "Link End")
                                {
                                    // Bring back up to 0. The non-ref feature gainer.
                                    moTrace.Events[nEventIndex].Loss = 0.0;
                                }
                                else
                                {
                                    if (mnLogLevel > 0)
                                    {
                                        mFileLogger.WriteLine("Deleted event. Non reflective Loss event with gain. " + moTrace.Events[nEventIndex].ToString(), 1);
                                    }
                                    moTrace.Events.RemoveAt(nEventIndex);
                                    features.Remove(currFeature);
                                    i--;
                                }
                            }
                        }
                    }
                }
            }
        } // ProcessEvents
        #endregion ProcessEvents

        #region MatchOrAddFeature
        /// <summary>
        /// Function that checks if a position cooresponds to a feature in a FeatureCollection.
        /// Give leniency.
        /// </summary>
        /// <returns>The index of the feature.</returns>
        private int MatchOrAddFeature(FeatureCollection features, TraceSpan dist, TraceSpan window, object tag)
        {
            // Linear search for the first feature whose Location is within the window of the
            // position, or whose Location..EndLocation span contains it. In the second case, the
            // feature's Start and Location are moved to the position. For example, a window of 20
            // points matches position 500 to a feature at 515, while position 550 inside 530..600
            // moves that feature to 550.
            int nPosition = dist.Points;
            int nWindow = window.Points;
            int nFoundFeature = -1;
            for (int i = 0; i < features.Count; i++)
            {
                Feature f = features[i];
                if (Math.Abs(nPosition - f.Location) < nWindow)
                {
                    nFoundFeature = i;
                    break;
                }
                else if (nPosition >= f.Location && nPosition <= f.EndLocation)
                {
                    f.Start = f.Location = nPosition;
                    nFoundFeature = i;
                    break;
                }
            }
            if (nFoundFeature >= 0)
            {
                // The tag marks the feature, and ProcessEvents reads it to force Start or End.
                features[nFoundFeature].Tag = tag;
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Found '" + tag.ToString() + "' at index " + features[nFoundFeature].Location, 2);
                }
                return nFoundFeature;	// Done.
            }
            // When no feature matches, a NonReflectiveLoss feature one pulse width long is added
            // at the position. The index returned by Add is what CreateEvents uses to blank
            // earlier features.
            Feature fn = new Feature();
            fn.FeatureType = FeatureTypes.NonReflectiveLoss;
            fn.Start = dist.Points;
            fn.Location = dist.Points;
            fn.EndLocation = dist.Points + mnPulseWidthInPoints;
            fn.End = fn.EndLocation;
            fn.Tag = tag;
            nFoundFeature = features.Add(fn);
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine(tag.ToString() + " Feature not found at index " + nPosition
                    + ". Added: " + fn.ToString(moTrace) + " nFoundFeature= " + nFoundFeature, 2);
            }

            return nFoundFeature;
        } // MatchOrAddFeature()
        #endregion MatchOrAddFeature

        #region MatchOrAddEvent
        /// <summary>
        /// Similar to the above function, but for only link end/start events. Add event if none
        /// are found.
        /// </summary>
        /// <returns>The index of the event.</returns>
        private int MatchOrAddEvent(int[] TraceData, CEvents events, TraceDistance dist, TraceSpan window, string comment)
        {
            // While searching for a match, this also tracks the nearest event at or after the
            // target, so a new event can be kept from running into it.
            int nFoundEvent = -1;
            int nNearestAfterIndex = -1;
            int nNearestAfterDist = Int32.MaxValue;
            for (int i = 0; i < events.Count; i++)
            {
                CEvent currEvent = events[i];
                if ((currEvent.Location.Points - dist.Points) < nNearestAfterDist &&
                    currEvent.Location.Points - dist.Points >= 0)
                {
                    nNearestAfterIndex = i;
                    nNearestAfterDist = currEvent.Location.Points - dist.Points;
                }
                // Matches are measured in raw millimeters. A match is within the window, or inside
                // an event's span, in which case that event is moved onto the target distance.
                if (Math.Abs(dist.RawMillimeters - currEvent.Location.RawMillimeters) < window.RawMillimeters)
                {
                    nFoundEvent = i;
                    break;
                }
                else if (dist.RawMillimeters >= currEvent.Location.RawMillimeters &&
                    dist.RawMillimeters <= currEvent.EndLocation.RawMillimeters)
                {
                    currEvent.Location.RawMillimeters = dist.RawMillimeters;
                    nFoundEvent = i;
                    break;
                }
            }
            if (nFoundEvent >= 0)
            {
                // A matched event keeps its old comment with the new one appended after "; ", so
                // later checks must search comments with IndexOf rather than equality.
                if (events[nFoundEvent].Comment.Length > 0)
                    events[nFoundEvent].Comment += ("; " + comment);
                else
                    events[nFoundEvent].Comment = comment;

                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Found '" + comment + "' in event: " + events[nFoundEvent].ToString(), 2);
                }
                return nFoundEvent;	// Done.
            }

            // A new event spans one pulse width, cut back to one point before the nearest
            // following event. For example, a target of 1000 with a 40-point pulse and an event at
            // 1020 gives an end of 1019.
            int nEndPoint = dist.Points + mnPulseWidthInPoints;
            if (nNearestAfterIndex != -1 && 
                dist.Points + mnPulseWidthInPoints > events[nNearestAfterIndex].Location.Points)
            {
                nEndPoint = events[nNearestAfterIndex].Location.Points - 1;
            }
            // Added as a Single event with no LSA, so AddEvent takes its level from the point
            // after the end location and measures no reflectance. Callers pass moTrace.Events, the
            // list AddEvent adds to, so the returned index refers to that same list.
            nFoundEvent = this.AddEvent(EventTypes.Single, TraceData, 0, 0, dist.Points, 0, 0, nEndPoint, false, comment);
            if (mnLogLevel > 0)
            {
                if (nFoundEvent == -1)
                {
                    mFileLogger.WriteLine("Could not add '" + comment + "' Event", 2);
                }
                else
                {
                    mFileLogger.WriteLine("'" + comment + "' Event not found at index " + dist.Points
                        + ". Added: " + events[nFoundEvent].ToString(), 2);
                }
            }
            return nFoundEvent;
        } // MatchOrAddEvent()
        #endregion MatchOrAddEvent

        #region SetLSALocations
        /// <summary>
        /// Function to Set the LSA locatiions. Used when adding new events.
        /// </summary>
        /// <param name="nEventIndex">Index to the given event.</param>
        /// <param name="nEndIndex">Index to the end of the event.</param>
        /// <param name="nPrevious">Index to the previous event.</param>
        /// <param name="nNext">Index to the next event.</param>
        /// <param name="nTry">Try the method. Each try widens the LSA.</param>
        private void SetLSALocations(int nEventIndex, int nEndIndex, int nPrevious, int nNext, int nTry, 
            out int nFarLeft, out int nNearLeft, out int nNearRight, out int nFarRight)
        {
			// The left side is handled by the overload below; this overload adds the right LSA.
			SetLSALocations(nEventIndex, nPrevious, nTry, out nFarLeft, out nNearLeft);
            // 0 means no right LSA, which is what AddEvent tests for; it stays 0 when there is no
            // next feature.
            nFarRight = 0; nNearRight = 0;	// default.
            if (nNext != -1)
            {
                // The LSA length is 10 pulse widths times the try number, with four times that for
                // pulses under 10 points. A 40-point pulse gives end + 400 on try 1 and end + 800
                // on try 2; a 5-point pulse gives end + 200 on try 1.
                int nFactor = 1;
                if (mnPulseWidthInPoints < 10)
                {
                    nFactor += 3;
                }
                // Every try, the LSA gets wider.
                nFactor *= nTry;
                nFarRight = nEndIndex + (nFactor * mnPulseWidthInPoints * 10);
                // Far right is kept two points before the next feature and never past the
                // scan-noise limit.
                if (nFarRight > nNext - 2)
                {
                    nFarRight = nNext - 2;	// Stay away from the start of the next event.
                }
                if (nFarRight > mnLimitPoint)
                {
                    nFarRight = mnLimitPoint;
                }
                // Near right ends up at end + 10. If the far point was clipped before it, both
                // collapse to end + 10, and AddEvent then treats the right LSA as collapsed.
                nNearRight = nEndIndex + FAR_RIGHT_LSA_OFFSET - RIGHT_LSA_LENGTH;
                if (nNearRight < nEndIndex + FAR_RIGHT_LSA_OFFSET)
                {
                    nNearRight = nEndIndex + FAR_RIGHT_LSA_OFFSET;
                }
                if (nNearRight > nFarRight)
                {
                    nNearRight = nFarRight = nEndIndex + FAR_RIGHT_LSA_OFFSET;
                }
            }
        }

		/// <summary>
		/// Left LSA: far left is start - factor * pulse * 10, but never before the point after the
		/// previous feature; near left is start - 2. For example, start 1000, a 40-point pulse and
		/// a previous end at 800 give far left 801 and near left 998. If the two cross, both
		/// collapse to start - 2. With no previous feature, both stay 0.
		/// </summary>
		private void SetLSALocations(int nEventIndex, int nPrevious, int nTry,
			out int nFarLeft, out int nNearLeft)
		{
			nFarLeft = 0; nNearLeft = 0;	// default.
			if (nPrevious != -1)
			{
				int nFactor = 1;
				if (mnPulseWidthInPoints < 10)
				{
					nFactor += 3;
				}
				// Every try, the LSA gets wider.
				nFactor *= nTry;
				nFarLeft = nEventIndex - nFactor * mnPulseWidthInPoints * 10;
				if (nFarLeft < nPrevious + 1)
				{
					nFarLeft = nPrevious + 1;	// Stay away from the end of the previous event.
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
		#endregion SetLSALocations
		#endregion Process Data Functions

		#region Helper Functions

		#region CleanDropouts
		/// <summary>
		/// Saturated points are replaced in place by the average of their neighbours, scanning
		/// upwards, so a replaced value feeds the next one. Floor 29000 turns 100, 30000, 120 into
		/// 100, 110, 120. A pair 100, 30000, 30000, 140 becomes 15050 then 7595. The first and last
		/// indices are skipped so that both neighbours always exist.
		/// </summary>
		private void CleanDropouts(int[] TraceData, int nStartPoint, int nEndPoint, int NoiseFloorLevel)
        {
            // Just clean the in between.
            if (nStartPoint == 0)
            {
                nStartPoint++;
            }
            if (nEndPoint == TraceData.Length - 1)
            {
                nEndPoint--;
            }
            for (int i = nStartPoint; i <= nEndPoint; i++)
            {
                if (TraceData[i] >= NoiseFloorLevel)
                {
                    TraceData[i] = (TraceData[i - 1] + TraceData[i + 1]) / 2;
                }
            }
        } // CleanDropouts
        #endregion CleanDropouts

        #region EstablishScanNoiseLimit
        /// <summary>
        /// Used to prevent erratic behaviors. Scan for the Laser "scan noise".
        /// This is then assigned as the End Limiting point. All analysis from there on in
        /// should be betweeen the offset and this point.
        /// </summary>
        /// <returns>Scan noise limit point.</returns>
        private int EstablishScanNoiseLimit(int[] TraceData, int nStartPoint, int NoiseFloorLevel)
        {
			bool	bInPotentialCluster;

			// If no noise or saturation is found, the whole trace up to the last index is allowed.
			int		nEnd = TraceData.Length - 1;
            int     nCount = 0;

            // Windows are the pulse width but at least 4 points. The number of noise clusters
            // needed is min(4, w/2) and the saturated points needed is min(5, w/2), so w = 4 needs
            // 2 of each and w = 40 needs 4 and 5.
            int nWindowWidth = mnPulseWidthInPoints;
            if (nWindowWidth < 4)
                nWindowWidth = 4;

            int nSrcPoints = nWindowWidth;	// # Source data points
            int nNumInCluster = Math.Min(4, nWindowWidth / 2);				// # points in window > threshold.
            int nMinNumPos = Math.Min(5, nWindowWidth / 2);

            int[] BlockDerivative = new int[TraceData.Length];
            // The derivative spacing is a quarter window, 1 point at the minimum window of 4.
            this.BlockDerivative(TraceData, BlockDerivative, nStartPoint, TraceData.Length - 1, nWindowWidth / 4);

            // ZeroRestore reads mnLimitPoint, which here still holds its earlier value: the last
            // index when called from CreateEvents, or 0 on a fresh object through FindEnd, in
            // which case no offset is removed.
            ZeroRestore(BlockDerivative, BlockDerivative);

            if (mnLogLevel > 1)
            {
                DumpPoints(TraceData, "ScanNoiseData.csv", "Trace Data for scan noise limit");
                DumpPoints(BlockDerivative, "ScanNoiseDeriv.csv", "Block Derivative Data for scan noise limit");
            }

            // Scan window by window.
            for (int nWindowStartPoint = nStartPoint; nWindowStartPoint < TraceData.Length; nWindowStartPoint += nSrcPoints)
            {
                nCount = 0;

                int nPositiveCount = 0;
                int nPositiveStart = 0;

                bInPotentialCluster = false;
                for (int i = 0; i < nSrcPoints && nWindowStartPoint + i < BlockDerivative.Length; i++)
                {
                    // Points at or above the floor past the first window are counted within the
                    // current window, and they need not be adjacent. When the count reaches
                    // nMinNumPos, the limit becomes the first counted point and both loops end.
                    if (TraceData[nWindowStartPoint + i] >= NoiseFloorLevel && nWindowStartPoint + i > nWindowWidth)
                    {
                        if (nPositiveCount == 0)
                        {
                            nPositiveStart = nWindowStartPoint + i;
                        }
                        nPositiveCount++;
                        if (nPositiveCount >= nMinNumPos)
                        {   // Saturated region long enough. Assume that the pulse width > 5pts.
                            nEnd = nPositiveStart;
                            nWindowStartPoint = TraceData.Length;	// break out of outer loop.
                            nCount = 0;       
                            break;
                        }
                    }
                    // Each separate run of derivative values above THRESHOLD_ScanNoiseLimit counts
                    // once, on entry, so one long spike is one cluster.
                    if (BlockDerivative[nWindowStartPoint + i] > THRESHOLD_ScanNoiseLimit)
                    {
                        if (!bInPotentialCluster)
                        {
                            bInPotentialCluster = true;
                            nCount++;
                        }
                    }
                    else
                    {
                        bInPotentialCluster = false;
                    }
                }

                // When a window holds enough clusters, the limit starts at the window's end and a
                // backward walk through that window moves it to just before the earliest point at
                // or above the floor. Saturated points at 230 and 215 in window 200..239 give 214.
                if (nCount >= nNumInCluster)
                {
                    //Remove spurious points on end.
                    nEnd = nWindowStartPoint + nSrcPoints;
                    nWindowStartPoint = nEnd;
                    while (nWindowStartPoint > nEnd - nSrcPoints)
                    {
                        if (nWindowStartPoint <= 0)
                            break;
                        if (nWindowStartPoint < TraceData.Length && TraceData[nWindowStartPoint] >= NoiseFloorLevel)
                        {
                            nEnd = nWindowStartPoint - 1;
                        }
                        nWindowStartPoint--;
                    }
                    break;
                }
            }
            // The result is clamped into the array so that callers can index with it directly.
            if (nEnd < 0)
            {
                nEnd = 0;
            }
            if (nEnd >= TraceData.Length)
            {
                nEnd = TraceData.Length - 1;
            }

            return nEnd;
        } // EstablishScanNoiseLimit()
        #endregion EstablishScanNoiseLimit

        #region RefFeatureScan
        /// <summary>
        /// Two passes find sharp edges in the derivative. The first builds a local threshold from
        /// the clipped, 250-point averaged absolute derivative and blanks every edge it finds, so
        /// the second threshold reflects the quiet fiber only. The second pass adds edges wider
        /// than two points as Rising or Falling features. Rising, Falling and a second Falling or
        /// Rising are then paired into reflective features, their starts and ends are refined, and
        /// leftover edges are removed.
        /// </summary>
        private void RefFeatureScan(FeatureCollection features, int[] TraceDx, int[] TraceSlope, int nLSAWindow,
                                            int nStartPoint, int nEndPoint)
        {
            // Debug
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Scanning for reflective features", 1);
            }

            // Only start..end-1 is filled; other entries stay 0.
            int[] nAbsDx = new int[TraceDx.Length];
            for (int i = nStartPoint; i < nEndPoint; i++)
            {
                nAbsDx[i] = Math.Abs(TraceDx[i]);
            }

            // Find the Derivative of the abs value for just rising and falling edges.
			int[] outData2 = new int[TraceDx.Length];
			int nData;
			for (nData = 0; nData < outData2.Length; nData++)
			{
				// Clipping at 3000 bounds how far one big reflection can lift the average: with a
				// 250-point window, each clipped point adds at most 12.
				outData2[nData] = Math.Min(3000, nAbsDx[nData]);
			}

            int[] outData3 = new int[TraceDx.Length];
			LowPassFilter(outData2, outData3, nStartPoint, nEndPoint, 250);
            int[] nThresholds2 = new int[TraceDx.Length];
			for (int i = nStartPoint; i < nEndPoint; i++)
			{
				// First-pass threshold: four times the local average absolute derivative.
				nThresholds2[i] = outData3[i] * 4;
			}

			int[] absData2 = new int[TraceDx.Length];
			// absData2 starts as the unclipped absolute derivative; edges found below are zeroed
			// in it.
			nAbsDx.CopyTo(absData2, 0);
			for (int i = nStartPoint; i < nEndPoint; i++)
			{
                // A Rising edge is a run of derivative values below minus the threshold. When it
                // is more than 2 points wide and ends inside the range, its span is zeroed in
                // absData2. Because i has moved past the run, the falling test just below reads
                // the first point after it.
                if (TraceDx[i] < -nThresholds2[i]) // Rising (for More into fiber)
                {
                    Feature f = new Feature();
                    f.FeatureType = FeatureTypes.Rising;
					if ( i > 0 )
						f.Start = i - 1;
					else
						f.Start = i;
                    do
                    {
                        i++;
                    }
                    while ( (i <= nEndPoint) && (TraceDx[i] < -nThresholds2[i]) );
                    f.End = i;
                    if ( (f.End <= nEndPoint) && (f.End - f.Start > 2) )
                    {
                        for ( int j = f.Start; j < f.End; j++ )
                        {
                            absData2[j] = 0;
                        }
                    }
                }
				// Falling edges use three quarters of the threshold, so smaller downward steps are
				// caught. Their spans are zeroed without the end-of-range check.
				if (i < TraceDx.Length && TraceDx[i] > nThresholds2[i] * 3 / 4) // FALLING
				{
					Feature f = new Feature();
					f.Start = i;
					f.FeatureType = FeatureTypes.Falling;
					if ( i > 0 )
						f.Start = i - 1;
					else
						f.Start = i;
					do
					{
						i++;
					}
					while ( (i <= nEndPoint) && (TraceDx[i] > nThresholds2[i] * 3 / 4) );
					f.End = i;
					if ( f.End - f.Start > 2 )
					{
						for ( int j = f.Start; j < f.End; j++ )
						{
							absData2[j] = 0;
						}
					}
				}
			}
			int[] absData3 = new int[TraceDx.Length];
			for (nData = 0; nData < absData3.Length; nData++)
			{
				absData3[nData] = Math.Min(3000, absData2[nData]);
			}

            int[] filt2 = new int[TraceDx.Length];
			LowPassFilter(absData3, filt2, nStartPoint, nEndPoint, 250);
            int[] thresholds2 = new int[TraceDx.Length];
			for (int i = nStartPoint; i < nEndPoint; i++)
			{
				// Second threshold: 100 plus five times the average of the quiet derivative. An
				// average of 40 gives 300, so a rise needs a derivative below -300 and a fall
				// needs one above 225.
				thresholds2[i] = 100 + filt2[i] * 5;
			}

			for (int i = nStartPoint; i < nEndPoint; i++)
			{
				if (TraceDx[i] < -thresholds2[i]) // Rising (for More into fiber)
				{
					Feature f = new Feature();
					f.FeatureType = FeatureTypes.Rising;
					if ( i > 0 )
						f.Start = i - 1;
					else
						f.Start = i;
					do
					{
						i++;
					}
					while ( (i <= nEndPoint) && (TraceDx[i] < -thresholds2[i]) );
					f.End = i;
					// Only rising runs more than 2 points wide that end within the range become
					// features.
					if ( (f.End <= nEndPoint) && (f.End - f.Start > 2) )
					{
						features.Add(f);
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Added ref feature: " + f.ToString(moTrace), 2);
                        }
                    }
				}
				if (TraceDx[i] > thresholds2[i] * 3 / 4) // FALLING
                {
                    Feature f = new Feature();
                    f.Start = i;
                    f.FeatureType = FeatureTypes.Falling;
					if ( i > 0 )
						f.Start = i - 1;
					else
						f.Start = i;
                    do
                    {
                        i++;
                    }
                    while ( (i <= nEndPoint) && (TraceDx[i] > thresholds2[i] * 3 / 4) );
                    f.End = i;
                    if ( f.End - f.Start > 2 )
                    {
                        // Add can throw MaxCountExceededException when the collection is full. If
                        // the limit lies beyond seven eighths of the trace, for example past 14000
                        // of 16000 points, it becomes an ApplicationException about range;
                        // otherwise the original exception is rethrown.
                        try
                        {
                            features.Add(f);
                        }
                        catch ( MaxCountExceededException )
                        {
                            if ( mnLimitPoint > moTrace.DataPointCount * 7 / 8 )
                            {
                                throw new ApplicationException("Event analysis found too many events. Range may be too short.");
                            }
                            else
                            {
                                throw;
                            }
                        }
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Added ref feature: " + f.ToString(moTrace), 2);
                        }
                    }
                }
            }

            // Now Sort through all Features and find the matching Falling and rising edge.
            int nWidthTooClosePoints = mnPulseWidthInPoints / 2;
            // Pairing distances: edges are too close under half a pulse width, or 2 points for
            // pulses under 10; a multiple needs under 3 pulse widths, or 4 for short pulses. A
            // 40-point pulse gives 20 and 120; an 8-point pulse gives 2 and 32.
            if (mnPulseWidthInPoints < 10)
            {
                nWidthTooClosePoints = 2;
            }
            int nMinSpacePointsForMultiple = 3 * mnPulseWidthInPoints;
            if (mnPulseWidthInPoints < 10)
            {
                nMinSpacePointsForMultiple = 4 * mnPulseWidthInPoints;
            }
            // Three patterns make a reflective feature from a Rising edge: Rise, Fall, Fall; Rise,
            // Fall; and Rise, Rise, Fall, each within the spacing limits. Partners are removed at
            // the higher index first, so i + 1 still points at the right feature.
            for (int i = 0; i < features.Count; i++)
            {
                Feature currFeature = features[i];
                if (currFeature.FeatureType == FeatureTypes.Rising)	// we don't know what this is.
                {
                    if (i < features.Count - 2 && 
                        features[i + 1].FeatureType == FeatureTypes.Falling &&
                        features[i + 2].FeatureType == FeatureTypes.Falling &&
                        features[i + 1].Start - currFeature.Start < nMinSpacePointsForMultiple &&
                        features[i + 2].Start - features[i + 1].Start < nMinSpacePointsForMultiple &&
                        features[i + 2].Start - currFeature.Start > nWidthTooClosePoints)
                    {
                        // A rise followed by two falls is always a MultipleReflective that ends
                        // where the second fall ends.
                        currFeature.FeatureType = FeatureTypes.MultipleReflective;
                        currFeature.End = currFeature.EndLocation = features[i + 2].End;
                        features.RemoveAt(i + 2);
                        features.RemoveAt(i + 1);

                        // Looks back up to four pulse widths for the true start. A steep negative
                        // derivative of at least half the noise floor, beyond the first pulse
                        // width, means no flat lead-in. The break then leaves the whole pairing
                        // loop, so later edges stay unpaired and are removed below.
                        bool bFlatFound = true; 
						bool bFall = false;
                        int nRevIndex;
						for (nRevIndex = currFeature.Start - 1; 
							nRevIndex > currFeature.Start - mnPulseWidthInPoints * 4 && nRevIndex >= 0;
							nRevIndex--)
                        {
							if (TraceDx[nRevIndex] <= -moTrace.NoiseFloorLevel / 2 &&
								nRevIndex > mnPulseWidthInPoints)
							{
								bFlatFound = false;
								break;
							}
							else if (TraceDx[nRevIndex] > 0)
							{
								bFall = true;
								break;
							}
                        }
                        if (!bFlatFound)
                            break;

                        // Reset start from last one if not found. Other wise it is one position past this index.
                        if (bFall)
                            nRevIndex++;
                        else
                            nRevIndex = currFeature.Start;
                        // The quiet stretch used for noise is three pulse widths before the start,
                        // but never before the previous feature's end or point 0.
                        int nLimit = currFeature.Start - mnPulseWidthInPoints * 3;
                        if (i > 0 && nLimit < features[i - 1].End)
                        {
                            nLimit = features[i - 1].End;
                        }
                        if (nLimit < 0)
                        {
                            nLimit = 0;
                        }

						// Three standard deviations of the quiet derivative set the edge level,
						// and the start moves forward to the first point steeper than that. A
						// deviation of 200 means the first point below -600. The final start is
						// one point earlier.
						if (nRevIndex > nLimit)
						{
							int nTrace = 3 * MathEx.StandardDeviation(TraceDx, nLimit, nRevIndex);
							for (; nRevIndex <= currFeature.Start; nRevIndex++)
							{
								if ( TraceDx[nRevIndex] < -Math.Abs(nTrace) )
								{
									break;
								}
							}

						}
                        currFeature.Start = Math.Max(0, nRevIndex - 1);

                        // The end is pushed forward from EndLocation until the slope falls under
                        // 500. It stops one window before the next feature or at the limit, and is
                        // left at the last index tried if the slope never settles.
                        int scanLimit = mnLimitPoint;
                        if (i < features.Count - 1)
                        {
                            scanLimit = features[i + 1].Start - nLSAWindow;
                        }
                        for (int nForIndex = currFeature.EndLocation; nForIndex < scanLimit; nForIndex++)
                        {
                            currFeature.End = nForIndex;
                            if (Math.Abs(TraceSlope[nForIndex]) < 500)
                            {
                                break;
                            }
                        }
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Matched rising and falling edges for a reflective event. " + currFeature.ToString(moTrace), 2);
                        }
                    }
                    else if (i < features.Count - 1 
                        && features[i + 1].FeatureType == FeatureTypes.Falling &&
                        features[i + 1].Start - currFeature.Start < nMinSpacePointsForMultiple &&
                        features[i + 1].Start - currFeature.Start > nWidthTooClosePoints)
                    {
						// A single rise and fall is Reflective, unless the fall starts more than
						// two pulse widths after the rise, which makes it a MultipleReflective.
						if (features[i + 1].Start - currFeature.Start > mnPulseWidthInPoints * 2)
						{
							currFeature.FeatureType = FeatureTypes.MultipleReflective;
						}
						else
						{
							currFeature.FeatureType = FeatureTypes.Reflective;
						}
						currFeature.End = currFeature.EndLocation = features[i + 1].End;
                        features.RemoveAt(i + 1);

						bool bFlatFound = true;
						bool bFall = false;
                        int nRevIndex;
                        for (nRevIndex = currFeature.Start - 1; 
							nRevIndex > currFeature.Start - mnPulseWidthInPoints * 4 && nRevIndex >= 0;
							nRevIndex--)
                        {
							if ( TraceDx[nRevIndex] <= -moTrace.NoiseFloorLevel / 2 )
							{
								bFlatFound = false;
								break;
							}
							else if (TraceDx[nRevIndex] > 0)
							{
								bFall = true;
								break;
							}
                        }
                        if (!bFlatFound)
                            break;


                        // Reset start from last one if not found. Other wise it is one position past this index.
                        if (bFall)
                            nRevIndex++;
                        else
                            nRevIndex = currFeature.Start;
                        int nLimit = currFeature.Start - mnPulseWidthInPoints * 3;
                        if (i > 0 && nLimit < features[i - 1].End)
                        {
                            nLimit = features[i - 1].End;
                        }
                        if (nLimit < 0)
                        {
                            nLimit = 0;
                        }

						// This section of code checks standard deviation of the last peak in terms of dx to find
						// Where the rising edge really starts. It could be completely wrong if the reflection is a edge reflection.
						if (nRevIndex > nLimit)
						{
							int nTrace = 3 * MathEx.StandardDeviation(TraceDx, nLimit, nRevIndex);
							for (; nRevIndex <= currFeature.Start; nRevIndex++)
							{
								if ( TraceDx[nRevIndex] < -Math.Abs(nTrace) )
								{
									break;
								}
							}
						}
						else
						{
							// When the search start is not past the quiet limit, the deviation is
							// taken from the search start to the limit instead, and 50 is added to
							// the edge level.
							int nTrace = 3 * MathEx.StandardDeviation(TraceDx, nRevIndex, nLimit);
							for (; nRevIndex <= currFeature.Start; nRevIndex++)
							{
								if ( TraceDx[nRevIndex] < -(Math.Abs(nTrace) + 50) )
								{
									break;
								}
							}
						}

						currFeature.Start = Math.Max(0, nRevIndex - 1);

                        int scanLimit = mnLimitPoint;
                        if (i < features.Count - 1)
                        {
                            scanLimit = features[i + 1].Start - nLSAWindow;
                        }
                        for (int nForIndex = currFeature.EndLocation; nForIndex < scanLimit; nForIndex++)
                        {
                            currFeature.End = nForIndex;
                            if (Math.Abs(TraceSlope[nForIndex]) < 500)
                            {
                                break;
                            }
                        }
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Matched rising and falling edges for a reflective event. " + currFeature.ToString(moTrace), 2);
                        }
                    }
                    else if (i < features.Count - 2 && 
                        features[i + 1].FeatureType == FeatureTypes.Rising &&
                        features[i + 2].FeatureType == FeatureTypes.Falling &&
                        features[i + 1].Start - currFeature.Start < nMinSpacePointsForMultiple &&
                        features[i + 2].Start - features[i + 1].Start < nMinSpacePointsForMultiple &&
                        features[i + 2].Start - currFeature.Start > nWidthTooClosePoints)
                    {
                        // Two rises before a fall are one Reflective feature if the second rise is
                        // within the too-close distance, otherwise a MultipleReflective.
                        if (features[i + 1].Start - currFeature.Start < nWidthTooClosePoints)
                        {
                            currFeature.FeatureType = FeatureTypes.Reflective;
                        }
                        else
                        {
                            currFeature.FeatureType = FeatureTypes.MultipleReflective;
                        }
                        currFeature.End = currFeature.EndLocation = features[i + 2].End;
                        features.RemoveAt(i + 2);
                        features.RemoveAt(i + 1);

                        bool bFlatFound = true;
						bool bFall = false;
						int nRevIndex;
                        for (nRevIndex = currFeature.Start - 1; 
							nRevIndex > currFeature.Start - mnPulseWidthInPoints * 4 && nRevIndex >= 0;
							nRevIndex--)
                        {
							if (TraceDx[nRevIndex] <= -moTrace.NoiseFloorLevel / 2 &&
								nRevIndex > mnPulseWidthInPoints)
							{
								bFlatFound = false;
								break;
							}
							else if (TraceDx[nRevIndex] > 0)
							{
								bFall = true;
								break;
							}
                        }
                        if (!bFlatFound)
                            break;

                        // Reset start from last one if not found. Other wise it is one position past this index.
                        if (bFall)
                            nRevIndex++;
                        else
                            nRevIndex = currFeature.Start;
                        int nLimit = currFeature.Start - mnPulseWidthInPoints * 3;
                        if (i > 0 && nLimit < features[i - 1].End)
                        {
                            nLimit = features[i - 1].End;
                        }
                        if (nLimit < 0)
                        {
                            nLimit = 0;
                        }

						if ( nRevIndex > nLimit )
						{
							int nTrace = 3 * MathEx.StandardDeviation(TraceDx, nLimit, nRevIndex);

							for (; nRevIndex <= currFeature.Start; nRevIndex++)
							{
								if ( TraceDx[nRevIndex] < -Math.Abs(nTrace) )
								{
									break;
								}
							}
						}
                        currFeature.Start = Math.Max(0, nRevIndex - 1);

                        int scanLimit = mnLimitPoint;
                        if (i < features.Count - 1)
                        {
                            scanLimit = features[i + 1].Start - nLSAWindow;
                        }
                        for (int nForIndex = currFeature.EndLocation; nForIndex < scanLimit; nForIndex++)
                        {
                            currFeature.End = nForIndex;
                            if (Math.Abs(TraceSlope[nForIndex]) < 500)
                            {
                                break;
                            }
                        }
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Matched rising and falling edges for a reflective event. " + currFeature.ToString(moTrace), 2);
                        }
                    }
                }
            } // Refine.

            // Edges left as Rising or Falling were never paired and are removed, walking backwards
            // so Remove does not disturb unvisited entries.
            for (int i = features.Count - 1; i >= 0; i--)
            {
                Feature f = features[i];
                if (f.FeatureType == FeatureTypes.Rising ||	// remove what we don't have a match for.
                    f.FeatureType == FeatureTypes.Falling)	// remove what we don't have a match for.
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Removing unused ref feature: " + f.ToString(moTrace), 2);
                    }
                    features.Remove(f);
                }
            } // Remove those features that we don't have matches on.

            if (mnLogLevel > 1)
            {
                // With log level 2, the derivative, absolute values, blanked data, second filter
                // and thresholds are written to RefScan.csv.
                mnNoisePass++;
                DumpPoints("RefScan.csv", "TraceDx", TraceDx, "absData", nAbsDx, "abs2Data", absData2,
                    "filt2", filt2, "thresholds2", thresholds2);
            }
        } // RefFeatureScan()
        #endregion RefFeatureScan

        #region NonRefFeatureScan
        /// <summary>
        /// Looks for gradual steps in the least-squares slope between the features already found.
        /// Each feature, from one window before its start to its end, is bridged by a straight line
        /// and everything after the last feature is zeroed. The rest is averaged over a tenth of
        /// the trace to set a threshold, and each gap between features is scanned for slopes beyond
        /// it.
        /// </summary>
        private void NonRefFeatureScan(FeatureCollection features, int[] TraceDx, int[] TraceSlope, int nLSAWindow,
                            int nStartPoint, int nEndPoint)
        {
            // Debug
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Scanning for non-reflective features", 1);
            }

            // Cull out reflective events.
            // find region where any feature overlaps

            int[] absData = new int[TraceSlope.Length];
            int i;
            // Only start..end-1 is filled; other entries stay 0.
            for (i = nStartPoint; i < nEndPoint; i++)
            {
                absData[i] = Math.Abs(TraceSlope[i]);
            }

            int[] CulledSlopes = new int[TraceSlope.Length];
            absData.CopyTo(CulledSlopes, 0);
            // A feature's span is replaced by a straight line from the value one window before its
            // start to the value at its end. From 100 at 460 to 300 at 560, point 510 becomes 200.
            // The last feature is handled by the zeroing below instead.
            for (i = 0; i < features.Count - 1; i++)
            {
                Feature currFeature = features[i];
                int nFromIndex = Math.Max(0, currFeature.Start - nLSAWindow);
                int nStartY = CulledSlopes[nFromIndex];
                // When the span starts at index 0, the end value is used for both sides, so the
                // bridge is flat.
                if (nFromIndex == 0)
                {
                    nStartY = CulledSlopes[currFeature.End];
                }
                int nEndY = CulledSlopes[currFeature.End];
                for (int j = nFromIndex; j < currFeature.End; j++)
                {
                    CulledSlopes[j] = nStartY + (nEndY - nStartY) * (j - nFromIndex) / (currFeature.End - nFromIndex);
                }
            }
            if (features.Count > 0)
            {
                // Everything from one window before the last feature's start up to the end point
                // is zeroed.
                int nLimit = Math.Max(0, features[features.Count - 1].Start - nLSAWindow);
                for (i = nLimit; i < nEndPoint; i++)
                {
                    CulledSlopes[i] = 0;
                }
            }

            int[] filt = new int[TraceSlope.Length];
            // The averaging window is a tenth of the trace, 1600 points for 16000, so the
            // threshold follows slow changes in noise only.
            LowPassFilter(CulledSlopes, filt, nStartPoint, nEndPoint, moTrace.DataPointCount / 10);
            int[] Thresholds = new int[TraceSlope.Length];
            for (int j = nStartPoint; j < nEndPoint; j++)
            {
                // Threshold: 2000 plus twice the local average absolute slope, so an average of
                // 500 gives 3000.
                Thresholds[j] = 2000 + filt[j] * 2;
            }

            for (i = 0; i < features.Count - 1; i++)
            {
                Feature prev = features[i];
                // Only the gap between one feature's end and one window before the next feature's
                // start is scanned.
                for (int j = prev.End + 1; j < features[i + 1].Start - nLSAWindow; j++)
                {
                    bool bFall = true;
                    if (Math.Abs(TraceSlope[j]) > Thresholds[j])
                    {
                        Feature f = new Feature();
                        // Find Fall or Rise
                        if (TraceSlope[j] < 0) // Rise
                        {
                            bFall = false;
                        }
                        // Back up until the slope is no longer there.
                        int k;
                        // The start is moved back while the slope still exceeds half the threshold
                        // in the same direction, but not past the previous feature's end.
                        for (k = j; k > prev.End &&
                            (bFall && TraceSlope[k] > Thresholds[k] / 2 ||
                            !bFall && TraceSlope[k] < -Thresholds[k] / 2); k--)
                            ;
                        f.Start = k;
                        // Find consecutive points that are outside the lines.
                        int count = 0;
                        // Stop if get 5 consecutive points.
                        // Also stop if past end or nNextStart.
                        while (count < 5 && j < nEndPoint && j < features[i + 1].Start)
                        {
                            // The end is found by moving forward until five consecutive points are
                            // back inside half the threshold, or until the end point or the next
                            // feature's start is reached.
                            j++;
                            if (bFall && TraceSlope[j] < Thresholds[j] / 2 || 
                                !bFall && TraceSlope[j] > -Thresholds[j] / 2)
                            {
                                count++;
                            }
                            else
                            {
                                count = 0;
                            }
                        }
                        f.End = j;
                        // A step spanning at least window - 2 points is kept; shorter steps depend
                        // on whether the forward scan stopped before five settled points were seen
                        // and on the test against the next feature.
                        if (f.End - f.Start >= nLSAWindow - 2 || 
                            count < 5 &&
                            (features[i + 1].FeatureType != FeatureTypes.Reflective &&
                            features[i + 1].FeatureType != FeatureTypes.MultipleReflective ||
                            f.End < features[i + 1].Start)) 
                        {
                            if (bFall)
                            {
                                f.FeatureType = FeatureTypes.NonReflectiveLoss;
                            }
                            else
                            {
                                f.FeatureType = FeatureTypes.NonReflectiveGain;
                            }
                            // Find the point of maximum slope.
                            int nSlope = 0;	// { find max slope }
                            // The location is the point of steepest slope, shifted by half the
                            // difference between window and pulse width. A 40-point window with a
                            // 20-point pulse adds 10, so a small position error when matching
                            // still falls inside the event.
                            int nIndex = -1;
                            for (int ii = f.Start; ii < f.End; ii++)
                            {
                                if (bFall && TraceSlope[ii] > nSlope ||
                                    !bFall && TraceSlope[ii] < nSlope)
                                {
                                    nSlope = TraceSlope[ii];
                                    nIndex = ii;
                                }
                            }
                            if (nIndex != -1)
                            {
                                // This is used in CreateEvents. It searches through a portion of
                                // the trace to match features to newly created events.
                                // With nonreflective, location needs to be more towards the center so a slight
                                // position offset will not skip an event.
                                f.Location = nIndex + (nLSAWindow - mnPulseWidthInPoints) / 2;
                            }
                            features.Add(f);
                            i++;	// Skip over the one that just fell or rose (because we just matched it).
                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine("Added non ref feature: " + f.ToString(moTrace), 2);
                            }
                        }
                        else
                        {
                            if (mnLogLevel > 0)
                            {
                                if (count >= 5)
                                {
                                    mFileLogger.WriteLine("Did not add non ref feature: " + f.ToString(moTrace) + ". Not long enough.", 2);
                                }
                                else
                                {
                                    mFileLogger.WriteLine("Did not add non ref feature: " + f.ToString(moTrace) + ". Not long enough (Too close to next feature).", 2);
                                }
                            }
                        }
                    }
                }
            } // Refine.

            if (mnLogLevel > 1)
            {
                // With log level 2, the slope, absolute slope, bridged slopes, average and
                // thresholds are written to NonRef.csv.
                mnNoisePass++;
                DumpPoints("NonRef.csv", "TraceSlope", TraceSlope, "absData", absData, "CulledSlope", CulledSlopes,
                    "filt", filt, "Thresholds", Thresholds);
            }
        } // NonRefFeatureScan()
        #endregion NonRefFeatureScan

        #region FindNoiseFactor
        /// <summary>
        /// Function to find the noise factor for detecting non-reflective events.
        /// </summary>
        /// <returns>The Noise factor.</returns>
        private int FindNoiseFactor(int[] data, int nStartPoint, int nEndPoint)
        {
            // A reversed range gives 0. A span under 20 points gives the absolute value at its
            // middle. Otherwise the absolute values are averaged over 20 points, sorted, and the
            // middle one is taken, so a 101-point span uses sorted index 50.
            int noiseFactor = 0;
            // Each call numbers its dump file and log line with the advanced counter.
            mnNoisePass++;
            if (nEndPoint < nStartPoint)
            {
                noiseFactor = 0;
            }
            else if (nEndPoint - nStartPoint < 20)
            {
                noiseFactor = Math.Abs(data[(nEndPoint + nStartPoint) / 2]);
            }
            else
            {
                int[] Filtered = new int[nEndPoint - nStartPoint + 1];
                System.Array.Copy(data, nStartPoint, Filtered, 0, Filtered.Length);
                for (int i = 0; i < Filtered.Length; i++)
                {
                    Filtered[i] = Math.Abs(Filtered[i]);
                }
                LowPassFilter(Filtered, Filtered, 0, Filtered.Length - 1, 20);
                int[] filt = new int[nEndPoint - nStartPoint + 1];
                Filtered.CopyTo(filt, 0);
                MathEx.QuickSort(filt, 0, filt.Length - 1);
                noiseFactor = Math.Abs(filt[filt.Length / 2]);
                if (mnLogLevel > 1)
                {
                    int[] newData = new int[filt.Length];
                    System.Array.Copy(data, nStartPoint, newData, 0, nEndPoint - nStartPoint + 1);
                    DumpPoints("noise" + mnNoisePass + ".csv", "data", newData, "filt", Filtered, "sorted", filt);
                }
            }// else
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("NoiseFactor=" + noiseFactor + " pass=" + mnNoisePass + " start=" + nStartPoint + " end=" + nEndPoint, 1);
            }
            return noiseFactor;
        } // FindNoiseFactor()
        #endregion FindNoiseFactor

        #region BlockDerivative
        // derivative()
        // Calculates block derivative of inputArray, outputArray
        // Derivative calculated for ndx point apart in array.
        private void BlockDerivative(int[] InputArray, int[] OutputArray, 
										int nStartPoint, int nEndPoint, int ndX)
        {
            // For each point from start + ndX up to end - 1, the output is in[i] - in[i - ndX], so
            // with ndX 3 point 10 gets in[10] - in[7]. Points before that get the difference of
            // the array's first ndX points, and points from end onward repeat the last difference
            // computed.
            int i;
            int nTraceSlope = InputArray[ndX] - InputArray[0];
            // First points.
            for (i = 0; i < nStartPoint + ndX; i++)
            {
                OutputArray[i] = nTraceSlope;
            }
            // add just until EndPoint to block out extra filtered
            // points from clouding our work.
            for (i = nStartPoint + ndX;
				 i < nEndPoint && i < InputArray.Length && i < OutputArray.Length;
				 i++)
            {
                nTraceSlope = InputArray[i] - InputArray[i - ndX];
				if ( nTraceSlope > int.MaxValue )
					OutputArray[i] = int.MaxValue;
				else if ( nTraceSlope < int.MinValue )
					OutputArray[i] = int.MinValue;
				else
					OutputArray[i] = nTraceSlope;
			}
            // final points.
            for (; i < OutputArray.Length; i++)
            {
                OutputArray[i] = nTraceSlope;
            }
        } // BlockDerivative()
        #endregion BlockDerivative

        #region ZeroRestore
        // zeroRestore()
        // Remove offset from data.
        private void ZeroRestore(int[] InputArray, int[] OutputArray)
        {
            // The mean of all values under 500 in magnitude among the first min(1000, half the
            // array, mnLimitPoint) entries is subtracted from every entry. Values 10, 30, 20, 900
            // give an offset of 20. The mean is computed before any write, so input and output can
            // be the same array.
            int nOffset = 0;
            int nValueIndex = 0;

            int nThresh;
            int nSum = 0;
            // Only use the first THRESH_Falling points, because this function is used to manipulate
            // the BlockDerivative array.
            nThresh = 500;
            for (int i = 0; i < THRESH_Falling && i < InputArray.Length / 2 && i < mnLimitPoint; i++)
            {
                if (Math.Abs(InputArray[i]) < nThresh)
                {
                    nSum += InputArray[i];
                    nValueIndex++;
                }
            }
            if (nValueIndex != 0)
            {
                nOffset = nSum / nValueIndex;
            }
            for (int i = 0; i < InputArray.Length; i++)
            {
                OutputArray[i] = InputArray[i] - nOffset;
            }
        } // ZeroRestore()
        #endregion ZeroRestore

        #region LowPassFilter
        // lowpass() - removes high frequency variations from array.
        //
        // Really just a filtered average, keeps track of points
        // inside and outside window, and divides by length of window.
        private void LowPassFilter(int[] InputArray, int[] OutputArray, int StartPoint, int EndPoint, int WindowLength)
        {
            // Moving average over WindowLength points, with integer division. The window for point
            // i runs from i - h to i - h + WindowLength - 1, where h = (2W - 2) / 4, for example 9
            // for W = 20. Points before StartPoint + h take the first average and points from
            // EndPoint - h - 1 take the last. The first WindowLength points after StartPoint must
            // exist.
            if (WindowLength < 2)
            {
                WindowLength = 2;
            }
            // Work from a copy so that OutputArray may be the same array as InputArray.
            InputArray = (int[])InputArray.Clone();
            int nEnd = (WindowLength * 2 - 2) / 4;
            int nStart = StartPoint + nEnd;
            int nStop = EndPoint - nEnd - 1;
            int nSum = 0;
            for (int i = StartPoint; i < StartPoint + WindowLength; i++)	// get initial sum.
            {
                nSum += InputArray[i];
            }
            for (int i = 0; i < nStart; i++)	// keep start points const.
            {
                OutputArray[i] = nSum / WindowLength;
            }
            for (int i = nStart; i < nStop; i++)	// filter middle points.
            {
                OutputArray[i] = nSum / WindowLength;
                nSum -= InputArray[i - nEnd];
                nSum += InputArray[i - nEnd + WindowLength];
            }
            for (int i = nStop; i < OutputArray.Length; i++)	// keep end points const.
            {
                OutputArray[i] = nSum / WindowLength;
            }
        } // LowPassFilter()
        #endregion LowPassFilter

        #region LeastSquaresFilter
        /// <summary>
        /// Linear leastSquares fit over a sliding window.
        /// Function finds the line that finds the derivative at every point.
        /// </summary>
        /// <param name="WindowLength">The amount of points to fit the line.</param>
        private void LeastSquaresFilter(int[] InputArray, int[] SlopeArray, int[] YIntArray, int StartPoint, int EndPoint, int WindowLength)
        {
            // At least two points are needed to fit a line.
            if (WindowLength < 2)
            {
                WindowLength = 2;
            }
            float slope = 0, y_int = 0;
            // The window starts at j and runs forward to j + WindowLength, so each slope describes
            // the points after j. Positions derived from these slopes are therefore shifted by a
            // window in FeatureScan. Slopes are stored times 1000 and clamped into int range.
            for (int j = StartPoint; j < EndPoint; j++)
            {
                MathEx.LeastSquaresFit(InputArray, j, j + WindowLength, ref slope, ref y_int);
                SlopeArray[j] = (int)Math.Min(Int32.MaxValue, Math.Max(Int32.MinValue, slope * 1000));
                YIntArray[j] = (int)Math.Min(Int32.MaxValue, Math.Max(Int32.MinValue, y_int));
            }
        } // LeastSquaresFilter()
        #endregion LeastSquaresFilter
        #endregion Helper Functions

        #region AddEvent
        /// <summary>
        /// Builds one event from a location, its end point and the LSA points, where a near point
        /// of 0 means that side is absent. With both sides present, ComputeLoss gives the loss and
        /// level; with one side, the level comes from that side's fit and the loss stays 0.
        /// Reflectance is measured only when asked. It returns the new index in moTrace.Events, or
        /// -1 when the points are out of range, a steep-LSA reflection fails the threshold, or the
        /// loss or level is implausible.
        /// </summary>
        private int AddEvent(EventTypes eEventType, int[] TraceData,
                             int nFarLeft, int nNearLeft, int nEventStart, int nNearRight, int nFarRight,
                             int nBackScatterPoint, bool bMeasureReflectance, string sComment)
        {
            int index = -1;
            double dReflectance = 2;
            TraceDistance DistEventStart = new TraceDistance(moTrace);
            TraceDistance DistBackScatter = new TraceDistance(moTrace);


            int nEventStartLevel = 0; int nEventLoss = 0;
            bool bOK = true;
            int nOperation = -1;

            // First point of trace.
            if (nEventStart < 0 || nBackScatterPoint < 0 ||
                nEventStart >= TraceData.Length || nBackScatterPoint >= TraceData.Length)
            {
                // Out-of-range points are rejected before any array access.
                return index;
            }

			float X1 = 0, Y1 = 0;
			float X2 = 0, Y2 = 0;

            // Presence is tested against 0, so an LSA point that really lies at index 0 reads as
            // absent.
            if (nNearLeft != 0)
            {												// have left LSA
                if (nNearRight != 0)
                {										// have right LSA
                    // A collapsed right LSA is moved onto the backscatter point. ComputeLoss then
                    // skips the right fit, because it fits only when far is beyond near.
                    if (nFarRight <= nNearRight)
                    {
                        nFarRight = nNearRight = nBackScatterPoint;			// later if refl then will get subtract from 0
                    }
                    // A non-reflective Start event gets zero loss and its level from the raw
                    // point, without any fitting.
                    if (eEventType == EventTypes.Start && bMeasureReflectance == false)
                    {
                        nOperation = 0;
                        nEventLoss = 0;
                        nEventStartLevel = TraceData[nEventStart]; 
                    }
                    else
                    {
                            nOperation = ComputeLoss(TraceData,
                                nEventStart, nBackScatterPoint,
                                nFarLeft, nNearLeft, nNearRight, nFarRight,
                                LossMethods.SingleEvent,
                                out nEventStartLevel, out nEventLoss);
                    }
                    if (bMeasureReflectance)
                    {
                        DistEventStart.Points = nEventStart;
                        DistBackScatter.Points = nBackScatterPoint;
                        // Levels are kept in thousandths of dB, so the start level is divided by
                        // 1000 before it is passed on.
                        dReflectance = GetReflectance(TraceData, DistEventStart, DistBackScatter,
                                                      (double)nEventStartLevel / 1000,
                                                      moTrace.BackscatterCoef,
                                                      moTrace.PulseWidth,
                                                      moTrace.Range);

                        // alert the caller if not a valid reflective event --> the calling function will delete
                        // this particular reflective event from the Events Collection
                        if (nOperation == 1)
                        { // LSA slope too steep; keep only a valid reflection.
                            // When ComputeLoss flagged a steep, long LSA, the event survives only
                            // as a valid reflection: negative reflectance at or above
                            // ReflThreshold.
                            if (dReflectance >= 0 || dReflectance < moTrace.ReflThreshold)
                                return index;	// Need to remove event.	
                        }

                        if (nOperation == 3)
                        {	// Signal extends to the end of the trace; treat as end event.
                            // Code 3 means the right side fell away steeply, so a reflective event
                            // becomes the End.
                            eEventType = EventTypes.End;
                        }
                    }
                }
                else
                {
                    // no right LSA
                    nEventStartLevel = TraceData[nEventStart];

					int			nY0;
					if (nNearLeft > nFarLeft)
					{
						if ( MathEx.LeastSquaresFit(TraceData, nFarLeft, nNearLeft, ref X1, ref Y1) == 0)
						{
							nY0 = (int)(X1 * nEventStart + Y1);
							nEventStartLevel = nY0;
						}
					} //if
                    else
                    {
                        // A left LSA that has collapsed is moved onto the event start so that its
                        // markers do not point at nonsense positions.
                        nFarLeft = nNearLeft = nEventStart;		// since have nNearLeft and no nNearRight then must be nFarLeft if don't forget this
                        // can get nonsensical results, so set as if no LSA
                    }
                    if (bMeasureReflectance)
                    {
                        DistEventStart.Points = nEventStart;
                        DistBackScatter.Points = nBackScatterPoint;
                        dReflectance = GetReflectance(TraceData, DistEventStart, DistBackScatter,
                                                      (double)nEventStartLevel / 1000,
                                                      moTrace.BackscatterCoef,
                                                      moTrace.PulseWidth,
                                                      moTrace.Range);
                    }
                }
            }
            else if (nNearRight != 0)
            {	// have right LSA
                // With only a right LSA, the right line is evaluated at the event start, not at
                // its end.
                nEventStartLevel = TraceData[nEventStart];

                if (nFarRight <= nNearRight)
                {
                    nFarRight = nNearRight = nBackScatterPoint;	// later if refl then will get subtract from 0
                }
                else
                {
					int	nY0;
					if ( MathEx.LeastSquaresFit(TraceData, nNearRight, nFarRight, ref X2, ref Y2) == 0)
					{
						nY0 = (int)(X2 * nEventStart + Y2);
						nEventStartLevel = nY0;
					}
                }

                if (bMeasureReflectance)
                {
                    DistEventStart.Points = nEventStart;
                    DistBackScatter.Points = nBackScatterPoint;
                    dReflectance = GetReflectance(TraceData, DistEventStart, DistBackScatter,
                                                  (double)nEventStartLevel / 1000,
                                                  moTrace.BackscatterCoef,
                                                  moTrace.PulseWidth,
                                                  moTrace.Range);
                }
            }
            else
            {
                // With no LSA at all, the level is read from the point just after the backscatter
                // end.
                nEventStartLevel = TraceData[nBackScatterPoint + 1];

                if (bMeasureReflectance)
                {
                    DistEventStart.Points = nEventStart;
                    DistBackScatter.Points = nBackScatterPoint;
                    dReflectance = GetReflectance(TraceData, DistEventStart, DistBackScatter,
                                                  (double)nEventStartLevel / 1000,
                                                  moTrace.BackscatterCoef,
                                                  moTrace.PulseWidth,
                                                  moTrace.Range);

                }
            }

            if (bOK == true)
            {
                CEvent evt = new CEvent(moTrace);

                // Thousandths of dB become dB: 350 becomes a loss of 0.35.
                evt.Loss = (double)nEventLoss / 1000;
                evt.Type = eEventType;

                evt.Level = (double)nEventStartLevel / 1000;

                evt.Location.Points = nEventStart;
                evt.EndLocation.Points = nBackScatterPoint;

                evt.Reflectance = 0;
                evt.SoftwareCreated = true;
                evt.UserEdited = false;
                if (bMeasureReflectance)
                {
                    evt.Reflectance = dReflectance;
                }
                evt.LossMeasurementTech = LossMethodTechnique.LSA;

                // Set LSA (Left Surround Area) Markers.
                if (nNearLeft != 0)
                {
                    evt.Markers[0].Location.Points = nFarLeft;
                    evt.Markers[1].Location.Points = nNearLeft;
                }

                // Set LSA (Right Surround Area) Markers.
                if (nNearRight != 0)
                {
                    evt.Markers[2].Location.Points = nNearRight;
                    evt.Markers[3].Location.Points = nFarRight;
                }

                // Set Reflective peak markers.
                if (bMeasureReflectance)
                {
                    evt.Markers[4].Location.Points = nEventStart;
                }
                evt.Comment = sComment;
                // A loss of -5 dB or lower, meaning a gain of 5 dB or more, or a level of 40 dB or
                // more is logged and dropped, and -1 is returned.
                if (evt.Loss <= -5 || evt.Level >= 40)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Did Not Add event (Loss or Level don't make sense): " + evt.Location.ToString()
                            + " " + evt.Location.DistanceUnitsAbbrev + " Index: " + nEventStart, 1);
                    }
                }
                else
                {
                    index = moTrace.Events.Add(evt);
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Added event: " + evt.Location.ToString()
                            + " " + evt.Location.DistanceUnitsAbbrev + " Index: " + nEventStart, 1);
                    }
                }
            }
            return index;
        } // AddEvent()
        #endregion AddEvent

        #region AddEvent Helpers

        #region ComputeLoss
        //
        // Computes the Loss of a given event from the left and right LSA lines.
        //
        // Return codes:
        //      0 - normal
        //      1 - LSA slope too steep with a long LSA line; event should be ignored
        //      2 - LSA slope above threshold; level taken from the near LSA point
        //      3 - right slope too steep; probable end, loss not calculated
        //
        private int ComputeLoss(
            int[] TraceData,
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
            // Starts from the raw levels, then fits the left LSA and evaluates it at the event
            // start. The right LSA is evaluated at the event start for single events and at the
            // event end for multiple events; TwoPoint keeps the raw values. Each slope check can
            // replace a level with the raw near-LSA point and set the return code, and a later
            // check overwrites an earlier code.
            int nReturnCondition = 0;	// value returned by this function

            string sTmp;
            
			float leftSlope = 0f;
            float rightSlope = 0f;
            
			EventStartLevel = TraceData[EventStartPoint];
			float leftY0 = 0f, rightY0 = 0f;
            int eventEndLevel = TraceData[EventEndPoint];
            float threshold;

            LossMethods eLoss = eLossMethod;

            switch ( eLoss )
            {
                case (LossMethods.SingleEvent):
                    if (MathEx.LeastSquaresFit(TraceData, FarLeftLSAPoint, NearLeftLSAPoint,
                                    ref leftSlope, ref leftY0) == 0)
                    {
                        // The level is the left line extended to the event start: slope -0.2,
                        // intercept 12000 and start 1000 give 11800.
                        EventStartLevel = (int) (EventStartPoint * leftSlope + leftY0);
                        if (mnLogLevel > 0)
                        {
                            sTmp = String.Format("LeastSquares (Left) FL={0} NL={1} Slope={2} Int={3} Lev={4}",
                                                 FarLeftLSAPoint, NearLeftLSAPoint, leftSlope, leftY0, EventStartLevel);
                            mFileLogger.WriteLine(sTmp, 1);
                        }
                    }
                    if (FarRightLSAPoint > NearRightLSAPoint &&
                        MathEx.LeastSquaresFit(TraceData, NearRightLSAPoint, FarRightLSAPoint,
                        ref rightSlope, ref rightY0) == 0)
                    {
                        eventEndLevel = (int) (EventStartPoint * rightSlope + rightY0);
                        if (mnLogLevel > 0)
                        {
                            sTmp = String.Format("LeastSquares (Right) NR={0} FR={1} Slope={2} Int={3} Lev={4}",
                                                 NearRightLSAPoint, FarRightLSAPoint, rightSlope, rightY0, eventEndLevel);
                            mFileLogger.WriteLine(sTmp, 1);
                        }
                    }
                    break;
                case (LossMethods.MultipleEvents):		// handle multievent case
                    if ( MathEx.LeastSquaresFit(TraceData, FarLeftLSAPoint, NearLeftLSAPoint,
                                    ref leftSlope, ref leftY0) == 0)
                    {
                        EventStartLevel = (int)(EventStartPoint * leftSlope + leftY0);
                    }
                    if (FarRightLSAPoint > NearRightLSAPoint &&
                        MathEx.LeastSquaresFit(TraceData, NearRightLSAPoint, FarRightLSAPoint,
                        ref rightSlope, ref rightY0) == 0)
                    {
                        eventEndLevel = (int) (EventEndPoint * rightSlope + rightY0);
                    }
                    break;			
                case (LossMethods.TwoPoint):			// two point
                    break;
            }

            // A left slope steeper than -0.6 switches to the raw near-left level. A short LSA
            // under 10 points keeps code 0; a longer one returns 1.
            if (leftSlope < -0.6)
            {	// { maximum negative slope too steep for nEventStartLevel }
                EventStartLevel = TraceData[NearLeftLSAPoint];
                if (NearLeftLSAPoint - FarLeftLSAPoint < 10)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Slope < -0.6 with short LSA line. Index: " + EventStartPoint +
                            " changing left level from " + EventStartLevel + " to " + TraceData[NearLeftLSAPoint], 1);
                    }
                }
                else
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Event not added, Slope < -0.6. Index: " + EventStartPoint, 1);
                    }
                    nReturnCondition = 1;	// { handled through invalidate event }
                }
            }
            // The right side uses -0.8 with the same short or long split.
            if (rightSlope < -0.8)
            {		// { maximum negative slope too steep for nEventStartLevel }
                eventEndLevel = TraceData[NearRightLSAPoint];
                if (FarRightLSAPoint - NearRightLSAPoint < 10)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Slope < -0.8 with short LSA line. Index: " + EventStartPoint +
                            " changing right level from " + eventEndLevel + " to " + TraceData[NearRightLSAPoint], 1);
                    }
                }
                else
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Event not added, Slope < -0.8. Index: " + EventStartPoint, 1);
                    }
                    nReturnCondition = 1;
                }
            }

            // The general slope limit is 1, or 2 at 850 nm. Beyond it, the raw near point is used
            // and code 2 is set, so a left slope of -1.5 on a long LSA first gives code 1 and then
            // 2.
            threshold = 1;
            if (moTrace.Wavelength == 850)
            {
                threshold = 2;
            }
            if (Math.Abs(leftSlope) > threshold)
            {
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Left LSA Slope > " + threshold + ": " + leftSlope +
                        " changing left level from " + EventStartLevel + " to " + TraceData[NearLeftLSAPoint],1);
                }
                EventStartLevel = TraceData[NearLeftLSAPoint];
                nReturnCondition = 2;	// { bad values for nEventStartLevel - but ignore this condition }
            }
            if (Math.Abs(rightSlope) > threshold)
            {
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Right LSA Slope > " + threshold + ": " + rightSlope +
                        " changing right level from " + eventEndLevel + " to "
                        + TraceData[NearRightLSAPoint], 1);
                }
                eventEndLevel = TraceData[NearRightLSAPoint];
                nReturnCondition = 2;	// { bad values for nEventStartLevel - but ignore this condition }
            }
            // A left slope beyond 15 times the limit, 15 or 30, uses the near point and returns 1
            // when the LSA is 10 points or longer.
            if (Math.Abs(leftSlope) > threshold*15)
            {
                EventStartLevel = TraceData[NearLeftLSAPoint];
                if (NearLeftLSAPoint - FarLeftLSAPoint < 10)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Left Slope > " + threshold*15 + " with short LSA line. Index: "
                            + EventStartPoint + " changing left level from " + EventStartLevel + " to "
                            + TraceData[NearLeftLSAPoint], 1);
                    }
                }
                else
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Event not added, Slope > " + threshold*15 + ". Index: "
                            + EventStartPoint, 1);
                    }
                    nReturnCondition = 1;
                }
            }
            // A right slope beyond 40 times the limit on a long LSA sets the end level equal to
            // the start level, giving zero loss, and returns 3. On a short LSA only the near point
            // is used.
            if (Math.Abs(rightSlope) > threshold*40)
            {
                if (FarRightLSAPoint - NearRightLSAPoint < 10)
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Right Slope > " + threshold*40 + " with short LSA line. Index: "
                            + EventStartPoint + " changing right level from " + eventEndLevel +
                            " to " + TraceData[NearRightLSAPoint], 1);
                    }
                    eventEndLevel = TraceData[NearRightLSAPoint];
                }
                else
                {
                    if (mnLogLevel > 0)
                    {
                        mFileLogger.WriteLine("Loss not calculated. Probable end. Right slope > " 
                            + (threshold*25) + ". Index: " + EventStartPoint, 1);	// { Level calculated as if signal is flat after this point }
                    }
                    eventEndLevel = EventStartLevel;
                    nReturnCondition = 3;
                }
            }

			// The loss is the right level minus the left level, in thousandths of dB; it is
			// positive when the right level is higher.
			EventLoss = eventEndLevel - EventStartLevel;

            if (mnLogLevel > 0)
            {
                sTmp = String.Format("Loss={0}", EventLoss);
                mFileLogger.WriteLine(sTmp, 1);
            }
            return nReturnCondition;
        } // ComputeLoss()
        #endregion ComputeLoss

        #region GetReflectance
        /// <summary>
        /// Computes the reflectance of an event from the start level and the
        /// minimum level between the start and end locations.
        /// </summary>
        public double GetReflectance(int[] TraceData, Distance StartLocation, Distance EndLocation, double StartLevel,
            float BackscatterCoef, int PulseWidth, Distance Range)
        {
            // Distances are turned into indices as Length * millimeters / range millimeters in
            // long arithmetic. With 16000 points over 20,000,000 mm, a start at 5,000,000 mm is
            // index 4000. The minimum is taken over start..end inclusive.
            double dReflection = 0.0;

            #region Compute minimum level in saturation region
            int nMinimum = Int32.MaxValue;
            for (int i = (int)((long)TraceData.Length * (long)StartLocation.RawMillimeters / (long)Range.RawMillimeters);
                i <= (int)((long)TraceData.Length * (long)EndLocation.RawMillimeters / (long)Range.RawMillimeters) &&
                    i < TraceData.Length;
                i++)
            {
                if (TraceData[i] < nMinimum)
                    nMinimum = TraceData[i];
            }
            #endregion Compute minimum level in saturation region

            // Finally calculate reflectance.
            // Convert minimum from MeterPoints to dB then subtract.
            double dTmp = ( StartLevel ) - ( nMinimum / 1000.0 );
            // The drop from the start level to the minimum, in dB, gives -(|BackscatterCoef| - 10
            // log10((10^(drop/5) - 1) * PulseWidth)). A drop of 2, pulse 100 and coefficient -80
            // give 10^0.4 - 1 = 1.512, times 100 = 151.2, log 2.180, so -(80 - 21.8) = -58.2. No
            // drop gives 0, which the thresholds then treat as non-reflective.
            if (dTmp > 0.0)
            {
				// For OTDR, dTmp (in dB) is simply the convolution of the reflection signal with the pulse at the receiver.
				// With vacuum reference, the reflection is simply the logartihm base 10 of this ratio.  We subtract the
				// backscatter coefficient for this fiber to normalize to the lowest Rayleigh backscatter reference, being that
				// of silica.  The backscatter coefficient is provided on the reference core SMF for DWDM wavelengths.
                dReflection = -(Math.Abs(BackscatterCoef) - 10 * Math.Log10((Math.Pow(10, dTmp / 5) - 1) * PulseWidth));
            }
            else
            {
                dReflection = 0.0;
            }
            return dReflection;
        } // GetReflectance
        #endregion GetReflectance

		#region ValidateFiberIDEvents
		/// <summary>
		/// Works out which fiber of the termination box was measured. Type1 needs the last two
		/// events to be box reflections. Type3 trims everything after the last box reflection,
		/// makes it the End, and deletes events between the two final reflections before computing
		/// the ID and placing a Link End. Finally, a Link End before the Link Start cancels the ID.
		/// </summary>
		private void ValidateFiberIDEvents(int[] TraceData)
		{
			int		i, j, k;
			int		nLinkEnd = -1;
			int		nLinkStart = -1;
			TraceDistance	distStart, distWindow;

			int nFiberID = 0;
			// Set before the early return, so a trace without a TR always ends with fiber ID 0.
			moTrace.FiberID = nFiberID;
			if ( moTrace.TR == null )
				return;

			switch ( moTrace.TR.Type )
			{
			case TRTypes.Type1:
				// The fiber ID is found in locating the fist reflective event on the end.
				// Check for two reflective events on the end of the trace.
				if (moTrace.Events.Count >= 2 &&
					moTrace.Events[moTrace.Events.Count - 1].Reflectance < 0 &&
					moTrace.Events[moTrace.Events.Count - 1].Reflectance >= TR_REFL_THRESH &&
					moTrace.Events[moTrace.Events.Count - 2].Reflectance < 0 &&
					moTrace.Events[moTrace.Events.Count - 2].Reflectance >= TR_REFL_THRESH)
				{
					nFiberID = FindFiberID();
				}
				break;
			case TRTypes.Type3:
				{	// Need to Delete events until the last reflective event after the FID Start.
					// Remove all events since the last reflective event.
					if ( moTrace.Events.Count >= 2)
					{
						// First find first subsequent reflection.
						int nLast = -1;

						// Find the last reflective event.
						for (k = moTrace.Events.Count - 1; k >= 0; k--)
						{
							// The last event whose reflectance is inside the box window becomes
							// the End: later events are removed by deleting index k + 1 until k is
							// last, its loss is zeroed, and its right LSA markers are cleared.
							if (moTrace.Events[k].Reflectance < 0 &&
								moTrace.Events[k].Reflectance >= TR_REFL_THRESH )
							{
								if (mnLogLevel > 0)
								{
									mFileLogger.WriteLine("Last reflective event found at " + k + ". Deleting subsequent events.", 2);
								}
								// Remove all of the events foir j greater than k.
								for (; k < moTrace.Events.Count - 1; )
								{
									moTrace.Events.RemoveAt(k + 1);
								}
								moTrace.Events[k].Type = EventTypes.End;
								moTrace.Events[k].Loss = 0.0;
								moTrace.Events[k].Markers[2].Location.RawMillimeters = 0;
								moTrace.Events[k].Markers[3].Location.RawMillimeters = 0;
								if (mnLogLevel > 0)
								{
									mFileLogger.WriteLine("Remarked End event: " + moTrace.Events[k].ToString(), 2);
								}
								break;
							}
						}

						// Find nNext to last (second to last) reflective event.
						for (i = moTrace.Events.Count - 2; i >= 0; i--)
						{
							// The search for the earlier reflection starts at the second-to-last
							// event, so it finds the reflection before the one just made the End.
							if (moTrace.Events[i].Reflectance < 0 && moTrace.Events[i].Reflectance >= TR_REFL_THRESH)
							{
								nLast = i;
								break;
							}
						}

						if (nLast == -1)
						{	// No reflection at all found.
							if (mnLogLevel > 0)
							{
								mFileLogger.WriteLine("TR Box not found. Must have two reflective events at the end.", 1);
							}
						}
						else
						{
							// Events between the two reflections are removed; j steps back after
							// each removal so the next event is not skipped.
							for (j = nLast + 1; j < moTrace.Events.Count - 1; j++)
							{
								if (mnLogLevel > 0)
								{
									mFileLogger.WriteLine("Removing event between TR events ("
										+ j + "): " + moTrace.Events[j].ToString(), 2);
								}
								moTrace.Events.RemoveAt(j);
								j--;
							}
							nFiberID = FindFiberID();	// Calls find fiber ID.

							if (nFiberID != 0)
							{	// Add a link end event
								// Link End is placed the box's lead-in length before the earlier
								// reflection, matched within one pulse width.
								distStart = new TraceDistance(moTrace, moTrace.Events[nLast].Location.RawMillimeters - moTrace.TR.LeadInLength.RawMillimeters);
								distWindow = new TraceDistance(moTrace);
								distWindow.Points = mnPulseWidthInPoints;
								MatchOrAddEvent(TraceData, moTrace.Events, distStart, distWindow, "Link End");
							}
						}
					} // enough events?
					else
					{
						if (mnLogLevel > 0)
						{
							mFileLogger.WriteLine("TR Box not found. Not enough events. Must have at least 2.", 1);
						}
					} // else not enough events.
				} // case Type 3.
				break;
			case TRTypes.Type4:
				break;
			}

			// Look for, and validate, link start and end events.
			for (i = 0; i < moTrace.Events.Count; i++)
			{
				// IndexOf is used because MatchOrAddEvent can join several labels into one comment
				// with "; ".
				if (moTrace.Events[i].Comment.IndexOf("Link Start") >= 0)
				{
					nLinkStart = i;
				}
				if (moTrace.Events[i].Comment.IndexOf("Link End") >= 0)
				{
					nLinkEnd = i;
				}
			}
			// A Link End before the Link Start makes the ID invalid: it is reset to 0 and the
			// "Link End" text is removed from that comment.
			if ( (nLinkStart != -1) && (nLinkEnd != -1) && (nLinkEnd < nLinkStart) )
			{
				nFiberID = 0;
				moTrace.Events[nLinkEnd].Comment = 
					moTrace.Events[nLinkEnd].Comment.Replace("Link End", string.Empty);
				if (mnLogLevel > 0)
				{
					mFileLogger.WriteLine("Link End Event (" + nLinkEnd + ") before start (" + nLinkStart + "). Fiber ID Invalid.", 2);
				}
			}

			moTrace.FiberID = nFiberID;

		} // ValidateFiberID
		#endregion ValidateFiberIDEvents

		#region FindFiberID
		// Finds the fiber ID (Based on end events).
		private int FindFiberID()
		{
			// Type3 and Type4 measure from the last reflection in the box window before the final
			// event to the final event; other types use the last two events. The first fiber
			// length less one interval is subtracted, and the result is rounded to whole
			// intervals. With first 100 m and interval 10 m, a gap of 130 m gives 40, then (40 +
			// 5) / 10 = 4. Results outside 1..FiberCount become 0.
			int nFiberID = 0;
			if (moTrace.TR != null)
			{
				switch (moTrace.TR.Type)
				{
				case TRTypes.Type3:
				case TRTypes.Type4:
					if (moTrace.Events.Count >= 2)
					{
						int nSecondToLastR = -1;
						// Find nNext to last (second to last) reflective event.
						for (int i = moTrace.Events.Count - 2; i >= 0; i--)
						{
							if (moTrace.Events[i].Reflectance < 0 && moTrace.Events[i].Reflectance >= TR_REFL_THRESH)
							{
								nSecondToLastR = i;
								break;
							}
						}
						if (nSecondToLastR != -1)
						{
							float dist = moTrace.Events[moTrace.Events.Count - 1].Location.GetInUnits(DistanceUnitTypes.Meters) -
								moTrace.Events[nSecondToLastR].Location.GetInUnits(DistanceUnitTypes.Meters) -
								(moTrace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Meters) - moTrace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
							nFiberID = (int)((dist + moTrace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters) / 2f) / moTrace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
							if ( nFiberID <= 0 || nFiberID > moTrace.TR.FiberCount )
							{
								nFiberID = 0;
							}
						}
					}
					break;
				default:
					if (moTrace.Events.Count >= 2)
					{
						float dist = moTrace.Events[moTrace.Events.Count - 1].Location.GetInUnits(DistanceUnitTypes.Meters) -
							moTrace.Events[moTrace.Events.Count - 2].Location.GetInUnits(DistanceUnitTypes.Meters) -
							(moTrace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Meters) - moTrace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
						nFiberID = (int)((dist + moTrace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters) / 2f) / moTrace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));
						if (nFiberID <= 0 || nFiberID > moTrace.TR.FiberCount)
						{
							nFiberID = 0;
						}
					}
					break;
				}
			}
			return nFiberID;
		} // FindFiberID
		#endregion FindFiberID
        #endregion Helper functions
        #region Properties
        public System.Collections.ArrayList Errors
        {
            get
            {
                return this.moErrors;
            }
        }
		public string LogSubFolder
		{
			get
			{
				return msLogFolder;
			}
			set
			{
				msLogFolder = value;
			}
		}
        #endregion Properties

	}// CAutoEvents
}
