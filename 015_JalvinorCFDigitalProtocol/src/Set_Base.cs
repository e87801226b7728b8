using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml;
using System.Xml.Serialization;

using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
#if SET_BASE_REPEAT // ObjectSerializer and Set_Base repeat ObjectSerializer.cs and the Set_Base in DigitalProtocol.cs
	#region ObjectSerializer
	public abstract class ObjectSerializer
	{
		private const string invalidAttribute_3ps = "Invalid attribute '{0}' at line {1}, position {2}";
		private const string invalidElement_3ps = "Invalid element '{0}' at line {1}, position {2}";

		private const string fileNotFound_1ps = "Configuration file \"{0}\" not found - created new initialized file";
		private const string fileLoadError_2ps = "Error ({0}) was encountered while loading file \"{1}\"";
		private const string fileCreateError_2ps = "Configuration file \"{0}\" creation error - {1}";
		private const string bufferWriteError_1ps = "Configuration buffer write error - {0}";
		private const string bufferReadError_1ps = "Configuration buffer read error - {0}";

		public abstract void Copy(object sourceObj);
		public abstract void SetDefault();

		#region Serialization Functions
		protected int SerializeFromFile(
			object derivedClass,
			string file
			)
		{
			FileStream fs = null;
			try
			{
				XmlSerializer ser = new XmlSerializer(derivedClass.GetType());
				ser.UnknownAttribute += new XmlAttributeEventHandler(Serializer_UnknownAttribute);
				ser.UnknownElement += new XmlElementEventHandler(Serializer_UnknownElement);
				fs = new FileStream(file, FileMode.Open, FileAccess.Read);
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				XmlReader reader = XmlReader.Create(fs, settings);
				Copy(ser.Deserialize(reader));
				fs.Close();
				return 1;
			}
			catch (FileNotFoundException)
			{
				SerializeToFile(derivedClass, file);
				return 0;
			}
			catch (Exception ex)
			{ if (fs != null) fs.Close(); throw ex; }
		}

		protected int SerializeToFile(
			object derivedClass,
			string file
			)
		{
			try
			{
				XmlSerializer ser = new XmlSerializer(derivedClass.GetType());
				using (StreamWriter fs = new StreamWriter(@file))
				{
					ser.Serialize(fs, derivedClass);
					fs.Close();
				}
				return 1;
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				if (ex.InnerException != null)
					message = ex.InnerException.Message;
				string tmp = string.Format(fileCreateError_2ps, file, message);
				return -1;
			}
		}
		#endregion Serialization Functions

		private void Serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
		{
			string msg = string.Format(invalidAttribute_3ps, e.Attr.LocalName, e.LineNumber, e.LinePosition);
			throw new Exception(msg);
		}

		private void Serializer_UnknownElement(object sender, XmlElementEventArgs e)
		{
			string msg = string.Format(invalidElement_3ps, e.Element.LocalName, e.LineNumber, e.LinePosition);
			throw new Exception(msg);
		}
	}
	#endregion ObjectSerializer

	/// <summary>
	/// basic settings class that loads/saves to file
	/// </summary>
	#region Set_Base
	[Serializable]
	public class Set_Base : ObjectSerializer
	{
		protected BigEndianBitConverter big_endian = new BigEndianBitConverter();
		protected LittleEndianBitConverter little_endian = new LittleEndianBitConverter();

		#region Public Functions
		public Set_Base() { }

		public virtual int InitializeFromFile(string file)
		{ return SerializeFromFile(this, file); }

		public virtual void SaveToFile(string file)
		{
			if (SerializeToFile(this, file) < 0)
				throw new IOException(string.Format("Configuration file \"{0}\" could not be written", file));
		}

		public override void Copy(object sourceObj)
		{
		}

		public override void SetDefault()
		{
		}
		#endregion Public Functions
	}
	#endregion Set_Base
#endif

	#region Set_LsCalFactSingle
	[Serializable]
	public class Set_LsCalFactSingle : Set_Base
	{
		private const int MY_SIZE_IN_BYTES				= 6;

		private const int OFFSET_WAVELENGTH				= 0;
		private const int OFFSET_MAX_DAC				= 2;
		private const int OFFSET_MIN_DAC				= 4;

		private ushort m_wavelength;
		private ushort m_max_dac;
		private ushort m_min_dac;

		#region Private Functions
		#endregion Private Functions

		#region Public Functions
		public Set_LsCalFactSingle()
		{
			SetDefault();
		}

		public override void SetDefault()
		{
			m_wavelength	= 0xffff;
			m_max_dac		= 0xffff;
			m_min_dac		= 0xffff;
		}

		public override void Copy(object sourceObj)
		{
			Set_LsCalFactSingle source = sourceObj as Set_LsCalFactSingle;

			m_wavelength	= source.Wavelength;
			m_max_dac		= source.MaxDac;
			m_min_dac		= source.MinDac;
		}

		public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			if (bigendian)
			{
				big_endian.CopyBytes(m_wavelength, buffer, nOffset + OFFSET_WAVELENGTH);
				big_endian.CopyBytes(m_max_dac, buffer, nOffset + OFFSET_MAX_DAC);
				big_endian.CopyBytes(m_min_dac, buffer, nOffset + OFFSET_MIN_DAC);
			}
			else
			{
				little_endian.CopyBytes(m_wavelength, buffer, nOffset + OFFSET_WAVELENGTH);
				little_endian.CopyBytes(m_max_dac, buffer, nOffset + OFFSET_MAX_DAC);
				little_endian.CopyBytes(m_min_dac, buffer, nOffset + OFFSET_MIN_DAC);
			}

			return MySizeInBytes;
		}

		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			if (bigendian)
			{
				m_wavelength = big_endian.ToUInt16(buffer, nOffset + OFFSET_WAVELENGTH);
				m_max_dac = big_endian.ToUInt16(buffer, nOffset + OFFSET_MAX_DAC);
				m_min_dac = big_endian.ToUInt16(buffer, nOffset + OFFSET_MIN_DAC);
			}
			else
			{
				m_wavelength = little_endian.ToUInt16(buffer, nOffset + OFFSET_WAVELENGTH);
				m_max_dac = little_endian.ToUInt16(buffer, nOffset + OFFSET_MAX_DAC);
				m_min_dac = little_endian.ToUInt16(buffer, nOffset + OFFSET_MIN_DAC);
			}

			return MySizeInBytes;
		}

		public int MySizeInBytes
		{ get { return MY_SIZE_IN_BYTES; } }

		public ushort Wavelength
		{
			get { return m_wavelength; }
			set { m_wavelength = value; }
		}

		public ushort MaxDac
		{
			get { return m_max_dac; }
			set { m_max_dac = value; }
		}

		public ushort MinDac
		{
			get { return m_min_dac; }
			set { m_min_dac = value; }
		}
		#endregion Public Functions
	}
	#endregion Set_LsCalFactSingle

	#region Set_OpmWaveIDSingle
	[Serializable]
	public class Set_OpmWaveIDSingle : Set_Base
	{
		private const int MY_SIZE_IN_BYTES				= 3;

		private const int OFFSET_WAVE_ID				= 0;
		private const int OFFSET_WAVELENGTH				= 1;

		private byte m_wave_id_character;
		private ushort m_wavelength;

		#region Private Functions
		#endregion Private Functions

		#region Public Functions
		public Set_OpmWaveIDSingle()
		{
			SetDefault();
		}

		public override void SetDefault()
		{
			m_wave_id_character		= 0;
			m_wavelength			= 0;
		}

		public override void Copy(object sourceObj)
		{
			Set_OpmWaveIDSingle source = sourceObj as Set_OpmWaveIDSingle;

			m_wave_id_character		= source.WaveIdCharacter;
			m_wavelength			= source.Wavelength;
		}

		public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			// wave_id is always charachter
			buffer[nOffset + OFFSET_WAVE_ID] = m_wave_id_character;

			if (bigendian)
				big_endian.CopyBytes(m_wavelength, buffer, nOffset + OFFSET_WAVELENGTH);
			else
				little_endian.CopyBytes(m_wavelength, buffer, nOffset + OFFSET_WAVELENGTH);

			return MySizeInBytes;
		}

		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			// wave_id is always charachter
			m_wave_id_character = buffer[nOffset + OFFSET_WAVE_ID];

			if (bigendian)
				m_wavelength = big_endian.ToUInt16(buffer, nOffset + OFFSET_WAVELENGTH);
			else
				m_wavelength = little_endian.ToUInt16(buffer, nOffset + OFFSET_WAVELENGTH);

			return MySizeInBytes;
		}

		public int MySizeInBytes
		{ get { return MY_SIZE_IN_BYTES; } }

		public byte WaveIdCharacter
		{
			get { return m_wave_id_character; }
			set { m_wave_id_character = value; }
		}

		public ushort Wavelength
		{
			get { return m_wavelength; }
			set { m_wavelength = value; }
		}
		#endregion Public Functions
	}
	#endregion Set_OpmWaveIDSingle

	#region Set_OpmCalFactors
	[Serializable]
	public class Set_OpmCalFactors : Set_Base
	{
		private const int MY_SIZE_IN_BYTES				= 64;

		private Set_OpmCalFactSingle m_factors_0;
		private Set_OpmCalFactSingle m_factors_1;
		private Set_OpmCalFactSingle m_factors_2;
		private Set_OpmCalFactSingle m_factors_3;
		private Set_OpmCalFactSingle m_factors_4;
		private Set_OpmCalFactSingle m_factors_5;
		private Set_OpmCalFactSingle m_factors_6;
		private Set_OpmCalFactSingle m_factors_7;
		private Set_OpmCalFactSingle m_factors_8;
		private Set_OpmCalFactSingle m_factors_9;
		private Set_OpmCalFactSingle m_factors_10;
		private Set_OpmCalFactSingle m_factors_11;
		private Set_OpmCalFactSingle m_factors_12;
		private Set_OpmCalFactSingle m_factors_13;
		private Set_OpmCalFactSingle m_factors_14;
		private Set_OpmCalFactSingle m_factors_15;

		#region Private Functions
		#endregion Private Functions

		#region Public Functions
		public Set_OpmCalFactors()
		{
			m_factors_0 = new Set_OpmCalFactSingle();
			m_factors_1 = new Set_OpmCalFactSingle();
			m_factors_2 = new Set_OpmCalFactSingle();
			m_factors_3 = new Set_OpmCalFactSingle();
			m_factors_4 = new Set_OpmCalFactSingle();
			m_factors_5 = new Set_OpmCalFactSingle();
			m_factors_6 = new Set_OpmCalFactSingle();
			m_factors_7 = new Set_OpmCalFactSingle();
			m_factors_8 = new Set_OpmCalFactSingle();
			m_factors_9 = new Set_OpmCalFactSingle();
			m_factors_10 = new Set_OpmCalFactSingle();
			m_factors_11 = new Set_OpmCalFactSingle();
			m_factors_12 = new Set_OpmCalFactSingle();
			m_factors_13 = new Set_OpmCalFactSingle();
			m_factors_14 = new Set_OpmCalFactSingle();
			m_factors_15 = new Set_OpmCalFactSingle();

			SetDefault();
		}

		public override void SetDefault()
		{
			m_factors_0.SetDefault();
			m_factors_1.SetDefault();
			m_factors_2.SetDefault();
			m_factors_3.SetDefault();
			m_factors_4.SetDefault();
			m_factors_5.SetDefault();
			m_factors_6.SetDefault();
			m_factors_7.SetDefault();
			m_factors_8.SetDefault();
			m_factors_9.SetDefault();
			m_factors_10.SetDefault();
			m_factors_11.SetDefault();
			m_factors_12.SetDefault();
			m_factors_13.SetDefault();
			m_factors_14.SetDefault();
			m_factors_15.SetDefault();
		}

		public override void Copy(object sourceObj)
		{
			Set_OpmCalFactors source = sourceObj as Set_OpmCalFactors;

			m_factors_0.Copy(source.Factor_0);
			m_factors_1.Copy(source.Factor_1);
			m_factors_2.Copy(source.Factor_2);
			m_factors_3.Copy(source.Factor_3);
			m_factors_4.Copy(source.Factor_4);
			m_factors_5.Copy(source.Factor_5);
			m_factors_6.Copy(source.Factor_6);
			m_factors_7.Copy(source.Factor_7);
			m_factors_8.Copy(source.Factor_8);
			m_factors_9.Copy(source.Factor_9);
			m_factors_10.Copy(source.Factor_10);
			m_factors_11.Copy(source.Factor_11);
			m_factors_12.Copy(source.Factor_12);
			m_factors_13.Copy(source.Factor_13);
			m_factors_14.Copy(source.Factor_14);
			m_factors_15.Copy(source.Factor_15);
		}

		public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			nOffset += m_factors_0.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_1.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_2.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_3.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_4.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_5.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_6.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_7.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_8.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_9.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_10.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_11.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_12.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_13.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_14.LoadFromByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_15.LoadFromByteArray(nOffset, ref buffer, bigendian);

			return MySizeInBytes;
		}

		public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
		{
			nOffset += m_factors_0.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_1.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_2.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_3.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_4.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_5.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_6.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_7.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_8.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_9.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_10.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_11.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_12.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_13.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_14.LoadToByteArray(nOffset, ref buffer, bigendian);
			nOffset += m_factors_15.LoadToByteArray(nOffset, ref buffer, bigendian);

			return MySizeInBytes;
		}
		public int MySizeInBytes
		{ get { return MY_SIZE_IN_BYTES; } }

		public Set_OpmCalFactSingle Factor_0
		{
			get { return m_factors_0; }
			set { m_factors_0 = value; }
		}

		public Set_OpmCalFactSingle Factor_1
		{
			get { return m_factors_1; }
			set { m_factors_1 = value; }
		}

		public Set_OpmCalFactSingle Factor_2
		{
			get { return m_factors_2; }
			set { m_factors_2 = value; }
		}

		public Set_OpmCalFactSingle Factor_3
		{
			get { return m_factors_3; }
			set { m_factors_3 = value; }
		}

		public Set_OpmCalFactSingle Factor_4
		{
			get { return m_factors_4; }
			set { m_factors_4 = value; }
		}

		public Set_OpmCalFactSingle Factor_5
		{
			get { return m_factors_5; }
			set { m_factors_5 = value; }
		}

		public Set_OpmCalFactSingle Factor_6
		{
			get { return m_factors_6; }
			set { m_factors_6 = value; }
		}

		public Set_OpmCalFactSingle Factor_7
		{
			get { return m_factors_7; }
			set { m_factors_7 = value; }
		}

		public Set_OpmCalFactSingle Factor_8
		{
			get { return m_factors_8; }
			set { m_factors_8 = value; }
		}

		public Set_OpmCalFactSingle Factor_9
		{
			get { return m_factors_9; }
			set { m_factors_9 = value; }
		}

		public Set_OpmCalFactSingle Factor_10
		{
			get { return m_factors_10; }
			set { m_factors_10 = value; }
		}

		public Set_OpmCalFactSingle Factor_11
		{
			get { return m_factors_11; }
			set { m_factors_11 = value; }
		}

		public Set_OpmCalFactSingle Factor_12
		{
			get { return m_factors_12; }
			set { m_factors_12 = value; }
		}

		public Set_OpmCalFactSingle Factor_13
		{
			get { return m_factors_13; }
			set { m_factors_13 = value; }
		}

		public Set_OpmCalFactSingle Factor_14
		{
			get { return m_factors_14; }
			set { m_factors_14 = value; }
		}

		public Set_OpmCalFactSingle Factor_15
		{
			get { return m_factors_15; }
			set { m_factors_15 = value; }
		}
		#endregion Public Functions
	}
	#endregion Set_OpmCalFactors
}
