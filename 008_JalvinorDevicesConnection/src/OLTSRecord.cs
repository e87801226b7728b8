/*
 * Holds one loss-test record parsed from a comma-separated line: two fiber numbers, two
 * wavelengths, eight loss readings and a timestamp. Init reads the fields by position, builds the
 * timestamp from the day, month, year, hour and minute parts, and marks the record single or dual
 * from which fiber numbers are positive. Clear sets the starting state the constructor relies on,
 * with every loss at positive infinity so an unread loss stays distinct from a zero reading.
 */
using System;
using Jalvinor.CF;
using System.Globalization;

namespace Jalvinor.Devices.Connection
{
    public class OLTSRecord
    {
        /// <summary>
        /// Init only ever sets these flags to true; Clear is the only place they return to false.
        /// </summary>
        private bool mbDualUnit;
        private bool mbSingleUnit;
        private int miFiberNumber1;
        private int miWavelength1;
        private double mfLoss1MR1;
        private double mfLoss1RM1;
        private int miWavelength2;
        private double mfLoss1MR2;
        private double mfLoss1RM2;
        private int miFiberNumber2;
        private double mfLoss2MR1;
        private double mfLoss2RM1;
        private double mfLoss2MR2;
        private double mfLoss2RM2;
        /// <summary>
        /// Date parts are kept as raw text until Init joins them; only the day is stored as a
        /// number.
        /// </summary>
        private string msYear;
        private string msMonth;
        private int miDay;
        private string msHour;
        private string msMinutes;
        private DateTime mdTimeStamp;

        /// <summary>
        /// Positions of the fields in a record line, which Init switches on; day comes before
        /// month and year.
        /// </summary>
        public enum OLTSRecordIndex
        {
            OLTS_FiberNum1 = 0,
            OLTS_WaveLen1 = 1,
            OLTS_FN1MR1 = 2,
            OLTS_FN1RM1 = 3,
            OLTS_WaveLen2 = 4,
            OLTS_FN1MR2 = 5,
            OLTS_FN1RM2 = 6,
            OLTS_FiberNum2 = 7,
            OLTS_FN2MR1 = 8,
            OLTS_FN2RM1 = 9,
            OLTS_FN2MR2 = 10,
            OLTS_FN2RM2 = 11,
            OLTS_Day = 12,
            OLTS_Month = 13,
            OLTS_Year = 14,
            OLTS_Hour = 15,
            OLTS_Min = 16
        }

        public int FiberNumber1 
        {
            get
            {
                return miFiberNumber1;
            }
            set
            {
                miFiberNumber1 = value;
            }
        }

        public int Wavelength1
        {
            get
            {
                return miWavelength1;
            }
            set
            {
                miWavelength1 = value;
            }
        }

        public int Wavelength2
        {
            get
            {
                return miWavelength2;
            }
            set
            {
                miWavelength2 = value;
            }
        }

        public double Loss1MR1
        {
            get
            {
                return mfLoss1MR1;
            }
            set
            {
                mfLoss1MR1 = value;
            }
        }
        
        public double Loss1RM1
        {
            get
            {
                return mfLoss1RM1;
            }
            set
            {
                mfLoss1RM1 = value;
            }
        }

        public double Loss1MR2
        {
            get
            {
                return mfLoss1MR2;
            }
            set
            {
                mfLoss1MR2 = value;
            }
        }

        public double Loss1RM2
        {
            get
            {
                return mfLoss1RM2;
            }
            set
            {
                mfLoss1RM2 = value;
            }
        }

        public int FiberNumber2
        {
            get
            {
                return miFiberNumber2;
            }
            set
            {
                miFiberNumber2 = value;
            }
        }

        public double Loss2MR1
        {
            get
            {
                return mfLoss2MR1;
            }
            set
            {
                mfLoss2MR1 = value;
            }
        }

        public double Loss2RM1
        {
            get
            {
                return mfLoss2RM1;
            }
            set
            {
                mfLoss2RM1 = value;
            }
        }

        public double Loss2MR2
        {
            get
            {
                return mfLoss2MR2;
            }
            set
            {
                mfLoss2MR2 = value;
            }
        }

        public double Loss2RM2
        {
            get
            {
                return mfLoss2RM2;
            }
            set
            {
                mfLoss2RM2 = value;
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return mdTimeStamp;
            }
            set
            {
                mdTimeStamp = value;
            }
        }

        public OLTSRecord()
        {
            this.Clear();
        }

        public void Init(string sbuffer)
        {
            char[] delimiters = {','};
            int iCount = 0;
            // Position alone decides a field's meaning, so the index advances for empty fields
            // too: in "3,1,,0.5" the empty third field leaves Loss1MR1 as it was and 0.5 goes to
            // Loss1RM1.
            string[] fields = sbuffer.Split(delimiters);
            foreach(string field in fields)
            {
                Console.WriteLine("Field read = " + field + "; count = " + iCount);
                // Empty fields are skipped without conversion, so the value from Clear or from an
                // earlier Init survives.
                if (field.Length > 0)
                {
                    try
                    {
                        switch ((OLTSRecordIndex)iCount)
                        {
                            case OLTSRecordIndex.OLTS_FiberNum1:
                                miFiberNumber1 = Convert.ToInt32(field);
                                break;
                            case OLTSRecordIndex.OLTS_WaveLen1:
                                miWavelength1 = Convert.ToInt32(field);
                                break;
                            case OLTSRecordIndex.OLTS_FN1MR1:
                                // Losses parse with the invariant culture, so a dot is always the
                                // decimal mark and "0.35" reads as 0.35 on any system, while the
                                // integer fields use the current culture.
                                mfLoss1MR1 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_FN1RM1:
                                mfLoss1RM1 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_WaveLen2:
                                miWavelength2 = Convert.ToInt32(field);
                                break;
                            case OLTSRecordIndex.OLTS_FN1MR2:
                                mfLoss1MR2 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_FN1RM2:
                                mfLoss1RM2 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_FiberNum2:
                                miFiberNumber2 = Convert.ToInt32(field);
                                break;
                            case OLTSRecordIndex.OLTS_FN2MR1:
                                mfLoss2MR1 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_FN2RM1:
                                mfLoss2RM1 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_FN2MR2:
                                mfLoss2MR2 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_FN2RM2:
                                mfLoss2RM2 = Convert.ToDouble(field, CultureInfo.InvariantCulture);
                                break;
                            case OLTSRecordIndex.OLTS_Day:
                                miDay = Convert.ToInt32(field);
                                break;
                            case OLTSRecordIndex.OLTS_Month:
                                msMonth = field;
                                break;
                            case OLTSRecordIndex.OLTS_Year:
                                msYear = field;
                                break;
                            case OLTSRecordIndex.OLTS_Hour:
                                msHour = field;
                                break;
                            case OLTSRecordIndex.OLTS_Min:
                                msMinutes = field;
                                break;
                        }
                    }
                    catch
                    {
                        // A field that fails to convert is logged and skipped, and the loop
                        // continues, so one bad value does not lose the rest of the record.
                        Console.WriteLine("OLTSRecord.Init: Unable to convert item " + field + " at index: " + iCount + ". Continuing to next item in buffer");
                    }
                }
                ++iCount;
            }
            // The parts join as "day month year hour:minutes" and are parsed with the current
            // culture, read day before month; if the date fields are absent the string holds only a zero day, blanks and
            // a colon, and DateTime.Parse throws out of Init after every other field is already
            // stored.
            string sDateTime = miDay + " " + msMonth + " " + msYear + " " + msHour + ":" + msMinutes;
            CultureInfo oDayFirstCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            oDayFirstCulture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            mdTimeStamp = DateTime.Parse(sDateTime, oDayFirstCulture);

            // A positive fiber 1 with fiber 2 zero or negative marks a single-unit record, and any
            // positive fiber 2 marks dual whatever fiber 1 is: 3 and 0 gives single, 3 and 4 gives
            // dual, and both zero sets neither flag.
            if (miFiberNumber1 > 0 && miFiberNumber2 <= 0)
            {
                mbSingleUnit = true;
            }
            else if (miFiberNumber2 > 0)
            {
                mbDualUnit = true;
            }
            Console.WriteLine("Rec date/time = " + mdTimeStamp + "; Single unit = " + mbSingleUnit + "; Dual unit = " + mbDualUnit);
        }

        /// <summary>
        /// Init never calls this, so a record reused for a new line needs Clear first or empty
        /// fields carry over the previous line's values.
        /// </summary>
        public void Clear()
        {
            mbDualUnit = false;
            mbSingleUnit = false;
            miFiberNumber1 = 0;
            miWavelength1 = 0;
            miWavelength2 = 0;
            // Positive infinity marks a loss that has not been read, and Init leaves it in place
            // when the matching field is empty.
            mfLoss1MR1 = System.Double.PositiveInfinity;
            mfLoss1RM1 = System.Double.PositiveInfinity;
            mfLoss1MR2 = System.Double.PositiveInfinity;
            mfLoss1RM2 = System.Double.PositiveInfinity;
            miFiberNumber2 = 0;
            mfLoss2MR1 = System.Double.PositiveInfinity;
            mfLoss2RM1 = System.Double.PositiveInfinity;
            mfLoss2MR2 = System.Double.PositiveInfinity;
            mfLoss2RM2 = System.Double.PositiveInfinity;
            msYear = string.Empty;
            msMonth = string.Empty;
            miDay = 0;
            msHour = string.Empty;
            msMinutes = string.Empty;
            mdTimeStamp = DateTime.MinValue;
        }
    }
}
