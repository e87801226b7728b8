/*
 * Serves NumberFormatInfo and DateTimeFormatInfo objects built from a
 * LocalizedFormatProviderParameters value, so .NET formatting calls given this provider use its
 * separators and patterns instead of a culture's. The constructor creates the two info objects
 * once, and afterwards they are only changed in place. SetFormats maps each enum in the parameters
 * to its string through StringValueAttribute and writes those strings into them. Because the same
 * objects are reused, anyone holding NumberFormat or DateTimeFormat sees later SetFormats changes.
 * AM and PM designators come from Localizer.CurrentCulture, which ties this type to the
 * Localizer's state.
 */
using System;
using System.Globalization;

namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// Provides a format for numbers and dates for a specific localization.
    /// This allows custom formatting outside of CultureInfo.
    /// </summary>
    public class LocalizedFormatProvider : IFormatProvider
    {
        public LocalizedFormatProvider(LocalizedFormatProviderParameters formatParams)
        {
            // The info objects must exist before SetFormats runs, since it writes into them rather
            // than replacing them.
            mNumInfo = new NumberFormatInfo();
            mDateInfo = new DateTimeFormatInfo();
            SetFormats(formatParams);
        }

        #region IFormatProvider Members
        public virtual NumberFormatInfo NumberFormat
        {
            get { return mNumInfo; }
        }

        public virtual DateTimeFormatInfo DateTimeFormat
        {
            get { return mDateInfo; }
        }

        /// <summary>
        /// Returns the format parameters used for display
        /// </summary>
        public LocalizedFormatProviderParameters FormatParams
        {
            get { return mFormatParams; }
        }

        /// <summary>
        /// Gets a format used for parsing or formatting currency, number or date data.
        /// </summary>
        /// <param name="formatType">
        /// The type used to specify the format requested. 
        /// </param>
        /// <returns>the matching format info, or null if the type is not supported</returns>
        public object GetFormat(Type formatType)
        {
            // Only these two types are served; formatting code that asks for any other type
            // receives null.
            if (formatType == typeof(NumberFormatInfo))
                return this.NumberFormat;
            if (formatType == typeof(DateTimeFormatInfo))
                return this.DateTimeFormat;

            // formatType is not NumberFormatInfo or DateTimeFormatInfo 
            return null;
        }
        #endregion

        /// <summary>
        /// Replace the internal format info with the parameters specified. This allows dynamic
        /// changing of the parameters used for formatting numbers and dates.
        /// </summary>
        /// <param name="formatParams"></param>
        public void SetFormats(LocalizedFormatProviderParameters formatParams)
        {
            // The parameters object is kept by reference, so FormatParams returns exactly what was
            // passed, and that is what Localizer writes to the settings file.
            mFormatParams = formatParams;
            SetFormats(formatParams.DecimalSeparator,
            formatParams.NumberGroupSeparator,
            formatParams.DateSeparator,
            formatParams.DateFormat,
            formatParams.TimeFormat);
        }

        private void SetFormats(DecimalSeparator decimalSep, NumberGroupSeparator numGrpSep, DateSeparator dateSep, DateFormats dateFmt, TimeFormats timeFmt)
        {
            string decSep = StringValueAttribute.GetStringValue(decimalSep);
            string numSep = StringValueAttribute.GetStringValue(numGrpSep);
            string datSep = StringValueAttribute.GetStringValue(dateSep);
            string datFmt = StringValueAttribute.GetStringValue(dateFmt);
            string timFmt = StringValueAttribute.GetStringValue(timeFmt);

            // Only HourMinute24 counts as 24-hour; every other time format keeps AM and PM
            // designators.
            bool is24Hr = (timeFmt == TimeFormats.HourMinute24);
            SetFormats(datFmt, datSep, timFmt, decSep, numSep, is24Hr);
        }

        private void SetFormats(string dateFormat, string dateSeparator, string timeFormat, string decimalSep, string numGroupSep, bool is24HourTime)
        {
            // The group and decimal separators are applied together to the number, currency and
            // percent formats, and skipped entirely if either string is null.
            if (numGroupSep != null && decimalSep != null)
            {
                this.NumberFormat.NumberGroupSeparator = numGroupSep;
                this.NumberFormat.NumberDecimalSeparator = decimalSep;

                this.NumberFormat.CurrencyGroupSeparator = numGroupSep;
                this.NumberFormat.CurrencyDecimalSeparator = decimalSep;

                this.NumberFormat.PercentGroupSeparator = numGroupSep;
                this.NumberFormat.PercentDecimalSeparator = decimalSep;
            }

            // The short date pattern and the date separator are likewise applied only as a pair.
            if (dateFormat != null && dateSeparator != null)
            {
                this.DateTimeFormat.ShortDatePattern = dateFormat;
                this.DateTimeFormat.DateSeparator = dateSeparator;
            }

            if (timeFormat != null)
            {
                this.DateTimeFormat.ShortTimePattern = timeFormat;

                // A 24-hour pattern gets empty designators, so a tt token prints nothing;
                // otherwise they are copied from Localizer.CurrentCulture, which must be non-null
                // at that point.
                if (is24HourTime)
                {
                    this.DateTimeFormat.AMDesignator = string.Empty;
                    this.DateTimeFormat.PMDesignator = string.Empty;
                }
                else
                {
                    this.DateTimeFormat.AMDesignator = Localizer.CurrentCulture.DateTimeFormat.AMDesignator;
                    this.DateTimeFormat.PMDesignator = Localizer.CurrentCulture.DateTimeFormat.PMDesignator;
                }
            }
        }


        private NumberFormatInfo mNumInfo;
        private DateTimeFormatInfo mDateInfo;
        private LocalizedFormatProviderParameters mFormatParams;
    }
}
