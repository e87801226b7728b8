/*
 * Holds the typed fields of one revisioned data block and converts them to and from the block's
 * raw bytes. Values live in separate short, ushort, int, string and uint lists. A parallel list of
 * support names decides which fields may be read or written; it is grown tier by tier from
 * revision 200 up to this block's revision. Property getters and setters turn a field's value-list
 * index into a support name through GetSupportStr, then Check returns the value or a default and
 * Assign keeps or replaces it. ParseRawData fills the lists from bytes and RebuildRawData writes
 * them back in the same fixed order, each tier after the previous one, and SetupLists must run
 * before either.
 */
using System;
using System.Diagnostics;
using Jalvinor.CF;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.IO.OTDR.SOR
{
   /// <summary>
   /// Each revision only appends fields after the previous revision's fields, so a block of
   /// revision N carries every field of revisions 200 through N in tier order.
   /// </summary>
   public class CJalvinor3Block : CBlock
   {
      /// <summary>
      /// The ID takes ThisBlockId.Length + 1 bytes in the size sums below: 9 + 1 = 10.
      /// </summary>
      private static readonly string ThisBlockId = "Jalvinor3";

      /// <summary>
      /// RevNumN is revision 199 + N, so RevNum4 is 203; the fields below are grouped by these
      /// plain numbers.
      /// </summary>
      private static readonly ushort InitialRevNum = 200;
      private static readonly ushort RevNum2 = 201;
      private static readonly ushort RevNum3 = 202;
      private static readonly ushort RevNum4 = 203;
      private static readonly ushort RevNum5 = 204;
      private static readonly ushort RevNum6 = 205;
      private static readonly ushort RevNum7 = 206;
      private static readonly ushort RevNum8 = 207;
      /// <summary>
      /// Reported by LatestRevision.
      /// </summary>
      private static readonly ushort LatestRev = RevNum8;

      // Determine index and size of values in each rev.
      private static readonly int Short200Idx = 0;
      /// <summary>
      /// Each data type has its own value list, and a tier's first index in it is the previous
      /// tier's index plus count for the same type. The ushort list, for example, holds revision
      /// 200 at 0..3, 203 at 4..7, 204 at 8..9, 205 at 10 and 206 at 11.
      /// </summary>
      private static readonly int Short200Cnt = 9;

      private static readonly int UShort200Idx = 0;
      private static readonly int UShort200Cnt = 4;

      private static readonly int Int200Idx = 0;
      private static readonly int Int200Cnt = 1;

      /// <summary>
      /// Revision 201's two shorts follow the nine of revision 200, at indices 9 and 10.
      /// </summary>
      private static readonly int Short201Idx = Short200Idx + Short200Cnt;
      private static readonly int Short201Cnt = 2;

      /// <summary>
      /// Ints: revision 200 at 0, revision 201 at 1..3, revision 202 at 4.
      /// </summary>
      private static readonly int Int201Idx = Int200Idx + Int200Cnt;
      private static readonly int Int201Cnt = 3;

      private static readonly int Int202Idx = Int201Idx + Int201Cnt;
      private static readonly int Int202Cnt = 1;

      private static readonly int UShort203Idx = UShort200Idx + UShort200Cnt;
      private static readonly int UShort203Cnt = 4;

      private static readonly int UShort204Idx = UShort203Idx + UShort203Cnt;
      private static readonly int UShort204Cnt = 2;

      private static readonly int UShort205Idx = UShort204Idx + UShort204Cnt;
      private static readonly int UShort205Cnt = 1;

      /// <summary>
      /// Strings and uints first appear in revisions 205 and 207, so their lists start at 0 there.
      /// </summary>
      private static readonly int String205Idx = 0;
      private static readonly int String205Cnt = 2;

      private static readonly int UShort206Idx = UShort205Idx + UShort205Cnt;
      private static readonly int UShort206Cnt = 1;

      private static readonly int UInt207Idx = 0;
      private static readonly int UInt207Cnt = 1;

      // Set up indexing into the support array
      private static readonly int Short200SupportIdx = 0;
      /// <summary>
      /// The support list holds one name per field in on-disk order: revision 200 fills 0..8 with
      /// shorts, 9..12 with ushorts and 13 with the int, so End200SupportIdx is 14.
      /// </summary>
      private static readonly int UShort200SupportIdx = Short200SupportIdx + Short200Cnt;
      private static readonly int Int200SupportIdx = UShort200SupportIdx + UShort200Cnt;
      private static readonly int End200SupportIdx = Int200SupportIdx + Int200Cnt;

      /// <summary>
      /// Each tier starts where the previous one ended: revision 201 takes 14..15 for shorts and
      /// 16..18 for ints, ending at 19; revision 202 takes 19, ending at 20.
      /// </summary>
      private static readonly int Short201SupportIdx = End200SupportIdx;
      private static readonly int Int201SuppportIdx = Short201SupportIdx + Short201Cnt;
      private static readonly int End201SupportIdx = Int201SuppportIdx + Int201Cnt;

      private static readonly int Int202SupportIdx = End201SupportIdx;
      private static readonly int End202SupportIdx = Int202SupportIdx + Int202Cnt;

      /// <summary>
      /// Revision 203 takes 20..23 and revision 204 takes 24..25.
      /// </summary>
      private static readonly int UShort203SupportIdx = End202SupportIdx;
      private static readonly int End203SupportIdx = UShort203SupportIdx + UShort203Cnt;

      private static readonly int UShort204SupportIdx = End203SupportIdx;
      private static readonly int End204SupportIdx = UShort204SupportIdx + UShort204Cnt;

      /// <summary>
      /// Revision 205 puts its ushort at 26 before its strings at 27 and 28. Revision 206 takes 29
      /// and revision 207 takes 30, so a full list has End207SupportIdx = 31 names.
      /// </summary>
      private static readonly int UShort205SupportIdx = End204SupportIdx;
      private static readonly int String205SupportIdx = UShort205SupportIdx + UShort205Cnt;
      private static readonly int End205SupportIdx = String205SupportIdx + String205Cnt;
      
      private static readonly int UShort206SupportIdx = End205SupportIdx;
      private static readonly int End206SupportIdx = UShort206SupportIdx + UShort206Cnt;

      private static readonly int UInt207SupportIdx = End206SupportIdx;
      private static readonly int End207SupportIdx = UInt207SupportIdx + UInt207Cnt;

      // Bellcore v2.64 Tables
      private static readonly int FilenameConstructIdx = Short200Idx;
      private static readonly int TestModeIdx          = Short200Idx + 1;
      private static readonly int FPGroupIdx           = Short200Idx + 2;
      private static readonly int ETGroupIdx           = Short200Idx + 3;
      private static readonly int LCTypeIdx            = Short200Idx + 4;
      private static readonly int RCTypeIdx            = Short200Idx + 5;
      private static readonly int HZoomFactorIdx       = Short200Idx + 6;
      private static readonly int VZoomFactorIdx       = Short200Idx + 7;
      // Pass/Fail Criteria
      private static readonly int PassFilterIdx        = Short200Idx + 8;
      /// <summary>
      /// Pass thresholds index the ushort list, so they restart at 0 instead of continuing after
      /// PassFilterIdx = 8.
      /// </summary>
      private static readonly int PassLossIdx          = UShort200Idx;
      private static readonly int PassReflIdx          = UShort200Idx + 1;
      private static readonly int PassLinkIdx          = UShort200Idx + 2;
      private static readonly int PassLinkOrlIdx       = UShort200Idx + 3;
      /// <summary>
      /// Index 0 of the int list.
      /// </summary>
      private static readonly int ReceiveCableLenIdx   = Int200Idx;

      /// <summary>
      /// The TR shorts sit at 9 and 10 of the short list and the TR ints at 1..3 of the int list.
      /// </summary>
      private static readonly int TRFiberCntIdx        = Short201Idx;
      private static readonly int TRTypeSettingIdx     = Short201Idx + 1;
      private static readonly int TRFiberIntervalIdx   = Int201Idx;
      private static readonly int TRFirstFiberLenIdx   = Int201Idx + 1;
      private static readonly int TRLeadInLenIdx       = Int201Idx + 2;

      /// <summary>
      /// Index 4 of the int list.
      /// </summary>
      private static readonly int UserSpecifiedOffsetIdx = Int202Idx;

      /// <summary>
      /// Indices 4..7 of the ushort list.
      /// </summary>
      private static readonly int MarginalLossIdx       = UShort203Idx;
      private static readonly int MarginalReflIdx      = UShort203Idx + 1;
      private static readonly int MarginalLinkIdx      = UShort203Idx + 2;
      private static readonly int MarginalLinkOrlIdx   = UShort203Idx + 3;

      /// <summary>
      /// Indices 8 and 9 of the ushort list.
      /// </summary>
      private static readonly int PassLossNonReflIdx   = UShort204Idx;
      private static readonly int MarginalLossNonReflIdx = UShort204Idx + 1;

      /// <summary>
      /// ResDirectionIdx is 10 in the ushort list, while Operator2Idx and CompanyNameIdx are 0 and
      /// 1 in the string list.
      /// </summary>
      private static readonly int ResDirectionIdx      = UShort205Idx;
      private static readonly int Operator2Idx         = String205Idx;
      private static readonly int CompanyNameIdx       = String205Idx + 1;

      /// <summary>
      /// Index 11 of the ushort list.
      /// </summary>
      private static readonly int IsZoomedIdx          = UShort206Idx;

      /// <summary>
      /// Index 0 of the uint list.
      /// </summary>
      private static readonly int CalDateIdx = UInt207Idx;

      // Determine support of the same size
      private static readonly int TotalShortCnt = Short200Cnt + Short201Cnt;

      /// <summary>
      /// SetupLists sizes the value lists to these all-revision totals: 11 shorts and 4 + 4 + 2 + 1
      /// + 1 = 12 ushorts.
      /// </summary>
      private static readonly int TotalUShortCnt =
                          UShort200Cnt + UShort203Cnt + UShort204Cnt +
                          UShort205Cnt + UShort206Cnt;

      /// <summary>
      /// 5 ints and 1 uint across all revisions.
      /// </summary>
      private static readonly int TotalIntCnt = Int200Cnt + Int201Cnt + Int202Cnt;
      private static readonly int TotalUIntCnt = UInt207Cnt;

      private static readonly int TotalStringCnt = String205Cnt;

      // Determine total size of originally specified rev and each rev.
      private static readonly int Rev200BlockSize =
                          ThisBlockId.Length + 1 +
                          2 * Short200Cnt + 2 * UShort200Cnt + 4 * Int200Cnt;
      /// <summary>
      /// Byte sizes per revision, with 2-byte shorts and ushorts and 4-byte ints. Revision 200 is
      /// 10 + 18 + 8 + 4 = 40; 201 adds 4 + 12 for 56, 202 adds 4 for 60, 203 adds 8 for 68 and 204
      /// adds 4 for 72.
      /// </summary>
      private static readonly int Rev201BlockSize =
                          Rev200BlockSize + 2 * Short201Cnt + 4 * Int201Cnt;
      private static readonly int Rev202BlockSize =
                          Rev201BlockSize + 4 * Int202Cnt;
      private static readonly int Rev203BlockSize =
                          Rev202BlockSize + 2 * UShort203Cnt;
      private static readonly int Rev204BlockSize =
                          Rev203BlockSize + 2 * UShort204Cnt;
      // String cnt / larger than short cnt.
      private static readonly int Rev205BlockSize =
                          Rev204BlockSize + 2 * UShort205Cnt + String205Cnt;
      /// <summary>
      /// Rev205BlockSize is 72 + 2 + 2 = 76, reserving one byte per string; RebuildRawData adds the
      /// rest of each string's length at run time. Revision 206 is 78, and revision 207, with a
      /// 4-byte uint, is 82.
      /// </summary>
      private static readonly int Rev206BlockSize =
                          Rev205BlockSize + 2 * UShort206Cnt;
      private static readonly int Rev207BlockSize = 
                          Rev206BlockSize + 4 * UInt207Cnt;

      /// Members containing set of currently supported data.
      private System.Collections.Generic.List<string> mSupValues = new System.Collections.Generic.List<string>(TotalShortCnt + TotalUShortCnt + TotalIntCnt  + TotalStringCnt );
      /// <summary>
      /// Names for each later tier are held apart here and copied into mSupValues by the matching
      /// AddSupport method. mSupValues itself is the merged list whose positions the support index
      /// constants address.
      /// </summary>
      private System.Collections.Generic.List<string> mSupValues201 = new System.Collections.Generic.List<string>(Short201Cnt + Int201Cnt);
      private System.Collections.Generic.List<string> mSupValues202 = new System.Collections.Generic.List<string>(Int202Cnt);
      private System.Collections.Generic.List<string> mSupValues203 = new System.Collections.Generic.List<string>(UShort203Cnt);
      private System.Collections.Generic.List<string> mSupValues204 = new System.Collections.Generic.List<string>(UShort204Cnt);
      private System.Collections.Generic.List<string> mSupValues205 = new System.Collections.Generic.List<string>(UShort205Cnt + String205Cnt );
      private System.Collections.Generic.List<string> mSupValues206 = new System.Collections.Generic.List<string>(UShort206Cnt);
      private System.Collections.Generic.List<string> mSupValues207 = new System.Collections.Generic.List<string>(UInt207Cnt);

      // Keep lists of the data. (buffer values until rawData is built.)
      private System.Collections.Generic.List<short > mShortValues  = new System.Collections.Generic.List<short >(TotalShortCnt );
      /// <summary>
      /// SetupLists fills each list to its all-revision total, so properties can index any field
      /// even when this block's revision lacks it.
      /// </summary>
      private System.Collections.Generic.List<ushort> mUShortValues = new System.Collections.Generic.List<ushort>(TotalUShortCnt);
      private System.Collections.Generic.List<int  > mIntValues     = new System.Collections.Generic.List<int  >(TotalIntCnt    );
      private System.Collections.Generic.List<string> mStringValues = new System.Collections.Generic.List<string>(TotalStringCnt);
      private System.Collections.Generic.List<uint> mUIntValues = new System.Collections.Generic.List<uint>(TotalUIntCnt);

      /// These determine positioning throug the binary content.
      /// They are updated when support for a revision is added.
      private int mShortCnt = Short200Cnt;
      /// <summary>
      /// Revision 200 has no strings or uints, so those counts start at zero.
      /// </summary>
      private int mUShortCnt = UShort200Cnt;
      private int mIntCnt = Int200Cnt;
      private int mStringCnt = 0;
      private int mUIntCnt = 0;


       /// <summary>
       /// Creates an empty revision 200 block.
       /// </summary>
       public CJalvinor3Block() : this(InitialRevNum)
       {
       }
       
       /// Create an empty block of the indicated revision.
       public CJalvinor3Block(ushort rev) : this(rev, null)
       {
       }
       
       /// <summary>
       /// Create a block of the indicated revision with the indicated data.
       /// </summary>
       /// <param name="rev">Integer indicating the block Revision.</param>
       /// <param name="rawData">Raw bytes to read in to data.</param>
       public CJalvinor3Block(ushort rev, byte [] rawData)
       {
          // Revision is set first because SetupLists reads it to decide how many tiers to merge.
          Revision = rev;
          // SetupLists must run before RawData is assigned: ParseRawData stores into the value
          // lists by index, and they are empty until SetupLists fills them.
          SetupLists();
          if (rawData != null)
             RawData = rawData;
          // A freshly constructed block, parsed or not, starts with IsDirty false.
          IsDirty = false;
       }
       
       /// <summary>
       /// Indicates the latest SOR block revision supported by this class.
       /// </summary>
       public ushort LatestRevision
       {
          get
          {
             return LatestRev;
          }
       }

        //=============================================================//
        //                  Data Access Methods                        //
        //    These access methods ensure that only revision           //
        //    appropriate fields can be accessed for the given block.  //
        //=============================================================//
         
       // REVISION 200
       
        /// <summary>
        /// Indicates the SOR block revision of this block.
        /// </summary>
        public override ushort Revision
        {
           get
           {
              return base.Revision;
           }
           set
           {
              // Changing the revision here does not rerun SetupLists, so the merged support list
              // keeps whatever tiers it had. "BlockID" is in none of this class's lists, so the
              // check below goes to base.IsSupported.
              base.Revision = value;
              // Ensure the block ID matches this block
              if(IsSupported("BlockID"))
                 BlockID = ThisBlockId;
           }
        }
        
        /// <summary>
        /// Revision 200 getters pass through Check200, which returns the stored value only if its
        /// support name is supported and 0 otherwise. Setters pass through Assign200, which leaves
        /// the stored value unchanged when unsupported. For shorts the support index equals the
        /// value index, so FilenameConstructIdx 0 checks the name at position 0.
        /// </summary>
        public short FilenameConstructIndex
        {
           get { return Check200<short> (FilenameConstructIdx, mShortValues[FilenameConstructIdx]); }
           set { Assign200<short> (FilenameConstructIdx, value); }
        }
        public short TestModeIndex
        {
           get { return Check200<short> (TestModeIdx, mShortValues[TestModeIdx]); }
           set { Assign200<short> (TestModeIdx, value); }
        }
        public short FPGGroupIndex
        {
           get { return Check200<short> (FPGroupIdx, mShortValues[FPGroupIdx]); }
           set { Assign200<short> (FPGroupIdx, value); }
        }
        public short ETGroupIndex
        {
           get { return Check200<short> (ETGroupIdx, mShortValues[ETGroupIdx]); }
           set { Assign200<short> (ETGroupIdx, value); }
        }
        public short LCTypeIndex
        {
           get { return Check200<short> (LCTypeIdx, mShortValues[LCTypeIdx]); }
           set { Assign200<short> (LCTypeIdx, value); }
        }
        public short RCTypeIndex
        {
           get { return Check200<short> (RCTypeIdx, mShortValues[RCTypeIdx]); }
           set { Assign200<short> (RCTypeIdx, value); }
        }
        public short VZoomFactor
        {
           get { return Check200<short> (VZoomFactorIdx, mShortValues[VZoomFactorIdx]); }
           set { Assign200<short> (VZoomFactorIdx, value); }
        }
        public short HZoomFactor
        {
           get { return Check200<short> (HZoomFactorIdx, mShortValues[HZoomFactorIdx]); }
           set { Assign200<short> (HZoomFactorIdx, value); }
        }
        public short PassFilterIndex
        {
           get { return Check200<short> (PassFilterIdx, mShortValues[PassFilterIdx]); }
           set { Assign200<short> (PassFilterIdx, value); }
        }
        /// <summary>
        /// Ushort fields map to support index UShort200SupportIdx + idx: PassLoss at 0 checks the
        /// name at 9, and PassLinkORL at 3 checks the name at 12.
        /// </summary>
        public ushort PassLoss
        {
           get { return Check200<ushort> (PassLossIdx, mUShortValues[PassLossIdx]); }
           set { Assign200<ushort> (PassLossIdx, value); }
        }
        public ushort PassRefl
        {
           get { return Check200<ushort> (PassReflIdx, mUShortValues[PassReflIdx]); }
           set { Assign200<ushort> (PassReflIdx, value); }
        }
        public ushort PassLink
        {
           get { return Check200<ushort> (PassLinkIdx, mUShortValues[PassLinkIdx]); }
           set { Assign200<ushort> (PassLinkIdx, value); }
        }
        public ushort PassLinkORL
        {
           get { return Check200<ushort> (PassLinkOrlIdx, mUShortValues[PassLinkOrlIdx]); }
           set { Assign200<ushort> (PassLinkOrlIdx, value); }
        }
        /// <summary>
        /// The int maps to support index Int200SupportIdx + 0 = 13.
        /// </summary>
        public int ReceiveCableLen
        {
           get { return Check200<int> (ReceiveCableLenIdx, mIntValues[ReceiveCableLenIdx]); }
           set { Assign200<int> (ReceiveCableLenIdx, value); }
        }

        ///////////
        // Revision 201
        public short TRFiberCount
        {
           // 201 is RevNum2. Setters store back whatever Assign returns, which is the old value
           // when the field is unsupported. TRFiberCount at short index 9 maps to support index 14
           // + 9 - 9 = 14.
           get { return Check<short> (RevNum2, TRFiberCntIdx, mShortValues[TRFiberCntIdx]);  }
           set { mShortValues[TRFiberCntIdx] = Assign<short>
              (RevNum2, TRFiberCntIdx, mShortValues[TRFiberCntIdx], value);  }
        }
        public short TRTypeIndex
        {
           get { return Check<short> (RevNum2, TRTypeSettingIdx, mShortValues[TRTypeSettingIdx]);  }
           set { mShortValues[TRTypeSettingIdx] = Assign<short>
              (RevNum2, TRTypeSettingIdx, mShortValues[TRTypeSettingIdx], value);  }
        }
        /// <summary>
        /// TRFiberInterval at int index 1 maps to 16 + 1 - 1 = 16; the next two ints map to 17 and
        /// 18.
        /// </summary>
        public int TRFiberInterval
        {
           get { return Check<int> (RevNum2, TRFiberIntervalIdx, mIntValues[TRFiberIntervalIdx]);  }
           set { mIntValues[TRFiberIntervalIdx] = Assign<int>
              (RevNum2, TRFiberIntervalIdx, mIntValues[TRFiberIntervalIdx], value);  }
        }
        public int TRFirstFiberLen
        {
           get { return Check<int> (RevNum2, TRFirstFiberLenIdx, mIntValues[TRFirstFiberLenIdx]);  }
           set { mIntValues[TRFirstFiberLenIdx] = Assign<int>
              (RevNum2, TRFirstFiberLenIdx, mIntValues[TRFirstFiberLenIdx], value);  }
        }
        public int TRLeadInLen
        {
           get { return Check<int> (RevNum2, TRLeadInLenIdx, mIntValues[TRLeadInLenIdx]);  }
           set { mIntValues[TRLeadInLenIdx] = Assign<int>
              (RevNum2, TRLeadInLenIdx, mIntValues[TRLeadInLenIdx], value);  }
        }

        ///////////
        // Revision 202
        public int UserSpecifiedOffset
        {
           // Int index 4 maps to 19 + 4 - 4 = 19, the only revision 202 name.
           get { return Check<int> (RevNum3, UserSpecifiedOffsetIdx, mIntValues[UserSpecifiedOffsetIdx]);  }
           set { mIntValues[UserSpecifiedOffsetIdx] = Assign<int>
              (RevNum3, UserSpecifiedOffsetIdx, mIntValues[UserSpecifiedOffsetIdx], value);  }
        }

        ///////////
        // Revision 203
        public ushort MarginalLoss
        {
           // Ushort index 4 maps to 20 + 4 - 4 = 20; the three fields below map to 21, 22 and 23.
           get { return Check<ushort> (RevNum4, MarginalLossIdx, mUShortValues[MarginalLossIdx]);  }
           set { mUShortValues[MarginalLossIdx] = Assign<ushort>
              (RevNum4, MarginalLossIdx, mUShortValues[MarginalLossIdx], value);  }
        }
        public ushort MarginalRefl
        {
           get { return Check<ushort> (RevNum4, MarginalReflIdx,
                                       mUShortValues[MarginalReflIdx]);  }
           set { mUShortValues[MarginalReflIdx] = Assign<ushort>
              (RevNum4, MarginalReflIdx, mUShortValues[MarginalReflIdx], value);  }
        }
        public ushort MarginalLink
        {
           get { return Check<ushort> (RevNum4, MarginalLinkIdx,
                                       mUShortValues[MarginalLinkIdx]);  }
           set { mUShortValues[MarginalLinkIdx] = Assign<ushort>
              (RevNum4, MarginalLinkIdx, mUShortValues[MarginalLinkIdx], value);  }
        }
        public ushort MarginalLinkORL
        {
           get { return Check<ushort> (RevNum4, MarginalLinkOrlIdx,
                                       mUShortValues[MarginalLinkOrlIdx]);  }
           set { mUShortValues[MarginalLinkOrlIdx] = Assign<ushort>
              (RevNum4, MarginalLinkOrlIdx, mUShortValues[MarginalLinkOrlIdx], value);  }
        }

        ///////////
        // Revision 204
        public ushort PassLossNonRefl
        {
           // Ushort indices 8 and 9 map to support indices 24 and 25.
           get { return Check<ushort> (RevNum5, PassLossNonReflIdx,
                                       mUShortValues[PassLossNonReflIdx]);  }
           set { mUShortValues[PassLossNonReflIdx] = Assign<ushort>
              (RevNum5, PassLossNonReflIdx, mUShortValues[PassLossNonReflIdx], value);  }
        }
        public ushort MarginalLossNonRefl
        {
           get { return Check<ushort> (RevNum5, MarginalLossNonReflIdx,
                                       mUShortValues[MarginalLossNonReflIdx]);  }
           set { mUShortValues[MarginalLossNonReflIdx] = Assign<ushort>
              (RevNum5, MarginalLossNonReflIdx, mUShortValues[MarginalLossNonReflIdx], value);  }
        }

        ///////////
        // Revision 205
        public ushort ResultsDirectionIdx
        {
           // Ushort index 10 maps to 26 + 10 - 10 = 26.
           get { return Check<ushort> (RevNum6, ResDirectionIdx, mUShortValues[ResDirectionIdx]);  }
           set { mUShortValues[ResDirectionIdx] = Assign<ushort>
              (RevNum6, ResDirectionIdx, mUShortValues[ResDirectionIdx], value);  }
        }
        public string Operator2
        {
           // String index 0 maps to support index 27, and CompanyName's index 1 maps to 28. When
           // unsupported the getter returns default(string), which is null, not the empty string
           // SetupLists stores.
           get { return Check<string> (RevNum6, Operator2Idx, mStringValues[Operator2Idx]);  }
           set { mStringValues[Operator2Idx] = Assign<string>
              (RevNum6, Operator2Idx, mStringValues[Operator2Idx], value);  }
        }
        public string CompanyName
        {
           get { return Check<string> (RevNum6, CompanyNameIdx, mStringValues[CompanyNameIdx]);  }
           set { mStringValues[CompanyNameIdx] = Assign<string>
              (RevNum6, CompanyNameIdx, mStringValues[CompanyNameIdx], value);  }
        }

        ///////////
        // Revision 206
        public ushort Zoomed
        {
           get { return Check<ushort> (RevNum7, IsZoomedIdx, mUShortValues[IsZoomedIdx]);  }
           set { mUShortValues[IsZoomedIdx] = Assign<ushort>
              (RevNum7, IsZoomedIdx, mUShortValues[IsZoomedIdx], value);  }
        }

        ///////////
        // Revision 207
        public DateTime CalDate
        {
            get
            {
                // The uint holds whole seconds since the Unix epoch, so a raw value of 86400 gives
                // one day after the epoch. If the field is unsupported, Check returns 0 and the
                // getter yields the epoch itself. The result's Kind is Unspecified.
                uint dtRaw = Check<uint>(RevNum8, CalDateIdx, mUIntValues[CalDateIdx]);
                DateTime epoch = new DateTime(1970, 1, 1);
                return epoch.AddSeconds(dtRaw);

            }
            set
            {
                // DateTime.MinValue is rejected: the error is logged, nothing is thrown, and the
                // stored value stays as it was.
                if (value > DateTime.MinValue)
                {
                    // Convert.ToUInt32 rounds the fractional seconds to the nearest whole second,
                    // so epoch + 90.4 s stores 90. A value that rounds to a negative count of
                    // seconds, or to more than uint.MaxValue, throws OverflowException.
                    uint dtRaw = Convert.ToUInt32(value.Subtract(
                            new DateTime(1970, 1, 1)).TotalSeconds);
                    // The uint goes through the int branch of GetSupportStr, which maps revision
                    // 207's index 0 to support index 30 + 0 - 0 = 30.
                    mUIntValues[CalDateIdx] = Assign(RevNum8, CalDateIdx,
                                                     mUIntValues[CalDateIdx], dtRaw);
                }
                else
                {
                    //Error Handling
                    ExceptionLogger.AddToDefLog(new Exception("Invalid Trace Calibration Date"));
                }
            }
        }

        /// <summary>
        /// Add the Rev2 support if it hasn't been done already.
        /// </summary>
        private void AddSupport201()
        {
           // The count guard makes this idempotent. The copy assumes the list already ends at
           // End200SupportIdx, so the 19 - 14 = 5 names land at 14..18, where Short201SupportIdx
           // and Int201SuppportIdx expect them.
           if (mSupValues.Count >= End201SupportIdx)
              return;
           int cnt = End201SupportIdx - End200SupportIdx;
           for (int i=0; i<cnt; i++)
              mSupValues.Add(mSupValues201[i]);
           mShortCnt += Short201Cnt;
           mIntCnt  += Int201Cnt;
        }

        /// <summary>
        /// Appends the single revision 202 name at position 19.
        /// </summary>
        private void AddSupport202()
        {
           if (mSupValues.Count >= End202SupportIdx)
              return;
           // Earlier tiers go first, so the names land at their support positions.
           AddSupport201();
           int cnt = End202SupportIdx - End201SupportIdx;
           for (int i=0; i<cnt; i++)
              mSupValues.Add(mSupValues202[i]);
           mIntCnt  += Int202Cnt;
        }

        /// <summary>
        /// Appends 24 - 20 = 4 names at positions 20..23.
        /// </summary>
        private void AddSupport203()
        {
           if (mSupValues.Count >= End203SupportIdx)
              return;
           AddSupport202();
           int cnt = End203SupportIdx - End202SupportIdx;
           for (int i=0; i<cnt; i++)
              mSupValues.Add(mSupValues203[i]);
           mUShortCnt  += UShort203Cnt;
        }

        /// <summary>
        /// Appends 26 -24 = 2 names at positions 24 and 25.
        /// </summary>
        private void AddSupport204()
        {
           if (mSupValues.Count >= End204SupportIdx)
              return;
           AddSupport203();
           int cnt = End204SupportIdx - End203SupportIdx;
           for (int i=0; i<cnt; i++)
              mSupValues.Add(mSupValues204[i]);
           mUShortCnt  += UShort204Cnt;
        }

        /// <summary>
        /// Appends 29 - 26 = 3 names: the ushort name at 26, then the two string names at 27 and
        /// 28, the order mSupValues205 was filled in.
        /// </summary>
        private void AddSupport205()
        {
           if (mSupValues.Count >= End205SupportIdx)
              return;
           AddSupport204();
           int cnt = End205SupportIdx - End204SupportIdx;
           for (int i=0; i<cnt; i++)
              mSupValues.Add(mSupValues205[i]);
           mUShortCnt  += UShort205Cnt;
           mStringCnt += String205Cnt;
        }

        /// <summary>
        /// Appends one name at position 29.
        /// </summary>
        private void AddSupport206()
        {
           if (mSupValues.Count >= End206SupportIdx)
              return;
           AddSupport205();
           int cnt = End206SupportIdx - End205SupportIdx;
           for (int i=0; i<cnt; i++)
              mSupValues.Add(mSupValues206[i]);
           mUShortCnt  += UShort206Cnt;
        }

        /// <summary>
        /// Appends one name at position 30, completing the 31-name list.
        /// </summary>
        private void AddSupport207()
        {
           if (mSupValues.Count >= End207SupportIdx)
              return;
           AddSupport206();
           int cnt = End207SupportIdx - End206SupportIdx;
           for (int i=0; i<cnt; i++)
              mSupValues.Add(mSupValues207[i]);
           mUIntCnt  += UInt207Cnt;
        }

        //======================================================================
        private void SetupLists()
        {
           // Runs once, from the constructor. For revisions below 200 the merged list stays empty,
           // so every getter resolves to a null name and returns its default.
           if (Revision >= InitialRevNum)
           {
              mSupValues.Clear();

              //////////
              /// Revision 200
              mSupValues.Add("FilenameConstructIdx");
              mSupValues.Add("TestModeIdx");
              mSupValues.Add("FPGroupIdx");
              mSupValues.Add("ETGroupIdx");
              mSupValues.Add("LCTypeIdx");
              mSupValues.Add("RCTypeIdx");
              mSupValues.Add("HZoomFactor");
              mSupValues.Add("VZoomFactor");

              mSupValues.Add("PassFilter");
              mSupValues.Add("PassLoss");
              mSupValues.Add("PassRefl");
              mSupValues.Add("PassLink");
              mSupValues.Add("PassLinkORL");
              mSupValues.Add("ReceiveCableLen");
           }
           //////////
           /// Revision 201
           mSupValues201.Add("TRFiberCount");
           mSupValues201.Add("TRTypeIdx");
           mSupValues201.Add("TRFiberInterval");
           mSupValues201.Add("TRFirstFiberLen");
           mSupValues201.Add("TRLeadInLen");

           //////////
           /// Revision 202
           mSupValues202.Add("UserSpecifiedOffset");

           //////////
           /// Revision 203
           mSupValues203.Add("MarginalLoss");
           mSupValues203.Add("MarginalRefl");
           mSupValues203.Add("MarginalLink");
           mSupValues203.Add("MarginalLinkORL");

           //////////
           /// Revision 204
           mSupValues204.Add("PassLossNonRefl");
           mSupValues204.Add("MarginalLossNonRefl");

           //////////
           /// Revision 205
           mSupValues205.Add("ResultsDirectionIdx");
           mSupValues205.Add("Operator2");
           mSupValues205.Add("CompanyName");

           //////////
           /// Revision 206
           mSupValues206.Add("IsZoomed");

           //////////
           /// Revision 207
           mSupValues207.Add("CalDate");


           //////////
           /// Properly run through all revisions
           if (Revision >= RevNum2)
              AddSupport201();
           // Like the revision 201 step above, each later tier is merged only after all earlier
           // ones, since each AddSupport appends and expects every earlier tier to be present.
           // Revision 203, for example, merges 201, 202 and 203 for a 24-name list.
           if (Revision >= RevNum3)
              AddSupport202();
           if (Revision >= RevNum4)
              AddSupport203();
           if (Revision >= RevNum5)
              AddSupport204();
           if (Revision >= RevNum6)
              AddSupport205();
           if (Revision >= RevNum7)
              AddSupport206();
           if (Revision >= RevNum8)
              AddSupport207();

           //////////
           /// Prepare the value arrays to be empty.
           mShortValues.Clear();
           // Lists are zero-filled to all-revision totals, not this revision's counts: 11 shorts,
           // 12 ushorts, 5 ints, 1 uint and 2 empty strings. Later-revision fields therefore read
           // 0 or empty until parsed or set.
           for (int i=0; i<TotalShortCnt; i++)
              mShortValues.Add(0);
           mUShortValues.Clear();
           for (int i=0; i<TotalUShortCnt; i++)
              mUShortValues.Add(0);
           mIntValues.Clear();
           for (int i=0; i<TotalIntCnt; i++)
              mIntValues.Add(0);
           mUIntValues.Clear();
           for (int i=0; i<TotalUIntCnt; i++)
               mUIntValues.Add(0);
           mStringValues.Clear();
           for (int i=0; i<TotalStringCnt; i++)
              mStringValues.Add(string.Empty);
        }

        /// Return the value if the support string indicates support,
        /// otherwise the default value.
        private T CheckSupport<T>(string supName, T val)
        {
           // A null or unknown name is unsupported, so the caller receives default(T): 0 for
           // numbers and null for strings.
           if (IsSupported(supName))
              return val;
           else
              return default(T);
        }

        /// Set the value if the rev allows it.
        private T Assign<T>(int rev, int idx, T val, T newVal)
        {
           // Resolves the field's support name from its revision and value index, then keeps or
           // replaces the value.
           return Assign<T>(GetSupportStr<T>(rev, idx, val), val, newVal);
        }

        /// Set the value if the rev allows it.
        private T Assign<T>(string supName, T val, T newVal)
        {
           // Returns the old value when unsupported, so callers that store the result back simply
           // ignore the write.
           if (IsSupported(supName))
              return newVal;
           else
              return val;
        }

        /// Return the name of the appropriate support string for
        /// the supplied revision and index into its value array.
        private string GetSupportStr<T>(int rev, int vIdx, T val)
        {
           // Translates a value-list index into a position in mSupValues: the tier's support start
           // plus the field's offset within its tier. For MarginalRefl, ushort index 5 in revision
           // 203 gives 20 + 5 - 4 = 21. Only val's runtime type is used, to pick the branch, and
           // this default covers revision 200 ushorts.
           int supIdx = UShort200SupportIdx + vIdx;
           if (val is short)
           {
              // Revision 200 shorts sit at the same positions in both lists.
              supIdx = Short200SupportIdx + vIdx;
              if (rev == RevNum2)
                 supIdx = Short201SupportIdx + vIdx - Short201Idx;
           }
           else if (val is ushort)
           {
              if (rev == RevNum4)
                 supIdx = UShort203SupportIdx + vIdx - UShort203Idx;
              else if (rev == RevNum5)
                 supIdx = UShort204SupportIdx + vIdx - UShort204Idx;
              else if (rev == RevNum6)
                 supIdx = UShort205SupportIdx + vIdx - UShort205Idx;
              else if (rev == RevNum7)
                 supIdx = UShort206SupportIdx + vIdx - UShort206Idx;
           }
           else if (val is int || val is uint)
           {
              // Ints and uints share this branch; revision 200 ints start at support index 13.
              supIdx = Int200SupportIdx + vIdx;
              if (rev == RevNum2)
                 supIdx = Int201SuppportIdx + vIdx - Int201Idx;
              else if (rev == RevNum3)
                 supIdx = Int202SupportIdx + vIdx - Int202Idx;
              else if (rev == RevNum8)
                  supIdx = UInt207SupportIdx + vIdx - UInt207Idx;
           }
           else if (val is string)
           {
              // Without a matching revision, a string keeps the ushort default computed above.
              if (rev == RevNum6)
                 supIdx = String205SupportIdx + vIdx - String205Idx;
           }
           // A position past the merged list means the field's tier isn't merged yet. In a
           // revision 201 block of 19 names, MarginalLoss resolves to 20 and yields null, which
           // IsSupported treats as unsupported.
           if (supIdx >= mSupValues.Count)
              return null;
           return mSupValues[supIdx];
        }

        /// Combines the GetSupportStr() and CheckSupport() calls into one call.
        private T Check<T>(int rev, int idx, T val)
        {
           // Getters use this so that an unsupported field reads as default(T) rather than
           // whatever the list holds.
           return CheckSupport<T>(GetSupportStr<T>(rev, idx, val), val);
        }

        /// Combines the call to Check to save space.
        private T Check200<T>(int idx, T val)
        {
           // Revision 200 fields use the default branches of GetSupportStr.
           return Check<T>(InitialRevNum, idx, val);
        }

        /// Combines the type checking and support checking into one call.
        private void Assign200<T>(int idx, T newVal)
        {
           // T is only known at run time, so the runtime type picks the list and Convert produces
           // the concrete value. The support name is read straight from mSupValues at the revision
           // 200 offset. Any other T is ignored.
           if(newVal is short)
              mShortValues[idx] = Assign<short>
                 (mSupValues[Short200SupportIdx + idx], mShortValues[idx],
                  Convert.ToInt16(newVal));
           else if (newVal is ushort)
              mUShortValues[idx] = Assign<ushort>
                 (mSupValues[UShort200SupportIdx + idx], mUShortValues[idx],
                  Convert.ToUInt16(newVal));
           else if (newVal is int)
              mIntValues[idx] = Assign<int>
                 (mSupValues[Int200SupportIdx + idx], mIntValues[idx],
                  Convert.ToInt32(newVal));
        }


       //////////////////////////////////////////////////////////////
       //  RawData<->Value Manipulation Methods
       //  These parse the raw data into the respective members
       //  and create the raw data from the members, respectively.
       //  They are called on parse error so they can parse as much
       //  as possible from the raw data on error.
       //////////////////////////////////////////////////////////////
       // Create the member values from the RawData.
        protected override void ParseRawData(byte [] RawData)
        {
           // idx is the running byte offset; every read advances it by the field's size.
           int idx = 0;
           try
           {
              // Revisions below 200 have no layout here; the exception goes to the catch below
              // like any other parse error.
              if (Revision < InitialRevNum)
                 throw new NotSupportedException
                    ($"Can't parse {ThisBlockId} block with Revision = {Revision}.");
              // The ID string comes first, and ParseSORString moves idx past it.
              BlockID = SORUtil.ParseSORString(RawData, ref idx);

              int cnt = 0;
              // Each field is read with ByteArrayToNumLSB over blkSize bytes; its last argument is
              // true only for the short fields.
              int blkSize = 2;
              for (int i=0; i<Short200Cnt; i++, idx+=blkSize)
                 mShortValues[i] = (short)
                    (ByteArrayUtil.ByteArrayToNumLSB
                     (RawData, idx, blkSize, true));
              blkSize = 2;
              for (int i=0; i<UShort200Cnt; i++, idx+=blkSize)
                 mUShortValues[i] = (ushort)
                    (ByteArrayUtil.ByteArrayToNumLSB
                     (RawData, idx, blkSize, false));
              blkSize = 4;
              for (int i=0; i<Int200Cnt; i++, idx+=blkSize)
                 mIntValues[i] = (int)
                    (ByteArrayUtil.ByteArrayToNumLSB
                     (RawData, idx, blkSize, false));

              // Process remaining revisions
              if (Revision >= RevNum2)
              {
                 // Fields carry no tags, so each tier must be read in exactly the order
                 // RebuildRawData writes it, here shorts before ints for revision 201.
                 blkSize = 2;
                 cnt = Short201Idx + Short201Cnt;
                 for (int i=Short201Idx; i<cnt; i++, idx+=blkSize)
                    mShortValues[i] = (short)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, true));
                 blkSize = 4;
                 cnt = Int201Idx + Int201Cnt;
                 for (int i=Int201Idx; i<cnt; i++, idx+=blkSize)
                    mIntValues[i] = (int)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, false));
              }
              if (Revision >= RevNum3)
              {
                 blkSize = 4;
                 cnt = Int202Idx + Int202Cnt;
                 for (int i=Int202Idx; i<cnt; i++, idx+=blkSize)
                    mIntValues[i] = (int)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, false));
              }
              if (Revision >= RevNum4)
              {
                 blkSize = 2;
                 cnt = UShort203Idx + UShort203Cnt;
                 for (int i=UShort203Idx; i<cnt; i++, idx+=blkSize)
                    mUShortValues[i] = (ushort)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, false));
              }
              if (Revision >= RevNum5)
              {
                 blkSize = 2;
                 cnt = UShort204Idx + UShort204Cnt;
                 for (int i=UShort204Idx; i<cnt; i++, idx+=blkSize)
                    mUShortValues[i] = (ushort)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, false));
              }
              if (Revision >= RevNum6)
              {
                 blkSize = 2;
                 cnt = UShort205Idx + UShort205Cnt;
                 for (int i=UShort205Idx; i<cnt; i++, idx+=blkSize)
                    mUShortValues[i] = (ushort)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, false));
                 // Strings are variable length; ParseSORString advances idx itself, which is why
                 // this loop has no idx step.
                 cnt = String205Idx + String205Cnt;
                 for (int i=String205Idx; i<cnt; i++)
                    mStringValues[i] = SORUtil.ParseSORString(RawData, ref idx);
              }
              if (Revision >= RevNum7)
              {
                 blkSize = 2;
                 cnt = UShort206Idx + UShort206Cnt;
                 for (int i=UShort206Idx; i<cnt; i++, idx+=blkSize)
                    mUShortValues[i] = (ushort)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, false));
              }
              if (Revision >= RevNum8)
              {
                 blkSize = 4;
                 cnt = UInt207Idx + UInt207Cnt;
                 for (int i=UInt207Idx; i<cnt; i++, idx+=blkSize)
                    mUIntValues[i] = (uint)
                       (ByteArrayUtil.ByteArrayToNumLSB
                        (RawData, idx, blkSize, false));
              }

              // Every byte must be consumed: a revision 203 block with ThisBlockId as its ID
              // should end at 68.
              if (idx != RawData.Length)
                 throw new ApplicationException
                    ($"Not all data was read in {GetType()}.ParseRawData().");
           }
           catch(Exception ex)
           {
              // With ThrowParseError false, the error is swallowed. Fields read before it keep
              // their parsed values, and the rest keep what they held before the parse.
              if (ThrowParseError)
                  throw ex;
           }
        }

        // Create the RawData from the member values.
        protected override void RebuildRawData()
        {
           // Don't rebuild third rev raw data.
           if (Revision < InitialRevNum)
              return;

           // Determine how many bytes need to be allocated in the new raw data.
           int allocSize = Revision >= RevNum3 ? 
              Rev202BlockSize : Rev201BlockSize;

           // allocSize starts at Rev202BlockSize for 202 and above, or Rev201BlockSize below, and
           // the checks below then override it. As a result, 200 gives 40, 201 gives 56, 202 gives
           // 60, 203 gives 68 and 204 gives 72.
           if (Revision >= RevNum6)
           {
              allocSize = Revision >= RevNum7 ? 
                 Rev206BlockSize : Rev205BlockSize;
              // Before strings are added, revision 205 is 76, 206 is 78, and 207 with its 4-byte
              // uint is 82.
              if (Revision == RevNum8)
                  allocSize = Rev207BlockSize;
              // Account for the Strings which have a different calculation.
              int cnt = String205Idx + String205Cnt;
              for (int i=0; i<cnt; i++)
              {
                 // Rev205BlockSize already holds one byte per string, so each string adds its
                 // SORStringLength minus that byte.
                 allocSize += SORUtil.SORStringLength(mStringValues[i]);
                 allocSize -= 1;
              }
           }
           else if (Revision >= RevNum5)
              allocSize = Rev204BlockSize;
           else if (Revision >= RevNum4)
              allocSize = Rev203BlockSize;
           else if (Revision == InitialRevNum)
              allocSize = Rev200BlockSize;

           // Be lazy and just create a new raw data array, adding members
           // with data as it processes through them, in order.
           byte[] r = SetRawDataNoParse(allocSize);
           // Writes go in the same order ParseRawData reads, starting with the ID.
           int idx = 0;
           try
           {
              SORUtil.BuildSORString(BlockID, r, ref idx);

              // Each field is written with NumToByteArrayLSB at idx, and idx moves by the same
              // blkSize ParseRawData uses for that field.
              int cnt = 0;
              int blkSize = 2;
              for (int i=0; i<Short200Cnt; i++, idx+=blkSize)
                 ByteArrayUtil.NumToByteArrayLSB(mShortValues[i], r, idx);
              blkSize = 2;
              for (int i=0; i<UShort200Cnt; i++, idx+=blkSize)
                 ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], r, idx);
              blkSize = 4;
              for (int i=0; i<Int200Cnt; i++, idx+=blkSize)
                 ByteArrayUtil.NumToByteArrayLSB(mIntValues[i], r, idx);

              // Process remaining revisions
              if (Revision >= RevNum2)
              {
                 blkSize = 2;
                 cnt = Short201Idx + Short201Cnt;
                 for (int i=Short201Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mShortValues[i], r, idx);
                 blkSize = 4;
                 cnt = Int201Idx + Int201Cnt;
                 for (int i=Int201Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mIntValues[i], r, idx);
              }
              if (Revision >= RevNum3)
              {
                 blkSize = 4;
                 cnt = Int202Idx + Int202Cnt;
                 for (int i=Int202Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mIntValues[i], r, idx);
              }
              if (Revision >= RevNum4)
              {
                 blkSize = 2;
                 cnt = UShort203Idx + UShort203Cnt;
                 for (int i=UShort203Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], r, idx);
              }
              if (Revision >= RevNum5)
              {
                 blkSize = 2;
                 cnt = UShort204Idx + UShort204Cnt;
                 for (int i=UShort204Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], r, idx);
              }
              if (Revision >= RevNum6)
              {
                 blkSize = 2;
                 cnt = UShort205Idx + UShort205Cnt;
                 for (int i=UShort205Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], r, idx);
                 // BuildSORString advances idx past each string itself.
                 cnt = String205Idx + String205Cnt;
                 for (int i=String205Idx; i<cnt; i++)
                    SORUtil.BuildSORString(mStringValues[i], r, ref idx);
              }
              if (Revision >= RevNum7)
              {
                 blkSize = 2;
                 cnt = UShort206Idx + UShort206Cnt;
                 for (int i=UShort206Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], r, idx);
              }
              if (Revision >= RevNum8)
              {
                 blkSize = 4;
                 cnt = UInt207Idx + UInt207Cnt;
                 for (int i=UInt207Idx; i<cnt; i++, idx+=blkSize)
                    ByteArrayUtil.NumToByteArrayLSB(mUIntValues[i], r, idx);
              }
           }
           catch (IndexOutOfRangeException outOfRangeEx)
           {
              // Writing past r means allocSize was smaller than the fields written; the exception
              // is rethrown with context and the original as its inner exception.
              throw new IndexOutOfRangeException($"Attempted to write past the end of the RawData array in {GetType()}.RebuildRawData().", outOfRangeEx);
           }
           // Writing too few bytes is also an error: allocSize and the written fields must match
           // exactly.
           if (idx != r.Length)
              throw new ApplicationException($"Not all data was updated in {GetType()}.RebuildRawData().");
        }


        /// <summary>
        /// Determines if a specefic member is supported by this block.
        /// </summary>
        /// <param name="sPropertyName">
        ///  Name of the member to check support for.
        /// </param>
        /// <returns>
        ///  Boolean indicating if this block supports the given member.  True if yes 
        ///  or false if no.
        /// </returns>
        public override bool IsSupported(string sPropertyName)
        {
           // A null name is never supported.
           if (sPropertyName == null)
              return false;
           // Names in the merged list are judged by how far it has grown: once it reaches 20 names
           // they need revision 202, once it reaches 19 they need 201, otherwise 200.
           if (mSupValues.Contains(sPropertyName))
           {
              if (mSupValues.Count >= End202SupportIdx)
                 return Revision >= RevNum3;
              if (mSupValues.Count >= End201SupportIdx)
                 return Revision >= RevNum2;
              return Revision >= InitialRevNum;
           }
           // Names not yet merged are judged by their own tier, so a revision 205 block answers
           // for CompanyName even if that tier was never copied into mSupValues.
           if (mSupValues201.Contains(sPropertyName))
              return Revision >= RevNum2;
           if (mSupValues202.Contains(sPropertyName))
              return Revision >= RevNum3;
           if (mSupValues203.Contains(sPropertyName))
              return Revision >= RevNum4;
           if (mSupValues204.Contains(sPropertyName))
              return Revision >= RevNum5;
           if (mSupValues205.Contains(sPropertyName))
              return Revision >= RevNum6;
           if (mSupValues206.Contains(sPropertyName))
              return Revision >= RevNum7;
           if (mSupValues207.Contains(sPropertyName))
              return Revision >= RevNum8;
            // Names in none of these lists, such as "BlockID", go to the base class.
            return base.IsSupported(sPropertyName);
        }

        /// <summary>
        /// Adds or removes support for a member of this block.
        /// If this method is used to explicitly declare the supported
        /// members of the block the order of support additions imply
        /// the order of members in the block.
        /// </summary>
        /// <param name="sPropertyName">
        /// The name of the property to modify support for.
        /// </param>
        /// <param name="bIsSupported">
        /// Boolean indicating if the block supports the given member.
        /// </param>
        public override void SetIsSupported(
                   string sPropertyName, bool bIsSupported)
        {
           // Check through. If it's in one, make sure to account
           // for support in the previous rev as well.
           if (mSupValues.Contains(sPropertyName))
           {
              // Enabling a revision 200 name only raises the revision to at least 200; the merged
              // list isn't touched.
              if (bIsSupported)
              {
                  Revision = Math.Max(Revision, InitialRevNum);
                  return;
              }
           }
           else if (mSupValues201.Contains(sPropertyName))
           {
              // Enabling a later field raises the revision to at least its tier and merges that
              // tier only when the revision lands exactly on it. A block already above the tier
              // keeps its revision, and the method returns.
              if (bIsSupported)
              {
                 Revision = Math.Max(Revision, RevNum2);
                 if (Revision == RevNum2)
                    AddSupport201();
                 return;
              }
           }
           else if (mSupValues202.Contains(sPropertyName))
           {
              if (bIsSupported)
              {
                 Revision = Math.Max(Revision, RevNum3);
                 if (Revision == RevNum3)
                    AddSupport202();
                 return;
              }
           }
           else if (mSupValues203.Contains(sPropertyName))
           {
              if (bIsSupported)
              {
                 Revision = Math.Max(Revision, RevNum4);
                 if (Revision == RevNum4)
                    AddSupport203();
                 return;
              }
           }
           else if (mSupValues204.Contains(sPropertyName))
           {
              if (bIsSupported)
              {
                 Revision = Math.Max(Revision, RevNum5);
                 if (Revision == RevNum5)
                    AddSupport204();
                 return;
              }
           }
           else if (mSupValues205.Contains(sPropertyName))
           {
              if (bIsSupported)
              {
                 Revision = Math.Max(Revision, RevNum6);
                 if (Revision == RevNum6)
                    AddSupport205();
                 return;
              }
           }
           else if (mSupValues206.Contains(sPropertyName))
           {
              if (bIsSupported)
              {
                 Revision = Math.Max(Revision, RevNum7);
                 if (Revision == RevNum7)
                    AddSupport206();
                 return;
              }
           }
           else if (mSupValues207.Contains(sPropertyName))
           {
               if (bIsSupported)
               {
                   Revision = Math.Max(Revision, RevNum8);
                   if (Revision == RevNum8)
                       AddSupport207();
                   return;
               }
           }

           // Disabling any name, and any name outside these lists, goes to the base class.
           base.SetIsSupported(sPropertyName, bIsSupported);
        }
    }
}
