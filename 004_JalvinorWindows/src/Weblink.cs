/*
 * Holds a caption and a target for a link, starts the target through the Windows shell, and reads
 * sets of links from a small XML file. LoadFromXML either keeps each URI as given, for online
 * links, or resolves it against the application folder and keeps it only if that local file
 * exists.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using System.Diagnostics;

namespace Jalvinor.Windows
{
    /// <summary>
    /// Holds a URL so it can be launched without quoting syntax peculiarities.
    /// </summary>
    public class Weblink
    {
        public Weblink(string sURLText, string sURL)
        {
            msURLText = sURLText;
            msURL = sURL;
        }

        /// <summary>
        /// LAunches the Weblink using the application's default browser.
        /// </summary>
        public void Launch()
        {
            // Only an empty string is rejected here. The target goes as-is to Process.Start, which
            // opens it with whatever the shell associates with it, such as the default browser for
            // an http address.
            if (msURL == string.Empty)
                throw new ApplicationException( "URL Must be defined before launching");
            using (Process process = new Process())
            {
                process.StartInfo.FileName = msURL;
                process.Start();
            }
        }

        /// <summary>
        /// Return the explanation of the URL's usage.
        /// </summary>
        public override string ToString()
        {
            // The caption is what menus show, since WeblinkToolstripMenuItem uses ToString as the
            // item text.
            return msURLText;
        }

        /// <summary>
        /// Extracts weblinks from an Xml description:
        /// <?xml version="1.0" standalone="yes"?>
        /// <Weblinks xmlns="">
        ///    <Weblink>
        ///        <Title>Captions</Title> 
        ///        <URI>Captions.htm</URI> 
        ///    </Weblink>
        /// </Weblinks>
        /// </summary>
        public static IEnumerable<Weblink> LoadFromXML(string sFilename, string sAppFolder, bool bOnlineLink)
        {
            // Reset the list each time LoadFromXML is called.
            List<Weblink> result = new List<Weblink>();
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities referenced
            // by the file.
            doc.XmlResolver = null;
            doc.Load(sFilename);
            XmlElement eltWeblinks = doc.DocumentElement;
            XmlNodeList nlistWeblinks = eltWeblinks.ChildNodes;
            // Every child node of the root yields one candidate link, whatever its name. A missing
            // Title or URI leaves that field empty.
            foreach (System.Xml.XmlNode nodeWeblink in nlistWeblinks)
            {
                string sURL = string.Empty;
                string sUrlText = string.Empty;
                foreach (XmlNode nodeWeblinkElement in nodeWeblink.ChildNodes)
                {
                    // Element names are matched exactly and case-sensitively, and other children
                    // are ignored. A repeated Title or URI keeps the last one.
                    switch (nodeWeblinkElement.Name)
                    {
                        case "Title":
                            sUrlText = nodeWeblinkElement.InnerText;
                            break;
                        case "URI":
                            sURL = nodeWeblinkElement.InnerText;
                            break;
                    }
                }
                if (bOnlineLink)
                {
                    result.Add(new Weblink(sUrlText, sURL));
                }
                else
                {
                    // For local links the URI is relative to sAppFolder. With sAppFolder C:\Help
                    // and URI Captions.htm the link becomes C:\Help\Captions.htm, and it is
                    // dropped if that file does not exist.
                    string sPath = System.IO.Path.Combine(sAppFolder, sURL);
                    if (System.IO.File.Exists(sPath))
                        result.Add(new Weblink(sUrlText, sPath));
                }
            }
            return result;
        }

        #region Member Variables
        private string msURLText = string.Empty;
        private string msURL = string.Empty;
        #endregion
    }
}
