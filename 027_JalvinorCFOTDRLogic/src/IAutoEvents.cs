using System.Collections;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Interface to auto event algorithms.
	/// </summary>
	internal interface IAutoEvents
	{
		/// <summary>
		/// Gets a list of string errors encountered during detection.
		/// </summary>
		System.Collections.ArrayList Errors { get; }
		/// <summary>
		/// Sets or gets the log subfolder.
		/// </summary>
		string LogSubFolder { get; set; }
		/// <summary>
		/// Examine the scan data and create events in this class.
		/// </summary>
		int CreateEvents(bool useSlope);

		/// <summary>
		/// Tries to locate the end of the trace.
		/// </summary>
		/// <param name="minPWiP"></param>
		/// <param name="throwExc"></param>
		/// <param name="cleanDropouts"></param>
		/// <returns></returns>
		TraceDistance FindEnd(int minPWiP, bool throwExc, bool cleanDropouts);

		/// <summary>
		/// Tries to localte the end of fiber based on saturation.
		/// </summary>
		/// <param name="usedAltMethod"></param>
		/// <returns></returns>
		int FindEndOfSaturation(out bool usedAltMethod);
	}
}
