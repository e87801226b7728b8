/*
 * Reads one pass/fail rule out of an XML document and writes one back through an XmlTextWriter.
 * Reading starts at OpenRule, which hands the first rule element to LoadRule. LoadRule first
 * builds the Rule from the element's attributes through LoadRuleAttributes. It then walks the
 * child elements and sends each one, by name, to the code that fills loss thresholds, maximum
 * length, per-connector and per-splice loss, and connection and splice limits. WriteRule goes the
 * other way: it writes the attributes, then loss thresholds, length and the single-value elements,
 * and leaves out a child element when its value marks it as unset. Numbers are mostly parsed and
 * written with the invariant culture, so a file reads the same under any locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using System.Xml;


namespace Jalvinor.CF.IO.OPM.Fbx
{
    /// <summary>
    /// Contains functionality needed to read AutoTest Fbx Rules
    /// </summary>
    public static class RuleReadWriteHelper
    {
        #region Public Functions
        /// <summary>
        /// Only the first rule element found anywhere in the document is read, and any further ones
        /// are ignored. Returns null when there is none; otherwise returns whatever LoadRule gives
        /// back.
        /// </summary>
        public static IRule OpenRule(XmlDocument xmlDoc)
        {
            XmlNodeList nl = xmlDoc.GetElementsByTagName(FbxFormat.ELEM_RULE); // Get rule node

            // no rule no operation 
            if (nl.Count < 1)
            {
                return null;
            }
            XmlNode el = nl[0];
            return LoadRule(el);
        }

        /// <summary>
        /// Fills the rule's length threshold from a max-length element. The units attribute
        /// defaults to long-distance units when it is absent. Example: text "2.5" with no units
        /// attribute sets 2.5 in long-distance units. Empty text sets the raw millimetres to
        /// int.MaxValue, the same marker that WriteLength treats as "no length limit" and skips.
        /// </summary>
        private static void LoadMaxLength(IRule rule, XmlNode lengthNode)
        {
            if (lengthNode.InnerText == null)
            {
                return;
            }
            DistanceUnitTypes units = DistanceUnitTypes.Kilometers;
            foreach (XmlAttribute xa in lengthNode.Attributes)
            {
                if (xa.Name == FbxFormat.ATTR_UNITS)
                {
                    units = (DistanceUnitTypes)StringEnum.Parse(false, typeof(DistanceUnitTypes), xa.Value);
                }
            }
            if (lengthNode.InnerText.Length > 0)
            {
                rule.LengthThreshold.SetInUnits(units, float.Parse(lengthNode.InnerText, CultureInfo.InvariantCulture));
                // Once a length is present, a None threshold type becomes Percentile, so the rule
                // still gets a length type even when its attributes gave none.
                if (rule.LengthThresholdType == LengthThresholdTypes.None)
                {
                    rule.LengthThresholdType = LengthThresholdTypes.Rule;
                }
            }
            else
            {
                rule.LengthThreshold.RawMillimeters = int.MaxValue;
            }
        }

        /// <summary>
        /// Empty text leaves MaxConnections unchanged. Otherwise the text is parsed with the
        /// current culture's integer rules, and non-numeric text throws FormatException.
        /// </summary>
        private static void LoadMaxConnections(IRule rule, XmlNode ConnectionsNode)
        {
            if (ConnectionsNode.InnerText == null)
            {
                return;
            }

            if (ConnectionsNode.InnerText.Length > 0)
            {
                rule.MaxConnections = int.Parse(ConnectionsNode.InnerText);
            }
        }

        /// <summary>
        /// Empty text leaves MaxSplices unchanged. Otherwise the text is parsed with the current
        /// culture's integer rules, and non-numeric text throws FormatException.
        /// </summary>
        private static void LoadMaxSplices(IRule rule, XmlNode SplicesNode)
        {
            if (SplicesNode.InnerText == null)
            {
                return;
            }

            if (SplicesNode.InnerText.Length > 0)
            {
                rule.MaxSplices = int.Parse(SplicesNode.InnerText);
            }
        }

        /// <summary>
        /// Get variables out of FBX XML
        /// </summary>
        /// <param name="ruleNode"></param>
        /// <returns></returns>
        public static IRule LoadRule(XmlNode ruleNode)
        {
            // Returns null when the node is null or when LoadRuleAttributes gives no rule.
            IRule rtnRule = null;
            if (ruleNode != null)
            {
                rtnRule = LoadRuleAttributes(ruleNode);
                if (null == rtnRule)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            // PARSE THE OPM 
            int nNumChildrenTemp = ruleNode.ChildNodes.Count;
            // A rule element with attributes but no child nodes at all is rejected with null, not
            // returned half-filled.
            if (nNumChildrenTemp < 1)
            {
                return null;
            }

            // LoadLossThresholds adds to this list, so the list must exist before the loop runs; a
            // list that the new Rule already holds is kept.
            if (rtnRule.LossThresholds == null)
            {
                rtnRule.LossThresholds = new SortedList<int, LossData>();
            }

            // Children are matched by element name, and anything unrecognised, such as whitespace,
            // comments or other elements, is skipped. A repeated single-value element overwrites
            // the earlier value. Loss thresholds are the exception: for them the first entry per
            // wavelength wins.
            for (int i = 0; i < nNumChildrenTemp; i++)
            {
                XmlNode nodeTemp = ruleNode.ChildNodes[i];
                if (nodeTemp.Name == FbxFormat.ELEM_LOSS_THRESHOLD)
                {
                    LoadLossThresholds(rtnRule, nodeTemp);
                }
                else if (nodeTemp.Name == FbxFormat.ELEM_MAX_LENGTH)
                {
                    LoadMaxLength(rtnRule, nodeTemp);
                }
                else if (nodeTemp.Name == FbxFormat.ELEM_LOSS_PER_CONNECTOR)
                {
                    if (rtnRule != null)
                    {
                        // float.Parse throws on empty or non-numeric text, and the exception
                        // leaves LoadRule. Unlike max length, this element is never accepted
                        // empty.
                        rtnRule.LossPerConnectionThreshold = float.Parse(nodeTemp.InnerText, CultureInfo.InvariantCulture);
                    }
                }
                else if (nodeTemp.Name == FbxFormat.ELEM_LOSS_PER_SPLICE)
                {
                    if (rtnRule != null)
                    {
                        rtnRule.LossPerSpliceThreshold = float.Parse(nodeTemp.InnerText, CultureInfo.InvariantCulture);
                    }
                }
                else if (nodeTemp.Name == FbxFormat.MAXIMUM_CONNECTIONS)
                {
                    // WriteRule writes this element only when the value is above zero. When the
                    // element is missing, MaxConnections keeps the value the Rule was created
                    // with.
                    rtnRule.MaxConnections = int.Parse(nodeTemp.InnerText, CultureInfo.InvariantCulture);
                }
                else if (nodeTemp.Name == FbxFormat.MAXIMUM_SPLICES)
                {
                    rtnRule.MaxSplices = int.Parse(nodeTemp.InnerText, CultureInfo.InvariantCulture);
                }
            }
            return rtnRule;
        }

        /// <summary>
        /// Builds one LossData from the wavelength, max and min attributes and stores it keyed by
        /// wavelength. A missing wavelength falls back to the key int.MaxValue, and a missing max
        /// or min keeps LossData's initial value. Example: wavelength "1310" with max "0.5" gives
        /// key 1310 and Max 0.5.
        /// </summary>
        private static void LoadLossThresholds(IRule rule, XmlNode lossNode)
        {
            int nWavelength = int.MaxValue;
            LossData ld = new LossData();
            int nAttrCount = lossNode.Attributes.Count;
            // PARSE THE ATTRIBUTES OF THE TYPE NODE
            for (int i = 0; i < nAttrCount; i++)
            {
                XmlAttribute attrTemp = lossNode.Attributes[i];
                if (attrTemp.Name == FbxFormat.ATTR_WAVELENGTH)
                {
                    nWavelength = int.Parse(attrTemp.Value, CultureInfo.InvariantCulture);
                }
                else if (attrTemp.Name == FbxFormat.ATTR_MAX)
                {
                    ld.Max = float.Parse(attrTemp.Value, CultureInfo.InvariantCulture);
                }
                else if (attrTemp.Name == FbxFormat.ATTR_MIN)
                {
                    ld.Min = float.Parse(attrTemp.Value, CultureInfo.InvariantCulture);
                }
            }
            // A duplicate wavelength is skipped rather than replacing the stored entry, so the
            // first element wins. SortedList keeps its keys ascending, and that is the order
            // WriteLossThresholds writes them in.
            if (!rule.LossThresholds.ContainsKey(nWavelength))
            {
                rule.LossThresholds.Add(nWavelength, ld); //Use add as order is important with this collection
            }
        }

        /// <summary>
        /// Looks up an attribute by its current name and falls back to the older name. The current
        /// name wins when both are present, and the result is null when neither is.
        /// </summary>
        private static XmlNode GetNewNode(XmlNode ruleNode, string newAttr, string oldAttr)
        {

            XmlNode nodeTemp = ruleNode.Attributes.GetNamedItem(newAttr);
            if (nodeTemp == null) // if it doesn't exist, it's before name change
            {
                nodeTemp = ruleNode.Attributes.GetNamedItem(oldAttr);
            }
            return nodeTemp;
        }

        /// <summary>
        /// Gets the rule attributes from an XML node.
        /// </summary>
        /// <param name="ruleNode"></param>
        /// <returns></returns>
        public static IRule LoadRuleAttributes(XmlNode ruleNode)
        {
            XmlNode nodeTemp = ruleNode.Attributes.GetNamedItem(FbxFormat.ATTR_NAME);
            // The name defaults to an empty string. It is read first because the old loss-type
            // conversion below needs it.
            string sTempName = nodeTemp != null ? nodeTemp.Value : string.Empty;
            nodeTemp = ruleNode.Attributes.GetNamedItem(FbxFormat.ATTR_RULE_CAT_TYPE);
            // Without a category attribute, the type starts as Undefined.
            ATRulesTypes ruleType = nodeTemp != null ? StringEnum.GetEnum<ATRulesTypes>(nodeTemp.Value) : ATRulesTypes.None;
            // Only when the category attribute is missing is the loss-type attribute converted,
            // together with the rule name, by RuleList.ConvertFromOldAppType. If neither attribute
            // exists, the type stays Undefined.
            if (nodeTemp == null)
            {
                nodeTemp = ruleNode.Attributes.GetNamedItem(FbxFormat.ATTR_LOSS_TYPE); // old version support 
                if (nodeTemp != null)
                {
                    ruleType = RuleList.ConvertFromOldAppType(nodeTemp.Value, sTempName);
                }
            }

            //in later format versions, new Standards enum will be used, for now it will be converted using older values
            nodeTemp = GetNewNode(ruleNode, FbxFormat.ATTR_STANDARDS_TYPE, FbxFormat.ATTR_STD_TYPE);
            ATStandardsTypes standard = nodeTemp != null ? StringEnum.GetEnum<ATStandardsTypes>(nodeTemp.Value) : ATStandardsTypes.NotSet;

            IRule rtnRule = new Rule();
            rtnRule.StandardsType = standard;
            rtnRule.RuleType = ruleType;
            rtnRule.Name = sTempName;
            // Only UserDefined rules start out editable. An explicit editable attribute met in the
            // loop below overrides this.
            rtnRule.IsEditable = (ruleType == ATRulesTypes.User) ? true : false;

            // PARSE THE ATTRIBUTES OF THE TYPE NODE
            int nAttrCount = ruleNode.Attributes.Count;
            //cycle through attributes
            for (int i = 0; i < nAttrCount; i++)
            {
                // Attributes are handled in document order. Several pairs of names set the same
                // property, so when both names of a pair appear, the later one wins.
                XmlAttribute attrTemp = ruleNode.Attributes[i];
                if (attrTemp.Name == FbxFormat.ATTR_FIBER_TYPE ||
                    attrTemp.Name == FbxFormat.ATTR_TESTPORT_TYPE)
                {
                    rtnRule.FiberType = StringEnum.GetEnum<FiberTypes>(attrTemp.Value);
                }
                else if (attrTemp.Name == FbxFormat.ATTR_UNITS ||
                   attrTemp.Name == FbxFormat.ELEM_POWER_UNITS)
                {
                    rtnRule.PowerUnit = StringEnum.GetEnum<PowerUnits>(attrTemp.Value);
                }
                else if (attrTemp.Name == FbxFormat.ATTR_DESCRIPTION)
                {
                    rtnRule.Description = attrTemp.Value;
                }
                else if (attrTemp.Name == FbxFormat.ATTR_LENGTH_THRESH_TYPE)
                {
                    // Attributes are read before any child element, so IsValid here sees the
                    // threshold as the new Rule created it, not the max-length value.
                    // LoadMaxLength applies the same None-to-Percentile switch later.
                    rtnRule.LengthThresholdType = StringEnum.GetEnum<LengthThresholdTypes>(attrTemp.Value); ;
                    if (rtnRule.LengthThreshold.IsValid && rtnRule.LengthThresholdType == LengthThresholdTypes.None)
                    {
                        rtnRule.LengthThresholdType = LengthThresholdTypes.Rule;
                    }
                }
                else if (attrTemp.Name == FbxFormat.ATTR_TYPE ||
                    attrTemp.Name == FbxFormat.ATTR_LOSS_THRESH_TYPE)
                {
                    rtnRule.RuleLossType = StringEnum.GetEnum<RuleLossTypes>(attrTemp.Value); ;
                }
                else if (attrTemp.Name == FbxFormat.ATTR_SPEC_FIBERTYPE)
                {
                    rtnRule.SpecificFiberType = StringEnum.GetEnum<FiberTypeActual>(attrTemp.Value);
                }
                else if (attrTemp.Name == FbxFormat.ATTR_RULE_USE_TYPE)
                {
                    rtnRule.UseType = StringEnum.GetEnum<UseTypes>(attrTemp.Value);
                }
                else if (attrTemp.Name == FbxFormat.ATTR_RULE_REV)
                {
                    rtnRule.Rev = attrTemp.Value;
                }
                else if (attrTemp.Name == FbxFormat.ATTR_RULE_EDITABLE)
                {
                    // Any value that starts with t or T counts as true. So "True", which WriteRule
                    // produces through bool.ToString, reads back as true, and every other value
                    // reads as false.
                    rtnRule.IsEditable = attrTemp.Value.ToLower().StartsWith("t");
                }
                else if (attrTemp.Name == FbxFormat.ATTR_VERSION_INFO)
                {
                    // Empty text leaves Version unset. Non-empty text must parse as a
                    // System.Version, such as "1.2.0", or the constructor throws.
                    if (attrTemp.Value.Length > 0)
                    {
                        rtnRule.Version = new Version(attrTemp.Value);
                    }
                }
            }
            return rtnRule;
        }
        /// <summary>
        /// Write a rule object into the current XML writer
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="writer"></param>
        public static void WriteRule(IRule rule, XmlTextWriter writer)
        {
            // The reader matches children by name, so the order written here is kept for the
            // file's layout and is not needed for reading.
            writer.WriteStartElement(FbxFormat.ELEM_RULE);

            // write the attributes
            writer.WriteAttributeString(FbxFormat.ATTR_NAME, rule.Name);
            writer.WriteAttributeString(FbxFormat.ATTR_FIBER_TYPE, rule.FiberType.ToString());
            // Power unit and loss type go out under the attribute names that LoadRuleAttributes
            // accepts as one half of each name pair.
            writer.WriteAttributeString(FbxFormat.ATTR_UNITS, rule.PowerUnit.ToString());
            writer.WriteAttributeString(FbxFormat.ATTR_LOSS_THRESH_TYPE, rule.RuleLossType.ToString());
            writer.WriteAttributeString(FbxFormat.ATTR_DESCRIPTION, rule.Description);
            writer.WriteAttributeString(FbxFormat.ATTR_RULE_USE_TYPE, rule.UseType.ToString());
            writer.WriteAttributeString(FbxFormat.ATTR_RULE_CAT_TYPE, rule.RuleType.ToString());
            // Rev must be non-null. When it is empty the attribute is omitted, and on reading Rev
            // keeps the Rule's initial value.
            if (rule.Rev.Length > 0)
            {
                writer.WriteAttributeString(FbxFormat.ATTR_RULE_REV, rule.Rev);
            }

            // The standard is written under the older attribute name, which LoadRuleAttributes
            // still reads through GetNewNode's fallback.
            writer.WriteAttributeString(FbxFormat.ATTR_STD_TYPE, rule.StandardsType.ToString());
            writer.WriteAttributeString(FbxFormat.ATTR_LENGTH_THRESH_TYPE, rule.LengthThresholdType.ToString());

            writer.WriteAttributeString(FbxFormat.ATTR_SPEC_FIBERTYPE, rule.SpecificFiberType.ToString());
            writer.WriteAttributeString(FbxFormat.ATTR_RULE_EDITABLE, rule.IsEditable.ToString());

            writer.WriteAttributeString(FbxFormat.ATTR_VERSION_INFO, rule.Version.ToString());

            WriteLossThresholds(rule, writer);

            // write the single parameters
            WriteLength(rule, writer);
            // Per-connector and per-splice loss are written only for fiber-loss rules. For other
            // rules these elements are absent, and loading leaves the two properties as the Rule
            // was created.
            if (rule.IsFiberLoss)
            {
                WriteLossPerConnector(rule.LossPerConnectionThreshold, writer);
                WriteLossPerSplice(rule.LossPerSpliceThreshold, writer);
            }

            // Zero or negative limits are left out, so reading the file back leaves MaxConnections
            // and MaxSplices at the Rule's initial values, not zero.
            if (rule.MaxConnections > 0)
            {
                WriteMaxConnections(rule.MaxConnections, writer);
            }

            if (rule.MaxSplices > 0)
            {
                WriteMaxSplices(rule.MaxSplices, writer);
            }

            writer.WriteEndElement(); // end of the rule element
        }

        private static void WriteNumberOfConnections(int value, XmlTextWriter writer)
        {
            WriteElementAndValue(FbxFormat.NUMBER_OF_CONNECTIONS, value.ToString(CultureInfo.InvariantCulture), writer);
        }

        private static void WriteLossPerConnector(float value, XmlTextWriter writer)
        {
            WriteElementAndValue(FbxFormat.ELEM_LOSS_PER_CONNECTOR,
                value.ToString(CultureInfo.InvariantCulture), writer);
        }

        private static void WriteLength(IRule rule, XmlTextWriter writer)
        {
            // int.MaxValue is the "no limit" marker that LoadMaxLength sets for empty text, so
            // such rules get no max-length element at all. Otherwise the value is written in the
            // threshold's current units, with the unit name as an attribute, so LoadMaxLength
            // reads it back in those same units.
            if (rule.LengthThreshold.RawMillimeters < int.MaxValue)
            {
                writer.WriteStartElement(FbxFormat.ELEM_MAX_LENGTH);
                writer.WriteAttributeString(FbxFormat.ATTR_UNITS, rule.LengthThreshold.DistanceUnits.ToString());
                // WriteValue formats the float by XML rules, which do not depend on the culture.
                writer.WriteValue(rule.LengthThreshold.InCurrentUnits);
                writer.WriteEndElement();
            }
        }

        private static void WriteLossThresholds(IRule rule, XmlTextWriter writer)
        {
            foreach (KeyValuePair<int, LossData> pair in rule.LossThresholds) 
            {
                WriteLossThreshold(pair.Key, pair.Value, writer);
            }
        }

        /// <summary>
        /// Writes the wavelength, max and min attributes that LoadLossThresholds reads back. Max
        /// and min use the invariant culture so the decimal separator stays a dot.
        /// </summary>
        private static void WriteLossThreshold(int wave, LossData value, XmlTextWriter writer)
        {
            writer.WriteStartElement(FbxFormat.ELEM_LOSS_THRESHOLD);
            writer.WriteAttributeString(FbxFormat.ATTR_WAVELENGTH, wave.ToString());
            writer.WriteAttributeString(FbxFormat.ATTR_MAX, value.Max.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(FbxFormat.ATTR_MIN, value.Min.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        private static void WriteMaxConnections(int value, XmlTextWriter writer)
        {
            WriteElementAndValue(FbxFormat.MAXIMUM_CONNECTIONS, value.ToString(CultureInfo.InvariantCulture), writer);
        }

        private static void WriteMaxSplices(int value, XmlTextWriter writer)
        {
            WriteElementAndValue(FbxFormat.MAXIMUM_SPLICES, value.ToString(CultureInfo.InvariantCulture), writer);
        }

        private static void WriteNumberOfSplices(int value, XmlTextWriter writer)
        {
            WriteElementAndValue(FbxFormat.NUMBER_OF_SPLICES, value.ToString(CultureInfo.InvariantCulture), writer);
        }

        private static void WriteLossPerSplice(float value, XmlTextWriter writer)
        {
            WriteElementAndValue(FbxFormat.ELEM_LOSS_PER_SPLICE,
                value.ToString(CultureInfo.InvariantCulture), writer);
        }

        /// <summary>
        /// The string is written as escaped element text between the start and end tags.
        /// </summary>
        private static void WriteElementAndValue(string element, string value, XmlTextWriter writer)
        {
            writer.WriteStartElement(element);
            writer.WriteValue(value);
            writer.WriteEndElement();
        }

        #region AuxFunctions
        /// <summary>
        /// Passes straight through to StringEnum.ParseEnumGeneric. The struct constraint limits T
        /// to value types.
        /// </summary>
        public static void SetEnumVar<T>(ref T type, string data) where T : struct
        {
            StringEnum.ParseEnumGeneric(ref type, data);
        }

        #endregion //AuxFunctions
        #endregion //Public Functions
    }
}
