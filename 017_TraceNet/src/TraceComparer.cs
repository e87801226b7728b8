/*
 * Supplies two comparers for sorting: traces by their lowercased file names, and files by
 * splitting each name into text and number runs that are compared pair by pair. Both comparers are
 * stateless and rebuild all their data on every call.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvinor.CF.OTDR.Logic;

namespace Trace_Net
{
    public class TraceComparer : IComparer<CTrace>
    {
        #region IComparer<CTrace> Members

        /// <summary>
        /// Both names are lowercased with the current culture before CompareTo, so "A.trc" and
        /// "a.trc" compare as equal.
        /// </summary>
        public int Compare(CTrace x, CTrace y)
        {
            return x.Filename.ToLower().CompareTo(y.Filename.ToLower());
        }

        #endregion
    }
    
    public class FileComparer : IComparer<FileInfo>
    {
        #region IComparer<FileInfo> Members

        public int Compare(FileInfo x, FileInfo y)
        {
            // Each list holds the runs of one name, in order: strings for text runs and Decimal
            // values for digit runs.
            ArrayList axFileData = new ArrayList();
            ArrayList ayFileData = new ArrayList();
            String tmp = x.Name;
            String strFileData = String.Empty;
            String strNumber = String.Empty;
            for (int i = 0; i < tmp.Length; i++)
            {
                if (Char.IsDigit(tmp[i]))
                {
                    // A run is added when a run of the other kind begins; the run still being
                    // built when the loop ends is added after the loop.
                    if (strFileData.Length > 0)
                        axFileData.Add(strFileData);
                    strFileData = String.Empty;
                    strNumber += tmp[i];
                }
                else
                {
                    // Leading zeros vanish here, so "07" is stored as 7. A digit run larger than
                    // Decimal.MaxValue makes Convert.ToDecimal throw OverflowException.
                    if (strNumber.Length > 0)
                        axFileData.Add(Convert.ToDecimal(strNumber));
                    strNumber = String.Empty;   
                    strFileData += tmp[i];
                }
            }
            if (strFileData.Length > 0)
                axFileData.Add(strFileData);
            if (strNumber.Length > 0)
                axFileData.Add(Convert.ToDecimal(strNumber));
            tmp = y.Name;
            strFileData = String.Empty;
            strNumber = String.Empty;
            for (int i = 0; i < tmp.Length; i++)
            {
                if (Char.IsDigit(tmp[i]))
                {
                    if (strFileData.Length > 0)
                        ayFileData.Add(strFileData);
                    strFileData = String.Empty;
                    strNumber += tmp[i];
                }
                else
                {
                    if (strNumber.Length > 0)
                        ayFileData.Add(Convert.ToDecimal(strNumber));
                    strNumber = String.Empty;
                    strFileData += tmp[i];
                }
            }
            if (strFileData.Length > 0)
                ayFileData.Add(strFileData);
            if (strNumber.Length > 0)
                ayFileData.Add(Convert.ToDecimal(strNumber));
            // Only runs present in both lists are compared. For "run9x" against "run10x" the lists
            // are ["run", 9] and ["run", 10], so 9 against 10 decides.
            int j = Math.Min(axFileData.Count, ayFileData.Count);
            for (int i = 0; i < j; i++)
            {
                if (axFileData[i].ToString().ToLower() != ayFileData[i].ToString().ToLower())
                {
                    // When a number meets text, the lowercased strings are compared instead.
                    if (axFileData[i].GetType() == System.Type.GetType("System.Decimal") && ayFileData[i].GetType() == System.Type.GetType("System.Decimal"))
                        return ((decimal)axFileData[i]).CompareTo((decimal)ayFileData[i]);
                    return axFileData[i].ToString().ToLower().CompareTo(ayFileData[i].ToString().ToLower());
                }
            }
            // When all shared runs match, as with "a07b" and "a7b", the whole lowercased names
            // decide.
            return x.Name.ToLower().CompareTo(y.Name.ToLower());
        }

        #endregion
    }
}
