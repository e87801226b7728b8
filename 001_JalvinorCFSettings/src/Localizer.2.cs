using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Collections;
using System.Collections.Generic;

namespace Jalvinor.CF.Settings
{
	// project-dependent common strings
	/// <summary>
	/// <para>Extends <see cref="Localizer.GetString(string)"/> by adding</para>
	/// <para>the 'remote resource manager filename' argument, GetString(string rmFilename, string str)</para>
	/// </summary>
	public class Localizer
	{
		private static Dictionary<string, ResourceManager> mManagers = new Dictionary<string, ResourceManager>(InitialResManCount);
		private static Dictionary<string, CultureInfo> mSelCultures = new Dictionary<string, CultureInfo>(InitialResManCount);
		private static Dictionary<string, Hashtable> mAllLocalizedStrs = new Dictionary<string, Hashtable>(InitialResManCount);
		private static string msResFilename = "Jalvinor.CF.Settings.LocalizationFiles.localString";
		private static bool mbInitialized = Init(msResFilename);

		private const int InitialResManCount = 10;
		private const int MaxHashtableElements = 250;

		/// <summary>
		/// non-static version of GetString
		/// </summary>
		/// <param name="str">string - resource name</param>
		/// <returns>string localized to the current locale</returns>
		public virtual string GetStringCached(string str)
		{
			// call GetKeyname
			string rmKey = GetKeyname();
			string strVal = GetString(rmKey, str);
            return strVal;
		}

		/// <summary>
		/// get the key name of this to use as the remote resource manager filename
		/// </summary>
		/// <returns></returns>
		public virtual string GetKeyname()
		{
			string strRet = msResFilename;
			return strRet;
		}

		/// <summary>
		/// get / set language
		/// </summary>
		/// <remarks>default is (CurrentCulture).DisplayName</remarks>
		public static CultureInfo EditCulture
		{
			get { return GetCurrentCulture(msResFilename); }
			set 
			{ 
				SetCurrentCulture(msResFilename, value);
			}
		}

		/// <summary>
		/// gets the localized string resource filename
		/// </summary>
		public static string ResourceFilename { get { return msResFilename; } }

		/// <summary>
		/// gets the string with the specified resource manager name, using the 
		/// default CultureInfo if the current CultureInfo isn't found
		/// </summary>
		/// <param name="rmKey">resource manager remote name</param>
		/// <param name="str">string to find the translation of</param>
		/// <returns>localized string</returns>
		protected static string GetStringCheckAll(string rmKey, string str)
		{
			string strRet = null;
			if(!mAllLocalizedStrs.ContainsKey(rmKey))
				mAllLocalizedStrs.Add(rmKey, new Hashtable(MaxHashtableElements));
			Hashtable ht = mAllLocalizedStrs[rmKey];
			if(ht != null && ht.ContainsKey(str))
				strRet = ht[str].ToString();
			else
				strRet = null;
			if(strRet == null)
			{
				ResourceManager rm = mManagers[rmKey];
				if(rm != null)
				{
					CultureInfo ci = GetCurrentCulture(rmKey);
					if(ci != null)
						strRet = rm.GetString(str, ci);
					if (strRet == null)
						strRet = rm.GetString(str);
				}
			}
			if(strRet == null)
				strRet = "???";

			return strRet;
		}

		/// <summary>
		/// creates a new RemoteResourceManager using the current default culture
		/// </summary>
		/// <param name="rmKey">remote name, used for the directory name as well</param>
		/// <param name="assembly">Assembly</param>
		protected static void SetResManager(string rmKey, Assembly assembly)
		{
			// set the resource manager
			if(!mManagers.ContainsKey(rmKey))
			{
				ResourceManager rm = new ResourceManager(rmKey, assembly);
				mManagers.Add(rmKey, rm);
			}
			if(!mSelCultures.ContainsKey(rmKey))
			{
				CultureInfo ci = CultureInfo.CurrentCulture;
				mSelCultures.Add(rmKey, ci);
			}
			// hashtable of all strings localized
			if(!mAllLocalizedStrs.ContainsKey(rmKey))
			{
				Hashtable ht = new Hashtable(MaxHashtableElements);
				mAllLocalizedStrs.Add(rmKey, ht);
			}
		}

		/// <summary>
		/// get the current culture info that's being used for 
		/// the resource manager with resource name rmKey
		/// </summary>
		/// <param name="rmKey">resource manager name</param>
		/// <returns>current CultureInfo</returns>
		protected static CultureInfo GetCurrentCulture(string rmKey)
		{
			if(!mSelCultures.ContainsKey(rmKey))
				return null;
			// else
			CultureInfo ci = mSelCultures[rmKey];
			return ci;
		}

		/// <summary>
		/// sets the current culture
		/// </summary>
		/// <param name="rmKey">resource manager name</param>
		/// <param name="newCI">new CultureInfo</param>
		protected static void SetCurrentCulture(string rmKey, CultureInfo newCI)
		{
			if(!mSelCultures.ContainsKey(rmKey))
				return;
			// else
			mSelCultures[rmKey] = newCI;
		}

		/// <summary>
		/// initialize localizer
		/// </summary>
		/// <param name="resFilename">localized string resource file (URD = User Resource Data)</param>
		/// <returns>true on success</returns>
		public static bool Init(string resFilename)
		{
			// the localized string resource file is a resource like any other
			msResFilename = resFilename;
			// the sample resource file is marked as an embedded resource flag.
			// The IDE will embed the resource in the executable at compile time
			// when this flag is set.
			// set default resource manager to the defualt langauge
			// - this can be changed later through SetResManager
			SetResManager(msResFilename, Assembly.GetExecutingAssembly());
			return true;
		}


			/// <summary>
		/// use the remote resource manager name to determine which resource file
		/// to use
		/// </summary>
		/// <param name="rmKey">Language / remote resource filename</param>
		/// <param name="str">str to localize</param>
		public static string GetString(string rmKey, string str)
		{
			return GetStringCheckAll(rmKey, str);
		}

		/// <summary>
		/// use the default localized resource manager to get the specified str name
		/// to obtain the specified value
		/// </summary>
		/// <param name="str">string to translate</param>
		/// <returns></returns>
		public static string GetString(string str)
		{
			return GetString(msResFilename, str);
		}

		public static void SetAllCultures(string rmKey, CultureInfo newCI)
		{
			// have to do this to be able to enumerate the keys correctly
			int iLength = mSelCultures.Count;
			List<string> strKeys = new List<string>(iLength);
			foreach (string key in mSelCultures.Keys)
			{
				strKeys.Add(key);
			}

			mSelCultures.Clear();
			foreach (string key in strKeys)
			{
				mSelCultures.Add(key, newCI);
			}
		}
	}
}
