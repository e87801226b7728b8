/*
 * Holds the communication settings for the unit link, a reply timeout in milliseconds and a retry
 * count, plus two Set_AT_Setup blocks reachable as SingleMode and MultiMode. The constructor
 * creates both blocks before SetDefault. SetDefault sets the timeout to 200 ms and the retry count
 * to 5, then resets each block. Copy copies the two numbers and copies each source block into this
 * object's own.
 */
using System;
using Jalvinor.CF.DigitalProtocol;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// Serializes the special data on the test factory only. This data is filled
	/// in as sub unit sends their 'hello' message, and when they are switched from
	/// main to remote. This class should not be serialized to each certification
	/// file, since it really does not have to do with the actual cable itself.
	/// 
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.ObjectSerializer"/>
	/// </summary>
	[Serializable ()]
	public class Set_AT_Factory : Set_Base
	{
		///////////////////////////////////////////////////////////////////////////
		#region Fields
		private int m_max_reply_wait_ms; // 0 Maximum miliseconds to wait for target controller to reply before retry messages start.
		/// <summary>
		/// A byte, so the retry count can only range from 0 to 255.
		/// </summary>
		private byte m_retry_counter; // 1 maximum number of retries on target command before fail to timeout.
		/// <summary>
		/// m_sm and m_mm are separate instances, so settings written to one never appear in the
		/// other unless a setter assigns the same object to both.
		/// </summary>
		private Set_AT_Setup m_sm;
		private Set_AT_Setup m_mm;

		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Construction and Startup

		/// <summary>
		/// Constructor. Creates the embedded setup classes and sets the default values.
		/// </summary>
		public Set_AT_Factory()
		{
			// create any embedded classes (that have rule attributes) in their place holder members.
			m_sm = new Set_AT_Setup(); // init place holder member to a usable class.
			m_mm = new Set_AT_Setup(); // init place holder member to a usable class.

			// Set the start default values through the IObjectSerialize interface
			this.SetDefault();
		}


		/// <summary>
		/// Set (or reset) the default values of the properties of this object.
		/// </summary>
		public override void SetDefault()
		{
			m_max_reply_wait_ms = 200; // 0 Default message reply timeout in milliseconds.
			m_retry_counter = 5; // 1 default retry attempts at a message on timeout.

			// embedded class members - must make sure the classes embedded are inited themselves.
			m_sm.SetDefault();
			m_mm.SetDefault();
		}


		/// <summary>
		/// A null or wrongly typed argument throws NullReferenceException on reading TargetTimeout.
		/// The embedded blocks are copied into, not replaced.
		/// </summary>
		public override void Copy(object sourceObj)
		{
			// cast arg to class type.
			Set_AT_Factory copyData = sourceObj as Set_AT_Factory;

			// value members
			m_max_reply_wait_ms = copyData.TargetTimeout; // 0 Default message reply timeout in milliseconds.
			m_retry_counter = copyData.TargetCommRetry; // 1 retry attempts at a message on timeout.

			// embedded class members - must make sure the classes embedded are copied.
			m_sm.Copy(copyData.SingleMode);
			m_mm.Copy(copyData.MultiMode);
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Properties
		/// <summary>
		/// Communications retry counter on target side...used only for sanity check by user.
		/// </summary>
		public byte TargetCommRetry
		{
			get
			{
				return m_retry_counter;
			}
			set
			{
				m_retry_counter = value;
			}
		}
		/// <summary>
		/// Maximum miliseconds to wait for target controller to reply before retry messages start.
		/// </summary>
		public int TargetTimeout
		{
			get
			{
				return m_max_reply_wait_ms;
			}
			set
			{
				// No range check: zero or a negative number is stored as given.
				m_max_reply_wait_ms = value;
			}
		}
		/// <summary>
		/// Local to remote setup info.
		/// </summary>
		public Set_AT_Setup SingleMode
		{
			set
			{
				// Both setters store the caller's object by reference. A null value makes the next
				// SetDefault or Copy on this object throw NullReferenceException.
				m_sm = value;
			}
			get
			{
				return m_sm;
			}
		}
		/// <summary>
		/// Remote to local setup info
		/// </summary>
		public Set_AT_Setup MultiMode
		{
			set
			{
				m_mm = value;
			}
			get
			{
				return m_mm;
			}
		}

		#endregion

	} // class Set_AT_Factory
} // namespace
