/*
 * None is -1, so an unset field defaults to CW (0) rather than None.
 */
namespace Jalvinor.CF.TestData
{
 public enum ModulationType
 {
  None = -1,
  CW = 0,
  WaveID = 1,
  Tone = 2
 }
}
