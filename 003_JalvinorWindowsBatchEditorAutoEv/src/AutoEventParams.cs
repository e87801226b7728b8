/*
 * Values the batch auto-event editor loads and hands back: per wavelength, the backscatter
 * coefficient and group index (as on a CTrace); for the whole batch, the event thresholds in dB
 * and the launch/receive test cables (type and length in metres).
 */
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.Windows.BatchEditor.AutoEvents
{
	/// <summary>
	/// Auto-event parameters of one wavelength
	/// </summary>
	public class AutoEventWaveParams
	{
		public short Wavelength { get; set; }
		public float BackscatterCoef { get; set; }
		public float GroupIndex { get; set; }
	}

	/// <summary>
	/// Auto-event parameters shared by all wavelengths
	/// </summary>
	public class AutoEventParams
	{
		public float EndThreshold { get; set; }
		public float LossThreshold { get; set; }
		public float ReflThresh { get; set; }
		public float LaunchCableLen { get; set; }
		public float ReceiveCableLen { get; set; }
		public TestCableTypes LaunchCableType { get; set; }
		public TestCableTypes ReceiveCableType { get; set; }
	}
}
