/*
 * Keeps application settings in memory as named sections of key/value strings, and reads and
 * writes them as an INI-style text file or as an XML file. Every typed Get and Set overload goes
 * through the string version, formatting with ToString and parsing with the type's Parse. The
 * constructor loads the file if it already exists. Set calls create sections as needed and mark
 * the object dirty, and Serialize writes everything out and clears that flag. Deserialize merges a
 * file into the sections already held instead of replacing them.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;


namespace Jalvinor.CF
{
	/// <summary>
	/// A class used to store application settings.  This has a strong resemblance to the Configuration
	/// or Preferences classes in .NET 2 and Java respectively, but does not require any special references.
	/// Settings are stored as a hierarchy of sections, followed by key/value pairs.
	/// </summary>
	/// <example>
	/// CFAppSettings oSettings = new CFAppSettings(CFAppSettings.FileTypes.INI, "c:\\mySettings.ini");
	/// oSettings.SetSetting("UI", "Text Color", 0xFFFFFF);	// Set a setting to the integer 0xFFFFFF
	/// oSettings.SetSetting("UI", "Border Color", 0xFF); // Set a setting to the integer value 0xFF
	/// oSettings.Serialize();	// Write the settings to the file
	/// </example>
	public class CFAppSettings
	{
		/// <summary>
		/// Ordered list of sections. Both writers emit sections in this order, and every lookup
		/// takes the first section with a matching name.
		/// </summary>
		private CFSettingSectionCollection moSections;
		/// <summary>
		/// Target of the parameterless Serialize and Deserialize. Serialize(type, filename)
		/// replaces it; no Deserialize overload does.
		/// </summary>
		private string msFilename;
		/// <summary>
		/// The format chosen at construction. No method here reassigns it, so Serialize(FileTypes)
		/// with another type writes that format once and later calls still default to this one.
		/// </summary>
		private FileTypes mType;
		/// <summary>
		/// Set by the Set methods and cleared after a completed read or write.
		/// </summary>
		private bool mbIsDirty;


		/// <summary>
		/// The type of file to store the serialized configuration.
		/// </summary>
		public enum FileTypes
		{
			/// <summary>
			/// XML Format file
			/// </summary>
			XML,
			/// <summary>
			/// INI file format
			/// </summary>
			INI
		}


		/// <summary>
		/// Construct a settings object for a file of the specified type and name
		/// </summary>
		/// <param name="type">Specifies the type of file</param>
		/// <param name="filename">Specifies the name of the file</param>
		public CFAppSettings(FileTypes type, string filename)
		{
			// The collection must exist before Deserialize runs, because loading adds into it.
			moSections = new CFSettingSectionCollection();
			mType = type;
			Filename = filename;
			// A missing file is not an error: the object starts empty and the first Serialize
			// creates the file. Read or parse errors from an existing file propagate out of the
			// constructor.
			if (File.Exists(Filename)) Deserialize(type, Filename);
		}


		/// <summary>
		/// Get/Set the name of the file
		/// </summary>
		public string Filename
		{
			get
			{
				return msFilename;
			}
			set
			{
				msFilename = value;
			}
		}


		/// <summary>
		/// Get/Set whether the settings are dirty (not yet saved)
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return mbIsDirty;
			}
			set
			{
				mbIsDirty = value;
			}
		}


		/// <summary>
		/// Get the collection of sections.
		/// </summary>
		public CFSettingSectionCollection Sections
		{
			get
			{
				return moSections;
			}
		}


		#region Get Methods

		/// <summary>
		/// Get a value from the settings as a string.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public string GetSetting(string Section, string Key, string Default)
		{
			// A missing section and a missing key both yield Default; section names match exactly
			// and case-sensitively.
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection == null) return Default;
			return oSection.GetSetting(Key, Default);
		}

		/// <summary>
		/// Get a value from the settings as a double.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public double GetSetting(string Section, string Key, double Default)
		{
			// The typed getters round-trip the default through text. A missing key returns
			// Default.ToString() parsed back, while stored text that is not valid for the type
			// throws FormatException or OverflowException. Both steps use the current culture, so
			// "1.5" written under one culture may fail to parse under a culture that uses a comma.
			return double.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as a float.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public float GetSetting(string Section, string Key, float Default)
		{
			return float.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as an 8-byte signed integer.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public long GetSetting(string Section, string Key, long Default)
		{
			return long.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as a 4-byte signed integer.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public int GetSetting(string Section, string Key, int Default)
		{
			return int.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as a 4-byte unsigned integer.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public uint GetSetting(string Section, string Key, uint Default)
		{
			// uint.Parse rejects stored negative text such as "-1" with OverflowException, and the
			// short and ushort overloads below behave the same way for their ranges.
			return uint.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as a 2-byte signed integer.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public short GetSetting(string Section, string Key, short Default)
		{
			return short.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as a 2-byte unsigned integer.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public ushort GetSetting(string Section, string Key, ushort Default)
		{
			return ushort.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as a boolean.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Default">Specifies a default value to return if the key does not exist</param>
		/// <returns>The value for the specified key or default</returns>
		public bool GetSetting(string Section, string Key, bool Default)
		{
			// bool.ToString produces "True" or "False", and bool.Parse accepts those in any letter
			// case, ignoring surrounding whitespace; text such as "1" throws FormatException.
			return bool.Parse(GetSetting(Section, Key, Default.ToString()));
		}

		/// <summary>
		/// Get a value from the settings as an array of strings.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the settings</param>
		/// <returns>An array of strings containing the values for the specified section</returns>
		public string[] GetAllSettings(string Section)
		{
			// Returns null rather than an empty array when the section is absent.
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection != null)
				return oSection.GetAllSettings();
			else return null;
		}

		/// <summary>
		/// Get a value from the settings as a 2D-array of strings (containing both keys and values).
		/// The array should be indexed as [0,idx] to get the keys or [1,idx] to get the values.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the settings</param>
		/// <returns>An array of strings containing the keys and values for the specified section</returns>
		public string[,] GetAllSettingsWithKeys(string Section)
		{
			// The result has two rows, so GetLength(1) gives the number of pairs; it is null for
			// an absent section.
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection != null)
				return oSection.GetAllSettingsWithKeys();
			else return null;
		}

		#endregion

		#region Set Methods

		/// <summary>
		/// Set a value in the settings as a string.  An existing Key/Value pair will be overwritten.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Value">Specifies the value to be stored</param>
		public void SetSetting(string Section, string Key, string Value)
		{
			// A section is created on its first write and appended to the end of the collection,
			// so file order follows the order of first writes.
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection == null)
			{
				oSection = new CFSettingSection(Section);
				moSections.Add(oSection);
			}
			oSection.SetSetting(Key, Value);
			// Every set marks the object dirty, even when the value is unchanged.
			mbIsDirty = true;
		}

		/// <summary>
		/// Set a value in the settings as a double.  An existing Key/Value pair will be overwritten.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Value">Specifies the value to be stored</param>
		public void SetSetting(string Section, string Key, double Value)
		{
			// The typed setters format with ToString in the current culture; the matching getter
			// parses that text back.
			SetSetting(Section, Key, Value.ToString());
		}

		/// <summary>
		/// Set a value in the settings as a float.  An existing Key/Value pair will be overwritten.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Value">Specifies the value to be stored</param>
		public void SetSetting(string Section, string Key, float Value)
		{
			SetSetting(Section, Key, Value.ToString());
		}

		/// <summary>
		/// Set a value in the settings as an 8-byte signed integer.  An existing Key/Value pair will be overwritten.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Value">Specifies the value to be stored</param>
		public void SetSetting(string Section, string Key, long Value)
		{
			SetSetting(Section, Key, Value.ToString());
		}

		/// <summary>
		/// Set a value in the settings as a 4-byte signed integer.  An existing Key/Value pair will be overwritten.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Value">Specifies the value to be stored</param>
		public void SetSetting(string Section, string Key, int Value)
		{
			SetSetting(Section, Key, Value.ToString());
		}

		/// <summary>
		/// Set a value in the settings as a bool.  An existing Key/Value pair will be overwritten.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the keyname of the setting</param>
		/// <param name="Value">Specifies the value to be stored</param>
		public void SetSetting(string Section, string Key, bool Value)
		{
			// Stores "True" or "False", which the bool getter parses back.
			SetSetting(Section, Key, Value.ToString());
		}

		/// <summary>
		/// Set all values for a section.  Any existing Key/Value pairs will be overwritten or removed.
		/// </summary>
		/// <param name="Section">Specifies the section to set as a string</param>
		/// <param name="settings">An array of strings where the index indicates the key and the string itself indicates the value for the setting</param>
		public void SetAllSettings(string Section, string[] settings)
		{
			// Creates the section if needed; how the array becomes keys and values is decided by
			// CFSettingSection.SetAllSettings.
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection == null)
			{
				oSection = new CFSettingSection(Section);
				moSections.Add(oSection);
			}
			oSection.SetAllSettings(settings);
			mbIsDirty = true;
		}

		/// <summary>
		/// Set all values for a section.  Any existing Key/Value pairs will be overwritten or removed.
		/// </summary>
		/// <param name="Section">Specifies the section to set as a string</param>
		/// <param name="settings">An array of strings where the index indicates the key and the string itself indicates the value for the setting</param>
		public void SetAllSettings(string Section, string[,] settings)
		{
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection == null)
			{
				oSection = new CFSettingSection(Section);
				moSections.Add(oSection);
			}
			oSection.SetAllSettings(settings);
			mbIsDirty = true;
		}
		#endregion


		#region Remove Methods
		/// <summary>
		/// Remove an entire Section.
		/// </summary>
		/// <param name="Section">Specifies the name of the section</param>
		public void RemoveSetting(string Section)
		{
			// Does nothing when the section is unknown.
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection != null) moSections.Remove(oSection);
		}

		/// <summary>
		/// Remove a specific Key/Value pair from the settings.
		/// </summary>
		/// <param name="Section">Specifies the section that contains the setting</param>
		/// <param name="Key">Specifies the key to be removed</param>
		public void RemoveSetting(string Section, string Key)
		{
			CFSettingSection oSection = moSections.FindSection(Section);
			if (oSection != null) oSection.RemoveSetting(Key);
		}
		#endregion


		#region Serialize Methods

		/// <summary>
		/// Serailize the settings to disk.  If a filename is not found, an error is thrown;
		/// otherwise, the settings are written to the file in the file type specified when this object was constructed.
		/// </summary>
		public void Serialize()
		{
			// An empty filename is rejected before any file is touched.
			if (msFilename.Length == 0) throw new ApplicationException("Filename not specified");
			Serialize(mType, msFilename);
		}

		/// <summary>
		/// Serialize the settings to disk with the specified file type and the name of the file specified when this object was constructed
		/// </summary>
		/// <param name="type">Specifies the file type</param>
		public void Serialize(FileTypes type)
		{
			if (msFilename.Length == 0) throw new ApplicationException("Filename not specified");
			Serialize(type, msFilename);
		}

		/// <summary>
		/// Serialize the settings to disk with the specified file type and filename.
		/// Also, the new name is used internally as the filename for the class.
		/// </summary>
		/// <param name="type">Specifies the file type</param>
		/// <param name="sFilename">Specifies the name of the file</param>
		public void Serialize(FileTypes type, string sFilename)
		{
			// Dispatches on the requested type only; the stored mType is not changed.
			switch (type)
			{
				case FileTypes.INI: SerializeIni(sFilename); break;
				case FileTypes.XML: SerializeXML(sFilename); break;
			}
			// The dirty flag is cleared and sFilename adopted only after the writer returns, so a
			// write that throws leaves both as they were.
			mbIsDirty = false;
			msFilename = sFilename;
		}

		#endregion

		#region Deserialize Methods

		/// <summary>
		/// Deserialize the contents of a file into the settings.  If a filename is not found, an error is thrown.
		/// </summary>
		public void Deserialize()
		{
			if (msFilename.Length == 0) throw new ApplicationException("Filename not specified");
			Deserialize(mType, msFilename);
		}
		/// <summary>
		/// Deserialize the contents of a file into the settings.  The type of the file is specified, and the name of the file
		/// used when this instance of CFAppSettings is created is used.
		/// </summary>
		/// <param name="type">Specifies the type of file to deserialize</param>
		public void Deserialize(FileTypes type)
		{
			if (msFilename.Length == 0) throw new ApplicationException("Filename not specified");
			Deserialize(type, msFilename);
		}
		/// <summary>
		/// Deserialize the contents of the specified file into the settings.
		/// </summary>
		/// <param name="sFilename">Specifies the name of the file to deserialize</param>
		public void Deserialize(string sFilename)
		{
			if (sFilename.Length == 0) throw new ApplicationException("Filename not specified");
			Deserialize(mType, sFilename);
		}
		/// <summary>
		/// Deserialize the contents of a file into the settings.  The type of the file is specified, and the name of the file is also specified.
		/// </summary>
		/// <param name="type">Specifies the type of file to deserialize</param>
		/// <param name="sFilename">Specifies the name of the file</param>
		public void Deserialize(FileTypes type, string sFilename)
		{
			// Unlike the constructor, an explicit load requires the file to exist.
			if (!File.Exists(sFilename)) throw new FileNotFoundException(sFilename + " could not be found.");

			// Loaded data is merged into the current sections. INI pairs go into an existing
			// section of the same name, while each XML section element is added as a new section.
			switch (type)
			{
				case FileTypes.INI: DeserializeIni(sFilename); break;
				case FileTypes.XML: DeserializeXML(sFilename); break;
			}
			mbIsDirty = false;
		}

		#endregion


		private void SerializeIni(string sFilename)
		{
			// Opening with append set to false truncates any existing file.
			StreamWriter oOut = new StreamWriter(sFilename, false);

			// The header line holds no '=' and no bracketed text, so DeserializeIni skips it when
			// reading.
			oOut.WriteLine("; appSettings");
			oOut.WriteLine();

			// Sections are written in collection order, each followed by a blank line.
			foreach (CFSettingSection oSection in moSections)
			{
				oOut.WriteLine("[" + oSection.SectionName + "]");
				string[,] sKeyValues = oSection.GetAllSettingsWithKeys();
				// Row 0 holds keys and row 1 holds values, so a pair "Text Color" and "16777215"
				// in section UI is written under "[UI]" as "Text Color = 16777215".
				for (int i = 0; i < sKeyValues.GetLength(1); i++)
				{
					// Values are written as they are. DeserializeIni splits at the last '=' on the
					// line and trims, so leading or trailing spaces and any '=' inside a value do
					// not come back unchanged.
					oOut.WriteLine(sKeyValues[0, i] + " = " + sKeyValues[1, i]);
				}
				oOut.WriteLine();
			}
			oOut.Close();
		}

		private void SerializeXML(string sFilename)
		{
			// Writes UTF-8 and replaces any existing file with the same name.
			XmlTextWriter oOut = new XmlTextWriter(sFilename, Encoding.UTF8);
			oOut.Formatting = Formatting.Indented;
			oOut.WriteStartDocument();
			oOut.WriteStartElement("appSettings");
			// Output shape: <appSettings><section name="UI"><setting key="Text Color"
			// value="16777215" /></section></appSettings>, which is the layout DeserializeXML
			// walks.
			foreach (CFSettingSection oSection in moSections)
			{
				oOut.WriteStartElement("section");
				// The empty namespace gives a plain attribute; WriteString escapes markup
				// characters in names, keys and values.
				oOut.WriteStartAttribute("name", string.Empty);
				oOut.WriteString(oSection.SectionName);
				oOut.WriteEndAttribute();

				string[,] sKeyValues = oSection.GetAllSettingsWithKeys();
				for (int i = 0; i < sKeyValues.GetLength(1); i++)
				{
					oOut.WriteStartElement("setting");
					oOut.WriteStartAttribute("key", string.Empty);
					oOut.WriteString(sKeyValues[0, i]);
					oOut.WriteEndAttribute();
					oOut.WriteStartAttribute("value", string.Empty);
					oOut.WriteString(sKeyValues[1, i]);
					oOut.WriteEndAttribute();
					oOut.WriteEndElement();
				}
				oOut.WriteEndElement();
			}
			oOut.WriteEndElement();
			oOut.Close();
		}



		private void DeserializeIni(string sFilename)
		{
			// Reads the file line by line; section and key/value tests are applied to each line
			// independently.
			StreamReader oIn = new StreamReader(sFilename);
			// A header line must start with '[' and end with ']', apart from surrounding
			// whitespace, and needs at least one character between them; "[]" alone
			// starts no section.
			Regex re = new Regex(@"^\s*\x5b+[\s\S]+\x5d\s*$"); //regular expression for [Section name]
			string strBuff = oIn.ReadLine();
			string sectName = null, keyBuff = null, valBuff = null;
			while (strBuff != null)
			{
				Match match = re.Match(strBuff);
				if (match.Success)
				{
					// Brackets become spaces and the result is trimmed, so "[UI]" gives "UI" and
					// "[a[b]c]" gives "a b c".
					sectName = match.Value.Replace(']', ' ');
					sectName = sectName.Replace('[', ' ');
					sectName = sectName.Trim();
				}
				// Greedy as well, so the match ends at the last '=' on the line.
				Regex keyValueRegex = new Regex(@"^[\s\S]+\x3d");
				Match keyValueMatch = keyValueRegex.Match(strBuff);
				if (keyValueMatch.Success)
				{
					// For example, "Text Color = 16777215" gives key "Text Color" and value
					// "16777215", while "a=b=c" gives key "a b" and value "c".
					keyBuff = keyValueMatch.Value.Replace('=', ' ');
					keyBuff = keyBuff.Trim();
					// Removing the matched prefix leaves the text after the last '=', which is
					// then trimmed.
					valBuff = strBuff.Replace(keyValueMatch.Value, "");
					valBuff = valBuff.Trim();
				}

				// Only lines containing '=' fill both buffers, so headers, blank lines and the ";
				// appSettings" line fall through. Pairs read before any header go to a section
				// whose name is null.
				if (keyBuff != null && valBuff != null)
				{
					// The first pair of a new section creates it with that pair; later pairs go
					// through SetSetting on the section found.
					if (moSections.FindSection(sectName) == null)
					{
						CFSettingSection oSection = new CFSettingSection(sectName, keyBuff, valBuff);
						moSections.Add(oSection);
					}
					else
						moSections.FindSection(sectName).SetSetting(keyBuff, valBuff);
					// Both buffers are cleared so that the next line cannot reuse this pair.
					keyBuff = null;
					valBuff = null;
				}

				strBuff = oIn.ReadLine();
			}
			oIn.Close();			
		}

		private void DeserializeXML(string sFilename)
		{
			XmlDocument oXML = new XmlDocument();
			// With no resolver, no external DTDs or entities are fetched while the document loads.
			oXML.XmlResolver = null;
			oXML.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><appSettings><section name=\"Settings\"><setting key=\"LastFolder\" value=\"\\File Storage\\Internal\\TR Ribbon 3\" />  </section></appSettings>");
			oXML.Load(sFilename);
			XmlElement oRoot = oXML.DocumentElement;
			// Every child of the root is treated as a section. Each must carry a name attribute,
			// and each of its children must carry key and value attributes; otherwise the
			// attribute indexer returns null and reading .Value throws NullReferenceException.
			XmlNodeList sections = oRoot.ChildNodes;

			foreach (XmlNode section in sections)
			{
				string sName = section.Attributes["name"].Value;
				// A new section is created for each element and added without checking for an
				// existing one of the same name, and FindSection later returns the first match.
				CFSettingSection oSection = new CFSettingSection(sName);
				XmlNodeList settingNodes = section.ChildNodes;
				for (int i = 0; i < settingNodes.Count; i++)
				{
					string sKey = settingNodes.Item(i).Attributes["key"].Value;
					string sValue = settingNodes.Item(i).Attributes["value"].Value;
					oSection.SetSetting(sKey, sValue);
				}
				moSections.Add(oSection);
			}
		}
	}
}
