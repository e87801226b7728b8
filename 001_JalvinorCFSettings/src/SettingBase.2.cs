/*
 * Wraps a single value of any type as a setting. Value gives the value's plain ToString, and
 * ToString applies DisplayFormat when one is set. RawBaseValue reads and writes the value
 * directly, with no validation and no change event. Formatting errors are logged, and the plain
 * text is returned instead.
 */
using System;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.Settings {

    /// <summary>
    /// Used to generically create a setting whose altered type is based on an argument.  
    /// </summary>
    /// <typeparam name="BASE_TYPE">The base type of the object the setting is based on.</typeparam>
    public abstract class SettingBase<BASE_TYPE> : SettingBase {

        public SettingBase(BASE_TYPE initVal)
            : this(initVal, "") { }

        public SettingBase(BASE_TYPE initVal, string label)
            : this(initVal, label, "", "") { }

        /// <summary>
        /// The shorter constructors pass empty strings for the label, help and help title.
        /// </summary>
        public SettingBase(BASE_TYPE initVal, string label, string help, string helpTitle) {
            mValue = initVal;
            Label = label;
            Help = help;
            HelpTitle = helpTitle;
        }

        #region Properties/Methods
        public override string Value
        {
            get
            {
                return mValue.ToString();
            }
        }

        /// <summary>
        /// This is the value of whatever setting is currently set.
        /// </summary>
        public virtual BASE_TYPE RawBaseValue {
            get {
                return mValue;
            }
            set {
                mValue = value;
            }
        }

        /// <summary>
        /// Set to custom format string. 
        /// </summary>
        public string DisplayFormat {
            get {
                return msFormat;
            }
            set {
                msFormat = value;
            }
        }
        #endregion Properties/Methods
        #region Overrides
        public override string ToString() {
            // DisplayFormat is a composite format such as {0:0.00}, which gives 1.50 for 1.5 with
            // a period as decimal separator; a bare 0.00 has no placeholder and comes back as
            // literal text.
            if (msFormat != string.Empty)
                try {
                    return string.Format(Localizer.FormatProvider, msFormat, mValue);
                } catch (Exception e) {
                    ExceptionLogger.AddToDefLog(e);
                }
            return mValue.ToString();
        }
        #endregion Overrides
        #region Fields
        protected string msFormat = string.Empty;
        BASE_TYPE mValue;
        #endregion
    }
}
