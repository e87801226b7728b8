/*
 * Finds and measures events on an optical fiber trace. Subclasses run the detection passes that
 * turn the integer trace data into Feature ranges, and the helpers here clean dropouts, estimate
 * noise, merge neighbouring features, make sure the list has a start and an end, fit least-squares
 * lines on either side of an event to get its loss, measure reflectance and add the resulting
 * CEvent to the trace. Tuning numbers come from an optional AutoEvents.xml, which the static
 * constructor reads once into shared tables. Lookups go per module and instrument, fall back to
 * "Default", and then to a default written in the code. Init must set the trace before any helper
 * runs, and SetupLogging must run before any method that logs, because most logging branches test
 * only mnLogLevel before writing to mFileLogger.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

using System.Xml;
using System.Globalization;

using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Base for the instrument-specific detectors. It holds the per-run state that the helpers
	/// below read and update: the trace, the pulse width in points, the log level and the log
	/// indent.
	/// </summary>
	public abstract class AutoEventsBase : IAutoEvents
	{
        #region Constants

        /// <summary>
        /// Minimum column width used by FormatStr(double, int); FormatStr(int) pads to the same
        /// width of 7.
        /// </summary>
        protected const int PADLEFT = 7;
        /// <summary>
        /// Appended to the trace file name to form the per-trace folder for logs and CSV dumps; for
        /// example trace.sor gives a folder named trace_AEDump.
        /// </summary>
        protected const string DIR_SUFFIX = "_AEDump";
        /// <summary>
        /// Instance fields rather than constants, so a subclass can retune them. With
        /// mbUseOrig2AutoEvents set, AddEvent turns a probable end into an End event only beyond
        /// this fraction of mnLimitPoint; with mnLimitPoint 10000 the event must start past point
        /// 4000.
        /// </summary>
        protected double LONG_TAIL_FRACTION = .4;
        protected int MIN_LSA_WINDOW = 40;
        /// <summary>
        /// Floor for the flat-slope threshold in CheckFeatureEnd; the threshold derived from noise
        /// is never allowed below it.
        /// </summary>
        protected int MAX_FLAT_THRESHOLD = 1000;
        /// <summary>
        /// Absolute slope above which CheckFeatureEnd treats the trace as rising into a
        /// non-reflective end.
        /// </summary>
        protected int MIN_SLOPE_END = 4000;
        /// <summary>
        /// Passed as the second argument of MathEx.FindMax in CalcNoiseFloor.
        /// </summary>
        protected const int MIN_NOISE_FLOOR = 29000;

        #region Slope Thresholds

        /// <summary>
        /// Rising edges show as negative derivative values. CheckFeatureEnd treats a traceDx value
        /// below THRESH_RisingX3, which is three times THRESH_Rising, as a strong rise.
        /// </summary>
        protected int THRESH_Rising  = -1500;
        protected int THRESH_RisingX3  = -4500;

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Instrument name used as the first key into both config tables; entries under "Default"
        /// also serve as the fallback for any other name.
        /// </summary>
        private string msInstrument = "Default";
		/// <summary>
		/// Messages collected for the caller, such as the launch cable warning; Init replaces the
		/// list at the start of each run.
		/// </summary>
		protected System.Collections.ArrayList mErrors = new System.Collections.ArrayList();
		protected FileLogger mFileLogger;
        protected string msLogFolder = string.Empty;

		/// <summary>
		/// Zero turns logging off. A value above 1 also turns on the LSA line detail and the noise
		/// CSV dumps. CloseLogger sets it back to 0.
		/// </summary>
		protected int		mnLogLevel;
		/// <summary>
		/// Indent level for FileLogger lines. Methods raise it for nested detail and lower it again
		/// before they return.
		/// </summary>
		protected int		mnTabLevel;

		protected int[]		mTraceData;
		/// <summary>
		/// Pulse width in trace points, set by CalcPWPts; the X2 to X6 fields hold its multiples
		/// and are set only when that call succeeds.
		/// </summary>
		protected int		mnPulseWidthInPoints;
        protected int mnPulseWidthInPointsX2;
        protected int mnPulseWidthInPointsX3;
        protected int mnPulseWidthInPointsX4;
        protected int mnPulseWidthInPointsX5;
        protected int mnPulseWidthInPointsX6;
        /// <summary>
        /// Last usable data point. AddEvent compares event positions against LONG_TAIL_FRACTION of
        /// this value.
        /// </summary>
        protected int		mnLimitPoint;
		/// <summary>
		/// Counts FindNoiseFactor calls, so that each noise CSV dump gets its own file name.
		/// </summary>
		protected int		mnNoisePass;
        /// <summary>
        /// Smallest pulse width in points that CalcPWPts accepts.
        /// </summary>
        protected int mnPWiPMin = 4;

		protected int		mnLowestData;

		// Alternate method flag
		private bool		mbUseAltMethod;
		private int			mnRisingFallingRatio;
		/// <summary>
		/// In the code shown, this value is only written to the log header by SetupLogging.
		/// </summary>
		protected bool		mbUseSlope = true;
		protected CTrace mTrace;

		/// <summary>
		/// When true, ComputeLoss skips the rule that marks a probable end when the right line is
		/// more than 25 times steeper than the left.
		/// </summary>
		protected bool mUseOrigAutoEvents = false;
        /// <summary>
        /// When true, AddEvent turns a probable end into an End event only past LONG_TAIL_FRACTION
        /// of mnLimitPoint.
        /// </summary>
        protected bool mbUseOrig2AutoEvents = false;
        #region Static Data

        /// <summary>
        /// Table from pulse width to distance window. The static constructor fills it once and
        /// DistWindowForPW reads it.
        /// </summary>
        private static InterpolatedTable WindowForPW;

        // Dictionary to hold autoevents for different modules.
        private static Dictionary<string, Dictionary<string, object>> lAutoEvents = new Dictionary<string, Dictionary<string, object>>();

        // Dictionary to hold instrument thresholds.  One per instrument.  First key is Instrument
        private static Dictionary<string, Dictionary<string, object>> lAutoEventThresholds = new Dictionary<string, Dictionary<string, object>>();

	    #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once per process, before the class is first used. If AutoEvents.xml does not exist,
        /// both tables stay empty and every lookup returns its coded default. A malformed file, or
        /// a duplicate element name at any level, makes Load or Dictionary.Add throw. Because this
        /// is a static constructor, that surfaces as TypeInitializationException and the class
        /// cannot be used afterwards.
        /// </summary>
        static AutoEventsBase()
        {
		    WindowForPW = new InterpolatedTable();
		    WindowForPW.Add(   5, 5f );
		    WindowForPW.Add(  10, 5f );
		    WindowForPW.Add(  30, 6f );
		    WindowForPW.Add( 100, 20f );
		    WindowForPW.Add( 300, 60f );
		    WindowForPW.Add( 1000, 100f );
		    WindowForPW.Add( 3000, 150f );
		    WindowForPW.Add( 10000, 250f );
		    WindowForPW.Add( 20000, 250f );

            // The path is relative to the working directory when LocationSettings.AppDir is null.
            string configFile = "AutoEvents.xml";
            if (LocationSettings.AppDir != null)
                configFile = System.IO.Path.Combine(LocationSettings.AppDir, "AutoEvents.xml");

            if (System.IO.File.Exists(configFile))
            {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.Load(configFile);
                // Each child of the root element is either the Thresholds section or a module
                // section named after the Determine* lookup it serves, such as
                // DetermineFilterOffset.
                System.Xml.XmlNodeList nodeList1 = xDoc.DocumentElement.ChildNodes;

                foreach (XmlNode node1 in nodeList1)
                {
                    if (node1.Name == "Thresholds")
                    {
                        // Parse thresholds per module for each instrument
                        ParseInstrumentThresholds(node1);
                    }
                    else
                    {
                        // A module section holds one element per instrument, and each of those
                        // holds keyed value elements. The result is module → instrument →
                        // Dictionary<int, object>.
                        lAutoEvents.Add(node1.Name.ToString(),
                            ParseInstruments(node1));
                    }
                }
            } 
        }

        /// <summary>
        /// Each child element names an instrument, and its own children are the named values that
        /// RetrieveThreshold reads.
        /// </summary>
        private static void ParseInstrumentThresholds(XmlNode oSectionNode)
        {
            if (oSectionNode.HasChildNodes)
            {
                foreach (XmlNode node1 in oSectionNode.ChildNodes)
                {
                    string instrument = node1.Name;

                    lAutoEventThresholds.Add(instrument, ParseThresholds(node1)); 
                }
            }
        }

        private static Dictionary<string, object> ParseThresholds(XmlNode oSectionNode)
        {
            Dictionary<string, object> lTable = new Dictionary<string, object>();
            
            if (oSectionNode.HasChildNodes)
            {
                foreach (XmlNode node1 in oSectionNode.ChildNodes)
                {
                    string threshold = node1.Name;
                    string value = node1.InnerText;
                    
                    // A value containing a period is stored as a double, parsed with the invariant
                    // culture. Any other value becomes an Int32, parsed with the current culture,
                    // so "2" and "2.0" produce different boxed types.
                    if (value.IndexOf(".") >= 0)
                    {
                        lTable.Add(threshold, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        lTable.Add(threshold, Convert.ToInt32(value));
                    }
                }
            }

            return lTable;
        }

        /// <summary>
        /// Looks in the current Instrument's thresholds first, then in "Default", and otherwise
        /// returns default(T), which is 0 for numeric types. The stored object is unboxed with a
        /// cast, so T must match the parsed type exactly; asking for a double when the XML held an
        /// integer throws InvalidCastException.
        /// </summary>
        public T RetrieveThreshold<T>(string sThreshold)
        {
            if (lAutoEventThresholds.ContainsKey(Instrument) && lAutoEventThresholds[Instrument].ContainsKey(sThreshold))
            {
                return (T)lAutoEventThresholds[Instrument][sThreshold];
            }

            if (lAutoEventThresholds.ContainsKey("Default") && lAutoEventThresholds["Default"].ContainsKey(sThreshold))
            {
                return (T)lAutoEventThresholds["Default"][sThreshold];
            }

            return default(T);
        }

        // Parse the instruments in a given module
        private static Dictionary<string, object> ParseInstruments(XmlNode oSectionNode)
        {
            Dictionary<string, object> lTable = new Dictionary<string, object>();
            
            if (oSectionNode.HasChildNodes)
            {
                foreach (XmlNode node1 in oSectionNode.ChildNodes)
                {
                    
                    lTable.Add(node1.Name, ParseKeys(node1));
                }
            }
            
            return lTable;
        }

        // Parse the keys in a given module
        private static Dictionary<int, object> ParseKeys(XmlNode oSectionNode)
        {
            // Every child needs an integer value attribute, which becomes its dictionary key; a
            // missing attribute throws. A child whose InnerXml differs from its InnerText contains
            // elements and is parsed recursively into a nested table, so each nesting level
            // consumes one more entry of the lookup key list. Leaf text follows the same period
            // rule as ParseThresholds: value="300" with text 60 stores 300 → int 60, and text 1.5
            // would store a double.
            Dictionary<int, object> lTable = new Dictionary<int, object>();

            if (oSectionNode.HasChildNodes)
            {
                foreach (XmlNode node1 in oSectionNode.ChildNodes)
                {
                    int value = Convert.ToInt32(node1.Attributes.GetNamedItem("value").Value);
                    if (node1.InnerText != node1.InnerXml)
                    { //there are subnodes
                        lTable.Add(value, ParseKeys(node1));
                    }
                    else if (node1.InnerText.IndexOf(".") >= 0)
                        lTable.Add(value, Convert.ToDouble(node1.InnerText, CultureInfo.InvariantCulture));
                    else
                        lTable.Add(value, Convert.ToInt32(node1.InnerText));
                }
            }

            return lTable;
        }

        // Look up a module entry for the current instrument, falling back to "Default" and then to nDefault
        private T RetrieveEntry<T>(string sModule, ArrayList Keys, T nDefault)
        {
            // Tries the table for msInstrument, then the "Default" table, then nDefault. As in
            // RetrieveThreshold, the leaf is unboxed to T, so an integer in the XML for a double
            // lookup, or the reverse, throws InvalidCastException instead of falling back.
            T entry = default(T);
            bool bFound = false;

            if (lAutoEvents.ContainsKey(sModule))
            {
                if (lAutoEvents[sModule].ContainsKey(msInstrument))
                    entry = RetrieveEntry<T>((Dictionary<int, object>)lAutoEvents[sModule][msInstrument], Keys, 0, ref bFound);

                if (!bFound && lAutoEvents[sModule].ContainsKey("Default"))
                    entry = RetrieveEntry<T>((Dictionary<int, object>)lAutoEvents[sModule]["Default"], Keys, 0, ref bFound);
            }

            if (!bFound)
                entry = nDefault;

            return entry;
        }

        /// <summary>
        /// Walks the keys in the dictionary's enumeration order and takes the first key that
        /// Keys[index] is at least; a nested table then matches on Keys[index + 1]. With keys 1000,
        /// 300 and 0 and a lookup value of 500, 1000 is skipped and 300 is chosen. For this to act
        /// as a highest-key-not-above lookup, the XML must list keys from highest to lowest. If a
        /// nested table has no match, bFound is false and no later key at this level is tried.
        /// </summary>
        private T RetrieveEntry<T>(Dictionary<int, object> list, ArrayList Keys, int index, ref bool bFound)
        {
            foreach (int key in list.Keys)
            {
                if ((int)Keys[index] >= key)
                {
                    if (list[key] is Dictionary<int, object>)
                        return RetrieveEntry<T>((Dictionary<int, object>)list[key], Keys, index + 1, ref bFound);

                    bFound = true;
                    return (T)list[key];
                }
            }

            bFound = false;
            return default(T);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Selects which instrument's entries the config lookups use, so set it before any
        /// Determine* lookup runs.
        /// </summary>
        public string Instrument
        {
            get { return msInstrument; }
            set { msInstrument = value; }
        }

		/// <summary>
		/// Supplies the lookup key, 1 or 0, for several Determine* calls made from AddEvent and
		/// ComputeLoss.
		/// </summary>
		public bool	UseAltMethod
		{
			get { return mbUseAltMethod; }
			set { mbUseAltMethod = value; }
		}

		public int	RisingFallingRatio
		{
			get { return mnRisingFallingRatio; }
			set { mnRisingFallingRatio = value; }
		}

        /// <summary>
        /// Gets/sets sub-folder for autoevents log files within the folder where the current trace file is being read.
        /// </summary>
        public string LogSubFolder
        {
            get { return msLogFolder; }
            set { msLogFolder = value; }
        }

		public System.Collections.ArrayList Errors
		{
			get 
			{
				return mErrors;
			}
		}

        #endregion

        #region Public Methods

        /// <summary>
        /// Detection passes that each subclass supplies; they drive the helpers below.
        /// </summary>
        public abstract int CreateEvents(bool useSlope);
        public abstract TraceDistance FindEnd(int minPWiP, bool throwExc, bool cleanDropouts);
        public abstract int FindEndOfSaturation(out bool usedAltMethod);

        #endregion

        #region Logging Methods

        // Logging setup and shutdown

        protected void SetupLogging(string filename, int logLevel, bool bDeleteFile)
        {
            // Builds into mFileLogger itself, replacing the current logger when logging is on.
            SetupLogging(filename, logLevel, bDeleteFile, ref mFileLogger );
        }

        /// <summary>
        /// Sets mnLogLevel even when it is 0. Only a positive level builds a logger, so at level 0
        /// the ref logger keeps whatever it already held. The log is written to &lt;trace
        /// folder&gt;\&lt;LogSubFolder&gt;\&lt;trace name&gt;_AEDump\&lt;filename&gt;, so mTrace
        /// must already be set by Init.
        /// </summary>
        protected void SetupLogging(string filename, int logLevel, bool bDeleteFile, ref FileLogger logger )
		{
			mnLogLevel = logLevel;
			if (mnLogLevel > 0) 
			{
                string tracePath = Path.GetDirectoryName(mTrace.Filename);
                string logPath = Path.Combine(tracePath, msLogFolder);
                string logFileFolder = Path.Combine(Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX, filename);
                string logFilename = Path.Combine( logPath, logFileFolder );

                logger = new FileLogger(logFilename, bDeleteFile);
				logger.WriteLine("New File: "+DateTime.Now.ToString(),0);
				logger.WriteLine("Using LeastSquareFilter: " + mbUseSlope.ToString(),0);
			}
		}

		/// <summary>
		/// Writes the final message, closes and drops the logger, then sets mnLogLevel to 0. Later
		/// logging branches that test only the level then stop writing to the null logger. Nothing
		/// happens if logging was never set up.
		/// </summary>
		protected void CloseLogger( string msg )
		{
			if( mFileLogger != null && mnLogLevel > 0 )
			{
                mFileLogger.WriteLine(msg, 0);
                if (mTrace != null)
                    mFileLogger.WriteLine("Done processing Trace file: " + mTrace.Filename, 0);
				mFileLogger.Close();
                mFileLogger = null;
				mnLogLevel = 0;
			}
		}

		// Log functions
		protected void DumpPointsToLogger( System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int[]>> logItems )
		{
            // Writes to the main logger; nothing is written while that logger is null.
            DumpPointsToLogger( logItems, mFileLogger );
		}

        protected void DumpPointsToLogger(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int[]>> logItems, FileLogger logger)
		{
            // Writes a CSV block: a header of Point, Dist and one column per item key, then one
            // row per point. The first item's array length sets the row count, so logItems must
            // not be empty and every array must be at least that long.
            if (logger == null) return;

            logger.WriteLine("Filename: " + mTrace.Filename, 0);

            StringBuilder header = new StringBuilder("Point, Dist");
            foreach (System.Collections.Generic.KeyValuePair<string, int[]> item in logItems)
            {
                header.Append(", ");
                header.Append(item.Key);
            }

            int numPoints = logItems[0].Value.Length;
            logger.WriteLine("Number of Data Points: " + numPoints.ToString(), 0);
            logger.WriteLine(header.ToString(), 0);

            TraceDistance tDist = new TraceDistance(mTrace);
            // Distances in this block are always in meters with the format ######.00, so point 0
            // at distance 0 prints as .00.
            tDist.DistanceUnits = DistanceUnitTypes.Meters;

            for (int pointIdx = 0; pointIdx < numPoints; pointIdx++)
            {
                StringBuilder sb = new StringBuilder(pointIdx.ToString());
                sb.Append(", ");
                tDist.Points = pointIdx;
                sb.Append(tDist.InCurrentUnits.ToString("######.00"));

                // add each item being logged
                foreach (System.Collections.Generic.KeyValuePair<string, int[]> item in logItems)
                {
                    sb.Append(", ");
                    sb.Append(item.Value[pointIdx].ToString());
                }

                logger.WriteLine(sb.ToString(), 0);
            }
        }

        /// <summary>
        /// Writes up to three arrays as CSV to &lt;trace folder&gt;\&lt;LogSubFolder&gt;\&lt;trace
        /// name&gt;_AEDump\sFilename, replacing any existing file. output1 sets the row count, and
        /// output3 may be null, which leaves its column blank. A failure to create the folder or
        /// the file, or to write, is reported on the console and the method returns without
        /// throwing.
        /// </summary>
        protected void DumpPoints(string sFilename, string sComment1, int[] output1, string sComment2, int[] output2, string sComment3, int[] output3)
        {
            string traceFolder = Path.GetDirectoryName(mTrace.Filename);
            string logFolder = Path.Combine(traceFolder, msLogFolder);
            string dumpFolder = Path.Combine(logFolder, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            string sFullFilename = Path.Combine(dumpFolder, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment1, sFullFilename);

            // A failed delete is ignored here; File.CreateText below truncates an existing file.
            if (File.Exists(sFullFilename))
            {
                try { File.Delete(sFullFilename); }
                catch { }
            }

            if (!Directory.Exists(dumpFolder))
            {
                try { Directory.CreateDirectory(dumpFolder); }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", sFullFilename, ex.Message);
                    return;
                }
            }

            StreamWriter sWriter;
            try
            {
                sWriter = File.CreateText(sFullFilename);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", sFullFilename, ex.Message);
                return;
            }

            try
            {
                sWriter.WriteLine("Filename: " + mTrace.Filename);
                sWriter.WriteLine("Point, Dist, {0}, {1}, {2}", sComment1, sComment2, sComment3);
                // Distances use the units the TraceDistance has after construction; unlike
                // DumpPointsToLogger, they are not forced to meters.
                TraceDistance tDist = new TraceDistance(mTrace);
                for (int i = 0; i < output1.Length; i++)
                {
                    tDist.Points = i;
                    sWriter.WriteLine("{0}, {1}, {2}, {3}, {4}", i, tDist.InCurrentUnits, output1[i], output2[i], output3 == null ? "" : output3[i].ToString());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown writing to file {0}\r\n{1}", sFullFilename, ex.Message);
            }
            finally
            {
                sWriter.Close();
            }
        }

        /// <summary>
        /// Five-column variant. When the trace file name is empty, it dumps into the log sub-folder
        /// under \File Storage\Internal instead. All five arrays must be at least as long as
        /// output1, and errors while writing rows are not caught here.
        /// </summary>
        protected void DumpPoints(string sFilename, string sComment1, int[] output1, string sComment2, int[] output2, string sComment3, int[] output3, string sComment4, int[] output4, string sComment5, int[] output5)
        {
            string sPath;
            if (mTrace.Filename.Length > 0)
            {
                string sSrcName = Path.GetDirectoryName(mTrace.Filename);
                string sLogFolder = Path.Combine(sSrcName, msLogFolder);
                sPath = Path.Combine(sLogFolder, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            }
            else
                sPath = Path.Combine("\\File Storage\\Internal", msLogFolder);

            string sFullFilename = Path.Combine(sPath, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment1, sFullFilename);

            if (File.Exists(sFullFilename))
            {
                try { File.Delete(sFullFilename); }
                catch { }
            }

            if (!Directory.Exists(sPath))
            {
                try { Directory.CreateDirectory(sPath); }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", sFullFilename, ex.Message);
                    return;
                }
            }

            StreamWriter sWriter;
            try
            {
                sWriter = File.CreateText(sFullFilename);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", sFullFilename, ex.Message);
                return;
            }

            sWriter.WriteLine("Filename: " + mTrace.Filename);
            sWriter.WriteLine("Point, Dist, {0}, {1}, {2}, {3}, {4}", sComment1, sComment2, sComment3, sComment4, sComment5);
            TraceDistance tDist = new TraceDistance(mTrace);
            for (int i = 0; i < output1.Length; i++)
            {
                tDist.Points = i;
                sWriter.WriteLine("{0}, {1}, {2}, {3}, {4}, {5}, {6}", i, tDist.InCurrentUnits, output1[i], output2[i], output3[i], output4[i], output5[i]);
            }
            sWriter.Close();
        }

        /// <summary>
        /// Six-column variant, with the same folder rules as the five-column one.
        /// </summary>
        protected void DumpPoints(string sFilename, string sComment1, int[] output1, string sComment2, int[] output2, string sComment3, int[] output3, string sComment4, int[] output4, string sComment5, int[] output5,
            string sComment6, int[] output6)
        {
            string sPath;
            if (mTrace.Filename.Length > 0)
            {
                string sSrcName = Path.GetDirectoryName(mTrace.Filename);
                string sLogFolder = Path.Combine(sSrcName, msLogFolder);
                sPath = Path.Combine(sLogFolder, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            }
            else
                sPath = Path.Combine("\\File Storage\\Internal", msLogFolder);
            
            string sFullFilename = Path.Combine(sPath, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment1, sFullFilename);

            if (File.Exists(sFullFilename))
            {
                try { File.Delete(sFullFilename); }
                catch { }
            }

            if (!Directory.Exists(sPath))
            {
                try { Directory.CreateDirectory(sPath); }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", sFullFilename, ex.Message);
                    return;
                }
            }

            StreamWriter sWriter;
            try
            {
                sWriter = File.CreateText(sFullFilename);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", sFullFilename, ex.Message);
                return;
            }

            sWriter.WriteLine("Filename: " + mTrace.Filename);
            sWriter.WriteLine("Point, Dist, {0}, {1}, {2}, {3}, {4}, {5}", sComment1, sComment2, sComment3, sComment4, sComment5,sComment6);
            TraceDistance tDist = new TraceDistance(mTrace);
            for (int i = 0; i < output1.Length; i++)
            {
                tDist.Points = i;
                sWriter.WriteLine("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", i, tDist.InCurrentUnits, output1[i], output2[i], output3[i], output4[i], output5[i],output6[i]);
            }
            sWriter.Close();
        }

        /// <summary>
        /// Single-array dump that writes plain numeric values only.
        /// </summary>
        protected void DumpPoints(int[] output, string sFilename, string sComment)
        {
            DumpPoints( output, sFilename, sComment, false );
        }

        /// <summary>
        /// With bFlags set, each positive value is also written as its EventScanFlags name, so a
        /// bit mask shows as readable flag names. Zero and negative values get no name column.
        /// </summary>
        protected void DumpPoints(int[] output, string sFilename, string sComment, bool bFlags)
        {
            // Get dump filename
            string sPath;
            if (mTrace.Filename.Length > 0)
            {
                string sSrcName = Path.GetDirectoryName(mTrace.Filename);
                string sLogFolder = Path.Combine(sSrcName, msLogFolder);
                sPath = Path.Combine(sLogFolder, Path.GetFileNameWithoutExtension(mTrace.Filename) + DIR_SUFFIX);
            }
            else
                sPath = Path.Combine("\\File Storage\\Internal", msLogFolder);

            string fullPath = Path.Combine(sPath, sFilename);
            Console.WriteLine("Dumping {0} to {1}", sComment, fullPath);

            // Delete file if it exists.
            if (File.Exists(fullPath))
            {
                try { File.Delete(fullPath); }
                catch { }
            }

            if (!Directory.Exists(sPath))
            {
                try { Directory.CreateDirectory(sPath); }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception thrown creating file {0}\r\n{1}", fullPath, ex.Message);
                    return;
                }
            }

            StreamWriter sWriter;

            try
            {
                sWriter = File.CreateText(fullPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown creating file {0}\r\n{1}", fullPath, ex.Message);
                return;
            }

            sWriter.WriteLine("Filename: " + mTrace.Filename);
            sWriter.WriteLine("Point, Dist, {0}", sComment);
            TraceDistance tDist = new TraceDistance(mTrace);
            for (int i = 0; i < output.Length; i++)
            {
                tDist.Points = i;
                if (bFlags && output[i] > 0)
                    sWriter.WriteLine("{0}, {1}, {2}, {3}", i, tDist.InCurrentUnits, output[i], (EventScanFlags)output[i]);
                else
                    sWriter.WriteLine("{0}, {1}, {2}", i, tDist.InCurrentUnits, output[i]);
            }
            sWriter.Close();
        }

        /// <summary>
        /// Right-aligns an integer to 7 characters, without thousands grouping.
        /// </summary>
        protected string FormatStr(int val)
        {
            return val.ToString().PadLeft(7);
        }

        /// <summary>
        /// Uses thousands grouping and exactly decPlaces decimals, and pads to 7 plus decPlaces + 1
        /// characters; 1234.5 with 2 places gives "1,234.50" padded to 10.
        /// </summary>
        protected string FormatStr(double val, int decPlaces)
        {
            // Pad length depends on number of decimal places
            int padLength = PADLEFT; // set to minimum pad length
            StringBuilder formatStr = new StringBuilder("#,##0");
            if (decPlaces > 0)
            {
                formatStr.Append(@".");
                formatStr.Append('0', decPlaces);
                padLength += decPlaces + 1;
            }

            return val.ToString(formatStr.ToString()).PadLeft(padLength);
        }

        /// <summary>
        /// Trace levels are integers in thousandths of a dB, so 1500 becomes "1.50 dB" after
        /// padding.
        /// </summary>
        protected string DbStr(int dbVal)
        {
            float f = ((float)dbVal) / 1000f;

            return DbStr( (double)f );
        }

        protected string DbStr( double dbVal )
        {
            return FormatStr(dbVal, 2) + " dB";
        }

        protected string PointStr(TraceSpan span)
        {
            return PointStr(span.Points);
        }

        protected string PointStr(double points, int decPlaces)
        {
            return FormatStr(points, decPlaces) + " points";
        }

        protected string PointStr(int points)
        {
            return FormatStr(points) + " points";
        }

        protected string LocStr(TraceSpan span)
        {
            return FormatStr(span.InCurrentUnits, 2) + " " + span.DistanceUnitsAbbrev;
        }

        /// <summary>
        /// Turns a point index into a distance in meters for log output.
        /// </summary>
        protected string LocStr(int points)
        {
            TraceDistance tDist = new TraceDistance(mTrace);
            tDist.DistanceUnits = DistanceUnitTypes.Meters;
            tDist.Points = points;
            return LocStr(tDist);
        }

        /// <summary>
        /// Logs a feature's range. It adds Location and EndLocation only when they differ from
        /// Start and End, and adds the Tag only when it is a non-empty string. The indent level on
        /// return is the same as on entry.
        /// </summary>
        internal void FeatureToFileLogger(Feature feature)
        {
            if (mFileLogger == null)
                return;

            mFileLogger.WriteLine("Feature - Type: " + feature.FeatureType.ToString(), mnTabLevel);
            mnTabLevel++;
            mFileLogger.WriteLine("Start:        " + FormatStr(feature.Start) + " (" + LocStr(feature.Start) + ")", mnTabLevel);
            mFileLogger.WriteLine("End:          " + FormatStr(feature.End) + " (" + LocStr(feature.End) + ")", mnTabLevel);
            if (feature.Start != feature.Location)
                mFileLogger.WriteLine("Location:     " + FormatStr(feature.Location) + " (" + LocStr(feature.Location) + ")", mnTabLevel);
            if (feature.End != feature.EndLocation)
                mFileLogger.WriteLine("End Location: " + FormatStr(feature.EndLocation) + " (" + LocStr(feature.EndLocation) + ")", mnTabLevel);
            string tagStr = feature.Tag as string;
            if (tagStr != null && tagStr.Length > 0)
                mFileLogger.WriteLine("Tag: " + tagStr, mnTabLevel);
            mnTabLevel--;
        }

        #endregion

        #region Protected Methods

        // returns true if value is greater than minimum else uses least square fit
		protected bool CheckValue( int[] tData, int startIdx, int endIdx )
		{
			bool retVal;
			
			// The range counts as significant at once when the data rises by more than 750 between
			// startIdx and endIdx; at the thousandths-of-a-dB scale used by DbStr, that is 0.75
			// dB.
			int value = tData[endIdx] - tData[startIdx];

			retVal = value > 750;
			if( retVal )
				return true;

			float fSlope = 0f;
			float fLevel = 0f;
			int nRetVal = MathEx.LeastSquaresFit( tData, startIdx, endIdx, ref fSlope, ref fLevel );

			if( nRetVal == 0 && fSlope >= 0.14f )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds one CEvent from an event start point, a backscatter (end) point and up to two LSA
		/// marker pairs, then adds it to mTrace.Events. A zero nNearLeft or nNearRight means that
		/// side has no LSA line. Returns the index from Events.Add, or -1 when the points are out
		/// of range, the loss fit is rejected, or the loss and level limits refuse the event.
		/// </summary>
		protected virtual int AddEvent(
			EventTypes eEventType,
			int[] TraceData,
			int nFarLeft,
			int nNearLeft,
			int nEventStart,
			int nNearRight,
			int nFarRight,
			int nBackScatterPoint,
			bool bMeasureReflectance,
			string sComment )
		{
			// Both the event start and the backscatter point must index into TraceData.
			if( nEventStart < 0 || nBackScatterPoint < 0 || nEventStart >= TraceData.Length || nBackScatterPoint >= TraceData.Length )
			{
				if( mnLogLevel > 0 )
				{
					mFileLogger.WriteLine();
					mFileLogger.WriteLine("Not processing AddEvent nEventStart or nBackScatterPoint is invalid", mnTabLevel);
				}
				return -1;
			}

			int nEventStartLevel = 0;
			int nRetVal = -1;
			int nEventLoss = 0;
			float fLeftSlope = 0, fLeftIntercept = 0, fRightSlope = 0, fRightIntercept = 0;

			// Both LSA sides are present, so the full loss computation runs.
			if( nNearLeft != 0 )
			{
				if( nNearRight != 0 )
				{
                    // A right window with no width is collapsed onto the backscatter point.
                    // ComputeLoss then skips the right fit and uses the raw level at that point.
                    if (nFarRight <= nNearRight)
                        nFarRight = nNearRight = nBackScatterPoint;

					// A Start event that is not measured for reflectance keeps its raw level and
					// zero loss, and no fit is made.
					if( eEventType == EventTypes.Start && !bMeasureReflectance )
					{
						nRetVal = 0;
						nEventStartLevel = TraceData[nEventStart];
						nEventLoss = 0;
					}
					else
                        nRetVal = ComputeLoss(TraceData, nEventStart, nBackScatterPoint, nFarLeft, nNearLeft, nNearRight, nFarRight, LossMethods.SingleEvent, out nEventStartLevel, out nEventLoss); 

                    // ComputeLoss returns 3 for a probable end, which is turned into an End event
                    // here. With mbUseOrig2AutoEvents set, only events beyond LONG_TAIL_FRACTION
                    // of mnLimitPoint are turned into End events.
                    if (nRetVal == 3 && (!mbUseOrig2AutoEvents || (mbUseOrig2AutoEvents && nEventStart > LONG_TAIL_FRACTION * mnLimitPoint)))
                        eEventType = EventTypes.End;
				}
				else
				{
					// Left side only. The level is the left line evaluated at the event start, or
					// the raw point when the left window has no width. The loss stays 0 and
					// nRetVal stays -1.
					nEventStartLevel = TraceData[nEventStart];

					if( nNearLeft <= nFarLeft )
						nFarLeft = nNearLeft = nEventStart;
					else
						if (MathEx.LeastSquaresFit(TraceData, nFarLeft, nNearLeft, ref fLeftSlope, ref fLeftIntercept) == 0)
                            nEventStartLevel = (int)(fLeftSlope * nEventStart + fLeftIntercept);
				}

			}
			else if( nNearRight == 0 )
			{
				// No LSA lines. The level is taken from the point just past nBackScatterPoint, or
				// from that point itself when it is the last one, and the loss is 0;
				// MatchOrAddEvent relies on this path.
				nEventStartLevel = TraceData[Math.Min(nBackScatterPoint + 1, TraceData.Length - 1)];
			}
			else
			{
				// Right side only. The right line is extrapolated back to the event start to give
				// the level.
				nEventStartLevel = TraceData[nEventStart];

				if( nFarRight <= nNearRight )
					nFarRight = nNearRight = nBackScatterPoint;
				else
                    if (MathEx.LeastSquaresFit(TraceData, nNearRight, nFarRight, ref fRightSlope, ref fRightIntercept) == 0)
                        nEventStartLevel = (int)(fRightSlope * nEventStart + fRightIntercept);
			}

            // Get reflectance and check threshold
            double dReflectance = 2.0;
            // dReflectance stays 2.0 when it is not measured. Because 2.0 is not negative, the
            // rejection test below treats such an event as failing the reflectance check.
            if (bMeasureReflectance)
            {
                TraceDistance tStart = new TraceDistance(mTrace);
                TraceDistance tEnd = new TraceDistance(mTrace);
                tStart.Points = nEventStart;
                tEnd.Points = nBackScatterPoint;
                // Reflectance is measured from nEventStart to nBackScatterPoint. It uses the start
                // level converted to dB together with the trace's backscatter coefficient, pulse
                // width and range.
                dReflectance = AutoEvents.GetReflectance(TraceData, tStart, tEnd, nEventStartLevel / 1000d, mTrace.BackscatterCoef,
                                                mTrace.PulseWidth, mTrace.Range);
            }

            if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Add Event - bMeasureReflectance: " + bMeasureReflectance, mnTabLevel++);
				mFileLogger.WriteLine("nStartLevel: " + ( nEventStartLevel / 1000d ), mnTabLevel);
				mFileLogger.WriteLine("nRetVal:     " + nRetVal, mnTabLevel);
			}

			// nRetVal 1 means an LSA line was rejected. Such an event is kept only if it is a
			// Start event, or if dReflectance is below 0 and not below mTrace.ReflThreshold.
			if( nRetVal == 1 ) 
			{
                if (dReflectance >= 0 || dReflectance <  mTrace.ReflThreshold)
                {
                    if (eEventType != EventTypes.Start)
                    {
                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Not Adding event - slopes are wrong", mnTabLevel);
                            mFileLogger.WriteLine("nRet (" + nRetVal + ") == 1", mnTabLevel);
                            mFileLogger.WriteLine("&& dReflectance (" + dReflectance + ") >= 0 || < mTrace.ReflThreshold (" + mTrace.ReflThreshold + ")", mnTabLevel);
                            mFileLogger.WriteLine("&& eEventType (" + eEventType + ") != " + EventTypes.Start, mnTabLevel);
                            mFileLogger.WriteLine("Done AddEvent - count: " + mTrace.Events.Count, mnTabLevel--);
                        }
                        return -1;
                    }
                }
			}

            CEvent oEvent = new CEvent(mTrace);
            // Loss and level are stored in dB by dividing the thousandths by 1000.
            oEvent.Loss = ((double)nEventLoss / 1000d);
			oEvent.Type = eEventType;
            oEvent.Level = (double)nEventStartLevel / 1000d;
			oEvent.Location.Points = nEventStart;
			oEvent.EndLocation.Points = nBackScatterPoint;
			oEvent.Reflectance = bMeasureReflectance ? dReflectance : 0.0;
			oEvent.SoftwareCreated = true;
			oEvent.UserEdited = false;
			oEvent.LossMeasurementTech = LossMethodTechnique.LSA;

			// Markers 0 and 1 hold the left LSA pair, markers 2 and 3 the right pair, and marker 4
			// the reflectance probe at the event start. The markers for an absent side keep the
			// values they were given at construction.
			if( nNearLeft != 0 )
			{
				oEvent.Markers[0].Location.Points = nFarLeft;
				oEvent.Markers[1].Location.Points = nNearLeft;
			}

			if( nNearRight != 0 )
			{
				oEvent.Markers[2].Location.Points = nNearRight;
				oEvent.Markers[3].Location.Points = nFarRight;
			}
            // Add Probe marker for reflectance
			if( bMeasureReflectance )
				oEvent.Markers[4].Location.Points = nEventStart;

			oEvent.Comment = sComment;

            int nDetermineEventLevelMax = -1;

            int nRetCount = -1;

            // The level limit comes from config keyed by UseAltMethod (0 or 1), default 65, and is
            // compared with the level in dB. An event with loss at or below -5 dB, or a level at
            // or above that limit, is not added, and nRetCount stays -1.
            nDetermineEventLevelMax = DetermineEventLevelMax( new ArrayList(new int[] { UseAltMethod ? 1 : 0}));

            // Don't add event if loss <= -5 that usually means connectors on a pigtail
            if (oEvent.Loss > -5.0 && oEvent.Level < nDetermineEventLevelMax) 
				nRetCount = mTrace.Events.Add( oEvent );

			if( mnLogLevel > 0 )
			{

				mFileLogger.WriteLine();
                mFileLogger.WriteLine(((nRetCount == -1) ? "Did Not Add event (Loss <= -5 or Level >= 65): " : "Added event: ") +
                    oEvent.Location.ToString() + " " + oEvent.Location.DistanceUnitsAbbrev + " Index: " + nEventStart,
                    mnTabLevel);
                mFileLogger.WriteLine(!( nRetCount == -1 )  +
                    " => oEvent.Loss (" + ( oEvent.Loss.ToString() ) + ") > -5 && oEvent.Level (" + ( oEvent.Level.ToString() ) + ") < 65",
                    mnTabLevel);
                mFileLogger.WriteLine("Done AddEvent - count: " + mTrace.Events.Count, mnTabLevel--);
			}
			return nRetCount;
		}
		#endregion

		#region protected functions
		/// <summary>
		/// Walks the events from last to first. Each event that is neither Start nor End and whose
		/// loss exceeds mTrace.EndThreshold becomes an End event with zero loss, and every event
		/// after it is deleted. An earlier event over the threshold then deletes that End in turn,
		/// so the first such event on the trace is the one left as End. Example: losses 0.2, 6,
		/// 0.3, 7 with a threshold of 5 leave the first two events, the second as End.
		/// </summary>
		protected virtual void ApplyEndThreshold()
		{
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Applying End Threshold",1);
                mFileLogger.WriteLine("End Threshold: " + DbStr((double)mTrace.EndThreshold), 2);
            }

			for( int i = mTrace.Events.Count - 1; i >= 0; i-- )
			{
				CEvent oEvent = mTrace.Events[i];

                if (mnLogLevel > 0)
                {
                    int iEventCount = mTrace.Events.Count;

                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Event " + (i + 1).ToString() + " of " + iEventCount.ToString(), 2);
                    mFileLogger.WriteLine("Loss:                 " + DbStr((float)oEvent.Loss), 3);
                    mFileLogger.WriteLine("Event Start Point:    " + FormatStr(oEvent.Location.Points), 3);
                    mFileLogger.WriteLine("Event End Point:      " + FormatStr(oEvent.EndLocation.Points), 3);
                    mFileLogger.WriteLine("Event Start Location: " + LocStr(oEvent.Location), 3);
                    mFileLogger.WriteLine("Event End Location:   " + LocStr(oEvent.EndLocation), 3);
                }

                if (oEvent.Type != EventTypes.Start && oEvent.Type != EventTypes.End && oEvent.Loss > mTrace.EndThreshold)
                {
                    if (mnLogLevel > 0)
                        mFileLogger.WriteLine("Changing event to end: " + oEvent.ToString(), 2);

					// Deleting from the back of the list keeps index i valid.
					for( int j = mTrace.Events.Count - 1; j > i; j-- )
					{
                        if (mnLogLevel > 0)
                            mFileLogger.WriteLine("Deleted event: " + mTrace.Events[j].ToString(), 2);

						mTrace.Events.RemoveAt(j);
					}

					oEvent.Loss = 0.0;
					oEvent.Type = EventTypes.End;
				}
			}
		}

		/// <summary>
		/// Walks backwards so that RemoveAt never shifts an event that has not yet been checked.
		/// </summary>
		protected virtual void ApplyEventThresholds()
		{
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("Applying Event Thresholds", 1);
                mFileLogger.WriteLine("Loss Threshold:        " + DbStr((double)mTrace.LossThreshold), 2);
                mFileLogger.WriteLine("Reflectance Threshold: " + DbStr((double)mTrace.ReflThreshold), 2);
            }

            for (int i = mTrace.Events.Count - 1; i >= 0; i--)
            {
                CEvent oEvent = mTrace.Events[i];

                if (mnLogLevel > 0)
                {
                    int iEventCount = mTrace.Events.Count;

                    mFileLogger.WriteLine();
                    mFileLogger.WriteLine("Event " + (i + 1).ToString() + " of " + iEventCount.ToString(), 2);
                    mFileLogger.WriteLine("Loss:                 " + DbStr((float)oEvent.Loss), 3);
                    mFileLogger.WriteLine("Reflectance:          " + DbStr((float)oEvent.Reflectance), 3);
                    mFileLogger.WriteLine("Event Start Point:    " + FormatStr(oEvent.Location.Points), 2);
                    mFileLogger.WriteLine("Event End Point:      " + FormatStr(oEvent.EndLocation.Points), 2);
                    mFileLogger.WriteLine("Event Start Location: " + LocStr(oEvent.Location), 2);
                    mFileLogger.WriteLine("Event End Location:   " + LocStr(oEvent.EndLocation), 2);
                }

                // Events that are neither a start nor an end by IsStart2 and IsEnd2 are removed
                // when |loss| is below LossThreshold and their reflectance is not negative or is
                // below ReflThreshold. AddEvent stores 0 reflectance for events it does not
                // measure, which meets the first part, so small-loss events without a measured
                // reflectance are always removed.
                if (!oEvent.IsStart2 && !oEvent.IsEnd2 &&
                    Math.Abs(oEvent.Loss) < mTrace.LossThreshold)
                {
                    if (oEvent.Reflectance >= 0 || oEvent.Reflectance < mTrace.ReflThreshold)
                    {

                        if (mnLogLevel > 0)
                        {
                            string msg = string.Format("Removing invalid event: {0}", oEvent.ToString());

                            mFileLogger.WriteLine(msg, mnTabLevel++);

                            msg = string.Format("abs(eventLoss: {0}) < LossThreshold: {1} and ", DbStr( oEvent.Loss), DbStr( (double) mTrace.LossThreshold));
                            mFileLogger.WriteLine(msg, mnTabLevel);

                            msg = string.Format("eventRefl: {0} < ReflThreshold: {1}", DbStr( oEvent.Reflectance), DbStr( (double) mTrace.ReflThreshold));
                            mFileLogger.WriteLine(msg, mnTabLevel--);
                        }
                        mTrace.Events.RemoveAt(i);
                    }
                }
            }
        }

		/// <summary>
		/// Takes the MathEx.FindMax result over the whole array, with MIN_NOISE_FLOOR as its second
		/// argument, caps it at OTDRConstants.MaxRangedB, stores it on the trace as a ushort
		/// NoiseFloorLevel and returns it.
		/// </summary>
		protected virtual ushort CalcNoiseFloor(int[] data)
		{
            int nLevel = MathEx.FindMax(data, MIN_NOISE_FLOOR, 0, data.Length);

			mTrace.NoiseFloorLevel = (ushort)(nLevel > OTDRConstants.MaxRangedB ? OTDRConstants.MaxRangedB : nLevel);
			return mTrace.NoiseFloorLevel;
		}

        /// <summary>
        /// Sets mnPulseWidthInPoints from AutoEvents.CalcPulseWidthInPoints. Below mnPWiPMin, the
        /// localized message is returned; with throwExcAndClose set, the logger is first closed
        /// with that message and then an ApplicationException is thrown. On failure the X2 to X6
        /// multiples keep their old values. With a pulse width of 12 points they become 24, 36, 48,
        /// 60 and 72.
        /// </summary>
        protected virtual bool CalcPWPts(bool throwExcAndClose, out string errorMsg)
        {
            errorMsg = string.Empty;
            mnPulseWidthInPoints = AutoEvents.CalcPulseWidthInPoints(mTrace);
            if ( mnPulseWidthInPoints < mnPWiPMin )
            {
                errorMsg = String.Format(Localizer.GetString("msgPWTooShortForRange"), 
                    FormatStr(mnPulseWidthInPoints), mTrace.Range.ToString( true ), mTrace.Filename);

                if (throwExcAndClose)
                {
                    CloseLogger(errorMsg);
                    throw new ApplicationException(errorMsg);
                }
                return false;
            }

            mnPulseWidthInPointsX2 = mnPulseWidthInPoints * 2;
            mnPulseWidthInPointsX3 = mnPulseWidthInPoints * 3;
            mnPulseWidthInPointsX4 = mnPulseWidthInPoints * 4;
            mnPulseWidthInPointsX5 = mnPulseWidthInPoints * 5;
            mnPulseWidthInPointsX6 = mnPulseWidthInPoints * 6;

            return true;
        }

        /// <summary>
        /// Makes sure the feature list ends in an End or NoiseEnd feature by searching back from
        /// nLimitPoint for where the slope settles below a flat threshold. traceSlope is read from
        /// nLimitPoint down to startPt + 1, and traceDx from there up to nLimitPoint, so both
        /// arrays must cover that range. Returns true when the last feature is already an End, or
        /// when one is found, trimmed to or added, and false when the search finds nothing.
        /// </summary>
        protected virtual bool CheckFeatureEnd(FeatureCollection features,
            int[] traceDx, int[] traceSlope, int startPt, int lsaWindow, ref int nLimitPoint)
        {
            string msg = string.Empty;

            if (features.Count <= 0 || features[features.Count - 1].IsEnd)
            {
                if (mnLogLevel > 0)
                {
                    msg = string.Format("CheckEndFeature not procssing count: {0} IsEnd: {1}",
                        features.Count, features.Count > 0);
                    mFileLogger.WriteLine(msg, mnTabLevel + 1);
                }
                // An empty list returns false; a list whose last feature is already an End returns
                // true.
                return features.Count > 0;
            }

            // Sometimes last feature is "too close" to the end of the trace file.
            // Look at data just before last feature to determine threshold
            // for when to bail out search for end feature
            int slopeThreshold = MAX_FLAT_THRESHOLD;
            // With two or more features, the threshold adapts to the noise in the gap before the
            // last feature. That gap runs from the previous feature's end to lsaWindow + 1 points
            // before the last feature's start, and is cut to at most a quarter of DataPointCount
            // nearest the last feature; with 16000 points, that is at most 4000.
            if (features.Count > 1)
            {
                Feature feature1 = features[features.Count - 2];
                Feature feature2 = features[features.Count - 1];
                int curLimit = feature1.End;
                int curEnd = feature2.Start - 1 - lsaWindow;
                if (curEnd - curLimit > mTrace.DataPointCount / 4)
                    curLimit = curEnd - mTrace.DataPointCount / 4;
                int nNoiseFactor = FindNoiseFactor(traceSlope, curLimit, curEnd, 20);
                // The threshold is about 2.25 times the median noise, computed in integer steps,
                // but never below MAX_FLAT_THRESHOLD; noise 600 gives 1200 + 150 = 1350.
                slopeThreshold = Math.Max(MAX_FLAT_THRESHOLD, nNoiseFactor * 2 + nNoiseFactor / 4);
            }

            if (mnLogLevel > 0)
            {
                msg = string.Format("CheckEndFeature: checking for end based on flat slope threshold: {0}", slopeThreshold.ToString());
                mFileLogger.WriteLine(msg, mnTabLevel);
            }

            // Two features closer than three LSA windows count as close neighbours in the match
            // step below.
            int nMinFlatLineLSAPts = lsaWindow * 3;
            int nTestLimit = nLimitPoint;
            int nCountExceeded = 0;
            // Counts consecutive points, going backwards, whose absolute slope is below the
            // threshold; any steeper point resets the count. The fifth flat point in a row
            // triggers the checks below.
            for (; nTestLimit > startPt; nTestLimit--)
            {
                if (Math.Abs(traceSlope[nTestLimit]) >= slopeThreshold)
                    nCountExceeded = 0;
                else
                {
                    nCountExceeded++;
                    // Need to exclude cases where LSA missed some data only to find that it was already
                    // within an existing feature
                    if (nCountExceeded > 4)
                    {
                        // Searches for the first feature that starts after nTestLimit. A point
                        // inside a feature resets the count and stops the search, and features
                        // that start at or before the point are passed over.
                        bool foundMatch = false;
                        int matchIdx = -1;
                        for (int i = 0; i < features.Count; i++)
                        {
                            Feature feature = features[i];

                            if (nTestLimit >= feature.Start && nTestLimit <= feature.End)
                            {
                                nCountExceeded = 0;
                                break;
                            }

                            if (nTestLimit >= feature.Start)
                                continue;

                            foundMatch = true;
                            matchIdx = i;

                            // One more check near the end here ...
                            Feature nextFeature = (i < features.Count - 1) ? features[i + 1] : null;
                            // The match moves on to the following feature only when that feature
                            // starts within three LSA windows of this one's end and the derivative
                            // two points past its location rises more steeply than
                            // THRESH_RisingX3. Otherwise this feature stays the match.
                            if (nextFeature == null || nextFeature.Start - feature.End >= nMinFlatLineLSAPts)
                                break;

                            int idx = nextFeature.Location + 2;
                            if (idx >= traceDx.Length || traceDx[idx] >= THRESH_RisingX3)
                                break;
                        }

                        if (foundMatch)
                        {
                            if (mnLogLevel > 0)
                            {
                                msg = string.Format("CheckEndFeature not procssing count: {0} IsEnd: {1}",
                                    features.Count, features.Count > 0);
                                mFileLogger.WriteLine(msg, mnTabLevel + 1);
                            }
                            // Features after the match lie beyond the flat stretch and are
                            // dropped, which leaves the matched feature last.
                            for (int k = features.Count - 1; k > matchIdx; k--)
                            {
                                if (mnLogLevel > 0)
                                {
                                    mFileLogger.WriteLine("Removing feature - After last feature with flat slope preceding it.", mnTabLevel++);
                                    FeatureToFileLogger(features[k]);
                                    mnTabLevel--;
                                }
                                features.RemoveAt(k);
                            }
                            return true;
                        }

                        // Now, look for high slope data toward the end.
                        int i1 = nTestLimit;
                        // No feature follows the flat stretch. The code looks forward to
                        // nLimitPoint for the first derivative value below THRESH_RisingX3, and if
                        // it finds one, adds an End feature from the point before it to
                        // nLimitPoint - 1.
                        int i2 = nLimitPoint;
                        int highestDx = 0;
                        int highestDxIdx = 0;
                        for (int i = i1; i < i2; i++)
                        {
                            if (traceDx[i] < THRESH_RisingX3)
                            {
                                highestDx = traceDx[i];
                                highestDxIdx = i - 1;
                                break;
                            }
                        }
                        if ( highestDx  < THRESH_RisingX3 )
                        {
                            int featureStart = highestDxIdx;
                            int featureEnd = nLimitPoint - 1;
                            if (featureStart < nLimitPoint && featureEnd < nLimitPoint)
                            {
                                Feature newFeature = new Feature();
                                newFeature.FeatureType = FeatureTypes.End;
                                newFeature.Start = newFeature.Location = featureStart;
                                newFeature.End = newFeature.EndLocation = featureEnd;
                                // A full feature collection throws MaxCountExceededException. That
                                // is ignored, and the method still returns true.
                                try
                                {
                                    features.Add(newFeature);
                                }
                                catch (MaxCountExceededException)
                                {
                                }
                                foundMatch = true;

                                if (mnLogLevel > 0)
                                {
                                    mFileLogger.WriteLine();
                                    mFileLogger.WriteLine("Added feature as End: " + (features.Count - 1), mnTabLevel);
                                    mnTabLevel++;
                                    msg = string.Format("Start ({0}) and End ({1}) < nLimitPoint ({2})", featureStart, featureEnd, nLimitPoint);
                                    mFileLogger.WriteLine(msg, mnTabLevel);
                                    FeatureToFileLogger(newFeature);
                                    mnTabLevel--;
                                }
                                return true;

                            }
                        }

                        // One more place to look if the file is too short to be an "actual" fiber file.
                        // Looking for a fixed threshold in db/km that represents end facet of
                        // an actual fiber file, but highest spikes are only at the end of the trace
                        // not like a typical fiber which is a gradual increase.
                        int i1b = nTestLimit;
                        // Next it looks for a non-reflective end: first the earliest point after
                        // the flat stretch whose absolute slope exceeds MIN_SLOPE_END, then, going
                        // back from there, the nearest point still under the flat threshold.
                        int i2b = nLimitPoint;

                        if (mnLogLevel > 0)
                        {
                            mFileLogger.WriteLine("Scanning for non Reflective End features.", mnTabLevel);
                            mnTabLevel++;
                            mFileLogger.WriteLine("Start Point:    " + FormatStr(i1b), mnTabLevel);
                            mFileLogger.WriteLine("End Point:      " + FormatStr(i2b), mnTabLevel);
                            mFileLogger.WriteLine("Start Location: " + LocStr(i1b), mnTabLevel);
                            mFileLogger.WriteLine("End Location:   " + LocStr(i2b), mnTabLevel);
                            mnTabLevel--;
                        }

                        for (int i = i1b; i < i2b; i++)
                        {
                            // Could be a small downward blip at end resulting from
                            // a drastic decrease in level similar to a jump in noise factor.  If
                            // that is the case we need to check past that to find highest 
                            // upward slope
                            if (Math.Abs(traceSlope[i]) > MIN_SLOPE_END)
                            {
                                for( int j = i; j > i1b; j-- )
                                {
                                    if( Math.Abs(traceSlope[j]) < slopeThreshold )
                                    {
                                        // The End feature starts halfway between the flat point
                                        // and the steep point and ends at the steep point, both
                                        // shifted forward by lsaWindow. Flat point 4980, steep
                                        // point 5000 and lsaWindow 40 give a feature from 5030 to
                                        // 5040. If the result reaches nLimitPoint, earlier flat
                                        // points are tried, which can only lower the start.
                                        int featureStart = (j + i)/2 + lsaWindow;
                                        int featureEnd = i + lsaWindow;
                                        if( featureStart < nLimitPoint && featureEnd < nLimitPoint )
                                        {
                                            Feature newFeature = new Feature();
                                            newFeature.FeatureType = FeatureTypes.End;
                                            newFeature.Start = newFeature.Location = featureStart;
                                            newFeature.End = newFeature.EndLocation = featureEnd;
                                            try
                                            {
                                                features.Add(newFeature);
                                            }
                                            catch (MaxCountExceededException)
                                            {
                                            }
                                            foundMatch = true;

                                            if (mnLogLevel > 0)
                                            {
                                                mFileLogger.WriteLine();
                                                mFileLogger.WriteLine("Added feature as End: " + (features.Count - 1), mnTabLevel);
                                                mnTabLevel++;
                                                msg = string.Format("Start ({0}) and End ({1}) < nLimitPoint ({2})", featureStart, featureEnd, nLimitPoint);
                                                mFileLogger.WriteLine(msg, mnTabLevel);
                                                FeatureToFileLogger(newFeature);
                                                mnTabLevel--;
                                            }
                                            return true;
                                        }
                                        else
                                        {
                                            if (mnLogLevel > 0)
                                            {
                                                mFileLogger.WriteLine("Non reflective end not found at end of trace. Most likely range is too short.", mnTabLevel);
                                            }
                                        }
                                    }
                                }
                                // Only the first steep point is examined.
                                break;
                            }
                        }

                        // When all of that fails, a zero-width NoiseEnd feature is placed at the
                        // earliest point of the flat run.
                        Feature noiseFeature = new Feature();
                        noiseFeature.FeatureType = FeatureTypes.NoiseEnd;
                        noiseFeature.Start = noiseFeature.Location = nTestLimit;
                        noiseFeature.End = noiseFeature.EndLocation = nTestLimit;

                        try
                        {
                            features.Add(noiseFeature);

                            if (mnLogLevel > 0)
                            {
                                mFileLogger.WriteLine();
                                mFileLogger.WriteLine("Added feature as NoiseEnd: " + (features.Count-1), mnTabLevel);
                                mnTabLevel++;
                                FeatureToFileLogger(noiseFeature);
                                mnTabLevel--;
                            }
                            return true;
                        }
                        catch (MaxCountExceededException)
                        {
                            // When the collection is full, scanning carries on toward the trace
                            // start with the count still above 4, so each earlier flat point
                            // repeats these checks.
                            continue;
                        }
                    }
                }
            }
			
			return false;
		}

        /// <summary>
        /// Merges neighbouring features that overlap or nearly touch, working from front to back
        /// and re-checking each merged feature against its new neighbour. It always returns true.
        /// </summary>
        protected virtual bool CheckFeatureOverlap(FeatureCollection features, int[] traceData,
            int startPoint)
		{
            string msg = string.Empty;
            for (int i = 0; i < features.Count - 1; i++)
            {
                Feature feature = features[i];
                Feature feature1 = features[i + 1];

                // Natural overlap between features
                bool overlaps = feature.End >= feature1.Start;

                // Additional overlap setting end of features end points close to start of next feature
                // And start of 1st feature > PW 
                bool softOverlap = feature.End + mnPulseWidthInPoints >= feature1.Start;
                // A soft overlap means the gap is at most one pulse width; with 10 pulse-width
                // points, a feature ending at 100 soft-overlaps one starting at 108. A soft
                // overlap is merged at once when the first feature starts within the first pulse
                // width of the trace.
                bool validOverlapStart1stFeature = feature.Start > mnPulseWidthInPoints;

                if (overlaps)
                {
                    if (mnLogLevel > 0)
                    {
                        msg = string.Format("Features overlap: feature.End ({0}) > feature1.Start ({1})",
                            PointStr(feature.End), PointStr(feature1.Start));
                        mFileLogger.WriteLine(msg, mnTabLevel);
                    }
                }
                else if (softOverlap && !validOverlapStart1stFeature)
                {
                    if (mnLogLevel > 0)
                    {
                        msg = string.Format("Features overlap: feature.End ({0}) > feature1.Start ({1})",
                            PointStr(feature.End), PointStr(feature1.Start));
                        mFileLogger.WriteLine(msg, mnTabLevel);
                        msg += string.Format("But 1st feature start ({0}) < PWIP ({1}) where data start ({2})",
                            feature.Start, mnPulseWidthInPoints, startPoint);
                    }
                }
                else if (softOverlap && validOverlapStart1stFeature)
                {
                    // DR 21606 - Turn off this check for m200

                    // Compare last data point of current feature with max level at beginning of the
                    // next feature.  Feature.Location + PW
                    int nMaxLevel = MathEx.Maximum(traceData, feature.End - 1, feature1.Start);

                    // Near-touching features beyond the first pulse width stay separate in three
                    // cases. The first is when the level at the first feature's start is within 50
                    // (0.05 dB) of the maximum MathEx.Maximum returns between that feature's last
                    // point and the next start. The others are when the first feature is
                    // reflective, or when it is multiple-reflective and this instance is an
                    // M200AutoEvents.
                    int nMaxLevelDiffThreshold = 50;
                    int nCurLevelDiff = Math.Abs(traceData[feature.Start] - nMaxLevel);

                    if ((nCurLevelDiff <= nMaxLevelDiffThreshold) || feature.IsReflective || (feature.IsMultipleReflective && this is M200AutoEvents))
                        continue;

                    if (mnLogLevel > 0)
                    {
                        msg = string.Format("Features do NOT overlap: feature.End ({0}) + {1} <= feature1.Start ({2})",
                            PointStr(feature.End), PointStr(mnPulseWidthInPointsX2), PointStr(feature1.Start));
                        mFileLogger.WriteLine(msg, mnTabLevel);

                        msg = string.Format("And feature.Start ({0}) is greater than {1} Pulse Width points",
                            PointStr(feature.Start), PointStr(mnPulseWidthInPoints));

                        mFileLogger.WriteLine(msg, mnTabLevel);

                        msg = string.Format("And Abs(nCurLevelDiff: {0}) > nMaxLevelDiff: {1}",
                            DbStr(nCurLevelDiff), DbStr(nMaxLevelDiffThreshold));
                        mFileLogger.WriteLine(msg, mnTabLevel);

                        msg = string.Format("Where nCurLevelDiff ({0} = traceData[feature.Start] ({1}) - nMaxLevel ({2})", DbStr(nCurLevelDiff), DbStr(traceData[feature.Start]), DbStr(nMaxLevel));
                        mFileLogger.WriteLine(msg, mnTabLevel);
                    }
                }
                else
                    continue;	// No overlap - onto next 2 features

                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Combining the following features into Mulitple", mnTabLevel);
                    mFileLogger.WriteLine(msg, mnTabLevel);

                    mnTabLevel++;
                    FeatureToFileLogger(feature);
                    FeatureToFileLogger(feature1);
                    mnTabLevel--;
                }

                // overlap next one iff 
                // the features overlap or the reflectance
                // accounts for the space. If the space between the features
                // is greater then the data line is substantially different than
                // a reflection (which has a max width of 2*pw)
                feature.End = feature1.End;
                // The merged feature takes the second feature's end and is reflective if either
                // part was, otherwise it is a non-reflective loss. The i-- makes the loop compare
                // it with the feature that now follows it.
                feature.EndLocation = feature1.EndLocation;
                bool isReflective = feature.IsReflective || feature1.IsReflective;
                feature.FeatureType = isReflective ? FeatureTypes.Reflective : FeatureTypes.NonReflectiveLoss;
                features.RemoveAt(i + 1);
                i--;

                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Combined features - current count: " + features.Count.ToString(), mnTabLevel);
                    mnTabLevel++;
                    FeatureToFileLogger(feature);
                    mnTabLevel--;
                }
            }

            return true;
		}

        /// <summary>
        /// Ensures the list begins with a feature at or before maxStartPoint. If it does not, a
        /// Start feature is added from point 0 to the first feature's start or newEndPoint,
        /// whichever comes first; with no features it ends at newEndPoint. A failure to add is
        /// passed to ExceptionLogger, and the method returns true either way.
        /// </summary>
        protected virtual bool CheckFeatureStart(FeatureCollection features, int maxStartPoint, int newEndPoint)
        {
            Feature firstFeature = features.Count > 0 ? features[0] : null;
            string msg;
            if (firstFeature != null && firstFeature.Start <= maxStartPoint)
            {
                if (mnLogLevel > 0)
                {
                    msg = string.Format("CheckFeatureStart OK: 1st feature.Start ({0}) <= {1}",
                        PointStr(firstFeature.Start), PointStr(maxStartPoint));
                    mFileLogger.WriteLine(msg, mnTabLevel);
                }
                return true;
            }

            Feature newStartFeature = new Feature();
            newStartFeature.FeatureType = FeatureTypes.Start;
            newStartFeature.Start = newStartFeature.Location = 0;
            int nextFeatureStart = firstFeature != null ? firstFeature.Start : newEndPoint;
            newStartFeature.End = newStartFeature.EndLocation = Math.Min(newEndPoint, nextFeatureStart);
            bool bAdded = false;
            try
            {
                features.Add(newStartFeature);
                bAdded = true;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AddToDefLog(ex);
            }

            if (mnLogLevel > 0)
            {
                msg = string.Format("Added new Start feature ({0}): start ({1}), end ({2})", bAdded,
                    LocStr(newStartFeature.Start), LocStr(newStartFeature.End));
                mFileLogger.WriteLine(msg, mnTabLevel);
                if (firstFeature != null)
                    msg = string.Format("1st Feature start ({0}) > {1}", PointStr(firstFeature.Start), PointStr(maxStartPoint));
                else
                    msg = "No features found";
                mFileLogger.WriteLine(msg, mnTabLevel);
                mnTabLevel++;
                FeatureToFileLogger(newStartFeature);
                mnTabLevel--;
            }

            return true;
        }

		/// <summary>
		/// Fails when a launch cable offset is set but is shorter than one pulse width. The message
		/// goes to the log and to Errors, it recommends a cable longer than three pulse widths, and
		/// the method returns false. A zero offset passes.
		/// </summary>
		protected virtual bool CheckLaunchCable( out string errorMsg)
		{
            errorMsg = string.Empty;
            if (mTrace.UserOffset.Points > 0 && mTrace.UserOffset.Points < mnPulseWidthInPoints)
            {
                errorMsg = string.Format("Pulse width pts ({0}) is greater than launch cable length ({1}).",
                        PointStr(mnPulseWidthInPoints),	PointStr(mTrace.UserOffset.Points ) );

                errorMsg += string.Format("Start of fiber cannot be seen. For best results, use a launch cable > {0}.",
                    LocStr(mnPulseWidthInPointsX3));
     			if( mnLogLevel > 0 )
					mFileLogger.Write(errorMsg, mnTabLevel);
				Errors.Add(errorMsg);
                return false;
			}
            return true;
        }

		/// <summary>
		/// Replaces in place every point from nStartPoint to nEndPoint whose value is at least
		/// lowValue with the average of its two neighbours. The first and last array indices are
		/// excluded so that both neighbours exist. Points are rewritten left to right, so each step
		/// uses the value just written. With lowValue 29000, the run 100, 30000, 30000, 120 becomes
		/// 100, 15050, 7585, 120.
		/// </summary>
		protected virtual void CleanDropouts(int[] TraceData, int nStartPoint, int nEndPoint, int lowValue )
		{
			if( nStartPoint == 0 ) nStartPoint++;
			if( nEndPoint == TraceData.Length - 1 ) nEndPoint--;

			for( int i = nStartPoint; i <= nEndPoint; i++ )
			{
				if( TraceData[i] >= lowValue )
					TraceData[i] = ( TraceData[i - 1] + TraceData[i + 1] ) / 2;
			}
		}

		/// <summary>
		/// Measures an event's loss as the level after the event minus the level before it, in
		/// thousandths of a dB. The return value reports how the LSA lines were used: 0 both lines
		/// were used, 2 at least one side fell back to a raw two-point level, 1 a line was
		/// rejected, 3 a probable end. The levels start as the raw points at EventStartPoint and
		/// EventEndPoint, and a successful fit replaces them.
		/// </summary>
		protected virtual int ComputeLoss(	int[] TraceData,
											int EventStartPoint,
											int EventEndPoint,
											int FarLeftLSAPoint,
											int NearLeftLSAPoint,
											int NearRightLSAPoint,
											int FarRightLSAPoint,
											LossMethods eLossMethod,
											out int EventStartLevel,
											out int EventLoss )
		{
			float fLeftSlope = 0;
            float fLeftIntercept = 0;
			float fRightSlope = 0;
			float fRightIntercept = 0;
			int nRightLevel;

            EventStartLevel = TraceData[EventStartPoint];
			nRightLevel = TraceData[EventEndPoint];

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("ComputeLoss for current event - " + eLossMethod.ToString(), mnTabLevel++);
				mFileLogger.WriteLine("Event Start Point:    " + FormatStr(EventStartPoint),mnTabLevel);
				mFileLogger.WriteLine("Event End Point:      " + FormatStr(EventEndPoint),mnTabLevel);
				mFileLogger.WriteLine("Event Start Location: " + LocStr(EventStartPoint),mnTabLevel);
				mFileLogger.WriteLine("Event End Location:   " + LocStr(EventEndPoint),mnTabLevel);
                mFileLogger.WriteLine("Event Start Level:    " + DbStr(EventStartLevel), mnTabLevel);
                mFileLogger.WriteLine("Event End Level:      " + DbStr(nRightLevel), mnTabLevel);
                mFileLogger.WriteLine("2 Point Loss:         " + DbStr(nRightLevel - EventStartLevel ), mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Determining Event Start and End Levels",mnTabLevel);
			}

			switch( eLossMethod )
			{
			case LossMethods.SingleEvent:
			case LossMethods.MultipleEvents:
                // The left line is fitted over FarLeft..NearLeft and extrapolated forward to the
                // event start.
                if (MathEx.LeastSquaresFit(TraceData, FarLeftLSAPoint, NearLeftLSAPoint, ref fLeftSlope, ref fLeftIntercept) == 0)
				{
                    EventStartLevel = (int)((EventStartPoint * fLeftSlope) + fLeftIntercept);

					if( mnLogLevel > 0 )
					{
						string msg = string.Format("EventStartLevel ({0}) = EventStartPoint ({1}) * fLeftSlope ({2}) + fLeftIntercept ({3})",
                            EventStartLevel, EventStartPoint, fLeftSlope, fLeftIntercept);
						mFileLogger.WriteLine(msg, mnTabLevel);

						msg = string.Format("LeastSquares (Left) FL={0} NL={1} Slope={2} Int={3} Lev={4}",
                            FarLeftLSAPoint, NearLeftLSAPoint, fLeftSlope, fLeftIntercept, EventStartLevel);
						mFileLogger.WriteLine(msg, mnTabLevel);
					}
				}

				// The right fit needs FarRight above NearRight. For a single event it is
				// extrapolated back to the event start, so the loss is the vertical gap between
				// the two lines at one point. For multiple events it is read at the event end.
				if (FarRightLSAPoint > NearRightLSAPoint && MathEx.LeastSquaresFit(TraceData, NearRightLSAPoint, FarRightLSAPoint, ref fRightSlope, ref fRightIntercept) == 0)
				{
                    if (eLossMethod == LossMethods.SingleEvent)
						nRightLevel = (int)((EventStartPoint * fRightSlope) + fRightIntercept);
					else
						nRightLevel = (int)((EventEndPoint * fRightSlope) + fRightIntercept);

					if( mnLogLevel > 0 )
					{
						bool bEquals = eLossMethod == LossMethods.SingleEvent;
						string msg = string.Format("nRightLevel ({0}) = {1} ({2}) * fRightSlope ({3}) + fRightIntercept ({4})",
                            nRightLevel, bEquals ? "EventStartPoint" : "EventEndPoint",
                            bEquals ? EventStartPoint : EventEndPoint, fRightSlope, fRightIntercept);
						mFileLogger.WriteLine(msg, mnTabLevel);

						msg = string.Format("LeastSquares (Right) NR={0} FR={1} Slope={2} Int={3} Lev={4}",
                            NearRightLSAPoint, FarRightLSAPoint, fRightSlope, fRightIntercept, nRightLevel);
						mFileLogger.WriteLine(msg, mnTabLevel);
					}
				}
				break;


				// Two point loss computation doesn't need line fitting

			case LossMethods.TwoPoint:
				// Two-point loss keeps the raw levels at the start and end points.
				break;

			}

            // Lines shorter than this many points (default 20) count as short. Only long lines can
            // set Invalid, RightLSAInvalid or ProbableEnd.
            int iDetermineShortLSAThreshold = DetermineShortLSAThreshold( new ArrayList(new int[]{UseAltMethod ? 1 : 0}));

            // Kilometers per data point; a 20 km range over 20000 points gives 0.001.
            double rdivp=mTrace.Range.GetInUnits(DistanceUnitTypes.Kilometers)/mTrace.DataPointCount; // Range in kilometers / Number of points

            // Steepness limit for LSA slopes, in level units per point. In the example above it is
            // 1000 × 0.001 × 4 = 4, which is 4 dB/km at the thousandths-of-a-dB scale. It is then
            // scaled by the wavelength-keyed multiplier, default 1.0.
            float nWindowInPoints = (float)(1000*rdivp*4.0);

			float fDetermineLSAThresholdMultipler = (float)DetermineLSAThresholdMultipler( new ArrayList( new int[]{mTrace.Wavelength}));

            nWindowInPoints *= fDetermineLSAThresholdMultipler;

            if (mnLogLevel > 1)
            {
                string msg;
                int tmp;
                mFileLogger.WriteLine("LSA Line Checks", mnTabLevel);
                mnTabLevel++;
                tmp = NearLeftLSAPoint - FarLeftLSAPoint;
                msg = string.Format("Left LSA ({0}):  Far Left = {1} pts, Near Left = {2} pts, Slope = {3}, Length = {4} pts",
                    (tmp < iDetermineShortLSAThreshold) ? "short" : "long", FarLeftLSAPoint, NearLeftLSAPoint, fLeftSlope, tmp);
                mFileLogger.WriteLine(msg, mnTabLevel);

                tmp = FarRightLSAPoint - NearRightLSAPoint;
                msg = string.Format("Right LSA ({0}): Near Right = {1} pts, Far Right = {2} pts, Slope = {3}, Length = {4} pts",
                    (tmp < iDetermineShortLSAThreshold) ? "short" : "long", NearRightLSAPoint, FarRightLSAPoint, fRightSlope, tmp);
                mFileLogger.WriteLine(msg, mnTabLevel);
            }

			float fDetermineLeftSteepMultiplier = (float)DetermineLeftSteepMultiplier( new ArrayList( new int[]{UseAltMethod ? 1 : 0}));
            float fDetermineRightSteepMultiplier = (float)DetermineRightSteepMultiplier( new ArrayList( new int[]{UseAltMethod ? 1 : 0}));

			// Fixed up-slope limits for the left and right lines. The steep multipliers default to
			// 3 and 20 times the window limit.
			float LEFT_THRESH = (float) -0.6;
			float LEFT_VERY_STEEP_MULT = fDetermineLeftSteepMultiplier;
			float RIGHT_UP_SLOPE_THRESH = (float) -0.8;
			float RIGHT_VERY_STEEP_MULT = fDetermineRightSteepMultiplier;

			ComputeLossReturns nRetVal = ComputeLossReturns.Ok;

            // Upward sloping left lsa - use 2 pointer
            // DR 407 Added if statement to short LSAs - must cover case where lsa window
            // is very small and spans to fast or too few points and therefor has unpredicatble level outcome
            // Upgrade 7.1.0 port base threshold changes to old version
            if (fLeftSlope < LEFT_THRESH)
            {
                // A left line that slopes upward beyond LEFT_THRESH is replaced by the raw level
                // at NearLeft. A long one also sets Invalid, which makes the call return 1.
                int nSaveEventLevel = EventStartLevel;
                // Use two point loss
                EventStartLevel = TraceData[NearLeftLSAPoint];
                nRetVal |= ComputeLossReturns.ChangedLeftTwoPoint;

                // If line is longer than the threshold (should always be short)
                // Causes Invalid Line - should prevent this line from being added
                if( ( NearLeftLSAPoint - FarLeftLSAPoint ) >= iDetermineShortLSAThreshold )
                    nRetVal |= ComputeLossReturns.Invalid;
                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine("Left LSA is upward sloping.", mnTabLevel++);
                    int nCurLSAWindow = NearLeftLSAPoint - FarLeftLSAPoint;
                    string msg = string.Format("fLeftSlope ({0}) < Left Up Slope Thresh ({1}) at index: {2}",
                        fLeftSlope, LEFT_THRESH, FormatStr(EventStartPoint));
                    mFileLogger.WriteLine(msg, mnTabLevel);
                    msg = string.Format("-> Converting to Two Point - Changing EventStartLevel ({0}) to {1}", nSaveEventLevel, EventStartLevel);
                    mFileLogger.WriteLine(msg, mnTabLevel);
                    mFileLogger.WriteLine("retVal: " + nRetVal, mnTabLevel--);
                }
            }
            else if( Math.Abs( fLeftSlope ) > nWindowInPoints)
			{
                // A steep left line also falls back to the raw NearLeft level. With the defaults
                // (window limit 4, multiplier 3), a long line steeper than 12 is Invalid.
                int nSaveEventLevel = EventStartLevel;
				EventStartLevel = TraceData[NearLeftLSAPoint];
				
				nRetVal |= ComputeLossReturns.ChangedLeftTwoPoint;

				if( Math.Abs( fLeftSlope ) > nWindowInPoints * LEFT_VERY_STEEP_MULT
                    && (NearLeftLSAPoint - FarLeftLSAPoint) >= iDetermineShortLSAThreshold )
					nRetVal |= ComputeLossReturns.Invalid;

				if( mnLogLevel > 0 )
				{
					mFileLogger.WriteLine();
					bool bInvalid = ( nRetVal & ComputeLossReturns.Invalid ) == ComputeLossReturns.Invalid;
                    if ( bInvalid )
					{
						mFileLogger.WriteLine("Left LSA line is long enough but very steep.", mnTabLevel++);
						string msg = string.Format("abs(fLeftSlope) ({0}) > fThresh * LEFT_VERY_STEEP_MULT  ({1})",
                            Math.Abs(fLeftSlope), nWindowInPoints * LEFT_VERY_STEEP_MULT);
                        mFileLogger.WriteLine(msg, mnTabLevel);
					}
					else
					{
						mFileLogger.WriteLine("Left LSA line is steep.", mnTabLevel++);
						string msg = string.Format("abs(fLeftSlope) ({0}) > fThresh ({1})", Math.Abs(fLeftSlope), nWindowInPoints);
                        mFileLogger.WriteLine(msg, mnTabLevel);
					}
                    string msg2 = string.Format("-> Converting to Two Point - changing EventStartLevel ({0}) to {1}",
                        nSaveEventLevel, EventStartLevel);
					mFileLogger.WriteLine(msg2, mnTabLevel);
					mFileLogger.WriteLine("retVal: " + nRetVal, mnTabLevel--);
				}

			}

			float fAbsRight = Math.Abs( fRightSlope );
            // Upgrade 7.1.0 port base threshold changes to old version
            if (fRightSlope < RIGHT_UP_SLOPE_THRESH)
            {
                // The right side follows the same pattern, using the raw level at NearRight; a
                // long upward line sets RightLSAInvalid.
                int iSaveRightLevel = nRightLevel;

                nRightLevel = TraceData[NearRightLSAPoint];
                nRetVal |= ComputeLossReturns.ChangedRightTwoPoint;

                // If right line is too short to be invalid reject this add
                if( ( FarRightLSAPoint - NearRightLSAPoint ) >= iDetermineShortLSAThreshold )
                    nRetVal |= ComputeLossReturns.RightLSAInvalid;
                
                if( mnLogLevel > 0 )
				{
					mFileLogger.WriteLine("Right LSA is upward sloping.", mnTabLevel++);
					int nCurLSAWindow = FarRightLSAPoint - NearRightLSAPoint;
					string msg = string.Format("fRightSlope ({0}) < Right Up Slope Thresh ({1}) at index: {2}",
                        fRightSlope, RIGHT_UP_SLOPE_THRESH, FormatStr(EventStartPoint));
					mFileLogger.WriteLine(msg, mnTabLevel);
					msg = string.Format("-> Converting to Two Point - Changing nRightLevel ({0}) to {1}", iSaveRightLevel, nRightLevel);
					mFileLogger.WriteLine(msg, mnTabLevel);
					mFileLogger.WriteLine("retVal: " + nRetVal, mnTabLevel--);
				}
			}
            else if (fAbsRight > nWindowInPoints)
            {
                int iSaveRightLevel = nRightLevel;

				nRightLevel = TraceData[NearRightLSAPoint];
				nRetVal |= ComputeLossReturns.ChangedRightTwoPoint;

				if( fAbsRight > nWindowInPoints * RIGHT_VERY_STEEP_MULT )
				{
                    // If line it very steep but not too long
                    // Mark as probable end since the line probably connects to a dropout just after
                    // the end and that dropout is the last accurate data of the trace.
                    // Otherwise the dropout creates the lsa and it is wrongly classified as an
                    // invalid reflective event due to its slope.

                    if( ( FarRightLSAPoint - NearRightLSAPoint ) >= iDetermineShortLSAThreshold )
                    {
                        // A long right line steeper than the window limit times
                        // RIGHT_VERY_STEEP_MULT (80 with the defaults above) sets the right level
                        // to the start level, which gives zero loss, and flags ProbableEnd.
                        nRightLevel = EventStartLevel; // use (0,0) for the end
                        nRetVal |= ComputeLossReturns.ProbableEnd;
                    }
				}
                // if prior to the slope very different there was a flat line use two point level loss on this line also
                else if( ( ! mUseOrigAutoEvents )  && fAbsRight > 1  && fAbsRight > Math.Abs( fLeftSlope ) * 25 
                    && ( FarRightLSAPoint - NearRightLSAPoint ) >= iDetermineShortLSAThreshold )
                {
                    // Unless mUseOrigAutoEvents is set, a long right line is also a probable end
                    // with zero loss when it is steeper than the window limit, steeper than 1, and
                    // more than 25 times the left slope. With a window limit of 4, a left slope of
                    // 0.2 and a right slope of 6 qualify.
                    nRightLevel = EventStartLevel; // use (0,0) for the end
                    nRetVal |= ComputeLossReturns.ProbableEnd;
                }

				if( mnLogLevel > 0 )
				{
                    mFileLogger.WriteLine();

                    if (fAbsRight > 1 && fAbsRight > ( Math.Abs( fLeftSlope) * 25 )
                        && ( FarRightLSAPoint - NearRightLSAPoint ) >= iDetermineShortLSAThreshold )
					{
						mFileLogger.WriteLine("Right LSA slope is very different than Left LSA slope; Probable End", mnTabLevel++);
						string msg = string.Format("abs(fRightSlope) ({0}) > abs(LeftSlope) * {1} ({2} * {3} = {4})",
							Math.Abs(fRightSlope), 25, Math.Abs(fLeftSlope), 25, Math.Abs(fLeftSlope) * 25);
						mFileLogger.WriteLine(msg, mnTabLevel);
					}
					else if( ( nRetVal & ComputeLossReturns.ProbableEnd ) == ComputeLossReturns.ProbableEnd )
					{
						mFileLogger.WriteLine("Right LSA line is long enough but very steep; Probable End", mnTabLevel++);
						string msg = string.Format("abs(fRightSlope) ({0}) > fThresh * RIGHT_VERY_STEEP_MULT ({1})",
                            Math.Abs(fRightSlope), nWindowInPoints * RIGHT_VERY_STEEP_MULT);
						mFileLogger.WriteLine(msg, mnTabLevel);
					}
					else
					{
						mFileLogger.WriteLine("Right LSA line is steep.", mnTabLevel++);
						string msg = string.Format("abs(fRightSlope) ({0}) > fThresh ({1})", Math.Abs(fRightSlope), nWindowInPoints);
						mFileLogger.WriteLine(msg, mnTabLevel);
					}
					string msg2 = string.Format("-> Converting to Two Point - changing nRightLevel ({0}) to {1}",
                        iSaveRightLevel, nRightLevel);
					mFileLogger.WriteLine(msg2, mnTabLevel);
					mFileLogger.WriteLine("retVal: " + nRetVal, mnTabLevel--);
				}
			}

			// EventLoss is the right level minus the start level; AddEvent divides it by 1000 to
			// store it in dB.
			EventLoss = nRightLevel - EventStartLevel;

			if( mnLogLevel > 0 )
			{
				if( mnLogLevel > 1 )
					mnTabLevel--;
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Event Start Level:    " + DbStr(EventStartLevel),mnTabLevel);
				mFileLogger.WriteLine("Event End Level:      " + DbStr(nRightLevel),mnTabLevel);
				mFileLogger.WriteLine("Event Loss:           " + DbStr(EventLoss),mnTabLevel);
				mFileLogger.WriteLine("Done ComputeLoss - return value: " + nRetVal, mnTabLevel--);
			}

			// ProbableEnd is tested first, so it takes precedence over Invalid when both are set.
			if( ( nRetVal & ComputeLossReturns.ProbableEnd ) == ComputeLossReturns.ProbableEnd )
                return 3;	// Not a valid slope - it may be a probable end state
			if( ( nRetVal & ( ComputeLossReturns.Invalid | ComputeLossReturns.RightLSAInvalid ) ) != 0 )
                return 1;		// Not a valid slope - full quit
		    if( ( nRetVal & ( ComputeLossReturns.ChangedLeftTwoPoint | ComputeLossReturns.ChangedRightTwoPoint) ) != 0 )
                return 2;		// One LSA line was too steep - used 2 point

            return 0;
		}

        /// <summary>
        /// Computes 1 plus the pulse width in points divided by the denominator (default 160), with
        /// a floor of 2. 480 points give 4; 100 points give 1, which is raised to 2.
        /// </summary>
        protected virtual int DetermineFeatureWidthLimit(ArrayList Keys, int pulseWidthInPoints)
        {
            int iWidthDenominator = RetrieveEntry<int>("DetermineFeatureWidthLimitDenom", Keys, 160);

            int nRetVal = 1 + (int)((float)pulseWidthInPoints / (float) iWidthDenominator);
            // This value must be more than one to allow 
            // reflective width checking to succeed.
            if (nRetVal < 2)
                nRetVal = 2;

            return nRetVal;
        }

        /// <summary>
        /// Integer division of the derivative length by the configured denominator (default 40), so
        /// 8000 points give 200. A zero denominator in the XML throws DivideByZeroException.
        /// </summary>
        protected virtual int DetermineMAWindow(ArrayList Keys, int traceDxLen)
		{
            int iWindowDenominator = RetrieveEntry<int>("DetermineMAWindow", Keys, 40);
            return traceDxLen / iWindowDenominator; 
		}

        /// <summary>
        /// Each Determine* lookup matches its key list, level by level, against the keyed XML table
        /// for its module name, and returns the coded default when nothing matches.
        /// </summary>
        protected virtual int DetermineFilterOffset(ArrayList Keys)
        {
            return RetrieveEntry<int>("DetermineFilterOffset", Keys, 120);
        }

        protected virtual int DetermineFilterOffset2ndPass(ArrayList Keys)
        {
            return RetrieveEntry<int>("DetermineFilterOffset2ndPass", Keys, 150);
        }

        protected virtual int DetermineFilterFactor(ArrayList Keys)
		{
            return RetrieveEntry<int>("DetermineFilterFactor", Keys, 4);
		}

        protected virtual int DetermineFilterFactor2ndPass(ArrayList Keys)
		{
            return RetrieveEntry<int>("DetermineFilterFactor2ndPass", Keys, 6);
		}

        protected virtual double DetermineThresholdLimitMultiplier(ArrayList Keys)
		{
            return RetrieveEntry<double>("DetermineThresholdLimitMultiplier", Keys, 1.0);
		}

        protected virtual double DetermineThresholdLimitMultiplier2ndPass(ArrayList Keys)
		{
            return RetrieveEntry<double>("DetermineThresholdLimitMultiplier2ndPass", Keys, 1.0);
		}

        /// <summary>
        /// Defaults to half the feature width limit, truncated, so a limit of 4 or 5 gives 2. A
        /// multiplier of exactly 0 from config returns 2 rather than 0.
        /// </summary>
        protected virtual int DetermineWidthLimitRising(ArrayList Keys, int nFeatureWidthLimit)
        {
            double risingMultiplier = RetrieveEntry<double>("DetermineWidthLimitRisingMultiplier", Keys, 0.5);
            //Fix for rev.335, if multiplier was set to zero in XML file, behaviour was changed
            if (risingMultiplier == 0)
                return 2;
            else
                return (int) (nFeatureWidthLimit * risingMultiplier);
        }

        /// <summary>
        /// Defaults to 1.5 times the width limit, so 4 gives 6. A zero multiplier returns 2.
        /// </summary>
        protected virtual int DetermineWidthLimitFalling(ArrayList Keys, int nFeatureWidthLimit)
        {
            double fallingMultiplier = RetrieveEntry<double>("DetermineWidthLimitFallingMultiplier", Keys, 1.5);

            //Fix for rev.335, if multiplier was set to zero in XML file, behaviour was changed
            if (fallingMultiplier == 0)
                return 2;
            else
                return (int)(nFeatureWidthLimit * fallingMultiplier);
        }

        protected virtual int DetermineMaxPulseWidthInPoints(ArrayList Keys, int nPulseWidthInPoints)
        {
            // This lookup and the other double lookups need a period in the XML value, such as
            // 5.0, because an integer entry is stored as Int32 and cannot be unboxed as a double.
            // The default is five pulse widths, truncated to whole points.
            double maxMultiplier = RetrieveEntry<double>("DetermineMaxPulseWidthInPointsMultiplier", Keys, 5);
            return (int)(nPulseWidthInPoints * maxMultiplier);
        }

        /// <summary>
        /// Determine max allowed distance in points across an open gap to allow adding in feature reconciliation
        /// </summary>
        /// <param name="Keys"></param>
        /// <param name="nPulseWidthInPoints"></param>
        /// <returns></returns>
        protected virtual int DetermineMaxFeatureGapInPoints(ArrayList Keys, int nPulseWidthInPoints)
        {
            double maxMultiplier = RetrieveEntry<double>("DetermineMaxFeatureGapInPointsMultiplier", Keys, 2.0);
            return (int)(nPulseWidthInPoints * maxMultiplier);
        }

        /// <summary>
        /// Defaults to half a pulse width; a zero multiplier gives 2.
        /// </summary>
        protected virtual int DetermineMinPulseWidthInPoints(ArrayList Keys, int nPulseWidthInPoints)
        {
            double minMultiplier = RetrieveEntry<double>("DetermineMinPulseWidthInPointsMultiplier", Keys, 0.5);
            
            //Fix for rev.335, if multiplier was set to zero in XML file, behaviour was changed
            if (minMultiplier == 0)
                return 2;
            else
                return (int)(nPulseWidthInPoints * minMultiplier);
        }

        protected virtual int DetermineEndOffset(ArrayList Keys, int nPulseWidthInPoints)
        {
            // Integer division, so 25 pulse-width points with the default divisor of 10 give 2.
            int divisor = RetrieveEntry<int>("DetermineEndOffsetDenom", Keys,10);
            return nPulseWidthInPoints / divisor;
        }

        protected virtual int DetermineOffsetDenominator(ArrayList Keys)
		{
            return RetrieveEntry<int>("DetermineOffsetDenominator", Keys, 3);
		}

        protected virtual int DetermineZeroClampThreshold(ArrayList Keys)
		{
            return RetrieveEntry<int>("DetermineZeroClampThreshold", Keys, 4);
		}

        /// <summary>
        /// Pulse widths under 4 points give 4. Otherwise the result is the larger of pulse width ×
        /// multiplier (default 3) and the configured floor (default 20), so 5 points give 20 and 10
        /// points give 30.
        /// </summary>
        protected virtual int DetermineProbeWidthInPoints(ArrayList Keys, int nPulseWidthInPoints)
        {
            if (nPulseWidthInPoints < 4)
                return 4;

            int iProbeMultiplier = RetrieveEntry<int>("DetermineProbeWidthInPointsMultiplier", Keys, 3);
            int iProbeMax = RetrieveEntry<int>("DetermineProbeWidthInPointsMax", Keys, 20);

            return Math.Max(nPulseWidthInPoints * iProbeMultiplier, iProbeMax);
        }

        /// <summary>
        /// Upper level in dB for events added by AddEvent; the default is 65.
        /// </summary>
        protected virtual int DetermineEventLevelMax(ArrayList Keys)
		{
            return RetrieveEntry<int>("DetermineEventLevelMax", Keys, 65);
		}

        /// <summary>
        /// Length in points below which ComputeLoss counts an LSA line as short.
        /// </summary>
        protected virtual int DetermineShortLSAThreshold(ArrayList Keys)
		{
            return RetrieveEntry<int>("DetermineShortLSAThreshold", Keys, 20);
		}

        protected virtual double DetermineLSAThresholdMultipler(ArrayList Keys)
		{
            return RetrieveEntry<double>("DetermineLSAThresholdMultipler", Keys, 1.0);
		}

        protected virtual double DetermineLeftSteepMultiplier(ArrayList Keys)
		{
            return RetrieveEntry<double>("DetermineLeftSteepMultiplier", Keys, 3.0);
		}

        protected virtual double DetermineRightSteepMultiplier(ArrayList Keys)
		{
            return RetrieveEntry<double>("DetermineRightSteepMultiplier", Keys, 20.0);
		}

        protected virtual int DetermineSlopeThreshold(ArrayList Keys)
		{
            return RetrieveEntry<int>("DetermineSlopeThreshold", Keys, 500); // threshold for the falling slope on LSA search
		}

		/// <summary>
		/// Estimates noise as the median of a low-pass filtered absolute copy of data from
		/// startPoint to endPoint; data itself is not changed. A negative span gives 0. A span
		/// shorter than filterWindow uses the absolute value at its midpoint, so 100 to 110 with a
		/// window of 20 reads index 105; a midpoint of 0 or out of range gives 0.
		/// </summary>
		protected virtual int FindNoiseFactor( int[] data, int startPoint, int endPoint, int filterWindow )
		{
			int nRetVal;
			mnNoisePass++;
			int nLength = endPoint - startPoint;

			if( nLength < 0 )
			{
				nRetVal = 0;
			}
			else if( nLength < filterWindow ) // Average out if too small
			{
				int i = (int)( ( endPoint + startPoint ) * .5 );
				if( i > 0 && i < data.Length )
					nRetVal = Math.Abs( data[ i ] );
				else
					nRetVal = 0;
			}
			else
			{
				// Copies endPoint - startPoint + 1 values, so endPoint must lie inside data.
				int[] fdata = new int[nLength + 1];
				Array.Copy( data, startPoint, fdata, 0, fdata.Length );
				int index;
				for (index = 0; index < fdata.Length; index++)
					fdata[ index ] = Math.Abs( fdata[ index ] );

				// LowPassFilter raises the window to at least 20 points.
				LowPassFilter( fdata, fdata, 0, fdata.Length - 1, filterWindow );

				int[] sortArray = new int[nLength + 1];
				fdata.CopyTo( sortArray, 0 );
				MathEx.QuickSort( sortArray, 0, sortArray.Length - 1 );

				// Takes the middle element of the sorted values; 41 values give index 20.
				nRetVal = Math.Abs( sortArray[ sortArray.Length / 2 ] );

				// At log level 2 and above, the raw, filtered and sorted values go to a CSV whose
				// name is built from the pass counter and the wavelength.
				if( mnLogLevel > 1 )
				{
					int[] pointData = new int[sortArray.Length];
					Array.Copy( data, startPoint, pointData, 0, sortArray.Length );

					string filename = string.Format( "noise{0}{1}.csv", mnNoisePass, mTrace.Wavelength );

					DumpPoints( filename, "data", pointData, "filt", fdata, "sorted", sortArray );
				}
			}

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
                mFileLogger.WriteLine("NoiseFactor value: " + DbStr(nRetVal) + " pass #: " + mnNoisePass.ToString(), mnTabLevel++);
				mFileLogger.WriteLine("Start Point:    " + FormatStr(startPoint),mnTabLevel);
				mFileLogger.WriteLine("End Point:      " + FormatStr(endPoint),mnTabLevel);
				mFileLogger.WriteLine("Start Location: " + LocStr(startPoint),mnTabLevel);
				mFileLogger.WriteLine("End Location:   " + LocStr(endPoint),mnTabLevel);
				mFileLogger.WriteLine();
				mnTabLevel--;
			}

			return nRetVal;
		}

		/// <summary>
		/// Must run before the other helpers. It sets the trace and the log level and creates a
		/// fresh error list; it does not create a logger, which is SetupLogging's job.
		/// </summary>
		protected virtual void Init( CTrace trace, int logLevel )
		{
			mTrace = trace;
			mnLogLevel = logLevel;
			mErrors = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Running-sum average of input written into output over windowLength points, with a
		/// minimum of 20. Output positions before the running part and after it are filled with a
		/// constant average, so every index of output is written.
		/// </summary>
		protected virtual void LowPassFilter( int[] input, int[] output, int startPoint, int endPoint, int windowLength )
		{
            int iMinWindow = 20;

            // windowLength cannot be less than 20
            if (windowLength < iMinWindow)
                windowLength = iMinWindow;

            // Work from a copy so that output may be the same array as input.
            input = (int[])input.Clone();

            // Set window up to WindowLen points
            int fwin = startPoint + windowLength;
            int rwin = endPoint - windowLength;
			int sum = 0;
			int index;
            for( index = startPoint; index < fwin; index++ )
                sum += input[index];
			// Leading points, including any before startPoint, take the average of the first
			// window.
			int avg = sum / windowLength;
            for ( index = 0; index < fwin; index++ )
				output[index] = avg;

			int ftemp = fwin;
			int btemp = ftemp - windowLength;

			// Each step writes the current average, drops input[btemp] from the sum and adds
			// input[ftemp]. The loop stops windowLength points before endPoint.
			while( ftemp < rwin )
			{
				output[ftemp] = sum/windowLength;
				sum -= input[btemp];
				sum += input[ftemp];
				++ftemp;
				++btemp;
			}

			avg = sum / windowLength;

			index = ftemp;

			// The remaining points, up to the end of output and not only to endPoint, take the
			// final average.
			for( ; index < output.Length; index++ )
				output[index] = avg;
		}

		/// <summary>
		/// Attaches comment to the event at dist, adding a new event when none is there. Returns
		/// the event's index, or -1 when AddEvent refuses the new event.
		/// </summary>
		protected virtual int MatchOrAddEvent( int[] TraceData, CEvents events,
			TraceDistance dist, TraceSpan window, string comment )
		{
			int nEventCount = events.Count;
			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("MatchOrAddEvent - event count: "+nEventCount, mnTabLevel++);
				mFileLogger.WriteLine("Search for comment: " + comment,mnTabLevel);
			}

			CEvent oMatch = null;
			int matchIdx = -1;

			// Track which event is the closest below target point
			int matchDiff = int.MaxValue;
			int minIdx = -1;

			for( int i = 0; i < nEventCount; i++ )
			{
				CEvent ev = events[i];

				// Tracks the nearest event that starts at or after dist, in points, to cap the
				// length of an added event.
				if (ev.Location.Points - dist.Points < matchDiff && ev.Location.Points - dist.Points >= 0)
				{
					minIdx = i;
					matchDiff = ev.Location.Points - dist.Points;
				}

				// See if data point is close to the event start point
				int diff = Math.Abs( dist.RawMillimeters - ev.Location.RawMillimeters );
				// An event matches when its start is within window of dist, in raw millimeters, or
				// when dist falls inside its span. The first match in list order wins.
				if( diff < window.RawMillimeters )
				{
					matchIdx = i;
					oMatch = ev;
					break;
				}
				// See if data point is in range
				if	(dist.RawMillimeters >= ev.Location.RawMillimeters 
					&& dist.RawMillimeters <= ev.EndLocation.RawMillimeters)
				{
					//If it is in range, redfine our original target point to the real point
					ev.Location.RawMillimeters = dist.RawMillimeters;
					matchIdx = i;
					oMatch = ev;
					break;
				}
			}
			if( matchIdx >= 0 )
			{
				// Comments accumulate, separated by "; ".
				if( oMatch.Comment.Length > 0 )
					oMatch.Comment += "; " + comment;
				else
					events[matchIdx].Comment = comment;

				if( mnLogLevel > 0 )
				{
					mFileLogger.WriteLine("Found '" + comment + "' in event: " + oMatch.ToString(),mnTabLevel);
					mFileLogger.WriteLine("New Comment: " + oMatch.Comment, mnTabLevel);
					mFileLogger.WriteLine("Done MatchOrAddEvent - event count: " + nEventCount, mnTabLevel--);
				}
				return matchIdx;
			}

			// The new event spans one pulse width from dist, cut to end one point before the next
			// event if it would reach it; dist 1000, 50 pulse-width points and a next event at
			// 1030 give an end of 1029. With both marker pairs zero, AddEvent takes the level from
			// the point after end and records zero loss and no reflectance.
			int end = dist.Points + mnPulseWidthInPoints;

			// Don't allow a marker to match an event that starts after the event being added would extend to.
			// SCR should never be after a splice or filter pair -- will bomb this marker.
			if( minIdx != -1 && dist.Points + mnPulseWidthInPoints > events[minIdx].Location.Points )
				end = events[minIdx].Location.Points - 1;

			// Special case - search for event matched none.  Create an event
			// of the right type, displace 0 and no reflectance
			matchIdx = AddEvent( EventTypes.Single,			//Helps to trigger a non-reflective loss in M200AutoEvents
							  TraceData,
							  0, 0,
							  dist.Points,
							  0, 0,
							  end,
							  false,						// Do not calculate reflectance
							  comment );

			if( mnLogLevel > 0 )
			{
				if( matchIdx == -1 )
					mFileLogger.WriteLine("Could not add '"+comment+"' Event", mnTabLevel);
				else
					mFileLogger.WriteLine("'"+comment+"' Event not found at data index " +
						dist.Points + ". Added: " + events[matchIdx].ToString(),mnTabLevel);
				mFileLogger.WriteLine("Done MatchOrAddEvent - event count: " + nEventCount, mnTabLevel--);
			}

			return matchIdx;
		}

        /// <summary>
        /// Feature-list counterpart of MatchOrAddEvent, working in points. A match sets the
        /// feature's Tag, replacing any earlier one. When dist falls inside a feature but not
        /// within the window of its location, the feature's Start and Location move to dist.
        /// Otherwise a NonReflectiveLoss feature one pulse width long is added. Returns the index,
        /// or -1 when the collection is full. When logging is on, tag must not be null.
        /// </summary>
        internal protected virtual int MatchOrAddFeature(FeatureCollection features,
            TraceSpan dist, TraceSpan window, object tag)
        {
            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine("MatchOrAddFeature", mnTabLevel++);
            }

            int currentPos = dist.Points;
            int windowSize = window.Points;
            int matchIdx = -1;
            Feature matchedFeature = null;
            for (int i = 0; i < features.Count; i++)
            {
                Feature feature = features[i];
                if (Math.Abs(currentPos - feature.Location) < windowSize)
                {
                    matchedFeature = feature;
                    matchIdx = i;
                    break;
                }
                else if (currentPos >= feature.Location && currentPos <= feature.EndLocation)
                {
                    feature.Start = feature.Location = currentPos;
                    matchedFeature = feature;
                    matchIdx = i;
                    break;
                }
            }

            if (matchIdx >= 0)
            {
                matchedFeature.Tag = tag;

                if (mnLogLevel > 0)
                {
                    mFileLogger.WriteLine(tag.ToString() + " Feature found at index " + currentPos, mnTabLevel);
                    mFileLogger.WriteLine("Done MatchOrAddFeature", mnTabLevel--);
                }

                return matchIdx;
            }

            Feature feature1 = new Feature();
            feature1.FeatureType = FeatureTypes.NonReflectiveLoss;
            feature1.Start = feature1.Location = dist.Points;
            feature1.End = feature1.EndLocation = dist.Points + mnPulseWidthInPoints;
            feature1.Tag = tag;

            try
            {
                matchIdx = features.Add(feature1);
            }
            catch (MaxCountExceededException)
            {
            }

            if (mnLogLevel > 0)
            {
                mFileLogger.WriteLine(tag.ToString() + " Feature not found at index " + currentPos + ". Added: " +
                    feature1.ToString(mTrace), mnTabLevel);
                mnTabLevel++;
                FeatureToFileLogger(feature1);
                mnTabLevel--;
                mFileLogger.WriteLine("Done MatchOrAddFeature", mnTabLevel--);
            }

            return matchIdx;
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns the distance window for a pulse width, interpolated from the table the static
        /// constructor builds.
        /// </summary>
        public static float DistWindowForPW(int pulseWidth)
        {
            return WindowForPW.GetInterpolatedValue(pulseWidth);
        }

        #endregion

	    #region Flags

        /// <summary>
        /// ComputeLoss ORs these bits together and picks its int return value from them.
        /// LeftLSAInvalid has the same value as Invalid, so either name tests the same bit.
        /// </summary>
        [Flags]
        protected enum ComputeLossReturns
        {
            Ok = 0,
            ChangedLeftTwoPoint = 1,
            ChangedRightTwoPoint = 2,
            ProbableEnd = 4,
            Invalid = 0x00000100,		// Invalid enough to reject an add
            LeftLSAInvalid = 0x00000100,
            RightLSAInvalid = 0x00000200
        }
        #endregion
    }
}
