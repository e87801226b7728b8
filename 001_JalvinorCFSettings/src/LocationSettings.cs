/*
 * Builds and parses the folders and file names that instrument results are stored under, and holds
 * the location settings that feed them: drive, folder, job, two end locations, cable, direction,
 * fiber number, operators and company name. Static helpers turn settings into a path of the form
 * root\folder\job.job\route.rte\cable.cbl and a file name such as A-B-C1_001_S13.sor. Other
 * helpers split such paths and names back into their parts. Most setting objects are static fields
 * shared by every instance; CreateSettings, called from the constructor, creates them or reuses
 * them. The static route string is kept in step with the two end locations by property setters and
 * change events. LoadState and SaveState move the setting lists to and from an INI file beside the
 * executing assembly, and CheckResultsPath checks for the results folder or creates it, falling
 * back to default values one level at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using Jalvinor.CF;

namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// Serves as the results settings, the location settings and the location itself, so the static
    /// helpers that take an IInstrumentLocation or an IInstrumentLocationSettings can be handed
    /// this object for either role.
    /// </summary>
    public class LocationSettings : IInstrumentResultsSettings, IInstrumentLocationSettings, IInstrumentLocation
    {
        /// <summary>
        /// Suffixes that mark the job, route and cable folder levels; GetItemFromFilename finds a
        /// level by the path segment that ends with its suffix and strips it, so "J1.job" gives job
        /// "J1".
        /// </summary>
        public static readonly string DelimiterJob = ".job";
        public static readonly string DelimiterRoute = ".rte";
        public static readonly string DelimiterCable = ".cbl";
        /// <summary>
        /// The route inside a path joins its two locations with "_" (A_B), while a file name joins
        /// locations and cable with "-" (A-B-C1) and appends fiber info after "_" (A-B-C1_001_S13).
        /// </summary>
        public static readonly string DelimiterLocation = "_";
        public static readonly string DelimiterLocationName = "-";
        public static readonly string DelimiterCableName = "-";
        public static readonly string DelimiterFiberInfo = "_";

        /// <summary>
        /// CreateFilename picks one of these by result type, and the trace extension is the
        /// fallback for any type other than OPM or Image.
        /// </summary>
        public const string TRACE_FILE_EXTENSION = ".sor";
        public const string OPM_FILE_EXTENSTION = ".atd";
        public const string VIDEO_FILE_EXTENSTION = ".jpg";

        static string msDefaultResultsRoot = SettingDrive.DefaultRoot;
        public static string DefaultResultsRoot
        {
            get { return msDefaultResultsRoot; }
            set { msDefaultResultsRoot = value; }
        }

        /// <summary>
        /// GetDriveAndFolder compares paths against this value, after leading backslashes are
        /// trimmed, to recognise paths under the default results folder.
        /// </summary>
        static string msDefaultResultsFolder = SettingDrive.DefaultDrive;
        public static string DefaultResultsFolder
        {
            get { return msDefaultResultsFolder; }
            set { msDefaultResultsFolder = value; }
        }

        /// <summary>
        /// Process-wide values: FindFiberNumber matches files by the first character of the fiber
        /// type, and msRoute holds "loc1_loc2" for the shared end-location settings.
        /// </summary>
        static string msFiberType = "S";
        static string msRoute = "";

        /// <summary>
        /// Splits a results path into the part before the job folder. Example, for a path outside
        /// the default folder: "D:\Data\Sub\J1.job\A_B.rte" gives job "J1". The job text first
        /// occurs at index 12, so the path is cut to "D:\Data\Sub". Splitting on "\" gives drive
        /// "D:" and folder "Data\Sub". The return value equals the drive output.
        /// </summary>
        public static string GetDriveAndFolder(string path, out string drive, out string folder, out string job)
        {
            drive = path;
            folder = string.Empty;
            job = string.Empty;

            // For an empty path all three outputs stay empty.
            if (path == string.Empty) return drive;

            char[] cToTrimStart = "\\".ToCharArray();
            string sDefFolder = DefaultResultsFolder.TrimStart(cToTrimStart);
            string sPath = path.TrimStart(cToTrimStart);

            // The job was set to empty above, so it is always taken from the path's ".job" segment
            // here.
            if (job.Length <= 0) job = GetJobFromFile(path);
            // IndexOf returns the first place the job text occurs anywhere in the path. An empty
            // job gives index 0, and a job at the very start also gives 0; in both cases the path
            // is not cut, because the test below needs an index above zero.
            int iJob = sPath.IndexOf(job);
            if (iJob > 0) sPath = sPath.Substring(0, iJob);
            sPath = sPath.TrimEnd(cToTrimStart);


            string[] folders = sPath.Split(cToTrimStart);
            int numFolders = folders.Length;
            if (numFolders > 0)
            {
                // Under the default folder, the default folder text becomes the drive and segment
                // collection starts at index 2, so the first two segments are not added to the
                // folder; otherwise segment 0 is the drive and the folder starts at index 1.
                bool isDefault = sPath.StartsWith(sDefFolder);
                drive = (isDefault) ? sDefFolder : folders[0];

                int ifolder = (isDefault) ? 2 : 1;
                for (int i = ifolder; i < numFolders; i++)
                {
                    //load drive after the root
                    if (i > ifolder) folder += "\\";
                    folder += folders[i];
                }
            }
            return drive;
        }
        /// <summary>
        /// Clears every output, then fills them level by level. The route is parsed only when a job
        /// was found, and the cable only when a non-empty route came back, so a path without a
        /// ".job" segment yields just drive and folder. The job value passed in is overwritten.
        /// </summary>
        public static string GetResultsPathFromFile(string filename, ref string drive, ref string folder, ref string job, ref string route, ref string loc1, ref string loc2, ref string cable)
        {
            drive = string.Empty;
            folder = string.Empty;
            loc1 = string.Empty;
            loc2 = string.Empty;
            route = string.Empty;
            cable = string.Empty;

            GetDriveAndFolder(filename, out drive, out folder, out job);
            if (job.Length > 0)
            {
                route = GetRouteFromPath(filename, ref loc1, ref loc2);
                if (route.Length > 0)
                {
                    cable = GetCableFromPath(filename);
                }
            }
            return drive;
        }
        /// <summary>
        /// Splits on "\" and on the platform separator, and returns the first segment whose
        /// lower-cased text ends with itemName, with the suffix cut off and the original case kept:
        /// "X\J1.JOB\Y" with ".job" gives "J1". Because only the segment is lower-cased, itemName
        /// must be lower case to match, as all the delimiters are. When no segment matches,
        /// defaultName is returned.
        /// </summary>
        public static string GetItemFromFilename(string filename, string itemName, string defaultName)
        {
            string[] parts = filename.Split(new char[] { '\\', Path.DirectorySeparatorChar });
            foreach (string sPart in parts)
            {
                if (sPart.ToLower().EndsWith(itemName))
                {
                    return sPart.Substring(0, sPart.Length - itemName.Length);
                }
            }
            return defaultName;
        }
        public static string GetJobFromFile(string filename)
        {
            return GetItemFromFilename(filename, DelimiterJob, "");
        }
        public static string GetCableFromPath(string filename)
        {
            return GetItemFromFilename(filename, DelimiterCable, "");

        }
        /// <summary>
        /// The route segment is read in A-to-Z order with the "_" delimiter; a ".rte" segment
        /// without "_" (or no such segment) yields an empty route and empty locations.
        /// </summary>
        public static string GetRouteFromPath(string filename, ref string loc1, ref string loc2)
        {
            string route = GetItemFromFilename(filename, DelimiterRoute, "");
            return GetLocationFromRoute(route, out loc1, out loc2, false, true);
        }
        /// <summary>
        /// Example: "A_B" gives loc1 "A" and loc2 "B", swapped when isAtoZ is false. Only the first
        /// two pieces are used, but the whole route is returned, so "A_B_C" gives A and B and
        /// returns "A_B_C". A route with no delimiter returns empty and both locations stay empty.
        /// </summary>
        public static string GetLocationFromRoute(string route, out string loc1, out string loc2, bool isNameRoute, bool isAtoZ)
        {
            loc1 = string.Empty;
            loc2 = string.Empty;

            char[] separator = (isNameRoute == true) ? DelimiterLocationName.ToCharArray() : DelimiterLocation.ToCharArray();
            string[] routeLocs = route.Split(separator);
            int numLocs = routeLocs.Length;
            if (numLocs <= 1) return string.Empty;

            loc1 = routeLocs[0];
            loc2 = routeLocs[1];
            if (!isAtoZ)
            {
                loc2 = routeLocs[0];
                loc1 = routeLocs[1];
            }
            return route;
        }
        /// <summary>
        /// Inverse of GetLocationFromRoute. ("A","B", name route, not A-to-Z) gives "B-A". If
        /// either location is empty the route is empty, which also clears msRoute when the Loc1 or
        /// Loc2 setters call this method.
        /// </summary>
        public static string GetRouteFromLocation(string loc1, string loc2, bool isNameRoute, bool isAtoZ)
        {
            if (loc1.Length <= 0 || loc2.Length <= 0) return string.Empty;

            string sLoc1 = loc1;
            string sLoc2 = loc2;

            if (!isAtoZ)
            {
                sLoc1 = loc2;
                sLoc2 = loc1;
            }
            string delimiter = (isNameRoute == true) ? DelimiterLocationName : DelimiterLocation;
            return string.Format("{0}{1}{2}", sLoc1, delimiter, sLoc2);
        }
        /// <summary>
        /// The ref arguments are passed on as out, so their incoming values are always replaced.
        /// </summary>
        public static string GetLocationFromRoute(string route, ref string loc1, ref string loc2)
        {
            return GetLocationFromRoute(route, out loc1, out loc2, false, true);
        }
        public static string GetRouteFromLocation(string loc1, string loc2)
        {
            return GetRouteFromLocation(loc1, loc2, false, true);
        }
        /// <summary>
        /// Reads both locations and the cable from a file name and decides the test direction by
        /// comparing them with the route of the folder or the given pathRoute. Example:
        /// "...\A_B.rte\C1.cbl\B-A-C1_001_S13.sor" gives loc1 "B", loc2 "A" and cable "C1". Against
        /// path route A_B the order differs and loc2 equals the path's first end, so the result is
        /// ZToA. The route is then rebuilt swapped as "A-B".
        /// </summary>
        public static TestDirections GetRouteCableDirectionFromFile(string filename, string pathRoute, ref string loc1, ref string loc2, ref string route, ref string cable)
        {
            loc1 = string.Empty;
            loc2 = string.Empty;
            route = string.Empty;
            cable = string.Empty;
            TestDirections direction = TestDirections.AToZ;

            string sFileName = Path.GetFileNameWithoutExtension(filename);
            string[] parts = sFileName.Split(DelimiterLocationName.ToCharArray());
            int numParts = parts.Length;
            // With two or fewer "-" pieces there is no cable, so every output stays empty and the
            // direction is A-to-Z.
            if (numParts <= 2) return direction;        //need the cable also

            //get the locations from the filename.
            loc1 = parts[0];
            loc2 = parts[1];

            // The two location lengths plus the two "-" separators give the cable's start. For
            // "A-B-C1_001_S13" that is 1+1+2=4, leaving "C1_001_S13".
            int cablePos = loc1.Length + loc2.Length + 2;
            cable = sFileName.Substring(cablePos);      //strip off the location of the filename
            // The offset of the first "_" is taken within the third piece, which starts at the
            // same place as the cable text, so "C1_001_S13" is cut at 2 to "C1".
            cablePos = parts[2].IndexOf(DelimiterFiberInfo);        //strip off the fiber info.
            if (cablePos > 0) cable = cable.Substring(0, cablePos); //cable contains the cable + fiber info    

            string routeFile = GetRouteFromLocation(loc1, loc2, false, true);

            string sFolder = Path.GetDirectoryName(filename);
            string loc1Path = string.Empty;
            string loc2Path = string.Empty;
            // When no route is supplied, it comes from the ".rte" segment of the file's folder; a
            // supplied route is used only if it splits into exactly two "_" pieces, otherwise both
            // path ends stay empty.
            if (pathRoute.Length <= 0)                  //get the path route from the folder route
            {
                pathRoute = GetRouteFromPath(sFolder, ref loc1Path, ref loc2Path);
            }
            else                                        //get the drive of the path
            {
                parts = pathRoute.Split(DelimiterLocation.ToCharArray());
                if (parts.Length == 2)
                {
                    loc1Path = parts[0];
                    loc2Path = parts[1];
                }
            }
            // Same order as the path gives A-to-Z. A reversed order is kept as Z-to-A only when at
            // least one end lines up crosswise (loc2 equals the path's first end or loc1 its
            // second end). File ends that share nothing with the path, e.g. "X-Y" against A_B,
            // fall back to A-to-Z.
            direction = (loc1 == loc1Path && loc2 == loc2Path) ? TestDirections.AToZ : TestDirections.ZToA;
            if (direction == TestDirections.ZToA && loc2 != loc1Path && loc1 != loc2Path)    //if loc1 is not at the B end (A != B)
            {
                direction = TestDirections.AToZ;                                              //  and loc2 is not at the A end (B == A)
            }
            bool isAtoZ = direction == TestDirections.AToZ;        //define direction based upon order of locations from the settings
            // The route uses the "-" name delimiter and is swapped for Z-to-A, so it lists the
            // ends in the path's order rather than the file's.
            route = GetRouteFromLocation(loc1, loc2, true, isAtoZ);

            return direction;
        }
        /// <summary>
        /// Takes the last two "_" pieces as fiber number and type-plus-wavelength. Example:
        /// "A-B-C1_001_S13.sor" gives number "001", type "S" and wavelength "13". The number piece
        /// needs at least three characters and the last piece at least three; characters beyond the
        /// third are ignored, so "S1550" gives wavelength "15". Nothing checks that the pieces are
        /// digits.
        /// </summary>
        public static bool GetFiberInfoFromFile(string filename, out string fiberNumber, out string fiberType, out string wavelength)
        {
            fiberNumber = string.Empty;
            fiberType = string.Empty;
            wavelength = string.Empty;

            string sFileName = Path.GetFileNameWithoutExtension(filename);
            string[] parts = sFileName.Split(DelimiterFiberInfo.ToCharArray());
            int numParts = parts.Length;
            if (numParts < 3) return false;     //fiber number specified is minimum of 3 places + Fiber type + Fiber wavelength

            const int minNumPlaces = 3;
            const int minTypeLength = 1;
            const int minWaveLength = 2;

            int fibLen = minTypeLength + minWaveLength;
            int fibPos = numParts - 2;
            int fibType = numParts - 1;

            if (numParts > 2 && parts[fibPos].Length >= minNumPlaces && parts[fibType].Length >= fibLen)
            {
                fiberNumber = parts[fibPos];
                fiberType = parts[fibType].Substring(0, minTypeLength);
                wavelength = parts[fibType].Substring(minTypeLength, minWaveLength);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the path from the location's current values; the settings overload reads the
        /// drive's RawValue but the displayed Value of folder, job and cable, plus the shared route
        /// string.
        /// </summary>
        public static string GetResultsPath(IInstrumentLocation loc)
        {
            return CreateResultsPath(loc.Drive, loc.Folder, loc.Job, loc.Route, loc.CableID);
        }
        public static string GetResultsPath(IInstrumentLocationSettings loc)
        {
            return CreateResultsPath(loc.DriveSetting.RawValue, loc.FolderSetting.Value, loc.JobSetting.Value, loc.Route, loc.CableIDSetting.Value);
        }
        /// <summary>
        /// The location's own direction sets the order of the two ends; the overloads taking a
        /// direction override it, and the settings overloads read the direction setting instead.
        /// </summary>
        public static string GetFilenameBase(IInstrumentLocation loc)
        {
            return CreateFilenameBase(loc.Loc1, loc.Loc2, loc.CableID, loc.Direction);
        }
        public static string GetFilenameBase(IInstrumentLocation loc, TestDirections direction)
        {
            return CreateFilenameBase(loc.Loc1, loc.Loc2, loc.CableID, direction);
        }
        public static string GetFilenameBase(IInstrumentLocationSettings loc)
        {
            return CreateFilenameBase(loc.LocationEndOneSetting.Value, loc.LocationEndTwoSetting.Value, loc.CableIDSetting.RawValue, loc.DirectionSettings.RawValue);
        }
        public static string GetFilenameBase(IInstrumentLocationSettings loc, TestDirections direction)
        {
            return CreateFilenameBase(loc.LocationEndOneSetting.Value, loc.LocationEndTwoSetting.Value, loc.CableIDSetting.RawValue, direction);
        }
        /// <summary>
        /// Removes the folder, and for trace files everything from the last "_" on:
        /// "C:\x\A-B-C1_001_S13.sor" becomes "A-B-C1_001". The extension test is case-sensitive, so
        /// ".SOR" and all other extensions keep the full file name.
        /// </summary>
        public static string GetFileDisplayName(string sFile)
        {
            sFile = Path.GetFileName(sFile);                       //return just the filename
            string sExtension = Path.GetExtension(sFile);
            if (sExtension == LocationSettings.TRACE_FILE_EXTENSION)
            {
                int pos = sFile.LastIndexOf(LocationSettings.DelimiterFiberInfo);
                if (pos > 0)
                {
                    sFile = sFile.Substring(0, pos);    //strip off the fiber info from the last delimiter
                }
            }
            return sFile;
        }
        /// <summary>
        /// Does nothing when the path is unchanged. Otherwise the path is split into drive, folder,
        /// job, route, locations and cable through the location's setters, and the folder is then
        /// checked and created if missing.
        /// </summary>
        public static void SetResultsPath(string name, IInstrumentLocation loc, IInstrumentLocationSettings locSettings)
        {
            if (loc.ResultsFolder != name)
            {
                ParseFile(name, loc, ResultsItemType.Folder);
                CheckResultsPath(loc, locSettings, true);
            }
        }
        /// <summary>
        /// Returns 0 or 1. Fiber number, type and wavelength are read only when the name has
        /// exactly three "_" pieces. Locations, cable, route and direction always come from the
        /// full file name and pathRoute through GetRouteCableDirectionFromFile, and the extension
        /// keeps its leading dot.
        /// </summary>
        public static int ParseFilename(string filename, string pathRoute, out string loc1, out string loc2, out string route, out string cable, out string fiberNumber, out string fiberType, out string wavelength, out string extension, out TestDirections direction)
        {
            loc1 = string.Empty;
            loc2 = string.Empty;
            route = string.Empty;
            cable = string.Empty;
            fiberNumber = string.Empty;
            fiberType = string.Empty;
            wavelength = string.Empty;
            extension = Path.GetExtension(filename);
            direction = TestDirections.AToZ;

            string sFileName = Path.GetFileNameWithoutExtension(filename);
            string[] parts = sFileName.Split(DelimiterFiberInfo.ToCharArray());
            int numParts = parts.Length;

            bool hasFiberNumber = (numParts == 3);
            if (hasFiberNumber == false && parts.Length < 1) return 0;

            if (hasFiberNumber) GetFiberInfoFromFile(sFileName, out fiberNumber, out fiberType, out wavelength);

            sFileName = parts[0];                   //remove the fiber number
            direction = GetRouteCableDirectionFromFile(filename, pathRoute, ref loc1, ref loc2, ref route, ref cable);
            return 1;
        }
        /// <summary>
        /// Writes every parsed part into locData, empty ones included, so a path without a job
        /// clears job, route, locations and cable. The route is written before the two ends. The
        /// item type is returned unchanged.
        /// </summary>
        public static ResultsItemType ParseFile(string filename, IInstrumentLocation locData, ResultsItemType resItemType)
        {
            string sDrive = string.Empty;
            string sFolder = string.Empty;
            string sJob = string.Empty;
            string sRoute = string.Empty;
            string sLoc1 = string.Empty;
            string sLoc2 = string.Empty;
            string sCable = string.Empty;

            GetResultsPathFromFile(filename, ref sDrive, ref sFolder, ref sJob, ref sRoute, ref sLoc1, ref sLoc2, ref sCable);

            locData.Drive = sDrive;
            locData.Folder = sFolder;
            locData.Job = sJob;
            locData.Route = sRoute;
            locData.Loc1 = sLoc1;
            locData.Loc2 = sLoc2;
            locData.CableID = sCable;

            return resItemType;
        }
        /// <summary>
        /// Settings-only form: the path comes from the settings, and the fallback to default values
        /// is available.
        /// </summary>
        public static bool CheckResultsPath(IInstrumentLocationSettings locSettings, bool createResultsPath)
        {
            return CheckResultsPath(null, locSettings, createResultsPath);
        }
        /// <summary>
        /// Location-only form: without settings it can only confirm the folder or create it; when
        /// not creating, a missing folder returns false.
        /// </summary>
        public static bool CheckResultsPath(IInstrumentLocation loc, bool createResultsPath)
        {
            return CheckResultsPath(loc, null, createResultsPath);
        }
        /// <summary>
        /// At least one of loc and locSettings must be non-null; a null loc means the settings
        /// supply both the path and the values. An existing folder returns true at once. With
        /// createResultsPath set, the folder is created directly, and false is returned if creation
        /// throws.
        /// </summary>
        public static bool CheckResultsPath(IInstrumentLocation loc, IInstrumentLocationSettings locSettings, bool createResultsPath)
        {
            bool useLocSettings = loc == null;
            string path = (useLocSettings == true) ? locSettings.ResultsFolder : loc.ResultsFolder;

            if (Directory.Exists(path)) return true;
            if (createResultsPath)
            {   //create the directory as specified in the settings.
                try
                {
                    Directory.CreateDirectory(path);
                    return true;
                }
                catch (Exception) { }
                return false;
            }

            //created flag not set so check failures; a location alone has no settings to fall back on
            if (locSettings == null) return false;

            string[] parts = path.Split("\\".ToCharArray());
            string str = parts.ToString();

            // Falls back from the deepest level outward: cable, route, job, folder and then drive.
            // Each step resets that level to its default and may create the folder, and the first
            // level that succeeds ends the search. Job and cable try creation only if the cut-back
            // parent exists, while folder and drive always try.
            StringSettingBase ssb = locSettings.CableIDSetting;
            if (CheckSettingPath(loc, locSettings, ssb, DelimiterCable, false, ssb.Value, useLocSettings)) return true;

            // For the route level this setting is only a carrier; CheckSettingPath resets both end
            // locations, and the current value compared against the path is the route string, not
            // the end-two value.
            ssb = locSettings.LocationEndTwoSetting;
            string loc2 = (useLocSettings == true) ? locSettings.Route : loc.Route;
            if (CheckSettingPath(loc, locSettings, ssb, DelimiterRoute, false, loc2, useLocSettings)) return true;

            ssb = locSettings.JobSetting;
            if (CheckSettingPath(loc, locSettings, ssb, DelimiterJob, false, ssb.Value, useLocSettings)) return true;

            ssb = locSettings.FolderSetting;
            if (CheckSettingPath(loc, locSettings, ssb, "", true, ssb.Value, useLocSettings)) return true;

            ssb = locSettings.DriveSetting;
            if (CheckSettingPath(loc, locSettings, ssb, "", true, ssb.RawValue, useLocSettings)) return true;

            return false;
        }
        /// <summary>
        /// The path is re-read on each call, so it already reflects defaults set by earlier levels.
        /// It is cut at the first occurrence of curValue: "D:\R\J1.job\A_B.rte\C1.cbl" with "C1"
        /// becomes "D:\R\J1.job\A_B.rte\". An empty curValue cuts the path to "" at index 0.
        /// </summary>
        public static bool CheckSettingPath(IInstrumentLocation loc, IInstrumentLocationSettings locSettings, StringSettingBase ssb, string delimiter, bool createPath, string curValue, bool useLocSettings)
        {
            string path = (useLocSettings == true) ? locSettings.ResultsFolder : loc.ResultsFolder;
            if (Directory.Exists(path)) return true;

            bool isRoute = (delimiter == LocationSettings.DelimiterRoute);

            //remove the item from the results path
            string lastValue = curValue;
            int pos = path.IndexOf(lastValue);
            if (pos >= 0) path = path.Substring(0, pos);    //set the subpath to the removed item

            // Other levels are reset on the settings only when the settings are in use, and a
            // separate location keeps its own value. The route level resets both ends on the
            // settings, or copies their default values into the location.
            if (isRoute == false) 
            {
                if (useLocSettings == true) lastValue = ssb.SetDefault();
                lastValue = ssb.DefaultValue;
            }
            else
            {
                if (useLocSettings == true) 
                {
                    locSettings.LocationEndOneSetting.SetDefault();
                    locSettings.LocationEndTwoSetting.SetDefault();
                }
                else
                {
                    loc.Loc1 = locSettings.LocationEndOneSetting.DefaultValue;
                    loc.Loc2 = locSettings.LocationEndTwoSetting.DefaultValue;
                }
            }

            // If the cut-back parent exists, creation is forced. The full path is then rebuilt
            // from the values just defaulted, so the folder created is the default-valued one, and
            // false comes back if creation fails or is not attempted.
            if (Directory.Exists(path)) createPath = true;
            //remove from the path if possible until the new path exists
            if (createPath)
            {   //create the directory as specified in the settings.
                path = (useLocSettings == true) ? locSettings.ResultsFolder : loc.ResultsFolder;
                try
                {
                    Directory.CreateDirectory(path);
                    return true;
                }
                catch (Exception) { }
            }
            return false;
        }

        #region string creation
        /// <summary>
        /// Example: drive "D:\", folder "Data", job "J1", route "A_B", cable "C1" gives
        /// "D:\Data\J1.job\A_B.rte\C1.cbl".
        /// </summary>
        public static string CreateResultsPath(string drive, string folder, string job, string route, string cableID)
        {
            string path = CreateResultsPathRootFolder(drive, folder);
            path = Path.Combine(path, CreateResultsPathJob(job, route, cableID));
            return path;
        }
        public static string CreateResultsPathRootFolder(string drive, string folder)
        {
            // A null or empty drive falls back to the default drive. GetFullPath resolves a
            // relative drive against the current directory, and a folder equal to the default
            // display text is left out of the path.
            if (drive == null || drive.Length <= 0) drive = SettingDrive.DefaultDrive;
            string path = Path.GetFullPath(drive);
            if (folder.Length > 0 && folder != SettingFolder.DefaultFolderDisplay) path = Path.Combine(path, folder);
            return path;
        }
        /// <summary>
        /// Suffixes are added even to empty parts, so an empty job still yields a ".job" level.
        /// </summary>
        public static string CreateResultsPathJob(string job, string route, string cableID)
        {
            string path = job + DelimiterJob;
            path = Path.Combine(path, route + DelimiterRoute);
            path = Path.Combine(path, cableID + DelimiterCable);
            return path;
        }
        /// <summary>
        /// Example: ("A","B","C1", Z-to-A) gives "B-A-C1"; every other direction keeps "A-B-C1".
        /// </summary>
        public static string CreateFilenameBase(string loc1, string loc2, string cableID, TestDirections direction)
        {
            string locA = loc1;
            string locB = loc2;
            if (direction == TestDirections.ZToA)
            {
                locA = loc2;
                locB = loc1;
            }
            string filename = locA + DelimiterLocationName + locB + DelimiterLocationName + cableID;  //base of filename
            return filename;
        }
        public static string CreateFilename(string path, string nameBase, ResultsItemType resType)
        {
            return LocationSettings.CreateFilename(path, nameBase, resType, 0, "", "");
        }
        /// <summary>
        /// Example: path "D:\R", base "A-B-C1", Trace, fiber 1, "S", "13" gives
        /// "D:\R\A-B-C1_001_S13.sor", which GetFiberInfoFromFile parses back. The number gets three
        /// digits (1 becomes "001", 1234 stays "1234") and is left out when zero or below. Type and
        /// wavelength are added only when both are non-empty.
        /// </summary>
        public static string CreateFilename(string path, string nameBase, ResultsItemType resType, int fiberNumber, string fiberType, string wavelengthPrefix)
        {
            string extension = LocationSettings.TRACE_FILE_EXTENSION;
            if (resType == ResultsItemType.OPM) extension = LocationSettings.OPM_FILE_EXTENSTION;
            if (resType == ResultsItemType.Image) extension = LocationSettings.VIDEO_FILE_EXTENSTION;

            // Combining with "\" returns a rooted path such as "D:\R" unchanged, and puts a
            // backslash in front of a relative one.
            path = Path.Combine("\\", path);
            string filename = nameBase;
            if (fiberNumber > 0) filename += LocationSettings.DelimiterFiberInfo + fiberNumber.ToString("000");
            if (fiberType.Length > 0 && wavelengthPrefix.Length > 0) filename += LocationSettings.DelimiterFiberInfo + fiberType + wavelengthPrefix;
            filename += extension;
            filename = Path.Combine(path, filename);
            return filename;
        }
        public static string CreateFilename(IInstrumentLocation loc, ResultsItemType resType)
        {
            return CreateFilename(loc, resType, "", "");
        }
        /// <summary>
        /// Uses the location's results folder, its file name base (which already carries the
        /// direction order) and its fiber number.
        /// </summary>
        public static string CreateFilename(IInstrumentLocation loc, ResultsItemType resType, string fiberType, string wavelengthPrefix)
        {
            return CreateFilename(GetResultsPath(loc), loc.FilenameBase, resType, loc.FiberNumber, fiberType, wavelengthPrefix);
        }
        #endregion
        #region Locations
        /// <summary>
        /// Defaults to the application base directory; RulesDir is always its "Rules" subfolder, so
        /// changing AppDir moves both.
        /// </summary>
        static string msAppDir = AppDomain.CurrentDomain.BaseDirectory;
        public static string AppDir
        {
            get { return msAppDir; }
            set { msAppDir = value; }
        }
        public static string RulesDir
        {
            get { return Path.Combine(AppDir, "Rules"); }
        }
        /// <summary>
        /// Only the job, route and cable folder levels have a suffix; every other type gives an
        /// empty string.
        /// </summary>
        public static string GetResultKeyExtension(ResultsItemType resType)
        {
            if (resType == ResultsItemType.Job) return DelimiterJob;
            if (resType == ResultsItemType.Route) return DelimiterRoute;
            if (resType == ResultsItemType.Cable) return DelimiterCable;
            return string.Empty;
        }
        /// <summary>
        /// Folders and the three job levels are the directories that carry meaning in a results
        /// path; drives and cards are directories but not special.
        /// </summary>
        public static bool IsSpecialDirectory(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Folder || IsDirectoryJob(resType));
        }
        public static bool IsFolder(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Folder);
        }
        public static bool IsFiber(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Fiber);
        }
        public static bool IsFileOPM(ResultsItemType resType)
        {
            return (resType == ResultsItemType.OPM);
        }
        public static bool IsImage(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Image ||
                    resType == ResultsItemType.ImageAZ ||
                    resType == ResultsItemType.ImageZA);
        }
        public static bool IsDrive(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Drive || resType == ResultsItemType.Card);
        }
        public static bool IsDirectory(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Drive ||
                    resType == ResultsItemType.Card ||
                    resType == ResultsItemType.Folder ||
                    resType == ResultsItemType.Job ||
                    resType == ResultsItemType.Route ||
                    resType == ResultsItemType.Cable);
        }
        public static bool IsDirectoryJob(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Job ||
                    resType == ResultsItemType.Route ||
                    resType == ResultsItemType.Cable);
        }
        /// <summary>
        /// Image counts as a file here, while ImageAZ and ImageZA do not, although IsImage accepts
        /// all three.
        /// </summary>
        public static bool IsFile(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Fiber ||
                    resType == ResultsItemType.Trace ||
                    resType == ResultsItemType.TraceAZ ||
                    resType == ResultsItemType.TraceZA ||
                    resType == ResultsItemType.TraceM ||
                    resType == ResultsItemType.TraceAZM ||
                    resType == ResultsItemType.TraceZAM ||
                    resType == ResultsItemType.OPM ||
                    resType == ResultsItemType.Image);
        }
        public static bool IsFileTrace(ResultsItemType resType)
        {
            return (resType == ResultsItemType.Trace ||
                    resType == ResultsItemType.TraceAZ ||
                    resType == ResultsItemType.TraceZA ||
                    resType == ResultsItemType.TraceM ||
                    resType == ResultsItemType.TraceAZM ||
                    resType == ResultsItemType.TraceZAM);
        }
        #endregion

        #region Error handling

        /// <summary>
        /// FindFiberNumber reports failures through this event instead of throwing.
        /// </summary>
        public event ExceptionEventHandler Error;

        /// <summary>
        /// Raises Error only when there are subscribers and the object is an Exception; anything
        /// else is dropped without notice.
        /// </summary>
        public void OnError(object exc)
        {
            if (Error != null && exc is System.Exception)
            {
                Error(this, new ExceptionEventArgs((Exception)exc));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Uses an empty instrument type, which chooses the direction-based file name base and an
        /// empty previous-file key suffix.
        /// </summary>
        public LocationSettings() : this("")
        { }
        string msCurrentResultsFilename = string.Empty;
        string msPreviousResultsFilename = string.Empty;

        string msInstrumentType = string.Empty;
        /// <summary>
        /// CreateSettings runs without recreate, so static settings left by an earlier instance are
        /// reused with their values. Each construction also adds a route handler to the shared
        /// end-location settings.
        /// </summary>
        public LocationSettings(string instrumentType)
        {
            msInstrumentType = instrumentType;
            CreateSettings(msInstrumentType);                   //by default, don't recreate the settings.
        }
        #endregion

        #region settings

        #region custom method settings

        //direction of measurement
        static IndexedSettingBase<StringEnum, TestDirections, int> mSettingDirection;
        /// <summary>
        /// Shared by every instance. Its change event makes the instance that created it recompute
        /// the next free fiber number, because the direction changes the order of ends in the file
        /// name.
        /// </summary>
        public IndexedSettingBase<StringEnum, TestDirections, int> DirectionSettings { get { return mSettingDirection; } }

        //Location info
        //--------------------------
        //drive to save results files
        static SettingDrive mSettingDrive;
        /// <summary>
        /// Drive, folder, job, cable and both end locations are static, so every instance reads and
        /// changes the same objects.
        /// </summary>
        public SettingDrive DriveSetting { get { return mSettingDrive; } }

        static SettingFolder mSettingFolder;
        public SettingFolder FolderSetting { get { return mSettingFolder; } }

        static SettingJob mSettingJob;
        public SettingJob JobSetting { get { return mSettingJob; } }

        static SettingCableID mSettingCableID;                   //cable ID
        public SettingCableID CableIDSetting { get { return mSettingCableID; } }

        private static SettingLocationEndOne mSettingLocationEndOne;             //location A
        public SettingLocationEndOne LocationEndOneSetting { get { return mSettingLocationEndOne; } }

        static SettingLocationEndTwo mSettingLocationEndTwo;             //location B
        public SettingLocationEndTwo LocationEndTwoSetting { get { return mSettingLocationEndTwo; } }

        /// <summary>
        /// Per instance and replaced on every CreateSettings call, unlike the shared location
        /// settings.
        /// </summary>
        SettingValuesBase<int, int, GenericInt> mSettingFiberNumber;
        public SettingValuesBase<int, int, GenericInt> FiberNumberSetting { get { return mSettingFiberNumber; } }
        SettingValuesBase<int, int, GenericInt> mSettingFiberNumberRX;
        public SettingValuesBase<int, int, GenericInt> FiberNumberSettingRX { get { return mSettingFiberNumberRX; } }
        /// <summary>
        /// When false, SetFiberNumber searches the results folder for the next free number instead
        /// of keeping the current one.
        /// </summary>
        bool mbFiberNumberSpecified = false;
        public bool FiberNumberSpecified
        {
            get { return mbFiberNumberSpecified; }
            set { mbFiberNumberSpecified = value; }
        }

        static IndexedSettingBase<StringEnum, FilenameConstructs, int> mSettingFilenameConstruct;
        public IndexedSettingBase<StringEnum, FilenameConstructs, int> FilenameConstructSetting { get { return mSettingFilenameConstruct; } }

        /// <summary>
        /// An instrument type of "OPM" always names files A-to-Z; every other type follows the
        /// direction setting.
        /// </summary>
        public string FilenameBase
        {
            get
            {
                if (InstrType == "OPM")
                    return GetFilenameBase((IInstrumentLocationSettings)this, TestDirections.AToZ);
                else
                    return GetFilenameBase((IInstrumentLocationSettings)this);
            }
        }
        /// <summary>
        /// Always the end-one, end-two and cable order, whatever the direction.
        /// </summary>
        public string NonDirectionalFilenameBase
        {
            get { return this.LocationEndOneSetting.Value + LocationSettings.DelimiterLocationName 
                + this.LocationEndTwoSetting.Value + LocationSettings.DelimiterLocationName + this.CableIDSetting.Value; }
        }

        //--------------------------
        //Company name of user
        static SettingCompanyName mCompanyNameSetting;
        public SettingCompanyName CompanyNameSetting { get { return mCompanyNameSetting; } }

        //Operator name of user 1
        static SettingOperator mOperatorSetting;
        public SettingOperator OperatorSetting { get { return mOperatorSetting; } }

        //Operator name of user 2
        static SettingOperator mOperatorSetting2;
        public SettingOperator OperatorSetting2 { get { return mOperatorSetting2; } }

        #endregion

        //--------------------------
        bool mbRecreateSettings = false;
        /// <summary>
        /// Reading builds the path from the current settings; writing splits a path back into the
        /// settings and creates the folder if it is missing.
        /// </summary>
        public string ResultsFolder
        {
            get { return GetPath(); }
            set { SetResultsPath(value, this, this); }
        }
        public string CurrentResultsFilename
        {
            get { return msCurrentResultsFilename; }
            set { msCurrentResultsFilename = value; }
        }
        public string PreviousResultsFile
        {
            get { return msPreviousResultsFilename; }
            set { msPreviousResultsFilename = value; }
        }

        public string InstrType
        {
            get { return msInstrumentType; }
        }
        public bool IsAtoZ
        {
            get { return (DirectionSettings.RawValue == TestDirections.AToZ); }
        }
        public TestDirections Direction
        {
            get { return DirectionSettings.RawValue; }
            set { DirectionSettings.RawValue = value; }
        }
        public int FiberNumber
        {
            get { return FiberNumberSetting.RawValue; }
            set { FiberNumberSetting.RawValue = value; }
        }
        public int FiberNumberRX
        {
            get { return FiberNumberSettingRX.RawValue; }
            set { FiberNumberSettingRX.RawValue = value; }
        }
        /// <summary>
        /// Passes empty fiber type and wavelength, so only the three-digit number, when above zero,
        /// is added to the base name.
        /// </summary>
        public void UpdateCurrentFilename(ResultsItemType resType)
        {
            msCurrentResultsFilename = CreateFilename(this, resType);
        }
        /// <summary>
        /// Static, so every instance shares one fiber type; FindFiberNumber uses its first
        /// character.
        /// </summary>
        public string FiberType
        {
            get { return msFiberType; }
            set { msFiberType = value; }
        }

        #region ILocation methods

        /// <summary>
        /// The drive reads RawValue while folder, job and cable read the displayed Value; all
        /// setters select through SetSelected.
        /// </summary>
        public string Drive
        {
            get { return DriveSetting.RawValue; }
            set { DriveSetting.SetSelected(value); }
        }
        public string Folder
        {
            get { return FolderSetting.Value; }
            set { FolderSetting.SetSelected(value); }
        }
        public string Job
        {
            get { return JobSetting.Value; }
            set { JobSetting.SetSelected(value); }
        }

        /// <summary>
        /// Acts only on a real change, then rebuilds the shared route as "loc1_loc2", which is
        /// empty if either end is empty. Route_SettingChanged computes the same value when the
        /// setting raises its change event.
        /// </summary>
        public string Loc1
        {
            get { return LocationEndOneSetting.Value; }
            set
            {
                string loc1 = this.LocationEndOneSetting.Value;
                if (loc1 != value)
                {
                    LocationEndOneSetting.SetSelected(value);
                    msRoute = LocationSettings.GetRouteFromLocation(this.Loc1, this.Loc2, false, true);
                }
            }
        }
        public string Loc2
        {
            get { return LocationEndTwoSetting.Value; }
            set
            {
                string loc2 = this.LocationEndTwoSetting.Value;
                if (loc2 != value)
                {
                    LocationEndTwoSetting.SetSelected(value);
                    msRoute = LocationSettings.GetRouteFromLocation(this.Loc1, this.Loc2, false, true);
                }
            }
        }
        /// <summary>
        /// Splits "A_B" into the two end settings. A value without "_" leaves the route and both
        /// ends empty, because GetLocationFromRoute returns empty strings for it.
        /// </summary>
        public string Route
        {
            get { return msRoute; }
            set
            {
                if (value != msRoute)
                {
                    string loc1;
                    string loc2;
                    msRoute = LocationSettings.GetLocationFromRoute(value, out loc1, out loc2, false, true);
                    LocationEndOneSetting.SetSelected(loc1);
                    LocationEndTwoSetting.SetSelected(loc2);
                }
            }
        }

        public string CableID
        {
            get { return CableIDSetting.Value; }
            set { CableIDSetting.SetSelected(value); }
        }

        #endregion

        #endregion

        /// <summary>
        /// Clears the list section, drops entries that start with "-" or are blank (unless blanks
        /// are allowed), writes the rest, then stores the selected value under indexKey. Returns
        /// the kept list, or null if any step throws.
        /// </summary>
        private List<string> SaveSettingsList(CFAppSettings appSet, StringSettingBase ssb, string sectionIndex, string sectionList, string indexKey)
        {
            try
            {
                appSet.RemoveSetting(sectionList);

                string val = ssb.Value;
                List<string> sNameList = new List<string>(ssb.Values);

                //purge all bad items from the list
                for (int i = (sNameList.Count - 1); i >= 0; i--)
                {
                    if (sNameList[i].StartsWith("-") || (ssb.AllowBlank != true && sNameList[i].Length == 0))
                    {
                        sNameList.RemoveAt(i);
                    }
                }

                appSet.SetAllSettings(sectionList, sNameList.ToArray());

                appSet.SetSetting(sectionIndex, indexKey, val);

                return sNameList;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Loads the stored list if there is one, then the stored selection, with the current value
        /// as fallback. A purely numeric value such as "123" is replaced by the current value; "A1"
        /// is accepted. An empty value also keeps the current one, since the loop never runs. If
        /// reading throws, the localized default is selected.
        /// </summary>
        private void LoadSettingsList(CFAppSettings appSet, StringSettingBase ssb, string sectionIndex, string sectionList, string indexKey, string defaultVal)
        {
            string[] sNameList = appSet.GetAllSettings(sectionList);
            if (sNameList != null)
            {
                ssb.SetValues(sNameList);
            }
            sNameList = null;

            string defVal = Localizer.GetString(defaultVal);
            string val = defVal;
            try
            {
                val = appSet.GetSetting(sectionIndex, indexKey, ssb.Value);
                string valTest = val;
                try
                {
                    //a purely numeric value is not accepted; keep the current value instead
                    bool valid = false;
                    char[] cval = val.ToCharArray();
                    for (int i = 0; i < cval.Length; i++)
                    {
                        if (!Char.IsNumber(valTest, i))
                        {
                            valid = true;
                            break;
                        }
                    }
                    if (valid == false) val = ssb.Value;
                }
                catch { }
            }
            catch { }
            ssb.SetSelected(val);
        }
        //don't allow the two settings to select the same item
        private void CheckSettingIdx(StringSettingBase ssb1, StringSettingBase ssb2)
        {
            int idx1 = ssb1.SelectedIndex;
            int idx2 = ssb2.SelectedIndex;

            int len1 = ssb1.Values.Length;
            if (idx2 == idx1 && len1 > 1 && len1 == ssb2.Values.Length)
            {
                idx2 = idx1 + 1;
                if (idx2 >= len1) idx2 = idx1 - 1;
                ssb2.SelectedIndex = idx2;
            }
        }
        /// <summary>
        /// Reads from the INI file beside the executing assembly; see GetSettingsFilename.
        /// </summary>
        public void LoadState()
        {
            string sIParams = GetSettingsFilename();
            CFAppSettings appSet = new CFAppSettings(CFAppSettings.FileTypes.INI, sIParams);

            this.LoadState(appSet, true);
        }
        /// <summary>
        /// The full load reads both end locations from the same "Locations" list and both operators
        /// from "Operators", then moves the second operator off the first's entry. It finishes with
        /// a check that does not create folders directly, so job, route or cable levels that no
        /// longer exist fall back to defaults.
        /// </summary>
        public void LoadState(CFAppSettings appSet, bool loadAll)
        {
            if (loadAll)
            {
                LoadSettingsList(appSet, JobSetting, "Settings", "JobIDs", "JobID", "strJob1");
                LoadSettingsList(appSet, CableIDSetting, "Settings", "CableIDs", "CableID", "CableIDDef1");
                LoadSettingsList(appSet, LocationEndOneSetting, "Settings", "Locations", "LocationEndOne", "Loc1");
                LoadSettingsList(appSet, LocationEndTwoSetting, "Settings", "Locations", "LocationEndTwo", "Loc2");
                try
                {
                    DirectionSettings.SelectedIndex = appSet.GetSetting("Settings", "DirectionIndex", DirectionSettings.SelectedIndex);
                }
                catch { }

                LoadSettingsList(appSet, OperatorSetting, "Settings", "Operators", "Operator", "strOperator1");
                LoadSettingsList(appSet, OperatorSetting2, "Settings", "Operators", "Operator2", "strOperator2");
                this.CheckSettingIdx(OperatorSetting, OperatorSetting2);
                LoadSettingsList(appSet, CompanyNameSetting, "Settings", "CompanyNames", "CompanyName", "strName1");

                CheckResultsPath((IInstrumentLocationSettings)this, false);
    		}
            else
            {
                    // The key depends on the instrument type, e.g. "PreviousOTDRFile"; a stored
                    // file that no longer exists is cleared to empty.
                    string valKey = string.Format("Previous{0}File", msInstrumentType);
                    try
                    {
                        msPreviousResultsFilename = appSet.GetSetting("Settings", valKey, "");
                        if (System.IO.File.Exists(msPreviousResultsFilename) == false) msPreviousResultsFilename = "";
                    }
                    catch { }

            }
        }
        public void SaveState()
        {
            string sIParams = GetSettingsFilename();
            CFAppSettings appSet = new CFAppSettings(CFAppSettings.FileTypes.INI, sIParams);
            this.SaveState(appSet, true);
        }
        /// <summary>
        /// LocationEndTwo and Operator2 are stored only as selected values, because their lists
        /// share the "Locations" and "Operators" sections written for end one and the first
        /// operator. Each write is wrapped so one failure does not stop the rest.
        /// </summary>
        public void SaveState(CFAppSettings appSet, bool saveAll)
        {
            if (saveAll)
            {
                SaveSettingsList(appSet, JobSetting, "Settings", "JobIDs", "JobID");
                SaveSettingsList(appSet, CableIDSetting, "Settings", "CableIDs", "CableID");
                SaveSettingsList(appSet, LocationEndOneSetting, "Settings", "Locations", "LocationEndOne");
                try
                {
                    appSet.SetSetting("Settings", "LocationEndTwo", LocationEndTwoSetting.Value);
                }
                catch { }
                try
                {
                    appSet.SetSetting("Settings", "DirectionIndex", DirectionSettings.SelectedIndex);
                }
                catch { }
                try
                {
                    appSet.SetSetting("Settings", "FiberNumber", FiberNumberSetting.RawValue);
                }
                catch { }
                SaveSettingsList(appSet, CompanyNameSetting, "Settings", "CompanyNames", "CompanyName");
                SaveSettingsList(appSet, OperatorSetting, "Settings", "Operators", "Operator");
                try
                {
                    appSet.SetSetting("Settings", "Operator2", OperatorSetting2.Value);
                }
                catch { }
            }
            else
            {
                string valKey = "Previous" + msInstrumentType + "File";
                try
                {
                    appSet.SetSetting("Settings", valKey, msPreviousResultsFilename);
                }
                catch { }
            }
        }
        public string GetSettingsFilename()
        {
            return GetSettingsFilename(CFAppSettings.FileTypes.INI);
        }
        /// <summary>
        /// The name is the executing assembly's file name with "_otdr." plus "ini", or "xml" for
        /// every other file type, in the assembly's folder; CodeBase is a URI and is turned into a
        /// local path first.
        /// </summary>
        public string GetSettingsFilename(CFAppSettings.FileTypes fType)
        {
            AssemblyName asm = Assembly.GetExecutingAssembly().GetName();
            string filename = Path.Combine(Path.GetDirectoryName(new Uri(asm.CodeBase).LocalPath), asm.Name + "_otdr.");
            if (fType == CFAppSettings.FileTypes.INI) filename += "ini";
            else filename += "xml";
            return filename;
        }
        public void CreateSettings(string instrument)
        {
            CreateSettings(instrument, false);
        }
        /// <summary>
        /// Reuses existing static settings or creates missing ones, and new fiber number settings
        /// are made every time. Direction and file name construct are built only once per process;
        /// recreate resets their selection to index 0 and lets CheckSetting reset the string
        /// settings.
        /// </summary>
        public void CreateSettings(string instrument, bool recreate)
        {
            mbRecreateSettings = recreate;
            msInstrumentType = instrument;

            mSettingDrive = CheckSetting(mSettingDrive);
            mSettingFolder = CheckSetting(mSettingFolder);
            mSettingJob = CheckSetting(mSettingJob);
            mSettingLocationEndOne = CheckSetting(mSettingLocationEndOne);
            mSettingLocationEndTwo = CheckSetting(mSettingLocationEndTwo);
            mSettingCableID = CheckSetting(mSettingCableID);
            mSettingFiberNumber = Helper.CreateSettingFiberNumber(1);
            mSettingFiberNumberRX = Helper.CreateSettingFiberNumber(1);

            mSettingLocationEndOne.SettingChanged += new EventHandler(Route_SettingChanged);
            mSettingLocationEndTwo.SettingChanged += new EventHandler(Route_SettingChanged);

            string label = string.Format(Localizer.GetString("strLocatedAt"), "OTDR");
            if (mSettingDirection == null)
            {
                // Element 0 keeps the enum's default value and element 1 is Z-to-A; the same
                // layout is used for the file name constructs below.
                TestDirections[] sDirectionVals = new TestDirections[2];
                sDirectionVals[1] = TestDirections.ZToA;
                mSettingDirection = new IndexedSettingBase<StringEnum, TestDirections, int>(sDirectionVals, label, label);
                mSettingDirection.SettingChanged += new EventHandler(mSettingDirection_SettingChanged);
            }
            if (mbRecreateSettings) mSettingDirection.SelectedIndex = 0;

            label = Localizer.GetString("NameFormat");
            if (mSettingFilenameConstruct == null)
            {
                FilenameConstructs[] sFileNameVals = new FilenameConstructs[2];
                sFileNameVals[1] = FilenameConstructs.EndTwoSiteFiberNum;
                mSettingFilenameConstruct = new IndexedSettingBase<StringEnum, FilenameConstructs, int>(sFileNameVals, label, label);
                mSettingFilenameConstruct.RawValue = FilenameConstructs.CableFiberNum;
            }
            else if (label != mSettingFilenameConstruct.Label)
            {
                mSettingFilenameConstruct.Label = label;
                mSettingFilenameConstruct.LabelNoDots = label;    
            }
            if (mbRecreateSettings) mSettingFilenameConstruct.SelectedIndex = 0;

            // The "AppBase" instrument is labelled "Main" in the operator label; other types
            // appear by name.
            string type = (msInstrumentType == "AppBase") ? "Main" : msInstrumentType;
            string labelNoDots = string.Format(Localizer.GetString("OperatorLabel"), type);
            label = string.Format(Localizer.GetString("OperatorLabel..."), type);
            mOperatorSetting = CheckSetting(mOperatorSetting, label, labelNoDots);

            // Decided before CheckSetting creates the second operator, so the two operators are
            // separated only on first creation or on recreate.
            bool blnInit = (recreate || mOperatorSetting2 == null);
            labelNoDots = Localizer.GetString("str2ndOperator");
            label = labelNoDots + "...";
            mOperatorSetting2 = CheckSetting(mOperatorSetting2, label, labelNoDots);
            mOperatorSetting2.Init(true);
            if (blnInit) this.CheckSettingIdx(OperatorSetting, OperatorSetting2);

            mCompanyNameSetting = CheckSetting(mCompanyNameSetting);
        }
        /// <summary>
        /// Creates the setting when it is null. In recreate mode a string setting selects index 1
        /// when it has show-on-blank text, blanks are not allowed and more than one value exists;
        /// otherwise it selects index 0.
        /// </summary>
        public T CheckSetting<T>(T setting) where T : SettingBase, new()
        {
            if (null == (object)setting) setting = new T();

            if (mbRecreateSettings)
            {
                StringSettingBase ssb = setting as StringSettingBase;
                if (ssb != null)
                {
                    int iSelect = 0;                            //if there are valid default items            
                    if (ssb.ShowOnBlank.Length > 0 && !ssb.AllowBlank && ssb.Values.Length > 1) iSelect = 1;
                    ssb.SelectedIndex = iSelect;
                }
            }
            return setting;
        }
        /// <summary>
        /// Labels are assigned only when either one differs from the wanted text.
        /// </summary>
        public T CheckSetting<T>(T setting, string label, string labelNoDots) where T : SettingBase, new()
        {
            setting = CheckSetting(setting);
            if (setting.Label != label || setting.LabelNoDots != labelNoDots)
            {
                setting.Label = label;
                setting.LabelNoDots = labelNoDots;
            }
            return setting;
        }
        public string GetPath()
        {
            return GetResultsPath((IInstrumentLocationSettings)this);
        }
        /// <summary>
        /// Keeps the current number when it was given explicitly; otherwise it searches the results
        /// folder starting at 1 and stores the result.
        /// </summary>
        public int SetFiberNumber()
        {
            int fiberNum = FiberNumberSetting.RawValue;
            if (FiberNumberSpecified == false)
            {
                fiberNum = FindFiberNumber(1);
                SetFiberNumber(fiberNum);
            }
            return fiberNum;
        }
        public void SetFiberNumber(int num)
        {
            mSettingFiberNumber.RawValue = num;
        }
        public int FindFiberNumber(int value)
        {
            return FindFiberNumber(value, this.ResultsFolder, this.FilenameBase);
        }
        /// <summary>
        /// Returns one more than the highest number found among files with the same base name and
        /// fiber type letter, or the start value if none is higher. Example: base "A-B-C1", type
        /// "S", files "A-B-C1_001_S13.sor" and "A-B-C1_004_S15.sor" give 5 in any file order. A
        /// missing folder returns the start value.
        /// </summary>
        public int FindFiberNumber(int value, string rootPath, string filenameBase)
        {
            string mFolderRoot = rootPath;     //location where files are read/saved
            if (!Directory.Exists(mFolderRoot)) return value;
            int fiberNumber = value;
            try
            {
                String fType = FiberType.Substring(0, 1);
                String waveLength;
                int index = 0;
                int maxIndex = 0;
                string myFilename = filenameBase;

                DirectoryInfo myFolder = new DirectoryInfo(mFolderRoot);
                foreach (FileInfo fi in myFolder.GetFiles())
                {
                    String[] words = fi.Name.Split("_".ToCharArray());
                    int numWords = words.Length;

                    //Reject any file that doesn't have at least a minimum number of words.
                    if (numWords >= 3)
                    {
                        index = numWords - 2;
                        maxIndex = numWords - 1;
                        // Rejoins every piece before the number with "_", so base names that
                        // themselves contain "_" still compare whole.
                        StringBuilder docName = new StringBuilder(words[0]);
                        for (int i = 1; i < index; ++i)
                        {
                            docName.Append("_");
                            docName.Append(words[i]);
                        }
                        waveLength = words[maxIndex].Substring(0, 1);
                        if (myFilename.Equals(docName.ToString()) && fType.Equals(waveLength))
                        {
                            // A non-numeric number piece throws here; the remaining files are
                            // skipped and the highest number found so far is returned after the
                            // error is reported.
                            int checkNum = Convert.ToInt32(words[index]);
                            if (checkNum >= fiberNumber) fiberNumber = checkNum + 1;
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                // The message is prefixed "APP" for an ApplicationException and "DSP" for any
                // other exception.
                string type = "DSP";
                if (excep is ApplicationException) type = "APP";

                OnError(new ApplicationException(type + " Error: " + excep.Message, excep));
            }
            return fiberNumber;
        }
        public void CopyTo(LocationSettings dest)
        {
            this.CopyTo(dest, false);
        }
        /// <summary>
        /// Copies selected values setting by setting. Most of these setting objects are static and
        /// shared, so between two instances of this class a setting is assigned to itself. The
        /// per-instance fiber number, the file names and the instrument type are copied only with
        /// copyAll.
        /// </summary>
        public void CopyTo(LocationSettings dest, bool copyAll)
        {
            dest.DriveSetting.RawValue = this.DriveSetting.RawValue;
            dest.FolderSetting.RawValue = this.FolderSetting.RawValue;
            dest.JobSetting.RawValue = this.JobSetting.RawValue;
            dest.LocationEndOneSetting.RawValue = this.LocationEndOneSetting.RawValue;
            dest.LocationEndTwoSetting.RawValue = this.LocationEndTwoSetting.RawValue;
            dest.CableIDSetting.RawValue = this.CableIDSetting.RawValue;
            dest.DirectionSettings.RawValue = this.DirectionSettings.RawValue;
            dest.FilenameConstructSetting.RawValue = this.FilenameConstructSetting.RawValue;
            dest.OperatorSetting.RawValue = this.OperatorSetting.RawValue;
            dest.OperatorSetting2.RawValue = this.OperatorSetting2.RawValue;
            dest.CompanyNameSetting.RawValue = this.CompanyNameSetting.RawValue;
            if (copyAll)
            {
                dest.FiberNumberSetting.RawValue = this.FiberNumberSetting.RawValue;
                dest.FiberNumberSpecified = this.FiberNumberSpecified;
                dest.msCurrentResultsFilename = this.msCurrentResultsFilename;
                dest.PreviousResultsFile = this.PreviousResultsFile;
                dest.msInstrumentType = this.msInstrumentType;
            }
        }

        /// <summary>
        /// A new direction swaps the ends in the file name base, so the next free fiber number is
        /// searched again unless one was set explicitly.
        /// </summary>
        private void mSettingDirection_SettingChanged(object sender, EventArgs e)
        {
            this.SetFiberNumber();    //reset the path expecting a different path
        }

        /// <summary>
        /// Keeps the shared route "loc1_loc2" in step when an end location changes through its own
        /// setting rather than the Loc1 or Loc2 setters.
        /// </summary>
        private void Route_SettingChanged(object sender, EventArgs e)
        {
            msRoute = GetRouteFromLocation(this.Loc1, this.Loc2, false, true);
        }
    }
}
