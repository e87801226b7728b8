/*
 * Holds every laser configuration as a list of CLaserInfo entries, alongside per-fiber-type tables
 * for wavelength combinations, data point counts, auto-range wavelengths and event algorithms, and
 * answers lookups against them. Most queries scan the list linearly and identify a laser by fiber
 * type plus nominal wavelength. GetLaserInfos builds a filtered list for one fiber type and copies
 * the combo lists, so later edits on that result don't reach this list. Combo lookups feed
 * GetTestWavelengths and GetWavelengthComboMax, while GetNumberDataPoints falls back from a
 * laser's per-range entry to the fiber-type default.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
    public class CLaserInfoList : GenericList<CLaserInfo>
    {
		/// <summary>
		/// Auto-range wavelength per fiber type. When a type has no entry, GetAutoRangeWavelength
		/// falls back to the highest configured wavelength.
		/// </summary>
		public Dictionary<FiberTypes, int> mAutoRangeWavelengths = new Dictionary<FiberTypes, int>(2);
		/// <summary>
		/// Fallback data point count per fiber type. GetNumberDataPoints uses it only when the
		/// laser has no entry for the requested range.
		/// </summary>
		public Dictionary<FiberTypes, uint> mNumDataPoints = new Dictionary<FiberTypes,uint>(2);
		/// <summary>
		/// For each fiber type, maps a combination name to the ordered wavelengths tested for it. A
		/// combo holding one wavelength counts as a single test in GetWavelengthCombos and
		/// GetTestWavelengths.
		/// </summary>
		public Dictionary<FiberTypes, Dictionary<string, List<int>>> mComboTestOrders = new Dictionary<FiberTypes, Dictionary<string,List<int>>>(2);
		public List<int> mDefaultAverageTimes = new List<int>();
        public ushort[] mReservedBlock;
		public Dictionary<int, AutoEventsAlgorithm> mWavlengthAlgorithms = new Dictionary<int, AutoEventsAlgorithm>();
		public Dictionary<FiberTypes, AutoEventsAlgorithm> mFiberTypeAlgorithms = new Dictionary<FiberTypes,AutoEventsAlgorithm>();
		/// <summary>
		/// Static, so one table is shared by every instance, including the filtered lists from
		/// GetLaserInfos. A missing fiber type reads as not scrollable.
		/// </summary>
		public static Dictionary<FiberTypes, bool> mFullAutoWavelengthIsScrollable = new Dictionary<FiberTypes, bool>(2);   

      	public List<FiberTypes> GetFiberTypes()
		{
            //Create a list to keep track of which types we have
			List<FiberTypes> fiberTypes = new List<FiberTypes>();
			int index;

			// Keeps fiber types in first-seen order, each listed once however many lasers share
			// it.
			for (index = 0; index < Count; index++)
			{
                //check to see what types we have and keep track of it
				if (fiberTypes.Contains(this[index].FiberType) == false)
					fiberTypes.Add(this[index].FiberType);
			}

            //return which types we have
			return fiberTypes;
		}

        /// <summary>
        /// Linear search that returns the first laser whose fiber type and nominal wavelength both
        /// match the key, or null when none does.
        /// </summary>
        public CLaserInfo GetLaserInfo(KeyValuePair<FiberTypes, int> key)
        {
            //Loop through the laser info's we have
            for (int Index = 0; Index < Count; Index++)
            {
                CLaserInfo OldLaserInfo = this[Index];
                //Does the Fibertype key and nomwave match?
                if (OldLaserInfo.KVPKey.Key == key.Key && OldLaserInfo.KVPKey.Value == key.Value)
                    return OldLaserInfo;
            }

            return null;
        }

        /// <summary>
		/// Gets the laser info list of a specific type(SM/MM)
		/// </summary>
		/// <param name="fiberType"></param>
		/// <returns></returns>
		public CLaserInfoList GetLaserInfos(FiberTypes fiberType)
		{
			// The new list holds the same CLaserInfo objects, not copies, so a change to a laser
			// through either list shows in both.
			CLaserInfoList outList = new CLaserInfoList();


			for (int Index = 0; Index < Count; Index++)
			{
				CLaserInfo LaserInfo = this[Index];
				//Is this the fibertype?
				if (LaserInfo.FiberType == fiberType)
				{
                    //Add
					outList.Add(LaserInfo);
				}
			}

            //do we have to do any special copying?
			if (outList.Count > 0)
			{
				if (mComboTestOrders.ContainsKey(fiberType))
				{
                    // Each wavelength list is copied into a new dictionary, so adding or removing
                    // wavelengths in the result leaves this list's combos unchanged.
                    Dictionary<string, List<int>> LocalWaveCombos = new Dictionary<string, List<int>>(mComboTestOrders[fiberType].Count);

					foreach(KeyValuePair<string, List<int>> WaveCombo in mComboTestOrders[fiberType])
					{
						List<int> Waves = new List<int>(WaveCombo.Value);
						LocalWaveCombos.Add(WaveCombo.Key, Waves);
					}
					
					if (LocalWaveCombos != null && LocalWaveCombos.Count > 0)
						outList.mComboTestOrders.Add(fiberType, LocalWaveCombos);
				}


				//Copy reserved block.
				outList.mReservedBlock = new ushort[mReservedBlock.Length];
				// mReservedBlock must be set whenever a matching laser exists, because its Length
				// is read for the copy. With no matching lasers this whole block is skipped and
				// the result has no reserved block.
				mReservedBlock.CopyTo(outList.mReservedBlock, 0);

				//Copy autorange wavelengths.
				if (mAutoRangeWavelengths.ContainsKey(fiberType))
					outList.mAutoRangeWavelengths.Add(fiberType, mAutoRangeWavelengths[fiberType]);

				//Copy number of data points
				if (mNumDataPoints.ContainsKey(fiberType))
					outList.mNumDataPoints.Add(fiberType, mNumDataPoints[fiberType]);

				//Copy default average times.
				outList.mDefaultAverageTimes = new List<int>(mDefaultAverageTimes);
			}

			return outList;
		}

        /// <summary>
		/// Gets the wavelength combos of a specified fiber type.
		/// </summary>
		/// <param name="testPort"></param>
		/// <param name="allCombos">When false, only combos of one wavelength</param>
		/// <returns></returns>
		public Dictionary<string, List<int>> GetWavelengthCombos(FiberTypes testPort, bool allCombos)
		{
			// An unknown fiber type yields a fresh empty dictionary rather than null, so callers
			// can enumerate the result without a check.
			if (mComboTestOrders.ContainsKey(testPort) == false)
				return new Dictionary<string, List<int>>();

			Dictionary<string, List<int>> all = mComboTestOrders[testPort];

			// With allCombos true, the stored dictionary itself is returned, not a copy, so a
			// caller that edits it changes this list's combos.
			if(allCombos || all.Count < 1)
				return all;

			// Example: combos A=[1310], B=[1550], C=[1310,1550] give only A and B here. The
			// dictionary is new, but its lists are the stored ones.
			Dictionary<string, List<int>> single = new Dictionary<string, List<int>>();
			foreach (KeyValuePair<string, List<int>> kvp in all)
				if(kvp.Value.Count == 1)
					single.Add(kvp.Key, kvp.Value);
					
			return single;
		
		}

		/// <summary>
		/// Gets the wavelength combos of a specified fibertype.
		/// </summary>
		/// <param name="fiberType"></param>
		/// <returns></returns>
		public Dictionary<string, List<int>> GetWavelengthCombos(FiberTypes fiberType)
		{
			// Returns the stored dictionary itself when one exists, so changes made by the caller
			// persist in this list.
			if (mComboTestOrders.ContainsKey(fiberType))
				return mComboTestOrders[fiberType];
			else
				return new Dictionary<string,List<int>>();
		}

		/// <summary>
		/// Gets the wavelength combo(s) with the greatest number of wavelengths.
		/// </summary>
		/// <param name="fiberType"></param>
		/// <returns></returns>
		public Dictionary<string, List<int>> GetWavelengthComboMax(FiberTypes fiberType)
		{
			// The fiber type must have combos configured; otherwise the dictionary indexer throws
			// KeyNotFoundException instead of returning an empty result.
			Dictionary<string, List<int>> combos = mComboTestOrders[fiberType];
			bool bHasScroll = false;
			if(mFullAutoWavelengthIsScrollable.ContainsKey(fiberType))
				bHasScroll = mFullAutoWavelengthIsScrollable[fiberType];
				
			// With fewer than two combos, or a scrollable full-auto setting for this type, every
			// stored combo is returned unfiltered.
			if(combos.Count < 2 || bHasScroll)
				return combos;

			Dictionary<string, List<int>> max = new Dictionary<string, List<int>>();
			int index = -1;
			// The strict greater-than keeps only the first combo enumerated at the largest size.
			// For example, A=[1310], B=[1310,1550], C=[1550,1625] returns B alone.
			foreach (KeyValuePair<string, List<int>> kvp in combos)
			{
				if (kvp.Value.Count > index)
				{
					index = kvp.Value.Count;
					max.Clear();
					max.Add(kvp.Key, kvp.Value);
				}
			}
				
			return max;
		}

		/// <summary>
		/// Gets the wavelengths of a specific fiber type.
		/// </summary>
		/// <param name="fiberType"></param>
		/// <returns></returns>
		public List<int> GetWavelengths(FiberTypes fiberType)
		{
			// Distinct nominal wavelengths of this fiber type, in list order and unsorted.
			List<int> outList = new List<int>();

			for (int Index = 0; Index < Count; Index++)
			{
				if (this[Index].FiberType == fiberType && outList.Contains(this[Index].NominalWavelength) == false)
					outList.Add(this[Index].NominalWavelength);
			}

			return outList;
		}

        /// <summary>
		/// Gets the wavelengths of a specific fiber type that are possibly tested based on wavelength combos.
		/// </summary>
		/// <param name="fiberType"></param>
		/// <returns></returns>
		public List<int> GetTestWavelengths(FiberTypes fiberType)
		{
			List<int> outList = new List<int>();

			// Only single-wavelength combos are read, so a wavelength that appears only inside a
			// multi-wavelength combo is not returned.
			Dictionary<string, List<int>> dict = GetWavelengthCombos(fiberType, false);

			foreach(KeyValuePair<string, List<int>> KVP in dict)
			{
				for(int i = 0; i < KVP.Value.Count; i++)
					if(outList.Contains(KVP.Value[i])==false)
						outList.Add(KVP.Value[i]);
			}

			return outList;
		}
        
        /// <summary>
		/// Gets the colors for all the lasers for all testports and fibertypes.
		/// Key is wavelength, value is color.
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, System.Drawing.Color> GetGraphColors()
		{
			//Create a dictionary for all the colors of the graph
			Dictionary<int, System.Drawing.Color> colors = new Dictionary<int, System.Drawing.Color>(this.Count);

			//Loop for the number of laser infos we have
			for (int Index = 0; Index < Count; Index++)
			{
                //Get the laser info
				CLaserInfo LaserInfo = this[Index];

                //Do we already have this key?
                if (colors.ContainsKey(LaserInfo.NominalWavelength) == false)
                    //Add it
                    colors.Add(LaserInfo.NominalWavelength, LaserInfo.mGraphColor);
			}

            //return
            return colors;
		}

        /// <summary>
		/// Uses the laser info key along with the current range to get the number of data points
		/// needed from the test adapter.
		/// </summary>
		/// <param name="laserInfoKey"></param>
		/// <param name="range"></param>
		/// <returns></returns>
		public uint GetNumberDataPoints(KeyValuePair<FiberTypes, int> laserInfoKey, int range)
		{
            // Lookup order: first the laser's own range table, keyed by the range as text (range
            // 5000 looks up "5000"); then the fiber-type default in mNumDataPoints; finally 0 when
            // neither has an entry.
            CLaserInfo LaserInfo = GetLaserInfo(laserInfoKey);
            
            string Range = range.ToString();

            if(LaserInfo != null && LaserInfo.mRanges.ContainsKey(Range))
                return LaserInfo.mRanges[Range].mnNumDataPoints;

            string.Format("Invalid range {0} for key {1} {2}", range, laserInfoKey.Key, laserInfoKey.Value);

            if (mNumDataPoints.ContainsKey(laserInfoKey.Key))
                return mNumDataPoints[laserInfoKey.Key];

            string.Format("Invalid NumDataPoints for key {0} at range {1}", laserInfoKey.Key, range);

            return 0;
		}

        /// <summary>
        /// Gets the auto range wavelength for a given fiber type.
        /// </summary>
        /// <param name="fiberType">The fiber type being shown.</param>
        /// <returns></returns>
        public int GetAutoRangeWavelength(FiberTypes fiberType)
        {
            // A configured entry wins. Otherwise the wavelengths are sorted ascending and the last
            // is taken, so 1550 and 1310 give 1550; a type with no lasers gives 0.
            if (mAutoRangeWavelengths.ContainsKey(fiberType))
                return mAutoRangeWavelengths[fiberType];

			List<int> WL = GetWavelengths(fiberType);

			if (WL.Count > 0)
			{
				//sort
				WL.Sort();

				//return the last wl (normally highest or only wl).
				return WL[WL.Count - 1];
			}
			else
				return 0;
        }

		/// <summary>
		/// Static lookup in the shared scrollable table. An absent fiber type returns false instead
		/// of throwing.
		/// </summary>
		public static bool UseFAScroll(FiberTypes testPort)
		{
			return mFullAutoWavelengthIsScrollable.ContainsKey(testPort) && mFullAutoWavelengthIsScrollable[testPort];
		}

    }

}
