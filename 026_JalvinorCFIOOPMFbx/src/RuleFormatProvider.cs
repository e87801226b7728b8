/*
 * Plugs the rule XML format into FormatProvider under the ".xml" key. Load parses the stream into
 * an XmlDocument and returns the first rule through RuleReadWriteHelper.OpenRule. Save writes an
 * indented UTF-8 document whose Rules root wraps a single rule element. Neither method uses the
 * ignore-warnings flag.
 */
using System.Text;
using Jalvinor.CF.IO;
using System.Xml;
using Jalvinor.CF.TestData;
using System.IO;

namespace Jalvinor.CF.IO.OPM.Fbx
{
    public class RuleFormatProvider : FormatProvider<IRule>
    {
        private static string FORMAT_KEY = ".xml";
        private static string RULES_TAG = "Rules";

        #region Overridden Methods
        public override IRule Load(Stream InputStream, bool bIgnoreWarnings)
        {
            XmlTextReader xtr = new XmlTextReader(InputStream);
            // Both the reader and the document get a null XmlResolver, so DTDs and external
            // entities that the file refers to are not fetched.
            xtr.XmlResolver = null;
            XmlDocument xmlTemp = new XmlDocument();
            xmlTemp.XmlResolver = null;
            xmlTemp.Load(xtr);
            return RuleReadWriteHelper.OpenRule(xmlTemp);           
        }

        public override void Save(IRule obj, Stream OutputStream, bool bIgnoreWarnings)
        {
            XmlTextWriter writer = new XmlTextWriter(OutputStream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 4;

            // start doc
            writer.WriteStartDocument();

            // start root node
            writer.WriteStartElement(RULES_TAG);

            // create the new element and write it into the file
            RuleReadWriteHelper.WriteRule(obj, writer);

            writer.WriteEndElement(); // finish the document

            // Closing the writer also closes OutputStream, so a caller cannot write to that stream
            // after Save returns.
            writer.Close(); // close the writer stream and the file

        }

        public override string[] ValidTypeKeys()
        {
            string[] astrRtnVal = { FORMAT_KEY };
            return astrRtnVal;
        }
        #endregion

    }
}
