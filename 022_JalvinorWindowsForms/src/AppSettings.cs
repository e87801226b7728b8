/*
 * Keeps typed settings in an XML document: an ApplicationSettings root, Section elements with a
 * Name, and Key elements with Name and Value attributes. The whole document lives in memory. Open
 * loads it, the getters read it through GetSettingBase, and the setters convert values to strings
 * and go through SaveSettingBase, which creates the document, root, section and key as needed.
 * Only Save writes the file. Section and key names are quoted with XPathLiteral before going into
 * XPath queries, and load and save errors are swallowed rather than thrown.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms
{
    public class AppSettings
	{
		public readonly string CodeVersion="1.0.0";

		/// <summary>
		/// Sentinel that GetSettingBase returns for a missing key; a value stored as exactly this
		/// text is read back as missing.
		/// </summary>
		private const string NOTFOUND="<notfound>";
    	
		private string msFilename;
		/// <summary>
		/// Null until Open or the first SaveSetting. The getters, DeleteKey, GetSectionNames and
		/// GetSettingAll dereference it, so one of those must run first.
		/// </summary>
		private XmlDocument moXmlDoc;

		public AppSettings()
		{
		}

		public AppSettings(string appName)
		{
			// The file is appName plus .xml inside the user application data folder, and it is
			// opened at once.
			this.Open(System.IO.Path.Combine(Application.UserAppDataPath,appName+".xml"));
		}
        
		public string XMLFilename
		{
			get{return this.msFilename;}
			set{
				// Trimmed on assignment, so surrounding spaces never reach the file path; a null
				// value throws here.
				this.msFilename=value.Trim();
			}
		}

		/// <summary>
		/// Opens the given settings file or creates a new one if it doesn't exist.
		/// </summary>
		public void Open()
		{
			try
			{
				XmlTextReader read=new XmlTextReader(this.XMLFilename);
				// With no resolver, references to external resources such as DTDs are not fetched
				// while loading.
				read.XmlResolver=null;
				// The new document replaces the old one before loading. If Load then fails, the
				// store holds an empty document: the getters find nothing, and SaveSettingBase
				// seeds it with a root element.
				this.moXmlDoc = new XmlDocument();
				try
				{
					this.moXmlDoc.Load(read);
				}
				finally
				{
					read.Close();
				}
			}
			catch(Exception Exc)
			{

			}
		}
		/// <summary>
		/// Opens the given settings file or creates a new one if it doesn't exist.
		/// </summary>
		public void Open(string sFilename)
		{
			this.XMLFilename=sFilename;
			this.Open();
		}
		
		/// <summary>
		/// Saves all settings to the setting file
		/// </summary>
		public void Save()
		{
			try
			{
				// Any failure, including a document that was never created, is swallowed, so a
				// caller cannot tell whether the file was written.
				this.moXmlDoc.Save(this.XMLFilename);
			}
			catch(Exception Exc)
			{
				
			}
		}

		/// <summary>
		/// Saves all settings to the setting file
		/// </summary>
		public void Save(string sFilename)
		{
			// The new name is kept, so later calls to Save() and Open() use it too.
			this.XMLFilename=sFilename;
			this.Save();
		}
		/// <summary>
		/// deletes keys from the given section. If key is empty,
		/// all the keys in that section are deleted.  
		/// </summary>
		/// <param name="SectionName"></param>
		/// <param name="KeyName"></param>
		public void DeleteKey(string SectionName, string KeyName)
		{
			// Same first-match section lookup as GetSettingBase.
			XmlNode oRoot=this.moXmlDoc.SelectSingleNode("//Section[@Name="+XPathLiteral(SectionName)+"]");
			if(oRoot != null)
			{
				// An empty KeyName removes the whole section with all its keys; a null KeyName
				// throws.
				if(KeyName.Length == 0)
				{
					XmlNode oNode=this.moXmlDoc.DocumentElement;
					oNode.RemoveChild(oRoot);
				}
				else
				{
					XmlNode oKey=oRoot.SelectSingleNode("descendant::Key[@Name="+XPathLiteral(KeyName)+"]");
					if(oKey!=null)
					{
						oRoot.RemoveChild(oKey);
					}
				}
			}
		}

		/// <summary>
		/// Gets all the section names defined in the 
		/// current settings document.
		/// </summary>
		/// <returns>An array of section names</returns>
		public string[] GetSectionNames()
		{
			string[] SectionNames=null;
			XmlNodeList oNodeList=this.moXmlDoc.SelectNodes("//Section");
			if(oNodeList != null)
			{
				SectionNames=new string[oNodeList.Count];
				int nIndex=0;
				foreach(XmlNode oNode in oNodeList)
				{
					// Names come back in document order. Every Section must have a Name attribute,
					// or reading it throws.
					SectionNames.SetValue(oNode.Attributes.GetNamedItem("Name").Value,nIndex++);
				}
			}
			return SectionNames;
		}

		/// <summary>
		/// Gets a Key Value Pair collection of all the key/values 
		/// in a given section by name.
		/// </summary>
		/// <param name="SectionName">name of the xml section in settings
		/// document to get settings from</param>
		/// <returns>
		/// a NameValueCollection cotaining the key value pairs for the settings
		/// in the given xml section
		/// </returns>
		public NameValueCollection GetSettingAll(string SectionName)
		{
			// Stays null when the section is missing, so callers must check for null rather than
			// for an empty collection.
			NameValueCollection nvc=null;
			XmlNode oRoot=this.moXmlDoc.SelectSingleNode("//Section[@Name="+XPathLiteral(SectionName)+"]");
			if(oRoot != null)
			{
				XmlNodeList oNodeList=oRoot.SelectNodes("descendant::Key");
				if(oNodeList != null)
				{
					nvc=new NameValueCollection(oNodeList.Count);
					foreach(XmlNode oNode in oNodeList)
					{
						// NameValueCollection.Add joins the values of repeated names with commas
						// instead of replacing them.
						nvc.Add(oNode.Attributes.GetNamedItem("Name").Value,oNode.Attributes.GetNamedItem("Value").Value);
					}
				}

			}
			return nvc;
		}
		#region Strongly typed Get/Set methods

		/// <summary>
		/// Returns a bool setting given a category and a name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public bool GetSetting(string SectionName, string KeyName, bool DefaultValue)
		{
			bool nRet=DefaultValue;
			string sValue=this.GetSettingBase(SectionName,KeyName);
			// Reads only: a missing key returns DefaultValue without being added. bool.Parse
			// accepts True or False in any case, matching what bool.ToString writes; any other
			// text also gives DefaultValue.
			if(sValue!=NOTFOUND)
			{
				try{nRet=bool.Parse(sValue);}
				catch{nRet=DefaultValue;}
				finally{}
			}
			
			return nRet;
		}
		/// <summary>
		/// Returns an int setting given a category and a name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public int GetSetting(string SectionName, string KeyName, int DefaultValue)
		{
			int nRet=DefaultValue;
			string sValue=this.GetSettingBase(SectionName,KeyName);
			if(sValue!=NOTFOUND)
			{
				// Text that int.Parse rejects, such as 12px or a number beyond the int range,
				// falls back to DefaultValue.
				try{nRet=int.Parse(sValue);}
				catch{nRet=DefaultValue;}
				finally{}
			}
			
			return nRet;
		}
		/// <summary>
		/// Returns a float setting given a category and a name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public float GetSetting(string SectionName, string KeyName, float DefaultValue)
		{
			float fRet=DefaultValue;
			string sValue=this.GetSettingBase(SectionName,KeyName);
			if(sValue!=NOTFOUND)
			{
				// float.Parse and double.Parse use the current culture, as does ToString in
				// SaveSetting, so a value reads back as written only under the same culture
				// settings.
				try{fRet=float.Parse(sValue);}
				catch{fRet=DefaultValue;}
				finally{}
			}
			
			return fRet;
		}

		/// <summary>
		/// Returns a double setting given a category and a name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public double GetSetting(string SectionName, string KeyName, double DefaultValue)
		{
			double dRet=DefaultValue;
			string sValue=this.GetSettingBase(SectionName,KeyName);
			if(sValue!=NOTFOUND)
			{
				// Same culture-dependent parsing as the float overload.
				try{dRet=double.Parse(sValue);}
				catch{dRet=DefaultValue;}
				finally{}
			}
			
			return dRet;
		}

		/// <summary>
		/// Returns a string setting given a category and a name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public string GetSetting(string SectionName, string KeyName, string DefaultValue)
		{
			string sRet=this.GetSettingBase(SectionName,KeyName);
			// A stored empty Value is returned as the empty string, not replaced by DefaultValue.
			if(sRet==NOTFOUND){sRet=DefaultValue;}
			
			return sRet;
		}

		/// <summary>
		/// Saves a string setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SaveSetting(string SectionName, string KeyName, string Setting)
		{
			this.SaveSettingBase(SectionName,KeyName,Setting);
		}

		/// <summary>
		/// Saves a bool setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SaveSetting(string SectionName, string KeyName, bool Setting)
		{
			// bool.ToString writes True or False, which bool.Parse reads back.
			this.SaveSettingBase(SectionName,KeyName,Setting.ToString());
		}

		/// <summary>
		/// Saves an int setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SaveSetting(string SectionName, string KeyName, int Setting)
		{
			this.SaveSettingBase(SectionName,KeyName,Setting.ToString());
		}

		/// <summary>
		/// Saves a float setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SaveSetting(string SectionName, string KeyName, float Setting)
		{
			this.SaveSettingBase(SectionName,KeyName,Setting.ToString());
		}
		/// <summary>
		/// Saves a double setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SaveSetting(string SectionName, string KeyName, double Setting)
		{
			this.SaveSettingBase(SectionName,KeyName,Setting.ToString());
		}
		#endregion
		#region Base method helpers to get and set the setting

		/// <summary>
		/// Builds a quoted XPath string literal for the given value.
		/// </summary>
		/// <param name="value">text to quote</param>
		/// <returns>an XPath expression evaluating to the given text</returns>
		private static string XPathLiteral(string value)
		{
			if(value==null){value=string.Empty;}
			// Without an apostrophe the text is wrapped in single quotes, so ab gives 'ab'; null
			// was turned into the empty string above.
			if(value.IndexOf('\'')==-1){return "'"+value+"'";}
			// With an apostrophe but no double quote, the text is wrapped in double quotes.
			if(value.IndexOf('"')==-1){return "\""+value+"\"";}
			// With both, each apostrophe becomes its own double-quoted part of a concat call:
			// a'b"c gives concat('a',"'",'b"c').
			return "concat('"+value.Replace("'","',\"'\",'")+"')";
		}

		/// <summary>
		/// Gets the given setting from the settings xml doc by the given section name
		/// and key name
		/// </summary>
		/// <param name="SectionName">section name to look in for the the setting(the key)</param>
		/// <param name="KeyName">name of the setting to get</param>
		/// <returns>the value string of the setting if it's found, otherwise returns the NOTFOUND constant value</returns>
		private string GetSettingBase(string SectionName,string KeyName)
		{
			string sRet=AppSettings.NOTFOUND;
            
			// Takes the first Section with that name anywhere in the document, then the first Key
			// with that name anywhere below it; a matching Key without a Value attribute throws.
			XmlNode oRoot=this.moXmlDoc.SelectSingleNode("//Section[@Name="+XPathLiteral(SectionName)+"]");
			if(oRoot != null)
			{
				XmlNode oKey=oRoot.SelectSingleNode("descendant::Key[@Name="+XPathLiteral(KeyName)+"]");
				if(oKey != null)
				{
					sRet=oKey.Attributes.GetNamedItem("Value").Value;
				}
			}
			return sRet;
		}

		/// <summary>
		/// saves a setting string into the given section and key name.
		/// </summary>
		/// <param name="SectionName">section name to look in for the the setting(the key)</param>
		/// <param name="KeyName">name of the setting to get</param>
		/// <param name="Setting">the string value to save for the given key</param>
		private void SaveSettingBase(string SectionName,string KeyName,string Setting)
		{
			if(this.moXmlDoc==null)
			{
				// Lets a setter work on a store that was never opened.
				try{this.moXmlDoc=new XmlDocument();}
				catch(Exception Exc)
				{
					
				}
			}
			// Seeds an empty document with the ApplicationSettings root so new sections have a
			// parent.
			if(this.moXmlDoc.DocumentElement==null)
			{
				try
				{
					this.moXmlDoc.LoadXml(
						"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n"+
						"<ApplicationSettings>\r\n"+
						"</ApplicationSettings>");							
				}
				catch(Exception Exc)
				{
					
				}
			}
			XmlNode oRoot=this.moXmlDoc.SelectSingleNode("//Section[@Name="+XPathLiteral(SectionName)+"]");
			if(oRoot == null)
			{
				try
				{
					oRoot=this.moXmlDoc.CreateNode(XmlNodeType.Element,"Section","");
					XmlAttribute oAttr=this.moXmlDoc.CreateAttribute("Name");
					oAttr.Value=SectionName;
					oRoot.Attributes.SetNamedItem(oAttr);
					XmlNode oNode=this.moXmlDoc.DocumentElement;
					// New sections are appended at the end of the root element.
					oNode.AppendChild(oRoot);
				}
				catch(Exception Exc)
				{
					
				}
			}
			// Uses the same search as GetSettingBase, so a write always updates the key that a
			// later read finds.
			XmlNode oKey=oRoot.SelectSingleNode("descendant::Key[@Name="+XPathLiteral(KeyName)+"]");
			if(oKey==null)
			{
				try
				{
					oKey=this.moXmlDoc.CreateNode(XmlNodeType.Element,"Key","");
					XmlAttribute oAttr=this.moXmlDoc.CreateAttribute("Name");
					oAttr.Value=KeyName;
					oKey.Attributes.SetNamedItem(oAttr);
					oAttr=this.moXmlDoc.CreateAttribute("Value");
					oAttr.Value=Setting;
					oKey.Attributes.SetNamedItem(oAttr);
					oRoot.AppendChild(oKey);
				}
				catch(Exception Exc)
				{
					
				}
			}
			else
			{
				// An existing key keeps its place, and only its Value attribute is replaced.
				oKey.Attributes.GetNamedItem("Value").Value=Setting;
			}

		}

		#endregion
    }
}
