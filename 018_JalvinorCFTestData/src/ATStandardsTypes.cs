/*
 * The kind of standard a rule belongs to; unset values default to NotSet.
 */
namespace Jalvinor.CF.TestData
{
 public enum ATStandardsTypes
 {
  NotSet = 0,
  Cabling = 1,
  Application = 2,
 }
}
