/*
 * Reads the list of tested fiber numbers from an FBX test file. It first loads the file as a job
 * through General.OpenFile, and if that yields no job or throws, it scans the raw XML for Record
 * elements instead. When asked, the route and cable taken from the file's folder path decide which
 * cable's fibers are returned. The class also holds the format's element and attribute names,
 * converts power readings to and from text, formats timestamps and tells whether a file has any
 * Record elements. Errors while reading fibers are logged and give a shorter or empty list rather
 * than an exception.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Jalvinor.CF;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using System.Globalization;

#endregion

namespace Jalvinor.CF.IO.OPM.Fbx
{
	/// <summary>
	///  Various base access to FBX format files.
	/// </summary>
	public class FbxFormat
	{
		public static readonly Version CURRENT_SCHEMA_VERSION = new Version("0.0.0.16");
        public static readonly Version RULE_CHANGE_SCHEMA_VERSION = new Version("0.0.0.12");
        public static readonly Version TESTMETHOD_CHANGE_SCHEMA_VERSION = new Version("0.0.0.13");
		#region Constants
		internal static readonly string ELEM_CRC = "SerializeID";
		internal static readonly string ELEM_CRC_ORIG = "CRC";
        internal static readonly string ELEM_CRC_ORIG2 = "FiberOffset"; // Last tag used before changing to SerializeID.
        internal static readonly string ELEM_CRC_ORIG3 = "DataSerial"; // Even earlier tag used before changing to FiberOffset.
		internal static readonly string ELEM_REPORT = "Report";
		internal static readonly string ELEM_CUSTOMER = "Customer";
		internal static readonly string ELEM_CONTRACTOR = "Contractor";
		internal static readonly string ELEM_NAME = "Name";
		internal static readonly string ELEM_CONTACT = "Contact";
		internal static readonly string ELEM_MODEL = "Model";
		internal static readonly string ELEM_MODELS = "Models";
        internal static readonly string ELEM_INSTRUMENT = "Instrument";
        internal static readonly string ELEM_INSTRUMENTS = "Instruments";
		internal static readonly string ELEM_RECORDS = "Records";
		internal static readonly string ELEM_RECORD = "Record";
		internal static readonly string ELEM_POWERDATA = "PowerData";
		internal static readonly string ELEM_ORLDATA = "OrlData";
		internal static readonly string ELEM_LENGTHDATA = "LengthData";
		internal static readonly string ELEM_FIBER = "Fiber";
		internal static readonly string ELEM_JOB = "Job";
		internal static readonly string ELEM_ROUTE = "Route";

		internal static readonly string ELEM_CABLE = "Cable";
		internal static readonly string ELEM_ADDRESS = "Address";
		internal static readonly string ELEM_COMMENT = "Comment";
		internal static readonly string ELEM_OPERATOR1 = "Operator";
		internal static readonly string ELEM_OPERATOR2 = "Operator2";
		internal static readonly string ELEM_MANDREL = "MandrelData";
		internal static readonly string ELEM_RULE_INFO = "RuleInfo";
		internal static readonly string ELEM_RULES = "Rules";
		internal static readonly string ELEM_RULE = "Rule";
		internal static readonly string ELEM_LOSS_PER_SPLICE = "LossPerSplice"; 
		internal static readonly string ELEM_LOSS_PER_CONNECTOR = "LossPerConnector"; 
		internal static readonly string ELEM_MAX_LENGTH = "MaxLength"; 
		internal static readonly string ELEM_POWER_UNITS = "PowerUnits"; 
		internal static readonly string ELEM_LOSS_THRESHOLD = "LossThreshold"; 
		internal static readonly string ELEM_TEST_METHOD = "TestMethod";
		internal static readonly string ELEM_CORD = "Cord"; 
		internal static readonly string ELEM_MARGINAL = "Marginal";
		internal static readonly string ELEM_WAVE = "WL";
		internal static readonly string ELEM_FIBER_TYPE_ACTUAL = "FiberTypeActual"; //"Actual Fiber Type of Data"
		internal static readonly string ELEM_APP_VERSION = "AppVersion";
        internal static readonly string ELEM_FIRMWARE_VERSION_TAG = "FirmwareVersion";
        internal static readonly string ELEM_HARDWARE_VERSION_TAG = "HardwareVersion";
		internal static readonly string ELEM_SERIAL_NUMBER_TAG = "SerialNumber";
		internal static readonly string ELEM_MODEL_TAG = "Model";
        internal static readonly string ELEM_MODEL_CALDATE = "CalDate";
		internal static readonly string ELEM_INSTRUMENT_INFO = "InstrumentInfo";
        internal static readonly string ELEM_VERSION_INFO = "VersionInfo";

		internal static readonly string ATTR_NAME = "Name";
		internal static readonly string ATTR_DESCRIPTION = "Description";
		internal static readonly string ATTR_TIME = "TimeStamp";
		internal static readonly string ATTR_WAVELENGTH = "WL";
		internal static readonly string ATTR_WAVELENGTH_UNITS = "WLUnits";
		internal static readonly string ATTR_FIBERNUMBER = "FiberNumber";
		internal static readonly string ATTR_REFERENCE = "Reference";
		internal static readonly string ATTR_UNKNOWNREFERENCE = "UnknownReference";
		internal static readonly string ATTR_REFTIME = "RefTimeStamp";
		internal static readonly string ATTR_CABLEID = "CableID";
		internal static readonly string ATTR_THRESHOLD_STATE = "ThresholdState";
		internal static readonly string ATTR_THRESHOLD_DIFF_MIN = "ThresholdDiffMin";
        internal static readonly string ATTR_THRESHOLD_DIFF_MAX = "ThresholdDiffMax";
		internal static readonly string ATTR_TEST_IN_DIRECTION = "TestInDirection";
		internal static readonly string ATTR_MODE = "Mode"; // "LSPM" or "OPM"
		internal static readonly string ATTR_LOC = "Loc";
		internal static readonly string ATTR_END1 = "End1";
		internal static readonly string ATTR_END2 = "End2";
		internal static readonly string ATTR_DIRECTION = "Direction";
		internal static readonly string ATTR_COUNT = "Count";
		internal static readonly string ATTR_VALUE = "Value";
		internal static readonly string ATTR_ORIGVALUE = "OrigValue";
		internal static readonly string ATTR_UNITS = "Units";
		internal static readonly string ATTR_SIZE = "Size";
		internal static readonly string ATTR_RULE_RESULT = "RuleResult";
		internal static readonly string ATTR_MAX = "Max";
		internal static readonly string ATTR_MIN = "Min";
        internal static readonly string ATTR_TYPE = "Type";
        internal static readonly string ATTR_FIBER_TYPE = "FiberType";
        internal static readonly string ATTR_FIBER_TYPE_OLD = "GeneralFiberType";
        internal static readonly string ATTR_TESTPORT_TYPE = "TestPort";
        internal static readonly string ATTR_STD_TYPE = "StdType";
        internal static readonly string ATTR_RULE_CAT_TYPE = "CatType";
        internal static readonly string ATTR_SPEC_FIBERTYPE = "FTA";
        internal static readonly string ATTR_RULE_USE_TYPE = "UseType";
        internal static readonly string ATTR_RULE_REV = "Rev";
        internal static readonly string ATTR_LOSS_THRESH_TYPE = "LossThreshType";
		internal static readonly string ATTR_LENGTH_THRESH_TYPE = "LengthThreshType";
        internal static readonly string ATTR_RULE_EDITABLE = "Editable";
        internal static readonly string ATTR_VERSION_INFO = "Version";
        internal static readonly string ATTR_FIBER_TYPE_ACTUAL = "FiberTypeActual";
        internal static readonly string ATTR_RULE_TYPE = "RuleType";
        internal static readonly string ATTR_STANDARDS_TYPE = "StandardsType";
        internal static readonly string ATTR_LOSS_TYPE = "LossType";
        internal static readonly string ATTR_CORD_TYPE = "CordType";
        internal static readonly string ATTR_FIBER_CONNECTOR_TYPE_ONE = "FiberConnectorTypeOne";
        internal static readonly string ATTR_FIBER_CONNECTOR_TYPE_TWO = "FiberConnectorTypeTwo";
		internal static readonly string ATTR_TEST_METHOD_TYPE = "TestMethodType";
		internal static readonly string ATTR_TEST_JUMPER_TYPE = "JumperType";
		internal static readonly string ATTR_GIR_VALUE = "GIRValue";
		internal static readonly string ATTR_KEY = "Key";
		internal static readonly string ATTR_MODEL_KEY = "ModelKey";
        internal static readonly string ATTR_INSTRUMENT_TYPE = "InstrumentType";
		internal static readonly string ATTR_VERSION_TYPE = "VersionType";
		internal static readonly string ATTR_VERSION = "Version";

		internal static readonly string ATTR_MAIN_OR_REMOTE = "MainOrRemote";
		internal static readonly string ATTR_CREATED_OR_MODIFIED = "CreatedOrModified";
		internal static readonly string ATTR_LOCATED_AT = "LocatedAt";
		
		// new for serialization of Job data
		internal static readonly string LOCATION_TAG = "Location";
		internal static readonly string CREATED_BY_TAG = "CreatedBy";
		internal static readonly string LAST_CHANGED_BY_TAG = "LastChangedBy";
		internal static readonly string MANUFACTURER_TAG = "Manufacturer";
		internal static readonly string CODE_VERSION_TAG = "CodeVersion";
		internal static readonly string CABLE_NUMBER_TAG = "CableNumber";
		internal static readonly string MEASUREMENT_TYPE_TAG = "MeasurementType";
		internal static readonly string TEST_LOCATION_TAG = "TestLocation";
		internal static readonly string LOSS_TAG = "Loss";
		internal static readonly string VERSION = "Version";
		internal static readonly string NUMBER_OF_SPLICES = "NumberOfSplices";
		internal static readonly string NUMBER_OF_CONNECTIONS = "NumberOfConnections";
		internal static readonly string MAXIMUM_SPLICES = "MaximumSplices";
		internal static readonly string MAXIMUM_CONNECTIONS = "MaximumConnections";

        // Tags for units.
        internal static readonly string NM_TAG = "nm";
        internal static readonly string DBM_TAG = "dBm";
        internal static readonly string DB_TAG = "dB";
        internal static readonly string METERS_TAG = "m";
        /// <summary>
        /// FormatPower writes this for an over-range reading, and GetPower reads it back as the
        /// high reading because "HIGH" starts with HI_TAG; LOW_TAG round-trips the same way through
        /// LO_TAG.
        /// </summary>
        internal static readonly string HIGH_TAG = "High";
        internal static readonly string LOW_TAG = "Low";

        // Tags used in legacy files.  Being used now for log files.
        internal static readonly string HI_TAG = "HI";
        internal static readonly string LO_TAG = "LO";
		
		#endregion

        #region Public methods
        /// <summary>
        /// Checks the high and low sentinels before validity, so a sentinel is always written as
        /// its tag whatever IsValidReading says of it. Any other invalid reading gives an empty
        /// string. Valid values get two decimals in invariant culture, so -3.5 is written as
        /// "-3.50" with a dot on every machine locale.
        /// </summary>
        internal static string FormatPower(double value)
        {
            if (MeasurementBase.IsHigh(value))
                return HIGH_TAG;
            if (MeasurementBase.IsLow(value))
                return LOW_TAG;
            if (MeasurementBase.IsValidReading(value))
                return value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            return string.Empty;
        }

        /// <summary>
        /// Only the upper-cased prefix is matched, so "High", "HI" and "hi" all give HIGH_READING
        /// and "Low" or "LO" give LOW_READING. This reads both FormatPower output and legacy HI/LO
        /// text. Anything else must be an invariant-culture number such as "-3.50"; empty or
        /// non-numeric text makes double.Parse throw FormatException to the caller.
        /// </summary>
        internal static double GetPower(string value)
        {
            if (value.ToUpperInvariant().StartsWith(HI_TAG, StringComparison.Ordinal))
                return MeasurementBase.HIGH_READING;
            if (value.ToUpperInvariant().StartsWith(LO_TAG, StringComparison.Ordinal))
                return MeasurementBase.LOW_READING;
            return double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses a fixed invariant pattern with a 24-hour clock and zero-padded fields, so the text
        /// does not depend on the machine's locale and sorts in time order as plain text.
        /// </summary>
        internal static string FormatDateTime(System.DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Get all tested fiber numbers from the FBX file, even if it is in a different direction
        /// then what is currently set in Settings.
        /// </summary>
        /// <param name="filename">FBX filename with current path.</param>
        /// <returns></returns>
        public static List<int> GetFibers(string filename, out bool bATD)
        {
            // Passes true, so this form always returns every fiber in the file whatever cable its
            // path names.
            return GetFibers(filename, true, out bATD);
        }

		/// <summary>
		/// Get all tested fiber numbers from the FBX file, even if it is in a different direction
		/// then what is currently set in Settings.
		/// </summary>
		/// <param name="filename">FBX filename with current path.</param>
        /// <param name="populateWithAllFibers">Return all fibers or only fibers for the 
        /// cable as location in the file.</param>
		/// <returns></returns>
		public static List<int> GetFibers(string filename, bool populateWithAllFibers, out bool bATD)
		{
            Jalvinor.CF.TestData.JobClass newJob = null;

            List<int> fibers = GetFibers(filename, populateWithAllFibers, out newJob);

            // False when no job was produced, which happens for a missing or empty file or when
            // opening the job threw. True only when a job exists and is marked as certification
            // data.
            bATD = newJob != null && newJob.IsCertificationData;

            return fibers;
		}
        
        /// <summary>
        /// Get all tested fiber numbers from the FBX file, even if it is in a different direction
        /// then what is currently set in Settings.
        /// </summary>
        /// <param name="filename">FBX filename with current path.</param>
        /// <param name="populateWithAllFibers">Return all fibers or only fibers for the 
        /// cable as location in the file.</param>
        /// <param name="newJob">Job created from file conversion.  Users of this project are 
        /// responsible for disposing newJob.</param>
        /// <returns></returns>
        public static List<int> GetFibers(string filename, bool populateWithAllFibers, out Jalvinor.CF.TestData.JobClass newJob)
        {
            // Cleared first, so every early return leaves the caller with null.
            newJob = null;
            List<int> fibers = new List<int>();
            FileInfo info = new FileInfo(filename);
            // A missing or zero-length file gives an empty list without any attempt to open it.
            if (!info.Exists)
                return fibers;
            if (info.Length <= 0)
                return fibers;

            // Look for cable in Settings.
            string route1 = null, route2 = null;
            // Route and cable names come from the folder path, not from the file contents, and are
            // used only when populateWithAllFibers is false.
            string route = LocationSettings.GetRouteFromPath(filename, ref route1, ref route2);
            string cable = LocationSettings.GetCableFromPath(filename);
            FileStream file = null;
            try
            {
                // First, see if it is a java converted file.  Is there a better way to tell?;
                Jalvinor.CF.TestData.JobClass job = General.OpenFile(filename);
                // The job is handed to the caller before JobFound is checked, so the caller gets
                // it even when the XML scan below supplies the fibers.
                newJob = job;
                // When a job is found the method always returns from inside this block. The XML
                // scan below runs only when JobFound is false or OpenFile threw.
                if (job.JobFound)
                {
                    if (!populateWithAllFibers)
                    {
                        // Picks the single cable that matches the path's route and cable. If none
                        // matches, the empty list is returned and the XML scan is not tried.
                        Cable jobCable = job.Routes.GetCable(route, cable);
                        if (jobCable != null)
                        {
                            FiberList cableFibers = jobCable.Fibers;
                            int countValidFibers = cableFibers.Count;
                            for (int j = 0; j < countValidFibers; j++)
                                fibers.Add(cableFibers[j].FiberNumber);
                        }
                    }
                    else
                    {
                        // First, count tested fibers.
                        for (int currentRoute = 0; currentRoute < job.Routes.Count; currentRoute++)
                        {
                            // Walks routes, then cables, then fibers in stored order and keeps
                            // duplicates, so two cables that each hold fibers 1 and 2 give [1, 2,
                            // 1, 2].
                            for (int currentCable = 0; currentCable < job.Routes[currentRoute].Cables.Count; currentCable++)
                            {
                                for (int currentFiber = 0; currentFiber < job.Routes[currentRoute].Cables[currentCable].Fibers.Count; currentFiber++)
                                {
                                    fibers.Add(job.Routes[currentRoute].Cables[currentCable].Fibers[currentFiber].FiberNumber);
                                }
                            }
                        }
                    }
                    return fibers;
                }
            }
            catch (Exception ex)
            {
                // A failure while opening or walking the job is logged and swallowed. Control then
                // goes on to the XML scan, which appends to any fibers already added.
                ExceptionLogger.AddToDefLog(ex);
            }
            finally
            {
                if(file != null)
                    file.Close();
            }

            try
            {
                XmlDocument inputStream = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities that the file
                // references.
                inputStream.XmlResolver = null;
                // Read-only access with FileShare.ReadWrite lets the file be scanned while another
                // process has it open for writing.
                file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                inputStream.Load(file);
                // Finds Record elements at any depth, in document order.
                XmlNodeList nodes = inputStream.GetElementsByTagName("Record");
                foreach (XmlNode node in nodes)
                {
                    // The first attribute's name chooses the source. A record whose first
                    // attribute is Loc gives that value, e.g. Loc="7" adds 7, and every other
                    // record is read through FiberNumber.
                    if (node.Attributes[0].Name == "Loc")
                    {
                        string fiberNum = node.Attributes.GetNamedItem("Loc").InnerText;
                        // Convert.ToInt32 throws FormatException on non-numeric text. The catch
                        // below then ends the scan and keeps the fibers already read.
                        fibers.Add(Convert.ToInt32(fiberNum, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        string fiberNum = node.Attributes.GetNamedItem("FiberNumber").InnerText;
                        fibers.Add(Convert.ToInt32(fiberNum, CultureInfo.InvariantCulture));
                    }
                }
            }
            catch (Exception ex)
            {
                // Load and parse failures are logged, not thrown, and the caller gets whatever was
                // collected.
                ExceptionLogger.AddToDefLog(ex);
            }
            finally 
            {
                // Closes the stream opened for the XML scan whether or not loading succeeded.
                if(file != null)
                    file.Close();
            }
			return fibers;
		}

		/// <summary>
		/// Returns true when the file parses as XML and holds at least one Record element anywhere,
		/// and false for a missing file. The reader is always closed, but an XML load error is not
		/// caught here and reaches the caller.
		/// </summary>
		public static bool IsOldFbxFileFormat(string filename)
		{
			if (!File.Exists(filename))
				return false;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			StreamReader reader = new StreamReader(filename);
			XmlNodeList nodeList;
			try
			{
				doc.Load(reader);
				nodeList = doc.GetElementsByTagName("Record");
			}
			finally
			{
				reader.Close();
			}
			// A well-formed file with no Record element gives false.
			bool bRet = (nodeList != null) && (nodeList.Count > 0);
			return bRet;
		}

        #endregion
	}
}
