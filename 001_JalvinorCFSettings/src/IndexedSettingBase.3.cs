#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;


#endregion

namespace Jalvinor.CF.Settings
{
	#region Class Definitions
	/// <summary>
	/// Base class for settings that select one value out of an indexed list of values.
	/// </summary>
	public abstract class IndexedSettingBase : SettingBase
	{
		#region Field Definitions
		int mnIndex;
		WrapModes mWrapMode;
		#endregion

		#region Abstract Methods
		abstract protected string GetValue( int index );
		abstract public int Count { get;}
		#endregion

		/// <summary>
		///   Gets or sets the current wrap-mode used by the setting.
		///   This dictates the behavior when attempting to Increment or Decrement
		///   past the bounds of the data available from the setting. Default is
		///   WrapNoBeep
		/// </summary>
		public WrapModes WrapMode { get { return mWrapMode; } set { mWrapMode = value; } }

		/// <summary>
		///   Gets the current value of the setting through the attached GetValue method
		/// </summary>
		public override string Value
		{
			get
			{
				if( ( mnIndex < 0 ) || ( Count == 0 ) )		return string.Empty;
				if( mnIndex >= Count )					mnIndex = Count - 1;
				return GetValue( mnIndex );
			}
		}
		/// <summary>
		///   Returns an array of string representations of all values of the setting.
		///   Use this call if you desire to show all possible values of the setting
		///   (e.g. a combo box) otherwise, use Value.
		/// </summary>
		public virtual string[] Values
		{
			get
			{
				string[] ret = new String[Count];
				for( int i = 0; i < Count; i++ ) ret[i] = this.GetValue( i );
				return ret;
			}
		}

		/// <summary>
		///   Gets or sets the index of the currently selected item
		/// </summary>
		public virtual int SelectedIndex
		{
			get { return mnIndex; }
			set
			{
				//	Only continue if not prevented
				if( !Validate() ) return;
				if( value < 0 || value >= Count )
				{
					String sMsg = String.Format( Localizer.GetString( "IndexBetweenZero_and" ), Count -1 );
					throw new ArgumentException( sMsg );
				}
				mnIndex = value;
				OnSettingChanged( this, new EventArgs() );
			}
		}

		/// <summary>
		/// Gets the displayable value of the currently selected index
		/// </summary>
		public virtual string DisplayValue { get { return this.GetValue( this.SelectedIndex ); } }
		public override Boolean Dec()
		{
			//	Only continue if not prevented
			if( !Validate() ) return true;

			if( mnIndex > 0 )
			{
				mnIndex--;
				OnSettingChanged( this, new EventArgs() );
				return true;
			}
			//	Wrap at bottom of range
			bool bRet = (mWrapMode == WrapModes.WrapNoBeep);
			int nPrev = mnIndex;
			switch( mWrapMode )
			{
				case WrapModes.WrapWithBeep:
				case WrapModes.WrapNoBeep:
				{
					mnIndex = Count - 1;
					break;
				}
				default:
				{
					mnIndex = 0;
					break;
				}
			}
			//	Setting has changed - notify
			if( nPrev != mnIndex ) OnSettingChanged( this, new EventArgs() );
			return bRet;
		}
		public override Boolean Inc()
		{
			//	Only continue if not prevented
			if( !Validate() ) return true;

			if( mnIndex < Count - 1 )
			{
				mnIndex++;
				OnSettingChanged( this, new EventArgs() );
				return true;
			}
			//	Wrap at top of range
			bool bRet = ( mWrapMode == WrapModes.WrapNoBeep );
			int nPrev = mnIndex;
			switch( mWrapMode )
			{
				case WrapModes.WrapWithBeep:
				case WrapModes.WrapNoBeep:
				{
					mnIndex = 0;
					break;
				}
				default:
				{
					mnIndex = Count - 1;
					break;
				}
			}
			//	Setting has changed - notify
			if( nPrev != mnIndex ) OnSettingChanged( this, new EventArgs() );
			return bRet;
		}

		/// <summary>
		/// Constructor which defaults to wrapping without a beep
		/// </summary>
		public IndexedSettingBase() : this( WrapModes.WrapNoBeep ) { }
		/// <summary>
		/// Constructor where the wrap mode is set
		/// </summary>
		public IndexedSettingBase( WrapModes wrapMode )
		{
			mWrapMode = wrapMode;
		}
	}
	public abstract class StringSettingBase : IndexedSettingBase
	{
		#region Field Definitions
		ArrayList mList;
		StringTypes meStringType;
		bool mbAllowBlank;
		bool mbAllowDuplicates;

		protected bool mbUseStaticList;
		protected String msDefaultValue = string.Empty;
		String msShowOnBlank;
		int mnMaxLength;
		#endregion

		#region Constructors
		public StringSettingBase( StringTypes eStringType ) : this( eStringType, (String[])null ) { }
		public StringSettingBase( StringTypes eStringType, String[] initVals ) : this( eStringType, initVals, true ) { }
		public StringSettingBase( StringTypes eStringType, String[] initVals, bool createList )
		{
			SetLabels();

			mnMaxLength = 0;
			//	Store reference to specific string type
			meStringType = eStringType;

			//	Create and initialize the string-list (CreateList is false if user supplies List)
			if( createList ) 
			{
				if( initVals == null ) List = new ArrayList();
				else List = new ArrayList( initVals );
				if( List.Count > 0 ) this.SelectedIndex = 0;
			}
		}
		#endregion

		#region Properties
		bool mbEditable = true;
		public string DefaultValue { get { return msDefaultValue; } }
		int mMaxValues = 99;
		public int MaxValues { get { return mMaxValues; } }
		public int		MaxLength { get { return mnMaxLength; } set { if( value < 0 ) throw new ArgumentException( Localizer.GetString( "MaxLengthZero." ) ); mnMaxLength = value; } }
		public bool		Editable { get { return mbEditable; } set { mbEditable = value; } }
		public bool		AllowBlank { get { return mbAllowBlank; } set { mbAllowBlank = value; } }
		public bool		AllowDuplicates { get { return mbAllowDuplicates; } }
		protected virtual ArrayList List { get { return mList; } set { mList = value; } }
		public StringTypes StringType { get { return meStringType; } set { meStringType = value; } }
		public String ShowOnBlank { get { return msShowOnBlank; } set { msShowOnBlank = value; } }
		public override int Count { get { return this.List.Count; } }
		virtual public String RawValue
		{
			get
			{
				if( this.SelectedIndex >= 0 && SelectedIndex < this.Count )
					return (string)this.List[this.SelectedIndex];
				return this.ShowOnBlank;
			}
			set
			{
				//	Only continue if not prevented
				if( !Validate() ) return;
				if( !AllowBlank && value.Length == 0 ) throw new System.ArgumentException( "Blank " + Label + " not allowed." );
				if( mbUseStaticList ) this.SetSelected( value );
				else this.List[SelectedIndex] = value;
			}
		}
		#endregion

		#region indexedSettingsBase abstract methods
		override protected String GetValue( int index )
		{
			if( this.Count <= 0 || ( ( List[index] == null || ((String)List[index]).Length == 0 ) && !this.AllowBlank ) )
				return ShowOnBlank;
			return (string)List[index];
		}
		#endregion

		#region Methods
		public virtual void SetValues( String[] Values )
		{
			List.Clear();
			if( !AllowBlank && ShowOnBlank.Length > 0 ) List.Add( ShowOnBlank );
			if( MaxLength <= 0 && AllowDuplicates ) List.AddRange( Values );
			else
			{
				foreach( String item in Values )
				{
					if( AllowBlank || item != string.Empty )
						if( AllowDuplicates || InList( item ) == -1 )
							if( MaxLength <= 0 || item.Length <= MaxLength )
								List.Add( item );
				}
			}
			OnSettingChanged( this, new EventArgs() );
		}
		virtual public int Add( String sSetting )
		{
			String sMsg = string.Empty;
			// Perform Validation - generate exception if item invalid
			if( !AllowBlank && sSetting.Length == 0 ) sMsg = String.Format( Localizer.GetString( "BlankItemNotAllowed" ), Label );
			else if( MaxLength > 0		&& sSetting.Length > MaxLength ) sMsg = String.Format( Localizer.GetString( "MustBeLessThanChars" ), Label, MaxLength );
			else if( Count + 1 > MaxValues && MaxValues != 0 ) sMsg = String.Format( Localizer.GetString( "AddingBeyondMaxPleaseDelete" ), Label, sSetting, MaxValues );
			if( sMsg != string.Empty ) throw new ArgumentException( sMsg );

			int nIndex = List.Add( sSetting );
			OnSettingChanged( this, new EventArgs() );
			return nIndex;
		}
		virtual public void Clear()
		{
			if( !Validate() ) return;
			List.Clear();
			List.Add( "--" );
		}
		virtual public Boolean RemoveAt(int nIndex)
		{
			if( !Validate() ) return false;
			List.RemoveAt( nIndex );
			OnSettingChanged( this, new EventArgs() );
			return true;
		}

		virtual public int SetSelected( String newItem )
		{
			if( !Validate() ) return -1;
			//if option blank isn't valid and the blank is the given item, show -- instead
			if( (null == newItem || 0 >= newItem.Length) 
				&& !AllowBlank 
				&& ShowOnBlank.Length > 0 )
				newItem = ShowOnBlank;
			//if it is already in the list return its index
			for( int i = 0; i < this.Count; i++ )
				if( (string)List[i] == newItem )
				{
					this.SelectedIndex = i;
					return i;
				}
			//add another to the list if its not there already
			if( newItem != null && (newItem != string.Empty || AllowBlank) )
			{
				List.Add( newItem );
				this.SelectedIndex = Count-1;
				return this.SelectedIndex;
			}
			//return 0 as a last resort
			if( this.Count > 0 ) return 0;
			//who knows what to return now
			return -1;
		}

		public int InList( string val )
		{
			int ret = -1;
			for( int i = 0, iEnd = List.Count; i < iEnd; i++ )
				if( List[i] != null && List[i].ToString() == val )
				{
					ret = i;
					break;
				}
			return ret;
		}

		virtual public string SetDefault()
		{
			SetSelected( msDefaultValue );
			return Value;
		}
		#endregion
	}

	/// <summary>
	/// Default storage for test setup final folder dependant on the storage device
	/// </summary>
	public class SettingDrive : StringSettingBase
	{
		public static readonly String DefaultRoot = "\\File Storage";
		public static readonly string DefaultDrive = "\\File Storage\\Internal";
		public static readonly string DefaultDriveDisplay = "Internal";
		static ArrayList mStaticList;

		#region Constructors
		public SettingDrive() : this( true )
		{
		}
		public SettingDrive( bool useStaticList ) : this( null, useStaticList )
		{
		}
		public SettingDrive( string[] initVals ) : this( initVals, false )
		{
		}

		public SettingDrive( string[] initVals, bool useStaticList ) :
			base( StringTypes.Filename, initVals, !useStaticList )
		{
			MaxLength = 24;
			// We will display nothing if the setting is not valid
			ShowOnBlank = "";
			AllowBlank = false;
			msDefaultValue = DefaultDriveDisplay;

			mbUseStaticList = useStaticList;
			// this is already set since we didn't create the list
			if( List == null )
			{
				// Create and initialize the string-list (CreateList is false if user supplies List)
				if( initVals == null )
					List = new ArrayList();
				else
					List = new ArrayList( initVals );
			}
			if( List.Count <= 0 )
			{
				// add default drives
				List.Add( msDefaultValue );
				// find external storage cards
				System.Collections.Generic.List<string> cardNames = StorageCards.GetStorageCardNames();
				foreach( string card in cardNames )
				{
					List.Add( card );
				}
			}
			if( List.Count > 0 ) this.SelectedIndex = 0;
		}
		#endregion

		#region Properties


		protected override ArrayList List
		{
			get
			{
				if( mbUseStaticList )	return mStaticList;
				else							return base.List;
			}

			set
			{
				if( mbUseStaticList )	mStaticList = value;
				else							base.List = value;
			}
		}
		#endregion

		#region Overridden methods
		override protected void SetLabels()
		{
			LabelNoDots = Localizer.GetString( "strDrive" );
			Label = LabelNoDots + "...";
		}

		public override string RawValue
		{
			get 
			{
				if( base.RawValue == DefaultDriveDisplay ) return SettingDrive.DefaultDrive;
				return base.RawValue;
			}
			set
			{
				base.RawValue = CheckDriveDisplay( value );
			}
		}
		public override int SetSelected( String newItem )
		{
			return base.SetSelected( CheckDriveDisplay(newItem ));
		}
		#endregion

		#region Private methods
		public static string CheckDriveDisplay( string newDrive )
		{
			// cannot be empty
			if( newDrive.Length <= 0 ) return String.Empty;
			char[] pathSep = {'\\'};
			string item = newDrive.TrimStart( pathSep ).ToLower();
			string defaultDrive = SettingDrive.DefaultDrive.TrimStart( pathSep ).ToLower();
			string defaultShort = SettingDrive.DefaultDriveDisplay.ToLower();
			// if it is one of the defaults
			if( item.StartsWith( defaultDrive ) || item.StartsWith( defaultShort ) ||
				//or a directory with this name doesn't exist
				! System.IO.Directory.Exists( System.IO.Path.Combine( 
					System.IO.Path.DirectorySeparatorChar.ToString(), item ) ) )
			{
				//then reset to the default drive
				newDrive = SettingDrive.DefaultDriveDisplay;
			}
			else
			{
				// remove to first seperated name
				int lastSep = newDrive.IndexOf( "\\", 1 );
				if( lastSep > 0 )
					newDrive = newDrive.Substring( 0, lastSep );
			}
			return newDrive;
		}

		#endregion
	}

	///<summary>
	/// Provides localized strings for enumeration values. The strings are read from a resource file
	/// using keys built from the "enum_" prefix, the enum type name and the enum member name.
	///</summary>
    public class StringEnum: IGenericSettings
    {
        public const string LocalizerPrefix = "enum_";
        private System.Type mUnderlyingType;
        private static System.Collections.Hashtable mStringValues =
            new System.Collections.Hashtable();
        private string msDefResourceName = "Jalvinor.CF.Settings.LocalizationFiles.localString";
        private string msResourceName = string.Empty;

        public StringEnum()
        {
        }

        public StringEnum( System.Type newType )
        {
            Init( newType );
        }

        public virtual void Init( System.Type enumType )
        {
            Init( enumType, msDefResourceName );
        }

        public virtual void Init( System.Type enumType, string resourceName )
        {
            msResourceName = resourceName;
            if( !enumType.IsEnum )
                throw new System.ArgumentException( string.Format( "Supplied type must be an Enum.  Type was {0}", enumType.ToString() ) );
            mUnderlyingType = enumType;
            GetListValues();
        }

        public System.Type UnderlyingType
        {
            get
            {
                return mUnderlyingType;
            }
        }

        private static string ConcatenateEnum( System.Type enumType, string name )
        {
            if( name == string.Empty ) return string.Empty;
            string ret = LocalizerPrefix + enumType.Name + "." + name;
            return ret;
        }

        /// <summary>
        /// Gets string value of an enum name.
        /// </summary>
        public string GetStringValue( string valueName )
        {
            string stringValue = null;
            try
            {
                System.Enum value = (System.Enum)Enum.Parse( mUnderlyingType, valueName, false );
                stringValue = GetStringValue( value );
            }
            catch( System.Exception )
            {
                //DO NOT THROW!!!!! THIS BREAKS Everything that inherclasss this class.
            }
            return stringValue;
        }

        /// <summary>
        /// Gets string values from an enum.
        /// </summary>
        public System.Array GetStringValues()
        {
            System.Collections.ArrayList values = new System.Collections.ArrayList();
            System.Reflection.FieldInfo[] fis = mUnderlyingType.GetFields();
            StringValueAttribute[] attribs;
            foreach( System.Reflection.FieldInfo fi in fis )
            {
                attribs = fi.GetCustomAttributes( typeof( StringValueAttribute ), false ) as StringValueAttribute[];
                if( attribs.Length > 0 ) values.Add( attribs[0].Value );
            }
            return values.ToArray();
        }

        /// <summary>
        /// Adds new string values from an enum.
        /// </summary>
        public System.Collections.IList GetListValues()
        {
            System.Collections.ArrayList values = new System.Collections.ArrayList();
            System.Type type = System.Enum.GetUnderlyingType( mUnderlyingType );
            System.Reflection.FieldInfo[] fis =
                mUnderlyingType.GetFields( System.Reflection.BindingFlags.Static 
                    | System.Reflection.BindingFlags.Public );

            for( int i = 0, iEnd = fis.Length; i < iEnd; i++ )
            {
                System.Enum value = (System.Enum)System.Enum.Parse( mUnderlyingType, fis[i].Name, false );
                string key = ConcatenateEnum( mUnderlyingType, fis[i].Name );
                if( key.IndexOf( "enum_TraceQualities" ) == 0 )
                    switch( i )
                    {
                        case 0:
                        case 4:
                            continue;
                    }
                string newItem = Localizer.GetString( msResourceName, key );
                // make sure item exists
                if( newItem != null && newItem != string.Empty )
                {
                    values.Add( new System.Collections.DictionaryEntry(
                        System.Convert.ChangeType( System.Enum.Parse(mUnderlyingType, fis[i].Name, false), type, null ),
                        fis[i].Name ) );
                    bool addNew = !mStringValues.ContainsKey( value );
                    // is our new item different than the old one?
                    if( mStringValues.ContainsKey( value ) )
                    {
                        string curItem = mStringValues[value] as string;
                        addNew = curItem == null || curItem != newItem;
                    }
                    if( addNew )
                        mStringValues[value] = newItem;
                }
            }
            return values;
        }

        /// <summary>
        /// Checks for the existence of a valid string in the enum.
        /// </summary>
        public bool IsStringDefined( string stringValue )
        {
            return Parse( mUnderlyingType, stringValue ) != null;
        }

        /// <summary>
        /// Checks for the existence of a valid string in the enum.
        /// </summary>
        public bool IsStringDefined( string stringValue, bool ignoreCase )
        {
            return Parse( mUnderlyingType, stringValue, ignoreCase ) != null;
        }

		/// <summary>
        /// Gets the string value associated with the given enum value.
        /// </summary>
        /// <param name="value">Name of the enum value.</param>
        /// <returns>String Value.</returns>
        public static string GetStringValue( System.Enum value )
        {
            // Name
            string ret = null;
            // Look for our string value associated with fields in this enum
            if( mStringValues.ContainsKey( value ) )
            {
                // Set return value
                ret = mStringValues[value] as string;
                return ret;
            }
            else
            {
                value.GetType();
                string newValue = ConcatenateEnum( value.GetType(), value.ToString() );
                if( newValue != string.Empty ) mStringValues.Add( value, newValue );
                return newValue;
            }
        }

        /// <summary>
        /// Parses the supplied enum and string value to find an associated enum value
        /// (case insensitive).
        /// </summary>
        /// <param name="type">Type of enum to get.</param>
        /// <param name="stringValue">String value.</param>
        /// <returns>Enum value associated with the string value, or null if not found.</returns>
        public static object Parse( System.Type type, string stringValue )
        {
            return Parse( type, stringValue, false );
        }

        /// <summary>
        /// Parses the supplied enum and string value to find an associated enum value.
        /// </summary>
        /// <param name="type">Type of enum to get.</param>
        /// <param name="stringValue">String value.</param>
        /// <param name="ignoreCase">Denotes whether to conduct a case-insensitive match on the supplied string value for enum values.</param>
        /// <returns>Enum value associated with the string value, or null if not found.</returns>
        public static object Parse( System.Type type, string stringValue, bool ignoreCase )
        {
            if( !type.IsEnum )
                throw new System.ArgumentException( string.Format( "Supplied type must be an Enum.  Type was {0}", type.ToString() ) );
            // See if our entry values hold the string for a value of this enum
            foreach( System.Collections.DictionaryEntry entry in mStringValues )
            {
                if( entry.Key.GetType() == type &&
                    string.Compare( entry.Value as string, stringValue, ignoreCase ) == 0 )
                    return entry.Key;
            }
            return null;
        }

        /// <summary>
        /// Checks for the existence of a valid string value in the given enum type.
        /// </summary>
        /// <param name="enumType">Enum Type.</param>
        /// <param name="stringValue">String value.</param>
        /// <returns>Existence of a string value in the given enum type.</returns>
        public static bool IsStringDefined( System.Type enumType, string stringValue )
        {
            return Parse( enumType, stringValue ) != null;
        }

		/// <summary>
		/// Checks for the existence of a valid string value in the given enum type (optional case insensitivity).
		/// </summary>
		/// <param name="enumType">Enum Type.</param>
		/// <param name="stringValue">String value.</param>
		/// <param name="ignoreCase">Denotes whether to conduct a case-insensitive match on the supplied string value for enum values.</param>
		/// <returns>Existence of a string value in the given enum type.</returns>
		public static bool IsStringDefined( System.Type enumType, string stringValue, bool ignoreCase )
        {
            return Parse( enumType, stringValue, ignoreCase ) != null;
        }
    }

    /// <summary>
	/// Represents a string value of an enumeration.
	/// </summary>
    public class StringValueAttribute: System.Attribute
    {
        private string _value;
		/// <summary>
		/// Initializes a new value of string.
		/// </summary>
		/// <param name="value">String value.</param>
        public StringValueAttribute( string value )
        {
            _value = value;
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }
    }

	/// <summary>
	/// Default storage for test setup final folder
	/// </summary>
	public class SettingLocationEndOne : StringSettingBase
	{
		static ArrayList mStaticList;

		#region Constructors
		public SettingLocationEndOne() : this( true )
		{
		}
		public SettingLocationEndOne( bool useStaticList ) : this( null, useStaticList )
		{
		}
		public SettingLocationEndOne( string[] initVals ) : this( initVals, false )
		{
		}

		public SettingLocationEndOne( string[] initVals, bool useStaticList ) :
			base( StringTypes.Filename, initVals, !useStaticList )
		{
			this.MaxLength = 24;
			// We will display nothing if the setting is not valid
			this.ShowOnBlank = string.Empty;
			this.AllowBlank = false;
			mbUseStaticList = useStaticList;
			msDefaultValue = Localizer.GetString( "Loc1" );

			int nIndex = 0;

			// this is already set since we didn't create the list
			if( this.List == null )
			{
				// Create and initialize the string-list (CreateList is false if user supplies List)
				if( initVals == null )
					List = new ArrayList();
				else
					List = new ArrayList( initVals );
			}

			if( List.Count <= 0 ) 
			{
				List.Add( Localizer.GetString( "Loc1" ) );
				List.Add( Localizer.GetString( "Loc2" ) );
				List.Add( Localizer.GetString( "Loc3" ) );
				List.Add( Localizer.GetString( "Loc4" ) );
			}
			if( List.Count <= nIndex ) nIndex = List.Count - 1;
			this.SelectedIndex = nIndex;
		}
		#endregion

		#region Properties


		protected override ArrayList List
		{
			get
			{
				if( mbUseStaticList )	return mStaticList;
				else							return base.List;
			}

			set
			{
				if( mbUseStaticList )	mStaticList = value;
				else							base.List = value;
			}
		}
		#endregion

		#region Overridden methods
		override protected void SetLabels()
		{
			LabelNoDots = Localizer.GetString( "strEnd_1" );
			Label = LabelNoDots + "...";
		}
		#endregion
	}

	/// <summary>
	/// Default storage for test setup final folder
	/// </summary>
	public class SettingLocationEndTwo : SettingLocationEndOne
	{
		#region Constructors
		public SettingLocationEndTwo() : this( true )
		{
		}
		public SettingLocationEndTwo( bool useStaticList ) :
			base( useStaticList )
		{
			msDefaultValue = Localizer.GetString( "Loc2" );

			if( List.Count > 1 )
				this.SelectedIndex = 1;
		}
		public SettingLocationEndTwo( string[] initVals ) : this( initVals, false )
		{
		}

		public SettingLocationEndTwo( string[] initVals, bool useStaticList ) :
			base( initVals, useStaticList )
		{
		}
		#endregion

		#region Overridden methods
		override protected void SetLabels()
		{
			LabelNoDots = Localizer.GetString( "strEnd_2" );
			Label = LabelNoDots + "...";
		}
		#endregion
	}
	/// <summary>
	/// Class to display user help - this is not a setting, but it is used to display a prompt in a setting viewer.
	/// </summary>
	public class StaticSetting : SettingBase
	{
		string msLabel;
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="label">label</param>
		public StaticSetting( string label )
		{
			msLabel = label;
		}
		
		/// <summary>
		/// Gets the prompt text.
		/// </summary>
		public override string Label { get { return msLabel; } }
		/// <summary>
		/// returns null.
		/// </summary>
		public override String Value { get { return null; } }
		/// <summary>
		/// readonly, always false.
		/// </summary>
		/// <returns>Always False</returns>
		public override Boolean Inc() { return false; }
		/// <summary>
		/// readonly, always false.
		/// </summary>
		/// <returns>Always False</returns>
		public override Boolean Dec() { return false; }
		///<summary>
		/// returns the label
		/// </summary>
		public override string ToString()
		{
			return Label;
		}
	}

	/// <summary>
	/// Setting that selects the current display view out of the available views.
	/// </summary>
	public class SettingView: IndexedSettingBase, ISettingView<Views>
	{
		private Views mPrevView;
		private List<Views> mValues = new List<Views>();

		public SettingView()
		{
		}
		public SettingView(Views[] availableViews)
			: this()
		{
			mValues = new List<Views>(availableViews);
			SelectedIndex = availableViews.Length - 1;
		}

		public override int Count
		{
			get { return mValues.Count; }
		}

		public override string Label
		{
			get { return Localizer.GetString("View"); }
		}

		public Views RawValue
		{
			get
			{
				return mValues[SelectedIndex];
			}
			set
			{
				if (SelectedIndex != -1 && mValues[SelectedIndex] == value) return;
				for (int i = 0; i < Count; i++)
					if (mValues[i] == value)
					{
						mPrevView = SelectedIndex != -1 ? mValues[SelectedIndex] : Views.NotSet;
						SelectedIndex = i;
						return;
					}
			}
		}

		public Views CurView
		{
			get { return RawValue; }
			set { RawValue = value; }
		}
		public Views PrevView
		{
			get { return mPrevView; }
			set { mPrevView = value; }
		}

		public bool IsTraceView
		{
			get { return mValues[SelectedIndex] == Views.Trace; }
		}
		public bool IsLSAView
		{
			get { return mValues[SelectedIndex] == Views.LSA; }
		}
		public bool IsTableView
		{
			get { return mValues[SelectedIndex] == Views.Table; }
		}
		public bool IsSummaryView
		{
			get { return mValues[SelectedIndex] == Views.Summary; }
		}
		public bool IsInfoView
		{
			get { return mValues[SelectedIndex] == Views.Info; }
		}
		public bool IsZoomView
		{
			get { return mValues[SelectedIndex] == Views.ZoomAdjust; }
		}
		public bool IsHomeView
		{
			get { return mValues[SelectedIndex] == Views.Home; }
		}

		public bool WasTraceView
		{
			get { return mPrevView == Views.Trace; }
		}
		public bool WasTableView
		{
			get { return mPrevView == Views.Table; }
		}
		public bool WasSummaryView
		{
			get { return mPrevView == Views.Summary; }
		}
		public bool WasInfoView
		{
			get { return mPrevView == Views.Info; }
		}
		public bool WasZoomView
		{
			get { return mPrevView == Views.ZoomAdjust; }
		}

		public List<Views> CurrentViews
		{
			get { return mValues; }
		}

		/// <summary>
		/// Returns Current string of setting
		/// </summary>
		protected override string GetValue( int index )
		{
			string ret;
			switch( mValues[index] )
			{
				case Views.Info: ret = Localizer.GetString( "strValue_TraceInfo" ); break;
				case Views.Table: ret = Localizer.GetString( "strValue_EventTable" ); break;
				case Views.Trace: ret = Localizer.GetString( "strValue_Trace" ); break;
				case Views.Summary: ret = Localizer.GetString( "strValue_Summary" ); break;
				default: ret = "???"; break;
			}
			return ret;
		}

		///<summary>
		/// Depending on a seed, returns the next appropiate view of setting
		///</summary>
		public Views NextView( bool toRight )
		{
			if( IsTraceView )
				return toRight ? Views.Table : Views.Info;
			if( IsTableView )
				return toRight ? Views.Summary : Views.Trace;
			if( IsSummaryView )
				return toRight ? Views.Info : Views.Table;
			if( IsInfoView )
				return toRight ? Views.Trace : Views.Summary;
			if( mValues[SelectedIndex] == Views.OPMDisplay )
				return toRight ? Views.OPMInfoPanel : Views.OPMReportViewer;
			if( mValues[SelectedIndex] == Views.OPMInfoPanel )
				return toRight ? Views.OPMReportViewer : Views.OPMDisplay;
			if( mValues[SelectedIndex] == Views.OPMReportViewer )
				return toRight ? Views.OPMDisplay : Views.OPMInfoPanel;
			if( mValues[SelectedIndex] == Views.ImageViewer )
				return toRight ? Views.VideoInfoPanel : Views.VideoDisplay;
			if(mValues[SelectedIndex] == Views.VideoDisplay )
				return toRight? Views.ImageViewer : Views.VideoInfoPanel;
			if(mValues[SelectedIndex] == Views.VideoInfoPanel )
				return toRight ? Views.VideoDisplay : Views.ImageViewer;
			if( IsZoomView )
				return Views.Trace;
			return mValues[SelectedIndex];
		}
		/// <summary>
		/// Returns a view by index.
		/// </summary>
		/// <param name="idx">index of valid view in settings. If value passed is out of bounds, current view is returned </param>
		public Views ByIdx( int idx )
		{
			int iEnd = mValues.Count;
			if( iEnd == 0 ) return Views.NotSet;
			if( idx < 0 || idx >= iEnd )
			{
				int index = SelectedIndex;
				idx = index >= 0 && index < mValues.Count ? index : 0;
			}
			return mValues[idx];
		}
	}
	/**********************************************************************************************/
	/// <summary>
	///   Base class for settings that hold a single value of the given type.
	/// </summary>
	public abstract class SettingBase<BASE_TYPE>: SettingBase
	{
		private BASE_TYPE mValue;

		public SettingBase( BASE_TYPE initVal) : this( initVal, "", "" ) { }
		public SettingBase( BASE_TYPE initVal, string labelNoDots, string label) : this( initVal, labelNoDots, label, "", "" ) { }
		public SettingBase( BASE_TYPE initVal, string labelNoDots, string label, string help, string helpTitle )
		{
			mValue = initVal;
			LabelNoDots = labelNoDots;
			Label = label;
			Help = help;
			HelpTitle = helpTitle;
		}
		/// <summary>
		/// Gets the current value of the setting as a string
		/// </summary>
		public override string Value
		{
			get { return mValue.ToString(); }
		}
		public virtual BASE_TYPE RawBaseValue { get { return mValue; } set { mValue = value; } }
		public override string ToString()
		{
			return mValue.ToString();
		}
	}
	#endregion
}
