/*
 * Describes one reference test method, made up of a port fiber type, a standard (TIA, ISO or EN,
 * preferred or alternative) and a jumper count, together with its launch, receive and calibration
 * cords. The three enum values are combined into a string key that is rebuilt on every call, and
 * this key selects the localized full name and nickname from static tables filled in the static
 * constructor. Every new instance starts with three cords of DefaultCordLength, labelled from
 * DefaultLabels, which the first instance constructor fills. GetCord recreates a missing cord on
 * demand, so the cord getters always return a cord.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData
{
  public class TestMethod : TestDataBase
  {
    /// <summary>
    /// These localized labels are separate from DefaultLabels, whose entries are fixed English
    /// text.
    /// </summary>
    public static string LabelLaunchCord = Localizer.GetString("lblLaunchCord");
    public static string LabelReceiveCord = Localizer.GetString("lblReceiveCord");
    public static string LabelCalibrationCord = Localizer.GetString("lblCalibrationCord");

    /// <summary>
    /// Every default cord's LengthMeasurement is built from this one static ATDistance of 2 feet.
    /// </summary>
    public static ATDistance DefaultCordLength = new ATDistance(DistanceUnitTypes.Feet, 2);

    #region Fields
    static private Dictionary<string, string> TestMethodFullNames;
    static private Dictionary<string, string> TestMethodNicknames;

    /// <summary>
    /// Stays empty until the first instance constructor runs; GetCord and the cord setters depend
    /// on it being filled by then.
    /// </summary>
    public static SortedList<CordTypes, string> DefaultLabels = new SortedList<CordTypes, string>(3);
    /// <summary>
    /// Maps each port type to its default method key; both defaults are ISO preferred three-jumper.
    /// </summary>
    public static Dictionary<FiberTypes, string> DefaultKeys = new Dictionary<FiberTypes, string>(2);

    private TestJumperTypes mTestJumperType;
    private TestMethodTypes mTestMethodType;
    private FiberTypes mTestPort;
    #endregion

    #region Constructors
    /// <summary>
    /// The static field initializers above run before this body, so DefaultKeys already exists when
    /// it is cleared and filled here.
    /// </summary>
    static TestMethod()
    {
      // Each table has entries only for None and for the five SM and five MM combinations; EN
      // methods and other combinations have no entry, so Name and Nickname return "???" for them.
      TestMethodFullNames = new Dictionary<string, string>();
      // None
      TestMethodFullNames.Add(MakeKey(FiberTypes.None, TestMethodTypes.None, TestJumperTypes.None), "None");
      // Any port type with method None and jumper None is named "None", which gives the shared
      // no-method registry entry a name.
      TestMethodFullNames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.None, TestJumperTypes.None), "None");
      TestMethodFullNames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.None, TestJumperTypes.None), "None");
      // SM
      TestMethodFullNames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.TIAPreferred, TestJumperTypes.OneJumper), Localizer.GetString("TestMethod_SM_TIAPreferred_1Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.TIAAlternative, TestJumperTypes.TwoJumper), Localizer.GetString("TestMethod_SM_TIAAlternative_2Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.TIAAlternative, TestJumperTypes.ThreeJumper), Localizer.GetString("TestMethod_SM_TIAAlternative_3Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper), Localizer.GetString("TestMethod_SM_ISOPreferred_3Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.ISOAlternative, TestJumperTypes.OneJumper), Localizer.GetString("TestMethod_SM_ISOAlternative_1Jumper"));
      // MM
      TestMethodFullNames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.TIAPreferred, TestJumperTypes.OneJumper), Localizer.GetString("TestMethod_MM_TIAPreferred_1Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.TIAAlternative, TestJumperTypes.TwoJumper), Localizer.GetString("TestMethod_MM_TIAAlternative_2Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.TIAAlternative, TestJumperTypes.ThreeJumper), Localizer.GetString("TestMethod_MM_TIAAlternative_3Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper), Localizer.GetString("TestMethod_MM_ISOPreferred_3Jumper"));
      TestMethodFullNames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.ISOAlternative, TestJumperTypes.OneJumper), Localizer.GetString("TestMethod_MM_ISOAlternative_1Jumper"));
      // Nicknames
      TestMethodNicknames = new Dictionary<string, string>();
      // None
      TestMethodNicknames.Add(MakeKey(FiberTypes.None, TestMethodTypes.None, TestJumperTypes.None), "None");
      TestMethodNicknames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.None, TestJumperTypes.None), "None");
      TestMethodNicknames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.None, TestJumperTypes.None), "None");
      // SM
      TestMethodNicknames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.TIAPreferred, TestJumperTypes.OneJumper), Localizer.GetString("Nickname_SM_TIAPreferred_1Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.TIAAlternative, TestJumperTypes.TwoJumper), Localizer.GetString("Nickname_SM_TIAAlternative_2Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.TIAAlternative, TestJumperTypes.ThreeJumper), Localizer.GetString("Nickname_SM_TIAAlternative_3Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper), Localizer.GetString("Nickname_SM_ISOPreferred_3Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Singlemode, TestMethodTypes.ISOAlternative, TestJumperTypes.OneJumper), Localizer.GetString("Nickname_SM_ISOAlternative_1Jumper"));
      // MM
      TestMethodNicknames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.TIAPreferred, TestJumperTypes.OneJumper), Localizer.GetString("Nickname_MM_TIAPreferred_1Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.TIAAlternative, TestJumperTypes.TwoJumper), Localizer.GetString("Nickname_MM_TIAAlternative_2Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.TIAAlternative, TestJumperTypes.ThreeJumper), Localizer.GetString("Nickname_MM_TIAAlternative_3Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper), Localizer.GetString("Nickname_MM_ISOPreferred_3Jumper"));
      TestMethodNicknames.Add(MakeKey(FiberTypes.Multimode, TestMethodTypes.ISOAlternative, TestJumperTypes.OneJumper), Localizer.GetString("Nickname_MM_ISOAlternative_1Jumper"));
      // Defaults
      DefaultKeys.Clear();
      DefaultKeys.Add(FiberTypes.Singlemode, MakeKey(FiberTypes.Singlemode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper));
      DefaultKeys.Add(FiberTypes.Multimode, MakeKey(FiberTypes.Multimode, TestMethodTypes.ISOPreferred, TestJumperTypes.ThreeJumper));
    }

    public TestMethod()
      : this(FiberTypes.None, TestMethodTypes.None, TestJumperTypes.None)
    {
    }

    /// <summary>
    /// Filled with three default cords by the main constructor.
    /// </summary>
    private CordList mCordList = new CordList();

    public TestMethod(FiberTypes fiberType, TestMethodTypes testMethodType, TestJumperTypes testJumperTypes)
    {
      mTestPort = fiberType;
      mTestMethodType = testMethodType;
      mTestJumperType = testJumperTypes;

      // Fills the labels only the first time; after that the Count check skips this block.
      if (DefaultLabels.Count <= 0)
      {
        DefaultLabels.Clear();
        DefaultLabels.Add(CordTypes.Launch, "Launch Cord");
        DefaultLabels.Add(CordTypes.Receive, "Receive Cord");
        DefaultLabels.Add(CordTypes.Calibration, "Calibration Cord");
      }
      // Each cord gets its own LengthMeasurement of DefaultCordLength.
      Cord aCord = new Cord(CordTypes.Launch, DefaultLabels[CordTypes.Launch]);
      aCord.LengthMeasurement = new LengthMeasurement(TestMethod.DefaultCordLength);
      mCordList.Add(aCord);
      aCord = new Cord(CordTypes.Receive, DefaultLabels[CordTypes.Receive]);
      aCord.LengthMeasurement = new LengthMeasurement(TestMethod.DefaultCordLength);
      mCordList.Add(aCord);
      aCord = new Cord(CordTypes.Calibration, DefaultLabels[CordTypes.Calibration]);
      aCord.LengthMeasurement = new LengthMeasurement(TestMethod.DefaultCordLength);
      mCordList.Add(aCord);
    }

    /// <summary>
    /// Builds a new CordList from the source's cords instead of reusing the source's list object.
    /// </summary>
    public TestMethod(TestMethod method)
      : base(method)
    {
      mTestPort = method.mTestPort;
      mTestJumperType = method.mTestJumperType;
      mTestMethodType = method.mTestMethodType;
      mCordList = new CordList(method.mCordList);
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Looked up through the current Key, so changing FiberType, TestMethodType or TestJumperType
    /// changes the name that is returned.
    /// </summary>
    public string Name
    {
      get
      {
        return GetName(Key);
      }
    }

    public string Nickname
    {
      get
      {
        return GetNickname(Key);
      }
    }

    public TestMethodTypes TestMethodType
    {
      get { return mTestMethodType; }
      set { mTestMethodType = value; }
    }

    public FiberTypes FiberType
    {
      get
      {
        return mTestPort;
      }
      set { mTestPort = value; }
    }
    public TestJumperTypes TestJumperType
    {
      get { return mTestJumperType; }
      set { mTestJumperType = value; }
    }

    public CordList Cords
    {
      get { return mCordList; }
    }

    /// <summary>
    /// A null value throws when its Label is read; an empty label is replaced with the default
    /// Launch label before the cord is added.
    /// </summary>
    public Cord LaunchCord
    {
      get { return GetCord(CordTypes.Launch); }
      set 
      {
        if (value.Label == string.Empty)
          value.Label = DefaultLabels[CordTypes.Launch];
        mCordList.Add(value); 
      }
    }

    public Cord ReceiveCord
    {
      get { return GetCord(CordTypes.Receive); }
      set 
      {
        if (value.Label == string.Empty)
          value.Label = DefaultLabels[CordTypes.Receive];
        mCordList.Add(value); 
      }
    }

    public Cord CalibrationCord
    {
      get { return GetCord(CordTypes.Calibration); }
      set 
      {
        if (value.Label == string.Empty)
          value.Label = DefaultLabels[CordTypes.Calibration];
        mCordList.Add(value); 
      }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Writes the enum fields into dest and copies cords into dest's existing cord list; base-class
    /// state is not copied, unlike with the copy constructor.
    /// </summary>
    [Obsolete("Use the copy constructor instead")]
    public void CopyTo(TestMethod dest)
    {
      dest.mTestPort = mTestPort;
      dest.mTestJumperType = mTestJumperType;
      dest.mTestMethodType = mTestMethodType;
      mCordList.CopyTo(dest.mCordList);
    }

    public bool IsISO
    {
      get { return (mTestMethodType == TestMethodTypes.ISOPreferred || mTestMethodType == TestMethodTypes.ISOAlternative); }
    }

    public bool IsTIA
    {
      get { return (mTestMethodType == TestMethodTypes.TIAPreferred || mTestMethodType == TestMethodTypes.TIAAlternative); }
    }

    public bool IsEN
    {
      get { return (mTestMethodType == TestMethodTypes.ENPreferred || mTestMethodType == TestMethodTypes.ENAlternative); }
    }

    public bool Is1Jumper
    {
      get { return (mTestJumperType == TestJumperTypes.OneJumper); }
    }

    public bool Is2Jumper
    {
      get { return (mTestJumperType == TestJumperTypes.TwoJumper); }
    }

    public bool Is3Jumper
    {
      get { return (mTestJumperType == TestJumperTypes.ThreeJumper); }
    }

    /// <summary>
    /// When the cord is missing, adds one with the default label and no length set, then returns
    /// it, so a getter call can grow the list.
    /// </summary>
    public Cord GetCord(CordTypes cordType)
    {
      string sKey = Cord.MakeKey(cordType);
      if (!mCordList.ContainsKey(sKey))
      {
        mCordList.Add(new Cord(cordType, DefaultLabels[cordType]));
      }
      return mCordList[sKey];
    }

    /// <summary>
    /// Gives every cord in the list the same fiber type.
    /// </summary>
    public void UpdateFTA(FiberTypeActual fta)
    {
      for (int i = mCordList.Count, j = 0; j < i; j++)
        mCordList[j].FiberTypeActual = fta;
    }
    #endregion

    #region Public Static Methods
    /// <summary>
    /// Uses the enum names, for example Singlemode, ISOPreferred and ThreeJumper give
    /// "Singlemode_ISOPreferred_ThreeJumper".
    /// </summary>
    static public string MakeKey(FiberTypes fiberType, TestMethodTypes testMethodType, TestJumperTypes testJumperType)
    {
      return string.Format("{0}_{1}_{2}", fiberType, testMethodType, testJumperType);
    }

    /// <summary>
    /// Returns "???" for keys that have no entry in the table.
    /// </summary>
    static public string GetName(string nameKey)
    {
      if (TestMethodFullNames.ContainsKey(nameKey))
        return TestMethodFullNames[nameKey];
      else
        return "???";
    }
    static public string GetNickname(string nameKey)
    {
      if (TestMethodNicknames.ContainsKey(nameKey))
        return TestMethodNicknames[nameKey];
      else
        return "???";
    }
    #endregion

    #region Protected Members
    /// <summary>
    /// Computed from the current fields on every call and never cached.
    /// </summary>
    protected override string MakeKey()
    {
      return MakeKey(mTestPort, mTestMethodType, mTestJumperType);
    }

    public override string Key
    {
      get
      {
        return this.MakeKey();
      }
    }
    #endregion

    #region ToString Override
    public override string ToString()
    {
      return GetName(Key);
    }
    #endregion
  }
}
