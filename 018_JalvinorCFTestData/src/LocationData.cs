/*
 * Describes one entry in the stored-results tree (a drive, folder, job, route, cable, fiber or
 * result file) and converts between its path and its parts. The filename constructor hands the
 * path to TreeItem.ParseFile to fill the fields, then settles the test direction, sets
 * file-validity flags from the extension, and fills empty cable and location values from the
 * current ones. Loc1 and Loc2 are the source of the route: their setters and the Route getter
 * derive it through LocationSettings, while the Current* fields keep a second set that depends on
 * the direction. UpdateDataSourceKey and GetFileName go the other way, building a path from the
 * fields through LocationSettings, and GetNextFolderName proposes an unused folder name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.TestData
{
    public class LocationData : IInstrumentLocation
    {
        #region Member Variables
        private int mnFiberNumber = 0;
        private string msFileName = string.Empty;
        private string msFullFilename = string.Empty;
        private string msExtension = string.Empty;
        private FiberTypes mTestPortType;
        private string msFiberType = string.Empty;
        private string msWavelength = string.Empty;
        private bool mbValidSorFile = false;
        private bool mbValidFbxFile = false;
        private bool mbValidImgFile = false;
        private ResultsItemType mItemType = ResultsItemType.None;
        private string msDrive = string.Empty;
        private string msJob = string.Empty;
        private string msFolder = string.Empty;
        /// <summary>
        /// Cached route, rebuilt whenever Loc1 or Loc2 changes; the Route getter recomputes from
        /// the locations instead of returning this.
        /// </summary>
        private string msRoute = string.Empty;
        private string msCableID = string.Empty;
        private string msLoc1 = string.Empty;
        private string msLoc2 = string.Empty;
        /// <summary>
        /// The Current* values form a second cable and location set, compared against CableID, Loc1
        /// and Loc2 by IsInCorrectLocation and by the move constructor.
        /// </summary>
        private string msCurrentCableID = string.Empty;
        private string msCurrentLoc1 = string.Empty;
        private string msCurrentLoc2 = string.Empty;
        private TestDirections mDirection = TestDirections.AToZ;
        private string msCurrentRoute = string.Empty;
        private bool mbReverseDirection = false;
        private bool mbUpdateTraceInfo = false;
        /// <summary>
        /// WavelengthPrefix and trace file names are derived from this number.
        /// </summary>
        private short mWavelength = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public LocationData()
        {
        }

        /// <summary>
        /// Constructor based on a full filename
        /// </summary>
        /// <param name="filename">Name of the file</param>
        public LocationData(string filename)
        {
            // ParseFile fills this object's fields from the path and returns the item type; the
            // direction is reset afterwards so only the checks below decide it.
            mItemType = TreeItem.ParseFile(filename, this);
            mDirection = TestDirections.AToZ;
            // A power-meter result counts as B-to-A when its current locations are the stored ones
            // swapped, e.g. Loc1 "X" and Loc2 "Y" with CurrentLoc1 "Y" and CurrentLoc2 "X"; other
            // results take B-to-A only from the reverse trace and block types.
            if (IsOPM && CurrentLoc1 == Loc2 && CurrentLoc2 == Loc1)
            {
                mDirection = TestDirections.ZToA;
            }
            else if (mItemType == ResultsItemType.TraceZA ||
                     mItemType == ResultsItemType.TraceZAM ||
                     mItemType == ResultsItemType.ImageZA)
            {
                mDirection = TestDirections.ZToA;
            }
            msFullFilename = msFileName;
            // These extension checks are exact and case-sensitive, unlike IsValidImgFile, which
            // lowercases first; ".SOR" would not count as a valid trace file.
            mbValidFbxFile = (Extension == ".atd" || Extension == ".fbx" || Extension == ".fb1");
            mbValidImgFile = IsValidImgFile(Extension);
            mbValidSorFile = (Extension == ".sor" || Extension == ".sorbak");
            if (LocationSettings.IsFileTrace(Type) && !mbValidSorFile)
            {
                string msg = string.Format("Invalid ResultsItemType ({0}) extension expected ({1}) found ({2}): issue starts in LocationData Constructor",
                                            Type, ".sor", Extension);
            }
            // Empty stored values fall back to the current ones; assigning Loc1 and Loc2 through
            // their setters also rebuilds msRoute.
            if (CableID.Length == 0 && CurrentCableID.Length > 0)
            {
                CableID = CurrentCableID;
            }
            if (Loc1.Length == 0 && CurrentLoc1.Length > 0)
            {
                Loc1 = CurrentLoc1;
            }
            if (Loc2.Length == 0 && CurrentLoc2.Length > 0)
            {
                Loc2 = CurrentLoc2;
            }
        }

        /// <summary>
        /// Constructor based on: sNewRoot, sCurrentRoot, and a FileItem from the MOVE operation
        /// </summary>
        /// <param name="sNewRoot">New root directory</param>
        /// <param name="sCurrentRoot">Existing root directory</param>
        /// <param name="fileItem">FileItem from the MOVE operation</param>
        [Obsolete("Repair or use other constructor")]
        public LocationData(string sNewRoot, string sCurrentRoot, FileItem fileItem)
        {
            #region Try
            // Any failure while building the new path is logged and swallowed, so the lines after
            // the catch still run, with msFileName left empty if the failure came before it was
            // set.
            try
            {
                TreeItem tiNewPath = new TreeItem(sNewRoot, sNewRoot, "", ResultsItemType.None);
                TreeItem tiCurrent = new TreeItem(sCurrentRoot, fileItem.FileName, "", ResultsItemType.None);
                LocationData ldCurrent = new LocationData(fileItem.FileName);
                LocationData ldNewPath = new LocationData(sNewRoot);
                string sFolder = string.Empty;
                sFolder = LocationSettings.CreateResultsPathJob(ldCurrent.Job, ldCurrent.Route, ldCurrent.CableID);
                bool bFile = tiCurrent.IsFile;
                // Only a file keeps its name; for a folder the new path is the new root itself.
                string sFilename = bFile ? Path.GetFileName(fileItem.FileName) : "";
                sNewRoot = Path.GetFullPath(sNewRoot);
                if (sFolder.Length > 0)
                {
                    sNewRoot = Path.Combine(sNewRoot, sFolder);
                }
                // The cleaned, combined path becomes both the full and the working filename.
                msFullFilename = DiskUtil.CleanFileName(Path.Combine(sNewRoot, sFilename));
                msFileName = msFullFilename;
            }
            #endregion
            #region Catch
            catch (Exception ex)
            {
                ExceptionLogger.AddToDefLog(ex);
            }
            #endregion
            // The Z-to-A flag is taken from the FileItem whether or not building the path
            // succeeded.
            mbReverseDirection = fileItem.IsZtoA;
            // The new filename is parsed again so type and fields describe the destination.
            mItemType = TreeItem.ParseFile(msFileName, this);
            // A trace update is flagged only when the stored cable and both locations are all set
            // and at least one of them differs from its current counterpart.
            UpdateTraceInfo = CableID.Length > 0 && Loc1.Length > 0 && Loc2.Length > 0 &&
                                (CurrentCableID != CableID || CurrentLoc1 != Loc1 || CurrentLoc2 != Loc2);
        }

        public LocationData(string sFileName, string sDrive, string sFolder, string sJob,
                            string sLoc1, string sLoc2, string sCableID, TestDirections tdDirection)
        {
            // Unlike the filename constructor, the returned item type isn't stored and no
            // direction or validity checks run; the arguments are assigned after parsing, so they
            // take the place of any parsed drive, folder, job, locations, cable and direction.
            TreeItem.ParseFile(sFileName, this);
            Drive = sDrive;
            Folder = sFolder;
            Job = sJob;
            Loc1 = sLoc1;
            Loc2 = sLoc2;
            CableID = sCableID;
            Direction = tdDirection;
        }
        #endregion

        #region Properties
        /// <summary>
        /// True if this is from an AtoZ test
        /// </summary>
        public bool IsAtoZ
        {
            get
            {
                return mDirection == TestDirections.AToZ;
            }
        }

        /// <summary>
        /// True if this object is a Cable folder
        /// </summary>
        public bool IsCable
        {
            get
            {
                return mItemType == ResultsItemType.Cable;
            }
        }

        /// <summary>
        /// Returns true if the object is a Results Directory (eDirectory, or eDrive)
        /// </summary>
        public bool IsDirectory
        {
            get
            {
                return LocationSettings.IsDirectory(mItemType);
            }
        }

        /// <summary>
        /// Returns true if the object is a Drive
        /// </summary>
        public bool IsDrive
        {
            get
            {
                return LocationSettings.IsDrive(mItemType);
            }
        }

        /// <summary>
        /// Returns true if the object is a Fiber
        /// </summary>
        public bool IsFiber
        {
            get
            {
                return LocationSettings.IsFiber(mItemType);
            }
        }

        /// <summary>
        /// Returns true if the object is a File (eOPM, eOTDRTrace, or eAttenuation)
        /// </summary>
        public bool IsFile
        {
            get
            {
                return LocationSettings.IsFile(mItemType);
            }
        }

        /// <summary>
        /// Returns true if the object is a Folder (eRootFolder, eWindowsFolder, Special Directory)
        /// </summary>
        public bool IsFolder
        {
            get
            {
                return LocationSettings.IsFolder(mItemType);
            }
        }

        /// <summary>
        /// Returns true if the object is an image (jpg or other to be added)
        /// </summary>
        public bool IsImage
        {
            get
            {
                return LocationSettings.IsImage(mItemType);
            }
        }

        /// <summary>
        /// True if the fiber is assigned to the current cable ID, Loc1, and Loc2
        /// </summary>
        public bool IsInCorrectLocation
        {
            get
            {
                // Ordinal string comparison: case and surrounding spaces matter, and empty values
                // on both sides count as a match.
                if (CurrentCableID == CableID &&
                    CurrentLoc1 == Loc1 && CurrentLoc2 == Loc2)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True if this object is a Job folder
        /// </summary>
        public bool IsJob
        {
            get
            {
                return mItemType == ResultsItemType.Job;
            }
        }

        public bool IsOPM
        {
            get
            {
                return LocationSettings.IsFileOPM(mItemType);
            }
        }

        public bool IsRoute
        {
            get
            {
                return mItemType == ResultsItemType.Route;
            }
        }

        public bool IsSpecialDirectory
        {
            get
            {
                return LocationSettings.IsSpecialDirectory(mItemType);
            }
        }

        public bool IsTrace
        {
            get
            {
                return LocationSettings.IsFileTrace(mItemType);
            }
        }

        [Obsolete("Use Type")]
        public ResultsItemType TreeType
        {
            get
            {
                return mItemType;
            }
            set
            {
                mItemType = value;
            }
        }

        /// <summary>
        /// Fiber number
        /// </summary>
        public int FiberNumber
        {
            get
            {
                return mnFiberNumber;
            }
            set
            {
                mnFiberNumber = value;
            }
        }

        /// <summary>
        /// FileName
        /// </summary>
        public string FileName
        {
            set
            {
                msFileName = value;
                    }
            get
            {
                return msFileName;
            }
        }

        /// <summary>
        /// FileName
        /// </summary>
        [Obsolete("Use FileName")]
        public string Filename
        {
            get
            {
                return msFileName;
            }
        }

        /// <summary>
        /// Fiber filename less the .sor extension
        /// </summary>
        public string FilenameBase
        {
            get
            {
                // Power-meter files always use the A-to-B form of the base name, whatever
                // Direction holds.
                return LocationSettings.GetFilenameBase(this, IsOPM ? TestDirections.AToZ : Direction);
            }
        }

        /// <summary>
        /// FileName (if a file), or RootFolder (if Directory)
        /// </summary>
        public string FullName
        {
            get
            {
                // Directories report their folder path, everything else the stored filename.
                return (IsDirectory ? RootFolder : FileName);
            }
        }

        public string Extension
        {
            get
            {
                return msExtension;
            }
            set
            {
                msExtension = value;
            }
        }

        public TestDirections Direction
        {
            get
            {
                return mDirection;
            }
            set
            {
                mDirection = value;
            }
        }

        public string CurrentLoc1
        {
            get
            {
                return msCurrentLoc1;
            }
            set
            {
                if (msCurrentLoc1 != value)
                {
                    msCurrentLoc1 = value;
                    // The current route is rebuilt from both current locations using the direction
                    // at the time of the change; changing Direction later doesn't recompute it,
                    // and an unchanged value skips the rebuild.
                    msCurrentRoute = LocationSettings.GetRouteFromLocation(msCurrentLoc1, msCurrentLoc2, true, mDirection==TestDirections.AToZ);
                }
            }
        }

        public string CurrentLoc2
        {
            get
            {
                return msCurrentLoc2;
            }
            set
            {
                if (msCurrentLoc2 != value)
                {
                    msCurrentLoc2 = value;
                    // Same rebuild as CurrentLoc1, so setting both in turn leaves a route built
                    // from the final pair.
                    msCurrentRoute = LocationSettings.GetRouteFromLocation(msCurrentLoc1, msCurrentLoc2, true, mDirection == TestDirections.AToZ);
                }
            }
        }

        public string CurrentRoute
        {
            get
            {
                return msCurrentRoute;
            }
            set
            {
                if (msCurrentRoute != value)
                {
                    // GetLocationFromRoute splits the route into the two current locations through
                    // the out arguments and returns the route to store, using the same direction
                    // flag as the location setters.
                    msCurrentRoute = LocationSettings.GetLocationFromRoute(value, out msCurrentLoc1, out msCurrentLoc2, true, mDirection == TestDirections.AToZ);
                }
            }
        }

        public string CurrentCableID
        {
            get
            {
                return msCurrentCableID;
            }
            set
            {
                msCurrentCableID = value;
            }
        }

        /// <summary>
        /// Single mode (S) or Multimode (M) from TestPort + String
        /// </summary>
        public string FiberType
        {
            get
            {
                // Derived from the first letter of the TestPort enum name, e.g.
                // FiberTypes.Singlemode gives "S".
                return mTestPortType.ToString().Substring(0,1);
            }
            set
            {
                msFiberType = value;
            }
        }

        /// <summary>
        /// First two characters of wavelength
        /// </summary>
        public string WavelengthPrefix
        {
            get
            {
                // Values up to 10 are returned whole; larger ones keep their first two digits,
                // e.g. 1310 gives "13", 1550 gives "15" and 850 gives "85", while a value from 11
                // to 99 is also returned whole.
                if (mWavelength <= 10 )
                {
                    return mWavelength.ToString();
                }
                else
                {
                    return mWavelength.ToString().Substring(0, 2);
                }
            }
            set
            {
                msWavelength = value;
            }
        }

        /// <summary>
        /// Character representation of the drive
        /// </summary>
        public string Drive
        {
            get
            {
                return msDrive;
            }
            set
            {
                msDrive = value;
            }
        }

        /// <summary>
        /// String representation of the Folder
        /// </summary>
        public string Folder
        {
            get
            {
                return msFolder;
            }
            set
            {
                msFolder = value;
            }
        }

        public string Job
        {
            get
            {
                return msJob;
            }
            set
            {
                msJob = value;
            }
        }

        public string Loc1
        {
            get
            {
                return msLoc1;
            }
            set
            {
                if (msLoc1 != value)
                {
                    msLoc1 = value;
                    // Any change to a location rebuilds msRoute with the fixed, non-current A-to-B
                    // form of GetRouteFromLocation.
                    msRoute = LocationSettings.GetRouteFromLocation(msLoc1, msLoc2, false, true);
                }
            }
        }

        public string Loc2
        {
            get
            {
                return msLoc2;
            }
            set
            {
                if (msLoc2 != value)
                {
                    msLoc2 = value;
                    msRoute = LocationSettings.GetRouteFromLocation(msLoc1, msLoc2, false, true);
                }
            }
        }

        public string Route
        {
            get
            {
                // Rebuilt from Loc1 and Loc2 on each read, so it always matches the locations
                // rather than msRoute.
                return LocationSettings.GetRouteFromLocation(msLoc1, msLoc2, false, true);
            }
            set
            {
                // Setting a route rewrites Loc1 and Loc2 directly through the out arguments,
                // bypassing their setters.
                msRoute = LocationSettings.GetLocationFromRoute(value, out msLoc1, out msLoc2, false, true);
            }
        }

        public string CableID
        {
            get
            {
                return msCableID;
            }
            set
            {
                msCableID = value;
            }
        }

        public bool UpdateTraceInfo
        {
            get
            {
                return mbUpdateTraceInfo;
            }
            set
            {
                mbUpdateTraceInfo = value;
            }
        }

        /// <summary>
        /// True if the cable's location is to be reversed
        /// </summary>
        [Obsolete("Use Direction or IsAtoZ")]
        public bool ReverseDirection
        {
            get 
            { 
                return mbReverseDirection; }
            set 
            { 
                mbReverseDirection = value; 
            }
        }

        public string RootFolder
        {
            get
            {
                // For a file the folder is the directory part of the path; for any other item the
                // stored name is itself the folder path, and a null or empty name gives an empty
                // string.
                if (msFileName != null && msFileName.Length > 0)
                {
                    return IsFile ? System.IO.Path.GetDirectoryName(msFileName) : msFileName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// SM or MM
        /// </summary>
        public FiberTypes TestPort
        {
            get
            {
                return mTestPortType;
            }
            set
            {
                mTestPortType = value;
            }
        }

        public ResultsItemType Type
        {
            get
            {
                return mItemType;
            }
            set
            {
                mItemType = value;
            }
        }

        public short Wavelength
        {
            get
            {
                return mWavelength;
            }
            set
            {
                mWavelength = value;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Sets the values for the object to default
        /// </summary>
        public void Reset()
        {
            // Type, Direction, TestPort, Wavelength and the current route are not touched, so an
            // object reused after Reset keeps them.
            msFileName = string.Empty;
            msFullFilename = string.Empty;
            msExtension = string.Empty;
            mnFiberNumber = 0;
            msFiberType = string.Empty;
            msWavelength = string.Empty;
            mbValidSorFile = false;
            mbValidFbxFile = false;
            mbValidImgFile = false;
            msDrive = string.Empty;
            msJob = string.Empty;
            msFolder = string.Empty;
            msRoute = string.Empty;
            msCableID = string.Empty;
            msLoc1 = string.Empty;
            msLoc2 = string.Empty;
            msCurrentCableID = string.Empty;
            msCurrentLoc1 = string.Empty;
            msCurrentLoc2 = string.Empty;
            mbReverseDirection = false;
            mbUpdateTraceInfo = false;
        }

        /// <summary>
        /// Returns path to the folder the Results file is in
        /// </summary>
        public string ResultsFolder
        {
            get
            {
                // The getter derives the path from this object's fields via LocationSettings; the
                // setter hands the value together with this object to SetResultsPath.
                return LocationSettings.GetResultsPath(this);
            }
            set
            {
                LocationSettings.SetResultsPath(value, this, null);
            }
        }

        /// <summary>
        /// Updates the file name by combining the path settings with the route and job names,
        /// and the fiber name included.
        /// </summary>
        /// <returns>The new FileName</returns>
        public string UpdateDataSourceKey()
        {
	        // The old name is kept because the directory branch reuses any subfolder tail found
	        // after the job path.
	        string sFilenameOld = msFileName;
	        // Branches run from the most specific result kind down to the general IsFile, so the
	        // first match decides which naming form is used; an item matching none keeps its
	        // current filename.
	        if (IsOPM)
	        {
		        msFileName = LocationSettings.CreateFilename(this, mItemType);
	        }
	        else if (IsTrace)
	        {
		        // Trace names also carry the fiber-type letter and the wavelength prefix, e.g. a
		        // Singlemode test at 1550 adds "S" and "15".
		        msFileName = LocationSettings.CreateFilename(this, mItemType, mTestPortType.ToString().Substring(0,1), WavelengthPrefix);
	        }
	        else if (IsImage)
	        {
		        msFileName = LocationSettings.CreateFilename(this, mItemType, Extension, string.Empty);
	        }
	        else if (IsFile)
	        {
		        msFileName = LocationSettings.CreateFilename(this, mItemType);
	        }
	        else if (IsSpecialDirectory)
	        {
		        msFileName = LocationSettings.CreateResultsPath(msDrive, msFolder, msJob, msRoute, msCableID);
	        }
            else if (mItemType == ResultsItemType.None || IsDirectory)
            {
                string sResultPathJob = LocationSettings.CreateResultsPathJob(msJob, msRoute, msCableID);
                #region if folder search
                // With no job, route or cable the key is just the drive and folder root.
                if (sResultPathJob.Length <= 0)
                {
                    msFileName = LocationSettings.CreateResultsPathRootFolder(msDrive, msFolder);
                }
                else
                {
                    string sFolder = string.Empty;
                    // A tail after the job path in the old name is carried over, e.g. an old name
                    // ending in the job path plus "\Sub" gives the rebuilt results path plus
                    // "\Sub"; if the job path isn't found in the old name nothing is appended.
                    int n = sFilenameOld.IndexOf(sResultPathJob);
                    if (n >= 0)
                    {
                        sFolder = sFilenameOld.Substring(n + sResultPathJob.Length);
                    }
                    msFileName = LocationSettings.CreateResultsPath(msDrive, msFolder, msJob, msRoute, msCableID) + sFolder;
                }
                #endregion
            }
            return msFileName;
        }

        /// <summary>
        /// Updates the file name by combining the path settings with the route and job names,
        /// and the fiber name included.
        /// </summary>
        /// <param name="nFiberNumber">Fiber number</param>
        /// <param name="fiberType">SM or MM</param>
        /// <param name="nWaveLength">Wavelength of the test (830, 1300, 1310, 1550)</param>
        /// <returns>The new FileName</returns>
        [Obsolete("Use UpdateDataSourceKey")]
        public string GetFileName(uint nFiberNumber, FiberTypes fiberType, int nWaveLength)
        {
            // The given fiber, type and wavelength name the target; 0 and None keep the values
            // parsed from the path.
            if (nFiberNumber > 0) mnFiberNumber = (int)nFiberNumber;
            if (fiberType != FiberTypes.None) mTestPortType = fiberType;
            if (nWaveLength > 0) mWavelength = (short)nWaveLength;
            return UpdateDataSourceKey();
        }
        public string GetFileName()
        {
            // The results folder is assigned from the current drive, folder, job, route and cable
            // before the key is built from those same values.
            ResultsFolder = LocationSettings.CreateResultsPath(msDrive, msFolder, msJob, msRoute, msCableID);
            return UpdateDataSourceKey();
        }

        /// <summary>
        /// Returns the full folder that the original LocationData belongs to - CreateResultsPath
        /// </summary>
        /// <returns>Full folder path</returns>
        public string GetPath()
        {
            return LocationSettings.GetResultsPath(this);
        }

        /// <summary>
        /// Removes the invalid FileName characters from the fields in LocationData
        /// </summary>
        public void RemoveInvalidCharacters()
        {
            // Assigning through the setters means cleaned Loc1 and Loc2 also rebuild msRoute.
            Job = DiskUtil.RemoveInvalidChars(Job);
            Loc1 = DiskUtil.RemoveInvalidChars(Loc1);
            Loc2 = DiskUtil.RemoveInvalidChars(Loc2);
            CableID = DiskUtil.RemoveInvalidChars(CableID);
            Folder = DiskUtil.RemoveInvalidChars(Folder);
        }

        /// <summary>
        /// Gets the next folder name in the supplied path
        /// </summary>
        /// <param name="path">Folder name to search</param>
        /// <param name="resultType">Expected formatting of the path by resultComboItem</param>
        /// <returns>Path with increased index added to the path</returns>
        public static string GetNextFolderName(string path, ResultsItemType resultType)
        {
            // Format items are {0} prefix, {1} index, {2} extension and, for routes, {3} the next
            // index, so eJob gives "Job1" and eRoute gives "Loc1_Loc2", each followed by the
            // result-key extension; types that aren't special directories get no prefix, only the
            // number and extension.
            string sFile = "{0}{1}{2}";
            string sFilePre = string.Empty;
            if (LocationSettings.IsSpecialDirectory(resultType))
            {
                switch (resultType)
                {
                    case ResultsItemType.Job: sFilePre = "Job"; break;
                    case ResultsItemType.Route: sFile = "{0}{1}_{0}{3}{2}"; sFilePre = "Loc"; break;
                    case ResultsItemType.Cable: sFilePre = "Cable"; break;
                    case ResultsItemType.Folder: sFilePre = "Folder"; break;
                }
            }
            string sExt = LocationSettings.GetResultKeyExtension(resultType);
            List<string> dirs = DiskUtil.GetDirectoryList(path); ;
            int n = 1;
            string sFile2 = (resultType == ResultsItemType.Route) ? string.Format(sFile, sFilePre, n, sExt, n+1) :
                                                                     string.Format(sFile, sFilePre, n, sExt);
            string full0 = sFile2;
            full0 = Path.Combine(path, full0);
            // Each taken name raises the index by one; there are only dirs.Count entries, so at
            // most that many steps are needed and the name reached is unused, and an empty list
            // returns the index-1 name. Matching is an exact string comparison against
            // Path.Combine(path, name), so only entries listed in that same form count as taken.
            for (int i = 0; i < dirs.Count; i++)
            {
                if (!dirs.Contains(full0))
                {
                    break;
                }
                else
                {
                    ++n;
                    sFile2 = (resultType == ResultsItemType.Route) ? string.Format(sFile, sFilePre, n, sExt, n+1) :
                                                                      string.Format(sFile, sFilePre, n, sExt);
                    full0 = sFile2;
                    full0 = Path.Combine(path, full0);
                }
            }
            return full0;
        }
        /// <summary>
        /// Checks the image file extension against the supported image types
        /// </summary>
        /// <param name="extension">File extension e.g. .jpg</param>
        /// <returns>True if supported</returns>
        public static bool IsValidImgFile(string extension)
        {
            // Lowercasing lets ".JPG" match too; only ".jpg" is accepted, and a null extension
            // throws NullReferenceException.
            extension = extension.ToLower();
            return extension == ".jpg";
        }
        #endregion
    }
}
