#region Using Directives

using System;
using System.ComponentModel;


#endregion

namespace Jalvinor.CF.Settings
{
	#region Class Definitions

	/// <summary>
	///   The base class from which all settings are derived.
	/// </summary>
	public abstract class SettingBase
	{
		#region Field Definitions
		private String msLabel;
		private String msLabelNoDots;
		private String msHelpTitle;
		private String msHelp;
		#endregion

		#region Abstract Properties
		/// <summary>
		///   Gets the current value of the setting as a string
		/// </summary>
		public abstract String Value { get; }
		/// <summary>
		///   This method will increment the setting to the next value.
		///   If the setting cannot increment further (i.e. a single valued setting
		///   we should return false - otherwise return true
		/// </summary>
		public abstract Boolean Inc();
		/// <summary>
		///   This method will decrement the setting to its previous value.
		///   If the setting cannot decrement further (i.e. a single valued setting
		///   we should return false - otherwise return true
		/// </summary>
		public abstract Boolean Dec();
		#endregion

		#region Events

		/// <summary>
		///   Event to be raised when the 'value' of the setting is about to change.
		///   Setting Cancel in any delegate will cancel any pending change
		/// </summary>
		public event CancelEventHandler Validating;
		protected void OnValidating( object sender, CancelEventArgs e )
		{
			if( Validating != null ) Validating( sender, e );
		}

		/// <summary>
		///   Event to be raised when the 'Value' of the setting changes.
		/// </summary>
		public event EventHandler SettingChanged;
		protected void OnSettingChanged( object sender, EventArgs e )
		{
			if( SettingChanged != null ) SettingChanged( sender, e );
		}
		#endregion

		#region Properties
		/// <summary>
		///   Gets or sets the label used for on-screen menus.
		/// </summary>
		public virtual String Label { get { return msLabel; } set { msLabel = value; } }
		/// <summary>
		///   Gets or sets the label without the trailing dots.
		/// </summary>
		public virtual String LabelNoDots { get { return msLabelNoDots; } set { msLabelNoDots = value; } }
		public String HelpTitle { get { return msHelpTitle; } set { msHelpTitle = value; } }
		public String Help { get { return msHelp; } set { msHelp = value; } }
		#endregion

		#region Methods
		/// <summary>
		///   Raises the 'Validating' event.
		///   Only continue if not prevented
		/// </summary>
		virtual protected Boolean Validate()
		{
			CancelEventArgs e = new CancelEventArgs();
			this.OnValidating( this, e );
			return !e.Cancel;
		}

		virtual protected void SetLabels()
		{
			LabelNoDots = "";
			Label = "";
		}
		/// <summary>
		/// Returns the Value of the Setting
		/// </summary>
		public override string ToString()
		{
			return Value;
		}

		#endregion

		#region Constructors
		#endregion
	}
	#endregion
}
