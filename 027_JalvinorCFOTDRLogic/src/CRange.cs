/*
 * Describes one measurement range by its integer value, starting pulse width and averaging time,
 * pulse-width table and data-point count; CRanges gathers them into a list. A range's key is its
 * value as text, so ranges with equal values share a key. GetAvailRanges reduces the list to
 * distinct values in ascending order, so values 20, 5, 20 give 5, 20.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
    public class CRange : TestDataBase
    {
        public int mnVal;
        public int mnInitPW;
        public int mnInitAvgTime;
        public uint mnNumDataPoints = 16000;
        public CPulseWidths mPWs = new CPulseWidths();
        public List<int> mAvgTimes = new List<int>();

        public CRange()
        {
        }

        public CRange(int val, int initPW, int initAvgTime, CPulseWidths pws)
        {
            Init(val, initPW, initAvgTime, pws);
        }

        
        /// <summary>
        /// Sets only the value, starting settings and pulse widths; mnNumDataPoints keeps 16000 and
        /// mAvgTimes is left as it was.
        /// </summary>
        public void Init(int val, int initPW, int initAvgTime, CPulseWidths pws)
        {
            mnVal = val;
            mnInitPW = initPW;
            mnInitAvgTime = initAvgTime;
            mPWs = pws;
        }


        public List<int> GetAvailPWs()
        {
            return mPWs.GetAvailPWs();
        }

        public string GetGainLevel(int pw)
        {
            string pwKey = pw.ToString();
            if (mPWs.ContainsKey(pwKey))
                return mPWs[pwKey].msGainLevel;
            // An unknown pulse width yields an empty string rather than an error.
            return string.Empty;
        }

        protected override string MakeKey()
        {
            return mnVal.ToString();
        }

        public override string Key
        {
            get { return MakeKey(); }
        }
    }

    public class CRanges : GenericList<CRange>
    {
        public List<int> GetAvailRanges()
        {
            List<int> availRanges = new List<int>(Count);
            for (int rangeIdx = 0; rangeIdx < Count; rangeIdx++)
            {
                CRange range = this[rangeIdx];
                if (!availRanges.Contains(range.mnVal))
                    availRanges.Add(range.mnVal);
            }
            availRanges.Sort();
            return availRanges;
        }
    }
}
