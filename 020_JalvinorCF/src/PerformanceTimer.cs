/*
 * Elapsed-time timer used by BenchmarkHelper.
 */
using System;
using System.Diagnostics;

namespace Jalvinor.CF
{
	/// <summary>
	/// Measures elapsed time from the last Start
	/// </summary>
	public class PerformanceTimer
	{
		private Stopwatch mWatch = new Stopwatch();

		public PerformanceTimer()
		{
			mWatch.Start();
		}

		/// <summary>Restarts the measurement from now</summary>
		public void Start()
		{
			mWatch.Reset();
			mWatch.Start();
		}

		/// <summary>Milliseconds since the last Start</summary>
		public double ElapsedTimeD()
		{
			return mWatch.Elapsed.TotalMilliseconds;
		}
	}
}
