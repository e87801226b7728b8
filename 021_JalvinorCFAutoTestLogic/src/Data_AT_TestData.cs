/*
 * Bundles everything recorded for one test run: the test date both as a DateTime and as display
 * text, a loopback flag, the cable context, and the results for two fibers. The constructor
 * creates the context and both result objects before SetDefault, which stamps the current time and
 * resets each nested object in turn. Copy moves the scalar values and then copies each nested
 * object into the one this instance already owns. The DateOfTest setter keeps the text in step
 * with the date, but the text setter and Copy do not, so the two can differ.
 */
using System;
using Jalvinor.CF.DigitalProtocol;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// This is a container class that holds the date (as string and actual data) of when
	/// a loss event was done. This data is asynchronously filled in by way of lower level
	/// objects that filter thru the comm event statuses recieved by the device interface.
	/// <seealso cref="Jalvinor.CF.DigitalProtocol.ObjectSerializer"/>
	/// </summary>
	[Serializable ()]
	public class Data_AT_TestData : Set_Base
	{
		///////////////////////////////////////////////////////////////////////////
		#region Fields

		private DateTime m_date;
		/// <summary>
		/// Kept as a separate field so the shown text can be set on its own, without changing
		/// m_date.
		/// </summary>
		private string m_dateasstring;
		private bool m_is_loopback_test;

		// nested structures.
		private Set_AT_Context m_context; // A string and numbers describing customer specific context of the cable being tested. The data here is stored by the GUI when the context is input so it may be reloaded and presented to the user.
		private Data_AT_TestResults m_fiber1; // All the results of one full loss/length test sequence on the entire cable at all desired wavelenghts. Results here are closely matched with how the data is sent back by the firmware, except for the taking data from the RS-422 byte stream and byte by byte serialize/deserialize the actual object struct (I.E. big vs. little endian conversions).
		private Data_AT_TestResults m_fiber2; // All the results of one full loss/length test sequence on the entire cable at all desired wavelenghts. Results here are closely matched with how the data is sent back by the firmware, except for the taking data from the RS-422 byte stream and byte by byte serialize/deserialize the actual object struct (I.E. big vs. little endian conversions).


		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Construction and Startup


		/// <summary>
		/// Constructor. Creates the embedded context and result classes and sets the default values.
		/// </summary>
		public Data_AT_TestData()
		{
			// create any embedded classes (that have rule attributes) in their place holder reference members.
			m_context = new Set_AT_Context(); // A string and numbers describing customer specific context of the cable being tested. The data here is stored by the GUI when the context is input so it may be reloaded and presented to the user.
			m_fiber1 = new Data_AT_TestResults(); // All the results of one full loss/length test sequence on the entire cable at all desired wavelenghts. Results here are closely matched with how the data is sent back by the firmware, except for the taking data from the RS-422 byte stream and byte by byte serialize/deserialize the actual object struct (I.E. big vs. little endian conversions).
			// The context and both fibers must exist before the SetDefault call below, which
			// forwards into each of them.
			m_fiber2 = new Data_AT_TestResults(); // All the results of one full loss/length test sequence on the entire cable at all desired wavelenghts. Results here are closely matched with how the data is sent back by the firmware, except for the taking data from the RS-422 byte stream and byte by byte serialize/deserialize the actual object struct (I.E. big vs. little endian conversions).


			// Set the start default values through the IObjectSerialize interface
			this.SetDefault();

		} // constructor


		/// <summary>
		/// Set (or reset) the default values of the properties of this object.
		/// </summary>
		public override void SetDefault()
		{
			// Each construction or reset stamps the moment it runs, so a defaulted object reports
			// that time as its test date until DateOfTest is set.
			m_date = DateTime.Now;
			// DateTime.ToString() with no format uses the current culture, so the same date can
			// render differently under other regional settings.
			m_dateasstring = m_date.ToString();
			m_is_loopback_test = false;


			// embedded class members - must make sure the classes embedded are inited themselves.
			m_context.SetDefault();
			m_fiber1.SetDefault();
			m_fiber2.SetDefault();



		} // method


		/// <summary>
		/// Copies the date and its text independently, so any mismatch between them in the source
		/// is carried over. Nested objects are copied into this instance's own context and fibers,
		/// not shared. A null or wrongly typed argument throws NullReferenceException on the first
		/// property read.
		/// </summary>
		public override void Copy(object sourceObj)
		{
			// cast arg to class type.
			Data_AT_TestData copyData = sourceObj as Data_AT_TestData;

			// value members

			m_date = copyData.DateOfTest;
			m_dateasstring = copyData.DateOfTestString;
			m_is_loopback_test = copyData.TestIsLoopBack;

			// embedded class members - must make sure the classes embedded are copied.
			m_context.Copy(copyData.Context);
			m_fiber1.Copy(copyData.Fiber1);
			m_fiber2.Copy(copyData.Fiber2);



		} // method

		#endregion

		///////////////////////////////////////////////////////////////////////////
		#region Properties

		/// <summary>
		/// The actual 'loss' test date object.
		/// If this is set - then the m_dateasstring
		/// will be updated by this class.
		/// </summary>
		public DateTime DateOfTest
		{
			get
			{
				return m_date;
			}
			set
			{
				m_date = value;
				// Regenerates the text from the new date so both fields agree. A reset through
				// SetDefault does the same.
				m_dateasstring = m_date.ToString();
			}
		}
		/// <summary>
		/// The user displayable (and exportable, etc) string of the class: DateofTest.
		/// If this is set - it does NOT set the m_date datetime object.
		/// </summary>
		public string DateOfTestString
		{
			get
			{
				return m_dateasstring;
			}
			set
			{
				m_dateasstring = value;
			}
		}
		/// <summary>Boolean is true means present data was produced by testing lopback fiber, not cable.</summary>
		public bool TestIsLoopBack
		{
			get
			{
				return m_is_loopback_test;
			}
			set
			{
				m_is_loopback_test = value;
			}
		}

		/// <summary>
		/// Another class here that can serialize itself to disk - user entered data that describes the cable
		/// being testing that should be returned to the computer when the operator sends the start command.		
		/// </summary>
		public Set_AT_Context Context
		{
			get
			{
				return m_context;
			}
			set
			{
				m_context = value;
			}
		}
		/// <summary>
		/// The firmware style structures that hold the results of testing on one fiber.
		/// </summary>
		public Data_AT_TestResults Fiber1
		{
			get
			{
				return m_fiber1;
			}
			// The Context, Fiber1 and Fiber2 setters store the caller's object by reference. A
			// null value makes the next SetDefault or Copy on this object throw
			// NullReferenceException.
			set
			{
				m_fiber1 = value;
			}
		}
		/// <summary>
		/// The firmware style structures that hold the results of testing on one fiber.
		/// </summary>
		public Data_AT_TestResults Fiber2
		{
			get
			{
				return m_fiber2;
			}
			set
			{
				m_fiber2 = value;
			}
		}


		#endregion

	} // class Data_AT_TestData
} // namespace
