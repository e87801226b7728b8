using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// The specified field could not be read.
	/// </summary>
	public class ExceptionReadFailed : Exception
	{
		/// <summary>
		/// Constructs a custom exception.
		/// </summary>
		/// <param name="field_id">Field Id.</param>
		/// <param name="explanation">Further explanation.</param>
		public ExceptionReadFailed(ushort field_id, string explanation) : base("The Read command failed." + "  FldId: " + field_id.ToString()+ ".  " + explanation)
		{
		}
	}
}
