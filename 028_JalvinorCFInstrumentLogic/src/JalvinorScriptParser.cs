/*
 * Reads an XML script whose JalvinorScript element holds Title and Verbose attributes and Command
 * children, and writes the same shape back out. OpenFile fills the title, the verbose flag and the
 * command list kept in the fields. SaveFile writes those same fields, so a script can be loaded,
 * edited through the properties and saved again. The filename constructor runs OpenFile at once,
 * so it throws on a missing or malformed file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Jalvinor.CF.TestData;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.Instrument.Logic
{
	public class JalvinorScriptParser
	{
		#region MemberVariables
		private string msTitle;
		private bool mbVerbose;

		/// <summary>
		/// Commands are kept in file order. OpenFile appends to this list and never clears it, so
		/// loading twice keeps the first file's commands too.
		/// </summary>
		private List<JalvinorScriptCommand> moCommands;
		#endregion

		#region Constructors (1)

		public JalvinorScriptParser()
		{
			msTitle = String.Empty;

			moCommands = new List<JalvinorScriptCommand>();
		}

		public JalvinorScriptParser(string filename)
			: this()
		{
			OpenFile(filename);
		}

		#endregion Constructors

		#region MethodsAndEventHandlers

	  /// <summary>
	  /// Opens a XML file and updates the data.
	  /// </summary>
	  /// <param name="FileLocation">File path.</param>
	  public void OpenFile(string FileLocation)
	  {
		  XmlTextReader reader = new XmlTextReader(FileLocation);
		  try
		  {
		  // With no resolver, external DTDs or entities named in the file are not fetched while
		  // loading.
		  reader.XmlResolver = null;
		  XmlDocument dataDoc = new XmlDocument();
		  dataDoc.Load(reader);

		  // Only the first JalvinorScript element is used, wherever it sits, and the file must
		  // contain one.
		  XmlNodeList nodeList = dataDoc.GetElementsByTagName("JalvinorScript");
		  XmlNode node = nodeList[0];

		  // READ ATTRIBUTES //////////////////////////////////////////////////////////////////////////
		  mbVerbose = false;
		  msTitle = String.Empty;
		  string sUpper;

		  foreach (XmlAttribute attr in node.Attributes)
		  {
			  // Attribute names are compared in upper case, so Verbose, VERBOSE and verbose all
			  // match. Unknown attributes are ignored.
			  sUpper = attr.Name.ToUpper();
			  switch (sUpper)
			  {
				  case ("VERBOSE"):
					  // Boolean.Parse accepts true or false in any case and throws FormatException
					  // on values such as 1 or yes.
					  mbVerbose = Boolean.Parse(attr.Value);
					  break;
				  case ("TITLE"):
					  msTitle = attr.Value;
					  break;
			  }
		  }

		  // READ CHILD NODES FOR "COMMAND"  ////////////////////////////////////////////////////////
		  XmlNode child;
		  JalvinorScriptCommand cmd;

		  foreach (XmlNode child_loopVariable in node.ChildNodes)
		  {
			  child = child_loopVariable;

			  if (child.Name.ToUpper() == "COMMAND") // read Command attributes
			  {
				  cmd = new JalvinorScriptCommand();
				  // Line breaks are removed, not turned into spaces, before trimming: "\r\n  RUN
				  // A\nB \r\n" becomes "RUN AB".
				  cmd.Command = child.InnerText.Replace("\r", "").Replace("\n", "").Trim();
				  // Each command starts with the script-wide verbose flag, which its own
				  // attributes may then change.
				  cmd.Verbose = mbVerbose;

				  foreach (XmlAttribute attr in child.Attributes)
				  {
					  if (attr.Name.ToUpper() == "ARGUMENTS")
					  {
						  cmd.Arguments = attr.Value;
					  }
					  else if (attr.Name.ToUpper() == "VERBOSEOVERRIDE")
					  {
              string val = attr.Value;
              // NONE turns verbose off for this command only. Any other value is kept as the
              // override text and leaves Verbose as inherited.
              if (val.ToUpper() == "NONE")
              {
                cmd.Verbose = false;
              }
              else 
              {
                cmd.VerboseOverride = val;
              }
					  }
					  else if (attr.Name.ToUpper() == "ASK")
					  {
						  cmd.Ask = Boolean.Parse(attr.Value);
					  }
					  else if (attr.Name.ToUpper() == "ASKMESSAGE")
					  {
						  cmd.AskMessage = attr.Value;
					  }
				  }

				  moCommands.Add(cmd);
			  }
		  }

		  }
		  finally
		  {
			  reader.Close();
		  }
	  }


	  /// <summary>
	  /// Saves the ATP script to XML file.
	  /// </summary>
	  /// <param name="filename">Name of the file.</param>
	  public void SaveFile(string filename)
	  {
		  // The file is written as UTF-8 with four-space indentation. Each command gets its
		  // Arguments, VerboseOverride (None for a command quiet in a verbose script), Ask and
		  // AskMessage attributes and its text, and Verbose and Ask are written as True or False,
		  // which OpenFile parses back.
		  XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);

		  // use indenting for readability
		  writer.Formatting = Formatting.Indented;
		  writer.Indentation = 4;

		  // start document
		  writer.WriteStartDocument();

		  writer.WriteStartElement("JalvinorScript");
		  writer.WriteAttributeString("Title", Title);
		  writer.WriteAttributeString("Verbose", Verbose.ToString());

		  foreach (JalvinorScriptCommand cmd in moCommands)
		  {
			  writer.WriteStartElement("Command");
			  writer.WriteAttributeString("Arguments", cmd.Arguments);
			  writer.WriteAttributeString("VerboseOverride", Verbose && !cmd.Verbose ? "None" : cmd.VerboseOverride);
			  writer.WriteAttributeString("Ask", cmd.Ask.ToString());
			  writer.WriteAttributeString("AskMessage", cmd.AskMessage);
			  writer.WriteValue(cmd.Command);
			  writer.WriteEndElement();
		  }

		  writer.WriteEndElement(); // end procedure element

		  writer.Close();
	  }
      #endregion

		#region Properties (3)
		public string Title
		{
			get
			{
				return msTitle;
			}
			set
			{
				msTitle = value;
			}
		}

    public bool Verbose
    {
      get
      {
      return mbVerbose;
    }
      set
      {
      mbVerbose = value;
    }
    }
		public List<JalvinorScriptCommand> Commands
		{
			get
			{
				return moCommands;
			}
			set
			{
				moCommands = value;
			}
		}
		#endregion Properties
	}
}
