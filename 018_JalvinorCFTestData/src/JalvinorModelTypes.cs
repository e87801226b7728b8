namespace Jalvinor.CF.TestData
{
 /// <summary>
 /// The instrument models that a record can name, numbered in sequence from 1, with None at 0 as
 /// the default.
 /// </summary>
 public enum JalvinorModelTypes
 {
  None = 0,
  C840 = 1,
  C850 = 2,
  M200 = 3,
  M600 = 4,
  M650 = 5,
  M700 = 6,
  M700_20 = 7,
  M700_21 = 8,
  M700_22 = 9,
  M700_23 = 10,
  M700_24 = 11,
  M700_25 = 12,
  OFL200 = 13,
  OFL250 = 14,
  OFL280 = 15,
  OLTS5 = 16,
  OPM5 = 17,
  T410 = 18,
  T420 = 19,
  T500 = 20,
  JAFFI = 21,
  DisplayUnit = 22,
 }
}
