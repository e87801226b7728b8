/*
 * Represents one node of a results tree (drive, card, folder, job, route, cable, fiber or result
 * file) and classifies paths into these kinds. ReInitialize resolves a node's folder, asks
 * GetTypeFromFile for its kind and fiber number, chooses display text, and records non-directory
 * paths as FileItems; AddItem later merges in other nodes' files. GetTypeFromFile dispatches by
 * extension to ParseImageFile or ParseFileSOR, which take locations, cable and direction from
 * LocationSettings through GetRouteAndCable. ParseFile fills a whole LocationData and flags when
 * names read from the path and from the file name differ.
 */
using System;
using System.Collections.Generic;
using CFSettings = Jalvinor.CF.Settings;
using System.IO;

namespace Jalvinor.CF.TestData
{
    public class TreeItem 
    {
        /// <summary>
        /// Directory nodes start with this empty and only gain files through AddItem.
        /// </summary>
        private List<FileItem> msFiles = new List<FileItem>();
        private CFSettings.ResultsItemType mItemType = CFSettings.ResultsItemType.None;
        private int mnFiberNumber;
        private int mnLevel;
        /// <summary>
        /// One-based index into the files; 0 or any out-of-range value means the first file is
        /// used.
        /// </summary>
        private int mnHighlightedItem;
        private bool mbIsLoaded;
        private bool mbHasATD;
        private bool mbIsGhost;
        private String msRoot = string.Empty;
        private String msDisplay = string.Empty;

        /// <summary>
        /// The constructor and ReInitialize leave this as a fresh LocationData; only callers fill
        /// it.
        /// </summary>
        private LocationData mld = new LocationData();

        /// <summary>
        /// For fiber nodes, numeric text replaces the fiber number found from the path: "7" gives
        /// 7, while "7a" fails inside the try and keeps the earlier number.
        /// </summary>
        public TreeItem(string path, string filename, string text, CFSettings.ResultsItemType eType)
        {
            ReInitialize(path, filename, text, eType);
            if (eType == CFSettings.ResultsItemType.Fiber)
            {
                try
                {
                    FiberNumber = System.Convert.ToInt32(text);
                }
                catch
                {
                }
            }

        }

        public string Display { get { return msDisplay; } set { msDisplay = value; } }

        public int FiberNumber { get { return mnFiberNumber; } set { mnFiberNumber = value; } }
        [Obsolete("Use FileName")]
        public string Filename { get { return this.FileName; } }

        /// <summary>
        /// With three files and HighlightedItem 2 this returns the second file's name; with no
        /// files it is empty.
        /// </summary>
        public string FileName
        {
            get
            {
                if ((this.HighlightedItem > 0) && (this.HighlightedItem <= msFiles.Count))
                    return msFiles[this.HighlightedItem - 1].FileName;
                if (msFiles.Count > 0)
                    return msFiles[0].FileName;
                return string.Empty;
            }
        }

        /// <summary>
        /// Files report the highlighted file path, directories their folder.
        /// </summary>
        public String FullName
        {
            get
            {
                if (!this.IsDirectory)  return this.FileName;
                return this.RootFolder;
            }
        }

        public List<FileItem> Files { get { return msFiles; } }

        public bool HasImage
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (CFSettings.LocationSettings.IsImage(fi.Type)) return true;
                }
                return false;
            }
        }
        public bool HasATD { get { return mbHasATD; } set { mbHasATD = value; } }
        public bool HasOPM
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (CFSettings.LocationSettings.IsFileOPM(fi.Type)) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tests the trace category through LocationSettings, whereas HasTraceAZ and the checks
        /// below each match one exact ResultsItemType.
        /// </summary>
        public bool HasTrace
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (CFSettings.LocationSettings.IsFileTrace(fi.Type)) return true;
                }
                return false;
            }
        }
        public bool HasTraceAZ
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (fi.Type == CFSettings.ResultsItemType.TraceAZ) return true;
                }
                return false;
            }
        }
        public bool HasTraceZA
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (fi.Type == CFSettings.ResultsItemType.TraceZA) return true;
                }
                return false;
            }
        }
        public bool HasTraceM
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (fi.Type == CFSettings.ResultsItemType.TraceM) return true;
                }
                return false;
            }
        }
        public bool HasTraceAZM
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (fi.Type == CFSettings.ResultsItemType.TraceAZM) return true;
                }
                return false;
            }
        }
        public bool HasTraceZAM
        {
            get
            {
                foreach (FileItem fi in this.msFiles)
                {
                    if (fi.Type == CFSettings.ResultsItemType.TraceZAM) return true;
                }
                return false;
            }
        }
        public int HighlightedItem
        {
            get { return mnHighlightedItem; }
            set { mnHighlightedItem = value; }
        }
        /// <summary>
        /// IsCable, IsCard, IsJob and IsRoute compare against one ResultsItemType; the other kind
        /// tests ask LocationSettings.
        /// </summary>
        public bool IsCable { get { return this.mItemType == CFSettings.ResultsItemType.Cable; } }
        public bool IsCard { get { return this.mItemType == CFSettings.ResultsItemType.Card; } }
        public bool IsDirectory { get { return CFSettings.LocationSettings.IsDirectory(this.mItemType); } }
        public bool IsDrive { get { return CFSettings.LocationSettings.IsDrive(this.mItemType); } }
        public bool IsFiber { get { return CFSettings.LocationSettings.IsFiber(this.mItemType); } }
        public bool IsFile { get { return CFSettings.LocationSettings.IsFile(this.mItemType); } }
        public bool IsFolder { get { return CFSettings.LocationSettings.IsFolder(this.mItemType); } }
        public bool IsGhost
        {
            get { return mbIsGhost; }
            set { mbIsGhost = value; }
        }
        public bool IsImage { get { return CFSettings.LocationSettings.IsImage(this.mItemType); } }
        public bool IsJob { get { return this.mItemType == CFSettings.ResultsItemType.Job; } }
        public bool IsRoute { get { return this.mItemType == CFSettings.ResultsItemType.Route; } }
        public bool IsLoaded
        {
            get { return this.mbIsLoaded; }
            set { this.mbIsLoaded = value; }
        }
        public bool IsSpecialDirectory { get { return CFSettings.LocationSettings.IsSpecialDirectory(this.mItemType); } }
        public bool IsTrace { get { return CFSettings.LocationSettings.IsFileTrace(this.mItemType); } }
        public LocationData LocationData
        {
            get { return mld; }
            set { mld = value; }
        }
        public int Level { get { return mnLevel; } set { mnLevel = value; } }
        public String RootFolder { get { return msRoot; } set { msRoot = value; } }
        public CFSettings.ResultsItemType Type
        {
            get { return mItemType; }
            set { mItemType = value; }
        }
        /// <summary>
        /// Merging ORs the ATD flag, adds only files that List.Contains does not find already, then
        /// re-sorts the files by their ResultsItemType value.
        /// </summary>
        public void AddItem(TreeItem ti)
        {
            this.HasATD = ti.HasATD || this.HasATD;
            foreach (FileItem fi in ti.Files)
            {
                if (!this.Files.Contains(fi))
                    this.Files.Add(fi);
            }
            // List.Sort is not stable, so files of the same type can change their relative order
            // on each merge.
            this.Files.Sort(this.compareFileItems);     // grid items sort by type
        }


        /// <summary>
        /// Files is not cleared here, so calling this again appends a non-directory path to the
        /// existing list.
        /// </summary>
        public void ReInitialize(string path, string filename, string displayItem, CFSettings.ResultsItemType eType)
        {
            // An empty path leaves filename as given, because Path.Combine returns the other part
            // when one is empty.
            if (path.Length > 0)
                path = Path.GetFullPath(path);
            string file = Path.Combine(path, filename);
            bool bIsDir = Directory.Exists(file);
            // An existing folder becomes RootFolder itself, while any other path gives its parent
            // folder; an empty combined path leaves RootFolder unchanged.
            if (file.Length > 0)
                RootFolder = bIsDir ? file : Path.GetDirectoryName(file);
            // Path.GetDirectoryName returns null for a root path that is not an existing
            // directory; the node then keeps its previous type, display and files.
            if (RootFolder == null)
                return; 
            // Also sets mnFiberNumber, which the constructor may replace for fiber nodes.
            mItemType = TreeItem.GetTypeFromFile(file, out mnFiberNumber);
            if (mItemType == CFSettings.ResultsItemType.Drive)
            {
                msDisplay = CFSettings.SettingDrive.CheckDriveDisplay(this.RootFolder);
            }
            else
            {
                // Without caller text, files and special directories show the name without
                // extension and other folders the full last name part.
                msDisplay = (displayItem.Length > 0) ? displayItem : ((this.IsSpecialDirectory || this.IsFile) ? Path.GetFileNameWithoutExtension(file) : Path.GetFileName(file));
                // The caller's type is only a fallback for when the path itself gives Unknown.
                if (mItemType == CFSettings.ResultsItemType.None)
                    mItemType = eType;
            }
            // Only non-directories become FileItems, so folder nodes have an empty Files list.
            if (!bIsDir)
                msFiles.Add(new FileItem(mItemType, file));
        }
        // compare for sorting
        private int compareFileItems(FileItem a, FileItem b)
        {
            return a.Type.CompareTo(b.Type);
        }

        override public string ToString()
        {
            return Display;
        }
        /// <summary>
        /// Only Type and Display are compared, so two folders of the same kind and name under
        /// different parents count as equal.
        /// </summary>
        override public bool Equals(Object obj)
        {
            TreeItem ti = (TreeItem)obj;
            return Type.Equals(ti.Type) && Display.Equals(ti.Display);
        }
        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ (Display == null ? 0 : Display.GetHashCode());
        }
        /// <summary>
        /// Counts the folder depth of the first file: "C:\Jobs\J1\a.sor" has directory
        /// "C:\Jobs\J1", which has three parts, so level 2, or one less if the file lies under
        /// SettingDrive.DefaultDrive. Drives, null and items without files are level 0.
        /// </summary>
        public static int FindLevel(TreeItem treeItem)
        {
            int nLevel = 0;
            if (treeItem != null)
            {
                if (treeItem.IsDrive) return nLevel;
                if (treeItem.Files.Count > 0)
                {
                    string file = treeItem.Files[0].FileName;
                    string dir = Path.GetDirectoryName(file);
                    String[] levels = dir.Split(Path.DirectorySeparatorChar);
                    nLevel = levels.Length - 1; // don't count the drive specification
                    if (nLevel > 0 && file.StartsWith(Settings.SettingDrive.DefaultDrive))
                        nLevel--;
                }
            }
            return nLevel;
        }

        /// <summary>
        /// True only when both a route and a cable name were found; the location names and
        /// direction are filled by LocationSettings whatever the result.
        /// </summary>
        public static bool GetRouteAndCable(string filename, out string nameLoc1, out string nameLoc2, out string nameRoute, out string nameCable, out CFSettings.TestDirections dirSetting)
        {
            nameLoc1 = string.Empty;
            nameLoc2 = string.Empty;
            nameRoute = string.Empty;
            nameCable = string.Empty;
            dirSetting = CFSettings.TestDirections.ZToA;
            dirSetting = CFSettings.LocationSettings.GetRouteCableDirectionFromFile(filename, string.Empty, ref nameLoc1, ref nameLoc2, ref nameRoute, ref nameCable);
            return ((nameRoute.Length > 0) && (nameCable.Length > 0));
        }

        static public CFSettings.ResultsItemType GetTypeFromFile(string filename)
        {
            int nFiberNumber = 0;
            return GetTypeFromFile(filename, out nFiberNumber);
        }
        /// <summary>
        /// Decides the kind by extension first, then by directory layout, and reports a fiber
        /// number only for image, SOR and SOR backup files.
        /// </summary>
        static public CFSettings.ResultsItemType GetTypeFromFile(string path, out int fiberNumber)
        {
            fiberNumber = 0;
            if (path.Length == 0)
                return CFSettings.ResultsItemType.None;
            try
            {
                // GetFullPath throws on malformed paths, which count as Unknown. Trailing
                // separators are trimmed, so "C:\Jobs\" is judged as "C:\Jobs".
                path = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            }
            catch (Exception) // ArgumentException, FileIoPermission, PathTooLongException, NotSupported) 
            {
                return CFSettings.ResultsItemType.None;
            }
            if (path.Length == 0)
                return CFSettings.ResultsItemType.None;
            string fileType = Path.GetExtension(path).ToLower();
            /***** keep only known file types and directiories *******/
            switch (fileType)
            {
                case (".job"):
                    return CFSettings.ResultsItemType.Job;
                case (".rte"):
                    return CFSettings.ResultsItemType.Route;
                case (".cbl"):
                    return CFSettings.ResultsItemType.Cable;
                case (".fbx"):
                case (".atd"):
                case (".fb1"):
                case (".fbr"):
                    return CFSettings.ResultsItemType.OPM;
                case (".jpg"):
                case (".bmp"):
                    {
                        LocationData locData = new LocationData();
                        CFSettings.ResultsItemType type = ParseImageFile(path, locData);
                        fiberNumber = locData.FiberNumber;
                        return type;
                    }
                // Backups are parsed only for their fiber number; their kind is always Bak.
                case (".sorbak"):
                    GetTypeFromFileSOR(path, out fiberNumber);
                    return CFSettings.ResultsItemType.TraceBackup;
                case (".sor"):
                    return GetTypeFromFileSOR(path, out fiberNumber);
            }
            /******** or directories ******/
            if (System.IO.File.Exists(path))
                return CFSettings.ResultsItemType.None;
            // Existing files with unlisted extensions have already returned Unknown. An existing
            // directory whose name contains a dot is a Folder, while a missing path with an
            // extension is Unknown.
            if (System.IO.Directory.Exists(path) && fileType.Length > 0)
                return CFSettings.ResultsItemType.Folder;
            if (fileType.Length > 0)
                return CFSettings.ResultsItemType.None;
            /* Directory is guaranteed. Must be Device(defaultPath), Drive, Card, or Card-Drivelevel Folder  */
            if (path == Path.GetFullPath(CFSettings.SettingDrive.DefaultRoot))
            {
                // The configured root, compared in full-path form, gets no kind of its own.
                return CFSettings.ResultsItemType.None; // root
            }
            if (path == Path.GetFullPath(CFSettings.SettingDrive.DefaultDrive))
            {
                return CFSettings.ResultsItemType.Drive;
            }
            /* test directory not the drive, but only single level above the drive with no additional parentheses, slash, or colon punctuation. */
            String root = Path.GetPathRoot(path);
            // A bare root such as "C:", which is what "C:\" becomes after trimming, is a Drive.
            if (root == path)
            {
                return CFSettings.ResultsItemType.Drive;
            }
            String parent = Path.GetDirectoryName(path);
            // For "\Storage Card" the root "\" has no volume separator, so this direct child is a
            // Card; "C:\Data" has root "C:\" and stays a Folder.
            if (parent == root && root.IndexOf(Path.VolumeSeparatorChar) < 0) // card name lacks the colon
                return CFSettings.ResultsItemType.Card;
            return CFSettings.ResultsItemType.Folder;
        }
        /// <summary>
        /// The number is converted only when ParseFileSOR found enough name segments, and it has
        /// already been reduced to digits, e.g. "005.F" gives 5.
        /// </summary>
        public static CFSettings.ResultsItemType GetTypeFromFileSOR(string filename, out int fiberNumber)
        {
            fiberNumber = 0;
            string nameLoc1, nameLoc2, nameCable, nameFiberNumber, nameFiberType, nameWavelength;
            CFSettings.ResultsItemType type = ParseFileSOR(filename, out nameLoc1, out nameLoc2, out nameCable, out nameFiberNumber, out nameFiberType, out nameWavelength );
            if (type != CFSettings.ResultsItemType.None && nameFiberNumber.Length > 0)
                fiberNumber = Convert.ToInt32(nameFiberNumber);
            return type;
        }

        /// <summary>
        /// Fills the location data from the results path and the name of the given file.
        /// </summary>
        public static CFSettings.ResultsItemType ParseFile(string filename, LocationData locData )
        {
            // take a file object and figure out as much as we can.
            locData.Reset();
            locData.FileName = filename;
            locData.Extension = Path.GetExtension(filename).ToLower();
            string drive = string.Empty;
            string folder = string.Empty;
            string job = string.Empty;
            string route = string.Empty;
            string loc1 = string.Empty;
            string loc2 = string.Empty;
            string cableID = string.Empty;
            // Drive, folder, job, route, both locations and cable are first read from the results
            // path; the branches below add a second reading taken from the file name.
            CFSettings.LocationSettings.GetResultsPathFromFile(filename, ref drive, ref folder, ref job, ref route, ref loc1, ref loc2, ref cableID);
            locData.Drive = drive;
            locData.Folder = folder;
            locData.Job = job;
            locData.Route = route;
            locData.Loc1 = loc1;
            locData.Loc2 = loc2;
            locData.CableID = cableID;
            locData.FiberNumber = 0;
            // For images with a long enough name, ParseImageFile overwrites Loc1, Loc2 and CableID
            // with values read from the name and sets type, direction and fiber number. The
            // Current fields get the path values still held in the locals. Short names leave Type
            // as Reset left it.
            if (locData.Extension == ".bmp" || locData.Extension == ".jpg")
            {
                ParseImageFile(filename, locData);
                // always set current cable to something usefull
                locData.CurrentLoc1 = loc1;
                locData.CurrentLoc2 = loc2;
                locData.CurrentCableID = cableID;
            }
            else if (locData.Extension != ".sor" && locData.Extension != ".sorbak") // all non-SOR start here
            {
                // Other files get their kind from GetTypeFromFile. The Current fields are set only
                // when the name yields both a route and a cable, although GetRouteAndCable
                // overwrites the locals either way.
                locData.Type = GetTypeFromFile(filename);
                CFSettings.TestDirections td = CFSettings.TestDirections.ZToA;
                if (GetRouteAndCable(filename, out loc1, out loc2, out route, out cableID, out td))
                {
                    locData.CurrentLoc1 = loc1;
                    locData.CurrentLoc2 = loc2;
                    locData.CurrentCableID = cableID;
                }
            }
            else
            {
                // all SOR start here
                string nameFiberNumber, nameFiberType, nameWavelength;
                // For SOR files and backups, the locations and cable read from the name go to the
                // Current fields, while Loc1, Loc2 and CableID keep the path values.
                locData.Type = ParseFileSOR(filename, out loc1, out loc2, out cableID, out nameFiberNumber, out nameFiberType, out nameWavelength);
                if (locData.Extension == ".sorbak")
                    locData.Type = CFSettings.ResultsItemType.TraceBackup;
                locData.CurrentLoc1 = loc1;
                locData.CurrentLoc2 = loc2;
                locData.CurrentCableID = cableID;
                // An empty or non-numeric fiber segment gives 0.
                try { locData.FiberNumber = Int32.Parse(nameFiberNumber); }
                catch { locData.FiberNumber = 0; }
                // The first letter of the last segment decides the port: "S" is singlemode, "M"
                // multimode, and anything else, including empty, is None.
                locData.TestPort = nameFiberType == "S" ? FiberTypes.Singlemode : (nameFiberType == "M" ? FiberTypes.Multimode : FiberTypes.None);
                try
                {
                    // For multimode the two-character code "13" becomes 1300 and any other number
                    // 850. For other ports "16" becomes 1610, "13" becomes 1310 and any other
                    // number 1550. A non-numeric or empty code gives 0.
                    int wavelen = Int16.Parse(nameWavelength);
                    if (locData.TestPort == FiberTypes.Multimode)
                    {
                        wavelen = (wavelen == 13 ? 1300 : 850);
                    }
                    else
                    {
                        switch (wavelen)
                        {
                            case 16:
                                wavelen = 1610;
                                break;
                            case 13:
                                wavelen = 1310;
                                break;
                            default:
                                wavelen = 1550;
                                break;
                        }

                    }
                    locData.Wavelength = (Int16)wavelen;
                }
                catch { locData.Wavelength = 0; }
            }
            // True when the path gave a cable and both locations and any of them differs from its
            // Current value, e.g. a SOR filed under cable C1 whose name yields cable C2.
            locData.UpdateTraceInfo = ((locData.CableID.Length > 0 && locData.Loc1.Length > 0 && locData.Loc2.Length > 0) &&
                ((locData.CurrentCableID != locData.CableID) || (locData.CurrentLoc1 != locData.Loc1) || (locData.CurrentLoc2 != locData.Loc2)));
            return locData.Type;
        }
        /// <summary>
        /// Returns Image without touching locData when the name has fewer than two underscore
        /// segments or a last segment shorter than three characters.
        /// </summary>
        private static CFSettings.ResultsItemType ParseImageFile(string filename, LocationData locData)
        {
            string fileType = Path.GetExtension(filename).ToLower();
            if (fileType != ".jpg" && fileType != ".bmp")
                return CFSettings.ResultsItemType.None;
            CFSettings.ResultsItemType rit = CFSettings.ResultsItemType.Image;
            string fileNameStemPart, fileNameCSVParts;
            fileNameStemPart = Path.GetFileNameWithoutExtension(filename);
            string[] filenameParts = fileNameStemPart.Split('_');
            int nLength = filenameParts.Length;
            int nLast = nLength - 1;
            if (nLength <= 1 || nLast < 0 || filenameParts[nLast].Length < 3) // digits + .F (or possibly dddddd.F) 
                return rit;
            fileNameStemPart = filenameParts[0];
            fileNameCSVParts = filenameParts[nLast];
            // Removes every non-digit from the last segment, scanning backwards so earlier indexes
            // stay valid: "012.F" becomes "012", and a segment with no digits becomes "0".
            for (int i = fileNameCSVParts.Length - 1; i >= 0; i--) // remove the .T, .O, .F
            {
                if (!char.IsDigit(fileNameCSVParts[i]) || fileNameCSVParts[i] == '.')
                {
                    if (i < fileNameCSVParts.Length - 1)
                        fileNameCSVParts = fileNameCSVParts.Substring(0, i) + fileNameCSVParts.Substring(i + 1);
                    else
                        fileNameCSVParts = fileNameCSVParts.Substring(0, i);
                }
            }
            if (fileNameCSVParts.Length == 0)
                fileNameCSVParts = "0";
            string locA = string.Empty;
            string locB = string.Empty;
            string cableID = string.Empty;
            string route = string.Empty;
            // Direction, locations and cable come from LocationSettings; the fiber number stays
            // unchanged if the digits do not fit an Int32.
            locData.Direction = CFSettings.LocationSettings.GetRouteCableDirectionFromFile(filename, string.Empty, ref locA, ref locB, ref route, ref cableID);
            locData.Loc1 = locA;
            locData.Loc2 = locB;
            locData.CableID = cableID;
            if (rit != CFSettings.ResultsItemType.None && fileNameCSVParts.Length > 0)
            {
                try { locData.FiberNumber = Convert.ToInt32(fileNameCSVParts); }
                catch { }
            }
            // Only direction AB gives ImageAZ; every other direction gives ImageZA.
            locData.Type = (locData.Direction == CFSettings.TestDirections.AToZ) ? CFSettings.ResultsItemType.ImageAZ : CFSettings.ResultsItemType.ImageZA;
            return locData.Type;
        }
        /// <summary>
        /// Parses the locations, cable, fiber number, fiber type and wavelength from the name of a SOR file.
        /// </summary>
        public static CFSettings.ResultsItemType ParseFileSOR(string filename, out string nameLoc1, out string nameLoc2, out string nameCable, out string nameFiberNumber, out string nameFiberType, out string nameWavelength )
        {
            // Every output is assigned up front, so the early returns below hand back empty
            // strings.
            nameLoc1 = string.Empty;
            nameLoc2 = string.Empty;
            nameCable = string.Empty;
            nameFiberNumber = string.Empty;
            nameFiberType = string.Empty;
            nameWavelength = string.Empty;
            string fileType = Path.GetExtension(filename).ToLower(); // get the extension '.sor', '.sorbak'
            if (fileType != ".sor" && fileType != ".sorbak")
                return CFSettings.ResultsItemType.None;
            CFSettings.ResultsItemType rit = CFSettings.ResultsItemType.Trace;
            string fileNameStemPart, fileNameCSVParts;
            fileNameStemPart = Path.GetFileNameWithoutExtension(filename);
            string[] filenameParts = fileNameStemPart.Split('_');
            int nLength = filenameParts.Length;
            int nFiberNumSegment = nLength - 2;
            int nLast = nLength - 1;
            // The name needs at least three segments, with the last two at least three characters
            // long; otherwise it is a plain Trace with every output empty. For example
            // "X_Y_005.F_S13" splits into X, Y, 005.F and S13.
            if (nLength <= 2 || nFiberNumSegment < 0 || filenameParts[nFiberNumSegment].Length < 3 || nLast < 0 || filenameParts[nLast].Length < 3) // digits + .F (or possibly dddddd.F) 
                return rit;
            fileNameStemPart = filenameParts[0];
            nameFiberNumber = filenameParts[nFiberNumSegment];
            // Same stripping as for images: "005.F" becomes "005", and a segment with no digits
            // becomes "0".
            for (int i = nameFiberNumber.Length - 1; i >= 0; i--) // remove the .T, .O, .F
            {
                if (!char.IsDigit(nameFiberNumber[i]) || nameFiberNumber[i] == '.')
                {
                    if (i < nameFiberNumber.Length - 1)
                        nameFiberNumber = nameFiberNumber.Substring(0, i) + nameFiberNumber.Substring(i + 1);
                    else
                        nameFiberNumber = nameFiberNumber.Substring(0, i);
                }
            }
            if (nameFiberNumber.Length == 0)
                nameFiberNumber = "0";
            // "S13" gives fiber type "S" and wavelength code "13".
            nameFiberType = filenameParts[nLast].Substring(0, 1); // S or M
            nameWavelength = filenameParts[nLast].Substring(1, 2); // x0 etc
            bool bIsMultimode = (nameFiberType == "M");
            // Multimode is recognised only by an upper-case "M".
            rit = bIsMultimode ? CFSettings.ResultsItemType.TraceM : CFSettings.ResultsItemType.Trace;
            string route = string.Empty;
            CFSettings.TestDirections td = CFSettings.TestDirections.AToZ;
            bool bLoc = GetRouteAndCable(filename, out nameLoc1, out nameLoc2, out route, out nameCable, out td);
            // Without both a route and a cable the direction is not used, so only Trace or TraceM
            // is returned.
            if (!bLoc)
                return rit;
            // BA gives the ZA kinds; every other direction gives the AZ kinds.
            if (td == CFSettings.TestDirections.ZToA)
            {
                if (!bIsMultimode)
                    return CFSettings.ResultsItemType.TraceZA;
                return CFSettings.ResultsItemType.TraceZAM;
            }
            if (!bIsMultimode)
                return CFSettings.ResultsItemType.TraceAZ;
            return CFSettings.ResultsItemType.TraceAZM;
        }

    }
}
