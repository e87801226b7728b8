/*
 * Selects a storage drive, shown to the user as a short name while callers get a full path. By
 * default the list is shared among instances, and it starts with the internal drive's display name
 * followed by the storage cards found when it is first built. Reading RawValue turns the display
 * name back into the internal drive path. Writing RawValue and calling SetSelected pass the input
 * through CheckDriveDisplay, which maps internal-drive paths and folders that do not exist to the
 * display name.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// This is a simple class to demonstrate how to derive from
    /// the StringSettingBase class.  Also to take advantage of the
    /// static list of values if applicable for vby your application.
    /// </summary>
    public class SettingDrive : StringSettingBase
    {
        public static readonly string DefaultRoot = @"\File Storage";
        public static readonly string DefaultAutoSave = @"Jalvinor Autosave";
        /// <summary>
        /// The path RawValue returns when the display name below is selected. CheckDriveDisplay
        /// compares against it without its leading separator.
        /// </summary>
        public static readonly string DefaultDrive = @"\File Storage\Internal";
        public static readonly string DefaultDriveDisplay = @"Internal";

        /// <summary>
        /// Shared by all static-list instances. Storage card names are read into it only when it is
        /// first filled.
        /// </summary>
        private static ArrayList mStaticList;

        /// <summary>
        /// Unlike SettingString, the parameterless constructor uses the shared static list.
        /// </summary>
        public SettingDrive()
            : this(true)
        {
        }

        public SettingDrive(bool useStaticList)
            : this(null, useStaticList)
        {
        }

        public SettingDrive(string[] initVals)
            : this(initVals, false)
        {
        }

        public SettingDrive(string[] initVals, bool useStaticList)
            : base(StringTypes.Filename, initVals, !useStaticList)
        {
            MaxLength = MaxLengthDefault;
            ShowOnBlank = string.Empty;
            AllowBlank = false;
            msDefaultValue = DefaultDriveDisplay;
            mbUseStaticList = useStaticList;
            if (List == null)
            {
                List = (initVals == null) ? new ArrayList() : new ArrayList(initVals);
            }
            // Card names are added only when the list starts empty, so this constructor adds
            // nothing to a list that already has entries.
            if (List.Count <= 0)
            {
                List.Add(msDefaultValue);
                List<string> cards = StorageCards.GetStorageCardNames();
                foreach (string card in cards)
                    List.Add(card);
            }
            if (List.Count > 0)
                SelectedIndex = 0;
        }

        protected override ArrayList List
        {
            get
            {
                if (!mbUseStaticList)
                    return base.List;
                return mStaticList;
            }

            set
            {
                if (mbUseStaticList)
                    mStaticList = value;
                else
                    base.List = value;
            }
        }

        protected override void SetLabels()
        {
            Label = Localizer.GetString("strDrive");
        }

        /// <summary>
        /// Example: a stored value of Internal is returned as \File Storage\Internal, and any other
        /// value is returned unchanged.
        /// </summary>
        public override string RawValue
        {
            get 
            {
                if (base.RawValue == DefaultDriveDisplay)
                    return DefaultDrive;
                return base.RawValue;
            }
            set
            {
                base.RawValue = CheckDriveDisplay(value);
            }
        }

        public override int SetSelected(string newItem)
        {
            return base.SetSelected(CheckDriveDisplay(newItem));
        }

        /// <summary>
        /// Null or empty input gives an empty string. The input is first reduced by
        /// LocationSettings.GetDriveAndFolder, and a result with a drive letter and colon is
        /// returned unchanged. Any other result becomes the display name Internal in two cases: it
        /// starts, ignoring case, with the internal drive path without its leading separator or
        /// with Internal itself; or no directory exists at its full path. Example: internal gives
        /// Internal.
        /// </summary>
        public static string CheckDriveDisplay(string newDrive)
        {
            if (newDrive == null || newDrive.Length <= 0)
                return string.Empty;
            string strDrive = string.Empty;
            string strFolder = string.Empty;
            string strFilename = string.Empty;
            newDrive = LocationSettings.GetDriveAndFolder(newDrive, out strDrive, out strFolder, out strFilename);
            string newDriveLower = newDrive.ToLower();
            string defaultDriveLower = DefaultDrive.TrimStart(Path.DirectorySeparatorChar).ToLower();
            string defaultDriveDisplayLower = DefaultDriveDisplay.ToLower();
            if (newDriveLower.Length <= 1 || newDriveLower[1] != Path.VolumeSeparatorChar)
            {
                if (newDriveLower.StartsWith(defaultDriveLower) || newDriveLower.StartsWith(defaultDriveDisplayLower) ||
                    !Directory.Exists(Path.GetFullPath(newDrive)))
                {
                    newDrive = DefaultDriveDisplay;
                }
            }
            return newDrive;
        }
    }
}
