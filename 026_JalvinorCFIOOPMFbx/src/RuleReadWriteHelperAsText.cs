/*
 * Converts test-plan rules between an XML rule element and an IRule, in both directions. Reading
 * starts at OpenRule, which moves to the next rule element and passes it to LoadRule. LoadRule
 * builds the rule from the element's attributes through LoadRuleAttributes, then walks the
 * element's subtree and sends each child element, by name, to a loader for loss thresholds,
 * maximum length, per-connector and per-splice loss, and connection and splice limits. Writing
 * mirrors this: WriteRule emits the attributes and then writes the child elements through
 * FbxWriterAsText helpers. Numbers are parsed and formatted with the invariant culture, so a file
 * reads the same under any locale.
 */
namespace Jalvinor.CF.IO.OPM.Fbx
{
    using System;
    using Jalvinor.CF.Settings;
    using Jalvinor.CF.TestData;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;
    using Jalvinor.CF;

    /// <summary>
    /// The RuleReadWriteHelperAsText class provides read/write/load/save support for rules in test plans.
    /// </summary>
    public static class RuleReadWriteHelperAsText
    {
        /// <summary>
        /// Reads the attribute under its current name and falls back to the older name only when
        /// the current one is absent. An attribute that is present but empty counts as found, so
        /// the fallback is skipped. Returns null when neither attribute exists.
        /// </summary>
        private static string GetNewNode(XmlReader reader, string newAttr, string oldAttr)
        {
            var data = reader.GetAttribute(newAttr);
            if (data == null)
            {
                data = reader.GetAttribute(oldAttr);
            }
            return data;
        }

        /// <summary>
        /// Adds one per-wavelength loss limit from the attributes of a loss-threshold element.
        /// Attributes are matched by name in any order, and others are ignored. A missing Min or
        /// Max keeps the LossData default. A malformed number throws FormatException.
        /// </summary>
        private static void LoadLossThresholds(IRule rule, XmlReader reader)
        {
            // Sentinel key for an element with no wavelength attribute, so such a limit is stored
            // under int.MaxValue rather than dropped.
            const int BAD_VALUE = int.MaxValue;
            int wave = BAD_VALUE;

            var lossData = new LossData();

            // Iterate through the attributes
            for (int i = 0; i < reader.AttributeCount; ++i)
            {
                // MoveToAttribute leaves the reader on the attribute node, so Name and Value below
                // refer to that attribute.
                reader.MoveToAttribute(i);

                if (reader.Name == FbxFormat.ATTR_WAVELENGTH)
                {
                    wave = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                }
                else if (reader.Name == FbxFormat.ATTR_MAX)
                {
                    lossData.Max = float.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                }
                else if (reader.Name == FbxFormat.ATTR_MIN)
                {
                    lossData.Min = float.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                }
            }

            // move latest to initial when done looking at all the attributes
            reader.MoveToElement();

            // add the entry if it is not already present
            if (!rule.LossThresholds.ContainsKey(wave))
            {
                // The first element for a wavelength wins. A later duplicate, such as a second
                // entry for 1310, is discarded without error.
                rule.LossThresholds.Add(wave, lossData);
            }
        }

        /// <summary>
        /// Reads the text of a max-length element into the rule's length threshold and converts it
        /// from the units named on the element, or from feet when there is no units attribute. With
        /// no units attribute, a text of 100 is stored as 100 feet through SetInUnits. An element
        /// with no text leaves Value empty, and the method returns without changing the rule.
        /// </summary>
        private static void LoadMaxLength(IRule rule, XmlReader reader)
        {
            const DistanceUnitTypes default_units = DistanceUnitTypes.Feet;

            // the units attribute belongs to the start element: read it before moving to the content
            var units = reader.GetAttribute(FbxFormat.ATTR_UNITS);

            // Consumes the start tag and moves to the content node, whose Value holds the number
            // text.
            reader.ReadStartElement();

            if(reader.Value.Length <= 0)
            {
                return;
            }

            DistanceUnitTypes units2 = default_units;

            // Found a units tag: use it:
            if (units != null)
            {
                units2 = (DistanceUnitTypes)StringEnum.Parse(false, typeof(DistanceUnitTypes), units);
            }

            // add the value
            // only add length value if it's non-empty
            if (reader.Value.Length > 0)
            {
                // Any non-None length threshold type already set is kept; only None is promoted to
                // Absolute once a length is present.
                rule.LengthThreshold.SetInUnits(
                    units2, float.Parse(reader.Value, NumberFormatInfo.InvariantInfo));

                // set if threshold is defined
                if (rule.LengthThresholdType == LengthThresholdTypes.None)
                    rule.LengthThresholdType = LengthThresholdTypes.Rule;
            }
            else
            {
                rule.LengthThreshold.RawMillimeters = int.MaxValue;
            }
        }

        /// <summary>
        /// Forwarder that writes each scalar child element, with its text value, through one call.
        /// </summary>
        private static void WriteElementAndValue(string element, string value, FbxWriterAsText writer)
        {
            writer.WriteElementStringHelper2(element, value);
        }

        /// <summary>
        /// Writes the max-length element only when a length is configured, because int.MaxValue
        /// millimetres marks no length. The value is written in the threshold's current units in
        /// invariant culture, so LoadRule's invariant float.Parse reads it back unchanged.
        /// </summary>
        private static void WriteLength(IRule rule, FbxWriterAsText writer)
        {
            // do NOT assume default length == zero and write it out 
            // always prefer NO configured lengths versus a default zero
            if (rule.LengthThreshold.RawMillimeters < int.MaxValue)
            {
                writer.WriteStartAndEnd(
                    FbxFormat.ELEM_MAX_LENGTH,
                    rule.LengthThreshold.InCurrentUnits.ToString(CultureInfo.InvariantCulture),
                    FbxFormat.ATTR_UNITS,
                    rule.LengthThreshold.DistanceUnits.ToString());
            }
        }

        /// <summary>
        /// Invariant formatting writes a value such as 0.75 as "0.75" under every locale, matching
        /// the invariant float.Parse in LoadRule.
        /// </summary>
        private static void WriteLossPerConnector(float value, FbxWriterAsText writer)
        {
            WriteElementAndValue(
                FbxFormat.ELEM_LOSS_PER_CONNECTOR,
                value.ToString(NumberFormatInfo.InvariantInfo),
                writer);
        }

        /// <summary>
        /// Uses the same invariant formatting as the connector loss, so LoadRule's float.Parse
        /// reads it back unchanged.
        /// </summary>
        private static void WriteLossPerSplice(float value, FbxWriterAsText writer)
        {
            WriteElementAndValue(
                FbxFormat.ELEM_LOSS_PER_SPLICE,
                value.ToString(NumberFormatInfo.InvariantInfo),
                writer);
        }

        /// <summary>
        /// Writes one element per wavelength, in the dictionary's enumeration order.
        /// </summary>
        private static void WriteLossThresholds(IRule rule, FbxWriterAsText writer)
        {
            foreach (KeyValuePair<int, LossData> entry in rule.LossThresholds)
            {
                WriteLossThreshold(entry.Key, entry.Value, writer);
            }
        }

        /// <summary>
        /// Each threshold is one element carrying wavelength, max and min attributes. These are the
        /// names LoadLossThresholds matches, so a written threshold reads back as the same key and
        /// values.
        /// </summary>
        private static void WriteLossThreshold(int wave, LossData value, FbxWriterAsText writer)
        {
            writer.WriteStartElement2(FbxFormat.ELEM_LOSS_THRESHOLD);
            writer.WriteAttributeString2(FbxFormat.ATTR_WAVELENGTH, wave.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_MAX, value.Max.ToString(NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString2(FbxFormat.ATTR_MIN, value.Min.ToString(NumberFormatInfo.InvariantInfo));
            writer.WriteEndElement2a(); // end loss threshold node
        }

        /// <summary>
        /// Called only for a positive count; the value is parsed back as an int by LoadRule.
        /// </summary>
        private static void WriteMaxConnections(int value, FbxWriterAsText writer)
        {
            WriteElementAndValue(
                FbxFormat.MAXIMUM_CONNECTIONS,
                value.ToString(NumberFormatInfo.InvariantInfo),
                writer);
        }

        /// <summary>
        /// Called only for a positive count, like WriteMaxConnections.
        /// </summary>
        private static void WriteMaxSplices(int value, FbxWriterAsText writer)
        {
            WriteElementAndValue(
                FbxFormat.MAXIMUM_SPLICES,
                value.ToString(NumberFormatInfo.InvariantInfo),
                writer);
        }

        /// <summary>
        /// Reads rule data from the reader.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> to use for reading from an FBX file.
        /// </param>
        /// <returns>
        /// Returns the rule instance that was read from the FBX file.
        /// </returns>
        /// <exception cref="FormatException">Thrown when the file being read is not properly formatted.</exception>
        public static IRule LoadRule(XmlReader reader)
        {
            IRule loadedRule = null;

            // Get the attributes
            if (reader != null)
            {
                // Attributes must be read while the reader is still on the rule's start element.
                // ReadSubtree below then covers that element and all its children.
                loadedRule = RuleReadWriteHelperAsText.LoadRuleAttributes(reader);

                // failed: don't process.
                if (loadedRule == null)
                {
                    return null;
                }
            }

            // LossThresholds may have been set in rule constructor
            // only create if its not already set
            if (loadedRule.LossThresholds == null)
            {
                // Ensures the dictionary exists so LoadLossThresholds can add entries to it.
                loadedRule.LossThresholds = new SortedList<int, Jalvinor.CF.TestData.LossData>();
            }

            // get the description and rule children
            using (XmlReader subtree = reader.ReadSubtree())
            {
                // The subtree reader's first Read lands on the rule element itself, then visits
                // every descendant node in document order. Unrecognised elements, text and
                // whitespace fall through the if-chain, so unknown children are ignored.
                while (subtree.Read())
                {
                    // skip the rule node itself
                    if (subtree.Name == FbxFormat.ELEM_RULE)
                    {
                        continue;
                    }
                    // End tags carry the same names as start tags. Without this skip, a closing
                    // loss-threshold tag would reach LoadLossThresholds and add an empty entry
                    // under int.MaxValue.
                    if (subtree.NodeType == XmlNodeType.EndElement)
                    {
                        continue;
                    }
                    if (subtree.Name == FbxFormat.ELEM_LOSS_THRESHOLD)
                    {
                        LoadLossThresholds(loadedRule, subtree);
                    }
                    else if (subtree.Name == FbxFormat.ELEM_MAX_LENGTH)
                    {
                        RuleReadWriteHelperAsText.LoadMaxLength(loadedRule, subtree);
                    }
                    else if (subtree.Name == FbxFormat.ELEM_LOSS_PER_CONNECTOR)
                    {
                        // ReadStartElement moves onto the text node so Value is the number. The
                        // loop's next Read then lands on the end tag, which is skipped. An element
                        // without text makes float.Parse throw FormatException.
                        subtree.ReadStartElement();
                        if (loadedRule != null)
                        {
                            loadedRule.LossPerConnectionThreshold = float.Parse(subtree.Value, NumberFormatInfo.InvariantInfo);
                        }
                    }
                    else if (subtree.Name == FbxFormat.ELEM_LOSS_PER_SPLICE)
                    {
                        subtree.ReadStartElement();
                        if (loadedRule != null)
                        {
                            loadedRule.LossPerSpliceThreshold = float.Parse(subtree.Value, NumberFormatInfo.InvariantInfo);
                        }
                    }
                    else if (subtree.Name == FbxFormat.MAXIMUM_CONNECTIONS)
                    {
                        subtree.ReadStartElement();
                        // Parsed as an integer, so a value such as "2.5" throws FormatException.
                        loadedRule.MaxConnections = int.Parse(subtree.Value, NumberFormatInfo.InvariantInfo);
                    }
                    else if (subtree.Name == FbxFormat.MAXIMUM_SPLICES)
                    {
                        subtree.ReadStartElement();
                        loadedRule.MaxSplices = int.Parse(subtree.Value, NumberFormatInfo.InvariantInfo);
                    }
                }
            }

            return loadedRule;
        }

        /// <summary>
        /// Loads the rule attributes.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> to use for reading from an FBX file.
        /// </param>
        /// <returns>
        /// Returns the Rule loaded from the FBX file.
        /// </returns>
        public static IRule LoadRuleAttributes(XmlReader reader)
        {
            var name1 = reader.GetAttribute(FbxFormat.ATTR_NAME);
            // A missing name becomes an empty string. That empty string is also what
            // ConvertFromOldAppType receives for an unnamed rule.
            var name = name1 != null ? name1 : string.Empty;

            // old rule type goes with old types: try that first
            // just intialize to "Acceptance" if not defined!
            var type = reader.GetAttribute(FbxFormat.ATTR_RULE_CAT_TYPE);
            ATRulesTypes cat = type != null ? StringEnum.GetEnum<ATRulesTypes>(type) : ATRulesTypes.None;

            // if no category type is given then this is the old rule format: check the loss type
            if (type == null)
            {
                // The category is derived from the old loss type together with the rule name. If
                // neither attribute exists, Acceptance remains.
                type = reader.GetAttribute(FbxFormat.ATTR_LOSS_TYPE);
                if (type != null)
                {
                    cat = RuleList.ConvertFromOldAppType(type, name);
                }
            }

            // WriteRule writes only the older standards attribute name, so files written here are
            // read through the fallback. When neither name exists, the standards type is None.
            type = GetNewNode(reader, FbxFormat.ATTR_STANDARDS_TYPE, FbxFormat.ATTR_STD_TYPE);
            var standards = type != null ? (int) StringEnum.GetEnum<ATStandardsTypes>(type) : (int) ATStandardsTypes.NotSet;

            // set up data
            IRule loadedRule = new Rule();
            loadedRule.StandardsType = (ATStandardsTypes) standards;
            loadedRule.RuleType = cat;
            loadedRule.Name = name;
            // Only Passfail rules start as editable. The attribute loop below runs afterwards, so
            // an explicit editable attribute overrides this default.
            loadedRule.IsEditable = cat == ATRulesTypes.User;

            // get all supportd attributes
            for (int i = 0; i < reader.AttributeCount; ++i)
            {
                reader.MoveToAttribute(i);

                // for minor rev s114, the fiber type is switched to test port type
                if (reader.Name == FbxFormat.ATTR_FIBER_TYPE || reader.Name == FbxFormat.ATTR_TESTPORT_TYPE)
                {
                    // The older fiber-type name and the newer test-port name both set FiberType.
                    // If both are present, the one later in attribute order wins.
                    loadedRule.FiberType = StringEnum.GetEnum<FiberTypes>(reader.Value);
                }
                else if (reader.Name == FbxFormat.ATTR_UNITS)
                {
                    loadedRule.PowerUnit = StringEnum.GetEnum<PowerUnits>(reader.Value);
                }
                else if (reader.Name == FbxFormat.ATTR_DESCRIPTION)
                {
                    loadedRule.Description = reader.Value;
                }
                else if (reader.Name == FbxFormat.ATTR_LENGTH_THRESH_TYPE)
                {
                    // None is promoted to Absolute when the threshold already reports IsValid.
                    // This matches the promotion LoadMaxLength applies when it reads a length.
                    loadedRule.LengthThresholdType = StringEnum.GetEnum<LengthThresholdTypes>(reader.Value);
                    // adjust if only value
                    if((loadedRule.LengthThreshold.IsValid) 
                        && (loadedRule.LengthThresholdType == LengthThresholdTypes.None))
                    {
                        loadedRule.LengthThresholdType = LengthThresholdTypes.Rule;
                    }
                }
                else if (reader.Name == FbxFormat.ATTR_TYPE || reader.Name == FbxFormat.ATTR_LOSS_THRESH_TYPE)
                {
                    // Either the generic type name or the loss-threshold-type name sets
                    // RuleLossType. WriteRule writes the latter.
                    loadedRule.RuleLossType = StringEnum.GetEnum<RuleLossTypes>(reader.Value);
                }
                else if (reader.Name == FbxFormat.ATTR_SPEC_FIBERTYPE)
                {
                    loadedRule.SpecificFiberType = StringEnum.GetEnum<FiberTypeActual>(reader.Value);
                }
                else if (reader.Name == FbxFormat.ATTR_RULE_USE_TYPE)
                {
                    loadedRule.UseType = StringEnum.GetEnum<UseTypes>(reader.Value);
                }
                else if (reader.Name == FbxFormat.ATTR_RULE_REV)
                {
                    loadedRule.Rev = reader.Value;
                }
                else if (reader.Name == FbxFormat.ATTR_RULE_EDITABLE)
                {
                    // Any value starting with t or T counts as true, including the "True" that
                    // WriteRule writes from bool.ToString. Anything else, such as "yes", is false.
                    loadedRule.IsEditable = reader.Value.ToLower().StartsWith("t");
                }
                else if (reader.Name == FbxFormat.ATTR_VERSION_INFO)
                {
                    if (reader.Value.Length > 0)
                    {
                        // An empty attribute keeps the rule's existing Version. Otherwise
                        // System.Version parses the text and throws on malformed input; for
                        // example, "1" alone has no minor part.
                        loadedRule.Version = new Version(reader.Value);
                    }
                }
            }

            // move latest to initial when done looking at all the attributes
            reader.MoveToElement();

            return loadedRule;
        }

        /// <summary>
        /// Opens a rule from an FBX file.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> object to use to read from an FBX file.</param>
        /// <returns>Returns a Rule from an FBX file.</returns>
        public static IRule OpenRule(XmlReader reader)
        {
            Rule tmpCategory;
            // ReadToFollowing skips forward to the next rule start element anywhere after the
            // current position. If the document has none, the method returns null.
            if (reader.ReadToFollowing(FbxFormat.ELEM_RULE))
            {
                tmpCategory = (Rule)LoadRule(reader);
                return tmpCategory;
            }
            return null;
        }

        /// <summary>
        /// Writes the specified IRule to the FbxWriterAsText object.
        /// </summary>
        /// <param name="rule">The <see cref="IRule"/> to write.</param>
        /// <param name="writer">
        /// The <see cref="FbxWriterAsText"/> to use to write to an FBX file.
        /// </param>
        public static void WriteRule(IRule rule, FbxWriterAsText writer)
        {
            // Every attribute is written on the start element before any child, because
            // LoadRuleAttributes reads them all before LoadRule walks the children.
            writer.WriteStartElement2(FbxFormat.ELEM_RULE);
            writer.WriteAttributeString2(FbxFormat.ATTR_NAME, rule.Name);
            writer.WriteAttributeString2(FbxFormat.ATTR_FIBER_TYPE, rule.FiberType.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_UNITS, rule.PowerUnit.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_LOSS_THRESH_TYPE, rule.RuleLossType.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_DESCRIPTION, rule.Description);
            writer.WriteAttributeString2(FbxFormat.ATTR_RULE_USE_TYPE, rule.UseType.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_RULE_CAT_TYPE, rule.RuleType.ToString());
            // An empty revision writes no attribute at all.
            if (rule.Rev.Length > 0)
                writer.WriteAttributeString2(FbxFormat.ATTR_RULE_REV, rule.Rev);
            writer.WriteAttributeString2(FbxFormat.ATTR_STD_TYPE, rule.StandardsType.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_LENGTH_THRESH_TYPE, rule.LengthThresholdType.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_SPEC_FIBERTYPE, rule.SpecificFiberType.ToString());
            // bool.ToString gives "True" or "False", which the reader's leading-t test maps back
            // to the same value.
            writer.WriteAttributeString2(FbxFormat.ATTR_RULE_EDITABLE, rule.IsEditable.ToString());
            writer.WriteAttributeString2(FbxFormat.ATTR_VERSION_INFO, rule.Version.ToString());

            // Child order does not matter to LoadRule, which dispatches each child by element
            // name.
            writer.WriteEnd();
            WriteLossThresholds(rule, writer);
            WriteLength(rule, writer);
            // Connector and splice losses are written only for fiber-loss rules. For other rules,
            // a reread keeps whatever defaults the rule has.
            if (rule.IsFiberLoss)
            {
                WriteLossPerConnector(rule.LossPerConnectionThreshold, writer);
                WriteLossPerSplice(rule.LossPerSpliceThreshold, writer);
            }
            // A zero or negative limit is omitted, so a reread rule keeps its default for it.
            if (rule.MaxConnections > 0)
            {
                WriteMaxConnections(rule.MaxConnections, writer);
            }
            if (rule.MaxSplices > 0)
            {
                WriteMaxSplices(rule.MaxSplices, writer);
            }
            // Closes the rule element, so the children written above are nested inside it.
            writer.WriteEndElement2();
        }

        /// <summary>
        /// Wrapper to allow re-usable calls into enum-based classes:
        /// to simplify getting enum from the type
        /// </summary>
        /// <typeparam name="T">The generic enumeration type.</typeparam>
        /// <param name="type">The generic enumeration value to retrieve from a string.</param>
        /// <param name="data">The string data to parse to the enum value.</param>
        public static void SetEnumVar<T>(ref T type, string data) where T : struct
        {
            // Passes the caller's variable by ref to StringEnum.ParseEnumGeneric, so the parsed
            // value is written straight into that variable.
            StringEnum.ParseEnumGeneric<T>(ref type, data);
        }

    }
}
