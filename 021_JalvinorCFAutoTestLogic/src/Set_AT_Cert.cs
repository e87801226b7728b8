/*
 * Holds one certification rule: a name, a length cap, a propagation delay cap, fixed losses for
 * connector pairs and splices, and two four-wavelength blocks of min/max loss limits, one for the
 * whole cable and one per km. The constructor builds both loss blocks and then calls SetDefault.
 * SetDefault resets the scalar fields and forwards the reset into each block, which in turn resets
 * its four Set_AT_Cert_Loss1Wave limits. Copy walks the same tree, copying values level by level
 * into the objects this rule already owns. Losses are integers in dB times 1000, so 0.25 dB is
 * stored as 250.
 */
using System;
using Jalvinor.CF.DigitalProtocol;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// This class describes one rule in the certification file.
	/// 
	/// As far as serialzation goes, the order of declarations determines the order of output.
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.ObjectSerializer"/>
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.MethodRule"/>
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.MethodRuleAttribute"/>
	/// </summary>
	[Serializable ()]
	public class Set_AT_Cert : Set_Base
	{
		///////////////////////////////////////////////////////////////////////////
		#region Fields


		// If this is changed, please edit EventTypes.cs and Instrument.Logic.Localizer.de.resx
		private string m_name; // 0 Name of this rule.
		private uint m_max_length; // 1 Max fiber length (in whatever units are used here, currently feet) allowed by this rule.
		private float m_max_prop_delay; // 2 Max propagation delay (in micro-seconds) allowed by this rule.
		private uint m_loss_per_pair; // 3 fixed loss (in dB times 1000) allowed for a connector pair.
		private uint m_loss_per_splice;// 4 fixed loss (in dB times 1000) allowed for a fusion splice.
		private Set_AT_Cert_LossAllWaves m_loss; // 5 A block of 4 wavelenghts of loss limits, for entire cable.
		private Set_AT_Cert_LossAllWaves m_loss_per_km; // 6 A block of 4 wavelenghts of loss limits, normalized to one KM, on the cable length.



		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Construction and Startup


		/// <summary>
		/// Constructor. Creates the embedded loss limit classes and sets the default values.
		/// </summary>
		public Set_AT_Cert()
		{
			// create any embedded classes (that have rule attributes) in their place holder members.
			m_loss = new Set_AT_Cert_LossAllWaves(); // init place holder member to a usable class.
			// Both blocks must exist before the SetDefault call below, because SetDefault forwards
			// into them and a null member would throw NullReferenceException.
			m_loss_per_km = new Set_AT_Cert_LossAllWaves(); // init place holder member to a usable class.



			// Set the start default values through the IObjectSerialize interface
			this.SetDefault();
		}


		/// <summary>
		/// Set (or reset) the default values of the properties of this object.
		/// </summary>
		public override void SetDefault()
		{
			// value variables.
			m_name = string.Empty; // 0 Name of this rule.
			// The default cap is the largest uint, 4294967295, so a freshly defaulted rule sets no
			// length limit below what the field can hold.
			m_max_length = uint.MaxValue; // 1 Max fiber length (in whatever units are used here, currently feet) allowed by this rule.
			m_max_prop_delay = (float)0.0; // 2 Max propagation delay (in micro-seconds) allowed by this rule.
			// Fixed allowances start at zero. A setting of 750 would allow 0.750 dB for each
			// connector pair.
			m_loss_per_pair = (uint) 0; // 3 fixed loss (in dB times 1000) allowed for a connector pair.
			m_loss_per_splice = (uint) 0;// 4 fixed loss (in dB times 1000) allowed for a fusion splice.

			// embedded class members - must make sure the classes embedded are inited themselves.
			m_loss.SetDefault();
			m_loss_per_km.SetDefault();


		}


		/// <summary>
		/// Copies every value from another Set_AT_Cert into this one. The argument is cast with as,
		/// so null or any other type leaves copyData null, and the first property read throws
		/// NullReferenceException. The two loss blocks are not reassigned: their contents are
		/// copied into this rule's own blocks, down to the uint min/max values, so later edits to
		/// the source do not show through here.
		/// </summary>
		public override void Copy(object sourceObj)
		{
			// cast arg to class type.
			Set_AT_Cert copyData = sourceObj as Set_AT_Cert;

			// value members
			m_name = copyData.RuleName; // 0 Name of this rule.
			m_max_length = copyData.MaxLength; // 1 Max fiber length (in whatever units are used here, currently feet) allowed by this rule.
			m_max_prop_delay = copyData.MaxPropDelay; // 2 Max propagation delay (in micro-seconds) allowed by this rule.
			m_loss_per_pair = copyData.LossPerPair; // 3 fixed loss (in dB times 1000) allowed for a connector pair.
			m_loss_per_splice = copyData.LossPerSplice;// 4 fixed loss (in dB times 1000) allowed for a fusion splice.

			// embedded class members - must make sure the classes embedded are copied.
			m_loss.Copy(copyData.MinMaxLossAllowed);
			m_loss_per_km.Copy(copyData.MinMaxLossPerKmAllowed);



		}

		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Properties

		/// <summary>
		/// A string that names the rule so operator may choose rule from list,
		/// displayable on sucessful autotest result.
		/// </summary>
		public string RuleName
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		/// <summary>
		/// Maximum total fiber length, in only feet (for now) that this rule will
		/// allow as valid and passing loss limits. The loss limit per 1000 feet will 
		/// be calculated automatically by scaling the total fiber by the max allowed
		/// length.
		/// </summary>
		public uint MaxLength
		{
			get
			{
				return m_max_length;
			}
			set
			{
				m_max_length = value;
			}
		}
		/// <summary>
		/// Maximum fiber propagation delay (in nano-seconds) that this rule will
		/// allow before failing the test.
		/// </summary>
		public float MaxPropDelay
		{
			get
			{
				return m_max_prop_delay;
			}
			set
			{
				m_max_prop_delay = value;
			}
		}
		/// <summary>
		/// Loss (in dB x 1000) allowed for a connector pair.
		/// </summary>
		public uint LossPerPair
		{
			get
			{
				return m_loss_per_pair;
			}
			set
			{
				m_loss_per_pair = value;
			}
		}
		/// <summary>
		/// Loss (in dB x 1000) allowed for a fusion splice.
		/// </summary>
		public uint LossPerSplice
		{
			get
			{
				return m_loss_per_splice;
			}
			set
			{
				m_loss_per_splice = value;
			}
		}
		/// <summary>
		/// Class decribes loss limits (in dB x 1000) for the entire test cable, for
		/// every wavelenght, for this method rule.
		/// </summary>
		public Set_AT_Cert_LossAllWaves MinMaxLossAllowed
		{
			get
			{
				return m_loss;
			}
			// The setter stores the given block by reference, unlike Copy, so the caller and this
			// rule then share it. A null value would make the next SetDefault or Copy on this rule
			// throw NullReferenceException.
			set
			{
				m_loss = value;
			}
		}
		/// <summary>
		/// Calculated utility of MinMaxLossAllowed. After the cable is entered
		/// and tested, the loss values here are scaled by the test cable length to
		/// produce a 'loss per km' set of values.
		/// </summary>
		public Set_AT_Cert_LossAllWaves MinMaxLossPerKmAllowed
		{
			get
			{
				return m_loss_per_km;
			}
			// Same reference behaviour as MinMaxLossAllowed. The two blocks stay separate
			// instances unless a caller assigns the same object to both.
			set
			{
				m_loss_per_km = value;
			}
		}






		#endregion

	} // class Set_AT_Cert
} // namespace
