/*
 * Byte-array helpers for binary file blocks: little-endian (LSB first) numbers, single-byte
 * character strings (a zero length reads up to the terminating 0) and the CRC-16/CCITT checksum
 * (polynomial 0x1021, MSB first, seed given by the caller).
 */
using System;
using System.Text;

namespace Jalvinor.CF
{
	/// <summary>
	/// Conversions between numbers/strings and byte arrays, and CRC-16 updates
	/// </summary>
	public static class ByteArrayUtil
	{
		#region Numbers

		/// <summary>
		/// Reads nBytes at idx, least significant byte first; signed sign-extends the top byte
		/// </summary>
		public static long ByteArrayToNumLSB(byte[] data, int idx, int nBytes, bool signed)
		{
			ulong value = 0;
			for (int i = nBytes - 1; i >= 0; i--)
				value = (value << 8) | data[idx + i];
			if (signed && nBytes > 0 && nBytes < 8 && (data[idx + nBytes - 1] & 0x80) != 0)
				value |= ulong.MaxValue << (nBytes * 8);
			return (long)value;
		}

		/// <summary>Writes the value at idx, least significant byte first</summary>
		public static void NumToByteArrayLSB(long value, byte[] data, int idx, int nBytes)
		{
			for (int i = 0; i < nBytes; i++)
			{
				data[idx + i] = (byte)(value & 0xFF);
				value >>= 8;
			}
		}

		public static void NumToByteArrayLSB(byte value, byte[] data, int idx)
		{
			NumToByteArrayLSB(value, data, idx, 1);
		}

		public static void NumToByteArrayLSB(short value, byte[] data, int idx)
		{
			NumToByteArrayLSB(value, data, idx, 2);
		}

		public static void NumToByteArrayLSB(ushort value, byte[] data, int idx)
		{
			NumToByteArrayLSB(value, data, idx, 2);
		}

		public static void NumToByteArrayLSB(int value, byte[] data, int idx)
		{
			NumToByteArrayLSB(value, data, idx, 4);
		}

		public static void NumToByteArrayLSB(uint value, byte[] data, int idx)
		{
			NumToByteArrayLSB(value, data, idx, 4);
		}

		public static void NumToByteArrayLSB(long value, byte[] data, int idx)
		{
			NumToByteArrayLSB(value, data, idx, 8);
		}

		public static void NumToByteArrayLSB(ulong value, byte[] data, int idx)
		{
			NumToByteArrayLSB((long)value, data, idx, 8);
		}

		#endregion Numbers

		#region Strings

		/// <summary>
		/// Reads nLength single-byte characters at idx; with nLength 0, reads up to the first 0 byte
		/// (or the end of the array)
		/// </summary>
		public static string ByteArrayToString(byte[] data, int idx, int nLength)
		{
			if (nLength <= 0)
			{
				int end = idx;
				while (end < data.Length && data[end] != 0)
					end++;
				nLength = end - idx;
			}
			StringBuilder sb = new StringBuilder(nLength);
			for (int i = 0; i < nLength; i++)
				sb.Append((char)data[idx + i]);
			return sb.ToString();
		}

		public static string ByteArrayToString(byte[] data)
		{
			return ByteArrayToString(data, 0, 0);
		}

		public static string ByteArrayToString(byte[] data, int idx)
		{
			return ByteArrayToString(data, idx, 0);
		}

		/// <summary>
		/// Writes the string's characters as single bytes at idx, followed by a 0 byte when
		/// bNullTerminate is set
		/// </summary>
		public static void StringToByteArray(string value, byte[] data, int idx, bool bNullTerminate)
		{
			if (value == null)
				value = string.Empty;
			for (int i = 0; i < value.Length; i++)
				data[idx + i] = (byte)value[i];
			if (bNullTerminate)
				data[idx + value.Length] = 0;
		}

		#endregion Strings

		#region CRC

		/// <summary>CRC-16/CCITT (0x1021) of the bytes, continuing from crc</summary>
		public static ushort CRCUpdate(ushort crc, byte[] data)
		{
			if (data == null)
				return crc;
			for (int i = 0; i < data.Length; i++)
				crc = CRCUpdate(crc, data[i]);
			return crc;
		}

		/// <summary>CRC-16/CCITT of the string's characters as single bytes, continuing from crc</summary>
		public static ushort CRCUpdate(ushort crc, string value)
		{
			if (value == null)
				return crc;
			for (int i = 0; i < value.Length; i++)
				crc = CRCUpdate(crc, (byte)value[i]);
			return crc;
		}

		/// <summary>CRC-16/CCITT of one byte, continuing from crc</summary>
		public static ushort CRCUpdate(ushort crc, byte value)
		{
			crc ^= (ushort)(value << 8);
			for (int bit = 0; bit < 8; bit++)
			{
				if ((crc & 0x8000) != 0)
					crc = (ushort)((crc << 1) ^ 0x1021);
				else
					crc = (ushort)(crc << 1);
			}
			return crc;
		}

		#endregion CRC
	}
}
