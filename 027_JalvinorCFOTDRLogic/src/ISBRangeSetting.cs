/*
 * Extends an indexed list of range distances with a table of special entries, each mapped to a
 * data-point count. A value found in that table stands for the entry just before it: it displays
 * as that entry's text prefixed with "H ", its RawValue is that entry, and when it is last it is
 * dropped from the top of the index range. A special entry must never sit at index 0, because
 * every remap reads the index minus one.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
    public class ISBRangeSetting : IndexedSettingBase<Distance, int>
    {
        /// <summary>
        /// Lookups use Distance's own equality, so the values in mValues and the keys here must
        /// compare equal for the remap to apply.
        /// </summary>
        Dictionary<Distance, uint> mSpecialDataPoints = new Dictionary<Distance, uint>();

        public ISBRangeSetting(Distance[] newValues, string label, WrapModes wrapMode)
            : base(newValues, label, wrapMode)
        { }

        public void InitSpecialDataPoints(Dictionary<Distance, uint> specialDataPoints)
        { 
            // Cleared first so each call replaces the whole table instead of adding to it.
            mSpecialDataPoints.Clear();
            foreach(KeyValuePair<Distance, uint> kvp in specialDataPoints)
                mSpecialDataPoints.Add(kvp.Key, kvp.Value);
        }
        /// <summary>
        /// Gives the count only when the selected entry is special, and 0 for every ordinary range.
        /// </summary>
        public uint GetNumberOfDataPoints()
        {
            Distance tempDist = GetRawValue(mnIndex, false);
            if(mSpecialDataPoints.ContainsKey(tempDist))
                return mSpecialDataPoints[tempDist];
            return 0;
        }

        public override int MaxIdx
        {
            get
            {
                int temp = base.MaxIdx;
                Distance tempDist = GetRawValue(temp, false);
                if (mSpecialDataPoints.ContainsKey(tempDist))
                    temp--;
                return temp;
            }
        }

        protected override string GetValue(int index)
        {
            Distance tempDist = mValues[index];
            if(!mSpecialDataPoints.ContainsKey(tempDist))
               return base.GetValue(index);
            
            if(mSpecialDataPoints.ContainsKey(tempDist))
                tempDist = GetRawValue(index - 1);

            String ret = "H " + IndexedSettingBase<Distance, int>.ToString(tempDist);
            return ret;
        }

        public override Distance RawValue
        {
            get
            {
                Distance tempDist;
                tempDist = mValues[SelectedIndex];
                if (mSpecialDataPoints.ContainsKey(tempDist))
                {
                    int tempIndex = SelectedIndex - 1;
                    tempDist = mValues[tempIndex];
                }
                return tempDist;
            }
            set
            {
                for (int i = 0; i < Count; i++)
                {
                    // Matches by ToString text and takes the first hit; a value that matches
                    // nothing leaves the selection unchanged.
                    if (mValues[i].ToString() == value.ToString())
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
        }
		// Overriden and ignore
		public override Distance GetRawValue(int idx, bool ignoreSpecial)
		{
			Distance distance = base.GetRawValue(idx, ignoreSpecial);
			if (ignoreSpecial && distance != null && mSpecialDataPoints.ContainsKey(distance))
			{
				// Going to the next (higher) range value
				idx--;
				distance = mValues[idx];
			}
			return distance;
		}


    }
}
