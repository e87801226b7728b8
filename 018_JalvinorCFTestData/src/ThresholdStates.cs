/*
 * The result type returned by IRule.CheckStatus; an unset value reads NotApplicable.
 */
namespace Jalvinor.CF.TestData
{
 public enum ThresholdStates
 {
  NotApplicable = 0,
  Pass = 1,
  Fail = 2,
  Marginal = 3
 }
}
