/*
 * Contract for the editable settings from which a test location, a results folder and a filename
 * base are built: direction, drive, folder, job, cable ID, both location ends, route, fiber
 * numbers and the filename construct. Most members expose setting objects rather than plain
 * values; Drive and ResultsFolder are read-write strings.
 */
using System;
namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// Supplies a minimal set of location information that is sufficient to
    /// create a location path or a results folder name.
    /// </summary>
    public interface IInstrumentLocationSettings
    {
        /// <summary>
        /// This property is fundamental to creating a location,
        /// without it we know <b>NOTHING</b> about how to proceed.
        /// </summary>
        IndexedSettingBase<StringEnum, TestDirections, Int32>
            DirectionSettings { get; }

        /// <summary>
        /// Pass through property to retrieve the current drive setting
        /// as the drive is used to create the path for both saving and
        /// loading results.
        /// </summary>
        string Drive { get; set; }

        /// <summary>
        /// Retrieves the drive portion of the current location.
        /// </summary>
        SettingDrive DriveSetting { get; }

        /// <summary>
        /// The folder is the actual item that is at one look in the location
        /// path, they may not be bundles within it or it is just the current
        /// base folder for the results (when searching for bundle folders).
        /// </summary>
        SettingFolder FolderSetting { get; }

        /// <summary>
        /// The job is a subfolder within the normal folder structure for Results
        /// </summary>
        SettingJob JobSetting { get; }

        /// <summary>
        /// The CableID is the user manageable unique identifier for the cable being tested.
        /// It is the base for the filename with a numeric suffix in the 
        /// common case that the same cable is tested multiple times.
        /// </summary>
        SettingCableID CableIDSetting { get; }

        /// <summary>
        /// In SettingLocationEndOne's default static mode, both ends draw their names from the same
        /// shared list.
        /// </summary>
        SettingLocationEndOne LocationEndOneSetting { get; }
        SettingLocationEndTwo LocationEndTwoSetting { get; }

        /// <summary>
        /// Read-only here, while IInstrumentLocation makes Route settable.
        /// </summary>
        string Route { get; }

        /// <summary>
        /// Both fiber number settings share one generic type, so either can be used where the other
        /// is expected.
        /// </summary>
        SettingValuesBase<int, int, GenericInt>
            FiberNumberSetting { get; }

        //would allow a setting for fiber number
        //of the receiving direction in a bi-directional test
        SettingValuesBase<int, int, GenericInt>
            FiberNumberSettingRX { get; }


        /// <summary>
        /// Selects a FilenameConstructs member: CableFiberNum or EndTwoSiteFiberNum.
        /// </summary>
        IndexedSettingBase<StringEnum, FilenameConstructs, Int32>
            FilenameConstructSetting { get; }
        string FilenameBase { get; }

        /// <summary>
        /// Retrieves the folder to hold results for this fiber.
        /// </summary>
        string ResultsFolder { get; set; }
    }
}
