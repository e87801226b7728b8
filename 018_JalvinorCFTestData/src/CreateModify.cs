/*
 * Marks whether a record was created or modified; the default is Created.
 */
namespace Jalvinor.CF.TestData
{
 public enum CreateModify
 {
  Created = 0,
  Modified = 1
 }
}
