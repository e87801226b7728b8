/*
 * Finds and measures events on an optical time-domain trace. FindEnd copies the trace points into
 * mTraceData and sets the shared fields the scans read: noise floor, mnLowestData, pulse width in
 * points and the scan-noise limit point mnLimitPoint. CreateEvents calls FindEnd, builds a
 * FeatureCollection through FeatureScan (reflective scan, flat-slope end search, non-reflective
 * scan, then merging), and turns each feature into a CEvent through ProcessEvents, AddEvent and
 * ComputeLoss. It then prunes and relabels the events with the end, link and loss thresholds.
 * FindEndOfSaturation works on its own copy of the points. A positive log level writes a log and
 * CSV dumps beside the trace file.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Jalvinor.CF.IO;
using Jalvinor.CF.OTDR;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic {
	/// <summary>
	/// Works on one CTrace passed in at construction and keeps per-run state in fields, so FindEnd
	/// or CreateEvents must run before the private scans, which read mTraceData,
	/// mnPulseWidthInPoints and mnLimitPoint. Events are written straight into mTrace.Events.
	/// </summary>
	public class M710AutoEvents : IAutoEvents {
		/// <summary>
		/// Reflectance bound for the test reflector box. FindFiberID and ValidateFiberIDEvents
		/// treat an event as a box boundary only when its reflectance is below 0 and at or above
		/// this value.
		/// </summary>
		const double TR_REFL_THRESH = -57;

		// Spec = 0.1
		const int THRESH_Offset_0850 = 1440; //More acurrate paper 0.2
		const int THRESH_Offset_1300 = 265;
		const int THRESH_Offset_1310 = 160;
		const int THRESH_Offset_1550 = 85;
		/// <summary>
		/// Used in FeatureScan's flat-slope end search: once a flat run is found, the first later
		/// point whose absolute baseline-shifted slope exceeds this value marks a non-reflective
		/// end.
		/// </summary>
		const int THRESH_DETECT = 4000;
		const int THRESH_RELEASE = 400;

		// Spec = 0.5 ******
		const int THRESH_Rising = -1500;
		/// <summary>
		/// In FeatureScan, features after a flat run are dropped when the block derivative two
		/// points past the next feature's location is at or above this value.
		/// </summary>
		const int THRESH_RisingX3 = -4500;
		/// <summary>
		/// Floor for FeatureScan's flat-slope threshold, which rises above it only when the
		/// measured noise is large. ZeroRestore also uses it as the largest number of leading
		/// points it averages.
		/// </summary>
		const int THRESH_Falling = 1000;
		/// <summary>
		/// Used twice. EstablishScanNoiseLimit compares the block derivative against it.
		/// RefFeatureScan uses it as the largest level difference between a rising edge and a
		/// second falling edge that still lets them form one multiple event.
		/// </summary>
		const int THRESHOLD_ScanNoiseLimit = 6000;
		
		// Spec = 0.5 ******
		const int THRESHOLD_InProbeCount = 4;
		const int THRESHOLD_RefEventStartDet = -900;
		const int THRESHOLD_RefEventRel = -400;
		const int THRESHOLD_NonRefEventDet = 50;
		const int THRESHOLD_NonRefEventRel = 50;

		// LossMethodTechnique == LSA
		// Spec = 0.05  ******
		const int FAR_LEFT_LSA_OFFSET = 10;
		const int LEFT_LSA_LENGTH = 9;
		const int FAR_RIGHT_LSA_OFFSET = 10;
		const int RIGHT_LSA_LENGTH = 9;

		// Spec = 0.01
		const double LONG_TAIL_FRACTION = 0.4;

		/// <summary>
		/// Flags gathered in ComputeLoss and turned into its integer return: 3 for ProbableEnd, 1
		/// for Invalid or RightLSAInvalid, 2 for a two-point change, 0 otherwise. Invalid and
		/// LeftLSAInvalid share the bit 0x100, so a long upward left LSA also leads to a return of
		/// 1.
		/// </summary>
		[System.Flags]
		enum ComputeLossReturns {
			Ok = 0,
			ChangedLeftTwoPoint = 1,
			ChangedRightTwoPoint = 2,
			ProbableEnd = 4,
			Invalid = 0x100,
			LeftLSAInvalid = 0x100,
			RightLSAInvalid = 0x200
		}

		/// <summary>
		/// Trace being analysed. Its data, pulse width, range, thresholds and event list are read
		/// and written throughout.
		/// </summary>
		CTrace mTrace;
		/// <summary>
		/// Working copy of the trace points, filled by FindEnd and cleaned of dropouts in place.
		/// The trace's own data are never written. Values are in thousandths of a dB, as DbStr's
		/// division by 1000 shows, and grow along the fibre toward the noise floor.
		/// </summary>
		int[] mTraceData;
		/// <summary>
		/// Set by FindEnd to 0.95 of what FindMax returns for the whole trace with MIN_NOISE_FLOOR
		/// passed in. Trace values at or above it count as noise floor in EstablishScanNoiseLimit
		/// and as dropouts in CleanDropouts. RefFeatureScan uses minus half of it as a derivative
		/// floor.
		/// </summary>
		int mnLowestData;
		/// <summary>
		/// Pulse width expressed in trace points, from AutoEvents.CalcPulseWidthInPoints and raised
		/// to FindEnd's minimum. Nearly every window, width and offset in the scans is a multiple
		/// of it, so it must be set before FeatureScan runs.
		/// </summary>
		int mnPulseWidthInPoints;
		/// <summary>
		/// Last point the scans trust, set by FindEnd from EstablishScanNoiseLimit. CreateEvents
		/// passes it by reference into FeatureScan, where RefFeatureScan can move it earlier when
		/// it finds an end. SetLSALocations caps far-right LSA points at it.
		/// </summary>
		int mnLimitPoint;
		/// <summary>
		/// 0 turns all logging off, any positive value writes the text log, and values above 1 also
		/// write CSV point dumps. Code that logs under mnLogLevel &gt; 0 uses mFileLogger without a
		/// null check, so a positive level needs SetupLogging to have run first, as CreateEvents
		/// does.
		/// </summary>
		int mnLogLevel;

		/// <summary>
		/// Sub-folder placed between the trace file's directory and the dump folder, for example a
		/// trace "dir\t.sor" with "x" gives "dir\x\t_AEDump".
		/// </summary>
		string msLogFolder = string.Empty;
		
		/// <summary>
		/// Main text log, created by SetupLogging and set back to null by CloseLogger. The CSV
		/// dumps in RefFeatureScan use their own short-lived loggers instead.
		/// </summary>
		FileLogger mFileLogger;

		/// <summary>
		/// Appended to the trace file name without its extension to form the dump folder name, so
		/// "t.sor" dumps into "t_AEDump".
		/// </summary>
		const string DIR_SUFFIX = "_AEDump";

		// Errors found during the analysis.
		ArrayList mErrors;
		/// <summary>
		/// Leaves mnLogLevel at 0, so no log or dump is written unless a later SetupLogging call
		/// raises it.
		/// </summary>
		public M710AutoEvents ( CTrace trace ) {
			mTrace = trace;
			mErrors = new ArrayList();
		}
		/// <summary>
		/// A positive logLevel turns on the log that CreateEvents opens. A value above 1 also
		/// writes the CSV dumps.
		/// </summary>
		public M710AutoEvents ( CTrace trace, int logLevel ) {
			mTrace = trace;
			mnLogLevel = logLevel;
			mErrors = new ArrayList();
		}
		/// <summary>
		/// Must be set before CreateEvents or FindEndOfSaturation for their log and dumps to land
		/// in that sub-folder. An empty string puts the dump folder straight beside the trace.
		/// </summary>
		public string LogSubFolder {
			get { return msLogFolder; }
			set { msLogFolder = value; }
		}

		//If an ErrorMessage is added it is recommended to give us the UUT and log file 
		// that is located in the C:\File Storage\Internal\LogFiles\OTDRAEDebug directory.
		public ArrayList Errors { get { return mErrors; } }

		/// <summary>
		/// Set from CreateEvents' argument. When false, FeatureScan uses a copy of the raw data in
		/// place of the least-squares slope, so every slope threshold is then compared with raw
		/// levels.
		/// </summary>
		bool mbUseSlope = true;
		/// <summary>
		/// Opens the class's main log in mFileLogger. See the overload for where the file goes.
		/// </summary>
		void SetupLogging ( string filename, int logLevel, bool bDeleteFile ) {
			SetupLogging( filename, logLevel, bDeleteFile, ref mFileLogger );
		}
		/// <summary>
		/// Always stores logLevel, so passing 0 turns logging off for the instance. Only a positive
		/// level creates a logger, in the dump folder beside the trace, for example
		/// "dir\x\t_AEDump\AutoEvents.log". The logger is returned through the ref argument, so
		/// RefFeatureScan can write separate CSV files without touching mFileLogger.
		/// </summary>
		void SetupLogging ( string filename, int logLevel, bool bDeleteFile, ref FileLogger logger ) {
			mnLogLevel = logLevel;
			if ( mnLogLevel > 0 ) {
				// The log goes into the AE Dump folder beside the current trace.
				string tracePath = Path.Combine( Path.GetDirectoryName( mTrace.Filename ), msLogFolder );
				string sLogFile = Path.Combine( tracePath, Path.Combine( Path.GetFileNameWithoutExtension( mTrace.Filename ) + DIR_SUFFIX, filename ) );
				logger = new FileLogger( sLogFile, bDeleteFile );
				logger.WriteLine( "New File: " + DateTime.Now, 0 );
				logger.WriteLine( "Using LeastSquareFilter: " + mbUseSlope, 0 );
			}
		}

		/// <summary>
		/// Writes a closing line, closes the main log and resets mnLogLevel to 0. Any later call on
		/// the same instance therefore runs without logging unless SetupLogging is called again.
		/// </summary>
		void CloseLogger ( string msg ) {
			if ( mFileLogger == null || mnLogLevel <= 0 )
				return;

			mFileLogger.WriteLine( msg, 0 );
			if ( mTrace != null )
				mFileLogger.WriteLine( "Done processing Trace file: " + mTrace.Filename, 0 );
			mFileLogger.Close();
			mFileLogger = null;
			mnLogLevel = 0;
		}
		void DumpPointsToLogger ( List<KeyValuePair<string,int[]>> logItems ) {
			DumpPointsToLogger( logItems, mFileLogger );
		}
		/// <summary>
		/// Writes one CSV row per point: index, distance in kilometres with two decimals, then one
		/// column per array in the order given. The row count comes from the first array, so every
		/// array must be at least that long. A null logger makes this a no-op.
		/// </summary>
		void DumpPointsToLogger ( List<KeyValuePair<string,int[]>> logItems, FileLogger logger ) {
			if ( logger == null )
				return;

			logger.WriteLine( "Filename: " + mTrace.Filename, 0 );
			StringBuilder sHeader = new StringBuilder( "Point, Dist" );
			
			foreach ( KeyValuePair<string, int[]> dataKVP in logItems ) {
				sHeader.Append( ", " );
				sHeader.Append( dataKVP.Key );
			}
			int len = logItems[0].Value.Length;
			logger.WriteLine( "Number of Data Points: " + len, 0 );
			logger.WriteLine( sHeader.ToString(), 0 );

			TraceDistance oDist = new TraceDistance( mTrace );
			oDist.DistanceUnits = DistanceUnitTypes.Kilometers;

			for ( int i = 0; i < len; i++ ) {
				StringBuilder sData = new StringBuilder( i.ToString() );
				sData.Append( ", " );
				oDist.Points = i;
				sData.Append( oDist.InCurrentUnits.ToString( "######.00" ) );
				foreach ( KeyValuePair<string, int[]> dataKVP in logItems ) {
					sData.Append( ", " );
					sData.Append( dataKVP.Value[i].ToString() );
				}
				logger.WriteLine( sData.ToString(), 0 );
			}
		}
		/// <summary>
		/// Writes up to three parallel arrays to a CSV file in the dump folder, replacing any old
		/// file and creating the folder when needed. Failures to create or write are only reported
		/// to the console, so the analysis carries on without the dump. output3 may be null and
		/// then leaves its column empty.
		/// </summary>
		void DumpPoints ( string sFilename, string sComment1, int[] output1, string sComment2, int[] output2, string sComment3, int[] output3 ) {
			// The file goes into the AE Dump folder beside the current trace.
			string filepath = Path.Combine( Path.GetDirectoryName( mTrace.Filename ), msLogFolder );
			filepath = Path.Combine( filepath, Path.GetFileNameWithoutExtension( mTrace.Filename ) + DIR_SUFFIX );
			string sTraceDxFile = Path.Combine( filepath, sFilename );
			Console.WriteLine( "Dumping {0} to {1}", sComment1, sTraceDxFile );
			if ( File.Exists( sTraceDxFile ) ) {
				try {
					File.Delete( sTraceDxFile );
				} catch { ; }
			}
			if ( !Directory.Exists( filepath ) ) {
				try {
					Directory.CreateDirectory( filepath );
				} catch ( Exception x ) {
					Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
					return;
				}
			}
			StreamWriter oSW;
			try {
				oSW = File.CreateText( sTraceDxFile );
			} catch ( Exception x ) {
				Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
				return;
			}
			try {
				oSW.WriteLine( "Filename: " + mTrace.Filename );
				oSW.WriteLine( "Point, Dist, {0}, {1}, {2}", sComment1, sComment2, sComment3 );
				TraceDistance oDist = new TraceDistance( mTrace );
				for ( int iPoint = 0; iPoint < output1.Length; iPoint++ ) {
					oDist.Points = iPoint;
					oSW.WriteLine( "{0}, {1}, {2}, {3}, {4}", iPoint, oDist.InCurrentUnits, output1[iPoint], output2[iPoint], output3 == null ? "" : output3[iPoint].ToString() );
				}
			} catch ( Exception x ) {
				Console.WriteLine( "Exception thrown writing to file {0}\r\n{1}", sTraceDxFile, x.Message );
			} finally {
				oSW.Close();
			}
		}
		/// <summary>
		/// Five-array form of the CSV dump. A trace with an empty Filename is dumped under the
		/// internal storage folder instead of beside the trace. Every array must be at least as
		/// long as output1.
		/// </summary>
		void DumpPoints ( string sFilename, string sComment1, int[] output1, string sComment2, int[] output2, string sComment3, int[] output3, string sComment4, int[] output4, string sComment5, int[] output5 ) {
			StreamWriter oSW;
			string filepath;
			if ( mTrace.Filename.Length > 0 ) {
				// The file goes into the AE Dump folder beside the current trace.
				filepath = Path.Combine( Path.GetDirectoryName( mTrace.Filename ), msLogFolder );
				filepath = Path.Combine( filepath, Path.GetFileNameWithoutExtension( mTrace.Filename ) + DIR_SUFFIX );
			} else
				filepath = Path.Combine( @"\File Storage\Internal", msLogFolder );
			string sTraceDxFile = Path.Combine( filepath, sFilename );
			Console.WriteLine( "Dumping {0} to {1}", sComment1, sTraceDxFile );
			if ( File.Exists( sTraceDxFile ) ) {
				try {
					File.Delete( sTraceDxFile );
				} catch { ; }
			}
			if ( !Directory.Exists( filepath ) ) {
				try {
					Directory.CreateDirectory( filepath );
				} catch ( Exception x ) {
					Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
					return;
				}
			}
			try {
				oSW = File.CreateText( sTraceDxFile );
			} catch ( Exception x ) {
				Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
				return;
			}
			oSW.WriteLine( "Filename: " + mTrace.Filename );
			oSW.WriteLine( "Point, Dist, {0}, {1}, {2}, {3}, {4}", sComment1, sComment2, sComment3, sComment4, sComment5 );
			TraceDistance oDist = new TraceDistance( mTrace );
			for ( int iPoint = 0; iPoint < output1.Length; iPoint++ ) {
				oDist.Points = iPoint;
				oSW.WriteLine( "{0}, {1}, {2}, {3}, {4}, {5}, {6}", iPoint, oDist.InCurrentUnits, output1[iPoint], output2[iPoint], output3[iPoint], output4[iPoint], output5[iPoint] );
			}
			oSW.Close();
		}
		/// <summary>
		/// Six-array form of the CSV dump with the same path rules as the five-array form.
		/// FeatureScan uses it for its combined dump of data, derivative, slope, intercept, sorted
		/// slope and fit quality.
		/// </summary>
		void DumpPoints ( string sFilename, string sComment1, int[] output1, string sComment2, int[] output2, string sComment3, int[] output3, string sComment4, int[] output4, string sComment5, int[] output5, string sComment6, int[] output6 ) {
			StreamWriter oSW;
			string filepath;
			if ( mTrace.Filename.Length > 0 ) {
				// The file goes into the AE Dump folder beside the current trace.
				filepath = Path.Combine( Path.GetDirectoryName( mTrace.Filename ), msLogFolder );
				filepath = Path.Combine( filepath, Path.GetFileNameWithoutExtension( mTrace.Filename ) + DIR_SUFFIX );
			} else
				filepath = Path.Combine( @"\File Storage\Internal", msLogFolder );
			string sTraceDxFile = Path.Combine( filepath, sFilename );
			Console.WriteLine( "Dumping {0} to {1}", sComment1, sTraceDxFile );
			if ( File.Exists( sTraceDxFile ) ) {
				try {
					File.Delete( sTraceDxFile );
				} catch { ; }
			}
			if ( !Directory.Exists( filepath ) ) {
				try {
					Directory.CreateDirectory( filepath );
				} catch ( Exception x ) {
					Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
					return;
				}
			}
			try {
				oSW = File.CreateText( sTraceDxFile );
			} catch ( Exception x ) {
				Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
				return;
			}
			oSW.WriteLine( "Filename: " + mTrace.Filename );
			oSW.WriteLine( "Point, Dist, {0}, {1}, {2}, {3}, {4}, {5}", sComment1, sComment2, sComment3, sComment4, sComment5, sComment6 );
			TraceDistance oDist = new TraceDistance( mTrace );
			for ( int iPoint = 0; iPoint < output1.Length; iPoint++ ) {
				oDist.Points = iPoint;
				oSW.WriteLine( "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", iPoint, oDist.InCurrentUnits, output1[iPoint], output2[iPoint], output3[iPoint], output4[iPoint], output5[iPoint], output6[iPoint] );
			}
			oSW.Close();
		}
		void DumpPoints ( int[] output, string sFilename, string sComment ) {
			DumpPoints( output, sFilename, sComment, false );
		}
		/// <summary>
		/// Single-array CSV dump. With bFlags set, positive values are also written decoded as
		/// EventScanFlags in an extra column.
		/// </summary>
		void DumpPoints ( int[] output, string sFilename, string sComment, bool bFlags ) {
			StreamWriter oSW;
			string filepath;
			if ( mTrace.Filename.Length > 0 ) {
				// The file goes into the AE Dump folder beside the current trace.
				filepath = Path.Combine( Path.GetDirectoryName( mTrace.Filename ), msLogFolder );
				filepath = Path.Combine( filepath, Path.GetFileNameWithoutExtension( mTrace.Filename ) + DIR_SUFFIX );
			} else
				filepath = Path.Combine( @"\File Storage\Internal", msLogFolder );
			string sTraceDxFile = Path.Combine( filepath, sFilename );
			Console.WriteLine( "Dumping {0} to {1}", sComment, sTraceDxFile );
			if ( File.Exists( sTraceDxFile ) ) {
				try {
					File.Delete( sTraceDxFile );
				} catch { ; }
			}
			if ( !Directory.Exists( filepath ) ) {
				try {
					Directory.CreateDirectory( filepath );
				} catch ( Exception x ) {
					Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
					return;
				}
			}
			try {
				oSW = File.CreateText( sTraceDxFile );
			} catch ( Exception x ) {
				Console.WriteLine( "Exception thrown creating file {0}\r\n{1}", sTraceDxFile, x.Message );
				return;
			}
			oSW.WriteLine( "Filename: " + mTrace.Filename );
			oSW.WriteLine( "Point, Dist, {0}", sComment );
			TraceDistance oDist = new TraceDistance( mTrace );
			for ( int iPoint = 0; iPoint < output.Length; iPoint++ ) {
				oDist.Points = iPoint;
				if ( bFlags && output[iPoint] > 0 )
					oSW.WriteLine( "{0}, {1}, {2}, {3}", iPoint, oDist.InCurrentUnits, output[iPoint], (EventScanFlags)output[iPoint] );
				else
					oSW.WriteLine( "{0}, {1}, {2}", iPoint, oDist.InCurrentUnits, output[iPoint] );
			}
			oSW.Close();
		}

		const int PADLEFT = 7;
		/// <summary>
		/// Right-aligns an integer to PADLEFT characters so log columns line up.
		/// </summary>
		string FormatStr ( int val ) { return val.ToString().PadLeft( PADLEFT ); }
		/// <summary>
		/// Builds a "#,##0.00"-style format for the given number of decimals and widens the padding
		/// by the decimals plus the point, for example 1234.5 with 2 decimals gives "1,234.50"
		/// padded to 10 characters.
		/// </summary>
		string FormatStr ( double val, int decPlaces ) {
			int padding = PADLEFT;
			StringBuilder sb = new StringBuilder( "#,##0" );
			if ( decPlaces > 0 ) {
				sb.Append( "." );
				sb.Append( '0', decPlaces );
				padding += decPlaces + 1;
			}
			return val.ToString( sb.ToString() ).PadLeft( padding );
		}
		/// <summary>
		/// Trace and level values are kept in thousandths of a dB, so 2350 is logged as "2.35 dB".
		/// </summary>
		string DbStr ( int dbVal ) {
			float val = dbVal / 1000f;
			return DbStr( val );
		}
		string DbStr ( double dbVal ) { return FormatStr( dbVal, 2 ) + " dB"; }
		string PointStr ( TraceSpan span ) { return PointStr( span.Points ); }
		string PointStr ( double points, int decPlaces ) { return FormatStr( points, decPlaces ) + " points"; }
		string PointStr ( int points ) { return FormatStr( points ) + " points"; }
		string LocStr ( TraceSpan span ) { return FormatStr( span.InCurrentUnits, 2 ) + " " + span.DistanceUnitsAbbrev; }
		/// <summary>
		/// Logs a point index as a distance in kilometres, using the trace's own point-to-distance
		/// conversion.
		/// </summary>
		string LocStr ( int points ) {
			TraceDistance oDist = new TraceDistance( mTrace );
			oDist.DistanceUnits = DistanceUnitTypes.Kilometers;
			oDist.Points = points;
			return LocStr( oDist );
		}
		/// <summary>
		/// Current indent depth for log lines. Methods raise it on entry and lower it on exit,
		/// often inside the WriteLine call itself, so a change that unbalances it only shifts the
		/// indentation of later log lines.
		/// </summary>
		int mnTabLevel;
		/// <summary>
		/// Logs a feature's type and bounds. Location and EndLocation are printed only when they
		/// differ from Start and End, which keeps the log short for features that never had them
		/// moved.
		/// </summary>
		void FeatureToFileLogger ( Feature feature ) {
			if ( mFileLogger == null )
				return;

			mFileLogger.WriteLine( "Feature - Type: " + feature.FeatureType.ToString(), mnTabLevel );
			mnTabLevel++;

			mFileLogger.WriteLine( "Start:        " + FormatStr( feature.Start ) + " (" + LocStr( feature.Start ) + ")", mnTabLevel );
			mFileLogger.WriteLine( "End:          " + FormatStr( feature.End ) + " (" + LocStr( feature.End ) + ")", mnTabLevel );
			if ( feature.Start != feature.Location )
				mFileLogger.WriteLine( "Location:     " + FormatStr( feature.Location ) + " (" + LocStr( feature.Location ) + ")", mnTabLevel );
			if ( feature.End != feature.EndLocation )
				mFileLogger.WriteLine( "End Location: " + FormatStr( feature.EndLocation ) + " (" + LocStr( feature.EndLocation ) + ")", mnTabLevel );

			string str = feature.Tag as string;
			if ( str != null && str.Length > 0 )
				mFileLogger.WriteLine( "Tag: " + str, mnTabLevel );
			mnTabLevel--;
		}


		/// <summary>
		/// Builds one CEvent and adds it to mTrace.Events, returning its index or -1. A near marker
		/// of 0 means that LSA section is absent. The start level and loss come from ComputeLoss
		/// when both sections exist, and otherwise from one fitted line or raw data with a loss of
		/// 0. Reflectance is measured only when asked. The event is refused when ComputeLoss flags
		/// a too-long LSA on a non-reflective, non-start event. It is also refused when its loss is
		/// -5 dB or lower or its level is 65 dB or higher.
		/// </summary>
		int AddEvent (
			EventTypes eEventType,
			int[] TraceData,
			int nFarLeft, int nNearLeft,
			int nEventStart,
			int nNearRight, int nFarRight,
			int nBackScatterPoint,
			bool bMeasureReflectance,
			string sComment ) {

			// Refuses out-of-range start or backscatter points before any array access. When
			// logging is on, this path writes to mFileLogger, so the logger must exist.
			if ( nEventStart < 0 || nBackScatterPoint < 0 ||
				nEventStart >= TraceData.Length || nBackScatterPoint >= TraceData.Length ) {
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "Not processing AddEvent nEventStart or nBackScatterPoint is invalid", mnTabLevel );
				}
				return -1;
			}

			int nStartLevel = 0;
			int nLoss = 0;
			int nRet = -1;
			float fLeftSlope = 0, fLeftIntercept = 0, fRightSlope = 0, fRightIntercept = 0;
			// SetLSALocations leaves near markers at 0 when there is no previous or next feature,
			// so zero is the absent marker here.
			if ( nNearLeft != 0 ) {   //left section exists
                if ( nNearRight != 0 ) {    //both sections exist.
                    // A right section that is empty or reversed is collapsed onto the backscatter
                    // point, which ComputeLoss then skips because its far point is not past its
                    // near point.
                    if ( nFarRight <= nNearRight ) {
                        nFarRight = nNearRight = nBackScatterPoint;
                    }
                    nRet = ComputeLoss( TraceData, nEventStart, nBackScatterPoint, nFarLeft, nNearLeft, nNearRight, nFarRight, LossMethods.SingleEvent, out nStartLevel, out nLoss );
					// ComputeLoss returns 3 for a probable end, and the event is then created as
					// an End whatever type the caller asked for.
					if ( nRet == 3 ) {
						eEventType = EventTypes.End;
					}
				} else {    //no right section ... weird case
					// Without a right section the loss stays 0. The level is the raw value at the
					// event start, or the left LSA line extended to the start point when the fit
					// succeeds (a return of 0 from LeastSquaresFit is success here).
					nStartLevel = TraceData[nEventStart];
                    if ( nNearLeft <= nFarLeft ) {
						nFarLeft = nNearLeft = nEventStart;
                    } else if ( MathEx.LeastSquaresFit( TraceData, nFarLeft, nNearLeft, ref fLeftSlope, ref fLeftIntercept ) == 0 ) {
						nStartLevel = (int)( nEventStart * fLeftSlope + fLeftIntercept );
					}
				}
			} else if ( nNearRight == 0 ) {  //no left section
				// With no LSA section at all, the level is taken from the point just after the
				// backscatter point and the loss stays 0. MatchOrAddEvent relies on this for the
				// events it creates.
				nStartLevel = TraceData[ nBackScatterPoint + 1 ];
			} else {    //only right section
				// Only a right section: the right LSA line is extended back to the event start to
				// give the level. A collapsed or reversed section keeps the raw start value.
				nStartLevel = TraceData[nEventStart];
                if ( nFarRight <= nNearRight ) {
                    nFarRight = nNearRight = nBackScatterPoint;
                } else if ( MathEx.LeastSquaresFit( TraceData, nNearRight, nFarRight, ref fRightSlope, ref fRightIntercept ) == 0 ) {
					nStartLevel = (int)( nEventStart * fRightSlope + fRightIntercept );
				}
			}

			// Starts at a positive value so that, when reflectance is not measured, the rejection
			// test below treats the event as non-reflective.
			double dReflectance = 2;
			if ( bMeasureReflectance ) {
				TraceDistance oEventStart = new TraceDistance( mTrace );
				TraceDistance oBackScatter = new TraceDistance( mTrace );
				oEventStart.Points = nEventStart;
				oBackScatter.Points = nBackScatterPoint;
				// The start level is passed in dB, hence the division by 1000 from the trace's
				// integer units.
				dReflectance = AutoEvents.GetReflectance( TraceData,
					oEventStart, oBackScatter, nStartLevel / 1000.0, 
					mTrace.BackscatterCoef, mTrace.PulseWidth, mTrace.Range );
			}

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Add Event - bMeasureReflectance: " + bMeasureReflectance, mnTabLevel++ );
				mFileLogger.WriteLine( "nStartLevel: " + ( nStartLevel / 1000.0 ), mnTabLevel );
				mFileLogger.WriteLine( "nRetVal:     " + nRet, mnTabLevel );
			}
			// Refusal needs all three conditions. ComputeLoss returned 1, the reflectance is
			// non-negative or below the trace's ReflThreshold (so the event does not count as
			// reflective), and the event is not a Start. A Start event is always kept here,
			// whatever its LSA lines looked like.
			if ( nRet == 1 && ( dReflectance >= 0 || dReflectance < mTrace.ReflThreshold ) && eEventType != EventTypes.Start ) {
				// Slopes are wrong AND this is not a reflective event
				// dReflectance is checked because it is better accuracy relative to the other slope check
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( "Not Adding event - slopes are wrong", mnTabLevel );
					mFileLogger.WriteLine( "nRet (" + nRet + ") == 1" , mnTabLevel);
					mFileLogger.WriteLine( "&& dReflectance (" + dReflectance + ") >= 0 || < mTrace.ReflThreshold (" + mTrace.ReflThreshold + ")", mnTabLevel );
					mFileLogger.WriteLine( "&& eEventType (" + eEventType + ") != " + EventTypes.Start, mnTabLevel);
					mFileLogger.WriteLine( "Done AddEvent - count: " + mTrace.Events.Count, --mnTabLevel );
				}
				return -1;
			}

			CEvent oEvent = new CEvent( mTrace );
			// Loss and level are stored in dB, converted from the thousandths the computation
			// used.
			oEvent.Loss = nLoss / 1000.0;
			oEvent.Type = eEventType;
			oEvent.Level = nStartLevel / 1000.0;
			oEvent.Location.Points = nEventStart;
			oEvent.EndLocation.Points = nBackScatterPoint;
			oEvent.Reflectance = bMeasureReflectance ? dReflectance : 0;
			oEvent.SoftwareCreated = true;
			oEvent.UserEdited = false;
			oEvent.LossMeasurementTech = LossMethodTechnique.LSA;

			// Markers 0 and 1 hold the left LSA, 2 and 3 the right LSA, and 4 the reflectance
			// point. Absent sections leave their markers as CEvent created them.
			if ( nNearLeft != 0 ) {  //left section exists
				oEvent.Markers[0].Location.Points = nFarLeft;
				oEvent.Markers[1].Location.Points = nNearLeft;
			}
			if ( nNearRight != 0 ) {    //right section exists
				oEvent.Markers[2].Location.Points = nNearRight;
				oEvent.Markers[3].Location.Points = nFarRight;
			}
			if ( bMeasureReflectance == true ) {
				oEvent.Markers[4].Location.Points = nEventStart;
			}

			oEvent.Comment = sComment;

			int nIndex = -1;
			// Final sanity limits in dB. For example an event with loss -6 or level 70 is built
			// but not added, and -1 is returned.
			if ( oEvent.Loss > -5 && oEvent.Level < 65 ) {
				nIndex = mTrace.Events.Add( oEvent );
			}
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( ( nIndex != -1 ? "Added event: " : "Did Not Add event (Loss <= -5 or Level >= 65): " ) + oEvent.Location.ToString() + " " + oEvent.Location.DistanceUnitsAbbrev + " Index: " + nEventStart, mnTabLevel );
				mFileLogger.WriteLine( ( nIndex != -1 ) + " => oEvent.Loss (" + oEvent.Loss + ") > -5 && oEvent.Level (" + oEvent.Level + ") < 65", mnTabLevel );
				mFileLogger.WriteLine( "Done AddEvent - count: " + mTrace.Events.Count, --mnTabLevel );
			}

			return nIndex;
		}

		/// <summary>
		/// Walks the events from last to first. Any event that is neither Start nor End and whose
		/// loss exceeds EndThreshold becomes an End with zero loss, and every event after it is
		/// deleted. Because the walk carries on toward the start, the earliest such event wins. For
		/// example, losses 1, 5 and 6 dB after a Start with threshold 3 leave Start, the 1 dB event
		/// and the 5 dB event as End.
		/// </summary>
		void ApplyEndThreshold () {
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine( "Applying End Threshold", 1 );
				mFileLogger.WriteLine( "End Threshold: " + DbStr( mTrace.EndThreshold ), 2 );
			}

			for ( int i = mTrace.Events.Count - 1; i >= 0; i-- ) {
				CEvent oEvent = mTrace.Events[i];
				if ( mnLogLevel > 0 ) {
					int nCount = mTrace.Events.Count;
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "Event " + (i + 1) + " of " + nCount, 2 );
					mFileLogger.WriteLine( "Loss:                 " + DbStr( oEvent.Loss ), 3 );
					mFileLogger.WriteLine( "Event Start Point:    " + FormatStr( oEvent.Location.Points ), 3 );
					mFileLogger.WriteLine( "Event End Point:      " + FormatStr( oEvent.EndLocation.Points ), 3 );
					mFileLogger.WriteLine( "Event Start Location: " + LocStr( oEvent.Location ), 3 );
					mFileLogger.WriteLine( "Event End Location:   " + LocStr( oEvent.EndLocation ), 3 );
				}

				if ( oEvent.Type != EventTypes.Start && oEvent.Type != EventTypes.End && oEvent.Loss > mTrace.EndThreshold ) {
					if ( mnLogLevel > 0 )
						mFileLogger.WriteLine( "Changing event to end: " + oEvent.ToString(), 2 );
					// Delete all events after this one.
					for ( int j = mTrace.Events.Count - 1; j > i; j-- ) {
						if ( mnLogLevel > 0 )
							mFileLogger.WriteLine( "Deleted event: " + mTrace.Events[j].ToString(), 2 );
						mTrace.Events.RemoveAt( j );
					}
					oEvent.Loss = 0;
					oEvent.Type = EventTypes.End;
				}
			}
		}

		/// <summary>
		/// Deletes small non-reflective events, walking backward so RemoveAt does not shift indices
		/// still to be visited. Start, End, link start and link end events are always kept, as are
		/// events whose reflectance counts as reflective (negative and at or above ReflThreshold).
		/// </summary>
		void ApplyEventThresholds () {
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine( "Applying Event Thresholds", 1 );
				mFileLogger.WriteLine( "Loss Threshold:        " + DbStr( mTrace.LossThreshold ), 2 );
				mFileLogger.WriteLine( "Reflectance Threshold: " + DbStr( mTrace.ReflThreshold ), 2 );
			}
			for ( int i = mTrace.Events.Count - 1; i >= 0; i-- ) {
				CEvent oEvent = mTrace.Events[i];
				if ( mnLogLevel > 0 ) {
					int nCount = mTrace.Events.Count;
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "Event " + ( i + 1 ) + " of " + nCount, 2 );
					mFileLogger.WriteLine( "Loss:                 " + DbStr( oEvent.Loss ), 3 );
					mFileLogger.WriteLine( "Reflectance:          " + DbStr( oEvent.Reflectance ), 3 );
					mFileLogger.WriteLine( "Event Start Point:    " + FormatStr( oEvent.Location.Points ), 2 );
					mFileLogger.WriteLine( "Event End Point:      " + FormatStr( oEvent.EndLocation.Points ), 2 );
					mFileLogger.WriteLine( "Event Start Location: " + LocStr( oEvent.Location ), 2 );
					mFileLogger.WriteLine( "Event End Location:   " + LocStr( oEvent.EndLocation ), 2 );
				}

				// make sure the type is not start, end.  Remove from Loss Threshold if less than LossThreshold
				if ( oEvent.Type != EventTypes.Start && oEvent.Type != EventTypes.End &&
					Math.Abs( oEvent.Loss ) < mTrace.LossThreshold && !oEvent.IsLinkStart && !oEvent.IsLinkEnd &&
					( oEvent.Reflectance >= 0 || oEvent.Reflectance < mTrace.ReflThreshold ) ) {
					if ( mnLogLevel > 0 )
						mFileLogger.WriteLine( "Deleting event (< Loss Threshold): " + oEvent.ToString(), 2 );
					mTrace.Events.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// Writes InputArray[i] - InputArray[i - ndX] for i from nStartPoint + ndX up to the
		/// smallest of nEndPoint and both array lengths. Points before that get InputArray[ndX] -
		/// InputArray[0], and points after it repeat the last difference. For example ndX 3, start
		/// 0, end 5 and input 0, 10, 20, 30, 40 gives 30 everywhere. A positive value means the
		/// trace value grew over ndX points. If the main loop never runs, the tail is filled with
		/// 0.
		/// </summary>
		void BlockDerivative ( int[] InputArray, int[] OutputArray, int nStartPoint, int nEndPoint, int ndX ) {
			int i = 0;
			int ndXend = nStartPoint + ndX;
			int nVal = InputArray[ndX] - InputArray[0];
			for ( ; i < ndXend; i++ )
				OutputArray[i] = nVal;

			int nOutputLength = OutputArray.Length;
			int j = nStartPoint;
			ndXend = Math.Min( InputArray.Length, nOutputLength );
			ndXend = Math.Min( ndXend, nEndPoint );
			long output = 0;
			for ( i = nStartPoint + ndX; i < ndXend; i++ ) {
				output = InputArray[i] - InputArray[j++];

				// if either the Int32Max or Int32Min valus are
				// exceeded, then assign the exceeeded value:
				if ( output > Int32.MaxValue ) {
					OutputArray[i] = Int32.MaxValue;
				} else if ( output < Int32.MinValue ) {
					OutputArray[i] = Int32.MinValue;
				} else {
					OutputArray[i] = (int)output;
				}
			}
			nVal = (int)output;
			for ( ; i < nOutputLength; i++ )
				OutputArray[i] = nVal;
		}

		/// <summary>
		/// Passed to FindMax by CalcNoiseFloor and FindEnd.
		/// </summary>
		const int MIN_NOISE_FLOOR = 29000;

		/// <summary>
		/// Stores the largest trace value, as FindMax returns it with MIN_NOISE_FLOOR passed in,
		/// clamped to OTDRConstants.MaxRangedB, as the trace's NoiseFloorLevel and returns it.
		/// </summary>
		ushort CalcNoiseFloor ( int[] data ) {
			// Arbitrary
			int iMaxInt = GenericValue<int, GenericInt>.FindMax( data, MIN_NOISE_FLOOR, 0, data.Length );
			mTrace.NoiseFloorLevel = (ushort)( iMaxInt > OTDRConstants.MaxRangedB ? OTDRConstants.MaxRangedB : iMaxInt );
			return mTrace.NoiseFloorLevel;
		}

		/// <summary>
		/// Replaces each point at or above lowValue with the mean of its neighbours, in place and
		/// from left to right. A replaced value therefore feeds the next point's mean: 100, 30000,
		/// 30000, 200 with lowValue 29000 becomes 100, 15050, 7625, 200. The first and last array
		/// points are excluded so both neighbours always exist.
		/// </summary>
		void CleanDropouts ( int[] TraceData, int nStartPoint, int nEndPoint, int lowValue ) {
			if ( nStartPoint == 0 )
				nStartPoint++;

			if ( nEndPoint == TraceData.Length - 1 )
				nEndPoint--;

			for ( int i = nStartPoint; i <= nEndPoint; i++ ) {
				if ( TraceData[i] >= lowValue ) // if negative spike detected
					TraceData[i] = ( TraceData[i - 1] + TraceData[i + 1] ) / 2;  //point of interest as it covers gainers as well.
			}
		}

		/// <summary>
		/// Measures an event's loss as end level minus start level, in thousandths of a dB. Both
		/// levels start as raw two-point values. LSA fits over the left and right sections then
		/// replace them with fitted lines evaluated at the event start. For MultipleEvents the
		/// right line is evaluated at the event end instead. Slope checks then fall back to raw
		/// near-section values and can flag a probable end or a too-long LSA. The return is 0, 1, 2
		/// or 3 as described on ComputeLossReturns. TwoPoint skips the fits and keeps the raw
		/// levels.
		/// </summary>
		int ComputeLoss (
			int[] TraceData,
			int EventStartPoint, int EventEndPoint,
			int FarLeftLSAPoint, int NearLeftLSAPoint,
			int NearRightLSAPoint, int FarRightLSAPoint,
			LossMethods eLossMethod,
			out int EventStartLevel, out int EventLoss
		) {

			float fLeftSlope = 0, fLeftIntercept = 0, fRightSlope = 0, fRightIntercept = 0;
			// These raw levels remain the result whenever a fit fails or is skipped.
			EventStartLevel = TraceData[EventStartPoint];
			int EventEndLevel = TraceData[EventEndPoint];

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "ComputeLoss for current event - " + eLossMethod, mnTabLevel++ );
				mFileLogger.WriteLine( "Event Start Point:    " + FormatStr( EventStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Event End Point:      " + FormatStr( EventEndPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Event Start Location: " + LocStr( EventStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Event End Location:   " + LocStr( EventEndPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Event Start Level:    " + DbStr( EventStartLevel ), mnTabLevel );
                mFileLogger.WriteLine( "Event End Level:      " + DbStr( EventEndLevel ), mnTabLevel );
                mFileLogger.WriteLine( "2 Point Loss:         " + DbStr( EventEndLevel - EventStartLevel ), mnTabLevel);
                mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Determining Event Start and End Levels", mnTabLevel );
			}

			switch ( eLossMethod ) {
				case LossMethods.SingleEvent:
				case LossMethods.MultipleEvents:
					if ( MathEx.LeastSquaresFit( TraceData, FarLeftLSAPoint, NearLeftLSAPoint, ref fLeftSlope, ref fLeftIntercept ) == 0 ) {
						EventStartLevel = (int)( EventStartPoint * fLeftSlope + fLeftIntercept );
						if ( mnLogLevel > 0 ) {
							string sMsg = string.Format( "EventStartLevel ({0}) = EventStartPoint ({1}) * fLeftSlope ({2}) + fLeftIntercept ({3})", EventStartLevel, EventStartPoint, fLeftSlope, fLeftIntercept );
							mFileLogger.WriteLine( sMsg, mnTabLevel );
							sMsg = string.Format( "LeastSquares (Left) FL={0} NL={1} Slope={2} Int={3} Lev={4}", FarLeftLSAPoint, NearLeftLSAPoint, fLeftSlope, fLeftIntercept, EventStartLevel );
							mFileLogger.WriteLine( sMsg, mnTabLevel );
						}
					}
					// The right fit is skipped for an empty or collapsed right section, leaving
					// the right slope at 0 so the slope checks below never fire for it.
					if ( FarRightLSAPoint > NearRightLSAPoint && MathEx.LeastSquaresFit( TraceData, NearRightLSAPoint, FarRightLSAPoint, ref fRightSlope, ref fRightIntercept ) == 0 ) {
						if ( eLossMethod == LossMethods.SingleEvent )
							EventEndLevel = (int)( EventStartPoint * fRightSlope + fRightIntercept );
						else
							EventEndLevel = (int)( EventEndPoint * fRightSlope + fRightIntercept );
						if ( mnLogLevel > 0 ) {
							bool bFlag = eLossMethod == LossMethods.SingleEvent;
							string sMsg = string.Format( "nRightLevel ({0}) = {1} ({2}) * fRightSlope ({3}) + fRightIntercept ({4})", EventEndLevel, bFlag ? "EventStartPoint" : "EventEndPoint", bFlag ? EventStartPoint : EventEndPoint, fRightSlope, fRightIntercept );
							mFileLogger.WriteLine( sMsg, mnTabLevel );
							sMsg = string.Format( "LeastSquares (Right) NR={0} FR={1} Slope={2} Int={3} Lev={4}", NearRightLSAPoint, FarRightLSAPoint, fRightSlope, fRightIntercept, EventEndLevel );
							mFileLogger.WriteLine( sMsg, mnTabLevel );
						}
					}
					break;
				case LossMethods.TwoPoint:
					break;
			}

			// Slope limit grows with the distance between points. It is 4000 times the point
			// spacing in miles, scaled by a factor chosen from the wavelength. For example 10
			// miles over 10000 points gives 0.001 × 4000 = 4, and at 1550 nm 4 × 0.2 = 0.8.
			float fDataSpacing = mTrace.Range.GetInUnits( DistanceUnitTypes.Miles ) / mTrace.DataPointCount;
            float fThresh = 1000f * fDataSpacing * 4;
			switch ( mTrace.Wavelength ) {
				case 850: fThresh *= 3f; break;
				case 1300: fThresh *= 0.5f; break;
				case 1310: fThresh *= (float)0.33; break;
				case 1490: fThresh *= 0.25f; break;
				case 1550: fThresh *= 0.2f; break;
				case 1625: fThresh *= 0.2f; break;
				default: fThresh *= 0.3f; break;
			}
			if ( mnLogLevel > 1 ) {
				mFileLogger.WriteLine( "LSA Line Checks", mnTabLevel );
				mnTabLevel++;
				int nLen = NearLeftLSAPoint - FarLeftLSAPoint;
				string sMsg = string.Format( "Left LSA ({0}):  Far Left = {1} pts, Near Left = {2} pts, Slope = {3}, Length = {4} pts", nLen < 20 ? "short" : "long", FarLeftLSAPoint, NearLeftLSAPoint, fLeftSlope, nLen );
                mFileLogger.WriteLine( sMsg, mnTabLevel );
                nLen = FarRightLSAPoint - NearRightLSAPoint;
				sMsg = string.Format( "Right LSA ({0}): Near Right = {1} pts, Far Right = {2} pts, Slope = {3}, Length = {4} pts", nLen < 20 ? "short" : "long", NearRightLSAPoint, FarRightLSAPoint, fRightSlope, nLen );
				mFileLogger.WriteLine( sMsg, mnTabLevel );
			}
			// Slopes are fitted in trace units per point, so a slope below these negative limits
			// means trace values fall along the section. The log calls this upward sloping.
			// LONG_LSA_LENGTH is the section length in points from which a bad fit is also treated
			// as invalid.
			const float LEFT_UP_SLOPE_THRESH = -0.6f; //Still true for M720
			const float LEFT_VERY_STEEP_MULT = 3f;
			const float RIGHT_UP_SLOPE_THRESH = -0.8f; //Still true for M720
			const float RIGHT_STEEP_SLOPE_THRESH = 1f; //Used to help decide a potential end on very high positive slope
			const int VERY_STEEP_PROBABLE_END = 20;
			const int SLOPE_IS_SIGNIFICANT = 25;
			const int LONG_LSA_LENGTH = 20;
			ComputeLossReturns retVal = ComputeLossReturns.Ok;
            // An upward left line is replaced by the raw value at the near-left point. When the
            // section is at least LONG_LSA_LENGTH points long it also sets LeftLSAInvalid.
            if ( fLeftSlope < LEFT_UP_SLOPE_THRESH ) {
				int nCurrentEventStartLevel = EventStartLevel;
				if ( ( NearLeftLSAPoint - FarLeftLSAPoint ) >= LONG_LSA_LENGTH ) {
					retVal |= ComputeLossReturns.LeftLSAInvalid;
				}
				EventStartLevel = TraceData[NearLeftLSAPoint];
				retVal |= ComputeLossReturns.ChangedLeftTwoPoint;
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( "Left LSA is upward sloping.", mnTabLevel );
					mnTabLevel++;
					int nLen = NearLeftLSAPoint - FarLeftLSAPoint;
					string sMsg = string.Format( "fLeftSlope ({0}) < Left Up Slope Thresh ({1}) at index: {2}", fLeftSlope, LEFT_UP_SLOPE_THRESH, FormatStr( EventStartPoint ) );
					mFileLogger.WriteLine( sMsg, mnTabLevel );
					sMsg = string.Format( "-> Converting to Two Point - Changing EventStartLevel ({0}) to {1}", nCurrentEventStartLevel, EventStartLevel );
					mFileLogger.WriteLine( sMsg, mnTabLevel );
					mFileLogger.WriteLine( "retVal: " + retVal, mnTabLevel );
					mnTabLevel--;
				}
            } else if ( Math.Abs( fLeftSlope ) > fThresh ) {
				int nCurrentEventStartLevel = EventStartLevel;
				EventStartLevel = TraceData[NearLeftLSAPoint];
                retVal |= ComputeLossReturns.ChangedLeftTwoPoint;
				if ( Math.Abs( fLeftSlope ) > fThresh * LEFT_VERY_STEEP_MULT && ( NearLeftLSAPoint - FarLeftLSAPoint ) >= LONG_LSA_LENGTH ) {
					retVal |= ComputeLossReturns.Invalid;
				}
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine();
					bool bVeryStep = ( retVal & ComputeLossReturns.Invalid ) == ComputeLossReturns.Invalid;
					string sMsg;
					if ( bVeryStep ) {
						mFileLogger.WriteLine( "Left LSA line is long enough but very steep.", mnTabLevel );
						mnTabLevel++;
						sMsg = string.Format( "abs(fLeftSlope) ({0}) > fThresh * LEFT_VERY_STEEP_MULT  ({1})", Math.Abs( fLeftSlope ), fThresh * LEFT_VERY_STEEP_MULT );
						mFileLogger.WriteLine( sMsg, mnTabLevel );
					} else {
						mFileLogger.WriteLine( "Left LSA line is steep.", mnTabLevel );
						mnTabLevel++;
						sMsg = string.Format( "abs(fLeftSlope) ({0}) > fThresh ({1})", Math.Abs( fLeftSlope ), fThresh );
						mFileLogger.WriteLine( sMsg, mnTabLevel );
					}
					sMsg = string.Format( "-> Converting to Two Point - changing EventStartLevel ({0}) to {1}", nCurrentEventStartLevel, EventStartLevel );
					mFileLogger.WriteLine( sMsg, mnTabLevel );
					mFileLogger.WriteLine( "retVal: " + retVal, mnTabLevel );
					mnTabLevel--;
				}
			}

			float fAbsRightSlope = Math.Abs( fRightSlope );
			// Right side mirrors the left: an upward right line falls back to the near-right raw
			// value, and a long section also sets RightLSAInvalid.
			if ( fRightSlope < RIGHT_UP_SLOPE_THRESH ) {
				int nCurrentEventLevel = EventEndLevel;
				if ( ( FarRightLSAPoint - NearRightLSAPoint ) >= LONG_LSA_LENGTH ) {
					retVal |= ComputeLossReturns.RightLSAInvalid;
				}
				EventEndLevel = TraceData[NearRightLSAPoint];
				retVal |= ComputeLossReturns.ChangedRightTwoPoint;
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( "Right LSA is upward sloping.", mnTabLevel );
					mnTabLevel++;
					int nLen = FarRightLSAPoint - NearRightLSAPoint;
					string sMsg = string.Format( "fRightSlope ({0}) < Right Up Slope Thresh ({1}) at index: {2}", fRightSlope, RIGHT_UP_SLOPE_THRESH, FormatStr( EventStartPoint ) );
					mFileLogger.WriteLine( sMsg, mnTabLevel );
					sMsg = string.Format( "-> Converting to Two Point - Changing nRightLevel ({0}) to {1}", nCurrentEventLevel, EventEndLevel );
					mFileLogger.WriteLine( sMsg, mnTabLevel );
					mFileLogger.WriteLine( "retVal: " + retVal, mnTabLevel );
					mnTabLevel--;
				}
			} else if ( fAbsRightSlope > fThresh ) {
				int nCurrentEventLevel = EventEndLevel;
				EventEndLevel = TraceData[NearRightLSAPoint];
				retVal |= ComputeLossReturns.ChangedRightTwoPoint;
				// A right slope over 20 times fThresh on a long section, or over 1, more than 25
				// times the left slope and on a long section, is taken as a probable end. The end
				// level is then set to the start level, so the loss becomes 0. With fThresh 0.8
				// the first test needs a slope above 16.
				if ( fAbsRightSlope > fThresh * VERY_STEEP_PROBABLE_END ) {
					if ( ( FarRightLSAPoint - NearRightLSAPoint ) >= LONG_LSA_LENGTH ) {
						EventEndLevel = EventStartLevel;
						retVal |= ComputeLossReturns.ProbableEnd;
					}
				} else if ( fAbsRightSlope > RIGHT_STEEP_SLOPE_THRESH &&
					fAbsRightSlope > Math.Abs( fLeftSlope ) * SLOPE_IS_SIGNIFICANT &&
					( FarRightLSAPoint - NearRightLSAPoint ) >= LONG_LSA_LENGTH ) {
						EventEndLevel = EventStartLevel;
						retVal |= ComputeLossReturns.ProbableEnd;
				}
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine();
					if ( fAbsRightSlope > RIGHT_STEEP_SLOPE_THRESH &&
						fAbsRightSlope > Math.Abs( fLeftSlope ) * SLOPE_IS_SIGNIFICANT &&
						( FarRightLSAPoint - NearRightLSAPoint ) >= LONG_LSA_LENGTH ) {
							mFileLogger.WriteLine( "Right LSA slope is very different than Left LSA slope; Probable End", mnTabLevel );
						mnTabLevel++;
						string sMsg = string.Format( "abs(fRightSlope) ({0}) > abs(LeftSlope) * {1} ({2} * {3} = {4})", Math.Abs( fRightSlope ), SLOPE_IS_SIGNIFICANT, Math.Abs( fLeftSlope ), SLOPE_IS_SIGNIFICANT, Math.Abs( fLeftSlope ) * SLOPE_IS_SIGNIFICANT );
						mFileLogger.WriteLine( sMsg, mnTabLevel );
					} else if ( ( retVal & ComputeLossReturns.ProbableEnd ) == ComputeLossReturns.ProbableEnd ) {
						mFileLogger.WriteLine( "Right LSA line is long enough but very steep; Probable End", mnTabLevel );
						mnTabLevel++;
						string sMsg = string.Format( "abs(fRightSlope) ({0}) > fThresh * RIGHT_VERY_STEEP_MULT ({1})", Math.Abs( fRightSlope ), fThresh * VERY_STEEP_PROBABLE_END );
						mFileLogger.WriteLine( sMsg, mnTabLevel );
					} else {
						mFileLogger.WriteLine( "Right LSA line is steep.", mnTabLevel );
						mnTabLevel++;
						string sMsg = string.Format( "abs(fRightSlope) ({0}) > fThresh ({1})", Math.Abs( fRightSlope ), fThresh );
						mFileLogger.WriteLine( sMsg, mnTabLevel );
					}
					string sMsg2 = string.Format( "-> Converting to Two Point - changing nRightLevel ({0}) to {1}", nCurrentEventLevel, EventEndLevel );
					mFileLogger.WriteLine( sMsg2, mnTabLevel );
					mFileLogger.WriteLine( "retVal: " + retVal, mnTabLevel );
					mnTabLevel--;
				}
			}

			// Positive values mean the trace dropped across the event.
			EventLoss = EventEndLevel - EventStartLevel;
			if ( mnLogLevel > 0 ) {
				mnTabLevel--;
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Event Start Level:    " + DbStr( EventStartLevel ), mnTabLevel );
				mFileLogger.WriteLine( "Event End Level:      " + DbStr( EventEndLevel ), mnTabLevel );
				mFileLogger.WriteLine( "Event Loss:           " + DbStr( EventLoss ), mnTabLevel );
				mFileLogger.WriteLine( "Done ComputeLoss - return value: " + retVal, --mnTabLevel );
			}
			// Checked in this order, so a probable end outranks an invalid LSA, which outranks a
			// plain two-point change.
			if ( ( retVal & ComputeLossReturns.ProbableEnd ) == ComputeLossReturns.ProbableEnd )
				// Probable end of the trace.
				return 3;
			else if ( ( retVal & ( ComputeLossReturns.Invalid | ComputeLossReturns.RightLSAInvalid ) ) != 0 )
				// Non refective loss with LSA that is too long.
				return 1;
			else if ( ( retVal & ( ComputeLossReturns.ChangedLeftTwoPoint | ComputeLossReturns.ChangedRightTwoPoint ) ) != 0 )
				// Changed one or both of the LSA lines to two point
				return 2;
			return 0;
		}

		/// <summary>
		/// Returns the point before the first sign of noise floor or strong upward derivative after
		/// nStartPoint, clamped into the trace. If nothing is found it returns the last point. The
		/// derivative step is a quarter pulse width but at least 3 points, with its bias removed by
		/// ZeroRestore. The search runs in blocks of three pulse widths, at least 20 points, and
		/// both counters restart in every block.
		/// </summary>
		int EstablishScanNoiseLimit ( int[] TraceData, int nStartPoint, int lowLevel ) {
			int nScanNoiseLimitPoint = int.MaxValue;

			int nTraceLength = TraceData.Length;
			int[] TraceDx = new int[nTraceLength];
			int[] PreZeroTraceDx = new int[nTraceLength];
			BlockDerivative( TraceData, TraceDx, nStartPoint, nTraceLength - 1, Math.Max( mnPulseWidthInPoints / 4, 3 ) );
			TraceDx.CopyTo( PreZeroTraceDx, 0 );
			ZeroRestore( TraceDx, TraceDx );
			if ( mnLogLevel > 1 ) {
				DumpPoints( "EstablishScanNoiseLimit.csv", "TraceData", TraceData, "TracedX", TraceDx, "PreZeroTraceDx", PreZeroTraceDx );

				DumpPoints( TraceData, "ScanNoiseData.csv", "Trace Data for scan noise limit" );
				DumpPoints( TraceDx, "ScanNoiseDeriv.csv", "Block Derivative Data for scan noise limit" );
			}

			// For a pulse width of 4 points: block 20 points, 4 separate derivative excursions or
			// 5 noise-floor points inside one block end the search.
			int nBackScatterLength = Math.Max( mnPulseWidthInPoints * 3, 20 );
			int nRisingFeatureEdge = Math.Min( 4, nBackScatterLength / 2 );
			int nConsecutive = Math.Min( 5, nBackScatterLength / 2 );
			int nCurPt = nStartPoint;
			while ( nCurPt < nTraceLength ) {
				bool bBeyondFirstFeature = false;
				int nDxPtsGreaterThan = 0;
				int nDxFirstGreaterThan = 0;
				int nTraceNoiseFloorCount = 0;
				int nTraceNoiseFloorStart = 0;
				for ( int j = 0, k = nCurPt; j < nBackScatterLength && k < nTraceLength; j++, k++ ) {
					// Noise-floor points are counted anywhere in the block, not only back to back.
					// Points within the first pulse width are ignored so the launch region cannot
					// end the scan.
					if ( TraceData[k] >= lowLevel && k > mnPulseWidthInPoints ) { //Must be in the noise floor
						if ( nTraceNoiseFloorCount == 0 )
							nTraceNoiseFloorStart = k;
						if ( ++nTraceNoiseFloorCount >= nConsecutive ) {
							nScanNoiseLimitPoint = nTraceNoiseFloorStart - 1;
							nCurPt = nTraceLength;
							break;
						}
					}
					// Only the first point of each run above the threshold is counted, so the
					// count measures separate excursions within the block rather than the length
					// of one run.
					if ( TraceDx[k] > THRESHOLD_ScanNoiseLimit ) { //check for any rising features that exceed 6000
						if ( bBeyondFirstFeature )
							continue;
						bBeyondFirstFeature = true;
						if ( nDxPtsGreaterThan == 0 )
							nDxFirstGreaterThan = k;
						if ( ++nDxPtsGreaterThan >= nRisingFeatureEdge ) {
							nScanNoiseLimitPoint = nDxFirstGreaterThan - 1;
							nCurPt = nTraceLength;
							break;
						}
					} else // Reset the count to 0 if we are back to less than 6000
						bBeyondFirstFeature = false;
				}
				nCurPt += nBackScatterLength;
			}

			// The clamps also turn the int.MaxValue start, left when nothing was found, into the
			// last trace point.
			if ( nScanNoiseLimitPoint < 0 )
				nScanNoiseLimitPoint = 0;
			if ( nScanNoiseLimitPoint >= nTraceLength )
				nScanNoiseLimitPoint = nTraceLength - 1;
			return nScanNoiseLimitPoint;
		}

		/// <summary>
		/// Works out which fibre of the test reflector box the trace ends on. It takes the distance
		/// in kilometres from a box boundary event to the last event, subtracts the first fibre
		/// length less one interval, and rounds to a whole number of intervals. For example 12.5 −
		/// 10.0 − (1.0 − 0.5) = 2.0, and (2.0 + 0.25) / 0.5 = 4.5 truncates to 4. Results outside 1
		/// to FiberCount, and any trace without a box, give 0.
		/// </summary>
		int FindFiberID ( CTrace trace ) {
			int nRet = 0;
			if ( trace.TR != null ) {
				switch ( trace.TR.Type ) {
					case TRTypes.Type3:
					case TRTypes.Type4:
					// Type3 and Type4 search backward from the second-to-last event for the
					// boundary event in the reflector reflectance range. No match leaves the
					// result 0.
					if ( trace.Events.Count >= 2 ) {
						int nRefEventIndex = -1;
						for ( int j = trace.Events.Count - 2; j >= 0; j-- ) {
							if ( trace.Events[j].Reflectance < 0 && trace.Events[j].Reflectance >= TR_REFL_THRESH ) {
								nRefEventIndex = j;
								break;
							}
						}
						if ( nRefEventIndex != -1 ) {
							float fDist = trace.Events[trace.Events.Count - 1].Location.GetInUnits( DistanceUnitTypes.Kilometers ) -
								trace.Events[nRefEventIndex].Location.GetInUnits( DistanceUnitTypes.Kilometers ) -
								( trace.TR.FirstFiberLength.GetInUnits( DistanceUnitTypes.Kilometers ) - trace.TR.FiberInterval.GetInUnits( DistanceUnitTypes.Kilometers ) );
							nRet = (int)( ( fDist + trace.TR.FiberInterval.GetInUnits( DistanceUnitTypes.Kilometers ) / 2 ) / trace.TR.FiberInterval.GetInUnits( DistanceUnitTypes.Kilometers ) );
							if ( nRet <= 0 || nRet > trace.TR.FiberCount )
								nRet = 0;
						}
					}
					break;
					default: // and Type1
					// Other box types take the second-to-last event as the boundary without
					// checking its reflectance. ValidateFiberIDEvents makes that check for Type1
					// before calling here.
					if ( trace.Events.Count >= 2 ) {
						float fDist = trace.Events[trace.Events.Count - 1].Location.GetInUnits( DistanceUnitTypes.Kilometers ) -
							trace.Events[trace.Events.Count - 2].Location.GetInUnits( DistanceUnitTypes.Kilometers ) -
							( trace.TR.FirstFiberLength.GetInUnits( DistanceUnitTypes.Kilometers ) - trace.TR.FiberInterval.GetInUnits( DistanceUnitTypes.Kilometers ) );
						nRet = (int)( ( fDist + trace.TR.FiberInterval.GetInUnits( DistanceUnitTypes.Kilometers ) / 2 ) / trace.TR.FiberInterval.GetInUnits( DistanceUnitTypes.Kilometers ) );
						if ( nRet <= 0 || nRet > trace.TR.FiberCount )
							nRet = 0;
					}
					break;
				}
			}
			return nRet;
		}

		/// <summary>
		/// Pass counter used only to name the noise dump files. FeatureScan resets it at the start
		/// of each scan.
		/// </summary>
		int mnNoisePass;
		/// <summary>
		/// Returns a typical absolute value of data between two points. A reversed span gives 0. A
		/// span under 20 points gives the absolute middle value, for example start 100 and end 110
		/// give |data[105]|. Longer spans are rectified, smoothed over 20 points and sorted, and
		/// the median is returned. The longer-span branch always has at least 21 values, so the
		/// filter's 20-point preload window fits.
		/// </summary>
		int FindNoiseFactor ( int[] data, int nStartPoint, int nEndPoint ) {
			int nRet = 0;
			mnNoisePass++;
			if ( nEndPoint < nStartPoint )
				nRet = 0;
			else if ( nEndPoint - nStartPoint < 20 )
				nRet = Math.Abs( data[( nEndPoint + nStartPoint ) / 2] );
			else {
				int[] filtData = new int[nEndPoint - nStartPoint + 1];
				Array.Copy( data, nStartPoint, filtData, 0, filtData.Length );
				for ( int i = 0; i < filtData.Length; i++ ) {
					filtData[i] = Math.Abs( filtData[i] );
				}
				LowPassFilter( filtData, filtData, 0, filtData.Length - 1, 20 );
				int[] sortData = new int[nEndPoint - nStartPoint + 1];
				filtData.CopyTo( sortData, 0 );
				MathEx.QuickSort( sortData, 0, sortData.Length - 1 );
				nRet = Math.Abs( sortData[sortData.Length / 2] );
				if ( mnLogLevel > 1 ) {
					int[] passData = new int[sortData.Length];
					Array.Copy( data, nStartPoint, passData, 0, nEndPoint - nStartPoint + 1 );
					DumpPoints( "noise" + mnNoisePass + ".csv", "data", passData, "filt", filtData, "sorted", sortData );
				}
			}
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "NoiseFactor: " + nRet + " pass: " + mnNoisePass, mnTabLevel++ );
				mFileLogger.WriteLine( "Start Point:    " + FormatStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "End Point:      " + FormatStr( nEndPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Start Location: " + LocStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "End Location:   " + LocStr( nEndPoint ), mnTabLevel );
				mFileLogger.WriteLine();
				mnTabLevel--;
			}
			return nRet;
		}

		/// <summary>
		/// Finds the features of the trace between nStartPoint and nLimitPoint. It builds a 3-point
		/// derivative and a least-squares slope over a window of at least 40 points, shifted to a
		/// baseline. RefFeatureScan then adds the reflective features. A flat-slope search looks
		/// for an end when the last feature is not one. A Start feature is ensured,
		/// NonRefFeatureScan adds non-reflective features, and close neighbours are merged into
		/// multiples. nLimitPoint can be moved earlier through the reflective scan.
		/// </summary>
		FeatureCollection FeatureScan ( int[] traceData, int nStartPoint, ref int nLimitPoint ) {
			mnNoisePass = 0;
			int nLSAWindow = mnPulseWidthInPoints;
			if ( nLSAWindow < 40 )	// Need at least 2 m in data pts
				nLSAWindow = 40;	// for LSA window
			int tracePoints = traceData.Length;

			// Two and five pulse widths: the merge distance for neighbouring features and the
			// width of the Start feature added below.
			int DINTWINDOW = mnPulseWidthInPoints * 2;
			int DINTPW = mnPulseWidthInPoints * 5;

			int[] TraceDx = new int[tracePoints];
			BlockDerivative( traceData, TraceDx, nStartPoint, nLimitPoint, 3 );
			ZeroRestore( TraceDx, TraceDx );
			int[] TraceSlope = new int[tracePoints];
			int[] TraceYInt = new int[tracePoints];
			int[] TraceGOF = new int[tracePoints];

			// LSAEnd of the trace must exceed the limit point or else the LSA will contain garbage
			int nLSAEnd = Math.Min( traceData.GetUpperBound( 0 ), nLimitPoint + nLSAWindow );

			if ( mbUseSlope ) {
				LeastSquaresFilter( traceData, TraceSlope, TraceYInt, TraceGOF, nStartPoint, nLSAEnd, nLSAWindow );
			} else {
				traceData.CopyTo( TraceSlope, 0 );
			}

			int[] sortSlope = new int[TraceSlope.Length];

			Array.Copy( TraceSlope, nStartPoint, sortSlope, 0, nLSAEnd - nStartPoint + 1 );
			// The baseline is the value one third of the way into sortSlope. Subtracting it leaves
			// the typical backscatter slope near zero, so later thresholds act on the departure
			// from it.
			MathEx.QuickSort( sortSlope, 0, nLSAEnd - nStartPoint );
			// subtract the lower third value of the sorted slope
            int nCurIntVal = sortSlope[(nLSAEnd - nStartPoint) / 3];
			for ( int i = nStartPoint; i <= nLSAEnd; i++ )
				TraceSlope[i] -= nCurIntVal;

			FeatureCollection features;

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "FeatureScan started", mnTabLevel++ );
				mFileLogger.WriteLine( "Start Pt:  " + FormatStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Limit Pt:  " + FormatStr( nLimitPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Start Loc: " + LocStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Limit Loc: " + LocStr( nLimitPoint ), mnTabLevel );
			}
			features = new FeatureCollection();
			RefFeatureScan( features, traceData, TraceDx, TraceSlope,
				nLSAWindow, nStartPoint, ref nLimitPoint );

			// When no end was found, the trace is searched backward from the limit for five flat
			// points in a row. The flat threshold is twice and a quarter the slope noise between
			// the last two features, but at least THRESH_Falling. For example noise 800 gives 800
			// × 2 + 200 = 1800.
			if ( features.Count > 0 && features[features.Count - 1].FeatureType != FeatureTypes.End ) {
				// Find first end Slope except last one we can probably use the last one if we don't find one.
				int nUseThreshold = THRESH_Falling;
				if ( features.Count > 1 ) {
					int nCurEnd = features[features.Count - 2].End;
					int nCurStart = features[features.Count - 1].Start - 1 - nLSAWindow;
					// The noise is measured over at most a quarter of the trace's points before
					// the last feature's LSA window, so a long gap cannot dilute it.
					if ( nCurStart - nCurEnd > mTrace.DataPointCount / 4 ) {
						nCurEnd = nCurStart - mTrace.DataPointCount / 4;
					}
					int nNoise = FindNoiseFactor( TraceSlope, nCurEnd, nCurStart );
					nUseThreshold = Math.Max( THRESH_Falling, nNoise * 2 + nNoise / 4 );
				}

				if ( mnLogLevel > 0 )
					mFileLogger.WriteLine( "Checking for end based on flat slope. Threshold: " + nUseThreshold, mnTabLevel );

				int DISTTOENDS = nLSAWindow * 3;
				int InNoise = 0;
				int Point = nLimitPoint;

				// A flat run inside a feature is discarded. A flat run before a feature that
				// stands apart removes that feature and all later ones. The remaining run is then
				// checked forward for a sharp slope, which becomes an End feature. If none is
				// found, a NoiseEnd feature is placed at the flat point.
				for ( ; Point > nStartPoint; Point-- ) {
					if ( Math.Abs( TraceSlope[Point] ) < nUseThreshold ) {
						if ( ++InNoise > 4 ) {
							bool bTooClose = false;

							for ( int iFeat = 0; iFeat < features.Count; iFeat++ ) {
								if ( Point >= features[iFeat].Start && Point <= features[iFeat].End ) {
									InNoise = 0;
									break;
								} else if ( features[iFeat].Start > Point ) {
									bTooClose = true;
									// Features after iFeat are removed when iFeat is the last one,
									// or the next one starts at least three LSA windows later, or
									// the derivative just after the next one is not strongly
									// negative.
									if ( iFeat >= features.Count - 1 || features[iFeat + 1].Start - features[iFeat].End >= DISTTOENDS || TraceDx[features[iFeat + 1].Location + 2] >= THRESH_RisingX3 ) {
										for ( int j = features.Count - 1; j > iFeat; j-- ) {
											if ( mnLogLevel > 0 ) {
												mFileLogger.WriteLine( "Removing feature - After last event with flat slope preceding it.", mnTabLevel++ );
												FeatureToFileLogger( features[j] );
												mnTabLevel--;
											}
											features.RemoveAt( j );
										}
										break;
									}
								}
							}
							if ( bTooClose )
								break;

							int nStart = Point;
							int nEnd = nLimitPoint;
							if ( mnLogLevel > 0 ) {
								mFileLogger.WriteLine( "Scanning for non Reflective End features.", mnTabLevel++ );
								mFileLogger.WriteLine( "Start Point:    " + FormatStr( nStart ), mnTabLevel );
								mFileLogger.WriteLine( "End Point:      " + FormatStr( nEnd ), mnTabLevel );
								mFileLogger.WriteLine( "Start Location: " + LocStr( nStart ), mnTabLevel );
								mFileLogger.WriteLine( "End Location:   " + LocStr( nEnd ), mnTabLevel );
								mnTabLevel--;
							}
							for ( int iIndex = nStart; iIndex < nEnd; iIndex++ ) { //release non reflective end
								if ( Math.Abs( TraceSlope[iIndex] ) > THRESH_DETECT ) { //detect non reflective end?
									for ( int iScanning = iIndex; iScanning > nStart; iScanning-- ) {
										if ( Math.Abs( TraceSlope[iScanning] ) < nUseThreshold ) {
											// The slope at a point describes the window that
											// starts there, so both ends are pushed forward by one
											// LSA window. The start is also taken halfway between
											// the flat point and the detect point. An End is added
											// only when both fall before nLimitPoint.
											int nStartPoint2 = ( iScanning + iIndex ) / 2 + nLSAWindow;
											int nEndPoint2 = iIndex + nLSAWindow;
											if ( ( nStartPoint2 < nLimitPoint ) && ( nEndPoint2 < nLimitPoint ) ) {
												Feature f1 = new Feature();
												f1.FeatureType = FeatureTypes.End;
												f1.Start = nStartPoint2;
												f1.End = nEndPoint2;
												features.Add( f1 );
												bTooClose = true;
												if ( mnLogLevel > 0 ) {
													mFileLogger.WriteLine();
													mFileLogger.WriteLine( "Added feature: " + ( features.Count - 1 ), mnTabLevel++ );
													mFileLogger.WriteLine( "start < nLimitPoint && end < nLimitPoint", mnTabLevel );
													mFileLogger.WriteLine( nStartPoint2 + " < " + nLimitPoint + " && " + nEndPoint2 + " < " + nLimitPoint, mnTabLevel );
													FeatureToFileLogger( f1 );
													mnTabLevel--;
												}
												break;
											} else if ( mnLogLevel > 0 ) {
												mFileLogger.WriteLine( "Non reflective end not found at end of trace. Most likely range is too short.", mnTabLevel );
											}
										}
									}
									break; //non reflective end we are done
								}
							}
							if ( bTooClose )
								break;

							Feature f = new Feature();
							f.FeatureType = FeatureTypes.NoiseEnd;
							f.Start = Point;
							f.End = Point;
							features.Add( f );
							break; //no more events
						}
					} else
						InNoise = 0;
				}
			}
			if ( mnLogLevel > 0 )
				mFileLogger.WriteLine( "Feature Scan - Done Scanning for non Reflective end features", --mnTabLevel );

			// Make sure we can capture a loss at the start of the fiber.
			if ( features.Count == 0 || ( features.Count >= 1 && features[0].Start > DINTWINDOW ) ) {
				bool bAdded = false;
				Feature f = new Feature();
				f.FeatureType = FeatureTypes.Start;
				f.Start = 0;
				f.End = DINTPW;
				try {
					features.Add( f );
					bAdded = true;
				} catch ( Exception x ) {
					ExceptionLogger.AddToDefLog( x );
				}
				if ( mnLogLevel > 0 ) {
					bool bTooClose = features.Count >= 1 && features[0].Start > DINTWINDOW;
					mFileLogger.WriteLine( "No Features found:   " + ( features.Count == 0 ), mnTabLevel );
					mFileLogger.WriteLine( "1st feature > 2PWiP: " + bTooClose, mnTabLevel );
					mFileLogger.WriteLine( "Added Feature: " + bAdded, mnTabLevel );
					mnTabLevel++;
					FeatureToFileLogger( f );
					mnTabLevel--;
				}
			}

			NonRefFeatureScan( features, TraceDx, TraceSlope,
				nLSAWindow, nStartPoint, nLimitPoint );

			if ( mnLogLevel > 0 ) {
				if ( mnLogLevel > 1 )
					DumpPoints( "AutoEventsData.csv", "Raw Data", traceData, "TraceDx", TraceDx, "Slope", TraceSlope, "Trace YInt", TraceYInt, "Sort Slope", sortSlope, "Goodness of Fit", TraceGOF );
				mFileLogger.WriteLine( "Checking for multiple events from features: " + features.Count, mnTabLevel++ );
				mFileLogger.WriteLine( "2PWiP pt:  " + FormatStr( DINTWINDOW ), mnTabLevel );
				mFileLogger.WriteLine( "2PWiP Loc: " + LocStr( DINTWINDOW ), mnTabLevel );
			}
			string reasonStr = string.Empty;
			// Neighbours merge when they overlap, or when they are within two pulse widths, the
			// first starts beyond one pulse width, and the level at its start exceeds the highest
			// level between them by more than 50. A merge keeps the first feature and widens it.
			// Because i still advances afterwards, the merged feature is not compared again with
			// the one that now follows it.
			for ( int i = 0; i < features.Count - 1; i++ ) {
				Feature feature1 = features[i];
				Feature feature2 = features[i + 1];
				if ( feature1.End >= feature2.Start ) {
					if ( mnLogLevel > 0 )
						reasonStr = "Features Overlap - feature.end (" + feature1.End + ") > feature.Start (" + feature2.Start + ")";
				} else if ( ( feature1.End + DINTWINDOW > feature2.Start ) && ( feature1.Start > mnPulseWidthInPoints ) ) {
					int nMaxLevelAfterFeature = MathEx.Maximum( traceData, feature1.End - 1, feature2.Start );
					int nMaxLevelDiff = 50;
					int nCurLevelDiff = traceData[feature1.Start] - nMaxLevelAfterFeature;
					// not a multiple event unless the level difference is greater than the allowed difference
					if ( nCurLevelDiff <= nMaxLevelDiff )
						continue;
					if ( mnLogLevel > 0 ) {
						reasonStr = "Feature(" + i + ") within 2 PWs and Gain between next feature(" + ( i + 1 ) + ")";
						reasonStr += " start is greater than maximum allowed difference.";
						mFileLogger.WriteLine( "feature.End (" + feature1.End + ") + mnPulseWidthInPointsX2 (" + DINTWINDOW + ") > feature.Start (" + feature1.Start + ")", mnTabLevel );
						mFileLogger.WriteLine( "feature.Start (" + feature1.Start + ") > mnPulseWidthInPoints (" + mnPulseWidthInPoints + ")", mnTabLevel );
						mFileLogger.WriteLine( "nCurLevelDiff (" + nCurLevelDiff + ") > nMaxLevelDiff (" + nMaxLevelDiff + ")", mnTabLevel );
					}
				} else
					continue;
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( "Combining the following features into Mulitple", mnTabLevel );
					mFileLogger.WriteLine( reasonStr, mnTabLevel );
					mnTabLevel++;
					FeatureToFileLogger( feature1 );
					FeatureToFileLogger( feature2 );
					mnTabLevel--;
				}
				feature1.End = feature2.End;
				feature1.EndLocation = feature2.EndLocation;
				// A merge that includes any reflective part counts as a multiple reflective event;
				// otherwise it is a multiple non-reflective one.
				if ( feature1.FeatureType == FeatureTypes.Reflective || feature2.FeatureType == FeatureTypes.Reflective )
					feature1.FeatureType = FeatureTypes.MultipleReflective;
				else
					feature1.FeatureType = FeatureTypes.MultipleNonReflective;

				features.RemoveAt( i + 1 );
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( "Combined features - current count: " + features.Count, mnTabLevel );
					mnTabLevel++;
					FeatureToFileLogger( feature1 );
					mnTabLevel--;
				}
			}
			if ( mnLogLevel > 0 )
				mFileLogger.WriteLine( "Done Checking for multiple events from features: " + features.Count, --mnTabLevel );

			if ( mnLogLevel > 0 )
				mFileLogger.WriteLine( "Done FeatureScan - current count: " + features.Count, --mnTabLevel );

			return features;
		}

		/// <summary>
		/// For each point from StartPoint up to but not including EndPoint, fits a line over the
		/// window starting at that point. The slope is stored times 1000 and the intercept as is,
		/// both clamped to the int range. Points outside the range keep their previous values.
		/// Windows below 2 points are raised to 2.
		/// </summary>
		void LeastSquaresFilter ( int[] InputArray, int[] SlopeArray, int[] YIntArray, int[] GOFArray, int StartPoint, int EndPoint, int WindowLength ) {
			if ( WindowLength < 2 )
				WindowLength = 2;

			float fSlope = 0, fYInt = 0;
			for ( int i = StartPoint; i < EndPoint; i++ ) {
				MathEx.LeastSquaresFit( InputArray, i, i + WindowLength, ref fSlope, ref fYInt );
				SlopeArray[i] = (int)Math.Min( Int32.MaxValue, Math.Max( Int32.MinValue, fSlope * 1000 ) );
				YIntArray[i] = (int)Math.Min( Int32.MaxValue, Math.Max( Int32.MinValue, fYInt ) );
			}
		}

		/// <summary>
		/// Moving average over WindowLength points, at least 20. Each output is placed about half a
		/// window into the points it averages. For W = 20, nNoShift = 9, so the output at
		/// StartPoint + 9 averages StartPoint to StartPoint + 19. Every output before that, from
		/// index 0, repeats the first average. Outputs from EndPoint − nNoShift − 1 onward repeat
		/// the last sum's average. Reads reach EndPoint, which must be a valid index.
		/// </summary>
		void LowPassFilter ( int[] InputArray, int[] OutputArray, int StartPoint, int EndPoint, int WindowLength ) {
			if ( WindowLength < 20 )
				WindowLength = 20;
			// Work from a copy so that OutputArray may be the same array as InputArray.
			InputArray = (int[])InputArray.Clone();

			int nNoShift = ( WindowLength * 2 - 2 )/ 4;
			int nStartOffset = StartPoint + nNoShift;
			int nEndOffset = EndPoint - nNoShift - 1;
			// Preload window
			int nWindowSum = 0;
			for ( int i = StartPoint; i < StartPoint + WindowLength; i++ )
				nWindowSum += InputArray[i];
			int output = nWindowSum / WindowLength;
			int j;
			for ( j = 0; j < nStartOffset; j++ )
				OutputArray[j] = output;
			int x = nStartOffset;
			for ( ; x < nEndOffset; x++ ) {
				OutputArray[x] = nWindowSum / WindowLength;
				nWindowSum -= InputArray[x-nNoShift];
				nWindowSum += InputArray[x-nNoShift + WindowLength];
			}
			output = nWindowSum / WindowLength;
			for ( ; x < OutputArray.Length; x++ )
				OutputArray[x] = output;
		}

		/// <summary>
		/// Returns the index of the feature whose Location is within the window of dist, tagging
		/// it. A dist inside a feature's Location to EndLocation span also counts as a match and
		/// moves that feature's Start and Location to dist. Without a match, a NonReflectiveLoss
		/// feature one pulse width long is added at dist with the tag. CreateEvents uses this to
		/// force a Link Start feature.
		/// </summary>
		int MatchOrAddFeature ( FeatureCollection features, TraceSpan dist, TraceSpan window, object tag ) {
			if ( mnLogLevel > 0 )
				mFileLogger.WriteLine( "MatchOrAddFeature", mnTabLevel++ );
			int lookup = dist.Points;
			int windowPoints = window.Points;
			int nIndex = -1;
			Feature f = null;
			for ( int i = 0; i < features.Count; i++ ) {
				f = features[i];
				if ( Math.Abs( lookup - f.Location ) < windowPoints ) {
					nIndex = i;
					break;
				} else if ( lookup >= f.Location && lookup <= f.EndLocation ) {
					f.Start = f.Location = lookup;
					nIndex = i;
					break;
				}
			}
			if ( nIndex >= 0 ) {
				f.Tag = tag;
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( tag + " Feature found at index " + lookup, mnTabLevel );
					mFileLogger.WriteLine( "Done MatchOrAddFeature", --mnTabLevel );
				}
				return nIndex;
			}

			f = new Feature();
			f.FeatureType = FeatureTypes.NonReflectiveLoss;
			f.Start = dist.Points;
			f.Location = dist.Points;
			f.EndLocation = dist.Points + mnPulseWidthInPoints;
			f.End = f.EndLocation;
			f.Tag = tag;
			nIndex = features.Add( f );
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine( tag + " Feature not found at index " + lookup + ". Added: " + f.ToString( mTrace ), mnTabLevel );
				mnTabLevel++;
				FeatureToFileLogger( f );
				mnTabLevel--;
				mFileLogger.WriteLine( "Done MatchOrAddFeature", --mnTabLevel );
			}
			return nIndex;
		}
		/// <summary>
		/// Returns the index of the event matching dist, or adds a new one. A match is found within
		/// the window, compared in millimetres, or inside an event's Location to EndLocation span,
		/// which moves that event to dist. A match gets comment appended with "; " or set when
		/// empty. A new event is a Single with no LSA sections and no reflectance, so its loss is
		/// 0. Its end is one pulse width later, cut one point short of the nearest event at or
		/// after dist. It returns -1 when AddEvent refuses it.
		/// </summary>
		int MatchOrAddEvent ( int[] TraceData, CEvents events, TraceDistance dist, TraceSpan window, string comment ) {
			int nCount = events.Count;
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "MatchOrAddEvent - event count: " + nCount, mnTabLevel++ );
				mFileLogger.WriteLine( "Search for comment: " + comment, mnTabLevel );
			}
			CEvent oFoundEvent = null;
			int nEventIndex = -1;
			int nClosestEventIndex = -1;
			int nClosestEventLength = int.MaxValue;
			for ( int i = 0; i < nCount; i++ ) {
				CEvent oEvent = events[i];
				// Don't add events that are before this current distance.
				if ( ( oEvent.Location.Points - dist.Points < nClosestEventLength ) && ( oEvent.Location.Points - dist.Points >= 0 ) ) {
					nClosestEventIndex = i;
					nClosestEventLength = oEvent.Location.Points - dist.Points;
				}
				if ( Math.Abs( dist.RawMillimeters - oEvent.Location.RawMillimeters ) < window.RawMillimeters ) {
					nEventIndex = i;
					oFoundEvent = oEvent;
					break;
				} else if ( dist.RawMillimeters >= oEvent.Location.RawMillimeters &&
					dist.RawMillimeters <= oEvent.EndLocation.RawMillimeters ) {
					//found 
						oEvent.Location.RawMillimeters = dist.RawMillimeters;
						nEventIndex = i;
						oFoundEvent = oEvent;
						break;
				}
			}

			if ( nEventIndex >= 0 ) {
				if ( oFoundEvent.Comment.Length > 0 )
					oFoundEvent.Comment += "; " + comment;
				else
					events[nEventIndex].Comment = comment;
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( "Found '" + comment + "' in event: " + oFoundEvent.ToString(), mnTabLevel );
					mFileLogger.WriteLine( "New Comment: " + oFoundEvent.Comment, mnTabLevel );
					mFileLogger.WriteLine( "Done MatchOrAddEvent - event count: " + nCount, --mnTabLevel );
				}
				return nEventIndex;
			}

			int nNewEndDist = dist.Points + mnPulseWidthInPoints;
			if ( nClosestEventIndex != -1 && dist.Points + mnPulseWidthInPoints > events[nClosestEventIndex].Location.Points ) {
				nNewEndDist = events[nClosestEventIndex].Location.Points - 1;
			}

			nEventIndex = AddEvent( EventTypes.Single, TraceData, 0, 0, dist.Points, 0, 0, nNewEndDist, false, comment );
			if ( mnLogLevel > 0 ) {
				if ( nEventIndex == -1 )
					mFileLogger.WriteLine( "Could not add '" + comment + "' Event", mnTabLevel );
				else
					mFileLogger.WriteLine( "'" + comment + "' Event not found at data index " + dist.Points + ". Added: " + events[nEventIndex].ToString(), mnTabLevel );
				mFileLogger.WriteLine( "Done MatchOrAddEvent - event count: " + nCount, --mnTabLevel );
			}
			return nEventIndex;
		}


		/// <summary>
		/// Scan through the non reflective portion of the data and add features
		/// that are non reflective.
		/// Connects the values on either side of a feature to eliminate it before
		/// running through FeatureScan.
		/// Attempts to identify a difference between the data without the
		/// reflective events and a slope of 0.
		/// Adds a feature if the data remains higher or lower then 0 slope for
		/// a length of time
		/// </summary>
		/// <returns>Returns non-zero if there is a problem</returns>
		int NonRefFeatureScan (
			FeatureCollection features,
			int[] TraceDx,
			int[] TraceSlope,
			int nLSAWindow,
			int nStartPoint,
			int nEndPoint ) {

			// Returns 1 when fewer than two features bound the search, 2 when the collection
			// refused a feature, and 0 otherwise; the scan runs in every case. The return value
			// does not stop the caller.
			int nRet = 0;
			if ( features.Count < 2 )
				nRet = 1;

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "NonRefFeatureScan", mnTabLevel++ );
				mFileLogger.WriteLine( "Start Point:    " + FormatStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "End Point:      " + FormatStr( nEndPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Start Location: " + LocStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "End Location:   " + LocStr( nEndPoint ), mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Creating a slope without reflective points.", mnTabLevel );
				mFileLogger.WriteLine( "For each feature connect the values from before and after the feature.", mnTabLevel );
			}

			// absolute values of slope points
			int tracePoints = TraceSlope.Length;
			int[] absData = new int[tracePoints];
			for ( int i = nStartPoint; i < nEndPoint; i++ )
				absData[i] = Math.Abs( TraceSlope[i] );

			// resulting LSA slopes after reflective areas spliced
			int[] CulledSlope = new int[tracePoints];
			// CulledSlope starts as the rectified slope. Each feature except the last is then
			// erased by a straight line from one LSA window before its start to its end. For
			// example 200 at point 100 and 600 at point 140 give 400 at point 120. What remains
			// reflects only the slow backscatter trend.
			absData.CopyTo( CulledSlope, 0 );

			// connect in non-reflective areas
			for ( int i = 0; i < features.Count - 1; i++ ) {
				Feature feature1 = features[i];
				int featureStart = Math.Max( 0, feature1.Start - nLSAWindow );
				int startHigh = CulledSlope[feature1.End];

				// leave as is if near LSA beginning
				int startLow = ( featureStart == 0 ) ? startHigh : CulledSlope[featureStart];
				int diff = startHigh - startLow;
				int distance = feature1.End - featureStart;
				for ( int j = featureStart; j < feature1.End; j++ ) {
					CulledSlope[j] = startLow + ( ( diff * ( j - featureStart ) ) / distance );
				}
			}

			// Take care of features at the very end that exceed what we can see.
			if ( features.Count > 0 ) {
				int featureStart = Math.Max( 0, features[features.Count - 1].Start - nLSAWindow );
				for ( int j = featureStart; j < nEndPoint; j++ ) {
					CulledSlope[j] = 0;
				}
			}

			// LSAAverage the culled non-reflective slope data
			int[] CulledSlopeAve = new int[TraceSlope.Length];
			// A window of a tenth of the trace's points, at least 20, gives a slowly varying local
			// slope level for the thresholds.
			LowPassFilter( CulledSlope, CulledSlopeAve, nStartPoint, nEndPoint, mTrace.DataPointCount / 10 );
			// Calculate thresholds from LSAAverge data.
			int[] thresh = new int[TraceSlope.Length];
			int[] absClampAve = new int[TraceSlope.Length];
			// A point triggers at 500 above the local level and releases at half that threshold.
			// For example a local level of 300 gives trigger 800 and release 400; the gap between
			// the two is the hysteresis.
			for ( int i = nStartPoint; i < nEndPoint; i++ ) {
				thresh[i] = 500 + CulledSlopeAve[i];
				absClampAve[i] = thresh[i] >> 1;
			}

			// Scan over the non-reflective data looking for level changes
			// which exceed a steep enough slope and last for a long enough
			// run to be worth flagging
			int nNonRefEndStart = 0;
			int nNonRefEndEnd = 0;
			// search for breaches of the +- slope threshold
			for ( int i = 0; i < features.Count - 1; i++ ) {
				Feature feature1 = features[i];
				Feature feature2 = features[i + 1];
				for ( int j = feature2.Start - nLSAWindow, k = feature1.End + 1; k < j; k++ ) {
					if ( Math.Abs( TraceSlope[k] ) > thresh[k] ) {
						bool sign = ( TraceSlope[k] ) >= 0;

						// event start. feature only extends for one too many points on
						// low end because it is derived from LSA of range (-window,0).
						int i2 = k;
						while ( i2 > feature1.End + 1 && ( ( sign && TraceSlope[i2] > absClampAve[i2] ) || ( !sign && TraceSlope[i2] < -absClampAve[i2] ) ) ) {
							i2--;
						}
						nNonRefEndStart = i2;

						// event end - search for below LSAAverage (hysteresis)
						// shortest valid length enforced by following search start
						int count = 0;
						// The end is reached after five points in a row back inside the release
						// level, or at the next feature or the scan end.
						while ( count < 5 && ( k < nEndPoint && k < feature2.Start ) ) {
							k++;
							if ( ( sign && TraceSlope[k] < absClampAve[k] ) || ( !sign && TraceSlope[k] > -absClampAve[k] ) ) {
								count++;
							} else {
								count = 0;
							}
						}
						nNonRefEndEnd = k;

						// Don't add a feature that is not long enough
						// The LSA window that we use overlaps the reflective events near
						// by a few points.  We make sure we are on the flat area between Reflective events
						// and when they overlap the highest point is not used but we want to make sure the window is large enough to handle blocks of 20 samples.
						bool bAdd = nNonRefEndEnd - nNonRefEndStart > nLSAWindow - 2;
						bAdd &= feature2.FeatureType != FeatureTypes.MultipleReflective || feature2.FeatureType != FeatureTypes.Reflective;
						bAdd &= (nNonRefEndEnd < feature2.Start);
						if ( !bAdd ) {
							if ( mnLogLevel > 0 ) {
								Feature f = new Feature();
								f.Start = nNonRefEndStart;
								f.End = nNonRefEndEnd;
								mFileLogger.WriteLine();
								mFileLogger.WriteLine( "Did not add non ref feature - Not long enough", mnTabLevel );
								bool bFlag = count < 5;
								mFileLogger.WriteLine( "Too Close to next feature: " + bFlag, mnTabLevel );
								mFileLogger.WriteLine( "(nLevelSlope < MAX_SLOPE_LEVEL): " + bFlag, mnTabLevel );
								mFileLogger.WriteLine( "(" + count + " < " + 5 + "): " + bFlag, mnTabLevel );
								mFileLogger.WriteLine();
								bFlag = ( nNonRefEndEnd - nNonRefEndStart >= nLSAWindow - 2 );
								mFileLogger.WriteLine( "(featureEnd - featureStart >= nLSAWindow - 2) : " + bFlag, mnTabLevel );
								mFileLogger.WriteLine( nNonRefEndEnd + " - " + nNonRefEndStart + " >= " + nLSAWindow + " - 2", mnTabLevel );
								mFileLogger.WriteLine();
								bFlag = ( feature2.FeatureType != FeatureTypes.Reflective );
								mFileLogger.WriteLine( "(feature1.FeatureType != FeatureTypes.Reflective): " + bFlag, mnTabLevel );
								mFileLogger.WriteLine( "(" + feature2.FeatureType + " != " + FeatureTypes.Reflective + "): " + bFlag, mnTabLevel );
								mFileLogger.WriteLine();
								bFlag = ( feature2.FeatureType != FeatureTypes.MultipleReflective );
								mFileLogger.WriteLine( "(feature1.FeatureType != FeatureTypes.MultipleReflective): " + bFlag, mnTabLevel );
								mFileLogger.WriteLine( "(" + feature2.FeatureType + " != " + FeatureTypes.MultipleReflective + "): " + bFlag, mnTabLevel );
								mFileLogger.WriteLine();
								bFlag = ( nNonRefEndEnd < feature2.Start );
								mFileLogger.WriteLine( "(featureEnd < feature1.Start): " + bFlag, mnTabLevel );
								mFileLogger.WriteLine( "(" + nNonRefEndEnd + " < " + feature2.Start + "): " + bFlag, mnTabLevel );
								mnTabLevel++;
								FeatureToFileLogger( f );
								mnTabLevel--;
							}
						} else {
							// The peak slope in the run locates the feature, shifted by half the
							// difference between the LSA window and the pulse width. Without a
							// peak beyond 0, Location keeps the value the new Feature had.
							int nPeakLevel = 0;
							int nPeakOffset = -1;
							for ( int l = nNonRefEndStart; l < nNonRefEndEnd; l++ ) {
								if ( ( sign && TraceSlope[l] > nPeakLevel ) || ( !sign && TraceSlope[l] < nPeakLevel ) ) {
									nPeakLevel = TraceSlope[l];
									nPeakOffset = l;
								}
							}
							// Only add in non-reflective losses
							Feature f2 = new Feature();
							if ( nPeakOffset != -1 )
								f2.Location = nPeakOffset + ( nLSAWindow - mnPulseWidthInPoints ) / 2;
							f2.Start = nNonRefEndStart;
							f2.End = nNonRefEndEnd;
							// A positive slope means trace values rise along the fibre, so the
							// feature is a loss; a negative one is a gain.
							f2.FeatureType = sign ? FeatureTypes.NonReflectiveLoss : FeatureTypes.NonReflectiveGain;	// don't mark as gain unless added when features added.
							try {
								features.Add( f2 );
								if ( mnLogLevel > 0 ) {
									mFileLogger.WriteLine();
									mFileLogger.WriteLine( "Added non ref feature: " + f2.FeatureType, mnTabLevel );
									mnTabLevel++;
									FeatureToFileLogger( f2 );
									mnTabLevel--;
								}
							} catch ( MaxCountExceededException ) {
								// We can't exactly return here because we have future code to
								// to run before or after.
								nRet = 2;
							}
							// At most one non-reflective feature is added per gap between
							// features.
							break;  // go to next section
						}
					}
				}
			}

			if ( mnLogLevel > 0 ) {
				mnTabLevel--;
				mFileLogger.WriteLine( "Done NonRefFeatureScan", mnTabLevel );
				if ( mnLogLevel > 1 )
					DumpPoints( "NonRef.csv", "TraceSlope", TraceSlope, "absData", absData, "CulledSlope", CulledSlope, "filt", CulledSlopeAve, "Thresholds", thresh );
			}

			return nRet;
		}

		/// <summary>
		/// Turns features into events in order. None features are skipped. The first feature, or a
		/// link start, becomes a Start. The last feature, when there is more than one, or the first
		/// link end becomes an End. Each event gets up to two AddEvent tries with wider LSA
		/// sections. Processing stops at the first event stored as End, so later features never
		/// become events. Gains measured as losses, and losses measured as gains, are deleted with
		/// their feature, except at link points.
		/// </summary>
		void ProcessEvents ( FeatureCollection features, int[] traceData ) {
			FeatureTypes type;
			Feature feature;
			bool bFoundEnd = false;
			for ( int i = 0; i < features.Count; i++ ) {
				feature = features[i];
				type = feature.FeatureType;
				switch ( type ) {
					case FeatureTypes.None: continue;
				}
				// Only these types have their reflectance measured; the others are stored with
				// reflectance 0.
				bool bRef = ( type == FeatureTypes.Reflective || type == FeatureTypes.MultipleReflective ||
					type == FeatureTypes.End );
				
				EventTypes eventType = EventTypes.Single;
				if ( type == FeatureTypes.MultipleReflective || type == FeatureTypes.MultipleNonReflective )
					eventType = EventTypes.Multiple;
				if ( i == 0 || feature.IsLinkStart )
					eventType = EventTypes.Start;
				if ( !bFoundEnd ) { // Look for the last event in the trace.
					if ( ( features.Count > 1 && i == features.Count - 1 ) || feature.IsLinkEnd ) {
						eventType = EventTypes.End;
						bFoundEnd = true;
					}
				}

				string sComment = string.Empty;
				if ( feature.Tag != null && feature.Tag is string ) {
					sComment = (string)feature.Tag;
				}
				// Limit the left LSA to the end of the previous feature.
				int nOODSComp = i > 0 ? features[i - 1].EndLocation : -1;
				// The right LSA may not reach the next feature's location. -1 means no next
				// feature, and SetLSALocations then leaves the right section absent.
				int nFarRightLimit = i < features.Count - 1 ? features[i + 1].Location : -1;
				int eventIndex = -1;
				// The second try doubles the far LSA offsets, which can let an event through that
				// the first try refused.
				for ( int j = 0; j < 2 && ( eventIndex < 0 ); j++ ) {
					int nFarLeft, nNearLeft, nNearRight, nFarRight;
					SetLSALocations( feature.Start, feature.End, nOODSComp, nFarRightLimit, j + 1, out nFarLeft, out nNearLeft, out nNearRight, out nFarRight );
					eventIndex = AddEvent( eventType, traceData, nFarLeft, nNearLeft, feature.Location, nNearRight, nFarRight, feature.EndLocation, bRef, sComment );
				}

				if ( eventIndex >= 0 ) {
					// if the current event has been marked as an end event we don't want
					// it to get further post processing, because it creates problems with
					// the line being red and having a loss of 0dB
					if ( mTrace.Events[eventIndex].Type == EventTypes.End ) {
						return;
					} else {
						// clean up if both left and right event detect this is a drop
						// event...if both drop events, merge together... and eliminate
						// from drops list
                        if (features[i].FeatureType == FeatureTypes.NonReflectiveGain && mTrace.Events[eventIndex].Loss > 0) {
                            // Check for extremely low level losses
                            // This is only valid if the non reflective check is done before trace dx checks below
                            // if this is removed and non reflective check is done before trace dx, we need to make sure if
                            // the event already contains a trace dx event that we do not delete it.
							if ( mnLogLevel > 0 )
								mFileLogger.WriteLine( "Deleted event. Non reflective Gainer with loss. " + mTrace.Events[eventIndex].ToString(), 1 );
                            mTrace.Events.RemoveAt(eventIndex);
                            // Removing the feature together with the event and stepping i back
                            // keeps the loop on the feature that moved into this slot.
                            features.Remove(features[i]);
                            i--;
                        } else {
                            CEvent oEvent = mTrace.Events[eventIndex];

                            if (features[i].FeatureType == FeatureTypes.NonReflectiveLoss &&
                                mTrace.Events[eventIndex].Loss < 0) {

                                // Changed to handle M720-5V040 Drop rx 0725c-17.sor TraceDxError.txt
								// This is actually at 5000 ft but our trace code doesn't seem to start until 7000.
                                if (oEvent.IsLinkStart || oEvent.IsLinkEnd) {
                                    // SubRun 3, trace end, for drop and splice that end with non 
                                    // reflective gain because they can result in Dx errors.
                                    mTrace.Events[eventIndex].Loss = 0;
                                    oEvent.Loss = 15;
                                    oEvent.Loss = 0;
                                } else {
									if ( mnLogLevel > 0 )
										mFileLogger.WriteLine( "Deleted event. Non reflective Loss event with gain. " + mTrace.Events[eventIndex].ToString(), 1 );
                                    mTrace.Events.RemoveAt(eventIndex);
                                    features.Remove(features[i]);
                                    i--;
                                }
                            }
                        }
					}
				}
			}
		}
		/// <summary>
		/// Scan through the trace looking for reflective events which match the
		/// rise/fall/peak behavior we expect of them (also setting up for false
		/// gainer/loss identification).
		/// Find maximum slope and minimum slope--classify reflective and
		/// non reflective features.
		/// Loop 1: Identifies very steep slopes and finds their end at a specific threshold.
		/// Loop 2: Identifies relaxed slopes and finds their end at a lower threshold.
		/// RefFeatureScan()
		/// </summary>
		void RefFeatureScan (
			FeatureCollection features,
			int[] TraceData, int[] TraceDx, int[] TraceSlope,
			int nLSAWindow, int nStartPoint, ref int nEndPoint) {
			// nPWiP holds mTrace.PulseWidth, the value the threshold branches below compare
			// against 50 and 200.
			int nPWiP = mTrace.PulseWidth;

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "RefFeatureScan started", mnTabLevel++ );
				mFileLogger.WriteLine( "Start Point:    " + FormatStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "End Point:      " + FormatStr( nEndPoint ), mnTabLevel );
				mFileLogger.WriteLine( "Start Location: " + LocStr( nStartPoint ), mnTabLevel );
				mFileLogger.WriteLine( "End Location:   " + LocStr( nEndPoint ), mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "First pass - find reflective features and build array with those removed.", mnTabLevel++ );
			}

			// Two passes over the derivative. The first finds strong edges with a threshold built
			// from the smoothed, clamped derivative and blanks them in absClamp. The second
			// rebuilds the threshold from the blanked data, so edges no longer inflate it, and
			// adds Rising and Falling features. The features are then matched into reflective,
			// multiple and non-reflective events, their bounds tuned, and leftovers culled.
			int nTracePointCount = TraceDx.Length;
			int[] absData = new int[nTracePointCount];
			int[] absClamp = new int[nTracePointCount];

			// The shortest edge, in points, that counts: 2 for a pulse width of 20 points. Falling
			// edges must be half as long again.
			int nMinPassCount = 1 + mnPulseWidthInPoints / 20;
			int nFilterLen = Math.Max( mnPulseWidthInPoints * 5, nTracePointCount / 10 );

			for ( int i = 0; i < nTracePointCount; i++ ) {
				absData[i] = Math.Abs( TraceDx[i] );
				absClamp[i] = absData[i];
				// Clamping at 3000 keeps a single large reflection from dominating the smoothed
				// level.
				absClamp[i] = Math.Min( 3000, absData[i] );
			}

			int[] filt = new int[nTracePointCount];
			LowPassFilter( absClamp, filt, nStartPoint, nEndPoint, nFilterLen );

			int[] thresholds = new int[nTracePointCount];
			for ( int i = 0; i < nTracePointCount; i++ ) {
				// A pulse width of exactly 200 falls through to the last branch with the others at
				// 50 or below. For example filt 50 at a pulse width of 100 gives 100 + 150 = 250.
				filt[i] = Math.Max( 1, filt[i] );
				// Offsets chosen to avoid erroneous End events.
				if ( nPWiP > 200 ) {
					thresholds[i] = 10 + filt[i]; // So discontinuities do not cause problems originally + 10
				} else if ( nPWiP < 200 && nPWiP > 50 ) {
                    thresholds[i] = 100 + filt[i] * 3; // to avoid computation defect.
				} else {
                    thresholds[i] = 120 + filt[i] * 4;
				}
			}
			int nConsecFalling = -1;
			int nCurRisingStart = 0;
			int nCurRisingEnd = 0;
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine( "Scanning data looking for Rising and Falling features", mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Thresholds = filtered absClamp(at 3dB) offset by a factor of 4", mnTabLevel );
				mFileLogger.WriteLine( "Checking for Rising Threshold crossing = current TraceDx < -current Threshold", ++mnTabLevel );
				mFileLogger.WriteLine( "Valid Rising Feature = featureEnd <= nEndPoint + 1 && featureEnd - featureStart > 2", --mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Checking for Falling Threshold crossing = TraceDx[i] > thresholds[i] * 3 / 4", mnTabLevel );
				mFileLogger.WriteLine( "Valid Falling feature = featureEnd - featureStart > 2", mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Start Scanning Data now.", mnTabLevel++ );
				if ( mnLogLevel > 1 ) {
					int[] negThresh = new int[nTracePointCount];
					int[] threshOver2 = new int[nTracePointCount];
					for ( int i = 0; i < nTracePointCount; i++ ) {
						negThresh[i] = -thresholds[i];
						threshOver2[i] = thresholds[i] * 3 / 4;
					}
					FileLogger logger = null;
					SetupLogging( "RefFeatureScan1stPass.csv", mnLogLevel, true, ref logger );
					List<KeyValuePair<string,int[]>> logItems = new List<KeyValuePair<string,int[]>>( 9 );
					logItems.Add( new KeyValuePair<string,int[]>( "TraceData", TraceData ) );
					logItems.Add( new KeyValuePair<string,int[]>( "TraceDx", TraceDx ) );
					logItems.Add( new KeyValuePair<string,int[]>( "TraceSlope", TraceSlope ) );
					logItems.Add( new KeyValuePair<string,int[]>( "filt", filt ) );
					logItems.Add( new KeyValuePair<string,int[]>( "thresholds", thresholds ) );
					logItems.Add( new KeyValuePair<string,int[]>( "-thresholds", negThresh ) );
					logItems.Add( new KeyValuePair<string,int[]>( "thresholds * 3 / 4", threshOver2 ) );
					logItems.Add( new KeyValuePair<string,int[]>( "absData", absData ) );
					logItems.Add( new KeyValuePair<string,int[]>( "absClamp", absClamp ) );
					DumpPointsToLogger( logItems, logger );
					logger.Close();
				}
			}
			int nConsecFallingFeatures = 0;
			for ( int i = nStartPoint; i < nEndPoint; i++ ) {
				int nCurTraceDx = TraceDx[i];
				int nCurThreshold = thresholds[i];
				// A negative derivative beyond the threshold means trace values are dropping,
				// which the scan calls rising. The run is followed to its end, and a long enough
				// one is blanked in absClamp. A run that is too short skips the falling check for
				// this point.
				if ( TraceDx[i] < -thresholds[i] ) {
					nCurRisingStart = i > 0 ? i - 1 : 0;
					do {
						i++;
					} while ( i <= nEndPoint && TraceDx[i] < -thresholds[i] );
					nCurRisingEnd = ( i > nEndPoint ) ? nEndPoint : i;
					if ( nCurRisingEnd - nCurRisingStart > nMinPassCount && nCurRisingEnd <= nEndPoint + 1 ) {
						int slopelim = Math.Min( nEndPoint, nCurRisingEnd + 1 );
						int slopestart2 = Math.Max( 0, nCurRisingStart - 1 );
						for ( int j = slopestart2; j < slopelim; j++ )
							absClamp[j] = 1;

						if ( mnLogLevel > 0 ) {
							int slopestart = Math.Max( 0, nCurRisingStart - 1 );
							Feature f1 = new Feature();
							f1.FeatureType = FeatureTypes.Rising;
							f1.Start = nCurRisingStart;
							f1.End = nCurRisingEnd;
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "Rising - found valid feature: " + nConsecFallingFeatures++, mnTabLevel++ );
							mFileLogger.WriteLine( "Set abs2Data to 0 from " + slopestart + " to " + slopelim, mnTabLevel );
							mFileLogger.WriteLine( "featureEnd at TraceDx[i] < -thresholds[i]", mnTabLevel );
							mFileLogger.WriteLine( nCurTraceDx + " < " + -nCurThreshold, mnTabLevel + 1 );
							mFileLogger.WriteLine( "featureEnd <= nEndPoint + 1 && featureEnd - featureStart > 2", mnTabLevel );
							mFileLogger.WriteLine( nCurRisingEnd + " <= " + ( nEndPoint + 1 ) + " && " + nCurRisingEnd + " - " + nCurRisingStart + " > 2", mnTabLevel + 1 );
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "featureEnd found when i > nEndPoint || TraceDx[i] >= -thresholds[i]", mnTabLevel );
							mFileLogger.WriteLine( i + " > " + nEndPoint + " || " + TraceDx[i] + " >= " + -thresholds[i], mnTabLevel + 1 );
							mFileLogger.WriteLine();
							FeatureToFileLogger( f1 );
							mnTabLevel--;
						}
					} else
						continue;
				}
                // A positive derivative beyond the threshold marks a falling edge and is blanked
                // in the same way.
                if ( i < nTracePointCount && TraceDx[i] > thresholds[i] ) {
					nCurRisingStart = i > 0 ? i - 1 : 0;
					do {
						i++;
					} while ( i <= nEndPoint && TraceDx[i] > thresholds[i] );
					nCurRisingEnd = ( i > nEndPoint ) ? nEndPoint : i;
					if ( nCurRisingEnd - nCurRisingStart > nMinPassCount * 3 / 2 ) {
						int slopelim = Math.Min( nEndPoint, nCurRisingEnd + 1 );
						int slopestart2 = Math.Max( 0, nCurRisingStart - 1 );
						for ( int j = slopestart2; j < slopelim; j++ )
							absClamp[j] = 1;

						if ( mnLogLevel > 0 ) {
							int slopestart = Math.Max( 0, nCurRisingStart - 1 );
							Feature feature2 = new Feature();
							feature2.FeatureType = FeatureTypes.Falling;
							feature2.Start = nCurRisingStart;
							feature2.End = nCurRisingEnd;
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "Falling - found Valid feature: " + nConsecFallingFeatures++, mnTabLevel++ );
							mFileLogger.WriteLine( "Set abs2Data to 0 from " + slopestart + " to " + slopelim, mnTabLevel );
							mFileLogger.WriteLine( "TraceDx[i] > thresholds[i] * 3 / 4", mnTabLevel );
							mFileLogger.WriteLine( nCurTraceDx + " > " + ( nCurThreshold * 3 / 4 ), mnTabLevel + 1 );
							mFileLogger.WriteLine( "featureEnd - featureStart > 2", mnTabLevel );
							mFileLogger.WriteLine( nCurRisingEnd + " - " + nCurRisingStart + " > 2", mnTabLevel + 1 );
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "featureEnd found when i > nEndPoint || TraceDx[i] <= thresholds[i] * 3 / 4", mnTabLevel );
							mFileLogger.WriteLine( i + " > " + nEndPoint + " || " + TraceDx[i] + " <= " + ( thresholds[i] * 3 / 4 ), mnTabLevel + 1 );
							FeatureToFileLogger( feature2 );
							mnTabLevel--;
						}
					}
				}
			}
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine( "Done Checking for Threshold crossing", mnTabLevel );
				mFileLogger.WriteLine( "Done Scanning data looking for Rising and Falling features", --mnTabLevel );
				mFileLogger.WriteLine( "Done First Pass", --mnTabLevel );
			}

			int[] filt2 = new int[nTracePointCount];
			// The second threshold is built from absClamp with the strong edges already blanked to
			// 1, so it stays low near reflections.
			LowPassFilter( absClamp, filt2, nStartPoint, nEndPoint, nFilterLen );

			int[] thresholds2 = new int[nTracePointCount];
			for ( int i = nStartPoint; i < nEndPoint; i++ ) {
				if ( nPWiP > 200 ) {
					// Same pulse-width branches as the first pass, with larger offsets and
					// multipliers.
					thresholds2[i] = 20 + filt2[i] * 4;  // + 20 is so discontinuities do not cause problems
				} else if ( nPWiP < 200 && nPWiP > 50 ) {
                    thresholds2[i] = 120 + filt2[i] * 5;  //to avoid computation defect
				} else {
                    thresholds2[i] = 150 + filt2[i] * 6;
				}
			}

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Second Pass - actually adding features", mnTabLevel++ );
				mFileLogger.WriteLine( "Looking for Rising and Falling features", mnTabLevel );
				mFileLogger.WriteLine( "Thresholds2 = 100 + filtered abs2Clamp(at 3dB) * 5", mnTabLevel );
				mFileLogger.WriteLine( "Checking for Rising Threshold crossing = current TraceDx < -current Thresholds2", mnTabLevel );
				mFileLogger.WriteLine( "Valid Rising Feature = featureEnd <= nEndPoint && featureEnd - featureStart > 2", mnTabLevel );
				mFileLogger.WriteLine();

				mFileLogger.WriteLine( "Checking for Falling Threshold crossing = TraceDx[i] > thresholds2[i] * 3 / 4", mnTabLevel );
				mFileLogger.WriteLine( "Valid Falling feature = featureEnd - featureStart > 2", mnTabLevel++ );

				int[] negThresholds = new int[nTracePointCount];
				int[] negThresholds2 = new int[nTracePointCount];
				int[] threshOver2 = new int[nTracePointCount];
				int[] absClampAve2 = new int[nTracePointCount];

				for ( int i = 0; i < nTracePointCount; i++ ) {
					negThresholds[i] = -thresholds[i];
					threshOver2[i] = thresholds[i] * 3 / 4;
					negThresholds2[i] = -thresholds2[i];
					absClampAve2[i] = thresholds2[i] * 3 / 4;
				}
				FileLogger oFileLogger = null;
				SetupLogging( "RefFeatureScan2ndPass.csv", mnLogLevel, true, ref oFileLogger );
				List<KeyValuePair<string,int[]>> logItems = new List<KeyValuePair<string,int[]>>( 11 );
				logItems.Add( new KeyValuePair<string,int[]>( "TraceData", TraceData ) );
				logItems.Add( new KeyValuePair<string,int[]>( "TraceDx", TraceDx ) );
				logItems.Add( new KeyValuePair<string,int[]>( "TraceSlope", TraceSlope ) );
				logItems.Add( new KeyValuePair<string,int[]>( "filt2", filt2 ) );
				logItems.Add( new KeyValuePair<string,int[]>( "thresholds2", thresholds2 ) );
				logItems.Add( new KeyValuePair<string,int[]>( "-thresholds2", negThresholds2 ) );
				logItems.Add( new KeyValuePair<string,int[]>( "thresholds2 * 3 / 4", absClampAve2 ) );
				logItems.Add( new KeyValuePair<string,int[]>( "absData", absData ) );
				logItems.Add( new KeyValuePair<string,int[]>( "absClamp", absClamp ) );
				DumpPointsToLogger( logItems, oFileLogger );
				oFileLogger.Close();
			}

			for ( int i = nStartPoint; i < nEndPoint; i++ ) {
				int nCurTraceDx = TraceDx[i];
				int nCurThresholds2 = thresholds2[i];
				// Each Rising feature records in Max the most negative derivative within it, which
				// the 1-rising-2-falling test compares later.
				if ( TraceDx[i] < -thresholds2[i] ) {
					nCurRisingStart = i > 0 ? i - 1 : 0;
					do {
						i++;
					} while ( i <= nEndPoint && TraceDx[i] < -thresholds2[i] );
					nCurRisingEnd = ( i > nEndPoint ) ? nEndPoint : i;
					if ( nCurRisingEnd <= nEndPoint && nCurRisingEnd - nCurRisingStart > nMinPassCount ) {
						nConsecFalling = -1;
						Feature newFeature = new Feature();
						newFeature.FeatureType = FeatureTypes.Rising;
						newFeature.Start = nCurRisingStart;
						newFeature.End = nCurRisingEnd;
						int nMaximumVal = 0;
						for ( int iPasses = newFeature.Start; iPasses <= newFeature.End; iPasses++ ) {
							if ( TraceDx[iPasses] < nMaximumVal )
								nMaximumVal = TraceDx[iPasses];
						}
						newFeature.Max = nMaximumVal;
						// Add this feature to the list, or (if max exceeded) update end of
						// trace estimate
						try {
							features.Add( newFeature );
						} catch ( MaxCountExceededException ) {
							// When the collection is full and the edge lies beyond seven eighths
							// of nEndPoint, nEndPoint is cut back to the edge. The scan loop and
							// the caller's limit both follow nEndPoint, so the scan ends there.
							if ( nCurRisingEnd > nEndPoint * 7 / 8 ) {
								newFeature.FeatureType = FeatureTypes.End;
								nEndPoint = nCurRisingEnd;
							}
						}
						if ( mnLogLevel > 0 ) {
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "Rising - Added Valid feature: " + ( features.Count - 1 ), mnTabLevel++ );
							mFileLogger.WriteLine( "nCurTraceDx (" + nCurTraceDx + ") < -nCurThresholds2 (" + -nCurThresholds2 + ")", mnTabLevel );
							mFileLogger.WriteLine( "featureEnd (" + nCurRisingEnd + ") <= nEndPoint (" + nEndPoint + ") && featureEnd (" + nCurRisingEnd + ") - featureStart (" + nCurRisingStart + ") > 2", mnTabLevel );
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "featureEnd found when i (" + i + ") > nEndPoint (" + nEndPoint + ") || nCurTraceDx (" + nCurTraceDx + ") >= -nCurThresholds2 (" + -nCurThresholds2 + ")", mnTabLevel );
							FeatureToFileLogger( newFeature );
							mnTabLevel--;
						}
					}
				}
				// Falling edges only need three quarters of the second threshold, and they record
				// their largest positive derivative in Max.
				if ( i < nTracePointCount && TraceDx[i] > thresholds2[i] * 3 / 4 ) {
					nCurRisingStart = i > 0 ? i - 1 : 0;
					do {
						i++;
					} while ( i <= nEndPoint && TraceDx[i] > thresholds2[i] * 3 / 4 );
					nCurRisingEnd = ( i > nEndPoint ) ? nEndPoint : i;
					if ( nCurRisingEnd - nCurRisingStart > nMinPassCount * 3 / 2 ) {
						Feature feature2 = new Feature();
						feature2.FeatureType = FeatureTypes.Falling;
						feature2.Start = nCurRisingStart;
						feature2.End = nCurRisingEnd;
						int nMaximumVal = 0;
						for ( int l = feature2.Start; l <= feature2.End; l++ ) {
							if ( TraceDx[l] > nMaximumVal )
								nMaximumVal = TraceDx[l];
						}
						feature2.Max = nMaximumVal;
						// Add this feature to the list, or (if max exceeded) update end of
						// trace estimate
						try {
							features.Add( feature2 );
							nConsecFalling++;
						} catch ( MaxCountExceededException ) {
							if ( nCurRisingEnd > nEndPoint * 7 / 8 ) {
								feature2.FeatureType = FeatureTypes.End;
								nEndPoint = nCurRisingEnd;
							}
						}
						if ( mnLogLevel > 0 ) {
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "Falling - Added Valid feature: " + ( features.Count - 1 ), mnTabLevel++ );
							mFileLogger.WriteLine( "nCurTraceDx (" + nCurTraceDx + ") > nCurThresholds2 * 3 / 4 (" + ( nCurThresholds2 * 3 / 4 ) + ")", mnTabLevel );
							mFileLogger.WriteLine( "featureEnd (" + nCurRisingEnd + ") - featureStart (" + nCurRisingStart + ") > 2", mnTabLevel );
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "featureEnd found when i (" + i + ") > nEndPoint (" + nEndPoint + ") || nCurTraceDx (" + nCurTraceDx + ") > nCurThresholds2 * 3 / 4 (" + ( nCurThresholds2 * 3 / 4 ) + ")", mnTabLevel );
							FeatureToFileLogger( feature2 );
							mnTabLevel--;
							mFileLogger.WriteLine( "Consecutive Falling Features: " + nConsecFalling, mnTabLevel );
						}
					}
				}
			}
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Done Checking for Threshold crossing", mnTabLevel-- );
				mFileLogger.WriteLine( "Done Scanning data looking for Rising and Falling features", mnTabLevel-- );
				mFileLogger.WriteLine( "Done Second Pass: " + features.Count, mnTabLevel );
			}

			// Widths in points used to match edges. For a pulse width of 20: 2PW 40, PW2 60, PW3
			// 80, PW4 and the largest feature width 100, smallest 10. Below 10 points the smallest
			// width is 2 and the largest is PW3.
			int DINTWINDOW = mnPulseWidthInPoints * 2;
			int PW2 = mnPulseWidthInPoints * 3;
			int PW3 = mnPulseWidthInPoints * 4;
			int PW4 = mnPulseWidthInPoints * 5;
			int MAXFEATWIDTH = PW4;
			int MINFEATWIDTH = mnPulseWidthInPoints / 2;
			if ( mnPulseWidthInPoints < 10 ) {
				MINFEATWIDTH = 2;
				MAXFEATWIDTH = PW3;
			}
			// Minus half of mnLowestData. A derivative at or below it during the backward start
			// search counts as reaching noise floor.
			int nLowestLevel = -mnLowestData / 2;

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Matching transitions for reflective features: " + features.Count, mnTabLevel++ );
				mFileLogger.WriteLine( "2PWiP Point:      " + FormatStr( DINTWINDOW ), mnTabLevel );
				mFileLogger.WriteLine( "3PWiP Point:      " + FormatStr( PW2 ), mnTabLevel );
				mFileLogger.WriteLine( "4PWiP Point:      " + FormatStr( PW3 ), mnTabLevel );

				mFileLogger.WriteLine( "2PWiP Loc:        " + LocStr( DINTWINDOW ), mnTabLevel );
				mFileLogger.WriteLine( "3PWiP Loc:        " + LocStr( PW2 ), mnTabLevel );
				mFileLogger.WriteLine( "4PWiP Loc:        " + LocStr( PW3 ), mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Min Width Pt:     " + FormatStr( MINFEATWIDTH ), mnTabLevel );
				mFileLogger.WriteLine( "Max Width Pt:     " + FormatStr( MAXFEATWIDTH ), mnTabLevel );
				mFileLogger.WriteLine( "Min Width Loc:    " + LocStr( MINFEATWIDTH ), mnTabLevel );
				mFileLogger.WriteLine( "Max Width Loc:    " + LocStr( MAXFEATWIDTH ), mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Lowest Level:     " + mnLowestData, mnTabLevel );
				mFileLogger.WriteLine( "Lowest Level / 2: " + nLowestLevel, mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Rising Falling Threshold: " + THRESHOLD_ScanNoiseLimit, mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Checking for Multiple where 1 rising, 2 falling", mnTabLevel );
				mFileLogger.WriteLine( "If Second feature is not within RISING_FALLING_THRESHOLD(" + THRESHOLD_ScanNoiseLimit + ") it is removed", mnTabLevel );
				mFileLogger.WriteLine( "Checking for Normal               = 1 rising 1 falling", mnTabLevel );
				mFileLogger.WriteLine( "Checking for FOD bump or mulitple = 2 rising, 1 falling", mnTabLevel++ );
				mFileLogger.WriteLine( "FOD bump = features[nFeature + 1].Start - feature.Start < nMinWidth(" + MINFEATWIDTH + ")", mnTabLevel-- );
				mnTabLevel++;
			}
			int nLastReflFeatureIndex = -1;

			// For each Rising feature followed within the largest width by another edge, the
			// shapes are tried in this order. Two rising then two falling gives a multiple
			// reflective event. One rising then two falling gives a reflective or multiple event.
			// One rising then one falling gives a non-reflective loss. Two rising then one falling
			// gives a reflective event or a bump. A matched group is folded into the first
			// feature, whose bounds are then tuned; unmatched edges stay for culling.
			for ( int nFeature = 0; nFeature < features.Count - 1; nFeature++ ) {
				Feature feature1 = features[nFeature];
				Feature feature2 = features[nFeature + 1];
				if ( feature1.FeatureType == FeatureTypes.Rising && feature2.Start - feature1.Start <= MAXFEATWIDTH ) {
					Feature curFeature = ( nFeature < features.Count - 2 ) ? features[nFeature + 2] : null;
					Feature feature4 = ( nFeature < features.Count - 3 ) ? features[nFeature + 3] : null;
					bool bFODBump = false;
					// The 2nd to 3rd falling distance is limited to 2PWiP for two rising two falling.
					if ( curFeature != null && feature4 != null &&
						feature2.FeatureType == FeatureTypes.Rising &&
						curFeature.FeatureType == FeatureTypes.Falling &&
						feature4.FeatureType == FeatureTypes.Falling &&
						curFeature.Start - feature2.Start < PW3 &&
						curFeature.Start - feature1.Start > MINFEATWIDTH &&
						feature4.Start - curFeature.Start < DINTWINDOW ) {  // Added condition for 2r-2f design redo for OTDR 
						int nCurRisingVal = TraceData[feature1.Start];
						int nCurFallingVal2 = TraceData[feature4.Start];
						if ( mnLogLevel > 0 ) {
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "2 rising, 2 falling", mnTabLevel );
							mFileLogger.WriteLine( "&& feature1.Start (" + feature2.Start + ") - feature.Start (" + feature1.Start + ") < nMaxWidth(" + MAXFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "&& feature2.Start(" + curFeature.Start + ")- feature1.Start (" + feature2.Start + ") < nMaxWidth(" + MAXFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "&& feature2.Start (" + curFeature.Start + ") - feature.Start (" + feature1.Start + ")> nMinWidth(" + MINFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "&& feature3.Start(" + feature4.Start + ")- feature2.Start (" + curFeature.Start + ") < nMaxWidth(" + MAXFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "&& feature3.Start (" + feature4.Start + ") - feature.Start (" + feature1.Start + ")> nMinWidth(" + MINFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine();
							mnTabLevel++;
							FeatureToFileLogger( feature1 );
							FeatureToFileLogger( feature2 );
							FeatureToFileLogger( curFeature );
							FeatureToFileLogger( feature4 );
							mnTabLevel--;
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "1st Rising:  " + DbStr( nCurRisingVal ), mnTabLevel );
							mFileLogger.WriteLine( "2nd Rising:  " + DbStr( TraceData[feature2.Start] ), mnTabLevel );
							mFileLogger.WriteLine( "1st Falling: " + DbStr( TraceData[curFeature.Start] ), mnTabLevel );
							mFileLogger.WriteLine( "2nd Falling: " + DbStr( nCurFallingVal2 ), mnTabLevel );
						}

						// OR IF the 2nd falling is outside the rising-falling threshold IDs a multiple-type event
						if ( nCurFallingVal2 - nCurRisingVal > THRESHOLD_ScanNoiseLimit ) {
							if ( mnLogLevel > 0 ) {
								mFileLogger.WriteLine();
								mFileLogger.WriteLine( "2nd falling (" + nCurFallingVal2 + ") - curRisingVal (" + nCurRisingVal + ") > RISING_FALLING_THRESHOLD (" + THRESHOLD_ScanNoiseLimit + ")", mnTabLevel );
								mFileLogger.WriteLine( "Removing 2nd falling feature and retrying current feature(" + nFeature + ").", mnTabLevel );
							}
							features.RemoveAt( nFeature + 3 );
							nFeature--;
							continue;
						} else {
							feature1.FeatureType = FeatureTypes.MultipleReflective;
							nLastReflFeatureIndex = nFeature;
							feature1.EndLocation = feature1.End = features[nFeature + 3].End;
							features.RemoveAt( nFeature + 3 );
							features.RemoveAt( nFeature + 2 );
							features.RemoveAt( nFeature + 1 );
							if ( mnLogLevel > 0 ) {
								mFileLogger.WriteLine();
								mFileLogger.WriteLine( "Set feature type to MultipleReflective", mnTabLevel );
							}
						}
					} else if ( curFeature != null && feature2.FeatureType == FeatureTypes.Falling &&
						curFeature.FeatureType == FeatureTypes.Falling &&
						curFeature.Start - feature2.Start < PW2 &&
						curFeature.Start - feature1.Start > MINFEATWIDTH ) {
						int nCurRisingVal = TraceData[feature1.Start];
						int nCurFallingVal2 = TraceData[curFeature.Start];
						if ( mnLogLevel > 0 ) {
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "1 rising, 2 falling", mnTabLevel );
							mFileLogger.WriteLine( "&& feature1.Start (" + feature2.Start + ") - feature.Start (" + feature1.Start + ") < nMaxWidth(" + MAXFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "&& feature2.Start(" + curFeature.Start + ")- feature1.Start (" + feature2.Start + ") < nMaxWidth(" + MAXFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "&& feature2.Start (" + curFeature.Start + ") - feature.Start (" + feature1.Start + ")> nMinWidth(" + MINFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine();
							mnTabLevel++;
							FeatureToFileLogger( feature1 );
							FeatureToFileLogger( feature2 );
							FeatureToFileLogger( curFeature );
							mnTabLevel--;
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "1st Rising:  " + DbStr( nCurRisingVal ), mnTabLevel );
							mFileLogger.WriteLine( "1st Falling: " + DbStr( TraceData[feature2.Start] ), mnTabLevel );
							mFileLogger.WriteLine( "2nd Falling: " + DbStr( nCurFallingVal2 ), mnTabLevel );
						}

						// OR IF the 2nd falling is outside the rising-falling threshold IDs a multiple-type event
						if ( nCurFallingVal2 - nCurRisingVal > THRESHOLD_ScanNoiseLimit ) {
							if ( mnLogLevel > 0 ) {
								mFileLogger.WriteLine();
								mFileLogger.WriteLine( "2nd falling (" + nCurFallingVal2 + ") - curRisingVal (" + nCurRisingVal + ") > RISING_FALLING_THRESHOLD (" + THRESHOLD_ScanNoiseLimit + ")", mnTabLevel );
								mFileLogger.WriteLine( "Removing 2nd falling feature and retrying current feature(" + nFeature + ").", mnTabLevel );
							}
							features.RemoveAt( nFeature + 2 );
							nFeature--;
							continue;
						} else {
							// Pass 1 has a nonreflective confusion if the end of the event has too much optical action.  The alternative in that case is to use Pass 2 and only have one falling value.
							if ( feature2.Max < -feature1.Max * 0.75 ) {
								feature1.FeatureType = FeatureTypes.Reflective;
							} else {
								feature1.FeatureType = FeatureTypes.MultipleReflective;
							}
							nLastReflFeatureIndex = nFeature;
							feature1.EndLocation = feature1.End = features[nFeature + 2].End;
							features.RemoveAt( nFeature + 2 );
							features.RemoveAt( nFeature + 1 );
							if ( mnLogLevel > 0 ) {
								mFileLogger.WriteLine();
								mFileLogger.WriteLine( "Set feature type to MultipleReflective", mnTabLevel );
							}
						}
					} else if ( feature2.FeatureType == FeatureTypes.Falling &&
						feature2.Start - feature1.Start > MINFEATWIDTH ) {
						bFODBump = true;
						// Wider than five pulse widths between edges makes it a multiple
						// non-reflective event rather than a single reflective one.
						bool bTooWideForSingle = feature2.Start - feature1.Start > PW4;
						feature1.FeatureType = bTooWideForSingle ? FeatureTypes.MultipleNonReflective : FeatureTypes.Reflective;
						nLastReflFeatureIndex = nFeature;
						feature1.EndLocation = feature1.End = features[nFeature + 1].End;
						features.RemoveAt( nFeature + 1 );
						if ( mnLogLevel > 0 ) {
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "1 Rising, 1 Falling - Check for Single or Multiple", mnTabLevel );
							mFileLogger.WriteLine( "&& feature1.Start (" + feature2.Start + ") - feature.Start (" + feature1.Start + ") < nMaxWidth(" + MAXFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "&& feature1.Start (" + feature2.Start + ") - feature.Start (" + feature1.Start + ") > nMinWidth(" + MINFEATWIDTH + ")", mnTabLevel );
							mFileLogger.WriteLine( "tooWideForSingle = feature1.Start (" + feature2.Start + ") - feature.Start (" + feature1.Start + ") > mnPulseWidthInPointsX2 (" + DINTWINDOW + ")", mnTabLevel );
							mFileLogger.WriteLine( "tooWideForSingle: " + bTooWideForSingle, mnTabLevel );
							mnTabLevel++;
							mFileLogger.WriteLine();
							FeatureToFileLogger( feature1 );
							FeatureToFileLogger( feature2 );
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "1st Rising:  " + DbStr( TraceData[feature1.Start] ), mnTabLevel );
							mFileLogger.WriteLine( "1st Falling: " + DbStr( TraceData[feature2.Start] ), mnTabLevel );
							mnTabLevel--;
						}
					} else {
						// If there is probable an odd number of features that mess up the watterfall
						if ( ( curFeature != null && feature2.FeatureType == FeatureTypes.Rising &&
							curFeature.FeatureType == FeatureTypes.Falling &&
							curFeature.Start - feature2.Start < PW2 &&
							curFeature.Start - feature1.Start > MINFEATWIDTH ) ) {
							// FODBUMP with dimple appears similar to two rising and one falling
							// have to check to see if there is a dimple
							// There is a fall right after so remove second rising
							bool bDimple = feature2.Start - feature1.Start < MINFEATWIDTH;
							// A second rising edge closer than the smallest width to the first
							// marks a dimple, so the group is a non-reflective loss rather than a
							// reflection.
							feature1.FeatureType = bDimple ? FeatureTypes.NonReflectiveLoss : FeatureTypes.Reflective;
							nLastReflFeatureIndex = nFeature;
							feature1.EndLocation = feature1.End = features[nFeature + 2].End;
							features.RemoveAt( nFeature + 2 );
							features.RemoveAt( nFeature + 1 );
							if ( mnLogLevel > 0 ) {
								mFileLogger.WriteLine();
								mFileLogger.WriteLine( "2 Rising, 1 Falling - Check for Single or Multiple", mnTabLevel );
								mnTabLevel++;
								mFileLogger.WriteLine( "&& feature2.Start(" + curFeature.Start + ") - feature1.Start (" + feature2.Start + ") < nMaxWidth(" + MAXFEATWIDTH + ")", mnTabLevel );
								mFileLogger.WriteLine( "&& feature2.Start (" + curFeature.Start + ") - feature.Start (" + feature1.Start + ") > nMinWidth(" + MINFEATWIDTH + ")", mnTabLevel );
								mFileLogger.WriteLine( "bFODBump = feature1.Start (" + feature2.Start + ") - feature.Start () < nMinWidth(" + MINFEATWIDTH + ")", mnTabLevel );
								mFileLogger.WriteLine( "bFODBump:     " + bDimple, mnTabLevel );
								mFileLogger.WriteLine();
								mnTabLevel++;
								FeatureToFileLogger( feature1 );
								FeatureToFileLogger( feature2 );
								FeatureToFileLogger( curFeature );
								mnTabLevel--;
								mFileLogger.WriteLine();
								mFileLogger.WriteLine( "1st Rising:  " + DbStr( TraceData[feature1.Start] ), mnTabLevel );
								mFileLogger.WriteLine( "2nd Rising:  " + DbStr( TraceData[feature2.Start] ), mnTabLevel );
								mFileLogger.WriteLine( "1st Falling: " + DbStr( TraceData[curFeature.Start] ), mnTabLevel );
								mnTabLevel--;
							}
						} else
							continue;
					}

					if ( mnLogLevel > 0 ) {
						mFileLogger.WriteLine();
						mFileLogger.WriteLine( "Using current feature fine tuning start and end.", mnTabLevel++ );
						mFileLogger.WriteLine( "Removing feature1" + ( bFODBump ? "" : " and feature2 from feature list." ) , mnTabLevel-- );
						mFileLogger.WriteLine();
						mFileLogger.WriteLine( "Looking back for first positive slope out of the Noise Floor.", mnTabLevel );
					}

					// backward for first positive slope region (start of event)
					bool bGoodSlope = true;
					bool bPosSlopeFound = false;
					int nRefEvStartSearchIndex2 = feature1.Start - 1;

                    // Looks back up to four pulse widths for the first positive derivative before
                    // the edge, taking the point after it as the start. Reaching the noise-floor
                    // derivative first counts as a bad slope, except within the first pulse width
                    // when the shape is not a bump.
                    for (int i = Math.Max(feature1.Start -(mnPulseWidthInPoints *4), -1); nRefEvStartSearchIndex2 > i; nRefEvStartSearchIndex2--) {
						// suddenly encountered the non-reflective scan noise floor without passing positive deriv...
						if ( TraceDx[nRefEvStartSearchIndex2] <= nLowestLevel ) {
							if ( bFODBump || ( !bFODBump && nRefEvStartSearchIndex2 > mnPulseWidthInPoints ) ) {
								bGoodSlope = false;
								break;
							}
						}
						// it's still in the rising part, mark it & 
						else if ( TraceDx[nRefEvStartSearchIndex2] > 0 ) {
							bPosSlopeFound = true;
							nRefEvStartSearchIndex2++;
							break;
						}
					}

					// event wasn't really reflective... move on to next event...
					if ( !bGoodSlope ) {
						if ( mnLogLevel > 0 ) {
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "Noise Floor detected - quitting", mnTabLevel-- );
						}
						// A bad slope ends the whole matching loop, not just this feature. Edges
						// after it stay Rising or Falling and are removed by the culling below.
						break;
					}

					if ( !bPosSlopeFound ) {
						if ( mnLogLevel > 0 ) {
							mFileLogger.WriteLine();
							mFileLogger.WriteLine( "Not found setting nRefIndex to feature.Start", mnTabLevel );
						}
						nRefEvStartSearchIndex2 = feature1.Start;
					}

					// The trend window is three pulse widths before the edge, but never before the
					// previous feature's end or point 0.
					int nCurValTrendStart = feature1.Start - PW2;
					if ( nFeature > 0 && nCurValTrendStart < features[nFeature - 1].End )
						nCurValTrendStart = features[nFeature - 1].End;
					if ( nCurValTrendStart < 0 )
						nCurValTrendStart = 0;

					bool bTrendPos = nRefEvStartSearchIndex2 > nCurValTrendStart;
					if ( bTrendPos || bFODBump ) {
						int nStart;
						int nEnd;
						if ( bTrendPos ) {
							nStart = nCurValTrendStart;
							nEnd = nRefEvStartSearchIndex2;
						} else {
							nStart = nRefEvStartSearchIndex2;
							nEnd = nCurValTrendStart;
						}
						// Moves the start forward to the first derivative below minus three
						// standard deviations of the trend, plus 50 when only a bump allows the
						// search, and never above -100. For example a deviation of 20 gives -60,
						// raised in size to -100.
						int nNoiseThreshold = bTrendPos ? 0 : 50;
						// Does not interfere with the "highest point between events is not the correct end point" issue.
						int StdDevStart = 3 * MathEx.StandardDeviation( TraceDx, nStart, nEnd );
						int nCurValTrendplus = -( Math.Abs( StdDevStart ) + nNoiseThreshold );
						nCurValTrendplus = Math.Min( nCurValTrendplus, -100 );
						for ( ; nRefEvStartSearchIndex2 <= feature1.Start; nRefEvStartSearchIndex2++ ) {
							if ( TraceDx[nRefEvStartSearchIndex2] < nCurValTrendplus ) {
								break;
							}
						}
					}
					// Steps back one point so the start sits just before the first steep point.
					feature1.Start = Math.Max( 0, nRefEvStartSearchIndex2 - 1 );
					if ( mnLogLevel > 0 ) {
						mFileLogger.WriteLine();
						mnTabLevel++;
						FeatureToFileLogger( feature1 );
						mnTabLevel--;
						mFileLogger.WriteLine( "Done Fine Tuning Start", mnTabLevel );
					}

					// forward for steep end
					// Limit the search to a little bit into the next event or to the max end point if no more events exist.
                    // The next event was being skipped when a steep slope between events happened and this was not
                    // a problem on M600. Headed down a bad path but had to make sure zero losses still worked between
                    // events.
					int nCurEndSearchLimit = nEndPoint;
					if ( nLastReflFeatureIndex < features.Count - 1 ) {
						int nBufferLen = nLSAWindow;
                        nCurEndSearchLimit = features[nLastReflFeatureIndex + 1].Start - nBufferLen;
					}
					for ( int i = feature1.EndLocation; i < nCurEndSearchLimit; i++ ) {
						feature1.End = i;
						if ( Math.Abs( TraceSlope[i] ) < 500 ) {
							break;
						}
					}
					// Check for excessive tail - without it 
					// Many more false positives happen.
					// 2nd check ( featureStart > mnPulseWidthInPoints *3 )added for M725V130026-2-24-10_D16-4mm_First
					// Reflective event was considered a tail end of the trace, which
					// is incorrect
					if ( feature1.End - feature1.EndLocation > mnPulseWidthInPoints * 6 && feature1.Start > mnPulseWidthInPoints * 3 ) {
						if ( feature1.EndLocation > LONG_TAIL_FRACTION * mnLimitPoint ||
							feature1.End >= nCurEndSearchLimit - 2 ) {
							feature1.FeatureType = FeatureTypes.End;
							nEndPoint = feature1.End - 1;
							if ( mnLogLevel > 0 ) {
								mFileLogger.WriteLine( "Tail is too long", mnTabLevel++ );
								mFileLogger.WriteLine( "feature.End (" + feature1.End + ") - feature.EndLocation (" + feature1.EndLocation + ") = " + ( feature1.End - feature1.EndLocation ) + " > mnPulseWidthInPoints * 5 (" + mnPulseWidthInPoints * 5 + ")", mnTabLevel-- );
							}
							break; // we don't want to use any features after a tail of this magnitude
						}
					}
					if ( mnLogLevel > 0 ) {
						bool bFlag = ( feature1.End != nCurEndSearchLimit );
						mFileLogger.WriteLine();
						mFileLogger.WriteLine( "Fine Tuning end looking for first slope < 500", mnTabLevel );
						mFileLogger.WriteLine( "Slope Found: " + bFlag, mnTabLevel );
						mnTabLevel++;
						FeatureToFileLogger( feature1 );
						mnTabLevel--;
						mFileLogger.WriteLine( "Done Fine Tuning end", mnTabLevel );
					}
					if ( mnLogLevel > 0 ) {
						mFileLogger.WriteLine();
						mFileLogger.WriteLine( "Matched rising and falling edges for a reflective event: " + ( features.Count - 1 ), mnTabLevel++ );
						FeatureToFileLogger( feature1 );
						mnTabLevel--;
					}
				}
			}
			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Done Matching transitions for reflective features: " + features.Count, --mnTabLevel );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Culling remaining Rising and Falling features.", mnTabLevel++ );
			}
			// Get rid of any other rising/falling features
			int MAX_POINTS_BETWEEN_REF_FEATURES = mnPulseWidthInPoints / 2;
			if ( nLastReflFeatureIndex >= 0 ) {
				if ( features[nLastReflFeatureIndex].FeatureType != FeatureTypes.End ) {
					int nConsec = 0;
					int nFirstIndex = -1;
					for ( int i = nLastReflFeatureIndex + 2; i < features.Count; i++ ) {
						if ( ( features[i].Start - features[i - 1].End ) < MAX_POINTS_BETWEEN_REF_FEATURES ) {
							if ( ++nConsec == 1 ) {
								nFirstIndex = i - 1;
							}
							if ( nConsec > 3 ) {
								features[nFirstIndex].FeatureType = FeatureTypes.NoiseEnd;
								break;
							}
						} else {
							nFirstIndex = -1;
							nConsec = 0;
						}
					}
				}
			} else {
				for ( int i = features.Count - 1; i > 0; i-- ) {
					if ( ( ( features[i].Start - features[i - 1].End ) >= MAX_POINTS_BETWEEN_REF_FEATURES ) ) {
						features[i].FeatureType = FeatureTypes.NoiseEnd;
						break;
					}
				}
			}
			for ( int nCurRefFeatureIndex = features.Count - 1; nCurRefFeatureIndex >= 0; nCurRefFeatureIndex-- ) {
				Feature nuke = features[nCurRefFeatureIndex];
				if ( nuke.FeatureType == FeatureTypes.Rising || nuke.FeatureType == FeatureTypes.Falling ) {
					if ( mnLogLevel > 0 ) {
						mFileLogger.WriteLine( "Removing unused ref feature: " + ( nCurRefFeatureIndex + 1 ), mnTabLevel++ );
						FeatureToFileLogger( nuke );
						mnTabLevel--;
					}
					features.Remove( nuke );
				}
			}

			if ( mnLogLevel > 0 ) {
				mFileLogger.WriteLine( "Done Culling remaining Rising and Falling features.", --mnTabLevel );
				mFileLogger.WriteLine( "Done RefFeaureScan: " + features.Count, --mnTabLevel );
				if ( mnLogLevel > 1 ) {
					int[] negThresholds = new int[nTracePointCount];
					int[] threshOver2 = new int[nTracePointCount];
					int[] negThresholds2 = new int[nTracePointCount];
					int[] threshOver22 = new int[nTracePointCount];
					for ( int i = 0; i < nTracePointCount; i++ ) {
						negThresholds[i] = -thresholds[i];
						threshOver2[i] = thresholds[i] * 3 / 4;
						negThresholds2[i] = -thresholds2[i];
						threshOver22[i] = thresholds2[i] * 3 / 4;
					}
					FileLogger oLogger2 = null;
					SetupLogging( "RefFeatureScan.csv", mnLogLevel, true, ref oLogger2 );
					List<KeyValuePair<string,int[]>> logItems2 = new List<KeyValuePair<string,int[]>>( 15 );
					logItems2.Add( new KeyValuePair<string,int[]>( "TraceData", TraceData ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "TraceDx", TraceDx ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "TraceSlope", TraceSlope ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "filt", filt ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "filt2", filt2 ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "thresholds", thresholds ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "-thresholds", negThresholds ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "thresholds * 3 / 4", threshOver2 ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "thresholds2", thresholds2 ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "-thresholds2", negThresholds2 ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "thresholds2 * 3 / 4", threshOver22 ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "absData", absData ) );
					logItems2.Add( new KeyValuePair<string,int[]>( "absClamp", absClamp ) );
					DumpPointsToLogger( logItems2, oLogger2 );
					oLogger2.Close();
				}
			}
		}

		/// <summary>
		/// Sets the right LSA section after an event ending at nEndIndex. The far point is
		/// nEndIndex plus factor × pulse width × FAR_RIGHT_LSA_OFFSET, where factor is nTry, times
		/// 4 below 10 points. It is capped two points before the next feature and at mnLimitPoint.
		/// For example end 500, pulse width 20, next 900 gives far 700 on try 1 and 898 on try 2.
		/// nNext of -1 leaves both right points 0, meaning no section.
		/// </summary>
		void SetLSALocations ( int nEventIndex, int nEndIndex, int nPrevious, int nNext, int nTry, out int nFarLeft, out int nNearLeft, out int nNearRight, out int nFarRight ) {
			SetLSALocations( nEventIndex, nPrevious, nTry, out nFarLeft, out nNearLeft );
			nFarRight = 0;
			nNearRight = 0;
			if ( nNext != -1 ) {
				int nFactor = 1;
				if ( mnPulseWidthInPoints < 10 ) {
					nFactor = nFactor + 3;
				}
				nFactor = nFactor * nTry;
				nFarRight = nEndIndex + nFactor * mnPulseWidthInPoints * FAR_RIGHT_LSA_OFFSET;
				if ( nFarRight > nNext - 2 )
					nFarRight = nNext - 2;

				if ( nFarRight > mnLimitPoint )
					nFarRight = mnLimitPoint;

				// nEndIndex + 1 is always below nEndIndex + 10, so the near-right point ends up
				// ten points after the event end, with a 500 end giving 510.
				nNearRight = nEndIndex + FAR_RIGHT_LSA_OFFSET - RIGHT_LSA_LENGTH;
				if ( nNearRight < nEndIndex + FAR_RIGHT_LSA_OFFSET )
					nNearRight = nEndIndex + FAR_RIGHT_LSA_OFFSET;

				// If the cap pulled the far point before the near one, both collapse to the same
				// point and AddEvent treats the section as empty.
				if ( nNearRight > nFarRight )
					nNearRight = nFarRight = nEndIndex + FAR_RIGHT_LSA_OFFSET;
			}
		}
		/// <summary>
		/// Sets the left LSA section before an event at nEventIndex. The far point lies factor ×
		/// pulse width × FAR_LEFT_LSA_OFFSET before it but no earlier than one past the previous
		/// feature. The near point is two before the event. For example event 500, previous 350,
		/// pulse width 20 gives far 351 and near 498. nPrevious of -1 leaves both points 0.
		/// </summary>
		void SetLSALocations ( int nEventIndex, int nPrevious, int nTry, out int nFarLeft, out int nNearLeft ) {
			nFarLeft = 0;
			nNearLeft = 0;
			if ( nPrevious != -1 ) {
				int nFactor = 1;
				if ( mnPulseWidthInPoints < 10 ) {
					nFactor = nFactor + 3;
				}
				nFactor = nFactor * nTry;
				nFarLeft = nEventIndex - nFactor * mnPulseWidthInPoints * FAR_LEFT_LSA_OFFSET;
				if ( nFarLeft < nPrevious + 1 )
					nFarLeft = nPrevious + 1;

				nNearLeft = nEventIndex - FAR_LEFT_LSA_OFFSET + LEFT_LSA_LENGTH;
				if ( nNearLeft > nEventIndex - 2 )
					nNearLeft = nEventIndex - 2;

				if ( nNearLeft < nFarLeft )
					nNearLeft = nFarLeft = nEventIndex - 2;
			}
		}

		/// <summary>
		/// Clears FiberID, then sets it only when the test reflector box checks pass. Type1 needs
		/// the last two events in the reflector reflectance range. Type3 makes the last in-range
		/// event the End, deleting what follows. It then finds the front boundary, removes events
		/// between the two, computes the ID, and adds a Link End at the front boundary less the
		/// lead-in length. Any Link End before the Link Start cancels the ID and loses its label.
		/// </summary>
		void ValidateFiberIDEvents ( CTrace trace, int[] TraceData ) {
			int nFiberID = 0;
			trace.FiberID = nFiberID;
			if ( trace.TR == null )
				return;

			switch ( trace.TR.Type ) {
				case TRTypes.Type1:
					if ( trace.Events.Count >= 2 &&
						( trace.Events[trace.Events.Count - 1].Reflectance < 0 ) && ( trace.Events[trace.Events.Count - 1].Reflectance >= TR_REFL_THRESH ) &&
						( trace.Events[trace.Events.Count - 2].Reflectance < 0 ) && ( trace.Events[trace.Events.Count - 2].Reflectance >= TR_REFL_THRESH ) ) {
						nFiberID = FindFiberID( trace );
					}
					break;
				case TRTypes.Type3:
					if ( trace.Events.Count >= 2 ) {
						int nFrontTRBoundaryEvent = -1;
						for ( int i = trace.Events.Count - 1; i >= 0; i-- ) {
							if ( ( trace.Events[i].Reflectance < 0 ) && ( trace.Events[i].Reflectance >= TR_REFL_THRESH ) ) {
								if ( mnLogLevel > 0 )
									mFileLogger.WriteLine( "Last reflective event found at " + i + ". Deleting subsequent events.", 2 );
								while ( i < trace.Events.Count - 1 ) {
									trace.Events.RemoveAt( i + 1 );
								}
								// The end event's loss and right LSA markers are cleared, since
								// nothing beyond it is measured.
								trace.Events[i].Type = EventTypes.End;
								trace.Events[i].Loss = 0;
								trace.Events[i].Markers[2].Location.RawMillimeters = 0;
								trace.Events[i].Markers[3].Location.RawMillimeters = 0;
								if ( mnLogLevel > 0 )
									mFileLogger.WriteLine( "Remarked End event: " + trace.Events[i].ToString(), 2 );
								break;
							}
						}
						for ( int i = trace.Events.Count - 2; i >= 0; i-- ) {
							if ( ( trace.Events[i].Reflectance < 0 ) && ( trace.Events[i].Reflectance >= TR_REFL_THRESH ) ) {
								nFrontTRBoundaryEvent = i;
								break;
							}
						}
						if ( nFrontTRBoundaryEvent == -1 ) {
							if ( mnLogLevel > 0 )
								mFileLogger.WriteLine( "TR Box not found. Must have two reflective events at the end.", 1 );
						} else {
							for ( int i = nFrontTRBoundaryEvent + 1; i < trace.Events.Count - 1; i++ ) {
								if ( mnLogLevel > 0 )
									mFileLogger.WriteLine( "Removing event between TR events (" + i + "): " + trace.Events[i].ToString(), 2 );
								// Stepping i back after RemoveAt re-checks the slot the next event
								// moved into, until only the two boundary events remain adjacent.
								trace.Events.RemoveAt( i );
								--i;
							}
							nFiberID = FindFiberID( trace );
							if ( nFiberID != 0 ) {
								TraceDistance oDist = new TraceDistance( trace, trace.Events[nFrontTRBoundaryEvent].Location.RawMillimeters - trace.TR.LeadInLength.RawMillimeters );
								TraceDistance oWindow = new TraceDistance( trace );
								oWindow.Points = mnPulseWidthInPoints;
								MatchOrAddEvent( TraceData, trace.Events, oDist, oWindow, "Link End" );
							}
						}
					} else
						if ( mnLogLevel > 0 )
							mFileLogger.WriteLine( "TR Box not found. Not enough events. Must have at least 2.", 1 );
					break;
				case TRTypes.Type4:
					break;
			}
			int nLinkStart = -1;
			int nLinkEnd = -1;
			for ( int i = 0; i < trace.Events.Count; i++ ) {
				if ( trace.Events[i].Comment.IndexOf( "Link Start" ) >= 0 )
					nLinkStart = i;
				if ( trace.Events[i].Comment.IndexOf( "Link End" ) >= 0 )
					nLinkEnd = i;
			}
			// Comments are searched as text, so an event whose comment merges several labels still
			// counts.
			if ( nLinkStart != -1 && nLinkEnd != -1 ) {
				if ( nLinkEnd < nLinkStart ) {
					nFiberID = 0;
					trace.Events[nLinkEnd].Comment = trace.Events[nLinkEnd].Comment.Replace( "Link End", string.Empty );
					if ( mnLogLevel > 0 )
						mFileLogger.WriteLine( "Link End Event (" + nLinkEnd + ") before start (" + nLinkStart + "). Fiber ID Invalid.", 2 );
				}
			}
			trace.FiberID = nFiberID;
		}

		/// <summary>
		/// Subtracts a bias from every value: the mean of the values below 100 in size among the
		/// first min(THRESH_Falling, half the array, mnLimitPoint) entries. The bias is fixed
		/// before any write, so input and output may be the same array, as callers pass. While
		/// mnLimitPoint is 0, as during the first FindEnd, nothing is averaged and the bias stays
		/// 0.
		/// </summary>
		void ZeroRestore ( int[] InputArray, int[] OutputArray ) {
			int i;
			int nValidCount = 0;
			int nBias = 0;
			int nSum = 0;
			int nZeroNoiseThreshold = 100;
			for ( i = 0; i < THRESH_Falling && i < InputArray.Length / 2 && i < mnLimitPoint; i++ ) {
				if ( Math.Abs( InputArray[i] ) < nZeroNoiseThreshold ) {
					nSum += InputArray[i];
					nValidCount++;
				}
			}
			if ( nValidCount != 0 )
				nBias = nSum / nValidCount;
			for ( i = 0; i < InputArray.Length; i++ )
				OutputArray[i] = InputArray[i] - nBias;
		}


		/// <summary>
		/// Rebuilds the trace's event list and returns the number of events. The steps run in a
		/// fixed order: FindEnd, clear events, FeatureScan, an optional Link Start feature,
		/// ProcessEvents, then trimming before Link Start. The end threshold follows, then the
		/// reflector box or receive-cable Link End, then the loss thresholds, then the trace's own
		/// threshold evaluation. Change notifications stay suspended throughout and are resumed in
		/// finally, even when FindEnd throws for a too-short pulse width.
		/// </summary>
		public int CreateEvents ( bool useSlope ) {
			try {
				mTrace.SuspendChangedEvent();
				mbUseSlope = useSlope;
				mnTabLevel = 0;
				SetupLogging( "AutoEvents.log", mnLogLevel, true );
				// z is destination trace point count
				int z = mTrace.DataPointCount;
				if ( z == 0 ) {
					CloseLogger( "No Data Points to process!" );
					return 0;
				}
				// A user offset shorter than one pulse width only adds a message to Errors; the
				// analysis still runs.
				mnPulseWidthInPoints = AutoEvents.CalcPulseWidthInPoints( mTrace );
				if ( mTrace.UserOffset.Points > 0 && mTrace.UserOffset.Points < mnPulseWidthInPoints ) {
					Errors.Add(
						"Pulse width is greater than launch cable length. Start of fiber cannot be seen. For best results, use a launch cable > " +
						LocStr( mnPulseWidthInPoints * 3 )  + "."
					);
				}
				// Raises the pulse width to at least 4 points and throws if it had to. Dropouts
				// are cleaned before scanning.
				FindEnd( 4, true, true );
				if ( mnLogLevel > 0 ) {
					mFileLogger.WriteLine( "Creating Events for Trace: " + mTrace.Filename, mnTabLevel++ );
					mFileLogger.WriteLine( "FiberType:  " + mTrace.FiberType.ToString().PadLeft( PADLEFT ), mnTabLevel );
					mFileLogger.WriteLine( "Wavelength: " + FormatStr( mTrace.Wavelength ), mnTabLevel );
					mFileLogger.WriteLine( "Range Pt:   " + FormatStr( mTrace.Range.Points ), mnTabLevel );
					mFileLogger.WriteLine( "Range:      " + LocStr( mTrace.Range ), mnTabLevel );
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "PulseWidth (ns):        " + FormatStr( mTrace.PulseWidth ), mnTabLevel );
					mFileLogger.WriteLine( "PulseWidth:             " + PointStr( mnPulseWidthInPoints ), mnTabLevel );
					mFileLogger.WriteLine( "PulseWidth:             " + LocStr( mnPulseWidthInPoints ), mnTabLevel );
					mFileLogger.WriteLine( "Number of Points:       " + FormatStr( mTrace.DataPointCount ), mnTabLevel );
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "Front Panel Offset:     " + PointStr( mTrace.FrontPanelOffset.Points ), mnTabLevel );
					mFileLogger.WriteLine( "Front Panel Offset:     " + LocStr( mTrace.FrontPanelOffset ), mnTabLevel );
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "UserOffset:             " + PointStr( mTrace.UserOffset.Points ), mnTabLevel );
					mFileLogger.WriteLine( "UserOffset:             " + LocStr( mTrace.UserOffset ), mnTabLevel );
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "Lowest Data:            " + DbStr( mnLowestData ), mnTabLevel );
					mFileLogger.WriteLine( "Data Point Spacing:     " + FormatStr( mTrace.Range.InCurrentUnits / mTrace.DataPointCount, 2 ) + " " + mTrace.Range.DistanceUnitsAbbrev, mnTabLevel );
					mFileLogger.WriteLine( "Points per " + mTrace.Range.DistanceUnitsAbbrev.PadRight( 4 ) + ":        " + PointStr( mTrace.DataPointCount / mTrace.Range.InCurrentUnits, 2 ), mnTabLevel );
					mFileLogger.WriteLine( "ScanNoiseLimitIndex:    " + PointStr( mnLimitPoint ), mnTabLevel );
					mFileLogger.WriteLine( "ScanNoiseLimitIndex:    " + LocStr( mnLimitPoint ), mnTabLevel );
					mFileLogger.WriteLine();
					mFileLogger.WriteLine( "Starting analysis", mnTabLevel );
					mFileLogger.WriteLine( "Clearing all events", mnTabLevel );
				}
				mTrace.Events.Clear();
				// Scan the trace looking for reflective events with a typical rising/falling
				// pattern and non-reflective events by looking for a fixed
				// level for N consecutive points bounded on both sides
				// Returns a collection describing size (and type if known) of events
				// FeatureScan calls RefFeatureScan() for reflective features and then NonRefFeatureScan() for non-reflective ones.
				FeatureCollection features = FeatureScan( mTraceData, mTrace.FrontPanelOffset.Points, ref mnLimitPoint );
				TraceSpan featureWindow = new TraceSpan( mTrace );
				// The matching window for Link Start and receive-cable Link End is a distance
				// chosen from the pulse width.
				featureWindow.SetInUnits( DistanceUnitTypes.Meters, AutoEventsBase.DistWindowForPW( mTrace.PulseWidth ) );
				if ( mTrace.UserOffset.Points > 0 ) {
					int nLinkStart = MatchOrAddFeature( features, mTrace.UserOffset + mTrace.FrontPanelOffset, featureWindow, "Link Start" );
					// Link start is TR Boundary remove Reflective Features because they
					// will mess up the calculation of losses with the LSA.
					for ( int i = 0; i < nLinkStart; i++ ) {
						// Features before the Link Start become None, so ProcessEvents skips them
						// and no LSA of a later event is measured across the launch cable.
						features[i].FeatureType = FeatureTypes.None;
					}
				}
				// ProcessEvents calls AddEvent for each feature.
				ProcessEvents( features, mTraceData );
				if ( mTrace.UserOffset.Points > 0 ) {
					int nBeforeLinkStartEvents = -1;
					for ( int i = 0; i < mTrace.Events.Count; i++ ) {
						if ( mTrace.Events[i].Comment == "Link Start" ) {
							nBeforeLinkStartEvents = i;
							// UserOffset is moved to the actual Link Start event, which may have
							// been matched to a nearby existing event, and every event before it
							// is removed.
							mTrace.UserOffset.Points = mTrace.Events[nBeforeLinkStartEvents].Location.Points - mTrace.FrontPanelOffset.Points;
							break;
						}
					}
					// While loop as we could have more than one event at the same location that needs to be deleted.
					while ( nBeforeLinkStartEvents > 0 ) {
						mTrace.Events.RemoveAt( 0 );
						nBeforeLinkStartEvents--;
					}
				}
				ApplyEndThreshold();
				if ( mTrace.IsTRType ) {
					ValidateFiberIDEvents( mTrace, mTraceData );
				} else {
					// Without a reflector box, a receive cable length places a Link End that many
					// kilometres before the last event, unless that falls before the user offset.
					// Every event after the Link End is then removed.
					if ( mTrace.ReceiveCableLength.RawMillimeters > 0 && mTrace.Events.Count > 0 ) {
						CEvent oLastEvent = mTrace.Events[mTrace.Events.Count - 1];
						TraceDistance oDist = new TraceDistance( mTrace );
						oDist.DistanceUnits = mTrace.DistanceUnits;
						oDist.SetInUnits( DistanceUnitTypes.Kilometers,
							oLastEvent.Location.GetInUnits( DistanceUnitTypes.Kilometers ) - mTrace.ReceiveCableLength.GetInUnits( DistanceUnitTypes.Kilometers )
						);
						if ( oDist.Points >= mTrace.UserOffset.Points ) {
							int nIndex = MatchOrAddEvent( mTraceData, mTrace.Events, oDist, featureWindow, "Link End" );
							if ( nIndex >= 0 ) {
								while ( nIndex < mTrace.Events.Count - 1 ) {
									mTrace.Events.RemoveAt( mTrace.Events.Count - 1 );
								}
							}
						}
					}
				}
				ApplyEventThresholds();
				if ( mTrace.Events.Count > 0 ) {
					// A non-empty event list always starts with the first event active.
					mTrace.Events.ActiveEventIndex = 0;  // make the first event the currently active event
				}
				mTrace.EvaluateThresholds();
				if ( mnLogLevel > 0 ) {
					const int TAB_INDEX = 3;
					mFileLogger.WriteLine( mTrace.Events.Count + " Events at the end of CreateEvents", 1 );
					for ( int i = 0; i < mTrace.Events.Count; i++ ) {
						if ( i > 0 ) {
							mFileLogger.WriteLine( "Distance Between: " + LocStr( mTrace.Events[i].Location - mTrace.Events[i - 1].EndLocation ), mnTabLevel - 1 );
							mFileLogger.WriteLine();
						}
						CEvent oEvent = mTrace.Events[i];
						mFileLogger.WriteLine( "Event " + ( i + 1 ) + " of " + mTrace.Events.Count, TAB_INDEX - 1 );
						mFileLogger.WriteLine( "Start Point:      " + PointStr( oEvent.Location ), TAB_INDEX );
						mFileLogger.WriteLine( "End Point:        " + PointStr( oEvent.EndLocation ), TAB_INDEX );
						mFileLogger.WriteLine( "Start Location:   " + LocStr( oEvent.Location ), TAB_INDEX );
						mFileLogger.WriteLine( "End Location:     " + LocStr( oEvent.EndLocation ), TAB_INDEX );
						mFileLogger.WriteLine();
						CCursors oCursors = oEvent.Markers;
						for ( int j = 0; j < oCursors.Count; j++ ) {
							mFileLogger.WriteLine( "Marker " + ( j + 1 ) + " of " + oCursors.Count, TAB_INDEX );
							mFileLogger.WriteLine( "Point:    " + PointStr( oCursors[j].Location ), TAB_INDEX + 1 );
							mFileLogger.WriteLine( "Location: " + LocStr( oCursors[j].Location ), TAB_INDEX + 1 );
						}
						mFileLogger.WriteLine( "Comment: " + oEvent.Comment, TAB_INDEX );
						mFileLogger.WriteLine();
					}
					if ( mTrace.TR != null )
						mFileLogger.WriteLine( "Fiber ID: " + mTrace.FiberID, TAB_INDEX - 1 );
				}
			} finally {
				// Runs even when an exception escapes, so the log is closed and change
				// notifications resume in every case.
				CloseLogger( "Done Creating Events" );
				mTrace.ResumeChangeEvent();
			}
			return mTrace.Events.Count;
		}

		/// <summary>
		/// Prepares the shared state every scan needs and returns the scan-noise limit as a
		/// distance. It copies the trace points, sets the noise floor, mnLowestData and the pulse
		/// width in points. Below minPWiP the pulse width is raised to minPWiP and, with throwExc,
		/// an exception is thrown after that assignment. It then finds mnLimitPoint and optionally
		/// cleans dropouts from the front panel to that limit. An empty trace returns a zero
		/// distance and leaves the fields untouched.
		/// </summary>
		public TraceDistance FindEnd ( int minPWiP, bool throwExc, bool cleanDropouts ) {
			int length = mTrace.DataPointCount;
			TraceDistance end = new TraceDistance( mTrace );
			if ( length == 0 ) {
				return end;
			}
			mTraceData = new int[length];
			mTrace.GetDataPointArray().CopyTo( mTraceData, 0 );

			mTrace.NoiseFloorLevel = CalcNoiseFloor( mTraceData );
			// 0.95 of the maximum sets the level from which points count as noise floor or
			// dropouts. For example a maximum of 40000 gives 38000.
			mnLowestData = GenericValue<int, GenericInt>.FindMax( mTraceData, MIN_NOISE_FLOOR, 0, mTraceData.Length - 1 );
			mnLowestData = (int)( mnLowestData * 0.95 );
			mnPulseWidthInPoints = AutoEvents.CalcPulseWidthInPoints( mTrace );
			if ( mnPulseWidthInPoints < minPWiP ) {
				mnPulseWidthInPoints = minPWiP;
				if ( throwExc )
					throw new ApplicationException( "Pulse Width is too short for range. Cannot perform Auto Analysis.\n" + mTrace.Filename );
			}
			int nStartPoint = mTrace.FrontPanelOffset.Points;
			// iLimitPoint is used for kink suppression.
			// slope has noise up to mnTraceLength which is reached only for long ranges.  Short ranges max time is 3000 ns or dependent if long range
			mnLimitPoint = EstablishScanNoiseLimit( mTraceData, nStartPoint, mnLowestData );
			end.Points = mnLimitPoint;
			if ( cleanDropouts ) {
				CleanDropouts( mTraceData, nStartPoint, mnLimitPoint, mnLowestData );
			}
			return end;
		}

		#region Checking for saturation
		/// <summary>
		/// Returns true when the trace value at endIdx exceeds the one at startIdx by more than
		/// 750, in the trace's thousandths of a dB, or when the least-squares slope from startIdx
		/// to endIdx is at least 0.14.
		/// </summary>
		bool CheckValue ( int[] tData, int startIdx, int endIdx ) {
            const float SLOPE_RATIO = 0.14f;

			int diff = tData[endIdx] - tData[startIdx];
			bool bLargeDiff = diff > 750;
			if ( bLargeDiff ) {
				return true;
			}

			float lsaSlope = 0;
			float lsaYInt = 0;

            int retVal = MathEx.LeastSquaresFit( tData, startIdx, endIdx, ref lsaSlope, ref lsaYInt );

			// if there is no error in computation and the slope exceeds the ratio
			if ( retVal == 0 &&
				 ( lsaSlope >= SLOPE_RATIO ) ) {
				return true;
			}

			return false;
		}

        /// <summary>
        /// Returns the index where saturation ends, or -1. It smooths a copy of the points over 20
        /// points and takes a 4-point derivative. Saturation is taken to start at the first point
        /// where that derivative is at least 1. It then returns the first later point CheckValue
        /// accepts from that start. bFoundSOS is never set true here, so
        /// usedAltMethod is always true and the result always comes from this search.
        /// </summary>
        public int FindEndOfSaturation ( out bool usedAltMethod ) {
			// this algorithm assumes that the peak has
			// already been found
			int sos_default = mTrace.Wavelength == 1550 ? 9 : 25;
			usedAltMethod = false;
			mnPulseWidthInPoints = AutoEvents.CalcPulseWidthInPoints( mTrace );

			int nTraceLength = mTrace.DataPointCount;
			int[] tData = new int[nTraceLength];
			int[] tFiltData = new int[nTraceLength];
			int[] tDxData = new int[nTraceLength];
			mTrace.GetDataPointArray().CopyTo( tData, 0 );

			LowPassFilter( tData, tFiltData, 0, nTraceLength - 1, 20 );
			BlockDerivative( tFiltData, tDxData, 0, nTraceLength - 1, 4 );

			int edgeThres = 1;
			int nRefEvStartSearchIndex = 0;
			for ( int i = 0; i < nTraceLength; i++ ) {
				if ( tDxData[i] >= edgeThres ) {
					nRefEvStartSearchIndex = i;
					break;
				}
			}
			if ( mnLogLevel > 1 ) {
				DumpPoints( "EndOfSat1.csv", "Data", tData, "LowPass", tFiltData, "TraceDx", tDxData );
			}

			int PW2 = mnPulseWidthInPoints * 2;
			int nBackScatterCount = 0;
			int end_sos = -1;
			bool bFoundSOS = false;
			int nMaxConsecutive = 0;
			int nMaxBackscatter = sos_default;
			int nIncreases = 0;
			int nInitialEOS = bFoundSOS ? end_sos : -1;
			usedAltMethod = !bFoundSOS;
			int nEOS = nInitialEOS;
			int nSearchValue = 4;
			int nMaxValue = 20;
			int nMinValue = 3;
			int nConsecNumbers = 3;
			int nConsecCount = 0;
			int nStartIndex = 0;
			int nLowestValue = int.MaxValue;
			int nLowestIndex = 0;
			if ( !bFoundSOS ) {
				// Finds the last occurrence of the lowest value and stores its index plus one.
				// This, the FindMin call and the search-value tracking below only affect what is
				// logged.
				for ( int i = 0; i < nTraceLength; i++ ) {
					if ( tData[i] <= nLowestValue ) {
						nLowestValue = tData[i];
						nLowestIndex = i + 1;
					}
				}
				int nMinIndex = 0;
				GenericValue<int, GenericInt>.FindMin( tData, int.MaxValue, 0, nTraceLength, ref nMinIndex );
				if ( nLowestIndex != nMinIndex ) {
					nMinIndex = nLowestIndex;
				}
				nSearchValue = 4;
				nConsecCount = 0;
				nConsecNumbers = 3;
				nStartIndex = nRefEvStartSearchIndex;
				for ( int i = nStartIndex; i < nTraceLength; i++ ) {
					int nDx = tDxData[i];
					if ( CheckValue( tData, nRefEvStartSearchIndex, i ) ) {
						nEOS = i;
						break;
					}
					if ( nDx < nMaxValue && nDx > nMinValue && nDx != nSearchValue ) {
						nSearchValue = nDx;
						nConsecCount = 0;
					}
					if ( nDx == nSearchValue )
						nConsecCount++;
					else
						nConsecCount = 0;
				}
			}

			if ( mnLogLevel > 0 ) {
                int i = 2;
				// Opens a fresh main log with level 2 even when mnLogLevel was 1. CloseLogger then
				// resets mnLogLevel to 0, so later calls on this instance do not log unless
				// logging is set up again.
				SetupLogging( "EndOfSat.csv", 2, true );
                mFileLogger.WriteLine( "SOS Point:                  " + FormatStr( nRefEvStartSearchIndex ), i );
                mFileLogger.WriteLine( "SOS Location:               " + LocStr( nRefEvStartSearchIndex ), i );
				mFileLogger.WriteLine( "End of Saturation found:    " + bFoundSOS, 1 );
				mFileLogger.WriteLine( "Initial EOS point:          " + FormatStr( nInitialEOS ), i );
				mFileLogger.WriteLine( "Initial EOS Location:       " + LocStr( nInitialEOS ), i );
				mFileLogger.WriteLine( "EOS point:                  " + FormatStr( nEOS ), i );
				mFileLogger.WriteLine( "EOS Location:               " + LocStr( nEOS ), i );
				mFileLogger.WriteLine( "Start Index for new end:    " + FormatStr( nStartIndex ), i );
				mFileLogger.WriteLine( "Start Location for new end: " + LocStr( nStartIndex ), i );
				mFileLogger.WriteLine( "Lowest dB Point for all:    " + FormatStr( nLowestIndex ), i );
				mFileLogger.WriteLine( "Lowest dB Location:         " + LocStr( nLowestIndex ), i );
				mFileLogger.WriteLine( "Lowest dB Value:            " + DbStr( nLowestValue ), i );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "BackScatter consecutive values found:                   " + nBackScatterCount, i );
				mFileLogger.WriteLine( "Maximum number of consecutive BackScatter values found: " + nMaxConsecutive, i );
				mFileLogger.WriteLine( "Number of increases of Backscatter range values:        " + ( nIncreases + 1 ), i );
				mFileLogger.WriteLine( "Current Maximum Backscatter range value:                " + nMaxBackscatter, i );
				mFileLogger.WriteLine( "Current Minimum Backscatter range value:                " + 0, i );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Using Alternate Method: " + usedAltMethod, i );
				mFileLogger.WriteLine( "Maximum Value:          " + nMaxValue, i );
				mFileLogger.WriteLine( "Minimum Value:          " + nMinValue, i );
				mFileLogger.WriteLine( "Consecutive Numbers:    " + nConsecNumbers, i );
				mFileLogger.WriteLine( "Consecutive Count:      " + nConsecCount, i );
				mFileLogger.WriteLine();
				mFileLogger.WriteLine( "Search Value utilized:  " + nSearchValue, i );
				mFileLogger.WriteLine();
				i++;
				mFileLogger.WriteLine( "PulseWidth Points:       " + FormatStr( mnPulseWidthInPoints ), i );
				mFileLogger.WriteLine( "PulseWidth Points X 2:   " + FormatStr( PW2 ), i );
				mFileLogger.WriteLine( "PulseWidth Distance:     " + DbStr( mnPulseWidthInPoints ), i );
				mFileLogger.WriteLine( "PulseWidth Distance X 2: " + DbStr( PW2 ), i );
				mFileLogger.WriteLine();
				if ( mnLogLevel > 1 ) {
					List<KeyValuePair<string,int[]>> logItems3 = new List<KeyValuePair<string,int[]>>( 3 );
					logItems3.Add( new KeyValuePair<string,int[]>( "Data", tData ) );
					logItems3.Add( new KeyValuePair<string,int[]>( "LowPass", tFiltData ) );
					logItems3.Add( new KeyValuePair<string,int[]>( "TraceDx", tDxData ) );
					DumpPointsToLogger( logItems3 );
				}
				CloseLogger( "Done Finding End of Saturation" );
			}
			if ( !bFoundSOS ) {
				return nEOS;
			} else {
				return nInitialEOS;
			}
		}
		#endregion Checking for saturation
	}
}
