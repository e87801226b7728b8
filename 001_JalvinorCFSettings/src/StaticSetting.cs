/*
 * Holds a fixed line of text for a settings screen: it has no value, Inc and Dec always return
 * false, and ToString gives the label passed to the constructor.
 */
namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// Keyless setting used as informational text.
    /// </summary>
    public class StaticSetting : SettingBase
    {
        public StaticSetting(string label)
        {
            msLabel = label;
        }

        /// <summary>
        /// Read-only and backed by this class's own field, so the label is fixed at construction.
        /// </summary>
        public override string Label
        {
            get
            {
                return msLabel;
            }
        }

        public override string Value
        {
            get
            {
                return null;
            }
        }

        #region Overrides

        public override bool Inc()
        {
            return false;
        }

        public override bool Dec()
        {
            return false;
        }

        public override string ToString()
        {
            return Label;
        }
        #endregion
        #region Fields
        string msLabel;
        #endregion
    }
}
