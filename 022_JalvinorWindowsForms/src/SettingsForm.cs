/*
 * Form base class that owns an AppSettings store and ties it to the form's lifetime. OnLoad opens
 * the file before the Load event is raised, and OnClosing writes it back before closing handlers
 * run. The file is SettingsFilename inside Application.UserAppDataPath. The typed GetSetting and
 * SetSetting overloads only forward to the store, so values change in memory and reach disk on the
 * next SaveSettings. Every public member returns at once in design mode, and the getters then
 * return empty, 0 or false instead of the default passed in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms
{
	/// <summary>
	/// Summary description for SettingsForm.
	/// </summary>
	public class SettingsForm : System.Windows.Forms.Form
	{
		
		/// <summary>
		/// Shared by every member below. With the default constructor it is a new store whose
		/// document exists only after LoadSettings or a first SetSetting.
		/// </summary>
		private AppSettings moAppSettings=null;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds only the file name; SaveSettings and LoadSettings both combine it with the user
		/// application data folder. Changing it between load and close makes the form save to a
		/// different file than it read.
		/// </summary>
		private string msSettingsFilename="settings.xml";

		public SettingsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			if(this.DesignMode){return;}
			this.moAppSettings=new AppSettings();
		}
		public SettingsForm(AppSettings settings)
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
			if(this.DesignMode){return;}
            // The supplied store is used as it is; a null one makes every later settings call fail
            // with NullReferenceException.
            this.moAppSettings = settings;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public string SettingsFilename
		{
			get{return this.msSettingsFilename;}
			set{this.msSettingsFilename = value;}
		}

		public AppSettings Settings
		{
            get{ return this.moAppSettings;}
			set{ this.moAppSettings = value;}
		}
		/// <summary>
		/// Saves all the key/value settings to disk
		/// </summary>
		public void SaveSettings()
		{
			if(this.DesignMode){return;}
			// AppSettings.Save swallows its own errors, so a failed write is not reported here.
			this.moAppSettings.Save(Path.Combine(Application.UserAppDataPath, this.SettingsFilename));
		}

		/// <summary>
		/// loads all key/value settings from disk
		/// </summary>
		public void LoadSettings()
		{
			if(this.DesignMode){return;}
			// AppSettings.Open already swallows its own errors, and this catch hides anything
			// else, so load failures never reach the form.
			try
			{
				this.moAppSettings.Open(Path.Combine(Application.UserAppDataPath, this.SettingsFilename));
			}
			catch
			{

			}
		}

		/// <summary>
		/// Saves a string setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SetSetting(string SectionName, string KeyName, string Setting)
		{
			if(this.DesignMode){return;}
			// SaveSetting creates the section and key in the in-memory document when they are
			// missing.
			this.moAppSettings.SaveSetting(SectionName, KeyName, Setting);
		}

		/// <summary>
		/// Saves an int setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SetSetting(string SectionName, string KeyName, int Setting)
		{
			if(this.DesignMode){return;}
			this.moAppSettings.SaveSetting(SectionName, KeyName, Setting);
		}
		/// <summary>
		/// Saves a double setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SetSetting(string SectionName, string KeyName, double Setting)
		{
			if(this.DesignMode){return;}
			// The value is written with double.ToString and read back by double.Parse in
			// AppSettings, both under the current culture.
			this.moAppSettings.SaveSetting(SectionName, KeyName, Setting);
		}
		/// <summary>
		/// Saves a Boolean setting given a category and a name.
		/// If the Category doesn't already exist,one is created.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		public void SetSetting(string SectionName, string KeyName, bool Setting)
		{
			if(this.DesignMode){return;}
			this.moAppSettings.SaveSetting(SectionName, KeyName, Setting);
		}

		/// <summary>
		/// Returns a string setting given a category and a name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public string GetSetting(string SectionName, string KeyName, string DefaultValue)
		{
			if(this.DesignMode){return string.Empty;}
			return this.moAppSettings.GetSetting(SectionName, KeyName, DefaultValue);
		}

		/// <summary>
		/// Returns a int setting given a section and a key name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public int GetSetting(string SectionName, string KeyName, int DefaultValue)
		{
			if(this.DesignMode){return 0;}
			// A missing key, or a stored value that int.Parse rejects, returns DefaultValue; the
			// key is not added to the store.
			return this.moAppSettings.GetSetting(SectionName, KeyName, DefaultValue);
		}
		/// <summary>
		/// Returns a double setting given a category and a key name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public double GetSetting(string SectionName, string KeyName, double DefaultValue)
		{
			if(this.DesignMode){return 0;}
			return this.moAppSettings.GetSetting(SectionName, KeyName, DefaultValue);
		}
		/// <summary>
		/// Returns a Boolean setting given a category and a name.
		/// If a setting doesn't already exist, one is created using 
		/// the supplied defaultValue and it is returned to the caller.
		/// </summary>
		/// <param name="SectionName">settings xml section name to 
		/// look in for the given key name. If this section isn't there,
		/// it will be created</param>
		/// <param name="KeyName">name of the key value of the setting</param> 
		/// <param name="DefaultValue">default value to use if the given
		/// setting isn't found</param>
		/// <returns></returns>
		public bool GetSetting(string SectionName, string KeyName, bool DefaultValue)
		{
	
			if(this.DesignMode){return false;}
			return this.moAppSettings.GetSetting(SectionName, KeyName, DefaultValue);
		}
		
		protected override void OnLoad(EventArgs e)
		{
			// Loading comes before base.OnLoad, so Load handlers, and WindowStateForm after it,
			// already see the file's values.
			this.LoadSettings();
			base.OnLoad (e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Saving comes before base.OnClosing, so closing handlers run after the file is
			// written. A subclass that stores values on close must set them before calling this.
			this.SaveSettings();	
			base.OnClosing (e);
		}


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "SettingsForm";
			this.Text = "SettingsForm";

		}
		#endregion
	}
}
