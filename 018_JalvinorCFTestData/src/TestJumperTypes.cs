/*
 * The jumper count of a test setup; each value equals its count, with None at 0.
 */
namespace Jalvinor.CF.TestData
{
 public enum TestJumperTypes
 {
  None = 0,
  OneJumper = 1,
  TwoJumper = 2,
  ThreeJumper = 3
 }
}
