/*
 * Marks which of two units is meant, main or remote; the default is Main.
 */
namespace Jalvinor.CF.TestData
{
 public enum MainOrRemote
 {
  Main = 0,
  Remote = 1
 }

}
