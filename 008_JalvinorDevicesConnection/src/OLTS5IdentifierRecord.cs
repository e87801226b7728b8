/*
 * Parses a comma-separated identifier line into a model field and a file field; Clear resets both
 * to empty and the constructor calls it.
 */
using System;
using System.IO;
using Jalvinor.CF;

namespace Jalvinor.Devices.Connection
{
    public class OLTS5IdentifierRecord
    {
        private string msModel;
        private string msFile;

        public enum IDRecordIndex
        {
            OLTS5_Model = 0,
            OLTS5_File = 1,
        }

        public string Model
        {
            get
            {
                return msModel;
            }
        }

        public string File
        {
            get
            {
                return msFile;
            }
        }

        public OLTS5IdentifierRecord()
        {
            this.Clear();
        }

        public void Init(string sbuffer)
        {
            // Fields map by position as in IDRecordIndex, so "A,B" gives Model A and File B; extra
            // fields are only logged, and missing ones keep earlier values because Init does not
            // clear first.
            char[] delimiters = { ',' };
            int iCount = 0;
            string[] fields = sbuffer.Split(delimiters);
            foreach (string field in fields)
            {
                switch ((IDRecordIndex)iCount)
                {
                    case IDRecordIndex.OLTS5_Model:
                        msModel = field;
                        break;
                    case IDRecordIndex.OLTS5_File:
                        msFile = field;
                        break;
                }

                ++iCount;
                Console.WriteLine("ID Field " + iCount + " = " + field);
            }
            Console.WriteLine("ID Total field count = " + iCount);
        }

        public void Clear()
        {
            msModel = string.Empty;
            msFile = string.Empty;
        }
    }
}
