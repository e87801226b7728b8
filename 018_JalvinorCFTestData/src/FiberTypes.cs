/*
 * The broad fiber class, stored in a short rather than an int; None is zero.
 */
namespace Jalvinor.CF.TestData
{
 public enum FiberTypes : short
 {
  None = 0,
  Singlemode = 1,
  Multimode = 2
 }
}
