/*
 * The role of a test cord; there is no None member, so the default is Launch.
 */
namespace Jalvinor.CF.TestData
{
 public enum CordTypes
 {
  Launch = 0,
  Receive = 1,
  Calibration = 2
 }
}
