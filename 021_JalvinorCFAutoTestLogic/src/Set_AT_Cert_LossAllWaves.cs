/*
 * Groups four independent min/max loss limits, one per test wavelength, under Wave0 to Wave3. The
 * constructor creates all four Set_AT_Cert_Loss1Wave objects before calling SetDefault. SetDefault
 * only forwards the reset to each of them, since this class holds no values of its own. Copy
 * likewise forwards into the four existing objects, so a copied block owns its own limits rather
 * than the source's.
 */
using System;
using Jalvinor.CF.DigitalProtocol;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// This class allows for having 4 different limits (min and max values) for a test
	/// of four different loss wavelengths using the same method rule.
	/// 
	/// As far as serialzation goes, the order of declarations determines the order of output.
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.ObjectSerializer"/>
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.MethodRule"/>
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.MethodRuleAttribute"/>
	/// </summary>
	[Serializable ()]
	public class Set_AT_Cert_LossAllWaves : Set_Base
	{
		///////////////////////////////////////////////////////////////////////////
		#region Fields

		// If this is changed, please edit EventTypes.cs and Instrument.Logic.Localizer.de.resx
		private Set_AT_Cert_Loss1Wave m_wave0; // 0 limits for 1st wave
		/// <summary>
		/// Each slot is its own instance, so changing one wave's limits never touches another
		/// unless a setter was given a shared object.
		/// </summary>
		private Set_AT_Cert_Loss1Wave m_wave1; // 1 limits for 2nd wave
		private Set_AT_Cert_Loss1Wave m_wave2; // 2 limits for 3rd wave
		private Set_AT_Cert_Loss1Wave m_wave3; // 3 limits for 4th wave




		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Construction and Startup


		/// <summary>
		/// Constructor. Creates the embedded per wave limit classes and sets the default values.
		/// </summary>
		public Set_AT_Cert_LossAllWaves()
		{
			// create any embedded classes (that have rule attributes) in their place holder members.
			m_wave0 = new Set_AT_Cert_Loss1Wave(); // init place holder member to a usable class.
			m_wave1 = new Set_AT_Cert_Loss1Wave(); // init place holder member to a usable class.
			m_wave2 = new Set_AT_Cert_Loss1Wave(); // init place holder member to a usable class.
			// All four must exist before the SetDefault call below, which forwards into each one.
			m_wave3 = new Set_AT_Cert_Loss1Wave(); // init place holder member to a usable class.

			// Set the start default values through the IObjectSerialize interface
			this.SetDefault();
		}


		/// <summary>
		/// Set (or reset) the default values of the properties of this object.
		/// </summary>
		public override void SetDefault()
		{
			// embedded class members - must make sure the classes embedded are inited themselves.
			m_wave0.SetDefault();
			m_wave1.SetDefault();
			m_wave2.SetDefault();
			m_wave3.SetDefault();


		}


		/// <summary>
		/// Copies each source wave into the matching wave here, Wave0 into m_wave0 and so on, so
		/// the slot order is kept. A null or wrongly typed argument leaves copyData null and throws
		/// NullReferenceException on the first property read.
		/// </summary>
		public override void Copy(object sourceObj)
		{
			// cast arg to class type.
			Set_AT_Cert_LossAllWaves copyData = sourceObj as Set_AT_Cert_LossAllWaves;

			// embedded class members - must make sure the classes embedded are copied.
			m_wave0.Copy(copyData.Wave0);
			m_wave1.Copy(copyData.Wave1);
			m_wave2.Copy(copyData.Wave2);
			m_wave3.Copy(copyData.Wave3);



		}

		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Properties

		/// <summary>
		/// Class decribes min/max test values for first wave.
		/// </summary>
		public Set_AT_Cert_Loss1Wave Wave0
		{
			get
			{
				return m_wave0;
			}
			set
			{
				// Stores the caller's object by reference, so it is shared rather than copied. A
				// null here makes the next SetDefault or Copy on this block throw. The other three
				// setters behave the same.
				m_wave0 = value;
			}
		}
		/// <summary>
		/// Class decribes min/max test values for second wave.
		/// </summary>
		public Set_AT_Cert_Loss1Wave Wave1
		{
			get
			{
				return m_wave1;
			}
			set
			{
				m_wave1 = value;
			}
		}
		/// <summary>
		/// Class decribes min/max test values for third wave.
		/// </summary>
		public Set_AT_Cert_Loss1Wave Wave2
		{
			get
			{
				return m_wave2;
			}
			set
			{
				m_wave2 = value;
			}
		}
		/// <summary>
		/// Class decribes min/max test values for fourth wave.
		/// </summary>
		public Set_AT_Cert_Loss1Wave Wave3
		{
			get
			{
				return m_wave3;
			}
			set
			{
				m_wave3 = value;
			}
		}




		#endregion

	} // class Set_AT_Cert_LossAllWaves
} // namespace
