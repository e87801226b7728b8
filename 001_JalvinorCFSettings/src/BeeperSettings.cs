/*
 * Declares the enums for alerts, date and decimal formatting, event detection, threshold groups,
 * filename building and filtering, plus IGenericSettings, the contract StringEnum fulfils. Members
 * tagged with StringValueAttribute carry literal format text, read by
 * StringValueAttribute.GetStringValue or StringEnum.GetStringValues.
 */
using System;

namespace Jalvinor.CF.Settings
{
    #region BeeperSettings Declaration
    public enum BeeperSettings
    { 
        None    = 0,
        Audible = 1,
        Visible = 2,
        /// <summary>
        /// Value 3, so (setting &amp; Audible) != 0 holds for both Audible and Both.
        /// </summary>
        Both    = (Audible | Visible)
    };
    #endregion // BeeperSettings Declaration

    #region DateFormats Declaration
    public enum DateFormats
	{
		/// <summary>
		/// Standard .NET custom date patterns, usable directly with DateTime.ToString.
		/// </summary>
		[StringValueAttribute("yyyy/MM/dd")]
		YearMonthDay = 0,
		[StringValueAttribute("MM/dd/yyyy")]
		MonthDayYear = 1,
		[StringValueAttribute("dd/MM/yyyy")]
		DayMonthYear = 2	
	};
	#endregion // DateFormats Declaration

    #region DateSeparator Declaration
    public enum DateSeparator
	{
		[StringValueAttribute("/")]
		Slash = 0,
		[StringValueAttribute("-")]
		Hyphen = 1,
		[StringValueAttribute(".")]
		Dot = 2
	};
	#endregion // DateSeparator Declaration

	#region DecimalSeparator Declaration
	/// <summary>
	/// Dot is 0 here but 1 in NumberGroupSeparator, so zeroed settings give "." decimals with ","
	/// grouping.
	/// </summary>
	public enum DecimalSeparator
	{
		[StringValueAttribute(".")]
		Dot = 0,
		[StringValueAttribute(",")]
		Comma = 1
	};
	#endregion // DecimalSeparator Declaration

    #region EventModes Declaration
    public enum EventModes
    {
        None = 0,
        StartEnd = 1,
        Auto = 2
    };
    #endregion // EventModes Declaration

    #region EventThresholdGroups Declaration
    public enum EventThresholdGroups
    {
        MM_Default,
        MM_User,
        SM_Default,
        SM_User,
        User
    }
    #endregion // EventThresholdGroups Declaration

    #region FilenameConstructs Declaration
    public enum FilenameConstructs
    {
        CableFiberNum = 0,
        EndTwoSiteFiberNum = 1
    }


    #endregion // FilenameConstructs Declaration

    #region Filters Declaration
    public enum Filters
    {
        Off = 0,
        On = 1
    };
    #endregion // Filters Declaration

    #region IGenericSettings Declaration
    public interface IGenericSettings
    {
        Type UnderlyingType	{ get; }
        /// <summary>
        /// In StringEnum, GetStringValue returns null until Init has bound a type.
        /// </summary>
        void Init(Type newType);
        string GetStringValue(string valueName);
    } 
    #endregion // IGenericSettings Declaration
}
