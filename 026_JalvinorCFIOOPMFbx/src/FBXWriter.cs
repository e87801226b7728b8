/*
 * Serializes a test job into an XML exchange file by extending the .NET XmlTextWriter, walking
 * job, routes, cables, fibers and measurements in nesting order, each method opening its own
 * element and closing it before returning. One shared flag picks the file kind: it defaults to the
 * full certification file, and when cleared the writer drops test methods, cords, actual fiber
 * types, rule results and every measurement except power and return loss. Because attributes must
 * come before any child element, each method writes all its attributes first and only then its
 * nested elements, a CRC element and the closing tag. Model lists and job rules have their own
 * entry points.
 */
namespace Jalvinor.CF.IO.OPM.Fbx
{
	using System;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Globalization;
	using Jalvinor.CF.TestData;
	using Jalvinor.CF.Settings;

	public class FbxWriter : XmlTextWriter
	{
		/// <summary>
		/// True by default. When false, the reduced power-meter output is written instead. Only
		/// read while writing, so it should be set before writing begins.
		/// </summary>
		private bool mCertificationFile = true;

		public FbxWriter(TextWriter w) : base(w) {}
		public FbxWriter(string filename, Encoding encoding) : base(filename, encoding) {}
		public FbxWriter(Stream stream, Encoding encoding) : base(stream, encoding) {}
		public bool CertificationFile
		{
			get{return(mCertificationFile);}
			set{mCertificationFile = value;}
		}

		//This function will write a tag to a element or Attribute
		private void WriteStringHelper(string localname, string value, bool isAttribute)
		{
			// Skips empty names, empty values and the "N/A" placeholder, so optional fields leave
			// no empty tag or attribute behind. Callers that must always emit a value call the
			// base WriteAttributeString directly instead.
			if(localname == string.Empty ||
				value == string.Empty || value == "N/A")
			{
				return;
			}

			if(isAttribute)
			{
				WriteAttributeString(localname, value);
			}
			else
			{
				WriteElementString(localname, value);
			}
		}

		private void WriteElementStringHelper(string localname, string value)
		{
			WriteStringHelper(localname, value, false);
		}

		private void WriteAttributeStringHelper(string localname, string value)
		{
			WriteStringHelper(localname, value, true);
		}

		/// <summary>
		/// The name attribute must come first, because it is only valid before the first child
		/// element (contractor, customer, comment, routes) is opened. The CRC element is written
		/// last, just before the job element closes.
		/// </summary>
		public void WriteJob(JobClass job)
		{
			WriteStartElement(FbxFormat.ELEM_JOB);

			WriteAttributeStringHelper(FbxFormat.ATTR_NAME, job.Name);
			WriteContractor(job.Contractor);
			WriteCustomer(job.Customer);
			// An empty comment is left out. Comment must not be null, since its Length is read.
			if(job.Comment.Length > 0)
			{
				WriteStartElement(FbxFormat.ELEM_COMMENT);
				WriteValue(job.Comment);
				WriteEndElement();
			}
			foreach(Route route in job.Routes)
			{
				WriteRoute(route);
			}
			WriteCRC(job.CRC);
			WriteEndElement();
		}

		public void WriteModelInfos(CModelInfoList modelList)
		{
			// An empty list writes nothing, not even an empty models element.
			if(modelList.Count <= 0)
				return;

			WriteStartElement(FbxFormat.ELEM_MODELS);

			foreach(CModelInfo modelInfo in modelList)
				WriteModelInfo(modelInfo);

			WriteEndElement();
		}

		public void WriteModelInfo(CModelInfo modelInfo)
		{
			WriteStartElement(FbxFormat.ELEM_MODEL);

			WriteAttributeStringHelper(FbxFormat.ATTR_NAME, modelInfo.ModelName);
			WriteAttributeStringHelper(FbxFormat.ATTR_TYPE, modelInfo.ModelType.ToString());
			WriteAttributeStringHelper(FbxFormat.ATTR_KEY, modelInfo.Key);
			WriteElementStringHelper(FbxFormat.ELEM_SERIAL_NUMBER_TAG, modelInfo.SerialNumber);
			if(modelInfo.IsCalDateValid)
				WriteElementStringHelper(FbxFormat.ELEM_MODEL_CALDATE, FbxFormat.FormatDateTime(modelInfo.CalDate));

			// Each version becomes one empty element that carries all of its data as attributes.
			// Its serial number is written as an attribute under the serial-number tag name, and
			// like the other attributes it is left out when empty or "N/A".
			foreach(VersionInfo verInfo in modelInfo.Versions.Values)
			{
				WriteStartElement(FbxFormat.ELEM_VERSION_INFO);
                WriteAttributeStringHelper(FbxFormat.ATTR_INSTRUMENT_TYPE, verInfo.InstrumentType.ToString());
				WriteAttributeStringHelper(FbxFormat.ATTR_VERSION_TYPE, verInfo.VersionType.ToString());
				WriteAttributeStringHelper(FbxFormat.ATTR_VERSION, verInfo.ToString());
				WriteAttributeStringHelper(FbxFormat.ELEM_SERIAL_NUMBER_TAG, verInfo.InstrumentSN);
				WriteEndElement();
			}

			WriteElementStringHelper(FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime(modelInfo.ModifiedTime));
			WriteEndElement();
		}

		public void WriteRules(JobClass job)
		{
			if(job.Rules.Count > 0)
			{
				WriteStartElement(FbxFormat.ELEM_RULES);
				foreach(Rule rule in job.Rules)
				{
					// Passes this writer in, so each rule is written at the current position,
					// inside the open rules element.
					RuleReadWriteHelper.WriteRule(rule, this);
				}
				WriteEndElement();
			}
		}

		public void WriteCustomer(CCustomer customer)
		{
			if(customer.HasData)
			{
				WriteStartElement(FbxFormat.ELEM_CUSTOMER);
				WriteElementStringHelper(FbxFormat.ELEM_NAME, customer.CompanyName);
				WriteElementStringHelper(FbxFormat.ELEM_CONTACT, customer.ContactName);
				WriteElementStringHelper(FbxFormat.ELEM_ADDRESS, customer.Address);
				WriteElementStringHelper(FbxFormat.ELEM_COMMENT, customer.Comment);
				WriteEndElement();
			}
		}

		public void WriteContractor(CContractor contractor)
		{
			if(contractor.HasData)
			{
				WriteStartElement(FbxFormat.ELEM_CONTRACTOR);
				WriteElementStringHelper(FbxFormat.ELEM_NAME, contractor.CompanyName);
				WriteElementStringHelper(FbxFormat.ELEM_ADDRESS, contractor.Address);
				WriteElementStringHelper(FbxFormat.ELEM_OPERATOR1, contractor.Operator1);
				WriteElementStringHelper(FbxFormat.ELEM_OPERATOR2, contractor.Operator2);
				WriteEndElement();
			}
		}

		public void WriteRoute(Route route)
		{
			WriteStartElement(FbxFormat.ELEM_ROUTE);
			// The ends are written directly rather than through the helper, so both attributes
			// always appear, even when empty.
			WriteAttributeString(FbxFormat.ATTR_END1, route.End1);
			WriteAttributeString(FbxFormat.ATTR_END2, route.End2);
			foreach(Cable cable in route.Cables)
			{
				WriteCable(cable);
			}
			WriteEndElement();
		}

		// Write the cable with its fibers.
		public void WriteCable(Cable cable)
		{
			if(cable == null)
				return;
			
			WriteStartElement(FbxFormat.ELEM_CABLE);
			WriteAttributeString(FbxFormat.ATTR_CABLEID, cable.CableID);
			foreach(Fiber fiber in cable.Fibers)
			{
				// A fiber with neither power nor return-loss readings is left out of both kinds of
				// file.
				if(fiber.HasPowerMeasurements || fiber.HasORLMeasurements)
					WriteFiber(fiber);
			}
			
			// Rule results are written after the fibers, so they become the cable's last children.
			if(mCertificationFile)
			{
				foreach(RuleInfo theRule in cable.Rules)
				{
					WriteRuleInfo(theRule);
				}
			}

			WriteEndElement();
		}

		public void WriteTestMethod(TestMethod testMethod)
		{
			if(!mCertificationFile)
				return;
			
			// A test method with an empty name counts as absent, and no element is written for it.
			if(testMethod == null || testMethod.Name == string.Empty)
				return;

			WriteStartElement(FbxFormat.ELEM_TEST_METHOD);
			WriteAttributeStringHelper(FbxFormat.ATTR_TYPE, testMethod.TestMethodType.ToString());
			WriteAttributeStringHelper(FbxFormat.ATTR_TEST_JUMPER_TYPE, testMethod.TestJumperType.ToString());
			WriteCord(testMethod.LaunchCord);
			WriteCord(testMethod.ReceiveCord);
			WriteCord(testMethod.CalibrationCord);
			WriteEndElement();
		}

		/// <summary>
		/// Launch, receive and calibration cords each get one cord element. The cord's length
		/// measurement, if valid, is nested inside it.
		/// </summary>
		public void WriteCord(Cord cord)
		{
			if(mCertificationFile)
			{
				WriteStartElement(FbxFormat.ELEM_CORD);
				WriteAttributeString(FbxFormat.ATTR_CORD_TYPE, cord.Type.ToString());
				WriteAttributeString(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_ONE, cord.FiberConnector1);
				WriteAttributeString(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_TWO, cord.FiberConnector2);
				WriteAttributeString(FbxFormat.ATTR_FIBER_TYPE_ACTUAL, cord.FiberTypeActual.ToString());
				WriteMeasurement(cord.LengthMeasurement);
				WriteEndElement();
			}
		}
		public void WriteCRC(ushort crc)
		{
			WriteStartElement(FbxFormat.ELEM_CRC);
			// The 16-bit value is written as the element's text.
			WriteValue(crc);
			WriteEndElement();
		}

		/// <summary>
		/// Writes fiber. Only write power meas if this file is a power meter file.
		/// Write all meas for certification file.
		/// </summary>
		/// <param name="fiber">Fiber.</param>
		public void WriteFiber(Fiber fiber)
		{
			WriteStartElement(FbxFormat.ELEM_FIBER);
			// Write both certification and power meter.
			WriteAttributeString(FbxFormat.ATTR_FIBERNUMBER, fiber.FiberNumber.ToString());
			WriteAttributeString(FbxFormat.ATTR_FIBER_TYPE, fiber.FiberType.ToString());

			// Operator names are written only when non-empty, and in both kinds of file.
			if(fiber.Operator1.Length > 0)
				WriteAttributeString(FbxFormat.ELEM_OPERATOR1, fiber.Operator1);
			if(fiber.Operator2.Length > 0)
				WriteAttributeString(FbxFormat.ELEM_OPERATOR2, fiber.Operator2);
			
			// All certification attributes must be written here, before the test method and actual
			// fiber type open child elements. An attribute written after a child element makes
			// XmlTextWriter throw. Counts use the invariant culture so they never carry local
			// digit grouping.
			if(mCertificationFile)
			{
				// Attributes
				WriteAttributeString(FbxFormat.NUMBER_OF_CONNECTIONS, fiber.NumberOfConnections.ToString(CultureInfo.InvariantCulture.NumberFormat));
				WriteAttributeString(FbxFormat.NUMBER_OF_SPLICES, fiber.NumberOfSplices.ToString(CultureInfo.InvariantCulture.NumberFormat));
				WriteAttributeString(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_ONE, fiber.FiberConnector1);
				WriteAttributeString(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_TWO, fiber.FiberConnector2);
				WriteAttributeString(FbxFormat.ATTR_TEST_IN_DIRECTION, fiber.TestInDirection.ToString());

				// Test Method
				WriteTestMethod(fiber.TestMethod);

				//Fiber Type Actual
				WriteFiberTypeActual(fiber.FiberTypeActualInfo);
			}

			foreach(MeasurementBase meas in fiber.Measurements)
			{
				// In the power-meter file only power and return-loss readings pass this filter.
				// WriteMeasurement applies the same limit again for the other types.
				if(!mCertificationFile && !(meas is PowerMeasurement || 
					meas is ORLMeasurement))
					continue;
				
				WriteMeasurement(meas);
			}

			// The fiber's CRC comes from CRC.GetFiberCRC and is written after all its
			// measurements.
			WriteCRC(CRC.GetFiberCRC(fiber));

			WriteEndElement();
		}

		public void WriteFiberTypeActual(FiberTypeActualInfo fiberType)
		{
			if(mCertificationFile)
			{
				WriteStartElement(FbxFormat.ELEM_FIBER_TYPE_ACTUAL);
				WriteAttributeString(FbxFormat.ATTR_NAME, fiberType.Name);
				WriteAttributeString(FbxFormat.ATTR_TYPE, fiberType.FTA.ToString());

				int count = fiberType.Wavelengths.Count;
				// The wavelength list gives the order. Each GIR value is looked up with the
				// wavelength value itself, not with the loop index: a list holding 1310 reads
				// GIRValues[1310]. The value is formatted with the invariant culture, so the
				// decimal separator is always '.'.
				for(int i = 0; i < count; i++)
				{
					WriteStartElement(FbxFormat.ELEM_WAVE);
					int item = fiberType.Wavelengths[i];
					WriteAttributeString(FbxFormat.ATTR_NAME, item.ToString());
					WriteAttributeString(FbxFormat.ATTR_GIR_VALUE, fiberType.GIRValues[item].ToString(System.Globalization.CultureInfo.InvariantCulture));
					WriteEndElement();
				}
				WriteEndElement();
			}
		}

		public void WriteRuleInfo(RuleInfo rule)
		{
			if(mCertificationFile)
			{
				WriteStartElement(FbxFormat.ELEM_RULE_INFO);
				WriteAttributeString(FbxFormat.ATTR_NAME, rule.Name);
				WriteAttributeString(FbxFormat.ATTR_TESTPORT_TYPE, rule.FiberType.ToString());
				WriteAttributeString(FbxFormat.ATTR_RULE_CAT_TYPE, rule.RulesType.ToString());
				WriteAttributeString(FbxFormat.ATTR_RULE_RESULT, rule.RuleResult.ToString());
				WriteEndElement();
			}
		}

		// Write the measurement.
		public void WriteMeasurement(MeasurementBase measurement)
		{
			// Invalid readings are skipped entirely, whatever their type.
			if(!measurement.IsValid)
				return;
			
            // Types are tested in a fixed order. Power and return loss are written in both kinds
            // of file. Every branch returns once its element is closed, and a type matching no
            // branch writes nothing.
            PowerMeasurement power = measurement as PowerMeasurement;
			if(power != null)
			{
				WriteStartElement(FbxFormat.ELEM_POWERDATA);
				WriteWavelengthInfoAttributes(measurement);
				WriteAttributeString(FbxFormat.ATTR_VALUE, FbxFormat.FormatPower(power.Power));
				WriteAttributeString(FbxFormat.ATTR_UNITS, FbxFormat.DBM_TAG);
				WriteAttributeString(FbxFormat.ATTR_DIRECTION, power.Direction.ToString());
                // The reference level and its time are written only when a reference was set.
                // Threshold state and difference likewise appear only when the state is defined.
                if (power.IsRefSet)
                {
                    WriteAttributeString(FbxFormat.ATTR_REFERENCE, FbxFormat.FormatPower(power.Reference));
                    WriteAttributeString(FbxFormat.ATTR_REFTIME, FbxFormat.FormatDateTime(power.RefTimeStamp));
                }
				if(power.ThresholdState != ThresholdStates.NotApplicable)
				{
					WriteAttributeString(FbxFormat.ATTR_THRESHOLD_STATE, power.ThresholdState.ToString());
					WriteAttributeString(FbxFormat.ATTR_THRESHOLD_DIFF_MAX, FbxFormat.FormatPower(power.ThresholdDiff));
				}
				WriteAttributeString(FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime(power.TimeStamp));
                if(power.UnknownReference)
                    WriteAttributeString(FbxFormat.ATTR_UNKNOWNREFERENCE, true.ToString());
                if (power.Mode != ModulationType.None)
                    WriteAttributeString(FbxFormat.ATTR_MODE, power.Mode.ToString());
				// Shared instrument data opens child elements, so it must follow every attribute
				// of this measurement.
				WriteSharedMeasurementBase(measurement);
				WriteEndElement();
				return;
			}

			ORLMeasurement orl = measurement as ORLMeasurement;
			if(orl != null)
			{
				WriteStartElement(FbxFormat.ELEM_ORLDATA);
				WriteWavelengthInfoAttributes(measurement);
				WriteAttributeString(FbxFormat.ATTR_VALUE, FbxFormat.FormatPower(orl.ORL));
				// Return loss is written in dB, while power readings are written in dBm.
				WriteAttributeString(FbxFormat.ATTR_UNITS, FbxFormat.DB_TAG);
				WriteAttributeString(FbxFormat.ATTR_DIRECTION, orl.Direction.ToString());					
				WriteAttributeString(FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime(orl.TimeStamp));
				WriteSharedMeasurementBase(measurement);
				WriteEndElement();
				return;
			}

			// Lengths, mandrels and marginal readings belong only to the certification file.
			if(!mCertificationFile)
				return;

			LengthMeasurement length = measurement as LengthMeasurement;
			if(length != null)
			{
				WriteStartElement(FbxFormat.ELEM_LENGTHDATA);
				WriteWavelengthInfoAttributes(measurement);
                // The value is written in the measurement's current distance units, and those
                // units are named in the next attribute. The pair is read together.
                WriteAttributeString(FbxFormat.ATTR_VALUE, FbxFormat.FormatPower(length.Length.InCurrentUnits));
				WriteAttributeString(FbxFormat.ATTR_UNITS, length.Length.DistanceUnits.ToString());
				WriteAttributeString(FbxFormat.ATTR_DIRECTION, length.Direction.ToString());
				if(length.IsTimeStampValid)
					WriteAttributeString(FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime(length.TimeStamp));
				if(length.ThresholdState != ThresholdStates.NotApplicable)
				{
					WriteAttributeString(FbxFormat.ATTR_THRESHOLD_STATE, length.ThresholdState.ToString());
					WriteAttributeString(FbxFormat.ATTR_THRESHOLD_DIFF_MAX, FbxFormat.FormatPower(length.ThresholdDiff));
				}
                // The original length is written only when it exists and is valid.
                if (length.OriginalLength != null && length.OriginalLength.IsValid)
                {
                    WriteAttributeString(FbxFormat.ATTR_ORIGVALUE, FbxFormat.FormatPower(length.OriginalLength.InCurrentUnits));
                }
				WriteSharedMeasurementBase(measurement);
				WriteEndElement();
				return;
			}

            MandrelMeasurement mandrel = measurement as MandrelMeasurement;
			if(mandrel != null)
			{
				// The mandrel element carries neither wavelength nor instrument data, only size
				// and units.
				WriteStartElement(FbxFormat.ELEM_MANDREL);
				WriteAttributeString(FbxFormat.ATTR_SIZE, mandrel.Size.ToString(CultureInfo.InvariantCulture.NumberFormat));
				WriteAttributeString(FbxFormat.ATTR_UNITS, mandrel.Units.ToString());
				WriteEndElement();
				return;
			}

            MarginalMeasurement marginal = measurement as MarginalMeasurement;
			if(marginal != null)
			{
				WriteStartElement(FbxFormat.ELEM_MARGINAL);
				WriteWavelengthInfoAttributes(measurement);
				// An invalid marginal reading is overwritten with 0.0 on the measurement object
				// itself, so the caller's data also changes, not just the output.
				if(marginal.Power == MeasurementBase.INVALID_READING)
					marginal.Power = 0.0;
				WriteAttributeString(FbxFormat.ATTR_VALUE, 
					marginal.Power.ToString("0.####", CultureInfo.InvariantCulture.NumberFormat));
				WriteAttributeString(FbxFormat.ATTR_UNITS, FbxFormat.DBM_TAG);
				WriteSharedMeasurementBase(measurement);
				WriteEndElement();
				return;
			}
		}

		// Write wavelength and units.
		public void WriteWavelengthInfoAttributes(MeasurementBase measurement)
		{
			// Both wavelength and its nm unit attribute are left out when the wavelength is the
			// invalid marker.
			if(measurement.Wavelength != MeasurementBase.INVALID_WAVELENGTH)
			{
				WriteAttributeString(FbxFormat.ATTR_WAVELENGTH, measurement.Wavelength.ToString());
				WriteAttributeString(FbxFormat.ATTR_WAVELENGTH_UNITS, FbxFormat.NM_TAG);
			}
		}

		// Writes measurement values that all measurement classes have.
		public void WriteSharedMeasurementBase(MeasurementBase measurement)
		{
            // A null instrument list writes nothing. Each instrument becomes one child element,
            // and empty or "N/A" fields are dropped by the helper.
            if (measurement.Instruments != null)
            {
                foreach (CInstrumentInfo info in measurement.Instruments)
                {
                    WriteStartElement(FbxFormat.ELEM_INSTRUMENT_INFO);
                    WriteAttributeStringHelper(FbxFormat.ATTR_MAIN_OR_REMOTE, info.MainOrRemote.ToString());
                    WriteAttributeStringHelper(FbxFormat.ATTR_INSTRUMENT_TYPE, info.InstrumentType);
                    WriteAttributeStringHelper(FbxFormat.ATTR_LOCATED_AT, info.LocatedAt);
                    WriteAttributeStringHelper(FbxFormat.ATTR_CREATED_OR_MODIFIED, info.CreateModify.ToString());
                    WriteAttributeStringHelper(FbxFormat.ATTR_MODEL_KEY, info.ModelKey);
                    WriteEndElement();
                }
            }
		}
	}
}
