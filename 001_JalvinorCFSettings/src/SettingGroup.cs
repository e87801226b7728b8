/*
 * Base for groups of setting points chosen by position, where entry DefIndex (0) is the default
 * group and UserIndex (1) the user group; GetValue returns an empty string, so Value, Values and
 * DisplayValue carry no text.
 */
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// this class encapsulate setting points for default and user(which could
    /// be updated at runtime).
    /// </summary>
    public abstract class SettingGroup<T> : IndexedSettingBase<T, int>
    {
        /// <summary>
        /// Selecting index 0 changes nothing after the base constructor, but an empty array makes
        /// it throw ArgumentException.
        /// </summary>
        public SettingGroup(T[] sg) : base(sg, string.Empty, WrapModes.WrapNoBeep) 
        { this.SelectedIndex = 0; }

        /// <summary>
        /// we are not worry about this here.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>empty string no matter what</returns>
        protected override string GetValue(int index)
        { return string.Empty; }

        /// <summary>
        /// Required by any subclass to be able to save/restore setting group
        /// </summary>
        public static int UserIndex { get { return 1; } }
        public static int DefIndex { get { return 0; } }
    } // end class SettingGroup
} // end namespace
