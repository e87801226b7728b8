/*
 * Holds a drawn annotation as a type plus a list of System.Drawing.Point values, and converts it
 * to and from a compact byte stream. Encode writes the type byte, then each point's X and Y as
 * four-byte little-endian values, so two points give 1 + 2 × 8 = 17 bytes. Decode reads the same
 * layout back when given the point count.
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
		public enum AnnotationTypes
		{
			Lines = 0,
			Text,
		}

		AnnotationTypes maType;
		/// <summary>
		/// Untyped list; Encode and Decode treat every entry as a Point.
		/// </summary>
		ArrayList malPoints = new ArrayList();

		public Annotation()
		{
		}

		public Annotation(AnnotationTypes type)
		{
			this.AnnotationType = type;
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

		public MemoryStream Encode()
		{
			MemoryStream memStrm = new MemoryStream();

			switch (this.AnnotationType)
			{
				case AnnotationTypes.Lines:
				{
					memStrm.WriteByte((byte)this.AnnotationType);

					// all the data points, in 4 byte LSB
					byte[] byteArr = new byte[4];
					foreach (Point pt in this.Points)
					{
						ByteArrayUtil.NumToByteArrayLSB(pt.X, byteArr, 0);
						memStrm.Write(byteArr, 0, byteArr.Length);
						ByteArrayUtil.NumToByteArrayLSB(pt.Y, byteArr, 0);
						memStrm.Write(byteArr, 0, byteArr.Length);
					}
				}
					break;
				// Text annotations write nothing, not even the type byte, so the returned stream
				// is empty.
				case AnnotationTypes.Text:
				{
				}
					break;
			}

			// The position is left at the end of the written data, so a caller must rewind before
			// reading it or passing it to Decode.
			return memStrm;
		}

		/// <summary>
		/// nSize is the number of points, not bytes. Existing points are replaced, and the result
		/// is always true.
		/// </summary>
		public bool Decode(MemoryStream encoded, int nSize)
		{
			this.Points.Clear();

			this.AnnotationType = (AnnotationTypes)encoded.ReadByte();

			byte[] byteArr = new byte[4];

			int nX;
			int nY;
			switch (this.AnnotationType)
			{
				case AnnotationTypes.Lines:
				{
					// distance
					for (int idx=0; idx < nSize; idx++)
					{
						encoded.Read(byteArr, 0, 4);
						nX = (int)ByteArrayUtil.ByteArrayToNumLSB(byteArr, 0, 4, true);
						encoded.Read(byteArr, 0, 4);
						nY = (int)ByteArrayUtil.ByteArrayToNumLSB(byteArr, 0, 4, true);
						this.Points.Add(new Point(nX, nY));
					}
				}
					break;
				case AnnotationTypes.Text:
				{
				}
					break;
			}

			return true;
		}
	}
}
