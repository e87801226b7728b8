/*
 * Defines the cable-ID string setting. Its list of choices is either one static list shared by
 * every instance built with useStaticList or a list kept by that instance alone. When the chosen
 * list is empty it is seeded with two localized defaults, and the first entry is selected.
 */
using System;
using System.Collections;

namespace Jalvinor.CF.Settings
{
	public class SettingCableID : StringSettingBase
	{
		//The ArrayLists allow all Settings to access the same information
		private static ArrayList mStaticList = null;

		public SettingCableID()
			: this(true)
		{
		}

		public SettingCableID(bool useStaticList)
			: this(null, useStaticList)
		{
		}
		
		public SettingCableID(string[] initVals)
			:this(initVals, false)
		{
		}
		
		public SettingCableID(string[] initVals, bool useStaticList)
			: base(StringTypes.Filename, initVals, !useStaticList)
		{
			this.MaxLength = 24;
			this.ShowOnBlank = string.Empty;
			this.AllowBlank = false;
			this.msDefaultValue = Localizer.GetString("CableIDDef1");		
			
			this.mbUseStaticList = useStaticList;
			
			// With the static list, only the first instance finds it null and creates it; later
			// instances reuse it, so their initVals are ignored.
			if(this.List == null)
			{
				this.List = initVals == null ? new ArrayList() : new ArrayList((ICollection)initVals);
			}
			if(this.List.Count <= 0)
			{
				this.List.Add(this.msDefaultValue);
				this.List.Add(Localizer.GetString("CableIDDef2"));
			}
			if(this.List.Count > 0)
			{
				this.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Sends reads and writes to the class-wide static list or to the base's list, depending on
		/// mbUseStaticList.
		/// </summary>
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
			this.LabelNoDots = Localizer.GetString("strCable");
			this.Label = this.LabelNoDots + "...";
		}
	}
}
