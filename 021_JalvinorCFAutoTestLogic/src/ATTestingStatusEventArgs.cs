/*
 * Carries a firmware testing state and its test error to handlers, both in readonly fields set
 * only by the constructor.
 */
using System;
using Jalvinor.CF;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// Special events class to transfer device interface state to the gui, so the gui
	/// can update itself appropriately.
	/// </summary>
	public class ATTestingStatusEventArgs : EventArgs
	{
		public readonly ATFirmwareTestingStates test_status;
		/// <summary>
		/// The error travels with the state, so handlers read both from one event.
		/// </summary>
		public readonly ATFirmwareTestErrors test_error;
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="status">Testing status of any AuotTest unit.</param>
		/// <param name="error">Any testing error.</param>
		public ATTestingStatusEventArgs(ATFirmwareTestingStates status, ATFirmwareTestErrors error)
		{
			test_status = status;
			test_error = error;
		}
	}
}
