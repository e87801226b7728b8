/*
 * Defines a test rule that rates fiber readings against per-wavelength loss limits and a length
 * limit, and writes the ratings back onto the fiber and its measurements. CheckStatus(Cable) runs
 * CheckStatus(Fiber) on every fiber. Each fiber first gets a Pass or Fail length rating from
 * CheckLengthThresh. CheckAllPowerMeasurements then rates each power reading through
 * EvaluateThreshold, using limits built by GetLossThresholds. For fiber loss rules, those limits
 * start from the LossThresholds table, are scaled by fiber length and are widened by connection
 * and splice allowances. Ratings are merged so that Fail outranks Marginal, Marginal outranks Pass
 * and any state outranks NotApplicable.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jalvinor.CF.TestData
{
	/// <summary>
	/// Rules are identified by Key, which is built from the test port fiber type followed by the
	/// name, and are ordered by comparing their ToString text.
	/// </summary>
	public class Rule : TestDataBase, IRule, IComparable
	{
		#region Constants

		/// <summary>
		/// Starting per-item allowances for new rules; GetConnectionLoss and GetSpliceLoss multiply
		/// them by the fiber's connection and splice counts.
		/// </summary>
		public const float DefaultLossPerConnection = 0.75f;
		public const float DefaultLossPerSplice = 0.30f;
		/// <summary>
		/// Parsed into System.Version by the name-and-thresholds constructor, so it must stay a
		/// valid version string.
		/// </summary>
		public const string CurrentRuleVersion = "1.0.1";
		#endregion // Constants

		#region Fields

		protected string msName;
		protected string msDescription;
		protected string msShortDescription;
		protected string msRev = string.Empty;
		protected FiberTypes mTestPort;
		protected ATRulesTypes mRuleType;
		protected ATStandardsTypes mStandardsType;
		protected RuleLossTypes mRuleLossType;
		protected LengthThresholdTypes mLengthThresholdType;
		protected FiberTypeActual mSpecificFiberType;
		protected UseTypes mUseType;
		protected float mLossPerConnectionThreshold = DefaultLossPerConnection;
		protected float mLossPerSpliceThreshold = DefaultLossPerSplice;
		protected PowerUnits mPowerUnits;
		/// <summary>
		/// Limits keyed by wavelength. For fiber loss rules each Max acts as a per-meter
		/// coefficient, because GetFiberLossThresholds multiplies it by the fiber length in meters.
		/// </summary>
		protected SortedList<int, LossData> mLossThresholds;
		/// <summary>
		/// Compared in US kilometers by CheckLengthThresh; while a length threshold type is set, a
		/// zero limit fails every valid length above zero.
		/// </summary>
		private Distance mLengthThreshold;
		private int mnMaxConnections;
		private int mnMaxSplices;
		private bool mEditable;
		private System.Version mVersion;

		#endregion // Fields

		#region Construction

		/// <summary>
		/// Starts with no wavelength limits and a zero length limit, so EvaluateThreshold returns
		/// NotApplicable for every reading until LossThresholds is filled.
		/// </summary>
		public Rule()
			: this(string.Empty, string.Empty, new SortedList<int, LossData>(), 0f)
		{
		}

		public Rule(string name, string description, SortedList<int, LossData> lossThresholds, float lengthThreshold)
		{
			msName = name;
			msDescription = description;
			mLossThresholds = lossThresholds;
			mLengthThreshold = new Distance(DistanceUnitTypes.Kilometers, lengthThreshold);
			mVersion = new Version(CurrentRuleVersion);
		}

		/// <summary>
		/// Rebuilds each threshold entry and the length limit, so edits on the copy leave the
		/// source untouched; a null table in the source leaves the copy's table null.
		/// </summary>
		public Rule(Rule rule)
		{
			msName = rule.msName;
			msDescription = rule.msDescription;
			msShortDescription = rule.msShortDescription;
			mTestPort = rule.mTestPort;
			mStandardsType = rule.mStandardsType;
			mRuleType = rule.mRuleType;
			mSpecificFiberType = rule.mSpecificFiberType;
			mRuleLossType = rule.mRuleLossType;
			mLengthThresholdType = rule.mLengthThresholdType;
			msRev = rule.msRev;
			mUseType = rule.mUseType;
			mEditable = rule.mEditable;
			mnMaxConnections = rule.mnMaxConnections;
			mnMaxSplices = rule.mnMaxSplices;
			if (rule.mLossThresholds != null)
			{
				mLossThresholds = new SortedList<int, LossData>(rule.mLossThresholds.Count);
				foreach (int key in rule.mLossThresholds.Keys)
				{
					LossData value1 = rule.mLossThresholds[key];
					LossData value2 = new LossData(value1.Max, value1.Min);
					mLossThresholds.Add(key, value2);
				}
			}
			mLengthThreshold = new Distance(rule.mLengthThreshold);
			mLossPerConnectionThreshold = rule.mLossPerConnectionThreshold;
			mLossPerSpliceThreshold = rule.mLossPerSpliceThreshold;
			mPowerUnits = rule.mPowerUnits;
			mVersion = rule.mVersion;
		}
		#endregion // Construction

		#region Properties

		public ATRulesTypes RuleType { get { return mRuleType; } set { mRuleType = value; } }
		public PowerUnits PowerUnit { get { return mPowerUnits; } set { mPowerUnits = value; } }
		public RuleLossTypes RuleLossType { get { return mRuleLossType; } set { mRuleLossType = value; } }
		public LengthThresholdTypes LengthThresholdType { get { return mLengthThresholdType; } set { mLengthThresholdType = value; } }
		public ATStandardsTypes StandardsType { get { return mStandardsType; } set { mStandardsType = value; } }
		public string Description { get { return msDescription; } set { msDescription = value; } }
		/// <summary>
		/// The fiber type is half of Key, so when IsReadOnly is true a differing value throws
		/// NotSupportedException; assigning the current value always passes.
		/// </summary>
		public FiberTypes FiberType 
		{ 
			get { return mTestPort; } 
			set 
			{
				if (mTestPort != value && this.IsReadOnly)
				{
					string msg = string.Format("TestPort set error: {0} cannot be changed to {1} while a member of 1 or more Rule lists.", mTestPort, value);
					throw new NotSupportedException(msg);
				}
				mTestPort = value; 
			} 
		}
		public FiberTypeActual SpecificFiberType { get { return mSpecificFiberType; } set { mSpecificFiberType = value; } }
		public UseTypes UseType { get { return mUseType; } set { mUseType = value; } }
		public string Rev { get { return msRev; } set { msRev = value; } }
		/// <summary>
		/// Name is the other half of Key and is guarded the same way as FiberType.
		/// </summary>
		public string Name 
		{ 
			get { return msName; } 
			set 
			{
				if (msName != value && this.IsReadOnly)
				{
					string msg = string.Format("Name set error: {0} cannot be changed to {1} while a member of 1 or more Rule lists.", msName, value);
					throw new NotSupportedException(msg);
				}
				msName = value; 
			} 
		}
		public SortedList<int, LossData> LossThresholds { get { return mLossThresholds; } set { mLossThresholds = value; } }
		public Distance LengthThreshold { get { return mLengthThreshold; } set { mLengthThreshold = value; } }
		public int MaxConnections { get { return mnMaxConnections; } set { mnMaxConnections = value; } }
		public int MaxSplices { get { return mnMaxSplices; } set { mnMaxSplices = value; } }
		/// <summary>
		/// Counts the laser-optimized OM3 and OM4 types as 50 um too, unlike
		/// FiberTypeActualInfo.Is50_125um, which only accepts OM2 and the 50 um user type.
		/// </summary>
		public bool Is50um
		{
			get { return (mSpecificFiberType == FiberTypeActual.MMUser50_125um
					|| mSpecificFiberType == FiberTypeActual.OM2_50_125um
					|| mSpecificFiberType == FiberTypeActual.OM3_LaserOptimized_50_125um
					|| mSpecificFiberType == FiberTypeActual.OM4_LaserOptimized_50_125um); }
		}

		public bool Is625um { get { return (mSpecificFiberType == FiberTypeActual.MMUser62_5_125um || mSpecificFiberType == FiberTypeActual.OM1_62_5_125um); } }
		public bool IsLO { get { return (mSpecificFiberType == FiberTypeActual.OM3_LaserOptimized_50_125um || mSpecificFiberType == FiberTypeActual.OM4_LaserOptimized_50_125um); } }
		public bool IsApp { get { return mStandardsType == ATStandardsTypes.Application; } }
		public bool IsAppMM { get { return IsApp && mTestPort == FiberTypes.Multimode; } }
		public bool IsAppSM { get { return IsApp && mTestPort == FiberTypes.Singlemode; } }
		public bool IsCabling { get { return mStandardsType == ATStandardsTypes.Cabling; } }
		public bool IsCablingMM { get { return IsCabling && mTestPort == FiberTypes.Multimode; } }
		public bool IsCablingSM { get { return IsCabling && mTestPort == FiberTypes.Singlemode; } }
		public bool IsEthernet { get { return mRuleType == ATRulesTypes.Ethernet; } }
		public bool IsFibreChannel { get { return mRuleType == ATRulesTypes.FibreChannel; } }
		public bool IsFDDIPMD { get { return mRuleType == ATRulesTypes.FDDIPMD; } }
		/// <summary>
		/// Matches only these two exact names, case-sensitively.
		/// </summary>
		public bool IsHoriz { get { return Name == "TIA-568-B-HORIZ" || Name == "TIA-568-C-HORIZ"; } }
		public bool IsEditable { get { return mEditable; } set { mEditable = value; } }
		public bool IsEditableApp { get { return IsEditable && mStandardsType == ATStandardsTypes.Application; } }
		public bool IsEditableCabling { get { return IsEditable && mStandardsType == ATStandardsTypes.Cabling; } }
		public bool IsNonEditableApp { get { return !IsEditable && mStandardsType == ATStandardsTypes.Application; } }
		public bool IsNonEditableCabling { get { return !IsEditable && mStandardsType == ATStandardsTypes.Cabling; } }
		public bool IsFiberLoss { get { return mRuleLossType == RuleLossTypes.FiberLoss; } }
		public bool IsTotalLoss { get { return mRuleLossType == RuleLossTypes.TotalLoss; } }
		public bool IsEN { get { return mRuleType == ATRulesTypes.EN; } }
		public bool IsISO { get { return mRuleType == ATRulesTypes.ISO; } }
		public bool IsTIA { get { return mRuleType == ATRulesTypes.TIA; } }
		/// <summary>
		/// Revision checks compare Rev exactly, so "b" or "B " do not match.
		/// </summary>
		public bool IsTIARevB { get { return IsTIA && msRev == "B"; } }
		public bool IsTIARevC { get { return IsTIA && msRev == "C"; } }
		public float LossPerConnectionThreshold
		{
			get { return mLossPerConnectionThreshold; }
			set { mLossPerConnectionThreshold = value; }
		}
		public float LossPerSpliceThreshold
		{
			get { return mLossPerSpliceThreshold; }
			set { mLossPerSpliceThreshold = value; }
		}
		public bool UseAppLength { get { return mLengthThresholdType == LengthThresholdTypes.Application; } }
		/// <summary>
		/// Editable rules always use the connection limit; other rules use it only when it is
		/// nonzero. UseMaxSplices below follows the same rule.
		/// </summary>
		public bool UseMaxConnections
		{
			get { return IsEditable || mnMaxConnections != 0; }
		}
		public bool UseMaxSplices
		{
			get { return IsEditable || mnMaxSplices != 0; }
		}
		public System.Version Version 
		{ 
			get { return mVersion; } 
			set { mVersion = value; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// A null fiber counts as zero connections. Example: 2 connections at the default 0.75 give
		/// 1.5.
		/// </summary>
		public float GetConnectionLoss(Fiber fiber)
		{
			int nConnections = (fiber != null) ? fiber.NumberOfConnections : 0;
			return nConnections * LossPerConnectionThreshold;
		}

		/// <summary>
		/// Same pattern as GetConnectionLoss; 3 splices at the default 0.30 give 0.9.
		/// </summary>
		public float GetSpliceLoss(Fiber fiber)
		{
			int nSplices = (fiber != null) ? fiber.NumberOfSplices : 0;
			return nSplices * LossPerSpliceThreshold;
		}

		public List<int> GetWavelengths()
		{
			return GetWavelengths(this);
		}

		/// <summary>
		/// Lists the wavelengths of this rule's threshold table in ascending order, because
		/// SortedList keeps its keys sorted.
		/// </summary>
		public List<int> GetWavelengths(Rule rule)
		{
			List<int> wavelengths = new List<int>();
			SortedList<int, LossData> dict = mLossThresholds;
			foreach (int key in dict.Keys)
			{
				wavelengths.Add(key);
			}
			return wavelengths;
		}

		/// <summary>
		/// Total loss rules get the fiber loss thresholds unchanged; fiber loss rules also get the
		/// connection and splice allowance added to every Max. Example: a 1000 m fiber with a
		/// 0.0035 coefficient gives Max 3.5, and 2 connections plus 3 splices add 1.5 + 0.9, for a
		/// limit of 5.9.
		/// </summary>
		public virtual SortedList<int, LossData> GetLossThresholds(Fiber fiber)
		{
			SortedList<int, LossData> sortedList = GetFiberLossThresholds(fiber);

			if (!this.IsFiberLoss)
			{
				return sortedList;
			}

			float fAdditionalLoss = GetConnectionLoss(fiber) + GetSpliceLoss(fiber);

			int nCount = sortedList.Keys.Count;
			for (int i = 0; i < nCount; i++)
			{
				int nWavelength = sortedList.Keys[i];
				LossData lossData = sortedList[nWavelength];
				lossData.Max += fAdditionalLoss;
				if (lossData.Min > 0f)
				{
					lossData.Min -= fAdditionalLoss;
				}
				sortedList[nWavelength] = lossData;	// update with additional loss values
			}

			return sortedList;
		}

		/// <summary>
		/// Builds limits only for wavelengths that the fiber has readings for and that the rule
		/// also defines, so the result can be smaller than either set.
		/// </summary>
		public virtual SortedList<int, LossData> GetFiberLossThresholds(Fiber fiber)
		{
			List<int> alWavelengths = fiber.GetWavelengths();
			int nCount = alWavelengths.Count;
			SortedList<int, LossData> sortedList = new SortedList<int, LossData>(nCount);

			//	first traverse the wavelengths that the fiber has measurements
			//	for build a lossdata list that matches those wavelengths
			//	continue to iterate once we determine to break out of the ruleset,
			//	because it complicates the algorithm because it has to be reset and
			//	the wavelengths for the fiber can be a subset, superset, or just
			//	one of the set of them that the ruleset contains.
			for (int i = 0; i < nCount; i++)
			{
				int nWavelength = alWavelengths[i];
				LossData lossData = new LossData(0f, 0f);

				if (this.LossThresholds.ContainsKey(nWavelength))
				{
					// Copying into a fresh LossData keeps the scaling below from altering the
					// rule's own table.
					this.LossThresholds[nWavelength].CopyTo(lossData);	// first get copy of threshold

					//	handle thresholds of array of values (dependent upon length)
					if (fiber != null && fiber.LengthMeasurement != null 
						&& fiber.LengthMeasurement.IsValid
						&& this.RuleLossType == RuleLossTypes.FiberLoss)
					{
						// Example: Max 0.0035 on a 1000 m fiber becomes 3.5; without a valid
						// length measurement, or for a total loss rule, Max stays as stored.
						float fLimit = fiber.Length.GetInUnits(DistanceUnitTypes.Meters) * lossData.Max;
						lossData.Max = fLimit;
						if (lossData.Min > 0f)
						{
							lossData.Min -= fLimit;
						}
					}

					//	add to threshold list
					sortedList.Add(nWavelength, lossData);
				}
			}

			return sortedList;
		}

		/// <summary>
		/// Check a cable's fibers to determine their status on the current ruleset
		/// re: out of range, or within thresholds, or measurements missing.  You
		/// must iterate over the fibers to determine which fibers have changed state.
		/// </summary>
		/// <param name="cable">Cable whose fibers are checked</param>
		/// <returns>the lowest threshold state of all fibers of the cable</returns>
        public virtual ThresholdStates CheckStatus(Cable cable)
        {
            // Starting at NotApplicable lets the first fiber's state replace it, and a cable with
            // no fibers returns NotApplicable.
            var result = ThresholdStates.NotApplicable;
            for (int i = 0; i < cable.Fibers.Count; i++)
            {
                Fiber fiber = cable.Fibers[i];
                // For cabling rules this also writes states onto each fiber and its power
                // readings.
                var fiberState = CheckStatus(fiber);
                result = DetermineLowThresholdState(result, fiberState);
            }
            return result;
        }
	
		/// <summary>
		/// Check a fiber's measurement results against the current ruleset settings
		/// resulting in setting the status and alerts on all measurements
		/// associated with the suggested fiber.
		/// </summary>
		/// <param name="fiber">Fiber that may have measurements</param>
		/// <returns>the lowest threshold state of the fiber's measurements</returns>
		public virtual ThresholdStates CheckStatus(Fiber fiber)
		{
			// NotApplicable is returned, with nothing written, when the rule's fiber type differs
			// from the fiber's or the fiber has no length measurement.
			ThresholdStates statusLow = ThresholdStates.NotApplicable;

			//	this ruleset must apply to the fiber passed in
			if (this.FiberType != fiber.FiberType || fiber.LengthMeasurement == null)
			{
				return statusLow;
			}

			//	on cabling rules the length status gets applied to the
			//	fiber and power status gets applied to the power
			//	measurements entirely.
			statusLow = GetLengthThreshState(fiber);

			//	if length status is specific and no high then we
			//	don't apply power thresholds because if power
			//	becomes priority, the length would get cleared.
			Dictionary<string, ThresholdStates> allStatuses = CheckAllPowerMeasurements(fiber);
			// Power statuses are computed above even when length fails, because the cabling branch
			// below still writes them onto the power measurements; only the merge is skipped, so a
			// length Fail always stands.
			if (statusLow != ThresholdStates.Fail)
			{
				foreach (KeyValuePair<string, ThresholdStates> kvp in allStatuses)
				{
					ThresholdStates statusPwr = kvp.Value;
					// Same merge as DetermineLowThresholdState. Example: starting from Pass,
					// readings of Marginal, then Pass, end at Marginal.
					if (statusLow != statusPwr && ThresholdStates.Fail != statusLow)
					{
						if (statusPwr == ThresholdStates.Fail ||
							statusPwr == ThresholdStates.Marginal || statusLow == ThresholdStates.NotApplicable)
						{
							statusLow = statusPwr;
						}
					}
				}
			}

			// Only cabling rules write results back; other rules just return the merged state.
			if (this.IsCabling)
			{
				//	find all power measurements and apply the thresholds
				foreach (KeyValuePair<string, ThresholdStates> kvp in allStatuses)
				{
					// Looks up each measurement by the key CheckAllPowerMeasurements stored;
					// entries that are not power measurements are skipped.
					PowerMeasurement pm = fiber.Measurements[kvp.Key] as PowerMeasurement;
					if (pm != null)
					{
						pm.ThresholdState = kvp.Value;
					}
				}

				fiber.ThresholdState = statusLow;
			}

			return statusLow;
		}

		/// <summary>
		/// Returns true, leaving the measurement untouched, when the rule has no length threshold
		/// type or the fiber has no valid length. Otherwise it stores limit minus length in US
		/// kilometers as ThresholdDiff. Example: a 2 km limit and a 2.5 km fiber give -0.5 and
		/// Fail, while exactly 2 km gives 0 and Pass.
		/// </summary>
		private bool CheckLengthThresh(Fiber fiber)
		{
			if (this.LengthThresholdType != LengthThresholdTypes.None
				&& fiber != null && fiber.LengthMeasurement != null 
				&& fiber.LengthMeasurement.IsValid)
			{
				double lenDiff = 0d;
				if (fiber != null && fiber.LengthMeasurement != null && fiber.LengthMeasurement.IsValid)
				{
					lenDiff = this.LengthThreshold.GetInUnits(DistanceUnitTypes.Kilometers)
						- fiber.Length.GetInUnits(DistanceUnitTypes.Kilometers);
				}
				ThresholdStates resultStatus = (lenDiff >= 0d) ? ThresholdStates.Pass : ThresholdStates.Fail;
				fiber.LengthMeasurement.ThresholdDiff = lenDiff;
				fiber.LengthMeasurement.ThresholdState = resultStatus;

				return (resultStatus == ThresholdStates.Pass);
			}
			return true;
		}

		/// <summary>
		/// Maps CheckLengthThresh to Pass or Fail, so a fiber with no length rule or no valid
		/// length still counts as Pass.
		/// </summary>
		public ThresholdStates GetLengthThreshState(Fiber fiber)
		{
			if (this.CheckLengthThresh(fiber))
			{
				return ThresholdStates.Pass;
			}
			else
			{
				return ThresholdStates.Fail;
			}
		}
		
		/// <summary>
		/// Rates every power measurement of the fiber against GetLossThresholds limits and keys the
		/// result by the measurement's Key. Dictionary.Add throws ArgumentException if two
		/// measurements share a key.
		/// </summary>
		public Dictionary<string, ThresholdStates> CheckAllPowerMeasurements(Fiber fiber)
		{
			//	convert marginal measurement to a limit
			Dictionary<string, ThresholdStates> resultDict = new Dictionary<string, ThresholdStates>();
			LossData ldMargLimit = new LossData((fiber.MarginalMeasurement != null) ? (float)fiber.MarginalMeasurement.Power : 0f, 0f);
			SortedList<int, LossData> list = this.GetLossThresholds(fiber);
			foreach (MeasurementBase meas in fiber.Measurements)
			{
				PowerMeasurement pm = meas as PowerMeasurement;
				if (pm != null)
				{
					// A wavelength missing from the limits gets a zero limit; EvaluateThreshold
					// still returns NotApplicable when the rule itself lacks that wavelength.
					LossData lossLimit = list.ContainsKey(pm.Wavelength) ? list[pm.Wavelength] : new LossData(0f, 0f);
					resultDict.Add(pm.Key, EvaluateThreshold(pm, ldMargLimit, lossLimit));
				}
			}
			return resultDict;
		}

		/// <summary>
		/// Only Max of the marginal threshold is read, and it takes effect only when it is greater
		/// than zero.
		/// </summary>
		public virtual ThresholdStates EvaluateThreshold(PowerMeasurement pwr, LossData marginalThreshold, LossData lossThreshold)
		{
			ThresholdStates status = ThresholdStates.NotApplicable;

			//	must support this wavelength
			if (!this.mLossThresholds.ContainsKey(pwr.Wavelength))
			{
				return status;
			}

			// A reading flagged as power high or low fails at once, and ThresholdDiff is left
			// unchanged.
			if (pwr.IsPowerHigh || pwr.IsPowerLow)
			{
				return ThresholdStates.Fail;
			}

			LossData threshold = lossThreshold;
			//	determine result by applying threshholds corresponding to wavelength
			float fMax = threshold.Max;

			bool bUseMargLimit = (marginalThreshold.Max > 0f);
			float fMeasValue = (float)pwr.Loss;
			float fMargValue = (bUseMargLimit) ? marginalThreshold.Max : 0f;	// marginal max value of the indicated wavelength
			// Example: Max 2.0 and marginal 0.5 give a high threshold of 1.5. A loss of 1.2 passes
			// with diff 0.3, 1.7 is Marginal with diff 0.2, and 2.1 fails. With no marginal limit,
			// any loss below Max passes and the rest fail.
			float fHiThresh = fMax - fMargValue;		// high threshold minus marginal limit
			bool bIsHiPass = (fMeasValue < fHiThresh);
			//	note that hilo is the high threshold with the marginal value subtracted from it
			bool bIsHiLoPass = (!bIsHiPass && bUseMargLimit) && (fMeasValue < fMax);
			// The diff is measured from the lowered threshold, not from Max, and is never
			// negative, so it does not show which side the reading fell on.
			pwr.ThresholdDiff = Math.Abs(fHiThresh - fMeasValue);

			status = (bIsHiLoPass) ? ThresholdStates.Marginal : (bIsHiPass) ? ThresholdStates.Pass : ThresholdStates.Fail;

			return status;
		}

		/// <summary>
		/// Rates a single reading with limits from the fiber's GetLossLimits instead of this rule's
		/// GetLossThresholds; the marginal value is built as in CheckAllPowerMeasurements.
		/// </summary>
		public virtual ThresholdStates EvaluateThreshold(Fiber fiber, PowerMeasurement pwr)
		{
			LossData ldMargLimit = new LossData((fiber.MarginalMeasurement != null) ? (float)fiber.MarginalMeasurement.Power : 0f, 0f);
			SortedList<int, LossData> list = fiber.GetLossLimits(this);
			LossData lossLimit = list.ContainsKey(pwr.Wavelength) ? list[pwr.Wavelength] : new LossData(0f, 0f);
			return EvaluateThreshold(pwr, ldMargLimit, lossLimit);
		}

		/// <summary>
		/// This method does not mean to mix types of fiber types, because
		/// the rule will be limited to the fiber type it was selected for.
		/// </summary>
		/// <param name="dest"></param>
		public virtual void CopyTo(Rule dest)
		{
			// Sameness is judged by ToString text through CompareTo and by the copied fields
			// ToString leaves out, so only a destination equal in all of them is left as it is.
			if (this.CompareTo(dest) == 0 && msShortDescription == dest.msShortDescription
				&& mLengthThresholdType == dest.mLengthThresholdType && msRev == dest.msRev
				&& mUseType == dest.mUseType && mEditable == dest.mEditable
				&& mnMaxConnections == dest.mnMaxConnections && mnMaxSplices == dest.mnMaxSplices
				&& mLossPerConnectionThreshold == dest.mLossPerConnectionThreshold
				&& mLossPerSpliceThreshold == dest.mLossPerSpliceThreshold)
			{
				return;
			}

			// Name and FiberType go through their setters, so a read-only destination can throw
			// NotSupportedException here; Name is set first, so a throw on FiberType leaves the
			// new name applied.
			dest.Name = msName;
			dest.Description = msDescription;
			dest.msShortDescription = msShortDescription;
			dest.FiberType = this.mTestPort;
			dest.StandardsType = this.mStandardsType;
			dest.RuleType = this.mRuleType;
			dest.mSpecificFiberType = this.mSpecificFiberType;
			dest.RuleLossType = this.mRuleLossType;
			dest.LengthThresholdType = this.mLengthThresholdType;
			dest.msRev = this.msRev;
			dest.mUseType = this.mUseType;
			dest.mEditable = this.mEditable;
			dest.mnMaxConnections = this.mnMaxConnections;
			dest.mnMaxSplices = this.mnMaxSplices;
			// Cleared first so that a null source table leaves the destination table null;
			// otherwise each entry is copied.
			dest.LossThresholds = null;
			if (mLossThresholds != null)
			{
				dest.LossThresholds = new SortedList<int,LossData>();
				foreach (int key in mLossThresholds.Keys)
				{
					LossData lossData = mLossThresholds[key];
					LossData destData = new LossData(lossData.Max, lossData.Min);
					dest.LossThresholds.Add(key, destData);
				}
			}
			dest.LengthThreshold = new Distance(mLengthThreshold);
			dest.mLossPerConnectionThreshold = mLossPerConnectionThreshold;
			dest.mLossPerSpliceThreshold = mLossPerSpliceThreshold;
			dest.PowerUnit = this.mPowerUnits;
		}
		#endregion // Methods

		#region TestDataBase Overrides

		/// <summary>
		/// Computed on every read, so it follows the current FiberType and Name.
		/// </summary>
		public override string Key { get { return MakeKey(); } }

		protected override string MakeKey()
		{
			return mTestPort.ToString() + msName;
		}

		/// <summary>
		/// This text drives CompareTo and, with the fields it leaves out, CopyTo, so adding or
		/// removing fields here changes rule ordering. Connection and splice allowances are
		/// printed only for fiber loss rules, so they never tell total loss rules apart in order.
		/// </summary>
		public override string ToString()
		{
			string data = ", {0}";
			StringBuilder builder = new StringBuilder();
			builder.Append(base.ToString());
			builder.Append(string.Format(data, Name));
			builder.Append(string.Format(data, Description));
			builder.Append(", [ Thresh: ");
			if (mLossThresholds != null)
			{
				foreach (int key in this.mLossThresholds.Keys)
				{
					builder.Append(string.Format(", {0}: {1}", key, mLossThresholds[key]));
				}
			}
			builder.Append("] ");
			builder.Append(string.Format(data, LengthThreshold.InCurrentUnits));
			builder.Append(string.Format(data, RuleType));
			builder.Append(string.Format(data, StandardsType));
			builder.Append(string.Format(data, RuleLossType));
			builder.Append(string.Format(data, SpecificFiberType));
			builder.Append(string.Format(data, LengthThreshold.DistanceUnits));
			builder.Append(string.Format(data, PowerUnit));
			builder.Append(string.Format(data, this.FiberType));
			if (IsFiberLoss)
			{
				builder.Append(string.Format(data, LossPerConnectionThreshold));
				builder.Append(string.Format(data, LossPerSpliceThreshold));
			}
			return builder.ToString();
		}
		#endregion // TestDataBase Overrides

		#region Static Support Methods

		/// <summary>
		/// Merges two states by severity: Fail is kept once reached, Fail or Marginal replace any
		/// other state, and any state replaces NotApplicable. Example: NotApplicable then Pass
		/// gives Pass, Pass then Marginal gives Marginal, and Marginal then Pass stays Marginal.
		/// </summary>
		public static ThresholdStates DetermineLowThresholdState(ThresholdStates curState, ThresholdStates newState)
		{
			if (curState != newState && curState != ThresholdStates.Fail)
			{
				if (newState == ThresholdStates.Fail
					|| newState == ThresholdStates.Marginal || curState == ThresholdStates.NotApplicable)
				{
					curState = newState;
				}
			}
			return curState;
		}

		#endregion // Static Support Methods

		#region IComparable Members

		/// <summary>
		/// Any argument that is not a Rule, including null, sorts as -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is Rule)
			{
				Rule rule = obj as Rule;
				if (rule == null)
				{
					return -1;
				}
				return CompareTo(rule);
			}
			return -1;
		}

		/// <summary>
		/// Culture-sensitive comparison of ToString texts, so two rules that differ only in fields
		/// ToString leaves out compare as 0.
		/// </summary>
		public int CompareTo(Rule obj)
		{
			return this.ToString().CompareTo(obj.ToString());
		}

		#endregion
	}
}
