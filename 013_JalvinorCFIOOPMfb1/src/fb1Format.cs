using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.CF.AutoTest.Logic;
using Jalvinor.CF.IO.OPM.Fbx;

namespace Jalvinor.CF.IO.OPM.fb1
{
	/// <summary>
	/// Holds no state or behaviour; reading is done by fb1JobFormatProvider and T410Item, and
	/// writing by fb1Writer through its FbxWriter base.
	/// </summary>
	public class fb1Format
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="fb1Format"/> class.
		/// </summary>
		public fb1Format()
        {
				
        }

		#endregion
	}

	/// <summary>
	/// Implements the fb1 format writer
	/// </summary>
    public class fb1Writer : FbxWriter
    {
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="fb1Writer"/> class.
		/// </summary>
		/// <param name="w">The w.</param>
		public fb1Writer(TextWriter w) : base(w)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="fb1Writer"/> class.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="encoding">The encoding.</param>
		public fb1Writer(string filename, Encoding encoding) : base(filename, encoding)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="fb1Writer"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="encoding">The encoding.</param>
		public fb1Writer(Stream stream, Encoding encoding) : base(stream, encoding)
        {
        }
		#endregion
	}

	/// <summary>
	/// Implements the fb1 job format provider interface
	/// </summary>
    public class fb1JobFormatProvider : FbxJobFormatProvider
    {
        #region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="fb1JobFormatProvider"/> class.
		/// </summary>
        public fb1JobFormatProvider()
        {
        }

		#endregion

		#region Fields

		/// <summary>
		/// Alias table from rule strings found in the file to keys of
		/// ATStandards.SupportedStandards; it stays empty unless LoadRuleMap is called, and GetRule
		/// consults it only after a direct match fails.
		/// </summary>
		private Dictionary<string, string> lsRuleMap = new Dictionary<string, string>();

		#endregion

		#region Private Methods

		/// <summary>
		/// Gets the rule.
		/// </summary>
		/// <param name="sRule">The s rule.</param>
		/// <returns>The rule for the test</returns>
		private Rule GetRule(string sRule)
        {
			// Direct match first: the text may equal either the Description or the Name of a
			// supported standard, and the first standard in dictionary order that matches wins.
			foreach (string ruleKey in ATStandards.SupportedStandards.Keys)
			{
				if (ATStandards.SupportedStandards[ruleKey].Description == sRule
					|| ATStandards.SupportedStandards[ruleKey].Name == sRule)
				{
					return ATStandards.SupportedStandards[ruleKey];
				}
			}
			// Fallback through the alias map; the alias is used only when its target key really
			// exists in SupportedStandards, otherwise null is returned and Load records no rule
			// for that record.
			if (lsRuleMap.ContainsKey(sRule) && ATStandards.SupportedStandards.ContainsKey(lsRuleMap[sRule]))
			{
				return ATStandards.SupportedStandards[lsRuleMap[sRule]];
			}
            return null;
        }

		/// <summary>
		/// Loads the rule map.
		/// </summary>
		/// <param name="sPath">The s path.</param>
		public void LoadRuleMap(string sPath)
		{
			// A missing file is ignored silently, leaving the map as it was.
			if (File.Exists(sPath))
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// With no resolver, external DTDs and entities referenced by the document are not
				// fetched while loading.
				doc.XmlResolver = null;
				doc.Load(sPath);
				foreach (System.Xml.XmlNode node in doc.GetElementsByTagName("Map"))
				{
					// A Map element without a Key or MappedTo attribute makes the indexer return
					// null and the Value access throw.
					string key = node.Attributes["Key"].Value;
					string mappedTo = node.Attributes["MappedTo"].Value;
					// Dictionary.Add throws on a duplicate key, so the same key twice in one file,
					// or loading a file a second time, raises ArgumentException.
					lsRuleMap.Add(key, mappedTo);
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Loads the specified input stream.
		/// </summary>
		/// <param name="inputStream">The input stream.</param>
		/// <param name="job">The job to be populated.</param>
		public override void Load(Stream inputStream, JobClass job, bool ignoreWarnings)
        {
			// The whole stream is read into memory and then walked again line by line, so iLine
			// counts every physical line, including blank ones.
			StreamReader sr = new StreamReader(inputStream);
			String read = sr.ReadToEnd();
			StringReader reader = new StringReader(read);
            string sLine = string.Empty;
            int iLine = 0;
			int lWavelength = 850;
			int dataWavelength = 1300;
			VersionInfo fiberVersion = null;
			VersionInfo cableVersion = null;
			FiberTypes fiberType = FiberTypes.Multimode;
			while ((sLine = reader.ReadLine()) != null)
			{
				// Lines are trimmed first, so the column positions T410Item uses are measured from
				// the first non-blank character of the line.
				sLine = sLine.Trim();
                // Header lines are picked out by absolute line index; indexes 4 and 6 to 9 are
                // read but not used.
                switch (iLine)
                {
                    case 0://Customer Name
                        job.Customer.CompanyName = sLine;
                        break;
                    case 1: // Customer Address
                        job.Customer.Address = sLine;
                        break;
                    case 2://Customer Address 2
                        if (sLine.Length > 0)
						{
							job.Customer.Address += ", " + sLine;
						}
                        break;
                    case 3://Customer Address 3
						if (sLine.Length > 0)
						{
							job.Customer.Address += ", " + sLine;
						}
                        break;
                    case 5://Operator
                        job.Contractor.Operator1 = sLine;
                        break;
                    case 10://Comments
						job.Comment = sLine;
						// Split always returns at least one element, so sTokens[0] exists even for
						// an empty comment line.
						string[] sTokens = sLine.Split(",".ToCharArray());
						// A comment such as "T420, V2.1" selects single-mode settings, and its
						// second token gives version "2.1" (the leading V removed) for both
						// version entries.
						if (sTokens[0].StartsWith("T420"))
						{
							lWavelength = 1310;
							dataWavelength = 1550;
							fiberType = FiberTypes.Singlemode;
						}
						if (sTokens.Length > 1 && sTokens[1].Trim().StartsWith("V"))
						{
							fiberVersion = new VersionInfo(sTokens[1].Trim().Substring(1), VersionTypes.InstrumentFirmware);
							cableVersion = new VersionInfo(sTokens[1].Trim().Substring(1), VersionTypes.InstrumentOther);
						}
                        break;
					case 11:
						job.Name = sLine;
						break;
                }
                // Data records begin at index 12; blank lines are skipped but still advance iLine.
                if(iLine > 11 && sLine.Length > 0)
                {
					// The constructor parses the date and numeric columns and throws on malformed
					// text, which ends the whole Load.
					T410Item item = new T410Item(sLine);
					//Find the route (item end1/end2)
					string key = item.End1 + "_" + item.End2;
					if (!job.Routes.ContainsKey(key))
					{
						job.Routes.Add(new Route(key));
					}
					Route route = job.Routes[key];
					// Every route gets exactly one cable named "Cable", and all fibers from its
					// records are appended to it.
					if (route.Cables.Count == 0)
					{
						route.Cables.Add(new Cable("Cable"));
					}
					Cable cable = route.Cables[0];
					Fiber fiber = new Fiber(item.FiberNumber_1);
					fiber.FiberType = fiberType;
					// Cleared so the fiber carries only the measurements built from this record.
					fiber.Measurements.Clear();
					// Length is stored against the first wavelength only.
					LengthMeasurement lMeasurement = new LengthMeasurement(lWavelength, item.Length);
					fiber.Measurements.Add(lMeasurement);
					fiber.LengthMeasurement = lMeasurement;
					// First fiber: the RM_1 losses at both wavelengths are A_to_B; when the record
					// is two-way, the MR_1 losses are added as B_to_A.
					PowerMeasurement measurement = new PowerMeasurement(lWavelength, item.LossWave1_RM_1, item.Reference);
					measurement.Direction = TestDirections.AToZ;
					measurement.TimeStamp = item.TimeStamp;
					fiber.Measurements.Add(measurement);
					measurement = new PowerMeasurement(dataWavelength, item.LossWave2_RM_1, item.Reference);
					measurement.Direction = TestDirections.AToZ;
					measurement.TimeStamp = item.TimeStamp;
					fiber.Measurements.Add(measurement);
					if (item.TwoDirection)
					{
						measurement = new PowerMeasurement(lWavelength, item.LossWave1_MR_1, item.Reference);
						measurement.Direction = TestDirections.ZToA;
						measurement.TimeStamp = item.TimeStamp;
						fiber.Measurements.Add(measurement);
						measurement = new PowerMeasurement(dataWavelength, item.LossWave2_MR_1, item.Reference);
						measurement.Direction = TestDirections.ZToA;
						measurement.TimeStamp = item.TimeStamp;
						fiber.Measurements.Add(measurement);
					}
					Rule rule = GetRule(item.Rule);
					if (rule != null)
					{
						// Each rule is added to the job once per key, however many records name
						// it.
						if (!job.Rules.ContainsKey(rule.Key))
						{
							job.Rules.Add(rule);
						}
						RuleInfo info = new RuleInfo(rule);
						// Only the exact strings "PASS" and "FAIL" set a result; any other text
						// leaves RuleInfo's default result.
						switch (item.PassFail)
						{
							case "PASS":
								info.RuleResult = ThresholdStates.Pass;
								break;
							case "FAIL":
								info.RuleResult = ThresholdStates.Fail;
								break;
						}
						// The cable keeps one entry per key, so the result from the earliest
						// record for that rule stays and later results are dropped.
						if (!cable.Rules.ContainsKey(info.Key))
						{
							cable.Rules.Add(info);
						}
					}

					fiber.NumberOfConnections = item.Connections;
					fiber.NumberOfSplices = item.Splices;
					cable.Fibers.Add(fiber);
					// Second fiber mirrors the first: MR_2 losses at both wavelengths are B_to_A,
					// and when two-way the RM_2 losses are added as A_to_B.
					fiber = new Fiber(item.FiberNumber_2);
					fiber.FiberType = fiberType;
					fiber.Measurements.Clear();
					lMeasurement = new LengthMeasurement(lWavelength, item.Length);
					fiber.Measurements.Add(lMeasurement);
					fiber.LengthMeasurement = lMeasurement;
					measurement = new PowerMeasurement(lWavelength, item.LossWave1_MR_2, item.Reference);
					measurement.Direction = TestDirections.ZToA;
					measurement.TimeStamp = item.TimeStamp;
					fiber.Measurements.Add(measurement);
					measurement = new PowerMeasurement(dataWavelength, item.LossWave2_MR_2, item.Reference);
					measurement.Direction = TestDirections.ZToA;
					measurement.TimeStamp = item.TimeStamp;
					fiber.Measurements.Add(measurement);
					if (item.TwoDirection)
					{
						measurement = new PowerMeasurement(lWavelength, item.LossWave1_RM_2, item.Reference);
						measurement.Direction = TestDirections.AToZ;
						measurement.TimeStamp = item.TimeStamp;
						fiber.Measurements.Add(measurement);
						measurement = new PowerMeasurement(dataWavelength, item.LossWave2_RM_2, item.Reference);
						measurement.Direction = TestDirections.AToZ;
						measurement.TimeStamp = item.TimeStamp;
						fiber.Measurements.Add(measurement);
					}
					if (rule != null)
					{
						RuleInfo info1 = new RuleInfo(rule);
						switch (item.PassFail)
						{
							case "PASS":
								info1.RuleResult = ThresholdStates.Pass;
								break;
							case "FAIL":
								info1.RuleResult = ThresholdStates.Fail;
								break;
						}
					}
					// Both fibers of a record take the same connection and splice counts and the
					// same length.
					fiber.NumberOfConnections = item.Connections;
					fiber.NumberOfSplices = item.Splices;
					cable.Fibers.Add(fiber);
                }
                iLine++;
            }

		    // The model name follows the fiber type, so only a "T420" comment gives the T420
		    // model.
		    job.Models.Add(fiberType == FiberTypes.Multimode
			              	? new CModelInfo("T410", "", DateTime.Now)
			              	: new CModelInfo("T420", "", DateTime.Now));
		    if(fiberVersion != null)
            {
				// Versions are added to Models[0], which is the model just added only when the job
				// had no models before Load.
				job.Models[0].Versions.Add(fiberVersion.Key, fiberVersion);
            }
			if (cableVersion != null)
			{
				job.Models[0].Versions.Add(cableVersion.Key, cableVersion);
			}
            // Set after all records are read, so these flags are not reached when a record throws.
            job.IsCertificationData = true;
            job.JobFound = true;
        }
        public override string[] ValidTypeKeys()
        {
            // Both the dotted and undotted extension are listed so either form of a type key
            // matches.
            return new string[] {".fb1", "fb1"};
        }
		#endregion
    }

	/// <summary>
	/// Contains a line from a T410 file
	/// </summary>
	public class T410Item
    {
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="T410Item"/> class.
		/// </summary>
		/// <param name="sData">The s data.</param>
		public T410Item(string sData)
        {
            // Must be assigned first because every GetString call below slices this line.
            sLine = sData;

            GetEnd(1);
            GetEnd(2);

            // Each field runs from its own column up to the next column constant, e.g. pass/fail
            // is columns 27 to 31 and the rule text columns 32 to 48.
            PassFail = GetString(PASS_FAIL_LOC,RULE_LOC);
			Rule = GetString(RULE_LOC, DATE_LOC);
			// DateTime.Parse uses the invariant culture and throws FormatException when the field
			// is empty or unreadable.
			TimeStamp = DateTime.Parse(GetString(DATE_LOC, LossWave1_R_M_1_LOC), System.Globalization.CultureInfo.InvariantCulture);

            LossWave1_RM_1 = GetDouble(LossWave1_R_M_1_LOC, LossWave2_R_M_1_LOC);
            LossWave2_RM_1 = GetDouble(LossWave2_R_M_1_LOC, LossWave1_M_R_2_LOC);
            LossWave1_MR_2 = GetDouble(LossWave1_M_R_2_LOC, LossWave2_M_R_2_LOC);
            LossWave2_MR_2 = GetDouble(LossWave2_M_R_2_LOC, LENGTH_LOC);
            Length = GetDouble(LENGTH_LOC, IND_REF_LOC);
            Reference = GetDouble(IND_REF_LOC, CONNECT_LOC);
            Connections = GetInt(CONNECT_LOC, SPLICE_LOC);
            Splices = GetInt(SPLICE_LOC, REM_UNK);
            REM = GetString(REM_UNK, ONE_TWO_WAY_LOC);
            // The way field counts as two-way only when it reads 2; an empty field parses as 0, so
            // it is one-way.
            TwoDirection = GetInt(ONE_TWO_WAY_LOC, LossWave1_M_R_1_LOC) == 2;
            LossWave1_MR_1 = GetDouble(LossWave1_M_R_1_LOC, LossWave2_M_R_1_LOC);
            LossWave2_MR_1 = GetDouble(LossWave2_M_R_1_LOC, LossWave1_R_M_2_LOC);
            LossWave1_RM_2 = GetDouble(LossWave1_R_M_2_LOC, LossWave2_R_M_2_LOC);
            // int.MaxValue as the end makes the last field run to the end of the line; on a
            // 120-character line its start column 131 is past the end, so it reads as 0.
            LossWave2_RM_2 = GetDouble(LossWave2_R_M_2_LOC, int.MaxValue);
        }

		#endregion

		#region Constants

		/// <summary>
		/// 1-based start columns of the fixed-width fields in a data line; each field ends just
		/// before the next position that the constructor pairs it with.
		/// </summary>
		private const int SIDE1_LOC = 1;
		private const int SIDE2_LOC = 14;
		private const int PASS_FAIL_LOC = 27;
		private const int RULE_LOC = 32;
		private const int DATE_LOC = 49;
		private const int LossWave1_R_M_1_LOC = 63;
		private const int LossWave2_R_M_1_LOC = 69;
		private const int LossWave1_M_R_2_LOC = 75;
		private const int LossWave2_M_R_2_LOC = 81;
		private const int LENGTH_LOC = 87;
		private const int IND_REF_LOC = 93;
		private const int CONNECT_LOC = 100;
		private const int SPLICE_LOC = 103;
		private const int REM_UNK = 106;
		private const int ONE_TWO_WAY_LOC = 111;
		private const int LossWave1_M_R_1_LOC = 113;
		private const int LossWave2_M_R_1_LOC = 119;
		private const int LossWave1_R_M_2_LOC = 125;
		private const int LossWave2_R_M_2_LOC = 131;

		#endregion

		#region Fields

		private List<int> nPositions = new List<int>(new int[] {SIDE1_LOC, SIDE2_LOC, PASS_FAIL_LOC,
                                                                RULE_LOC, DATE_LOC, LossWave1_R_M_1_LOC,
                                                                LossWave2_R_M_1_LOC, LossWave1_M_R_2_LOC,
                                                                LossWave2_M_R_2_LOC, LENGTH_LOC, IND_REF_LOC, CONNECT_LOC,
                                                                SPLICE_LOC, REM_UNK, ONE_TWO_WAY_LOC, LossWave2_M_R_1_LOC,
                                                                LossWave1_R_M_2_LOC, LossWave2_R_M_2_LOC});
        /// <summary>
        /// Trimmed source line that all column slicing reads from.
        /// </summary>
        private string sLine = string.Empty;
        private string sEnd1 = string.Empty;
        private string sEnd2 = string.Empty;
        private string sPassFail = string.Empty;
        private string sRule = string.Empty;
        private DateTime dtTimeStamp = DateTime.Now;
		private bool bTwoDirection;
		private double dLossWave1_RM_1;
		private double dLossWave2_RM_1;
		private double dLossWave1_MR_1;
		private double dLossWave2_MR_1;
		private double dLossWave1_RM_2;
		private double dLossWave2_RM_2;
		private double dLossWave1_MR_2;
		private double dLossWave2_MR_2;

		private double dLength;
		private double dReference;

		private int nConnections;
		private int nSplices;
		private int nFiberNumber_1;
		private int nFiberNumber_2;

		private string sREM = string.Empty;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the end1.
		/// </summary>
		/// <value>The end1.</value>
		public string End1
        {
            get { return sEnd1; }
            set { sEnd1 = value; }
        }

        /// <summary>
        /// Gets or sets the end2.
        /// </summary>
        /// <value>The end2.</value>
        public string End2
        {
            get { return sEnd2; }
            set { sEnd2 = value; }
        }

        /// <summary>
        /// Gets or sets the pass fail.
        /// </summary>
        /// <value>The pass fail.</value>
        public string PassFail
        {
            get { return sPassFail; }
            set { sPassFail = value; }
        }

        /// <summary>
        /// Gets or sets the rule.
        /// </summary>
        /// <value>The rule.</value>
        public string Rule
        {
            get { return sRule; }
            set { sRule = value; }
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp
        {
            get { return dtTimeStamp; }
            set { dtTimeStamp = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [two direction].
        /// </summary>
        /// <value><c>true</c> if [two direction]; otherwise, <c>false</c>.</value>
        public bool TwoDirection
        {
            get { return bTwoDirection; }
            set { bTwoDirection = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave1_ RM_1.
        /// </summary>
        /// <value>The loss wave1_ RM_1.</value>
        public double LossWave1_RM_1
        {
            get { return dLossWave1_RM_1; }
            set { dLossWave1_RM_1 = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave2_ RM_1.
        /// </summary>
        /// <value>The loss wave2_ RM_1.</value>
        public double LossWave2_RM_1
        {
            get { return dLossWave2_RM_1; }
            set { dLossWave2_RM_1 = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave1_ MR_1.
        /// </summary>
        /// <value>The loss wave1_ MR_1.</value>
        public double LossWave1_MR_1
        {
            get { return dLossWave1_MR_1; }
            set { dLossWave1_MR_1 = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave2_ MR_1.
        /// </summary>
        /// <value>The loss wave2_ MR_1.</value>
        public double LossWave2_MR_1
        {
            get { return dLossWave2_MR_1; }
            set { dLossWave2_MR_1 = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave1_ RM_2.
        /// </summary>
        /// <value>The loss wave1_ RM_2.</value>
        public double LossWave1_RM_2
        {
            get { return dLossWave1_RM_2; }
            set { dLossWave1_RM_2 = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave2_ RM_2.
        /// </summary>
        /// <value>The loss wave2_ RM_2.</value>
        public double LossWave2_RM_2
        {
            get { return dLossWave2_RM_2; }
            set { dLossWave2_RM_2 = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave1_ MR_2.
        /// </summary>
        /// <value>The loss wave1_ MR_2.</value>
        public double LossWave1_MR_2
        {
            get { return dLossWave1_MR_2; }
            set { dLossWave1_MR_2 = value; }
        }

        /// <summary>
        /// Gets or sets the loss wave2_ MR_2.
        /// </summary>
        /// <value>The loss wave2_ MR_2.</value>
        public double LossWave2_MR_2
        {
            get { return dLossWave2_MR_2; }
            set { dLossWave2_MR_2 = value; }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public double Length
        {
            get { return dLength; }
            set { dLength = value; }
        }

        /// <summary>
        /// Gets or sets the reference.
        /// </summary>
        /// <value>The reference.</value>
        public double Reference
        {
            get { return dReference; }
            set { dReference = value; }
        }

        /// <summary>
        /// Gets or sets the connections.
        /// </summary>
        /// <value>The connections.</value>
        public int Connections
        {
            get { return nConnections; }
            set { nConnections = value; }
        }

        /// <summary>
        /// Gets or sets the splices.
        /// </summary>
        /// <value>The splices.</value>
        public int Splices
        {
            get { return nSplices; }
            set { nSplices = value; }
        }

        /// <summary>
        /// Gets or sets the fiber number_1.
        /// </summary>
        /// <value>The fiber number_1.</value>
        public int FiberNumber_1
        {
            get { return nFiberNumber_1; }
            set { nFiberNumber_1 = value; }
        }

        /// <summary>
        /// Gets or sets the fiber number_2.
        /// </summary>
        /// <value>The fiber number_2.</value>
        public int FiberNumber_2
        {
            get { return nFiberNumber_2; }
            set { nFiberNumber_2 = value; }
        }

        /// <summary>
        /// Gets or sets the REM.
        /// </summary>
        /// <value>The REM.</value>
        public string REM
        {
            get { return sREM; }
            set { sREM = value; }
        }

		#endregion

		#region Private Methods

		/// <summary>
		/// Gets the int.
		/// </summary>
		/// <param name="nStart">The n start.</param>
		/// <param name="nEnd">The n end.</param>
		/// <returns></returns>
		private int GetInt(int nStart, int nEnd)
        {
            // An empty field gives 0; non-numeric text makes Convert.ToInt32 throw
            // FormatException.
            int nValue = 0;
            string sTmp = GetString(nStart, nEnd);
            if(sTmp.Length > 0)
            {
                nValue = Convert.ToInt32(sTmp);
            }
            return nValue;
        }

		/// <summary>
		/// Gets the double.
		/// </summary>
		/// <param name="nStart">The n start.</param>
		/// <param name="nEnd">The n end.</param>
		/// <returns></returns>
		private double GetDouble(int nStart, int nEnd)
        {
            double dValue = 0;
            string sTmp = GetString(nStart, nEnd);
            if(sTmp.Length > 0)
            {
				// Invariant culture means '.' is always the decimal separator, whatever the
				// machine's locale.
				dValue = Convert.ToDouble(sTmp, System.Globalization.CultureInfo.InvariantCulture);
            }
            return dValue;
        }
        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="nStart">The n start.</param>
        /// <param name="nEnd">The n end.</param>
        /// <returns></returns>
        private string GetString(int nStart,int nEnd)
        {
            // An end past the line is clamped to Length + 1 so the substring reaches the last
            // character, e.g. on a 100-character line the field starting at 93 with end 100 gives
            // Substring(92, 8).
            if (nEnd > sLine.Length)
            {
				nEnd = sLine.Length + 1;
            }
            // A start column beyond the line length returns an empty string, which GetInt
            // and GetDouble turn into 0.
            if(nStart > sLine.Length)
            {
                return "";
            }
			// Converts the 1-based column start to a 0-based index; the length nEnd - nStart
			// excludes the end column, e.g. (27, 32) takes indexes 26 to 30.
			return sLine.Substring(nStart-1, (nEnd-nStart)).Trim();
        }
        /// <summary>
        /// Gets the END.
        /// </summary>
        /// <param name="nSide">The n side.</param>
        private void GetEnd(int nSide)
        {
            if (nSide == 1)
            {
                string sValue = GetString(SIDE1_LOC, SIDE2_LOC);
                // The last space divides the label from the fiber number, e.g. "PANEL A 12" gives
                // fiber 12.
                int nFiberStart = sValue.LastIndexOf(" ");
                // With no inner space the fiber number stays 0 and the end label stays empty.
                if(nFiberStart > 0)
                {
                    // Convert.ToInt32 throws when the text after the last space is not a whole
                    // number.
                    FiberNumber_1 = Convert.ToInt32(sValue.Substring(nFiberStart).Trim());
                    End1 = sValue.Substring(0, nFiberStart).Trim();
					// The label just parsed is replaced by the fixed name "Loc1", so the route key
					// never depends on the file's label text.
					End1 = "Loc1";
                }
            }
            else
            {
                // Side 2 is read from columns 14 to 26, up to where the pass/fail field begins.
                string sValue = GetString(SIDE2_LOC, PASS_FAIL_LOC);
                int nFiberStart = sValue.LastIndexOf(" ");
                if(nFiberStart > 0)
                {
                    FiberNumber_2 = Convert.ToInt32(sValue.Substring(nFiberStart).Trim());
                    End2 = sValue.Substring(0, nFiberStart).Trim();
					// As for side 1, the parsed label is replaced by the fixed name "Loc2".
					End2 = "Loc2";
                }
            }
        }

		#endregion
    }
}
