/*
 * Reports the settings in the collection by pulse width. Each method walks the items in order and
 * keeps only the first item seen for each width value. One method returns the sorted widths; the
 * others map each width to one field of that first item.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
   public class CPulseWidths : GenericList<CPulseWidth>
   {
      /// <summary>
      /// Returns a list of pulse widths from all available CPulseWidth objects.
      /// </summary>
      public List<int> GetAvailPWs()
      {
         // The item count is used as capacity, since it is the largest possible number of distinct
         // widths.
         List<int> pwList = new List<int>(this.Count);

         for (int i = 0; i < this.Count; i++)
         {
            // Duplicates are dropped, so widths 100, 30, 100 give [30, 100] after the sort below.
            if (!pwList.Contains(this[i].mnVal))
            {
               pwList.Add(this[i].mnVal);
            }
         }

         pwList.Sort();
         return pwList;
      }

      /// <summary>
      /// Returns a dictionary of pulse widths accompanied by their gain string identifier from all available CPulseWidth objects.
      /// </summary>
      public Dictionary<int, string> GetAvailPWGains()
      {
         Dictionary<int, string> pwList = new Dictionary<int, string>(this.Count);

         for (int i = 0; i < this.Count; i++)
         {
            // The first occurrence wins: items (100, "A") and (100, "B") map 100 to "A". The
            // dictionaries are not ordered by width.
            if (!pwList.ContainsKey(this[i].mnVal))
            {
               pwList.Add(this[i].mnVal, this[i].msGainLevel);
            }
         }

         return pwList;
      }

      /// <summary>
      /// Returns a dictionary of pulse widths accompanied by their APD Gain from all available CPulseWidth objects.
      /// </summary>
      public Dictionary<int, ushort> GetAvailPWAPDGains()
      {
         Dictionary<int, ushort> pwList = new Dictionary<int, ushort>(this.Count);

         for (int i = 0; i < this.Count; i++)
         {
            if (!pwList.ContainsKey(this[i].mnVal))
            {
               pwList.Add(this[i].mnVal, this[i].mnAPDGain);
            }
         }

         return pwList;
      }

      /// <summary>
      /// Returns a dictionary of pulse widths accompanied by their Acquisition Offset from all available CPulseWidth objects.
      /// </summary>
      public Dictionary<int, uint> GetAvailPWAcqGains()
      {
         Dictionary<int, uint> pwList = new Dictionary<int, uint>(this.Count);

         for (int i = 0; i < this.Count; i++)
         {
            if (!pwList.ContainsKey(this[i].mnVal))
            {
               pwList.Add(this[i].mnVal, this[i].mnAcquisitionOffset);
            }
         }

         return pwList;
      }

      /// <summary>
      /// Returns a dictionary of pulse widths accompanied by their Gain Information list from all available CPulseWidth objects.
      /// </summary>
      public Dictionary<int, List<SettingGainTest>> GetAvailPWGainInfo()
      {
         Dictionary<int, List<SettingGainTest>> pwList = new Dictionary<int, List<SettingGainTest>>(this.Count);

         for (int i = 0; i < this.Count; i++)
         {
            if (!pwList.ContainsKey(this[i].mnVal))
            {
               // The item's own list is stored, not a copy, so changes made through the dictionary
               // reach the setting.
               pwList.Add(this[i].mnVal, this[i].mGainInfo);
            }
         }

         return pwList;
      }
   }
}
