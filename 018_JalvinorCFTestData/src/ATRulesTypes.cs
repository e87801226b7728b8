/*
 * The set of rules a test rule follows; None (0) is the default value.
 */
namespace Jalvinor.CF.TestData
{
 public enum ATRulesTypes
 {
  None = 0,
  TIA = 1,
  ISO = 2,
  EN = 3,
  User = 4,
  Ethernet = 5,
  FibreChannel = 6,
  FDDIPMD = 7,
  Other = 8
 }
}
