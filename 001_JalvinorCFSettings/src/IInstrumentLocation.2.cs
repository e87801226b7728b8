/*
 * Contract for a results location made of direction, drive, folder, job, cable, both end
 * locations, route and fiber number, all read-write. FilenameBase is read-only, and GetPath
 * returns a path string.
 */
using System;

namespace Jalvinor.CF.Settings
   {
   public interface IInstrumentLocation
	   {
      DirectionSetting Direction {get; set;}
      string Drive {get; set;}
      string Folder {get; set;}
      string Job {get; set;}
      string CableID {get; set;}
      string Loc1 {get; set;}
      string Loc2 {get; set;}
      string Route {get; set;}
      Int32 FiberNumber {get; set;}
      string FilenameBase {get;}
      string ResultsFolder {get; set;}
		string GetPath ();
	   }
   }
