/*
 * Turns a power reading into display text for report cells. Invalid, high and low readings become
 * the localized N/A, high or low words. Any other reading is formatted with the given format
 * string, as a loss against the reference when the reference is valid.
 */
using System;
using System.Xml.Serialization;
using Jalvinor.CF;
using Jalvinor.TRM.AppSettings;

using Jalvinor.CF.IO;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.Instrument;

namespace Jalvinor.TRM.RulesSelection
{
    public abstract class General
    {
        public static String FormatPowerMeasurement(Double power, Double reference, Boolean formatAsLoss, String format)
        {
            String str = String.Empty;

            if (!MeasurementBase.IsValidReading(power))
            {
                str = Properties.Resources.txtNA;
            }
            else
                if (MeasurementBase.IsHigh(power))
                {
                    str = Properties.Resources.txtHigh;
                }
                else
                    if (MeasurementBase.IsLow(power))
                    {
                        str = Properties.Resources.txtLow;
                    }
                    else
                    {
                        Double calc = power;

                        if (MeasurementBase.IsValidReading(reference))
                        {
                            // With a valid reference the result is reference minus power, so
                            // reference -10.0 and power -13.5 with "0.00" give "3.50".
                            // formatAsLoss only matters when the reference is invalid: then the
                            // raw power gets " dBm" and the not-set notice appended.
                            calc = reference - power;
                        }
                        str = calc.ToString(format);

                        if (formatAsLoss && !MeasurementBase.IsValidReading(reference))
                        {
                            str += " dBm " + Jalvinor.TRM.RulesSelection.Properties.Resources.Ref_Not_Set;
                        }
                    }
            return str;
        }
    }
}
