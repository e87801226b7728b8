/*
 * Holds one OTDR trace and keeps its unsaved-changes flag and its pass, marginal and fail results
 * in step with its data. Scalar setters raise IsDirty only when the value really changes. The
 * offsets, range, pulse-width sections, events and cursors raise Dirty events that the handlers
 * wired by AddEventHandlers pass up to the trace. A Changed notification from the event list
 * recalculates the link values, then RollupLosses, then EvaluateThresholds, which stores threshold
 * states that IsTracePass only reads. Changing the fiber type resets every threshold to that
 * type's defaults, and CopyTo copies one trace into another through these same setters.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Trace model used both for live acquisition and for saved results; the base class supplies
	/// the IsDirty flag, CheckForDirt and the change-event suspension used throughout.
	/// </summary>
	public class CTrace : IsDirtyObject, Jalvinor.CF.Settings.IInstrumentData
	{
		/// <summary>
		/// Property name sent in the PropertyChanged notification from SetDataPointArray, so
		/// listeners can tell a new sample buffer apart from other changes.
		/// </summary>
		public const string DataPtArrayProperty = "DataPointArray";
		public const string LinkStartComment = "Link Start";
		public const string LinkEndComment = "Link End";

		/// <summary>
		/// Raised by OnDistanceUnitsChanged only when DistanceUnits takes a new value, after the TR
		/// box has been given the same units.
		/// </summary>
		public event EventHandler DistanceUnitsChanged;

		#region Constructor

		public CTrace()
		{
			//Initialize objects
			this.moRange = new TraceSpan(this, 8000000);
			// Every distance and span object gets this trace as its owner before AddEventHandlers
			// runs, because that method subscribes to their Dirty events and would fail on an
			// unassigned field.
			this.moAcquisitionOffset = new TraceDistance(this, 0);
			this.moFrontPanelOffset = new TraceSpan(this, 0);
			this.moUserOffset = new TraceSpan(this, 0);
			this.mReceiveCableLength = new TraceSpan(this, 0);
			this.mUserSpecifiedOffset = new TraceDistance(this, 0);
			this.mLinkLossMark1 = new TraceDistance(this);
			this.mLinkLossMark2 = new TraceDistance(this);
			this.mLinkORLMark1 = new TraceDistance(this);
			this.mLinkORLMark2 = new TraceDistance(this);

			//Create cursors
			if (this.Cursors.Count == 0)
			{
				// Two cursors are created, labelled "A" and "B", both at position 0, and "A" is
				// made active through ActiveCursorIndex 0.
				CCursor loCursor = new CCursor(this, 0);
				loCursor.Text = "A";

				this.Cursors.Add(loCursor);

				loCursor = new CCursor(this, 0);
				loCursor.Text = "B";

				this.Cursors.Add(loCursor);
				this.Cursors.ActiveCursorIndex = 0;
			}

			//Add eventhandlers (IsDirty)
			this.AddEventHandlers();
		}

		#endregion

		#region Properties (public)

		private Dictionary<string, object> mProprietaryStreamInfo = new Dictionary<string, object>();
		private CCursors moCursors = new CCursors();
		private TraceSpan moFrontPanelOffset;
		private FiberTypes meFiberType = FiberTypes.Multimode;

		/// <summary>
		/// This property cannot be set, will throw error
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
                // GetResultsPathFromFile fills the job, both route parts and the cable ID from the
                // stored filename; the underscore variable takes the parts this check does not
                // use.
                string _="", job="", route1="", route2="", cableID="";
                LocationSettings.GetResultsPathFromFile(Filename, ref _, ref _, ref job, ref _, ref route1, ref route2, ref cableID);
                // Each part must be non-empty and equal to the trace's own value, with the first
                // route part compared to EndTwoSite and the second to EndOneSite; a single
                // mismatch or empty part makes this false.
                bool fileMatchesSettings = job != "" && job == JobSite 
                    && cableID != "" && cableID == CableID &&
                    route1 != "" && route1 == EndTwoSite &&
                    route2 != "" && route2 == EndOneSite;

				// The trace is read-only only when it was opened through a results file and its
				// filename no longer matches its job, route and cable details; a trace built in
				// memory (OpenedExternally false) is never read-only.
				return !fileMatchesSettings && OpenedExternally;
			}
		}

		private bool mAnalyzing;
		public bool Analyzing
		{
			get { return this.mAnalyzing; }
			set { mAnalyzing = value; }
		}

		private bool mTesting;
		public bool Testing
		{
			get { return this.mTesting; }
			set { mTesting = value; }
		}

		public bool WasLiveTest
		{
			get { return TestMode == TestModes.Live; }
		}

		private TestStatusTypes mTestStatus;
		public TestStatusTypes TestStatus
		{
			get { return mTestStatus; }
			set { mTestStatus = value; }
		}
		
		public bool WasTestStopped
		{
			get { return TestStatus == TestStatusTypes.Stopped; }
		}

		private TestModes mTestMode;
		public TestModes TestMode
		{
			get { return mTestMode; }
			set { mTestMode = value; }
		}

		public CCursors Cursors
		{
			get { return moCursors; }
		}

		public TraceSpan FrontPanelOffset
		{
			get { return this.moFrontPanelOffset; }
		}

		public FiberTypes FiberType
		{
			// FiberType and TestPort share one field, so a fiber-type change through either
			// property triggers the same threshold reset.
			get { return this.TestPort; }
			set { this.TestPort = value; }
		}

		//Currently being used
		public FiberTypes TestPort
		{
			get { return meFiberType; }
			set
			{
				// An unchanged value returns early, so assigning the current fiber type keeps any
				// user-edited thresholds.
				if (value != this.meFiberType)
				{
					this.meFiberType = value;
					this.IsDirty = true;

					//Reset all threshold values to fiber type defaults
					InitializeThresholdDefaults();
				}
			}
		}
		 
		public ThresholdStates LinkLossThresholdState
		{
			get { return mLinkLossThreshState; }
			set { mLinkLossThreshState = value; }
		}

		public ThresholdStates LinkORLThresholdState
		{
            get { return mLinkORLThreshState; }
            set { mLinkORLThreshState = value; }
		}

		public bool IsLinkLossPass
		{
			get { return LinkLossThresholdState == ThresholdStates.Pass; }
		}

		public bool IsLinkLossMarginal
		{
			get { return LinkLossThresholdState == ThresholdStates.Marginal; }
		}

		public bool IsLinkLossFail
		{
			get { return LinkLossThresholdState == ThresholdStates.Fail; }
		}

		public bool IsLinkORLPass
		{
			get { return LinkORLThresholdState == ThresholdStates.Pass; }
		}

		public bool IsLinkORLMarginal
		{
			get { return LinkORLThresholdState == ThresholdStates.Marginal; }
		}
		
		public bool IsLinkORLFail
		{
			get { return LinkORLThresholdState == ThresholdStates.Fail; }
		}

		/// <summary>
		/// Returns true if all threshold checks pass
		/// </summary>
		public bool IsTracePass
		{
			get
			{
				// The result starts true, so with neither pass filter enabled the trace always
				// passes. The value depends on states written by EvaluateThresholds, so it is
				// stale until that runs.
				bool result = true;

				if (UsePassLinkThreshold)
				{
					//Check link losses
					result = result && IsLinkLossPass && IsLinkORLPass;
				}

				//Check events 
				if (UsePassEventThreshold)
				{
					foreach (CEvent loEvent in Events)
						result = result && (loEvent.IsLossApplicable ? loEvent.IsLossPass : true) && (loEvent.IsReflApplicable ? loEvent.IsReflPass : true);
				}

                return result;
			}
		}

        /// <summary>
        /// Returns true if any threshold checks fail
        /// </summary>
		public bool IsTraceFail
		{
			// Marginal results also count as failures here, because this is only the negation of
			// IsTracePass.
			get { return !IsTracePass; }
		}

		public bool IsMultimode
		{
			get { return this.FiberType == FiberTypes.Multimode; }
		}

		private int mFilenameConstructIdx;
		public int FilenameConstructIdx
		{
			get { return this.mFilenameConstructIdx; }
			set { this.mFilenameConstructIdx = CheckForDirt<int>(this.mFilenameConstructIdx, value); }
		}

		private string msFilename = string.Empty;
		public string Filename
		{
			get { return this.msFilename; }
			set
			{
				// Any new filename clears OpenedExternally, which makes IsReadOnly false. A loader
				// that sets both must set Filename first and then OpenedExternally.
				if (value != this.msFilename)
				{
					this.msFilename = value;
					this.mbOpenedExternally = false;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Alias for End One
		/// </summary>
		public string NearSite
		{
			get { return this.EndOneSite; }
			set { this.EndOneSite = value; }
		}

		/// <summary>
		/// Alias for EndTwo
		/// </summary>
		public string FarSite
		{
			get { return this.EndTwoSite; }
			set { this.EndTwoSite = value; }
		}

		private string msEndOneSite = string.Empty;
		public string EndOneSite
		{
			get { return this.msEndOneSite; }
			set
			{
				if (value != this.msEndOneSite)
				{
					this.msEndOneSite = value;
					this.IsDirty = true;
				}
			}
		}

		private string msEndTwoSite = string.Empty;
		public string EndTwoSite
		{
			get { return this.msEndTwoSite; }
			set
			{
				if (value != this.msEndTwoSite)
				{
					this.msEndTwoSite = value;
					this.IsDirty = true;
				}
			}
		}

		private string msJobSite = string.Empty;
		public string JobSite
		{
			get { return this.msJobSite; }
			set
			{
				if (value != this.msJobSite)
				{
					this.msJobSite = value;
					this.IsDirty = true;
				}
			}
		}

		public string Route
		{
			// Joins the two sites with an underscore, so "North" and "South" give "North_South".
			get { return string.Format("{0}{1}{2}", this.msEndOneSite, "_", this.msEndTwoSite); }
			// LocationSettings splits the route text back into the two site fields; the last
			// argument tells it whether results run from End One.
			set { LocationSettings.GetLocationFromRoute(value, out this.msEndOneSite, out this.msEndTwoSite, false, ResultsDirectionIdx == (int)TestDirections.AToZ); }
		}

		private string msCableID = string.Empty;
		public string CableID
		{
			get { return this.msCableID; }
			set
			{
				if (value != this.msCableID)
				{
					this.msCableID = value;
					this.IsDirty = true;
				}
			}
		}

		private string msCableType = string.Empty;
		public string CableType
		{
			get { return this.msCableType; }
			set
			{
				if (value != this.msCableType)
				{
					this.msCableType = value;
					this.IsDirty = true;
				}
			}
		}

		private string msComment = string.Empty;
		public string Comment
		{
			get { return this.msComment; }
			set
			{
				if (value != this.msComment)
				{
					this.msComment = value;
					this.IsDirty = true;
				}
			}
		}

		private string msCurrentDataFlag = "BC";
		public string CurrentDataFlag
		{
			get { return this.msCurrentDataFlag; }
			set
			{
				// Only "BC", "RC" or "OT" get past this switch; any other text, including null,
				// throws before the stored value is touched.
				switch (value)
				{
					case "BC":
					case "RC":
					case "OT":
						break;
					default:
						throw new ArgumentException("CurrentDataFlag must be \"BC\", \"RC\" or \"OT\".", "CurrentDataFlag");
				}

				if (value != this.msCurrentDataFlag)
				{
					this.msCurrentDataFlag = value;
					this.IsDirty = true;
				}
			}
		}

		private string msMainFrameID = string.Empty;
		public string MainFrameID
		{
			get { return this.msMainFrameID; }
			set
			{
				if (value != this.msMainFrameID)
				{
					this.msMainFrameID = value;
					this.IsDirty = true;
				}
			}
		}

		private string msMainFrameSN = string.Empty;
		/// <summary>
		/// May contain a comma separated list
		/// </summary>
		public string MainFrameSN
		{
			get { return this.msMainFrameSN; }
			set
			{
				if (value != this.msMainFrameSN)
				{
					this.msMainFrameSN = value;
					this.IsDirty = true;
				}
			}
		}

		private string msModuleID = string.Empty;
		public string ModuleID
		{
			get { return this.msModuleID; }
			set
			{
				if (value != this.msModuleID)
				{
					this.msModuleID = value;
					this.IsDirty = true;
				}
			}
		}

		private string msModuleSN = string.Empty;
		public string ModuleSN
		{
			get { return this.msModuleSN; }
			set
			{
				if (value != this.msModuleSN)
				{
					this.msModuleSN = value;
					this.IsDirty = true;
				}
			}
		}

		private string msOther = string.Empty;
		/// <summary>
		/// Also referred to as TR type
		/// </summary>
		public string Other
		{
			get { return this.msOther; }
			set
			{
				if (value != this.msOther)
				{
					this.msOther = value;
					this.IsDirty = true;
				}
			}
		}

		private string msOperator = string.Empty;
		public string Operator
		{
			get { return this.msOperator; }
			set
			{
				if (value != this.msOperator)
				{
					this.msOperator = value;
					this.IsDirty = true;
				}
			}
		}

		private string msOperator2 = string.Empty;
		public string Operator2
		{
			get { return this.msOperator2; }
			set
			{
				if (value != this.msOperator2)
				{
					this.msOperator2 = value;
					this.IsDirty = true;
				}
			}
		}

		private string msSoftwareRev = string.Empty;
		public string SoftwareRev
		{
			get { return this.msSoftwareRev; }
			set
			{
				if (value != this.msSoftwareRev)
				{
					this.msSoftwareRev = value;
					this.IsDirty = true;
				}
			}
		}

		private string msSupplierName = "Jalvinor";
		public string SupplierName
		{
			get { return this.msSupplierName; }
			set
			{
				if (value != this.msSupplierName)
				{
					this.msSupplierName = value;
					this.IsDirty = true;
				}
			}
		}

		private string msCompanyName = string.Empty;
		public string CompanyName
		{
			get { return this.msCompanyName; }
			set { this.msCompanyName = CheckForDirt<string>(this.msCompanyName, value); }
		}

		private int mnResultsDirectionIdx;
		public int ResultsDirectionIdx
		{
			get { return this.mnResultsDirectionIdx; }
			set { this.mnResultsDirectionIdx = CheckForDirt<int>(this.mnResultsDirectionIdx, value); }
		}

		/// <summary>
		/// Takes into account the direction the test was performed in.
		/// </summary>
		public string OTDRLocation
		{
			// Gives End One's site when ResultsDirectionIdx equals the EndOne enum value, and End
			// Two's site for any other index.
			get { return ResultsDirectionIdx == (int)TestDirections.AToZ ? this.EndOneSite : this.EndTwoSite; }
		}

		/// <summary>
		/// Determines IsReadOnly property. Is set when opened via ResultsFile:Open
		/// </summary>
        private bool mbOpenedExternally = false;
        public virtual bool OpenedExternally
        {
            get { return mbOpenedExternally; }
            set { mbOpenedExternally = value; }
        }

		private short msnLastChangedBy;
		public short LastChangedBy
		{
			get { return msnLastChangedBy; }
			set { msnLastChangedBy = value; }
		}

		/// <summary>
		/// Defaults to the moment the trace object is constructed, not to the moment of
		/// acquisition.
		/// </summary>
		private DateTime mtTimeStamp = DateTime.Now;
		public DateTime TimeStamp
		{
			get { return this.mtTimeStamp; }
			set
			{
				if (value != this.mtTimeStamp)
				{
					this.mtTimeStamp = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// 0 - single
		/// 1 - dual
		/// </summary>
		private GainTestType moGainType;
		public GainTestType GainType
		{
			get { return moGainType; }
			set { moGainType = value; }
		}

		private int mFPGroupIdx;
		public int FPGroupIdx
		{
			get { return mFPGroupIdx; }
			set { mFPGroupIdx = value; }
		}

		private int mETGroupIdx;
		public int ETGroupIdx
		{
			get { return mETGroupIdx; }
			set { mETGroupIdx = value; }
		}

		private int mPTGroupIdx;
		public int PTGroupIdx
		{
			get { return mPTGroupIdx; }
			set { mPTGroupIdx = value; }
		}

		private uint munFiberNumber = 1;
		public uint FiberNumber
		{
			get { return this.munFiberNumber; }
			set
			{
				// Zero is the only unsigned value this check rejects, so fiber numbering starts at
				// 1, which is also the default.
				if (value < 1) throw new ArgumentException("Fiber number must be greater than zero.");

				if (value != this.munFiberNumber)
				{
					this.munFiberNumber = value;
					this.IsDirty = true;
				}
			}
		}

		private int mnFiberID;
		public int FiberID
		{
			get { return this.mnFiberID; }
			set { this.mnFiberID = value; }
		}

		private short msnWavelength = 850; // = 1300, 1550; or whatever
		public short Wavelength
		{
			get { return this.msnWavelength; }
			set
			{
				if (value != this.msnWavelength)
				{
					this.msnWavelength = value;
					this.IsDirty = true;
				}
			}
		}

		private short msnActualWavelength;
		public short ActualWavelength
		{
			get { return msnActualWavelength; }
			set
			{
				if (value != msnActualWavelength)
				{
					msnActualWavelength = value;
					IsDirty = true;
				}
			}
		}

		private DateTime mCalibrationDate = DateTime.MinValue;
		public DateTime CalDate
		{
			get { return this.mCalibrationDate; }
			set { this.mCalibrationDate = value; }
		}

		public bool LaunchCable
		{
			// True for any launch cable type other than None; ReceiveCable below applies the same
			// rule to the receive cable type.
			get { return mLaunchCableType != TestCableTypes.None; }
		}
		public bool ReceiveCable
		{
			get { return mReceiveCableType != TestCableTypes.None; }
		}

		private TestCableTypes mLaunchCableType;
		public TestCableTypes LaunchCableType
		{
			get { return mLaunchCableType; }
			set { this.mLaunchCableType = CheckForDirt<TestCableTypes>(this.mLaunchCableType, value); }
		}

        private TestCableTypes mReceiveCableType;
		public TestCableTypes ReceiveCableType
		{
			get { return mReceiveCableType; }
            set { this.mReceiveCableType = CheckForDirt<TestCableTypes>(this.mReceiveCableType, value); }
		}

		public bool IsTRType
		{
			// Only the two TR receive-cable types count; EvaluateThresholds skips events flagged
			// as TR markers by a separate test.
			get { return mReceiveCableType == TestCableTypes.TRType1 || mReceiveCableType == TestCableTypes.TRType2; }
		}

        private TraceSpan mUserSpecifiedOffset;
		public TraceSpan UserSpecifiedOffset
		{
            get { return this.mUserSpecifiedOffset; }
        }

        private TraceSpan moUserOffset;
        /// <summary>
        /// Represents the OTDR server offset.
        /// </summary>
        public TraceSpan UserOffset
        {
            get { return this.moUserOffset; }
        }

        private TraceSpan mReceiveCableLength;
        /// <summary>
        /// The length specified by the user under Receive Cables in the LinkConfigForm
        /// </summary>
        public TraceSpan ReceiveCableLength
        {
            get { return this.mReceiveCableLength; }
        }

		private TRBox mTRBox = new TRBox();
		public TRBox TR
		{
			get { return mTRBox; }
			set { this.mTRBox = value; }
		}

		private TraceSpan moRange;
		public TraceSpan Range
		{
			get { return this.moRange; }
		}

		private TraceDistance moAcquisitionOffset;
		public TraceDistance AcquisitionOffset
		{
			get { return moAcquisitionOffset; }
		}

		// Pulse Width, in nanoseconds
		private CPWSections moPWSections = new CPWSections();

		public CPWSections PWSections
		{
			get { return moPWSections; }
		}

		public int PulseWidth
		{
			get
			{
				// With exactly one section its pulse width is returned, with no sections the
				// getter returns 0, and with several it throws, because no single value would be
				// right.
				if (moPWSections.Count == 1)
				{
					CPWSection pwSection = moPWSections[0];
					return pwSection.PulseWidth;
				}
				else
				{
					string msg = string.Format("1 PulseWidth section expected {0} sections found. Use PWSections to access PulseWidth information.", this.moPWSections.Count);
					if (moPWSections.Count > 1) throw new ApplicationException(msg);
					else return 0;
				}
			}
			set
			{
				// The setter has no zero-section fallback: it writes only into an existing single
				// section and throws for any other count.
				if (moPWSections.Count == 1)
				{
					CPWSection pwSection = moPWSections[0];
					pwSection.PulseWidth = (short)value;
					this.IsDirty = true;
				}
				else
				{
					string msg = string.Format("1 PulseWidth section expected {0} sections found. Use PWSections to access PulseWidth information.", moPWSections.Count);
					throw new ApplicationException(msg);
				}
			}
		}

		private LossMethods meLossMethod = LossMethods.TwoPoint;
		public LossMethods LossMethod
		{
			get { return meLossMethod; }
			set
			{
				if (value != meLossMethod)
				{
					meLossMethod = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Stored as an integer scaled by 100000, so the default 149896 reads back as 1.49896.
		/// </summary>
		private int mnIOR = 149896; // 10^-5 precision fixed decimal
		public float IOR
		{
			get { return Convert.ToSingle(mnIOR) / 100000; }
			set
			{
				// Bounds are inclusive: exactly 1.0 and 2.0 are accepted, and anything outside
				// throws without changing the stored value.
				if (value < 1 || value > 2)
				{
					throw new ArgumentException("IOR Must be > 1.0 and < 2.0");
				}

				// Scaling converts the value to an integer. For example, 1.4682 is stored as
				// 146820, so changes smaller than 0.00001 fall to the same integer and do not mark
				// the trace dirty.
				int nNewIOR = Convert.ToInt32(value * 100000);
				if (mnIOR != nNewIOR)
				{
					mnIOR = nNewIOR;
					IsDirty = true;
				}
			}
		}
		public float IORRatio
		{
			// Ratio of the default index of refraction to this trace's IOR; it is 1 when the trace
			// uses the default.
			get { return ((float)OTDRConstants.DEFAULT_IOR / (float)IOR); }
		}

		private short msnBackscatterCoef = 830;	//Scaled by 10, e.g. -77.3 dB = 773
		public float BackscatterCoef
		{
			// The magnitude is stored unsigned and always returned negative: the default 830 reads
			// back as -83.0 dB.
			get { return -Math.Abs((float)msnBackscatterCoef / 10); }
			set
			{
				// Either sign is accepted, since only the magnitude is checked and stored; -25 or
				// 105 throws.
				if (Math.Abs(value) > 100 || Math.Abs(value) < 30)
				{
					throw new ArgumentException("Backscatter Coefficient must be between -30 dB and -100 dB");
				}

				short lastBackCoef = msnBackscatterCoef;
				msnBackscatterCoef = Convert.ToInt16(Math.Abs(value * 10));
				if (lastBackCoef != msnBackscatterCoef)
				{
					IsDirty = true;
				}
			}
		}

		// Averaged noise floor level, divided by by scale factor
		private ushort musnNoiseFloorLevel;
		public ushort NoiseFloorLevel
		{
			get { return musnNoiseFloorLevel; }
			set
			{
				if (value != musnNoiseFloorLevel)
				{
					this.musnNoiseFloorLevel = value;
					this.IsDirty = true;
				}
			}
		}

		// Noise Floor Scale Factor
		private short msnNoiseFloorScaleFactor;
		public short NoiseFloorScaleFactor
		{
			get { return this.msnNoiseFloorScaleFactor; }
			set
			{
				if (value != this.msnNoiseFloorScaleFactor)
				{
					this.IsDirty = true;
					this.msnNoiseFloorScaleFactor = value;
				}
			}
		}

		// Power Level Offset of first sample point. Fixed decimal with precision of 3 decimal places. e.g. power offset of 1.234 dB = 1234
		private ushort musnPowerOffsetFirstPoint;
		public ushort PowerOffsetFirstPoint
		{
			get { return this.musnPowerOffsetFirstPoint; }
			set
			{
				if (value != this.musnPowerOffsetFirstPoint)
				{
					this.musnPowerOffsetFirstPoint = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Number of traces averaged together and returned in my Otdr.	Hopefully compatible
		/// with Bellcore GR-196-CORE spec.
		/// </summary>
		private int mnAverages;
		public int NumberOfAverages
		{
			get { return mnAverages; }
			set
			{
				if (value != mnAverages)
				{
					mnAverages = value;
					IsDirty = true;
				}
			}
		}

		// Loss
		private short msnLoss;
		public float Loss
		{
			// The field holds thousandths of a dB in a short, so 2.5 is stored as 2500.
			// Convert.ToInt16 rounds to the nearest integer and throws OverflowException beyond
			// about ±32.767 dB.
			get { return Convert.ToSingle(msnLoss) / 1000.0f; }
			set
			{
				short lnLast = msnLoss;
				msnLoss = Convert.ToInt16(value * 1000);
				if (lnLast != msnLoss)
				{
					IsDirty = true;
				}
			}
		}

		// Attenuation coefficient
		// Coefficient in dB via fixed decimal precision 3. e.g. dLoss = -5.123 dB -> nLoss = -5123
		private short msnAttenuation;
		public float Attenuation
		{
			get { return (float)msnAttenuation / 1000.0f; }
			set
			{
				short nLast = msnAttenuation;
				// Unlike Loss, this uses a plain cast, which truncates toward zero: 0.3456 becomes
				// 345 and reads back as 0.345.
				msnAttenuation = (short)(value * 1000);
				if (nLast != msnAttenuation)
				{
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Thresholds used.
		/// </summary>
		private float mfLossThreshold = 0.2f;
		public float LossThreshold
		{
			get { return this.mfLossThreshold; }
			set
            {
                // Each threshold setter validates first, so an out-of-range value throws
                // InvalidThresholdsException and leaves the old value in place. Here 0.009 to 2 is
                // accepted.
                CheckValidThresholds<float>(value, OTDRConstants.MIN_LOSS_THRESH, OTDRConstants.MAX_LOSS_THRESH, ThresholdTypes.LossThresh);
				this.mfLossThreshold = CheckForDirt<float>(this.mfLossThreshold, value);
			}
		}

		private float mfEndThreshold = 6f;
		public float EndThreshold
		{
			get { return this.mfEndThreshold; }
			set
            {
                CheckValidThresholds<float>(value, OTDRConstants.MIN_END_THRESH, OTDRConstants.MAX_END_THRESH, ThresholdTypes.EndThresh);
				this.mfEndThreshold = CheckForDirt<float>(this.mfEndThreshold, value);
			}
		}

		private float mfReflThreshold = -65f;
		public float ReflThreshold
		{
			get { return this.mfReflThreshold; }
			set
            {
				CheckValidThresholds<float>(value, OTDRConstants.MIN_REFL_THRESH, OTDRConstants.MAX_REFL_THRESH, ThresholdTypes.ReflectanceThresh);
				this.mfReflThreshold = CheckForDirt<float>(this.mfReflThreshold, value);
			}
		}

		//Combined link loss and ORL pass threshold usage, default to false
		private int mPassLinkFilterIdx;
		/// <summary>
		/// Index 1 enables the link pass check; UsePassLinkThreshold treats every other value,
		/// including 2 or -1, as off.
		/// </summary>
		public int PassLinkFilterIndex
		{
			get { return mPassLinkFilterIdx; }
			set { mPassLinkFilterIdx = CheckForDirt<int>(this.mPassLinkFilterIdx, value); }
		}

		//Event pass threshold usage, default to false
		private int mPassEventFilterIdx;
		public int PassEventFilterIndex
		{
			get { return mPassEventFilterIdx; }
			set { mPassEventFilterIdx = CheckForDirt<int>(this.mPassEventFilterIdx, value); }
		}

		//Combined link loss and ORL marginal threshold usage, default to false
		private int mMarginalLinkFilterIdx;
		public int MarginalLinkFilterIndex
		{
			get { return mMarginalLinkFilterIdx; }
			set { mMarginalLinkFilterIdx = CheckForDirt<int>(this.mMarginalLinkFilterIdx, value); }
		}

		//Event marginal threshold usage, default to false
		private int mMarginalEventFilterIdx;
		public int MarginalEventFilterIndex
		{
			get { return mMarginalEventFilterIdx; }
			set { mMarginalEventFilterIdx = CheckForDirt<int>(this.mMarginalEventFilterIdx, value); }
		}

		//Determine if this trace uses pass link threshold
		public bool UsePassLinkThreshold { get { return mPassLinkFilterIdx==1; } set { PassLinkFilterIndex = value ? 1 : 0; } }
		//Determine if this trace uses pass event threshold
		public bool UsePassEventThreshold { get { return mPassEventFilterIdx==1; } set { PassEventFilterIndex = value ? 1 : 0; } }

		//Determine if this trace uses marginal link threshold
		public bool UseMarginalLinkThreshold { get { return mMarginalLinkFilterIdx==1; } set { MarginalLinkFilterIndex = value ? 1 : 0; } }
		//Determine if this trace uses marginal event threshold
		public bool UseMarginalEventThreshold { get { return mMarginalEventFilterIdx==1; } set { MarginalEventFilterIndex = value ? 1 : 0; } }


        //Pass
        private float mfPassLossThreshold = 0.75f;		
		public float PassLossThreshold
		{
			get { return this.mfPassLossThreshold; }
			set 
            {
                CheckValidThresholds<float>(value, 0.05f, 3f, ThresholdTypes.PassReflEventLoss);
				this.mfPassLossThreshold = CheckForDirt<float>(this.mfPassLossThreshold, value);
			}
		}

		private float mfPassLossThresholdNonRefl = 0.3f;
		public float PassLossThresholdNonRefl
		{
			get { return this.mfPassLossThresholdNonRefl; }
			set
			{
				CheckValidThresholds<float>(value, 0.05f, 3f, ThresholdTypes.PassNonReflEventLoss);
				this.mfPassLossThresholdNonRefl = CheckForDirt<float>(this.mfPassLossThresholdNonRefl, value);
			}
		}

		private float mfPassReflThreshold = -45f;
		public float PassReflThreshold
		{
			get { return this.mfPassReflThreshold; }
			set
			{
                // The allowed range depends on the current fiber type: -65 to -20 dB for single
                // mode and -45 to -15 dB for any other type. Changing the fiber type first can
                // therefore make a previously valid value rejectable.
                CheckValidThresholds<float>(value, FiberType == FiberTypes.Singlemode ? -65f : -45f, FiberType == FiberTypes.Singlemode ? -20f : -15f, ThresholdTypes.PassEventRefl);
				this.mfPassReflThreshold = CheckForDirt<float>(this.mfPassReflThreshold, value);
			}
		}

		private float mfPassLinkLossThreshold;
		public float PassLinkLossThreshold
		{
			get { return this.mfPassLinkLossThreshold; }
			set
			{
                CheckValidThresholds<float>(value, 0f, 35f, ThresholdTypes.PassLinkLoss);
				this.mfPassLinkLossThreshold = CheckForDirt<float>(this.mfPassLinkLossThreshold, value);
			}
		}

		private float mfPassLinkORLThreshold = 65f;
		public float PassLinkORLThreshold
		{
			get { return this.mfPassLinkORLThreshold; }
			set 
			{
                // ORL thresholds are positive dB where larger is better; the pass value must lie
                // in 20 to 65.
                CheckValidThresholds<float>(value, 20f, 65f, ThresholdTypes.PassLinkORL);
				this.mfPassLinkORLThreshold = CheckForDirt<float>(this.mfPassLinkORLThreshold, value);
			}
		}

		//Marginal
		private float mfMarginalLossThreshold;
		public float MarginalLossThreshold
		{
			get { return this.mfMarginalLossThreshold; }
			set
			{
                CheckValidThresholds<float>(value, 0f, 1f, ThresholdTypes.MarginalReflEventLoss);
				this.mfMarginalLossThreshold = CheckForDirt<float>(this.mfMarginalLossThreshold, value);
			}
		}

		private float mfMarginalLossThresholdNonRefl;
		public float MarginalLossThresholdNonRefl
		{
			get { return this.mfMarginalLossThresholdNonRefl; }
			set
			{
                CheckValidThresholds<float>(value, 0f, 1f, ThresholdTypes.MarginalNonReflEventLoss);
				this.mfMarginalLossThresholdNonRefl = CheckForDirt<float>(this.mfMarginalLossThresholdNonRefl, value);
			}
		}

		private float mfMarginalReflThreshold = -5f;
		public float MarginalReflThreshold
		{
			get { return this.mfMarginalReflThreshold; }
			set
			{
                // Both branches give the same -10 to 0 range, so the fiber type does not affect
                // this check.
                CheckValidThresholds<float>(value, FiberType == FiberTypes.Singlemode ? -10f : -10f,
                                            FiberType == FiberTypes.Singlemode ? 0f : 0f, 
                                            ThresholdTypes.MarginalEventRefl);
				this.mfMarginalReflThreshold = CheckForDirt<float>(this.mfMarginalReflThreshold, value);
			}
		}

		private float mfMarginalLinkLossThreshold;
		public float MarginalLinkLossThreshold
		{
			get { return this.mfMarginalLinkLossThreshold; }
			set
			{
                CheckValidThresholds<float>(value, 0f, 5f, ThresholdTypes.MarginalLinkLoss);
				this.mfMarginalLinkLossThreshold = CheckForDirt<float>(this.mfMarginalLinkLossThreshold, value);
			}
		}

		private float mfMarginalLinkORLThreshold;
		public float MarginalLinkORLThreshold
		{
			get { return this.mfMarginalLinkORLThreshold; }
			set
			{
                CheckValidThresholds<float>(value, 0f, 10f, ThresholdTypes.MarginalLinkORL);
				this.mfMarginalLinkORLThreshold = CheckForDirt<float>(this.mfMarginalLinkORLThreshold, value);
			}
		}

		private bool mbZoomed;
		private static bool mbIgnoreCursors = false;
		public bool Zoomed
		{
			get { return this.mbZoomed; }
			set
			{
				// While the static IgnoreDirtyCursors flag is set, zoom is written straight to the
				// field without going through CheckForDirt. This lets each trace take its zoom
				// setting while cursor changes are also kept from marking traces dirty.
				if (!mbIgnoreCursors)
					this.mbZoomed = CheckForDirt<bool>(this.mbZoomed, value);
				else
				{
					//Force individual test data to set correct zoom factor
					if (mbZoomed != value) mbZoomed = value;
				}
			}
		}

		/// <summary>
		/// Static, so the setting applies to every trace at once, and it must be turned back off by
		/// whoever set it.
		/// </summary>
		public static bool IgnoreDirtyCursors
		{
			get { return mbIgnoreCursors; }
			set
			{
				if (mbIgnoreCursors != value) mbIgnoreCursors = value;
			}
		}

		private short msnHZoomFactor = 1;
		public short HZoomFactor
		{
			get { return this.msnHZoomFactor; }
			set { this.msnHZoomFactor = CheckForDirt<short>(this.msnHZoomFactor, value); }
		}

		public short HZoomFactorEffective
		{
			// When not zoomed the effective factor is 1 whatever HZoomFactor holds, so the stored
			// factor survives a zoom-out; VZoomFactorEffective below does the same for the
			// vertical factor.
			get { return Zoomed ? HZoomFactor : (short)1; }
		}

		private short msnVZoomFactor = 1;
		public short VZoomFactor
		{
			get { return this.msnVZoomFactor; }
			set { this.msnVZoomFactor = CheckForDirt<short>(this.msnVZoomFactor, value); }
		}

		public short VZoomFactorEffective
		{
			get { return Zoomed ? VZoomFactor : (short)1; }
		}

		// The offset (in samples) from beginning of sweep to the launch fiber attenuation.
		private int mnStartPoint;
		public int StartPoint
		{
			get { return mnStartPoint; }
			set
			{
				if (value != mnStartPoint)
				{
					mnStartPoint = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// The level where the OTDR block started measuring (for usually 1310 or 1550 nm spec)
		/// </summary>
		private int mnStartLoss;
		public int StartLoss
		{
			get { return this.mnStartLoss; }
			set
			{
				if (value != this.mnStartLoss)
				{
					this.mnStartLoss = value;
					this.IsDirty = true;
				}
			}
		}

		private CEvents moEvents = new CEvents();
		public CEvents Events
		{
			get { return moEvents; }
		}

		public bool HasEvents
		{
			get { return Events != null && Events.Count > 0; }
		}

		/// <summary>
		/// Link loss
		/// </summary>
		private int mnLinkLoss = 0;
		/// <summary>
		/// Held in thousandths of a dB: EvaluateThresholds divides by 1000, so 2800 means 2.8 dB.
		/// </summary>
		public int LinkLoss
		{
			get { return mnLinkLoss; }
			set
			{
				if (value != mnLinkLoss)
				{
					mnLinkLoss = value;
					IsDirty = true;
				}
			}
		}

		private TraceDistance mLinkLossMark1;
		public TraceDistance LinkLossMark1
		{
			get { return mLinkLossMark1; }
		}

		private TraceDistance mLinkLossMark2;
		public TraceDistance LinkLossMark2
		{
			get { return mLinkLossMark2; }
		}

		private ushort musnLinkORL;
		/// <summary>
		/// Also thousandths of a dB, so the unsigned 16-bit field tops out at 65.535 dB.
		/// </summary>
		public ushort LinkORL
		{
			get { return musnLinkORL; }
			set
			{
				if (value != musnLinkORL)
				{
					musnLinkORL = value;
					IsDirty = true;
				}
			}
		}

		private TraceDistance mLinkORLMark1;
		public TraceDistance LinkORLMark1
		{
			get { return mLinkORLMark1; }
		}

		private TraceDistance mLinkORLMark2;
		public TraceDistance LinkORLMark2
		{
			get { return mLinkORLMark2; }
		}

		private ThresholdStates mLinkLossThreshState = ThresholdStates.NotApplicable;
		
		private ThresholdStates mLinkORLThreshState = ThresholdStates.NotApplicable;

		/// <summary>
		/// Get an array for accessing saved data points
		/// If it's hex 0xFFFF, no data at that point.
		/// </summary>
		private ushort[] mausnDataPoints = new ushort[0];

		public int DataPointCount
		{
			get { return this.mausnDataPoints.Length; }
			set
			{
				// Assigning a count throws away the existing samples and allocates a zero-filled
				// array of that length.
				mausnDataPoints = new ushort[value];
				this.IsDirty = true;
			}
		}

		public ushort[] GetDataPointArray()
		{
			// Returns the live array, not a copy, so writes by the caller change the trace
			// directly and raise neither IsDirty nor PropertyChanged.
			return mausnDataPoints;
		}

		public void SetDataPointArray(ushort[] buffer)
		{
			// The caller's array is kept by reference, and the change is announced through
			// PropertyChanged rather than by setting IsDirty.
			mausnDataPoints = buffer;
			OnPropertyChanged(this, new PropertyChangedEventArgs(DataPtArrayProperty));
		}

		public TraceSpan LinkLength
		{
			get
			{
				// Distance between the two link-loss marks, taken as the second mark minus the
				// first, so the span is negative if the marks are reversed.
				TraceSpan loSpan = LinkLossMark2 - LinkLossMark1;
				return loSpan;
			}
		}

		private DistanceUnitTypes meDistanceUnits = DistanceUnitTypes.Kilometers;
		public DistanceUnitTypes DistanceUnits
		{
			get { return this.meDistanceUnits; }
			set
			{
				if (value != this.meDistanceUnits)
				{
					this.meDistanceUnits = value;
					// The TR box is given the same units before listeners are told, so handlers of
					// DistanceUnitsChanged see matching units on both.
					this.IsDirty = true;
					this.TR.DistanceUnits = value;
                    OnDistanceUnitsChanged(this, new EventArgs());
				}
			}
		}
		
		#region List for the graphing

		private ArrayList malLines = new ArrayList();

		public ArrayList Annotations
		{
			get { return this.malLines; }
		}

		#endregion

		#endregion

		#region Methods (public)

		public Dictionary<string, object> ProprietaryStreamInformation
		{
			get { return mProprietaryStreamInfo; }
		}

		/// <summary>
		/// Calculate loss across any section of the trace to any section of the trace.  All locations are in points.
		/// </summary>
		public float CalculateLSALoss2Pt(bool convertToDb, TraceDistance loc1, TraceDistance loc2, int numPixels)
		{
			try
			{
				ushort[] ausSignal = mausnDataPoints;
				// A negative start point is clamped to sample 0, and an end point at or past the
				// range is clamped to the range end.
				float fLoc1 = loc1.Points >= 0 ? loc1.FractionalPoints : 0;
				float fLoc2 = loc2.Points < Range.Points ? loc2.FractionalPoints : (float)Range.FractionalPoints;
				// Equal positions return 0 at once, without looking up the signal.
				if (fLoc1 == fLoc2) return 0;
				// The result is the interpolated sample value at the second position minus the one
				// at the first. For example, values 3000 at 10.5 points and 5500 at 20 points give
				// 2500, or 2.5 after the division by 1000.
				float fLoss = MathEx.CalcYValue(fLoc2, ausSignal) - MathEx.CalcYValue(fLoc1, ausSignal);

				if (convertToDb)
				{
                    return fLoss / 1000;
				}
				else return fLoss;
			}
			catch { return 0; }
		}

		#region IsDirty
        /// <summary>
        /// Must be called only once per trace, as the constructor does; a second call subscribes
        /// each handler again.
        /// </summary>
        public void AddEventHandlers()
        {
			this.moUserOffset.Dirty += new EventHandler(moUserOffset_Dirty);
			this.moRange.Dirty += new EventHandler(moRange_Dirty);
            this.moAcquisitionOffset.Dirty += new EventHandler(moAcquisitionOffset_Dirty);
			this.moPWSections.Dirty += new EventHandler(moPWSections_Dirty);
			this.moEvents.Dirty += new EventHandler(moEvents_Dirty);
			this.moCursors.Dirty += new EventHandler(moCursors_Dirty);
            this.moFrontPanelOffset.Dirty += new EventHandler(moFrontPanelOffset_Dirty);
			this.moEvents.Changed += new EventHandler(moEvents_Changed);
        }
		public void RemEventHandlers()
		{
			// Removing works with new delegate instances because delegates compare equal when they
			// have the same target and method.
			this.moUserOffset.Dirty -= new EventHandler(moUserOffset_Dirty);
			this.moRange.Dirty -= new EventHandler(moRange_Dirty);
			this.moAcquisitionOffset.Dirty -= new EventHandler(moAcquisitionOffset_Dirty);
			this.moPWSections.Dirty -= new EventHandler(moPWSections_Dirty);
			this.moEvents.Dirty -= new EventHandler(moEvents_Dirty);
			this.moCursors.Dirty -= new EventHandler(moCursors_Dirty);
			this.moFrontPanelOffset.Dirty -= new EventHandler(moFrontPanelOffset_Dirty);
			this.moEvents.Changed -= new EventHandler(moEvents_Changed);
		}

        private void CheckValidThresholds<T>(T value, T minValue, T maxValue, ThresholdTypes threshType) where T : IComparable
        {
            //Check if value is within the valid bounds
            if ((value.CompareTo(minValue) < 0))
                throw new InvalidThresholdsException<T>(OutOfBoundsType.LessThanMin, threshType, minValue, value);
            if ((value.CompareTo(maxValue) > 0))
                throw new InvalidThresholdsException<T>(OutOfBoundsType.GreaterThanMax, threshType, maxValue, value);
        }

		public void ClearEventValues()
		{
			// Resets go through the setters, so the trace becomes dirty if any link value or mark
			// was non-zero.
			LinkLoss = 0;
			LinkLossMark1.RawMillimeters = 0;
			LinkLossMark2.RawMillimeters = 0;
			LinkORL = 0;
			LinkORLMark1.RawMillimeters = 0;
			LinkORLMark2.RawMillimeters = 0;
		}

		public CEvent CreateEvent(bool bSoftwareFound, EventTypes eEventType, double dLoss, double dStartLevel, double dReflectance, int nEndLocation, int nEventStart, string sComment, int nFarLeft, int nNearLeft, int nNearRight, int nFarRight)
		{
			// The event is only built and checked here; adding it to Events is left to the caller.
			CEvent loEvent = new CEvent(this);
			loEvent.Loss = dLoss;
			loEvent.Type = eEventType;
			loEvent.Level = dStartLevel;
			loEvent.Location.Points = nEventStart;
			loEvent.EndLocation.Points = nEndLocation;
			loEvent.Reflectance = dReflectance;
			loEvent.LossMeasurementTech = LossMethodTechnique.LSA;

			// Left markers are placed only when the near-left position is non-zero, and right
			// markers only when the near-right position is non-zero. A zero near point therefore
			// leaves both markers on that side untouched.
			if (nNearLeft != 0)
			{
				loEvent.Markers[0].Location.Points = nFarLeft;
				loEvent.Markers[1].Location.Points = nNearLeft;
			}
			if (nNearRight != 0)
			{
				loEvent.Markers[2].Location.Points = nNearRight;
				loEvent.Markers[3].Location.Points = nFarRight;
			}
			// Marker 4 is placed at the event start only for negative reflectance.
			if (dReflectance < 0)
			{
				loEvent.Markers[4].Location.Points = nEventStart;
			}

			loEvent.Comment = sComment;

			// Don't let bad data in our database!!!
			if (!(loEvent.Loss > -5 && loEvent.Level < 65))
			{
				//Added this for debugging - otherwise, didn't know which
				//fiber was bad.
				throw new Exception("Did Not Add event (Loss or Level don't make sense)");
			}

			return loEvent;
		}

		public void EvaluateThresholds()
		{
			//Initialize link threshold states -> unknown
			LinkLossThresholdState = ThresholdStates.NotApplicable;
			LinkORLThresholdState = ThresholdStates.NotApplicable;

            float val, marginalVal, newVal;
            bool passVal, marginalPass;

			//Check link pass thresholds
			if (UsePassLinkThreshold)
			{
				//Determine the ORL threshold state
				val = LinkORL / 1000.0f;
                // ORL passes only above the pass threshold plus the marginal band. With a 25 dB
                // threshold and a 5 dB band, 27.5 dB (stored 27500) is Marginal, exactly 30 is
                // Marginal, and 24 fails.
                marginalVal = UseMarginalLinkThreshold ? MarginalLinkORLThreshold : 0;
				newVal = PassLinkORLThreshold + marginalVal;
                passVal = val > newVal;
                marginalPass = !passVal && UseMarginalLinkThreshold && val > PassLinkORLThreshold;
                LinkORLThresholdState = (marginalPass ? ThresholdStates.Marginal : passVal ? ThresholdStates.Pass : ThresholdStates.Fail);

				//Determine the link loss threshold state
				val = (float)LinkLoss / 1000.0f;
                marginalVal = UseMarginalLinkThreshold ? MarginalLinkLossThreshold : 0;
				// Loss must stay below the pass threshold minus the band. With 3 dB and a 0.5
				// band, 2.4 passes, 2.8 is Marginal, and 3.0 fails; with the default 0 threshold
				// even a loss of 0 fails.
				newVal = PassLinkLossThreshold - marginalVal;
                passVal = val < newVal;
                marginalPass = !passVal && UseMarginalLinkThreshold && val < PassLinkLossThreshold; 
                LinkLossThresholdState = (marginalPass ? ThresholdStates.Marginal : passVal ? ThresholdStates.Pass : ThresholdStates.Fail);
			}

			//Check event thresholds
            bool isEndEvent, isReflective;
            float threshval, marginalEventVal, newPassVal;
            bool failPass, failMarginal;
			foreach (CEvent loEvent in Events)
			{
				// Every event is reset on each run, so events that are skipped below keep Unknown
				// states.
				loEvent.ReflThresholdState = ThresholdStates.NotApplicable;
				loEvent.LossThresholdState = ThresholdStates.NotApplicable;

				isEndEvent = loEvent.Type == EventTypes.End;
				// TR markers are never rated, and end events are rated only when they mark the
				// link end.
				if (UsePassEventThreshold && !loEvent.IsTRMarker && (!isEndEvent || loEvent.IsLinkEnd))
				{
					//Determine the loss threshold state
					isReflective = loEvent.IsReflective;
					// Reflective and non-reflective events have separate loss limits and separate
					// marginal bands; the rule matches the link loss rule.
					threshval = isReflective ? PassLossThreshold : PassLossThresholdNonRefl;
					marginalEventVal = UseMarginalEventThreshold ? (isReflective ? MarginalLossThreshold : MarginalLossThresholdNonRefl) : 0;
					newPassVal = threshval - marginalEventVal;
					failPass = loEvent.Loss < newPassVal;
					failMarginal = !failPass && UseMarginalEventThreshold && loEvent.Loss < threshval;
					loEvent.LossThresholdState = failMarginal ? ThresholdStates.Marginal : failPass ? ThresholdStates.Pass : ThresholdStates.Fail;

					//Determine the reflective threshold state
					if (isReflective)
					{
						marginalEventVal = UseMarginalEventThreshold ? MarginalReflThreshold : 0;
						// Reflectance is better when more negative. With a pass value of -35 and a
						// band of -5, -42 passes, -38 is Marginal, and -30 fails; non-reflective
						// events keep ReflThresholdState Unknown.
						newPassVal = PassReflThreshold + marginalEventVal;
						failPass = loEvent.Reflectance < newPassVal;
						failMarginal = !failPass && UseMarginalEventThreshold && loEvent.Reflectance < PassReflThreshold;
						loEvent.ReflThresholdState = failMarginal ? ThresholdStates.Marginal : failPass ? ThresholdStates.Pass : ThresholdStates.Fail;
					}
				}
			}
		}

		public int AutoEvents()
		{
			return AutoEvents(0);
		}

		public int AutoEvents(int nLogLevel)
		{
			return AutoEvents(nLogLevel, string.Empty);
		}

		public int AutoEvents(int nLogLevel, string logFolder)
		{
			// Event detection itself is done by the AutoEvents class; this trace is passed in and
			// that class's result is returned unchanged.
			return global::Jalvinor.CF.OTDR.Logic.AutoEvents.CreateEvents(this, nLogLevel, logFolder);
		}

		public void RollupLosses()
		{
			// Holds change notifications from the trace and its event list while levels and
			// coefficients are rewritten. Without this, each edit could rerun the Changed handler,
			// which itself calls this method; finally always resumes them.
			SuspendChangedEvent();
			try
			{
				for (int nIndex = 0; nIndex < Events.Count; nIndex++)
				{
					CEvent loEvent = Events[nIndex];

					//is it a link loss event
					if (loEvent.Level == 0)
					{
						if (nIndex > 0)
						{
							CEvent loPrevEvent = Events[nIndex - 1];
							float fEventLocation = loEvent.Location.GetInUnits(DistanceUnitTypes.Kilometers);
							float fPrevEventLocation = loPrevEvent.Location.GetInUnits(DistanceUnitTypes.Kilometers);

							// The new level is the previous level plus the previous loss plus the
							// span loss. For example, 1.0 + 0.5 + 350/1000 × 2.0 gives 2.2.
							loEvent.Level = loPrevEvent.Level + loPrevEvent.Loss + loEvent.AttenuationCoef / 1000.0 * (fEventLocation - fPrevEventLocation);
						}
						else
						{
							float fEventLocationEnglish = loEvent.Location.GetInUnits(DistanceUnitTypes.Kilometers);
							// The first event has no predecessor, so its level is the coefficient
							// times its own distance from the start.
							loEvent.Level = (loEvent.AttenuationCoef / 1000.0) * fEventLocationEnglish;
						}
					}
					//process regular events
					else if (loEvent.AttenuationCoef == 0) //don't calc attenuation if user entered manually
					{
						if (nIndex > 0)
						{
							CEvent loPrevEvent = Events[nIndex - 1];
							float fEventLocation = loEvent.Location.GetInUnits(DistanceUnitTypes.Kilometers);
							float fPrevEventLocation = loPrevEvent.Location.GetInUnits(DistanceUnitTypes.Kilometers);

							// This reverses the level formula: (2.2 - 1.0 - 0.5) / 2.0 × 1000
							// gives 350. Two events at the same location give an infinite result,
							// which the range check turns into 0.
							double dAttenCoef = (loEvent.Level - loPrevEvent.Level - loPrevEvent.Loss) / (fEventLocation - fPrevEventLocation) * 1000;
							if (dAttenCoef > Int16.MaxValue || dAttenCoef < Int16.MinValue)
							{
								loEvent.AttenuationCoef = 0;
							}
							else
							{
								try
								{
									// 0/0 gives NaN, which passes the range check; Convert.ToInt16
									// then throws OverflowException, which is caught below,
									// leaving the coefficient at 0.
									loEvent.AttenuationCoef = Convert.ToInt16((loEvent.Level - loPrevEvent.Level - loPrevEvent.Loss) / (fEventLocation - fPrevEventLocation) * 1000);
								}
								catch (OverflowException)
								{
									loEvent.AttenuationCoef = 0;
								}
								catch (System.FormatException)
								{
									loEvent.AttenuationCoef = 0;
								}
							}
						}
						else
						{
							float fEventLocationEnglish = loEvent.Location.GetInUnits(DistanceUnitTypes.Kilometers);
							// The first event's coefficient is its level per unit distance from
							// the start, scaled by 1000, with the fraction truncated by the cast; an
							// event at the start itself gets 0.
							loEvent.AttenuationCoef = (fEventLocationEnglish == 0) ? (short)0 : (short)(loEvent.Level / fEventLocationEnglish * 1000);
						}
					}
				}
			}
			finally
			{
				ResumeChangeEvent();
			}
		}

		#endregion

		#region Methods (object overrides)

        /// <summary>
        /// Returns the filename of the trace
        /// </summary>
		public override string ToString()
		{
			// Only the file-name part of the stored path is returned, so an empty Filename gives
			// an empty string.
			return Path.GetFileName(this.Filename);
		}

		#endregion Methods (object ovverrides)

        #region Methods (protected)

        protected virtual void OnDistanceUnitsChanged(object sender, EventArgs e)
        {
            // Standard raise pattern; subclasses can override to add behavior and must call the
            // base method to keep subscribers notified.
            if (DistanceUnitsChanged != null)
            {
                DistanceUnitsChanged(sender, e);
            }

        }
        #endregion Methods (protected)

		#endregion

		#region Methods (private)

        public override void ResumeChangeEvent()
        {
            // Resumes the event list before the trace itself, the reverse of SuspendChangedEvent,
            // and these two calls must stay paired.
            moEvents.ResumeChangeEvent();

            base.ResumeChangeEvent();
        }

        public override void SuspendChangedEvent()
        {
            moEvents.SuspendChangedEvent();

            base.SuspendChangedEvent();
        }

		public void CopyTo(CTrace destTrace)
		{
			// Distance units are copied first, so the span and distance objects copied below are
			// interpreted in the destination's units.
			destTrace.DistanceUnits = this.DistanceUnits;
			this.AcquisitionOffset.CopyTo(destTrace.AcquisitionOffset);
			destTrace.ActualWavelength = this.ActualWavelength;
			destTrace.BackscatterCoef = this.BackscatterCoef;
			destTrace.CableID = this.CableID;
			destTrace.CableType = this.CableType;
			destTrace.Comment = this.Comment;
			destTrace.CurrentDataFlag = this.CurrentDataFlag;
			destTrace.EndThreshold = this.EndThreshold;
			destTrace.LinkLoss = this.LinkLoss;
			this.LinkLossMark1.CopyTo(destTrace.LinkLossMark1);
			this.LinkLossMark2.CopyTo(destTrace.LinkLossMark2);
			destTrace.LinkORL = this.LinkORL;
			this.LinkORLMark1.CopyTo(destTrace.LinkORLMark1);
			this.LinkORLMark2.CopyTo(destTrace.LinkORLMark2);
			// Copying events may fire the destination's Changed handler, which rolls up losses and
			// evaluates thresholds using the destination's threshold settings at that moment.
			this.Events.CopyTo(destTrace.Events);
			destTrace.EndOneSite = this.EndOneSite;
			destTrace.EndTwoSite = this.EndTwoSite;
			destTrace.JobSite = this.JobSite;
			destTrace.FiberID = this.FiberID;
			destTrace.FiberNumber = this.FiberNumber;
			// The fiber type is set before any pass or marginal threshold. Setting it resets those
			// thresholds and fixes the PassReflThreshold range; setting it later would wipe the
			// copied values.
			destTrace.FiberType = this.FiberType;
			// Setting Filename on the destination clears its OpenedExternally flag, and that flag
			// is not copied, so the copy is never read-only.
			destTrace.Filename = this.Filename;
			this.FrontPanelOffset.CopyTo(destTrace.FrontPanelOffset);
			destTrace.HZoomFactor = this.HZoomFactor;
			destTrace.IOR = this.IOR;
			destTrace.LastChangedBy = this.LastChangedBy;
			destTrace.LaunchCableType = this.LaunchCableType;
			destTrace.LossMethod = this.LossMethod;
			destTrace.LossThreshold = this.LossThreshold;
			destTrace.MainFrameID = this.MainFrameID;
			destTrace.MainFrameSN = this.MainFrameSN;
			destTrace.ModuleID = this.ModuleID;
			destTrace.ModuleSN = this.ModuleSN;
			destTrace.NoiseFloorLevel = this.NoiseFloorLevel;
			destTrace.NoiseFloorScaleFactor = this.NoiseFloorScaleFactor;
			destTrace.NumberOfAverages = this.NumberOfAverages;
			destTrace.Operator = this.Operator;
			destTrace.Operator2 = this.Operator2;
			destTrace.Other = this.Other;
			destTrace.PowerOffsetFirstPoint = this.PowerOffsetFirstPoint;
			this.PWSections.CopyTo(destTrace.PWSections);
			this.Range.CopyTo(destTrace.Range);
			destTrace.ReceiveCableType = this.ReceiveCableType;
			destTrace.ReflThreshold = this.ReflThreshold;
			destTrace.SoftwareRev = this.SoftwareRev;
			destTrace.StartLoss = this.StartLoss;
			destTrace.StartPoint = this.StartPoint;
			destTrace.SupplierName = this.SupplierName;
			destTrace.TestStatus = this.TestStatus;
			destTrace.TimeStamp = this.TimeStamp;
			this.UserOffset.CopyTo(destTrace.UserOffset);
			destTrace.VZoomFactor = this.VZoomFactor;
			destTrace.Wavelength = this.Wavelength;
			destTrace.Zoomed = this.Zoomed;
			//New Vars
			destTrace.FilenameConstructIdx = this.FilenameConstructIdx;
			destTrace.TestMode = TestMode;
			destTrace.FPGroupIdx = this.FPGroupIdx;
			destTrace.ETGroupIdx = this.ETGroupIdx;
			destTrace.PTGroupIdx = this.PTGroupIdx;
			destTrace.LaunchCableType = this.LaunchCableType;
			destTrace.ReceiveCableType = this.ReceiveCableType;
			destTrace.VZoomFactor = this.VZoomFactor;
			destTrace.HZoomFactor = this.HZoomFactor;
			destTrace.PassLinkFilterIndex = this.PassLinkFilterIndex;
			destTrace.PassEventFilterIndex = this.PassEventFilterIndex;
			destTrace.PassLossThreshold = this.PassLossThreshold;
			destTrace.PassLossThresholdNonRefl = this.PassLossThresholdNonRefl;
			destTrace.PassReflThreshold = this.PassReflThreshold;
			destTrace.PassLinkLossThreshold = this.PassLinkLossThreshold;
			destTrace.PassLinkORLThreshold = this.PassLinkORLThreshold;
			destTrace.MarginalLinkFilterIndex = this.MarginalLinkFilterIndex;
			destTrace.MarginalEventFilterIndex = this.MarginalEventFilterIndex;
			destTrace.MarginalLinkLossThreshold = this.MarginalLinkLossThreshold;
			destTrace.MarginalLinkORLThreshold = this.MarginalLinkORLThreshold;
			destTrace.MarginalLossThreshold = this.MarginalLossThreshold;
			destTrace.MarginalLossThresholdNonRefl = this.MarginalLossThresholdNonRefl;
			destTrace.MarginalReflThreshold = this.MarginalReflThreshold;
			this.ReceiveCableLength.CopyTo(destTrace.ReceiveCableLength);
			this.TR.CopyTo(destTrace.TR);
			this.UserSpecifiedOffset.CopyTo(destTrace.UserSpecifiedOffset);
			// Results direction is copied after the site names; Route and OTDRLocation use it to
			// choose between the two sites.
			destTrace.ResultsDirectionIdx = this.ResultsDirectionIdx;
			destTrace.Operator2 = this.Operator2;
			destTrace.CompanyName = this.CompanyName;
		}

		/// <summary>
		/// internal for historical traces
		/// </summary>
		private void InitializeThresholdDefaults()
		{
			// Called from the TestPort setter after the new fiber type is stored. Each assignment
			// goes through its validating setter, so every default must lie in that property's
			// range.
			PassLinkLossThreshold = 0f;
			PassLinkORLThreshold = 25f;
			PassLossThreshold = 0.75f;
            PassLossThresholdNonRefl = 0.3f;
			// Single mode uses -35 dB, inside its -65 to -20 range; any other type uses -22 dB,
			// inside its -45 to -15 range.
			PassReflThreshold = FiberType == FiberTypes.Singlemode ? -35f : -22f;
            MarginalLinkLossThreshold = 0f;
            MarginalLinkORLThreshold = 0f;
            MarginalLossThreshold = 0f;
            MarginalReflThreshold = FiberType == FiberTypes.Singlemode ? -5f : -5f;
		}

        private void moRange_Dirty(object sender, EventArgs e)
        {
            // Each child handler marks the trace only when the child really reports dirty, so a
            // notification that a child became clean leaves the trace alone.
            if (this.moRange.IsDirty)
            {
                this.IsDirty = true;
            }
        }

		private void moCursors_Dirty(object sender, EventArgs e)
		{
			// Cursor movement is ignored while the static IgnoreDirtyCursors flag is set, in step
			// with the Zoomed setter.
			if (!mbIgnoreCursors && this.Cursors.IsDirty)
			{
				this.IsDirty = true;
			}
		}

		private void moEvents_Dirty(object sender, EventArgs e)
		{
			if (this.moEvents.IsDirty)
			{
				this.IsDirty = true;
			}
		}

		private void moPWSections_Dirty(object sender, EventArgs e)
		{
			if (this.moPWSections.IsDirty)
			{
				this.IsDirty = true;
			}
		}

        private void moAcquisitionOffset_Dirty(object sender, EventArgs e)
        {
            if (this.moAcquisitionOffset.IsDirty)
            {
                this.IsDirty = true;
            }
        }

        private void moFrontPanelOffset_Dirty(object sender, EventArgs e)
        {
            if (this.moFrontPanelOffset.IsDirty)
            {
                this.IsDirty = true;
            }
        }

        private void moUserOffset_Dirty(object sender, EventArgs e)
        {
            if (this.moUserOffset.IsDirty)
            {
                this.IsDirty = true;
            }
        }

		private void moEvents_Changed(object sender, EventArgs e)
		{
            int nLinkLoss = 0;
            int nLinkORL = 0;

            // Calls the AutoEvents link loss and ORL calculation for this trace, then RollupLosses
            // fills in derived levels and coefficients, and only then does EvaluateThresholds rate
            // events. The order matters because the ratings read the values the rollup writes.
            global::Jalvinor.CF.OTDR.Logic.AutoEvents.CalcLinkLossAndORL(this, out nLinkLoss, out nLinkORL);
			RollupLosses();
			EvaluateThresholds();
		}

        public override bool IsDirty
        {
            get
            {
                return base.IsDirty;
            }
            set
            {
                //IsDirty == false, clear the child objects as well
                if (value == false)
                {
                    this.moAcquisitionOffset.IsDirty = false;
                    this.moCursors.IsDirty = false;
                    this.moEvents.IsDirty = false;
                    this.moFrontPanelOffset.IsDirty = false;
                    this.moPWSections.IsDirty = false;
                    this.moRange.IsDirty = false;
                    this.moUserOffset.IsDirty = false;
                }

                // The base flag is set last, after the children are cleared, so anything watching
                // the base flag sees the children already clean.
                base.IsDirty = value;
            }
        }

		#endregion

	}
}
