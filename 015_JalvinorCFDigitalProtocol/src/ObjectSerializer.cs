using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Diagnostics;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// Base class for objects that are saved to and loaded from XML files.
	/// </summary>
	public abstract class ObjectSerializer
	{
        #region Error Messages
        const string invalidAttribute_3ps = "Invalid attribute '{0}' at line {1}, position {2}";
        const string invalidElement_3ps = "Invalid element '{0}' at line {1}, position {2}";
        const string fileNotFound_1ps = "Configuration file \"{0}\" not found - created new initialized file";
        const string fileLoadError_2ps = "Error ({0}) was encountered while loading file \"{1}\"";
        const string fileCreateError_2ps =
            "Configuration file \"{0}\" creation error - {1}";
        const string bufferWriteError_1ps =
            "Configuration buffer write error - {0}";
        const string bufferReadError_1ps =
            "Configuration buffer read error - {0}";
        #endregion Error Messages

		public ObjectSerializer()
		{
		}

        /// <summary>
        /// Serialize object from a File.
        /// </summary>
        protected int SerializeFromFile(object derivedClass, string file)
        {
            FileStream stream = null;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(derivedClass.GetType());
                mySerializer.UnknownAttribute += new XmlAttributeEventHandler(Serializer_UnknownAttribute);
                mySerializer.UnknownElement += new XmlElementEventHandler(Serializer_UnknownElement);
                //This will throw an exception, we want it to be thrown up
                stream = new FileStream(file, FileMode.Open, FileAccess.Read);
                Copy(mySerializer.Deserialize(stream));
                stream.Close();
                return 1;
            }
            catch (FileNotFoundException)
            {
                // We expect this exception to be thrown, there may not be a
                // default file
                //Recreate default if it doesn't exist
                SerializeToFile(derivedClass, file);
                return 0;
            }
            catch (Exception e)
            {
                if (stream != null)
                {
                    stream.Close();
                }
                throw e;
            }
        }

        /// <summary>
        /// This Serialize method will to the duty of actually writing
        /// out the XML to the file using shared XML schema.
        /// </summary>
        protected int SerializeToFile(object derivedClass, string file)
        {
            XmlTextWriter myWriter = null;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(derivedClass.GetType());
                myWriter = new XmlTextWriter(file, new UTF8Encoding());
                myWriter.Formatting = Formatting.Indented;
                mySerializer.Serialize(myWriter, derivedClass);
                myWriter.Close();
                return 1;
            }
            catch (Exception e)
            {
                if (myWriter != null)
                {
                    myWriter.Close();
                }
                string errMessage = e.Message;
                if (e.InnerException != null)
                {
                    errMessage = e.InnerException.Message;
                }
                string.Format(fileCreateError_2ps, file, errMessage);
#if !isCompact
                Debug.WriteLine(
                    string.Format(fileCreateError_2ps, file, errMessage));
#endif
                return -1;
            }
        }

        public abstract void Copy(object sourceObj);

        public abstract void SetDefault();

        private void Serializer_UnknownAttribute(object sender,
            XmlAttributeEventArgs e)
        {
            // Debug report to be specifically of attribute errors
            string errorReport = string.Format(invalidAttribute_3ps, e.Attr.LocalName,
                e.LineNumber, e.LinePosition);
            throw new Exception(errorReport);
        }

        private void Serializer_UnknownElement(object sender,
            XmlElementEventArgs e)
        {
            // need details of the element errors
            string errorReport = string.Format(invalidElement_3ps, e.Element.LocalName,
                e.LineNumber, e.LinePosition);
            throw new Exception(errorReport);
        }

	}
}
