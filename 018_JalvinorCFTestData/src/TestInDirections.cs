/*
 * Whether testing runs in one direction or both; OneWay is the default.
 */
namespace Jalvinor.CF.TestData
{
 public enum TestInDirections
 {
  OneWay = 0,
  Both = 1
 }
}
