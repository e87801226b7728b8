/*
 * Holds the minimum and maximum loss allowed for one test wavelength, as uint values in dB times
 * 1000. The constructor resets both through SetDefault, and Copy overwrites both from another
 * instance of the same class.
 */
using System;
using Jalvinor.CF.DigitalProtocol;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// This class allows for having a min and max loss value for one test wavelength.
	/// 
	/// As far as serialzation goes, the order of declarations determines the order of output.
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.ObjectSerializer"/>
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.MethodRule"/>
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.MethodRuleAttribute"/>
	/// </summary>
	[Serializable ()]
	public class Set_AT_Cert_Loss1Wave : Set_Base
	{
		///////////////////////////////////////////////////////////////////////////
		#region Fields

		// If this is changed, please edit EventTypes.cs and Instrument.Logic.Localizer.de.resx
		private uint m_min; // 0 Min loss allowed for a test wave length in dB units times 1000.
		private uint m_max; // 1 Max loss allowed for a test wave length in dB units times 1000.



		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Construction and Startup


		/// <summary>
		/// Constructor. Sets the default values.
		/// </summary>
		public Set_AT_Cert_Loss1Wave()
		{
			// Set the start default values through the IObjectSerialize interface
			this.SetDefault();
		}


		/// <summary>
		/// Set (or reset) the default values of the properties of this object.
		/// </summary>
		public override void SetDefault()
		{
			// value variables.
			m_min = 0; // 0 Min loss allowed for a test wave length in dB units times 1000.
			// The defaults span the whole uint range, 0 to 4294967295, so the default limits cover
			// every value a uint can hold. A 1.5 dB maximum would be stored as 1500.
			m_max = uint.MaxValue; // 1 Max loss allowed for a test wave length in dB units times 1000.


		}


		/// <summary>
		/// A null or differently typed argument makes the as cast yield null, and reading MinLoss
		/// then throws NullReferenceException. The two values are copied as they are, with no check
		/// of their order.
		/// </summary>
		public override void Copy(object sourceObj)
		{
			// cast arg to class type.
			Set_AT_Cert_Loss1Wave copyData = sourceObj as Set_AT_Cert_Loss1Wave;

			// value members
			m_min = copyData.MinLoss; // 0 Min loss allowed for a test wave length in dB units times 1000.
			m_max = copyData.MaxLoss; // 1 Max loss allowed for a test wave length in dB units times 1000.



		}

		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Properties

		/// <summary>
		/// Loss (in dB x 1000) minimum value allowed for this wave when testing.
		/// </summary>
		public uint MinLoss
		{
			set
			{
				m_min = value;
			}
			get
			{
				return m_min;
			}
		}
		/// <summary>
		/// Loss (in dB x 1000) maximum value allowed for this wave when testing.
		/// </summary>
		public uint MaxLoss
		{
			set
			{
				m_max = value;
			}
			get
			{
				return m_max;
			}
		}




		#endregion

	} // class Set_AT_Cert_Loss1Wave
} // namespace
