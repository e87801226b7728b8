/*
 * Keeps application settings in memory as named sections of string keys and values, and reads or
 * writes them as an INI or XML file. A settings object is built with a file type and a path, and
 * when asked to, loads an existing file at once. Reads go through GetSetting, which falls back to
 * a caller-supplied default; writes go through SetSetting, which creates sections on demand and
 * marks the store dirty. Serialize writes every section back to disk, clears the dirty flag and
 * records the path it used as the new Filename. Typed getters and setters convert through strings,
 * so every value is held as text.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Jalvinor.CF
{
    #region Support Classes

    /// <summary>
    /// class CFAppSettings - app handling of the file (XML or Ini)
    /// </summary>
    public class CFAppSettings
    {
        #region Members

        /// <summary>
        /// All loaded and set sections; every read and write looks a section up here by name
        /// through FindSection, and null means the section is absent.
        /// </summary>
        CFSettingSectionCollection moSections = new CFSettingSectionCollection();

        /// <summary>
        /// Default path used by the overloads of Serialize and Deserialize that take no filename;
        /// replaced after each successful Serialize.
        /// </summary>
        string msFilename; 
        /// <summary>
        /// Format chosen at construction and used by the overloads that take no FileTypes.
        /// </summary>
        FileTypes mType;
        /// <summary>
        /// Set by every SetSetting and SetAllSettings call, and cleared by Serialize and
        /// Deserialize.
        /// </summary>
        bool mbIsDirty;

        /// <summary>
        /// Section-header pattern, used only by DeserializeIni.
        /// </summary>
        Regex mFindSection;

        #endregion

        #region Common Methods
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="type">type of file - INI or XML</param>
        /// <param name="filename">path of ini file</param>
        public CFAppSettings(FileTypes type, string filename) : this(type, filename, true) { }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="type">type of file - INI or XML</param>
        /// <param name="filename">path of ini file</param>
        /// <param name="deserialize">whether sections should be filled automatically</param>
        public CFAppSettings(FileTypes type, string filename, bool deserialize)
        {
            mType = type;
            this.Filename = filename;
            // The pattern matches, at the start of the line after any blanks, one or more '['
            // followed by any characters up to the last ']' on the line, so "[General]" and "[[x]]"
            // both match; DeserializeIni strips the brackets afterwards.
            mFindSection = new Regex(@"^\s*\x5b+[\s\S]+\x5d", RegexOptions.Compiled  | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Loading only when the file exists lets a new path start with no sections instead of
            // throwing FileNotFoundException from Deserialize.
            if (deserialize && File.Exists(Filename))
            {
                this.Deserialize(type, this.Filename);
            }
        }

        /// <summary>
        /// filename the existing file will be 
        /// stored to if filename isn't specified in Serialize
        /// </summary>
        public string Filename
        {
            get { return this.msFilename;}
            set { this.msFilename = value;}
        }
        /// <summary>
        /// has this settings file been modified?
        /// </summary>
        public bool IsDirty
        {
            get { return this.mbIsDirty; }
            set { this.mbIsDirty = value; }
        }

        /// <summary>
        /// the sections in this file
        /// </summary>
        public CFSettingSectionCollection Sections
        {
            get { return this.moSections; }
        }
        #endregion

        #region Retrieve Setting
        /// <summary>
        /// Returns Default when the section is missing; a missing key within an existing section is
        /// handled by the section's own GetSetting, which receives the same Default.
        /// </summary>
        public string GetSetting(string Section, string Key, string Default)
        {
            CFSettingSection oSection = this.moSections.FindSection(Section);
            if (oSection != null)
            {
                return oSection.GetSetting(Key, Default);
            }
            else
                return Default;
        }

        /// <summary>
        /// The stored text is parsed with the invariant culture, matching the format
        /// SetSetting(double) writes; any failure, such as the text "abc", is written to the debug
        /// output and Default is returned.
        /// </summary>
        public double GetSetting(string Section, string Key, double Default)
        {
            try
            {
                // When the lookup falls back, Default's text comes back and is parsed again to
                // give the result.
                return Double.Parse(this.GetSetting(Section, Key, Default.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        public float GetSetting(string Section, string Key, float Default)
        {
            try
            {
                return float.Parse(this.GetSetting(Section, Key, Default.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        /// <summary>
        /// The integer overloads parse with the current culture and return Default for text that
        /// does not fit the type, such as "70000" for ushort or "-1" for uint.
        /// </summary>
        public long GetSetting(string Section, string Key, long Default)
        {
            try
            {
                return Int64.Parse(this.GetSetting(Section, Key, Default.ToString()));
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        public int GetSetting(string Section, string Key, int Default)
        {
            try
            {
                return Int32.Parse(this.GetSetting(Section, Key, Default.ToString()));
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        public uint GetSetting(string Section, string Key, uint Default)
        {
            try
            {
                return UInt32.Parse(this.GetSetting(Section, Key, Default.ToString()));
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        public short GetSetting(string Section, string Key, short Default)
        {
            try
            {
                return Int16.Parse(this.GetSetting(Section, Key, Default.ToString()));
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        public ushort GetSetting(string Section, string Key, ushort Default)
        {
            try
            {
                return UInt16.Parse(this.GetSetting(Section, Key, Default.ToString()));
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        /// <summary>
        /// Boolean.Parse accepts "True" or "False" in any letter case, with surrounding whitespace,
        /// which covers the "True" or "False" that SetSetting(bool) writes.
        /// </summary>
        public bool GetSetting(string Section, string Key, bool Default)
        {
            try
            {
                return Boolean.Parse(this.GetSetting(Section, Key, Default.ToString()));
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        /// <summary>
        /// Both sides use the invariant culture, so a value saved by SetSetting(DateTime) reads
        /// back the same whatever the machine's culture.
        /// </summary>
        public DateTime GetSetting(string Section, string Key, DateTime Default)
        {
            try
            {
                return DateTime.Parse(this.GetSetting(Section, Key, Default.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.ToString());
            }
            return Default;
        }

        /// <summary>
        /// Returns null rather than an empty array when the section does not exist.
        /// </summary>
        public string[] GetAllSettings(string Section)
        {
            CFSettingSection oSection = this.moSections.FindSection(Section);
            if (oSection != null)
            {
                return oSection.GetAllSettings();
            }
            else
                return null;
        }

        /// <summary>
        /// Same rule of returning null for a missing section; SerializeIni reads the returned array
        /// with keys in row 0 and values in row 1.
        /// </summary>
        public string[,] GetAllSettingsWithKeys(string Section)
        {
            CFSettingSection oSection = this.moSections.FindSection(Section);
            if (oSection != null)
            {
                return oSection.GetAllSettingsWithKeys();
            }
            else
                return null;
        }
        #endregion

        #region Save Setting
        /// <summary>
        /// Creates the section on first use, so setting a key never fails for want of a section,
        /// and marks the store dirty even when the value is unchanged.
        /// </summary>
        public void SetSetting(string Section, string Key, string Value)
        {
            CFSettingSection oSection = moSections.FindSection(Section);
            if (oSection == null)
            {
                oSection = new CFSettingSection(Section);
                moSections.Add(oSection);
            }
            oSection.SetSetting(Key, Value);
            this.mbIsDirty = true;
        }
        // NOTE these may seem redundant, but they're not the same
        // as String.Concat(double x) where they need CurrentCulture
        // instead of InvariantCulture (ie. not wanting to save strings
        // like "123.346.45").
        // Also, I know the bit about saving doubles as strings is insiginificant
        // but doing it anyway.
        public void SetSetting(string Section, string Key, double Value)
        {
            this.SetSetting(Section, Key, Value.ToString(CultureInfo.InvariantCulture));
        }
        public void SetSetting(string Section, string Key, float Value)
        {
            this.SetSetting(Section, Key, Value.ToString(CultureInfo.InvariantCulture));
        }
        public void SetSetting(string Section, string Key, long Value)
        {
            this.SetSetting(Section, Key, Value.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// There are no short, ushort or uint overloads: short and ushort values bind to this int
        /// overload and uint to the long one, all written with the invariant culture.
        /// </summary>
        public void SetSetting(string Section, string Key, int Value)
        {
            this.SetSetting(Section, Key, Value.ToString(CultureInfo.InvariantCulture));
        }
        public void SetSetting(string Section, string Key, bool Value)
        {
            this.SetSetting(Section, Key, Value.ToString(CultureInfo.InvariantCulture));
        }
        public void SetSetting(string Section, string Key, DateTime Value)
        {
            this.SetSetting(Section, Key, Value.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Creates the section if needed and hands it the whole array; the section decides how
        /// existing keys are kept or replaced.
        /// </summary>
        public void SetAllSettings(string Section, string[] settings)
        {
            CFSettingSection oSection = moSections.FindSection(Section);
            if (oSection == null)
            {
                oSection = new CFSettingSection(Section);
                moSections.Add(oSection);
            }
            oSection.SetAllSettings(settings);
            this.mbIsDirty = true;
        }
        /// <summary>
        /// Same flow as the one-dimensional overload, for a two-dimensional array.
        /// </summary>
        public void SetAllSettings(string Section, string[,] settings)
        {
            CFSettingSection oSection = moSections.FindSection(Section);
            if (oSection == null)
            {
                oSection = new CFSettingSection(Section);
                this.moSections.Add(oSection);
            }
            oSection.SetAllSettings(settings);
            this.mbIsDirty = true;
        }
        #endregion

        #region Remove Setting
        /// <summary>
        /// Removes the whole section; a section that is absent is simply ignored.
        /// </summary>
        public void RemoveSetting(string Section)
        {
            CFSettingSection oSection = moSections.FindSection(Section);
            if (oSection != null)
            {
                this.moSections.Remove(oSection);
            }
        }
        /// <summary>
        /// Removes one key when the section exists; an absent section is ignored.
        /// </summary>
        public void RemoveSetting(string Section, string Key)
        {
            CFSettingSection oSection = moSections.FindSection(Section);
            if (oSection != null)
            {
                oSection.RemoveSetting(Key);
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Writes in the format and to the path given at construction, or recorded by the last
        /// successful Serialize.
        /// </summary>
        public void Serialize()
        {
            this.Serialize(this.mType, this.msFilename);
        }
        public void Serialize(FileTypes type)
        {
            this.Serialize(type, this.msFilename);
        }
        /// <summary>
        /// An empty path throws before anything is written; the dirty flag and Filename change only
        /// after the writer returns, so an exception while writing keeps the previous path and
        /// leaves IsDirty as it was.
        /// </summary>
        public void Serialize(FileTypes type, string sFilename)
        {
            if (sFilename.Length == 0)
            {
                throw new ApplicationException("Filename not specified");
            }
            //we don't need to serialize to the same
            //file so don't set filename until we have successfully serialized
            switch(type)
            {
                case FileTypes.INI:
                    this.SerializeIni(sFilename);
                    break;
                case FileTypes.XML:
                    this.SerializeXML(sFilename);
                    break;
            }
            this.mbIsDirty = false;
            this.msFilename = sFilename;
        }

        public void Deserialize()
        {
            this.Deserialize(this.mType, this.msFilename);
        }
        public void Deserialize(FileTypes type)
        {
            this.Deserialize(type, this.msFilename);
        }
        public void Deserialize(string sFilename)
        {
            this.Deserialize(this.mType, sFilename);
        }
        /// <summary>
        /// Checks the path before reading: an empty path throws ApplicationException and a missing
        /// file throws FileNotFoundException. The sections already held are not cleared first, so
        /// loaded settings are merged into them, and IsDirty is cleared afterwards.
        /// </summary>
        public void Deserialize(FileTypes type, string sFilename)
        {
            if (sFilename.Length == 0)
            {
                throw new ApplicationException("Filename not specified");
            }
            else if (!File.Exists(sFilename))
            {
                throw new FileNotFoundException(sFilename + " could not be found.");
            }
            switch (type)
            {
                case FileTypes.INI:
                    this.DeserializeIni(sFilename);
                    break;
                case FileTypes.XML:
                    this.DeserializeXML(sFilename);
                    break;
            }
            this.mbIsDirty = false;
        }

        /// <summary>
        /// Overwrites the file with a ';' header line and a blank line, then writes each section as
        /// a [name] line, one "key = value" line per setting and a blank line; a section General
        /// with key Width and value 10 gives "[General]" followed by "Width = 10".
        /// </summary>
        private void SerializeIni(string sFilename)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(sFilename, false);
                sw.WriteLine("; appSettings");
                sw.WriteLine();
                foreach(CFSettingSection s in this.moSections)
                {
                    sw.WriteLine("[" + s.SectionName + "]");
                    string[,] values = s.GetAllSettingsWithKeys();
                    if (values != null)
                    {
                        // Columns of the two-dimensional array are settings: GetLength(1) is the
                        // setting count, row 0 holds the keys and row 1 the values.
                        for (int ii = 0; ii < values.GetLength(1); ii++)
                        {
                            sw.WriteLine(values[0, ii] + " = " + values[1, ii]);
                        }
                    }
                    sw.WriteLine();
                }
            }
            catch (Exception exc)
            {
                FileInfo fi = new FileInfo(sFilename);
                string sAttribute = "Attribute: " + fi.Attributes;
                throw exc;
            }
            finally
            {
                // Closing in finally flushes and releases the writer whether or not the loop
                // threw.
                if (sw != null)
                    sw.Close();
            }
        }
        /// <summary>
        /// Writes an appSettings root holding one section element per section, each with a name
        /// attribute and one setting element per pair with key and value attributes, which is the
        /// shape DeserializeXML reads back.
        /// </summary>
        private void SerializeXML(string sFilename)
        {
            XmlTextWriter sw = new XmlTextWriter(sFilename, Encoding.UTF8);
            try
            {
                // Set the formatting.
                sw.Formatting = Formatting.Indented;
                // Start the document.
                sw.WriteStartDocument();
                sw.WriteStartElement("appSettings");
                foreach(CFSettingSection s in this.moSections)
                {
                    sw.WriteStartElement("section");
                    sw.WriteStartAttribute("name", string.Empty);
                    sw.WriteString(s.SectionName);
                    sw.WriteEndAttribute();
                    string[,] values = s.GetAllSettingsWithKeys();
                    for(int ii = 0; ii < values.GetLength(1); ii++)
                    {
                        sw.WriteStartElement("setting");
                        sw.WriteStartAttribute("key", string.Empty);
                        sw.WriteString(values[0, ii]);
                        sw.WriteEndAttribute();
                        sw.WriteStartAttribute("value", string.Empty);
                        sw.WriteString(values[1, ii]);
                        sw.WriteEndAttribute();
                        sw.WriteEndElement();
                    }
                    sw.WriteEndElement();
                }
                sw.WriteEndElement();
            }
            finally
            {
                sw.Close();
            }
        }
        /// <summary>
        /// Reads line by line, tracking the current section name; settings that appear before any
        /// header are filed under the section named string.Empty.
        /// </summary>
        private void DeserializeIni(string sFilename)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(sFilename);
                string section = string.Empty;
                string line = string.Empty;
                while (line != null)
                {
                    line = sr.ReadLine();
                    if (line != null)
                    {
                        // Skips empty lines and lines starting with ';', the comment marker that
                        // SerializeIni writes; a ';' later in a line stays part of the value.
                        if (line.Length > 0 && line[0] != ';')
                        {
                            Match m = mFindSection.Match(line);
                            if (m.Success)
                            {
                                // Every bracket becomes a space and the ends are trimmed, so "[
                                // Display ]" gives "Display"; a header with nothing inside falls
                                // through to the key parsing below.
                                string sName = m.Value.Replace(']', ' ').Replace('[', ' ').Trim();
                                if (sName.Length > 0)
                                {
                                    section = sName;
                                    continue;
                                }
                            }

                            int Index = line.IndexOf('=');

                            // Index > 0 requires at least one character before the first '=', so
                            // lines with no '=' or starting with '=' are ignored. Only the first
                            // '=' splits the line, so "a = b=c" gives key "a" and value "b=c".
                            if (Index > 0)
                            {

                                string Key = line.Substring(0, Index).Trim();
                                if (Key != string.Empty)
                                {
                                    string Value = line.Substring(Index + 1).Trim();

                                    //Note that by design, you can have a key without a value
                                    //that "sticks" in the ini file.  In a way, this is a good thing
                                    //in this case however, since the section (CFGLastModBy) is really a
                                    //list of strings instead of key value pairs you need to be able
                                    //to maintain the order of the pairs and list settings.

                                    CFSettingSection oSection = this.moSections.FindSection(section);
                                    // The section is created together with its first pair; later
                                    // pairs for the same section go through SetSetting.
                                    if (oSection == null)
                                    {
                                        oSection = new CFSettingSection(section, Key, Value);
                                        this.moSections.Add(oSection);
                                    }
                                    else
                                    {
                                        oSection.SetSetting(Key, Value);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                FileInfo fi = new FileInfo(sFilename);
                string sAttribute = "Attribute: " + fi.Attributes;
                throw exc;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }
        /// <summary>
        /// Parses the file with XmlDocument; clearing XmlResolver stops it from fetching external
        /// DTDs or entities while loading.
        /// </summary>
        private void DeserializeXML(string sFilename)
        {
            XmlDocument oDocument = new XmlDocument();
            oDocument.XmlResolver = null;
            oDocument.Load(sFilename);
            XmlElement oElement1 = oDocument.DocumentElement;
            XmlNodeList oSections = oElement1.ChildNodes;
            // Each child of the root is read as a section element with a name attribute, and each
            // child of a section as a setting with key and value attributes; settings are merged
            // into an existing section of the same name, or a new section object is added.
            foreach (XmlNode node in oSections)
            {
                //get all the settings for this section and save to the dictionary
                string sSectionName = node.Attributes["name"].Value;
                CFSettingSection s = this.moSections.FindSection(sSectionName);
                if (s == null)
                {
                    s = new CFSettingSection(sSectionName);
                    this.moSections.Add(s);
                }

                XmlNodeList keys = node.ChildNodes;
                for (int ii = 0; ii < keys.Count; ii++)
                {
                    string sKey = keys.Item(ii).Attributes["key"].Value;
                    string sValue = keys.Item(ii).Attributes["value"].Value;
                    s.SetSetting(sKey, sValue);
                }
            }
        }
        #endregion

        #region Public Enumerations
        /// <summary>
        /// XML is the first member, so default(FileTypes) is XML.
        /// </summary>
        public enum FileTypes { XML, INI }
        #endregion 
    }
    #endregion

    #region EventArgs

    /// <summary>
    /// Summary description for ExceptionEventArgs.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// The exception being reported; it is readonly, so it is fixed at construction.
        /// </summary>
        public readonly Exception exception;
        public ExceptionEventArgs(Exception exc)
        {
            exception = exc;
        }
    }

    /// <summary>
    /// Description for StringEventArgs
    /// </summary>
    public class StringEventArgs : EventArgs
    {
        /// <summary>
        /// The text being reported, fixed at construction.
        /// </summary>
        public readonly string Text;
        public StringEventArgs(string text)
        {
            Text = text;
        }
    }
    #endregion
}
