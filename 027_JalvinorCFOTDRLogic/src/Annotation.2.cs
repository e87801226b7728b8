/*
 * Stores an annotation as a kind plus a list of System.Drawing.Point values and turns it to and
 * from bytes. Encode writes one type byte, then each point's X and then Y as 4-byte values. Decode
 * reads that layout back, but the caller must supply the point count because the bytes do not
 * carry one.
 */
using System.IO;
using System.Collections;
using System.Drawing;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Summary description for Annotation.
	/// </summary>
	public class Annotation
	{
		private AnnotationTypes maType;
		/// <summary>
		/// This is the live list exposed by Points: callers add to it directly, and Decode clears
		/// it before refilling.
		/// </summary>
		private ArrayList malPoints = new ArrayList();
	
		#region Constructors
		public Annotation()
		{}

		public Annotation(AnnotationTypes type)
		{
			AnnotationType = type;
		}

		#endregion

		public enum AnnotationTypes
		{
			Lines,
			Text
		}

		public AnnotationTypes AnnotationType
		{
			get
			{
				return maType;
			}
			set
			{
				maType = value;
			}
		}

		public ArrayList Points
		{
			get
			{
				return malPoints;
			}
		}

		//encodes the contents of this Annotation into an MemoryStream for
		//writing to a binary stream
		public MemoryStream Encode()
		{
			// The returned stream is left positioned at its end, so a reader must rewind it or
			// take its bytes. For example, a Lines annotation with two points yields 1 + 2 × 8 =
			// 17 bytes. For Text, nothing is written.
			MemoryStream encodedStream = new MemoryStream();

			switch (AnnotationType)
			{
				case AnnotationTypes.Lines:
					encodedStream.WriteByte((byte) AnnotationType);
					byte[] array = new byte[4];
					foreach (Point point in Points)
					{
						
						ByteArrayUtil.NumToByteArrayLSB(point.X, array, 0);
						encodedStream.Write(array, 0, array.Length);

						ByteArrayUtil.NumToByteArrayLSB(point.Y, array, 0);
						encodedStream.Write(array, 0, array.Length);
					}
					break;

				case AnnotationTypes.Text:
				break;
			}

			return encodedStream;
		}

		//decodes the contents of a binary stream into the members of this Annotation
		public bool Decode(MemoryStream encoded, int nSize)
		{
			Points.Clear();

			AnnotationType = (AnnotationTypes) encoded.ReadByte();

			byte[] array = new byte[4];

			switch (AnnotationType)
			{
				case AnnotationTypes.Lines:
					// nSize counts points, not bytes, and each pass reads 8 bytes.
					for (int i=0; i < nSize; i++)
					{
						encoded.Read(array, 0, 4);
						int nX = (int)ByteArrayUtil.ByteArrayToNumLSB(array, 0, 4, true);
						encoded.Read(array, 0, 4);
						int nY = (int)ByteArrayUtil.ByteArrayToNumLSB(array, 0, 4, true);
						Points.Add(new Point(nX, nY));
					}
					break;

				case AnnotationTypes.Text:
				break;
			}

			return true;
		}
	}
}
