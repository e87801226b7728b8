/*
 * Defines the common contract for a screen setting: a display string, Inc and Dec steps, and two
 * events. Derived settings call Validate before changing anything. Validate raises Validating, and
 * any handler can veto the change by setting Cancel. After the change they call OnSettingChanged,
 * which stays silent while SettingChangedEventEnabled is false. Labels come from a per-key
 * dictionary that falls back to the single default label. Help text, help title and key are stored
 * alongside for the screen that shows the setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Jalvinor.CF.Settings
{
    public abstract class SettingBase
    {
        /// <summary>
        /// Only OnSettingChanged checks this flag; Validating is still raised while it is false.
        /// </summary>
        protected bool mSettingChangedEventEnabled = true;

        public abstract string Value { get; }

        public abstract bool Inc();

        public abstract bool Dec();

        public event CancelEventHandler Validating;
        protected void OnValidating(object sender, CancelEventArgs e)
        {
            if (Validating != null) { Validating(sender, e); }
        }

        public event EventHandler SettingChanged;
        protected void OnSettingChanged(object sender, EventArgs e)
        {
            if (SettingChanged != null && mSettingChangedEventEnabled) { SettingChanged(sender, e); }
        }

        Dictionary<string, string> mLabels = new Dictionary<string, string>();

        public bool NewItemIconEnabled
        {
            get
            {
                return mNewIconsEnabled;
            }
            set
            {
                mNewIconsEnabled = value;
            }
        }		
        
        public string HelpTitle 
        {
            get
            {
                return msHelpTitle;
            }
            set
            {
                msHelpTitle = value;
            }
        }

        public string Help 
        {
            get
            {
                return msHelp;
            }
            set
            {
                msHelp = value;
            }
        }

        public bool SettingChangedEventEnabled
        {
            get
            {
                return mSettingChangedEventEnabled;
            }
            set
            {
               mSettingChangedEventEnabled = value;
            }
        }

        public string Key
        {
            get
            {
                return msKey;
            }
            set
            {
                msKey = value;
            }
        }

        /// <summary>
        /// Returns the label stored for key, or the default Label when none was set for that key,
        /// so an unknown key never throws.
        /// </summary>
        public string GetLabel(string key)
        {
            if (mLabels.ContainsKey(key))
                return mLabels[key];
            return msLabel;
        }

        public void SetLabel(string key, string label)
        {
            if (mLabels.ContainsKey(key))
                mLabels[key] = label;
            else
                mLabels.Add(key, label);
        }

        private string msLabel;

        public virtual string Label
        {
            get
            {
                return msLabel;
            }
            set
            {
                msLabel = value;
            }
        }

        private string msLabelNoDots;

        /// <summary>
        /// The label without the trailing dots (older settings screens set both).
        /// </summary>
        public virtual string LabelNoDots
        {
            get
            {
                return msLabelNoDots;
            }
            set
            {
                msLabelNoDots = value;
            }
        }

        /// <summary>
        /// Starts with Cancel false, so with no handler attached the change is allowed; a handler
        /// that sets Cancel to true makes this return false.
        /// </summary>
        protected virtual bool Validate()
        {
            CancelEventArgs args = new CancelEventArgs(false);
            OnValidating(this, args);
            return !args.Cancel;
        }		
        #region Overrides
        /// <summary>
        /// Derived constructors call this, so an override runs before the body of the more derived
        /// constructor has set its fields.
        /// </summary>
        protected virtual void SetLabels()
        {
            Label = string.Empty;
        }

        public override string ToString()
        {
            return Value;
        }

        #endregion Overrides
        #region Fields
        private string msHelpTitle;
        private string msHelp;
        private bool mNewIconsEnabled;
        private string msKey;
        #endregion
    }
}
