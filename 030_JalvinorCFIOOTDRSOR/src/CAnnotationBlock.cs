/*
 * Holds a SOR annotation block as an optional BlockID string followed by an uninterpreted payload
 * kept in a MemoryStream. ParseRawData reads the BlockID and wraps the remaining bytes in the
 * stream. RebuildRawData writes the BlockID and then the stream's bytes back into a buffer sized
 * to fit both. Setting Revision resets BlockID to the annotation name whenever the revision
 * supports that field.
 */
#pragma warning disable 1591

using System;

using Jalvinor.CF;
using System.IO;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	public class CAnnotationBlock : CBlock
	{

		#region Constructors

		public CAnnotationBlock()
		{
			this.Revision = 100;
		}
		public CAnnotationBlock(UInt16 revision):this()
		{
			this.Revision = revision;
		}

		public CAnnotationBlock(UInt16 revision, byte[] rawData)
			:this(revision)
		{
			this.RawData = rawData;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Assigning a new stream closes the previous one, so a caller must not keep using an old
		/// stream after replacing it.
		/// </summary>
		public MemoryStream DataStream
		{
			get
			{
				return mMemStream;
			}
			set
			{
				if( mMemStream != null )
				{
					mMemStream.Close();
				}
				mMemStream = value;
			}
		}
		private MemoryStream mMemStream = null;
		public override UInt16 Revision 
		{
			get
			{
				return base.Revision;
			}
			set
			{
				base.Revision = value;
				if(IsSupported("BlockID"))
					BlockID = "AnnotationBlock";
			}
		}

		#endregion

		#region Protected Methods

		protected override void ParseRawData(byte[] RawData)
		{
			try
			{
				int nIndex = 0;
				if(IsSupported("BlockID"))
					BlockID = SORUtil.ParseSORString(RawData, ref nIndex);

				// The stream wraps RawData in place, starting just after the BlockID string, so it
				// does not copy the caller's array.
				mMemStream = new MemoryStream(RawData, nIndex, RawData.Length - nIndex);
			}
			catch(Exception ex)
			{
				// Parse failures are swallowed unless ThrowParseError is set, which leaves the
				// previous stream in place.
				if(ThrowParseError)
					throw ex;
			}
		}

		protected override void RebuildRawData()
		{
			// A null stream rebuilds to a block holding only the BlockID string, or to zero bytes
			// when BlockID is unsupported.
			byte[] data = (mMemStream != null) ? mMemStream.ToArray() : new byte[0];
			int nLength = data.Length;
			if(IsSupported("BlockID"))
				nLength += SORUtil.SORStringLength(BlockID);

			byte[] buffer = SetRawDataNoParse(nLength);

			int nIndex = 0;
			try
			{
				if(IsSupported("BlockID"))
					SORUtil.BuildSORString(BlockID, buffer, ref nIndex);
				Array.Copy(data, 0, buffer, nIndex, data.Length);
				nIndex += data.Length;
			}
			catch(IndexOutOfRangeException ex)
			{
				throw new IndexOutOfRangeException("Attempted to write past the end of the RawData array in " + GetType() + ".RebuildRawData().", ex);
			}
		}

		#endregion
	}
}

#pragma warning restore 1591
