/*
 * Reads and writes a binary block identified as "Jalvinor3", whose settings depend on the block's
 * Revision, from 200 up to 205. Values are kept in four typed lists (short, UInt16, int, string)
 * that SetupLists always fills to full size. mSupValues holds the names of the properties the
 * current revision exposes. Each property getter and setter finds its name through GetSupportStr
 * and asks IsSupported, and it reads or stores the value only when that answer is true. The
 * constructor sets Revision before SetupLists builds the lists. ParseRawData and RebuildRawData
 * then walk the same fixed field order, tier by tier.
 */
using System;
using System.Collections.Generic;

using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
    /// <summary>
    /// Fields are grouped into revision tiers, and every tier adds fields after those of the
    /// earlier tiers. A block at revision N carries its own tier and every tier below it, both in
    /// memory and in its binary layout.
    /// </summary>
    public class CJalvinor3Block : CBlock
    {
        /// <summary>
        /// The Revision setter writes this ID into BlockID. Its length is also counted in
        /// Rev200BlockSize, which is the base for every later block size.
        /// </summary>
        private static readonly string ThisBlockId = "Jalvinor3";

        // Revision constants
        private static readonly UInt16 InitialRevNum = 200;
        private static readonly UInt16 RevNum2 = 201; // Added TR* settings
        private static readonly UInt16 RevNum3 = 202; // Added UserSpecifiedOffset
        private static readonly UInt16 RevNum4 = 203; // Added Marginal settings
        private static readonly UInt16 RevNum5 = 204; // Added non-reflective settings
        private static readonly UInt16 RevNum6 = 205; // Added results direction, operator 2, and company name
        /// <summary>
        /// LatestRevision reports this value. The default constructor does not use it and starts at
        /// InitialRevNum instead.
        /// </summary>
        private static readonly UInt16 LatestRev = RevNum6;

        // Counter and Index Constants
        #region CountersAndIndices

        private static readonly int Short200Idx = 0;
        /// <summary>
        /// Each tier's value index starts after the entries of the same type in the earlier tiers.
        /// Short201Idx is therefore 0 + 9 = 9, so the two tier-201 shorts sit at 9 and 10 in
        /// mShortValues.
        /// </summary>
        private static readonly int Short200Cnt = 9;
        private static readonly int UShort200Idx = 0;
        private static readonly int UShort200Cnt = 4;
        private static readonly int Int200Idx = 0;
        private static readonly int Int200Cnt = 1;

        private static readonly int Short201Idx = Short200Idx + Short200Cnt;
        private static readonly int Short201Cnt = 2;
        /// <summary>
        /// Int201Idx comes to 0 + 1 = 1 and Int202Idx to 1 + 3 = 4. The int list therefore holds
        /// ReceiveCableLen at 0, the three TR ints at 1 to 3 and UserSpecifiedOffset at 4.
        /// </summary>
        private static readonly int Int201Idx = Int200Idx + Int200Cnt;
        private static readonly int Int201Cnt = 3;

        private static readonly int Int202Idx = Int201Idx + Int201Cnt;
        private static readonly int Int202Cnt = 1;

        /// <summary>
        /// The UInt16 tiers chain the same way: UShort203Idx is 4, UShort204Idx is 8 and
        /// UShort205Idx is 10, for 11 UInt16 slots in total.
        /// </summary>
        private static readonly int UShort203Idx = UShort200Idx + UShort200Cnt;
        private static readonly int UShort203Cnt = 4;

        private static readonly int UShort204Idx = UShort203Idx + UShort203Cnt;
        private static readonly int UShort204Cnt = 2;

        private static readonly int UShort205Idx = UShort204Idx + UShort204Cnt;
        private static readonly int UShort205Cnt = 1;
        /// <summary>
        /// Strings first appear in revision 205, so their list starts at 0.
        /// </summary>
        private static readonly int String205Idx = 0;
        private static readonly int String205Cnt = 2;

        /// <summary>
        /// These positions index the single flat name list mSupValues, ordered first by tier and
        /// then by type. The layout is shorts at 0 to 8, UInt16 at 9 to 12 and the int at 13, then
        /// 14 to 15, 16 to 18, 19, 20 to 23, 24 to 25, 26, and 27 to 28, with End205SupportIdx at
        /// 29. The order of the names added in SetupLists must match this layout.
        /// </summary>
        private static readonly int Short200SupportIdx = 0;
        private static readonly int UShort200SupportIdx = Short200SupportIdx + Short200Cnt;
        private static readonly int Int200SupportIdx = UShort200SupportIdx + UShort200Cnt;
        private static readonly int End200SupportIdx = Int200SupportIdx + Int200Cnt;
        private static readonly int Short201SupportIdx = End200SupportIdx;
        /// <summary>
        /// This works out to 14 + 2 = 16, which is where TRFiberInterval's name sits.
        /// </summary>
        private static readonly int Int201SuppportIdx = Short201SupportIdx + Short201Cnt;
        private static readonly int End201SupportIdx = Int201SuppportIdx + Int201Cnt;
        private static readonly int Int202SupportIdx = End201SupportIdx;
        private static readonly int End202SupportIdx = Int202SupportIdx + Int202Cnt;
        private static readonly int UShort203SupportIdx = End202SupportIdx;
        private static readonly int End203SupportIdx = UShort203SupportIdx + UShort203Cnt;
        private static readonly int UShort204SupportIdx = End203SupportIdx;
        private static readonly int End204SupportIdx = UShort204SupportIdx + UShort204Cnt;
        private static readonly int UShort205SupportIdx = End204SupportIdx;
        private static readonly int String205SupportIdx = UShort205SupportIdx + UShort205Cnt;
        private static readonly int End205SupportIdx = String205SupportIdx + String205Cnt;

        #endregion

        // Revision 200 Indices
        #region Rev200Indices

        private static readonly int FilenameConstructIdx = Short200Idx + 0;
        private static readonly int TestModeIdx = Short200Idx + 1;
        private static readonly int FPGroupIdx = Short200Idx + 2;
        private static readonly int ETGroupIdx = Short200Idx + 3;
        private static readonly int LCTypeIdx = Short200Idx + 4;
        private static readonly int RCTypeIdx = Short200Idx + 5;
        private static readonly int HZoomFactorIdx = Short200Idx + 6;
        private static readonly int VZoomFactorIdx = Short200Idx + 7;
        private static readonly int PassFilterIdx = Short200Idx + 8;

        /// <summary>
        /// A tier-200 UInt16 at index idx finds its support name at 9 + idx; for example,
        /// PassLinkIdx 2 maps to position 11, "PassLink".
        /// </summary>
        private static readonly int PassLossIdx = UShort200Idx + 0;
        private static readonly int PassReflIdx = UShort200Idx + 1;
        private static readonly int PassLinkIdx = UShort200Idx + 2;
        private static readonly int PassLinkOrlIdx = UShort200Idx + 3;

        /// <summary>
        /// The support name for this int sits at 13 + 0 = 13.
        /// </summary>
        private static readonly int ReceiveCableLenIdx = Int200Idx + 0;

        #endregion

        // Revision 201 Indices
        #region Rev201Indices

        private static readonly int TRFiberCntIdx = Short201Idx + 0;
        private static readonly int TRTypeSettingIdx = Short201Idx + 1;

        /// <summary>
        /// These resolve to 1, 2 and 3 in mIntValues, and their support names sit at 16, 17 and 18.
        /// </summary>
        private static readonly int TRFiberIntervalIdx = Int201Idx + 0;
        private static readonly int TRFirstFiberLenIdx = Int201Idx + 1;
        private static readonly int TRLeadInLenIdx = Int201Idx + 2;

        #endregion

        // Revision 202 Indices
        #region Rev202Indices

        private static readonly int UserSpecifiedOffsetIdx = Int202Idx + 0;

        #endregion

        // Revision 203 Indices
        #region Rev203Indices

        private static readonly int MarginalLossIdx = UShort203Idx + 0;
        private static readonly int MarginalReflIdx = UShort203Idx + 1;
        private static readonly int MarginalLinkIdx = UShort203Idx + 2;
        private static readonly int MarginalLinkOrlIdx = UShort203Idx + 3;

        #endregion

        // Revision 204 Indices
        #region Rev204Indices

        private static readonly int PassLossNonReflIdx = UShort204Idx + 0;
        private static readonly int MarginalLossNonReflIdx = UShort204Idx + 1;

        #endregion

        // Revision 205 Indices
        #region Rev205Indices

        private static readonly int ResDirectionIdx = UShort205Idx + 0;
        private static readonly int Operator2Idx = String205Idx + 0;
        private static readonly int CompanyNameIdx = String205Idx + 1;

        #endregion

        // Total Data Counts
        #region TotalDataCounts

        private static readonly int TotalShortCnt = Short200Cnt + Short201Cnt;
        private static readonly int TotalUShortCnt = UShort200Cnt + UShort203Cnt + UShort204Cnt + UShort205Cnt;
        private static readonly int TotalIntCnt = Int200Cnt + Int201Cnt + Int202Cnt;
        private static readonly int TotalStringCnt = String205Cnt;

        #endregion

        // Block Sizes
        #region BlockSizes

        private static readonly int Rev200BlockSize = ThisBlockId.Length + 1 +
                    2 * Short200Cnt + 2 * UShort200Cnt + 4 * Int200Cnt;

        /// <summary>
        /// Each later tier adds its fixed-width fields: 201 gives 40 + 4 + 12 = 56, 202 gives 60,
        /// 203 gives 68 and 204 gives 72.
        /// </summary>
        private static readonly int Rev201BlockSize = Rev200BlockSize + 2 * Short201Cnt + 4 * Int201Cnt;

        private static readonly int Rev202BlockSize = Rev201BlockSize + 4 * Int202Cnt;

        private static readonly int Rev203BlockSize = Rev202BlockSize + 2 * UShort203Cnt;

        private static readonly int Rev204BlockSize = Rev203BlockSize + 2 * UShort204Cnt;

        /// <summary>
        /// This comes to 72 + 2 + 2 = 76. It counts one byte for each string, and RebuildRawData
        /// then adds each string's measured length minus one on top.
        /// </summary>
        private static readonly int Rev205BlockSize = Rev204BlockSize
                                                + (2 * UShort205Cnt + String205Cnt);

        #endregion


        private int mStringCnt = 0;

        /// <summary>
        /// Creates a revision-200 block with no raw data.
        /// </summary>
        public CJalvinor3Block() : this(InitialRevNum) { }

        public CJalvinor3Block(UInt16 rev) : this(rev, null) { }

        /// <summary>
        /// Holds the names of properties enabled at the current revision. SetupLists and the
        /// AddSupport methods grow it tier by tier, and both GetSupportStr and IsSupported index or
        /// search it.
        /// </summary>
        private List<string> mSupValues = new List<string>(TotalShortCnt +
                                                    TotalUShortCnt + TotalIntCnt + TotalStringCnt);
        /// <summary>
        /// These tier lists are filled once in SetupLists and hold each tier's names even while the
        /// tier is not enabled. IsSupported and SetIsSupported search them for names that are not
        /// yet in mSupValues.
        /// </summary>
        private List<string> mSupValues201 = new List<string>(Short201Cnt + Int201Cnt);
        private List<string> mSupValues202 = new List<string>(Int202Cnt);
        private List<string> mSupValues203 = new List<string>(UShort203Cnt);
        private List<string> mSupValues204 = new List<string>(UShort204Cnt);
        private List<string> mSupValues205 = new List<string>(UShort205Cnt +
                                                                String205Cnt);

        /// <summary>
        /// These typed lists store the field values by their value index. Unsupported slots stay in
        /// place and are simply not reported or changed.
        /// </summary>
        private List<short> mShortValues = new List<short>(TotalShortCnt);
        private List<UInt16> mUShortValues = new List<UInt16>(TotalUShortCnt);
        private List<int> mIntValues = new List<int>(TotalIntCnt);
        private List<string> mStringValues = new List<string>(TotalStringCnt);

        private int mShortCnt = Short200Cnt;
        private int mUShortCnt = UShort200Cnt;
        private int mIntCnt = Int200Cnt;


        /// <summary>
        /// Revision is set first because SetupLists reads it to decide how many tiers to enable.
        /// The raw data is assigned only after the value lists exist at full size. IsDirty is
        /// cleared last, so a freshly built block starts unmodified.
        /// </summary>
        public CJalvinor3Block(UInt16 rev, byte[] rawData)
        {
            this.Revision = rev;
            SetupLists();

            if (rawData != null)
                this.RawData = rawData;

            this.IsDirty = false;
        }


        #region Properties

        public ushort LatestRevision { get { return LatestRev; } }

        /// <summary>
        /// Setting the revision does not by itself add or remove names in mSupValues. That happens
        /// only in SetupLists and, through SetIsSupported, in the AddSupport methods.
        /// </summary>
        public override UInt16 Revision
        {
            get
            {
                return base.Revision;
            }
            set
            {
                // The BlockID check runs after the base revision changes, because IsSupported has
                // no "BlockID" entry of its own and passes that name on to the base class.
                base.Revision = value;
                if (this.IsSupported("BlockID"))
                    BlockID = ThisBlockId;
            }
        }

        #region Revision200

        /// <summary>
        /// Every tier-200 short property follows this pattern. The getter returns the stored value
        /// only when the name at position idx of mSupValues is supported, and otherwise returns 0.
        /// The setter stores the new value through Assign200 only when that name is supported, and
        /// otherwise drops it silently.
        /// </summary>
        public short FilenameConstructIndex
        {
            get
            {
                return Check200<short>(
                    FilenameConstructIdx, mShortValues[FilenameConstructIdx]);
            }
            set
            {
                Assign200<short>(FilenameConstructIdx, value);
            }
        }

        public short TestModeIndex
        {
            get
            {
                return Check200<short>(
                    TestModeIdx, mShortValues[TestModeIdx]);
            }
            set
            {
                Assign200<short>(TestModeIdx, value);
            }
        }

        public short FPGGroupIndex
        {
            get
            {
                return Check200<short>(
                    FPGroupIdx, mShortValues[FPGroupIdx]);
            }
            set
            {
                Assign200<short>(FPGroupIdx, value);
            }
        }

        public short ETGroupIndex
        {
            get
            {
                return Check200<short>(
                    ETGroupIdx, mShortValues[ETGroupIdx]);
            }
            set
            {
                Assign200<short>(ETGroupIdx, value);
            }
        }

        public short LCTypeIndex
        {
            get
            {
                return Check200<short>(
                    LCTypeIdx, mShortValues[LCTypeIdx]);
            }
            set
            {
                Assign200<short>(LCTypeIdx, value);
            }
        }

        public short RCTypeIndex
        {
            get
            {
                return Check200<short>(
                    RCTypeIdx, mShortValues[RCTypeIdx]);
            }
            set
            {
                Assign200<short>(RCTypeIdx, value);
            }
        }

        public short VZoomFactor
        {
            get
            {
                return Check200<short>(
                    VZoomFactorIdx, mShortValues[VZoomFactorIdx]);
            }
            set
            {
                Assign200<short>(VZoomFactorIdx, value);
            }
        }

        public short HZoomFactor
        {
            get
            {
                return Check200<short>(
                    HZoomFactorIdx, mShortValues[HZoomFactorIdx]);
            }
            set
            {
                Assign200<short>(HZoomFactorIdx, value);
            }
        }

        public short PassFilterIndex
        {
            get
            {
                return Check200<short>(
                    PassFilterIdx, mShortValues[PassFilterIdx]);
            }
            set
            {
                Assign200<short>(PassFilterIdx, value);
            }
        }

        /// <summary>
        /// The tier-200 UInt16 properties look up their support name at 9 + idx but otherwise
        /// behave like the short ones.
        /// </summary>
        public UInt16 PassLoss
        {
            get
            {
                return Check200<UInt16>(
                    PassLossIdx, mUShortValues[PassLossIdx]);
            }
            set
            {
                Assign200<UInt16>(PassLossIdx, value);
            }
        }

        public UInt16 PassRefl
        {
            get
            {
                return Check200<UInt16>(
                    PassReflIdx, mUShortValues[PassReflIdx]);
            }
            set
            {
                Assign200<UInt16>(PassReflIdx, value);
            }
        }

        public UInt16 PassLink
        {
            get
            {
                return Check200<UInt16>(
                    PassLinkIdx, mUShortValues[PassLinkIdx]);
            }
            set
            {
                Assign200<UInt16>(PassLinkIdx, value);
            }
        }

        public UInt16 PassLinkORL
        {
            get
            {
                return Check200<UInt16>(
                    PassLinkOrlIdx, mUShortValues[PassLinkOrlIdx]);
            }
            set
            {
                Assign200<UInt16>(PassLinkOrlIdx, value);
            }
        }

        /// <summary>
        /// This int property looks up its support name at 13 + 0. While it is unsupported, it reads
        /// as 0.
        /// </summary>
        public int ReceiveCableLen
        {
            get
            {
                return Check200<int>(
                    ReceiveCableLenIdx, mIntValues[ReceiveCableLenIdx]);
            }
            set
            {
                Assign200<int>(ReceiveCableLenIdx, value);
            }
        }

        #endregion

        #region Revision201

        /// <summary>
        /// Later-tier properties pass their revision number so that GetSupportStr can move the
        /// value index into that tier's name range. Here the value index 9 maps to 14 + (9 - 9) =
        /// 14, "TRFiberCount". The setter writes back whatever Assign returns, which is the old
        /// value when the name is unsupported.
        /// </summary>
        public short TRFiberCount
        {
            get
            {
                return Check<short>(
                    RevNum2, TRFiberCntIdx, mShortValues[TRFiberCntIdx]);
            }
            set
            {
                mShortValues[TRFiberCntIdx] = Assign<short>(
                    RevNum2, TRFiberCntIdx, mShortValues[TRFiberCntIdx], value);
            }
        }

        /// <summary>
        /// The value index 10 maps to 14 + (10 - 9) = 15, where the name is "TRTypeIdx".
        /// </summary>
        public short TRTypeIndex
        {
            get
            {
                return Check<short>(
                    RevNum2, TRTypeSettingIdx, mShortValues[TRTypeSettingIdx]);
            }
            set
            {
                mShortValues[TRTypeSettingIdx] = Assign<short>(
                    RevNum2, TRTypeSettingIdx, mShortValues[TRTypeSettingIdx], value);
            }
        }

        /// <summary>
        /// The int value index 1 maps to 16 + (1 - 1) = 16, "TRFiberInterval". TRFirstFiberLen and
        /// TRLeadInLen follow at 17 and 18.
        /// </summary>
        public int TRFiberInterval
        {
            get
            {
                return Check<int>(
                    RevNum2, TRFiberIntervalIdx, mIntValues[TRFiberIntervalIdx]);
            }
            set
            {
                mIntValues[TRFiberIntervalIdx] = Assign<int>(
                    RevNum2, TRFiberIntervalIdx, mIntValues[TRFiberIntervalIdx], value);
            }
        }

        public int TRFirstFiberLen
        {
            get
            {
                return Check<int>(
                    RevNum2, TRFirstFiberLenIdx, mIntValues[TRFirstFiberLenIdx]);
            }
            set
            {
                mIntValues[TRFirstFiberLenIdx] = Assign<int>(
                    RevNum2, TRFirstFiberLenIdx, mIntValues[TRFirstFiberLenIdx], value);
            }
        }

        public int TRLeadInLen
        {
            get
            {
                return Check<int>(
                    RevNum2, TRLeadInLenIdx, mIntValues[TRLeadInLenIdx]);
            }
            set
            {
                mIntValues[TRLeadInLenIdx] = Assign<int>(
                    RevNum2, TRLeadInLenIdx, mIntValues[TRLeadInLenIdx], value);
            }
        }

        #endregion

        #region Revision202

        /// <summary>
        /// The int index 4 with RevNum3 maps to 19 + (4 - 4) = 19, "UserSpecifiedOffset".
        /// </summary>
        public int UserSpecifiedOffset
        {
            get
            {
                return Check<int>(
                    RevNum3, UserSpecifiedOffsetIdx, mIntValues[UserSpecifiedOffsetIdx]);
            }
            set
            {
                mIntValues[UserSpecifiedOffsetIdx] = Assign<int>(
                    RevNum3, UserSpecifiedOffsetIdx, mIntValues[UserSpecifiedOffsetIdx], value);
            }
        }

        #endregion

        #region Revision203

        /// <summary>
        /// The UInt16 index 4 with RevNum4 maps to 20 + (4 - 4) = 20. The other marginal values
        /// follow at 21 to 23.
        /// </summary>
        public UInt16 MarginalLoss
        {
            get
            {
                return Check<UInt16>(
                    RevNum4, MarginalLossIdx, mUShortValues[MarginalLossIdx]);
            }
            set
            {
                mUShortValues[MarginalLossIdx] = Assign<UInt16>(
                    RevNum4, MarginalLossIdx, mUShortValues[MarginalLossIdx], value);
            }
        }

        public UInt16 MarginalRefl
        {
            get
            {
                return Check<UInt16>(
                    RevNum4, MarginalReflIdx, mUShortValues[MarginalReflIdx]);
            }
            set
            {
                mUShortValues[MarginalReflIdx] = Assign<UInt16>(
                    RevNum4, MarginalReflIdx, mUShortValues[MarginalReflIdx], value);
            }
        }

        public UInt16 MarginalLink
        {
            get
            {
                return Check<UInt16>(
                    RevNum4, MarginalLinkIdx, mUShortValues[MarginalLinkIdx]);
            }
            set
            {
                mUShortValues[MarginalLinkIdx] = Assign<UInt16>(
                    RevNum4, MarginalLinkIdx, mUShortValues[MarginalLinkIdx], value);
            }
        }

        public UInt16 MarginalLinkORL
        {
            get
            {
                return Check<UInt16>(
                    RevNum4, MarginalLinkOrlIdx, mUShortValues[MarginalLinkOrlIdx]);
            }
            set
            {
                mUShortValues[MarginalLinkOrlIdx] = Assign<UInt16>(
                    RevNum4, MarginalLinkOrlIdx, mUShortValues[MarginalLinkOrlIdx], value);
            }
        }

        #endregion

        #region Revision204

        /// <summary>
        /// The UInt16 index 8 with RevNum5 maps to 24. MarginalLossNonRefl, at index 9, maps to 25.
        /// </summary>
        public UInt16 PassLossNonRefl
        {
            get
            {
                return Check<UInt16>(
                    RevNum5, PassLossNonReflIdx, mUShortValues[PassLossNonReflIdx]);
            }
            set
            {
                mUShortValues[PassLossNonReflIdx] = Assign<UInt16>(
                    RevNum5, PassLossNonReflIdx, mUShortValues[PassLossNonReflIdx], value);
            }
        }

        public UInt16 MarginalLossNonRefl
        {
            get
            {
                return Check<UInt16>(
                    RevNum5, MarginalLossNonReflIdx, mUShortValues[MarginalLossNonReflIdx]);
            }
            set
            {
                mUShortValues[MarginalLossNonReflIdx] = Assign<UInt16>(
                    RevNum5, MarginalLossNonReflIdx, mUShortValues[MarginalLossNonReflIdx], value);
            }
        }

        #endregion

        #region Revision205

        /// <summary>
        /// The UInt16 index 10 with RevNum6 maps to 26 + 0 = 26, whose name is
        /// "ResultsDirectionIdx".
        /// </summary>
        public UInt16 ResultsDirectionIdx
        {
            get
            {
                return Check<UInt16>(
                    RevNum6, ResDirectionIdx, mUShortValues[ResDirectionIdx]);
            }
            set
            {
                mUShortValues[ResDirectionIdx] = Assign<UInt16>(
                    RevNum6, ResDirectionIdx, mUShortValues[ResDirectionIdx], value);
            }
        }

        /// <summary>
        /// The string index 0 maps to 27 + 0 = 27. While the property is unsupported, the getter
        /// returns default(string), which is null rather than the empty string the list was filled
        /// with.
        /// </summary>
        public string Operator2
        {
            get
            {
                return Check<string>(
                    RevNum6, Operator2Idx, mStringValues[Operator2Idx]);
            }
            set
            {
                mStringValues[Operator2Idx] = Assign<string>(
                    RevNum6, Operator2Idx, mStringValues[Operator2Idx], value);
            }
        }

        /// <summary>
        /// The string index 1 maps to 27 + 1 = 28, "CompanyName".
        /// </summary>
        public string CompanyName
        {
            get
            {
                return Check<string>(
                    RevNum6, CompanyNameIdx, mStringValues[CompanyNameIdx]);
            }
            set
            {
                mStringValues[CompanyNameIdx] = Assign<string>(
                    RevNum6, CompanyNameIdx, mStringValues[CompanyNameIdx], value);
            }
        }

        #endregion

        #endregion


        #region AddSupport

        /// <summary>
        /// This assumes the 14 tier-200 names are already present, so that the 5 appended names
        /// land at positions 14 to 18. The count guard makes repeated calls do nothing.
        /// </summary>
        private void AddSupport201()
        {
            if (mSupValues.Count >= End201SupportIdx)
                return;

            for (int i = 0, cnt = End201SupportIdx - End200SupportIdx;
                    i < cnt; i++)
                mSupValues.Add(mSupValues201[i]);

            mShortCnt += Short201Cnt;
            mIntCnt += Int201Cnt;
        }

        /// <summary>
        /// The guard returns once position 19 already exists, so a block already at this tier is
        /// never extended twice.
        /// </summary>
        private void AddSupport202()
        {
            if (mSupValues.Count >= End202SupportIdx)
                return;

            // Earlier tiers go first, so the names land at their support positions.
            AddSupport201();
            for (int i = 0, cnt = End202SupportIdx - End201SupportIdx;
                    i < cnt; i++)
                mSupValues.Add(mSupValues202[i]);

            mIntCnt += Int202Cnt;
        }

        /// <summary>
        /// This cascades downward. A block holding 14 names grows to 19, then 20, then 24, and each
        /// lower tier runs once, before this one.
        /// </summary>
        private void AddSupport203()
        {
            if (mSupValues.Count >= End203SupportIdx)
                return;

            AddSupport202();
            for (int i = 0, cnt = End203SupportIdx - End202SupportIdx;
                    i < cnt; i++)
                mSupValues.Add(mSupValues203[i]);

            mUShortCnt += UShort203Cnt;
        }

        private void AddSupport204()
        {
            if (mSupValues.Count >= End204SupportIdx)
                return;

            AddSupport203();
            for (int i = 0, cnt = End204SupportIdx - End203SupportIdx;
                    i < cnt; i++)
                mSupValues.Add(mSupValues204[i]);

            mUShortCnt += UShort204Cnt;
        }

        /// <summary>
        /// Once this has run, mSupValues holds all 29 names, from 0 to End205SupportIdx - 1.
        /// </summary>
        private void AddSupport205()
        {
            if (mSupValues.Count >= End205SupportIdx)
                return;

            AddSupport204();
            for (int i = 0, cnt = End205SupportIdx - End204SupportIdx;
                    i < cnt; i++)
                mSupValues.Add(mSupValues205[i]);

            mUShortCnt += UShort205Cnt;
            mStringCnt += String205Cnt;
        }

        /// <summary>
        /// The constructor calls this once, after Revision is set. The tier lists are always
        /// filled, but mSupValues gets names only for the tiers the revision reaches.
        /// </summary>
        private void SetupLists()
        {
            // Below revision 200, mSupValues stays empty, so every property reads as unsupported.
            if (Revision >= InitialRevNum)
            {
                mSupValues.Clear();
                // Setup Revision 200 Properties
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

            // Setup Revision 201 portion of mSupValues
            mSupValues201.Add("TRFiberCount");
            mSupValues201.Add("TRTypeIdx");
            mSupValues201.Add("TRFiberInterval");
            mSupValues201.Add("TRFirstFiberLen");
            mSupValues201.Add("TRLeadInLen");

            // Setup Revision 202 portion of mSupValues
            mSupValues202.Add("UserSpecifiedOffset");

            // Setup Revision 203 portion of mSupValues
            mSupValues203.Add("MarginalLoss");
            mSupValues203.Add("MarginalRefl");
            mSupValues203.Add("MarginalLink");
            mSupValues203.Add("MarginalLinkORL");

            // Setup Revision 204 portion of mSupValues
            mSupValues204.Add("PassLossNonRefl");
            mSupValues204.Add("MarginalLossNonRefl");

            // Setup Revision 205 portion of mSupValues
            mSupValues205.Add("ResultsDirectionIdx");
            mSupValues205.Add("Operator2");
            mSupValues205.Add("CompanyName");

            // Now determine how big to make the mSuppValues
            if (Revision >= RevNum2)
                AddSupport201();
            if (Revision >= RevNum3)
                AddSupport202();
            if (Revision >= RevNum4)
                AddSupport203();
            if (Revision >= RevNum5)
                AddSupport204();
            if (Revision >= RevNum6)
                AddSupport205();

            // Setup the value arrays
            mShortValues.Clear();
            for (int i = 0; i < TotalShortCnt; i++)     // Rev 200 and Rev 201
                mShortValues.Add(0);

            mUShortValues.Clear();
            for (int i = 0; i < TotalUShortCnt; i++)     // Rev 200, etc.
                mUShortValues.Add(0);

            mIntValues.Clear();
            for (int i = 0; i < TotalIntCnt; i++)     // Rev 200, Rev 201, 202
                mIntValues.Add(0);

            mStringValues.Clear();
            for (int i = 0; i < TotalStringCnt; i++)     // Rev 205 only
                mStringValues.Add(string.Empty);
        }

        #endregion


        #region CheckAssign

        /// <summary>
        /// Returns val when supName is supported and default(T) otherwise. A null name counts as
        /// unsupported, because IsSupported returns false for null.
        /// </summary>
        private T CheckSupport<T>(string supName, T val)
        {
            if (IsSupported(supName))
                return val;

            return default(T);
        }

        private T Assign<T>(int rev, int idx, T val, T newVal)
        {
            return Assign<T>(GetSupportStr<T>(rev, idx, val), val, newVal);
        }

        /// <summary>
        /// Returns newVal when the name is supported. Otherwise it returns the current value, so
        /// callers that write the result back leave the field unchanged.
        /// </summary>
        private T Assign<T>(string supName, T val, T newVal)
        {
            if (!IsSupported(supName))
                return val;

            return newVal;
        }


        /// <summary>
        /// Turns a value index into the matching position in mSupValues. It goes by the runtime
        /// type of val and the tier passed in as rev, subtracting the tier's start in the value
        /// list and adding the tier's start in the name list. For example, a short at index 10 with
        /// RevNum2 gives 14 + (10 - 9) = 15.
        /// </summary>
        private string GetSupportStr<T>(int rev, int vIdx, T val)
        {
            // all UShorts are in Rev200 until subsequent revisions
            int ndx = UShort200SupportIdx + vIdx;

            if (val is short)
            {
                ndx = Short200SupportIdx + vIdx;

                if (rev == RevNum2)
                    ndx = Short201SupportIdx + (vIdx - Short201Idx);
            }
            else if (val is UInt16)
            {
                if (rev == RevNum4)
                    ndx = UShort203SupportIdx + (vIdx - UShort203Idx);
                else if (rev == RevNum5)
                    ndx = UShort204SupportIdx + (vIdx - UShort204Idx);
                else if (rev == RevNum6)
                    ndx = UShort205SupportIdx + (vIdx - UShort205Idx);
            }
            else if (val is int)
            {
                ndx = Int200SupportIdx + vIdx;

                if (rev == RevNum2)
                    ndx = Int201SuppportIdx + (vIdx - Int201Idx);
                else if (rev == RevNum3)
                    ndx = Int202SupportIdx + (vIdx - Int202Idx);
            }
            else if (val is string)
            {
                if (rev == RevNum6)
                    ndx = String205SupportIdx + (vIdx - String205Idx);
            }

            // A name position that the current revision has not appended yields null, which makes
            // the property read as default and ignore writes. For example, a revision-200 block
            // has 14 names, so TRFiberCount's position 14 gives null.
            if (ndx >= mSupValues.Count)
                return null;

            return mSupValues[ndx];
        }


        private T Check<T>(int rev, int idx, T val)
        {
            return CheckSupport<T>(GetSupportStr<T>(rev, idx, val), val);
        }

        /// <summary>
        /// Runs the general check with tier 200, so each type's index maps straight to its tier-200
        /// name range.
        /// </summary>
        private T Check200<T>(int idx, T val)
        {
            return Check<T>(200, idx, val);
        }

        /// <summary>
        /// Dispatches on the runtime type of newVal and writes straight into the matching list. It
        /// indexes mSupValues directly, so the tier-200 names must already be present, as
        /// SetupLists ensures when Revision is at least 200.
        /// </summary>
        private void Assign200<T>(int idx, T newVal)
        {
            // See if the type is Short
            if (newVal is short)
            {
                mShortValues[idx] = Assign<short>(
                    mSupValues[Short200SupportIdx + idx],
                    mShortValues[idx], Convert.ToInt16(newVal));
            }
            else if (newVal is UInt16)
            {
                mUShortValues[idx] = Assign<UInt16>(
                    mSupValues[UShort200SupportIdx + idx],
                    mUShortValues[idx], Convert.ToUInt16(newVal));
            }
            else if (newVal is int)
            {
                mIntValues[idx] = Assign<int>(
                    mSupValues[Int200SupportIdx + idx],
                    mIntValues[idx], Convert.ToInt32(newVal));
            }
        }

        #endregion


        /// <summary>
        /// Fills the value lists from the bytes in a fixed order. The block ID comes first, then
        /// the tier-200 shorts, UInt16 values and int, and then each later tier up to Revision. The
        /// running offset advances by each field's width, and the string readers advance it
        /// themselves.
        /// </summary>
        protected override void ParseRawData(byte[] RawData)
        {
            int offset = 0;

            try
            {
                // This throws inside the try, so like every other failure here it reaches the
                // catch and is rethrown only when ThrowParseError is set.
                if (Revision < InitialRevNum)
                    throw new NotSupportedException("Can't parse " + ThisBlockId +
                        " block with Revision = " + Revision + ".");

                this.BlockID = SORUtil.ParseSORString(RawData, ref offset);

                //
                // Now parse the fields in the style of CF.DeviceComms.SORData
                //
                int i, cnt, SORFieldLen = 0;

                // Parse the shorts first
                SORFieldLen = 2;
                // The final argument is true only for the short fields, which are stored as signed
                // values. All the other numeric fields pass false.
                for (i = 0; i < Short200Cnt; i++, offset += SORFieldLen)
                    mShortValues[i] = (short)ByteArrayUtil.ByteArrayToNumLSB(
                        RawData, offset, SORFieldLen, true);

                // Start Parsing UShort in Revision 200
                SORFieldLen = 2;
                for (i = 0; i < UShort200Cnt; i++, offset += SORFieldLen)
                    mUShortValues[i] = (ushort)ByteArrayUtil.ByteArrayToNumLSB(
                        RawData, offset, SORFieldLen, false);

                // Start Parsing int in Revision 200
                SORFieldLen = 4;
                for (i = 0; i < Int200Cnt; i++, offset += SORFieldLen)
                    mIntValues[i] = (int)ByteArrayUtil.ByteArrayToNumLSB(
                        RawData, offset, SORFieldLen, false);

                // The tier order here must stay identical to RebuildRawData, or a written block
                // would read back into the wrong fields.
                if (Revision >= RevNum2)
                {
                    // Start Parsing Shorts in Revision 201
                    SORFieldLen = 2;
                    cnt = Short201Idx + Short201Cnt;
                    for (i = Short201Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        mShortValues[i] = (short)ByteArrayUtil.ByteArrayToNumLSB(
                            RawData, offset, SORFieldLen, true);
                    }

                    // Start Parsing Ints in Revision 201
                    SORFieldLen = 4;
                    cnt = Int201Idx + Int201Cnt;
                    for (i = Int201Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        mIntValues[i] = (int)ByteArrayUtil.ByteArrayToNumLSB(
                            RawData, offset, SORFieldLen, false);
                    }
                }

                // Start Parsing Ints in Revision 202
                if (Revision >= RevNum3)
                {
                    SORFieldLen = 4;
                    cnt = Int202Idx + Int202Cnt;
                    for (i = Int202Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        mIntValues[i] = (int)ByteArrayUtil.ByteArrayToNumLSB(
                            RawData, offset, SORFieldLen, false);
                    }
                }

                // Start Parsing UShorts in Revision 203
                if (Revision >= RevNum4)
                {
                    SORFieldLen = 2;
                    cnt = UShort203Idx + UShort203Cnt;
                    for (i = UShort203Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        mUShortValues[i] = (UInt16)ByteArrayUtil.ByteArrayToNumLSB(
                            RawData, offset, SORFieldLen, false);
                    }
                }

                // Start Parsing UShorts in Revision 204
                if (Revision >= RevNum5)
                {
                    SORFieldLen = 2;
                    cnt = UShort204Idx + UShort204Cnt;
                    for (i = UShort204Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        mUShortValues[i] = (UInt16)ByteArrayUtil.ByteArrayToNumLSB(
                            RawData, offset, SORFieldLen, false);
                    }
                }

                // Start Parsing UShorts and Strings in Revision 205
                if (Revision >= RevNum6)
                {
                    SORFieldLen = 2;
                    cnt = UShort205Idx + UShort205Cnt;
                    for (i = UShort205Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        mUShortValues[i] = (UInt16)ByteArrayUtil.ByteArrayToNumLSB(
                            RawData, offset, SORFieldLen, false);
                    }

                    // The strings are variable length, so ParseSORString moves offset past each
                    // one and the loop does not add a width of its own.
                    cnt = String205Idx + String205Cnt;
                    for (i = String205Idx; i < cnt; i++)
                    {
                        mStringValues[i] = SORUtil.ParseSORString(RawData, ref offset);
                    }
                }

                // Bytes left after the last field count as a parse error, the same as running
                // short.
                if (offset != RawData.Length)
                    throw new ApplicationException("Not all data was read in " +
                        this.GetType() + ".ParseRawData().");
            }
            catch (Exception e)
            {
                // When ThrowParseError is false the error is swallowed. Fields read before the
                // failure keep their new values, and the rest keep their previous ones.
                if (ThrowParseError)
                    throw e;
            }
        }

        /// <summary>
        /// Sizes a new buffer for the current revision, then writes the block ID and every
        /// supported tier in the same order that ParseRawData reads them.
        /// </summary>
        protected override void RebuildRawData()
        {
            // Below revision 200 nothing is written, and the existing raw data is left as it is.
            if (Revision < InitialRevNum)
                return;

            // This picks the base size. Revision 201 falls through the later branches and keeps 56
            // bytes, and 202 keeps 60. The branches below replace the value for 200, 203, 204 and
            // 205 or higher.
            int i = 0, cnt = (Revision >= RevNum3) ? Rev202BlockSize : Rev201BlockSize;

            // Calculate the size a different way if Rev205 or later
            if (Revision >= RevNum6)
            {
                cnt = Rev205BlockSize;
                i = String205Idx + String205Cnt;
                // Each string's measured length is added less one, because Rev205BlockSize already
                // counted one byte for each string. For example, a string measured at 4 bytes adds
                // 3 to the 76.
                for (int j = 0; j < i; j++) // Adjust for variable length strings
                {
                    cnt += SORUtil.SORStringLength(mStringValues[j]);
                    cnt--;
                }
            }
            else if (Revision >= RevNum5)
                cnt = Rev204BlockSize;
            else if (Revision >= RevNum4)
                cnt = Rev203BlockSize;
            else if (Revision == InitialRevNum)
                cnt = Rev200BlockSize;

            // The buffer comes from SetRawDataNoParse, so building it does not trigger a parse of
            // itself. Its length is what the closing offset check compares against.
            byte[] RawData = this.SetRawDataNoParse(cnt);

            int offset = 0;

            try
            {
                SORUtil.BuildSORString(BlockID, RawData, ref offset);

                //
                // Now rebuild the fields in the style of CF.DeviceComms.SORData
                //
                int SORFieldLen = 2;
                // The caller advances offset by SORFieldLen, so the NumToByteArrayLSB overload
                // chosen for each list's type must write exactly that many bytes.
                for (i = 0; i < Short200Cnt; i++, offset += SORFieldLen)
                    ByteArrayUtil.NumToByteArrayLSB(mShortValues[i], RawData, offset);

                SORFieldLen = 2;
                for (i = 0; i < UShort200Cnt; i++, offset += SORFieldLen)
                    ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i],
                        RawData, offset);

                SORFieldLen = 4;
                for (i = 0; i < Int200Cnt; i++, offset += SORFieldLen)
                    ByteArrayUtil.NumToByteArrayLSB(mIntValues[i],
                        RawData, offset);

                // The tiers are written in the same order and under the same Revision conditions
                // as in ParseRawData, so a rebuilt block parses back into the same slots.
                if (Revision >= RevNum2)
                {
                    // Start Writing Shorts in Revision 201
                    SORFieldLen = 2;
                    cnt = Short201Idx + Short201Cnt;
                    for (i = Short201Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        ByteArrayUtil.NumToByteArrayLSB(mShortValues[i], RawData, offset);
                    }

                    // Start Writing Ints in Revision 201
                    SORFieldLen = 4;
                    cnt = Int201Idx + Int201Cnt;
                    for (i = Int201Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        ByteArrayUtil.NumToByteArrayLSB(mIntValues[i], RawData, offset);
                    }
                }

                // Start Writing Ints in Revision 202
                if (Revision >= RevNum3)
                {
                    SORFieldLen = 4;
                    cnt = Int202Idx + Int202Cnt;
                    for (i = Int202Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        ByteArrayUtil.NumToByteArrayLSB(mIntValues[i], RawData, offset);
                    }
                }

                // Start Writing UShorts in Revision 203
                if (Revision >= RevNum4)
                {
                    SORFieldLen = 2;
                    cnt = UShort203Idx + UShort203Cnt;
                    for (i = UShort203Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], RawData, offset);
                    }
                }

                // Start Writing UShorts in Revision 204
                if (Revision >= RevNum5)
                {
                    SORFieldLen = 2;
                    cnt = UShort204Idx + UShort204Cnt;
                    for (i = UShort204Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], RawData, offset);
                    }
                }

                // Start Writing UShorts and Strings in Revision 205
                if (Revision >= RevNum6)
                {
                    SORFieldLen = 2;
                    cnt = UShort205Idx + UShort205Cnt;
                    for (i = UShort205Idx; i < cnt; i++, offset += SORFieldLen)
                    {
                        ByteArrayUtil.NumToByteArrayLSB(mUShortValues[i], RawData, offset);
                    }

                    cnt = String205Idx + String205Cnt;
                    for (i = String205Idx; i < cnt; i++)
                    {
                        SORUtil.BuildSORString(mStringValues[i], RawData, ref offset);
                    }
                }
            }
            catch (IndexOutOfRangeException e)
            {
                // Running past the buffer means the computed size was smaller than the data. The
                // message names the concrete type and keeps the original exception as the inner
                // one.
                throw new IndexOutOfRangeException("Attempted to write past " +
                    "the end of the RawData array in " + this.GetType() +
                    ".RebuildRawData().", e);
            }


            // A size larger than the bytes written also fails here, because the two must match
            // exactly.
            if (offset != RawData.Length)
                throw new ApplicationException("Not all data was updated in " +
                    this.GetType() + ".RebuildRawData().");
        }

        /// <summary>
        /// Answers in several steps. A null name is unsupported. A name already in mSupValues is
        /// judged by how far that list has grown, not by its own tier. Otherwise the tier lists
        /// give the tier's revision threshold, and any other name goes to the base class.
        /// </summary>
        public override bool IsSupported(string sPropertyName) {
        	if (sPropertyName == null) {
        		return false;
        	}
        	bool ret = mSupValues.Contains(sPropertyName);
            if (ret) {
            	// Once 20 or more names are present, any listed name needs Revision of at least
            	// 202. At revision 205, with 29 names, "MarginalLoss" therefore gives true.
            	if (mSupValues.Count >= End202SupportIdx) {
            		return (this.Revision >= RevNum3);
            	}
            	else if (mSupValues.Count >= End201SupportIdx) {
            		return (this.Revision >= RevNum2);
            	}
                return (this.Revision >= InitialRevNum);
            }
            // A name whose tier has not been appended is judged by that tier's threshold. For
            // example, "MarginalLoss" in a revision-200 block is found in mSupValues203 and gives
            // 200 >= 203, which is false.
            ret = mSupValues201.Contains(sPropertyName);
            if (ret) {
            	return (this.Revision >= RevNum2);
            }
            ret = mSupValues202.Contains(sPropertyName);
            if (ret) {
            	return (this.Revision >= RevNum3);
            }
            ret = mSupValues203.Contains(sPropertyName);
            if (ret) {
            	return (this.Revision >= RevNum4);
            }
            ret = mSupValues204.Contains(sPropertyName);
            if (ret) {
            	return (this.Revision >= RevNum5);
            }
            ret = mSupValues205.Contains(sPropertyName);
            if (ret) {
            	return (this.Revision >= RevNum6);
            }
            // Names in no list, such as "BlockID", are decided by the base class.
            return base.IsSupported(sPropertyName);
        }
        
        /// <summary>
        /// Turning on a tier's property raises Revision to at least that tier's number, which also
        /// runs the Revision setter. It then appends the tier's names and all lower tiers, through
        /// the cascading AddSupport call, but only when the revision lands exactly on that tier.
        /// </summary>
        public override void SetIsSupported(string sPropertyName, bool bIsSupported) {
        	// Appended names are found in this first branch, so enabling them again only ensures
        	// revision 200 and appends nothing.
        	if (bIsSupported && mSupValues.Contains(sPropertyName)) {
        		this.Revision = Math.Max(this.Revision, InitialRevNum);
        	}
        	else if (bIsSupported && mSupValues201.Contains(sPropertyName)) {
        		this.Revision = Math.Max(this.Revision, RevNum2);
        		// When Revision was already higher, nothing is appended here. Such a block's names
        		// come from SetupLists at construction instead.
        		if (this.Revision == RevNum2) {
        			AddSupport201();
        		}
        	}
        	else if (bIsSupported && mSupValues202.Contains(sPropertyName)) {
        		this.Revision = Math.Max(this.Revision, RevNum3);
        		if (this.Revision == RevNum3) {
        			AddSupport202();
        		}
        	}
        	else if (bIsSupported && mSupValues203.Contains(sPropertyName)) {
        		this.Revision = Math.Max(this.Revision, RevNum4);
        		if (this.Revision == RevNum4) {
        			AddSupport203();
        		}
        	}
        	else if (bIsSupported && mSupValues204.Contains(sPropertyName)) {
        		this.Revision = Math.Max(this.Revision, RevNum5);
        		if (this.Revision == RevNum5) {
        			AddSupport204();
        		}
        	}
        	else if (bIsSupported && mSupValues205.Contains(sPropertyName)) {
        		this.Revision = Math.Max(this.Revision, RevNum6);
        		if (this.Revision == RevNum6) {
        			AddSupport205();
        		}
        	}
        	else {
        		// Passing false, or a name in none of the lists, goes to the base class. This
        		// method never lowers Revision or removes names.
        		base.SetIsSupported(sPropertyName, bIsSupported);
        	}
        }
    }
}
