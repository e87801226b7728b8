/*
 * Describes a test instrument by model name, hardware type, serial number, calibration date, a
 * dictionary of version records and a last-modified time, raising DataChanged when most of these
 * values actually change through their setters. The instrument's key joins the model name, each
 * version's instrument type and text, and the serial number. Equals and GetHashCode both rest on
 * that key, so changing any of those parts changes equality. Static helpers map model strings to
 * hardware types and derive feature support from those types. The list type inserts records by key
 * and builds independent copies through the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Jalvinor.CF;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.TestData
{
    /// <summary>
    /// Model information describing a test instrument.
    /// </summary>
    public class CModelInfo : TestDataBase
    {
        /// <summary>
        /// Event handler that can be used to handle when the model data changes.
        /// </summary>
        public event EventHandler DataChanged;
        /// <summary>
        /// Update any registered event handlers that the model information has changed.
        /// </summary>
        public void OnDataChanged()
        {
            // Sends this instance as the sender; nothing happens when no handler is subscribed.
            if (DataChanged != null) DataChanged(this, new EventArgs());
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CModelInfo"/> class.
        /// </summary>
        public CModelInfo() : 
            this(string.Empty, string.Empty, null) {}

        /// <summary>
        /// User assigned model name for the model.
        /// </summary>
        private string msModelName = string.Empty;
        /// <summary>
        /// User assigned serial number to the instrument.
        /// </summary>
        private string msSerialNumber = string.Empty;
        /// <summary>
        /// Calibration date associated with the instrument.
        /// </summary>
        private DateTime mdtCalDate = DateTime.MinValue;
        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="origModel"></param>
        public CModelInfo(CModelInfo origModel)
        {
            // ModelName goes through its setter, but a new instance has no subscribers yet, so no
            // event reaches anyone; handlers on the original are not carried over.
            ModelName = origModel.ModelName;
            ModelType = origModel.ModelType;
            mVersions = new Dictionary<string, VersionInfo>();
            // Each entry is rebuilt with the VersionInfo copy constructor and stored under the
            // rebuilt object's own Key, so the copy does not hold the original's VersionInfo
            // instances.
            foreach (string key in origModel.Versions.Keys)
            {
                VersionInfo version = new VersionInfo(origModel.mVersions[key]);
                mVersions.Add(version.Key, version);
            }
            // Fields are assigned directly, skipping the SerialNumber setter's check, so an empty
            // serial number is copied as well.
            msSerialNumber = origModel.msSerialNumber;
            mdtCalDate = origModel.mdtCalDate;
            ModifiedTime = origModel.ModifiedTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CModelInfo"/> class.
        /// </summary>
        /// <param name="model">User assigned model name.</param>
        /// <param name="serialNumber">User assigned serial number.</param>
        /// <param name="modifiedTime">Time model information last modified.</param>
        public CModelInfo(string model, string serialNumber, DateTime? modifiedTime)
        {
            // Fields are set directly so no DataChanged is raised; ModelType keeps the enum's
            // default value. With a null modifiedTime, mModifiedTime stays default(DateTime),
            // which equals DateTime.MinValue.
            msModelName = model;
            mVersions = new Dictionary<string, VersionInfo>();
            msSerialNumber = serialNumber;
            if (modifiedTime.HasValue) mModifiedTime = modifiedTime.Value;
        }

        /// <summary>
        /// Indicates the device is a DSP FOD.
        /// </summary>
        public bool IsDSPFODSupported
        {
            // Recomputed from mModelType on every read, so it follows any later ModelType change.
            get { return IsDSPFOD(mModelType); }
        }

        /// <summary>
        /// Indicates device is DSP.
        /// </summary>
        public bool IsDSPJalvinorSupported
        {
            get { return IsDSPJalvinor(mModelType); }
        }

        /// <summary>
        /// User assigned instrument name.
        /// </summary>
        public string ModelName
        {
            get { return msModelName; }
            set
            {
                // Raises DataChanged only on a real change; setting the same text twice raises it
                // once.
                if (msModelName != value)
                {
                    msModelName = value;
                    OnDataChanged();
                }
            }
        }

        private JalvinorModelTypes mModelType;
        /// <summary>
        /// Instrument / Hardware type.
        /// </summary>
        public JalvinorModelTypes ModelType
        {
            get { return mModelType; }
            // Unlike the other setters, a type change raises no DataChanged.
            set { mModelType = value; }
        }

        /// <summary>
        /// Returns the application version information.
        /// </summary>
        public VersionInfo ApplicationVersionInfo
        {
            get
            {
                // Returns the first Application-type entry in dictionary enumeration order. If
                // there is none, it returns a new "0.0.0" Application record that is not added to
                // Versions.
                foreach (VersionInfo version in Versions.Values)
                    if (version.VersionType == VersionTypes.Application) return version;
                return new VersionInfo("0.0.0", VersionTypes.Application);
            }
        }

        /// <summary>
        /// A dictionary list of the instruments version information.
        /// </summary>
        private Dictionary<string, VersionInfo> mVersions;
        /// <summary>
        /// Version information about the instrument.
        /// </summary>
        public Dictionary<string, VersionInfo> Versions { get { return mVersions; } }

        /// <summary>
        /// Last time the instrument was modified.
        /// </summary>
        private DateTime mModifiedTime;
        /// <summary>
        /// Latest date-time when this instrument changed.
        /// </summary>
        public DateTime ModifiedTime
        {
            get { return mModifiedTime; }
            set
            {
                // The event fires only when the time differs, so assigning the current value is
                // silent.
                if (mModifiedTime != value)
                {
                    mModifiedTime = value;
                    OnDataChanged();
                }
            }
        }

        /// <summary>
        /// User assigned serial number for the instrument.
        /// </summary>
        public string SerialNumber
        {
            get { return msSerialNumber; }
            set
            {
                // An empty string is ignored so a known serial is never cleared: with "A1" stored,
                // assigning "" leaves "A1" and raises nothing. Null is not filtered by this check.
                if (msSerialNumber != value && value != string.Empty)
                {
                    msSerialNumber = value;
                    OnDataChanged();
                }
            }
        }
        /// <summary>
        /// Calibration date for the instrument.
        /// </summary>
        public DateTime CalDate
        {
            get { return mdtCalDate; }
            // Same change-only notification as the other setters; IsCalDateValid treats
            // DateTime.MinValue as unset.
            set { if (mdtCalDate != value) { mdtCalDate = value; OnDataChanged(); } }
        }
        /// <summary>
        /// Indicates the Cal Date associated with the instrument is valid.
        /// </summary>
        public bool IsCalDateValid { get { return mdtCalDate != DateTime.MinValue; } }

        /// <summary>
        /// Updates the Version Information with the instruments serial number.
        /// </summary>
        public void UpdateVersionInfoSN()
        {
            // A snapshot is taken because mVersions is cleared and refilled below, and enumerating
            // it while changing it would throw. Each original VersionInfo is stamped with the
            // serial number, then rebuilt and stored under the rebuilt object's Key rather than
            // its old dictionary key.
            Dictionary<string, VersionInfo> list = new Dictionary<string, VersionInfo>(mVersions);
            mVersions.Clear();
            foreach (KeyValuePair<string, VersionInfo> pair in list)
            {
                pair.Value.InstrumentSN = SerialNumber;
                VersionInfo version = new VersionInfo(pair.Value);
                mVersions.Add(version.Key, version);
            }
        }

        /// <summary>
        /// Add version information to the instrument list of versions.
        /// </summary>
        /// <param name="version">Information containing the version and version type.</param>
        public void AddVersion(VersionInfo version)
        {
            // Does not overwrite, so an existing entry with the same key is kept and the new one
            // is dropped.
            AddVersion(false, version);
        }

        /// <summary>
        /// Add version information to the instrument list of versions.
        /// </summary>
        /// <param name="overwrite">Overwrite any version information if they exist.</param>
        /// <param name="version">Information containing the version and version type.</param>
        public void AddVersion(bool overwrite, VersionInfo version)
        {
            // Overwrite is done as a remove followed by an add. Neither path raises DataChanged.
            if (mVersions.ContainsKey(version.Key))
            {
                if (overwrite) mVersions.Remove(version.Key);
                else return;
            }
            mVersions.Add(version.Key, version);
        }

        /// <summary>
        /// Adds a list of version information to the instruments version information.
        /// </summary>
        /// <param name="versions">List of versions information.</param>
        public void AddVersions(List<VersionInfo> versions)
        {
            // Uses the non-overwriting overload, so when the list holds duplicate keys the first
            // one wins, and so does any entry already present.
            for (int index = 0; index < versions.Count; index++)
                AddVersion(versions[index]);
        }

        /// <summary>
        /// Make the key for this model.
        /// </summary>
        /// <returns>Returns the key of the model.</returns>
        protected override string MakeKey()
        {
            // An empty model name gives an empty key whatever the versions and serial number are,
            // so all nameless instances compare equal.
            if (this.msModelName == string.Empty) return string.Empty;
            StringBuilder keyBuilder = new StringBuilder();
            keyBuilder.Append(msModelName);
            // The key is laid out as model name, then each version's InstrumentType followed by
            // its ToString text, then the serial. For model "X", one version and serial "S", that
            // is "X" + type + version text + "S". Versions are visited in dictionary enumeration
            // order.
            foreach (VersionInfo version in this.Versions.Values)
            {
                keyBuilder.Append(version.InstrumentType);
                keyBuilder.Append(version.ToString());
            }
            keyBuilder.Append(msSerialNumber);
            return keyBuilder.ToString();
        }

        /// <summary>
        /// Reference to the model key.
        /// </summary>
        public override string Key { get { return MakeKey(); } }

        /// <summary>
        /// Compares the keys of two model informations.
        /// </summary>
        /// <param name="obj">The instrument to compare.</param>
        /// <returns>True if the instruments have the same key.</returns>
        public override bool Equals(object obj)
        {
            CModelInfo instrument = obj as CModelInfo;
            if (instrument == null) throw new ArgumentException("Obj must be of type CInstrumentInfo object.");
            // A null or non-CModelInfo argument throws instead of returning false. Both keys are
            // rebuilt on each call and compared with the culture-sensitive string.CompareTo.
            return (instrument.Key.CompareTo(this.Key) == 0) ? true : false;
        }

        /// <summary>
        /// Returns the hash code to this instance.
        /// </summary>
        /// <returns>Returns the hash code of the key.</returns>
        public override int GetHashCode()
        {
            // The hash follows the key, so changing the name, serial or versions after an instance
            // is placed in a hashed collection moves it to a different bucket.
            return Key.GetHashCode();
        }

        /// <summary>
        /// Three model strings are mapped by hand to M700 subtypes: "M710" to M700_21, "M650LR" to
        /// M700_24 and "M650" to M700_25. Any other string is passed to StringEnum.GetEnum.
        /// </summary>
        public static JalvinorModelTypes GetModelType(string modelType)
        {
            if (modelType == "M710") return JalvinorModelTypes.M700_21;
            if (modelType == "M650LR") return JalvinorModelTypes.M700_24;
            if (modelType == "M650") return JalvinorModelTypes.M700_25;
            return StringEnum.GetEnum<JalvinorModelTypes>(modelType);
        }

        /// <summary>
        /// DSP FOD types are C850, M200, M650 and M700_25; this set does not overlap the one in
        /// IsDSPJalvinor.
        /// </summary>
        public static bool IsDSPFOD(JalvinorModelTypes modelType)
        {
            return ((modelType == JalvinorModelTypes.C850) ||
                    (modelType == JalvinorModelTypes.M200) ||
                    (modelType == JalvinorModelTypes.M650) ||
                    (modelType == JalvinorModelTypes.M700_25));
        }

        /// <summary>
        /// Covers M700 and M700_20 to M700_24, so M700_25 falls in the FOD set instead.
        /// </summary>
        public static bool IsDSPJalvinor(JalvinorModelTypes modelType)
        {
            return ((modelType == JalvinorModelTypes.M700) ||
                    (modelType == JalvinorModelTypes.M700_20) ||
                    (modelType == JalvinorModelTypes.M700_21) ||
                    (modelType == JalvinorModelTypes.M700_22) ||
                    (modelType == JalvinorModelTypes.M700_23) ||
                    (modelType == JalvinorModelTypes.M700_24));
        }

        /// <summary>
        /// OTDR is supported by any type in either DSP set.
        /// </summary>
        public static bool IsOTDRSupported(JalvinorModelTypes modelType)
        {
            return (IsDSPFOD(modelType) || IsDSPJalvinor(modelType));
        }

        /// <summary>
        /// Stitching is limited to the DSP Jalvinor set, so FOD types such as C850 report false.
        /// </summary>
        public static bool IsOTDRStitchingSupported(JalvinorModelTypes modelType)
        {
            return IsDSPJalvinor(modelType);
        }

        /// <summary>
        /// M200 is in the FOD set and so supports OTDR, but it is excluded here:
        /// IsTestingLEDSupported(M200) is false, while for C850 it is true.
        /// </summary>
        public static bool IsTestingLEDSupported(JalvinorModelTypes modelType)
        {
            return (IsOTDRSupported(modelType) && (modelType != JalvinorModelTypes.M200));
        }
    }

    /// <summary>
    /// List of model informations.
    /// </summary>
    public class CModelInfoList : GenericList<CModelInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CModelInfoList"/> class.
        /// </summary>
        public CModelInfoList() : base() { }

        /// <summary>
        /// Adds the record under its computed key; when a match exists, Add replaces the stored
        /// entry in its place, so its cal date and type are updated. ModifiedTime is then stamped
        /// on the stored instance, which can raise its DataChanged but leaves its key unchanged.
        /// </summary>
        public void AddOrUpdate(CModelInfo instrument)
        {
            this.Add(instrument);
            instrument.ModifiedTime = DateTime.Now;
        }

        /// <summary>
        /// Copies the contents of the Instrument List to a destination list.
        /// </summary>
        /// <param name="dest">The destination list to copy.</param>
        public void CopyTo(CModelInfoList dest)
        {
            // The destination is cleared first so it ends up matching this list. Each entry is
            // rebuilt through the copy constructor, so later edits to the destination's records do
            // not reach the source's records.
            dest.Clear();
            foreach (string key in this.Keys)
            {
                CModelInfo instrument = this[key];
                CModelInfo inst = new CModelInfo(instrument);
                dest.Add(inst);
            }
        }
    }
}
