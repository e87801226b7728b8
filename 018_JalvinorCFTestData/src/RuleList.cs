/*
 * Keeps a keyed collection of test rules and answers queries on it. Each query walks the keys and
 * tests a rule's fiber type, standards type, rule type, specific fiber type or name. Matches go
 * into a new RuleList or List<Rule>, and the source is left unchanged. The property-based checks
 * feed the filters and the three comparers that order rules for display, while the name-based
 * checks feed ConvertFromOldAppType. GetAppRules and GetCablingRules pair a filter with
 * CompareToByAppRule sorting, GetDifferences compares the first cabling rule of two lists, and
 * VerifyRules overwrites a job's rules in place with the entries of a standard set that share
 * their Rule.Key.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
    #region Definitions

    /// <summary>
    /// Implements a Generic List class.
    /// </summary>
    public class RuleList : GenericList<Rule>
    {
        private delegate RuleList GenGetMethod(FiberTypes testPort);
        /// <summary>
        /// Predicate over one rule. GetRulesOfType takes one as its rule-family test, and the three
        /// comparers walk ordered lists of them to rank a pair of rules.
        /// </summary>
        private delegate bool GenIsRuleMethod(Rule rule);
        /// <summary>
        /// Predicate over a rule's specific fiber type, applied by GetRulesOfType as its second
        /// test.
        /// </summary>
        private delegate bool GenIsFTAMethod(FiberTypeActual fta);

        #endregion

        #region Constructor

        public RuleList()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared filter for the LO4 queries. A rule is kept only when its FiberType equals
        /// fiberType and both predicates hold, with the second one applied to SpecificFiberType
        /// rather than to the name. The result is a new list holding the same Rule objects, and it
        /// is empty when nothing matches.
        /// </summary>
        private RuleList GetRulesOfType(FiberTypes fiberType, GenIsRuleMethod ruleTypeMethod, GenIsFTAMethod ftaMethod)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];

                if (r.FiberType == fiberType && ruleTypeMethod(r) && ftaMethod(r.SpecificFiberType))
                    rules.Add(r);
            }
            return rules;
        }

        /// <summary>
        /// Removes the rules of one standards type on one fiber type. For Application rules
        /// userRules is ignored and every match is removed. For any other standards type, only User
        /// rules are removed when userRules is true, and only non-User rules when it is false.
        /// </summary>
        public void RemoveAllByType(ATStandardsTypes stdType, FiberTypes fiberType, bool userRules)
        {
            Rule r;
            
            if (stdType == ATStandardsTypes.Application)
            {
                foreach (string key in this.Keys)
                {
                    r = this[key];
                    if (r.StandardsType == stdType && r.FiberType == fiberType)
                        this.RemoveByKey(key);
                }
            }
            else
            {
                foreach (string key in this.Keys)
                {
                    r = this[key];
                    // These two checks skip every rule of the kind that was not asked for, so only
                    // the requested kind reaches the removal test below.
                    if (!userRules && r.RuleType == ATRulesTypes.User) continue;
                    if (userRules && r.RuleType != ATRulesTypes.User) continue;

                    if (r.StandardsType == stdType && r.FiberType == fiberType)
                        this.RemoveByKey(key);
                }
            }
        }

        #endregion
        #region Apps

        /// <summary>
        /// Get all Application rules
        /// </summary>
        /// <param name="fiberType"></param>
        /// <returns></returns>
        public RuleList GetAllApplicationRules(FiberTypes fiberType)
        {
            // First get the default rules
            RuleList rules = GetApplicationTypes(fiberType);

            // Get customized rules
            RuleList userRules = GetByType(ATStandardsTypes.Application, fiberType, true);

            // Add any custom rules to list; a custom rule whose key is already present is skipped.
            for (int i = 0; i < userRules.Count; i++)
            {
                Rule userRule = userRules[i];
                if (!rules.ContainsKey(userRule.Key))
                    rules.Add(userRule);
            }

            // The result holds the non-user Application rules for the fiber type first, then the
            // user ones. Where a key is shared, the non-user rule is the one kept.
            return rules;
        }

        /// <summary>
        /// Get application rules
        /// </summary>
        /// <param name="fiberType"></param>
        /// <returns></returns>
        public RuleList GetApplicationTypes(FiberTypes fiberType)
        {
            // Returns non-user Application rules only. GetAllApplicationRules adds the user ones
            // by calling GetByType with user set to true.
            return GetByType(ATStandardsTypes.Application, fiberType, false);
        }

        /// <summary>
        /// Get the user cabling rules
        /// </summary>
        /// <param name="testPort"></param>
        /// <returns></returns>
        public RuleList GetUserCablingRules(FiberTypes testPort)
        {
            return GetByType(ATStandardsTypes.Cabling, testPort, true);
        }

        /// <summary>
        /// Gets the cabling types.
        /// </summary>
        /// <param name="testPort">The fiber type.</param>
        /// <returns></returns>
        public RuleList GetCablingTypes(FiberTypes testPort)
        {
            return GetByType(ATStandardsTypes.Cabling, testPort, false);
        }

        #endregion

        #region Get By

        /// <summary>
        /// Filters on standards type and fiber type, then on user kind. With user false, every
        /// RuleType except User passes; with user true, only User passes. The two calls therefore
        /// split the matches between them with no overlap.
        /// </summary>
        public RuleList GetByType(ATStandardsTypes stdType, FiberTypes fiberType, bool user)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.StandardsType == stdType && r.FiberType == fiberType)
                {
                    // && binds tighter than ||, so this reads as (not user and rule not User) or
                    // (user and rule is User).
                    if (!user && r.RuleType != ATRulesTypes.User || user && r.RuleType == ATRulesTypes.User)
                    {
                        rules.Add(r);
                    }
                }
            }

            return rules;
        }

        /// <summary>
        /// Every rule on the fiber type, whatever its standards type or rule type.
        /// </summary>
        public RuleList GetByFiberType(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType)
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Exact match on all three values. Unlike GetByType, User rules come back only when
        /// orgType is User itself.
        /// </summary>
        public RuleList GetByOrgType(FiberTypes fiberType, ATStandardsTypes stdType, ATRulesTypes orgType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && r.StandardsType == stdType && r.RuleType == orgType)
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Same as the three-value overload, with the specific fiber type added as a fourth exact
        /// match.
        /// </summary>
        public RuleList GetByOrgType(FiberTypes fiberType, ATStandardsTypes stdType, ATRulesTypes orgType, FiberTypeActual specFiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && r.StandardsType == stdType && r.RuleType == orgType && r.SpecificFiberType == specFiberType)
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Ethernet rules on the fiber type, judged by Rule.IsEthernet through IsEthernetRule,
        /// which also turns a null entry into false.
        /// </summary>
        public RuleList GetEthernetRules(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsEthernetRule(r))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Narrows the Ethernet set by passing the rule's name, not its SpecificFiberType, to
        /// FiberTypeActualInfo.IsLaserOptimized.
        /// </summary>
        public RuleList GetEthernetRulesLO(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsEthernetRule(r) && FiberTypeActualInfo.IsLaserOptimized(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Goes through GetRulesOfType, so here the laser-optimized test reads each rule's
        /// SpecificFiberType instead of its name.
        /// </summary>
        public RuleList GetEthernetRulesLO4(FiberTypes fiberType)
        {
            return GetRulesOfType(fiberType ,new GenIsRuleMethod(IsEthernetRule), new GenIsFTAMethod(FiberTypeActualInfo.IsLaserOptimized4));
        }

        /// <summary>
        /// Ethernet rules whose name passes FiberTypeActualInfo.Is50_125um.
        /// </summary>
        public RuleList GetEthernetRules50(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsEthernetRule(r) && FiberTypeActualInfo.Is50_125um(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Ethernet rules whose name passes FiberTypeActualInfo.Is62_5_125um.
        /// </summary>
        public RuleList GetEthernetRules62_5(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsEthernetRule(r) && FiberTypeActualInfo.Is62_5_125um(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// FDDI-PMD rules (Rule.IsFDDIPMD) on the fiber type. The LO, 50 and 62_5 variants that
        /// follow add the same name tests as the Ethernet queries.
        /// </summary>
        public RuleList GetFDDIBMPRules(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFDDIPMDRule(r))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        public RuleList GetFDDIBMPRulesLO(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFDDIPMDRule(r) && FiberTypeActualInfo.IsLaserOptimized(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// The LO4 variant tests SpecificFiberType through GetRulesOfType, as GetEthernetRulesLO4
        /// does.
        /// </summary>
        public RuleList GetFDDIBMPRulesLO4(FiberTypes fiberType)
        {
            return GetRulesOfType(fiberType, new GenIsRuleMethod(IsFDDIPMDRule), new GenIsFTAMethod(FiberTypeActualInfo.IsLaserOptimized4));
        }

        public RuleList GetFDDIBMPRules50(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFDDIPMDRule(r) && FiberTypeActualInfo.Is50_125um(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        public RuleList GetFDDIBMPRules62_5(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFDDIPMDRule(r) && FiberTypeActualInfo.Is62_5_125um(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Fibre Channel rules (Rule.IsFibreChannel) on the fiber type. The variants below follow
        /// the Ethernet pattern: name tests for LO, 50 and 62_5, and SpecificFiberType for LO4.
        /// </summary>
        public RuleList GetFibreChannelRules(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFibreChannelRule(r))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        public RuleList GetFibreChannelRulesLO(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFibreChannelRule(r) && FiberTypeActualInfo.IsLaserOptimized(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        public RuleList GetFibreChannelRulesLO4(FiberTypes fiberType)
        {
            // IsFibreChannelRule as the family test and IsLaserOptimized4 on SpecificFiberType.
            return GetRulesOfType(fiberType, new GenIsRuleMethod(IsFibreChannelRule), new GenIsFTAMethod(FiberTypeActualInfo.IsLaserOptimized4));
        }

        public RuleList GetFibreChannelRules50(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFibreChannelRule(r) && FiberTypeActualInfo.Is50_125um(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        public RuleList GetFibreChannelRules62_5(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType && IsFibreChannelRule(r) && FiberTypeActualInfo.Is62_5_125um(r.Name))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Starts from the TIA cabling rules on the fiber type and keeps those with IsTIARevC. The
        /// plain List comes back in the order the RuleList yields its items, unsorted.
        /// </summary>
        public List<Rule> GetTIA568CRules(FiberTypes fiberType)
        {
            List<Rule> rules = new List<Rule>();
            RuleList catRules = GetByOrgType(fiberType, ATStandardsTypes.Cabling, ATRulesTypes.TIA);
            for (int i = 0; i < catRules.Count; i++)
            {
                Rule r = catRules[i];
                if (IsTIA568CRule(r))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        /// <summary>
        /// Same as GetTIA568CRules, but keeps the rules with IsTIARevB.
        /// </summary>
        public List<Rule> GetTIA568BRules(FiberTypes fiberType)
        {
            List<Rule> rules = new List<Rule>();
            RuleList catRules = GetByOrgType(fiberType, ATStandardsTypes.Cabling, ATRulesTypes.TIA);
            for (int i = 0; i < catRules.Count; i++)
            {
                Rule r = catRules[i];
                if (IsTIA568BRule(r))
                {
                    rules.Add(r);
                }
            }

            return rules;
        }

        #endregion

        #region Get By RuleType
         
        /// <summary>
        /// Fill a list with application rules located in a RuleList
        /// </summary>
        /// <param name="fiberType">FiberTypes</param>
        /// <returns></returns>
        public RuleList GetAllAppRules(FiberTypes fiberType)
        {
            // Unlike GetAllApplicationRules, this tests Rule.IsApp and ignores both standards type
            // and rule type.
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType)
                {
                    // Rules whose Name is null or empty are left out. Comparing a null Name with
                    // string.Empty gives false rather than throwing, so the order of the two
                    // checks does not matter.
                    if (r.IsApp && r.Name != string.Empty && r.Name != null)
                    {
                        rules.Add(r);
                    }
                }
            }

            return rules;
        }

        public RuleList GetNonUserAppRules(FiberTypes fiberType)
        {
            // Same shape as GetAllAppRules, but keeps the rules with IsNonEditableApp and again
            // skips null or empty names.
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType)
                {
                    if (r.IsNonEditableApp && r.Name != string.Empty && r.Name != null)
                    {
                        rules.Add(r);
                    }
                }
            }

            return rules;
        }

        public RuleList GetUserAppRules(FiberTypes fiberType)
        {
            RuleList rules = new RuleList();
            foreach (string key in this.Keys)
            {
                Rule r = this[key];
                if (r.FiberType == fiberType)
                {
                    // No name check is made here, so a nameless editable rule is still returned.
                    if (r.IsEditableApp)
                    {
                        rules.Add(r);
                    }
                }
            }

            return rules;
        }

        public List<string> GetRuleNames()
        {
            // Names come out in index order, one per rule, with null names included. The capacity
            // is preset to Count.
            List<string> ruleNames = new List<string>(this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                ruleNames.Add(this[i].Name);
            }

            return ruleNames;
        }

        /// <summary>
        /// Collect application rules within a RuleList
        /// </summary>
        /// <param name="testPort">FiberTypes</param>
        /// <param name="specFiberType">FiberTypeActual</param>
        /// <returns>List of Rule</returns>
        public List<Rule> GetAppRules(FiberTypes testPort, FiberTypeActual specFiberType)
        {
            List<Rule> appRules = new List<Rule>();

            RuleList rules = GetAllApplicationRules(testPort);
            // Singlemode takes every Application rule, default and user alike. For other fiber
            // types a rule must match specFiberType exactly, unless it is user-editable, in which
            // case it passes regardless.
            if (testPort == FiberTypes.Singlemode)
            {
                for (int i = 0; i < rules.Count; i++)
                {
                    appRules.Add(rules[i]);
                }
            }
            else
            {
                for (int i = 0; i < rules.Count; i++)
                {
                    Rule r = rules[i];
                    if (r.SpecificFiberType == specFiberType || r.IsEditableApp)
                    {
                        appRules.Add(r);
                    }
                }
            }
            // Sorting puts editable application rules first, then the Ethernet, Fibre Channel and
            // FDDI-PMD groups, each ordered by name inside the group.
            appRules.Sort(CompareToByAppRule);
            return appRules;
        }

        /// <summary>
        /// Get a list of cabling rules located in a RuleList
        /// </summary>
        /// <param name="testPort">FiberTypes</param>
        /// <param name="catType">ATRulesTypes</param>
        /// <returns></returns>
        public List<Rule> GetCablingRules(FiberTypes testPort, ATRulesTypes catType)
        {
            List<Rule> cableRules = new List<Rule>();
            // Returns every cabling rule of the given rule type on the fiber type, and User rules
            // only when catType is User.
            RuleList rules = GetByOrgType(testPort, ATStandardsTypes.Cabling, catType);
            for (int i = 0; i < rules.Count; i++)
            {
                cableRules.Add(rules[i]);
            }
            
            // Sorted with CompareToByAppRule. Cabling rules outside its four groups fall through
            // to Rule.CompareTo, except that a user-editable one still goes first.
            cableRules.Sort(CompareToByAppRule);
            return cableRules;
        }

        #endregion

        /// <summary>
        /// Replaces dest's contents with new Rule objects built by Rule's copy constructor, so dest
        /// never holds this list's instances. Anything dest held before is cleared first.
        /// </summary>
        public void CopyTo(RuleList dest)
        {
            dest.Clear();
            foreach (string key in this.Keys)
            {
                Rule rule = new Rule(this[key]);
                dest.Add(rule);
            }
        }

        /// <summary>
        /// Get the differences between two rule lists (used for confirmation of app change)
        /// </summary>
        /// <param name="curRules">The curent used rules</param>
        /// <param name="newRules">The new rules</param>
        /// <returns>Dictionary containing difference titles and a description of each difference</returns>
        public static Dictionary<string, string> GetDifferences(RuleList curRules, RuleList newRules, bool compareApps, out bool majorChange)
        {
            majorChange = false;
            Dictionary<string, string> differences = new Dictionary<string, string>();
            string format = Localizer.GetString("msgValueChangeFormat");

            // Null or empty input on either side yields an empty dictionary.
            if (curRules == null || curRules.Count <= 0 || newRules == null || newRules.Count <= 0)
                return differences;
            Rule curRule = curRules[0];
            Rule newRule = newRules[0];
            // Each list's fiber type is read from its rule at index 0. Only the cabling rules of
            // that fiber type are compared below.
            FiberTypes curFiberType = curRule.FiberType;
            FiberTypes newFiberType = newRule.FiberType;

            RuleList curCableRules = curRules.GetCablingTypes(curFiberType);
            RuleList newCableRules = newRules.GetCablingTypes(newFiberType);

            // A side with no cabling rules is shown with the localized none text instead of a rule
            // name.
            curRule = curCableRules.Count > 0 ? curCableRules[0] : null;
            newRule = newCableRules.Count > 0 ? newCableRules[0] : null;

            string rule = Localizer.GetString("lblRuleWithNumber");
            string none = Localizer.GetString("strNone");
            string curRuleName = curRule != null ? curRule.Name : none;
            string newRuleName = newRule != null ? newRule.Name : none;
            int count = 0;
            // Only the first cabling rule's name is compared, so at most one entry is added. Its
            // key is the localized rule label formatted with 1, and its value shows the old and
            // new names through msgValueChangeFormat. For example, current name A and new name B
            // give one entry, while equal names give none.
            if (curRuleName != newRuleName)
                differences.Add(string.Format(rule, ++count), 
                    string.Format(format, curRuleName, newRuleName));

            return differences;
        }
        #region Rule Type Methods (static)

        /// <summary>
        /// Makes following key for rules dictionaries for fast lookup:
        /// (The program is done very wrong either it should store it as a unique key.  When we load the user rules the 
        /// original rules with the same fiber type and rule name should be overwritten.)
        /// 
        ///   Concatenate name to rule type.
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static string MakeKeyPlease(Rule rule)
        {
            // The key is built from the rule's fiber type and name only, so two rules that share
            // both map to the same key.
            return MakeKeyPlease(rule.FiberType, rule.Name);
        }

        /// <summary>
        /// Make the unique key.
        /// </summary>
        /// <param name="fiberType">FiberTypes</param>
        /// <param name="ruleName">rule name</param>
        /// <returns></returns>
        public static string MakeKeyPlease(FiberTypes fiberType, string ruleName)
        {
            // The enum name and the rule name are joined with no separator. For example,
            // FiberTypes.Singlemode and TIA-568-C-IN give SinglemodeTIA-568-C-IN.
            return fiberType.ToString() + ruleName;
        }


        public static bool IsEditableAppRule(Rule rule)
        {
            // A null rule counts as not editable. Every property-based check below uses the same
            // null guard, which lets them all serve as GenIsRuleMethod predicates for the filters
            // and comparers.
            return rule == null ? false : rule.IsEditableApp;
        }

        /// <summary>
        /// Determines if is editable cabling rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsEditableCablingRule(Rule rule)
        {
            return rule == null ? false : rule.IsEditableCabling;
        }

        /// <summary>
        /// Determines the rule is an Ethernet rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsEthernetRule(Rule rule)
        {
            return rule == null ? false : rule.IsEthernet;
        }

        /// <summary>
        /// Determines the rule is an FDDI-PMD rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsFDDIPMDRule(Rule rule)
        {
            return rule == null ? false : rule.IsFDDIPMD;
        }

        /// <summary>
        /// Determines the rule is a Fibre Channel rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsFibreChannelRule(Rule rule)
        {
            return rule == null ? false : rule.IsFibreChannel;
        }

        public static bool IsTIARule(Rule rule)
        {
            return rule == null ? false : rule.IsTIA;
        }

        public static bool IsTIA568CRule(Rule rule)
        {
            return rule == null ? false : rule.IsTIARevC;
        }

        public static bool IsTIA568BRule(Rule rule)
        {
            return rule == null ? false : rule.IsTIARevB;
        }

        /// <summary>
        /// Determines if the rule is an ISO rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsISORule(Rule rule)
        {
            return rule == null ? false : rule.IsISO;
        }

        /// <summary>
        /// Determines if the rule name is an ISO rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsISORuleName(string ruleName)
        {
            // Case-insensitive substring test: ISO- anywhere in the name matches, not only at the
            // start. A null name throws from ToUpper.
            if (ruleName.ToUpper().IndexOf("ISO-") >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines the the rule is an EN Rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsENRule(Rule rule)
        {
            return rule == null ? false : rule.IsEN;
        }

        /// <summary>
        /// Determines if the rule name is an EN rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsENRuleName(string ruleName)
        {
            // EN- is matched anywhere in the upper-cased name, so any name with those two letters
            // before a hyphen counts, wherever they appear.
            if (ruleName.ToUpper().IndexOf("EN-") >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule is a TIA indoor cabling rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsTIAIndoorRule(Rule rule)
        {
            // Requires both IsTIA and the In use type. The outdoor, in/out and horizontal checks
            // below differ only in the UseTypes value.
            return rule == null ? false : rule.IsTIA && rule.UseType == UseTypes.In;
        }

        /// <summary>
        /// Determines if the rule is a TIA outdoor cabling rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsTIAOutdoorRule(Rule rule)
        {
            return rule == null ? false : rule.IsTIA && rule.UseType == UseTypes.Out;
        }
        
        /// <summary>
        /// Determines if the rule is a TIA inout door cabling rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsTIAInOutdoorRule(Rule rule)
        {
            return rule == null ? false : rule.IsTIA && rule.UseType == UseTypes.InOut;
        }
        
        /// <summary>
        /// Determines if the rule is a TIA horizontal cabling rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        public static bool IsTIAHorizontalRule(Rule rule)
        {
            return rule == null ? false : rule.IsTIA && rule.UseType == UseTypes.Horiz;
        }

        /// <summary>
        /// Determines if the rule is an Ethernet rule by name.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsEthernetRuleName(string ruleName)
        {
            // Matches when the upper-cased name contains BASE- or LAN- anywhere.
            string name = ruleName.ToUpper();
            List<string> ethernetRuleNames = new List<string>(3);
            ethernetRuleNames.Add("BASE-");
            ethernetRuleNames.Add("LAN-");
            for (int i = 0; i < ethernetRuleNames.Count; i++)
            {
                if (name.IndexOf(ethernetRuleNames[i]) >= 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the rule is an FDDI-PMD rule by name.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsFDDIPMDRuleName(string ruleName)
        {
            // Only ANSI- is tested, anywhere in the upper-cased name.
            string name = ruleName.ToUpper();
            List<string> fddiPMDRuleNames = new List<string>(3);
            fddiPMDRuleNames.Add("ANSI-");
            for (int i = 0; i < fddiPMDRuleNames.Count; i++)
            {
                if (name.IndexOf(fddiPMDRuleNames[i]) >= 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the rule is a Fibre Channel rule by name.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsFibreChannelRuleName(string ruleName)
        {
            // -MX- or -SM- anywhere in the name makes it Fibre Channel. ConvertFromOldAppType
            // tests this before TIA, so a name holding both kinds of marker is classed as Fibre
            // Channel.
            string name = ruleName.ToUpper();
            List<string> fibreChannelRuleNames = new List<string>(3);
            fibreChannelRuleNames.Add("-MX-");
            fibreChannelRuleNames.Add("-SM-");
            for (int i = 0; i < fibreChannelRuleNames.Count; i++)
            {
                if (name.IndexOf(fibreChannelRuleNames[i]) >= 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA cabling rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIARuleName(string ruleName)
        {
            // TIA- anywhere in the upper-cased name, which also covers every TIA-568-B and
            // TIA-568-C name.
            if (ruleName.ToUpper().IndexOf("TIA-") >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA-568-C cabling rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIA568CRuleName(string ruleName)
        {
            // TIA-568-C anywhere in the upper-cased name.
            if (ruleName.ToUpper().IndexOf("TIA-568-C") >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA-568-B cabling rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIA568BRuleName(string ruleName)
        {
            if (ruleName.ToUpper().IndexOf("TIA-568-B") >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA backbone cabling rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIABackboneRuleName(string ruleName)
        {
            // An IndexOf result of 0 makes this a prefix test on the upper-cased name. For
            // example, TIA-568-C-BACKBONE matches, but X-TIA-568-C-BACK does not.
            if (ruleName.ToUpper().IndexOf("TIA-568-C-BACK") == 0 ||
                ruleName.ToUpper().IndexOf("TIA-568-B-BACK") == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA indoor cabling rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIAIndoorRuleName(string ruleName)
        {
            // CompareTo is an exact, case-sensitive comparison with no upper-casing, so only these
            // two names match. TIA-568-C-IN/OUT and lower-case spellings do not.
            if (ruleName.CompareTo("TIA-568-C-IN") == 0 ||
                ruleName.CompareTo("TIA-568-B-IN") == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA outdoor cabling rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIAOutdoorRuleName(string ruleName)
        {
            // Prefix test on the upper-cased name, so any suffix after -OUT still matches.
            if (ruleName.ToUpper().IndexOf("TIA-568-C-OUT") == 0 ||
                ruleName.ToUpper().IndexOf("TIA-568-B-OUT") == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA in/outdoor cabling rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIAInOutdoorRuleName(string ruleName)
        {
            // Prefix test, so TIA-568-C-IN/OUT matches here, but it fails the exact-match indoor
            // test.
            if (ruleName.ToUpper().IndexOf("TIA-568-C-IN/OUT") == 0 ||
                ruleName.ToUpper().IndexOf("TIA-568-B-IN/OUT") == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA horizontal MM rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIAHorizontalRuleMM(string ruleName)
        {
            // Exact, case-sensitive match like the indoor name test, so TIA-568-C-HORIZ-SM is not
            // counted here.
            if (ruleName.CompareTo("TIA-568-C-HORIZ") == 0 || 
                ruleName.CompareTo("TIA-568-B-HORIZ") == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the rule name is a TIA horizontal SM rule.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static bool IsTIAHorizontalRuleSM(string ruleName)
        {
            // Prefix test on the upper-cased name. Only the C revision is checked.
            if (ruleName.ToUpper().IndexOf("TIA-568-C-HORIZ-SM") == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Compares to by result.
        /// </summary>
        /// <param name="a">The ruleInfo a.</param>
        /// <param name="b">The ruleInfo b.</param>
        /// <returns></returns>
        public static int CompareToByRuleResult(RuleInfo a, RuleInfo b)
        {
            // Equal results compare as equal.
            if (a.RuleResult == b.RuleResult)
                return 0;

            // Otherwise a comes first when it is Pass, when it is Fail against None, or when it is
            // Marginal against anything but Pass; in every other case, None included, it comes last.
            // For example, Marginal against Fail gives -1, Fail against Marginal gives 1, and Pass
            // against Fail gives -1.
            if (a.RuleResult == ThresholdStates.Pass ||
                (a.RuleResult == ThresholdStates.Fail && b.RuleResult == ThresholdStates.NotApplicable) ||
                (a.RuleResult == ThresholdStates.Marginal && b.RuleResult != ThresholdStates.Pass))
                return -1;
            else
                return 1;
        }

        /// <summary>
        /// Compares to by rule.
        /// </summary>
        /// <param name="rule1">The rule 1.</param>
        /// <param name="rule2">The rule 2.</param>
        /// <returns></returns>
        public static int CompareToByAppRule(Rule rule1, Rule rule2)
        {
            // The same reference or the same name ends the comparison at 0, so two rules that
            // differ only in other fields rank as equal when sorted.
            if (rule1 == rule2 || rule1.Name == rule2.Name)
                return 0;

            // The group order sets the display order: editable application rules, then Ethernet,
            // Fibre Channel and FDDI-PMD. The list is rebuilt on every call.
            List<GenIsRuleMethod> ruleNameMethods = new List<GenIsRuleMethod>();
            ruleNameMethods.Add(new GenIsRuleMethod(IsEditableAppRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsEthernetRule));
            ruleNameMethods.Add(new GenIsRuleMethod( IsFibreChannelRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsFDDIPMDRule));

            // The first group that either rule belongs to decides the result. For example, with an
            // Ethernet rule against an FDDI-PMD rule, neither is editable, so the Ethernet step is
            // reached, only rule1 matches there, and the result is -1.
            for (int i = 0; i < ruleNameMethods.Count; i++)
            {
                bool is1 = ruleNameMethods[i](rule1);
                bool is2 = ruleNameMethods[i](rule2);

                // If Both are of set name, order by name.
                if (is1 && is2)
                    return rule1.Name.CompareTo(rule2.Name);
                
                // If rule1 is of rule name, then show it before rule2.
                if (is1 && !is2)
                    return -1;
                
                // if is2 is of rule name show it before rule1
                if (!is1 && is2)
                    return 1;
            }

            // Neither rule falls in any group, so Rule's own CompareTo decides.
            return rule1.CompareTo(rule2);

        }

        /// <summary>
        /// Compares to by cablingrule.
        /// </summary>
        /// <param name="rule1">The rule 1.</param>
        /// <param name="rule2">The rule 2.</param>
        /// <returns></returns>
        public static int CompareToByCablingRule(Rule rule1, Rule rule2)
        {
            // Same scheme as CompareToByAppRule, with cabling groups. The first entry that either
            // rule matches decides the result.
            if (rule1 == rule2 || rule1.Name == rule2.Name)
                return 0;

            List<GenIsRuleMethod> ruleNameMethods = new List<GenIsRuleMethod>();
            // Group order: TIA first, then the 568-C, 568-B, indoor, outdoor and horizontal TIA
            // checks, then ISO, EN and user-editable cabling rules.
            ruleNameMethods.Add(new GenIsRuleMethod(IsTIARule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsTIA568CRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsTIA568BRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsTIAIndoorRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsTIAOutdoorRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsTIAHorizontalRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsISORule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsENRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsEditableCablingRule));

            for (int i = 0; i < ruleNameMethods.Count; i++)
            {
                bool is1 = ruleNameMethods[i](rule1);
                bool is2 = ruleNameMethods[i](rule2);

                // If Both are of set type, order by name.
                if (is1 && is2)
                    return rule1.Name.CompareTo(rule2.Name);

                // If rule1 is of rule type, then show it before rule2.
                if (is1 && !is2)
                    return -1;

                // if is2 is of rule type show it before rule1
                if (!is1 && is2)
                    return 1;
            }

            return rule1.CompareTo(rule2);
        }

        /// <summary>
        /// Compares to by rule category.
        /// </summary>
        /// <param name="rule1">The rule 1.</param>
        /// <param name="rule2">The rule 2.</param>
        /// <returns></returns>
        public static int CompareToByRuleCat(Rule rule1, Rule rule2)
        {
            // A coarser cabling order than CompareToByCablingRule: TIA, ISO, EN, then editable
            // cabling rules. Names decide inside a group, and Rule.CompareTo decides when neither
            // rule matches any group.
            if (rule1 == rule2 || rule1.Name == rule2.Name)
                return 0;

            List<GenIsRuleMethod> ruleNameMethods = new List<GenIsRuleMethod>();

            ruleNameMethods.Add(new GenIsRuleMethod(IsTIARule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsISORule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsENRule));
            ruleNameMethods.Add(new GenIsRuleMethod(IsEditableCablingRule));

            for (int i = 0; i < ruleNameMethods.Count; i++)
            {
                bool is1 = ruleNameMethods[i](rule1);
                bool is2 = ruleNameMethods[i](rule2);

                // If Both are of set type, order by name.
                if (is1 && is2)
                    return rule1.Name.CompareTo(rule2.Name);

                // If rule1 is of rule type, then show it before rule2.
                if (is1 && !is2)
                    return -1;

                // if is2 is of rule type show it before rule1
                if (!is1 && is2)
                    return 1;
            }

            return rule1.CompareTo(rule2);
        }

        /// <summary>
        /// Converts from old app type.
        /// </summary>
        /// <param name="oldAppType">Old type of the app.</param>
        /// <param name="ruleName">Name of the rule.</param>
        /// <returns></returns>
        public static ATRulesTypes ConvertFromOldAppType(string oldAppType, string ruleName)
        {
            ATRulesTypes appType = ATRulesTypes.None;

            // A stored type other than Application or None is parsed as an ATRulesTypes name,
            // ignoring case. An unknown or null string makes Enum.Parse throw, and the result is
            // then None.
            if (oldAppType != "Application" && oldAppType != "None")
            {
                try
                {
                    appType = (ATRulesTypes)Enum.Parse(typeof(ATRulesTypes), oldAppType, true);
                }
                catch
                {
                    return ATRulesTypes.None;
                }
            }
            else
            {
                try
                {

                    // For Application or None, the type is inferred from the name, and the first
                    // match wins in this order: Ethernet, Fibre Channel, FDDI-PMD, TIA, EN, ISO,
                    // else Other. For example, TIA-568-C-IN contains no BASE-, LAN-, -MX-, -SM- or
                    // ANSI-, but it does contain TIA-, so it gives TIA.
                    if (RuleList.IsEthernetRuleName(ruleName))
                        return ATRulesTypes.Ethernet;

                    if (RuleList.IsFibreChannelRuleName(ruleName))
                        return ATRulesTypes.FibreChannel;

                    if (RuleList.IsFDDIPMDRuleName(ruleName))
                        return ATRulesTypes.FDDIPMD;

                    if (RuleList.IsTIARuleName(ruleName))
                        return ATRulesTypes.TIA;

                    if (RuleList.IsENRuleName(ruleName))
                        return ATRulesTypes.EN;

                    if (RuleList.IsISORuleName(ruleName))
                        return ATRulesTypes.ISO;

                    return ATRulesTypes.Other;
                }
                catch
                {
                }
            }

            // Reached after a successful parse, or when a null rule name threw inside the name
            // checks, in which case the value is still None.
            return appType;
        }

        /// <summary>
        /// Gets the minimum application length.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <returns></returns>
        public static Distance GetMinimumApplicationLength(RuleList rules)
        {
            Distance minLength = new Distance();
            // Starts at int.MaxValue millimetres, so any shorter application threshold replaces
            // it. With no application rules, the result stays at that value.
            minLength.RawMillimeters = int.MaxValue;

            for (int i = 0; i < rules.Count; i++)
            {
                // Non-application rules are ignored. For example, application thresholds of 300 m
                // and 150 m plus a non-application rule at 50 m give 150 m.
                if (rules[i].IsApp && rules[i].LengthThreshold < minLength)
                    minLength = rules[i].LengthThreshold;
            }

            return minLength;
        }
        #endregion

        #region Cat Spec Methods
        /// <summary>
        /// Collects, without duplicates, every rule type and specific fiber type found in keys
        /// whose fiber type equals testPort and whose standards type equals stdType. The name lists
        /// are never read. Returns true only when at least one of each was found.
        /// </summary>
        public static bool DetermineCatSpecTypes(Dictionary<KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair <ATRulesTypes, FiberTypeActual>>>, List<string>> ruleKeyedNames, 
            FiberTypes testPort, ATStandardsTypes stdType, out List<ATRulesTypes> catTypes, out List<FiberTypeActual> specFiberTypes)
        {
            catTypes = new List<ATRulesTypes>(5);
            Dictionary<KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>>, List<string>> ruleNames = ruleKeyedNames;
            specFiberTypes = new List<FiberTypeActual>();
            foreach (KeyValuePair<KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>>, List<string>> ruleDict in ruleNames)
            {
                foreach (KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>> key in ruleNames.Keys)
                {
                    // Key.Key is the fiber type and Value.Key is the standards type. Value.Value
                    // pairs the rule type with the specific fiber type.
                    if (key.Key == testPort && key.Value.Key == stdType)
                    {
                        ATRulesTypes catType = key.Value.Value.Key;
                        if (!catTypes.Contains(catType))
                            catTypes.Add(catType);

                        FiberTypeActual specFiberType = key.Value.Value.Value;
                        if (!specFiberTypes.Contains(specFiberType))
                            specFiberTypes.Add(specFiberType);
                    }
                }
            }

            return catTypes.Count > 0 && specFiberTypes.Count > 0;
        }

        /// <summary>
        /// Verifies the stds.  A holdover from the old methodology we don't want to detele yet.  We want to keep the rules around.
        /// </summary>
        /// <param name="stds">The RuleList.</param>
        /// <returns></returns>
        public static JobClass VerifyRules(RuleList stds, JobClass job)
        {
            // A null standard set falls back to the job's own rule list.
            if (stds == null) stds = job.Rules;

            RouteList routes = job.Routes;
            int routeCount = routes.Count;

            // Nothing changes when there is still no rule set or the job has no routes. The route
            // count is the only use made of the routes.
            if (stds == null || routeCount <= 0) return job;

            // job.Rules is updated in place, and the job object itself is returned.
            VerifyRules(stds, job.Rules);

            return job;
        }

        /// <summary>
        /// Verifies the stds.
        /// </summary>
        /// <param name="stds">The RuleList.</param>
        /// <returns></returns>
        public static RuleList VerifyRules(RuleList stds, RuleList ruleList)
        {
            // Each rule in ruleList whose key is also in stds takes the standard rule's values
            // through Rule.CopyTo. Rules with no match keep their values, and standard rules
            // missing from ruleList are not added.
            foreach (Rule rule in ruleList.mItems.Values)
            {
                if (stds.ContainsKey(rule.Key))
                {
                    stds[rule.Key].CopyTo(rule);
                }
            }

            // The same instance that was passed in is returned.
            return ruleList;
        }
        #endregion

}
}
