/*
 * Reads optical power meter job files into a JobClass tree of routes, cables, fibers and
 * measurements, and writes that tree back with a freshly computed checksum. Loading walks the
 * current XML schema from the root through job, route, cable and fiber nodes down to each
 * measurement. Any attribute or node the parser does not understand is kept as raw XML on the data
 * object that owns it, so it can be written out again. If no usable job comes out, the same stream
 * is read again as the older Report layout. Instance fields carry the route and cable taken from
 * the file path, the contractor operators and the schema version between the nested parse calls.
 * Static filter flags, shared by every instance, decide whether mismatched certification fibers,
 * rule info and unknown content are dropped while loading.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;
using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.IO.OPM.Fbx
{
    /// <summary>
    /// Handles loading and uploading <see cref="JobClass"/> objects as FBX format.
    /// </summary>
    public class FbxJobFormatProvider : FormatProvider<JobClass>
    {
        /// <summary>
        /// Stores a list of node names that were unrecognized
        /// </summary>
        private Dictionary<string, string> mUnrecognizedNodes;
        /// <summary>
        /// Stores a list of attribute names that were unrecognized
        /// </summary>
        private Dictionary<string, string> mUnrecognizedAttributes;
        /// <summary>
        /// Flags whether the loaded FBX was a certification file or not
        /// </summary>
        private bool mCertificationFile;
        /// <summary>
        /// Flags whether to filter mis-matched certification tests during load
        /// </summary>
        public static bool FilterTestPortMismatch = false;
        /// <summary>
        /// Flags whether to filter mis-matched certification test fiber types during load
        /// </summary>
        public static bool FilterFiberTypeMismatch = false;
        /// <summary>
        /// Flags whether to filter mis-matched rule info at the cable level during load
        /// </summary>
        public static bool FilterRuleInfoMismatch = false;
        /// <summary>
        /// Flags whether to filter unrecognized attributes and nodes during load
        /// </summary>
        public static bool FilterUnRecognizedAttributesAndNodes = false;

        /// <summary>
        /// Path given to the constructor. When it is non-empty, the route and cable filters below
        /// are derived from it, so a provider built with a path loads only the route and cable that
        /// the path names.
        /// </summary>
        private string msFilename;
        /// <summary>
        /// Route name taken from the constructor path. ParseJobNode compares it with each parsed
        /// route's ToString: when it is empty every route is kept, otherwise only the route whose
        /// name matches.
        /// </summary>
        private string msRoute;
        /// <summary>
        /// Cable ID taken from the constructor path. ParseRouteNode uses it the same way: when it
        /// is empty all cables are kept, otherwise only the cable whose CableID matches.
        /// </summary>
        private string msCableID;
        /// <summary>
        /// Operator names read from the contractor node. ParseFiberNode copies them onto fibers
        /// that carry no operator of their own. This works only when the contractor node comes
        /// before the routes inside the Job node; fibers parsed earlier get the empty starting
        /// value.
        /// </summary>
        private string msContractorOperator1;
        private string msContractorOperator2;
        /// <summary>
        /// Schema version of the file being read. It starts at the current version and is replaced
        /// by the root node's version attribute. Fiber, test method and rule info parsing compare
        /// it with fixed schema versions to choose between the old and the new attribute layout.
        /// </summary>
        private Version mCurrentJobVersion;
        /// <summary>
        /// Exact formats tried for fiber timestamps in the older report layout. Together they
        /// accept dash or slash separators, one- or two-digit day and month, 12- or 24-hour clocks,
        /// and times with or without seconds.
        /// </summary>
        private string[] sFormats;
        
        /// <summary>
        /// Create a JobFormatProvider object
        /// </summary>
        public FbxJobFormatProvider() : this(String.Empty) { }
        /// <summary>
        /// Create a JobFormatProvider object
        /// </summary>
        /// <param name="filename">The full path of the Job being processed</param>
        public FbxJobFormatProvider(string filename)
            : base()
        {
            // Every string field starts empty so the path-based route and cable checks treat an
            // unset filter as "accept all".
            msFilename = String.Empty;
            msRoute = string.Empty;
            msCableID = string.Empty;
            msContractorOperator1 = string.Empty;
            msContractorOperator2 = string.Empty;
            // Until a root node supplies a version, parsing assumes the current schema layout.
            mCurrentJobVersion = FbxFormat.CURRENT_SCHEMA_VERSION;
            // ParseExact with a format array succeeds on the first format that matches. For
            // example, a day or month written with one digit or with two, either separator, and a
            // time with AM/PM or with a 24-hour clock all parse.
            sFormats = new string[]
                {
                    "d-M-yyyy h:mm tt", "d-M-yyyy H:mm", "dd-MM-yyyy hh:mm tt", "dd-MM-yyyy HH:mm",
                    "d/M/yyyy h:mm tt", "d/M/yyyy H:mm", "dd/MM/yyyy hh:mm tt", "dd/MM/yyyy HH:mm",
                    "d-M-yyyy h:mm:ss tt", "d-M-yyyy H:mm:ss", "dd-MM-yyyy hh:mm:ss tt", "dd-MM-yyyy HH:mm:ss",
                    "d/M/yyyy h:mm:ss tt", "d/M/yyyy H:mm:ss", "dd/MM/yyyy hh:mm:ss tt", "dd/MM/yyyy HH:mm:ss"
                };
            msFilename = filename;
            mUnrecognizedNodes = new Dictionary<string, string>();
            mUnrecognizedAttributes = new Dictionary<string, string>();
            mCertificationFile = false;
            // Only a real path sets the route and cable filters. With the default empty path both
            // stay empty, and every route and cable in the file is kept.
            if (msFilename != String.Empty)
            {
                string root, dir;
                root = dir = String.Empty;
                // The root and directory results are required by the call signature but are not
                // used here; only the route name is kept.
                msRoute = LocationSettings.GetRouteFromPath(msFilename, ref root, ref dir);
                msCableID = LocationSettings.GetCableFromPath(msFilename);
            }
        }

        /// <summary>
        /// Gets a dictionary of unrecognized nodes where the key is
        /// the node name and the value is the node OuterXml for later
        /// replication.
        /// </summary>
        public Dictionary<string, string> UnrecognizedNodes
        {
            get { return mUnrecognizedNodes; }
        }

        /// <summary>
        /// Gets a dictionary of unrecognized attributes where the key is
        /// the attribute name and the value is the attribute OuterXml for later
        /// replication.
        /// </summary>
        public Dictionary<string, string> UnrecognizedAttributes
        {
            get { return mUnrecognizedAttributes; }
        }
        /// <summary>
        /// Gets or sets whether the loaded FBX was a certification file or not
        /// </summary>
        public bool CertificationFile { get { return mCertificationFile; } set { mCertificationFile = value; } } 
        /// <summary>
        /// Records an unknown attribute or node on the data object it belongs to, keyed by name,
        /// with its full XML as the value so it can be replicated on save. Attributes and elements
        /// go into separate dictionaries. When the owner is null nothing is stored. For a repeated
        /// name the first occurrence is kept. elemName is not read.
        /// </summary>
        private void AddUnrecognized(TestDataBase dataObject, XmlNode node, string elemName)
        {
            bool isAttribute = node is XmlAttribute;
            if (dataObject != null)
            {
                Dictionary<string, string> unrecognized = isAttribute ? dataObject.UnrecognizedAttributes : dataObject.UnrecognizedNodes;
                // The check avoids the exception Dictionary.Add would throw when a name is already
                // present, for example two unknown child elements that share a tag.
                if (!unrecognized.ContainsKey(node.Name))
                {
                    unrecognized.Add(node.Name, node.OuterXml);
                }
            }
        }

        /// <summary>
        /// Reports whether the node has at least one attribute. Element nodes with none, and node
        /// types whose Attributes is null, make every caller abandon the node. elemTag is not read.
        /// </summary>
        private bool CheckAttributes(string elemTag, XmlNode node)
        {
            XmlAttributeCollection attributes = node.Attributes;
            if (attributes == null || attributes.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shorthand that passes verbose as true. The lookup below receives the flag but does not
        /// read it.
        /// </summary>
        private bool GetAttributeValue(string elemTag, XmlAttributeCollection attributes, out string value)
        {
            return GetAttributeValue(elemTag, attributes, out value, true);
        }

        /// <summary>
        /// Looks up a named attribute and returns true only for a non-empty value. A missing
        /// attribute and an empty one both return false with value set to empty, so callers cannot
        /// tell them apart. Callers chain these calls with || to try several attribute names in
        /// turn.
        /// </summary>
        private bool GetAttributeValue(string elemTag, XmlAttributeCollection attributes, out string value, bool verbose)
        {
            value = string.Empty;
            XmlNode attr;
            string message;

            try
            {
                attr = attributes.GetNamedItem(elemTag);
                if (attr != null)
                {
                    value = attr.Value;
                }
            }
            catch (Exception e)
            {
                // A failure during the lookup, such as a null attribute collection, is logged and
                // treated like a missing attribute instead of being thrown.
                message = string.Format("Error: Invalid {0} attribute", elemTag);
                ExceptionLogger.AddToDefLog(e, message, true);
            }

            bool isValid = ((value != null) && (value.Length > 0));

            return isValid;
        }

        /// <summary>
        /// Reads the older Report layout. Customer, contractor and instrument details come first;
        /// then each Record node becomes one fiber in the first route's first cable. Names missing
        /// from the file come from the file path through LocationData, and after that from fixed
        /// defaults. Any exception is logged and leaves the job partly filled.
        /// </summary>
        private void LoadOldFormat(Stream inputStream, JobClass outputJob)
        {
            // The stream has already been read by the current-format attempt, so it is rewound.
            // This requires a seekable stream.
            inputStream.Seek(0, SeekOrigin.Begin);
            string loadedFilename = string.Empty;
            // Only file streams expose a path. For any other stream, LocationData is built from an
            // empty name and every fallback further down uses the fixed defaults.
            if (inputStream is FileStream)
            {
                loadedFilename = ((FileStream)inputStream).Name;
            }

            LocationData locData = new LocationData(loadedFilename);

            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(inputStream);

                string strTemp = GetNodeText(xDoc, "Report/Customer/Name");
                if (strTemp.Length > 0)
                {
                    outputJob.Customer.CompanyName = strTemp;
                }
                strTemp = GetNodeText(xDoc, "Report/Customer/Location");
                if (strTemp.Length > 0)
                {
                    // Slashes in the location become underscores before the location is used as a
                    // route name. For example, "Site A/Site B" becomes "Site A_Site B".
                    strTemp = strTemp.Replace("/", "_");
                    outputJob.Routes.Add(new Route(strTemp));
                }
                strTemp = GetNodeText(xDoc, "Report/Customer/Comment");
                if (strTemp.Length > 0)
                {
                    outputJob.Comment = strTemp;
                }
                strTemp = GetNodeText(xDoc, "Report/Customer/TimeStamp");
                DateTime dTime = DateTime.MinValue;
                // The report timestamp is tried first with a general invariant parse and then with
                // one exact format. If both fail, dTime stays MinValue and still flows into the
                // model entry and into every measurement's reference time.
                if (strTemp.Length > 0)
                {
                    // Must try all possibly Format
                    try
                    {
                        dTime = DateTime.Parse(strTemp, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        try
                        {
                            dTime = DateTime.ParseExact(strTemp, "d-M-yyyy h:mm tt", CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                }
                /*
                <Contractor>
                  <Operator>DS</Operator>
                </Contractor>*/
                XmlNode xConNodes = xDoc.SelectSingleNode("Report/Contractor");
                // Only Operator and OperatorTwo children are read; empty text leaves the existing
                // operator unchanged and other children are ignored.
                if (xConNodes != null && xConNodes.HasChildNodes)
                {
                    XmlNodeList childNodes = xConNodes.ChildNodes;
                    foreach (XmlNode node in childNodes)
                    {
                        switch (node.Name)
                        {
                            case "Operator":
                                if (node.InnerText.Length > 0)
                                {
                                    outputJob.Contractor.Operator1 = node.InnerText;
                                }
                                break;
                            case "OperatorTwo":
                                if (node.InnerText.Length > 0)
                                {
                                    outputJob.Contractor.Operator2 = node.InnerText;
                                }
                                break;
                        }
                    }
                }

                XmlNode xDescNodes = xDoc.SelectSingleNode("Report/Instrument");
                string sModel = string.Empty;
                string sSN = string.Empty;
                // Model and serial number default to empty, so a model entry is added even when
                // the Instrument node is missing.
                if (xDescNodes != null && xDescNodes.Attributes.Count > 0)
                {
                    for (int i = 0; i < xDescNodes.Attributes.Count; i++)
                    {
                        switch (xDescNodes.Attributes[i].Name)
                        {
                            case "Model":
                                if (xDescNodes.Attributes[i].Value.Length > 0)
                                {
                                    sModel = xDescNodes.Attributes[i].Value;
                                }
                                break;
                            case "SerialNumber":
                                if (xDescNodes.Attributes[i].Value.Length > 0)
                                {
                                    sSN = xDescNodes.Attributes[i].Value;
                                }
                                break;
                        }
                    }
                }
                // Exactly one model entry is added per old-format load, stamped with the report
                // time.
                outputJob.Models.Add(new CModelInfo(sModel, sSN, dTime));

                XmlNode xMeaNodes = xDoc.SelectSingleNode("Report/Records");
                // Of the Records attributes only CableID is used; CableNumber and Count are read
                // past. A cable needs a route to live in, so one is created first if none exists
                // yet: the route from the path, or End1_End2 when the path gives none.
                if (xMeaNodes != null && xMeaNodes.Attributes.Count > 0)
                {
                    for (int i = 0; i < xMeaNodes.Attributes.Count; i++)
                    {
                        switch (xMeaNodes.Attributes[i].Name)
                        {
                            case "CableNumber":
                            case "Count":
                                break;
                            case "CableID":
                                if (xMeaNodes.Attributes[i].Value.Length > 0)
                                {
                                    if (outputJob.Routes.Count == 0)
                                    {
                                        if (locData.Route.Length == 0)
                                        {
                                            outputJob.Routes.Add(new Route("End1_End2"));
                                        }
                                        else
                                        {
                                            outputJob.Routes.Add(new Route(locData.Route));
                                        }
                                    }
                                    // Each non-empty CableID adds a cable to the first route.
                                    // Later steps only ever fill Cables[0], so any further cables
                                    // stay empty.
                                    outputJob.Routes[0].Cables.Add(new Cable(xMeaNodes.Attributes[i].Value));
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

                // The fallbacks run in order: job name from the path, then a route (the path's
                // route or Loc1_Loc2), then a cable (the path's cable or A1). After this,
                // Routes[0].Cables[0] always exists before any record is read.
                if (string.IsNullOrEmpty(outputJob.Name))
                {
                    outputJob.Name = locData.Job;
                }
                if (outputJob.Routes.Count == 0)
                {
                    if (locData.Route.Length == 0)
                    {
                        outputJob.Routes.Add(new Route("Loc1_Loc2"));
                    }
                    else
                    {
                        outputJob.Routes.Add(new Route(locData.Route));
                    }
                }
                if (outputJob.Routes[0].Cables.Count == 0)
                {
                    if (locData.CableID.Length == 0)
                    {
                        outputJob.Routes[0].Cables.Add(new Cable("A1"));
                    }
                    else
                    {
                        outputJob.Routes[0].Cables.Add(new Cable(locData.CableID));
                    }
                }

                //First, loop through the Measurement nodes
                XmlNodeList xChildNodes = xDoc.SelectNodes("Report/Records/Record");
                // nFiber is not reset between records. A Record without Loc or FiberNumber reuses
                // the previous record's number, so its readings land on that fiber. Text that
                // fails to convert throws to the outer handler and ends the load.
                int nFiber = 0;
                foreach (XmlNode node in xChildNodes)
                {
                    if (node.Attributes.Count > 0)
                    {
                        for (int i = 0; i < node.Attributes.Count; i++)
                        {
                            // Either attribute name gives the fiber number. If both are present,
                            // the later one in attribute order wins.
                            if (node.Attributes[i].Name == "Loc" || node.Attributes[i].Name == "FiberNumber")
                            {
                                nFiber = Convert.ToInt32(node.Attributes[i].Value, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    if (node.HasChildNodes)
                    {
                        XmlNodeList childNodes = node.ChildNodes;
                        foreach (XmlNode chNode in childNodes)
                        {
                            // Each child of a record is handed over separately, so one record can
                            // add several measurements to the same fiber, for instance one per
                            // wavelength.
                            GetOPMItem(ref outputJob, dTime, nFiber, chNode);
                        }
                    }
                }
                // For file streams, the loaded path is then replaced by a name built from the
                // job's contents.
                if (outputJob.Filename.Length == 0)
                {
                    outputJob.Filename = loadedFilename;
                }
                if (inputStream is FileStream)
                {
                    string filename = JobClass.CreateFileNameFromJob(outputJob);
                    outputJob.Filename = filename;
                }
                // The job counts as found only when at least one fiber is active and a file name
                // is set.
                outputJob.JobFound = outputJob.HasActiveFibers && !string.IsNullOrEmpty(outputJob.Filename);
            }
            catch (Exception e)
            {
                string message = string.Format("Problem with file: {0}", loadedFilename);
                ExceptionLogger.AddToDefLog(e, message, true);
            }
        }

        /// <summary>
        /// Turns one child of an old Record into a power or ORL measurement on fiber nFiber of the
        /// first cable, creating the fiber the first time its number is seen. Only PowerData
        /// children produce a measurement; any other child still creates the fiber but adds
        /// nothing. Attributes are parsed leniently: a bad number keeps its default, which is an
        /// invalid reading or wavelength 0.
        /// </summary>
        private void GetOPMItem(ref JobClass outputJob, DateTime dTime, int nFiber, XmlNode node)
        {
            // The date part of the report time is used to complete time-only TimeStamp values
            // further down.
            string sTime = dTime.ToString("dd/MM/yyyy");
            if (!outputJob.Routes[0].Cables[0].Fibers.ContainsFiberNumber(nFiber))
            {
                outputJob.Routes[0].Cables[0].Fibers.Add(new Fiber(nFiber));
            }
            Fiber fiber = outputJob.Routes[0].Cables[0].Fibers.GetFiber(nFiber);

            if (node.Name == FbxFormat.ELEM_POWERDATA)
            {
                MeasurementType mMeasType = MeasurementType.PowerMeasurement;
                int nWL = 0;
                double dReference = MeasurementBase.INVALID_READING;
                double dPower_ORL = MeasurementBase.INVALID_READING;
                string sUnits = string.Empty;
                bool bA_Z_or_AB = true;
                string strLocation = string.Empty;
                string sMeasurementType = string.Empty;
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    switch (node.Attributes[i].Name)
                    {
                        // Any measurement type other than "orl", such as "power" or "loss",
                        // becomes a power reading. The lower-cased text is also kept for the loss
                        // check after the loop.
                        case "MeasurementType":
                            sMeasurementType = node.Attributes[i].Value.ToLower();
                            if (node.Attributes[i].Value.ToLower() == "orl")
                            {
                                mMeasType = MeasurementType.ORLMeasurement;
                            }
                            else
                            {
                                mMeasType = MeasurementType.PowerMeasurement;
                            }
                            break;
                        case "WL":
                            try
                            {
                                nWL = Convert.ToInt32(node.Attributes[i].Value, CultureInfo.InvariantCulture);
                            }
                            catch { }
                            break;
                        // Wavelength units are not read; the wavelength is stored as the bare
                        // integer.
                        case "WLUnits":
                            break;
                        case "Reference":
                            try
                            {
                                dReference = Convert.ToDouble(node.Attributes[i].Value, CultureInfo.InvariantCulture);
                            }
                            catch { }
                            break;
                        case "Value":
                            try
                            {
                                string strVal = node.Attributes[i].Value;
                                // A bracketed value such as "<-60.00" is stored as the bare number
                                // -60.00. Text starting with L or H becomes the low or high
                                // reading marker. Anything else must parse as a number or the
                                // reading stays invalid.
                                if (strVal.IndexOfAny("<>".ToCharArray()) >= 0)
                                {
                                    strVal = strVal.Replace("<", "");
                                    strVal = strVal.Replace(">", "").Trim();
                                    dPower_ORL = Convert.ToDouble(strVal, CultureInfo.InvariantCulture);
                                }
                                else if (strVal.StartsWith("L"))
                                {
                                    dPower_ORL = MeasurementBase.LOW_READING;
                                }
                                else if (strVal.StartsWith("H"))
                                {
                                    dPower_ORL = MeasurementBase.HIGH_READING;
                                }
                                else
                                {
                                    dPower_ORL = Convert.ToDouble(strVal, CultureInfo.InvariantCulture);
                                }
                            }
                            catch { }
                            break;
                        case "Units":
                            sUnits = node.Attributes[i].Value;
                            break;
                        // "A to Z" means direction A with the instrument at route End1; any other
                        // text means Z at End2. Attributes are handled in document order, so a
                        // later TestLocation or Direction attribute overwrites the location.
                        case "Direction":
                            bA_Z_or_AB = (node.Attributes[i].Value == "A to Z");
                            {
                                string testLoc = bA_Z_or_AB ? outputJob.Routes[0].End1 : outputJob.Routes[0].End2;
                                fiber.InstrumentLocation = testLoc;
                            }
                            break;
                        case "TestLocation":
                            strLocation = node.Attributes[i].Value;
                            fiber.InstrumentLocation = strLocation;
                            break;
                        case "TimeStamp":
                            {
                                string sTimeFrag = node.Attributes[i].Value;
                                try
                                {
                                    // A timestamp without - or / is treated as a time only and is
                                    // prefixed with the report date, so "14:05" is tried as the
                                    // report date followed by 14:05. Full timestamps try the exact
                                    // formats first and then a general invariant parse. If
                                    // everything fails, DateOfTest keeps its previous value.
                                    if (sTimeFrag.IndexOfAny("-/".ToCharArray())<0)
                                    {
                                        fiber.DateOfTest = DateTime.ParseExact(sTime + " " + sTimeFrag, sFormats,
                                                                               CultureInfo.InvariantCulture,
                                                                               DateTimeStyles.None);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            fiber.DateOfTest = DateTime.ParseExact(sTimeFrag, sFormats,
                                                                                   CultureInfo.InvariantCulture,
                                                                                   DateTimeStyles.None);
                                        }
                                        catch
                                        {
                                            fiber.DateOfTest = DateTime.Parse(sTimeFrag,
                                                                              CultureInfo.InvariantCulture);
                                        }
                                    }
                                }
                                catch { }
                            }
                            break;
                        default:
                            break;
                    }
                }
                switch (mMeasType)
                {
                    case MeasurementType.PowerMeasurement:
                        {
                            // The measurement is timestamped from the fiber's current DateOfTest,
                            // so it takes the value from the last TimeStamp attribute parsed, or
                            // an earlier one when this record had none.
                            PowerMeasurement pwr = new PowerMeasurement();
                            pwr.Wavelength = nWL;
                            pwr.RefTimeStamp = dTime;
                            pwr.TimeStamp = fiber.DateOfTest;
                            pwr.Direction = bA_Z_or_AB ? TestDirections.AToZ : TestDirections.ZToA;
                            pwr.Power = dPower_ORL;
                            pwr.Reference = dReference;
                            // A loss reading with no reference is stored as an unknown reference
                            // of 0 with its sign flipped. For example, a loss of 3.2 becomes a
                            // power of -3.2. The low and high markers keep their value.
                            if (sMeasurementType == "loss" && dReference == MeasurementBase.INVALID_READING)
                            {
                                pwr.UnknownReference = true;
                                pwr.Reference = 0.0d;
                                if (dPower_ORL != MeasurementBase.LOW_READING && dPower_ORL != MeasurementBase.HIGH_READING)
                                {
                                    pwr.Power = -dPower_ORL;
                                }
                            }
                            else
                            {
                                // Otherwise the units decide. For dB the value is a loss, so power
                                // = reference - loss; a reference of -10 and a loss of 3 give -13.
                                // Without a reference, 0 is used and marked unknown. dBm values
                                // are absolute and the reference is cleared. Units ending in w are
                                // converted with MicroWattsToDbm. Other units keep both values as
                                // read.
                                switch (sUnits.ToLower())
                                {
                                    case "db":
                                        {
                                            if (dReference == MeasurementBase.INVALID_READING)
                                            {
                                                pwr.UnknownReference = true;
                                                pwr.Reference = 0.0d;
                                            }
                                            if (dPower_ORL != MeasurementBase.LOW_READING && dPower_ORL != MeasurementBase.HIGH_READING)
                                            {
                                                pwr.Power = pwr.Reference - dPower_ORL;
                                            }
                                            break;
                                        }
                                    case "dbm":
                                        pwr.Reference = MeasurementBase.INVALID_READING;
                                        break;
                                    default:
                                        if (sUnits.ToLower().EndsWith("w"))
                                        {
                                            pwr.Reference = MeasurementBase.INVALID_READING;
                                            if (dPower_ORL != MeasurementBase.LOW_READING && dPower_ORL != MeasurementBase.HIGH_READING)
                                            {
                                                pwr.Power = MathEx.MicroWattsToDbm(dPower_ORL);
                                            }
                                        }
                                        break;
                                }
                            }
                            fiber.Measurements.Add(pwr);
                            break;
                        }
                    case MeasurementType.ORLMeasurement:
                        {
                            // ORL readings take the wavelength and value as read, with no unit
                            // handling; only the direction is added.
                            ORLMeasurement orl = new ORLMeasurement(nWL, dPower_ORL);
                            orl.Direction = bA_Z_or_AB ? TestDirections.AToZ : TestDirections.ZToA;
                            fiber.Measurements.Add(orl);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns the inner text of the first node at the path, or an empty string when there is
        /// none, so callers only need a length check.
        /// </summary>
        private string GetNodeText(XmlDocument xDoc, string sNode)
        {
            XmlNode xNode = xDoc.SelectSingleNode(sNode);
            if (xNode != null)
            {
                return xNode.InnerText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Entry point for the current schema. It resets the certification flags and requires a
        /// version attribute. Job-level rules are read in their own pass before anything else, so
        /// route and cable parsing can match rule info against them. After the children are walked,
        /// the method decides whether the job holds certification data and then either discards,
        /// filters or verifies the job rules.
        /// </summary>
        private void ParseRootNode(XmlNode node, JobClass job)
        {
            // The flags are reset first, so a reused provider or job does not carry over the state
            // of an earlier load.
            CertificationFile = false;
            job.JobFound = false;
            job.IsCertificationData = false;
            string version = string.Empty;
            // Without a version attribute the root is not parsed at all. JobFound stays false,
            // which makes Load fall back to the old layout.
            if (!CheckAttributes(FbxFormat.ELEM_REPORT, node) ||
                !GetAttributeValue(FbxFormat.VERSION, node.Attributes, out version))
            {
                return;
            }

            try
            {
                // The version text must be dotted numbers such as "2.1". Anything else throws, is
                // logged, and ends parsing with JobFound still false.
                job.FileSchemaVersion = new Version(version);
                // Store current job version to handle any differences between old and new schemas,
                // like storing rules at job level vs. cable level.
                mCurrentJobVersion = job.FileSchemaVersion;
            }
            catch (Exception e)
            {
                string message = string.Format("Invalid job version {0}", version);
                ExceptionLogger.AddToDefLog(e, message, true);
                return;
            }

            if (!FilterUnRecognizedAttributesAndNodes)
            {
                XmlAttributeCollection attributes = node.Attributes;
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute subNode = attributes[i];
                    // The version and the schema-location attributes are expected. Any other root
                    // attribute is kept on the job for replication.
                    if (subNode.Name != FbxFormat.VERSION &&
                        subNode.Name != "xmlns:xsi" &&
                        subNode.Name != "xsi:noNamespaceSchemaLocation")
                    {
                        AddUnrecognized(job, subNode, FbxFormat.ELEM_JOB);
                    }
                }
            }
            // Rules are read in a separate first pass because the rules node may come after the
            // Job node. ParseRuleInfoDataNode needs the job rules already filled when routes and
            // cables are parsed.
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_RULES)
                {
                    XmlNodeList rules = subNode.ChildNodes;
                    for (int j = 0; j < rules.Count; j++)
                    {
                        XmlNode ruleNode = rules[j];
                        if (ruleNode.Name == FbxFormat.ELEM_RULE)
                        {
                            // Rules that LoadRule cannot build come back as null and are skipped.
                            IRule rule = RuleReadWriteHelper.LoadRule(ruleNode);
                            if (rule != null)
                            {
                                job.Rules.Add((Rule)rule);
                            }
                        }
                    }
                }
            }
            // Walk through main job nodes
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_JOB)
                {
                    // Only the first Job node that parses with a name and active fibers counts. If
                    // an earlier Job node fails, a later one is still tried.
                    if (!job.JobFound)
                    {
                        // Only allow one job node for now...
                        job.JobFound = ParseJobNode(subNode, job);
                    }
                }
                else if (subNode.Name == FbxFormat.ELEM_MODELS)
                {
                    XmlNodeList instrNodes = subNode.ChildNodes;
                    for (int j = 0; j < instrNodes.Count; j++)
                    {
                        // The element is read through subNode.ChildNodes, the same list as
                        // instrNodes. Only model entries that have a name are added.
                        XmlNode instrNode = subNode.ChildNodes[j];
                        if (instrNode.Name == FbxFormat.ELEM_MODEL_TAG)
                        {
                            CModelInfo model = new CModelInfo();
                            if (ParseModelInfoNode(instrNode, model))
                            {
                                job.Models.Add(model);
                            }
                        }
                    }
                }
                else if (!FilterUnRecognizedAttributesAndNodes && subNode.Name != FbxFormat.ELEM_INSTRUMENTS &&
                    subNode.Name != FbxFormat.ELEM_RULES && subNode.Name != FbxFormat.ELEM_CRC && subNode.Name != FbxFormat.ELEM_CRC_ORIG3)
                {
                    // Other root children that are not instruments, rules or checksums are passed
                    // with a null owner, so AddUnrecognized stores nothing for them.
                    AddUnrecognized(null, subNode, FbxFormat.ELEM_JOB);
                }
            }

            if (job.JobFound)
            {
                // Certification is decided by the active cable alone. For a job without
                // certification data any loaded job rules are discarded.
                job.IsCertificationData = job.ActiveCable.HasCertificationData;
                CertificationFile = job.IsCertificationData;
                if (!job.IsCertificationData)
                {
                    if (job.Rules.Count > 0)
                    {
                        job.Rules.Clear();
                    }
                }
                else
                {
                    // With FilterRuleInfoMismatch, a rule is dropped when its fiber type differs
                    // from the active test port. On a single-mode port a non-custom application
                    // rule is also dropped when its specific fiber type differs from the active
                    // one; for example, an MM rule on an SM port goes. Keys are collected first
                    // and removed afterwards, so the list is not changed while it is being
                    // indexed. The remaining rules are then given to the active cable.
                    if (FilterRuleInfoMismatch)
                    {
                        FiberTypes testPort = job.GetActiveTestPort();
                        FiberTypeActual activeFTA = job.GetActiveFTA();
                        List<string> badRules = new List<string>();
                        for (int i = 0; i < job.Rules.Count; i++)
                        {
                            Rule rule = job.Rules[i];
                            bool isApp = rule.RuleType != ATRulesTypes.User && rule.IsApp;
                            if (rule.FiberType != testPort || (isApp && rule.SpecificFiberType != activeFTA && testPort == FiberTypes.Singlemode))
                            {
                                string key = rule.Key + rule.SpecificFiberType.ToString();
                                if (!badRules.Contains(key))
                                {
                                    badRules.Add(key);
                                }
                            }
                        }
                        for (int i = 0; i < badRules.Count; i++)
                        {
                            string key = badRules[i];
                            if (job.Rules.ContainsKey(key))
                            {
                                job.Rules.RemoveByKey(key);
                            }
                        }
                        job.ActiveCable.SetRules(job.Rules);
                    }
                    else
                    {
                        // Only apply rules that match active cable properties
                        RuleInfoList.VerifyRules(job.Rules, job);
                    }
                }
            }
        }
        /// <summary>
        /// Fills the job's name and children from one Job node. It reports success only when the
        /// job has a non-empty name and at least one active fiber. Routes that fail to parse, or
        /// that differ from the route named by the file path, are skipped. Child order matters: the
        /// contractor must come before the routes for fibers to inherit its operator names.
        /// </summary>
        private bool ParseJobNode(XmlNode node, JobClass job)
        {
            string strTemp = string.Empty;
            if (!CheckAttributes(FbxFormat.ELEM_ROUTE, node) ||
                !GetAttributeValue(FbxFormat.ATTR_NAME, node.Attributes, out strTemp))
            {
                return false;
            }
            job.Name = strTemp;
            XmlAttributeCollection jobAttrs = node.Attributes;
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < jobAttrs.Count; i++)
                {
                    XmlAttribute subNode = jobAttrs[i];
                    // Every attribute except the name is stored on the job as unrecognized, ready
                    // to be written back.
                    if (subNode.Name != FbxFormat.ATTR_NAME)
                    {
                        AddUnrecognized(job, subNode, FbxFormat.ELEM_JOB);
                    }
                }
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_ROUTE)
                {
                    Route route = new Route();
                    if (ParseRouteNode(subNode, route, job.Rules) &&
                        (msRoute == string.Empty || (msRoute != string.Empty && msRoute == route.ToString())))
                    {
                        job.Routes.Add(route);
                    }
                }
                else if (subNode.Name == FbxFormat.ELEM_CONTRACTOR)
                {
                    ParseContractorNode(subNode, job.Contractor);
                }
                else if (subNode.Name == FbxFormat.ELEM_CUSTOMER)
                {
                    ParseCustomerNode(subNode, job.Customer);
                }
                else if (subNode.Name == FbxFormat.ELEM_COMMENT)
                {
                    job.Comment = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_CRC)
                {
                    // Convert.ToUInt16 throws on non-numeric or out-of-range text such as 70000.
                    // Nothing here catches it, so it leaves Load.
                    job.CRC = Convert.ToUInt16(subNode.InnerText);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(job, subNode, FbxFormat.ELEM_JOB);
                }
            }
            return ((job.Name != null) && (job.Name.Length > 0) && job.HasActiveFibers);
        }

        /// <summary>
        /// Copies customer fields from the child elements. The customer node's attributes are all
        /// kept as unrecognized because none of them are read. A repeated element overwrites the
        /// earlier value.
        /// </summary>
        private void ParseCustomerNode(XmlNode node, CCustomer customer)
        {
            if (!FilterUnRecognizedAttributesAndNodes && node.Attributes != null)
            {
                XmlAttributeCollection attributes = node.Attributes;
                for (int i = 0; i < attributes.Count; i++)
                {
                    AddUnrecognized(customer, attributes[i], FbxFormat.ELEM_CUSTOMER);
                }
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_NAME)
                {
                    customer.CompanyName = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_CONTACT)
                {
                    customer.ContactName = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_ADDRESS)
                {
                    customer.Address = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_COMMENT)
                {
                    customer.Comment = subNode.InnerText;
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(customer, subNode, FbxFormat.ELEM_CUSTOMER);
                }
            }
        }
        /// <summary>
        /// Copies contractor fields from the child elements, keeping all of the node's attributes
        /// and any unknown children as unrecognized. A repeated element overwrites the earlier
        /// value.
        /// </summary>
        private void ParseContractorNode(XmlNode node, CContractor contractor)
        {
            if (!FilterUnRecognizedAttributesAndNodes && node.Attributes != null)
            {
                XmlAttributeCollection attributes = node.Attributes;
                for (int i = 0; i < attributes.Count; i++)
                {
                    AddUnrecognized(contractor, attributes[i], FbxFormat.ELEM_CONTRACTOR);
                }
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_NAME)
                {
                    contractor.CompanyName = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_ADDRESS)
                {
                    contractor.Address = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_OPERATOR1)
                {
                    // The operator names are also kept on the provider, so fibers parsed later in
                    // the same job can fall back to them.
                    msContractorOperator1 = contractor.Operator1 = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_OPERATOR2)
                {
                    msContractorOperator2 = contractor.Operator2 = subNode.InnerText;
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(contractor, subNode, FbxFormat.ELEM_CONTRACTOR);
                }
            }
        }

        /// <summary>
        /// Requires non-empty End1 and End2 attributes, otherwise the route is rejected before its
        /// cables are read. It returns true only when the route ends with an active cable that has
        /// fibers. Cables that fail ParseCableNode, or that do not match the cable named by the
        /// file path, are skipped.
        /// </summary>
        private bool ParseRouteNode(XmlNode node, Route route, RuleList jobRules)
        {
            if (!CheckAttributes(FbxFormat.ELEM_ROUTE, node))
            {
                return false;
            }
            XmlAttributeCollection attributes = node.Attributes;
            string end1 = string.Empty;
            string end2 = string.Empty;
            if (!(GetAttributeValue(FbxFormat.ATTR_END1, attributes, out end1) &&
                GetAttributeValue(FbxFormat.ATTR_END2, attributes, out end2)))
            {
                return false;
            }
            route.End1 = end1;
            route.End2 = end2;
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute subNode = attributes[i];
                    if (subNode.Name != FbxFormat.ATTR_END1 &&
                        subNode.Name != FbxFormat.ATTR_END2)
                    {
                        AddUnrecognized(route, subNode, FbxFormat.ELEM_ROUTE);
                    }
                }
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_CABLE)
                {
                    Cable cable = new Cable();
                    if (ParseCableNode(subNode, cable, jobRules) &&
                        (msCableID == string.Empty || (msCableID != string.Empty && cable.CableID == msCableID)))
                    {
                        route.Cables.Add(cable);
                    }
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(route, subNode, FbxFormat.ELEM_ROUTE);
                }
            }
            return ((route.ActiveCable != null) &&
                    route.ActiveCable.HasFibers &&
                (route.End1 != null) && (route.End1.Length > 0) &&
                (route.End2 != null) && (route.End2.Length > 0)
                );
        }

        /// <summary>
        /// Reads one cable: its ID, then its fibers, and after all fibers its cable-level rule
        /// info, so the supported test ports are known by then. When either certification filter is
        /// on, the first fiber that survives becomes the reference fiber and fixes whether the
        /// cable holds certification data. Later fibers that differ from it are then skipped.
        /// </summary>
        private bool ParseCableNode(XmlNode node, Cable cable, RuleList jobRules)
        {
            string strTemp = string.Empty;
            if (!CheckAttributes(FbxFormat.ELEM_CABLE, node) ||
                !GetAttributeValue(FbxFormat.ATTR_CABLEID, node.Attributes, out strTemp))
            {
                return false;
            }
            cable.CableID = strTemp;
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                XmlAttributeCollection attributes = node.Attributes;
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute subNode = attributes[i];
                    if (subNode.Name != FbxFormat.ATTR_CABLEID)
                    {
                        AddUnrecognized(cable, subNode, FbxFormat.ELEM_CABLE);
                    }
                }
            }
            // Rule info nodes are held back until every fiber is in, because SupportedTestPorts
            // depends on the fibers.
            List<XmlNode> ruleInfos = new List<XmlNode>();
            bool hasCertData = false;
            bool filterCertData = FilterTestPortMismatch || FilterFiberTypeMismatch;
            Fiber certFiber = null;
            // The cable starts without certification data; only accepted fibers can set it.
            cable.HasCertificationData = false;
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_FIBER)
                {
                    Fiber fiber = new Fiber();
                    if (ParseFiberNode(subNode, fiber, jobRules, cable, out hasCertData))
                    {
                        // Without filtering, every parsed fiber is a candidate. With filtering, a
                        // fiber needs at least one power measurement, and once a reference fiber
                        // exists its certification flag must match the cable's. A fiber with only
                        // ORL data, for instance, is skipped.
                        if (!filterCertData ||
                            (fiber.Measurements.Count > 0 &&
                             (fiber.GetPowerMeasurements().Count > 0 &&
                              (certFiber == null || (hasCertData == cable.HasCertificationData)))))
                        {
                            if (fiber.FiberType == FiberTypes.None && fiber.Measurements.Count > 0)
                            {
                                if (fiber.Measurements[0].Wavelength >= 1305)
                                {
                                    fiber.FiberType = FiberTypes.Singlemode;
                                }
                                else if (fiber.Measurements[0].Wavelength < 1305)
                                {
                                    fiber.FiberType = FiberTypes.Multimode;
                                }
                            }
                            // Under filtering, a fiber whose type is still None cannot be
                            // compared, so it is skipped before it can become the reference.
                            if (filterCertData)
                            {
                                if (fiber.FiberType == FiberTypes.None)
                                {
                                    continue;
                                }
                                // The first accepted fiber becomes the reference, and its length
                                // validity decides whether the whole cable counts as certification
                                // data.
                                if (certFiber == null)
                                {
                                    certFiber = fiber;
                                    cable.HasCertificationData = hasCertData;
                                }
                                else if (cable.HasCertificationData)
                                {
                                    if (FilterTestPortMismatch && fiber.FiberType != certFiber.FiberType)
                                    {
                                        continue;
                                    }
                                    if (FilterFiberTypeMismatch && !certFiber.IsEquivalentFiberType(fiber))
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // Without filtering, the cable becomes certification data as soon
                                // as any accepted fiber has valid length data, and it stays that
                                // way.
                                cable.HasCertificationData = cable.HasCertificationData ? true : hasCertData;
                            }
                            cable.Fibers.Add(fiber);
                        }
                    }
                }
                else if (!FilterRuleInfoMismatch && subNode.Name == FbxFormat.ELEM_RULE_INFO)
                {
                    // handle this later
                    ruleInfos.Add(subNode);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(cable, subNode, FbxFormat.ELEM_CABLE);
                }
            }
            // Rule info is kept only for test ports that the cable's fibers support. With
            // FilterRuleInfoMismatch set, rule info nodes instead reach the unrecognized branch
            // above and, unless that branch is filtered too, are kept as raw XML.
            if (!FilterRuleInfoMismatch)
            {
                List<FiberTypes> supportedTestPorts = cable.SupportedTestPorts();
                for (int i = 0; i < ruleInfos.Count; i++)
                {
                    RuleInfo ruleInfo = new RuleInfo();
                    ParseRuleInfoDataNode(ruleInfos[i], ruleInfo, jobRules);
                    if (supportedTestPorts.Contains(ruleInfo.FiberType))
                    {
                        cable.Rules.Add(ruleInfo);
                    }
                }
            }
            // A cable counts only with a non-empty ID and at least one fiber; without that,
            // ParseRouteNode does not add it.
            return ((cable.CableID != null) &&
                (cable.CableID.Length > 0) &&
                cable.HasFibers
                );
        }

        /// <summary>
        /// Reads one fiber's attributes and child measurements. hasCertData is set when the fiber
        /// carries valid length data. The method returns true whenever the fiber node has
        /// attributes. The length node is parsed after all other children, so the fiber type info
        /// with its GIR values per wavelength is available whatever order the nodes come in.
        /// Integer attributes use int.Parse and throw on bad text.
        /// </summary>
        private bool ParseFiberNode(XmlNode node, Fiber fiber, RuleList jobRules, Cable cable, out bool hasCertData)
        {
            hasCertData = false;
            if (!CheckAttributes(FbxFormat.ELEM_FIBER, node))
            {
                return false;
            }
            XmlAttributeCollection attributes = node.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute attribute = attributes[i];
                if (attribute.Name == FbxFormat.ATTR_FIBERNUMBER)
                {
                    fiber.FiberNumber = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_FIBER_TYPE || attribute.Name == FbxFormat.ATTR_FIBER_TYPE_OLD)
                {
                    // Either the current or the old attribute name sets the fiber's test port
                    // type.
                    fiber.FiberType = StringEnum.GetEnum<FiberTypes>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.NUMBER_OF_CONNECTIONS)
                {
                    fiber.NumberOfConnections = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.NUMBER_OF_SPLICES)
                {
                    fiber.NumberOfSplices = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_ONE)
                {
                    fiber.FiberConnector1 = attribute.Value;
                }
                else if (attribute.Name == FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_TWO)
                {
                    fiber.FiberConnector2 = attribute.Value;
                }
                else if (attribute.Name == FbxFormat.ATTR_TEST_IN_DIRECTION)
                {
                    fiber.TestInDirection = StringEnum.GetEnum<TestInDirections>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ELEM_OPERATOR1)
                {
                    fiber.Operator1 = attribute.Value;
                }
                else if (attribute.Name == FbxFormat.ELEM_OPERATOR2)
                {
                    fiber.Operator2 = attribute.Value;
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(fiber, attribute, FbxFormat.ELEM_FIBER);
                }
            }
            List<RuleInfo> oldRuleInfos = new List<RuleInfo>();
            ushort crc = 0;
            XmlNode lengthNode = null;
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_POWERDATA)
                {
                    PowerMeasurement powerData = new PowerMeasurement();
                    ParsePowerDataNode(subNode, powerData);
                    fiber.Measurements.Add(powerData);
                    // DateOfTest follows the last power reading in node order.
                    fiber.DateOfTest = powerData.TimeStamp;
                }
                else if (subNode.Name == FbxFormat.ELEM_ORLDATA)
                {
                    ORLMeasurement orlData = new ORLMeasurement();
                    ParseORLDataNode(subNode, orlData);
                    fiber.Measurements.Add(orlData);
                }
                else if (subNode.Name == FbxFormat.ELEM_LENGTHDATA)
                {
                    // The length node is only remembered here; it is parsed after the loop.
                    lengthNode = subNode;
                }
                else if (subNode.Name == FbxFormat.ELEM_MANDREL)
                {
                    MandrelMeasurement mandrelData = new MandrelMeasurement();
                    ParseMandrelDataNode(subNode, mandrelData);
                    fiber.MandrelMeasurement = mandrelData;
                }
                else if (subNode.Name == FbxFormat.ELEM_FIBER_TYPE_ACTUAL)
                {
                    FiberTypeActualInfo fiberType = new FiberTypeActualInfo();
                    ParseFiberTypeActual(subNode, fiberType);
                    fiber.FiberTypeActualInfo = fiberType;
                }
                else if (subNode.Name == FbxFormat.ELEM_TEST_METHOD)
                {
                    TestMethod testMethod = new TestMethod();
                    ParseTestMethodNode(subNode, testMethod);
                    fiber.TestMethod = testMethod;
                }
                else if (subNode.Name == FbxFormat.ELEM_MARGINAL)
                {
                    MarginalMeasurement marginal = new MarginalMeasurement();
                    ParseMarginalDataNode(subNode, marginal);
                    fiber.Measurements.Add(marginal);
                }
                else if (subNode.Name == FbxFormat.ELEM_CRC || subNode.Name == FbxFormat.ELEM_CRC_ORIG || subNode.Name == FbxFormat.ELEM_CRC_ORIG2)
                {
                    // Any of three element names is accepted for the fiber checksum.
                    crc = Convert.ToUInt16(subNode.InnerText);
                }
                else if (subNode.Name == FbxFormat.ELEM_RULE_INFO)
                {
                    // From the rule-change schema version onward, rule info sits at cable level
                    // and ParseCableNode reads it. Older files carry it per fiber, and rule info
                    // whose fiber type matches this fiber goes straight into the cable rules.
                    if (mCurrentJobVersion >= FbxFormat.RULE_CHANGE_SCHEMA_VERSION)
                    {
                        // these are handled later at the cable level
                    }
                    else
                    {
                        RuleInfo ruleinfo = new RuleInfo();
                        ParseRuleInfoDataNode(subNode, ruleinfo, jobRules);
                        if (ruleinfo.FiberType == fiber.FiberType)
                        {
                            cable.Rules.Add(ruleinfo);
                        }
                        else
                        {
                            // these could come from versions that allowed mis-matches between
                            // test port and fiber types...
                            oldRuleInfos.Add(ruleinfo);
                        }
                    }
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(fiber, subNode, FbxFormat.ELEM_FIBER);
                }
            }

            // The length is parsed with the fiber's actual type info, so the index of refraction
            // applied matches the length's wavelength. hasCertData follows the length's validity
            // even when parsing rejected the node.
            if (lengthNode != null)
            {
                LengthMeasurement lengthData = new LengthMeasurement();
                bool isLoopbackData;
                if (ParseLengthDataNode(lengthNode, lengthData, fiber.FiberTypeActualInfo, out isLoopbackData))
                {
                    fiber.LengthMeasurement = lengthData;
                }
                fiber.IsLoopBack = isLoopbackData;
                hasCertData = lengthData.IsValid;
            }
            CRC.GetFiberCRC(fiber);
            // Fibers without their own operator names inherit the contractor's operators read
            // earlier in this job.
            if (fiber.Operator1.Length == 0)
                fiber.Operator1 = msContractorOperator1;
            if (fiber.Operator2.Length == 0)
                fiber.Operator2 = msContractorOperator2;
            // A test method without its own fiber type inherits the fiber's type.
            if (fiber.TestMethod.FiberType == FiberTypes.None)
            {
                fiber.TestMethod.FiberType = fiber.FiberType;
            }
            return true;
        }

        public void ParseFiberTypeActual(XmlNode node, FiberTypeActualInfo fiberType)
        {
            // Name is optional. The type comes from either of two attribute names; without it the
            // node is abandoned before unknown attributes or wavelengths are read.
            if (!CheckAttributes(FbxFormat.ELEM_FIBER_TYPE_ACTUAL, node))
            {
                return;
            }
            XmlAttributeCollection attributes = node.Attributes;
            string strValue = string.Empty;
            GetAttributeValue(FbxFormat.ATTR_NAME, attributes, out strValue, false);
            fiberType.Name = strValue;
            if (GetAttributeValue(FbxFormat.ATTR_TYPE, attributes, out strValue, false) ||
                GetAttributeValue(FbxFormat.ATTR_FIBER_TYPE_ACTUAL, attributes, out strValue, false))
            {
                fiberType.FTA = StringEnum.GetEnum<FiberTypeActual>(strValue);
            }
            else
            {
                return;
            }
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute attribute = attributes[i];
                    if (attribute.Name != FbxFormat.ATTR_NAME &&
                        attribute.Name != FbxFormat.ATTR_TYPE &&
                        attribute.Name != FbxFormat.ATTR_FIBER_TYPE_ACTUAL)
                    {
                        AddUnrecognized(fiberType, attribute, FbxFormat.ELEM_FIBER_TYPE_ACTUAL);
                    }
                }
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                // Each Wave child adds one wavelength and its GIR value; other children are kept
                // as unrecognized.
                if (subNode.Name == FbxFormat.ELEM_WAVE)
                {
                    ParseWaveNode(subNode, fiberType);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(fiberType, subNode, FbxFormat.ELEM_FIBER_TYPE_ACTUAL);
                }
            }
        }

        public void ParseWaveNode(XmlNode node, FiberTypeActualInfo fiberType)
        {
            // Both the wavelength (the name attribute) and the GIR value must be present, or
            // nothing is added. For example, name "1310" with a GIR value "1.4677" adds wavelength
            // 1310 with that factor. A parse or add failure is logged, and the unknown attributes
            // are still recorded.
            if (!CheckAttributes(FbxFormat.ELEM_WAVE, node))
            {
                return;
            }
            string waveValue = string.Empty;
            string girValue = string.Empty;
            XmlAttributeCollection attributes = node.Attributes;
            if (!GetAttributeValue(FbxFormat.ATTR_NAME, attributes, out waveValue) ||
                !GetAttributeValue(FbxFormat.ATTR_GIR_VALUE, attributes, out girValue))
            {
                return;
            }
            try
            {
                int wavelength = int.Parse(waveValue, CultureInfo.InvariantCulture);
                float gir = float.Parse(girValue, CultureInfo.InvariantCulture);
                fiberType.Wavelengths.Add(wavelength);
                fiberType.GIRValues.Add(wavelength, gir);
            }
            catch (Exception e)
            {
                ExceptionLogger.AddToDefLog(e, "Invalid wave or GIR", true);
            }
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute attribute = attributes[i];
                    if (attribute.Name != FbxFormat.ATTR_NAME &&
                        attribute.Name != FbxFormat.ATTR_GIR_VALUE)
                    {
                        AddUnrecognized(fiberType, attribute, FbxFormat.ELEM_WAVE);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a test method name to a jumper type by substring: a name containing "2 Jumper"
        /// gives two jumpers, "3 Jumper" gives three, and anything else gives one. For example,
        /// "Method B 2 Jumper" gives TwoJumper.
        /// </summary>
        private TestJumperTypes DetermineTestJumperType(string name)
        {
            if (name.IndexOf("2 Jumper") > 0)
            {
                return TestJumperTypes.TwoJumper;
            }
            if (name.IndexOf("3 Jumper") > 0)
            {
                return TestJumperTypes.ThreeJumper;
            }
            return TestJumperTypes.OneJumper;
        }

        private void ParseTestMethodNode(XmlNode node, TestMethod testMethod)
        {
            if (!CheckAttributes(FbxFormat.ELEM_TEST_METHOD, node))
            {
                return;
            }
            XmlAttributeCollection attributes = node.Attributes;
            string strValue = string.Empty;
            // The method type comes from either the type attribute or the test method type
            // attribute, whichever is found first with a value.
            if (GetAttributeValue(FbxFormat.ATTR_TYPE, attributes, out strValue) ||
                GetAttributeValue(FbxFormat.ATTR_TEST_METHOD_TYPE, attributes, out strValue))
            {
                testMethod.TestMethodType = StringEnum.GetEnum<TestMethodTypes>(strValue);
            }
            // From the test-method schema version onward, the jumper type has its own attribute.
            // Earlier files derive it from the method name.
            if (mCurrentJobVersion.CompareTo(FbxFormat.TESTMETHOD_CHANGE_SCHEMA_VERSION) >= 0)
            {
                if (GetAttributeValue(FbxFormat.ATTR_TEST_JUMPER_TYPE, attributes, out strValue))
                {
                    testMethod.TestJumperType = StringEnum.GetEnum<TestJumperTypes>(strValue);
                }
            }
            else if (GetAttributeValue(FbxFormat.ATTR_NAME, attributes, out strValue))
            {
                testMethod.TestJumperType = DetermineTestJumperType(strValue);
            }
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute attribute = attributes[i];
                    if (attribute.Name != FbxFormat.ATTR_TYPE &&
                        attribute.Name != FbxFormat.ATTR_TEST_METHOD_TYPE &&
                        attribute.Name != FbxFormat.ATTR_TEST_JUMPER_TYPE &&
                        attribute.Name != FbxFormat.ATTR_NAME)
                    {
                        AddUnrecognized(testMethod, attribute, FbxFormat.ELEM_TEST_METHOD);
                    }
                }
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                // Each Cord child becomes a cord on the test method; other children are kept as
                // unrecognized.
                if (subNode.Name == FbxFormat.ELEM_CORD)
                {
                    Cord cord = new Cord();
                    ParseCordNode(subNode, cord);
                    testMethod.Cords.Add(cord);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(testMethod, subNode, FbxFormat.ELEM_TEST_METHOD);
                }
            }
        }

        /// <summary>
        /// Child nodes are read first, filling the cord's length measurement. Then the type, the
        /// connectors and the actual fiber type are read from attributes. Returns false only for a
        /// null cord or a node without attributes.
        /// </summary>
        private bool ParseCordNode(XmlNode node, Cord cord)
        {
            if (cord == null || !CheckAttributes(FbxFormat.ELEM_CORD, node))
            {
                return false;
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_LENGTHDATA)
                {
                    bool isLoopbackData = false;
                    // No fiber type info is passed, so cord lengths get no GIR value from a
                    // wavelength table.
                    ParseLengthDataNode(subNode, cord.LengthMeasurement, null, out isLoopbackData);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(cord, subNode, FbxFormat.ELEM_CORD);
                }
            }
            XmlAttributeCollection attributes = node.Attributes;
            string strValue = string.Empty;
            if (GetAttributeValue(FbxFormat.ATTR_CORD_TYPE, attributes, out strValue))
            {
                cord.Type = StringEnum.GetEnum<CordTypes>(strValue);
            }
            if (GetAttributeValue(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_ONE, attributes, out strValue))
            {
                cord.FiberConnector1 = strValue;
            }
            if (GetAttributeValue(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_TWO, attributes, out strValue))
            {
                cord.FiberConnector2 = strValue;
            }
            if (GetAttributeValue(FbxFormat.ATTR_FIBER_TYPE_ACTUAL, attributes, out strValue))
            {
                cord.FiberTypeActual = StringEnum.GetEnum<FiberTypeActual>(strValue);
            }
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute attribute = attributes[i];
                    if (attribute.Name != FbxFormat.ATTR_CORD_TYPE &&
                        attribute.Name != FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_ONE &&
                        attribute.Name != FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_TWO &&
                        attribute.Name != FbxFormat.ATTR_FIBER_TYPE_ACTUAL)
                    {
                        AddUnrecognized(cord, attribute, FbxFormat.ELEM_CORD);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fills one current-schema power reading. Units other than dBm and wavelength units other
        /// than nm are kept as unrecognized, and the value itself is not converted. Reference,
        /// times, wavelength and the unknown-reference flag use strict parsing and throw on bad
        /// text.
        /// </summary>
        private void ParsePowerDataNode(XmlNode node, PowerMeasurement power)
        {
            XmlAttributeCollection attributes = node.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute attribute = attributes[i];
                if (attribute.Name == FbxFormat.ATTR_VALUE)
                {
                    // The value text goes through FbxFormat.GetPower rather than a plain number
                    // parse.
                    power.Power = FbxFormat.GetPower(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_DIRECTION)
                {
                    power.Direction = StringEnum.GetEnum<TestDirections>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_UNITS)
                {
                    if (attribute.Value != FbxFormat.DBM_TAG && !FilterUnRecognizedAttributesAndNodes)
                    {
                        AddUnrecognized(power, attribute, FbxFormat.ELEM_POWERDATA);
                    }
                }
                else if (attribute.Name == FbxFormat.ATTR_REFERENCE)
                {
                    power.Reference = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_UNKNOWNREFERENCE)
                {
                    power.UnknownReference = bool.Parse(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_REFTIME)
                {
                    power.RefTimeStamp = DateTime.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_WAVELENGTH)
                {
                    power.Wavelength = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_WAVELENGTH_UNITS)
                {
                    if (attribute.Value != FbxFormat.NM_TAG && !FilterUnRecognizedAttributesAndNodes)
                    {
                        AddUnrecognized(power, attribute, FbxFormat.ELEM_POWERDATA);
                    }
                }
                else if (attribute.Name == FbxFormat.ATTR_TIME)
                {
                    power.TimeStamp = DateTime.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_THRESHOLD_STATE)
                {
                    power.ThresholdState = StringEnum.GetEnum<ThresholdStates>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_THRESHOLD_DIFF_MAX)
                {
                    // An empty threshold difference is stored as 0 instead of failing to parse.
                    double thresDiff = 0.0d;
                    if (attribute.Value != String.Empty)
                    {
                        thresDiff = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                    }
                    power.ThresholdDiff = thresDiff;
                }
                else if (attribute.Name == FbxFormat.ATTR_MODE)
                {
                    power.Mode = StringEnum.GetEnum<ModulationType>(attribute.Value);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(power, attribute, FbxFormat.ELEM_POWERDATA);
                }
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                // Instrument info children attach to this reading; any other child is kept as
                // unrecognized.
                if (subNode.Name == FbxFormat.ELEM_INSTRUMENT_INFO)
                {
                    ParseInstrumentInfo(subNode, power);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(power, subNode, FbxFormat.ELEM_POWERDATA);
                }
            }
        }

        /// <summary>
        /// Builds one instrument record and appends it to the measurement. MainOrRemote and
        /// CreateModify are parsed case-sensitively by enum name, and unknown text throws out of
        /// the load. Unknown attributes are recorded on the measurement, not on the instrument.
        /// CertifiedOrModified and the key attribute are skipped without being recorded.
        /// </summary>
        private void ParseInstrumentInfo(XmlNode node, MeasurementBase measurementBase)
        {
            if (!this.CheckAttributes(FbxFormat.ELEM_INSTRUMENT_INFO, node))
            {
                return;
            }
            CInstrumentInfo instrument = new CInstrumentInfo();
            XmlAttributeCollection attributes = node.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute attribute = attributes[i];
                if (attribute.Name == FbxFormat.ATTR_INSTRUMENT_TYPE)
                {
                    instrument.InstrumentType = attribute.Value;
                }
                else if (attribute.Name == FbxFormat.ATTR_MODEL_KEY)
                {
                    instrument.ModelKey = attribute.Value;
                }
                else if (attribute.Name == FbxFormat.ATTR_MAIN_OR_REMOTE)
                {
                    instrument.MainOrRemote = (MainOrRemote)Enum.Parse(typeof(MainOrRemote), attribute.Value, false);
                }
                else if (attribute.Name == FbxFormat.ATTR_CREATED_OR_MODIFIED)
                {
                    instrument.CreateModify = (CreateModify)Enum.Parse(typeof(CreateModify), attribute.Value, false);
                }
                else if (attribute.Name == FbxFormat.ATTR_LOCATED_AT)
                {
                    instrument.LocatedAt = attribute.Value;
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    if (attribute.Name != "CertifiedOrModified" && attribute.Name != FbxFormat.ATTR_KEY)
                    {
                        AddUnrecognized(measurementBase, attribute, FbxFormat.ELEM_INSTRUMENT_INFO);
                    }
                }
            }
            measurementBase.Instruments.Add(instrument);
        }

        /// <summary>
        /// Fills one ORL reading from attributes. The value, wavelength and time use strict parsing
        /// and throw on bad text. Units other than dB are kept as unrecognized.
        /// </summary>
        private void ParseORLDataNode(XmlNode node, ORLMeasurement orl)
        {
            if (!CheckAttributes(FbxFormat.ELEM_ORLDATA, node))
            {
                return;
            }
            XmlAttributeCollection attributes = node.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute attribute = attributes[i];
                if (attribute.Name == FbxFormat.ATTR_VALUE)
                {
                    orl.ORL = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_DIRECTION)
                {
                    orl.Direction = StringEnum.GetEnum<TestDirections>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_UNITS)
                {
                    if (attribute.Value != FbxFormat.DB_TAG && !FilterUnRecognizedAttributesAndNodes)
                    {
                        AddUnrecognized(orl, attribute, FbxFormat.ELEM_ORLDATA);
                    }
                }
                else if (attribute.Name == FbxFormat.ATTR_WAVELENGTH)
                {
                    orl.Wavelength = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_WAVELENGTH_UNITS)
                {
                    if (attribute.Value != FbxFormat.NM_TAG)
                    {
                        AddUnrecognized(orl, attribute, FbxFormat.ELEM_ORLDATA);
                    }
                }
                else if (attribute.Name == FbxFormat.ATTR_TIME)
                {
                    orl.TimeStamp = DateTime.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(orl, attribute, FbxFormat.ELEM_ORLDATA);
                }
            }
            // Every child node of an ORL reading is kept as unrecognized, because none are read.
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                XmlNodeList nodes = node.ChildNodes;
                for (int i = 0; i < nodes.Count; i++)
                {
                    AddUnrecognized(orl, nodes[i], FbxFormat.ELEM_ORLDATA);
                }
            }
        }
        /// <summary>
        /// Value and original value are collected first and applied after the loop, so units and
        /// wavelength are known whatever order the attributes come in. The wavelength then selects
        /// the index of refraction from the fiber type info. For example, Value "1234.5" at
        /// wavelength 1310 is stored through SetInUnits with GIRValues[1310] when that entry
        /// exists.
        /// </summary>
        private bool ParseLengthDataNode(XmlNode node, LengthMeasurement length, FiberTypeActualInfo fiberTypeActualInfo, out bool isLoopbackData)
        {
            isLoopbackData = false;
            if (!CheckAttributes(FbxFormat.ELEM_LENGTHDATA, node))
            {
                return false;
            }
            // If no Value attribute is present, the invalid-reading marker itself is passed to
            // SetInUnits as the length.
            double dblLength = MeasurementBase.INVALID_READING;
            double dblOriginalLength = MeasurementBase.INVALID_READING;
            DistanceUnitTypes lengthUnits = DistanceUnitTypes.Meters;
            XmlAttributeCollection attributes = node.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute attribute = attributes[i];
                if (attribute.Name == FbxFormat.ATTR_VALUE)
                {
                    dblLength = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_ORIGVALUE)
                {
                    dblOriginalLength = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_DIRECTION)
                {
                    length.Direction = StringEnum.GetEnum<TestDirections>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_UNITS)
                {
                    lengthUnits = StringEnum.GetEnum<DistanceUnitTypes>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_WAVELENGTH)
                {
                    length.Wavelength = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_WAVELENGTH_UNITS)
                {
                    if (attribute.Value != FbxFormat.NM_TAG && !FilterUnRecognizedAttributesAndNodes)
                    {
                        AddUnrecognized(length, attribute, FbxFormat.ELEM_LENGTHDATA);
                    }
                }
                else if (attribute.Name == FbxFormat.ATTR_TIME)
                {
                    length.TimeStamp = DateTime.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_THRESHOLD_STATE)
                {
                    length.ThresholdState = StringEnum.GetEnum<ThresholdStates>(attribute.Value);
                }
                else if (attribute.Name == FbxFormat.ATTR_THRESHOLD_DIFF_MAX)
                {
                    double thresDiff = 0.0d;
                    if (attribute.Value != String.Empty)
                    {
                        thresDiff = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                    }
                    length.ThresholdDiff = thresDiff;
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(length, attribute, FbxFormat.ELEM_LENGTHDATA);
                }
            }
            if (fiberTypeActualInfo != null && fiberTypeActualInfo.GIRValues.ContainsKey(length.Wavelength))
            {
                length.Length.IndexOfRefraction = fiberTypeActualInfo.GIRValues[length.Wavelength];
            }
            // The length is narrowed to float, so values beyond about seven significant digits are
            // rounded.
            length.Length.SetInUnits(lengthUnits, (float)dblLength);
            // An original length is created only when the attribute was present, reusing an
            // existing object if there is one.
            if (dblOriginalLength != MeasurementBase.INVALID_READING)
            {
                if (length.OriginalLength == null)
                {
                    length.OriginalLength = new ATDistance();
                }
                if (fiberTypeActualInfo != null && fiberTypeActualInfo.GIRValues.ContainsKey(length.Wavelength))
                {
                    length.OriginalLength.IndexOfRefraction = fiberTypeActualInfo.GIRValues[length.Wavelength];
                }
                length.OriginalLength.SetInUnits(lengthUnits, (float)dblOriginalLength);
            }
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                // Instrument info children are attached to this length measurement; any other
                // child is kept as unrecognized.
                if (subNode.Name == FbxFormat.ELEM_INSTRUMENT_INFO)
                {
                    ParseInstrumentInfo(subNode, length);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(length, subNode, FbxFormat.ELEM_LENGTHDATA);
                }
            }
            // A length measured without a remote instrument is loopback data.
            isLoopbackData = true;
            for (int i = 0; i < length.Instruments.Count; i++)
            {
                if (length.Instruments[i].MainOrRemote == MainOrRemote.Remote)
                {
                    isLoopbackData = false;
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the mandrel size, units and time. Size and time use strict parsing and throw on
        /// bad text; units go through ParseEnumGeneric starting from the current value.
        /// </summary>
        public void ParseMandrelDataNode(XmlNode node, MandrelMeasurement mandrel)
        {
            if (!CheckAttributes(FbxFormat.ELEM_MANDREL, node))
            {
                return;
            }
            XmlAttributeCollection attributes = node.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute attribute = attributes[i];
                if (attribute.Name == FbxFormat.ATTR_SIZE)
                {
                    mandrel.Size = float.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (attribute.Name == FbxFormat.ATTR_UNITS)
                {
                    DistanceUnitTypes units = mandrel.Units;
                    StringEnum.ParseEnumGeneric<DistanceUnitTypes>(ref units, attribute.Value);
                    mandrel.Units = units;
                }
                else if (attribute.Name == FbxFormat.ATTR_TIME)
                {
                    mandrel.TimeStamp = DateTime.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(mandrel, attribute, FbxFormat.ELEM_MANDREL);
                }
            }
        }
        /// <summary>
        /// Fills a marginal power reading. "Infinity" and unparsable text both store 0, and a bad
        /// wavelength leaves the default.
        /// </summary>
        public void ParseMarginalDataNode(XmlNode node, MarginalMeasurement marginal)
        {
            if (!CheckAttributes(FbxFormat.ELEM_MARGINAL, node))
            {
                return;
            }
            XmlAttributeCollection attributes = node.Attributes;
            string strValue = string.Empty;
            // The units attribute is recorded here because the general loop below skips it; dBm
            // units are expected and not recorded.
            if (GetAttributeValue(FbxFormat.ATTR_UNITS, attributes, out strValue) && strValue != FbxFormat.DBM_TAG)
            {
                if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(marginal, attributes.GetNamedItem(FbxFormat.ATTR_UNITS), FbxFormat.ELEM_MARGINAL);
                }
            }
            if (GetAttributeValue(FbxFormat.ATTR_VALUE, attributes, out strValue))
            {
                try
                {
                    marginal.Power = 0.0d;
                    if (strValue != "Infinity")
                    {
                        marginal.Power = double.Parse(strValue, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    marginal.Power = 0.0d;
                }
            }
            if (GetAttributeValue(FbxFormat.ATTR_WAVELENGTH, attributes, out strValue))
            {
                try
                {
                    marginal.Wavelength = int.Parse(strValue, CultureInfo.InvariantCulture);
                }
                catch { }
            }
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute attribute = attributes[i];
                    if (attribute.Name != FbxFormat.ATTR_UNITS &&
                        attribute.Name != FbxFormat.ATTR_VALUE &&
                        attribute.Name != FbxFormat.ATTR_WAVELENGTH)
                    {
                        // Wavelength units of nm are expected and not kept; any other value is
                        // kept.
                        if (attribute.Name != FbxFormat.ATTR_WAVELENGTH_UNITS || attribute.Value != FbxFormat.NM_TAG)
                        {
                            AddUnrecognized(marginal, attribute, FbxFormat.ELEM_MARGINAL);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Parses an FBX node that has information about <see cref="RuleInfo"/> applied to a wavelength.
        /// </summary>
        /// <param name="node">The XML representation of the <see cref="RuleInfo"/> object</param>
        /// <param name="rule">The <see cref="RuleInfo"/> object to populate</param>
        /// <param name="jobRules">The <see cref="RuleList"/> that contains rules created by the customer for the job.</param>
        public void ParseRuleInfoDataNode(XmlNode node, RuleInfo rule, RuleList jobRules)
        {
            // Rule info without attributes is left unchanged.
            if (!CheckAttributes(FbxFormat.ELEM_RULE_INFO, node))
            {
                return;
            }
            XmlAttributeCollection attributes = node.Attributes;
            string attrValue = string.Empty;
            rule.FiberType = FiberTypes.None;
            // The verbose flag marks which attribute the schema expects: test port type for new
            // files and fiber type for older ones. The old fiber type name is the last fallback.
            // Without any of them the rule keeps type None and is left unfilled.
            bool useNewSchema = mCurrentJobVersion >= FbxFormat.RULE_CHANGE_SCHEMA_VERSION;
            if (GetAttributeValue(FbxFormat.ATTR_TESTPORT_TYPE, attributes, out attrValue, useNewSchema) ||
                GetAttributeValue(FbxFormat.ATTR_FIBER_TYPE, attributes, out attrValue, !useNewSchema) ||
                GetAttributeValue(FbxFormat.ATTR_FIBER_TYPE_OLD, attributes, out attrValue))
            {
                rule.FiberType = StringEnum.GetEnum<FiberTypes>(attrValue);
            }
            if (rule.FiberType == FiberTypes.None)
            {
                return;
            }
            // A rule info without a name stops here, with only its fiber type set.
            if (!GetAttributeValue(FbxFormat.ATTR_NAME, attributes, out attrValue))
            {
                return;
            }
            rule.Name = attrValue;
            ThresholdStates rResult = ThresholdStates.NotApplicable;
            if (GetAttributeValue(FbxFormat.ATTR_RULE_RESULT, attributes, out attrValue))
            {
                rResult = StringEnum.GetEnum<ThresholdStates>(attrValue);
            }
            // Make sure rule are in sync with jobs rules
            if (jobRules.ContainsKey(rule.Key))
            {
                new RuleInfo(jobRules[rule.Key]).CopyTo(rule);
                rule.RuleResult = rResult;
                // Allow custom rule units to change
                rule.IsEditable = rule.IsEditable || rule.RulesType == ATRulesTypes.User;
                return;
            }
            else
            {
                // We can create customized editable rule for custom rule type
                ATRulesTypes rType = ATRulesTypes.None;
                // Rule info that is not among the job rules takes its category from the category
                // attribute. For older files the category comes from the loss type, converted by
                // RuleList using the rule name. Only custom rules are editable.
                if (GetAttributeValue(FbxFormat.ATTR_RULE_CAT_TYPE, attributes, out attrValue, useNewSchema))
                {
                    rType = StringEnum.GetEnum<ATRulesTypes>(attrValue);
                }
                else if (GetAttributeValue(FbxFormat.ATTR_LOSS_TYPE, attributes, out attrValue, !useNewSchema))
                {
                    rType = RuleList.ConvertFromOldAppType(attrValue, rule.Name);
                }
                rule.RulesType = rType;
                rule.RuleResult = rResult;
                rule.IsEditable = rType == ATRulesTypes.User;
            }
            // Connection and splice counts are accepted without being read or recorded.
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute attribute = attributes[i];
                    if (attribute.Name != FbxFormat.ATTR_FIBER_TYPE &&
                        attribute.Name != FbxFormat.ATTR_FIBER_TYPE_OLD &&
                        attribute.Name != FbxFormat.ATTR_RULE_RESULT &&
                        attribute.Name != FbxFormat.ATTR_TESTPORT_TYPE &&
                        attribute.Name != FbxFormat.NUMBER_OF_CONNECTIONS &&
                        attribute.Name != FbxFormat.NUMBER_OF_SPLICES &&
                        attribute.Name != FbxFormat.ATTR_NAME &&
                        attribute.Name != FbxFormat.ATTR_RULE_CAT_TYPE &&
                        attribute.Name != FbxFormat.ATTR_LOSS_TYPE)
                    {
                        AddUnrecognized(rule, attribute, FbxFormat.ELEM_RULE_INFO);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one instrument model entry. A name is required; without it the entry is rejected
        /// and not added to the job. Modified time and calibration date use strict parsing and
        /// throw on bad text, and the calibration date is read only when the text is non-empty.
        /// Versions are collected first and added together at the end.
        /// </summary>
        private bool ParseModelInfoNode(XmlNode instrNode, CModelInfo modelInfo)
        {
            if (!this.CheckAttributes(FbxFormat.ELEM_MODEL_TAG, instrNode))
            {
                return false;
            }
            XmlAttributeCollection attributes = instrNode.Attributes;
            string strValue = string.Empty;
            if (this.GetAttributeValue(FbxFormat.ATTR_TYPE, attributes, out strValue))
            {
                modelInfo.ModelType = CModelInfo.GetModelType(strValue);
            }

            // CModelInfo will use Name and Ids
            if (GetAttributeValue(FbxFormat.ATTR_NAME, attributes, out strValue))
            {
                modelInfo.ModelName = strValue;
            }
            else
            {
                return false;
            }
            List<VersionInfo> versions = new List<VersionInfo>();
            XmlNodeList nodes = instrNode.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode subNode = nodes[i];
                if (subNode.Name == FbxFormat.ELEM_VERSION_INFO)
                {
                    ParseVersionInfo(subNode, versions);
                }
                else if (subNode.Name == FbxFormat.ATTR_TIME)
                {
                    modelInfo.ModifiedTime = DateTime.Parse(subNode.InnerText, CultureInfo.InvariantCulture);
                }
                else if (subNode.Name == FbxFormat.ELEM_SERIAL_NUMBER_TAG)
                {
                    modelInfo.SerialNumber = subNode.InnerText;
                }
                else if (subNode.Name == FbxFormat.ELEM_MODEL_CALDATE && subNode.InnerText.Length > 0)
                {
                    modelInfo.CalDate = DateTime.Parse(subNode.InnerText, CultureInfo.InvariantCulture);
                }
                else if (!FilterUnRecognizedAttributesAndNodes)
                {
                    AddUnrecognized(modelInfo, subNode, FbxFormat.ELEM_MODEL_TAG);
                }
            }
            modelInfo.AddVersions(versions);
            return true;
        }
        /// <summary>
        /// Adds a version entry only when both the version type and the version are present.
        /// Instrument type and serial number are optional and default to empty. Unknown attributes
        /// are passed with a null owner, so nothing is stored for them.
        /// </summary>
        public void ParseVersionInfo(XmlNode instrInfoNode, List<VersionInfo> versions)
        {
            if (!CheckAttributes(FbxFormat.ELEM_VERSION_INFO, instrInfoNode))
            {
                return;
            }
            string tempInstr = string.Empty;
            string version = string.Empty;
            string verType = string.Empty;
            string sn = string.Empty;
            XmlAttributeCollection attributes = instrInfoNode.Attributes;
            GetAttributeValue(FbxFormat.ATTR_INSTRUMENT_TYPE, attributes, out tempInstr, false);
            GetAttributeValue(FbxFormat.ELEM_SERIAL_NUMBER_TAG, attributes, out sn, false);
            if (GetAttributeValue(FbxFormat.ATTR_VERSION_TYPE, attributes, out verType) &&
                GetAttributeValue(FbxFormat.ATTR_VERSION, attributes, out version))
            {
                VersionTypes vType = StringEnum.GetEnum<VersionTypes>(verType);
                VersionInfo vInfo = new VersionInfo(version, vType);
                vInfo.InstrumentType = tempInstr;
                vInfo.InstrumentSN = sn;
                versions.Add(vInfo);
            }
            if (!FilterUnRecognizedAttributesAndNodes)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlAttribute attribute = attributes[i];
                    if (attribute.Name != FbxFormat.ATTR_INSTRUMENT_TYPE && attribute.Name != FbxFormat.ATTR_VERSION_TYPE &&
                        attribute.Name != FbxFormat.ATTR_VERSION && attribute.Name != FbxFormat.ELEM_SERIAL_NUMBER_TAG)
                    {
                        AddUnrecognized(null, attribute, FbxFormat.ELEM_VERSION_INFO);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ushort"/> CRC for a <see cref="JobClass"/> object read from an FBX file.
        /// </summary>
        /// <param name="job">The <see cref="JobClass"/> being read.</param>
        /// <returns>The 16-bit CRC Established for this job.</returns>
        public ushort GetJobCRC(JobClass job)
        {
            // Builds one long string from the job tree in route, cable, fiber and measurement
            // order, and then runs a 16-bit CRC over it from a seed of 0. Any change in order,
            // keys or included values changes the result. Every measurement contributes its key
            // and instrument keys, but only valid measurements contribute their values.
            StringBuilder jobData = new StringBuilder();
            jobData.Append(job.Key);
            for (int rt = 0; rt < job.Routes.Count; rt++)
            {
                Route route = job.Routes[rt];
                jobData.Append(route.Key);
                for (int c = 0; c < route.Cables.Count; c++)
                {
                    Cable cable = route.Cables[c];
                    jobData.Append(cable.Key);
                    for (int f = 0; f < cable.Fibers.Count; f++)
                    {
                        Fiber fiber = cable.Fibers[f];
                        jobData.Append(fiber.Key);
                        for (int m = 0; m < fiber.Measurements.Count; m++)
                        {
                            MeasurementBase measurement = fiber.Measurements[m];
                            jobData.Append(measurement.Key);
                            // For power readings, the reference and its time are included only
                            // when a reference is set.
                            if (measurement is PowerMeasurement)
                            {
                                if (((PowerMeasurement)measurement).IsValid)
                                {
                                    jobData.Append(((PowerMeasurement)measurement).Power);
                                    jobData.Append(((PowerMeasurement)measurement).TimeStamp);
                                    if (((PowerMeasurement)measurement).IsRefSet)
                                    {
                                        jobData.Append(((PowerMeasurement)measurement).Reference);
                                        jobData.Append(((PowerMeasurement)measurement).RefTimeStamp);
                                    }
                                    jobData.Append(((PowerMeasurement)measurement).Direction);
                                }
                            }
                            else if (measurement is LengthMeasurement)
                            {
                                if (((LengthMeasurement)measurement).IsValid)
                                {
                                    jobData.Append(((LengthMeasurement)measurement).Length);
                                    if (((LengthMeasurement)measurement).IsTimeStampValid)
                                    {
                                        jobData.Append(((LengthMeasurement)measurement).TimeStamp);
                                    }
                                    jobData.Append(((LengthMeasurement)measurement).Direction);
                                }
                            }
                            else if (measurement is MarginalMeasurement)
                            {
                                if (((MarginalMeasurement)measurement).IsValid)
                                {
                                    jobData.Append(((MarginalMeasurement)measurement).Power);
                                }
                            }
                            else if (measurement is ORLMeasurement)
                            {
                                if (((ORLMeasurement)measurement).IsValid)
                                {
                                    jobData.Append(((ORLMeasurement)measurement).ORL);
                                    jobData.Append(((ORLMeasurement)measurement).TimeStamp);
                                    jobData.Append(((ORLMeasurement)measurement).Direction);
                                }
                            }
                            else if (measurement is MandrelMeasurement)
                            {
                                if (((MandrelMeasurement)measurement).IsValid)
                                {
                                    jobData.Append(((MandrelMeasurement)measurement).Size);
                                    jobData.Append(((MandrelMeasurement)measurement).Units);
                                }
                            }
                            for (int i = 0; i < measurement.Instruments.Count; i++)
                            {
                                jobData.Append(measurement.Instruments[i].InstrumentKey);
                            }
                        }
                        jobData.Append(fiber.NumberOfConnections);
                        jobData.Append(fiber.NumberOfSplices);
                        jobData.Append(fiber.TestMethod.Key);
                        // The fiber's own length is included in raw millimetres, separate from any
                        // length measurement in the list above.
                        if (fiber.LengthMeasurement != null && fiber.LengthMeasurement.IsValid)
                        {
                            jobData.Append(fiber.LengthMeasurement.Length.RawMillimeters);
                        }
                        jobData.Append(fiber.InstrumentLocation);
                        jobData.Append(fiber.FiberTypeActualInfo.Key);
                        jobData.Append(fiber.DateOfTest.ToString("MM/dd/yyyy")); // Adding HH:mm:ss causes problems with cert file generation
                        // Don't use fibers TestInDircection or ThresholdQualification...
                    }
                    // Each cable rule contributes its key and result, so a changed pass/fail
                    // outcome changes the checksum.
                    for (int r = 0; r < cable.Rules.Count; r++)
                    {
                        RuleInfo ruleInfo = cable.Rules[r];
                        jobData.Append(ruleInfo.Key);
                        jobData.Append(ruleInfo.RuleResult);
                    }
                }
            }
            ushort crc = ByteArrayUtil.CRCUpdate((ushort)0, jobData.ToString());
            return crc;
        }

        /// <summary>
        /// Executes the work to load a <see cref="JobClass"/> object from a <see cref="Stream"/>.
        /// </summary>
        /// <param name="inputStream">The input <see cref="Stream"/>.</param>
        /// <param name="ignoreWarnings">Set <see langword="true"/> if it is not necessary to display and warnings to the user or <see langword="false"/> otherwise.</param>
        /// <returns>A <see cref="JobClass"/> object.</returns>
        public override JobClass Load(Stream inputStream, bool ignoreWarnings)
        {
            // A fresh job is created for every call, so results from another load cannot mix in.
            JobClass job = new JobClass();
            Load(inputStream, job, ignoreWarnings);
            return job;
        }
        /// <summary>
        /// Executes the work to load a <see cref="JobClass"/> object from a <see cref="Stream"/> and place it into the <paramref name="job"/> parameter.
        /// </summary>
        /// <param name="inputStream">The input <see cref="Stream"/>.</param>
        /// <param name="job">A <see cref="JobClass"/> object to store the results in.</param>
        /// <param name="ignoreWarnings">Set <see langword="true"/> if it is not necessary to display and warnings to the user or <see langword="false"/> otherwise.</param>
        public override void Load(Stream inputStream, JobClass job, bool ignoreWarnings)
        {
            // An empty stream returns with the job untouched and JobFound false. XmlDocument.Load
            // throws on malformed XML and is not caught here, so the old-layout fallback is
            // reached only for well-formed XML.
            if (inputStream.Length <= 0)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(inputStream);
            // Only documents that contain a Job element somewhere go through the current parser;
            // all others go straight to the old layout.
            XmlNodeList jobNodes = doc.GetElementsByTagName("Job");
            if (jobNodes.Count > 0)
            {
                ParseRootNode(doc.DocumentElement, job);
                job.IsCertificationData  = CertificationFile;
            }
            // File streams keep their own path. Other streams get a name built from the job, and
            // only when a job was found.
            if (inputStream is FileStream)
            {
                job.Filename = (inputStream as FileStream).Name;
            }
            else if (job.JobFound)
            {
                job.Filename = JobClass.CreateFileNameFromJob(job);
            }
            if (!job.JobFound)
            {
                LoadOldFormat(inputStream, job);
            }
        }
        // Call back for XML File Validation
        private static void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Writes validation messages to the console, prefixed by their severity.
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    Console.WriteLine("Error: {0}", e.Message);
                    break;
                case XmlSeverityType.Warning:
                    Console.WriteLine("Warning {0}", e.Message);
                    break;
            }
        }

        /// <summary>
        /// Execute the work to write a <see cref="JobClass"/> object to a <see cref="Stream"/>.
        /// </summary>
        /// <param name="job">The <see cref="JobClass"/> object to save.</param>
        /// <param name="outputStream">The <see cref="Stream"/> where job data will be written.</param>
        public override void Save(JobClass job, Stream outputStream, bool ignoreWarnings)
        {
            // The certification flag is copied from the job, and the checksum is recomputed from
            // the in-memory data right before writing, so the written CRC always matches what is
            // written.
            FbxWriterAsText writer = new FbxWriterAsText(outputStream, Encoding.UTF8);
            CertificationFile = job.IsCertificationData;
            // Make sure CRC is established before writing job
            job.CRC = GetJobCRC(job);
            writer.WriteJob(job);
        }
        public override void PrePopulateSave(JobClass job, bool ignoreWarnings)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Gets the file extensions handled by this provider.
        /// </summary>
        public override string[] ValidTypeKeys()
        {
            // Extensions are listed both with and without the leading dot, so lookups by either
            // form match.
            return new string[] { ".atd", "atd", ".fbx", "fbx" };
        }

        #region Static Read/Write Methods

        /// <summary>
        /// Overload with no fiber list. With no numbers given, the selection step is skipped and
        /// the cable's fibers are kept as loaded.
        /// </summary>
        public static void SetInstrumentFileData(string origFilename, LocationData ld, bool removeOriginalFile)
        {
            SetInstrumentFileData(origFilename, ld, null, removeOriginalFile);
        }

        /// <summary>
        /// Copies the job in origFilename into a file named from the LocationData, or moves it when
        /// removeOriginalFile is set and the names differ. Only OPM locations are handled; others
        /// return at once. If the target exists and loads as a job, the fibers are merged into its
        /// matching route and cable, which are added when missing. Otherwise the built job is
        /// written as a new file. Failures are logged, not thrown.
        /// </summary>
        public static void SetInstrumentFileData(string origFilename, LocationData ld, List<int> fibernumbers, bool removeOriginalFile)
        {
            if(!ld.IsOPM)
            {
                return;
            }
            // A provider built with the source path limits loading to the route and cable that the
            // path names.
            FbxJobFormatProvider formatProvider = new FbxJobFormatProvider(origFilename);
            Stream reader = new StreamReader(origFilename).BaseStream;
            JobClass origJob;
            try
            {
                origJob = formatProvider.Load(reader, false);
            }
            finally
            {
                reader.Close();
            }
            reader = null;
            string root = null, dir = null;
            // The route and cable names from the source path are used both to find them in the
            // loaded job and to name new ones when they are missing.
            string origRoute = LocationSettings.GetRouteFromPath(origFilename, ref root, ref dir);
            string origCable = LocationSettings.GetCableFromPath(origFilename);

            JobClass job = new JobClass(origJob);
            string newFilename = LocationSettings.CreateFilename(ld, ld.Type);
            job.Filename = newFilename;
            job.Name = ld.Job;
            // Route and cable are looked up by the names from the path, in the built copy, so the
            // source's own fiber list stays apart from the target's. When the job was not found, or
            // the route or cable is missing, empty ones named from the path are created below.
            Route route = origJob.JobFound && origJob.Routes != null &&
                          origJob.Routes.ContainsKey(origRoute) ? job.Routes[origRoute] : null;
            Cable cable = route != null && route.Cables != null &&
                          route.Cables.ContainsCableID(origCable) ? route.Cables[origCable] : null;
            FiberList fibers = cable != null && cable.Fibers.Count > 0 ? origJob.Routes[origRoute].Cables[origCable].Fibers : new FiberList();
            job.Routes.Clear();
            if (route == null)
            {
                route = new Route(origRoute);
                job.Routes.Add(route);
            }
            route.Cables.Clear();
            if (cable == null)
            {
                cable = new Cable(origCable);
                route.Cables.Add(cable);
            }
            FiberList oFibersNew = cable.Fibers;
            route.Cables.Add(cable);
            job.Routes.Add(route);
            bool cutFibers = false;
            // Removal happens only when it was asked for and the target differs from the source,
            // so writing a file onto itself never deletes it.
            bool removeOriginals = removeOriginalFile && (origFilename != newFilename);
            // A null fiber list counts as empty, which skips the selection step.
            int fiberCount = fibernumbers != null ? fibernumbers.Count : 0;
            if (fiberCount > 0)
            {
                oFibersNew.Clear();
                Fiber fiber = null;
                for (int i = 0; i < fiberCount; i++)
                {
                    int fiberNumber = fibernumbers[i];
                    // Fiber numbers that the source does not contain are skipped.
                    if (fibers.ContainsFiberNumber(fiberNumber))
                    {
                        fiber = fibers.GetFiber(fiberNumber);
                        Fiber newFiber = new Fiber(fiber);
                        oFibersNew.Add(newFiber);
                        // When moving, each taken fiber is also removed from the source list.
                        // Whatever remains decides, below, whether the source file is deleted or
                        // rewritten.
                        if (removeOriginals)
                        {
                            fibers.Remove(fiber);
                        }
                    }
                }
            }
            try
            {
                string saveDir = Path.GetDirectoryName(newFilename);
                // The target directory is created when missing, so saving into a new route or
                // cable folder works.
                if (!Directory.Exists(saveDir))
                {
                    Directory.CreateDirectory(saveDir);
                }
                FileInfo fileInfo = new FileInfo(newFilename);
                // An existing target is opened for reading so it can be merged. A new target is
                // created empty and written directly.
                reader = fileInfo.Exists ? new StreamReader(newFilename).BaseStream : fileInfo.Create();
                formatProvider = new FbxJobFormatProvider(newFilename);
                if (fileInfo.Exists)
                {
                    JobClass origJobInNew = formatProvider.Load(reader, false);
                    reader.Close();
                    // After the existing target is loaded, it is reopened with Truncate, so the
                    // merged job replaces the old content instead of being appended to it.
                    reader = fileInfo.Open(FileMode.Truncate);
                    if (origJobInNew.JobFound)
                    {
                        // The target route is matched by the source route's name and the cable by
                        // the cable ID; whichever is missing is taken over from the built job.
                        Route origRouteInNew = origJobInNew.Routes.ContainsKey(origRoute) ? origJobInNew.Routes[origRoute] : null;
                        if (origRouteInNew == null)
                        {
                            origRouteInNew = route;
                            origJobInNew.Routes.Add(origRouteInNew);
                        }
                        Cable origCableInNew = null;
                        if (origRouteInNew.Cables != null && origRouteInNew.Cables.ContainsCableID(cable.CableID))
                        {
                            origCableInNew = origRouteInNew.Cables[cable.CableID];
                        }
                        if (origCableInNew == null)
                        {
                            origCableInNew = cable;
                            origRouteInNew.Cables.Add(origCableInNew);
                        }
                        // The selected fibers are appended to the target cable in list order.
                        int c = oFibersNew.Count;
                        for (int i = 0; i < c; i++)
                        {
                            origCableInNew.Fibers.Add(oFibersNew[i]);
                        }
                        // The merged target job replaces the built job as the one that gets saved.
                        job = origJobInNew;
                    }
                }
                formatProvider.Save(job, reader, false);
                reader.Close();
                // The flag is set only after the save succeeds, and it gates every change to the
                // source file.
                cutFibers = true;
            }
            catch (Exception e)
            {
                // On failure the open stream is closed and the error is logged with whether this
                // was a move or a copy. The source stays untouched because the flag is still
                // false.
                if (reader != null)
                {
                    reader.Close();
                }
                string message = removeOriginals ? "Cutting " : "Copying ";
                message += origFilename + " to " + newFilename;
                string str = "FbxJobFormatProvider.SetInstrumentFileData(...numbers): Failed to save new\n " + message;
                ExceptionLogger.AddToDefLog(e, str, true);
            }
            // The source is changed only after the target was written. It is deleted when no
            // fibers remain, and otherwise truncated and rewritten with the remaining job.
            if (removeOriginals)
            {
                if (cutFibers)
                {
                    try
                    {
                        if (fibers.Count <= 0)
                        {
                            DiskUtil.Delete(origFilename);
                        }
                        else
                        {
                            formatProvider = new FbxJobFormatProvider(origFilename);
                            FileInfo fileInfo = new FileInfo(origFilename);
                            reader = fileInfo.Open(FileMode.Truncate);
                            formatProvider.Save(origJob, reader, false);
                        }
                    }
                    catch (Exception e)
                    {
                        string message = removeOriginals ? "Cutting " : "Copying ";
                        message += origFilename + " to " + newFilename;
                        ExceptionLogger.AddToDefLog(e, message, true);
                    }
                    finally
                    {
                        // The rewrite stream is closed whether the rewrite succeeded or failed.
                        if (reader != null)
                        {
                            reader.Close();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
