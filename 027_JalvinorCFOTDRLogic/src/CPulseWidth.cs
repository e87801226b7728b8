/*
 * Holds one pulse-width setting: the width value, APD gain, acquisition offset, gain-level text
 * and a list of gain test entries. Its key is the width value as text, so entries are told apart
 * by width alone.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
   public class CPulseWidth : TestDataBase
   {
      public int mnVal;
      public ushort mnAPDGain;
      public uint mnAcquisitionOffset;
      // Gain test info.
      public string msGainLevel = string.Empty;
      public List<SettingGainTest> mGainInfo = new List<SettingGainTest>();

      public CPulseWidth() { }

      public CPulseWidth(int val, ushort apdGain, uint acqOffset, string gainLevel)
      {
         Init(val, apdGain, acqOffset, gainLevel);
      }

      /// <summary>
      /// True when the gain-level text starts with "V"; an empty text gives false.
      /// </summary>
      public bool IsMTI
      {
         get { return (msGainLevel.IndexOf("V") == 0); }
      }

      public void Init(int val, ushort apdGain, uint acqOffset, string gainLevel)
      {
         this.mnVal = val;
         this.mnAPDGain = apdGain;
         this.mnAcquisitionOffset = acqOffset;
         this.msGainLevel = gainLevel;
      }

      protected override string MakeKey()
      {
         return this.mnVal.ToString();
      }

      #region ITestData Members

      public override string Key
      {
         get
         { 
            return MakeKey();
         }
      }

      #endregion
   }
}
