/*
 * Keeps the pass/fail rules attached to a cable, keyed by fiber type plus rule name, and picks
 * them out by fiber type, standards kind, rule family and a fiber size test applied to the rule
 * name. GetOrderedAppRules chains the per-family filters into one list in a fixed order, starting
 * with the editable application rules. Add keeps at most one cabling standard of each kind, user
 * and non-user, so copying or merging lists through it also replaces cabling standards. The static
 * VerifyRules overloads walk a job's routes and cables and overwrite each cable rule's fiber type,
 * rule type and standards type with those of the matching job standard.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData
{
    #region Class
    public class RuleInfoList : GenericList<RuleInfo>
    {
        public RuleInfoList()
            : base() { }
        /// <summary>
        /// base(list) runs first, then CopyTo clears this list and refills it with fresh RuleInfo
        /// copies, so the new list shares no rule objects with list; list must be non-null.
        /// </summary>
        public RuleInfoList(RuleInfoList list)
            : base(list) { list.CopyTo(this); }

        #region Methods

        /// <summary>
        /// Shared form of the per-family filters: a rule is kept when its fiber type matches,
        /// ruleTypeMethod accepts it and ftaMethod accepts its name, e.g. IsEthernetRule with
        /// FiberTypeActualInfo.IsLaserOptimized4 gives GetEthernetRulesLO4.
        /// </summary>
        private RuleInfoList GetRulesOfType(FiberTypes fiberType, GenIsRuleMethod ruleTypeMethod,
            GenIsFTAMethod ftaMethod)
        {
            RuleInfoList rulesList = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if (rule.FiberType == fiberType && ruleTypeMethod(rule) && ftaMethod(rule.Name))
                {
                    rulesList.Add(rule);
                }
            }

            return rulesList;
        }

        /// <summary>
        /// GenGetMethod matches the public per-family getters so GetOrderedAppRules can queue them;
        /// the other two match the family tests and the FiberTypeActualInfo name tests that
        /// GetRulesOfType takes.
        /// </summary>
        private delegate RuleInfoList GenGetMethod(FiberTypes testPort);
        private delegate bool GenIsRuleMethod(RuleInfo rule);
        private delegate bool GenIsFTAMethod(string ruleName);


        /// <summary>
        /// Returns the first non-user cabling standard in stored order, falling back to the user
        /// cabling standard and then null; fiber type is not checked here.
        /// </summary>
        public RuleInfo GetCablingStandard()
        {
            foreach (RuleInfo rInfo in mItems.Values)
            {
                if ((rInfo.StandardsType == ATStandardsTypes.Cabling) && (rInfo.RulesType != ATRulesTypes.User))
                {
                    return rInfo;
                }
            }
            return GetUserStandard();
        }
        /// <summary>
        /// Same search restricted to rules for testPort, with the fallback also restricted to
        /// testPort.
        /// </summary>
        public RuleInfo GetCablingStandard(FiberTypes testPort)
        {
            foreach (RuleInfo rInfo in mItems.Values)
            {
                if ((rInfo.StandardsType == ATStandardsTypes.Cabling) && (rInfo.RulesType != ATRulesTypes.User) && (rInfo.FiberType == testPort))
                {
                    return rInfo;
                }
            }
            return GetUserStandard(testPort);
        }
        /// <summary>
        /// First cabling standard of user type, or null when the list has none.
        /// </summary>
        public RuleInfo GetUserStandard()
        {
            foreach (RuleInfo rInfo in mItems.Values)
            {
                if ((rInfo.StandardsType == ATStandardsTypes.Cabling) && (rInfo.RulesType == ATRulesTypes.User))
                {
                    return rInfo;
                }
            }
            return null;
        }
        public RuleInfo GetUserStandard(FiberTypes testPort)
        {
            foreach (RuleInfo rInfo in mItems.Values)
            {
                if ((rInfo.StandardsType == ATStandardsTypes.Cabling) && (rInfo.RulesType == ATRulesTypes.User) && (rInfo.FiberType == testPort))
                {
                    return rInfo;
                }
            }
            return null;
        }


        /// <summary>
        /// Wraps a single application type in a list so it goes through the general overload.
        /// </summary>
        public List<RuleInfo> GetOrderedAppRules(FiberTypes testPort, FiberTypeActual fta, ATRulesTypes appType)
        {
            List<ATRulesTypes> rulesList = new List<ATRulesTypes>(1);
            rulesList.Add(appType);
            return GetOrderedAppRules(testPort, fta, rulesList);
        }

        /// <summary>
        /// Builds an ordered list of application rules for one test port. Editable application
        /// rules come first when User is requested, followed by the Ethernet, Fibre Channel and
        /// FDDI PMD groups, each filtered by the branch that fta selects. For example, a multimode
        /// port, null appTypes and an fta that Is50_125um accepts give the editable rules followed
        /// by the GetEthernetRules50, GetFibreChannelRules50 and GetFDDIBMPRules50 results.
        /// </summary>
        public List<RuleInfo> GetOrderedAppRules(FiberTypes testPort, FiberTypeActual fta, List<ATRulesTypes> appTypes)
        {
            // if none, all are added
            if (appTypes == null || appTypes.Count <= 0)
            {
                if (appTypes == null)
                    appTypes = new List<ATRulesTypes>(4);
                appTypes.Add(ATRulesTypes.User);
                appTypes.Add(ATRulesTypes.Ethernet);
                appTypes.Add(ATRulesTypes.FibreChannel);
                appTypes.Add(ATRulesTypes.FDDIPMD);
            }

            List<RuleInfo> sortedRules = new List<RuleInfo>(Count);

            //For 50, 62.5, and LO we sort by the 3 default types: Ethernet, FibreChannel, FDDI.
            List<GenGetMethod> innerGets = new List<GenGetMethod>(3);
            // User selects every editable application rule of the port, of any family, not rules
            // whose RulesType is User.
            if (appTypes.Contains(ATRulesTypes.User))
            {
                // always first in list, no matter what. 
                innerGets.Add(GetEditableAppRules);
            }

            bool eth = appTypes.Contains(ATRulesTypes.Ethernet);
            bool fib = appTypes.Contains(ATRulesTypes.FibreChannel);
            bool fddi = appTypes.Contains(ATRulesTypes.FDDIPMD);

            // A singlemode port ignores fta and takes each family unfiltered by size. For other
            // ports the first fta test that matches, in the order 50/125, 62.5/125, laser
            // optimized, laser optimized 4, picks the size-filtered getters; an fta none accepts
            // leaves only the editable group.
            if (testPort == FiberTypes.Singlemode)
            {
                if (eth) { innerGets.Add(GetEthernetRules); }
                if (fib) { innerGets.Add(GetFibreChannelRules); }
                if (fddi) { innerGets.Add(GetFDDIBMPRules); }
            }
            else if (FiberTypeActualInfo.Is50_125um(fta))
            {
                if (eth) { innerGets.Add(GetEthernetRules50); }
                if (fib) { innerGets.Add(GetFibreChannelRules50); }
                if (fddi) { innerGets.Add(GetFDDIBMPRules50); }
            }
            else if (FiberTypeActualInfo.Is62_5_125um(fta))
            {
                if (eth) { innerGets.Add(GetEthernetRules62_5); }
                if (fib) { innerGets.Add(GetFibreChannelRules62_5); }
                if (fddi) { innerGets.Add(GetFDDIBMPRules62_5); }
            }
            else if (FiberTypeActualInfo.IsLaserOptimized(fta))
            {
                if (eth) { innerGets.Add(GetEthernetRulesLO); }
                if (fib) { innerGets.Add(GetFibreChannelRulesLO); }
                if (fddi) { innerGets.Add(GetFDDIBMPRulesLO); }
            }
            else if (FiberTypeActualInfo.IsLaserOptimized4(fta))
            {
                if (eth) { innerGets.Add(GetEthernetRulesLO4); }
                if (fib) { innerGets.Add(GetFibreChannelRulesLO4); }
                if (fddi) { innerGets.Add(GetFDDIBMPRulesLO4); }
            }


            // Each queued getter runs against this list with testPort and its rules are appended
            // in turn, so group order follows innerGets.
            for (int i = 0; i < innerGets.Count; i++)
            {
                RuleInfoList rules = innerGets[i](testPort);
                for (int j = 0; j < rules.Count; j++)
                {
                    sortedRules.Add(rules[j]);
                }
            }
            return sortedRules;
        }

        public RuleInfoList GetAppRules()
        {
            RuleInfoList rules = new RuleInfoList();
            foreach (RuleInfo rule in mItems.Values)
            {
                if (rule.IsApp)
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        /// <summary>
        /// Application rules of any fiber type whose last result equals state.
        /// </summary>
        public RuleInfoList GetAppRules(ThresholdStates state)
        {
            RuleInfoList rules = new RuleInfoList();
            foreach (RuleInfo rule in mItems.Values)
            {
                if (rule.IsApp && (rule.RuleResult == state))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        /// <summary>
        /// Ethernet rules of the given fiber type with no size filter, as used for singlemode
        /// ports.
        /// </summary>
        public RuleInfoList GetEthernetRules(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsEthernetRule(rule))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        /// <summary>
        /// The size variants keep a rule only when the FiberTypeActualInfo test accepts the rule's
        /// Name, not the fiber under test; the LO4 ones go through GetRulesOfType.
        /// </summary>
        public RuleInfoList GetEthernetRulesLO(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsEthernetRule(rule) && FiberTypeActualInfo.IsLaserOptimized(rule.Name))
                {
                    rules.Add(rule);
                }

            }
            return rules;
        }

        public RuleInfoList GetEthernetRulesLO4(FiberTypes fiberType)
        {
            return GetRulesOfType(fiberType, IsEthernetRule, FiberTypeActualInfo.IsLaserOptimized4);
        }

        public RuleInfoList GetEthernetRules50(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsEthernetRule(rule) && FiberTypeActualInfo.Is50_125um(rule.Name))
                {
                    rules.Add(rule);
                }
            }

            return rules;
        }

        public RuleInfoList GetEthernetRules62_5(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsEthernetRule(rule) && FiberTypeActualInfo.Is62_5_125um(rule.Name))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        public RuleInfoList GetFDDIBMPRules(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsFDDIPMDRule(rule))
                {
                    rules.Add(rule);
                }
            }

            return rules;
        }

        public RuleInfoList GetFDDIBMPRulesLO(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsFDDIPMDRule(rule) && FiberTypeActualInfo.IsLaserOptimized(rule.Name))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        public RuleInfoList GetFDDIBMPRulesLO4(FiberTypes fiberType)
        {
            return GetRulesOfType(fiberType, IsFDDIPMDRule, FiberTypeActualInfo.IsLaserOptimized4);
        }

        public RuleInfoList GetFDDIBMPRules50(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsFDDIPMDRule(rule) && FiberTypeActualInfo.Is50_125um(rule.Name))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        public RuleInfoList GetFDDIBMPRules62_5(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsFDDIPMDRule(rule) && FiberTypeActualInfo.Is62_5_125um(rule.Name))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        public RuleInfoList GetFibreChannelRules(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsFibreChannelRule(rule))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        public RuleInfoList GetFibreChannelRulesLO(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsFibreChannelRule(rule) && FiberTypeActualInfo.IsLaserOptimized(rule.Name))
                {
                    rules.Add(rule);
                }

            }
            return rules;
        }

        public RuleInfoList GetFibreChannelRulesLO4(FiberTypes fiberType)
        {
            return GetRulesOfType(fiberType, IsFibreChannelRule, FiberTypeActualInfo.IsLaserOptimized4);
        }

        public RuleInfoList GetFibreChannelRules50(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && IsFibreChannelRule(rule) && FiberTypeActualInfo.Is50_125um(rule.Name))
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        public RuleInfoList GetFibreChannelRules62_5(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rInfo = this[rKey];
                if ((rInfo.FiberType == fiberType) && IsFibreChannelRule(rInfo) && FiberTypeActualInfo.Is62_5_125um(rInfo.Name))
                {
                    rules.Add(rInfo);
                }
            }
            return rules;
        }

        /// <summary>
        /// These three split the application rules of one fiber type into all, non-editable only
        /// and editable only.
        /// </summary>
        public RuleInfoList GetAllAppRules(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && (rule.IsApp))
                {
                    rules.Add(rule);
                }
            }

            return rules;
        }
        public RuleInfoList GetNonEditableAppRules(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && (rule.IsNonEditableApp))
                {
                    rules.Add(rule);
                }
            }

            return rules;
        }
        public RuleInfoList GetEditableAppRules(FiberTypes fiberType)
        {
            RuleInfoList rules = new RuleInfoList();

            foreach (string rKey in Keys)
            {
                RuleInfo rule = this[rKey];
                if ((rule.FiberType == fiberType) && (rule.IsEditableApp))
                {
                    rules.Add(rule);
                }
            }

            return rules;
        }

        /// <summary>
        /// The family tests treat a null rule as not matching, which lets them be passed straight
        /// to GetRulesOfType.
        /// </summary>
        public bool IsEthernetRule(RuleInfo rule)
        {
            return ((rule != null) && (rule.IsEthernet));
        }

        public bool IsFDDIPMDRule(RuleInfo rule)
        {
            return ((rule != null) && (rule.IsFDDIPMD));
        }

        public bool IsFibreChannelRule(RuleInfo rule)
        {
            return ((rule != null) && (rule.IsFibreChannel));
        }


        /// <summary>
        /// Clears dest and fills it with new RuleInfo copies, so later edits to either list's rules
        /// do not reach the other; dest.Add still applies the cabling-standard replacement.
        /// </summary>
        public void CopyTo(RuleInfoList dest)
        {
            dest.Clear();
            foreach (string key in Keys)
            {
                RuleInfo rsrc = this[key];
                RuleInfo rdst = new RuleInfo();
                rsrc.CopyTo(rdst);
                dest.Add(rdst);
            }
        }
        /// <summary>
        /// Unlike CopyTo, dest keeps its own entries: a source rule replaces the dest rule with the
        /// same key or is added, always as a fresh copy.
        /// </summary>
        public void MergeTo(RuleInfoList dest)
        {
            foreach (string key in Keys)
            {
                RuleInfo rsrc = this[key];
                if (dest.ContainsKey(rsrc.Key))
                {
                    dest.RemoveByKey(rsrc.Key);
                }
                RuleInfo rdst = new RuleInfo();
                rsrc.CopyTo(rdst);
                dest.Add(rdst);
            }
        }

        /// <summary>
        /// Null items throw ArgumentNullException. An incoming cabling standard first removes the
        /// entry that GetUserStandard or GetCablingStandard finds, searched across all fiber types,
        /// so the list never holds two user or two non-user cabling standards.
        /// </summary>
        public override void Add(RuleInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("RuleInfoList.Add: Item cannot be null");
            }

            // remove existing cable std or user std based on incoming item
            if (item.StandardsType == ATStandardsTypes.Cabling)
            {
                RuleInfo remove = item.RulesType == ATRulesTypes.User ? GetUserStandard() : GetCablingStandard();
                if (remove != null && ((remove.RulesType == ATRulesTypes.User) == (item.RulesType == ATRulesTypes.User)))
                {
                    RemoveByKey(remove.Key);
                }
            }
            base.Add(item);
        }
        #region Obsolete V400

        [System.Obsolete("Never used and imcomplete")]
        public static List<RuleInfo> GetOrderedRuleInfoItems(RuleInfoList masterRules, FiberTypes testPort,
            FiberTypeActual fta)
        {
            List<string> testTypes = new List<string>();
            testTypes.Add("Ethernet");
            testTypes.Add("Fibre Channel");
            testTypes.Add("FDDI PMD");

            List<RuleInfo> ruleItems = new List<RuleInfo>(testTypes.Count);

            for (int i = 0; i < testTypes.Count; i++)
            {
                string testType = testTypes[i];
                RuleInfoList rules = null;
                if (testType == "Ethernet")
                {
                    rules = masterRules.GetEthernetRules(testPort);
                    if (testPort != FiberTypes.Singlemode)
                    {
                        if (rules != null)
                        {
                            if (fta == FiberTypeActual.MMUser50_125um || fta == FiberTypeActual.OM2_50_125um ||
                                fta == FiberTypeActual.OM3_LaserOptimized_50_125um ||
                                fta == FiberTypeActual.OM4_LaserOptimized_50_125um)
                            {
                                rules = masterRules.GetEthernetRules50(testPort);
                            }
                        }
                    }
                }
            }
            return ruleItems;
        }
        #endregion
        #endregion Methods


        #region Verify Rules Methods
        /// <summary>
        /// Checks every cable's rules in every route against stds, falling back to job.Rules when
        /// stds is null; with no standards or no routes the job is returned untouched. job must be
        /// non-null. Rules are corrected in place, so the returned job is the one passed in.
        /// </summary>
        public static JobClass VerifyRules(RuleList stds, JobClass job)
        {
            if (stds == null)
            {
                stds = job.Rules;
            }

            RouteList routes = job.Routes;
            int rCount = routes.Count;
            if ((stds == null) || (rCount <= 0))
            {
                return job;
            }

            for (int i = 0; i < rCount; i++)
            {
                CableList cables = routes[i].Cables;
                int cCount = cables.Count;
                for (int j = 0; j < cCount; j++)
                {
                    RuleInfoList cRules = cables[j].Rules;
                    cRules = VerifyRules(stds, cRules);
                }
            }
            return job;
        }

        /// <summary>
        /// Only rules whose key is also in stds are checked. Any differing fiber type, rule type or
        /// standards type is overwritten with the standard's value, and the difference is gathered
        /// as text under the standard's key. ruleInfoList must be non-null and is returned as the
        /// same instance.
        /// </summary>
        public static RuleInfoList VerifyRules(RuleList stds, RuleInfoList ruleInfoList)
        {
            IEnumerator<RuleInfo> en = ruleInfoList.mItems.Values.GetEnumerator();
            Dictionary<string, string> resultList = new Dictionary<string, string>(0); ;
            string tempResults = string.Empty;
            while (en.MoveNext())
            {
                RuleInfo ruleInfo = en.Current;
                tempResults = string.Empty;

                if (!stds.ContainsKey(ruleInfo.Key)) { continue; }

                Rule stdRule = stds[ruleInfo.Key];

                if (ruleInfo.FiberType != stdRule.FiberType)
                {
                    tempResults += String.Format("\nFibertype mismatch RuleInfo: {0} Rule: {1}", ruleInfo.FiberType.ToString(), stdRule.FiberType.ToString());
                    // Key combines fiber type and name, so this assignment also changes what Key
                    // returns for the rule.
                    ruleInfo.FiberType = stdRule.FiberType;
                }

                if (ruleInfo.RulesType != stdRule.RuleType)
                {
                    tempResults += String.Format("\nRuleType mismatch RuleInfo: {0} Rule: {1}", ruleInfo.RulesType.ToString(), stdRule.RuleType.ToString());
                    ruleInfo.RulesType = stdRule.RuleType;
                }

                if (ruleInfo.StandardsType != stdRule.StandardsType)
                {
                    tempResults += String.Format("\nStandardsType mismatch RuleInfo: {0} Rule: {1}", ruleInfo.StandardsType.ToString(), stdRule.StandardsType.ToString());
                    ruleInfo.StandardsType = stdRule.StandardsType;
                }

                if (tempResults != string.Empty)
                {
                    if (resultList.ContainsKey(stdRule.Key))
                    {
                        resultList[stdRule.Key] += tempResults;
                    }
                    else
                    {
                        resultList.Add(stdRule.Key, tempResults);
                    }
                }
            }

            if (resultList.Count > 0)
            {
                tempResults = string.Empty;
                foreach (KeyValuePair<string, string> kp in resultList)
                {
                    tempResults += String.Format("\n{0} : {1}\n", kp.Key, kp.Value);
                }
            }
            return ruleInfoList;
        }
        #endregion Verify Rules Methods
    }
    #endregion Class

    #region ATRuleInfo Class
    /// <summary>
    /// One rule as attached to a cable: name, fiber type, last pass/fail result, standards kind,
    /// rule family and editability, with the Is flags below derived from these.
    /// </summary>
    public class RuleInfo : TestDataBase
    {
        private string mName;
        private FiberTypes mTestPort;
        private ThresholdStates mResult;
        private ATStandardsTypes mStandardType;
        private ATRulesTypes mRuleType;
        private bool mEditable;

        /// <summary>
        /// These constructors leave rule type at its enum default and editable false; only the Rule
        /// overload sets those two.
        /// </summary>
        public RuleInfo()
            : this (string.Empty, (FiberTypes)1, ThresholdStates.NotApplicable) { }
        public RuleInfo(string name, FiberTypes fiberType, ThresholdStates results)
            : this(name, fiberType, results, ATStandardsTypes.NotSet) { }
        public RuleInfo(string name, FiberTypes fiberType, ThresholdStates results, ATStandardsTypes stdType)
        {
            mName = name; mTestPort = fiberType; mResult = results; mStandardType = stdType;
        }
        /// <summary>
        /// Takes identity and flags from a job standard, with result NotApplicable until tested;
        /// rule must be non-null.
        /// </summary>
        public RuleInfo(Rule rule) : this(rule.Name, rule.FiberType, ThresholdStates.NotApplicable, rule.StandardsType)
        {
            mRuleType = rule.RuleType;
            mEditable = rule.IsEditable;
        }

        #region Properties
        /// <summary>
        /// Computed on each read, so changing FiberType or Name changes the key.
        /// </summary>
        public override string Key { get { return MakeKey(); } }
        public string Name { get { return mName; } set { mName = value; } }
        public ThresholdStates RuleResult { get { return mResult; } set { mResult = value; } }
        public FiberTypes FiberType { get { return mTestPort; } set { mTestPort = value; } }
        public ATRulesTypes RulesType { get { return mRuleType; } set { mRuleType = value; } }
        public ATStandardsTypes StandardsType { get { return mStandardType; } set { mStandardType = value; } }


        public bool IsApp { get { return ((mStandardType == ATStandardsTypes.Application)); } }
        public bool IsEthernet { get { return (mRuleType == ATRulesTypes.Ethernet); } }
        public bool IsFibreChannel { get { return (mRuleType == ATRulesTypes.FibreChannel); } }
        public bool IsFDDIPMD { get { return (mRuleType == ATRulesTypes.FDDIPMD); } }

        // can edit any rule if it is editable.
        public bool IsEditable { get { return mEditable; } set { mEditable = value; } }
        public bool IsEditableApp { get { return (IsEditable && IsApp); } }
        public bool IsEditableCabling { get { return (IsEditable && (mStandardType == ATStandardsTypes.Cabling)); } }
        public bool IsNonEditableApp { get { return (!IsEditable && IsApp); } }
        public bool IsNonEditableCabling { get { return (!IsEditable && (mStandardType == ATStandardsTypes.Cabling)); } }
        #endregion
        #region Methods
        /// <summary>
        /// Fiber type name followed by rule name, e.g. FiberTypes.Singlemode and name R1 give
        /// SinglemodeR1, so the same name on different ports gives different keys.
        /// </summary>
        protected override string MakeKey()
        {
            return mTestPort.ToString() + mName;
        }

        /// <summary>
        /// Copies every field, including result and editability; dest must be non-null.
        /// </summary>
        public void CopyTo(RuleInfo dest)
        {
            dest.mEditable = mEditable;
            dest.mName = mName;
            dest.mTestPort = mTestPort;
            dest.mResult = mResult;
            dest.mStandardType = mStandardType;
            dest.RulesType = mRuleType;
        }
        #endregion
    }
    #endregion ATRuleInfo Class
}
