/*
 * A second way to persist window placement, through the .NET application settings system instead
 * of AppSettings. FormSettings exposes one user-scoped FormStateSettings value serialized as XML.
 * WindowStateFormEx lazily creates a FormSettings keyed by its own full type name. It applies the
 * stored value in OnLoad after the Load event and stores its current placement in OnClosed.
 * Settings.Save writes through the configured settings provider, and SettingsEnabled turns both
 * loading and saving off.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms
{
	public class FormSettings: System.Configuration.ApplicationSettingsBase
	{
		public FormSettings()
		{
		}

		/// <summary>
		/// Workaround for .NET SDK issue.
		/// </summary>
		/// <param name="settingsKey"></param>
		public FormSettings(string settingsKey) : base(settingsKey)
		{
		}

		/// <summary>
		/// Workaround for .NET SDK issue.
		/// </summary>
		/// <param name="owner"></param>
		public FormSettings(System.ComponentModel.IComponent owner) : base (owner)
		{
		}

		/// <summary>
		/// Workaround for .NET SDK issue.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="settingsKey"></param>
		public FormSettings(System.ComponentModel.IComponent owner, string settingsKey) : base (owner, settingsKey)
		{
		}

		/// <summary>
		/// Values are looked up by the property name string FormStates, which must match the
		/// indexer keys below.
		/// </summary>
		[UserScopedSetting()]
			[SettingsSerializeAs( SettingsSerializeAs.Xml )]
			public FormStateSettings FormStates
		{
			get
			{
				return (FormStateSettings)this[ "FormStates" ];
			}
			set
			{
				this[ "FormStates" ] = value;
			}
		}
	}
    
	/// <summary>
	/// Serializable bag of placement values with a public parameterless constructor; State is kept
	/// as an int and cast to and from FormWindowState.
	/// </summary>
	[Serializable()]
		public class FormStateSettings
	{
		public FormStateSettings()
		{
		}

	
		int mnFormX;
		public int X
		{
			get
			{
				return this.mnFormX;
			}
			set
			{
				this.mnFormX = value;
			}
		}

		int mnFormY;
		public int Y
		{
			get
			{
				return this.mnFormY;
			}
			set
			{
				this.mnFormY = value;
			}
		}
		int mnFormWidth;
		public int Width
		{
			get
			{
				return this.mnFormWidth;
			}
			set
			{
				this.mnFormWidth = value;
			}
		}
		int mnFormHeight;
		public int Height
		{
			get
			{
				return this.mnFormHeight;
			}
			set
			{
				this.mnFormHeight = value;
			}
		}
		public FormWindowState State
		{
			get
			{
				return (FormWindowState)this.mnFormState;
			}
			set
			{
				this.mnFormState = (int)value;
			}
		}

		int mnFormState;


	}

    public class WindowStateFormEx : System.Windows.Forms.Form
    {
    	private System.ComponentModel.Container components = null;
		private FormSettings mSettings=null;
		/// <summary>
		/// Backs SettingsEnabled; it is true by default, so settings are loaded and saved unless a
		/// caller turns it off.
		/// </summary>
		private bool saveSettings=true;
 	
        public WindowStateFormEx()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
			this.LoadSettings();
        }

		/// <summary>
		/// Placement is stored before base.OnClosed raises the Closed event.
		/// </summary>
		protected override void OnClosed(EventArgs e)
        {
			this.SaveSettings();	
            base.OnClosed (e);
        }
		#endregion
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
			this.SuspendLayout();
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "WindowStateFormEx";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "WindowStateForm";
			this.ResumeLayout(false);
        }
        #endregion

		
		[System.ComponentModel.Browsable(false)]
			internal FormSettings Settings
		{
			get
			{
				if( this.mSettings == null )
				{
					// Created once on first use, and the key is read only then. Because
					// SettingsKey is the type's full name, all instances of one form class share
					// one stored placement.
					this.mSettings = new FormSettings( this.SettingsKey );
				}
				return this.mSettings;
			}
		}

		[System.ComponentModel.Browsable( false )]
			private FormStateSettings CurrentFormState
		{
			get
			{
				FormStateSettings f = new FormStateSettings();
				// X and Y are captured only in the normal state and stay 0 otherwise. Width and
				// Height are always the current size, which when maximized is the maximized size.
				if(this.WindowState == FormWindowState.Normal)
				{
					f.X = this.Location.X;
					f.Y =this.Location.Y;
				}
			   
				f.Height = this.Height;
				f.Width =this.Width;
                f.State = this.WindowState;
				return f;
			}

		}
		/// <summary>
		/// Loads the settings saved for State,Size and Position
		/// for this form.
		/// </summary>
		public void LoadSettings()
		{
			if( this.DesignMode )
			{
				return;
			}
			
			// Don't do anything if a previous window size has not
			// been stored, or any size we stored previously.
			if( this.Settings.FormStates != null && ( this.SettingsEnabled == true )  )
			{
				// Don't use these settings if we were in a maximized
				// or minimized window state last time...
				if( this.Settings.FormStates.State == FormWindowState.Normal )
				{
					// Check if the size is fixed size:
					if( this.FormBorderStyle == FormBorderStyle.Fixed3D ||
						this.FormBorderStyle == FormBorderStyle.FixedDialog 
						|| this.FormBorderStyle == FormBorderStyle.FixedSingle )
					{
						// Only move the window; don't set the height 
						// or width of the form if its size is fixed.
						this.Location = new Point( this.Settings.FormStates.X, 
							this.Settings.FormStates.Y );
					}
					else
					{
						// Reached only for a stored Normal state, so the zero X and Y recorded for
						// other states are never applied.
						this.SetBounds(
							this.Settings.FormStates.X,
							this.Settings.FormStates.Y,
							this.Settings.FormStates.Width,
							this.Settings.FormStates.Height );
					}
				}
				// Minimized is skipped, so the form never opens as an icon; a stored Maximized
				// state is applied without moving the form first.
				if(this.Settings.FormStates.State != FormWindowState.Minimized)
				{
					this.WindowState = this.Settings.FormStates.State;
				}
			}
		}

		/// <summary>
		/// Saves the current windowstate, position and
		/// size if applicable.
		/// </summary>
		public void SaveSettings()
		{
			if( this.DesignMode )
			{
				return;
			}
			if( this.SettingsEnabled )
			{
				this.Settings.FormStates = this.CurrentFormState;
				// Assigning FormStates only changes the in-memory value; Save is what persists it.
				this.Settings.Save();
			}
		}
		public bool SettingsEnabled
		{
			get
			{
				return this.saveSettings;
			}
			set
			{
				this.saveSettings = value;
			}
		}

		/// <summary>
		/// Returns the settings key to use when
		/// saving this forms settings.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
			public string SettingsKey
		{
			get
			{
				return this.GetType().FullName;
			}
			// The setter discards its value, so the key cannot be changed.
			set
			{
			}
		}
    }
}
