using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
 /// <summary>
 /// The common contract for test-data records: a read-only flag, the XML content that was not
 /// parsed, and a lookup key.
 /// </summary>
 public interface ITestDataBase
 {
  bool IsReadOnly { get; set; }
  /// <summary>
  /// dictionary of Nodenames not recognized and the innerXML.
  /// </summary>
  Dictionary<string, string> UnrecognizedNodes { get; }
  /// <summary>
  /// dictionary of Attributes not recognized and the values.
  /// </summary>
  Dictionary<string, string> UnrecognizedAttributes { get; }
  /// <summary>
  /// CCustomer computes this from its company name and address each time it is read.
  /// </summary>
  string Key { get; }

 }
}
