/*
 * Loads an optical test job from a .fbr, .fb1, .fbx or .atd file, or takes one already in memory,
 * and flattens its routes, cables, fibers and measurements into a list of OPMItem records.
 * LoadJobData builds that list, picks the main and remote instrument keys and sorts the job's
 * rules into three lists. LoadGrid then builds a grid data source from the power-loss items, with
 * one column per wavelength and direction, builds a flat DataTable from the same items, and fills
 * in fiber lengths from traverse items; it reads only Items, so it must run after LoadJobData.
 * Most properties read and write straight through to the job object, and SaveReport writes that
 * job back in Fbx format and refreshes the shared cache entry for the file path.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.IO.OPM.fb1;
using Jalvinor.CF.IO.OPM.fbr;
using Jalvinor.TRM.AppSettings;

using Infragistics.Win.UltraWinDataSource;

namespace Jalvinor.TRM
{
    public class OPMReport
    {
        /// <summary>
        /// The job every property reads and writes. It stays null when a file cannot be found, has
        /// an unhandled extension or fails to parse.
        /// </summary>
        private Jalvinor.CF.TestData.JobClass cJob;

        /// <summary>
        /// Grid source: one row per (Record, Fiber) pair and one column per wavelength and
        /// direction key, with each cell holding the OPMItem itself.
        /// </summary>
        private UltraDataSource ds = new UltraDataSource();
        /// <summary>
        /// Flat table of the same power-loss readings, with each OPMItem property as a text column
        /// plus value, reference and length columns.
        /// </summary>
        private DataTable dt = new DataTable("OPMInfo");

        private string sFileName = String.Empty;
        private List<OPMItem> items = new List<OPMItem>();
        /// <summary>
        /// Wavelength and direction column keys in the order LoadGrid first creates them.
        /// </summary>
        private List<string> sKeys = new List<string>();

        private RuleList lApplicationRules = new RuleList();
        private RuleList lUserRules = new RuleList();
        private RuleList lCablingRules = new RuleList();

        /// <summary>
        /// Defaults to construction time and is replaced by the first measurement's time on the
        /// active fiber when one exists.
        /// </summary>
        private DateTime mtTimeStamp = DateTime.Now;

        /// <summary>
        /// Model keys of the main and remote instruments, taken from the first power-loss
        /// measurement seen; empty until LoadJobData finds one.
        /// </summary>
        private string msMainKey = string.Empty;
        private string msRemoteKey = string.Empty;

        /// <summary>
        /// True when any ORL item was loaded.
        /// </summary>
        private bool mbContainsORLData;
        /// <summary>
        /// True when ORL items were loaded and no power-loss items were loaded at all.
        /// </summary>
        private bool mbIsORLReport;

        public OPMReport()
        {
            UltraDataColumn udc;
            // Record and Fiber are typed int because FindRow matches existing rows by converting
            // these two cells.
            udc = this.Data.Band.Columns.Add("Record");
            udc.DataType = typeof(int);
            udc = this.Data.Band.Columns.Add("Fiber");
            udc.DataType = typeof(int);

            // Starts with one empty route holding one empty cable and no items; the grid is not
            // built here.
            cJob = new JobClass();
            cJob.Routes.Add(new Route());
            cJob.Routes[0].Cables.Add(new Cable());
        }

        public OPMReport(string sFileName)
        {
            UltraDataColumn udc;
            udc = this.Data.Band.Columns.Add("Record");
            udc.DataType = typeof(int);
            udc = this.Data.Band.Columns.Add("Fiber");
            udc.DataType = typeof(int);

            // Loading fills Items first; LoadGrid relies on that list, so the order of these two
            // calls matters.
            this.LoadReport(sFileName);
            this.LoadGrid();
        }

        public OPMReport(JobClass jobIn)
        {
            UltraDataColumn udc;
            udc = this.Data.Band.Columns.Add("Record");
            udc.DataType = typeof(int);
            udc = this.Data.Band.Columns.Add("Fiber");
            udc.DataType = typeof(int);

            // Uses the given job as is, so items are tagged with an empty file name and nothing is
            // added to the file cache.
            cJob = jobIn;
            this.LoadJobData(cJob);
            this.LoadGrid();
        }

        public string CableID
        {
            get
            {
                return this.Job.ActiveCable.CableID;
            }
        }

        public string CableType
        {
            get
            {
                return this.Job.ActiveFiber.FiberTypeActualInfo.Name;
            }
        }

        /// <summary>
        /// Reads the main model's date and returns DateTime.MinValue when no main model is recorded
        /// or that date is marked invalid; the setter indexes Models by MainKey directly.
        /// </summary>
        public DateTime MainCalDate
        {
            get
            {
                if(this.Job.Models.ContainsKey(this.MainKey) && this.Job.Models[this.MainKey].IsCalDateValid)
                    return this.Job.Models[this.MainKey].CalDate;
                else
                    return DateTime.MinValue;
            }
            set
            {
                this.Job.Models[this.MainKey].CalDate = value;
            }
        }

        public DateTime RemoteCalDate
        {
            get
            {
                // Returns DateTime.MinValue when no remote model is recorded or its date is marked
                // invalid.
                if(this.Job.Models.ContainsKey(this.RemoteKey) && this.Job.Models[this.RemoteKey].IsCalDateValid)
                    return this.Job.Models[this.RemoteKey].CalDate;
                else
                    return DateTime.MinValue;
            }
            set
            {
                this.Job.Models[this.RemoteKey].CalDate = value;
            }
        }

        public string Comment
        {
            get
            {
                return this.Job.Comment;
            }
            set
            {
                this.Job.Comment = value;
            }
        }

        /// <summary>
        /// Only the first item that is multimode or of unknown type decides the result; an unknown
        /// type counts as multimode below 1305 nm. With an unknown item at 850 nm listed first the
        /// answer is true; with one at 1310 nm it is false even if later items are multimode.
        /// </summary>
        public bool ContainsMultiMode
        {
            get
            {
                for(int i= 0; i < Items.Count; i++)
                {
                    if(Items[i].FiberItem.FiberType == FiberTypes.Multimode)
                        return true;
                    else if(Items[i].FiberItem.FiberType == FiberTypes.None)
                        return (Items[i].WaveLength < 1305);
                }
                return false;
            }
        }

        public bool ContainsOLTSData
        {
            get
            {
                return (this.Job.IsCertificationData);
            }
        }

        public bool ContainsORLData
        {
            get
            {
                return this.mbContainsORLData;
            }
            set
            {
                this.mbContainsORLData = value;
            }
        }

        /// <summary>
        /// The mirror image of ContainsMultiMode: the first single-mode or unknown item decides,
        /// and an unknown type counts as single mode at 1305 nm and above.
        /// </summary>
        public bool ContainsSingleMode
        {
            get
            {
                for(int i= 0; i < Items.Count; i++)
                {
                    if(Items[i].FiberItem.FiberType == FiberTypes.Singlemode)
                        return true;
                    else if(Items[i].FiberItem.FiberType == FiberTypes.None)
                        return (Items[i].WaveLength >= 1305);
                }
                return false;
            }
        }

        public string ContractorName
        {
            get
            {
                return this.Job.Contractor.CompanyName;
            }
            set
            {
                this.Job.Contractor.CompanyName = value;
            }
        }

        public string CustomerName
        {
            get
            {
                return this.Job.Customer.CompanyName;
            }
            set
            {
                this.Job.Customer.CompanyName = value;
            }
        }

        public UltraDataSource Data
        {
            get
            {
                return this.ds;
            }
        }

        public DataTable DataTable
        {
            get
            {
                return this.dt;
            }
        }

        public string End1
        {
            get
            {
                return this.Job.ActiveRoute.End1;
            }
        }

        public string End2
        {
            get
            {
                return this.Job.ActiveRoute.End2;
            }
        }

        /// <summary>
        /// Reports only the first item's fiber type, or an empty string when there are no items.
        /// </summary>
        public string FiberType
        {
            get
            {
                if(Items.Count > 0)
                {
                    return Items[0].FiberItem.FiberType.ToString();
                }
                return "";
            }
        }

        public string FileName
        {
            get
            {
                return this.sFileName;
            }
            set
            {
                this.sFileName = value;
            }
        }

        public bool IsORLReport
        {
            get
            {
                return this.mbIsORLReport;
            }
            set
            {
                this.mbIsORLReport = value;
            }
        }

        public List<OPMItem> Items
        {
            get
            {
                return this.items;
            }
        }

        public JobClass Job
        {
            get
            {
                return this.cJob;
            }
        }

        public string MainKey
        {
            get
            {
                return this.msMainKey;
            }
            set
            {
                this.msMainKey = value;
            }
        }

        public string RemoteKey
        {
            get
            {
                return this.msRemoteKey;
            }
            set
            {
                this.msRemoteKey = value;
            }
        }

        public List<string> Keys
        {
            get
            {
                return this.sKeys;
            }
        }

        public string MainModel
        {
            get
            {
                // Falls back to the first model when MainKey is empty or not in the job, and to an
                // empty string when the job has no models.
                if (this.Job.Models.ContainsKey(this.MainKey))
                {
                    return this.Job.Models[this.MainKey].ModelName;
                }
                else if (this.Job.Models.Count > 0)
                {
                    return this.Job.Models[0].ModelName;
                }
                return "";
            }
            set
            {
                this.Job.Models[this.MainKey].ModelName = value;
            }
        }

        /// <summary>
        /// Sets or Gets remote test set model.
        /// </summary>
        public string RemoteModel
        {
            get
            {
                string sRemoteModel = "";
                // With no recorded remote model, an OTDR-capable first model yields its name plus
                // " Remote", for example a model named X gives "X Remote"; any other case gives an
                // empty string.
                if (Job.Models.ContainsKey(RemoteKey))
                {
                    sRemoteModel = Job.Models[RemoteKey].ModelName;
                }
                else if (Job.Models.Count > 0 && CModelInfo.IsOTDRSupported(Job.Models[0].ModelType))
                { //If not set use main model. Testset must of used remote model bu not recorded
                    sRemoteModel = Job.Models[0].ModelName + " Remote";
                }
                return sRemoteModel;   
            }
            set
            {
                Job.Models[RemoteKey].ModelName = value;
            }
        }

        public string Operator1
        {
            get
            {
                return this.Job.Contractor.Operator1;
            }
            set
            {
                this.Job.Contractor.Operator1 = value;
            }
        }

        public string Operator2
        {
            get
            {
                return this.Job.Contractor.Operator2;
            }
            set
            {
                this.Job.Contractor.Operator2 = value;
            }
        }

        public string Route
        {
            get
            {
                return this.Job.ActiveRoute.ToString();
            }
        }

        /// <summary>
        /// Counts grid rows, which is one per (Record, Fiber) pair that has power-loss data, not
        /// one per measurement.
        /// </summary>
        public int RowCount
        {
            get
            {
                return Data.Rows.Count;
            }
        }

        public RuleList ApplicationRules
        {
            get
            {
                return this.lApplicationRules;
            }
        }

        public RuleList CablingRules
        {
            get
            {
                return this.lCablingRules;
            }
        }

        public RuleList UserRules
        {
            get
            {
                return this.lUserRules;
            }
        }

        public string MainSerialNumber
        {
            get
            {
                // Without a main key, uses the first model's serial unless it is the single
                // character ".", which yields an empty string.
                if (this.Job.Models.ContainsKey(this.MainKey))
                    return this.Job.Models[this.MainKey].SerialNumber;
                else if (this.Job.Models.Count > 0 && this.Job.Models[0].SerialNumber != ".")
                    return this.Job.Models[0].SerialNumber;
                return "";
            }
            set
            {
                // The setter follows the same fallback as the getter, so a value written before
                // MainKey is known lands on the first model; with no models it is dropped.
                if (!Job.Models.ContainsKey(MainKey)) {
                    if (Job.Models.Count > 0) {//If not set use main model. Testset must of used remote model bu not recorded
                        Job.Models[0].SerialNumber = value;
                    }
                }
                else {
                    Job.Models[MainKey].SerialNumber = value;
                }
            }
        }

        public string RemoteSerialNumber
        {
            get
            {
                if(!Job.Models.ContainsKey(RemoteKey)) {
                    return "";
                }
                return Job.Models[RemoteKey].SerialNumber;
            }
            set
            {
                // Writes are ignored when no remote model is recorded.
                if(Job.Models.ContainsKey(RemoteKey)) {
                    Job.Models[RemoteKey].SerialNumber = value;
                }
            }
        }

        public string MainSoftwareRev
        {
            get
            {
                string sMainSoftwareRev = "";
                if (Job.Models.ContainsKey(MainKey)) {
                    sMainSoftwareRev = Job.Models[MainKey].ApplicationVersionInfo.ToString();
                }
                else if (Job.Models.Count > 0 && !Job.Models[0].ApplicationVersionInfo.ToString().StartsWith("0.")) { //old software revs are "0.0.0.0", which is 0
                    sMainSoftwareRev = Job.Models[0].ApplicationVersionInfo.ToString();
                }
                return sMainSoftwareRev;
            }
        }

        public string RemoteSoftwareRev
        {
            get
            {
                // Returns an empty string when no remote model is recorded.
                if(!Job.Models.ContainsKey(RemoteKey)) {
                    return "";
                }
                return Job.Models[RemoteKey].ApplicationVersionInfo.ToString();
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return mtTimeStamp;
            }
            set
            {
                mtTimeStamp = value;
            }
        }

        #region Methods
        /// <summary>
        /// Builds the grouping key job/end1_end2/cable; for example job Job1, ends North and South
        /// and cable C7 give "Job1/North_South/C7".
        /// </summary>
        private string CreateKey(string sJob, string sEnd1, string sEnd2, string sCableID)
		{
			return sJob + "/" + sEnd1 + "_" + sEnd2 + "/" + sCableID;
		}

        private void LoadReport(string sFileName)
        {
            // Standards must be loaded before any of the providers below parse rule data.
            this.LoadRules();

            // Stored first because LoadJobData tags every OPMItem with this field.
            this.FileName = sFileName;
            LocationData location = new LocationData(sFileName);
            if(File.Exists(sFileName))
            {
                Stream stream = File.OpenRead(sFileName);
                try
                {
                    // The provider is chosen by extension only; any other extension leaves the job
                    // unloaded.
                    switch(location.Extension)
                    {
                        case ".fbr" :
                            fbrJobFormatProvider fbrFormat = new fbrJobFormatProvider();
                            this.cJob = fbrFormat.Load(stream, false);
                            break;
                        case ".fb1":
                            fb1JobFormatProvider fb1Format = new fb1JobFormatProvider();
                            
                            // The fb1 provider needs the rule map from the Rules folder beside the
                            // executable before it can read the file.
                            string sPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Rules");
                            sPath = Path.Combine(sPath, "RuleMap.xml");
                            fb1Format.LoadRuleMap(sPath);
                            
                            this.cJob = fb1Format.Load(stream, false);
                            break;
                        case ".fbx":
                        case ".atd":
                            FbxJobFormatProvider fbxFormat = new FbxJobFormatProvider();
                            this.cJob = fbxFormat.Load(stream, false);
                            break;
                    }
                }
                catch(Exception ex)
                {
                    ExceptionLogger.AddToDefLog(ex);
                }
                finally
                {
                    stream.Close();
                }
                    
                // A job name found in the file location replaces the name stored inside the file.
                if(this.cJob != null && location.Job.Length > 0)
                    this.cJob.Name = location.Job;
                // The first load of a path wins; later loads of the same path leave the cached
                // entry as it is, while SaveReport always replaces it.
                if(!TRMRegistry.CachedItems.ContainsKey(sFileName))
                {
                    TRMRegistry.CachedItems.Add(sFileName, cJob);
                }

                if(this.cJob != null)
                {
                    this.LoadJobData(cJob);
                }
            }
        }

        /// <summary>
        /// Walks every route, cable, fiber and measurement in the job and turns each non-mandrel
        /// measurement into an OPMItem appended to Items. Items and the rule lists are only
        /// appended to, never cleared here.
        /// </summary>
        private void LoadJobData(JobClass job)
        {
            this.cJob = job;
            if(this.Job.ActiveFiber != null && this.Job.ActiveFiber.Measurements.Count > 0)
            {
                TimeStamp = this.Job.ActiveFiber.Measurements[0].TimeStamp;
            }

            // Record is a running 1-based fiber count across the whole job, not per cable; for
            // example two cables of 12 fibers number their fibers 1 to 24.
            int record = 0;
            DistanceUnitTypes unitTypes = TRMRegistry.DistanceUnits;
            int olts=0;
            int orl=0;
            for(int r= 0; r < Job.Routes.Count; r++)
            {
                for(int c= 0; c < Job.Routes[r].Cables.Count; c++)
                {
                    for(int f= 0; f < Job.Routes[r].Cables[c].Fibers.Count; f++)
                    {
                        // Counted once per fiber, so every measurement on the same fiber shares
                        // one record number.
                        record += 1;
                        int fiberNumber = Job.Routes[r].Cables[c].Fibers[f].FiberNumber;
                        for(int m = 0; m < Job.Routes[r].Cables[c].Fibers[f].Measurements.Count; m++)
                        {
                            MeasurementBase mb = Job.Routes[r].Cables[c].Fibers[f].Measurements[m];
                            if (!(mb is MandrelMeasurement))
                            {
                                // Mandrel measurements are left out of Items, so they reach
                                // neither the grid nor the table.
                                OPMItem item = new OPMItem(mb, sFileName);

                                item.CableID = Job.Routes[r].Cables[c].CableID;
                                item.Key = CreateKey(Job.Name, Job.Routes[r].End1, Job.Routes[r].End2, Job.Routes[r].Cables[c].CableID);
                                item.Rules = Job.Routes[r].Cables[c].Rules;
                                item.FiberItem = Job.Routes[r].Cables[c].Fibers[f];
                                this.Items.Add(item);

                                item.Record = record;
                                item.FiberNumber = fiberNumber;

                                //set length to the correct unit type
                                if (item.FiberItem.LengthMeasurement != null && item.FiberItem.LengthMeasurement.IsValid) {
                                   if(item.FiberItem.Length != null) item.FiberItem.Length.DistanceUnits = unitTypes;
                                }
                                // Runs only until a main or remote key has been found, so the keys
                                // come from the first power-loss item whose instruments are tagged
                                // main or remote.
                                if (MainKey.Length == 0 && RemoteKey.Length == 0 && item.MeasurementType == MeasurementType.PowerMeasurement)
                                {
                                    PowerMeasurement pwr = mb as PowerMeasurement;
                                    item.UnknownReference = pwr.UnknownReference;
                                    for (int i = 0; i < pwr.Instruments.Count; i++)
                                    {
                                        CInstrumentInfo instrument = pwr.Instruments[i];
                                        if (instrument.MainOrRemote == MainOrRemote.Main)
                                        {
                                            MainKey = instrument.ModelKey;
                                        }
                                        else if (instrument.MainOrRemote == MainOrRemote.Remote)
                                        {
                                            RemoteKey = instrument.ModelKey;
                                        }
                                    }
                                    // Because the first power-loss item always gets here, olts is
                                    // nonzero exactly when the job holds any power-loss data.
                                    olts++;
                                }
                                if (item.MeasurementType == MeasurementType.ORLMeasurement)
                                {
                                    orl++;
                                }
                            }
                        }
                    }
                }
            }
            // Non-certification jobs without a main instrument key fall back to the job's active
            // model.
            if (string.IsNullOrEmpty(MainKey) && job.Models.Count > 0 && !job.IsCertificationData)
            {
                MainKey = job.Models.ActiveItemKey;
            }
            ContainsORLData = (orl > 0);
            IsORLReport = (orl > 0) && (olts == 0);
            // A rule goes to the cabling or application list by its standards type, and an
            // editable rule also goes to the user list, so one rule can appear in two lists.
            for(int i= 0; i < cJob.Rules.Count; i++)
            {
                if(cJob.Rules[i].StandardsType == ATStandardsTypes.Cabling)
                {
                    lCablingRules.Add(cJob.Rules[i]);
                }
                else if(cJob.Rules[i].StandardsType == ATStandardsTypes.Application)
                {
                    lApplicationRules.Add(cJob.Rules[i]);
                }
                if(cJob.Rules[i].IsEditable)
                {
                    lUserRules.Add(cJob.Rules[i]);
                }
            }
        }

        /// <summary>
        /// Rebuilds both views from Items: first the grid and table from power-loss items, then a
        /// second pass that copies traverse values into the Length column.
        /// </summary>
        private void LoadGrid()
        {
            Data.Rows.Clear();
            sKeys.Clear();
            dt.Rows.Clear();
            // Columns are dropped too because they are re-added on demand below from the items
            // present.
            dt.Columns.Clear();

            DataColumn dataColumnFiber;

            dt.Columns.Add("ID");
            dt.Columns.Add("Fiber");
            dt.Columns.Add("Length");


            UltraDataRow dr;
            string sKey, sLossColumn;
            DataRow drExcel;
            foreach(OPMItem item in Items)
            {
                if(item.MeasurementType == MeasurementType.PowerMeasurement)
                {
                    dr = this.FindRow(item);
                    // The column key joins wavelength and direction; a 1310 nm reading taken A to
                    // Z gives "1310nm A->Z".
                    sLossColumn = item.IsAZ ? "nm A->Z" : "nm Z->A";
                    sKey = item.WaveLength.ToString() + sLossColumn;
                    if(!Data.Band.Columns.Exists(sKey))
                    {
                        this.Data.Band.Columns.Add(sKey);
                        sKeys.Add(sKey);
                    }
                    // Later items with the same fiber, record and key replace earlier ones in this
                    // cell.
                    this.SetDataItem(dr, sKey, item);

                    // Certification data gets one table row per fiber with a column per key;
                    // otherwise FindWavelengthTableRow gives one row per fiber and wavelength.
                    if(ContainsOLTSData)
                        drExcel = this.FindFiberTableRow(item);
                    else
                        drExcel = this.FindWavelengthTableRow(item);
                    if(!DataTable.Columns.Contains(sKey))
                        DataTable.Columns.Add(sKey);
                    if(!DataTable.Columns.Contains(sKey + " (ref)"))
                        DataTable.Columns.Add(sKey + " (ref)");

                    // Every public property of the item becomes a table column the first time it
                    // is seen; FiberItem keeps its Fiber object, and every other value is stored
                    // as text.
                    foreach(System.Reflection.PropertyInfo pi in item.GetType().GetProperties())
                    {
                        if(!DataTable.Columns.Contains(pi.Name))
                        {
                            switch(pi.Name)
                            {
                                case "FiberItem":
                                    dataColumnFiber = new DataColumn(pi.Name, typeof(Fiber));
                                    DataTable.Columns.Add(dataColumnFiber);
                                    break;
                                default:
                                    DataTable.Columns.Add(pi.Name);
                                    break;
                            }
                        }
                        switch(pi.Name)
                        {
                            case "FiberItem":
                                drExcel[pi.Name] = pi.GetValue(item, null);
                                break;
                            default:
                                drExcel[pi.Name] = pi.GetValue(item, null).ToString();
                                break;
                        }
                    }
                    // Copies the text already written to the Value column into the key column, so
                    // the Value property must run through the loop above first.
                    drExcel[sKey] = drExcel["Value"];
                    drExcel[sKey + " (ref)"] = item.Reference;
                }
            }

            // Setting Fiber Length Field on DataTable
            foreach(OPMItem item in Items)
            {
                // Length items carry the fiber length; every row of the same fiber and record
                // gets it, including rows for each wavelength.
                if(item.MeasurementType == MeasurementType.LengthMeasurement)
                {
                    for(int r = 0; r < DataTable.Rows.Count; r++)
                    {
                        DataRow row = DataTable.Rows[r];
                        if(Convert.ToInt32(row["Fiber"]) == item.FiberNumber && Convert.ToInt32(row["ID"]) == item.Record)
                        {
                            row["Length"] = item.Value;
                        }
                    }
                }
            }
        }

        private void LoadRules()
        {
            // Standards are loaded once per process; later reports reuse the list already filled.
            if(Jalvinor.CF.AutoTest.Logic.ATStandards.SupportedStandards.Count == 0)
            {
                Jalvinor.CF.AutoTest.Logic.ATStandards.LoadRules(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Rules"));
            }
        }

        /// <summary>
        /// Returns the inner text of the first node the XPath matches, or an empty string when
        /// nothing matches.
        /// </summary>
        private string GetNodeText(XmlDocument xDoc, string sNode)
        {
            XmlNode xNode = xDoc.SelectSingleNode(sNode);
            if(xNode != null)
                return xNode.InnerText;
            return string.Empty;
        }

        /// <summary>
        /// Linear search for the grid row of the item's fiber and record, adding and filling a new
        /// row when none matches.
        /// </summary>
        private UltraDataRow FindRow(OPMItem item)
        {
            UltraDataRow dr = null;
            for(int i= 0; i < Data.Rows.Count; i++)
            {
                dr = Data.Rows[i];
                if(Convert.ToInt32(dr["Fiber"]) == item.FiberNumber && Convert.ToInt32(dr["Record"]) == item.Record)
                {
                    return dr;
                }
            }
            dr = this.Data.Rows.Add();
            dr["Record"] = item.Record;
            dr["Fiber"] = item.FiberNumber;
            return dr;
        }

        /// <summary>
        /// Matches on fiber number, record and the WaveLength column, which the reflection loop in
        /// LoadGrid fills after the row is created. A new row gets only ID and Fiber here.
        /// </summary>
        private DataRow FindWavelengthTableRow(OPMItem item)
        {
            DataRow dr = null;
            for(int i= 0; i < this.DataTable.Rows.Count; i++)
            {
                dr = this.DataTable.Rows[i];
                if(Convert.ToInt32(dr["Fiber"]) == item.FiberNumber && Convert.ToInt32(dr["ID"]) == item.Record && Convert.ToInt32(dr["WaveLength"]) == item.WaveLength)
                {
                    return dr;
                }
            }
            dr = this.DataTable.NewRow();
            dr["ID"] = item.Record;
            dr["Fiber"] = item.FiberNumber;
            this.DataTable.Rows.Add(dr);
            return dr;
        }

        /// <summary>
        /// Matches on fiber number and record, so all wavelengths and directions of one fiber share a
        /// row.
        /// </summary>
        private DataRow FindFiberTableRow(OPMItem item)
        {
            DataRow dr = null;
            for(int i= 0; i < this.DataTable.Rows.Count; i++)
            {
                dr = this.DataTable.Rows[i];
                if(Convert.ToInt32(dr["Fiber"]) == item.FiberNumber && Convert.ToInt32(dr["ID"]) == item.Record)
                {
                    return dr;
                }
            }
            dr = this.DataTable.NewRow();
            dr["ID"] = item.Record;
            dr["Fiber"] = item.FiberNumber;
            this.DataTable.Rows.Add(dr);
            return dr;
        }

        /// <summary>
        /// Stores the item in the grid cell and also in a table kept in the Tag of the matching
        /// column of the child band "Locations", keyed by the parent row index. The child band and
        /// its columns are created the first time they are needed.
        /// </summary>
        public void SetDataItem(UltraDataRow dr, string sKey, OPMItem item)
        {
            dr[sKey] = item;
            if(dr.Band.ChildBands.Count == 0)
            {
                dr.Band.ChildBands.Add("Locations");
            }
            if(!dr.Band.ChildBands["Locations"].Columns.Exists(sKey))
                dr.Band.ChildBands["Locations"].Columns.Add(sKey);
			if(dr.Band.ChildBands["Locations"].Columns[sKey].Tag == null)
				dr.Band.ChildBands["Locations"].Columns[sKey].Tag = new System.Collections.Hashtable();
			System.Collections.Hashtable ht = (System.Collections.Hashtable)dr.Band.ChildBands["Locations"].Columns[sKey].Tag;
			// A later item for the same row and key replaces the stored one.
			if(!ht.ContainsKey(dr.Index))
			{
				ht.Add(dr.Index, item);
			}
			else
				ht[dr.Index] = item;
        }

        /// <summary>
        /// Builds the key for the active route and cable in the same format LoadJobData gives each
        /// item, so it can be compared with OPMItem.Key.
        /// </summary>
        public string GetKey()
        {
            return CreateKey(Job.Name, Job.ActiveRoute.End1, Job.ActiveRoute.End2, Job.ActiveCable.CableID);
        }

        public string GetKey(string sCableID)
        {
            return CreateKey(Job.Name, Job.ActiveRoute.End1, Job.ActiveRoute.End2, sCableID);
        }

        /// <summary>
        /// Verifies that the file can save. This is to be used when the report is entirely ORL data
        /// to insure ORL data does not get accidentally saved incorrectly to an IdealData FBR or FBx.
        /// </summary>
        /// <returns>Returns true when a file can be saved menaing both the Source and Ref were not Invalid.</returns>
        public bool HasValidReferences()
        {
            // Only power-loss items are checked; ORL and length items never make this false.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].MeasurementType == MeasurementType.PowerMeasurement && Items[i].Reference == MeasurementBase.INVALID_READING)
                    return false;
            }
            return true;
        }

        public void SaveReport(string sFileName)
        {
            if(Job != null)
            {
                Job.Comment = this.Comment;
                Job.Customer.CompanyName = CustomerName;
                Job.Contractor.CompanyName = ContractorName;
                Job.Contractor.Operator1 = Operator1;
                Job.Contractor.Operator2 = Operator2;

                CModelInfo main;
                // A job with no models gets one built from the main-model properties; with no
                // models those properties all return empty strings, so the new model has an empty
                // name, serial and version.
                if(this.Job.Models.Count == 0)
                {
                    main = new CModelInfo();
                    main.ModelName = this.MainModel;
                    if (MainSoftwareRev.Length > 0)
                    {
                        main.AddVersion(new Jalvinor.CF.Settings.VersionInfo(MainSoftwareRev, Jalvinor.CF.Settings.VersionTypes.Application));
                    }
                    main.SerialNumber = MainSerialNumber;
                    Job.Models.Add(main);
                }

                // The job is always written in Fbx format, whatever the extension of the target
                // path.
                FbxJobFormatProvider format = new FbxJobFormatProvider();
                string sTempFileName = sFileName + ".tmp";
                Stream stream = File.Create(sTempFileName);
                Job.Filename = sFileName;
                if (Items.Count > 0)
                {
                    //Report could be erroneously set as OLTS if coming from an RTU at a later time (01/08/2010)
                    Job.IsCertificationData = Items[0].FiberItem.LengthMeasurement != null && Items[0].FiberItem.LengthMeasurement.IsValid;
                }
                try
                {
                    format.Save(Job, stream, false);
                }
                finally
                {
                    stream.Close();
                }
                // The old file is removed only once the new content is written, and the written
                // file then takes its place.
                if(File.Exists(sFileName))
                    File.Delete(sFileName);
                File.Move(sTempFileName, sFileName);
                // Replaces or adds the cache entry so later loads of this path get the saved job.
                TRMRegistry.CachedItems[sFileName] = Job;
            }
        }
        #endregion
    }
}
