/*
 * Turns the instrument's Setup XML into a CLaserInfoList, and also offers lighter readers that
 * pull single tables (pulse widths, averaging times, gain sets, ranges, laser keys) keyed by fibre
 * type and wavelength, plus hard-coded fallback tables and a wavelength-combination builder.
 * ParseDoc drives the main path. It checks the root name and schema version, then fills default
 * averaging times, per-fibre test options, the reserved block and each Wavelength element, in that
 * order, and hands the result to VerifyData. The parsers share helpers that read named attributes
 * into GenericValue dictionaries and check that every required name was found. Problems go through
 * LogError, which logs the details and returns an exception whose message is only the localized
 * header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvinor.CF.Settings;
using System.Xml;
using Jalvinor.CF.IO;
using Jalvinor.CF.TestData;
using System.Globalization;
using System.Drawing;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Holds no instance state, but it writes static values held elsewhere
    /// (OTDRConstants.MaxRangedB and CLaserInfoList.mFullAutoWavelengthIsScrollable), so effects of
    /// one parse outlive it and are overwritten by the next.
    /// </summary>
    public static class OTDRConfigHelper
    {
        /// <summary>
        /// Name of the attribute that carries an element's main value; nearly every reader here
        /// looks it up, and a missing one usually means the element is skipped or the whole parse
        /// throws.
        /// </summary>
        private const string VALUE_ATTRIBUTE_NAME = "val";
        private const string TYPE_ATTRIBUTE_NAME = "type";
        private const string LASER_ATTRIBUTE_NAME = "laserEnable";

        /// <summary>
        /// Read once when the class is first used; every exception LogError builds carries only
        /// this text, while the detailed message goes to the default log.
        /// </summary>
        private static readonly string ErrorMsgHeader = Localizer.GetString("ConfigFileError");

        public static readonly System.Version CURRENT_SCHEMA_VERSION = new Version("0.0.0.10");

        #region helpers
        private const string ROOT_NODE = "Setup";
        private const string WL_ARRAY_NODE = "Wavelength";

        /// <summary>
        /// Collects the val of every Range under the wavelength's Ranges element, in document order
        /// and with duplicates kept. Each Range must also carry integer pw and avgTime attributes,
        /// or the whole call throws.
        /// </summary>
        private static List<int> GetAllRanges(System.Xml.XmlNode wavelengthRoot)
        {
            List<int> ranges = new List<int>();
            int rangevalue;
            foreach (System.Xml.XmlNode node in wavelengthRoot.ChildNodes)
            {
                if (node.Name.CompareTo(RANGE_ROOT_NODE) == 0)
                {
                    foreach (System.Xml.XmlNode childnode in node.ChildNodes)
                    {
                        if (childnode.Name.CompareTo(RANGE_ARRAY_NODE) == 0)
                        {
                            // A missing val makes GetNamedItem return null, so the Value access
                            // throws and no partial list is returned.
                            rangevalue = Int32.Parse(childnode.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                            ranges.Add(rangevalue);
                            Int32.Parse(childnode.Attributes.GetNamedItem(PW_ATTR).Value);
                            Int32.Parse(childnode.Attributes.GetNamedItem(AVGTIME_ATTR).Value);

                        }
                    }
                }
            }

            return ranges;
        }

        private const string RANGE_ROOT_NODE = "Ranges";
        private const string RANGE_ARRAY_NODE = "Range";
        private const string RANGE_ATTR = "range";
        private const string BC_ATTR = "bc";
        private const string GIR_ATTR = "gir";
        private const string PW_ATTR = "pw";
        private const string AVGTIME_ATTR = "avgTime";
        private const string ACQUISITION_OFFSET_ATTR = "acqOffset";
        private const string DECIMAL_PLACES_ATTR = "dec";
        /// <summary>
        /// Builds a map from each Range's val to the list ReadArray finds under that Range, e.g.
        /// &lt;Range val="1000"&gt;&lt;PulseWidths&gt;&lt;PulseWidth val="100"/&gt;&lt;PulseWidth
        /// val="300"/&gt;&lt;/PulseWidths&gt;&lt;/Range&gt; gives {1000: [100, 300]}. The converter
        /// turns each item's text into T, so the same walk serves integer pulse widths, averaging
        /// times and string gain sets.
        /// </summary>
        private static Dictionary<int, List<T>> GetArrayAllRanges<T>(XmlNode wavelengthRoot, string rootNode, string arrayNode, Converter<string, T> converter)
        {
            Dictionary<int, List<T>> ranges = new Dictionary<int, List<T>>();
            int rangevalue = -1;

            foreach (XmlNode node in wavelengthRoot.ChildNodes)
            {
                if (node.Name.CompareTo(RANGE_ROOT_NODE) == 0)
                {
                    foreach (XmlNode childnode in node.ChildNodes)
                    {
                        if (childnode.Name.CompareTo(RANGE_ARRAY_NODE) == 0)
                        {
                            // Read the value from the node
                            rangevalue = Int32.Parse(childnode.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                            // Dictionary.Add throws on a second Range with the same val under one
                            // wavelength. A Range with no matching array root still gets an entry
                            // holding an empty list.
                            ranges.Add(rangevalue, ReadArray<T>(rootNode, arrayNode, childnode, converter));
                        }
                    }
                }
            }

            return ranges;
        }

        /// <summary>
        /// Returns the converted val of every arrayItemName child under each arrayRootName child of
        /// the given Range node, in document order; several root elements are concatenated into one
        /// list. An item lacking val throws from the null lookup.
        /// </summary>
        private static List<T> ReadArray<T>(string arrayRootName, 
            string arrayItemName, XmlNode rangeRootNode, Converter<string, T> conversion)
        {
            List<T> pws = new List<T>();
            T pw;

            foreach (XmlNode node in rangeRootNode.ChildNodes)
            {
                if (node.Name.CompareTo(arrayRootName) == 0)
                {
                    foreach (XmlNode childnode in node.ChildNodes)
                    {
                        XmlAttributeCollection attributes = childnode.Attributes;
                        if (childnode.Name.CompareTo(arrayItemName) == 0)
                        {
                            pw = conversion(childnode.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                            pws.Add(pw);

                        }
                    }
                }
            }

            return pws;

        }

        /// <summary>
        /// Parses the node's own Value (an attribute or text node, not an element) with the current
        /// culture. On failure it logs, returns false and leaves val at float.MaxValue.
        /// </summary>
        private static bool ConvertFloat(XmlNode node, out  float val)
        {
            val = float.MaxValue ;
            try
            {
                val = float.Parse(node.Value);
                return true;
            }
            catch (Exception error)
            {
                string message = string.Format("Node {0} contained invalid int value {1}",
                                               node.Name, node.Value);
                ExceptionLogger.AddToDefLog(error, message, true);
            }

            return false;
        }

        /// <summary>
        /// Converts to an int
        /// Assumes strings in the node contain "val" attribute
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static int ConvertInt(XmlNode node)
        {
            // Any failure, including a missing val surfacing as an exception from ConvertString,
            // is logged and turned into 0, so a caller cannot tell a bad value from a real zero.
            try
            {
                return int.Parse(ConvertString(node));                                
            }
            catch (Exception error)
            {
                string message = string.Format("Node {0} contained invalid int value {1}",
                                               node.Name, node.Value);
                ExceptionLogger.AddToDefLog(error, message, true);
            }

            return 0;
        }

        /// <summary>
        /// Converts to a string
        /// Assumes strings in the node contain "val" attribute
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static string ConvertString(XmlNode node)
        {
            // No null check: an element without val throws here.
            return node.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value;
        }

        /// <summary>
        /// Returns the attribute's raw text; a missing or empty attribute counts as absent, is
        /// reported through LogError without an exception and returns false with attrVal empty. No
        /// conversion happens, so any non-empty text is accepted.
        /// </summary>
        private static bool ParseAttribute(XmlNode node, string attrName, out string attrVal)
        {
            attrVal = string.Empty;
            XmlNode attrVal_node = node.Attributes.GetNamedItem(attrName);
            if (attrVal_node == null || attrVal_node.Value == null || attrVal_node.Value == string.Empty)
            {
                string message = string.Format("{0} - {1} attribute tag not found",
                                   node.Name,
                                   attrName);
                LogError(message, true, false);
                return false;
            }
            try
            {
                attrVal = attrVal_node.Value;
            }
            catch (Exception error)
            {
                string message = string.Format("{0} - {1} attribute value ({2}) is invalid: {3}",
                                   node.Name,
                                   attrName,
                                   attrVal_node.Value,
                                   error.Message);
                LogError(message);
                return false;

            }
            return true;
        }

        /// <summary>
        /// Takes the first AveragingTimes child that yields at least one value and stores its list
        /// on the range; an empty AveragingTimes is passed over and a later one tried. Returns
        /// false if none qualifies, letting the caller fall back to the defaults.
        /// </summary>
        private static bool ParseAvgTimes(XmlNodeList nodes, CRange range)
        {
            List<int> avgTimes;
            foreach (XmlNode node in nodes)
            {
                if (node.Name == AVG_ROOT_NODE)
                {
                    // ParseArray reads val from every child, so <AveragingTime
                    // val="10"/><AveragingTime val="30"/> gives [10, 30]; the child element name
                    // is not checked.
                    avgTimes = ParseArray<int, GenericInt>(AVG_ROOT_NODE, VALUE_ATTRIBUTE_NAME, node); 
                    if (avgTimes.Count > 0)
                    {
                        range.mAvgTimes = avgTimes;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a hexadecimal ARGB colour into mGraphColor. A missing, empty or unparsable
        /// attribute returns false and leaves the colour untouched; ParseWavelength ignores the
        /// result, so the colour is optional.
        /// </summary>
        private static bool ParseColor(XmlNode node, string attrName, CLaserInfo laserInfo)
        {
            XmlNode attrVal_node = node.Attributes.GetNamedItem(attrName);
            if (attrVal_node == null || attrVal_node.Value == null || attrVal_node.Value == string.Empty)
            {
                string message = string.Format("{0} - {1} attribute tag not found",
                                   node.Name,
                                   attrName);
                LogError(message, true, false);
                return false;
            }
            try
            {
                // HexNumber parses into a 32-bit int, so "FF0000FF" becomes -16776961, which
                // FromArgb reads as alpha FF, red 00, green 00, blue FF: opaque blue. Six digits
                // such as "0000FF" leave alpha at 0, a fully transparent colour.
                laserInfo.mGraphColor = Color.FromArgb(int.Parse(attrVal_node.Value, NumberStyles.HexNumber));
            }
            catch (Exception error)
            {
                string message = string.Format("{0} - {1} attribute value ({2}) is invalid: {3}",
                                   node.Name,
                                   attrName,
                                   attrVal_node.Value,
                                   error.Message);
                LogError(message, true, false);
                return false;

            }
            return true;
        }

        /// <summary>
        /// Same search as the per-range version, but stores the first non-empty AveragingTimes list
        /// found directly under Setup as mDefaultAverageTimes, the fallback copied into ranges that
        /// declare none.
        /// </summary>
        private static bool ParseDefaultAvgTimes(XmlNodeList nodes, CLaserInfoList laserInfos)
        {
            List<int> avgTimes;
            foreach (XmlNode node in nodes)
            {
                if (node.Name == AVG_ROOT_NODE)
                {
                    avgTimes = ParseArray<int, GenericInt>(AVG_ROOT_NODE, VALUE_ATTRIBUTE_NAME, node);
                    if (avgTimes.Count > 0)
                    {
                        laserInfos.mDefaultAverageTimes = avgTimes;
                        return true;
                    }
                }
            }
            return false;
        }
        private const string AUTO_EVENTS_ALGORITHM_ATTR = "AutoEvents";
        /// <summary>
        /// Reads the AutoEvents attribute through StringEnum.GetEnum. None is both the starting
        /// value and the failure marker, so text that maps to None counts as invalid. With
        /// throwOnError the problem is logged and thrown; without it the method returns false and
        /// leaves algorithm at None.
        /// </summary>
        private static bool ParseAlgorithm(XmlNode node, string attrName, out AutoEventsAlgorithm algorithm, bool throwOnError)
        {
            algorithm = AutoEventsAlgorithm.None;
            XmlNode algorithmNode = node.Attributes.GetNamedItem(attrName);
            if (algorithmNode == null)
            {
                if (throwOnError)
                {
                    string message = string.Format("{0} - {1} attribute tag not found defining Auto Events algorithm",
                                                node.Name,
                                                attrName);
                    throw LogError(message, true, true);
                }
                return false;
            }
            algorithm = StringEnum.GetEnum<AutoEventsAlgorithm>(algorithmNode.Value);
            if (algorithm == AutoEventsAlgorithm.None)
            {
                if (throwOnError)
                {
                    string message = string.Format("{0} - '{1}' invalid attribute value {2} defining Auto Events algorithm",
                                                node.Name,
                                                attrName,
                                                algorithmNode.Value);
                    throw LogError(message, true, true);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the attribute text to FiberTypes, treating 0 as unrecognised. Both a missing and an
        /// unrecognised value are logged and thrown, so the method either returns true or throws.
        /// </summary>
        private static bool ParseFiberType(XmlNode node, string attrName, out FiberTypes fiberType)
        {
            fiberType = 0;

            XmlNode fiberTypeNode = node.Attributes.GetNamedItem(attrName);
            if (fiberTypeNode == null)
            {
                string message = string.Format("{0} - {1} attribute tag not found defining Test Port",
                                                node.Name,
                                                attrName);
                throw LogError(message, true, true);
            }
            fiberType = StringEnum.GetEnum<FiberTypes>(fiberTypeNode.Value);
            if (fiberType == 0)
            {
                string message = string.Format("{0} - '{1}' invalid attribute value {2} defining Test Port",
                                                node.Name,
                                                attrName,
                                                fiberTypeNode.Value);
                throw LogError(message, true, true);
            }
            return true;
        }

        private const string RESERVED_NODE = "Reserved";
        private const string ITEM_NODE = "Item";
        private const string NUM_ATTR = "num";
        /// <summary>
        /// Fills mReservedBlock from a comma-separated val. Each Reserved element replaces the
        /// array, so the last one wins. A Reserved element without val stops the scan and fails the
        /// call.
        /// </summary>
        private static bool ParseReserved(XmlNodeList nodes, CLaserInfoList laserInfos)
        {
            string message = string.Empty;

            string[] values;
            foreach (XmlNode node in nodes)
            {

                if (node.Name != RESERVED_NODE)
                    continue;
                XmlNode val = node.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME);
                if (val == null)
                {
                    message = string.Format("ParseReserved: invalid attribute - {0}",
                                            VALUE_ATTRIBUTE_NAME);
                    break;
                }
                // Split keeps empty entries, so "1,,3" gives three slots with the middle one
                // failing to parse; "1, 2,65535" gives {1, 2, 65535} because ushort.Parse allows
                // surrounding spaces by default.
                values = val.Value.Split(new char[] { ',' });
                laserInfos.mReservedBlock = new ushort[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    try
                    {
                        // A bad entry such as "70000" (above ushort.MaxValue) or "x" leaves 0 in
                        // its slot and adds a line to the message, so the array keeps its length
                        // but the call still fails at the end.
                        laserInfos.mReservedBlock[i] = ushort.Parse(values[i]);
                    }
                    catch
                    {
                        if (message == string.Empty)
                        {
                            message = "ParseReserved: ";
                        }
                        message += string.Format("\r\ninvalid value ({0}) for {1}",
                                                    values[i],
                                                    VALUE_ATTRIBUTE_NAME);
                    }
                }
                

            }

            if (message != string.Empty)
            {
                LogError(message);
                return false;
            }
            return true;
        }

        private const string TEST_OPTIONS_NODE = "TestOptions";
        private const string TEST_OPTION_NODE = "TestOption";
        private const string FULL_AUTO_CAN_SCROLL = "FAScroll";
        private const string ORDER_NODE = "Order";

        /// <summary>
        /// Stores one TestOption's order list under its val string in the fibre's dictionary. A
        /// TestOption with no order entries returns false and adds nothing; a repeated val replaces
        /// the earlier list.
        /// </summary>
        private static bool ParseTestOption(XmlNode testOptionNode,
                                            Dictionary<string, List<int>> comboTestOrder)
        {
            string message;
            if (comboTestOrder == null)
            {
                message = string.Format("ParseTestOption: ComboTestOrder is null");
                LogError(message, true, false);
                return false;
            }

            XmlNode ordered = testOptionNode.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME);
            if (ordered == null || ordered.Value == string.Empty || ordered.Value == null)
            {
                message = string.Format("ParseTestOption: {0} has no {1} attribute",
                                        testOptionNode.Name,
                                        VALUE_ATTRIBUTE_NAME);
                LogError(message, true, false);
                return false;
            }

            string combo = ordered.Value;
            // ParseArray walks the TestOption's direct children, so <TestOption
            // val="1310/1550"><Order val="1550"/><Order val="1310"/></TestOption> stores [1550,
            // 1310] under "1310/1550"; a repeated value is moved to the end.
            List<int> testOrder = ParseArray<int, GenericInt>(ORDER_NODE, VALUE_ATTRIBUTE_NAME, testOptionNode);
            if (testOrder.Count > 0)
            {
                if (comboTestOrder.ContainsKey(combo))
                {
                    comboTestOrder.Remove(combo);
                }
                comboTestOrder.Add(combo, testOrder);
            }

            return testOrder.Count > 0;

        }

        /// <summary>
        /// Runs every TestOptions element under Setup. One failing element marks the result false
        /// but does not stop the others; ParseDoc throws on false.
        /// </summary>
        private static bool ParseTestOptions(XmlNodeList nodes, CLaserInfoList laserInfos)
        {
            bool success = true;
            foreach (XmlNode node in nodes)
            {
                if (node.Name != TEST_OPTIONS_NODE)
                    continue;
                if (!ParseTestOptions(node, laserInfos))
                    success = false;
            }
            return success;
        }

        /// <summary>
        /// Applies one TestOptions element to the fibre named in its val: the shared full-auto
        /// scroll flag, the auto-range wavelength and data point count, the Auto Events algorithm
        /// and the test orders. Returns true only if at least one TestOption child produced an
        /// order list.
        /// </summary>
        private static bool ParseTestOptions(XmlNode testOptionsNode, CLaserInfoList laserInfos)
        {
            FiberTypes fiber;
            if (!ParseFiberType(testOptionsNode, VALUE_ATTRIBUTE_NAME, out fiber))
            {
                return false;
            }
            // mFullAutoWavelengthIsScrollable is static, so this flag is shared by every
            // CLaserInfoList, not only the one being built; remove-then-add overwrites any earlier
            // value for the fibre.
            if (CLaserInfoList.mFullAutoWavelengthIsScrollable.ContainsKey(fiber))
            {
                CLaserInfoList.mFullAutoWavelengthIsScrollable.Remove(fiber);
            }
            XmlNode fullAutoScrollNode = testOptionsNode.Attributes.GetNamedItem(FULL_AUTO_CAN_SCROLL);
            // FAScroll is compared case-insensitively: "True" or "TRUE" enable scrolling, while
            // any other text or a missing attribute disables it.
            bool scrollable = fullAutoScrollNode != null && fullAutoScrollNode.Value.ToLower() == "true";
            CLaserInfoList.mFullAutoWavelengthIsScrollable.Add(fiber, scrollable);
            
            List<string> attrNames = new List<string>(2);
            attrNames.Add(AUTO_RANGE_WAVELENGTH_ATTR);
            attrNames.Add(NUM_TEST_DATA_POINTS_ATTR);
            Dictionary<string, GenericValue<int, GenericInt>> attrValues = ParseAttrValues<int, GenericInt>(attrNames, testOptionsNode);

            // Both AutoRangeWavelength and NumDataPoints must be present; if either is missing,
            // neither is updated and any earlier values for the fibre stay. ParseWavelength later
            // reads mNumDataPoints[fiber] as the fallback for ranges without their own count.
            if (VerifyAttrValues<int,GenericInt>(attrNames, attrValues, testOptionsNode, true))
            {
                if (laserInfos.mAutoRangeWavelengths.ContainsKey(fiber))
                {
                    laserInfos.mAutoRangeWavelengths.Remove(fiber);
                }
                if (laserInfos.mNumDataPoints.ContainsKey(fiber))
                {
                    laserInfos.mNumDataPoints.Remove(fiber);
                }
                laserInfos.mAutoRangeWavelengths.Add(fiber, (int)attrValues[AUTO_RANGE_WAVELENGTH_ATTR]);
                int nNumDataPoints = (int)attrValues[NUM_TEST_DATA_POINTS_ATTR];
                laserInfos.mNumDataPoints.Add(fiber, (uint)nNumDataPoints);
            }

            if (!laserInfos.mComboTestOrders.ContainsKey(fiber))
            {
                laserInfos.mComboTestOrders.Add(fiber, new Dictionary<string, List<int>>());
            }
            // A second TestOptions element for the same fibre starts from an empty order map, so
            // only its own TestOption children count.
            laserInfos.mComboTestOrders[fiber].Clear();

            AutoEventsAlgorithm algorithm = AutoEventsAlgorithm.None;
            // With throwOnError set, a TestOptions element lacking a valid AutoEvents attribute
            // aborts the whole parse; the fibre-level algorithm stored here is later copied to
            // wavelengths that give none of their own.
            if (ParseAlgorithm(testOptionsNode, AUTO_EVENTS_ALGORITHM_ATTR, out algorithm, true))
            {
                if (laserInfos.mFiberTypeAlgorithms.ContainsKey(fiber))
                {
                    laserInfos.mFiberTypeAlgorithms.Remove(fiber);
                }
                laserInfos.mFiberTypeAlgorithms.Add(fiber, algorithm);
            }
             
            string message;
            foreach (XmlNode node in testOptionsNode.ChildNodes)
            {
                // A failing TestOption is logged and skipped; its siblings are still read.
                if (node.Name == TEST_OPTION_NODE &&
                    !ParseTestOption(node, laserInfos.mComboTestOrders[fiber]))
                {
                    message = string.Format("ParseTestOption: {0} {1} contains invalid {2} element",
                                            TEST_OPTIONS_NODE,
                                            fiber,
                                            TEST_OPTION_NODE);
                    LogError(message, true, false);
                }
            }

            return laserInfos.mComboTestOrders[fiber].Count > 0;
        }

        /// <summary>
        /// Builds a CLaserInfo for each Wavelength element and adds only those ParseWavelength
        /// accepted. A skipped element makes the result false, but ParseDoc ignores it and leaves
        /// the judgement to VerifyData.
        /// </summary>
        private static bool ParseWavelengths(XmlNodeList nodes, CLaserInfoList laserInfos)
        {
            bool success = true;
            CLaserInfo laserInfo;
            foreach (XmlNode node in nodes)
            {
                if (node.Name != WL_ARRAY_NODE)
                    continue;
                laserInfo = null;
                if (!ParseWavelength(node, out laserInfo, laserInfos))
                {
                    success = false;
                }
                else
                {
                    laserInfos.Add(laserInfo);
                }
            }

            return success;
        }

        
        private const string AUTO_RANGE_WAVELENGTH_ATTR = "AutoRangeWavelength";
        private const string NUM_TEST_DATA_POINTS_ATTR = "NumDataPoints";
        private const string COLOR_ATTR = "color";
        /// <summary>
        /// Turns one Wavelength element into a CLaserInfo with its ranges, pulse widths and gain
        /// info. Returns false, with no CLaserInfo, when the fibre offers no test wavelengths or
        /// this wavelength is not among them; structural errors throw. It reads per-fibre data
        /// point counts, algorithms and default averaging times from laserInfos, so
        /// ParseTestOptions and ParseDefaultAvgTimes must run first.
        /// </summary>
        private static bool ParseWavelength(XmlNode wavelengthNode, out CLaserInfo laserInfo, CLaserInfoList laserInfos)
        {
            laserInfo = null;
            List<string> attrNames;
            Dictionary<string, GenericValue<int, GenericInt>> attrValues;
            string message = string.Empty;
            string format;
            if (wavelengthNode == null || wavelengthNode.Name.CompareTo(WL_ARRAY_NODE) != 0)
            {
                message = string.Format("ParseWavelength: node is not properly set up - {1} is missing",
                                        WL_ARRAY_NODE);
                throw LogError(message);
            }

            FiberTypes fiber;
            if (!ParseFiberType(wavelengthNode, TYPE_ATTRIBUTE_NAME, out fiber))
            {
                return false;
            }

            // Wavelengths outside the fibre's test list are dropped without a message, e.g. a
            // SingleMode 1625 element when that fibre's list holds only 1310 and 1550.
            List<int> testWavelengths = laserInfos.GetTestWavelengths(fiber);
            if (testWavelengths == null || testWavelengths.Count <= 0)
            {
                return false;
            }

            attrNames = new List<string>(3);
            attrNames.Add(VALUE_ATTRIBUTE_NAME);
            attrNames.Add(LASER_ATTRIBUTE_NAME);
            attrNames.Add(RANGE_ATTR);
            attrNames.Add(ACQUISITION_OFFSET_ATTR);

            // All four of val, laserEnable, range and acqOffset must be present, because the
            // three-argument check demands every listed name; a missing one throws. A present but
            // non-integer value throws earlier, inside ParseAttrValues.
            attrValues = ParseAttrValues<int, GenericInt>(attrNames, wavelengthNode);
            if (!VerifyAttrValues<int, GenericInt>(attrNames, attrValues, wavelengthNode))
            {
                format = "{0} invalid values for {1} AND {2} tags.\n\r{3}";
                message = string.Format(format, WL_ARRAY_NODE, LASER_ATTRIBUTE_NAME, RANGE_ATTR, message);
                throw LogError(message);
            }

            int wavelength = (int)attrValues[OTDRConfigHelper.VALUE_ATTRIBUTE_NAME];
            if (!testWavelengths.Contains(wavelength))
            {
                return false;
            }
            // The key pairs fibre and wavelength, so the same wavelength, such as 1310, can exist
            // once per fibre type.
            laserInfo = new CLaserInfo(new KeyValuePair<FiberTypes, int>(fiber, wavelength));

            laserInfo.HardwareLaserKey = (ushort)(int)attrValues[OTDRConfigHelper.LASER_ATTRIBUTE_NAME];
            laserInfo.mInitialRange = (int)attrValues[OTDRConfigHelper.RANGE_ATTR];
            laserInfo.mAcquisitionOffset = (uint)(attrValues.ContainsKey(ACQUISITION_OFFSET_ATTR) ? (int)attrValues[ACQUISITION_OFFSET_ATTR] : 0); 
            AutoEventsAlgorithm algorithm = AutoEventsAlgorithm.None;
            // When the element has no usable AutoEvents attribute, the fibre's algorithm from
            // TestOptions is recorded for this wavelength. That map is keyed by wavelength alone,
            // so a wavelength listed under both fibre types keeps whichever entry was written
            // last.
            if (!ParseAlgorithm(wavelengthNode, AUTO_EVENTS_ALGORITHM_ATTR, out algorithm, false))
            {
                if (laserInfos.mFiberTypeAlgorithms.ContainsKey(fiber))
                {
                    if (laserInfos.mWavlengthAlgorithms.ContainsKey(wavelength))
                    {
                        laserInfos.mWavlengthAlgorithms.Remove(wavelength);
                    }
                    laserInfos.mWavlengthAlgorithms.Add(wavelength, laserInfos.mFiberTypeAlgorithms[fiber]); 
                }
            }
            // The colour is optional: a failure only leaves mGraphColor at its prior value.
            ParseColor(wavelengthNode, COLOR_ATTR, laserInfo);

            string value;
            foreach (XmlNode node in wavelengthNode.ChildNodes)
            {
                if (node.Name == BC_NODE)
                {
                    // BC and GIR children need all of val, min, max, incr and dec; a null result
                    // means one was missing and aborts the parse.
                    laserInfo.mRangedBC = ParseRangedNode(node);
                    if (laserInfo.mRangedBC == null)
                        throw LogError("Invalid BC information", true, true);
                }
                else if (node.Name == GIR_NODE)
                {
                    laserInfo.mRangedGIR = ParseRangedNode(node);
                    if (laserInfo.mRangedGIR == null)
                        throw LogError("Invalid GIR information", true, true);
                }
                // Every Ranges child is read, and the Range elements inside it become CRange
                // entries in document order.
                if (node.Name.CompareTo(RANGE_ROOT_NODE) == 0)
                {
                    foreach (XmlNode childnode in node.ChildNodes)
                    {
                        if (childnode.Name.CompareTo(RANGE_ARRAY_NODE) == 0)
                        {
                            attrNames.Clear();
                            attrNames.Add(VALUE_ATTRIBUTE_NAME);
                            attrNames.Add(PW_ATTR);
                            attrNames.Add(AVGTIME_ATTR);
                            // Each Range needs val, pw and avgTime as integers.
                            attrValues = ParseAttrValues<int, GenericInt>(attrNames, childnode);
                            if (!VerifyAttrValues<int, GenericInt>(attrNames, attrValues, childnode))
                            {
                                laserInfo = null;

                                format = "{0} invalid values for {1} AND {2} tags.\n\r{3}";
                                message = string.Format(format, RANGE_ARRAY_NODE, VALUE_ATTRIBUTE_NAME, PW_ATTR, message);
                                LogError(message, true, false);
                                return false;
                            }


                            int rangevalue = (int)attrValues[VALUE_ATTRIBUTE_NAME];
                            // Built from the range value, its pw and avgTime, and a new
                            // CPulseWidths; range.mPWs is filled by the PulseWidths loop below.
                            CRange range = new CRange(rangevalue, 
                                (int)attrValues[PW_ATTR],
                                (int)attrValues[AVGTIME_ATTR], 
                                new CPulseWidths());
                            attrNames.Clear();
                            attrNames.Add(NUM_TEST_DATA_POINTS_ATTR);
                            Dictionary<string, GenericValue<uint,GenericUInt>> attrUIntValues = ParseAttrValues<uint, GenericUInt>(attrNames, childnode);
                            // NumDataPoints on the Range overrides the fibre-wide count from
                            // TestOptions; if neither exists, the dictionary lookup throws
                            // KeyNotFoundException.
                            if (VerifyAttrValues<uint, GenericUInt>(attrNames, attrUIntValues, childnode, false))
                            {
                                range.mnNumDataPoints = (uint)attrUIntValues[NUM_TEST_DATA_POINTS_ATTR];
                            }
                            else
                            {
                                range.mnNumDataPoints = laserInfos.mNumDataPoints[fiber];
                            }

                            // Without an AveragingTimes child the range gets a new copy of the
                            // defaults, so later edits to one range's list reach neither the
                            // default list nor other ranges.
                            if (!ParseAvgTimes(childnode.ChildNodes, range))
                            {
                                range.mAvgTimes = new List<int>(laserInfos.mDefaultAverageTimes);
                            }

                            laserInfo.mRanges.Add(range);

                            attrNames.Clear();
                            attrNames.Add(VALUE_ATTRIBUTE_NAME);
                            attrNames.Add(APD_GAIN_ATTR);
                            attrNames.Add(ACQUISITION_OFFSET_ATTR);
                            // For pulse widths only val is required; apdGain and acqOffset are
                            // optional, and this one attribute list is reused for every PulseWidth
                            // child.
                            foreach (XmlNode node3 in childnode.ChildNodes)
                            {
                                if (node3.Name.CompareTo(PW_ROOT_NODE) == 0)
                                {

                                    foreach (XmlNode nodei in node3.ChildNodes)
                                    {
                                        attrValues = ParseAttrValues<int, GenericInt>(attrNames, nodei);
                                        // The non-verbose check fails when any of the three names
                                        // is missing, but only a missing val throws.
                                        if (!VerifyAttrValues<int, GenericInt>(attrNames, attrValues, nodei, false) &&
                                            !attrValues.ContainsKey(VALUE_ATTRIBUTE_NAME))
                                        {
                                            format = "{0} invalid values for {1} AND {2} tags.\n\r{3}";
                                            message = string.Format(format, PW_ROOT_NODE, VALUE_ATTRIBUTE_NAME, PW_ATTR, message);
                                            throw LogError(message);
                                        }

                                        // A PulseWidth without a non-empty gainLevel is skipped
                                        // rather than rejected; ParseAttribute hands back its text
                                        // unconverted.
                                        if (ParseAttribute(nodei,
                                                           OTDRConfigHelper.GAINLEVEL_ATTR, out value))
                                        {

                                            int pwVal = (int)attrValues[VALUE_ATTRIBUTE_NAME];
                                            // acqOfset receives apdGain (0 if absent), and
                                            // gainOfset receives acqOffset, falling back to the
                                            // wavelength's mAcquisitionOffset; both go to
                                            // CPulseWidth in that order. Example: <PulseWidth
                                            // val="100" gainLevel="2"/> on a wavelength with
                                            // acqOffset="5" yields (100, 0, 5, "2").
                                            ushort acqOfset = (ushort)(attrValues.ContainsKey(APD_GAIN_ATTR) ? (int)attrValues[APD_GAIN_ATTR] : 0);
                                            uint gainOfset = (uint)(attrValues.ContainsKey(ACQUISITION_OFFSET_ATTR) ? (int)attrValues[ACQUISITION_OFFSET_ATTR] : (int)laserInfo.mAcquisitionOffset);
                                            CPulseWidth pw = new CPulseWidth(pwVal, acqOfset, gainOfset, value);
                                            
                                            // Gain info is read before the width is added, so a
                                            // width whose gain data fails never reaches
                                            // range.mPWs.
                                            if (!ParseGainInfo(pw, nodei))
                                            {
                                                message = string.Format("Invalid Gain Info element for {0} {1}", PW_ARRAY_NODE, pwVal);
                                                throw LogError(message);
                                            }
                                            range.mPWs.Add(pw);

                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        private const string GAINLEVEL_ATTR = "gainLevel";
        private const string APD_GAIN_ATTR = "apdGain";
        private const string AVG_BLOCKS_ATTR = "AveragingBlocks";

        /// <summary>
        /// Checks or builds the gain-test list for one pulse width. A width whose IsMTI is true
        /// must have child elements, and each child becomes a SettingGainTest in mGainInfo. Any
        /// other width only needs its gain level text to parse as an integer; mGainInfo is then
        /// left as it was.
        /// </summary>
        private static bool ParseGainInfo(CPulseWidth pw, XmlNode pwNode)
        {
            if (pw == null)
            {
                return false;
            }

            string message;
            if (pwNode.ChildNodes.Count <= 0  && pw.IsMTI)
            {
                message = String.Format("Missing child nodes for MTI Pulse Width: {0} {1}", pw.mnVal, pw.msGainLevel);
                throw LogError(message);
            }

            if (!pw.IsMTI)
            {
                int gainType;
                SettingGainTest gainTest;
                try
                {
                    gainType = int.Parse(pw.msGainLevel);
                    gainTest = new SettingGainTest((GainTestType)gainType);
                    gainTest.NumBlocks = 0;
                    gainTest.APDGain = pw.mnAPDGain;
                }
                catch
                {
                    message = String.Format("Invalid value {0} for {1}", 
                                                pw.msGainLevel, 
                                                PW_ARRAY_NODE);
                    throw LogError(message);
                }
                return true;
            }

            List<string> attrNames = new List<string>(3);
            attrNames.Add(GAINLEVEL_ATTR);
            attrNames.Add(APD_GAIN_ATTR);
            attrNames.Add(AVG_BLOCKS_ATTR);

            // The list is cleared first, so parsing the same CPulseWidth again does not double its
            // entries.
            pw.mGainInfo.Clear();
            Dictionary<string, GenericValue<int, GenericInt>> attrValues;
            foreach (XmlNode gainInfoNode in pwNode.ChildNodes)
            {
                attrValues = ParseAttrValues<int, GenericInt>(attrNames, gainInfoNode);
                if (!VerifyAttrValues<int, GenericInt>(attrNames, attrValues, gainInfoNode, false))
                {
                    // apdGain may be missing, but gainLevel and AveragingBlocks are mandatory on
                    // every child; a child lacking either throws.
                    if (!attrValues.ContainsKey(GAINLEVEL_ATTR) || !attrValues.ContainsKey(AVG_BLOCKS_ATTR))
                    {
                        message = "{0} {1} invalid values for {2} AND {3} AND {4} tags.";
                        message = string.Format(message, PW_ARRAY_NODE, gainInfoNode.Name,
                                                         GAINLEVEL_ATTR, AVG_BLOCKS_ATTR, APD_GAIN_ATTR);

                        throw LogError(message);
                    }
                }

                // The integer is cast straight to GainTestType, so any integer passes here, e.g.
                // gainLevel="3" becomes (GainTestType)3.
                SettingGainTest gainTest = new SettingGainTest((GainTestType)(int)attrValues[GAINLEVEL_ATTR]);
                gainTest.NumBlocks = (int)attrValues[AVG_BLOCKS_ATTR];
                // A child without apdGain inherits the width's mnAPDGain.
                gainTest.APDGain = attrValues.ContainsKey(APD_GAIN_ATTR) ? (ushort)(int)attrValues[APD_GAIN_ATTR] : pw.mnAPDGain;

                pw.mGainInfo.Add(gainTest);
                              
            }
            return true;
        }

        private const string PW_ROOT_NODE = "PulseWidths";
        private const string PW_ARRAY_NODE = "PulseWidth";
        private const string AVG_ROOT_NODE = "AveragingTimes";
        private const string AVG_ARRAY_NODE = "AveragingTime";

        /// <summary>
        /// Reads attrName from every direct child of rootArrayNode through GenericValue's string
        /// conversion and skips children without it. Values stay unique: a repeat is removed from
        /// its earlier position and appended, so 10, 30, 10 gives [30, 10]. A value that fails to
        /// convert throws out of the loop.
        /// </summary>
        private static List<T> ParseArray<T,U>(string arrayName, string attrName, XmlNode rootArrayNode)
            where U : IGenericValues<T>, new()
        {
            List<T> arrayValues = new List<T>();
            List<GenericValue<T,U>> genericValues = new List<GenericValue<T,U>>();

            XmlNode attrVal_node;
            GenericValue<T,U> gv;
            T value;

            foreach (XmlNode node in rootArrayNode.ChildNodes)
            {
                attrVal_node = node.Attributes.GetNamedItem(attrName);

                if (attrVal_node != null)
                {
                    gv = (GenericValue<T, U>)attrVal_node.Value;
                    value = (T)gv;
                    if (arrayValues.Contains(value))
                    {
                        arrayValues.Remove(value);
                    }
                    arrayValues.Add((T)gv);
                }
            }
            return arrayValues;
        }

        private const string BC_ROOT_NODE = "Setup";
        private const string BC_NODE = "BC";
        private const string GIR_ROOT_NODE = "Setup";
        private const string GIR_NODE = "GIR";

        private const string MIN_ATTR = "min";
        private const string MAX_ATTR = "max";
        private const string INCR_ATTR = "incr";

        /// <summary>
        /// Parses the named attributes of a node into generic values
        /// </summary>
        /// <param name="attrNames"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private static Dictionary<string, GenericValue<T, U>> ParseAttrValues<T, U>(List<string> attrNames,
                                                                                    XmlNode node)
            where U : IGenericValues<T>, new()
        {
            // Returns only the names actually present; absent attributes are left out rather than
            // reported, which is how VerifyAttrValues later detects them. A present value that
            // fails to convert is logged and thrown.
            XmlAttributeCollection attributes = node.Attributes;
            Dictionary<string, GenericValue<T, U>> values = new Dictionary<string, GenericValue<T, U>>();
            string name;
            for (int i = 0; i < attrNames.Count;i++ )
            {
                name = attrNames[i];
                XmlNode val = attributes.GetNamedItem(name); 
                if (val != null)
                {
                    try
                    {
                        GenericValue<T,U> value = (GenericValue<T, U>)(val.Value);
                        values.Add(name, value);
                    }
                    catch (Exception error)
                    {
                        string message = string.Format("Invalid value {0} for {1}\r\n{2}", val.Value, val.Name, error.Message);
                        throw LogError(message);

                    }
                }
            }
            
            return values;
        }

        /// <summary>
        /// Reads a float setting from val, min, max, incr and dec, and returns null unless all five
        /// are present. dec is read as a float and truncated, so dec="2.9" gives 2 decimal places.
        /// </summary>
        private static SettingValuesBase<float, int, GenericFloat> ParseRangedNode(XmlNode rangedNode)
        {
            List<string> attrNames = new List<string>(5);
            attrNames.Add(VALUE_ATTRIBUTE_NAME);
            attrNames.Add(MIN_ATTR);
            attrNames.Add(MAX_ATTR);
            attrNames.Add(INCR_ATTR);
            attrNames.Add(DECIMAL_PLACES_ATTR);

            Dictionary<string, GenericValue<float, GenericFloat>> attrValues = ParseAttrValues<float, GenericFloat>(attrNames, rangedNode);
            if (VerifyAttrValues<float, GenericFloat>(attrNames, attrValues, rangedNode))
            {
                // val is passed as both the first and the second constructor value.
                SettingValuesBase<float, int, GenericFloat> range = new SettingValuesBase<float, int, GenericFloat>(
                    (float)attrValues[VALUE_ATTRIBUTE_NAME],
                    (float)attrValues[VALUE_ATTRIBUTE_NAME],
                    (float)attrValues[MIN_ATTR],
                    (float)attrValues[MAX_ATTR],
                    (float)attrValues[INCR_ATTR],
                    (int)((float)attrValues[DECIMAL_PLACES_ATTR]),
                    string.Empty, string.Empty, string.Empty);
                return range;
            }
            return null;
        }

        #region new error log
        #region LogError(string errMsg)
        /// <summary>
        /// Inserts error into the def err log
        /// and returns the exception to be thrown
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private static Exception LogError(string errMsg)
        {
            return LogError(errMsg, true, true);
        }

        private static Exception LogError(string errMsg, bool verbose)
        {
            return LogError(errMsg, verbose, true);
        }
        /// <summary>
        /// Inserts error into the def err log
        /// If createException is true, returns the exception to be thrown
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="verbose"></param>
        /// <param name="createException"></param>
        /// <returns></returns>
        private static Exception LogError(string errMsg, bool verbose, bool createException)
        {
            // The details always go to the default log under a new exception carrying
            // ErrorMsgHeader, which the caller throws. With createException false, null is
            // returned.
            Exception newError = new Exception(ErrorMsgHeader);
            ExceptionLogger.AddToDefLog(newError, errMsg, true);
            if (createException)
            {
                return newError;
            }
            return null;
        }
        #endregion
        #endregion

        #region Verify
        /// <summary>
        /// Verifies exact matches from attrs to ParseValues (same items and same # of items
        /// </summary>
        /// <param name="attrs"></param>
        /// <param name="ParseValues"></param>
        /// <returns></returns>
        private static bool VerifyAttrValues<T,U>(List<string> attrs, Dictionary<string, GenericValue<T,U>> ParseValues, XmlNode node)
            where U : IGenericValues<T>, new()
        {
            return VerifyAttrValues<T,U>(attrs, ParseValues, node, true);
        }

        /// <summary>
        /// Verifies exact matches from attrs to ParseValues (same items and same # of items
        /// </summary>
        /// <param name="attrs"></param>
        /// <param name="ParseValues"></param>
        /// <returns></returns>
        private static bool VerifyAttrValues<T,U>(List<string> attrs, Dictionary<string, GenericValue<T,U>> ParseValues, XmlNode node, bool verbose)
            where U : IGenericValues<T>, new()
        {
            // Returns true only when every name in attrs is a key of ParseValues and the counts
            // match; e.g. attrs {val, pw, avgTime} with only val and pw parsed fails. A null or
            // empty attrs always fails.
            int vCount = (ParseValues == null) ? 0 : ParseValues.Count;


            if (attrs == null || attrs.Count <= 0)
            {
                LogError("Invalid attributes", true, false);
                return false;
            }

            StringBuilder message = new StringBuilder();
            // ParseAttrValues only adds listed names, so a count mismatch comes with at least one
            // missing name; both checks end in the same false.
            if (attrs.Count != vCount)
            {
                message.Append(string.Format("Attr count ({0}) != Values count ({1})\r\n", attrs.Count, vCount));
            }
            for (int i = 0; i < attrs.Count;i++)
            {
                if (vCount == 0 || !ParseValues.ContainsKey(attrs[i]))
                {
                    message.Append(string.Format("{0} not found\r\n", attrs[i]));
                }
            }



            if (message.Length > 0)
            {
                return false;
            }
            return true;
        }

        #region Data Validation methods

        private const string VERSION_TAG = "ver";
        private const string MAX_DB_RANGE_TAG = "MaxRangeDB";


        /// <summary>
        /// Checks the finished list per fibre type and throws once, with every problem found. For
        /// MultiMode and SingleMode with at least one laser, it requires a CLaserInfo for every
        /// test wavelength and compares each other laser's ranges with the first laser's. Along the
        /// way it fills empty averaging-time lists from the defaults, so it also changes the data
        /// it checks.
        /// </summary>
        private static bool VerifyData(CLaserInfoList laserInfos)
        {
            string errMsg;
            if (laserInfos.Count <= 0)
            {
                errMsg = String.Format("No Laser settings found for {0}",
                                       ROOT_NODE);
                throw LogError(errMsg);
            }

            StringBuilder errorLog = new StringBuilder();
            // Only these two fibre types are examined.
            FiberTypes[] fibers = new FiberTypes[2] { FiberTypes.Multimode, FiberTypes.Singlemode };
            string liMsg;
            KeyValuePair<FiberTypes, int> kvpKey;
            CLaserInfo baseLI;
            for (int i = 0; i < fibers.Length; i++)
            {
                FiberTypes fiber = fibers[i];
                CLaserInfoList laserI1 = laserInfos.GetLaserInfos(fiber);
                if (laserI1.Count <= 0)
                    continue;
                // When defaults exist, empty averaging-time lists below are filled instead of
                // reported.
                bool avgTimesInList = laserI1.mDefaultAverageTimes.Count > 0;

                List<int> testWavelengths = laserI1.GetTestWavelengths(fiber);
                if (testWavelengths.Count <= 0)
                {
                    errMsg = string.Format("No available wavelengths found for {0}", fiber);
                    errorLog.Append(errMsg);

                    continue;
                }

                for (int j = 0; j < testWavelengths.Count; j++)
                {
                    kvpKey = new KeyValuePair<FiberTypes, int>(fiber, testWavelengths[j]);
                    if (laserI1.GetLaserInfo(kvpKey) == null)
                    {
                        errMsg = string.Format("{0} not found for {1}", kvpKey.Value, kvpKey.Key);
                        errorLog.Append(errMsg);
                    }
                }

                // The first laser of the fibre is the reference: every other laser is compared
                // with it, never with each other.
                baseLI = laserI1[0];

                int baseLiRangeCnt = baseLI.mRanges.Count;

                for (int j = 1; j < laserI1.Count; j++)
                {
                    CLaserInfo testLI = laserI1[j];
                    int testLiRangeCnt = testLI.mRanges.Count;

                    if (testLiRangeCnt <= 0)
                    {
                        liMsg = string.Format("No ranges found for {0} {1}", 
                                            testLI.KVPKey.Key, testLI.KVPKey.Value);
                        errorLog.Append(liMsg);

                        continue;
                    }

                    CLaserInfo bigRangeLI;
                    CLaserInfo smallRangeLI;

                    // The laser with more ranges drives the walk, and a tie keeps the reference as
                    // the bigger one. Example: reference 1310 has 12 ranges and 1550 has 11,
                    // lacking 208000; 1310 is the bigger, and at 208000 the small lookup fails, so
                    // "range (208000) not found" is logged under one header line for the pair.
                    bigRangeLI = baseLiRangeCnt >= testLiRangeCnt ? baseLI : testLI;
                    smallRangeLI = baseLiRangeCnt >= testLiRangeCnt ? testLI : baseLI;

                    bool diffReportedOnce = false;
                    // Ranges are keyed by their value as a string, so the lookup for 8000 uses
                    // "8000".
                    List<int> testRanges = bigRangeLI.mRanges.GetAvailRanges();
                    for (int testIdx = 0; testIdx < testRanges.Count; testIdx++)
                    {
                        int testRange = testRanges[testIdx];
                        string testKey = testRange.ToString();
                        CRange bigR = bigRangeLI.mRanges.ContainsKey(testKey) ? bigRangeLI.mRanges[testKey] : null;
                        CRange smallR = smallRangeLI.mRanges.ContainsKey(testKey) ? smallRangeLI.mRanges[testKey] : null;

                        liMsg = string.Empty;
                        if (bigR == null)
                        {
                            liMsg = string.Format("range ({0}) not found", testRange);
                        }
                        else {

                            if (bigR.mAvgTimes.Count <= 0)
                            {
                                if (avgTimesInList)
                                {
                                    bigR.mAvgTimes = new List<int>(laserI1.mDefaultAverageTimes);
                                }
                                else
                                {
                                    liMsg = string.Format("Invalid average times for range {0}\r\n", testRange);
                                }
                            }
                            if (smallR != null && smallR.mAvgTimes.Count <= 0)
                            {
                                if (avgTimesInList)
                                {
                                    smallR.mAvgTimes = new List<int>(laserI1.mDefaultAverageTimes);
                                }
                                else
                                {
                                    liMsg += string.Format("Invalid average times for range {0}\r\n", testRange);
                                }
                            }
                            
                            // Both lasers must hold at least one pulse width for every range the
                            // bigger one lists.
                            if (bigR.mPWs.Count <= 0 || (smallR != null && smallR.mPWs.Count <= 0))
                            {
                                liMsg += string.Format("Invalid Pulse Widths for range {0}\r\n", testRange);
                            }

                            // testRange is the key used for the lookup, so a differing
                            // smallR.mnVal means that range is stored under a key other than its
                            // own value.
                            if (smallR == null)
                            {
                                liMsg += string.Format("range ({0}) not found", testRange);
                            }
                            else if (testRange != smallR.mnVal)
                            {
                                liMsg += string.Format("range ({0}) differs from range ({1})", 
                                                    testRange, smallR.mnVal);
                            }
                        }

                        if (liMsg != string.Empty)
                        {
                            // The pair header is written once, before the pair's first problem;
                            // later problems for the same pair follow without it.
                            if (!diffReportedOnce)
                            {
                                string diffMsg = string.Format("{0} {1} ranges differ from {2} {3} ranges",
                                                        bigRangeLI.KVPKey.Key, bigRangeLI.KVPKey.Value,
                                                        smallRangeLI.KVPKey.Key, smallRangeLI.KVPKey.Value);
                                diffReportedOnce = true;
                                errorLog.Append(diffMsg);

                            }
                            errorLog.Append(liMsg);
                        }
                    }

                }
            }

            // All fibres and pairs are checked before throwing, so one exception covers the full
            // list.
            if (errorLog.Length > 0)
            {
                throw LogError(errorLog.ToString());
            }

            return true;
        }

        #endregion
        #endregion

        /// <summary>
        /// Loads from a Xml Path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static XmlDocument Load(string filePath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, references to external DTDs or entities are not fetched.
                doc.XmlResolver = null;
                doc.Load(filePath);
                return doc;
            }
            catch (Exception error)
            {
                // Any load or parse failure is rewrapped with the path and original message,
                // logged and rethrown, keeping the original as InnerException.
                string message = string.Format("Could not load file: {0}\r\n{1}", filePath, error.Message);
                Exception newError = new Exception(message, error);
                ExceptionLogger.AddToDefLog(newError);
                throw newError;
            }
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="filePath">Path containing valid XML DEF file</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to pulse width</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>> ParsePW(string filePath)
        {
            // Unlike Load, a load failure here propagates as is, without logging or wrapping.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);
            return ParsePW(doc);
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="xmlDoc">Valid XML DEF document</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to pulse width</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>> ParsePW(XmlDocument xmlDoc)
        {
            Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>> pWidths = new Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>>();

            // The root must be Setup. Other Setup children such as TestOptions are ignored; only
            // Wavelength elements count.
            if (xmlDoc.DocumentElement.Name.CompareTo(ROOT_NODE) != 0)
            {
                throw new FormatException("XML Document does not contain the proper Root Node");
            }
            int wavelength;
            FiberTypes fiberType;
            KeyValuePair<FiberTypes, int> kvp;
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node.Name.CompareTo(WL_ARRAY_NODE) == 0)
                {
                    //Wavelength array found - contains default PWs for one wavelength
                    wavelength = Convert.ToInt32(node.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                    // The type attribute is matched to a FiberTypes member name
                    // case-insensitively, so "singlemode" works; ParseDoc's path goes through
                    // StringEnum.GetEnum instead. An unknown name throws ArgumentException.
                    fiberType = (FiberTypes)Enum.Parse(typeof(FiberTypes), node.Attributes.GetNamedItem(TYPE_ATTRIBUTE_NAME).Value, true);
                    kvp = new KeyValuePair<FiberTypes, int>(fiberType, wavelength);

                    //Now get the pw's to add to child dictionary
                    pWidths.Add(kvp, GetArrayAllRanges(node, PW_ROOT_NODE, PW_ARRAY_NODE, Convert.ToInt32));
                }
            }

            return pWidths;

        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="filePath">Path containing valid XML DEF file</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to avgtime</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>> ParseAvgTimes(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);
            return ParseAvgTimes(doc);
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="xmlDoc">Valid XML DEF document</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to avgtime</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>> ParseAvgTimes(XmlDocument xmlDoc)
        {
            // Same walk as ParsePW, reading AveragingTimes/AveragingTime under each Range instead;
            // a missing val or type attribute throws from the null lookup.
            Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>> avgLsts = new Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<int>>>();

            if (xmlDoc.DocumentElement.Name.CompareTo(ROOT_NODE) != 0)
            {
                throw new FormatException("XML Document does not contain the proper Root Node");
            }
            int wavelength;
            FiberTypes fiberType;
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node.Name.CompareTo(WL_ARRAY_NODE) == 0)
                {
                    //Wavelength array found - contains default PWs for one wavelength
                    wavelength = Convert.ToInt32(node.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                    fiberType = (FiberTypes)Enum.Parse(typeof(FiberTypes), node.Attributes.GetNamedItem(TYPE_ATTRIBUTE_NAME).Value, true);
                    //Now get the settings  to add to child dictionary
                    avgLsts.Add(new KeyValuePair<FiberTypes, int>(fiberType, wavelength),
                                GetArrayAllRanges(node, AVG_ROOT_NODE, AVG_ARRAY_NODE, Convert.ToInt32));
                }
            }

            return avgLsts;
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="filePath">Path containing valid XML DEF file</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to gain set</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<string>>> ParseGainSet(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);
            return ParseGainSet(doc);
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="xmlDoc">Valid XML DEF document</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to gain set</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<string>>> ParseGainSet(XmlDocument xmlDoc)
        {
            // Same walk again, with GainSets/GainSet items kept as strings through
            // Convert.ToString.
            Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<string>>> avgLsts = new Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, List<string>>>();

            if (xmlDoc.DocumentElement.Name.CompareTo(ROOT_NODE) != 0)
            {
                throw new FormatException("XML Document does not contain the proper Root Node");
            }
            int wavelength;
            FiberTypes fiberType;
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node.Name.CompareTo(WL_ARRAY_NODE) == 0)
                {
                    //Wavelength array found - contains default PWs for one wavelength
                    wavelength = Convert.ToInt32(node.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                    fiberType = (FiberTypes)Enum.Parse(typeof(FiberTypes), node.Attributes.GetNamedItem(TYPE_ATTRIBUTE_NAME).Value, true);
                    //Now get the settings  to add to child dictionary
                    avgLsts.Add(new KeyValuePair<FiberTypes, int>(fiberType, wavelength),
                                GetArrayAllRanges(node, "GainSets", "GainSet", Convert.ToString));
                }
            }

            return avgLsts;
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="filePath">Path containing valid XML DEF file</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, list
        /// holds the ranges</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, List<int>> ParseRanges(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);
            return ParseRanges(doc);
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="xmlDoc">Valid XML DEF document</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, list
        /// holds the ranges</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, List<int>> ParseRanges(XmlDocument xmlDoc)
        {
            // Lists range values per fibre and wavelength through GetAllRanges, so each Range also
            // needs integer pw and avgTime or the call throws.
            Dictionary<KeyValuePair<FiberTypes, int>, List<int>> avgLsts 
                = new Dictionary<KeyValuePair<FiberTypes, int>, List<int>>();

            if (xmlDoc.DocumentElement.Name.CompareTo(ROOT_NODE) != 0)
            {
                throw new FormatException("XML Document does not contain the proper Root Node");
            }
            int wavelength;
            FiberTypes fiberType;
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node.Name.CompareTo(WL_ARRAY_NODE) == 0)
                {
                    //Wavelength array found - contains default PWs for one wavelength
                    wavelength = Convert.ToInt32(node.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                    fiberType = (FiberTypes)Enum.Parse(typeof(FiberTypes), node.Attributes.GetNamedItem(TYPE_ATTRIBUTE_NAME).Value, true);
                    avgLsts.Add(new KeyValuePair<FiberTypes, int>(fiberType, wavelength),
                        GetAllRanges(node));
                }
            }

            return avgLsts;
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="filePath">Path containing valid XML DEF file</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to KeyLaser</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, short> ParseLaserKey(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);
            return ParseLaserKey(doc);
        }

        /// <summary>
        /// Parses standard default values from xml doc.
        /// </summary>
        /// <param name="xmlDoc">Valid XML DEF document</param>
        /// <returns>Key Value Pair where FiberTypes corresponds to the wavelength, second int
        /// corresponds to KeyLaser</returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, short> ParseLaserKey(XmlDocument xmlDoc)
        {
            // Reads laserEnable as a signed 16-bit key: a value above 32767 throws
            // OverflowException, while ParseWavelength keeps the same attribute as a ushort.
            Dictionary<KeyValuePair<FiberTypes, int>, short> avgLsts = new Dictionary<KeyValuePair<FiberTypes, int>, short>();

            if (xmlDoc.DocumentElement.Name.CompareTo(ROOT_NODE) != 0)
            {
                throw new FormatException("XML Document does not contain the proper Root Node");
            }
            int wavelength;
            FiberTypes fiberType;
            short laserKey;
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node.Name.CompareTo(WL_ARRAY_NODE) == 0)
                {
                    //Wavelength array found - contains default PWs for one wavelength
                    wavelength = Convert.ToInt32(node.Attributes.GetNamedItem(VALUE_ATTRIBUTE_NAME).Value);
                    fiberType = (FiberTypes)Enum.Parse(typeof(FiberTypes), node.Attributes.GetNamedItem(TYPE_ATTRIBUTE_NAME).Value, true);
                    laserKey = Int16.Parse(node.Attributes.GetNamedItem(LASER_ATTRIBUTE_NAME).Value);
                    avgLsts.Add(new KeyValuePair<FiberTypes, int>(fiberType, wavelength),
                                laserKey);

                }
            }

            return avgLsts;
        }


        /// <summary>
        /// Retrieves values initially used to build up a dictionary with default pws
        /// <remarks>This method can be used in conjuction with ParsePW to build up a dictionary
        /// of default pulse widths</remarks>
        /// </summary>
        /// <returns></returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, int>> GetInitialPWsBackup()
        {
            // Returns a built-in table of one pulse width per range for each fibre and wavelength
            // pair, built without reading any file: MultiMode 850, 1300 and 1310 with ranges 250
            // to 32000, and SingleMode 1310, 1550 and 1625 with ranges 250 to 256000.
            Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, int>> initialVals = new Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, int>>();

            //Wavelength array found - contains default PWs for one wavelength
            int wavelength = 850;
            // longRangePw is the pulse width for the longest MultiMode range. It is 1000 on the
            // first pass and set to 3000 after it, so 850 gets 1000 while 1300 and 1310 get 3000
            // at range 32000.
            int longRangePw = 1000;
            List<int> wavelengths = new List<int>(3);
            wavelengths.Add(850); wavelengths.Add(1300); wavelengths.Add(1310);

            for (int j = 0; j < wavelengths.Count; j++)
            {
                // A fresh dictionary per wavelength, so no two keys share a table.
                Dictionary<int, int> ranges = new Dictionary<int, int>();
                ranges.Add(250, 30);
                ranges.Add(500, 100);
                ranges.Add(1000, 100);
                ranges.Add(2000, 100);
                ranges.Add(4000, 300);
                ranges.Add(8000, 1000);
                ranges.Add(16000, 1000);
                ranges.Add(32000, longRangePw);

                //Now get the pw's to add to child dictionary
                wavelength = wavelengths[j];

                KeyValuePair<FiberTypes, int> kvpKey = new KeyValuePair<FiberTypes, int>(FiberTypes.Multimode, wavelength);
                initialVals.Add(kvpKey, ranges);
                longRangePw = 3000;
            }

            wavelengths.Clear();
            wavelengths.Add(1310); wavelengths.Add(1550); wavelengths.Add(1625);
            // SingleMode uses 20000 at both 208000 and 256000 for every wavelength.
            longRangePw = 20000;

            for (int j = 0; j < wavelengths.Count; j++)
            {
                Dictionary<int, int> ranges = new Dictionary<int, int>();
                ranges.Add(250, 100);
                ranges.Add(500, 100);
                ranges.Add(1000, 100);
                ranges.Add(2000, 100);
                ranges.Add(4000, 100);
                ranges.Add(8000, 100);
                ranges.Add(16000, 1000);
                ranges.Add(32000, 1000);
                ranges.Add(64000, 3000);
                ranges.Add(128000, 10000);
                ranges.Add(208000, longRangePw);
                ranges.Add(256000, longRangePw);


                //Now get the pw's to add to child dictionary
                wavelength = wavelengths[j];

                KeyValuePair<FiberTypes, int> kvpKey = new KeyValuePair<FiberTypes, int>(FiberTypes.Singlemode, wavelength);
                initialVals.Add(kvpKey, ranges);
            }

            return initialVals;

        }

        /// <summary>
        /// Retrieves values initially used to build up a dictionary with default average times
        /// <remarks>This method can be used in conjuction with ParseAvgTimes to build up a dictionary
        /// of default average times</remarks>
        /// </summary>
        /// <returns></returns>
        public static Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, int>> GetInitialAvgTimesBackup()
        {
            // Built-in averaging time per range, with the same keys as GetInitialPWsBackup:
            // MultiMode rises from 10 at short ranges to 90 at 32000, and SingleMode from 10 to 90
            // at 208000 and 256000.
            Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, int>> initialVals = new Dictionary<KeyValuePair<FiberTypes, int>, Dictionary<int, int>>();

            //Wavelength array found - contains default PWs for one wavelength
            int wavelength = 850;
            List<int> wavelengths = new List<int>(3);
            wavelengths.Add(850); wavelengths.Add(1300); wavelengths.Add(1310);

            for (int j = 0; j < wavelengths.Count; j++)
            {
                Dictionary<int, int> ranges = new Dictionary<int, int>();
                ranges.Add(250, 10);
                ranges.Add(500, 10);
                ranges.Add(1000, 10);
                ranges.Add(2000, 30);
                ranges.Add(4000, 30);
                ranges.Add(8000, 30);
                ranges.Add(16000, 60);
                ranges.Add(32000, 90);

                //Now get the pw's to add to child dictionary
                wavelength = wavelengths[j];

                KeyValuePair<FiberTypes, int> kvpKey = new KeyValuePair<FiberTypes, int>(FiberTypes.Multimode, wavelength);
                initialVals.Add(kvpKey, ranges);
            }

            wavelengths.Clear();
            wavelengths.Add(1310); wavelengths.Add(1550); wavelengths.Add(1625);

            for (int j = 0; j < wavelengths.Count; j++)
            {
                Dictionary<int, int> ranges = new Dictionary<int, int>();
                ranges.Add(250, 10);
                ranges.Add(500, 10);
                ranges.Add(1000, 10);
                ranges.Add(2000, 10);
                ranges.Add(4000, 10);
                ranges.Add(8000, 10);
                ranges.Add(16000, 30);
                ranges.Add(32000, 30);
                ranges.Add(64000, 60);
                ranges.Add(128000, 60);
                ranges.Add(208000, 90);
                ranges.Add(256000, 90);


                //Now get the pw's to add to child dictionary
                wavelength = wavelengths[j];

                KeyValuePair<FiberTypes, int> kvpKey = new KeyValuePair<FiberTypes, int>(FiberTypes.Singlemode, wavelength);
                initialVals.Add(kvpKey, ranges);
            }

            return initialVals;

        }

        // static method to create a list of string object representing all wl combos
        /// <summary>
        /// Returns a list of all possible wavelength combinations, with format: slash separated list of wavelengths
        /// ie. {  850, 1300, 850/1300, 850/1310, 850/1550, 850/1625,
        ///        1300, 1625, 1300/1625, 
        ///        1310, 1550, 1625, 1310/1550, 1310/1625, 1550/1625, 1310/1550/1625  }
        /// </summary>
        /// <param name="wavelengthsAvail"></param>
        /// <returns></returns>
        public static List<string> GetWavelengthCombinationsBackup(List<int> wavelengthsAvail, bool allCombinations)
        {
            // Returns each distinct wavelength as a string; if allCombinations is set, it then
            // adds every pair in input order and finally one string joining all of them. Example:
            // [850, 1300, 1310] gives "850", "1300", "1310", "850/1300", "850/1310", "1300/1310",
            // "850/1300/1310". Only pairs and the full set are built, so with four wavelengths no
            // three-wavelength subset appears.
            List<string> wavelengthCombos = new List<string>();
            Dictionary<string, List<int>> combosToWlNums = new Dictionary<string, List<int>>();

            string combo;
            //Add wavelengths to combination
            for (int i = 0; i < wavelengthsAvail.Count; i++)
            {
                int wavelength = wavelengthsAvail[i];
                combo = wavelength.ToString();

                // Repeated input wavelengths are dropped, keeping the order of first occurrence.
                if (!wavelengthCombos.Contains(combo))
                {
                    wavelengthCombos.Add(combo);
                    List<int> theList = new List<int>(1);
                    theList.Add(wavelength);
                    combosToWlNums.Add(combo, theList);
                }
            }

            //Add combinations
            if (allCombinations)
            {
                // maxIndex is fixed to the number of singles before any pair is appended, so the
                // loops never read a pair back as if it were a single.
                int maxIndex = wavelengthCombos.Count;
                List<int> theCombo = new List<int>(maxIndex);
                for (int i = 0; i < maxIndex; i++)
                {
                    combo = wavelengthCombos[i];
                    theCombo.Clear();
                    theCombo.Add(wavelengthsAvail[i]);
                    for (int j = i + 1; j < maxIndex; j++)
                    {
                        // combo stays at the i-th single, so each inner pass yields pairs such as
                        // "850/1310", never longer strings.
                        string theNewCombo = combo + "/" + wavelengthCombos[j];
                        theCombo.Add(wavelengthsAvail[j]);
                        if (!wavelengthCombos.Contains(theNewCombo))
                        {
                            wavelengthCombos.Add(theNewCombo);
                            combosToWlNums.Add(theNewCombo, new List<int>(theCombo));
                        }
                    }
                }

                //Last item should be combination of all wavelengths
                if (maxIndex > 0)
                {
                    int startIdx = 0;
                    string theNewCombo = wavelengthsAvail[startIdx].ToString();
                    theCombo.Clear();
                    theCombo.Add(wavelengthsAvail[startIdx]);
                    int finalIdx;
                    for (finalIdx = startIdx + 1; finalIdx < maxIndex; finalIdx++)
                    {
                        theNewCombo = theNewCombo + "/" + wavelengthCombos[finalIdx];
                        theCombo.Add(wavelengthsAvail[finalIdx]);
                    }
                    // The full-set string is added only when new: with two wavelengths it equals
                    // the pair already present, and with one it equals the single.
                    if (!wavelengthCombos.Contains(theNewCombo))
                    {
                        wavelengthCombos.Add(theNewCombo);
                        combosToWlNums.Add(theNewCombo, new List<int>(theCombo));
                    }
                }
            }

            return wavelengthCombos;
        }

        #region new methods
        /// <summary>
        /// Main entry point. It validates the root and the optional schema version and sets the
        /// global MaxRangedB. It then fills a new CLaserInfoList in a fixed order, because later
        /// steps read what earlier ones stored: default averaging times, test options per fibre,
        /// the reserved block and the Wavelength elements. Last, VerifyData runs and throws on
        /// inconsistencies.
        /// </summary>
        public static CLaserInfoList ParseDoc(XmlDocument xmlDoc)
        {
            string message;
            if (xmlDoc.DocumentElement.Name.CompareTo(ROOT_NODE) != 0)
            {
                message = string.Format("{0} is not properly set up - {1} is missing",
                                        xmlDoc.Name,
                                        ROOT_NODE);
                throw LogError(message);
            }

            XmlAttributeCollection attributes = xmlDoc.DocumentElement.Attributes;
            XmlNode schemaNode = attributes.GetNamedItem(VERSION_TAG);
            if (schemaNode != null)
            {
                // A ver that is not a valid version string throws from the Version constructor
                // without going through LogError; a missing ver skips the check entirely.
                Version schemaVersion = new Version(schemaNode.Value);
                if (schemaVersion.CompareTo(CURRENT_SCHEMA_VERSION) != 0)
                {
                    message = string.Format("File {0} schema version does not match App Schema version {1}",
                                            schemaVersion,
                                            CURRENT_SCHEMA_VERSION);
                    throw LogError(message);
                }
            }
            
            schemaNode = attributes.GetNamedItem(MAX_DB_RANGE_TAG);
            if (schemaNode != null)
            {
                try
                {
                    // OTDRConstants.MaxRangedB is static, so this value applies application-wide.
                    // A missing or non-integer MaxRangeDB leaves the previous value in place.
                    OTDRConstants.MaxRangedB = Convert.ToInt32(schemaNode.Value);
                }
                catch
                {
                    schemaNode = null;
                }
            }
            if (schemaNode == null)
            {
                LogError(string.Format("ParseDoc: Invalid {0}", MAX_DB_RANGE_TAG), true, false);
            }
            

            CLaserInfoList laserInfos = new CLaserInfoList();
            XmlNodeList nodes = xmlDoc.DocumentElement.ChildNodes;
            // Missing defaults do not stop the parse; ranges without their own AveragingTimes then
            // copy whatever mDefaultAverageTimes already holds.
            if (!ParseDefaultAvgTimes(nodes, laserInfos))
            {
                message = string.Format("ParseDoc: Invalid default average times found for {0}",
                                            xmlDoc.DocumentElement.Name);
                LogError(message, true, false);
            }
            // Test options are required: they supply the per-fibre data point counts, algorithms
            // and test orders that ParseWavelength reads, so their failure aborts the parse.
            if (!ParseTestOptions(nodes, laserInfos))
            {
                message = string.Format("ParseDoc: Invalid Test options found for {0}",
                                            xmlDoc.DocumentElement.Name);
                throw LogError(message);

            }
            if (!ParseReserved(nodes, laserInfos))
            {
                message = string.Format("ParseDoc: Invalid Reserved options found for {0}",
                                            xmlDoc.DocumentElement.Name);
                LogError(message, true, false);
                // A bad Reserved block is logged and set to null, so consumers must handle a
                // missing block.
                laserInfos.mReservedBlock = null;
            }
            
            // The result is ignored; skipped Wavelength elements surface through VerifyData's
            // check that every test wavelength has a CLaserInfo.
            ParseWavelengths(nodes, laserInfos);
            VerifyData(laserInfos);

            return laserInfos;
        }
        #endregion
        #endregion
    }
}
