/*
 * Holds the data of an optical power report: customer, contractor and instrument details plus a
 * list of per-fiber records. COPMDataReport hands saving and loading to an IOPMFileCreator, and
 * keeps that creator so Close can reach it. Its location properties (Drive, Folder, Route,
 * DriveDisplay) are worked out by LocationSettings from Filename or from the customer end
 * locations, and setting Drive or Folder rebuilds Filename. The setters of CRecords, CCustomer and
 * CContractor mostly raise a DataChanged event so listeners can react to edits. XmlSerializer
 * attributes give the element names used when these classes are serialized that way.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System.Xml.Schema;
using Jalvinor.CF.Settings;
using System.Collections.Generic;


namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Data container for holding optical power measurement data reports per the industry standard FBX format.
    /// </summary>
    [XmlRootAttribute("Report")]
    public class COPMDataReport : IInstrumentResults, IInstrumentLocation
    {
        /// <summary>
        /// Direction is stored as one of these two strings in Records.CurrentDirection. The
        /// Direction property reads any value other than CATOZ as ZtoA.
        /// </summary>
        public const string CATOZ = "A to Z";
        public const string CZTOA = "Z to A";

        public const string CLOSS = "Loss";
        public const string CDB = "dB";
        public const string CPOWER = "Power";
        public const string CUW = "uW";
        public const string CDBM = "dBm";
        public const string CNM = "nm";
        
        public const string LOW = "LOW";
        public const string HIGH = "HIGH";

        private CCustomer moCustomer;
        private CRecords moRecords;
        private CInstrument moInstrument;
        private CContractor moContractor;


        /// <summary>
        /// Every part starts as a new, non-null object and Filename starts empty, so the properties
        /// that reach into parts can be used at once. The next fiber number starts at 1.
        /// </summary>
        public COPMDataReport()
        {
            msFilename = string.Empty;
            moCustomer = new CCustomer();
            moRecords = new CRecords();
            moInstrument = new CInstrument();
            moContractor = new CContractor();
            mtTimeStamp = DateTime.Now;
            mnNextFiberNumber = 1;
        }

        private DateTime mtTimeStamp;
        private string msFilename;
        private IOPMFileCreator mFileCreator;
        /// <summary>
        /// The setter compares against the current path from LocationSettings and does nothing when
        /// they match, which avoids needless writes to the stored settings.
        /// </summary>
        public string ResultsFolder
        {
            get 
            {
                return LocationSettings.GetResultsPath(this); 
            }
            set
            {
                if (value == ResultsFolder)
                    return;
                LocationSettings.SetResultsPath(value, this, null);
            }
        }

        [XmlElement("Customer")]
        public CCustomer Customer
        {
            get
            {
                return moCustomer;
            }
            set
            {
                moCustomer = value;
            }
        }

        [XmlElement("Contractor")]
        public CContractor Contractor
        {
            get
            {
                return moContractor;
            }
            set
            {
                moContractor = value;
            }
        }

        [XmlElement("Instrument")]
        public CInstrument Instrument
        {
            get
            {
                return moInstrument;
            }
            set
            {
                moInstrument = value;
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return mtTimeStamp;
            }
            set
            {
                mtTimeStamp = value;
            }
        }

        [XmlElement("Records")]
        public CRecords Records
        {
            get
            {
                return moRecords;
            }
            set
            {
                moRecords = value;
            }
        }

        /// <summary>
        /// The file is written before it is verified. A failed check throws
        /// FileVerificationException, but the written file stays on disk.
        /// </summary>
        public void Save(IOPMFileCreator FileCreator, string FileLocation, bool PostVerify)
        {
            FileCreator.Save(this, FileLocation);
            if (PostVerify && !FileCreator.VerifyData(FileLocation))
            {
                throw new FileVerificationException("File failed topass verification. The file may be corrupt");
            }
        }

        /// <summary>
        /// Filename and the creator are stored before verification, so they change even when
        /// verification throws. Close forwards to this stored creator, which stays unset until Open
        /// has run.
        /// </summary>
        public void Open(IOPMFileCreator fileCreator, string filename, bool preVerify)
        {
            msFilename = filename;
            this.mFileCreator = fileCreator;
            if (preVerify && !mFileCreator.VerifyData(filename))
            {
                throw new FileVerificationException("File did not pass verification and will not be opened");
            }
            mFileCreator.Open(this, filename);
        }

        public void Close()
        {
            mFileCreator.Close();
        }

        public string Operator
        {
            get
            {
                return Contractor.Operator;
            }
        }

        public string Operator2
        {
            get
            {
                return Contractor.Operator2;
            }
        }

        /// <summary>
        /// For example, CurrentDirection "A to Z" gives AtoZ, while "Z to A" or any other text
        /// gives ZtoA. Setting the value writes back one of the two constant strings.
        /// </summary>
        public DirectionSetting Direction
        {
            get
            {
                if (Records.CurrentDirection == CATOZ)
                {
                    return DirectionSetting.AtoZ;
                }
                else
                {
                    return DirectionSetting.ZtoA;
                }
            }
            set
            {
                Records.CurrentDirection = (value == DirectionSetting.AtoZ) ? CATOZ : CZTOA;
            }
        }

        // IInstrumentLocation names the direction as TestDirections (AToZ/ZToA, same order as DirectionSetting)
        TestDirections IInstrumentLocation.Direction
        {
            // Enum casts convert by underlying integer value, not by member name. That is why the
            // two enums must keep matching values.
            get { return (TestDirections)Direction; }
            set { Direction = (DirectionSetting)value; }
        }

        /// <summary>
        /// Takes the drive parsed from Filename and passes it through
        /// SettingDrive.CheckDriveDisplay for display. The drive stored in Filename stays
        /// unchanged.
        /// </summary>
        public string DriveDisplay
        {
            get
            {
                string drive = this.Drive;
                drive = SettingDrive.CheckDriveDisplay(drive);
                return drive;
            }
        }

        /// <summary>
        /// The getter splits the current Filename into drive, folder and a filemax part. The setter
        /// keeps folder and filemax, swaps in the new drive, and rebuilds Filename from Route,
        /// CableID and FilenameBase.
        /// </summary>
        public string Drive
        {
            get
            {
                string drive, folder, filemax;
                LocationSettings.GetDriveAndFolder(this.Filename, out drive, out folder, out filemax);
                return drive;
            }
            set
            {
                string drive, folder, filemax;
                LocationSettings.GetDriveAndFolder(this.Filename, out drive, out folder, out filemax);
                drive = value;
                string path = LocationSettings.CreateResultsPath(drive, folder, filemax, this.Route, this.CableID);
                msFilename = LocationSettings.CreateFilename(path, this.FilenameBase, ResultsItemType.OPM);
            }
        }

        /// <summary>
        /// Works like Drive but replaces the folder part. Changing Route or CableID on their own
        /// does not rebuild Filename; that happens only when Drive or Folder is set.
        /// </summary>
        public string Folder
        {
            get
            {
                string drive, folder, filemax;
                LocationSettings.GetDriveAndFolder(this.Filename, out drive, out folder, out filemax);
                drive = SettingDrive.CheckDriveDisplay(drive);
                return folder;
            }
            set
            {
                string drive, folder, filemax;
                LocationSettings.GetDriveAndFolder(Filename, out drive, out folder, out filemax);
                folder = value;
                string path = LocationSettings.CreateResultsPath(drive, folder, filemax, this.Route, this.CableID);
                msFilename = LocationSettings.CreateFilename(path, this.FilenameBase, ResultsItemType.OPM);
            }
        }

        /// <summary>
        /// Job is another name for Customer.Name, so setting it also raises the customer's
        /// DataChanged event.
        /// </summary>
        public string Job
        {
            get
            {
                return Customer.Name;
            }
            set
            {
                Customer.Name = value;
            }
        }

        public string CableID
        {
            get
            {
                return Records.CableID;
            }
            set
            {
                Records.CableID = value;
            }
        }

        /// <summary>
        /// Loc1 and Loc2 are the two end locations of the customer. Route and Customer.Location are
        /// both derived from this pair.
        /// </summary>
        public string Loc1 
        {
            get
            {
                return Customer.EndOneLocation;
            }
            set
            {
                Customer.EndOneLocation = value;
            }
        }

        public string Loc2
        {
            get
            {
                return Customer.EndTwoLocation;
            }
            set
            {
                Customer.EndTwoLocation = value;
            }
        }

        /// <summary>
        /// The getter derives the route from Loc1 and Loc2. The setter splits a different route
        /// back into start and end and assigns both, so Loc1 and Loc2 are only touched when the
        /// route actually changes.
        /// </summary>
        public string Route
        {
            get
            {
                return LocationSettings.GetRouteFromLocation(Loc1, Loc2);
            }
            set
            {
                string currentRoute = this.Route;
                if (currentRoute != value)
                {
                    string start = string.Empty;
                    string end = string.Empty;
                    currentRoute = LocationSettings.GetLocationFromRoute(value, ref start, ref end);
                    this.Loc1 = start;
                    this.Loc2 = end;
                }
            }
        }

        /// <summary>
        /// Starts at 1 from the constructor. The FiberNumber property stores whatever value it is
        /// given, with no checks.
        /// </summary>
        private int  mnNextFiberNumber;
        /// <summary>
        /// Gets and sets the next fiber number used for creating CRecord objects.
        /// </summary>
        public int FiberNumber
        {
            get
            {
                return mnNextFiberNumber;
            }
            set
            {
                mnNextFiberNumber = value;
            }
        }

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
        /// Always built for the AToZ direction, whatever the current Direction is. So A-to-Z and
        /// Z-to-A readings share one base file name.
        /// </summary>
        public string FilenameBase
        {
            get
            {
                return LocationSettings.GetFilenameBase(this, TestDirections.AToZ);
            }
        }

        public string GetPath()
        {
            return this.ResultsFolder;
        }
    }

    /// <summary>
    /// Holds the records of a report as a list, together with the cable ID and the current test
    /// direction. Lookups and removals find records by their FiberNumber rather than by list
    /// position.
    /// </summary>
    public class CRecords : IEnumerable
    {
        public CRecords()
        {
            moList = new List<CRecord>();
            msCurrentDirection = COPMDataReport.CATOZ;
            msCableId = string.Empty;
        }

        // used to determine if a new record needs to be added
        // or saved over an old one. This eliminates the need
        // to manage two different lists.
        [XmlIgnore]
        public string CurrentDirection
        {
            get
            {
                return msCurrentDirection;
            }
            set
            {
                msCurrentDirection = value;
            }
        }

        [XmlElement("Record")]
        public List<CRecord> RecordList
        {
            // Gives out the live list itself, so callers can change it without any DataChanged
            // being raised. Replacing the whole list through the setter does raise it.
            get
            {
                return moList;
            }
            set
            {
                moList = value;
                OnDataChanged();
            }
        }

        [XmlAttribute("Count")]
        public int Count
        {
            // The getter always reports the live list size. A value given to the setter, for
            // example one read by XmlSerializer, is stored but never changes what Count returns.
            get
            {
                mnCount = moList.Count;
                return mnCount;
            }
            set
            {
                mnCount = value;
                OnDataChanged();
            }
        }

        [XmlAttribute("CableID")]
        public string CableID
        {
            get
            {
                return msCableId;
            }
            set
            {
                msCableId = value;
                OnDataChanged();
            }
        }

        /// <summary>
        /// DataChanged is raised before the record is added, so handlers still see the list without
        /// it.
        /// </summary>
        public void Add(CRecord Record)
        {
            OnDataChanged();
            moList.Add(Record);
        }
        /// <summary>
        /// Obsolete. Use RemoveRecord(int FiberNumber) instead.
        /// </summary>
        [Obsolete]
        public void RemoveAt(int Index)
        {
            OnDataChanged();
            moList.RemoveAt(Index-1);
        }

        /// <summary>
        /// Returns the record for the respective fiber number.
        /// <param name="fiberNumber">Fiber number of the record to retrieve</param>
        /// </summary>
        public CRecord GetRecord(int fiberNumber)
        {
            int i = 0;
            return GetRecord(fiberNumber, out i);
        }

        /// <summary>
        /// Returns the record for the respective fiber number.
        /// </summary>
        /// <param name="fiberNumber">The fiber number to return a record for.</param>
        /// <param name="index">The index is outputed for future use overwriting one. use -1 if the record does not exist</param>
        /// <returns></returns>
        public CRecord GetRecord(int fiberNumber, out int index)
        {
            index = -1;
            for (int i=0; i < moList.Count; i++)
            {
                if (moList[i].FiberNumber == fiberNumber)
                {
                    index = i;
                    return moList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the record after finding a match with the respective fiber number.
        /// </summary>
        /// <param name="FiberNumber"></param>
        /// <returns>Returns true of the record specified is found and removed.</returns>
        public bool RemoveRecord(int FiberNumber)
        {
            for (int index=0; index < moList.Count; index++)
            {
                if (moList[index].FiberNumber == FiberNumber)
                {
                    moList.RemoveAt(index);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Raises no DataChanged event. FillRecordsInfo calls it before loading records from a
        /// file.
        /// </summary>
        public void Clear()
        {
            moList.Clear();
        }
        /// <summary>
        /// Meant to take the index returned by GetRecord. Passing -1 or any index outside the list
        /// makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public void Overwrite(int index, CRecord record)
        {
            moList[index] = record;
        }

        public event EventHandler DataChanged;
        /// <summary>
        /// Public, so code outside the class can also raise DataChanged. The null check makes it do
        /// nothing when there are no subscribers.
        /// </summary>
        public void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        #region ICollection Members

        /// <summary>
        /// Enumerates the live list, so adding or removing records during a foreach makes the list
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return (IEnumerator)moList.GetEnumerator();
        }

        #endregion

        #region Private Members
        List<CRecord> moList;
        int mnCount;

        string msCableId;
        string msCurrentDirection;
        #endregion
    }

    /// <summary>
    /// Customer details, in which the two end locations are the stored data and Location is derived
    /// from them. All strings start empty, so Length checks in the file writer never meet null.
    /// </summary>
    public class CCustomer
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public CCustomer()
        {
            msName = string.Empty;
            msEndTwoLocation = string.Empty;
            msEndOneLocation = string.Empty;
            msLocation = string.Empty;
            msComment = string.Empty;
        }

        [XmlElement("Name")]
        public string Name
        {
            get
            {
                return msName;
            }
            set
            {
                msName = value;
                OnDataChanged();
            }
        }

        [XmlElement("EndTwoLocation")]
        public string EndTwoLocation
        {
            get
            {
                return msEndTwoLocation;
            }
            set
            {
                msEndTwoLocation = value;
                OnDataChanged();
            }
        }

        [XmlElement("EndOneLocation")]
        public string EndOneLocation
        {
            get
            {
                return msEndOneLocation;
            }
            set
            {
                msEndOneLocation = value;
                OnDataChanged();
            }
        }

        [XmlElement("Location")]
        public string Location
        {
            get
            {
                // For example, ends "Site1" and "Site2" give "Site1/Site2", and an empty second
                // end gives "Site1/".
                return EndOneLocation + "/" + EndTwoLocation;
            }
            set
            {
                // Setting the current value again returns at once and raises no events.
                if (value == Location)
                    return;
                // Splits at the first "/" only. "A/B/C" gives end one "A" and end two "B/C", while
                // text with no "/" becomes end one alone. Each end's setter raises DataChanged, so
                // a real change raises it twice.
                string[] Locations = value.Split(new char[] { '/' }, 2);
                EndOneLocation = Locations[0];
                EndTwoLocation = Locations.Length > 1 ? Locations[1] : string.Empty;
            }
        }

        [XmlElement("Comment")]
        public string Comment
        {
            get
            {
                return msComment;
            }
            set
            {
                msComment = value;
                OnDataChanged();
            }
        }

        public event EventHandler DataChanged;
        public void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }
        string msName;
        string msEndTwoLocation;
        string msEndOneLocation;
        string msComment;
        string msLocation;
    }

    /// <summary>
    /// Holds the names of the first and second operator. Each setter raises DataChanged.
    /// </summary>
    public class CContractor
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public CContractor()
        {
            msOperator = string.Empty;
            msOperator2 = string.Empty;
        }

        [XmlElement("Operator")]
        public string Operator
        {
            get
            {
                return msOperator;
            }
            set
            {
                msOperator = value;
                OnDataChanged();
            }
        }

        /// <summary>
        /// It has no XmlElement attribute, so XmlSerializer uses the property name "Operator2". The
        /// FBX writer names this value "OperatorTwo" instead.
        /// </summary>
        public string Operator2
        {
            get
            {
                return msOperator2;
            }
            set
            {
                msOperator2 = value;
                OnDataChanged();
            }
        }

        public event EventHandler DataChanged;
        public void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }
        string msOperator;
        string msOperator2;
    }
}
