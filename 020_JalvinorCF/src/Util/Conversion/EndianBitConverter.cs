/*
 * Converts numbers to and from byte arrays in a chosen byte order (BitConverter works only in the
 * machine's order). BigEndianBitConverter puts the most significant byte first,
 * LittleEndianBitConverter the least significant.
 */
using System;

namespace Jalvinor.CF.Util.Conversion
{
	/// <summary>
	/// Byte-order aware counterpart of System.BitConverter
	/// </summary>
	public abstract class EndianBitConverter
	{
		/// <summary>True when the most significant byte comes first</summary>
		public abstract bool IsBigEndian { get; }

		/// <summary>Reads nBytes at idx as an unsigned number in this byte order</summary>
		protected ulong FromBytes(byte[] buffer, int idx, int nBytes)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (idx < 0 || idx + nBytes > buffer.Length)
				throw new ArgumentOutOfRangeException("idx");
			ulong value = 0;
			for (int i = 0; i < nBytes; i++)
				value = (value << 8) | buffer[idx + (IsBigEndian ? i : nBytes - 1 - i)];
			return value;
		}

		/// <summary>Writes the low nBytes of value at idx in this byte order</summary>
		protected void ToBytes(ulong value, byte[] buffer, int idx, int nBytes)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (idx < 0 || idx + nBytes > buffer.Length)
				throw new ArgumentOutOfRangeException("idx");
			for (int i = 0; i < nBytes; i++)
			{
				buffer[idx + (IsBigEndian ? nBytes - 1 - i : i)] = (byte)(value & 0xFF);
				value >>= 8;
			}
		}

		public short ToInt16(byte[] buffer, int idx)
		{
			return (short)FromBytes(buffer, idx, 2);
		}

		public ushort ToUInt16(byte[] buffer, int idx)
		{
			return (ushort)FromBytes(buffer, idx, 2);
		}

		public int ToInt32(byte[] buffer, int idx)
		{
			return (int)FromBytes(buffer, idx, 4);
		}

		public uint ToUInt32(byte[] buffer, int idx)
		{
			return (uint)FromBytes(buffer, idx, 4);
		}

		public long ToInt64(byte[] buffer, int idx)
		{
			return (long)FromBytes(buffer, idx, 8);
		}

		public float ToSingle(byte[] buffer, int idx)
		{
			return BitConverter.ToSingle(BitConverter.GetBytes((int)FromBytes(buffer, idx, 4)), 0);
		}

		public void CopyBytes(short value, byte[] buffer, int idx)
		{
			ToBytes((ulong)value, buffer, idx, 2);
		}

		public void CopyBytes(ushort value, byte[] buffer, int idx)
		{
			ToBytes(value, buffer, idx, 2);
		}

		public void CopyBytes(int value, byte[] buffer, int idx)
		{
			ToBytes((ulong)value, buffer, idx, 4);
		}

		public void CopyBytes(uint value, byte[] buffer, int idx)
		{
			ToBytes(value, buffer, idx, 4);
		}

		public void CopyBytes(long value, byte[] buffer, int idx)
		{
			ToBytes((ulong)value, buffer, idx, 8);
		}

		public void CopyBytes(ulong value, byte[] buffer, int idx)
		{
			ToBytes(value, buffer, idx, 8);
		}

		public void CopyBytes(float value, byte[] buffer, int idx)
		{
			ToBytes((uint)BitConverter.ToInt32(BitConverter.GetBytes(value), 0), buffer, idx, 4);
		}
	}

	/// <summary>
	/// Most significant byte first (network order)
	/// </summary>
	public class BigEndianBitConverter : EndianBitConverter
	{
		public override bool IsBigEndian
		{
			get { return true; }
		}
	}

	/// <summary>
	/// Least significant byte first
	/// </summary>
	public class LittleEndianBitConverter : EndianBitConverter
	{
		public override bool IsBigEndian
		{
			get { return false; }
		}
	}
}
