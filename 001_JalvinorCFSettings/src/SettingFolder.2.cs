/*
 * Provides a folder-picker setting whose choices are subdirectories found under a root path,
 * stored relative to that root. Entries can come from a shared static list or a per-instance one,
 * with "--" as the blank display. LoadFolders records the root that Add and RemoveAt later join
 * with entry names to create or delete real directories. Call LoadFolders before either of those
 * so msRoot is set.
 */
using System;
using System.Collections;

namespace Jalvinor.CF.Settings
{
	public class SettingFolder : StringSettingBase
	{
		public const string DefaultFolderDisplay = "--";
		
		//The ArrayLists allow all Settings to access the same information
		private static ArrayList mStaticList = null;

		public SettingFolder()
			: this(true)
		{
		}

		public SettingFolder(bool useStaticList)
			: this(null, useStaticList)
		{
		}
		
		public SettingFolder(string[] initVals)
			:this(initVals, false)
		{
		}
		
		private string msRoot = "";

		public SettingFolder(string[] initVals, bool useStaticList)
			: base(StringTypes.Filename, initVals, !useStaticList)
		{
			this.MaxLength = 24;
			this.ShowOnBlank = DefaultFolderDisplay;
			this.AllowBlank = false;
			this.msDefaultValue = this.ShowOnBlank;

			this.mbUseStaticList = useStaticList;
			
			if(this.List == null)
			{
				this.List = initVals == null ? new ArrayList() : new ArrayList((ICollection)initVals);
			}
			if(this.List.Count <= 0)
			{
				this.List.Add(this.msDefaultValue);
			}
			// Index 0 is normally the "--" placeholder, so the first real folder is selected only
			// when one exists.
			if(this.List.Count > 1)
			{
				this.SelectedIndex = 1;
			}
		}

		protected override ArrayList List
		{
			get
			{
				if(!this.mbUseStaticList)
				{
					return base.List;
				}
				return mStaticList;
			}
			set
			{
				if(this.mbUseStaticList)
				{
					mStaticList = value;
					return;
				}
				base.List = value;
			}
		}
		
		protected override void SetLabels()
		{
			this.LabelNoDots = Localizer.GetString("strFolder");
			this.Label = this.LabelNoDots + "...";
		}
		
		private bool IgnoreEvents = false;

		/// <summary>
		/// IgnoreEvents makes a nested call return at once while a load is running. The list is
		/// rebuilt as the placeholder plus every found folder, then sorted.
		/// </summary>
		public void LoadFolders(string sRoot)
		{
			if(this.IgnoreEvents)
			{
				return;
			}
			this.IgnoreEvents = true;
			
			this.List.Clear();
			this.List.Add(this.ShowOnBlank);

			this.msRoot = sRoot;
			this.LoadFolder(sRoot, sRoot);
			List.Sort();

			this.IgnoreEvents = false;
		}
		
		/// <summary>
		/// Recurses depth-first. A directory whose extension equals the job, route or cable
		/// delimiter is neither listed nor searched. For example, with root "\Data\", path
		/// "\Data\A" is stored as "A".
		/// </summary>
		private void LoadFolder(string sRoot, string sPath)
		{
			if(System.IO.Directory.Exists(sPath))
			{
				string[] folder = System.IO.Directory.GetDirectories(sPath);
				
				foreach(string path in folder)
				{
					string ext = System.IO.Path.GetExtension(path);
					if(ext != LocationSettings.DelimiterJob && ext != LocationSettings.DelimiterRoute && ext != LocationSettings.DelimiterCable)
					{
						if(path.StartsWith(sRoot))
						{
							List.Add(path.Substring(sRoot.Length));
						}
						else
						{
							List.Add(path);
						}
						LoadFolder(sRoot, path);
					}
				}
			}
		}
		
		/// <summary>
		/// Uses plain concatenation, not Path.Combine, so msRoot and the entry must already fit
		/// together the way LoadFolder strips them.
		/// </summary>
		public override int Add(string sSetting)
		{
			if(!System.IO.Directory.Exists(this.msRoot+sSetting))
			{
				System.IO.Directory.CreateDirectory(this.msRoot+sSetting);
			}
			return base.Add(sSetting);
		}
		
		/// <summary>
		/// The directory checked is the current Value under msRoot. If it still holds files or
		/// subfolders, false is returned and the list is left unchanged; filesystem errors are
		/// swallowed and the entry is still removed.
		/// </summary>
		public override bool RemoveAt(int nIndex)
		{
			string path = System.IO.Path.Combine(this.msRoot, this.Value);
			try
			{
				if(System.IO.Directory.Exists(path))
				{
					string[] folder = System.IO.Directory.GetDirectories(path);
					string[] files = System.IO.Directory.GetFiles(path);
					if(folder.Length > 0 || files.Length > 0)
					{
						return false;
					}
					System.IO.Directory.Delete(path, true);
				}
			}
			catch(Exception)
			{
				//Just don't delete anything
			}
			return base.RemoveAt(nIndex);
		}
	}
}
