/*
 * Keeps every setting as a Key/Value row in one shared DataSet table, loaded from and written back
 * to an XML file in the user's local application data folder. CreateSettings must fill the table
 * before any lookup, and GetItem and SetItem call it themselves while the DataSet is still empty.
 * Each lookup filters a DataView on the Key column, with single quotes doubled by
 * EscapeFilterValue so the key stays inside the quoted filter literal. SetItem and ClearItem
 * rewrite the whole file after every change, so the file follows the in-memory table.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;

namespace Jalvinor.TRM.AppSettings
{
    public class SettingsBase
    {
        /// <summary>
        /// Shared by all callers and subclasses; it holds the single settings table once
        /// CreateSettings has run.
        /// </summary>
        private static DataSet mDs = new DataSet();
        private static string msSettingsFileName = "Settings.xml";
        private static string msSettingsTableName = "Registry";
        public static DataSet Data
        {
            get { return mDs; }
        }
        public static string SettingsFileName
        {
            get { return msSettingsFileName; }
            set { msSettingsFileName = value; }
        }
        public static string SettingsTableName
        {
            get { return msSettingsTableName; }
            set { msSettingsTableName = value; }
        }
        private static String SettingsPath
        {
            get
            {
                // Reading LocalUserAppDataPath creates a per-version folder; taking its parent
                // drops that last folder, so every version of the program reads the same file.
                String s = Path.Combine(Path.GetDirectoryName(Application.LocalUserAppDataPath), SettingsFileName);
                return s;
            }
        }

        public static void CreateSettings()
        {
            string sPath = SettingsPath;
            if (File.Exists(sPath))
            {
                // A missing, unreadable or malformed file is ignored, leaving whatever was loaded;
                // if no settings table came from it, an empty one is created below.
                try { mDs.ReadXml(sPath); }
                catch { }
            }
            if (!mDs.Tables.Contains(SettingsTableName))
            {
                // Both columns are strings, which matches what ReadXml infers from the schema-less
                // file that SaveSettings writes.
                DataTable table = mDs.Tables.Add(SettingsTableName);
                table.Columns.Add("Key");
                table.Columns.Add("Value");
                mDs.AcceptChanges();
            }
        }
        public static void ClearItem(string itemName)
        {
            if (mDs.Tables.Count > 0)
            {
                DataView dv = new DataView(mDs.Tables[SettingsTableName]);
                dv.RowFilter = "Key='" + EscapeFilterValue(itemName) + "'";
                while (dv.Count > 0)
                {
                    // Always deletes the entry at index 0, because a deleted row drops out of the
                    // filtered view and the next match moves to the front.
                    dv[0].Delete();
                }
                SaveSettings();
            }
        }

        public static String GetItem(string itemName)
        {
            // The guard stops CreateSettings from running twice; a second ReadXml into the same
            // DataSet would append the file's rows again, since the table has no primary key.
            if (mDs.Tables.Count == 0)
                CreateSettings();
            String itemValue = String.Empty;
            DataView dv = new DataView(mDs.Tables[SettingsTableName]);
            dv.RowFilter = "Key='" + EscapeFilterValue(itemName) + "'";
            // The filter follows the table's case sensitivity, off by default, so Theme and theme
            // match the same row; with several matches the first row wins, and a missing key
            // yields an empty string.
            if (dv.Count > 0)
                itemValue = dv[0]["Value"].ToString();
            itemValue = itemValue.Trim();
            return itemValue;
        }
        public static object GetItem(string itemName, string sDefaultValue)
        {
            if (mDs.Tables.Count == 0)
                CreateSettings();
            string itemValue = string.Empty;
            DataView dv = new DataView(mDs.Tables[SettingsTableName]);
            dv.RowFilter = "Key='" + EscapeFilterValue(itemName) + "'";
            if (dv.Count > 0)
                itemValue = dv[0]["Value"].ToString();
            // The default applies only when the key is missing or empty, and it is trimmed like a
            // stored value, so it must not be null.
            if (itemValue.Length == 0)
                itemValue = sDefaultValue;
            itemValue = itemValue.Trim();
            return itemValue;
        }
        public static void SetItem(string itemName, string itemValue)
        {
            if (mDs.Tables.Count == 0)
                CreateSettings();
            itemName = itemName.Trim();
            itemValue = itemValue.Trim();
            DataView dv = new DataView(mDs.Tables[SettingsTableName]);
            dv.RowFilter = "Key='" + EscapeFilterValue(itemName) + "'";
            // An empty or whitespace-only value deletes the key instead of storing it, so this
            // method never writes an empty value.
            if (itemValue.Length > 0)
            {
                if (dv.Count == 0)
                {
                    DataRow dr = mDs.Tables[SettingsTableName].NewRow();
                    dr["Key"] = itemName;
                    dr["Value"] = itemValue;
                    mDs.Tables[SettingsTableName].Rows.Add(dr);
                }
                else
                {
                    dv[0]["Value"] = itemValue;
                }
            }
            else
            {
                //remove the token all together
                if (dv.Count > 0)
                    dv[0].Delete();
            }
            //save the token file
            SaveSettings();
        }
        public static void SaveSettings()
        {
            if (mDs.Tables.Count > 0)
            {
                //write out the settings file
                string sPath = SettingsPath;
                if (!Directory.Exists(Path.GetDirectoryName(sPath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(sPath));
                // Written without a schema, and every call rewrites the whole file.
                mDs.WriteXml(sPath);
            }
        }
        private static string EscapeFilterValue(string sValue)
        {
            if (sValue == null)
                return sValue;
            // Doubling quotes turns a key such as O'Brien into the filter Key='O''Brien'.
            return sValue.Replace("'", "''");
        }
        
    }
}
