/*
 * Reorganizes OTDR trace files and OPM job files by working out the location data (job, route
 * ends, cable ID, fiber, wavelength) for each file from its folder path, falling back on the
 * values stored inside the file, and turning that data into a target path with
 * LocationData.GetFileName. Every bulk operation works in three steps: it plans all targets and
 * stops on duplicate targets, then refuses to go on if any target file or folder is already there,
 * and only then opens each source, rewrites its stored job, end sites and cable ID to match the
 * new path, creates the folder and saves. Move and rename then delete the sources and, for rename,
 * any folders left empty. LoadFile and IsStructuredData read the stored values back and compare
 * them with the path.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.CF.IO.Logic
{    
    /// <summary>
    /// Provides methods for implemetation of the Save Up Data Structure.
    /// </summary>
    public abstract class SUDS
    {
        /// <summary>
        /// Starts from the data parsed out of the path and fills an empty job, route or cable ID
        /// with fixed placeholder values. For trace and OPM files it then opens the file and lets
        /// the stored values win, using the path data only where the file is blank or, for traces,
        /// holds "--". The opened objects are only read from; nothing in this method saves them.
        /// Folder-level and other non-file types return just the path data and placeholders.
        /// </summary>
        static LocationData GetLocationDataFromFileData(string sFilename)
        {
            LocationData ld = new LocationData(sFilename);
            if (ld.Job.Length == 0) ld.Job = "Job1";
            if (ld.Route.Length == 0) ld.Route = "Loc1_Loc2";
            if (ld.CableID.Length == 0) ld.CableID = "A1";

            switch (ld.Type)
            {
                case ResultsItemType.Trace:
                case ResultsItemType.TraceAZ:
                case ResultsItemType.TraceZA:
                case ResultsItemType.TraceBackup:
                case ResultsItemType.TraceM:
                case ResultsItemType.TraceAZM:
                case ResultsItemType.TraceZAM:
                    CTrace ct = General.OpenTraceFile(sFilename, true);
                    if (ct.JobSite.Length == 0) ct.JobSite = ld.Job;
                    if (ct.EndOneSite.Length == 0 || ct.EndOneSite == "--") ct.EndOneSite = ld.Loc1;
                    if (ct.EndTwoSite.Length == 0 || ct.EndTwoSite == "--") ct.EndTwoSite = ld.Loc2;
                    if (ct.CableID.Length == 0 || ct.CableID == "--") ct.CableID = ld.CableID;
                    // Fiber number, port and wavelength always come from the trace, because the
                    // path may not hold them.
                    ld.FiberNumber = (int)ct.FiberNumber;
                    ld.TestPort = ct.TestPort;
                    ld.Wavelength = ct.Wavelength;
                    // The prefix is the first two characters of the wavelength's text, so a
                    // wavelength of 1310 gives "13" and 1550 gives "15". PasteFiles later converts
                    // the prefix back to an int for the file name.
                    if (ld.WavelengthPrefix.Length == 0) ld.WavelengthPrefix = ct.Wavelength.ToString().Substring(0, 2);
                    ld.Job = ct.JobSite;
                    ld.Loc1 = ct.EndOneSite;
                    ld.Loc2 = ct.EndTwoSite;
                    ld.CableID = ct.CableID;
                    break;
                case ResultsItemType.AT:
                case ResultsItemType.OPM:
                    JobClass jc = General.OpenATDFile(sFilename, true);
                    if (jc.Name.Length == 0) jc.Name = ld.Job;
                    // When the job has no active route or cable, the first route and that route's
                    // first cable are taken, so the reads below have something to work with when
                    // the file holds any routes.
                    if (jc.ActiveRoute == null && jc.Routes.Count > 0) jc.ActiveRoute = jc.Routes[0];
                    if (jc.ActiveCable == null && jc.ActiveRoute != null && jc.ActiveRoute.Cables.Count > 0) jc.ActiveCable = jc.ActiveRoute.Cables[0];

                    // The route or cable is switched to writable before each field is set. Every
                    // place in this class that writes these fields uses the same order.
                    if (jc.ActiveRoute != null && jc.ActiveRoute.End1.Length == 0) { jc.ActiveRoute.IsReadOnly = false; jc.ActiveRoute.End1 = ld.Loc1; }
                    if (jc.ActiveRoute != null && jc.ActiveRoute.End2.Length == 0) { jc.ActiveRoute.IsReadOnly = false; jc.ActiveRoute.End2 = ld.Loc2; }
                    if (jc.ActiveCable != null && jc.ActiveCable.CableID.Length == 0) { jc.ActiveCable.IsReadOnly = false; jc.ActiveCable.CableID = ld.CableID; }
                    ld.Job = jc.Name;
                    if (jc.ActiveRoute != null) {ld.Loc1 = jc.ActiveRoute.End1; ld.Loc2 = jc.ActiveRoute.End2;}
                    if (jc.ActiveCable != null) ld.CableID = jc.ActiveCable.CableID;
                    break;
                // Non-file entries need nothing from file contents and keep the path-derived
                // values.
                case ResultsItemType.Folder: break;
                case ResultsItemType.Job: break;
                case ResultsItemType.Route: break;
                case ResultsItemType.Cable: break;
                case ResultsItemType.Drive: break;
            }
            return ld;
        }

        /// <summary>
        /// Copy or Move trace data to a different location.
        /// </summary>
        /// <param name="allFiles">List of file names</param>
        /// <param name="sNewLocation">Destination location</param>
        /// <param name="Cut">TRUE = Move, FALSE = Copy</param>
        /// <param name="bMergePaths">May files be written into paths that already exist?</param>
        /// <returns>SUDSResult</returns>
        public static SUDSResult PasteFiles(List<FileItem> allFiles, string sNewLocation, ResultsItemType BaseType, bool Cut, bool bMergePaths)
        {
            // aNewFiles holds every target planned so far. A second source mapping to the same
            // target is a collision.
            List<PasteItem> aPaste = new List<PasteItem>();
            List<string> aNewFiles = new List<string>();
            List<string> aDupFiles = new List<string>();
            for (int index = 0; index < allFiles.Count; index++) aPaste.Add(new PasteItem(allFiles[index]));
            // Collects the fiber numbers of everything in this paste batch. OPM copies are later
            // cut down to these fibers.
            List<int> aRouteFibers = new List<int>();
            LocationData ldDest = new LocationData(sNewLocation);
            // A destination must sit at a shallower level than BaseType in the enum order, so a
            // deeper item cannot be pasted into it. Plain folders are always accepted.
            if (ldDest.Type >= BaseType && ldDest.Type != ResultsItemType.Folder) return SUDSResult.IncompatibleDestinationType;
            for (int index = 0; index < aPaste.Count; index++)
            {
                string sFileName = aPaste[index].From.FileName;
                LocationData ld = new LocationData(sFileName);
                // Files inside a folder whose name starts with "backup" (any case) get no target
                // planned in this loop.
                if (!Path.GetFileName(Path.GetDirectoryName(sFileName)).ToLower().StartsWith("backup"))
                {
                    // The file is only opened when the path lacks a job, route or cable, which
                    // saves a read for files that are already structured.
                    if (ld.CableID.Length == 0 || ld.Route.Length == 0 || ld.Job.Length == 0) ld = GetLocationDataFromFileData(sFileName);
                    // Underscores and hyphens in the cable ID and end names become spaces. Rename
                    // splits a route value on '_', so an underscore inside an end name would split
                    // it in the wrong place. For example, "Hut_3" becomes "Hut 3".
                    ld.CableID = ld.CableID.Replace("_", " ");
                    ld.CableID = ld.CableID.Replace("-", " ");
                    ld.Loc1 = ld.Loc1.Replace("_", " ");
                    ld.Loc1 = ld.Loc1.Replace("-", " ");
                    ld.Loc2 = ld.Loc2.Replace("_", " ");
                    ld.Loc2 = ld.Loc2.Replace("-", " ");
                    // Each deeper level is assumed to have a larger enum value, so the destination
                    // overrides every level down to its own. For example, a Route destination
                    // replaces route, job, folder and drive, but each file keeps its own cable ID.
                    if (ldDest.Type >= ResultsItemType.Cable) ld.CableID = ldDest.CableID;
                    if (ldDest.Type >= ResultsItemType.Route) ld.Route = ldDest.Route;
                    if (ldDest.Type >= ResultsItemType.Job) ld.Job = ldDest.Job;
                    if (ldDest.Type >= ResultsItemType.Folder) ld.Folder = ldDest.Folder;
                    if (ldDest.Type >= ResultsItemType.Drive) ld.Drive = ldDest.Drive;
                    string sNew = string.Empty;
                    // The fiber and wavelength parts are only put into the name when both the
                    // prefix and the fiber type are known. Type "S" selects single mode and
                    // anything else multimode, and the prefix "13" becomes 13. Otherwise a name
                    // without fiber details is built.
                    if (ld.WavelengthPrefix.Length > 0 && ld.FiberType.Length > 0)
                        sNew = ld.GetFileName((uint)ld.FiberNumber, (ld.FiberType == "S") ? FiberTypes.Singlemode : FiberTypes.Multimode, Convert.ToInt32(ld.WavelengthPrefix));
                    else
                        sNew = ld.GetFileName(0, FiberTypes.None, 0);
                    aPaste[index].To = sNew;
                    // Colliding OPM files are only recorded in aDupFiles and planning goes on. A
                    // colliding trace stops the whole paste before anything is written.
                    if (aNewFiles.Contains(sNew))
                    {
                        if (aPaste[index].From.IsOPM)
                        {
                            string sDup = sNew + "_" + aPaste[index].From.FileName;
                            if(!aDupFiles.Contains(sDup)) aDupFiles.Add(sDup);
                        }
                        else
                        {
                            return SUDSResult.DuplicateReorgFile;
                        }
                    }
                    else
                    {
                        aNewFiles.Add(sNew);
                    }
                    // A positive fiber number not yet in the list is added. When a measured OPM
                    // file does not add one that way, all of its active fibers are added instead,
                    // so they survive the filter applied when it is saved.
                    if (ld.FiberNumber > 0 && !aRouteFibers.Contains(ld.FiberNumber)) 
                        aRouteFibers.Add(ld.FiberNumber);
                    else if (ld.Type == ResultsItemType.OPM)
                    {
                        JobClass jc = General.OpenATDFile(sFileName, true);
                        for(int iFiber = 0;iFiber < jc.ActiveFibers.Count;iFiber++)
                            if (!aRouteFibers.Contains(jc.ActiveFibers[iFiber].FiberNumber)) aRouteFibers.Add(jc.ActiveFibers[iFiber].FiberNumber);
                    }
                }
            }
            // All targets are checked before any write, so an existing file is never overwritten.
            // Unless merging is allowed, an existing target folder also stops the paste.
            for (int index = 0; index < aPaste.Count; index++) if (File.Exists(aPaste[index].To)) return SUDSResult.FileExists;
            if (!bMergePaths) for (int index = 0; index < aPaste.Count; index++) if (Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) return SUDSResult.PathExists;
            // Writes happen in list order. An exception stops the loop, leaves any files already
            // written in place, logs the error and returns CopyError with no source deleted.
            try
            {
                for (int index = 0; index < aPaste.Count; index++)
                {
                    // Parsing the target path back gives the final values, and these are written
                    // into the file so that its contents match its new folder.
                    LocationData ldNew = new LocationData(aPaste[index].To);
                    if (aPaste[index].From.IsTrace)
                    {
                        CTrace traceData = General.OpenTraceFile(aPaste[index].From.FileName, true);
                        traceData.JobSite = ldNew.Job;
                        traceData.EndOneSite = ldNew.Loc1;
                        traceData.EndTwoSite = ldNew.Loc2;
                        traceData.CableID = ldNew.CableID;
                        traceData.Filename = aPaste[index].To;
                        if (!Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) Directory.CreateDirectory(Path.GetDirectoryName(aPaste[index].To));
                        General.SaveTraceFile(traceData, aPaste[index].To, true);
                    }
                    else if (aPaste[index].From.IsOPM)
                    {
                        // OPM files use the job's active route and cable directly for the new end
                        // names and cable ID.
                        JobClass atdData = General.OpenATDFile(aPaste[index].From.FileName, true);
                        atdData.Name = ldNew.Job;
                        atdData.ActiveRoute.IsReadOnly = false;
                        atdData.ActiveRoute.End1 = ldNew.Loc1;
                        atdData.ActiveRoute.End2 = ldNew.Loc2;
                        atdData.ActiveCable.IsReadOnly = false;
                        atdData.ActiveCable.CableID = ldNew.CableID;
                        atdData.Filename = aPaste[index].To;
                        if (!Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) Directory.CreateDirectory(Path.GetDirectoryName(aPaste[index].To));
                        // Fibers are gathered first and removed afterwards so the list is not
                        // changed while it is being walked. For example, if the batch fibers are 1
                        // and 2, an active fiber 3 is dropped from the saved copy.
                        List<Fiber> aRemoveFibers = new List<Fiber>();
                        for (int iFiber = 0; iFiber < atdData.ActiveFibers.Count; iFiber++)
                            if (!aRouteFibers.Contains(atdData.ActiveFibers[iFiber].FiberNumber))
                                aRemoveFibers.Add(atdData.ActiveFibers[iFiber]);
                        for (int iRemove = 0; iRemove < aRemoveFibers.Count; iRemove++)
                            atdData.ActiveFibers.Remove(aRemoveFibers[iRemove]);
                        General.SaveATDFile(atdData, aPaste[index].To, true);
                    }
                }
            }
            catch (Exception Err)
            {
                ExceptionLogger.AddToDefLog(Err);
                return SUDSResult.CopyError;
            }
            // Sources are deleted only after every copy has been written. A delete failure leaves
            // the copies and any undeleted sources in place and returns DeleteError.
            if (Cut)
            {
                try
                {
                    for (int index = 0; index < aPaste.Count; index++)
                    {
                        File.Delete(aPaste[index].From.FileName);
                    }
                }
                catch (Exception Err)
                {
                    ExceptionLogger.AddToDefLog(Err);
                    return SUDSResult.DeleteError;
                }
            }
            return SUDSResult.OK;
        }

        /// <summary>
        /// Creates a structured path for trace and OPM files.
        /// </summary>
        /// <param name="allFiles">List of file names</param>
        /// <param name="ldDefault">Default File location data</param>
        /// <param name="bMergePaths">May files be written into paths that already exist?</param>
        /// <returns>SUDSResult</returns>
        public static SUDSResult RestructureData(List<FileItem> allFiles, LocationData ldDefault, bool bMergePaths)
        {
            // Works like PasteFiles, but each target is built from the file's own data under the
            // default drive and folder. The sources are left in place.
            List<PasteItem> aPaste = new List<PasteItem>();
            for (int index = 0; index < allFiles.Count; index++) aPaste.Add(new PasteItem(allFiles[index]));
            List<string> aNewFiles = new List<string>();
            for (int index = 0; index < aPaste.Count; index++)
            {
                string sFileName = aPaste[index].From.FileName;
                LocationData ld = new LocationData(sFileName);
                // Path values take priority, and the defaults only fill blanks. The file contents
                // can still override both in the switch below.
                if (ld.Job.Length == 0) ld.Job = ldDefault.Job;
                if (ld.Loc1.Length == 0) ld.Loc1 = ldDefault.Loc1;
                if (ld.Loc2.Length == 0) ld.Loc2 = ldDefault.Loc2;
                if (ld.CableID.Length == 0) ld.CableID = ldDefault.CableID;
                // Drive and folder are always taken from the default, so every restructured file
                // ends up under one root.
                ld.Drive = ldDefault.Drive;
                ld.Folder = ldDefault.Folder;
                switch (ld.Type)
                {
                    // Drive, folder, job, route, cable and other non-file entries are skipped and
                    // get no target planned.
                    case ResultsItemType.Folder: continue;
                    case ResultsItemType.Job: continue;
                    case ResultsItemType.Route: continue;
                    case ResultsItemType.Cable: continue;
                    case ResultsItemType.Drive: continue;
                    case ResultsItemType.Trace:
                    case ResultsItemType.TraceAZ:
                    case ResultsItemType.TraceZA:
                    case ResultsItemType.TraceBackup:
                    case ResultsItemType.TraceM:
                    case ResultsItemType.TraceAZM:
                    case ResultsItemType.TraceZAM:
                        // Stored trace values win. Blank or "--" fields are filled from the path
                        // or default values, and the result then drives the target path.
                        CTrace ct = General.OpenTraceFile(aPaste[index].From.FileName, true);
                        if (ct.JobSite.Length == 0) ct.JobSite = ld.Job;
                        if (ct.EndOneSite.Length == 0 || ct.EndOneSite == "--") ct.EndOneSite = ld.Loc1;
                        if (ct.EndTwoSite.Length == 0 || ct.EndTwoSite == "--") ct.EndTwoSite = ld.Loc2;
                        if (ct.CableID.Length == 0 || ct.CableID == "--") ct.CableID = ld.CableID;
                        ld.Job = ct.JobSite;
                        ld.Loc1 = ct.EndOneSite;
                        ld.Loc2 = ct.EndTwoSite;
                        ld.CableID = ct.CableID;
                        // Trace names include fiber number, fiber type and wavelength, so
                        // different fibers and wavelengths of one cable get different targets.
                        aPaste[index].To = ld.GetFileName(ct.FiberNumber, ct.FiberType, ct.Wavelength);
                        // Two sources that map to the same target stop the whole run before any
                        // file is written.
                        if (aNewFiles.Contains(aPaste[index].To)) return SUDSResult.DuplicateReorgFile;
                        aNewFiles.Add(aPaste[index].To);
                        break;
                    case ResultsItemType.AT:
                    case ResultsItemType.OPM:
                        JobClass jc = General.OpenATDFile(aPaste[index].From.FileName, true);
                        if (jc.Name.Length == 0) jc.Name = ld.Job;
                        // Unlike GetLocationDataFromFileData, this branch expects the job to
                        // already have an active route and cable.
                        if (jc.ActiveRoute.End1.Length == 0) { jc.ActiveRoute.IsReadOnly = false; jc.ActiveRoute.End1 = ld.Loc1; }
                        if (jc.ActiveRoute.End2.Length == 0) { jc.ActiveRoute.IsReadOnly = false; jc.ActiveRoute.End2 = ld.Loc2; }
                        if (jc.ActiveCable.CableID.Length == 0) { jc.ActiveCable.IsReadOnly = false; jc.ActiveCable.CableID = ld.CableID; }
                        ld.Job = jc.Name;
                        ld.Loc1 = jc.ActiveRoute.End1;
                        ld.Loc2 = jc.ActiveRoute.End2;
                        ld.CableID = jc.ActiveCable.CableID;
                        // OPM targets have no fiber or wavelength part, so two OPM files for the
                        // same job, route and cable collide.
                        aPaste[index].To = ld.GetFileName(0, FiberTypes.None, 0);
                        if (aNewFiles.Contains(aPaste[index].To)) return SUDSResult.DuplicateReorgFile;
                        aNewFiles.Add(aPaste[index].To);
                        break;
                }
            }
            // Existing target files always stop the run. Existing target folders stop it only when
            // merging is not allowed.
            for (int index = 0; index < aPaste.Count; index++)
            {
                if (File.Exists(aPaste[index].To)) return SUDSResult.FileExists;
                if (!bMergePaths && Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) return SUDSResult.PathExists;
            }
            // Same write step as PasteFiles, but without the OPM fiber filter and without deleting
            // any source.
            try
            {
                for (int index = 0; index < aPaste.Count; index++)
                {
                    LocationData ldNew = new LocationData(aPaste[index].To);
                    if (aPaste[index].From.IsTrace)
                    {
                        CTrace traceData = General.OpenTraceFile(aPaste[index].From.FileName, true);
                        traceData.JobSite = ldNew.Job;
                        traceData.EndOneSite = ldNew.Loc1;
                        traceData.EndTwoSite = ldNew.Loc2;
                        traceData.CableID = ldNew.CableID;
                        traceData.Filename = aPaste[index].To;
                        if (!Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) Directory.CreateDirectory(Path.GetDirectoryName(aPaste[index].To));
                        General.SaveTraceFile(traceData, aPaste[index].To, true);
                    }
                    else if (aPaste[index].From.IsOPM)
                    {
                        JobClass atdData = General.OpenATDFile(aPaste[index].From.FileName, true);
                        atdData.Name = ldNew.Job;
                        atdData.ActiveRoute.IsReadOnly = false;
                        atdData.ActiveRoute.End1 = ldNew.Loc1;
                        atdData.ActiveRoute.End2 = ldNew.Loc2;
                        atdData.ActiveCable.IsReadOnly = false;
                        atdData.ActiveCable.CableID = ldNew.CableID;
                        atdData.Filename = aPaste[index].To;
                        if (!Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) Directory.CreateDirectory(Path.GetDirectoryName(aPaste[index].To));
                        General.SaveATDFile(atdData, aPaste[index].To, true);
                    }
                }
            }
            catch (Exception Err)
            {
                ExceptionLogger.AddToDefLog(Err);
                return SUDSResult.CopyError;
            }
            return SUDSResult.OK;
        }

        /// <summary>
        /// Rename one portion of a filename without affecting the other locations.
        /// </summary>
        /// <param name="resultsItemType">Portion of the filename to rename</param>
        /// <param name="NewValue">New name for a single portion of the filename</param>
        /// <param name="allFiles">List of file names</param>
        /// <param name="bMergePaths">May files be written into paths that already exist?</param>
        /// <returns>SUDSResult</returns>
        public static SUDSResult Rename(ResultsItemType resultsItemType, string NewValue, List<FileItem> allFiles, bool bMergePaths)
        {
            List<PasteItem> aPaste = new List<PasteItem>();
            // ItemsToMove keeps the original sources for the cleanup step after writing.
            List<FileItem> ItemsToMove = new List<FileItem>();
            for (int index = 0; index < allFiles.Count; index++)
            {
                aPaste.Add(new PasteItem(allFiles[index]));
                ItemsToMove.Add(allFiles[index]);
            }
            for (int index = 0; index < aPaste.Count; index++)
            {
                string sFileName = aPaste[index].From.FileName;
                LocationData ld = new LocationData(sFileName);
                // Only Job, Route and Cable change a value. A Route value must be "End1_End2":
                // "North_South" sets Loc1 to North and Loc2 to South, a third part is ignored, and
                // a value with no underscore changes nothing.
                switch (resultsItemType)
                {
                    case ResultsItemType.Job:
                        ld.Job = NewValue;
                        break;
                    case ResultsItemType.Route:
                        string[] sLocs = NewValue.Split('_');
                        if (sLocs.Length > 1) { ld.Loc1 = sLocs[0]; ld.Loc2 = sLocs[1]; }
                        break;
                    case ResultsItemType.Cable:
                        ld.CableID = NewValue;
                        break;
                    case ResultsItemType.Folder:
                        break;
                    case ResultsItemType.Drive:
                        break;
                    case ResultsItemType.Trace:
                        break;
                    case ResultsItemType.TraceAZ:
                        break;
                    case ResultsItemType.TraceZA:
                        break;
                    case ResultsItemType.TraceBackup:
                        break;
                    case ResultsItemType.TraceM:
                        break;
                    case ResultsItemType.AT:
                        break;
                    case ResultsItemType.TraceAZM:
                        break;
                    case ResultsItemType.TraceZAM:
                        break;
                    case ResultsItemType.OPM:
                        break;
                }
                // For a Folder rename no target is computed in this loop.
                if (resultsItemType != ResultsItemType.Folder)
                {
                    // The target is built without fiber or wavelength parts and keeps every
                    // location level except the renamed one.
                    string sNew = ld.GetFileName(0, FiberTypes.None, 0);
                    aPaste[index].To = sNew;
                }
            }
            for (int index = 0; index < aPaste.Count; index++)
            {
                // For a Folder rename, an existing target directory stops the run. For other
                // renames, an existing target folder stops it only when merging is not allowed. An
                // existing target file always stops it.
                if (File.Exists(aPaste[index].To))
                    return SUDSResult.FileExists;
                else if (resultsItemType == ResultsItemType.Folder)
                {
                    if (Directory.Exists(aPaste[index].To)) 
                        return SUDSResult.PathExists;
                }
                else if (!bMergePaths)
                {
                    if(Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) 
                        return SUDSResult.PathExists;
                }
            }
            try
            {
                for (int index = 0; index < aPaste.Count; index++)
                {
                    LocationData ldNew = new LocationData(aPaste[index].To);
                    // Traces get all four location fields rewritten from the new path.
                    if (aPaste[index].From.IsTrace)
                    {
                        CTrace traceData = General.OpenTraceFile(aPaste[index].From.FileName, true);
                        traceData.JobSite = ldNew.Job;
                        traceData.EndOneSite = ldNew.Loc1;
                        traceData.EndTwoSite = ldNew.Loc2;
                        traceData.CableID = ldNew.CableID;
                        traceData.Filename = aPaste[index].To;
                        if (!Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) Directory.CreateDirectory(Path.GetDirectoryName(aPaste[index].To));
                        General.SaveTraceFile(traceData, aPaste[index].To, true);
                    }
                    else if (aPaste[index].From.IsOPM)
                    {
                        // OPM files only have the renamed part written into their stored data. The
                        // other stored values stay as they were.
                        JobClass atdData = General.OpenATDFile(aPaste[index].From.FileName, true);
                        switch (resultsItemType)
                        {
                            case ResultsItemType.Job:
                                atdData.Name = ldNew.Job;
                                break;
                            case ResultsItemType.Route:
                                atdData.ActiveRoute.IsReadOnly = false;
                                atdData.ActiveRoute.End1 = ldNew.Loc1;
                                atdData.ActiveRoute.End2 = ldNew.Loc2;
                                break;
                            case ResultsItemType.Cable:
                                atdData.ActiveCable.IsReadOnly = false;
                                atdData.ActiveCable.CableID = ldNew.CableID;
                                break;
                            case ResultsItemType.Folder:
                                break;
                            case ResultsItemType.Drive:
                                break;
                            case ResultsItemType.Trace:
                                break;
                            case ResultsItemType.TraceAZ:
                                break;
                            case ResultsItemType.TraceZA:
                                break;
                            case ResultsItemType.TraceBackup:
                                break;
                            case ResultsItemType.TraceM:
                                break;
                            case ResultsItemType.AT:
                                break;
                            case ResultsItemType.TraceAZM:
                                break;
                            case ResultsItemType.TraceZAM:
                                break;
                            case ResultsItemType.OPM:
                                break;
                        }
                        atdData.Filename = aPaste[index].To;
                        if (!Directory.Exists(Path.GetDirectoryName(aPaste[index].To))) Directory.CreateDirectory(Path.GetDirectoryName(aPaste[index].To));
                        General.SaveATDFile(atdData, aPaste[index].To, true);
                        // The OPM source is deleted as soon as its renamed copy is saved, unless
                        // source and target are the same path. Trace sources are deleted in the
                        // cleanup loop below.
                        if (aPaste[index].From.FileName != aPaste[index].To) File.Delete(aPaste[index].From.FileName);
                    }
                    else if (resultsItemType == ResultsItemType.Folder)
                    {
                        if (allFiles.Count > index)
                        {
                            Directory.Move(aPaste[index].From.FileName, aPaste[index].To);
                            index++;
                        }
                    }
                }
            }
            catch (Exception Err)
            {
                ExceptionLogger.AddToDefLog(Err);
                return  SUDSResult.CopyError;
            }
            try
            {
                // Cleanup deletes each source file that still exists. It then removes the source
                // folder if it is now empty and walks upward, removing empty parents until it
                // reaches one that is not empty.
                for (int index = 0; index < ItemsToMove.Count; index++)
                {
                    if (ItemsToMove[index].IsTrace)
                    {
                        if (File.Exists(ItemsToMove[index].FileName)) File.Delete(ItemsToMove[index].FileName);
                    }
                    else if (ItemsToMove[index].IsOPM)
                    {
                        if (File.Exists(ItemsToMove[index].FileName)) File.Delete(ItemsToMove[index].FileName);
                    }
                    string subdir = Path.GetDirectoryName(ItemsToMove[index].FileName);
                    if (Directory.GetFiles(subdir).Length == 0 && Directory.GetDirectories(subdir).Length == 0) // Directory Empty Condition
                    {
                        Directory.Delete(subdir);
                        // The length limit stops the walk before a drive root. For example, "C:\"
                        // is three characters, so for C:\Data\Job1\A_B the walk can remove A_B,
                        // Job1 and Data but never C:\.
                        for (string parent = Path.GetDirectoryName(subdir); parent.Length > 3; parent = Path.GetDirectoryName(parent))
                        {
                            if (Directory.GetFiles(parent).Length == 0 && Directory.GetDirectories(parent).Length == 0) Directory.Delete(parent); else break;
                        }
                    }
                }
            }
            catch (Exception Err)
            {
                ExceptionLogger.AddToDefLog(Err);
                return SUDSResult.DeleteError;
            }
            return SUDSResult.OK;
        }

        /// <summary>
        /// Load trace file and populate a LocationData object.
        /// </summary>
        /// <param name="sFileName">Name and full path of file.</param>
        /// <returns></returns>
        public static LocationData LoadFile(string sFileName)
        {
            // Starts with the path-derived values and replaces each one only with a non-blank
            // trimmed value stored in the file. A fiber number is only taken when it is positive.
            LocationData ldFile = new LocationData(sFileName);
            try
            {
                if (ldFile.IsTrace)
                {
                    CTrace ctTrace = General.OpenTraceFile(sFileName, true);
                    if (ctTrace.JobSite.Trim().Length > 0) ldFile.Job = ctTrace.JobSite.Trim();
                    if (ctTrace.EndOneSite.Trim().Length > 0) ldFile.Loc1 = ctTrace.EndOneSite.Trim();
                    if (ctTrace.EndTwoSite.Trim().Length > 0) ldFile.Loc2 = ctTrace.EndTwoSite.Trim();
                    if (ctTrace.CableID.Trim().Length > 0) ldFile.CableID = ctTrace.CableID.Trim();
                    if (ctTrace.FiberNumber > 0) ldFile.FiberNumber = (int)ctTrace.FiberNumber;
                    ldFile.TestPort = ctTrace.TestPort;
                    ldFile.Wavelength = ctTrace.Wavelength;
                    // When both end names are equal, the direction is Forward. Otherwise it is
                    // Reverse only when the OTDR location equals end two. For example, ends "A"
                    // and "B" with the OTDR at "B" give Reverse.
                    if (ctTrace.EndOneSite == ctTrace.EndTwoSite)
                        ldFile.Direction = TestDirections.AToZ;
                    else
                        ldFile.Direction = (ctTrace.OTDRLocation == ctTrace.EndTwoSite) ? TestDirections.ZToA : TestDirections.AToZ;
                }
                else if (ldFile.IsOPM)
                {
                    JobClass atdData = General.OpenATDFile(sFileName, true);
                    if (atdData.Name.Trim().Length > 0) ldFile.Job = atdData.Name.Trim();
                    if (atdData.ActiveRoute.End1.Trim().Length > 0) ldFile.Loc1 = atdData.ActiveRoute.End1.Trim();
                    if (atdData.ActiveRoute.End2.Trim().Length > 0) ldFile.Loc2 = atdData.ActiveRoute.End2.Trim();
                    if (atdData.ActiveCable.CableID.Trim().Length > 0) ldFile.CableID = atdData.ActiveCable.CableID.Trim();
                }
            }
            catch (Exception Err)
            {
                // Any failure to read the file is logged, and the path-derived data is returned
                // unchanged.
                ExceptionLogger.AddToDefLog(Err);
            }
            return ldFile;
        }

        /// <summary>
        /// Restructures and saves the Save As target location
        /// and supporting trace files using a file location data object.
        /// </summary>
        /// <param name="sFileName">Name and full path of file to restructure and save as.</param>
        /// <param name="ldDest">File location data</param>
        /// <returns></returns>
        public static SUDSResult SaveAs(string sFileName, LocationData ldDest, bool bBackup)
        {
            try
            {
                // Only trace destinations are handled. Any other destination returns
                // IncompatibleDestinationType without touching files.
                if (ldDest.IsTrace)
                {
                    List<string> aFiles = new List<string>();
                    // The match key is the full path up to one character past the last underscore,
                    // in lower case. For "D:\J\F012_S1310.sor" the key is "d:\j\f012_s", so
                    // "F012_S1550.sor" in the same folder also matches and is saved along with it.
                    int index = sFileName.LastIndexOf("_");
                    string sMatch = sFileName.Substring(0, index + 2).ToLower();
                    string[] sFiles = Directory.GetFiles(Path.GetDirectoryName(sFileName), "*.sor");
                    foreach (string sFile in sFiles)
                    {
                        index = sFile.LastIndexOf("_");
                        if (index > 0)
                            if (sFile.Substring(0, index + 2).ToLower() == sMatch)
                                aFiles.Add(sFile);
                    }
                    foreach (string sSource in aFiles)
                    {
                        CTrace ctTrace = General.OpenTraceFile(sSource, true);
                        // Each sibling's new location starts from the file name stored in the
                        // trace. Its job, ends, cable, folder, drive and direction come from the
                        // destination, and its fiber and wavelength come from the trace.
                        LocationData ldNew = new LocationData(ctTrace.Filename);
                        ctTrace.JobSite = ldNew.Job = ldDest.Job;
                        ctTrace.EndOneSite = ldNew.Loc1 = ldDest.Loc1;
                        ctTrace.EndTwoSite = ldNew.Loc2 = ldDest.Loc2;
                        ctTrace.CableID = ldNew.CableID = ldDest.CableID;
                        ldNew.Folder = ldDest.Folder;
                        ldNew.Drive = ldDest.Drive;
                        ldNew.Direction = ldDest.Direction;
                        ldNew.FiberNumber = (int)ctTrace.FiberNumber;
                        ldNew.TestPort = ctTrace.FiberType;
                        ldNew.Wavelength = ctTrace.Wavelength;
                        string sTarget = ldNew.GetFileName();
                        string sNewPath = Path.GetDirectoryName(sTarget);
                        if (!Directory.Exists(sNewPath)) Directory.CreateDirectory(sNewPath);
                        // An existing target stops the loop and returns FileExists. Siblings
                        // handled before that point have already been saved and possibly renamed
                        // to backups.
                        if(File.Exists(sTarget)) 
                            return SUDSResult.FileExists;
                        General.SaveTraceFile(ctTrace, sTarget, false);
                        // With backups on, each source is renamed by appending "bak" unless its
                        // name already ends that way, so it stops matching "*.sor" searches.
                        if(bBackup && !sSource.EndsWith("bak")) File.Move(sSource, sSource + "bak");
                    }
                    return SUDSResult.OK;
                }
                return SUDSResult.IncompatibleDestinationType;
            }
            catch (UnauthorizedAccessException)
            {
                return SUDSResult.UnauthorizedAccess;
            }
            catch { return SUDSResult.CopyError; }
        }

        /// <summary>
        /// Returns true only for a trace file whose path-derived end names and cable ID match the
        /// stored values exactly, with case counting. The job is not compared, and non-trace files
        /// always give false.
        /// </summary>
        public static bool IsStructuredData(string sFileName)
        {
            LocationData ldFile = new LocationData(sFileName);
            bool bOK = false;
            if (ldFile.IsTrace)
            {
                CTrace ctTrace = General.OpenTraceFile(sFileName, true);
                bOK = ldFile.Loc1 == ctTrace.EndOneSite;
                bOK = bOK && ldFile.Loc2 == ctTrace.EndTwoSite;
                bOK = bOK && ldFile.CableID == ctTrace.CableID;
            }
            return bOK;
        }
    }
}
