/*
 * Which loss a rule checks, total or fiber; None (0) is the default.
 */
namespace Jalvinor.CF.TestData
{
 public enum RuleLossTypes
 {
  None = 0,
  TotalLoss = 1,
  FiberLoss = 2
 }
}
