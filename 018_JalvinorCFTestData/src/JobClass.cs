/*
 * Holds one fibre test job in memory and works on it through an active route, cable and fibre
 * chain. ActiveRoute picks a route, ActiveCable picks a cable inside it, and ActiveFibers and
 * ActiveFiber read that cable's fibre list, so most query and removal helpers act only on whatever
 * is active at the time. Rules are stored once at job level and cables refer to them by key, so
 * the CSV export and rule cleanup look rules up in Rules by a cable rule's key. ExportToCSV writes
 * every route, cable, fibre and power reading as numbered CSV rows with per-rule verdicts, then
 * lists instrument models and their versions. GetDifferences compares two jobs by location, first
 * active fibre, operators and rules, and reports whether any change counts as major. FileItem and
 * RouteList are small helpers for result file lists and keyed route collections.
 */
namespace Jalvinor.CF.TestData
{
  #region Using Directives
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics;
  using System.IO;
  using System.Text;

  using Jalvinor;
  using Jalvinor.CF;
  using Jalvinor.CF.IO;
  using Jalvinor.CF.Settings;
  #endregion

  /// <summary>
  /// Job data: customer, contractor, routes, rules and instrument models.
  /// </summary>
  public class JobClass : TestDataBase
  {
    public static readonly Version ATDRuleCleanupVersion = new Version("0.0.0.6");

    string msName;
    string msComment;
    bool mbIsCertificationData;   // this is a job file from Certification
    /// <summary>
    /// Set by the constructor and settable through FileSchemaVersion; HasFileSchemaVersion only
    /// tests it for null.
    /// </summary>
    Version mFileSchemaVersion;

    CContractor mContractor;
    CCustomer mCustomer;
    RouteList mRoutes;
    RuleList mJobRules;
    CModelInfoList mModels;

    /// <summary>
    /// Full result path the job was loaded from or will be saved to; CreateFileNameFromJob and
    /// GetDifferences parse it with LocationData into drive, folder, job, route and cable parts.
    /// </summary>
    string msFilename = String.Empty;
 
    bool bFound;  // Job was found when retrieving from archive database 
    /// <summary>
    /// Held and exposed through CRC only; nothing here computes it, and CopyTo does not copy it.
    /// </summary>
    UInt16 mnCRC;

    #region Construction
    /// <summary>
    /// Default / preconfigured default constructor 
    /// for the class JobClass
    /// </summary>
    public JobClass() : this("Job1")
    {
    }

    /// <summary>
    /// Starts every collection empty, so Routes, Rules and Models never return null on a new job;
    /// the copy constructor relies on this before it calls CopyTo.
    /// </summary>
    public JobClass(String jobName)
    {
      msName = jobName;
      mCustomer = new CCustomer();
      mContractor = new CContractor();
      mRoutes = new RouteList();
      msComment = String.Empty;

      mJobRules = new RuleList();
      mModels = new CModelInfoList();

      mFileSchemaVersion = new Version(
        ATDRuleCleanupVersion.Major,
        ATDRuleCleanupVersion.Minor,
        ATDRuleCleanupVersion.Build,
        ATDRuleCleanupVersion.Revision + 1
      );
    }


    /// <summary>
    /// Builds empty collections under the source's name first, then CopyTo fills them, so the new
    /// job's route list is made of new Route objects rather than the source's list.
    /// </summary>
    public JobClass(JobClass job)
      : this(job.Name)
    {
      job.CopyTo(this);
    }

    #endregion

    #region Exposed methods

    #region Properties
    /// <summary>
    /// Process name
    /// </summary>
    public String Name
    {
      get { return msName; }
      set { msName = value; }
    }

    public string Filename
    {
      get { return msFilename; }
      set { msFilename = value; }
    }

    /// <summary>
    /// Contractor associated with the process.
    /// </summary>
    public CContractor Contractor
    {
      get { return mContractor; }
    }

    /// <summary>
    /// Customer associated with the process
    /// </summary>
    public CCustomer Customer
    {
      get { return mCustomer; }
    }

    /// <summary>
    /// A user readable comment for this job
    /// </summary>
    public String Comment
    {
      get { return msComment; }
      set { msComment = value; }
    }


    /// <summary>
    /// Returns if job is found in archive database
    /// </summary>
    public bool JobFound
    {
      get { return bFound; }
      set { bFound = value; }
    }

    public RouteList Routes
    {
      get { return mRoutes; }
    }

    public RuleList Rules
    {
      get { return mJobRules; }
      set { mJobRules = value; }
    }

    public CModelInfoList Models
    {
      get { return mModels; }
      set { mModels = value; }
    }

    public Route ActiveRoute
    {
      get {
        if (mRoutes == null)
          return null;
        return mRoutes.ActiveItem;
      }
      // Adds the route if it is not already in the list, then makes it active by key; value must
      // not be null because its Key is read.
      set {
        if (mRoutes == null)
          mRoutes = new RouteList();
        if (! mRoutes.Contains(value))
          mRoutes.Add(value);
        mRoutes.ActiveItemKey = value.Key;
      }
    }

    public Cable ActiveCable
    {
      get
      {
        if (ActiveRoute == null)
          return null;
        return ActiveRoute.ActiveCable;
      }
      // Does nothing when there is no active route; otherwise adds the cable to the active route's
      // list if its key is missing and makes it active.
      set
      {
        if (ActiveRoute != null
          && ActiveRoute.Cables != null)
        {
          CableList list = mRoutes.ActiveItem.Cables;
          if (!list.ContainsKey(value.Key))
            list.Add(value);
          list.ActiveItemKey = value.Key;
        }
      }
    }

    public Fiber ActiveFiber
    {
      // When the list has fibres but none is active, the first fibre is made active as a side
      // effect of reading, so this getter can change state.
      get {
        if (!HasActiveFibers)
          return null;
        if (ActiveFibers.ActiveItem == null)
          ActiveFibers.ActiveItemKey = ActiveFibers[0].Key;
        return ActiveFibers.ActiveItem; 
      }
      set
      {
        if (HasActiveFibers
          && ActiveFibers.ContainsKey(value.Key))
          ActiveFibers.ActiveItemKey = value.Key;
      }
    }

    public FiberList ActiveFibers
    {
      get {
        if (ActiveCable == null)
          return null;
        return ActiveCable.Fibers; 
      }
      // Copies the given list's contents into the active cable's own fibre list instead of
      // replacing it, so other holders of that list see the change; assigning the current list is
      // a no-op.
      set
      {
        if (value != null
          && value != ActiveFibers)
          value.CopyTo(ActiveCable.Fibers);
      }
    }

    public bool IsCertificationData
    {
      get { return mbIsCertificationData; }
      set { mbIsCertificationData = value; }
    }

    public UInt16 CRC
    {
      get { return mnCRC; }
      set { mnCRC = value; }
    }

    public bool HasActiveFibers
    {
      // Guard used by most active-fibre helpers: true only with an active cable whose fibre list
      // is non-empty.
      get { return ((ActiveFibers != null) && (ActiveFibers.Count > 0)); }
    }

    public bool HasActivePowerValues
    {
      // Reading this can also make the first fibre active through ActiveFiber.
      get { return ((ActiveFibers != null) && (ActiveFibers.Count > 0) && (ActiveFiber.GetPowerMeasurements().Count > 0)); }
    }

    public bool HasActiveRules  //Returns any rules for the intermediate route only - not the jobs entire list
    {
      get { return ((ActiveCable != null) && (ActiveCable.Rules.Count > 0)); }
    }

    public bool HasFileSchemaVersion
    {
      get { return (mFileSchemaVersion != null); }
    }

    public Version FileSchemaVersion
    {
      get { return mFileSchemaVersion; }
      set { mFileSchemaVersion = value; }
    }
    #endregion

    /// <summary>
    /// Gives the verdict text for one wavelength and direction: the rule's state for that reading,
    /// forced to Fail when the fibre's length check fails. Example: a Pass reading with length
    /// state Fail returns "Fail"; an Unknown state returns an empty cell whatever the length. The
    /// dictionary indexer throws KeyNotFoundException if the rule returned no entry for the key.
    /// </summary>
    string GetPassFail(Rule rule, Fiber fiber, int nWavelength, Jalvinor.CF.Settings.TestDirections dir)
    {
      Dictionary<String, ThresholdStates> allWaveStates = rule.CheckAllPowerMeasurements(fiber);
      ThresholdStates lengthState = rule.GetLengthThreshState(fiber);

      string sKey = PowerMeasurement.MakeKey(nWavelength, dir);
      ThresholdStates state = allWaveStates[sKey];
      if (state != ThresholdStates.NotApplicable)
      {
        if (lengthState == ThresholdStates.Fail)
          state = ThresholdStates.Fail;
        return state.ToString();
      }
      return String.Empty;
    }

    /// <summary>
    /// Compose a filename with full path 
    /// using the drive,folder, job, route and cable.
    /// </summary>
    public static string CreateFileNameFromJob(JobClass job)
    {
      // Requires an active cable (which implies an active route), a non-empty Filename and a
      // non-empty job name; otherwise an empty string is returned instead of a partial path.
      if (job.ActiveCable == null
        || job.Filename == null
        || job.Filename.Length <= 0
        || job.Name == string.Empty)
        return string.Empty;

      string fileName = string.Empty;
      // The drive, folder and file type come from the current Filename; only the job, route and
      // cable parts are rebuilt from the active selection.
      LocationData data = new LocationData(job.Filename);

      // Note: the base for the saved filename 
      // presumes the job definition is known
      string filenameBase = LocationSettings.CreateFilenameBase(
        job.ActiveRoute.End1,
        job.ActiveRoute.End2,
        job.ActiveCable.CableID,
        Jalvinor.CF.Settings.TestDirections.AToZ);

      // Note: the path related element assume either the session is active
      string path = LocationSettings.CreateResultsPathJob(
        job.Name,
        job.ActiveRoute.End1 + "_" + job.ActiveRoute.End2,
        job.ActiveCable.CableID);
      // A bare drive such as "C:" gets a trailing backslash so that combining paths later yields a
      // rooted path rather than a drive-relative one; Drive must be at least two characters long
      // for the index check.
      if (data.Drive[1] == ':' && !data.Drive.EndsWith("\\"))
        data.Drive += "\\";

      string folder = LocationSettings.CreateResultsPathRootFolder(
        data.Drive,
        data.Folder);

      // Final folder is the results root plus the job path built from the job name, the route ends
      // joined by an underscore (ends A and B give "A_B") and the cable ID.
      string root = Path.Combine(folder, path);

      fileName = LocationSettings.CreateFilename(root, filenameBase, data.Type);

      return fileName;
    }

    #region Export to CSV
    /// <summary>
    /// Export basic job data to a CSV file
    /// </summary>
    /// <param name="sFile">The file to export to (overwritten if exists)</param>
    public void ExportToCSV(string sFile)
    {
      JobClass job = this;

      StringBuilder sb = new StringBuilder();
      // Every row begins with a running three-digit row number (1 becomes "001"; past 999 it grows
      // to four digits) and a section code: x.0 rows are headers and x.1 rows are data, with 1 for
      // job, 2 route, 3 cable, 4 fibre, 5 power reading, 6 model and 7 version.
      int identifier = 1;
      
      sb.Append(identifier++.ToString("000") + ",1.0,Job Name:" + job.Name + "\r\n");
      sb.Append(identifier++.ToString("000") + ",1.1,Operator1:" + job.Contractor.Operator1 + "\r\n");
      sb.Append(identifier++.ToString("000") + ",1.1,Operator2:" + job.Contractor.Operator2 + "\r\n");

      //Build dictionary of model name strings
      Dictionary<string, CModelInfo> ModelDict = new Dictionary<string, CModelInfo>();
      for (int j = 0; j < job.Models.Count; j++)
      {
        CModelInfo temp = job.Models[j];
        ModelDict.Add(temp.Key, temp);
      }

      // first stays true until the first power reading row is written, so route, cable and fibre
      // headers repeat before every item up to that point and then never appear again; the 5.0
      // header is written only once.
      bool first = true;
      for (int i = 0; i < job.Routes.Count; i++)
      {
        if(first)
          sb.Append(identifier++.ToString("000") + ",2.0,Route\r\n");
        Route r = job.Routes[i];
        sb.Append(identifier++.ToString("000") + ",2.1," + r.ToString() + "\r\n");
        for (int j = 0; j < r.Cables.Count; j++)
        {
          if (first)
            sb.Append(identifier++.ToString("000") + ",3.0,Cable ID\r\n");
          Cable c = r.Cables[j];
          // Cable rules are split by standards type: Application rules go to the global list and
          // Cabling rules to the local list, each resolved to the job-level Rule by key; rules of
          // any other type get no column.
          List<Rule> LocalRuleList = new List<Rule>();
          List<Rule> GlobalRuleList = new List<Rule>();
          for (int l = 0; l < c.Rules.Count; l++)
          {
            if (c.Rules[l].StandardsType == ATStandardsTypes.Application)
            {
              GlobalRuleList.Add(job.Rules[c.Rules[l].Key]);
            }
            else if (c.Rules[l].StandardsType == ATStandardsTypes.Cabling)
            {
              LocalRuleList.Add(job.Rules[c.Rules[l].Key]);
            }
          }
          sb.Append(identifier++.ToString("000") + ",3.1," + c.CableID.ToString() + "\r\n");
          for (int m = 0; m < c.Fibers.Count; m++)
          {
            Fiber f = c.Fibers[m];
            if (first)
            {
              // The fibre header has a Length column only when the first fibre written has a
              // length, while each data row adds a Length cell whenever its own fibre has one.
              if (f.Length != null)
              {
                sb.Append(identifier++.ToString("000") + ",4.0,Fiber Number,Length,FiberType,FTA,# Connections,Connector Type 1, Connector Type 2,# Splices,Test In Direction,Operator 1, Operator 2\r\n");
              }
              else
              {
                sb.Append(identifier++.ToString("000") + ",4.0,Fiber Number,FiberType,FTA,# Connections,Connector Type 1, Connector Type 2,# Splices,Test In Direction,Operator 1, Operator 2\r\n");
              }
            }
            sb.Append(identifier++.ToString("000") + ",4.1,");
            sb.Append(f.FiberNumber.ToString()); sb.Append(",");
            if (f.Length != null)
            {
              sb.Append(f.Length.InCurrentUnits.ToString() + f.Length.DistanceUnitsAbbrev);
              sb.Append(",");
            }
            sb.Append(f.FiberType.ToString()); sb.Append(",");
            sb.Append(f.FiberTypeActualInfo.FTA.ToString()); sb.Append(",");
            sb.Append(f.NumberOfConnections.ToString()); sb.Append(",");
            sb.Append(f.FiberConnector1); sb.Append(",");
            sb.Append(f.FiberConnector2); sb.Append(",");
            sb.Append(f.NumberOfSplices.ToString()); sb.Append(",");
            sb.Append(f.TestInDirection.ToString()); sb.Append(",");
            sb.Append(f.Operator1.ToString()); sb.Append(",");
            sb.Append(f.Operator2.ToString());
            sb.Append("\r\n");
            for (int n = 0; n < f.Measurements.Count; n++)
            {
              MeasurementBase b = f.Measurements[n];
              if (b is PowerMeasurement)
              {
                if (first)
                {
                  // Rule column names list local rules first, then global ones, taken from the
                  // cable that holds the first power reading; every verdict row below follows the
                  // same local-then-global order.
                  sb.Append(identifier++.ToString("000") + ",5.0,Fiber Number,WaveLength,Power,Reference,Loss,Direction,Time,Main,Remote");
                  if (LocalRuleList.Count > 0 || GlobalRuleList.Count > 0)
                  {
                    for (int o = 0; o < LocalRuleList.Count; o++)
                    {
                      sb.Append("," + LocalRuleList[o].Name);
                    }
                    for (int q = 0; q < GlobalRuleList.Count; q++)
                    {
                      sb.Append("," + GlobalRuleList[q].Name);
                    }
                  }
                  sb.Append("\r\n");
                }
                PowerMeasurement p = (PowerMeasurement)b;
                sb.Append(identifier++.ToString("000") + ",5.1,");
                sb.Append(f.FiberNumber.ToString()); sb.Append(",");
                sb.Append(p.Wavelength.ToString() + "nm"); sb.Append(",");
                sb.Append(p.Power.ToString()); sb.Append(",");
                // Keeps the column count fixed: with a reference set the cells are Reference and
                // Loss, otherwise "Not Set" and an empty Loss cell, and both are followed by the
                // comma before Direction.
                if (p.IsRefSet)
                {
                  sb.Append(p.Reference.ToString());
                  sb.Append(",");
                  sb.Append(p.Loss.ToString());
                }
                else
                {
                  sb.Append("Not Set");
                  sb.Append(",");
                }
                sb.Append(",");
                sb.Append(p.Direction.ToString()); sb.Append(",");
                sb.Append(p.TimeStamp.ToString()); sb.Append(",");
                // Main column: the names of every Main instrument whose model key is known, run
                // together; when the key is unknown and the job has exactly one model, that
                // model's name is used. The Remote column uses only known keys, with no such
                // fallback.
                if (p.Instruments.Count > 0)
                {
                  for (int w = 0; w < p.Instruments.Count; w++)
                  {
                    if (p.Instruments[w].MainOrRemote == MainOrRemote.Main)
                    {
                      if (ModelDict.ContainsKey(p.Instruments[w].ModelKey))
                      {
                        sb.Append(ModelDict[p.Instruments[w].ModelKey].ModelName);
                      }
                      else if (ModelDict.Count == 1)
                      {
                        foreach (string name in ModelDict.Keys)
                        {
                          sb.Append(ModelDict[name].ModelName);
                          break;
                        }
                      }
                    }
                  }
                  sb.Append(",");
                  for (int w = 0; w < p.Instruments.Count; w++)
                  {
                    if (p.Instruments[w].MainOrRemote == MainOrRemote.Remote)
                    {
                      if (ModelDict.ContainsKey(p.Instruments[w].ModelKey))
                      {
                        sb.Append(ModelDict[p.Instruments[w].ModelKey].ModelName);
                      }
                    }
                  }
                }
                else
                {
                  // Without instrument entries, the first model in dictionary order is reported as
                  // Main and Remote is left empty.
                  if (job.Models.Count > 0)
                  {
                    foreach (string name in ModelDict.Keys)
                    {
                      sb.Append(ModelDict[name].ModelName);
                      break;
                    }
                  }
                  sb.Append(",");
                }
                // Verdict cells: each local rule whose length threshold type is Application first
                // gets its LengthThreshold set to the minimum application length of the global
                // rules, then every local and global rule adds one cell holding Pass/Fail, or an
                // empty cell for Unknown.
                if (LocalRuleList.Count > 0 || GlobalRuleList.Count > 0)
                {
                  RuleList tempRuleList = new RuleList();
                  for (int g = 0; g < GlobalRuleList.Count; g++)
                  {
                    tempRuleList.Add(GlobalRuleList[g]);
                  }
                  for (int l = 0; l < LocalRuleList.Count; l++)
                  {
                    if (LocalRuleList[l].LengthThresholdType == LengthThresholdTypes.Application)
                    {
                      Distance Total = RuleList.GetMinimumApplicationLength(tempRuleList);
                      LocalRuleList[l].LengthThreshold = Total;
                    }
                    sb.Append(",");
                    sb.Append(GetPassFail(LocalRuleList[l], f, b.Wavelength, b.Direction));
                  }
                  for (int v = 0; v < GlobalRuleList.Count; v++)
                  {
                    sb.Append(",");
                    sb.Append(GetPassFail(GlobalRuleList[v], f, b.Wavelength, b.Direction));
                  }
                }
                sb.Append("\r\n");
                first = false;
              }
            }
          }
        }
      }
      // Model section: the 6.0 header once, then for each model a 6.1 row followed by 7.1 rows for
      // its versions; first is reset so the 7.0 header appears once, before the first version of
      // any model.
      first = true;
      for (int k = 0; k < job.Models.Count; k++)
      {
        if (first)
          sb.Append(identifier++.ToString("000") + ",6.0,Model Name,Model Type,Model SN\r\n");
        CModelInfo model = job.Models[k];
        sb.Append(identifier++.ToString("000") + ",6.1," + model.ModelName);
        sb.Append(",");
        sb.Append(model.ModelType.ToString());
        sb.Append(",");
        sb.Append(model.SerialNumber);
        sb.Append("\r\n");
        foreach (string key in model.Versions.Keys)
        {
          if (first)
            sb.Append(identifier++.ToString("000") + ",7.0,Instrument Type,VersionType,Version,Instrument SN\r\n");
          sb.Append(identifier++.ToString("000") + ",7.1,");
          VersionInfo info = model.Versions[key];
          sb.Append(info.InstrumentType);
          sb.Append(",");
          sb.Append(info.VersionType.ToString());
          sb.Append(",");
          sb.Append(info.Version.ToString());
          sb.Append(",");
          sb.Append(info.InstrumentSN);
          sb.Append("\r\n");
          first = false;
        }
      }
      {
        // Writes the whole text in one go, overwriting sFile, with StreamWriter's default UTF-8
        // encoding.
        StreamWriter sw = new StreamWriter(sFile);
        sw.Write(sb.ToString());
        sw.Close();
      }
    }
    #endregion

    /// <summary>
    /// Get the fibers in the currently active cable
    /// </summary>
    /// <returns>list of Fibers</returns>
    public FiberList GetActiveFibers()
    {
      // Unlike ActiveFibers this never returns null: with no active cable, a new empty list comes
      // back that is not attached to the job.
      if (ActiveCable == null)
        return new FiberList();
      return ActiveCable.Fibers;
    }

    /// <summary>
    /// Finds in this job the route and cable whose keys match the other job's active route and
    /// cable, and returns that cable's live fibre list; both jobs need an active cable, and any
    /// miss yields a new empty list.
    /// </summary>
    public FiberList GetActiveFibers(JobClass job)
    {
      FiberList fibers = new FiberList();
      RouteList routes = job.Routes;
      if (job.ActiveRoute == null
        || job.ActiveCable == null
        || this.ActiveRoute == null
        || this.ActiveCable == null) return fibers;

      Route r = job.ActiveRoute;
      Cable c = job.ActiveCable;
      if (this.Routes.ContainsKey(r.Key))
      {
        Route match = this.Routes[r.Key];
        if (match.Cables.ContainsKey(c.Key))
          return match.Cables[c.Key].Fibers;
      }
      return fibers;
    }

    /// <summary>
    /// Distinct fibre numbers of the active cable in list order; an empty list when there is no
    /// active cable.
    /// </summary>
    public List<int> GetActiveFibernumbers()
    {
      List<int> list = new List<int>();
      FiberList fibers = this.ActiveFibers;
      if (fibers != null)
      {
        for (int i = 0; i < fibers.Count; i++)
        {
          if (!list.Contains(fibers[i].FiberNumber))
            list.Add(fibers[i].FiberNumber);
        }
      }
      return list;
    }

    public FiberTypeActual GetActiveFTA()
    {
      if (ActiveCable == null) return FiberTypeActual.None;
      return ActiveCable.GetActiveFTA();
    }

    public FiberTypes GetActiveTestPort()
    {
      if (ActiveCable == null)
        return FiberTypes.None;
      return ActiveCable.GetActiveTestPort();
    }

    /// <summary>
    /// Scans the active fibres from the end, so the fibre returned is the one with power
    /// measurements at the highest list position; null when none has any.
    /// </summary>
    public Fiber GetLastFiberWithPower()
    {
      FiberList fibers = this.ActiveFibers;
      if (fibers == null || fibers.Count <= 0)
        return null;
      int count = fibers.Count;
      for (int i = count - 1; i >= 0; i--)
      {
        Fiber fiber = fibers[i];
        if (fiber.HasPowerMeasurements) return fiber;
      }
      return null;
    }

    /// <summary>
    /// Same backward scan for one direction, returning the fibre number; 0 means no fibre returned
    /// a reading list for that direction. The list is tested for null, not for emptiness.
    /// </summary>
    public int GetLastFibernumberWithPower(TestDirections testDirection)
    {
      FiberList fibers = this.ActiveFibers;
      if (fibers == null || fibers.Count <= 0)
        return 0;
      int count = fibers.Count;
      for( int i = count - 1; i >= 0; i-- )
      {
        Fiber fiber = fibers[i];
        List<PowerMeasurement> measures = fiber.GetPowerMeasurements(testDirection);
        if (measures != null)
          return fiber.FiberNumber;
      }
      return 0;
    }

    /// <summary>
    /// Fills the caller's dictionary with AToB and BToA entries reset to 0, then scans the active
    /// fibres backwards and keeps the first hit for each direction. Example: fibres 1 to 4 with
    /// AToB readings on 4 and BToA only on 2 give {AToB:4, BToA:2} and true. The result is true
    /// only when both directions are found, but a single direction that is found is still written
    /// before false is returned.
    /// </summary>
    public bool GetLastFibernumbersWithPower(Dictionary<TestDirections, int> fibernumbers)
    {
      if (fibernumbers == null)
        fibernumbers = new Dictionary<TestDirections, int>(2);
      fibernumbers.Clear();
      fibernumbers.Add(TestDirections.AToZ, 0);
      fibernumbers.Add(TestDirections.ZToA, 0);
      
      FiberList fibers = this.ActiveFibers;
      if (fibers == null || fibers.Count <= 0)
        return false;

      bool ab = false, ba = false;

      int count = fibers.Count;
      for (int i = count - 1; i >= 0; i--)
      {
        Fiber fiber = fibers[i];
        if( !ab && fiber.GetPowerMeasurements(TestDirections.AToZ) != null )
        {
          ab = true;
          fibernumbers[TestDirections.AToZ] = fiber.FiberNumber;
        }
        if( !ba && fiber.GetPowerMeasurements(TestDirections.ZToA) != null )
        {
          ba = true;
          fibernumbers[TestDirections.ZToA] = fiber.FiberNumber;
        }
        if( ab )
          if( ba )
            return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the job-level rule for the key only when its type is EN, ISO or TIA; a missing key
    /// or any other rule type gives null.
    /// </summary>
    public Rule GetCablingStandard(string key)
    {
      Rule rule = (this.mJobRules.ContainsKey(key)? this.mJobRules[key]: null);
      if( rule != null )
      {
        if (rule.RuleType == ATRulesTypes.EN
          || rule.RuleType == ATRulesTypes.ISO
          || rule.RuleType == ATRulesTypes.TIA)
          return rule;
      }
      return null;
    }

    public Route GetRoute(string routeName)
    {
      return this.mRoutes.GetItem(routeName);
    }

    /// <summary>
    /// Copy Me To Them
    /// </summary>
    public void CopyTo(JobClass dest)
    {
      // Copying is skipped whenever Equals(dest) is true, so copying a job onto itself does
      // nothing.
      if (Equals(dest))
        return;

      // Scalar fields are copied directly; the file schema version and CRC are not copied, so dest
      // keeps its own values.
      dest.Name = Name;
      dest.msFilename = msFilename;
      dest.Comment = Comment;
      dest.bFound = bFound;

      Rules.CopyTo(dest.Rules);

      // Contractor and customer are copied field by field, so dest keeps its own contractor and
      // customer objects.
      dest.Contractor.CompanyName = this.Contractor.CompanyName;
      dest.Contractor.Address = this.Contractor.Address;
      dest.Contractor.Operator1 = this.Contractor.Operator1;
      dest.Contractor.Operator2 = this.Contractor.Operator2;

      dest.Customer.CompanyName = this.Customer.CompanyName;
      dest.Customer.ContactName = this.Customer.ContactName;
      dest.Customer.Address = this.Customer.Address;
      dest.Customer.Comment = this.Customer.Comment;

      dest.IsCertificationData = this.IsCertificationData;

      // RouteList.CopyTo clears dest first, rebuilds it from new Route objects and carries over
      // the active route key.
      Routes.CopyTo(dest.Routes);
      Models.CopyTo(dest.Models);
    }

    /// <summary>
    /// Stores the filename even when it is empty; a non-empty name is parsed into job, route and
    /// cable ID. The new route is added and made active before the new cable, because ActiveCable
    /// only adds a cable into an existing active route.
    /// </summary>
    public bool PopulateFromName(string filename)
    {
      this.msFilename = filename;
      if (filename == null || filename.Length <= 0)
        return false;

      LocationData ld = new LocationData(filename);
      this.Name = ld.Job;
      this.ActiveRoute= new Route(ld.Route);
      this.ActiveCable = new Cable(ld.CableID);
      return true;
    }

    /// <summary>
    /// Delete any fibers that lack power measurements.
    /// Fibers can get into this state, for example, if a TPF limit
    /// was established but a job never completed for that fiber.
    /// </summary>
    public void RemoveEmptyFibers()
    {
      if (!HasActiveFibers)
        return;

      // Note: collect bad list, because deleting changes the list
      List<int> degenerates = new List<int>();
      for (int i = 0; i < ActiveFibers.Count; i++)
      {
        Fiber f = ActiveFibers[i];
        if (f.GetPowerMeasurements().Count <= 0)
          degenerates.Add(f.FiberNumber);
      }

      // Only the active cable, where the missing readings were found, loses the fibre.
      for (int i = 0; i < degenerates.Count; i++)
        ActiveFibers.Remove(ActiveFibers.GetFiber(degenerates[i]));
    }

    /// <summary>
    /// Removes the fibre with this number from each cable of every route; returns at once when
    /// there are no routes.
    /// </summary>
    public void RemoveFiber(int fiberNumber)
    {
      if (Routes.Count <= 0)
        return;

      int iRouteCount = mRoutes.Count;
      for (int r = 0; r < iRouteCount; r++)
      {
        CableList cables = mRoutes[r].Cables;
        int iCableCount = cables.Count;
        for (int c = 0; c < iCableCount; c++)
        {
          FiberList fibers = cables[c].Fibers;
          fibers.Remove(fibers.GetFiber(fiberNumber));
        }
      }
    }

    public void RemoveFiber(int fiberNumber, string routeName, string cableId)
    {
      int iRouteCount = mRoutes.Count;
      if (iRouteCount <= 0)
        return;

      Cable cable = mRoutes.GetCable(routeName, cableId);
      if (cable == null)
        return;
      cable.Fibers.Remove(cable.Fibers.GetFiber(fiberNumber));
    }

    /// <summary>
    /// Deletes every measurement of any kind that matches the direction and wavelength on this
    /// fibre number, in every route and cable, then prunes active-cable fibres left without power
    /// readings.
    /// </summary>
    public void RemoveMeasurement(int FiberNumber, Jalvinor.CF.Settings.TestDirections Direction, int WaveLength)
    {
      if (Routes.Count <= 0) return;
      int RouteCount = mRoutes.Count;
      for (int i = 0; i < RouteCount; i++)
      {
        CableList Cables = mRoutes[i].Cables;
        int cableCount = Cables.Count;
        for (int j = 0; j < cableCount; j++)
        {
          FiberList fibers = Cables[j].Fibers;
          Fiber fiber = fibers.GetFiber(FiberNumber);
          if (fiber == null)
            continue;
          // Matches are collected first because removing from fiber.Measurements while the foreach
          // enumerates it would break the enumeration.
          List<MeasurementBase> measures = new List<MeasurementBase>();
          foreach (MeasurementBase measure in fiber.Measurements)
          {
            if (measure.Direction == Direction && measure.Wavelength == WaveLength)
              measures.Add(measure);
          }
          for(int k = 0; k < measures.Count; k++)
          {
            fiber.Measurements.Remove(measures[k]);
          }
        }
      }
      RemoveEmptyFibers();
    }

    /// <summary>
    /// Removes a job-level rule only when no cable in any route references its key. Returns false
    /// when the key is absent or still in use, and true when the rule was removed; the break leaves
    /// the cable loop and the isUnused test stops the route loop.
    /// </summary>
    public bool RemoveRulesByKeyIfUnused(string ruleKey)
    {
      if (!mJobRules.ContainsKey(ruleKey))
        return false;

      bool isUnused = true;

      int iRouteCount = mRoutes.Count;
      for (int r = 0; (r < iRouteCount) && (isUnused != false); r++)
      {
        CableList cables = mRoutes[r].Cables;
        int iCableCount = cables.Count;
        for (int c = 0; (c < iCableCount) && (isUnused != false); c++)
        {
          if (cables[c].Rules.ContainsKey(ruleKey))
          {
            isUnused = false;
            break;
          }
        }
      }

      if (isUnused)
        mJobRules.RemoveByKey(ruleKey);

      return isUnused;
    }

    /// <summary>
    /// Checks each key captured before any removal, one at a time; returns true if at least one
    /// rule was removed.
    /// </summary>
    public bool RemoveUnusedRules()
    {
      int jobRuleCt = mJobRules.Count;
      bool bRemovedItems = false;

      List<String> ruleKeys = mJobRules.Keys;

      for (int j = 0; j < jobRuleCt; j++)
      {
        if (RemoveRulesByKeyIfUnused(ruleKeys[j]))
          bRemovedItems = true;
      }

      return bRemovedItems;
    }

    public Fiber SetActiveFiber()
    {
      return SetActiveFiber(0);
    }
    
    public Fiber SetActiveFiber(int fibernumber)
    {
      if (!HasActiveFibers)
        return null;
      return ActiveFibers.SetActiveFiber(fibernumber, false);
    }

    #endregion

    #region Key related methods
    /// <summary>
    /// Generates a key with the supplied values
    /// as specified by the associated key structure.  
    /// </summary>
    /// <returns>A generated <c>string</c> key for the instance as per the key structure</returns>
    protected override String MakeKey()
    {
      // The job's identity is its name, so renaming a job changes its Key; Key recomputes it on
      // every read.
      return msName;
    }

    /// <summary>
    /// lowest level access method for the key value that 
    /// specifies the identity of this instance 
    /// </summary>
    public override String Key
    {
      get { return MakeKey(); }
    }
    #endregion

    #region Public static functions
    /// <summary>
    /// Returns a map from localized label to formatted old/new text for each change, and sets
    /// majorChange when the test port, fibre type, test direction or a rule change counts as major.
    /// Nothing is compared when either job is null, or when the new job is certification data
    /// without active fibres.
    /// </summary>
    public static Dictionary<string, string> GetDifferences(JobClass curJob, JobClass newJob, bool compareLocations, out bool majorChange)
    {
      majorChange = false;

      Dictionary<string, string> diffs = new Dictionary<string, string>();
      string strFormat = Localizer.GetString("msgValueChangeFormat");

      if (curJob == null || newJob == null
        || (!newJob.HasActiveFibers && newJob.IsCertificationData )) return diffs;

      // Location parts are compared only when the full filenames differ: drive and folder always,
      // and job, route and cable only when compareLocations is set. Location changes never set
      // majorChange.
      LocationData curLoc = new LocationData(curJob.Filename);
      LocationData newLoc = new LocationData(newJob.Filename);

      // Results location
      if (curJob.Filename != newJob.Filename )
      {
        if (curLoc.Drive != newLoc.Drive)
          diffs.Add(Localizer.GetString("lblDrive"), string.Format(strFormat, curLoc.Drive, newLoc.Drive));
        if (curLoc.Folder != newLoc.Folder)
          diffs.Add(Localizer.GetString("lblFolder"), string.Format(strFormat, curLoc.Folder, newLoc.Folder));
        if( compareLocations )
        {
          if (curLoc.Job != newLoc.Job)
            diffs.Add(Localizer.GetString("lblJob"), string.Format(strFormat, curLoc.Job, newLoc.Job));
          if (curLoc.Route != newLoc.Route)
            diffs.Add(Localizer.GetString("lblRoute"), string.Format(strFormat, curLoc.Route, newLoc.Route));
          if (curLoc.CableID != newLoc.CableID)
            diffs.Add(Localizer.GetString("lblCable"), string.Format(strFormat, curLoc.CableID, newLoc.CableID));
        }
      }

      // Certification Test
      if (curJob.IsCertificationData && newJob.IsCertificationData)
      {
        // Only the first fibre of each job's active cable is compared, and only when both jobs are
        // certification data with active fibres.
        if (curJob.HasActiveFibers && newJob.HasActiveFibers)
        {
          // Fiber Specific
          Fiber curFiber = curJob.ActiveFibers[0];
          Fiber newFiber = newJob.ActiveFibers[0];

          if (curFiber.FiberType != newFiber.FiberType)
          {
            string oldValue = StringEnumTestData.GetStringValue(curFiber.FiberType);
            string newValue = StringEnumTestData.GetStringValue(newFiber.FiberType);
            diffs.Add(Localizer.GetString("lblTestPort"), string.Format(strFormat, oldValue, newValue));
            majorChange = true;
          }

          if (curFiber.FiberTypeActualInfo.FTA != newFiber.FiberTypeActualInfo.FTA)
          {
            diffs.Add(Localizer.GetString("lblFiberType"), string.Format(strFormat,
            curFiber.FiberTypeActualInfo.Name, newFiber.FiberTypeActualInfo.Name));
            majorChange = true;
          }

          if (curFiber.TestInDirection != newFiber.TestInDirection)
          {
            string oldValue = StringEnumTestData.GetStringValue(curFiber.TestInDirection);
            string newValue = StringEnumTestData.GetStringValue(newFiber.TestInDirection);
            diffs.Add(Localizer.GetString("lblTestInDirection"), string.Format(strFormat, oldValue, newValue));
            majorChange = true;
          }
        }
      }

      if (curJob.Contractor.Operator1!= newJob.Contractor.Operator1 && newJob.IsCertificationData)
      {
        // Operator changes are reported only when the new job is certification data; the label
        // depends on the current job, using main/remote for certification data and OPM/OLS
        // otherwise.
        bool bIsJobFile = curJob.IsCertificationData;
        string lblKey = (bIsJobFile ? "lblMainOperator" : "lblOPMOperator");

        diffs.Add(Localizer.GetString(lblKey), string.Format(strFormat, curJob.Contractor.Operator1, newJob.Contractor.Operator1));   // use new names for operator 
      }

      if (curJob.Contractor.Operator2 != newJob.Contractor.Operator2 && newJob.IsCertificationData)
      {
        bool bIsJobFile = curJob.IsCertificationData;
        string lblKey = (bIsJobFile ? "lblRemoteOperator" : "lblOLSOperator");

        diffs.Add(Localizer.GetString(lblKey), string.Format(strFormat, curJob.Contractor.Operator2, newJob.Contractor.Operator2));

      }
      // Rules
      if (curJob.Rules.Count > 0 || newJob.Rules.Count > 0)
      {
        bool isMajor = false;
        // Rule differences are merged into the same dictionary; a label that is already present
        // makes Dictionary.Add throw ArgumentException.
        Dictionary<string, string> ruleDiffs = RuleList.GetDifferences(curJob.Rules, newJob.Rules, true, out isMajor);
        if (isMajor) majorChange = true;
        foreach (KeyValuePair<string, string> kp in ruleDiffs)
          diffs.Add(kp.Key, kp.Value);
      }
      return diffs;
    }
    #endregion
  }

  #region Class FileItem
  /// <summary>
  /// FileItem holds info about an individual generic file item
  /// </summary>
  public class FileItem
  {
    bool mIsChecked;
    ResultsItemType mItemType = ResultsItemType.None;
    string msFile = string.Empty;

    public FileItem()
    { }

    public FileItem(ResultsItemType type, string fileName)
    {
      mItemType = type;
      msFile = fileName;
    }

    #region Public Methods

    public string FileName
    {
      get { return msFile; }
      set { msFile = value; }
    }

    public ResultsItemType Type
    {
      get { return mItemType; }
      set { mItemType = value; }
    }

    public bool IsChecked
    {
      get { return mIsChecked; }
      set { mIsChecked = value; }
    }

    public bool IsDirectory
    {
      // Type tests are passed to LocationSettings by item type; only IsZtoA is decided here, true
      // for TraceZtoA and TracePdfZtoA.
      get { return LocationSettings.IsDirectory(mItemType); }
    }

    public bool IsFiber
    {
      get { return LocationSettings.IsFiber(mItemType); }
    }

    public bool IsOPM
    {
      get { return LocationSettings.IsFileOPM(mItemType); }
    }

    public bool IsImage
    {
      get {  return LocationSettings.IsImage(mItemType); }
    }

    public bool IsTrace
    {
      get { return LocationSettings.IsFileTrace(mItemType); }
    }

    public bool IsZtoA
    {
      get { 
        return (mItemType == ResultsItemType.TraceZA 
          || mItemType == ResultsItemType.ImageZA); }
    }

    /// <summary>
    /// Evaluate equality by comparing case insensitve file names
    /// </summary>
    /// <param name="obj">FileItem</param>
    /// <returns>equality</returns>
    public override bool Equals(object obj)
    {
      // Names are compared after ToLower, so "A.TXT" equals "a.txt"; obj must be a FileItem, since
      // the cast throws InvalidCastException otherwise.
      string name1 = FileName.ToLower();
      string name2 = ((FileItem)obj).FileName.ToLower();
      return (name1 == name2);
    }

    public override int GetHashCode()
    {
      return FileName.ToLower().GetHashCode();
    }

    /// <summary>
    /// Comparison for List.Sort: groups items by type in enum order, then by file name within a
    /// type, using culture-aware string comparison.
    /// </summary>
    public static int SortTraces(FileItem a, FileItem b)
    {
      if (a.Type == b.Type)
        return a.FileName.CompareTo(b.FileName);
      else
        return a.Type.CompareTo(b.Type);
    }

    public static int SortTracesByName(FileItem a, FileItem b)
    {
      return a.FileName.CompareTo(b.FileName);
    }

    #endregion

  }
  #endregion

  #region RouteList class
  public class RouteList : GenericList<Route>
  {
    public RouteList()
    {
    }

    public void CopyTo(RouteList dest)
    {
      // Clears dest, then adds a new Route for each source key, filled by Route.CopyTo, so the two
      // lists share no Route objects; the active key is set last, after the routes it refers to
      // exist.
      dest.Clear();
      foreach (String key in Keys)
      {
        Route srcRoute = this[key];
        Route destRoute = new Route();
        srcRoute.CopyTo(destRoute);
        dest.Add(destRoute);
      }
      dest.ActiveItemKey = this.ActiveItemKey;
    }

    public Cable GetCable(string routeName, string cableID)
    {
      // routeName is used as the route key; returns null when the route is missing or its cables
      // do not hold cableID.
      if (!ContainsKey(routeName))
        return null;
      Route r = this[routeName];
      if (r.Cables.ContainsCableID(cableID))
      {
        return r.Cables[cableID];
      }
      return null;
    }

  }

  #endregion

}
