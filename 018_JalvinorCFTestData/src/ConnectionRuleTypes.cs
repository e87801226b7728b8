/*
 * The connection rule choice, stored by explicit number; None (0) is the default.
 */
namespace Jalvinor.CF.TestData
{
 public enum ConnectionRuleTypes
 {
  None = 0,
  Max = 1,
  LossPer = 2,
  Both = 3
 }
}
