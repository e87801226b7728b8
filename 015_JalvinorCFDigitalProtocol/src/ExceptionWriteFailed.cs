using System;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// The specified field could not be written.
	/// </summary>
	public class ExceptionWriteFailed : Exception
	{
		/// <summary>
		/// Constructs a custom exception.
		/// </summary>
		/// <param name="field_id">Field Id.</param>
		/// <param name="explanation">Further explanation.</param>
		public ExceptionWriteFailed(ushort field_id, string explanation) : base("The Write command failed." + "  FldId: " + field_id.ToString()+ ".  " + explanation)
		{
		}
	}
}
