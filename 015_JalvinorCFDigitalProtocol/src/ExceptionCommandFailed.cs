using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// The command could not be executed successfully.
	/// </summary>
   	public class ExceptionCommandFailed : Exception
	{
		/// <summary>
		/// Constructs a custom exception.
		/// </summary>
		/// <param name="command_id">Command Id.</param>
		/// <param name="explanation">Further explanation.</param>
		public ExceptionCommandFailed(ushort command_id, string explanation) : base("The Command failed." + "  CmdId: " + command_id.ToString()+ ".  " + explanation)
		{
		}
	}
}
