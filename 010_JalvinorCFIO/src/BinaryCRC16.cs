/*
 * BinaryReader and BinaryWriter that keep a running CRC-16/CCITT (seed 0xFFFF) of every byte
 * read or written, for binary trace files that end in a checksum. Strings are single-byte
 * characters ended by a 0 byte.
 */
using System;
using System.IO;
using System.Text;

namespace Jalvinor.CF.IO
{
	/// <summary>
	/// BinaryReader with a running CRC-16 of the bytes read
	/// </summary>
	public class BinaryReaderCRC16 : BinaryReader
	{
		private ushort mCRC = 0xFFFF;

		public BinaryReaderCRC16(Stream input)
			: base(input)
		{
		}

		/// <summary>CRC-16 of everything read so far</summary>
		public ushort CheckSumValue
		{
			get { return mCRC; }
		}

		private byte[] ReadChecked(int count)
		{
			byte[] data = ReadBytes(count);
			if (data.Length < count)
				throw new EndOfStreamException();
			return data;
		}

		public override byte ReadByte()
		{
			return ReadChecked(1)[0];
		}

		public override byte[] ReadBytes(int count)
		{
			byte[] data = base.ReadBytes(count);
			mCRC = ByteArrayUtil.CRCUpdate(mCRC, data);
			return data;
		}

		public override short ReadInt16()
		{
			return BitConverter.ToInt16(ReadChecked(2), 0);
		}

		public override ushort ReadUInt16()
		{
			return BitConverter.ToUInt16(ReadChecked(2), 0);
		}

		public override int ReadInt32()
		{
			return BitConverter.ToInt32(ReadChecked(4), 0);
		}

		public override uint ReadUInt32()
		{
			return BitConverter.ToUInt32(ReadChecked(4), 0);
		}

		/// <summary>Reads single-byte characters up to and including the ending 0 byte</summary>
		public override string ReadString()
		{
			StringBuilder sb = new StringBuilder();
			byte b;
			while ((b = ReadByte()) != 0)
				sb.Append((char)b);
			return sb.ToString();
		}
	}

	/// <summary>
	/// BinaryWriter with a running CRC-16 of the bytes written
	/// </summary>
	public class BinaryWriterCRC16 : BinaryWriter
	{
		private ushort mCRC = 0xFFFF;

		public BinaryWriterCRC16(Stream output)
			: base(output)
		{
		}

		/// <summary>CRC-16 of everything written so far</summary>
		public ushort CheckSumValue
		{
			get { return mCRC; }
		}

		private void WriteChecked(byte[] data)
		{
			mCRC = ByteArrayUtil.CRCUpdate(mCRC, data);
			base.Write(data);
		}

		public override void Write(byte value)
		{
			WriteChecked(new byte[] { value });
		}

		public override void Write(byte[] buffer)
		{
			WriteChecked(buffer);
		}

		public override void Write(short value)
		{
			WriteChecked(BitConverter.GetBytes(value));
		}

		public override void Write(ushort value)
		{
			WriteChecked(BitConverter.GetBytes(value));
		}

		public override void Write(int value)
		{
			WriteChecked(BitConverter.GetBytes(value));
		}

		public override void Write(uint value)
		{
			WriteChecked(BitConverter.GetBytes(value));
		}

		/// <summary>Writes the characters as single bytes</summary>
		public override void Write(char[] chars)
		{
			byte[] data = new byte[chars.Length];
			for (int i = 0; i < chars.Length; i++)
				data[i] = (byte)chars[i];
			WriteChecked(data);
		}

		/// <summary>Writes single-byte characters followed by a 0 byte (ReadString's format)</summary>
		public void WriteString(string value)
		{
			byte[] data = new byte[(value == null ? 0 : value.Length) + 1];
			ByteArrayUtil.StringToByteArray(value, data, 0, true);
			WriteChecked(data);
		}
	}
}
