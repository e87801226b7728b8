/*
 * Records a version together with the instrument type, serial number, calibration date, label and
 * a display flag, and formats and compares versions. The number of version fields to print is
 * worked out from the version at construction and whenever Version changes. ToString prints that
 * many fields and falls back to the full form if that fails. Key joins the parts into one
 * identifying string. CreateHighestVersion parses two strings and returns the larger, ignoring any
 * that fail to parse.
 */
using System;



namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// This is a class used for querying and comparing versions.  The version
    /// does not always have to be used in a module, but if it is, the version
    /// is used to check for new features.  It is added to a list in a base class.
    /// The main program determines if its version is acceptable and does its
    /// process of taking care of the modules versions.
    /// </summary>
    public class VersionInfo
    {
        public static readonly Version DefaultVersion = new Version("0.0.0.0");
        public static readonly string DefaultSerialNumber = "NA-000";

        /// <summary>
        /// Chains to the main constructor, so FieldCount is recomputed from the version rather than
        /// taken from vi. The remaining fields are copied afterwards, and the Version object itself
        /// is shared with vi.
        /// </summary>
        public VersionInfo(VersionInfo vi) : this(vi.mVersion, vi.msInstrumentType, vi.mType)
        {
            msInstrumentSN = vi.msInstrumentSN;
            msLabel = vi.msLabel;
            mdtInstrumentCalDate = vi.mdtInstrumentCalDate;
            mbDisplay = vi.mbDisplay;
        }
        VersionTypes mType;
        /// <summary>
        /// mVersion is set before the field count is computed, because DetermineFormatLength reads
        /// it.
        /// </summary>
        public VersionInfo(Version version, string instrumentType, VersionTypes versionType)
        {
            msInstrumentType = instrumentType;
            mVersion = version;
            mType = versionType;
            mnFieldCount = DetermineFormatLength();
        }
        public VersionInfo(Version version, VersionTypes versionType)
            : this(version, string.Empty, versionType)
        {
        }
        /// <summary>
        /// new Version throws on text it cannot parse, so this constructor does not fall back to
        /// the default version.
        /// </summary>
        public VersionInfo(string version, VersionTypes versionType)
            : this(new Version(version), string.Empty, versionType)
        {
        }

        [Obsolete("Use a constructor that specifies the VersionType")]
        public VersionInfo(int major, int minor)
            : this(new Version(major, minor), string.Empty, VersionTypes.None)
        {
        }
        [Obsolete("Use a constructor that specifies the VersionType")]
        public VersionInfo(int major, int minor, int build)
            : this(new Version(major, minor, build), string.Empty, VersionTypes.None)
        {
        }
        [Obsolete("Use a constructor that specifies the VersionType")]
        public VersionInfo(int major, int minor, int build, int revision)
            : this(new Version(major, minor, build, revision), string.Empty, VersionTypes.None)
        {
        }
        public VersionInfo(int major, int minor, int build, int revision, string instrumentType, VersionTypes versionType)
            : this(new Version(major, minor, build, revision), instrumentType, versionType)
        {
        }

        /// <summary>
        /// The parts are joined with no separator. Example: type T, kind None, version 1.2.3 and an
        /// empty serial give TNone1.2.3.
        /// </summary>
        public string Key { get { return msInstrumentType + mType.ToString() + ToString() + msInstrumentSN; } }

        /// <summary>
        /// Built from the default's text, so instances do not reference the shared static object.
        /// </summary>
        Version mVersion = new Version(DefaultVersion.ToString());
        string msLabel = string.Empty;
        /// <summary>
        /// Overwritten in every constructor through DetermineFormatLength, so this starting value
        /// does not survive construction.
        /// </summary>
        int mnFieldCount = 3;
        bool mbDisplay = true;
        string msInstrumentType = string.Empty;
        string msInstrumentSN = string.Empty; // will be F4495-000 for example 
        DateTime mdtInstrumentCalDate = DateTime.MinValue;
        public string Label
        {
            get { return msLabel; }
            set { msLabel = value; }
        }
        public Version Version
        {
            get { return mVersion; }
            // Version compares by value, so assigning an equal version keeps the current
            // FieldCount even if it was set by hand.
            set
            {
                if (mVersion != value)
                {
                    mVersion = value;
                    DetermineFormatLength();
                }
            }
        }
        public VersionTypes VersionType
        {
            get { return mType; }
            set { mType = value; }
        }
        public string InstrumentType
        {
            get { return msInstrumentType; }
            set { msInstrumentType = value; }
        }
        public string InstrumentSN
        {
            get { return msInstrumentSN; }
            set { msInstrumentSN = value; }
        }
        public DateTime InstrumentCalDate
        {
            get { return mdtInstrumentCalDate; }
            set { mdtInstrumentCalDate = value; }
        }
        /// <summary>
        /// DateTime.MinValue means no calibration date has been set.
        /// </summary>
        public bool IsCalDateValid { get { return mdtInstrumentCalDate != DateTime.MinValue; } }
        public int Build { get { return mVersion.Build; } }
        public int Major { get { return mVersion.Major; } }
        public int Minor { get { return mVersion.Minor; } }
        public int Revision { get { return mVersion.Revision; } }
        public int FieldCount
        {
            get { return mnFieldCount; }
            set { mnFieldCount = value; }
        }
        public bool DisplayInfo
        {
            get { return mbDisplay; }
            set { mbDisplay = value; }
        }

        /// <summary>
        /// This will determine how to properly format this version.
        /// This allows us to read in version information that is less than
        /// is normally included in a full version spec. It also allows us to
        /// determine how to write this version back out.
        /// </summary>
        /// <returns>number of fields specified in this version</returns>
        private int DetermineFormatLength()
        {
            // Counts the dot-separated parts of the version text, stores the count in mnFieldCount
            // and also returns it. Example: a version parsed from 1.2 gives 2, and one built from
            // four numbers gives 4. Any exception, such as a null version, gives 0.
            try
            {
                string sVer = mVersion.ToString();
                string[] strVersion = sVer.Split('.');
                mnFieldCount = strVersion.Length;
            }
            catch (Exception)
            {
                mnFieldCount = 0;
            }
            return mnFieldCount;
        }
        /// <summary>
        /// This is useful if you want to display version information
        /// in a format that is not compatible with its current settings.
        /// </summary>
        /// <param name="fieldCount">count to display</param>
        /// <returns>formatted string</returns>
        public string ToString(int fieldCount)
        {
            // Temporarily replaces mnFieldCount and then restores it, so the stored count is
            // unchanged after the call.
            int oldCount = mnFieldCount;
            mnFieldCount = fieldCount;
            string strVersion = ToString();
            mnFieldCount = oldCount;
            return strVersion;
        }
        public override string ToString()
        {
            string strVersion = string.Empty;
            try
            {
                // Version.ToString(int) throws when the count exceeds the defined parts or lies
                // outside 0 to 4, and the full form is used then. Example: version 1.2 prints 1.2
                // with FieldCount 4 and 1 with FieldCount 1.
                strVersion = mVersion.ToString(mnFieldCount);
            }
            catch (Exception)
            {
                strVersion = mVersion.ToString();
            }
            return strVersion;
        }

        /// <summary>
        /// This will take two version elements and return the highest version
        /// </summary>
        /// <param name="ver1"></param>
        /// <param name="ver2"></param>
        /// <returns>Always returns a Version. Can return "0.0.0.0"</returns>
        public static Version CreateHighestVersion(string ver1, string ver2)
        {
            // Each string is parsed on its own, and a failure, including null, leaves that side
            // null. Example: 1.10 and 1.9 give 1.10 because the parts compare as numbers,
            // unparsable text and 2.0 give 2.0, and two failures give 0.0.0.0. Equal versions
            // return v2. 1.2 counts as lower than 1.2.0 because its missing build part is -1.
            Version v1 = null;
            Version v2 = null;
            try
            {
                v1 = new Version(ver1);
            }
            catch { }
            try
            {
                v2 = new Version(ver2);
            }
            catch { }
            if (v1 == null && v2 == null)
                return new Version("0.0.0.0");
            else if (v2 == null)
                return v1;
            else if (v1 == null)
                return v2;
            else if (v1 > v2)
                return v1;
            return v2;
        }
    };
}
