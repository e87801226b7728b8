using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
	public class CTrace : IsDirtyObject, IInstrumentData
	{
		public CTrace()
		{
			moRange = new TraceSpan(this, 8000000); // Instrument range upon aquisition, may not equal fiber length
			moAcquisitionOffset = new TraceDistance(this);
			moFrontPanelOffset = new TraceSpan(this);
			moUserOffset = new TraceSpan(this);
			mReceiveCableLength = new TraceSpan(this);
			mUserSpecifiedOffset = new TraceDistance(this);
			mLinkLossMark1 = new TraceDistance(this);
			mLinkLossMark2 = new TraceDistance(this);
			mLinkORLMark1 = new TraceDistance(this);
			mLinkORLMark2 = new TraceDistance(this);

			if (Cursors.Count == 0)
			{
				CCursor oCursor = new CCursor(this, 0);
				oCursor.Text = "A";
				moCursors.Add(oCursor);
				oCursor = new CCursor(this, 0);
				oCursor.Text = "B";
				moCursors.Add(oCursor);
				moCursors.ActiveCursorIndex = 0;
			}
			AddEventHandlers();
		}
		
		public const string DataPtArrayProperty = "DataPointArray";

		//Constants
		public const string LinkStartComment = "Link Start";
		public const string LinkEndComment = "Link End";
		Dictionary<string, object> mProprietaryStreamInfo = new Dictionary<string, object>();
		CCursors moCursors = new CCursors();
		string msFilename = String.Empty;													// fully qualified filename
		
		string msEndTwoSite = "";															//X _END_TWO_LOCATION= Free-form 20-byte string containing far end location information.
		string msEndOneSite = "";															//X _END_ONE_LOCATION= Free-form 20-byte string containing near end location information.
		string msJobSite = "";																//X JOB_SITE_NUMBER = Free-form 20-byte string containing job site information.
		string msCableID = "";																//X FIBER_CABLE_NUMBER= Free-form 20-byte string dontaining cable identification data.
        string msCableType = "";															//X _FIBER_TYPE_NAME= Free-form 15-byte string.
        string msComment = "";																//X COMMENTS = Free-form 65-byte string for general comments.
        string msCurrentDataFlag = "BC";													//X _CURRENT_DATA_FLAG= 2-character string. May be set to one of 3 values:"BC","RC", and"OT".
		string msMainFrameID = string.Empty;												//X OTDR_MAINFRAME_ID= 16-byte string.
        string msMainFrameSN = string.Empty;												//X OTDR_MAINFRAME_SN= 16-byte string.
        string msModuleID = string.Empty;													//X OTDR_MODULE_ID= 16-byte string.
        string msModuleSN = string.Empty;													//X OTDR_MODULE_SN= 16-byte string.
		string msOther = string.Empty;														//X OTHER= Free-form 31-byte string for general information / comments.
		string msOperator = string.Empty;													//X OPERATOR= 22-byte free-form string containing name of operator.
		string msOperator2 = string.Empty;													//X OPERATOR= 22-byte free-form string containing name of operator.
		string msSoftwareRev = string.Empty;												//X _OTDR_SW_VERSION= 5-byte string with software version in use when data was collected.
		string msSupplierName = "Jalvinor";													//X SUPPLIER= Free-form 9-byte string with OTDR manufacturer's name.
		string msCompanyName = string.Empty;												//X COMPANY= 22-byte string containing organization performing the OTDR measurement.
																					

		DateTime mtTimeStamp = DateTime.Now;												//X YEAR, MONTH, DAY, HOUR, MINUTE, SECOND and .01 SEC= Fields representing date and time of capture.
			
		uint munFiberNumber = 1;															//X FIBER_INDEX= 4-byte unsigned integer representing sequential fiber index number.
		
		short msnWavelength = 850;															//X LAMBDA (sub 2)= Data point wavelength (in nm).		
		short msnActualWavelength = 0;														//X PRI_EXP1_LD_CENTER_LAMBDA= Represents the actual wavelength of the laser used to acquire PWDataBlock
		TRBox mTRBox = new TRBox();															//X CF_TR_ELEMENTS= Data structure TR_ELEMENTS (TE) that holds R-Low and R-High for element 1(TE_ONE).
		
		TestCableTypes mLaunchCableType = Logic.TestCableTypes.None;						// Launch fiber mode (see EYAAccess.h CBX)
		TestCableTypes mReceiveCableType = Logic.TestCableTypes.None;						// Receive fiber mode (see EYAAccess.h CBX)
		
		TraceSpan mUserSpecifiedOffset;														// ManualDistanceOffset
		TraceSpan moUserOffset;																// FRONT_PANEL_OFFSET, Physical fiber space between launch cable and start of fiber				
		TraceSpan mReceiveCableLength;														// RECEIVE_CABLE_LENGTH
		TraceSpan moFrontPanelOffset;														// FRONT_PANEL_OFFSET, Switch off one at a time.

		TraceSpan moRange;																	// NOMINAL_FXD_RANGE e.g. 2km, 20km, 180km, Instrument range upon aquisition, may not equal fiber length
		TraceDistance moAcquisitionOffset;													//?Acqusition Offset (!!??) = distance offset used in LightTools when computing dist

		CPWSections moPWSections = new CPWSections();										//X MEAS_PARAM_DEFINITION = (d_d)*
		LossMethods meLossMethod = LossMethods.TwoPoint;									//X USER_DEFINITIONS= Data structure 12 unsigned 16-bit character storing user customization information.
		int mnAverages;																		//X NUM_AVERAGES= Number of test cycles (sweeps) averaged to produce an OTDR trace.
		short msnLoss;																		//X GLOBAL_LINK_LOSS=Optical test set (OTS) reference, LSA'd one point mark 2, e.g, 2-Point  loss. Reported in 1/1000 dB increment.
		short msnAttenuation;																//X TOTAL_ATTENUATION= Attenuatiion--slope of the OTCurve (dB/km)
		float mfPassLinkLossThreshold;
		float mfMarginalLinkLossThreshold;
		float mfPassLinkORLThreshold = 65F;
		float mfMarginalLinkORLThreshold;
		int mnIOR = 149896;																	//X REFR_INDEX a Index of refraction used to perfrom distance calcs using transit time. (Ratio of true speed to light 299,796,000 m/s to refraction index). Also used in Total link OTDR(TLOTDR) attenuation measurements.
		short msnBackscatterCoef = 830;														//X BACKSCATTER_COEFF a	Used TLOTDR attenuation calcs. OTCurve to be on linear slope for 2-point loss computation. Loss endpoint may not start on first point. Lambda-dependant s/b approx 9x negative of IORref.
		
		ushort musnPowerOffsetFirstPoint;													//X W_LVL_REF_FPT1 Offset (in 1/1000 dB units) from waveform level reference.
		ushort[] mausnDataPoints = new ushort[0];											//	Round array of integer values representing the y-axis of the OTDR trace. Minimum length of aray =2. Incremental y-axis value is defined in the W_LVL_SF= field.
		ushort musnNoiseFloorLevel = 0;														//X MEAS_NOISE_FLOOR Noise floor OTDR level maintained by hardware.
		short msnNoiseFloorScaleFactor;														//X MEAS_NOISE_FLOOR_SF Noise Floor Scale Factor
																									
		DistanceUnitTypes meDistanceUnits = DistanceUnitTypes.English;						// DISPLAY_FT_KFT_FLAG;		1=Feet, 0=Meters
		float mfLossThreshold = 0.2F;														// -
		float mfEndThreshold = 6F;															// -
		float mfReflThreshold = -65F;														// -
		// These two values are used together to set default values only.
		FiberTypes meFiberType = FiberTypes.Singlemode;
		
		float mfPassLossThreshold = 0.75F;
		float mfPassLossThresholdNonRefl = 0.3F;
		float mfPassReflThreshold = -45F;
		float mfMarginalLossThreshold;
		float mfMarginalLossThresholdNonRefl;
		float mfMarginalReflThreshold = -5F;
		
		EventThresholdState mLinkLossThreshState = EventThresholdState.NotApplicable;
		EventThresholdState mLinkORLThreshState = EventThresholdState.NotApplicable;
		int mPassLinkFilterIdx = 0;
		int mPassEventFilterIdx = 0;
		int mMarginalLinkFilterIdx = 0;
		int mMarginalEventFilterIdx = 0;

		//Stuff not in IOR of F Series Product SW
		short msnHZoomFactor = 1;															// Sugar-coating to store scrollabr window "Zoom" in OTDR. Default to 100%
		short msnVZoomFactor = 1;															// Sugar-coating to store scrollabr window "Zoom" in OTDR. Default to 100%
		bool mbZoomed;

		int mnStartPoint;                                                                   // Note this defines the point, on the OTDR curve, where all loss calcs from did begin.
		int mnStartLoss;
		int mnLinkLoss;																		// LinkLoss is the difference between Mark2 and Mark1 in loss
		TraceDistance mLinkLossMark1;														// In LinkLoss Mode, this is in the same position as Event1
		TraceDistance mLinkLossMark2;														// In LinkLoss Mode, this is in the same position as Event2
		ushort musnLinkORL;																	// Link ORL is the average ORL in the link region (between the link marks)
		TraceDistance mLinkORLMark1;														// In LinkLoss Mode, this is in the same position as Event1
		TraceDistance mLinkORLMark2;														// In LinkLoss Mode, this is in the same position as Event2

		CEvents moEvents = new CEvents();													//X Number of events:
		ArrayList malLines = new ArrayList();

		static bool mbIgnoreCursors;

		public static bool IgnoreDirtyCursors
		{
			get { return mbIgnoreCursors; }
			set
			{
				if (mbIgnoreCursors != value)
				{
					mbIgnoreCursors = value;
				}
			}
		}

		public override bool IsDirty
		{
			get { return base.IsDirty; }
			set
			{
				if (!value)
				{
					moAcquisitionOffset.IsDirty = false;
					moCursors.IsDirty = false;
					moEvents.IsDirty = false;
					moFrontPanelOffset.IsDirty = false;
					moPWSections.IsDirty = false;
					moRange.IsDirty = false;
					moUserOffset.IsDirty = false;
				}
				base.IsDirty = value;
			}
		}

		public CCursors Cursors
		{
			get { return moCursors; }
		}

		public TraceSpan FrontPanelOffset
		{
			get { return moFrontPanelOffset; }
		}

		bool mAnalyzing = false;
		public bool Analyzing
		{
			get { return this.mAnalyzing; }
			set { this.mAnalyzing = value; }
		}

		bool mTesting = false;
		public bool Testing
		{
			get { return this.mTesting; }
			set { this.mTesting = value; }
		}
		
		public bool WasLiveTest
		{
			get { return this.mTestMode == TestModes.Live; }
		}

		public bool WasTestStopped
		{
			get { return this.TestStatus == TestStatusTypes.Stopped; }
		}

		private TestStatusTypes mTestStatus = TestStatusTypes.Completed;
		public TestStatusTypes TestStatus
		{
			get { return this.mTestStatus; }
			set { this.mTestStatus = value; }
		}

		/// <summary>
		/// Read/Write
		/// If this is a Live trace, then this property is only used to 
		/// keep track of the source of a backed up Live trace
		/// </summary>
		private TestModes mTestMode = TestModes.None;
		public TestModes TestMode
		{
			get { return this.mTestMode; }
			set { this.mTestMode = value; }
		}


		public FiberTypes FiberType
		{
			get { return this.meFiberType; }
			set
			{
				if (value != this.meFiberType)
				{
					this.meFiberType = value;
					IsDirty = true;
					InitializeThresholdDefaults();
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// Used to simplify determination of Link Loss event state
		/// </summary>
		public EventThresholdState LinkLossThresholdState
		{
			get
			{
				return this.mLinkLossThreshState;
			}
			set { this.mLinkLossThreshState = value; }
		}

		/// <summary>
		/// Read/Write
		/// Used to simplify determination of Link ORL event state
		/// </summary>
		public EventThresholdState LinkORLThresholdState
		{
			get { return this.mLinkORLThreshState; }
			set { this.mLinkORLThreshState = value; }
		}

		public bool IsLinkLossPass
		{
			get { return LinkLossThresholdState == EventThresholdState.Pass; }
		}

		public bool IsLinkLossMarginal
		{
			get { return LinkLossThresholdState == EventThresholdState.Marginal; }
		}

		public bool IsLinkLossFail
		{
			get { return LinkLossThresholdState == EventThresholdState.Fail; }
		}

		public bool IsLinkORLPass
		{
			get { return LinkORLThresholdState == EventThresholdState.Pass; }
		}

		public bool IsLinkORLMarginal
		{
			get { return LinkORLThresholdState == EventThresholdState.Marginal; }
		}

		public bool IsLinkORLFail
		{
			get { return LinkORLThresholdState == EventThresholdState.Fail; }
		}

		/// <summary>
		/// ReadOnly
		/// Used to simplify determination of OVERALL test results. 
		/// </summary>
		public bool IsTracePass
		{
			get
			{
				bool bPass = true;
				
				if (this.UsePassLinkThreshold)
				{
					bPass = bPass && this.IsLinkLossPass && this.IsLinkORLPass;
				}

				if (this.UsePassEventThreshold)
				{
					foreach (CEvent item in this.Events)
					{
						bPass = bPass && ((item.IsLossApplicable) ? item.IsLossPass : true) && ((item.IsReflApplicable) ? item.IsReflPass : true);
					}
				}

				return bPass;
			}
		}

		/// <summary>
		/// ReadOnly
		/// Used to simplify determination of OVERALL test results. 
		/// </summary>
		public bool IsTraceFail
		{
			get
			{
				return !IsTracePass;
			}
		}


		int mFilenameConstructIdx = 0;
		public int FilenameConstructIdx
		{
			get { return this.mFilenameConstructIdx; }
			set { this.mFilenameConstructIdx = CheckForDirt(this.mFilenameConstructIdx, value); }
		}


		/// <summary>
		/// Read/Write
		/// CTrace Filename (this value may not correlate directly to the
		/// _FILENAME_ data field in the Datablock. 
		/// </summary>
		public string Filename
		{
			get	{ return msFilename;}
			set
			{
				if(value != msFilename)
				{
					msFilename = value; 
					mbOpenedExternally = false;
					IsDirty = true;
				}
			}
		}

		public string NearSite
		{
			get { return this.EndOneSite; }
			set { this.EndOneSite = value; }
		}

		public string FarSite
		{
			get { return this.EndTwoSite; }
			set { this.EndTwoSite = value; }
		}

		/// <summary>
		/// Read/Write
		/// End One is the other end of the fiber from End Two
		/// e.g. Test is being performed from End One so the units at the 
		/// end under test are at End Two
		/// </summary>
		public string EndOneSite
		{
			get { return this.msEndOneSite; }
			set
			{
				if (value != this.msEndOneSite)
				{
					this.msEndOneSite = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// End One is the other end of the fiber from End Two
		/// e.g. Test is being performed from End Two so the units at the 
		/// end under test are at End One
		/// </summary>
		public string EndTwoSite
		{
			get { return this.msEndTwoSite; }
			set
			{
				if (value != this.msEndTwoSite)
				{
					this.msEndTwoSite = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// JobSite is the job site.
		/// </summary>
		public string JobSite
		{
			get { return this.msJobSite; }
			set
			{
				if (value != this.msJobSite)
				{
					this.msJobSite = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// "CableId" is an alphanumeric string identifying the test file's fiber.  The maximum 
		/// supported length is 20 characters.  Trailing blanks are not preserved.
		/// </summary>
		public string CableID
		{
			get { return this.msCableID; } 
			set
			{
				if (value != this.msCableID)
				{
					this.msCableID = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// "CableType" is an alphanumeric string identifying the type of fiber under test.  The maximum 
		/// supported length is 15 characters.  Trailing blanks are not preserved.  This information is used to confirm
		/// the Index Of Refraction (IOR) when performing the distance calculations  (IOR is still settable).
		/// </summary>
		public string CableType
		{
			get { return this.msCableType; }
			set
			{
				if (value != this.msCableType)
				{
					this.msCableType = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// Possbily a bigger "JobSite"
		/// </summary>
		public string Comment
		{
			get { return this.msComment; }
			set
			{
				if (value != this.msComment)
				{
					this.msComment = value;
					IsDirty = true;
				}
			}
		}


		/// <summary>
		/// Read/Write
		/// A 2-character field that defaults to the "RC" string, which stands tor "Return Curve."  BC=Back Curve or OT=Other.
		/// </summary>
		public string CurrentDataFlag
		{
			get { return this.msCurrentDataFlag; }
			set
			{
				switch(value)
				{
					case "BC":
					case "RC":
					case "OT":
						if (value != this.msCurrentDataFlag)
						{
							this.msCurrentDataFlag = value;
							IsDirty = true;
						}
						break;
					default:
						throw new ArgumentException(@"CurrentDataFlag must be ""BC"", ""RC"" or ""OT"".", "CurrentDataFlag");
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// Self-Explanatory
		/// </summary>
		public string MainFrameID
		{
			get { return this.msMainFrameID; }
			set
			{
				if (value != this.msMainFrameID)
				{
					this.msMainFrameID = value;
					IsDirty = true;
				}
			}
		}
		
		/// <summary>
		/// Read/Write
		/// Self-Explanatory
		/// </summary>
		public string MainFrameSN
		{
			get { return this.msMainFrameSN; }
			set
			{
				if (value != this.msMainFrameSN)
				{
					this.msMainFrameSN = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// Self-Explanatory
		/// </summary>
		public string ModuleID
		{
			get { return this.msModuleID; }
			set
			{
				if (value != this.msModuleID)
				{
					this.msModuleID = value;
					IsDirty = true;
				}
			}
		}
		/// <summary>
		/// Read/Write
		/// Self-Explanatory
		/// </summary>
		public string ModuleSN
		{
			get { return this.msModuleSN; }
			set
			{
				if (value != this.msModuleSN)
				{
					this.msModuleSN = value;
					IsDirty = true;
				}
			}
		}
				
		/// <summary>
		/// Read/Write
		/// "Other" is a standard "comments" field.  This field must be blank filled and is limited to 31 bytes
		/// because of the limitations of the IOR data format we used.
		/// </summary>
		public string Other
		{
			get { return this.msOther; }
			set
			{
				if (value != this.msOther)
				{
					this.msOther = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Read/Write
		/// "Operator" is a string identifying the employee who performed this measurement.  This field must 
		/// be blank filled and is limited to 22 bytes.
		/// </summary>
		public string Operator
		{
			get { return this.msOperator; }
			set
			{
				if (value != this.msOperator)
				{
					this.msOperator = value;
					IsDirty = true;
				}
			}
		}

		public string Operator2
		{
			get { return this.msOperator2; }
			set
			{
				if (value != this.msOperator2)
				{
					this.msOperator2 = value;
					IsDirty = true;
				}
			}
		}

		public string SoftwareRev
		{
			get { return this.msSoftwareRev; }
			set
			{
				if (value != this.msSoftwareRev)
				{
					this.msSoftwareRev = value;
					IsDirty = true;
				}
			}
		}

		public string SupplierName
		{
			get { return this.msSupplierName; }
			set
			{
				if (value != this.msSupplierName)
				{
					this.msSupplierName = value;
					IsDirty = true;
				}
			}
		}
		
		public string CompanyName
		{
			get { return this.msCompanyName; }
			set { this.msCompanyName = CheckForDirt(this.msCompanyName, value); }
		}

		int mnResultsDirectionIdx;
		public int ResultsDirectionIdx
		{
			get { return this.mnResultsDirectionIdx; }
			set { this.mnResultsDirectionIdx = CheckForDirt(this.mnResultsDirectionIdx, value); }
		}

		public string OTDRLocation
		{
			get 
			{
				if (this.ResultsDirectionIdx == 0)
				{
					return this.EndOneSite;
				}
				else
				{
					return this.EndTwoSite;
				}			
			}
		}

		bool mbOpenedExternally = false;
		public virtual bool OpenedExternally
		{
			get	{ return this.mbOpenedExternally; }
			set { this.mbOpenedExternally = value; }
		}
		

		/// <summary>
		/// Read/Write
		/// Not sure what this is used for
		/// </summary>
		short msnLastChangedBy = 0;
		public short LastChangedBy
		{
			get { return this.msnLastChangedBy; }
			set { this.msnLastChangedBy = value; }
		}
				
		/// <summary>
		/// Read/Write
		/// The date and time at which this trace (TestWaveform / block) was created/taken
		/// </summary>
		public DateTime TimeStamp
		{
			get { return this.mtTimeStamp; }
			set
			{
				if (value != this.mtTimeStamp)
				{
					this.mtTimeStamp = value;
					IsDirty = true;
				}
			}
		}

		
		GainTestType moGainType = GainTestType.Manual;
		public GainTestType GainType
		{
			get { return this.moGainType; }
			set	{ this.moGainType = value; }
		}
		
		int mFPGroupIdx;
		public int FPGroupIdx
		{
			get { return this.mFPGroupIdx; }
			set { this.mFPGroupIdx = value; }
		}

		int mETGroupIdx;
		public int ETGroupIdx
		{
			get { return this.mETGroupIdx; }
			set { this.mETGroupIdx = value; }
		}

		int mPTGroupIdx;
		public int PTGroupIdx
		{
			get { return this.mPTGroupIdx; }
			set { this.mPTGroupIdx = value; }
		}
			
		/// <summary>
		/// Read/Write
		/// FiberID is the fiber under test that was running through the ODTR at the time this waveform/datablock was taken
		/// </summary>
		public uint FiberNumber
		{
			get { return munFiberNumber; }
			set
			{
				if (value < 1)
				{
					throw new ArgumentException("Fiber number must be greater than zero.");
				}

				if (value != munFiberNumber)
				{
					munFiberNumber = value;
					IsDirty = true;
				}
			}
		}

		int mnFiberID;
		public int FiberID
		{
			get { return this.mnFiberID; }
			set { this.mnFiberID = value; }
		}

		

		/// <summary>
		/// Read/Write
		/// Wavelength is a waveform specific hardware property (it is quite possible that more than one waveform taken 
		/// at separate times may not have the same wavelength)
		/// </summary>
		public short Wavelength
		{
			get	{ return this.msnWavelength; }
			set
			{
				if(value != this.msnWavelength)
				{
					this.msnWavelength = value; 
					IsDirty = true;
				}
			}
		}

		public short ActualWavelength
		{
			get { return this.msnActualWavelength; }
			set
			{
				if (value != this.msnActualWavelength)
				{
					this.msnActualWavelength = value;
					IsDirty = true;
				}
			}
		}

		public bool LaunchCable
		{
			get { return (this.mLaunchCableType != TestCableTypes.None); }
		}

		public bool ReceiveCable
		{
			get { return (this.mReceiveCableType != TestCableTypes.None); }
		}
		
		/// <summary>
		/// Read/Write
		/// A LaunchCableType of "NONE" is a valid value
		/// </summary>
		public TestCableTypes LaunchCableType
		{
			get { return this.mLaunchCableType; }
			set { this.mLaunchCableType = CheckForDirt(this.mLaunchCableType, value); }
		}

		/// <summary>
		/// Read/Write
		/// A ReceiveCableType of "NONE" is not a valid value
		/// </summary>
		public TestCableTypes ReceiveCableType
		{
			get { return this.mReceiveCableType; }
			set { this.mReceiveCableType = CheckForDirt(this.mReceiveCableType, value); }
		}

		public bool IsTRType
		{
			get { return ((this.mReceiveCableType == TestCableTypes.TRType1) || (this.mReceiveCableType == TestCableTypes.TRType2)); }
		}
		

		public TraceSpan UserOffset
		{
			get { return moUserOffset; }
		}
		
		public TraceSpan UserSpecifiedOffset
		{
			get { return this.mUserSpecifiedOffset; }
		}
		
		public TraceSpan ReceiveCableLength
		{
			get { return this.mReceiveCableLength; }
		}

		public TRBox TR
		{
			get { return this.mTRBox; }
			set { this.mTRBox = value; }
		}
		
		public TraceSpan Range
		{
			get { return this.moRange; }
		}

		public TraceDistance AcquisitionOffset
		{
			get { return this.moAcquisitionOffset; }
		}

		#region PulseWidth
		/// <summary>
		/// Read/Write
		/// NOTE: Using this property will cause an exception to be thrown if the 
		/// CTrace object contains more than one PWSection. It's expected that this property
		/// will not be used once we move to multi-width applications.
		/// </summary>
		public CPWSections PWSections
		{
			get { return this.moPWSections; }
		}

		public int PulseWidth
		{
			get
			{
				if (this.PWSections.Count == 1)
				{
					CPWSection pwSection = this.PWSections[0];
					return pwSection.PulseWidth;
				}
				else
				{
					throw new ApplicationException("There is more than one PulseWidth Section. Use PWSections to access PulseWidth information.");
				}
			}
			set
			{
				if (this.PWSections.Count == 1)
				{
					CPWSection pwSection = this.PWSections[0];
					pwSection.PulseWidth = (short)value;
					IsDirty = true;
				}
				else
				{
					throw new ApplicationException("There is more than one PulseWidth Section. Use PWSections to access PulseWidth information.");
				}
			}
		}

		#endregion PulseWidth

		public LossMethods LossMethod
		{
			get { return this.meLossMethod; }
			set
			{
				if (value != this.meLossMethod)
				{
					this.meLossMethod = value;
					IsDirty = true;
				}
			}
		}

		public int NumberOfAverages
		{
			get { return this.mnAverages; }
			set
			{
				if (value != this.mnAverages)
				{
					this.mnAverages = value;
					IsDirty = true;
				}
			}
		}

		public float Loss
		{
			get { return Convert.ToSingle(this.msnLoss) / 1000; }
			set
			{
				short orig = this.msnLoss;
				this.msnLoss = Convert.ToInt16(value * 1000);
				if (orig != this.msnLoss) IsDirty = true;
			}
		}

		public float Attenuation
		{
			get { return this.msnAttenuation / 1000F; }
			set
			{
				short orig = this.msnAttenuation;
				this.msnAttenuation = (short)(value * 1000);
				if (orig != this.msnAttenuation) IsDirty = true;
			}
		}

		public float IOR
		{
			get { return Convert.ToSingle(this.mnIOR) / 100000F; }
			set
			{
				if (value < 1F || value > 2F)
				{
					throw new ArgumentException("IOR Must be > 1.0 and < 2.0");
				}

				int orig = this.mnIOR;
				this.mnIOR = Convert.ToInt32(value * 100000F);
				if (orig != this.mnIOR) IsDirty = true;
			}
		}
		
		public float IORRatio
		{
			get { return OTDRConstants.DEFAULT_IOR / this.IOR; }
		}

		public float BackscatterCoef
		{
			get { return -Math.Abs(Convert.ToSingle(this.msnBackscatterCoef) / 10); }
			set
			{
				if ((Math.Abs(value) > 100) || ((Math.Abs(value)) < 30))
				{
					throw new ArgumentException("Backscatter Coefficient must be between -30 dB and -100 dB");
				}
				
				short orig = this.msnBackscatterCoef;
				this.msnBackscatterCoef = Convert.ToInt16(Math.Abs(value) * 10);
				if (orig != this.msnBackscatterCoef) IsDirty = true;
			}
		}


		//Not exposed at this time
		public ushort NoiseFloorLevel
		{
			get { return this.musnNoiseFloorLevel; }
			set
			{
				if (value != this.musnNoiseFloorLevel)
				{
					this.musnNoiseFloorLevel = value;
					IsDirty = true;
				}
			}
		}
		
		//Not exposed at this time
		public short NoiseFloorScaleFactor
		{
			get { return this.msnNoiseFloorScaleFactor; }
			set
			{
				if(value != this.msnNoiseFloorScaleFactor)
				{
					this.IsDirty = true;
					this.msnNoiseFloorScaleFactor = value;
				}
			}
		}

		public ushort PowerOffsetFirstPoint
		{
			get { return this.musnPowerOffsetFirstPoint; }
			set
			{
				if (value != this.musnPowerOffsetFirstPoint)
				{
					this.musnPowerOffsetFirstPoint = value;
					IsDirty = true;
				}
			}
		}

		public int DataPointCount
		{
			get { return this.mausnDataPoints.Length; }
			set 
			{ 
				this.mausnDataPoints = new ushort[value];
				this.IsDirty = true;
			}
		}
		
		
		/// <summary>
		/// Gets a reference to the raw data point array. Changes made 
		/// to the referenced array will not cause the IsDirty flag to be set.
		/// </summary>
		/// <returns>The raw data point array</returns>
		public ushort[] GetDataPointArray()
		{
			return this.mausnDataPoints;
		}

		/// <summary>
		/// Acquisition of the data point array performed separately to maximize
		/// performance.
		/// </summary>
		/// <param name="buffer"></param>
		public void SetDataPointArray(ushort[] buffer)
		{
			this.mausnDataPoints = buffer;
			OnPropertyChanged(this, new PropertyChangedEventArgs(CTrace.DataPtArrayProperty));
		}
		
		public TraceSpan LinkLength
		{
			get 
			{
				TraceSpan origLength = this.LinkLossMark2 - this.LinkLossMark1;

				return origLength; 
			}
		} 

		#region Distance Units

		/// <summary>
		/// Read/Write
		/// Determines the distance units for most public distance properties (units include FEET, KILO-FEET, METERS, 
		/// KILOMETERS, or UNKNOWN). Note that it is not recommended to access distance properties using the standard
		/// TraceSpan or TraceDistance "RawDistance" value, but the the use of RawFeet, RawMeters, or RawMillimeters.
		/// </summary>
		public DistanceUnitTypes DistanceUnits
		{
			get { return this.meDistanceUnits; }
			set
			{
				if (value != this.meDistanceUnits)
				{
					this.meDistanceUnits = value;
					this.IsDirty = true;
					this.TR.DistanceUnits = value;
					this.OnDistanceUnitsChanged(this, new EventArgs());
				}
			}
		}

		public event EventHandler DistanceUnitsChanged;
		protected virtual void OnDistanceUnitsChanged(object sender, EventArgs e)
		{
			if (this.DistanceUnitsChanged != null)
			{
				this.DistanceUnitsChanged(sender, e);
			}
		}

		#endregion Distance Units

		#region Event Markers & Threshold Settings

		/// <summary>
		/// Read/Write
		/// FiberLossThresh = "Loss" threshold velocity value.  Used by findev and other functions as
		/// threshhold value used to evaluate of two adjacent points' value is significant enough to
		/// constitute an event.  Default is th 10 mB threshold value (about 2 lsb)
		/// </summary>
		public float LossThreshold
		{
			get { return this.mfLossThreshold; }
			set
			{
				// Though we could have differing min/max values for SM vs MM, we'll
				// fail this test here and in this case ignore the differences based
				// on the assumption that this test is supplemental, and the actual
				// API checks will cause an exception anyway for MM values.
				this.CheckValidThresholds(value, 0.009F, 2F,
							ThresholdTypes.LossThresh);

				this.mfLossThreshold = CheckForDirt(this.mfLossThreshold, value);
			}
		}

		/// <summary>
		/// Read/Write
		/// Used for determining when automatic event analysis algorithms deem it appropriate to place
		/// an event (marker) at a particular location, based on expected deviation of the OTDR curve 
		/// above predicted setting for a given fiber length. Threshold settings for end-of-fiber are expected 
		/// to be lower than reflecance or loss settings. The larger the value, the fewer events that 
		/// will be placed in the vicinity of the end-of-fiber. NOTE: Automatic event analysis algorithms 
		/// can only process events with a loss value that is < or = 3.0 dB.
		/// 
		/// Default = 6.0db
		/// Minimum = 1.0db
		/// </summary>
		public float EndThreshold
		{
			get { return this.mfEndThreshold; }
			set
			{
				this.CheckValidThresholds(value, 1F, 25F,
							ThresholdTypes.EndThresh);

				this.mfEndThreshold = CheckForDirt(this.mfEndThreshold, value);
			}
		}

		/// <summary>
		/// Read/Write
		/// Used for determining when automatic event analysis algoriths dem it appropriate to place an 
		/// event (marker) at a particular location, based on expected deviation of the OTDR curve 
		/// above predicted settting for a given fiber length. Threshold settings for end-of-fiber are 
		/// expected to be lower than reflectance or loss settings. The larger the value, the fewer
		/// events that will be placed in the vicinity of the end-of-fier.
		/// 
		/// SM Threshold: 0xFFF1 = 65 / -65 db
		/// MM Threshold: 0xFFF1 = 45 / -45 db
		/// </summary>
		public float ReflThreshold
		{
			get { return this.mfReflThreshold; }
			set
			{
				this.CheckValidThresholds(value, -100F, -15F, 
					ThresholdTypes.ReflectanceThresh);

				this.mfReflThreshold = CheckForDirt(this.mfReflThreshold, value);
			}
		}

		public int PassLinkFilterIndex
		{
			get { return this.mPassLinkFilterIdx; }
			set { this.mPassLinkFilterIdx = CheckForDirt(this.mPassLinkFilterIdx, value); }
		}

		public int PassEventFilterIndex
		{
			get { return this.mPassEventFilterIdx; }
			set { this.mPassEventFilterIdx = CheckForDirt(this.mPassEventFilterIdx, value); }
		}

		public int MarginalLinkFilterIndex
		{
			get { return this.mMarginalLinkFilterIdx; }
			set { this.mMarginalLinkFilterIdx = CheckForDirt(this.mMarginalLinkFilterIdx, value); }
		}

		public int MarginalEventFilterIndex
		{
			get { return this.mMarginalEventFilterIdx; }
			set { this.mMarginalEventFilterIdx = CheckForDirt(this.mMarginalEventFilterIdx, value); }
		}

		public bool UsePassLinkThreshold
		{
			get { return (this.mPassLinkFilterIdx == (int)ThresholdFilter.Custom); }
			set { this.PassLinkFilterIndex = (value ? (int)ThresholdFilter.Custom : (int)ThresholdFilter.Default); }
		}

		public bool UsePassEventThreshold
		{
			get { return (this.mPassEventFilterIdx == (int)ThresholdFilter.Custom); }
			set { this.PassEventFilterIndex = (value ? (int)ThresholdFilter.Custom : (int)ThresholdFilter.Default); }
		}

		public bool UseMarginalLinkThreshold
		{
			get { return (this.mMarginalLinkFilterIdx == (int)ThresholdFilter.Custom); }
			set { this.MarginalLinkFilterIndex = (value ? (int)ThresholdFilter.Custom : (int)ThresholdFilter.Default); }
		}

		public bool UseMarginalEventThreshold
		{
			get { return (this.mMarginalEventFilterIdx == (int)ThresholdFilter.Custom); }
			set { this.MarginalEventFilterIndex = (value ? (int)ThresholdFilter.Custom : (int)ThresholdFilter.Default); }
		}
		
		public float PassLossThreshold
		{
			get { return this.mfPassLossThreshold; }
			set
			{
				this.CheckValidThresholds(value, 
					0.05F, 3F, ThresholdTypes.PassReflEventLoss);

				this.mfPassLossThreshold = CheckForDirt(this.mfPassLossThreshold, value);
			}
		}

		public float PassLossThresholdNonRefl
		{
			get { return this.mfPassLossThresholdNonRefl; }
			set
			{
				this.CheckValidThresholds(value,
					0.05F, 3F, ThresholdTypes.PassNonReflEventLoss);

				this.mfPassLossThresholdNonRefl = CheckForDirt(this.mfPassLossThresholdNonRefl, value);
			}
		}

		public float PassReflThreshold
		{
			get { return this.mfPassReflThreshold; }
			set
			{
				this.CheckValidThresholds(value,
					(this.FiberType == FiberTypes.Singlemode) ? -65F : -45F,	//Minimum 
					(this.FiberType == FiberTypes.Singlemode) ? -20F : -15F,	//Maximum 
					ThresholdTypes.PassReflEventLoss);

				this.mfPassReflThreshold = CheckForDirt(this.mfPassReflThreshold, value);
			}
		}

		public float PassLinkLossThreshold
		{
			get { return this.mfPassLinkLossThreshold; }
			set
			{
				this.CheckValidThresholds(value, 0F, 35F,
					ThresholdTypes.PassLinkLoss);

				this.mfPassLinkLossThreshold = CheckForDirt(this.mfPassLinkLossThreshold, value);
			}
		}

		public float PassLinkORLThreshold
		{
			get { return this.mfPassLinkORLThreshold; }
			set
			{
				//NOTE: Read Fi701 IOM. "Link ORL threshold should be 20 dB for dense WDM applications."
				
				this.CheckValidThresholds(value, 20F, 65F,
					ThresholdTypes.PassLinkORL);

				this.mfPassLinkORLThreshold = CheckForDirt(this.mfPassLinkORLThreshold, value);
			}
		}

		public float MarginalLossThreshold
		{
			get { return this.mfMarginalLossThreshold; }
			set
			{
				this.CheckValidThresholds(value, 0F, 1F,
					ThresholdTypes.MarginalReflEventLoss);

				this.mfMarginalLossThreshold = CheckForDirt(this.mfMarginalLossThreshold, value);
			}
		}

		public float MarginalLossThresholdNonRefl
		{
			get { return this.mfMarginalLossThresholdNonRefl; }
			set
			{
				this.CheckValidThresholds(value, 0F, 1F,
					ThresholdTypes.MarginalNonReflEventLoss);

				this.mfMarginalLossThresholdNonRefl = CheckForDirt(this.mfMarginalLossThresholdNonRefl, value);
			}
		}

		public float MarginalReflThreshold
		{
			get { return this.mfMarginalReflThreshold; }
			set
			{
				this.CheckValidThresholds(value,
					(this.FiberType == FiberTypes.Singlemode) ? -10F : -10F,	//Minimum 
					(this.FiberType == FiberTypes.Singlemode) ? 0F : 0F,	//Maximum 
					ThresholdTypes.MarginalEventRefl);

				this.mfMarginalReflThreshold = CheckForDirt(this.mfMarginalReflThreshold, value);
			}
		}

		public float MarginalLinkLossThreshold
		{
			get { return this.mfMarginalLinkLossThreshold; }
			set
			{
				this.CheckValidThresholds(value, 0F, 5F,
					ThresholdTypes.MarginalLinkLoss);

				this.mfMarginalLinkLossThreshold = CheckForDirt(this.mfMarginalLinkLossThreshold, value);
			}
		}

		public float MarginalLinkORLThreshold
		{
			get { return this.mfMarginalLinkORLThreshold; }
			set
			{
				this.CheckValidThresholds(value, 0F, 10F,
					ThresholdTypes.MarginalLinkORL);

				this.mfMarginalLinkORLThreshold = CheckForDirt(this.mfMarginalLinkORLThreshold, value);
			}
		}

		#endregion Event Markers

		#region "Magic" Zoom Functions

		/// <summary>
		/// Read/Write
		/// Zoomed Flag - used for zoom display of OTDR Trace
		/// </summary>
		public bool Zoomed
		{
			get { return this.mbZoomed; }
			set
			{
				if(!mbIgnoreCursors) mbZoomed = CheckForDirt(this.mbZoomed, value);
				else
				{
					if(mbZoomed != value)
					{
						mbZoomed = value;
					}
				}
			}
		}
		
		/// <summary>
		/// Read/Write
		/// Zoom Factor - Horizontal Zoom, 2x, 4x, 8x, etc.
		/// </summary>
		public short HZoomFactor
		{
			get { return this.msnHZoomFactor; }
			set { this.msnHZoomFactor = CheckForDirt(this.msnHZoomFactor, value); }
		}

		/// <summary>
		/// Read/Write
		/// Zoom Factor - Vertical Zoom, 2x, 4x, 8x, etc.
		/// </summary>
		public short VZoomFactor
		{
			get { return this.msnVZoomFactor; }
			set { this.msnVZoomFactor = CheckForDirt(this.msnVZoomFactor, value); }
		}

		/// <summary>
		/// Read/Write
		/// Note this defines the point, 
		/// on the OTDR curve, where all loss calcs from did begin.
		/// In some cases, the OTDR curve may not start at point 0.
		/// </summary>
		public int StartPoint
		{
			get { return this.mnStartPoint; }
			set
			{
				if (value != this.mnStartPoint)
				{
					this.mnStartPoint = value;
					IsDirty = true;
				}
			}
		}

		public int StartLoss
		{
			get { return this.mnStartLoss; }
			set
			{
				if (value != this.mnStartLoss)
				{
					this.mnStartLoss = value; 
					IsDirty = true;
				}
			}
		}
		
		#endregion "Magic" Zoom Functions

		#region Events
		public CEvents Events
		{
			get { return this.moEvents; }
		}

		public bool HasEvents
		{
			get { return ((this.Events != null) && (this.Events.Count > 0)); }
		}

		public int LinkLoss
		{
			get { return this.mnLinkLoss; }
			set
			{
				if (value != this.mnLinkLoss)
				{
					this.mnLinkLoss = value;
					IsDirty = true;
				}
			}
		}

		public TraceDistance LinkLossMark1
		{
			get { return this.mLinkLossMark1; }
		}

		public TraceDistance LinkLossMark2
		{
			get { return this.mLinkLossMark2; }
		}

		public ushort LinkORL
		{
			get { return this.musnLinkORL; }
			set
			{
				if (value != this.musnLinkORL)
				{
					this.musnLinkORL = value;
					IsDirty = true;
				}
			}
		}

		public TraceDistance LinkORLMark1
		{
			get { return this.mLinkORLMark1; }
		}

		public TraceDistance LinkORLMark2
		{
			get { return this.mLinkORLMark2; }
		}
		#endregion Events

		public ArrayList Annotations
		{
			get { return malLines; }
		}

		public Dictionary<string, object> ProprietaryStreamInformation
		{
			get { return this.mProprietaryStreamInfo; }
		}


		#region Methods

		public float CalculateLSALoss2Pt(bool convertToDb, TraceDistance loc1, TraceDistance loc2, int numPixels)
		{
			try
			{
				ushort[] tmpDataMin = this.mausnDataPoints; 

				float dLoss1 = (loc1.Points < 0) ? 0 : loc1.FractionalPoints;
				float dLoss2 = (loc2.Points >= this.Range.Points) ? this.Range.FractionalPoints : loc2.FractionalPoints;  
					
				float nLoss = MathEx.CalcYValue(dLoss2, tmpDataMin) - MathEx.CalcYValue(dLoss1, tmpDataMin);

				if (convertToDb)
				{
					return nLoss / 1000;
				}
				else
				{
					return nLoss;
				}
			}
			catch
			{
				return 0;
			}
		}


		/// <summary>
		/// This function adds event handlers for various events that take
		/// place on objects that this trace owns.
		/// </summary>
		public void AddEventHandlers()
		{
			moUserOffset.Dirty += new EventHandler(moUserOffset_Dirty);
			moRange.Dirty += new EventHandler(moRange_Dirty);
			moAcquisitionOffset.Dirty += new EventHandler(moAcquisitionOffset_Dirty);    
			moPWSections.Dirty += new EventHandler(moPWSections_Dirty);					// Store for processing PW Dirty
			moEvents.Dirty += new EventHandler(moEvents_Dirty);							// Store for processing Event Dirty
			moCursors.Dirty += new EventHandler(moCursors_Dirty);						// Store for processing Marker Dirty
			moFrontPanelOffset.Dirty += new EventHandler(moFrontPanelOffset_Dirty);
			
			
			moEvents.Changed += new EventHandler(moEvents_Changed);

		}


		/// <summary>
		/// This function removes the event handlers that added by the
		/// AddEventHandlers() function.
		/// </summary>
		public void RemEventHandlers()
		{
			moUserOffset.Dirty -= new EventHandler(moUserOffset_Dirty);
			moRange.Dirty -= new EventHandler(moRange_Dirty);
			moAcquisitionOffset.Dirty -= new EventHandler(moAcquisitionOffset_Dirty);    
			moPWSections.Dirty -= new EventHandler(moPWSections_Dirty);					// Store for processing PW Dirty
			moEvents.Dirty -= new EventHandler(moEvents_Dirty);							// Store for processing Event Dirty
			moCursors.Dirty -= new EventHandler(moCursors_Dirty);						// Store for processing Marker Dirty
			moFrontPanelOffset.Dirty -= new EventHandler(moFrontPanelOffset_Dirty);
			moEvents.Changed -= new EventHandler(moEvents_Changed);
		}

		private void CheckValidThresholds<T>(T value, T minValue, T maxValue, ThresholdTypes threshType) where T : IComparable
		{
			if (value.CompareTo(minValue) < 0)
			{
				throw new InvalidThresholdsException<T>(OutOfBoundsType.LessThanMin, threshType, minValue, value);
			}

			if (value.CompareTo(maxValue) > 0)
			{
				throw new InvalidThresholdsException<T>(OutOfBoundsType.GreaterThanMax, threshType, maxValue, value);
			}
		}


		public void ClearEventValues()
		{
			this.LinkLoss = 0;
			this.LinkLossMark1.RawMillimeters = 0;
			this.LinkLossMark2.RawMillimeters = 0;
			this.LinkORL = 0;
			this.LinkORLMark1.RawMillimeters = 0;
			this.LinkORLMark2.RawMillimeters = 0;
		}
		

		/// <summary>
		/// Welcome to Coldfire Code.
		/// This is a very terse functio used for simply creating a CEvent object.
		/// </summary>
		/// <param name="bSoftwareFound"></param>
		/// <param name="eEventType"></param>
		/// <param name="dLoss"></param>
		/// <param name="dStartLevel"></param>
		/// <param name="dReflectance"></param>
		/// <param name="nEndLocation"></param>
		/// <param name="nEventStart"></param>
		/// <param name="sComment"></param>
		/// <param name="nFarLeft"></param>
		/// <param name="nNearLeft"></param>
		/// <param name="nNearRight"></param>
		/// <param name="nFarRight"></param>
		/// <returns></returns>
		public CEvent CreateEvent(bool bSoftwareFound, EventTypes eEventType,
			double dLoss, double dStartLevel, double dReflectance, int nEndLocation, int nEventStart, string sComment,
			int nFarLeft, int nNearLeft, int nNearRight, int nFarRight)
		{
			CEvent ev = new CEvent(this);
			ev.Loss = dLoss;
			ev.Type = eEventType;
			ev.Level = dStartLevel;
			ev.Location.Points = nEventStart;
			ev.EndLocation.Points = nEndLocation;
			ev.Reflectance = dReflectance;
			ev.LossMeasurementTech = LossMethodTechnique.LSA;
			if (nNearLeft != 0)
			{
				ev.Markers[0].Location.Points = nFarLeft;			// Marker 0 FL
				ev.Markers[1].Location.Points = nNearLeft;			// Marker 1 NL
			}
			if (nNearRight != 0)
			{
				ev.Markers[2].Location.Points = nNearRight;			// Marker 2 NR
				ev.Markers[3].Location.Points = nFarRight;			// Marker 3 FR
			}
			if (dReflectance < 0)
			{
				ev.Markers[4].Location.Points = nEventStart;		// Marker 4 ER
			}
			ev.Comment = sComment;

			// Some Sanity Checking
			if ((ev.Loss > -5.0) && (ev.Level < 65.0))
			{
				return ev;
			}
			else
			{
				throw new Exception("Did Not Add event (Loss or Level don't make sense)");
			}
		}

		/// <summary>
		/// Evaluates the link loss, link ORL and each event's loss and reflectance
		/// against the pass and marginal thresholds and stores the resulting states.
		/// </summary>
		public void EvaluateThresholds()
		{
			this.LinkLossThresholdState = EventThresholdState.NotApplicable;
			this.LinkORLThresholdState = EventThresholdState.NotApplicable;

			float testValue, marginalThreshold, tmpTestValue;
			bool isFail, isMarginal;

			//Link Loss and ORL
			if (this.UsePassLinkThreshold)
			{
				//Link ORL
				testValue = this.LinkORL / 1000F;

				marginalThreshold = (this.UseMarginalLinkThreshold) ? this.MarginalLinkORLThreshold : 0;
				tmpTestValue = this.PassLinkORLThreshold + marginalThreshold;
				isFail = testValue > tmpTestValue;
				isMarginal = !isFail && this.UseMarginalLinkThreshold && (testValue > this.PassLinkORLThreshold);

				this.LinkORLThresholdState = (isMarginal) ? EventThresholdState.Marginal :
					isFail ? EventThresholdState.Fail :
					EventThresholdState.Pass;
				
				//Link Loss
				testValue = this.LinkLoss / 1000F;
		
				//NOTE: Assumes that the marginal threshold will always be a non-negative number smaller than the pass threshold
				marginalThreshold = (this.UseMarginalLinkThreshold) ? this.MarginalLinkLossThreshold : 0;
				tmpTestValue = this.PassLinkLossThreshold - marginalThreshold;
				isFail = testValue < tmpTestValue;
				isMarginal = !isFail && this.UseMarginalLinkThreshold && (testValue < this.PassLinkLossThreshold);

				this.LinkLossThresholdState = (isMarginal) ? EventThresholdState.Marginal :
					isFail ? EventThresholdState.Fail :
					EventThresholdState.Pass;
			}

			//Event Loss and Reflectance
			bool isLink;
			foreach (CEvent ev in this.Events)
			{
				ev.ReflThresholdState = EventThresholdState.NotApplicable;
				ev.LossThresholdState = EventThresholdState.NotApplicable;

				isLink = (ev.Type == EventTypes.End);
				if (this.UsePassEventThreshold)
				{
					if (!ev.IsLinkEnd || this.IsTRType)
					{
						if (!ev.IsTRMarker && !isLink)
						{
							//Event Loss (Reflective or non-reflective)
							isLink = (ev.IsReflective);
							testValue = (isLink) ? this.PassLossThreshold : this.PassLossThresholdNonRefl;
							marginalThreshold = (this.UseMarginalEventThreshold) ? (isLink) ? this.MarginalLossThreshold : this.MarginalLossThresholdNonRefl : 0;
							tmpTestValue = testValue - marginalThreshold;
							isFail = ev.Loss < tmpTestValue;
							isMarginal = !isFail && this.UseMarginalEventThreshold && (ev.Loss < testValue);

							ev.LossThresholdState = (isMarginal) ? EventThresholdState.Marginal :
								isFail ? EventThresholdState.Fail :
								EventThresholdState.Pass;

							if (isLink)
							{
								//Event Reflectance
								marginalThreshold = (this.UseMarginalEventThreshold) ? this.MarginalReflThreshold : 0;
								tmpTestValue = this.PassReflThreshold + marginalThreshold;
								isFail = ev.Reflectance < tmpTestValue;
								isMarginal = !isFail && this.UseMarginalEventThreshold && (ev.Reflectance < this.PassReflThreshold);

								ev.ReflThresholdState = (isMarginal) ? EventThresholdState.Marginal :
									isFail ? EventThresholdState.Fail :
									EventThresholdState.Pass;
							}
						}
					}
				}
			}
		}

		public int AutoEvents(int nLogLevel)
		{
			return this.AutoEvents(nLogLevel, String.Empty);
		}

		public int AutoEvents(int nLogLevel, string logFolder)
		{
			return Logic.AutoEvents.CreateEvents(this, nLogLevel, logFolder);
		}

		/// <summary>
		/// Call this function if events (CEvents, CEvent) have been added
		/// or deleted.
		/// </summary>
		public void RollupLosses()
		{
			this.SuspendChangedEvent();
			try
			{
				/* 
				 * 070125 For some reason these for loops can "take a long time to execute.	
				 * 1 hour for 1350 loops or 204 events.  We don't know why this was happening
				 * Tried different ways to "help" garbage etc.
				 */
				for (int Idx = 0; Idx < this.Events.Count; Idx++)
				{
					CEvent curEv = this.Events[Idx];
					if (curEv.Level == 0.0)
					{
						if (Idx > 0)
						{
							CEvent prevEv = this.Events[Idx - 1];
							float xi = curEv.Location.GetInUnits(DistanceUnitTypes.Meter);
							float xim1 = prevEv.Location.GetInUnits(DistanceUnitTypes.Meter);
							curEv.Level = prevEv.Level + prevEv.Loss + (curEv.AttenuationCoef / 1000.0 * (xi - xim1));
						}
						else
						{
							float xi = curEv.Location.GetInUnits(DistanceUnitTypes.Meter);
							curEv.Level = (curEv.AttenuationCoef / 1000.0) * xi;
						}
					}
					else if (curEv.AttenuationCoef == 0)
					{
						// 070130 Speculation. This multiplication (dividsion) turned out to be a performance killer 
						// when the numbers being subtracted meant a long dech. This was the reason this routine bogged 
						// down.

						if (Idx > 0)	
						{
							CEvent prevEv = this.Events[Idx - 1];
							float xi = curEv.Location.GetInUnits(DistanceUnitTypes.Meter);
							float xim1 = prevEv.Location.GetInUnits(DistanceUnitTypes.Meter);

							double coef = (curEv.Level - prevEv.Level - prevEv.Loss) / (xi - xim1) * 1000.0;
							if(coef > Int16.MaxValue || coef < Int16.MinValue)
							{
								curEv.AttenuationCoef = 0;
							}
							else
							{
								try 
								{	
									curEv.AttenuationCoef = Convert.ToInt16((curEv.Level - prevEv.Level - prevEv.Loss) / (xi - xim1) * 1000.0);
								}
								catch(System.OverflowException)
								{
									curEv.AttenuationCoef = 0;
								}
								catch(System.FormatException)
								{
									curEv.AttenuationCoef = 0;
								}
							}
						}
						else
						{
							float xi = curEv.Location.GetInUnits(DistanceUnitTypes.Meter);
							curEv.AttenuationCoef = (xi == 0) ? (short)0 : (short)(curEv.Level / xi * 1000.0);
						}
					}
				}
			}
			finally
			{
				this.ResumeChangeEvent();
			}
		}

		public override string ToString()
		{
			return System.IO.Path.GetFileName(this.Filename);
		}

		public override void ResumeChangeEvent()
		{
			this.moEvents.ResumeChangeEvent();
			base.ResumeChangeEvent();
		}

		public override void SuspendChangedEvent()
		{
			this.moEvents.SuspendChangedEvent();
			base.SuspendChangedEvent();
		}
		#endregion Methods

		public void CopyTo(CTrace destTrace)
		{
			//Sort here by CTrace declaration order to make sure all properties are copied.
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
			this.Events.CopyTo(destTrace.Events);
			destTrace.EndOneSite = this.EndOneSite;
			destTrace.EndTwoSite = this.EndTwoSite;
			destTrace.JobSite = this.JobSite;
			destTrace.FiberID = this.FiberID;
			destTrace.FiberNumber = this.FiberNumber;
			destTrace.FiberType = this.FiberType;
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
			destTrace.FilenameConstructIdx = this.FilenameConstructIdx;
			destTrace.TestMode = this.TestMode;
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
			destTrace.ResultsDirectionIdx = this.ResultsDirectionIdx;
			destTrace.Operator2 = this.Operator2;
			destTrace.CompanyName = this.CompanyName;
		}

		private void InitializeThresholdDefaults()
		{
			this.PassLinkLossThreshold = 0F;
			this.PassLinkORLThreshold = 25F;

			this.PassLossThreshold = 0.75F;
			this.PassLossThresholdNonRefl = 0.3F;
			this.PassReflThreshold = (this.FiberType == FiberTypes.Singlemode) ? -35F : -22F;

			this.MarginalLinkLossThreshold = 0F;
			this.MarginalLinkORLThreshold = 0F;

			this.MarginalLossThreshold = 0F;
			this.MarginalReflThreshold = (this.FiberType == FiberTypes.Singlemode) ? -5F : -5F;
		}
		
		#region Event Handlers
		private void moRange_Dirty(object sender, EventArgs e)
		{
			if (this.moRange.IsDirty)
			{
				this.IsDirty = true;
			}
		}
		
		private void moCursors_Dirty(object sender, EventArgs e)
		{
			if (!mbIgnoreCursors)
			{
				if (this.Cursors.IsDirty)
				{
					this.IsDirty = true;
				}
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
			if (moUserOffset.IsDirty) IsDirty = true;
		}

		void moEvents_Changed(object sender, EventArgs e)
		{
			//When you remove an event from the middle of the list, the distances, losses and attenuations must be rolled up.
			int ntEvent = 0;
			int peakLoss = 0;
			Logic.AutoEvents.CalcLinkLossAndORL(this, out peakLoss, out ntEvent);
			this.RollupLosses();
			this.EvaluateThresholds();
		}
		#endregion Event Handlers
	}
}
