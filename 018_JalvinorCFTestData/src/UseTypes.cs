namespace Jalvinor.CF.TestData
{
 /// <summary>
 /// The use that IRule.UseType records for a rule; None (0) is the default.
 /// </summary>
 public enum UseTypes
 {
  None = 0,
  In = 1,
  Out = 2,
  InOut = 3,
  Horiz = 4,
  Back = 5
 }

}
