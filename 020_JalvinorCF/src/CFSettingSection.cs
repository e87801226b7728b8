/*
 * One named section of a CFAppSettings store: keys with their values, kept in the order they
 * were first set.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF
{
	/// <summary>
	/// A named section of key/value settings
	/// </summary>
	public class CFSettingSection
	{
		private string msSectionName;
		private List<string> mKeys = new List<string>();
		private Dictionary<string, string> mValues = new Dictionary<string, string>();

		public CFSettingSection(string sectionName)
		{
			msSectionName = sectionName;
		}

		public CFSettingSection(string sectionName, string key, string value)
			: this(sectionName)
		{
			SetSetting(key, value);
		}

		public string SectionName
		{
			get { return msSectionName; }
			set { msSectionName = value; }
		}

		/// <summary>Value of the key, or def when the key is not in the section</summary>
		public string GetSetting(string key, string def)
		{
			string value;
			if (mValues.TryGetValue(key, out value))
				return value;
			return def;
		}

		/// <summary>All values, in key order</summary>
		public string[] GetAllSettings()
		{
			string[] values = new string[mKeys.Count];
			for (int i = 0; i < mKeys.Count; i++)
				values[i] = mValues[mKeys[i]];
			return values;
		}

		/// <summary>Keys in row 0 and values in row 1, one column a setting</summary>
		public string[,] GetAllSettingsWithKeys()
		{
			string[,] values = new string[2, mKeys.Count];
			for (int i = 0; i < mKeys.Count; i++)
			{
				values[0, i] = mKeys[i];
				values[1, i] = mValues[mKeys[i]];
			}
			return values;
		}

		/// <summary>Sets the value; a new key goes to the end</summary>
		public void SetSetting(string key, string value)
		{
			if (!mValues.ContainsKey(key))
				mKeys.Add(key);
			mValues[key] = (value == null) ? string.Empty : value;
		}

		/// <summary>Replaces all settings by the list; each value's index is its key</summary>
		public void SetAllSettings(string[] settings)
		{
			Clear();
			if (settings == null)
				return;
			for (int i = 0; i < settings.Length; i++)
				SetSetting(i.ToString(), settings[i]);
		}

		/// <summary>Replaces all settings by keys in row 0 and values in row 1</summary>
		public void SetAllSettings(string[,] settings)
		{
			Clear();
			if (settings == null)
				return;
			for (int i = 0; i < settings.GetLength(1); i++)
				SetSetting(settings[0, i], settings[1, i]);
		}

		public void RemoveSetting(string key)
		{
			if (mValues.Remove(key))
				mKeys.Remove(key);
		}

		private void Clear()
		{
			mKeys.Clear();
			mValues.Clear();
		}
	}
}
