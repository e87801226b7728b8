/*
 * The kind of measurement recorded; zero means None, which is the default value.
 */
namespace Jalvinor.CF.TestData
{
 public enum MeasurementType
 {
  None = 0,
  LengthMeasurement = 1,
  MandrelMeasurement = 2,
  MarginalMeasurement = 3,
  ORLMeasurement = 4,
  PowerMeasurement = 5
 }
}
