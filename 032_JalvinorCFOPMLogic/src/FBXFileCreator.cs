/*
 * Saves a COPMDataReport as an indented UTF-8 XML file, reads one back into a report, and checks a
 * file against an XSD schema kept beside the executing assembly. Save and Open first store the
 * report in moReport, and the private Save* and Fill* helpers then read from or write into that
 * shared field, so they only work inside those two calls. Save writes a Report element holding
 * Customer, Contractor, Instrument and Records sections in that order, with PowerData entries
 * under each Record. Open loads the whole document and fills the report from the first element
 * found for each section name. Customer and Contractor values are stored as child elements, and
 * Instrument and reading values as attributes.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OPM.Logic
{
	public class FBXFileCreator : IOPMFileCreator
	{
        /// <summary>
        /// Only the Extension property reports this suffix. The content written is XML whatever the
        /// suffix is.
        /// </summary>
        private const string EXTENSION = ".atd";

        private const string CUSTOMER_TAG = "Customer";
        private const string CONTRACTOR_TAG = "Contractor";

        private const string NAME_TAG = "Name";
        private const string LOCATION_TAG = "Location";
        private const string COMMENT_TAG = "Comment";
        private const string TIME_TAG = "TimeStamp";
        private const string OPERATOR_TAG = "Operator";
        private const string OPERATOR_TWO_TAG = "OperatorTwo";

        private const string MANUFACTURER_TAG = "Manufacturer";
        private const string MODEL_TAG = "Model";
        private const string CODE_VERSION_TAG = "CodeVersion";
        private const string APP_VERSION_TAG = "AppVersion";
        private const string SERIAL_NUMBER_TAG = "SerialNumber";

        private const string CABLE_ID_TAG = "CableID";
        private const string COUNT_TAG = "Count";
        
        private const string MEASUREMENT_TYPE_TAG = "MeasurementType";
        private const string WAVELENGTH_TAG = "WL";
        private const string WAVELENGTH_UNITS_TAG = "WLUnits";
        private const string VALUE_TAG = "Value";
        private const string UNITS_TAG = "Units";
        private const string DIRECTION_TAG = "Direction";
        private const string TEST_LOCATION_TAG = "TestLocation";
		
		// Attributes that are used in the FBX format to define the start of a data structure
		private const string REPORT_TAG = "Report";
        private const string INSTRUMENT_TAG = "Instrument";
        private const string RECORDS_TAG = "Records";
        private const string RECORD_TAG = "Record";
        private const string LOC_TAG = "Loc";
        private const string POWER_DATA_TAG = "PowerData";

        private const string FIBERNUMBER_TAG = "FiberNumber";
        private const string REFERENCE_TAG = "Reference";
        private const string LOSS_TAG = "Loss";

        /// <summary>
        /// The report being saved or filled. Save and Open set it before calling any helper, and it
        /// keeps pointing at that report after they return.
        /// </summary>
        COPMDataReport moReport;
        /// <summary>
        /// Only holds a reader while Open runs. Open's finally block closes it and sets it back to
        /// null.
        /// </summary>
        XmlTextReader moXmlReader;

		#region Default Constructor
		public FBXFileCreator() : base()
		{
            
		}
		#endregion

		#region Save Method
		/// <summary>
		/// The Customer element is always written. Each child is left out when its string is empty,
		/// so an empty report gives an empty Customer element.
		/// </summary>
		private void SaveCustomerData(XmlTextWriter Writer)
		{
			Writer.WriteStartElement(CUSTOMER_TAG);
          
			if(moReport.Customer.Name.Length >0)
			{
				Writer.WriteStartElement(NAME_TAG);
				Writer.WriteValue(moReport.Customer.Name);
				Writer.WriteEndElement();
			}

			// The Location getter joins the two end locations with "/", so its length is at least
			// 1 and this element is always written. With both ends empty it holds just "/".
			if(moReport.Customer.Location.Length > 0)
			{
				Writer.WriteStartElement(LOCATION_TAG);
				Writer.WriteValue(moReport.Customer.Location);
				Writer.WriteEndElement();
			}

            if (moReport.Customer.Comment.Length > 0)
			{
                Writer.WriteStartElement(COMMENT_TAG);
                Writer.WriteValue(moReport.Customer.Comment);
                Writer.WriteEndElement();
			}
            
			Writer.WriteEndElement();
		}

        /// <summary>
        /// Writes Operator and OperatorTwo as child elements, skipping empty ones.
        /// FillContractorInfo reads back the same two names.
        /// </summary>
        private void SaveContractorData(XmlTextWriter Writer)
		{
			Writer.WriteStartElement(CONTRACTOR_TAG);
          
			if (moReport.Contractor.Operator.Length > 0)
			{
				Writer.WriteStartElement(OPERATOR_TAG);
				Writer.WriteValue(moReport.Contractor.Operator);
				Writer.WriteEndElement();
			}

            if (moReport.Contractor.Operator2.Length > 0)
			{
                Writer.WriteStartElement(OPERATOR_TWO_TAG);
                Writer.WriteValue(moReport.Contractor.Operator2);
                Writer.WriteEndElement();
			}
            
			Writer.WriteEndElement();
		}

        /// <summary>
        /// Instrument details are written as attributes, not as child elements. An attribute is
        /// left out when its value is empty, and FillInstrumentInfo then leaves that report field
        /// unchanged.
        /// </summary>
        private void SaveInstrumentData(XmlTextWriter Writer)
		{
			Writer.WriteStartElement(INSTRUMENT_TAG);

			if(moReport.Instrument.Manufacturer.Length > 0)
				Writer.WriteAttributeString(MANUFACTURER_TAG, moReport.Instrument.Manufacturer);

			if(moReport.Instrument.Model.Length > 0)
				Writer.WriteAttributeString(MODEL_TAG, moReport.Instrument.Model);

			if(moReport.Instrument.AppVersion.Length > 0)
				Writer.WriteAttributeString(APP_VERSION_TAG, moReport.Instrument.AppVersion);

            if (moReport.Instrument.CodeVersion.Length > 0)
                Writer.WriteAttributeString(CODE_VERSION_TAG, moReport.Instrument.CodeVersion);

			if(moReport.Instrument.SerialNumber.Length > 0)
				Writer.WriteAttributeString(SERIAL_NUMBER_TAG, moReport.Instrument.SerialNumber);
			
			Writer.WriteEndElement();
		}

        private void SaveRecordsData(XmlTextWriter Writer)
		{
			Writer.WriteStartElement(RECORDS_TAG);
            // Both attributes must be written before the first Record child, because an XmlWriter
            // refuses attributes once element content has started. Count comes from the live list
            // size, and FillRecordsInfo rejects the file if the number of child nodes does not
            // match it.
            Writer.WriteAttributeString(COUNT_TAG, moReport.Records.Count.ToString());
            if (moReport.Records.CableID.Length > 0)
            { Writer.WriteAttributeString(CABLE_ID_TAG, moReport.Records.CableID); }
			foreach(CRecord record in moReport.Records)
			{
				SaveRecordData(record, Writer);
			}
			Writer.WriteEndElement();
		}

		private void SaveRecordData(CRecord record, XmlTextWriter writer)
		{
            writer.WriteStartElement(RECORD_TAG);
            // FiberNumber is required when reading back: CreateNewRecordFromNode throws when it is
            // absent or not an integer.
            writer.WriteAttributeString(FIBERNUMBER_TAG, record.FiberNumber.ToString());
            

            foreach (CPowerReading reading in record.PowerDataList)
                SavePowerData(reading, writer);

			writer.WriteEndElement();
		}

		private void SavePowerData(CPowerReading reading, XmlTextWriter writer)
		{
			writer.WriteStartElement(POWER_DATA_TAG);

			if(reading.MeasurementType.Length > 0)
				writer.WriteAttributeString(MEASUREMENT_TYPE_TAG, reading.MeasurementType);

            // WL and WLUnits are written together, and only for a valid wavelength. On reading, a
            // WL that does not parse becomes InvalidWavelength again.
            if (reading.Wavelength != Wavelength.InvalidWavelength)
            {
                writer.WriteAttributeString(WAVELENGTH_TAG, reading.Wavelength.ToString());
                writer.WriteAttributeString(WAVELENGTH_UNITS_TAG, reading.WLUnits);
            }

            string sValue = reading.Value;
            try
            {
                // The custom format ".00" rounds to two decimals with no forced leading zero. For
                // example, "12.3456" becomes "12.35" and "0.5" becomes ".50".
                sValue = Double.Parse(reading.Value).ToString(".00");
            }
            catch (Exception e)
            {
                // When parsing fails, sValue still holds the raw text, so the value is written
                // unchanged after the failure is logged.
                ExceptionLogger.AddToDefLog(e, "SavePowerData() - VALUE_TAG = " + reading.Value,true);
            }
            writer.WriteAttributeString(VALUE_TAG, sValue);
				
			writer.WriteAttributeString(UNITS_TAG, reading.Units);
            // The Reference attribute is left out for InvalidReading. Unlike Value, it uses
            // "#0.00", so 0.5 is written as "0.50".
            if (reading.Reference != OPMBase.InvalidReading)
                writer.WriteAttributeString(REFERENCE_TAG, reading.Reference.ToString("#0.00"));
            writer.WriteAttributeString(DIRECTION_TAG, reading.Direction);
            if (reading.TestLocation.Length > 0)
                writer.WriteAttributeString(TEST_LOCATION_TAG, reading.TestLocation);
            // The time is stored as UTC text in the invariant culture. The readers parse it with
            // the same culture and convert it back to local time.
            writer.WriteAttributeString(TIME_TAG, reading.TimeStamp.ToUniversalTime().ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		#endregion

		#region Open Methods
		/// <summary>
		/// Child elements with names not matched here are ignored. A TimeStamp child is also
		/// accepted, although Save puts the report time on the Report element instead.
		/// </summary>
		private void FillCustomerInfo(XmlNode CustomerNode)
		{
			foreach (XmlNode Node in CustomerNode.ChildNodes)
			{
                if (Node.Name == NAME_TAG)
                    moReport.Customer.Name = Node.InnerText;
                else if (Node.Name == LOCATION_TAG)
                    moReport.Customer.Location = Node.InnerText;
                else if (Node.Name == TIME_TAG)
                {
                    try
                    {
                        // DateTime.Parse yields an Unspecified kind, which ToLocalTime treats as
                        // UTC, undoing the ToUniversalTime done when saving. Text that does not
                        // parse is logged and the earlier TimeStamp is kept.
                        moReport.TimeStamp = DateTime.Parse(Node.InnerText, System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
                    }
                    catch (FormatException fe)
                    {
                        ExceptionLogger.AddToDefLog(fe, "FillCustomerInfo() - TIME_TAG = " + Node.InnerText,true);
                    }

                }
                else if (Node.Name == COMMENT_TAG)
                    moReport.Customer.Comment = Node.InnerText;
            }
        }

        /// <summary>
        /// Matches two separate if tests, and ignores any other child names.
        /// </summary>
        private void FillContractorInfo(System.Xml.XmlNode ContractorNode)
        {
            foreach (XmlNode Node in ContractorNode.ChildNodes)
            {
                if (Node.Name == OPERATOR_TAG)
                    moReport.Contractor.Operator = Node.InnerText;
                if (Node.Name == OPERATOR_TWO_TAG)
                    moReport.Contractor.Operator2 = Node.InnerText;

            }
        }
        
        private void FillInstrumentInfo(XmlNode InstrumentNode)
		{
			foreach (XmlAttribute Attribute in InstrumentNode.Attributes)
			{
                if (Attribute.Name == MANUFACTURER_TAG)
                    moReport.Instrument.Manufacturer = Attribute.Value;
                else if (Attribute.Name == MODEL_TAG)
                    moReport.Instrument.Model = Attribute.Value;
                else if (Attribute.Name == CODE_VERSION_TAG)
                    moReport.Instrument.CodeVersion = Attribute.Value;
                else if (Attribute.Name == APP_VERSION_TAG)
                    moReport.Instrument.AppVersion = Attribute.Value;
                else if (Attribute.Name == SERIAL_NUMBER_TAG)
                    moReport.Instrument.SerialNumber = Attribute.Value;
            }
		}

        /// <summary>
        /// Existing records are cleared first, so an Open replaces the records rather than adding
        /// to them.
        /// </summary>
        private void FillRecordsInfo(XmlNode RecordsNode)
		{
            moReport.Records.Clear();
            int count = 0;

            foreach (XmlAttribute Attribute in RecordsNode.Attributes)
			{
                if (Attribute.Name == CABLE_ID_TAG)
                    moReport.Records.CableID = Attribute.Value;
                else if (Attribute.Name == COUNT_TAG)
                    count = int.Parse(Attribute.Value);
			}

            // A Count of 3 with three Record children passes. A Count of 3 with two children
            // throws. A missing Count leaves count at 0, so any children cause a throw, and a
            // Count that is not numeric makes int.Parse throw.
            if (count != RecordsNode.ChildNodes.Count)
                throw new IndexOutOfRangeException("Records attribute count does not match current record count. File may be corrupt");

			for (int i = 0; i < count; i++)
			{
				if(RecordsNode.ChildNodes[i] != null)
					moReport.Records.Add(CreateNewRecordFromNode(RecordsNode.ChildNodes[i]));
			}
        }

		/// <summary>
		/// Every child node becomes a power reading, whatever its element name. The fiber number
		/// must parse as an integer.
		/// </summary>
		private CRecord CreateNewRecordFromNode(XmlNode RecordNode)
		{
            XmlNode fiberTag = RecordNode.Attributes.GetNamedItem(FIBERNUMBER_TAG);
            if (fiberTag == null)
                throw new ArgumentException("File does not contain tag: FiberNumber");

			CRecord Record = new CRecord();

            string number = RecordNode.Attributes.GetNamedItem(FIBERNUMBER_TAG).Value;

            if (number != null)
			{
				Record.FiberNumber = int.Parse(number);
			}
			else
			{
                throw new ArgumentException("File does not contain fiber number.");
			}

			for (int i = 0; i < RecordNode.ChildNodes.Count; i++)
			{
				if(RecordNode.ChildNodes[i] != null)
				{
					Record.PowerDataList.Add(CreateNewReadingFromNode(RecordNode.ChildNodes[i]));
				}
			}
			return Record;
		}

		/// <summary>
		/// Attributes that are not recognised are skipped. Fields whose attribute is missing keep
		/// the values a new CPowerReading starts with.
		/// </summary>
		private CPowerReading CreateNewReadingFromNode(XmlNode powerNode)
		{
            CPowerReading Reading = new CPowerReading();

			foreach (XmlAttribute Attribute in powerNode.Attributes)
			{
                if (Attribute.Name == MEASUREMENT_TYPE_TAG)
                    Reading.MeasurementType = Attribute.Value;
                else if (Attribute.Name == WAVELENGTH_TAG)
                {
                    try
                    {
                        Reading.Wavelength = int.Parse(Attribute.Value);
                    }
                    catch (FormatException e)
                    {
                        ExceptionLogger.AddToDefLog(e, "CreateNewReadingFromNode() - WAVELENGTH_TAG = " + Attribute.Value,true);
                        Reading.Wavelength = Wavelength.InvalidWavelength;
                    }
                }
                else if (Attribute.Name == WAVELENGTH_UNITS_TAG)
                    Reading.WLUnits = Attribute.Value;
                else if (Attribute.Name == VALUE_TAG)
                    Reading.Value = Attribute.Value;
                else if (Attribute.Name == UNITS_TAG)
                    Reading.Units = Attribute.Value;
                else if (Attribute.Name == DIRECTION_TAG)
                    Reading.Direction = Attribute.Value;
                else if (Attribute.Name == TEST_LOCATION_TAG)
                    Reading.TestLocation = Attribute.Value;
                else if (Attribute.Name == TIME_TAG)
                {
                    try
                    {
                        Reading.TimeStamp = DateTime.Parse(Attribute.Value, System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
                    }
                    catch (FormatException fe)
                    {
                        ExceptionLogger.AddToDefLog(fe, "CreateNewReadingFromNode() - TIME_TAG = " + Attribute.Value,true);
                    }
                }
                else if (Attribute.Name == REFERENCE_TAG)
                {
                    try
                    {
                        // Parses in the current culture. A value that does not parse becomes
                        // InvalidReading, the same marker that makes Save leave the attribute out.
                        Reading.Reference = double.Parse(Attribute.Value);
                    }
                    catch (FormatException e)
                    {
                        ExceptionLogger.AddToDefLog(e, "CreateNewReadingFromNode() - REFERENCE_TAG = " + Attribute.Value,true);
                        Reading.Reference = OPMBase.InvalidReading;
                    }
                }

			}
			return Reading;
		}
		#endregion

		/// <summary>
		/// The nested finally blocks keep the writer in order if a helper throws. WriteEndDocument
		/// closes any elements still open, Close always releases the file, and the exception then
		/// reaches the caller.
		/// </summary>
		public void Save(COPMDataReport Report, string FileLocation)
		{
			XmlTextWriter FileWriter = null;
			
			try
			{
				moReport = Report;
				FileWriter = new XmlTextWriter(FileLocation, System.Text.Encoding.UTF8);
				try
				{
					FileWriter.Formatting = Formatting.Indented;
					FileWriter.Indentation = 4;
				
					FileWriter.WriteStartDocument();
					try
					{
						FileWriter.WriteStartElement(REPORT_TAG);
						// The report-level time is an attribute on the root element, so Open reads
						// it from DocumentElement.Attributes.
						FileWriter.WriteAttributeString(TIME_TAG, moReport.TimeStamp.ToUniversalTime().ToString(System.Globalization.CultureInfo.InvariantCulture));

						SaveCustomerData(FileWriter);
						SaveContractorData(FileWriter);
						SaveInstrumentData(FileWriter);
						SaveRecordsData(FileWriter);

						FileWriter.WriteEndElement();
					}
					finally
					{
						FileWriter.WriteEndDocument();
					}
				}
				finally
				{
					FileWriter.Close();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

        /// <summary>
        /// Reads an fbx file into the datareport and creates a new linking file object to it.
        /// </summary>
        /// <param name="dataReport">The report object to fill.</param>
        /// <param name="filename">File to open from.</param>
        public void Open(COPMDataReport dataReport, string filename)
        {
            moReport = dataReport;
            moXmlReader = new XmlTextReader(filename);
            // With no resolver, external resources referenced by the file are not fetched while
            // loading.
            moXmlReader.XmlResolver = null;
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(moXmlReader);
                XmlNodeList reportList = xDoc.GetElementsByTagName(REPORT_TAG);
                // Only the TimeStamp attribute of the root element is used. If its text does not
                // parse, the failure is logged and the report time is left as it was.
                foreach (XmlAttribute attribute in xDoc.DocumentElement.Attributes)
                {
                    if (attribute.Name == TIME_TAG)
                    {
                        try
                        {
                            dataReport.TimeStamp = DateTime.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
                        }
                        catch (FormatException fe)
                        {
                            ExceptionLogger.AddToDefLog(fe, "Open() - TIME_TAG = " + attribute.Value, true);
                        }
                    }
                }

                // Each section is looked up anywhere in the document. When one is absent the
                // indexer gives null and its Fill call throws, leaving the sections before it
                // already filled in.
                XmlNode customerNode = xDoc.GetElementsByTagName(CUSTOMER_TAG)[0];
                XmlNode dataNode = xDoc.GetElementsByTagName(CONTRACTOR_TAG)[0];
                XmlNode instrumentNode = xDoc.GetElementsByTagName(INSTRUMENT_TAG)[0];
                XmlNode recordsNode = xDoc.GetElementsByTagName(RECORDS_TAG)[0];

                FillCustomerInfo(customerNode);
                FillContractorInfo(dataNode);
                FillInstrumentInfo(instrumentNode);
                FillRecordsInfo(recordsNode);
            }
            finally
            {
                // Runs on success and on failure, so the file handle never outlives Open.
                moXmlReader.Close();
                moXmlReader = null;
            }
        }

        /// <summary>
        /// Open has already closed its reader, so there is nothing left to release and this returns
        /// true.
        /// </summary>
        public bool Close()
        {
            return true;
        }

		public bool VerifyData(string FileLocation)
		{
			bool verified = true;

			Assembly assem = Assembly.GetExecutingAssembly();
            AssemblyName assemName = assem.GetName();
			// CodeBase is a URI. The Replace removes the "file:\" prefix that remains after taking
			// its directory, which leaves a plain folder path for DirectoryInfo.
			String path = System.IO.Path.GetDirectoryName(assemName.CodeBase) + "\\";
            path = path.Replace(@"file:\", "");

			DirectoryInfo info = new DirectoryInfo(path);
            System.Xml.XmlDocument xmlDoc = new XmlDocument();
            // The schema must sit in the assembly's folder under this exact file name. If it is
            // missing, reading it throws before the file is checked.
            xmlDoc.Schemas.Add(null, XmlReader.Create(Path.Combine(info.FullName, "FBXSchema.xsd")));
            
            xmlDoc.XmlResolver = null;
            // XML that is not well formed makes Load throw, rather than making this method return
            // false.
            xmlDoc.Load(FileLocation);
			// Every validation event, warning or error, sets the result to false. So true means
			// schema validation reported nothing at all.
			xmlDoc.Validate(delegate(object sender, ValidationEventArgs e)
            {
                verified = false;
            });
			return verified;
		}

        public string Extension
        {
            get
            {
                return EXTENSION;
            }
        }
	}
}
