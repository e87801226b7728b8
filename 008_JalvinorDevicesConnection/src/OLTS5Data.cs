/*
 * Sorts the lines of one uploaded report into an identification record, loss-test rows and
 * power-meter rows. ParseData walks the lines in order. A line whose first field matches the model
 * name goes to the identification record, and the end-of-loss marker switches later rows from
 * loss-test to power-meter records. The end-of-report marker stops the walk. Parsed rows are
 * appended to the lists and the matching Has flags are set. Clear, which the constructor calls, is
 * the only reset, so parsing a second report without it adds to the first.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.Devices.Connection
{
    /// <summary>
    /// The OLTS5Data class parses records from an OLTS-5
    /// </summary>
    public class OLTS5Data
    {

        private Boolean mbHasOPMRecords;
        private Boolean mbHasOLTSRecords;
        private OLTS5IdentifierRecord moIDRecord = new OLTS5IdentifierRecord();
        private List<OPMRecord> moOPMRecords = new List<OPMRecord>();
        private List<OLTSRecord> moOLTSRecords = new List<OLTSRecord>();

        /// <summary>
        /// Default constructor
        /// </summary>
        public OLTS5Data()
        {
            Clear();
        }

        /// <summary>
        /// Clear all members
        /// </summary>
        public void Clear()
        {
            mbHasOPMRecords = false;
            mbHasOLTSRecords = false;
            moIDRecord.Clear();
            moOPMRecords.Clear();
            moOLTSRecords.Clear();
        }

        /// <summary>
        /// Split always returns at least one element, so a line with no comma returns the whole
        /// trimmed line and an empty line returns an empty string.
        /// </summary>
        public String ParseFirstItem(String sBuffer)
        {
            String sReturn = String.Empty;
            String[] sBuffArray = sBuffer.Split(new Char[] { ',' });
            sReturn = sBuffArray[0].Trim();
            return sReturn;
        }

        /// <summary>
        /// Loop through the list of converted data and place the information in the
        /// corresponding records
        /// </summary>
        /// <param name="sbuffer"></param>
        public void ParseData(List<String> sbuffer)
        {
            bool bFlag = false;
            foreach (String sRawRecord in sbuffer)
            {
                // Lines are trimmed before any test, so whitespace-only lines are skipped and the
                // first-field and marker checks see no surrounding spaces.
                String record = sRawRecord.Trim();
                if (record.Length > 0)
                {
                    Console.WriteLine("ParseData: Record = " + record);
                    try
                    {
                        // The first field in an OLTS5 string is the model. If we detect model
                        // info to be seen on the first field then we know we have an id record.
                        if (ParseFirstItem(record).CompareTo(DeviceModel.OLTS5.ToString()) == 0)
                        {
                            Console.WriteLine("OLTS5Data.ParseData: Parsing ID Record");
                            // The model check runs before the marker checks, so an identification
                            // line is recognised in either section and is never stored as a data
                            // row.
                            moIDRecord.Init(record);
                        }
                        // Encountered end of report block. Stop parsing
                        else if (record.Contains("END REPORT"))
                        {
                            // The marker tests use Contains, so a marker anywhere in the line
                            // counts; the end-of-report test runs first, so a line holding both
                            // markers ends the walk.
                            Console.WriteLine("OLTS5Data.ParseData: End of Report");
                            break;
                        }
                        // The END OLTS flag ends the OLTS data; what follows is OPM data.
                        else if (record.Contains("END OLTS"))
                        {
                            Console.WriteLine("OLTS5Data.ParseData: End of OLTS Data");
                            // The flag is never cleared within a call, so every later data line is
                            // read as power-meter data.
                            bFlag = true;
                        }
                        else if (!record.Contains("END OLTS") &&
                            !record.Contains("END REPORT") &&
                            !bFlag)
                        {
                            Console.WriteLine("OLTS5Data.ParseData: Reading OLTS Data");
                            OLTSRecord oRecord = new OLTSRecord();
                            oRecord.Init(record);
                            // Rows are added only after Init returns, so a row whose Init throws
                            // is dropped by the catch below and sets no flag.
                            moOLTSRecords.Add(oRecord);
                            HasOLTSRecords = true;
                        }
                        else if (!record.Contains("END OLTS") &&
                            !record.Contains("END REPORT"))
                        {
                            if (bFlag)
                            {
                                Console.WriteLine("OLTS5Data.ParseData: Reading OPM Data");
                                OPMRecord opm = new OPMRecord();
                                opm.Init(record);
                                moOPMRecords.Add(opm);
                                HasOPMRecords = true;
                            }
                        }
                    }
                    catch
                    {
                        // A bad line costs only that line, and the loop goes on with the next one.
                        Console.WriteLine("OLTS5Data.ParseData: Error parsing record. Continuing to next Record");                        
                    }
                }
            }
        }

        /// <summary>
        /// Read only property. 
        /// </summary>
        public String Model
        {
            get { return moIDRecord.Model; }
        }

        /// <summary>
        /// The setters replace the objects that ParseData appends to and Clear empties.
        /// </summary>
        public Boolean HasOPMRecords { get { return mbHasOPMRecords; } set { mbHasOPMRecords = value; } }
        public Boolean HasOLTSRecords { get { return mbHasOLTSRecords; } set { mbHasOLTSRecords = value; } }
        public OLTS5IdentifierRecord OLTS5IDRecord { get { return moIDRecord; } set { moIDRecord = value; } }
        public List<OPMRecord> OPMRecordsList { get { return moOPMRecords; } set { moOPMRecords = value; } }
        public List<OLTSRecord> OLTSRecordsList { get { return moOLTSRecords; } set { moOLTSRecords = value; } }
    }
}
