/*
 * Holds the shared state and rule logic of one unit of a two-unit loss and length tester, acting
 * as main or remote according to the unit mode setting. Settings come in from the factory,
 * reference and startup XML files and from an ini-style store (SettingsLoad, LoadState), and go
 * back out through SaveState. Rule, test method, mandrel and fiber type choices live in
 * dictionaries keyed by the current test port or fiber type actual, so changing either setting
 * changes what every related property returns. The units exchange state through the context object
 * (UpdateContext) and tracked connecting and version messages, which decide readiness.
 * SetupNewTest builds job, route, cable and fiber records, UpdateJobAndCableRules picks the fibers
 * under test and syncs rules with the results file, and ProcessTestData turns finished test data
 * into power and length measurements on those fibers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Jalvinor.CF;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// Implementation of ATBase Logic for AutoTest related pieces.
	/// </summary>
	public partial class ATBase : InstrumentBase, IATLogic
	{
		/// <summary>
		/// Define the maximum number of times to resend unanswered 
		/// message questions so there is no lock
		/// </summary>
		private const int MAXIMUM_NUMBER_OF_MESSAGE_RETRIES = 3;

		/// <summary>
		/// Key of the user message entry in the message dictionary; the message reset adds it after
		/// the numbered version messages, always.
		/// </summary>
		public static readonly string KeyUserMessage = ((int)enumMessageIds.TextMessage).ToString();
		/// <summary>
		/// Static, so every instance shares it: key true holds the main unit's screen count and key
		/// false the remote's; UpdateContext sends and receives only the main entry.
		/// </summary>
		public static Dictionary<bool, int> UnitScreenSizes = new Dictionary<bool, int>(2);
		/// <summary>
		/// Static record of the remote unit; SetSerialNumbers keeps its serial number current and
		/// ProcessTestData registers it as instrument info before it builds measurements.
		/// </summary>
		public static CModelInfo RemoteModelInfo = new CModelInfo();

		/// <summary>
		/// Serial number last seen from the remote; empty means none is known yet. ReferenceIsOK
		/// compares it with the serial stored in the reference, so a different remote invalidates
		/// the main's reference.
		/// </summary>
		protected string msRemoteSerialNumber;
		protected string msMainSerialNumber;
		/// <summary>
		/// Latest hardware status report; its loopback, detection, link and test status fields back
		/// IsLoopBack, LinkStatus, TestStatus and the context's MainIsReady flag.
		/// </summary>
		protected Data_AT_Update mLastUpdateReport;
		protected Set_AT_Startup mSStartup;
		protected Set_AT_Factory mSFactory;
		/// <summary>
		/// Copy of mSRef taken at the end of every SettingsLoad, whether or not the reference file
		/// could be read.
		/// </summary>
		protected Set_AT_Reference mSRefCopy;
		protected Set_AT_RemoteContext msRemoteContext;
		protected string msPortName;
		protected int mnBaudRate;
		protected string msPathToSetupFiles;
		protected string msStartupFilename;
		protected string msFactoryFilename;
		protected string msRefFilename;
		protected string msDateRefRemoteCopy;
		/// <summary>
		/// Reference date as the remote rebuilds it from the tick span received in the context;
		/// DateTime.MinValue means the main sent no valid reference, which makes ReferenceIsOK
		/// false on the remote.
		/// </summary>
		protected DateTime mdtDateRefRemoteCopy;
		/// <summary>
		/// First fiber under test, taken from the job's active fibers by UpdateJobAndCableRules;
		/// ProcessTestData does nothing while it is null.
		/// </summary>
		protected Fiber mCurrentFUT;
		/// <summary>
		/// Second fiber under test, or null when the job has fewer than two active fibers, as in
		/// loopback or when both ends share one fiber number.
		/// </summary>
		protected Fiber mCurrentFUT2;
		protected FiberList mFibersUnderTest;
		private string msRemoteCablingOrUserRuleName = string.Empty;
		/// <summary>
		/// Connecting messages per unit mode. ResetConnectionMessageState builds one dictionary for
		/// Main and one for Remote, so a Count above one means both exist and the Rule message can
		/// be looked up.
		/// </summary>
		protected Dictionary<UnitModes, Dictionary<enumMessageIds, ConnectingMessage>> mConnectingMessages = new Dictionary<UnitModes, Dictionary<enumMessageIds, ConnectingMessage>>(2);
		/// <summary>
		/// Mandrel or loop size setting per fiber type actual; several keys share one setting
		/// object, as built in CreateSettings.
		/// </summary>
		private Dictionary<FiberTypeActual, SVBInt> mSMandrelSizes = new Dictionary<FiberTypeActual, SVBInt>(10);
		/// <summary>
		/// Test method choice per test port; only ports with a default key in
		/// TestMethod.DefaultKeys get an entry.
		/// </summary>
		private Dictionary<FiberTypes, SettingString> mSTestMethods = new Dictionary<FiberTypes, SettingString>(2);
		private FiberTypeActualList mFTAList = new FiberTypeActualList();
		/// <summary>
		/// Version and user messages keyed by name; the state checks below treat an empty
		/// dictionary as not done.
		/// </summary>
		protected Dictionary<string, CJalvinorMessage> mJalvinorMsgs = new Dictionary<string, CJalvinorMessage>();
		protected List<string> msLastContextMessagesSent = new List<string>();

		/// <summary>
		/// Serial defaults, setup file paths and fresh settings objects are set before LoadState
		/// because loading reads those paths and fills those objects; SetupNewTest, the message
		/// reset and SetDefault then run on whatever state was loaded.
		/// </summary>
		public ATBase(LocationSettings resLocations)
			: base(ATInstrumentType, Assembly.GetExecutingAssembly(), null)
		{
			// PortName of LS
			msPortName = "COM2";

			// BaudRate of LS
			mnBaudRate = 57600;

			// Set default size for remote Top and Bottom screen as two,
			// so the top one will be default visible when not using Main.
			UnitScreenSizes[false] = 2;

			// Set main size
			UnitScreenSizes[true] = 1;

			// Need this directory and filename before we try to load up settings parameters
			msPathToSetupFiles = Path.Combine(LocationSettings.AppDir, "Settings");
			// Init can later point these three files at another folder; SettingsLoad reads all
			// three and SaveState writes back only the startup file.
			msFactoryFilename = Path.Combine(msPathToSetupFiles, @"Set_AT_Factory.XML");
			msStartupFilename = Path.Combine(msPathToSetupFiles, @"Set_AT_Startup.XML");
			msRefFilename = Path.Combine(msPathToSetupFiles, @"Set_AT_Reference.XML");

			// Empty serial numbers mean no unit is known, so the first serial that
			// SetSerialNumbers receives is stored without resetting the connection.
			msMainSerialNumber = string.Empty;
			msRemoteSerialNumber = string.Empty;

			mSStartup = new Set_AT_Startup();
			mSFactory = new Set_AT_Factory();
			mSRef = new Set_AT_Reference();
			mSRefCopy = new Set_AT_Reference();
			mSContext = new Set_AT_Context();
			msRemoteContext = new Set_AT_RemoteContext();
			mCurrentTestData = new Data_AT_TestData();
			mLastUpdateReport = new Data_AT_Update();
			// Stays false until SettingsLoad reads the factory file; the Active setter checks it
			// when the unit is switched on.
			mFactorySettingsLoaded = false;

			LoadState();
			// With false only the job is created when none exists; no fiber records are added yet.
			SetupNewTest(false);
			// true rebuilds both the Main and Remote message dictionaries; the send, wait, read
			// and reply flags are only assigned on a later call with false.
			ResetConnectionMessageState(true);
			SetDefault();
		}

		#region PROPERTIES

		public const string ATInstrumentType = @"AutoTest";
		public const string KeyVersionMessage = @"KVM";
		public const string REF_NOT_SET = @"0";

		public const float DEFAULT_IOR = 1.497f;

		#region Implementation of IATBase

		protected ATHardwareStates mHardwareState;

		public ATHardwareStates HardwareState
		{
			get { return mHardwareState; }
			set { mHardwareState = value; }
		}

		protected bool mbJustDetected;
		protected bool mbActive;
		protected bool mbSaveIsValid;
		/// <summary>
		/// Connections and splices are copied onto each new fiber record in SetupNewTest.
		/// </summary>
		private int mnNumberOfConnections = 2;
		public int NumberOfConnections
		{
			get { return mnNumberOfConnections; }
			set { mnNumberOfConnections = value; }
		}

		/// <summary>
		/// Labels for the single-mode loop size special values, applied in CreateSettings.
		/// </summary>
		private readonly string mLoop_SM_Std = Localizer.GetString("lbl_Loop_SM_Std");
		private readonly string mLoop_SM_User = Localizer.GetString("lbl_Loop_SM_User");

		private int mnNumberOfSplices;
		public int NumberOfSplices
		{
			get { return mnNumberOfSplices; }
			set { mnNumberOfSplices = value; }
		}

		protected ReferenceTestState mRefTestState;
		
		/// <summary>
		/// True for every reference test state except Done and None.
		/// </summary>
		public bool IsRefTestInProgress
		{
			get { return this.mRefTestState != ReferenceTestState.Done && this.mRefTestState != ReferenceTestState.None; }

		}

		public ReferenceTestState RefTestState
		{
			get { return mRefTestState; }
			set { mRefTestState = value; }
		}

		/// <summary>
		/// Current testing step; the IsTest properties read it, UpdateContext sends or receives it,
		/// and ProcessTestData acts only in the Fiber1, Fiber2 and their Ending states.
		/// </summary>
		protected ATTestingStates mTestingState;

		#region RulesMembers

		/// <summary>
		/// Built anew on each read from the current FiberType, so contents and indexes change when
		/// the port changes.
		/// </summary>
		public TestMethodList TestMethods
		{
			get { return TestMethodList.GetSupportedTestMethodList(this.FiberType); }
		}

        private TestMethod mSelectedTestMethod;
		public TestMethod SelectedTestMethod
		{
            get { return mSelectedTestMethod; }
            // A null method or one whose key is not in the current port's list is not stored;
            // CheckTestMethod picks one instead. A known key stores the list's own instance and
            // marks that key selected in the port's setting.
            set { if (value == null || !TestMethods.ContainsKey(value.Key))
                  {
                      CheckTestMethod();
                      return;
                  }
                  mSelectedTestMethod = TestMethods[value.Key]; 
                  TestMethodsSetting.SetSelected(value.Key);
                  // The caller may pass a different object with the same key, so its cords are
                  // copied onto the stored instance rather than replacing it.
                  if (mSelectedTestMethod != value)
                      value.Cords.CopyTo(mSelectedTestMethod.Cords);
                  mSelectedTestMethod.UpdateFTA(FTAInfo.FTA);
                  // Cached so UpdateContext can send both cord lengths in feet without reading the
                  // method again.
                  mFiberLength1 = mSelectedTestMethod.LaunchCord.LengthMeasurement.Length;
                  mFiberLength2 = mSelectedTestMethod.ReceiveCord.LengthMeasurement.Length;
             }
		}

		public RuleList UserRules
		{
			// User and standard rule catalogs are looked up for the current test port on every
			// read.
			get { return ATStandards.SupportedStandards.GetUserCablingRules(this.TestPortSetting.RawValue); }
		}

		public RuleList CablingStds
		{
			get { return ATStandards.SupportedStandards.GetCablingTypes(this.TestPortSetting.RawValue); }
		}

		/// <summary>
		/// On the remote these are overwritten from the received context in feet, not from a test
		/// method.
		/// </summary>
		protected Distance mFiberLength1;
		public Distance FiberLengthOne
		{
			get { return mFiberLength1; }
		}

		protected Distance mFiberLength2 ;
		public Distance FiberLengthTwo
		{
			get { return mFiberLength2; }
		}

		public string GetCordLengthString(Distance length)
		{
			// Any metric global unit shows metres and anything else shows feet, always with one
			// decimal; a 2.5 m cord reads 2.5 m even when the global unit is kilometres.
			if (Distance.GlobalDistanceUnits == DistanceUnitTypes.Meters ||
				Distance.GlobalDistanceUnits == DistanceUnitTypes.Kilometers ||
				Distance.GlobalDistanceUnits == DistanceUnitTypes.Millimeters)
			{
				return string.Format(Localizer.FormatProvider, @"{0:0.0} {1}", length.GetInUnits(DistanceUnitTypes.Meters), Distance.UnitsAbbrev(DistanceUnitTypes.Meters));
			}

			return string.Format(Localizer.FormatProvider, @"{0:0.0} {1}", length.GetInUnits(DistanceUnitTypes.Feet), Distance.UnitsAbbrev(DistanceUnitTypes.Feet));
		}

		/// <summary>
		/// Holds Normal or Duplex, created in CreateSettings with Duplex as default; IsDualTest and
		/// each new fiber record read it.
		/// </summary>
		private IndexedSettingBase<StringEnumTestData, TestInDirections, int> mSTestIn;
		public IndexedSettingBase<StringEnumTestData, TestInDirections, int> TestInSetting
		{
			get { return mSTestIn; }
		}

		public TestInDirections TestInDirection
		{
			get { return mSTestIn.RawValue; }
			set { mSTestIn.RawValue = value; }
		}

		/// <summary>
		/// Per-category rule settings whose selected names are kept in step with mSelectedRules;
		/// UpdateRulesSettings rebuilds them from the rule catalog.
		/// </summary>
		protected CRuleSettings mSRules = new CRuleSettings();
		public CRuleSettings RulesSettings
		{
			get { return mSRules; }
		}

		public SettingString RulesSetting
		{
			// Never null: with no active rule, or no setting for it, a new empty setting is
			// returned.
			get { return ((this.SelectedRules.ActiveItem != null) ? mSRules.GetRuleSetting(this.SelectedRules.ActiveItem) : null) ?? new SettingString(); }
		}

		/// <summary>
		/// Copies of every selected rule for both ports; the per-kind properties below filter it by
		/// test port and rule kind.
		/// </summary>
		protected RuleList mSelectedRules = new RuleList();
		public RuleList SelectedRules
		{
			get { return mSelectedRules; }
			set { mSelectedRules = value; }
		}

		public Rule SelectedCablingRule
		{
			get
			{
				// The active item among the current port's cabling rules, or null when none is
				// active.
				var rules = mSelectedRules.GetCablingTypes(this.TestPortSetting.RawValue);
				return rules.ActiveItem;
			}
			set
			{
                // Editable rules are refused and leave the selection unchanged.
                if (value != null && value.IsEditable)
                    return;

				// Only the current port's standard selection is cleared; a null value leaves it
				// cleared.
				ResetCablingStandards(false);

				if (value != null)
				{
                    AddModifiedRule(value);
                    // A new standard may require an ISO or TIA method, so the method is checked
                    // again.
                    CheckTestMethod();
				}

				// Count above one means both mode dictionaries exist, so the Rule message is
				// queued to go once ready.
				if (IsMain && mConnectingMessages.Count > 1)
				{
					var rule = ConnectingMessages[enumMessageIds.Rule];
					rule.SendItWhenReady = true;
				}
			}
		}

		public ATRulesTypes SelectedCablingRuleType
		{
            get { var rule = SelectedCablingRule; return rule != null ? rule.RuleType : ATRulesTypes.None; }
		}

		public string SelectedCablingRuleName
		{
			get
			{
				var rule = SelectedCablingRule;
				return rule != null ? rule.Name : Localizer.GetString("strNone");
			}
			set
			{
				// The name is resolved among the current port's cabling standards; an unknown name
				// gives null, which clears the selection.
				var rule = ATStandards.GetCablingStandard(this.TestPortSetting.RawValue, value);
				SelectedCablingRule = rule;
			}
		}

		public string SelectedCablingOrUserRuleName
		{
			get
			{
				// The remote keeps no rule objects; it shows the name the main last sent, or the
				// localized none text.
				if (!IsMain)
				{
					return msRemoteCablingOrUserRuleName != string.Empty ? msRemoteCablingOrUserRuleName : Localizer.GetString("strNone");
				}

				// A standard cabling rule takes precedence over a user rule when both are
				// selected.
				var rule = SelectedCablingRule ?? SelectedUserCablingRule;
				return rule != null ? rule.Name : Localizer.GetString("strNone");
			}
			set
			{
				if (!IsMain)
				{
					msRemoteCablingOrUserRuleName = value;
				}
				else
				{
					SelectedCablingRuleName = value;
					// The user rule is tried only when no cabling rule is selected after the
					// standard lookup.
					if (SelectedCablingRule == null)
						SelectedUserRuleName = value;
				}
			}
		}

		public Rule SelectedUserCablingRule
		{
			get
			{
				// The selected user rule is found by a key built from the port and the value of
				// the port's user rule setting, not from the list's active item.
				RuleList rules = mSelectedRules.GetUserCablingRules(this.TestPortSetting.RawValue);
				var strSetting = mSRules.GetRulesSettingCabling(this.TestPortSetting.RawValue, ATRulesTypes.User);

				string ruleKey = RuleList.MakeKeyPlease(this.TestPortSetting.RawValue, strSetting.Value);
				return rules.ContainsKey(ruleKey) ? rules[ruleKey] : null;
			}
			set
			{
				// Only user rules or null are accepted; anything else leaves the selection as it
				// is.
				if (value != null && value.RuleType != ATRulesTypes.User)
					return;

				// User rules are cleared on both ports before adding, so at most one user rule is
				// selected.
				ResetUserCablingRules(true);

				if (value != null)
				{
					AddModifiedRule(value);
				}
			}
		}

		public ATRulesTypes SelectedUserRuleType
		{
            get { var rule = SelectedUserCablingRule; return rule != null ? rule.RuleType : ATRulesTypes.None; }
		}

		public string SelectedUserRuleName
		{
			get
			{
				var rule = SelectedUserCablingRule;
				return rule != null ? rule.Name : Localizer.GetString("strNone");
			}
			set
			{
				var rule = ATStandards.GetRule(this.TestPortSetting.RawValue, value);
				SelectedUserCablingRule = rule;
			}
		}

		public RuleList SelectedApplicationRules
		{
			get
			{
                return mSelectedRules.GetAllApplicationRules(TestPortSetting.RawValue);
			}
			set
			{
				// All application selections on both ports are cleared first, so a null value
				// simply empties them.
				ResetAppRules(true);

				FiberTypes testPort = this.TestPortSetting.RawValue;
                var catRules = new List<ATRulesTypes>(5);
                var testFTA = new List<FiberTypeActual>();
                // When the categories cannot be determined the cleared state stays and no rule is
                // added.
                if (!RuleList.DetermineCatSpecTypes(ATStandards.RuleCatKeys2, testPort, ATStandardsTypes.Application, out catRules, out testFTA))
                    return;

                // Multimode application settings are kept per fiber type actual, so the current
                // one is used; single mode uses None.
                var ftaType = IsMM ? FiberTypeActualSetting.RawValue : FiberTypeActual.None;
                for (int i = 0; i < catRules.Count; i++)
                {
                    SettingString rulesSetting = mSRules.GetRulesSettingApp(testPort, catRules[i], ftaType);
                    if (rulesSetting != null)
                        rulesSetting.SelectedIndexes.Clear();
                }

				// Rules for the other port and rules that are not application rules are skipped
				// without error.
				for (int i = value != null ? value.Count: 0, index = 0; index < i; ++index)
				{
					Rule rule = value[index];
					if (rule.FiberType == testPort && rule.IsApp)
						AddModifiedRule(rule);
				}
			}
		}

		public List<string> SelectedApplicationRuleNames
		{
			get
			{
				List<string> names = new List<string>();
				RuleList rules = SelectedApplicationRules;
				foreach (var item in rules)
				{
					names.Add(item.Name);
				}

				return names;
			}
			set
			{
				RuleList newRules = new RuleList();
				FiberTypes testPort = this.TestPortSetting.RawValue;
				var count = value != null ? value.Count : 0;
				// Names are resolved on the current port; unknown names and non-application rules
				// are dropped, so the selection can end up shorter than the list given.
				for (int i = 0; i < count; ++i)
				{
					var name = value[i];
                    var rule = ATStandards.GetRule(testPort, name);
                    if (rule != null && rule.IsApp)
                        newRules.Add(rule);
				}

				SelectedApplicationRules = newRules;
			}
		}

		public FiberTypes SelectedRuleTestPortType
		{
			get
			{
				// These three read the active item of the whole selected list, whatever its port
				// or kind, and give None values when nothing is active.
				var rule = SelectedRules.ActiveItem;
                return rule != null ? rule.FiberType : FiberTypes.None;
			}
		}

		public ATStandardsTypes SelectedRuleStandardsType
		{
			get
			{
				var rule = SelectedRules.ActiveItem;
                return rule != null ? rule.StandardsType : ATStandardsTypes.NotSet;
			}
		}

		public ATRulesTypes SelectedRuleOrgType
		{
			get
			{
				var rule = SelectedRules.ActiveItem;
				return rule != null ? rule.RuleType : ATRulesTypes.None;
			}
		}
		#endregion

		protected bool mbIgnoreRefOutOfDate = false;
		/// <summary>
		/// When set, ReferenceIsOutDate always reports false; ReferenceIsOK is not affected.
		/// </summary>
		public bool IgnoreRefOutOfDate
		{
			get { return mbIgnoreRefOutOfDate; }
			set { mbIgnoreRefOutOfDate = value; }
		}

		public TimeSpan ReferenceElapsedTimeSet
		{
			get 
			{
                // Main measures from its own reference date and the remote from the date rebuilt
                // from the received tick span; TimeSpan.MaxValue when the reference is not OK.
                if (ReferenceIsOK)
                {
                    DateTime refDate = IsMain ? RefForCurrentFiberType.DateOfTest : mdtDateRefRemoteCopy;
                    return DateTime.Now - refDate;
                }
                return TimeSpan.MaxValue;
			}
		}

		public SettingString TestMethodsSetting
		{
			// Throws KeyNotFoundException when CreateTestMethods made no entry for the current
			// port.
			get { return mSTestMethods[this.FiberType]; }
		}

		public string TestMethodNickname
		{
			// Empty string when no method is selected.
			get { return mSelectedTestMethod != null ? mSelectedTestMethod.Nickname : string.Empty; }
		}

		public int MandrelSize
		{
			get { return MandrelSizeSetting.RawValue; }
			set { MandrelSizeSetting.RawValue = value; }
		}
		
		public SVBInt MandrelSizeSetting
		{
			// Indexed by the current fiber type actual; a value without an entry from
			// CreateSettings throws KeyNotFoundException.
			get { return mSMandrelSizes[this.FiberTypeActualSetting.RawValue]; }
			// Replaces only this key's entry; other keys that shared the old object keep it.
			set { mSMandrelSizes[this.FiberTypeActualSetting.RawValue] = value; }
		}

		public float MarginalLimit
		{
			get { return mSMarginalLimit.RawValue; }
			set { mSMarginalLimit.RawValue = value; }
		}

		private SVBFloat mSMarginalLimit;
		public SVBFloat MarginalLimitSetting
		{
			get { return mSMarginalLimit; }
			set { mSMarginalLimit = value; }
		}

		private FiberConnectors mSFUTConnectorsEnd1;
		public FiberConnectors SFUTConnector1
		{
			get { return mSFUTConnectorsEnd1; }
			set { mSFUTConnectorsEnd1 = value; }
		}

		private FiberConnectors mSFUTConnectorsEnd2;
		public FiberConnectors SFUTConnector2
		{
			get { return mSFUTConnectorsEnd2; }
			set { mSFUTConnectorsEnd2 = value; }
		}

		public Fiber CurrentFUT
		{
			get { return mCurrentFUT; }
			set { mCurrentFUT = value; }
		}
		public Fiber CurrentFUT2
		{
			get { return mCurrentFUT2; }
			set { mCurrentFUT2 = value; }
		}

		public bool IsMain
		{
			// Mode comes from the unit mode setting, not from MainOrRemoteOrIdle in the startup
			// settings.
			get { return this.UnitModeSetting.RawValue == UnitModes.Main; }
		}

		public bool IsRemoteCompatible
		{
			get
			{
				if (!IsMain)
					return false;

				// A remote reporting the same or a newer version than this unit counts as
				// compatible; a unit in remote mode never reports compatible.
				if (msRemoteContext.RemoteVersion >= this.VersionInfo.Version)
					return true;

				return false;
			}
		}

		public bool IsMM
		{
			get { return this.TestPortSetting.RawValue == FiberTypes.Multimode; }
		}

		public Dictionary<enumMessageIds,ConnectingMessage> ConnectingMessages
		{
			// Only Main and Remote keys exist, so any other unit mode makes this lookup throw.
			get { return mConnectingMessages[this.UnitModeSetting.RawValue]; }
		}

		public FiberTypeActualList FTAList
		{
			get { return mFTAList; }
			set { mFTAList = value; }
		}

		public FiberTypeActualInfo FTAInfo
		{
			get
			{
                // Each read moves the list's active item to the current fiber type actual setting;
                // null when the list has no entry for it.
                string key = this.FiberTypeActualSetting.RawValue.ToString();
				if (mFTAList.ActiveItem == null || mFTAList.ActiveItemKey != key)
				{
                    if (!mFTAList.ContainsKey(key))
                        return null;
					
                    mFTAList.ActiveItemKey = key;
				}

				return mFTAList.ActiveItem;
			}
			set
			{
                // Replaces the entry with the same key and makes it active; a value whose key is
                // not already listed is ignored. The method is rechecked because it carries FTA
                // data.
                var key = value != null ? value.Key : string.Empty;
                if (!mFTAList.ContainsKey(key))
                    return;

                mFTAList.RemoveByKey(key);
                mFTAList.Add(value);
                mFTAList.ActiveItemKey = key;
                CheckTestMethod();
			}
		}

		#endregion

		public void UpdateContext(bool setContext)
		{
			// true packs local state into mSContext for sending to the other unit; false applies a
			// received context to local state and ORs any change into its IsDirty flag.
			if (setContext)
			{
				mSContext.Fiber1 = this.ResultsSettings.FiberNumber;
				mSContext.Fiber2 = this.ResultsSettings.FiberNumberRX;
				mSContext.TestInDirection = this.TestInDirection;
				mSContext.TestingState = mTestingState;
				mSContext.RefTestState = this.RefTestState;
				// Lengths travel in feet so both sides convert the same way.
				mSContext.Fiber1Length = this.FiberLengthOne.GetInUnits(DistanceUnitTypes.Feet);
				mSContext.Fiber2Length = this.FiberLengthTwo.GetInUnits(DistanceUnitTypes.Feet);
				mSContext.MainUnitDisplaySize = (byte)UnitScreenSizes[true];
                // Age of the reference in ticks, or 0 when it is not OK; the receiving side turns
                // it back into a date with SetRemoteReferenceDateTime.
                long tickSpan = ReferenceIsOK ? DateTime.Now.Ticks - RefForCurrentFiberType.DateOfTest.Ticks : 0;
			    
                // A reference that has just become OK while the span last stored was 0 marks the
                // context dirty so the change is sent.
                if(ReferenceIsOK && mSContext.ReferenceSpanTicks == 0)
                    mSContext.IsDirty = true;
				mSContext.ReferenceSpanTicks = tickSpan;

				// A main in loopback needs no remote and is ready at once; otherwise every
				// connecting message must be done and the hardware must report detection.
				if (IsMain && mLastUpdateReport.IsLoopBack)
					mSContext.MainIsReady = true;
				else
					mSContext.MainIsReady = IsReadyState() && mLastUpdateReport.IsDetected;

				mSContext.MainLocatedAtEnd1 = this.ResultsSettings.Direction == TestDirections.AToZ ? true : false;

                mSContext.DistanceUnitType = DistanceUnitsSetting.RawValue;

			}
			else
			{
				bool dirty = false;
				int value = mSContext.Fiber1;
				// Received fiber numbers outside 1 to 999 fall back to 1; 0 and 1000 both become
				// 1.
				if (value > 999 || value < 1) value = 1;
				if (value != this.ResultsSettings.FiberNumber)
				{
					dirty = true;
					this.ResultsSettings.FiberNumber = value;
				}

				value = mSContext.Fiber2;
				if (value > 999 || value < 1) value = 1;
				if (value != this.ResultsSettings.FiberNumberRX)
				{
					dirty = true;
					this.ResultsSettings.FiberNumberRX = value;
				}

				if (this.TestInDirection != mSContext.TestInDirection)
				{
					dirty = true;
					this.TestInDirection = mSContext.TestInDirection;
				}

				if (mTestingState != mSContext.TestingState)
				{
					dirty = true;
					mTestingState = mSContext.TestingState;
				}

				if (mRefTestState != mSContext.RefTestState)
				{
					dirty = true;
					mRefTestState = mSContext.RefTestState;
				}

				// Compared as float feet; any difference replaces the local length with one built
				// from the received value.
				if (mFiberLength1.GetInUnits(DistanceUnitTypes.Feet) != (float)mSContext.Fiber1Length)
				{
					dirty = true;
					mFiberLength1 = new Distance(DistanceUnitTypes.Feet, (float)mSContext.Fiber1Length);
				}

				if (mFiberLength2.GetInUnits(DistanceUnitTypes.Feet) != (float)mSContext.Fiber2Length)
				{
					dirty = true;
					mFiberLength2 = new Distance(DistanceUnitTypes.Feet, (float)mSContext.Fiber2Length);
				}

				if (UnitScreenSizes[true] != mSContext.MainUnitDisplaySize)
				{
					dirty = true;
					UnitScreenSizes[true] = (int)mSContext.MainUnitDisplaySize;
				}

				// Direction and distance units are applied on every call and do not count as a
				// change.
				this.ResultsSettings.Direction = mSContext.MainLocatedAtEnd1 ? TestDirections.AToZ : TestDirections.ZToA;

                DistanceUnitsSetting.RawValue = mSContext.DistanceUnitType;
                // Also sets the global unit used by every Distance formatted on this unit.
                Distance.GlobalDistanceUnits = mSContext.DistanceUnitType;

				// A received span of two hours sets the remote's reference date to now minus two
				// hours; a span of 0 means no reference.
				SetRemoteReferenceDateTime(mSContext.ReferenceSpanTicks);
                // A dirty flag already set in the context is kept rather than cleared.
                mSContext.IsDirty = mSContext.IsDirty || dirty;
			}
		}

		/// <summary>
		/// Sets mdtDateRefRemoteCopy based on spanTicks
		/// </summary>
		/// <param name="spanTicks"></param>
		protected void SetRemoteReferenceDateTime(long spanTicks)
		{
			// The span is applied to the local clock, so the rebuilt date is off by however long
			// the context took to arrive.
			mdtDateRefRemoteCopy = spanTicks == 0 ? DateTime.MinValue : new DateTime(DateTime.Now.Ticks - spanTicks);
		}

		#region MessageChecks

		protected bool CheckConnectingMessageState()
		{
			// A main in loopback does not wait for any connecting message.
			if (IsMain && IsLoopBack)
				return true;

            // Only the current mode's messages are checked; an empty set counts as ready.
            var messages = ConnectingMessages;
			foreach (enumMessageIds mesId in messages.Keys)
			{
				ConnectingMessage msg = messages[mesId];
				if (!msg.Done)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Checks the Dictionary of connecting messages whether all the messages are done.
		/// </summary>
		protected bool IsReadyState()
		{
			return CheckConnectingMessageState();
		}

		/// <summary>
		/// Checks the Dictionary of messages whether all the messages are done.
		/// </summary>
		protected bool CheckJalvinorMessageState()
		{
			foreach (string name in mJalvinorMsgs.Keys)
			{
				var msg = mJalvinorMsgs[name];
				if (!msg.Done)
				{
					return false;
				}
			}

			// An empty dictionary is reported as not done, so the state stays false until messages
			// are created.
			return mJalvinorMsgs.Count > 0;
		}

		/// <summary>
		/// Checks the Dictionary of messages whether all the version messages are done.
		/// </summary>
		protected bool CheckVersionMessageState()
		{
			foreach (string name in mJalvinorMsgs.Keys)
			{
				// Only names containing the version key are checked; the user message is skipped
				// but still counts toward the non-empty test below.
				if (name.IndexOf(KeyVersionMessage) < 0) continue;
				var msg = mJalvinorMsgs[name];
				if (!msg.Done)
				{
					return false;
				}
			}

			return mJalvinorMsgs.Count > 0;
		}

		protected void ResetConnectionMessageState(bool create)
		{
			// With create false and dictionaries present, only the current mode's flags change: a
			// main sends and waits for replies, a remote reads and replies. A mode other than Main
			// or Remote has no dictionary and the lookup throws.
			if (!create && mConnectingMessages.Count > 0)
			{
				// Set everything for what we are (main or remote)
				UnitModes UnitMode = this.UnitModeSetting.RawValue;

				bool BMain = UnitMode == UnitModes.Main;
				bool bRemote = UnitMode == UnitModes.Remote;

                var modeMessages = mConnectingMessages[UnitMode];
				foreach (enumMessageIds mesId in modeMessages.Keys)
				{
					ConnectingMessage msg = modeMessages[mesId];
					msg.SendIt = BMain;
					msg.WaitForReply = BMain;
					msg.ReadIt = bRemote;
					msg.Reply = bRemote;
				}
				return;
			}

			// Otherwise both dictionaries are rebuilt from scratch, dropping every message's
			// earlier state.
			mConnectingMessages.Clear();

			//Set default becomes Main or IDLE, not Remote
			ConnectingMessage mainLoc = new ConnectingMessage(enumMessageIds.MainLocation) { MessageNeededForReady = true };
            ConnectingMessage jobId = new ConnectingMessage(enumMessageIds.JobID);
            ConnectingMessage mainOper = new ConnectingMessage(enumMessageIds.MainOperator);
            ConnectingMessage remoteOper = new ConnectingMessage(enumMessageIds.RemoteOperator);
			ConnectingMessage remoteLoc = new ConnectingMessage(enumMessageIds.RemoteLocation);
            ConnectingMessage cableId = new ConnectingMessage(enumMessageIds.CableId);
            ConnectingMessage rule = new ConnectingMessage(enumMessageIds.Rule);

			//Create a new messages for the main
            Dictionary<enumMessageIds, ConnectingMessage> messages = new Dictionary<enumMessageIds, ConnectingMessage>(9);
			messages.Add(enumMessageIds.MainLocation, mainLoc);
			messages.Add(enumMessageIds.JobID, jobId);
			messages.Add(enumMessageIds.CableId, cableId);
			messages.Add(enumMessageIds.MainOperator, mainOper);
			messages.Add(enumMessageIds.RemoteLocation, remoteLoc);
			messages.Add(enumMessageIds.RemoteOperator, remoteOper);
			messages.Add(enumMessageIds.Rule, rule);
			mConnectingMessages.Add(UnitModes.Main, messages);

			messages = new Dictionary<enumMessageIds, ConnectingMessage>(9);
		    string emp = string.Empty;
            // Remote messages are built with an empty second argument, unlike the main's.
            jobId = new ConnectingMessage(enumMessageIds.JobID, emp);
            mainOper = new ConnectingMessage(enumMessageIds.MainOperator, emp);
			mainLoc = new ConnectingMessage(enumMessageIds.MainLocation, emp);
			remoteOper = new ConnectingMessage(enumMessageIds.RemoteOperator, emp);
			remoteLoc = new ConnectingMessage(enumMessageIds.RemoteLocation, emp);
			cableId = new ConnectingMessage(enumMessageIds.CableId, emp);
			rule = new ConnectingMessage(enumMessageIds.Rule, emp);

			//create a new messages for the Remote
			messages.Add(enumMessageIds.JobID, jobId);
			messages.Add(enumMessageIds.CableId, cableId);
			messages.Add(enumMessageIds.MainLocation, mainLoc);
			messages.Add(enumMessageIds.MainOperator, mainOper);
			messages.Add(enumMessageIds.RemoteLocation, remoteLoc);
			messages.Add(enumMessageIds.RemoteOperator, remoteOper);
			messages.Add(enumMessageIds.Rule, rule);
			mConnectingMessages.Add(UnitModes.Remote, messages);
		}

		protected void ResetJalvinorMessageState(List<string> verMsgs)
		{
			UnitModes unitMode = this.UnitModeSetting.RawValue;
			bool BMain = unitMode == UnitModes.Main;
			bool bRemote = unitMode == UnitModes.Remote;

			// All earlier messages are dropped; version messages are named by the key plus their
			// index, so three texts give KVM0, KVM1 and KVM2.
			mJalvinorMsgs.Clear();
			for (int i = verMsgs != null ? verMsgs.Count : 0, index = 0; index < i; ++index)
			{
				var name = KeyVersionMessage + index;
				CJalvinorMessage msg = null;
				
                // The main creates empty messages to ask with; the remote builds each with its
                // text from verMsgs to answer with.
                if (BMain)
					msg = new CJalvinorMessage(name);
				else
					msg = new CJalvinorMessage(name, verMsgs[index]);

				msg.SendIt = BMain;
				msg.WaitForReply = BMain;
				msg.ReadIt = bRemote;
				msg.Reply = bRemote;
				msg.Done = false;

				mJalvinorMsgs.Add(name, msg);
			}

			// The user message is always added, even when verMsgs is null or empty; it only
			// replies and its retries are capped at the maximum above.
			CJalvinorMessage userMsg = new CJalvinorMessage(KeyUserMessage);
			userMsg.SendIt = false;
			userMsg.WaitForReply = false;
			userMsg.ReadIt = false;
			userMsg.Reply = true;
			userMsg.Done = false;
			userMsg.MaxRetries = MAXIMUM_NUMBER_OF_MESSAGE_RETRIES;
			mJalvinorMsgs.Add(KeyUserMessage, userMsg);
		}

		#endregion

		#region OpRules

		protected void ResetCablingStandards(bool all)
		{
			// true clears standard selections on both ports, false only on the current one; the
			// user and application resets below split the same way.
			if (!all)
			{
				ResetCablingStandards(this.TestPortSetting.RawValue);
				return;
			}

			ResetCablingStandards(FiberTypes.Multimode);
			ResetCablingStandards(FiberTypes.Singlemode);
		}

		protected void ResetCablingStandards(FiberTypes testPort)
		{
			// Drops this port's selected standard-type rules with the flag false, where the user
			// reset passes true, then deselects the three fixed cabling category settings.
			mSelectedRules.RemoveAllByType(ATStandardsTypes.Cabling, testPort, false);

            var cablingTypes = new List<ATRulesTypes>(3){ ATRulesTypes.TIA, ATRulesTypes.ISO, ATRulesTypes.Other};
			for (int i = 0; i < cablingTypes.Count; ++i)
			{
				SettingString setting = mSRules.GetRulesSettingCabling(testPort, cablingTypes[i]);
				if (setting != null)
					setting.DeselectAll();
			}
		}

		protected void ResetUserCablingRules(bool all)
		{
			if (!all)
			{
				ResetUserCablingRules(this.TestPortSetting.RawValue);
				return;
			}

			ResetUserCablingRules(FiberTypes.Multimode);
			ResetUserCablingRules(FiberTypes.Singlemode);
		}

		protected void ResetUserCablingRules(FiberTypes testPort)
		{
			// Drops this port's selected user rules and deselects its user rule setting; missing
			// settings are skipped.
			mSelectedRules.RemoveAllByType(ATStandardsTypes.Cabling, testPort, true);
			SettingString usrSetting = mSRules.GetRulesSettingCabling(testPort, ATRulesTypes.User);
            if (usrSetting != null)
                usrSetting.DeselectAll();
		}

		protected void ResetAppRules(bool all)
		{
			if (!all)
			{
				ResetAppRules(this.TestPortSetting.RawValue);
				return;
			}

			ResetAppRules(FiberTypes.Multimode);
			ResetAppRules(FiberTypes.Singlemode);
		}

		protected void ResetAppRules(FiberTypes testPort)
		{
			// Application settings exist per category and per fiber type actual, so every pair for
			// the port is deselected.
			mSelectedRules.RemoveAllByType(ATStandardsTypes.Application, testPort, true);

			var appCatTypes = new List<ATRulesTypes>(5);
			var ftaTypes = new List<FiberTypeActual>();

            if (!RuleList.DetermineCatSpecTypes(ATStandards.RuleCatKeys2, testPort, ATStandardsTypes.Application, out appCatTypes, out ftaTypes))
				return;

			for (int i = 0; i < appCatTypes.Count; ++i)
			{
				var catType = appCatTypes[i];
				for (int j = 0; j < ftaTypes.Count; ++j)
				{
					var ftaType = ftaTypes[j];

					var rulesSetting = mSRules.GetRulesSettingApp(testPort, catType, ftaType);
					if (rulesSetting != null)
						rulesSetting.DeselectAll();
				}
			}
		}

		protected void MarkAll(FiberTypes testPort)
		{
			// Every application selection on both ports is cleared before this port's matching
			// rules are all selected.
			ResetAppRules(true);

			List<ATRulesTypes> appCatTypes = new List<ATRulesTypes>(5);
			List<FiberTypeActual> ftaTypes = new List<FiberTypeActual>();

            if (!RuleList.DetermineCatSpecTypes(ATStandards.RuleCatKeys2, testPort, ATStandardsTypes.Application, out appCatTypes, out ftaTypes))
				return;

			var appStrValue = new List<string>();
			SettingString rulesSetting = null;

			for (int i = 0; i < appCatTypes.Count; ++i)
			{
				var catType = appCatTypes[i];
				for (int j = 0; j < ftaTypes.Count; ++j)
				{
					var ftaType = ftaTypes[j];

					// Settings tied to another fiber type actual are skipped; those keyed None
					// apply to every fiber type.
					if (ftaType != FiberTypeActual.None && ftaType != this.FiberTypeActualSetting.RawValue)
						continue;

					rulesSetting = mSRules.GetRulesSettingApp(testPort, catType, ftaType);
					if (rulesSetting != null)
					{
						rulesSetting.SelectAll();
						var names = rulesSetting.SelectedNames();
						for (int n = 0; n < names.Count; ++n)
						{
							var name = names[n];
							// A rule name can appear in several categories; it is collected once.
							if (!appStrValue.Contains(name))
								appStrValue.Add(name);
						}
					}
				}
			}

			// Goes through the name setter, which resolves the names on the current port and
			// reselects the settings.
			this.SelectedApplicationRuleNames = appStrValue;
		}

		protected bool SetSerialNumbers(string myNewSN, string otherSN)
		{
			try
			{
			    // The new own serial goes into the version info first, so SerialNumber below
			    // returns it.
			    this.VersionInfo.InstrumentSN = myNewSN;

				var mySN = this.SerialNumber;
				var oSN = otherSN;
				// Which serial belongs to which unit depends on mode: on a main the other serial
				// is the remote's, on a remote it is the main's.
				var serialFromRemote = IsMain ? oSN : mySN;
				var serialFromMain = IsMain ? mySN : oSN;

				// If we are in direct connect case
				// (only one instrument unit involved)
				// then erase the remote SN because we don't have
				// to use it
				if (IsLoopBack)
					msRemoteSerialNumber = string.Empty;

				// The remote serial is taken when none is stored, or when a different non-empty
				// one arrives; an empty incoming serial never replaces a known one, and replacing
				// a known one resets the connection.
				if ((msRemoteSerialNumber == string.Empty) ||
					(msRemoteSerialNumber != serialFromRemote && serialFromRemote != string.Empty))
				{
					// So if the serial number is different than a valid old SN
					// then everything's reset.
					if (msRemoteSerialNumber != string.Empty)
						ResetConnectingState(true);

					msRemoteSerialNumber = serialFromRemote;
					RemoteModelInfo.SerialNumber = msRemoteSerialNumber;
				}

				if ((msMainSerialNumber == string.Empty) ||
					(msMainSerialNumber != serialFromMain && serialFromMain != string.Empty))
				{
					// On a remote, a changed non-empty main serial clears RemoteHasInfoFromMain.
					if (!IsMain && serialFromMain != string.Empty && msMainSerialNumber != serialFromMain)
						RemoteHasInfoFromMain = false;

					msMainSerialNumber = serialFromMain;
				}
			}
			catch (Exception exc)
			{
				// Any failure is logged and returned as false; serials already assigned before it
				// stay.
				ExceptionLogger.AddToDefLog(exc);
				return false;
			}

			return true;
		}

		protected virtual bool RemoteHasInfoFromMain
		{
			get { return msRemoteContext.RemoteHasInfoFromMain; }
			set { msRemoteContext.RemoteHasInfoFromMain = value; }
		}

		public void CheckTestMethod()
		{
			// With no setting for the port the value contains None, which forces a new method to
			// be chosen.
			var methodVal = this.TestMethodsSetting != null ? this.TestMethodsSetting.Value : @"None_None_None";
			bool needToRedoMethods = this.SelectedTestMethod == null || methodVal.IndexOf("None") >= 0;

			var typesToTry = new List<TestMethodTypes>(3);
			switch (this.SelectedCablingRuleType)
			{
				case ATRulesTypes.ISO:
					// needToRedoMethods is evaluated first, so a null method never reaches IsISO;
					// a non-ISO method under an ISO rule is replaced, and the TIA case works the
					// same way.
					needToRedoMethods = needToRedoMethods || !this.SelectedTestMethod.IsISO;
					if (needToRedoMethods)
					{
						typesToTry.Add(TestMethodTypes.ISOPreferred);
						typesToTry.Add(TestMethodTypes.ISOAlternative);
					}

					break;

				case ATRulesTypes.TIA:
					needToRedoMethods = needToRedoMethods || !this.SelectedTestMethod.IsTIA;
					if (needToRedoMethods)
					{
						typesToTry.Add(TestMethodTypes.TIAPreferred);
						typesToTry.Add(TestMethodTypes.TIAAlternative);
					}

					break;

				default:
					// For any other rule type the current method is kept when set; otherwise every
					// kind is tried.
					if (needToRedoMethods)
					{
						typesToTry.Add(TestMethodTypes.ISOPreferred);
						typesToTry.Add(TestMethodTypes.ISOAlternative);
						typesToTry.Add(TestMethodTypes.TIAPreferred);
						typesToTry.Add(TestMethodTypes.TIAAlternative);
						typesToTry.Add(TestMethodTypes.None);
					}
					break;
			}

			if (needToRedoMethods)
			{
				// Types are tried in order and the first list with an active method wins, so for
				// an ISO rule ISOPreferred beats ISOAlternative.
				for (int i = 0; i < typesToTry.Count; ++i)
				{
					var methods = this.TestMethods.GetMethods(typesToTry[i]);
					var method = methods != null ? methods.ActiveItem : null;
					if (method != null)
					{
						this.SelectedTestMethod = method;
						break;
					}
				}
			}
			else if (this.SelectedTestMethod != null)
				this.SelectedTestMethod.UpdateFTA(this.FTAInfo.FTA);

			if (this.SelectedTestMethod == null)
				mSelectedTestMethod = new TestMethod();
		}

		#endregion OpRules

		public void AddModifiedRules(RuleInfoList ruleInfos, RuleList rules)
		{
			// Each key is looked up in the given list first and then in the global catalog; keys
			// found in neither are skipped.
			foreach (var key in ruleInfos.Keys)
			{
				var ruleInfo = ruleInfos[key];
				Rule rule = null;

				if (rules.ContainsKey(key))
					rule = rules[key];

				if (rule == null)
					rule = ATStandards.GetRule(key);

				if (rule != null)
					AddModifiedRule(rule);
			}
		}

		public void AddModifiedRule(Rule rule)
		{
			// Rules of type None are ignored.
			if (rule.RuleType == ATRulesTypes.None)
				return;

			// Captured so the Rule message is queued only when the shown rule name actually
			// changes.
			string prevRuleName = this.SelectedCablingOrUserRuleName;

			// At most one user cabling rule and one standard cabling rule stay selected on the
			// current port; an application rule replaces an earlier entry with the same key.
			if (rule.IsEditableCabling)
				ResetUserCablingRules(false);
			else if (rule.IsCabling)
				ResetCablingStandards(false);
			else if (rule.IsApp && mSelectedRules.ContainsKey(rule.Key))
				mSelectedRules.RemoveByKey(rule.Key);

			// The selection holds a new Rule built from the given one; editable ones are also
			// registered in the catalog through SetRule.
			Rule flatRule = new Rule(rule);
            if(flatRule.IsEditable)
			    ATStandards.SetRule(flatRule, true);
            mSelectedRules.Add(flatRule);

			// The matching category setting is marked by name so settings stay in step with
			// mSelectedRules.
			SettingString setting = mSRules.GetRuleSetting(rule);
			if (setting != null)
				setting.SetSelected(rule.Name);

			if (IsMain && prevRuleName != this.SelectedCablingOrUserRuleName)
			{
				if (mConnectingMessages.Count > 1)
				{
					var conn = ConnectingMessages[enumMessageIds.Rule];
					conn.SendItWhenReady = true;
				}
			}
		}

		public ATDistance GetLength(Data_AT_TestResults testRes, bool bLeaveReferenceAlone)
		{
			// The reference's raw count is subtracted unless bLeaveReferenceAlone, the rest is
			// halved, and halved again for a two-unit test; counts at or below the reference give
			// 0. Example: 1000 counts with a reference of 200 give (1000 - 200) / 2 = 400, then
			// 200 for a two-unit test, passed on as 200000 with the index of refraction.
			Set_AT_Ref_1Type refR = this.RefForCurrentFiberType;
			float fudgedRef = 0f;
			if (!bLeaveReferenceAlone)
				fudgedRef = (float)refR.TestData.LengthRawCnts;

			float result = 0f;
			if (testRes.LengthRawCnts > fudgedRef)
			{
				result = (testRes.LengthRawCnts - fudgedRef) / 2;
				// Loopback is read from the stored test data, not from the current hardware
				// report.
				if (!mCurrentTestData.TestIsLoopBack)
					result /= 2;
			}

			ATDistance distance = new ATDistance((int)(result * 1000), this.IndexOfRefraction);
			// Shown in the unit chosen by the distance units setting.
			distance.DistanceUnits = this.DistanceUnitsSetting.RawValue;
			return distance;
		}

		/// <summary>
		/// Globally delete user rule
		/// </summary>
		public bool DeleteUserRule(string ruleKey, string ruleName)
		{
			// A rule found in the catalog must be a user rule; an unknown key is still processed
			// so a stale name can be removed.
			var rule = ATStandards.GetRule(ruleKey);
			if (rule != null && rule.RuleType != ATRulesTypes.User)
				return false;

			// Deselects the rule first when its name matches the current user rule.
			if (ruleName == SelectedUserRuleName)
				this.SelectedUserCablingRule = null; //deselect

			FiberTypes portType = this.TestPortSetting.RawValue;
			ATStandardsTypes stdType = ATStandardsTypes.Cabling;

			// The rule's own port and standards type pick the setting to edit; without a catalog
			// entry the current port and Standard are used.
			if (rule != null)
			{
				portType = rule.FiberType;
				stdType = rule.StandardsType;
			}

			SettingString userRuleSetting = mSRules.GetRuleSetting(portType, ATRulesTypes.User, stdType, FiberTypeActual.None);
			if (userRuleSetting != null)
				userRuleSetting.RemoveByValue(ruleName);

            // Returns what the catalog delete reports, even though the setting has already been
            // changed.
            bool success = ATStandards.DeleteRule(ruleKey, LocationSettings.RulesDir);
			return success;
		}
        
		public void SetupNewTest(bool setupFibers)
		{
			// Nothing changes while a reference test is running.
			if (IsTestReference)
			{
				//DoNotDoIt!!!
				return;
			}

			// Runs when fibers are requested or no job exists; each level is replaced only when
			// its identifier differs from the results settings, so an unchanged job, route or
			// cable keeps its content.
			if (setupFibers || this.TestJob == null)
			{
				if (this.TestJob == null || this.TestJob.Name != this.ResultsSettings.Job)
				{
                    this.TestJob = new JobClass(this.ResultsSettings.Job);
					this.TestJob.FileSchemaVersion = new Version(IO.OPM.Fbx.FbxFormat.CURRENT_SCHEMA_VERSION.ToString());
					this.TestJob.IsCertificationData = true;
				}

				if (mFibersUnderTest == null)
					mFibersUnderTest = new FiberList();
				mFibersUnderTest.Clear();

				var job = this.TestJob;
				job.Name = this.ResultsSettings.Job;
				if (job.ActiveRoute == null || job.ActiveRoute.ToString() != this.ResultsSettings.Route)
				{
					// Routes are cleared before a new route becomes active, and a new cable clears
					// the active route's cables first.
					job.Routes.Clear();
					job.ActiveRoute = new Jalvinor.CF.TestData.Route(this.ResultsSettings.Route);
				}

				if (job.ActiveCable == null || job.ActiveCable.CableID != this.ResultsSettings.CableID)
				{
					job.ActiveRoute.Cables.Clear();
					job.ActiveCable = new Jalvinor.CF.TestData.Cable(this.ResultsSettings.CableID);
				}

				// Only rules for the current test port are copied to the job.
				mSelectedRules.GetByFiberType(this.TestPortSetting.RawValue).CopyTo(job.Rules);
				job.Contractor.CompanyName = this.ResultsSettings.CompanyNameSetting.Value;
				job.Contractor.Operator1 = this.ResultsSettings.OperatorSetting.Value;
				job.Contractor.Operator2 = this.ResultsSettings.OperatorSetting2.Value;
				// The results file name is refreshed for the cable before the job takes it.
				this.ResultsSettings.UpdateCurrentFilename(ResultsItemType.Cable);
				job.Filename = this.ResultsSettings.CurrentResultsFilename;
				job.JobFound = true;
			}


			if (setupFibers)
			{
				// Wavelengths follow the dictionary's enumeration order: the first becomes
				// wavelength 1 and the second wavelength 2, or wavelength 1 again when only one
				// exists. With keys 850 and 1300 the index of refraction comes from 1300; with
				// only 850 both wavelengths are 850.
				var girs = FTAInfo.GIRValues;
				var wavelens = new List<int>(girs.Count);
				var sortGIRs = new SortedList<int, float>(girs.Count);
				foreach (var gir in girs)
				{
					wavelens.Add(gir.Key);
					sortGIRs.Add(gir.Key, gir.Value);
				}

				int wave1Index = wavelens.Count > 0 ? wavelens[0] : 0;
				int wave2Index = wavelens.Count > 1 ? wavelens[1] : wave1Index;

				//wave 1 is ID wavelength on SM case... IOR is Applicable.
				//For MM case, wave 1 is always First element, and IOR is 1.46801.... 
				//so wave2 is always used.
				IndexOfRefraction = girs[wave2Index];

				var cable = this.TestJob.ActiveCable;
				cable.Fibers.Clear();
				var testPort = this.TestPortSetting.RawValue;
				bool sameFbrNumber = IsSameFiberNumber;
				// Equal fiber numbers on both ends, or loopback, give one fiber record; otherwise
				// fiber 1 uses FiberNumber and fiber 2 FiberNumberRX.
				int fiberCount = sameFbrNumber || IsLoopBack ? 1 : 2;
				for (int i = 0; i < fiberCount; ++i)
				{
					int fiberNumber = (i == 0) ? this.ResultsSettings.FiberNumber : this.ResultsSettings.FiberNumberRX;
					// Each record carries the operators, port type, results file, test direction
					// and fiber type actual info current at this moment.
					var zfbr = new Fiber(fiberNumber);
					zfbr.Operator1 = this.ResultsSettings.OperatorSetting.Value;
					zfbr.Operator2 = this.ResultsSettings.OperatorSetting2.Value;
					zfbr.FiberType = testPort;

					cable.Fibers.Add(zfbr);

					zfbr.IsReadOnly = false;

					//Add current autotester results file to the fiber being tested
					zfbr.ContainedFileList.Add(Path.GetFileName(this.ResultsSettings.CurrentResultsFilename));

					zfbr.TestInDirection = mSTestIn.RawValue;

					//set the FTA type (fiber type actual) from local base
					zfbr.FiberTypeActualInfo = mFTAList[this.FiberTypeActualSetting.RawValue.ToString()];

                    // Measurement records start empty at wavelength 1 with the current mandrel
                    // size and marginal limit; ProcessTestData later replaces the length and adds
                    // power results.
                    zfbr.LengthMeasurement = new LengthMeasurement(wave1Index, 0.0);
                    zfbr.MandrelMeasurement = new MandrelMeasurement(this.MandrelSize);
                    zfbr.MandrelMeasurement.Wavelength = wave1Index;
                    zfbr.MarginalMeasurement = new MarginalMeasurement(wave1Index, this.MarginalLimit);
                    zfbr.MarginalMeasurement = new MarginalMeasurement(wave2Index, this.MarginalLimit);
					// Counts come from NumberOfConnections and NumberOfSplices as set when the
					// test is prepared.
					zfbr.NumberOfConnections = mnNumberOfConnections;
					zfbr.NumberOfSplices = mnNumberOfSplices;

					// Each fiber gets a new TestMethod built from the selected one.
					if (mSelectedTestMethod != null)
						zfbr.TestMethod = new TestMethod(mSelectedTestMethod);
				}

				// Makes the new records the fibers under test and syncs rules with the results
				// file.
				UpdateJobAndCableRules(true);
			}
		}

        /// <summary>
        /// Copies result data to active FUTs and compiles fiber info into InstrumentInfo 
        /// </summary>
		public void ProcessTestData()
		{
			// Runs only while fiber 1 or 2 is testing or ending and both the first fiber and the
			// test data exist; any other state returns without change.
			bool isTestingFiber1 = IsTestFiber1 || IsTestFiber1Ending;
			if ((!isTestingFiber1 && !IsTestFiber2 && !IsTestFiber2Ending) || mCurrentFUT == null || mCurrentTestData == null)
				return;

			Set_AT_Ref_1Type refB = RefForCurrentFiberType;
			Data_AT_TestResults refB1 = refB.TestData;
			Data_AT_1Wave waveData = refB1.WaveComm;
			Data_AT_1Wave waveData2 = refB1.WaveAlt1;

			Route testJobActiveRoute = this.TestJob.ActiveRoute;
			Cable testJobActiveCable = testJobActiveRoute.ActiveCable;
			Data_AT_TestData testDat = mCurrentTestData;
			bool bDateRefisLP = mCurrentTestData.TestIsLoopBack;
			// Registers the remote's model info before the main and remote entries are read back
			// below.
			SetInstrumentInfo(CreateModify.Created, RemoteModelInfo);
			CInstrumentInfo SMTLightSrcI = mUnitInstrumentInfo.ContainsKey(UnitModes.Main) ? mUnitInstrumentInfo[UnitModes.Main] : null;
			CInstrumentInfo SMTOptmeterI = mUnitInstrumentInfo.ContainsKey(UnitModes.Remote) ? mUnitInstrumentInfo[UnitModes.Remote] : null;
			// The remote is added as a second instrument only for a two-unit test with a known
			// remote model.
			bool useRemoteAsOptmeter = (!bDateRefisLP && SMTOptmeterI != null && SMTOptmeterI.ModelKey != string.Empty);

			Data_AT_TestResults current_AT_Info = isTestingFiber1 ? testDat.Fiber1 : testDat.Fiber2;
			DateTime dateOfTest = mCurrentTestData.DateOfTest;
			string sDateOfTest = mCurrentTestData.DateOfTestString; //for debugging
			bool bFunkyFbrNums = IsSameFiberNumber;
			// cElFiber receives the main-to-remote loss: the first fiber when testing fiber 1,
			// when both ends share one number or in loopback, else the second fiber.
			Fiber cElFiber = isTestingFiber1 || bFunkyFbrNums || IsLoopBack ? mCurrentFUT : mCurrentFUT2;
			cElFiber.DateOfTest = mCurrentTestData.DateOfTest;
			cElFiber.IsLoopBack = bDateRefisLP;

			Fiber DU_Fiber = null;
			if (!bDateRefisLP)
			{
				// DU_Fiber is the other record and gets the reverse-direction loss; with equal
				// fiber numbers both point to the first fiber.
				DU_Fiber = isTestingFiber1 && !bFunkyFbrNums ? mCurrentFUT2 : mCurrentFUT;
				DU_Fiber.DateOfTest = mCurrentTestData.DateOfTest;
				DU_Fiber.IsLoopBack = bDateRefisLP;
			}

			// Fiber description setup for both cases is mostly the same
			const int NUMBER_OF_WAVELENGTHS = 2; //only allow 2 wavelengths on AutoTest
			// waveRef starts at the test's first wavelength and moves to the alternate one at the
			// end of the first pass.
			Data_AT_1Wave waveRef = current_AT_Info.WaveComm;
			for (int wavelengthAscendIncrement = 0; wavelengthAscendIncrement < NUMBER_OF_WAVELENGTHS; wavelengthAscendIncrement++)
			{
				#region Add Power Measurements to the Working FEE (Fiber Element)

				// Each direction's measured loss is paired with the reference loss of the same
				// direction at the same wavelength index.
				double m2rLossAttributeToUse = wavelengthAscendIncrement == 0 ? waveData.R2M_Loss : waveData2.R2M_Loss;
				double r2mLossAttributeToUse = wavelengthAscendIncrement == 0 ? waveData.M2R_Loss : waveData2.M2R_Loss;

				int lossWavelengthToUse = waveRef.WaveLengthLiteral;

				#region MU (Mainunit) to RU (Remote unit)

				if (!bDateRefisLP)
				{
					// Main-to-remote loss exists only in a two-unit test and takes the results
					// direction as it is.
					var powLoss = new PowerMeasurement(lossWavelengthToUse, waveRef.M2R_Loss, r2mLossAttributeToUse);
					powLoss.Direction = (this.ResultsSettings.Direction == TestDirections.AToZ) ? TestDirections.AToZ : TestDirections.ZToA;
					powLoss.RefTimeStamp = refB.DateOfTest;
					powLoss.TimeStamp = dateOfTest;
					// The main is always listed as instrument; the remote is added only when
					// usable as the meter.
					powLoss.Instruments.Add(SMTLightSrcI);
					if (useRemoteAsOptmeter)
						powLoss.Instruments.Add(SMTOptmeterI);

					cElFiber.Measurements.Add(powLoss);
				}

				#endregion MU to RU

				// Continue with the R2M loss part
				var pw = new PowerMeasurement(lossWavelengthToUse,(waveRef.R2M_Loss), m2rLossAttributeToUse);
				if (!bDateRefisLP)
				{
					// Remote-to-main runs the other way, so its direction is the opposite of the
					// results direction.
					pw.Direction = this.ResultsSettings.Direction == TestDirections.AToZ ? TestDirections.ZToA : TestDirections.AToZ;
				}
				else
				{
                    // In loopback there is no second unit, so the direction instead tells fiber 1
                    // (Normal) from fiber 2 (Reverse).
                    pw.Direction = (isTestingFiber1) ? TestDirections.AToZ : TestDirections.ZToA;
				}

				pw.RefTimeStamp = refB.DateOfTest;
				pw.TimeStamp = dateOfTest;
				pw.Instruments.Add(SMTLightSrcI);

				if (!bDateRefisLP)
				{
					if (useRemoteAsOptmeter)
						pw.Instruments.Add(SMTOptmeterI);

					// In a two-unit test this loss goes to the other fiber record; in loopback it
					// stays on the tested one.
					DU_Fiber.Measurements.Add(pw);
				}
				else
				{
					cElFiber.Measurements.Add(pw);
				}
				#endregion
				#region Only Record Length Once!

				// Length is recorded once, on the first wavelength and only while fiber 1 is
				// tested, with the reference subtracted.
				if (wavelengthAscendIncrement == 0)
				{
                    if(isTestingFiber1)
                    {

                        ATDistance atDistanceResult = GetLength(current_AT_Info, false);

                        var lenMeas = new LengthMeasurement(atDistanceResult);
                        lenMeas.Wavelength = lossWavelengthToUse;
                        lenMeas.Direction = TestDirections.AToZ;
                        lenMeas.TimeStamp = dateOfTest;
                        lenMeas.Instruments.Add(SMTLightSrcI);
                        if (useRemoteAsOptmeter) lenMeas.Instruments.Add(SMTOptmeterI);
                        cElFiber.LengthMeasurement = lenMeas;

                        // The other fiber gets its own LengthMeasurement built from the same
                        // result.
                        if (!bDateRefisLP)
                            DU_Fiber.LengthMeasurement = new LengthMeasurement(lenMeas);
                    }
				}

				#endregion Only Record Length Once!

				waveRef = current_AT_Info.WaveAlt1;
			}
		}

		public int FindFiberNumber(int value, enumMessageIds conState)
		{
			// Queues the given connecting message for sending, then finds the next fiber number; a
			// missing message key or any other error is logged and the value comes back unchanged.
			try
			{
				this.ConnectingMessages[conState].SendItWhenReady = true;
				return FindFiberNumber(value);
			}
			catch(Exception exc)
			{
				ExceptionLogger.AddToDefLog(exc);
			}

			return value;
		}

		public void SetAndVerifyFiberNumbers(int fibernumber, bool setToNextIfEven)
		{
			// RX starts one above the fiber number; in a two-unit test DetermineMatedFibernumbers
			// may move both, while loopback keeps the pair, such as 5 and 6.
			var fiberNumberRX = fibernumber + 1; // needed to be compatible with Fiber::DetermineMatedFiberNumbers
			if (!IsLoopBack)
			{
				Fiber.DetermineMatedFibernumbers(ref fibernumber, out fiberNumberRX);
			}

            this.ResultsSettings.FiberNumber = fibernumber;
            this.ResultsSettings.FiberNumberRX = fiberNumberRX;
		}

		/// <summary>
		/// Empty hooks for derived classes; SetSerialNumbers calls the resetAll form when the
		/// remote serial changes.
		/// </summary>
		public virtual void ResetConnectingState()
		{}

        public virtual void ResetConnectingState(bool resetAll)
        {}

		#region Commands

		/// <summary>
		/// This and the other command members throw until a derived class overrides them.
		/// </summary>
		public virtual void RunAutotest(ATTestingStates whatToTest)
		{
			throw new Exception(@"The method or operation is not implemented.");
		}

		public virtual void SaveReference()
		{
			throw new Exception(@"The method or operation is not implemented.");
		}

		public virtual void ResetReference()
		{
			throw new Exception(@"The method or operation is not implemented.");
		}

		public virtual bool SendTextMessage(string text_message)
		{
			throw new Exception(@"The method or operation is not implemented.");
		}

		public virtual void ProcessContextData()
		{
			throw new Exception(@"The method or operation is not implemented.");
		}

		public virtual void TargetInit()
		{
			throw new Exception(@"The method or operation is not implemented.");
		}

		#endregion

		/// <summary>
		/// Loads Apps settings from previous run.
		/// </summary>
		/// <param name="appSet">Apps global settings</param>
		public override void LoadState(CFAppSettings appSet)
		{
			// Setting files load before the base state and the local keys; each key has its own
			// try, so a missing or bad entry leaves that setting at its current value.
			SettingsLoad();
			base.LoadState(appSet);

			#region Set Local Type Settings

			try { this.UnitModeSetting.RawValue = (UnitModes)appSet.GetSetting(@"Settings", @"MainOrRemote", (int)this.UnitModeSetting.RawValue); }
			catch { /* failure is acceptable, just means that it is the 'first time'} */ }

			// The test port is read as an int and narrowed to short before the enum cast.
			try { this.TestPortSetting.RawValue = (FiberTypes)(short)appSet.GetSetting(@"Settings", @"TestPort", (int)this.TestPortSetting.RawValue); }
            catch { /* failure is acceptable, just means that it is the 'first time'} */ }

			try { this.FiberTypeActualSetting.RawValue = (FiberTypeActual)appSet.GetSetting(@"Settings", @"FiberTypeActual", (int)this.FiberTypeActualSetting.RawValue); }
            catch { /* failure is acceptable, just means that it is the 'first time'} */ }

			try { this.TestInDirection = (TestInDirections)appSet.GetSetting(@"Settings", @"TestInDirection", (int)this.TestInDirection); }
			catch { }

			// Port, fiber type actual and direction are restored first because the rule and method
			// lookups below are keyed by them.
			string ruleKey = string.Empty;

			try
			{
				// Selections are cleared before restoring, so a saved key the catalog no longer
				// knows leaves nothing selected.
				ResetCablingStandards(true);

				ruleKey = appSet.GetSetting(@"Settings", @"CablingRuleKey", @"");
				if (ATStandards.SupportedStandards.ContainsKey(ruleKey))
				{
					this.SelectedCablingRule = ATStandards.SupportedStandards[ruleKey];
				}
			}
			catch { }

			try
			{
				ResetUserCablingRules(true);

				ruleKey = appSet.GetSetting(@"Settings", @"UserRuleKey", @"");
				if (ATStandards.SupportedStandards.ContainsKey(ruleKey))
				{
					this.SelectedUserCablingRule = ATStandards.SupportedStandards[ruleKey];
				}
			}
			catch { }

			try
			{
				// When the AppRuleKeys section comes back null every matching application rule is
				// selected through MarkAll; otherwise only saved keys still in the catalog are
				// selected.
				ResetAppRules(true);
				var allApp = appSet.GetAllSettingsWithKeys(@"AppRuleKeys");
				if (allApp != null)
				{
					var value = new RuleList();
					// Row 0 holds the keys and row 1 the values; GetUpperBound(1) is the index of
					// the last entry.
					for (int i = allApp.GetUpperBound(1), j = 0; j <= i; ++j)
					{
						var key = allApp[0, j];
						var name = allApp[1, j];
						if (ATStandards.SupportedStandards.ContainsKey(key))
						{
							value.Add(ATStandards.SupportedStandards[key]);
						}
					}

					this.SelectedApplicationRules = value;
				}
				else
				{
					MarkAll(this.TestPortSetting.RawValue);
				}
			}
			catch { }

			string key11;
			try
			{
				// Only a key found in the current port's method list is selected.
				key11 = appSet.GetSetting(@"Settings", @"TestMethod", this.TestMethodsSetting.Value);
				if (TestMethods.ContainsKey(key11))
				{
					this.TestMethodsSetting.SetSelected(key11);
				}
			}
			catch { }

			try
			{
				MandrelSizeSetting.RawValue = appSet.GetSetting(@"Settings", @"MandrelSize", MandrelSizeSetting.RawValue);
			}
			catch { }

			try
			{
				MarginalLimitSetting.RawValue = appSet.GetSetting(@"Settings", @"MarginalLimit", MarginalLimitSetting.RawValue);
			}
			catch { }

			string key12;
			try
			{
				// Load fiber connectors first, because that list may come with new values from the AppSettings.ini
				var dicts = new Dictionary<string, Dictionary<string, string>>(2);
				dicts.Add(@"FiberConnectors_Def", new Dictionary<string, string>());
				dicts.Add(@"FiberConnectors_Usr", new Dictionary<string, string>());
				var newValues = new List<string>();

				foreach(var item in dicts)
				{
					key12 = item.Key;
					var allFC = appSet.GetAllSettingsWithKeys(key12);

					var dict = item.Value;

					if (allFC != null)
					{
						for (int i = allFC.GetUpperBound(1), j = 0; j <= i; ++j)
						{
							var key = allFC[0, j];
							var value = allFC[1, j];
							newValues.Add(value);
							if (dict.ContainsKey(key))
								dict.Remove(key);
							dict.Add(key, value);
						}
					}
				}

				// If values are found, clear settings and resets them
				if (newValues.Count > 0)
				{
					// Only when some names were read are both ends cleared; the collected list is
					// then set on end 1.
					this.SFUTConnector1.Clear();
					this.SFUTConnector2.Clear();
					this.SFUTConnector1.SetValues(newValues.ToArray(), SettingState.NonStaticItem);
				}

				// After the list values are updated - can select index
				var selectedInx1 = appSet.GetSetting(@"Settings", @"FiberConnectorIdx1", this.SFUTConnector1.SelectedIndex);
				var selectedInx2 = appSet.GetSetting(@"Settings", @"FiberConnectorIdx2", this.SFUTConnector2.SelectedIndex);

				// Saved indexes are applied only when they fall inside the current value list;
				// otherwise the current selection stays.
				if (selectedInx1 >= 0 && selectedInx1 < this.SFUTConnector1.Values.Length)
					this.SFUTConnector1.SelectedIndex = selectedInx1;

				if (selectedInx2 >= 0 && selectedInx2 < this.SFUTConnector2.Values.Length)
					this.SFUTConnector2.SelectedIndex = selectedInx2;
			}
			catch (Exception exc)
			{
				var msg = @"Invalid FiberConectors using default:" + Environment.NewLine;
				ExceptionLogger.AddToDefLog(exc, msg, true);
			}

			#endregion

			#region FTACatalog

			try
			{
				// Each test method has its own section of entries named by cord type, an
				// underscore and a part, as SaveState writes them, for example Launch_Len.
				var count = this.TestMethods.Count;
				for (int index = 0; index < count; ++index)
				{
					var method = this.TestMethods[index];
					key12 = method.Key;
					var rawLine = appSet.GetAllSettingsWithKeys(key12);
					if (rawLine != null)
					{
						// The method whose key matches the saved method becomes the selected one
						// before its cords are filled in.
						if (key12 == this.TestMethodsSetting.Value)
						{
							this.SelectedTestMethod = method;
						}

						for (int i = rawLine.GetUpperBound(1), j = 0; j <= i; ++j)
						{
							var key = rawLine[0, j];
							string Key = rawLine[0, j];
							string[] words = Key.Split('_');
							if (words.Length > 1)
							{
								string cordName = words[0];
								string cordPortion = words[1];
								var cordType = CordTypes.Launch;

								// Entries whose first part is not a cord type name are skipped.
								if (!StringEnum.ParseEnumGeneric(ref cordType, cordName))
									continue;

								var cord = method.GetCord(cordType);
								var value = rawLine[1, j];
								// Con1 and Con2 hold connector names; the other parts are numbers
								// in invariant culture, FTA holding the enum value and Len a
								// length in feet.
								if (cordPortion == @"Con1" || cordPortion == @"Con2")
								{
									if (cordPortion == @"Con1") cord.FiberConnector1 = value;
									else cord.FiberConnector2 = value;
								}
								else
								{
									var valueF = float.Parse(value, CultureInfo.InvariantCulture);
									switch (cordPortion)
									{
										case @"FTA":
											cord.FiberTypeActual = (FiberTypeActual)(int)valueF;
											break;

										case @"Len":
											cord.LengthMeasurement.Length.SetInUnits(DistanceUnitTypes.Feet, valueF);
											break;
									}
								}
							}
						}
					}
				}

				// Rechecked after the cords are restored so the selection fits the loaded rule and
				// FTA.
				CheckTestMethod();

				try
				{
					// restore FTA Table
					var count2 = mFTAList.Count;
					for (int index = 0; index < count2; ++index)
					{
						var item = mFTAList[index];
						if (!item.IsUserDefined)
							continue;
						key12 = item.FTA.ToString();
						var rawLine = appSet.GetAllSettingsWithKeys(key12);
						if (rawLine != null)
						{
							for (int i = rawLine.GetUpperBound(1), j = 0; j <= i; ++j)
							{
								int key = Convert.ToInt32(rawLine[0, j], CultureInfo.InvariantCulture);
								var value = Convert.ToSingle(rawLine[1, j], CultureInfo.InvariantCulture);
								if (item.GIRValues.ContainsKey(key))
									item.GIRValues[key] = value;
							}
						}
					}

					if (count2 > 0)
					{
						// Makes the entry for the current fiber type actual active again.
						mFTAList.ActiveItemKey = this.FiberTypeActualSetting.RawValue.ToString();
					}
				}
				catch(Exception){}
			}
			catch (Exception Ex)
			{
				ExceptionLogger.AddToDefLog(Ex);
			}
			#endregion
		}

		/// <summary>
		/// Saves Apps settings to ini file.
		/// </summary>
		/// <param name="appSet">App settings object</param>
		public override void SaveState(CFAppSettings appSet)
		{
			// The startup XML, holding the indexes of refraction and the unit mode, is written
			// separately from the ini store.
			try { mSStartup.SaveToFile(msStartupFilename); }
            catch { /* failure is acceptable, just means that it is the 'first time'} */ }

			try { base.SaveState(appSet); }
            catch { /* failure is acceptable, just means that it is the 'first time'} */ }

			try
			{
				appSet.SetSetting(@"Settings", @"MainOrRemote", (int)this.UnitModeSetting.RawValue);
				appSet.SetSetting(@"Settings", @"TestPort", (int)this.TestPortSetting.RawValue);
				appSet.SetSetting(@"Settings", @"FiberTypeActual", (int)this.FiberTypeActualSetting.RawValue);
				appSet.SetSetting(@"Settings", @"TestInDirection", (int)this.TestInDirection);

				// A rule key is saved only while the catalog still knows it, else empty, so
				// LoadState restores nothing for it.
				string key = string.Empty;
				var rule = SelectedCablingRule;
				if (rule != null)
				{
					key = rule.Key;
					if (!ATStandards.SupportedStandards.ContainsKey(key))
						key = string.Empty;
				}

				appSet.SetSetting(@"Settings", @"CablingRuleKey", key);

				rule = SelectedUserCablingRule;
				key = string.Empty;
				if (rule != null)
				{
					key = rule.Key;
					if (!ATStandards.SupportedStandards.ContainsKey(key))
						key = string.Empty;
				}

				appSet.SetSetting(@"Settings", @"UserRuleKey", key);

				var appRulesKey = @"AppRuleKeys";
                var appRules = this.SelectedApplicationRules;
				// The section is removed first so deselected rules do not remain; the rule name is
				// stored as the value but LoadState reads only the key.
				appSet.RemoveSetting(appRulesKey);
				var count = appRules.Count;
				for (int index = 0; index < count; ++index)
				{
					rule = appRules[index];
					string ruleKey = rule.Key;
					if (ATStandards.SupportedStandards.ContainsKey(ruleKey))
					{
						appSet.SetSetting(appRulesKey, ruleKey, rule.Name);
					}
				}

				appSet.SetSetting(@"Settings", @"MandrelSize", MandrelSizeSetting.RawValue);
				appSet.SetSetting(@"Settings", @"MarginalLimit", MarginalLimitSetting.RawValue);

				appSet.SetSetting(@"Settings", @"TestMethod", this.TestMethodsSetting.Value);
				count = TestMethods.Count;

				for (int index = 0; index < count; ++index)
				{
					var method = TestMethods[index];
					key = method.Key;

					var line = method.LaunchCord;
					// Two passes write launch then receive cord entries; the calibration cord
					// saves only its length.
					for (int i = 0; i < 2; ++i)
					{
						var cordPortion = line.Type.ToString();
						appSet.SetSetting(key, cordPortion + @"_FTA", (int)line.FiberTypeActual);
						appSet.SetSetting(key, cordPortion + @"_Con1", line.FiberConnector1);
						appSet.SetSetting(key, cordPortion + @"_Con2", line.FiberConnector2);
						appSet.SetSetting(key, cordPortion + @"_Len", line.LengthMeasurement.Length.GetInUnits(DistanceUnitTypes.Feet));

						line = method.ReceiveCord;
					}
					line = method.CalibrationCord;
					appSet.SetSetting(key, line.Type.ToString() + @"_Len", line.LengthMeasurement.Length.GetInUnits(DistanceUnitTypes.Feet));
				}

				// save FTA Table
				count = mFTAList.Count;
				for (int index = 0; index < count; ++index)
				{
					var ftaInfo = mFTAList[index];
					key = ftaInfo.FTA.ToString();

					foreach (var gir in ftaInfo.GIRValues)
					{
						appSet.SetSetting(key, gir.Key.ToString(CultureInfo.InvariantCulture), gir.Value.ToString(CultureInfo.InvariantCulture));
					}
				}

				#region Save Fiber Connectors

				{
					var dicts = new Dictionary<string, Dictionary<string, string>>(2);
					// Connector lists come from end 1 only, matching LoadState, which fills end
					// 1's list; the selected index is saved for both ends.
					dicts.Add(@"FiberConnectors_Def", this.mSFUTConnectorsEnd1.DefConnectors);
					dicts.Add(@"FiberConnectors_Usr", this.mSFUTConnectorsEnd1.UsrConnectors);

					foreach(var item in dicts)
					{
						if (item.Value != null)
						{
							foreach (var kp in item.Value)
							{
								appSet.SetSetting(item.Key, kp.Key.ToString(CultureInfo.InvariantCulture), kp.Value);
							}
						}
					}

					appSet.SetSetting(@"Settings", @"FiberConnectorIdx1", this.mSFUTConnectorsEnd1.SelectedIndex);
					appSet.SetSetting(@"Settings", @"FiberConnectorIdx2", this.mSFUTConnectorsEnd2.SelectedIndex);
				}

				#endregion
			}
			catch(Exception exc)
			{
				ExceptionLogger.AddToDefLog(exc);
			}
		}

        public override string GetSettingsFilename()
        {
            AssemblyName aName = Assembly.GetExecutingAssembly().GetName();
            // Named after the assembly with an _autotest.ini suffix, in the assembly's folder.
            string settingsFileName = Path.Combine(Path.GetDirectoryName(aName.CodeBase), aName.Name + "_autotest.ini");
            return settingsFileName;
        }

		public override void Initialize()
		{
			base.Initialize();
		}

        /// <summary>
        /// Creates all of the SV settings used by the derived classes
        /// These will get loaded and saved by the generic file Settings class. 
        /// They get set to local ones once loaded.
        /// </summary>
        public override void CreateSettings(bool recreate)
        {
            base.CreateSettings(recreate);   //base calls Clear  so it must be done first

            // Rules and test method settings are created before the local settings; the mandrel
            // and marginal settings below replace any from an earlier call.
            UpdateRulesSettings();
            CreateTestMethods();
            #region Create local ones

            TestInDirections[] testInDirs = {TestInDirections.OneWay, TestInDirections.Both};
            mSTestIn = new IndexedSettingBase<StringEnumTestData, TestInDirections, int>(testInDirs, Localizer.GetString("lblTestIn"));
            // Duplex by default until LoadState restores a saved direction.
            mSTestIn.RawValue = TestInDirections.Both;

            //F:20070910.2 AutoTest values have different values than UV values
            string label = Localizer.GetString("lblMandrelSize");
            var minMS = 0;
            var maxMS = 50;
            // Mandrel sizes range from 0 to 50 with special labels for chosen values; 0 is
            // labelled as a user size.
            var mandrelSize = new SVBInt(17, minMS, maxMS, "0", "mm", label);
            mandrelSize.SetSpecialValues(17, @"Jalvinor(62.5) {0} mm");
            mandrelSize.SetSpecialValues(0, @"User(62.5) {0} mm");
            
            mandrelSize.SpecialValueFormat = true;
            mSMandrelSizes.Clear();
            mSMandrelSizes.Add(FiberTypeActual.OM1_62_5_125um, mandrelSize);
            
            // OM2, OM3 and OM3_Plus share one object, so changing the size for one changes all
            // three; OS1 and OS2 below share one too.
            mandrelSize = new SVBInt(22, minMS, maxMS, "0", "mm", label);
            mandrelSize.SetSpecialValues(22, @"Jalvinor(50) {0} mm");
            mandrelSize.SetSpecialValues(0, @"User(50) {0} mm");
            mandrelSize.SpecialValueFormat = true;
            mSMandrelSizes.Add(FiberTypeActual.OM2_50_125um, mandrelSize);
            mSMandrelSizes.Add(FiberTypeActual.OM3_LaserOptimized_50_125um, mandrelSize);
            mSMandrelSizes.Add(FiberTypeActual.OM3_Plus, mandrelSize);

            mandrelSize = new SVBInt(22, minMS, maxMS, "0", "mm", label);
            mandrelSize.SetSpecialValues(0, @"User {0} mm");
            mandrelSize.SpecialValueFormat = true;
            mSMandrelSizes.Add(FiberTypeActual.OM4_LaserOptimized_50_125um, mandrelSize);

            label = Localizer.GetString("lblLoopSize");
            mandrelSize = new SVBInt(30, minMS, maxMS, "0", "mm", label);
            mandrelSize.SetSpecialValues(30, mLoop_SM_Std);
            mandrelSize.SetSpecialValues(0, mLoop_SM_User);
            mandrelSize.SpecialValueFormat = true;
            mSMandrelSizes.Add(FiberTypeActual.OS1, mandrelSize);
            mSMandrelSizes.Add(FiberTypeActual.OS2, mandrelSize);

            mandrelSize = new SVBInt(30, minMS, maxMS, "0", "mm", label);
            mandrelSize.SetSpecialValues(0, mLoop_SM_User);
            mandrelSize.SpecialValueFormat = true;
            mSMandrelSizes.Add(FiberTypeActual.OS2_Plus, mandrelSize);

            label = Localizer.GetString("lblMarginalLimit");
            float marginalDefault = 0.0f;
            float min = 0f;
            float max = 99.99f;
            float increment = 0.01f;
            var decimals = 2;
            // Marginal limit runs from 0 to 99.99 dB in 0.01 steps with two decimals, default 0.
            mSMarginalLimit = new SVBFloat(min, min, marginalDefault, max, increment, decimals, "0.00", "dB", label);

            mSFUTConnectorsEnd1 = new FiberConnectors();
            mSFUTConnectorsEnd2 = new FiberConnectors();

            #endregion

            // The FTA list is replaced with a new one, so values set earlier stay gone until
            // LoadState restores them.
            mFTAList = CreateSupportedFTAValues();
        }

        protected void CreateTestMethods()
        {
            // Cord labels are static and shared by all TestMethod objects; cleared first so a
            // repeated call does not hit duplicate keys.
            TestMethod.DefaultLabels.Clear();
            TestMethod.DefaultLabels.Add(CordTypes.Launch, Localizer.GetString("LabelLaunchCord"));
            TestMethod.DefaultLabels.Add(CordTypes.Receive, Localizer.GetString("LabelReceiveCord"));
            TestMethod.DefaultLabels.Add(CordTypes.Calibration, Localizer.GetString("LabelCalibrationCord"));
            var portTypes = new List<FiberTypes>(2){ FiberTypes.Multimode, FiberTypes.Singlemode};
            string methodLabel = Localizer.GetString("lblTestMethod");
            for (int i = 0; i < portTypes.Count; ++i)
            {
                FiberTypes portType = portTypes[i];
                var keys = TestMethodList.GetSupportedTestMethodList(portType).Keys.ToArray();
                if (keys.Length < 0) continue;
                var setting = new SettingString(keys) { Label = methodLabel };
                var key = setting.DefaultValue;
                // A port without a default key gets no setting, and TestMethodsSetting then throws
                // for that port.
                if (!TestMethod.DefaultKeys.TryGetValue(portType, out key)) continue;
                setting.SetDefault(key);
                mSTestMethods.Add(portType, setting);
            }
        }

        public void UpdateRulesSettings()
        {
            // Reloads the rule catalog from the rules folder, then rebuilds every category setting
            // from it.
            ATStandards.LoadRules(LocationSettings.RulesDir);
            mSRules.Values.Clear();
            mSRules.Label = Localizer.GetString("lblRule");
            string strNone = Localizer.GetString("strNone");

            var cats = ATStandards.RuleCatKeys;
            foreach (var key in cats.Keys)
            {
                ATRulesTypes ruleType = ATRulesTypes.None;
                var ruleKeys = cats[key];
                var values = new List<string>(ruleKeys.Count);
                // Each category list starts with the localized none entry, then each rule name
                // once; keys with no rule are skipped.
                values.Add(strNone);
                for (int i = 0; i < ruleKeys.Count; ++i)
                {
                    var rule = ATStandards.SupportedStandards[ruleKeys[i]];
                    if (rule == null)
                        continue;

                    ruleType = rule.RuleType;

                    if (!values.Contains(rule.Name))
                        values.Add(rule.Name);
                }

                if (values.Count > 0)
                {
                    var setting = mSRules.Add(key, values);
                    // The label comes from the type of the last rule found in the category, or
                    // None when none was found.
                    setting.Label = Localizer.GetString(@"enum_ATRulesTypes." + ruleType.ToString());
                }
            }

            // Add User Rules settings
            var fiberTypes = new List<FiberTypes>(2) { FiberTypes.Singlemode, FiberTypes.Multimode };
            var stdTypes = new List<ATStandardsTypes>(2) { ATStandardsTypes.Application, ATStandardsTypes.Cabling };
            string label = Localizer.GetString("enum_ATRulesTypes.User");
            for (int i = 0; i < fiberTypes.Count; ++i)
            {
                for (int j = 0; j < stdTypes.Count; ++j)
                {
                    // Empty user rule settings are added for both ports and both standards types
                    // unless the catalog already has that category.
                    var key = mSRules.GetKey(fiberTypes[i], ATRulesTypes.User, stdTypes[j], FiberTypeActual.None);
                    if (cats.ContainsKey(key))
                        continue;

                    var values = new List<string>();
                    var setting = mSRules.Add(key, values);
                    setting.Label = label;
                }
            }
        }

		public virtual void SetDefault()
		{
			mbActive = false;
		}

		public virtual void SettingsLoad()
		{
			#region Load Set_AT_Factory (Mandatory)

			try
			{
                // The loaded flag is cleared first and set only after a successful read; a missing
                // or unreadable factory file leaves defaults and raises CriticalError.
                mFactorySettingsLoaded = false;
				this.mSFactory.SetDefault();

				if (File.Exists(msFactoryFilename))
				{
					mSFactory.InitializeFromFile(msFactoryFilename);
					mFactorySettingsLoaded = true;
				}
				else
				{
					// Serious problems... we can not run without factory settings. Shut down instrument!!
					OnCriticalError(new Exception("AutoTest Factory settings not found"));
				}
			}
			catch (Exception Ex)
			{
				this.mSFactory.SetDefault();

				// Serious problems... we can not run without factory settings. Shut down instrument!!
				OnCriticalError(new Exception("AutoTest Factory settings error:  " + Ex.Message));
			}

			#endregion

			#region Load Set_AT_Reference (Optional)

			// Reference and startup files are optional: a missing or unreadable file leaves
			// defaults without raising an error.
			try
			{
				try
				{
					mSRef.SetDefault();
					if (File.Exists(this.msRefFilename))
					{
						mSRef.InitializeFromFile(this.msRefFilename);
					}
				}
				catch
				{
					this.mSRef.SetDefault();
				}
			}
			finally
			{
				mSRefCopy.Copy(this.mSRef);
			}
			#endregion

			#region Load Set_AT_Setup (Optional)

			try
			{
				mSStartup.SetDefault();
				if (File.Exists(this.msStartupFilename))
				{
					mSStartup.InitializeFromFile(this.msStartupFilename);
				}
			}
			catch
			{
				this.mSStartup.SetDefault();
			}

			#endregion
		}

        public override Jalvinor.CF.TestData.JobClass CheckFileJob(string filename, bool forceUpdate)
		{
            // Creates the Ready job slot on first use with the current schema version.
            if (!mJobResults.ContainsKey(DataAcquisitionStates.File))
			{
                mJobResults.Add(DataAcquisitionStates.File, new Jalvinor.CF.TestData.JobClass(this.ResultsSettings.Job));
				this.FileJob.FileSchemaVersion = new Version(IO.OPM.Fbx.FbxFormat.CURRENT_SCHEMA_VERSION.ToString());
			}

			// An empty name means the current results file.
			if (filename == string.Empty)
				filename = this.ResultsSettings.CurrentResultsFilename;

			// The file is reopened when forced, when no job or no active cable is loaded, when the
			// last open found no job, or when the name differs; otherwise the cached job is
			// returned.
			if (forceUpdate || this.FileJob == null || !this.FileJob.JobFound || this.FileJob.ActiveCable == null || this.FileJob.Filename != filename)
			{
                FileJob = IO.OPM.Fbx.General.OpenFile(filename, true);
				if (this.FileJob.JobFound)
				{
                    // Rules are verified against the catalog only for certification data; unused
                    // rules are then removed and tolerances arranged.
                    if(FileJob.IsCertificationData)
					    RuleList.VerifyRules(ATStandards.SupportedStandards, this.FileJob);

					//  __Verify all relevant rule elements
					this.FileJob.RemoveUnusedRules();

					//  __Arrange relevant tolerance elements
                    JobList.ProcessRules(this.FileJob);
				}
			}

			return this.FileJob;
		}

        /// <summary>
        /// Calls CheckFileJob so that the current job on the instrument is concurrent with the one on the disk
        /// Then starting with value, provides acceptable numbers for both fiber numbers
        /// Fiber numbers are assured not to cross a Job/Route/Cable boundary (processed incrementally)
        /// </summary>
        /// <param name="value"> preferred starting value.</param>
        /// <returns>value of next fiber</returns>
		public override int FindFiberNumber(int value)
		{
			try
			{
                // The file name is updated for the cable first so the job read below belongs to
                // the current cable.
                ResultsSettings.UpdateCurrentFilename(ResultsItemType.Cable);
				#region Open Job File

				var serverFileJobClass = CheckFileJob(this.ResultsSettings.CurrentResultsFilename);

				#endregion

				#region Reset Next Fiber Number

				var found = value;
                // value is only the fallback on error: the next number is one above the last
                // active fiber in the file, or 1 for an empty cable. With fibers 1 to 12 saved, 13
                // is tried and then mated.
                var fiberList = (serverFileJobClass == null || !serverFileJobClass.JobFound) ? null : serverFileJobClass.ActiveFibers;
				if (fiberList != null && fiberList.Count > 0) // if there are fibers in the list
				{
					// max fiber number
					var lastFiber = fiberList[fiberList.Count - 1]; //get the last fiber
					found = lastFiber.FiberNumber + 1; // always 1 greater than the previous fiber tested
				}
				else
					found = 1; // default start number if there are no fibers saved in the cable

				SetAndVerifyFiberNumbers(found, true);

				#endregion Reset Next Fiber Number

				// Returns the fiber number after mating, which can differ from the number found.
				return this.ResultsSettings.FiberNumber;
			}
			catch (Exception Ex)
			{
				ExceptionLogger.AddToDefLog(Ex);
			}
			return value;
		}

        /// <summary>
        ///  Sets the TestJob and FileJob Rules to the mSelectedRules collection
        /// </summary>
        /// <param name="updateFile">Non-false will cause a comparison of the rules between the current cable and the saved cable.  If these differ (they normally do if the rue is different than the saved results) then the rules on the saved fiber are replaces by the ones on the instrument</param>
		public void UpdateJobAndCableRules(bool updateFile)
		{
			#region Update the Associated TestFile

			// The first two active fibers become the fibers under test; the second is null when
			// there are fewer than two.
			mCurrentFUT = this.TestJob.HasActiveFibers ? this.TestJob.ActiveFibers[0] : null;
			mCurrentFUT2 = this.TestJob.HasActiveFibers && this.TestJob.ActiveFibers.Count > 1 ? this.TestJob.ActiveFibers[1] : null;

			#region Cable Rules
			// Both rule lists are rebuilt from the selected rules for the job's active port: a
			// RuleInfo per rule on the cable and a new Rule on the job.
			if (this.TestJob.ActiveCable != null)
			{
				// What should we do with the existing rules?
				this.TestJob.Rules.Clear();
				this.TestJob.ActiveCable.Rules.Clear();

				var rules = mSelectedRules.GetByFiberType(this.TestJob.GetActiveTestPort());
				foreach (var key in rules.Keys)
				{
					var rule = rules[key];
					this.TestJob.ActiveCable.Rules.Add(new RuleInfo(rule));
					this.TestJob.Rules.Add(new Rule(rule));
				}

				this.TestJob.FileSchemaVersion.CompareTo(Jalvinor.CF.TestData.JobClass.ATDRuleCleanupVersion);
			}
			#endregion

			// Unused rules are pruned and tolerances arranged before the file job is refreshed.
			this.TestJob.RemoveUnusedRules();

			//  __Arrange relevant tolerance elements
            JobList.ProcessRules(this.TestJob);

			// current file JobClass should no longer be null
			CheckFileJob(this.ResultsSettings.CurrentResultsFilename);

			// Rules are pushed to the file only when requested, when the file holds certification
			// data and when both jobs have active fibers; the file job's rules then take the
			// instrument's.
			if (!updateFile || !this.FileJob.IsCertificationData || !this.FileJob.HasActiveFibers || !this.TestJob.HasActiveFibers)
				return;

			bool bIdentical = this.TestJob.ActiveCable.IsEquivalentCableTypes(this.FileJob.ActiveCable);
			if (!updateFile && !bIdentical)
				return;

			this.TestJob.Rules.CopyTo(this.FileJob.Rules);
			this.TestJob.ActiveCable.Rules.CopyTo(this.FileJob.ActiveCable.Rules);
			this.FileJob.RemoveUnusedRules();
			//  __Arrange relevant tolerance elements
			JobList.ProcessRules(this.FileJob);

			#endregion
		}

		#endregion Methods

		#region Events

		#region Implementation of IATBase

        /// <summary>
        /// Generic event to indicate main to remote connecting...
        /// </summary>
        public event EventHandler<ATHardwareStateEventArgs> ATHardwareStateChanged;
		protected virtual void OnATHardwareStateChanged(ATHardwareStates state, ATFirmwareTestErrors test_error, Data_AT_TestData data)
		{
		    // The state is stored before handlers run, so they read the new HardwareState.
		    mHardwareState = state;
            if (ATHardwareStateChanged != null)
                ATHardwareStateChanged(this, new ATHardwareStateEventArgs(state, test_error, data));
		}

        /// <summary>
        /// When unit shuts down due to inescapable error
        /// </summary>
		public event EventHandler<ExceptionEventArgs> CriticalError;
		protected virtual void OnCriticalError(Exception exc)
		{
			// Raised only when a handler is attached; without one the error goes nowhere.
			if (CriticalError != null)
				CriticalError(this, new ExceptionEventArgs(exc));
		}

        /// <summary>
        /// So App or client can put up a warning, tell the user something wrong
        /// </summary>
		public event EventHandler<ExceptionEventArgs> NonCriticalError;
		protected virtual void OnNonCriticalError(Exception exc)
		{
			if (NonCriticalError != null)
				NonCriticalError(this, new ExceptionEventArgs(exc));
		}

        /// <summary>
        /// like a MainApp wants to know how it is going...
        /// Client app may store this data for some reason...
        /// </summary>
		public event EventHandler<StringEventArgs> TextMsgReceived;
		protected virtual void OnTextMsgReceived(string data)
		{
			if (TextMsgReceived != null)
				TextMsgReceived(this, new StringEventArgs(data));
		}

		public event EventHandler<StringEventArgs> TimerStatusElapsed;
		protected virtual void OnTimerStatusElapsed(string data)
		{
			if (TimerStatusElapsed != null)
				TimerStatusElapsed(this, new StringEventArgs(data));
		}

		/// <summary>
		/// Returns true is someone is listening to this event
		/// </summary>
		public bool TimerStatusElapsedExists { get { return TimerStatusElapsed != null; } }

        /// <summary>
        /// Specific status events... generalized by above.
        /// A new client app is supposed to change this to use the above event instead
        /// </summary>
		public event EventHandler<ATConnectionStatusEventArgs> ConnectionStatusChanged;
		protected virtual void OnConnectionStatus(ATFirmwareLinkStates status)
		{
			if (ConnectionStatusChanged != null)
				ConnectionStatusChanged(this, new ATConnectionStatusEventArgs(status));
		}

		/// <summary>
		/// Specific status events... generalized by above.
		/// A new client app is supposed to change this to use the above event instead
		/// </summary>
		public event EventHandler<ATTestingStatusEventArgs> TestingStatusChanged;
		protected virtual void OnTestingStatus(ATFirmwareTestingStates status, ATFirmwareTestErrors error)
		{
			if (TestingStatusChanged != null)
				TestingStatusChanged(this, new ATTestingStatusEventArgs(status, error));
		}

        /// <summary>
        /// When test of both fibers, main handler calls to get results.
        /// Hardware clears this data buffer after call...
        /// The TestState property must be reset by this event handler.
        /// </summary>
		public event TestDataEventHandler TestDone;
		protected virtual void OnTestDone(Jalvinor.CF.AutoTest.Logic.Data_AT_TestData data)
		{
			if (TestDone != null)
				TestDone(this, data);
		}

		public virtual bool Active
		{
			get { return mbActive; }
			set
			{
				// Every change resets the last update report to defaults. Switching on without
				// factory settings raises CriticalError but still activates; the laser follows
				// mbActive in all cases, so after an exception it keeps the old state.
				try
				{
					mLastUpdateReport.SetDefault();

					if (value && !FactorySettingsLoaded)
					{
						OnCriticalError(new Exception("AutoTest Factory settings not yet loaded"));
					}

					mbActive = value;
				}
				catch (Exception Ex)
				{
					OnCriticalError(Ex);
				}
				finally
				{
					IsLaserOn = mbActive;
				}
			}
		}

		public virtual bool SaveIsValid
		{
			get { return mbSaveIsValid; }
			set { mbSaveIsValid = value; }
		}

		public virtual Set_AT_Setup CurrentSetup
		{
            // Factory setup for the current test port: single mode for SingleMode, multimode for
            // anything else.
            get { return (LsFiberType == FiberTypes.Singlemode) ? mSFactory.SingleMode : mSFactory.MultiMode; }
		}

		protected Data_AT_TestData mCurrentTestData;

		public virtual Data_AT_TestData CurrentTestData
		{
			get { return mCurrentTestData; }
			set { mCurrentTestData = value; }
		}

		protected bool mFactorySettingsLoaded;

		public virtual bool FactorySettingsLoaded
		{
			get { return mFactorySettingsLoaded; }
		}

		public virtual float IndexOfRefraction
		{
			// Kept per port in the startup settings, so the value SetupNewTest assigns is what
			// SaveState writes.
			get { return (this.TestPortSetting.RawValue == FiberTypes.Singlemode) ? mSStartup.IndexOfRefractionSM : mSStartup.IndexOfRefractionMM; }
			set
			{
                if (this.TestPortSetting.RawValue == FiberTypes.Singlemode)
                    mSStartup.IndexOfRefractionSM = value;
                else mSStartup.IndexOfRefractionMM = value;
			}
		}

        public ATFirmwareLinkStates LinkStatus
        {
            get { return (ATFirmwareLinkStates)mLastUpdateReport.LinkStatus; }
        }

        public string LinkStatusString
        {
            get { return mLastUpdateReport.LinkStatusString; }
        }

        public virtual FiberTypes LsFiberType
		{
			get { return this.TestPortSetting.RawValue; }
			set { this.TestPortSetting.RawValue = value; }
		}

		public virtual UnitModes MainOrRemoteOrIdle
		{
			get { return (UnitModes)mSStartup.MainOrRemoteOrIdle; }
			set
			{
				// Main and Remote mark the link detected; any other value marks it undetected and
				// stores Undefined.
				if (value == UnitModes.Remote)
				{
					mLastUpdateReport.LinkStatus = (int)ATFirmwareLinkStates.Detected;
					mSStartup.MainOrRemoteOrIdle = (int)UnitModes.Remote;
				}
				else if (value == UnitModes.Main)
				{
					mLastUpdateReport.LinkStatus = (int)ATFirmwareLinkStates.Detected;
					mSStartup.MainOrRemoteOrIdle = (int)UnitModes.Main;
				}
				else
				{
					mLastUpdateReport.LinkStatus = (int)ATFirmwareLinkStates.Idle;
					mSStartup.MainOrRemoteOrIdle = (int)UnitModes.Idle;
				}
			}
		}

		protected Set_AT_Reference mSRef;

		public virtual Set_AT_Reference ReferenceInfo
		{
			get { return mSRef; }
		}

        public override bool ReferenceIsOutDate
        {
            get
            {
                // Out of date only when the reference is OK and older than the time limit in
                // hours; IgnoreRefOutOfDate overrides this.
                if (this.mbIgnoreRefOutOfDate)
                    return false;

                TimeSpan refElapsedTime = DateTime.Now - (this.IsMain ? this.RefForCurrentFiberType.DateOfTest : mdtDateRefRemoteCopy);
                return this.ReferenceIsOK && refElapsedTime.TotalHours > mRefTimeLimit.TotalHours;
            }
        }

        public override bool ReferenceIsOK
        {
            get
            {
                // MinValue or MaxValue dates mean no reference. A remote checks only the date it
                // rebuilt; a main also needs the reference flag, a date before tomorrow, the same
                // remote serial, the same test method key and the same fiber type actual. Swapping
                // the remote unit or changing the method therefore invalidates the reference.
                DateTime dateOfTest = this.IsMain ? this.RefForCurrentFiberType.DateOfTest : mdtDateRefRemoteCopy;

                if (dateOfTest == DateTime.MinValue || dateOfTest == DateTime.MaxValue)
                    return false;
                
                if (!this.IsMain)
                    return true;
                  
                var refType = this.RefForCurrentFiberType;
                return refType.ReferenceIsOk && 
                       refType.DateOfTest < DateTime.Now.AddDays(1) && 
                       msRemoteSerialNumber == refType.RemoteSerialNumber && 
                       refType.TestMethod == this.TestMethodsSetting.Value && 
                       refType.SpecificFiberType == this.FiberTypeActualSetting.RawValue;
            }
        }

        public virtual Set_AT_Ref_1Type RefForCurrentFiberType
        {
            // One stored reference per test port.
            get { return mSRef.GetReference(this.LsFiberType); }
        }

        public virtual string SerialNumberFromMainUnit
		{
			get { return msMainSerialNumber; }
		}

		public virtual string SerialNumberFromRemoteUnit
		{
			get { return msRemoteSerialNumber; }
		}

		public virtual ATFirmwareTestingStates TestStatus
		{
			get { return (ATFirmwareTestingStates)mLastUpdateReport.TestStatus; }
		}

		public string TestStatusString
		{
			get { return mLastUpdateReport.TestStatusString; }
		}

        public virtual string TestErrorString
		{
			get
			{
				// Error text comes from the reference, fiber 1 or fiber 2 data according to the
				// testing state; ??? when no test is running.
				if (IsTestReference)
				{
                    return RefForCurrentFiberType.TestData.ErrorCodeString;
				}
				else if (IsTestFiber1 || IsTestFiber1Ending)
				{
					return mCurrentTestData.Fiber1.ErrorCodeString;
				}
				else if (IsTestFiber2 || IsTestFiber2Ending)
				{
					return mCurrentTestData.Fiber2.ErrorCodeString;
				}
				else
				{
					return "???";
				}
			}
		}
        
		public bool IsSameFiberNumber
		{
			get { return this.ResultsSettings.FiberNumber == this.ResultsSettings.FiberNumberRX; }
		}

		public ATTestingStates TestState
		{
			get { return mTestingState; }
			set { mTestingState = value; }
		}

		public bool IsTestIdle { get { return mTestingState == ATTestingStates.Idle; } }

		public bool IsTestFiber { get { return IsTestFiber1 || IsTestFiber2; } }

		public bool IsTestFiber1 { get { return mTestingState == ATTestingStates.Fiber1; } }
		public bool IsTestFiber2 { get { return mTestingState == ATTestingStates.Fiber2; } }

		public bool IsTestFiberStarting { get { return IsTestFiber1Starting || IsTestFiber2Starting; } }

		public bool IsTestFiber1Starting { get { return mTestingState == ATTestingStates.Fiber1Starting; } }
		public bool IsTestFiber2Starting { get { return mTestingState == ATTestingStates.Fiber2Starting; } }

		public bool IsTestFiberEnding { get { return IsTestFiber1Ending || IsTestFiber2Ending; } }

		public bool IsTestFiber1Ending { get { return mTestingState == ATTestingStates.Fiber1Ending; } }
		public bool IsTestFiber2Ending { get { return mTestingState == ATTestingStates.Fiber2Ending; } }

		public bool IsTestFiberDone { get { return IsTestFiber1Done || IsTestFiber2Done; } }

		public bool IsTestFiber1Done { get { return mTestingState == ATTestingStates.Fiber1Done; } }
		public bool IsTestFiber2Done { get { return mTestingState == ATTestingStates.Fiber2Done; } }

		public bool IsTestReference { get { return mTestingState == ATTestingStates.Reference; } }

		/// <summary>
		/// Fiber 2 counts as in progress as soon as fiber 1 is done in a duplex test.
		/// </summary>
		public bool IsTestFiber2InProgress { get { return (IsTestFiber1Done && IsDualTest) || IsTestFiber2Starting || IsTestFiber2 || IsTestFiber2Ending; } }

		/// <summary>
		/// Testing covers the starting, testing and ending hardware states; IsConnected adds Ready
		/// and Done.
		/// </summary>
		public override bool IsTesting { get { return (mHardwareState == ATHardwareStates.StartingTest) || (mHardwareState == ATHardwareStates.Testing) || (mHardwareState == ATHardwareStates.EndingTest); } }

		public bool IsDone { get { return mHardwareState == ATHardwareStates.Done; } }

		public bool IsIdle { get { return mHardwareState == ATHardwareStates.Idle; } }

		public bool IsLinking { get { return mHardwareState == ATHardwareStates.Linking; } }

		public bool IsSearching { get { return mHardwareState == ATHardwareStates.Searching; } }

		public bool IsReady { get { return mHardwareState == ATHardwareStates.Ready; } }

		public bool IsJustDetected { get { return this.mbJustDetected; } }

		public bool IsConnected { get { return (mHardwareState == ATHardwareStates.Ready) || IsTesting || (mHardwareState == ATHardwareStates.Done); } }
        
		/// <summary>
		/// Read from the last hardware report, so it changes with the next update.
		/// </summary>
		public bool IsLoopBack { get { return mLastUpdateReport.IsLoopBack; } }
        
		public bool IsDualTest
		{
			get { return this.TestInDirection == TestInDirections.Both; }
		}

		protected Set_AT_Context mSContext;

		public virtual Set_AT_Context ATContext
		{
			get { return mSContext; }
			set { mSContext = value; }
		}

		#endregion

		public virtual void Init(string port_name, int baud_rate, string path_to_files)
		{
			// Replaces port, baud rate and setup folder, creating the folder when missing, then
			// reloads the setting files from there; SaveState writes the startup file back there.
			msPortName = port_name;
			mnBaudRate = baud_rate;
			msPathToSetupFiles = path_to_files;
			if (!Directory.Exists(msPathToSetupFiles))
			{
				Directory.CreateDirectory(msPathToSetupFiles);
			}

			msStartupFilename = Path.Combine(msPathToSetupFiles, @"Set_AT_Startup.XML");
			msFactoryFilename = Path.Combine(msPathToSetupFiles, @"Set_AT_Factory.XML");
			msRefFilename = Path.Combine(msPathToSetupFiles, @"Set_AT_Reference.XML");

			SettingsLoad();
		}

		#endregion Events
	}
}
