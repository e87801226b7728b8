/*
 * Bundles the user's number, date and time formatting choices into one value. Also declares enums
 * shared across the library: result item kinds, list state, string kinds, test direction, version
 * kinds, screens and wrap modes. The separator and format enums attach their literal text with
 * StringValueAttribute.
 */
using System;

namespace Jalvinor.CF.Settings
{
#region LocalizedFormatProviderParameters Declaration
    /// <summary>
    /// A struct, so assignment copies all five choices; its default is every zero member: Dot
    /// decimals, Comma grouping, Slash, YearMonthDay and HourMinute12.
    /// </summary>
    public struct LocalizedFormatProviderParameters
    {
        public DecimalSeparator		DecimalSeparator;
        public NumberGroupSeparator NumberGroupSeparator;
        public DateSeparator		DateSeparator;
        public DateFormats          DateFormat;
        public TimeFormats          TimeFormat;
    };
	#endregion // LocalizedFormatProviderParameters Declaration
	#region NumberGroupSeparator Declaration
	public enum NumberGroupSeparator
	{
		[StringValueAttribute(",")]
		Comma = 0,
		[StringValueAttribute(".")]
		Dot = 1
	};
	#endregion // NumberGroupSeparator Declaration

    #region ResultsItemType Declaration
    public enum ResultsItemType
    {
        /// <summary>
        /// Numbered 0 to 19 in order, so None is 19 and an uninitialised value reads as Drive.
        /// </summary>
        Drive = 0, Card, Folder, Job, Route, Cable, Fiber, Trace, TraceAZ, TraceZA, TraceBackup, TraceM, TraceAZM, TraceZAM, OPM, AT, Image, ImageAZ, ImageZA, None
    }
    #endregion // ResultsItemType Declaration

    #region SettingState Declaration

    public enum SettingState
    {
        NonStaticItem = 0,
        /// <summary>
        /// SettingLocationEndOne marks its supplied and default entries with this value.
        /// </summary>
        StaticListItem = 1
    }
    #endregion // SettingState Declaration

    #region StringTypes Declaration
    /// <summary>
    /// StringTypes
    /// </summary>
    public enum StringTypes
    {
        String = 0,
        /// <summary>
        /// Location ends use Filename; SettingMessage uses String.
        /// </summary>
        Filename
    }
    #endregion // StringTypes Declaration

    #region TestDirections Declaration
    public enum TestDirections
    {
        AToZ = 0,
        ZToA,
        Bidirectional,
    }
    #endregion // TestDirections Declaration

    #region TimeFormats Declaration
	/// <summary>
	/// TimeFormats
	/// </summary>
	public enum TimeFormats
    {
        /// <summary>
        /// 12-hour time with an AM/PM designator; the 24-hour form below has no leading zero on the
        /// hour.
        /// </summary>
        [StringValueAttribute("hh:mm tt")]
        HourMinute12 = 0,
        [StringValueAttribute("H:mm")]
        HourMinute24
    }
    #endregion // TimeFormats Declaration

    #region VersionTypes Declaration
    /// <summary>
    /// VersionTypes
    /// </summary>
    public enum VersionTypes
    {
        None = 0,
        Application,
        PowerFirmware,
        PowerInterface,
        OS,
        InstrumentInterface,
        InstrumentFirmware,
        InstrumentOther,
        CPLD,
        FPGA,
        Config,
        DISPLAY,
        DATA_FORMAT,
        DataVersion
    }
    #endregion // VersionTypes Declaration

    #region Views Declaration
    public enum Views
    {
        /// <summary>
        /// The zero value; SettingView.ByIdx returns it for an empty view list.
        /// </summary>
        NotSet = 0,
        Home,
        Trace,
        Table,
        Info,
        Summary,
        ZoomAdjust,
        LSA,
        FullScreen,
        OPMDisplay,
        OPMReportViewer,
        OPMInfoPanel,
        VideoDisplay,
        ImageViewer,
        VideoInfoPanel,
        TestSettings,
        EventSettings,
        FileSettings,
        GeneralSettings,
        DSPSettings,
    }
    #endregion // Views Declaration

    #region WrapModes Declaration
    public enum WrapModes
    {
        /// <summary>
        /// SettingView selects NoWrap whenever it holds exactly one view.
        /// </summary>
        NoWrap = 0,
        WrapNoBeep,
        WrapWithBeep
    } ;
    #endregion // WrapModes Declaration
}
