/*
 * Settings counterpart of an instrument location: most parts are exposed as setting objects rather
 * than plain values. Direction and filename construction use indexed settings keyed by Int32, and
 * fiber number uses a value setting. Drive and ResultsFolder stay writable strings, while Route
 * and FilenameBase are read-only strings.
 */
using System;

namespace Jalvinor.CF.Settings
   {
	public interface IInstrumentLocationSettings
	   {
      IndexedSettingBase <StringEnum, DirectionSetting, Int32> DirectionSettings {get;}
		string Drive {get; set;}
      SettingDrive DriveSetting {get;}
      SettingFolder FolderSetting {get;}
      SettingJob JobSetting {get;}
      SettingCableID CableIDSetting {get;}
      SettingLocationEndOne LocationEndOneSetting {get;}
      SettingLocationEndTwo LocationEndTwoSetting {get;}
      string Route {get;}
      SettingValuesBase <Int32, Int32, GenericInt> FiberNumberSetting {get;}
      IndexedSettingBase <StringEnum, FilenameConstructs, Int32> FilenameConstructSetting {get;}
      string FilenameBase {get;}
      string ResultsFolder {get; set;}

		}
	}
