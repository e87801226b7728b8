/*
 * Reads and writes the Map block of an OTDR SOR file, which lists entries that each give a block
 * ID, a revision and a block size, kept in a CMapBlockInfos collection. ParseRawData reads the
 * optional block ID, revision, size and entry count, then fills the collection; RebuildRawData
 * computes the exact byte length, obtains a buffer and writes the same layout back. Dirty and
 * Changed events from the collection are passed on, so editing an entry marks and notifies this
 * block. Both directions reject revisions other than 100 and 200.
 */
using System;

using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR {
   public class CMapBlock : CBlock {
      CMapBlockInfos moBlockInfos;

      public CMapBlock() {
         // Goes through the Revision override, so BlockID is set to "Map" whenever the revision
         // supports a BlockID.
         Revision = 100;

         moBlockInfos = new CMapBlockInfos();
         moBlockInfos.Dirty += new EventHandler(moBlockInfos_Dirty);
         moBlockInfos.Changed += new EventHandler(moBlockInfos_Changed);
      }

      #region Public Members
      #region Overridden
      /// <summary>
      /// Reads as dirty if either the block or its entry list is; assigning false clears both,
      /// while assigning true marks only the block itself.
      /// </summary>
      public override bool IsDirty {
         get { return base.IsDirty || BlockInfos.IsDirty; }
         set {
            if (value != true) {
               BlockInfos.IsDirty = false;
            }

            base.IsDirty = value;
         }
      }
      public override ushort Revision {
         get { return base.Revision; }
         set {
            base.Revision = value;
            if (IsSupported("BlockID")) {
               BlockID = "Map";
            }
         }
      }
      #endregion

      public CMapBlockInfos BlockInfos { get { return moBlockInfos; } }
      #endregion

      #region Protected Members
      #region Overridden
      protected override void ParseRawData(byte[] RawData) {
         try {
            // Revision here is the value set before parsing, so the caller must set it to choose
            // the layout.
            if ((Revision != 100) && (Revision != 200)) {
               throw new NotSupportedException(
                  "Can't parse Map block with Revision = " + Revision + "."
               );
            }

            int Offset   = 0;

            if (IsSupported("BlockID")) {
               // IDs are null-terminated, so the offset skips the text plus one terminator byte.
               BlockID  = ByteArrayUtil.ByteArrayToString(RawData, Offset, 0);
               Offset  += BlockID.Length + 1;
            }
            Revision  = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, Offset, 2, false);
            Offset   += 2;
            // The 4-byte block size is read but discarded; only the offset moves on.
            ByteArrayUtil.ByteArrayToNumLSB(RawData, Offset, 4, true);
            Offset   += 4;


            CMapBlockInfo oInfo;
            // The stored count is one more than the number of entries, matching RebuildRawData; a
            // stored 3 makes the loop run for i = 1 and 2, reading two entries.
            short sInfoLength = (short)ByteArrayUtil.ByteArrayToNumLSB(
               RawData, Offset, 2, true
            );
            Offset += 2;

            moBlockInfos.Clear();

            for (short i = 1; i < sInfoLength; i++) {
               oInfo          = new CMapBlockInfo();
               oInfo.BlockID  = ByteArrayUtil.ByteArrayToString(RawData, Offset);
               Offset        += oInfo.BlockID.Length + 1;
               oInfo.Revision = (ushort)ByteArrayUtil.ByteArrayToNumLSB(RawData, Offset, 2, false);
               Offset        += 2;
               oInfo.BlockSize= (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, Offset, 4, true);
               Offset        += 4;

               moBlockInfos.Add(oInfo);
            }

            // Leftover bytes mean the layout did not match, so parsing is treated as failed.
            if (Offset != RawData.Length) {
               throw new ApplicationException(
                  "Not all data was read in " + GetType() + ".ParseRawData()."
               );
            }
         } catch (Exception ex) {
            // With ThrowParseError off, errors are swallowed and the collection may hold only the
            // entries read so far.
            if (ThrowParseError) {
               throw ex;
            }
         }
      }
      protected override void RebuildRawData() {
         if ((Revision != 100) && (Revision != 200)) {
            throw new NotSupportedException(
               "Can't construct Map block with Revision = " + Revision + "."
            );
         }

         // Start size off with the size of the base data.
         int iSize = 8;

         // size += length of infos.
         // Each info is composed of "itemname\0" + Revision(2bytes) + Blocksize(4bytes).
         foreach (CMapBlockInfo oInfo in BlockInfos) {
            // A 5-character ID takes 5 + 1 + 6 = 12 bytes.
            iSize += 6 + oInfo.BlockID.Length + 1;
         }

         if (IsSupported("BlockID")) {
            iSize += BlockID.Length + 1;
         }

         // The buffer comes back already sized to iSize, and the writes below must fill it
         // exactly.
         byte[] RawData = SetRawDataNoParse(iSize);

         int Offset = 0;
         try {
            if (IsSupported("BlockID")) {
               ByteArrayUtil.StringToByteArray(BlockID, RawData, Offset, true);
               Offset += BlockID.Length + 1;
            }
            ByteArrayUtil.NumToByteArrayLSB(Revision, RawData, Offset);
            Offset += 2;
            // Writes the BlockSize value the base currently holds, not iSize.
            ByteArrayUtil.NumToByteArrayLSB(BlockSize, RawData, Offset);
            Offset += 4;

            // the added item is for extend block info length.
            ByteArrayUtil.NumToByteArrayLSB((short)(BlockInfos.Count + 1), RawData, Offset);
            Offset += 2;
            foreach (CMapBlockInfo oInfo in BlockInfos) {
               ByteArrayUtil.StringToByteArray(oInfo.BlockID, RawData, Offset, true);
               Offset += oInfo.BlockID.Length + 1;

               ByteArrayUtil.NumToByteArrayLSB(oInfo.Revision, RawData, Offset);
               Offset += 2;

               ByteArrayUtil.NumToByteArrayLSB(oInfo.BlockSize, RawData, Offset);
               Offset += 4;
            }
         } catch (IndexOutOfRangeException ex) {
            // Rethrown with the method name so an undersized buffer can be traced; the original
            // exception is kept as the inner one.
            throw new IndexOutOfRangeException(
               "Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().",
               ex
            );
         }

         // A gap here means the size sum and the write sequence have drifted apart.
         if (Offset != RawData.Length) {
            throw new ApplicationException(
               "Not all data was updated in " + GetType() + ".RebuildRawData()."
            );
         }
      }
      #endregion
      #endregion

      #region Private Members
      private void moBlockInfos_Dirty(Object sender, EventArgs e) {
         // Only passes on a dirty state that the collection still reports, so a clear event does
         // not mark this block.
         if (moBlockInfos.IsDirty) {
            IsDirty = true;
         }
      }
      private void moBlockInfos_Changed(Object sender, EventArgs e) {
         // Raised with the collection as sender, not this block.
         OnChanged(sender, e);
      }
      #endregion
   }
}
