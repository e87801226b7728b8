/*
 * Contract SettingView implements for Views: the current and previous view, the list of available
 * views, and Dec and Inc, which SettingView inherits from IndexedSettingBase.
 */
using System.Collections.Generic;

namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// a type of indexed setting that maintains the currently
    /// selected index and the list of available indexes so
    /// determining the next available view is predictable.
    /// </summary>
    /// <typeparam name="ENUM_TYPE"></typeparam>
    public interface ISettingView<ENUM_TYPE>
    {
        ENUM_TYPE CurView { get; set; }
        ENUM_TYPE PrevView { get; set; }

        List<ENUM_TYPE> CurrentViews { get; }

        bool Dec();
        bool Inc();
    }
}
