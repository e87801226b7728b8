/*
 * Merges two or three OTDR gain traces (very low, low and high) into one stitched data array that
 * uses unsaturated high gain data where it can and low gain data where the high gain is saturated.
 * Stitch drives the stages in order: CheckTraceValidity, SetupDataElements (events, end of
 * saturation, pulse width, saturation floor), FindOffsets (level offsets measured at the offset
 * point), ProcessEvents (choose the first stitch point, then low data before it and offset high
 * data after it), the very low stage, and finally the reflective event stage. All stages share
 * instance fields: the source and stitched arrays, the offsets, the first stitch point and the
 * minimum/maximum results that FindMinDataValues and FindMaxDataValues leave behind. Values are in
 * thousandths of a dB, as DbStr formats them, and an optional indented log file records each
 * decision.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Jalvinor.CF.IO;

using Jalvinor.CF;


namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Holds the state of one stitching run; Stitch may be called again on the same instance, and
	/// each call bumps mnStitchCnt so each run writes its own log file.
	/// </summary>
	public class TraceStitcher
	{
		/// <summary>
		/// When true, Stitch forces log level 2 for every instance, whatever level the caller
		/// passes.
		/// </summary>
		public static bool LOG_STITCHING = false;
		/// <summary>
		/// mbVeryLowOK is ANDed with this constant, so while it is false mbVeryLowOK is always
		/// false and every very low branch below is skipped, which also lets the very low trace be
		/// null.
		/// </summary>
		private const bool STITCH_VERY_LOW_DATA = false;
		/// <summary>
		/// Number of very low samples FindOffsets averages to estimate the very low level.
		/// </summary>
		private const int MINIMUM_TRACE_LENGTH = 10;
		private const bool USE_LEAST_SQUARE_SLOPE_METHOD = true;

		/// <summary>
		/// Added to the lowest pre-saturation high gain value to form mnSaturationLevelAdj; 100
		/// shows as 0.100 dB in the log.
		/// </summary>
		private const int SATURATION_LEVEL_TOLERANCE = 100;

		// Original Setting 0.01f
		private const float SATURATION_LEVEL_TOLERANCE_PERCENTAGE = 0.01f;

		/// <summary>
		/// The very low stage runs only when mnVeryLowOffset is below this (10.000 dB as DbStr
		/// shows it).
		/// </summary>
		private const int MAXIMUM_VERY_LOW_OFFSET = 10000;

		// Disallow very low data if its noise floor > this value
		// Based off a 25db threshold
		private const int MAX_NOISE_FLOOR_GAIN2 = 25000;
		private const int MAX_NOISE_FLOOR_GAIN1 = 20000;

		/// <summary>
		/// Two percent margin used in FindMinDataValues: a low minimum of 20000 gives an adjusted
		/// 19600, and a very low offset minimum of 15000 gives an adjusted 15300.
		/// </summary>
		private const float OFFSET_TOLERANCE_PERCENTAGE = 0.02f;

		/// <summary>
		/// The initial offset point sits this many pulse widths past the end of saturation, e.g.
		/// EOS 200 and a 12 point pulse give 236.
		/// </summary>
		private const int PULSE_WIDTH_ADJUSTMENT_FACTOR = 3;

		/// <summary>
		/// Created in SetupDataElements only when mnLogLevel &gt; 0, and closed and set to null by
		/// CloseLogger at the end of each run.
		/// </summary>
		private FileLogger mLogger = null;
		/// <summary>
		/// Starts each run as the not-completed text; Stitch sets the success text at the end and
		/// its return value tests for that text, and CloseLogger appends the log file name.
		/// </summary>
		private string msStatusMsg;
		/// <summary>
		/// Counts Stitch calls; its value is appended to the log file name.
		/// </summary>
		private int mnStitchCnt;

		/// <summary>
		/// Levels above zero turn on logging; CloseLogger resets it to 0.
		/// </summary>
		private int mnLogLevel;
		/// <summary>
		/// Indent depth of log lines; sections raise it on entry and lower it on exit, so the
		/// increments and decrements must stay paired.
		/// </summary>
		private int mnTabLevel;

		/// <summary>
		/// MergeEvent's blend region starts this many points before the cross point.
		/// </summary>
		private int mnStitchOffsetLeft = 10;
		/// <summary>
		/// Length of MergeEvent's blend region from its start; it equals mnStitchRegions times
		/// mnStitchPtsPerSect (10 × 8 = 80).
		/// </summary>
		private int mnStitchOffsetRight = 80;
		/// <summary>
		/// Number of sections MergeEvent splits the blend region into; section i uses a step of i
		/// times the base slope.
		/// </summary>
		private int mnStitchRegions = 10;
		/// <summary>
		/// Points per MergeEvent section.
		/// </summary>
		private int mnStitchPtsPerSect = 8;

		/// <summary>
		/// Set by CheckTraceValidity: true only when a non-empty very low trace exists and
		/// STITCH_VERY_LOW_DATA allows it.
		/// </summary>
		private bool mbVeryLowOK = false;
		private CTrace mVeryLowGainTrace = null;
		private CTrace mLowGainTrace = null;
		private CTrace mHighGainTrace = null;
		/// <summary>
		/// Built by Stitch from the low gain trace's properties and the stitched points; null until
		/// a run gets past SetupDataElements.
		/// </summary>
		private CTrace mCombinedTrace = null;

		/// <summary>
		/// Pulse width in samples, from AutoEvents.CalcPulseWidthInPoints on the low gain trace;
		/// events closer than this to the offset point affect the first stitch point.
		/// </summary>
		private int mnPulseWidthInPts;
		/// <summary>
		/// Pulse width times PULSE_WIDTH_ADJUSTMENT_FACTOR, the distance from end of saturation to
		/// the initial offset point.
		/// </summary>
		private int mnPulseWidthInPtsAdjusted;

		/// <summary>
		/// Kept so ResetOffsets can pass it back to FindOffsets, where it is only printed to the
		/// log.
		/// </summary>
		private GainStageDeltas mgsDeltas;

		/// <summary>
		/// Very low data minus mnVeryLowOffset, filled only for the indexes FindMinDataValues or
		/// FindMaxDataValues have scanned.
		/// </summary>
		int[] mVeryLowOffsetPoints;
		/// <summary>
		/// Output buffer, one entry per high gain sample; each stage overwrites a range of it.
		/// </summary>
		ushort[] mStitchedPoints = null;
		ushort[] mVeryLowDataPoints = null;
		ushort[] mLowDataPoints = null;
		ushort[] mHighDataPoints = null;

		/// <summary>
		/// Offsets added to each gain's samples so they line up with the low gain level at the
		/// offset point; mnLowOffset is always reset to 0 by FindOffsets.
		/// </summary>
		int mnVeryLowOffset = 0;
		int mnLowOffset = 0;
		int mnHighOffset = 0;

		/// <summary>
		/// Index where stitched data switches from low gain to offset high gain data.
		/// </summary>
		TraceDistance mtdFirstStitchPoint = null;
		/// <summary>
		/// End of saturation of the high gain trace; -1 when AutoEvents finds none.
		/// </summary>
		TraceDistance mtdEOS = null;
		TraceDistance mtdLowGainTraceEnd = null;
		/// <summary>
		/// Index at which FindOffsets measures the offsets; it starts at 0 and keeps its previous
		/// value between runs.
		/// </summary>
		int mnOffsetPoint = 0;

		/// <summary>
		/// When true, events on the low gain trace are recreated on every run; otherwise only when
		/// it has none.
		/// </summary>
		bool mCreateEvents = true;

		/// <summary>
		/// Lowest high gain value before the end of saturation; a high gain minimum at or below
		/// mnSaturationLevelAdj marks an event as saturated.
		/// </summary>
		private int mnSaturationLevelMin = 0;
		private int mnSaturationLevelMax = 0;
		private int mnSaturationLevelAdj = 0;
		private bool mbEndOfSaturation = false;

		/// <summary>
		/// Stitch copies of the events CheckReflectiveEvent kept, in the same order as
		/// mReflEventsOrig.
		/// </summary>
		List<StitchEvent> mReflEvents = new List<StitchEvent>();
		/// <summary>
		/// The kept events themselves; Stitch walks this list in the reflective stage.
		/// </summary>
		List<CEvent> mReflEventsOrig = new List<CEvent>();
		/// <summary>
		/// Blend sections recorded by MergeEvent, filled only while logging.
		/// </summary>
		List<StitchEvent> mtdCrossPoints = new List<StitchEvent>();
		/// <summary>
		/// Set once the first stitch point is settled; it stops ProcessEvents from testing further
		/// events.
		/// </summary>
		private bool mbFirstStitchPt = false;
		/// <summary>
		/// Reassigned by many stages (FindMinDataValues, the very low stage, MergeEvent), so its
		/// value at any moment reflects the last writer.
		/// </summary>
		private bool mbUseVeryLowData = false;

		// Used to calculate all Min/Max values (low indexes are used to calculate location points
		int mMinVeryLowOffsetIdx = 0;
		int mMinVeryLowIdx = 0;
		int mMinLowIdx = 0;
		int mMinHighIdx = 0;
		int mMinStitchedIdx = 0;

		int mMaxVeryLowOffsetIdx = 0;
		int mMaxVeryLowIdx = 0;
		int mMaxLowIdx = 0;
		int mMaxHighIdx = 0;
		int mMaxStitchedIdx = 0;

		/// <summary>
		/// Each minimum is reset to int.MaxValue and each maximum to int.MinValue at the start of a
		/// scan, so after an empty range they keep those values and their indexes stay at the range
		/// start.
		/// </summary>
		int mnMinVeryLowOffsetAdj = 0;
		int mnMinVeryLowOffset = 0;
		int mnMinVeryLow = 0;
		int mnMinLow = 0;
		int mnMinLowAdjusted;
		int mnMinHigh = 0;
		int mnMinStitched = 0;

		int mnMaxVeryLowOffset = 0;
		int mnMaxVeryLow = 0;
		int mnMaxLow = 0;
		int mnMaxHigh = 0;
		int mnMaxStitched = 0;

		/// <summary>
		/// Only stores the trace references; nothing is checked until Stitch calls
		/// CheckTraceValidity, and the very low trace may be null.
		/// </summary>
		public TraceStitcher(CTrace veryLowGainTrace, CTrace lowGainTrace, CTrace highGainTrace)
		{
			mVeryLowGainTrace = veryLowGainTrace;
			mLowGainTrace = lowGainTrace;
			mHighGainTrace = highGainTrace;
			mnStitchCnt = 0;
		}

		#region Properties
		public string Status
		{
			get { return msStatusMsg; }
		}
		/// <summary>
		/// Null until SetupDataElements runs; Points is -1 when no end of saturation was found.
		/// </summary>
		public TraceDistance EOS
		{
			get { return mtdEOS; }
		}
		/// <summary>
		/// Holds the offset point after FindOffsets, or the event start chosen by
		/// FindFirstStitchPoint.
		/// </summary>
		public TraceDistance FirstStitchPoint
		{
			get { return mtdFirstStitchPoint; }
		}
		/// <summary>
		/// True only while a log file is open and the level is positive; CloseLogger clears both,
		/// so logging ends with each run.
		/// </summary>
		public bool Logging
		{
			get 
			{
				return (mLogger != null) && (mnLogLevel > 0); 
			}
		}
		/// <summary>
		/// When false, existing low gain events are reused unless there are none.
		/// </summary>
		public bool CreateEvents
		{
			get { return mCreateEvents; }	
			set { mCreateEvents = value; }
		}
		public CTrace VeryLowGainTrace
		{
			get 
			{
				return mVeryLowGainTrace;
			}
		}
		public CTrace LowGainTrace
		{
			get
			{
				return mLowGainTrace;
			}
		}
		public CTrace HighGainTrace
		{
			get 
			{ 
				return mHighGainTrace;
			}
		}
		/// <summary>
		/// Null before the first run gets past SetupDataElements; its events are cleared at the end
		/// of a successful run.
		/// </summary>
		public CTrace CombinedTrace
		{
			get
			{
				return mCombinedTrace;
			}
		}
		#endregion Properties

		#region Stitching
		/*********************************************************************
		 * Stitching is done in three (3) major stages;
		 * 1) Stitch Very Low to event points
		 * 2) Stitch Reflective Low points to local timepoint
		 * 3) Stitch High to Low
		 * 
		 * CheckTraceValidity
		 * 
		 * Find offset to determine what data should be used for stitching
		 * FindOffsets
		 * 
		 * SetupDataElements
		 * 
		 * ProcessEvents
		 * 
		 * StitchVeryLowGainPoints
		 * StitchLowGainPoints
		 * StitchHighGainPoints
		 * 
		 * Merge Low Data with High Gain Data
		 *********************************************************************/
		private void CheckTraceValidity()
		{
			// Throws before any stitching state changes; Stitch has only bumped the run count and
			// reset the status message by then.
			if (mLowGainTrace == null)
			{
				throw new ApplicationException("You must specify a Low Gain trace before stitching.");
			}
			if (mHighGainTrace == null)
			{
				throw new ApplicationException("You must specify a High Gain trace before stitching.");
			}
			// Requires both a non-empty very low trace and the STITCH_VERY_LOW_DATA switch.
			mbVeryLowOK = (mVeryLowGainTrace != null && mVeryLowGainTrace.DataPointCount > 0) && STITCH_VERY_LOW_DATA;

			// Low and high of different lengths pass only when very low is usable and matches the
			// low length; e.g. 1000 low and 998 high samples throw while very low is disabled.
			if (mLowGainTrace.DataPointCount != mHighGainTrace.DataPointCount)
			{
				if (!mbVeryLowOK ||
					mbVeryLowOK && mLowGainTrace.DataPointCount != mVeryLowGainTrace.DataPointCount)
				{
					throw new ApplicationException("All data point lengths must be equal.");
				}
			}
		}
		/// <summary>
		/// Scans [startIdx, endIdx) and records, for the very low, very low offset, low, high and
		/// stitched arrays, the smallest value and its first index, filling mVeryLowOffsetPoints on
		/// the way. It returns, and stores in mbUseVeryLowData, whether very low data should be
		/// used: very low must be usable, its offset minimum plus 2% must be under the low minimum,
		/// and that minimum must be under MAX_NOISE_FLOOR_GAIN2. It reads mStitchedPoints, so
		/// SetupDataElements must have allocated it.
		/// </summary>
		private bool FindMinDataValues(int startIdx, int endIdx)
		{
			mnMinVeryLowOffset  = int.MaxValue;
			mnMinVeryLow = int.MaxValue;;
			mnMinLow  = int.MaxValue;;
			mnMinHigh = int.MaxValue;;
			mnMinStitched = int.MaxValue;;

			mMinVeryLowOffsetIdx = startIdx;
			mMinVeryLowIdx = startIdx;;
			mMinLowIdx = startIdx;;
			mMinHighIdx = startIdx;;
			mMinStitchedIdx = startIdx;;

			int nVal = 0;
			ushort[] veryLowData = mbVeryLowOK ? mVeryLowGainTrace.GetDataPointArray() : null;
			ushort[] lowData	= mLowGainTrace.GetDataPointArray();
			ushort[] highData	= mHighGainTrace.GetDataPointArray();

			for (int i = startIdx; i < endIdx; i++)
			{
				if (mbVeryLowOK)
				{
					nVal = veryLowData[i];
					if (nVal < mnMinVeryLow)
					{
						mnMinVeryLow = nVal;
						mMinVeryLowIdx = i;
					}
					nVal -= mnVeryLowOffset;
					mVeryLowOffsetPoints[i] = nVal;
					if (nVal < mnMinVeryLowOffset)
					{
						mnMinVeryLowOffset = nVal;
						mMinVeryLowOffsetIdx = i;
					}
				}
				nVal = lowData[i];
				if (nVal < mnMinLow)
				{
					mnMinLow = nVal;
					mMinLowIdx = i;
				}
				nVal = highData[i];
				if (nVal < mnMinHigh)
				{
					mnMinHigh = nVal;
					mMinHighIdx = i;
				}
				nVal = mStitchedPoints[i];
				if (nVal < mnMinStitched)
				{
					mnMinStitched = nVal;
					mMinStitchedIdx = i;
				}
			}
			// Margins for the comparison below, e.g. low minimum 20000 gives 19600; only the very
			// low one feeds the return value.
			mnMinLowAdjusted = (int)(mnMinLow - mnMinLow * OFFSET_TOLERANCE_PERCENTAGE);
			mnMinVeryLowOffsetAdj = (int)( mnMinVeryLowOffset + mnMinVeryLowOffset * OFFSET_TOLERANCE_PERCENTAGE);
			// Example: offset minimum 15000 gives 15300, which is under a low minimum of 16000,
			// and 15000 is below 25000, so very low is chosen.
			mbUseVeryLowData = mbVeryLowOK && 
								mnMinVeryLowOffsetAdj < mnMinLow && 
								mnMinVeryLowOffset < MAX_NOISE_FLOOR_GAIN2;
			return mbUseVeryLowData;
		}

		/// <summary>
		/// Mirrors FindMinDataValues for maxima and refills mVeryLowOffsetPoints; it returns
		/// whether the largest very low offset value exceeds the largest low value, which is false
		/// whenever very low is unusable because that maximum stays int.MinValue.
		/// </summary>
		private bool FindMaxDataValues(int startIdx, int endIdx)
		{
			mnMaxVeryLowOffset = int.MinValue;
			mnMaxVeryLow = int.MinValue;
			mnMaxLow = int.MinValue;
			mnMaxHigh= int.MinValue;
			mnMaxStitched = int.MinValue;

			mMaxVeryLowOffsetIdx = startIdx;
			mMaxVeryLowIdx = startIdx;
			mMaxLowIdx = startIdx;
			mMaxHighIdx = startIdx;
			mMaxStitchedIdx = startIdx;
			int nVal = 0;
			ushort[] veryLowData = mbVeryLowOK ? mVeryLowGainTrace.GetDataPointArray() : null;
			ushort[] lowData	= mLowGainTrace.GetDataPointArray();
			ushort[] highData	= mHighGainTrace.GetDataPointArray();

			// Limit the end bound to avoid any Arrays going out of bounds exceptions
			endIdx = endIdx >= lowData.Length ? lowData.Length-1 : endIdx;

			// With the end clamped to Length-1, e.g. 1000 samples and endIdx 1000 gives 999, the
			// final sample is not scanned.
			for (int i = startIdx; i < endIdx; i++)
			{
				if (mbVeryLowOK)
				{
					nVal = veryLowData[i];
					if(nVal > mnMaxVeryLow)
					{
						mnMaxVeryLow = nVal;
						mMaxVeryLowIdx = i;
					}
					nVal -= mnVeryLowOffset;
					mVeryLowOffsetPoints[i] = nVal;
					if (nVal > mnMaxVeryLowOffset)
					{
						mnMaxVeryLowOffset= nVal;
						mMaxVeryLowOffsetIdx= i;
					}
				}
				nVal = lowData[i];
				if (nVal > mnMaxLow)
				{
					mnMaxLow = nVal;
					mMaxLowIdx = i;
				}
				nVal = highData[i];
				if (nVal > mnMaxHigh)
				{
					mnMaxHigh = nVal;
					mMaxHighIdx = i;
				}
				nVal = mStitchedPoints[i];
				if (nVal > mnMaxStitched)
				{
					mnMaxStitched = nVal;
					mMaxStitchedIdx = i;
				}
			}
			return (mnMaxVeryLowOffset > mnMaxLow);
		}

		/// <summary>
		/// Converts thousandths to a dB string, e.g. 12345 gives "12.345 dB", padded to 13
		/// characters for log columns.
		/// </summary>
		private string DbStr(int dbVal)
		{
			float outVal = dbVal / 1000.0f;
			string dbStr = outVal.ToString("###,##0.000") + " dB";
			return dbStr.PadLeft(13);
		}
		private string PointStr(TraceDistance td)
		{
			return PointStr(td.Points);
		}
		/// <summary>
		/// Formats with a thousands separator, e.g. 1234 gives "1,234", padded to 7 characters.
		/// </summary>
		private string PointStr(int pt)
		{
			string ptStr = pt.ToString("###,##0");
			return ptStr.PadLeft(7);
		}
		private string LocStr(TraceDistance td)
		{
			string locStr = td.InCurrentUnits.ToString("###,##0.00")
							+ " " + td.DistanceUnitsAbbrev;
			return locStr.PadLeft(12);
		}
		/// <summary>
		/// Converts a sample index to a distance on the low gain trace, shown in feet.
		/// </summary>
		private string LocStr(int pt)
		{
			TraceDistance td = new TraceDistance(mLowGainTrace);
			td.DistanceUnits = DistanceUnitTypes.Feet;
			td.Points = pt;
			return LocStr(td);
		}
		/// <summary>
		/// Prints whatever the shared minimum and maximum fields hold, so callers run both Find
		/// methods over the same range first.
		/// </summary>
		private void WriteMinMaxdB(int tabLevel)
		{
			string minStr = "Minimum";
			string maxStr = "Maximum";

			mLogger.WriteLine("Min/Max dB Values", tabLevel++);
			mLogger.WriteLine("                      " + minStr.PadLeft(13) + maxStr.PadLeft(13), tabLevel);
			mLogger.WriteLine("Stitched:             " + DbStr(mnMinStitched) + DbStr(mnMaxStitched), tabLevel);
			mLogger.WriteLine("High Data:            " + DbStr(mnMinHigh) + DbStr(mnMaxHigh), tabLevel);
			mLogger.WriteLine("Low Data:             " + DbStr(mnMinLow) + DbStr(mnMaxLow), tabLevel);
			mLogger.WriteLine("Very Low Data Offset: " + (mbVeryLowOK ? DbStr(mnMinVeryLowOffset) + DbStr(mnMaxVeryLowOffset) : "N/A"), tabLevel);
			mLogger.WriteLine("Very Low Data:        " + (mbVeryLowOK ? DbStr(mnMinVeryLow) + DbStr(mnMaxVeryLow) : "N/A"), tabLevel--);
		}
		private void WriteStartEnd(int tabLevel, 
									TraceDistance startDist,
									TraceDistance endDist,
									string prefix,
									int lowDbValue, int dataDbValue, bool bCrossLow)
		{
			WriteStartEnd(tabLevel, startDist, endDist, null, prefix, lowDbValue, dataDbValue, bCrossLow);
		}
		/// <summary>
		/// Prints the locations, then the two dB values and the cross flag under the given prefix.
		/// </summary>
		private void WriteStartEnd(int tabLevel, 
									TraceDistance startDist,
									TraceDistance endDist,
									TraceDistance firstStitchPt,
									string prefix,
									int lowDbValue, int dataDbValue, bool bCrossLow)
		{
			WriteStartEnd(tabLevel, startDist, endDist, firstStitchPt);
			mLogger.WriteLine("", 0);
			mLogger.WriteLine(prefix + " Low Data dB:  " + DbStr(lowDbValue), tabLevel);
			mLogger.WriteLine(prefix + " HL Data dB:   " + DbStr(dataDbValue), tabLevel);
			mLogger.WriteLine("CrossLow:             " + bCrossLow.ToString(), tabLevel);
		}
		private void WriteStartEnd(int tabLevel, 
									TraceDistance startDist,
									TraceDistance endDist)
		{
			WriteStartEnd(tabLevel, startDist, endDist, null);
		}

		/// <summary>
		/// Also prints the current offset point, so its output depends on the last FindOffsets
		/// call.
		/// </summary>
		private void WriteStartEnd(int tabLevel, 
									TraceDistance startDist,
									TraceDistance endDist,
									TraceDistance firstStitchPt)
		{
			string preStr = "";
			mLogger.WriteLine("Start Point:           " + preStr + PointStr(startDist), tabLevel);
			mLogger.WriteLine("End Point:             " + preStr + PointStr(endDist), tabLevel);
			if(firstStitchPt != null)
			{
				mLogger.WriteLine("First Stitch Point:    " + PointStr(firstStitchPt), tabLevel);
			}
			mLogger.WriteLine("EoS + Offset Point:    " + PointStr(mnOffsetPoint), tabLevel);

			mLogger.WriteLine("", 0);
			mLogger.WriteLine("Start Location:        " + preStr + LocStr(startDist), tabLevel);
			mLogger.WriteLine("End Location:          " + preStr + LocStr(endDist), tabLevel);
			if(firstStitchPt != null)
			{
				mLogger.WriteLine("First Stitch Location: " + LocStr(firstStitchPt), tabLevel);
			}
			mLogger.WriteLine("EoS + Offset Location: " + LocStr(mnOffsetPoint), tabLevel);
		}
		/// <summary>
		/// Because it calls both Find methods, logging here overwrites the shared minimum/maximum
		/// fields and mbUseVeryLowData for the range given.
		/// </summary>
		private void WriteStitchInfo(bool isHighData, int startPt, int endPt)
		{
			FindMinDataValues(startPt, endPt);
			FindMaxDataValues(startPt, endPt);

			string sTabLn = mbUseVeryLowData ? "Very Low Offset" : "Low";
			if (isHighData)
				sTabLn = "High";
			mLogger.WriteLine("Stitching " + sTabLn + " data from " + PointStr(startPt) + " (" + LocStr(startPt) + ") to first stitch point: " + PointStr(endPt) + " (" + LocStr(endPt) + ")", mnTabLevel);
			mLogger.WriteLine("", 1);

			mLogger.WriteLine("Mininum and Maximum values up to First Stitch Point", mnTabLevel++);
			WriteMinMaxdB(mnTabLevel);
			mLogger.WriteLine("", 1);
			mLogger.WriteLine("Very Lowest Point:    " + (mbVeryLowOK ? PointStr(mMinVeryLowOffsetIdx) : "N/A"), mnTabLevel);
			mLogger.WriteLine("Lowest Point:         " + PointStr(mMinLowIdx), mnTabLevel);
			mLogger.WriteLine("Very Lowest Location: " + (mbVeryLowOK ? LocStr(mMinVeryLowOffsetIdx) : "N/A"), mnTabLevel);
			mLogger.WriteLine("Lowest Location:      " + LocStr(mMinLowIdx), mnTabLevel--);
		}
		/// <summary>
		/// Tests whether the offset point lies in a gap more than one pulse width after the
		/// previous event's end and before the current event's start. If so, the point FindOffsets
		/// set is kept; otherwise an event start may be chosen as described below, or the flag
		/// stays false and ProcessEvents tries the next event. Returns true while no point has been
		/// settled.
		/// </summary>
		private bool FindFirstStitchPoint(int eventIdx, CEvent curEvent, ref int startPt)
		{
			if(Logging)
			{
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("FindFirstStitchPoint for " + (eventIdx+1).ToString() 
												+ " of " + mLowGainTrace.Events.Count.ToString()
												+ " for First Stitch Point", ++mnTabLevel);
				mLogger.WriteLine("Using new method...", ++mnTabLevel);
				mLogger.WriteLine("Initial Offset Point:  EOS + 3PW", ++mnTabLevel);
				mLogger.WriteLine("Check for events within 1PW", mnTabLevel--);
			}
			int evtCnt = mLowGainTrace.Events.Count;
			int evtStart = curEvent.Location.Points;
			int eventEnd = curEvent.EndLocation.Points;
			StringBuilder strBld = new StringBuilder(25);
			CEvent prevEvent	= ((eventIdx > 0)) ? mLowGainTrace.Events[eventIdx-1] : null;

			// The first event has no predecessor, so only its start constrains the offset point.
			bool bOPAfterPrevEventEnd = (prevEvent == null) || (mnOffsetPoint > prevEvent.EndLocation.Points + mnPulseWidthInPts);
			bool bOPBeforeCurEventStart = mnOffsetPoint < evtStart - mnPulseWidthInPts;

			// Example: pulse 5, offset 100, previous end 90 (100 > 95) and current start 120 (100
			// < 115) keep the offset point.
			if( bOPAfterPrevEventEnd && bOPBeforeCurEventStart == true)
			{
				if(Logging)
				{
					mLogger.WriteLine("Using Current Offset Point - no events within 1PW", mnTabLevel);
				}
				mbFirstStitchPt = true;
			}
			else if (!bOPAfterPrevEventEnd)
			{
				bool bEOSbeforePrevEvent = mtdEOS.Points < prevEvent.Location.Points;
				if(bEOSbeforePrevEvent)
				{
					mbFirstStitchPt = true;
					mtdFirstStitchPoint = prevEvent.Location;
				}
				if(Logging)
				{
					string strNot = bEOSbeforePrevEvent ? "" : "NOT ";
					mLogger.WriteLine("Offset Point is NOT past (previous Event End + 1PW)", mnTabLevel);
					mLogger.WriteLine("EOS is " + strNot + "past previous Event Start", mnTabLevel);
					mLogger.WriteLine("OP < prevEvent.End + PW", mnTabLevel);
					mLogger.WriteLine(strNot + "Using previous Event End", mnTabLevel);
				}
			}
			else if(!bOPBeforeCurEventStart)
			{
				// Offset point within one pulse width before the current start: the current
				// event's start is used unless the offset point is already more than a pulse width
				// past the current end.
				bool bOPAfterCurEventStart = mnOffsetPoint > eventEnd + mnPulseWidthInPts;
				if(!bOPAfterCurEventStart)
				{
					mbFirstStitchPt = true;
					mtdFirstStitchPoint = curEvent.Location;
				}
				if(Logging)
				{
					string strNot = bOPAfterCurEventStart ? "NOT " : "";
					mLogger.WriteLine("Past the curEvent.Start", mnTabLevel);
					mLogger.WriteLine(strNot + "Past the curEvent.End", mnTabLevel);
					mLogger.WriteLine("Using curEvent.Location: " + (!bOPAfterCurEventStart).ToString(), mnTabLevel);
					mLogger.WriteLine("OP > curEvent.Start - 1PW", mnTabLevel);
					mLogger.WriteLine("Using current event start", mnTabLevel);
				}
			}
			if(Logging)
			{
				if(prevEvent != null)
				{
					mLogger.WriteLine("", 0);
					mLogger.WriteLine("Previous Event information", mnTabLevel++);
					WriteStartEnd(mnTabLevel--, prevEvent.Location, prevEvent.EndLocation, mtdFirstStitchPoint);
				}
				mLogger.WriteLine("Done FindFirstStitchPoint: " + mbFirstStitchPt.ToString(), --mnTabLevel);
			}
			return !mbFirstStitchPt;
		}

		/// Filters out only the reflective events to stitch - store them in mReflEvents
		private void FilterReflectiveEvents(CEvents events)
		{
			// Rebuilds both lists; CheckReflectiveEvent appends to mReflEvents itself, so the two
			// lists keep the same order and count.
			mReflEventsOrig.Clear();
			mReflEvents.Clear();
			int evtCnt = events.Count;
			if (Logging)
			{
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("FilterReflectiveEvents: " + evtCnt.ToString(), mnTabLevel++);
			}

			for (int i = 0; i < evtCnt; i++)
			{
				CEvent curEvent = events[i];

				if (CheckReflectiveEvent(i, curEvent))
				{
					mReflEventsOrig.Add(curEvent);
				}
			}
			if (Logging)
			{
				int nReflEvts = mReflEventsOrig.Count;
				mLogger.WriteLine("Done FilterReflectiveEvents - using: " + nReflEvts.ToString() + " of " + evtCnt.ToString() + " events.", --mnTabLevel);
			}
		}

		/// <summary>
		/// Runs FindMinDataValues over the event span to decide if high gain is saturated there
		/// (minimum high at or below mnSaturationLevelAdj). An event is kept only if it is
		/// saturated, reflective, ends at or after the offset point, and is neither a start nor a
		/// link start event. Example: saturation minimum 4800 gives 4900; an event with high
		/// minimum 4850 is saturated and can be kept, one with 6000 is dropped.
		/// </summary>
		private bool CheckReflectiveEvent(int eventIdx, CEvent curEvent)
		{
			if (Logging)
			{
				if (eventIdx > 0)
				{
					mLogger.WriteLine("", 0);
				}

				mLogger.WriteLine("CheckReflectiveEvent " + (eventIdx + 1).ToString()
								  + " of " + mLowGainTrace.Events.Count.ToString()
								  + " for Very Low Gain Stitching.", mnTabLevel++);

				WriteStartEnd(mnTabLevel, curEvent.Location, curEvent.EndLocation);
			}
			bool useVeryLow =    FindMinDataValues(curEvent.Location.Points,
												   curEvent.EndLocation.Points)
								&& mbVeryLowOK;

			bool isSaturated = mnMinHigh <= mnSaturationLevelAdj;
			bool useLow = !isSaturated;

			if (Logging)
			{
				FindMaxDataValues(curEvent.Location.Points,
								   curEvent.EndLocation.Points);

				WriteMinMaxdB(mnTabLevel);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Saturation Level:          " + DbStr(mnSaturationLevelMin), mnTabLevel);

				mLogger.WriteLine("Adjustment amount:         " + DbStr(SATURATION_LEVEL_TOLERANCE), mnTabLevel);
				mLogger.WriteLine("Adjusted Saturation Level: " + DbStr(mnSaturationLevelAdj), mnTabLevel);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine("High Gain is Saturated:    " + isSaturated.ToString(), mnTabLevel);
				mLogger.WriteLine("Use High:                  " + useLow.ToString(), mnTabLevel);
			}

			// End and noise floor flags are only written to the log; they do not affect the
			// decision.
			bool IsEnd = curEvent.Type == EventTypes.End;
			bool IsBelowNoiseFloor = mnMinLow > MAX_NOISE_FLOOR_GAIN2;
			bool IsReflectiveEvent = curEvent.IsReflective;
			bool IsStart = curEvent.Type == EventTypes.Start;
			bool IsLinkStart = curEvent.IsLinkStart;
			// Events ending before the offset point fall inside the range already stitched up to
			// the first stitch point.
			bool IsBeforeOffset = curEvent.EndLocation.Points < mnOffsetPoint;

			if (IsBeforeOffset || useLow || !IsReflectiveEvent || IsStart || IsLinkStart)
			{
				if (Logging)
				{
					mLogger.WriteLine("", 0);
					mLogger.WriteLine("NOT utilizing event for additional Stitching - reason(s):", mnTabLevel++);
					mLogger.WriteLine("High Gain NOT Saturated:   " + (!isSaturated).ToString(), mnTabLevel);
					mLogger.WriteLine("Use High:                  " + useLow.ToString(), mnTabLevel);
					mLogger.WriteLine("Before the offset point:   " + IsBeforeOffset.ToString(), mnTabLevel);
					mLogger.WriteLine("Non-Reflective Event:      " + (!IsReflectiveEvent).ToString(), mnTabLevel);
					mLogger.WriteLine("Is Start Event:            " + IsStart.ToString(), mnTabLevel);
					mLogger.WriteLine("Is Link Start Event:       " + IsLinkStart.ToString(), mnTabLevel);

					mLogger.WriteLine("N/A It's an End Event:     " + IsEnd.ToString(), mnTabLevel);
					mLogger.WriteLine("N/A Event is in the noise: " + IsBelowNoiseFloor.ToString(), mnTabLevel);

					mLogger.WriteLine("", 0);
					mLogger.WriteLine("Reflectance:               " + curEvent.Reflectance.ToString(), mnTabLevel);
					mLogger.WriteLine("Event Type:                " + curEvent.Type.ToString(), mnTabLevel--);
					mLogger.WriteLine("Done CheckReflectiveEvent " + (eventIdx + 1).ToString()
										+ " of " + mLowGainTrace.Events.Count.ToString(), --mnTabLevel);
				}
				return false;
			}

			// The stitch copy carries the very low choice made from this event's minimum values.
			StitchEvent stitchEvt = new StitchEvent(curEvent.Trace);
			curEvent.CopyTo(stitchEvt);
			stitchEvt.UseVeryLow = useVeryLow;
			mReflEvents.Add(stitchEvt);

			if (Logging)
			{
				mLogger.WriteLine("Event is being utilized, using " + (useVeryLow ? "Very " : "") + "Low data", mnTabLevel);
				mLogger.WriteLine("Done FilterReflectiveEvent " + (eventIdx + 1).ToString()
								  + " of " + mLowGainTrace.Events.Count.ToString(), --mnTabLevel);
			}
			return true;
		}

		
		/// <summary>
		/// Prepares a run: opens the log, makes sure events exist, finds end of saturation, the low
		/// gain trace end and the pulse width, sets an initial first stitch point, takes the data
		/// arrays and computes the saturation floor. Returns false, which makes Stitch stop, when
		/// the low gain trace ends within 10 feet.
		/// </summary>
		private bool SetupDataElements()
		{
			if(mnLogLevel > 0)
			{
				string filename	= mLowGainTrace.Filename;
				bool createNew	= true;

				if(createNew)
				{
					// The run count keeps log files of repeated runs on the same trace apart, e.g.
					// name_2_Stitching.log.
					filename = filename + "_" + mnStitchCnt.ToString();
				}
				filename = filename + "_Stitching.log";
				string strPath	= Path.GetDirectoryName(filename);
				// A bare file name gets a relative current-directory prefix.
				if(strPath == null || strPath == string.Empty)
				{
					filename = ".\\" + filename;
				}
				mLogger				= new FileLogger(filename, true);
				mLogger.WriteLine("Begin Stitching:", 0);
				mnTabLevel++;
				mLogger.WriteLine("FileNames - Stitch Count: " + mnStitchCnt.ToString(), ++mnTabLevel);

				if(mbVeryLowOK)
				{
					mLogger.WriteLine(mVeryLowGainTrace.Filename, mnTabLevel);
				}
				mLogger.WriteLine(mLowGainTrace.Filename, mnTabLevel);
				mLogger.WriteLine(mHighGainTrace.Filename, --mnTabLevel);
				mLogger.WriteLine("", 1);
			}
			// Events must exist before ProcessEvents and FilterReflectiveEvents read them.
			if (mCreateEvents || mLowGainTrace.Events.Count == 0)
			{
				AutoEvents.CreateEvents(mLowGainTrace, mnLogLevel, true);
			}

			bool bAlternate = false;
			mtdEOS = new TraceDistance(mHighGainTrace);
			mtdEOS.Points = AutoEvents.FindEndOfSaturation(mHighGainTrace, mnLogLevel, out bAlternate);
			// -1 is the not-found result, and later code treats it that way.
			mbEndOfSaturation = !(mtdEOS.Points == -1);
			mtdLowGainTraceEnd = AutoEvents.FindEnd(mLowGainTrace);

			TraceDistance tdMinEnd = new TraceDistance(mLowGainTrace);
			tdMinEnd.DistanceUnits = mLowGainTrace.DistanceUnits;
			tdMinEnd.SetInUnits(DistanceUnitTypes.Feet, 10);
			// Uses TraceDistance comparison against 10 feet converted to points on the low gain
			// trace.
			bool bEndOver10ft = mtdLowGainTraceEnd > tdMinEnd;

			mReflEvents = new List<StitchEvent>();
			mReflEvents.Capacity = mLowGainTrace.Events.Count;

			mnPulseWidthInPts = AutoEvents.CalcPulseWidthInPoints(mLowGainTrace);
			mnPulseWidthInPtsAdjusted = PULSE_WIDTH_ADJUSTMENT_FACTOR * mnPulseWidthInPts;

			mtdFirstStitchPoint = new TraceDistance(mLowGainTrace);
			mtdFirstStitchPoint.DistanceUnits = DistanceUnitTypes.Feet;
			// With no events there is nothing to search, so the offset point becomes the first
			// stitch point directly.
			mbFirstStitchPt = (mLowGainTrace.Events.Count == 0);

			// EOS, or EOS + 1 when there are no events or no EOS (giving 0 for -1); Stitch then
			// calls FindOffsets with false, which replaces this with the offset point.
			mtdFirstStitchPoint.Points = mtdEOS.Points;

			if (mbFirstStitchPt || !mbEndOfSaturation)
			{
				mtdFirstStitchPoint.Points += 1;
			}
			mVeryLowDataPoints	= mbVeryLowOK ? mVeryLowGainTrace.GetDataPointArray() : null;
			mLowDataPoints		= mLowGainTrace.GetDataPointArray();
			mHighDataPoints		= mHighGainTrace.GetDataPointArray();

			// Zero-filled, one entry per high gain sample.
			mStitchedPoints		= new ushort[mHighGainTrace.DataPointCount];

			mVeryLowOffsetPoints= mbVeryLowOK ? new int[mVeryLowGainTrace.DataPointCount] : null;

			// Find Min/Max DB values
			int startIdx	= mbEndOfSaturation ? mtdEOS.Points +1 : mHighDataPoints.Length; // stop after End of Saturation
			int minIdx = 0;
			// Lowest high gain value up to the end of saturation, or over the whole array when no
			// EOS was found; e.g. 4800 gives an adjusted level of 4900.
			mnSaturationLevelMin	= GenericValue<ushort, GenericUShort>.FindMin(mHighDataPoints, ushort.MaxValue, 0, startIdx, ref minIdx);
			mnSaturationLevelAdj = mnSaturationLevelMin + SATURATION_LEVEL_TOLERANCE;

			if (Logging)
			{
				mnSaturationLevelMax = GenericValue<ushort, GenericUShort>.FindMax(mHighDataPoints, (ushort)0, 0, startIdx);

				mLogger.WriteLine("End Values - used Alternate method for End of Saturation: " + bAlternate.ToString(), mnTabLevel++);

				mLogger.WriteLine("End of Saturation Point:     " + PointStr(mtdEOS), mnTabLevel);
				mLogger.WriteLine("Low Gain Trace End Point:    " + PointStr(mtdLowGainTraceEnd), mnTabLevel);

				mLogger.WriteLine("End of Saturation Location:  " + LocStr(mtdEOS), mnTabLevel);
				mLogger.WriteLine("Low Gain Trace End Location: " + LocStr(mtdLowGainTraceEnd), mnTabLevel);
				mLogger.WriteLine("", 0);

				TraceDistance tdMinEndPt = new TraceDistance(mLowGainTrace);
				tdMinEndPt.DistanceUnits = mLowGainTrace.DistanceUnits;
				tdMinEndPt.SetInUnits(DistanceUnitTypes.Feet, 10000.00f);
				mLogger.WriteLine("MinEnd Point:          " + PointStr(tdMinEndPt), mnTabLevel);
				mLogger.WriteLine("MinEnd Location:       " + LocStr(tdMinEndPt), mnTabLevel);
				mLogger.WriteLine("End of Trace > MinEnd: " + bEndOver10ft.ToString(), --mnTabLevel);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine(mLowGainTrace.Events.Count.ToString() + " Low Gain event"+ ((mLowGainTrace.Events.Count > 1) ? "s" : "") +" found.", mnTabLevel);
				mLogger.WriteLine(mHighGainTrace.Events.Count.ToString() + " Hight Gain event" + ((mHighGainTrace.Events.Count > 1) ? "s" : "") + " found.", mnTabLevel);
				mLogger.WriteLine("", 1);

				mLogger.WriteLine("Pulse Width in Points:      " + PointStr(mnPulseWidthInPts), mnTabLevel);
				mLogger.WriteLine("Pulse Width * " + PULSE_WIDTH_ADJUSTMENT_FACTOR.ToString() + " PWiP:       " + PointStr(mnPulseWidthInPtsAdjusted), mnTabLevel);
				mLogger.WriteLine("Pulse Width Distance:       " + LocStr(mnPulseWidthInPts), mnTabLevel);
				mLogger.WriteLine("Pulse Width * " + PULSE_WIDTH_ADJUSTMENT_FACTOR.ToString() + " Distance:   " + LocStr(mnPulseWidthInPtsAdjusted), mnTabLevel);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Noise Floor Levels", ++mnTabLevel);
				mLogger.WriteLine("Very Low Gain Trace: " + (mbVeryLowOK ? DbStr(mVeryLowGainTrace.NoiseFloorLevel) : "N/A"), mnTabLevel);
				mLogger.WriteLine("Low Gain Trace:      " + DbStr(mLowGainTrace.NoiseFloorLevel), mnTabLevel);
				mLogger.WriteLine("High Gain Trace:     " + DbStr(mHighGainTrace.NoiseFloorLevel), mnTabLevel);
				mLogger.WriteLine("", 1);
				mLogger.WriteLine("Saturation Level Min: " + DbStr(mnSaturationLevelMin), mnTabLevel);
				mLogger.WriteLine("Saturation Level Max: " + DbStr(mnSaturationLevelMax), mnTabLevel);
				mLogger.WriteLine("Saturation Level Adj: " + DbStr(mnSaturationLevelAdj), mnTabLevel);
				mLogger.WriteLine("Saturation Level Amt: " + DbStr(SATURATION_LEVEL_TOLERANCE), --mnTabLevel);
			}
			// Result of the 10 foot check computed above.
			return bEndOver10ft;
		}

		/// <summary>
		/// Function to determine the offset of the two (or three) data types.
		/// Recalculates where to start stitching based on
		/// the EndOfSaturation, the PulseWidth in Points, and the MINIMUM_TRACE_LENGTH
		/// </summary>
		private void FindOffsets(GainStageDeltas gsDeltas, bool useFirstStitchPoint)
		{
			// Previous offset point, offsets and data values are read before being replaced, only
			// to print before/after pairs in the log; this needs the previous offset point inside
			// the arrays.
			int oldOffsetPt = mnOffsetPoint;
			int oldVeryLowOffset = mnVeryLowOffset;
			int oldHighOffset = mnHighOffset;
			int oldLow = mLowDataPoints[mnOffsetPoint];
			int oldVeryLow = mbVeryLowOK ? mVeryLowDataPoints[mnOffsetPoint] : 0;
			int oldHigh = mHighDataPoints[mnOffsetPoint];

			if (!useFirstStitchPoint)
			{
				// Example: EOS 200 and an adjusted pulse of 36 give offset point 236, which also
				// becomes the first stitch point; EOS -1 gives 35.
				mnOffsetPoint = mtdEOS.Points + mnPulseWidthInPtsAdjusted;
				mtdFirstStitchPoint.Points = mnOffsetPoint;
			}
			else
			{
				// Used by ResetOffsets after the first stitch point moved to an event start.
				mnOffsetPoint = mtdFirstStitchPoint.Points;
			}

			// offset point will be based on the default (same) trace sample size
			int minTraceLen = MINIMUM_TRACE_LENGTH;
			
			// Calculate Min/Max values from Very Low Gain Stitching Point - Minimum trace length - to 
			int low = 0;
			int val = 0;
			int cnt = 0;
			int min = int.MaxValue;
			int max = int.MinValue;
			int setVal = 0;
			// Averages MINIMUM_TRACE_LENGTH very low samples starting at half of (offset − 10),
			// e.g. offset 236 reads indexes 113 to 122.
			if (mbVeryLowOK)
			{
				for (int i = 0, idx = (mnOffsetPoint - minTraceLen) >> 1; i < minTraceLen; i++)
				{
					setVal = mVeryLowDataPoints[idx];
					if(setVal < min) min = setVal;
					if(setVal > max) max = setVal;

					low += mVeryLowDataPoints[idx];
					cnt++;
					idx++;
				}
				low /= minTraceLen;
			}

			// Default offset is 0
			mnLowOffset = 0;
			// Example: low 18000 and high 6000 at the offset point give 12000, so high samples
			// plus 12000 meet the low level there.
			mnHighOffset = mnLowOffset + mLowDataPoints[mnOffsetPoint] - mHighDataPoints[mnOffsetPoint];
			// Average very low level minus the low value at the offset point; 0 minus the low
			// value when very low is unusable.
			mnVeryLowOffset = mnLowOffset + low - mLowDataPoints[mnOffsetPoint];

			if (mnLogLevel > 0)
			{
				mLogger.WriteLine("FindOffsets - determining Offset values based on the following DB values:", mnTabLevel++);
				mLogger.WriteLine("Resetting Offset point to  First Stitch Point: " + useFirstStitchPoint.ToString(), mnTabLevel);
				mLogger.WriteLine("Offset Point = End of Saturation Location + Pulse Width in Points Adjusted", mnTabLevel);
				mLogger.WriteLine(mnOffsetPoint.ToString() + " = " + mtdEOS.Points.ToString() + " + " + mnPulseWidthInPtsAdjusted.ToString(), mnTabLevel);
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Old Offset Point:      " + PointStr(oldOffsetPt), mnTabLevel);
				mLogger.WriteLine("Offset Point:          " + PointStr(mnOffsetPoint), mnTabLevel);
				mLogger.WriteLine("First Stitch Point:    " + PointStr(mtdFirstStitchPoint.Points), mnTabLevel);
				mLogger.WriteLine("Old Offset Location:   " + LocStr(oldOffsetPt), mnTabLevel);
				mLogger.WriteLine("Offset Location:       " + LocStr(mnOffsetPoint), mnTabLevel);
				mLogger.WriteLine("First Stitch Location: " + LocStr(mtdFirstStitchPoint.Points), mnTabLevel);
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Old Low:               " + DbStr(oldLow), mnTabLevel);
				mLogger.WriteLine("Low:                   " + DbStr(mLowDataPoints[mnOffsetPoint]), mnTabLevel);
				mLogger.WriteLine("Old Very Low:          " + (mbVeryLowOK ? DbStr(oldVeryLow) : "N/A"), mnTabLevel);
				mLogger.WriteLine("Very Low:              " + (mbVeryLowOK ? DbStr(mVeryLowDataPoints[mnOffsetPoint]) : "N/A"), mnTabLevel);
				mLogger.WriteLine("Old High:              " + DbStr(oldHigh), mnTabLevel);
				mLogger.WriteLine("High:                  " + DbStr(mHighDataPoints[mnOffsetPoint]), mnTabLevel);
				mLogger.WriteLine("Old Very Low Offset:   " + (mbVeryLowOK ? DbStr(oldVeryLowOffset) : "N/A"), mnTabLevel);
				mLogger.WriteLine("Very Low Offset:       " + (mbVeryLowOK ? DbStr(mnVeryLowOffset) : "N/A"), mnTabLevel);

				mLogger.WriteLine("Very Low Offset File:  " + DbStr(gsDeltas.GetDelta(1, 2)), mnTabLevel);
				mLogger.WriteLine("Old High Offset:       " + DbStr(oldHighOffset), mnTabLevel);
				mLogger.WriteLine("High Offset:           " + DbStr(mnHighOffset), mnTabLevel);
				mLogger.WriteLine("High Offset from File: " + DbStr(gsDeltas.GetDelta(2, 4)), mnTabLevel);
				mLogger.WriteLine("Done FindOffsets determining offset values", --mnTabLevel);
			}

		}

		/// <summary>
		/// Offsets are remeasured first when the first stitch point moved, then low data fills [0,
		/// FSP) and offset high data fills [FSP, end).
		/// </summary>
		private void StitchFSP()
		{
			if(Logging)
			{
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("StitchFSP", mnTabLevel++);
			}

			ResetOffsets();
			StitchLowGainPoints(0, mtdFirstStitchPoint.Points);
			StitchHighGainPoints(mtdFirstStitchPoint.Points, mStitchedPoints.Length);

			if(Logging)
			{
				mLogger.WriteLine("Done StitchFSP", --mnTabLevel);
			}
		}

		/// <summary>
		/// Stitches the gained, low data to the first stitch point
		/// </summary>
		private void StitchLowGainPoints(int startIdx, int endIdx)
		{
			if(mnLogLevel > 0)
			{
				string sTabLn = "StitchLowGainPoints - Adding to stitched data";
				mLogger.WriteLine("", 0);
				mLogger.WriteLine(sTabLn, mnTabLevel++);
				WriteStitchInfo(true, startIdx, endIdx);
			}

			for (int i = 0; i < mtdFirstStitchPoint.Points; i++)
			{
				mStitchedPoints[i]	= (ushort)(mLowDataPoints[i] + mnLowOffset);
			}

			if(mnLogLevel > 0)
			{
				mLogger.WriteLine("StitchLowGainPoints - Adding to stitched data", --mnTabLevel);
			}
		}

		/// <summary>
		/// Stitches the gained, high data to the first stitch point
		/// </summary>
		private void StitchHighGainPoints(int startIdx, int endIdx)
		{
			if(mnLogLevel > 0)
			{
				string sTabLn = "StitchHighGainPoints - Offsetting High To Low";
				mLogger.WriteLine("", 0);
				mLogger.WriteLine(sTabLn, mnTabLevel++);
				WriteStitchInfo(true, startIdx, endIdx);
			}

			for (int i = startIdx; i < endIdx; i++)
			{
				if(mHighDataPoints[i] + mnHighOffset > 55000)
				{
					mStitchedPoints[i] = 55000;
				}
				else
				{
					mStitchedPoints[i]	= (ushort)(mHighDataPoints[i] + mnHighOffset);
				}
			}

			if(mnLogLevel > 0)
			{
				mLogger.WriteLine("Done StitchHighGainPoints - Offsetting High To Low", --mnTabLevel);
			}
		}

		/// <summary>
		/// Decides whether very low data replaces the start of the stitched data, using the same
		/// four conditions Stitch checked. If not, it only refreshes the minimum fields for the
		/// range. If so, startDist moves to the start of the last event before the first stitch
		/// point, the choice is rechecked, low data is copied up to the low trace's cross point,
		/// and then [startDist, endDist) is overwritten with the very low offset values.
		/// </summary>
		private bool StitchVeryLowGainPoints(ref TraceDistance startDist, ref TraceDistance endDist)
		{
			mbUseVeryLowData = mbVeryLowOK 
							&& (mnVeryLowOffset != 0)
							&& (mtdFirstStitchPoint.Points > 1)
							&& (mnVeryLowOffset < MAXIMUM_VERY_LOW_OFFSET);

			if( mnLogLevel > 0)
			{
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Stitching Very Low to current stitched data: " + mbUseVeryLowData.ToString(), mnTabLevel++);
			}

			int curData = mbVeryLowOK ? mVeryLowDataPoints[0] - mnVeryLowOffset : 0;
			int stitchData = mStitchedPoints[0];
			bool CrossedLow = false;

			// If we're not below the noise threshold, skip min values
			if (!mbUseVeryLowData)
			{
				FindMinDataValues(startDist.Points, endDist.Points);
			}
			else
			{
				// Get the lowest data value up until the first stitch point
				bool bBeyondFirstStitchPt = false;
				int evtStart = 0;
				// Example: events at 50, 120 and 300 with a first stitch point of 236 leave
				// startDist at 120.
				for (int i = 0, iSize = mLowGainTrace.Events.Count; i < iSize; i++)
				{
					evtStart = mLowGainTrace.Events[i].Location.Points;
					if (evtStart >= mtdFirstStitchPoint.Points)
					{
						bBeyondFirstStitchPt = true;
						break;
					}
					startDist.Points = evtStart;
				}
				// If we're still before the first stitch point, re-check, but quit if too high
				mbUseVeryLowData = FindMinDataValues(startDist.Points, endDist.Points);
				if (!mbUseVeryLowData)
				{
					// When the recheck fails, the start goes back to the beginning of the trace.
					startDist.Points = 0;
				}

				if (mnLogLevel > 0)
				{
					if (bBeyondFirstStitchPt)
					{
						mLogger.WriteLine("Adjusted start point to skip over potential events - new Start: ", mnTabLevel);
						WriteStartEnd(mnTabLevel, startDist, endDist);
						mLogger.WriteLine("", 0);
						mLogger.WriteLine("Rechecked use of Very Low Data - use Very Low: " + mbUseVeryLowData.ToString(), mnTabLevel);
					}

					if (!mbUseVeryLowData)
					{
						mLogger.WriteLine("Not using Very Low data", mnTabLevel);
					}
					else
					{
						WriteStitchInfo(false, startDist.Points, mtdFirstStitchPoint.Points);
					}

				}

				if (mbUseVeryLowData)
				{
					TraceDistance tdFirstPoint = new TraceDistance(mtdFirstStitchPoint.Trace);
					mtdFirstStitchPoint.CopyTo(tdFirstPoint);

					CrossedLow = (mnMinVeryLowOffset - mnMinLow) > 0;
					StitchReflectivePoints(startDist,
											ref tdFirstPoint,
											true,
											CrossedLow,
											mMinVeryLowOffsetIdx);
					// This overwrites the whole [start, end) range, including what
					// StitchReflectivePoints just wrote.
					for (int i = startDist.Points; i < endDist.Points; i++)
					{
						curData = mVeryLowOffsetPoints[i];
						stitchData = mStitchedPoints[i];
						mStitchedPoints[i] = (ushort)curData;
					}
				}
			}
			if( mnLogLevel > 0)
			{
				mLogger.WriteLine("Done Stitching Very Low to current Stitched Data: " + mbUseVeryLowData.ToString(), --mnTabLevel);
			}
			return mbUseVeryLowData;
		}

		/// <summary>
		/// Finds the cross point, the index after the steepest rise between adjacent samples in
		/// [startPt, endPt) of the very low or low trace, moves endPt to it, and copies raw
		/// reference data (low when useLow, else very low) without any offset into the stitched
		/// buffer from startPt up to that point. Because endPt.Points is set on the passed object,
		/// callers that share that object see the change. Returns true when the cross point equals
		/// the original end.
		/// </summary>
		private bool StitchReflectivePoints(TraceDistance startPt,
											ref TraceDistance endPt,
											bool useLow,
											bool crossLow,
											int minNumberOfVals)
		{
			bool result = true;
			// Start by filtering until the data crosses the same stitch point
			TraceDistance td = FindCrossPoint(startPt,
										endPt,
										mbUseVeryLowData ? mVeryLowGainTrace : mLowGainTrace);

			bool crossExceedsEndPt = endPt.Points != td.Points;
			endPt.Points = td.Points;
			ushort[] referenceData = useLow ? mLowDataPoints : mVeryLowDataPoints;

			if(result)
			{
				for (int i = startPt.Points, iSize = endPt.Points; i < iSize; i++)
				{
					mStitchedPoints[i]= referenceData[i];
				}
			}
			return !crossExceedsEndPt;
		}

		/// <summary>
		/// Checks whether the stitching should continue with the current event
		/// </summary>
		/// <param name="curEvent">The current event being considered</param>
		/// <param name="eventNum">The current Event number</param>
		/// <param name="eventCnt">The total number of events for this trace</param>
		private bool CheckReflEvent(CEvent curEvent, int eventNum, int eventCnt)
		{
			bool IsEnd				= curEvent.Type == EventTypes.End;
			bool IsSaturated		= mnMinHigh > mnSaturationLevelAdj;
			bool IsBelowNoiseFloor	= mnMinLow > MAX_NOISE_FLOOR_GAIN2;
			bool bUseLow			= IsSaturated;

			if (Logging)
			{
				mLogger.WriteLine("", 1);
				mLogger.WriteLine("Event Number " + eventNum.ToString() + " of " + eventCnt.ToString(), ++mnTabLevel);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Stitching: " + bUseLow.ToString(), mnTabLevel - 1);
				mLogger.WriteLine("High Data is not saturated: " + IsSaturated, ++mnTabLevel);
				mLogger.WriteLine("N/A It's an End Event:          " + IsEnd.ToString(), mnTabLevel);
				mLogger.WriteLine("N/A Event is in the noise:      " + IsBelowNoiseFloor.ToString(), mnTabLevel);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Saturation Level Minimum dB:             " + DbStr(mnSaturationLevelMin), mnTabLevel);
				mLogger.WriteLine("Saturation Level Maximum dB:             " + DbStr(mnSaturationLevelMax), mnTabLevel);
				mLogger.WriteLine("Minimum High Data dB:                    " + DbStr(mnMinHigh), mnTabLevel);
				mLogger.WriteLine("Tolerance Adjusted Minimum High Data dB: " + DbStr(mnMinHigh - SATURATION_LEVEL_TOLERANCE), mnTabLevel);
				mLogger.WriteLine("Current tolerance value:                 " + DbStr(SATURATION_LEVEL_TOLERANCE), mnTabLevel);
				mLogger.WriteLine("Max Noise Floor:                         " + DbStr(MAX_NOISE_FLOOR_GAIN2), mnTabLevel);
				mLogger.WriteLine("Minimum Low Gain dB:                     " + DbStr(mnMinLow), mnTabLevel);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Currently quitting on End:                     " + false.ToString(), mnTabLevel - 2);
				mLogger.WriteLine("Currently quitting when Below Saturation:      " + true.ToString(), mnTabLevel - 2);
				mLogger.WriteLine("Currently quitting when above Max Noise Floor: " + false.ToString(), mnTabLevel - 2);


				if (eventNum >= eventCnt)
				{
					mLogger.WriteLine("Quit Stitching Event Number: " + eventNum.ToString(), mnTabLevel - 2);
				}
			}
			return bUseLow;
		}

		/// <summary>
		/// When ProcessEvents moved the first stitch point, e.g. to an event start at 220 while the
		/// offset point is 236, the offsets are remeasured at 220 so low and high data meet where
		/// they are joined.
		/// </summary>
		private void ResetOffsets()
		{
			bool bOffsetHasChanged = mnOffsetPoint != mtdFirstStitchPoint.Points;

			// If the offset changed, recalc
			if (bOffsetHasChanged)
			{
				if(Logging)
				{
					mLogger.WriteLine("ResetOffsets to First Stitch Point and restitching High to Low.", mnTabLevel++);
				}

				FindOffsets(mgsDeltas, bOffsetHasChanged);

				if(mnLogLevel > 0)
				{
					mLogger.WriteLine("Done ResetOffsets to First Stitch Point and restitching High to Low.", --mnTabLevel);
				}
			}
		}

		/// <summary>
		/// Function required to process a series of events, using the first good event for the FSP.
		/// </summary>
		private void ProcessEvents()
		{
			if (Logging)
			{
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("ProcessEvents", mnTabLevel);
				mLogger.WriteLine("Searching for First Stitch Point..", ++mnTabLevel);
			}
			int evtCnt = mLowGainTrace.Events.Count;
			if(evtCnt > 0)
			{
				int startPt	= mnOffsetPoint;

				for (int i = 0; i < evtCnt; i++)
				{
					if (mbFirstStitchPt) break;
					CEvent curEvent = mLowGainTrace.Events[i];
					int evtStart = curEvent.Location.Points;
					int evtEnd = curEvent.EndLocation.Points;

					if (Logging)
					{
						if (i > 0)
						{
							mLogger.WriteLine("", 0);
						}
						mLogger.WriteLine("Considering Event number:   " + (i + 1).ToString()
							+ " of " + evtCnt.ToString(), mnTabLevel);
						WriteStartEnd(++mnTabLevel, curEvent.Location, curEvent.EndLocation, mtdFirstStitchPoint);

						if(mbFirstStitchPt)
							mLogger.WriteLine("First Stitch Point already found.", mnTabLevel);
						--mnTabLevel;
					}

					if(!mbFirstStitchPt)
					{
						FindFirstStitchPoint(i, curEvent, ref startPt);
					}

					if(Logging)
					{
						mLogger.WriteLine("Done considering " + (i+1).ToString() + " of " + evtCnt.ToString(), --mnTabLevel);
					}
				}
			}

			if(Logging)
			{
				mLogger.WriteLine("Done Searching for First Stitch Point...", mnTabLevel);
			}

			StitchFSP();

			if(Logging)
			{
				mLogger.WriteLine("Done ProcessEvents", --mnTabLevel);
			}
		}
		/// <summary>
		/// Does nothing unless a log is open; setting mnLogLevel to 0 turns logging off for the
		/// rest of the run.
		/// </summary>
		private void CloseLogger(string msg)
		{
			if(mLogger == null || mnLogLevel <= 0) return;
			mLogger.WriteLine(msg, 0);
			mLogger.WriteLine("End Stitching: " + msStatusMsg, 0);

			msStatusMsg = msStatusMsg + "\nA log file has been created:\n\t" + mLogger.Filename;
			mLogger.Close();
			mLogger	= null;
			mnLogLevel= 0;
		}
		/// <summary>
		/// For each i in [start, end) it computes a[i] − a[i+1]; the smallest difference is the
		/// steepest rise, and the index after it is returned. Example: 20000, 19950, 21000 give
		/// differences 50 and −1050, so point 2. It reads a[end], so end must be a valid index, and
		/// an empty range returns point 0.
		/// </summary>
		private TraceDistance FindCrossPoint(TraceDistance startPt, 
										TraceDistance endPt,
										CTrace curTrace)
		{
			int startVal	= startPt.Points;
			int endVal	= endPt.Points;
			int minDb		= int.MaxValue;
			int minDbPt		= 0;
			int val = 0;

			ushort[] valAry	= curTrace.GetDataPointArray();

			for (int i = startVal; i < endVal; i++)
			{
				val = valAry[i] - valAry[i+1];
				if(val < minDb)
				{
					minDb	= val;
					minDbPt	= i + 1;
				}
			}
			TraceDistance td = new TraceDistance(curTrace);
			td.Points		= minDbPt;

			if(Logging)
			{
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Initial End Pt:  " + PointStr(endPt), mnTabLevel);
				mLogger.WriteLine("Initial End Loc: " + LocStr(endPt), mnTabLevel);
				mLogger.WriteLine("Cross Point:     " + PointStr(td), mnTabLevel);
				mLogger.WriteLine("Cross Location:  " + LocStr(td), mnTabLevel);
			}
			return td;
		}

		/// <summary>
		/// Merges reflective events by default.
		/// </summary>
		public bool Stitch(int logLevel, GainStageDeltas gsDeltas)
		{
			return this.Stitch(logLevel, gsDeltas, true);
		}

		/// <summary>
		/// Function used to stitch together any or all of the three data types 
		/// resulting in one trace
		/// </summary>
		public bool Stitch(int logLevel, GainStageDeltas gsDeltas, bool mergeReflEvents)
		{
			msStatusMsg = "Stitching NOT completed.";
			mnStitchCnt++;

			try
			{
				CheckTraceValidity();
			}
			catch
			{
				throw;
			}

			try
			{
				if (LOG_STITCHING)
				{
					// The static switch overrides the caller's level for every instance.
					logLevel = 2;
				}
				mnLogLevel = logLevel;
				mnTabLevel = 0;
				mgsDeltas = gsDeltas;

				// A low gain trace ending within 10 feet stops the run with only the log closed.
				if (!SetupDataElements())
				{
					CloseLogger("Could not setup Data Elements properly!");
					return false;
				}

				// Sets the offset point to EOS plus three pulse widths, which is also the first
				// stitch point until ProcessEvents moves it.
				FindOffsets(gsDeltas, false);

				int totalEvts = mLowGainTrace.Events.Count;
				mReflEventsOrig.Capacity = totalEvts;

				ProcessEvents();

				TraceDistance startDist = new TraceDistance(mLowGainTrace);
				TraceDistance endDist = new TraceDistance(mLowGainTrace);
				startDist.DistanceUnits = DistanceUnitTypes.Feet;
				endDist.DistanceUnits = DistanceUnitTypes.Feet;

				if (Logging)
				{
					mLogger.WriteLine("", 0);
					mLogger.WriteLine("NOT finalizing first stitch point", mnTabLevel);
				}

				/********************* BEGIN STITCHING *********************/

				if( mnLogLevel > 0)
				{
					mLogger.WriteLine("", 0);
					mLogger.WriteLine("Stitching to First Stitch Point", mnTabLevel++);
					mbUseVeryLowData = false;
				}

				// StitchVeryLowGainPoints recomputes this same value as its first step.
				mbUseVeryLowData= mbVeryLowOK 
								&& (mnVeryLowOffset != 0)
								&& (mtdFirstStitchPoint.Points > 1)
								&& (mnVeryLowOffset < MAXIMUM_VERY_LOW_OFFSET);

				// The very low stage covers the range from the trace start to the first stitch
				// point.
				startDist.Points = 0;
				endDist.Points = mtdFirstStitchPoint.Points;

				int curData		= mbVeryLowOK ? mVeryLowDataPoints[0] - mnVeryLowOffset : 0;
				int stitchData  = mStitchedPoints[0];
				bool CrossedLow = false;

				StitchVeryLowGainPoints( ref startDist, ref endDist);

				// CopyTo takes the low gain trace's properties; the stitched data is set again at
				// the end of the run.
				mCombinedTrace = new CTrace();
				mCombinedTrace.SetDataPointArray(mStitchedPoints);
				mLowGainTrace.CopyTo(mCombinedTrace);

				if( mnLogLevel > 0)
				{
					mLogger.WriteLine("Done Stitching to First Stitch Point.", --mnTabLevel);
					mLogger.WriteLine("", 1);
					mLogger.WriteLine("Final Stitch Point Values: ", mnTabLevel++);
					WriteStartEnd(mnTabLevel, startDist, mtdFirstStitchPoint, endDist);
					mLogger.WriteLine("", 0);

					int fspPt= mtdFirstStitchPoint.Points;
					string actual = "Actual";
					string initial = "Initial";
					actual = actual.PadLeft(13);
					initial = initial.PadLeft(13);
					mLogger.WriteLine("First Stitch Point dB values", mnTabLevel++);
					mLogger.WriteLine("                    " + initial + actual, mnTabLevel);
					mLogger.WriteLine("Very Low Offset dB: " + (mbVeryLowOK ? DbStr(mVeryLowOffsetPoints[fspPt]) : "N/A"), mnTabLevel);
					mLogger.WriteLine("Very Low dB:        " + (mbVeryLowOK ? DbStr(mVeryLowDataPoints[fspPt]) : "N/A"), mnTabLevel);
					mLogger.WriteLine("Low dB:             " + DbStr(mLowDataPoints[fspPt]), mnTabLevel);
					mLogger.WriteLine("High dB:            " + DbStr(mHighDataPoints[fspPt]), mnTabLevel);
					mLogger.WriteLine("Stitched dB:        " + DbStr(mStitchedPoints[fspPt]), --mnTabLevel);
					mLogger.WriteLine("", 0);
					mLogger.WriteLine("Saturation Level Minimum:     " + DbStr(mnSaturationLevelMin), mnTabLevel);
					mLogger.WriteLine("Saturation Level Maximum:     " + DbStr(mnSaturationLevelMax), mnTabLevel);
					mLogger.WriteLine("Saturation Level High Offset: " + DbStr(mnSaturationLevelMin + mnHighOffset), mnTabLevel);
					mLogger.WriteLine("", 0);
					mLogger.WriteLine("Stitching Point dB Values: ", mnTabLevel++);
					mLogger.WriteLine("High Gain:     " + DbStr(mnHighOffset), mnTabLevel);
					mLogger.WriteLine("Low Gain:      " + DbStr(mnLowOffset), mnTabLevel);
					mLogger.WriteLine("Very Low Gain: " + (mbVeryLowOK ? DbStr(mnVeryLowOffset) : "N/A"), --mnTabLevel);
					mLogger.WriteLine("Done Final Stitch Point Values", --mnTabLevel);
				}

				/********************* END STITCHING TO FIRST STITCH POINT ******************************/

				// Stitch reflective splice points to either Low or to Very low (depending on which one
				// has the lowest points)

				FilterReflectiveEvents(mLowGainTrace.Events);
				// Only the events FilterReflectiveEvents kept are walked, and mReflEvents has the
				// same count.
				int evtCnt = mReflEventsOrig.Count;
				// The first kept event is stitched from the first stitch point onward; later
				// events from their own start.
				int nStart = mtdFirstStitchPoint.Points;
				int nEnd = 0;

				for (int i = 0; i < evtCnt; i++)
				{
					CEvent curEvent = mReflEventsOrig[i];
					if (i != 0)
					{
						nStart = mReflEventsOrig[i].Location.Points;
					}
					nEnd = mReflEventsOrig[i].EndLocation.Points;
					// Refreshes the minimum fields for this event's span, which the log below
					// prints.
					mbUseVeryLowData = FindMinDataValues(nStart, nEnd);

					if (mnLogLevel > 0)
					{
						FindMaxDataValues(nStart, nEnd);
						mLogger.WriteLine("", 0);
						if (i == 0)
						{
							mLogger.WriteLine("Stitching remaining reflective events.", mnTabLevel++);
						}
						if(i > 0)
						{
							mLogger.WriteLine("Done Stitching Event Number: " + i.ToString(), --mnTabLevel);
							mLogger.WriteLine("", 0);
						}
						mLogger.WriteLine("Stitching Event number: " + (i + 1).ToString() + " of " + evtCnt.ToString(), mnTabLevel++);

						if (mbUseVeryLowData)
						{
							mLogger.WriteLine("Stitching " + (mbUseVeryLowData ? "Very " : "") + "Low Data points", mnTabLevel);
							mLogger.WriteLine("Minimum Very Low Offset Adjusted: " + (mbVeryLowOK ? DbStr(mnMinVeryLowOffsetAdj) : "N/A"), mnTabLevel);
							mLogger.WriteLine("Minimum Low Point:                " + DbStr(mnMinLow), mnTabLevel);
						}
						else
						{
							mLogger.WriteLine("Stitching Low or current HighLow offset data points.", mnTabLevel);
						}
						mLogger.WriteLine("Gain Stitch Points: " + nStart.ToString() + " to " + nEnd.ToString(), mnTabLevel);
						WriteStartEnd(++mnTabLevel, curEvent.Location, curEvent.EndLocation);
						mLogger.WriteLine("", 1);
						mLogger.WriteLine("Saturation Level Minimum dB:   " + DbStr(mnSaturationLevelMin), --mnTabLevel);
						mLogger.WriteLine("Saturation Level Maximum dB:   " + DbStr(mnSaturationLevelMax), mnTabLevel);
						WriteMinMaxdB(mnTabLevel);
					}

					// With merging, each event gets MergeEvent; otherwise low data is copied up to
					// cross points and the later events are chained below.
					if (mergeReflEvents)
					{
						MergeEvent(curEvent);
					}
					else
					{
						startDist.Points = nStart;
						endDist.Points = nEnd;
						curData = mbUseVeryLowData ? mVeryLowOffsetPoints[nStart] : mLowDataPoints[nStart];
						stitchData = mStitchedPoints[nStart];
						// Whether the source data is above the current stitched value at the
						// start; it is logged and passed along.
						CrossedLow = (curData - stitchData) > 0;

						if (mnLogLevel > 0)
						{
							mLogger.WriteLine("", 0);
							mLogger.WriteLine("Stitching " + (mbUseVeryLowData ? "Very " : "") + "Low Data:", mnTabLevel++);
							WriteStartEnd(mnTabLevel--, startDist, endDist, "Initial", curData, stitchData, CrossedLow);
						}
						// Forced false so StitchReflectivePoints finds the cross point on the low
						// trace and copies low data.
						mbUseVeryLowData = false;
						StitchReflectivePoints(startDist,
												ref endDist,
												!mbUseVeryLowData,
												CrossedLow,
												endDist.Points);
						// Stores the endDist object itself, so later changes to endDist.Points in
						// the inner loop also show through this CrossPoint.
						mReflEvents[i].CrossPoint = endDist;
						mbUseVeryLowData = false;
						nEnd = endDist.Points;
						// One past the event end; only logged and passed along.
						int traceEndPt = curEvent.EndLocation.Points + 1;
						int endOfFileIdx = Math.Min(i + 2, evtCnt);
						// Chains from the previous cross point to each later event's end, copying
						// low data only where CheckReflEvent reports the high minimum above the
						// saturation level; the loop reruns for every outer event.
						for (int j = i+1; j < evtCnt; j++)
						{
							nStart = nEnd;
							nEnd = mReflEventsOrig[j].EndLocation.Points;
							startDist.Points = nStart;
							endDist.Points = nEnd;
							curData = mLowDataPoints[nStart];
							stitchData = mStitchedPoints[nStart];
							CrossedLow = (curData - stitchData) >= 0;
							FindMinDataValues(nStart, nEnd);
							mbUseVeryLowData = false;
							if (CheckReflEvent(mReflEventsOrig[j], j + 1, evtCnt))
							{
								bool hadNext = j + 1 < evtCnt;
								if (mnLogLevel > 0)
								{
									mLogger.WriteLine("", 1);
									mLogger.WriteLine("Stitching Next Event's " + (mbUseVeryLowData ? "Very " : "") + "Low Data until equivalent HighLow Data found:", mnTabLevel);
									mLogger.WriteLine("Current Event being checked for cross: " + (j + 1).ToString(), mnTabLevel++);
									WriteStartEnd(mnTabLevel--, startDist, endDist, "Current", curData, stitchData, CrossedLow);
									mLogger.WriteLine("Adjusted initial end location: " + hadNext.ToString(), mnTabLevel++);
									mLogger.WriteLine("Initial Event End Point:    " + PointStr(traceEndPt), mnTabLevel);
									mLogger.WriteLine("Initial Event End Location: " + LocStr(traceEndPt), mnTabLevel--);
								}
								StitchReflectivePoints(startDist,
														ref endDist,
														!mbUseVeryLowData,
														CrossedLow,
														traceEndPt);
								nEnd = endDist.Points;
								if (mnLogLevel > 0)
								{
									mLogger.WriteLine("Done Stitching Event Number: " + (i + 1).ToString(), --mnTabLevel);
								}
							}
						}
					}
				}

				// Sets the final stitched data again after CopyTo and drops the copied events.
				mCombinedTrace.SetDataPointArray(mStitchedPoints);
				mCombinedTrace.Events.Clear();
				msStatusMsg = "Stitching completed successfully.";
				--mnTabLevel;
			}
			catch (Exception ex)
			{
				// Adds a note to the status, writes the message to the run log when one is open,
				// and rethrows; finally still closes the log.
				ExceptionLogger.AddToDefLog(ex);
				msStatusMsg = msStatusMsg + "\n" + "Exception caught, see exception log for more info.\n";
				if (mLogger != null)
				{
					mLogger.WriteLine("", 0);
					mLogger.WriteLine(ex.Message, mnTabLevel);
					mLogger.WriteLine("", 0);
				}
				throw ex;
			}
			finally
			{
				CloseLogger("");
			}
			// False when setup failed, since the success text was never set.
			return (msStatusMsg.IndexOf("Stitching completed successfully.") != -1);
		}

		#endregion Stitching

		/// <summary>
		/// Added to repair a cross-point issue when the High Gain data wasn't a solid
		/// gauge. If the end of the event is identified as the cross-point by the standard
		/// algorithim, find the exact stitch point of where the high gain gain data will be
		/// stitched the the low gain data.
		/// </summary>
		public TraceDistance GetCrossPoint(CEvent curEvent, CTrace trace)
		{
			ushort arraySize = (ushort)mHighDataPoints.Length;
			ushort[] high = new ushort[arraySize];
			ushort offset = (ushort)mnHighOffset;
			for (ushort i = 0; i < arraySize; i++)
			{
				high[i] = (ushort)(mHighDataPoints[i] + offset);
			}

			TraceDistance crossEvtEnd = FindCrossPoint(curEvent.Location,
													curEvent.EndLocation,
													trace);
			bool crossedAtEvtEnd = curEvent.EndLocation.Points == crossEvtEnd.Points;
			if(!crossedAtEvtEnd)
			{
				return crossEvtEnd;
			}
			return curEvent.EndLocation;
		}

		/// <summary>
		/// Handles the case where the previous and current events were not properly handled.
		/// 
		/// 1) Offset the High Gain Data
		/// 2) Calc new slope for remaining event points
		/// 
		/// The idea is to reduce the size of the step function for the event stitch lines
		/// </summary>
		public bool MergeEvent(CEvent mergeEvent)
		{
			int evtStart = mergeEvent.Location.Points;
			int evtEnd = mergeEvent.EndLocation.Points;

			mbUseVeryLowData = FindMinDataValues(evtStart, evtEnd);
			// Compares the relevant minimum against the high minimum shifted by the high offset;
			// it is logged and passed along.
			bool CrossedLow = (mbUseVeryLowData ? mnMinVeryLowOffset : mnMinLow) < mnMinHigh + mnHighOffset;

			if (Logging)
			{
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("MergeEvent - Merging " + (mbUseVeryLowData ? "Very " : "") + "Low Data:", mnTabLevel++);

				mLogger.WriteLine("", 0);
				WriteStartEnd(mnTabLevel, mergeEvent.Location, mergeEvent.EndLocation,
								"Initial", mnMinLow, mnMinHigh + mnHighOffset, CrossedLow);
			}
			mbUseVeryLowData = false;
			// mbUseVeryLowData was just set to false, so the base trace here is the low gain
			// trace.
			CTrace baseTrace = mbUseVeryLowData ? mVeryLowGainTrace : mLowGainTrace;
			TraceDistance eventEnd = new TraceDistance(mLowGainTrace);
			
			// We need a new copy since we will use as a memory-value, and not a reference variable.
			// We don't want to override the existing event just because this scope is over. If this
			// is not done for Events that are not reflective, the events will appear "flipped and turn-around"
			// in the affected locations
			mergeEvent.EndLocation.CopyTo(eventEnd);
			int startIdxForCross = Math.Max(mMinLowIdx, mMinHighIdx);
			// Starting the cross search at the event start; the later of the low and high minimum
			// indexes is passed only as the last argument.
			bool ok = StitchReflectivePoints(mergeEvent.Location, 
											ref eventEnd,
											!mbUseVeryLowData,
											CrossedLow,
											startIdxForCross);
			if(ok)
			{
				--mnTabLevel;
				return true;
			}

			StitchEvent stitchEvt = new StitchEvent(mLowGainTrace);

			// used copies of crossed values since they get crusted on the first pass if referenced directly
			stitchEvt.CrossPoint = eventEnd;

			stitchEvt.StitchStart = new TraceDistance(baseTrace);
			stitchEvt.StitchEnd = new TraceDistance(baseTrace);
			// Example: cross point 400 gives a region from 390 to 470.
			stitchEvt.StitchStart.Points = stitchEvt.CrossPoint.Points - mnStitchOffsetLeft;
			stitchEvt.StitchEnd.Points = stitchEvt.StitchStart.Points + mnStitchOffsetRight;

			// Sum 10 + 9 + … + 1 = 55, the number of base-slope steps per point across the
			// sections.
			int ptOffsetSum = 0;
			for (int i = mnStitchRegions; i > 0; i--)
			{
				ptOffsetSum += i;
			}

			int regionStartIdx = stitchEvt.StitchStart.Points;
			int regionEndIdx = stitchEvt.StitchEnd.Points;
			// The blend starts from the low gain value and aims for the stitched value already at
			// the region end.
			int regionStartDataStitched = mLowDataPoints[regionStartIdx];
			int regionEndDataStitched = mStitchedPoints[regionEndIdx];
			int regionStartDataLow = mLowDataPoints[regionStartIdx];

			mtdCrossPoints.Capacity = mnStitchRegions;
			int startPt = regionStartIdx;
			int endPt = regionStartIdx;
			int syVal = regionStartDataStitched;
			mtdCrossPoints.Clear();
			// Base slope per step, e.g. start 20000 and end 24400 give 4400 / (55 × 8 = 440) = 10;
			// as an absolute value the running value only rises.
			float m = Math.Abs((float)(regionEndDataStitched - regionStartDataStitched) / (ptOffsetSum * mnStitchPtsPerSect));

			if (Logging)
			{
				mLogger.WriteLine("Slope:           " + m.ToString(), mnTabLevel);
				mLogger.WriteLine("Consecutive Sum: " + PointStr(ptOffsetSum), mnTabLevel);
				mLogger.WriteLine("Points Per sect: " + PointStr(mnStitchPtsPerSect), mnTabLevel);
				mLogger.WriteLine("Sections:        " + PointStr(mnStitchRegions), mnTabLevel);
				mLogger.WriteLine("End Point yN:    " + DbStr(regionEndDataStitched), mnTabLevel);
				mLogger.WriteLine("Cross Point y0:  " + DbStr(regionStartDataStitched), mnTabLevel);
				mLogger.WriteLine("Cross Point: " + PointStr(stitchEvt.CrossPoint), mnTabLevel);
				mLogger.WriteLine("Cross Point: " + LocStr(stitchEvt.CrossPoint), mnTabLevel);
				mLogger.WriteLine("End Point:   " + PointStr(stitchEvt.StitchEnd.Points), mnTabLevel);
				mLogger.WriteLine("End Point:   " + LocStr(stitchEvt.StitchEnd.Points), mnTabLevel);
				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Modifying dB values to " + regionStartDataStitched.ToString(), mnTabLevel);
				WriteStartEnd(mnTabLevel, stitchEvt.StitchStart, stitchEvt.CrossPoint);
			}

			// Sections 10 down to 2 each add (int)(i × m) per point; with m = 10 the steps run
			// from 100 down to 20 and 72 points bring 20000 to 24320.
			for (int i = mnStitchRegions; i > 1; i--)
			{
				startPt = endPt;
				endPt += mnStitchPtsPerSect;
				int curSlope = (int)(i * m);

				if(Logging)
				{
					StitchEvent stitchPt = new StitchEvent(mLowGainTrace);
					stitchPt.Location.Points = startPt;
					stitchPt.EndLocation.Points = endPt;
					// Section bounds are recorded only for logging.
					mtdCrossPoints.Add(stitchPt);

					mLogger.WriteLine("", 0);
					mLogger.WriteLine("Stitching Section: " + i.ToString(), mnTabLevel);
					mLogger.WriteLine("Current slope:     " + DbStr(curSlope), mnTabLevel);
					mLogger.WriteLine("Start dB:          " + DbStr(mStitchedPoints[startPt]), mnTabLevel);
					mLogger.WriteLine("End dB value:      " + DbStr(mStitchedPoints[endPt]), mnTabLevel);
					mLogger.WriteLine("End - 1 dB value:  " + DbStr(mStitchedPoints[endPt-1]), mnTabLevel);
					mLogger.WriteLine("", 0);
					WriteStartEnd(mnTabLevel, stitchPt.Location, stitchPt.EndLocation);
				}

				for (int j = startPt; j < endPt; j++)
				{
					syVal += (int)(i * m);
					mStitchedPoints[j] = (ushort)syVal;
					if(Logging)
					{
						mLogger.WriteLine(j.ToString() + " Point: " + PointStr(j), mnTabLevel);
						mLogger.WriteLine("dB:    " + DbStr(syVal), mnTabLevel);
					}
				}
			}

			startPt = endPt;
			endPt += mnStitchPtsPerSect;
			regionStartDataStitched = syVal;

			// The last section closes the remaining gap in equal steps, e.g. |24400 − 24320| / 8 =
			// 10, filling points 462 to 469.
			int curSlope2 = Math.Abs((regionEndDataStitched - regionStartDataStitched) / mnStitchPtsPerSect);
			if(Logging)
			{
				StitchEvent stitchPt = new StitchEvent(mLowGainTrace);
				stitchPt.Location.Points = startPt;
				stitchPt.EndLocation.Points = endPt;
				mtdCrossPoints.Add(stitchPt);

				mLogger.WriteLine("", 0);
				mLogger.WriteLine("Stitching Section: " + 1.ToString(), mnTabLevel);
				mLogger.WriteLine("Current slope:     " + DbStr(curSlope2), mnTabLevel);
				mLogger.WriteLine("Start dB:          " + DbStr(syVal), mnTabLevel);
				mLogger.WriteLine("End dB value:      " + DbStr(mStitchedPoints[endPt]), mnTabLevel);
				mLogger.WriteLine("End - 1 dB value:  " + DbStr(mStitchedPoints[endPt-1]), mnTabLevel);
				mLogger.WriteLine("", 0);
				WriteStartEnd(mnTabLevel, stitchPt.Location, stitchPt.EndLocation);
			}

			for (int j = startPt; j < endPt; j++)
			{
				syVal += curSlope2;
				mStitchedPoints[j] = (ushort)syVal;
				if(Logging)
				{
					mLogger.WriteLine("Point: " + PointStr(j), mnTabLevel);
					mLogger.WriteLine("dB:    " + DbStr(syVal), mnTabLevel);
				}
			}

			if(Logging)
			{
				--mnTabLevel;
				mLogger.WriteLine("Done MergeEvent", mnTabLevel);
			}

			return true;
		}
		/// <summary>
		/// Event copy that carries the very low choice, the cross point and a stitch region with
		/// the data values at its bounds.
		/// </summary>
		class StitchEvent : CEvent
		{
			bool mUseVeryLow;
			TraceDistance mtdEventCross = null;
			TraceDistance mtdStitchStart = null;
			TraceDistance mtdStitchEnd = null;
			int mnStartDb = 0;
			int mnEndDb = 0;

			public StitchEvent(CTrace trace) : base(trace)
			{
			}
			/// <summary>
			/// Copies all event data from evt into the new instance after the base constructor has
			/// run.
			/// </summary>
			public StitchEvent(CTrace trace, CEvent evt) : this(trace)
			{
				evt.CopyTo(this);
			}
			public bool UseVeryLow
			{
				get { return mUseVeryLow; }
				set { mUseVeryLow = value; }
			}
			public bool IsEnd
			{
				get { return this.Type != EventTypes.End; }
			}

			public TraceDistance CrossPoint
			{
				get
				{
					return mtdEventCross;
				}
				set
				{
					mtdEventCross = value;
				}
			}
			public TraceDistance StitchStart
			{
				get
				{
					return mtdStitchStart;
				}
				// Setting a bound also reads the Trace's sample at that index, so the index must
				// be inside the trace; e.g. a start at 390 stores the sample at 390 as StartDb.
				set
				{
					mtdStitchStart = value;
					mnStartDb	= Trace.GetDataPointArray()[mtdStitchStart.Points];
				}
			}
			public TraceDistance StitchEnd
			{
				get
				{
					return mtdStitchEnd;
				}
				set
				{
					mtdStitchEnd = value;
					mnEndDb	= Trace.GetDataPointArray()[mtdStitchEnd.Points];
				}
			}
			/// <summary>
			/// Sample value captured when StitchStart was last set; 0 before that.
			/// </summary>
			public int StartDb
			{
				get
				{
					return mnStartDb;
				}
			}
			public int EndDb
			{
				get
				{
					return mnEndDb;
				}
			}
		}
	}
}
