/*
 * Turns one trace's data points into loss and reflectance events. CreateEvents drives everything.
 * FindEnd copies the points into mTraceData and sets mnLowestData and the usable-data limit
 * mnLimitPoint, so it must run before FeatureScan. FeatureScan builds a block derivative and slope
 * arrays, lets RefFeatureScan pair rising and falling edges into reflective features, and lets
 * NonRefFeatureScan add slope steps between them. ProcessEvents then fits each feature through
 * AddEvent, using windows from SetLSALocations, and link, receive-cable and test-box handling
 * trims and relabels the event list. mnTabLevel carries log indentation across all methods, and
 * every logging block is skipped when mnLogLevel is 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Jalvinor.CF;
using Jalvinor.CF.IO;

using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// AutoEvents logic for the M700_24.
	/// </summary>
	public class M700_24AutoEvents : AutoEventsBase, IAutoEvents
	{
		#region Constants
		/// <summary>
		/// Reflectance window shared by FindFiberID and ValidateFiberIDEvents. An event counts as a
		/// test-box reflection only when its reflectance is negative and at least -57, so -40
		/// qualifies while -60 and +2 do not.
		/// </summary>
		private const double TR_REFL_THRESH = -57;					// TR Event reflectance threshold
		private const int THRESH_Offset_0850 = 1440;				// Threshold offset for 850 wavelength
		private const int THRESH_Offset_1300 = 265;					// Threshold offset for 1300 wavelength
        /// <summary>
        /// Default divisor for the feature width limit in RefFeatureScan when the trace has 16000
        /// or more points; smaller traces replace it with 80, 40 or 20.
        /// </summary>
        private const int THRESH_Offset_1310 = 160;					// Threshold offset for 1310
		private const int THRESH_Offset_1550 = 85;					// Threshold offset for 1550
		/// <summary>
		/// Used in RefFeatureScan as an array-size boundary of 4000 points, not as a signal level:
		/// traces shorter than this get the smallest width divisor and filter divisor.
		/// </summary>
		private const int THRESH_DETECT = 4000;						// Threshold detect value
		private const int THRESH_RELEASE = 400;						// Threshold release value
        /// <summary>
        /// Has two roles. ZeroRestore averages at most this many leading points, and RefFeatureScan
        /// compares the pulse width in nanoseconds against it to choose how far to extend a
        /// reflective feature's end.
        /// </summary>
        private const int THRESH_Falling = 1000;					// Falling edge threshold

		/// <summary>
		/// Derivative level for counting noise spikes in EstablishScanNoiseLimit. In RefFeatureScan
		/// it is also the largest allowed data increase from a rising edge's start to its last
		/// falling edge's start before that falling edge is dropped.
		/// </summary>
		private const int THRESHOLD_ScanNoiseLimit = 6000;			// Noise floor determination
		private const int THRESHOLD_InProbeCount = 4;				// Noise floor count
		
		private const int THRESHOLD_RefEventStartDet = -900;		// Reflective Start threshold
		private const int THRESHOLD_RefEventRel = -400;				// Reflective End threshold

		private const int THRESHOLD_NonRefEventDet = 50;			// Non-Reflective Start threshold
		private const int THRESHOLD_NonRefEventRel = 50;			// Non-Reflective End threshold

		private const int FAR_LEFT_LSA_OFFSET = 10;					// Least squares analysis pw multiplier
		private const int LEFT_LSA_LENGTH = 9;						// Least squares analysis pw multiplier
		private const int FAR_RIGHT_LSA_OFFSET = 10;				// Least squares analysis pw multiplier
		private const int RIGHT_LSA_LENGTH = 9;						// Least squares analysis pw multiplier
		#endregion Constants

        #region Constructors
		/// <summary>
		/// Instantiate a AutologicBase via AutoEvents.
		/// </summary>
		/// <param name="trace"></param>
		public M700_24AutoEvents(CTrace trace)
			: this(trace, 0)
		{}

		/// <summary>
        /// Instantiate a M700_24AutoEvents object with all collateral objects. 
        /// </summary>
        /// <param name="trace">CTrace Object</param>
		/// <param name="logLevel">Determines if logging will be performed.  
		/// 0 is no logging.  1 or higher is logging.</param>
        public M700_24AutoEvents(CTrace trace, int logLevel) 
		{
			Init(trace, logLevel);
		}
		#endregion Constructors

		#region Methods
		/// <summary>
		/// Fills OutputArray with the difference between each point and the point ndX samples
		/// earlier: Output[i] = Input[i] - Input[i - ndX], from nStartPoint + ndX up to the
		/// smallest of nEndPoint and both array lengths. Points before that range get the first
		/// difference Input[ndX] - Input[0], and points after it repeat the last computed
		/// difference, so every output element is set. Example with ndX 3 and nStartPoint 0:
		/// Output[5] = Input[5] - Input[2].
		/// </summary>
		private void BlockDerivative(int[] InputArray, int[] OutputArray, int nStartPoint, 
			int nEndPoint, int ndX)
		{
			// Calculate the derivative of the input array 

			int i;

			for (i=0; i<nStartPoint + ndX; i++)
				OutputArray[i] = InputArray[ndX] - InputArray[0];

			int nOutLength = OutputArray.Length;
			// j trails i by exactly ndX, so InputArray[j] is always the sample ndX points back.
			int j = nStartPoint;
			int nEndIndex = Math.Min(InputArray.Length, nOutLength);
			// nEndPoint is exclusive here; callers that pass the array length minus one get the
			// last element from the replication below rather than from a difference.
			nEndIndex = Math.Min(nEndIndex, nEndPoint);
			long lTemp = 0;

			for (i=nStartPoint + ndX; i<nEndIndex; i++)
			{
				lTemp = InputArray[i] - InputArray[j];
				if (lTemp > Int32.MaxValue)
					OutputArray[i] = Int32.MaxValue;
				else if (lTemp < Int32.MinValue)
					OutputArray[i] = Int32.MinValue;
				else
					OutputArray[i] = (int) lTemp;

				++j;
			}

			// Extend the end by replication
			int nTempValue = (int) lTemp;

			for ( ; i<nOutLength; i++)
				OutputArray[i] = nTempValue;
		}

		/// <summary>
		/// Finds dips below a straight baseline fitted to the first flat stretch after saturation.
		/// The derivative must stay strictly between -3 and 8 for at least one pulse width of
		/// consecutive points, and the data there is fitted with a least-squares line lowered by
		/// 500. Every run of points below that line that is wider than one pulse width and narrower
		/// than five becomes a Falling feature, widened to the surrounding positive-derivative
		/// edges. Returns an empty collection when no flat stretch is found.
		/// </summary>
		private FeatureCollection DetermineEnhancedFeatures(int[] traceData, int[] traceDx, int saturationOffsetWidth,
			int minRegionWidth)
		{
			int nTotalArrayCount = traceData.Length;

			FeatureCollection fc = new FeatureCollection();

			bool useAltMethod;
			// FindEndOfSaturation also recomputes mnPulseWidthInPoints, which the region width and
			// the feature widths below depend on.
			int saturationEndPoint = FindEndOfSaturation(out useAltMethod);
			int tmpSaturationEndPoint = saturationEndPoint;

			// The saturation end is capped at saturationOffsetWidth. With an end of 900 points and
			// a width of 250, the flat-region search starts from 250 plus the user offset.
			if (saturationEndPoint > saturationOffsetWidth)
				saturationEndPoint = saturationOffsetWidth;

			if (mnLogLevel > 0) {
				mFileLogger.WriteLine("DetermineEnhancedFeatures", mnTabLevel++);

				string str = String.Format("Original End of Saturation: {0}", PointStr(tmpSaturationEndPoint));
				mFileLogger.WriteLine(str, mnTabLevel);

				str = String.Format("saturationOffsetWidth: {0}", PointStr(saturationOffsetWidth));
				mFileLogger.WriteLine(str, mnTabLevel);

				str = String.Format("Adjusted End of Saturation: {0}", PointStr(saturationEndPoint));
				mFileLogger.WriteLine(str, mnTabLevel);
			}

			// Determine the region of flatish slope from the end of the saturation to the end of the
			// array or until the end of the region is detected.
			int width = 0;
			int point = saturationEndPoint + mTrace.UserOffset.Points;
			int minSlope = -3;
			int maxSlope = 8;

			// The flat stretch must be at least one pulse width long; this value replaces the
			// width passed in by the caller.
			minRegionWidth = mnPulseWidthInPoints;

			int regionStart = 0;
			int regionEnd = 0;
			bool regionFound = false;

			// width counts consecutive flat points. Once it reaches minRegionWidth, regionEnd
			// follows each further flat point, and the first non-flat point after that ends the
			// search, so the region is the first qualifying stretch grown to its full length. A
			// shorter run is discarded by resetting width, regionStart and regionEnd.
			for (int i=point; i<mnLimitPoint; i++)
			{
				int slope = traceDx[i];

				if (slope > minSlope && slope < maxSlope)
				{
					++width;

					if (width == 1)
						regionStart = i;

					if (width >= minRegionWidth)
					{
						regionEnd = i;
						regionFound = true;
					}
				}
				else
				{
					// This is used to stop searching once a region is found
					if (regionFound)
						break;

					width = 0;
					regionStart = 0;
					regionEnd = 0;
				}
			}

			if (mnLogLevel > 0) {
				string str = String.Format("Searched for enhanced Region from {0} ({1}) to {2} ({3})",
					PointStr(point), LocStr(point), PointStr(mnLimitPoint), LocStr(mnLimitPoint));
				mFileLogger.WriteLine(str, mnTabLevel);

				str = String.Format("Found {0} data points with at least {1} ({2}) consecutive points",
					width, PointStr(minRegionWidth), LocStr(minRegionWidth));
				mFileLogger.WriteLine(str, mnTabLevel);
			}

			// No region was found, so return the empty FeatureCollection
			if (width < minRegionWidth)
			{
				if (mnLogLevel > 0)
					mFileLogger.WriteLine("Done DetermineEnhancedFeatures - no features found, insufficient region", 
						mnTabLevel--);
				
				return fc;
			}

			// Create a least-squares line representing the flattish region
			float fSlope = 0.0f;
			float fYInt = 0.0f;
			int[] nYArray = new int[nTotalArrayCount];
			Feature feat = null;

			int featureStart = 0;
			int featureEnd = 0;

			// Fits only the indices from regionStart to regionEnd, giving fSlope per point and
			// fYInt at index 0, so the line can be evaluated over the whole array.
			MathEx.LeastSquaresFit(traceData, regionStart, regionEnd, ref fSlope, ref fYInt);

			// Shifting the line down 500 units to be used for feature scanning
			for (int i=0; i<nTotalArrayCount; i++)
				nYArray[i] = (int) (fYInt + (fSlope * i) - 500);

			// Scan the data looking for large negative slopes
			if (mnLogLevel > 0) {

				string str = String.Format("Searching for enhanced features from {0} ({1}) to {2} ({3})",
					PointStr(saturationOffsetWidth), LocStr(saturationOffsetWidth), PointStr(mnLimitPoint), LocStr(mnLimitPoint));
				mFileLogger.WriteLine(str, mnTabLevel++);

				str = String.Format("fYInt ({0}) + (fSlope ({1}) * i) - fOffset ({2})", fYInt.ToString("#.##"),
					fSlope.ToString("#.##"), 500);
				mFileLogger.WriteLine(str, mnTabLevel);
			}

			// The dip scan starts at saturationOffsetWidth, not at the flat region, so dips
			// between the capped saturation end and the flat region are still examined.
			for (int i=saturationOffsetWidth; i<mnLimitPoint; i++)
			{
				if (traceData[i] < nYArray[i])
				{
					featureStart = i;

					while (++i < mnLimitPoint && traceData[i] < nYArray[i]);

					featureEnd = i;

					int regionWidth = featureEnd - featureStart;

					// determined to be a real feature
					if (regionWidth > mnPulseWidthInPoints && regionWidth < mnPulseWidthInPointsX5)
					{
						while (--i > 0 && traceDx[i] > 0);	// back up to before sharp rising edge

						feat = new Feature();
						feat.Start = feat.Location = i;
						i = featureEnd;

						while (++i < mnLimitPoint && traceDx[i] > 0); // continue until sharp falling edge

						feat.End = feat.EndLocation = i;
						feat.FeatureType = FeatureTypes.Falling;
							
						// Add throws MaxCountExceededException when the collection is full; the
						// feature is then dropped and scanning continues.
						try {
							fc.Add(feat);

							if (mnLogLevel > 0)
								FeatureToFileLogger(feat);
						}
						catch (MaxCountExceededException) {
						}
					}
				}
			}

			if (mnLogLevel > 0) {
				// The two decrements undo the two indent increments made by the logging above; the
				// early return undoes its single increment itself.
				mFileLogger.WriteLine("Done DetermineEnhancedFeature: " + fc.Count,
					--mnTabLevel);
				--mnTabLevel;

				// Log levels above 1 also write the trace, the derivative and the baseline arrays
				// side by side to a per-wavelength CSV.
				if (mnLogLevel > 1) {
					FileLogger logger = null;
					string fileName = String.Format("EnhancedFeatures{0}.csv", mTrace.Wavelength);
					SetupLogging(fileName, mnLogLevel, true, ref logger);

					List<KeyValuePair<string, int[]>> list = new List<KeyValuePair<string,int[]>>(15);

					list.Add(new KeyValuePair<string, int[]>("TraceData", traceData));
					list.Add(new KeyValuePair<string, int[]>("TraceDx", traceDx));
					list.Add(new KeyValuePair<string, int[]>("nYArray", nYArray));
					
					DumpPointsToLogger(list, logger);
					logger.Close();
				}
			}

			return fc;
		}

		/// <summary>
		/// Returns the index where usable data ends. The trace is differenced over max(pulse width
		/// / 4, 3) points, zero-restored, and examined in blocks of max(3 × pulse width, 20) points
		/// from nStartPoint. In a block, the fifth point past the first pulse width whose data is
		/// at or above lowLevel ends the search one point before the block's first such point. The
		/// fourth separate rise of the derivative above THRESHOLD_ScanNoiseLimit ends it through
		/// the block-end rule below. If neither occurs, the last index is returned, and the result
		/// is always clamped into the array.
		/// </summary>
		private int EstablishScanNoiseLimit(int[] TraceData, int nStartPoint, int lowLevel)
		{
			// Find the point that the trace data is somewhat flat and return
			// that location as the orginal scan noise limit.
			int i;
			int ptrIndex			= TraceData.Length - 1;                 
			int nArraySize			= TraceData.Length;		
			int[] blockDerivativeData;
			int[] traceDxUnAltered;
			
			blockDerivativeData		= new int[nArraySize];
			traceDxUnAltered		= new int[nArraySize];

            // Example: a pulse width of 20 points gives a derivative span of 5; below 12 points
            // the span is 3.
            int ndX = Math.Max(mnPulseWidthInPoints / 4, 3);
           
			BlockDerivative( TraceData, blockDerivativeData, nStartPoint, (nArraySize - 1), ndX );
			// The derivative before zero restoration is kept only for the CSV dump.
			blockDerivativeData.CopyTo(traceDxUnAltered, 0);

			ZeroRestore(blockDerivativeData, blockDerivativeData);

			if( mnLogLevel > 1 )
			{
				DumpPoints( "EstablishScanNoiseLimit.csv", "TraceData", TraceData, "TracedX", blockDerivativeData,
					"PreZeroTraceDx", traceDxUnAltered);
				DumpPoints( TraceData, "ScanNoiseData.csv", "Trace Data for scan noise limit" );
				DumpPoints( blockDerivativeData, "ScanNoiseDeriv.csv", "Block Derivative Data for scan noise limit" );
			}

			int nEndIndex = Math.Max(mnPulseWidthInPointsX3, 20);
			// Because nEndIndex is at least 20, nMaxConsec is always 4 and nMaxConsecNoLevel
			// always 5.
			int nMaxConsec = Math.Min(4, nEndIndex / 2);
			int nMaxConsecNoLevel = Math.Min(5, nEndIndex / 2);
			bool bPreviousValue;
			int nCounted;
			int nFoundNoise=0;
			int nConsecNoLevel;
			int ndLevelIndex;
			
			for( i=nStartPoint; i<nArraySize; )
			{
				bPreviousValue		= false;
				nCounted			= 0;
				nConsecNoLevel		= 0;
				ndLevelIndex		= 0;

				// j limits the scan to one block, while nIndex is the absolute array index.
				for(	int j=0, nIndex=i;
						j<nEndIndex && nIndex<nArraySize;							
						j++,nIndex++ )
				{														
					// nConsecNoLevel is not reset on points below lowLevel, so it counts all
					// qualifying points in the block, not only adjacent ones.
					if( TraceData[nIndex] >= lowLevel && nIndex > mnPulseWidthInPoints )
					{
						if( nConsecNoLevel == 0 )
							ndLevelIndex = nIndex;
						if(++nConsecNoLevel >= nMaxConsecNoLevel)
						{
							ptrIndex = ndLevelIndex - 1;
							nCounted = 0;
							i = nArraySize;
							break;
						}
					}
					
					// bPreviousValue makes a run of points above the limit count once, so nCounted
					// counts separate spikes rather than points.
					if( blockDerivativeData[ nIndex ] > THRESHOLD_ScanNoiseLimit )
					{						
						if( bPreviousValue == false )
						{
							bPreviousValue = true;

							if (nCounted == 0)
								nFoundNoise = nIndex;
														
							if(++nCounted >= nMaxConsec )
							{
								ptrIndex = nFoundNoise - 1;
								i = nArraySize;
								break;
							}
						}
					}
					else
						bPreviousValue = false;
				}
				
				// Reached only through the spike rule, because the level rule clears nCounted.
				// ptrIndex is recomputed from i + nEndIndex and clamped to the last index. It then
				// moves to one before the lowest index, within the nEndIndex points below it,
				// whose data is at or above lowLevel.
				if( nCounted >= nMaxConsec )
				{
					ptrIndex = i + nEndIndex;
					if( ptrIndex >= nArraySize )
						ptrIndex = nArraySize - 1;
					for( i=ptrIndex; i > ptrIndex - nEndIndex && i > 0; i-- )
					{
						if( TraceData[i] >= lowLevel )
							ptrIndex = i - 1;
					}

					break;
				}
				
				// Nothing stopped the scan in this block, so it jumps to the next block; a partial
				// block at the end is still scanned.
				i += nEndIndex;
			}// END FOR
				
			if(     ptrIndex < 0		)	ptrIndex = 0;
			if(		ptrIndex >= nArraySize )	ptrIndex = (nArraySize - 1);
				
			return ptrIndex;
		}

		/// <summary>
		/// Builds the working arrays and runs the feature passes in a fixed order. The derivative
		/// (span 3) is zero-restored, and slopes come from a sliding least-squares fit when
		/// mbUseSlope is set; otherwise the raw data stands in for them. The slope array is then
		/// offset so that a reference value from its sorted copy becomes zero. RefFeatureScan runs
		/// first, CheckFeatureEnd starts after the last feature, NonRefFeatureScan adds slope
		/// steps, and overlap and start checks finish the list. nLimitPoint is passed by reference,
		/// so the caller sees any shortened limit.
		/// </summary>
		private FeatureCollection FeatureScan(int[] traceData, int nStartPoint, ref int nLimitPoint)
		{
			mnNoisePass = 0;
			
			// The fit window is one pulse width, but never shorter than MIN_LSA_WINDOW.
			int nLSAWindow = mnPulseWidthInPoints;
			if( nLSAWindow < MIN_LSA_WINDOW )
				nLSAWindow = MIN_LSA_WINDOW;

			int arraySize = traceData.Length;
		
			int[] nTraceDx          = new int[arraySize];
			int[] nTraceSlope       = new int[arraySize];					
			int[] nTraceYIntercept  = new int[arraySize];	
			int[] nTraceGOF         = new int[arraySize];

			BlockDerivative( traceData, nTraceDx, nStartPoint, nLimitPoint, 3 );
			ZeroRestore(nTraceDx, nTraceDx);

			// Slopes are computed one window past the limit so that points near the limit still
			// get a full fit; the range never passes the last index.
			int arrayEnd = Math.Min(traceData.GetUpperBound(0), nLimitPoint + nLSAWindow);

			if( mbUseSlope )
				LeastSquaresFilter( traceData, nTraceSlope, nTraceYIntercept,
					nTraceGOF, nStartPoint, arrayEnd, nLSAWindow);
			else
				traceData.CopyTo(nTraceSlope, 0);

			int[] nTraceSortSlope   = new int[nTraceSlope.Length];

			Array.Copy(nTraceSlope, nStartPoint, nTraceSortSlope, 0, arrayEnd - nStartPoint + 1);
			MathEx.QuickSort(nTraceSortSlope, 0, arrayEnd - nStartPoint);

			// The reference value sits at index (arrayEnd - nStartPoint) / 2 of the sorted buffer
			// in the original mode and at / 3 otherwise. With nStartPoint 100 and arrayEnd 4000,
			// that is index 1950 or 1300.
			int centerPosIndex = (mUseOrigAutoEvents) ? 2 : 3;
			int centerPos =  nTraceSortSlope[( arrayEnd - nStartPoint ) / centerPosIndex];

			int i;

            //Shift find the area as flat by finding the center of the sorted slope and subracting that from the actual slope.
            //This is necessary if the data have a large numbers in lots of data points.
            for (i = nStartPoint; i <= arrayEnd; ++i)
                nTraceSlope[i] -= centerPos;

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("FeatureScan started", mnTabLevel++);
				mFileLogger.WriteLine("Start Pt:  " + FormatStr(nStartPoint), mnTabLevel);
				mFileLogger.WriteLine("Limit Pt:  " + FormatStr(nLimitPoint), mnTabLevel);	
				mFileLogger.WriteLine("Start Loc: " + LocStr(nStartPoint), mnTabLevel);
				mFileLogger.WriteLine("Limit Loc: " + LocStr(nLimitPoint), mnTabLevel);	
			}

			FeatureCollection features = new FeatureCollection();

			// RefFeatureScan may shorten nLimitPoint when the feature list fills near the end or a
			// reflective tail reaches the limit; every later pass uses the updated limit.
			RefFeatureScan(features, traceData, nTraceDx, nTraceSlope, nLSAWindow, nStartPoint, 
				ref nLimitPoint);

			int scanStartPoint = nStartPoint;

			// CheckFeatureEnd starts after the last feature in the collection, or at nStartPoint
			// when none was found.
			if (features.Count > 0)
				scanStartPoint = features[features.Count - 1].EndLocation;

			CheckFeatureEnd(features, nTraceDx, nTraceSlope, scanStartPoint, nLSAWindow, ref nLimitPoint);

			if( mnLogLevel > 0 )
				mFileLogger.WriteLine("Feature Scan - Done Scanning for non Reflective end features", 
					--mnTabLevel);
			
			NonRefFeatureScan( features, nTraceDx, nTraceSlope, nLSAWindow, nStartPoint, nLimitPoint );
			
			if( mnLogLevel > 0 ) 
			{
				if( mnLogLevel > 1 ) 
				{
					DumpPoints( "AutoEventsData.csv", "Raw Data", traceData, "TraceDx",
						nTraceDx, "Slope", nTraceSlope, "Trace YInt", nTraceYIntercept,
						"Sort Slope", nTraceSortSlope, "Goodness of Fit", nTraceGOF );
				}
				mFileLogger.WriteLine("Checking for multiple events from features: " + features.Count, mnTabLevel++);
				mFileLogger.WriteLine("2PWiP pt:  " + FormatStr(mnPulseWidthInPointsX2), mnTabLevel);
				mFileLogger.WriteLine("2PWiP Loc: " + LocStr(mnPulseWidthInPointsX2), mnTabLevel);
			}

			// The overlap and start checks run last, so they see both reflective and
			// non-reflective features.
			CheckFeatureOverlap(features, traceData, nStartPoint);
			CheckFeatureStart(features, mnPulseWidthInPointsX2, mnPulseWidthInPointsX3);

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine("Done Checking for multiple events from features: " +
					features.Count, --mnTabLevel);
				mFileLogger.WriteLine("Done FeatureScan - current count: " +
					features.Count, --mnTabLevel);
			}

			return features;
		}

		/// <summary>
		/// Returns the test-box fibre number, or 0 when it cannot be determined. For Type3 and
		/// Type4 boxes, the box reflection is the nearest event before the last one with
		/// reflectance in [TR_REFL_THRESH, 0); for other types it is the second-to-last event. The
		/// distance to the last event, less FirstFiberLength - FiberInterval, is divided by
		/// FiberInterval and rounded to nearest, and any result outside 1 to FiberCount becomes 0.
		/// Example: box at 1000 m, end at 1500 m, first length 100 m, interval 50 m: (450 + 25) /
		/// 50 = 9.5, giving fibre 9.
		/// </summary>
		private int FindFiberID(CTrace trace)
		{
			int nValue = 0;

			if( trace.TR != null )
			{
				switch( trace.TR.Type )
				{
					case TRTypes.Type3:
					case TRTypes.Type4:
						if (trace.Events.Count < 2)
							break;

						int trIndex = -1;

						// First away from the end of the events
						for (int i=trace.Events.Count-2; i>=0; --i)
						{
							if (trace.Events[i].Reflectance < 0 && 
								trace.Events[i].Reflectance >= TR_REFL_THRESH)
							{
								trIndex = i;
								break;
							}
						}

						if (trIndex == -1)
							break;

						float pointsAfterTREvent = trace.Events[trace.Events.Count-1].Location.GetInUnits(
							DistanceUnitTypes.Meters) - trace.Events[trIndex].Location.GetInUnits(
							DistanceUnitTypes.Meters) - (trace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Meters)
							- trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));

						// Adding half an interval before the truncating cast rounds to the nearest
						// fibre.
						nValue = (int) ((pointsAfterTREvent + trace.TR.FiberInterval.GetInUnits(
							DistanceUnitTypes.Meters) / 2) / 
							trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));

						if (nValue <= 0 || nValue > trace.TR.FiberCount)
							nValue = 0;

						break;
					default:
						// Without a type-specific search, the second-to-last event is taken as the
						// box reflection, with the same distance formula and rounding as above.
						if( trace.Events.Count >= 2 )
						{
							pointsAfterTREvent = trace.Events[trace.Events.Count-1].Location.GetInUnits(
								DistanceUnitTypes.Meters) - trace.Events[trace.Events.Count-2].Location.GetInUnits(
								DistanceUnitTypes.Meters) - (trace.TR.FirstFiberLength.GetInUnits(DistanceUnitTypes.Meters)
								- trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));

							nValue = (int) ((pointsAfterTREvent + trace.TR.FiberInterval.GetInUnits(
								DistanceUnitTypes.Meters) / 2) / 
								trace.TR.FiberInterval.GetInUnits(DistanceUnitTypes.Meters));

							if( nValue <= 0 || nValue > trace.TR.FiberCount )
								nValue = 0;
						}
						break;
				}
			}

			return nValue;
		}

		/// <summary>
		/// For each i from StartPoint up to EndPoint (exclusive), fits a least-squares line to the
		/// points from i to i + WindowLength. It stores the slope scaled by 1000 and the intercept,
		/// each clamped to the int range. Example: a fitted slope of 0.0423 per point is stored as
		/// 42, so slopes smaller than 0.001 per point become 0. The window is at least 2.
		/// </summary>
		private void LeastSquaresFilter( int[] InputArray, 
			int[] SlopeArray, int[] YIntArray, int[] GOFArray,
			int StartPoint, int EndPoint, int WindowLength )
		{
			if( WindowLength < 2 )
				WindowLength = 2;

			float fSlope = 0.0f;
			float fYIntercept = 0.0f;
			
			for( int i=StartPoint; i < EndPoint; ++i)
			{
				MathEx.LeastSquaresFit(InputArray, i, i + WindowLength, ref fSlope, ref fYIntercept);

				SlopeArray[i] = (int) Math.Min(Int32.MaxValue, Math.Max(Int32.MinValue, fSlope * 1000.0f));
				YIntArray[i] = (int) Math.Min(Int32.MaxValue, Math.Max(Int32.MinValue, fYIntercept));
			}
		}

		/// <summary>
		/// Finds non-reflective steps in the gaps between consecutive features and returns 0 on
		/// success, 1 when fewer than two features exist, and 2 when the collection filled up. The
		/// absolute slope is bridged across each feature and zeroed after the last one so
		/// reflections do not raise the noise estimate, and a low-pass filter of it sets per-point
		/// thresholds. In each gap, the first stretch steeper than the threshold, bounded where it
		/// falls back below half of it, becomes a loss or gain feature, or widens the earlier
		/// feature when too close. At most one step is taken per gap.
		/// </summary>
		private int NonRefFeatureScan( FeatureCollection features, int[] TraceDx, int[] TraceSlope,
			int nLSAWindow, int nStartPoint, int nEndPoint)
		{
			int nScanStatus = 0;
			string scanMessage = string.Empty;
	
			// With fewer than two features the status is set, but the method continues; the gap
			// loops below then do nothing and only the end clamping applies.
			if( features.Count < 2 )
			{
				nScanStatus = 1;
				scanMessage = "Error: Less than 2 features found, We must have at least 2 features to search for " +
					"non-reflective events";
			}

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("NonRefFeatureScan", mnTabLevel);
				mFileLogger.WriteLine(scanMessage, mnTabLevel++);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Start Point:    " + FormatStr(nStartPoint), mnTabLevel);
				mFileLogger.WriteLine("End Point:      " + FormatStr(nEndPoint), mnTabLevel);
				mFileLogger.WriteLine("Start Location: " + LocStr(nStartPoint), mnTabLevel);
				mFileLogger.WriteLine("End Location:   " + LocStr(nEndPoint), mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Creating a slope without reflective points.", mnTabLevel);
				mFileLogger.WriteLine("For each feature connect the values from before and after the feature.", mnTabLevel);
			}
			
			Feature feature1, feature2;

			int arraySize = TraceSlope.Length;
			// A fresh copy of the trace points supplies the level averages taken before and after
			// each new feature.
			int[] nTraceCopy = new int[mTrace.DataPointCount];
			mTrace.GetDataPointArray().CopyTo(nTraceCopy, 0);

			int [] nTraceSlopeTemp = new int[arraySize];
			int [] nTraceSlopeAbs = new int[arraySize];
			
			// Only indices from nStartPoint up to nEndPoint are filled; the rest of both arrays
			// stay 0.
			for (int i=nStartPoint; i<nEndPoint; i++)
			{
				nTraceSlopeTemp[i] = Math.Abs(TraceSlope[i]);	
				nTraceSlopeAbs[i] = nTraceSlopeTemp[i];			
			}
			
			// Each feature except the last is bridged with a straight line from the value one fit
			// window before its start to the value at its end. Example: 40 at index 100 and 90 at
			// index 150 give 40 + 50 × 20 / 50 = 60 at index 120. When the window reaches back to
			// index 0, the end value is used throughout.
			for (int i=0; i<features.Count-1; i++)
			{
				feature1 = features[i];

				int pointBeforePulse = Math.Max(0, feature1.Start - nLSAWindow);

				int value1 = nTraceSlopeAbs[feature1.End];
				int value2 = (pointBeforePulse == 0 ? value1 : nTraceSlopeAbs[pointBeforePulse]);
				int valueDelta = value1 - value2;
				int spacingBetweenPoints = feature1.End - pointBeforePulse;

				if (valueDelta == 0)
				{
					for (int j=pointBeforePulse; j<feature1.End; ++j)
						nTraceSlopeAbs[j] = value2;
				}
				else
				{
					int cur_i = pointBeforePulse;

					while (cur_i < feature1.End)
					{
						nTraceSlopeAbs[cur_i] = value2 + (valueDelta * (cur_i - pointBeforePulse))/ spacingBetweenPoints;
						++cur_i;
					}
				}
			}

			// Clamping end value
			if (features.Count > 0)
			{
				// Everything from one window before the last feature's start up to nEndPoint is
				// zeroed, so the steep end region does not lift the thresholds.
				int newIndex = Math.Max(0, features[features.Count-1].Start - nLSAWindow);

				for (int i=newIndex; i<nEndPoint; ++i)
					nTraceSlopeAbs[i] = 0;
			}
			
			// The filter length is a tenth of the trace length; a 16000-point trace uses 1600.
			int sampCount = mTrace.DataPointCount / 10;

			int[] flt = new int[arraySize];
			LowPassFilter( nTraceSlopeAbs, flt, nStartPoint, nEndPoint, sampCount);
			
			int[] thresholds = new int[arraySize];
			int[] thresholds34 = new int[arraySize];

			// The threshold is 500 plus the filtered slope in the current mode, or 2000 plus twice
			// the filtered slope in the original mode; thresholds34 is half of it, not three
			// quarters. Example: a filtered slope of 300 gives 800 and 400 in the current mode.
			int nFltMultiplier = (mUseOrigAutoEvents == true) ? 2000 : 500;
			int nThreshMultiplier = (mUseOrigAutoEvents == true) ? 2 : 1;

			if( nThreshMultiplier != 1 )
			{
				for (int i = nStartPoint; i < nEndPoint; ++i)
				{
					thresholds[i] = nFltMultiplier + flt[i] * nThreshMultiplier;
					thresholds34[i] = ( thresholds[i] >> 1 );
				}
			}
			else
			{
				for (int i = nStartPoint; i < nEndPoint; ++i)
				{
					thresholds[i] = nFltMultiplier + flt[i];
					thresholds34[i] = ( thresholds[i] >> 1 );
				}
			}
		
			int curEndLocation = 0;
			int featureStart = 0;
			int nextStartLocation = 0;

			for	(int i = 0; i < features.Count - 1; ++i)
			{
				feature1 = features[i];
				feature2 = features[i + 1];
				
				int j;

				// The scan runs from just after feature1's end to one fit window before feature2's
				// start, so slopes smeared by feature2 are not picked up.
				for (j=feature2.Start - nLSAWindow, curEndLocation = feature1.End + 1; curEndLocation < j; ++curEndLocation)
				{
					bool bCenterSteepSlope = Math.Abs(TraceSlope[curEndLocation]) > thresholds[curEndLocation];

					if (bCenterSteepSlope)
					{
						bool bIsPositive = TraceSlope[curEndLocation] >= 0;
						// The backward walk may reach feature1.End itself in the original mode,
						// but stops one point later otherwise.
						int featureLimit = (mUseOrigAutoEvents == true) ? feature1.End : feature1.End + 1;

						// featureStart walks back while the slope keeps the same sign and stays
						// beyond half the threshold, so the step begins where the slope first rose
						// above that level.
						for (featureStart = curEndLocation; featureStart > featureLimit
							&& ( bIsPositive == true && TraceSlope[featureStart] > thresholds34[featureStart]
							|| ( bIsPositive == false && TraceSlope[featureStart] < -thresholds34[featureStart] ) )
							; featureStart--)
							;

						int subCount = 0;
						int subLimit = Math.Min(nEndPoint, feature2.Start);

						// curEndLocation advances until five consecutive points are back within
						// half the threshold on the step's side, or until it reaches feature2's
						// start or nEndPoint.
						while (subCount < 5 && curEndLocation < subLimit)
						{
							++curEndLocation;

							bool bSubSlope = bIsPositive && TraceSlope[curEndLocation] < thresholds34[curEndLocation] ||
								!bIsPositive && TraceSlope[curEndLocation] > -thresholds34[curEndLocation];

							if (bSubSlope == true)
								++subCount;
							else
								subCount = 0;
						}

						nextStartLocation = curEndLocation;

						bool bNonReflective = feature2.FeatureType != FeatureTypes.MultipleReflective
							|| feature2.FeatureType != FeatureTypes.Reflective;
						// A step must span more than the fit window minus 2 points and end before
						// feature2 starts. Otherwise it is only logged, and the scan carries on
						// from curEndLocation.
						bool bLongEnough = nextStartLocation - featureStart > nLSAWindow - 2
							&& bNonReflective
							&& nextStartLocation < feature2.Start;

						if (!bLongEnough)
						{
							if( mnLogLevel > 0 )
							{
								Feature featureTemp = new Feature();
								featureTemp.Start = featureTemp.Location = featureStart;
								featureTemp.End = featureTemp.EndLocation = nextStartLocation;
								mFileLogger.WriteLine();
								mFileLogger.WriteLine("Did not add non ref feature - Not long enough", mnTabLevel);
								bool bShouldBreak = (subCount < 5);
								mFileLogger.WriteLine("Too Close to next feature: " + bShouldBreak,
									mnTabLevel);
								mFileLogger.WriteLine("(nLevelSlope < MAX_SLOPE_LEVEL): " + bShouldBreak,
									mnTabLevel);
								mFileLogger.WriteLine("(" + subCount + " < " + 5 + "): " + bShouldBreak,
									mnTabLevel);
								mFileLogger.WriteLine();
								bShouldBreak = ( nextStartLocation - featureStart >= nLSAWindow - 2 );
								mFileLogger.WriteLine("(featureEnd - featureStart >= nLSAWindow - 2) : " +
									bShouldBreak, mnTabLevel);
								mFileLogger.WriteLine( nextStartLocation + " - " + featureStart + 
									" >= " + nLSAWindow + " - 2" , mnTabLevel);
								mFileLogger.WriteLine();
								bShouldBreak = ( feature2.FeatureType != FeatureTypes.Reflective );
								mFileLogger.WriteLine("(feature1.FeatureType != FeatureTypes.Reflective): "
									+ bShouldBreak, mnTabLevel);
								mFileLogger.WriteLine("(" + feature2.FeatureType + " != " + FeatureTypes.Reflective +
									"): " + bShouldBreak, mnTabLevel);
								mFileLogger.WriteLine();
								bShouldBreak = ( feature2.FeatureType != FeatureTypes.MultipleReflective );
								mFileLogger.WriteLine("(feature1.FeatureType != FeatureTypes.MultipleReflective): "
									+ bShouldBreak, mnTabLevel);
								mFileLogger.WriteLine("(" + feature2.FeatureType + " != " + FeatureTypes.MultipleReflective + 
									"): " + bShouldBreak, mnTabLevel);
								mFileLogger.WriteLine();
								bShouldBreak = ( nextStartLocation < feature2.Start );								
								mFileLogger.WriteLine("(featureEnd < feature1.Start): "
									+ bShouldBreak, mnTabLevel);
								mFileLogger.WriteLine("(" + nextStartLocation + " < " + feature2.Start + 
									"): " + bShouldBreak, mnTabLevel);
								++mnTabLevel;
								FeatureToFileLogger(featureTemp);
								--mnTabLevel;
							}
						}
						else
						{
							int tracePos = 0;
							int tracePoint = -1;

							// Finds the steepest point of the step in its own direction;
							// tracePoint stays -1 if no slope beats 0 in that direction.
							for( int k = featureStart; k < nextStartLocation; k++)
							{
								if (( bIsPositive == true && TraceSlope[k] > tracePos )
									|| ( bIsPositive == false && TraceSlope[k] < tracePos ))
								{
									tracePos = TraceSlope[k];
									tracePoint = k;
								}
							}

							Feature newFeature = new Feature();
							newFeature.Start = newFeature.Location = featureStart;

							if (tracePoint != -1)
								newFeature.Location = tracePoint + (nLSAWindow - mnPulseWidthInPoints) / 2;

							newFeature.End = newFeature.EndLocation = nextStartLocation;

							int nLevelSlope = -50;

							int pointSum = 0;
							int pointCount = 0;

							// The level before the step is the mean of up to two pulse widths of
							// raw points ending at the step start, never reaching back to
							// feature1's end. The level after is the mean of up to two pulse
							// widths from the step end, stopping before feature2's start.
							int lowerLimit = Math.Max(feature1.End, newFeature.Start - mnPulseWidthInPointsX2);

							for (int k = newFeature.Start; k > lowerLimit; --k)
							{
								pointSum += nTraceCopy[k];
								pointCount++;
							}

							int localAverageStart = (pointCount > 0) ? pointSum / pointCount : nTraceCopy[newFeature.Start];

							pointSum = 0;
							pointCount = 0;

							int upperLimit = Math.Min(feature2.Start, newFeature.End + mnPulseWidthInPointsX2);

							for (int k = newFeature.End; k < upperLimit; ++k)
							{
								pointSum += nTraceCopy[k];
								pointCount++;
							}

							int localAverageEnd = pointSum / pointCount;

							// A gain needs a negative slope and a level after the step at least 50
							// units below the level before it. With means of 20000 before and
							// 19900 after, the difference -100 is not above -50, so a
							// negative-slope step is a gain; every other case is a loss.
							bool bIsNegativeLevelSlope = localAverageEnd - localAverageStart > nLevelSlope;

							bool bIsGain = !bIsPositive && !bIsNegativeLevelSlope;

							newFeature.FeatureType = bIsGain ? FeatureTypes.NonReflectiveGain :
								FeatureTypes.NonReflectiveLoss;
							
							try
							{
								// The new feature is added only when it does not overlap feature1
								// within five pulse widths and starts more than five pulse widths
								// after feature1's end. Otherwise feature1's end is moved out to
								// cover it.
								bool bIsOverlapped = FeatureCollection.IsOverlapped(feature1, 
									newFeature, mnPulseWidthInPointsX5);
								int nDistance = Math.Abs(newFeature.Start - feature1.End);
								bool bIsDistanceAfterOverlap = nDistance > mnPulseWidthInPointsX5
									&& newFeature.Start > feature1.End;
								bool bShouldAdd = (bIsOverlapped) ? false : bIsDistanceAfterOverlap;

								if( bShouldAdd )
									features.Add(newFeature);
								else
								{
									feature1.End = newFeature.End;
									feature1.EndLocation = feature1.End;
								}

								if( mnLogLevel > 0 )
								{
									string str = string.Format("{0} {1}Reflective feature: {2}"
										, (bShouldAdd) ? "Added" : "Adjusted", (bNonReflective) 
										? "Non-" : string.Empty, 
										newFeature.FeatureType);

									mFileLogger.WriteLine();
									mFileLogger.WriteLine(str, mnTabLevel);
									++mnTabLevel;
									FeatureToFileLogger(newFeature);
									--mnTabLevel;
								}
							}
							catch( MaxCountExceededException )
							{
								// A full collection records status 2; the break below still moves
								// on to the next gap.
								nScanStatus = 2;
							}

							// After one accepted step the gap is finished, and the outer loop
							// moves to the next pair of features.
							break;
						}// else
					}
				}
			}

			if( mnLogLevel > 0 )
			{
				--mnTabLevel;
				mFileLogger.WriteLine("Done NonRefFeatureScan: " + nScanStatus + " " +
					((nScanStatus == 1) ? "Less than 2 features" : (nScanStatus == 0) 
					? "Success" : "Max feature count exceeded") , mnTabLevel);

				if( mnLogLevel > 1 )
				{
					DumpPoints("NonRef.csv", "TraceSlope", TraceSlope, "absTraceSlope", 
						nTraceSlopeTemp, "CulledSlope", nTraceSlopeAbs,
						"filt", flt, "Thresholds", thresholds);
				}
			}

			return nScanStatus;
		}

		/// <summary>
		/// Converts each feature, in collection order, into a trace event through AddEvent. The
		/// first feature or a link start becomes a Start event, and the last feature (when there
		/// are at least two) or a link end becomes the single End event. Multiple types become
		/// Multiple events and the rest are Single. Processing stops as soon as the created event
		/// is of type End. Non-reflective gains that come out with positive loss, and
		/// non-reflective losses under 0.1 that are not link points, are removed from both the
		/// event list and the feature list.
		/// </summary>
		private void ProcessEvents(FeatureCollection features, int[] traceData)
		{
			FeatureTypes featureType;

			bool bEndEventMade = false;

			for (int i=0; i<features.Count; ++i)
			{
				Feature feature = features[i];
				featureType = feature.FeatureType;

				// Skip any features that we don't care about
				if (featureType == FeatureTypes.None)
					continue;

				// Reflective, multiple-reflective and end features ask AddEvent to detect the
				// event; all other types pass false.
				bool bDetectEvent = featureType == FeatureTypes.Reflective || featureType == FeatureTypes.MultipleReflective
					|| featureType == FeatureTypes.End ? true : false;

				// Try the search twice at least to find the event
				int nEventPos = -1;

				EventTypes eventType = EventTypes.Single;

				if (featureType == FeatureTypes.MultipleReflective || featureType == FeatureTypes.MultipleNonReflective)
					eventType = EventTypes.Multiple;

				if (i == 0 || feature.IsLinkStart)
					eventType = EventTypes.Start;

				if (!bEndEventMade)
				{
					// Reads as (more than one feature and this is the last) or a link end; only
					// the first feature that meets it becomes End.
					if (features.Count > 1 && i == features.Count-1 || feature.IsLinkEnd)
					{
						eventType = EventTypes.End;
						bEndEventMade = true;
					}
				}

				string comment = string.Empty;

				if (feature.Tag != null && feature.Tag is string)
					comment = (string) feature.Tag;

				// The first try uses narrower fit windows; if AddEvent returns a negative index,
				// the second try doubles the window multiplier.
				for (int nTry=0; nEventPos < 0 && nTry < 2; ++nTry)
				{
					int nFarLeft;
					int nNearLeft;
					int nNearRight;
					int nFarRight;

					// The neighbours' edges bound the fit windows; -1 at either end of the list
					// leaves that side's windows at 0.
					int prevEventEnd = (i>0) ? features[i-1].EndLocation : -1;
					int nextEventStart = (i<features.Count-1) ? features[i+1].Location : -1;

					SetLSALocations(feature.Start, feature.End, prevEventEnd, nextEventStart,
						nTry+1, out nFarLeft, out nNearLeft, out nNearRight, out nFarRight );

					nEventPos = AddEvent( eventType, traceData, 
						nFarLeft, nNearLeft, feature.Location, nNearRight, nFarRight, 
						feature.EndLocation, bDetectEvent, comment);
				}

				if (nEventPos >= 0)
				{
					// Any features after the End event produce no events.
					if( mTrace.Events[nEventPos].Type == EventTypes.End )
						return;
					
					if( featureType == FeatureTypes.NonReflectiveGain
						&& mTrace.Events[nEventPos].Loss > 0)
					{
						if( mnLogLevel > 0 )
							mFileLogger.WriteLine( "Deleted event. Non reflective Gainer with loss. " +
								mTrace.Events[nEventPos].ToString(), mnTabLevel);

						mTrace.Events.RemoveAt(nEventPos);
						features.Remove(feature);
						// Remove shifts the later features down, so i is stepped back to process
						// the feature that now sits at this index.
						--i;
					}
					else
					{
						CEvent activeEvent = mTrace.Events[nEventPos];
						
						if ( featureType == FeatureTypes.NonReflectiveLoss
							&& mTrace.Events[nEventPos].Loss < 0.1 )
						{
							if ( activeEvent.IsLinkStart || activeEvent.IsLinkEnd )
							{
								// Link start and link end events are kept, with their loss forced
								// to 0.
								mTrace.Events[nEventPos].Loss = 0;

								if( !mUseOrigAutoEvents )
								{
									activeEvent.Loss = 15;
									activeEvent.Loss = 0;
								}
							}
							else if( mTrace.Events[nEventPos].Loss < 0.1 )
							{
								if( mnLogLevel > 0 )		
									mFileLogger.WriteLine( "Deleted event. Non reflective Loss event with gain. " +
										mTrace.Events[nEventPos].ToString(), mnTabLevel);

								mTrace.Events.RemoveAt(nEventPos);
								features.Remove(feature);
								--i;
							}
						}
					}
				}
			}	
		}

		/// <summary>
		/// Finds reflective features in two threshold passes over the derivative, pairs them into
		/// reflective events and removes leftover edges. Each pass flags runs where the derivative
		/// stays below minus the threshold (Rising) or above three quarters of it (Falling). The
		/// first pass only erases valid runs from the clamped absolute derivative, so the second
		/// pass's filtered threshold tracks the background. The second pass adds the features,
		/// enhanced dips are merged in, and neighbouring edges are combined and tuned. nEndPoint
		/// may be pulled in and is passed back by reference.
		/// </summary>
		private void RefFeatureScan( FeatureCollection features, int[] TraceData, int[] TraceDx, int[] TraceSlope,
			int nLSAWindow, int nStartPoint, ref int nEndPoint)
		{
			int nArraySize = TraceDx.Length;

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("RefFeatureScan started", mnTabLevel++);
				mFileLogger.WriteLine("Start Point:    " + FormatStr(nStartPoint), mnTabLevel);
				mFileLogger.WriteLine("End Point:      " + FormatStr(nEndPoint), mnTabLevel);
				mFileLogger.WriteLine("Start Location: " + LocStr(nStartPoint), mnTabLevel);
				mFileLogger.WriteLine("End Location:   " + LocStr(nEndPoint), mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("First pass - find reflective features and build array with those removed.",
					mnTabLevel++);
			}
			
			// Enhanced dips are found first, with five pulse widths as the saturation cap, but
			// they are merged only after the second pass and only where they do not overlap the
			// edges found there.
			FeatureCollection enhancedFeatures = DetermineEnhancedFeatures(TraceData, TraceDx, mnPulseWidthInPointsX5,
				mnPulseWidthInPointsX3);

			int nFormRangeMax1310 = THRESH_Offset_1310;
			int nFormRangeMultIndex = 40;

			//TraceSlope Threshold Analysis
			ArrayList slopeArgs = new ArrayList();
			slopeArgs.Add(UseAltMethod ? 1 : 0);
			// DetermineSlopeThreshold receives a one-element list holding 1 when UseAltMethod is
			// set and 0 otherwise.
			DetermineSlopeThreshold(slopeArgs);

			// Traces of 16000 points or more keep divisor 160 and filter divisor 40; 8000 to 15999
			// points use 80 and 20; 4000 to 7999 use 40 and 10; below 4000, 20 and 5. For 4000
			// points or more the filter length thus stays between 400 and 800 points, for example
			// 20000 / 40 = 500 and 6000 / 10 = 600.
			if (nArraySize < 16000 && nArraySize >= 8000)
			{
				nFormRangeMax1310 = 80;
				nFormRangeMultIndex = 20;
			}
			else if (nArraySize < 8000 && nArraySize >= THRESH_DETECT)
			{
				nFormRangeMax1310 = 40;
				nFormRangeMultIndex = 10;
			}
			else if (nArraySize < THRESH_DETECT)
			{
				nFormRangeMax1310 = 20;
				nFormRangeMultIndex = 5;
			}

			int nFormRangeMult = nArraySize / nFormRangeMultIndex;

			// Example: a pulse width of 400 points with divisor 160 gives 1 + 2 = 3, so rising
			// runs must be wider than 1 point and falling runs wider than 3. The limit is never
			// below 2.
			int m_nFeatureWidthLimit = 1 + mnPulseWidthInPoints / nFormRangeMax1310;

			if( m_nFeatureWidthLimit < 2 )
				m_nFeatureWidthLimit = 2;

			int nRisingWidthLimit = m_nFeatureWidthLimit >> 1;
			int nFallingWidthLimit = m_nFeatureWidthLimit;

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine("Determine Feature Width Limits", mnTabLevel++);
				string str = string.Format("FeatureWidthLimit ({0}) = 1 + PWiP ({1}) / FeatureWidthLimitDenom ({2})", 
					PointStr(m_nFeatureWidthLimit), PointStr(mnPulseWidthInPoints), PointStr(nFormRangeMax1310));

				mFileLogger.WriteLine(str, mnTabLevel);
				str = string.Format("Rising Width Limit:\t{0}", PointStr(nRisingWidthLimit));
				mFileLogger.WriteLine(str, mnTabLevel);
				str = string.Format("Falling Width Limit:\t{0}", PointStr(nFallingWidthLimit));
				mFileLogger.WriteLine(str, mnTabLevel);
				// The decrement of mnTabLevel happens as a Format argument, so it takes effect
				// before the next line is written.
				str = string.Format("Done Determine Feature Width Limits", --mnTabLevel);
				mFileLogger.WriteLine(str, mnTabLevel);

				mFileLogger.WriteLine();
				mFileLogger.WriteLine("First pass - find reflective features and build array with those removed.",
					mnTabLevel++);
			}

			// Get total pulse width in points
			int nTotalPulseWidth = mTrace.PulseWidth;

			// Initialize variables
			int nSlopeWidth = 120;									// Slope window to take values within
			int nSlopeMultiplier = 4;								// Multiplier referring to data values

			int[] absData = new int[nArraySize];
			int[] absClamp = new int[nArraySize];
			int i;

			// Make values absolute on copied data
			for ( i = 0; i < nArraySize; ++i )
			{
				absData[i] = Math.Abs(TraceDx[i]);
				// Clamping at 3000 keeps tall reflections from dominating the low-pass filter that
				// sets the first thresholds.
				absClamp[i] = Math.Min(3000, absData[i]);
			}

			int[] filt = new int[nArraySize];

			// FFT - Low Pass filter
			LowPassFilter( absClamp, filt, nStartPoint, nEndPoint, nFormRangeMult );

			// Create features when data is greater than threshold
			int[] thresholds = new int[nArraySize];

			// Pulse width between 10 and 2
			if( mUseOrigAutoEvents || mbUseOrig2AutoEvents  )
			{
				nSlopeWidth = 0;
				nSlopeMultiplier = 4;

				for ( i = 0; i < nArraySize; ++i )
					thresholds[i] = ( ( filt[i] ) * nSlopeMultiplier );
			}
			else
			{
				// Defaults
				nSlopeWidth = 120;
				nSlopeMultiplier = 4;

				// Apply gains/conditions to thresholds				
				if( nTotalPulseWidth > 200 )
				{
					nSlopeWidth = 10;
					nSlopeMultiplier = 1;
				}
				else if( nTotalPulseWidth < 200 && nTotalPulseWidth > 50 )
				{
					nSlopeWidth = 100;
					nSlopeMultiplier = 3;
				}

				for ( i = 0; i < nArraySize; ++i )
				{
					filt[i] = Math.Max(1, filt[i]);

					// Gain up
					if( nSlopeMultiplier != 1 )
						filt[i] *= nSlopeMultiplier;

					thresholds[i] = nSlopeWidth + filt[i];
				}
			}
			
			if( mnLogLevel > 0 )
			{
				string str;
				mFileLogger.WriteLine("Scanning data looking for Rising and Falling features", mnTabLevel);
				mFileLogger.WriteLine();
				str = string.Format("thresholds[i] = {0} + filtered absClamp (at {1})) * {2}", nSlopeWidth, 
					3000, nSlopeMultiplier);
				mFileLogger.WriteLine(str, mnTabLevel);

				str = string.Format("Checking for Rising Threshold crossing = current TraceDx < -current Threshold",
					nRisingWidthLimit);
				mFileLogger.WriteLine(str, ++mnTabLevel);
				str = string.Format("Valid Rising Feature = featureEnd <= nEndPoint + 1 && featureEnd - featureStart > {0}",
					nRisingWidthLimit);
				mFileLogger.WriteLine(str, --mnTabLevel);
				mFileLogger.WriteLine();

				str = string.Format("Checking for Falling Threshold crossing = TraceDx[i] > thresholds[i] * 3 / 4",
					nFallingWidthLimit);
				mFileLogger.WriteLine(str, mnTabLevel);
				str = string.Format("Valid Falling feature = featureEnd - featureStart > {0}",
					nFallingWidthLimit);
				mFileLogger.WriteLine(str, mnTabLevel);
				mFileLogger.WriteLine();

				mFileLogger.WriteLine("Start Scanning Data now.", mnTabLevel++);

				if (mnLogLevel > 1)
				{
					int[] logThreshold = new int[nArraySize];
					int[] logThreshold34 = new int[nArraySize];

					for (int j=0; j<nArraySize; j++)
					{
						logThreshold[j] = -thresholds[j];
						logThreshold34[j] = thresholds[j] * 3 / 4;
					}

					FileLogger logger = null;
					SetupLogging("RefFeatureScan1stPass.csv", mnLogLevel, true, ref logger);

                    List<KeyValuePair<string, int[]>> list = new List<KeyValuePair<string,int[]>>(9);
                    
                    list.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
					list.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
					list.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
					list.Add(new KeyValuePair<string, int[]>("filt", filt));
					list.Add(new KeyValuePair<string, int[]>("thresholds", thresholds));
					list.Add(new KeyValuePair<string, int[]>("-thresholds", logThreshold));
					list.Add(new KeyValuePair<string, int[]>("thresholds * 3 / 4", logThreshold34));
					list.Add(new KeyValuePair<string, int[]>("absData", absData));
					list.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
					DumpPointsToLogger(list, logger);

					logger.Close();
				}
			}

			int consecutiveFallingFeatureCount = -1;
			int foundFeatureCount = 0;

			// First pass: valid runs are only logged and erased from absClamp; nothing is added to
			// features here.
			for (int curDataIndex = nStartPoint; curDataIndex < nEndPoint; curDataIndex++)
			{
                int curFeaturebegin;
				int curEndLocation;
				int nCurTraceDx = TraceDx[curDataIndex];
				int nCurThresholds = thresholds[curDataIndex];

				// Scan for rising data throughout the entire data array
				if (TraceDx[curDataIndex] < -thresholds[curDataIndex]) 
				{
					curFeaturebegin = (curDataIndex > 0) ? curDataIndex - 1 : 0;

					do
						++curDataIndex;
					while (curDataIndex < nEndPoint && TraceDx[curDataIndex] < -thresholds[curDataIndex]);
					curEndLocation = (curDataIndex > nEndPoint) ? nEndPoint : curDataIndex;

					if (curEndLocation - curFeaturebegin > nRisingWidthLimit)
					{
						int beginRef = Math.Max(0, curFeaturebegin - 1);
						int endRef = Math.Min(nEndPoint, curEndLocation + 1);
						
						// Setting the run, from one point before its start through its end, to 1
						// removes it from the second filter's input, so strong edges do not raise
						// the thresholds near themselves.
						for ( int k = beginRef; k < endRef; ++k)
							absClamp[k] = 1;
						
						if( mnLogLevel > 0 )
						{
							Feature feat = new Feature();
							feat.FeatureType = FeatureTypes.Rising;
							feat.Location = feat.Start = curFeaturebegin;
							feat.EndLocation = feat.End = curEndLocation;

							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Rising - found valid feature: " + foundFeatureCount++, mnTabLevel);
							++mnTabLevel;
							mFileLogger.WriteLine(string.Format("Set {0} to {1} from {2} to {3}", "absClamp", "1",
								beginRef, endRef), mnTabLevel);
							mFileLogger.WriteLine("featureEnd at TraceDx[i] < -thresholds[i]", mnTabLevel);
							mFileLogger.WriteLine(nCurTraceDx + " < " + (-nCurThresholds), mnTabLevel + 1);
							mFileLogger.WriteLine("featureEnd <= nEndPoint + 1 && featureEnd - featureStart > widthLimit", mnTabLevel);
							mFileLogger.WriteLine(curEndLocation + " <= " + (nEndPoint + 1) + " && " + curEndLocation +
								" - " + curFeaturebegin + " > " + nRisingWidthLimit, mnTabLevel + 1);
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("featureEnd found when i > nEndPoint || TraceDx[i] >= -thresholds[i]", mnTabLevel);
							mFileLogger.WriteLine(curDataIndex + " > " + nEndPoint + ((curDataIndex >= nArraySize) ? "" :
								" || " + TraceDx[curDataIndex] + " >= " + (-thresholds[curDataIndex])), mnTabLevel + 1);
							mFileLogger.WriteLine();
							FeatureToFileLogger(feat);
							--mnTabLevel;
						}
					}
				}
                
                // The rising run may have advanced curDataIndex to the end of the array, and the
                // falling check below would then index past it.
                if (curDataIndex >= nArraySize)
                    break;

				// A falling edge triggers at three quarters of the threshold, so it trips more
				// easily than a rising edge.
				int curThreshold34 = thresholds[curDataIndex] * 3 / 4;

				// Scan for falling data throughout the entire data array
				if (curDataIndex < nArraySize && TraceDx[curDataIndex] > curThreshold34) 
				{
					curFeaturebegin = (curDataIndex > 0) ? curDataIndex - 1 : 0;
					
					do
						++curDataIndex;
					while (curDataIndex < nEndPoint && TraceDx[curDataIndex] > thresholds[curDataIndex] * 3 / 4);						
						
					curEndLocation = (curDataIndex > nEndPoint) ? nEndPoint : curDataIndex;
						
					if (curEndLocation - curFeaturebegin > nFallingWidthLimit)
					{
						int beginRef = Math.Max(0, curFeaturebegin - 1);
						int endRef = Math.Min(nEndPoint, curEndLocation + 1);
						
						for ( int k = beginRef; k < endRef; ++k)
							absClamp[k] = 1;
						
						if( mnLogLevel > 0 )
						{
							Feature feat = new Feature();
							feat.FeatureType = FeatureTypes.Falling;
							feat.Location = feat.Start = curFeaturebegin;
							feat.EndLocation = feat.End = curEndLocation;

							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Falling - found Valid feature: " + foundFeatureCount++, mnTabLevel);
							++mnTabLevel;
							mFileLogger.WriteLine(string.Format("Set {0} to {1} from {2} to {3}", "absClamp", "1",
								beginRef, endRef), mnTabLevel);
							mFileLogger.WriteLine("TraceDx[i] > thresholds[i] * 3 / 4", mnTabLevel);
							mFileLogger.WriteLine(string.Format("{0} > {1}", nCurTraceDx, nCurThresholds * 3 / 4),
								mnTabLevel + 1);
							mFileLogger.WriteLine("featureEnd - featureStart > widthLimit", mnTabLevel);
							mFileLogger.WriteLine(string.Format("{0} - {1} > {2}", curEndLocation, curFeaturebegin,
								nFallingWidthLimit), mnTabLevel + 1);
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("featureEnd found when i > nEndPoint || TraceDx[i] <= thresholds[i] * 3 / 4",
								mnTabLevel);
							mFileLogger.WriteLine(string.Format("{0} > {1}{2}", curDataIndex, nEndPoint,
								(curDataIndex >= nArraySize) ? "" : " || " + TraceDx[curDataIndex] + " <= " +
								(-(thresholds[curDataIndex] * 3 / 4))), mnTabLevel + 1);
							FeatureToFileLogger(feat);
							--mnTabLevel;
						}
					}
				}
			}// for curDataIndex

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine("Done Checking for Threshold crossing", mnTabLevel);
				mFileLogger.WriteLine("Done Scanning data looking for Rising and Falling features", --mnTabLevel);
				mFileLogger.WriteLine("Done First Pass", --mnTabLevel);
			}

			// Low Pass filter
			int[] filt2 = new int[nArraySize];
			int[] thresholds2 = new int[nArraySize];

			// The second filter sees absClamp with the first-pass edges set to 1, so its
			// thresholds track the background between events.
			LowPassFilter( absClamp, filt2, nStartPoint, nEndPoint, nFormRangeMult );

			// Second-pass thresholds are higher: 150 + 6 × filtered by default, 50 + 4 × over 200
			// ns, and 120 + 5 × for 51 to 199 ns. Example: 100 ns with a filtered value of 100
			// gives 620, so a rising edge needs a derivative below -620 and a falling edge one
			// above 465.
			nSlopeWidth = 150;
			nSlopeMultiplier = 6;

			if( nTotalPulseWidth > 200 )
			{
				nSlopeWidth = 50;
				nSlopeMultiplier = 4;
			}
			else if( nTotalPulseWidth < 200 && nTotalPulseWidth > 50 )
			{
				nSlopeWidth = 120;
				nSlopeMultiplier = 5;
			}

			// Only indices from nStartPoint up to nEndPoint get a threshold; the rest stay 0.
			for ( i = nStartPoint; i < nEndPoint; ++i)
				thresholds2[i] = nSlopeWidth + filt2[i] * nSlopeMultiplier;

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Second Pass - actually adding features", mnTabLevel++);
				mFileLogger.WriteLine("Looking for Rising and Falling features", mnTabLevel);
				mFileLogger.WriteLine("Thresholds2 = 100 + filtered abs2Clamp(at 3dB) * 5", mnTabLevel);
				mFileLogger.WriteLine("Checking for Rising Threshold crossing = current TraceDx < -current Thresholds2",
					mnTabLevel);
				mFileLogger.WriteLine("Valid Rising Feature = featureEnd <= nEndPoint && featureEnd - featureStart > 2",
					mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Checking for Falling Threshold crossing = TraceDx[i] > thresholds2[i] * 3 / 4",
					mnTabLevel);
				mFileLogger.WriteLine("Valid Falling feature = featureEnd - featureStart > 2",
					mnTabLevel++);

				int[] logThreshold = new int[nArraySize];
				int[] logThreshold34 = new int[nArraySize];
				int[] logThreshold2 = new int[nArraySize];
				int[] logThreshold342 = new int[nArraySize];

				for (int j=0; j<nArraySize; j++)
				{
					logThreshold[j] = -thresholds[j];
					logThreshold34[j] = thresholds[j] * 3 / 4;
					logThreshold2[j] = -thresholds2[j];
					logThreshold342[j] = thresholds2[j] * 3 / 4;
				}

				FileLogger logger = null;
				SetupLogging("RefFeatureScan2ndPass.csv", mnLogLevel, true, ref logger);

                List<KeyValuePair<string, int[]>> list = new List<KeyValuePair<string,int[]>>(11);
                
                list.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
                list.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
                list.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
                list.Add(new KeyValuePair<string, int[]>("filt2", filt2));
                list.Add(new KeyValuePair<string, int[]>("thresholds2", thresholds2));
                list.Add(new KeyValuePair<string, int[]>("-thresholds2", logThreshold2));
                list.Add(new KeyValuePair<string, int[]>("thresholds2 * 3 / 4", logThreshold342));
                list.Add(new KeyValuePair<string, int[]>("absData", absData));
                list.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
                DumpPointsToLogger(list, logger);

				logger.Close();
			}
			
			// Half a pulse width, used as the overlap tolerance when merging enhanced dips.
			int nMinWidthForRisings = ( mnPulseWidthInPoints >> 1 );

			// Second pass: valid runs become Rising and Falling features in scan order.
			for (int curDataIndex = nStartPoint; curDataIndex < nEndPoint; curDataIndex++)
			{
                int curFeaturebegin;
				int curEndLocation;
				int nTraceDx = TraceDx[curDataIndex];
				int nCurThresholds2 = thresholds2[curDataIndex];

				// Scan for rising data throughout the entire data array
				if (TraceDx[curDataIndex] < -thresholds2[curDataIndex]) 
				{
					curFeaturebegin = (curDataIndex > 0) ? curDataIndex - 1 : 0;

					do	
						++curDataIndex;
					while (curDataIndex < nEndPoint && TraceDx[curDataIndex] < -thresholds2[curDataIndex]);
					
					curEndLocation = (curDataIndex > nEndPoint) ? nEndPoint : curDataIndex;
					
					if (curEndLocation <= nEndPoint && curEndLocation - curFeaturebegin > nRisingWidthLimit)
					{
						consecutiveFallingFeatureCount = -1;
						
						Feature feature = new Feature();
						feature.FeatureType = FeatureTypes.Rising;
						feature.Location = feature.Start = curFeaturebegin;
						feature.EndLocation = feature.End = curEndLocation;
						
						if (!mUseOrigAutoEvents)
						{
							int nPeakValue = 0;

							// Determine the minimum data value between the start and end of feature.
							for (int j = feature.Start; j <= feature.End; ++j)
							{
								if (TraceDx[j] < nPeakValue)
									nPeakValue = TraceDx[j];
							}

							feature.Max = nPeakValue;
						}
						
						// If the collection is full, a feature ending past seven eighths of
						// nEndPoint pulls nEndPoint in to its end, and the second pass stops
						// either way.
						try
						{
							// Add it to the features list
							features.Add(feature);
						}
						catch (MaxCountExceededException)
						{
							if( curEndLocation > nEndPoint * 7/8 )
							{
								feature.FeatureType = FeatureTypes.End;
								nEndPoint = curEndLocation;
							}

							break;
						}
						
						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Rising - Added Valid feature: " + (features.Count - 1), mnTabLevel++);
							mFileLogger.WriteLine("nCurTraceDx (" + nTraceDx + ") < -nCurThresholds2 (" + ( -nCurThresholds2 ) + ")", mnTabLevel);
							mFileLogger.WriteLine("featureEnd (" + curEndLocation + ") <= nEndPoint (" + nEndPoint + ") && featureEnd (" + curEndLocation +
								") - featureStart (" + curFeaturebegin + ") > 2", mnTabLevel);
							mFileLogger.WriteLine();

							mFileLogger.WriteLine("featureEnd found when i (" + curDataIndex + ") > nEndPoint (" + nEndPoint + ") || nCurTraceDx (" + 
								nTraceDx + ") >= -nCurThresholds2 (" + ( -nCurThresholds2 ) + ")", mnTabLevel);
							FeatureToFileLogger(feature);
							--mnTabLevel;
						}
					}
				}

				int nFallingCriteria34 = thresholds2[curDataIndex] * 3 /4;

				// The second original mode starts a falling run at 0.65 of the threshold, but the
				// run continues only while the derivative stays above three quarters of it.
				if( mbUseOrig2AutoEvents )
					nFallingCriteria34 = (int) ( (float) thresholds2[curDataIndex] * 0.65 );

				// Scan for falling data throughout the entire data array
				if (TraceDx[curDataIndex] > nFallingCriteria34) 
				{
					curFeaturebegin = (curDataIndex > 0) ? curDataIndex - 1 : 0;
					
					do	
						++curDataIndex;
					while ( curDataIndex < nEndPoint && TraceDx[curDataIndex] > thresholds2[curDataIndex] * 3 / 4);						
						
					curEndLocation = (curDataIndex > nEndPoint) ? nEndPoint : curDataIndex;
						
					if (curEndLocation - curFeaturebegin > nFallingWidthLimit)
					{
						Feature feature = new Feature();
						feature.FeatureType = FeatureTypes.Falling;

						feature.Location = feature.Start = curFeaturebegin;
						feature.EndLocation = feature.End = curEndLocation;
						
						if (!mUseOrigAutoEvents)
						{
							int nPeakValue = 0;

							// Determine the maximum data between the start and end of feature
							for (int j = feature.Start; j <= feature.End; ++j)
							{
								if (TraceDx[j] > nPeakValue)
									nPeakValue = TraceDx[j];
							}

							feature.Max = nPeakValue;
						}

						try
						{
							features.Add(feature);
							consecutiveFallingFeatureCount++;
						}
						catch (MaxCountExceededException)
						{
							if( curEndLocation > nEndPoint * 7/8 )
							{
								feature.FeatureType = FeatureTypes.End;
								nEndPoint = curEndLocation;
							}

							break;
						}

						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Falling - Added Valid feature: " + (features.Count - 1), mnTabLevel++);
							mFileLogger.WriteLine("nCurTraceDx (" + nTraceDx + ") > nCurThresholds2 * 3 / 4 (" + 
								( nCurThresholds2 * 3 / 4 ) + ")", mnTabLevel);
							mFileLogger.WriteLine("featureEnd (" + curEndLocation + ") - featureStart (" + curFeaturebegin + ") > 2", mnTabLevel);
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("featureEnd found when i (" + curDataIndex + ") > nEndPoint (" +
								nEndPoint + ") || nCurTraceDx (" + nTraceDx + ") > nCurThresholds2 * 3 / 4 (" + ( nCurThresholds2 * 3 / 4 ) + ")", mnTabLevel);
							FeatureToFileLogger(feature);
							--mnTabLevel;
							mFileLogger.WriteLine("Consecutive Falling Features: " + consecutiveFallingFeatureCount, mnTabLevel);
						}
					}
				}
			}

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Done Checking for Threshold crossing", mnTabLevel--);
				mFileLogger.WriteLine("Done Scanning data looking for Rising and Falling features", mnTabLevel--);
				mFileLogger.WriteLine("Done Second Pass: " + features.Count, mnTabLevel);
			}

			//Determine if two feature lists need merging
			if( enhancedFeatures.Count > 0 )
			{
				// Each enhanced dip is added only when it overlaps neither the nearest feature
				// ahead of its start nor the one before it, within half a pulse width; a full
				// collection just drops it.
				for (i=0; i<enhancedFeatures.Count; i++)
				{
					Feature newFeature = enhancedFeatures[i];

					int indexFoundAhead = features.FindNext(newFeature.Start);
					int indexFoundBefore = features.FindPrevious(newFeature.Start);

					Feature featureAhead = indexFoundAhead != -1 ? features[indexFoundAhead] : null;
					Feature featureBefore = indexFoundBefore != -1 ? features[indexFoundBefore] : null;

					// Ensure no overlap.  Overlap would indicate it has already been found.
					bool overlaps = FeatureCollection.IsOverlapped(featureAhead, newFeature, nMinWidthForRisings);
					bool beforeOverlaps = FeatureCollection.IsOverlapped(featureBefore, newFeature, nMinWidthForRisings);

					// if it is ok to place the new feature into the list, then do so.
					if (!overlaps && !beforeOverlaps)
					{
						try {
							features.Add(newFeature);
						}
						catch (MaxCountExceededException) {
							// ignore max feature count exceeded
						}
					}
				}
			}

			// A rising edge pairs with what follows within five pulse widths, or four when the
			// pulse is under 10 points. minWidthForFODBump (half a pulse width, or 2 points) is
			// the spacing below which two rising edges count as a bump, and a matched pattern's
			// overall span must exceed it.
			int minWidthForMultipleReflective = mnPulseWidthInPointsX5;
			int minWidthForFODBump = mnPulseWidthInPoints / 2;

			if (mnPulseWidthInPoints < 10)
			{
				minWidthForMultipleReflective = mnPulseWidthInPointsX4;
				minWidthForFODBump = 2;
			}

			// Derivative values at or below minus half the lowest-data level mark the noise floor
			// when tuning a feature start.
			int noiseFloorThreshold = -mnLowestData / 2;

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Matching transitions for reflective features: " + features.Count,
					mnTabLevel++);
				mFileLogger.WriteLine("2PWiP Point:      " + FormatStr(mnPulseWidthInPointsX2), mnTabLevel);
				mFileLogger.WriteLine("3PWiP Point:      " + FormatStr(mnPulseWidthInPointsX3), mnTabLevel);
				mFileLogger.WriteLine("4PWiP Point:      " + FormatStr(mnPulseWidthInPointsX4), mnTabLevel);
				mFileLogger.WriteLine("2PWiP Loc:        " + LocStr(mnPulseWidthInPointsX2), mnTabLevel);
				mFileLogger.WriteLine("3PWiP Loc:        " + LocStr(mnPulseWidthInPointsX3), mnTabLevel);
				mFileLogger.WriteLine("4PWiP Loc:        " + LocStr(mnPulseWidthInPointsX4), mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Min Width Pt:     " + FormatStr(minWidthForFODBump), mnTabLevel);
				mFileLogger.WriteLine("Max Width Pt:     " + FormatStr(minWidthForMultipleReflective), mnTabLevel);
				mFileLogger.WriteLine("Min Width Loc:    " + LocStr(minWidthForFODBump), mnTabLevel);
				mFileLogger.WriteLine("Max Width Loc:    " + LocStr(minWidthForMultipleReflective), mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Lowest Level:     " + mnLowestData, mnTabLevel);
				mFileLogger.WriteLine("Lowest Level / 2: " + noiseFloorThreshold, mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Rising Falling Threshold: " + THRESHOLD_ScanNoiseLimit, mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Checking for Multiple where 1 rising, 2 falling", mnTabLevel);
				mFileLogger.WriteLine("If Second feature is not within RISING_FALLING_THRESHOLD(" +
					THRESHOLD_ScanNoiseLimit + ") it is removed", mnTabLevel);
				mFileLogger.WriteLine("Checking for Normal               = 1 rising 1 falling", mnTabLevel);
				mFileLogger.WriteLine("Checking for FOD bump or mulitple = 2 rising, 1 falling", mnTabLevel);
				mFileLogger.WriteLine("FOD bump = features[nFeature + 1].Start - feature.Start < nMinWidth("
					+ minWidthForFODBump + ")", ++mnTabLevel);
				--mnTabLevel;
				++mnTabLevel;
			}

			Feature feature1;
			Feature feature2;
			Feature feature3;
			Feature feature4;

			int lastReflectiveIndex = -1;
			bool bHasReflective = false;

			for (i=0; i<features.Count-1; i++)
			{
				feature1 = features[i];
				feature2 = features[i+1];
				
				// Only a Rising feature whose next feature starts within the multiple-reflective
				// width starts a match; the patterns are tried in the order written below.
				if( feature1.FeatureType == FeatureTypes.Rising
				     &&(feature2.Start - feature1.Start) <= minWidthForMultipleReflective )
				{
					// Ensure we have at least three features
					feature3 = (i < features.Count - 2) ? features[i+2] : null;
					feature4 = (i < features.Count - 3) ? features[i+3] : null;

					bool bSinglePair = false;

					// Two rising edges followed by two falling edges, all close together, form one
					// MultipleReflective feature.
					if (feature3 != null && feature4 != null 
						&& feature2.FeatureType == FeatureTypes.Rising
						&& feature3.FeatureType == FeatureTypes.Falling
						&& feature4.FeatureType == FeatureTypes.Falling
						&& feature3.Start - feature2.Start < minWidthForMultipleReflective
						&& feature3.Start - feature1.Start > minWidthForFODBump
						&& feature4.Start - feature3.Start < mnPulseWidthInPointsX2)
					{
						// Then treat them as one feature ( really two closely spaced multiple reflective events.
						// Treat it as one rising.

						int firstValue = TraceData[feature1.Start];
						int lastValue = TraceData[feature4.Start];

						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("2 rising, 2 falling", mnTabLevel);
							mFileLogger.WriteLine("&& feature1.Start (" + feature2.Start + ") - feature.Start (" +
								feature1.Start + ") < nMaxWidth(" + minWidthForMultipleReflective + ")", mnTabLevel);
							mFileLogger.WriteLine("&& feature2.Start(" + feature3.Start + ")- feature1.Start ("
								+ feature2.Start + ") < nMaxWidth(" + minWidthForMultipleReflective + ")", mnTabLevel);
							mFileLogger.WriteLine("&& feature2.Start (" + feature3.Start + ") - feature.Start (" + 
								feature1.Start + ")> nMinWidth(" + minWidthForFODBump + ")", mnTabLevel);
							mFileLogger.WriteLine("&& feature3.Start(" + feature4.Start + ")- feature2.Start ("
								+ feature3.Start + ") < nMaxWidth(" + minWidthForMultipleReflective +
								")", mnTabLevel);
							mFileLogger.WriteLine("&& feature3.Start (" + feature4.Start + ") - feature.Start (" +
								feature1.Start + ")> nMinWidth(" + minWidthForFODBump + ")", mnTabLevel);
							mFileLogger.WriteLine();
							++mnTabLevel;
							FeatureToFileLogger(feature1);
							FeatureToFileLogger(feature2);
							FeatureToFileLogger(feature3);
							FeatureToFileLogger(feature4);
							--mnTabLevel;
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("1st Rising:  " + DbStr(firstValue), mnTabLevel);
							mFileLogger.WriteLine("2nd Rising:  " + DbStr(TraceData[feature2.Start]), mnTabLevel);
							mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature3.Start]), mnTabLevel);
							mFileLogger.WriteLine("2nd Falling: " + DbStr(lastValue), mnTabLevel);
						}

						// When the last falling edge's data is more than THRESHOLD_ScanNoiseLimit
						// above the first rising edge's data, that falling edge is dropped, and
						// the same index is tried again against the shorter patterns.
						if ((lastValue - firstValue) > THRESHOLD_ScanNoiseLimit)
						{
							if( mnLogLevel > 0 )
							{
								mFileLogger.WriteLine();
								mFileLogger.WriteLine("2nd falling (" + lastValue + ") - curRisingVal (" + firstValue + 
									") > RISING_FALLING_THRESHOLD (" + THRESHOLD_ScanNoiseLimit + ")", mnTabLevel);
								mFileLogger.WriteLine("Removing 2nd falling feature and retrying current feature(" + i
									+ ").", mnTabLevel);
							}

							// flag the last element of the series for deletion
							features.RemoveAt(i+3);

							// Redo to see if, with the last event deleted, the second event is now proper
							--i;

							continue;
						}

						feature1.FeatureType = FeatureTypes.MultipleReflective;
						lastReflectiveIndex = i;
						// Feature1 now spans to the fourth edge's end; removing from the highest
						// index down keeps the lower indices valid.
						feature1.EndLocation = feature1.End = features[i+3].End;

						features.RemoveAt(i+3);			// event three deleted
						features.RemoveAt(i+2);			// event two  deleted
						features.RemoveAt(i+1);			// event one  deleted

						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Set feature type to MultipleReflective", mnTabLevel);	
						}
					}
					else if (feature3 != null && feature2.FeatureType == FeatureTypes.Falling
							&& feature3.FeatureType == FeatureTypes.Falling
							&& feature3.Start - feature2.Start < minWidthForMultipleReflective
							&& feature3.Start - feature1.Start > minWidthForFODBump)
					{
						// Treat it as one rising and set a variable to delete falling 2 for 
						// future detection
						int firstValue = TraceData[feature1.Start];
						int lastValue = TraceData[feature3.Start];

						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("1 rising, 2 falling", mnTabLevel);
							mFileLogger.WriteLine("&& feature1.Start (" + feature2.Start + ") - feature.Start (" +
								feature1.Start + ") < nMaxWidth(" + minWidthForMultipleReflective + ")", mnTabLevel);
							mFileLogger.WriteLine("&& feature2.Start(" + feature3.Start + ")- feature1.Start ("
								+ feature2.Start + ") < nMaxWidth(" + minWidthForMultipleReflective + ")", mnTabLevel);
							mFileLogger.WriteLine("&& feature2.Start (" + feature3.Start + ") - feature.Start (" + 
								feature1.Start + ")> nMinWidth(" + minWidthForFODBump + ")", mnTabLevel);
							mFileLogger.WriteLine();
							++mnTabLevel;
							FeatureToFileLogger(feature1);
							FeatureToFileLogger(feature2);
							FeatureToFileLogger(feature3);
							--mnTabLevel;
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("1st Rising:  " + DbStr(firstValue), mnTabLevel);
							mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature2.Start]), mnTabLevel);
							mFileLogger.WriteLine("2nd Falling: " + DbStr(lastValue) , mnTabLevel);
						}

						if (mUseOrigAutoEvents)
							feature1.FeatureType = FeatureTypes.MultipleReflective;
						else
						{
							// This is the same level check as for the four-edge pattern; here it
							// drops the second falling edge and retries.
							if ((lastValue - firstValue) > THRESHOLD_ScanNoiseLimit )
							{
								if( mnLogLevel > 0 )
								{
									mFileLogger.WriteLine();
									mFileLogger.WriteLine("2nd falling (" + lastValue + ") - curRisingVal (" + firstValue
										+ ") > RISING_FALLING_THRESHOLD (" + THRESHOLD_ScanNoiseLimit + ")",
										mnTabLevel);
									mFileLogger.WriteLine("Removing 2nd falling feature and retrying current feature(" + i
									+ ").", mnTabLevel);
								}

								features.RemoveAt(i+2);
								
								// Redo to see if, with the last event deleted, the second event is now proper
								--i;

								continue;
							}

							// Rising Max is negative, so this compares the falling peak with three
							// quarters of the rising peak's size. A rising peak of -4000 and a
							// falling peak of 2500 give 2500 < 3000, so the edges form a single
							// Reflective feature.
							if (feature2.Max < -feature1.Max * 0.75)
								feature1.FeatureType = FeatureTypes.Reflective;
							else
								feature1.FeatureType = FeatureTypes.MultipleReflective;

							lastReflectiveIndex = i;
						}

						feature1.EndLocation = feature1.End = feature3.End;

						features.RemoveAt(i+2);			// out of order - remove 3rd event
						features.RemoveAt(i+1);			// out of order - remove 2nd event

						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Set feature type to " + feature1.FeatureType, mnTabLevel);	
						}
					}
					else if( feature2.FeatureType == FeatureTypes.Falling 
						&& feature2.Start - feature1.Start > minWidthForFODBump )
					{
						bSinglePair = true;

						bool tooWideForSingle = (feature2.Start - feature1.Start > mnPulseWidthInPointsX5);
						feature1.FeatureType = ( tooWideForSingle ) ? FeatureTypes.MultipleReflective :
							FeatureTypes.Reflective;

						lastReflectiveIndex = i;
						feature1.EndLocation = feature1.End = feature2.End;

						features.RemoveAt(i+1);

						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("1 Rising, 1 Falling - Check for Single or Multiple", mnTabLevel);
							mFileLogger.WriteLine("&& feature1.Start (" + feature2.Start + ") - feature.Start (" +
								feature1.Start + ") < nMaxWidth(" + minWidthForMultipleReflective + ")", mnTabLevel);
							mFileLogger.WriteLine("&& feature1.Start (" + feature2.Start + ") - feature.Start (" +
								feature1.Start + ") > nMinWidth(" + minWidthForFODBump + ")", mnTabLevel);
							mFileLogger.WriteLine("tooWideForSingle = feature1.Start (" + feature2.Start + ") - feature.Start (" +
								feature1.Start + ") > mnPulseWidthInPointsX2 (" + mnPulseWidthInPointsX2 + ")", mnTabLevel);
							mFileLogger.WriteLine("tooWideForSingle: " + tooWideForSingle, mnTabLevel);
							mFileLogger.WriteLine();
							++mnTabLevel;
							FeatureToFileLogger(feature1);
							FeatureToFileLogger(feature2);
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("1st Rising:  " + DbStr(TraceData[feature1.Start]), mnTabLevel);
							mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature2.Start]), mnTabLevel);
							--mnTabLevel;
						}
					}
					else if (feature3 != null && feature2.FeatureType == FeatureTypes.Rising
						&& feature3.FeatureType == FeatureTypes.Falling
						&& feature3.Start - feature2.Start < minWidthForMultipleReflective
						&& feature3.Start - feature1.Start > minWidthForFODBump
						&& feature2.Start - feature1.Start < mnPulseWidthInPointsX2)
					{
						// The two rising edges are less than two pulse widths apart. If they are
						// closer than the bump width the result is MultipleNonReflective;
						// otherwise it is MultipleReflective.
						bool bFODBump = feature2.Start - feature1.Start < minWidthForFODBump;

						// Flag it as either a reflective event or a FOD bump depending on variable
						feature1.FeatureType = ( bFODBump ) ? FeatureTypes.MultipleNonReflective :
							FeatureTypes.MultipleReflective;

						lastReflectiveIndex = i;
						feature1.EndLocation = feature1.End = feature3.End;

						features.RemoveAt(i+2);
						features.RemoveAt(i+1);

						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("2 Rising, 1 Falling - Check for Single or Multiple", mnTabLevel);
							++mnTabLevel;
							mFileLogger.WriteLine("&& feature2.Start(" + feature3.Start + ") - feature1.Start ("
								+ feature2.Start + ") < nMaxWidth(" + minWidthForMultipleReflective + ")", mnTabLevel);
							mFileLogger.WriteLine("&& feature2.Start (" + feature3.Start + ") - feature.Start (" + 
								feature1.Start + ") > nMinWidth(" + minWidthForFODBump + ")", mnTabLevel);
							mFileLogger.WriteLine("bFODBump = feature1.Start (" + feature2.Start + ") - feature.Start () < nMinWidth("
								+ minWidthForFODBump + ")", mnTabLevel);
							mFileLogger.WriteLine("bFODBump:     " + bFODBump, mnTabLevel);
							mFileLogger.WriteLine();
							++mnTabLevel;
							FeatureToFileLogger(feature1);
							FeatureToFileLogger(feature2);
							FeatureToFileLogger(feature3);
							--mnTabLevel;
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("1st Rising:  " + DbStr(TraceData[feature1.Start]), mnTabLevel);
							mFileLogger.WriteLine("2nd Rising:  " + DbStr(TraceData[feature2.Start]), mnTabLevel);
							mFileLogger.WriteLine("1st Falling: " + DbStr(TraceData[feature3.Start]), mnTabLevel);
							--mnTabLevel;
						}
					}
					else
					{
						// A lone rising edge becomes Reflective only if no reflective feature has
						// been set yet; fine tuning is skipped for it either way.
						if( bHasReflective )
							continue;

						feature1.FeatureType = FeatureTypes.Reflective;
						bHasReflective = true;
						continue;
					}

					bHasReflective = true;

					// now fine tune the current feature
					if( mnLogLevel > 0 )
					{
						mFileLogger.WriteLine();
						mFileLogger.WriteLine("Using current feature fine tuning start and end.", mnTabLevel);
						++mnTabLevel;
						mFileLogger.WriteLine("Removing feature1" + (!bSinglePair ? " and feature2 from feature list." : ""),
							mnTabLevel);
						mFileLogger.WriteLine();
						--mnTabLevel;
						mFileLogger.WriteLine("Looking back for first positive slope out of the Noise Floor.", mnTabLevel);
					}

					// Move prior to the backed-up line.
					bool bContinue = true;
					bool bFoundStart = false;

					int tmpFeatureStart;

					// Walks back up to four pulse widths from the start. A derivative at the noise
					// floor stops the whole matching loop; for a non-single pair this applies only
					// beyond the first pulse width. A positive derivative sets the start just
					// after it.
					for (tmpFeatureStart = feature1.Start - 1; 
						tmpFeatureStart > Math.Max(feature1.Start - mnPulseWidthInPointsX4, -1); tmpFeatureStart--)
					{
						if (TraceDx[tmpFeatureStart] <= noiseFloorThreshold)
						{
							if (bSinglePair 
								|| (!bSinglePair && tmpFeatureStart > mnPulseWidthInPoints))
							{
								bContinue = false;
								break;
							}
						}

						if (TraceDx[tmpFeatureStart] > 0)
						{
							bFoundStart = true;
							++tmpFeatureStart;
							break;
						}
					}

					if( !bContinue )
					{
						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Noise Floor detected - quitting", mnTabLevel--);
						}

						// Leaving the loop here skips matching for all remaining edges; they are
						// then removed as unused below.
						break;
					}

					if (bFoundStart == false)
					{
						if( mnLogLevel > 0 )
						{
							mFileLogger.WriteLine();
							mFileLogger.WriteLine("Not found changing reflective feature point from " +
								tmpFeatureStart + " to " + feature1.Start, mnTabLevel);
						}

						// Begin at edge of feature
						tmpFeatureStart = feature1.Start;
					}

					// The statistics window reaches three pulse widths back, but not before the
					// previous feature's end or index 0.
					int beginFeaturePoint = feature1.Start - mnPulseWidthInPointsX3;
					
					if (i > 0 && beginFeaturePoint < features[i-1].End)
						beginFeaturePoint = features[i-1].End;

					if (beginFeaturePoint < 0)
						beginFeaturePoint = 0;

					bool bStartAfterBegin = tmpFeatureStart > beginFeaturePoint;

					// The start moves forward to the first point whose derivative drops below
					// minus three standard deviations of the window, plus 50 when the start is not
					// after the window begin. The threshold is never above -100: a deviation of 40
					// gives -120, while one of 20 gives -60, which becomes -100. If no point
					// qualifies, the start ends unchanged.
					if( bStartAfterBegin || bSinglePair )
					{
						// Set limits on standard deviation
						int lowDiffPoint = bStartAfterBegin ? beginFeaturePoint : tmpFeatureStart;
						int highDiffPoint = bStartAfterBegin ? tmpFeatureStart : beginFeaturePoint;
						int deviationOffset = bStartAfterBegin ? 0 : 50;

						// Get sd and set pulse at a certain number of sd limits
						int deviationThreshold = 3 * MathEx.StandardDeviation(TraceDx, lowDiffPoint, highDiffPoint);
						deviationThreshold = -(Math.Abs(deviationThreshold) + deviationOffset);
						deviationThreshold = Math.Min(deviationThreshold, -100);

						for ( ; tmpFeatureStart <= feature1.Start; ++tmpFeatureStart)
						{
							if (TraceDx[tmpFeatureStart] < deviationThreshold)
								break;
						}
					}

					// The final start is one point before that crossing, but never below 0.
					feature1.Start = Math.Max(0, tmpFeatureStart - 1);

					if( mnLogLevel > 0 )
					{
						mFileLogger.WriteLine();
						++mnTabLevel;
						FeatureToFileLogger(feature1);
						--mnTabLevel;
						mFileLogger.WriteLine("Done Fine Tuning Start", mnTabLevel);
					}

					int lastMultipleReflectiveEndPoint = nEndPoint;

					// The tail is extended by pulse length: 20000 ns or more adds a tenth of the
					// pulse width in points, more than 1000 ns a fifth, and 1000 ns or less a
					// half. Example: 40 points at 500 ns add 20 points. The end never passes the
					// next feature's start or nEndPoint.
					int tempReflections = mnPulseWidthInPoints / 10;
					if (nTotalPulseWidth >= 20000)
						tempReflections = mnPulseWidthInPoints / 10;
					else if (nTotalPulseWidth > THRESH_Falling)
						tempReflections = mnPulseWidthInPoints / 5;
					else if (nTotalPulseWidth <= THRESH_Falling)
						tempReflections = mnPulseWidthInPoints / 2;

					int newEndLocation = feature1.End + tempReflections;

					Feature followingFeature = (i < features.Count - 1) ? features[i+1] : null;

					if( followingFeature != null )
						newEndLocation = Math.Min(followingFeature.Start, newEndLocation);
					
					feature1.EndLocation = feature1.End = Math.Min(nEndPoint, newEndLocation);

					if (feature1.End - feature1.EndLocation > mnPulseWidthInPointsX6 && feature1.Start > mnPulseWidthInPointsX3)
					{
						if (feature1.EndLocation > LONG_TAIL_FRACTION * mnLimitPoint
							|| feature1.End >= lastMultipleReflectiveEndPoint - 2)
						{
							feature1.FeatureType = FeatureTypes.End;
							nEndPoint = feature1.End - 1;

							if( mnLogLevel > 0 )
							{
								mFileLogger.WriteLine("Tail is too long", mnTabLevel);
								++mnTabLevel;
								mFileLogger.WriteLine("feature.End (" + feature1.End + ") - feature.EndLocation (" + feature1.EndLocation + ") = "
									+ (feature1.End - feature1.EndLocation) + " > mnPulseWidthInPoints * 5 (" + 
									mnPulseWidthInPointsX5 + ")", mnTabLevel);
								--mnTabLevel;
							}

							break;
						}
					}

					if( mnLogLevel > 0 )
					{
						bool bFoundSlope = feature1.End != lastMultipleReflectiveEndPoint;

						mFileLogger.WriteLine();
						mFileLogger.WriteLine("Fine Tuning end looking for first slope < 500", mnTabLevel);
						mFileLogger.WriteLine("Slope Found: " + bFoundSlope, mnTabLevel);
						++mnTabLevel;
						FeatureToFileLogger(feature1);
						--mnTabLevel;
						mFileLogger.WriteLine("Done Fine Tuning end", mnTabLevel);
					}

					if( mnLogLevel > 0 )
					{
						mFileLogger.WriteLine();
						mFileLogger.WriteLine("Matched rising and falling edges for a reflective event: " +
							(features.Count - 1), mnTabLevel);
						++mnTabLevel;
						FeatureToFileLogger(feature1);
						--mnTabLevel;
					}
				}
			}

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Done Matching transitions for reflective features: " + features.Count,
					--mnTabLevel);
				mFileLogger.WriteLine();
				mFileLogger.WriteLine("Culling remaining Rising and Falling features.", mnTabLevel++);
			}

			// Mark the noise end after the last reflective feature
			if( !mUseOrigAutoEvents )
			{
				// Marks where closely spaced leftover edges suggest noise. After a merged
				// reflective feature, counting starts with the gap between the first two features
				// after it, and four close gaps in a row (each shorter than half a pulse width)
				// mark the first feature of that run NoiseEnd. Without one, the last feature whose
				// gap to its predecessor is at least half a pulse width is marked instead.
				int filterWidth = mnPulseWidthInPoints / 2;

				if( lastReflectiveIndex >= 0 )
				{
					if (features[lastReflectiveIndex].FeatureType != FeatureTypes.End)
					{
						int totalFound = 0;
						int beforeFound = -1;

						for (int j=lastReflectiveIndex+2; j<features.Count; j++)
						{
							if( features[j].Start - features[j-1].End < filterWidth )
							{
								if( ++totalFound == 1 )
									beforeFound = j-1;

								if( totalFound > 3 )
								{
									features[beforeFound].FeatureType = FeatureTypes.NoiseEnd;
									break;
								}
							}
							else
							{
								beforeFound = -1;
								totalFound = 0;
							}
						}
					}
				}
				else
				{
					for (int j=features.Count-1; j>0; j--)
					{
						if (features[j].Start - features[j-1].End >= filterWidth)
						{
							features[j].FeatureType = FeatureTypes.NoiseEnd;
							break;
						}
					}
				}
			}

			// Remove leftover, unused hits
			int nUnused = 0;
			int nUnusedRising = 0;
			int nUnusedFalling = 0;

			// Backward iteration keeps the unvisited indices valid while unmatched Rising and
			// Falling features are removed; the counters are updated only when logging.
			for (int j=features.Count-1; j>=0; j--)
			{
				Feature feature = features[j];

				if( feature.IsRising || feature.IsFalling )
				{
					if( mnLogLevel > 0 )
					{
						mFileLogger.WriteLine("Removing unused ref feature: " + ( j + 1 ), mnTabLevel);
						++mnTabLevel;
						FeatureToFileLogger(feature);
						--mnTabLevel;

					    ++nUnused;
						
						if( feature.IsRising )
							++nUnusedRising;
						else if ( feature.IsFalling )
							++nUnusedFalling;
					}

					features.Remove(feature);
				}
			}

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine(string.Format("Removed {0} features: {1} Rising and {2} Falling leaving {3}",
					nUnused, nUnusedRising, nUnusedFalling, features.Count), mnTabLevel + 1);
			}

			if( mnLogLevel > 0 )
			{
				mFileLogger.WriteLine("Done Culling remaining Rising and Falling features.", --mnTabLevel);
				mFileLogger.WriteLine("Done RefFeaureScan: " + features.Count, --mnTabLevel);

				if( mnLogLevel > 1 )
				{
					int[] logThreshold = new int[nArraySize];
					int[] logThreshold34 = new int[nArraySize];
					int[] logThreshold2 = new int[nArraySize];
					int[] logThreshold342 = new int[nArraySize];
					int[] logThreshold452 = new int[nArraySize];

					for (int j=0; j<nArraySize; j++)
					{
						logThreshold[j] = -thresholds[j];
						logThreshold34[j] = thresholds[j] * 3 / 4;
						logThreshold2[j] = -thresholds2[j];
						logThreshold342[j] = thresholds2[j] * 3 / 4;
						logThreshold452[j] = thresholds2[j] * 4 / 5;
					}

					FileLogger logger = null;
					string fileName = String.Format("RefFeatureScan{0}.csv", mTrace.Wavelength);
					SetupLogging(fileName, mnLogLevel, true, ref logger);

                    List<KeyValuePair<string, int[]>> list = new List<KeyValuePair<string, int[]>>(15);
                    
                    list.Add(new KeyValuePair<string, int[]>("TraceData", TraceData));
					list.Add(new KeyValuePair<string, int[]>("TraceDx", TraceDx));
					list.Add(new KeyValuePair<string, int[]>("TraceSlope", TraceSlope));
					list.Add(new KeyValuePair<string, int[]>("filt", filt));
					list.Add(new KeyValuePair<string, int[]>("filt2", filt2));
					list.Add(new KeyValuePair<string, int[]>("thresholds", thresholds));
					list.Add(new KeyValuePair<string, int[]>("-thresholds", logThreshold));
					list.Add(new KeyValuePair<string, int[]>("thresholds * 3 / 4", logThreshold34));
					list.Add(new KeyValuePair<string, int[]>("thresholds2", thresholds2));
					list.Add(new KeyValuePair<string, int[]>("-thresholds2", logThreshold2));
					list.Add(new KeyValuePair<string, int[]>("thresholds2 * 3 / 4", logThreshold342));
					list.Add(new KeyValuePair<string, int[]>("thresholds2 * 4 / 5", logThreshold452));
					list.Add(new KeyValuePair<string, int[]>("absData", absData));
					list.Add(new KeyValuePair<string, int[]>("absClamp", absClamp));
					DumpPointsToLogger(list, logger);

					logger.Close();
				}
			}
		}

		/// <summary>
		/// Sets the right-side fit window. The far edge lies 10 pulse widths past nEndIndex, times
		/// the try number (times 4 more when the pulse is under 10 points), but at most 2 points
		/// before the next feature and not past mnLimitPoint. The near edge always ends at
		/// nEndIndex + 10, and both become nEndIndex + 10 when it passes the far edge. Example: end
		/// 500, pulse 20 points, try 1, next feature at 650 gives far 648 and near 510. With no
		/// next feature (-1) both stay 0.
		/// </summary>
		private void SetLSALocations(int nEventIndex, int nEndIndex, int nPrevious, int nNext, int nTry,
			out int nFarLeft, out int nNearLeft, out int nNearRight, out int nFarRight )
		{
			SetLSALocations(nEventIndex, nPrevious, nTry, out nFarLeft, out nNearLeft );
			nFarRight	= 0;
			nNearRight	= 0;

			if( nNext != -1 )
			{
				int multiplier = 1;

				if( mnPulseWidthInPoints < 10 )
					multiplier += 3;

				multiplier *= nTry;

				nFarRight = nEndIndex + multiplier * mnPulseWidthInPoints * 10;

				if( nFarRight > nNext - 2 )
					nFarRight = nNext - 2;
				if( nFarRight > mnLimitPoint )
					nFarRight = mnLimitPoint;
				
				nNearRight = nEndIndex + 10 - 9;

				if( nNearRight < nEndIndex + 10 )
					nNearRight = nEndIndex + 10;

				if( nNearRight > nFarRight ) 
					nNearRight = nFarRight = nEndIndex + 10;
			}
		}

		/// <summary>
		/// Sets the left-side fit window. The far edge lies 10 pulse widths times the multiplier
		/// before nEventIndex, but not before nPrevious + 1, and the near edge always ends at
		/// nEventIndex - 2. If the near edge falls before the far edge, both become nEventIndex -
		/// 2. Example: event 1000, pulse 20 points, try 2, previous end 800 gives far 801 and near
		/// 998. With no previous feature both stay 0.
		/// </summary>
		private void SetLSALocations(int nEventIndex, int nPrevious, int nTry,
			out int nFarLeft, out int nNearLeft)
		{
			nFarLeft	= 0;
			nNearLeft	= 0;

			if( nPrevious != -1 )
			{
				int multiplier = 1;

				if( mnPulseWidthInPoints < 10 )
					multiplier += 3;

				multiplier *= nTry;

				nFarLeft = nEventIndex - multiplier * mnPulseWidthInPoints * 10;

				if( nFarLeft < nPrevious + 1 )
					nFarLeft = nPrevious + 1;

				nNearLeft = nEventIndex - 10 + 9;
				
				if( nNearLeft > nEventIndex - 2 )
					nNearLeft = nEventIndex - 2;
				if( nNearLeft < nFarLeft )
					nNearLeft = nFarLeft = nEventIndex - 2;
			}
		}

		/// <summary>
		/// Sets trace.FiberID from the test-box events, first resetting it to 0. Type1 boxes need
		/// the last two events both to have reflectance in [TR_REFL_THRESH, 0). Type3 boxes drop
		/// the events after the last box reflection, turn that reflection into the End event and
		/// remove events from between it and the previous box reflection. A fibre found there also
		/// matches or adds a Link End event one lead-in length before the reflection. Type4 and
		/// other types leave the ID at 0, and a Link End comment found before a Link Start comment
		/// clears it.
		/// </summary>
		private void ValidateFiberIDEvents(CTrace trace, int[] TraceData)
		{
			int nFiberID = 0;
			trace.FiberID = nFiberID;

			if( trace.TR == null )
				return;

			switch( trace.TR.Type )
			{
				case TRTypes.Type1:
					// there must be at least one event after the TR box so that
					// we can determine where the box is
					if (trace.Events.Count >= 2)
					{
						// Restrict Determine TR Box location by using the markers OR the reflectance of the last event
						if( trace.Events[trace.Events.Count-1].Reflectance < 0 &&
							trace.Events[trace.Events.Count-1].Reflectance >= TR_REFL_THRESH &&
							trace.Events[trace.Events.Count-2].Reflectance < 0 &&
							trace.Events[trace.Events.Count-2].Reflectance >= TR_REFL_THRESH)
						{
							nFiberID = FindFiberID(trace);
						}
					}
					break;
				case TRTypes.Type3:					
					// there must be at least one event after the TR box so that
					// we can determine where the box is
					if (trace.Events.Count >= 2)
					{
						int trIndex = -1;

						for (int i=trace.Events.Count-1; i>=0; --i)
						{
							if( trace.Events[i].Reflectance < 0 &&
								trace.Events[i].Reflectance >= TR_REFL_THRESH)
							{
								if( mnLogLevel > 0 )
									mFileLogger.WriteLine("Last reflective event found at " + i +
										". Deleting subsequent events.", 2);
								
								// remove out the events past the TR box point of reflection.
								while (i < trace.Events.Count - 1)
									trace.Events.RemoveAt(i+1);

								// Remark the TR Event to the last End Event in list.
								trace.Events[i].Type = EventTypes.End;
								trace.Events[i].Loss = 0;
								trace.Events[i].Markers[2].Location.RawMillimeters = 0;
								trace.Events[i].Markers[3].Location.RawMillimeters = 0;

								if( mnLogLevel > 0 )
									mFileLogger.WriteLine("Remarked End event: "
										+ trace.Events[i].ToString(), 2);
								break;
							}
						}

						// The search for the previous box reflection starts at Count - 2, so the
						// End event just set is not found again.
						for (int i=trace.Events.Count-2; i>=0; --i)
						{
							if (trace.Events[i].Reflectance < 0 &&
								trace.Events[i].Reflectance >= TR_REFL_THRESH)
							{
								trIndex = i;
								break;
							}
						}

						if (trIndex == -1)
						{
							if( mnLogLevel > 0 )
								mFileLogger.WriteLine("TR Box not found. Must have two reflective events at the end.", 1);

							break;
						}

						// remove out the events between the TR box point of reflection and
						// the end or link loss.  Note that we had to skip the 1st
						// event after the TR event because that just tells us how far the TR box
						// is from the start of the fiber.
						for (int j=trIndex+1; j<trace.Events.Count-1; ++j)
						{
							if( mnLogLevel > 0 )
								mFileLogger.WriteLine("Removing event between TR events ("
									+ j + "): " + trace.Events[j].ToString(), 2);

							trace.Events.RemoveAt(j);
							--j;
						}

						nFiberID = FindFiberID(trace);

						if (nFiberID != 0)
						{
							// We have to have at least one event after the TR box or we
							// could not have a TR box ID
							TraceDistance startPoint = new TraceDistance(trace,  trace.Events[trIndex].Location.RawMillimeters -
								trace.TR.LeadInLength.RawMillimeters);
							
							TraceDistance width = new TraceDistance(trace);
							width.Points = mnPulseWidthInPoints;
							MatchOrAddEvent(TraceData, trace.Events, startPoint, width, "Link End");
						}
					}
					else
					{
						if( mnLogLevel > 0 )
							mFileLogger.WriteLine("TR Box not found. Not enough events. Must have at least 2.", 1);
					}
					break;
				case TRTypes.Type4:
					break;
			}

			// If the TR Events were not detected, it is possible that the Link End event could have been.
			// Try to remove it to decrease user confusion.

			int linkStart = -1;
			int linkEnd = -1;

			// The last event whose comment contains each label is the one kept, so repeated labels
			// resolve to the later event.
			for (int i=0; i<trace.Events.Count; ++i)
			{
				if( trace.Events[i].Comment.IndexOf("Link Start") >= 0 )
					linkStart = i;
				
				if( trace.Events[i].Comment.IndexOf("Link End") >= 0 )
					linkEnd = i;
			}

			// A Link End before the Link Start cannot bound a link, so the label is stripped and
			// the fibre ID reset.
			if( linkStart != -1 && linkEnd != -1 && linkEnd < linkStart )
			{
				nFiberID = 0;
				trace.Events[linkEnd].Comment = trace.Events[linkEnd].Comment.Replace("Link End", string.Empty);
				
				if( mnLogLevel > 0 )
					mFileLogger.WriteLine("Link End Event (" + linkEnd + ") before start (" + linkStart + 
						"). Fiber ID Invalid.",2);
			}
			
			trace.FiberID = nFiberID;
		}

		/// <summary>
		/// Subtracts the mean of the small leading values from every element. Only points within
		/// the first THRESH_Falling, the first half of the array and mnLimitPoint enter the mean,
		/// and only when their absolute value is under 500 (original modes) or 100. Example with
		/// the 100 limit: leading values 10, -4, 300 and 6 give (10 - 4 + 6) / 3 = 4, so 4 is
		/// subtracted everywhere. With no qualifying values nothing changes. The mean is fixed
		/// before any write, so both arrays may be the same, as both callers here pass.
		/// </summary>
		private void ZeroRestore(int[] InputArray, int[] OutputArray)
		{
			int nSum = 0;
			int nNumSum = 0;
			int nLastTest;

			// If the automatic levels are employed then don't 
			// use the original line up
			nLastTest = (mUseOrigAutoEvents == true || mbUseOrig2AutoEvents == true) ? 500 : 100;


			//Delta dB amount is calc'd by finding the avg of the low
			// diff values
			int i;
			for (i=0; i<THRESH_Falling && i<InputArray.Length / 2 && i<mnLimitPoint; ++i)
			{
				if (Math.Abs(InputArray[i]) < nLastTest)
				{
					nSum += InputArray[i];
					++nNumSum;
				}
			}

			int deltaOffset = 0;

			if (nNumSum != 0)
				deltaOffset = nSum / nNumSum;

			for (i=0; i<InputArray.Length; ++i)
				OutputArray[i] = InputArray[i] - deltaOffset;
		}
		#endregion Methods

		#region IAutoEvents Members

		/// <summary>
		/// Rebuilds the event list for the trace and returns the number of events. CalcPWPts and
		/// FindEnd must run before FeatureScan, which reads mTraceData and mnLimitPoint and may
		/// shorten mnLimitPoint. ProcessEvents turns the features into events, and link start,
		/// test-box or receive-cable handling then trims the list before the thresholds are
		/// applied. The finally block closes the log and resumes change notifications, even after
		/// an exception or the early empty-trace return.
		/// </summary>
		public override int CreateEvents(bool useSlope)
		{
			try {
				// Speed up processing by not sending so many change events.
				mTrace.SuspendChangedEvent();

				mbUseSlope = useSlope;

				mnTabLevel = 0;
				SetupLogging( String.Format("AutoEvents{0}.log",
					mTrace.Wavelength), mnLogLevel, true );

				int nArraySize = mTrace.DataPointCount;

				if (nArraySize == 0)
				{
					CloseLogger("No Data Points to process!");
					return 0;
				}

				string message = string.Empty;
				CalcPWPts(true, out message);
				CheckLaunchCable(out message);
				// FindEnd refreshes mTraceData, the noise floor, mnLowestData and mnLimitPoint,
				// and processes dropouts in mTraceData.
				FindEnd(4, true, true);

				if( mnLogLevel > 0 )
				{
					mFileLogger.WriteLine("Creating Events for Trace: " + mTrace.Filename, mnTabLevel);
					++mnTabLevel;
					mFileLogger.WriteLine("FiberType:  " + mTrace.FiberType.ToString().PadLeft(7), mnTabLevel);
					mFileLogger.WriteLine("Wavelength: " + FormatStr((int) mTrace.Wavelength), mnTabLevel);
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
					mFileLogger.WriteLine("Data Point Spacing:     " + FormatStr((double) (mTrace.Range.InCurrentUnits / mTrace.DataPointCount), 2)
						+ " " + mTrace.Range.DistanceUnitsAbbrev, mnTabLevel);

					string units = mTrace.Range.DistanceUnitsAbbrev;
					double distRatio = (double) (mTrace.DataPointCount / mTrace.Range.InCurrentUnits);

					mFileLogger.WriteLine("Points per " + units.PadRight(4) + ":        " +
						PointStr(distRatio, 2), mnTabLevel);

					mFileLogger.WriteLine("ScanNoiseLimitIndex:    " + PointStr(mnLimitPoint), mnTabLevel);
					mFileLogger.WriteLine("ScanNoiseLimitIndex:    " + LocStr(mnLimitPoint), mnTabLevel);
					mFileLogger.WriteLine();
					mFileLogger.WriteLine("Starting analysis", mnTabLevel);
					mFileLogger.WriteLine("Clearing all events", mnTabLevel);
				}

				mTrace.Events.Clear();

				FeatureCollection features = FeatureScan(mTraceData, mTrace.FrontPanelOffset.Points, ref mnLimitPoint);

				TraceSpan expectedEventWidth = new TraceSpan(mTrace);
				expectedEventWidth.SetInUnits(DistanceUnitTypes.Meters, DistWindowForPW(mTrace.PulseWidth));

				// With a launch cable, a Link Start feature is matched or added at the user offset
				// past the front panel, and all features before it are set to None so that
				// ProcessEvents skips them.
				if( mTrace.UserOffset.Points > 0 )
				{
					TraceSpan startPoint = mTrace.UserOffset +
						mTrace.FrontPanelOffset;

					int nPos = MatchOrAddFeature( features, startPoint,
						expectedEventWidth, "Link Start" );

					for (int i=0; i<nPos; i++)
						features[i].FeatureType = FeatureTypes.None;
				}

				// Convert each list element to an event
				ProcessEvents(features, mTraceData);

                // Even if no feature is detected for laucnh cable length (typically launch cable start),
                // always detect it using launch spool starts
				if (mTrace.UserOffset.Points > 0 && mTrace.Events.Count > 0)
				{
					int launchSTpos = -1;
					int nFrontPanelOffset = mTrace.FrontPanelOffset.Points;

					for (int i=0; i<mTrace.Events.Count; i++)
					{
						if (mTrace.Events[i].IsLinkStart)
						{
							launchSTpos = i;
							mTrace.UserOffset.Points = mTrace.Events[launchSTpos].Location.Points - nFrontPanelOffset;
							break;
						}
					}

					while (launchSTpos > 0)
					{
						mTrace.Events.RemoveAt(0);
						launchSTpos --;
					}
				}

				// Reset end event
				ApplyEndThreshold();
				
				if( mTrace.IsTRType )
					ValidateFiberIDEvents(mTrace, mTraceData);
				else if (mTrace.ReceiveCableLength.RawMillimeters > 0 && (mTrace.Events.Count) > 0)
				{
					CEvent findEvent = mTrace.Events[mTrace.Events.Count-1];

					TraceDistance startPoint = new TraceDistance(mTrace);
					startPoint.DistanceUnits = mTrace.DistanceUnits;
					
					startPoint.SetInUnits(DistanceUnitTypes.Meters, 
						findEvent.Location.GetInUnits(DistanceUnitTypes.Meters) -
						mTrace.ReceiveCableLength.GetInUnits(DistanceUnitTypes.Meters));

					if (startPoint.Points >= mTrace.UserOffset.Points)
					{
						int nPos = MatchOrAddEvent(mTraceData, mTrace.Events, startPoint,
							expectedEventWidth, "Link End");

						if (nPos >= 0)
						{
							// Remove any events after the link end to increase user detectability
							// of the link end event.
							while (nPos < mTrace.Events.Count-1)
								mTrace.Events.RemoveAt(mTrace.Events.Count-1);
							
							if( mUseOrigAutoEvents )
								mTrace.Events[nPos].Type = EventTypes.End;
						}
					}
				}

				ApplyEventThresholds();

				if( mTrace.Events.Count > 0)
					mTrace.Events.ActiveEventIndex = 0;

				mTrace.EvaluateThresholds();

				if( mnLogLevel > 0 )
				{
					int nBaseLevel = 3;

					mFileLogger.WriteLine(mTrace.Events.Count + " Events at the end of CreateEvents", 1);

					for (int i=0; i<mTrace.Events.Count; ++i)
					{
						if( i > 0 )
						{
							mFileLogger.WriteLine("Distance Between: " + 
								LocStr(mTrace.Events[i].Location - mTrace.Events[i-1].EndLocation), mnTabLevel - 1);
							mFileLogger.WriteLine();
						}

						CEvent anEvent = mTrace.Events[i];

						mFileLogger.WriteLine("Event " + ( i + 1 ) + " of " + mTrace.Events.Count, nBaseLevel - 1);
						mFileLogger.WriteLine("Start Point:      " + PointStr(anEvent.Location), nBaseLevel);
						mFileLogger.WriteLine("End Point:        " + PointStr(anEvent.EndLocation), nBaseLevel);
						mFileLogger.WriteLine("Start Location:   " + LocStr(anEvent.Location), nBaseLevel);
						mFileLogger.WriteLine("End Location:     " + LocStr(anEvent.EndLocation), nBaseLevel);
						mFileLogger.WriteLine();

						CCursors cursors = anEvent.Markers;

						for (int j=0; j<cursors.Count; ++j)
						{							
							mFileLogger.WriteLine("Marker " + ( j + 1 ) + " of " + cursors.Count, nBaseLevel);
							mFileLogger.WriteLine("Point:    " + PointStr(cursors[j].Location), nBaseLevel + 1);
							mFileLogger.WriteLine("Location: " + LocStr(cursors[j].Location), nBaseLevel + 1);
						}

						mFileLogger.WriteLine("Comment: " + anEvent.Comment, nBaseLevel);
						mFileLogger.WriteLine();
					}

					if( mTrace.TR != null )
						mFileLogger.WriteLine("Fiber ID: " + mTrace.FiberID, 2);
				}
			}
			finally {
				CloseLogger("Done Creating Events");
				
				// Finally after making sure to resume at least once more than suspending, fire the event
				mTrace.ResumeChangeEvent();
			}
			
			return mTrace.Events.Count;
		}

		/// <summary>
		/// Determines the scan noise limit of the trace data, which is used as the end point.
		/// </summary>
		public override TraceDistance FindEnd(int minPWiP, bool throwExc,
			bool cleanDropouts)
		{
			int nArraySize = mTrace.DataPointCount;
			TraceDistance endPoint	= new TraceDistance(mTrace);

			if( nArraySize == 0 )
				return endPoint;

			mTraceData = new int[nArraySize];
			mTrace.GetDataPointArray().CopyTo(mTraceData, 0);
			mTrace.NoiseFloorLevel = CalcNoiseFloor(mTraceData);

			mnLowestData = GenericValue<int, GenericInt>.FindMax(mTraceData, MIN_NOISE_FLOOR, 0, mTraceData.Length - 1);

			if( !mUseOrigAutoEvents )
				mnLowestData = (int) ( (float) mnLowestData * 0.95 );

			string message = string.Empty;
			CalcPWPts(true, out message);
			int startPoint = mTrace.FrontPanelOffset.Points;
			mnLimitPoint = EstablishScanNoiseLimit(mTraceData, startPoint, mnLowestData);

			endPoint.Points = mnLimitPoint;

			if( cleanDropouts )
				CleanDropouts(mTraceData, startPoint, mnLimitPoint, mnLowestData);
			
			return endPoint;
		}

		/// <summary>
		/// Returns the index where the saturated start of the trace ends, or -1. The trace is
		/// low-pass filtered over 20 points and differenced over 4. In the original mode, once 30
		/// zero-derivative points are counted past index 24, the first later point whose derivative
		/// reaches a level scaled from the trace range is the end. Otherwise, the first point with
		/// a positive derivative starts a forward search, and the first index CheckValue accepts is
		/// returned. usedAltMethod is false in the original mode and true otherwise.
		/// </summary>
		public override int FindEndOfSaturation(out bool usedAltMethod)
		{
			int nSTempSearchValue	= (mTrace.Wavelength == 1550) ? 9 : 25;
			usedAltMethod			= false;

			// Also stores the pulse width in points, which callers such as
			// DetermineEnhancedFeatures rely on afterwards.
			mnPulseWidthInPoints	= AutoEvents.CalcPulseWidthInPoints( mTrace );

			int nArraySize				= mTrace.DataPointCount;
			int[] dataArray				= new int[nArraySize];
			int[] absTraceData			= new int[nArraySize];
			int[] traceDx				= new int[nArraySize];

			mTrace.GetDataPointArray().CopyTo(dataArray, 0);
			LowPassFilter( dataArray, absTraceData, 0, nArraySize - 1, 20);
			BlockDerivative( absTraceData, traceDx, 0, nArraySize -1, 4);

			if( mnLogLevel > 1 )
			{
				DumpPoints("EndOfSat1.csv", "Data", dataArray, "LowPass", absTraceData, 
					"TraceDx", traceDx);
			}

			int endSatPoint = -1;

			if( mUseOrigAutoEvents == true )
			{
				int nCounter;
				int nZeroPasses = 0;

				// Zero-derivative points are counted over the whole search, not only in unbroken
				// runs.
				for (nCounter=24; nCounter<traceDx.Length; nCounter++)
				{
					if( traceDx[nCounter] == 0 )
					{
						if( ++nZeroPasses >= 30 )
							break;
					}
				}

				if( nZeroPasses >= 30 )
				{
					for ( ; nCounter<traceDx.Length; ++nCounter)
					{
						// The comparison level comes from integer division of the range in raw
						// millimetres.
						if( traceDx[nCounter] >= mTrace.Range.RawMillimeters / 12800000 )
						{
							endSatPoint = nCounter;
							break;
						}
					}
				}

				if( mnLogLevel > 0 )
				{
					if( endSatPoint != -1 )
						mFileLogger.WriteLine("End Of Saturation Found: " + endSatPoint, 1);
					else
						mFileLogger.WriteLine("End Of Saturation NOT Found", 1);
				}
			}
			else
			{
				// Find the first point with a rising slope
				int nStartThreshold = 1;
				int nStartPoint = 0;

				// nStartPoint stays 0 when no derivative reaches 1.
				for (int i=0; i<nArraySize; i++)
				{
					if( traceDx[i] >= nStartThreshold ) 
					{
						nStartPoint = i;
						break;
					}
				}

				int nPWInPoints_x2			= mnPulseWidthInPointsX2;
				int nAlternativeEvents_t	= 0;
				int foundEndPoint			= -1;
				bool bEndOfSaturationFound	= false;
				int nMaxConsecutive			= 0;
				int slopeThresh				= nSTempSearchValue;
				int nPosPt					= 0;

				// bEndOfSaturationFound is false here, so endSatPoint starts at -1, usedAltMethod
				// becomes true and the search below always runs.
				endSatPoint = bEndOfSaturationFound ? foundEndPoint : -1;
				usedAltMethod = !bEndOfSaturationFound;

				int newEndEventPoint		= endSatPoint;
				int nSearchValue			= 4;
				int nMaxValue				= 20;
				int nMinValue				= 3;
				int nConsecutiveNumbers		= 3;
				int nConsecutiveCount		= 0;
				int limitPoint				= 0;
				int minFoundPoint			= Int32.MaxValue;
				int nLowestPoint			= 0;

				if( !bEndOfSaturationFound )
				{
					// Find the lowest data value
					for (int i=0; i<nArraySize; i++)
					{
						if( dataArray[i] <= minFoundPoint )
						{
							minFoundPoint = dataArray[i];
							nLowestPoint = i + 1;
						}
					}

					limitPoint = nStartPoint;

					for (int i=limitPoint; i<nArraySize; i++)
					{
						int slope = traceDx[i];

						// The first index accepted by CheckValue becomes the end; if none is
						// accepted, newEndEventPoint keeps -1.
						if( CheckValue(dataArray, nStartPoint, i) )
						{
							newEndEventPoint = i;
							break;
						}

						if( slope < nMaxValue && slope > nMinValue && slope != nSearchValue )
						{
							nSearchValue = slope;
							nConsecutiveCount = 0;
						}

						if( slope == nSearchValue )
							++nConsecutiveCount;
						else
							nConsecutiveCount = 0;
					}
				}

				// Above log level 10 the details go to a separate log, and mFileLogger is restored
				// afterwards.
				if( mnLogLevel > 10 )
				{
					int nBaseLevel = 2;

					FileLogger oldLogger = mFileLogger;

					SetupLogging("EndOfSat.csv", 2, true);

					mFileLogger.WriteLine("SOS Point:                  " + FormatStr(nStartPoint), nBaseLevel);
					mFileLogger.WriteLine("SOS Location:               " + LocStr(nStartPoint), nBaseLevel);
					mFileLogger.WriteLine("End of Saturation found:    " + bEndOfSaturationFound, 1);
					mFileLogger.WriteLine("Initial EOS point:          " + FormatStr(endSatPoint), nBaseLevel);
					mFileLogger.WriteLine("Initial EOS Location:       " + LocStr(endSatPoint), nBaseLevel);
					mFileLogger.WriteLine("EOS point:                  " + FormatStr(newEndEventPoint), nBaseLevel);
					mFileLogger.WriteLine("EOS Location:               " + LocStr(newEndEventPoint), nBaseLevel);
					mFileLogger.WriteLine("Start Index for new end:    " + FormatStr(limitPoint), nBaseLevel);
					mFileLogger.WriteLine("Start Location for new end: " + LocStr(limitPoint), nBaseLevel);
					mFileLogger.WriteLine("Lowest dB Point for all:    " + FormatStr(nLowestPoint), nBaseLevel);
					mFileLogger.WriteLine("Lowest dB Location:         " + LocStr(nLowestPoint), nBaseLevel);
					mFileLogger.WriteLine("Lowest dB Value:            " + DbStr(minFoundPoint), nBaseLevel);
					mFileLogger.WriteLine();
					mFileLogger.WriteLine("BackScatter consecutive values found:                   " + 
						nAlternativeEvents_t, nBaseLevel);
					mFileLogger.WriteLine("Maximum number of consecutive BackScatter values found: " +
						nMaxConsecutive, nBaseLevel);
					mFileLogger.WriteLine("Number of increases of Backscatter range values:        " + (nPosPt + 1), nBaseLevel);
					mFileLogger.WriteLine("Current Maximum Backscatter range value:                " +
						slopeThresh, nBaseLevel);
					mFileLogger.WriteLine("Current Minimum Backscatter range value:                " + 0, nBaseLevel);
					mFileLogger.WriteLine();
					mFileLogger.WriteLine("Using Alternate Method: " + usedAltMethod, nBaseLevel);
					mFileLogger.WriteLine("Maximum Value:          " + nMaxValue, nBaseLevel);
					mFileLogger.WriteLine("Minimum Value:          " + nMinValue, nBaseLevel);
					mFileLogger.WriteLine("Consecutive Numbers:    " + nConsecutiveNumbers, nBaseLevel);
					mFileLogger.WriteLine("Consecutive Count:      " + nConsecutiveCount, nBaseLevel);
					mFileLogger.WriteLine();
					mFileLogger.WriteLine("Search Value utilized:  " + nSearchValue, nBaseLevel);
					mFileLogger.WriteLine();
					++nBaseLevel;
					mFileLogger.WriteLine("PulseWidth Points:       " + FormatStr(mnPulseWidthInPoints), nBaseLevel);
					mFileLogger.WriteLine("PulseWidth Points X 2:   " + FormatStr(nPWInPoints_x2), nBaseLevel);
					mFileLogger.WriteLine("PulseWidth Distance:     " + DbStr(mnPulseWidthInPoints), nBaseLevel);
					mFileLogger.WriteLine("PulseWidth Distance X 2: " + DbStr(nPWInPoints_x2), nBaseLevel);
					mFileLogger.WriteLine();

					if( mnLogLevel > 1 )
					{
						List<KeyValuePair<string, int[]>> list = new List<KeyValuePair<string, int[]>>(3);

						list.Add(new KeyValuePair<string, int[]>("Data", dataArray));
						list.Add(new KeyValuePair<string, int[]>("LowPass", absTraceData));
						list.Add(new KeyValuePair<string, int[]>("TraceDx", traceDx));
						DumpPointsToLogger(list);
					}

					CloseLogger("Done Finding End of Saturation");
					mFileLogger = oldLogger;
				}

				if( !bEndOfSaturationFound )
					return newEndEventPoint;

				return endSatPoint;
			}

			return endSatPoint;
		}
		#endregion
	}
}
