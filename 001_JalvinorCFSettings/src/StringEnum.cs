/*
 * Maps enum members to display text. An instance is bound to one enum type by Init, which walks
 * the type's public static fields, builds a resource key per member and asks Localizer for its
 * text. Members that have text are returned as value/name pairs, and their text is stored in one
 * Hashtable shared by every instance and every enum type. The static GetStringValue overloads read
 * that cache first and fall back to Localizer or to the member name, so the text returned depends
 * on which enums have already been loaded. StringValueAttribute supplies fixed, non-localized text
 * for members such as format strings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace Jalvinor.CF.Settings
{
	#region StringEnum Declaration

	public class StringEnum : IGenericSettings
	{
		#region Static Data Items

        /// <summary>
        /// Every resource key starts with this prefix, followed by the enum type's short name, a
        /// separator and the member name.
        /// </summary>
        public const string LocalizerPrefix = "enum_";
		/// <summary>
		/// Separator used by Init's shorter overloads; the resource-name lookup in GetStringValue
		/// tries NEW_CONCAT_SEPARATOR first and falls back to this one.
		/// </summary>
		public const string OLD_CONCAT_SEPARATOR = ".";
        public const string NEW_CONCAT_SEPARATOR = "_";

		/// <summary>
		/// Display text keyed by boxed enum value, shared by all instances. Boxed enums compare by
		/// type and value, so DecimalSeparator.Dot and NumberGroupSeparator.Comma, both 0, stay
		/// separate entries.
		/// </summary>
		static Hashtable mStringValues = new Hashtable();

		#endregion // Static Data Items

		#region Data Items

		/// <summary>
		/// Null until Init runs; every instance method reads it.
		/// </summary>
		Type mUnderlyingType;
		/// <summary>
		/// Resource used when Init is called without a resource name.
		/// </summary>
		string msDefResourceName = "Jalvinor.CF.Settings.LocalizationFiles.localString";
		string msResourceName = string.Empty;
		string msConcatSeparator = OLD_CONCAT_SEPARATOR;

		#endregion // Data Items

		#region Construction
		/// <summary>
		/// Leaves the instance unbound; Init must run before GetListValues or GetStringValue can
		/// give a result.
		/// </summary>
		public StringEnum() { }

		public StringEnum(Type newType)
		{
			Init(newType);
		}

		public virtual void Init(Type enumType)
		{
			Init(enumType, msDefResourceName);
		}

		public virtual void Init(Type enumType, string resourceName)
		{
			Init(enumType, resourceName, OLD_CONCAT_SEPARATOR);
		}

		/// <summary>
		/// Binds the instance and fills the shared cache at once through GetListValues, discarding
		/// the returned list; a non-enum type throws ArgumentException.
		/// </summary>
		public virtual void Init(Type enumType, string resourceName, string concatSeparator)
		{
			msResourceName = resourceName;
			if (!enumType.IsEnum)
			{
                throw new ArgumentException(String.Format("Supplied type must be an Enum.  Type was {0}", enumType.ToString()));
			}

			mUnderlyingType = enumType;
			msConcatSeparator = concatSeparator;

			GetListValues();
		}

		#endregion // Construction

		#region Properties

		public Type UnderlyingType
		{
			get
			{
				return mUnderlyingType;
			}
		}

        private static string ConcatenateEnum(Type enumType, string name)
        {
            return ConcatenateEnum(enumType, name, OLD_CONCAT_SEPARATOR);
        }
		/// <summary>
		/// ConcatenateEnum: Concatenate an enum and one of its values together
		/// </summary>
		/// <param name="enumType">the underlying type of an Enum</param>
		/// <param name="name">the name of an item in the Enum</param>
		/// <returns>a concatenation of the two</returns>
		private static string ConcatenateEnum(Type enumType, string name, string concatSeparator)
		{
			// An empty name gives an empty key rather than a bare prefix.
			if (name == String.Empty)
				return String.Empty;

			string t_sConcatString;

            // For DateFormats and MonthDayYear this gives "enum_DateFormats.MonthDayYear" with "."
            // or "enum_DateFormats_MonthDayYear" with "_".
            t_sConcatString = LocalizerPrefix + enumType.Name + concatSeparator + name;

			return t_sConcatString;
		}

        /// <summary>
        /// Returns the string value associated with the enumerated value.
        /// </summary>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public string GetStringValue(string valueName)
		{
            Enum t_eValue;
            string t_sRetval = null;
            try
            {
                // Case-sensitive match that also accepts numeric text such as "1"; an unknown or
                // null name, or an unbound instance, throws here and the method returns null.
                t_eValue = (Enum)Enum.Parse(mUnderlyingType, valueName, false);
                // Uses the resource name given to Init, going through the shared cache first.
                t_sRetval = GetStringValue(msResourceName, t_eValue);
            }
            catch (Exception)
            {
            }
            return t_sRetval;
		}

		/// <summary>
		/// Collects StringValueAttribute text and skips members without the attribute; for
		/// DateFormats this yields "yyyy/MM/dd", "MM/dd/yyyy" and "dd/MM/yyyy".
		/// </summary>
		public Array GetStringValues()
		{
			ArrayList t_alStaticValues = new ArrayList();

			// get the stringvalue attributes for this enum type
			FieldInfo[] fi = mUnderlyingType.GetFields();
			foreach (FieldInfo f in fi)
			{
				StringValueAttribute[] attrs = f.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
				if (attrs.Length > 0)
				{
					t_alStaticValues.Add(attrs[0].Value);
				}
			}

			return t_alStaticValues.ToArray();
		}

		/// <summary>
		/// Returns one DictionaryEntry per member that has localized text: Key is the member's
		/// numeric value, Value is its name. Members without text are left out of both the list and
		/// the cache.
		/// </summary>
		public IList GetListValues()
		{
			ArrayList t_alList = new ArrayList();

            // The underlying integral type, such as Int32, so keys come back as plain numbers
            // rather than enum values.
            Type typeOfEnum = Enum.GetUnderlyingType(mUnderlyingType);

            // get the stringvalue attributes for this enum type
            FieldInfo[] fi = mUnderlyingType.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (FieldInfo f in fi)
			{
				Enum t_eLocEnum = (Enum)Enum.Parse(mUnderlyingType, f.Name, false);
                string t_sEnumName = ConcatenateEnum(mUnderlyingType, f.Name, msConcatSeparator);
                string t_sLocEnumValue = Localizer.GetString(msResourceName, t_sEnumName);
                // Here only null or empty text counts as missing.
                if (t_sLocEnumValue != null && t_sLocEnumValue != string.Empty)
				{
                    t_alList.Add(new DictionaryEntry(Convert.ChangeType(Enum.Parse(mUnderlyingType, f.Name, false), typeOfEnum, null), f.Name));
                    // Writes the cache when the member is absent, cached as null, or cached with
                    // different text, so binding again with another resource replaces earlier
                    // text.
                    bool shouldAdd = !mStringValues.ContainsKey(t_eLocEnum);
                    if(mStringValues.ContainsKey(t_eLocEnum))
                    {
                        string t_sValue = mStringValues[t_eLocEnum] as string;
                        shouldAdd = (null == t_sValue) || 
                                    t_sValue != t_sLocEnumValue ;
                    }
                    if (shouldAdd)
					{
                        mStringValues[t_eLocEnum] = t_sLocEnumValue;
					}
				}
			}

			return t_alList;
		}

		#endregion // Properties

		#region Methods

        /// <summary>
        /// True when Parse finds an entry for the bound type.
        /// </summary>
        public bool IsStringDefined(string stringValue)
        {
            return Parse(mUnderlyingType, stringValue) != null;
        }

        public bool IsStringDefined(string stringValue, bool ignoreCase)
        {
            return Parse(mUnderlyingType, stringValue, ignoreCase) != null;
        }

        /// <summary>
        /// Never calls Localizer: returns the cached text or, when nothing is cached, the member
        /// name, e.g. "Both" for BeeperSettings.Both. Text is present only after GetListValues or
        /// the resource-name overload has loaded it.
        /// </summary>
        public static string GetStringValue(Enum value)
		{
            string output = null;
            if (mStringValues.ContainsKey(value))
            {
                output = (mStringValues[value] as string).ToString();
                return output;
            }
            Type underlying = value.GetType();
            string uri = ConcatenateEnum(value.GetType(), value.ToString());
            return value.ToString();
		}
        /// <summary>
        /// Cache first; otherwise tries the "_" key, then the "." key if the first returned "???".
        /// Only a non-empty, non-"???" result is cached, but a "???" result is still returned to
        /// the caller.
        /// </summary>
        public static string GetStringValue(string resName, Enum value)
        {
            string output = null;
            if (mStringValues.ContainsKey(value))
            {
                output = (mStringValues[value] as string).ToString();
                return output;
            }
            Type underlying = value.GetType();
            string uri = ConcatenateEnum(value.GetType(), value.ToString(), NEW_CONCAT_SEPARATOR);
            output = Localizer.GetString(resName, uri);
            if (output == "???")
            {
                uri = ConcatenateEnum(value.GetType(), value.ToString(), OLD_CONCAT_SEPARATOR);
                output = Localizer.GetString(resName, uri);
            }
            if ((output != string.Empty) && (output != "???"))
			{
				mStringValues.Add(value, output);
            }
            return output;
        }

        /// <summary>
        /// Matches the member name exactly, with no localization; an unknown name returns
        /// default(T), the zero member, e.g. TestDirections.AToZ.
        /// </summary>
        public static T GetEnum<T>(string data) where T : struct
        {
            // The cast works because Parse returns either null or a boxed T.
            Nullable<T> result = (Nullable<T>)StringEnum.Parse(false, typeof(T), data);
            if (result == null)
                return default(T);
            return (T)result;
        }

        /// <summary>
        /// Like GetEnum, but on no match it returns false and leaves type unchanged.
        /// </summary>
        public static bool ParseEnumGeneric<T>(ref T type, string data) where T : struct
        {
            Nullable<T> result = (Nullable<T>)StringEnum.Parse(false, typeof(T), data);
            if (result == null)
                return false;
            type = (T)result;
            return true;
        }

        /// <summary>
        /// Returns the generic enum type values associated with the target enumerated type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> GetValues<T>()
        {
            List<T> output = new List<T>();

            Type type = typeof(T);

            // An enum's public static fields are its members; T must be an enum or Enum.Parse
            // throws.
            FieldInfo[] fi = type.GetFields(BindingFlags.Public | BindingFlags.Static);

            foreach (FieldInfo f in fi)
            {
                Enum value = (Enum)Enum.Parse(type, f.Name, false);
                T that = (T)Convert.ChangeType(value, type, null);
                output.Add(that);
            }

            return output;
        }

		/// <summary>
		/// With localize false, compares member names with exact, case-sensitive equality and
		/// returns the boxed member or null; with localize true it defers to the cache-based
		/// overload.
		/// </summary>
		public static object Parse(bool localize, Type type, string stringValue)
		{
			if (localize)
				return Parse(type, stringValue);

			FieldInfo[] fi = type.GetFields(BindingFlags.Public | BindingFlags.Static);
			foreach (FieldInfo f in fi)
			{
				if (f.Name == stringValue)
				{
					// The argument is ignored for a static field.
					return f.GetValue(type);
				}
			}
            return null;
		}

        public static object Parse(Type type, string stringValue)
        {
            return Parse(type, stringValue, false);
        }

        /// <summary>
        /// Throws for non-enum types; otherwise returns the cached member of that type whose text
        /// matches stringValue, or null.
        /// </summary>
        public static object Parse(Type type, string stringValue, bool ignoreCase)
        {
            if (!type.IsEnum)
            {
                throw new ArgumentException(String.Format("Supplied type must be an Enum.  Type was {0}", type.ToString()));
            }

            foreach (DictionaryEntry entry in mStringValues)
            {
                if (entry.Key.GetType() == type && string.Compare(entry.Value as string, stringValue, ignoreCase) == 0)
                {
                    return entry.Key;
                }
            }
            return null;
        }

        public static bool IsStringDefined(Type enumType, string stringValue)
        {
            return Parse(enumType, stringValue) != null;
        }

        public static bool IsStringDefined(Type enumType, string stringValue, bool ignoreCase)
        {
            return Parse(enumType, stringValue, ignoreCase) != null;
        }
		#endregion //Methods
	}
	#endregion //StringEnum

    /// <summary>
    /// Attaches fixed text to an enum member; unlike StringEnum's cache, this text is never
    /// localized.
    /// </summary>
    public class StringValueAttribute : System.Attribute
    {

        private string _value;

        public StringValueAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Reads the attribute on the member named by ToString, e.g. DateSeparator.Hyphen gives
        /// "-". A member without the attribute, or a value whose ToString is not a single member
        /// name, such as (BeeperSettings)7 giving "7", falls back to ToString.
        /// </summary>
        public static string GetStringValue(System.Enum enumVal)
        {

            // Get the type
            Type type = enumVal.GetType();

            // Get member info for the this enum value
            MemberInfo[] memInfo = type.GetMember(enumVal.ToString());

            // See if we got a match
            if (memInfo != null && memInfo.Length > 0)
            {

                // Look for our string value attribute
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(StringValueAttribute), false);
                
                // See if records were returned
                if (attrs != null && attrs.Length > 0)
                {
                    
                    // Return stored value
                    return ((StringValueAttribute)attrs[0]).Value;
                }
            }

            // No match return the enum name
            return enumVal.ToString();
        }
    }
}
