/*
 * Builds a fixed registry of the test methods allowed for each port type (single-mode, multimode
 * and None) once, in the static constructor. Callers receive these shared lists directly, and
 * GetMethods narrows any list down to the entries with one method type. Every registry list also
 * holds the same no-method entry, so "None" can always be chosen.
 */
using System.Collections.Generic;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData
{
  public class TestMethodList : GenericList<TestMethod>
  {
    /// <summary>
    /// The registry is keyed only by Singlemode, Multimode and None; looking up any other
    /// FiberTypes value throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<FiberTypes, TestMethodList> AllSupportedTestMethods = new Dictionary<FiberTypes, TestMethodList>();

    static TestMethodList()
    {
      AllSupportedTestMethods.Add(FiberTypes.Singlemode, new TestMethodList());
      AllSupportedTestMethods.Add(FiberTypes.Multimode, new TestMethodList());
      AllSupportedTestMethods.Add(FiberTypes.None, new TestMethodList());
      TestMethod option = null;

      option = new TestMethod(FiberTypes.Multimode, TestMethodTypes.TIAPreferred, TestJumperTypes.OneJumper);
      AllSupportedTestMethods[FiberTypes.Multimode].Add(option);
      option = new TestMethod(FiberTypes.Multimode, TestMethodTypes.TIAAlternative, TestJumperTypes.TwoJumper);
      AllSupportedTestMethods[FiberTypes.Multimode].Add(option);
      option = new TestMethod(FiberTypes.Multimode, TestMethodTypes.TIAAlternative, TestJumperTypes.ThreeJumper);
      AllSupportedTestMethods[FiberTypes.Multimode].Add(option);

      option = new TestMethod(FiberTypes.Singlemode, TestMethodTypes.TIAPreferred, TestJumperTypes.OneJumper);
      AllSupportedTestMethods[FiberTypes.Singlemode].Add(option);
      option = new TestMethod(FiberTypes.Singlemode, TestMethodTypes.TIAAlternative, TestJumperTypes.TwoJumper);
      AllSupportedTestMethods[FiberTypes.Singlemode].Add(option);
      option = new TestMethod(FiberTypes.Singlemode, TestMethodTypes.TIAAlternative, TestJumperTypes.ThreeJumper);
      AllSupportedTestMethods[FiberTypes.Singlemode].Add(option);

      // One TestMethod object with all fields None is added to all three lists, so a change to it
      // shows up in each of them.
      option = new TestMethod();
      AllSupportedTestMethods[FiberTypes.Singlemode].Add(option);
      AllSupportedTestMethods[FiberTypes.Multimode].Add(option);
      AllSupportedTestMethods[FiberTypes.None].Add(option);

      // The ISO entries come after None, so each port type lists TIA 1, 2 and 3 jumper, then None,
      // then ISO preferred three-jumper and ISO alternative one-jumper.
      option = new TestMethod(FiberTypes.Singlemode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper);
      AllSupportedTestMethods[FiberTypes.Singlemode].Add(option);

      option = new TestMethod(FiberTypes.Multimode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper);
      AllSupportedTestMethods[FiberTypes.Multimode].Add(option);
      option = new TestMethod(FiberTypes.Singlemode, TestMethodTypes.ISOAlternative, TestJumperTypes.OneJumper);
      AllSupportedTestMethods[FiberTypes.Singlemode].Add(option);
      option = new TestMethod(FiberTypes.Multimode, TestMethodTypes.ISOAlternative, TestJumperTypes.OneJumper);
      AllSupportedTestMethods[FiberTypes.Multimode].Add(option);

    }

    #region Constructors
    public TestMethodList() { }
    #endregion

    #region Network Access
    // Return a list of methods that are valid for the network based on its method type
    public TestMethodList GetMethods(TestMethodTypes methodType)
    {
      TestMethodList ret = new TestMethodList();
      foreach (TestMethod item in mItems.Values)
      {
        if (item.TestMethodType == methodType)
          ret.Add(item);
      }
      return ret;
    }

    #endregion

    #region Supported Methods list
    /// <summary>
    /// Hands back the registry list itself, so any change a caller makes to it affects every later
    /// caller.
    /// </summary>
    static public TestMethodList GetSupportedTestMethodList(FiberTypes requiredFiberType)
    {
      return AllSupportedTestMethods[requiredFiberType];
    }

    #endregion

  }
}
