/*
 * The kind of length threshold a rule uses; None (0) is the default.
 */
namespace Jalvinor.CF.TestData
{
 public enum LengthThresholdTypes
 {
  None = 0,
  Rule = 1,
  Application = 2
 }
}
