/*
 * Preferred and alternative test methods for each standard; None (0) is the default.
 */
namespace Jalvinor.CF.TestData
{
 public enum TestMethodTypes
 {
  None = 0,
  TIAPreferred = 1,
  TIAAlternative = 2,
  ISOPreferred = 3,
  ISOAlternative = 4,
  ENPreferred = 5,
  ENAlternative = 6
 }
}
