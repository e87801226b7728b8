/*
 * Keeps SettingString objects by key, along with a label for the group. Adding by key replaces the
 * stored setting, except when a plain name list is added for a key already present that holds the
 * same names; then the existing setting is reused. CopyTo rebuilds the destination from independent
 * copies made through SettingString.CopyTo.
 */
using System;
using System.Collections.Generic;


namespace Jalvinor.CF.Settings
{
    public class SettingStrings
    {
        private string msLabel = string.Empty;
        protected Dictionary<string, SettingString> mdictValues;
        public SettingStrings()
        {
            mdictValues = new Dictionary<string, SettingString>();
        }
        public string Label { get { return msLabel; } set { msLabel = value; } }
        public Dictionary<string, SettingString> Values { get { return mdictValues; } }

        /// <summary>
        /// For an existing key that already holds these names, the same SettingString object is
        /// returned, so references already held to it stay valid. A new key, or one whose names
        /// differ, gets a setting built from the names with its own, non-shared list.
        /// </summary>
        public SettingString Add(string key, List<string> newList)
        {
            // Values is a fresh copy of the names, so it can be compared but not written into.
            if (mdictValues.ContainsKey(key) &&
                string.Join("\n", mdictValues[key].Values) == string.Join("\n", newList.ToArray()))
            {
                return mdictValues[key];
            }
            else
                return Add(key, new SettingString(newList.ToArray()));
        }
        public SettingString Add(string key, SettingString newSetting)
        {
            if (mdictValues.ContainsKey(key))
                mdictValues.Remove(key);
            mdictValues.Add(key, newSetting);
            return newSetting;
        }
        /// <summary>
        /// Returns null rather than throwing for a null, empty or unknown key.
        /// </summary>
        public SettingString Get(string key)
        {
            if (key == null || key.Length <= 0 || !mdictValues.ContainsKey(key))
                return null;
            return mdictValues[key];
        }
        public void SetToDefault()
        {
            foreach (SettingString sett in mdictValues.Values)
                sett.SetDefault();
        }
        public void SetToDefault(string key)
        {
            if (mdictValues.ContainsKey(key))
                mdictValues[key].SetDefault();
        }

        /// <summary>
        /// Clears the destination first, so keys absent here are dropped. Each value is copied into
        /// a fresh SettingString, so changing the selections in one collection does not change the
        /// other.
        /// </summary>
        public void CopyTo(SettingStrings dest)
        {
            dest.msLabel = msLabel;
            dest.Values.Clear();
            foreach (KeyValuePair<string, SettingString> kvpVal in mdictValues)
            {
                SettingString setting = new SettingString();
                kvpVal.Value.CopyTo(setting);
                dest.Values.Add(kvpVal.Key, setting);
            }


        }
    }

}
