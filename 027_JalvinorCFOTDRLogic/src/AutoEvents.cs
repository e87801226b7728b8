/*
 * Selects an event-analysis algorithm for a trace and forwards event finding, saturation search
 * and end detection to it. Link loss, link ORL and reflectance are computed here directly. Every
 * forwarding method goes through CreateAutoEvents, which reads shared static state: a
 * wavelength-to-algorithm map filled by InitAlgorithms, a current override algorithm, and a flag
 * that forces the choice by module ID. Because the chosen algorithm is written back into that
 * static state, one call can decide the algorithm used by the next. CalcLinkLossAndORL works only
 * on events already in the trace and returns false when there are none.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Thrown by FeatureCollection when an add or insert would pass its size limit.
	/// </summary>
	class MaxCountExceededException : System.ApplicationException
	{
		public MaxCountExceededException(string message) : base(message)
		{
		}
	}


	/// <summary>
	/// This is the client interface for all auto-event algorithms.
	/// </summary>
	public class AutoEvents
	{
		public const string PW_TOO_SHORT_MESSAGE = "Pulse Width is too short for range. Cannot perform Auto Analysis.\n";

		/// <summary>
		/// Algorithm used when no wavelength mapping applies; None lets the module ID decide.
		/// CreateAutoEvents overwrites this field with each choice it makes.
		/// </summary>
		private static AutoEventsAlgorithm mCurrentAlgorithm = AutoEventsAlgorithm.None;
		/// <summary>
		/// Public and static, so one map serves all traces; InitAlgorithms replaces its whole
		/// content.
		/// </summary>
		public static Dictionary<int, AutoEventsAlgorithm> mAlgorithmsByWavelength = new Dictionary<int, AutoEventsAlgorithm>();
		/// <summary>
		/// When true, the module ID decides on every call and the earlier override is restored
		/// afterwards, so the module-based choice does not carry over.
		/// </summary>
		public static bool UseModuleIDForAlgorithm = false;

		#region Properties

		public static AutoEventsAlgorithm CurrentOverrideAlgorithm
		{
			get { return mCurrentAlgorithm; }
			set { mCurrentAlgorithm = value; }
		}

		#endregion
		
		#region Helper methods

		// This method makes all the top level calls to determining which algorithm to operate on
		private static IAutoEvents CreateAutoEvents(CTrace trace, int logLevel, string logFolder)
		{
			// A mapped wavelength wins over the override and is written into the static field, so
			// it remains the override for later traces of unmapped wavelengths.
			if (mAlgorithmsByWavelength.ContainsKey((int)trace.Wavelength))
			{
				mCurrentAlgorithm = AutoEvents.mAlgorithmsByWavelength[(int)trace.Wavelength];
			}

			IAutoEvents autoEvents;
			// This copy is taken after the wavelength lookup, so the restore below keeps a mapped
			// value and drops only the module-based choice.
			AutoEventsAlgorithm currentAlgorithm = mCurrentAlgorithm;
			// Without UseModuleIDForAlgorithm, the module decides only while the override is None;
			// once it is set, later traces reuse it whatever their module. Module IDs that match
			// none of the listed strings fall back to M200AutoEvents.
			if ((mCurrentAlgorithm == AutoEventsAlgorithm.None) || AutoEvents.UseModuleIDForAlgorithm)   // we want it on all the time for the running OTDR (when we move the algorithm to the general library
			{
				if (trace.ModuleID.CompareTo("M700") == 0 || trace.ModuleID.CompareTo("M700B") == 0)
				{
					mCurrentAlgorithm = AutoEventsAlgorithm.M700AutoEvents;
				}
				else if (trace.ModuleID.CompareTo("M710") == 0 || trace.ModuleID.CompareTo("M700_20") == 0 || trace.ModuleID.CompareTo("M700_21") == 0 || trace.ModuleID.CompareTo("M700_22") == 0 || trace.ModuleID.CompareTo("M700_23") == 0 || trace.ModuleID.CompareTo("M700_25") == 0)
				{
					mCurrentAlgorithm = AutoEventsAlgorithm.M710AutoEvents;
				}
				else if (trace.ModuleID.CompareTo("M700_24") == 0)   // M200A
				{
					// For this module ID, the trace's multimode flag picks between two algorithm
					// values.
					mCurrentAlgorithm = trace.IsMultimode ? AutoEventsAlgorithm.M700_24MultimodeAutoEvents : AutoEventsAlgorithm.M700_24AutoEvents;
				}
				else
				{
					mCurrentAlgorithm = AutoEventsAlgorithm.M200AutoEvents;
				}
			}

			// Only three algorithm values have their own class here; every other value builds
			// M200AutoEvents.
			if (mCurrentAlgorithm == AutoEventsAlgorithm.M710AutoEvents)
			{
				autoEvents = new M710AutoEvents(trace, logLevel);
			}
			else if (mCurrentAlgorithm == AutoEventsAlgorithm.M700AutoEvents)
			{
				// The general algorithm class with this constructor; no class is named M700AutoEvents.
				autoEvents = new C850AutoEvents(trace, logLevel);
			}
			else if (mCurrentAlgorithm == AutoEventsAlgorithm.M700_24AutoEvents)
			{
				autoEvents = new M700_24AutoEvents(trace, logLevel);
			}
			else
			{
				autoEvents = new M200AutoEvents(trace, logLevel);
			}

			// An empty folder name keeps the algorithm's own log subfolder setting.
			if (logFolder != string.Empty)
			{
				autoEvents.LogSubFolder = logFolder;
			}

			if (AutoEvents.UseModuleIDForAlgorithm)
			{
				mCurrentAlgorithm = currentAlgorithm;
			}

			return autoEvents;
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Clears the current algorithm and maps them to wavelenths for use with the library and dll Auto Event Algorithms.
		/// </summary>
		/// <param name="algorithms"></param>
		public static void InitAlgorithms(Dictionary<int, AutoEventsAlgorithm> algorithms)
		{
			// Clearing first means a wavelength left out of the new map no longer selects an
			// algorithm.
			AutoEvents.mAlgorithmsByWavelength.Clear();
			foreach (KeyValuePair<int, AutoEventsAlgorithm> kvp in algorithms)
			{
				AutoEvents.mAlgorithmsByWavelength.Add(kvp.Key, kvp.Value);
			}
		}
		
		/// <summary>
		/// Finds trace events such as step losses, bends, and reflective events.  Calculate the pulse width
		/// </summary>
		/// <param name="trace"></param>
		/// <param name="nLogLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param>
		/// <returns></returns>
		public static int CreateEvents(CTrace trace, int nLogLevel)
		{
			// The shorter overloads all end in the four-argument form, defaulting useSlope to true
			// and the log folder to empty.
			return AutoEvents.CreateEvents(trace, nLogLevel, true);
		}

		/// <summary>
		/// Finds trace events such as step losses, bends, and reflective events.  Calculate the pulse width
		/// </summary>
		/// <param name="trace"></param>
		/// <param name="nLogLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param>
		/// <param name="logFolder">The folder containing the log file.</param>
		/// <returns></returns>
		public static int CreateEvents(CTrace trace, int nLogLevel, string logFolder)
		{
			return AutoEvents.CreateEvents(trace, nLogLevel, true, logFolder);
		}
		
		/// <summary>
		/// Finds trace events such as step losses, bends, and reflective events.  Calculate the pulse width
		/// </summary>
		/// <param name="trace">Trace to be analyzed.</param>
		/// <param name="nLogLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param>
		/// <param name="useSlope">Set to true to enable a more accurate analysis.</param>
		/// <returns></returns>
		public static int CreateEvents(CTrace trace, int nLogLevel, bool useSlope)
		{
			return AutoEvents.CreateEvents(trace, nLogLevel, useSlope, string.Empty);
		}
		
		/// <summary>
		/// Finds trace events such as step losses, bends, and reflective events.  Calculate the pulse width
		/// </summary>
		/// <param name="trace">Trace to be analyzed.</param>
		/// <param name="logLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param>
		/// <param name="useSlope">Set to true to enable a more accurate analysis.</param>
		/// <param name="logFolder">The folder containing the log file.</param>
		/// <returns></returns>
		public static int CreateEvents(CTrace trace, int logLevel, bool useSlope, string logFolder)
		{
			// A new algorithm object is built for every call, so the only state carried between
			// calls is the static algorithm choice.
			IAutoEvents autoEvents = AutoEvents.CreateAutoEvents(trace, logLevel, logFolder);
			return autoEvents.CreateEvents(useSlope);
		}

		/// <summary>
		/// Calculate the width of the reflections produced by the pulse.
		/// </summary>
		/// <param name="trace"></param>
		/// <returns></returns>
		public static int CalcPulseWidthInPoints(CTrace trace)
		{
			// Integer arithmetic with the multiplications first: PulseWidth 100, 16000 points and
			// Range.Time 64000 give 100 × 5 × 16000 / 64000 = 125 points. The division truncates.
			int nPulseWidth = (int)((long)trace.PulseWidth * 5 * trace.DataPointCount / trace.Range.Time);
			return nPulseWidth;
		}

		/// <summary>
		/// Find pulse width when saturated. If not found return 0.
		/// </summary>
		/// <param name="trace">Trace to be analyzed.</param>
		/// <returns></returns>
		public static int FindEndOfSaturation(CTrace trace)
		{
			return AutoEvents.FindEndOfSaturation(trace, 0);
		}

		/// <summary>
		/// Find pulse width when saturated. If not found return 0.
		/// </summary>
		/// <param name="trace">Trace to be analyzed.</param>
		/// <param name="nLogLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param> 
		/// <returns></returns>
		public static int FindEndOfSaturation(CTrace trace, int nLogLevel)
		{
			// The alternate-method flag is discarded.
			bool dummyBool;
			return AutoEvents.FindEndOfSaturation(trace, nLogLevel, out dummyBool);
		}

		/// <summary>
		/// Find pulse width when saturated. If not found return 0.
		/// </summary>
		/// <param name="trace">Trace to be analyzed.</param>
		/// <param name="nLogLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param>
		/// <param name="usedAltMethod">Return value. True if the the primary method didn't find the event and second method did.</param>
		/// <returns></returns>
		public static int FindEndOfSaturation(CTrace trace, int logLevel, out bool usedAltMethod)
		{
			// The algorithm is selected the same way as for event creation, with no log folder.
			IAutoEvents autoEvents = AutoEvents.CreateAutoEvents(trace, logLevel, string.Empty);
			return autoEvents.FindEndOfSaturation(out usedAltMethod);
		}

		/// <summary>
		/// Set the link start and end events and calculate link loss and link ORL.
		/// </summary>
		/// <param name="trace">Trace to be analyzed.</param>
		/// <param name="nLinkStartEvent">index of link start</param>
		/// <param name="nLinkEndEvent">index of link end</param>
		/// <returns>true = success, false = fail</returns>
		public static bool CalcLinkLossAndORL(CTrace trace, out int nLinkStartEvent, out int nLinkEndEvent)
		{
			// Both outputs start at -1, so the early failure return leaves them marked as unset.
			nLinkStartEvent = -1;
			nLinkEndEvent = -1;

			int nEventCount = trace.Events.Count;
			if (trace.DataPointCount == 0 || nEventCount <= 0)
			{
				return false;
			}

			// init link loss and link ORL
			trace.ClearEventValues();

			// Find the beginning and end of the link.
			int nIdx;
			CEvent evt;

			// Later marked events overwrite earlier ones, so the last link start and last link end
			// win. A span event ends the scan with both ends on itself, so link loss reduces to
			// that event's own loss.
			for (nIdx = 0; nIdx < nEventCount; nIdx++)
			{
				evt = trace.Events[nIdx];
				if (evt.IsLinkStart)
					nLinkStartEvent = nIdx;
				if (evt.IsLinkEnd)
					nLinkEndEvent = nIdx;
				if (evt.IsSpan)		// set both start and end to the span.
				{
					nLinkStartEvent = nIdx;
					nLinkEndEvent = nIdx;
					break;
				}
			}

			// Assume the first event is the start of the link if it is not defined
			if (nLinkStartEvent == -1)
			{
				nLinkStartEvent = 0;
			}

			// Assume the last event is the end of the link
			if (nLinkEndEvent == -1)
            {
                // if there is a recieve cable only analyze 2 event before the end
                if (trace.ReceiveCable && nEventCount >= 2)
                    nLinkEndEvent = trace.Events.Count - 2;
                else
				    nLinkEndEvent = trace.Events.Count - 1;
			}

			// Link loss is stored ×1000: a start level of 0.5, an end level of 3.2 and an end loss
			// of 0.4 give (3.2 − 0.5 + 0.4) × 1000 = 3100.
			bool bRet = true;

			// calc link loss
			trace.LinkLoss = (int)((double)(trace.Events[nLinkEndEvent].Level - trace.Events[nLinkStartEvent].Level + trace.Events[nLinkEndEvent].Loss) * 1000.0);

			// set link loss markers
			trace.LinkLossMark1.Time = trace.Events[nLinkStartEvent].Location.Time;
			trace.LinkLossMark2.Time = trace.Events[nLinkEndEvent].Location.Time;

			// if we have a valid link, then check against data points
			bRet = true;
  			int nStartLocation;
			ushort[] nDataPoints;
			ushort nStart;
			int nEnd;
			int nDataLinkLoss;
			// The data check needs more than five points before the link start; otherwise it is
			// skipped and the result stays true.
			nStartLocation = trace.Events[nLinkStartEvent].Location.Points;

			if (nStartLocation > 5)
			{
				// cache the trace data
                nDataPoints = trace.GetDataPointArray();

				// get int-level before the start of link
				nStart = nDataPoints[nStartLocation - 5];

				// get int-level that follows the end of the link
				nEnd = trace.Events[nLinkEndEvent].EndLocation.Points + 10;
				// The end sample is taken ten points past the end event's end location, clamped to
				// the last sample.
				if (nEnd >= nDataPoints.Length)
					nEnd = nDataPoints.Length-1;
					
				// calc the link loss from data
				nDataLinkLoss = nDataPoints[nEnd] - nStart;

				// cannot calculate the link loss!
				if (Math.Abs(nDataLinkLoss-trace.LinkLoss) > 500)
				{
					// The raw data difference is compared directly with LinkLoss. A gap over 500
					// makes the result false, but the ORL below is still computed and stored.
					bRet = false;
				}
			}

			// calc loss coefficient in dB per km
			double loLossCoef, lo1LossCoef;
			double linkLengthInKM;
			// A span event gives a length of zero, since start and end are the same event.
			linkLengthInKM = trace.Events[nLinkEndEvent].Location.GetInUnits(DistanceUnitTypes.Kilometers) - trace.Events[nLinkStartEvent].Location.GetInUnits(DistanceUnitTypes.Kilometers);

			// sum losses of all the events between nLinkStartEvent and nLinkEndEvent
			// Do not include nLinkEndEvent.  Also get the total of reflection pows wit a LabView
			// equavilent.
			double loSumLoss = 0.0;
			double lo1SumReflectivePows = 0.0;
			CEvent evtT;
			// Both ends are included for reflective power. Each event with negative reflectance
			// adds 10^((R − ΔLevel)/10), where ΔLevel is its level above the link start's level.
			// Reflectance −40 with ΔLevel 2 adds 10^(−4.2).
			for (int nIdxT=nLinkStartEvent; nIdxT <= nLinkEndEvent; nIdxT++)
			{
				evtT = trace.Events[nIdxT];

				if (evtT.Reflectance < 0.0)
				{
					lo1SumReflectivePows += Math.Pow( 10.0, 
						( evtT.Reflectance - ( evtT.Level - trace.Events[nLinkStartEvent].Level ) ) 
						/ 10.0 );
				}
				if (nIdxT != nLinkEndEvent)
					loSumLoss += evtT.Loss;

			}

			// The coefficients depend only on fibre mode and wavelength. Singlemode 1550 uses one
			// pair and any other singlemode wavelength the other. Multimode shares its first value
			// and picks the second by 1300 versus anything else.
			if(!trace.IsMultimode)
			{
				if(trace.Wavelength == 1550)
				{
					loLossCoef = 0.0015;
					lo1LossCoef = 0.19;
				}
				else
				{
					loLossCoef = 0.0025;
					lo1LossCoef = 0.33;
				}
			}
			else
			{
				loLossCoef = 0.01;
				if(trace.Wavelength == 1300)
					lo1LossCoef = 0.52;
				else
					lo1LossCoef = 2.72;
			}

			// Calculate the total optical return loss (linear converstion and sum)
			double loLinkLoss = 
				10.0 * Math.Log10((loLossCoef / 2.0) * (1.0 - Math.Exp(-2.0 * lo1LossCoef * linkLengthInKM / 4.34)));
			// The backscatter term is lowered by twice the summed event loss before it is
			// converted to linear power. The reflective powers are then added, and the total is
			// converted back to dB.
			double loORLinear = 
				Math.Pow( 10.0, ( loLinkLoss - 2.0 * loSumLoss ) / 10.0 );
			double loORLinearWithReflective = 
				loORLinear + lo1SumReflectivePows;
			double loORLinearWithReflectiveDB = 
				10.0 * Math.Log10( loORLinearWithReflective );
			// Positive results are negated, and only the magnitude is stored below as a ushort
			// ×1000: −32.5 gives 32500.
			if(loORLinearWithReflectiveDB > 0.0)
				loORLinearWithReflectiveDB *= -1.0;

			// Calc link ORL event return loss. v2.3.2.0 verified with LV and C# 
			trace.LinkORL = (ushort)(Math.Abs(loORLinearWithReflectiveDB) * 1000.0);

			// set link ORL markers
			trace.LinkORLMark1.Time = trace.Events[nLinkStartEvent].Location.Time;
			trace.LinkORLMark2.Time = trace.Events[nLinkEndEvent].Location.Time;

			// True unless the data check above disagreed with the event-based link loss.
			return bRet;
		}

		/// <summary>
		/// This method finds the last event in a Trace based on dropouts, low level thresholds, and saturation level thresholds.
		/// </summary>
		/// <param name="trace">Trace to find the end for.</param>
		/// <returns></returns>
		public static TraceDistance FindEnd(CTrace trace)
		{
			// Defaults are no logging, minPWiP 1, no exception thrown, and dropout cleaning off.
			return AutoEvents.FindEnd(trace, 0, 1, false, false);
		}

		/// <summary>
		/// This method finds the last event in a Trace based on dropouts, low level thresholds, and saturation level thresholds.
		/// </summary>
		/// <param name="trace">Trace to find the end for.</param>
		/// <param name="nLogLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param>
		/// <returns></returns>
		public static TraceDistance FindEnd(CTrace trace, int logLevel)
		{
			return AutoEvents.FindEnd(trace, logLevel, 1, false, false);
		}

		/// <summary>
		/// /// This method finds the last event in a Trace based on dropouts, low level thresholds, and saturation level thresholds.
		/// </summary>
		/// <param name="trace">Trace to find the end for.</param>
		/// <param name="logLevel">0 = off, 1 = verbose, >1 = compact (more performant)</param>
		/// <param name="minPWiP">Experimental: the is the slope from the falling edge.  This sets the minimum acceptable percentage of points complete in the pulse width.</param>
		/// <param name="throwExc">Determines whether to throw an exception in the event one is caught.</param>
		/// <param name="cleanDropouts"></param>
		/// <returns></returns>
		public static TraceDistance FindEnd(CTrace trace, int logLevel, int minPWiP, bool throwExc, bool cleanDropouts)
		{
			// Builds the algorithm for the trace as event creation does and forwards all options
			// unchanged.
			IAutoEvents autoEvents = AutoEvents.CreateAutoEvents(trace, logLevel, string.Empty);
			return autoEvents.FindEnd(minPWiP, throwExc, cleanDropouts);
		}

		/// <summary>
		/// Calculates the reflectance of an event from the lowest data value between its start and end.
		/// </summary>
		/// <param name="TraceData"></param>
		/// <param name="StartLocation"></param>
		/// <param name="EndLocation"></param>
		/// <param name="StartLevel"></param>
		/// <param name="BackscatterCoef"></param>
		/// <param name="PulseWidth"></param>
		/// <param name="Range"></param>
		/// <returns>Reflectance in dB, 0 when there is no reflection.</returns>
		public static double GetReflectance(int[] TraceData, Distance StartLocation, Distance EndLocation, double StartLevel, float BackscatterCoef, int PulseWidth, Distance Range)
		{
			// Starts at int.MaxValue so the first sample in range becomes the minimum. If the
			// range holds no samples, it stays there, the height goes negative and the result is
			// 0.
			int nMinLevel = int.MaxValue;
			int nTraceCount = TraceData.Length;
			// Locations map to indices as count × location / range in long arithmetic: 1000
			// points, a 10 000 000 mm range and 2 000 000 mm give index 200.
			int nEndIdx = (int)((long)nTraceCount * (long)EndLocation.RawMillimeters / Range.RawMillimeters);

			// find the peak of the reflection
			for (int idx = (int)((long)nTraceCount * (long)StartLocation.RawMillimeters / Range.RawMillimeters); idx <= nEndIdx && idx < nTraceCount; idx++)
			{
				if (TraceData[idx] < nMinLevel)
					nMinLevel = TraceData[idx];
			}

			// Samples are divided by 1000 to match StartLevel's scale. A minimum that is not below
			// the start level gives no reflection.
			double loHeight = StartLevel - nMinLevel / 1000.0;
			double loReflectance = 0.0;
			if (loHeight > 0.0)
			{
				// Example: height 5, PulseWidth 10 and BackscatterCoef 80 give 10^(5/5) − 1 = 9, ×
				// 10 = 90, 10·log10(90) ≈ 19.54, so the result is −(80 − 19.54) ≈ −60.46. The sign
				// of BackscatterCoef is ignored.
				loReflectance = -(Math.Abs(BackscatterCoef) - 10.0 * Math.Log10((Math.Pow(10.0, loHeight / 5.0) - 1.0) * PulseWidth));
			}

			return loReflectance;
		}

		#endregion
	}

}
