/*
 * Serializes a fiber-optic test job into indented XML by appending bytes to an in-memory buffer,
 * then writing that buffer to the stream in one call at the end of WriteJob. WriteJob drives the
 * walk: the header, the ELEM_REPORT and ELEM_JOB elements, contractor, customer, and routes down
 * to cables, fibers and measurements, then rules and models. Every element follows one protocol.
 * WriteStartElement2 pushes its name and writes an open tag, attributes are appended, and then the
 * element ends one of two ways. Either '>' and children are written and WriteEndElement2 closes
 * it, or WriteEndElement2a self-closes it. The mCertificationFile flag, set from the job, decides
 * which elements and measurement kinds appear. Names and values pass through ConvertToHTML and a
 * static byte cache before reaching the buffer.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Jalvinor.CF;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.IO.OPM.Fbx
{
	/// <summary>
	/// Each instance holds one buffer and one element stack, so it writes one job at a time; the
	/// escape tables and the byte cache are static and shared by all instances.
	/// </summary>
	public class FbxWriterAsText
	{
		/// <summary>
		/// Maps each string already written to its escaped, encoded bytes; shared across instances
		/// and only ever added to, so every distinct name or value stays cached.
		/// </summary>
		static Dictionary<string, byte[] > mElemBytes = new Dictionary<string, byte[]>(64);
        /// <summary>
        /// Character-to-entity table; its keys decide which characters ConvertToHTML replaces and
        /// what IsHTMLSpecial reports.
        /// </summary>
        static Dictionary<char, string> mCharToHtml = new Dictionary<char,string>();
        /// <summary>
        /// The same entities keyed by one-character strings, used by ConvertToHTMLFormat(string)
        /// during replacement.
        /// </summary>
        static Dictionary<string, string> mCharStrToHtml = new Dictionary<string, string>();
        /// <summary>
        /// The special characters as strings, in the order ConvertToHTML replaces them.
        /// </summary>
        static List<string> mHTMLSpecialCharsAsString = new List<string>();
		/// <summary>
		/// Static field initializers run in textual order, so the three tables above already exist
		/// when Init fills them.
		/// </summary>
		static bool mbInitialized = Init();
		Stream mStream;
        /// <summary>
        /// Defaults to true, so calls made before WriteJob (which overwrites it from the job)
        /// produce the fuller certification output.
        /// </summary>
        bool mCertificationFile = true;
        /// <summary>
        /// Used for all text bytes and named in the XML header; the constructor replaces it.
        /// </summary>
        Encoding mEncoding = Encoding.UTF8;
		/// <summary>
		/// Markup characters are kept as single ASCII bytes and appended straight to the buffer
		/// without going through mEncoding: quote, equals, '&lt;', line feed, tab, '&gt;', space,
		/// '/' and '?'.
		/// </summary>
		byte byteQuote = (byte)34;
		byte byteEquals = (byte)61;
		byte byteElemStart = (byte)60;
		byte byteLF = (byte)10;
		byte byteTab = (byte)9;
		byte byteEnd = (byte)62;
		byte byteSpace = (byte)32;
		byte byteSlash = (byte)47;
		byte byteQuestionMark = (byte)63;
        byte[] byteElemEnd = new byte[]{ (byte)47, (byte)62 }; // '/>'
        /// <summary>
        /// Bytes from all elements accumulate here; only WriteJob writes them to mStream, in a
        /// single call, and then clears the list.
        /// </summary>
        List<byte> mCurLine = new List<byte>(); // We will collect an entire line before we write it out.
        /// <summary>
        /// Stack of open element names; its count is the nesting depth used for indentation, and
        /// WriteEndElement2 pops the top to name the close tag.
        /// </summary>
        List<string> elems = new List<string>(); // When we start an element, we save it so that when we end an element we have the proper end element name.

        /// <summary>
        /// Stores the target stream and the encoding used for both text and the header declaration;
        /// neither is checked here.
        /// </summary>
        public FbxWriterAsText(Stream stream, System.Text.Encoding encoding)
		{
			mStream = stream;
			mEncoding = encoding;
		}

        /// <summary>
        /// Number of open elements; an element at depth d is indented with d-1 tabs, and its
        /// single-line children with d tabs.
        /// </summary>
        private int Depth
        {
            get { return elems.Count; }
        }

		private static bool Init()
		{
			return InitCharToHtml();
		}

		/// <summary>
		/// The Count check makes repeat calls add nothing, since Dictionary.Add throws on a
		/// duplicate key.
		/// </summary>
		private static bool InitCharToHtml()
		{
			if( mCharToHtml.Count <= 0 )
			{
				// Init Char
				mCharToHtml.Add( '&', "&amp;" ); 
				mCharToHtml.Add( '\"', "&quot;" ); 
				mCharToHtml.Add( '<', "&lt;" ); 
				mCharToHtml.Add( '>', "&gt;" ); 
				mCharToHtml.Add( '%', "&#37;" ); 

				// Init String
				mCharStrToHtml.Add( "&", "&amp;" ); 
				mCharStrToHtml.Add( "\"", "&quot;" ); 
				mCharStrToHtml.Add( "<", "&lt;" ); 
				mCharStrToHtml.Add( ">", "&gt;" ); 
				mCharStrToHtml.Add( "%", "&#37;" ); 

				// Fill In The String List
				foreach( char htmlChar in mCharToHtml.Keys )
				{
					// Copies the keys, so the string list mirrors the entries of the char table.
					mHTMLSpecialCharsAsString.Add( htmlChar.ToString() );
				}
			}

			return true;
		}

		/// <summary>
		/// Escapes first, then encodes, so the cached bytes already contain entities such as
		/// '&amp;lt;' rather than '&lt;'.
		/// </summary>
		private byte[] CreateBytes( string value )
		{
			value = ConvertToHTML( value );
			return mEncoding.GetBytes( value );
		}

		private void WriteTabs()
		{
            // Indents the top element: once WriteStartElement2 pushes the first child of the root,
            // Depth is 2 and one tab is written.
            WriteTabs(Depth-1);
		}

        private void WriteTabs(int depth)
        {
            for (int i = 0; i < depth; i++)
            {
                mCurLine.Add(byteTab);
            }
        }

		/// <summary>
		/// Appends ' name="value"' to the open tag, so it must come after WriteStartElement2 and
		/// before the '&gt;' or the self-close. A null or empty name or value writes nothing, so
		/// empty properties simply leave out their attribute.
		/// </summary>
		public void WriteAttributeString2( string name, string value )
		{
			if ( (name == null) || (name.Length <= 0) || (value == null) || (value.Length <= 0) )
				return;

            mCurLine.Add(byteSpace);
			WriteValue2( name );
            mCurLine.Add(byteEquals);
			mCurLine.Add( byteQuote );
			WriteValue2( value );
			mCurLine.Add( byteQuote );
		}

        /// <summary>
        /// Closes the current open tag with '&gt;' so that children can follow.
        /// </summary>
        public void WriteEnd()
		{
            mCurLine.Add(byteEnd);
        }

		/// <summary>
		/// Builds the XML declaration on its own line with no indentation. The encoding attribute
		/// is mEncoding.WebName, for example 'utf-8' for UTF-8, so the declaration names the
		/// encoding actually used for the text bytes.
		/// </summary>
		public void WriteHeader()
		{
			// Write the header
			mCurLine.Add(byteElemStart);
            mCurLine.Add(byteQuestionMark);
			WriteValue2( "xml" );
			WriteAttributeString2("version", "1.0" );
			WriteAttributeString2("encoding", mEncoding.WebName );
			mCurLine.Add(byteQuestionMark);
			mCurLine.Add( byteEnd );
			mCurLine.Add(byteLF);
		}

		/// <summary>
		/// Writes a complete element with at most one attribute and a text value on a new line, one
		/// tab deeper than the open element, without touching the stack. Unlike
		/// WriteElementStringHelper2 it does not skip empty values, and elemValue must be non-null
		/// for the cache lookup in WriteValue2.
		/// </summary>
		public void WriteStartAndEnd( string elemName, string elemValue, string attrName, string attrValue )
		{
            mCurLine.Add(byteLF);
            WriteTabs(Depth); // relative to where you start and end
            mCurLine.Add(byteElemStart);
            WriteValue2(elemName);
            WriteAttributeString2(attrName, attrValue);
            mCurLine.Add(byteEnd);
            WriteValue2(elemValue);
            mCurLine.Add(byteElemStart);
            mCurLine.Add(byteSlash);
            WriteValue2(elemName);
            mCurLine.Add(byteEnd);
        }

        /// <summary>
        /// Pushes before writing, so the tab count uses the new depth. The root (Depth 1) gets no
        /// leading line feed because WriteHeader already ended its line; deeper elements start a
        /// new line. The tag is left open for attributes.
        /// </summary>
        public void WriteStartElement2( string name )
		{
			elems.Add( name );
            if (Depth > 1)
                mCurLine.Add(byteLF);
            WriteTabs();
            mCurLine.Add(byteElemStart);
            WriteValue2(name);
		}

		public void WriteEndElement2()
		{
			// With an empty stack there is nothing to close, and nothing is written.
			int last = Depth - 1;
			if( last < 0 )
				return;

            mCurLine.Add(byteLF);
            // Tabs are computed before the pop, so the close tag lines up with its open tag.
            WriteTabs();
            mCurLine.Add(byteElemStart);
            mCurLine.Add(byteSlash);
            string name = elems[last]; 
			elems.RemoveAt(last);
			WriteValue2( name );
			mCurLine.Add(byteEnd);
            // Closing the outermost element ends the document with a line feed.
            if (elems.Count == 0)
                mCurLine.Add(byteLF);
		}

		/// <summary>
		/// Self-closes the open tag with ' /&gt;' and pops its name. Use it only when no '&gt;' was
		/// written for that element. It appends ' /&gt;' even when the stack is empty.
		/// </summary>
		public void WriteEndElement2a()
		{
			int last = elems.Count - 1;
			if( last >= 0 )
			{
				elems.RemoveAt(last);
			}
            mCurLine.Add(byteSpace);
            mCurLine.Add(byteSlash);
            mCurLine.Add(byteEnd);
		}

		/// <summary>
		/// Writes '&lt;name&gt;value&lt;/name&gt;' on a new line one level below the open element,
		/// for example a CRC inside a fiber. A null or empty value writes nothing at all. The
		/// element is not pushed, so Depth stays the same.
		/// </summary>
		public void WriteElementStringHelper2( string localname, string value )
		{	
			if ( (value == null) || (value.Length <= 0) )
				return;
            mCurLine.Add(byteLF);
            WriteTabs(Depth); // relative to where you start and end
            mCurLine.Add(byteElemStart);
            WriteValue2(localname);
            mCurLine.Add(byteEnd);
            WriteValue2(value);
            mCurLine.Add(byteElemStart);
            mCurLine.Add(byteSlash);
            WriteValue2(localname);
            mCurLine.Add(byteEnd);
        }

		/// <summary>
		/// Each distinct string is escaped and encoded once and then served from the static cache;
		/// for example, writing 'A&amp;B' twice converts it once to 'A&amp;amp;B' and reuses those
		/// bytes the second time. A null value makes the dictionary lookup throw
		/// ArgumentNullException.
		/// </summary>
		public void WriteValue2( string value )
		{
			byte[] b = null;
			if( (mElemBytes.TryGetValue(value, out b)) == false )
			{
				b = CreateBytes(value);
				mElemBytes.Add( value, b );
			}

            for (int i = 0; i < b.Length; i++)
                mCurLine.Add(b[i]);
		}

        public void WriteValue2(ushort value)
        {
            byte[] b = BitConverter.GetBytes(value);
            for (int i = 0; i < b.Length; i++)
                mCurLine.Add(b[i]);
        }

        public void WriteValue2(float value)
        {
            byte[] b = BitConverter.GetBytes(value);
            for (int i = 0; i < b.Length; i++)
                mCurLine.Add(b[i]);
        }

        /// <summary>
        /// Null cables are skipped. Only fibers that carry power or ORL measurements are written,
        /// and rule results follow them inside the cable element only in certification mode.
        /// </summary>
        public void WriteCable(Cable cable)
		{
			if (cable == null)
				return;

            this.WriteStartElement2(FbxFormat.ELEM_CABLE);

			// Attributes
            this.WriteAttributeString2(FbxFormat.ATTR_CABLEID, cable.CableID);
			mCurLine.Add( byteEnd );

			// Fibers
			foreach( Fiber fiber in cable.Fibers )
			{
                if (fiber.HasPowerMeasurements || fiber.HasORLMeasurements)
				    WriteFiber( fiber );
			}

            if (mCertificationFile)
            {
                foreach (RuleInfo ruleInfo in cable.Rules)
                    WriteRuleInfo(ruleInfo);
            }

            this.WriteEndElement2();
		}

		/// <summary>
		/// Writes nothing when the contractor reports no data; otherwise each non-empty field
		/// becomes a child element, because WriteElementStringHelper2 drops empty ones.
		/// </summary>
		public void WriteContractor( CContractor contractor )
		{
			if (contractor.HasData == false)
				return;

            this.WriteStartElement2( FbxFormat.ELEM_CONTRACTOR );
            mCurLine.Add( byteEnd );

			WriteElementStringHelper2( FbxFormat.ELEM_NAME, contractor.CompanyName );
			WriteElementStringHelper2( FbxFormat.ELEM_ADDRESS, contractor.Address );
			WriteElementStringHelper2( FbxFormat.ELEM_OPERATOR1, contractor.Operator1 );
			WriteElementStringHelper2( FbxFormat.ELEM_OPERATOR2, contractor.Operator2 );

            this.WriteEndElement2();
		}

		/// <summary>
		/// Writes nothing outside certification mode. A valid length measurement turns the cord
		/// into a container holding that measurement; otherwise the cord is self-closed with only
		/// its attributes.
		/// </summary>
		public void WriteCord( Cord cord )
		{
            if (mCertificationFile)
            {
                this.WriteStartElement2(FbxFormat.ELEM_CORD);

                // Write Attributes
                this.WriteAttributeString2(FbxFormat.ATTR_CORD_TYPE, cord.Type.ToString());
                this.WriteAttributeString2(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_ONE, cord.FiberConnector1);
                this.WriteAttributeString2(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_TWO, cord.FiberConnector2);
                this.WriteAttributeString2(FbxFormat.ATTR_FIBER_TYPE_ACTUAL, cord.FiberTypeActual.ToString());
                if ((cord.LengthMeasurement != null) && (cord.LengthMeasurement.IsValid))
                {
                    mCurLine.Add(byteEnd);
                    // Write Length Measurement
                    this.WriteMeasurement(cord.LengthMeasurement);
                    this.WriteEndElement2();
                }
                else
                {
                    this.WriteEndElement2a();
                }
            }
		}

        /// <summary>
        /// The CRC is written as decimal text, for example 513 becomes '513'.
        /// </summary>
        public void WriteCRC(ushort crc)
        {
            this.WriteElementStringHelper2(FbxFormat.ELEM_CRC, crc.ToString());
        }

		/// <summary>
		/// Same shape as WriteContractor: skipped when there is no data, otherwise one child
		/// element per non-empty field.
		/// </summary>
		public void WriteCustomer( CCustomer customer )
		{
			if (customer.HasData == false)
				return;

            this.WriteStartElement2(FbxFormat.ELEM_CUSTOMER);
            mCurLine.Add(byteEnd);

			WriteElementStringHelper2( FbxFormat.ELEM_NAME, customer.CompanyName );
			WriteElementStringHelper2( FbxFormat.ELEM_CONTACT, customer.ContactName );
			WriteElementStringHelper2( FbxFormat.ELEM_ADDRESS, customer.Address );
			WriteElementStringHelper2( FbxFormat.ELEM_COMMENT, customer.Comment );

            this.WriteEndElement2();
        }

        /// <summary>
        /// The attribute set depends on the mode. Number, type and operators are always written;
        /// connection and splice counts, connectors and direction appear only in certification
        /// mode, where test method and actual fiber type follow as children. Measurements come
        /// next, then a CRC computed from the fiber, then the close tag.
        /// </summary>
        public void WriteFiber(Fiber fiber)
		{
            this.WriteStartElement2(FbxFormat.ELEM_FIBER);

			// Attributes
			this.WriteAttributeString2( FbxFormat.ATTR_FIBERNUMBER, fiber.FiberNumber.ToString() );
			this.WriteAttributeString2( FbxFormat.ATTR_FIBER_TYPE, fiber.FiberType.ToString() );
            if (fiber.Operator1.Length > 0)
            {
                this.WriteAttributeString2(FbxFormat.ELEM_OPERATOR1, fiber.Operator1);
            }
            if (fiber.Operator2.Length > 0)
            {
                this.WriteAttributeString2(FbxFormat.ELEM_OPERATOR2, fiber.Operator2);
            }

            // if not the cert file just exclude these.
            if (mCertificationFile)
            {
                // Invariant culture keeps these counts independent of the current culture.
                this.WriteAttributeString2(FbxFormat.NUMBER_OF_CONNECTIONS,
                    fiber.NumberOfConnections.ToString(CultureInfo.InvariantCulture.NumberFormat));
                this.WriteAttributeString2(FbxFormat.NUMBER_OF_SPLICES,
                    fiber.NumberOfSplices.ToString(CultureInfo.InvariantCulture.NumberFormat));
                this.WriteAttributeString2(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_ONE, fiber.FiberConnector1);
                this.WriteAttributeString2(FbxFormat.ATTR_FIBER_CONNECTOR_TYPE_TWO, fiber.FiberConnector2);
                this.WriteAttributeString2(FbxFormat.ATTR_TEST_IN_DIRECTION, fiber.TestInDirection.ToString());
                mCurLine.Add(byteEnd);

                // add in test method and fiber type actual if they exist.
                this.WriteTestMethod(fiber.TestMethod);
                this.WriteFiberTypeActual(fiber.FiberTypeActualInfo);
            }
            else
            {
                // just ending start element
                mCurLine.Add(byteEnd);
            }

            // Write Measurements
			foreach( MeasurementBase measure in fiber.Measurements )
            {
                // Outside certification mode only power and ORL data pass here; WriteMeasurement
                // applies the same restriction again for the other kinds.
                if (mCertificationFile ||
                    measure is PowerMeasurement ||
                    measure is ORLMeasurement)
                    this.WriteMeasurement(measure);
            }

            // Write CRC
            this.WriteCRC( CRC.GetFiberCRC( fiber ) );

            this.WriteEndElement2();
        }

        /// <summary>
        /// Each wavelength becomes a self-closed child naming the wavelength and its GIR value.
        /// That value is looked up by the wavelength itself, not by the index i.
        /// </summary>
        public void WriteFiberTypeActual(FiberTypeActualInfo fiberType)
        {
            // This is only used in the Cert file (not FBX)
            if (mCertificationFile)
            {
                this.WriteStartElement2(FbxFormat.ELEM_FIBER_TYPE_ACTUAL);

                // Write Attributes
                this.WriteAttributeString2(FbxFormat.ATTR_NAME, fiberType.Name);
                this.WriteAttributeString2(FbxFormat.ATTR_TYPE, fiberType.FTA.ToString());
                mCurLine.Add(byteEnd); // have next 
                for (int i = 0, fullcount = fiberType.Wavelengths.Count; i < fullcount; i++)
                {
                    this.WriteStartElement2(FbxFormat.ELEM_WAVE);
                    int wavelength = fiberType.Wavelengths[i];
                    this.WriteAttributeString2(FbxFormat.ATTR_NAME, wavelength.ToString());
                    // Invariant culture keeps '.' as the decimal separator in the file.
                    this.WriteAttributeString2(FbxFormat.ATTR_GIR_VALUE, fiberType.GIRValues[wavelength].ToString(CultureInfo.InvariantCulture));
                    this.WriteEndElement2a();
                }

                this.WriteEndElement2();
            }
        }

        /// <summary>
        /// Entry point for a whole document. The mode is taken from the job first, because every
        /// nested writer checks it.
        /// </summary>
        public void WriteJob(JobClass job)
		{
            mCertificationFile = job.IsCertificationData;

			WriteHeader();

			// Opens the root element; it gets no leading line feed and no tabs because Depth
			// becomes 1.
			this.WriteStartElement2( FbxFormat.ELEM_REPORT );
			// Write Attribute
			this.WriteAttributeString2( FbxFormat.VERSION, FbxFormat.CURRENT_SCHEMA_VERSION.ToString() );
            mCurLine.Add(byteEnd);

            // Write Job Top Level
			this.WriteStartElement2( FbxFormat.ELEM_JOB );
			// Write Attribute
			this.WriteAttributeString2( FbxFormat.ATTR_NAME, job.Name );
            mCurLine.Add(byteEnd);

			// Write General Info
			if( job.Comment.Length > 0 )
			{
				WriteElementStringHelper2( FbxFormat.ELEM_COMMENT, job.Comment );
			}

			WriteContractor( job.Contractor ); // Write this out as a separate element in job.
			WriteCustomer( job.Customer ); // Write this out as a separate element in job.

			// Write Routes
			foreach( Route route in job.Routes )
			{
				WriteRoute( route );
			}

			// CRC
			WriteCRC( job.CRC );

			// Closes the job element; rules and models are written as its siblings inside the
			// report element.
			this.WriteEndElement2();

            if (job.IsCertificationData)
            {
                // really want to write this out only if it is a certification file
                // Write Rules out right after all the cables and fibers
                WriteRules(job);
            }

            // Write Models
            WriteModelInfos(job.Models);

            // Every start must be matched by now, or this close tag would carry another element's
            // name. Depth returns to zero here, which appends the final line feed. Only then is
            // the buffer written in one call and cleared, leaving the writer empty for another
            // job.
            this.WriteEndElement2(); // end the report
			mStream.Write( mCurLine.ToArray(), 0, mCurLine.Count );
			mCurLine.Clear();
		}

		/// <summary>
		/// Dispatches on the runtime type, and invalid measurements write nothing. Power and ORL
		/// are written in both modes; length, mandrel and marginal only in certification mode. Any
		/// other type writes nothing.
		/// </summary>
		public void WriteMeasurement( MeasurementBase measurement )
		{
            if (measurement.IsValid == false)
                return;

            // Decides the element shape below: with instruments the element gets '>' and
            // instrument children; without them it is self-closed.
            bool haveInstrumentInfos = measurement.Instruments != null && measurement.Instruments.Count > 0;

			PowerMeasurement power = measurement as PowerMeasurement;
			if( power != null )
			{
                this.WriteStartElement2(FbxFormat.ELEM_POWERDATA);
				// Write Attributes
				this.WriteWavelengthInfoAttributes( measurement );
				this.WriteAttributeString2( FbxFormat.ATTR_VALUE, FbxFormat.FormatPower( power.Power ) );
				this.WriteAttributeString2( FbxFormat.ATTR_UNITS, FbxFormat.DBM_TAG );
				this.WriteAttributeString2( FbxFormat.ATTR_DIRECTION, power.Direction.ToString() );
				// The reference value and its time appear only when a reference was set.
				if( power.IsRefSet == true )
				{
					this.WriteAttributeString2( FbxFormat.ATTR_REFERENCE, FbxFormat.FormatPower( power.Reference ) );
					this.WriteAttributeString2( FbxFormat.ATTR_REFTIME, FbxFormat.FormatDateTime( power.RefTimeStamp ) );
				}
				// The threshold state and maximum difference appear only when the state is known.
				if( power.ThresholdState != ThresholdStates.NotApplicable )
				{
					this.WriteAttributeString2( FbxFormat.ATTR_THRESHOLD_STATE, power.ThresholdState.ToString() );
					this.WriteAttributeString2( FbxFormat.ATTR_THRESHOLD_DIFF_MAX, FbxFormat.FormatPower( power.ThresholdDiff ) );
				}
				this.WriteAttributeString2( FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime( power.TimeStamp ) );
                if (power.UnknownReference)
                {
                    this.WriteAttributeString2(FbxFormat.ATTR_UNKNOWNREFERENCE, true.ToString());
                }
                if (power.Mode != ModulationType.None)
                {
                    this.WriteAttributeString2(FbxFormat.ATTR_MODE, power.Mode.ToString());
                }

                if (haveInstrumentInfos)
                {
                    mCurLine.Add(byteEnd);
                    WriteSharedMeasurementBase(measurement);
                    WriteEndElement2();
                }
                else
                {
                    WriteEndElement2a();
                }
				return;
			}

			ORLMeasurement orl = measurement as ORLMeasurement;
			if( orl != null )
			{
                this.WriteStartElement2(FbxFormat.ELEM_ORLDATA);
				// Write Attributes
				this.WriteWavelengthInfoAttributes( measurement );
				this.WriteAttributeString2( FbxFormat.ATTR_VALUE, FbxFormat.FormatPower( orl.ORL ) );
				this.WriteAttributeString2( FbxFormat.ATTR_UNITS, FbxFormat.DB_TAG );
				this.WriteAttributeString2( FbxFormat.ATTR_DIRECTION, orl.Direction.ToString() );
				this.WriteAttributeString2( FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime( orl.TimeStamp ) );

                if (haveInstrumentInfos)
                {
                    mCurLine.Add(byteEnd);
                    WriteSharedMeasurementBase(measurement);
                    WriteEndElement2();
                }
                else
                {
                    WriteEndElement2a();
                }

				return;
			}

			// Power and ORL have already returned above, so this gate affects only the remaining
			// kinds.
			if (mCertificationFile == false)
				return; // All the othere are only suitable in the Certification file.

            LengthMeasurement length = measurement as LengthMeasurement;
			if( length != null )
			{
                this.WriteStartElement2(FbxFormat.ELEM_LENGTHDATA);
				// Write Attributes
				this.WriteWavelengthInfoAttributes( measurement );
				// The value and units both use the current display units, so the units attribute
				// must be read together with the value.
				this.WriteAttributeString2( FbxFormat.ATTR_VALUE, FbxFormat.FormatPower(length.Length.InCurrentUnits) );
				this.WriteAttributeString2( FbxFormat.ATTR_UNITS, length.Length.DistanceUnits.ToString() ); // in current display units
				this.WriteAttributeString2( FbxFormat.ATTR_DIRECTION, length.Direction.ToString() );

                if (length.IsTimeStampValid)
                {
                    this.WriteAttributeString2(FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime(length.TimeStamp));
                }
                if (length.ThresholdState != ThresholdStates.NotApplicable)
                {
                    this.WriteAttributeString2(FbxFormat.ATTR_THRESHOLD_STATE, length.ThresholdState.ToString());
                    this.WriteAttributeString2(FbxFormat.ATTR_THRESHOLD_DIFF_MAX, FbxFormat.FormatPower(length.ThresholdDiff));
                }
                // Check to see if we have a valid value
                if ((length.OriginalLength != null) && (length.OriginalLength.IsValid))
                {
                // Orig Length is ALREADY in meter and selected ref units
                    this.WriteAttributeString2(FbxFormat.ATTR_ORIGVALUE, FbxFormat.FormatPower(length.OriginalLength.InCurrentUnits));
                }

                if (haveInstrumentInfos)
                {
                    mCurLine.Add(byteEnd);
                    WriteSharedMeasurementBase(measurement);
                    WriteEndElement2();
                }
                else
                {
                    WriteEndElement2a();
                }

                return;
			}

			// Mandrel elements carry only size and units: no wavelength and no instruments, and
			// they are always self-closed.
			MandrelMeasurement mandrel = measurement as MandrelMeasurement;
			if( mandrel != null )
			{
				this.WriteStartElement2( FbxFormat.ELEM_MANDREL );
				// Write Attributes
				this.WriteAttributeString2( FbxFormat.ATTR_SIZE, mandrel.Size.ToString(CultureInfo.InvariantCulture.NumberFormat) );
                this.WriteAttributeString2(FbxFormat.ATTR_UNITS, mandrel.Units.ToString());
                this.WriteEndElement2a(); // no child elements
				return; 
			}

			MarginalMeasurement marginalMeasurement = measurement as MarginalMeasurement;
            if (marginalMeasurement != null)
			{
                this.WriteStartElement2(FbxFormat.ELEM_MARGINAL);

				// This is the MIN Value
				// Write Attributes
				this.WriteWavelengthInfoAttributes( measurement );
                // An invalid reading is written as 0. The assignment changes the measurement
                // object itself, not just the output.
                if (marginalMeasurement.Power == MeasurementBase.INVALID_READING)
                {
                    marginalMeasurement.Power = 0.0;
                }
				// '0.####' keeps up to four decimals with no trailing zeros: -12.34567 gives
				// '-12.3457', and 3.5 gives '3.5'.
				this.WriteAttributeString2( FbxFormat.ATTR_VALUE, marginalMeasurement.Power.ToString( "0.####", CultureInfo.InvariantCulture.NumberFormat ) );
				this.WriteAttributeString2( FbxFormat.ATTR_UNITS, FbxFormat.DBM_TAG );

                if (haveInstrumentInfos)
                {
                    mCurLine.Add(byteEnd);
                    WriteSharedMeasurementBase(measurement);
                    WriteEndElement2();
                }
                else
                {
                    WriteEndElement2a();
                }
			}
		}

		/// <summary>
		/// Writes the model attributes, then serial number and calibration date as text children
		/// (each omitted when empty or invalid). One self-closed element follows per version, and
		/// the ATTR_TIME child comes last.
		/// </summary>
		public void WriteModelInfo( CModelInfo modelInfo )
		{
            this.WriteStartElement2(FbxFormat.ELEM_MODEL);
			//Write Attributes
			this.WriteAttributeString2( FbxFormat.ATTR_NAME, modelInfo.ModelName );
			this.WriteAttributeString2( FbxFormat.ATTR_TYPE, modelInfo.ModelType.ToString() );
			this.WriteAttributeString2( FbxFormat.ATTR_KEY, modelInfo.Key);
			mCurLine.Add(byteEnd);

            WriteElementStringHelper2(FbxFormat.ELEM_SERIAL_NUMBER_TAG, modelInfo.SerialNumber);

            if (modelInfo.IsCalDateValid)
            {
                WriteElementStringHelper2(FbxFormat.ELEM_MODEL_CALDATE, FbxFormat.FormatDateTime(modelInfo.CalDate));
            }

			foreach( VersionInfo version in modelInfo.Versions.Values )
			{
                this.WriteStartElement2(FbxFormat.ELEM_VERSION_INFO);
				this.WriteAttributeString2( FbxFormat.ATTR_INSTRUMENT_TYPE, version.InstrumentType.ToString() );
                this.WriteAttributeString2(FbxFormat.ATTR_VERSION_TYPE, version.VersionType.ToString());
                this.WriteAttributeString2(FbxFormat.ATTR_VERSION, version.ToString());
                this.WriteAttributeString2(FbxFormat.ELEM_SERIAL_NUMBER_TAG, version.InstrumentSN);
				this.WriteEndElement2a(); // no child elements
			}

            this.WriteElementStringHelper2(FbxFormat.ATTR_TIME, FbxFormat.FormatDateTime(modelInfo.ModifiedTime)); // This is the issuedate/time not reallt a modified time

            this.WriteEndElement2();
        }

        /// <summary>
        /// An empty list writes no models element at all.
        /// </summary>
        public void WriteModelInfos(CModelInfoList modelList)
        {
            if (modelList.Count <= 0)
                return;

            // Write Models
            this.WriteStartElement2(FbxFormat.ELEM_MODELS);
            mCurLine.Add(byteEnd);
            foreach (CModelInfo modelInfo in modelList)
            {
                WriteModelInfo(modelInfo);
            }
            this.WriteEndElement2();
        }

        /// <summary>
        /// Route ends become attributes, and WriteAttributeString2 omits empty ones. Each cable is
        /// nested inside the route.
        /// </summary>
        public void WriteRoute( Route route )
		{
            this.WriteStartElement2(FbxFormat.ELEM_ROUTE);

			// Attributes
            this.WriteAttributeString2(FbxFormat.ATTR_END1, route.End1);
            this.WriteAttributeString2(FbxFormat.ATTR_END2, route.End2);
            mCurLine.Add(byteEnd);

			// Cables
			foreach( Cable cable in route.Cables )
			{
				this.WriteCable( cable );
			}

            this.WriteEndElement2();
        }

		/// <summary>
		/// Writes a self-closed element with name, fiber type, category and result; nothing is
		/// written outside certification mode.
		/// </summary>
		public void WriteRuleInfo( RuleInfo rule )
		{
            // only really written out if cert file.
            if (mCertificationFile)
            {
                this.WriteStartElement2(FbxFormat.ELEM_RULE_INFO);
                this.WriteAttributeString2(FbxFormat.ATTR_NAME, rule.Name); // This does not appear to be used.
                this.WriteAttributeString2(FbxFormat.ATTR_TESTPORT_TYPE, rule.FiberType.ToString());
                this.WriteAttributeString2(FbxFormat.ATTR_RULE_CAT_TYPE, rule.RulesType.ToString());
                this.WriteAttributeString2(FbxFormat.ATTR_RULE_RESULT, rule.RuleResult.ToString());
                this.WriteEndElement2a(); // no child elements
            }
		}

        /// <summary>
        /// Opens the rules container only when there is at least one rule, and passes this writer
        /// to RuleReadWriteHelperAsText for each rule.
        /// </summary>
        public void WriteRules(JobClass job)
        {
            if (job.Rules.Count > 0)
            {
                this.WriteStartElement2(FbxFormat.ELEM_RULES);
                mCurLine.Add(byteEnd);
                foreach (Rule rule in job.Rules)
                {
                    RuleReadWriteHelperAsText.WriteRule(rule, this);
                }
                this.WriteEndElement2();
            }
        }

		/// <summary>
		/// Writes one self-closed element per instrument with its role, type, location,
		/// create/modify flag and model key; empty strings drop their attributes. Callers append
		/// the parent's '&gt;' before calling this.
		/// </summary>
		public void WriteSharedMeasurementBase( MeasurementBase measurement )
		{
			if( measurement.Instruments != null )
			{
				for( int i = 0; i < measurement.Instruments.Count; i++ )
				{
					CInstrumentInfo instruInfo = measurement.Instruments[i];
                    this.WriteStartElement2(FbxFormat.ELEM_INSTRUMENT_INFO);
					this.WriteAttributeString2( FbxFormat.ATTR_MAIN_OR_REMOTE, instruInfo.MainOrRemote.ToString() );
					this.WriteAttributeString2( FbxFormat.ATTR_INSTRUMENT_TYPE, instruInfo.InstrumentType );
					this.WriteAttributeString2( FbxFormat.ATTR_LOCATED_AT, instruInfo.LocatedAt );
					this.WriteAttributeString2( FbxFormat.ATTR_CREATED_OR_MODIFIED, instruInfo.CreateModify.ToString() );
					this.WriteAttributeString2( FbxFormat.ATTR_MODEL_KEY, instruInfo.ModelKey );

					this.WriteEndElement2a(); // no child elements
				}
			}
		}

        /// <summary>
        /// Written only in certification mode for a test method with a non-empty name; its three
        /// cords follow as children, each through WriteCord.
        /// </summary>
        public void WriteTestMethod(TestMethod testMethod)
        {
            // only really written out if cert file.
            if (mCertificationFile && (testMethod != null) && (testMethod.Name != string.Empty) )
            {
                this.WriteStartElement2(FbxFormat.ELEM_TEST_METHOD);
                this.WriteAttributeString2(FbxFormat.ATTR_TYPE, testMethod.TestMethodType.ToString());
                this.WriteAttributeString2(FbxFormat.ATTR_TEST_JUMPER_TYPE, testMethod.TestJumperType.ToString());
                mCurLine.Add(byteEnd);
                this.WriteCord(testMethod.LaunchCord);
                this.WriteCord(testMethod.ReceiveCord);
                this.WriteCord(testMethod.CalibrationCord);
                this.WriteEndElement2();
            }
        }

		/// <summary>
		/// The wavelength and its unit tag are both omitted when the wavelength is the invalid
		/// marker, so the pair always appears together.
		/// </summary>
		public void WriteWavelengthInfoAttributes( MeasurementBase measurement)
		{
			if( measurement.Wavelength != MeasurementBase.INVALID_WAVELENGTH )
			{
				this.WriteAttributeString2( FbxFormat.ATTR_WAVELENGTH, measurement.Wavelength.ToString() );			
				this.WriteAttributeString2( FbxFormat.ATTR_WAVELENGTH_UNITS, FbxFormat.NM_TAG );
			}
		}

		/// <summary>
		/// True only for the five characters in the entity table.
		/// </summary>
		public static bool IsHTMLSpecial(char inChar)
		{
			return mCharToHtml.ContainsKey( inChar );
		}
		
		/// <summary>
		/// Replaces every occurrence of each special character with its entity, for example
		/// 'a&lt;b' becomes 'a&amp;lt;b'. Replacing '&amp;' before the others matters: if done
		/// later, it would turn the '&amp;' of entities already produced into '&amp;amp;'.
		/// </summary>
		public static string ConvertToHTML( string value )
		{
			for( int i = 0; i < mHTMLSpecialCharsAsString.Count; i++ )
			{
				string htmlString = mHTMLSpecialCharsAsString[i];
				// The IndexOf check skips the Replace call, and the new string it would allocate,
				// when the character is absent.
				if( value.IndexOf( htmlString ) >= 0 )
				{
					value = value.Replace( htmlString, ConvertToHTMLFormat( htmlString ) );
				}
			}
			return value;
		}

        /// <summary>
        /// Falls back to the character itself when it has no entity, so 'A' stays 'A'.
        /// </summary>
        public static string ConvertToHTMLFormat(char htmlChar)
        {
            string htmlCharStr = htmlChar.ToString();
            // The out parameter overwrites the initial value, so the fallback rebuilds the string
            // from the char.
            if (mCharToHtml.TryGetValue(htmlChar, out htmlCharStr) == false)
            {
                return htmlChar.ToString();
            }
            return htmlCharStr;
        }

        /// <summary>
        /// Same lookup for one-character strings; any other string is returned unchanged.
        /// </summary>
        public static string ConvertToHTMLFormat(string htmlCharStr)
        {
            string value = htmlCharStr;
            if (mCharStrToHtml.TryGetValue(htmlCharStr, out value) == false)
            {
                return htmlCharStr;
            }
            return value;
        }

    }
}
