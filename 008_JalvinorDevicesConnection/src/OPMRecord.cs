/*
 * Holds one power-meter row from the report and fills itself from the row's comma-separated text.
 * The constructor calls Clear to set defaults. Init then assigns each field by its position, and
 * keeps the current value wherever a field is blank or fails to convert. Last, Init joins the day,
 * month, year, hour and minute parts and parses them into the timestamp. Init never resets earlier
 * values, so a reused instance keeps old data for any field a new row leaves blank.
 */
using System;
using System.Globalization;

namespace Jalvinor.Devices.Connection
{
    public class OPMRecord
    {
        /// <summary>
        /// OPM v2
        /// Fiber Number,WaveLength1,Loss1,Ref1,WaveLength2,Loss2,Ref2,Reserved,Day,Month,Year,Hour,Min
        /// </summary>
        public enum OPMRecordIndex
        {
            /// <summary>
            /// Positions start at zero and follow the row's field order; Init switches on them.
            /// </summary>
            OPM_FiberNumber=0,
          OPM_WaveLength1,
            OPM_Loss1,
            OPM_Ref1,
            OPM_WaveLength2,
            OPM_Loss2,
            OPM_Ref2,
            OPM_Reserved,
            OPM_Day,
            OPM_Month,
            OPM_Year,
            OPM_Hour,
            OPM_Min
        }

        private int miFiberNumber;
        public int FiberNumber1 { get { return miFiberNumber; } set { miFiberNumber = value; } }
        private int miWavelength1;
        public int Wavelength1 { get { return miWavelength1; } set { miWavelength1 = value; } }
        private double mfLoss1;
        public double Loss1 { get { return mfLoss1; } set { mfLoss1 = value; } }
        private double mfRef1;
        public double Ref1 { get { return mfRef1; } set { mfRef1 = value; } }
        private int miWavelength2;
        public int Wavelength2 { get { return miWavelength2; } set { miWavelength2 = value; } }
        private double mfLoss2;
        public double Loss2 { get { return mfLoss2; } set { mfLoss2 = value; } }
        private double mfRef2;
        public double Ref2 { get { return mfRef2; } set { mfRef2 = value; } }
        private String msReserved;
        /// <summary>
        /// The date parts are held apart until the whole row is read; only the day becomes a
        /// number, and the rest stay as text for the final parse.
        /// </summary>
        private int miDay;
        private String msMonth;
        private String msYear;
        private String msHour;
        private String msMinutes;
        private DateTime mdTimeStamp;
        public DateTime TimeStamp { get { return mdTimeStamp; } set { mdTimeStamp = value; } }

        public OPMRecord()
        {
            Clear();
        }

        public void Init(String sbuffer)
        {
            String[] sBuffArray = sbuffer.Split(',');
            int index = 0;
            foreach (String sField in sBuffArray)
            {
                Console.WriteLine("Field read = " + sField + "; count = " + index.ToString());
                // Blank fields are skipped but still counted, so in a fresh record the row 3,,0.5
                // sets the fiber number to 3, leaves Wavelength1 at 0 and sets Loss1 to 0.5.
                if (sField.Length > 0)
                {
                    try
                    {
                        switch ((OPMRecordIndex)index)
                        {
                            case OPMRecordIndex.OPM_FiberNumber:
                                // Whole numbers are read with the current culture, while the loss
                                // and reference values below use the invariant culture, so their
                                // decimal separator is always a dot.
                                miFiberNumber = Convert.ToInt32(sField);
                                break;

                            case OPMRecordIndex.OPM_WaveLength1:
                                miWavelength1 = Convert.ToInt32(sField);
                                break;

                            case OPMRecordIndex.OPM_Loss1:
                                mfLoss1 = Convert.ToDouble(sField, System.Globalization.CultureInfo.InvariantCulture);
                                break;

                            case OPMRecordIndex.OPM_Ref1:
                                mfRef1 = Convert.ToDouble(sField, System.Globalization.CultureInfo.InvariantCulture);
                                break;

                            case OPMRecordIndex.OPM_WaveLength2:
                                miWavelength2 = Convert.ToInt32(sField);
                                break;

                            case OPMRecordIndex.OPM_Loss2:
                                mfLoss2 = Convert.ToDouble(sField, System.Globalization.CultureInfo.InvariantCulture);
                                break;

                            case OPMRecordIndex.OPM_Ref2:
                                mfRef2 = Convert.ToDouble(sField, System.Globalization.CultureInfo.InvariantCulture);
                                break;

                            // The reserved field is passed over and not stored.
                            case OPMRecordIndex.OPM_Reserved:  // reserved
                                
                                break;

                            case OPMRecordIndex.OPM_Day:
                                miDay = Convert.ToInt32(sField);
                                break;

                            case OPMRecordIndex.OPM_Month:
                                msMonth = sField;
                                break;

                            case OPMRecordIndex.OPM_Year:
                                msYear = sField;
                                break;

                            case OPMRecordIndex.OPM_Hour:
                                msHour = sField;
                                break;

                            case OPMRecordIndex.OPM_Min:
                                msMinutes = sField;
                                break;

                            default:
                                break;
                        }
                    }
                    catch
                    {
                        // A field that fails to convert keeps its previous value (0 or positive
                        // infinity after Clear), and the loop moves on to the next field.
                        Console.WriteLine("OLTSRecord.Init: Unable to convert item " + sField
                            + " at index: " + index.ToString() + ". Continuing to next item in buffer");
                    }
                }
                index++;
            }
            // Now construct the date from the year, month, day, hour, minutes
            {
                // The text has the form day month year hour:minutes. When the date fields are
                // blank it is only a 0, spaces and a colon, and the Parse below then throws an
                // exception that Init does not catch, so it reaches the caller.
                String sDateTime = miDay + " " + msMonth
                    + " " + msYear + " " + msHour + ":" + msMinutes;
                // Save it as local variable and just reference it in the property
                CultureInfo dayFirst = (CultureInfo)CultureInfo.InvariantCulture.Clone();
                dayFirst.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
                mdTimeStamp = DateTime.Parse(sDateTime, dayFirst);
                Console.WriteLine("Rec date/time = " + mdTimeStamp);
            }
        }

        /// <summary>
        /// Clear all members
        /// </summary>
        public void Clear()
        {
            // Losses and references start at positive infinity rather than 0, so an unread value
            // differs from a real 0 reading; the timestamp starts at DateTime.MinValue.
            miFiberNumber = 0;
            miWavelength1 = 0;
            mfLoss1 = Double.PositiveInfinity;
            mfRef1 = Double.PositiveInfinity;
            miWavelength2 = 0;
            mfLoss2 = Double.PositiveInfinity;
            mfRef2 = Double.PositiveInfinity;
            msReserved = String.Empty;
            miDay = 0;
            msMonth = String.Empty;
            msYear = String.Empty;
            msHour = String.Empty;
            msMinutes = String.Empty;
            mdTimeStamp = DateTime.MinValue;
        }
    }
}
