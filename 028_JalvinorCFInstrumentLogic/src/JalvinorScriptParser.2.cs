/*
 * Reads a script XML file into a list of JalvinorScriptCommand objects and writes that list back
 * out. OpenFile takes the Verbose and Title attributes from the first JalvinorScript element, then
 * turns each Command child into a command: its inner text becomes the command and its attributes
 * supply arguments and flags. SaveFile writes the title, the flag and every command in the same
 * shape. The script-wide Verbose flag links the two paths: each command starts from it on load,
 * and on save it decides when "None" is written.
 */
using System;
using System.Text;

using System.Xml;
using System.Collections.Generic;

namespace Jalvinor.CF.Instrument.Logic
{
    /// <summary>
    /// small helper to parse jalvinor script xml files
    /// </summary>
    public class JalvinorScriptParser
    {
        private string msTitle;
        private bool mbVerbose;
        /// <summary>
        /// Commands pile up here across OpenFile calls, because loading appends to the list and
        /// never clears it.
        /// </summary>
        private List<JalvinorScriptCommand> moCommands;

        /// <summary>
        /// Default constructor
        /// </summary>
        public JalvinorScriptParser()
        {
            msTitle = string.Empty;
            moCommands = new List<JalvinorScriptCommand>();
        }
        /// <summary>
        /// Constructor that accepts an XML filename
        /// </summary>
        /// <param name="filename"></param>
        public JalvinorScriptParser(string filename) : this()
        {
            this.OpenFile(filename);
        }

        #region Open/Save script file
        /// <summary>
        /// Open a selected script file
        /// </summary>
        /// <param name="FileLocation"></param>
        public void OpenFile(string FileLocation)
        {
            // Setting XmlResolver to null on both the reader and the document keeps references in
            // the file, such as a DTD, from being resolved while loading.
            XmlTextReader reader = new XmlTextReader(FileLocation);
            reader.XmlResolver = null;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.Load(reader);

            // The file needs a JalvinorScript element; only the first one is read and any later
            // ones are ignored.
            XmlNodeList headerList = doc.GetElementsByTagName("JalvinorScript");

            //only one node, ignore
            XmlNode header = headerList[0];

            // Reset before reading, so a file that leaves out these attributes does not keep the
            // title or flag from an earlier load.
            mbVerbose = false;
            msTitle = string.Empty;

            //read header/script attributes
            foreach (XmlAttribute attNode in header.Attributes)
            {
                // Attribute names are matched without regard to case, and unknown attributes are
                // ignored.
                string upper = attNode.Name.ToUpper();
                switch (upper)
                {
                    case "VERBOSE":
                        // bool.Parse accepts "true" or "false" in any case, but throws
                        // FormatException on text such as "yes".
                        mbVerbose = bool.Parse(attNode.Value);
                        break;
                    case "TITLE":
                        msTitle = attNode.Value;
                        break;
                }
            }

            // Only direct children named Command, in any case, become commands; other child nodes
            // are skipped.
            foreach (XmlNode cNode in header.ChildNodes)
            {
                if (cNode.Name.ToUpper() == "COMMAND")
                {
                    // Line breaks are removed rather than turned into spaces, so "Set" on one line
                    // and "Level" on the next become "SetLevel", which is then trimmed.
                    JalvinorScriptCommand command = new JalvinorScriptCommand();
                    //get attributes of our node (just arguments right now)
                    command.Command = cNode.InnerText.Replace("\r", "").
                        Replace("\n", "").Trim();

                    //defaults to global verbose option
                    command.Verbose = mbVerbose;

                    foreach (XmlAttribute attNode in cNode.Attributes)
                    {
                        if (attNode.Name.ToUpper() == "ARGUMENTS")
                        {
                            // The Arguments setter splits on commas and appends to ArgumentList,
                            // so "UTT,READFIELD,12" gives three entries.
                            command.Arguments = attNode.Value;
                        }
                        else if (attNode.Name.ToUpper() == "VERBOSEOVERRIDE")
                        {
                            string upper = attNode.Value;
                            // "None", in any case, turns Verbose off for this command and leaves
                            // VerboseOverride empty; any other value is stored as written, and
                            // Verbose keeps the script-wide value.
                            if (upper.ToUpper() == "NONE")
                            {
                                command.Verbose = false;
                            }
                            else
                            {
                                command.VerboseOverride = upper;
                            }
                        }
                        else if (attNode.Name.ToUpper() == "ASK")
                        {
                            command.Ask = bool.Parse(attNode.Value);
                        }
                        else if (attNode.Name.ToUpper() == "ASKMESSAGE")
                        {
                            command.AskMessage = attNode.Value;
                        }
                    }

                    moCommands.Add(command);
                }
            }

            reader.Close();
        }

        /// <summary>
        /// Save the script file to it's current filename
        /// </summary>
        public void SaveFile(string filename)
        {
            XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.Indentation = 4;

            writer.WriteStartDocument();

            writer.WriteStartElement("JalvinorScript");
            writer.WriteAttributeString("Title", Title);
            writer.WriteAttributeString("Verbose", Verbose.ToString());

            foreach (JalvinorScriptCommand command in moCommands)
            {
                writer.WriteStartElement("Command");
                writer.WriteAttributeString("Arguments", command.Arguments);
                // This mirrors the load path. A verbose script with a non-verbose command writes
                // "None", and reloading clears that command's Verbose.
                writer.WriteAttributeString("VerboseOverride", Verbose && !command.Verbose ? "None" : command.VerboseOverride);
                writer.WriteAttributeString("Ask", command.Ask.ToString());
                writer.WriteAttributeString("AskMessage", command.AskMessage);
                // The command text goes in as escaped element content, which OpenFile reads back
                // through InnerText.
                writer.WriteValue(command.Command);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Close();
        }
        #endregion Open/Save script file

        #region Properties
        /// <summary>
        /// Script file title
        /// </summary>
        public string Title
        {
            get { return msTitle; }
            set { msTitle = value; }
        }

        /// <summary>
        /// verbose parsing
        /// </summary>
        public bool Verbose
        {
            get { return mbVerbose; }
            set { mbVerbose = value; }
        }

        /// <summary>
        /// list of script command objects
        /// </summary>
        public List<JalvinorScriptCommand> Commands
        {
            get { return moCommands; }
            // Replacing the list means later OpenFile calls append to the new list.
            set { moCommands = value; }
        }

        #endregion
    }
}
