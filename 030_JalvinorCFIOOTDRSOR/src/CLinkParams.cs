/*
 * Reads and writes the SOR link parameters block: an optional BlockID string, a signed 16-bit
 * landmark count, and then one record per landmark. Each record is 32 bytes of fixed-width fields
 * in a set order, followed by a terminated comment string. The block owns a single landmark
 * collection for its whole lifetime and relays that collection's Dirty and Changed events as its
 * own. IsDirty combines the block's flag with the collection's flag. Only revisions 100, 110 and
 * 200 parse or rebuild, and the default is 110.
 */
#pragma warning disable 1591

using System;

using Jalvinor.CF;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	public class CLinkParams : CBlock
	{
		#region Internal Data Members

		/// <summary>
		/// The collection is created once and never replaced, so the event handlers wired in the
		/// constructor stay attached to it.
		/// </summary>
		private CLandmarks moLandmarks;

		#endregion

		#region Constructors

		public CLinkParams()
		{
			Revision = 110;
			moLandmarks = new CLandmarks();
			moLandmarks.Dirty += new EventHandler(moLandmarks_Dirty);
			moLandmarks.Changed += new EventHandler(moLandmarks_Changed);
		}

		public CLinkParams(ushort Revision) : this()
		{
			this.Revision = Revision;
		}

		public CLinkParams(ushort Revision, byte[] RawData) : this(Revision)
		{
			this.RawData = RawData;
		}

		#endregion

		/// <summary>
		/// The getter reports dirty if either the block or its landmarks are dirty. Clearing the
		/// flag clears both, but setting it to true does not mark the landmarks.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				return base.IsDirty || Landmarks.IsDirty;
			}
			set
			{
				if(!value)
					Landmarks.IsDirty = false; 
				base.IsDirty = value;
			}
		}

		public override ushort Revision
		{
			get
			{
				return base.Revision; 
			}
			set 
			{
				base.Revision = value;
				if(IsSupported("BlockID"))
					BlockID = "LnkParams";
			}
		}

		public CLandmarks Landmarks
		{
			get
			{
				return moLandmarks;
			}
		}

		#region Protected Methods

		protected override void ParseRawData(byte[] RawData)
		{
			try
			{

				if(Revision != 100 && Revision != 110 && Revision != 200)
					throw new NotSupportedException("Can't parse Link Parameters block with Revision = " + Revision + ".");

				int nIndex = 0;
				if(IsSupported("BlockID"))
					BlockID = SORUtil.ParseSORString(RawData, ref nIndex);

				// If the count is zero or negative, the loop reads no landmarks.
				short nLandmarks = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
				nIndex += 2;

				// Existing landmarks are cleared so that reparsing replaces the collection instead
				// of appending to it.
				moLandmarks.Clear();

				for(short i = 0; i < nLandmarks; i++)
				{
					CLandmark Landmark = new CLandmark();
					// The fixed fields total 2+2+4+2+4+4+2+4+4+2+2 = 32 bytes, which matches the
					// constant used when rebuilding; reordering them here breaks round-tripping.
					Landmark.Number = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
					nIndex += 2;
					Landmark.Code = ByteArrayUtil.ByteArrayToString(RawData, nIndex, 2);
					nIndex += 2;
					Landmark.Location = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
					nIndex += 4;
					Landmark.EventNumber = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
					nIndex += 2;
					Landmark.GPSLongitude = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
					nIndex += 4;
				
					Landmark.GPSLatitude = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
					nIndex += 4;
					Landmark.FiberCorrection = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
					nIndex += 2;
					Landmark.MarkerEntering = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
					nIndex += 4;
					Landmark.MarkerLeaving = (int)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 4, true);
					nIndex += 4;
					Landmark.LeavingUnits = ByteArrayUtil.ByteArrayToString(RawData, nIndex, 2);
					nIndex += 2;
					Landmark.ModeFieldDiaLeaving = (short)ByteArrayUtil.ByteArrayToNumLSB(RawData, nIndex, 2, true);
					nIndex += 2;
					// ParseSORString advances the index past the terminator and turns a blank " "
					// into an empty string.
					Landmark.Comment = SORUtil.ParseSORString(RawData, ref nIndex);

					moLandmarks.Add(Landmark);
				}

				if(nIndex != RawData.Length)
					throw new ApplicationException("Not all data was read in " + GetType() + ".ParseRawData().");
			}
			catch(Exception ex)
			{
				// Errors are rethrown only when ThrowParseError is set. Landmarks added before the
				// failure stay in the collection.
				if(ThrowParseError)
					throw ex;
			}
		}

		protected override void RebuildRawData()
		{
			if(Revision != 100 && Revision != 110 && Revision != 200)
				throw new NotSupportedException("Can't construct Link Parameters block with Revision = " + Revision + ".");

			// Worked size: a "LnkParams" BlockID takes 10 bytes and the count takes 2. One
			// landmark with an empty comment adds 32 bytes plus 2 for its " " string, giving 46
			// bytes in total.
			int nLength = 2;    // Number of landmarks.
			if(IsSupported("BlockID"))
				nLength += SORUtil.SORStringLength(BlockID);

			// Calculate the buffer size.
			foreach(CLandmark Landmark in Landmarks)
			{
				nLength += 32;
				nLength += SORUtil.SORStringLength(Landmark.Comment);
			}

			byte[] buffer = SetRawDataNoParse(nLength);

			int nIndex = 0;
			try
			{
				if(IsSupported("BlockID"))
					SORUtil.BuildSORString(BlockID, buffer, ref nIndex);

				ByteArrayUtil.NumToByteArrayLSB((short)Landmarks.Count, buffer, nIndex);
				nIndex += 2;

				// This must write exactly the fields and widths of the parse loop, in the same
				// order.
				foreach(CLandmark Landmark in Landmarks)
				{
					ByteArrayUtil.NumToByteArrayLSB(Landmark.Number, buffer, nIndex);
					nIndex += 2;
					ByteArrayUtil.StringToByteArray(Landmark.Code, buffer, nIndex, false);
					nIndex += 2;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.Location, buffer, nIndex);
					nIndex += 4;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.EventNumber, buffer, nIndex);
					nIndex += 2;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.GPSLongitude, buffer, nIndex);
					nIndex += 4;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.GPSLatitude, buffer, nIndex);
					nIndex += 4;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.FiberCorrection, buffer, nIndex);
					nIndex += 2;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.MarkerEntering, buffer, nIndex);
					nIndex += 4;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.MarkerLeaving, buffer, nIndex);
					nIndex += 4;
					ByteArrayUtil.StringToByteArray(Landmark.LeavingUnits, buffer, nIndex, false);
					nIndex += 2;
					ByteArrayUtil.NumToByteArrayLSB(Landmark.ModeFieldDiaLeaving, buffer, nIndex);
					nIndex += 2;
					SORUtil.BuildSORString(Landmark.Comment, buffer, ref nIndex);
				}
			}
			catch(IndexOutOfRangeException ex)
			{
				throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().", ex);
			}

			// This catches any difference between the sizing pass and the bytes actually written.
			if(nIndex != buffer.Length)
				throw new ApplicationException("Not all data was updated in " + GetType() + ".RebuildRawData().");
		}

		#endregion

		#region Events and Event Handlers

		/// <summary>
		/// The handler only ever raises the block's dirty flag; it never clears it.
		/// </summary>
		private void moLandmarks_Dirty(object sender, System.EventArgs e)
		{
			if(Landmarks.IsDirty)
				IsDirty = true;
		}

		/// <summary>
		/// Changed is forwarded with the collection as sender rather than the block.
		/// </summary>
		private void moLandmarks_Changed(object sender, System.EventArgs e)
		{
			OnChanged(sender, e);
		}

		#endregion
	}
}
#pragma warning restore 1591
