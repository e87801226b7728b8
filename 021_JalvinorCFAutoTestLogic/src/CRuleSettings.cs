/*
 * Builds lookup keys for pass/fail rule settings and fetches the matching entries from the
 * inherited setting store. A key joins the enum names of test port, standard and rule type, in
 * that order, followed by a suffix derived from the specific fiber type. Every getter goes through
 * the same GetKey method, so keys are always built the same way.
 */
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.AutoTest.Logic
{
    public class CRuleSettings : SettingStrings
    {
        public string GetKey(Rule rule)
        {
            return GetKey(rule.FiberType, rule.RuleType, rule.StandardsType, rule.SpecificFiberType);
        }

        public string GetKey(FiberTypes testPort, ATRulesTypes ruleType, ATStandardsTypes stdType, FiberTypeActual fta)
        {

            fta = FiberTypeActualInfo.GetFTASpecial(fta);

            // When the standard is NONE, the port is Unknown_NONE, or the rule type is
            // SET_MODE_RULE, the fiber type is forced to OM1. All fiber types then share one key.
            if (stdType == ATStandardsTypes.NotSet  ||
                testPort == FiberTypes.None   ||
                ruleType == ATRulesTypes.None)
            {  fta = FiberTypeActual.OM1_62_5_125um;}

            string key = testPort.ToString() + stdType.ToString() + ruleType.ToString() + FiberTypeActualInfo.GetKeySuffix(fta);

            return key;
        }

        public SettingString GetRuleSetting(Rule rule)
        {
            string key = GetKey(rule);
            return base.Get(key);
        }

        public SettingString GetRuleSetting(FiberTypes testPort, ATRulesTypes ruleType, ATStandardsTypes stdType, FiberTypeActual fta)
        {
            string key = GetKey(testPort, ruleType, stdType, fta);
            return base.Get(key);
        }

        public SettingString GetRulesSettingApp(FiberTypes testPort, ATRulesTypes ruleType, FiberTypeActual specificFibertype)
        {
            return GetRuleSetting(testPort, ruleType, ATStandardsTypes.NotSet, specificFibertype);
        }

        public SettingString GetRulesSettingCabling(FiberTypes testPort, ATRulesTypes ruleType)
        {
            // Passing NONE means GetKey forces OM1 anyway, so the fiber argument here is only a
            // placeholder value.
            return GetRuleSetting(testPort, ruleType, ATStandardsTypes.NotSet, FiberTypeActual.OM1_62_5_125um);
        }
    }

}
