/*
 * One standard offered in a RulesListControl: the rule, whether it is selected for grading, and
 * the worst grade it gave the cable in the last run (NotApplicable until graded).
 */
using Jalvinor.CF.TestData;

namespace Jalvinor.TRM.RulesSelection
{
    public class RuleItem
    {
        public RuleItem(Rule rule)
        {
            Rule = rule;
            Result = ThresholdStates.NotApplicable;
        }

        public Rule Rule { get; private set; }
        public bool Selected { get; set; }
        public ThresholdStates Result { get; set; }

        public override string ToString()
        {
            return Rule.Name;
        }
    }
}
