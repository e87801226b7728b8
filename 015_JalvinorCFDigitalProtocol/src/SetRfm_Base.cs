using System;




using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
	[Serializable]
	public class Set_OpmFactory_OnChipOffsets : Set_Base
	{

		private const int MY_SIZE_IN_BYTES = 10;

		private UInt16 m_value_0;
		private UInt16 m_value_1;
		private UInt16 m_value_2;
		private UInt16 m_value_3;
		private UInt16 m_value_4;

		public Set_OpmFactory_OnChipOffsets()
		{
			SetDefault();
		}

		public int MySizeInBytes
		{
			get
			{
				return MY_SIZE_IN_BYTES;
			}
		}


		public UInt16 OnChipOffset_0
		{
			get
			{
				return m_value_0;
			}
			set
			{
				m_value_0 = value;
			}
		}

		public UInt16 OnChipOffset_1
		{
			get
			{
				return m_value_1;
			}
			set
			{
				m_value_1 = value;
			}
		}

		public UInt16 OnChipOffset_2
		{
			get
			{
				return m_value_2;
			}
			set
			{
				m_value_2 = value;
			}
		}

		public UInt16 OnChipOffset_3
		{
			get
			{
				return m_value_3;
			}
			set
			{
				m_value_3 = value;
			}
		}

		public UInt16 OnChipOffset_4
		{
			get
			{
				return m_value_4;
			}
			set
			{
				m_value_4 = value;
			}
		}



		public override void SetDefault()
		{
			m_value_0 = 0xFFFF;			//'Reset Default
			m_value_1 = 0xFFFF;			//'Reset Default
			m_value_2 = 0xFFFF;			//'Reset Default
			m_value_3 = 0xFFFF;			//'Reset Default
			m_value_4 = 0xFFFF;			//'Reset Default
		}

		public override void Copy(object sourceObj)
		{
			Set_OpmFactory_OnChipOffsets source = sourceObj as Set_OpmFactory_OnChipOffsets;
			m_value_0 = source.OnChipOffset_0;
			m_value_1 = source.OnChipOffset_1;
			m_value_2 = source.OnChipOffset_2;
			m_value_3 = source.OnChipOffset_3;
			m_value_4 = source.OnChipOffset_4;
		}


		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{

			if (bigendian == true)
			{
				m_value_0 = big_endian.ToUInt16(buffer, nOffset + 0);      //'not sure of parameter size
				m_value_1 = big_endian.ToUInt16(buffer, nOffset + 2);      //'not sure of parameter size
				m_value_2 = big_endian.ToUInt16(buffer, nOffset + 4);      //'not sure of parameter size
				m_value_3 = big_endian.ToUInt16(buffer, nOffset + 6);      //'not sure of parameter size
				m_value_4 = big_endian.ToUInt16(buffer, nOffset + 8);      //'not sure of parameter size
			}
			else
			{
				m_value_0 = little_endian.ToUInt16(buffer, nOffset + 0);      //'not sure of parameter size
				m_value_1 = little_endian.ToUInt16(buffer, nOffset + 2);      //'not sure of parameter size
				m_value_2 = little_endian.ToUInt16(buffer, nOffset + 4);      //'not sure of parameter size
				m_value_3 = little_endian.ToUInt16(buffer, nOffset + 6);      //'not sure of parameter size
				m_value_4 = little_endian.ToUInt16(buffer, nOffset + 8);      //'not sure of parameter size
			}

			return MySizeInBytes;

		}


		public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{

			if (bigendian == true)
			{
				big_endian.CopyBytes(m_value_0, buffer, nOffset + 0);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_1, buffer, nOffset + 2);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_2, buffer, nOffset + 4);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_3, buffer, nOffset + 6);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_4, buffer, nOffset + 8);      //'not sure of parameter size
			}
			else
			{
				little_endian.CopyBytes(m_value_0, buffer, nOffset + 0);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_1, buffer, nOffset + 2);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_2, buffer, nOffset + 4);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_3, buffer, nOffset + 6);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_4, buffer, nOffset + 8);      //'not sure of parameter size
			}

			return MySizeInBytes;

		}







	}





	[Serializable]
	public class Set_OpmFactory_MinAdLevel : Set_Base
	{

		private const int MY_SIZE_IN_BYTES = 10;

		private UInt16 m_value_0;
		private UInt16 m_value_1;
		private UInt16 m_value_2;
		private UInt16 m_value_3;
		private UInt16 m_value_4;

		public Set_OpmFactory_MinAdLevel()
		{
			SetDefault();
		}

		public int MySizeInBytes
		{
			get
			{
				return MY_SIZE_IN_BYTES;
			}
		}


		public UInt16 MinAdLevel_0
		{
			get
			{
				return m_value_0;
			}
			set
			{
				m_value_0 = value;
			}
		}

		public UInt16 MinAdLevel_1
		{
			get
			{
				return m_value_1;
			}
			set
			{
				m_value_1 = value;
			}
		}

		public UInt16 MinAdLevel_2
		{
			get
			{
				return m_value_2;
			}
			set
			{
				m_value_2 = value;
			}
		}

		public UInt16 MinAdLevel_3
		{
			get
			{
				return m_value_3;
			}
			set
			{
				m_value_3 = value;
			}
		}

		public UInt16 MinAdLevel_4
		{
			get
			{
				return m_value_4;
			}
			set
			{
				m_value_4 = value;
			}
		}




		public override void SetDefault()
		{
			m_value_0 = 0xFFFF;			//'Reset Default
			m_value_1 = 0xFFFF;			//'Reset Default
			m_value_2 = 0xFFFF;			//'Reset Default
			m_value_3 = 0xFFFF;			//'Reset Default
			m_value_4 = 0xFFFF;			//'Reset Default
		}

		public override void Copy(object sourceObj)
		{
			Set_OpmFactory_MinAdLevel source = sourceObj as Set_OpmFactory_MinAdLevel;
			m_value_0 = source.MinAdLevel_0;
			m_value_1 = source.MinAdLevel_1;
			m_value_2 = source.MinAdLevel_2;
			m_value_3 = source.MinAdLevel_3;
			m_value_4 = source.MinAdLevel_4;
		}


		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{

			if (bigendian == true)
			{
				m_value_0 = big_endian.ToUInt16(buffer, nOffset + 0);      //'not sure of parameter size
				m_value_1 = big_endian.ToUInt16(buffer, nOffset + 2);      //'not sure of parameter size
				m_value_2 = big_endian.ToUInt16(buffer, nOffset + 4);      //'not sure of parameter size
				m_value_3 = big_endian.ToUInt16(buffer, nOffset + 6);      //'not sure of parameter size
				m_value_4 = big_endian.ToUInt16(buffer, nOffset + 8);      //'not sure of parameter size
			}
			else
			{
				m_value_0 = little_endian.ToUInt16(buffer, nOffset + 0);      //'not sure of parameter size
				m_value_1 = little_endian.ToUInt16(buffer, nOffset + 2);      //'not sure of parameter size
				m_value_2 = little_endian.ToUInt16(buffer, nOffset + 4);      //'not sure of parameter size
				m_value_3 = little_endian.ToUInt16(buffer, nOffset + 6);      //'not sure of parameter size
				m_value_4 = little_endian.ToUInt16(buffer, nOffset + 8);      //'not sure of parameter size
			}

			return MySizeInBytes;

		}


		public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{

			if (bigendian == true)
			{
				big_endian.CopyBytes(m_value_0, buffer, nOffset + 0);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_1, buffer, nOffset + 2);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_2, buffer, nOffset + 4);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_3, buffer, nOffset + 6);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_4, buffer, nOffset + 8);      //'not sure of parameter size
			}
			else
			{
				little_endian.CopyBytes(m_value_0, buffer, nOffset + 0);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_1, buffer, nOffset + 2);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_2, buffer, nOffset + 4);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_3, buffer, nOffset + 6);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_4, buffer, nOffset + 8);      //'not sure of parameter size
			}

			return MySizeInBytes;

		}







	}




	[Serializable]
	public class Set_OpmFactory_MaxAdLevel : Set_Base
	{

		private const int MY_SIZE_IN_BYTES = 10;

		private UInt16 m_value_0;
		private UInt16 m_value_1;
		private UInt16 m_value_2;
		private UInt16 m_value_3;
		private UInt16 m_value_4;

		public Set_OpmFactory_MaxAdLevel()
		{
			SetDefault();
		}

		public int MySizeInBytes
		{
			get
			{
				return MY_SIZE_IN_BYTES;
			}
		}


		public UInt16 MaxAdLevel_0
		{
			get
			{
				return m_value_0;
			}
			set
			{
				m_value_0 = value;
			}
		}

		public UInt16 MaxAdLevel_1
		{
			get
			{
				return m_value_1;
			}
			set
			{
				m_value_1 = value;
			}
		}

		public UInt16 MaxAdLevel_2
		{
			get
			{
				return m_value_2;
			}
			set
			{
				m_value_2 = value;
			}
		}

		public UInt16 MaxAdLevel_3
		{
			get
			{
				return m_value_3;
			}
			set
			{
				m_value_3 = value;
			}
		}

		public UInt16 MaxAdLevel_4
		{
			get
			{
				return m_value_4;
			}
			set
			{
				m_value_4 = value;
			}
		}




		public override void SetDefault()
		{
			m_value_0 = 0xFFFF;			//'Reset Default
			m_value_1 = 0xFFFF;			//'Reset Default
			m_value_2 = 0xFFFF;			//'Reset Default
			m_value_3 = 0xFFFF;			//'Reset Default
			m_value_4 = 0xFFFF;			//'Reset Default
		}

		public override void Copy(object sourceObj)
		{
			Set_OpmFactory_MaxAdLevel source = sourceObj as Set_OpmFactory_MaxAdLevel;
			m_value_0 = source.MaxAdLevel_0;
			m_value_1 = source.MaxAdLevel_1;
			m_value_2 = source.MaxAdLevel_2;
			m_value_3 = source.MaxAdLevel_3;
			m_value_4 = source.MaxAdLevel_4;
		}


		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{

			if (bigendian == true)
			{
				m_value_0 = big_endian.ToUInt16(buffer, nOffset + 0);      //'not sure of parameter size
				m_value_1 = big_endian.ToUInt16(buffer, nOffset + 2);      //'not sure of parameter size
				m_value_2 = big_endian.ToUInt16(buffer, nOffset + 4);      //'not sure of parameter size
				m_value_3 = big_endian.ToUInt16(buffer, nOffset + 6);      //'not sure of parameter size
				m_value_4 = big_endian.ToUInt16(buffer, nOffset + 8);      //'not sure of parameter size
			}
			else
			{
				m_value_0 = little_endian.ToUInt16(buffer, nOffset + 0);      //'not sure of parameter size
				m_value_1 = little_endian.ToUInt16(buffer, nOffset + 2);      //'not sure of parameter size
				m_value_2 = little_endian.ToUInt16(buffer, nOffset + 4);      //'not sure of parameter size
				m_value_3 = little_endian.ToUInt16(buffer, nOffset + 6);      //'not sure of parameter size
				m_value_4 = little_endian.ToUInt16(buffer, nOffset + 8);      //'not sure of parameter size
			}

			return MySizeInBytes;

		}


		public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{

			if (bigendian == true)
			{
				big_endian.CopyBytes(m_value_0, buffer, nOffset + 0);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_1, buffer, nOffset + 2);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_2, buffer, nOffset + 4);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_3, buffer, nOffset + 6);      //'not sure of parameter size
				big_endian.CopyBytes(m_value_4, buffer, nOffset + 8);      //'not sure of parameter size
			}
			else
			{
				little_endian.CopyBytes(m_value_0, buffer, nOffset + 0);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_1, buffer, nOffset + 2);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_2, buffer, nOffset + 4);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_3, buffer, nOffset + 6);      //'not sure of parameter size
				little_endian.CopyBytes(m_value_4, buffer, nOffset + 8);      //'not sure of parameter size
			}

			return MySizeInBytes;

		}




	}





	[Serializable]
	public class Set_LsWaveIdSingle : Set_Base
	{

		private const int MY_SIZE_IN_BYTES = 3;

		private const int OFFSET_WAVE_NUM = 0;
		private const int OFFSET_TX_CHAR = 1;
		private const int OFFSET_NUM_TIMES = 2;

		private byte m_wave_num;
		private byte m_tx_char;
		private byte m_num_times_to_transmit;
		private string m_wave_string;

		public Set_LsWaveIdSingle()
		{
			SetDefault();
		}


		public override void SetDefault()
		{
			m_wave_num = 0;
			m_tx_char = 0;
			m_num_times_to_transmit = 1;
			m_wave_string = "unused";
		}

		public override void Copy(object sourceObj)
		{
			Set_LsWaveIdSingle source = sourceObj as Set_LsWaveIdSingle;
			m_wave_num = source.WaveNumber;
			m_tx_char = source.TransmitCharacter;
			m_num_times_to_transmit = source.NumTimesToTransmitChar;
			m_wave_string = source.WavelengthString;
		}



		public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			buffer[nOffset + OFFSET_WAVE_NUM] = m_wave_num;
			buffer[nOffset + OFFSET_TX_CHAR] = m_tx_char;
			buffer[nOffset + OFFSET_NUM_TIMES] = m_num_times_to_transmit;

			return MySizeInBytes;
		}


		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			m_wave_num = buffer[nOffset + OFFSET_WAVE_NUM];
			m_tx_char = buffer[nOffset + OFFSET_TX_CHAR];
			m_num_times_to_transmit = buffer[nOffset + OFFSET_NUM_TIMES];

			FillInWaveString();

			return MySizeInBytes;
		}



		public int MySizeInBytes
		{
			get
			{
				return MY_SIZE_IN_BYTES;
			}
		}




		public byte WaveNumber
		{
			get
			{
				return m_wave_num;
			}
			set
			{
				m_wave_num = value;
			}
		}

		public byte TransmitCharacter
		{
			get
			{
				return m_tx_char;
			}
			set
			{
				m_tx_char = value;
			}
		}

		public byte NumTimesToTransmitChar
		{
			get
			{
				return m_num_times_to_transmit;
			}
			set
			{
				m_num_times_to_transmit = value;
			}
		}

		public string WavelengthString
		{
			get
			{
				return m_wave_string;
			}
			set
			{
				m_wave_string = value;
			}
		}

		private void FillInWaveString()
		{
			//'Always update this list when new wavelengths are added to the system.

			byte test_byte = m_tx_char;

			switch (test_byte)
			{
				case 0x50:
					m_wave_string = "850  Single";
					break;

				case 0x38:
					m_wave_string = "1300 Single";
					break;

				case 0x37:
					m_wave_string = "1310 Single";
					break;

				case 0x46:
					m_wave_string = "1490 Single";
					break;

				case 0x55:
					m_wave_string = "1550 Single";
					break;

				case 0x56:
					m_wave_string = "1555 Single";
					break;

				case 0x47:
					m_wave_string = "1625 Single";
					break;

				case 0x4E:
					m_wave_string = "850  Dual 1";
					break;

				case 0x42:
					m_wave_string = "1300 Dual 1";
					break;

				case 0x43:
					m_wave_string = "1310 Dual 2";
					break;

				case 0x36:
					m_wave_string = "1550 Dual 2";
					break;

				case 0x45:
					m_wave_string = "1490 Dual 3";
					break;

				case 0x44:
					m_wave_string = "1540 Dual 3";
					break;

				case 0x4B:
					m_wave_string = "1555 Dual 4";
					break;

				case 0x4C:
					m_wave_string = "1625 Dual 4";
					break;

				case 0x70:
					m_wave_string = "1550 Tri  2";		//Really moved to trip4 spec position.
					break;

				case 0x61:
					m_wave_string = "1310 Tri  1";
					break;

				case 0x62:
					m_wave_string = "1550 Tri  1";
					break;

				case 0x63:
					m_wave_string = "1625 Tri  1";
					break;

				case 0x6D:
					m_wave_string = "1310 Tri  2";
					break;

				case 0x6F:
					m_wave_string = "1490 Tri  2";
					break;

				default:
					m_wave_string = "unused";
					break;
			}

		}


	}


}
