/*
 * The unit of a power or loss value; None (0) is the default.
 */
namespace Jalvinor.CF.TestData
{
 public enum PowerUnits
 {
  None = 0,
  dB = 1,
  dBm = 2,
  W = 3,
  dBPerkm = 4
 }
}
