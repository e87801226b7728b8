/*
 * Turns the string-list setting into a folder picker whose entries are folder paths relative to a
 * root directory. Shared instances all read and write one static ArrayList and one static state
 * dictionary through the overridden List and SettingStateCollection. Adding, loading or removing
 * in one shared instance therefore changes them all. LoadFolders fills the list by walking the
 * tree under a root, and Add creates the matching directory when CreateDirectory is on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;

namespace Jalvinor.CF.Settings
{
	public class SettingFolder : StringSettingBase
	{
        /// <summary>
        /// The default folder name to display when no folders are shown.
        /// </summary>
        public const string DefaultFolderDisplay = "--";
        private static ArrayList mStaticList;
        private static Dictionary<string, SettingState> mStaticSettingState;

		#region Constructor wrappers
        public SettingFolder() : this(true) { }

		/// <param name="useStaticList">If true, always shares your drives root folders.  Should be true for all
        /// instances on the same drive</param>
		public SettingFolder(bool useStaticList) : this(null, useStaticList) { }
        public SettingFolder(string[] initVals) : this(initVals, false) { }
        #endregion

		/// <param name="useStaticList">If true, sharesthe same set of folder list and added folders with other SettingFolder
		/// instances.  It should be true for all instances that represent a folder on the same root drive.  In otherwords
        /// only one parent folder with many subfolder settings should be linked.</param>
		public SettingFolder(string[] initVals, bool useStaticList)
			: base(StringTypes.Filename, initVals, !useStaticList)
		{
			// The base is told to create a list only for an unshared instance, so it never
			// replaces the list that shared instances use.
			MaxLength = MaxLengthDefault;
			ShowOnBlank = DefaultFolderDisplay;
			AllowBlank = false;
			msDefaultValue = ShowOnBlank;
			// Must be set before the null checks below, since List and SettingStateCollection
			// choose shared or own storage by this flag; only the first shared instance creates
			// the static collections.
			mbUseStaticList = useStaticList;
			if (List == null)
				List = new ArrayList();
			if (SettingStateCollection == null)
				SettingStateCollection = new Dictionary<string, SettingState>();
			if (initVals != null)
				SetValues(initVals, SettingState.StaticListItem);
			if (List.Count <= 0)
				SetListToDefault();
			// Index 0 is the placeholder, so the first real folder is selected.
			if (List.Count > 1)
				SelectedIndex = 1;
            // Set last, so the Add calls that SetListToDefault makes during construction create no
            // directories.
            mCreateDirectory = true;
		}

        /// <summary>
        /// Overriden so that when static, we can use a global list.
        /// </summary>
		protected override ArrayList List
		{
			get
			{
				return mbUseStaticList ? mStaticList : base.List;
			}
			set
			{
				if (mbUseStaticList)
					mStaticList = value;
				else
					base.List = value;
			}
		}

        /// <summary>
        /// Overriden so that when static, we can use a global list.
        /// </summary>
        protected override Dictionary<string, SettingState> SettingStateCollection
        {
            get
            {
                return mbUseStaticList ? mStaticSettingState : base.SettingStateCollection;
            }
            set
            {
                if (mbUseStaticList)
                    mStaticSettingState = value;
                else
                    base.SettingStateCollection = value;
            }
        }

		private void LoadFolder(string sRoot, string sPath) 
		{
			if(System.IO.Directory.Exists(sPath)) 
			{
				string[] folders = Directory.GetDirectories(sPath);
				foreach(string folder in folders) 
				{
					// Folders with a .job, .rte or .cbl extension are skipped, along with
					// everything beneath them.
					string sFolder = Path.GetExtension(folder);
					if(sFolder != ".job" && sFolder != ".rte" && sFolder != ".cbl") 
					{
						// The root prefix is stripped so each entry keeps its leading separator:
						// for example, root \Data and folder \Data\Sub give \Sub. Add later
						// rebuilds the full path by plain concatenation with msRoot.
						List.Add(folder.StartsWith(sRoot) ? folder.Substring(sRoot.Length) : folder);
						LoadFolder(sRoot, folder);
					}
				}
			}
		}

        string msRoot = string.Empty;
        private bool IgnoreEvents;

        protected override void SetLabels()
        {
            Label = Localizer.GetString("strFolder");
        }
        private bool mCreateDirectory;
        public bool CreateDirectory
        {
            get
            {
                return mCreateDirectory;
            }
            set
            {
                mCreateDirectory = value;
            }
        }

		public void LoadFolders(string sRoot)
		{
			if(IgnoreEvents) { return; }
			IgnoreEvents = true;
			try
			{
				List.Clear();
				List.Add(ShowOnBlank);
				msRoot = sRoot;
				LoadFolder(sRoot, sRoot);
				// Uses the default comparer, not the alphabetical one, and leaves the state dictionary
				// untouched, so loaded folders are untagged and SaveValues omits them.
				List.Sort();
			}
			finally
			{
				IgnoreEvents = false;
			}
		}

		public override void SetListToDefault()
        {
			if(List.Count != 0) { List.Clear(); }
			base.Add(msDefaultValue, SettingState.StaticListItem);
			base.Add(Localizer.GetString("strFolder1"), SettingState.StaticListItem);
		}

		public override int Add(string sSetting, SettingState state)
		{
            // The directory is created before the base checks run, so it remains even if base.Add
            // throws for a limit.
            if (mCreateDirectory && !Directory.Exists(msRoot + sSetting))
                Directory.CreateDirectory(msRoot + sSetting);
            return base.Add(sSetting, state);
		}

		public override int Add(string sSetting)
		{
			if(mCreateDirectory && !Directory.Exists(msRoot + sSetting))
				Directory.CreateDirectory(msRoot + sSetting);
			return base.Add(sSetting);
		}

		public override bool RemoveAt(int nIndex)
		{
			//Can only remove if directory exists and has no sub folders
			string sPath = msRoot + Value;
            try
            {
                if (Directory.Exists(sPath))
                {
                    string[] folders = Directory.GetDirectories(sPath);
                    string[] files = Directory.GetFiles(sPath);
                    //ignore if the folder has sub folders or files
                    if (folders.Length > 0 || files.Length > 0) { return false; }
                    Directory.Delete(sPath, true); 
                }
            }
            catch (System.Exception) { }
            return base.RemoveAt(nIndex);
		}
    }
}
