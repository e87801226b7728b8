#region Using Directives

using Jalvinor.CF.Instrument.Logic;

#endregion

namespace Jalvinor.CF.AutoTest.Logic
{
	/// <summary>Connection state for the AutoTest device.</summary>
	public enum ATFirmwareLinkStates
	{
		/// <summary>uC not waiting for anything, quis.</summary>
		Idle = 0,
		/// <summary>
		/// uC sending out messages on both of the comm fiber chanels asking
		/// them to acknowledge the presence of an AutoTest test device and
		/// allow a connection.
		/// </summary>
		Searching,
		/// <summary>We have received a response to the 'searching' messages.</summary>
		Detected,
		/// <summary>local fiber is looped back, sending online check messages to itself.</summary>
		Loopback,
		/// <summary>Expects either remote or local connection.</summary>
		Connected
	} // enum


	/// <summary>This enum is only used to describe error condition on the firmware.</summary>
	public enum ATFirmwareTestErrors
	{
		/// <summary>No error - nqr.</summary>
		None = 0,
		/// <summary>unable to send out the start testing command to remote.</summary>
		CommandStartSend,
		/// <summary>remote says is not busy testing (I.E. not out of idle).</summary>
		CommandStartNotBusy,
		/// <summary>remote says something other happened (a timeout, checksum, etc).</summary>
		CommandStartInbox,
		/// <summary>when 'not busy' was not recieved after n_trys elapsed.</summary>
		CommandStartTimeout,
		/// <summary>this means unrecongnized message was returned to test start command.</summary>
		CommandStartContent,
		/// <summary>Reading the fiber loss gain from the remote unit failed, due to some condition.</summary>
		GetLossRemote,
		/// <summary>unable to send out the start testing command to remote.</summary>
		CommandLengthSend,
		/// <summary>remote says is not busy testing (I.E. not out of idle).</summary>
		CommandLengthNotBusy,
		/// <summary>remote says something other happened (a timeout, checksum, etc).</summary>
		CommandLengthInbox,
		/// <summary>when 'not busy' was not recieved after n_trys elapsed.</summary>
		CommandLengthTimeout,
		/// <summary>this means unrecongnized message was returned to test start command.</summary>
		CommandLengthContent,
		/// <summary>FPGA decay time value not ready after timeout.</summary>
		LengthTimeout,
		/// <summary>FPGA says reflection event was too small to report.</summary>
		LengthNoPulse,
		/// <summary>a situation so bad that maybe the only thing uC can do is return to idle.</summary>
		BadState,

		/// <summary>Unknown error.</summary>
		ErrorUnknown,
	} // enum


	/// <summary>Minor states on the firmware side, for testing.</summary>
	public enum ATFirmwareTestingStates
	{
		/// <summary>No test in progress.</summary>
		Idle = 0,
		/// <summary>look at the units to say if they can do a test.</summary>
		Start,
		/// <summary>wait a little for the units to swap gain and latch settings.</summary>
		LossWait,
		/// <summary>do a loss test.</summary>
		Loss,
		/// <summary>is loss done yet.</summary>
		LossDone,
		/// <summary>length test staring on (the remote and local state)...get into the start mode.</summary>
		LengthStart,
		/// <summary>wait a little for the units to swap gain and latch settings.</summary>
		LengthWait,
		/// <summary>set the DAC to match a expected max length of the cable being tested.</summary>
		LengthConfig,
		/// <summary>do a length test.</summary>
		LengthWorking,
		/// <summary>all done with testing - got data</summary>
		Done,
		/// <summary>all done with testing - something screwed up.</summary>
		Error
	} // enum


	/// <summary>
	/// Link state, including upper level message setups on the firmware side (for
	/// GUI to know, etc). In some of the comments, application tries to explain some
	/// special case for firmware, as well as firmware defining some things about the
	/// application. This is confusing, I know!!!
	/// </summary>
	public enum ATHardwareStates : byte
	{
		/// <summary>uC not waiting for anything, quis.</summary>
		Idle = 0,
		/// <summary>
		/// uC sending out messages on both of the comm fiber chanels asking
		/// them to acknowledge the presence of an AutoTest test device and
		/// allow a connection.
		/// </summary>
		Searching,
		/// <summary><![CDATA[
		/// If looking and recieved a reply message - a configure connection message
		/// is sent to the 'found' device, waiting for a connection acknowledge back
		/// from the GUI app. Remote initiated connection request from an app side
		/// unit (with no interaction w/ GUI) is also not allowed.
		/// ]]></summary>
		Linking,
		/// <summary>Expects either remote or local connection.</summary>
		Ready,
		/// <summary>uC awakes intelligent hw to start.</summary>
		StartingTest,
		/// <summary>waiting for firmware to return results, etc.</summary>
		Testing,
		/// <summary>wake up intelligent hardware device to stop, if started.</summary>
		EndingTest,
		/// <summary><![CDATA[
		/// serialize results of testing here (so gui can use directly).
		/// No data on a remote test or loopback test.
		/// ]]></summary>
		Done,
		/// <summary>at least one part of test went bad.</summary>
		Error
	} // enum
} // namespace
