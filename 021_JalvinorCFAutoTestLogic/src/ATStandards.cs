/*
 * Keeps a process-wide static catalogue of test rules. SupportedStandards holds the rules by key,
 * and two dictionaries map a category (test port, standard type, rule type, fiber type) to lists
 * of rule keys: one is keyed by strings and one by nested pairs. Rules arrive from files through
 * LoadRules or from a job. All paths except the job import go through SetRule, which validates the
 * rule, applies the ReplaceRule policy and fills both indexes. Deletion removes the file named by
 * CreateFilename and the rule's SupportedStandards entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvinor.CF.TestData;
using System.IO;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OPM.Fbx;

namespace Jalvinor.CF.AutoTest.Logic
{
    public class ATStandards
    {
        #region ## Public Fields

        /// <summary>
        /// Shared by all callers. Entries are keyed by Rule.Key, which GetRule(testPort, name)
        /// rebuilds with RuleList.MakeKeyPlease.
        /// </summary>
        public static RuleList SupportedStandards = new RuleList();

        /// <summary>
        /// Old-style index: the fiber, standard and rule type names are joined with no separator,
        /// followed by the GetKeySuffix text. Each key maps to the rule keys of that category,
        /// without duplicates.
        /// </summary>
        public static Dictionary<string, List<string>> RuleCatKeys = new Dictionary<string, List<string>>();
        /// <summary>
        /// New-style index keyed by nested pairs of port, standard type, rule type and normalized
        /// fiber type. Two keys match only when all four parts are equal.
        /// </summary>
        public static Dictionary<KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>>, List<string>> RuleCatKeys2 = new Dictionary<KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>>, List<string>>();
        static bool mbReplaceRule = false; // default
        #endregion

        public ATStandards()
        {
        }

        public static bool ReplaceRule
        {
            get { return ATStandards.mbReplaceRule; }
            set { ATStandards.mbReplaceRule = value; }
        }

        /// <summary>
        /// Matches on Name alone, so a rule with that name on any test port counts.
        /// </summary>
        public static bool CheckIfRuleExists(string rulename)
        {
            RuleList tempRuleList = SupportedStandards;

            for (int n = 0; n < tempRuleList.Count; n++)
            {
                if (tempRuleList[n].Name == rulename)
                {
                    return true;
                }
            }

            return false;
        }

        public static KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>>
            CreateRuleCatKey(Rule rule)
        {
            return CreateRuleCatKey(rule.FiberType, rule.StandardsType, rule.RuleType, rule.SpecificFiberType);
        }
        /// <summary>
        /// GetFTASpecial normalizes the fiber type first, so fiber types that normalize to the same
        /// value share one category list.
        /// </summary>
        public static KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>>
            CreateRuleCatKey(FiberTypes testPort, ATStandardsTypes stdType, ATRulesTypes catType, FiberTypeActual specFibertype)
        {
            specFibertype = FiberTypeActualInfo.GetFTASpecial(specFibertype);
            KeyValuePair<ATRulesTypes, FiberTypeActual> p2 = new KeyValuePair<ATRulesTypes, FiberTypeActual>(catType, specFibertype);
            KeyValuePair<ATStandardsTypes, KeyValuePair < ATRulesTypes, FiberTypeActual>> p1 =
                new KeyValuePair<ATStandardsTypes,KeyValuePair<ATRulesTypes, FiberTypeActual>>(stdType,p2);

            KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>> p0 =
                new KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>>(testPort, p1);
            return p0;
        }

        /// <summary>
        /// Every file in the directory is tried, whatever its extension; a file that fails to open
        /// or parse is logged and skipped. A missing directory leaves the catalogue unchanged.
        /// </summary>
        public static void LoadRules(string ruleDir)
        {
            RuleFormatProvider rfp = new RuleFormatProvider();

            DirectoryInfo dirInfo = new DirectoryInfo(ruleDir);

            if (!dirInfo.Exists)
            {
                return;
            }

            FileInfo[] filenames = dirInfo.GetFiles();

            for(int n=0; n < filenames.Length; n++)
            {
                StreamReader reader = null;
                Rule rule = null;
                try
                {
                    reader = new StreamReader(filenames[n].FullName);
                    rule = (Rule)rfp.Load(reader.BaseStream, false);
                }
                catch (Exception ex)
                {
                    ExceptionLogger.AddToDefLog(ex);
                }
                finally
                {
                    if(reader != null)
                    {
                        reader.Close();
                    }
                }

                if(rule != null)
                {
                    // Because loading goes through SetRule, the ReplaceRule setting decides
                    // whether a file overrides a rule already held under its key.
                    SetRule(rule);
                }
            }
        }

        public static void SetRule(Rule newRule)
        {
            SetRule(newRule, ReplaceRule);
        }
        /// <summary>
        /// With replace false and the key already present, the stored rule stays and newRule is not
        /// added, though its key is still registered in both indexes.
        /// </summary>
        public static void SetRule(Rule newRule, bool replace)
        {
            string ruleKey = newRule.Key;

            bool hasRule = SupportedStandards.ContainsKey(ruleKey);

            if (replace)
            {
                if (hasRule)
                {
                    // we re replacing the Rule

                    // Remove the Rule
                    SupportedStandards.Remove(newRule);

                    hasRule = false;
                }
            }

            string msg;
            // A rule needs a non-empty name and non-zero fiber, standard and rule types; otherwise
            // it is logged and is neither added nor indexed.
            if(((newRule.Name == null) || (newRule.Name.Length <= 0))
                || (newRule.FiberType == FiberTypes.None)
                || (newRule.StandardsType == ATStandardsTypes.NotSet)
                || (newRule.RuleType == ATRulesTypes.None))
            {
                msg = string.Format("Invalid rule {0}, testPort: {1}, stdType: {2}, catType: {3}", 
                    newRule.Name, newRule.FiberType, newRule.StandardsType, newRule.RuleType);

                ExceptionLogger.AddToDefLog(new Exception(msg));

                return;
            }
            // Now Add the rule and the cat keys
            if (!hasRule)
            {
                SupportedStandards.Add(newRule);
            }

            // For the string key, cabling rules use Unknown, so one key covers every fiber type of
            // a cabling category. The pair key below always uses the rule's normalized specific
            // fiber type.
            FiberTypeActual ft = (newRule.StandardsType == ATStandardsTypes.Cabling) ? FiberTypeActual.None : newRule.SpecificFiberType;

            // NEW STYLE Cat Keys
            KeyValuePair<FiberTypes, KeyValuePair<ATStandardsTypes, KeyValuePair<ATRulesTypes, FiberTypeActual>>> ruleCatKey = CreateRuleCatKey(newRule);
            List<string> theKeys;
            if (!RuleCatKeys2.TryGetValue(ruleCatKey, out theKeys))
            {
                theKeys = new List<string>();
                RuleCatKeys2.Add(ruleCatKey, theKeys);
            }
            if (!theKeys.Contains(ruleKey))
            {
                theKeys.Add(ruleKey);
            }


            // Old style Cat Keys
            string rCatKey = newRule.FiberType.ToString() + newRule.StandardsType.ToString() + newRule.RuleType.ToString() +
                FiberTypeActualInfo.GetKeySuffix(ft);

            if (!RuleCatKeys.TryGetValue(rCatKey, out theKeys))
            {
                theKeys = new List<string>();
                RuleCatKeys.Add(rCatKey, theKeys);
            }
            if (!theKeys.Contains(ruleKey))
            {
                theKeys.Add(ruleKey);
            }

        }


        public static Rule GetRule(string ruleKey)
        {
            if (SupportedStandards.ContainsKey(ruleKey))
            {
                return SupportedStandards.GetItem(ruleKey);
            }
            return null;
        }


        public static Rule GetRule(FiberTypes testPort, string name)
        {
            string ruleKey = RuleList.MakeKeyPlease(testPort, name);
            return GetRule(ruleKey);
        }

        /// <summary>
        /// Returns null when no rule exists for the port and name, and also when the rule found is
        /// not a cabling rule.
        /// </summary>
        public static Rule GetCablingStandard(FiberTypes testPort, string name)
        {
            Rule ret = GetRule(testPort, name);
            if ((ret != null) && ret.IsCabling)
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Relabels the port's ISO-11801-based default as an editable cabling rule named None for
        /// the given standard type. The result is a new Rule, not the stored one.
        /// </summary>
        public static Rule GetUserDefault(FiberTypes testPort, ATStandardsTypes stdCatType)
        {
            Rule ret = GetCablingStandardDefault(testPort);
            ret.Name = "None";
            ret.Description = "Default Version";
            ret.FiberType = testPort;
            ret.StandardsType = stdCatType;
            ret.IsEditable = true; // this rule is editable
            ret.RuleType = ATRulesTypes.User;

            return ret;
        }
        /// <summary>
        /// Without an ISO-11801 rule for the port, an empty new Rule is used; either way the port
        /// is set and IsReadOnly is cleared.
        /// </summary>
        public static Rule GetCablingStandardDefault(FiberTypes testPort)
        {
            Rule r = ATStandards.GetRule(testPort, "ISO-11801");
            Rule ret = (r != null) ? new Rule(r) : new Rule();
            ret.FiberType = testPort;
            ret.IsReadOnly = false;
            return ret; // default to iso if none
        }

        /// <summary>
        /// Builds the old-style key as AddRule does: a cabling category ignores the fiber type.
        /// </summary>
        public static List<string> GetKeys(FiberTypes testPort, ATStandardsTypes stdType, ATRulesTypes catType, FiberTypeActual specFibertype)
        {
            string ftag = testPort.ToString() + stdType.ToString() + catType.ToString() +
                FiberTypeActualInfo.GetKeySuffix((stdType == ATStandardsTypes.Cabling) ? FiberTypeActual.None : specFibertype);

            if (RuleCatKeys.ContainsKey(ftag))
            {
                return RuleCatKeys[ftag];
            }

            return null;
        }

        /// <summary>
        /// The finally block removes the key from SupportedStandards on every path: rule found or
        /// not, and even after a logged exception. Returns true only when a rule was found and its
        /// delete returned normally.
        /// </summary>
        public static bool DeleteRule(string ruleKey, string ruleDir)
        {
            try
            {
                Rule rule = GetRule(ruleKey);
                if (rule != null)
                {
                    string filename = Path.Combine(ruleDir, CreateFilename(rule));
                    Jalvinor.CF.IO.DiskUtil.Delete(filename);
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AddToDefLog(ex);
            }
            finally
            {
                SupportedStandards.RemoveByKey(ruleKey);
            }

            return false;
        }

        /// <summary>
        /// Here the rule leaves SupportedStandards only after its file delete returns normally. If
        /// the delete throws, the error is logged, the rule stays and false is returned.
        /// </summary>
        public static bool DeleteRule(FiberTypes testPort, string ruleName, string ruleDir)
        {
            try
            {
                Rule rule = GetRule(testPort, ruleName);
                if (rule != null)
                {
                    string filename = Path.Combine(ruleDir, CreateFilename(rule));
                    Jalvinor.CF.IO.DiskUtil.Delete(filename);
                    SupportedStandards.RemoveByKey(rule.Key);
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AddToDefLog(ex);
            }

            return false;
        }

        /// <summary>
        /// Example: an editable rule named Alpha on a port whose enum name is P gives
        /// User_Alpha_P.xml, and a non-editable one gives Rule_Alpha_P.xml; a null rule gives an
        /// empty string.
        /// </summary>
        public static string CreateFilename(Rule rule)
        {
            if (rule == null)
            {
                return string.Empty;
            }

            string ruleFileTag = rule.IsEditable ? "User_" : "Rule_";

            return ruleFileTag + rule.Name + "_" + rule.FiberType.ToString() + ".xml";
        }

        /// <summary>
        /// Rules go straight into SupportedStandards, skipping the checks in SetRule, and neither
        /// category index is updated.
        /// </summary>
        public static void UpdateRulesFromJob(JobClass job)
        {
            Rule rule;
            RuleList rules = job.Rules;

            foreach (string key in rules.Keys)
            {
                rule = rules[key];
                ATStandards.SupportedStandards.Add(rule);
            }
        }
    }
}
