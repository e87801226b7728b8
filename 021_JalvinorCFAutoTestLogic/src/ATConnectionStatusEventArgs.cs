/*
 * Carries one ATFirmwareLinkStates value to handlers of a connection status change. The readonly
 * field is set once in the constructor and cannot change afterward.
 */
using System;
using Jalvinor.CF;

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>
	/// Special events class to transfer device interface state to the gui, so the gui
	/// can update itself appropriately.
	/// </summary>
	public class ATConnectionStatusEventArgs : EventArgs
	{
		public readonly ATFirmwareLinkStates con_status;
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="status">Connection status of any AuotTest unit.</param>
		public ATConnectionStatusEventArgs(ATFirmwareLinkStates status)
		{
			con_status = status;
		}
	}
}
