/*
 * The specific fiber grade a rule names, finer than the FiberTypes class; None (0) is the default.
 */
namespace Jalvinor.CF.TestData
{
 public enum FiberTypeActual
 {
  None = 0,
  OS1 = 1,
  OS2 = 2,
  SMUser = 3,
  OM1_62_5_125um = 4,
  OM2_50_125um = 5,
  OM3_LaserOptimized_50_125um = 6,
  OM4_LaserOptimized_50_125um = 7,
  MMUser = 8,
  MMUser50_125um = 9,
  MMUser62_5_125um = 10,
  OS2_Plus = 11,
  OM3_Plus = 12
 }
}
